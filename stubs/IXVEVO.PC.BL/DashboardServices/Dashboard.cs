// Stand-in for the server presentation layer's dashboard panes behind the dashboard service: the event log and last changes of what the stand-in changed, grid filters and columns kept per user, trend reports (Seed/dashboard.json), the lab's limits and the selections of the other panes.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation.Impl;
using IXVEVO.PC.Web.Presentation.Layout;
using IXVEVO.PC.Web.Presentation.Utils;
using IXVEVO.PC.Web.Presentation.model;
using Newtonsoft.Json;

namespace IXVEVO.PC.BL.StandIn
{
    public partial class TrendReportRecord
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Project { get; set; }
    }

    public partial class DashboardSeed
    {
        public List<TrendReportRecord> TrendReports = new List<TrendReportRecord>();
    }

    public partial class HostRecord
    {
        public string Description { get; set; }
    }
}

namespace IXVEVO.PC.Web.Model.Api
{
    /// <summary>The kind of entity an event of the log belongs to.</summary>
    public enum EventLogType
    {
        Run,
        Timeslot,
        Reservation,
        ReservationOnly,
        Host,
        Hosts,
        TestSet
    }

    /// <summary>An event of the log: what happened to an entity, when and by whom.</summary>
    public partial class EventLogEntry
    {
        public int Id { get; set; }
        public EventLogType Type { get; set; }
        public int EntityId { get; set; }
        public string Description { get; set; }
        public string User { get; set; }
        public DateTime Time { get; set; }
    }

    public partial interface ILimitsSummary
    {
        int VusersLimit { get; }
        int VusersInUse { get; }
        int HostsLimit { get; }
        int HostsInUse { get; }
    }

    public partial class LimitsSummary : ILimitsSummary
    {
        public int VusersLimit { get; set; }
        public int VusersInUse { get; set; }
        public int HostsLimit { get; set; }
        public int HostsInUse { get; set; }
    }

    public partial interface ITrendReport
    {
        int Id { get; }
        string Name { get; }
        string Description { get; }
    }

    public partial class TrendReport : ITrendReport
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public partial interface IAUTHost
    {
        string Name { get; }
        string LogicalName { get; }
        string Platform { get; }
        string Protocol { get; }
    }

    public partial class AutHost : IAUTHost
    {
        public string Name { get; set; }
        public string LogicalName { get; set; }
        public string Platform { get; set; }
        public string Protocol { get; set; }
    }

    public partial interface ITestVersion
    {
        int Version { get; }
        string CheckedInBy { get; }
    }

    public partial class TestVersion : ITestVersion
    {
        public int Version { get; set; }
        public string CheckedInBy { get; set; }
    }

    public partial interface IHost
    {
        string Description { get; }
    }

    public partial interface ITask
    {
        /// <summary>The task's type as the grid shows it.</summary>
        string TypeHtml { get; set; }
    }

    public partial interface ITestInstance
    {
        string Name { get; }
    }

    /// <summary>A production-analysis report as the dashboard's tree shows it.</summary>
    public partial interface IPALReport
    {
        int Id { get; }
        string Name { get; }
        bool IsNode { get; }
    }

    public partial interface IPALDataSet
    {
        int Id { get; }
        string Name { get; }
        bool IsNode { get; }
    }

    public partial interface IPALItem : IPALReport, IPALDataSet
    {
    }
}

namespace IXVEVO.PC.Web.Model.Impl
{
    public partial class HostView
    {
        public string Description
        {
            get
            {
                lock (StandInData.Sync)
                {
                    var record = HostData.Data.Hosts.FirstOrDefault(h => h.Id == Id);
                    return record == null ? null : record.Description;
                }
            }
        }
    }

    public partial class LabTask
    {
        public string TypeHtml { get; set; }
    }

    public partial class TestInstance
    {
        public string Name
        {
            get
            {
                var test = DialogsData.FindTest(TestId);
                return test == null ? null : test.Name;
            }
        }
    }
}

