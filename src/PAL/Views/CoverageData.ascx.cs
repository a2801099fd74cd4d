/*
 * Draws one stacked bar chart of three coverage totals (total users, recorded hits and hits),
 * taken from the configuration data of the report item whose context ID equals SelectedDataSetID.
 * Page_Load calls RefreshGraphsUI, which creates one chart area per GroupTypes entry.
 * AddGraphToDundasChartArea styles that area's axes and then fills the series through
 * AddAllSeriesToChart and AddStackedSeries. OnPreRender later sizes and colours the whole chart.
 * The Paint handler registered during the refresh draws a silver border around each chart area and
 * its title. SelectedDataSetID must be set before Page_Load, because the series are filled there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using System.Drawing;
using IXVEVO.PC.PAL.PresentationModel.View;
using IXVEVO.PC.PAL.PresentationModel.Model;
using System.Web.UI.HtmlControls;
using Dundas.Charting.WebControl;
using IXVEVO.LT.Logger;
using Series = Dundas.Charting.WebControl.Series;
using IXVEVO.PC.PAL.PresentationModel;
using IXVEVO.PC.PAL.Model;

namespace IXVEVO.PC.Web.UI.UserSite.PAL.Views
{
    public partial class CoverageData : IXVEVO.PC.PAL.PresentationModel.PALUserControl
    {
        /// <summary>
        /// One logger shared by all instances; most methods log their entry and exit through it.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(CoverageData));

        /// <summary>
        /// These fonts are created per control instance and shared by the axis labels and the chart
        /// titles.
        /// </summary>
        private readonly Font _axisLabelStyleFont = new Font("Arial", 7);
        private readonly Font _titlesFont = new Font("Arial", 9);

        protected Chart DundasChartControl { get { return Chart1; } }
        /// <summary>
        /// Builds a new one-entry list on every read, so GroupTypes.Count is 1 and the chart gets a
        /// single area, named "0".
        /// </summary>
        protected ICollection<string> GroupTypes { get { return new List<string> { Translate("CoverageData") }; } }
        protected void AddAllSeriesToChart()
        {
            DundasChartControl.Series.Clear();
            // Takes the ID of the first report item whose ContextId equals SelectedDataSetID. When
            // none matches, FirstOrDefault yields the ID type's default, and the adapter lookup
            // decides whether anything is drawn.
            var dataItem = PAL.Presenter.GetDataSetsPresenter().ReportData.Where(item => item.ReportItem.ContextId == SelectedDataSetID).Select(item=> item.ReportItem.ID).FirstOrDefault();
            var reportDataAdapter = PAL.Presenter.GetDataSetsPresenter().GetReportItemAdapter(dataItem);
            // Without both an adapter and its ConfigurationData, no series is added and the chart
            // stays empty.
            if (reportDataAdapter != null && reportDataAdapter.ConfigurationData != null)
            {
                IXVEVO.PC.PAL.Model.Data.Configuration.ApplicationDefenition configData = reportDataAdapter.ConfigurationData;
                // Series name, group and type are all the translated "CoverageData" text.
                // GetChartAreaName maps it to area "0", the only area RefreshGraphsUI creates.
                Series totalSeries = AddStackedSeries(Translate("CoverageData"), Color.FromArgb(162, 194, 228), Translate("CoverageData"), false, Translate("CoverageData"));
                // Each total becomes one bar, labelled on the X axis by a translated caption.
                totalSeries.Points.AddXY(Translate("TotalAmountOfUsers"), configData.TotalAmountOfUsers);
                totalSeries.Points.AddXY(Translate("TotalRecordedHits"), configData.TotalRecordedHits);
                totalSeries.Points.AddXY(Translate("TotalHits"), configData.TotalHits);
            }
        }

        public int SelectedDataSetID { get; set; }

        /// <summary>
        /// The chart is rebuilt on every request, both on first load and on postback.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            RefreshGraphsUI();
        }

        /// <summary>
        /// The base pre-render runs first. Size and colours are applied afterwards, so they replace
        /// values set earlier in the page life cycle.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            SetChartAppearance();
        }

        protected void RefreshGraphsUI()
        {
            _logger.Entry("RefreshGraphsUI");
            DundasChartControl.MapEnabled = false;

            //remove legends visibility
            DundasChartControl.Legend.Enabled = false;

            int groupsCount = GroupTypes.Count;
            var chartAreaPlacer = new ChartAreaPlacer(groupsCount, DundasChartControl);

            int index = 0;
            foreach (string type in GroupTypes)
            {
                // The area is named after its index; DundasChart_Paint and GetChartAreaName depend
                // on this naming to find it again.
                var chartArea = new ChartArea();
                chartArea.Name = index.ToString();
                // Automatic positioning is off, so the chart does not recompute this area's
                // position itself.
                chartArea.Position.Auto = false;
                chartArea.BorderColor = Color.Silver;
                chartArea.BorderStyle = ChartDashStyle.Solid;
                chartAreaPlacer.AddChartArea(chartArea, type);
                // AddGraphToDundasChartArea reads Titles[index], so the chart must already hold a
                // title at this index.
                AddGraphToDundasChartArea(type, chartArea, index);
                ++index;
            }

            _logger.Debug(groupsCount + " Graphs added to dundas chart");

            // The handler is attached each time this method runs, which Page_Load does once per
            // request.
            DundasChartControl.Paint += DundasChart_Paint;
            _logger.Exit("RefreshGraphsUI");
        }

        /// <summary>
        /// Works in relative chart coordinates (percent of the chart) and converts to pixels only
        /// just before drawing.
        /// </summary>
        private void DundasChart_Paint(object sender, ChartPaintEventArgs e)
        {
            // Paint also fires for other chart elements; only chart areas get a border.
            if (sender is ChartArea)
            {
                _logger.Entry("DundasChart_Paint");
                var chartArea = sender as ChartArea;
                ChartGraphics chartGraphics = e.ChartGraphics;

                int chartAreaTypeIndex;
                // If the area name is not a number, the clamp below is skipped and the widened
                // rectangle is drawn unclamped.
                bool res = int.TryParse(chartArea.Name, out chartAreaTypeIndex);

                RectangleF position = chartArea.Position.ToRectangleF();

                //decrement Y to include title
                position.Y -= DundasChartControl.Titles[0].Position.Height + 1;

                //set width to be +1 to contain dashes border visible when x min is bigger then 0
                position.Width = position.Width + 1;

                // set height to be +the title height to contain dashes border visible when x max is smaller then 100
                position.Height = position.Height + DundasChartControl.Titles[0].Position.Height;

                // Example: an area at Y 10, height 80, with a title 5 high becomes Y 4, height 85.
                // With one graph the band is 0.5 to 99, Y stays max(0.5, 4) = 4, and 4 + 85 = 89
                // fits, so nothing is cut.
                if (res)
                {
                    float posY, height;

                    GetBorderRectYBoundaries(chartAreaTypeIndex, GroupTypes.Count, out posY, out height);
                    // The title is also pushed down into the band if it sits above posY, so the
                    // border and the title stay inside it together.
                    DundasChartControl.Titles[chartAreaTypeIndex].Position.Y = Math.Max(posY, DundasChartControl.Titles[chartAreaTypeIndex].Position.Y);
                    position.Y = Math.Max(posY, position.Y);

                    // height acts as the lowest allowed bottom edge, so an overflowing rectangle
                    // is shortened to end exactly there.
                    if (position.Height + position.Y > height)
                    {
                        position.Height = height - position.Y;
                    }

                }

                // Get absolute position
                position = chartGraphics.GetAbsoluteRectangle(position);

                // The pen and brush are disposed by the using blocks once the rectangle is drawn.
                float PenWidth = 1;
                var PenBrush = new SolidBrush(Color.Silver);
                // Draw rectangle
                var pen = new Pen(PenBrush, PenWidth);
                using (pen)
                {
                    using (PenBrush)
                    {
                        chartGraphics.Graphics.DrawRectangle(pen, Rectangle.Round(position));
                    }
                }
                _logger.Exit("DundasChart_Paint");
            }
        }


        /// <summary>
        /// Gives the vertical band, in percent, that a graph's border must stay in; height is a
        /// bottom limit, not a length. Up to three graphs share 0.5 to 99. With more graphs,
        /// indexes below graphsCount / 2 get 1 to 49 and the rest get 51 to 99. With 4 graphs,
        /// indexes 0 and 1 go top; with 5, integer division gives 2, so three go bottom.
        /// </summary>
        private static void GetBorderRectYBoundaries(int currGraphIndex, int graphsCount, out float posY, out float height)
        {
            _logger.Entry("GetBorderRectYBoundaries");
            if (graphsCount <= 3)
            {
                posY = 0.5f;
                height = 99f;
            }
            else if (currGraphIndex < (graphsCount / 2))
            {
                posY = 1;
                height = 49; //25+24
            }
            else
            {
                posY = 51;
                height = 99; //75+24
            }
            _logger.Exit("GetBorderRectYBoundaries");
        }

        private void AddGraphToDundasChartArea(string type, ChartArea chartArea, int index)
        {
            _logger.Entry("AddGraphToDundasChartArea");
            _logger.Debug("Adding graph " + type + "...");
            // Needs a title at this index; it receives the shared title font.
            DundasChartControl.Titles[index].Font = _titlesFont;

            // Add axis to Pivot Graph
            Axis axisX = chartArea.AxisX;
            // X labels may grow, shrink, stagger or tilt in 30 degree steps to fit.
            axisX.LabelsAutoFitStyle = LabelsAutoFitStyle.IncreaseFont | LabelsAutoFitStyle.DecreaseFont | LabelsAutoFitStyle.OffsetLabels | LabelsAutoFitStyle.LabelsAngleStep30;
            axisX.TitleFont = _axisLabelStyleFont;
            /* Pivot graph axis X etyle*/
            axisX.TitleColor = Color.FromArgb(204, 204, 204);
            axisX.LineColor = Color.FromArgb(204, 204, 204);
            axisX.MajorGrid.LineColor = Color.FromArgb(204, 204, 204);
            axisX.MajorTickMark.LineColor = Color.FromArgb(204, 204, 204);
            axisX.Margin = false;
            axisX.Labels.LabelStyle.Font = _axisLabelStyleFont;
            axisX.Labels.LabelStyle.FontColor = Color.Black;
            axisX.Labels.LabelStyle.ShowEndLabels = true;


            // Add axis to Pivot Graph
            Axis axisY = chartArea.AxisY;
            axisY.TitleFont = _axisLabelStyleFont;
            /* Pivot graph axis Y etyle*/
            axisY.TitleColor = Color.FromArgb(204, 204, 204);
            axisY.LineColor = Color.FromArgb(204, 204, 204);
            axisY.MajorGrid.LineColor = Color.FromArgb(204, 204, 204);
            axisY.MajorTickMark.LineColor = Color.FromArgb(204, 204, 204);
            axisY.Margin = true;
            axisY.Labels.LabelStyle.Font = _axisLabelStyleFont;
            axisY.Labels.LabelStyle.FontColor = Color.FromArgb(204, 204, 204);
            axisY.Labels.LabelStyle.ShowEndLabels = true;
            // Interval 0 with VariableCount leaves the Y tick spacing to the chart. Minimum 0
            // keeps bars starting at zero.
            axisY.Interval = 0;
            axisY.IntervalAutoMode = IntervalAutoMode.VariableCount;
            axisY.Minimum = 0;

            _logger.Debug("Adding graph measurements...");

            // Series come after axis styling. AddAllSeriesToChart clears every series first, so
            // each call replaces the whole set.
            AddAllSeriesToChart();

            _logger.Exit("AddGraphToDundasChartArea");
        }

        protected void SetChartAppearance()
        {
            _logger.Entry("SetChartAppearance");
            DundasChartControl.BackColor = Color.White;
            DundasChartControl.BorderLineColor = Color.FromArgb(173, 173, 173);
            DundasChartControl.BackGradientEndColor = Color.Gainsboro;
            DundasChartControl.BorderSkin.PageColor = Color.AliceBlue;
            // Follows the presenter's full view size less 100 each way: 1200 by 800 becomes 1100
            // by 700.
            DundasChartControl.Width = PAL.Presenter.ViewFullWidth - 100;
            DundasChartControl.Height = PAL.Presenter.ViewFullHeight - 100;
            _logger.Exit("SetChartAppearance");
        }

        protected Series AddStackedSeries(string seriesName, Color color, string groupName, bool isSelected, string type)
        {
            _logger.Entry("AddStackedSeries");
            // An existing series with this name only gets its colour updated and keeps all its
            // other settings.
            foreach (Series series in DundasChartControl.Series)
            {
                if (series.Name == seriesName)
                {
                    Series existingSeries = DundasChartControl.Series[seriesName];
                    existingSeries.Color = color;
                    return existingSeries;
                }
            }
            DundasChartControl.Series.Add(seriesName);
            Series retSeries = DundasChartControl.Series[seriesName];
            retSeries.ChartArea = GetChartAreaName(type);
            // Dundas keywords: the tooltip shows the X value, then the Y value in D format.
            retSeries.ToolTip = "#VALX: #VAL{D}";
            retSeries.Type = SeriesChartType.StackedBar;
            retSeries.MarkerStyle = MarkerStyle.Circle;
            retSeries.MarkerSize = 8;
            retSeries.ShadowOffset = 0;
            retSeries.Color = color;
            retSeries.BorderWidth = 0;
            retSeries.BorderColor = color;
            if (isSelected)
            {
                retSeries.BorderWidth = 1;
                retSeries.BorderColor = Color.Black;
                retSeries.BorderStyle = ChartDashStyle.Dash;
                retSeries.BackGradientType = GradientType.TopBottom;
                retSeries.BackGradientEndColor = Color.White;
            }
            retSeries.ShowLabelAsValue = true;
            // Series with the same StackedGroupName value are stacked into one bar.
            retSeries["StackedGroupName"] = groupName;
            // Color.Name is compared as text, so only a colour whose Name is exactly this string
            // gets a white label background.
            if (color.Name == "ff000000")
            {
                retSeries.LabelBackColor = Color.White;
            }
            _logger.Exit("AddStackedSeries");
            return retSeries;
        }
        /// <summary>
        /// Returns the position of type in GroupTypes as text, matching the area names set in
        /// RefreshGraphsUI. An unknown type gives an empty string.
        /// </summary>
        private string GetChartAreaName(string type)
        {
            int index = 0;
            foreach (string i in GroupTypes)
            {
                if (i == type)
                {
                    return index.ToString();
                }
                index++;
            }
            return String.Empty;
        }
    }
}
