// Stand-in for the server's run execution: a started run initializes step by step (a step a second from when the server is first asked about it) and then runs in memory; cancel, stop, post-run action, timeslot and event log change the in-memory run. No controller or load generator is reached.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.LT.Model;
using IXVEVO.PC.LT.Model.Execution;

namespace IXVEVO.PC.BL.StandIn
{
    public partial class RunRecord
    {
        /// <summary>When the server started to initialize the run (set when it is first asked about it).</summary>
        public DateTime? InitializationStarted { get; set; }
        /// <summary>When a gradual stop was asked for.</summary>
        public DateTime? StoppingSince { get; set; }
        public int? TopologyId { get; set; }
        /// <summary>"Free" or "Leave": what the stop does with the run's timeslot.</summary>
        public string TimeslotAction { get; set; }
    }

    /// <summary>The life of a run: initialization steps, running, gradual stop and end.</summary>
    public static partial class OnlineRuns
    {
        public const int StepSeconds = 1;
        public const int GradualStopSeconds = 5;

        internal static readonly RunStartAction[] Steps = { RunStartAction.ValidateTest, RunStartAction.ReserveHosts, RunStartAction.InitController, RunStartAction.DownloadScripts, RunStartAction.InitInjectors };

        /// <summary>The run, brought up to date with the time.</summary>
        public static RunRecord Find(int runId)
        {
            lock (StandInData.Sync)
            {
                var run = RunData.Find(runId);
                if (run != null)
                    Advance(run);
                return run;
            }
        }

        /// <summary>The active run that the controller machine runs (the latest one).</summary>
        public static RunRecord OnController(string machine)
        {
            lock (StandInData.Sync)
            {
                var run = RunData.All.LastOrDefault(r => IsActive(r.State) && new PCS.Util.Helper.LTOPConnectionHelper(r.Controller).ControllerMachine == machine);
                if (run != null)
                    Advance(run);
                return run;
            }
        }

        public static bool IsActive(string state)
        {
            return state == "Running" || state == "Stopping";
        }

        /// <summary>The step the initialization fails at, with the reason, or null when it can run.</summary>
        private static Tuple<int, string> Failure(RunRecord run)
        {
            if (string.IsNullOrEmpty(run.Controller))
                return Tuple.Create(2, "No controller is assigned to the test.");
            if (!LoadTestData.RunGroups.ContainsKey(run.Id) && !LoadTestData.Data.RunGroups.ContainsKey(run.Id)
                && !LoadTestData.Data.Tests.Any(t => t.Id == run.TestId && t.Groups.Count > 0))
                return Tuple.Create(3, "The test has no Vuser groups to run.");
            return null;
        }

        /// <summary>How many initialization steps are done, and the failed one (-1: none).</summary>
        internal static int CompletedSteps(RunRecord run, out int failedStep)
        {
            failedStep = -1;
            var failure = Failure(run);
            if (run.State != "Initializing" && run.State != "Run Failure" && run.State != "Canceled")
                return Steps.Length;
            if (run.State == "Run Failure" && failure != null)
            {
                failedStep = failure.Item1;
                return failure.Item1;
            }
            if (!run.InitializationStarted.HasValue)
                return 0;
            var until = run.State == "Canceled" && run.EndTime.HasValue ? run.EndTime.Value : DateTime.Now;
            var done = Math.Min(Steps.Length, (int)((until - run.InitializationStarted.Value).TotalSeconds / StepSeconds));
            return failure != null ? Math.Min(done, failure.Item1) : done;
        }

        internal static void Advance(RunRecord run)
        {
            switch (run.State)
            {
                case "Initializing":
                    if (!run.InitializationStarted.HasValue)
                        run.InitializationStarted = DateTime.Now;
                    int failedStep;
                    var done = CompletedSteps(run, out failedStep);
                    var failure = Failure(run);
                    if (failure != null && done >= failure.Item1 && DateTime.Now >= run.InitializationStarted.Value.AddSeconds((failure.Item1 + 1) * StepSeconds))
                    {
                        run.State = "Run Failure";
                        EventLogData.Add(run.Id, string.Format("RunId: {0}. {1}", run.Id, failure.Item2));
                    }
                    else if (done == Steps.Length)
                        Start(run);
                    break;
                case "Running":
                    if (!run.StartTime.HasValue)
                        run.StartTime = DateTime.Now;
                    var end = TimeslotEnd(run);
                    if (end.HasValue && end.Value <= DateTime.Now)
                        End(run);
                    break;
                case "Stopping":
                    if (run.StoppingSince.HasValue && DateTime.Now >= run.StoppingSince.Value.AddSeconds(GradualStopSeconds))
                        End(run);
                    break;
            }
        }

