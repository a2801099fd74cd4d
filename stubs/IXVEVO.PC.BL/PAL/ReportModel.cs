// Stand-in for the production-analysis presentation model's report definitions: the report's properties (thresholds, scaling, filters, mappings, groups), its tabs and views (web-part elements), the catalogue of views and report templates.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using IXVEVO.PC.PAL.Model;
using IXVEVO.PC.PAL.PresentationModel.Layout;
using IXVEVO.PC.PAL.PresentationModel.Model;
using IXVEVO.PC.PAL.PresentationModel.Model.Definition;
using Newtonsoft.Json;

namespace IXVEVO.PC.PAL.Model
{
    /// <summary>
    /// What a report item holds. Production data (data sets) is grouped by pages, load-test data (runs) by
    /// transactions; the names below are the ones the pages use for the two kinds.
    /// </summary>
    public enum DataType
    {
        Production = 0,
        Operational = 0,
        DataSet = 0,
        RawData = 0,
        PAGE = 0,
        Testing = 1,
        TestRun = 1,
        LoadTest = 1,
        Load = 1,
        Test = 1,
        TRANSACTION = 1
    }

    public enum MeasurementValueType
    {
        Average,
        Max,
        Min,
        Sum,
        WSB
    }

    /// <summary>How a measurement group's values behave: counts and rates scale with the report item, times and monitors' summaries do not.</summary>
    public enum GroupValueType
    {
        Count,
        Rate,
        Time,
        SummaryData
    }

    public static class GroupValueTypeConverter
    {
        public static string GroupValueTypeToString(GroupValueType type)
        {
            switch (type)
            {
                case GroupValueType.Count:
                    return "(count)";
                case GroupValueType.Rate:
                    return "(per sec)";
                case GroupValueType.Time:
                    return "(sec)";
                default:
                    return "";
            }
        }
    }
}

namespace IXVEVO.PC.PAL.PresentationModel.Layout
{
    public enum ComparisonMode
    {
        /// <summary>Each item against the report's baseline.</summary>
        Baseline = 0,
        ComparedByBaseline = 0,
        ByBaseline = 0,
        TreeCompare = 0,
        /// <summary>Each item against the one before it.</summary>
        Trend = 1
    }

    public enum ComparisionDiffMode
    {
        None,
        Number,
        Percentage,
        originalvalue
    }

    public enum ViewType
    {
        Table,
        Bar,
        OverTime,
        Grid
    }

    /// <summary>The kinds of view a report tab can hold.</summary>
    public enum ItemTypeID
    {
        ReleaseStatus = 1,
        ExpectedStatus = 2,
        Transactions = 3,
        TransactionsBar = 4,
        OverTime = 5,
        Monitor = 6,
        LTGraph = 7,
        Locations = 8,
        LocationsSLA = 9,
        Topology = 10
    }

    public enum ReportLayout
    {
        OneItemInEachRow,
        TwoItemsInEachRow
    }
}

namespace IXVEVO.PC.PAL.PresentationModel.Model.Definition
{
    /// <summary>A measurement type of a view ("Hits", "Response Time"...) and the aggregates it shows.</summary>
    [Serializable]
    public partial class GroupDefinition
    {
        public GroupDefinition()
        {
            MsrValueTypes = new List<MeasurementValueType>();
        }

        public string GroupType { get; set; }
        public GroupValueType GroupValueType { get; set; }
        public List<MeasurementValueType> MsrValueTypes { get; set; }
        /// <summary>True when the view also sums the values over its rows.</summary>
        public bool AggregationMode { get; set; }
        /// <summary>The measurements the view shows of this type (null: the report's selection).</summary>
        public MeasurmentsSelection Selection { get; set; }

        public void SetMeasurmentSelection(MeasurmentsSelection selection)
        {
            Selection = selection;
        }

        public GroupDefinition Clone()
        {
            return new GroupDefinition { GroupType = GroupType, GroupValueType = GroupValueType, MsrValueTypes = MsrValueTypes.ToList(), AggregationMode = AggregationMode, Selection = Selection };
        }
    }

    /// <summary>How a view draws one transaction (or mapping) of a measurement type.</summary>
    [Serializable]
    public partial class TransactionValueDefinition
    {
        public TransactionValueDefinition()
        {
            IsVisible = true;
            Scale = 1;
        }

        public string Name { get; set; }
        public string Type { get; set; }
        public Color RGBColor { get; set; }
        public bool IsVisible { get; set; }
        public bool IsBold { get; set; }
        public double Scale { get; set; }
    }
}

