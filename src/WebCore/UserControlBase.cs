using System.Web.UI;
using IXVEVO.PC.Web.UI.UserSite;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI
{
	/// <summary>Base class of the site's user controls: local-resource translation and toolbar images.</summary>
	public partial class UserControlBase : UserControl
	{
		public string Translate(string key)
		{
			return Core.PageBase.Translate(this, key);
		}

		public string Translate(string key, params object[] args)
		{
			var text = Translate(key);
			return args == null || args.Length == 0 ? text : string.Format(text, args);
		}

		protected void SetImage(RadToolBarItem item, string imageUrl)
		{
			item.ImageUrl = imageUrl;
		}
	}
}
