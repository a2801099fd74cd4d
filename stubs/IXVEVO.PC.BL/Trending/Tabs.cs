// Stand-in for the trending engine's tabs, the report templates and views (Seed/trend.json) and a designed test's automatic trending settings.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Trending.Business.ReportManagement;
using IXVEVO.PC.Trending.Business.WebPartManagement;

namespace IXVEVO.PC.Trending.Business
{
    public enum Order
    {
        Asc,
        Desc
    }
}

namespace IXVEVO.PC.Trending.Business.TabManagment
{
    /// <summary>How a tab lays out its views.</summary>
    public enum LayoutType
    {
        RelativeLayout,
        FixedLayout
    }

    /// <summary>A tab of a trend report: Index is its place among the report's tabs (the overview is 0).</summary>
    [Serializable]
    public partial class Tab
    {
        public Tab()
        {
            WebParts = new List<WebPartElement>();
            IsVisible = true;
        }

        public int ID { get; set; }
        public string Name { get; set; }
        public int Index { get; set; }
        public bool IsVisible { get; set; }
        public LayoutType Layout { get; set; }
        public List<WebPartElement> WebParts { get; set; }

        public WebPartElement GetWebPart(string webPartId)
        {
            return WebParts.FirstOrDefault(w => w.ID == webPartId);
        }
    }

    public static partial class TabsManager
    {
        /// <summary>A new tab of the report, after its last.</summary>
        public static Tab CreateNewTab(int reportId, string name, LayoutType layout)
        {
            lock (StandInData.Sync)
            {
                var report = ReportsManager.Find(reportId);
                if (report == null)
                    throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Trend report {0} was not found.", reportId));
                var tab = new Tab { ID = StandInData.NewId(), Name = name, Layout = layout, Index = report.Tabs.Count == 0 ? 1 : report.Tabs.Max(t => t.Index) + 1 };
                report.Tabs.Add(tab);
                report.LastModified = DateTime.Now;
                return tab.Copy();
            }
        }

        /// <summary>Keeps the tab (its name and views) in the report.</summary>
        public static void SaveTab(int reportId, Tab tab)
        {
            lock (StandInData.Sync)
            {
                var report = ReportsManager.Find(reportId);
                if (report == null || tab == null)
                    return;
                var index = report.Tabs.FindIndex(t => t.ID == tab.ID);
                if (index < 0)
                    report.Tabs.Add(tab.Copy());
                else
                    report.Tabs[index] = tab.Copy();
                report.LastModified = DateTime.Now;
            }
        }

        public static void DeleteTab(int reportId, int tabId)
        {
            lock (StandInData.Sync)
            {
                var report = ReportsManager.Find(reportId);
                if (report != null)
                    report.Tabs.RemoveAll(t => t.ID == tabId);
            }
        }
    }

    public partial class Tab
    {
        internal Tab Copy()
        {
            using (var stream = new System.IO.MemoryStream())
            {
                var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                formatter.Serialize(stream, this);
                stream.Position = 0;
                return (Tab)formatter.Deserialize(stream);
            }
        }
    }
}

namespace IXVEVO.PC.Trending.Business.ReportManagement
{
    public partial class TrendSeed
    {
        public List<Report> Templates = new List<Report>();
        /// <summary>The project's views, which the add-views dialog offers.</summary>
        public List<WebPartElement> Views = new List<WebPartElement>();
        /// <summary>The analysed results of finished runs whose samples the server's run records lack, by run id.</summary>
        public Dictionary<int, RunSamples> RunResults = new Dictionary<int, RunSamples>();
    }

    internal static class TrendTemplates
    {
        internal static TrendSeed Data
        {
            get { return StandInData.Get<TrendSeed>("trend"); }
        }

        internal static IEnumerable<Report> All
        {
            get { return Data.Templates; }
        }
    }
}

namespace IXVEVO.PC.LTOM.Model
{
    /// <summary>Which part of each run a test's automatic trending adds: the whole run, or a range from its start.</summary>
    public enum TrendRangeEnum
    {
        WholeRun,
        PartOfRun
    }

    /// <summary>What automatic trending does when the report holds its maximum of runs.</summary>
    public enum ActionOnMaxRunsReachedEnum
    {
        DeleteFirstRun,
        DoNotPublish
    }

    public partial class AutomaticTrendingSettings
    {
        private int _maxRunsInReport = 10;

        public int MaxRunsInReport
        {
            get { return _maxRunsInReport; }
            set { _maxRunsInReport = value; }
        }

        public TrendRangeEnum TrendRangeOption { get; set; }
        public ActionOnMaxRunsReachedEnum ActionOnMaxRunsReachedOption { get; set; }
        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }
    }
}
