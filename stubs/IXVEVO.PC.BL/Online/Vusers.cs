// Stand-in for the controller's Vusers of a running test as the server relays them: each group's Vusers on the run's load generators with their states, kept in memory; the operations move them between states, and their logs and error snapshots are written from that state. No controller or load generator is reached.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXVEVO.PC.BL.Reservations.Exceptions;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.Online.Model;

namespace IXVEVO.PC.BL.StandIn
{
    public partial class GroupRecord
    {
        /// <summary>The Vusers the group runs (the first ActiveVusers of them running).</summary>
        public int Vusers;
    }

    public partial class VuserRecord
    {
        public string Group;
        public string LoadGenerator;
        public short Id;
        public VuserState State;
        public DateTime Since;
        public bool IsVud;
    }

    /// <summary>The Vusers of one running test.</summary>
    public partial class VuserData
    {
        private static readonly Dictionary<int, VuserData> _runs = new Dictionary<int, VuserData>();
        private readonly RunRecord _run;

        public readonly List<VuserRecord> Vusers = new List<VuserRecord>();

        /// <summary>(seconds from the run's start, running Vusers) each time the number changes.</summary>
        public readonly List<KeyValuePair<double, int>> RunningHistory = new List<KeyValuePair<double, int>>();

        private VuserData(RunRecord run)
        {
            _run = run;
        }

        public static readonly VuserState[] ActiveStates = { VuserState.Init, VuserState.Ready, VuserState.Run, VuserState.Rendezvous, VuserState.Paused, VuserState.GradualExiting, VuserState.Exiting };

        /// <summary>The run's Vusers (lock StandInData.Sync); the first time, its groups' Vusers spread over its load generators.</summary>
        public static VuserData For(RunRecord run)
        {
            lock (StandInData.Sync)
            {
                VuserData data;
                if (_runs.TryGetValue(run.Id, out data))
                    return data;
                _runs[run.Id] = data = new VuserData(run);
                List<GroupRecord> seeded;
                var groups = Online.PresentationModel.Presenter.DesignGroupPresenter.Groups(run.Id);
                if (LoadTestData.Data.RunGroups.TryGetValue(run.Id, out seeded))
                {
                    foreach (var record in seeded)
                    {
                        var group = groups.First(g => g.Name == record.Name);
                        group.VUsersNumber = Math.Max(record.Vusers, record.ActiveVusers);
                        data.Add(record.Name, null, group.VUsersNumber, false);
                        data.Move(record.Name, null, record.ActiveVusers, new[] { VuserState.Down }, VuserState.Run);
                    }
                }
                else if (groups.Count == 0)
                {
                    var test = LoadTestData.Data.Tests.FirstOrDefault(t => t.Id == run.TestId);
                    var records = test == null ? new List<GroupRecord>() : test.Groups;
                    var vusers = DialogsData.LoadTest(run.TestId).Vusers;
                    for (var i = 0; i < records.Count; i++)
                    {
                        var group = LoadTestData.NewGroup(records[i]);
                        group.VUsersNumber = vusers / records.Count + (i < vusers % records.Count ? 1 : 0);
                        groups.Add(group);
                        data.Add(group.Name, null, group.VUsersNumber, false);
                        data.Move(group.Name, null, group.VUsersNumber, new[] { VuserState.Down }, VuserState.Run);
                    }
                }
                data.RunningHistory.Clear();
                data.RunningHistory.Add(new KeyValuePair<double, int>(data.Elapsed, data.Running));
                return data;
            }
        }

        public double Elapsed
        {
            get { return _run.StartTime.HasValue ? (DateTime.Now - _run.StartTime.Value).TotalSeconds : 0; }
        }

        public int Running
        {
            get { return Vusers.Count(v => v.State == VuserState.Run); }
        }

        private void Changed()
        {
            foreach (var group in Online.PresentationModel.Presenter.DesignGroupPresenter.Groups(_run.Id))
                group.VuserAtActiveStateCount = Vusers.Count(v => v.Group == group.Name && ActiveStates.Contains(v.State));
            if (RunningHistory.Count == 0 || RunningHistory[RunningHistory.Count - 1].Value != Running)
                RunningHistory.Add(new KeyValuePair<double, int>(Elapsed, Running));
        }

