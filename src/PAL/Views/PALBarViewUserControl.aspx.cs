/*
 * An abstract ASP.NET user control base that draws a bar view in a Dundas chart: one chart area
 * per measurement type, stacked bars per report item, and an HTML legend table listing the report
 * items. Page_Load reads the selected legend row from a hidden field and builds the legend rows.
 * OnPreRender then builds the chart areas and series, saves the tab if a postback handler changed
 * the definition, fills the legend colour cells in the rows Page_Load created, sizes the view and
 * shows or hides the no-data message. Subclasses supply the actual page controls through the
 * abstract properties.
 */
using Dundas.Charting.WebControl;
using IXVEVO.LT.Logger;
using IXVEVO.PC.PAL.Model;
using IXVEVO.PC.PAL.Model.Constants.UIConstants;
using IXVEVO.PC.PAL.PresentationModel.Model;
using IXVEVO.PC.PAL.PresentationModel.Model.Data;
using IXVEVO.PC.PAL.PresentationModel.Model.Definition;
using IXVEVO.PC.PAL.PresentationModel.Model.Monitors;
using IXVEVO.PC.Web.Model.MVPBase;
using IXVEVO.PC.Web.UI.UserSite.PAL.MVPBase;
using IXVEVO.PC.Web.UI.WebControls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Mode = IXVEVO.PC.PAL.PresentationModel.Layout.ComparisonMode;
using Resources = IXVEVO.PC.Web.UI.UserSite.Properties.Resources;

namespace IXVEVO.PC.Web.UI.UserSite.PAL.Views
{
    public abstract class PALBarViewUserControl : PALViewUserControl
    {
        /// <summary>
        /// Legend data rows start at 1 because row 0 of LegendControl is the header row added by
        /// SetLegendHeader.
        /// </summary>
        protected const int LEGEND_BASE_INDEX = 1;
        /// <summary>
        /// Pixel height taken from the chart when the legend is shown in full-screen or full-height
        /// mode.
        /// </summary>
        private const int LEGEND_HEIGHT = 140;
        /// <summary>
        /// Minimum number of non-header legend rows; SetEmptyRows pads with blank rows up to this
        /// count.
        /// </summary>
        protected const int NUM_OF_ROWS = 5;
        protected const int DEFAULT_VISIBLE_LINES = 50;
        /// <summary>
        /// Used both as the trim length for X-axis labels and as the limit passed to the
        /// client-side visibility script.
        /// </summary>
        protected const int MAX_VISIBLE_LINES = 100;      
        protected const int TYPE_COLUMN_WIDTH = 50;
        protected const int FUNC_COLUMN_WIDTH = 90;
        protected const int SCALE_COLUMN_WIDTH = 35;
        protected const int COLOR_COLUMN_WIDTH = 22;
        protected const int VISIBLE_COLUMN_WIDTH = 22;
        /// <summary>
        /// Sum of the fixed legend columns, 50 + 90 + 35 + 22 + 22 = 219 pixels, subtracted from
        /// the name column width before deriving a character limit.
        /// </summary>
        protected const int FIXED_COLUMNS_WIDTH = TYPE_COLUMN_WIDTH + FUNC_COLUMN_WIDTH + 
                                                   SCALE_COLUMN_WIDTH + COLOR_COLUMN_WIDTH + VISIBLE_COLUMN_WIDTH;

       
        /// <summary>
        /// -1 means no row is selected. If the hidden field cannot be parsed, int.TryParse stores
        /// 0, which also matches no legend row because data rows start at 1.
        /// </summary>
        private int _selectedIndex = -1;

        protected static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(PALBarViewUserControl));

        private readonly Font _axisLabelStyleFont = new Font("Arial", 7);
        private readonly Font _titlesFont = new Font("Arial", 9);

        protected abstract Table LegendControl { get; }
        protected abstract HtmlTable LegendTableControl { get; }
        protected abstract HtmlTable TableChartControl { get; }
        protected abstract HtmlTableRow LegendRowControl { get; }        
        protected abstract HiddenField DundasClicked_XYControl { get; }
        protected abstract HiddenField SelectedIndexControl { get; }
        protected abstract HiddenField VisibleMsrCountControl { get; }
        protected abstract ImageButton LegendArrowControl { get; }
        protected abstract Label LegendTitleControl { get; }
        protected abstract Label ComparingToMesage { get; }
        protected abstract Chart DundasChartControl { get; }
        protected abstract HtmlGenericControl LegendDivControl { get; }
        protected abstract UpdatePanel LegendUpdatePanel { get; }
        protected abstract UpdatePanel ChartUpdatePanel { get; }
        protected abstract UpdatePanel RefreshUpdatePanel { get; }
        protected string RefreshId { get; set; }
        protected int SelectedIndex
        {
            get { return _selectedIndex; }
            set { _selectedIndex = value; }
        }        

