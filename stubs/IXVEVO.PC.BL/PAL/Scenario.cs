// Stand-in for the server's analysis of a data set into a load scenario: flows (the data set's transactions, each with the script that runs it), pages, action blocks and sessionless pages, with the user's edits kept in memory; and the template scripts it generates for a flow.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ionic.Zip;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.PAL.PresentationModel.Model.Scenario;

namespace IXVEVO.PC.BL.StandIn
{
    /// <summary>The user's edits of a data set's scenario.</summary>
    public partial class PalScenarioState
    {
        public PalScenarioState()
        {
            HiddenFlows = new HashSet<int>();
            HiddenPages = new HashSet<int>();
            CollapsedBlocks = new HashSet<int>();
            PageNames = new Dictionary<int, string>();
            PageColors = new Dictionary<int, int>();
            BlockNames = new Dictionary<int, string>();
            SessionlessScripts = new Dictionary<int, int>();
        }

        public int DataSetId;
        public bool IsAnalyzed;
        public int Filter;
        public HashSet<int> HiddenFlows;
        public HashSet<int> HiddenPages;
        public HashSet<int> CollapsedBlocks;
        public Dictionary<int, string> PageNames;
        public Dictionary<int, int> PageColors;
        public Dictionary<int, string> BlockNames;
        public Dictionary<int, int> SessionlessScripts;
        public bool NetworkVirtualizationEnabled;
        public string NetworkVirtualizationState;
    }

    public static partial class PalData
    {
        private static readonly Dictionary<int, PalScenarioState> _scenarios = new Dictionary<int, PalScenarioState>();

        /// <summary>Whether each user's scenarios show their hidden flows and pages.</summary>
        public static readonly Dictionary<string, bool> ShowHidden = new Dictionary<string, bool>();

        public static PalScenarioState ScenarioState(int dataSetId)
        {
            PalScenarioState state;
            if (!_scenarios.TryGetValue(dataSetId, out state))
                _scenarios[dataSetId] = state = new PalScenarioState { DataSetId = dataSetId };
            return state;
        }
    }
}

namespace IXVEVO.PC.PAL.PresentationModel.Model.Scenario
{
    public enum SWATState
    {
        NotAnalyzed,
        Analyzed,
        NoConfiguration
    }

    public partial class SWATStatus
    {
        public SWATState State { get; set; }
        /// <summary>Percent done.</summary>
        public int Status { get; set; }
        public Scenario Scenario { get; set; }
    }

    public partial class ScenarioSummary
    {
        public int Flows { get; set; }
        public int VisibleFlows { get; set; }
        public int Pages { get; set; }
        /// <summary>Percent of the data set's hits that the visible flows make.</summary>
        public double Coverage { get; set; }
    }

    public partial class ScenarioFlow
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public long Hits { get; set; }
        public double Percentage { get; set; }
        public bool IsVisible { get; set; }
        public int ScriptId { get; set; }
        public string ScriptName { get; set; }
    }

    public partial class ScenarioPage
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
        public int Color { get; set; }
        public long Hits { get; set; }
        public bool IsVisible { get; set; }
    }

    public partial class ActionBlock
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsCollapsed { get; set; }
        public List<int> PageIds { get; set; }
    }

    public partial class SessionlessGroup
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int ScriptId { get; set; }
        public List<string> Urls { get; set; }
    }

    public partial class Scenario
    {
        public int DataSetId { get; set; }
        public int Filter { get; set; }
        public bool ShowHidden { get; set; }
        public bool NetworkVirtualizationEnabled { get; set; }
        public string NetworkVirtualizationState { get; set; }
        public ScenarioSummary ScenarioSummary { get; set; }
        public List<ScenarioFlow> Flows { get; set; }
        public List<ScenarioPage> Pages { get; set; }
        public List<ActionBlock> ActionBlocks { get; set; }
        public List<SessionlessGroup> SessionlessGroups { get; set; }
    }
}

