// Stand-in for the server presentation layer's runs and their result files (Seed/dialogs.json "Results", file contents kept in memory).
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Web.Model.Api;

namespace IXVEVO.PC.BL.StandIn
{
    /// <summary>A file of a run's results: its bytes (Data: uploaded, or Base64 in the seed), else its text (Content).</summary>
    public partial class ResultRecord
    {
        public int Id { get; set; }
        public int RunId { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string Content { get; set; }
        public byte[] Data { get; set; }

        internal byte[] Bytes
        {
            get { return Data ?? System.Text.Encoding.UTF8.GetBytes(Content ?? ""); }
        }
    }

    public partial class DialogsSeed
    {
        public List<ResultRecord> Results = new List<ResultRecord>();
    }
}

namespace IXVEVO.PC.Web.Model.Api
{
    public partial interface IResult
    {
        int Id { get; }
        string Name { get; }
        /// <summary>"Output Log", "HTML Report", "Raw Results", "Analyzed Result", ...</summary>
        string Type { get; }
        int RunId { get; }
        long Size { get; }
    }
}

namespace IXVEVO.PC.Web.Model.Impl
{
    public partial class Result : IResult
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public int RunId { get; set; }
        public long Size { get; set; }

        internal static IResult From(ResultRecord record)
        {
            return new Result { Id = record.Id, Name = record.Name, Type = record.Type, RunId = record.RunId, Size = record.Bytes.Length };
        }
    }
}

namespace IXVEVO.PC.Web.Presentation.Api
{
    public partial interface IRunsPresenter
    {
        int SelectedRunId { get; }
        string SelectedRunName { get; }
        /// <summary>Selects the run and returns the user's template filter for it (none in the stand-in: "").</summary>
        string SetSelectedRun(int runId);
        /// <summary>False when the run's test has another run of that name.</summary>
        bool Rename(int runId, string newName);
    }

    /// <summary>The result files of the selected run.</summary>
    public partial interface IResultsPresenter
    {
        int SelectedRunId { get; }
        int SelectedResultId { get; }
        void SetSelectedResult(int resultId);
        IList<IResult> Get();
    }

    public partial interface IPresenter : IResultsPresenter
    {
        IResultsPresenter GetResultsPresenter();
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class RunsPresenter
    {
        public int SelectedRunId { get; private set; }

        public string SelectedRunName
        {
            get
            {
                var run = RunData.Find(SelectedRunId);
                return run == null ? null : run.Name;
            }
        }

        public string SetSelectedRun(int runId)
        {
            SelectedRunId = runId;
            return "";
        }

        public bool Rename(int runId, string newName)
        {
            lock (StandInData.Sync)
            {
                var run = RunData.All.FirstOrDefault(r => r.Id == runId);
                if (run == null || string.IsNullOrWhiteSpace(newName)
                    || RunData.All.Any(r => r.Id != runId && r.TestId == run.TestId && string.Equals(r.Name, newName, StringComparison.OrdinalIgnoreCase)))
                    return false;
                run.Name = newName;
                return true;
            }
        }
    }

    public partial class Presenter
    {
        public int SelectedRunId
        {
            get { return _runsPresenter.SelectedRunId; }
        }

        public int SelectedResultId { get; private set; }

        public Api.IResultsPresenter GetResultsPresenter()
        {
            return this;
        }

        public void SetSelectedResult(int resultId)
        {
            SelectedResultId = resultId;
        }

        public IList<IResult> Get()
        {
            lock (StandInData.Sync)
                return MatchingColumnFilters(DialogsData.Data.Results.Where(r => r.RunId == SelectedRunId).Select(Web.Model.Impl.Result.From));
        }
    }
}
