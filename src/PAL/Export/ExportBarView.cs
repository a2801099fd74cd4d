/*
 * Renders a web part's measurements as a stacked-bar chart image and a legend table inside a PDF
 * report group. AddBarView drives the work: it colors the chart, and RefreshGraphsUI creates one
 * ChartArea per group type, named by its index. Each area is then filled with series and points
 * through AddAllSeriesToChart, AddSeries and AddStackedSeries. The chart is saved to a stream and
 * embedded as a JPEG under the web part title, followed by a table that maps each report item's
 * color and scaling factor to its name. A Paint handler draws a silver border around each area and
 * its title, clamped to a vertical band chosen by GetBorderRectYBoundaries.
 */
using Dundas.Charting.WebControl;
using IXVEVO.PC.Web.UI.UserSite.PAL.Views;
using Infragistics.Documents.Graphics;
using Infragistics.Documents.Report;
using Infragistics.Documents.Report.Table;
using Infragistics.Documents.Report.Text;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using IXVEVO.PC.PAL.Model;
using IXVEVO.PC.PAL.PresentationModel.Layout;
using IXVEVO.PC.PAL.PresentationModel.Model;
using IXVEVO.PC.PAL.PresentationModel.Model.Data;
using IXVEVO.PC.PAL.PresentationModel.Model.Definition;
using IXVEVO.PC.PAL.PresentationModel.PresenterImpl;
using IXVEVO.PC.PAL.PresentationModel.View;
using IXVEVO.PC.Web.UI.Export;
using IXVEVO.PC.Web.UI.UserSite.Trend;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using Image = Infragistics.Documents.Graphics.Image;
using Pens = Infragistics.Documents.Graphics.Pens;

namespace IXVEVO.PC.Web.UI.UserSite.PAL.Export
{
    /// <summary>
    /// Subclasses can override DundasChartControl, GroupTypes and AddAllSeriesToChart to change the
    /// chart drawn, how many areas exist and where series data comes from.
    /// </summary>
    public class ExportBarView : ExportView
    {
        public ExportBarView(Presenter presenter, ExportToPDFSettings pdfReportSettings, 
            BasePALItem baseWebPart, WebPartElement webPart, IGroup groupContent)
            : base(presenter, pdfReportSettings, baseWebPart, webPart, groupContent)
        {
        }

        /// <summary>
        /// One instance is shared by every chart title styled in AddGraphToDundasChartArea.
        /// </summary>
        readonly Font _titlesFont = new Font("Arial", 9);
        /// <summary>
        /// Order matters: areas and series must exist before Save renders the chart, and the image
        /// is added after the sub-header so it sits under the web part title, with the legend table
        /// last.
        /// </summary>
        public void AddBarView()
        {
            SetChartAppearance(DundasChartControl);
            
            RefreshGraphsUI(DundasChartControl);

            var mem = new MemoryStream();
            DundasChartControl.Save(mem);

            AddSubHeader(CurrentWebPart.Title);

            // The image is stored as RGB with JPEG compression in the PDF; the top margin of 25
            // separates it from the sub-header.
            var img = new Image(mem);
            img.Preferences.Converter = ImageConverters.RGB;
            img.Preferences.Compressor = ImageCompressors.JPEG;
            var imgBox = groupContent.AddImage(img);
            imgBox.Margins.Top = 25;

            AddViewLegend();
        }

        /// <summary>
        /// Created on first access with a width of 950 and reused afterwards, so every method of
        /// this view draws into the same chart.
        /// </summary>
        protected virtual Dundas.Charting.WebControl.Chart DundasChartControl
        {
            get {
                if (_chart == null)
                    _chart = new Dundas.Charting.WebControl.Chart { Width = 950 };

                return _chart; 
            }
        }
                                   
        Dundas.Charting.WebControl.Chart _chart;
        void SetChartAppearance(Dundas.Charting.WebControl.Chart chart)
        {
            _logger.Entry("SetChartAppearance");

            chart.BackColor = System.Drawing.Color.White;
            chart.BorderLineColor = System.Drawing.Color.FromArgb(173, 173, 173);
            chart.BackGradientEndColor = System.Drawing.Color.Gainsboro;
            chart.BorderSkin.PageColor = System.Drawing.Color.AliceBlue;

            _logger.Exit("SetChartAppearance");
        }

