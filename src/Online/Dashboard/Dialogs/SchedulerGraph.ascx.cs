/*
 * A web user control that draws a load test scheduler's Vuser plan on a Dundas chart and keeps its
 * legend in step with the hosting Scheduler page. Page_Load styles the chart and sizes it from
 * session values, but only once SetSchedulerDataModel has supplied a model. RecalculteLayOut
 * stores the chart data model and sets the X and Y axis ranges, intervals and custom time labels,
 * using an IntervalHandler it creates on first use. AddSeriesToLegend caches the graph series
 * properties from the page, so it must run before AddSeries. A click postback hit-tests the chart,
 * forwards the click to the data point, re-lays out the chart and raises OnGraphSeriesLineChanged.
 */
using System;
using System.Collections.Generic;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;


using IXVEVO.PC.Web.LoadTest;

using SchedulerUI;
using Dundas.Charting.WebControl;
using SchedulerUI.UIData;
using SchedulerUI.Events;
using SchedulerUI.Adaptors.GraphAdaptor;
using System.Drawing;
using System.Linq;
using IXVEVO.PC.Web.BL;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.LTOM.LoadTestUtilities;


namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs
{
    /// <summary>
    /// The page hosting this control is cast to Scheduler in several members, so any other host
    /// page makes those calls throw InvalidCastException.
    /// </summary>
    public class SchedulerGraph : IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.ManageLoadTestUserControlBase, ISchedulerGraphControl, IChartOperations, IToolTipChartOperations
    {
        /// <summary>
        /// Key used for every chart area lookup in this class. Page_Load renames the first chart
        /// area to this same value, and the lookups by name rely on that.
        /// </summary>
        private const string chartAreaName = "Default";
        private const string chartLegendName = "Default";
        private ChartEditMode chartMode;
        private ShowMode chartShowMode;
        private SchedulerUI.ChartLineType chartLineType;
        private bool isDeleteEnabled;
        private bool isFullSizeMode;
        private bool isReadOnlyMode;
        private bool isSplitEnabled;
        private SchedulerUI.SchedulerDataModel.LTSchedulerData m_schedulerDataModel;
        /// <summary>
        /// Base time of the X axis. SetMaxXAxisValue and SetMinXAxisValue add their offsets to it
        /// and convert the result to an OLE Automation date, which is how the Dundas date axis
        /// stores its values.
        /// </summary>
        private DateTime m_dataTimeInit = DateTimeConverter.InitDateTime;

        private SchedulerUI.Adaptors.GraphAdaptor.ChartDataModel m_chartDataModel;
        /// <summary>
        /// Chooses the X axis tick interval from the data's maximum time. If it is still null,
        /// RecalculteLayOut creates it from the first chart data model it receives; a caller can
        /// also assign it beforehand.
        /// </summary>
        private IntervalHandler m_intervalHandler;
        public IntervalHandler XIntervalHandler
        {
            get { return m_intervalHandler; }
            set { m_intervalHandler = value; }
        }

        /// <summary>
        /// Each event starts with an empty delegate, so raising it with no subscribers does not
        /// throw.
        /// </summary>
        public event EventHandler SynchronizeVusersNumber = delegate { };
        public event EventHandler PauseScheduler = delegate { };
        public event EventHandler ResumeScheduler = delegate { };
        public event EventHandler RefreshTimebar = delegate { };
        public event EventHandler<ChartLineTypeEventArgs> ChartLineTypeChanged = delegate { };
        public event EventHandler<LegendItemEventArgs> LegendItemClicked = delegate { };
        public event EventHandler<ChartEditModeEventArgs> ChartEditModeChanged = delegate { };
        public event EventHandler<ChartShowModeEventArgs> ChartShowModeChanged = delegate { };
        public event EventHandler DeleteAction = delegate { };
        public event EventHandler SplitAction = delegate { };
        public event EventHandler FullSizeChart = delegate { };
        public event EventHandler<DynamicDataPointEventArgs> NewDynamicDataPointInserted = delegate { };
        public event EventHandler<EventArgs> OnGraphSeriesLineChanged = delegate { };

        protected string chartWidth;


        /// <summary>
        /// Filled lazily by AddSeriesToLegend from the page's runtime load test. AddSeries reads it
        /// without a null check.
        /// </summary>
        private LoadTest.SchedulerGraphSeries m_schedulerGraphSeries = null;

        protected System.Web.UI.WebControls.Panel pnlSchedulerGraph;
        protected System.Web.UI.WebControls.Label lblGraphHeader;
        protected System.Web.UI.WebControls.Image imgLegendAction;
        protected Dundas.Charting.WebControl.Chart dundasChart;
        protected System.Web.UI.WebControls.Button btnDundasChartSeriesClickedPostBack;
        protected System.Web.UI.WebControls.HiddenField dundasChartClickedSeriesData;
        /// <summary>
        /// The X and Y hidden fields carry the client-side click position in chart pixels. The
        /// series-click postback handler parses them.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hidDundasClicked_X;
        protected System.Web.UI.WebControls.HiddenField hidDundasClicked_Y;

        /// <summary>
        /// Does nothing until SetSchedulerDataModel has been called with a non-null model, so the
        /// model must be set before the page's Load stage.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (m_schedulerDataModel != null)
            {
                // A fresh Guid key is generated for the startup script on each load, so
                // ScriptManager registers it again every time instead of treating it as a
                // duplicate.
                PageHeaderManager.RegisterJavascriptInclude(this.Page, "SchedulerGraph js", "SchedulerGraph.ascx.js");
                // register the startup script
                ScriptManager.RegisterStartupScript
                    (this,
                    GetType(),
                    Guid.NewGuid().ToString(),
                    "setLegendVisibility();",
                    true);
                // A width or height assigned before load is kept. Only empty units are filled from
                // session values.
                if (this.ChartWidth.IsEmpty)
                {
                    this.ChartWidth = GetGraphWidth();
                }
                if (this.ChartHeight.IsEmpty)
                {
                    // The session graph height gets 9 added, so a stored 300 becomes "309" and
                    // Unit.Parse reads it as 309 pixels. A missing session value converts to 0 and
                    // gives a height of 9.
                    this.ChartHeight = Unit.Parse((Convert.ToInt32(Session["graphHeight"]) + 9).ToString());
                }
                ChartArea area;
                area = dundasChart.ChartAreas[0];
                dundasChart.Width = this.ChartWidth;
                dundasChart.Height = this.ChartHeight;
                pnlSchedulerGraph.Width = this.ChartWidth;
                pnlSchedulerGraph.Height = this.ChartHeight;

                dundasChart.BackColor = Color.White;
                dundasChart.BackGradientEndColor = Color.Gainsboro;

                dundasChart.BorderLineColor = Color.LightGray;
                dundasChart.BorderSkin.PageColor = Color.AliceBlue;

                // The X axis is a date-time axis whose labels show HH:mm:ss rotated 90 degrees.
                // Its view is sized in minutes and scrolls in steps of one second.
                area.AxisX.IntervalOffsetType = DateTimeIntervalType.Minutes;
                area.AxisX.LabelsAutoFitStyle = LabelsAutoFitStyle.IncreaseFont | LabelsAutoFitStyle.DecreaseFont | LabelsAutoFitStyle.OffsetLabels | LabelsAutoFitStyle.LabelsAngleStep30;
                area.AxisX.LabelStyle.FontAngle = 90;
                area.AxisX.LabelStyle.Format = "HH:mm:ss";
                area.AxisX.MajorGrid.LineColor = Color.Silver;
                area.AxisX.ScrollBar.BackColor = Color.White;
                area.AxisX.ScrollBar.ButtonColor = Color.Silver;
                area.AxisX.ScrollBar.Buttons = ScrollBarButtonStyle.SmallScroll;
                area.AxisX.ScrollBar.LineColor = Color.Maroon;
                area.AxisX.ScrollBar.Size = 12;

                area.AxisX.StartFromZero = true;
                // Pinning the minimum to InitDateTime puts scheduler time zero at the left edge of
                // the axis.
                area.AxisX.Minimum = DateTimeConverter.InitDateTime.ToOADate(); // OADate
                area.AxisX.Title = GetLocalResourceObject("Time_Title").ToString();
                area.AxisX.View.MinSizeType = DateTimeIntervalType.Seconds;
                area.AxisX.View.SizeType = DateTimeIntervalType.Minutes;

                area.AxisX.View.SmallScrollMinSizeType = DateTimeIntervalType.Seconds;
                area.AxisX.View.SmallScrollSize = 1;
                area.AxisX.View.SmallScrollSizeType = DateTimeIntervalType.Seconds;

                // This Y interval of 1 is only a starting value. RecalculteLayOut replaces it with
                // the step computed by GetInterval.
                area.AxisY.IntervalAutoMode = IntervalAutoMode.VariableCount;
                area.AxisY.Interval =1;
                area.AxisY.LabelStyle.Format = "N0";

                area.AxisY.MajorGrid.LineColor = Color.Silver;
                area.AxisY.MajorTickMark.Style = TickMarkStyle.None;
                area.AxisY.Minimum = 0;
                area.AxisY.Title = "Vusers";

                // The secondary Y axis is hidden completely: no labels, no grid and no tick marks.
                area.AxisY2.LabelStyle.Enabled = false;
                area.AxisY2.MajorGrid.Enabled = false;
                area.AxisY2.MajorTickMark.Enabled = false;

                area.ShadowOffset = 10;

                area.Name = "Default";
            }
        }

        /// <summary>
        /// Page_Load reads this model to decide whether to build the chart, and AddSeriesToLegend
        /// reads it to detect the permanently saved manual scheduler type.
        /// </summary>
        public void SetSchedulerDataModel(SchedulerUI.SchedulerDataModel.LTSchedulerData schedulerDataModel)
        {
            m_schedulerDataModel = schedulerDataModel;
        }

        public SchedulerUI.SchedulerDataModel.LTSchedulerData GetSchedulerDataModel()
        {
            return m_schedulerDataModel;

        }
#region ISchedulerGraphControl Members
        public void CopySchedulerGraphControlProperties(ISchedulerGraphControl graphControl)
        {
        }

        /// <summary>
        /// Left empty until assigned. Page_Load fills it from GetGraphWidth only while it is still
        /// empty.
        /// </summary>
        public Unit ChartWidth
        {
            get; set;
        }

        public Unit ChartHeight
        {
            get; set;
        }

        void ISchedulerGraphControl.SetGraphTitle(string title)
        {
        }

        public ChartEditMode ChartMode
        {
            get
            {
                return chartMode;
            }
            set { chartMode = value; }
        }

        public SchedulerUI.UIData.ShowMode ChartShowMode
        {
            get
            {
                return chartShowMode;
            }
            set { chartShowMode = value; }
        }

        public SchedulerUI.ChartLineType ChartLineType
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

        /// <summary>
        /// Clears both the chart series and the legend items that the Scheduler page keeps.
        /// </summary>
        public void Clear()
        {
            dundasChart.Series.Clear();
            Scheduler page = (Scheduler)Page;
            page.ClearGraphLegendItems();
        }

        /// <summary>
        /// A null series is ignored. The series properties are looked up by series name, adjusted
        /// for the legend state and then handed to the page as a legend item.
        /// </summary>
        public void AddSeriesToLegend(Series series, LegendItemState legenItemState)
        {
            if (series != null)
            {
                if (m_schedulerGraphSeries == null)
                {
                    m_schedulerGraphSeries = ((Scheduler)Page).GetRunTimeLoadTest.Scheduler.GraphSeries;
                }
                LoadTest.OneSeriesProps oneSeriesProps = m_schedulerGraphSeries.GetOneSeriesProps(series.Name);

                // for manual schedule flow, all the graph rows must be visible and not enabled
                if (m_schedulerDataModel != null && m_schedulerDataModel.ActiveManualSchedulerType == SchedulerUI.SchedulerDataModel.ManualSchedulerType.SAVePERMANENTLY)
                {
                    oneSeriesProps.IsVisible = true;
                    oneSeriesProps.IsEnabled = false;
                }
                else
                {

                    switch (legenItemState)
                    {
                        // The running and finished states only enable the row and leave its
                        // visibility as it was. The total state, and any other state, makes the
                        // row visible and disabled.
                        case LegendItemState.running:
                            {
                                oneSeriesProps.IsEnabled = true;
                            }
                            break;
                        case LegendItemState.finished:
                            {
                                oneSeriesProps.IsEnabled = true;
                            }
                            break;
                        case LegendItemState.total:
                        default:
                            {
                                oneSeriesProps.IsVisible = true;
                                oneSeriesProps.IsEnabled = false;
                            }
                            break;
                    }
                }
                Scheduler page = (Scheduler)Page;
                page.AddGraphLegendItem(oneSeriesProps);
            }
        }

        /// <summary>
        /// Takes color and visibility from the cached series properties and always returns true. If
        /// no AddSeriesToLegend call has filled the cache, the field is null and this call throws.
        /// </summary>
        public bool AddSeries(Series series)
        {

            LoadTest.OneSeriesProps oneSeriesProps = m_schedulerGraphSeries.GetOneSeriesProps(series.Name);
            series.Color = oneSeriesProps.Color;
            series.Enabled = oneSeriesProps.IsVisible;
            dundasChart.Series.Add(series);
            return true;
        }

        protected void dundasChart_Clicked(object sender, ImageClickEventArgs e)
        {
        }

        public void DisableShowAll()
        {

        }

        /// <summary>
        /// Adds the series again at the end of the chart's series collection. When its name already
        /// exists, the given series is removed before it is re-added.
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

        public Dundas.Charting.WebControl.Chart GetDundasChartInstance()
        {
            return dundasChart;
        }

        /// <summary>
        /// The axis interval is a double and is truncated to an int here, so 2.7 is returned as 2.
        /// </summary>
        public int GetYAxisInterval()
        {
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

        /// <summary>
        /// GetIndex returns -1 when no series has that name.
        /// </summary>
        public bool IsSeriesExists(string seriesName)
        {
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

        /// <summary>
        /// Uses the session graph width and adds 497 pixels while the scheduler is not stopped. For
        /// example, a width of 600 gives 1097 while running and 600 once stopped.
        /// </summary>
        private Unit GetGraphWidth()
        {
            return new Unit(Convert.ToInt32(Session["graphWidth"]) +
                                    (!((Scheduler)Page).IsSchedulerStopped() ? 497 : 0)
                                    );
        }

        bool ISchedulerGraphControl.DisplayYesNoMessageBox(MessageSeverity severity, string message)
        {
            return true;
        }

        void ISchedulerGraphControl.DisplayMessageBox(MessageSeverity severity, string message)
        {
        }

        /// <summary>
        /// Builds a label from a time offset from InitDateTime. Days past the first day of the year
        /// come first, so a time on day 3 at 04:00:00 gives "2d.04:00:00", and a time on day 1
        /// gives just "04:00:00".
        /// </summary>
        private string GetTimeLabel(DateTime time)
        {
            string timeLabel = "";
            if (time.DayOfYear > 1)  // one day is 366 from init 
            {
                timeLabel = String.Format("{0}d.{1}", (time.DayOfYear - 1).ToString(), time.TimeOfDay.ToString());
            }
            else
            {
                timeLabel = time.TimeOfDay.ToString();
            }
            return timeLabel;
        }

        /// <summary>
        /// Replaces the X axis labels with one label per interval, starting at InitDateTime. Each
        /// label covers half an interval on either side of its tick: intervalMin * 30 seconds is
        /// half of intervalMin minutes.
        /// </summary>
        private void CreateXAxisLabel()
        {
            CustomLabelsCollection col = dundasChart.ChartAreas[chartAreaName].AxisX.CustomLabels;

            int intervalMin = XIntervalHandler.GetInterval(m_chartDataModel.MaxTimeXValue).TotalMinutes;

            col.Clear();
            // The number of labels is the data span in minutes divided by the interval, plus 5
            // more to cover the padding past the data. For example, 60 minutes at a 10-minute
            // interval gives 6 + 5 = 11 labels, at 0, 10, …, 100 minutes, each spanning ±5
            // minutes.
            int cnt = ((int)((m_chartDataModel.MaxTimeXValue - DateTimeConverter.InitDateTime).TotalMinutes)) / intervalMin;
            cnt = cnt + 5;
            for (int j = 0; j < cnt; j++)
            {
                TimeSpan step = new TimeSpan(0, j * intervalMin, 0);
                TimeSpan error = new TimeSpan(0, 0, intervalMin * 30);
                DateTime labelValue = DateTimeConverter.InitDateTime + step;
                col.Add((labelValue - error).ToOADate(), (labelValue + error).ToOADate(), GetTimeLabel(labelValue));
            }
        }
        /// <summary>
        /// Sets how far dragged points move, based on the current axis interval. These are set
        /// through the DynamicDataPoint type itself, so the values are shared by all points rather
        /// than kept per chart. A null interval leaves them unchanged.
        /// </summary>
        private void ChangeMovementGranularity(DateTimeInterval dateTimeInterval)
        {
            if (dateTimeInterval != null)
            {
                int totalMin = dateTimeInterval.TotalMinutes;
                // An interval of 2 minutes or less moves points in 30-second steps; anything
                // longer moves them in 1-minute steps.
                if (totalMin <= 2)
                {
                    DynamicDataPoint.MovementGranularity = new TimeSpan(0, 0, 30);
                }
                else
                {
                    DynamicDataPoint.MovementGranularity = new TimeSpan(0, 1, 0);
                }

                // Fine movement is 1 second for intervals up to 60 minutes and 1 minute beyond
                // that.
                if (totalMin <= 60)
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
        /// Keeps the current view start and scales the view width by the ratio, truncated to whole
        /// seconds. For example, a 0–10 minute view with ratio 0.5 becomes 0–5 minutes. If the new
        /// end reaches the axis maximum, the end is pinned there and the start moves back by the
        /// new width.
        /// </summary>
        private ViewFrame CalculateNewViewFrame(double ratio)
        {

            DateTime end = DateTime.FromOADate(dundasChart.ChartAreas[chartAreaName].AxisX.View.GetViewMaximum());
            DateTime start = DateTime.FromOADate(dundasChart.ChartAreas[chartAreaName].AxisX.View.GetViewMinimum());
            TimeSpan oldInterval = end - start;
            TimeSpan intervalToAdd = new TimeSpan(0, 0, ((int)(oldInterval.TotalSeconds * ratio)));
            
            DateTime newViewEnd = start + intervalToAdd;
            if (newViewEnd.ToOADate() >= dundasChart.ChartAreas[chartAreaName].AxisX.Maximum)
            {
                newViewEnd = DateTime.FromOADate(dundasChart.ChartAreas[chartAreaName].AxisX.Maximum);
                start = DateTime.FromOADate(dundasChart.ChartAreas[chartAreaName].AxisX.Maximum) - intervalToAdd;
            }
            // The Y range of the frame is 0 up to the data's maximum Y value, truncated to an int.
            return new ViewFrame(start, newViewEnd, 0, (int)m_chartDataModel.MaxYValue);
        }
        /// <summary>
        /// Does nothing without a chart data model. Otherwise it applies the handler's interval for
        /// the current maximum time, updates the drag granularity and rebuilds the custom labels.
        /// </summary>
        private void RecalculateView(double ratio, IntervalHandler newIntervalValue)
        {
            if (m_chartDataModel != null)
            {
                DateTimeInterval dateTimeInterval = newIntervalValue.GetInterval(m_chartDataModel.MaxTimeXValue);
                dundasChart.ChartAreas[chartAreaName].AxisX.Interval = dateTimeInterval.Value;
                dundasChart.ChartAreas[chartAreaName].AxisX.IntervalType = dateTimeInterval.Type;
                ChangeMovementGranularity(dateTimeInterval);
                // Automatic intervals reset the zoom. Manual intervals only zoom again when the
                // ratio is not 1, so RecalculteLayOut's call with ratio 1 keeps the current view.
                if (newIntervalValue.AutoInterval)
                {
                    dundasChart.ChartAreas[chartAreaName].AxisX.View.ZoomReset();
                }
                else if (ratio != 1)
                {
                    ViewFrame newviewFrame = CalculateNewViewFrame(ratio);
                    if (newviewFrame != null)
                    {
                        dundasChart.ChartAreas[chartAreaName].AxisX.View.Zoom(newviewFrame.MinXValue.ToOADate(), newviewFrame.MaxXValue.ToOADate());
                    }
                }
                CreateXAxisLabel();
            }
        }
        private void SetMaxXAxisValue(TimeSpan maxTimeSpan)
        {
            dundasChart.ChartAreas[chartAreaName].AxisX.Maximum = m_dataTimeInit.Add(maxTimeSpan).ToOADate();
        }
       
        private void SetMinXAxisValue(TimeSpan minTimeSpan)
        {
            dundasChart.ChartAreas[chartAreaName].AxisX.Minimum = (m_dataTimeInit.Add(minTimeSpan)).ToOADate();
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
        /// Picks a Y gridline step from the range between max and min, after scaling both by
        /// 1/dfactorUnit truncated to an int (a factor of 1 scales by 1). Ranges below 10 give 1;
        /// 10–19 give 2; 20–29 give 4; 30–49 give 5; 50–99 give 10. From 100 up, the range is
        /// divided by 10 and the step multiplied by 10, then the loop runs again. For example, 350
        /// gives 35 with a step of 10, then 35 multiplies the step by 5 for 50. A zero or negative
        /// range gives 1.
        /// </summary>
        private int GetInterval(double dmaxValue, double dminValue, double dfactorUnit)
        {
            int factorUnit = ((int)(1 / dfactorUnit));
            int intervalVal = 1;
            int intervalForVusers = (int)(dmaxValue * factorUnit - dminValue * factorUnit);
            while (intervalForVusers > 0)
            {
                if (intervalForVusers < 10)
                {
                    intervalVal = intervalVal * 1;
                    intervalForVusers = 0;
                }
                if (intervalForVusers >= 10 && intervalForVusers <= 19)
                {
                    intervalVal = intervalVal * 2;
                    intervalForVusers = 0;
                }
                if (intervalForVusers >= 20 && intervalForVusers <= 29)
                {
                    intervalVal = intervalVal * 4;
                    intervalForVusers = 0;
                }
                if (intervalForVusers >= 30 && intervalForVusers <= 49)
                {
                    intervalVal = intervalVal * 5;
                    intervalForVusers = 0;
                }
                if (intervalForVusers >= 50 && intervalForVusers <= 99)
                {
                    intervalVal = intervalVal * 10;
                    intervalForVusers = 0;
                }
                if (intervalForVusers >= 100)
                {
                    intervalForVusers = intervalForVusers / 10;
                    intervalVal = intervalVal * 10;
                }
            }

            return intervalVal;           
        }

        /// <summary>
        /// A null model leaves the chart and the stored model unchanged. Otherwise the model is
        /// kept for later refreshes and click handling, and the axes are rebuilt from its maximum
        /// time and Vuser values.
        /// </summary>
        public void RecalculteLayOut(SchedulerUI.Adaptors.GraphAdaptor.ChartDataModel chartDataModel, SelectionState selectionState)
        {
            if (chartDataModel == null)
            {
                return;
            }
            this.m_chartDataModel = chartDataModel;
            
            TimeSpan spanMaxTimeXValue = DateTimeConverter.GetTimeSpanFromInit(m_chartDataModel.MaxTimeXValue);
            int intMaxYValue = (int)chartDataModel.MaxYValue;
            TimeSpan spanZeroTime = DateTimeConverter.GetTimeSpanFromInit(DateTimeConverter.InitDateTime);
            int intMinYValue = 0;
            int interval = 1;  
            if (XIntervalHandler == null)
            {
                XIntervalHandler = new IntervalHandler(chartDataModel.MaxTimeXValue);
            }
            int intervalMin = XIntervalHandler.GetInterval(m_chartDataModel.MaxTimeXValue).TotalMinutes;
            
            RecalculateView(1, XIntervalHandler);

            // A maximum under one minute gets 2 minutes of padding. For example, 45 seconds sets
            // the axis end to 2:45. Longer data is padded by one X interval instead.
            if (spanMaxTimeXValue.TotalMinutes < 1) // if scheduler started but not calculated
            {
                SetMaxXAxisValue(spanMaxTimeXValue + new TimeSpan(0, 2, 0));//init graph to 2 minutes when scheduler started
                
            }
            else
            {
                SetMaxXAxisValue(spanMaxTimeXValue + new TimeSpan(0, intervalMin, 0));
            }
            SetMinXAxisValue(spanZeroTime);

            // The Y axis runs from 0 to the maximum plus one step. For example, a maximum of 350
            // gives a step of 50 and an axis of 0–400.
            interval = GetInterval(intMaxYValue, intMinYValue, 1);
            if ((intMaxYValue + interval) < int.MaxValue)
            {
                SetYAxisInterval(interval);
                SetMinYAxisValue(intMinYValue);
                SetMaxYAxisValue(intMaxYValue + interval);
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

        /// <summary>
        /// The interval is stored in seconds, so 90 seconds becomes an interval of 90 with type
        /// Seconds.
        /// </summary>
        public void SetXAxisInterval(TimeSpan timeSpan)
        {
            dundasChart.ChartAreas[chartAreaName].AxisX.IntervalType = DateTimeIntervalType.Seconds;
            dundasChart.ChartAreas[chartAreaName].AxisX.Interval = timeSpan.TotalSeconds;
        }

        public void SetYAxisInterval(int vusersInterval)
        {
            dundasChart.ChartAreas[chartAreaName].AxisY.Interval = (double)vusersInterval;
        }

        /// <summary>
        /// Converts the axis interval back to a TimeSpan according to its type. Any type not
        /// listed, Seconds included, is treated as whole seconds, so fractional values are
        /// truncated.
        /// </summary>
        public System.TimeSpan GetXAxisInterval()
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

        public void UnsubscribeEvents()
        {

        }

        public void Redraw()
        {
        }

        public void SetWarningMessage(string strWarning)
        {

        }

        public System.DateTime ResolveXValue(int xCoordinate)
        {
            return DateTime.Now;
        }

        public double ResolveYValue(int yCoordinate)
        {
            return 0;
        }

        /// <summary>
        /// An image name that is already registered is ignored, so the first bitmap added under
        /// that name is kept.
        /// </summary>
        public void AddImage(string imageName, Bitmap imageBitMap)
        {
            if (dundasChart.Images.GetIndex(imageName) == -1)
            {
                dundasChart.Images.Add(new NamedImage(imageName, imageBitMap));
            }
        }

        #endregion
        void IToolTipChartOperations.SetToolTipText(string str)
        { }

        void IToolTipChartOperations.ShowToolTip()
        {}

        void IToolTipChartOperations.HideToolTip()
        {}


        public bool IsDeleteEnabled
        {
            get { return isDeleteEnabled; }
            set { isDeleteEnabled = value; }
        }

        public bool IsFullSizeMode
        {
            get { return isFullSizeMode; }
            set { isFullSizeMode = value; }
        }

        public bool IsReadOnlyMode
        {
            get { return isReadOnlyMode; }
            set { isReadOnlyMode = value; }
        }

        public bool IsSplitEnabled
        {
            get { return isSplitEnabled; }
            set { isSplitEnabled = value; }
        }

        /// <summary>
        /// Edit mode is reported as always enabled, and assignments to it are ignored.
        /// </summary>
        bool ISchedulerGraphControl.IsEditEnabled
        {
            get { return true; }
            set {}
        }


        /// <summary>
        /// The pixel coordinates are parsed with int.Parse, so empty or non-numeric hidden field
        /// values throw FormatException.
        /// </summary>
        public void btnDundasChartSeriesClickedPostBack_Clicked(object sender, EventArgs e)
        {
            int intX = int.Parse(hidDundasClicked_X.Value);
            int intY = int.Parse(hidDundasClicked_Y.Value);
            // hit-test on the chart, get the found series and point
            HitTestResult result = dundasChart.HitTest(intX, intY);
            // get the series and point
            if (result != null)
            {
                Series s = result.Series;
                if (s != null)
                {
                    // The hit point is looked up by series name and point index, then cast to
                    // BaseDataPoint. This relies on the chart's points being BaseDataPoint
                    // instances.
                    DataPoint point = dundasChart.Series[s.Name].Points[result.PointIndex];
                    if (point != null)
                    {
                        BaseDataPoint baseDataPoint = (BaseDataPoint)point;
                        SchedMouseEventArgs schedMouseEventArgs = new SchedMouseEventArgs(intX, intY);
                        baseDataPoint.MouseDown(sender, schedMouseEventArgs);
                    }
                }
            }
            // The steps from here run whether or not a point was hit: re-layout with the stored
            // model, raise the change event, then notify the page.
            RecalculteLayOut(m_chartDataModel, null);
            FireSchedulerGraphActionEvent("series_click");
            ((Scheduler)Page).AfterSelectedLineChange();
            ScriptManager.RegisterClientScriptBlock(this.Page, GetType(), Guid.NewGuid().ToString(), "ScrollMoveDown();", true); //IE bad rendering after edit argument
        }


        /// <summary>
        /// Re-lays out the chart with the last stored model, which does nothing if none has been
        /// set, then has the Scheduler page resize its action list container.
        /// </summary>
        public void RefreshGraph()
        {

            RecalculteLayOut(m_chartDataModel, null);
            ((Scheduler)Page).ChangeListActionContainerSize();
        }


        /// <summary>
        /// The action text is not passed on. Subscribers always receive EventArgs.Empty.
        /// </summary>
        private void FireSchedulerGraphActionEvent(string action)
        {
            if (OnGraphSeriesLineChanged != null)
            {
                OnGraphSeriesLineChanged(this, EventArgs.Empty);
            }
        }
    }
}
