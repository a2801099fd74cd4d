// Stand-in for the online presentation model's types: graphs and their measurements, legends, the Vuser state columns, output messages, transactions and the run summary, as the online views and the online graphs service read them.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.Cntrl.Online.Model;
using IXVEVO.PC.Online.Model;
using IXVEVO.PC.Online.PresentationModel.Interface;

namespace IXVEVO.PC.Online.PresentationModel.Model
{
    public enum GraphTimeDisplayType { RelativeToRunStart, AbsoluteTime }
    public enum GraphScaleType { Linear, Logarithmic }
    public enum GraphLineSyle { Solid, Dashed, Dotted }
    public enum GraphDisplayType { Line, Area, Bar, DetailedArea, DetailedPie }
    public enum NetworkBreakdownOptions { Area, FullPath, Pie, SupPath }
    public enum SortByColumn { Name, Min, Avg, Max, Last }

    /// <summary>One series of a graph: its points are (seconds from the run's start, value).</summary>
    public partial class Measurement
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Color { get; set; }
        public bool IsVisible { get; set; } = true;
        public bool IsBold { get; set; }
        public bool ShowSleeve { get; set; }
        public bool IsFavorite { get; set; }
        public List<double[]> Points { get; set; } = new List<double[]>();
    }

    [Serializable]
    public partial class Graph : IGraph
    {
        public string ID { get; set; }
        public string Title { get; set; }
        public string Category { get; set; }
        /// <summary>What the graph measures (its measurements are rebuilt from the run on each refresh).</summary>
        public string Source { get; set; }
        public bool IsDummy { get; set; }
        public string SelectedMsrID { get; set; }
        public string FilterMeasurement { get; set; }
        public bool IsFilterHasAnomaly { get; set; }
        public bool IsFilterVisible { get; set; }
        public GraphLineSyle LineStyle { get; set; }
        public GraphScaleType ScaleType { get; set; }
        public int Granularity { get; set; } = 1;
        public GraphTimeDisplayType TimeDisplayType { get; set; }
        public GraphDisplayType DisplayType { get; set; }
        public string MainPresenterGraphID { get; set; }
        public string MergedGraphId { get; set; }
        /// <summary>Per measurement id: shown, bold, favourite, colour.</summary>
        public Dictionary<string, Measurement> MeasurementSettings { get; set; } = new Dictionary<string, Measurement>();
        [NonSerialized]
        private List<Measurement> _measurements = new List<Measurement>();

        public bool IsDuplicatedForMergedGraph
        {
            get { return !string.IsNullOrEmpty(MergedGraphId); }
        }

        public List<Measurement> Measurements
        {
            get { return _measurements ?? (_measurements = new List<Measurement>()); }
            set { _measurements = value; }
        }

        public List<Measurement> GetAllMeasurementsList()
        {
            return Measurements;
        }

        public Graph Copy(string id)
        {
            var copy = (Graph)MemberwiseClone();
            copy.ID = id;
            copy.MeasurementSettings = MeasurementSettings.ToDictionary(m => m.Key, m => m.Value);
            copy.Measurements = new List<Measurement>();
            return copy;
        }
    }

    [Serializable]
    public partial class NetworkGraph : Graph
    {
        public bool ShowDNS { get; set; }
    }

    public partial class ClientGraphProperties
    {
        public string ID { get; set; }
        public string Title { get; set; }
        public GraphDisplayType DisplayType { get; set; }
        public string MergedGraphId { get; set; }
        public int Granularity { get; set; }
        public GraphTimeDisplayType TimeDisplayType { get; set; }
        public GraphScaleType ScaleType { get; set; }
        public GraphLineSyle LineStyle { get; set; }
    }

    /// <summary>Graphs shown together; each child is a copy of a graph made for it.</summary>
    [Serializable]
    public partial class MergedGraph
    {
        public List<Graph> Children { get; set; } = new List<Graph>();
        public string Title { get; set; }
        public bool IsSelected { get; set; }
        public int Granularity { get; set; } = 1;
        public GraphTimeDisplayType TimeDisplayType { get; set; }

        public ClientGraphProperties GraphProperties
        {
            get
            {
                var first = Children.FirstOrDefault();
                return new ClientGraphProperties { ID = first == null ? null : first.MergedGraphId, MergedGraphId = first == null ? null : first.MergedGraphId, Title = Title, Granularity = Granularity, TimeDisplayType = TimeDisplayType };
            }
        }

        public IGraph[] GetGraphsForServer()
        {
            return Children.Cast<IGraph>().ToArray();
        }

        public void RemoveGraph(Graph graph)
        {
            Children.RemoveAll(g => g.ID == graph.ID);
        }
    }

    public partial class ClientGraphMeasurementData
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public List<double[]> Points { get; set; }
    }

    public partial class ClientGraphMeasurement
    {
        public string GraphId { get; set; }
        public string ID { get; set; }
        public string Name { get; set; }
        public string Color { get; set; }
        public bool IsVisible { get; set; }
        public bool IsBold { get; set; }
        public bool ShowSleeve { get; set; }
        public bool IsFavorite { get; set; }
        public double Min { get; set; }
        public double Avg { get; set; }
        public double Max { get; set; }
        public double Last { get; set; }
    }

    public partial class ClientLegendData
    {
        public string GraphId { get; set; }
        public string Filter { get; set; }
        public int CurrentPage { get; set; }
        public int TotalPages { get; set; }
        public SortByColumn SortBy { get; set; }
        public List<ClientGraphMeasurement> Measurements { get; set; }
    }

    public partial class ClientGraphBoxData
    {
        public ClientGraphProperties GraphProperties { get; set; }
        public ClientLegendData Legend { get; set; }
        public List<ClientGraphMeasurementData> Data { get; set; }
    }

    public partial class ClientGraphHistoryView
    {
        public ClientGraphHistoryView(string graphId, ClientGraphMeasurementData[] top, ClientGraphMeasurementData[] bottom)
        {
            GraphId = graphId;
            Top = top;
            Bottom = bottom;
        }

        public string GraphId { get; set; }
        /// <summary>The asked time range; Bottom: the whole run.</summary>
        public ClientGraphMeasurementData[] Top { get; set; }
        public ClientGraphMeasurementData[] Bottom { get; set; }
    }

    public partial class ClientTreeGraph
    {
        public string ID { get; set; }
        public string Title { get; set; }
        public bool IsVisible { get; set; }
        public bool IsSelected { get; set; }
    }

    public partial class ClientTreeCategory
    {
        public string Name { get; set; }
        public bool IsCollapsed { get; set; }
        public List<ClientTreeGraph> Graphs { get; set; }
    }

    public partial class ClientTreeData
    {
        public List<ClientTreeCategory> Categories { get; set; }
        public List<MergedGraph> MergedGraphs { get; set; }
    }

    /// <summary>The graphs pane: the tree of graphs and the visible graphs with their data.</summary>
    public partial class ClientOnlineData
    {
        public ClientTreeData ClientTreeData { get; set; }
        public List<ClientGraphBoxData> VisibleGraphs { get; set; }
        public string SelectedGraphId { get; set; }
    }

    public partial class ClientMeasurementRequest
    {
        public string GraphId { get; set; }
        public List<ClientGraphMeasurement> Measurements { get; set; }
    }

    public partial class ClientSummaryValue
    {
        public string Name { get; set; }
        public string ValueText { get; set; }
    }

    public partial class ClientOnlineSummaryData
    {
        public string State { get; set; }
        public ClientSummaryValue ElapsedTime { get; set; }
        public ClientSummaryValue RunningVusers { get; set; }
        public ClientSummaryValue HitsPerSecond { get; set; }
        public ClientSummaryValue ThroughputPerSecond { get; set; }
        public ClientSummaryValue PassedTransactionsNum { get; set; }
        public ClientSummaryValue FailedTransactionsNum { get; set; }
        public ClientSummaryValue ErrorsNum { get; set; }
    }

    public partial class ClientOfflineSummaryData : ClientOnlineSummaryData
    {
    }

    public partial class ClientOnlineTransaction
    {
        public string Name { get; set; }
        public string Script { get; set; }
        public int Passed { get; set; }
        public int Failed { get; set; }
        public double Min { get; set; }
        public double Avg { get; set; }
        public double Max { get; set; }
        public double Last { get; set; }
    }

    public partial class ClientOnlineTransactionData
    {
        public List<ClientOnlineTransaction> Transactions { get; set; } = new List<ClientOnlineTransaction>();
        public int TotalCount { get; set; }
    }

    /// <summary>A transaction of the run as the legacy transactions control lists it.</summary>
    public partial class Transaction : ClientOnlineTransaction
    {
    }

    public partial class ClientRunDashboardFilter
    {
        public string GraphsFilterValue { get; set; }
        public string GroupsFilterValue { get; set; }
        public string TransactionsFilterValue { get; set; }
    }

    /// <summary>What the messages pane asks for: the run, a type (All, Errors, Warnings, Debug, Default), a script, text, paging and order.</summary>
    public partial class ClientDetailedMessagesFilter
    {
        public int RunId { get; set; }
        public string MessageType { get; set; }
        public string ScriptName { get; set; }
        public string Text { get; set; }
        public int Offset { get; set; }
        public int Length { get; set; }
        public string SortField { get; set; }
        public bool SortDescending { get; set; }
    }

    public partial class ClientDetailedMessage
    {
        public long Id { get; set; }
        public double Time { get; set; }
        public string Type { get; set; }
        public string Script { get; set; }
        public string Host { get; set; }
        public string Vuser { get; set; }
        public string Action { get; set; }
        public int Iteration { get; set; }
        public int Line { get; set; }
        public int Code { get; set; }
        public string Text { get; set; }
    }

    public partial class ClientDetailedMessagesData
    {
        public IEnumerable<ClientDetailedMessage> Messages { get; set; }
        public long TotalMessages { get; set; }
    }

    /// <summary>Messages of one code and type, counted.</summary>
    public partial class ClientAggregatedMessage
    {
        public int Code { get; set; }
        public string Type { get; set; }
        public string Text { get; set; }
        public int Count { get; set; }
        public List<string> Scripts { get; set; }
    }

    public partial class ClientAggregatedMessagesData
    {
        public IEnumerable<ClientAggregatedMessage> Messages { get; set; }
        public long TotalMessages { get; set; }
    }

    /// <summary>A run output message as the messages grid shows it.</summary>
    public partial class DetailedMessage
    {
        public long MessageId { get; set; }
        public string Time { get; set; }
        public int ScriptId { get; set; }
        public string ScriptName { get; set; }
        public string HostName { get; set; }
        public string VuserName { get; set; }
        public ErrorMessageType MessageType { get; set; }
        public string MessageTypeText { get; set; }
        public string Action { get; set; }
        public int Iteration { get; set; }
        public int LineNum { get; set; }
        public int MessageCode { get; set; }
        public string OutputMessage { get; set; }
    }

    /// <summary>The output messages of one script, counted by type.</summary>
    public partial class AggregateMessage
    {
        public int ScriptId { get; set; }
        public string ScriptName { get; set; }
        public int TotalMessages { get; set; }
        public int TotalErrors { get; set; }
        public int TotalWarnnings { get; set; }
        public int TotalDebugMessages { get; set; }
        public int TotalOutputMessages { get; set; }
    }

    public partial class DetailedOutputRequest
    {
        public ErrorMessageType MessageType { get; set; }
        public int ScriptId { get; set; }
        public int Start { get; set; }
        public int Count { get; set; } = 100;
        public List<ErrorMessagesFilter> Filters { get; set; } = new List<ErrorMessagesFilter>();
        public ErrorMessagesOrder Order { get; set; }
    }

    public partial class OnlineRunData
    {
        public enum RunDataType { ElapsedTime, RunningVusers, GoalSchedulerTargetUnreachable }
    }

    public partial class RunDataItem
    {
        public OnlineRunData.RunDataType DataType { get; set; }
        public object Value { get; set; }
    }

    /// <summary>The columns of the Vusers status grid, one or more Vuser states each.</summary>
    public enum VusersStatesColumn
    {
        None = -1,
        DOWN,
        PENDING,
        INIT,
        READY,
        RUN,
        RENDEZVOUS,
        PASSED,
        FAILED,
        ERROR,
        GRADUAL_EXITING,
        EXITING,
        STOPPED,
        PAUSED
    }

    public static partial class VusersStatesColumns
    {
        public const int NUMBER_OF_STATE_COLUMNS = 13;
        private static readonly string[] Headers = { "Down", "Pending", "Init", "Ready", "Run", "Rendez", "Passed", "Failed", "Error", "Gradual Exiting", "Exiting", "Stopped", "Paused" };
        private static readonly string[] LongHeaders = { "Down", "Pending", "Initializing", "Ready", "Running", "Rendezvous", "Passed", "Failed", "Error", "Gradual Exiting", "Exiting", "Stopped", "Paused" };
        private static readonly VuserState[] States = { VuserState.Down, VuserState.Pending, VuserState.Init, VuserState.Ready, VuserState.Run, VuserState.Rendezvous, VuserState.Passed, VuserState.Failed, VuserState.Error, VuserState.GradualExiting, VuserState.Exiting, VuserState.Stopped, VuserState.Paused };

        public static string GetNameColumnHeader()
        {
            return "Name";
        }

        public static string GetStateColumnHeader(int column)
        {
            return Headers[column];
        }

        public static string GetStateColumnHeaderLong(VusersStatesColumn column)
        {
            return column == VusersStatesColumn.None ? "Unknown" : LongHeaders[(int)column];
        }

        public static VusersStatesColumn VuserStateToColumnState(VuserState state)
        {
            var index = Array.IndexOf(States, state);
            return index < 0 ? VusersStatesColumn.None : (VusersStatesColumn)index;
        }

        /// <summary>The column's states; [VUSER_STATE_UNKNOWN] for no column.</summary>
        public static List<VuserState> GetVuserStateFromVusersStatesColumn(VusersStatesColumn column)
        {
            return column == VusersStatesColumn.None ? new List<VuserState> { VuserState.VUSER_STATE_UNKNOWN } : new List<VuserState> { States[(int)column] };
        }

        public static List<VuserState> GetAllVuserStatesForColumn(int column)
        {
            return GetVuserStateFromVusersStatesColumn(column >= 0 && column < NUMBER_OF_STATE_COLUMNS ? (VusersStatesColumn)column : VusersStatesColumn.None);
        }

        /// <summary>By the column's name (RUN, PASSED...).</summary>
        public static List<VuserState> GetAllVuserStatesForColumn(string columnName)
        {
            VusersStatesColumn column;
            return GetVuserStateFromVusersStatesColumn(Enum.TryParse(columnName, out column) ? column : VusersStatesColumn.None);
        }

        /// <summary>By the column's long header (as the details grid's status filter shows it).</summary>
        public static VusersStatesColumn GetVusersStatesColumnFromName(string name)
        {
            var index = Array.IndexOf(LongHeaders, name);
            return index < 0 ? VusersStatesColumn.None : (VusersStatesColumn)index;
        }
    }

    /// <summary>A row of the Vusers status grid: a group, or a group on one load generator, with its Vusers by column.</summary>
    public partial class VusersStatesRow
    {
        public string GroupName { get; set; }
        public string LgName { get; set; }
        public bool IsGroupRow { get; set; }
        public bool IsCollapsed { get; set; }
        public int[] Counts { get; set; } = new int[VusersStatesColumns.NUMBER_OF_STATE_COLUMNS];

        public string ItemName
        {
            get { return IsGroupRow ? GroupName : "&nbsp;&nbsp;" + LgName; }
        }

        public int Down { get { return Counts[0]; } }
        public int Pending { get { return Counts[1]; } }
        public int Init { get { return Counts[2]; } }
        public int Ready { get { return Counts[3]; } }
        public int Run { get { return Counts[4]; } }
        public int Rendezvous { get { return Counts[5]; } }
        public int Passed { get { return Counts[6]; } }
        public int Failed { get { return Counts[7]; } }
        public int Error { get { return Counts[8]; } }
        public int GradualExiting { get { return Counts[9]; } }
        public int Exiting { get { return Counts[10]; } }
        public int Stopped { get { return Counts[11]; } }
        public int Paused { get { return Counts[12]; } }

        public string ToJSON()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(new { GroupName, LgName, IsGroupRow, IsCollapsed, ItemName, Counts });
        }
    }

    /// <summary>The run's Vusers by state.</summary>
    public partial class VusersStates
    {
        public Dictionary<VuserState, int> Counts { get; set; } = new Dictionary<VuserState, int>();

        public int GetTotalVuserQuantityForStates(List<VuserState> states, bool includeAllGroups)
        {
            return states.Sum(s => Counts.ContainsKey(s) ? Counts[s] : 0);
        }
    }
}