namespace IXVEVO.PC.LTOM.Model
{
    public partial class LoadTest
    {
        /// <summary>The topology the test monitors (null: none; the stand-in's tests have none).</summary>
        public TopologyReference Topology { get; set; }
    }

    public partial class TopologyReference
    {
        public int ID { get; set; }
    }
}

namespace IXVEVO.PC.BL.Tests
{
    public partial interface ITest
    {
        int Vusers { get; }
        /// <summary>Not 0 when the test can run.</summary>
        int Valid { get; }
    }

    public partial class TestEntity
    {
        public int Vusers
        {
            get { return StandIn.DialogsData.LoadTest(ID).Vusers; }
        }

        public int Valid
        {
            get { return StandIn.DialogsData.LoadTest(ID).IsInvalid ? 0 : 1; }
        }
    }
}

namespace IXVEVO.PC.Web.Presentation
{
    public partial class ColumnFilter
    {
        public string ColumnKey { get; set; }
        public string SelectedValues { get; set; }
        public string Operator { get; set; }
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class Filter
    {
        /// <summary>The dates the list covers (all when null).</summary>
        public DateRange DateRange { get; set; }
    }

    /// <summary>The events of what the stand-in changed, kept for the life of the site.</summary>
    public static partial class DashboardLog
    {
        private static readonly List<EventLogEntry> _entries = new List<EventLogEntry>();

        public static void Add(EventLogType type, int entityId, string description)
        {
            lock (StandInData.Sync)
                _entries.Add(new EventLogEntry { Id = StandInData.NewId(), Type = type, EntityId = entityId, Description = description, User = Security.SSO.AppContext.Current.UserName, Time = DateTime.Now });
        }

        /// <summary>The events of the entity, the latest first.</summary>
        public static List<EventLogEntry> Of(EventLogType type, int entityId)
        {
            lock (StandInData.Sync)
                return _entries.Where(e => e.Type == type && e.EntityId == entityId).OrderByDescending(e => e.Id).ToList();
        }

        public static List<EventLogEntry> Latest(int count)
        {
            lock (StandInData.Sync)
                return _entries.OrderByDescending(e => e.Id).Take(count).ToList();
        }
    }

    public partial class Presenter : Api.IEventLogPresenter, Api.ILastModifiedPresenter, Api.ITrendingPresenter
    {
        private readonly Dictionary<string, Dictionary<string, string>> _sessionFilters = new Dictionary<string, Dictionary<string, string>>();
        // The column filters that a view handed last: one presenter stands for each view's, so they apply to the next list
        // asked for (a view hands its own just before it lists; a list asked for without one, e.g. by a dialog, is whole).
        private Dictionary<string, string> _viewColumnFilters = new Dictionary<string, string>();

        /// <summary>Keeps the grid's filters for the session and hands them to the list.</summary>
        public void UpdateFilters(ItemType itemType, ColumnFilter[] columnFilters, string context, Action<Filter, Dictionary<string, string>> setFilter)
        {
            var filters = PersonalizationService.ToDictionary(columnFilters);
            _sessionFilters[PersonalizationService.Path("Filters", context, itemType)] = filters;
            setFilter(new Filter(FilterMode.LoadTests), filters);
        }

        /// <summary>Saves the grid's filters as the user's.</summary>
        public void SaveFilters(string context, ItemType itemType, ColumnFilter[] columnFilters)
        {
            PersonalizationService.Save("Filters", context, itemType, PersonalizationService.ToDictionary(columnFilters));
        }

        public void SaveSelectedColumns(string context, ItemType itemType, string[] selectedColumns)
        {
            PersonalizationService.Save("Columns", context, itemType, selectedColumns ?? new string[0]);
        }

        /// <summary>The grid's filters of this session, else the user's saved ones (empty when none).</summary>
        public Dictionary<string, string> GetFilters(string context, ItemType itemType)
        {
            Dictionary<string, string> filters;
            if (_sessionFilters.TryGetValue(PersonalizationService.Path("Filters", context, itemType), out filters))
                return filters;
            return PersonalizationService.ExtractFilters(Security.SSO.AppContext.Current.UserName, context, itemType, "") ?? new Dictionary<string, string>();
        }

