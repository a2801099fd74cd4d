// Stand-in for the trending engine's runs: the finished runs the server stand-in holds (Seed/runs.json) are analyzed runs; a report publishes them, reading each run's measurements from its samples.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Trending.Business.AnalyzedRunManagement;
using IXVEVO.PC.Trending.Business.MeasurementManagement;
using IXVEVO.PC.Trending.Business.ReportManagement;

namespace IXVEVO.PC.Trending.Business.RunDataManagement
{
    /// <summary>A measurement of a published run with its values.</summary>
    [Serializable]
    public partial class MeasurementData
    {
        public MeasurementKey Key { get; set; }
        public Dictionary<MsrValueType, double> Values { get; set; }

        public string Type
        {
            get { return Key.MeasurementType; }
        }

        public string Name
        {
            get { return Key.MeasurementName; }
        }
    }

    /// <summary>A run's values for the overview's columns.</summary>
    [Serializable]
    public partial class PublishedRunStatistics
    {
        public const double NA_VALUE = double.MinValue;

        public PublishedRunStatistics()
        {
            Values = new Dictionary<TrendOverviewColumn, double>();
        }

        public Dictionary<TrendOverviewColumn, double> Values { get; set; }

        public double GetValueByTrendOverviewColumn(TrendOverviewColumn column)
        {
            double value;
            return Values.TryGetValue(column, out value) ? value : NA_VALUE;
        }

        /// <summary>The measurement type (and name pattern) whose thresholds judge the column; false for a column no threshold judges.</summary>
        public static bool GetTypeAndRegExByTrendOverviewColumn(TrendOverviewColumn column, ref string type, ref string regEx)
        {
            switch (column)
            {
                case TrendOverviewColumn.RT_AVG:
                case TrendOverviewColumn.RT_MEDIAN:
                case TrendOverviewColumn.RT_MIN:
                case TrendOverviewColumn.RT_MAX:
                case TrendOverviewColumn.RT_P80:
                case TrendOverviewColumn.RT_P90:
                case TrendOverviewColumn.RT_P95:
                case TrendOverviewColumn.RT_P99:
                    type = "TRT";
                    regEx = "";
                    return true;
                case TrendOverviewColumn.ERRORS_COUNT:
                    type = "ERR";
                    regEx = "";
                    return true;
                case TrendOverviewColumn.TOTAL_HITS_COUNT:
                    type = "HITS";
                    regEx = "";
                    return true;
                case TrendOverviewColumn.TOTAL_HITS_KB:
                    type = "THR";
                    regEx = "";
                    return true;
                default:
                    return false;
            }
        }
    }

    /// <summary>The run details every trended or publishing run has.</summary>
    [Serializable]
    public abstract partial class TrendRunInfo
    {
        /// <summary>The run's id in the report.</summary>
        public int TrendRunID { get; set; }
        public int RunID { get; set; }
        public string ProjectName { get; set; }
        public string ProjectUid { get; set; }
        public int LoadTestID { get; set; }
        public string LoadTestName { get; set; }
        public DateTime RunDate { get; set; }
        /// <summary>Minutes.</summary>
        public int Duration { get; set; }
        public int Vusers { get; set; }
        /// <summary>Seconds from the run's start (the trended range when not the whole run).</summary>
        public int FromTime { get; set; }
        public int ToTime { get; set; }
        public bool IsWholeTimeRange { get; set; }
        public int VersionNumber { get; set; }
        public string RunByUserShortName { get; set; }
        public string RunByUserFullName { get; set; }

        internal void CopyFrom(TrendRunInfo other)
        {
            TrendRunID = other.TrendRunID;
            RunID = other.RunID;
            ProjectName = other.ProjectName;
            ProjectUid = other.ProjectUid;
            LoadTestID = other.LoadTestID;
            LoadTestName = other.LoadTestName;
            RunDate = other.RunDate;
            Duration = other.Duration;
            Vusers = other.Vusers;
            FromTime = other.FromTime;
            ToTime = other.ToTime;
            IsWholeTimeRange = other.IsWholeTimeRange;
            VersionNumber = other.VersionNumber;
            RunByUserShortName = other.RunByUserShortName;
            RunByUserFullName = other.RunByUserFullName;
        }
    }