namespace IXVEVO.PC.Web.Presentation.Api
{
    public partial interface IPALScenarioPresenter
    {
        SWATStatus GetSWATStatus(int dataSetId);
        void AnalyseDataset(int dataSetId);
        /// <summary>The data set's scenario, or null until it is analysed.</summary>
        Scenario GetScenarioByDataSetId(int dataSetId);
        /// <summary>Hides the flows that make less than filter percent of the hits.</summary>
        Scenario UpdateFilter(int dataSetId, int filter);
        Scenario ToggleFlowVisability(int dataSetId, int flowId);
        Scenario TogglePageVisability(int dataSetId, int pageId);
        bool ShowHidden { set; }
        void ExpendAllActions(int dataSetId);
        void CollapseAllActions(int dataSetId);
        void ToggleActionIsCollapsed(int dataSetId, int blockId);
        void SetScript(int dataSetId, int scriptId, int flowId);
        void SetSessionlessScript(int dataSetId, int scriptId, int sessionlessGroupId);
        /// <summary>Renames the page; its id, and its block's colour in blockColor.</summary>
        int ChangePageName(int dataSetId, string newName, int pageId, out int blockColor);
        void ChangePageColor(int dataSetId, string newColor, int pageId, out int color);
        int ChangeBlockName(int dataSetId, string newName, int blockId, out int blockColor);
        void SetNetworkVirtualizationState(int dataSetId, bool enabled, string state);
        string GetTemplateScriptName(int dataSetId, int flowId);
        string GetSessionlessTemplateScriptName(int dataSetId, int groupIndex);
        /// <summary>Writes the flow's (or the sessionless group's) template script as a .usz zip; its path, and its name in scriptName.</summary>
        string CreateScriptAndReturnItsLocation(string sessionId, string templatesPath, int dataSetId, int id, bool isSessionless, out string scriptName, bool withRunTimeSettings, bool isFakeScript);
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    internal partial class PALScenarioPresenter
    {
        private const int DefaultColor = 0x0096D6;

        public SWATStatus GetSWATStatus(int dataSetId)
        {
            lock (StandInData.Sync)
            {
                var dataSet = Configured(dataSetId);
                if (dataSet == null)
                    return new SWATStatus { State = SWATState.NoConfiguration };
                var state = PalData.ScenarioState(dataSetId);
                return state.IsAnalyzed
                    ? new SWATStatus { State = SWATState.Analyzed, Status = 100, Scenario = Build(dataSet, state) }
                    : new SWATStatus { State = SWATState.NotAnalyzed, Status = 0 };
            }
        }

        public void AnalyseDataset(int dataSetId)
        {
            lock (StandInData.Sync)
            {
                if (Configured(dataSetId) == null)
                    throw new InvalidOperationException(string.Format("Data set {0} has no configuration to analyse.", dataSetId));
                PalData.ScenarioState(dataSetId).IsAnalyzed = true;
            }
        }

        public Scenario GetScenarioByDataSetId(int dataSetId)
        {
            return Edit(dataSetId, state => { });
        }

        public Scenario UpdateFilter(int dataSetId, int filter)
        {
            return Edit(dataSetId, state => state.Filter = filter);
        }

        public Scenario ToggleFlowVisability(int dataSetId, int flowId)
        {
            return Edit(dataSetId, state => Toggle(state.HiddenFlows, flowId));
        }

        public Scenario TogglePageVisability(int dataSetId, int pageId)
        {
            return Edit(dataSetId, state => Toggle(state.HiddenPages, pageId));
        }

        /// <summary>Kept for the signed-in user: later calls show (or hide) the hidden flows and pages.</summary>
        public bool ShowHidden
        {
            set
            {
                lock (StandInData.Sync)
                    PalData.ShowHidden[CurrentUser] = value;
            }
        }

        public void ExpendAllActions(int dataSetId)
        {
            Edit(dataSetId, state => state.CollapsedBlocks.Clear());
        }

        public void CollapseAllActions(int dataSetId)
        {
            Edit(dataSetId, state =>
            {
                foreach (var block in Build(Configured(dataSetId), state).ActionBlocks)
                    state.CollapsedBlocks.Add(block.Id);
            });
        }

        public void ToggleActionIsCollapsed(int dataSetId, int blockId)
        {
            Edit(dataSetId, state => Toggle(state.CollapsedBlocks, blockId));
        }

        public void SetScript(int dataSetId, int scriptId, int flowId)
        {
            lock (StandInData.Sync)
            {
                var flow = RtsData.Data.PalFlows.FirstOrDefault(f => f.DataSetId == dataSetId && f.FlowId == flowId);
                if (flow == null)
                    RtsData.Data.PalFlows.Add(flow = new PalFlowRecord { DataSetId = dataSetId, FlowId = flowId });
                flow.ScriptId = scriptId;
            }
        }

        public void SetSessionlessScript(int dataSetId, int scriptId, int sessionlessGroupId)
        {
            Edit(dataSetId, state => state.SessionlessScripts[sessionlessGroupId] = scriptId);
        }

        public int ChangePageName(int dataSetId, string newName, int pageId, out int blockColor)
        {
            Edit(dataSetId, state => state.PageNames[pageId] = newName);
            blockColor = PageColor(dataSetId, pageId);
            return pageId;
        }

        public void ChangePageColor(int dataSetId, string newColor, int pageId, out int color)
        {
            var value = Convert.ToInt32(newColor.TrimStart('#'), 16);
            Edit(dataSetId, state => state.PageColors[pageId] = value);
            color = value;
        }

        public int ChangeBlockName(int dataSetId, string newName, int blockId, out int blockColor)
        {
            Edit(dataSetId, state => state.BlockNames[blockId] = newName);
            blockColor = DefaultColor;
            return blockId;
        }

        public void SetNetworkVirtualizationState(int dataSetId, bool enabled, string state)
        {
            Edit(dataSetId, s =>
            {
                s.NetworkVirtualizationEnabled = enabled;
                s.NetworkVirtualizationState = state;
            });
        }

        public string GetTemplateScriptName(int dataSetId, int flowId)
        {
            lock (StandInData.Sync)
            {
                var dataSet = Configured(dataSetId);
                var flow = dataSet == null ? null : dataSet.Configuration.Transactions.ElementAtOrDefault(flowId - 1);
                if (flow == null)
                    throw new KeyNotFoundException(string.Format("Data set {0} has no flow {1}.", dataSetId, flowId));
                return ScriptName(dataSetId, flow.Name);
            }
        }

        public string GetSessionlessTemplateScriptName(int dataSetId, int groupIndex)
        {
            lock (StandInData.Sync)
                return ScriptName(dataSetId, "Sessionless_" + groupIndex);
        }

        /// <summary>
        /// The template folder's files, with the flow's pages as web requests in Action.c and, when asked, the
        /// flow's run-time settings in default.cfg; a fake script has the requests commented out.
        /// </summary>
        public string CreateScriptAndReturnItsLocation(string sessionId, string templatesPath, int dataSetId, int id, bool isSessionless, out string scriptName, bool withRunTimeSettings, bool isFakeScript)
        {
            List<string> urls;
            lock (StandInData.Sync)
            {
                var dataSet = Configured(dataSetId);
                if (dataSet == null)
                    throw new KeyNotFoundException(string.Format("Data set {0} has no configuration.", dataSetId));
                var scenario = Build(dataSet, PalData.ScenarioState(dataSetId));
                if (isSessionless)
                {
                    var group = scenario.SessionlessGroups.FirstOrDefault(g => g.Id == id);
                    if (group == null)
                        throw new KeyNotFoundException(string.Format("Data set {0} has no sessionless group {1}.", dataSetId, id));
                    urls = group.Urls;
                    scriptName = ScriptName(dataSetId, "Sessionless_" + id);
                }
                else
                {
                    var flow = dataSet.Configuration.Transactions.ElementAtOrDefault(id - 1);
                    if (flow == null)
                        throw new KeyNotFoundException(string.Format("Data set {0} has no flow {1}.", dataSetId, id));
                    urls = flow.Actions.Select(a => a.Url ?? a.Name).ToList();
                    scriptName = ScriptName(dataSetId, flow.Name);
                }
            }
            var action = new System.Text.StringBuilder("Action()\n{\n");
            foreach (var url in urls)
                action.AppendFormat("{0}web_url(\"{1}\", \"URL={1}\", LAST);\n", isFakeScript ? "// " : "\t", url.Replace("\"", "\\\""));
            action.Append("\treturn 0;\n}\n");
            var folder = Path.Combine(DownloadManager.GetSessionLocalPath(sessionId), "TemplateScripts");
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, scriptName + ".usz");
            using (var zip = new ZipFile())
            {
                if (Directory.Exists(templatesPath))
                    foreach (var file in Directory.GetFiles(templatesPath))
                        zip.AddFile(file, scriptName);
                zip.AddEntry(scriptName + "/Action.c", action.ToString(), new System.Text.UTF8Encoding(false));
                var settings = isSessionless ? null : RtsData.Data.PalFlows.FirstOrDefault(f => f.DataSetId == dataSetId && f.FlowId == id);
                if (withRunTimeSettings && settings != null && settings.RTS != null)
                    zip.AddEntry(scriptName + "/default.cfg", settings.RTS, new System.Text.UTF8Encoding(false));
                zip.Save(path);
            }
            return path;
        }