        /// <summary>The project's limits, and what the timeslots open now take of them.</summary>
        public ILimitsSummary GetLimitsSummary()
        {
            lock (StandInData.Sync)
            {
                var open = DialogsData.Data.Reservations.Where(r => DialogsData.Started.AddMinutes(r.StartsInMinutes) <= DateTime.Now && BL.Reservations.ReservationBL.End(r) > DateTime.Now).ToList();
                return new LimitsSummary { VusersLimit = DialogsData.Data.VuserLimit, HostsLimit = DialogsData.Data.HostLimit, VusersInUse = open.Sum(r => r.Vusers), HostsInUse = open.Sum(r => r.Hosts) };
            }
        }

        public Api.IEventLogPresenter GetEventLogPresenter()
        {
            return this;
        }

        public Api.ILastModifiedPresenter GetLastModifiedPresenter()
        {
            return this;
        }

        public Api.ITrendingPresenter GetTrendingPresenter()
        {
            return this;
        }

        public Api.IAnalysisTemplatesPresenter GetAnalysisTemplatesPresenter()
        {
            return this;
        }

        public int SelectedAnalysisTemplateId { get; set; }

        public IEnumerable<EventLogEntry> EventLog_GetByRelated(int start, int maximumRows, out int totalCount, EventLogType type)
        {
            return EventLog_GetByRelated(start, maximumRows, null, out totalCount, type);
        }

        /// <summary>The page of the selected entity's events; start counts from 1.</summary>
        public IEnumerable<EventLogEntry> EventLog_GetByRelated(int start, int maximumRows, string sortExpressions, out int totalCount, EventLogType type)
        {
            int entityId;
            switch (type)
            {
                case EventLogType.Run: entityId = SelectedRunId; break;
                case EventLogType.Host: case EventLogType.Hosts: entityId = SelectedHostId; break;
                case EventLogType.TestSet: entityId = SelectedTestSetId; break;
                default: entityId = SelectedReservationId; type = EventLogType.Timeslot; break;
            }
            var events = DashboardLog.Of(type, entityId).Sort(sortExpressions);
            totalCount = events.Count;
            return SortExpression.GetRange(events, Math.Max(0, start - 1), maximumRows);
        }

        IList<EventLogEntry> Api.ILastModifiedPresenter.Get()
        {
            return DashboardLog.Latest(10);
        }

        public void SetFilter(Filter filter, Dictionary<string, string> columnFilters)
        {
            _viewColumnFilters = columnFilters ?? new Dictionary<string, string>();
        }

        /// <summary>The items where each column filter with a value equals (any case) the item's property of that name; a column the items lack filters nothing.</summary>
        private List<T> MatchingColumnFilters<T>(IEnumerable<T> items)
        {
            var filters = _viewColumnFilters.Where(f => !string.IsNullOrEmpty(f.Value)).ToList();
            _viewColumnFilters = new Dictionary<string, string>();
            return items.Where(item => filters.All(f =>
            {
                var property = item.GetType().GetProperty(f.Key);
                return property == null || string.Equals(Convert.ToString(property.GetValue(item, null)), f.Value, StringComparison.OrdinalIgnoreCase);
            })).ToList();
        }

        /// <summary>The project's trend reports that match the column filters.</summary>
        public IList<TrendReportAdapter> GetTrendReports
        {
            get
            {
                var project = Security.SSO.AppContext.Current.Project;
                lock (StandInData.Sync)
                    return MatchingColumnFilters(StandInData.Get<DashboardSeed>("dashboard").TrendReports.Where(t => t.Project == project)
                        .Select(t => new TrendReportAdapter { Id = t.Id, Name = t.Name, Description = t.Description }));
            }
        }

        public int SelectedTrendReportId { get; private set; }

        public void SetTrendReport(int id)
        {
            SelectedTrendReportId = id;
        }

        public void RemoveTrendReport(int id)
        {
            lock (StandInData.Sync)
                if (StandInData.Get<DashboardSeed>("dashboard").TrendReports.RemoveAll(t => t.Id == id) == 0)
                    throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Trend report {0} was not found.", id));
        }

