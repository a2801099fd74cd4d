// Stand-in for the trending engine's overview columns: what the overview tab can show of each trended run.
namespace IXVEVO.PC.Trending.Business.ReportManagement
{
    /// <summary>
    /// The overview's columns: the run's general details, then (from RT_AVG) its transaction response
    /// times, then (from TRENDED_COLUMN) its performance totals.
    /// </summary>
    public enum TrendOverviewColumn
    {
        PROJECT_NAME,
        LOAD_TEST_NAME,
        RUN_ID,
        RUN_DATE,
        RUN_BY,
        VUSERS,
        DURATION,
        TIME_RANGE,
        TRENDED,
        BUILD_NUMBER,
        RT_AVG,
        RT_MEDIAN,
        RT_MIN,
        RT_MAX,
        RT_P80,
        RT_P90,
        RT_P95,
        RT_P99,
        TRENDED_COLUMN,
        TOTAL_TRANSACTIONS,
        TRANS_PER_SECOND,
        TOTAL_HITS_COUNT,
        TOTAL_HITS_KB,
        ERRORS_COUNT,
        StartValue,
        EndValue,
        MinValue,
        MaxValue,
        AvgValue,
        StartEndPercentage,
        StartEndDifferenceAvg,
        StartEndDifferenceAvgPercentage,
        StartEndDifferenceEnd,
        StartEndDifferenceEndPercentage,
        EndValueTarget,
        EndValueTrend,
        ChangeInTargetPercentage,
        ChangeInTrendPercentage,
        Project = PROJECT_NAME,
        Load_Tests = LOAD_TEST_NAME,
        Run_Id = RUN_ID,
        Run_date = RUN_DATE,
        User = RUN_BY,
        Vusers = VUSERS,
        Duration = DURATION,
        Time_Range = TIME_RANGE,
        Trended = TRENDED,
        Version = BUILD_NUMBER
    }
}
