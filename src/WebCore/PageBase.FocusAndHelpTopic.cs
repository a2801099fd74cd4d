using System;
using System.Linq;
using IXVEVO.PC.Web.UI.UserSite;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest;

namespace IXVEVO.PC.Web.UI.Core
{
	public partial class PageBase
	{
		/// <summary>The help topic of the page; the page's help buttons that name no topic of their own open it.</summary>
		public string HelpTopic { get; set; }

		/// <summary>Gives the focus back to the control that had it when the page was posted (field __LASTFOCUS).</summary>
		protected void SetLastFocus()
		{
			var lastFocus = Request.Form["__LASTFOCUS"];
			if (IsPostBack && !string.IsNullOrEmpty(lastFocus))
				SetFocus(lastFocus);
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			if (!string.IsNullOrEmpty(HelpTopic))
				foreach (var button in ManageLoadTestBase.Descendants(this).OfType<HelpButton>().Where(b => string.IsNullOrEmpty(b.Topic)))
					button.Topic = HelpTopic;
		}
	}
}