        /// <summary>Adds Down Vusers to the group, on the load generator or spread over the run's connected ones; the number added.</summary>
        public int Add(string group, string loadGenerator, int count, bool vuds)
        {
            var generators = loadGenerator != null ? new List<string> { loadGenerator } : _run.ConnectedGenerators.Count > 0 ? _run.ConnectedGenerators : _run.LoadGenerators;
            if (generators.Count == 0 || !generators.All(_run.LoadGenerators.Contains))
                return 0;
            var next = Vusers.Where(v => v.Group == group).Select(v => (int)v.Id).DefaultIfEmpty(0).Max();
            for (var i = 0; i < count; i++)
                Vusers.Add(new VuserRecord { Group = group, LoadGenerator = generators[i % generators.Count], Id = (short)(next + i + 1), State = VuserState.Down, Since = DateTime.Now, IsVud = vuds });
            Changed();
            return count;
        }

        /// <summary>Moves up to count Vusers of the group (and load generator) that are in one of the states; the number moved.</summary>
        public int Move(string group, string loadGenerator, int count, IEnumerable<VuserState> from, VuserState to)
        {
            var moved = 0;
            foreach (var vuser in Vusers.Where(v => v.Group == group && (loadGenerator == null || v.LoadGenerator == loadGenerator) && from.Contains(v.State)).Take(count).ToList())
            {
                vuser.State = to;
                vuser.Since = DateTime.Now;
                moved++;
            }
            Changed();
            return moved;
        }

        /// <summary>Moves the group's Vusers with those ids to the state where they are in one of the given states.</summary>
        public void Move(string group, IEnumerable<short> ids, IEnumerable<VuserState> from, VuserState to)
        {
            foreach (var vuser in Vusers.Where(v => v.Group == group && ids.Contains(v.Id) && from.Contains(v.State)))
            {
                vuser.State = to;
                vuser.Since = DateTime.Now;
            }
            Changed();
        }

        /// <summary>The run stops: its active Vusers exit (gradually) or stop.</summary>
        public void StopAll(bool now)
        {
            foreach (var vuser in Vusers.Where(v => ActiveStates.Contains(v.State)))
            {
                vuser.State = now ? VuserState.Stopped : VuserState.GradualExiting;
                vuser.Since = DateTime.Now;
            }
            Changed();
        }

        /// <summary>Does the operation on the Vusers of each entry that are in one of the states; the number done.</summary>
        public long Apply(List<OnlineVusersOperationParams> operations, IEnumerable<VuserState> from, VuserState to)
        {
            long done = 0;
            foreach (var operation in operations ?? new List<OnlineVusersOperationParams>())
                done += Move(operation.GroupName, operation.LGName, operation.VusersNum, from, to);
            return done;
        }
    }

    /// <summary>What the controller of a seeded running test measures and reports (Seed/online.json).</summary>
    public partial class OnlineSeed
    {
        public Dictionary<int, OnlineRunSeed> Runs = new Dictionary<int, OnlineRunSeed>();

        public static OnlineRunSeed Of(int runId)
        {
            OnlineRunSeed seed;
            return StandInData.Get<OnlineSeed>("online").Runs.TryGetValue(runId, out seed) ? seed : new OnlineRunSeed();
        }
    }

    public partial class OnlineRunSeed
    {
        /// <summary>The seconds between two of the controller's samples.</summary>
        public int IntervalSeconds = 1;
        public bool GoalScheduler;
        public Dictionary<string, TransactionSeed> Transactions = new Dictionary<string, TransactionSeed>();
        public List<double> Hits = new List<double>();
        public List<double> Throughput = new List<double>();
        public List<double> Errors = new List<double>();
        public List<MessageSeed> Messages = new List<MessageSeed>();
        public List<MofwSeed> Mofw = new List<MofwSeed>();
        public List<SnapshotSeed> Snapshots = new List<SnapshotSeed>();
        /// <summary>The diagnostics server the run reports to, if any.</summary>
        public DiagnosticsConfig Diagnostics;
    }

