// Stand-in for the trending engine's views: the project's views (Seed/trend.json) that a report tab takes, and the data of a table or line view over a report's trended runs.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Trending.Business;
using IXVEVO.PC.Trending.Business.MeasurementManagement;
using IXVEVO.PC.Trending.Business.ReportManagement;
using IXVEVO.PC.Trending.Business.RunDataManagement;
using IXVEVO.PC.Trending.Presentation.Layout;

namespace IXVEVO.PC.Trending.Business.ViewManagement
{
    /// <summary>A view's kind (its TypeID is the web part type's value).</summary>
    [Serializable]
    public partial class View
    {
        public int TypeID { get; set; }
    }
}

namespace IXVEVO.PC.Trending.Business.WebPartManagement
{
    /// <summary>A view of a report tab (or of the project's views): its measurement types and what it shows of them.</summary>
    [Serializable]
    public partial class WebPartElement
    {
        public WebPartElement()
        {
            MeasurementGroups = new List<GroupDefinition>();
            View = new ViewManagement.View { TypeID = (int)WebPartType.Line };
        }

        public WebPartElement(string id) : this()
        {
            ID = id;
        }

        public string ID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public WebPartCategoryType CategoryType { get; set; }
        public ViewManagement.View View { get; set; }
        public List<GroupDefinition> MeasurementGroups { get; set; }
        public string SortColumn { get; set; }
        public Order SortColumnOrder { get; set; }

        /// <summary>The measurements the view defines, of all its types.</summary>
        public IList<MeasurementDefinition> Measurements
        {
            get { return MeasurementGroups.SelectMany(g => g.Measurements.Values).ToList(); }
        }

        /// <summary>The view's group of the measurement type, or null.</summary>
        public GroupDefinition this[string groupType]
        {
            get { return MeasurementGroups.FirstOrDefault(g => g.GroupType == groupType); }
        }
    }

    public static partial class WebPartsManager
    {
        /// <summary>The project's views by id.</summary>
        public static IDictionary<string, WebPartElement> GetProjectWebParts()
        {
            return ReportManagement.TrendTemplates.Data.Views.ToDictionary(v => v.ID);
        }

        public static WebPartElement GetProjectWebPart(string id)
        {
            return ReportManagement.TrendTemplates.Data.Views.FirstOrDefault(v => v.ID == id);
        }
    }
}

namespace IXVEVO.PC.Trending.Presentation.View
{
    public static partial class ViewManagement
    {
        public static IList<GroupSettings> GetAllGroups()
        {
            return MeasurementsManager.Groups.ToList();
        }

        public static GroupSettings GetGroupSettings(string internalName)
        {
            return MeasurementsManager.Groups.FirstOrDefault(g => g.InternalName == internalName)
                ?? new GroupSettings { InternalName = internalName, ShortName = internalName, FullName = internalName, SupportedMsrValueTypes = new List<MsrValueType>() };
        }
    }

    /// <summary>
    /// A table view's data: a row per measurement ("Name", "Type"), and per value type and run a column
    /// "&lt;value type&gt;Run_&lt;project&gt;_&lt;run&gt;" with the shown text (the base run's name ends "&amp;nbsp;[Base]")
    /// and, but for an export, the same name with "_Value" with the number (the page sorts by it), the runs in the report's order.
    /// </summary>
    public static partial class TableViewManagement
    {
        public static DataTable CreateCompareToBaseTable(Report report, ICollection<MeasurementDefinition> measurements, ICollection<MsrValueType> msrValueTypes, bool isColorTrends, ComparisionDiffMode diffMode)
        {
            return CreateCompareToBaseTable(report, measurements, msrValueTypes, isColorTrends, diffMode, false, false);
        }

        public static DataTable CreateCompareToPreviousTable(Report report, ICollection<MeasurementDefinition> measurements, ICollection<MsrValueType> msrValueTypes, bool isColorTrends, ComparisionDiffMode diffMode)
        {
            return CreateCompareToPreviousTable(report, measurements, msrValueTypes, isColorTrends, diffMode, false, false);
        }

        /// <summary>Each run's value with its change from the base run's.</summary>
        public static DataTable CreateCompareToBaseTable(Report report, ICollection<MeasurementDefinition> measurements, ICollection<MsrValueType> msrValueTypes, bool isColorTrends, ComparisionDiffMode diffMode, bool isExport, bool isPlainText)
        {
            return Create(report, measurements, msrValueTypes, isColorTrends, diffMode, isExport, isPlainText, true);
        }

        /// <summary>Each run's value with its change from the run before it.</summary>
        public static DataTable CreateCompareToPreviousTable(Report report, ICollection<MeasurementDefinition> measurements, ICollection<MsrValueType> msrValueTypes, bool isColorTrends, ComparisionDiffMode diffMode, bool isExport, bool isPlainText)
        {
            return Create(report, measurements, msrValueTypes, isColorTrends, diffMode, isExport, isPlainText, false);
        }

