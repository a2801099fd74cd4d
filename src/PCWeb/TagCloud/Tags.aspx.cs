/*
 * Registers the page's three client scripts in the page header under fixed keys. ResolveUrl turns
 * each app-relative path into a URL the browser can load; the page has no other server-side logic.
 */
using System;

using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.UI.UserSite.PCWeb;
using IXVEVO.PC.Web.Util;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.TagCloud
{
	public partial class Tags : iPCPage
	{
		protected void Page_Load(object sender, EventArgs e)
		{
            PageHeaderManager.RegisterJavascriptInclude(this, "Tags.aspx.js", ResolveUrl("~/PCWeb/TagCloud/Tags.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "swfobject.js", ResolveUrl("~/PCWeb/TagCloud/swfobject.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
		}
	}
}
