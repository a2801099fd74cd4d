// Stand-in for the server's production-analysis report presenter: what the report's select-data window asks of it (the report's application, adding a run's results).
using System;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.PAL.Model;

namespace IXVEVO.PC.PAL.PresentationModel.PresenterImpl
{
    public partial class Presenter
    {
        /// <summary>The application the report is linked to (0: none).</summary>
        public int SelectedApplicationId
        {
            get { lock (StandInData.Sync) return Record == null ? 0 : Record.ApplicationId; }
        }

        /// <summary>Adds the run's results to the report as a testing item (once).</summary>
        public void PublishRun(int runId)
        {
            lock (StandInData.Sync)
            {
                var record = Record;
                if (record.Items.Any(i => i.Type == DataType.Testing && i.ContextId == runId))
                    return;
                var item = new PalReportItemRecord { Id = StandInData.NewId(), Type = DataType.Testing, ContextId = runId };
                Publish(item);
                record.Items.Add(item);
                if (record.Items.Count == 1)
                    record.Properties.BaselineId = item.Id;
                record.LastModified = DateTime.Now;
            }
            Load();
        }
    }
}
