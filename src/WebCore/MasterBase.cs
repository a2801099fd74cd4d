using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace IXVEVO.PC.Web.UI.UserSite
{
	/// <summary>
	/// Base class of the site's master pages: the body element, the page-wide skin, the session
	/// keep-alive frame and the browser compatibility meta tag.
	/// </summary>
	public abstract partial class MasterBase : MasterPage
	{
		internal const string SessionKeepAliveKey = "MasterBase.SessionKeepAlive";

		/// <summary>The page's body element, so content pages can style it.</summary>
		public abstract HtmlGenericControl Body { get; }

		/// <summary>Value of the form's autocomplete attribute ("off" turns the browser's autocomplete off).</summary>
		public string AutoCompleteForm { get; set; }

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			if (AutoCompleteForm != null && Page.Form != null)
			{
				Page.Form.Attributes["autocomplete"] = AutoCompleteForm;
			}
		}

		/// <summary>Registers the site skin of the controls every page uses.</summary>
		protected void RegisterSkin()
		{
			TelerikSkinManagerUtility.RegisterTelerikSkin(Page, Skins.HPX);
		}

		/// <summary>
		/// A hidden frame on General/Defibrillator.aspx when the page asked for the keep-alive
		/// (PageBase.EnableSessionKeepAlive); the frame refreshes itself before the session ends.
		/// </summary>
		protected string GetSessionKeepAlive()
		{
			if (Context.Items[SessionKeepAliveKey] == null)
			{
				return string.Empty;
			}
			return string.Format("<iframe id=\"Defibrillator\" src=\"{0}\" style=\"display:none\"></iframe>", ResolveUrl("~/General/Defibrillator.aspx"));
		}

		protected string GetCompatibility()
		{
			return "<meta http-equiv=\"X-UA-Compatible\" content=\"IE=edge\" />";
		}
	}
}
