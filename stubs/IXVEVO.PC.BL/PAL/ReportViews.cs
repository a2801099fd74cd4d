// Stand-in for the production-analysis presentation model's data: each report item's traffic, monitors and locations (from its data set or run), and the views' tables of measurement values compared with the baseline (or the previous item) under the report's thresholds.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using IXVEVO.PC.PAL.Model;
using IXVEVO.PC.PAL.Model.Data;
using IXVEVO.PC.PAL.Model.Data.Configuration;
using IXVEVO.PC.PAL.PresentationModel.Layout;
using IXVEVO.PC.PAL.PresentationModel.Model;
using IXVEVO.PC.PAL.PresentationModel.Model.Data;
using IXVEVO.PC.PAL.PresentationModel.Model.Definition;

namespace IXVEVO.PC.PAL.Model.Data
{
    public partial class TimeBasedData
    {
        /// <summary>Minutes from the item's start.</summary>
        public int Start { get; set; }
        public double Runs { get; set; }
    }

    public partial class LocationMeasurement
    {
        public double Throughput { get; set; }
        public double TotalRuns { get; set; }
    }

    public partial class LocationBasedData
    {
        public LocationBasedData()
        {
            Measurements = new Dictionary<string, LocationMeasurement>();
        }

        public string LocationName { get; set; }
        public Dictionary<string, LocationMeasurement> Measurements { get; set; }
    }

    /// <summary>A report item's traffic: hits of each measurement (transaction, page or group) per interval, and response times.</summary>
    public partial class TrafficData
    {
        private readonly Dictionary<string, List<double>> _hits = new Dictionary<string, List<double>>();
        private readonly Dictionary<string, List<double>> _responseTimes = new Dictionary<string, List<double>>();
        private readonly HashSet<string> _groups = new HashSet<string>();

        public TrafficData(int intervalMinutes)
        {
            IntervalMinutes = intervalMinutes;
        }

        /// <summary>The minutes each hits value covers.</summary>
        public int IntervalMinutes { get; private set; }

        public void Add(string name, IEnumerable<double> hits, IEnumerable<double> responseTimes)
        {
            _hits[name] = hits.ToList();
            _responseTimes[name] = responseTimes.ToList();
        }

        public IList<double> Hits(string name)
        {
            List<double> hits;
            return _hits.TryGetValue(name, out hits) ? hits : null;
        }

        public IList<double> ResponseTimes(string name)
        {
            List<double> times;
            return _responseTimes.TryGetValue(name, out times) ? times : null;
        }

        public TimeBasedData[] GetTimeBasedData(string name)
        {
            var hits = Hits(name);
            return hits == null ? new TimeBasedData[0] : hits.Select((h, i) => new TimeBasedData { Start = i * IntervalMinutes, Runs = h }).ToArray();
        }

        public IEnumerable<string> GetNotFilteredMeasurementNames()
        {
            return _hits.Keys.Where(k => !_groups.Contains(k)).ToList();
        }

        /// <summary>The most hit measurements that together make the filter's share of the hits (and the groups).</summary>
        public IEnumerable<string> GetMeasurementNames(Tuple<double> filter)
        {
            var names = GetNotFilteredMeasurementNames().OrderByDescending(n => _hits[n].Sum()).ToList();
            var total = names.Sum(n => _hits[n].Sum());
            var kept = new List<string>();
            double sum = 0;
            foreach (var name in names)
            {
                if (total > 0 && sum >= filter.Item1 * total - 1e-9)
                    break;
                kept.Add(name);
                sum += _hits[name].Sum();
            }
            return kept.Concat(_groups).ToList();
        }

        public IEnumerable<string> GetMeasurementsInGroup(Group group)
        {
            return GetNotFilteredMeasurementNames().Where(group.Includes).ToList();
        }

