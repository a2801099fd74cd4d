// Stand-in for the server presentation layer's run lists behind the dashboard service: the project's runs filtered, sorted and paged from the in-memory runs, the selected run's result files and report ids.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation.Impl;

namespace IXVEVO.PC.BL.StandIn
{
    public partial class RunRecord
    {
        /// <summary>The user who started the run (none for a seeded run).</summary>
        public string Owner { get; set; }
    }

    public static partial class RunData
    {
        /// <summary>The states of a run that is over.</summary>
        public static readonly string[] FinishedStates = { "Finished", "Failed", "Stopped", "Run Failure", "Canceled" };
    }
}

namespace IXVEVO.PC.Web.Model.Api
{
    public partial interface IRun
    {
        string Name { get; }
        string CleanName { get; }
        int TestId { get; }
        string ControllerName { get; }
        RunState StateValue { get; }
        string StateValueAsString { get; }
        /// <summary>The run's timeslot (0: none).</summary>
        int ReservationId { get; }
        int TimeslotId { get; }
        DateTime? ReservationEndTime { get; set; }
    }

    public partial class RunItem
    {
        public string Name { get; set; }
        public int TestId { get; set; }
        public string ControllerName { get; set; }
        public RunState StateValue { get; set; }
        public int ReservationId { get; set; }
        public DateTime? ReservationEndTime { get; set; }
        public DateTime? StartTime { get; set; }

        public string CleanName
        {
            get { return Name; }
        }

        public string StateValueAsString
        {
            get { return State; }
        }

        public int TimeslotId
        {
            get { return ReservationId; }
        }

        internal static RunItem From(RunRecord run)
        {
            return new RunItem
            {
                Id = run.Id, Name = run.Name, TestId = run.TestId, TestInstanceId = run.TestInstanceId, ControllerName = run.Controller,
                State = run.State, StateValue = RunStates.Parse(run.State), ReservationId = run.ReservationId ?? 0, StartTime = run.StartTime
            };
        }
    }
}

namespace IXVEVO.PC.Web.Presentation.Api
{
    public partial interface IRunsPresenter
    {
        /// <summary>The latest runs that are still going (of the user alone when asked).</summary>
        IList<IRun> GetTopActive(bool isMyOnly);
        /// <summary>The latest runs that are over (of the user alone when asked).</summary>
        IList<IRun> GetTopNotActive(bool isMyOnly);
        void SetFilter(Filter filter, Dictionary<string, string> columnFilters);
        /// <summary>The project's runs that pass the filter.</summary>
        IEnumerable<IRun> GetAll();
        IEnumerable<IRun> GetAllActiveRuns();
        /// <summary>The run, or null.</summary>
        IRun Get(int runId);
        /// <summary>The runs are read anew on each call.</summary>
        void Refresh();
    }

    public partial class RunsPermissions
    {
        public bool IsAllowDeletePCResults
        {
            get { return Allowed("Delete"); }
        }

        public bool IsAllowDeleteResults
        {
            get { return Allowed("DeleteResults"); }
        }

        public bool IsAllowRecalculateSLA
        {
            get { return Allowed("RecalculateSLA"); }
        }

        public bool IsAllowRenameRun
        {
            get { return Allowed("Rename"); }
        }

        public bool IsAllowUploadResults
        {
            get { return Allowed("UploadResults"); }
        }

        private static bool Allowed(string action)
        {
            return BL.BLRegistry.Resolve<BL.Authorization.IAuthorizationManager>().IsActionAllowed("Run", action);
        }
    }

    public partial interface IResultsPresenter
    {
        /// <summary>The selected run's HTML report file, or -1.</summary>
        int GetHTMLReportID();
        /// <summary>The selected run's network analysis report file, or -1.</summary>
        int GetNVReportID();
        void DeleteResult(int resultId, string fileName);
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class RunsPresenter
    {
        private const int TOP = 5;
        private Filter _filter = new Filter(FilterMode.LoadTests);
        private Dictionary<string, string> _columnFilters = new Dictionary<string, string>();

        public IList<IRun> GetTopActive(bool isMyOnly)
        {
            return Runs(r => !RunData.FinishedStates.Contains(r.State) && (!isMyOnly || r.Owner == UserName)).Take(TOP).ToList();
        }

        public IList<IRun> GetTopNotActive(bool isMyOnly)
        {
            return Runs(r => RunData.FinishedStates.Contains(r.State) && (!isMyOnly || r.Owner == UserName)).Take(TOP).ToList();
        }

        public void SetFilter(Filter filter, Dictionary<string, string> columnFilters)
        {
            _filter = filter;
            _columnFilters = columnFilters ?? new Dictionary<string, string>();
        }

        /// <summary>Mine alone in "my runs" mode; a run that has a start time must start in the date range; "Id" and "Name" column filters match exactly.</summary>
        public IEnumerable<IRun> GetAll()
        {
            string id, name;
            _columnFilters.TryGetValue("Id", out id);
            _columnFilters.TryGetValue("Name", out name);
            return Runs(r => (_filter.Mode != FilterMode.MyRunTests || r.Owner == UserName)
                && (_filter.DateRange == null || !r.StartTime.HasValue || _filter.DateRange.Contains(r.StartTime.Value))
                && (string.IsNullOrEmpty(id) || id == r.Id.ToString()) && (string.IsNullOrEmpty(name) || name == r.Name));
        }

        public IEnumerable<IRun> GetAllActiveRuns()
        {
            return Runs(r => !RunData.FinishedStates.Contains(r.State));
        }

        public IRun Get(int runId)
        {
            return Runs(r => r.Id == runId).FirstOrDefault();
        }

        public void Refresh()
        {
        }

        private static string UserName
        {
            get { return Security.SSO.AppContext.Current.UserName; }
        }

        /// <summary>The project's runs that match, the latest first.</summary>
        private static List<IRun> Runs(Func<RunRecord, bool> match)
        {
            var project = Security.SSO.AppContext.Current.Project;
            lock (StandInData.Sync)
                return RunData.All.Where(r => r.Project == project && match(r)).OrderByDescending(r => r.Id).Select(r => (IRun)RunItem.From(r)).ToList();
        }
    }

    public partial class Presenter
    {
        public int GetHTMLReportID()
        {
            return ResultOfType("HTML Report");
        }

        public int GetNVReportID()
        {
            return ResultOfType("NV Report");
        }

        private int ResultOfType(string type)
        {
            var result = Get().FirstOrDefault(r => r.Type == type);
            return result == null ? -1 : result.Id;
        }

        /// <summary>Deletes the selected run's result file of that id and name.</summary>
        public void DeleteResult(int resultId, string fileName)
        {
            lock (StandInData.Sync)
            {
                var removed = DialogsData.Data.Results.RemoveAll(r => r.Id == resultId && r.RunId == SelectedRunId && r.Name == fileName);
                if (removed == 0)
                    throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Run {0} has no result {1} named {2}.", SelectedRunId, resultId, fileName));
                if (SelectedResultId == resultId)
                    SelectedResultId = -1;
            }
            DashboardLog.Add(EventLogType.Run, SelectedRunId, string.Format("Result {0} deleted", fileName));
        }
    }
}
