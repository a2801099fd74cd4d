/*
 * Exposes script-callable web methods that let the browser's run dashboard read and change a load
 * test run's view: graphs and their layout, legend measurements, Vuser groups, transactions,
 * output messages, filters and diagnostics links. Nearly every method looks up the run's main
 * presenter through PresenterManager by runId and delegates to one of its sub-presenters, so all
 * view state lives in those presenters between calls. Merged graphs are identified to the client
 * by a merged id and are mapped here to one child graph that occupies the layout slot. Legend
 * operations call SetSelected first so the legend presenter acts on the right graph. Most
 * graph-changing methods end by calling GetGraphsData, which refreshes and returns the whole
 * client model. Rename, duplicate and delete are repeated on every main or popup presenter of the
 * same run.
 */
extern alias GlobalResources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using IXVEVO.LT.Logger;
using IXVEVO.PC.LT.Model;
using IXVEVO.PC.LTEM;
using IXVEVO.PC.LTEM.ExecutionProxy;
using IXVEVO.PC.Online.Model;
using IXVEVO.PC.Online.PresentationModel;
using IXVEVO.PC.Online.PresentationModel.Extensions;
using IXVEVO.PC.Online.PresentationModel.Interface;
using IXVEVO.PC.Online.PresentationModel.Model;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.UI.UserSite;
using IXVEVO.PC.Web.UI.UserSite.Utils;
using IXVEVO.PC.Platform.Common;
using AppContext = IXVEVO.PC.Security.SSO.AppContext;
using System.Web.Services;
using IXVEVO.PC.Online.PresentationModel.Presenter;
using System.Drawing;
using IXVEVO.PC.Online.PresentationModel.Exceptions;
using IXVEVO.PC.Licenses;
using Resources = GlobalResources::Resources;