        /// <summary>Adds the group as a measurement: its members' hits added up, their response times averaged.</summary>
        public void RegisterGroup(Group group)
        {
            var members = GetMeasurementsInGroup(group).ToList();
            if (members.Count == 0)
                return;
            var length = members.Max(m => _hits[m].Count);
            var hits = Enumerable.Range(0, length).Select(i => members.Sum(m => i < _hits[m].Count ? _hits[m][i] : 0)).ToList();
            var times = members.SelectMany(m => _responseTimes[m]).ToList();
            _hits[group.Name] = hits;
            _responseTimes[group.Name] = times.Count == 0 ? new List<double>() : new List<double> { times.Average() };
            _groups.Add(group.Name);
        }
    }

    public partial class MonitoredMachine
    {
        public MonitoredMachine()
        {
            Items = new Dictionary<string, double>();
        }

        /// <summary>Measurement values by measurement name.</summary>
        public Dictionary<string, double> Items { get; set; }
    }

    public partial class MonitorsData
    {
        public MonitorsData()
        {
            MonitorsDataPerMachine = new Dictionary<string, MonitoredMachine>();
        }

        public Dictionary<string, MonitoredMachine> MonitorsDataPerMachine { get; set; }
    }
}

namespace IXVEVO.PC.PAL.PresentationModel.Model
{
    public partial class ReportItemInfo
    {
        public int ID { get; set; }
        public int ContextId { get; set; }
        public DataType ReportDataType { get; set; }
    }

    /// <summary>The run behind a load-test item.</summary>
    public partial class RunContextInfo
    {
        /// <summary>The run's id.</summary>
        public int ID { get; set; }
        public int LoadTestID { get; set; }
        public string ControllerName { get; set; }
    }

    /// <summary>A report item (a data set or a run) with its data.</summary>
    public partial class ReportItemAdapter
    {
        public ReportItemInfo ReportItem { get; set; }

        public ReportItemInfo ToReportItemInfo
        {
            get { return ReportItem; }
        }

        public int ID
        {
            get { return ReportItem.ID; }
        }

        public DataType ContextType
        {
            get { return ReportItem.ReportDataType; }
        }

        /// <summary>The item's DataType name.</summary>
        public string ReportDataType
        {
            get { return ContextType.ToString(); }
        }

        public string ContextName { get; set; }
        public string ContextDescription { get; set; }
        public string ContextProject { get; set; }
        public string TestName { get; set; }
        public RunContextInfo ContextFromTest { get; set; }
        public DateTime StartTime { get; set; }
        public TimeSpan Duration { get; set; }
        public string State { get; set; }
        public string ErrorDescription { get; set; }
        public bool IsRunningTest { get; set; }
        public ApplicationDefenition ConfigurationData { get; set; }
        public TrafficData TrafficData { get; set; }
        public MonitorsData MonitorsData { get; set; }
        public List<LocationBasedData> LocationsData { get; set; }

        public bool IsPublishedState { get { return State == "Published"; } }
        public bool IsErrorState { get { return State == "Error"; } }
        public bool IsPendingState { get { return State == "Pending"; } }
        public bool IsQueuedState { get { return State == "Queued"; } }

        /// <summary>The item's hits of all its transactions, null without traffic.</summary>
        public double? Hits
        {
            get { return TrafficData == null ? (double?)null : TrafficData.GetNotFilteredMeasurementNames().Sum(n => (TrafficData.Hits(n) ?? new double[0]).Sum()); }
        }

        /// <summary>The item's transactions a second over its duration, null without traffic.</summary>
        public double? TPS
        {
            get { return Hits == null || Duration.TotalSeconds <= 0 ? (double?)null : Hits / Duration.TotalSeconds; }
        }

        /// <summary>The average of the item's response times, null without traffic.</summary>
        public double? ResponseTime
        {
            get
            {
                var times = TrafficData == null ? new List<double>() : TrafficData.GetNotFilteredMeasurementNames().SelectMany(n => TrafficData.ResponseTimes(n) ?? new double[0]).ToList();
                return times.Count == 0 ? (double?)null : times.Average();
            }
        }
    }
}

