// Stand-in for the server presentation layer's production-analysis flow: its steps as the dashboard's flow view shows them, read from Seed/palflow.json.
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;

namespace IXVEVO.PC.Web.Presentation.Layout
{
    /// <summary>A step of the production-analysis flow.</summary>
    public partial class FlowStep
    {
        public int ID { get; set; }
        public string Name { get; set; }
        /// <summary>The picture's file name under PCWeb/Images/PALFlow/.</summary>
        public string Icon { get; set; }
        public string Description { get; set; }
    }

    public partial class PCWebItemHelper
    {
        /// <summary>The steps by id, in order.</summary>
        public SortedDictionary<int, FlowStep> PALFlowSteps
        {
            get { return new SortedDictionary<int, FlowStep>(PalFlowSeed.Data.Steps.ToDictionary(s => s.ID)); }
        }
    }

    public class PalFlowSeed
    {
        public List<FlowStep> Steps = new List<FlowStep>();

        public static PalFlowSeed Data
        {
            get { return StandInData.Get<PalFlowSeed>("palflow"); }
        }
    }
}
