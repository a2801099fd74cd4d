// Stand-in for the server's runs and data processors as the SLA pages use them: a run's stored measurements (Seed/runs.json) and the data-processing task that recalculates its SLA from the test's SLA definitions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using IXVEVO.PC.BL.Runs;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Common.Serialization;
using IXVEVO.PC.LT.Model;
using IXVEVO.PC.LT.Model.DataProcessor;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.LoadTest.SLA;
using Newtonsoft.Json;

namespace IXVEVO.PC.BL.StandIn
{
    /// <summary>What a run measured, one value a minute from its start.</summary>
    public partial class RunSamples
    {
        public List<double> Vusers = new List<double>();
        /// <summary>Response times in seconds by transaction.</summary>
        public Dictionary<string, List<double>> Transactions = new Dictionary<string, List<double>>();
        public List<double> Errors = new List<double>();
        public List<double> Hits = new List<double>();
        /// <summary>Bytes received.</summary>
        public List<double> Throughput = new List<double>();
    }

    public partial class RunRecord
    {
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
        /// <summary>The run's SLA results (an SLAData written by ObjectFormatter).</summary>
        public string SLAData { get; set; }
        public string ResultsStatistics { get; set; }
        public RunSamples Samples { get; set; }
    }

    public partial class DPTaskRecord
    {
        public OperationStep SubStatus { get; set; }
        public string PublishState { get; set; }
        public int TotalProgress { get; set; }
        public int StepProgress { get; set; }
        /// <summary>The recalculated range in minutes from the run's start (-1: the whole run).</summary>
        public int TrendStartTime { get; set; }
        public int TrendEndTime { get; set; }

        internal DPTaskProperties ToProperties()
        {
            Operation operation;
            return new DPTaskProperties
            {
                TaskID = Id,
                InsertTime = InsertTime,
                DpOperation = Enum.TryParse(OperationType, out operation) ? operation : Operation.Other,
                ProgerssStatus = Status,
                ProgressSubStatus = SubStatus,
                SlaPublishState = PublishState,
                SlaTotalProgress = TotalProgress,
                SlaStepProgress = StepProgress,
                TrendStartTime = TrendStartTime,
                TrendEndTime = TrendEndTime
            };
        }
    }

    /// <summary>Works out a run's SLA results from its samples within a range of minutes.</summary>
    internal static class SLACalculator
    {
        public static SLAData Calculate(RunRecord run, LoadTestSLA sla, int from, int to)
        {
            var samples = run.Samples ?? new RunSamples();
            if (from < 0)
            {
                from = 0;
                to = samples.Vusers.Count;
            }
            var minutes = Enumerable.Range(from, Math.Max(0, to - from)).Where(m => m < samples.Vusers.Count).ToList();
            var data = new SLAData();
            foreach (var definition in sla.SLADefinitions)
            {
                var percentile = definition as SLAPercentileDefinition;
                var complex = definition as SLAComplexLoadDefinition;
                var simple = definition as SLASimpleLoadDefinition;
                if (percentile != null)
                {
                    foreach (var rule in percentile.LoadRules.Values)
                        data.AddData(Item("PercentileTRT", rule.Transaction, "", 0, 0, rule.Value,
                            Percentile(Values(samples.Transactions, rule.Transaction, minutes), percentile.GetPercentile()), false));
                }
                else if (complex != null)
                {
                    foreach (var rule in complex.LoadRules)
                        foreach (var range in complex.Thresholds)
                        {
                            var inRange = minutes.Where(m => samples.Vusers[m] >= range.Value.StartLoadValue && samples.Vusers[m] < range.Value.EndLoadValue).ToList();
                            var values = Values(samples.Transactions, rule.Key, inRange);
                            var actual = complex.SLAType == SLAType.ComplexLoadPercentileTransResponse ? Percentile(values, 90) : Average(values);
                            data.AddData(Item(complex.SLAType == SLAType.ComplexLoadPercentileTransResponse ? "PercentileTRT" : "AverageTRT", rule.Key, "Vusers",
                                range.Value.StartLoadValue, range.Value.EndLoadValue, complex.GetLoadCriteriaValue(rule.Key, range.Key), actual, false));
                        }
                }
                else if (simple != null)
                {
                    foreach (var range in simple.Thresholds.Values)
                    {
                        var inRange = minutes.Where(m => PerSecond(samples.Hits, m) >= range.StartLoadValue && PerSecond(samples.Hits, m) < range.EndLoadValue).ToList();
                        data.AddData(Item("ErrorsPerSecond", definition.Name, "Hits per Second", range.StartLoadValue, range.EndLoadValue, range.Value,
                            Average(inRange.Select(m => PerSecond(samples.Errors, m)).ToList()), false));
                    }
                }
                else
                {
                    var series = definition.MeasurementType == MeasurementType.TotalHits || definition.MeasurementType == MeasurementType.AverageHitsPerSecond ? samples.Hits : samples.Throughput;
                    var total = minutes.Where(m => m < series.Count).Sum(m => series[m]);
                    var perSecond = definition.MeasurementType == MeasurementType.AverageHitsPerSecond || definition.MeasurementType == MeasurementType.AverageThroughput;
                    double? actual = minutes.Count == 0 ? (double?)null : perSecond ? total / (minutes.Count * 60.0) : total;
                    data.AddData(Item(definition.MeasurementType.ToString(), definition.Name, "", 0, 0, definition.MeasurementValue, actual, true));
                }
            }
            return data;
        }