namespace Services
{
    /// <summary>
    /// ScriptService lets client script call these methods as JSON endpoints; each method is marked
    /// WebMethod(true), which enables session state, and the presenters and session values used
    /// below depend on that.
    /// </summary>
    [WebService(Namespace = "http://hp.software.example/PerformanceCenter/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class OnlineGraphsService : WebService
    {
        /// <summary>
        /// One static logger is shared by all requests to this service.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(OnlineGraphsService));

        /// <summary>
        /// Tab indexes that the client sends to GetFilterValue and SetFilterValue; 0 to 3 select
        /// graphs, groups, transactions and messages, and the messages tab has no filter here.
        /// </summary>
        private const int GRAPHS_TAB_VALUE = 0;
        private const int GROUPS_TAB_VALUE = 1;
        private const int TRANSACTIONS_TAB_VALUE = 2;
        private const int MESSAGES_TAB_VALUE = 3;

        /// <summary>
        /// Upper bound on graphs in the layout; ToggleGraph only grows the visible count while it
        /// is below this, and at the limit it replaces a graph instead.
        /// </summary>
        private const int MAX_GRAPHS_IN_LAYOUT = 12;

        /// <summary>
        /// Applies a client-side drag order to the visible graphs; merged graphs are translated to
        /// the child graph that actually sits in the layout before the ids are handed to the graphs
        /// presenter.
        /// </summary>
        [WebMethod(true)]
        public void SetVisibleGraphsOrder(int runId, string[] clientGraphs)
        {
            List<string> graphs = new List<string>();

            foreach (string graph in clientGraphs)
            {
                // Each entry is expected as "graphId;flag", for example "g7;True"; an entry
                // without a semicolon makes index 1 out of range, and bool.Parse throws on any
                // flag text other than true or false in any letter case.
                string[] graphIDAndIsMergedGraph = graph.Split(';');
                string graphID = graphIDAndIsMergedGraph[0];

                if (bool.Parse(graphIDAndIsMergedGraph[1]))
                {
                    // Without the default flag this returns null when none of the merged graph's
                    // children is visible, so a null id can enter the list in that case.
                    graphs.Add(GetMergedGraphChildIdInLayout(runId, graphID));
                }
                else
                {
                    graphs.Add(graphID);
                }
            }

            // The list keeps the client's order, one id per input entry.
            PresenterManager.GetMainPresenter(runId).GetGraphsPresenter().ReorderVisibleGraphs(graphs);
        }

        /// <summary>
        /// Lets the client poll whether the run has entered its stopping state, which also gates
        /// OnlineRunStopNow.
        /// </summary>
        [WebMethod(true)]
        public bool OnlineRunIsStopping(int runId)
        {
            return PresenterManager.GetMainPresenter(runId).IsStoppingState;
        }

        /// <summary>
        /// Reports whether a run is over and no longer active, reading from the session's runs
        /// presenter rather than from a per-run presenter.
        /// </summary>
        [WebMethod(true)]
        public bool IsRunOffline(int qcRunId)
        {
            bool isRunOffline = false;

            IRunsPresenter runsPresenter = TypedSession.iPCPresenter.GetRunsPresenter();
            // The runs list is refreshed first so the state and active flag read below are current
            // rather than what the session cached earlier.
            runsPresenter.Refresh();
            IRun run = runsPresenter.Get(qcRunId);
            // Both conditions must hold: a state value above 2 and the run not flagged active; any
            // other combination leaves the result false.
            if((int)run.StateValue > 2 && !(run.IsRunActive))
                isRunOffline = true;

            return isRunOffline;
        }

        /// <summary>
        /// Forces an immediate stop, but only when the run is already stopping; in any other state
        /// nothing is sent and the method still returns true.
        /// </summary>
        [WebMethod(true)]
        public bool OnlineRunStopNow(int runId)
        {
            if (PresenterManager.GetMainPresenter(runId).IsStoppingState)
            {
                // The execution proxy is created per call against the PC server address and
                // disposed by the using block right after the stop request.
                using (IExecutionProxy ep = new ExecutionProxy(UtilsHelper.PcServerUri))
                {
                    ep.StopLoadTestFromPC(runId, StopMode.Immediate);
                }
            }

            return true;
        }

        /// <summary>
        /// Builds the values the client needs to open the diagnostics view for this run, including
        /// a ready-made link; returns an empty object when the run has no diagnostics
        /// configuration.
        /// </summary>
        [WebMethod(true)]
        public object GetDiagnosticsSettings(int runId)
        {
            // Get diagnostics object that contains settings for Diagnostics Administration Console page
            DiagnosticsConfig diag = PresenterManager.GetMainPresenter(runId).Diagnostics;

            // An empty anonymous object serializes to {}, so the client must treat missing
            // properties as "no diagnostics".
            if(diag == null)
                return new {};

            // Compute the authentication string that will be passed to Diagnostics Recording Browser UI
            // (the password only while the run's diagnostics are enabled, as the run screen does)
            string username_password = diag.UserName + ":" + (diag.Enabled ? diag.Password : string.Empty);
            // The scheme prefix follows the UseHTTPS flag, and server_port joins host and port,
            // for example "host:8080".
            string url_type = diag.UseHTTPS ? "https://" : "http://";
            string server_port = diag.ServerName + ":" + diag.PortNumber;
            string runId_str = diag.RunID;
            string username_str = diag.UserName;
            // The credential pair is Base64-encoded from its UTF-8 bytes for the pcauth query
            // value; for user "u" with password "p" and diagnostics enabled, "u:p" becomes "dTpw",
            // and when disabled "u:" becomes "dTo=".
            string encodedUsernameAndPassword = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(username_password));
            LicensesManager manager = new LicensesManager();

            // serverName repeats the host:port pair, linkUrl combines prefix, host, port, run name
            // and credentials, and isValidLicense comes from a fresh licenses manager asking
            // whether the diagnostics module is included.
            return new
            {
                autheString = username_password,
                runId = diag.RunID,
                prefix = url_type,
                serverName = diag.ServerName + ":" + diag.PortNumber,
                userName = diag.UserName,
                linkUrl = url_type + server_port + "/topaz/appmon/tcAPI?action=showTxBd&run_name=" + runId_str +
                          "&appMonFlavor=PC&pcauth=" + encodedUsernameAndPassword + "&pcusername=" + username_str,
                enabled = diag.Enabled,
                isValidLicense = manager.IsDiagnosticModuleIncluded()
            };
        }

        /// <summary>
        /// Reports J2EE diagnostics status as a small tagged string built from the
        /// DiagnosticsConfiguration object kept in session; transPeriod is passed on only when a
        /// transaction name is given.
        /// </summary>
        [WebMethod(true)]
        public string CheckJ2Ee(string transaction, string transPeriod)
        {
            // Checks if J2ee has been configured and returns appropriate flag
            object objConfig = Context.Session["DiagnosticsConfiguration"];
            StringBuilder responseString = new StringBuilder();
            // With no configuration in session the method returns an empty string, not an empty
            // tag pair, so the client can tell "not configured" apart from "configured, nothing
            // found".
            if(objConfig != null)
            {
                responseString.Append("<CheckJ2EEData>");
                // There are two cases:
                // either the transaction is null (e.g. happens on overview page)
                // in which case we have to check if  J2EE is running
                if(String.IsNullOrEmpty(transaction))
                {
                    if(((DiagnosticsConfig)objConfig).IsJ2EEAppRunning())
                        responseString.Append("IsJ2EEAppRunning");
                }
                // or transaction is the name of an actual transaction
                // in the middle of test run.
                else if(((DiagnosticsConfig)objConfig).HasDiagnosticsData(transaction, transPeriod))
                {
                    responseString.Append("IsJ2EEAppRunning");
                    responseString.Append("IsJ2EEHasData");
                }

                responseString.Append("</CheckJ2EEData>");
            }

            // Possible results: "", "<CheckJ2EEData></CheckJ2EEData>",
            // "<CheckJ2EEData>IsJ2EEAppRunning</CheckJ2EEData>", or the same with "IsJ2EEHasData"
            // appended after the running marker.
            return responseString.ToString();
        }

        /// <summary>
        /// Reads the run-test permission from the test set presenter held in the typed session.
        /// </summary>
        [WebMethod(true)]
        public bool HasRunTestPermission()
        {
            return TypedSession.iPCPresenter.GetTestSetPresenter().Permissions.IsAllowRunTest;
        }

        /// <summary>
        /// Get online groups - no top level group but flat list of lgs
        /// </summary>
        [WebMethod(true)]
        public object GetOnlineGroupsData(int runId, string filter)
        {
            // The filter is stored on the run status presenter before rows are read, so it shapes
            // this result and stays in effect for later calls, such as GetRunDashboardFilter.
            Presenter presenter = PresenterManager.GetMainPresenter(runId);
            presenter.GetRunStatusPresenter().UpdateVusersStateFilter(filter);
            return presenter.GetRunStatusPresenter().GetVusersStatesRowsAllExpanded();
        }

        /// <summary>
        /// Change Vusers state for specific group
        /// </summary>
        [WebMethod(true)]
        public bool ChangeVusersState(int runId, VusersOperationType operationType, short vusersNum, string group, string lg, int column)
        {
            // Validates the request and asks the run status presenter to move Vusers of a group,
            // optionally limited to one load generator, out of the state shown in the given
            // column.
            Presenter presenter = PresenterManager.GetMainPresenter(runId);

            // A column can map to several Vuser states, but only the first is used as the source
            // state of the operation.
            var fromStatesArr = VusersStatesColumns.GetAllVuserStatesForColumn(column);
            var fromState = fromStatesArr[0];
            // Requests with an unknown source state, no operation, or a count of zero are logged
            // at debug level and rejected with false before anything reaches the presenter.
            if (VuserState.VUSER_STATE_UNKNOWN == fromState || VusersOperationType.None == operationType || vusersNum == 0)
            {
                _logger.Debug($"Unable to change vuser state! operationType:{operationType}, numVusers:{vusersNum}, fromState:{fromState}");
                return false;
            }

            // An empty or null lg builds group-wide parameters; otherwise the operation is
            // restricted to that load generator within the group.
            var opParams = string.IsNullOrEmpty(lg)?new OnlineVusersOperationParams(group, vusersNum):new OnlineVusersOperationParams(group, lg, vusersNum);
            presenter.GetRunStatusPresenter().ChangeVusersState(operationType, opParams, fromState);

            return true;
        }

        /// <summary>
        /// Returns one page of detailed output messages plus the total count for the filter; the
        /// request must be created on the presenter before the messages and count are read, since
        /// both reads depend on it.
        /// </summary>
        [WebMethod(true)]
        public ClientDetailedMessagesData GetRunMessagesData(ClientDetailedMessagesFilter filter)
        {
            IEnumerable<ClientDetailedMessage> messages;
            long totalCount = 0;
            // A null filter yields an empty message list with total 0 and touches no presenter.
            if (filter != null)
            {
                Presenter presenter = PresenterManager.GetMainPresenter(filter.RunId);

                //sets all changes
                presenter.CreateNewDetailedRequest(filter);

                //gets the data
                messages = presenter.GetClientDetailedMessages();

                //gets the total count
                totalCount = presenter.DetailedMessageTotalCount;
            }
            else
                messages = new List<ClientDetailedMessage>();


            // TotalMessages comes from the count the presenter holds after the request, not from
            // the length of Messages.
            return new ClientDetailedMessagesData { Messages = messages, TotalMessages = totalCount };
        }

        /// <summary>
        /// Gives only the detailed-message total for a filter; it fills the same
        /// DetailedMessageTotalCount property that GetRunMessagesData reads, and returns 0 for a
        /// null filter.
        /// </summary>
        [WebMethod(true)]
        public long GetRunMessagesTotalCount(ClientDetailedMessagesFilter filter)
        {
            long totalCount = 0;
            if (filter != null)
            {
                Presenter presenter = PresenterManager.GetMainPresenter(filter.RunId);

                //gets the total count
                presenter.CreateNewTotalCountRequest(filter);
                totalCount = presenter.DetailedMessageTotalCount;
            }

            return totalCount;
        }

        /// <summary>
        /// Same request-then-read sequence as GetRunMessagesData, but for aggregated messages and
        /// their own total; a null filter again returns an empty list and 0.
        /// </summary>
        [WebMethod(true)]
        public ClientAggregatedMessagesData GetAggregatedRunMessagesData(ClientDetailedMessagesFilter filter)
        {
            IEnumerable<ClientAggregatedMessage> messages;
            long totalCount = 0;
            if (filter != null)
            {
                Presenter presenter = PresenterManager.GetMainPresenter(filter.RunId);

                //sets all changes
                presenter.CreateNewAggregatedRequest(filter);

                //gets the data
                messages = presenter.GetClientAggregatedMessages();

                //gets the total count
                totalCount = presenter.AggregatedMessageTotalCount;
            }
            else
                messages = new List<ClientAggregatedMessage>();


            return new ClientAggregatedMessagesData { Messages = messages, TotalMessages = totalCount };
        }

        /// <summary>
        /// Clears the run's stored output messages; returns false when no presenter exists for
        /// runId, otherwise the presenter's own result.
        /// </summary>
        [WebMethod(true)]
        public bool ClearOutputMessages(int runId)
        {
            bool success = false;
            
            Presenter presenter = PresenterManager.GetMainPresenter(runId);
            if (presenter != null)
                success = presenter.ClearOutputMessagesData();

            return success;
        }

        /// <summary>
        /// Returns one page of the transactions table, using offset and length for paging and sort
        /// and filter strings passed through unchanged.
        /// </summary>
        [WebMethod(true)]
        public ClientOnlineTransactionData GetRunTransactionsData(int runId, int offset, int length, string sort, string filter)
        {
            // Pre-built empty result that is returned as is if the presenter call throws, so the
            // client gets an empty table and the error only appears in the log.
            ClientOnlineTransactionData transactionsData = new ClientOnlineTransactionData();

            try
            {
                transactionsData = PresenterManager.GetMainPresenter(runId).GetTransactionsPresenter().GetClientTransactions(offset, length, sort, filter);
            }
            catch (Exception ex)
            {
                _logger.Error("GetRunTransactionsData: ", ex);
            }

            return transactionsData;
        }

        /// <summary>
        /// Collects the three stored tab filters (graphs, groups, transactions) into one object;
        /// returns null when the run has no main presenter.
        /// </summary>
        [WebMethod(true)]
        public ClientRunDashboardFilter GetRunDashboardFilter(int runId)
        {
            ClientRunDashboardFilter filter = null;
            Presenter presenter = PresenterManager.GetMainPresenter(runId);
            if (presenter != null)
            {
                filter = new ClientRunDashboardFilter
                {
                    GraphsFilterValue = presenter.GetGraphsPresenter().GlobalGraphsFilter,
                    GroupsFilterValue = presenter.GetRunStatusPresenter().VusersStateFilterValue,
                    TransactionsFilterValue = presenter.GetTransactionsPresenter().TransactionsFilterValue
                };
            }
            return filter;
        }

        /// <summary>
        /// Applies all three tab filters at once; groups and transactions go through their update
        /// methods, while the graphs filter is a plain property assignment, as in SetFilterValue.
        /// </summary>
        [WebMethod(true)]
        public bool SetRunDashboardFilter(int runId, ClientRunDashboardFilter filter)
        {
            bool success = true;
            Presenter presenter = PresenterManager.GetMainPresenter(runId);
            if (presenter != null)
            {
                presenter.GetGraphsPresenter().GlobalGraphsFilter = filter.GraphsFilterValue;
                presenter.GetRunStatusPresenter().UpdateVusersStateFilter(filter.GroupsFilterValue);
                presenter.GetTransactionsPresenter().UpdateTransactionFilter(filter.TransactionsFilterValue);

                success = true;
            }

            return success;
        }

        /// <summary>
        /// Reads the stored filter of one dashboard tab; the messages tab and any unknown index
        /// return an empty string.
        /// </summary>
        [WebMethod(true)]
        public string GetFilterValue(int runId, int tabIndex)
        {
            Presenter presenter = PresenterManager.GetMainPresenter(runId);
            string filter = string.Empty;
            switch (tabIndex)
            {
                case GRAPHS_TAB_VALUE: filter = presenter.GetGraphsPresenter().GlobalGraphsFilter;
                    break;
                case GROUPS_TAB_VALUE: filter = presenter.GetRunStatusPresenter().VusersStateFilterValue;
                    break;
                case TRANSACTIONS_TAB_VALUE: filter = presenter.GetTransactionsPresenter().TransactionsFilterValue;
                    break;
                case MESSAGES_TAB_VALUE:
                    break;
            }

            return filter;
        }

        /// <summary>
        /// Stores a filter for one dashboard tab; when no presenter exists, or the index is the
        /// messages tab or unknown, nothing is stored.
        /// </summary>
        [WebMethod(true)]
        public void SetFilterValue(int runId, int tabIndex, string value)
        {
            Presenter presenter = PresenterManager.GetMainPresenter(runId);

            if (presenter == null)
                return;

            switch (tabIndex)
            {
                case GRAPHS_TAB_VALUE:
                    presenter.GetGraphsPresenter().GlobalGraphsFilter = value;
                    break;
                case GROUPS_TAB_VALUE:
                    presenter.GetRunStatusPresenter().UpdateVusersStateFilter(value);
                    break;
                case TRANSACTIONS_TAB_VALUE:
                    presenter.GetTransactionsPresenter().UpdateTransactionFilter(value);
                    break;
                case MESSAGES_TAB_VALUE:
                    break;
            }
        }

        /// <summary>
        /// Adds a graph to the layout (select) or removes it (deselect), handling merged graphs by
        /// their child id, the twelve-graph limit, and selection restore after removal; returns the
        /// refreshed client model.
        /// </summary>
        [WebMethod(true)]
        public ClientOnlineData ToggleGraph(int runId, string graphId, bool select, bool isMergedGraph, string graphIdToReplace, bool isReplacedByMergedGraph)
        {
            IToolbarPresenter toolbarPresenter = PresenterManager.GetMainPresenter(runId).GetToolbarPresenter();
            IGraphListPresenter graphListPresenter = PresenterManager.GetMainPresenter(runId).GetGraphListPresenter();
            IGraphsPresenter graphsPresenter = PresenterManager.GetMainPresenter(runId).GetGraphsPresenter();

            // The toolbar's count of visible graphs drives every branch below and is written back
            // through ChangeNumberOfGraphs.
            int visibleGraphsCount = toolbarPresenter.VisibleGraphsCount;

            if (select) // is selected
            {
                // Below the limit, the layout grows by one slot first and the new graph then
                // replaces a target. With no target given, the target is the last visible graph,
                // read after the count change.
                if (visibleGraphsCount < MAX_GRAPHS_IN_LAYOUT)
                {
                    visibleGraphsCount++;
                    toolbarPresenter.ChangeNumberOfGraphs(visibleGraphsCount);
                    // A merged target is translated to its child in the layout, or its first child
                    // if none is visible.
                    if (string.IsNullOrEmpty(graphIdToReplace))
                        graphIdToReplace = graphsPresenter.GetVisibleGraphs().Last().ID;
                    else if (isReplacedByMergedGraph)
                        graphIdToReplace = GetDefaultMergedGraphChildIdForLayout(runId, graphIdToReplace);

                    // A merged graph being added is represented by its child in the layout, or by
                    // its first child.
                    if (isMergedGraph)
                        graphId = GetDefaultMergedGraphChildIdForLayout(runId, graphId);

                    graphListPresenter.ReplaceGraph(graphId, graphIdToReplace);
                }
                else
                {
                    // At the limit the layout keeps its size, so the new graph takes the place of
                    // the given target or, with none given, of the currently selected graph.
                    if (string.IsNullOrEmpty(graphIdToReplace))
                        graphIdToReplace = graphListPresenter.GetSelectedGraph().ID;
                    else if (isReplacedByMergedGraph)
                        graphIdToReplace = GetDefaultMergedGraphChildIdForLayout(runId, graphIdToReplace);

                    if(isMergedGraph)
                        graphId = GetDefaultMergedGraphChildIdForLayout(runId, graphId);

                    graphListPresenter.ReplaceGraph(graphId, graphIdToReplace);
                }
            }
            else
            {
                // The merged id is translated before the comparisons below, which work on child
                // graph ids.
                if (isMergedGraph)
                    graphId = GetDefaultMergedGraphChildIdForLayout(runId, graphId);

                // With a single visible graph the removal is ignored, so the layout never drops to
                // zero graphs.
                if (visibleGraphsCount > 1)
                {
                    // -1 means the removed graph was not the selected one and no selection restore
                    // is needed.
                    int? selectedIndex = -1;
                    if (graphListPresenter.GetSelectedGraph().ID == graphId)
                    {
                        //store selected graph id the index and restore it after
                        selectedIndex = graphsPresenter.GetVisibleGraphs().
                                             Select((g) => g.ID).
                                             IndexOf((g) => g.Equals(graphId));
                    }

                    // The graph to remove is first swapped into the last position, so reducing the
                    // count below drops exactly that graph.
                    if (graphsPresenter.GetVisibleGraphs().Last().ID != graphId)
                        graphListPresenter.ReplaceGraphsPositionOnVisibleGraphs(graphId, graphsPresenter.GetVisibleGraphs().Last().ID);

                    // Example with 4 visible graphs: removing the selected one at index 1 swaps it
                    // with index 3, and since 1 < 3 the graph now at index 1 becomes selected.
                    // Removing the selected last graph (index 3) selects index 2.
                    if (selectedIndex > -1) //restore selection if needed and possible
                        graphListPresenter.SelectGraph(((int) (selectedIndex) < visibleGraphsCount - 1) ? graphsPresenter.GetVisibleGraphs()[((int) selectedIndex)].ID : graphsPresenter.GetVisibleGraphs()[(visibleGraphsCount - 2)].ID);

                    // The count is lowered only after the swap and the selection restore, so the
                    // indexes above still refer to the full layout.
                    visibleGraphsCount--;
                    toolbarPresenter.ChangeNumberOfGraphs(visibleGraphsCount);
                }
            }

            Presenter presenter = PresenterManager.GetMainPresenter(runId);
            // For offline runs, adding a graph also refreshes the graph list and online data so
            // the new graph has data to show.
            if (presenter.IsOffline && select)
            {
                presenter.GetGraphListPresenter().RefreshGraphListData();
                presenter.GetRunViewPresenter().RefreshOnlineData();
            }

            // The client model is built with no merged graph selected and data-change checks
            // ignored.
            return PresenterManager.GetMainPresenter(runId).GetGraphsPresenter().GetClientData(null, true);
        }

        /// <summary>
        /// Flips the expanded or collapsed state of a category in the graph list tree.
        /// </summary>
        [WebMethod(true)]
        public void ToggleCategory(int runId, string categoryName)
        {
            PresenterManager.GetMainPresenter(runId).GetGraphListPresenter().ToggleCategory(categoryName);
        }

        /// <summary>
        /// Provides the run start as milliseconds since 1970-01-01, the run itself and, for offline
        /// runs, the summary thresholds; offline runs also get their session reopened on each call.
        /// </summary>
        [WebMethod(true)]
        public object GetSettingsForOnline(int runId)
        {
            Presenter presenter = PresenterManager.GetMainPresenter(runId);
            IRunDataPresenter runDataPresenter = presenter.GetRunDataPresenter();
            // The QC run id is read from the presenter so the same run can be found in the
            // session's runs list.
            int qcRunId = presenter.QcRunId;
            IRun run = TypedSession.iPCPresenter.GetRunsPresenter().Get(qcRunId);
            double timeOffset = 0;
            bool sessionIsAlive = true;
            ClientOfflineSummaryData summaryData = null;
            if (run != null)
            {
                // Offline runs need a live offline session before summary data can be read; if
                // reopening fails, sessionIsAlive is false and thresholds stays null.
                if (presenter.IsOffline)
                {
                    sessionIsAlive = KeepOfflineSessionAlive(qcRunId);
                    if (sessionIsAlive)
                    {
                        // The passed and failed transaction totals from the summary are copied
                        // onto the run. TryParse leaves 0 in each total when its text is not a
                        // number.
                        summaryData = runDataPresenter.GetOfflineSummaryData(run);
                        double passedTransactions;
                        double.TryParse(summaryData.PassedTransactionsNum.ValueText, out passedTransactions);
                        run.TotalPassedTransactions = passedTransactions;
                        double failedTransactions;
                        double.TryParse(summaryData.FailedTransactionsNum.ValueText, out failedTransactions);
                        run.TotalFailedTransactions = failedTransactions;
                    }
                }

                // The offset is the start time minus 1970-01-01 with no time-zone adjustment; a
                // start of 1970-01-01 00:00:01 gives 1000.
                var startTime = run.StartTime;
                var lengthInMilliseconds = startTime.Subtract(new DateTime(1970, 1, 1));

                timeOffset = lengthInMilliseconds.TotalMilliseconds;
            }
            // A start time before 1970, such as a default DateTime, gives a negative span, which
            // is clamped to 0; a missing run also leaves 0.
            if (timeOffset < 0)
                timeOffset = 0;
            
            // Anonymous object, so the client receives the properties timeOffset, run, thresholds
            // and sessionIsAlive.
            return new {timeOffset, run, thresholds = summaryData, sessionIsAlive = sessionIsAlive};
        }

        /// <summary>
        /// Translates a QC run id into the run id used by the presenters, through the run context
        /// cache.
        /// </summary>
        [WebMethod(true)]
        public int GetRunId(int qcRunId)
        {
            return RunCacheManager.Instance.GetRunContextByQCRunId(qcRunId).Id;
        }

        /// <summary>
        /// Bundles the run's lifecycle flags for client polling; isCollating is true only while the
        /// run state is RUN_ENDING.
        /// </summary>
        [WebMethod(true)]
        public object GetRunStatus(int runId)
        {
            IMainPresenter iMainPresenter = PresenterManager.GetMainPresenter(runId).GetMainPresenter();

            // The goal message comes from the main presenter cast to IRunDataPresenter; when the
            // cast gives null, the helper's catch turns the failure into an empty message.
            return new
            {
                isStopping = iMainPresenter.IsStoppingState,
                isOffline = iMainPresenter.IsOffline,
                isFinished = iMainPresenter.IsFinishedState,
                runEndingSoon = iMainPresenter.RunEndingSoon,
                isCollating = iMainPresenter.GetRunState() == RunStatus.RUN_ENDING,
                goalTargetUnreachableMessage = GetGoalTargetUnreachableMsg(iMainPresenter as IRunDataPresenter, runId)
            };
        }
        
        [WebMethod(true)]
        public ClientOnlineSummaryData GetOnlineSummaryData(int runId)
        {
            //Refresh RunStatus and RunData before getting OnlineSummaryData because the data from the offLine files takes considerable time
            var presenter = PresenterManager.GetMainPresenter(runId);
            presenter.GetRunStatusPresenter().RefreshRunStatusData();
            presenter.GetRunDataPresenter().RefreshRunData();
            return presenter.GetRunDataPresenter().GetOnlineSummaryData();
        }

        /// <summary>
        /// Central refresh used by most graph-changing methods: reloads the graph list and online
        /// data, optionally selects a merged graph, then builds the client model.
        /// </summary>
        [WebMethod(true)]
        public ClientOnlineData GetGraphsData(int runId, bool ignoreDataChange, string selectedMergedGraphId)
        {
            PresenterManager.GetMainPresenter(runId).GetGraphListPresenter().RefreshGraphListData();
            PresenterManager.GetMainPresenter(runId).GetRunViewPresenter().RefreshOnlineData();
            // Selecting the merged graph before building the model lets its child selection show
            // in the returned data.
            if (selectedMergedGraphId != null)
                SetSelected(runId, selectedMergedGraphId, null, true);

            // ignoreDataChange is passed through; the editor flows pass the merged id so the model
            // marks that merged graph as selected.
            return PresenterManager.GetMainPresenter(runId).GetGraphsPresenter().GetClientData(selectedMergedGraphId, ignoreDataChange);
        }

        /// <summary>
        /// Applies a legend filter to one graph, or to a merged graph when isMergedGraph is set;
        /// the null-valued flags are passed through unchanged.
        /// </summary>
        [WebMethod(true)]
        public ClientLegendData UpdateFilter(int runId, string graphId, bool isMergedGraph, string filter, bool? isFilterVisible, bool? isFilterHasAnomaly)
        {
            return PresenterManager.GetMainPresenter(runId).GetLegendPresenter().UpdateFilter(graphId, isMergedGraph, filter, isFilterVisible, isFilterHasAnomaly);
        }
        
        /// <summary>
        /// Stores the filter as the graphs-tab value, applies it to each listed graph's legend and
        /// then to the global legend state, returning one legend result per input entry in input
        /// order.
        /// </summary>
        [WebMethod(true)]
        public ClientLegendData[] UpdateGlobalFilter(int runId, string[] graphIds, string filter, bool? isFilterVisible, bool? isFilterHasAnomaly)
        {
            SetFilterValue(runId, GRAPHS_TAB_VALUE, filter);
            ILegendPresenter legendPresenter = PresenterManager.GetMainPresenter(runId).GetLegendPresenter();
            var res = new List<ClientLegendData>();

            foreach (var graph in graphIds)
            {
                // Entries are "graphId|||flag"; a missing or unparsable flag leaves isMergedGraph
                // false, so "g3" and "g3|||maybe" are treated as plain graphs.
                var graphIdAndIsItMergedGraph = StringEx.Split(graph, new[] { "|||" }).ToArray();
                bool isMergedGraph = false;
                if (graphIdAndIsItMergedGraph.Length > 1)
                    bool.TryParse(graphIdAndIsItMergedGraph[1], out isMergedGraph);
                res.Add(legendPresenter.UpdateFilter(graphIdAndIsItMergedGraph[0], isMergedGraph, filter, isFilterVisible, isFilterHasAnomaly));
            }

            // The global update runs after the per-graph updates.
            legendPresenter.UpdateGlobalFilter(filter, isFilterVisible, isFilterHasAnomaly);

            return res.ToArray();
        }

        /// <summary>
        /// Passes a legend paging or sorting request for one graph; null page or sort values are
        /// passed through unchanged.
        /// </summary>
        [WebMethod(true)]
        public ClientLegendData LegendCommand(int runId, string graphId, bool isMergedGraph, int? currentPage, SortByColumn? sortByColumn)
        {
            return PresenterManager.GetMainPresenter(runId).GetLegendPresenter().LegendCommand(graphId, isMergedGraph, currentPage, sortByColumn);
        }

        /// <summary>
        /// Filters the legend of the merged graph editor down to the given child graph ids.
        /// </summary>
        [WebMethod(true)]
        public ClientGraphBoxData UpdateFilterMergedGraphEditorLayout(int runId, string mergedGraphId, string[] graphIdsToFilter)
        {
            return PresenterManager.GetMainPresenter(runId).GetLegendPresenter().UpdateFilterMergedGraphEditorLayout(mergedGraphId, graphIdsToFilter);
        }

        /// <summary>
        /// Releases main presenters that the session marks as inactive, letting the client free
        /// server memory.
        /// </summary>
        [WebMethod(true)]
        public void KillOldPresenters()
        {
            PresenterManager.FreeInactiveMainPresentersFromSession();
        }

        /// <summary>
        /// Reopens an offline session for a finished run and registers a fresh configured main
        /// presenter for it; returns false only when something throws, and true without doing
        /// anything when the run is not found.
        /// </summary>
        [WebMethod(true)]
        public bool KeepOfflineSessionAlive(int qcRunId)
        {
            bool keepAlive = true;
            try
            {
                IRun run = TypedSession.iPCPresenter.GetRunsPresenter().Get(qcRunId);
                ExecutionManager execMng = new ExecutionManager();
                if (run != null)
                {
                    int sessionId;
                    // The session is started with the QC run id, together with the run's test and
                    // controller, and sessionId receives the new session's id.
                    execMng.StartOfflineSession(qcRunId/*we need to check for sla in the script, no the pcRunId*/, run.TestId, run.ControllerName, out sessionId);
                    // Only a positive session id leads to a new main presenter built from the
                    // test, session, QC run id, controller and current project, then configured
                    // for the run.
                    if (sessionId > 0)
                    {
                        string projectName = AppContext.Current.Project;

                        OnlineServiceHelper.ConfigurePresenter(PresenterManager.CreateMainPresenter(run.TestId, sessionId,
                            qcRunId, run.ControllerName, projectName), run);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failure is reported to callers such as GetSettingsForOnline through the false
                // result, with the exception only logged.
                keepAlive = false;
                _logger.Error(ex);
            }

            return keepAlive;
        }

        /// <summary>
        /// Forces an immediate time-range update on the run's data storage; any exception is
        /// swallowed so history requests still return whatever ranges are available.
        /// </summary>
        private void RefreshOnlineTimeRangeData(int runId)
        {
            var presenter = PresenterManager.GetMainPresenter(runId);
            try
            {
                presenter.DataStorageHndlr.DataStorage.ImmediateTimeRangeUpdate();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns one measurement's client data for a graph, or for a merged graph when
        /// isMergedGraph is set.
        /// </summary>
        [WebMethod(true)]
        public ClientGraphMeasurement GetMeasurement(int runId, string graphId, string msrId, bool isMergedGraph)
        {
            return PresenterManager.GetMainPresenter(runId).GetGraphsPresenter().GetClientMeasurement(graphId, msrId, isMergedGraph);
        }

        /// <summary>
        /// Returns history ranges for several graphs; the list it returns comes from the second
        /// range pass, made after the time-range update.
        /// </summary>
        [WebMethod(true)]
        public ClientGraphHistoryView[] GetHistoryDataAll(int runId, string[] graphsRequestData)
        {
            GetRangeForAllGraphs(runId, graphsRequestData);
            // this is a sync call and I don't want to load range query here
            RefreshOnlineTimeRangeData(runId);

            return GetRangeForAllGraphs(runId, graphsRequestData).ToArray();
        }

        /// <summary>
        /// Parses each request entry and asks the graphs presenter for that graph's time range,
        /// returning one view per entry that produced a range.
        /// </summary>
        private List<ClientGraphHistoryView> GetRangeForAllGraphs(int runId, string[] graphsRequestData)
        {
            IGraphsPresenter graphsPresenter = PresenterManager.GetMainPresenter(runId).GetGraphsPresenter();

            List<ClientGraphHistoryView> result = new List<ClientGraphHistoryView>();
            foreach (string requestData in graphsRequestData)
            {
                // Each entry must have four parts, "graphId|||timeRange|||isOnlyDelta|||isMerged",
                // such as "g1|||r|||True|||False"; fewer parts give an index error and non-boolean
                // flags make bool.Parse throw.
                string[] requestDataArray = StringEx.Split(requestData, new[] { "|||" }).ToArray();
                string graphId = requestDataArray[0];
                string timeRange = requestDataArray[1];
                bool isOnlyDelta = bool.Parse(requestDataArray[2]);
                bool isMergedGraph = bool.Parse(requestDataArray[3]);

                ClientGraphHistoryView range = graphsPresenter.GetTimeRange(graphId, timeRange, isOnlyDelta, isMergedGraph);
                // Skipped entries make the result shorter than the input, so the client cannot
                // match results to requests by position.
                if (range != null) // can be null if graphs were changed now on server
                    result.Add(range);
            }

            return result;
        }

        /// <summary>
        /// Builds a history view limited to the requested measurement ids, using a delta-only
        /// range; returns null when the graph has no range.
        /// </summary>
        [WebMethod(true)]
        public ClientGraphHistoryView InitHistoryViewMeasurements(int runId, string graphId, string[] msrIds, string timeRange, bool isMergedGraph)
        {
            ClientGraphHistoryView range = PresenterManager.GetMainPresenter(runId).GetGraphsPresenter().GetTimeRange(graphId, timeRange, true, isMergedGraph);
            if (range == null)
                return null;

            List<ClientGraphMeasurementData> topMeasurements = new List<ClientGraphMeasurementData>();
            List<ClientGraphMeasurementData> bottomMeasurements = new List<ClientGraphMeasurementData>();

            // Results follow the order of msrIds; ids missing from the top or bottom series are
            // skipped there, and a repeated id is added again.
            foreach (var id in msrIds)
            {
                ClientGraphMeasurementData topMeasurement = range.Top.FirstOrDefault(m => m.ID == id);
                if (topMeasurement != null)
                    topMeasurements.Add(topMeasurement);
                ClientGraphMeasurementData bottomMeasurement = range.Bottom.FirstOrDefault(m => m.ID == id);
                if (bottomMeasurement != null)
                    bottomMeasurements.Add(bottomMeasurement);
            }

            return new ClientGraphHistoryView(graphId, topMeasurements.ToArray(), bottomMeasurements.ToArray());
        }

        /// <summary>
        /// Like GetMergedGraphChildIdInLayout, but falls back to the merged graph's first child
        /// when no child is visible.
        /// </summary>
        private string GetDefaultMergedGraphChildIdForLayout(int runId, string mergedGraphId)
        {
            return GetMergedGraphChildIdInLayout(runId, mergedGraphId, true);
        }

        /// <summary>
        /// Finds which child of a merged graph currently sits in the layout, so a merged id can be
        /// mapped to a real graph id.
        /// </summary>
        private string GetMergedGraphChildIdInLayout(int runId, string mergedGraphId, bool returnDefault = false)
        {
            IGraphsPresenter graphsPresenter = PresenterManager.GetMainPresenter(runId).GetGraphsPresenter();
            List<IGraph> visibleGraphs = graphsPresenter.GetVisibleGraphs();
            IGraph[] mergedGraphChild = graphsPresenter.GetMergedGraph(mergedGraphId).GetGraphsForServer();

            // Visible graphs drive the outer loop, so with visible [A, B, C] and children [C, B]
            // the result is B, the child that comes first in the layout.
            foreach (IGraph vGraph in visibleGraphs)
            {
                foreach (IGraph graph in mergedGraphChild)
                {
                    if (graph.ID == vGraph.ID)
                        return graph.ID;
                }
            }
            
            // With returnDefault and a merged graph that has no children, First() throws
            // InvalidOperationException; without returnDefault the result is null.
            return returnDefault ? mergedGraphChild.First().ID : null;
        }

        /// <summary>
        /// Makes a graph and optionally one of its measurements the current selection; for merged
        /// graphs it picks the child graph that should carry the selection.
        /// </summary>
        [WebMethod(true)]
        public void SetSelected(int runId, string graphId, string measurementId, bool isMergedGraph = false)
        {
            IGraphsPresenter graphsPresenter = PresenterManager.GetMainPresenter(runId).GetGraphsPresenter();

            if (isMergedGraph)
            {
                MergedGraph mergedGraph = graphsPresenter.GetMergedGraph(graphId);
                string newSelectedChildMergedGraphId;
                // Recorded before any new selection so the previously visible child can be
                // deselected below.
                string currentSelectedChildMergedGraphInLayout = GetMergedGraphChildIdInLayout(runId, graphId); //null if not in layout
                // A measurement id picks the child that owns that measurement, or null if no child
                // has it; without one, the child in layout or the first child is used.
                if (!string.IsNullOrEmpty(measurementId))
                {
                    newSelectedChildMergedGraphId = GetGraphIdByMeasurementId(mergedGraph.GetGraphsForServer().ToList(), measurementId);
                }
                else
                {
                    newSelectedChildMergedGraphId = GetDefaultMergedGraphChildIdForLayout(runId, graphId);
                }
                
                // When a child is visible and differs from the target, the visible child is first
                // called with a null measurement, then the target child is selected with the
                // measurement.
                if (currentSelectedChildMergedGraphInLayout != null)//case selected child mergedGrpah is visible
                {
                    if (currentSelectedChildMergedGraphInLayout == newSelectedChildMergedGraphId)
                        graphsPresenter.SelectGraphWithMeasurement(newSelectedChildMergedGraphId, measurementId);
                    else
                    {
                        graphsPresenter.SelectGraphWithMeasurement(currentSelectedChildMergedGraphInLayout, null);
                        graphsPresenter.SelectGraphWithMeasurement(newSelectedChildMergedGraphId, measurementId);
                    }
                }
                else//case selected child mergedGraph isn't visible
                {
                    // With no child in the layout, the target child is selected directly.
                    graphId = newSelectedChildMergedGraphId;
                    graphsPresenter.SelectGraphWithMeasurement(graphId, measurementId);
                }
            }
            else
            {
                graphsPresenter.SelectGraphWithMeasurement(graphId, measurementId);
            }
        } 

        /// <summary>
        /// Returns the id of the first graph in list order whose measurements include
        /// measurementId; a null id or no match gives null.
        /// </summary>
        private string GetGraphIdByMeasurementId(List<IGraph> graphs, string measurementId)
        {
            if (measurementId == null)
            {
                return null;
            }

            // Each graph's measurement list is read once per graph; the first matching graph stops
            // the search.
            return graphs.Select(graph => new { graph, mesurements = graph.GetAllMeasurementsList() })
                .Where(a => a.mesurements.Any(mesurement => mesurement.ID == measurementId))
                .Select(a => a.graph.ID)
                .FirstOrDefault();
        }

        /// <summary>
        /// The show, hide, sleeve, bold, favorite and color methods below all select the graph and
        /// measurement first so the legend presenter acts on the current graph; the legend
        /// presenter is fetched before SetSelected but used after it.
        /// </summary>
        [WebMethod(true)]
        public ClientMeasurementRequest ShowMeasurement(int runId, string graphId, string measurementId, bool isMergedGraph)
        {
            ILegendPresenter legendPresenter = PresenterManager.GetMainPresenter(runId).GetLegendPresenter();
            SetSelected(runId, graphId, measurementId, isMergedGraph);

            return legendPresenter.ShowMeasurement(measurementId);
        }

        [WebMethod(true)]
        public ClientMeasurementRequest ShowMeasurementSleeve(int runId, string graphId, string measurementId, bool isMergedGraph)
        {
            ILegendPresenter legendPresenter = PresenterManager.GetMainPresenter(runId).GetLegendPresenter();
            SetSelected(runId, graphId, measurementId, isMergedGraph);

            return legendPresenter.ShowMeasurementSleeve(measurementId);
        }

        [WebMethod(true)]
        public ClientMeasurementRequest HideMeasurementSleeve(int runId, string graphId, string measurementId, bool isMergedGraph)
        {
            ILegendPresenter legendPresenter = PresenterManager.GetMainPresenter(runId).GetLegendPresenter();
            SetSelected(runId, graphId, measurementId, isMergedGraph);

            return legendPresenter.HideMeasurementSleeve(measurementId);
        }

        [WebMethod(true)]
        public ClientMeasurementRequest HideMeasurement(int runId, string graphId, string measurementId, bool isMergedGraph)
        {
            ILegendPresenter legendPresenter = PresenterManager.GetMainPresenter(runId).GetLegendPresenter();
            SetSelected(runId, graphId, measurementId, isMergedGraph);

            return legendPresenter.HideMeasurement(measurementId);
        }

        [WebMethod(true)]
        public ClientMeasurementRequest BoldMeasurement(int runId, string graphId, string measurementId, bool isMergedGraph)
        {
            ILegendPresenter legendPresenter = PresenterManager.GetMainPresenter(runId).GetLegendPresenter();
            SetSelected(runId, graphId, measurementId, isMergedGraph);

            return legendPresenter.BoldMeasurement(measurementId);
        }

        /// <summary>
        /// Advances a measurement through a cycle driven by the client's current state: 0 leads to
        /// bold, 1 to hidden, 2 to shown again.
        /// </summary>
        [WebMethod(true)]
        public ClientMeasurementRequest SetMeasurmentNextState(int runId, string graphId, string measurementId, int currentState, bool isMergedGraph)
        {
            ClientMeasurementRequest measurement = null;

            // Any other state value matches no case and returns null without changing anything.
            switch (currentState)
            {
                case 0: measurement = BoldMeasurement(runId, graphId, measurementId, isMergedGraph);
                    break;
                case 1: measurement = HideMeasurement(runId, graphId, measurementId, isMergedGraph);
                    break;
                case 2: measurement = ShowMeasurement(runId, graphId, measurementId, isMergedGraph);
                    break;
            }

            return measurement;
        }

        [WebMethod(true)]
        public ClientMeasurementRequest ShowOnlyGivenMeasurement(int runId, string graphId, string measurementId, bool isMergedGraph)
        {
            SetSelected(runId, graphId, measurementId, isMergedGraph);
            return PresenterManager.GetMainPresenter(runId).GetLegendPresenter().ShowOnlyGivenMeasurement(measurementId);
        }
        
        /// <summary>
        /// Hide-all and the show or set-favorites calls pass a null measurement, so a merged
        /// graph's selection goes to its default child.
        /// </summary>
        [WebMethod(true)]
        public ClientMeasurementRequest HideAllMeasurements(int runId, string graphId, bool isMergedGraph)
        {
            SetSelected(runId, graphId, null, isMergedGraph);
            return PresenterManager.GetMainPresenter(runId).GetLegendPresenter().HideAllMeasurements();
        }

        [WebMethod(true)]
        public ClientMeasurementRequest SetMeasurementAsFavorite(int runId, string graphId, string measurementId, bool isMergedGraph)
        {
            SetSelected(runId, graphId, measurementId, isMergedGraph);
            return PresenterManager.GetMainPresenter(runId).GetLegendPresenter().SetMeasurementAsFavorite(measurementId);
        }

        [WebMethod(true)]
        public ClientMeasurementRequest RemoveMeasurementFromFavorites(int runId, string graphId, string measurementId, bool isMergedGraph)
        {
            SetSelected(runId, graphId, measurementId, isMergedGraph);
            return PresenterManager.GetMainPresenter(runId).GetLegendPresenter().RemoveMeasurementFromFavorites(measurementId);
        }

        [WebMethod(true)]
        public ClientMeasurementRequest ShowFavoriteMeasurements(int runId, string graphId, bool isMergedGraph)
        {
            SetSelected(runId, graphId, null, isMergedGraph);
            return PresenterManager.GetMainPresenter(runId).GetLegendPresenter().ShowFavoriteMeasurements();
        }

        [WebMethod(true)]
        public ClientMeasurementRequest SetMeasurmentsAsFavorites(int runId, string graphId, bool isMergedGraph)
        {
            SetSelected(runId, graphId, null, isMergedGraph);
            return PresenterManager.GetMainPresenter(runId).GetLegendPresenter().SetMeasurmentsAsFavorites();
        }

        /// <summary>
        /// Changes a measurement's color after selecting it; the color text is parsed as an HTML
        /// color, such as "#FF0000" or "Red".
        /// </summary>
        [WebMethod(true)]
        public void SetMeasurmentColor(int runId, string graphId, string measurementId, string newColor, bool isMergedGraph)
        {
            ILegendPresenter legendPresenter = PresenterManager.GetMainPresenter(runId).GetLegendPresenter();
            SetSelected(runId, graphId, measurementId, isMergedGraph);
            legendPresenter.ChangeMsrColor(measurementId, ColorTranslator.FromHtml(newColor));
        }

        /// <summary>
        /// Applies granularity, time display, scale and line style to one graph, its merged
        /// children, or every visible graph, then returns the refreshed model.
        /// </summary>
        [WebMethod(true)]
        public ClientOnlineData UpdateGraphsSettings(int runId, string graphId, int granularity, int timeDisplayType, int scaleType, int lineStyle, bool applyToAll, bool showDNS, bool isMergedGraph, bool isInEditor)
        {
            IToolbarPresenter toolbarPresenter = PresenterManager.GetMainPresenter(runId).GetToolbarPresenter();
            IGraphsPresenter graphsPresenter = PresenterManager.GetMainPresenter(runId).GetGraphsPresenter();
            List<IGraph> visibleGraphs = toolbarPresenter.GetVisibleGraphs();

            // True only if a visible graph with this id is a network graph; an id not in the
            // visible list, such as a merged id, gives false.
            bool isGraphNetwork =
                (from graph in visibleGraphs where graph.ID == graphId select graph is NetworkGraph).FirstOrDefault();
            
            List<string> graphIds = new List<string>();
            // A merged graph's settings go to all its children; if the merged graph is not found,
            // the list stays empty unless applyToAll fills it.
            if (isMergedGraph)
            {
                MergedGraph mergedGraph = graphsPresenter.GetMergedGraph(graphId);
                if (mergedGraph != null)
                    graphIds.AddRange(mergedGraph.GetGraphsForServer().Select(graph => graph.ID));
            }
            else
                graphIds.Add(graphId);

            // With applyToAll, each visible graph is added, and a visible graph duplicated for a
            // merged graph is replaced by all children of that merged graph.
            if (applyToAll)
            {
                foreach (IGraph graph in visibleGraphs)
                {
                    if (graph.IsDuplicatedForMergedGraph)
                    {
                        MergedGraph mergedGraph = graphsPresenter.GetMergedGraph(graph.MergedGraphId);
                        graphIds.AddRange(mergedGraph.GetGraphsForServer().Select(g => g.ID));
                    }
                    else
                        graphIds.Add(graph.ID);
                }

                // Distinct removes ids added twice, for example the requested graph that is also
                // visible.
                graphIds = graphIds.Distinct().ToList();
            }

            // Only the network overload carries showDNS; the integer settings are cast to the
            // model enums without range checks.
            if (isGraphNetwork)
            {
                toolbarPresenter.UpdateGraphsSettings(
                    graphIds.ToArray(),
                    granularity,
                    (IXVEVO.PC.Online.PresentationModel.Model.GraphTimeDisplayType)timeDisplayType,
                    (IXVEVO.PC.Online.PresentationModel.Model.GraphScaleType)scaleType,
                    (IXVEVO.PC.Online.PresentationModel.Model.GraphLineSyle)lineStyle,
                    showDNS);
            }
            else
            {
                toolbarPresenter.UpdateGraphsSettings(
                    graphIds.ToArray(),
                    granularity,
                    (IXVEVO.PC.Online.PresentationModel.Model.GraphTimeDisplayType)timeDisplayType,
                    (IXVEVO.PC.Online.PresentationModel.Model.GraphScaleType)scaleType,
                    (IXVEVO.PC.Online.PresentationModel.Model.GraphLineSyle)lineStyle);
            }

            // In the editor the graph id is passed as the selected merged graph so the editor's
            // graph stays selected in the returned model.
            if(isInEditor)
                return GetGraphsData(runId, true, graphId);

            return GetGraphsData(runId, true, null);
        }
        
        /// <summary>
        /// Applies one granularity through the toolbar presenter's granularity update and returns
        /// the refreshed model.
        /// </summary>
        [WebMethod(true)]
        public ClientOnlineData ChangeGranularity(int runId, int granularity)
        {
            PresenterManager.GetMainPresenter(runId).GetToolbarPresenter().UpdateGraphsGranularity(granularity);
            return GetGraphsData(runId, true, null);
        }

        /// <summary>
        /// Flips the presenter's IsClientGraphsUsed flag and returns its new value.
        /// </summary>
        [WebMethod(true)]
        public bool SwitchGraphs(int runId)
        {
            IGraphsPresenter graphsPresenter = PresenterManager.GetMainPresenter(runId).GetGraphsPresenter();
            graphsPresenter.IsClientGraphsUsed = !graphsPresenter.IsClientGraphsUsed;
            return graphsPresenter.IsClientGraphsUsed;
        }

        /// <summary>
        /// Renames a graph in every main and popup presenter of the run and returns an object with
        /// data, isSucceed and message; known naming errors map to resource messages.
        /// </summary>
        [WebMethod(true)]
        public object RenameGraph(int runId, string graphId, string graphNewName, bool isMergedGraph, bool isInEditor)
        {
            string errorMessage = "";

            IToolbarPresenter toolbarPresenter = PresenterManager.GetMainPresenter(runId).GetToolbarPresenter();
            try
            {
                // The rename is attempted only when the toolbar has a selected graph; otherwise
                // nothing is renamed and the call still reports success with fresh data.
                if (toolbarPresenter.GetSelectedGraph() != null)
                {
                    // Presenters are looked up by the toolbar's run id, and only main or popup
                    // presenters are cast to the toolbar interface and renamed, so their graph
                    // names stay in step.
                    foreach (var idPresenterPair in PresenterManager.GetRunPresenters(toolbarPresenter.RunId))
                    {
                        if (idPresenterPair.Value.IsMainPresenter || idPresenterPair.Value.IsOnlinePopupPresenter)
                        {
                            ((IToolbarPresenter)idPresenterPair.Value).RenameGraph(graphId, graphNewName, isMergedGraph);
                        }
                    }
                }

                // In the editor the renamed graph's id is passed as the selected merged graph id.
                return new
                {
                    data = GetGraphsData(runId, true, isInEditor ? graphId : null),
                    isSucceed = true,
                    message = errorMessage
                };
            }
            catch (GraphNameAlreadyExistsException gnaex)
            {
                _logger.Warn("Graph was not renamed!", gnaex);
                // Each catch picks a specific localized message; when the resource lookup returns
                // null, the message stays empty.
                var msg = Resources.JSResource.ErrorMessageGraphNameAlreadyExists;
                if (msg != null)
                    errorMessage = msg;
            }
            catch (InvalidGraphNameException ignex)
            {
                _logger.Warn("Graph was not renamed!", ignex);
                var msg = Resources.JSResource.ErrorMessageGraphNameInvalid;
                if (msg != null)
                    errorMessage = msg;
            }
            catch (Exception ex)
            {
                _logger.Warn("Graph was not renamed!", ex);
                var msg = Resources.JSResource.ErrorMessageGraphName;
                if (msg != null)
                    errorMessage = msg;
            }

            // Every failure path returns null data with isSucceed false.
            return new
                {
                    data = (ClientOnlineData)null,
                    isSucceed = false,
                    message = errorMessage
                };
        }

        /// <summary>
        /// Selects a network graph and reports its DNS checkbox state and the breakdown options
        /// valid for it.
        /// </summary>
        [WebMethod(true)]
        public object RefreshNetworkControls(int runId, string graphId, string measurementId)
        {
            SetSelected(runId, graphId, measurementId, false);
            IToolbarPresenter toolbarPresenter = PresenterManager.GetMainPresenter(runId).GetToolbarPresenter();
            bool showDnsCheckBoxChecked = false;

            // Get selected NetworkGraph and showDnsCheckBoxChecked
            NetworkGraph selectedNetGraph = toolbarPresenter.GetVisibleGraphs().FirstOrDefault(g => g.ID == graphId) as NetworkGraph;

            // A graph that is not visible or not a network graph leaves the checkbox unchecked and
            // passes null for the breakdown query.
            if (selectedNetGraph != null)
                showDnsCheckBoxChecked = selectedNetGraph.ShowDNS;

            // Get valid breakdown options    
            var breakdownOptions = toolbarPresenter.GetValidBreakdownOptions(selectedNetGraph);
            // The breakdown controls are shown only when at least one option is valid.
            bool showBreakdownOptions = breakdownOptions.Length != 0;

            return new
            {
                showDnsCheckBoxChecked = showDnsCheckBoxChecked,
                showBreakdownOptions = showBreakdownOptions,
                hideOptions = breakdownOptions
            };
        }

        /// <summary>
        /// Switches a selected network graph to the breakdown view chosen by the client's action
        /// code, re-selects a measurement if the breakdown cleared it, and returns the graph's new
        /// display type.
        /// </summary>
        [WebMethod(true)]
        public object BreakToSegments(int runId, string graphId, string measurementId, int bDActionCode)
        {
            SetSelected(runId, graphId, measurementId, false);
            IToolbarPresenter toolbarPresenter = PresenterManager.GetMainPresenter(runId).GetToolbarPresenter();
            NetworkGraph selectedNetGraph = toolbarPresenter.GetSelectedGraph() as NetworkGraph;

            // Only network graphs are broken down; for other graphs the method still does the
            // measurement re-selection below.
            if (selectedNetGraph != null)
            {
                // Switch BreakDown Action
                switch ((NetworkBreakdownOptions)bDActionCode)
                {
                    case NetworkBreakdownOptions.Area:
                        // When the graph already shows a detailed area, a null measurement is
                        // passed instead of measurementId; the pie case below does the same for a
                        // detailed pie.
                        toolbarPresenter.ShowNetworkSegmentsAsArea(((Graph) selectedNetGraph).DisplayType == GraphDisplayType.DetailedArea ? null: measurementId);
                        break;
                    case NetworkBreakdownOptions.FullPath:
                        toolbarPresenter.ShowNetworkFullPath(); 
                        break;
                    case NetworkBreakdownOptions.Pie:
                        toolbarPresenter.ShowNetworkSegmentsAsPie(((Graph) selectedNetGraph).DisplayType == GraphDisplayType.DetailedPie ? null: measurementId);
                        break;
                    case NetworkBreakdownOptions.SupPath:
                        toolbarPresenter.ShowNetworkSupPath(measurementId);
                        break;
                    // Codes that match no option fall back to the full path view.
                    default:
                        toolbarPresenter.ShowNetworkFullPath();// Problem - no valid breakdown
                        break;
                }
            }

            // Select 1st measurement if empty measurementId i.e. selection is lost after breakdown
            ILegendPresenter legendPresenter = PresenterManager.GetMainPresenter(runId).GetLegendPresenter();
            Graph graph = toolbarPresenter.GetSelectedGraph();
            List<Measurement> mLst = legendPresenter.GetLegendData();
            // After a breakdown the graph may have no selected measurement; the first legend item
            // is selected then, if the legend has any.
            if (graph != null && (string.IsNullOrEmpty(graph.SelectedMsrID) && mLst.Count > 0))
                legendPresenter.SelectMeasurement(mLst[0].ID);

            // The model is rebuilt with data-change checks on, and the result is null when the
            // graph is no longer among the visible boxes.
            ClientGraphBoxData graphBox = GetGraphsData(runId, false, null).VisibleGraphs.FirstOrDefault(g => g.GraphProperties.ID == graphId);
            
            if (graphBox != null)
                return new { graphType = (int)graphBox.GraphProperties.DisplayType };

            return null;
        }

        /// <summary>
        /// Duplicates a stand-alone graph in the main and popup presenters and returns the
        /// refreshed model.
        /// </summary>
        [WebMethod(true)]
        public ClientOnlineData DuplicateGraph(int runId, string graphId)
        {
            DuplicateGraph(runId, graphId, null);
            //no need to return isGraphDuplicated because in the client side we nned only to refresh
            return GetGraphsData(runId, true, null);
        }

        /// <summary>
        /// Creates a merged graph whose first child is a duplicate of the given graph, shows it in
        /// the layout and returns the model with it selected.
        /// </summary>
        [WebMethod(true)]
        public ClientOnlineData CreateNewMergedGraph(int runId, string graphId)
        {
            // A new GUID string becomes the merged graph id; DuplicateGraph creates the merged
            // graph under this id.
            string mergedGraphId = Guid.NewGuid().ToString();
            Graph child = DuplicateGraph(runId, graphId, mergedGraphId); // creates mergedGraph and clear desired fields for the duplicated child
            // The duplicated child starts with an empty measurement filter and both filter flags
            // off.
            child.FilterMeasurement = "";
            child.IsFilterHasAnomaly = false;
            child.IsFilterVisible = false;

            // The merged graph is then added to the layout like any selected graph, with no
            // replacement target.
            ToggleGraph(runId, mergedGraphId, true, true, null, false);

            return GetGraphsData(runId, true, mergedGraphId);
        }

        /// <summary>
        /// Adds a duplicate of a graph to an existing merged graph, clears the duplicate's filters
        /// and aligns its settings with the merged graph.
        /// </summary>
        [WebMethod(true)]
        public ClientOnlineData AddGraphToMergedGraph(int runId, string graphId, string mergedGraphId)
        {
            Graph duplicatedGraphChild = DuplicateGraph(runId, graphId, mergedGraphId); // creates mergedGraph and clear desired fields for the duplicated child
            duplicatedGraphChild.FilterMeasurement = "";
            duplicatedGraphChild.IsFilterHasAnomaly = false;
            duplicatedGraphChild.IsFilterVisible = false;
           
            SetSelected(runId, mergedGraphId, null, true);
            MergedGraph mergedGraph = PresenterManager.GetMainPresenter(runId).GetGraphsPresenter().GetMergedGraph(mergedGraphId);
            // The merged graph's granularity and time display win, scale type is set to 0 and line
            // style comes from the new child; the new child's own values are used when the merged
            // graph is not found.
            if (mergedGraph != null)
                return UpdateGraphsSettings(runId, mergedGraphId, mergedGraph.GraphProperties.Granularity,
                    (int)mergedGraph.GraphProperties.TimeDisplayType, 0, (int)duplicatedGraphChild.LineStyle, false, false, true, true);
            return UpdateGraphsSettings(runId, mergedGraphId, duplicatedGraphChild.Granularity, (int)duplicatedGraphChild.TimeDisplayType, 0, (int)duplicatedGraphChild.LineStyle, false, false, true, true);
        }

        /// <summary>
        /// Opens a merged graph for editing: it is selected if already shown, otherwise added to
        /// the layout; an unknown id does nothing.
        /// </summary>
        [WebMethod(true)]
        public void EditMergedGraph(int runId, string mergedGraphId)
        {
            // The merged graph is looked up in the freshly refreshed tree data.
            MergedGraph mergedGraph = GetGraphsData(runId, true, null).ClientTreeData.MergedGraphs.FirstOrDefault(g => g.GraphProperties.MergedGraphId == mergedGraphId);
            if (mergedGraph != null)
            {
                if (mergedGraph.IsSelected)
                    SetSelected(runId, mergedGraphId, null, true);
                else
                    ToggleGraph(runId, mergedGraphId, true, true, null, false);
            }
        }

        /// <summary>
        /// Client entry point for removing one child from a merged graph, with the one-child layout
        /// check enabled.
        /// </summary>
        [WebMethod(true)]
        public ClientOnlineData RemoveGraphFromMergedGraph(int runId, string graphId, string mergedGraphId)
        {
            return RemoveGraphFromMergedGraph(runId, graphId, mergedGraphId, false);
        }

        /// <summary>
        /// Removes a child from a merged graph and deletes it from all presenters;
        /// isOnDeleteMergedGraph skips the layout check when the whole merged graph is being
        /// deleted.
        /// </summary>
        private ClientOnlineData RemoveGraphFromMergedGraph(int runId, string graphId, string mergedGraphId, bool isOnDeleteMergedGraph)
        {
            MergedGraph mergedGraph = PresenterManager.GetMainPresenter(runId).GetGraphsPresenter().GetMergedGraph(mergedGraphId);

            IGraph child = mergedGraph.GetGraphsForServer().FirstOrDefault(g => g.ID == graphId);
            if (child != null)
            {
                // A child duplicated for a merged graph first hands the selection to its merged
                // graph; the empty measurement id makes SetSelected use the default child.
                if (child.IsDuplicatedForMergedGraph)
                {
                    SetSelected(runId, child.MergedGraphId, "", true);
                }

                // Removing the last remaining child first takes the merged graph out of the
                // layout, while the child still exists to map it.
                if (!isOnDeleteMergedGraph)
                {
                    if (mergedGraph.GetGraphsForServer().Length == 1) //check pseudo = there is no other child
                        ToggleGraph(runId, mergedGraphId, false, true, null, false);
                }

                // The child leaves the merged graph before it is deleted from every presenter.
                mergedGraph.RemoveGraph(child as Graph);
                DeleteGraph(runId, child.ID);
            }

            // The merged graph stays selected in the returned model only while it still has
            // children; a child id not found changes nothing but still returns fresh data.
            if (mergedGraph.GetGraphsForServer().Length != 0)
                return GetGraphsData(runId, true, mergedGraphId);
            return GetGraphsData(runId, true, null);
        }

        /// <summary>
        /// Deletes a merged graph by removing it from the layout once if shown, then removing and
        /// deleting each child.
        /// </summary>
        [WebMethod(true)]
        public ClientOnlineData DeleteMergedGraph(int runId, string mergedGraphId)
        {
            // The layout check runs once here, which is why the per-child removals below pass true
            // and skip it.
            if (GetMergedGraphChildIdInLayout(runId, mergedGraphId) != null)
                ToggleGraph(runId, mergedGraphId, false, true, null, false);

            MergedGraph mergedGraph = PresenterManager.GetMainPresenter(runId).GetGraphsPresenter().GetMergedGraph(mergedGraphId);
            IGraph[] children = mergedGraph.GetGraphsForServer();
            ClientOnlineData res = null;

            foreach (IGraph child in children)
            {
                res = RemoveGraphFromMergedGraph(runId, child.ID, mergedGraphId, true);
            }

            // The result is the model from the last child removal, or null when the merged graph
            // had no children.
            return res;
        }

        /// <summary>
        /// Duplicates a graph in the main presenter, optionally into a merged graph, and mirrors
        /// the copy in every popup presenter of the run; returns null when the main duplicate
        /// fails.
        /// </summary>
        private Graph DuplicateGraph(int runId, string graphId, string mergedGraphId)
        {
            IGraphListPresenter graphListPresenter = PresenterManager.GetMainPresenter(runId).GetGraphListPresenter();
            Graph duplicateGraph = graphListPresenter.DuplicateGraph(graphId, mergedGraphId);
            if (duplicateGraph != null)
            {
                foreach (var idPresenterPair in PresenterManager.GetRunPresenters(graphListPresenter.RunId))
                {
                    if (idPresenterPair.Value.IsOnlinePopupPresenter)
                    {
                        // Popup copies are made without a merged graph id and are linked to the
                        // main copy through MainPresenterGraphID.
                        Graph popupDuplicateGraph = ((IGraphListPresenter)idPresenterPair.Value).DuplicateGraph(graphId, null);
                        if (popupDuplicateGraph != null)
                            popupDuplicateGraph.MainPresenterGraphID = duplicateGraph.ID;
                    }
                }

                return duplicateGraph;
            }
            return null;
        }

        /// <summary>
        /// Deletes a graph chosen by the client; merged graphs go through DeleteMergedGraph, other
        /// graphs are taken out of the layout before deletion.
        /// </summary>
        [WebMethod(true)]
        public ClientOnlineData DeleteGraph(int runId, string graphId, bool isMergedGraph)
        {
            if (isMergedGraph)
                return DeleteMergedGraph(runId, graphId);
            else
            {
                // Removing the graph from the layout first lets ToggleGraph swap it out and fix
                // the selection while it still exists.
                ToggleGraph(runId, graphId, false, false, null, false);
                DeleteGraph(runId, graphId);
            }
            return GetGraphsData(runId, true, null);
        }

        /// <summary>
        /// Deletes a graph id from every main and popup presenter that shares the run, keeping all
        /// views of the run consistent.
        /// </summary>
        private void DeleteGraph(int runId, string graphId)
        {
            foreach (var idPresenterPair in PresenterManager.GetRunPresenters(PresenterManager.GetMainPresenter(runId).GetGraphListPresenter().RunId))
            {
                if (idPresenterPair.Value.IsMainPresenter || idPresenterPair.Value.IsOnlinePopupPresenter)
                {
                    ((IGraphListPresenter)idPresenterPair.Value).DeleteGraph(graphId);
                }
            }
        }

        /// <summary>
        /// Returns the text of the first run data item of type GoalSchedulerTargetUnreachable, or
        /// an empty string when no such item exists or reading throws.
        /// </summary>
        private string GetGoalTargetUnreachableMsg(IRunDataPresenter runDataPresenter, int runId)
        {
            // This service called only for Online runs. 
            // This should never be the case: (1) No DP exist (2) The RunDataType is not exits for items from DP
            // There is an additional constraint. Data arrival is controlled on Server per DB of Transactions (In LoadGens)/Abacus (on Controller)
            // When we are in 'Goal' mode - I saw sometimes that the data in 2 out of 4 sources came delayed
            // In order to Overcome this, we switch to infinite = 0, wait a second and then the iteration is silent and no messages are sent to client
            // Another Remedy: Once the Collate time was passing, we continue the test till reaching the Goal. So NO second this should take.
            // Which is why the above scenario of 'Switch' seems to resolves it. 
            // I put several debug lines to record values of the above for the future.
            _logger.Debug(() => $">Enter GetGoalTargetUnreachableMsg. runId: {runId}");
            string goalTargetUnreachableMsg = String.Empty;

            try
            {
                List<RunDataItem> rdItems = runDataPresenter.GetRunDataItems();
                _logger.Debug(
                    () =>
                        $"GetGoalTargetUnreachableMsg. runDataItems.Count: {rdItems.Count()}");
                // Only the first matching item is used if several are present.
                RunDataItem goalUnreachableRunDataItem = rdItems.FirstOrDefault(rdi => rdi.DataType == OnlineRunData.RunDataType.GoalSchedulerTargetUnreachable);

                if (goalUnreachableRunDataItem != null)
                {
                    // Convert.ToString turns a null value into an empty string, so the result is
                    // never null.
                    goalTargetUnreachableMsg = Convert.ToString(goalUnreachableRunDataItem.Value);
                    _logger.Debug(() => $"GetGoalTargetUnreachableMsg-{(!string.IsNullOrEmpty(goalTargetUnreachableMsg) ? "Message found" : "Message not found")}. Retrieved goalTargetUnreachableMsg: {goalTargetUnreachableMsg}");
                }
                else
                {
                    //let's log when there is no data items of the truly required type.
                    _logger.Debug(
                        $"GetGoalTargetUnreachableMsg(). No item of type RunDataType.GoalSchedulerTargetUnreachable exists");
                }
            }
            catch (Exception exc)
            {
                // Any failure, including a null presenter handed in by GetRunStatus, is logged
                // here, and the empty message is returned.
                _logger.Error($"GetGoalTargetUnreachableMsg", exc);
            }

            _logger.Debug(() => $"<Exit GetGoalTargetUnreachableMsg. runId: {runId}. goalTargetUnreachableMsg: {goalTargetUnreachableMsg}");
            return goalTargetUnreachableMsg;
        }
    }
}
