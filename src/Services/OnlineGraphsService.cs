/*
 * Exposes session-enabled script web methods that the browser calls for the run dashboard. A
 * helper wires layout persistence into a graph presenter. One service reports topology monitor
 * status and selects graphs for clicked topology nodes, and another serves run reports, run data,
 * trend preferences and run lifecycle actions. Most calls act through the per-session TypedSession
 * presenter or through PresenterManager keyed by run ID, so the runs methods that take no ID act
 * on whatever run the session currently has selected. Layout and trend preferences are stored as
 * string aspect values in user settings and saved through TypedSession.UsProvider right after each
 * change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Script.Services;
using System.Web.Services;
using System.Xml;
using IXVEVO.LT.Logger;
using IXVEVO.PC.API.Utils;
using IXVEVO.PC.LT.Model;
using IXVEVO.PC.Online.PresentationModel.Model;
using IXVEVO.PC.Online.PresentationModel.Presenter;
using IXVEVO.PC.Online.PresentationModel.Services;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.UI.Personalization;
using IXVEVO.PC.Web.UI.UserSite;
using IXVEVO.PC.LT.Model.Services;
using IXVEVO.PC.Online.PresentationModel;
using IXVEVO.PC.Topology.Model;
using System.Diagnostics.CodeAnalysis;
using IXVEVO.PC.LTEM;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.BL;
using IXVEVO.PC.Security.SSO;

namespace Services
{
    /// <summary>
    /// Holds the static steps that prepare a main presenter before it is handed to the client;
    /// RunDashboardLauncherHelper calls ConfigurePresenter right after creating the presenter, and
    /// nothing here keeps state beyond the logger.
    /// </summary>
    internal static class OnlineServiceHelper
    {
        private static ILTLogger _logger = LTLogger.GetLogger(typeof(OnlineGraphsService));

        /// <summary>
        /// Key under which the serialized graph layout XML is stored inside the OnlineGraph or
        /// OfflineGraph aspect of an entity's settings.
        /// </summary>
        private const string PERSISTENCY_KEY = "PERSISTENCY_KEY";

        /// <summary>
        /// Every presenter gets the persistence callback and any saved layout; only offline
        /// presenters with run data also receive the run's stored state and an elapsed time
        /// computed from its start and end times.
        /// </summary>
        internal static void ConfigurePresenter(Presenter p, IRun currentRunData)
        {
            HandlePersistency(p);
            if ((currentRunData != null) && p.IsOffline)
            {
                p.SetRunStateInOffline(currentRunData.StateValue);
                UpdateOfflineRunElapsedTime(p, currentRunData);
            }
        }

        /// <summary>
        /// The callback is assigned before LoadLayout runs, so it is already in place by the time
        /// the stored layout has been applied to the presenter.
        /// </summary>
        private static void HandlePersistency(Presenter p)
        {
            _logger.Entry("HandlePersistency");

            p.PersistLayout = PersistLayout;
            LoadLayout(p);

            _logger.Exit("HandlePersistency");
        }

        /// <summary>
        /// Elapsed time is the span from start to end truncated to whole seconds by the long cast;
        /// e.g. start 10:00:00 and end 10:01:30.9 give 90.9 seconds, stored as 90, and an end
        /// before the start gives a negative value.
        /// </summary>
        private static void UpdateOfflineRunElapsedTime(Presenter p, IRun currentRunData)
        {
            DateTime start = currentRunData.StartTime;
            TimeSpan tSpan = currentRunData.EndTime - start;
            p.ElapsedTimeInSeconds = (long)tSpan.TotalSeconds;
        }

        /// <summary>
        /// Serializes the presenter's layout under a single Root element, stores the XML in the
        /// matching aspect of the entity's settings and saves them; any failure is logged and
        /// swallowed, so a failed save never reaches the presenter.
        /// </summary>
        private static void PersistLayout(Presenter p)
        {
            _logger.Entry("PersistLayout");

            try
            {
                XmlDocument layout = new XmlDocument();
                XmlElement root = layout.CreateElement("Root");
                layout.AppendChild(root);
                p.SaveXmlData(layout, root);

                string layoutXml = layout.InnerXml;
                // Offline layouts are keyed by run ID and online ones by load test ID, so all live
                // runs of one test share a layout while each finished run keeps its own;
                // LoadLayout and LayoutID follow the same rule.
                int entityID = p.IsOffline ? p.RunId : p.LoadTestId;
                Aspects aspect = p.IsOffline ? Aspects.OfflineGraph : Aspects.OnlineGraph;

                TypedSession.GetEntitySettings(entityID).SetAspectValue(aspect, PERSISTENCY_KEY, layoutXml);
                TypedSession.UsProvider.SaveUserSettings(TypedSession.GetEntitySettings(entityID));
            }
            catch (Exception ex)
            {
                _logger.Error("failed PersistLayout", ex);
            }

            _logger.Exit("PersistLayout");
        }

        /// <summary>
        /// Reads both stored layouts and applies the run-keyed offline one when present, otherwise
        /// the test-keyed online one, regardless of whether the presenter itself is offline; an
        /// offline run with no saved layout of its own therefore starts from its test's online
        /// layout.
        /// </summary>
        private static void LoadLayout(Presenter p)
        {
            _logger.Entry("LoadLayout");

            try
            {
                // Each entity's settings are loaded from the provider for its own aspect before
                // its value is read below.
                TypedSession.UsProvider.LoadUserSettings(TypedSession.GetEntitySettings(p.LoadTestId), Aspects.OnlineGraph);
                TypedSession.UsProvider.LoadUserSettings(TypedSession.GetEntitySettings(p.RunId), Aspects.OfflineGraph);

                string onlineLayout = TypedSession.GetEntitySettings(p.LoadTestId).GetAspectValue(Aspects.OnlineGraph, PERSISTENCY_KEY);
                string offlineLayout = TypedSession.GetEntitySettings(p.RunId).GetAspectValue(Aspects.OfflineGraph, PERSISTENCY_KEY);

                if (!string.IsNullOrEmpty(offlineLayout))
                {
                    XmlDocument layout = new XmlDocument();
                    // A null XmlResolver stops LoadXml from resolving external resources such as
                    // DTDs or external entities referenced by the stored text.
                    layout.XmlResolver = null;
                    layout.LoadXml(offlineLayout);
                    // The absolute XPath /Root matches the element PersistLayout writes; if the
                    // stored XML has another root, the as-cast yields null and that null is what
                    // LoadXmlData receives.
                    p.LoadXmlData(layout, layout.DocumentElement.SelectSingleNode("/Root") as XmlElement);
                }
                else if (!string.IsNullOrEmpty(onlineLayout))
                {
                    XmlDocument layout = new XmlDocument();
                    layout.XmlResolver = null;
                    layout.LoadXml(onlineLayout);
                    p.LoadXmlData(layout, layout.DocumentElement.SelectSingleNode("/Root") as XmlElement);
                }

                // LayoutID is set only after loading succeeds; if parsing throws, the error is
                // logged and LayoutID is left unchanged.
                p.LayoutID = p.IsOffline ? p.RunId : p.LoadTestId;
            }
            catch (Exception ex)
            {
                _logger.Error("failed LoadLayout", ex);
            }



            _logger.Exit("LoadLayout");
        }
    }


    /// <summary>
    /// Summary description for OnlineTopologyWebService
    /// </summary>
    [WebService(Namespace = "http://loadtesting.example/PerformanceCenter/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class OnlineTopologyService : System.Web.Services.WebService
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(OnlineTopologyService));


        /// <summary>
        /// Node names come from the topology definition resolved through the API container, while
        /// their statuses come from the main presenter registered for the given run; the dictionary
        /// of name to status is returned to the script caller.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public object GetMonitorsStatusVector(int runId, int topologyId)
        {
            _logger.Entry("GetMonitorsStatusVector");

            ITopology topology = PcApiServiceRegistry.Container.Resolve<IPresenter>().GetTopologyPresenter().Get(topologyId);
            IList<string> nodesList = new List<string>();
            // Names are taken from the values of NodesProperties in enumeration order; repeated
            // names are kept as separate entries.
            foreach (var node in topology.NodesProperties)
            {
                nodesList.Add(node.Value.Name);
            }

            IDictionary<string, string> monitorsStatusVector =
                PresenterManager.GetMainPresenter(runId).GetTopologyPresenter().GetMonitorsStatusVector(nodesList);

            _logger.Exit("GetMonitorsStatusVector", monitorsStatusVector);
            return monitorsStatusVector;
        }

        /// <summary>
        /// Called when a topology element is clicked.
        /// There might be several graphs for a measurement - one per monitor; The return value is the graph title.
        /// In case the clicked measurement has no graph, an empty string should be returned.
        /// </summary>
        /// <param name="nodeName">The measurement ID</param>
        /// <param name="runId">The ID of the run which should be displayed</param>
        /// <returns>The graph title (empty string in case the selected measurement has no graph)</returns>
        [WebMethod(EnableSession = true)]
        public object TrySelectGraph(int runId, string nodeName)
        {
            _logger.Entry("TrySelectGraph");

            string graphTitle = String.Empty;
            Graph assignedGraph;
            // The out graph is read only when TrySelectGraph returns true, so graphTitle stays
            // empty otherwise.
            if (PresenterManager.GetMainPresenter(runId).TrySelectGraph(nodeName, out assignedGraph))
                graphTitle = assignedGraph.Title;

            _logger.Exit("TrySelectGraph", graphTitle);
            return graphTitle;
        }

    }


    /// <summary>
    /// Summary description for RunsService
    /// </summary>
    [WebService(Namespace = "http://loadtesting.example/PerformanceCenter/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class RunsService : System.Web.Services.WebService
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(RunsService));

        /// <summary>
        /// Keys in the TrendsI18N aspect for runs-trend preferences: the selected graph names as
        /// one ';'-joined string, and the scaling and run-state switches stored as "1" or "0".
        /// </summary>
        private const string SELECTED_GRAPHS_PERSIST_KEY = "RunsTrend_SelectedGraphs";
        private const string SELECTED_SCALING_PERSIST_KEY = "RunsTrend_SelectedScaling";
        private const string SELECTED_STATE_PERSIST_KEY = "RunsTrend_SelectedState";

        /// <summary>
        /// Returns a download URL for the run's HTML report, or null when runId is -1, when the run
        /// has no report, or when any step throws, in which case the message is logged. The report
        /// lookup works on the session's selected run, so the given run is selected first and the
        /// previous selection is put back right after the lookup.
        /// </summary>
        [WebMethod(EnableSession = true)]        
        public string GetHTMLResults(int runId)
        {
            _logger.Entry("GetHTMLResults");
            
            //in case runId=-1, it means that the user clicked on the last row in the smaller grid 
            if(runId == -1)
            {
                _logger.Debug(string.Format("RunID -1 does not havae an HTML report"));
                _logger.Exit("GetHTMLResults");
                return null;
            }
            string downloadUrl = null;

            //NOTE: the GetHTMLReportID method get the selected run from the IRunsPresenter.   
            //Since we need the method to get the report for a given run, I needed to keep the selected before I fetch the report, and then set it back
            int selectedRunID = TypedSession.iPCPresenter.SelectedRunId;
            TypedSession.iPCPresenter.SetSelectedRun(runId);
            try
            {
                int resultId = TypedSession.iPCPresenter.GetResultsPresenter().GetHTMLReportID();
                //set the selected run back
                TypedSession.iPCPresenter.SetSelectedRun(selectedRunID);
                string externalSessionID = TypedSession.ExternalSessionID;
                // A negative result ID means no HTML report exists; zero is treated as a valid
                // report ID.
                if (resultId >= 0)
                {
                    string resultName = BLRegistry.Resolve<IXVEVO.PC.BL.Results.IResultBL>().Get(resultId).Name;
                    _logger.Debug("resultName: " + resultName);
                    // Backslashes in the returned path are replaced by "//" before it goes to the
                    // browser; e.g. a\b becomes a//b.
                    downloadUrl = new IXVEVO.PC.Web.UI.DownloadManager(externalSessionID).DownloadHtmlReport(resultId, resultName, externalSessionID).Replace("\\", "//");
                    _logger.Debug("HTMLReportPath:" + downloadUrl);
                }
                else
                {
                    _logger.Info(String.Format("RunID {0} does not havae an HTML report", runId));
                }
            }
            catch(Exception ex)
            {
                _logger.ErrorEx("Failed to fetch HTML report for runID: {0}. Error: {1}", runId, ex.Message);
            }

            _logger.Exit("GetHTMLResults");
            return downloadUrl;
        }

        /// <summary>
        /// Same flow as GetHTMLResults but for the NV analytics report: null for -1, for a negative
        /// report ID or on any exception, with the run selection swapped around the lookup.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public string GetNVReport(int runId)
        {
            _logger.Entry("GetNVReport");

            //in case runId=-1, it means that the user clicked on the last row in the smaller grid 
            if (runId == -1)
            {
                _logger.Debug(string.Format("RunID -1 does not havae an NV report"));
                _logger.Exit("GetNVReport");
                return null;
            }
            string downloadUrl = null;

            //NOTE: the GetNVReportID method get the selected run from the IRunsPresenter.   
            //Since we need the method to get the report for a given run, I needed to keep the selected before I fetch the report, and then set it back
            int selectedRunID = TypedSession.iPCPresenter.SelectedRunId;
            TypedSession.iPCPresenter.SetSelectedRun(runId);
            try
            {
                int resultId = TypedSession.iPCPresenter.GetResultsPresenter().GetNVReportID();
                //set the selected run back
                TypedSession.iPCPresenter.SetSelectedRun(selectedRunID);
                string externalSessionID = TypedSession.ExternalSessionID;
                if (resultId >= 0)
                {
                    string resultName = BLRegistry.Resolve<IXVEVO.PC.BL.Results.IResultBL>().Get(resultId).Name;
                    downloadUrl = new IXVEVO.PC.Web.UI.DownloadManager(externalSessionID).DownloadNVAnalyticsReport(resultId, resultName, externalSessionID).Replace("\\", "//");
                }
                else
                {
                    _logger.Info(String.Format("RunID {0} does not havae an NV report", runId));
                }
            }
            catch (Exception ex)
            {
                _logger.ErrorEx("Failed to fetch NV report for runID: {0}. Error: {1}", runId, ex.Message);
            }

            _logger.Exit("GetNVReport");
            return downloadUrl;
        }

        /// <summary>
        /// Returns the run as the session's runs presenter holds it, serialized straight to the
        /// caller.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public IRun GetRun(int runId)
        {

            return TypedSession.iPCPresenter.GetRunsPresenter().Get(runId);

        }

        [WebMethod(EnableSession = true)]
        public string GetRunComments(int runId)
        {
            var runBL = BLRegistry.Resolve<IXVEVO.PC.BL.Runs.IRunBL>();

            // A null comment is returned as an empty string, so the client always receives a
            // string.
            return string.IsNullOrEmpty(runBL.Get(runId).Comments) ? string.Empty : runBL.Get(runId).Comments;
        }

        /// <summary>
        /// Combines the test's trend graph data with the user's saved trend preferences; the saved
        /// run-state switch is also passed to GetRunsTrendGraphData, so it shapes the data as well
        /// as being echoed back, and SelectedGraphs is null when nothing was saved.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public object GetRunMeasurements(int testId)
        {
            ITestPlanPresenter testPlanPresenter = TypedSession.iPCPresenter.GetTestPlanPresenter();

            IList<string> selectedGraphs = GetPersistRunsTrendSelectedGraphs();
            bool scaling = GetPersistRunsTrendScaling();
            bool runState = GetPersistRunsTrendRunState();
             
            var runsWithMeas = testPlanPresenter.GetRunsTrendGraphData(testId, runState);
            return new{ GraphsData = runsWithMeas, SelectedGraphs = selectedGraphs, ScalingEnabled = scaling, RunStateEnabled = runState };
            
        }

        /// <summary>
        /// Names are joined with ';', the separator GetPersistRunsTrendSelectedGraphs splits on;
        /// e.g. [A, B] is stored as "A;B" and read back as [A, B].
        /// </summary>
        [WebMethod(EnableSession = true)]
        public void SetPersistSelectedTrendGraphs(IList<string> selectedGraphs)
        {
            TypedSession.UserSettings.SetAspectValue(Aspects.TrendsI18N, SELECTED_GRAPHS_PERSIST_KEY, string.Join(";", selectedGraphs));
            TypedSession.UsProvider.SaveUserSettings(TypedSession.UserSettings);            
        }

        /// <summary>
        /// GetPersistRunsTrendScaling reads any stored value other than empty or "0" as enabled.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public void SetPersistScaling(bool enabled)
        {
            TypedSession.UserSettings.SetAspectValue(Aspects.TrendsI18N, SELECTED_SCALING_PERSIST_KEY, enabled ? "1" : "0");
        
            TypedSession.UsProvider.SaveUserSettings(TypedSession.UserSettings);
        }

        [WebMethod(EnableSession = true)]
        public void SetPersistState(bool enabled)
        {
            TypedSession.UserSettings.SetAspectValue(Aspects.TrendsI18N, SELECTED_STATE_PERSIST_KEY, enabled ? "1" : "0");

            TypedSession.UsProvider.SaveUserSettings(TypedSession.UserSettings);
        }

        /// <summary>
        /// Returns null, not an empty list, when nothing is stored or the stored string is empty.
        /// </summary>
        private IList<string> GetPersistRunsTrendSelectedGraphs()
        {
            string tmp = TypedSession.UserSettings.GetAspectValue(Aspects.TrendsI18N, SELECTED_GRAPHS_PERSIST_KEY);
            IList<string> selGraphs = null;
            if (!string.IsNullOrEmpty(tmp))
            {
                selGraphs = tmp.Split(';').ToList();
            }
           
            return selGraphs;
        }

        /// <summary>
        /// Defaults to false when nothing is stored; any stored value other than "0", not only "1",
        /// counts as true.
        /// </summary>
        private bool GetPersistRunsTrendScaling()
        {
            bool scaling = true;
            string tmp = TypedSession.UserSettings.GetAspectValue(Aspects.TrendsI18N, SELECTED_SCALING_PERSIST_KEY);
            if (string.IsNullOrEmpty(tmp) || tmp == "0")
            {
                scaling = false;
            }

            return scaling;
        }

        /// <summary>
        /// Same rule as GetPersistRunsTrendScaling, applied to the run-state switch.
        /// </summary>
        private bool GetPersistRunsTrendRunState()
        {
            bool runState = true;
            string tmp = TypedSession.UserSettings.GetAspectValue(Aspects.TrendsI18N, SELECTED_STATE_PERSIST_KEY);
            if (string.IsNullOrEmpty(tmp) || tmp == "0")
            {
                runState = false;
            }

            return runState;
        }

        /// <summary>
        /// Acts on the run currently selected in the session's runs presenter; no run ID is passed.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public void Collate()
        {
            TypedSession.iPCPresenter.GetRunsPresenter().Collate();
        }

        /// <summary>
        /// Like Collate, starts analysis of the session's currently selected run.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public void Analyze()
        {
            TypedSession.iPCPresenter.GetRunsPresenter().Analyze();
        }

        /// <summary>
        /// Chooses the recovery step from the selected run's status: a stopped run gets
        /// RecoverResults, a run whose collation failed goes through
        /// CollateResultSucceedInPartialCollate, and any other status leaves the run untouched.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public void RecoverResults()
        {
            RunStatus runStatus = TypedSession.iPCPresenter.GetRunsPresenter().GetStatus();

            if (runStatus == RunStatus.Stopped)
            {
                TypedSession.iPCPresenter.GetRunsPresenter().RecoverResults();
            }
            else if (runStatus == RunStatus.CollateFailed)
            {
                TypedSession.iPCPresenter.GetRunsPresenter().CollateResultSucceedInPartialCollate();
            }
        }

        /// <summary>
        /// Maps the selected run's status to one action: initializing, running or finishing runs
        /// are stopped, collation, analysis and data processing are cancelled, and only a run in
        /// any other status is deleted; a call on a running run therefore stops it without deleting
        /// it.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public void DeleteRun()
        {
            //Convert run state to the correct action stop/ cancel collate/ delete
            RunStatus runStatus = TypedSession.iPCPresenter.GetRunsPresenter().GetStatus();
            switch (runStatus)
            {
                case RunStatus.Initializing:
                case RunStatus.Running:
                case RunStatus.Finishing:
                    TypedSession.iPCPresenter.GetRunsPresenter().StopRun();
                    break;
                case RunStatus.CollateStarting:
                    TypedSession.iPCPresenter.GetRunsPresenter().CancelCollate();
                    break;
                case RunStatus.InAnalysis:
                    TypedSession.iPCPresenter.GetRunsPresenter().CancelAnalyze();
                    break;
                case RunStatus.DataProcessing:
                    TypedSession.iPCPresenter.GetRunsPresenter().CancelDPTask();
                    break;
                default:
                    TypedSession.iPCPresenter.GetRunsPresenter().Delete();
                    break;
            }
        }

        /// <summary>
        /// Same status mapping as DeleteRun without the delete fallback, so any other status leaves
        /// the run untouched.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public void StopOperation()
        {
            //Convert run state to the correct action stop/ cancel collate
            RunStatus runStatus = TypedSession.iPCPresenter.GetRunsPresenter().GetStatus();
            switch (runStatus)
            {
                case RunStatus.Initializing:
                case RunStatus.Running:
                case RunStatus.Finishing:
                    TypedSession.iPCPresenter.GetRunsPresenter().StopRun();
                    break;
                case RunStatus.CollateStarting:
                    TypedSession.iPCPresenter.GetRunsPresenter().CancelCollate();
                    break;
                case RunStatus.InAnalysis:
                    TypedSession.iPCPresenter.GetRunsPresenter().CancelAnalyze();
                    break;
                case RunStatus.DataProcessing:
                    TypedSession.iPCPresenter.GetRunsPresenter().CancelDPTask();
                    break;
            }
        }

        [WebMethod(EnableSession = true)]
        public object AddRunToTrendReport(int reportID, int runID)
        {
            //Get current project name
            var currentProject =  BLRegistry.Resolve<IXVEVO.PC.BL.Projects.IProjectBL>().GetCurrent();
            // The current project's unique ID and name are passed along with the report and run
            // IDs; the flag AddRunToReport returns is sent back to the client as FirstRunPublish,
            // next to the report ID as a string.
            bool saved = IXVEVO.PC.Trending.Business.RunDataManagement.PublishedRunsManager.AddRunToReport(currentProject.UniqueID, currentProject.Name, reportID, runID);
            return new {ReportID=reportID.ToString(), FirstRunPublish = saved};
        }
    }
}
