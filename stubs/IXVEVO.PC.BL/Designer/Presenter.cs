// Stand-in for the server presentation layer's load-test designer: the design's summary, its groups as grid rows, the designer's lock on a test, its per-test settings and Save.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.LT.Design.Model.Summary;
using IXVEVO.PC.LT.Design.Model.Workload;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.LTOM.Model.Enums;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.Model.ViewModel.Common;
using Newtonsoft.Json;

namespace IXVEVO.PC.LT.Design.Model.Summary
{
    /// <summary>Whether a part of the test is set up; shown as a tick or a cross.</summary>
    public enum Defined
    {
        Defined_value,
        Undefined_value
    }

    /// <summary>A row of the test's summary: what, whether it is set up, and the details.</summary>
    public partial class GeneralInfoItem
    {
        public GeneralInfoItem(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        public object Settings { get; set; }
        public string Details { get; set; }
    }

    public partial class TestNameInfoItem : GeneralInfoItem
    {
        public TestNameInfoItem(string name) : base("Test name")
        {
            UpdateName(name);
        }

        public void UpdateName(string name)
        {
            Details = name;
        }
    }

    /// <summary>A row that lists resources of the test, one a line.</summary>
    public partial class ResourceInfoItem : GeneralInfoItem
    {
        public ResourceInfoItem(string name, IEnumerable<string> resources) : base(name)
        {
            var list = resources.ToList();
            Settings = list.Count > 0 ? Defined.Defined_value : Defined.Undefined_value;
            Details = string.Join("<br />", list);
        }
    }

    public partial class ValidationInfoItem : GeneralInfoItem
    {
        public ValidationInfoItem(IList<Invalidity> issues) : base("Validation")
        {
            Settings = issues.Any(i => i.Level == InvalidityLevel.Error) ? Defined.Undefined_value : Defined.Defined_value;
            Details = issues.Count == 0 ? "The test is valid." : string.Join("<br />", issues.Select(i => i.Reason));
        }
    }
}

namespace IXVEVO.PC.LT.Design.Model.Workload
{
    /// <summary>The columns of the groups grid.</summary>
    public enum DataField
    {
        GroupName,
        ScriptName,
        Script = ScriptName,
        ScriptType,
        VusersNum,
        VusersPercent,
        LoadGenerators,
        CommandLine
    }

    /// <summary>Which fields of a row are wrong, and the colour they show in.</summary>
    public partial class RowValidity
    {
        public RowValidity()
        {
            InvalidFields = new List<DataField>();
            Color = Color.Black;
        }

        public List<DataField> InvalidFields { get; private set; }
        public Color Color { get; set; }
    }

    /// <summary>A group of the design as the groups grid shows it.</summary>
    public partial class GroupRow : IRow
    {
        public GroupRow()
        {
            Validity = new RowValidity();
        }

        /// <summary>A group is known by its name.</summary>
        public string Id
        {
            get { return GroupName; }
        }

        public string GroupName { get; set; }
        public int ScriptId { get; set; }
        public string ScriptName { get; set; }
        public string ScriptType { get; set; }
        /// <summary>The script's protocol ("JMETER" for a load plan).</summary>
        public string ProtocolType { get; set; }
        public int VusersNum { get; set; }
        public int VusersPercent { get; set; }
        public string LoadGenerators { get; set; }
        public string CommandLine { get; set; }
        public RowValidity Validity { get; private set; }

        public object this[string column]
        {
            get
            {
                var property = GetType().GetProperty(column);
                return property == null ? null : property.GetValue(this, null);
            }
        }
    }
}

namespace IXVEVO.PC.LT.Design.Presentation.Workload.Api
{
    public partial interface IWorkloadPresenter
    {
        /// <summary>A setting the designer keeps for the test (e.g. the tab a dialog opens on), or null.</summary>
        string GetSetting(string key);
        void SetSetting(string key, string value);
        bool IsPercentageMode { get; }
        /// <summary>Makes the workload's pending changes part of the design.</summary>
        void Save();
    }

    public partial interface IToolbarPresenter
    {
        void UpdateDistributionMode(HostDistributionModes mode);
    }