namespace IXVEVO.PC.PAL.PresentationModel.Model
{
    /// <summary>The aggregates a view shows of a type: a set, also usable as an array.</summary>
    public class MeasurementAgregates : HashSet<MeasurementValueType>
    {
        public MeasurementAgregates(IEnumerable<MeasurementValueType> values) : base(values)
        {
        }

        public static implicit operator MeasurementValueType[](MeasurementAgregates agregates)
        {
            return agregates.ToArray();
        }
    }

    /// <summary>The measurements a view (or the whole report) shows: transactions and mappings by name.</summary>
    [Serializable]
    public partial class MeasurmentsSelection
    {
        public MeasurmentsSelection()
        {
            SelectAll = true;
            MappingsNames = new List<string>();
            TransactionsNames = new List<string>();
        }

        public bool SelectAll { get; set; }
        public List<string> MappingsNames { get; set; }
        public List<string> TransactionsNames { get; set; }

        public void Add(bool isMapping, string name)
        {
            (isMapping ? MappingsNames : TransactionsNames).Add(name);
        }

        public bool Contains(string name)
        {
            return SelectAll || MappingsNames.Contains(name) || TransactionsNames.Contains(name);
        }
    }

    [Serializable]
    public partial class ThresholdSettings
    {
        public string MeasurementTypeName { get; set; }
        public double MinorRegressionPercentage { get; set; }
        public double MajorRegressionPercentage { get; set; }
    }

    /// <summary>A report item's colour, scaling factor and global traffic filter.</summary>
    [Serializable]
    public partial class ReportItemAdapterProperties
    {
        public ReportItemAdapterProperties()
        {
            ScalingFactor = 1;
            TrafficFilter = 1;
        }

        public Color Color { get; set; }
        public double ScalingFactor { get; set; }
        /// <summary>The share of the item's hits that its most hit measurements must make (1: all of them).</summary>
        public double TrafficFilter { get; set; }
    }

    public enum MappingType
    {
        /// <summary>A production name mapped to load-test transaction names.</summary>
        Load,
        /// <summary>Monitors (of a server).</summary>
        Server,
        /// <summary>A monitored host in each report item.</summary>
        MonitoredHosts,
        /// <summary>A monitor measurement in each report item, on a monitored-hosts mapping's hosts.</summary>
        Measurement
    }

    [Serializable]
    public partial class MappingItem
    {
        public int ReportItemId { get; set; }
        /// <summary>The item's DataType name.</summary>
        public string ReportItemType { get; set; }
        public string MappingItemName { get; set; }
    }

    /// <summary>One name for measurements that the report items call differently.</summary>
    [Serializable]
    public partial class MeasurementMapping
    {
        public MeasurementMapping()
        {
            MappingItems = new Dictionary<int, MappingItem>();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public MappingType Type { get; set; }
        public string MonitoredHostMapping { get; set; }
        public Dictionary<int, MappingItem> MappingItems { get; set; }
    }

    /// <summary>Measurements shown as one (by list, or all whose names match the regular expression).</summary>
    [Serializable]
    public partial class Group
    {
        public Group()
        {
        }

        public Group(string name, IEnumerable<string> measurments, DataType groupType, string regex)
        {
            Name = name;
            Measurments = measurments.ToList();
            GroupType = groupType;
            Regex = regex;
        }

        public string Name { get; set; }
        public List<string> Measurments { get; set; }
        public DataType GroupType { get; set; }
        public string Regex { get; set; }

        public bool Includes(string measurement)
        {
            return string.IsNullOrEmpty(Regex) ? Measurments.Contains(measurement) : System.Text.RegularExpressions.Regex.IsMatch(measurement, Regex, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }
    }

    /// <summary>A report's settings. The presenter works on a copy and saves it back.</summary>
    [Serializable]
    public partial class ReportProperties
    {
        public ReportProperties()
        {
            MeasurementsGroupsSettings = new Dictionary<string, GroupDefinition>();
            foreach (var group in PALHelper.DefaultGroups)
                MeasurementsGroupsSettings[group.GroupType] = group.Clone();
            ThresholdsSettings = MeasurementsGroupsSettings.Keys.ToDictionary(k => k, k => new ThresholdSettings { MeasurementTypeName = k, MinorRegressionPercentage = 10, MajorRegressionPercentage = 20 });
            MinorRegressionColor = "#FFD700";
            MajorRegressionColor = "#FF6347";
            ReportItemAdapterProperties = new Dictionary<int, ReportItemAdapterProperties>();
            SelectedOverviewColumns = new Collection<string>(PALHelper.DefaultOverviewColumns.ToList());
            MeasurementMappings = new Dictionary<string, MeasurementMapping>();
            Groups = new Dictionary<Tuple<string, DataType>, Group>();
        }

