// Stand-in for the server pieces that the online graphs service file's run and topology services call: the selected run's operations (stop, delete, collate and analyze queued as data-processing tasks), URL tabs of the session, run comments, the runs trend of a test, trend report publishing, offline sessions (none: the controllers keep no offline data), the licence check of the diagnostics module (never licensed) and the logger's and exceptions' overloads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.LT.Model;

namespace IXVEVO.PC.Web.Presentation.Api
{
    /// <summary>A page that the dashboard opens as a tab of its own.</summary>
    public partial class UrlTab
    {
        public string Name { get; set; }
        public string Url { get; set; }
        public string IconKey { get; set; }
        public string Scrolling { get; set; }
    }

    public partial interface IPresenter
    {
        string SetSelectedRun(int runId);
        IList<UrlTab> UrlTabs { get; }
        void ClearUrlTabs();
        void AddUrlTab(UrlTab tab);
    }

    public partial interface IRunsPresenter
    {
        RunStatus GetStatus();
        void StopRun();
        void Delete();
        void Collate();
        void Analyze();
        void RecoverResults();
        void CollateResultSucceedInPartialCollate();
        void CancelCollate();
        void CancelAnalyze();
        void CancelDPTask();
    }

    public partial interface ITestPlanPresenter
    {
        /// <summary>The test's runs (finished ones only unless asked) with what they measured.</summary>
        object GetRunsTrendGraphData(int testId, bool includeAllStates);
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class Presenter
    {
        private readonly List<Api.UrlTab> _urlTabs = new List<Api.UrlTab>();

        public string SetSelectedRun(int runId)
        {
            return _runsPresenter.SetSelectedRun(runId);
        }

        public IList<Api.UrlTab> UrlTabs
        {
            get { return _urlTabs; }
        }

        public void ClearUrlTabs()
        {
            _urlTabs.Clear();
        }

        public void AddUrlTab(Api.UrlTab tab)
        {
            _urlTabs.Add(tab);
        }
    }

    public partial class RunsPresenter
    {
        private RunRecord Selected
        {
            get { return OnlineRuns.Find(SelectedRunId); }
        }

        /// <summary>The selected run's state; a finished run with a data-processing task pending is processing.</summary>
        public RunStatus GetStatus()
        {
            var run = Selected;
            if (run == null)
                return RunStatus.Finished;
            var task = Task(run.Id);
            if (task != null)
                return task.OperationType == "CollateResults" ? RunStatus.CollateStarting : task.OperationType == "AnalyzeResults" ? RunStatus.InAnalysis : RunStatus.DataProcessing;
            switch (run.State)
            {
                case "Initializing": return RunStatus.Initializing;
                case "Running": return RunStatus.Running;
                case "Stopping": return RunStatus.Finishing;
                case "Stopped": return RunStatus.Stopped;
                case "Run Failure":
                case "Failed": return RunStatus.Aborted;
                default: return RunStatus.Finished;
            }
        }

        private static DPTaskRecord Task(int runId)
        {
            lock (StandInData.Sync)
                return DPQueueData.Data.Tasks.FirstOrDefault(t => t.RunId == runId && t.Status == OperationStatus.Pending);
        }

        public void StopRun()
        {
            var run = Selected;
            if (run == null)
                return;
            using (var proxy = new LTEM.ExecutionProxy.ExecutionProxy(null))
            {
                if (run.State == "Initializing")
                    proxy.CancelStartLoadTest(run.Id);
                else
                    proxy.StopLoadTestFromPC(run.Id, StopMode.PCStopLoadTest);
            }
        }

        public void Delete()
        {
            lock (StandInData.Sync)
                RunData.All.RemoveAll(r => r.Id == SelectedRunId && !OnlineRuns.IsActive(r.State) && r.State != "Initializing");
        }

        private void Queue(string operation)
        {
            var run = Selected;
            if (run != null && RunData.FinishedStates.Contains(run.State) && Task(run.Id) == null)
                DPQueueData.Queue(operation, run.Id);
        }

        public void Collate()
        {
            Queue("CollateResults");
        }

        public void Analyze()
        {
            Queue("AnalyzeResults");
        }

        public void RecoverResults()
        {
            Queue("RecoverResults");
        }

        public void CollateResultSucceedInPartialCollate()
        {
            Queue("CollateResults");
        }

        private void Cancel()
        {
            var task = Task(SelectedRunId);
            if (task != null)
                new DataProcessor.DataProcessorManager().CancelPendingDPTask(task.Id);
        }

        public void CancelCollate()
        {
            Cancel();
        }

