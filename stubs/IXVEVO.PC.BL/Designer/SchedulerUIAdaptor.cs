// Stand-in for the scheduler library's page side (SchedulerUI): the controls a page gives it (grid, graph, workload info), their events, and the adaptor that fills them from a test's schedule and applies their choices to it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Dundas.Charting.WebControl;
using SchedulerUI.Adaptors.GraphAdaptor;
using SchedulerUI.Events;
using SchedulerUI.SchedulerDataModel;
using SchedulerUI.UIData;

namespace SchedulerUI.Events
{
    public partial class GridActionEventArgs : EventArgs
    {
        public GridActionEventArgs(int rowId)
        {
            RowId = rowId;
        }

        public int RowId { get; private set; }
    }

    public partial class SelectionChangedEventArgs : EventArgs
    {
    }

    public partial class CopyGroupSchedulerEventArgs : EventArgs
    {
    }

    public partial class RunModeEventArgs : EventArgs
    {
        public RunModeEventArgs(RunMode runMode)
        {
            RunMode = runMode;
        }

        public RunMode RunMode { get; private set; }
    }

    public partial class SchedulerModeEventArgs : EventArgs
    {
        public SchedulerModeEventArgs(SchedulerMode schedulerMode)
        {
            SchedulerMode = schedulerMode;
        }

        public SchedulerMode SchedulerMode { get; private set; }
    }

    public partial class GroupSchedulerEventArgs : EventArgs
    {
        public GroupSchedulerEventArgs(ManualSchedulerType manualSchedulerType)
        {
            ManualSchedulerType = manualSchedulerType;
        }

        public ManualSchedulerType ManualSchedulerType { get; private set; }
    }

    public partial class WaitForAllGroupsToInitEventArgs : EventArgs
    {
        public WaitForAllGroupsToInitEventArgs(bool isWaitForAllGroupsToInit)
        {
            IsWaitForAllGroupsToInit = isWaitForAllGroupsToInit;
        }

        public bool IsWaitForAllGroupsToInit { get; private set; }
    }

    public partial class ManualSchedulerSelectedEventArgs : EventArgs
    {
    }

    public partial class SaveSchedulerNameEventArgs : EventArgs
    {
    }

    public partial class ChartLineTypeEventArgs : EventArgs
    {
    }

    public partial class LegendItemEventArgs : EventArgs
    {
    }

    public partial class ChartEditModeEventArgs : EventArgs
    {
    }

    public partial class ChartShowModeEventArgs : EventArgs
    {
    }

    public partial class DynamicDataPointEventArgs : EventArgs
    {
    }
}

namespace SchedulerUI.UIData
{
    public enum ShowMode
    {
        All,
        Selected
    }
}

namespace SchedulerUI.Adaptors.GraphAdaptor
{
    public enum ChartEditMode
    {
        View,
        Edit
    }

    public enum LegendItemState
    {
        Default,
        Editable,
        Selected,
        running,
        finished,
        total
    }

    public enum MessageSeverity
    {
        Information,
        Warning,
        Error
    }

    public partial class LegendItem
    {
    }

    public partial interface IChartOperations
    {
    }

    public partial interface IToolTipChartOperations
    {
        void SetToolTipText(string str);
        void ShowToolTip();
        void HideToolTip();
    }

    /// <summary>The graph's times are dates counted from this one.</summary>
    public static partial class DateTimeConverter
    {
        public static readonly DateTime InitDateTime = new DateTime(2000, 1, 1);

        public static TimeSpan GetTimeSpanFromInit(DateTime time)
        {
            return time - InitDateTime;
        }
    }

    /// <summary>The graph's extent: its last time and its most Vusers.</summary>
    public partial class ChartDataModel
    {
        public DateTime MaxTimeXValue { get; set; }
        public double MaxYValue { get; set; }
    }

    /// <summary>A span between the time axis' marks.</summary>
    public partial class DateTimeInterval
    {
        public DateTimeInterval(int totalMinutes)
        {
            TotalMinutes = totalMinutes;
        }

        public int TotalMinutes { get; private set; }

        public double Value
        {
            get { return TotalMinutes; }
        }

        public DateTimeIntervalType Type
        {
            get { return DateTimeIntervalType.Minutes; }
        }
    }

    /// <summary>Picks the time axis' marks: about ten over the graph's time.</summary>
    public partial class IntervalHandler
    {
        private static readonly int[] Steps = { 1, 2, 5, 10, 15, 30, 60, 120, 240, 720, 1440 };

        public IntervalHandler(DateTime maxTime)
        {
            AutoInterval = true;
        }

        public bool AutoInterval { get; set; }

