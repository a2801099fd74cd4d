// Stand-in for the server's scheduler of a designed test: its schedules (SchedulerUI) kept in step with the design's groups, the colors of its graph, its goal when a goal drives the test, and the presenters that the workload page edits it through.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using IXVEVO.PC.API.Model.REST_Entities.Request;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.LT.Design.Model.Workload;
using IXVEVO.PC.LT.Design.Presentation.Workload.Api;
using IXVEVO.PC.LTOM.Model.Enums;
using IXVEVO.PC.Web.LoadTest;
using Newtonsoft.Json;
using SchedulerUI.SchedulerDataModel;

namespace System.Web.UI.UserCtrls.Planner_Controls
{
    internal static class NamespaceAnchor
    {
    }
}

namespace IXVEVO.PC.Web.LoadTest
{
    /// <summary>How a schedule's line is drawn in the graph.</summary>
    public partial class OneSeriesProps
    {
        public string Name { get; set; }
        public Color Color { get; set; }
        public bool IsVisible { get; set; }
        public bool IsEnabled { get; set; }
    }

    /// <summary>The lines of the schedule graph, each with its own color.</summary>
    public partial class SchedulerGraphSeries
    {
        private static readonly Color[] Palette = { Color.SteelBlue, Color.DarkOrange, Color.SeaGreen, Color.Crimson, Color.MediumPurple, Color.SaddleBrown, Color.DeepPink, Color.Gray };
        private readonly Dictionary<string, OneSeriesProps> _series = new Dictionary<string, OneSeriesProps>();

        public OneSeriesProps GetOneSeriesProps(string seriesName)
        {
            OneSeriesProps props;
            if (!_series.TryGetValue(seriesName, out props))
                _series[seriesName] = props = new OneSeriesProps { Name = seriesName, Color = Palette[_series.Count % Palette.Length], IsVisible = true };
            return props;
        }
    }

    /// <summary>The schedule of a design.</summary>
    public partial class DesignScheduler
    {
        private readonly DesignLoadTest _design;
        private readonly LTSchedulerData _data = new LTSchedulerData();
        private readonly SchedulerGraphSeries _graphSeries = new SchedulerGraphSeries();

        internal DesignScheduler(DesignLoadTest design)
        {
            _design = design;
            IsEnabledScheduler = true;
        }

        /// <summary>The design's schedule is not the one of a running test.</summary>
        public bool IsRunTime
        {
            get { return false; }
        }

        /// <summary>The schedules, with the design's groups (new groups get a default schedule); a goal schedule makes the test goal-oriented.</summary>
        public LTSchedulerData PCSchedulerDataModel
        {
            get
            {
                _data.SynchronizeGroups(_design.GroupsData.Groups.Select(g => new KeyValuePair<string, int>(g.Name, g.Vusers)).ToList());
                _design.LT.ScenarioType = _data.ActiveManualSchedulerType == ManualSchedulerType.Goals ? LRScenarioTypes.GoalOriented : LRScenarioTypes.None;
                return _data;
            }
        }

        public SchedulerGraphSeries GraphSeries
        {
            get { return _graphSeries; }
        }

        /// <summary>The schedule runs when the test runs (else the Vusers are started by hand).</summary>
        public bool IsEnabledScheduler { get; set; }

        /// <summary>The schedule has not been edited since its mode's defaults.</summary>
        public bool IsDefaultScheduler
        {
            get { return _data.IsDefault; }
        }

        public bool IsClassicMode
        {
            get { return _data.SchedulerMode == SchedulerMode.SimpleScheduler; }
        }

        public SchedulerMode SchedulersMode
        {
            get { return PCSchedulerDataModel.ActiveManualSchedulerType == ManualSchedulerType.Goals ? SchedulerMode.Goals : _data.SchedulerMode; }
        }

        public bool IsScheduledByGroup()
        {
            return PCSchedulerDataModel.ActiveManualSchedulerType == ManualSchedulerType.Group;
        }

        public bool IsScheduledByScenario()
        {
            return PCSchedulerDataModel.ActiveManualSchedulerType == ManualSchedulerType.Global;
        }

        /// <summary>The design's groups get the Vusers their schedules run (real-world mode), or the schedules get the groups' Vusers (simple mode).</summary>
        internal void SynchronizeGroupsVusers()
        {
            var data = PCSchedulerDataModel;
            var groups = _design.GroupsData;
            if (data.SchedulerMode == SchedulerMode.SimpleScheduler || data.ActiveManualSchedulerType == ManualSchedulerType.Goals)
            {
                foreach (var group in groups.Groups)
                    data.GroupVusersQuantityChanged(group.Name, group.Vusers);
            }
            else if (data.ActiveManualSchedulerType == ManualSchedulerType.Group)
            {
                foreach (var group in groups.Groups)
                {
                    var scheduler = data.ActiveManualScheduler.GroupsScheduler[data.Groups[group.Name]];
                    group.Vusers = scheduler.GetVusersAmount();
                    data.GroupVusersQuantityChanged(group.Name, group.Vusers);
                }
            }
            else
            {
                groups.updateNumberOfVusersInGroups(data.ActiveManualScheduler.GlobalScheduler.GetVusersAmount());
                foreach (var group in groups.Groups)
                    data.GroupVusersQuantityChanged(group.Name, group.Vusers);
            }
            _design.UpdateDemand();
        }
    }