    public partial interface IGroupsPresenter
    {
        IList<GroupRow> GetGroups();
        GroupRow New();
        void Add(GroupRow row);
        void AddToSelectedRows(IEnumerable<GroupRow> rows);
        void ChangeLocationColumnVisibility(bool visible);
    }
}

namespace IXVEVO.PC.LT.Design.Presentation.Workload.Impl
{
    /// <summary>What a try to lock a test for editing came to.</summary>
    public partial class LockUIResult
    {
        public enum OperationStatus
        {
            LOCKED,
            ALREADY_LOCKED,
            LOCKED_BY_OTHER_USER
        }

        public OperationStatus Status { get; set; }
        /// <summary>Who holds the lock.</summary>
        public string LockedBy { get; set; }
    }

    public static partial class JSONHelper
    {
        public static string ToJSON(object value)
        {
            return JsonConvert.SerializeObject(value);
        }
    }

    /// <summary>The designer's messages by key.</summary>
    public partial class LTResourceManager
    {
        private static readonly Dictionary<string, string> _messages = new Dictionary<string, string>
        {
            { "LT_SAVED_SUCCESSFULLY", "The load test was saved." },
            { "LT_SAVED_INVALID", "The load test was saved, but it is not valid." },
            { "LT_SAVE_FAILED", "The load test could not be saved." }
        };

        public static readonly LTResourceManager Instance = new LTResourceManager();

        public string this[string key]
        {
            get
            {
                string message;
                return _messages.TryGetValue(key, out message) ? message : key;
            }
        }
    }

    public partial class Presenter
    {
        private static readonly Dictionary<int, string> _lockHolders = new Dictionary<int, string>();

        private DesignLoadTest Design
        {
            get { return _design ?? DesignLoadTestManager.GetDesignLoadTest(LoadTestId); }
        }

        private static string Me
        {
            get { return Security.SSO.AppContext.Current.UserName; }
        }

        /// <summary>Locks the test for the signed-in user, unless another user holds it.</summary>
        public static LockUIResult LockDesignLoadTest(DesignLoadTest design)
        {
            lock (StandInData.Sync)
            {
                string holder;
                if (DesignLocks.Locked.Contains(design.LoadTestID) && _lockHolders.TryGetValue(design.LoadTestID, out holder))
                    return new LockUIResult { Status = holder == Me ? LockUIResult.OperationStatus.ALREADY_LOCKED : LockUIResult.OperationStatus.LOCKED_BY_OTHER_USER, LockedBy = holder };
                _lockHolders[design.LoadTestID] = Me;
                DesignLocks.Locked.Add(design.LoadTestID);
                return new LockUIResult { Status = LockUIResult.OperationStatus.LOCKED, LockedBy = Me };
            }
        }

        /// <summary>A test can be locked when nobody, or the signed-in user, holds it and it may be changed.</summary>
        public static bool IsLockable(DesignLoadTest design)
        {
            lock (StandInData.Sync)
            {
                string holder;
                return !design.IsReadOnly && (!DesignLocks.Locked.Contains(design.LoadTestID) || !_lockHolders.TryGetValue(design.LoadTestID, out holder) || holder == Me);
            }
        }

        /// <summary>Stores the design: the server keeps it, and its monitor profiles become the test's related ones.</summary>
        public void SaveDesignLoadTest(object goldenTest)
        {
            var design = Design;
            var issues = design.LT.LoadTestInvalidity;
            var valid = !issues.Concat(design.GroupsData.Groups.SelectMany(g => g.GroupInvalidity)).Any(i => i.Level == InvalidityLevel.Error);
            design.OperationResult = new DesignLoadTestManager.Result { IsSuccess = true, IsValid = valid, IsContainsMessages = true, Message = valid ? "LT_SAVED_SUCCESSFULLY" : "LT_SAVED_INVALID" };
            lock (StandInData.Sync)
            {
                var entry = TestPlanData.Entries.FirstOrDefault(e => e.Id == design.LoadTestID);
                if (entry != null)
                {
                    if (entry.Properties == null)
                        entry.Properties = new Dictionary<string, object>();
                    entry.Properties["MonitorProfiles"] = string.Join(",", design.LT.MonitorProfiles.Select(p => p.ID));
                }
            }
            LoadTestStore.Save(design);
        }

