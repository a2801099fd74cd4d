// Stand-in for the trending engine's tabs, the report templates (Seed/trend.json) and a designed test's automatic trending settings.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Trending.Business.ReportManagement;

namespace IXVEVO.PC.Trending.Business.TabManagment
{
    /// <summary>A tab of a trend report: Index is its place among the report's tabs (the overview is 0).</summary>
    public partial class Tab
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public int Index { get; set; }
        public bool IsVisible { get; set; }
    }
}

namespace IXVEVO.PC.Trending.Business.ReportManagement
{
    public partial class TrendSeed
    {
        public List<Report> Templates = new List<Report>();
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
