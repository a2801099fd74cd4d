using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.BLEnityRegistry;
using IXVEVO.PC.BL.PAL;
using IXVEVO.PC.Security.SSO;
using IXVEVO.PC.Trending.Business.ReportManagement;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.UI.UserSite;
using IXVEVO.PC.Web.UI.UserSite.Templates;
using Telerik.Web.UI;
using IXVEVO.PC.SecurityHandler;

namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    /// <summary>
    /// Performance lifecycle module implementation
    /// </summary>
    public partial class PerformanceLifecycleModule : PageBase
    {
        #region enum

        // Define the columns indexes
        private const int NAME_COLUMN_INDEX = 2;
        /// <summary>
        /// Cells 2 and 3 are the name and id cells of a data row; a change to the grid columns has
        /// to update these.
        /// </summary>
        private const int ID_COLUMN_INDEX = 3;

        #endregion

        #region fields

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(PerformanceLifecycleModule));

        protected RadAjaxPanel reportsPanel;
        protected RadSplitter splitReports;
        protected RadPane pnlTrendingReports;
        protected Label trendReports;
        protected Label Label1;
        protected Label Label2;
        protected Label Label3;
        protected RadToolBar toolbarTrending;
        protected RadGrid trendReportsGrid;
        protected RadPane pnlPALReports;
        protected Label palReportsLbl;
        protected Label Label4;
        protected Label Label5;
        protected Label Label6;
        protected RadToolBar toolbarPAL;
        protected RadGrid palReportsGrid;
        protected HiddenField hidHelpUrl;

        #endregion

        #region properties

        protected RadGrid TrendGridViewControl { get { return trendReportsGrid; } }

        protected RadGrid PALGridViewControl { get { return palReportsGrid; } }

        #endregion

        #region protected overriden methods

        /// <summary>
        /// Handles the <see cref="E:PreRender" /> event.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            //Adding the page refresh header     
            string timeOutVal = Convert.ToString((Session.Timeout * 60) - 10);
            // Refreshes the page 10 seconds before the session would expire. With a 20 minute
            // timeout that is 1190 seconds.
            Response.AddHeader("Refresh", timeOutVal);
            //Set page size for trending grid 
            TrendGridViewControl.PageSize = 5;
            //Set page size for pal grid 
            PALGridViewControl.PageSize = 5;
            //Add empty rows if there is no records
            TrendGridViewControl.AddEmptyRows(TrendGridViewControl.PageSize);
            // Both grids are padded to five rows so the layout keeps its size when there are fewer
            // reports.
            PALGridViewControl.AddEmptyRows(PALGridViewControl.PageSize);
        }

        #endregion

        #region private overriden methods

        /// <summary>
        /// Handles the Load event of the page
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            _logger.Entry("Page_Load");


            // Called both at the start and at the end of the load.
            EnableSessionKeepAlive();

            // register current skins
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid), Skins.WindowsVista);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar));
            // set help url
            hidHelpUrl.Value = HelpService.GetHelpUrl();

            // Builds a global "context" query suffix that the row links append when they open a
            // report, and it carries the auth and session tokens.
            var context = string.Format("var context = encodeURI(\"&Domain={0}&Project={1}&ServerName={2}&LWSSO_COOKIE_KEY={3}&QCSession={4}\");", AppContext.Current.Domain, AppContext.Current.Project, AppContext.Current.UriPrefix, AppContext.Current.AuthenticationToken, AppContext.Current.SessionToken);
            // A fresh GUID key means the block is registered on every load and never deduplicated.
            ScriptManager.RegisterClientScriptBlock(this.Page, this.Page.GetType(), Guid.NewGuid().ToString(), context, true);

            EnableSessionKeepAlive();
            _logger.Exit("Page_Load");
        }

        #region grid events

        /// <summary>
        /// Trendings the grid_ need data source.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="e">The <see cref="GridNeedDataSourceEventArgs"/> instance containing the event data.</param>
        protected void TrendGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            _logger.Entry("TrendGrid_NeedDataSource");
            TrendGridViewControl.DataSource = GetTrendGridListDataSource();
            _logger.Exit("TrendGrid_NeedDataSource");
        }

        /// <summary>
        /// Gets the trend grid list data source.
        /// </summary>
        private object GetTrendGridListDataSource()
        {
            // Only the five most recently modified trend reports, which matches the page size of
            // five.
            return ReportsManager.GetReports().OrderByDescending(f => f.LastModified).Take(5);
        }

        /// <summary>
        /// Handles the ItemDataBound event of the trending grid
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="GridItemEventArgs" /> instance containing the event data.</param>
        protected void TrendGrid_ItemDataBound(object sender, GridItemEventArgs e)
        {
            _logger.Entry("TrendGrid_ItemDataBound");

            // Check if it's a data row
            if (e.Item is GridDataItem)
            {
                // Retrieve the column text
                string colText = e.Item.Cells[NAME_COLUMN_INDEX].Text;
                // retrieve the id in text field - it's not present in the given columns index
                string idText = e.Item.Cells[ID_COLUMN_INDEX].Text;
                // Make it hyperlink
                string newColText = string.Format("<a href=# onclick=\"openPerspectiveId(4, '&TrendReportId={0}' + context);return false;\">{1}</a>", idText, HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(colText)));
                e.Item.Cells[NAME_COLUMN_INDEX].Text = newColText;
            }

            _logger.Exit("TrendGrid_ItemDataBound");
        }

        #endregion

        #region PAL grid events

        /// <summary>
        /// PALs the grid_ need data source.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="e">The <see cref="GridNeedDataSourceEventArgs"/> instance containing the event data.</param>
        protected void PALGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            _logger.Entry("PALGrid_NeedDataSource");
            PALGridViewControl.DataSource = GetPALGridListDataSource();
            _logger.Exit("PALGrid_NeedDataSource");
        }

        /// <summary>
        /// Gets the PAL grid list data source.
        /// </summary>
        private object GetPALGridListDataSource()
        {
            _logger.Entry("GetPALGridListDataSource");
            // Only the five most recently created PAL reports.
            IEnumerable<IPALReport> PalDataSource = BLRegistry.Resolve<IPALReportBL>().Get().OrderByDescending(f => f.CreationDate).Take(5);
            _logger.Exit("GetPALGridListDataSource");
            return PalDataSource;
        }

        /// <summary>
        /// Pals the grid_ item data bound.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="GridItemEventArgs"/> instance containing the event data.</param>
        protected void PalGrid_ItemDataBound(object sender, GridItemEventArgs e)
        {
            _logger.Entry("PalGrid_ItemDataBound");

            // Check if it's a data row
            if (e.Item is GridDataItem)
            {
                // Retrieve the column text
                string colText = e.Item.Cells[NAME_COLUMN_INDEX].Text;
                // retrieve the id in text field - it's not present in the given columns index
                string idText = e.Item.Cells[ID_COLUMN_INDEX].Text;
                // Make it hyperlink
                string newColText = string.Format("<a href=# onclick=\"openPerspectiveId(5, '&PALReportId={0}' + context);return false;\">{1}</a>", idText, HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(colText)));
                e.Item.Cells[NAME_COLUMN_INDEX].Text = newColText;
            }

            _logger.Exit("PalGrid_ItemDataBound");
        }

        #endregion

        #region refresh button
        /// <summary>
        /// Handles the button commands of toolbar.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Telerik.Web.UI.RadToolBarEventArgs"/> instance containing the event data.</param>
        protected void OnToolbarButtonClick(object sender, RadToolBarEventArgs e)
        {
            // Any other command name is ignored.
            var commandName = (e.Item as RadToolBarButton).CommandName;
            switch (commandName)
            {
                case "RefreshTrending":
                    // Refresh Trending Grid
                    TrendGridViewControl.Rebind();
                    break;
                case "RefreshPAL":
                    // Refresh PAL Grid
                    PALGridViewControl.Rebind();
                    break;
            }
        }
        #endregion

        #endregion
    }
}