        /// <summary>The test's summary: name, controller, load generators, Vusers, monitors, topology, diagnostics, validity.</summary>
        public IList<GeneralInfoItem> GetGeneralInfoItems()
        {
            var design = Design;
            var lt = design.LT;
            var issues = lt.LoadTestInvalidity.Concat(design.GroupsData.Groups.SelectMany(g => g.GroupInvalidity)).ToList();
            return new List<GeneralInfoItem>
            {
                new TestNameInfoItem(lt.Name),
                new GeneralInfoItem("Controller") { Settings = Defined.Defined_value, Details = lt.Controller == null ? "" : lt.Controller.Name },
                new ResourceInfoItem("Load generators", design.GroupsData.Groups.SelectMany(g => g.Hosts).Select(h => h.Name).Distinct()),
                new GeneralInfoItem("Vusers") { Settings = design.GroupsData.GetTotalVusersInGroups() > 0 ? Defined.Defined_value : Defined.Undefined_value, Details = design.GroupsData.GetTotalVusersInGroups().ToString() },
                new ResourceInfoItem("Monitor profiles", lt.MonitorProfiles.Select(p => p.Name).Concat(lt.MonitorsOverFirewall.Select(m => m.Name))),
                new ResourceInfoItem("Topology", design.Topology.Exists ? new[] { design.Topology.Name } : new string[0]),
                new GeneralInfoItem("Diagnostics") { Settings = design.Diagnostics.IsEnable ? Defined.Defined_value : Defined.Undefined_value },
                new ValidationInfoItem(issues)
            };
        }

        public Api.IGroupsPresenter GetGroupsPresenter()
        {
            return new GroupsPresenter(Design);
        }
    }

    internal partial class WorkloadPresenter
    {
        private static readonly Dictionary<string, string> _settings = new Dictionary<string, string>();

        private DesignLoadTest Design
        {
            get { return DesignLoadTestManager.GetDesignLoadTest(_loadTestId); }
        }

        public string GetSetting(string key)
        {
            lock (StandInData.Sync)
            {
                string value;
                return _settings.TryGetValue(_loadTestId + ":" + key, out value) ? value : null;
            }
        }

        public void SetSetting(string key, string value)
        {
            lock (StandInData.Sync)
                _settings[_loadTestId + ":" + key] = value;
        }

        public bool IsPercentageMode
        {
            get { return Design.LT.IsPercentageMode; }
        }

        /// <summary>The workload's edits are made on the design as they happen; nothing is left pending.</summary>
        public void Save()
        {
        }
    }

    internal partial class ToolbarPresenter
    {
        public void UpdateDistributionMode(HostDistributionModes mode)
        {
            DesignLoadTestManager.GetDesignLoadTest(_loadTestId).LT.HostDistributionMode = mode;
        }
    }

    /// <summary>The design's groups as grid rows.</summary>
    internal partial class GroupsPresenter : Api.IGroupsPresenter
    {
        private readonly DesignLoadTest _design;

        public GroupsPresenter(DesignLoadTest design)
        {
            _design = design;
        }

        /// <summary>Whether the grid shows the groups' virtual locations.</summary>
        internal static bool LocationColumnVisible { get; private set; }

        public IList<GroupRow> GetGroups()
        {
            var lt = _design.LT;
            var total = Math.Max(1, _design.GroupsData.GetTotalVusersInGroups());
            lt.LoadTestInvalidity.ToList();
            return _design.GroupsData.Groups.Select(g =>
            {
                var row = new GroupRow
                {
                    GroupName = g.Name, ScriptId = g.Script == null ? 0 : g.Script.ID, ScriptName = g.Script == null ? null : g.Script.Name,
                    ScriptType = g.Script == null ? null : TestPlanData.Entries.Where(e => e.Id == g.Script.ID).Select(e => e.Type).FirstOrDefault(),
                    ProtocolType = g.Script == null ? "" : g.Script.ProtocolType ?? "", VusersNum = g.Vusers,
                    VusersPercent = lt.IsPercentageMode ? g.VusersPercentage : g.Vusers * 100 / total,
                    LoadGenerators = string.Join(", ", g.Hosts.Select(h => h.Name)), CommandLine = g.CommandLine
                };
                if (g.GroupInvalidity.Any(i => i.Level == InvalidityLevel.Error))
                    row.Validity.Color = Color.Red;
                if (g.Script == null || g.Script.ID == 0)
                    row.Validity.InvalidFields.Add(DataField.ScriptName);
                if (!lt.IsPercentageMode && g.Vusers == 0)
                    row.Validity.InvalidFields.Add(DataField.VusersNum);
                if (lt.HostDistributionMode == HostDistributionModes.GroupAssignment && g.Hosts.Count == 0)
                    row.Validity.InvalidFields.Add(DataField.LoadGenerators);
                return row;
            }).ToList();
        }

