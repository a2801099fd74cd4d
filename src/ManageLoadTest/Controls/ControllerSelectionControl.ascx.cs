using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.LTOM.Model.Enums;

using Telerik.Web.UI;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.UI.Common;
using IXVEVO.PC.BL.LoadTests.Wrappers.ObjectWrappers;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.UI.UserSite.Properties;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls
{
    /// <summary>
    /// Represents the user control used for controller selection.
    /// </summary>
    public partial class ControllerSelectionControl : ManageLoadTestUserControlBase
    {
        private const string COLUMN_ID = "ID";

        private ICollection<ActualHost> _actualHostList;
        private HostType _controllerType;

        /// <summary>
        /// Occurs when the controller of the load test was updated.
        /// </summary>
        public event EventHandler ControllerUpdated;

        /// <summary>
        /// Raises the Load event
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this.Parent.Page, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this.Parent.Page, "GroupsGridCntrl.ascx.js", ResolveUrl("~/ManageLoadTest/Workload/GroupsGridCntrl.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this.Parent.Page, "ControllerSelectionControl.ascx.js", ResolveUrl("~/ManageLoadTest/Controls/ControllerSelectionControl.ascx.js"));

            TelerikSkinManagerUtility.RegisterTelerikSkin(this.Parent.Page, grdActualHosts.GetType());

            //Create a javascript function to call the grid client object
            string script = string.Format("function GetControllerGridCntl() {{ return $find(\"{0}\"); }}", grdActualHosts.ClientID);
            // A new GUID key each time, so this block is never dropped as a duplicate
            // registration.
            ScriptManager.RegisterClientScriptBlock(this.Page, Page.GetType(), Guid.NewGuid().ToString(), script, true);

            rdBtnVirtual.Text = Resources.VIRTUAL_CONTROLLER;
            rdBtnActual.Text = Resources.ACTUAL_CONTROLLER;

            // Client handlers get the grid's ClientID so the script can enable or disable the host
            // grid without a postback.
            rdBtnActual.Attributes.Add("OnClick", "javascript:ActualControllerChecked('" + grdActualHosts.ClientID + "');");
            rdBtnVirtual.Attributes.Add("OnClick", "javascript:VirtualControllerChecked('" + grdActualHosts.ClientID + "');");

            if (!IsPostBack) 
            {
                UpdateController();
            }
            else
            {
                // On postback the saved controller is not read again, so the radio buttons carry
                // the user's unsaved choice, and row selection and the OK button act on that.
                _controllerType = (rdBtnVirtual.Checked == true) ? HostType.VIRTUAL : HostType.ACTUAL;
            }

            // Runs after the controller type is known and before the section update, so the Actual
            // radio button is enabled from a fresh host list on every request.
            InitializeHostsCollections();
            UpdateActualHostsSection();
        }

        /// <summary>
        /// Called when control should be updated.
        /// </summary>
        public void Update()
        {
            UpdateController();
            UpdateActualHostsSection();
        }

        /// <summary>
        /// Raises NeedDataSource event
        /// </summary>
        protected void grdActualHosts_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            //Fill the data source of the grid
            grdActualHosts.DataSource = _actualHostList;
        }

        /// <summary>
        /// Occurs when the RadGrid control item is either created or is about to display the data from the grid.
        /// Used to handle the grid rows.
        /// </summary>
        protected void grdActualHosts_ItemCreated(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridDataItem)
            {
                // Marking is put off to each data row's PreRender, when its cells hold bound
                // values; header and footer items are skipped.
                e.Item.PreRender += grdActualHosts_ItemPreRender;
            }
        }

        /// <summary>
        /// Gets called when a item is pre-rendered.
        /// Used for editing/marking grid's rows.
        /// </summary>
        private void grdActualHosts_ItemPreRender(object sender, EventArgs e)
        {
            GridDataItem gridDataItem = sender as GridDataItem;

            // The ID column text must parse as an integer; a non-numeric value throws
            // FormatException.
            int hostId = Convert.ToInt32(gridDataItem[COLUMN_ID].Text);
            //Add ToolTip to populate full name of the host.
            gridDataItem["Name"].ToolTip = gridDataItem["Name"].Text;

            //Select the row of the current controller
            if (_controllerType == HostType.ACTUAL)
            {
                // Only the first render preselects the saved controller; on later postbacks the
                // grid keeps the user's own row selection.
                if (Page.IsPostBack == false)
                {
                    if (hostId == LoadTestObject.LT.Controller.ID)
                    {
                        gridDataItem.Selected = true;
                    }
                }
            }
            else
            {
                // While the virtual controller is chosen no row stays selected, so a stale
                // selection cannot be shown or saved.
                gridDataItem.Selected = false;
            }

            //In case this host is pending, mark it with an indication
            if (LoadTestWrapper.GetHostById(LoadTestObject.LT, hostId) != null)
            {
                // The red asterisk is put before the name HTML, so the tooltip set above keeps the
                // plain name.
                gridDataItem["Name"].Text = "<span style=\"color: red;\">* </span>" + gridDataItem["Name"].Text;
            }

            // Done after the pending marker, so a deleted mark works on the name cell with the
            // asterisk already in it.
            MarkHostAsDeletedIfNeeded(gridDataItem, _controllerType);
        }

        /// <summary>
        /// Raises the Pre-Render event.
        /// Selects the controller rows, stored in session state, in grid.
        /// </summary>
        protected void grdActualHosts_PreRender(object sender, EventArgs e)
        {
            if (Session["selectedControllerHosts"] != null)
            {
                var selectedControllerId = Session["selectedControllerHosts"] as GridItemCollection;
                TelerikExtensions.RestoreSelectedGridItems(((RadGrid)sender).MasterTableView, selectedControllerId, COLUMN_ID);
                // Cleared at once so the stored selection is applied only to the render that
                // follows the sort, not to later requests.
                Session["selectedControllerHosts"] = null;
            }
        }

        /// <summary>
        /// Raises Sort event of grdActualHosts.
        /// Performs the sorting in the grid.
        /// </summary>
        protected void grdActualHosts_SortCommand(object source, GridSortCommandEventArgs e)
        {
            GridTableView tableView = e.Item.OwnerTableView;
            //Save all already selected items
            GridItemCollection selectedControllerId = tableView.OwnerGrid.SelectedItems;

            //Save all selected items in Session
            Session["selectedControllerHosts"] = selectedControllerId;

            //Perform rebind in order the sorting to work
            tableView.Rebind();
        }

        /// <summary>
        /// Raises Click event of btnOk
        /// </summary>
        protected void btnOk_Click(object sender, EventArgs e)
        {
            HostBase selectedController = null;
            // Any other host type leaves the controller null when it is passed to SetController.
            switch (_controllerType)
            {
                case HostType.VIRTUAL:
                    selectedController = LoadTestObject.HostManager.DefaultVirtualController;
                    break;
                case HostType.ACTUAL:
                    // An empty ActualHost is the fallback when not exactly one row is selected
                    // (none or several), so SetController always gets a non-null host in the
                    // actual case.
                    selectedController = new ActualHost();
                    if (grdActualHosts.SelectedItems.Count == 1)
                    {
                        GridDataItem gridDataItem = grdActualHosts.SelectedItems[0] as GridDataItem;
                        selectedController = GetActualControllerFromGridRow(gridDataItem);
                    }
                    break;
            }

            DesignLoadTestManager designLoadTestManager = new DesignLoadTestManager();
            designLoadTestManager.SetController(LoadTestObject, selectedController);

            // Every handler runs on OK; with no handler attached this line throws a
            // NullReferenceException after the controller has already been saved.
            ControllerUpdated(this, new EventArgs());
        }

        /// <summary>
        /// Raises Click event of btnCancel
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel drops unsaved changes by reloading the controller type from the load test.
            UpdateController();
            UpdateActualHostsSection();
        }

        /// <summary>
        /// Updates controller selection type section.
        /// </summary>
        private void UpdateController()
        {
            _controllerType = LoadTestObject.LT.Controller.GetHostType();
            bool isVirtual = (_controllerType == HostType.VIRTUAL);
            rdBtnVirtual.Checked = isVirtual;
            rdBtnActual.Checked = (isVirtual == false);
        }

        /// <summary>
        ///  Updates actual controller selection section.
        /// </summary>
        private void UpdateActualHostsSection()
        {
            switch (_controllerType)
            {
                case HostType.VIRTUAL:
                    panelDisabledActualHosts.CssClass = "disablePanel";
                    break;
                case HostType.ACTUAL:
                    panelDisabledActualHosts.CssClass = "enablePanel";
                    break;
            }

            //Allow selecting actual controller only if there is at least one actual host
            if (_actualHostList == null || _actualHostList.Count == 0)
            {
                rdBtnActual.Enabled = false;
            }
            else
            {
                rdBtnActual.Enabled = true;
            }
        }

        /// <summary>
        /// Initializes the internal collection of actual controller hosts from the current scenario.
        /// </summary>
        private void InitializeHostsCollections()
        {
            // Only hosts filtered by the "Controller" purpose are offered; an empty result
            // disables the actual controller option.
            _actualHostList = LoadTestObject.HostManager.GetFilteredActualHosts(new string[] { "Controller" });
        }

        /// <summary>
        /// Fetches the actual controller defined in the given grid row.
        /// </summary>
        private ActualHost GetActualControllerFromGridRow(GridDataItem item)
        {
            if (item == null)
            {
                // Reached only when the selected item is not a GridDataItem.
                throw new ArgumentNullException("item");
            }

            int id = Convert.ToInt32(item[COLUMN_ID].Text);
            // Null is returned when the ID does not resolve to an ActualHost, and that null is
            // then saved as the controller.
            return LoadTestObject.HostManager.GetHost(id, HostType.ACTUAL) as ActualHost;
        }

        /// <summary>
        /// Gets a HostPurpose from a parameter "purpose" to show as a string in GridView. 
        /// Called from aspx page
        /// </summary>
        /// <returns>HostPurpose in string</returns>
        protected string GetHostPurpose(object purpose)
        {
            return HostManager.GetHostPurpose(purpose);
        }

        /// <summary>
        /// In case the given host was deleted from the object repository, the name cell value is marked as deleted
        /// </summary>
        /// <param name="gridDataItem">The item being rendered in the grid</param>
        /// <param name="type">The type of the host</param>
        protected void MarkHostAsDeletedIfNeeded(GridDataItem gridDataItem, HostType type)
        {
            int hostId = Convert.ToInt32(gridDataItem[COLUMN_ID].Text);
            bool isDeleted = LoadTestObject.HostManager.IsHostDeleted(hostId, type);
            if (isDeleted)
            {
                gridDataItem.MarkCellValueAsDeleted("Name");
            }
        }
    }
}
