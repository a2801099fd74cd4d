// Stand-in for the trending engine's measurement mappings: a report's named measurements, each made of measurements of its runs.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Trending.Business;
using IXVEVO.PC.Trending.Business.MeasurementManagement;

namespace IXVEVO.PC.Trending.Business.MeasurementManagement
{
    /// <summary>A report's own measurement ("USR"): the measurement of each trended run (by trend run id) it stands for.</summary>
    [Serializable]
    [Newtonsoft.Json.JsonObject]
    public partial class MeasurementMapping : IEnumerable<KeyValuePair<int, MeasurementKey>>
    {
        public MeasurementMapping()
        {
            Items = new Dictionary<int, MeasurementKey>();
        }

        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public MeasurementType Type { get; set; }
        public Dictionary<int, MeasurementKey> Items { get; set; }

        public MeasurementKey this[int trendRunId]
        {
            get { return Items[trendRunId]; }
            set { Items[trendRunId] = value; }
        }

        public void Clear()
        {
            Items.Clear();
        }

        public IEnumerator<KeyValuePair<int, MeasurementKey>> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

namespace IXVEVO.PC.Trending.Business.ReportManagement
{
    public partial class Report
    {
        private List<MeasurementMapping> _mappings = new List<MeasurementMapping>();

        public List<MeasurementMapping> Mappings
        {
            get { return _mappings; }
            set { _mappings = value ?? new List<MeasurementMapping>(); }
        }

        public MeasurementMapping GetMapping(int mappingId)
        {
            return Mappings.FirstOrDefault(m => m.ID == mappingId);
        }
    }

    public static partial class ReportsManager
    {
        /// <summary>True when the report has a mapping of the name (case ignored, spaces trimmed).</summary>
        public static bool IsReportMappingNameExist(string name, int reportId)
        {
            var trimmed = (name ?? "").Trim();
            lock (StandInData.Sync)
            {
                var report = Find(reportId);
                return report != null && report.Mappings.Any(m => string.Equals(m.Name, trimmed, StringComparison.OrdinalIgnoreCase));
            }
        }

        public static string GetReportMappingName(int mappingId, int reportId)
        {
            lock (StandInData.Sync)
            {
                var report = Find(reportId);
                var mapping = report == null ? null : report.GetMapping(mappingId);
                return mapping == null ? null : mapping.Name;
            }
        }

        /// <summary>A copy of the report's mapping under the new name; its id (-1 when there is no such mapping).</summary>
        public static int CloneReportMapping(int mappingId, int reportId, string name)
        {
            lock (StandInData.Sync)
            {
                var report = Find(reportId);
                var mapping = report == null ? null : report.GetMapping(mappingId);
                if (mapping == null)
                    return -1;
                var copy = new MeasurementMapping { ID = StandInData.NewId(), Name = name, Description = mapping.Description, Type = mapping.Type, Items = new Dictionary<int, MeasurementKey>(mapping.Items) };
                report.Mappings.Add(copy);
                ApplyMappings(report);
                return copy.ID;
            }
        }

        /// <summary>Reads the report's mappings again.</summary>
        public static void LoadReportMappings(Report report)
        {
            lock (StandInData.Sync)
            {
                var stored = Find(report.ID);
                if (stored != null)
                    report.Mappings = stored.Copy().Mappings;
            }
        }

        /// <summary>A new mapping of the report; its id.</summary>
        public static int AddReportMapping(Report report, string name, string description, MeasurementType type)
        {
            lock (StandInData.Sync)
            {
                var stored = Find(report.ID);
                if (stored == null)
                    throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Trend report {0} was not found.", report.ID));
                var mapping = new MeasurementMapping { ID = StandInData.NewId(), Name = (name ?? "").Trim(), Description = description, Type = type };
                stored.Mappings.Add(mapping);
                report.Mappings = stored.Copy().Mappings;
                return mapping.ID;
            }
        }

        /// <summary>Keeps the mapping's name, description, kind and measurements; the runs' custom measurements follow.</summary>
        public static void UpdateReportMapping(Report report, MeasurementMapping mapping)
        {
            lock (StandInData.Sync)
            {
                var stored = Find(report.ID);
                if (stored == null)
                    return;
                var index = stored.Mappings.FindIndex(m => m.ID == mapping.ID);
                if (index < 0)
                    return;
                stored.Mappings[index] = new MeasurementMapping { ID = mapping.ID, Name = mapping.Name, Description = mapping.Description, Type = mapping.Type, Items = new Dictionary<int, MeasurementKey>(mapping.Items) };
                ApplyMappings(stored);
                var copy = stored.Copy();
                report.Mappings = copy.Mappings;
                report.RunsData = copy.RunsData;
            }
        }

        public static void DeleteReportMapping(Report report, int mappingId)
        {
            lock (StandInData.Sync)
            {
                var stored = Find(report.ID);
                if (stored == null)
                    return;
                stored.Mappings.RemoveAll(m => m.ID == mappingId);
                ApplyMappings(stored);
                var copy = stored.Copy();
                report.Mappings = copy.Mappings;
                report.RunsData = copy.RunsData;
            }
        }

        /// <summary>Each trended run gets a custom measurement ("USR", the mapping's name) with the values of the measurement the mapping takes from it.</summary>
        internal static void ApplyMappings(Report report)
        {
            foreach (var run in report.RunsData)
            {
                run.Measurements.RemoveAll(m => m.Type == "USR");
                foreach (var mapping in report.Mappings)
                {
                    MeasurementKey key;
                    var data = mapping.Items.TryGetValue(run.TrendRunID, out key) ? run.Measurements.FirstOrDefault(m => m.Key.Equals(key)) : null;
                    if (data != null)
                        run.Measurements.Add(new RunDataManagement.MeasurementData { Key = new MeasurementKey("USR", mapping.Name, ""), Values = new Dictionary<MsrValueType, double>(data.Values) });
                }
            }
        }
    }
}