    public partial class DesignLoadTest
    {
        private DesignScheduler _scheduler;

        public DesignScheduler Scheduler
        {
            get
            {
                if (_scheduler == null)
                {
                    _scheduler = new DesignScheduler(this);
                    GroupsData.Scheduler = _scheduler;
                }
                return _scheduler;
            }
        }

        /// <summary>The test is on the server (the designer's tests always are).</summary>
        public bool IsExisting
        {
            get { return LT.IsLTExists; }
        }

        /// <summary>The goal that drives a goal-oriented test (as JSON).</summary>
        internal string GoalScheduler { get; set; }

        /// <summary>The lab's record of what the test demands follows the design's Vusers.</summary>
        internal void UpdateDemand()
        {
            DialogsData.LoadTest(LoadTestID).Vusers = GroupsData.GetTotalVusersInGroups();
        }
    }
}

namespace IXVEVO.PC.LTOM.Model
{
    public partial class Group
    {
        public int VUsersNumber
        {
            get { return Vusers; }
            set { Vusers = value; }
        }
    }

    public partial class GroupDataManagerBase
    {
        internal DesignScheduler Scheduler { get; set; }

        public int TotalVusersInGroupsByScenario
        {
            get { return GetTotalVusersInGroups(); }
        }

        /// <summary>The total is shared among the groups in the ratio of their Vusers (equally when they have none); rounding leftovers go to the largest shares.</summary>
        public void updateNumberOfVusersInGroups(int totalVusers)
        {
            if (Groups.Count == 0)
                return;
            var weights = Groups.Select(g => (double)(IsPercentage ? g.VusersPercentage : g.Vusers)).ToList();
            if (weights.Sum() <= 0)
                weights = Groups.Select(g => 1.0).ToList();
            var sum = weights.Sum();
            var shares = weights.Select(w => totalVusers * w / sum).ToList();
            var counts = shares.Select(s => (int)Math.Floor(s)).ToList();
            foreach (var i in Enumerable.Range(0, counts.Count).OrderByDescending(i => shares[i] - counts[i]).ThenBy(i => i).Take(totalVusers - counts.Sum()))
                counts[i]++;
            for (var i = 0; i < Groups.Count; i++)
                Groups[i].Vusers = counts[i];
        }

        /// <summary>The groups and their schedules agree on the Vusers again (after the schedule was edited).</summary>
        public void SyncSchedulerWithNumberVusersInGroups()
        {
            if (Scheduler != null)
                Scheduler.SynchronizeGroupsVusers();
        }

        private bool IsPercentage { get; set; }

        public void SetSchedulerByNumberOrByPercentage(bool isPercentageMode)
        {
            IsPercentage = isPercentageMode;
        }

        /// <summary>Each group's percentage becomes its share of the Vusers.</summary>
        public void UpdateRatioOfVUsersPercentageByVUsersNumberRatio()
        {
            var total = GetTotalVusersInGroups();
            foreach (var group in Groups)
                group.VusersPercentage = total == 0 ? (Groups.Count == 0 ? 0 : 100 / Groups.Count) : (int)Math.Round(group.Vusers * 100.0 / total);
        }

        /// <summary>The Vusers are shared again in the ratio of the groups' percentages.</summary>
        public void UpdateRatioOfVusersCountInGroups()
        {
            var wasPercentage = IsPercentage;
            IsPercentage = true;
            updateNumberOfVusersInGroups(GetTotalVusersInGroups());
            IsPercentage = wasPercentage;
        }
    }
}

namespace IXVEVO.PC.LT.Design.Model.Workload
{
    /// <summary>The workload types of the workload type dialog.</summary>
    public enum WorkloadTypes
    {
        SimpleByLT,
        SimpleByGroup,
        ComplexByLT,
        ComplexByGroup,
        Goals,
        GoalOriented = Goals
    }

    public enum VUserModes
    {
        Numeric,
        Percentage
    }
}

namespace IXVEVO.PC.API.Model.REST_Entities.Request
{
    public enum GoalTypeEnum
    {
        Vusers,
        HitsPerSec,
        TransactionsPerSec,
        Responsiveness
    }

    public enum GoalCannotBeReachedActionEnum
    {
        Run,
        Stop
    }