        public Dictionary<string, GroupDefinition> MeasurementsGroupsSettings { get; set; }
        public Dictionary<string, ThresholdSettings> ThresholdsSettings { get; set; }
        public string MinorRegressionColor { get; set; }
        public string MajorRegressionColor { get; set; }
        public Dictionary<int, ReportItemAdapterProperties> ReportItemAdapterProperties { get; set; }
        public bool CompensateDuration { get; set; }
        public int BaselineId { get; set; }
        public ICollection<string> SelectedOverviewColumns { get; set; }
        public Dictionary<string, MeasurementMapping> MeasurementMappings { get; set; }
        [JsonIgnore]
        public Dictionary<Tuple<string, DataType>, Group> Groups { get; set; }
        public MeasurmentsSelection MeasurmentsSelection { get; set; }

        /// <summary>The groups as a list (how a seed gives them).</summary>
        public List<Group> GroupList
        {
            get { return Groups.Values.ToList(); }
            set { Groups = (value ?? new List<Group>()).ToDictionary(g => Tuple.Create(g.Name, g.GroupType)); }
        }

        public ThresholdSettings GetThresholdByType(string type)
        {
            ThresholdSettings settings;
            if (!ThresholdsSettings.TryGetValue(type, out settings))
                ThresholdsSettings[type] = settings = new ThresholdSettings { MeasurementTypeName = type, MinorRegressionPercentage = 10, MajorRegressionPercentage = 20 };
            return settings;
        }

        public double GetScalingFactor(int reportItemId)
        {
            return Item(reportItemId).ScalingFactor;
        }

        public void SetScalingFactor(int reportItemId, double factor)
        {
            Item(reportItemId).ScalingFactor = factor;
        }

        /// <summary>The item's traffic filter: the share of its hits that the measurements shown must make.</summary>
        public Tuple<double> GetGlobalTraficFilter(int reportItemId)
        {
            return Tuple.Create(Item(reportItemId).TrafficFilter);
        }

        public void SetGlobalTraficFilter(int reportItemId, double filter)
        {
            Item(reportItemId).TrafficFilter = filter;
        }

        /// <summary>Keys the mappings by their (possibly changed) names again.</summary>
        public void ReIndexMeasurementMappings()
        {
            MeasurementMappings = MeasurementMappings.Values.GroupBy(m => m.Name).ToDictionary(g => g.Key, g => g.First());
        }

        /// <summary>The item's properties, made with the next colour of the palette when missing.</summary>
        public ReportItemAdapterProperties Item(int reportItemId)
        {
            ReportItemAdapterProperties properties;
            if (!ReportItemAdapterProperties.TryGetValue(reportItemId, out properties))
                ReportItemAdapterProperties[reportItemId] = properties = new ReportItemAdapterProperties { Color = PALHelper.Palette[ReportItemAdapterProperties.Count % PALHelper.Palette.Length] };
            return properties;
        }

        public ReportProperties Clone()
        {
            using (var stream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream, this);
                stream.Position = 0;
                return (ReportProperties)formatter.Deserialize(stream);
            }
        }
    }

    /// <summary>A view on a report tab, or in the catalogue of views (there its ID is its item type's).</summary>
    [Serializable]
    public partial class WebPartElement
    {
        public WebPartElement()
        {
            Groups = new List<GroupDefinition>();
            TransactionDefinitions = new List<TransactionValueDefinition>();
            MappingDefinitions = new List<TransactionValueDefinition>();
            SelectedMappings = new List<string>();
            SelectedTransactions = new List<string>();
            SelectAll = true;
            Enable = true;
            ExcludeGroupTypes = new List<string>();
        }

        public string ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int ItemTypeID { get; set; }
        public int ViewTypeID { get; set; }
        /// <summary>The control that shows the view (empty: the item type's default).</summary>
        public string Control { get; set; }
        public bool Enable { get; set; }
        /// <summary>The measurement type whose order the rows follow (empty: by name).</summary>
        public string OrderByGroup { get; set; }
        public List<GroupDefinition> Groups { get; set; }
        public List<TransactionValueDefinition> TransactionDefinitions { get; set; }
        public List<TransactionValueDefinition> MappingDefinitions { get; set; }
        public List<string> SelectedMappings { get; set; }
        public List<string> SelectedTransactions { get; set; }
        public bool SelectAll { get; set; }
        /// <summary>The measurement types the view can't show.</summary>
        public List<string> ExcludeGroupTypes { get; set; }

