/*
 * Renders a web part that draws each measurement value as a 100% stacked bar series per run,
 * beside a legend table where users toggle visibility, pick colors and select a line. Page_Load
 * rebuilds the legend rows as dynamic controls, so their change handlers can fire on the postback.
 * OnPreRender then styles the chart, adds the series, resolves any chart click into a legend
 * index, and sizes the chart and legend. Legend rows, hidden-field indexes, series names and chart
 * clicks all count lines from LEGEND_BASE_INDEX, in the order in which measurements and value
 * types are walked. Edits to the definitions are persisted through SaveTab.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using IXVEVO.PC.Trending.Business.MeasurementManagement;
using IXVEVO.PC.Trending.Presentation.View;
using IXVEVO.PC.Trending.Presentation.View.LineViewManagement;
using IXVEVO.LT.Logger;
using Dundas.Charting.WebControl;
using IXVEVO.PC.Web.UI.UserSite;
using IXVEVO.PC.Trending.Business.RunDataManagement;
using IXVEVO.PC.Trending.Business.TabManagment;
using IXVEVO.PC.Trending.Business;
using IXVEVO.PC.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    /// <summary>
    /// Each request rebuilds the legend and chart from the web part definition. Selection, legend
    /// header scroll state, chart click coordinates and the visible-line count travel between
    /// requests in hidden fields.
    /// </summary>
    public class StackedViewControl : IXVEVO.PC.Trending.Presentation.TrendingUserControlBase
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(StackedViewControl));

        /// <summary>
        /// Legend lines are numbered from 1, because row 0 of the Legend table is the header row.
        /// So a legend number can also be used directly as a Legend.Rows index.
        /// </summary>
        private readonly int LEGEND_BASE_INDEX = 1;
         /// <summary>
         /// Minimum number of body rows the legend shows; SetEmptyRows pads up to it. Reaching it
         /// also turns on vertical scrolling in SetLegendRows.
         /// </summary>
         private const int NUM_OF_ROWS = 4;
        /// <summary>
        /// Newly created value definitions start hidden once this many lines are already visible.
        /// </summary>
        private const int DEFAULT_VISIBLE_LINES = 50;
        /// <summary>
        /// Passed to the client-side changeMsrVisibility script together with the hidden
        /// visible-count field.
        /// </summary>
        private const int MAX_VISIBLE_LINES = 100;

        /// <summary>
        /// Number of visible lines, seeded by GetVisibleMsrCount and raised for each new visible
        /// definition. OnPreRender writes it to hidVisibleMsrCount.
        /// </summary>
        private int _visibleLinesCount;
        /// <summary>
        /// Legend number of the selected line, or -1 for none. It is restored from hidSelectedIndex
        /// and written back by HandleDundasChartClicked.
        /// </summary>
        private int _selectedIndex = -1;

        protected string refreshID;

        protected const int TYPE_COLUMN_WIDTH = 50;
        protected const int FUNC_COLUMN_WIDTH = 90;
        protected const int SCALE_COLUMN_WIDTH = 35;
        protected const int COLOR_COLUMN_WIDTH = 22;
        protected const int VISIBLE_COLUMN_WIDTH = 22;
        /// <summary>
        /// The fixed columns sum to 22 + 22 + 50 + 90 + 35 = 219 px; the name column gets what
        /// remains of the view width.
        /// </summary>
        protected const int FIXED_COLUMNS_WIDTH = VISIBLE_COLUMN_WIDTH + COLOR_COLUMN_WIDTH + TYPE_COLUMN_WIDTH + FUNC_COLUMN_WIDTH + SCALE_COLUMN_WIDTH;

        /// <summary>
        /// Created in Page_Load and disposed in Page_Unload, so it stays alive through rendering,
        /// where both axes' label styles use it.
        /// </summary>
        private Font _axisLabelStyleFont;

        private const int LEGEND_HEIGHT = 140;

        protected UpdatePanel mainUpdatePanel;
        protected HtmlTable tblMain;
        protected UpdatePanel panelChart1;
        protected HtmlTable tblChart;
        protected HiddenField hidDundasClicked_XY;
        protected Chart Chart1;
        protected UpdatePanel panelLegend;
        protected HtmlTable LegendTable;
        protected ImageButton imgLegendArrow;
        protected System.Web.UI.WebControls.Label lblLegendTitle;
        protected HtmlTableRow LegendRow;
        protected HtmlGenericControl LegendDiv;
        protected UpdatePanel panelRefresh;
        protected Button wpRefresh;
        protected Table Legend;
        protected HiddenField hidLegendHeaderStyle;
        protected HiddenField hidSelectedIndex;
        protected HtmlTable tblErr;
        protected System.Web.UI.WebControls.Label lblErr;
        protected HiddenField hidVisibleMsrCount;

        private IXVEVO.PC.Web.UI.UserSite.Trend.WebParts.StackedWebPart _wpObj;
        /// <summary>
        /// Loads the web part once per request through the page, keyed by this control's ID. If the
        /// loaded part has no Definition, it is filled from the report. The result is null when the
        /// loaded part is not a StackedWebPart.
        /// </summary>
        public IXVEVO.PC.Web.UI.UserSite.Trend.WebParts.StackedWebPart WebPartObject
        {
            get
            {
                if (this._wpObj == null)
                {
                    this._wpObj = ((Default)this.Page).LoadWebPart(this.ID) as IXVEVO.PC.Web.UI.UserSite.Trend.WebParts.StackedWebPart;
                }
                if (this._wpObj != null && this._wpObj.Definition == null)
                {
                    this._wpObj.Definition = this.ReportObject.GetReportWebPart(this.ID);
                }
                return this._wpObj;
            }
           
        }
        #region Events


        protected void Page_Load(object sender, EventArgs e)
        {
            // When the field is empty or unparsable, TryParse leaves 0, which matches no legend
            // line because numbering starts at 1.
            System.Int32.TryParse(hidSelectedIndex.Value, out _selectedIndex);
            _axisLabelStyleFont = new Font("Arial", 7f);
            // Web parts on inactive tabs skip legend building; the chart click handler script is
            // wired either way.
            if (this.IsWebPartInActiveTab == true)
            {
                // The legend must be built here rather than in PreRender: the dynamic check boxes
                // and text boxes need to exist with their IDs before ASP.NET raises their
                // CheckedChanged and TextChanged events.
                SetLegend();
                refreshID = string.Format("{0}_{1}_{2}", ((Default)Page).PageWebPartManager.ClientID, WebPartObject.ID, this.ID);
            }
            Chart1.Attributes["onclick"] = string.Format("SetActiveWebPartID('{1}');onDundasChartClickEvent('{0}','{1}');", WebPartObject.ID, this.ID);
        }
        protected void Page_Unload(object sender, EventArgs e)
        {
            // Unload runs after rendering, so the chart has finished drawing its labels with this
            // font.
            _axisLabelStyleFont.Dispose();
        }

        /// <summary>
        /// The order matters. Series are added before the click hit test, which needs them. Legend
        /// colors go in only after series exist, and the visible count is stored after
        /// AddAllSeriesToChart has updated it.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (this.IsWebPartInActiveTab == true)
            {
                SetChartAppearance();
                AddAllSeriesToChart();
                HandleDundasChartClicked();
                // SetLegendStatus indexes Legend.Rows directly, so it runs only when the chart
                // produced series.
                if (this.Chart1.Series.Count > 0)
                {
                    SetLegendStatus();
                }
                if (WebPartObject.Definition != null)
                {
                    Legend.Visible = WebPartObject.LegendEnabled;
                }
                SetLegendHeaderStyle();
                SetViewSize();
                registerWebPartJSState();
                hidVisibleMsrCount.Value = _visibleLinesCount.ToString();
            }
        }
        /// <summary>
        /// Only flips the stored flag and refreshes both panels; OnPreRender applies the new
        /// collapsed or expanded state.
        /// </summary>
        protected void imgLegendArrow_Click(object sender, ImageClickEventArgs e)
        {
            WebPartObject.LegendEnabled = !WebPartObject.LegendEnabled;
            panelRefresh.Update();
            panelChart1.Update();
        }
        /// <summary>
        /// Raised for a legend check box whose state changed on postback. It toggles the stored
        /// visibility of the matching value definition and saves the tab; any exception is logged,
        /// not rethrown.
        /// </summary>
        protected void cbIsVisable_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox oSender = sender as CheckBox;
            try
            {
                _logger.Entry("cbIsVisable_CheckedChanged");
                if (oSender != null)
                {
                    // Check box IDs are "IsVisable_{n}", so the text after the last underscore is
                    // the legend number n.
                    int checkboxIndex = System.Convert.ToInt32(oSender.ID.Substring(oSender.ID.LastIndexOf('_') + 1));
                    _logger.Debug(string.Format("CheckBox ID is {0}", checkboxIndex));

                    // The number is mapped back to a definition by replaying the legend's own
                    // iteration order.
                    MeasurementValueDefinition measurementValueDefinition = GetMeasurementValueDefinitionByIndex(checkboxIndex);
                    if (measurementValueDefinition != null)
                    {
                        measurementValueDefinition.IsVisible = !measurementValueDefinition.IsVisible;
                        SaveTab();
                    }
                }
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
        /// <summary>
        /// Raised when the hidden color text box changes on postback. It parses a hex color and
        /// stores it on the matching value definition, then saves the tab.
        /// </summary>
        protected void tb_TextChanged(object sender, EventArgs e)
        {
            TextBox oSender = sender as TextBox;
            try
            {
                _logger.Entry("Color_TextChanged");
                if (oSender != null)
                {
                    // Text box IDs are "{WebPartID}_color_{n}", so the trailing number is again
                    // the legend number.
                    int checkboxIndex = System.Convert.ToInt32(oSender.ID.Substring(oSender.ID.LastIndexOf('_') + 1));
                    _logger.Debug(string.Format("TextBox ID is {0}", checkboxIndex));

                    // Strips leading and trailing '#' and parses hex, then forces the alpha byte
                    // to 255. For example, "#1A2B3C" becomes 0xFF1A2B3C, an opaque color. Non-hex
                    // text throws and ends up in the catch.
                    int argb = ((int)Convert.ToUInt32(oSender.Text.Trim(new char[] { '#' }), 16) | (255 << 24));

                    MeasurementValueDefinition measurementValueDefinition = GetMeasurementValueDefinitionByIndex(checkboxIndex);
                    if (measurementValueDefinition != null)
                    {
                        measurementValueDefinition.RGBColor = Color.FromArgb(argb);
                        SaveTab();
                    }
                }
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
        #endregion
        #region Private methods

        /// <summary>
        /// Rebuild order: header, data rows, the no-data message (which counts rows before
        /// padding), then the filler rows. With no Definition the table stays empty.
        /// </summary>
        private void SetLegend()
        {
            Legend.Rows.Clear();
            {
                if (WebPartObject.Definition != null)
                {
                    this.SetLegendHeader();
                    this.SetLegendRows();
                    SetMessageSelectMsr();
                    this.SetEmptyRows();
                }
            }
        }

        /// <summary>
        /// Adds one row per value type of each measurement that has run data and passes the group's
        /// aggregation filter. The running number i becomes the legend number used in control IDs
        /// and click scripts.
        /// </summary>
        private void SetLegendRows()
        {
            string notAuthorizedError = ((Default)Page).NotAuthorizedError;
            bool authorized = ReportObject.IsAuthorizedEditReport;

            if (WebPartObject.Definition.Measurements.Count == 0)
            {
                return;
            }
            int i = 1;
            foreach (MeasurementDefinition msr in WebPartObject.Definition.Measurements)
            {
                // Measurements without data in any run get no row and no number, and the other
                // legend walks skip them too.
                if (!ReportObject.HasRunsDataForMeasurement(msr.Key))
                {
                    continue;
                }
                GroupDefinition groupDef = WebPartObject.Definition[msr.MeasurementType];
                // Aggregation filter: Hide drops every measurement, and Show keeps only the one
                // named "Aggregated_{GroupType}". None keeps all except that aggregated one, and
                // any other mode keeps all.
                if (groupDef.AggregationMode != AggregationDisplayMode.Hide && (groupDef.AggregationMode != AggregationDisplayMode.Show || msr.MeasurementName.Equals(string.Format("Aggregated_{0}", groupDef.GroupType))) && (groupDef.AggregationMode != AggregationDisplayMode.None || msr.MeasurementName.Equals(string.Format("Aggregated_{0}", groupDef.GroupType)) == false))
                {
                    // Rows follow the group's MsrValueTypes order, skipping types this measurement
                    // has no definition for.
                    foreach (MsrValueType val in groupDef.MsrValueTypes)
                    {
                        if (!msr.MsrValuesDefinitions.ContainsKey(val))
                        {
                            continue;
                        }
                        MeasurementValueDefinition msrValDef = msr.MsrValuesDefinitions[val];
                        TableRow row = new TableRow();
                        row.Height = Unit.Pixel(20);
                        //y69c: SelectedIndex rows are highlighted
                        if (i == _selectedIndex)
                        {
                            row.CssClass = "ListSelectedRowStyle";
                        }
                        else if (Legend.Rows.Count % 2 == 0)
                        {
                            row.CssClass = "ListAlternatingRowStyle";
                        }
                        else
                        {
                            row.CssClass = "ListRowStyle";
                        }

                        TableCell cell = new TableCell();
                        CheckBox cbIsVisable = new CheckBox();
                        cbIsVisable.CheckedChanged += new EventHandler(cbIsVisable_CheckedChanged);
                        cbIsVisable.Checked = msrValDef.IsVisible;
                        // The postback is left to the client script. On the next postback the
                        // changed Checked state raises CheckedChanged on the rebuilt box.
                        cbIsVisable.AutoPostBack = false;
                        cbIsVisable.Attributes["onclick"] = string.Format("return changeMsrVisibility('{0}','{1}',this,{2});", this.ID, this.hidVisibleMsrCount.ClientID, MAX_VISIBLE_LINES);
                        // Users who cannot edit the report see the box disabled, with the
                        // not-authorized message as tooltip.
                        if (!authorized)
                        {
                            cbIsVisable.Enabled = false;
                            cbIsVisable.ToolTip = notAuthorizedError;
                        }
                        cbIsVisable.ID = string.Format("IsVisable_{0}", i);
                        cell.Controls.Add(cbIsVisable);
                        row.Cells.Add(cell);

                        cell = new TableCell();
                        TextBox tbColor = new TextBox();
                        tbColor.TextChanged += new EventHandler(tb_TextChanged);
                        tbColor.AutoPostBack = false;
                        tbColor.ID = string.Format("{0}_color_{1}", WebPartObject.WebPartID, i);
                        // The color text box is hidden; SetLegendStatus adds the visible swatch
                        // into this same cell.
                        tbColor.Style.Add("display", "none");
                        cell.Controls.Add(tbColor);
                        row.Cells.Add(cell);


                        cell = new TableCell();
                        cell.Text = string.Format("{0}&nbsp;&nbsp;", msr.MeasurementType);
                        // The tooltip shows the group's full name from the view settings.
                        cell.ToolTip = ViewManagement.GetGroupSettings(msr.MeasurementType).FullName;
                        row.Cells.Add(cell);

                        cell = new TableCell();
                        // The value type name is padded to 8 characters with non-breaking spaces,
                        // e.g. "Avg" plus five &nbsp;, so the column keeps its width in HTML.
                        cell.Text = string.Format("{0}", msrValDef.MsrValueType).PadRight(8, '~').Replace("~", "&nbsp;");
                        row.Cells.Add(cell);

                        cell = new TableCell();
                        cell.Text = string.Format("{0}", msrValDef.Scale);
                        row.Cells.Add(cell);

                        cell = new TableCell();
                        // The same width source as ViewWidth, but without its fallback or 20 px
                        // reduction.
                        int viewHalfWidth = (WebPartObject.IsFullWidth || WebPartObject.IsFullScreen)
                            ? this.ReportObject.ViewFullWidth
                            : this.ReportObject.ViewNormalWidth;

                        // Name width budget. For example, a 395 px view gives (395 - 219) / 7 =
                        // 25, which is passed to TrimNameValue. The untrimmed name stays in the
                        // tooltip.
                        int width = (viewHalfWidth - FIXED_COLUMNS_WIDTH) / 7;
                        cell.Width = Unit.Pixel(viewHalfWidth);
                        cell.Text = string.Format("{0}", msr.MeasurementName);
                        string toolTip = string.Format("{0}", msr.MeasurementName);

                        cell.Text = TrimNameValue(toolTip, width, msr.MeasurementType);

                        cell.ToolTip = toolTip;

                        // Clicking a name selects the line by its legend number through client
                        // script.
                        cell.Attributes["onclick"] = string.Format("SetActiveWebPartID('{1}');onLegendSelectLine('{0}','{1}',{2});", WebPartObject.ID, this.ID, i);
                        row.Cells.Add(cell);

                        Legend.Rows.Add(row);
                        i++;
                    }
                }
            }
            // After n rows, i is n + 1, so scrolling is switched on once n reaches NUM_OF_ROWS.
            // The legend panel is refreshed only when the style actually changes.
            string overflowY = LegendDiv.Style["overflow-y"];
            if (i > NUM_OF_ROWS && overflowY != "scroll")
            {
                LegendDiv.Style.Add("overflow-y", "scroll");
                LegendDiv.DataBind();
                panelLegend.Update();
            }
        }

        /// <summary>
        /// Rows.Count - 1 is the number of data rows, since the header counts. With one data row
        /// the loop adds rows 1 to 3; with four or more it adds none.
        /// </summary>
        private void SetEmptyRows()
        {
            for (int i = Legend.Rows.Count - 1; i < NUM_OF_ROWS; i++)
            {
                TableRow row = new TableRow();
                row.Height = Unit.Pixel(20);
                if (i % 2 == 1)
                    row.CssClass = "ListAlternatingRowStyle";
                else
                    row.CssClass = "ListRowStyle";

                // Six empty cells, matching the six legend columns.
                for (int j = 0; j < 6; j++)
                {
                    TableCell cell = new TableCell();
                    row.Cells.Add(cell);
                }
                this.Legend.Rows.Add(row);
            }

        }

        /// <summary>
        /// Persists the tab holding this web part and stamps the report with the current user as
        /// last modifier. It does nothing when no tab is found.
        /// </summary>
        private void SaveTab()
        {
            Tab tab = ReportObject.GetTabByWebPartID(this.WebPartObject.Definition.ID);
            if (tab != null)
            {
                TabsManager.SaveTab(this.ReportObject.ID, tab);
                ReportObject.UpdateLastModified(((PageBase)Page).CurrentUserName);
            }
        }

        /// <summary>
        /// Walks the same measurements and aggregation filter as SetLegendRows, counting from
        /// LEGEND_BASE_INDEX over each measurement's value definitions. It returns the definition
        /// whose count equals index, or null when index is past the end.
        /// </summary>
        private IXVEVO.PC.Trending.Business.MeasurementManagement.MeasurementValueDefinition GetMeasurementValueDefinitionByIndex(int index)
        {
            int i = LEGEND_BASE_INDEX;
            foreach (MeasurementDefinition msr in WebPartObject.Definition.Measurements)
            {
                if (!ReportObject.HasRunsDataForMeasurement(msr.Key))
                {
                    continue;
                }
                GroupDefinition groupDef = WebPartObject.Definition[msr.MeasurementType];
                if (groupDef.AggregationMode != AggregationDisplayMode.Hide && (groupDef.AggregationMode != AggregationDisplayMode.Show || msr.MeasurementName.Equals(string.Format("Aggregated_{0}", groupDef.GroupType))) && (groupDef.AggregationMode != AggregationDisplayMode.None || msr.MeasurementName.Equals(string.Format("Aggregated_{0}", groupDef.GroupType)) == false))
                {
                    foreach (KeyValuePair<MsrValueType, MeasurementValueDefinition> msrValDef in msr.MsrValuesDefinitions)
                    {
                        if (i == index)
                        {
                            return msrValDef.Value;
                        }
                        i++;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Starts from the collapsed state: the expand image, "ShowLegend" text and a hidden legend
        /// row. If the legend is enabled, it adds a color swatch to every data row and switches to
        /// the expanded state.
        /// </summary>
        private void SetLegendStatus()
        {
            imgLegendArrow.ImageUrl = "~/Images/expand_legend.gif";
            lblLegendTitle.Text = Translate("ShowLegend");
            LegendRow.Style.Add("display", "none");
            if (WebPartObject.LegendEnabled)
            {
                bool authorized = ReportObject.IsAuthorizedEditReport;
                string notAuthorizedError = ((Default)Page).NotAuthorizedError;

                // i is the color column. k runs over legend numbers, which equal Legend.Rows
                // indexes because the header is row 0.
                int i = 1;
                int k = LEGEND_BASE_INDEX;
                foreach (MeasurementDefinition msr in WebPartObject.Definition.Measurements)
                {
                    if (!ReportObject.HasRunsDataForMeasurement(msr.Key))
                    {
                        continue;
                    }
                    GroupDefinition groupDef = WebPartObject.Definition[msr.MeasurementType];
                    if (groupDef.AggregationMode != AggregationDisplayMode.Hide && (groupDef.AggregationMode != AggregationDisplayMode.Show || msr.MeasurementName.Equals(string.Format("Aggregated_{0}", groupDef.GroupType))) && (groupDef.AggregationMode != AggregationDisplayMode.None || msr.MeasurementName.Equals(string.Format("Aggregated_{0}", groupDef.GroupType)) == false))
                    {
                        foreach (MsrValueType val in groupDef.MsrValueTypes)
                        {
                            if (!msr.MsrValuesDefinitions.ContainsKey(val))
                            {
                                continue;
                            }
                            MeasurementValueDefinition msrValDef = msr.MsrValuesDefinitions[val];
                            Color color = msrValDef.RGBColor;

                            // Reuses the hidden text box SetLegendRows placed in the color cell,
                            // so the picker can write back to the control that tb_TextChanged
                            // reads.
                            TextBox txtColor = Legend.Rows[k].Cells[i].Controls[0] as TextBox;
                            LiteralControl lblColor = new LiteralControl();
                            if (!authorized)
                            {
                                // Read-only swatch: the color only, with the not-authorized
                                // message as tooltip.
                                lblColor.Text = String.Format("<span style='background:rgb({0},{1},{2})' title='{3}'>&nbsp;&nbsp;&nbsp;</span>",
                                    new object[] { color.R, color.G, color.B, notAuthorizedError });
                            }
                            else
                            {
                                // The alpha byte is masked off and the RGB value printed as six
                                // hex digits. For example, FromArgb(255, 10, 20, 30) becomes
                                // "#0A141E", which the color picker receives as the initial value
                                // along with the text box client ID.
                                lblColor.Text = string.Format("<span style='background:rgb({2},{3},{4})' onclick=\"SetActiveWebPartID('{5}');initColorPickerDialog('{1}','#{0}');\">&nbsp;&nbsp;&nbsp;</span>",
                                new object[] { (color.ToArgb() & 0x00ffffff).ToString("X6"), txtColor.ClientID, color.R, color.G, color.B, WebPartObject.WebPartID });
                            }
                            Legend.Rows[k].Cells[i].Controls.Add(txtColor);
                            Legend.Rows[k].Cells[i].Controls.Add(lblColor);
                            k++;
                        }
                    }
                }
                imgLegendArrow.ImageUrl = "~/Images/collapse_legend.gif";
                lblLegendTitle.Text = Translate("HideLegend");
                LegendRow.Style.Add("display", "");
            }
        }

        /// <summary>
        /// Only refreshes the chart panel; OnPreRender redraws its content.
        /// </summary>
        protected void wpRefresh_Click(object sender, EventArgs e)
        {
            panelChart1.Update();
        }
        /// <summary>
        /// Rebuilds every series from scratch. Each run contributes one point per visible (or
        /// selected) value type of each measurement that passes the aggregation filter. Measurement
        /// or value definitions missing from the web part definition are created, and the tab is
        /// saved if any were.
        /// </summary>
        private void AddAllSeriesToChart()
        {
            Chart1.Series.Clear();//y71: refresh display

            // The counter starts from the lines already visible, so the DEFAULT_VISIBLE_LINES cap
            // covers both old and new definitions.
            _visibleLinesCount = GetVisibleMsrCount();

            if (this.WebPartObject.Definition == null ||
                this.WebPartObject.Definition.MeasurementGroups.Count == 0 ||
                this.ReportObject.GetRunsDataDictionary().Count == 0)
            {
                return;
            }
            // Seeds the random colors for definitions created during this call.
            Random rnd = new Random();

            bool selectedExists = false;
            string selGroupType = "";
            MeasurementKey selMeasurementKey = null;
            MsrValueType selValType = MsrValueType.Avg;
            // The selected line is resolved to group, key and value type, so it can be matched
            // while iterating groups and runs.
            if (_selectedIndex != -1)
            {
                selectedExists = GetSelectedLinePropsByIndex(_selectedIndex, out selGroupType, out selMeasurementKey, out selValType);
            }

            bool isChanged = false;

            IDictionary<int, PublishedRun> publishedRuns = this.ReportObject.GetRunsDataDictionary();
            foreach (PublishedRun run in this.ReportObject.RunsData)
            {
                foreach (GroupDefinition groupDef in this.WebPartObject.Definition.MeasurementGroups)
                {
                    // Values per measurement key, keyed inside by "{valueType}|{TrendRunID}".
                    IDictionary<MeasurementKey, IDictionary<string, double>> groupMsresValues =
                        LineViewManagement.GetGroupMsrsValuesForRuns(groupDef, publishedRuns);

                    foreach (KeyValuePair<MeasurementKey, IDictionary<string, double>> msrValPair in groupMsresValues)
                    {
                        MeasurementKey msrKey = msrValPair.Key;

                        MeasurementDefinition msrDefinition;
                        if (groupDef.Contains(msrKey))
                        {
                            msrDefinition = groupDef[msrKey];
                        }
                        else
                        {
                            // A measurement with values but no definition is added to the group,
                            // which marks the definition as changed.
                            msrDefinition = new MeasurementDefinition(msrKey);
                            groupDef[msrKey] = msrDefinition;
                            isChanged = true;
                        }

                        foreach (MsrValueType valType in groupDef.MsrValueTypes)
                        {
                            MeasurementValueDefinition msrValueDefinition;
                            if (msrDefinition.MsrValuesDefinitions.ContainsKey(valType))
                            {
                                msrValueDefinition = msrDefinition.MsrValuesDefinitions[valType];
                            }
                            else
                            {
                                msrValueDefinition = new MeasurementValueDefinition(valType);
                                // New value definitions are visible until the cap is hit. For
                                // example, with 49 already visible, the next new one becomes
                                // visible (count 50), and all later new ones start hidden.
                                if (_visibleLinesCount >= DEFAULT_VISIBLE_LINES)
                                {
                                    msrValueDefinition.IsVisible = false;
                                }
                                else
                                {
                                    _visibleLinesCount++;
                                }

                                msrValueDefinition.RGBColor = Color.FromArgb(rnd.Next(256), rnd.Next(256), rnd.Next(256));
                                msrValueDefinition.Scale = 1;

                                msrDefinition.MsrValuesDefinitions.Add(valType, msrValueDefinition);
                                isChanged = true;
                            }

                            //render series
                            bool isSelectedLine = false;
                            if (selectedExists && groupDef.GroupType.Equals(selGroupType) && msrKey.Equals(selMeasurementKey) && valType.Equals(selValType))
                            {
                                isSelectedLine = true;
                            }
                            // A hidden line is still drawn while it is the selected one.
                            if (msrValueDefinition.IsVisible || isSelectedLine)
                            {
                                {
                                    if (groupDef.AggregationMode != AggregationDisplayMode.Hide && (groupDef.AggregationMode != AggregationDisplayMode.Show || msrDefinition.MeasurementName.Equals(string.Format("Aggregated_{0}", groupDef.GroupType))) && (groupDef.AggregationMode != AggregationDisplayMode.None || msrDefinition.MeasurementName.Equals(string.Format("Aggregated_{0}", groupDef.GroupType)) == false))
                                    {
                                        // This name is identical across runs, so AddStackedSeries
                                        // returns the existing series and each run appends one
                                        // point to it. WasDundasChartClicked matches clicks
                                        // against the same pattern.
                                        string sGroupName = String.Format("{0}_{1}_{2}", msrKey.MeasurementName, valType, msrKey.MeasurementType);
                                        Series serie = AddStackedSeries(sGroupName, msrValueDefinition.RGBColor, msrKey.MeasurementName, isSelectedLine);
                                        // Copies the series color back to the definition.
                                        msrValueDefinition.RGBColor = serie.Color;
                                        string key = valType + "|" + run.TrendRunID;
                                        double msrVal = 0;
                                        // A missing run value leaves msrVal at 0, and the point is
                                        // still added so every series has a point per run.
                                        msrValPair.Value.TryGetValue(key, out msrVal);

                                        string strXLabel;
                                        // The baseline run's label gets the translated "Base"
                                        // marker after its run ID.
                                        if (run.TrendRunID == ReportObject.BaselineId)
                                        {
                                            strXLabel = string.Format("{0} ({1} {2})", run.RunDate.ToShortDateString(), run.RunID, Translate("Base"));
                                        }
                                        else
                                        {
                                            strXLabel = string.Format("{0} ({1})", run.RunDate.ToShortDateString(), run.RunID);
                                        }

                                        int pointIndex = serie.Points.AddXY(strXLabel, msrVal);
                                        // Only positive values get the run/value/measurement
                                        // tooltip. Other points hide their value label.
                                        if (msrVal != Double.NaN && msrVal > 0)
                                        {
                                            serie.Points[pointIndex].ToolTip = string.Format(Translate("RunValueMeasurement"), run.RunID, msrVal, msrKey.MeasurementName);
                                        }
                                        else
                                        {
                                            serie.Points[pointIndex].ShowLabelAsValue = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // New definitions mean new legend rows, so the legend is rebuilt before the definition
            // is saved.
            if (isChanged)
            {
                SetLegend();
                SaveTab();
            }
        }

        /// <summary>
        /// Applies fixed colors, gradients, grid and scroll bar styles to the "Default" chart area.
        /// Titles are localized, both axes use the shared small font, and 3D angles are set when
        /// the web part enables 3D.
        /// </summary>
        private void SetChartAppearance()
        {
            _logger.Entry("SetChartAppearance");

            this.Chart1.BackColor = Color.White;
            this.Chart1.BorderLineColor = Color.FromArgb(173, 173, 173);
            this.Chart1.BackGradientEndColor = Color.Gainsboro;
            this.Chart1.BorderSkin.PageColor = Color.AliceBlue;

            ChartArea chartArea = this.Chart1.ChartAreas["Default"];

            chartArea.BackColor = Color.FromArgb(230, 230, 230);
            chartArea.BackGradientEndColor = Color.White;
            chartArea.BackGradientType = GradientType.TopBottom;

            chartArea.ShadowColor = Color.Transparent;
            chartArea.ShadowOffset = 10;


            chartArea.AxisX.LabelsAutoFitStyle = chartArea.AxisX.LabelsAutoFitStyle =
                LabelsAutoFitStyle.IncreaseFont | LabelsAutoFitStyle.DecreaseFont | LabelsAutoFitStyle.OffsetLabels | LabelsAutoFitStyle.LabelsAngleStep30;

            chartArea.AxisX.LabelStyle.FontAngle = 0;
            chartArea.AxisX.MajorGrid.LineColor = Color.Silver;

            chartArea.AxisX.ScrollBar.BackColor = Color.White;
            chartArea.AxisX.ScrollBar.ButtonColor = Color.Silver;
            chartArea.AxisX.ScrollBar.Buttons = ScrollBarButtonStyle.SmallScroll;
            chartArea.AxisX.ScrollBar.LineColor = Color.Maroon;

            chartArea.AxisX.StartFromZero = false;
            chartArea.AxisX.Title = Translate("RunDate");
            chartArea.AxisX.Margin = true;


            chartArea.AxisX.LabelStyle.Font = _axisLabelStyleFont;
            // Caps the auto-fit font size for X labels at 5.
            chartArea.AxisX.LabelsAutoFitMaxFontSize = 5;   // set max size of X axis labels

            chartArea.AxisY.MajorGrid.LineColor = Color.Silver;
            chartArea.AxisY.ScrollBar.BackColor = Color.White;
            chartArea.AxisY.ScrollBar.ButtonColor = Color.Silver;
            chartArea.AxisY.ScrollBar.Buttons = ScrollBarButtonStyle.SmallScroll;
            chartArea.AxisY.ScrollBar.LineColor = Color.Maroon;
            chartArea.AxisY.Title = Translate("Units");
            chartArea.AxisY.LabelStyle.Font = _axisLabelStyleFont;

            if (WebPartObject.Is3DEnabled)
            {
                chartArea.Area3DStyle.Enable3D = true;
                chartArea.Area3DStyle.YAngle = 10;
                chartArea.Area3DStyle.XAngle = 15;
                chartArea.Area3DStyle.WallWidth = 0;
            }
            _logger.Exit("SetChartAppearance");
        }

        /// <summary>
        /// Returns the series already named seriesName if present; otherwise it creates a 100%
        /// stacked bar series. The selected line gets a dashed black border and a white gradient.
        /// </summary>
        private Series AddStackedSeries(string seriesName, Color color, string groupName, bool isSelected)
        {
            _logger.Entry("AddStackedSeries");
            foreach (Series serie in this.Chart1.Series)
            {
                if (serie.Name == seriesName)
                {
                    return Chart1.Series[seriesName];
                }
            }
            Chart1.Series.Add(seriesName);
            Series series = Chart1.Series[seriesName];
            // Dundas keywords: the tooltip shows the X label and the Y value.
            series.ToolTip = "#VALX: #VAL{D}";
            series.Type = SeriesChartType.StackedBar100;
            series.MarkerStyle = MarkerStyle.Circle;
            series.MarkerSize = 8;
            series.ShadowOffset = 0;
            series.Color = color;
            if (isSelected)
            {
                series.BorderWidth = 1;
                series.BorderColor = Color.Black;
                series.BorderStyle = ChartDashStyle.Dash;
                series.BackGradientType = GradientType.TopBottom;
                series.BackGradientEndColor = Color.White;
            }
            else
            {
                series.BorderWidth = 0;
                series.BorderColor = color;
            }
            series.ShowLabelAsValue = WebPartObject.IsShowLabelAsValue;
            // Series with the same StackedGroupName value are stacked together, so here a stack
            // holds the series of one measurement name.
            series["StackedGroupName"] = groupName;

            // For a color whose Name reads "ff000000", labels get a white background.
            if (color.Name == "ff000000")
            {
                series.LabelBackColor = System.Drawing.Color.White;
            }
            _logger.Exit("AddStackedSeries");
            return series;
        }

        /// <summary>
        /// Emits a global script variable holding the 3D, label and comparison-mode flags as
        /// uppercase '#'-separated pairs. Hyphens are removed from the ID to keep the variable name
        /// a valid identifier.
        /// </summary>
        private void registerWebPartJSState()
        {
            var wp_js = String.Format("var wp_{0} = 'Is3D={1}#IsSL={2}#CM={3}';",
                this.ID.Replace("-", ""),
                WebPartObject.Is3DEnabled.ToString().ToUpper(),
                WebPartObject.IsShowLabelAsValue.ToString().ToUpper(),
                WebPartObject.ComparisonMode.ToString().ToUpper());
            // A fresh GUID key keeps this registration from colliding with other registrations.
            ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), wp_js.Trim(), true);
        }

        private int? _viewWidth;
        /// <summary>
        /// Computed once per request and cached. Full width or full screen uses ViewFullWidth minus
        /// 20, falling back to 790; otherwise it uses ViewNormalWidth, falling back to 395. Any
        /// value of 5 or less counts as unset.
        /// </summary>
        private int? ViewWidth
        {
            get
            {
                if (!_viewWidth.HasValue)
                {
                    int vw;
                    if (WebPartObject.IsFullWidth || WebPartObject.IsFullScreen)
                    {
                        vw = ReportObject.ViewFullWidth - 20;
                        if (vw <= 5)
                            vw = 790;
                    }
                    else
                    {
                        vw = ReportObject.ViewNormalWidth;
                        if (vw <= 5)
                            vw = 395;
                    }
                    _viewWidth = vw;
                }
                return _viewWidth;
            }
        }

        private int? _viewHeight;
        /// <summary>
        /// Cached like ViewWidth, but chosen by full screen or full height. It is ViewFullHeight
        /// with a fallback of 400, or ViewNormalHeight with a fallback of 200.
        /// </summary>
        private int? ViewHeight
        {
            get
            {
                if (!_viewHeight.HasValue)
                {
                    int vh;
                    if (WebPartObject.IsFullScreen || WebPartObject.IsFullHeigth)
                    {
                        vh = ReportObject.ViewFullHeight;
                        if (vh <= 5)
                            vh = 400;
                    }
                    else
                    {
                        vh = ReportObject.ViewNormalHeight;
                        if (vh <= 5)
                            vh = 200;
                    }
                    _viewHeight = vh;
                }
                return _viewHeight;
            }
        }

        /// <summary>
        /// Sizes the chart, legend table and legend div from the cached view size. In full-screen
        /// or full-height mode the legend height is taken out of the chart height.
        /// </summary>
        private void SetViewSize()
        {
            LegendTable.Width = ViewWidth.ToString();

            //chart's width
            Chart1.Width = Unit.Pixel(this.ViewWidth.Value);
            LegendDiv.Style.Add("width", string.Format("{0}px", this.ViewWidth.Value));
            LegendDiv.Attributes.Add("onscroll", "updateLegendHeaderStyle(this)");

            //chart's height
            int vh = this.ViewHeight.Value;
            int lh = 0;
            if (WebPartObject.LegendEnabled)
            {
                // The legend takes at least LEGEND_HEIGHT or 30% of the view. For example, a 600
                // px view gives 180; a 400 px view gives max(140, 120) = 140. It is 0 while the
                // legend is collapsed.
                lh = Convert.ToInt32(Math.Max(LEGEND_HEIGHT, vh * 0.3));
            }
            if (WebPartObject.IsFullScreen || WebPartObject.IsFullHeigth)
            {
                vh -= lh;
                // The legend panel is updated only when the height text actually changes, which
                // avoids needless partial refreshes.
                if (LegendDiv.Style["height"] != String.Format("{0}px", lh))
                {
                    LegendDiv.Style.Add("height", string.Format("{0}px", lh));
                    panelLegend.Update();
                }
            }
            else if (LegendDiv.Style["height"] != String.Format("{0}px", LEGEND_HEIGHT))
            {
                LegendDiv.Style.Add("height", string.Format("{0}px", LEGEND_HEIGHT));
                panelLegend.Update();
            }

            Chart1.Height = Unit.Pixel(vh);

            tblChart.Width = this.ViewWidth.Value.ToString();
            tblChart.Height = vh.ToString();
        }


        private bool? _isWebPartInActiveTab;
        /// <summary>
        /// Cached per request: true only when the page's active tab index equals the index of the
        /// tab holding this web part.
        /// </summary>
        private bool? IsWebPartInActiveTab
        {
            get
            {
                if (!_isWebPartInActiveTab.HasValue)
                {
                    _isWebPartInActiveTab = false;
                    Tab tab = ReportObject.GetTabByWebPartID(this.WebPartObject.Definition.ID);
                    if (((Default)this.Page).ActiveTabIndex == tab.Index)
                        _isWebPartInActiveTab = true;

                }
                return _isWebPartInActiveTab;
            }
        }
        /// <summary>
        /// Set user suggestion message to select measurments
        /// </summary>
        private void SetMessageSelectMsr()
        {
            // A count of 1 means only the header row exists, so no measurement rows were added.
            // The chart table is hidden, and a prompt (a link to select measurements for editors,
            // plain text otherwise) is shown sized to the view.
            if (Legend.Rows.Count == 1)
            {
                tblMain.Style.Add("display", "none");
                tblErr.Style.Add("display", "block");

                tblErr.Width = string.Format("{0}px", this.ViewWidth + 3);
                tblErr.Height = string.Format("{0}px", this.ViewHeight);
                Legend.Style.Add("width", string.Format("{0}px", this.ViewWidth - 20));
                string onClickEvent = string.Format("HideWebPartOptions();SetActiveWebPartID('{0}');SelectMeasurements(); return false;", this.ID);
                if (ReportObject.IsAuthorizedEditReport)
                {
                    lblErr.Text = string.Format("<a href='#' onclick=\"{0}\">{1}</a>", onClickEvent, Translate("NoDataSelectMeasurements"));
                }
                else
                {
                    lblErr.Text = Translate("NoData");
                }
                mainUpdatePanel.Update();
            }
            else
            {
                // The main table is shown again, and the panel refreshed, only when it was not
                // already marked visible.
                if (tblMain.Style["display"] != "block")
                {
                    tblMain.Style.Add("display", "block");
                    tblErr.Style.Add("display", "none");
                    mainUpdatePanel.Update();
                }
            }
        }

        /// <summary>
        /// On a refreshing postback the header is reset to the static style at the top. Otherwise
        /// it is restored from hidLegendHeaderStyle, stored as "cssClass|top", so the header keeps
        /// its scrolled position.
        /// </summary>
        private void SetLegendHeaderStyle()
        {
            TableRow headerRow = Legend.FindControl("legendHeader") as TableRow;
            if (headerRow != null)
            {
                if (((Default)Page).IsRefreshingPostBack)
                {
                    headerRow.CssClass = "ListTopHeaderStyleStatic";
                    headerRow.Style.Add("top", "0");
                }
                else
                {
                    if (!string.IsNullOrEmpty(hidLegendHeaderStyle.Value))
                    {
                        // The value must contain a '|' for the second part to exist.
                        string[] styleValue = hidLegendHeaderStyle.Value.Split('|');
                        headerRow.CssClass = styleValue[0];
                        headerRow.Style.Add("top", styleValue[1]);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the header row as row 0, so legend numbers line up with row indexes. Its
        /// "legendHeader" ID is what SetLegendHeaderStyle looks up.
        /// </summary>
        private void SetLegendHeader()
        {
            TableRow row = new TableRow();
            row.ID = "legendHeader";

            TableCell cell = new TableCell();
            cell.Controls.Add(new LiteralControl(String.Format("<span>V</span>")));
            cell.Width = VISIBLE_COLUMN_WIDTH;
            row.Cells.Add(cell);

            cell = new TableCell();
            cell.Width = COLOR_COLUMN_WIDTH;
            cell.Controls.Add(new LiteralControl(string.Format("<span>C</span>")));
            row.Cells.Add(cell);

            cell = new TableCell();
            cell.Controls.Add(new LiteralControl(string.Format("<span>{0}</span>", this.GetLocalResourceObject("Type").ToString())));
            cell.Width = TYPE_COLUMN_WIDTH;
            row.Cells.Add(cell);

            cell = new TableCell();
            cell.Controls.Add(new LiteralControl(string.Format("<span>{0}</span>", this.GetLocalResourceObject("Function").ToString())));
            cell.Width = FUNC_COLUMN_WIDTH;
            row.Cells.Add(cell);

            cell = new TableCell();
            cell.Controls.Add(new LiteralControl(string.Format("<span>{0}</span>", this.GetLocalResourceObject("Scale").ToString())));
            cell.Width = SCALE_COLUMN_WIDTH;
            row.Cells.Add(cell);

            // The name column has no fixed width and takes the rest of the table.
            cell = new TableCell();
            cell.Controls.Add(new LiteralControl(string.Format("<span>{0}</span>", this.GetLocalResourceObject("Name").ToString())));
            row.Cells.Add(cell);

            Legend.Rows.Add(row);
        }

        private bool GetSelectedLinePropsByIndex(
            int index,
            out string groupType,
            out MeasurementKey msrKey,
            out MsrValueType valType)
        {
            // finding the right series by its index is a bit tricky because the index is determined based on a list iteration

            int i = LEGEND_BASE_INDEX;
            groupType = "";
            msrKey = null;
            valType = MsrValueType.Avg;

            // Indexes below 1, including the -1 and 0 "no selection" values, never match.
            if (index < LEGEND_BASE_INDEX)
            {
                return false;
            }

            // Unlike the legend walks, this one goes group by group and has no run-data check. The
            // returned triple is compared field by field in AddAllSeriesToChart.
            foreach (GroupDefinition groupDef in this.WebPartObject.Definition.MeasurementGroups)
            {
                foreach (MeasurementDefinition msr in groupDef)
                {
                    if (groupDef.AggregationMode != AggregationDisplayMode.Hide && (groupDef.AggregationMode != AggregationDisplayMode.Show || msr.MeasurementName.Equals(string.Format("Aggregated_{0}", groupDef.GroupType))) && (groupDef.AggregationMode != AggregationDisplayMode.None || msr.MeasurementName.Equals(string.Format("Aggregated_{0}", groupDef.GroupType)) == false))
                    {
                        {
                            foreach (KeyValuePair<MsrValueType, MeasurementValueDefinition> msrValDef in msr.MsrValuesDefinitions)
                            {
                                if (i == index)
                                {
                                    groupType = groupDef.GroupType;
                                    msrKey = msr.Key;
                                    valType = msrValDef.Key;
                                    return true;
                                }
                                i++;
                            }
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Turns a recorded chart click into the selected legend number, possibly -1 when the click
        /// missed every series. The legend and series are then rebuilt to show the new selection.
        /// The click field is always cleared, and the selection is persisted for the next request.
        /// </summary>
        private void HandleDundasChartClicked()
        {
            int diI;
            if (this.WasDundasChartClicked(out diI))
            {
                _selectedIndex = diI;
                // The legend is rebuilt first, so the newly selected row gets its highlight class.
                SetLegend();//to refresh Legend view
                AddAllSeriesToChart();//to refresh selected trace color
                if (WebPartObject.LegendEnabled && _selectedIndex != -1)
                {
                    int pxSpaceUsedPerProgressLine = 21;    //this value had been determined in the debugger as the value that best aligns a progress-line
                    int pxScrollFromTop = 23;               //this value had been determined in the debugger as the value that best aligns a progress-line

                    int indexSelectedRow = Math.Max(0, pxScrollFromTop + pxSpaceUsedPerProgressLine * (_selectedIndex - 1) - 42);
                    string isf = string.Format("scrollLegend('{0}','{1}',{2});", this.WebPartObject.ID, this.ID, indexSelectedRow);
                    ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), Guid.NewGuid().ToString(), isf, true);
                }
            }
            hidDundasClicked_XY.Value = string.Empty;
            hidSelectedIndex.Value = _selectedIndex.ToString();
        }

        /// <summary>
        /// Hit-tests the last click stored in hidDundasClicked_XY. It returns false when there was
        /// no click or it missed the chart area, and true with clickedIndex -1 when the click hit
        /// the area but no series. Otherwise it returns true with the legend number of the series
        /// whose name matches.
        /// </summary>
        protected bool WasDundasChartClicked(out int clickedIndex)
        {
            _logger.Entry("WasDundasChartClicked");
            clickedIndex = -1;

            try
            {
                if (string.IsNullOrEmpty(this.hidDundasClicked_XY.Value))
                {
                    return false;
                }

                //set chart's width
                Chart1.Width = Unit.Pixel(this.ViewWidth.Value);

                //set chart's height
                if (WebPartObject.LegendEnabled && (WebPartObject.IsFullScreen || WebPartObject.IsFullHeigth))
                    Chart1.Height = Unit.Pixel(this.ViewHeight.Value - Convert.ToInt32(Math.Max(LEGEND_HEIGHT, this.ViewHeight.Value * 0.3)));
                else
                    Chart1.Height = Unit.Pixel(this.ViewHeight.Value);

                //we get coordinates of the clicked point: "{position.X}:{position.Y}"
                string[] args = this.hidDundasClicked_XY.Value.Split(':');
                // The field holds "X:Y". A malformed value throws out of this method after the
                // finally block logs the exit.
                int positionX = int.Parse(args[0]);
                int positionY = int.Parse(args[1]);
                _logger.Debug("DundasChart clicked at X:Y=" + positionX + ":" + positionY);
                // Evaluate chart area at current position on mouse.
                HitTestResult result = Chart1.HitTest(positionX, positionY);
                if (result == null)
                {
                    _logger.Debug("Dundas hit test failed");
                    return false;
                }

                ChartArea chartArea = result.ChartArea;

                if (chartArea == null)
                {
                    _logger.Debug("No chartarea was clicked");
                    return false;
                }

                string chartAreaName = chartArea.Name;
                _logger.Debug("DundasChart clicked chartarea=" + chartAreaName);
                Series serie = result.Series;
                if (serie == null)
                {
                    _logger.Debug("Click was not on a series");
                    return true;
                }
                _logger.Debug("Clicked series is " + serie.Name);

                // Legend numbers are rebuilt from the definition's measurements, and each series
                // name is compared against the "{name}_{valueType}_{type}" pattern used when
                // series are created.
                int i = LEGEND_BASE_INDEX; //legend line index starts with "1"
                foreach (MeasurementDefinition msr in this.WebPartObject.Definition.Measurements)
                {
                    GroupDefinition groupDef = WebPartObject.Definition[msr.MeasurementType];
                    if (groupDef.AggregationMode != AggregationDisplayMode.Hide && (groupDef.AggregationMode != AggregationDisplayMode.Show || msr.MeasurementName.Equals(string.Format("Aggregated_{0}", groupDef.GroupType))) && (groupDef.AggregationMode != AggregationDisplayMode.None || msr.MeasurementName.Equals(string.Format("Aggregated_{0}", groupDef.GroupType)) == false))
                    {
                        foreach (KeyValuePair<MsrValueType, MeasurementValueDefinition> msrValDef in msr.MsrValuesDefinitions)
                        {
                            string sGroupName = string.Format("{0}_{1}_{2}", msr.MeasurementName, msrValDef.Key, msr.MeasurementType);
                            if (sGroupName == serie.Name)
                            {
                                clickedIndex = i;
                                _logger.Debug("clickedIndex=" + clickedIndex);
                                return true;
                            }
                            i++;
                        }
                    }
                }
                return false;
            }
            finally
            {
                _logger.Exit("WasDundasChartClicked");
            }
        }

        /// <summary>
        /// Counts value definitions already marked visible, over measurements that have run values
        /// and already exist in their group. Definitions AddAllSeriesToChart would create are not
        /// included.
        /// </summary>
        private int GetVisibleMsrCount()
        {
            int visibleCount = 0;

            IDictionary<int, PublishedRun> publishedRuns = this.ReportObject.GetRunsDataDictionary();
            foreach (GroupDefinition groupDef in this.WebPartObject.Definition.MeasurementGroups)
            {
                IDictionary<MeasurementKey, IDictionary<string, double>> groupMsresValues =
                    LineViewManagement.GetGroupMsrsValuesForRuns(groupDef, publishedRuns);

                foreach (KeyValuePair<MeasurementKey, IDictionary<string, double>> msrValPair in groupMsresValues)
                {
                    MeasurementKey msrKey = msrValPair.Key;


                    if (groupDef.Contains(msrKey))
                    {
                        MeasurementDefinition msrDefinition = groupDef[msrKey];
                        foreach (MsrValueType valType in groupDef.MsrValueTypes)
                        {
                            if (msrDefinition.MsrValuesDefinitions.ContainsKey(valType) && msrDefinition.MsrValuesDefinitions[valType].IsVisible)
                            {
                                visibleCount++;
                            }
                        }
                    }
                }
            }
            return visibleCount;
        }
        #endregion
    }
}
