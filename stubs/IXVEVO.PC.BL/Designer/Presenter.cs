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

        public int ID { get; set; }
        public string GroupName { get; set; }
        public int ScriptId { get; set; }
        public string ScriptName { get; set; }
        public string ScriptType { get; set; }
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
                    ID = g.ID, GroupName = g.Name, ScriptId = g.Script == null ? 0 : g.Script.ID, ScriptName = g.Script == null ? null : g.Script.Name,
                    ScriptType = g.Script == null ? null : g.Script.ProtocolType, VusersNum = g.Vusers,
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

        public GroupRow New()
        {
            return new GroupRow();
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
                Script = new Script { ID = row.ScriptId, Name = row.ScriptName, ProtocolType = row.ScriptType }
            };
            groups.Add(group);
            _design.Diagnostics.Distribution.Add(new DiagnosticsDistribution { GroupName = unique, Distribution = Math.Max(0, _design.Diagnostics.PercentLimit) });
            row.ID = group.ID;
            row.GroupName = unique;
        }

        public void AddToSelectedRows(IEnumerable<GroupRow> rows)
        {
        }

        public void ChangeLocationColumnVisibility(bool visible)
        {
            LocationColumnVisible = visible;
        }
    }
}
