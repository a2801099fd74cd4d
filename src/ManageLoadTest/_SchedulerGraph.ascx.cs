/*
 * Draws a load-test schedule as a Dundas chart and also writes each series out as script data for
 * a client-side graph. OnInit loads the per-series display settings from the load test's
 * scheduler. Callers then pass in the scheduler data model and add series one at a time. AddSeries
 * styles each series on the chart, and once RecalculteLayOut has stored a chart data model it also
 * builds a ClientSeries that splits the series into one section per scheduler action. OnPreRender
 * joins those sections into one array and registers a script call to UpdateSchedulerChartData. Two
 * postback handlers bring clicks back from the browser: one parses a selected section id and
 * selects the matching grid row and group, the other hit-tests the chart at the posted coordinates
 * and re-lays out the chart.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Workload.Api;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.ManageLoadTest;

using Dundas.Charting.WebControl;
using Dundas.Charting.WebControl.Exporting;

using SchedulerUI;
using SchedulerUI.UIData;
using SchedulerUI.Interfaces;
using SchedulerUI.Adaptors.GridAdaptor;
using SchedulerUI.Events;
using SchedulerUI.PCAdaptors;
using SchedulerUI.SchedulerDataModel;

using SchedulerUI.Adaptors.GraphAdaptor;

using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.Web.UI.UserSite.LoadTestPages;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Common.Logger;
using IXVEVO.PC.LT.Design.Presentation.Workload.Api;
using IXVEVO.PC.LT.Design.Model.Workload;

#endregion

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class _SchedulerGraph : ManageLoadTestUserControlBase, ISchedulerGraphControl, IChartOperations, IToolTipChartOperations
    {

        #region consts

        /// <summary>
        /// Every axis, view and cursor lookup in this control indexes dundasChart.ChartAreas by
        /// this name.
        /// </summary>
        private const string chartAreaName = "Default";
        /// <summary>
        /// Key of the series kept in _currentGroups under the name "Global Schedule". OnPreRender
        /// drops it while the manual scheduler type is Edit.
        /// </summary>
        string GlobalScheduleKey = "Global Schedule";

        #endregion

        #region Private Members

        /// <summary>
        /// Origin of the time axis. SetMaxXAxisValue and SetMinXAxisValue add time spans to it and
        /// convert the result to OLE automation dates.
        /// </summary>
        DateTime _dataTimeInit = DateTimeConverter.InitDateTime;
        /// <summary>
        /// This field and the five below only back the public properties further down, and nothing
        /// else in this class reads them.
        /// </summary>
        private ChartEditMode chartMode;
        private ShowMode chartShowMode;
        private ChartLineType chartLineType;
        private bool isDeleteEnabled;
        private bool isFullSizeMode;
        private bool isReadOnlyMode;
        private bool isSplitEnabled;
        /// <summary>
        /// Set by SetSchedulerDataModel. AddSeriesToLegend accepts it being null, but it is passed
        /// to each new ClientSeries, whose constructor dereferences it.
        /// </summary>
        private LTSchedulerData _schedulerDataModel;

        /// <summary>
        /// Assigned only by RecalculteLayOut. Until then AddSeries builds no client series.
        /// CreateXAxisLabel and CalculateNewViewFrame read it without a null check.
        /// </summary>
        private ChartDataModel _chartDataModel;
        /// <summary>
        /// If no caller has set it, RecalculteLayOut creates it from the model's maximum time
        /// value.
        /// </summary>
        private IntervalHandler _intervalHandler;

        protected string chartWidth;

        /// <summary>
        /// Per-series colour, visibility and enabled settings taken from the load test's scheduler
        /// in OnInit. AddSeries and AddSeriesToLegend rely on it, so they can only run after init.
        /// </summary>
        private SchedulerGraphSeries m_schedulerGraphSeries;
        #endregion

        #region Protected Members

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            m_schedulerGraphSeries = LoadTestObject.Scheduler.GraphSeries;
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Registers the control's client script file on every load, ahead of the script blocks
            // that OnPreRender and the click handler register.
            PageHeaderManager.RegisterJavascriptInclude(this.Page, "_SchedulerGraph.ascx.js",
                ResolveUrl("~/ManageLoadTest/_SchedulerGraph.ascx.js"));

            UpdateImages();
        }

        protected override IEnumerable<Control> ControlsToDisable
        {
            get
            {
                // The graph panel is the only control handed to the base class's list of controls
                // to disable.
                return new Control[]{ pnlSchedulerGraph};
            }
        }
        #endregion

        #region ISchedulerGraphControl
        public void SetActionButtonsStatus(bool isDeleteActionEnabled, bool isSplitEnable)
        {
        }

        public IntervalHandler XIntervalHandler
        {
            get
            {
                return _intervalHandler;
            }
            set
            {
                _intervalHandler = value;
            }
        }


        public void SetSchedulerDataModel(LTSchedulerData schedulerDataModel)
        {
            _schedulerDataModel = schedulerDataModel;
        }

        public LTSchedulerData GetSchedulerDataModel()
        {
            return _schedulerDataModel;
        }
        #endregion

        /// <summary>
        /// Removes every series from the Dundas chart, then raises OnGraphSeriesCleared. Unlike the
        /// other events, that event has no default empty handler.
        /// </summary>
        public void Clear()
        {
            dundasChart.Series.Clear();
            IXVEVO.PC.Platform.Common.EventsHelper.Fire(OnGraphSeriesCleared, this, EventArgs.Empty);
        }

        /// <summary>
        /// Sets a series' legend flags and passes them to the hosting page, which must implement
        /// ISchedulerHolder or the cast fails. A null series does nothing. In Global manual mode
        /// every series becomes visible but disabled, whatever state is passed in. Otherwise
        /// Default, and any unlisted state, also gives visible but disabled. Editable and Selected
        /// only set enabled and leave visibility as it was.
        /// </summary>
        public void AddSeriesToLegend(Series series, LegendItemState legenItemState)
        {
            if (series != null)
            {
                OneSeriesProps oneSeriesProps = m_schedulerGraphSeries.GetOneSeriesProps(series.Name);
                // A null data model skips the Global check and falls through to the per-state
                // switch.
                if (_schedulerDataModel != null && _schedulerDataModel.ActiveManualSchedulerType == ManualSchedulerType.Global)
                {
                    oneSeriesProps.IsVisible = true;
                    oneSeriesProps.IsEnabled = false;
                }
                else
                {
                    switch (legenItemState)
                    {
                        case LegendItemState.Default:
                        default:
                            oneSeriesProps.IsVisible = true;
                            oneSeriesProps.IsEnabled = false;
                            break;
                        case LegendItemState.Editable:
                            oneSeriesProps.IsEnabled = true;
                            break;
                        case LegendItemState.Selected:
                            oneSeriesProps.IsEnabled = true;
                            break;
                    }
                }

                ((ISchedulerHolder)this.Page).addGraphLegendItem(oneSeriesProps);
            }
        }


        /// <summary>
        /// Builds the final client call from the collected series. For two series whose Data
        /// strings are A and B, the script is "UpdateSchedulerChartData([AB]);". Each section
        /// string already ends with "},", so no comma is inserted between them.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            StringBuilder sb = new StringBuilder();

            // This reads the manual scheduler type from LoadTestObject.Scheduler, not from
            // _schedulerDataModel.
            if (LoadTestObject.Scheduler.PCSchedulerDataModel.ActiveManualSchedulerType == ManualSchedulerType.Edit && 
                _currentGroups.ContainsKey(GlobalScheduleKey))
            {
                _currentGroups.Remove(GlobalScheduleKey);
            }

            foreach (var s in _currentGroups.Values)
            {
                JSSeriesData.Append(s.Data);
            }
            // With no collected series, the array is just "[]".
            JSSeriesData.Append("]");

            sb.AppendFormat(@"UpdateSchedulerChartData({0});", JSSeriesData);

            // A new Guid gives every render its own key, so this block is never treated as already
            // registered.
            ScriptManager.RegisterClientScriptBlock(this.Page, typeof(object), Guid.NewGuid().ToString(), sb.ToString(), true);

            // Resets the builder so the next access to JSSeriesData starts again from "[".
            _jsSeriesData = null;
        }

        #region Dynamic Series

        /// <summary>
        /// Client series keyed by series name. Adding a series with a name already present replaces
        /// the earlier entry.
        /// </summary>
        private Dictionary<string, ClientSeries> _currentGroups = new Dictionary<string, ClientSeries>();
        private StringBuilder _jsSeriesData = null;
        /// <summary>
        /// Creates the builder on first access and seeds it with the opening "[" of the client
        /// array. OnPreRender appends to it and then clears it.
        /// </summary>
        public StringBuilder JSSeriesData
        {
            get
            {
                if (_jsSeriesData != null)
                {
                    return _jsSeriesData;
                }
                _jsSeriesData = new StringBuilder();
                _jsSeriesData.Append("[");
                return _jsSeriesData;
            }
        }

        /// <summary>
        /// Holds one chart series and the base scheduler whose name matches it. It computes the
        /// client text once, in the constructor.
        /// </summary>
        public class ClientSeries
        {
            Series _series;
            OneSeriesProps _oneSeriesProps;
            string _data;
            BaseScheduler _schedulerModel;
            int _selectedSchedulerSectionId;

            public ClientSeries(Series series, OneSeriesProps seriesProps, LTSchedulerData schedulerModel, int selectedSchedulerSectionId)
            {
                // Matches the series to a base scheduler by name and falls back to the first base
                // scheduler. At least one base scheduler must exist, or the indexer throws.
                _schedulerModel = schedulerModel.CurrentScheduler.GetBaseSchedulers().FirstOrDefault(s=>s.BaseSchedulerName == series.Name);
                if(_schedulerModel == null)
                {
                   _schedulerModel = schedulerModel.CurrentScheduler.GetBaseSchedulers()[0];
                }

                _series = series;
                _oneSeriesProps = seriesProps;
                _selectedSchedulerSectionId = selectedSchedulerSectionId;
                // The text is built here once, so later changes to the series or its settings are
                // not reflected in Data.
                _data = splitSeriesInToZoneSeries();

            }

            public string Data
            {
                get { return _data; }
            }

            /// <summary>
            /// Splits the series' points into one section per action, walking the actions in order.
            /// Each section takes ActionVector.Count consecutive points, starting after point 0.
            /// For example, actions with 2 and 3 vectors give section 0 the points 1–2 and section
            /// 1 the points 3–5, and point 0 is never sent. The series needs at least 1 plus the
            /// total vector count points, or the indexer throws.
            /// </summary>
            public string splitSeriesInToZoneSeries()
            {
                StringBuilder sb = new StringBuilder();
                List<DataPoint> points = new List<DataPoint>();
                for (int i = 0; i < _series.Points.Count; i++)
                {
                    DataPoint point = _series.Points[i];
                    points.Add(point);
                }

                //offset is for the first empty point
                int offset = 1;
                // Section ids count up from 0 in action order. They must line up with the ids the
                // grid uses, because the click handler passes them back as a row index.
                int schedulerSectionId = 0;

                var actions = _schedulerModel.ToList();

                foreach (var action in _schedulerModel)
                {
                    var datapoints = new List<DataPoint>();

                    for (int i = 0; i < action.ActionVector.Count; i++)
                        datapoints.Add(points[i + offset]);

                    offset += action.ActionVector.Count;

                    // The name of the action's type is sent as a plain string in the sectionType
                    // field.
                    var sectionType = action.CheckedAction.Type.ToString();
                    sb.Append(AddDataForClientGraph(_series, schedulerSectionId, _oneSeriesProps.Color, _oneSeriesProps.IsEnabled, datapoints, sectionType));

                    schedulerSectionId++;
                }

                return sb.ToString();
            }

            /// <summary>
            /// Writes one entry of the form
            /// {data:[{x:..,y:..},...],id:'name:section',color:'#RRGGBB',lineWidth:'n',isEnabled:'0|1',sectionType:'..',},.
            /// The section selected in the parent control is drawn with width 5, but only when the
            /// series is enabled. Every other section gets width 3.
            /// </summary>
            private string AddDataForClientGraph(Series series, int schedulerSectionId, Color color, bool isEnabled, List<DataPoint> points, string sectionType)
            {
                var sb = new StringBuilder();

                sb.Append("{data:[");

                for (int i = 0; i < points.Count; i++)
                {
                    // X is the point's OLE date converted by UnixTicks. Y is only the first Y
                    // value.
                    string data = string.Format("{{x:{0},y:{1}}}",
                        UnixTicks(DateTime.FromOADate(points[i].XValue)),
                        points[i].YValues[0]);
                    sb.Append(data);
                    if (i != points.Count - 1)
                    {
                        sb.Append(",");
                    }
                }
                sb.Append("],");

                // The series name is escaped for a JavaScript string because it sits inside single
                // quotes.
                sb.AppendFormat("id:'{0}:{1}',", HttpUtility.JavaScriptStringEncode(series.Name), schedulerSectionId);
                sb.AppendFormat("color:'{0}',", HexConverter(color));
                sb.AppendFormat("lineWidth:'{0}',", (isEnabled && _selectedSchedulerSectionId == schedulerSectionId) ? 5 : 3);
                sb.AppendFormat("isEnabled:'{0}',", isEnabled ? 1 : 0);
                sb.AppendFormat("sectionType:'{0}',", sectionType);
                sb.Append("},");
                return sb.ToString();
            }

            /// <summary>
            /// Returns the milliseconds elapsed since 2000-01-01 00:00, not since 1970, and ignores
            /// DateTimeKind. For example, 2000-01-02 00:00 gives 86,400,000.
            /// </summary>
            public static double UnixTicks(DateTime dt)
            {
                DateTime d1 = new DateTime(2000, 1, 1);
                TimeSpan d2 = new TimeSpan(dt.Ticks - d1.Ticks);
                return d2.TotalMilliseconds;
            }

            /// <summary>
            /// Formats the colour as #RRGGBB and drops the alpha channel. For example, Color.Red
            /// gives "#FF0000".
            /// </summary>
            private static String HexConverter(System.Drawing.Color c)
            {
                return "#" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
            }
        }

        #endregion

        #region ISchedulerGraphControl
        /// <summary>
        /// Always returns true. The series first takes its stored colour and visibility, then is
        /// added to the chart. A client series is recorded only when a chart data model exists. The
        /// parent must be a SchedulerCntrl, because the selected section is read from it.
        /// </summary>
        public bool AddSeries(Dundas.Charting.WebControl.Series series)
        {

            var oneSeriesProps = m_schedulerGraphSeries.GetOneSeriesProps(series.Name);

            if (_chartDataModel != null)
            {
                _currentGroups[series.Name] = new ClientSeries(series, oneSeriesProps, _schedulerDataModel, ((SchedulerCntrl)Parent).SelectedSchedulerSection);
            }

            series.Color = oneSeriesProps.Color;
            series.Enabled = oneSeriesProps.IsVisible;
            dundasChart.Series.Add(series);

            return true;
        }

        /// <summary>
        /// Handles a section clicked in the client graph. The hidden value is expected to be
        /// "group:section:type". The section must parse as an int, and a value with fewer than
        /// three parts throws. The grid row is selected even when no group matches the name.
        /// </summary>
        protected void btnClientGraphSeries_Clicked(object sender, EventArgs e)
        {

            string str = SchedulerGraphClientSelectedSeries.Value;

            if (!string.IsNullOrEmpty(str))
            {
                string[] tempArr = str.Split(':');

                var groupPresenter = this.DLTPresenter.GetGroupsPresenter();
                var groupRow = groupPresenter.GetGroups().FirstOrDefault(r => r.GroupName == tempArr[0]);

                ((SchedulerCntrl)Parent).SchedulerGridCntrl.SetSelectedSchedulerRow(int.Parse(tempArr[1]), false, tempArr[2]);

                if(groupRow != null)
                    groupPresenter.SetEditedRow(groupRow);

                // cleartheValue
                SchedulerGraphClientSelectedSeries.Value = null;
            }
        }

        /// <summary>
        /// Handles a click on the server-rendered chart. Both hidden coordinates must parse as
        /// ints. The mouse-down goes to the hit point, which must be a BaseDataPoint. The chart is
        /// then re-laid out with the stored model, listeners are notified, and the page is scrolled
        /// on the client.
        /// </summary>
        public void btnDundasChartSeriesClickedPostBack_Clicked(object sender, EventArgs e)
        {
            int xpos = int.Parse(hidDundasClicked_X.Value);

            int ypos = int.Parse(hidDundasClicked_Y.Value);

            var hitResult = dundasChart.HitTest(xpos, ypos);
            if (hitResult != null)
            {
                var s = hitResult.Series;

                if (s != null)
                {
                    var point = dundasChart.Series[s.Name].Points[hitResult.PointIndex];

                    if (point != null)
                    {
                        (point as BaseDataPoint).MouseDown(sender, new SchedMouseEventArgs(xpos, ypos));
                    }
                }
            }

            // Returns without doing anything if RecalculteLayOut has never received a model.
            RecalculteLayOut(_chartDataModel, null);

            FireSchedulerGraphActionEvent("series_click");

            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Guid.NewGuid().ToString(), "ScrollMoveDown();", true);

        }
        public void CopySchedulerGraphControlProperties(ISchedulerGraphControl graphControl)
        {
        }

        public void DisableShowAll()
        {

        }

        /// <summary>
        /// Removes an existing series of the same name before adding this one, so it ends up at the
        /// end of the chart's series collection. A null series is ignored.
        /// </summary>
        public void DrawSeriesLast(Series series)
        {
            if (series != null)
            {
                if (IsSeriesExists(series.Name))
                {
                    dundasChart.Series.Remove(series);
                }

                dundasChart.Series.Add(series);
            }
        }

        public void EnableShowAll()
        {
        }

        public Chart GetDundasChartInstance()
        {
            return dundasChart;
        }

        public int GetYAxisInterval()
        {
            // Any fraction of the Y interval is truncated.
            return (int)dundasChart.ChartAreas[chartAreaName].AxisY.Interval;
        }

        public void HideFullSizeButton()
        {
        }

        public void IncreaseXAxisMaxValue(TimeSpan timeSpan)
        {
        }

        public void IncreaseYAxisMaxValue(int vusersToAdd)
        {
        }


        public bool IsSeriesExists(string seriesName)
        {
            // GetIndex returns -1 when no series has that name.
            return dundasChart.Series.GetIndex(seriesName) != -1;
        }

        public void PerformHitTest(int xPos, int yPos, ref DataPoint dataPoint)
        {
        }

        public void LegendItemSelected(LegendItem legendItem)
        {
        }


        public void RaiseDeleteAction()
        {
        }

        public void RaiseSplitAction()
        {
        }

        public void RaiseSynchronizeVusersNumber()
        {
        }

        public void ReadOnlyMode()
        {
        }

        #region Private functions
        /// <summary>
        /// Labels times after the first day of the year with a day count. For example, day-of-year
        /// 3 at 01:30 gives "2d.01:30:00", and day-of-year 1 gives "01:30:00".
        /// </summary>
        private string GetTimeLabel(DateTime time)
        {
            string label = "";
            if (time.DayOfYear > 1)
            {
                label = string.Format("{0}d.{1}", time.DayOfYear - 1, time.TimeOfDay.ToString());
            }
            else
            {
                label = time.TimeOfDay.ToString();
            }
            return label;
        }
        /// <summary>
        /// Rebuilds the X axis with one custom label per interval, running from the axis origin to
        /// past the model's maximum time. Each label covers half an interval on either side of its
        /// tick, because interval × 30 seconds is half of interval minutes. For example, a
        /// 60-minute maximum with a 10-minute interval gives 6 + 5 = 11 labels, at 0, 10, …, 100
        /// minutes, each spanning ±5 minutes.
        /// </summary>
        private void CreateXAxisLabel()
        {
            CustomLabelsCollection collection = dundasChart.ChartAreas[chartAreaName].AxisX.CustomLabels;

            int curInterval = (int)XIntervalHandler.GetInterval(this._chartDataModel.MaxTimeXValue).TotalMinutes;

            collection.Clear();

            int offsetSize = (int)((this._chartDataModel.MaxTimeXValue - DateTimeConverter.InitDateTime).TotalMinutes / curInterval);
            //here we add another 5 to get truly blank space
            offsetSize += 5;
            for (int i = 0; i < offsetSize; i++)
            {
                TimeSpan timeSpan = new TimeSpan(0, i * curInterval, 0);
                TimeSpan widthTime = new TimeSpan(0, 0, curInterval * 30);
                DateTime curTime = DateTimeConverter.InitDateTime + timeSpan;
                collection.Add((curTime - widthTime).ToOADate(), (curTime + widthTime).ToOADate(), GetTimeLabel(curTime));
            }
        }

        /// <summary>
        /// Sets the drag step sizes on the DynamicDataPoint type itself, not on single points.
        /// Intervals up to 2 minutes use a 30-second coarse step and longer ones use 1 minute.
        /// Intervals up to 60 minutes use a 1-second fine step and longer ones use 1 minute. For
        /// example, a 5-minute interval gives 1 minute and 1 second. A null interval leaves both
        /// unchanged.
        /// </summary>
        private void ChangeMovementGranularity(DateTimeInterval dateTimeInterval)
        {
            if (dateTimeInterval != null)
            {
                int minutes = dateTimeInterval.TotalMinutes;

                if (minutes <= 2)
                {
                    DynamicDataPoint.MovementGranularity = new TimeSpan(0, 0, 30);
                }
                else
                {
                    DynamicDataPoint.MovementGranularity = new TimeSpan(0, 1, 0);
                }

                if (minutes <= 60)
                {
                    DynamicDataPoint.FinnerMovementGranularity = new TimeSpan(0, 0, 1);
                }
                else
                {
                    DynamicDataPoint.FinnerMovementGranularity = new TimeSpan(0, 1, 0);
                }
            }
        }

        /// <summary>
        /// Scales the width of the current view by the ratio and keeps the view's minimum fixed,
        /// truncating to whole seconds. If the new end would reach the axis maximum, the window is
        /// shifted to end exactly there. For example, a 40–60 minute view with ratio 2 and axis
        /// maximum 60 becomes 20–60. The Y range is always 0 to the model's maximum Y value.
        /// </summary>
        private ViewFrame CalculateNewViewFrame(double ratio)
        {
            DateTime maximumXValue = DateTime.FromOADate(dundasChart.ChartAreas[chartAreaName].AxisX.View.GetViewMaximum());
            DateTime minimumXValue = DateTime.FromOADate(dundasChart.ChartAreas[chartAreaName].AxisX.View.GetViewMinimum());

            TimeSpan orgViewTimeSpan = maximumXValue - minimumXValue;
            TimeSpan newViewTimeSpan = new TimeSpan(0, 0, (int)(orgViewTimeSpan.TotalSeconds * ratio));
            DateTime maxValue = minimumXValue + newViewTimeSpan;
            if (maxValue.ToOADate() >= dundasChart.ChartAreas[chartAreaName].AxisX.Maximum)
            {
                maxValue = DateTime.FromOADate(dundasChart.ChartAreas[chartAreaName].AxisX.Maximum);
                minimumXValue = DateTime.FromOADate(dundasChart.ChartAreas[chartAreaName].AxisX.Maximum) - newViewTimeSpan;
            }
            return new ViewFrame(minimumXValue, maxValue, 0, (int)_chartDataModel.MaxYValue);
        }

        /// <summary>
        /// Applies the interval's value and type to the X axis and updates the drag granularity. An
        /// automatic interval resets any zoom. Otherwise the view is zoomed only when the ratio is
        /// not 1. Within this control the only call passes 1.0. The labels are rebuilt in every
        /// case, but only when a model is present.
        /// </summary>
        private void RecalculateView(double ratio, IntervalHandler newIntervalValue)
        {
            if (_chartDataModel != null)
            {
                DateTimeInterval intervalValue = newIntervalValue.GetInterval(this._chartDataModel.MaxTimeXValue);
                dundasChart.ChartAreas[chartAreaName].AxisX.Interval = intervalValue.Value;
                dundasChart.ChartAreas[chartAreaName].AxisX.IntervalType = intervalValue.Type;

                ChangeMovementGranularity(intervalValue);

                if (newIntervalValue.AutoInterval)
                {
                    dundasChart.ChartAreas[chartAreaName].AxisX.View.ZoomReset();
                }
                else
                {
                    if (ratio != 1)
                    {
                        ViewFrame viewFrame = CalculateNewViewFrame(ratio);
                        if (viewFrame != null)
                        {
                            dundasChart.ChartAreas[chartAreaName].AxisX.View.Zoom(viewFrame.MinXValue.ToOADate(), viewFrame.MaxXValue.ToOADate());
                        }
                    }
                }
                CreateXAxisLabel();
            }
        }

        private void SetMaxXAxisValue(TimeSpan maxTimeSpan)
        {
            // Axis bounds are OLE dates measured from _dataTimeInit.
            dundasChart.ChartAreas[chartAreaName].AxisX.Maximum = _dataTimeInit.Add(maxTimeSpan).ToOADate();
        }

        private void SetMinXAxisValue(TimeSpan minTimeSpan)
        {
            dundasChart.ChartAreas[chartAreaName].AxisX.Minimum = _dataTimeInit.Add(minTimeSpan).ToOADate();
        }

        private void SetMaxYAxisValue(int maxVusersValue)
        {
            dundasChart.ChartAreas[chartAreaName].AxisY.Maximum = maxVusersValue;
        }

        private void SetMinYAxisValue(int minVusersValue)
        {
            dundasChart.ChartAreas[chartAreaName].AxisY.Minimum = minVusersValue;
        }

        /// <summary>
        /// Chooses a Y-axis step from the range, scaled by 1/dfactorUnit. A range of 100 or more is
        /// divided by 10 and the step multiplied by 10 until the range falls below 100. After that
        /// the bands map 0–9 to ×1, 10–19 to ×2, 20–29 to ×4, 30–49 to ×5 and 50–99 to ×10. For
        /// example, a range of 250 becomes 25 with step 10, then ×4 gives 40. A range of 15 gives
        /// 2, and a range of 0 gives 1.
        /// </summary>
        private int GetInterval(double dmaxValue, double dminValue, double dfactorUnit)
        {
            int iFactor = (int)((1 / dfactorUnit));
            int returnval = 1;
            int iDelta = (int)((dmaxValue * iFactor) - (dminValue * iFactor));
            while (iDelta > 0)
            {
                if (iDelta < 10)
                {
                    returnval = returnval;
                    iDelta = 0;
                }
                if ((10 <= iDelta) && (iDelta <= 19))
                {
                    returnval = returnval * 2;
                    iDelta = 0;
                }
                if ((20 <= iDelta) && (iDelta <= 29))
                {
                    returnval = returnval * 4;
                    iDelta = 0;
                }
                if ((30 <= iDelta) && (iDelta <= 49))
                {
                    returnval = returnval * 5;
                    iDelta = 0;
                }
                if ((50 <= iDelta) && (iDelta <= 99))
                {
                    returnval = returnval * 10;
                    iDelta = 0;
                }
                if (100 <= iDelta)
                {
                    iDelta = iDelta / 10;
                    returnval = returnval * 10;
                }
            }
            return returnval;
        }
        #endregion

        /// <summary>
        /// Stores the model and sets up both axes. A null model leaves everything unchanged. The
        /// view and labels are computed before the axis bounds are set, so they use the model's
        /// maximum time rather than the padded axis maximum.
        /// </summary>
        public void RecalculteLayOut(ChartDataModel chartDataModel, SelectionState selectionState)
        {
            if (chartDataModel == null)
            {
                return;
            }
            _chartDataModel = chartDataModel;

            TimeSpan maxTimeSpan = DateTimeConverter.GetTimeSpanFromInit(_chartDataModel.MaxTimeXValue);
            int maxVusersValue = (int)chartDataModel.MaxYValue;

            //set x minimum & maximum
            TimeSpan minTimeSpan = DateTimeConverter.GetTimeSpanFromInit(DateTimeConverter.InitDateTime);

            //set y minimum & maximum
            int minVusersValue = 0;
            int interValue = 1;

            if (XIntervalHandler == null)
            {
                XIntervalHandler = new IntervalHandler(chartDataModel.MaxTimeXValue);
            }
            // The current X interval in whole minutes, used as the right-hand padding below.
            int curInterval = (int)XIntervalHandler.GetInterval(this._chartDataModel.MaxTimeXValue).TotalMinutes;

            RecalculateView(1.0d, XIntervalHandler);

            //adding bit space to the graph just to move it a bit to the right
            if (maxTimeSpan.TotalMinutes < 1)
            {
                // Schedules shorter than a minute get 2 minutes of padding. Longer ones get one
                // interval, so for example 45 minutes with a 5-minute interval ends the axis at 50
                // minutes.
                SetMaxXAxisValue(maxTimeSpan + new TimeSpan(0, 2, 0));
            }
            else
            {
                SetMaxXAxisValue(maxTimeSpan + new TimeSpan(0, curInterval, 0));
            }
            SetMinXAxisValue(minTimeSpan);
            //set graph interval 
            interValue = GetInterval(maxVusersValue, minVusersValue, 1.0f);
            // The Y axis runs from 0 to the maximum plus one step. For example, a maximum of 250
            // gives a step of 40 and an axis of 0–290. These settings are applied only when the
            // sum passes this check.
            if (maxVusersValue + interValue < Int32.MaxValue)
            {
                SetYAxisInterval(interValue);
                SetMinYAxisValue(minVusersValue);
                SetMaxYAxisValue(maxVusersValue + interValue);
            }
            Redraw();
        }

        public void RegularMode()
        {
        }

        public void RemoveSeriesFromLegend(Series series)
        {
        }

        public void SchedulerPaused()
        {
        }

        public void SchedulerResumed()
        {
        }

        public void SchedulerStarted()
        {
        }

        public void SchedulerStopped()
        {
        }

        public void SetCursorPosition(TimeSpan secondsSpan)
        {
        }

        public void SetTotalVusersLabelText(string textToDisplay)
        {
        }

        public void SetXAxisInterval(TimeSpan timeSpan)
        {
            // The interval is always stored in seconds, so GetXAxisInterval later reads it through
            // its default branch.
            dundasChart.ChartAreas[chartAreaName].AxisX.IntervalType = DateTimeIntervalType.Seconds;
            dundasChart.ChartAreas[chartAreaName].AxisX.Interval = timeSpan.TotalSeconds;
        }

        public void UnsubscribeEvents()
        {

        }

        public void SetWarningMessage(string strWarning)
        {
        }
        #endregion

        #region Events
        /// <summary>
        /// The events start with an empty handler, so they can be raised without a null check.
        /// OnGraphSeriesCleared is the exception.
        /// </summary>
        public event EventHandler SynchronizeVusersNumber = delegate { return; };

        public event EventHandler PauseScheduler = delegate { return; };

        public event EventHandler ResumeScheduler = delegate { return; };

        public event EventHandler RefreshTimebar = delegate { return; };

        public event EventHandler<ChartLineTypeEventArgs> ChartLineTypeChanged = delegate { return; };


        public event EventHandler<LegendItemEventArgs> LegendItemClicked = delegate { return; };

        public event EventHandler<ChartEditModeEventArgs> ChartEditModeChanged = delegate { return; };

        public event EventHandler<ChartShowModeEventArgs> ChartShowModeChanged = delegate { return; };


        public event EventHandler DeleteAction = delegate { return; };

        public event EventHandler SplitAction = delegate { return; };

        public event EventHandler FullSizeChart = delegate { return; };

        public event System.EventHandler<DynamicDataPointEventArgs> NewDynamicDataPointInserted = delegate { return;};

        #endregion Events


        #region ISchedulerGraphControl Members



        #region Properties
        public ChartEditMode ChartMode
        {
            get
            {
                return chartMode;
            }
            set
            {
                chartMode = value;
            }
        }

        public ShowMode ChartShowMode
        {
            get
            {
                return chartShowMode;
            }
            set
            {
                chartShowMode = value;
            }
        }

        public ChartLineType ChartLineType
        {
            get
            {
                return chartLineType;
            }
            set
            {
                chartLineType = value;
            }
        }

        public Cursor XAxisCursor
        {
            get
            {
                return dundasChart.ChartAreas[chartAreaName].CursorX;
            }
        }

        public bool IsDeleteEnabled
        {
            get
            {
                return isDeleteEnabled;
            }
            set
            {
                isDeleteEnabled = value;
            }
        }

        public bool IsFullSizeMode
        {
            get
            {
                return isFullSizeMode;
            }
            set
            {
                isFullSizeMode = value;
            }
        }

        public bool IsReadOnlyMode
        {
            get
            {
                return isReadOnlyMode;
            }
            set
            {
                isReadOnlyMode = value;
            }
        }

        public bool IsSplitEnabled
        {
            get
            {
                return isSplitEnabled;
            }
            set
            {
                isSplitEnabled = value;
            }
        }

        void ISchedulerGraphControl.SetGraphTitle(string title)
        {
        }

        /// <summary>
        /// Always reports true, and assignments to it are ignored.
        /// </summary>
        bool ISchedulerGraphControl.IsEditEnabled
        {
            get { return true; }
            set { }
        }
        #endregion

        public DateTime ResolveXValue(int xCoordinate)
        {
            return DateTime.Now;
        }

        public double ResolveYValue(int yCoordinate)
        {
            return 0;
        }

        public void SetYAxisInterval(int vusersInterval)
        {
            dundasChart.ChartAreas[chartAreaName].AxisY.Interval = vusersInterval;
        }

        /// <summary>
        /// Converts the axis interval to a TimeSpan according to its type. For example, Hours with
        /// an interval of 2 gives 2 hours. Every other type, including Seconds, is read as whole
        /// seconds with any fraction truncated.
        /// </summary>
        public TimeSpan GetXAxisInterval()
        {
            Axis axisX = dundasChart.ChartAreas[chartAreaName].AxisX;
            switch (axisX.IntervalType)
            {
                case DateTimeIntervalType.Minutes:
                    return TimeSpan.FromMinutes(axisX.Interval);
                case DateTimeIntervalType.Hours:
                    return TimeSpan.FromHours(axisX.Interval);
                case DateTimeIntervalType.Days:
                    return TimeSpan.FromDays(axisX.Interval);
                default:
                    return new TimeSpan(0, 0, (int)axisX.Interval);
            }
        }
        public void Redraw()
        {
        }

        /// <summary>
        /// Adds the image only if no image is registered under that name, so the first bitmap added
        /// for a name is kept.
        /// </summary>
        public void AddImage(string imageName, Bitmap imageBitMap)
        {
            if (dundasChart.Images.GetIndex(imageName) == -1)
            {
                NamedImage image = new NamedImage(imageName, imageBitMap);
                dundasChart.Images.Add(image);
            }
        }
        #endregion


        #region IToolTipChartInterface Members

        void IToolTipChartOperations.SetToolTipText(string str)
        {
        }

        void IToolTipChartOperations.ShowToolTip()
        {
        }

        void IToolTipChartOperations.HideToolTip()
        {
        }

        #endregion


        #region ISchedulerChartOperations Members

        void ISchedulerGraphControl.DisplayMessageBox(MessageSeverity severity, string message)
        {
            return;
        }

        bool ISchedulerGraphControl.DisplayYesNoMessageBox(MessageSeverity severity, string message)
        {
            // Always answers yes without showing anything to the user.
            return true;
        }
        #endregion

        #region Once Graph scheduler points modified should call it
        /// <summary>
        /// Re-lays out the chart with the stored model and then asks the hosting page, which must
        /// implement ISchedulerHolder, to resize its action list.
        /// </summary>
        public void RefreshGraph()
        {
            RecalculteLayOut(_chartDataModel, null);
            ((ISchedulerHolder)this.Page).ChangeListActionContainerSize();
        }
        #endregion

        #region GraphLine External events
        /// <summary>
        /// Fires when the graph line changed
        /// </summary>
        public event EventHandler<EventArgs> OnGraphSeriesLineChanged
            = delegate { return; };

        public event EventHandler<EventArgs> OnGraphSeriesCleared;

        /// <summary>
        /// Raises OnGraphSeriesLineChanged with empty arguments. The action string is not passed on
        /// to listeners.
        /// </summary>
        private void FireSchedulerGraphActionEvent(string action)
        {
            if (OnGraphSeriesLineChanged != null)
                OnGraphSeriesLineChanged(this, EventArgs.Empty);
        }
        #endregion

        #region Images loading
        private void UpdateImages()
        {
        }
        #endregion
    }
}
