// Stand-in for the server's load-test designer model: designed tests with their groups, scripts and SLA, and the groups of running tests; seeded from Seed/loadtests.json and kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.Online.PresentationModel.Interface;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.LoadTest.SLA;

namespace IXVEVO.PC.BL.StandIn
{
    public partial class GroupRecord
    {
        public string Name;
        public int ScriptId;
        public int ActiveVusers;
    }

    public partial class LoadTestRecord
    {
        public int Id;
        public string Name;
        /// <summary>Null for a test under no version control, else "Checked_In" or "Checked_Out".</summary>
        public string VcStatus;
        public List<GroupRecord> Groups = new List<GroupRecord>();
        public List<SLASeed> SLA = new List<SLASeed>();
    }

    public partial class LoadTestsSeed
    {
        public List<LoadTestRecord> Tests = new List<LoadTestRecord>();
        /// <summary>The groups of running tests by run id.</summary>
        public Dictionary<int, List<GroupRecord>> RunGroups = new Dictionary<int, List<GroupRecord>>();
    }

    public static partial class LoadTestData
    {
        internal static readonly Dictionary<int, DesignLoadTest> Designs = new Dictionary<int, DesignLoadTest>();
        internal static readonly Dictionary<int, List<Group>> RunGroups = new Dictionary<int, List<Group>>();

        public static LoadTestsSeed Data
        {
            get { return StandInData.Get<LoadTestsSeed>("loadtests"); }
        }

        internal static Group NewGroup(GroupRecord record)
        {
            var script = TestPlanData.Entries.FirstOrDefault(e => e.Id == record.ScriptId);
            return new Group
            {
                Name = record.Name,
                Script = new Script { ID = record.ScriptId, Name = script == null ? null : script.Name },
                VuserAtActiveStateCount = record.ActiveVusers
            };
        }
    }
}

namespace IXVEVO.PC.LTOM.Model
{
    public partial class Script
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }

    public partial class Group
    {
        public string Name { get; set; }
        public Script Script { get; set; }
        /// <summary>The group's run-time settings and run logic as INI text (null: the script's own).</summary>
        public string RunTimeSettings { get; set; }
        public string RunLogic { get; set; }
        public string Aed { get; set; }
        public int VuserAtActiveStateCount { get; set; }
    }

    public partial class GroupDataManagerBase
    {
        public GroupDataManagerBase()
        {
            Groups = new List<Group>();
        }

        public List<Group> Groups { get; private set; }

        public Group getGroupDataByName(string name)
        {
            return Groups.FirstOrDefault(g => g.Name == name);
        }
    }

    /// <summary>The stored load test that a design edits.</summary>
    public partial class LoadTest
    {
        public string VcStatus { get; set; }
        /// <summary>The SLA definitions as XML (SLAHelper.GetSLADefinitionsXML).</summary>
        public string SLADefinitions { get; set; }
    }

    /// <summary>The model's name for the version-control helper (IXVEVO.PC.VcHelper).</summary>
    public static partial class VcHelper
    {
        public static bool IsVersioned(LoadTest test)
        {
            return PC.VcHelper.IsVersioned(test);
        }

        public static bool IsCheckedOut(LoadTest test)
        {
            return PC.VcHelper.IsCheckedOut(test);
        }
    }
}

namespace IXVEVO.PC
{
    public static partial class VcHelper
    {
        public static bool IsVersioned(LTOM.Model.LoadTest test)
        {
            return !string.IsNullOrEmpty(test.VcStatus);
        }

        public static bool IsCheckedOut(LTOM.Model.LoadTest test)
        {
            return test.VcStatus == "Checked_Out";
        }
    }
}

namespace IXVEVO.PC.LT.Model
{
    public partial class LTRunTimeData
    {
        public enum SchedulerState
        {
            Stopped,
            Running,
            Paused
        }
    }
}

namespace IXVEVO.PC.Web.LoadTest
{
    /// <summary>A load test as the designer (DesignLoadTest) or a running test (RunTimeLoadTest) holds it.</summary>
    public abstract partial class LoadTestObjectBase
    {
        public abstract GroupDataManagerBase GroupDataBase { get; }
    }

    public partial class DesignLoadTest : LoadTestObjectBase
    {
        internal DesignLoadTest(LoadTestRecord record)
        {
            var context = Security.SSO.AppContext.Current;
            LT = new LTOM.Model.LoadTest { ID = record.Id, Name = record.Name, VcStatus = record.VcStatus, Domain = context == null ? null : context.Domain, Project = context == null ? null : context.Project };
            GroupsData = new GroupDataManagerBase();
            GroupsData.Groups.AddRange(record.Groups.Select(LoadTestData.NewGroup));
            SLA = new LoadTestSLA();
            SLA.SLADefinitions.AddRange(record.SLA.Select(s => s.ToDefinition()));
            OnCreated(record);
        }