        public IEnumerable<string> MeasurmentTypes
        {
            get { return Groups.Select(g => g.GroupType).ToList(); }
        }

        /// <summary>The types that show at least one aggregate.</summary>
        public int MeasurementGroupsCount
        {
            get { return Groups.Count(g => g.MsrValueTypes.Count > 0); }
        }

        public GroupDefinition GetMeasurementGroup(string type)
        {
            return Groups.FirstOrDefault(g => g.GroupType == type);
        }

        public MeasurementAgregates GetMeasurementAgregates(string type)
        {
            var group = GetMeasurementGroup(type);
            return new MeasurementAgregates(group == null ? new MeasurementValueType[0] : group.MsrValueTypes.AsEnumerable());
        }

        public bool IsInAggregationMode(string type)
        {
            var group = GetMeasurementGroup(type);
            return group != null && group.AggregationMode;
        }

        public TransactionValueDefinition GetMappingValueDefinition(string name, string type)
        {
            return MappingDefinitions.FirstOrDefault(d => d.Name == name && d.Type == type);
        }

        /// <summary>The transaction's definition, made (visible, without a colour) on first use.</summary>
        public TransactionValueDefinition GetTransactionValueDefinition(string name, string type)
        {
            var definition = TransactionDefinitions.FirstOrDefault(d => d.Name == name && d.Type == type);
            if (definition == null)
                TransactionDefinitions.Add(definition = new TransactionValueDefinition { Name = name, Type = type });
            return definition;
        }

        /// <summary>Applies the change to the transaction's definitions of every type.</summary>
        public void UpdateTransactionValueDefinition(string name, Action<TransactionValueDefinition> update)
        {
            var definitions = TransactionDefinitions.Where(d => d.Name == name).ToList();
            if (definitions.Count == 0)
                definitions.Add(GetTransactionValueDefinition(name, MeasurmentTypes.FirstOrDefault() ?? ""));
            definitions.ForEach(update);
        }

        /// <summary>Sets the type's aggregates and selection: a type without aggregates leaves the view.</summary>
        public void UpdateGroupDefenition(GroupDefinition definition)
        {
            Groups.RemoveAll(g => g.GroupType == definition.GroupType);
            if (definition.MsrValueTypes.Count > 0)
            {
                Groups.Add(definition);
                if (definition.Selection != null)
                {
                    SelectAll = definition.Selection.SelectAll;
                    SelectedMappings = definition.Selection.MappingsNames.ToList();
                    SelectedTransactions = definition.Selection.TransactionsNames.ToList();
                }
            }
        }

        public WebPartElement DeepClone()
        {
            return JsonConvert.DeserializeObject<WebPartElement>(JsonConvert.SerializeObject(this));
        }
    }

    /// <summary>A tab of a report's dashboard; Index is its place in the tab strip.</summary>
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
        public List<WebPartElement> WebParts { get; set; }

        public WebPartElement GetWebPartByID(string id)
        {
            return WebParts.FirstOrDefault(w => w.ID == id);
        }

        public Tab Clone()
        {
            return JsonConvert.DeserializeObject<Tab>(JsonConvert.SerializeObject(this));
        }
    }

    /// <summary>A report layout to start from: the tabs (and their views) a new report gets.</summary>
    public partial class Template
    {
        public int ID { get; set; }
        public string Name { get; set; }
        /// <summary>The resource key of the description.</summary>
        public string Description { get; set; }
        public string TemplateIcon { get; set; }
        /// <summary>Tab names and the item types of their views.</summary>
        public List<Tuple<string, ItemTypeID[]>> Tabs { get; set; }
    }

    public partial class OverviewColumn
    {
        public string ID { get; set; }
        public string Name { get; set; }
    }
}

namespace IXVEVO.PC.PAL.PresentationModel
{
    /// <summary>The catalogue of views, report templates and overview columns.</summary>
    public partial class PALHelper
    {
        private static readonly GroupDefinition Hits = new GroupDefinition { GroupType = "Hits", GroupValueType = GroupValueType.Count, MsrValueTypes = { MeasurementValueType.Sum } };
        private static readonly GroupDefinition Tps = new GroupDefinition { GroupType = "TPS", GroupValueType = GroupValueType.Rate, MsrValueTypes = { MeasurementValueType.Average, MeasurementValueType.Max } };
        private static readonly GroupDefinition ResponseTime = new GroupDefinition { GroupType = "Response Time", GroupValueType = GroupValueType.Time, MsrValueTypes = { MeasurementValueType.Average, MeasurementValueType.Max } };
        private static readonly GroupDefinition Monitors = new GroupDefinition { GroupType = "Monitors", GroupValueType = GroupValueType.SummaryData, MsrValueTypes = { MeasurementValueType.Average } };