        void RefreshGraphsUI(Dundas.Charting.WebControl.Chart chart)
        {
            _logger.Entry("RefreshGraphsUI");

            // The chart's own legend is turned off; AddViewLegend adds a PDF table with colors and
            // names instead.
            chart.MapEnabled = false;
            chart.Legend.Enabled = false;

            int graphsCount = GroupTypes.Count;

            // ChartAreaPlacer is given the total count up front and then each area with its type;
            // Position.Auto is turned off below so the chart keeps the placement given to it.
            var chartAreaPlacer = new ChartAreaPlacer(graphsCount, chart);

            int areaIndex = 0;
            foreach (var type in GroupTypes)
            {
                var area = new ChartArea();

                if(!String.IsNullOrEmpty(GetAxisYTitle()))
                {
                    area.AxisY.Title = GetAxisYTitle();
                }

                // The area name is its zero-based index as text. GetChartAreaName relies on this
                // to map series to areas, and the Paint handler parses it back to an index.
                // Example: the third type gets area "2".
                area.Name = areaIndex.ToString();
                area.Position.Auto = false;
                area.BorderColor = Color.Silver;
                area.BorderStyle = ChartDashStyle.Solid;

                chartAreaPlacer.AddChartArea(area, type);

                AddGraphToDundasChartArea(type, area, areaIndex);

                areaIndex++;
            }
            _logger.Debug(graphsCount + " Graphs added to dundas chart");
            chart.Paint += DundasChart_Paint;

            _logger.Exit("RefreshGraphsUI");
        }

        /// <summary>
        /// Virtual: the number and order of these types decide how many areas exist and which index
        /// each type maps to.
        /// </summary>
        protected virtual ICollection<string> GroupTypes{ get { return ViewData.SelectedMeasurementsTypes; } }

        protected String GetAxisYTitle()
        {
            return Messages.Units;
        }

        /// <summary>
        /// Expects DundasChartControl.Titles to already hold an entry at index, since the title is
        /// read by index here rather than added. Styles both axes in light grey and then fills the
        /// area with the series for the given type.
        /// </summary>
        void AddGraphToDundasChartArea(string type, ChartArea chartArea, int index)
        {
            _logger.Entry("AddGraphToDundasChartArea");
            _logger.Debug("Adding graph " + type + "...");

            DundasChartControl.Titles[index].Font = _titlesFont;
            var xAxis = chartArea.AxisX;
            xAxis.LabelsAutoFitStyle = LabelsAutoFitStyle.IncreaseFont | LabelsAutoFitStyle.DecreaseFont | LabelsAutoFitStyle.OffsetLabels | LabelsAutoFitStyle.LabelsAngleStep30;
            xAxis.TitleFont = _axisLabelStyleFont;
            xAxis.TitleColor = Color.FromArgb(0xCC, 0xCC, 0xCC);
            xAxis.LineColor = Color.FromArgb(0xCC,0xCC,0xCC);
            xAxis.MajorGrid.LineColor = Color.FromArgb(0xCC,0xCC,0xCC);
            xAxis.MajorTickMark.LineColor = Color.FromArgb(0xCC, 0xCC, 0xCC);
            xAxis.Margin = false;
            xAxis.LabelStyle.Font = _axisLabelStyleFont;
            xAxis.LabelStyle.FontColor = Color.Black;
            xAxis.LabelStyle.ShowEndLabels = true;
            // Interval is set to 0 and then to 1; the later assignment stands, so the X axis
            // labels every category.
            xAxis.Interval = 0;
            xAxis.IntervalAutoMode = IntervalAutoMode.VariableCount;
            xAxis.Interval = 1;
            xAxis.LabelStyle.FontAngle = 0;
            xAxis.MajorGrid.LineColor = Color.Silver;
            xAxis.ScrollBar.BackColor = Color.White;
            xAxis.ScrollBar.ButtonColor = Color.Silver;
            xAxis.ScrollBar.Buttons = ScrollBarButtonStyle.SmallScroll;
            xAxis.ScrollBar.LineColor = Color.Maroon;

            xAxis.Margin = false;
            xAxis.LabelStyle.Font = _axisLabelStyleFont;
            xAxis.LabelsAutoFitMaxFontSize = 5;
            
            var yAxis = chartArea.AxisY;
            yAxis.TitleFont = _axisLabelStyleFont;
            yAxis.TitleColor = Color.FromArgb(0xCC, 0xCC, 0xCC);
            yAxis.LineColor = Color.FromArgb(0xCC,0xCC,0xCC);
            yAxis.MajorGrid.LineColor = Color.FromArgb(0xCC,0xCC,0xCC);
            yAxis.MajorTickMark.LineColor = Color.FromArgb(0xCC, 0xCC, 0xCC);
            yAxis.Margin = true;
            yAxis.LabelStyle.Font = _axisLabelStyleFont;
            yAxis.LabelStyle.FontColor = Color.FromArgb(0xCC, 0xCC, 0xCC);
            yAxis.LabelStyle.ShowEndLabels = true;
            yAxis.Interval = 0;
            yAxis.IntervalAutoMode = IntervalAutoMode.VariableCount;
            // The Y axis starts at zero so stacked bars grow from a common base.
            yAxis.Minimum = 0;

            _logger.Debug("Adding graph measurements...");
            AddAllSeriesToChart(type);

            _logger.Exit("AddGraphToDundasChartArea");
        }