        private static string CurrentUser
        {
            get { return Security.SSO.AppContext.Current == null ? "" : Security.SSO.AppContext.Current.UserName; }
        }

        private static string ScriptName(int dataSetId, string flowName)
        {
            var item = PalData.DataSetItem(dataSetId);
            var name = (item == null ? dataSetId.ToString() : item.Name) + "_" + flowName;
            return new string(name.Select(c => char.IsLetterOrDigit(c) || c == '_' ? c : '_').ToArray());
        }

        private static PalDataSetRecord Configured(int dataSetId)
        {
            var dataSet = PalData.DataSet(dataSetId);
            return dataSet == null || dataSet.Configuration == null ? null : dataSet;
        }

        private static void Toggle(HashSet<int> set, int id)
        {
            if (!set.Remove(id))
                set.Add(id);
        }

        private static int PageColor(int dataSetId, int pageId)
        {
            lock (StandInData.Sync)
            {
                int color;
                return PalData.ScenarioState(dataSetId).PageColors.TryGetValue(pageId, out color) ? color : DefaultColor;
            }
        }

        /// <summary>Applies the edit to an analysed data set's scenario and returns the scenario.</summary>
        private static Scenario Edit(int dataSetId, Action<PalScenarioState> edit)
        {
            lock (StandInData.Sync)
            {
                var dataSet = Configured(dataSetId);
                var state = PalData.ScenarioState(dataSetId);
                if (dataSet == null || !state.IsAnalyzed)
                    throw new InvalidOperationException(string.Format("Data set {0} has not been analysed.", dataSetId));
                edit(state);
                return Build(dataSet, state);
            }
        }

