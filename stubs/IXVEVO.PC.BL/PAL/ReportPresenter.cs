// Stand-in for the production-analysis presentation model's report presenter: one per report and session (kept in Session["PALPresenter"]), working on a copy of the report's properties and tabs that it saves back to the report's record, with the report's items built from their data sets and runs.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Web;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.PAL.Model;
using IXVEVO.PC.PAL.Model.Data;
using IXVEVO.PC.PAL.PresentationModel.Layout;
using IXVEVO.PC.PAL.PresentationModel.Model;
using IXVEVO.PC.PAL.PresentationModel.PresenterApi;
using IXVEVO.PC.PAL.PresentationModel.PresenterImpl;

namespace IXVEVO.PC.PAL.PresentationModel
{
    /// <summary>A report as a persist page shows it.</summary>
    public partial interface IReport
    {
        int ReportId { get; }
        string Name { get; }
    }

    public static partial class PresenterManager
    {
        private const string SessionKey = "PALPresenter";

        private static Dictionary<int, PresenterImpl.Presenter> Presenters
        {
            get
            {
                var session = HttpContext.Current.Session;
                var presenters = session[SessionKey] as Dictionary<int, PresenterImpl.Presenter>;
                if (presenters == null)
                    session[SessionKey] = presenters = new Dictionary<int, PresenterImpl.Presenter>();
                return presenters;
            }
        }

        /// <summary>The session's presenter of the report (made on first use), or null when there is no such report.</summary>
        public static PresenterImpl.Presenter GetPresenter(int reportId)
        {
            PresenterImpl.Presenter presenter;
            if (!Presenters.TryGetValue(reportId, out presenter))
            {
                lock (StandInData.Sync)
                    if (PalData.Report(reportId) == null)
                        return null;
                Presenters[reportId] = presenter = new PresenterImpl.Presenter(reportId);
            }
            return presenter;
        }

        public static void AddPresenter(PresenterImpl.Presenter presenter)
        {
            Presenters[presenter.ReportId] = presenter;
        }
    }
}

namespace IXVEVO.PC.PAL.PresentationModel.PresenterApi
{
    public partial class DashboardPermissions
    {
        public bool IsAllowEdit
        {
            get { return PalData.IsActionAllowed("Update"); }
        }
    }

    /// <summary>The report's items.</summary>
    public partial interface IDataSetsPresenter
    {
        IList<ReportItemAdapter> ReportData { get; }
        /// <summary>The baseline item (the first item when the baseline is not in the report).</summary>
        ReportItemAdapter BaseReportData { get; }
        IEnumerable<ReportItemAdapter> ComparedReportData { get; }
        IEnumerable<ReportItemAdapter> ReportDataWithLocations { get; }
        IEnumerable<ReportItemAdapter> ReportDataWithMonitors { get; }
        IEnumerable<ReportItemAdapter> GetPublishedReportItems(DataType type);
        ReportItemAdapter GetReportItemAdapter(int reportItemId);
        /// <summary>The selected item's adapter.</summary>
        ReportItemAdapter GetReportItemAdapter();
        int SelectedReportItemID { get; set; }
        bool HasMonitorsData { get; }
        bool HasOperationalDataProcessors { get; }
        bool IsNewOnlineDataAvailable { get; }
        IEnumerable<Flow> NextStepsInFlow { get; }
        void RegisterGroupsInReportItems();
        void UpdateMappingsByReportItems();
        void RefreshOnlineData();
        void ClearReportData();
        void GetCountOfPublishedStateReportItems(out int pending, out int finished);
        bool IsRunningReportItemExists();
        int GetMinutesLeftToOnlineUpdate();
        int GetReportCompletionPercentage();
        void RemoveItemFromReport();
        /// <summary>Moves the selected item one place up (or down).</summary>
        void MoveReportItemOrder(bool up);
        void RePublishItemToReport();
        void StopRunningItemUpdates();
    }

