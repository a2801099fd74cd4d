/*
 * Web page that shows, in a paged grid, the software components of the host named in the query
 * string. When the grid asks for data, GetHostComponents first resolves the host record by name
 * into _host. For hosts whose installation type matches a fixed string, it then tries an MSI
 * product-info query. Otherwise, or if that query fails, it asks the PC server for the component
 * list. Failures show a localized error panel in place of the grid instead of throwing. The
 * refresh button rebuilds the data source directly rather than through the base filter logic.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.PCS;
using IXVEVO.PC.Registry;
using IXVEVO.PC.Services.ReportingEx;
using IXVEVO.PC.Web.Presentation;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Web.UI;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.Hosts
{
    public class HostComponents : HostGridView
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(HostComponents));

        private const string COMPONENTS_NOT_AVAILABLE = "ComponentsNotAvalable";
        private const string HOST_COMPONENTS = "HostComponentsTitle";
        private const string REMOTE_MGMT_NOT_AVAILABLE = "RemoteMgmtNotAvailable";
        private const string FAILED_TO_GET_INFO = "FailedToGetInfo";
        private const string VERSION = "Version";

        /// <summary>
        /// Set by GetHostInfo on each GetHostComponents call. It stays null when no host matches,
        /// and IsLtsHost then returns false.
        /// </summary>
        private IXVEVO.PC.BL.Hosts.IHost _host;

        protected RadAjaxManager RadAjaxManager1;
        protected RadGrid gridView;
        protected System.Web.UI.WebControls.Table ServerErrorPage;
        protected System.Web.UI.WebControls.Label lblErrorTitle;
        protected System.Web.UI.WebControls.Label lblError;

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "HostGeneral.js", ResolveUrl("~/Hosts/HostGeneral.js"));
            PageHeaderManager.RegisterStylesheetLink(this, "styles.css", ResolveUrl("~/PCWeb/Styles.css"), true);
            Title = string.Format("{0} ({1})", GetLocalResourceObject(HOST_COMPONENTS), System.Web.HttpUtility.HtmlEncode(HostName));
            // The base class formats this name into its ServiceNotAvailable message when
            // GetListDataSource throws.
            usedService = @"AutoLab";
            // Reset on every load, so an error shown on an earlier request does not persist unless
            // SetErrorText runs again.
            ServerErrorPage.Visible = false;
            var style = new System.Web.UI.WebControls.Style();
            style.Height = new System.Web.UI.WebControls.Unit(100, System.Web.UI.WebControls.UnitType.Percentage);
            Header.StyleSheet.CreateStyleRule(style, null, "html");
            Header.StyleSheet.CreateStyleRule(style, null, "body");

            gridView.MasterTableView.PagerStyle.PagerTextFormat = GetLocalResourceObject("PagerTextFormat").ToString();
            gridView.Culture = Thread.CurrentThread.CurrentUICulture;
            // Page_Load runs after the base OnInit, so this overrides the base page size of 8.
            // Footer padding then fills the grid up to 4 rows.
            gridView.PageSize = 4;
        }

        protected override RadGrid GridViewControl
        {
            get { return gridView; }
        }

        protected override Object GetListDataSource()
        {
            return GetHostComponents();
        }

        /// <summary>
        /// Get host's components 
        /// </summary>
        /// <returns>datatable with components information</returns>
        protected DataTable GetHostComponents()
        {
            _logger.Entry(@"GetHostComponents");
            // Must run first because both lookups below read _host.
            GetHostInfo();

            var hostCompTable = GetHostComponentsForLtsUsingMsi();
            // Null means either the host is not matched by IsLtsHost or the MSI query threw, so
            // the server component list is used instead.
            if (hostCompTable == null)
            {
                hostCompTable = GetHostComponentsUsingInfra();
            }

            _logger.Exit(@"GetHostComponents");
            return hostCompTable;
        }

        private void GetHostInfo()
        {
            try
            {
                IList<IXVEVO.PC.BL.Hosts.IHost> hosts = IXVEVO.PC.BL.BLRegistry.Resolve<IXVEVO.PC.BL.Hosts.IHostBL>().GetByNames(new string[] { HostName });
                // Lookup failures are logged and swallowed, leaving _host unchanged.
                // FirstOrDefault yields null when no host has this name.
                _host = hosts.FirstOrDefault();
            }
            catch (Exception exp)
            {
                _logger.Error(string.Format(@"Failed to get host information for host {0}", HostName), exp);
            }
        }

        protected DataTable GetHostComponentsUsingInfra()
        {
            _logger.Entry(@"GetHostComponentsUsingInfra");
            DataTable hostComponentsDT = null;
            Component[] hostComponents = null;
            try
            {
                //get host's components from PC Server
                using (ILabProxy pcProxy = LabProxyFactory.GetProxy(IXVEVO.PC.Web.UI.UserSite.Utils.UtilsHelper.PcServerUri))
                {
                    // The business-layer host is converted to the server proxy's host type, and
                    // the cloud flag is passed with it.
                    Host host = HostUtils.ConvertBlHostToPCSHost(_host);
                    hostComponents = pcProxy.GetHostComponents(host, HostUtils.IsCloudLG(_host));
                }

                hostComponentsDT = new DataTable();
                hostComponentsDT.Columns.Add(new DataColumn(@"Component"));
                // A null or empty component list shows the error panel but still returns the empty
                // one-column table.
                if (hostComponents != null && hostComponents.Length > 0)
                {
                    foreach (Component Comp in hostComponents)
                    {
                        string name = Comp.Name;
                        // Components with an empty name are skipped rather than shown as blank
                        // rows.
                        if (!string.IsNullOrEmpty(name))
                        {
                            if (name.Contains(@"Version"))
                            {
                                // Every occurrence of the word is replaced with its localized
                                // form. For example, "Agent Version 12" becomes "Agent " +
                                // localized word + " 12".
                                name = name.Replace(@"Version", GetLocalResourceObject(VERSION).ToString());
                            }

                            DataRow drComponents = hostComponentsDT.NewRow();
                            drComponents["Component"] = name;
                            hostComponentsDT.Rows.Add(drComponents);
                        }
                    }
                }
                else
                {
                    SetErrorText(GetLocalResourceObject(FAILED_TO_GET_INFO).ToString());
                }
            }
            catch (Exception exp)
            {
                _logger.Error(exp);
                // On an exception the method returns whatever was built so far. That is null if
                // the failure came from the proxy call, or a partly filled table otherwise.
                SetErrorText(GetLocalResourceObject(FAILED_TO_GET_INFO).ToString());
            }
            _logger.Exit(@"GetHostComponentsUsingInfra");
            return hostComponentsDT;
        }

        /// <summary>
        /// Load Components for LTS, using MSI
        /// </summary>
        protected DataTable GetHostComponentsForLtsUsingMsi()
        {
            _logger.Entry(@"LoadComponentsLTS");
            try
            {
                if (IsLtsHost())
                {
                    // The result is a one-row table whose only component is the product-info
                    // string returned for the host.
                    DataTable hostCompTable = new DataTable();
                    hostCompTable.Columns.Add(new DataColumn(@"Component"));

                    // Get MSI version
                    string result = GetMsiProductInfo(HostName);

                    DataRow drComponents = hostCompTable.NewRow();
                    drComponents[@"Component"] = result;
                    hostCompTable.Rows.Add(drComponents);
                    _logger.Exit(@"LoadComponentsLTS");
                    return hostCompTable;
                }
            }
            catch (Exception exp)
            {
                // Errors are logged and null is returned, so the caller falls back to the server
                // component list.
                _logger.Error(@"Failed to get MSI Product info: " + exp.Message, exp);
            }
            _logger.Exit(@"LoadComponentsLTS");
            return null;
        }

        protected void btnRefresh_Click(object sender, ImageClickEventArgs e)
        {
            DoRefresh();
        }

        protected override void DoRefresh()
        {
            _logger.Entry(@"DoRefresh");
            // Setting DataSource directly skips GetListData and the base column-filter expression.
            // Errors are still handled inside GetHostComponents itself.
            GridViewControl.DataSource = GetHostComponents();
            GridViewControl.Rebind();
            GridViewControl.DataBind();
            _logger.Exit(@"DoRefresh");
        }

        protected override void SetErrorText(string error)
        {
            ServerErrorPage.Visible = true;
            // The grid stays hidden for the rest of this request; Page_Load only hides the error
            // panel again on the next request.
            gridView.Visible = false;
            lblError.Text = error;
            lblErrorTitle.Text = GetLocalResourceObject(COMPONENTS_NOT_AVAILABLE).ToString();
        }

        protected bool IsLtsHost()
        {
            if (_host == null)
            {
                return false;
            }
            // Exact, case-sensitive comparison with this literal, including its spacing.
            return _host.Installation == @"Windows  Host";
        }

        /// <summary>
        /// Get product info
        /// </summary>
        public static string GetMsiProductInfo(string hostName)
        {
            // The proxy is resolved from the HostManagement container on each call and disposed
            // once the product info is returned.
            using (var ltomproxy = GlobalRegistry.Containers["Name=HostManagement;File=HostManagementServices.xml;Type=1"].Resolve<IXVEVO.PC.LTOP.Proxy.ILTOPManagementProxy>())
            {
                ltomproxy.HostName = hostName;
                return ltomproxy.GetMsiProductInfo(true, false, false);
            }
        }
    }
}