        /// <summary>
        /// Handles only ChartArea senders. The area rectangle, in the chart's percentage
        /// coordinates, is widened by 1 and stretched upward by the first title's height plus 1 so
        /// the border encloses the title. If the area name parses as an index, the rectangle is
        /// clamped into its band: the top is raised to at least posY, the title is pushed down
        /// likewise, and the bottom is cut at height. Example with four graphs, index 0, area Y 5
        /// and title height 4: Y becomes 0, then max(1, 0) gives 1.
        /// </summary>
        void DundasChart_Paint(object sender, ChartPaintEventArgs e)
        {
            if (sender is ChartArea)
            {
                _logger.Entry("DundasChart_Paint");

                var area = sender as ChartArea;
                var g = e.ChartGraphics;

                int currGraphIndex;
                bool isChartArea = int.TryParse(area.Name, out currGraphIndex);

                RectangleF areaRect = area.Position.ToRectangleF();
                areaRect.Y -= DundasChartControl.Titles[0].Position.Height + 1;
                areaRect.Width += 1;
                areaRect.Height += DundasChartControl.Titles[0].Position.Height;

                if (isChartArea)
                {
                    float posY, height;
                    GetBorderRectYBoundaries(currGraphIndex, GroupTypes.Count, out posY, out height);
                    DundasChartControl.Titles[currGraphIndex].Position.Y = Math.Max(posY, DundasChartControl.Titles[currGraphIndex].Position.Y);
                    areaRect.Y = Math.Max(posY, areaRect.Y);

                    if (areaRect.Height + areaRect.Y > height)
                    {
                        areaRect.Height = height - areaRect.Y;
                    }
                }

                // DrawRectangle needs pixel coordinates, so the relative rectangle is converted
                // first and then rounded to whole pixels.
                areaRect = g.GetAbsoluteRectangle(areaRect);

                float boundsWidth = 1;   
                using (var brush = new System.Drawing.SolidBrush(Color.Silver))
                using (var pen = new System.Drawing.Pen(brush, boundsWidth))
                {
                    g.Graphics.DrawRectangle(pen, System.Drawing.Rectangle.Round(areaRect));
                }
                _logger.Exit("DundasChart_Paint");
            }
        }

        /// <summary>
        /// A transaction gets series only when its value definition for this type exists and is
        /// visible. The inner loop over selected types only checks that type appears among them.
        /// </summary>
        protected virtual void AddAllSeriesToChart(string type)
        {
            if(GroupTypes.Count == 0){
                return;
            }
            var transactionsList = ViewData.GetTransactionsList();
            foreach (var currTransactionName in transactionsList)
            {
                foreach (var currTransactionType in ViewData.SelectedMeasurementsTypes)
                {
                    if (currTransactionType != type)
                    {
                        continue;
                    }
                    var def = GetTransactionValueDefinition(currTransactionName, currTransactionType);
                    if (def == null || !def.IsVisible)
                    {
                        continue;
                    }
                    AddSeries(currTransactionName, currTransactionType);
                }
            }
        }