    public partial class TransactionSeed
    {
        public string Script;
        /// <summary>Average response time in seconds, and passed and failed transactions, of each sample.</summary>
        public List<double> ResponseTimes = new List<double>();
        public List<int> Passed = new List<int>();
        public List<int> Failed = new List<int>();
    }

    public partial class MessageSeed
    {
        /// <summary>Seconds from the run's start when the message is reported.</summary>
        public int Offset;
        public string Type;
        public string Group;
        public string Host;
        public short Vuser;
        public string Action;
        public int Iteration;
        public int Line;
        public int Code;
        public string Text;
    }

    public partial class MofwSeed
    {
        public string Name;
        public string Status;
        public string Platform;
        public string Details;
    }

    public partial class SnapshotSeed
    {
        public string Group;
        public short Vuser;
        public int Iteration;
        public int Step;
    }

    /// <summary>Files the controller writes for the server to fetch: Vuser logs and error snapshots.</summary>
    internal static class ControllerFiles
    {
        public static string Folder(int runId)
        {
            var folder = Path.Combine(global::IXVEVO.PC.Common.Configuration.LocalInstallation.GetRootDirectoryPath(), "orchidtmp", "Controller", runId.ToString());
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>The Vuser's log as the controller writes it, from its group, state and error snapshots.</summary>
        public static string Log(RunRecord run, VuserRecord vuser)
        {
            var snapshots = OnlineSeed.Of(run.Id).Snapshots.Where(s => s.Group == vuser.Group && s.Vuser == vuser.Id).ToList();
            var iterations = Math.Max(snapshots.Select(s => s.Iteration).DefaultIfEmpty(vuser.State == VuserState.Down ? 0 : 1).Max(), 0);
            var lines = new List<string> { string.Format("Virtual User Script started at: {0:yyyy-MM-dd HH:mm:ss}", run.StartTime ?? DateTime.Now), string.Format("Group {0}, Vuser {1} on {2}", vuser.Group, vuser.Id, vuser.LoadGenerator), "Starting action vuser_init.", "Ending action vuser_init." };
            for (var i = 1; i <= iterations; i++)
            {
                lines.Add(string.Format("Starting iteration {0}.", i));
                lines.Add("Starting action Action.");
                foreach (var snapshot in snapshots.Where(s => s.Iteration == i))
                    lines.Add(string.Format("Action.c({0}): Error: the step failed  [MsgId: MERR-26366]  Snapshot Info [ {1} {2}]", snapshot.Step * 10, snapshot.Iteration, snapshot.Step));
                lines.Add("Ending action Action.");
                lines.Add(string.Format("Ending iteration {0}.", i));
            }
            lines.Add(string.Format("Vuser state: {0}", vuser.State));
            return string.Join("\r\n", lines) + "\r\n";
        }
    }
}

namespace IXVEVO.PC.Online.Model
{
    /// <summary>A Vuser's state on the controller; Any and Unset (unknown) only select.</summary>
    public enum VuserState
    {
        Unset = -1,
        VUSER_STATE_UNKNOWN = -1,
        Down = 0,
        Pending,
        Init,
        Ready,
        Run,
        Rendezvous,
        Passed,
        Failed,
        Error,
        GradualExiting,
        Exiting,
        Stopped,
        Paused,
        Any = 100
    }

    public enum VusersOperationType
    {
        Unset = 0,
        None = 0,
        INIT,
        RUN,
        PAUSE,
        GRADUAL_STOP,
        STOP,
        RESET
    }

    /// <summary>How many Vusers of a group (on one load generator, or on all) an operation takes.</summary>
    public partial class OnlineVusersOperationParams
    {
        public OnlineVusersOperationParams(string groupName, int vusersNum) : this(groupName, null, vusersNum)
        {
        }

        public OnlineVusersOperationParams(string groupName, string lgName, int vusersNum)
        {
            GroupName = groupName;
            LGName = string.IsNullOrEmpty(lgName) ? null : lgName;
            VusersNum = vusersNum;
        }

