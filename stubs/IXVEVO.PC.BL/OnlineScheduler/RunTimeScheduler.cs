// Stand-in for the server's run-time scheduler of a running test: the run's schedule (the scheduler library's XML) and the scheduler's state, started, stopped, paused and resumed from the online scheduler dialog. No Vuser is started or stopped by it.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.LT.Model;
using IXVEVO.PC.LT.Model.Exceptions;
using IXVEVO.PC.Web.LoadTest;
using SchedulerUI.SchedulerDataModel;

namespace IXVEVO.PC.BL.StandIn
{
    /// <summary>The schedulers of the runs: each run's schedule, its state and the dialog's schedule in edit.</summary>
    internal static partial class OnlineSchedulers
    {
        private static readonly Dictionary<int, RunTimeScheduler> _schedulers = new Dictionary<int, RunTimeScheduler>();

        internal static RunTimeScheduler For(RunRecord run)
        {
            lock (StandInData.Sync)
            {
                RunTimeScheduler scheduler;
                if (!_schedulers.TryGetValue(run.Id, out scheduler))
                    _schedulers[run.Id] = scheduler = new RunTimeScheduler(run);
                return scheduler;
            }
        }

        /// <summary>The scheduler runs with its run until it is stopped or paused; a run that is not running has it stopped.</summary>
        internal static LTRunTimeData.SchedulerState State(RunRecord run)
        {
            return run.State != "Running" ? LTRunTimeData.SchedulerState.Stopped : For(run).State;
        }

        /// <summary>The run's scheduler, refused for a run that is not active.</summary>
        internal static RunTimeScheduler Active(int runId)
        {
            var run = OnlineRuns.Find(runId);
            if (run == null || !OnlineRuns.IsActive(run.State))
                throw new RunIsNotActiveException(string.Format("Run {0} is not active.", runId));
            return For(run);
        }
    }
}

namespace IXVEVO.PC.Web.LoadTest
{
    /// <summary>The scheduler of a running test.</summary>
    public partial class RunTimeScheduler
    {
        private readonly RunRecord _run;
        private readonly SchedulerGraphSeries _graphSeries = new SchedulerGraphSeries();

        internal RunTimeScheduler(RunRecord run)
        {
            _run = run;
            State = LTRunTimeData.SchedulerState.Running;
        }

        internal LTRunTimeData.SchedulerState State { get; set; }

        /// <summary>The schedule the scheduler runs, as XML; at first the designed test's schedule when it has the run's groups, else a real-world schedule of the run's groups.</summary>
        internal string SchedulerXml
        {
            get
            {
                if (_schedulerXml == null)
                {
                    var groups = Groups();
                    var design = DesignLoadTestManager.GetDesignLoadTest(_run.TestId);
                    if (design != null && design.GroupsData.Groups.Select(g => g.Name).OrderBy(n => n).SequenceEqual(groups.Select(g => g.Name).OrderBy(n => n)))
                        _schedulerXml = design.Scheduler.PCSchedulerDataModel.GetLoadTestXML();
                    else
                    {
                        var data = new LTSchedulerData();
                        data.SetSchedulerMode(SchedulerMode.RealScenario);
                        foreach (var group in groups)
                            data.GroupAdded(group.Name, group.Vusers, true);
                        _schedulerXml = data.GetLoadTestXML();
                    }
                }
                return _schedulerXml;
            }
            set { _schedulerXml = value; }
        }

        private string _schedulerXml;

        internal List<LTOM.Model.Group> Groups()
        {
            return Online.PresentationModel.Presenter.DesignGroupPresenter.Groups(_run.Id);
        }

        /// <summary>The schedule the dialog edits (kept between its requests).</summary>
        public LTSchedulerData PCSchedulerDataModel { get; set; }

        public SchedulerGraphSeries GraphSeries
        {
            get { return _graphSeries; }
        }

        /// <summary>Whether the schedule counts its Vusers in percentages: the stand-in's schedules count Vusers.</summary>
        public bool IsPercentageModeAtRunTime(string schedulerXml)
        {
            return false;
        }

        public bool IsScheduledByScenario()
        {
            return PCSchedulerDataModel != null && PCSchedulerDataModel.ActiveManualSchedulerType == ManualSchedulerType.Global;
        }

        public bool IsScheduledByGroup()
        {
            return PCSchedulerDataModel != null && PCSchedulerDataModel.ActiveManualSchedulerType == ManualSchedulerType.Group;
        }