        /// <summary>
        /// Runs only for a web part in the active tab that has report data. The legend is rebuilt
        /// here, before PreRender, because SetLegendStatus later indexes these rows.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (IsWebPartInActiveTab && DataSetsPresenter.ReportData.Count > 0)
            {
                // An unparsable or empty hidden value becomes 0, so no row is highlighted.
                int.TryParse(SelectedIndexControl.Value, out _selectedIndex);
                SetLegend();

                // Joins the web part manager client ID, the web part ID and this control's ID with
                // underscores.
                RefreshId = string.Format("{0}_{1}_{2}", MyPAL.PageWebPartManager.ClientID, CurrentWebPart.ID, ID);

                ComparingToMesage.Text = ComparisonMode == Mode.Baseline ? Resources.comparingToBaseline : Resources.comparingToPrevios;
            }
        }

        /// <summary>
        /// Order matters here. RefreshGraphsUI must add the series before the Series.Count check
        /// that guards SetLegendStatus, and SetViewSize runs after the legend flag is read so the
        /// chart height accounts for it.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            if (IsWebPartInActiveTab)
            {
                if (DataSetsPresenter.ReportData.Count > 0)
                {
                    RefreshGraphsUI();
                }

                SetChartAppearance();

                // Set by the colour and visibility postback handlers, so a change made in this
                // request is saved once it has been applied.
                if (WebPartDefinitionChanged)
                {
                    MyPAL.Presenter.SaveActiveTab();
                }

                if (DundasChartControl.Series.Count > 0)
                {
                    SetLegendStatus();
                }

                LegendControl.Visible = CurrentWebPart.LegendEnabled;

                SetViewSize();

                // Reset on every render so the client-side visibility counter starts from zero
                // after each draw.
                VisibleMsrCountControl.Value = "0"; //to be cleared after each DrawView

                SetSelectMsrMessage();
            }

        }       

        protected override void OnUnload(EventArgs e)
        {
            base.OnUnload(e);

            // Releases the axis font created for this control instance once the page is done with
            // it.
            _axisLabelStyleFont.Dispose();
        }

        #region Legend

        /// <summary>
        /// Clears the table first so each request rebuilds the legend from scratch instead of
        /// appending to rows kept in view state. The header must be added first: SetEmptyRows
        /// copies its cell count and the row indices assume it is row 0.
        /// </summary>
        protected void SetLegend()
        {
            LegendControl.Rows.Clear();
           
            SetLegendHeader();

            SetLegendRows();

            SetEmptyRows();
        }

        protected void SetLegendHeader()
        {
            var headerRow = new TableRow{ ID = "legendHeader" };

            AddTd(headerRow, COLOR_COLUMN_WIDTH, "C");
            AddTd(headerRow, SCALE_COLUMN_WIDTH, Translate("Scale"));     
            AddTd(headerRow, GetNameWidth(), Translate("Name"));
            LegendControl.Rows.Add(headerRow);

            var tab = MyPAL.Presenter.GetDashboardPresenter().ActiveTab;

            // Passes the active tab index and the header row's client ID to the client script that
            // styles the header.
            string startup = string.Format("setStyleTopHandler({0},'{1}');", tab.Index, headerRow.ClientID);

            // A new GUID key per call keeps ScriptManager from dropping this registration as a
            // duplicate of an earlier one with the same type and key.
            ScriptManager.RegisterStartupScript(
                this,
                GetType(),
                Guid.NewGuid().ToString(),
                startup,
                true);
        }

        /// <summary>
        /// Adds a cell of the given pixel width whose content is the text wrapped in a span
        /// element.
        /// </summary>
        protected static void AddTd(TableRow tr, int width, string text)
        {
            var tc = new TableCell { Width = width };
            tc.Controls.Add(new LiteralControl(string.Format("<span>{0}</span>", text)));
            tr.Cells.Add(tc);
        }

        /// <summary>
        /// Each entry becomes its own chart area, and the enumeration order decides each area's
        /// index name, so this must enumerate in the same order on every access within a request.
        /// </summary>
        protected virtual ICollection<string> GroupTypes
        {
            get { return ViewData.SelectedMeasurementsTypes; }
        }

        /// <summary>
        /// The image map and the built-in Dundas legend are turned off because the legend is
        /// rendered as the HTML table instead.
        /// </summary>
        private void RefreshGraphsUI()
        {
            _logger.Entry("RefreshGraphsUI");
            DundasChartControl.MapEnabled = false;
            DundasChartControl.Legend.Enabled = false;

            int chartCountWithData = GroupTypes.Count;
            ChartAreaPlacer chartPlacer = new ChartAreaPlacer(chartCountWithData, DundasChartControl);
            int graphIndex = 0;

            foreach (string type in GroupTypes)
            {
                ChartArea legendChartArea = new ChartArea();
                if (!string.IsNullOrEmpty(GetAxisYTitle())) 
                {
                    legendChartArea.AxisY.Title = GetAxisYTitle();
                }
                // The area is named by its position in GroupTypes. GetChartAreaName recomputes the
                // same index so that AddStackedSeries can attach series to it, and the paint
                // handler parses the name back to pick its layout band.
                legendChartArea.Name = graphIndex.ToString();
                legendChartArea.Position.Auto = false;
                legendChartArea.BorderColor = Color.Silver;
                legendChartArea.BorderStyle = ChartDashStyle.Solid;
                chartPlacer.AddChartArea(legendChartArea, type);
                AddGraphToDundasChartArea(type, legendChartArea, graphIndex);
                graphIndex++;
            }

            _logger.Debug(chartCountWithData + " Graphs added to dundas chart");
            
            // The silver borders are drawn at paint time because they depend on the final title
            // and area positions.
            DundasChartControl.Paint += DundasChart_Paint;
            _logger.Exit("RefreshGraphsUI");
        }

        /// <summary>
        /// Handles paint events only for chart areas and draws a silver rectangle around each one,
        /// stretched upward to include the title height of Titles[0] and widened by 1. Rectangles
        /// are computed in the chart's relative coordinates and converted to pixels with
        /// GetAbsoluteRectangle.
        /// </summary>
        private void DundasChart_Paint(object sender, ChartPaintEventArgs e)
        {
            if (sender is ChartArea)
            {
                _logger.Entry("DundasChart_Paint");
                ChartArea chartArea = (ChartArea) sender;
                ChartGraphics g = e.ChartGraphics;

                int currGraphIndex;
                bool isIntGraphName = Int32.TryParse(chartArea.Name, out currGraphIndex);

                RectangleF rect = chartArea.Position.ToRectangleF();
                rect.Y -= DundasChartControl.Titles[0].Position.Height + 1;
                rect.Width = rect.Width + 1;
                rect.Height = rect.Height + DundasChartControl.Titles[0].Position.Height;
                // For index-named areas, clamps the rectangle and the area's title into the band
                // from GetBorderRectYBoundaries. Example: 4 graphs, index 1 gives the band 1 to
                // 49; a rectangle at Y 0.2 with height 60 becomes Y 1, and since 61 exceeds 49,
                // its height becomes 48.
                if (isIntGraphName)
                {
                    //This logic added in order to have side by side graphs
                    float borderRectYPos;
                    float borderRectHeight;
                    GetBorderRectYBoundaries(currGraphIndex, GroupTypes.Count, out borderRectYPos, out borderRectHeight);
                    DundasChartControl.Titles[currGraphIndex].Position.Y = Math.Max(borderRectYPos, DundasChartControl.Titles[currGraphIndex].Position.Y);
                    rect.Y = Math.Max(borderRectYPos, rect.Y);
                    if (rect.Height + rect.Y > borderRectHeight)
                    {
                        rect.Height = borderRectHeight - rect.Y;
                    }
                }
                rect = g.GetAbsoluteRectangle(rect);

                using (SolidBrush pbrush = new SolidBrush(Color.Silver))
                {
                    using (Pen pen = new Pen(pbrush, 1))
                    {
                        g.Graphics.DrawRectangle(pen, Rectangle.Round(rect));
                    }
                }
                _logger.Exit("DundasChart_Paint");
            }
        }

        /// <summary>
        /// Splits areas into vertical bands; the height output is the bottom edge, not a span. With
        /// up to 3 graphs a single band from 0.5 to 99 is returned. Otherwise, indexes below
        /// graphsCount / 2 get 1 to 49 and the rest get 51 to 99. For example, with 5 graphs,
        /// indexes 0 and 1 go to the top band and indexes 2 to 4 to the bottom band.
        /// </summary>
        private static void GetBorderRectYBoundaries(int currGraphIndex, int graphsCount, out float posY, out float height)
        {
            _logger.Entry("GetBorderRectYBoundaries");
            if (graphsCount <= 3)
            {
                //Means not side by side graphs so height is full
                posY = (float)0.5;
                height = 99;
            }
            else if (currGraphIndex < graphsCount / 2)
            {
                posY = 1;
                height = 49;
            }
            else
            {
                posY = 51;
                height = 99;
            }
            _logger.Exit("GetBorderRectYBoundaries");

        }

        /// <summary>
        /// Styles the area's axes and the title at the same index, then adds the series for this
        /// type. The title lookup requires Titles to hold at least index + 1 entries.
        /// </summary>
        private void AddGraphToDundasChartArea(string type, ChartArea chartArea, int index)
        {
            _logger.Entry("AddGraphToDundasChartArea");
            _logger.Debug("Adding graph " + type + "...");
            DundasChartControl.Titles[index].Font = _titlesFont;
            //-------------------- x axis --------------------------

            Axis masterGraphXAxis = chartArea.AxisX;
            masterGraphXAxis.LabelsAutoFitStyle = LabelsAutoFitStyle.IncreaseFont |
                                                  LabelsAutoFitStyle.DecreaseFont |
                                                  LabelsAutoFitStyle.OffsetLabels |
                                                  LabelsAutoFitStyle.LabelsAngleStep30;
            masterGraphXAxis.TitleFont = _axisLabelStyleFont;
            masterGraphXAxis.TitleColor = Color.FromArgb(204, 204, 204);
            masterGraphXAxis.LineColor = Color.FromArgb(204, 204, 204);
            masterGraphXAxis.MajorGrid.LineColor = Color.FromArgb(204, 204, 204);
            masterGraphXAxis.MajorTickMark.LineColor = Color.FromArgb(204, 204, 204);
            masterGraphXAxis.Margin = false;
            masterGraphXAxis.LabelStyle.Font = _axisLabelStyleFont;
            masterGraphXAxis.LabelStyle.FontColor = Color.Black;
            masterGraphXAxis.LabelStyle.ShowEndLabels = true;
            masterGraphXAxis.Interval = 0;
            masterGraphXAxis.IntervalAutoMode = IntervalAutoMode.VariableCount;
            // Overrides the 0 set above; the final interval of 1 puts a label on every bar
            // category.
            masterGraphXAxis.Interval = 1;
            masterGraphXAxis.LabelStyle.FontAngle = 0;
            masterGraphXAxis.MajorGrid.LineColor = Color.Silver;
            masterGraphXAxis.ScrollBar.BackColor = Color.White;
            masterGraphXAxis.ScrollBar.ButtonColor = Color.Silver;
            masterGraphXAxis.ScrollBar.Buttons = ScrollBarButtonStyle.SmallScroll;
            masterGraphXAxis.ScrollBar.LineColor = Color.Maroon;
            masterGraphXAxis.Margin = false;
            masterGraphXAxis.LabelStyle.Font = _axisLabelStyleFont;
            masterGraphXAxis.LabelsAutoFitMaxFontSize = 5;

            //-------------------- y axis --------------------------

            Axis axisY2 = chartArea.AxisY;
            axisY2.TitleFont = _axisLabelStyleFont;
            axisY2.TitleColor = Color.FromArgb(204, 204, 204);
            axisY2.LineColor = Color.FromArgb(204, 204, 204);
            axisY2.MajorGrid.LineColor = Color.FromArgb(204, 204, 204);
            axisY2.MajorTickMark.LineColor = Color.FromArgb(204, 204, 204);
            axisY2.Margin = true;
            axisY2.LabelStyle.Font = _axisLabelStyleFont;
            axisY2.LabelStyle.FontColor = Color.FromArgb(204, 204, 204);
            axisY2.LabelStyle.ShowEndLabels = true;
            axisY2.Interval = 0;
            axisY2.IntervalAutoMode = IntervalAutoMode.VariableCount;
            // Bars start from zero rather than from an automatically chosen minimum.
            axisY2.Minimum = 0;

            _logger.Debug("Adding graph measurements...");

            AddAllSeriesToChart(type);
            _logger.Exit("AddGraphToDundasChartArea");
        }

        /// <summary>
        /// Adds one row per report item, numbered from LEGEND_BASE_INDEX. The loop runs only when
        /// BaseReportData is set, the same condition SetLegendStatus uses, so both walk the same
        /// rows.
        /// </summary>
        protected void SetLegendRows()
        {
            int legendIndex = LEGEND_BASE_INDEX;
            if (DataSetsPresenter.BaseReportData != null)
            {
                foreach (ReportItemAdapter item in DataSetsPresenter.ReportData)
                {
                    AddRow(legendIndex++, item);
                }
            }
            
            //Add vertical scroll bar after 5 rows to legend
            if (legendIndex > 5 && LegendDivControl.Style["overflow-y"] != "scroll")
            {
                LegendDivControl.Style.Add("overflow-y", "scroll");
                LegendDivControl.DataBind();
                LegendUpdatePanel.Update();
            }
        }

        /// <summary>
        /// Builds a three-cell row: a hidden colour textbox, the scaling factor and the trimmed
        /// item name.
        /// </summary>
        protected void AddRow(int index, ReportItemAdapter item)
        {
            TableRow tr = new TableRow();
            tr.Height = Unit.Pixel(20);
            // The header counts as row 0, so the first data row (count 1) gets ListRowStyle and
            // rows then alternate. The selected row's style overrides either.
            tr.CssClass = (LegendControl.Rows.Count % 2 == 0) ? "ListAlternatingRowStyle" : "ListRowStyle";
            if (index == SelectedIndex)
            {
                tr.CssClass = "ListSelectedRowStyle";
            }

            TableCell tc = new TableCell();
            // The hidden textbox receives the picked colour on the client. Because the row is
            // built in Page_Load and carries reportItemId, tb_TextChanged can apply the colour on
            // the next postback. The ID includes the web part ID and row index so that several web
            // parts on one page do not clash.
            TextBox tb = new TextBox();
            tb.TextChanged += tb_TextChanged;
            tb.Attributes["reportItemId"] = item.ID.ToString();
            tb.AutoPostBack = false;
            tb.ID = string.Format("{0}_color_{1}", CurrentWebPart.WebPartID, index);
            tb.Style.Add("display", "none");
            tc.Controls.Add(tb);
            tr.Cells.Add(tc);

            tc = new TableCell { Text = Presenter.GetReportsPresenter().ReportProperties.GetScalingFactor(item.ID).ToString() };
            tr.Cells.Add(tc);

            tc = new TableCell();

            int nameColWidth = GetNameWidth();
            // Converts spare pixels to a character limit at about 7 pixels per character. For
            // example, a 600-pixel name column gives (600 - 219) / 7 = 54 characters.
            int maxLength = (nameColWidth - FIXED_COLUMNS_WIDTH) / 7;
            tc.Width = Unit.Pixel(nameColWidth);

            // Produces "ID (Production: context) [date]" for production data and "ID (Test: test
            // name) [date]" otherwise. The full text stays in the tooltip.
            string nameValue = string.Format("{0} ({1}) [{2}]", item.ID,
                                           item.ContextType == DataType.Production ? Translate("Production") + ": " + item.ContextName :
                                               Translate("Test") + ": " + item.TestName,
                                           item.StartTime.ToShortDateString());
            tc.Text = TrimNameValue(nameValue, maxLength, null);
            tc.ToolTip = nameValue;

            tc.Attributes["onclick"] = string.Format("SetActiveWebPartID('{1}');onLegendSelectLine('{0}','{1}',{2});", CurrentWebPart.ID, ID, index);
            tr.Cells.Add(tc);
            
            LegendControl.Rows.Add(tr);
        }
        #endregion

        /// <summary>
        /// Adds the series for one chart area by pairing every transaction with the GroupTypes
        /// entries equal to the area's type. A type listed twice would be added twice.
        /// </summary>
        protected virtual void AddAllSeriesToChart(string type)
        {
            if (GroupTypes.Count == 0)
            {
                return;
            }

            IList<string> transactions = ViewData.GetTransactionsList();

            foreach (string tName in transactions)
            {
                foreach (string cType in GroupTypes.Where(currentType => currentType == type))
                {
                    AddSeries(tName, cType);
                }                
            }
        }

        /// <summary>
        /// For every aggregate and every report item, adds one bar point. Missing measurement data,
        /// or data lacking the aggregate, yields a 0 bar rather than a gap.
        /// </summary>
        protected void AddSeries(string currTransactionName, string currTransactionType)
        {

            MeasurementValueType[] agregates = CurrentWebPartElement.GetMeasurementAgregates(currTransactionType);
            foreach (MeasurementValueType agg in agregates)
            {
                foreach (var reportItemAdapter in DataSetsPresenter.ReportData)
                {
                    MeasurementKey key = new MeasurementKey(reportItemAdapter.ID, currTransactionType, currTransactionName);
                    double value = 0;
                    if (MeasurementsData[key] != null && MeasurementsData[key].Contains(agg))
                    {
                        value = MeasurementsData[key][agg].Value;
                    }

                    // Stack group "transaction_type_aggregate". It only takes effect when the
                    // series is first created, because AddStackedSeries does not reset it on an
                    // existing series.
                    string groupName = string.Format("{0}_{1}_{2}", currTransactionName, key.Type, agg);

                    //Get Color
                    Color color = Presenter.GetReportsPresenter().ReportProperties.ReportItemAdapterProperties[reportItemAdapter.ID].Color;
                    
                    // The name depends only on item and type, so one series per report item is
                    // reused across all transactions and aggregates, gaining one point each time.
                    string seriesName = string.Format("{0}_{1}", reportItemAdapter.ID, currTransactionType);
                    Series series = AddStackedSeries(seriesName, color, groupName, false, currTransactionType);

                    string x = string.Format("{0} {1}", agg, currTransactionName);
                    // Labels of TRS and SiS types keep their head and tail; other labels are cut
                    // at the end.
                    x = TrimNameValue(x, MAX_VISIBLE_LINES, currTransactionType);

                    series.Points.AddXY(x, value);
                }                
            }
        }

        /// <summary>
        /// Swaps the chart table for the error table when there is nothing to draw. Editors get a
        /// link that opens measurement selection for this web part; others see plain text.
        /// </summary>
        protected void SetSelectMsrMessage()
        {
            if (IsNeedToDisplayNoDataText)
            {
                MainTableControl.Style.Add("display", "none");
                ErrorTableControl.Style.Add("display", "block");
                // The error table is made 3 pixels wider than the view.
                ErrorTableControl.Style.Add("Width", string.Format("{0}px", ViewWidth.Value + 3));
                ErrorTableControl.Style.Add("Height", string.Format("{0}px", ViewHeight.Value));
                ErrorMessageControl.Text = Translate("NoData");

                if (IsAllowEditData)
                {
                    string jsStr = string.Format("HideWebPartOptions();SetActiveWebPartID('{0}');SetItemTypeID(3);SelectMeasurements(); return false;", ID);
                    ErrorMessageControl.Text = string.Format("<a href='#' onclick=\"{0}\">{1}</a>", jsStr, Translate("NoDataSelectMeasurements"));
                }
            }
            else if (MainTableControl.Style["display"] != "block")
            {
                MainTableControl.Style.Add("display", "block");
                ErrorTableControl.Style.Add("display", "none");
            }
        }

        /// <summary>
        /// True when there are no measurement types, no report data or no transactions.
        /// </summary>
        protected bool IsNeedToDisplayNoDataText
        {
            get { return GroupTypes.Count == 0 || ReportData.Count == 0 || !ViewData.GetTransactionsList().Any(); }
        }

        protected virtual bool IsAllowEditData 
        {
            get { return MyPAL.Presenter.GetDashboardPresenter().Permissions.IsAllowEdit; }
        }

        private void SetChartAppearance()
        {
            _logger.Entry("SetChartAppearance");
            DundasChartControl.BackColor = Color.White;
            DundasChartControl.BorderLineColor = Color.FromArgb(173, 173, 173);
            DundasChartControl.BackGradientEndColor = Color.Gainsboro;
            DundasChartControl.BorderSkin.PageColor = Color.AliceBlue;
            _logger.Exit("SetChartAppearance");
        }

        /// <summary>
        /// Starts in the collapsed state: expand arrow, "ShowLegend" text and a hidden legend row.
        /// It switches to the expanded state only when the legend is enabled and BaseReportData is
        /// set.
        /// </summary>
        protected void SetLegendStatus()
        {
            LegendArrowControl.ImageUrl = "~/Images/expand_legend.gif";
            LegendTitleControl.Text = Translate("ShowLegend");
            LegendRowControl.Style.Add("display", "none");

            if (CurrentWebPart.LegendEnabled)
            {
                int legendIndex = LEGEND_BASE_INDEX;
                const int COLOR_CELL = 0;
                if (DataSetsPresenter.BaseReportData != null)
                {
                    // Walks ReportData in the same order as SetLegendRows, so each item's colour
                    // lands in its own row, starting at row 1.
                    foreach (var reportItemAdapter in DataSetsPresenter.ReportData)
                    {
                        int itemId = reportItemAdapter.ID;
                        //Get Color
                        Color color = Presenter.GetReportsPresenter().ReportProperties.ReportItemAdapterProperties[itemId].Color;
                        SetItemLegendStatus(ref legendIndex, COLOR_CELL, color);
                    }
                    
                    LegendArrowControl.ImageUrl = "~/Images/collapse_legend.gif";
                    LegendTitleControl.Text = Translate("HideLegend");
                    LegendRowControl.Style.Add("display", "");
                }
            }
        }

        /// <summary>
        /// Fills the colour cell of the row at index with a swatch, then advances index so that the
        /// caller's loop moves to the next row. Non-editors see a swatch with the not-authorized
        /// tooltip; editors get a click handler that opens the colour picker bound to the row's
        /// hidden textbox.
        /// </summary>
        protected void SetItemLegendStatus(ref int index, int colorCell, Color color)
        {
            TextBox tb = LegendControl.Rows[index].Cells[colorCell].Controls[0] as TextBox;
            LiteralControl legendColor = new LiteralControl();

            if (!MyPAL.Presenter.GetDashboardPresenter().Permissions.IsAllowEdit)
            {
                legendColor.Text = string.Format("<span style='background:rgb({0},{1},{2})' title='{3}'>&nbsp;&nbsp;&nbsp;</span>",
                    color.R, color.G, color.B, MyPAL.NotAuthorizedError);
            }
            else
            {
                // Masking with 0x00FFFFFF drops alpha before six-digit hex formatting. For
                // example, ARGB 0xFFFF8000 gives "FF8000", passed as "#FF8000".
                legendColor.Text = string.Format("<span style='background:rgb({2},{3},{4})' onclick=\"SetActiveWebPartID('{5}');initColorPickerDialog('{1}','#{0}');\">&nbsp;&nbsp;&nbsp;</span>",
                    (color.ToArgb() & 0x00FFFFFF).ToString("X6"), tb.ClientID, color.R, color.G, color.B, CurrentWebPart.WebPartID);
            }

            LegendControl.Rows[index].Cells[colorCell].Controls.Add(tb);
            LegendControl.Rows[index].Cells[colorCell].Controls.Add(legendColor);
            index = index + 1;
        }

        /// <summary>
        /// Pads the table so it shows at least NUM_OF_ROWS data rows. With a header and 2 data
        /// rows, Count is 3, so i runs 2, 3 and 4, adding 3 blank rows. When data rows already
        /// reach the count, nothing is added.
        /// </summary>
        private void SetEmptyRows()
        {
            //Add empty rows if needed
            for (int i = LegendControl.Rows.Count - 1; i < NUM_OF_ROWS; ++i)
            {
                TableRow tr = new TableRow();
                tr.Height = Unit.Pixel(20);
                // Row i is added at position i + 1, so odd i matches the alternating pattern of
                // AddRow.
                tr.CssClass = (i % 2 == 1) ? "ListAlternatingRowStyle" : "ListRowStyle";

                // Copies the header's cell count; this requires row 0 to exist.
                for (int j = 0; j < LegendControl.Rows[0].Cells.Count; ++j)
                {
                    tr.Cells.Add(new TableCell());
                }
                LegendControl.Rows.Add(tr);
            }
        }

        /// <summary>
        /// Flips the stored visibility of the transaction named in the "tran" attribute instead of
        /// reading the checkbox state. Errors are logged and swallowed, so a failure leaves the
        /// definition unchanged and unsaved.
        /// </summary>
        protected void cbIsVisable_CheckedChanged(object sender, EventArgs e)
        {
            _logger.Entry("cbIsVisable_CheckedChanged");
            try
            {
                CheckBox cb = sender as CheckBox;
                if (cb != null)
                {
                    _logger.Debug(string.Format("CheckBox ID is {0}", cb.ID));
                    CurrentWebPartElement.UpdateTransactionValueDefinition(cb.Attributes["tran"],
                        t =>
                        {
                            t.IsVisible = !t.IsVisible;
                        }
                    );

                    // Makes OnPreRender save the active tab during this request.
                    WebPartDefinitionChanged = true;
                }
            }
            catch (Exception exp)
            {
                _logger.Error(exp);
            }
            _logger.Exit("cbIsVisable_CheckedChanged");
           
        }

        /// <summary>
        /// Applies a colour posted by the client picker to the report item named in the textbox's
        /// reportItemId attribute, then flags the definition for saving.
        /// </summary>
        protected void tb_TextChanged(object sender, EventArgs e)
        {
            _logger.Entry("Color_TextChanged");
            try
            {
                TextBox tb = sender as TextBox;
                if (tb != null)
                {
                    _logger.Debug(string.Format("TextBox ID is {0}", tb.ID));
                    
                    // Parses the hex text after trimming '#', then forces full opacity. For
                    // example, "#FF8000" gives 0xFF8000 | 0xFF000000, which is opaque orange. Text
                    // that is not hex or exceeds 32 bits throws and is logged by the catch below.
                    int colorValue = (int)Convert.ToUInt32(tb.Text.Trim('#'), 16) | unchecked((int)0xff000000);
                    int reportItemId;
                    // A missing or unparsable attribute yields item ID 0.
                    int.TryParse(tb.Attributes["reportItemId"] ,out reportItemId);
                    Presenter.GetReportsPresenter().ReportProperties.ReportItemAdapterProperties[reportItemId].Color = Color.FromArgb(colorValue);

                    WebPartDefinitionChanged = true;
                }
            }
            catch (Exception exp)
            {
                _logger.Error(exp);
            }
            _logger.Exit("Color_TextChanged");
        }

        /// <summary>
        /// Matches the legend, chart and table widths to the view width. Example: ViewHeight 600
        /// with the legend enabled in full-screen mode gives a chart height of 600 - 140 = 460; in
        /// other modes the chart keeps the full height.
        /// </summary>
        protected void SetViewSize()
        {
            LegendTableControl.Width = ViewWidth.ToString();
            DundasChartControl.Width = Unit.Pixel(ViewWidth.Value);
            LegendDivControl.Style.Add("width", string.Format("{0}px", ViewWidth.Value));
            LegendDivControl.Attributes.Add("onscroll", "updateLegendHeaderStyle(this)");
            
            int chartViewHeight = ViewHeight.Value;
            int chartLegendHeight = 0;

            if (CurrentWebPart.LegendEnabled)
            {
                chartLegendHeight = LEGEND_HEIGHT;
            }

            if (CurrentWebPart.IsFullScreen || CurrentWebPart.IsFullHeigth)
            {
                chartViewHeight -= chartLegendHeight;
                // The legend div is 109 pixels high in full-screen or full-height mode and 123
                // otherwise. The update panel refreshes only when the height actually changes.
                if (LegendDivControl.Style["height"] != "109px")
                {
                    LegendDivControl.Style.Add("height", string.Format("{0}px", 109));
                    LegendUpdatePanel.Update();
                }
            }
            else
            {
                if (LegendDivControl.Style["height"] != "123px")
                {
                    LegendDivControl.Style.Add("height", string.Format("{0}px", 123));
                    LegendUpdatePanel.Update();
                }
            }

            DundasChartControl.Height = Unit.Pixel(chartViewHeight);
            TableChartControl.Width = ViewWidth.Value.ToString();
            TableChartControl.Height = chartViewHeight.ToString();
        }

        /// <summary>
        /// Returns the text unchanged when it fits. Otherwise, for TRS and SiS types it keeps
        /// maxLength / 2 characters from each end around "...". For example, a limit of 10 turns
        /// "abcdefghijklmno" into "abcde...klmno". Other types keep the first maxLength characters
        /// plus "...".
        /// </summary>
        protected string TrimNameValue(string nameValue, int maxLength, string msrType)
        {
            if (nameValue.Length > maxLength)
            {
                if (msrType == "TRS" || msrType == "SiS")
                {
                    nameValue = nameValue.Substring(0, maxLength / 2) + "..." +
                                    nameValue.Substring(nameValue.Length - maxLength / 2, maxLength /2);                    
                }
                else
                {
                    nameValue = nameValue.Substring(0, maxLength) + "...";
                }
            }

            return nameValue;
        }

        /// <summary>
        /// Builds a four-cell transaction row: visibility checkbox, hidden colour textbox tagged
        /// with the transaction name, scale and trimmed transaction name.
        /// </summary>
        protected void AddRow(int index, TransactionValueDefinition msrValueDef, string currTransactionName, string type)
        {
            TableRow tr = new TableRow();
            tr.Height = Unit.Pixel(20);
            tr.CssClass = (LegendControl.Rows.Count % 2 == 0) ? "ListAlternatingRowStyle" : "ListRowStyle";
            if (index == SelectedIndex)
            {
                tr.CssClass = "ListSelectedRowStyle";
            }

            TableCell tc = new TableCell();
            CheckBox cb = new CheckBox();
            cb.Attributes["tran"] = currTransactionName;
            cb.CheckedChanged += cbIsVisable_CheckedChanged;
            cb.Checked = msrValueDef.IsVisible;
            cb.AutoPostBack = false;
            // The client handler's return value decides whether the click goes through, and it
            // tracks the visible count in the hidden field against MAX_VISIBLE_LINES.
            cb.Attributes["onclick"] =
                String.Format("return changeMsrVisibility('{0}','{1}',this,{2});",
                    ID, VisibleMsrCountControl.ClientID, MAX_VISIBLE_LINES);
            if (!MyPAL.Presenter.GetDashboardPresenter().Permissions.IsAllowEdit)
            {
                cb.Enabled = false;
                cb.ToolTip = MyPAL.NotAuthorizedError;
            }
            cb.ID = String.Format("IsVisable_{0}", index);
            tc.Controls.Add(cb);
            tr.Cells.Add(tc);

            tc = new TableCell();
            TextBox tb = new TextBox();
            tb.TextChanged += tb_TextChanged;
            tb.Attributes["tran"] = currTransactionName;
            tb.AutoPostBack = false;
            tb.ID = string.Format("{0}_color_{1}", CurrentWebPart.WebPartID, index);
            tb.Style.Add("display", "none");
            tc.Controls.Add(tb);            
            tr.Cells.Add(tc);

            tc = new TableCell { Text = msrValueDef.Scale.ToString() };
            tr.Cells.Add(tc);

            tc = new TableCell();

            int nameColWidth = GetNameWidth();
            int maxLength = (nameColWidth - FIXED_COLUMNS_WIDTH) / 7;
            tc.Width = Unit.Pixel(nameColWidth);
            tc.Text = TrimNameValue(currTransactionName, maxLength, null);
            tc.ToolTip = currTransactionName;
            tc.Attributes["onclick"] = string.Format("SetActiveWebPartID('{1}');onLegendSelectLine('{0}','{1}',{2});", CurrentWebPart.ID, ID, index);
            tr.Cells.Add(tc);

            LegendControl.Rows.Add(tr);
        }

        /// <summary>
        /// Uses the full view width when the web part is full width or full screen, and the normal
        /// view width otherwise.
        /// </summary>
        protected int GetNameWidth()
        {
            if (CurrentWebPart.IsFullWidth || CurrentWebPart.IsFullScreen)
            {
                return MyPAL.Presenter.ViewFullWidth;
            }

            return MyPAL.Presenter.ViewNormalWidth;
        }

        /// <summary>
        /// Null by default, so RefreshGraphsUI leaves the Y-axis title unset unless a subclass
        /// supplies one.
        /// </summary>
        protected virtual string GetAxisYTitle()
        {
            return null;
        }

        /// <summary>
        /// Looks up the series by name. If it already exists, only its colour is refreshed and its
        /// area, group and style are left as first set. New series go into the chart area matching
        /// the type's index as stacked bars whose tooltip shows the X label and the value.
        /// </summary>
        protected Series AddStackedSeries(string seriesName, Color color, string groupName, bool isSelected, string type)
        {
            _logger.Entry("AddStackedSeries");
            foreach (Series s in DundasChartControl.Series)
            {
                if (s.Name == seriesName)
                {
                    Series series = DundasChartControl.Series[seriesName];
                    series.Color = color;

                    return series;
                }
            }

            DundasChartControl.Series.Add(seriesName);

            Series newSeries = DundasChartControl.Series[seriesName];
            newSeries.ChartArea = GetChartAreaName(type);
            newSeries.ToolTip = "#VALX: #VAL{D}";
            newSeries.Type = SeriesChartType.StackedBar;
            newSeries.MarkerStyle = MarkerStyle.Circle;
            newSeries.MarkerSize = 8;
            newSeries.ShadowOffset = 0;
            newSeries.Color = color;
            newSeries.BorderWidth = 0;
            newSeries.BorderColor = color;
            if (isSelected)
            {
                newSeries.BorderWidth = 1;
                newSeries.BorderColor = Color.Black;
                newSeries.BorderStyle = ChartDashStyle.Dash;
                newSeries.BackGradientType = GradientType.TopBottom;
                newSeries.BackGradientEndColor = Color.White;
            }

            newSeries.ShowLabelAsValue = CurrentWebPart.IsShowLabelAsValue;
            // Series sharing a StackedGroupName are stacked together in one bar.
            newSeries["StackedGroupName"] = groupName;

            // Color.Name is "ff000000" for opaque black built from ARGB values, such as colours
            // from tb_TextChanged. A named Color.Black would not match.
            if (color.Name == "ff000000") // Avoid black labels
            {
                newSeries.LabelBackColor = Color.White;
            }
            _logger.Exit("AddStackedSeries");
            return newSeries;
        }

        protected void Refresh_Click(object sender, EventArgs e)
        {
            ChartUpdatePanel.Update();
        }

        /// <summary>
        /// Only flips the flag and refreshes the panels; OnPreRender applies the new legend
        /// visibility and chart height.
        /// </summary>
        protected void LegendArrow_Click(object sender, ImageClickEventArgs e)
        {
            CurrentWebPart.LegendEnabled = !CurrentWebPart.LegendEnabled;
            RefreshUpdatePanel.Update();
            ChartUpdatePanel.Update();
        }

        /// <summary>
        /// Returns the index of the first matching type as a string, matching the area names given
        /// in RefreshGraphsUI. It returns an empty string when the type is absent.
        /// </summary>
        private string GetChartAreaName(string type)
        {
            int graphIndex = 0;
            foreach (string currType in GroupTypes)
            {
                if (currType == type)
                {
                    return graphIndex.ToString();
                }
                graphIndex++;
            }
            return "";
        }
    }
}
