/*
 * Draws the credits chart for the current report type using ReportsPresenter data. Page_Load sizes
 * the chart from the dashboard client size. BindData, through LoadData, sets the title and binds
 * the series chosen by GraphViewMode. OnPreRender hides the legend when the data is wide and sets
 * the tooltip template. The presenter is reached by casting the parent page to Report, so any
 * other parent page makes that cast throw.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.Presentation;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.components;
using IXVEVO.PC.Web.Presentation.IO;
using IXVEVO.PC.Web.Presentation.Layout;
using IXVEVO.PC.Web.Presentation.model;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using IXVEVO.PC.Web.UI.UserSite.UserControls;
using Telerik.Web.UI;
using Telerik.Web.UI.HtmlChart;

namespace IXVEVO.PC.Web.UI.UserSite.Reports.Cloud.CreditsReports
{
    public class CreditsByTypeGraph : iPCViewControl
    {
        /// <summary>
        /// The {0} placeholder receives the translated report type name in LoadData.
        /// </summary>
        public const string CHART_TITLE_FORMAT = "<label class=\"UsageReportsChartTitle\">{0}</label>";

        protected RadAjaxPanel radAjaxPanel;
        protected RadHtmlChart chart;
        protected RadAjaxLoadingPanel radAjaxLoadingPanel;

        #region Properties

        # region Property "TypeName"
        public ReportType TypeName
        {
            get
            {
                return ReportsPresenter.CurrentReportType;
            }
        }
        #endregion

        # region Presenter
        protected IReportsPresenter ReportsPresenter
        {
            get
            {
                return ((Report)ParentPage).Presenter.GetReportsPresenter();
            }
        }
        #endregion

        #region Control

        protected RadHtmlChart TotalCreditsChart
        {
            get { return this.chart; }
        }

        #endregion
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            int width = ((Report) ParentPage)
                .Presenter
                .GetDashboardPresenter()
                .ClientWidth;
            // Both dimensions are 58% of the client size, truncated toward zero: a width of 1000
            // gives 580, and a height of 701 gives 406.
            TotalCreditsChart.Width = (int) (width*0.58);

            int height = ((Report)ParentPage)
                .Presenter
                .GetDashboardPresenter()
                .ClientHeight;
            TotalCreditsChart.Height = (int) (height*0.58);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // A ReportData table with 41 or more columns shows no legend; 40 columns keeps it.
            if (ReportsPresenter.ReportData.Columns.Count > 40)
            {
                TotalCreditsChart.Legend.Appearance.Visible = false;
            }
            
            // String.Format fills only the translated labels. The #=dataItem.Name# and
            // #=dataItem.Value# parts stay in the template so the chart fills them for each point
            // in the browser. The markup must define at least one series for Series[0] to exist.
            TotalCreditsChart.PlotArea.Series[0].TooltipsAppearance.ClientTemplate =
                string.Format("{0}: #=dataItem.Name#<br />{1}: #=dataItem.Value#", Translate(TypeName + "Tooltip"), Translate("Value"));
        }

        # region Public Methods

        public void LoadData()
        {
            TotalCreditsChart.ChartTitle.Text = string.Format(CHART_TITLE_FORMAT, Translate(TypeName.ToString()));

            TotalCreditsChart.DataSource = GetCreditsByTypeGraphData();
            TotalCreditsChart.DataBind();
        }

        # endregion

        #region Event Handlers

        protected void RadioGraphType_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        #endregion

        #region Get Graph Data
        
        // <summary>
        /// Gets the projects credits per project in hour by instance type for graphic appearance
        /// </summary>
        /// <returns> a data for graphics serie </returns>
        /// 
        private List<GraphData> GetCreditsByTypeGraphData()
        {
            // The mode string serves two purposes: it is parsed as the GraphType enum name, and it
            // is the dictionary key whose list becomes the chart data. If the key is absent, the
            // method returns null.
            string serieName = GraphViewMode;
            return ReportsPresenter.GetGraphData(
                (GraphType)Enum.Parse(typeof(GraphType), serieName), true).ContainsKey(serieName)
                ? ReportsPresenter.GetGraphData(
                    (GraphType)Enum.Parse(typeof(GraphType), serieName), true)[serieName]
                : null;
        }
        #endregion
        public string GraphViewMode
        {
            get
            {
                string graphType = "Cost";
                // Reads the parent's combo box from the posted form by its full client name. Only
                // posted text equal to the translated "Hosts" gives "Instances"; a missing field
                // (null) or any other text gives "Cost".
                if (Request.Form["ctl00$PageContent$CloudReport$comboGraphViewMode"] == Translate("Hosts"))
                {
                    graphType = "Instances";
                }
                return graphType;
            }
            
        }

        /// <summary>
        /// Called by CreditsByType.ShowReportContent when the graph view is active and the
        /// presenter has data.
        /// </summary>
        public void BindData()
        {
            LoadData();
        }
    }
}
