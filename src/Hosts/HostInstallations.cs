/*
 * Page listing the installations on the host named in the query string. The grid's data comes from
 * a host-management proxy's GetInstallations. Any exception from that call is caught by the base
 * GetListData and shown through SetErrorText, using the service name set in Page_Load. Refresh
 * uses the base DoRefresh, so column filters are reapplied.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.LTOP.Proxy;
using IXVEVO.PC.Registry;
using IXVEVO.PC.Web.Presentation;
using System;
using System.Threading;
using System.Web.UI;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.Hosts
{
    public class HostInstallations : HostGridView
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(HostInstallations));

        private const string INSTALLATIONS_NOT_AVAILABLE = "InstallationsNotAvalable";
        private const string HOST_INSTALLATIONS = "HostInstallationsTitle";

        protected RadAjaxManager RadAjaxManager1;
        protected RadGrid gridView;
        protected System.Web.UI.WebControls.Table ServerErrorPage;
        protected System.Web.UI.WebControls.Label lblErrorTitle;
        protected System.Web.UI.WebControls.Label lblError;

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "HostGeneral.js", ResolveUrl("~/Hosts/HostGeneral.js"));
            PageHeaderManager.RegisterStylesheetLink(this, "styles.css", ResolveUrl("~/PCWeb/Styles.css"), true);
            Title = string.Format("{0} ({1})", GetLocalResourceObject(HOST_INSTALLATIONS).ToString(), System.Web.HttpUtility.HtmlEncode(HostName));
            // Shown inside the base "service not available" message when fetching installations
            // throws.
            usedService = "Performance Center Load Testing";
            ServerErrorPage.Visible = false;
            var style = new System.Web.UI.WebControls.Style();
            style.Height = new System.Web.UI.WebControls.Unit(100, System.Web.UI.WebControls.UnitType.Percentage);
            Header.StyleSheet.CreateStyleRule(style, null, "html");
            Header.StyleSheet.CreateStyleRule(style, null, "body");

            gridView.MasterTableView.PagerStyle.PagerTextFormat = GetLocalResourceObject("PagerTextFormat").ToString();
            gridView.Culture = Thread.CurrentThread.CurrentUICulture;
            // Overrides the base page size of 8 because Page_Load runs after OnInit.
            gridView.PageSize = 4;
        }

        protected override RadGrid GridViewControl
        {
            get { return gridView; }
        }

        protected override Object GetListDataSource()
        {
            // A new proxy is resolved on each data request and disposed after GetInstallations
            // returns. HostName is an empty string when the query string lacks it.
            using (var ltomproxy = GlobalRegistry.Containers[@"Name=HostManagement;File=HostManagementServices.xml;Type=1"].Resolve<ILTOPManagementProxy>())
            {
                ltomproxy.HostName = HostName;
                return ltomproxy.GetInstallations();
            }
        }

        protected void btnRefresh_Click(object sender, ImageClickEventArgs e)
        {
            DoRefresh();
        }

        protected override void SetErrorText(string error)
        {
            // Hides the grid and shows the error panel with a localized title; the panel is hidden
            // again on the next Page_Load.
            ServerErrorPage.Visible = true;
            gridView.Visible = false;
            lblError.Text = error;
            lblErrorTitle.Text = GetLocalResourceObject(INSTALLATIONS_NOT_AVAILABLE).ToString();
        }
    }
}
