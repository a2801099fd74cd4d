// Stand-in for the trending engine's measurements: the measurement types (groups) the engine knows, and what a view shows of each measurement.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using IXVEVO.PC.Trending.Business;

namespace IXVEVO.PC.Trending.Business
{
    /// <summary>How a view shows a measurement type's aggregated measurement ("Aggregated_&lt;type&gt;") beside the others.</summary>
    public enum AggregationDisplayMode
    {
        ShowOnlyAggregation,
        ShowAggregationAndRawData,
        ShowOnlyRawData,
        Hide,
        Both = ShowOnlyAggregation,
        AggregatedOnly = ShowAggregationAndRawData,
        Show = ShowAggregationAndRawData,
        SeperateOnly = ShowOnlyRawData,
        None = ShowOnlyRawData
    }
}

namespace IXVEVO.PC.Trending.Business.MeasurementManagement
{
    /// <summary>The kind of measurement a mapping stands for.</summary>
    public enum MeasurementType
    {
        Transaction,
        Monitor,
        Other
    }

    /// <summary>A measurement of a run: its type (group), machine and name.</summary>
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(MeasurementKeyConverter))]
    public partial class MeasurementKey
    {
        public MeasurementKey()
        {
        }

        public MeasurementKey(string measurementType, string measurementName, string machineName)
        {
            MeasurementType = measurementType;
            MeasurementName = measurementName;
            MachineName = machineName ?? "";
        }

        public string MeasurementType { get; set; }
        public string MeasurementName { get; set; }
        public string MachineName { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as MeasurementKey;
            return other != null && other.MeasurementType == MeasurementType && other.MeasurementName == MeasurementName && other.MachineName == MachineName;
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        /// <summary>The key as the measurements dialog lists and reads it: "[type=..;name=..;machine=..]".</summary>
        public override string ToString()
        {
            return string.Format("[type={0};name={1};machine={2}]", MeasurementType, MeasurementName, MachineName);
        }

        /// <summary>The key of its text (what ToString gives).</summary>
        public static MeasurementKey Parse(string text)
        {
            var parts = text.Trim('[', ']').Split(';').Select(p => p.Substring(p.IndexOf('=') + 1)).ToArray();
            return new MeasurementKey(parts[0], parts.Length > 1 ? parts[1] : "", parts.Length > 2 ? parts[2] : "");
        }
    }

    /// <summary>A key as its text and back (the seed's keys of a view's measurements).</summary>
    public class MeasurementKeyConverter : System.ComponentModel.TypeConverter
    {
        public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            var text = value as string;
            return text != null ? MeasurementKey.Parse(text) : base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>How a view draws one value (average, maximum...) of a measurement.</summary>
    [Serializable]
    public partial class MeasurementValueDefinition
    {
        public MeasurementValueDefinition()
        {
            IsVisible = true;
            Scale = 1;
            AutoScale = true;
            RGBColor = Color.Blue;
        }

        public MeasurementValueDefinition(MsrValueType msrValueType) : this()
        {
            MsrValueType = msrValueType;
        }

        public MsrValueType MsrValueType { get; set; }
        public bool IsVisible { get; set; }
        public bool IsBold { get; set; }
        public Color RGBColor { get; set; }
        public double Scale { get; set; }
        public bool AutoScale { get; set; }
    }

    /// <summary>A measurement a view shows, with how it draws each of its values.</summary>
    [Serializable]
    public partial class MeasurementDefinition
    {
        public MeasurementDefinition()
        {
            Key = new MeasurementKey();
            MsrValuesDefinitions = new Dictionary<MsrValueType, MeasurementValueDefinition>();
        }

        public MeasurementDefinition(MeasurementKey key) : this()
        {
            Key = key;
        }

        public MeasurementDefinition(string measurementType, string measurementName) : this(new MeasurementKey(measurementType, measurementName, ""))
        {
        }

        public MeasurementKey Key { get; set; }

        /// <summary>The key as text (how the pages list measurements).</summary>
        public string MeasurementKey
        {
            get { return Key.ToString(); }
        }

        public string MeasurementType
        {
            get { return Key.MeasurementType; }
        }

        public string MeasurementName
        {
            get { return Key.MeasurementName; }
        }

        public string MachineName
        {
            get { return Key.MachineName; }
        }

        public Dictionary<MsrValueType, MeasurementValueDefinition> MsrValuesDefinitions { get; set; }
    }

    /// <summary>
    /// A measurement type that a view shows: the values it shows, its measurements (all of the runs' or the chosen ones,
    /// or those whose names match its wildcard rules) and how its aggregated measurement shows.
    /// </summary>
    [Serializable]
    [Newtonsoft.Json.JsonObject]
    public partial class GroupDefinition : IEnumerable<MeasurementDefinition>
    {
        public GroupDefinition()
        {
            MsrValueTypes = new List<MsrValueType>();
            Measurements = new Dictionary<MeasurementKey, MeasurementDefinition>();
            SelectAll = true;
            GroupRules = new List<Regex>();
        }

        public string GroupType { get; set; }
        public List<MsrValueType> MsrValueTypes { get; set; }
        public AggregationDisplayMode AggregationMode { get; set; }
        public Dictionary<MeasurementKey, MeasurementDefinition> Measurements { get; set; }
        public bool SelectAll { get; set; }

        /// <summary>True when the view picks the type's measurements by its rules.</summary>
        public bool UsesRules { get; set; }

        /// <summary>The rules that pick the measurements by name (kept as their patterns when the tab is copied: Mono can't serialize a Regex).</summary>
        public List<Regex> GroupRules
        {
            get { return _groupRules; }
            set { _groupRules = value; }
        }

        [NonSerialized]
        private List<Regex> _groupRules;
        private List<string> _groupRulePatterns;

        [System.Runtime.Serialization.OnSerializing]
        private void KeepRulePatterns(System.Runtime.Serialization.StreamingContext context)
        {
            _groupRulePatterns = (_groupRules ?? new List<Regex>()).Select(r => r.ToString()).ToList();
        }

        [System.Runtime.Serialization.OnDeserialized]
        private void ReadRulePatterns(System.Runtime.Serialization.StreamingContext context)
        {
            if (_groupRulePatterns != null)
                _groupRules = _groupRulePatterns.Select(p => new Regex(p, RegexOptions.None, TimeSpan.FromSeconds(1))).ToList();
        }

        /// <summary>True when a rule matches the name (without rules, none).</summary>
        public bool IsMsrNameSupportedByRules(string name)
        {
            return UsesRules && GroupRules.Any(r => r.IsMatch(name ?? ""));
        }

        public IEnumerator<MeasurementDefinition> GetEnumerator()
        {
            return Measurements.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public bool Contains(MeasurementKey key)
        {
            return Measurements.ContainsKey(key);
        }

        public MeasurementDefinition this[MeasurementKey key]
        {
            get { return Measurements[key]; }
            set { Measurements[key] = value; }
        }

        /// <summary>True when the view shows the measurement: all of the type's (by the rules when it has them), or those chosen.</summary>
        public bool Shows(MeasurementKey key)
        {
            if (key.MeasurementType != GroupType)
                return false;
            if (UsesRules)
                return IsMsrNameSupportedByRules(key.MeasurementName);
            return SelectAll || Measurements.ContainsKey(key);
        }
    }

    /// <summary>A measurement type the engine knows.</summary>
    [Serializable]
    public partial class GroupSettings
    {
        public int ID { get; set; }
        public string InternalName { get; set; }
        public string ShortName { get; set; }
        public string FullName { get; set; }
        public string CategoryName { get; set; }
        public bool AllowAggregation { get; set; }
        public bool AutoScale { get; set; }
        public List<MsrValueType> SupportedMsrValueTypes { get; set; }
    }

    public static partial class MeasurementsManager
    {
        private static readonly MsrValueType[] Statistics = { MsrValueType.Min, MsrValueType.Average, MsrValueType.Max, MsrValueType.Med, MsrValueType.Std, MsrValueType.P90, MsrValueType.P95 };

        /// <summary>The measurement types of a run's results, in category order.</summary>
        internal static readonly GroupSettings[] Groups =
        {
            new GroupSettings { ID = 1, InternalName = "TRT", ShortName = "TRT", FullName = "Transaction Response Time", CategoryName = "Transactions", AllowAggregation = true, SupportedMsrValueTypes = Statistics.Concat(new[] { MsrValueType.Pass, MsrValueType.Fail }).ToList() },
            new GroupSettings { ID = 2, InternalName = "VU", ShortName = "Vusers", FullName = "Running Vusers", CategoryName = "Other", AutoScale = true, SupportedMsrValueTypes = new List<MsrValueType> { MsrValueType.Average, MsrValueType.Max } },
            new GroupSettings { ID = 3, InternalName = "ERR", ShortName = "Errors", FullName = "Errors", CategoryName = "Other", AutoScale = true, SupportedMsrValueTypes = new List<MsrValueType> { MsrValueType.Total, MsrValueType.Average, MsrValueType.Max } },
            new GroupSettings { ID = 4, InternalName = "HITS", ShortName = "Hits", FullName = "Hits per Second", CategoryName = "Other", AutoScale = true, SupportedMsrValueTypes = new List<MsrValueType> { MsrValueType.Average, MsrValueType.Max, MsrValueType.Total } },
            new GroupSettings { ID = 5, InternalName = "THR", ShortName = "Throughput", FullName = "Throughput (bytes per second)", CategoryName = "Other", AutoScale = true, SupportedMsrValueTypes = new List<MsrValueType> { MsrValueType.Average, MsrValueType.Max, MsrValueType.Total } },
            new GroupSettings { ID = 6, InternalName = "USR", ShortName = "Custom", FullName = "Custom measurements (mappings)", CategoryName = "Custom", SupportedMsrValueTypes = Statistics.ToList() }
        };

        /// <summary>The measurement types by internal name.</summary>
        public static IDictionary<string, GroupSettings> GetAllGroupsForAllCategoriesDictionary()
        {
            return Groups.ToDictionary(g => g.InternalName);
        }
    }
}
