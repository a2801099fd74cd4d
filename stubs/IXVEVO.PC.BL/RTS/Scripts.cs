// Stand-in for the server's test and script store as the run-time settings services use it: tests of Seed/testplan.json, script files of Seed/rts.json handed out and taken back as zips, and the analysis-data flows whose scripts have run-time settings.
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
        /// <summary>The script's files in a zip under its folder, with the server's download notes, as a download from the server gives them.</summary>
        public static void WriteZip(int scriptId, string zipPath)
        {
            var script = RtsData.Script(scriptId);
            var entry = TestPlanData.Entries.FirstOrDefault(e => e.Id == scriptId);
            var folder = entry == null ? scriptId.ToString() : entry.Name;
            Directory.CreateDirectory(Path.GetDirectoryName(zipPath));
            using (var zip = new ZipFile())
            {
                lock (StandInData.Sync)
                    foreach (var file in script.Files)
                        zip.AddEntry(folder + "/" + file.Key, file.Value, Encoding.UTF8);
                // What the test-management server adds to every script it hands out.
                zip.AddEntry(folder + "/Download.xml", string.Format("<Download ScriptId=\"{0}\" />", scriptId), Encoding.UTF8);
                zip.AddEntry(folder + "/information.txt", "Script " + folder, Encoding.UTF8);
                zip.Save(zipPath);
            }
        }

        /// <summary>Takes the zip's files (without their folders) as the script's files.</summary>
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
                            files[Path.GetFileName(entry.FileName)] = reader.ReadToEnd();
                    }
            lock (StandInData.Sync)
            {
                ScriptRecord script;
                if (!RtsData.Data.Scripts.TryGetValue(scriptId, out script))
                    RtsData.Data.Scripts[scriptId] = script = new ScriptRecord();
                script.Files = files;
            }
        }
    }
}

namespace IXVEVO.PC.BL.Tests
{
    public partial interface ITestBL
    {
        /// <summary>The test or script, or null when there is none with that id.</summary>
        ITest TryGet(int id);
        ITest Get(int id);
    }

    public partial class TestBL : ITestBL
    {
        public ITest TryGet(int id)
        {
            lock (StandInData.Sync)
            {
                var entry = TestPlanData.Entries.FirstOrDefault(e => e.Id == id && !e.IsFolder);
                if (entry == null)
                    return null;
                object user = null;
                if (entry.Properties != null)
                    entry.Properties.TryGetValue("VcUserName", out user);
                return new Test { ID = entry.Id, Name = entry.Name, VcUserName = user as string };
            }
        }

        public ITest Get(int id)
        {
            var test = TryGet(id);
            if (test == null)
                throw new KeyNotFoundException(string.Format("There is no test {0}.", id));
            return test;
        }
    }
}

namespace IXVEVO.PC.Web.LoadTest
{
    /// <summary>A script's files on this machine.</summary>
    public partial class ScriptLogicManager
    {
        private readonly int _scriptId;
        private readonly string _folder;

        public ScriptLogicManager(int scriptId, string externalSessionId, int? version, bool showAllScripts)
        {
            _scriptId = scriptId;
            _folder = Path.Combine(LocalInstallation.GetRootDirectoryPath(), "orchidtmp", "TempFiles", externalSessionId ?? "none", "Scripts", scriptId.ToString());
        }

        /// <summary>Downloads the script as a zip and returns its path.</summary>
        public string GetScriptLocalZipPath()
        {
            var path = GetLocalFilePath(_scriptId + ".zip");
            ScriptFiles.WriteZip(_scriptId, path);
            return path;
        }

        public string GetLocalFilePath(string fileName)
        {
            return Path.Combine(_folder, fileName);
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
        IPALDataSetPresenter GetPALDataSetPresenter();
    }

    public partial interface IPALScenarioPresenter
    {
        /// <summary>The flow's own run-time settings, or null while it has none.</summary>
        PAL.Model.Data.FlowRTS GetRunTimeSettings(int dataSetId, int flowId);
        int GetScriptId(int dataSetId, int flowId);
        void SetRTS(int dataSetId, int flowId, string rts, string runLogic);
    }

    public partial interface IPALDataSetPresenter
    {
        int SelectedDataSetId { get; set; }
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class Presenter : IPALDataSetPresenter
    {
        public int SelectedDataSetId { get; set; }

        public IPALScenarioPresenter GetPalScenarioPresenter()
        {
            return new PALScenarioPresenter();
        }

        public IPALDataSetPresenter GetPALDataSetPresenter()
        {
            return this;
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