        public static readonly GroupDefinition[] DefaultGroups = { Hits, Tps, ResponseTime, Monitors };

        public static readonly Color[] Palette = { Color.SteelBlue, Color.DarkOrange, Color.SeaGreen, Color.Crimson, Color.MediumPurple, Color.Goldenrod, Color.Teal, Color.SaddleBrown };

        public static readonly string[] DefaultOverviewColumns = { "ReportDataType", "Name", "ID", "Scaling", "StartTime", "Duration", "GlobalFilter", "PublishProgress" };

        /// <summary>The overview grid's columns (their unique names) and their captions.</summary>
        private static readonly KeyValuePair<string, string>[] OverviewColumnNames =
        {
            new KeyValuePair<string, string>("ReportDataType", "Type"), new KeyValuePair<string, string>("ID", "ID"),
            new KeyValuePair<string, string>("Name", "Name"), new KeyValuePair<string, string>("TestName", "Test"),
            new KeyValuePair<string, string>("Scaling", "Scaling"), new KeyValuePair<string, string>("StartTime", "Start"),
            new KeyValuePair<string, string>("Duration", "Duration"), new KeyValuePair<string, string>("GlobalFilter", "Filter"),
            new KeyValuePair<string, string>("PublishProgress", "State")
        };

        private static readonly WebPartElement[] Items =
        {
            new WebPartElement { ItemTypeID = (int)ItemTypeID.Transactions, Name = "Transactions", Description = "Traffic of each transaction, in a table", Control = "~/PAL/Views/TrafficView.ascx", ViewTypeID = (int)ViewType.Table, Groups = {  Hits, Tps, ResponseTime }, ExcludeGroupTypes = { "Monitors" } },
            new WebPartElement { ItemTypeID = (int)ItemTypeID.TransactionsBar, Name = "Transactions chart", Description = "Traffic of each transaction, in bars", Control = "~/PAL/Views/BarTrafficView.ascx", ViewTypeID = (int)ViewType.Bar, Groups = {  Hits }, ExcludeGroupTypes = { "Monitors" } },
            new WebPartElement { ItemTypeID = (int)ItemTypeID.OverTime, Name = "Hits over time", Description = "Hits of each transaction over time", Control = "~/PAL/Views/OverTimeView.ascx", ViewTypeID = (int)ViewType.OverTime, Groups = {  Hits }, ExcludeGroupTypes = { "Monitors" } },
            new WebPartElement { ItemTypeID = (int)ItemTypeID.Monitor, Name = "Monitors", Description = "Monitored hosts' measurements, in a table", Control = "~/PAL/Views/MonitorView.ascx", ViewTypeID = (int)ViewType.Table, Groups = {  Monitors } },
            new WebPartElement { ItemTypeID = (int)ItemTypeID.LTGraph, Name = "Monitors chart", Description = "Monitored hosts' measurements, in bars", Control = "~/PAL/Views/BarMonitorView.ascx", ViewTypeID = (int)ViewType.Bar, Groups = {  Monitors } },
            new WebPartElement { ItemTypeID = (int)ItemTypeID.Locations, Name = "Locations throughput", Description = "Throughput by location", Control = "~/PAL/Views/BarLocationsThroughput.ascx", ViewTypeID = (int)ViewType.Bar, Groups = {  Hits } },
            new WebPartElement { ItemTypeID = (int)ItemTypeID.LocationsSLA, Name = "Locations hits", Description = "Hits by location", Control = "~/PAL/Views/BarLocationsTotalRuns.ascx", ViewTypeID = (int)ViewType.Bar, Groups = {  Hits } },
            new WebPartElement { ItemTypeID = (int)ItemTypeID.Topology, Name = "Topologies", Description = "The topologies of the load tests", Control = "~/PAL/Views/TopologyView.ascx", ViewTypeID = (int)ViewType.Grid, Groups = { } }
        };

