/*
 * Page that hosts the attachments control; on each load it registers the window-operations script
 * and the Telerik skin for RadWindow, so dialogs opened from here have both.
 */
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Workload;
using System;
using System.Web.UI.WebControls;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Attachments
{
    public partial class AttachmentsPage : ManageLoadTestBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "WindowOperations.js", ResolveUrl("~/JS/WindowOperations.js"));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadWindow));
        }
    }
}
