/*
 * Draws the utilization data as a column chart. On load it sizes the chart to 58% of the client's
 * width and height. BindData sets the chart title to the translated report type and adds one
 * x-axis item per data group. It then adds two column series, one for total up time and one for
 * total idle time, and each series takes from every group the value whose name matches that
 * column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.Layout;
using IXVEVO.PC.Web.Presentation.model;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.Reports.Cloud.UtilizationReports
{
    public class UtilizationGraph : iPCViewControl
    {
        protected static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(UtilizationGraph));

        public const string CHART_TITLE_FORMAT = @"<label class=""UsageReportsChartTitle"">{0}</label>";

        protected RadAjaxPanel radAjaxPanel;
        protected RadHtmlChart chart;
        protected RadAjaxLoadingPanel radAjaxLoadingPanel;
        
        protected void Page_Load(object sender, EventArgs e)
        {
            var clientWidth = ((Report)ParentPage).Presenter.GetDashboardPresenter().ClientWidth;
            // The size is truncated by the int cast; for example, a client width of 1000 gives a
            // chart width of 580.
            chart.Width = (int)(clientWidth * 0.58);
            var clientHeight = ((Report)ParentPage).Presenter.GetDashboardPresenter().ClientHeight;
            chart.Height = (int)(clientHeight * 0.58);
        }

        protected IReportsPresenter ReportsPresenter
        {
            get
            {
                return ((Report)ParentPage).Presenter.GetReportsPresenter();
            }
        }
        
        protected RadHtmlChart Chart
        {
            get
            {
                return this.chart;
            }
        }
        public ReportType TypeName
        {
            get { return ReportsPresenter.CurrentReportType; }
        }
        
        public void LoadData()
        {
            Chart.ChartTitle.Text = String.Format(CHART_TITLE_FORMAT, Translate(TypeName.ToString()));
            AddSeries();
        }
        
        private void AddSeries()
        {
            // The keys become the axis categories and each value is a group's list of named items.
            // The series loops below rely on Values being enumerated in the same order as Keys, so
            // each column sits under its own category.
            var graphData = ReportsPresenter.GetGraphData(GraphType.BarGraph, false);
            foreach (var group in graphData.Keys)
            {
                chart.PlotArea.XAxis.Items.Add(new AxisItem(group));
            }
            
            var colNames = new List<string>();
            colNames.Add("TOTAL_UP_TIME");
            colNames.Add("TOTAL_IDLE_TIME");

            foreach (var colSeries in colNames)
            {
                var columnSeries = new ColumnSeries();
                chart.PlotArea.Series.Add(columnSeries);
                columnSeries.Name = Translate(colSeries);
                columnSeries.LabelsAppearance.Visible = false;
                // Series.Count equals 1 only right after the first series is added, so only the
                // up-time series is marked as stacked.
                if (chart.PlotArea.Series.Count == 1)
                {
                    columnSeries.Stacked = true;
                }
                
                foreach (var graphGroupData in graphData.Values)
                {
                    // Each group is expected to contain an item named after this column, because
                    // the next line reads its Value directly.
                    var graphIndividualData = graphGroupData.Where(a => a.Name == colSeries).FirstOrDefault();
                    columnSeries.Items.Add(new SeriesItem(graphIndividualData.Value));
                    // The tooltip template is reassigned for every group, so the series ends up
                    // with the text built from the last group's value.
                    columnSeries.TooltipsAppearance.ClientTemplate = string.Format("{0}<br />{1}: {2}", Translate(graphIndividualData.Name), Translate("Value"), graphIndividualData.Value);
                }
            }
        }
        
        public void BindData()
        {
            LoadData();
        }
    }
}
