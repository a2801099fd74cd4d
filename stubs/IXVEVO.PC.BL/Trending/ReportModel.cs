// Stand-in for the trending engine's report model: a report's trended and publishing runs, overview columns, thresholds, tabs and views, and the managers that keep them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Trending.Business.AnalyzedRunManagement;
using IXVEVO.PC.Trending.Business.MeasurementManagement;
using IXVEVO.PC.Trending.Business.RunDataManagement;
using IXVEVO.PC.Trending.Business.TabManagment;
using IXVEVO.PC.Trending.Business.WebPartManagement;

namespace IXVEVO.PC.Trending.Business.ReportManagement
{
    /// <summary>The thresholds a measurement type has.</summary>
    public enum RegressionLabel
    {
        Improvement,
        Minor,
        Major
    }

    public enum RegressionType
    {
        None,
        Improvement,
        MinorRegression,
        MajorRegression,
        IMPROVEMENT = Improvement,
        MINOR_REGRESSION = MinorRegression,
        MAJOR_REGRESSION = MajorRegression,
        WARNING = MinorRegression,
        CRITICAL = MajorRegression
    }

    /// <summary>When a change of a measurement type's value (in percent of the value it is compared to) is an improvement or a regression.</summary>
    [Serializable]
    public partial class ThresholdSettings
    {
        public string Type { get; set; }
        public string RegEx { get; set; }
        /// <summary>True for values that improve as they grow (hits, throughput).</summary>
        public bool IsIncreaseGood { get; set; }
        /// <summary>Negative: the change at which a value is an improvement.</summary>
        public double ImprovementPercentage { get; set; }
        public double MinorRegressionPercentage { get; set; }
        public double MajorRegressionPercentage { get; set; }

        public RegressionType GetRegressionTypeForChange(double compareTo, double value)
        {
            if (compareTo == 0)
                return RegressionType.None;
            var change = (value - compareTo) / Math.Abs(compareTo) * 100;
            if (IsIncreaseGood)
                change = -change;
            if (change >= MajorRegressionPercentage)
                return RegressionType.MajorRegression;
            if (change >= MinorRegressionPercentage)
                return RegressionType.MinorRegression;
            if (change <= ImprovementPercentage)
                return RegressionType.Improvement;
            return RegressionType.None;
        }
    }

    [Serializable]
    public partial class ThresholdColorsSettings
    {
        public ThresholdColorsSettings()
        {
            ImprovementColor = "#00FF00";
            MinorRegressionColor = "#FFD700";
            MajorRegressionColor = "#FF0000";
        }

        public string ImprovementColor { get; set; }
        public string MinorRegressionColor { get; set; }
        public string MajorRegressionColor { get; set; }
    }

    [Serializable]
    public partial class Report
    {
        private List<PublishedRun> _runsData = new List<PublishedRun>();
        private List<PublishingRun> _publishingRuns = new List<PublishingRun>();
        private List<TrendOverviewColumn> _overviewColumns = new List<TrendOverviewColumn>
        {
            TrendOverviewColumn.PROJECT_NAME, TrendOverviewColumn.LOAD_TEST_NAME, TrendOverviewColumn.RUN_ID, TrendOverviewColumn.RUN_DATE,
            TrendOverviewColumn.VUSERS, TrendOverviewColumn.DURATION, TrendOverviewColumn.RT_AVG, TrendOverviewColumn.TRENDED_COLUMN, TrendOverviewColumn.ERRORS_COUNT
        };
        private ICollection<ThresholdSettings> _thresholds = DefaultThresholds();
        private ThresholdColorsSettings _colors = new ThresholdColorsSettings();
        private List<PublishState> _publishedStates = new List<PublishState>();

        /// <summary>The trended runs, in the report's order.</summary>
        public List<PublishedRun> RunsData
        {
            get { return _runsData; }
            set { _runsData = value ?? new List<PublishedRun>(); }
        }

        public List<PublishingRun> PublishingRuns
        {
            get { return _publishingRuns; }
            set { _publishingRuns = value ?? new List<PublishingRun>(); }
        }

