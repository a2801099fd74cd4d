// Stand-in for the server's SLA model of a designed load test: the SLA definitions, the one in creation, their thresholds and the tracking period.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.LoadTest.SLA;
using Newtonsoft.Json;

namespace IXVEVO.PC.BL.StandIn
{
    /// <summary>An SLA definition as Seed/loadtests.json writes it.</summary>
    public partial class SLASeed
    {
        public SLAType Type;
        public int Percentile = 90;
        public double Value;
        /// <summary>Transaction goals; for load criteria: section name to goal.</summary>
        public Dictionary<string, double> Transactions = new Dictionary<string, double>();
        public Dictionary<string, Dictionary<LoadCriteriaSection, double>> Rules = new Dictionary<string, Dictionary<LoadCriteriaSection, double>>();

        internal SLADefinition ToDefinition()
        {
            var definition = SLAHelper.GetSLAContext(Type);
            definition.MeasurementValue = Value;
            var percentile = definition as SLAPercentileDefinition;
            if (percentile != null)
            {
                percentile.SetPercentile(Percentile);
                foreach (var goal in Transactions)
                {
                    percentile.AddTransaction(goal.Key);
                    percentile.LoadRules[SLAPercentileDefinition.Key(goal.Key)].Value = goal.Value;
                }
            }
            var complex = definition as SLAComplexLoadDefinition;
            if (complex != null)
                foreach (var rule in Rules)
                {
                    complex.AddTransaction(rule.Key);
                    foreach (var goal in rule.Value)
                        complex.SetLoadCriteriaValue(rule.Key, goal.Key, goal.Value);
                }
            var simple = definition as SLASimpleLoadDefinition;
            if (simple != null)
                foreach (var goal in Rules.Values.SelectMany(r => r))
                    simple.GetThresholdPoint(goal.Key).Value = goal.Value;
            return definition;
        }
    }
}

namespace IXVEVO.PC.Web.LoadTest.SLA
{
    /// <summary>The kinds of SLA; Percentile and ComplexLoad name the kinds whose goals are per transaction.</summary>
    public enum SLAType
    {
        PercentilePerTransaction,
        ComplexLoadPercentileAvgResponse,
        ComplexLoadPercentileTransResponse,
        SimpleLoad,
        Max90PercentileResponse,
        AvgResponse,
        FailuresResponse,
        LoadThroughputResponse,
        Percentile = PercentilePerTransaction,
        ComplexLoad = ComplexLoadPercentileAvgResponse
    }

    public enum RulesGroup
    {
        /// <summary>A goal per transaction.</summary>
        Transaction,
        /// <summary>A goal per transaction and load range.</summary>
        LoadCriteria,
        /// <summary>A goal per load range.</summary>
        Load,
        Percentile,
        /// <summary>One goal for the whole run.</summary>
        Run
    }

    public enum MeasurementType
    {
        [Description("Transaction Response Time (Percentile)")] Percentile,
        [Description("Transaction Response Time (Average)")] AverageTransactionResponseTime,
        [Description("Errors per Second")] ErrorsPerSecond,
        [Description("Total Hits")] TotalHits,
        [Description("Average Hits per Second")] AverageHitsPerSecond,
        [Description("Total Throughput")] TotalThroughput,
        [Description("Average Throughput")] AverageThroughput
    }

    /// <summary>What the load ranges of an SLA measure.</summary>
    public enum LoadCriteria
    {
        User,
        Hits,
        Throughput
    }

    public enum LoadCriteriaSection
    {
        LessThan,
        Between1,
        Between2,
        Between3,
        GreaterThanEqual
    }

    public enum TrackingPeriodType
    {
        Internally,
        AtLeast
    }

    public partial class TrackingPeriod
    {
        public TrackingPeriodType Type { get; set; }
        public int Value { get; set; }
    }

    /// <summary>A load range [StartLoadValue, EndLoadValue) and, for a goal of the whole range, its Value.</summary>
    public partial class Threshold
    {
        public double StartLoadValue { get; set; }
        public double EndLoadValue { get; set; }
        public double Value { get; set; }
    }

    public partial class PercentileRule
    {
        public string Transaction { get; set; }
        public double Value { get; set; }
    }

    /// <summary>A transaction's goals by load range.</summary>
    public partial class LoadRule
    {
        public LoadRule()
        {
            Values = new Dictionary<LoadCriteriaSection, double>();
        }

        public string SubMeasurement { get; set; }
        public Dictionary<LoadCriteriaSection, double> Values { get; private set; }
    }

    public partial interface ITransaction
    {
        IEnumerable<string> GetTransactions { get; }
        bool ContainsTransaction(string name);
        void AddTransaction(string name);
        void RemoveTransaction(string name);
    }

    public partial class SLADefinition
    {
        public SLAType SLAType { get; set; }
        public string Name { get; set; }
        public MeasurementType MeasurementType { get; set; }
        public RulesGroup RulesGroup { get; set; }
        /// <summary>The goal of a whole-run SLA.</summary>
        public double MeasurementValue { get; set; }
    }