        public string GroupName { get; private set; }
        public string LGName { get; private set; }
        public int VusersNum { get; private set; }

        public override string ToString()
        {
            return string.Format("{0}{1}: {2}", GroupName, LGName == null ? "" : "@" + LGName, VusersNum);
        }
    }

    public partial class VuserHostDetails
    {
        public string Name { get; set; }
    }

    public partial class VuserDetails
    {
        public string Id { get; set; }
        public bool IsColored { get; set; }
        public VuserState VuserState { get; set; }
        public string StatusUIMessage { get; set; }
        public TimeSpan ElapsedTimeSpan { get; set; }
        public VuserHostDetails VuserHostDetails { get; set; }
    }

    public partial class GroupVuserDetails
    {
        public string Name { get; set; }
        public List<VuserDetails> VuserDetails { get; set; }
    }

    /// <summary>One page of the run's Vusers, by group, and how many match in all.</summary>
    public partial class OnlineVuserDetails
    {
        public List<GroupVuserDetails> GroupVuserDetails { get; set; }
        public int TotalVusersCount { get; set; }

        public override string ToString()
        {
            return string.Format("{0} of {1} Vusers", GroupVuserDetails.Sum(g => g.VuserDetails.Count), TotalVusersCount);
        }
    }

    public partial class LGVusersStates
    {
        public string Name { get; set; }
        /// <summary>The Vusers in each state.</summary>
        public Dictionary<VuserState, int> Counts { get; set; }
    }

    public partial class GroupVusersStates
    {
        public string Name { get; set; }
        public List<LGVusersStates> LGsVusersStates { get; set; }
    }

    public partial class OnlineVusersStates
    {
        public List<GroupVusersStates> GroupsVusersStates { get; set; }
    }

    public partial class OnlineTerminalSessionProperties
    {
        public bool TerminalMode { get; set; }
        public long NumberOfTerminals { get; set; }
        public long MaxVusersPerTerminal { get; set; }
        public bool UseExistingSessions { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string DomainName { get; set; }
    }

    public partial class OnlineLoadGeneratorData
    {
        public string Details { get; set; }
    }
}

namespace IXVEVO.PC.Online.Model.Dialogs
{
    /// <summary>A row of the Run Vusers dialog: a group (and load generator) and the amount to apply.</summary>
    [Serializable]
    public partial class OnlineRunVusersGroupData
    {
        public OnlineRunVusersGroupData(string groupName) : this(groupName, null)
        {
        }

        public OnlineRunVusersGroupData(string groupName, string lgName)
        {
            GroupName = groupName;
            LGName = lgName;
        }

        public string GroupName { get; set; }
        public string LGName { get; set; }
        public short VusersAmount { get; set; }
        public byte VusersPercent { get; set; }

        /// <summary>The row's key: the group name, then the load generator's.</summary>
        public string GroupHashKey
        {
            get { return GroupName + LGName; }
        }
    }

    /// <summary>A row of the Vusers details grid.</summary>
    public partial class OnlineDisplayVuserDetails
    {
        public string GroupName { get; set; }
        public string ID { get; set; }
        public bool IsColored { get; set; }
        public string Status { get; set; }
        public TimeSpan Elapsed { get; set; }
        public string LGName { get; set; }
    }
}

namespace IXVEVO.PC.BL.Reservations.Exceptions
{
    /// <summary>A run-time operation that the server refused, with its reasons.</summary>
    [Serializable]
    public partial class RuntimeOperationFailedException : Exception
    {
        public RuntimeOperationFailedException(string message, List<string> reasons) : base(message)
        {
            FailParsedReasons = reasons;
        }

        protected RuntimeOperationFailedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        public List<string> FailParsedReasons { get; private set; }
    }
}

namespace IXVEVO.PC.LT.Model.Exceptions
{
    [Serializable]
    public partial class RunIsNotActiveException : Exception
    {
        public RunIsNotActiveException(string message) : base(message)
        {
        }