        public void CancelAnalyze()
        {
            Cancel();
        }

        public void CancelDPTask()
        {
            Cancel();
        }
    }

    public partial class TestPlanPresenter
    {
        public object GetRunsTrendGraphData(int testId, bool includeAllStates)
        {
            lock (StandInData.Sync)
                return RunData.All.Where(r => r.TestId == testId && (includeAllStates || RunData.FinishedStates.Contains(r.State))).Select(r => new
                {
                    RunId = r.Id, r.Name, r.State, r.StartTime,
                    Vusers = r.Samples == null || r.Samples.Vusers.Count == 0 ? 0 : r.Samples.Vusers.Max(),
                    Hits = r.Samples == null || r.Samples.Hits.Count == 0 ? 0 : r.Samples.Hits.Average(),
                    Errors = r.Samples == null ? 0 : r.Samples.Errors.Sum()
                }).ToList();
        }
    }
}

namespace IXVEVO.PC.BL.StandIn
{
    public partial class RunRecord
    {
        public string Comments { get; set; }
    }
}

namespace IXVEVO.PC.BL.Runs
{
    public partial interface IRun
    {
        string Comments { get; }
    }

    public partial class Run
    {
        public string Comments { get { return _run.Comments; } }
    }
}

namespace IXVEVO.PC.BL.Projects
{
    public partial interface IProject
    {
        string Name { get; }
    }

    public partial class Project
    {
        public string Name
        {
            get { return Security.SSO.AppContext.Current.Project; }
        }
    }
}

namespace IXVEVO.PC.Trending.Business.RunDataManagement
{
    /// <summary>The runs published to trend reports.</summary>
    public static partial class PublishedRunsManager
    {
        private static readonly HashSet<string> _published = new HashSet<string>();

        /// <summary>Publishes the run to the report; true the first time it is published there.</summary>
        public static bool AddRunToReport(string projectUniqueId, string projectName, int reportId, int runId)
        {
            lock (_published)
                return _published.Add(projectUniqueId + "/" + reportId + "/" + runId);
        }
    }
}

namespace IXVEVO.PC.LTEM
{
    public partial class ExecutionManager
    {
        /// <summary>Opens an offline session on the run's controller: none (0) in the stand-in, whose controllers keep no offline data.</summary>
        public void StartOfflineSession(int qcRunId, int testId, string controllerName, out int sessionId)
        {
            sessionId = 0;
        }
    }
}

namespace IXVEVO.PC.Licenses
{
    /// <summary>The server's licences as the online view asks about them: nothing is licensed.</summary>
    public partial class LicensesManager
    {
        public bool IsDiagnosticModuleIncluded()
        {
            return false;
        }
    }
}

namespace IXVEVO.PC.BL.RemoteExceptions
{
    public partial class UserNotInProjectException
    {
        public UserNotInProjectException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>The server refused the request for the user's project.</summary>
    [Serializable]
    public partial class ForbiddenException : Exception
    {
        public ForbiddenException(string message) : base(message) { }
    }
}

namespace IXVEVO.LT.Logger
{
    public static partial class LTLoggerExtensions
    {
        /// <summary>Logs the method's exit with its result (at Debug level).</summary>
        public static void Exit(this ILTLogger logger, string method, object result)
        {
            logger.Debug(() => "Exit " + method + ": " + result);
        }

        public static void Warn(this ILTLogger logger, Exception ex)
        {
            logger.Warn(ex == null ? string.Empty : ex.Message, ex);
        }
    }
}

namespace IXVEVO.PC
{
    public partial class DownloadManager
    {
        /// <summary>The session's folder for run results (ends with a separator).</summary>
        public string GetResultLocalPath()
        {
            return Path.Combine(GetSessionLocalPath(_sessionId), "Results") + Path.DirectorySeparatorChar;
        }

        /// <summary>Fetches the run's HTML report (a folder) into the session's folder as the zip &lt;resultName&gt;.zip; its URL (the site serves the temp files folder as /loadtest/Files/).</summary>
        public string DownloadHtmlReport(int resultId, string resultName, string sessionId)
        {
            return FileUrl(DownloadResult(resultId, resultName + ".zip", null));
        }

        public string DownloadNVAnalyticsReport(int resultId, string resultName, string sessionId)
        {
            return FileUrl(DownloadResult(resultId, resultName, null));
        }

        private string FileUrl(string path)
        {
            return "/loadtest/Files/" + _sessionId + "/" + Uri.EscapeDataString(Path.GetFileName(path));
        }
    }
}