        private static SLADataItem Item(string measurement, string name, string criteria, double start, double end, double goal, double? actual, bool higherIsBetter)
        {
            var status = actual == null ? SLARuleStatus.NoData
                : (higherIsBetter ? actual.Value >= goal : actual.Value <= goal) ? SLARuleStatus.Passed : SLARuleStatus.Failed;
            return new SLADataItem(measurement, name, criteria, start, end == double.MaxValue ? 0 : end, status, goal, actual ?? 0);
        }

        private static List<double> Values(Dictionary<string, List<double>> series, string name, IEnumerable<int> minutes)
        {
            List<double> values;
            return series.TryGetValue(name, out values) ? minutes.Where(m => m < values.Count).Select(m => values[m]).ToList() : new List<double>();
        }

        private static double PerSecond(List<double> series, int minute)
        {
            return minute < series.Count ? series[minute] / 60.0 : 0;
        }

        private static double? Average(List<double> values)
        {
            return values.Count == 0 ? (double?)null : values.Average();
        }

        /// <summary>Nearest-rank percentile.</summary>
        private static double? Percentile(List<double> values, int percentile)
        {
            if (values.Count == 0)
                return null;
            var sorted = values.OrderBy(v => v).ToList();
            var rank = (int)Math.Ceiling(percentile / 100.0 * sorted.Count);
            return sorted[Math.Min(sorted.Count, Math.Max(1, rank)) - 1];
        }
    }
}

namespace IXVEVO.PC.BL.Runs
{
    public partial interface IRun
    {
        int ID { get; }
        string Name { get; }
        int LoadTestID { get; }
        DateTime? StartTime { get; }
        DateTime? EndTime { get; }
        /// <summary>Minutes.</summary>
        int? Duration { get; }
        string SLAData { get; }
        string ResultsStatistics { get; }
        int? TestSetId { get; }
        int? TestInstanceId { get; }
    }

    public partial interface IRunBL
    {
        /// <summary>The run, or null when there is none with that id.</summary>
        IRun Get(int runId);
    }

    public partial class Run : IRun
    {
        private readonly RunRecord _run;

        internal Run(RunRecord run)
        {
            _run = run;
        }

        internal static IRun From(RunRecord run)
        {
            return new Run(run);
        }

        public int? TestSetId { get { return _run.TestSetId; } }
        public int? TestInstanceId { get { return _run.TestInstanceId; } }

        public int ID { get { return _run.Id; } }
        public string Name { get { return _run.Name; } }
        public int LoadTestID { get { return _run.TestId; } }
        public DateTime? StartTime { get { return _run.StartTime; } }
        public DateTime? EndTime { get { return _run.EndTime; } }
        public string SLAData { get { lock (StandInData.Sync) return _run.SLAData; } }
        public string ResultsStatistics { get { return _run.ResultsStatistics; } }

        public int? Duration
        {
            get { return StartTime == null || EndTime == null ? (int?)null : (int)(EndTime.Value - StartTime.Value).TotalMinutes; }
        }
    }

    public partial class RunBL : IRunBL
    {
        public IRun Get(int runId)
        {
            var run = RunData.Find(runId);
            return run == null ? null : new Run(run);
        }
    }
}

namespace IXVEVO.PC.LT.Model.DataProcessor
{
    public enum Operation
    {
        SLA,
        CostPerTransaction,
        Analyze,
        Collate,
        Other
    }

    /// <summary>The steps of an SLA recalculation.</summary>
    public enum OperationStep
    {
        NEW,
        LOAD_DATA,
        CALCULATE,
        PUBLISH,
        DONE
    }

    public partial class DPTaskProperties
    {
        public int TaskID { get; set; }
        public DateTime InsertTime { get; set; }
        public Operation DpOperation { get; set; }
        public OperationStatus ProgerssStatus { get; set; }
        public OperationStep ProgressSubStatus { get; set; }
        public string SlaPublishState { get; set; }
        public int SlaTotalProgress { get; set; }
        public int SlaStepProgress { get; set; }
        public int TrendStartTime { get; set; }
        public int TrendEndTime { get; set; }
    }

    public enum SLARuleStatus
    {
        Passed,
        Failed,
        NoData
    }