    /// <summary>The report's tabs as the dashboard shows them.</summary>
    public partial interface IDashboardPresenter
    {
        Tab ActiveTab { get; }
        int ActiveTabId { get; set; }
        int NumOfConstTabs { get; }
        int ClientWidth { get; set; }
        int ClientHeight { get; set; }
        DashboardPermissions Permissions { get; }
        /// <summary>The item types of the views to add to the active tab on the next request.</summary>
        Collection<string> WebPartsAtChart { get; set; }
        bool HasBSMData { get; }
        void Load();
        void SetActiveTabIndex(int index);
        Queue<string> ChangeActiveTab(int tabId, Queue<string> visibleTabs);
        Tab GetTabById(int tabId);
        Tab GetTabByWebPartId(string webPartId);
        int CreateNewTab(string name);
        Queue<string> ChangeTabIndex(bool isMoveLeft, Queue<string> visibleTabs);
        Queue<string> DeleteActiveTab(Queue<string> visibleTabs);
        /// <summary>Renames the view to a name unique in its tab; the name given.</summary>
        string RenameWebPartName(string webPartId, string name);
        void UpdateReportLastModified();
    }

    /// <summary>The report's settings, mappings and groups.</summary>
    public partial interface IReportsPresenter
    {
        ReportProperties ReportProperties { get; }
        /// <summary>The catalogue of views.</summary>
        ICollection<WebPartElement> ProjectWebParts { get; }
        /// <summary>A new element of the catalogue's view of that item type.</summary>
        WebPartElement GetProjectWebPart(string webPartId);
        void SaveReportProperties();
        /// <summary>Maps the production measurement and the load-test ones under the name; false when it adds nothing.</summary>
        bool CreateMapping(string name, string productionName, IList<string> testingNames, ref Dictionary<string, string> warnings, ref Dictionary<string, string> infos);
        void UpdateMeasurementMappings();
        void DeleteMeasurementMappings(string name);
        int CreateMeasurementMappings(MappingType type);
        int DuplicateSelectedMapping(string name);
        void CreateTrafficMeasurementMappings(string name, Dictionary<int, MappingItem> items);
        void AddGroup(Group group);
        void UpdateMeasurementGroupings(Tuple<string, DataType> key, Group group);
        void DeleteGroup(Group group);
    }
}

namespace IXVEVO.PC.PAL.PresentationModel.PresenterImpl
{
    public partial class Presenter : IDataSetsPresenter, IDashboardPresenter, IReportsPresenter, IReport
    {
        private const int ConstTabs = 2;
        private ReportProperties _properties = new ReportProperties();
        private List<Tab> _tabs = new List<Tab>();
        private List<ReportItemAdapter> _reportData;
        private DateTime _onlineRefreshed = DateTime.Now;

        public Presenter()
        {
            ClientWidth = 1280;
            ClientHeight = 800;
            SnapshotTimerMinutesInterval = 5;
            SelectedReportItemID = -1;
            TemplateId = 1;
        }

        public Presenter(int reportId) : this()
        {
            ReportId = reportId;
            Load();
        }

