/*
 * Registers the OfwLoading.js client script in the page header on every request, postbacks
 * included, so the script is always present on the rendered page.
 */
using System;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.UI.Personalization;
using IXVEVO.PC.Web.UI.UserSite.AGCS;
using IXVEVO.PC.Web.UI.UserSite.Monitors;

namespace IXVEVO.PC.Web.UI.UserSite.Resources
{
    public partial class OfwLoading : PageBase
    {
        //-----------------------------PAGE LOAD-----------------------------
        protected void Page_Load(object sender, EventArgs e)
        {
            RegisterJavascriptInclude();
        }

        private void RegisterJavascriptInclude()
        {
            // The script is registered under the key "OfwLoading.js", with its URL resolved from
            // the application root.
            PageHeaderManager.RegisterJavascriptInclude(this, "OfwLoading.js", ResolveUrl("~/Resources/OfwLoading.js"));
        }
    }
}
