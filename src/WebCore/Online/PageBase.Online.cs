using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.Core
{
	public partial class PageBase
	{
		/// <summary>Sets the toolbar item's image.</summary>
		protected void SetImage(RadToolBarItem item, string imageUrl)
		{
			item.ImageUrl = imageUrl;
		}
	}
}

namespace IXVEVO.PC.Web.UI
{
	/// <summary>The server's download manager under the name the site's services give it.</summary>
	public class DownloadManager : IXVEVO.PC.DownloadManager
	{
		public DownloadManager(string sessionId) : base(sessionId)
		{
		}
	}
}

namespace IXVEVO.PC.Web.UI.UserSite
{
	/// <summary>The label styles of the site's check box.</summary>
	public static class CheckBoxHPXStyles
	{
		public static void SetCheckBoxLabelSize(this General.CheckBoxHPX checkBox, string size)
		{
			checkBox.LabelAttributes.CssStyle["font-size"] = size;
		}

		public static void SetCheckBoxLabelFont(this General.CheckBoxHPX checkBox, string font)
		{
			checkBox.LabelAttributes.CssStyle["font-family"] = font;
		}

		public static void SetCheckBoxLabelColor(this General.CheckBoxHPX checkBox, string color)
		{
			checkBox.LabelAttributes.CssStyle["color"] = color;
		}
	}
}