    /// <summary>The transaction response time percentile of each chosen transaction must stay under its goal.</summary>
    public partial class SLAPercentileDefinition : SLADefinition, ITransaction
    {
        private int _percentile = 90;

        public SLAPercentileDefinition()
        {
            LoadRules = new Dictionary<string, PercentileRule>();
        }

        /// <summary>The rules by "Percentile_&lt;transaction&gt;".</summary>
        public Dictionary<string, PercentileRule> LoadRules { get; private set; }

        internal static string Key(string transaction)
        {
            return string.Format("{0}_{1}", MeasurementType.Percentile, transaction);
        }

        public int GetPercentile()
        {
            return _percentile;
        }

        public void SetPercentile(int percentile)
        {
            _percentile = percentile;
        }

        public IEnumerable<string> GetTransactions
        {
            get { return LoadRules.Values.Select(r => r.Transaction).ToList(); }
        }

        public bool ContainsTransaction(string name)
        {
            return LoadRules.ContainsKey(Key(name));
        }

        public void AddTransaction(string name)
        {
            if (!ContainsTransaction(name))
                LoadRules[Key(name)] = new PercentileRule { Transaction = name };
        }

        public void RemoveTransaction(string name)
        {
            LoadRules.Remove(Key(name));
        }
    }

    /// <summary>Goals by load range: the less-than, up to three between and the greater-or-equal ranges that are defined.</summary>
    public abstract partial class SLALoadRangesDefinition : SLADefinition
    {
        protected SLALoadRangesDefinition()
        {
            Thresholds = new Dictionary<LoadCriteriaSection, Threshold>
            {
                { LoadCriteriaSection.LessThan, new Threshold { StartLoadValue = 0, EndLoadValue = 20 } },
                { LoadCriteriaSection.Between1, new Threshold { StartLoadValue = 20, EndLoadValue = 50 } },
                { LoadCriteriaSection.GreaterThanEqual, new Threshold { StartLoadValue = 50, EndLoadValue = double.MaxValue } }
            };
            Criteria = LoadCriteria.User;
        }

        internal Dictionary<LoadCriteriaSection, Threshold> Thresholds { get; private set; }
        internal LoadCriteria Criteria { get; set; }

        /// <summary>The range, or null when the section is not defined.</summary>
        public Threshold GetThreshold(LoadCriteriaSection section)
        {
            Threshold threshold;
            return Thresholds.TryGetValue(section, out threshold) ? threshold : null;
        }

        public string GetDefinedLoadCriteriaSectionsJSON()
        {
            return JsonConvert.SerializeObject(Thresholds.ToDictionary(t => t.Key.ToString(), t => new { start = t.Value.StartLoadValue, end = t.Value.EndLoadValue }));
        }
    }

    /// <summary>A goal for each chosen transaction in each load range.</summary>
    public partial class SLAComplexLoadDefinition : SLALoadRangesDefinition, ITransaction
    {
        public SLAComplexLoadDefinition()
        {
            LoadRules = new Dictionary<string, LoadRule>();
        }

        /// <summary>The rules by transaction.</summary>
        public Dictionary<string, LoadRule> LoadRules { get; private set; }

        public double GetLoadCriteriaValue(string transaction, LoadCriteriaSection section)
        {
            double value;
            LoadRule rule;
            return LoadRules.TryGetValue(transaction, out rule) && rule.Values.TryGetValue(section, out value) ? value : 0;
        }

        public void SetLoadCriteriaValue(string transaction, LoadCriteriaSection section, double value)
        {
            LoadRule rule;
            if (LoadRules.TryGetValue(transaction, out rule) && GetThreshold(section) != null)
                rule.Values[section] = value;
        }

        public IEnumerable<string> GetTransactions
        {
            get { return LoadRules.Keys.ToList(); }
        }

        public bool ContainsTransaction(string name)
        {
            return LoadRules.ContainsKey(name);
        }

        public void AddTransaction(string name)
        {
            if (!ContainsTransaction(name))
                LoadRules[name] = new LoadRule { SubMeasurement = Name };
        }

        public void RemoveTransaction(string name)
        {
            LoadRules.Remove(name);
        }
    }

    /// <summary>One goal for all transactions in each load range.</summary>
    public partial class SLASimpleLoadDefinition : SLALoadRangesDefinition
    {
        public LoadCriteria GetCriteriaMeasurement()
        {
            return Criteria;
        }

        public Threshold GetThresholdPoint(LoadCriteriaSection section)
        {
            return GetThreshold(section);
        }
    }

    /// <summary>The SLA of a designed load test.</summary>
    public partial class LoadTestSLA
    {
        public LoadTestSLA()
        {
            SLADefinitions = new List<SLADefinition>();
            TrackingPeriod = new TrackingPeriod { Type = TrackingPeriodType.Internally, Value = 5 };
        }

