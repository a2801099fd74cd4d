// Stand-in for the server's trending engine: its enumerations (value types, comparison and layout modes, publishing states, view categories) and the site's PDF export it calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.PC.Trending.Business
{
    public enum MsrValueType
    {
        Min,
        Average,
        Avg = Average,
        Max,
        Med,
        Std,
        P75,
        P90,
        P95,
        Total,
        Sum,
        Pass,
        Fail
    }

    /// <summary>How a table view shows each value's change: none, as a number, or in percent (of the run over the one it is compared to).</summary>
    public enum ComparisionDiffMode
    {
        None,
        Number,
        Percentage,
        PercentRunOverBase = Percentage
    }

    /// <summary>What the engine asks of the site's export of a trend report to PDF without a page: the document's title and author, and the document.</summary>
    public interface IExportTrendingReportToPDF
    {
        string Title { get; set; }
        string Author { get; set; }
        System.IO.MemoryStream PublishReport();
    }
}

namespace IXVEVO.PC.Trending.Presentation.Layout
{
    public enum ComparisonMode
    {
        Base,
        Previous,
        CompareToBase = Base,
        LastRun = Base
    }

    /// <summary>A view's kind; its value is the view's TypeID.</summary>
    public enum WebPartType
    {
        Line = 1,
        Table = 2,
        Stacked = 3,
        Comparison = Table,
        Stack = Stacked
    }
}

namespace IXVEVO.PC.Trending.Business.Common
{
    public enum ReportLayout
    {
        OneWebPartInEachRow,
        TwoWebPartsInEachRow
    }
}

namespace IXVEVO.PC.Trending.Business.AnalyzedRunManagement
{
    public enum PublishState
    {
        Pending,
        Publishing,
        Succeeded,
        Failed
    }

}

namespace IXVEVO.PC.Trending.Business.WebPartManagement
{
    public enum WebPartCategoryType
    {
        Transactions,
        Monitors,
        Other,
        Custom
    }

}









namespace IXVEVO.PC.Web.Presentation.Adaptor
{
    /// <summary>The presentation layer's adaptor helpers (the trend dialogs name the class and call none of them).</summary>
    public static partial class HelperAdaptor { }
}
