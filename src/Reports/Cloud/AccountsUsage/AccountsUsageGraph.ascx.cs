/*
 * Draws the accounts-usage report as a column chart. Page_Load sizes the chart to 58% of the
 * dashboard client area. The host calls BindData, which sets a translated title, adds one x-axis
 * item per presenter grouping item and adds one column series per key of the graph data. The
 * measure shown, cost or instances, comes from the posted value of the view-mode combo box. In
 * pre-render the legend is hidden when the report data has more than 40 columns.
 */
using System;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using Telerik.Web.UI;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.LT.Logger;
using System.Web.UI;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.model;
using System.Collections.Generic;
using IXVEVO.PC.Web.Presentation.Layout;

namespace IXVEVO.PC.Web.UI.UserSite.Reports.Cloud.AccountsUsage
{
    public partial class AccountsUsageGraph : iPCViewControl
    {
        public const string CHART_TITLE_FORMAT = "<label class=\"UsageReportsChartTitle\">{0}</label>";
        protected static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AccountsUsageGraph));

        protected void Page_Load(object sender, EventArgs e) {
            int reportWidth = ((Report)ParentPage).Presenter.GetDashboardPresenter().ClientWidth;
            // For example, a client width of 1000 gives a chart 580 wide; the cast truncates any
            // fraction.
            chart.Width = (int)(reportWidth * 0.58);

            int reportHeight = ((Report)ParentPage).Presenter.GetDashboardPresenter().ClientHeight;
            chart.Height = (int)(reportHeight * 0.58);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // With more than 40 data columns the legend is hidden; at exactly 40 it stays visible.
            if (this.ReportsPresenter.ReportData.Columns.Count > 40)
            {
                this.Chart.Legend.Appearance.Visible = false;
            }
        }

        protected IReportsPresenter ReportsPresenter
        {
            get { return ((Report)ParentPage).Presenter.GetReportsPresenter(); }
        }

        protected RadHtmlChart Chart
        {
            get { return chart; }
        }

        public ReportType TypeName
        {
            get
            {
                return ReportsPresenter.CurrentReportType;
            }
        }

        public void LoadData()
        {
            Chart.ChartTitle.Text = string.Format(CHART_TITLE_FORMAT, Translate(TypeName.ToString()));
            AddSeries();
        }

        private void AddSeries()
        {
            // GraphViewMode returns "Cost" or "Instances". That text must name a GraphType member,
            // or Enum.Parse throws.
            Dictionary<string, List<GraphData>> data = ReportsPresenter.GetGraphData((GraphType)Enum.Parse(typeof(GraphType), GraphViewMode), false);

            foreach (string axisX in ReportsPresenter.GroupingItems)
            {
                // Axis categories come from the presenter's grouping items, not from the series
                // data, so each series' values are placed by position along these items.
                chart.PlotArea.XAxis.Items.Add(new AxisItem(axisX));
            }

            foreach (string serieName in data.Keys)
            {
                ColumnSeries series = new ColumnSeries();
                chart.PlotArea.Series.Add(series);
                series.Name = serieName;

                series.LabelsAppearance.Visible = false;
                
                // Only the first series added is marked stacked; every later series keeps the
                // default.
                if (chart.PlotArea.Series.Count == 1) // show only first serie
                    series.Stacked = true;
                foreach (GraphData data1 in data[serieName])
                {
                    series.Items.Add(new SeriesItem(data1.Value));
                    // The template is reassigned for every item, so each series ends up with the
                    // last item's value in its tooltip text.
                    series.TooltipsAppearance.ClientTemplate = string.Format("{0}: {1}<br />{2}: {3}", Translate("Project"), serieName, Translate("Value"), data1.Value);
                }
            }
        }

        public string GraphViewMode
        {
            get
            {
                // The value defaults to Cost. It switches to Instances only when the posted combo
                // text equals the translated "Hosts" label, so a missing form value also yields
                // Cost.
                string belowText = "Cost";
                // at DATA BINDING time the combobox values are LOST, therefore we read what the user CHOSE from the Request (POST) and set accordingly.
                // this value will remain correct unless the user leaves the page and comes back to it.
                if (Request.Form["ctl00$PageContent$CloudReport$comboGraphViewMode"] == Translate("Hosts"))
                    belowText = "Instances";
                return belowText;
            }
        }

        public void BindData()
        {
            LoadData();
        }    
    }
}