    /// <summary>A run trended in a report: its measurements and overview values.</summary>
    [Serializable]
    public partial class PublishedRun : TrendRunInfo
    {
        public PublishedRun()
        {
            Measurements = new List<MeasurementData>();
            Statistics = new PublishedRunStatistics();
        }

        public List<MeasurementData> Measurements { get; set; }
        public PublishedRunStatistics Statistics { get; set; }

        /// <summary>"project_runId", how the report keys its runs.</summary>
        public string RunKey
        {
            get { return string.Format("{0}_{1}", ProjectName, RunID); }
        }
    }

    public static partial class PublishedRunsManager
    {
        /// <summary>Queues the runs for publishing to the report, numbered from runIndex; runs the report has are left out.</summary>
        public static void SaveReportRuns(int reportId, IEnumerable<AnalyzedRun> runs, int runIndex)
        {
            lock (StandInData.Sync)
            {
                var report = ReportsManager.Find(reportId);
                if (report == null)
                    throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Trend report {0} was not found.", reportId));
                foreach (var run in runs)
                {
                    if (report.ReportRunKeys.Contains(string.Format("{0}_{1}", run.ProjectName, run.RunID)))
                        continue;
                    var publishing = new PublishingRun { State = PublishState.Pending };
                    publishing.CopyFrom(run);
                    publishing.TrendRunID = StandInData.NewId();
                    report.PublishingRuns.Add(publishing);
                }
            }
        }

        /// <summary>Publishes the report's pending runs: a run with results joins the trended runs, one without fails.</summary>
        internal static void Publish(Report report)
        {
            foreach (var publishing in report.PublishingRuns.Where(p => p.State == PublishState.Pending).ToList())
            {
                var record = RunData.Find(publishing.RunID);
                if (record == null || TrendRunData.Samples(record) == null)
                {
                    publishing.State = PublishState.Failed;
                    publishing.ErrorDescription = string.Format("Run {0} has no results to publish.", publishing.RunID);
                    continue;
                }
                var run = new PublishedRun();
                run.CopyFrom(publishing);
                TrendRunData.Measure(run, record);
                report.RunsData.Add(run);
                report.PublishingRuns.Remove(publishing);
                report.PublishedStates.Add(PublishState.Succeeded);
                if (report.BaselineId == 0)
                    report.BaselineId = run.TrendRunID;
                ReportsManager.ApplyMappings(report);
            }
        }
    }

    /// <summary>What a run's samples (one every minute) give a trend report.</summary>
    internal static class TrendRunData
    {
        /// <summary>The run's samples, or the trending engine's results of the run, or null.</summary>
        internal static RunSamples Samples(RunRecord record)
        {
            RunSamples samples;
            return record.Samples ?? (TrendTemplates.Data.RunResults.TryGetValue(record.Id, out samples) ? samples : null);
        }