        public bool IsDefaultScheduler
        {
            get { return PCSchedulerDataModel != null && PCSchedulerDataModel.IsDefault; }
        }

        public bool IsClassicMode
        {
            get { return PCSchedulerDataModel != null && PCSchedulerDataModel.SchedulerMode == SchedulerMode.SimpleScheduler; }
        }
    }

    public partial class RunTimeLoadTest
    {
        public RunTimeScheduler Scheduler
        {
            get { return OnlineSchedulers.For(Run); }
        }
    }

    public partial class SchedulerGraphSeries
    {
        public void ShowAllSeries()
        {
            foreach (var series in _series.Values)
                series.IsVisible = true;
        }

        public void HideAllSeries()
        {
            foreach (var series in _series.Values)
                series.IsVisible = false;
        }
    }
}

namespace IXVEVO.PC.LTOM.Model
{
    public partial class GroupDataManagerBase
    {
        public List<string> GroupsNames
        {
            get { return Groups.Select(g => g.Name).ToList(); }
        }

        public int GetGroupVusersNumber(string groupName)
        {
            var group = getGroupDataByName(groupName);
            return group == null ? 0 : group.Vusers;
        }
    }
}

namespace IXVEVO.PC.LTEM.Services
{
    public partial interface IPCRunTimeManagement
    {
        string GetGroupsData(int runId);
        string GetSchedulerData(int runId, string schedulerName);
        void SetSchedulerData(int runId, string schedulerName, string schedulerXml);
        void StartScheduler(int runId);
        void StopScheduler(int runId);
        void PauseScheduler(int runId);
        void ResumeScheduler(int runId);
    }

    public partial class PCRunTimeManagement
    {
        /// <summary>The run's groups: &lt;Groups&gt;&lt;Group&gt;&lt;Name/&gt;&lt;Vusers/&gt;&lt;/Group&gt;...</summary>
        public string GetGroupsData(int runId)
        {
            var scheduler = OnlineSchedulers.Active(runId);
            lock (StandInData.Sync)
                return new XElement("Groups", scheduler.Groups().Select(g => new XElement("Group", new XElement("Name", g.Name), new XElement("Vusers", g.Vusers)))).ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>The run's schedule (the stand-in keeps one, whatever the name).</summary>
        public string GetSchedulerData(int runId, string schedulerName)
        {
            var scheduler = OnlineSchedulers.Active(runId);
            lock (StandInData.Sync)
                return scheduler.SchedulerXml;
        }

        /// <summary>The run's schedule becomes the given one; refused while the scheduler runs or is paused.</summary>
        public void SetSchedulerData(int runId, string schedulerName, string schedulerXml)
        {
            var scheduler = OnlineSchedulers.Active(runId);
            lock (StandInData.Sync)
            {
                if (scheduler.State != LTRunTimeData.SchedulerState.Stopped)
                    throw new System.InvalidOperationException("The schedule can be changed only while the scheduler is stopped.");
                new LTSchedulerData().SetLoadTestXML(schedulerXml);
                scheduler.SchedulerXml = schedulerXml;
            }
        }

        public void StartScheduler(int runId)
        {
            Change(runId, LTRunTimeData.SchedulerState.Stopped, LTRunTimeData.SchedulerState.Running);
        }

        public void StopScheduler(int runId)
        {
            var scheduler = OnlineSchedulers.Active(runId);
            lock (StandInData.Sync)
                scheduler.State = LTRunTimeData.SchedulerState.Stopped;
        }

        public void PauseScheduler(int runId)
        {
            Change(runId, LTRunTimeData.SchedulerState.Running, LTRunTimeData.SchedulerState.Paused);
        }

        public void ResumeScheduler(int runId)
        {
            Change(runId, LTRunTimeData.SchedulerState.Paused, LTRunTimeData.SchedulerState.Running);
        }

        /// <summary>The scheduler goes from one state to another; from any other state the call is refused.</summary>
        private static void Change(int runId, LTRunTimeData.SchedulerState from, LTRunTimeData.SchedulerState to)
        {
            var scheduler = OnlineSchedulers.Active(runId);
            lock (StandInData.Sync)
            {
                if (scheduler.State != from)
                    throw new System.InvalidOperationException(string.Format("The scheduler is {0}, not {1}.", scheduler.State, from));
                scheduler.State = to;
            }
        }
    }
}
