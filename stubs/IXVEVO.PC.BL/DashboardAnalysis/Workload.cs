// Stand-in for the server's production-analysis view model: the tips for a load test's workload that the traffic view of a report gives from the production data in it.
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.PAL.Model;

namespace IXVEVO.PC.PAL.PresentationModel.View
{
    public partial class TrafficView
    {
        /// <summary>A heading, then each production transaction with its share of the production hits, most hit first; none without production traffic.</summary>
        public IList<string> GetWorkloadTips()
        {
            var hits = new Dictionary<string, double>();
            foreach (var item in ReportData.Where(i => i.ContextType == DataType.Production && i.TrafficData != null))
                foreach (var name in item.TrafficData.GetNotFilteredMeasurementNames())
                {
                    double sum;
                    hits.TryGetValue(name, out sum);
                    hits[name] = sum + item.TrafficData.Hits(name).Sum();
                }
            var total = hits.Values.Sum();
            var tips = new List<string>();
            if (total <= 0)
                return tips;
            tips.Add(string.Format("Distribute the Vusers of the test's groups as production traffic ({0} transactions, {1:0} hits):", hits.Count, total));
            tips.AddRange(hits.OrderByDescending(h => h.Value).ThenBy(h => h.Key).Select(h => string.Format("{0}: {1:0.#}% of the hits", h.Key, 100 * h.Value / total)));
            return tips;
        }
    }
}