    public partial class TimeInterval
    {
        public int Days { get; set; }
        public int Hours { get; set; }
        public int Minutes { get; set; }
        public int Seconds { get; set; }
    }

    public partial class GoalLoadBehavior
    {
    }

    public partial class GoalLoadTransactionBehavior : GoalLoadBehavior
    {
    }

    public partial class GoalVirtualUsers
    {
        public int TargetVusersNumber { get; set; }
        public GoalLoadBehavior LoadBehavior { get; set; }
    }

    public partial class GoalHitsPerSecond
    {
        public int TargetHitsPerSecond { get; set; }
        public int MinVusers { get; set; }
        public int MaxVusers { get; set; }
        public GoalLoadBehavior LoadBehavior { get; set; }
    }

    public partial class GoalTransactionsPerSecond
    {
        public int TargetTransactionsPerSecond { get; set; }
        public int MinVusers { get; set; }
        public int MaxVusers { get; set; }
        public string TransactionName { get; set; }
        public GoalLoadTransactionBehavior LoadBehavior { get; set; }
    }

    public partial class GoalScenarioSettings
    {
        public GoalScenarioSettings()
        {
            RunTimeAfterGoalAchieved = new TimeInterval { Minutes = 10 };
        }

        public GoalCannotBeReachedActionEnum GoalCannotBeReachedAction { get; set; }
        public TimeInterval RunTimeAfterGoalAchieved { get; set; }
    }

    /// <summary>The goal of a goal-oriented test: what to reach, and what to do once reached or when it can't be.</summary>
    public partial class GoalScheduler
    {
        public GoalScheduler()
            : this(GoalTypeEnum.Vusers)
        {
        }

        public GoalScheduler(GoalTypeEnum goalType)
        {
            GoalType = goalType;
            ScenarioSettings = new GoalScenarioSettings();
            GoalVirtualUsers = new GoalVirtualUsers();
            GoalHitsPerSecond = new GoalHitsPerSecond();
            GoalTransactionsPerSecond = new GoalTransactionsPerSecond();
            DoNotChangeScriptThinkTime = false;
        }

        public GoalTypeEnum GoalType { get; set; }
        public GoalScenarioSettings ScenarioSettings { get; set; }
        public GoalVirtualUsers GoalVirtualUsers { get; set; }
        public GoalHitsPerSecond GoalHitsPerSecond { get; set; }
        public GoalTransactionsPerSecond GoalTransactionsPerSecond { get; set; }
        public bool? DoNotChangeScriptThinkTime { get; set; }
    }
}

namespace IXVEVO.PC.LT.Design.Presentation.Scheduler
{
    /// <summary>Reads and writes the goal of a test's goal schedule.</summary>
    public static partial class GOSSchedulerXMLGeneration
    {
        /// <summary>Fills the given goal with the test's (the defaults when it has none).</summary>
        public static void GetGOSScheduler(GoalScheduler goalScheduler, DesignLoadTest loadTest)
        {
            if (loadTest.GoalScheduler != null)
                JsonConvert.PopulateObject(loadTest.GoalScheduler, goalScheduler, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
        }

        /// <summary>The goal becomes the test's.</summary>
        public static void SetGOSScheduler(GoalScheduler goalScheduler, DesignLoadTest loadTest, bool update)
        {
            loadTest.GoalScheduler = JsonConvert.SerializeObject(goalScheduler);
        }
    }
}

namespace IXVEVO.PC.Platform.Common
{
    public static partial class EventsHelper
    {
        /// <summary>Raises the event when it has handlers.</summary>
        public static void Fire(EventHandler handler, object sender, EventArgs e)
        {
            if (handler != null)
                handler(sender, e);
        }

        public static void Fire<T>(EventHandler<T> handler, object sender, T e) where T : EventArgs
        {
            if (handler != null)
                handler(sender, e);
        }
    }

    /// <summary>Writes objects as the server's data contracts (XML) and reads them back.</summary>
    public static partial class WCFSerilizer
    {
        public static string Serialize<T>(T value)
        {
            var serializer = new System.Runtime.Serialization.DataContractSerializer(typeof(T));
            using (var writer = new System.IO.StringWriter(System.Globalization.CultureInfo.InvariantCulture))
            {
                using (var xml = System.Xml.XmlWriter.Create(writer))
                    serializer.WriteObject(xml, value);
                return writer.ToString();
            }
        }

        public static T DeSerialize<T>(string text)
        {
            var serializer = new System.Runtime.Serialization.DataContractSerializer(typeof(T));
            using (var reader = System.Xml.XmlReader.Create(new System.IO.StringReader(text)))
                return (T)serializer.ReadObject(reader);
        }
    }

    /// <summary>A value shown in a grid as its Name.</summary>
    public partial class NameWrapper<T>
    {
        public NameWrapper(T name)
        {
            Name = name;
        }

        public T Name { get; private set; }
    }
}