namespace IXVEVO.PC.PAL.PresentationModel.Model.Data
{
    public partial class MeasurementKey
    {
        public MeasurementKey(int reportItemId, string type, string name)
        {
            ReportItemId = reportItemId;
            Type = type;
            Name = name;
        }

        public int ReportItemId { get; private set; }
        public string Type { get; private set; }
        public string Name { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as MeasurementKey;
            return other != null && other.ReportItemId == ReportItemId && other.Type == Type && other.Name == Name;
        }

        public override int GetHashCode()
        {
            return ReportItemId ^ (Type ?? "").GetHashCode() ^ (Name ?? "").GetHashCode();
        }
    }

    public partial class MeasurementValue
    {
        public double Value { get; set; }
        /// <summary>The value it is compared with (none for the base).</summary>
        public double? Reference { get; set; }
        public Color ThresholdColor { get; set; }

        public string ValueString
        {
            get { return Format(Value); }
        }

        public string GetValueDifferenceString(Layout.ComparisionDiffMode mode)
        {
            if (Reference == null || mode == Layout.ComparisionDiffMode.None || mode == Layout.ComparisionDiffMode.originalvalue)
                return ValueString;
            var difference = Value - Reference.Value;
            if (mode == Layout.ComparisionDiffMode.Number)
                return string.Format("{0} ({1}{2})", ValueString, difference >= 0 ? "+" : "", Format(difference));
            return Reference.Value == 0 ? ValueString : string.Format("{0} ({1}{2}%)", ValueString, difference >= 0 ? "+" : "", Format(100 * difference / Reference.Value));
        }

        private static string Format(double value)
        {
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>A measurement's values by aggregate (null for one it lacks).</summary>
    public partial class MeasurementValues : Dictionary<MeasurementValueType, MeasurementValue>
    {
        public new MeasurementValue this[MeasurementValueType type]
        {
            get { MeasurementValue value; return TryGetValue(type, out value) ? value : null; }
            set { base[type] = value; }
        }

        public bool Contains(MeasurementValueType type)
        {
            return ContainsKey(type);
        }
    }

    /// <summary>The values of a view (null for a key it lacks).</summary>
    public partial class MeasurementsData : Dictionary<MeasurementKey, MeasurementValues>
    {
        public new MeasurementValues this[MeasurementKey key]
        {
            get { MeasurementValues values; return TryGetValue(key, out values) ? values : null; }
            set { base[key] = value; }
        }
    }
}

namespace IXVEVO.PC.PAL.PresentationModel
{
    /// <summary>How a report item's values are scaled to compare with the baseline.</summary>
    public static partial class PALScalingHelper
    {
        /// <summary>The baseline's duration over the item's when the report compensates durations, else 1.</summary>
        public static double GetDurationScaling(int reportItemId, ReportProperties properties, IEnumerable<ReportItemAdapter> reportData)
        {
            var items = reportData.ToList();
            var item = items.FirstOrDefault(i => i.ID == reportItemId);
            var baseline = items.FirstOrDefault(i => i.ID == properties.BaselineId);
            if (!properties.CompensateDuration || item == null || baseline == null || item.Duration.TotalSeconds <= 0)
                return 1;
            return baseline.Duration.TotalSeconds / item.Duration.TotalSeconds;
        }

        /// <summary>Counts scale with the item's factor and duration, rates with its factor, the rest not at all.</summary>
        public static double CalculateScalingFactor(int reportItemId, GroupDefinition group, ReportProperties properties, IEnumerable<ReportItemAdapter> reportData)
        {
            switch (group.GroupValueType)
            {
                case GroupValueType.Count:
                    return properties.GetScalingFactor(reportItemId) * GetDurationScaling(reportItemId, properties, reportData);
                case GroupValueType.Rate:
                    return properties.GetScalingFactor(reportItemId);
                default:
                    return 1;
            }
        }
    }
}

namespace IXVEVO.PC.PAL.PresentationModel.View
{
    /// <summary>The item types of the views, as their controls name them.</summary>
    public enum ItemType
    {
        Transactions = Layout.ItemTypeID.Transactions,
        OverTimeView = Layout.ItemTypeID.OverTime,
        Monitor = Layout.ItemTypeID.Monitor
    }

