/*
 * Runs a dialog page that chooses which hosts belong to the load-test group named by the
 * "groupName" request value. Two Telerik grids list virtual hosts and actual hosts, and each row's
 * checkbox starts checked when the group already holds that host. Checked rows must survive
 * rebinds, so their IDs are collected before a rebind and re-applied after it. Sorting passes
 * those IDs through Session, and every grid PreRender sends the current selection to client
 * script. On OK the group is emptied and refilled from the checked rows of both grids, the open
 * tab is saved as a workload setting, and the dialog closes after telling its opener to refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.Hosts;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.LTOM.Model.Enums;
using IXVEVO.PC.QC.Common;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using IXVEVO.PC.Web.LoadTest;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class AssignHostsToGroup : ManageLoadTestBase
    {
        /// <summary>
        /// Shared by all instances; the Entry/Exit pairs wrap most methods of the page.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AssignHostsToGroup));
        /// <summary>
        /// Reloaded on every request by Page_Load, filtered by the single string "Load Generator",
        /// and wrapped lazily by HostsAdaptor for binding.
        /// </summary>
        private ICollection<ActualHost> _actualHostsList;
        /// <summary>
        /// Reloaded on every request, and again after the AddLGs command adds virtual hosts, so
        /// NeedDataSource binds the current set.
        /// </summary>
        private ICollection<VirtualHost> _virtualHostsList;
        /// <summary>
        /// Adaptor cache built once per page instance by HostsAdaptor; after it exists, later calls
        /// return it unchanged.
        /// </summary>
        private ICollection<ActualHostAdaptor> _hosts;

        /// <summary>
        /// Set in Page_Load on every request; GetHostInGroupCollectionByID and btnOK_Click look up
        /// the group by it, so they depend on Page_Load having run.
        /// </summary>
        private string _groupName;

        #region Constants

        private const string COLUMN_ID = "ID";
        private const string HOST_ROW_CHKBOX_ID = "HostRowChkbox";
        private const string COLUMN_CHECKBOX = "CheckBoxTemplateColumn";
        /// <summary>
        /// {0} is the JavaScript-encoded group name and {1} the host ID; the trailing "return
        /// false;" stops the button's own postback.
        /// </summary>
        private const string TERMINAL_SERVICES_WINDOW = "openTerminalServices('{0}','{1}');return false;";
        private const string CHECKBOX_CHECKED_ON_CLIENT = "CheckBoxCheckedOnClient('{0}','{1}');";
        private const string ON_CLICK_ATTRIBUTE = "onclick";
        private const string HOST_HEADER_ROW_CHKBOX_ID = "HostHeaderChkbox";
        private const string CHECK_UNCHECK_ALL = "CheckUnCheckAll('{0}','{1}');";
        private const string COLUMN_NAME = "Name";
        /// <summary>
        /// {0} function name, {1} comma-separated checked IDs, {2} "true" or "false", {3} grid
        /// client ID, as filled in by RegisterSetSelectedJS.
        /// </summary>
        private const string SET_SELECTED_AFTER_POSTBACK = "{0}('{1}',{2},'{3}');";
        private const string COMMAND_ADD_LG = "AddLGs";
        private const string TEXTBOX_ADD_LG_ID = "tbLGsToAdd";
        private const string COLUMN_LOCATION = "Location";
        private const string SPAN_END_TAG = "</span>";
        /// <summary>
        /// Prefixed to the controller's name in the actual-hosts grid; the tooltip code later cuts
        /// the text after SPAN_END_TAG to drop this markup.
        /// </summary>
        private const string RED_ASTERISK_TEXT = "<span style=\"color: red;\">* </span>";
        private const string COLUMN_TERMINAL_SERVICES = "TerminalServices";
        private const string IMG_BUTTON_TERM_SERV_ID = "Terminal";
        private const string IMG_PATH_TERM_SERV_ENABLED = "/loadtest/Images/tbic_properties.png";
        private const string IMG_PATH_TERM_SERV_DISABLED = "/loadtest/Images/dis_tbic_properties.png";
        /// <summary>
        /// Compared with the naming container ID in GetSelectedHost to tell which grid a row came
        /// from.
        /// </summary>
        private const string GRID_VIRTUAL_HOSTS_ID = "grdVirtualHosts";
        private const string GRID_ACTUAL_HOSTS_ID = "grdActualHosts";
        /// <summary>
        /// Workload setting key holding the selected tab index as a string; read on first load,
        /// written on OK.
        /// </summary>
        private const string SELECT_LG_TYPE = "SelectLGType";
        private const string DEFAULT_VIRTUAL_LOCATION = "DefaultVirtualLocation";

        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            _logger.Entry("Page_Load");
            // Host lists are refetched on postbacks too, so every grid bind within the request
            // sees current host manager data.
            _actualHostsList = LoadTestObject.HostManager.GetFilteredActualHosts(new string[] {"Load Generator"});
            _virtualHostsList = LoadTestObject.HostManager.VirtualHosts;
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "AssignHostsToGroup.aspx.js", ResolveUrl("~/ManageLoadTest/AssignHostsToGroup.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogWindowOperations.js", ResolveUrl("~/JS/DialogWindowOperations.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "WindowOperations.js", ResolveUrl("~/JS/WindowOperations.js"));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTabStrip));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadInputControl));
            HelpTopic = Resources.HELP_TOPIC_ASSIGN_HOSTS;
          
            // Tab selection and column setup are applied only on the first request of the dialog.
            if (!IsPostBack)
            {
                var selectedLGs = 0;
                // The index defaults to 0 when there is no presenter or no saved setting; the tab
                // strip and multipage get the same index so the visible page matches the tab.
                if (( Presenter != null) && (Presenter.GetWorkloadPresenter().GetSetting(SELECT_LG_TYPE) != null))
                {
                     selectedLGs = Int32.Parse( Presenter.GetWorkloadPresenter().GetSetting(SELECT_LG_TYPE));
                }
                TabManager.SelectedIndex = selectedLGs;
                RadMultiPage1.SelectedIndex = selectedLGs;
                
                //Checks if network virtualization is disabled; if the Network virtualization
                //state is default, the default label is given to the virtual location column

                if (LoadTestObject.LocationManager.NetworkVirtualizationState != NetworkVirtualizationState.Disabled)
                {
                    grdVirtualHosts.Columns.FindByUniqueName("VirtualLocations").Visible = true;
                    grdActualHosts.Columns.FindByUniqueName("VirtualLocations").Visible = true;

                    if (LoadTestObject.LocationManager.NetworkVirtualizationState == NetworkVirtualizationState.Default)
                    {
                        grdVirtualHosts.Columns.FindByUniqueName("VirtualLocations").HeaderText = Translate(DEFAULT_VIRTUAL_LOCATION);
                        grdActualHosts.Columns.FindByUniqueName("VirtualLocations").HeaderText = Translate(DEFAULT_VIRTUAL_LOCATION);
                    }
                }
                // In the Custom state the column is shown and keeps the header text set in markup.
                if (LoadTestObject.LocationManager.NetworkVirtualizationState == NetworkVirtualizationState.Custom)
                {
                    grdVirtualHosts.Columns.FindByUniqueName("VirtualLocations").Visible = true;
                    grdActualHosts.Columns.FindByUniqueName("VirtualLocations").Visible = true;
                }
            }
            // Read on every request, because grid binding and the OK handler both need the group
            // name.
            _groupName = GetGroupName();
            // Column widths come from translated resources that must parse as integers; for
            // example a "state_width" translation of "80" gives an 80-pixel column.
            grdActualHosts.MasterTableView.GetColumn("State").HeaderStyle.Width = Unit.Pixel(Int32.Parse(Translate("state_width")));
            grdActualHosts.MasterTableView.GetColumn(COLUMN_LOCATION).HeaderStyle.Width = Unit.Pixel(Int32.Parse(Translate("location_width")));
            // These attributes give the client-side filter script the IDs of the grid it filters
            // and of its own textbox.
            RadTextBox1.Attributes["gridId"] = grdActualHosts.ClientID;
            RadTextBox1.Attributes["txtBoxId"] = RadTextBox1.ClientID;
            RadTextBox1.EmptyMessage = Translate("filterEmpty");
            _logger.Exit("Page_Load");
        }

        /// <summary>
        /// Hands the base class the page's AllControls as the set to disable.
        /// </summary>
        protected override IEnumerable<Control> ControlsToDisable
        {
            get { return AllControls; }
        }

        #region Grid Event Handlers

        #region VirtualHost

        /// <summary>
        /// Hooks each virtual-host data row's PreRender and checkbox script, and stores the header
        /// checkbox client ID in vHostSelectAllHf.
        /// </summary>
        protected void grdVirtualHosts_ItemCreated(object sender, GridItemEventArgs e)
        {
            _logger.Entry("grdVirtualHosts_ItemCreated");
            OnGridItemCreated(e.Item, ((RadGrid) sender).ClientID, vHostSelectAllHf, grdVirtualHosts_ItemPreRender);
            _logger.Exit("grdVirtualHosts_ItemCreated");
        }

        /// <summary>
        /// Data rows get their checkbox, selection and terminal button set from whether the group
        /// already holds the virtual host.
        /// </summary>
        protected void grdVirtualHosts_ItemDataBound(object sender, GridItemEventArgs e)
        {
            _logger.Entry("grdVirtualHosts_ItemDataBound");
            if (e.Item is GridDataItem)
            {
                UpdateHostRow((GridEditableItem)e.Item, HostType.VHOST);
            }
            _logger.Exit("grdVirtualHosts_ItemDataBound");
        }

        /// <summary>
        /// Copies the Name cell text into its tooltip.
        /// </summary>
        protected void grdVirtualHosts_ItemPreRender(object sender, EventArgs e)
        {
            _logger.Entry("grdVirtualHosts_ItemPreRender");
            var i = (GridDataItem)sender;
            ((GridEditableItem)i)[COLUMN_NAME].ToolTip = ((GridEditableItem)i)[COLUMN_NAME].Text;
            _logger.Exit("grdVirtualHosts_ItemPreRender");
        }

        /// <summary>
        /// Sends the checked virtual-host IDs to the client after every render of this grid.
        /// </summary>
        protected void grdVirtualHosts_PreRender(object sender, EventArgs e)
        {
            _logger.Entry("grdVirtualHosts_PreRender");
            SetSelectedAfterPostBack((RadGrid) sender);
            _logger.Exit("grdVirtualHosts_PreRender");
        }

        /// <summary>
        /// AddLGs adds the typed number of virtual hosts, then reloads the list and rebinds while
        /// keeping checked rows; for example "3" adds three hosts.
        /// </summary>
        protected void grdVirtualHosts_ItemCommand(object sender, GridCommandEventArgs e)
        {
            _logger.Entry("grdVirtualHosts_ItemCommand");
            if (e.CommandName == COMMAND_ADD_LG)
            {
                // Cancels the grid's default handling of this command; this handler does the whole
                // job.
                e.Canceled = true;
                // Text that is not a whole number is ignored and no hosts are added.
                int numLGsToAdd;
                if (Int32.TryParse(((TextBox)e.Item.FindControl(TEXTBOX_ADD_LG_ID)).Text, out numLGsToAdd))
                {
                    LoadTestObject.HostManager.AddVirtualHosts(numLGsToAdd);
                }
                // Refetched so that NeedDataSource, triggered by the rebind, binds the newly added
                // hosts.
                _virtualHostsList = LoadTestObject.HostManager.VirtualHosts;
                RebindGrid((RadGrid) sender);
            }
            _logger.Exit("grdVirtualHosts_ItemCommand");
        }

        /// <summary>
        /// Binds the list loaded in Page_Load or refreshed by the AddLGs command.
        /// </summary>
        protected void grdVirtualHosts_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            _logger.Entry("grdVirtualHosts_NeedDataSource");
            grdVirtualHosts.DataSource = _virtualHostsList;
            _logger.Exit("grdVirtualHosts_NeedDataSource");
        }

        #endregion

        #region ActualHost

        /// <summary>
        /// Same wiring as the virtual grid, with the header checkbox client ID stored in
        /// aHostSelectAllHf.
        /// </summary>
        protected void grdActualHosts_ItemCreated(object sender, GridItemEventArgs e)
        {
            _logger.Entry("grdActualHosts_ItemCreated");
            OnGridItemCreated(e.Item, ((RadGrid) sender).ClientID, aHostSelectAllHf, grdActualHosts_ItemPreRender);
            _logger.Exit("grdActualHosts_ItemCreated");
        }

        /// <summary>
        /// Uses a safe cast so header, footer and other non-data items are skipped.
        /// </summary>
        protected void grdActualHosts_ItemDataBound(object sender, GridItemEventArgs e)
        {
            _logger.Entry("grdActualHosts_ItemDataBound");
            var item = e.Item as GridDataItem;
            if (item != null)
            {
                UpdateHostRow(item, HostType.AHOST);
            }
            _logger.Exit("grdActualHosts_ItemDataBound");
        }

        /// <summary>
        /// Marks the test controller with a red asterisk, applies deleted marking, and sets
        /// tooltips without the asterisk markup.
        /// </summary>
        protected void grdActualHosts_ItemPreRender(object sender, EventArgs e)
        {
            _logger.Entry("grdActualHosts_ItemPreRender");
            var i = (GridDataItem)sender;
            var id = Convert.ToInt32(
                ((GridEditableItem)i).GetDataKeyValue(COLUMN_ID));
            // Looks up the host by the row's data key so it can be compared with the load test's
            // controller.
            var host = LoadTestObject.HostManager.GetHost(id, HostType.AHOST);
            if (LoadTestObject.LT.Controller.Equals(host))
            {
                ((GridEditableItem)i)[COLUMN_NAME].Text = RED_ASTERISK_TEXT + LoadTestObject.LT.Controller.Name;
            }
            // The tooltip then takes the Name text after the first "</span>", skipping that tag's
            // 7 characters; for example "<span ...>* </span>Host1" yields "Host1", and text
            // without the tag is used as is.
            MarkHostAsDeletedIfNeeded(i, HostType.AHOST);
            ((GridEditableItem)i)[COLUMN_NAME].ToolTip = ((GridEditableItem)i)[COLUMN_NAME].Text.Contains(SPAN_END_TAG)
                    ? ((GridEditableItem)i)[COLUMN_NAME].Text.Substring(((GridEditableItem)i)[COLUMN_NAME].Text.IndexOf(SPAN_END_TAG) + 7) : ((GridEditableItem)i)[COLUMN_NAME].Text;
            ((GridEditableItem)i)[COLUMN_LOCATION].ToolTip = ((GridEditableItem)i)[COLUMN_LOCATION].Text;
            _logger.Exit("grdActualHosts_ItemPreRender");
        }

        /// <summary>
        /// Maps three host states to list-name constants; any other state falls back to its enum
        /// name from ToString.
        /// </summary>
        public static string GetHostConditionString(HostState condition)
        {
            string result = condition.ToString();
            switch (condition)
            {
                case HostState.Operational:
                    {
                        result = QCListNames.ListNames.HOST_STATUS_OPERATIONAL;
                        break;
                    }
                case HostState.Non_Operational:
                    {
                        result = QCListNames.ListNames.HOST_STATUS_NON_OPERATIONAL;
                        break;
                    }
                case HostState.Unavailable:
                    {
                        result = QCListNames.ListNames.HOST_STATUS_UNAVAILABLE;
                        break;
                    }
            }
            return result;

        }

        /// <summary>
        /// The selection saved by a sort is restored once and then removed from Session, so later
        /// postbacks do not reapply it.
        /// </summary>
        protected void grdActualHosts_PreRender(object sender, EventArgs e)
        {
            _logger.Entry("grdActualHosts_PreRender");
            // This key is written only by grdActualHosts_SortCommand.
            if (Session["selectedActualHosts"] != null)
            {
                var list = (List<int>)Session["selectedActualHosts"];
                RestoreCheckedItems((RadGrid) sender, list);
                Session.Remove("selectedActualHosts");
            }
            SetSelectedAfterPostBack((RadGrid) sender);
            _logger.Exit("grdActualHosts_PreRender");
        }

        /// <summary>
        /// Rebinding resets checkboxes to stored group membership through ItemDataBound, so checked
        /// IDs are saved in Session first and restored in grdActualHosts_PreRender.
        /// </summary>
        protected void grdActualHosts_SortCommand(object sender, GridSortCommandEventArgs e)
        {
            _logger.Entry("grdActualHosts_SortCommand");
            Session["selectedActualHosts"] = GetSelectedRows((RadGrid)sender);
            e.Item.OwnerTableView.Rebind();
            _logger.Exit("grdActualHosts_SortCommand");
        }

        /// <summary>
        /// Binds adaptor wrappers rather than the raw ActualHost objects.
        /// </summary>
        protected void grdActualHosts_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            _logger.Entry("grdActualHosts_NeedDataSource");
            grdActualHosts.DataSource = HostsAdaptor(_actualHostsList);
            _logger.Exit("grdActualHosts_NeedDataSource");
        }

        /// <summary>
        /// Wraps each host once per page instance; while the cache exists, the hosts argument is
        /// ignored.
        /// </summary>
        private ICollection<ActualHostAdaptor> HostsAdaptor(ICollection<ActualHost> hosts)
        {
            if (_hosts == null)
            {
                _hosts = new Collection<ActualHostAdaptor>();
                foreach (ActualHost host in hosts)
                {
                    _hosts.Add(new ActualHostAdaptor(host));
                }
            }
            return _hosts;
        }

        #endregion

        /// <summary>
        /// Captures checked IDs, rebinds, which resets checkboxes to group membership, then
        /// re-checks the captured IDs so the user's unsaved choices survive.
        /// </summary>
        private void RebindGrid(RadGrid grid)
        {
            _logger.Entry("RebindGrid");
            var rows = GetSelectedRows(grid);
            grid.MasterTableView.Rebind();
            RestoreCheckedItems(grid, rows);
            _logger.Exit("RebindGrid");
        }

        /// <summary>
        /// Data rows get the PreRender handler and an onclick script with the row and grid client
        /// IDs; the header row gets a select-all script, and its checkbox client ID is stored in
        /// the given hidden field.
        /// </summary>
        private static void OnGridItemCreated(GridItem gridItem, string gridId, HiddenField gridHeaderChkBoxId, EventHandler gridPreRenderHandler)
        {
            _logger.Entry("OnGridItemCreated");
            if (gridItem is GridDataItem)
            {
                var item = (GridDataItem)gridItem;
                item.PreRender += gridPreRenderHandler;
                AddOnCheckBoxClickEventHandler(item, HOST_ROW_CHKBOX_ID, string.Format(CHECKBOX_CHECKED_ON_CLIENT, item.ClientID, gridId));
            }
            if (gridItem is GridHeaderItem)
            {
                var item = (GridHeaderItem) gridItem;
                var checkBox = (CheckBox)item[COLUMN_CHECKBOX].FindControl(HOST_HEADER_ROW_CHKBOX_ID);
                gridHeaderChkBoxId.Value = checkBox.ClientID;
                AddOnHeaderCheckBoxClickEventHandler(item, HOST_HEADER_ROW_CHKBOX_ID, string.Format(CHECK_UNCHECK_ALL, checkBox.ClientID, gridId));
            }
            _logger.Exit("OnGridItemCreated");
        }

        /// <summary>
        /// allChecked is true when the checked count equals the row count; for example 5 of 5 gives
        /// true and 3 of 5 gives false.
        /// </summary>
        private bool SetSelectedAfterPostBack(RadGrid grid)
        {
            _logger.Entry("SetSelectedAfterPostBack");
            var rows = GetSelectedRows(grid).ToArray();
            var allChecked =(rows.Length == grid.MasterTableView.Items.Count);
            RegisterSetSelectedJS(grid.ClientID, allChecked, string.Join(",", rows));
            _logger.Exit("SetSelectedAfterPostBack");
            return allChecked;
        }

        /// <summary>
        /// Reads the server-side Checked state of each row's checkbox and collects the row's ID
        /// data key as an int.
        /// </summary>
        private static List<int> GetSelectedRows(RadGrid grid)
        {
            _logger.Entry("GetSelectedRowsId");
            var ids = new List<int>();
            foreach (GridDataItem i in grid.MasterTableView.Items)
            {
                if (((CheckBox)((GridEditableItem)i)[COLUMN_CHECKBOX].FindControl(HOST_ROW_CHKBOX_ID)).Checked)
                {
                    ids.Add((int)((GridEditableItem)i).GetDataKeyValue(COLUMN_ID));
                }
            }
            _logger.Exit("GetSelectedRowsId");
            return ids;
        }

        /// <summary>
        /// The script key and client function name drop "ctl00_PageContent" from the grid client
        /// ID, so "ctl00_PageContent_grdActualHosts" gives
        /// "setSelectedAfterPostback_grdActualHosts"; with no checked IDs nothing is registered.
        /// </summary>
        private void RegisterSetSelectedJS(string gridId, bool allChecked, string rowIDs)
        {
            _logger.Entry("RegisterSetSelectedJS");
            if (!string.IsNullOrEmpty(rowIDs))
            {
                string functionName = "setSelectedAfterPostback" + gridId.Replace("ctl00_PageContent", string.Empty);
                ScriptManager.RegisterStartupScript(
                            Page,
                            Page.GetType(),
                            functionName,
                            string.Format(SET_SELECTED_AFTER_POSTBACK, functionName, rowIDs, allChecked.ToString().ToLower(),gridId),
                            true);
            }
            _logger.Exit("RegisterSetSelectedJS");
        }

        /// <summary>
        /// Attaches the client click script to the named checkbox in a data row's checkbox column.
        /// </summary>
        private static void AddOnCheckBoxClickEventHandler(GridEditableItem item, string checkBoxId, string clickHandler)
        {
            _logger.Entry("AddOnCheckBoxClickEvenHandler");
            ((CheckBox)item[COLUMN_CHECKBOX].FindControl(checkBoxId)).Attributes.Add(ON_CLICK_ATTRIBUTE, clickHandler);
            _logger.Exit("AddOnCheckBoxClickEvenHandler");
        }

        /// <summary>
        /// Same as the data-row version, but for the header row's checkbox.
        /// </summary>
        private static void AddOnHeaderCheckBoxClickEventHandler(GridHeaderItem item, string checkBoxId, string clickHandler)
        {
            _logger.Entry("AddOnHeaderCheckBoxClickEvenHandler");
            ((CheckBox)item[COLUMN_CHECKBOX].FindControl(checkBoxId)).Attributes.Add(ON_CLICK_ATTRIBUTE, clickHandler);
            _logger.Exit("AddOnHeaderCheckBoxClickEvenHandler");
        }

        /// <summary>
        /// Sets the header checkbox found in the first header item of the master table.
        /// </summary>
        private static void UpdateGridHeader(RadGrid grid, bool allChecked)
        {
            _logger.Entry("UpdateGridHeader");
            ((CheckBox)((GridHeaderItem)grid.MasterTableView.GetItems(GridItemType.Header)[0])[COLUMN_CHECKBOX].FindControl(HOST_HEADER_ROW_CHKBOX_ID)).Checked = allChecked;
            _logger.Exit("UpdateGridHeader");
        }

        /// <summary>
        /// The checkbox starts checked only when the current group already holds a host with this
        /// ID and type.
        /// </summary>
        private void UpdateHostRow(GridEditableItem gridDataItem, HostType type)
        {
            _logger.Entry("UpdateHostRow");
            var hostID = (int)gridDataItem.GetDataKeyValue(COLUMN_ID);
            var checkedFlag = GetHostInGroupCollectionByID(hostID, type) != null;
            UpdateHostRow(gridDataItem, hostID, checkedFlag);
            _logger.Exit("UpdateHostRow");
        }

        /// <summary>
        /// Sets the terminal-services button script, then gives row selection, checkbox and button
        /// enablement the same flag and picks the matching image.
        /// </summary>
        private void UpdateHostRow(GridEditableItem gridDataItem, int hostID, bool checkedFlag)
        {
            _logger.Entry("UpdateHostRow");
            var terminalServs = (ImageButton)gridDataItem[COLUMN_TERMINAL_SERVICES].FindControl(IMG_BUTTON_TERM_SERV_ID);
            // The group name is JavaScript-encoded so quotes in it cannot break the single-quoted
            // script argument.
            terminalServs.Attributes.Add(ON_CLICK_ATTRIBUTE, string.Format(TERMINAL_SERVICES_WINDOW, HttpUtility.JavaScriptStringEncode(GetGroupName()), hostID));
            var chkbox = (CheckBox)gridDataItem[COLUMN_CHECKBOX].FindControl(HOST_ROW_CHKBOX_ID);
            gridDataItem.Selected = chkbox.Checked = terminalServs.Enabled = checkedFlag;
            terminalServs.ImageUrl = checkedFlag ? IMG_PATH_TERM_SERV_ENABLED : IMG_PATH_TERM_SERV_DISABLED;
            _logger.Exit("UpdateHostRow");
        }

        /// <summary>
        /// The grid is found from the naming container two levels above the row's parent; an ID
        /// matching neither grid returns null.
        /// </summary>
        private HostBase GetSelectedHost(GridEditableItem gridDataItem)
        {
            _logger.Entry("GetSelectedHost");
            int hostID = (int)gridDataItem.GetDataKeyValue(COLUMN_ID);
            string namingContainer = gridDataItem.Parent.Parent.NamingContainer.ID;
            
            HostBase selectedHost = null;
            if (namingContainer.Equals(GRID_VIRTUAL_HOSTS_ID))
            {
                selectedHost = LoadTestObject.HostManager.GetHost(hostID, HostType.VHOST);
            }
            else if (namingContainer.Equals(GRID_ACTUAL_HOSTS_ID))
            {
                selectedHost = LoadTestObject.HostManager.GetHost(hostID, HostType.AHOST);
            }
            _logger.Exit("GetSelectedHost");
            return selectedHost;
        }

        /// <summary>
        /// The Request indexer looks the key up across query string, form, cookies and server
        /// variables.
        /// </summary>
        private string GetGroupName()
        {
            _logger.Entry("GetGroupName");
            _logger.Exit("GetGroupName");
            return Request["groupName"];
        }

        /// <summary>
        /// When the host manager reports the host as deleted, the Name cell is passed to
        /// MarkCellValueAsDeleted.
        /// </summary>
        protected void MarkHostAsDeletedIfNeeded(GridDataItem gridDataItem, HostType type)
        {
            _logger.Entry("MarkHostAsDeletedIfNeeded");
            var hostID = (int)gridDataItem.GetDataKeyValue(COLUMN_ID);
            if (LoadTestObject.HostManager.IsHostDeleted(hostID, type))
            {
                gridDataItem.MarkCellValueAsDeleted(COLUMN_NAME);
            }
            _logger.Exit("MarkHostAsDeletedIfNeeded");
        }

        /// <summary>
        /// Linear search matching both ID and host type, so an ID present in both lists matches
        /// only the requested kind; the first match wins, and no match returns null.
        /// </summary>
        private HostBase GetHostInGroupCollectionByID(int hostID, HostType type)
        {
            _logger.Entry("GetHostInGroupCollectionByID");
            var group = (Group) LoadTestObject.GroupsData.getGroupDataByName(_groupName);
            HostBase selectedHost = null;
            
            foreach (HostBase host in group.Hosts)
            {
                if (host.ID.CompareTo(hostID) == 0 && type == host.GetHostType())
                {
                    selectedHost = host;
                    break;
                }
            }
            _logger.Exit("GetHostInGroupCollectionByID");
            return selectedHost;
        }

        /// <summary>
        /// Each checked row is resolved to its host through GetSelectedHost and added to the group.
        /// </summary>
        private void AddSelectedHostToGroup(Group group, RadGrid hostsGrid)
        {
            _logger.Entry("AddSelectedHostToGroup");
            foreach (GridDataItem i in hostsGrid.MasterTableView.Items)
            {
                if ((((CheckBox)((GridEditableItem)i)[COLUMN_CHECKBOX].FindControl(HOST_ROW_CHKBOX_ID)).Checked))
                {
                    HostBase host = GetSelectedHost(i);
                    LoadTestObject.GroupsData.AddHostToGroup(group, host);
                }
            }
            _logger.Exit("AddSelectedHostToGroup");
        }

        /// <summary>
        /// IDs no longer present in the grid are skipped; found rows are forced to the checked
        /// state.
        /// </summary>
        private void RestoreCheckedItems(RadGrid grid, List<int> rows)
        {
            _logger.Entry("RestoreCheckedItems");
            foreach (int row in rows)
            {
                GridDataItem itemToCheck = grid.MasterTableView.FindItemByKeyValue("ID", row);
                if (itemToCheck != null)
                {
                    UpdateHostRow(itemToCheck, row, true);
                }
            }
            _logger.Exit("RestoreCheckedItems");
        }

        #endregion

        #region Ok/Cancel

        /// <summary>
        /// A fresh GUID is used as the script key, so this script block is never merged with one
        /// registered earlier.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            _logger.Entry("btnCancel_Click");
            ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), " GetRadWindow().Close();" , true);
            _logger.Exit("btnCancel_Click");
        }

        /// <summary>
        /// All hosts are removed before the checked rows of both grids are added, so any host left
        /// unchecked leaves the group.
        /// </summary>
        protected void btnOK_Click(object sender, EventArgs e)
        {
            _logger.Entry("btnOK_Click");
            var group = (Group)LoadTestObject.GroupsData.getGroupDataByName(_groupName);
            LoadTestObject.GroupsData.RemoveHostsFromGroup(group);
            AddSelectedHostToGroup(group, grdActualHosts);
            AddSelectedHostToGroup(group, grdVirtualHosts);
            if (Presenter != null)
            {
                // Saves the open tab so that Page_Load reselects it the next time the dialog
                // opens.
                Presenter.GetWorkloadPresenter().SetSetting(SELECT_LG_TYPE, TabManager.SelectedIndex.ToString()); 
            }

            // Tells the opener window that a change was made and to refresh its groups, then
            // closes the dialog.
            ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "GetRadWindow().BrowserWindow.changeWasMade(); GetRadWindow().BrowserWindow.RefreshGroups();GetRadWindow().Close(); ", true);
            _logger.Exit("btnOK_Click");
        }
        #endregion

        #region AJAX refresh grids

        /// <summary>
        /// Rebinds the virtual grid after demands are edited, keeping checked rows, so the edited
        /// values show.
        /// </summary>
        protected void btnRefreshAfterEditDemands_Click(Object sender, EventArgs e)
        {
            _logger.Entry("btnRefreshAfterEditDemands_Click");
            RebindGrid(grdVirtualHosts);
            _logger.Exit("btnRefreshAfterEditDemands_Click");
        }

        /// <summary>
        /// Rebinds the virtual grid after a location edit, keeping checked rows.
        /// </summary>
        protected void btnRefreshAfterVirtaulEditLocation_Click(Object sender, EventArgs e)
        {
            _logger.Entry("btnRefreshAfterVirtaulEditLocation_Click");
            RebindGrid(grdVirtualHosts);
            _logger.Exit("btnRefreshAfterVirtaulEditLocation_Click");
        }

        /// <summary>
        /// Rebinds the actual grid after a location edit, keeping checked rows.
        /// </summary>
        protected void btnRefreshAfterActualEditLocation_Click(Object sender, EventArgs e)
        {
            _logger.Entry("btnRefreshAfterActualEditLocation_Click");
            RebindGrid(grdActualHosts);
            _logger.Exit("btnRefreshAfterActualEditLocation_Click");
        }
        #endregion

        #region Helpers for Hosts Columns

        /// <summary>
        /// The argument must be a HostBase, or the cast throws; its demand properties are formatted
        /// by the host manager.
        /// </summary>
        public string GetHostDemands(object host)
        {
            _logger.Entry("GetHostDemands");
            var hostProperties = ((HostBase)host).Demand.HostProperties;
            _logger.Exit("GetHostDemands");
            return LoadTestObject.HostManager.GetHostDemands(hostProperties);
        }

        //Returns Virtual Location Name, if it's null returns the translation of SelectLocation
        public string GetHostLocation(object host)
        {
           // An empty location name is treated like a missing one.
           if (string.IsNullOrEmpty(((HostBase)host).VirtualLocationName))
            {
                return Translate("SelectLocation");
            }
            else
            {
                return ((HostBase)host).VirtualLocationName;
            }

        }

        /// <summary>
        /// Delegates to the static HostManager.GetHostPurpose and returns its result unchanged.
        /// </summary>
        protected string GetHostPurpose(object purpose)
        {
            _logger.Entry("GetHostPurpose");
            string result = HostManager.GetHostPurpose(purpose);
            _logger.Exit("GetHostPurpose");
            return result;
        }

        #endregion
    }
}