        /// <summary>A new group's row: 10 Vusers.</summary>
        public GroupRow New()
        {
            return new GroupRow { VusersNum = 10 };
        }

        /// <summary>Adds the row's script as a new group of the design, named after the script (made unique).</summary>
        public void Add(GroupRow row)
        {
            var groups = _design.GroupsData.Groups;
            var name = string.IsNullOrEmpty(row.GroupName) ? row.ScriptName : row.GroupName;
            var unique = name;
            for (var i = 1; groups.Any(g => string.Equals(g.Name, unique, StringComparison.OrdinalIgnoreCase)); i++)
                unique = name + "_" + i;
            var group = new Group
            {
                ID = groups.Select(g => g.ID).DefaultIfEmpty(0).Max() + 1, Name = unique, Vusers = row.VusersNum,
                Script = new Script { ID = row.ScriptId, Name = row.ScriptName, ProtocolType = row.ProtocolType ?? Protocol(row.ScriptId) ?? row.ScriptType }
            };
            groups.Add(group);
            row.ProtocolType = group.Script.ProtocolType;
            _design.RaiseToolbarDataChanged(this);
            _design.RaiseSchedulerDataChanged(this);
            _design.Diagnostics.Distribution.Add(new DiagnosticsDistribution { GroupName = unique, Distribution = Math.Max(0, _design.Diagnostics.PercentLimit) });
            row.GroupName = unique;
        }

        /// <summary>The rows become the selected groups; the first one is the group being edited.</summary>
        public void AddToSelectedRows(IEnumerable<GroupRow> rows)
        {
            _design.SelectedGroups = rows.Select(r => r.GroupName).ToList();
            if (_design.SelectedGroups.Count > 0)
                _design.EditedGroup = _design.SelectedGroups[0];
        }

        /// <summary>The protocol of a test-plan script: "JMETER" for a load plan, else the script's own.</summary>
        internal static string Protocol(int scriptId)
        {
            var script = TestPlanData.Entries.FirstOrDefault(e => e.Id == scriptId);
            if (script == null)
                return null;
            if (script.Type == "JMETER-TEST")
                return "JMETER";
            object protocol = null;
            if (script.Properties != null)
                script.Properties.TryGetValue("ProtocolType", out protocol);
            return protocol as string;
        }

        public void ChangeLocationColumnVisibility(bool visible)
        {
            LocationColumnVisible = visible;
        }
    }
}

namespace IXVEVO.PC.Web.LoadTest
{
    public partial class DesignLoadTest
    {
        /// <summary>The groups chosen in the groups grid, and the one being edited.</summary>
        internal List<string> SelectedGroups { get; set; }
        internal string EditedGroup { get; set; }

        /// <summary>Handlers of the pages showing the design (not kept with a saved design).</summary>
        internal EventHandler<EventArgs> ToolbarDataChanged;
        internal EventHandler SchedulerDataChanged;

        internal void RaiseToolbarDataChanged(object sender)
        {
            UpdateDemand();
            var handler = ToolbarDataChanged;
            if (handler != null)
                handler(sender, EventArgs.Empty);
        }

        internal void RaiseSchedulerDataChanged(object sender)
        {
            var handler = SchedulerDataChanged;
            if (handler != null)
                handler(sender, EventArgs.Empty);
        }
    }
}

namespace IXVEVO.PC.LT.Design.Presentation.Workload.Api
{
    /// <summary>The controls of the workload page's toolbars.</summary>
    public enum ControlId
    {
        SelectScripts,
        ViewScript,
        EditScriptParameters,
        DeleteGroup,
        EditRuntimeSettings,
        DuplicateRuntimeSettings,
        EditCommandLine,
        SetRelativeDistribution,
        ViewRendezvous,
        DuplicateSchedulerSettings,
        AssignLG,
        ConfigHostDemands,
        AssignMultipleHosts,
        NetworkVirtualization,
        SetLGs,
        DistributeEqually,
        AssignSLA,
        EditGoal,
        TotalVusers
    }

    /// <summary>The columns of the presenters' rows.</summary>
    public enum ColumnId
    {
        Id
    }