        /// <summary>
        /// Adds one point per measurement aggregate and report item. Series are keyed by report
        /// item ID and type, so one series collects points across every transaction and
        /// measurement, and AddStackedSeries returns it if it already exists. Example: item 7, type
        /// "T", transaction "Login" and measurement "Avg" feed series "7_T" with the X label "Avg
        /// Login".
        /// </summary>
        protected void AddSeries(string currTransactionName, string currTransactionType)
        {
            var currTypeMeasurements = CurrentWebPartElement.GetMeasurementAgregates(currTransactionType);
            foreach (var curMeasurement in currTypeMeasurements)
            {
                foreach (var currReportItem in Presenter.GetDataSetsPresenter().ReportData)
                {
                    var measurementKey = new MeasurementKey(currReportItem.ID, currTransactionType, currTransactionName);

                    // The value defaults to 0 when the key has no data or lacks this measurement,
                    // so every report item still gets a point at each X label.
                    double measurementValue = 0.0;
                    if (MeasurementsData[measurementKey] != null && MeasurementsData[measurementKey].Contains(curMeasurement))
                        measurementValue = MeasurementsData[measurementKey][curMeasurement].Value;

                    string groupName = string.Format("{0}_{1}_{2}", currTransactionName, measurementKey.Type, curMeasurement);

                    var reportItemColor = Presenter.GetReportsPresenter().ReportProperties.ReportItemAdapterProperties[currReportItem.ID].Color;
                    var seriesName = string.Format("{0}_{1}", currReportItem.ID, currTransactionType);

                    var series = AddStackedSeries(seriesName, reportItemColor, groupName, false, currTransactionType);

                    var labelXValue = string.Format("{0} {1}", curMeasurement, currTransactionName);

                    series.Points.AddXY(labelXValue, measurementValue);
                }
            }
        }

        /// <summary>
        /// Finds an existing series by a linear scan over names. On a match, only the color is
        /// updated; the chart area, stack group and other settings keep the values they were given
        /// when the series was first created.
        /// </summary>
        protected Series AddStackedSeries(string seriesName, System.Drawing.Color color, string groupName, bool isSelected, string type)
        {
            _logger.Entry("AddStackedSeries");
            foreach (Series item in DundasChartControl.Series)
            {
                if (item.Name == seriesName)
                {
                    var s = DundasChartControl.Series[seriesName];
                    s.Color = color;
                    return s;
                }
            }

            DundasChartControl.Series.Add(seriesName);

            var newSeries = DundasChartControl.Series[seriesName];

            // The area is matched by the type's position in GroupTypes; a type missing from
            // GroupTypes gives an empty area name.
            newSeries.ChartArea = GetChartAreaName(type);
            newSeries.ToolTip = "#VALX: #VAL{D}";
            newSeries.Type = GetSeriesChartType();
            newSeries.MarkerStyle = MarkerStyle.Circle;
            newSeries.MarkerSize = 8;
            newSeries.ShadowOffset = 0;
            newSeries.Color = color;
            newSeries.BorderWidth = 0;
            newSeries.BorderColor = color;
            if (isSelected)
            {
                newSeries.BorderWidth = 1;
                newSeries.BorderColor = System.Drawing.Color.Black;
                newSeries.BorderStyle = ChartDashStyle.Dash;
                newSeries.BackGradientType = GradientType.TopBottom;
                newSeries.BackGradientEndColor = System.Drawing.Color.White;
            }
            newSeries.ShowLabelAsValue = CurrentWebPart.IsShowLabelAsValue;

            // Series that share a StackedGroupName stack into one bar; series with different names
            // sit side by side.
            newSeries["StackedGroupName"] = groupName;

            // Color.Name returns hex ARGB text for colors not built from a known color. This test
            // therefore matches an opaque black made from ARGB values, but not Color.Black, whose
            // Name is "Black"; matching series get a white label background.
            if (color.Name == "ff000000")
            {
                newSeries.LabelBackColor = System.Drawing.Color.White;
            }

            _logger.Exit("AddStackedSeries");
            return newSeries;
        }

        /// <summary>
        /// Returns the zero-based position of type in GroupTypes as text, matching the area names
        /// set in RefreshGraphsUI. The first match wins, and an absent type returns "". Example:
        /// with types A, B, C, "C" gives "2".
        /// </summary>
        string GetChartAreaName(string type)
        {
            int i = 0;
            foreach (var item in GroupTypes)
            {
                if (item == type)
                {
                    return i.ToString();
                }
                i++;
            }
            return "";
        }