        protected RunIsNotActiveException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}

namespace IXVEVO.PC.LTOP.Proxy
{
    public partial interface ILTOPOnlineProxy
    {
        bool IsGoalScheduler();
        IList<string> GetGroupNames(int runId);
        List<OnlineLoadGeneratorData> GetMOFWDetails(int runId);
        void AddVusers(int runId, List<OnlineVusersOperationParams> operations, bool vuds, out int vusersAdded);
        long InitVusers(int runId, VuserState fromState, List<OnlineVusersOperationParams> operations);
        long RunVusers(int runId, VuserState fromState, List<OnlineVusersOperationParams> operations);
        long StopVusers(int runId, VuserState fromState, List<OnlineVusersOperationParams> operations);
        long ResetVusers(int runId, VuserState fromState, List<OnlineVusersOperationParams> operations);
        OnlineVuserDetails GetVuserDetails(int runId, int start, int count, List<string> groups, List<VuserState> states, List<string> loadGenerators);
        void RunVuser(string groupName, List<short> ids);
        void PauseVuser(string groupName, List<short> ids);
        void StopVuser(string groupName, List<short> ids);
        void StopNowVuser(string groupName, List<short> ids);
        void ResetVuser(string groupName, List<short> ids);
    }

    public partial class LTOPOnlineProxy
    {
        private static readonly VuserState[] Stoppable = { VuserState.Init, VuserState.Ready, VuserState.Run, VuserState.Rendezvous, VuserState.Paused };
        private static readonly VuserState[] Resettable = { VuserState.Passed, VuserState.Failed, VuserState.Error, VuserState.Stopped };

        /// <summary>The active run of the controller; refused when it has none.</summary>
        private RunRecord ActiveRun(int runId)
        {
            var run = OnlineRuns.Find(runId);
            if (run == null || !OnlineRuns.IsActive(run.State))
                throw new LT.Model.Exceptions.RunIsNotActiveException(string.Format("Run {0} is not active.", runId));
            return run;
        }

        private RunRecord ControllerRun()
        {
            var run = OnlineRuns.OnController(HostName);
            if (run == null)
                throw new LT.Model.Exceptions.RunIsNotActiveException(string.Format("No run is active on {0}.", HostName));
            return run;
        }

        private static IEnumerable<VuserState> From(VuserState state, IEnumerable<VuserState> any)
        {
            return state == VuserState.Any ? any : new[] { state };
        }

        public bool IsGoalScheduler()
        {
            var run = OnlineRuns.OnController(HostName);
            return run != null && OnlineSeed.Of(run.Id).GoalScheduler;
        }

        public IList<string> GetGroupNames(int runId)
        {
            lock (StandInData.Sync)
                return Online.PresentationModel.Presenter.DesignGroupPresenter.Groups(runId).Select(g => g.Name).ToList();
        }

        /// <summary>The monitor-over-firewall agents that report to the run's controller.</summary>
        public List<OnlineLoadGeneratorData> GetMOFWDetails(int runId)
        {
            ActiveRun(runId);
            return OnlineSeed.Of(runId).Mofw.Select(m => new OnlineLoadGeneratorData
            {
                Name = m.Name,
                Details = m.Details,
                Status = (OnlineLoadGeneratorData.HostStatus)Enum.Parse(typeof(OnlineLoadGeneratorData.HostStatus), m.Status ?? "READY"),
                Platform = (OnlineLoadGeneratorData.HostPlatform)Enum.Parse(typeof(OnlineLoadGeneratorData.HostPlatform), m.Platform ?? "Windows")
            }).ToList();
        }

        /// <summary>Adds the Vusers in the Down state; refused (with the reasons) when a group or load generator is not the run's.</summary>
        public void AddVusers(int runId, List<OnlineVusersOperationParams> operations, bool vuds, out int vusersAdded)
        {
            var run = ActiveRun(runId);
            lock (StandInData.Sync)
            {
                var data = VuserData.For(run);
                var groups = GetGroupNames(runId);
                var reasons = operations.Where(o => !groups.Contains(o.GroupName)).Select(o => string.Format("Group {0} is not in the run.", o.GroupName))
                    .Concat(operations.Where(o => o.LGName != null && !run.LoadGenerators.Contains(o.LGName)).Select(o => string.Format("Load generator {0} is not in the run.", o.LGName))).ToList();
                if (reasons.Count > 0)
                    throw new RuntimeOperationFailedException("Vusers were not added.", reasons);
                vusersAdded = operations.Sum(o => data.Add(o.GroupName, o.LGName, o.VusersNum, vuds));
            }
        }