    public partial class SLADataItem
    {
        [JsonConstructor]
        public SLADataItem(string measurementType, string measurementName, string loadCriteria, double loadStartValue, double loadEndValue, SLARuleStatus slaStatus, double goalValue, double actualValue)
        {
            MeasurementType = measurementType;
            MeasurementName = measurementName;
            LoadCriteria = loadCriteria;
            LoadStartValue = loadStartValue;
            LoadEndValue = loadEndValue;
            SlaStatus = slaStatus;
            GoalValue = goalValue;
            ActualValue = actualValue;
        }

        public string MeasurementType { get; private set; }
        public string MeasurementName { get; private set; }
        public string LoadCriteria { get; private set; }
        public double LoadStartValue { get; private set; }
        public double LoadEndValue { get; private set; }
        public SLARuleStatus SlaStatus { get; private set; }
        public double GoalValue { get; private set; }
        public double ActualValue { get; private set; }

        [JsonIgnore]
        public double Difference
        {
            get { return ActualValue - GoalValue; }
        }
    }

    public partial class SLAData
    {
        public SLAData()
        {
            Data = new List<SLADataItem>();
        }

        public List<SLADataItem> Data { get; private set; }

        public void AddData(SLADataItem item)
        {
            Data.Add(item);
        }
    }

    /// <summary>A run's result statistics (the stand-in's runs carry none).</summary>
    public partial class ResultStatistics
    {
    }
}

namespace IXVEVO.PC.Common.Serialization
{
    /// <summary>Writes an object as text that names its type, and reads it back.</summary>
    public static partial class ObjectFormatter
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Objects };

        public static string SerializeObject(object value)
        {
            return JsonConvert.SerializeObject(value, Settings);
        }

        public static object DeserializeObject(string text)
        {
            return JsonConvert.DeserializeObject(text, Settings);
        }
    }
}

namespace IXVEVO.PC.DP.BL
{
    public partial interface IDataProcessorData
    {
        /// <summary>The run's tasks, oldest first.</summary>
        IList<DPTaskProperties> GetTasks(int runId);
        /// <summary>The task, or null.</summary>
        DPTaskProperties GetTask(int taskId);
    }

    public partial class DataProcessorData
    {
        public IList<DPTaskProperties> GetTasks(int runId)
        {
            lock (StandInData.Sync)
                return DPQueueData.Data.Tasks.Where(t => t.RunId == runId).OrderBy(t => t.InsertTime).Select(t => t.ToProperties()).ToList();
        }

        public DPTaskProperties GetTask(int taskId)
        {
            lock (StandInData.Sync)
                return DPQueueData.Data.Tasks.Where(t => t.Id == taskId).Select(t => t.ToProperties()).FirstOrDefault();
        }
    }
}

namespace IXVEVO.PC.DataProcessor
{
    public partial class DataProcessorManager
    {
        /// <summary>
        /// Queues the recalculation of the run's SLA over minutes start..end from its start (-1, -1: the whole
        /// run) and has the stand-in's data processor work it off; returns the task id.
        /// </summary>
        public int HandlePublishSLATask(int runId, int start, int end)
        {
            var task = DPQueueData.Queue(Operation.SLA.ToString(), runId);
            lock (StandInData.Sync)
            {
                task.TrendStartTime = start;
                task.TrendEndTime = end;
                task.PublishState = "waiting";
            }
            Task.Run(() => Process(task));
            return task.Id;
        }

        private static void Step(DPTaskRecord task, OperationStep step, string state, int progress)
        {
            Thread.Sleep(300);
            lock (StandInData.Sync)
            {
                task.Status = OperationStatus.InProgress;
                task.SubStatus = step;
                task.PublishState = state;
                task.TotalProgress = progress;
                task.StepProgress = 0;
            }
        }

        private static void Process(DPTaskRecord task)
        {
            try
            {
                Step(task, OperationStep.LOAD_DATA, "loading", 25);
                var run = RunData.Find(task.RunId);
                var design = run == null ? null : DesignLoadTestManager.GetDesignLoadTest(run.TestId);
                if (design == null)
                    throw new InvalidOperationException("The run or its test is missing.");
                Step(task, OperationStep.CALCULATE, "calculating", 50);
                string data;
                lock (StandInData.Sync)
                    data = ObjectFormatter.SerializeObject(SLACalculator.Calculate(run, design.SLA, task.TrendStartTime, task.TrendEndTime));
                Step(task, OperationStep.PUBLISH, "publishing", 75);
                lock (StandInData.Sync)
                {
                    run.SLAData = data;
                    task.Status = OperationStatus.Completed;
                    task.SubStatus = OperationStep.DONE;
                    task.TotalProgress = 100;
                    task.StepProgress = 100;
                }
            }
            catch (Exception)
            {
                lock (StandInData.Sync)
                    task.Status = OperationStatus.Failed;
            }
        }
    }
}
