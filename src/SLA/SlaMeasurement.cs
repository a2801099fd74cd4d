/*
 * Seven SLA measurement kinds with implicit values 0 to 6, each tagged with a Description string.
 * Several tags spell out abbreviated member names, for example AverageTRT becomes
 * AverageTransactionResponseTime.
 */
using System.ComponentModel;

namespace IXVEVO.PC.Web.UI.UserSite.SLA
{
    public enum SlaMeasurement
    {
        [Description("AverageTransactionResponseTime")] AverageTRT,
        [Description("TransactionResponseTimePercentile")] PercentileTRT,
        [Description("ErrorsPerSecond")] ErrorsPerSecond,
        [Description("TotalHits")] TotalHits,
        [Description("AverageHitsPerSecond")] AverageHitsPerSecond,
        [Description("TotalThroughput")] TotalThroughput,
        [Description("AverageThroughut")]AverageThroughput
    }

   
}