    /// <summary>How a toolbar control is shown: whether it is there and can be used, and its text.</summary>
    public partial class WorkloadControl
    {
        public WorkloadControl(ControlId id)
        {
            Id = id;
            Visible = true;
            Enable = true;
            Text = System.Text.RegularExpressions.Regex.Replace(id.ToString(), "(?<=[a-z])(?=[A-Z])", " ");
            Tooltip = Text;
            Color = System.Drawing.Color.Black;
        }

        public ControlId Id { get; private set; }
        public bool Enable { get; set; }
        public bool Visible { get; set; }
        public string Text { get; set; }
        public string Tooltip { get; set; }
        public System.Drawing.Color Color { get; set; }
    }

    public partial interface IToolbarPresenter
    {
        event EventHandler<EventArgs> OnToolbarDataChanged;
        IDictionary<ControlId, WorkloadControl> GetControls();
        void UpdateTotalVusers(int totalVusers);
        void UpdateNumberOfLGs(short numberOfLGs);
        int GetNumberOfLGs();
        HostDistributionModes GetDistributionMode();
    }

    public partial interface IGroupsPresenter
    {
        GroupRow GetEditedRow();
        void SetEditedRow(GroupRow row);
        /// <summary>Deletes the groups (and their schedules).</summary>
        void Delete(IEnumerable<string> groupNames);
        /// <summary>Sets the group's Vusers (by-number mode) or its share of them (by-percentage mode).</summary>
        void UpdateVusers(string groupName, int vusers);
    }

    public partial interface IWorkloadPresenter
    {
        /// <summary>The workload type in words.</summary>
        string GetWorkload();
        void UpdateWorkloadType(WorkloadTypes workloadType, VUserModes vuserMode);
    }

    /// <summary>The scheduler side of the designer.</summary>
    public partial interface ISchedulerPresenter
    {
        event EventHandler OnSchedulerDataChanged;
        /// <summary>The design's groups take the Vusers of the edited schedule.</summary>
        void UpdateScheduler();
        /// <summary>The group's schedule is the one shown.</summary>
        void SetActiveGroup(string groupName);
    }
}

namespace IXVEVO.PC.LT.Design.Presentation.Workload.Impl
{
    public partial class Presenter : Api.IToolbarPresenter
    {
        public event EventHandler<EventArgs> OnToolbarDataChanged
        {
            add { Design.ToolbarDataChanged += value; }
            remove { Design.ToolbarDataChanged -= value; }
        }

        public event EventHandler OnSchedulerDataChanged
        {
            add { Design.SchedulerDataChanged += value; }
            remove { Design.SchedulerDataChanged -= value; }
        }

        public Api.ISchedulerPresenter GetSchedulerPresenter()
        {
            return new SchedulerPresenter(Design);
        }

        private Api.IToolbarPresenter Toolbar
        {
            get { return GetToolbarPresenter(); }
        }

        int Api.IToolbarPresenter.GetVUsersNumber()
        {
            return Toolbar.GetVUsersNumber();
        }

        void Api.IToolbarPresenter.UpdateDistributionMode(HostDistributionModes mode)
        {
            Toolbar.UpdateDistributionMode(mode);
        }

        IDictionary<Api.ControlId, Api.WorkloadControl> Api.IToolbarPresenter.GetControls()
        {
            return Toolbar.GetControls();
        }

        void Api.IToolbarPresenter.UpdateTotalVusers(int totalVusers)
        {
            Toolbar.UpdateTotalVusers(totalVusers);
        }

        void Api.IToolbarPresenter.UpdateNumberOfLGs(short numberOfLGs)
        {
            Toolbar.UpdateNumberOfLGs(numberOfLGs);
        }

        int Api.IToolbarPresenter.GetNumberOfLGs()
        {
            return Toolbar.GetNumberOfLGs();
        }

        HostDistributionModes Api.IToolbarPresenter.GetDistributionMode()
        {
            return Toolbar.GetDistributionMode();
        }
    }

    /// <summary>The workload toolbar's presenter also answers for the groups grid (the edited group decides what the toolbar offers).</summary>
    internal partial class ToolbarPresenter : Api.IGroupsPresenter
    {
        private DesignLoadTest Design
        {
            get { return DesignLoadTestManager.GetDesignLoadTest(_loadTestId); }
        }

        private Api.IGroupsPresenter Groups
        {
            get { return new GroupsPresenter(Design); }
        }

        public event EventHandler<EventArgs> OnToolbarDataChanged
        {
            add { Design.ToolbarDataChanged += value; }
            remove { Design.ToolbarDataChanged -= value; }
        }

