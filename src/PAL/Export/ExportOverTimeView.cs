/*
 * Draws an over-time line chart of per-transaction hit counts into a PDF report group, then a
 * legend table under it. AddBarView styles a chart that is created once and cached. It then adds
 * one line series for each distinct transaction and report item that has time-based data, saves
 * the chart into a memory stream, and places it as a JPEG-compressed image under a sub-header.
 * AddViewLegend then walks the same transactions and items with the same skip rules, so each
 * legend row matches one drawn series. Because the chart object is cached, AddAllSeriesToChart
 * clears its series before filling it again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using IXVEVO.PC.PAL.PresentationModel.Layout;
using IXVEVO.PC.PAL.PresentationModel.Model;
using IXVEVO.PC.PAL.PresentationModel.Model.Definition;
using IXVEVO.PC.PAL.PresentationModel.PresenterImpl;
using IXVEVO.PC.Web.UI.Export;
using Infragistics.Documents.Report.Style;
using IXVEVO.LT.Logger;
using Dundas.Charting.WebControl;
using Infragistics.Documents.Report.Document;
using New = Infragistics.Documents.Report;

namespace IXVEVO.PC.Web.UI.UserSite.PAL.Export
{
    public class ExportOverTimeView : ExportView
    {
        #region Dundas_Chart_Properties
        /// <summary>
        /// Dash styles handed out in turn to the series. The index is taken modulo the five
        /// entries, so the sixth series drawn starts again at Solid.
        /// </summary>
        private readonly ChartDashStyle[] styles = new ChartDashStyle[]{ChartDashStyle.Solid,
            ChartDashStyle.Dash, ChartDashStyle.Dot, ChartDashStyle.DashDot,ChartDashStyle.DashDotDot};

        /// <summary>
        /// Backing field for DundasChartControl. It stays null until the first access, and the same
        /// chart is reused after that, including its series and styling.
        /// </summary>
        private Dundas.Charting.WebControl.Chart _chart;
        #endregion

        public ExportOverTimeView(Presenter presenter, ExportToPDFSettings pdfReportSettings, BasePALItem baseWebPart,
            WebPartElement webPartElement, New.IGroup igroup)
            : base(presenter, pdfReportSettings, baseWebPart, webPartElement, igroup)
        {
        }

        #region Bar_View
        /// <summary>
        /// The order matters. Appearance and series must be in place before Save renders the chart
        /// into the stream. The sub-header is added to the group before the image, so the title
        /// sits above the chart. The legend is added last, so it follows the image.
        /// </summary>
        public void AddBarView()
        {
            SetChartAppearance(); //set the appearance of the Chart
            AddAllSeriesToChart();
            // The stream receives the rendered chart and is passed straight into the Image below;
            // it is not disposed in this method.
            MemoryStream ms = new MemoryStream();
            DundasChartControl.Save(ms);
            base.AddSubHeader(CurrentWebPart.Title);

            var img = new Infragistics.Documents.Graphics.Image(ms);
            // The image is converted to RGB and JPEG-compressed for the PDF.
            img.Preferences.Converter = Infragistics.Documents.Graphics.ImageConverters.RGB;
            img.Preferences.Compressor = Infragistics.Documents.Graphics.ImageCompressors.JPEG;

            // The 25-point top margin separates the chart image from the sub-header added just
            // before it.
            groupContent.AddImage(img).Margins.Top = 25;

            AddViewLegend();
        }

        /// <summary>
        /// Lazily builds a chart 950 wide with a single chart area named "Default", which
        /// SetChartAppearance looks up by that exact name. The chart's own legend is turned off;
        /// the legend is drawn as a PDF table by AddViewLegend instead.
        /// </summary>
        protected Dundas.Charting.WebControl.Chart DundasChartControl
        {
            get
            {
                if (_chart == null)
                {
                    _chart = new Dundas.Charting.WebControl.Chart();
                    _chart.Width = 950;
                    Dundas.Charting.WebControl.ChartArea testArea = new Dundas.Charting.WebControl.ChartArea();
                    testArea.Name = "Default";
                    _chart.ChartAreas.Add(testArea);
                    _chart.Legend.Enabled = false;

                }
                return _chart;
            }
        }

        private void SetChartAppearance()
        {
            ExportToPDFBase._logger.Entry("SetChartAppearance");
            DundasChartControl.BackColor = Color.White;
            // BorderLineColor is assigned again a few lines below, so LightGray is the value that
            // remains in effect.
            DundasChartControl.BorderLineColor = Color.FromArgb(173, 173, 173);

            DundasChartControl.BackGradientEndColor = Color.Gainsboro;
            DundasChartControl.BorderLineColor = Color.LightGray;
            DundasChartControl.BorderSkin.PageColor = Color.AliceBlue;

            // The area is fetched by the "Default" name given to it in DundasChartControl.
            ChartArea area = DundasChartControl.ChartAreas["Default"];
            area.BackColor = Color.FromArgb(230, 230, 230);
            area.BackGradientEndColor = Color.White;
            area.BackGradientType = GradientType.TopBottom;
            // X labels may grow or shrink in font, be offset, or rotate in 30-degree steps to fit.
            // Font growth is capped at size 5 by the next line.
            area.AxisX.LabelsAutoFitStyle = area.AxisX.LabelsAutoFitStyle = LabelsAutoFitStyle.IncreaseFont |
                                                                            LabelsAutoFitStyle.DecreaseFont |
                                                                            LabelsAutoFitStyle.OffsetLabels |
                                                                            LabelsAutoFitStyle.LabelsAngleStep30;
            area.AxisX.LabelsAutoFitMaxFontSize = 5;
            area.AxisX.LabelStyle.FontAngle = 0;
            area.AxisX.MajorGrid.LineColor = Color.Silver;
            area.AxisX.ScrollBar.BackColor = Color.White;
            area.AxisX.ScrollBar.ButtonColor = Color.Silver;
            area.AxisX.ScrollBar.Buttons = ScrollBarButtonStyle.SmallScroll;
            area.AxisX.ScrollBar.LineColor = Color.Maroon;
            area.AxisX.StartFromZero = false;
            // X axis title for minutes; the X values come from the 5-minute steps built in
            // AddAllSeriesToChart.
            area.AxisX.Title = Trend.Messages.MinutesFromStart;
            area.AxisX.Margin = false;
            area.AxisX.LabelStyle.Font = _axisLabelStyleFont;
            // Asks for an interval of 1 under a variable-count auto mode, so the chart may still
            // thin the labels when there are many points.
            area.AxisX.IntervalAutoMode = IntervalAutoMode.VariableCount;
            area.AxisX.Interval = 1;

            area.AxisY.MajorGrid.LineColor = Color.Silver;
            area.AxisY.ScrollBar.BackColor = Color.White;
            area.AxisY.ScrollBar.ButtonColor = Color.Silver;
            area.AxisY.ScrollBar.Buttons = ScrollBarButtonStyle.SmallScroll;
            area.AxisY.ScrollBar.LineColor = Color.Maroon;
            area.AxisY.Title = Trend.Messages.Units;
            area.AxisY.LabelStyle.Font = _axisLabelStyleFont;

            area.Area3DStyle.Enable3D = false;
            ExportToPDFBase._logger.Exit("SetChartAppearance");
        }

        /// <summary>
        /// Fills the chart with one line series per distinct transaction and report item. Items are
        /// skipped when null, when they have no traffic data, or when they have no time-based rows
        /// for the transaction. A transaction with a measurement mapping is looked up under each
        /// item's mapped name, but the series is still named with the unmapped key, as
        /// "key[itemID]". Every series of one transaction shares that transaction's color and
        /// differs only by dash style.
        /// </summary>
        private void AddAllSeriesToChart()
        {
            ExportToPDFBase._logger.Entry("AddAllSeriesToChart");
            // Clears series from any earlier call, because the chart instance is cached and
            // reused.
            DundasChartControl.Series.Clear();
            ReportProperties reportProperties = Presenter.GetReportsPresenter().ReportProperties;
            int styleIndex = 0;

            // Distinct removes repeated names, so each transaction is charted at most once per
            // report item.
            IEnumerable<string> allTransactionsNames = ViewData.GetTransactionsList().Distinct();
            foreach (string transKey in allTransactionsNames)
            {
                TransactionValueDefinition valueDef = GetTransactionValueDefinition(transKey, "Hits");
                // Checked once per transaction. When it is true, the inner loop reads the per-item
                // mapped name below.
                bool isMapping = reportProperties.MeasurementMappings.ContainsKey(transKey);

                foreach (ReportItemAdapter item in Presenter.GetDataSetsPresenter().ReportData)
                {
                    if (item == null || item.TrafficData == null)
                    {
                        continue;
                    }
                    string transactionName = transKey;
                    if (isMapping)
                    {
                        // The mapped name depends on the report item, so the same transaction key
                        // can read different data in different reports.
                        transactionName = reportProperties.MeasurementMappings[transKey].
                            MappingItems[item.ID].MappingItemName;
                    }

                    IXVEVO.PC.PAL.Model.Data.TimeBasedData[] data = item.TrafficData.GetTimeBasedData(transactionName);
                    // An item with no rows for this name gets no series. AddViewLegend skips it
                    // the same way, so it gets no legend row either.
                    if (data.Length == 0)
                    {
                        continue;
                    }
                    // styleIndex only advances when a series is actually added. Skipped items use
                    // up no style. Example: the first three drawn series get Solid, Dash and Dot.
                    ChartDashStyle style = styles[styleIndex % styles.Length];

                    Series hitsSeries = AddLineSeries(string.Format("{0}[{1}]", transKey, item.ID), valueDef.RGBColor, style, false, false);
                    // Per-report scaling factor applied to every point of this series.
                    double evalFactor = reportProperties.GetScalingFactor(item.ID);
                    for (int i = 0; i < data.Length; i++)
                    {
                        IXVEVO.PC.PAL.Model.Data.TimeBasedData tbData = data[i];
                        // X is built from the point index in 5-minute steps: i = 0 gives 5 and i =
                        // 3 gives 20, combined with Trend.Messages.min. Y is Runs times the
                        // factor; for example 40 runs with a factor of 0.5 plots 20.
                        hitsSeries.Points.AddXY((i + 1) * 5 + Trend.Messages.min, tbData.Runs * evalFactor);
                    }
                    styleIndex++;
                }
            }
            ExportToPDFBase._logger.Exit("AddAllSeriesToChart");
        }

        /// <summary>
        /// Builds the legend with the same loop and skip rules as AddAllSeriesToChart, so rows line
        /// up one for one with drawn series. As there, a null item is skipped here.
        /// </summary>
        protected void AddViewLegend()
        {
            // Row counter starting at 1. AddRow uses it for striping, so the first data row gets
            // AlternatingRowColor and the second gets RowColor.
            int colNum = 1;
            New.IGroup groupLegend = groupContent;
            New.Table.ITable block = groupLegend.AddTable();
            // Black borders and 2-point top and bottom margins frame the legend table.
            block.Borders = new Infragistics.Documents.Report.Borders(Infragistics.Documents.Graphics.Pens.Black);
            block.Margins.Top = 2;
            block.Margins.Bottom = 2;
            // The header row goes in first, so its three column widths set the layout that every
            // data row repeats.
            AddLegendHeader(block);

            ReportProperties reportProperties = Presenter.GetReportsPresenter().ReportProperties;
            IEnumerable<string> allTransactionsNames = ViewData.GetTransactionsList().Distinct();
            foreach (string transName in allTransactionsNames)
            {
                bool isMapping = reportProperties.MeasurementMappings.ContainsKey(transName);
                TransactionValueDefinition valueDef = GetTransactionValueDefinition(transName, "Hits");

                foreach (ReportItemAdapter item in Presenter.GetDataSetsPresenter().ReportData)
                {
                    if (item == null || item.TrafficData == null)
                    {
                        continue;
                    }
                    string transactionName = transName;
                    if (isMapping)
                    {
                        transactionName = reportProperties.MeasurementMappings[transName].
                            MappingItems[item.ID].MappingItemName;
                    }

                    IXVEVO.PC.PAL.Model.Data.TimeBasedData[] data = item.TrafficData.GetTimeBasedData(transactionName);
                    if (data.Length == 0)
                    {
                        continue;
                    }

                    // The Type column shows the report item ID and the Name column shows the
                    // unmapped transaction key, matching the "key[itemID]" series name. The color
                    // swatch uses the same valueDef color as the series.
                    AddRow(colNum++, item.ID.ToString(), transName, valueDef.RGBColor, block);
                }
            }
        }

        /// <summary>
        /// Adds one legend row with three cells of widths 0.25, 0.25 and 4. The first cell has no
        /// text and is filled with the series color. The other two hold the type and name text on a
        /// background striped by index parity: even index gives RowColor, odd gives
        /// AlternatingRowColor.
        /// </summary>
        protected void AddRow(int index, string type, string transactionName, Color color, New.Table.ITable table)
        {
            Color rowColor = (index % 2 == 0) ? RowColor : AlternatingRowColor;
            New.Table.ITableRow row = table.AddRow();

            New.Table.ITableCell colorCell = GetCell(row, 0.25);
            colorCell.Background = new Infragistics.Documents.Report.Background(new Infragistics.Documents.Graphics.Color(color));

            New.Table.ITableCell typeCell = GetCell(row, 0.25);
            typeCell.Background = new Infragistics.Documents.Report.Background(new Infragistics.Documents.Graphics.Color(rowColor));
            New.Text.IText typeText = typeCell.AddText(); typeText.Style = normalStyle;
            typeText.Alignment.Horizontal = Infragistics.Documents.Report.Alignment.Left; typeText.AddContent(type);

            New.Table.ITableCell transactionCell = GetCell(row, 4);
            transactionCell.Background = new Infragistics.Documents.Report.Background(new Infragistics.Documents.Graphics.Color(rowColor));
            New.Text.IText transactionText = transactionCell.AddText(); transactionText.Style = normalStyle;
            transactionText.Alignment.Horizontal = Infragistics.Documents.Report.Alignment.Left; transactionText.AddContent(transactionName);
        }

        /// <summary>
        /// Header row whose three cell widths (0.25, 0.25, 4) match those used by AddRow, so the
        /// columns line up. "C" labels the color swatch column. The header cells get no background.
        /// </summary>
        private void AddLegendHeader(New.Table.ITable table)
        {
            New.Table.ITableRow headerRow = table.AddRow();

            New.Text.IText color = GetCell(headerRow, 0.25).AddText(); color.Style = normalStyle;
            color.Alignment.Horizontal = Infragistics.Documents.Report.Alignment.Left; color.AddContent("C");
            New.Text.IText type = GetCell(headerRow, 0.25).AddText(); type.Style = normalStyle;
            type.Alignment.Horizontal = Infragistics.Documents.Report.Alignment.Left; type.AddContent(Trend.Messages.Type);
            New.Text.IText name = GetCell(headerRow, 4).AddText(); name.Style = normalStyle;
            name.Alignment.Horizontal = Infragistics.Documents.Report.Alignment.Left; name.AddContent(Trend.Messages.Name);
        }

        /// <summary>
        /// Adds a series by name and reads it back by the same name. It is drawn as a line with
        /// circle markers in the given dash style. isSelected takes priority over isBold: selected
        /// gives width 7, marker 11 and a black shadow; bold gives 5 and 9; otherwise 1 and 5. In
        /// this file the only caller passes false for both flags.
        /// </summary>
        private Series AddLineSeries(string seriesName, Color color, ChartDashStyle style, bool isBold, bool isSelected)
        {
            ExportToPDFBase._logger.Entry("AddLineSeries");
            DundasChartControl.Series.Add(seriesName);
            Series s = DundasChartControl.Series[seriesName];
            s.Type = SeriesChartType.Line;
            s.MarkerStyle = MarkerStyle.Circle;
            s.BorderStyle = style;
            s.ShowLabelAsValue = false;

            if (isSelected)
            {
                s.BorderWidth = 7;
                s.MarkerSize = 11;
                s.ShadowColor = Color.Black;
                s.ShadowOffset = 2;
            }
            else if (isBold)
            {
                s.BorderWidth = 5;
                s.MarkerSize = 9;
            }
            else
            {
                s.BorderWidth = 1;
                s.MarkerSize = 5;
            }
            // Color and BorderColor are set to the same value, so the line and its markers share
            // the transaction color.
            s.Color = color;
            s.BorderColor = color;
            ExportToPDFBase._logger.Exit("AddLineSeries");
            return s;
        }
        #endregion
    }
}