        private static void Start(RunRecord run)
        {
            run.State = "Running";
            run.StartTime = DateTime.Now;
            if (run.LoadGenerators.Count == 0)
                run.LoadGenerators.AddRange(LabLoadGenerators());
            run.ConnectedGenerators.AddRange(run.LoadGenerators.Where(g => !run.ConnectedGenerators.Contains(g)));
            VuserData.For(run);
        }

        /// <summary>The lab's load generators that a run started from the dashboard gets.</summary>
        private static IEnumerable<string> LabLoadGenerators()
        {
            return StandInData.Get<LGConfigSeed>("lgconfig").Settings.Keys.OrderBy(n => n).ToList();
        }

        /// <summary>Gradual stop: the Vusers leave and the run ends a few seconds later. A run still initializing is canceled.</summary>
        public static void Stop(RunRecord run, bool now)
        {
            if (run.State == "Initializing")
            {
                run.State = "Canceled";
                run.EndTime = DateTime.Now;
            }
            if (!IsActive(run.State))
                return;
            if (now)
            {
                End(run);
                return;
            }
            run.State = "Stopping";
            run.StoppingSince = DateTime.Now;
            VuserData.For(run).StopAll(false);
        }

        private static void End(RunRecord run)
        {
            VuserData.For(run).StopAll(true);
            run.State = "Finished";
            run.EndTime = DateTime.Now;
            var reservation = Reservation(run);
            if (reservation != null && run.TimeslotAction == "Free")
                reservation.DurationInMinutes = Math.Max(0, (int)Math.Ceiling((DateTime.Now - DialogsData.Started).TotalMinutes) - reservation.StartsInMinutes);
        }

        internal static ReservationRecord Reservation(RunRecord run)
        {
            return run.ReservationId.HasValue ? DialogsData.Data.Reservations.FirstOrDefault(r => r.Id == run.ReservationId.Value) : null;
        }

        internal static DateTime? TimeslotEnd(RunRecord run)
        {
            var reservation = Reservation(run);
            return reservation == null ? (DateTime?)null : BL.Reservations.ReservationBL.End(reservation);
        }
    }

    /// <summary>The server's event log of runs.</summary>
    public static partial class EventLogData
    {
        private static readonly List<Tuple<int, string>> _entries = new List<Tuple<int, string>>();

        public static void Add(int runId, string description)
        {
            lock (StandInData.Sync)
                _entries.Add(Tuple.Create(runId, description));
        }

        public static List<string> Find(string text)
        {
            lock (StandInData.Sync)
                return _entries.Where(e => e.Item2.Contains(text)).Select(e => e.Item2).ToList();
        }
    }
}

namespace IXVEVO.PC.LT.Model
{
    public enum RunStartAction
    {
        ValidateTest,
        ReserveHosts,
        InitController,
        DownloadScripts,
        InitInjectors
    }

    public enum RunStartSubAction
    {
        CheckTest,
        AllocateHosts,
        ConnectController,
        CopyScripts,
        ConnectLoadGenerators
    }

    public enum RunStartActionStatus
    {
        NotStarted,
        InProgress,
        Completed,
        Error,
        Failed
    }

    /// <summary>One step of a run's initialization.</summary>
    public partial class StepProperties
    {
        public StepProperties()
        {
            ErrorStrings = new List<string>();
        }

        public RunStartAction Action { get; set; }
        public RunStartSubAction SubAction { get; set; }
        public RunStartActionStatus Status { get; set; }
        public string Description { get; set; }
        public List<string> ErrorStrings { get; set; }
    }

    /// <summary>PCStopLoadTest: the Vusers stop gradually; Now (Immediate): the run stops at once.</summary>
    public enum StopMode
    {
        PCStopLoadTest = 0,
        Now = 1,
        Immediate = 1
    }

    public enum PostRunAction
    {
        NONE = 0,
        COLLATE = 1,
        COLLATE_AND_ANALYZE = 2
    }

    public enum PostRunTimeSlotActions
    {
        Free,
        Leave
    }