        public long InitVusers(int runId, VuserState fromState, List<OnlineVusersOperationParams> operations)
        {
            var run = ActiveRun(runId);
            lock (StandInData.Sync)
                return VuserData.For(run).Apply(operations, From(fromState, new[] { VuserState.Down }), VuserState.Ready);
        }

        public long RunVusers(int runId, VuserState fromState, List<OnlineVusersOperationParams> operations)
        {
            var run = ActiveRun(runId);
            lock (StandInData.Sync)
                return VuserData.For(run).Apply(operations, From(fromState, new[] { VuserState.Down, VuserState.Ready }), VuserState.Run);
        }

        public long StopVusers(int runId, VuserState fromState, List<OnlineVusersOperationParams> operations)
        {
            var run = ActiveRun(runId);
            lock (StandInData.Sync)
                return VuserData.For(run).Apply(operations, From(fromState, Stoppable), VuserState.Stopped);
        }

        public long ResetVusers(int runId, VuserState fromState, List<OnlineVusersOperationParams> operations)
        {
            var run = ActiveRun(runId);
            lock (StandInData.Sync)
                return VuserData.For(run).Apply(operations, From(fromState, Resettable), VuserState.Down);
        }

        /// <summary>The Vusers that match the filters (empty: any), ordered by group and id, from start on.</summary>
        public OnlineVuserDetails GetVuserDetails(int runId, int start, int count, List<string> groups, List<VuserState> states, List<string> loadGenerators)
        {
            var run = ActiveRun(runId);
            lock (StandInData.Sync)
            {
                var matching = VuserData.For(run).Vusers
                    .Where(v => (groups.Count == 0 || groups.Contains(v.Group)) && (states.Count == 0 || states.Contains(v.State)) && (loadGenerators.Count == 0 || loadGenerators.Contains(v.LoadGenerator)))
                    .OrderBy(v => v.Group).ThenBy(v => v.Id).ToList();
                var page = matching.Skip(start).Take(count);
                return new OnlineVuserDetails
                {
                    TotalVusersCount = matching.Count,
                    GroupVuserDetails = page.GroupBy(v => v.Group).Select(g => new GroupVuserDetails
                    {
                        Name = g.Key,
                        VuserDetails = g.Select(v => new VuserDetails
                        {
                            Id = v.Id.ToString(), IsColored = v.IsVud, VuserState = v.State, StatusUIMessage = v.IsVud ? "(VUD)" : string.Empty,
                            ElapsedTimeSpan = TimeSpan.FromSeconds(Math.Floor((DateTime.Now - v.Since).TotalSeconds)), VuserHostDetails = new VuserHostDetails { Name = v.LoadGenerator }
                        }).ToList()
                    }).ToList()
                };
            }
        }

        private void Each(string groupName, List<short> ids, IEnumerable<VuserState> from, VuserState to)
        {
            var run = ControllerRun();
            lock (StandInData.Sync)
                VuserData.For(run).Move(groupName, ids, from, to);
        }

        public void RunVuser(string groupName, List<short> ids)
        {
            Each(groupName, ids, new[] { VuserState.Down, VuserState.Ready, VuserState.Paused }, VuserState.Run);
        }

        public void PauseVuser(string groupName, List<short> ids)
        {
            Each(groupName, ids, new[] { VuserState.Run }, VuserState.Paused);
        }

        public void StopVuser(string groupName, List<short> ids)
        {
            Each(groupName, ids, new[] { VuserState.Run, VuserState.Rendezvous, VuserState.Paused }, VuserState.GradualExiting);
        }