        /// <summary>
        /// A flow for each transaction; a page for each action (numbered in order of appearance); a block for each
        /// flow with its pages; the URLs that no action requests as one sessionless group.
        /// </summary>
        private static Scenario Build(PalDataSetRecord dataSet, PalScenarioState state)
        {
            var configuration = dataSet.Configuration;
            bool showHidden;
            PalData.ShowHidden.TryGetValue(CurrentUser, out showHidden);
            var totalHits = Math.Max(1, configuration.Transactions.Sum(t => t.Hits));
            var pages = new List<ScenarioPage>();
            var blocks = new List<ActionBlock>();
            var flows = new List<ScenarioFlow>();
            for (var i = 0; i < configuration.Transactions.Count; i++)
            {
                var transaction = configuration.Transactions[i];
                var flowId = i + 1;
                var percentage = 100.0 * transaction.Hits / totalHits;
                var script = RtsData.Data.PalFlows.FirstOrDefault(f => f.DataSetId == dataSet.Id && f.FlowId == flowId);
                var scriptEntry = script == null ? null : TestPlanData.Entries.FirstOrDefault(e => e.Id == script.ScriptId);
                var visible = !state.HiddenFlows.Contains(flowId) && percentage >= state.Filter;
                if (visible || showHidden)
                    flows.Add(new ScenarioFlow
                    {
                        Id = flowId, Name = transaction.Name, Hits = transaction.Hits, Percentage = Math.Round(percentage, 2), IsVisible = visible,
                        ScriptId = script == null ? 0 : script.ScriptId, ScriptName = scriptEntry == null ? null : scriptEntry.Name
                    });
                var blockPages = new List<int>();
                foreach (var action in transaction.Actions)
                {
                    var page = pages.FirstOrDefault(p => p.Url == (action.Url ?? action.Name));
                    if (page == null)
                    {
                        var id = pages.Count + 1;
                        string name;
                        int color;
                        pages.Add(page = new ScenarioPage
                        {
                            Id = id, Url = action.Url ?? action.Name, Hits = action.Hits, IsVisible = !state.HiddenPages.Contains(id),
                            Name = state.PageNames.TryGetValue(id, out name) ? name : action.Name,
                            Color = state.PageColors.TryGetValue(id, out color) ? color : DefaultColor
                        });
                    }
                    blockPages.Add(page.Id);
                }
                string blockName;
                blocks.Add(new ActionBlock { Id = flowId, Name = state.BlockNames.TryGetValue(flowId, out blockName) ? blockName : transaction.Name, IsCollapsed = state.CollapsedBlocks.Contains(flowId), PageIds = blockPages });
            }
            var requested = new HashSet<string>(pages.Select(p => p.Url));
            var sessionless = configuration.Network.Urls.Where(u => !requested.Contains(u.Address)).Select(u => u.Address).ToList();
            var groups = new List<SessionlessGroup>();
            if (sessionless.Count > 0)
            {
                int scriptId;
                groups.Add(new SessionlessGroup { Id = 1, Name = "Sessionless", Urls = sessionless, ScriptId = state.SessionlessScripts.TryGetValue(1, out scriptId) ? scriptId : 0 });
            }
            var visibleFlows = flows.Where(f => f.IsVisible).ToList();
            return new Scenario
            {
                DataSetId = dataSet.Id, Filter = state.Filter, ShowHidden = showHidden,
                NetworkVirtualizationEnabled = state.NetworkVirtualizationEnabled, NetworkVirtualizationState = state.NetworkVirtualizationState,
                Flows = flows, Pages = pages.Where(p => p.IsVisible || showHidden).ToList(), ActionBlocks = blocks, SessionlessGroups = groups,
                ScenarioSummary = new ScenarioSummary
                {
                    Flows = configuration.Transactions.Count, VisibleFlows = visibleFlows.Count, Pages = pages.Count,
                    Coverage = Math.Round(visibleFlows.Sum(f => f.Percentage), 2)
                }
            };
        }
    }
}