namespace IXVEVO.PC.Online.PresentationModel.Interface
{
    /// <summary>A graph as the graphs service sees it.</summary>
    public partial interface IGraph
    {
        string ID { get; }
        string Title { get; }
        bool IsDuplicatedForMergedGraph { get; }
        string MergedGraphId { get; }
        List<Model.Measurement> GetAllMeasurementsList();
    }
}

namespace IXVEVO.PC.Online.PresentationModel.Extensions
{
    public static partial class EnumerableExtensions
    {
        /// <summary>The index of the first item that matches, or null.</summary>
        public static int? IndexOf<T>(this IEnumerable<T> items, Func<T, bool> match)
        {
            var index = 0;
            foreach (var item in items)
            {
                if (match(item))
                    return index;
                index++;
            }
            return null;
        }
    }
}

namespace IXVEVO.PC.Platform.Common
{
    public static partial class StringEx
    {
        public static IEnumerable<string> Split(string text, string[] separators)
        {
            return (text ?? string.Empty).Split(separators, StringSplitOptions.None);
        }
    }
}

namespace IXVEVO.PC.Online.PresentationModel.Exceptions
{
    public partial class GraphNameAlreadyExistsException : Exception
    {
        public GraphNameAlreadyExistsException(string message) : base(message)
        {
        }
    }

