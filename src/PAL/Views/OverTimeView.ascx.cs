/*
 * Draws a web part chart with one line of hit counts over successive time slots for each
 * measurement name in each report data set, and a legend table with one row per drawn line.
 * Page_Load restores the selected line from a hidden field and builds the legend. OnPreRender
 * styles the chart, rebuilds every series, then applies any chart click posted through another
 * hidden field; a click selects a line and rebuilds the legend and series together. Legend rows
 * and chart series come from matching loops with the same skip rule, so a legend row index equals
 * a series index. Sizing, legend state and the no-data panel are set last, and only while the web
 * part's tab is active.
 */
using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Drawing;
using IXVEVO.PC.PAL.PresentationModel.Presenters;
using IXVEVO.PC.PAL.PresentationModel.Model;
using IXVEVO.PC.PAL.PresentationModel.Model.Definition;
using IXVEVO.PC.PAL.PresentationModel.View;
using IXVEVO.PC.Web.UI.WebControls;
using IXVEVO.PC.PAL.Model.Data;
using Dundas.Charting.WebControl;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Web.UI.UserSite.PAL.Views
{
    /// <summary>
    /// Per-request state lives in the fields below. _selectedIndex is carried between postbacks
    /// only through hidSelectedIndex.
    /// </summary>
    public class OverTimeView : PALViewUserControl
    {
        /// <summary>
        /// Minimum number of body rows the legend shows, padded with empty rows. It is also the row
        /// count above which the legend div switches to scrolling.
        /// </summary>
        private const int NUM_OF_ROWS = 5;
        private const int DEFAULT_VISIBLE_LINES = 50;
        private const int MAX_VISIBLE_LINES = 100;

        protected int _visibleLinesCount;
        /// <summary>
        /// -1 means no line is selected. Legend row indexes and chart series indexes share this
        /// numbering.
        /// </summary>
        private int _selectedIndex = -1;
        /// <summary>
        /// One font shared by both axis label styles. It belongs to this control instance and is
        /// disposed in Page_Unload.
        /// </summary>
        private readonly Font _axisLabelStyleFont = new Font("Arial", 7.0f);
        /// <summary>
        /// Dash pattern for each line, picked by drawn-line index modulo five, so the sixth line
        /// starts again at Solid.
        /// </summary>
        private readonly ChartDashStyle[] styles = new ChartDashStyle[] { ChartDashStyle.Solid, ChartDashStyle.Dash , ChartDashStyle.Dot , ChartDashStyle.DashDot , ChartDashStyle.DashDotDot };
        /// <summary>
        /// Built in Page_Load from the web part manager's client ID, the web part ID and this
        /// control's ID, joined by underscores.
        /// </summary>
        protected string refreshID;
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(OverTimeView));
        //legend table columns widths
        protected const int TYPE_COLUMN_WIDTH = 50;
        protected const int FUNC_COLUMN_WIDTH = 90;
        protected const int SCALE_COLUMN_WIDTH = 35;
        protected const int COLOR_COLUMN_WIDTH = 22;
        protected const int VISIBLE_COLUMN_WIDTH = 22;
        protected const int BOLD_COLUMN_WIDTH = 22;
        /// <summary>
        /// Sum of the six column widths: 50 + 90 + 35 + 22 + 22 + 22 = 241 pixels.
        /// </summary>
        protected const int FIXED_COLUMNS_WIDTH = TYPE_COLUMN_WIDTH + FUNC_COLUMN_WIDTH + SCALE_COLUMN_WIDTH + COLOR_COLUMN_WIDTH + VISIBLE_COLUMN_WIDTH + BOLD_COLUMN_WIDTH;

        /// <summary>
        /// Taken off the chart height when the legend is enabled in full-screen or full-height
        /// mode. SetViewSize and WasDundasChartClicked must apply the same rule, or hit testing
        /// would use a different chart size from the one drawn.
        /// </summary>
        private const int LEGEND_HEIGHT = 140;

        protected HtmlGenericControl divMain;
        protected UpdatePanel panelChart1;
        protected HtmlTable tblChart;
        protected HiddenField hidDundasClicked_XY;
        protected Chart Chart1;
        protected UpdatePanel panelLegend;
        protected HtmlTable LegendTable;
        protected ImageButton imgLegendArrow;
        protected Label lblLegendTitle;
        protected HtmlTableRow LegendRow;
        protected HtmlGenericControl LegendDiv;
        protected UpdatePanel panelRefresh;
        protected Button wpRefresh;
        protected HiddenField hidScaleChange;
        protected Table Legend;
        protected HiddenField hidLegendHeaderStyle;
        protected HiddenField hidSelectedIndex;
        protected HtmlGenericControl divErr;
        protected Label lblErr;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (IsWebPartInActiveTab)
            {
                // HandleDundasChartClicked writes this field back on each active render, as -1
                // when nothing is selected. int.TryParse stores 0 when the value is empty or not a
                // number.
                int.TryParse(hidSelectedIndex.Value, out _selectedIndex);
                // Reset on each load. OnPreRender rebuilds the legend and saves the active tab
                // only if this is true again by then.
                WebPartDefinitionChanged = false;
                refreshID = string.Format("{0}_{1}_{2}", MyPAL.PageWebPartManager.ClientID, CurrentWebPart.ID, ID);
                // The legend is built during load, before postback events are raised, so its
                // dynamically created checkboxes and text boxes exist again when their events
                // fire.
                SetLegend();
                ScriptManager.RegisterClientScriptBlock(this, GetType(), "isActive", "isActive = 0;", true);
            }
            // Set on every load, whether or not the tab is active. The client click handler
            // receives the web part ID and this control's ID.
            Chart1.Attributes["onclick"] = string.Format("SetActiveWebPartID('{1}');onDundasChartClickEvent(event, '{0}','{1}');", CurrentWebPart.ID, ID);
        }

        protected void imgLegendArrow_Click(object sender, ImageClickEventArgs e)
        {
            // Toggling the legend changes the chart height that SetViewSize computes, so both
            // update panels are marked for refresh.
            CurrentWebPart.LegendEnabled = !CurrentWebPart.LegendEnabled;
            Legend.Visible = CurrentWebPart.LegendEnabled;
            panelLegend.Update();
            panelChart1.Update();
        }

        /// <summary>
        /// The chart is rebuilt in OnPreRender on every active request. This handler only marks the
        /// chart's update panel for re-rendering.
        /// </summary>
        protected void wpRefresh_Click(object sender, EventArgs e)
        {
            // Refresh panelchart. 
            panelChart1.Update();
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
            // Releases the shared axis font after the page has rendered.
            _axisLabelStyleFont.Dispose();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            if (IsWebPartInActiveTab)
            {
                // Series are built before the click is handled because the hit test needs lines on
                // the chart. When a click selected a line, the handler rebuilds them with the new
                // selection.
                SetChartAppearance();
                AddAllSeriesToChart();
                HandleDundasChartClicked();

                // The legend is rebuilt once more when the definition changed during this request,
                // and the tab is then persisted.
                if (WebPartDefinitionChanged)
                {
                    SetLegend();
                    MyPAL.Presenter.SaveActiveTab();
                }

                // The legend arrow and title are updated only when at least one line was drawn.
                if (Chart1.Series.Count > 0)
                {
                    SetLegendStatus();
                }

                // Sizing comes last so it replaces the size WasDundasChartClicked set for hit
                // testing.
                SetViewSize();
            }
        }

        private void SetViewSize()
        {
            LegendTable.Width = ViewWidth.ToString();
            Chart1.Width = ViewWidth.Value;
            LegendDiv.Style.Add("width", string.Format("{0}px", ViewWidth.Value));
            LegendDiv.Attributes.Add("onscroll", "updateLegendHeaderStyle(this)");
            // The legend table is the view width less 20 pixels.
            Legend.Style.Add("width", string.Format("{0}px", ViewWidth.Value - 20));

            // Example: with ViewHeight 600 and the legend enabled in full-screen mode, the chart
            // is 600 - 140 = 460 pixels. In normal mode it keeps all 600.
            int chartHeight = ViewHeight.Value;
            int legendHeightReduction = 0;
            if (CurrentWebPart.LegendEnabled)
            {
                legendHeightReduction = LEGEND_HEIGHT;
            }

            if (CurrentWebPart.IsFullScreen || CurrentWebPart.IsFullHeigth)
            {
                chartHeight -= legendHeightReduction;

                // The div height is rewritten, and its panel refreshed, only when it differs, so
                // an unchanged legend does not force a partial update.
                if (LegendDiv.Style["height"] != "109px")
                {
                    LegendDiv.Style.Add("height", string.Format("{0}px", 109));
                    panelLegend.Update();
                }
            }
            else
            {
                // Don't reduce the size of legend

                if (LegendDiv.Style["height"] != "123px")
                {
                    LegendDiv.Style.Add("height", string.Format("{0}px", 123));
                    panelLegend.Update();
                }
            }

            Chart1.Height = Unit.Pixel(chartHeight);
            tblChart.Width = ViewWidth.Value.ToString();
            tblChart.Height = chartHeight.ToString();
        }

        private void SetLegend()
        {
            // Clearing first lets SetLegend run several times in one request (load, chart click,
            // definition change) without duplicating rows. The header goes first so that
            // SetSelectMsrMessage can read a count of one as no data rows, and padding goes last
            // so it follows the data rows.
            Legend.Rows.Clear();
            SetLegendHeader();
            SetLegendRows();
            SetSelectMsrMessage();
            SetEmptyRows();
        }

        protected virtual void SetLegendStatus()
        {
            // Switches the arrow image and translated caption between the hide and show states,
            // and shows or hides the legend row.
            if (CurrentWebPart.LegendEnabled)
            {
                LegendArrowControl.ImageUrl = "~/Images/collapse_legend.gif";
                LegendTitleControl.Text = Translate("HideLegend");
                LegendRowControl.Style.Add("display", "");
            }
            else
            {
                LegendArrowControl.ImageUrl = "~/Images/expand_legend.gif";
                LegendTitleControl.Text = Translate("ShowLegend");
                LegendRow.Style.Add("display", "none");
            }
        }

        protected void SetSelectMsrMessage()
        {
            // A row count of one means only the header was added, because no item had at least two
            // time points in any data set.
            if (Legend.Rows.Count == 1 || Presenter.GetDashboardPresenter().HasBSMData == false)
            {
                MainTableControl.Style.Add("display", "none");
                ErrorTableControl.Style.Add("display", "block");
                // The error panel is 3 pixels wider than the view and as tall as it.
                ErrorTableControl.Style.Add("Width", string.Format("{0}px", ViewWidth.Value + 3));
                ErrorTableControl.Style.Add("Height", string.Format("{0}px", ViewHeight.Value));
                // NoOverTimeData is used when HasBSMData is false. NoData is used when data exists
                // but no line could be drawn.
                string langKey = Presenter.GetDashboardPresenter().HasBSMData ? "NoData" : "NoOverTimeData";
                string noDataMsg = Translate(langKey);
                ErrorMessageControl.Text = noDataMsg;

                // Users allowed to edit get the message as a link that opens measurement selection
                // for this web part, instead of plain text.
                if ((MyPAL.Presenter.GetDashboardPresenter().Permissions.IsAllowEdit) && (Presenter.GetDashboardPresenter().HasBSMData))
                {
                    string measOpenJScript = string.Format("HideWebPartOptions();SetActiveWebPartID('{0}');SetItemTypeID({1});SelectMeasurements(); return false;", ID, (int)ItemType.OverTimeView);
                    ErrorMessageControl.Text = string.Format("<a href='#' onclick=\"{0}\">{1}</a>",measOpenJScript, Translate("NoDataSelectMeasurements"));
                }
            }
            else
            {
                // Switches back only when the main panel is not already shown.
                if (MainTableControl.Style["display"] != "block")
                {
                    MainTableControl.Style.Add("display", "block");
                    ErrorTableControl.Style.Add("display", "none");
                }
            }
        }

        private void SetLegendHeader()
        {
            TableRow tr = new TableRow() { ID = "legendHeader" };
            // A refreshing postback resets the header to the static style at top 0. Otherwise the
            // class and top offset are read from hidLegendHeaderStyle, expected as class and top
            // separated by '|'.
            if (MyPAL.IsRefreshingPostBack)
            {
                tr.CssClass = "ListTopHeaderStyleStatic";
                tr.Style.Add("top", "0");
            }
            else if (!string.IsNullOrEmpty(hidLegendHeaderStyle.Value))
            {
                string[] hidLegendHeaderStyles = hidLegendHeaderStyle.Value.Split('|');
                tr.CssClass = hidLegendHeaderStyles[0];
                tr.Style.Add("top", hidLegendHeaderStyles[1]);
            }

            TableCell tc = new TableCell();
            tc.Controls.Add(new LiteralControl(string.Format("<span>V</span>")));
            tc.Width = VISIBLE_COLUMN_WIDTH;
            tc = new TableCell();
            tc.Controls.Add(new LiteralControl(string.Format("<span>B</span>")));
            tc.Width = BOLD_COLUMN_WIDTH;
            tc = new TableCell();
            tc.Width = COLOR_COLUMN_WIDTH;
            tc.Controls.Add(new LiteralControl(string.Format("<span>C</span>")));
            tr.Cells.Add(tc);

            tc = new TableCell();
            tc.Width = TYPE_COLUMN_WIDTH;
            tc.Controls.Add(new LiteralControl(string.Format("<span>{0}</span>", Translate("Type"))));
            tr.Cells.Add(tc);
            tc = new TableCell();
            tc.Controls.Add(new LiteralControl(string.Format("<span>{0}</span>", Translate("Name"))));
            tr.Cells.Add(tc);

            Legend.Rows.Add(tr);

            Tab activeTab = MyPAL.Presenter.GetDashboardPresenter().ActiveTab;
            if (activeTab != null)
            {
                // A fresh GUID key is used for each call, so every rebuild of the header registers
                // its own startup script, which gets the active tab's index and the header row's
                // client ID.
                string script = string.Format("setStyleTopHandler({0},'{1}');", activeTab.Index, tr.ClientID);
                ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), script, true);
            }
        }

        private void SetLegendRows()
        {
            // Counts only rows actually added. It becomes the row's index for IDs, selection and
            // the client click handler, and it must stay equal to the series index built in
            // AddAllSeriesToChart.
            int rowIndex = 0;
            ReportProperties ReportDataProperties = Presenter.GetReportsPresenter().ReportProperties;

            foreach (string itemName in View.GetTransactionsList().Distinct())
            {
                // Mapped names are resolved per data set: the mapping for this item name gives, by
                // adapter ID, the label used in that set's traffic data.
                bool isMapped = ReportDataProperties.MeasurementMappings.ContainsKey(itemName);
                // The color comes from the item's Hits definition, so all data sets of one item
                // share the same swatch color.
                TransactionValueDefinition lineInfo = GetTransactionValueDefinition(itemName, "Hits");
                foreach (ReportItemAdapter adapter in ReportData)
                {
                    if (adapter != null && adapter.TrafficData != null)
                    {
                        string splitLabel = itemName;
                        if (isMapped)
                        {
                            splitLabel = ReportDataProperties.MeasurementMappings[itemName].MappingItems[adapter.ID].MappingItemName;
                        }

                        //not enough data for a line for this item name in this set
                        if (adapter.TrafficData.GetTimeBasedData(splitLabel).Length < 2)
                        {
                            continue;
                        }

                        TableRow tr = new TableRow();
                        tr.Height = Unit.Pixel(8);
                        // The selected row takes precedence. Other rows alternate by the current
                        // row count, header included, so the first data row (count 1) gets
                        // ListRowStyle and the second gets ListAlternatingRowStyle.
                        if (rowIndex == _selectedIndex)
                        {
                            tr.CssClass = "ListSelectedRowStyle";
                        }
                        else
                        {
                            if (Legend.Rows.Count % 2 == 0)
                            {
                                tr.CssClass = "ListAlternatingRowStyle";
                            }
                            else
                            {
                                tr.CssClass = "ListRowStyle";
                            }
                        }

                        TableCell tc11 = new TableCell();
                        // Cell and control IDs embed rowIndex; for example, row 3 gives '3_V',
                        // 'IsVisable_3', '3_B' and 'IsBold_3', which keeps them unique within the
                        // legend.
                        string clientID = string.Format("{0}_V", rowIndex);
                        tc11.ID = clientID;
                        CheckBox cb1 = new CheckBox();
                        cb1.CheckedChanged += new EventHandler(cbIsVisable_CheckedChanged);
                        cb1.AutoPostBack = false;
                        cb1.ID = string.Format("IsVisable_{0}", rowIndex);
                        tc11.Controls.Add(cb1);

                        TableCell tc12 = new TableCell();
                        clientID = string.Format("{0}_B", rowIndex);
                        tc12.ID = clientID;
                        CheckBox cb2 = new CheckBox();
                        cb2.Checked = false;
                        cb2.AutoPostBack = false;

                        // Clicking Bold marks this web part active and requests a refresh through
                        // client script, since the checkbox does not post back on its own.
                        cb2.Attributes["onclick"] = string.Format("SetActiveWebPartID('{0}');setHandlerRefreshActiveWebPart();", ID);


                        cb2.ID = string.Format("IsBold_{0}", rowIndex);
                        cb2.CheckedChanged += new EventHandler(cbIsBold_CheckedChanged);
                        tc12.Controls.Add(cb2);

                        TableCell tc13 = new TableCell();
                        clientID = string.Format("{0}_C", rowIndex);
                        tc13.ID = clientID;
                        // A hidden text box with auto postback carries a color value. The visible
                        // swatch is the span added after it.
                        TextBox tb = new TextBox();
                        tb.TextChanged += new EventHandler(tb_TextChanged);
                        tb.AutoPostBack = true;
                        tb.ID = string.Format("{0}_color_{1}", CurrentWebPart.ID, rowIndex);
                        tb.Style.Add("display", "none");
                        tc13.Controls.Add(tb);

                        Color c = lineInfo.RGBColor;
                        LiteralControl lc = new LiteralControl();
                        lc.Text = string.Format("<span style='background:rgb({0},{1},{2})' >&nbsp;&nbsp;&nbsp;</span>", c.R, c.G, c.B);
                        tc13.Controls.Add(lc);
                        tr.Cells.Add(tc13);

                        TableCell tc2 = new TableCell();
                        clientID = string.Format("{0}_Type", rowIndex);
                        tc2.ID = clientID;
                        // The Type column shows the data set's adapter ID.
                        tc2.Text = adapter.ID.ToString();
                        tc2.Width = TYPE_COLUMN_WIDTH;
                        tr.Cells.Add(tc2);

                        TableCell tc3 = new TableCell();
                        clientID = string.Format("{0}_Name", rowIndex);
                        if (rowIndex == 0)
                        {

                            tc3.ID = clientID;
                        }

                        int nameWidth = 200;
                        tc3.Width = nameWidth;
                        // The name is HTML-encoded for the cell text, while the tooltip gets the
                        // raw name.
                        tc3.Text = System.Web.HttpUtility.HtmlEncode(itemName);
                        tc3.ToolTip = itemName;
                        // Clicking a row marks the web part active and passes the row index to the
                        // client line-selection handler.
                        tr.Attributes["onclick"] = string.Format("SetActiveWebPartID('{1}');onLegendSelectLine('{0}','{1}',{2});", CurrentWebPart.ID, ID, rowIndex);
                        tr.Cells.Add(tc3);

                        Legend.Rows.Add(tr);
                        rowIndex++;
                    }
                }
            }

            string legendStyleOverflow = LegendDiv.Style["overflow"];
            // Switched only when the style is not already scroll, so the legend panel is refreshed
            // once rather than on every rebuild.
            if (rowIndex > NUM_OF_ROWS && legendStyleOverflow != "scroll")
            {
                // Set legend CSS overflow-auto to scroll, so the header will appears
                LegendDiv.Style.Add("overflow", "scroll");
                LegendDiv.DataBind();
                panelLegend.Update();
            }
        }

        private void SetEmptyRows()
        {
            // Starts at the number of data rows (row count minus the header) and pads up to
            // NUM_OF_ROWS. Example: two data rows give Rows.Count 3, so i runs from 2 to 4 and
            // adds three rows styled ListRowStyle, ListAlternatingRowStyle, ListRowStyle, which
            // continues the data rows' alternation.
            for (int i = Legend.Rows.Count - 1; i < NUM_OF_ROWS; i++)
            {
                TableRow tr = new TableRow() { Height = Unit.Pixel(20), CssClass = (i % 2 == 1) ? "ListAlternatingRowStyle" : "ListRowStyle" };
                // Each filler row gets three empty cells.
                for (int j = 0; j < 3; j++)
                {
                    tr.Cells.Add(new TableCell());
                }

                Legend.Rows.Add(tr);
            }
        }

        protected void cbIsVisable_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                _logger.Entry("cbIsVisable_CheckedChanged");
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
            finally
            {
                _logger.Exit("cbIsVisable_CheckedChanged");
            }
        }

        protected void cbIsBold_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
            }
            finally
            {
                _logger.Exit("cbIsBold_CheckedChanged");
            }
        }

        protected void tb_TextChanged(object sender, EventArgs e)
        {
            try
            {
                _logger.Entry("Color_TextChanged");
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
            finally
            {
                _logger.Exit("Color_TextChanged");
            }
        }

        /// <summary>
        /// These overrides supply this control's error label and its main and error divs, which
        /// SetSelectMsrMessage shows and hides.
        /// </summary>
        protected override Label ErrorMessageControl { get { return lblErr; } }

        protected override HtmlGenericControl MainTableControl { get { return divMain; } }

        protected override HtmlGenericControl ErrorTableControl { get { return divErr; } }

        protected HtmlTableRow LegendRowControl { get { return LegendRow; } }

        protected Label LegendTitleControl { get { return lblLegendTitle; } }

        protected ImageButton LegendArrowControl { get { return imgLegendArrow; } }

        public IXVEVO.PC.PAL.PresentationModel.View.TrafficView View
        {
            get
            {
                // Returns null when ViewData is not a TrafficView.
                return ViewData as IXVEVO.PC.PAL.PresentationModel.View.TrafficView;
            }
        }

        protected override BaseView ViewData
        {
            get
            {
                // Created lazily and cached in _view. It stays null while no web part element is
                // available.
                if (CurrentWebPartElement != null && _view == null)
                {
                    _view = new IXVEVO.PC.PAL.PresentationModel.View.TrafficView(Presenter.GetReportsPresenter().ReportProperties, ComparisonMode, DataSetsPresenter.ReportData, CurrentWebPartElement);
                }
                return _view;
            }
        }

        private void SetChartAppearance()
        {
            _logger.Entry("SetChartAppearance");

            Chart1.BackColor = Color.White;
            Chart1.BorderLineColor = Color.FromArgb(173, 173, 173);
            Chart1.BackGradientEndColor = Color.Gainsboro;
            Chart1.BorderLineColor = Color.LightGray;
            Chart1.BorderSkin.PageColor = Color.AliceBlue;

            ChartArea ca = Chart1.ChartAreas["Default"];
            ca.BackColor = Color.FromArgb(230, 230, 230);
            ca.BackGradientEndColor = Color.White;
            ca.BackGradientType = GradientType.TopBottom;
            // Set axis to show all its labels properly
            ca.AxisX.LabelsAutoFitStyle = ca.AxisX.LabelsAutoFitStyle = LabelsAutoFitStyle.IncreaseFont |
                                                                        LabelsAutoFitStyle.DecreaseFont |
                                                                        LabelsAutoFitStyle.StaggeredLabels |
                                                                        LabelsAutoFitStyle.LabelsAngleStep30;
            // Auto-fit may grow or shrink the font, stagger labels, or angle them in 30-degree
            // steps, with the font size capped at 5.
            ca.AxisX.LabelsAutoFitMaxFontSize = 5;
            ca.AxisX.LabelStyle.FontAngle = 0;

            ca.AxisX.MajorGrid.LineColor = Color.Silver;
            ca.AxisX.ScrollBar.BackColor = Color.White;
            ca.AxisX.ScrollBar.ButtonColor = Color.Silver;
            ca.AxisX.ScrollBar.Buttons = ScrollBarButtonStyle.SmallScroll;
            ca.AxisX.ScrollBar.LineColor = Color.Maroon;
            ca.AxisX.StartFromZero = false;
            ca.AxisX.Title = Translate("RunDate");
            ca.AxisX.Margin = false;            
            ca.AxisX.LabelStyle.Font = _axisLabelStyleFont;
            ca.AxisX.IntervalAutoMode = IntervalAutoMode.VariableCount; 
            // An interval of 1 asks for a label on every point.
            ca.AxisX.Interval = 1;

            ca.AxisY.MajorGrid.LineColor = Color.Silver;
            ca.AxisY.ScrollBar.BackColor = Color.White;
            ca.AxisY.ScrollBar.ButtonColor = Color.Silver;
            ca.AxisY.ScrollBar.Buttons = ScrollBarButtonStyle.SmallScroll;
            ca.AxisY.ScrollBar.LineColor = Color.Maroon;
            ca.AxisY.Title = Translate("Units");                        
            ca.AxisY.LabelStyle.Font = _axisLabelStyleFont;

            ca.Area3DStyle.Enable3D = false;

            _logger.Exit("SetChartAppearance");
        }

        /// <summary>
        /// Selected lines get width 7, marker size 11 and a black shadow, and this takes precedence
        /// over bold (5 and 9) and normal (1 and 5). The only caller passes false for isBold.
        /// </summary>
        private Series AddLineSeries(string seriesName, Color color, ChartDashStyle style, bool isBold, bool isSelected)
        {
            _logger.Entry("AddLineSeries");
            Chart1.Series.Add(seriesName);
            Series s = Chart1.Series[seriesName];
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
            else
            {
                if (isBold)
                {
                    s.BorderWidth = 5;
                    s.MarkerSize = 9;
                }
                else
                {
                    s.BorderWidth = 1;
                    s.MarkerSize = 5;
                }
            }

            // Fill and border share the color so the markers match the line.
            s.Color = color;
            s.BorderColor = color;
            _logger.Exit("AddLineSeries");
            return s;
        }

        private void AddAllSeriesToChart()
        {
            _logger.Entry("AddAllSeriesToChart");
            // Clearing first lets HandleDundasChartClicked call this again after OnPreRender
            // without doubling the series.
            Chart1.Series.Clear();
            ReportProperties ReportDataProperties = Presenter.GetReportsPresenter().ReportProperties;

            int legendRowIndexCounter = 0;
            foreach (string itemName in View.GetTransactionsList().Distinct())
            {
                TransactionValueDefinition lineInfo = GetTransactionValueDefinition(itemName, "Hits");
                bool isMapped = ReportDataProperties.MeasurementMappings.ContainsKey(itemName);
                foreach (ReportItemAdapter adapter in ReportData)
                {
                    if (adapter != null && adapter.TrafficData != null)
                    {
                        string splitLabel = itemName;
                        if (isMapped)
                        {
                            splitLabel = ReportDataProperties.MeasurementMappings[itemName].MappingItems[adapter.ID].MappingItemName;
                        }

                        // A per-data-set factor applied to every hit count of that set.
                        double scalingFactor = ReportDataProperties.GetScalingFactor(adapter.ID);

                        TimeBasedData[] data = adapter.TrafficData.GetTimeBasedData(splitLabel);
                        if (data.Length >= 2)
                        {
                            // Example: the seventh drawn line, with counter 6, takes styles[1],
                            // which is Dash.
                            ChartDashStyle style = styles[legendRowIndexCounter % styles.Length];
                            bool isSelected = legendRowIndexCounter == _selectedIndex;
                            // Series are named item[adapterID], so one item found in two data sets
                            // gives two series.
                            Series s = AddLineSeries(string.Format("{0}[{1}]", itemName, adapter.ID), lineInfo.RGBColor, style, false, isSelected);

                            // Points are sorted by Start, but the X labels are positional: point i
                            // gets (i+1)*5 followed by the translated 'min', so the labels read 5,
                            // 10, 15 and so on.
                            data = data.OrderBy(a => a.Start).ToArray();
                            for (int i = 0; i < data.Length; i++)
                            {
                                TimeBasedData tbd = data[i];
                                // Y is Runs times the scaling factor; for example, 12 runs with a
                                // factor of 0.5 plot as 6, with the tooltip '6 hits'.
                                int x = s.Points.AddXY((i + 1) * 5 + Translate("min"), tbd.Runs * scalingFactor);
                                s.Points[x].ToolTip = string.Format("{0} hits", tbd.Runs * scalingFactor);
                            }
                            // Advances only for drawn lines, matching rowIndex in SetLegendRows.
                            legendRowIndexCounter++;
                        }
                    }
                }
            }
            _logger.Exit("AddAllSeriesToChart");
        }

        private void HandleDundasChartClicked()
        {
            int clickedIndex;
            if (WasDundasChartClicked(out clickedIndex))
            {
                // A click inside the chart area but off any line returns true with -1, which
                // clears the selection.
                _selectedIndex = clickedIndex;
                SetLegend();
                AddAllSeriesToChart();

                // Scrolling the legend, if required.
                if (CurrentWebPart.LegendEnabled && _selectedIndex != -1)
                {
                    const int CSS_ROW_HEIGHT = 21;
                    const int CSS_HEADER_HEIGHT = 23;
                    const int LEGEND_ROWS_DISPLAY_MIN = 2;

                    // The scroll target is the header height plus the rows above the selected one,
                    // less two rows so the selection is not at the top edge. Example: index 5
                    // gives 23 + 21*4 = 107, minus 42 = 65 pixels; index 1 gives 23 - 42, clamped
                    // to 0.
                    int selectedRowIndexOffset = _selectedIndex - 1;
                    int divLegendHeight = CSS_HEADER_HEIGHT + CSS_ROW_HEIGHT * selectedRowIndexOffset;
                    int moveToPx = Math.Max(0, divLegendHeight - CSS_ROW_HEIGHT * LEGEND_ROWS_DISPLAY_MIN);

                    string scrollLegendJS = string.Format("scrollLegend('{0}','{1}',{2});", CurrentWebPart.ID, ID, moveToPx);
                    ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), scrollLegendJS, true);
                }
            }

            // Clearing the coordinates makes each click apply only once. The selection is written
            // back so the next Page_Load restores it.
            hidDundasClicked_XY.Value = string.Empty;
            hidSelectedIndex.Value = _selectedIndex.ToString();
        }

        protected bool WasDundasChartClicked(out int clickedIndex)
        {
            _logger.Entry("WasDundasChartClicked");
            clickedIndex = -1;
            try
            {
                // No posted coordinates means there was no chart click in this request.
                if (string.IsNullOrEmpty(hidDundasClicked_XY.Value))
                {
                    return false;
                }

                // The chart is sized with the same legend rule as SetViewSize before the hit test,
                // so the posted pixel coordinates match the rendered chart.
                Chart1.Width = Unit.Pixel(ViewWidth.Value);
                Chart1.Height = CurrentWebPart.LegendEnabled
                    ? (CurrentWebPart.IsFullScreen || CurrentWebPart.IsFullHeigth)
                        ? Unit.Pixel(ViewHeight.Value - LEGEND_HEIGHT)
                        : Unit.Pixel(ViewHeight.Value)
                    : Unit.Pixel(ViewHeight.Value);

                // Coordinates arrive as 'x:y', and a part that does not parse becomes 0.
                string[] s = hidDundasClicked_XY.Value.Split(':');
                int pointX;
                int.TryParse(s[0], out pointX);
                int pointY;
                int.TryParse(s[1], out pointY);

                _logger.Debug("DundasChart clicked at X:Y=" + pointX + ":" + pointY);

                HitTestResult hitTest = Chart1.HitTest(pointX, pointY);

                if (hitTest == null)
                {
                    _logger.Debug("Dundas hit test failed");
                    return false;
                }

                ChartArea ca = hitTest.ChartArea;
                if (ca == null)
                {
                    _logger.Debug("No chartarea was clicked");
                    return false;
                }

                string chartAreaName = ca.Name;
                _logger.Debug("DundasChart clicked chartarea=" + chartAreaName);

                // Returning true with -1 means the click landed in the chart area but not on a
                // line, which deselects.
                Series series = hitTest.Series;
                if (series == null)
                {
                    _logger.Debug("Click was not on a series");
                    return true;
                }

                _logger.Debug("Clicked series is " + series.Name);

                // The series index equals the legend row index because both are built by the same
                // loops with the same skip rule.
                clickedIndex = Chart1.Series.GetIndex(series.Name);
                _logger.Debug("clickedIndex=" + clickedIndex);

                return clickedIndex > -1;
            }
            finally
            {
                _logger.Exit("WasDundasChartClicked");
            }
        }
    }
}
