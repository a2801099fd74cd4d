/*
 * Lets the user pick load generator hosts and groups in three grids, then add every selected host
 * to every selected group or remove it from them. The grids are virtual hosts, actual hosts and
 * groups. Page_Load reads the groups, the actual hosts filtered to "Load Generator" and the
 * virtual hosts from LoadTestObject on every request, and the NeedDataSource handlers bind the
 * grids to those fields. The Add and Remove buttons both go through ApplyChanges, which collects
 * the selected hosts, validates the selection, updates GroupsData, clears the selections and
 * rebinds the groups grid. The selected tab is saved as a workload setting when the page is closed
 * and restored on the next first load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.LTOM.Model.Enums;
using IXVEVO.PC.LTOM.Presentation.Model;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using Telerik.Web.UI;
using IXVEVO.PC.BL.LoadTests.Wrappers.Collections;
using ActualHost = IXVEVO.PC.LTOM.Model.ActualHost;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class AssignMultipleHostsToGroups : ManageLoadTestBase
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AssignMultipleHostsToGroups));
        private const string AJAX_PANEL_STYLE_NAME = "Ajax";
        private const string COLUMN_ID = "ID";
        private const string COLUMN_NAME = "Name";
        private const string COLUMN_LOCATION = "Location";
        private const string SELECT_LG_TYPE = "SelectLGType";
        /// <summary>
        /// The controller tooltip skips past this tag by adding 7 to its index, which is this
        /// string's length, so the two must stay in step.
        /// </summary>
        private const string SPAN_END_TAG = "</span>";
        private const string RED_ASTERISK_TEXT = "<span style=\"color: red;\">* </span>";

        /// <summary>
        /// These three collections are read again in Page_Load on every request, including
        /// postbacks, so the NeedDataSource handlers always have data to bind.
        /// </summary>
        private ICollection<ActualHost> _actualHostsList;
        private ICollection<VirtualHost> _virtualHostsList;
        private ICollection<Group> _groupsList;
        /// <summary>
        /// Built lazily by HostsAdaptor and then reused for the rest of the page instance.
        /// </summary>
        private ICollection<ActualHostAdaptor> _hosts;

        /// <summary>
        /// {0} is filled with translated text, and the result is put into lblMessages; the info
        /// format shows black text, the warning format red.
        /// </summary>
        private const string MSG_INFO_FORMAT = "<table class='InfoMessage' style='width:100%;'><tr><td width='4%'><img src='../Images/OneVoice/stat_info_16.png' /></td><td><font color='black'>{0}</font></td></tr></table>";
        private const string MSG_WARN_FORMAT = "<table class='InfoMessage' style='width:100%;'><tr><td width='4%'><img src='../Images/OneVoice/stat_mino_16.png' /></td><td><font color='red'>{0}</font></td></tr></table>";

        /// <summary>
        /// Tells ApplyChanges whether to call AddHostToGroup or RemoveHostFromGroup for each host
        /// and group pair.
        /// </summary>
        private enum AssignmentOperations
        {
            Add,
            Remove
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "AssignMultipleHostsToGroups.aspx.js", ResolveUrl("~/ManageLoadTest/AssignMultipleHostsToGroups.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogWindowOperations.js", ResolveUrl("~/JS/DialogWindowOperations.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "WindowOperations.js", ResolveUrl("~/JS/WindowOperations.js"));

            HelpTopic = Resources.HELP_TOPIC_ASSIGN_MULT_HOSTS;
            
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadSplitter));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTabStrip));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadInputControl));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, AJAX_PANEL_STYLE_NAME);


            _groupsList = LoadTestObject.GroupsData.Groups;
            // Only hosts that match the "Load Generator" filter are offered in the actual hosts
            // grid.
            _actualHostsList = LoadTestObject.HostManager.GetFilteredActualHosts(new string[] { "Load Generator" });
            _virtualHostsList = LoadTestObject.HostManager.VirtualHosts;

            // On first load, the tab index saved by btnClose_Click is restored. For example, a
            // stored "1" selects the second tab and the second page view, and 0 is used when there
            // is no setting. Int32.Parse throws if the stored text is not a whole number.
            if (!IsPostBack)
            {
                int selectedLGsType = 0;
                if (Presenter != null && Presenter.GetWorkloadPresenter().GetSetting(SELECT_LG_TYPE) != null)
                {
                    selectedLGsType = Int32.Parse(Presenter.GetWorkloadPresenter().GetSetting(SELECT_LG_TYPE));
                }
                // The tab strip and the multipage must get the same index so the visible tab
                // matches the visible view.
                TabManager.SelectedIndex = selectedLGsType;
                MultAssignmentRadMultiPage.SelectedIndex = selectedLGsType;
            }

            // Puts the client IDs of the actual hosts grid and of the filter box on the filter box
            // as attributes, so client script can find both controls.
            RadTextBox1.Attributes["gridId"] = grdActualHosts.ClientID;
            RadTextBox1.Attributes["txtBoxId"] = RadTextBox1.ClientID;
            RadTextBox1.EmptyMessage = Translate("filterEmpty");
        }

        /// <summary>
        /// Wraps each host in an ActualHostAdaptor only on the first call. Later calls return the
        /// cached _hosts and ignore the argument.
        /// </summary>
        private ICollection<ActualHostAdaptor> HostsAdaptor(ICollection<IXVEVO.PC.LTOM.Model.ActualHost> hosts)
        {
            if (_hosts == null)
            {
                _hosts = new Collection<ActualHostAdaptor>();

                foreach (IXVEVO.PC.LTOM.Model.ActualHost actualHost in hosts)
                {
                    _hosts.Add(new ActualHostAdaptor(actualHost));
                }
            }

            return _hosts;
        }

        /// <summary>
        /// The actual hosts grid binds to the adaptors, not to the raw ActualHost objects.
        /// </summary>
        protected void grdActualHosts_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            ((RadGrid)source).DataSource = HostsAdaptor(_actualHostsList);
        }

        /// <summary>
        /// Attaches a PreRender handler to each data row, so the row's cells are formatted after
        /// their text has been bound.
        /// </summary>
        protected void grdActualHosts_ItemCreated(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridDataItem)
            {
                e.Item.PreRender += grdActualHosts_ItemPreRender;
            }
        }

        protected void grdActualHosts_ItemPreRender(object sender, EventArgs e)
        {
            GridDataItem gridDataItem = sender as GridDataItem;

            if (gridDataItem != null)
            {
                // Looks the row's host up by its ID data key. If that host is the load test
                // controller, the Name cell shows a red asterisk span before the controller's
                // name.
                int hostID = Convert.ToInt32(gridDataItem.GetDataKeyValue(COLUMN_ID));
                HostBase host = LoadTestObject.HostManager.GetHost(hostID, HostType.ActualHost);
                if (LoadTestObject.LT.Controller.Equals(host))
                {
                    gridDataItem[COLUMN_NAME].Text = RED_ASTERISK_TEXT + LoadTestObject.LT.Controller.Name;
                }

                MarkHostAsDeletedIfNeeded(gridDataItem, HostType.ActualHost);
                // Worked example: for the controller, the text is RED_ASTERISK_TEXT + "Ctrl", and
                // the line below takes the text after "</span>", giving a tooltip of "Ctrl". Other
                // names are used as they are.
                gridDataItem[COLUMN_NAME].ToolTip = gridDataItem[COLUMN_NAME].Text;
                // If host is Controller, remove red asterisk in tooltip
                gridDataItem[COLUMN_NAME].ToolTip = gridDataItem[COLUMN_NAME].Text.Contains(SPAN_END_TAG) ? gridDataItem[COLUMN_NAME].Text.Substring(gridDataItem[COLUMN_NAME].Text.IndexOf(SPAN_END_TAG) + 7) : gridDataItem[COLUMN_NAME].Text;
                gridDataItem[COLUMN_LOCATION].ToolTip = gridDataItem[COLUMN_LOCATION].Text;
            }
        }

        protected void grdVirtualHosts_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            ((RadGrid)source).DataSource = _virtualHostsList;
        }

        protected void grdVirtualHosts_ItemCommand(object source, GridCommandEventArgs e)
        {
            // Only the "AddLGs" command is handled, and Canceled stops the grid's own handling of
            // it.
            if (e.CommandName == "AddLGs")
            {
                e.Canceled = true;

                TextBox tbLGsToAdd = (TextBox)e.Item.FindControl("tbLGsToAdd");

                // Text that is not a whole number is ignored and no hosts are added.
                int lgsToAdd;
                if (Int32.TryParse(tbLGsToAdd.Text, out lgsToAdd))
                {
                    // For example, "3" adds three virtual hosts, while "abc" or an empty box adds
                    // none. The grid is rebound in both cases.
                    LoadTestObject.HostManager.AddVirtualHosts(lgsToAdd);
                }

                // Reads the list again before the rebind, so the grid shows the host manager's
                // list as it stands after the add.
                _virtualHostsList = LoadTestObject.HostManager.VirtualHosts;
                e.Item.OwnerTableView.Rebind();
            }
        }


        protected void grdVirtualHosts_ItemCreated(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridDataItem)
            {
                e.Item.PreRender += grdVirtualHosts_ItemPreRender;
            }
        }

        protected void grdVirtualHosts_ItemPreRender(object sender, EventArgs e)
        {
            GridDataItem gridDataItem = sender as GridDataItem;

            if (gridDataItem != null)
            {
                gridDataItem[COLUMN_NAME].ToolTip = gridDataItem[COLUMN_NAME].Text;
            }
        }

        protected void grdGroups_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            // Sets the data source on grdGroups directly instead of on the source argument.
            grdGroups.DataSource = _groupsList;
        }

        protected void grdGroups_ItemCreated(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridDataItem)
            {
                e.Item.PreRender += grdGroups_ItemPreRender;
            }
        }

        protected void grdGroups_ItemPreRender(object sender, EventArgs e)
        {
            GridDataItem gridDataItem = sender as GridDataItem;

            if (gridDataItem != null)
            {
                gridDataItem[COLUMN_NAME].ToolTip = gridDataItem[COLUMN_NAME].Text;
            }
        }


        /// <summary>
        /// Called when user clicks on Add hosts button.
        /// </summary>
        /// <param name="sender">Not in use.</param>
        /// <param name="e">Not in use.</param>
        protected void OnAddHostsClick(object sender, EventArgs e)
        {
            ApplyChanges(AssignmentOperations.Add);
        }

        /// <summary>
        /// Called when user clicks on Remove hosts button.
        /// </summary>
        /// <param name="sender">Not in use.</param>
        /// <param name="e">Not in use.</param>
        protected void OnRemoveHostsClick(object sender, EventArgs e)
        {
            ApplyChanges(AssignmentOperations.Remove);
        }

        protected void btnClose_Click(object sender, EventArgs e)
        {
            // Saves the current tab index so the next first load of the page selects the same tab.
            // A new Guid key makes each script registration unique.
            Presenter.GetWorkloadPresenter().SetSetting(SELECT_LG_TYPE, TabManager.SelectedIndex.ToString());
            ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "closeAssignMultiple();", true);
        }

        protected void btnRefreshAfterEditDemands_Click(object sender, EventArgs e)
        {            
            // The selection is captured before Rebind and then restored by matching ID keys,
            // because rebinding rebuilds the rows.
            GridItemCollection selectedItemInfo = grdVirtualHosts.SelectedItems;
            grdVirtualHosts.Rebind();
            //Ensure keeping the select state of vGenerators after editing load demands info.
            grdVirtualHosts.MasterTableView.RestoreSelectedGridItems(selectedItemInfo, COLUMN_ID);
        }

        /// <summary>
        /// Returns true if input is correct. If input is incorrect, error message is set.
        /// Check if hosts and groups has been selected.
        /// </summary>
        /// <returns>True if input is valid.</returns>
        private bool InputIsValid()
        {
            bool success = true;

            int selectedGroupsCount = grdGroups.SelectedItems.Count;
            // Virtual and actual selections count together: one selected row in either grid is
            // enough.
            int selectedHostsCount = grdVirtualHosts.SelectedItems.Count + grdActualHosts.SelectedItems.Count;

            // Only one message is set in each case. With 2 groups and 0 hosts the "No_Hosts"
            // message shows. With 0 of both, only the last check matches, because the first two
            // each need the other count to be above zero.
            if (selectedGroupsCount == 0 || selectedHostsCount == 0)
            {
                success = false;

                if (selectedHostsCount == 0 && selectedGroupsCount > 0)
                {
                    lblMessages.Text = string.Format(MSG_WARN_FORMAT, Translate("AssignMultipleHostsToGroups_No_Hosts"));
                }

                if (selectedGroupsCount == 0 && selectedHostsCount > 0)
                {
                    lblMessages.Text = string.Format(MSG_WARN_FORMAT, Translate("AssignMultipleHostsToGroups_No_groups"));
                }

                if (selectedGroupsCount + selectedHostsCount == 0)
                {
                    lblMessages.Text = string.Format(MSG_WARN_FORMAT, Translate("AssignMultipleHostsToGroups_No_hosts_or_Groups"));
                }
            }
            return success;
        }


        /// <summary>
        /// Calls GroupsData once for every host and group pair. For example, 2 selected hosts and 3
        /// selected groups give 6 add or remove calls. When validation fails, nothing changes and
        /// the warning set by InputIsValid stays.
        /// </summary>
        private void ApplyChanges(AssignmentOperations operation)
        {
            ICollection<HostBase> selectedHosts = GetSelectedHosts();
            if (!InputIsValid()) return;

            foreach (HostBase host in selectedHosts)
            {
                foreach (GridDataItem groupItem in grdGroups.SelectedItems)
                {
                    Group group = GetGroupFromGridRow(groupItem);

                    if (operation == AssignmentOperations.Add)
                    {
                        LoadTestObject.GroupsData.AddHostToGroup(group, host);
                    }
                    else if (operation == AssignmentOperations.Remove)
                    {
                        LoadTestObject.GroupsData.RemoveHostFromGroup(group, host);
                    }
                    else
                    {
                        throw new Exception("Operation is not supported: " + operation); // Should never occur
                    }
                }
            }

            // After the changes, the selections are cleared and the groups grid is rebound, so its
            // assigned-hosts column reflects the new assignments.
            ClearSelectedItems();
            grdGroups.Rebind();
            grdGroups.DataBind();
            // Passes the client IDs of all three grids to the client function applyChanges.
            string js = string.Format("applyChanges(\"{0}\", \"{1}\", \"{2}\");", grdVirtualHosts.ClientID, grdActualHosts.ClientID, grdGroups.ClientID);
            ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), js, true);
            lblMessages.Text = string.Format(MSG_INFO_FORMAT, Translate("AssignMultipleHostsToGroups_Operation_Completed"));
        }

        private void ClearSelectedItems()
        {
            ClearSelectedItemsAtGrid(grdActualHosts);
            ClearSelectedItemsAtGrid(grdVirtualHosts);
            ClearSelectedItemsAtGrid(grdGroups);
        }

        /// <summary>
        /// Deselects each selected row of the given grid.
        /// </summary>
        private static void ClearSelectedItemsAtGrid(RadGrid grid)
        {
            foreach (GridDataItem selectedItem in grid.SelectedItems)
            {
                selectedItem.Selected = false;
            }
        }

        /// <summary>
        /// Virtual hosts come first, then actual hosts. Each selected row is resolved with its own
        /// HostType, because the two grids keep their IDs apart.
        /// </summary>
        private ICollection<HostBase> GetSelectedHosts()
        {
            ICollection<HostBase> hosts = new Collection<HostBase>();

            foreach (GridDataItem hostItem in grdVirtualHosts.SelectedItems)
            {
                HostBase host = GetHostFromGridRow(hostItem, HostType.VirtualHost);
                hosts.Add(host);
            }
            foreach (GridDataItem hostItem in grdActualHosts.SelectedItems)
            {
                HostBase host = GetHostFromGridRow(hostItem, HostType.ActualHost);
                hosts.Add(host);
            }
            
            return hosts;
        }

        /// <summary>
        /// Rejects a null row, then resolves the row's ID data key to a host of the given type
        /// through the host manager.
        /// </summary>
        private HostBase GetHostFromGridRow(GridDataItem item, HostType type)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            int hostId = Convert.ToInt32(item.GetDataKeyValue(COLUMN_ID));

            return LoadTestObject.HostManager.GetHost(hostId, type);
        }

        private Group GetGroupFromGridRow(GridDataItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // The group is found by the text of its Name cell, not by its ID. Changing that cell's
            // text would change which group is found.
            return LoadTestObject.GroupsData.getGroupDataByName(item[COLUMN_NAME].Text);
        }

        protected string GetAssignedLGs(object id)
        {
            // Called from the groups grid with a group ID, which is cast straight to int and
            // throws if it is not a boxed int. An empty result is replaced so the cell is not left
            // blank.
            string assignedLGs = GroupsManger.GetHostsAssignedToGroup(GetGroupById((int)id));

            if (string.IsNullOrEmpty(assignedLGs))
            {
                assignedLGs = "&nbsp";
            }
            return assignedLGs;
        }



        protected string GetHostPurpose(object purpose)
        {
            // The global:: path names the HostManager class in the IXVEVO.PC.Web.LoadTest
            // namespace, not the page's LoadTestObject.HostManager property.
            return global::IXVEVO.PC.Web.LoadTest.HostManager.GetHostPurpose(purpose);
        }

        private Group GetGroupById(int id)
        {
            // A linear scan that returns the first group with a matching ID, or null when there is
            // none.
            foreach (Group group in LoadTestObject.GroupsData.Groups)
            {
                if (group.ID == id)
                {
                    return group;
                }
            }

            return null;
        }

        /// <summary>
        /// Receives host and parse its load demands by host purpose.
        /// </summary>
        /// <param name="host">Host object.</param>
        /// <param name="isTooltip">parameter for on mouse click or on hover.</param>
        /// <returns>String with host load demand info.</returns>
        public string GetHostDemands(object host, bool isTooltip)
        {
            string hostDemands;
            // The argument must be a HostBase or the cast throws. isTooltip chooses the tooltip
            // form of the demand text over the plain form.
            HostProperties hostProperties = ((HostBase)host).Demand.HostProperties;
            if (isTooltip)
            {
                hostDemands = LoadTestObject.HostManager.GetHostDemandsTooltip(hostProperties);
            }
            else
            {
                hostDemands = LoadTestObject.HostManager.GetHostDemands(hostProperties);
            }
            return hostDemands;
        }
        
        protected void MarkHostAsDeletedIfNeeded(GridDataItem gridDataItem, HostType type)
        {
            // Reads the row's ID again and, if the host manager reports that host of the given
            // type as deleted, marks the Name cell as deleted.
            int hostID = Convert.ToInt32(gridDataItem.GetDataKeyValue(COLUMN_ID));
            if (LoadTestObject.HostManager.IsHostDeleted(hostID, type))
            {
                gridDataItem.MarkCellValueAsDeleted(COLUMN_NAME);
            }
        }

    }
}