        internal List<PublishState> PublishedStates
        {
            get { return _publishedStates; }
        }

        /// <summary>The trended run the others are compared to (0: none).</summary>
        public int BaselineId { get; set; }

        public ICollection<TrendOverviewColumn> TrendOverviewColumns
        {
            get { return _overviewColumns; }
        }

        public ICollection<ThresholdSettings> ThresholdsSettings
        {
            get { return _thresholds; }
            set { _thresholds = value ?? DefaultThresholds(); }
        }

        public ThresholdColorsSettings ThresholdColorsSettings
        {
            get { return _colors; }
            set { _colors = value ?? new ThresholdColorsSettings(); }
        }

        public int NumberOfTrendedRuns
        {
            get { return RunsData.Count; }
        }

        public int NumberOfErrorRuns
        {
            get { return PublishingRuns.Count(p => p.IsErrorState); }
        }

        /// <summary>"project_runId" of every run the report trends or publishes.</summary>
        public List<string> ReportRunKeys
        {
            get { return RunsData.Select(r => r.RunKey).Concat(PublishingRuns.Select(p => string.Format("{0}_{1}", p.ProjectName, p.RunID))).ToList(); }
        }

        public bool IsAuthorizedEditReport
        {
            get { return BL.BLRegistry.Resolve<BL.Authorization.IAuthorizationManager>().IsActionAllowed("TrendReport", "Update"); }
        }

        /// <summary>A view's size: the whole tab, or a quarter of it.</summary>
        public int ViewFullWidth
        {
            get { return Math.Max(400, ClientWidth - 60); }
        }

        public int ViewFullHeight
        {
            get { return Math.Max(300, ClientHeight - 150); }
        }

        public int ViewNormalWidth
        {
            get { return ViewFullWidth / 2; }
        }

        public int ViewNormalHeight
        {
            get { return ViewFullHeight / 2; }
        }

        /// <summary>The trended runs by their id in the report.</summary>
        public IDictionary<int, PublishedRun> GetRunsDataDictionary()
        {
            return RunsData.ToDictionary(r => r.TrendRunID);
        }

        public PublishedRun GetPublishedDataByTrendRunID(int trendRunId)
        {
            return RunsData.FirstOrDefault(r => r.TrendRunID == trendRunId);
        }

        public PublishedRun GetPublishedRun(int runId, string project)
        {
            return RunsData.FirstOrDefault(r => r.RunID == runId && r.ProjectName == project);
        }

        public PublishedRun GetPublishedRunByRunKey(string runKey)
        {
            return RunsData.FirstOrDefault(r => r.RunKey == runKey);
        }

        public PublishingRun GetPublishingRun(string project, int runId)
        {
            return PublishingRuns.FirstOrDefault(p => p.RunID == runId && p.ProjectName == project);
        }

        /// <summary>True when a trended run has the measurement.</summary>
        public bool HasRunsDataForMeasurement(MeasurementKey key)
        {
            return RunsData.Any(r => r.Measurements.Any(m => m.Key.Equals(key)));
        }

        /// <summary>The measurements of the runs (by their trend run ids) of the mapping's kind.</summary>
        public ICollection<MeasurementKey> GetMeasurementsByType(IEnumerable<int> trendRunIds, MeasurementType type)
        {
            var ids = trendRunIds.ToList();
            return RunsData.Where(r => ids.Contains(r.TrendRunID)).SelectMany(r => r.Measurements).Select(m => m.Key)
                .Where(k => KindOf(k) == type).Distinct().ToList();
        }

        public ICollection<MeasurementKey> GetMeasurementsByType(MeasurementType type)
        {
            return GetMeasurementsByType(RunsData.Select(r => r.TrendRunID), type);
        }

        private static MeasurementType KindOf(MeasurementKey key)
        {
            return key.MeasurementType == "TRT" ? MeasurementType.Transaction : string.IsNullOrEmpty(key.MachineName) ? MeasurementType.Other : MeasurementType.Monitor;
        }