    /// <summary>A view's rows (measurement names) and its values for each report item, type and aggregate.</summary>
    public abstract partial class BaseView
    {
        protected BaseView(ReportProperties properties, ComparisonMode comparisonMode, IEnumerable<ReportItemAdapter> reportData, WebPartElement element)
        {
            Properties = properties;
            ComparisonMode = comparisonMode;
            ReportData = (reportData ?? new ReportItemAdapter[0]).ToList();
            Element = element ?? new WebPartElement();
        }

        protected ReportProperties Properties { get; private set; }
        protected ComparisonMode ComparisonMode { get; private set; }
        protected List<ReportItemAdapter> ReportData { get; private set; }
        protected WebPartElement Element { get; private set; }

        /// <summary>The view's measurement types that show an aggregate.</summary>
        public List<string> SelectedMeasurementsTypes
        {
            get { return Element.Groups.Where(g => g.MsrValueTypes.Count > 0 && IsOwnType(g.GroupType)).Select(g => g.GroupType).ToList(); }
        }

        public abstract IList<string> GetTransactionsList();

        public bool IsContainsData()
        {
            return ReportData.Count > 0 && GetTransactionsList().Any();
        }

        protected abstract bool IsOwnType(string type);

        /// <summary>The item's values of the measurement (the series its aggregates are taken from), null when it has none.</summary>
        protected abstract IList<double> Series(ReportItemAdapter item, string type, string name);

        /// <summary>
        /// Each item's aggregates of each row and type; every item but the first (the baseline, in baseline mode)
        /// is compared with the baseline (or with the item before it) and coloured by the report's thresholds.
        /// </summary>
        public MeasurementsData CreateData()
        {
            var data = new MeasurementsData();
            var baseline = ReportData.FirstOrDefault(i => i.ID == Properties.BaselineId) ?? ReportData.FirstOrDefault();
            foreach (var type in SelectedMeasurementsTypes)
            {
                var group = Element.GetMeasurementGroup(type);
                var threshold = Properties.GetThresholdByType(type);
                foreach (var name in GetTransactionsList())
                {
                    MeasurementValues previous = null;
                    foreach (var item in ReportData)
                    {
                        var series = Series(item, type, name);
                        if (series == null || series.Count == 0)
                        {
                            previous = null;
                            continue;
                        }
                        var factor = PALScalingHelper.CalculateScalingFactor(item.ID, group, Properties, ReportData);
                        var values = new MeasurementValues();
                        foreach (var aggregate in group.MsrValueTypes)
                        {
                            var value = Aggregate(series, aggregate);
                            if (value.HasValue)
                                values[aggregate] = new MeasurementValue { Value = value.Value * factor };
                        }
                        data[new MeasurementKey(item.ID, type, name)] = values;
                        var reference = ComparisonMode == ComparisonMode.Trend ? previous : (item == baseline ? null : data[new MeasurementKey(baseline.ID, type, name)]);
                        if (reference != null)
                            foreach (var pair in values)
                                if (reference[pair.Key] != null)
                                {
                                    pair.Value.Reference = reference[pair.Key].Value;
                                    pair.Value.ThresholdColor = Color(pair.Value.Value, pair.Value.Reference.Value, threshold);
                                }
                        previous = values;
                    }
                }
            }
            return data;
        }

