// Stand-in for the trending engine's measurement mappings: a report's named measurements, each made of measurements of its runs.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Trending.Business.MeasurementManagement;

namespace IXVEVO.PC.Trending.Business.MeasurementManagement
{
    /// <summary>A report's own measurement: the runs' measurements it stands for (one a run at most).</summary>
    public partial class MeasurementMapping
    {
        public MeasurementMapping()
        {
            Items = new Dictionary<int, string>();
        }

        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>The measurement each trended run gives the mapping ("type|machine|name"), by trend run id.</summary>
        public Dictionary<int, string> Items { get; set; }

        public void Clear()
        {
            Items.Clear();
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
                var copy = new MeasurementMapping { ID = StandInData.NewId(), Name = name, Description = mapping.Description, Items = new Dictionary<int, string>(mapping.Items) };
                CopyMappingType(mapping, copy);
                report.Mappings.Add(copy);
                return copy.ID;
            }
        }

        static partial void CopyMappingType(MeasurementMapping from, MeasurementMapping to);
    }
}