    /// <summary>The state of a running test as the controller reports it.</summary>
    public enum RunStatus
    {
        Initializing,
        Running,
        Stopping,
        Finishing,
        RUN_ENDING,
        Finished,
        Stopped,
        Aborted,
        CollateStarting,
        CollateFailed,
        InAnalysis,
        DataProcessing
    }
}

namespace IXVEVO.PC.LT.Model.Execution
{
    /// <summary>What the server keeps about a run that it started.</summary>
    public partial class RunCache
    {
        public string ControllerName { get; set; }
        public int LoadtestId { get; set; }
        public int TopologyId { get; set; }
        public int ReservationId { get; set; }
    }
}

namespace IXVEVO.PC.LTEM
{
    public partial class RunCacheManager
    {
        /// <summary>Both null when the server has no such run.</summary>
        public void GetRunCache(int pcRunId, out RunContext runContext, out RunCache runCache)
        {
            var run = OnlineRuns.Find(pcRunId);
            runContext = run == null ? null : new RunContext { Id = run.Id, QcRunId = run.Id };
            runCache = run == null ? null : new RunCache { ControllerName = run.Controller, LoadtestId = run.TestId, TopologyId = run.TopologyId ?? 0, ReservationId = run.ReservationId ?? 0 };
        }

        /// <summary>The stand-in reads the run afresh each time: nothing is cached.</summary>
        public void RemoveRunCache(int pcRunId)
        {
        }
    }
}

namespace IXVEVO.PC.LTEM.Services
{
    public partial class PCSLoadTestManagement
    {
        /// <summary>The run's initialization steps; empty for an unknown run.</summary>
        public StepProperties[] GetRunStartStatus(int pcRunId)
        {
            var run = OnlineRuns.Find(pcRunId);
            if (run == null)
                return new StepProperties[0];
            lock (StandInData.Sync)
            {
                int failed;
                var done = OnlineRuns.CompletedSteps(run, out failed);
                var steps = new List<StepProperties>();
                for (var i = 0; i < OnlineRuns.Steps.Length; i++)
                {
                    var status = i < done ? RunStartActionStatus.Completed
                        : i == failed ? RunStartActionStatus.Failed
                        : i == done && run.State == "Initializing" ? RunStartActionStatus.InProgress
                        : i == done && run.State == "Canceled" ? RunStartActionStatus.Error
                        : RunStartActionStatus.NotStarted;
                    steps.Add(new StepProperties { Action = OnlineRuns.Steps[i], SubAction = (RunStartSubAction)i, Status = status, Description = status == RunStartActionStatus.Error ? "The run was canceled." : null });
                    if (status != RunStartActionStatus.Completed)
                        break;
                }
                return steps.ToArray();
            }
        }
    }

    public partial class PCExecutionManagement
    {
        public void StopLoadTest(int qcRunId, StopMode stopMode, PostRunAction postRunAction)
        {
            var run = OnlineRuns.Find(qcRunId);
            if (run == null)
                return;
            lock (StandInData.Sync)
            {
                run.PostRunAction = postRunAction.ToString();
                OnlineRuns.Stop(run, stopMode == StopMode.Now);
            }
        }
    }

    public partial interface IPCRunTimeManagement
    {
        PostRunAction GetPostRunAction(int runId);
        void SetSlashTimeslotFlag(int runId, PostRunTimeSlotActions action);
    }

    public partial class PCRunTimeManagement
    {
        /// <summary>The post-run action the run was started (or stopped) with.</summary>
        public PostRunAction GetPostRunAction(int runId)
        {
            var run = OnlineRuns.Find(runId);
            switch (run == null ? null : run.PostRunAction)
            {
                case "CollateOnly":
                case "CollateRunResults":
                case "COLLATE":
                    return PostRunAction.COLLATE;
                case "CollateAnalyze":
                case "CollateAndAnalyzeResults":
                case "COLLATE_AND_ANALYZE":
                    return PostRunAction.COLLATE_AND_ANALYZE;
                default:
                    return PostRunAction.NONE;
            }
        }

        public void SetSlashTimeslotFlag(int runId, PostRunTimeSlotActions action)
        {
            var run = OnlineRuns.Find(runId);
            if (run != null)
                lock (StandInData.Sync)
                    run.TimeslotAction = action.ToString();
        }
    }
}