        public void StopNowVuser(string groupName, List<short> ids)
        {
            Each(groupName, ids, Stoppable.Concat(new[] { VuserState.GradualExiting, VuserState.Exiting }), VuserState.Stopped);
        }

        public void ResetVuser(string groupName, List<short> ids)
        {
            Each(groupName, ids, Resettable, VuserState.Down);
        }
    }
}

namespace IXVEVO.PC.LTEM.Services
{
    public partial interface IPCRunTimeManagement
    {
        OnlineVusersStates GetUpdatedVUsersStates(int runId, int groupId);
        OnlineTerminalSessionProperties GetTerminalSessionProperties(int runId, string hostName);
        void SetTerminalSessionProperties(int runId, string hostName, OnlineTerminalSessionProperties properties);
        TimeSpan GetTimeslotRemainingTime(int runId);
        void ProlongReservation(int runId, int minutes);
        void ShortenReservation(int runId, int minutes);
    }

    public partial class PCRunTimeManagement
    {
        private static readonly Dictionary<string, OnlineTerminalSessionProperties> _terminalSessions = new Dictionary<string, OnlineTerminalSessionProperties>();
        private static readonly Dictionary<int, string> _snapshots = new Dictionary<int, string>();

        private static RunRecord ActiveRun(int runId)
        {
            var run = OnlineRuns.Find(runId);
            if (run == null || !OnlineRuns.IsActive(run.State))
                throw new LT.Model.Exceptions.RunIsNotActiveException(string.Format("Run {0} is not active.", runId));
            return run;
        }

        /// <summary>The Vusers in each state by group and load generator (groupId -1: all groups).</summary>
        public OnlineVusersStates GetUpdatedVUsersStates(int runId, int groupId)
        {
            var run = ActiveRun(runId);
            lock (StandInData.Sync)
            {
                var data = VuserData.For(run);
                return new OnlineVusersStates
                {
                    GroupsVusersStates = Online.PresentationModel.Presenter.DesignGroupPresenter.Groups(runId).Select(g => new GroupVusersStates
                    {
                        Name = g.Name,
                        LGsVusersStates = run.LoadGenerators.Where(lg => data.Vusers.Any(v => v.Group == g.Name && v.LoadGenerator == lg)).Select(lg => new LGVusersStates
                        {
                            Name = lg,
                            Counts = data.Vusers.Where(v => v.Group == g.Name && v.LoadGenerator == lg).GroupBy(v => v.State).ToDictionary(s => s.Key, s => s.Count())
                        }).ToList()
                    }).ToList()
                };
            }
        }

        public OnlineTerminalSessionProperties GetTerminalSessionProperties(int runId, string hostName)
        {
            var run = ActiveRun(runId);
            lock (StandInData.Sync)
            {
                OnlineTerminalSessionProperties properties;
                return _terminalSessions.TryGetValue(run.Id + "/" + hostName, out properties) ? properties : new OnlineTerminalSessionProperties();
            }
        }

        /// <summary>Refused for a host that is not one of the run's load generators.</summary>
        public void SetTerminalSessionProperties(int runId, string hostName, OnlineTerminalSessionProperties properties)
        {
            var run = ActiveRun(runId);
            if (!run.LoadGenerators.Contains(hostName))
                throw new RuntimeOperationFailedException("Terminal sessions were not set.", new List<string> { string.Format("{0} is not a load generator of the run.", hostName) });
            lock (StandInData.Sync)
                _terminalSessions[run.Id + "/" + hostName] = properties;
        }

        /// <summary>The time left in the run's timeslot.</summary>
        public TimeSpan GetTimeslotRemainingTime(int runId)
        {
            var run = ActiveRun(runId);
            lock (StandInData.Sync)
            {
                var end = OnlineRuns.TimeslotEnd(run);
                return end.HasValue && end.Value > DateTime.Now ? end.Value - DateTime.Now : TimeSpan.Zero;
            }
        }

        /// <summary>Refused when the run has no timeslot.</summary>
        public void ProlongReservation(int runId, int minutes)
        {
            var run = ActiveRun(runId);
            lock (StandInData.Sync)
            {
                var reservation = OnlineRuns.Reservation(run);
                if (reservation == null)
                    throw new RuntimeOperationFailedException("The timeslot was not extended.", new List<string> { "The run has no timeslot." });
                reservation.DurationInMinutes += minutes;
            }
        }