        IList<IAUTHost> Api.IAUTHostPresenter.Get()
        {
            lock (StandInData.Sync)
                return DialogsData.Data.AutHosts.Select(h => (IAUTHost)new AutHost { Name = h.Name, LogicalName = h.LogicalName, Platform = h.Platform, Protocol = h.Protocol }).ToList();
        }

        /// <summary>The lab's tasks that have not ended.</summary>
        IList<ITask> Api.ITasksPresenter.Get()
        {
            List<int> ids;
            lock (StandInData.Sync)
                ids = DialogsData.Data.Tasks.Where(t => t.State != "Finished" && t.State != "Failed").Select(t => t.Id).ToList();
            return ids.Select(Get).ToList();
        }

        public IPALDataSet GetDataSet(int id)
        {
            var dataSet = Find(DialogsData.Data.PALDataSets, id);
            if (dataSet == null)
                throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Data set {0} was not found.", id));
            return dataSet;
        }

        /// <summary>Moves the data set (nodeType "True") or folder under the new parent.</summary>
        public void Update(int id, int parentId, string nodeType)
        {
            Move(DialogsData.Data.PALDataSets, id, parentId, Convert.ToBoolean(nodeType));
        }

        public void Update(int id, int parentId, bool isNode)
        {
            Move(DialogsData.Data.PALReports, id, parentId, isNode);
        }

        private static void Move(List<PalItemRecord> items, int id, int parentId, bool isNode)
        {
            lock (StandInData.Sync)
            {
                var item = items.FirstOrDefault(i => i.Id == id && i.IsNode == isNode);
                if (item == null || !items.Any(i => i.Id == parentId && !i.IsNode))
                    throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Item {0} or folder {1} was not found.", id, parentId));
                for (var folder = items.FirstOrDefault(i => i.Id == parentId); folder != null; folder = items.FirstOrDefault(i => i.Id == folder.ParentId))
                    if (folder.Id == id)
                        throw new InvalidOperationException("A folder can't be moved into itself.");
                item.ParentId = parentId;
            }
        }
    }

    public partial class TopologyPresenter
    {
        public int SelectedTopologyId { get; set; }
    }

    public partial class TestSetPresenter
    {
        /// <summary>The instances of the selected test set.</summary>
        public IList<ITestInstance> Get()
        {
            lock (StandInData.Sync)
                return DialogsData.Data.Instances.Where(i => i.TestSetId == SelectedTestSetId)
                    .Select(i => (ITestInstance)new Web.Model.Impl.TestInstance { Id = i.Id, TestId = i.TestId, TestSetId = i.TestSetId, Responsible = i.Responsible }).ToList();
        }
    }

    public partial class TestPlanPresenter
    {
        /// <summary>The test's checked-in versions, 1 up to the one before its current version.</summary>
        public IEnumerable<ITestVersion> GetTestVersions(int testId)
        {
            var entry = DialogsData.FindTest(testId);
            if (entry == null)
                throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Test {0} was not found.", testId));
            int current;
            int.TryParse(DialogsData.Property(entry, "Version"), out current);
            var user = DialogsData.Property(entry, "VcCheckedInBy") ?? DialogsData.Property(entry, "VcUserName");
            return Enumerable.Range(1, Math.Max(0, current - 1)).Select(v => (ITestVersion)new TestVersion { Version = v, CheckedInBy = user }).ToList();
        }

        public BL.Tests.ITest GetTestById(int testId)
        {
            var test = new BL.Tests.TestBL().TryGet(testId);
            if (test == null)
                throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Test {0} was not found.", testId));
            return test;
        }
    }
}

namespace IXVEVO.PC.Web.Presentation.Layout
{
    public partial class PersonalizationService
    {
        /// <summary>The column filters that the user saved for the grid ("column" → value), or null when there are none.</summary>
        public static Dictionary<string, string> ExtractFilters(string userName, string context, ItemType itemType, string entity)
        {
            var stored = new Data.Fetchers.PersonalizationFetcher().Get(userName, Path("Filters", context, itemType) + entity, -1);
            return stored == null ? null : JsonConvert.DeserializeObject<Dictionary<string, string>>(stored.Data);
        }