        protected SeriesChartType GetSeriesChartType()
        {
            return SeriesChartType.StackedBar;
        }

        /// <summary>
        /// The returned height is used as the bottom edge of the band, in percent of chart height.
        /// Up to three graphs share one band from 0.5 to 99. With more, indices below graphsCount /
        /// 2 (integer division) use 1 to 49 and the rest use 51 to 99. Example: five graphs put
        /// indices 0 and 1 on top and 2 to 4 below.
        /// </summary>
        static void GetBorderRectYBoundaries(int currGraphIndex, int graphsCount, out float posY, out float height)
        {
            _logger.Entry("GetBorderRectYBoundaries");
            if (graphsCount <= 3)
            {                
                posY = 0.5f;
                height = 99f;
            }
            else 
            {
                if (currGraphIndex < graphsCount / 2)
                {
                    posY = 1f;
                    height = 49f;
                }
                else 
                {
                    posY = 51f;
                    height = 99f;
                }
            }
            _logger.Exit("GetBorderRectYBoundaries");
        }

        /// <summary>
        /// Writes a header row, then one row per report item, numbering from 1 so the first data
        /// row uses AlternatingRowColor. No data rows are added when BaseReportData is null,
        /// although the rows themselves come from ReportData.
        /// </summary>
        protected void AddViewLegend()
        {
            int index = 1;

            ITable table = groupContent.AddTable();
            table.Borders = new Borders(Pens.Black);
            table.Margins.Top = 2;
            table.Margins.Bottom = 2;

            AddLegendHeader(table);

            if (Presenter.GetDataSetsPresenter().BaseReportData != null)
            {
                foreach (var item in Presenter.GetDataSetsPresenter().ReportData)
                {
                    AddRow(index++, item.ID, item.ContextName, table);
                }
            }
        }

        /// <summary>
        /// Even indices use RowColor and odd ones AlternatingRowColor. The first cell shows only
        /// the report item's chart color as its background, the second its scaling factor, and the
        /// third the name followed by the ID in parentheses. The widths 0.25, 0.25 and 4 match the
        /// header row.
        /// </summary>
        protected void AddRow(int index, int reportItemId, string reportItemName, ITable table)
        {
            var rowColor = index % 2 == 0 ? RowColor : AlternatingRowColor;

            var row = table.AddRow();

            var cell0 = GetCell(row, 0.25);
            cell0.Background = new Background(new Infragistics.Documents.Graphics.Color(Presenter.GetReportsPresenter().ReportProperties.ReportItemAdapterProperties[reportItemId].Color));            
            
            var cell1 = GetCell(row, 0.25);
            cell1.Background = new Background(new Infragistics.Documents.Graphics.Color(rowColor));
            var text1 = cell1.AddText();
            text1.Style = normalStyle;
            text1.Alignment.Horizontal = Alignment.Left;
            text1.AddContent(Presenter.GetReportsPresenter().ReportProperties.GetScalingFactor(reportItemId).ToString());

            var cell2 = GetCell(row, 4);
            cell2.Background = new Background(new Infragistics.Documents.Graphics.Color(rowColor));
            var text2 = cell2.AddText();
            text2.Style = normalStyle;
            text2.Alignment.Horizontal = Alignment.Left;

            reportItemName = string.Format("{0} ({1}) ", reportItemName, reportItemId);
            text2.AddContent(reportItemName);
        }

        /// <summary>
        /// Header cells use the same widths as AddRow so the columns line up; "C" heads the color
        /// column.
        /// </summary>
        void AddLegendHeader(ITable table)
        {
            var row = table.AddRow();

            var cell1 = GetCell(row, 0.25);
            var text1 = cell1.AddText();
            text1.Style = normalStyle;
            text1.Alignment.Horizontal = Alignment.Left;
            text1.AddContent("C");

            var cell2 = GetCell(row, 0.25);
            var text2 = cell2.AddText();
            text2.Style = normalStyle;
            text2.Alignment.Horizontal = Alignment.Left;
            text2.AddContent(Messages.Scale);

            var cell3 = GetCell(row, 4);
            var text3 = cell3.AddText();
            text3.Style = normalStyle;
            text3.Alignment.Horizontal = Alignment.Left;
            text3.AddContent(Messages.Name);
        }
    }
}