        public void ShortenReservation(int runId, int minutes)
        {
            var run = ActiveRun(runId);
            lock (StandInData.Sync)
            {
                var reservation = OnlineRuns.Reservation(run);
                if (reservation == null)
                    throw new RuntimeOperationFailedException("The timeslot was not shortened.", new List<string> { "The run has no timeslot." });
                reservation.DurationInMinutes -= minutes;
            }
        }

        /// <summary>The group's log settings as the controller has them.</summary>
        public void GetGroupRuntimeSettings(int runId, string groupName, ref string source, ref string destination, ref string logLevel, ref string sendPolicy)
        {
            ActiveRun(runId);
            source = "Vuser";
            destination = "Controller";
            logLevel = "Standard";
            sendPolicy = "OnError";
        }

        /// <summary>Zips the Vuser's log (&lt;group&gt;_&lt;vuser&gt;_u.log) into the folder; the zip's path, or null for an unknown Vuser.</summary>
        public string GetVuserOutput(int runId, string vuserId, string groupName, string folder)
        {
            var run = ActiveRun(runId);
            string log;
            lock (StandInData.Sync)
            {
                var vuser = VuserData.For(run).Vusers.FirstOrDefault(v => v.Group == groupName && v.Id.ToString() == vuserId);
                if (vuser == null)
                    return null;
                log = ControllerFiles.Log(run, vuser);
            }
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, string.Format("{0}_{1}_output.zip", groupName, vuserId));
            using (var zip = new Ionic.Zip.ZipFile())
            {
                zip.AddEntry(string.Format("{0}_{1}_u.log", groupName, vuserId), log);
                zip.Save(path);
            }
            return path;
        }

        /// <summary>Asks the controller for the Vuser's snapshot of the iteration; a handle to follow it with.</summary>
        public int GetVuserSnapshot(int runId, string vuserId, string groupName, string iteration, string step)
        {
            var run = ActiveRun(runId);
            lock (StandInData.Sync)
            {
                var handle = StandInData.NewId();
                var snapshot = OnlineSeed.Of(run.Id).Snapshots.FirstOrDefault(s => s.Group == groupName && s.Vuser.ToString() == vuserId && s.Iteration.ToString() == iteration && s.Step.ToString() == step);
                _snapshots[handle] = snapshot == null ? null : string.Format("{0}_{1}_{2}_{3}", groupName, vuserId, iteration, step);
                return handle;
            }
        }

        /// <summary>100 with the controller's file once the snapshot is written; -1 when the Vuser has no such snapshot.</summary>
        public int GetVuserSnapshotProgress(int runId, int handle, string vuserId, string groupName, string iteration, ref string snapshotFile)
        {
            var run = ActiveRun(runId);
            string name;
            lock (StandInData.Sync)
                if (!_snapshots.TryGetValue(handle, out name) || name == null)
                    return -1;
            var path = Path.Combine(ControllerFiles.Folder(run.Id), name + ".soe");
            using (var zip = new Ionic.Zip.ZipFile())
            {
                zip.AddEntry("snapshot.html", string.Format("<html><body>Snapshot of Vuser {0} of group {1}, iteration {2}</body></html>", vuserId, groupName, iteration));
                zip.Save(path);
            }
            snapshotFile = path;
            return 100;
        }

        /// <summary>Copies the controller's file to the server's path (folders created).</summary>
        public void DownloadFile(int runId, string sourceFile, string destinationFile)
        {
            ActiveRun(runId);
            destinationFile = destinationFile.Replace('\\', Path.DirectorySeparatorChar);
            Directory.CreateDirectory(Path.GetDirectoryName(destinationFile));
            File.Copy(sourceFile, destinationFile, true);
        }

        public void ReleaseVuserSnapshotHandle(int runId, int handle, string groupName)
        {
            lock (StandInData.Sync)
                _snapshots.Remove(handle);
        }
    }
}