        public List<SLADefinition> SLADefinitions { get; private set; }

        /// <summary>The SLA that the wizard is defining.</summary>
        public SLADefinition NewSLADefinition { get; set; }

        public TrackingPeriod TrackingPeriod { get; private set; }

        /// <summary>True when a stored definition is of the type.</summary>
        public bool ContainsSLAType(SLAType type)
        {
            return SLADefinitions.Any(d => d.SLAType == type);
        }

        /// <summary>Stores the SLA in creation, in place of a stored one of its type.</summary>
        public void AddSLAInCreationToSLADefinitions()
        {
            if (NewSLADefinition == null)
                return;
            SLADefinitions.RemoveAll(d => d.SLAType == NewSLADefinition.SLAType);
            SLADefinitions.Add(NewSLADefinition);
            NewSLADefinition = null;
        }

        public SLADefinition GetSelectedSLADefinition(int index)
        {
            return index >= 0 && index < SLADefinitions.Count ? SLADefinitions[index] : null;
        }
    }

    public partial class SLAHelper
    {
        private readonly DesignLoadTest _loadTest;
        private List<string> _transactions = new List<string>();

        public SLAHelper(DesignLoadTest loadTest)
        {
            _loadTest = loadTest;
        }

        /// <summary>The transactions of the test's scripts (known after DownloadSLAScripts).</summary>
        public IEnumerable<string> AllTransactions
        {
            get { return _transactions; }
        }

        /// <summary>Reads the transactions of the scripts that the test's groups run.</summary>
        public void DownloadSLAScripts(string externalSessionId)
        {
            _transactions = _loadTest.GroupsData.Groups.Select(g => g.Script.ID).Distinct()
                .SelectMany(id => RtsData.Script(id).Transactions).Distinct().ToList();
        }

        public string GetSLADefinitionsXML(LoadTestSLA sla)
        {
            var definitions = sla.SLADefinitions.Select(d => new
            {
                Type = d.SLAType.ToString(),
                d.MeasurementType,
                d.MeasurementValue,
                Percentile = d is SLAPercentileDefinition ? ((SLAPercentileDefinition)d).GetPercentile() : (int?)null,
                Transaction = d is ITransaction ? ((ITransaction)d).GetTransactions.ToArray() : new string[0]
            });
            var root = new { SLA = new { TrackingPeriod = new { sla.TrackingPeriod.Type, sla.TrackingPeriod.Value }, Definition = definitions.ToArray() } };
            return JsonConvert.DeserializeXmlNode(JsonConvert.SerializeObject(root, new Newtonsoft.Json.Converters.StringEnumConverter())).OuterXml;
        }

        /// <summary>A new definition of the type, with its default goals.</summary>
        public static SLADefinition GetSLAContext(SLAType type)
        {
            SLADefinition definition;
            switch (type)
            {
                case SLAType.PercentilePerTransaction:
                    definition = new SLAPercentileDefinition { MeasurementType = MeasurementType.Percentile, RulesGroup = RulesGroup.Transaction };
                    break;
                case SLAType.ComplexLoadPercentileAvgResponse:
                    definition = new SLAComplexLoadDefinition { MeasurementType = MeasurementType.AverageTransactionResponseTime, RulesGroup = RulesGroup.LoadCriteria };
                    break;
                case SLAType.ComplexLoadPercentileTransResponse:
                    definition = new SLAComplexLoadDefinition { MeasurementType = MeasurementType.Percentile, RulesGroup = RulesGroup.LoadCriteria };
                    break;
                case SLAType.SimpleLoad:
                    definition = new SLASimpleLoadDefinition { MeasurementType = MeasurementType.ErrorsPerSecond, RulesGroup = RulesGroup.Load, Criteria = LoadCriteria.Hits };
                    break;
                case SLAType.Max90PercentileResponse:
                    definition = new SLADefinition { MeasurementType = MeasurementType.TotalHits, RulesGroup = RulesGroup.Run };
                    break;
                case SLAType.AvgResponse:
                    definition = new SLADefinition { MeasurementType = MeasurementType.AverageHitsPerSecond, RulesGroup = RulesGroup.Run };
                    break;
                case SLAType.FailuresResponse:
                    definition = new SLADefinition { MeasurementType = MeasurementType.TotalThroughput, RulesGroup = RulesGroup.Run };
                    break;
                default:
                    definition = new SLADefinition { MeasurementType = MeasurementType.AverageThroughput, RulesGroup = RulesGroup.Run };
                    break;
            }
            definition.SLAType = type;
            definition.Name = GetDescription(definition.MeasurementType);
            return definition;
        }

        /// <summary>The value's [Description], else its name.</summary>
        public static string GetDescription(Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var description = field == null ? null : field.GetCustomAttribute<DescriptionAttribute>();
            return description == null ? value.ToString() : description.Description;
        }
    }
}