        public DateTimeInterval GetInterval(DateTime maxTime)
        {
            var minutes = DateTimeConverter.GetTimeSpanFromInit(maxTime).TotalMinutes;
            var step = Steps.FirstOrDefault(s => minutes / s <= 10);
            return new DateTimeInterval(step == 0 ? Steps.Last() : step);
        }
    }

    /// <summary>How far a dragged point moves at a time.</summary>
    public partial class DynamicDataPoint
    {
        public static TimeSpan MovementGranularity { get; set; }
        public static TimeSpan FinnerMovementGranularity { get; set; }
    }

    public partial class SchedMouseEventArgs : EventArgs
    {
        public SchedMouseEventArgs(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; private set; }
        public int Y { get; private set; }
    }

    /// <summary>A point of a schedule's graph.</summary>
    public partial class BaseDataPoint : DataPoint
    {
        public BaseDataPoint(double xValue, double yValue)
            : base(xValue, yValue)
        {
        }

        /// <summary>The graph is edited in the grid; a click on a point changes nothing.</summary>
        public void MouseDown(object sender, SchedMouseEventArgs e)
        {
        }
    }

    /// <summary>The part of the graph in view.</summary>
    public partial class ViewFrame
    {
        public ViewFrame(DateTime minXValue, DateTime maxXValue, int minYValue, int maxYValue)
        {
            MinXValue = minXValue;
            MaxXValue = maxXValue;
            MinYValue = minYValue;
            MaxYValue = maxYValue;
        }

        public DateTime MinXValue { get; private set; }
        public DateTime MaxXValue { get; private set; }
        public int MinYValue { get; private set; }
        public int MaxYValue { get; private set; }
    }
}

namespace SchedulerUI
{
    public enum ChartLineType
    {
        Line,
        Step
    }

    public delegate void GetGroupRunTimeDlg(string groupName, out int seconds);
    public delegate void GetRunModeDefaultTypeDlg(out DurationMode durationMode);
    public delegate void GetScenarioRunTimeDlg(out int seconds);
    public delegate void GroupVusersAmountChangedDlg(string groupName, int vusersAmount);
    public delegate void ManualSchedulerTypeChangedDlg(ManualSchedulerType schedulerType);
    public delegate void PauseSchedulerDlg();
    public delegate void ResumeSchedulerDlg();
    public delegate void SchedulerClassicModeChangedDlg(bool isClassic);
    public delegate void SchedulerDataChangedDlg();
    public delegate void SchedulerGroupSelectionChangedDlg(string selectedGroup);
    public delegate void SchedulerStartTimeChangedDlg(StartModeType startMode, int delayInSeconds, DateTime schedulerStartTime);
    public delegate void TotalVusersAmountChangedDlg(int totalVusersAmount);

    public partial class ActiveGroupChangedEventArgs : EventArgs
    {
    }

    public partial class ManualSchedulerEventArgs : EventArgs
    {
    }

    /// <summary>The grid that lists a schedule's steps and edits the chosen one.</summary>
    public partial interface ISchedulerGridControl
    {
        bool IsClassicPercentageMode { set; }
        bool AddActionEnabled { get; set; }
        bool DeleteActionEnabled { get; set; }
        bool EditActionEnabled { get; set; }
        event EventHandler<GridActionEventArgs> OnSelectedRawChanged;
        void SetSchedulerDataModel(LTSchedulerData schedulerDataModel);
        void Clear();
        int AddRow(SchedulerAction actionToShow);
        void SetSchedulerName(string name);
    }

    /// <summary>The graph of the schedules' Vusers over time.</summary>
    public partial interface ISchedulerGraphControl
    {
        bool IsEditEnabled { get; set; }
        void SetGraphTitle(string title);
        void DisplayMessageBox(MessageSeverity severity, string message);
        bool DisplayYesNoMessageBox(MessageSeverity severity, string message);
        void SetSchedulerDataModel(LTSchedulerData schedulerDataModel);
        void Clear();
        bool AddSeries(Series series);
        void AddSeriesToLegend(Series series, LegendItemState legendItemState);
        void RecalculteLayOut(ChartDataModel chartDataModel, SelectionState selectionState);
    }

    /// <summary>Where the page says which schedule the test has (its workload type).</summary>
    public partial interface ISchedulerInfoControl
    {
        event EventHandler<GroupSchedulerEventArgs> GroupSchedulerSelected;
        event EventHandler<SchedulerModeEventArgs> ActiveManualSchedulerModeChanged;
        event EventHandler<WaitForAllGroupsToInitEventArgs> OnInitGroupsChanged;
        /// <summary>The schedules' start mode (SchedulersData.SchedulersStartMode) was changed.</summary>
        event EventHandler OnUpdateStartMode;
        void SetSchedulerDataModel(LTSchedulerData schedulerDataModel);
    }

