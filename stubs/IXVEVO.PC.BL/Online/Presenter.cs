// Stand-in for the server's online presentation model of a running test: one presenter per run answers for all its panes (run data, Vuser states, graphs and legends, transactions, output messages, groups, topology); what a user chooses (filters, visible graphs, collapsed groups, message requests) is kept in the user's session, and the data comes from the in-memory run.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Web;
using System.Xml;
using IXVEVO.Cntrl.Online.Model;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.LT.Model;
using IXVEVO.PC.Online.Model;
using IXVEVO.PC.Online.PresentationModel.Exceptions;
using IXVEVO.PC.Online.PresentationModel.Interface;
using IXVEVO.PC.Online.PresentationModel.Model;

namespace IXVEVO.PC.Online.PresentationModel.Interface
{
    public partial interface IMainPresenter
    {
        bool IsStoppingState { get; }
        bool IsFinishedState { get; }
        bool IsOffline { get; }
        bool RunEndingSoon { get; }
        RunStatus GetRunState();
    }

    public partial interface IRunDataPresenter
    {
        void RefreshRunData();
        ClientOnlineSummaryData GetOnlineSummaryData();
        ClientOfflineSummaryData GetOfflineSummaryData(Web.Model.Api.IRun run);
        List<RunDataItem> GetRunDataItems();
    }

    public partial interface IRunStatusPresenter
    {
        event EventHandler RunStatusDataChanged;
        int RunId { get; }
        string VusersStateFilterValue { get; }
        void RefreshRunStatusData();
        bool IsNewHashCode();
        List<VusersStatesRow> GetVusersStatesRows();
        object GetVusersStatesRowsAllExpanded();
        VusersStates GetVusersStates();
        void CollapseOrExpandGroup(string groupName);
        void ChangeVusersState(VusersOperationType operationType, OnlineVusersOperationParams parameters, VuserState fromState);
        void UpdateVusersStateFilter(string filter);
    }

    public partial interface ITransactionsPresenter
    {
        string TransactionsFilterValue { get; }
        void RefreshTransactionsData();
        List<Transaction> GetTransactions();
        ClientOnlineTransactionData GetClientTransactions(int offset, int length, string sort, string filter);
        void UpdateTransactionFilter(string filter);
    }

    public partial interface IOutputSummaryPresenter
    {
        event EventHandler RunOutputAggregateMessagesDataChanged;
        string AggregateMessagesFilterValue { get; }
        List<AggregateMessage> GetAggregateMessages();
        void RefreshAggregateMessagesData();
        void UpdateAggregateMessagesFilter(string filter);
    }

    public partial interface IOutputDetailedPresenter
    {
        event EventHandler RunOutputDetailedMessagesDataChanged;
        DetailedOutputRequest CurrentDetailedOutputRequest { get; }
        long DetailedMessageTotalCount { get; }
        List<DetailedMessage> GetDetailedMessages();
        string GetScriptNameByScriptId(int scriptId);
        void CreateNewDetailedRequest(ErrorMessageType messageType, int scriptId);
        void RefreshDetailedMessagesData(DetailedOutputRequest request, bool force);
        void OutputDetailsSortChange(ErrorMessagesOrder order);
        void OutputDetailsPageIndexChange(int start, int count);
        void OutputDetailsFilterChange(ErrorMessagesFilter filter);
        void ClearOutputMessages();
    }

    public partial interface IRunViewPresenter
    {
        int LoadTestId { get; }
        string LoadTestName { get; }
        bool IsMainPresenter { get; }
        string TopologyId { get; set; }
        void RefreshOnlineData();
    }

    public partial interface IGraphsPresenter
    {
        string GlobalGraphsFilter { get; set; }
        bool IsClientGraphsUsed { get; set; }
        Graph GetSelectedGraph();
        List<IGraph> GetVisibleGraphs();
        MergedGraph GetMergedGraph(string mergedGraphId);
        void ReorderVisibleGraphs(List<string> graphIds);
        void SelectGraphWithMeasurement(string graphId, string measurementId);
        ClientOnlineData GetClientData(string selectedMergedGraphId, bool ignoreDataChange);
        ClientGraphMeasurement GetClientMeasurement(string graphId, string measurementId, bool isMergedGraph);
        ClientGraphHistoryView GetTimeRange(string graphId, string timeRange, bool isOnlyDelta, bool isMergedGraph);
    }

    public partial interface IGraphListPresenter
    {
        int RunId { get; }
        Graph GetSelectedGraph();
        bool IsInVisibleGraphs(string graphId);
        void RefreshGraphListData();
        void SelectGraph(string graphId);
        void ReplaceGraph(string graphId, string graphIdToReplace);
        void ReplaceGraphsPositionOnVisibleGraphs(string graphId, string otherGraphId);
        void ToggleCategory(string categoryName);
        Graph DuplicateGraph(string graphId, string mergedGraphId);
        void DeleteGraph(string graphId);
    }

