// Stand-in for the server's run list entries as the online views read them: a run's state as the server's enumeration, its start and end, and whether it is still going.
using System;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Web.Model.Api;

namespace IXVEVO.PC.Web.Model.Api
{
    /// <summary>A run's state; those after Stopping are over or being processed.</summary>
    public enum RunState
    {
        Initializing,
        Running,
        Stopping,
        Finished,
        Stopped,
        Failed,
        RunFailure,
        Canceled
    }

    public static partial class RunStates
    {
        /// <summary>The state of the run list's text ("Run Failure" is RunFailure).</summary>
        public static RunState Parse(string state)
        {
            RunState value;
            return Enum.TryParse((state ?? string.Empty).Replace(" ", string.Empty), true, out value) ? value : RunState.Initializing;
        }
    }

    public partial interface IRun
    {
        DateTime StartTime { get; }
        DateTime EndTime { get; }
        bool IsRunActive { get; }
        double TotalPassedTransactions { get; set; }
        double TotalFailedTransactions { get; set; }
    }

    public partial class RunItem
    {
        /// <summary>The state's text as the run list has it.</summary>
        public string State { get; set; }
        public double TotalPassedTransactions { get; set; }
        public double TotalFailedTransactions { get; set; }

        DateTime IRun.StartTime
        {
            get { return StartTime ?? DateTime.MinValue; }
        }

        DateTime IRun.EndTime
        {
            get
            {
                var run = RunData.Find(Id);
                return run == null || !run.EndTime.HasValue ? DateTime.Now : run.EndTime.Value;
            }
        }

        public bool IsRunActive
        {
            get { return OnlineRuns.IsActive(State) || State == "Initializing"; }
        }
    }
}

namespace IXVEVO.PC.LTEM
{
    public static partial class RunStateHelper
    {
        public static bool IsRunInFinishedState(RunState state)
        {
            return state > RunState.Stopping;
        }
    }
}