        internal static void Measure(PublishedRun run, RunRecord record)
        {
            var samples = Samples(record);
            var from = run.IsWholeTimeRange ? 0 : run.FromTime / 60;
            var to = run.IsWholeTimeRange ? int.MaxValue : Math.Max(from + 1, run.ToTime / 60);
            Func<List<double>, List<double>> range = values => values.Skip(from).Take(to - from).ToList();
            foreach (var transaction in samples.Transactions)
            {
                var times = range(transaction.Value);
                if (times.Count == 0)
                    continue;
                var values = Statistics(times);
                values[MsrValueType.Pass] = times.Count;
                values[MsrValueType.Fail] = 0;
                run.Measurements.Add(new MeasurementData { Key = new MeasurementKey("TRT", transaction.Key, ""), Values = values });
            }
            Add(run, "VU", "Running Vusers", range(samples.Vusers));
            Add(run, "ERR", "Errors", range(samples.Errors));
            Add(run, "HITS", "Hits per Second", range(samples.Hits).Select(h => h / 60).ToList());
            Add(run, "THR", "Throughput", range(samples.Throughput).Select(t => t / 60).ToList());

            var all = run.Measurements.Where(m => m.Type == "TRT").SelectMany(m => range(samples.Transactions[m.Name])).ToList();
            var stats = run.Statistics.Values;
            if (all.Count > 0)
            {
                var rt = Statistics(all);
                stats[TrendOverviewColumn.RT_AVG] = rt[MsrValueType.Average];
                stats[TrendOverviewColumn.RT_MEDIAN] = rt[MsrValueType.Med];
                stats[TrendOverviewColumn.RT_MIN] = rt[MsrValueType.Min];
                stats[TrendOverviewColumn.RT_MAX] = rt[MsrValueType.Max];
                stats[TrendOverviewColumn.RT_P80] = Percentile(all, 80);
                stats[TrendOverviewColumn.RT_P90] = rt[MsrValueType.P90];
                stats[TrendOverviewColumn.RT_P95] = rt[MsrValueType.P95];
                stats[TrendOverviewColumn.RT_P99] = Percentile(all, 99);
            }
            stats[TrendOverviewColumn.TOTAL_TRANSACTIONS] = all.Count;
            stats[TrendOverviewColumn.TRENDED_COLUMN] = all.Count;
            stats[TrendOverviewColumn.TRANS_PER_SECOND] = run.Duration > 0 ? all.Count / (run.Duration * 60.0) : 0;
            stats[TrendOverviewColumn.TOTAL_HITS_COUNT] = range(samples.Hits).Sum();
            stats[TrendOverviewColumn.TOTAL_HITS_KB] = range(samples.Throughput).Sum() / 1024;
            stats[TrendOverviewColumn.ERRORS_COUNT] = range(samples.Errors).Sum();
            var vusers = range(samples.Vusers);
            run.Vusers = vusers.Count == 0 ? 0 : (int)vusers.Max();
        }

        private static void Add(PublishedRun run, string type, string name, List<double> values)
        {
            if (values.Count == 0)
                return;
            var stats = Statistics(values);
            stats[MsrValueType.Total] = values.Sum();
            stats[MsrValueType.Sum] = values.Sum();
            run.Measurements.Add(new MeasurementData { Key = new MeasurementKey(type, name, ""), Values = stats });
        }

        private static Dictionary<MsrValueType, double> Statistics(List<double> values)
        {
            var average = values.Average();
            return new Dictionary<MsrValueType, double>
            {
                { MsrValueType.Min, values.Min() },
                { MsrValueType.Average, average },
                { MsrValueType.Max, values.Max() },
                { MsrValueType.Med, Percentile(values, 50) },
                { MsrValueType.Std, Math.Sqrt(values.Sum(v => (v - average) * (v - average)) / values.Count) },
                { MsrValueType.P75, Percentile(values, 75) },
                { MsrValueType.P90, Percentile(values, 90) },
                { MsrValueType.P95, Percentile(values, 95) }
            };
        }

        /// <summary>The nearest-rank percentile.</summary>
        private static double Percentile(List<double> values, int percent)
        {
            var sorted = values.OrderBy(v => v).ToList();
            var rank = (int)Math.Ceiling(percent / 100.0 * sorted.Count);
            return sorted[Math.Max(0, Math.Min(sorted.Count - 1, rank - 1))];
        }
    }
}

namespace IXVEVO.PC.Trending.Business.AnalyzedRunManagement
{
    /// <summary>A finished run of a project that a report can trend.</summary>
    [Serializable]
    public partial class AnalyzedRun : RunDataManagement.TrendRunInfo
    {
    }

    /// <summary>A run being published to a report, or whose publishing failed.</summary>
    [Serializable]
    public partial class PublishingRun : RunDataManagement.TrendRunInfo
    {
        public PublishState State { get; set; }
        public string ErrorDescription { get; set; }
        /// <summary>The machine that analyses the run (none in the stand-in).</summary>
        public string AnalysisMachine { get; set; }

