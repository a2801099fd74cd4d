// Stand-in for the server's script store as the run-time settings services use it: a script zip taken back as the script's new content (Seed/scripts.json store), and the analysis-data flows whose scripts have run-time settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using Ionic.Zip;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.Common.Configuration;
using IXVEVO.PC.Web.Presentation.Api;

namespace IXVEVO.PC.BL.StandIn
{
    /// <summary>A flow of an analysis data set: the script it runs and the run-time settings it keeps.</summary>
    public partial class PalFlowRecord
    {
        public int DataSetId;
        public int FlowId;
        public int ScriptId;
        public string RTS;
        public string RunLogic;
    }

    public partial class RtsSeed
    {
        public List<PalFlowRecord> PalFlows = new List<PalFlowRecord>();
    }

    public static partial class ScriptFiles
    {
        /// <summary>Takes the zip as the script's new content: its bytes and its files.</summary>
        public static void ReadZip(int scriptId, string zipPath)
        {
            var files = new Dictionary<string, string>();
            using (var zip = ZipFile.Read(zipPath))
                foreach (var entry in zip.Where(e => !e.IsDirectory))
                    using (var stream = new MemoryStream())
                    {
                        entry.Extract(stream);
                        stream.Position = 0;
                        using (var reader = new StreamReader(stream, Encoding.UTF8, true))
                            files[entry.FileName] = reader.ReadToEnd();
                    }
            lock (StandInData.Sync)
            {
                var script = ScriptData.Find(scriptId);
                if (script == null)
                    ScriptData.Data.Scripts.Add(script = new ScriptRecord { Id = scriptId });
                script.Files = files;
                script.Zip = File.ReadAllBytes(zipPath);
                script.LastModified = DateTime.Now;
            }
        }
    }
}

namespace IXVEVO.PC.ScriptUploader
{
    public partial class RestScriptUploaderHelper
    {
        /// <summary>Uploads the zip as the script's new content.</summary>
        public void UploadZippedScriptForScriptParameters(int scriptId, string zipPath)
        {
            ScriptFiles.ReadZip(scriptId, zipPath);
        }
    }
}

namespace IXVEVO.PC.PAL.Model.Data
{
    public partial class FlowRTS
    {
        public string RTS { get; set; }
        public string RunLogic { get; set; }
    }
}

namespace IXVEVO.PC.Web.Presentation.Api
{
    public partial interface IPresenter
    {
        IPALScenarioPresenter GetPalScenarioPresenter();
    }

    public partial interface IPALScenarioPresenter
    {
        /// <summary>The flow's own run-time settings, or null while it has none.</summary>
        PAL.Model.Data.FlowRTS GetRunTimeSettings(int dataSetId, int flowId);
        int GetScriptId(int dataSetId, int flowId);
        void SetRTS(int dataSetId, int flowId, string rts, string runLogic);
    }

}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class Presenter
    {
        public IPALScenarioPresenter GetPalScenarioPresenter()
        {
            return new PALScenarioPresenter();
        }
    }

    internal partial class PALScenarioPresenter : IPALScenarioPresenter
    {
        private static PalFlowRecord Flow(int dataSetId, int flowId)
        {
            var flow = RtsData.Data.PalFlows.FirstOrDefault(f => f.DataSetId == dataSetId && f.FlowId == flowId);
            if (flow == null)
                throw new KeyNotFoundException(string.Format("Data set {0} has no flow {1}.", dataSetId, flowId));
            return flow;
        }

        public PAL.Model.Data.FlowRTS GetRunTimeSettings(int dataSetId, int flowId)
        {
            lock (StandInData.Sync)
            {
                var flow = Flow(dataSetId, flowId);
                return flow.RTS == null && flow.RunLogic == null ? null : new PAL.Model.Data.FlowRTS { RTS = flow.RTS, RunLogic = flow.RunLogic };
            }
        }

        public int GetScriptId(int dataSetId, int flowId)
        {
            lock (StandInData.Sync)
                return Flow(dataSetId, flowId).ScriptId;
        }

        public void SetRTS(int dataSetId, int flowId, string rts, string runLogic)
        {
            lock (StandInData.Sync)
            {
                var flow = Flow(dataSetId, flowId);
                flow.RTS = rts;
                flow.RunLogic = runLogic;
            }
        }
    }
}
