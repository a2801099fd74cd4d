// Stand-in for the server's run picker of production analysis: the project's running tests, and the finished runs of a test set (Seed/runs.json) that a report can take.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.Runs;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Web.Presentation.Adapters;

namespace IXVEVO.PC.Web.Presentation.Adapters
{
    /// <summary>A run as the run picker shows it, with the part of it to publish.</summary>
    public partial class RunResultsAdapter
    {
        public IRun Run { get; set; }
        public string ContextProject { get; set; }
        /// <summary>Minutes from the run's start.</summary>
        public int FromTime { get; set; }
        public int ToTime { get; set; }

        public bool IsWholeTimeRange
        {
            get { return FromTime == 0 && ToTime >= Duration; }
        }

        /// <summary>Minutes.</summary>
        public int Duration
        {
            get { return Run.Duration ?? 0; }
        }
    }
}

namespace IXVEVO.PC.Web.Presentation.Api
{
    public partial interface ISelectRunResultsPersenter
    {
        ICollection<IRun> GetRunningTests();
        /// <summary>The names of the tests of the runs listed last.</summary>
        IDictionary<int, string> TestNamesByID { get; }
        bool ReloadDataOnNextTime { get; set; }
        /// <summary>The project's finished runs of the test set (and test, when one is given), less the excluded ones.</summary>
        ICollection<RunResultsAdapter> GetRunResults(string project, int testSetId, int loadTestId, List<int> excludeRuns);
        RunResultsAdapter GetRunById(int runId);
    }
}

namespace IXVEVO.PC.Web.Presentation
{
    public static partial class PresenterFactory
    {
        public static Api.ISelectRunResultsPersenter GetSelectRunResultsPersenter()
        {
            return new Impl.SelectRunResultsPresenter();
        }
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    internal partial class SelectRunResultsPresenter : Api.ISelectRunResultsPersenter
    {
        private readonly Dictionary<int, string> _testNames = new Dictionary<int, string>();

        public IDictionary<int, string> TestNamesByID
        {
            get { return _testNames; }
        }

        public bool ReloadDataOnNextTime { get; set; }

        public ICollection<IRun> GetRunningTests()
        {
            lock (StandInData.Sync)
            {
                var runs = Current().Where(r => r.State == "Running" && r.Project == Security.SSO.AppContext.Current.Project).ToList();
                Remember(runs);
                return runs.Select(Run.From).ToList();
            }
        }

        public ICollection<RunResultsAdapter> GetRunResults(string project, int testSetId, int loadTestId, List<int> excludeRuns)
        {
            lock (StandInData.Sync)
            {
                var runs = Current().Where(r => r.Project == project && r.State == "Finished" && r.TestSetId == testSetId && (loadTestId <= 0 || r.TestId == loadTestId)
                    && (excludeRuns == null || !excludeRuns.Contains(r.Id))).ToList();
                Remember(runs);
                return runs.Select(r => Adapter(r, project)).ToList();
            }
        }

        public RunResultsAdapter GetRunById(int runId)
        {
            lock (StandInData.Sync)
            {
                var run = RunData.Find(runId);
                return run == null ? null : Adapter(run, run.Project);
            }
        }

        /// <summary>The runs brought up to date with the time (a run stopped gradually ends a few seconds after its stop).</summary>
        private static List<RunRecord> Current()
        {
            RunData.All.ForEach(OnlineRuns.Advance);
            return RunData.All;
        }

        private static RunResultsAdapter Adapter(RunRecord run, string project)
        {
            var adapter = new RunResultsAdapter { Run = Run.From(run), ContextProject = project };
            adapter.ToTime = adapter.Duration;
            return adapter;
        }

        private void Remember(IEnumerable<RunRecord> runs)
        {
            foreach (var run in runs)
            {
                var test = TestPlanData.Entries.FirstOrDefault(e => e.Id == run.TestId);
                _testNames[run.TestId] = test == null ? run.TestId.ToString() : test.Name;
            }
        }
    }
}