        internal static string Path(string kind, string context, ItemType itemType)
        {
            return string.Format("{0}:{1}:{2}", kind, context, itemType);
        }

        internal static void Save(string kind, string context, ItemType itemType, object data)
        {
            new Data.Fetchers.PersonalizationFetcher().Persist(new BL.Personalizations.Personalization
            {
                UserName = Security.SSO.AppContext.Current.UserName, Path = Path(kind, context, itemType), EntityID = -1, Data = JsonConvert.SerializeObject(data)
            });
        }

        /// <summary>The filters as "column" → value; a filter with an operator keeps it as "operator^value".</summary>
        internal static Dictionary<string, string> ToDictionary(IEnumerable<ColumnFilter> filters)
        {
            return (filters ?? new ColumnFilter[0]).Where(f => !string.IsNullOrEmpty(f.ColumnKey))
                .GroupBy(f => f.ColumnKey).ToDictionary(g => g.Key, g => string.IsNullOrEmpty(g.Last().Operator) || g.Key != "LastModified" ? g.Last().SelectedValues : g.Last().Operator + "^" + g.Last().SelectedValues);
        }
    }
}

namespace IXVEVO.PC.Web.Presentation.Api
{
    public partial interface IEventLogPresenter
    {
        IEnumerable<EventLogEntry> EventLog_GetByRelated(int start, int maximumRows, out int totalCount, EventLogType type);
        IEnumerable<EventLogEntry> EventLog_GetByRelated(int start, int maximumRows, string sortExpressions, out int totalCount, EventLogType type);
    }

    public partial interface ILastModifiedPresenter
    {
        /// <summary>The latest changes.</summary>
        IList<EventLogEntry> Get();
    }

    public partial interface ITrendingPresenter
    {
        void SetFilter(Filter filter, Dictionary<string, string> columnFilters);
        IList<TrendReportAdapter> GetTrendReports { get; }
        void SetTrendReport(int id);
        void RemoveTrendReport(int id);
        void Refresh();
    }

    public partial interface IDashboardPresenter
    {
        ILimitsSummary GetLimitsSummary();
        Dictionary<string, string> GetFilters(string context, ItemType itemType);
    }

    public partial interface IAnalysisTemplatesPresenter
    {
        int SelectedAnalysisTemplateId { get; set; }
    }

    public partial interface ITopologyPresenter
    {
        int SelectedTopologyId { get; set; }
    }

    public partial interface IAUTHostPresenter
    {
        IList<IAUTHost> Get();
    }

    public partial interface ITasksPresenter
    {
        IList<ITask> Get();
    }

    public partial interface ITestSetPresenter
    {
        int SelectedTestInstanceId { get; }
        IList<ITestInstance> Get();
    }

    public partial interface ITestPlanPresenter
    {
        IEnumerable<ITestVersion> GetTestVersions(int testId);
        BL.Tests.ITest GetTestById(int testId);
    }

    public partial interface IPALDataSetPresenter
    {
        IPALDataSet GetDataSet(int id);
        void Update(int id, int parentId, string nodeType);
    }

    public partial interface IPALReportPresenter
    {
        void Update(int id, int parentId, bool isNode);
        void Refresh();
    }

    public partial interface IPresenter
    {
        void UpdateFilters(ItemType itemType, ColumnFilter[] columnFilters, string context, Action<Filter, Dictionary<string, string>> setFilter);
        void SaveFilters(string context, ItemType itemType, ColumnFilter[] columnFilters);
        void SaveSelectedColumns(string context, ItemType itemType, string[] selectedColumns);
        IEventLogPresenter GetEventLogPresenter();
        ILastModifiedPresenter GetLastModifiedPresenter();
        ITrendingPresenter GetTrendingPresenter();
        IAnalysisTemplatesPresenter GetAnalysisTemplatesPresenter();
        IReservationsPresenter GetReservationsPresenter();
    }
}