        private static DataTable Create(Report report, ICollection<MeasurementDefinition> measurements, ICollection<MsrValueType> msrValueTypes, bool isColorTrends, ComparisionDiffMode diffMode, bool isExport, bool isPlainText, bool toBase)
        {
            var table = new DataTable("Trend");
            table.Columns.Add("Name");
            table.Columns.Add("Type");
            var runs = report.RunsData;
            var baseline = report.GetPublishedDataByTrendRunID(report.BaselineId);
            foreach (var type in msrValueTypes)
                foreach (var run in runs)
                {
                    var name = Column(type, run, toBase && run == baseline);
                    table.Columns.Add(name);
                    if (!isExport)
                        table.Columns.Add(name + "_Value", typeof(double));
                }
            foreach (var measurement in measurements)
            {
                var row = table.NewRow();
                row["Name"] = measurement.MeasurementName;
                row["Type"] = measurement.MeasurementType;
                var threshold = report.GetThresholdSettings(measurement.MeasurementType, "");
                foreach (var type in msrValueTypes)
                {
                    PublishedRun previous = null;
                    foreach (var run in runs)
                    {
                        var value = Value(run, measurement.Key, type);
                        var compareTo = toBase ? baseline : previous;
                        var compareValue = compareTo == null || compareTo == run ? null : Value(compareTo, measurement.Key, type);
                        var name = Column(type, run, toBase && run == baseline);
                        if (value.HasValue && !isExport)
                            row[name + "_Value"] = value.Value;
                        row[name] = Text(value, compareValue, diffMode, isColorTrends && !isPlainText, threshold, report.ThresholdColorsSettings);
                        previous = run;
                    }
                }
                table.Rows.Add(row);
            }
            return table;
        }

        private static string Column(MsrValueType type, PublishedRun run, bool isBase)
        {
            return string.Format("{0}Run_{1}_{2}{3}", type, run.ProjectName, run.RunID, isBase ? "&nbsp;[Base]" : "");
        }

        internal static double? Value(PublishedRun run, MeasurementKey key, MsrValueType type)
        {
            var data = run.Measurements.FirstOrDefault(m => m.Key.Equals(key));
            double value;
            return data != null && data.Values.TryGetValue(type, out value) ? value : (double?)null;
        }

        private static string Text(double? value, double? compareTo, ComparisionDiffMode diffMode, bool isColor, ThresholdSettings threshold, ThresholdColorsSettings colors)
        {
            if (!value.HasValue)
                return "N/A";
            var text = Math.Round(value.Value, 3).ToString();
            if (!compareTo.HasValue || diffMode == ComparisionDiffMode.None)
                return text;
            var diff = value.Value - compareTo.Value;
            var change = diffMode == ComparisionDiffMode.Percentage
                ? (compareTo.Value == 0 ? "" : string.Format(" ({0:+0.##;-0.##;0}%)", diff / Math.Abs(compareTo.Value) * 100))
                : string.Format(" ({0:+0.###;-0.###;0})", diff);
            text += change;
            if (!isColor)
                return text;
            string color = null;
            switch (threshold.GetRegressionTypeForChange(compareTo.Value, value.Value))
            {
                case RegressionType.Improvement: color = colors.ImprovementColor; break;
                case RegressionType.MinorRegression: color = colors.MinorRegressionColor; break;
                case RegressionType.MajorRegression: color = colors.MajorRegressionColor; break;
            }
            return color == null ? text : string.Format("<span style='color:{0}'>{1}</span>", color, text);
        }
    }
}

namespace IXVEVO.PC.Trending.Presentation.View.LineViewManagement
{
    public static partial class LineViewManagement
    {
        /// <summary>
        /// The group's measurements that the runs have (all of the type's, by the rules, or the chosen ones), each with its
        /// values as "&lt;value type&gt;|&lt;trend run id&gt;".
        /// </summary>
        public static IDictionary<MeasurementKey, IDictionary<string, double>> GetGroupMsrsValuesForRuns(GroupDefinition group, IDictionary<int, PublishedRun> runs)
        {
            var result = new Dictionary<MeasurementKey, IDictionary<string, double>>();
            foreach (var run in runs.Values)
                foreach (var data in run.Measurements.Where(m => group.Shows(m.Key)))
                {
                    IDictionary<string, double> values;
                    if (!result.TryGetValue(data.Key, out values))
                        result[data.Key] = values = new Dictionary<string, double>();
                    foreach (var type in group.MsrValueTypes)
                    {
                        double value;
                        if (data.Values.TryGetValue(type, out value))
                            values[string.Format("{0}|{1}", type, run.TrendRunID)] = value;
                    }
                }
            return result;
        }
    }
}