    public partial class InvalidGraphNameException : Exception
    {
        public InvalidGraphNameException(string message) : base(message)
        {
        }
    }
}

namespace IXVEVO.Cntrl.Online.Model
{
    public enum ErrorMessageType { All, Errors, Warnings, Debug, Default }
    public enum ErrorMessagesField { GID, MessageId, Time, ScriptName, HostName, IP, ActionName, IterationId, Vuser, VuserName, LineNum, MessageText, MessageType, MessageCode }
    public enum MatchCriteria { Contained, Equals }
    public enum OrderAscDesc { Ascending, Descending }

    public partial class ErrorMessagesOrder
    {
        public ErrorMessagesOrder(ErrorMessagesField field, OrderAscDesc order)
        {
            Field = field;
            Order = order;
        }

        public ErrorMessagesField Field { get; private set; }
        public OrderAscDesc Order { get; private set; }
    }

    public partial class ErrorMessagesFilter
    {
        public ErrorMessagesFilter(ErrorMessagesField field, MatchCriteria criteria, object value)
        {
            Field = field;
            Criteria = criteria;
            Value = value;
        }

        public ErrorMessagesField Field { get; private set; }
        public MatchCriteria Criteria { get; private set; }
        public object Value { get; private set; }
    }
}

namespace IXVEVO.PC.Online.Model
{
    /// <summary>The diagnostics server that a run reports to (none in the stand-in's runs unless seeded).</summary>
    [Serializable]
    public partial class DiagnosticsConfig
    {
        public bool Enabled { get; set; }
        public string ServerName { get; set; }
        public string PortNumber { get; set; }
        public bool UseHTTPS { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string RunID { get; set; }
        public List<string> TransactionsWithData { get; set; } = new List<string>();

        public bool IsJ2EEAppRunning()
        {
            return Enabled;
        }

        public bool HasDiagnosticsData(string transaction, string transPeriod)
        {
            return Enabled && TransactionsWithData.Contains(transaction);
        }
    }
}