        public bool IsErrorState
        {
            get { return State == PublishState.Failed; }
        }

        public bool IsPendingState
        {
            get { return State == PublishState.Pending; }
        }

        public bool IsQueuedState
        {
            get { return State == PublishState.Publishing; }
        }
    }

    public static partial class AnalyzedRunsManager
    {
        /// <summary>The project's finished runs of the test (-1: of every test of the test set; a test set of 0: any test) that the report does not trend.</summary>
        public static ICollection<AnalyzedRun> GetAnalyzedRunsForReport(string project, int testSetId, int testId, int reportId)
        {
            lock (StandInData.Sync)
            {
                var report = ReportsManager.Find(reportId);
                var inReport = report == null ? new List<string>() : report.ReportRunKeys;
                var testsOfSet = DialogsData.Data.Instances.Where(i => i.TestSetId == testSetId).Select(i => i.TestId).ToList();
                return RunData.All.Where(r => r.Project == project && r.State == "Finished"
                        && (testId > 0 ? r.TestId == testId : testSetId <= 0 || testsOfSet.Contains(r.TestId))
                        && !inReport.Contains(string.Format("{0}_{1}", project, r.Id)))
                    .Select(r => ToAnalyzedRun(project, r)).ToList();
            }
        }

        internal static AnalyzedRun ToAnalyzedRun(string project, RunRecord record)
        {
            var test = DialogsData.FindTest(record.TestId);
            var samples = RunDataManagement.TrendRunData.Samples(record);
            var start = record.StartTime ?? DateTime.Today;
            var end = record.EndTime ?? start.AddMinutes(samples == null ? 0 : samples.Vusers.Count);
            return new AnalyzedRun
            {
                RunID = record.Id, ProjectName = project, ProjectUid = project, LoadTestID = record.TestId, LoadTestName = test == null ? record.Name : test.Name,
                RunDate = start, Duration = (int)(end - start).TotalMinutes, IsWholeTimeRange = true, FromTime = 0, ToTime = (int)(end - start).TotalSeconds,
                Vusers = samples == null || samples.Vusers.Count == 0 ? 0 : (int)samples.Vusers.Max(),
                RunByUserShortName = "sa", RunByUserFullName = "sa"
            };
        }

        /// <summary>The report's publishing runs (publishing the pending ones first).</summary>
        public static List<PublishingRun> LoadReportPublishingRuns(int reportId)
        {
            lock (StandInData.Sync)
            {
                var report = ReportsManager.Find(reportId);
                if (report == null)
                    return new List<PublishingRun>();
                RunDataManagement.PublishedRunsManager.Publish(report);
                return report.Copy().PublishingRuns;
            }
        }

        /// <summary>The states of the report's publishing: one for each run published, and the failed ones.</summary>
        public static IList<PublishState> GetReportPublishingRunsState(int reportId)
        {
            lock (StandInData.Sync)
            {
                var report = ReportsManager.Find(reportId);
                if (report == null)
                    return new List<PublishState>();
                RunDataManagement.PublishedRunsManager.Publish(report);
                return report.PublishedStates.Concat(report.PublishingRuns.Select(p => p.State)).ToList();
            }
        }

        /// <summary>Publishes the failed run again.</summary>
        public static void RepublishRun(Report report, int trendRunId)
        {
            lock (StandInData.Sync)
            {
                var stored = ReportsManager.Find(report.ID);
                var publishing = stored == null ? null : stored.PublishingRuns.FirstOrDefault(p => p.TrendRunID == trendRunId);
                if (publishing == null)
                    return;
                publishing.State = PublishState.Pending;
                publishing.ErrorDescription = null;
                RunDataManagement.PublishedRunsManager.Publish(stored);
                report.RunsData = stored.Copy().RunsData;
                report.PublishingRuns = stored.Copy().PublishingRuns;
            }
        }
    }
}