        /// <summary>The rest of the design (hosts, schedule, monitors...) from the record.</summary>
        partial void OnCreated(LoadTestRecord record);

        public int LoadTestID
        {
            get { return LT.ID; }
        }

        public LTOM.Model.LoadTest LT { get; private set; }
        public GroupDataManagerBase GroupsData { get; private set; }
        public LoadTestSLA SLA { get; private set; }

        /// <summary>The design was opened by a user who may not change it (its version control state aside).</summary>
        public bool IsReadOnly { get; set; }

        public override GroupDataManagerBase GroupDataBase
        {
            get { return GroupsData; }
        }
    }

    public partial class DesignLoadTestManager
    {
        /// <summary>The design of the test, or null when the server has no such test.</summary>
        public static DesignLoadTest GetDesignLoadTest(int loadTestId)
        {
            lock (StandInData.Sync)
            {
                DesignLoadTest design;
                if (!LoadTestData.Designs.TryGetValue(loadTestId, out design))
                {
                    var record = LoadTestData.Data.Tests.FirstOrDefault(t => t.Id == loadTestId);
                    if (record == null)
                    {
                        // A test created in the test plan starts with an empty design.
                        var entry = TestPlanData.Entries.FirstOrDefault(e => e.Id == loadTestId && e.Type == "PERFORMANCE-TEST");
                        if (entry == null)
                            return null;
                        LoadTestData.Data.Tests.Add(record = new LoadTestRecord { Id = entry.Id, Name = entry.Name });
                    }
                    LoadTestData.Designs[loadTestId] = design = new DesignLoadTest(record);
                }
                return design;
            }
        }
    }

    /// <summary>A running test: its run and the groups it runs.</summary>
    public partial class RunTimeLoadTest : LoadTestObjectBase
    {
        private readonly GroupDataManagerBase _groups = new GroupDataManagerBase();

        internal RunTimeLoadTest(RunRecord run, IEnumerable<Group> groups)
        {
            Run = run;
            _groups.Groups.AddRange(groups);
        }

        internal RunRecord Run { get; private set; }

        public int RunID
        {
            get { return Run.Id; }
        }

        public LT.Model.LTRunTimeData.SchedulerState SchedulerState
        {
            get { return OnlineSchedulers.State(Run); }
        }

        public override GroupDataManagerBase GroupDataBase
        {
            get { return _groups; }
        }
    }

    public static partial class RunTimeLoadTestManager
    {
        /// <summary>The running test of the run, or null when the stand-in has no such run.</summary>
        public static RunTimeLoadTest GetRunTimeLoadTest(int runId)
        {
            var run = RunData.Find(runId);
            return run == null ? null : new RunTimeLoadTest(run, Online.PresentationModel.Presenter.DesignGroupPresenter.Groups(runId));
        }
    }
}

namespace IXVEVO.PC.LT.Design.Presentation.Workload.Impl
{
    public partial class Presenter
    {
        private readonly DesignLoadTest _design;

        public Presenter(DesignLoadTest design)
        {
            _design = design;
            LoadTestId = design.LoadTestID;
        }

        public DesignLoadTest GetDesignLoadTest()
        {
            return _design;
        }
    }
}

namespace IXVEVO.PC.Online.PresentationModel.Interface
{
    /// <summary>The groups of a running test.</summary>
    public partial interface IDesignGroupPresenter
    {
        Group LoadGroup(string groupName);
        void SaveGroup(Group group);
    }
}

namespace IXVEVO.PC.Online.PresentationModel.Presenter
{
    public partial class Presenter
    {
        public IDesignGroupPresenter GetDesignGroupPresenter()
        {
            return new DesignGroupPresenter(Run.Id);
        }
    }

    internal partial class DesignGroupPresenter : IDesignGroupPresenter
    {
        private readonly int _runId;

        public DesignGroupPresenter(int runId)
        {
            _runId = runId;
        }

        /// <summary>The run's groups (the live objects), seeded from Seed/loadtests.json "RunGroups".</summary>
        internal static List<Group> Groups(int runId)
        {
            lock (StandInData.Sync)
            {
                List<Group> groups;
                if (!LoadTestData.RunGroups.TryGetValue(runId, out groups))
                {
                    List<GroupRecord> records;
                    LoadTestData.RunGroups[runId] = groups = LoadTestData.Data.RunGroups.TryGetValue(runId, out records)
                        ? records.Select(LoadTestData.NewGroup).ToList()
                        : new List<Group>();
                }
                return groups;
            }
        }

        public Group LoadGroup(string groupName)
        {
            lock (StandInData.Sync)
                return Groups(_runId).FirstOrDefault(g => g.Name == groupName);
        }

        public void SaveGroup(Group group)
        {
            lock (StandInData.Sync)
            {
                var groups = Groups(_runId);
                var index = groups.FindIndex(g => g.Name == group.Name);
                if (index < 0)
                    groups.Add(group);
                else
                    groups[index] = group;
            }
        }
    }
}