        private static double? Aggregate(IList<double> series, MeasurementValueType aggregate)
        {
            switch (aggregate)
            {
                case MeasurementValueType.Average:
                    return series.Average();
                case MeasurementValueType.Max:
                    return series.Max();
                case MeasurementValueType.Min:
                    return series.Min();
                case MeasurementValueType.Sum:
                    return series.Sum();
                default:
                    return null;
            }
        }

        /// <summary>The colour by its value, not a named colour: its name is its ARGB in hex, as the PDF export reads it.</summary>
        private static System.Drawing.Color ByValue(string html)
        {
            return System.Drawing.Color.FromArgb(ColorTranslator.FromHtml(html).ToArgb());
        }

        /// <summary>A change of at least the major (minor) percentage gets the major (minor) colour.</summary>
        private System.Drawing.Color Color(double value, double reference, ThresholdSettings threshold)
        {
            if (reference == 0)
                return System.Drawing.Color.Empty;
            var change = Math.Abs(100 * (value - reference) / reference);
            if (change >= threshold.MajorRegressionPercentage)
                return ByValue(Properties.MajorRegressionColor);
            if (change >= threshold.MinorRegressionPercentage)
                return ByValue(Properties.MinorRegressionColor);
            return System.Drawing.Color.Empty;
        }

        /// <summary>The name the item gives the row: its own name in the row's mapping, else the row's name.</summary>
        protected string NameIn(ReportItemAdapter item, string name)
        {
            MeasurementMapping mapping;
            MappingItem mapped;
            if (Properties.MeasurementMappings.TryGetValue(name, out mapping) && mapping.MappingItems.TryGetValue(item.ID, out mapped))
                return mapped.MappingItemName;
            return name;
        }

        /// <summary>The names that the view shows under its selection (mappings stand for the names they map).</summary>
        protected IList<string> Selected(IEnumerable<string> names, MappingType mappingType)
        {
            var mappings = Properties.MeasurementMappings.Values.Where(m => m.Type == mappingType).ToList();
            var mapped = new HashSet<string>(mappings.SelectMany(m => m.MappingItems.Values.Select(i => i.MappingItemName)));
            var selection = Properties.MeasurmentsSelection;
            return mappings.Select(m => m.Name).Concat(names.Where(n => !mapped.Contains(n)).Distinct())
                .Where(n => Element.SelectAll || Element.SelectedTransactions.Contains(n) || Element.SelectedMappings.Contains(n))
                .Where(n => selection == null || selection.Contains(n))
                .OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToList();
        }
    }

    /// <summary>Transactions (and pages, groups and mappings) with their hits, rate and response times.</summary>
    public partial class TrafficView : BaseView
    {
        public TrafficView(ReportProperties properties, ComparisonMode comparisonMode, IEnumerable<ReportItemAdapter> reportData, WebPartElement element)
            : base(properties, comparisonMode, reportData, element)
        {
        }

        public override IList<string> GetTransactionsList()
        {
            var names = ReportData.Where(i => i.TrafficData != null)
                .SelectMany(i => i.TrafficData.GetMeasurementNames(Properties.GetGlobalTraficFilter(i.ID)));
            return Selected(names, MappingType.Load);
        }

        /// <summary>The tests whose runs measured the transaction, and their names joined.</summary>
        public Tuple<IList<string>, string> GetScriptsForTransaction(string name)
        {
            IList<string> tests = ReportData.Where(i => i.ContextType == DataType.Testing && i.TrafficData != null && i.TrafficData.Hits(NameIn(i, name)) != null)
                .Select(i => i.TestName).Distinct().ToList();
            return Tuple.Create(tests, string.Join(", ", tests));
        }

        protected override bool IsOwnType(string type)
        {
            return type == "Hits" || type == "TPS" || type == "Response Time";
        }

        protected override IList<double> Series(ReportItemAdapter item, string type, string name)
        {
            if (item.TrafficData == null)
                return null;
            var own = NameIn(item, name);
            if (type == "Response Time")
                return item.TrafficData.ResponseTimes(own);
            var hits = item.TrafficData.Hits(own);
            if (hits == null || type == "Hits")
                return hits;
            var seconds = item.TrafficData.IntervalMinutes * 60.0;
            return hits.Select(h => h / seconds).ToList();
        }
    }