        private static readonly Template[] Templates =
        {
            new Template { ID = 1, Name = "Empty", Description = "EmptyTemplateDescription", TemplateIcon = "~/Images/SVG/Default/default_PAL_Report.svg", Tabs = new List<Tuple<string, ItemTypeID[]>>() },
            new Template
            {
                ID = 2, Name = "Production versus testing", Description = "ProductionTemplateDescription", TemplateIcon = "~/Images/SVG/Default/default_PAL_Report.svg",
                Tabs = new List<Tuple<string, ItemTypeID[]>>
                {
                    Tuple.Create("Traffic", new[] { ItemTypeID.Transactions, ItemTypeID.TransactionsBar }),
                    Tuple.Create("Monitors", new[] { ItemTypeID.Monitor })
                }
            }
        };

        /// <summary>New elements of the views, by their item type's number (their ID until a tab gives them theirs).</summary>
        public Dictionary<string, WebPartElement> PALItems
        {
            get { return Items.Select(i => i.DeepClone()).ToDictionary(i => i.ItemTypeID.ToString(), i => { i.ID = i.ItemTypeID.ToString(); return i; }); }
        }

        public Dictionary<int, Template> PALTemplates
        {
            get { return Templates.ToDictionary(t => t.ID); }
        }

        public Dictionary<string, OverviewColumn> GeneralOverviewColumns
        {
            get { return OverviewColumnNames.ToDictionary(c => c.Key, c => new OverviewColumn { ID = c.Key, Name = c.Value }); }
        }

        public string GetDefaultControl(int itemTypeId)
        {
            WebPartElement item;
            return PALItems.TryGetValue(itemTypeId.ToString(), out item) ? item.Control : null;
        }
    }
}

namespace IXVEVO.PC.PAL.PresentationModel.Model
{
    /// <summary>What a report's items can show: the measurement types and the names of their transactions, monitors and mappings.</summary>
    public partial class PAlReport
    {
        private readonly ReportProperties _properties;
        private readonly IList<ReportItemAdapter> _reportData;

        public PAlReport(ReportProperties properties, IList<ReportItemAdapter> reportData)
        {
            _properties = properties;
            _reportData = reportData;
        }

        public IEnumerable<string> GetMonitoringMeasurementsTypes()
        {
            return _properties.MeasurementsGroupsSettings.Values.Where(g => g.GroupValueType == GroupValueType.SummaryData).Select(g => g.GroupType).ToList();
        }

        public IEnumerable<string> GetTrafficMeasurementsTypes()
        {
            return _properties.MeasurementsGroupsSettings.Values.Where(g => g.GroupValueType != GroupValueType.SummaryData).Select(g => g.GroupType).ToList();
        }

        public HashSet<MeasurementValueType> GetTrafficMeasurementAggregates(string type)
        {
            return new HashSet<MeasurementValueType> { MeasurementValueType.Average, MeasurementValueType.Max, MeasurementValueType.Min, MeasurementValueType.Sum };
        }

        /// <summary>The mappings of the traffic (Load) or of the monitors (Server).</summary>
        public IEnumerable<string> AllMappings(MappingType type)
        {
            return _properties.MeasurementMappings.Values.Where(m => type == MappingType.Load ? m.Type == MappingType.Load : m.Type != MappingType.Load).Select(m => m.Name).OrderBy(n => n).ToList();
        }

        /// <summary>The items' transactions (Load) or monitor measurements (Server) that no mapping maps.</summary>
        public IEnumerable<string> AllTransactions(MappingType type)
        {
            var mapped = new HashSet<string>(_properties.MeasurementMappings.Values.SelectMany(m => m.MappingItems.Values.Select(i => i.MappingItemName)));
            var names = type == MappingType.Load
                ? _reportData.Where(i => i.TrafficData != null).SelectMany(i => i.TrafficData.GetNotFilteredMeasurementNames())
                : _reportData.Where(i => i.MonitorsData != null).SelectMany(i => i.MonitorsData.MonitorsDataPerMachine.Values.SelectMany(m => m.Items.Keys));
            return names.Where(n => !mapped.Contains(n)).Distinct().OrderBy(n => n).ToList();
        }
    }
}

namespace IXVEVO.PC.PAL.PresentationModel.PresenterApi
{
    /// <summary>The next steps of a report's flow (the report-completion list).</summary>
    public enum Flow
    {
        SelectDataSet,
        AddActions,
        MapTransactions,
        QuickMappingTransactions,
        AddLocations,
        GeneratePALReport,
        GeneratePALReportDefault,
        GeneratedPALReport,
        GeneratedPALReportDefault,
        DataScaling,
        ExportData
    }
}