        public ThresholdSettings GetThresholdSettings(string type, string regEx)
        {
            var settings = ThresholdsSettings.FirstOrDefault(t => t.Type == type && (t.RegEx ?? "") == (regEx ?? ""));
            if (settings == null)
                ThresholdsSettings.Add(settings = new ThresholdSettings { Type = type, RegEx = regEx ?? "", ImprovementPercentage = -10, MinorRegressionPercentage = 10, MajorRegressionPercentage = 20 });
            return settings;
        }

        public ThresholdSettings GetThresholdSettingsByRegex(string type, string regEx)
        {
            return GetThresholdSettings(type, regEx);
        }

        private static ICollection<ThresholdSettings> DefaultThresholds()
        {
            return new List<ThresholdSettings>
            {
                new ThresholdSettings { Type = "TRT", RegEx = "", ImprovementPercentage = -10, MinorRegressionPercentage = 10, MajorRegressionPercentage = 20 },
                new ThresholdSettings { Type = "ERR", RegEx = "", ImprovementPercentage = -10, MinorRegressionPercentage = 10, MajorRegressionPercentage = 20 },
                new ThresholdSettings { Type = "HITS", RegEx = "", IsIncreaseGood = true, ImprovementPercentage = -10, MinorRegressionPercentage = 10, MajorRegressionPercentage = 20 },
                new ThresholdSettings { Type = "THR", RegEx = "", IsIncreaseGood = true, ImprovementPercentage = -10, MinorRegressionPercentage = 10, MajorRegressionPercentage = 20 }
            };
        }

        public Tab GetTab(int index)
        {
            return Tabs.FirstOrDefault(t => t.Index == index);
        }

        public Tab GetTabByID(int id)
        {
            return Tabs.FirstOrDefault(t => t.ID == id);
        }

        public Tab GetTabByWebPartID(string webPartId)
        {
            return Tabs.FirstOrDefault(t => t.GetWebPart(webPartId) != null);
        }

        public WebPartElement GetReportWebPart(string webPartId)
        {
            return Tabs.Select(t => t.GetWebPart(webPartId)).FirstOrDefault(w => w != null);
        }

        public void AddNewTab(Tab tab)
        {
            if (GetTabByID(tab.ID) == null)
                Tabs.Add(tab);
        }

        public void RemoveTab(Tab tab)
        {
            Tabs.RemoveAll(t => t.ID == tab.ID);
        }