    public partial interface IToolbarPresenter
    {
        int RunId { get; }
        int VisibleGraphsCount { get; }
        Graph GetSelectedGraph();
        List<IGraph> GetVisibleGraphs();
        void ChangeNumberOfGraphs(int count);
        void RenameGraph(string graphId, string newName, bool isMergedGraph);
        NetworkBreakdownOptions[] GetValidBreakdownOptions(NetworkGraph graph);
        void ShowNetworkSegmentsAsArea(string measurementId);
        void ShowNetworkSegmentsAsPie(string measurementId);
        void ShowNetworkFullPath();
        void ShowNetworkSupPath(string measurementId);
        void UpdateGraphsSettings(string[] graphIds, int granularity, GraphTimeDisplayType timeDisplayType, GraphScaleType scaleType, GraphLineSyle lineStyle);
        void UpdateGraphsSettings(string[] graphIds, int granularity, GraphTimeDisplayType timeDisplayType, GraphScaleType scaleType, GraphLineSyle lineStyle, bool showDNS);
        void UpdateGraphsGranularity(int granularity);
    }

    public partial interface ILegendPresenter
    {
        ClientLegendData UpdateFilter(string graphId, bool isMergedGraph, string filter, bool? isFilterVisible, bool? isFilterHasAnomaly);
        void UpdateGlobalFilter(string filter, bool? isFilterVisible, bool? isFilterHasAnomaly);
        ClientLegendData LegendCommand(string graphId, bool isMergedGraph, int? currentPage, SortByColumn? sortByColumn);
        ClientGraphBoxData UpdateFilterMergedGraphEditorLayout(string mergedGraphId, string[] graphIdsToFilter);
        List<Measurement> GetLegendData();
        void SelectMeasurement(string measurementId);
        ClientMeasurementRequest ShowMeasurement(string measurementId);
        ClientMeasurementRequest HideMeasurement(string measurementId);
        ClientMeasurementRequest ShowMeasurementSleeve(string measurementId);
        ClientMeasurementRequest HideMeasurementSleeve(string measurementId);
        ClientMeasurementRequest BoldMeasurement(string measurementId);
        ClientMeasurementRequest ShowOnlyGivenMeasurement(string measurementId);
        ClientMeasurementRequest HideAllMeasurements();
        ClientMeasurementRequest SetMeasurementAsFavorite(string measurementId);
        ClientMeasurementRequest RemoveMeasurementFromFavorites(string measurementId);
        ClientMeasurementRequest ShowFavoriteMeasurements();
        ClientMeasurementRequest SetMeasurmentsAsFavorites();
        void ChangeMsrColor(string measurementId, Color color);
    }

    public partial interface ITopologyPresenter
    {
        IDictionary<string, string> GetMonitorsStatusVector(IList<string> nodeNames);
    }
}

namespace IXVEVO.PC.Online.PresentationModel.Presenter
{
    /// <summary>Called to save a presenter's layout.</summary>
    public delegate void PersistLayout(Presenter presenter);

    /// <summary>What one user has chosen in the online view of one run.</summary>
    [Serializable]
    public partial class OnlineViewState
    {
        public string GraphsFilter = string.Empty;
        public string GroupsFilter = string.Empty;
        public string TransactionsFilter = string.Empty;
        public string AggregateFilter = string.Empty;
        public int ManagerPaneIndex;
        public int LayoutID;
        public string TopologyId;
        public bool IsClientGraphsUsed = true;
        public List<Graph> Graphs;
        public List<string> VisibleGraphIds = new List<string>();
        public string SelectedGraphId;
        public List<string> CollapsedCategories = new List<string>();
        public List<MergedGraph> MergedGraphs = new List<MergedGraph>();
        public List<string> CollapsedGroups = new List<string>();
        public int LastStatusHash;
        public DetailedOutputRequest DetailedRequest;
        public Dictionary<string, double> LastSentTime = new Dictionary<string, double>();
        [NonSerialized]
        public PersistLayout PersistLayout;
        public string TopologyGraphPrefix;
    }

