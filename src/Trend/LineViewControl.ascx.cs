/*
 * Builds a Dundas line chart and an editable legend table for one trend web part, plotting each
 * measurement value type of each measurement group across the published runs. On load the legend
 * is rebuilt from the web part definition. Postback handlers for the legend checkboxes, colour box
 * and scale picker change that definition and persist its tab. At pre-render the series are
 * rebuilt, any chart click is mapped back to a legend row, and if the definition changed the
 * legend is rebuilt and saved again. Legend rows, series and click hits are linked by a 1-based
 * row index that several methods recompute by walking the measurements in order with the same
 * aggregation filter, and all of this work runs only when the web part sits on the page's active
 * tab.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Dundas.Charting.WebControl;
using IXVEVO.PC.Trending.Business.MeasurementManagement;
using IXVEVO.PC.Trending.Presentation;
using IXVEVO.PC.Trending.Business.RunDataManagement;
using IXVEVO.PC.Trending.Business.TabManagment;
using System.Linq;
using IXVEVO.PC.Trending.Business;
using System.Drawing;
using IXVEVO.PC.Trending.Presentation.View;
using System.Collections;


using IXVEVO.LT.Logger;
using System.Web.UI.WebControls.WebParts;
using IXVEVO.PC.Trending.Presentation.View.LineViewManagement;

namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    /// <summary>
    /// line web part
    /// </summary>
    public partial class LineViewControl : TrendingUserControlBase
    {
        /// <summary>
        /// Legend row number of the highlighted line; -1 means none. Page_Load overwrites it from
        /// hidSelectedIndex, and because Int32.TryParse writes 0 on failure, an empty field gives
        /// 0. GetSelectedLinePropsByIndex rejects 0 as below LEGEND_BASE_INDEX, so nothing is
        /// highlighted.
        /// </summary>
        private int _selectedIndex = -1;

        /// <summary>
        /// Legend rows, header excluded, shown without scrolling. SetEmptyRows pads the table up to
        /// this many, and SetLegendRows switches the legend div to a vertical scroll bar once this
        /// many data rows exist.
        /// </summary>
        private const int NUM_OF_ROWS = 4;
        /// <summary>
        /// Cap on how many newly created value definitions AddAllSeriesToChart makes visible. Once
        /// the visible count reaches it, further new definitions start hidden.
        /// </summary>
        private const int DEFAULT_VISIBLE_LINES = 50;
        /// <summary>
        /// Passed to the client function changeMsrVisibility from each visible checkbox. It is
        /// separate from DEFAULT_VISIBLE_LINES, which only governs newly created definitions.
        /// </summary>
        private const int MAX_VISIBLE_LINES = 100;
        /// <summary>
        /// Counted in AddAllSeriesToChart. OnPreRender writes it into hidVisibleMsrCount so the
        /// browser knows how many lines are already shown.
        /// </summary>
        protected int _visibleLinesCount = 0;
        /// <summary>
        /// Shared by the X and Y axis label styles. It is created in Page_Load and disposed in
        /// Page_Unload, so it is only valid between those two events.
        /// </summary>
        private Font _axisLabelStyleFont = null;

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(LineViewControl));
        /// <summary>
        /// Set by AddAllSeriesToChart when it adds definitions or changes an automatic scale, and
        /// by btnScaleChange_Click. OnPreRender then rebuilds the legend and calls SaveTab.
        /// </summary>
        private bool _webPartDefinitionChanged = false; // indicates if a change should be saved
        protected string refreshID; 

        /// <summary>
        /// Row 0 of the Legend table is the header, so data rows, and every index that points at
        /// them, start at 1.
        /// </summary>
        private const int LEGEND_BASE_INDEX = 1;
        protected const int TYPE_COLUMN_WIDTH = 50;
        protected const int FUNC_COLUMN_WIDTH = 90;
        protected const int SCALE_COLUMN_WIDTH = 35;
        protected const int COLOR_COLUMN_WIDTH = 22;
        protected const int VISIBLE_COLUMN_WIDTH = 22;
        protected const int BOLD_COLUMN_WIDTH = 22;
        /// <summary>
        /// Equals the sum of the six fixed column widths (50 + 90 + 35 + 22 + 22 + 22 = 241). The
        /// Name column gets whatever width is left.
        /// </summary>
        protected const int FIXED_COLUMNS_WIDTH = 241;//TYPE_COLUMN_WIDTH + FUNC_COLUMN_WIDTH + SCALE_COLUMN_WIDTH + COLOR_COLUMN_WIDTH + VISIBLE_COLUMN_WIDTH + BOLD_COLUMN_WIDTH;
        /// <summary>
        /// Minimum legend height in pixels. In full-height views, SetViewSize and
        /// WasDundasChartClicked use the larger of this and 30% of the view height.
        /// </summary>
        private const int LEGEND_HEIGHT = 140;

        #region Properties

        /// <summary>
        /// Gets the web part associated with this process.
        /// </summary>
        public Trend.WebParts.LineWebPart WebPartObject
        {
            // Loads the web part from the host Default page on first access and caches it in
            // _wpObj for the rest of the request.
            get
            {
                if (_wpObj == null)
                {
                    _wpObj = (this.Page as Default).LoadWebPart(this.ID) as Trend.WebParts.LineWebPart;
                }

                // A loaded web part may come without a definition. The report's stored definition
                // for this control ID is attached here so later code can read Definition.
                if (_wpObj.Definition == null)
                {
                    //It's just initialize
                    _wpObj.Definition = ReportObject.GetReportWebPart(this.ID);
                }

                return _wpObj;
            }
        }
        private Trend.WebParts.LineWebPart _wpObj;

        private int? _viewWidth = null;
        private int? ViewWidth
        {
            get
            {
                // Computed once and cached. Full-width or full-screen views use the report's full
                // width minus 20; other views use the normal width. A stored width of 5 or less
                // falls back to 790 or 395 pixels respectively, so a full width of 0 gives 790.
                if (!_viewWidth.HasValue)
                {
                    int viewWidth;
                     
                    if (WebPartObject.IsFullWidth || WebPartObject.IsFullScreen)
                    {
                        viewWidth = ReportObject.ViewFullWidth - 20;

                        if (viewWidth <= 5)
                        {
                            viewWidth = 790;
                        }
                    }
                    else
                    {
                        viewWidth = ReportObject.ViewNormalWidth;
                        if (viewWidth <= 5)
                        {
                            viewWidth = 395;
                        }
                    }

                    _viewWidth = viewWidth;
                }

                return _viewWidth;
            }
        }

        private int? _viewHeight = null;
        private int? ViewHeight
        {
            get
            {
                // Same caching scheme as ViewWidth. Full-screen or full-height views use the
                // report's full height, others the normal height, with fallbacks of 400 and 200
                // pixels when the stored value is 5 or less.
                if (_viewHeight == null)
                {
                    int viewHeight;

                    if (WebPartObject.IsFullScreen || WebPartObject.IsFullHeigth)
                    {
                        viewHeight = ReportObject.ViewFullHeight;

                        if (viewHeight <= 5)
                        {
                            viewHeight = 400;
                        }
                    }
                    else
                    {
                        viewHeight = ReportObject.ViewNormalHeight;
                        if (viewHeight <= 5)
                        {
                            viewHeight = 200;
                        }
                    }
                    _viewHeight = viewHeight;
                }

                return _viewHeight;
            }
        }
        private bool? _isWebPartInActiveTab = null;

        private bool? IsWebPartInActiveTab
        {
            get
            {
                // Cached per request. The result is true only when the tab holding this web part's
                // definition has the same index as the page's active tab; Page_Load and
                // OnPreRender skip all chart and legend work otherwise.
                if (!_isWebPartInActiveTab.HasValue)
                {
                    _isWebPartInActiveTab = false;

                    Tab tab = ReportObject.GetTabByWebPartID(WebPartObject.Definition.ID);
                    if (((Default)this.Page).ActiveTabIndex == tab.Index)
                    {
                        _isWebPartInActiveTab = true;
                    }
                }
                return _isWebPartInActiveTab;
            }
        }

        #endregion Properties

        #region Page Events and Overrides

        /// <summary>
        /// Runs before the postback event handlers, so the legend rebuilt here supplies the
        /// checkboxes, colour boxes and scale links that those handlers fire from. The selected row
        /// is restored first so SetLegendRows can style it.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Int32.TryParse(hidSelectedIndex.Value, out _selectedIndex);

            _axisLabelStyleFont = new Font("Arial", 7);

            // only handle event if this is the active tab.
            if (IsWebPartInActiveTab == true)
            {
                _webPartDefinitionChanged = false; //reset the flag
                refreshID = string.Format("{0}_{1}_{2}", 
                    ((Default)this.Page).PageWebPartManager.ClientID,
                    WebPartObject.ID, 
                        this.ID); //string to refresh the  active client window

                SetLegend();
            }

            // Set on every load, whether or not the tab is active. It passes the web part ID and
            // this control's ID to the client click handler. WasDundasChartClicked later reads the
            // click position from hidDundasClicked_XY as 'x:y'.
            Chart1.Attributes["onclick"] = string.Format("SetActiveWebPartID('{1}');onDundasChartClickEvent('{0}','{1}');", WebPartObject.ID, this.ID);

        }

        /// <summary>
        /// Releases the axis font created in Page_Load. Both axes of the rendered chart referenced
        /// it.
        /// </summary>
        protected void Page_Unload(object sender, EventArgs e)
        {
            //Organize Memory in order to prevent Memory Leaks
            _axisLabelStyleFont.Dispose();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e); // let event handlers catch their events

            // only handle event if this is the active tab.
            if (IsWebPartInActiveTab == true)
            {
                // Order matters. Appearance is set first, then the series are rebuilt, which may
                // add definitions and set _webPartDefinitionChanged. A chart click may then change
                // the selection and rebuild the series again, and only after that is the legend
                // rebuilt and saved.
                SetChartAppearance();
                AddAllSeriesToChart();
                HandleDundasChartClicked();

                // The legend built in Page_Load reflects the definition before these changes, so
                // it is rebuilt before saving.
                if (_webPartDefinitionChanged)
                {
                    // need to update series selected
                    SetLegend();
                    SaveTab();
                }
                
                // SetLegendStatus indexes directly into legend rows and colour cells, so it only
                // runs when at least one series was plotted.
                if (Chart1.Series.Count > 0)
                {
                    SetLegendStatus();
                }

                if (WebPartObject.Definition != null)
                {
                    Legend.Visible = WebPartObject.LegendEnabled;
                }
                SetLegendHeaderStyle();
                SetViewSize();
                // Sent to the browser so changeMsrVisibility can compare against
                // MAX_VISIBLE_LINES.
                hidVisibleMsrCount.Value = _visibleLinesCount.ToString();
            }

        }
        #endregion

        #region control events
        protected void wpRefresh_Click(object sender, EventArgs e)
        {
            // Only refreshes the chart's update panel; the chart itself is rebuilt in OnPreRender.
            panelChart1.Update();
        }
        #endregion

        /// <summary>
        /// Applies fixed colours, gradients, grid and scroll-bar styling and translated axis titles
        /// to the chart area named Default. It is called on every active-tab pre-render before any
        /// series are added.
        /// </summary>
        private void SetChartAppearance()
        {
            _logger.Entry("SetChartAppearance");

            Chart1.BackColor = Color.White;
            Chart1.BorderLineColor = Color.FromArgb(173, 173, 173);
            Chart1.BackGradientEndColor = System.Drawing.Color.Gainsboro;

            Chart1.BorderLineColor = System.Drawing.Color.LightGray;
            Chart1.BorderSkin.PageColor = System.Drawing.Color.AliceBlue;

            Dundas.Charting.WebControl.ChartArea area = Chart1.ChartAreas["Default"];
            area.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            area.BackGradientEndColor = System.Drawing.Color.White;
            area.BackGradientType = GradientType.TopBottom;
            area.ShadowOffset = 10;

            // X labels may grow or shrink, be offset, or be rotated in 30-degree steps to fit, but
            // they start unrotated.
            area.AxisX.LabelsAutoFitStyle = LabelsAutoFitStyle.IncreaseFont | LabelsAutoFitStyle.DecreaseFont | LabelsAutoFitStyle.OffsetLabels | LabelsAutoFitStyle.LabelsAngleStep30; 
            area.AxisX.LabelStyle.FontAngle = 0;

            // Make the line grid color gray
            area.AxisX.MajorGrid.LineColor = System.Drawing.Color.Silver;

            // Axis line and tick styling
            area.AxisX.ScrollBar.BackColor = System.Drawing.Color.White;
            area.AxisX.ScrollBar.ButtonColor = System.Drawing.Color.Silver;
            area.AxisX.ScrollBar.Buttons = ScrollBarButtonStyle.SmallScroll;
            area.AxisX.ScrollBar.LineColor = System.Drawing.Color.Maroon;

            // The X axis range is not forced to include zero.
            area.AxisX.StartFromZero = false;

            // Axis title styling
            area.AxisX.Title = Translate("RunDate");

            area.AxisX.Margin = true;

            // the font is kept as a member property due to GDI leaks (see Microsoft KB313225),
            area.AxisX.LabelStyle.Font = _axisLabelStyleFont;

            area.AxisX.LabelsAutoFitMaxFontSize = 5;

            area.AxisY.MajorGrid.LineColor = System.Drawing.Color.Silver;

            // Axis line and tick styling
            area.AxisY.ScrollBar.BackColor = System.Drawing.Color.White;
            area.AxisY.ScrollBar.ButtonColor = System.Drawing.Color.Silver;
            area.AxisY.ScrollBar.Buttons = ScrollBarButtonStyle.SmallScroll;
            area.AxisY.ScrollBar.LineColor = System.Drawing.Color.Maroon;

            // Axis title styling
            area.AxisY.Title = Translate("Units");

            area.AxisY.LabelStyle.Font = _axisLabelStyleFont;

            area.Area3DStyle.Enable3D = false;

            _logger.Exit("SetChartAppearance");
        }

        /// <summary>
        /// Adds a named line series with circle markers and sizes it by state. A selected line gets
        /// width 7, marker 11 and a black shadow; a bold line gets width 5 and marker 9; any other
        /// line gets width 1 and marker 5. Selection wins over bold. The name must match the
        /// pattern WasDundasChartClicked rebuilds to map a hit back to a legend row.
        /// </summary>
        private Series AddLineSeries(string seriesName, Color color, bool isBold, bool isSelected)
        {
            _logger.Entry("AddLineSeries");
            Chart1.Series.Add(seriesName);

            Series series = Chart1.Series[seriesName];
            // Parsing the text 'Line' case-insensitively yields SeriesChartType.Line.
            series.Type = (SeriesChartType)Enum.Parse(typeof(SeriesChartType), "Line", true);
            series.MarkerStyle = MarkerStyle.Circle;
            series.ShowLabelAsValue = false;

            if (isSelected)
            {
                series.BorderWidth = 7;
                series.MarkerSize = 11;
                series.ShadowColor = System.Drawing.Color.Black;
                series.ShadowOffset = 2;
            }
            else if (isBold)
            {
                series.BorderWidth = 5;
                series.MarkerSize = 9;
            }
            else
            {
                series.BorderWidth = 1;
                series.MarkerSize = 5;
            }

            series.Color = color;
            series.BorderColor = color;

            _logger.Exit("AddLineSeries");

            return series;
        }

        /// <summary>
        /// Rebuilds every series from the web part definition and the published runs. Along the way
        /// it creates missing measurement and value definitions with random colours and
        /// group-default auto scaling, and recomputes automatic scales. Any such change flags
        /// _webPartDefinitionChanged so OnPreRender persists it.
        /// </summary>
        private void AddAllSeriesToChart()
        {
            _logger.Entry("AddAllSeriesToChart");

            Chart1.Series.Clear();

            // Counted before new definitions are created, so the DEFAULT_VISIBLE_LINES cap below
            // covers the lines already visible plus the new ones.
            _visibleLinesCount = GetVisibleMsrCount();

        
            // With no definition, no groups or no run data, the chart stays empty, which also
            // makes OnPreRender skip SetLegendStatus.
            if ((WebPartObject.Definition == null) ||
                (WebPartObject.Definition.MeasurementGroups.Count == 0) ||
                ReportObject.GetRunsDataDictionary().Count == 0)
            {
                return;
            }

            // One generator per rebuild supplies the random colour of every new value definition.
            Random rand = new Random();
            bool isSelected = false;
            string selGroupType = "";
            MeasurementKey selKey = null;
            MsrValueType selValType = MsrValueType.Avg;
            // Resolves the selected legend row into a group type, measurement key and value type
            // so the matching series can be found. An index of 0, or one beyond the last row,
            // leaves isSelected false.
            if (_selectedIndex != -1)
            {
                isSelected = GetSelectedLinePropsByIndex(_selectedIndex, ref selGroupType, ref selKey, ref selValType);
            }

            IDictionary<string, GroupSettings> groupSettingsDictionary = null;

            {
                IDictionary<int, PublishedRun> runDictionary = ReportObject.GetRunsDataDictionary();

                foreach (var group in WebPartObject.Definition.MeasurementGroups)
                {
                    // Gives the group's measurements for the runs, each paired with a value
                    // dictionary that is looked up below with keys of the form
                    // 'valueType|trendRunId', for example 'Avg|17'.
                    var groupMsrs = LineViewManagement.GetGroupMsrsValuesForRuns(group, runDictionary);

                    foreach (var groupMsr in groupMsrs)
                    {
                        MeasurementKey msrKey = groupMsr.Key;

                        MeasurementDefinition msr;
                        if (group.Contains(msrKey))
                        {
                            msr = group[msrKey];
                        }
                        else // if not defined than create new definition
                        {
                            // A measurement found in the runs but not yet in the group gets a
                            // fresh definition, which marks the web part definition as changed.
                            msr = new MeasurementDefinition(msrKey);
                            group[msrKey] = msr;
                            _webPartDefinitionChanged = true;
                        }

                        foreach (MsrValueType valType in group.MsrValueTypes)
                        {
                            MeasurementValueDefinition measValue;

                            if (msr.MsrValuesDefinitions.ContainsKey(valType))
                            {
                                measValue = msr.MsrValuesDefinitions[valType];
                            }
                            else
                            {
                                // New value definitions stay visible until the running count
                                // reaches DEFAULT_VISIBLE_LINES. With 48 already visible, the next
                                // two new ones become visible (count 49, then 50), and any after
                                // that start hidden.
                                measValue = new MeasurementValueDefinition(valType);

                                // set the initial color of the line
                                // once we set more than the limit of visible - we no loger make new msrs visible
                                if (_visibleLinesCount >= DEFAULT_VISIBLE_LINES)
                                {
                                    measValue.IsVisible = false;
                                }
                                else
                                {
                                    _visibleLinesCount++;
                                }

                                measValue.RGBColor = Color.FromArgb(rand.Next(256), rand.Next(256), rand.Next(256));

                                //  get the autoscale setting from the group defaults.
                                if (groupSettingsDictionary == null)
                                {
                                    // Group defaults are loaded only on the first new value
                                    // definition and reused for the rest of the rebuild. A group
                                    // type with no entry leaves AutoScale at the new definition's
                                    // own default.
                                    groupSettingsDictionary = MeasurementsManager.GetAllGroupsForAllCategoriesDictionary();
                                }

                                if (groupSettingsDictionary.TryGetValue(group.GroupType, out GroupSettings gs))
                                {
                                    measValue.AutoScale = gs.AutoScale;
                                }

                                msr.MsrValuesDefinitions.Add(valType, measValue);
                                _webPartDefinitionChanged = true;
                            }

                            // highlight the selected line
                            bool highlitesSelected = false;
                            // Only the first series matching the selected group, key and value
                            // type is highlighted; clearing isSelected stops any later match.
                            if (isSelected && group.GroupType.Equals(selGroupType)
                                && msrKey.Equals(selKey)
                                && valType.Equals(selValType))
                            {
                                highlitesSelected = true;
                                isSelected = false;
                            }

                            // A highlighted line is drawn even when it is hidden. The filter that
                            // follows keeps every measurement in Both mode. In AggregatedOnly mode
                            // it keeps only the one named 'Aggregated_' plus the group type (for
                            // group type X, 'Aggregated_X'); in SeperateOnly mode it keeps all the
                            // others.
                            if (measValue.IsVisible || highlitesSelected) // only enter visible values
                            {
                                // user may choose to display measurements together,  or separetly as wells as the aggregated
                                if ((group.AggregationMode == AggregationDisplayMode.Both) ||
                                    ((group.AggregationMode == AggregationDisplayMode.AggregatedOnly) &&
                                    (msr.MeasurementName.Equals("Aggregated_" + group.GroupType))) ||
                                    ((group.AggregationMode == AggregationDisplayMode.SeperateOnly) &&
                                    (!msr.MeasurementName.Equals("Aggregated_" + group.GroupType))))
                                {

                                    // Series names join measurement name, value type and
                                    // measurement type with underscores, for example 'Temp_Avg_X'.
                                    // WasDundasChartClicked rebuilds the same string to identify a
                                    // hit.
                                    string seriesName = string.Format("{0}_{1}_{2}", msrKey.MeasurementName, valType, msrKey.MeasurementType);
                                    Series Series1 = AddLineSeries(seriesName, measValue.RGBColor, measValue.IsBold, highlitesSelected);

                                    string dicKey;
                                    double curValue;
                                    double desiredMax = 100;
                                    double max = 0.0;
                                    // Auto scale uses the largest non-NaN value over all runs.
                                    // Because max starts at 0, a series with only negative or
                                    // missing values keeps max at 0 and its scale untouched.
                                    if (measValue.AutoScale)
                                    {
                                        foreach (PublishedRun run in ReportObject.RunsData)
                                        {
                                            dicKey = string.Format("{0}|{1}", valType, run.TrendRunID);
                                            if (groupMsr.Value.TryGetValue(dicKey, out curValue)
                                                && !double.IsNaN(curValue))
                                            {
                                                max = Math.Max(max, curValue);
                                            }
                                        }

                                        if (max > 0)
                                        {
                                            double prevScale = measValue.Scale;

                                            // Picks the power of ten that brings the peak above 10
                                            // and up to 100. A peak of 2500 gives 100/2500 = 0.04,
                                            // log10 about -1.4, floor -2, scale 0.01 and a plotted
                                            // peak of 25. A peak of 3 gives scale 10 and a plotted
                                            // peak of 30.
                                            measValue.Scale = Math.Pow(10, Math.Floor(Math.Log10(desiredMax / max)));
                                            if (measValue.Scale != prevScale)
                                            {
                                                _webPartDefinitionChanged = true;
                                            }
                                        }
                                    }

                                    // One point per published run, in ReportObject.RunsData order,
                                    // so every series shares the same X categories.
                                    foreach (PublishedRun run in ReportObject.RunsData)
                                    {
                                        dicKey = string.Format("{0}|{1}", valType, run.TrendRunID);
                                        string pointKey;
                                        // The X label is the run date and run ID, with the
                                        // translated Base marker added for the baseline run.
                                        if (run.TrendRunID == ReportObject.BaselineId)
                                        {
                                            pointKey = string.Format("{0} ({1} {2})", run.RunDate.ToShortDateString(), run.RunID, Translate("Base"));
                                        }
                                        else
                                        {
                                            pointKey = string.Format("{0} ({1})", run.RunDate.ToShortDateString(), run.RunID);
                                        }

                                        int index = -1;
                                        // Values are plotted multiplied by the scale. A missing or
                                        // NaN value is added with DBNull.Value as its Y value, so
                                        // that run's X category still appears.
                                        if (groupMsr.Value.TryGetValue(dicKey, out curValue)
                                            && !double.IsNaN(curValue))
                                        {
                                            index = Series1.Points.AddXY(pointKey, curValue * measValue.Scale);
                                        }
                                        else
                                        {
                                            index = Series1.Points.AddXY(pointKey, DBNull.Value); 
                                        }

                                        if (index != -1)
                                        {
                                            // The tooltip shows the raw, unscaled value rather
                                            // than the plotted one.
                                            Series1.Points[index].ToolTip = string.Format(Translate("RunIDValueMeasurementName"), run.RunID, curValue, msrKey.MeasurementName);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            _logger.Exit("AddAllSeriesToChart");
        }

        /// <summary>
        /// Counts only value definitions that already exist and are visible, for measurements
        /// already present in their group. Value types listed on the group without a definition are
        /// not counted, and the aggregation filter is not applied.
        /// </summary>
        private int GetVisibleMsrCount()
        {
            int visibleCount = 0;

            IDictionary<int, PublishedRun> runDictionary = ReportObject.GetRunsDataDictionary();

            foreach (var group in WebPartObject.Definition.MeasurementGroups)
            {
                var groupMsrs = LineViewManagement.GetGroupMsrsValuesForRuns(group, runDictionary);

                foreach (var groupMsr in groupMsrs)
                {
                    MeasurementKey msrKey = groupMsr.Key;

                    if (group.Contains(msrKey))
                    {
                        MeasurementDefinition msr = group[msrKey];

                        foreach (MsrValueType valType in group.MsrValueTypes)
                        {
                            if (msr.MsrValuesDefinitions.ContainsKey(valType) && msr.MsrValuesDefinitions[valType].IsVisible)
                            {
                                visibleCount++;
                            }
                        }
                    }
                }
            }

            return visibleCount;
        }

        /// <summary>
        /// Rebuilds the legend table from scratch: header, one row per shown value definition, the
        /// no-data check, then padding rows. SetMessageSelectMsr must run before SetEmptyRows
        /// because it treats a table holding only the header as having no measurements.
        /// </summary>
        private void SetLegend()
        {
            Legend.Rows.Clear();

            if (WebPartObject.Definition != null)
            {
                SetLegendHeader();
                SetLegendRows();
                SetMessageSelectMsr();
                SetEmptyRows();
            }
        }

        private void SetEmptyRows()
        {
            // if it's less than NUM_OF_ROWS set empty rows       
            for (int i = Legend.Rows.Count - 1; i < NUM_OF_ROWS; i++)
            {
                // Pads the table so the header plus at least NUM_OF_ROWS rows exist. With only the
                // header (count 1) the loop runs for i = 0..3 and adds four rows; with three data
                // rows (count 4) it adds one; with four or more it adds none.
                TableRow row = new TableRow();
                row.Height = Unit.Pixel(20);
                // Continues the alternation SetLegendRows uses, where a row's style depends on the
                // table's row count when that row is added.
                if (i % 2 == 1)
                {
                    row.CssClass = "ListAlternatingRowStyle";
                }
                else
                {
                    row.CssClass = "ListRowStyle";
                }

                // Seven empty cells, matching the seven header columns.
                for (int k = 0; k < 7; k++)
                {
                    TableCell cell = new TableCell();
                    row.Cells.Add(cell);                    
                }
                Legend.Rows.Add(row);
            }
        }

        /// <summary>
        /// Maps a 1-based legend row number back to its value definition for the checkbox and
        /// colour handlers. It skips measurements without run data and applies the aggregation
        /// filter as SetLegendRows does, but it steps through each measurement's own value
        /// definitions rather than the group's value type list. It returns null when the index is
        /// past the last counted entry.
        /// </summary>
        private MeasurementValueDefinition GetMeasurementValueDefinitionByIndex(int index)
        {
            int currIndex = 1;
            foreach (var msr in WebPartObject.Definition.Measurements)
            {
                // take only measurements that are in the published runs, as the legend does
                if (!ReportObject.HasRunsDataForMeasurement(msr.Key))
                {
                    continue;
                }

                GroupDefinition group = WebPartObject.Definition[msr.MeasurementType];

                // user may choose to display measurements together,  or separetly as well as the aggregated
                if ((group.AggregationMode == AggregationDisplayMode.Both) ||
                    ((group.AggregationMode == AggregationDisplayMode.AggregatedOnly) &&
                    (msr.MeasurementName.Equals("Aggregated_" + group.GroupType))) ||
                    ((group.AggregationMode == AggregationDisplayMode.SeperateOnly) &&
                    (!msr.MeasurementName.Equals("Aggregated_" + group.GroupType))))
                {
                    foreach (var valType in msr.MsrValuesDefinitions)
                    {
                        if (currIndex == index)
                        {
                            return valType.Value;
                        }
                        else
                        {
                            currIndex++;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Adds one row per value definition that has run data, passes the aggregation filter and
        /// is listed in the group's value types, in that order. Each row gets seven cells: visible
        /// and bold checkboxes, a hidden colour text box, type, function, scale link and name.
        /// Control and cell IDs carry rowIndex, which the change handlers parse back to find the
        /// definition.
        /// </summary>
        private void SetLegendRows()
        {
            // Users without edit rights see disabled checkboxes with this message as the tooltip.
            string notAuthorizedErrorMessage = (this.Page as Default).NotAuthorizedError;
            bool isAuthorized = ReportObject.IsAuthorizedEditReport;
            if (WebPartObject.Definition.Measurements.Count == 0)
            {
                return;
            }

            int rowIndex = LEGEND_BASE_INDEX;

            string controlId;
            foreach (var msr in WebPartObject.Definition.Measurements)
            {
                // take only measurements that are in the published runs
                if (ReportObject.HasRunsDataForMeasurement(msr.Key))
                {
                    GroupDefinition group = WebPartObject.Definition[msr.MeasurementType];

                    // user may choose to display measurements together,  or separetly as well as the aggregated
                    if ((group.AggregationMode == AggregationDisplayMode.Both) ||
                        ((group.AggregationMode == AggregationDisplayMode.AggregatedOnly) &&
                        (msr.MeasurementName.Equals("Aggregated_" + group.GroupType))) ||
                        ((group.AggregationMode == AggregationDisplayMode.SeperateOnly) &&
                        (!msr.MeasurementName.Equals("Aggregated_" + group.GroupType))))
                    {
                        foreach (var valType in group.MsrValueTypes)
                        {
                            if (msr.MsrValuesDefinitions.ContainsKey(valType))
                            {
                                MeasurementValueDefinition measVal = msr.MsrValuesDefinitions[valType];
                                TableRow tr = new TableRow();
                                tr.Height = Unit.Pixel(8);

                                // The selected row overrides alternation. Otherwise a row added
                                // when the table holds an even count, header included, is styled
                                // as alternating, so the first data row is ListRowStyle and the
                                // second is alternating.
                                if (rowIndex == _selectedIndex)
                                {
                                    tr.CssClass = "ListSelectedRowStyle";
                                }
                                else if (Legend.Rows.Count % 2 == 0)
                                {
                                    tr.CssClass = "ListAlternatingRowStyle";
                                }
                                else
                                {
                                    tr.CssClass = "ListRowStyle";
                                }

                                TableCell cell = new TableCell();
                                controlId = string.Format("{0}_V", rowIndex);
                                cell.ID = controlId;

                                CheckBox cb = new CheckBox();
                                // The handler is wired on every rebuild. The checkbox does not
                                // post back by itself, so its change is raised on the next
                                // postback.
                                cb.CheckedChanged += new EventHandler(cbIsVisable_CheckedChanged);
                                cb.Checked = measVal.IsVisible;

                                if (!isAuthorized)
                                {
                                    cb.Enabled = false;
                                    cb.ToolTip = notAuthorizedErrorMessage;

                                }

                                // Returning the client function's result lets changeMsrVisibility
                                // cancel the click, using the visible-count field and
                                // MAX_VISIBLE_LINES as its inputs. The checkbox ID ends in the row
                                // index, for example 'IsVisable_3', which
                                // cbIsVisable_CheckedChanged reads back.
                                cb.AutoPostBack = false;
                                // limit curve count on Trend report 
                                // Start
                                cb.Attributes["onclick"] = string.Format("return changeMsrVisibility('{0}','{1}',this,{2});", this.ID, hidVisibleMsrCount.ClientID, MAX_VISIBLE_LINES);

                                // End
                                cb.ID = string.Format("IsVisable_{0}", rowIndex);
                                cell.Controls.Add(cb); // visible
                                tr.Cells.Add(cell);

                                cell = new TableCell();
                                controlId = string.Format("{0}_B", rowIndex);
                                cell.ID = controlId;

                                CheckBox cb1 = new CheckBox();
                                cb1.Checked = measVal.IsBold;
                                if (!isAuthorized)
                                {
                                    cb1.Enabled = false;
                                    cb1.ToolTip = notAuthorizedErrorMessage;
                                }

                                cb1.AutoPostBack = false;
                                // The bold checkbox instead marks this web part active and asks
                                // the client to refresh it.
                                cb1.Attributes["onclick"] = string.Format("SetActiveWebPartID('{0}');setHandlerRefreshActiveWebPart();", this.ID);
                                cb1.ID = string.Format("IsBold_{0}", rowIndex);
                                cb1.CheckedChanged += new EventHandler(cbIsBold_CheckedChanged);
                                cell.Controls.Add(cb1); // bold  
                                tr.Cells.Add(cell);

                                // the color viewer
                                cell = new TableCell();
                                controlId = string.Format("{0}_C", rowIndex);
                                cell.ID = controlId;
                                // Hidden text box that receives a hex colour from the colour
                                // picker opened by the swatch that SetLegendStatus adds to this
                                // cell. Its ID ends in the row index for tb_TextChanged.
                                TextBox textBox = new TextBox();
                                textBox.TextChanged += new EventHandler(tb_TextChanged);
                                textBox.AutoPostBack = true; // this is OCUPIED, and MUST remain as AutoPostback !!!
                                textBox.ID = string.Format("{0}_color_{1}", this.WebPartID, rowIndex);
                                textBox.Style.Add("display", "none");
                                cell.Controls.Add(textBox); // visible                        
                                tr.Cells.Add(cell);

                                // the Meas Type
                                cell = new TableCell();
                                controlId = string.Format("{0}_Type", rowIndex);
                                cell.ID = controlId;
                                cell.Text = string.Format("{0}", msr.MeasurementType);
                                // The full group name from the group settings appears as a tooltip
                                // over the short type.
                                cell.ToolTip = ViewManagement.GetGroupSettings(msr.MeasurementType).FullName;
                                tr.Cells.Add(cell);

                                // the Meas Function
                                cell = new TableCell();
                                controlId = string.Format("{0}_Function", rowIndex);
                                cell.ID = controlId;
                                // Pads the value type name to seven characters with non-breaking
                                // spaces, so 'Avg' becomes 'Avg' followed by four &nbsp; entities.
                                cell.Text = string.Format("{0}", measVal.MsrValueType).PadRight(7, '~').Replace("~", "&nbsp;");
                                tr.Cells.Add(cell);


                                // the Meas Scale
                                cell = new TableCell();
                                controlId = string.Format("{0}_Scale", rowIndex);
                                cell.ID = controlId;
                                LinkButton sb = new LinkButton();
                                string scale;
                                // Very large or small scales use one-digit exponent notation, with
                                // the three-digit exponent trimmed. For example, 10000 formats as
                                // '1E+004' and becomes '1E+04', and 0.0001 becomes '1E-04'. Other
                                // scales print as plain numbers such as 0.01.
                                if ((measVal.Scale > 1000) || (measVal.Scale < 0.001))
                                {
                                    scale = string.Format("{0:E0}", measVal.Scale).Replace("00", "0");
                                }
                                else
                                {
                                    scale = Convert.ToString(measVal.Scale);
                                }
                                
                                sb.Text = scale;
                                // The scale picker gets the zero-based row (rowIndex - 1), which
                                // btnScaleChange_Click matches against a counter starting at 0. It
                                // also gets either 'A' for automatic scaling or the current scale
                                // text.
                                if (measVal.AutoScale)
                                {
                                    sb.OnClientClick = string.Format("showScalePicker(\"{0}\",\"{1}\",{2},\"A\");return false", 
                                                            this.WebPartObject.ID, this.WebPartObject.Definition.ID, rowIndex - 1);
                                }
                                else
                                {
                                    sb.OnClientClick = string.Format("showScalePicker(\"{0}\",\"{1}\",{2},\"{3}\");return false", 
                                                            this.WebPartObject.ID, this.WebPartObject.Definition.ID, rowIndex - 1, scale);
                                }
                                cell.Controls.Add(sb); // visible
                                tr.Cells.Add(cell);


                                // the Meas Name
                                cell = new TableCell();
                                controlId = string.Format("{0}_Name", rowIndex);
                                if (rowIndex == 0)
                                {
                                    cell.ID = controlId;
                                }
                                int viewWidth;
                                if (WebPartObject.IsFullWidth || WebPartObject.IsFullScreen)
                                {
                                    viewWidth = ReportObject.ViewFullWidth;
                                }
                                else
                                {
                                    viewWidth = ReportObject.ViewNormalWidth;
                                }
                                // Value passed to TrimNameValue, derived from the width left after
                                // the fixed columns: a 790-pixel view gives (790 - 241) / 7 = 78.
                                // Unlike ViewWidth, this reads the report widths directly, without
                                // the minus 20 or the fallbacks.
                                int size = (viewWidth - FIXED_COLUMNS_WIDTH) / 7; 
                                cell.Width = Unit.Pixel(viewWidth);
                                string value = string.Format("{0}", msr.MeasurementName);
                                cell.Text = TrimNameValue(value, size, msr.MeasurementType);
                                cell.ToolTip = value;

                                //Add legend click event
                                cell.Attributes["onclick"] = string.Format("SetActiveWebPartID('{1}');onLegendSelectLine('{0}','{1}',{2});", WebPartObject.ID, this.ID, rowIndex);
                                tr.Cells.Add(cell);


                                Legend.Rows.Add(tr);

                                rowIndex++;
                            }
                        }
                    }
                }
            }

            // ADD Scroller for Legend
            string legendDiv_overflow = LegendDiv.Style["overflow-y"];
            // rowIndex now equals the data row count plus one, so the scroll bar is added once
            // there are at least NUM_OF_ROWS data rows (four rows give rowIndex 5). The legend
            // panel is refreshed only when the style actually changes.
            if ((rowIndex > NUM_OF_ROWS) && (legendDiv_overflow != "scroll"))
            {
                LegendDiv.Style.Add("overflow-y", "scroll");
                LegendDiv.DataBind();
                //need to update the UpdatePanel that contains the Div
                panelLegend.Update();
            }
        }
        /// <summary>
        /// Restores the legend header's CSS class and top offset after a postback. A refreshing
        /// postback resets it to the static header at top 0; otherwise the hidden value
        /// 'cssClass|top' is split and applied. It runs in OnPreRender after any legend rebuild, so
        /// the freshly created header row receives the style.
        /// </summary>
        private void SetLegendHeaderStyle()
        {
            TableRow getLegend = Legend.FindControl("legendHeader") as TableRow;
            if (getLegend != null)
            {
                if (((Default)Page).IsRefreshingPostBack)
                {
                    getLegend.CssClass = "ListTopHeaderStyleStatic";
                    getLegend.Style.Add("top", "0");
                }
                else if (!string.IsNullOrEmpty(hidLegendHeaderStyle.Value))
                {
                    string[] hidValue = hidLegendHeaderStyle.Value.Split('|');
                    getLegend.CssClass = hidValue[0];
                    getLegend.Style.Add("top", hidValue[1]);
                }
            }
        }
     

        /// <summary>
        /// Builds the header row with seven columns whose fixed widths add up to
        /// FIXED_COLUMNS_WIDTH; the Name column has no width. SetLegendHeaderStyle finds this row
        /// by its ID.
        /// </summary>
        private void SetLegendHeader()
        {
            TableRow headerRow = new TableRow();
            headerRow.ID = "legendHeader";

            TableCell cell = new TableCell();
            cell.Controls.Add(new LiteralControl(string.Format("<span>V</span>")));
            cell.Width = VISIBLE_COLUMN_WIDTH;
            headerRow.Cells.Add(cell);

            cell = new TableCell();
            cell.Controls.Add(new LiteralControl(string.Format("<span>B</span>")));
            cell.Width = BOLD_COLUMN_WIDTH;
            headerRow.Cells.Add(cell);

            cell = new TableCell();
            cell.Width = COLOR_COLUMN_WIDTH;
            cell.Controls.Add(new LiteralControl(string.Format("<span>C</span>")));
            headerRow.Cells.Add(cell);

            cell = new TableCell();
            cell.Controls.Add(new LiteralControl(string.Format("<span>{0}</span>", GetLocalResourceObject("Type"))));
            cell.Width = TYPE_COLUMN_WIDTH;
            headerRow.Cells.Add(cell);

            cell = new TableCell();
            cell.Controls.Add(new LiteralControl(string.Format("<span>{0}</span>", GetLocalResourceObject("Function"))));
            cell.Width = FUNC_COLUMN_WIDTH;
            headerRow.Cells.Add(cell);

            cell = new TableCell();
            cell.Controls.Add(new LiteralControl(string.Format("<span>{0}</span>", GetLocalResourceObject("Scale"))));
            cell.Width = SCALE_COLUMN_WIDTH;
            headerRow.Cells.Add(cell);

            cell = new TableCell();
            cell.Controls.Add(new LiteralControl(string.Format("<span>{0}</span>", GetLocalResourceObject("Name"))));
            headerRow.Cells.Add(cell);


            Legend.Rows.Add(headerRow);
        }

        #region Control Events

        /// <summary>
        /// Toggles the legend on the web part and refreshes both panels. The change takes effect in
        /// OnPreRender through SetLegendStatus and SetViewSize.
        /// </summary>
        protected void imgLegendArrow_Click(object sender, ImageClickEventArgs e)
        {
            WebPartObject.LegendEnabled = !WebPartObject.LegendEnabled;
            panelRefresh.Update();
            panelChart1.Update();
        }

        /// <summary>
        /// Flips the stored visibility rather than copying checkBox.Checked, relying on the event
        /// firing only when the posted state differs from the last rendered one. The row index is
        /// the number after the last underscore of the ID, so 'IsVisable_3' gives 3. Any exception,
        /// such as one from a malformed ID, is logged and swallowed.
        /// </summary>
        protected void cbIsVisable_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                _logger.Entry("cbIsVisable_CheckedChanged");

                if (!ReportObject.IsAuthorizedEditReport)
                {
                    return;
                }

                if (sender is CheckBox checkBox)
                {
                    int index = Convert.ToInt32(checkBox.ID.Substring(checkBox.ID.LastIndexOf('_') + 1));
                    _logger.Debug(string.Format("CheckBox ID is {0}", index));

                    MeasurementValueDefinition measureValue = GetMeasurementValueDefinitionByIndex(index);

                    if (measureValue != null)
                    {
                        measureValue.IsVisible = !measureValue.IsVisible;
                        // Saves directly instead of setting _webPartDefinitionChanged, so this
                        // change alone does not trigger the legend rebuild in OnPreRender.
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
        /// Same pattern as the visibility handler, flipping IsBold for the row named by the
        /// 'IsBold_{n}' suffix.
        /// </summary>
        protected void cbIsBold_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                _logger.Entry("cbIsBold_CheckedChanged");

                if (!ReportObject.IsAuthorizedEditReport)
                {
                    return;
                }

                if (sender is CheckBox checkBox)
                {
                    int index = Convert.ToInt32(checkBox.ID.Substring(checkBox.ID.LastIndexOf('_') + 1));
                    _logger.Debug(string.Format("CheckBox ID is {0}", index));

                    MeasurementValueDefinition measureValue = GetMeasurementValueDefinitionByIndex(index);

                    if (measureValue != null)
                    {
                        measureValue.IsBold = !measureValue.IsBold;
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
                _logger.Exit("cbIsBold_CheckedChanged");
            }
        }

        /// <summary>
        /// Applies a colour posted into a legend row's hidden colour text box. The row index is the
        /// suffix of '{WebPartID}_color_{n}'.
        /// </summary>
        protected void tb_TextChanged(object sender, EventArgs e)
        {
            try
            {
                _logger.Entry("Color_TextChanged");
                if (!ReportObject.IsAuthorizedEditReport)
                {
                    return;
                }

                if (sender is TextBox textBox)
                {
                    int index = Convert.ToInt32(textBox.ID.Substring(textBox.ID.LastIndexOf('_') + 1));
                    _logger.Debug(string.Format("TextBox ID is {0}", index));

                    // Parses the hex text after stripping any '#' and forces the alpha byte to FF.
                    // For example, '#FF8000' becomes 0xFF8000, and OR with 0xFF000000 gives
                    // 0xFFFF8000, an opaque orange. Non-hex text throws and is logged by the catch
                    // below.
                    int uintColor = (int)Convert.ToUInt32(textBox.Text.Trim(new char[] { '#' }), 16) | unchecked((int)0xff000000);  // Make full color 

                    MeasurementValueDefinition measureValue = GetMeasurementValueDefinitionByIndex(index);

                    if (measureValue != null)
                    {
                        measureValue.RGBColor = Color.FromArgb(uintColor);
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

        /// <summary>
        /// Applies the scale picker result from hidScaleChange, formatted 'index|scale|applyToAll'
        /// with 'A' as the scale for automatic. For example, '2|0.1|false' sets the third counted
        /// entry (index 2) to a fixed scale of 0.1.
        /// </summary>
        protected void btnScaleChange_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ReportObject.IsAuthorizedEditReport)
                {
                    return;
                }

                string valuesString = hidScaleChange.Value;
                _logger.Debug(valuesString);
                string[] values = valuesString.Split('|');
                int index = Convert.ToInt32(values[0]);
                double newScale = 1;
                // Automatic scaling stores a scale of 1. AddAllSeriesToChart replaces it the next
                // time it plots that line with a positive peak.
                bool auto = values[1] == "A";
                if (!auto)
                {
                    newScale = Convert.ToDouble(values[1]);
                }
                bool applyToAll = Convert.ToBoolean(values[2]);
                bool postback = true;
                // Counts from 0 over the measurements that pass the aggregation filter and their
                // value definitions. Unlike the legend, it does not skip measurements without run
                // data.
                int currIndex = 0;
                foreach (var msr in WebPartObject.Definition.Measurements)
                {
                    GroupDefinition group = WebPartObject.Definition[msr.MeasurementType];

                    // user may choose to display measurements together,  or separetly as well as the aggregated
                    if ((group.AggregationMode == AggregationDisplayMode.Both) ||
                        ((group.AggregationMode == AggregationDisplayMode.AggregatedOnly) &&
                        (msr.MeasurementName.Equals("Aggregated_" + group.GroupType))) ||
                        ((group.AggregationMode == AggregationDisplayMode.SeperateOnly) &&
                        (!msr.MeasurementName.Equals("Aggregated_" + group.GroupType))))
                    {
                        foreach (var valType in msr.MsrValuesDefinitions)
                        {
                            if (applyToAll || currIndex == index)
                            {
                                valType.Value.AutoScale = auto;
                                valType.Value.Scale = newScale;
                                if (!applyToAll)
                                {
                                    // postback doubles as a stop flag: after a single-row change
                                    // both loops end, while with applyToAll every entry is
                                    // updated.
                                    postback = false;
                                    break;
                                }
                            }
                            currIndex++;
                        }
                    }

                    if (!postback)
                    {
                        break;
                    }
                }

                // Saving is deferred to OnPreRender through the changed flag, which also rebuilds
                // the legend with the new scale text.
                _webPartDefinitionChanged = true;
                panelChart1.Update();
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
        }


        /// <summary>
        /// Persists the whole tab that contains this web part and records the current user as the
        /// last modifier. If no tab holds the definition, nothing is saved.
        /// </summary>
        private void SaveTab()
        {
            Tab tab = ReportObject.GetTabByWebPartID(this.WebPartObject.Definition.ID);
            if (tab != null)
            {
                TabsManager.SaveTab(ReportObject.ID, tab);
                ReportObject.UpdateLastModified(((PageBase)Page).CurrentUserName);
            }
        }

        #endregion

        /// <summary>
        /// Starts from the collapsed state (expand icon, Show Legend text, legend row hidden). When
        /// the legend is enabled, it switches to the expanded state and fills each row's colour
        /// cell. It walks the measurements with the same filters and order as SetLegendRows, so
        /// rowIndex, starting at 1 below the header, lines up with the rows built there.
        /// </summary>
        private void SetLegendStatus()
        {
            imgLegendArrow.ImageUrl = "~/Images/expand_legend.gif";
            lblLegendTitle.Text = Translate("ShowLegend");
            LegendRow.Style.Add("display", "none");
            if (WebPartObject.LegendEnabled)
            {
                bool isAuthorized = ReportObject.IsAuthorizedEditReport;
                string notAuthorizedErrorMessage = (this.Page as Default).NotAuthorizedError;

                // Column 2 is the colour cell that holds the hidden text box.
                int colIndex = 2, rowIndex = 1;
                foreach (var msr in WebPartObject.Definition.Measurements)
                {
                    if (ReportObject.HasRunsDataForMeasurement(msr.Key))
                    {
                        GroupDefinition group = WebPartObject.Definition[msr.MeasurementType];

                        // user may choose to display measurements together,  or separetly as well as the aggregated
                        if ((group.AggregationMode == AggregationDisplayMode.Both) ||
                            ((group.AggregationMode == AggregationDisplayMode.AggregatedOnly) &&
                            (msr.MeasurementName.Equals("Aggregated_" + group.GroupType))) ||
                            ((group.AggregationMode == AggregationDisplayMode.SeperateOnly) &&
                            (!msr.MeasurementName.Equals("Aggregated_" + group.GroupType))))
                        {
                            foreach (var valType in group.MsrValueTypes)
                            {
                                if (msr.MsrValuesDefinitions.ContainsKey(valType))
                                {
                                    Color color = msr.MsrValuesDefinitions[valType].RGBColor;
                                    TextBox textBox = Legend.Rows[rowIndex].Cells[colIndex].Controls[0] as TextBox;
                                    LiteralControl spanColorBox = new LiteralControl();
                                    // Without edit rights, the swatch only shows the colour, with
                                    // the error message as its title. Otherwise clicking it marks
                                    // the web part active and opens the colour picker for this
                                    // row's text box with the current colour as '#RRGGBB'; RGB
                                    // 255,128,0 gives '#FF8000'.
                                    if (!isAuthorized)
                                    {
                                        spanColorBox.Text = string.Format("<span style='background:rgb({0},{1},{2})' title='{3}'>&nbsp;&nbsp;&nbsp;</span>",
                                            color.R, color.G, color.B, notAuthorizedErrorMessage);
                                    }
                                    else { spanColorBox.Text = string.Format("<span style='background:rgb({2},{3},{4})' onclick=\"SetActiveWebPartID('{5}');initColorPickerDialog('{1}','#{0}');\">&nbsp;&nbsp;&nbsp;</span>",
                                        ((color.ToArgb() & 0x00ffffff).ToString("X6")), textBox.ClientID, color.R, color.G, color.B, WebPartObject.WebPartID); }
                                    Legend.Rows[rowIndex].Cells[colIndex].Controls.Add(textBox);
                                    Legend.Rows[rowIndex].Cells[colIndex].Controls.Add(spanColorBox);

                                    rowIndex++;
                                }
                            }
                        }
                    }
                }

                imgLegendArrow.ImageUrl = "~/Images/collapse_legend.gif";
                lblLegendTitle.Text = Translate("HideLegend");
                LegendRow.Style.Add("display", "");
            }
        }

        /// <summary>
        /// Sizes the legend and chart from ViewWidth and ViewHeight. The legend height is
        /// Math.Max(LEGEND_HEIGHT, 30% of the view height) when enabled, else 0. In full-screen or
        /// full-height mode the chart gives up that space: a height of 400 gives a 140-pixel legend
        /// (30% is only 120) and a 260-pixel chart, while 600 gives 180 and 420. In normal mode the
        /// chart keeps the full height and the legend div is fixed at 140.
        /// </summary>
        private void SetViewSize()
        {
            LegendTable.Width = ViewWidth.ToString();
            Chart1.Width = Unit.Pixel(ViewWidth.Value);
            LegendDiv.Style.Add("width", string.Format("{0}px", ViewWidth.Value));
            LegendDiv.Attributes.Add("onscroll", "updateLegendHeaderStyle(this)");
            Legend.Style.Add("width", string.Format("{0}px", ViewWidth.Value - 20));

            int chartHeight = ViewHeight.Value;
            int legendHeight = 0;

            if (WebPartObject.LegendEnabled)
            {
                legendHeight = Convert.ToInt32(Math.Max(LEGEND_HEIGHT, chartHeight * 0.3));
            }
            
            if (WebPartObject.IsFullScreen || WebPartObject.IsFullHeigth)
            {
                chartHeight -= legendHeight;
                // The legend panel is refreshed only when the height style actually changes.
                if (LegendDiv.Style["height"] != string.Format("{0}px", legendHeight))
                {
                    LegendDiv.Style.Add("height", string.Format("{0}px", legendHeight));
                    panelLegend.Update();
                }
            }
            else // use predefined legend height
            {
                if (LegendDiv.Style["height"] != string.Format("{0}px", LEGEND_HEIGHT))
                {
                    LegendDiv.Style.Add("height", string.Format("{0}px", LEGEND_HEIGHT));
                    panelLegend.Update();
                }
            }

            Chart1.Height = Unit.Pixel(chartHeight);

            tblChart.Width = ViewWidth.Value.ToString();
            tblChart.Height = chartHeight.ToString();
        }

        /// <summary>
        /// When the legend has only its header row, no measurement is shown. The main table is
        /// hidden and a message fills the view size: a link that opens measurement selection for
        /// editors, or a translated no-data text otherwise. When rows exist, the main table is
        /// shown again, refreshing the panel only if it was not already displayed.
        /// </summary>
        private void SetMessageSelectMsr()
        {
            if (Legend.Rows.Count == 1)
            {
                tblMain.Style.Add("display", "none");
                tblErr.Style.Add("display", "block");
                tblErr.Width = string.Format("{0}px", ViewWidth.Value + 3);
                tblErr.Height = string.Format("{0}px", ViewHeight.Value);

                string onClickCall = string.Format("HideWebPartOptions();SetActiveWebPartID('{0}');SelectMeasurements(); return false;", this.ID);

                if (ReportObject.IsAuthorizedEditReport)
                {
                    lblErr.Text = string.Format("<a href='#' onclick=\"{0}\">{1}</a>", onClickCall, Translate("SelectMeasurements"));
                }
                else
                {
                    lblErr.Text = Translate("NoData");
                }

                mainUpdatePanel.Update();
            }
            else
            {
                if (tblMain.Style["display"] != "block")
                {
                    tblMain.Style.Add("display", "block");
                    tblErr.Style.Add("display", "none");

                    mainUpdatePanel.Update();
                }
            }
        }

        /// <summary>
        /// Resolves a 1-based legend row number to the group type, measurement key and value type,
        /// for highlighting in AddAllSeriesToChart. It walks the definition's measurement groups,
        /// their measurements and each measurement's value definitions, applying the aggregation
        /// filter. Numbers below 1, or past the last entry, return false and leave the ref values
        /// unchanged.
        /// </summary>
        private bool GetSelectedLinePropsByIndex(int index, ref string groupType, ref MeasurementKey msrKey, ref MsrValueType valType)
        {
            int currIndex = LEGEND_BASE_INDEX;
            if (index < LEGEND_BASE_INDEX)
            {
                return false;
            }

            foreach (var group in WebPartObject.Definition.MeasurementGroups)
            {
                foreach (var msr in group)
                {
                    // user may choose to display measurements together,  or separetly as well as the aggregated
                    if ((group.AggregationMode == AggregationDisplayMode.Both) ||
                            ((group.AggregationMode == AggregationDisplayMode.AggregatedOnly) &&
                            (msr.MeasurementName.Equals("Aggregated_" + group.GroupType))) ||
                            ((group.AggregationMode == AggregationDisplayMode.SeperateOnly) &&
                            (!msr.MeasurementName.Equals("Aggregated_" + group.GroupType))))
                    {
                        foreach (var val in msr.MsrValuesDefinitions)
                        {
                            if (currIndex == index)
                            {
                                groupType = group.GroupType;
                                msrKey = msr.Key;
                                valType = val.Key;
                                return true;
                            }

                            currIndex++;
                        }
                    }
                }
            }

            return false;
        }

        #region dundasClick Handaling

        /// <summary>
        /// If a line is clicked sets the values in its respected legend.
        /// </summary>
        private void HandleDundasChartClicked()
        {
            // Runs in OnPreRender after the first series build. A hit on a series selects its row,
            // and a hit elsewhere in the chart area clears the selection to -1. Either way the
            // legend and series are rebuilt, so the highlight and the selected row style follow.
            int clickedIndex;
            if (WasDundasChartClicked(out clickedIndex))
            {
                _selectedIndex = clickedIndex;
                SetLegend();
                AddAllSeriesToChart();

                if (WebPartObject.LegendEnabled && (_selectedIndex != -1))
                    //User click on chart 
                {
                    // Scroll offset for the legend, clamped at 0. Selected row 5 gives 4 * 21 + 23
                    // - 42 = 65, while row 1 gives -19 and becomes 0.
                    int prev = Math.Max(0, ((_selectedIndex - 1) * 21) + 23 - (2 * 21));
                    string script = string.Format("scrollLegend('{0}','{1}',{2});", WebPartObject.ID, this.ID, prev);
                    // A fresh GUID key stops this startup script from colliding with any other
                    // registration.
                    ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), Guid.NewGuid().ToString(), script, true);

                }

            }
            // Clearing the click position stops the same click from being handled on the next
            // postback, and the selection is written back so Page_Load restores it.
            hidDundasClicked_XY.Value = string.Empty;
            hidSelectedIndex.Value = _selectedIndex.ToString();
        }

        /// <summary>
        /// Returns whether the dundas chart was clicked, and if so, gets the clicked index of the series .
        /// </summary>
        /// <param name="clickedIndex">OUT - Returns index of clicked series.</param>
        /// <returns></returns>
        protected bool WasDundasChartClicked(out int clickedIndex)
        {
            _logger.Entry("WasDundasChartClicked");

            clickedIndex = -1;

            try
            {
                // check if a click event was raised for the chart.
                if (string.IsNullOrEmpty(hidDundasClicked_XY.Value))
                {
                    return false;
                }

                

                // The chart is sized the way SetViewSize sizes it, so the hit test uses the same
                // dimensions as the rendered chart that was clicked.
                Chart1.Width = Unit.Pixel(ViewWidth.Value);
                
                if (WebPartObject.LegendEnabled)
                {
                    if (WebPartObject.IsFullScreen || WebPartObject.IsFullHeigth)
                    {
                        Chart1.Height = Unit.Pixel(ViewHeight.Value - Convert.ToInt32(Math.Max(LEGEND_HEIGHT, ViewHeight.Value * 0.3)));
                    }
                    else
                    {
                        Chart1.Height = Unit.Pixel(ViewHeight.Value);
                    }
                }
                else
                {
                    Chart1.Height = Unit.Pixel(ViewHeight.Value);
                }

                // the value is stored as xCoord:yCoord, parse it.
                string[] coords = hidDundasClicked_XY.Value.Split(':');
                // An unparsable part leaves 0 as that coordinate.
                int x; Int32.TryParse(coords[0], out x);
                int y; Int32.TryParse(coords[1], out y);

                _logger.Debug("DundasChart clicked at X:Y=" + x + ":" + y);

                // find the series of the clicked position.
                var hittest = Chart1.HitTest(x, y);
                if (hittest == null)
                {
                    _logger.Debug("Dundas hit test failed");
                    return false;
                }

                // find an area to click on
                var area = hittest.ChartArea;
                if (area == null)
                {
                    _logger.Debug("No chartarea was clicked");
                    return false;
                }

                string selectedArea = area.Name;
                _logger.Debug("DundasChart clicked chartarea=" + selectedArea);

                // find a series to click on, only then handle an event.
                var ser = hittest.Series;
                // A click inside the chart area but off any series still counts as a click, with
                // clickedIndex -1, so the caller clears the selection.
                if (ser == null)
                {
                    _logger.Debug("Click was not on a series");
                    return true;
                }
                _logger.Debug("Clicked series is " + ser.Name);

                // show the selected item.
                int index = LEGEND_BASE_INDEX;
                // Numbers the series from 1, as the legend does, by rebuilding each series name
                // and comparing it with the hit one. This walk does not skip measurements without
                // run data.
                foreach (var msr in WebPartObject.Definition.Measurements)
                {
                    GroupDefinition group = WebPartObject.Definition[msr.MeasurementType];

                    // user may choose to display measurements together,  or separetly as well as the aggregated
                    if ((group.AggregationMode == AggregationDisplayMode.Both) ||
                        ((group.AggregationMode == AggregationDisplayMode.AggregatedOnly) &&
                        (msr.MeasurementName.Equals("Aggregated_" + group.GroupType))) ||
                        ((group.AggregationMode == AggregationDisplayMode.SeperateOnly) &&
                        (!msr.MeasurementName.Equals("Aggregated_" + group.GroupType))))
                    {
                        foreach (var valType in msr.MsrValuesDefinitions)
                        {
                            if (string.Format("{0}_{1}_{2}", msr.MeasurementName, valType.Key, msr.MeasurementType) == ser.Name)
                            {
                                clickedIndex = index;
                                _logger.Debug("clickedIndex=" + clickedIndex);
                                return true;
                            }

                            index++;
                        }
                    }
                }

                // No series name matched, so the click is ignored and the current selection is
                // kept.
                return false;
            }
            finally
            {
                _logger.Exit("WasDundasChartClicked");
            }
        }
        #endregion dundasClick Handaling
    }
}