        internal Report Copy()
        {
            using (var stream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream, this);
                stream.Position = 0;
                return (Report)formatter.Deserialize(stream);
            }
        }
    }

    public static partial class ReportsManager
    {
        /// <summary>The report's trended runs (publishing its pending runs first).</summary>
        public static List<PublishedRun> LoadReportRunsData(int reportId)
        {
            lock (StandInData.Sync)
            {
                var report = Find(reportId);
                if (report == null)
                    return new List<PublishedRun>();
                PublishedRunsManager.Publish(report);
                return report.Copy().RunsData;
            }
        }

        /// <summary>Reads the report's runs, baseline and publishing runs again.</summary>
        public static void LoadReportData(Report report)
        {
            report.RunsData = LoadReportRunsData(report.ID);
            report.PublishingRuns = AnalyzedRunsManager.LoadReportPublishingRuns(report.ID);
            lock (StandInData.Sync)
            {
                var stored = Find(report.ID);
                if (stored != null)
                    report.BaselineId = stored.BaselineId;
            }
        }

        /// <summary>Keeps the report's overview columns, thresholds and colours.</summary>
        public static void SaveReportProperties(Report report)
        {
            lock (StandInData.Sync)
            {
                var stored = Find(report.ID);
                if (stored == null)
                    return;
                var copy = report.Copy();
                stored.TrendOverviewColumns.Clear();
                foreach (var column in copy.TrendOverviewColumns)
                    stored.TrendOverviewColumns.Add(column);
                stored.ThresholdsSettings = copy.ThresholdsSettings;
                stored.ThresholdColorsSettings = copy.ThresholdColorsSettings;
                stored.LastModified = DateTime.Now;
            }
        }

        public static void UpdateBaseline(Report report)
        {
            lock (StandInData.Sync)
            {
                var stored = Find(report.ID);
                if (stored != null)
                    stored.BaselineId = report.BaselineId;
            }
        }

        /// <summary>Removes the run (trended, or publishing) from the report; the baseline moves to the first run left.</summary>
        public static void DeleteReportRun(Report report, string project, int runId, bool isPublishedData)
        {
            lock (StandInData.Sync)
            {
                var stored = Find(report.ID);
                if (stored == null)
                    return;
                if (isPublishedData)
                {
                    var run = stored.GetPublishedRun(runId, project);
                    stored.RunsData.RemoveAll(r => r.RunID == runId && r.ProjectName == project);
                    if (run != null && stored.BaselineId == run.TrendRunID)
                        stored.BaselineId = stored.RunsData.Count == 0 ? 0 : stored.RunsData[0].TrendRunID;
                }
                else
                    stored.PublishingRuns.RemoveAll(p => p.RunID == runId && p.ProjectName == project);
                var copy = stored.Copy();
                report.RunsData = copy.RunsData;
                report.PublishingRuns = copy.PublishingRuns;
                report.BaselineId = copy.BaselineId;
            }
        }

        /// <summary>Moves the trended run one place up or down in the report's order.</summary>
        public static void MoveReportRun(Report report, int runId, string projectUid, bool moveUp)
        {
            lock (StandInData.Sync)
            {
                var stored = Find(report.ID);
                if (stored == null)
                    return;
                var index = stored.RunsData.FindIndex(r => r.RunID == runId && r.ProjectUid == projectUid);
                var other = moveUp ? index - 1 : index + 1;
                if (index < 0 || other < 0 || other >= stored.RunsData.Count)
                    return;
                var run = stored.RunsData[index];
                stored.RunsData[index] = stored.RunsData[other];
                stored.RunsData[other] = run;
                report.RunsData = stored.Copy().RunsData;
            }
        }

        /// <summary>The report passed its migration (its views were placed once).</summary>
        public static void SetReportPassMigration(int reportId)
        {
            lock (StandInData.Sync)
            {
                var stored = Find(reportId);
                if (stored != null)
                    stored.IsMigratedReport = false;
            }
        }

        /// <summary>The name, or the name with the first free "(n)" after it among the report's tab names.</summary>
        public static string FindUniqeNameToTab(string name, Report report)
        {
            return Unique(name, report.Tabs.Select(t => t.Name).ToList());
        }

        public static string FindUniqeTitleToView(string title, ICollection<string> titles)
        {
            return Unique(title, titles);
        }

        private static string Unique(string name, ICollection<string> taken)
        {
            name = (name ?? "").Trim();
            if (!taken.Contains(name))
                return name;
            for (var i = 1; ; i++)
            {
                var candidate = string.Format("{0}({1})", name, i);
                if (!taken.Contains(candidate))
                    return candidate;
            }
        }

        public static List<GroupSettings> GetAllReportGroupsForWebPart(int reportId, System.Collections.Specialized.StringCollection groupNames)
        {
            return GetAllReportGroupsForWebPart(reportId, groupNames == null ? null : groupNames.Cast<string>());
        }

        /// <summary>The measurement types of the given internal names that the report's runs have.</summary>
        public static List<GroupSettings> GetAllReportGroupsForWebPart(int reportId, IEnumerable<string> groupNames)
        {
            lock (StandInData.Sync)
            {
                var report = Find(reportId);
                var names = new HashSet<string>(groupNames ?? new string[0]);
                var types = report == null ? new HashSet<string>() : new HashSet<string>(report.RunsData.SelectMany(r => r.Measurements).Select(m => m.Type));
                return MeasurementsManager.Groups.Where(g => (names.Count == 0 || names.Contains(g.InternalName)) && (types.Contains(g.InternalName) || g.InternalName == "USR")).ToList();
            }
        }
    }
}