        /// <summary>What the toolbars offer: the group tools need an edited group, the script tools a script, the load generator tools the automatic distribution or the groups' own hosts; the total Vusers are typed only when the groups share them by percentage.</summary>
        public IDictionary<Api.ControlId, Api.WorkloadControl> GetControls()
        {
            var design = Design;
            var controls = Enum.GetValues(typeof(Api.ControlId)).Cast<Api.ControlId>().ToDictionary(id => id, id => new Api.WorkloadControl(id));
            var edited = Groups.GetEditedRow();
            var locked = design.IsReadOnly;
            foreach (var id in new[] { Api.ControlId.ViewScript, Api.ControlId.EditScriptParameters, Api.ControlId.DeleteGroup, Api.ControlId.EditRuntimeSettings, Api.ControlId.DuplicateRuntimeSettings, Api.ControlId.EditCommandLine, Api.ControlId.ViewRendezvous, Api.ControlId.AssignLG })
                controls[id].Enable = edited != null && !locked;
            controls[Api.ControlId.DuplicateSchedulerSettings].Enable = edited != null && !locked && design.Scheduler.IsScheduledByGroup() && design.GroupsData.Groups.Count > 1;
            controls[Api.ControlId.SelectScripts].Enable = !locked;
            controls[Api.ControlId.SetRelativeDistribution].Enable = !locked && design.LT.IsPercentageMode;
            controls[Api.ControlId.SetLGs].Enable = !locked && design.LT.HostDistributionMode != HostDistributionModes.GroupAssignment;
            controls[Api.ControlId.DistributeEqually].Enable = !locked;
            controls[Api.ControlId.TotalVusers].Enable = !locked && design.LT.IsPercentageMode;
            controls[Api.ControlId.ConfigHostDemands].Enable = !locked;
            controls[Api.ControlId.AssignMultipleHosts].Enable = !locked && design.LT.HostDistributionMode == HostDistributionModes.GroupAssignment;
            return controls;
        }

        /// <summary>The groups share the total in the ratio of their Vusers (or percentages).</summary>
        public void UpdateTotalVusers(int totalVusers)
        {
            var design = Design;
            design.GroupsData.SetSchedulerByNumberOrByPercentage(design.LT.IsPercentageMode);
            design.GroupsData.updateNumberOfVusersInGroups(Math.Max(0, totalVusers));
            design.RaiseToolbarDataChanged(this);
        }

        /// <summary>The test gets that many automatch load generators (LG1..LGn).</summary>
        public void UpdateNumberOfLGs(short numberOfLGs)
        {
            var hosts = Design.HostManager;
            var count = hosts.VirtualHosts.Count;
            if (numberOfLGs > count)
                hosts.AddVirtualHosts(numberOfLGs - count);
            else if (numberOfLGs >= 0 && numberOfLGs < count)
                hosts.RemoveVirtualHosts(hosts.VirtualHosts.OrderBy(h => h.ID).Skip(numberOfLGs).Select(h => h.Name).ToList());
            Design.RaiseToolbarDataChanged(this);
        }

        public int GetNumberOfLGs()
        {
            return Design.HostManager.VirtualHosts.Count;
        }

        public HostDistributionModes GetDistributionMode()
        {
            return Design.LT.HostDistributionMode;
        }

        public IList<GroupRow> GetGroups() { return Groups.GetGroups(); }
        public GroupRow New() { return Groups.New(); }
        public void Add(GroupRow row) { Groups.Add(row); }
        public void AddToSelectedRows(IEnumerable<GroupRow> rows) { Groups.AddToSelectedRows(rows); }
        public void ChangeLocationColumnVisibility(bool visible) { Groups.ChangeLocationColumnVisibility(visible); }
        public GroupRow GetEditedRow() { return Groups.GetEditedRow(); }
        public void SetEditedRow(GroupRow row) { Groups.SetEditedRow(row); }
        public void Delete(IEnumerable<string> groupNames) { Groups.Delete(groupNames); }
        public void UpdateVusers(string groupName, int vusers) { Groups.UpdateVusers(groupName, vusers); }
    }

    internal partial class GroupsPresenter
    {
        public GroupRow GetEditedRow()
        {
            return GetGroups().FirstOrDefault(r => r.GroupName == _design.EditedGroup);
        }

        public void SetEditedRow(GroupRow row)
        {
            _design.EditedGroup = row == null ? null : row.GroupName;
        }