        public int ReportId { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public bool IsNewReport { get; set; }
        public bool IsFromDLT { get; set; }
        /// <summary>The run the report follows online (null: none).</summary>
        public string SelectedRunningTestID { get; set; }
        public int SnapshotTimerMinutesInterval { get; set; }
        public bool IsNeedToCreateTemplateTabs { get; set; }
        public int TemplateId { get; set; }
        public int ClientWidth { get; set; }
        public int ClientHeight { get; set; }
        public int ActiveTabId { get; set; }
        public int SelectedReportItemID { get; set; }
        public Collection<string> WebPartsAtChart { get; set; }

        public string LastModifiedByUserName
        {
            get { lock (StandInData.Sync) return Record == null ? null : Record.LastModifiedBy; }
            set
            {
                lock (StandInData.Sync)
                {
                    Record.LastModifiedBy = value;
                    Record.LastModified = DateTime.Now;
                }
            }
        }

        public IDataSetsPresenter GetDataSetsPresenter() { return this; }
        public IDashboardPresenter GetDashboardPresenter() { return this; }
        public IReportsPresenter GetReportsPresenter() { return this; }

        public int ViewFullWidth { get { return ClientWidth - 60; } }
        public int ViewFullHeight { get { return ClientHeight - 250; } }
        public int ViewNormalWidth { get { return ViewFullWidth / 2 - 10; } }
        public int ViewNormalHeight { get { return ViewFullHeight / 2; } }

        public int BaselineId
        {
            get { return _properties.BaselineId; }
        }

        public ReportProperties ReportProperties
        {
            get { return _properties; }
        }

        public IList<Tab> Tabs
        {
            get { return _tabs; }
        }

        public DashboardPermissions Permissions
        {
            get { return new DashboardPermissions(); }
        }

        private PalReportRecord Record
        {
            get { return PalData.Report(ReportId); }
        }

        /// <summary>Reads the report's name, properties and tabs again; a new report gets its template's tabs first.</summary>
        public void Load()
        {
            lock (StandInData.Sync)
            {
                var item = PalData.ReportItem(ReportId);
                var record = Record;
                if (item == null || record == null)
                    return;
                Name = item.Name;
                Description = item.Description;
                if (IsNeedToCreateTemplateTabs)
                {
                    CreateTemplateTabs(record);
                    IsNeedToCreateTemplateTabs = false;
                }
                _properties = record.Properties.Clone();
                _tabs = record.Tabs.Select(t => t.Clone()).ToList();
            }
            ClearReportData();
        }

        private void CreateTemplateTabs(PalReportRecord record)
        {
            Template template;
            if (!new PALHelper().PALTemplates.TryGetValue(TemplateId, out template))
                return;
            var items = new PALHelper().PALItems;
            foreach (var tab in template.Tabs)
            {
                var newTab = new Tab { ID = StandInData.NewId(), Name = tab.Item1 };
                foreach (var type in tab.Item2)
                    newTab.WebParts.Add(items[((int)type).ToString()]);
                record.Tabs.Add(newTab);
            }
        }

        /// <summary>Adds the report under the folder (and its record); the report's id.</summary>
        public int CreateNewReport(string name, string description, string applicationId, string userName, int parentId)
        {
            int application;
            int.TryParse(applicationId, out application);
            lock (StandInData.Sync)
            {
                var item = new PalItemRecord { Id = StandInData.NewId(), ParentId = parentId, Name = name, Description = description, IsNode = true, CreatedBy = userName };
                DialogsData.Data.PALReports.Add(item);
                PalData.Data.Reports.Add(new PalReportRecord { Id = item.Id, ApplicationId = application, Responsible = userName, Created = DateTime.Now, LastModified = DateTime.Now, LastModifiedBy = userName });
                ReportId = item.Id;
            }
            Load();
            return ReportId;
        }

        /// <summary>Adds the data set to the report as a production item.</summary>
        public void PublishDataSet(int dataSetId)
        {
            lock (StandInData.Sync)
            {
                var record = Record;
                var item = new PalReportItemRecord { Id = StandInData.NewId(), Type = DataType.Production, ContextId = dataSetId };
                Publish(item);
                record.Items.Add(item);
                if (record.Items.Count == 1)
                    record.Properties.BaselineId = item.Id;
            }
            Load();
        }

        /// <summary>A data set is published when it exists; a run when it has results.</summary>
        private static void Publish(PalReportItemRecord item)
        {
            var found = item.Type == DataType.Production ? PalData.DataSet(item.ContextId) != null : (RunData.Find(item.ContextId) != null && RunData.Find(item.ContextId).Samples != null);
            item.State = found ? "Published" : "Error";
            item.Error = found ? null : item.Type == DataType.Production ? "Data set " + item.ContextId + " was not found." : "Run " + item.ContextId + " of report item {0} has no results.";
        }

        public void SaveTab(Tab tab)
        {
            lock (StandInData.Sync)
            {
                var record = Record;
                var index = record.Tabs.FindIndex(t => t.ID == tab.ID);
                if (index < 0)
                    record.Tabs.Add(tab.Clone());
                else
                    record.Tabs[index] = tab.Clone();
                record.LastModified = DateTime.Now;
            }
        }

        public void SaveActiveTab()
        {
            if (ActiveTab != null)
                SaveTab(ActiveTab);
        }

        public void SaveReportProperties()
        {
            lock (StandInData.Sync)
            {
                Record.Properties = _properties.Clone();
                Record.LastModified = DateTime.Now;
            }
            ClearReportData();
        }

        /// <summary>The name, or the name with the first free " (n)" after it.</summary>
        public string FindUniqeNameToTab(string name)
        {
            var unique = name;
            for (var i = 1; _tabs.Any(t => t.Name == unique); i++)
                unique = string.Format("{0} ({1})", name, i);
            return unique;
        }

        public WebPartElement GetWebPartElementById(string webPartId)
        {
            return _tabs.SelectMany(t => t.WebParts).FirstOrDefault(w => w.ID == webPartId);
        }

        /// <summary>Makes the selected item the baseline.</summary>
        public void UpdateBaselineID()
        {
            _properties.BaselineId = SelectedReportItemID;
            SaveReportProperties();
        }

        /// <summary>Applies the report's selection to every view of the traffic (or the monitors).</summary>
        public void UpdateSelectedMeasurements(MeasurmentsSelection selection, bool isMonitors)
        {
            foreach (var tab in _tabs)
            {
                foreach (var element in tab.WebParts)
                {
                    var monitors = element.MeasurmentTypes.Contains("Monitors");
                    if (monitors != isMonitors)
                        continue;
                    element.SelectAll = selection.SelectAll;
                    element.SelectedMappings = selection.MappingsNames.ToList();
                    element.SelectedTransactions = selection.TransactionsNames.ToList();
                }
                SaveTab(tab);
            }
        }

        // the report's items

        public IList<ReportItemAdapter> ReportData
        {
            get
            {
                if (_reportData == null)
                {
                    lock (StandInData.Sync)
                    {
                        var record = Record;
                        int runId;
                        // The followed running test joins the report's items, where it is moved and removed as they are.
                        if (record != null && !string.IsNullOrEmpty(SelectedRunningTestID) && int.TryParse(SelectedRunningTestID, out runId) && !record.Items.Any(i => i.Type == DataType.Testing && i.ContextId == runId))
                            record.Items.Add(new PalReportItemRecord { Id = runId, Type = DataType.Testing, ContextId = runId, State = "Published" });
                        var items = record == null ? new List<PalReportItemRecord>() : record.Items.ToList();
                        _reportData = items.Select(Adapter).ToList();
                        foreach (var item in _reportData)
                            _properties.Item(item.ID);
                    }
                    RegisterGroupsInReportItems();
                }
                return _reportData;
            }
        }

        public ReportItemAdapter BaseReportData
        {
            get { return ReportData.FirstOrDefault(i => i.ID == BaselineId) ?? ReportData.FirstOrDefault(); }
        }

        public IEnumerable<ReportItemAdapter> ComparedReportData
        {
            get { return ReportData.Where(i => i != BaseReportData).ToList(); }
        }

        public IEnumerable<ReportItemAdapter> ReportDataWithLocations
        {
            get { return ReportData.Where(i => i.LocationsData != null && i.LocationsData.Count > 0).ToList(); }
        }

        public IEnumerable<ReportItemAdapter> ReportDataWithMonitors
        {
            get { return ReportData.Where(i => i.MonitorsData != null && i.MonitorsData.MonitorsDataPerMachine.Count > 0).ToList(); }
        }

        public IEnumerable<ReportItemAdapter> GetPublishedReportItems(DataType type)
        {
            return ReportData.Where(i => i.ContextType == type && i.IsPublishedState).ToList();
        }

        public ReportItemAdapter GetReportItemAdapter(int reportItemId)
        {
            return ReportData.FirstOrDefault(i => i.ID == reportItemId);
        }

        public ReportItemAdapter GetReportItemAdapter()
        {
            return GetReportItemAdapter(SelectedReportItemID);
        }

        public bool HasMonitorsData
        {
            get { return ReportDataWithMonitors.Any(); }
        }

        public bool HasOperationalDataProcessors
        {
            get { return Trending.Business.ProjectManagment.ProjectsManager.HasOperationalDataProcessors(); }
        }

        public bool HasBSMData
        {
            get { return ReportData.Any(i => i.TrafficData != null); }
        }

        /// <summary>The followed run's data is new once its snapshot interval has passed.</summary>
        public bool IsNewOnlineDataAvailable
        {
            get { return GetMinutesLeftToOnlineUpdate() == 0; }
        }

        public int GetMinutesLeftToOnlineUpdate()
        {
            return Math.Max(0, SnapshotTimerMinutesInterval - (int)(DateTime.Now - _onlineRefreshed).TotalMinutes);
        }

        public void RefreshOnlineData()
        {
            _onlineRefreshed = DateTime.Now;
            ClearReportData();
        }

        public bool IsRunningReportItemExists()
        {
            return ReportData.Any(i => i.IsRunningTest);
        }

        public void StopRunningItemUpdates()
        {
            SelectedRunningTestID = null;
            ClearReportData();
        }

        public void ClearReportData()
        {
            _reportData = null;
        }

        public void RegisterGroupsInReportItems()
        {
            if (_reportData == null)
                return;
            foreach (var item in _reportData.Where(i => i.TrafficData != null))
                foreach (var group in _properties.Groups.Values.Where(g => g.GroupType == item.ContextType))
                    item.TrafficData.RegisterGroup(group);
        }

        /// <summary>Gives every traffic mapping an entry for each item (an item without the name is "not mapped").</summary>
        public void UpdateMappingsByReportItems()
        {
            foreach (var mapping in _properties.MeasurementMappings.Values.Where(m => m.Type == MappingType.Load))
                foreach (var item in ReportData.Where(i => !mapping.MappingItems.ContainsKey(i.ID) && i.TrafficData != null && i.TrafficData.Hits(mapping.Name) != null))
                    mapping.MappingItems[item.ID] = new MappingItem { ReportItemId = item.ID, ReportItemType = item.ReportDataType, MappingItemName = mapping.Name };
        }

        public void GetCountOfPublishedStateReportItems(out int pending, out int finished)
        {
            pending = ReportData.Count(i => i.IsPendingState || i.IsQueuedState);
            finished = ReportData.Count(i => i.IsPublishedState || i.IsErrorState);
        }

        /// <summary>A quarter each: production data, load-test data, a mapping (or transactions in common), a baseline.</summary>
        public int GetReportCompletionPercentage()
        {
            return 100 * Steps().Count(s => s.Value) / 4;
        }

        public IEnumerable<Flow> NextStepsInFlow
        {
            get
            {
                var steps = Steps();
                if (steps.All(s => s.Value))
                    return new[] { Flow.GeneratedPALReport };
                return steps.Where(s => !s.Value).Select(s => s.Key).Concat(new[] { Flow.GeneratePALReport }).ToList();
            }
        }

        private Dictionary<Flow, bool> Steps()
        {
            var production = GetPublishedReportItems(DataType.Production).ToList();
            var testing = GetPublishedReportItems(DataType.Testing).ToList();
            var common = production.Where(p => p.TrafficData != null).SelectMany(p => p.TrafficData.GetNotFilteredMeasurementNames())
                .Intersect(testing.Where(t => t.TrafficData != null).SelectMany(t => t.TrafficData.GetNotFilteredMeasurementNames())).Any();
            return new Dictionary<Flow, bool>
            {
                { Flow.SelectDataSet, production.Count > 0 },
                { Flow.AddActions, testing.Count > 0 },
                { Flow.QuickMappingTransactions, common || _properties.MeasurementMappings.Values.Any(m => m.Type == MappingType.Load) },
                { Flow.DataScaling, ReportData.Any(i => i.ID == BaselineId) }
            };
        }

        public void RemoveItemFromReport()
        {
            lock (StandInData.Sync)
            {
                Record.Items.RemoveAll(i => i.Id == SelectedReportItemID);
                // The running test followed online is an item too: removing it stops following it.
                if (SelectedRunningTestID == SelectedReportItemID.ToString())
                    SelectedRunningTestID = null;
                if (BaselineId == SelectedReportItemID)
                    Record.Properties.BaselineId = Record.Items.Select(i => i.Id).FirstOrDefault();
            }
            SelectedReportItemID = -1;
            Load();
        }

        public void MoveReportItemOrder(bool up)
        {
            lock (StandInData.Sync)
            {
                var items = Record.Items;
                var index = items.FindIndex(i => i.Id == SelectedReportItemID);
                var other = up ? index - 1 : index + 1;
                if (index < 0 || other < 0 || other >= items.Count)
                    return;
                var item = items[index];
                items[index] = items[other];
                items[other] = item;
            }
            ClearReportData();
        }

        public void RePublishItemToReport()
        {
            lock (StandInData.Sync)
            {
                var item = Record.Items.FirstOrDefault(i => i.Id == SelectedReportItemID);
                if (item != null)
                    Publish(item);
            }
            ClearReportData();
        }

        /// <summary>The item with its context (data set or run) and data.</summary>
        private static ReportItemAdapter Adapter(PalReportItemRecord item)
        {
            var adapter = new ReportItemAdapter
            {
                ReportItem = new ReportItemInfo { ID = item.Id, ContextId = item.ContextId, ReportDataType = item.Type },
                State = item.State,
                ErrorDescription = item.Error ?? ""
            };
            if (item.Type == DataType.Production)
            {
                var dataSet = PalData.DataSet(item.ContextId);
                var treeItem = PalData.DataSetItem(item.ContextId);
                adapter.ContextName = treeItem == null ? item.ContextId.ToString() : treeItem.Name;
                adapter.ContextDescription = treeItem == null ? "" : treeItem.Description;
                if (dataSet != null && adapter.IsPublishedState)
                {
                    adapter.StartTime = dataSet.Start;
                    adapter.Duration = TimeSpan.FromMinutes(dataSet.DurationMinutes);
                    adapter.ConfigurationData = dataSet.Configuration;
                    if (dataSet.Traffic != null && dataSet.Traffic.Count > 0)
                    {
                        adapter.TrafficData = new TrafficData(5);
                        foreach (var transaction in dataSet.Traffic)
                        {
                            double time;
                            var times = dataSet.ResponseTimes != null && dataSet.ResponseTimes.TryGetValue(transaction.Key, out time) ? new[] { time } : new double[0];
                            adapter.TrafficData.Add(transaction.Key, transaction.Value, times);
                        }
                    }
                    if (dataSet.Monitors != null && dataSet.Monitors.Count > 0)
                    {
                        adapter.MonitorsData = new IXVEVO.PC.PAL.Model.Data.MonitorsData();
                        foreach (var host in dataSet.Monitors)
                            adapter.MonitorsData.MonitorsDataPerMachine[host.Key] = new MonitoredMachine { Items = new Dictionary<string, double>(host.Value) };
                    }
                    if (dataSet.Locations != null)
                        adapter.LocationsData = dataSet.Locations.Select(l => new LocationBasedData
                        {
                            LocationName = l.Key,
                            Measurements = l.Value.ToDictionary(m => m.Key, m => new LocationMeasurement { TotalRuns = m.Value.Hits, Throughput = m.Value.Throughput })
                        }).ToList();
                }
            }
            else
            {
                var run = RunData.Find(item.ContextId);
                if (run != null)
                {
                    var test = TestPlanData.Entries.FirstOrDefault(e => e.Id == run.TestId);
                    adapter.ContextName = run.Name;
                    adapter.ContextProject = run.Project;
                    adapter.TestName = test == null ? run.TestId.ToString() : test.Name;
                    adapter.ContextFromTest = new RunContextInfo { ID = run.Id, LoadTestID = run.TestId, ControllerName = run.Controller };
                    adapter.IsRunningTest = run.State == "Running";
                    adapter.StartTime = run.StartTime ?? DateTime.MinValue;
                    adapter.Duration = run.StartTime == null || run.EndTime == null ? TimeSpan.Zero : run.EndTime.Value - run.StartTime.Value;
                    if (run.Samples != null && adapter.IsPublishedState)
                        adapter.TrafficData = RunTraffic(run.Samples);
                }
                else
                    adapter.ContextName = item.ContextId.ToString();
            }
            return adapter;
        }

        /// <summary>
        /// A run's traffic from its samples (one a minute): each transaction's response times, and the run's hits
        /// of each five minutes shared evenly by its transactions.
        /// </summary>
        private static TrafficData RunTraffic(RunSamples samples)
        {
            var traffic = new TrafficData(5);
            var transactions = samples.Transactions.Count;
            var hits = Enumerable.Range(0, (samples.Hits.Count + 4) / 5).Select(i => samples.Hits.Skip(i * 5).Take(5).Sum() * 60 / Math.Max(1, transactions)).ToList();
            foreach (var transaction in samples.Transactions)
                traffic.Add(transaction.Key, hits, transaction.Value);
            return traffic;
        }

        // the dashboard's tabs

        public int NumOfConstTabs
        {
            get { return IsFromDLT ? ConstTabs + 1 : ConstTabs; }
        }

        public Tab ActiveTab
        {
            get { return GetTabById(ActiveTabId); }
        }

        /// <summary>Activates the tab at that place of the strip (the fixed tabs have none).</summary>
        public void SetActiveTabIndex(int index)
        {
            var tab = _tabs.FirstOrDefault(t => t.Index == index && index >= NumOfConstTabs);
            ActiveTabId = tab == null ? 0 : tab.ID;
        }

        /// <summary>Makes the tab visible (after the visible ones) and active.</summary>
        public Queue<string> ChangeActiveTab(int tabId, Queue<string> visibleTabs)
        {
            var ids = visibleTabs.ToList();
            if (!ids.Contains(tabId.ToString()))
                ids.Add(tabId.ToString());
            ActiveTabId = tabId;
            return new Queue<string>(ids);
        }

        public Tab GetTabById(int tabId)
        {
            return _tabs.FirstOrDefault(t => t.ID == tabId);
        }

        public Tab GetTabByWebPartId(string webPartId)
        {
            return _tabs.FirstOrDefault(t => t.WebParts.Any(w => w.ID == webPartId));
        }

        public int CreateNewTab(string name)
        {
            var tab = new Tab { ID = StandInData.NewId(), Name = FindUniqeNameToTab(name), Index = NumOfConstTabs + _tabs.Count };
            _tabs.Add(tab);
            SaveTab(tab);
            return tab.ID;
        }

        /// <summary>Moves the active tab one place among the visible ones; the visible tabs' ids in their new order.</summary>
        public Queue<string> ChangeTabIndex(bool isMoveLeft, Queue<string> visibleTabs)
        {
            var ids = visibleTabs.ToList();
            var index = ids.IndexOf(ActiveTabId.ToString());
            var other = isMoveLeft ? index - 1 : index + 1;
            if (index >= 0 && other >= 0 && other < ids.Count)
            {
                ids[index] = ids[other];
                ids[other] = ActiveTabId.ToString();
            }
            return new Queue<string>(ids);
        }

        public Queue<string> DeleteActiveTab(Queue<string> visibleTabs)
        {
            var id = ActiveTabId;
            _tabs.RemoveAll(t => t.ID == id);
            lock (StandInData.Sync)
                Record.Tabs.RemoveAll(t => t.ID == id);
            ActiveTabId = 0;
            return new Queue<string>(visibleTabs.Where(t => t != id.ToString()));
        }

        public string RenameWebPartName(string webPartId, string name)
        {
            var tab = GetTabByWebPartId(webPartId);
            var unique = name;
            for (var i = 1; tab.WebParts.Any(w => w.ID != webPartId && w.Name == unique); i++)
                unique = string.Format("{0} ({1})", name, i);
            tab.GetWebPartByID(webPartId).Name = unique;
            SaveTab(tab);
            return unique;
        }

        public void UpdateReportLastModified()
        {
            lock (StandInData.Sync)
                Record.LastModified = DateTime.Now;
        }

        // the report's settings

        public ICollection<WebPartElement> ProjectWebParts
        {
            get { return new PALHelper().PALItems.Values.ToList(); }
        }

        public WebPartElement GetProjectWebPart(string webPartId)
        {
            WebPartElement element;
            return new PALHelper().PALItems.TryGetValue(webPartId, out element) ? element : null;
        }

        /// <summary>
        /// The mapping names the production measurement in the production items that have it and the load-test
        /// measurements in the load-test items that have one of them; a name in use for other measurements is a
        /// warning, an existing mapping of the same measurements is information.
        /// </summary>
        public bool CreateMapping(string name, string productionName, IList<string> testingNames, ref Dictionary<string, string> warnings, ref Dictionary<string, string> infos)
        {
            if (testingNames.Count == 0)
                return false;
            var mapping = new MeasurementMapping { Id = NextMappingId(), Name = name, Type = MappingType.Load };
            foreach (var item in ReportData.Where(i => i.TrafficData != null))
            {
                var own = item.ContextType == DataType.Production ? new[] { productionName } : testingNames.ToArray();
                var found = own.FirstOrDefault(n => item.TrafficData.Hits(n) != null);
                if (found != null)
                    mapping.MappingItems[item.ID] = new MappingItem { ReportItemId = item.ID, ReportItemType = item.ReportDataType, MappingItemName = found };
            }
            MeasurementMapping existing;
            if (_properties.MeasurementMappings.TryGetValue(name, out existing))
            {
                if (existing.MappingItems.Values.Select(i => i.MappingItemName).OrderBy(n => n).SequenceEqual(mapping.MappingItems.Values.Select(i => i.MappingItemName).OrderBy(n => n)))
                    infos[name] = "Msg_MappingExists";
                else
                    warnings[name] = "Msg_MappingNameInUse";
                return false;
            }
            _properties.MeasurementMappings[name] = mapping;
            return true;
        }

        public void UpdateMeasurementMappings()
        {
            SaveReportProperties();
        }

        public void DeleteMeasurementMappings(string name)
        {
            _properties.MeasurementMappings.Remove(name);
            SaveReportProperties();
        }

        /// <summary>A new mapping of the type, named after it, with each item not mapped yet.</summary>
        public int CreateMeasurementMappings(MappingType type)
        {
            var id = NextMappingId();
            var name = string.Format("{0} mapping {1}", type, id);
            _properties.MeasurementMappings[name] = new MeasurementMapping { Id = id, Name = name, Type = type, Description = "" };
            SaveReportProperties();
            return id;
        }

        public int DuplicateSelectedMapping(string name)
        {
            var source = _properties.MeasurementMappings[name];
            var id = NextMappingId();
            var copy = new MeasurementMapping
            {
                Id = id, Name = string.Format("{0} ({1})", source.Name, id), Description = source.Description, Type = source.Type, MonitoredHostMapping = source.MonitoredHostMapping,
                MappingItems = source.MappingItems.ToDictionary(p => p.Key, p => new MappingItem { ReportItemId = p.Value.ReportItemId, ReportItemType = p.Value.ReportItemType, MappingItemName = p.Value.MappingItemName })
            };
            _properties.MeasurementMappings[copy.Name] = copy;
            SaveReportProperties();
            return id;
        }

        public void CreateTrafficMeasurementMappings(string name, Dictionary<int, MappingItem> items)
        {
            _properties.MeasurementMappings[name] = new MeasurementMapping { Id = NextMappingId(), Name = name, Type = MappingType.Load, MappingItems = items };
        }

        public void AddGroup(Group group)
        {
            _properties.Groups[Tuple.Create(group.Name, group.GroupType)] = group;
            SaveReportProperties();
        }

        public void UpdateMeasurementGroupings(Tuple<string, DataType> key, Group group)
        {
            _properties.Groups.Remove(key);
            AddGroup(group);
        }

        public void DeleteGroup(Group group)
        {
            _properties.Groups.Remove(Tuple.Create(group.Name, group.GroupType));
            SaveReportProperties();
        }

        private int NextMappingId()
        {
            return _properties.MeasurementMappings.Values.Select(m => m.Id).DefaultIfEmpty(0).Max() + 1;
        }
    }
}
