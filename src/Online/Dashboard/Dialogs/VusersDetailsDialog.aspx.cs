/*
 * Serves a dialog that shows the virtual users of one online run in a paged, filterable Telerik
 * grid, with toolbar commands that act on the selected rows. On each request Page_Load reads the
 * run id from the query string and hooks the grid's NeedDataSource event, so every bind goes
 * through RefreshData. RefreshData asks the online proxy for a single page of vusers, filtered by
 * the current group, status and load generator column filters, and flattens the per-group result
 * into display rows. The filter value getters sort the allowed group, status and load generator
 * names, return them, and store them in Session. InitFilters, which runs on timer ticks and on
 * RefreshUI clicks, applies query-string filters only when the matching Session list holds them.
 * The toolbar commands group the selected rows by group name, send one proxy call per group, and
 * then rebind the grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Common.Utils;
using IXVEVO.PC.LT.Model.Exceptions;
using IXVEVO.PC.LTOP.Proxy;
using IXVEVO.PC.Online.Model;
using IXVEVO.PC.Online.Model.Dialogs;
using IXVEVO.PC.Online.PresentationModel.Model;
using IXVEVO.PC.Security.Common.Utils;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using Telerik.Web.UI;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs
{
    /// <summary>
    /// An online run vusers dialog, which shows the vusers runtime data (state, duration, ip, port, etc.).
    /// </summary>
    public partial class VusersDetailsDialog : OnlineDialogBase
    {
        /// <summary>
        /// One logger instance is held for the whole class and shared by every page instance.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(VusersDetailsDialog));
        /// <summary>
        /// Stays 0 when the "runID" query value is missing or not a number, because int.TryParse
        /// writes 0 on failure, and that 0 is still sent to the proxy.
        /// </summary>
        private int _runId;
        private bool _isLimitedProject;
        /// <summary>
        /// These are Session keys for the sorted name lists that the filter value getters store,
        /// and SetColumnFilter checks incoming query values against them.
        /// </summary>
        private const string SessionGroupsNames = "VusersDetailsGroupNames";
        private const string SessionStatussNames = "VusersDetailsStatusNames";
        private const string SessionLGsNames = "VusersDetailsLGNames";
        /// <summary>
        /// These are indexes into RadToolBar1.Items, so they must follow the toolbar's item order,
        /// and so must the literal indexes 0, 1, 2 and 12 used in InitToolBarActionButtons.
        /// </summary>
        private const int RUN_ACTION_BTN_POSITION = 4;
        private const int PAUSE_ACTION_BTN_POSITION = 5;
        private const int STOP_ACTION_BTN_POSITION = 6;
        private const int STOPNOW_ACTION_BTN_POSITION = 7;
        private const int RESET_ACTION_BTN_POSITION = 8;
        private const int VIEWLOG_ACTION_BTN_POSITION = 10;
        /// <summary>
        /// These are positional indexes into _radGridVusers.Columns, used only by
        /// InitGridFilterValues, while the other filter code finds columns by unique name.
        /// </summary>
        private const int GRID_GROUPNAME_POSITION = 3;
        private const int GRID_LGNAME_POSITION = 4;


        #region pageEvents

        /// <summary>
        /// Initializes the <see cref="VusersDetailsDialog"/> control instance on load.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// An <see cref="System.EventArgs"/> that contains the event data.
        /// </param>
        protected void Page_Load(object sender, EventArgs e)
        {
            HelpTopic = Properties.Resources.ONLINE_VUSERSDETAILS_DIALOG;

            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(Page, "VusersDetailsDialog.aspx.js", ResolveUrl("~/Online/Dashboard/Dialogs/VusersDetailsDialog.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(Page, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
            TelerikSkinManagerUtility.RegisterTelerikSkin(Page, _radGridVusers.GetType(), Skins.Grid);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar), Skins.ToolBar);
            
            // A bad or missing value raises no error here, so the dialog still loads and
            // RefreshData then queries run 0.
            int.TryParse(Request["runID"], out _runId);

            // _isLimitedProject is not kept across postbacks, so it is read on every request.
            _isLimitedProject = LimitedProjectsUtility.IsLimitedProject();

            // Query-string filters are copied into the columns only on the first request, so later
            // postbacks don't reset whatever filter the grid holds by then.
            if (!Page.IsPostBack)
            {
                InitGridFilterValues();
            }

            // Event subscriptions don't survive postbacks, so the handler is attached on every
            // load, before the grid can ask for data.
            _radGridVusers.NeedDataSource += VusersGrid_NeedDataSource;

            // This runs on every load, so the action buttons follow the current selection count.
            InitToolBarActionButtons();

            // This block must come after InitToolBarActionButtons, because that method enables the
            // view-log button whenever a row is selected and would otherwise undo the disabling
            // here.
            if (_isLimitedProject)
            {
                // The hidden field passes the limited-project state to client-side script, since
                // the server-side flag itself is not kept.
                HiddenField_IsLimitedProject.Value = "true";
                RadToolBar1.Items[VIEWLOG_ACTION_BTN_POSITION].Enabled = false;
                RadToolBar1.Items[VIEWLOG_ACTION_BTN_POSITION].ToolTip += ". " + Translate("DisabledByLimitedProjectMsg");

                _logger.Info("VusersDetailsDialog. Disable Viewing Vusers Log by Limited Project");
            }            
        }

        /// <summary>
        /// Initializes the active state of the toolbar action buttons. 
        /// If a grid item is selected so the buttons will be enabled.
        /// </summary>
        private void InitToolBarActionButtons()
        {
            _logger.Entry("InitToolBarActionButtons");
            // With zero selected rows, each of the six action buttons below is disabled; with one
            // or more, all six are enabled.
            bool isGridItemSelected = _radGridVusers.SelectedItems.Count > 0;
            SetImage(RadToolBar1.Items[0], "~/Images/SVG/Default/default_unchecke-all.svg");
            SetImage(RadToolBar1.Items[1], "~/Images/SVG/Default/default_checke-all.svg");
            SetImage(RadToolBar1.Items[2], "~/Images/SVG/Default/default_inverse-checked.svg");

            SetImage(RadToolBar1.Items[RUN_ACTION_BTN_POSITION], "~/Images/SVG/Default/default_run.svg");
            SetImage(RadToolBar1.Items[PAUSE_ACTION_BTN_POSITION], "~/Images/SVG/Default/default_pause.svg");
            SetImage(RadToolBar1.Items[STOP_ACTION_BTN_POSITION], "~/Images/SVG/Default/default_stop.svg");
            SetImage(RadToolBar1.Items[STOPNOW_ACTION_BTN_POSITION], "~/Images/SVG/Default/default_stop-now.svg");
            SetImage(RadToolBar1.Items[RESET_ACTION_BTN_POSITION], "~/Images/SVG/Default/default_restart.svg");
            SetImage(RadToolBar1.Items[VIEWLOG_ACTION_BTN_POSITION], "~/Images/SVG/Default/default_vuser-log.svg");

            // Index 12 is the refresh button, and indexes 3, 9 and 11 are left untouched by this
            // method.
            SetImage(RadToolBar1.Items[12], "~/Images/SVG/Default/default_refresh.svg");

            // disable action buttons due to no item selection
            RadToolBar1.Items[RUN_ACTION_BTN_POSITION].Enabled = isGridItemSelected;
            RadToolBar1.Items[PAUSE_ACTION_BTN_POSITION].Enabled = isGridItemSelected;
            RadToolBar1.Items[STOP_ACTION_BTN_POSITION].Enabled = isGridItemSelected;
            RadToolBar1.Items[STOPNOW_ACTION_BTN_POSITION].Enabled = isGridItemSelected;
            RadToolBar1.Items[RESET_ACTION_BTN_POSITION].Enabled = isGridItemSelected;
            RadToolBar1.Items[VIEWLOG_ACTION_BTN_POSITION].Enabled = isGridItemSelected;
            _logger.Exit("InitToolBarActionButtons");
        }

        /// <summary>
        /// Initialize grid filters.
        /// </summary>
        private void InitGridFilterValues()
        {
            // The query values are set as filter text without being checked against known names
            // and without setting a filter function, unlike SetColumnFilter.
            string groupNameFilter = Request["GroupName"];
            if (!String.IsNullOrEmpty(groupNameFilter))
            {
                _radGridVusers.Columns[GRID_GROUPNAME_POSITION].CurrentFilterValue = groupNameFilter;
            }
            string lgNameFilter = Request["LG"];
            if (!String.IsNullOrEmpty(lgNameFilter))
            {
                _radGridVusers.Columns[GRID_LGNAME_POSITION].CurrentFilterValue = lgNameFilter;
            }
        }

        /// <summary>
        /// Initialize grid filters for auto refresh.
        /// </summary>
        private void InitFilters()
        {
            // get args from url and use them to set the filter.
            SetColumnFilter("GroupName", Request["GroupName"], Session[SessionGroupsNames] as IDictionary<string, string>);
            // Each value is applied only when the matching Session list exists and contains it, so
            // these filters stay unset until the filter value getters have run in this session.
            SetColumnFilter("LGName", Request["LG"], Session[SessionLGsNames] as IDictionary<string, string>);
            SetColumnFilter("Status", Request["Status"], Session[SessionStatussNames] as IDictionary<string, string>);
            SetColumnFilter("VuserID", Request["ID"], null);
        }

        #endregion

        #region event handlers
        /// <summary>
        /// The timer refresh event.
        /// </summary>
        /// <param name="sender">
        /// Event sender <see cref="object"/>
        /// </param>
        /// <param name="e">
        /// Arguments passed by the event.
        /// </param>
        /// <remarks>
        /// The update panel trigger set to this action. Please consider this before any change.
        /// <see cref="UpdatePanelVusersGrid"/>
        /// </remarks>
        protected void tmrRefresh_Tick(object sender, EventArgs e)
        {
            _radGridVusers.Rebind();
            // The grid is rebound first, and only then are the query-string filters re-applied
            // from the Session lists.
            InitFilters();
        }

        /// <summary>
        /// A Telerik grid handler to load data on grid refresh events
        /// </summary>
        /// <param name="sender">
        /// Event sender <see cref="object"/>
        /// </param>
        /// <param name="e">
        /// Arguments passed by the event.
        /// </param>
        protected void VusersGrid_NeedDataSource(object sender, GridNeedDataSourceEventArgs e)
        {
            // All grid data loading, whether from Rebind, paging or filtering, goes through
            // RefreshData.
            RefreshData();
        }

        /// <summary>
        /// The RefreshUI button click event, used to refresh grid content on toolbar refresh button and after action click (like RunVuser & PauseVuser etc.).
        /// </summary>
        /// <param name="sender">
        /// Event sender <see cref="object"/>
        /// </param>
        /// <param name="e">
        /// Arguments passed by the event.
        /// </param>
        /// <remarks>
        /// The update panel trigger set to this action. Please consider this before any change.
        /// <see cref="UpdatePanelVusersGrid"/>
        /// </remarks>
        protected void RefreshUI_Click(object sender, EventArgs e)
        {
            _radGridVusers.Rebind();
            InitFilters();
        }

        /// <summary>
        /// Refresh grid data.
        /// </summary>
        private void RefreshData()
        {
            _logger.Entry("RefreshData");
            // The list starts empty, so when the proxy or the result is null the grid is bound to
            // zero rows rather than left without a source.
            List<OnlineDisplayVuserDetails> vusersDetails = new List<OnlineDisplayVuserDetails>();
            try
            {
                using (ILTOPOnlineProxy proxy = GetLTOPOnlineProxy())
                {
                    if (proxy != null)
                    {
                        // The log shows a 1-based inclusive row range, while the real call below
                        // passes a 0-based offset and a count; for page index 2 with page size 10,
                        // the log shows 21..30 and the call passes 20 and 10.
                        _logger.Debug(() => string.Format("calling LTOPOnlineProxy.GetVuserDetails({0},{1},{2},{3},{4}", _radGridVusers.CurrentPageIndex * _radGridVusers.PageSize + 1, (_radGridVusers.CurrentPageIndex + 1) * _radGridVusers.PageSize, GetColumnFilter("GroupName"), GetColumnFilter("Status"), GetColumnFilter("LGName")));

                        // The status filter holds a long column header, as produced by
                        // GetStatusFilterValues, which is mapped back to its column and then to
                        // that column's list of vuser states.
                        VusersStatesColumn vusersStatesColumn = VusersStatesColumns.GetVusersStatesColumnFromName(GetColumnFilter("Status"));
                        List<VuserState> vuserStates;
                        if (vusersStatesColumn != VusersStatesColumn.None)
                        {
                            vuserStates = VusersStatesColumns.GetVuserStateFromVusersStatesColumn(vusersStatesColumn);
                        }
                        else
                        {
                            // When there is no status filter or the header is unknown, an empty
                            // state list is sent.
                            vuserStates = new List<VuserState>();
                        }

                        // The group and load generator filters each go to the proxy as lists with
                        // zero or one element; see GetColumnFilterList.
                        OnlineVuserDetails result = proxy.GetVuserDetails(_runId, _radGridVusers.CurrentPageIndex * _radGridVusers.PageSize, _radGridVusers.PageSize, GetColumnFilterList("GroupName"), vuserStates, GetColumnFilterList("LGName"));

                        if (_logger.IsDebugEnabled())
                        {
                            if (result == null)
                            {
                                _logger.Debug("No data was retrieved by LTOPOnlineProxy.GetVuserDetails");
                            }
                            else
                            {
                                _logger.Debug(string.Format("LTOPOnlineProxy.GetVuserDetails returned: {0}", result));
                            }
                        }

                        // When the result is null, VirtualItemCount keeps its earlier value and
                        // the grid shows zero rows.
                        if (result != null)
                        {
                            // Each vuser becomes one row that carries its group's Name, so group
                            // boundaries from the proxy are flattened into a single list.
                            foreach (GroupVuserDetails groupVuserDetails in result.GroupVuserDetails)
                            {
                                foreach (VuserDetails vuserDetails in groupVuserDetails.VuserDetails)
                                {
                                    OnlineDisplayVuserDetails curVuserDetails = new OnlineDisplayVuserDetails();
                                    curVuserDetails.GroupName = groupVuserDetails.Name;
                                    curVuserDetails.ID = vuserDetails.Id;
                                    curVuserDetails.IsColored = vuserDetails.IsColored;
                                    // The status text is the long header for the vuser's state, a
                                    // space, and the status UI message, as in "<header>
                                    // <message>".
                                    curVuserDetails.Status = String.Format("{0} {1}", VusersStatesColumns.GetStateColumnHeaderLong(VusersStatesColumns.VuserStateToColumnState(vuserDetails.VuserState)), vuserDetails.StatusUIMessage);
                                    curVuserDetails.Elapsed = vuserDetails.ElapsedTimeSpan;
                                    curVuserDetails.LGName = vuserDetails.VuserHostDetails.Name;
                                    vusersDetails.Add(curVuserDetails);
                                }
                            }
                            // The total across all pages lets the pager count pages beyond the
                            // single page fetched here.
                            _radGridVusers.VirtualItemCount = result.TotalVusersCount;
                        }
                    }
                }
                // This assignment sits inside the try block, so when either catch below runs, no
                // data source is set in this pass.
                _radGridVusers.DataSource = vusersDetails;
            }
            catch (RunIsNotActiveException)
            {
                _logger.Warn(string.Format("Run {0} is not active", _runId));
            }
            catch (Exception e)
            {
                _logger.ErrorEx("Failed to get Vuser Details from controller.", e);
            }
            _logger.Exit("RefreshData");
        }


        /// <summary>
        /// Returns an empty list when there is no filter, otherwise a list with just the one filter
        /// value.
        /// </summary>
        private List<string> GetColumnFilterList(string colUniqueName)
        {
            List<string> result = new List<string>();

            string filter = GetColumnFilter(colUniqueName);
            if (!String.IsNullOrEmpty(filter))
            {
                result.Add(filter);
            }

            return result;
        }

        /// <summary>
        /// Returns string.Empty, never null, when the column is missing or has no filter, and
        /// callers test for that with IsNullOrEmpty.
        /// </summary>
        private string GetColumnFilter(string colUniqueName)
        {
            _logger.Entry(string.Format("GetColumnFilter({0})", colUniqueName));
            string result = string.Empty;
            GridColumn gridColumn = _radGridVusers.Columns.FindByUniqueName(colUniqueName);
            if (gridColumn != null)
            {
                string filter = gridColumn.CurrentFilterValue;
                if (!String.IsNullOrEmpty(filter))
                {
                    _logger.Debug(string.Format("Column {0} has the following filter: {1}", colUniqueName, filter));
                    result = filter;
                }
                else
                {
                    _logger.Debug("No filter is applied");
                }
            }
            else
            {
                _logger.Debug("Couldn't locate column");
            }

            _logger.Exit("GetColumnFilter");
            return result;
        }

        /// <summary>
        /// Set vuser is colored image.
        /// </summary>
        /// <param name="IsColored">
        /// Parameter is colored of object type, by default this parameter isn't visible.
        /// </param>
        /// <returns>
        /// Image with colored vuser.
        /// </returns>
        protected string SetVuserColoredIcon(object IsColored)
        {
            // bool.TryParse accepts "True" or "False" in any case; anything else, including an
            // empty string, leaves val false.
            string isColored = IsColored.ToString();

            bool val = false;
            if (!String.IsNullOrEmpty(isColored))
            {
                bool.TryParse(isColored, out val);
            }

            if (!val)
            {
                // The returned string is written as HTML, so the non-colored case produces a space
                // entity and the colored case an image tag.
                return "&nbsp";
            }
            return @"<img src='../../../Images/OneVoice/ictb_basic_16.png'/>";
        }

        /// <summary>
        /// Set column filter.
        /// </summary>
        /// <param name="colName">
        /// Column name to filter from.
        /// </param>
        /// <param name="value">
        /// Filter value.
        /// </param>
        /// <param name="possibleValues">
        /// Possible values.
        /// </param>
        private void SetColumnFilter(string colName, string value, IDictionary<string, string> possibleValues)
        {
            // All four conditions must hold before a filter is set, so a missing column, an empty
            // value, a null Session list or an unknown name leaves the column unchanged.
            GridColumn column = _radGridVusers.Columns.FindByUniqueNameSafe(colName);
            // Session holds a SortedList<string, string>, which implements IDictionary<string,
            // string>, so the as-cast in InitFilters succeeds, and ContainsKey matches using that
            // list's default string comparer.
            if (column != null && !string.IsNullOrEmpty(value) && possibleValues != null && possibleValues.ContainsKey(value))
            {
                column.CurrentFilterValue = value;
                // EqualTo is set here along with the value, which InitGridFilterValues does not
                // do.
                column.CurrentFilterFunction = GridKnownFunction.EqualTo;
            }
        }

        /// <summary>
        /// Vuser toolbar button handler.
        /// </summary>
        /// <param name="sender">
        /// Event sender <see cref="object"/>.
        /// </param>
        /// <param name="e">
        /// Arguments passed by the event (e.g. the clicked item).
        /// </param>
        protected void VusersToolbar_ButtonClick(object sender, RadToolBarEventArgs e)
        {
            // Buttons with any other command name, and any item that is not a button, are ignored
            // on the server.
            if (e.Item != null && e.Item is RadToolBarButton)
            {
                string command = (e.Item as RadToolBarButton).CommandName;

                // There is more than one refresh button, do not disturb this generic handler.
                if (command == "Run")
                {
                    RunVusers();
                }
                else if (command == "Pause")
                {
                    PauseVusers();
                }
                else if (command == "Stop")
                {
                    StopVusers();
                }
                else if (command == "StopNow")
                {
                    StopVusersNow();
                }
                else if (command == "Reset")
                {
                    ResetVusers();
                }
                else if (command == "RefreshNow")
                {
                    // RefreshNow only rebinds and does not call InitFilters, unlike
                    // RefreshUI_Click and the timer tick.
                    _radGridVusers.Rebind();
                }
            }
        }


        private void RunVusers()
        {
            // Selected rows are grouped by group name, and the proxy gets one call per group with
            // that group's vuser ids.
            Dictionary<string, List<short>> hostIdMap = GetSelectedIDs();
            using (ILTOPOnlineProxy proxy = GetLTOPOnlineProxy())
            {
                // When no proxy is returned, no command is sent, but the grid is still rebound
                // below.
                if (proxy != null)
                {
                    foreach (KeyValuePair<string, List<short>> kvp in hostIdMap)
                    {
                        // Exceptions from the proxy are not caught here, so a failure on one group
                        // stops the calls for the groups after it.
                        proxy.RunVuser(kvp.Key, kvp.Value);
                    }
                }
            }
            // The grid is rebound so that it shows the vuser states after the command.
            _radGridVusers.Rebind();
        }

        /// <summary>
        /// Works the same way as RunVusers, but sends a pause command for each group.
        /// </summary>
        private void PauseVusers()
        {
            Dictionary<string, List<short>> hostIdMap = GetSelectedIDs();

            using (ILTOPOnlineProxy proxy = GetLTOPOnlineProxy())
            {
                if (proxy != null)
                {
                    foreach (KeyValuePair<string, List<short>> kvp in hostIdMap)
                    {
                        proxy.PauseVuser(kvp.Key, kvp.Value);
                    }
                }
            }

            _radGridVusers.Rebind();
        }

        /// <summary>
        /// Works the same way as RunVusers, but sends a stop command for each group.
        /// </summary>
        private void StopVusers()
        {
            Dictionary<string, List<short>> hostIdMap = GetSelectedIDs();
            using (ILTOPOnlineProxy proxy = GetLTOPOnlineProxy())
            {
                if (proxy != null)
                {
                    foreach (KeyValuePair<string, List<short>> kvp in hostIdMap)
                    {
                        proxy.StopVuser(kvp.Key, kvp.Value);
                    }
                }
            }
            _radGridVusers.Rebind();
        }

        /// <summary>
        /// Works the same way as RunVusers, but sends a stop-now command for each group.
        /// </summary>
        private void StopVusersNow()
        {
            Dictionary<string, List<short>> hostIdMap = GetSelectedIDs();

            using (ILTOPOnlineProxy proxy = GetLTOPOnlineProxy())
            {
                if (proxy != null)
                {
                    foreach (KeyValuePair<string, List<short>> kvp in hostIdMap)
                    {
                        proxy.StopNowVuser(kvp.Key, kvp.Value);
                    }
                }
            }
            _radGridVusers.Rebind();
        }

        /// <summary>
        /// Works the same way as RunVusers, but sends a reset command for each group.
        /// </summary>
        private void ResetVusers()
        {
            Dictionary<string, List<short>> hostIdMap = GetSelectedIDs();
            using (ILTOPOnlineProxy proxy = GetLTOPOnlineProxy())
            {
                if (proxy != null)
                {
                    foreach (KeyValuePair<string, List<short>> kvp in hostIdMap)
                    {
                        proxy.ResetVuser(kvp.Key, kvp.Value);
                    }
                }
            }
            _radGridVusers.Rebind();
        }

        /// <summary>
        /// For example, selected rows (G1,"3"), (G1,"7") and (G2,"1") give {G1: [3, 7], G2: [1]}.
        /// </summary>
        private Dictionary<string, List<short>> GetSelectedIDs()
        {
            Dictionary<string, List<short>> hostIdMap = new Dictionary<string, List<short>>();

            foreach (object item in _radGridVusers.SelectedItems)
            {
                GridItem gridItem = item as GridItem;

                if (gridItem != null)
                {
                    // The grid's data keys must include "GroupName" and "ID" holding strings,
                    // since the casts to Hashtable and string depend on it.
                    string hostId = (string)((Hashtable)gridItem.OwnerTableView.DataKeyValues[gridItem.ItemIndex])["GroupName"];
                    List<short> vuserIds;
                    // The group key is added before the id is parsed, so a group whose ids all
                    // fail to parse still appears, with an empty list.
                    if (!hostIdMap.TryGetValue(hostId, out vuserIds))
                    {
                        vuserIds = new List<short>();
                        hostIdMap.Add(hostId, vuserIds);
                    }

                    short vuserId;
                    // An id that is not a valid Int16, for example anything above 32767, is
                    // skipped.
                    if (Int16.TryParse((string)((Hashtable)gridItem.OwnerTableView.DataKeyValues[gridItem.ItemIndex])["ID"], out vuserId))
                    {
                        vuserIds.Add(vuserId);
                    }
                }
            }

            return hostIdMap;
        }

        #endregion

        #region GridColumns with combobox support.

        private ILTOPOnlineProxy GetLTOPOnlineProxy(int runId)
        {
            // This overload takes the run id explicitly and is used by the filter getters, which
            // read runId from the current request rather than from _runId.
            return OnlineDialogBase.GetLTOPOnlineProxy(runId);
        }

        /// <summary>
        /// Gets available values for the group col filter from the vusersDetails grid
        /// </summary>
        /// <returns>A list of GroupNames</returns>
        public IList<string> GetGroupFilterValues()
        {
            // The SortedList sorts the names and drops duplicates, and each key equals its value.
            SortedList<string, string> groupsNames = new SortedList<string, string>();
            int runId;
            // Request.Params is searched, so runId can come from the query string, the form,
            // cookies or server variables.
            if (int.TryParse(HttpContext.Current.Request.Params["runId"], out runId))
            {
                using (ILTOPOnlineProxy proxy = GetLTOPOnlineProxy(runId))
                {
                    if (proxy != null)
                    {
                        try
                        {
                            IList<string> groups = proxy.GetGroupNames(runId);
                            foreach (string group in groups)
                            {
                                if (!groupsNames.ContainsKey(group))
                                {
                                    groupsNames.Add(group, group);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // A proxy failure is logged and swallowed, and the empty or partly
                            // filled list is still stored in Session.
                            _logger.Error(e);
                        }
                    }
                }

            }
            // The list is stored even when it is empty, in which case SetColumnFilter rejects any
            // group name coming from the query string.
            Session[SessionGroupsNames] = groupsNames;
            return groupsNames.Values;
        }


        /// <summary>
        /// Gets available values for the status col filter from the vusersDetails grid
        /// </summary>
        /// <returns>A list of possible statuses</returns>
        public IList<string> GetStatusFilterValues()
        {
            SortedList<string, string> statusNames = new SortedList<string, string>();
            // Every VuserState value is mapped to its long header with no proxy call, and states
            // that share a header produce a single entry.
            foreach (VuserState state in Enum.GetValues(typeof(VuserState)))
            {
                string colHeader = VusersStatesColumns.GetStateColumnHeaderLong(VusersStatesColumns.VuserStateToColumnState(state));
                if (!statusNames.ContainsKey(colHeader))
                {
                    statusNames.Add(colHeader, colHeader);
                }
            }
            // This list feeds the Status check in InitFilters, and it holds the same long headers
            // that RefreshData maps back into states.
            Session[SessionStatussNames] = statusNames;
            return statusNames.Values;
        }

        /// <summary>
        /// Gets available options for the LG filter from the vusersDetails grid (Logical Group)
        /// </summary>
        /// <returns>A list of NamesLGs</returns>
        public IList<string> GetLGFilterValues()
        {
            SortedList<string, string> lgsNames = new SortedList<string, string>();
            int runId;
            if (int.TryParse(HttpContext.Current.Request.Params["runId"], out runId))
            {
                using (ILTOPOnlineProxy proxy = GetLTOPOnlineProxy(runId))
                {
                    if (proxy != null)
                    {
                        try
                        {
                            // Host names fill the load generator filter, with the same sorting,
                            // duplicate handling and error swallowing as GetGroupFilterValues.
                            IList<string> lgs = proxy.GetHostNames(runId);
                            foreach (string lg in lgs)
                            {
                                if (!lgsNames.ContainsKey(lg))
                                {
                                    lgsNames.Add(lg, lg);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            _logger.Error(e);
                        }
                    }
                }
            }
            // The list is stored even when empty, in which case no "LG" query value passes
            // SetColumnFilter.
            Session[SessionLGsNames] = lgsNames;
            return lgsNames.Values;
        }

        #endregion
    }
}