        /// <summary>The groups go, with their schedules, diagnostics shares and the scheduler's choices of them.</summary>
        public void Delete(IEnumerable<string> groupNames)
        {
            var names = groupNames.ToList();
            _design.GroupsData.Groups.RemoveAll(g => names.Contains(g.Name));
            _design.Diagnostics.Distribution.RemoveAll(d => names.Contains(d.GroupName));
            if (names.Contains(_design.EditedGroup))
                _design.EditedGroup = null;
            _design.SelectedGroups = null;
            _design.RaiseToolbarDataChanged(this);
            _design.RaiseSchedulerDataChanged(this);
        }

        /// <summary>The group's Vusers (by number) or its percentage; the groups' schedules follow in simple mode.</summary>
        public void UpdateVusers(string groupName, int vusers)
        {
            var group = _design.GroupsData.getGroupDataByName(groupName);
            if (group == null || vusers < 0)
                return;
            if (_design.LT.IsPercentageMode)
            {
                group.VusersPercentage = vusers;
                _design.GroupsData.UpdateRatioOfVusersCountInGroups();
            }
            else
                group.Vusers = vusers;
            _design.Scheduler.PCSchedulerDataModel.GroupVusersQuantityChanged(groupName, group.Vusers);
            _design.RaiseToolbarDataChanged(this);
        }
    }

    /// <summary>The scheduler's presenter of a design.</summary>
    internal partial class SchedulerPresenter : Api.ISchedulerPresenter
    {
        private readonly DesignLoadTest _design;

        public SchedulerPresenter(DesignLoadTest design)
        {
            _design = design;
        }

        public event EventHandler OnSchedulerDataChanged
        {
            add { _design.SchedulerDataChanged += value; }
            remove { _design.SchedulerDataChanged -= value; }
        }

        public void UpdateScheduler()
        {
            _design.GroupsData.SyncSchedulerWithNumberVusersInGroups();
            _design.RaiseToolbarDataChanged(this);
        }

        public void SetActiveGroup(string groupName)
        {
            var data = _design.Scheduler.PCSchedulerDataModel;
            var group = data.Groups[groupName];
            if (group == null)
                return;
            data.Groups.ActiveGroup = group;
            _design.RaiseSchedulerDataChanged(this);
        }
    }

    internal partial class WorkloadPresenter
    {
        private static readonly Dictionary<WorkloadTypes, string> WorkloadNames = new Dictionary<WorkloadTypes, string>
        {
            { WorkloadTypes.SimpleByLT, "Basic schedule, by test" },
            { WorkloadTypes.SimpleByGroup, "Basic schedule, by group" },
            { WorkloadTypes.ComplexByLT, "Real-world schedule, by test" },
            { WorkloadTypes.ComplexByGroup, "Real-world schedule, by group" },
            { WorkloadTypes.Goals, "Goal-oriented" }
        };

        /// <summary>The workload type of the design's schedule, in words.</summary>
        public string GetWorkload()
        {
            var scheduler = Design.Scheduler;
            var data = scheduler.PCSchedulerDataModel;
            WorkloadTypes type;
            if (data.ActiveManualSchedulerType == SchedulerUI.SchedulerDataModel.ManualSchedulerType.Goals)
                type = WorkloadTypes.Goals;
            else if (scheduler.IsClassicMode)
                type = scheduler.IsScheduledByGroup() ? WorkloadTypes.SimpleByGroup : WorkloadTypes.SimpleByLT;
            else
                type = scheduler.IsScheduledByGroup() ? WorkloadTypes.ComplexByGroup : WorkloadTypes.ComplexByLT;
            var name = WorkloadNames[type];
            return type == WorkloadTypes.SimpleByLT || type == WorkloadTypes.ComplexByLT ? name + (Design.LT.IsPercentageMode ? ", by percentage" : ", by number") : name;
        }

        /// <summary>The schedule already follows the dialog's choice (through the scheduler's events); the design keeps the Vuser mode.</summary>
        public void UpdateWorkloadType(WorkloadTypes workloadType, VUserModes vuserMode)
        {
            Design.LT.IsPercentageMode = vuserMode == VUserModes.Percentage && workloadType != WorkloadTypes.SimpleByGroup && workloadType != WorkloadTypes.ComplexByGroup;
            Design.RaiseToolbarDataChanged(this);
        }
    }
}