    /// <summary>The monitored hosts' measurements.</summary>
    public partial class MonitorsView : BaseView
    {
        public MonitorsView(ReportProperties properties, ComparisonMode comparisonMode, IEnumerable<ReportItemAdapter> reportData, WebPartElement element)
            : base(properties, comparisonMode, reportData, element)
        {
        }

        /// <summary>The hosts of all items (a monitored-hosts mapping stands for the hosts it maps).</summary>
        public IList<string> UnionHostNames
        {
            get
            {
                var hosts = ReportData.Where(i => i.MonitorsData != null).SelectMany(i => i.MonitorsData.MonitorsDataPerMachine.Keys);
                var mappings = Properties.MeasurementMappings.Values.Where(m => m.Type == MappingType.MonitoredHosts).ToList();
                var mapped = new HashSet<string>(mappings.SelectMany(m => m.MappingItems.Values.Select(i => i.MappingItemName)));
                return mappings.Select(m => m.Name).Concat(hosts.Where(h => !mapped.Contains(h)).Distinct()).OrderBy(h => h).ToList();
            }
        }

        /// <summary>Adds the host's measurements (the ones the view selects) and their types.</summary>
        public void GetSelectedMonitorsForHost(string host, List<string> names, List<string> types)
        {
            foreach (var name in ReportData.Where(i => i.MonitorsData != null).SelectMany(i => Machine(i, host)).Distinct().OrderBy(n => n))
            {
                if (!GetTransactionsList().Contains(name))
                    continue;
                names.Add(name);
                types.Add(SelectedMeasurementsTypes.FirstOrDefault() ?? "");
            }
        }

        public override IList<string> GetTransactionsList()
        {
            var names = ReportData.Where(i => i.MonitorsData != null).SelectMany(i => i.MonitorsData.MonitorsDataPerMachine.Values.SelectMany(m => m.Items.Keys));
            return Selected(names, MappingType.Measurement);
        }

        protected override bool IsOwnType(string type)
        {
            return type == "Monitors";
        }

        protected override IList<double> Series(ReportItemAdapter item, string type, string name)
        {
            if (item.MonitorsData == null)
                return null;
            var own = NameIn(item, name);
            var values = item.MonitorsData.MonitorsDataPerMachine.Values.Where(m => m.Items.ContainsKey(own)).Select(m => m.Items[own]).ToList();
            return values.Count == 0 ? null : values;
        }

        private IEnumerable<string> Machine(ReportItemAdapter item, string host)
        {
            MonitoredMachine machine;
            var own = NameIn(item, host);
            return item.MonitorsData.MonitorsDataPerMachine.TryGetValue(own, out machine) ? machine.Items.Keys : Enumerable.Empty<string>();
        }
    }

    /// <summary>Locations: each row is a location with its hits.</summary>
    public partial class LocationsView : BaseView
    {
        public LocationsView(ReportProperties properties, ComparisonMode comparisonMode, IEnumerable<ReportItemAdapter> reportData, WebPartElement element)
            : base(properties, comparisonMode, reportData, element)
        {
        }

        public override IList<string> GetTransactionsList()
        {
            return ReportData.Where(i => i.LocationsData != null).SelectMany(i => i.LocationsData.Select(l => l.LocationName)).Distinct().OrderBy(n => n).ToList();
        }

        protected override bool IsOwnType(string type)
        {
            return type == "Hits";
        }

        protected override IList<double> Series(ReportItemAdapter item, string type, string name)
        {
            var location = item.LocationsData == null ? null : item.LocationsData.FirstOrDefault(l => l.LocationName == name);
            return location == null ? null : location.Measurements.Values.Select(m => m.TotalRuns).ToList();
        }
    }
}