    /// <summary>The page that shows a schedule.</summary>
    public partial interface ISchedulerUIManager
    {
        bool IsSchedulerByGroups { get; set; }
        ISchedulerGridControl GetSchedulerGridControl();
        ISchedulerGraphControl GetSchedulerGraphControl();
        ISchedulerInfoControl GetSchedulerInfoControl();
    }

    /// <summary>Shows a test's schedule in the page's controls and applies their choices to it.</summary>
    public partial class SchedulerUIAdaptor
    {
        private readonly ISchedulerUIManager _manager;
        private LTSchedulerData _data;

        public SchedulerUIAdaptor(ISchedulerUIManager manager)
        {
            _manager = manager;
        }

        /// <summary>The schedule shown; setting it fills the controls and listens to them.</summary>
        public LTSchedulerData LTSchedulerData
        {
            get { return _data; }
            set
            {
                _data = value;
                var info = _manager.GetSchedulerInfoControl();
                if (info != null)
                {
                    info.SetSchedulerDataModel(_data);
                    info.GroupSchedulerSelected += (sender, e) => _data.SetManualSchedulerType(e.ManualSchedulerType);
                    info.ActiveManualSchedulerModeChanged += (sender, e) => _data.SetSchedulerMode(e.SchedulerMode);
                    info.OnInitGroupsChanged += (sender, e) => _data.ActiveManualScheduler.GroupsScheduler.IsInitAllBeforeStart = e.IsWaitForAllGroupsToInit;
                    info.OnUpdateStartMode += (sender, e) => _data.RaiseSchedulerDataChanged(sender, new DataChangedEventArgs(_data));
                }
                var grid = _manager.GetSchedulerGridControl();
                if (grid != null)
                    grid.OnSelectedRawChanged += (sender, e) => SelectRow(e.RowId);
                _data.SchedulerDataChanged += (sender, e) => Refresh(true);
                Refresh(false);
            }
        }

        private void SelectRow(int rowId)
        {
            var scheduler = _data.ActiveBaseScheduler;
            if (scheduler == null)
                return;
            var actions = scheduler.ToList();
            if (rowId >= 0 && rowId < actions.Count)
                scheduler.SelectedAction = actions[rowId];
            Refresh(true);
        }

        /// <summary>The grid lists the shown schedule's steps (and, after a change, the page shows its name); the graph draws every schedule in force.</summary>
        private void Refresh(bool changed)
        {
            var grid = _manager.GetSchedulerGridControl();
            if (grid != null)
            {
                grid.SetSchedulerDataModel(_data);
                grid.Clear();
                var scheduler = _data.ActiveBaseScheduler;
                grid.AddActionEnabled = scheduler != null;
                grid.EditActionEnabled = scheduler != null && scheduler.SelectedAction != null;
                grid.DeleteActionEnabled = scheduler != null && !scheduler.IsFixedAction(scheduler.SelectedAction);
                if (scheduler != null)
                {
                    foreach (var action in scheduler)
                        grid.AddRow(action);
                    if (changed)
                        grid.SetSchedulerName(scheduler.BaseSchedulerName);
                }
            }
            var graph = _manager.GetSchedulerGraphControl();
            if (graph != null)
            {
                graph.SetSchedulerDataModel(_data);
                graph.Clear();
                var schedulers = _data.ActiveManualSchedulerType == ManualSchedulerType.Goals ? new List<BaseScheduler>() : _data.CurrentScheduler.GetBaseSchedulers();
                var series = schedulers.Select(Series).ToList();
                var points = series.SelectMany(s => s.Points).ToList();
                var model = new ChartDataModel
                {
                    MaxTimeXValue = points.Count == 0 ? DateTimeConverter.InitDateTime : DateTime.FromOADate(points.Max(p => p.XValue)),
                    MaxYValue = points.Count == 0 ? 0 : points.Max(p => p.YValues[0])
                };
                graph.RecalculteLayOut(model, _data.Selection);
                for (var i = 0; i < series.Count; i++)
                {
                    // the legend settles whether the line shows before the line is drawn
                    graph.AddSeriesToLegend(series[i], schedulers[i] == _data.ActiveBaseScheduler ? LegendItemState.Selected : LegendItemState.Editable);
                    graph.AddSeries(series[i]);
                }
            }
        }

        /// <summary>The schedule's graph line: where it starts, then each step's points.</summary>
        private static Series Series(BaseScheduler scheduler)
        {
            var series = new Series(scheduler.BaseSchedulerName);
            var origin = scheduler.Vectors();
            series.Points.Add(new BaseDataPoint(origin.XValue, origin.YValues[0]));
            foreach (var point in scheduler.SelectMany(a => a.ActionVector))
                series.Points.Add(new BaseDataPoint(point.XValue, point.YValues[0]));
            return series;
        }
    }
}
