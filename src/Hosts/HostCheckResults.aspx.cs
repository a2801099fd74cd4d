/*
 * Shows the check results for one host in a grid paged four rows at a time. GetListDataSource
 * resolves a management proxy from the HostManagement container, points it at HostName and returns
 * the proxy's results. SetErrorText replaces the grid with an error table that has a localized
 * title.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using System.Threading;
using IXVEVO.PC.LTOP.Proxy;
using IXVEVO.PC.Registry;

namespace IXVEVO.PC.Web.UI.UserSite.Hosts
{
    public partial class HostCheckResults : HostGridView
    {
        /// <summary>
        /// This is the container key. HostServices repeats the same string inline, so both pages
        /// resolve their proxy from the same container.
        /// </summary>
        public const string CONFIG_STRING = "Name=HostManagement;File=HostManagementServices.xml;Type=1";
        private const string RESULTS_NOT_AVAILABLE = "ResultsNotAvalable";
        private const string HOST_RESULTS = "HostResultsTitle";
        private static readonly IXVEVO.LT.Logger.ILTLogger _logger = IXVEVO.LT.Logger.LTLogger.GetLogger(typeof(HostInstallations));
        #region Page Event Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "HostGeneral.js", ResolveUrl("~/Hosts/HostGeneral.js"));
            PageHeaderManager.RegisterStylesheetLink(this, "styles.css", ResolveUrl("~/PCWeb/Styles.css"), true);

            Title = string.Format("{0} ({1})", GetLocalResourceObject(HOST_RESULTS).ToString(), HostName);
            usedService = "Performance Center Load Testing";
            // The error table is hidden on every load, so it appears only if SetErrorText runs
            // later in the same request.
            ServerErrorPage.Visible = false;
            // Height rules of 100% are added for the html and body elements in the page header.
            Style style = new Style();
            style.Height = Unit.Percentage(100);
            Header.StyleSheet.CreateStyleRule(style, null, "html");
            Header.StyleSheet.CreateStyleRule(style, null, "body");

            gridView.MasterTableView.PagerStyle.PagerTextFormat = GetLocalResourceObject("PagerTextFormat").ToString();
            gridView.Culture = Thread.CurrentThread.CurrentUICulture;

            gridView.PageSize = 4;
        }
        #endregion Page Event Handlers

        #region private methods

        protected override RadGrid GridViewControl
        {
            get { return gridView; }
        }

        protected override object GetListDataSource()
        {
            // HostName must be set before the call. The using block disposes the proxy once the
            // results have been returned.
            using (ILTOPManagementProxy proxy = GlobalRegistry.Containers[CONFIG_STRING].Resolve<ILTOPManagementProxy>())
            {
                proxy.HostName = HostName;
                return proxy.GetHostCheckResultsDefault(-1);
            }
         }

        protected void btnRefresh_Click(object sender, ImageClickEventArgs e)
        {
            DoRefresh();
        }

        protected override void DoRefresh()
        {
            _logger.Entry("DoRefresh");
            // The grid's DataSource is set directly from freshly fetched data before rebinding and
            // binding, so the grid redraws with current results.
            GridViewControl.DataSource = GetListData();
            GridViewControl.Rebind();
            GridViewControl.DataBind();
            _logger.Exit("DoRefresh");
        }

        #endregion private methods

        protected override void SetErrorText(string error)
        {
            // Showing the error table and hiding the grid together ensure that only one of the two
            // is visible.
            ServerErrorPage.Visible = true;
            gridView.Visible = false; // hide grid view
            lblError.Text = error; // show error 
            lblErrorTitle.Text = GetLocalResourceObject(RESULTS_NOT_AVAILABLE).ToString();
        }
   }
}
