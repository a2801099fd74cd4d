// Stand-in for the server's trending engine: trend reports with their tabs, views, runs, thresholds and measurement mappings, kept in memory over the runs the server stand-in holds.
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

    public enum ComparisionDiffMode
    {
        None,
        Number,
        Percentage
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

    public partial class AnalyzedRun { }
    public partial class PublishingRun { }
    public static partial class AnalyzedRunsManager { }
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

    public partial class WebPartElement { }
    public static partial class WebPartsManager { }
}

namespace IXVEVO.PC.Trending.Business.TabManagment
{
    public partial class Tab { }
    public static partial class TabsManager { }
}

namespace IXVEVO.PC.Trending.Business.MeasurementManagement
{
    public partial class MeasurementDefinition { }
    public partial class MeasurementValueDefinition { }
    public partial class GroupSettings { }
    public partial class GroupDefinition { }
    public partial class MeasurementKey { }
    public partial class MeasurementMapping { }
    public static partial class MeasurementsManager { }
}


namespace IXVEVO.PC.Trending.Business.RunDataManagement
{
    public partial class PublishedRun { }
}

namespace IXVEVO.PC.Trending.Business.ViewManagement
{
    public partial class View { }
}

namespace IXVEVO.PC.Trending.Presentation.View
{
    public static partial class ViewManagement { }
    public static partial class TableViewManagement { }
}

namespace IXVEVO.PC.Trending.Presentation.View.LineViewManagement
{
    public static partial class LineViewManagement { }
}


namespace IXVEVO.PC.Web.Presentation.Adaptor
{
    /// <summary>The presentation layer's adaptor helpers (the trend dialogs name the class and call none of them).</summary>
    public static partial class HelperAdaptor { }
}