    public partial class Presenter : IMainPresenter, IRunDataPresenter, IRunStatusPresenter, ITransactionsPresenter, IOutputSummaryPresenter, IOutputDetailedPresenter,
        IRunViewPresenter, IGraphsPresenter, IGraphListPresenter, IToolbarPresenter, ILegendPresenter, ITopologyPresenter
    {
        public const int DefaultVisibleGraphs = 4;
        private static readonly Dictionary<string, OnlineViewState> _views = new Dictionary<string, OnlineViewState>();
        private static readonly string[] Colors = { "#1F77B4", "#FF7F0E", "#2CA02C", "#D62728", "#9467BD", "#8C564B", "#E377C2", "#7F7F7F" };

        public event EventHandler RunStatusDataChanged = delegate { };
        public event EventHandler RunOutputAggregateMessagesDataChanged = delegate { };
        public event EventHandler RunOutputDetailedMessagesDataChanged = delegate { };

        /// <summary>This user's choices for the run (kept in the session; shared by all the session's requests).</summary>
        internal OnlineViewState View
        {
            get
            {
                var key = "OnlineView_" + Run.Id;
                var session = HttpContext.Current == null ? null : HttpContext.Current.Session;
                lock (_views)
                {
                    var view = session != null ? session[key] as OnlineViewState : (_views.ContainsKey(key) ? _views[key] : null);
                    if (view == null)
                    {
                        view = new OnlineViewState();
                        if (session != null)
                            session[key] = view;
                        else
                            _views[key] = view;
                    }
                    if (view.Graphs == null)
                        CreateGraphs(view);
                    return view;
                }
            }
        }

        private OnlineRunSeed Feed
        {
            get { return OnlineSeed.Of(Run.Id); }
        }

        private RunRecord LiveRun
        {
            get { return OnlineRuns.Find(Run.Id) ?? Run; }
        }

        #region Run

        public int RunId { get { return Run.Id; } }
        public int QcRunId { get { return Run.Id; } }
        public int LoadTestId { get { return Run.TestId; } }
        public bool IsMainPresenter { get { return true; } }
        public bool IsOnlinePopupPresenter { get { return false; } }
        public int AutoRefreshFrequency { get { return 5000; } }
        public long ElapsedTimeInSeconds { get; set; }
        public DiagnosticsConfig Diagnostics { get { return Feed.Diagnostics; } }

        public string LoadTestName
        {
            get
            {
                var test = LoadTestData.Data.Tests.FirstOrDefault(t => t.Id == Run.TestId);
                return test == null ? string.Empty : test.Name;
            }
        }

        public string TopologyId
        {
            get { return View.TopologyId; }
            set { View.TopologyId = value; }
        }

        public int LayoutID
        {
            get { return View.LayoutID; }
            set { View.LayoutID = value; }
        }

        public int ManagerPaneIndex
        {
            get { return View.ManagerPaneIndex; }
            set { View.ManagerPaneIndex = value; }
        }

        /// <summary>Called with the presenter when its layout changes.</summary>
        public PersistLayout PersistLayout
        {
            get { return View.PersistLayout; }
            set { View.PersistLayout = value; }
        }

        public bool IsStoppingState { get { return LiveRun.State == "Stopping"; } }
        public bool IsFinishedState { get { return RunData.FinishedStates.Contains(LiveRun.State); } }

        /// <summary>Ten minutes or less are left in the run's timeslot.</summary>
        public bool RunEndingSoon
        {
            get
            {
                var end = OnlineRuns.TimeslotEnd(LiveRun);
                return OnlineRuns.IsActive(LiveRun.State) && end.HasValue && end.Value - DateTime.Now <= TimeSpan.FromMinutes(10);
            }
        }

        public IMainPresenter GetMainPresenter() { return this; }
        public IRunDataPresenter GetRunDataPresenter() { return this; }
        public IRunStatusPresenter GetRunStatusPresenter() { return this; }
        public ITransactionsPresenter GetTransactionsPresenter() { return this; }
        public IOutputSummaryPresenter GetOutputSummaryPresenter() { return this; }
        public IOutputDetailedPresenter GetOutputDetailedPresenter() { return this; }
        public IRunViewPresenter GetRunViewPresenter() { return this; }
        public IGraphsPresenter GetGraphsPresenter() { return this; }
        public IGraphListPresenter GetGraphListPresenter() { return this; }
        public IToolbarPresenter GetToolbarPresenter() { return this; }
        public ILegendPresenter GetLegendPresenter() { return this; }
        public ITopologyPresenter GetTopologyPresenter() { return this; }

        public RunStatus GetRunState()
        {
            switch (LiveRun.State)
            {
                case "Initializing": return RunStatus.Initializing;
                case "Running": return RunStatus.Running;
                case "Stopping": return RunStatus.Stopping;
                case "Run Failure":
                case "Failed":
                case "Canceled": return RunStatus.Aborted;
                default: return RunStatus.Finished;
            }
        }

        /// <summary>An offline view shows a run that is over in the state the run list has.</summary>
        public void SetRunStateInOffline(Web.Model.Api.RunState state)
        {
        }

        /// <summary>Writes the user's choices (filters, visible and selected graphs, collapsed categories) under the root.</summary>
        public void SaveXmlData(XmlDocument document, XmlElement root)
        {
            var view = View;
            root.SetAttribute("GraphsFilter", view.GraphsFilter);
            root.SetAttribute("GroupsFilter", view.GroupsFilter);
            root.SetAttribute("TransactionsFilter", view.TransactionsFilter);
            root.SetAttribute("SelectedGraph", view.SelectedGraphId ?? string.Empty);
            root.SetAttribute("VisibleGraphs", string.Join(";", view.VisibleGraphIds));
            root.SetAttribute("CollapsedCategories", string.Join(";", view.CollapsedCategories));
        }

        /// <summary>Reads what SaveXmlData wrote; graphs that the run doesn't have are left out.</summary>
        public void LoadXmlData(XmlDocument document, XmlElement root)
        {
            if (root == null)
                return;
            var view = View;
            view.GraphsFilter = root.GetAttribute("GraphsFilter");
            view.GroupsFilter = root.GetAttribute("GroupsFilter");
            view.TransactionsFilter = root.GetAttribute("TransactionsFilter");
            var visible = root.GetAttribute("VisibleGraphs").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Where(id => view.Graphs.Any(g => g.ID == id)).ToList();
            if (visible.Count > 0)
                view.VisibleGraphIds = visible;
            var selected = root.GetAttribute("SelectedGraph");
            if (view.VisibleGraphIds.Contains(selected))
                view.SelectedGraphId = selected;
            view.CollapsedCategories = root.GetAttribute("CollapsedCategories").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        private void Persist()
        {
            var persist = View.PersistLayout;
            if (persist != null)
                persist(this);
        }

        #endregion

        #region Run data

        private double Elapsed
        {
            get
            {
                var run = LiveRun;
                if (!run.StartTime.HasValue)
                    return 0;
                return ((run.EndTime.HasValue && !OnlineRuns.IsActive(run.State) ? run.EndTime.Value : DateTime.Now) - run.StartTime.Value).TotalSeconds;
            }
        }

        /// <summary>How many of the controller's samples have arrived.</summary>
        private int Samples(int available)
        {
            return Math.Min(available, (int)(Elapsed / Math.Max(1, Feed.IntervalSeconds)) + 1);
        }

        public void RefreshRunData()
        {
            OnlineRuns.Find(Run.Id);
        }

        private ClientOnlineSummaryData Summary(ClientOnlineSummaryData data)
        {
            var feed = Feed;
            int running;
            lock (StandInData.Sync)
                running = OnlineRuns.IsActive(LiveRun.State) ? VuserData.For(LiveRun).Running : 0;
            var hits = feed.Hits.Take(Samples(feed.Hits.Count)).ToList();
            var throughput = feed.Throughput.Take(Samples(feed.Throughput.Count)).ToList();
            var errors = feed.Errors.Take(Samples(feed.Errors.Count)).Sum();
            var passed = feed.Transactions.Values.Sum(t => t.Passed.Take(Samples(t.Passed.Count)).Sum());
            var failed = feed.Transactions.Values.Sum(t => t.Failed.Take(Samples(t.Failed.Count)).Sum());
            data.State = LiveRun.State;
            data.ElapsedTime = new ClientSummaryValue { Name = "Elapsed Time", ValueText = TimeSpan.FromSeconds(Math.Floor(Elapsed)).ToString() };
            data.RunningVusers = new ClientSummaryValue { Name = "Running Vusers", ValueText = running.ToString() };
            data.HitsPerSecond = new ClientSummaryValue { Name = "Hits/sec", ValueText = (hits.Count == 0 ? 0 : hits.Average()).ToString("0.##") };
            data.ThroughputPerSecond = new ClientSummaryValue { Name = "Throughput/sec", ValueText = (throughput.Count == 0 ? 0 : throughput.Average()).ToString("0.##") };
            data.PassedTransactionsNum = new ClientSummaryValue { Name = "Passed Transactions", ValueText = passed.ToString() };
            data.FailedTransactionsNum = new ClientSummaryValue { Name = "Failed Transactions", ValueText = failed.ToString() };
            data.ErrorsNum = new ClientSummaryValue { Name = "Errors", ValueText = errors.ToString() };
            return data;
        }

        public ClientOnlineSummaryData GetOnlineSummaryData()
        {
            return Summary(new ClientOnlineSummaryData());
        }

        public ClientOfflineSummaryData GetOfflineSummaryData(Web.Model.Api.IRun run)
        {
            return (ClientOfflineSummaryData)Summary(new ClientOfflineSummaryData());
        }

        public List<RunDataItem> GetRunDataItems()
        {
            var items = new List<RunDataItem>
            {
                new RunDataItem { DataType = OnlineRunData.RunDataType.ElapsedTime, Value = Math.Floor(Elapsed) },
                new RunDataItem { DataType = OnlineRunData.RunDataType.RunningVusers, Value = GetOnlineSummaryData().RunningVusers.ValueText }
            };
            if (Feed.GoalScheduler && OnlineRuns.IsActive(LiveRun.State))
                items.Add(new RunDataItem { DataType = OnlineRunData.RunDataType.GoalSchedulerTargetUnreachable, Value = "The goal was not reached: add Vusers or load generators." });
            return items;
        }

        #endregion

        #region Vusers status

        public string VusersStateFilterValue { get { return View.GroupsFilter; } }

        public void UpdateVusersStateFilter(string filter)
        {
            View.GroupsFilter = filter ?? string.Empty;
        }

        public void RefreshRunStatusData()
        {
            if (IsNewHashCode())
                RunStatusDataChanged(this, EventArgs.Empty);
        }

        private List<VuserRecord> Vusers()
        {
            lock (StandInData.Sync)
                return LiveRun.StartTime.HasValue ? VuserData.For(LiveRun).Vusers.ToList() : new List<VuserRecord>();
        }

        private static int[] Counts(IEnumerable<VuserRecord> vusers)
        {
            var counts = new int[VusersStatesColumns.NUMBER_OF_STATE_COLUMNS];
            foreach (var vuser in vusers)
            {
                var column = VusersStatesColumns.VuserStateToColumnState(vuser.State);
                if (column != VusersStatesColumn.None)
                    counts[(int)column]++;
            }
            return counts;
        }

        /// <summary>A row per group whose name contains the filter, and under an expanded group a row per load generator.</summary>
        private List<VusersStatesRow> Rows(bool allExpanded)
        {
            var vusers = Vusers();
            var rows = new List<VusersStatesRow>();
            List<string> groups;
            lock (StandInData.Sync)
                groups = OnlineGroups.Of(Run.Id).Select(g => g.Name).ToList();
            foreach (var group in groups.Where(g => g.IndexOf(View.GroupsFilter ?? "", StringComparison.OrdinalIgnoreCase) >= 0))
            {
                var collapsed = !allExpanded && View.CollapsedGroups.Contains(group);
                rows.Add(new VusersStatesRow { GroupName = group, IsGroupRow = true, IsCollapsed = collapsed, Counts = Counts(vusers.Where(v => v.Group == group)) });
                if (!collapsed)
                    foreach (var lg in vusers.Where(v => v.Group == group).Select(v => v.LoadGenerator).Distinct().OrderBy(n => n))
                        rows.Add(new VusersStatesRow { GroupName = group, LgName = lg, Counts = Counts(vusers.Where(v => v.Group == group && v.LoadGenerator == lg)) });
            }
            return rows;
        }

        public List<VusersStatesRow> GetVusersStatesRows()
        {
            return Rows(false);
        }

        public object GetVusersStatesRowsAllExpanded()
        {
            var rows = Rows(true);
            var states = GetVusersStates();
            return new
            {
                ColumnHeaders = new[] { VusersStatesColumns.GetNameColumnHeader() }.Concat(Enumerable.Range(0, VusersStatesColumns.NUMBER_OF_STATE_COLUMNS).Select(VusersStatesColumns.GetStateColumnHeader)).ToList(),
                ColumnTotals = Enumerable.Range(0, VusersStatesColumns.NUMBER_OF_STATE_COLUMNS).Select(i => states.GetTotalVuserQuantityForStates(VusersStatesColumns.GetAllVuserStatesForColumn(i), true)).ToList(),
                DataSource = rows.Select(r => new { r.GroupName, r.LgName, r.IsGroupRow, r.ItemName, r.Counts }).ToList()
            };
        }

        public VusersStates GetVusersStates()
        {
            return new VusersStates { Counts = Vusers().GroupBy(v => v.State).ToDictionary(g => g.Key, g => g.Count()) };
        }

        public bool IsNewHashCode()
        {
            var hash = string.Join("|", Rows(false).Select(r => r.ToJSON())).GetHashCode();
            var changed = hash != View.LastStatusHash;
            View.LastStatusHash = hash;
            return changed;
        }

        public void CollapseOrExpandGroup(string groupName)
        {
            if (!View.CollapsedGroups.Remove(groupName))
                View.CollapsedGroups.Add(groupName);
        }

        /// <summary>Does the operation on Vusers of the group (and load generator) that are in the state.</summary>
        public void ChangeVusersState(VusersOperationType operationType, OnlineVusersOperationParams parameters, VuserState fromState)
        {
            VuserState to;
            switch (operationType)
            {
                case VusersOperationType.INIT: to = VuserState.Ready; break;
                case VusersOperationType.RUN: to = VuserState.Run; break;
                case VusersOperationType.PAUSE: to = VuserState.Paused; break;
                case VusersOperationType.GRADUAL_STOP: to = VuserState.GradualExiting; break;
                case VusersOperationType.STOP: to = VuserState.Stopped; break;
                case VusersOperationType.RESET: to = VuserState.Down; break;
                default: return;
            }
            var run = LiveRun;
            if (!OnlineRuns.IsActive(run.State))
                throw new LT.Model.Exceptions.RunIsNotActiveException(string.Format("Run {0} is not active.", run.Id));
            lock (StandInData.Sync)
                VuserData.For(run).Move(parameters.GroupName, parameters.LGName, parameters.VusersNum, new[] { fromState }, to);
            RunStatusDataChanged(this, EventArgs.Empty);
        }

        #endregion

        #region Transactions

        public string TransactionsFilterValue { get { return View.TransactionsFilter; } }

        public void UpdateTransactionFilter(string filter)
        {
            View.TransactionsFilter = filter ?? string.Empty;
        }

        public void RefreshTransactionsData()
        {
            OnlineRuns.Find(Run.Id);
        }

        /// <summary>The run's transactions so far whose names contain the filter.</summary>
        public List<Transaction> GetTransactions()
        {
            var list = new List<Transaction>();
            foreach (var pair in Feed.Transactions.Where(t => t.Key.IndexOf(View.TransactionsFilter ?? "", StringComparison.OrdinalIgnoreCase) >= 0))
            {
                var times = pair.Value.ResponseTimes.Take(Samples(pair.Value.ResponseTimes.Count)).ToList();
                list.Add(new Transaction
                {
                    Name = pair.Key, Script = pair.Value.Script,
                    Passed = pair.Value.Passed.Take(Samples(pair.Value.Passed.Count)).Sum(),
                    Failed = pair.Value.Failed.Take(Samples(pair.Value.Failed.Count)).Sum(),
                    Min = times.Count == 0 ? 0 : times.Min(), Max = times.Count == 0 ? 0 : times.Max(),
                    Avg = times.Count == 0 ? 0 : Math.Round(times.Average(), 3), Last = times.Count == 0 ? 0 : times.Last()
                });
            }
            return list;
        }

        /// <summary>A page of the transactions whose names contain the filter, sorted by "Field [desc]".</summary>
        public ClientOnlineTransactionData GetClientTransactions(int offset, int length, string sort, string filter)
        {
            UpdateTransactionFilter(filter);
            IEnumerable<Transaction> transactions = GetTransactions();
            var parts = (sort ?? "Name").Split(' ');
            var property = typeof(Transaction).GetProperty(parts[0]) ?? typeof(Transaction).GetProperty("Name");
            transactions = parts.Length > 1 && parts[1].StartsWith("desc", StringComparison.OrdinalIgnoreCase)
                ? transactions.OrderByDescending(t => property.GetValue(t, null)) : transactions.OrderBy(t => property.GetValue(t, null));
            var all = transactions.ToList();
            return new ClientOnlineTransactionData { TotalCount = all.Count, Transactions = all.Skip(offset).Take(length > 0 ? length : all.Count).Cast<ClientOnlineTransaction>().ToList() };
        }

        #endregion

        #region Messages

        private List<DetailedMessage> Messages()
        {
            var scripts = OnlineGroups.Of(Run.Id);
            var cleared = OnlineRunMessages.ClearedBefore(Run.Id);
            var elapsed = Elapsed;
            long id = 0;
            return Feed.Messages.Select(m => new { m, id = ++id }).Where(x => x.m.Offset <= elapsed && x.id > cleared).Select(x =>
            {
                var group = scripts.FirstOrDefault(g => g.Name == x.m.Group);
                ErrorMessageType type;
                Enum.TryParse(x.m.Type, out type);
                return new DetailedMessage
                {
                    MessageId = x.id, Time = TimeSpan.FromSeconds(x.m.Offset).ToString(), ScriptId = group == null || group.Script == null ? -1 : group.Script.ID,
                    ScriptName = group == null || group.Script == null ? x.m.Group : group.Script.Name, HostName = x.m.Host, VuserName = x.m.Vuser.ToString(),
                    MessageType = type, MessageTypeText = type.ToString(), Action = x.m.Action, Iteration = x.m.Iteration, LineNum = x.m.Line, MessageCode = x.m.Code, OutputMessage = x.m.Text
                };
            }).ToList();
        }

        private static object Field(DetailedMessage message, ErrorMessagesField field)
        {
            switch (field)
            {
                case ErrorMessagesField.MessageId: return message.MessageId;
                case ErrorMessagesField.Time: return message.Time;
                case ErrorMessagesField.ScriptName: return message.ScriptName;
                case ErrorMessagesField.HostName: return message.HostName;
                case ErrorMessagesField.ActionName: return message.Action;
                case ErrorMessagesField.IterationId: return message.Iteration;
                case ErrorMessagesField.Vuser:
                case ErrorMessagesField.VuserName: return message.VuserName;
                case ErrorMessagesField.LineNum: return message.LineNum;
                case ErrorMessagesField.MessageText: return message.OutputMessage;
                case ErrorMessagesField.MessageType: return message.MessageType;
                case ErrorMessagesField.MessageCode: return message.MessageCode;
                default: return message.MessageId;
            }
        }

        private static bool Matches(DetailedMessage message, ErrorMessagesFilter filter)
        {
            if (filter.Value == null || filter.Value as string == string.Empty || (filter.Value is ErrorMessageType && (ErrorMessageType)filter.Value == ErrorMessageType.All))
                return true;
            var value = Convert.ToString(Field(message, filter.Field));
            return filter.Criteria == MatchCriteria.Equals ? value == Convert.ToString(filter.Value) : value.IndexOf(Convert.ToString(filter.Value), StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>The messages the request selects, in its order.</summary>
        private List<DetailedMessage> Select(DetailedOutputRequest request)
        {
            IEnumerable<DetailedMessage> messages = Messages();
            if (request.MessageType != ErrorMessageType.All)
                messages = messages.Where(m => m.MessageType == request.MessageType);
            if (request.ScriptId != -1)
                messages = messages.Where(m => m.ScriptId == request.ScriptId);
            foreach (var filter in request.Filters)
                messages = messages.Where(m => Matches(m, filter));
            if (request.Order != null)
                messages = request.Order.Order == OrderAscDesc.Ascending ? messages.OrderBy(m => Field(m, request.Order.Field)) : messages.OrderByDescending(m => Field(m, request.Order.Field));
            return messages.ToList();
        }

        public DetailedOutputRequest CurrentDetailedOutputRequest { get { return View.DetailedRequest; } }

        /// <summary>How many messages the service's request (or else the page's) selects.</summary>
        public long DetailedMessageTotalCount
        {
            get
            {
                var request = _clientRequest ?? View.DetailedRequest;
                return request == null ? 0 : Select(request).Count;
            }
        }

        /// <summary>The loaded page of messages: from the request's start on, Count of them.</summary>
        public List<DetailedMessage> GetDetailedMessages()
        {
            var request = View.DetailedRequest;
            return request == null ? new List<DetailedMessage>() : Select(request).Skip(request.Start).Take(request.Count).ToList();
        }

        public string GetScriptNameByScriptId(int scriptId)
        {
            var group = OnlineGroups.Of(Run.Id).FirstOrDefault(g => g.Script != null && g.Script.ID == scriptId);
            return group == null ? null : group.Script.Name;
        }

        public void CreateNewDetailedRequest(ErrorMessageType messageType, int scriptId)
        {
            View.DetailedRequest = new DetailedOutputRequest { MessageType = messageType, ScriptId = scriptId };
            RunOutputDetailedMessagesDataChanged(this, EventArgs.Empty);
        }

        public void RefreshDetailedMessagesData(DetailedOutputRequest request, bool force)
        {
            if (request != null)
                View.DetailedRequest = request;
            RunOutputDetailedMessagesDataChanged(this, EventArgs.Empty);
        }

        public void OutputDetailsSortChange(ErrorMessagesOrder order)
        {
            Request().Order = order;
            RunOutputDetailedMessagesDataChanged(this, EventArgs.Empty);
        }

        /// <summary>Loads the requested page (the grid pages through what is loaded).</summary>
        public void OutputDetailsPageIndexChange(int start, int count)
        {
            Request().Start = start - start % Request().Count;
            RunOutputDetailedMessagesDataChanged(this, EventArgs.Empty);
        }

        /// <summary>A filter replaces the one on its field; the type filter also replaces the requested type.</summary>
        public void OutputDetailsFilterChange(ErrorMessagesFilter filter)
        {
            var request = Request();
            request.Filters.RemoveAll(f => f.Field == filter.Field);
            if (filter.Field == ErrorMessagesField.MessageType)
                request.MessageType = filter.Value is ErrorMessageType ? (ErrorMessageType)filter.Value : ErrorMessageType.All;
            else if (filter.Field == ErrorMessagesField.ScriptName)
            {
                request.ScriptId = -1;
                request.Filters.Add(filter);
            }
            else
                request.Filters.Add(filter);
            request.Start = 0;
            RunOutputDetailedMessagesDataChanged(this, EventArgs.Empty);
        }

        private DetailedOutputRequest Request()
        {
            return View.DetailedRequest ?? (View.DetailedRequest = new DetailedOutputRequest { MessageType = ErrorMessageType.All, ScriptId = -1 });
        }

        /// <summary>Clears the run's messages on the controller: those reported so far are gone for every user.</summary>
        public void ClearOutputMessages()
        {
            ClearOutputMessagesData();
            RunOutputDetailedMessagesDataChanged(this, EventArgs.Empty);
        }

        public bool ClearOutputMessagesData()
        {
            if (!OnlineRuns.IsActive(LiveRun.State))
                return false;
            OnlineRunMessages.Clear(Run.Id, Feed.Messages.Count(m => m.Offset <= Elapsed));
            return true;
        }

        private static DetailedOutputRequest ToRequest(ClientDetailedMessagesFilter filter)
        {
            ErrorMessageType type;
            var request = new DetailedOutputRequest { MessageType = Enum.TryParse(filter.MessageType, out type) ? type : ErrorMessageType.All, ScriptId = -1, Start = filter.Offset, Count = filter.Length > 0 ? filter.Length : 100 };
            if (!string.IsNullOrEmpty(filter.ScriptName))
                request.Filters.Add(new ErrorMessagesFilter(ErrorMessagesField.ScriptName, MatchCriteria.Equals, filter.ScriptName));
            if (!string.IsNullOrEmpty(filter.Text))
                request.Filters.Add(new ErrorMessagesFilter(ErrorMessagesField.MessageText, MatchCriteria.Contained, filter.Text));
            ErrorMessagesField field;
            if (!string.IsNullOrEmpty(filter.SortField) && Enum.TryParse(filter.SortField, out field))
                request.Order = new ErrorMessagesOrder(field, filter.SortDescending ? OrderAscDesc.Descending : OrderAscDesc.Ascending);
            return request;
        }

        private DetailedOutputRequest _clientRequest;

        public void CreateNewDetailedRequest(ClientDetailedMessagesFilter filter)
        {
            _clientRequest = ToRequest(filter);
        }

        public void CreateNewTotalCountRequest(ClientDetailedMessagesFilter filter)
        {
            _clientRequest = ToRequest(filter);
        }

        public IEnumerable<ClientDetailedMessage> GetClientDetailedMessages()
        {
            return Select(_clientRequest).Skip(_clientRequest.Start).Take(_clientRequest.Count).Select(m => new ClientDetailedMessage
            {
                Id = m.MessageId, Time = TimeSpan.Parse(m.Time).TotalSeconds, Type = m.MessageTypeText, Script = m.ScriptName, Host = m.HostName, Vuser = m.VuserName,
                Action = m.Action, Iteration = m.Iteration, Line = m.LineNum, Code = m.MessageCode, Text = m.OutputMessage
            }).ToList();
        }

        private List<ClientAggregatedMessage> Aggregated()
        {
            var request = _clientRequest ?? new DetailedOutputRequest { MessageType = ErrorMessageType.All, ScriptId = -1 };
            return Select(new DetailedOutputRequest { MessageType = request.MessageType, ScriptId = -1, Filters = request.Filters })
                .GroupBy(m => new { m.MessageCode, m.MessageTypeText }).OrderByDescending(g => g.Count())
                .Select(g => new ClientAggregatedMessage { Code = g.Key.MessageCode, Type = g.Key.MessageTypeText, Text = g.First().OutputMessage, Count = g.Count(), Scripts = g.Select(m => m.ScriptName).Distinct().ToList() }).ToList();
        }

        public void CreateNewAggregatedRequest(ClientDetailedMessagesFilter filter)
        {
            _clientRequest = ToRequest(filter);
        }

        public IEnumerable<ClientAggregatedMessage> GetClientAggregatedMessages()
        {
            return Aggregated().Skip(_clientRequest.Start).Take(_clientRequest.Count).ToList();
        }

        public long AggregatedMessageTotalCount
        {
            get { return Aggregated().Count; }
        }

        public string AggregateMessagesFilterValue { get { return View.AggregateFilter; } }

        public void UpdateAggregateMessagesFilter(string filter)
        {
            View.AggregateFilter = filter ?? string.Empty;
        }

        public void RefreshAggregateMessagesData()
        {
            RunOutputAggregateMessagesDataChanged(this, EventArgs.Empty);
        }

        /// <summary>The messages of each script whose name contains the filter, counted by type.</summary>
        public List<AggregateMessage> GetAggregateMessages()
        {
            return Messages().Where(m => (m.ScriptName ?? "").IndexOf(View.AggregateFilter ?? "", StringComparison.OrdinalIgnoreCase) >= 0).GroupBy(m => new { m.ScriptId, m.ScriptName }).Select(g => new AggregateMessage
            {
                ScriptId = g.Key.ScriptId, ScriptName = g.Key.ScriptName, TotalMessages = g.Count(),
                TotalErrors = g.Count(m => m.MessageType == ErrorMessageType.Errors), TotalWarnnings = g.Count(m => m.MessageType == ErrorMessageType.Warnings),
                TotalDebugMessages = g.Count(m => m.MessageType == ErrorMessageType.Debug), TotalOutputMessages = g.Count(m => m.MessageType == ErrorMessageType.Default)
            }).ToList();
        }

        #endregion
    }

    /// <summary>The run's output messages that the controller has cleared (the first n reported).</summary>
    internal static class OnlineRunMessages
    {
        private static readonly Dictionary<int, long> _cleared = new Dictionary<int, long>();

        public static long ClearedBefore(int runId)
        {
            lock (_cleared)
                return _cleared.ContainsKey(runId) ? _cleared[runId] : 0;
        }

        public static void Clear(int runId, long count)
        {
            lock (_cleared)
                _cleared[runId] = count;
        }
    }
}

namespace IXVEVO.PC.Online.PresentationModel
{
    public static partial class PresenterManager
    {
        /// <summary>The run's presenters by id: the main one.</summary>
        public static IDictionary<string, Presenter.Presenter> GetRunPresenters(int runId)
        {
            var presenter = GetMainPresenter(runId);
            return presenter == null ? new Dictionary<string, Presenter.Presenter>() : new Dictionary<string, Presenter.Presenter> { { "main", presenter } };
        }

        /// <summary>Forgets what the session chose in the views of the test's runs.</summary>
        public static void FreePresenterObject(int loadTestId, string presenterId)
        {
            var session = HttpContext.Current == null ? null : HttpContext.Current.Session;
            if (session == null)
                return;
            foreach (var run in RunData.All.Where(r => r.TestId == loadTestId).ToList())
                session.Remove("OnlineView_" + run.Id);
        }
    }
}