namespace IXVEVO.PC.LTEM.ExecutionProxy
{
    public partial interface IExecutionProxy : IDisposable
    {
        void CancelStartLoadTest(int runId);
        void StopLoadTestFromPC(int runId, StopMode stopMode);
        void StopLoadTestFromPC(int runId, StopMode stopMode, PostRunAction postRunAction, bool freeTimeslot);
    }

    /// <summary>The server's execution service at the address the site names; the stand-in answers in process.</summary>
    public partial class ExecutionProxy : IExecutionProxy
    {
        public ExecutionProxy(string serverUri)
        {
        }

        /// <summary>A run that is still initializing is canceled.</summary>
        public void CancelStartLoadTest(int runId)
        {
            var run = OnlineRuns.Find(runId);
            if (run != null)
                lock (StandInData.Sync)
                    if (run.State == "Initializing")
                    {
                        run.State = "Canceled";
                        run.EndTime = DateTime.Now;
                    }
        }

        public void StopLoadTestFromPC(int runId, StopMode stopMode)
        {
            var run = OnlineRuns.Find(runId);
            if (run != null)
                lock (StandInData.Sync)
                    OnlineRuns.Stop(run, stopMode != StopMode.PCStopLoadTest);
        }

        public void StopLoadTestFromPC(int runId, StopMode stopMode, PostRunAction postRunAction, bool freeTimeslot)
        {
            var run = OnlineRuns.Find(runId);
            if (run == null)
                return;
            lock (StandInData.Sync)
            {
                run.PostRunAction = postRunAction.ToString();
                run.TimeslotAction = freeTimeslot ? "Free" : "Leave";
                OnlineRuns.Stop(run, stopMode != StopMode.PCStopLoadTest);
            }
        }

        public void Dispose()
        {
        }
    }
}

namespace IXVEVO.PC.BL.EventLog
{
    public partial interface IEventLog
    {
        string Description { get; }
    }

    public partial class EventLogItem : IEventLog
    {
        public string Description { get; set; }
    }

    public partial interface IEventLogBL
    {
        /// <summary>The entries whose text contains the given text.</summary>
        IList<IEventLog> Get(string text);
    }

    public partial class EventLogBL : IEventLogBL
    {
        public IList<IEventLog> Get(string text)
        {
            return EventLogData.Find(text).Select(d => (IEventLog)new EventLogItem { Description = d }).ToList();
        }
    }
}

namespace IXVEVO.PC.BL.Reservations
{
    public partial interface IReservation
    {
        string Name { get; }
        DateTime ReservationStartTime { get; }
        DateTime ReservationEndTime { get; }
        int? NumberOfHostsAllocated { get; }
        string CreatedBy { get; }
    }

    public partial class LabReservation
    {
        public string Name { get; set; }
        public DateTime ReservationStartTime { get; set; }
        public DateTime ReservationEndTime { get; set; }
        public int? NumberOfHostsAllocated { get; set; }
        public string CreatedBy { get; set; }
    }

    public partial interface IReservationBL
    {
        IList<IReservation> GetByIds(List<int> ids);
    }

    public partial class ReservationBL
    {
        public IList<IReservation> GetByIds(List<int> ids)
        {
            lock (StandInData.Sync)
                return DialogsData.Data.Reservations.Where(r => ids.Contains(r.Id)).Select(r =>
                {
                    var reservation = (LabReservation)Get(r.Id);
                    reservation.Name = r.Name;
                    reservation.ReservationStartTime = DialogsData.Started.AddMinutes(r.StartsInMinutes);
                    reservation.ReservationEndTime = End(r);
                    reservation.NumberOfHostsAllocated = r.Hosts;
                    reservation.CreatedBy = Security.SSO.AppContext.Current.UserName;
                    return (IReservation)reservation;
                }).ToList();
        }
    }
}

namespace IXVEVO.PC.BL.PCServers
{
    public partial interface IPCServerBL
    {
        void GetAlmConnection(out string internalUrl, out string externalUrl);
    }

    /// <summary>The test-management server the site is connected to: appSetting "AlmUrl".</summary>
    public partial class PCServerBL : IPCServerBL
    {
        public void GetAlmConnection(out string internalUrl, out string externalUrl)
        {
            internalUrl = externalUrl = System.Configuration.ConfigurationManager.AppSettings["AlmUrl"] ?? string.Empty;
        }
    }
}

namespace IXVEVO.PC.Common.Configuration
{
    /// <summary>The server's configuration settings (named by the output control; nothing of it is used).</summary>
    public static partial class PactConfigurationManager
    {
    }
}
