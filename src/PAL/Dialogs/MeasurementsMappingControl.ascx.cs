/*
 * Backs a dialog for editing measurement mappings, or monitored-hosts mappings, of one mapping
 * type (ControlMappingType): a top grid lists the mappings, and a details grid lists each report
 * item with its mapped name. The selected mapping's ID is kept in view state as PALMapID. Most
 * other members resolve the mapping through PALMapName and ReportsPresenter.ReportProperties.
 * Toolbar commands, row clicks and save all go through SetSelectedRow, then rebind both grids and
 * refresh the name, description and host fields. Client script exchanges data through hidden
 * fields: hidMappingItems carries the choices offered per report item, and hidChosenItems returns
 * the user's picks for btnSave_Click to apply and persist.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using IXVEVO.LT.Logger;
using IXVEVO.PC.PAL.PresentationModel;
using IXVEVO.PC.PAL.PresentationModel.Model;
using IXVEVO.PC.PAL.PresentationModel.PresenterApi;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.PCWeb;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using Telerik.Web.UI;
using StringResource = IXVEVO.PC.Web.UI.UserSite.PCWeb.Resources;

namespace IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs
{
    public partial class MeasurementsMappingControl : PALUserControl
    {
        /// <summary>
        /// Column positions in the grids' markup: the ID cell is read by the row-binding, selection
        /// and item-ID code, and the item-name cell holds the label filled on bind, so columns must
        /// not be reordered without updating these.
        /// </summary>
        private const int ID_CELL_INDEX = 2;
        private const int ITEM_NAME_CELL_INDEX = 4;

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(SetThreshold));

        protected IDashboardPresenter DashboardPresenter
        {
            get
            {
                return MyPAL.Presenter.GetDashboardPresenter();
            }
        }

        protected IReportsPresenter ReportsPresenter
        {
            get
            {
                return MyPAL.Presenter.GetReportsPresenter();
            }
        }

        /// <summary>
        /// Wires both grids' data sources and layout on every request, because handlers attached in
        /// code are not kept across postbacks; client attributes are only added on first load,
        /// since attributes on the controls persist in view state.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            GridViewControl.NeedDataSource += GridViewControl_NeedDataSource;
            GridViewControl.Culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            GridViewControl.MasterTableView.TableLayout = GridTableLayout.Fixed;
            GridViewControl.GridLines = GridLines.None;
            GridViewControl.PageSize = 4;

            mappingDetails.NeedDataSource += MappingDetails_NeedDataSource;
            mappingDetails.AllowPaging = false;
            mappingDetails.Culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            mappingDetails.MasterTableView.TableLayout = GridTableLayout.Fixed;
            mappingDetails.PageSize = 4;
            mappingDetails.ItemDataBound += mappingDetailsRadGrid_ItemDataBound;

            if (!IsPostBack)
            {
                txtName.Attributes.Add("OnKeyUp", "setDirty();");
                txtDesc.Attributes.Add("OnKeyUp", "setDirty();");
                ddlMonitoredHostsMapping.Attributes.Add("onclick", "setDirty();");

                // Disable the save button
                btnSave.Attributes.Add("disabled", "true");

                // A disabled button is not submitted with the form, so after the button disables
                // itself to block a second click, the explicit postback reference is what actually
                // raises btnSave_Click.
                btnSave.Attributes.Add("onclick", "btnMappingSaveClick(); this.disabled=true;" + Page.ClientScript.GetPostBackEventReference(btnSave, string.Empty));
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The host drop-down is filled only on first load; later changes keep its items
                // through view state, and it is rebuilt when a mapping is created.
                UpdateMonitoredHostsDropDown(ControlMappingType);
            }
        }

        /// <summary>
        /// Runs after all postback event handlers, so a row picked on the client is applied last,
        /// then toolbar state and the empty-mapping warning reflect the final state of the request.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            GridViewControl.AddEmptyRows(GridViewControl.PageSize);
            mappingDetails.AddEmptyRows(mappingDetails.PageSize);

            // The client writes the clicked mapping's ID into hidRowSelect; an empty value or "0"
            // means no pending click, and the field is cleared so the same click is not replayed
            // on the next postback.
            if (hidRowSelect.Value != "" && hidRowSelect.Value != "0")
            {
                RowClick(hidRowSelect.Value);
                hidRowSelect.Value = "";
            }

            UpdateToolBarState();

            // The red warning is set here, after any handler message, so it replaces e.g.
            // "MappingSaved" while any mapping of this type still has a placeholder item.
            if (IsContainsEmptyMappings())
            {
                DisplayMessage(Translate("EmptyMappingsError"), Color.Red);
            }
        }

        protected void GridViewControl_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            GridViewControl.DataSource = GetListDataSource();
        }

        protected void MappingDetails_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            mappingDetails.DataSource = MappingDetails_GetListDataSource();
        }

        /// <summary>
        /// Selection must be stored first, because the field update, hidden item list and details
        /// data all read PALMapID; the message label is cleared so an old result message does not
        /// linger.
        /// </summary>
        protected void RowClick(string rowID)
        {
            SetSelectedRow(rowID);
            DisplayMessage("", Color.Black);
            UpdateDialogFields();
            // Uses the selected mapping's own type to decide which choices to offer per report
            // item.
            CopyItemsToHidden(ReportsPresenter.ReportProperties.MeasurementMappings[PALMapName].Type);
            mappingDetails.DataSource = MappingDetails_GetListDataSource();
            mappingDetails.Rebind();
        }

        /// <summary>
        /// Fills the item-name label with the stored mapping item name, looked up by the report
        /// item ID shown in the row; the label is the fourth control in the cell, so this depends
        /// on the template's control order.
        /// </summary>
        private void mappingDetailsRadGrid_ItemDataBound(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridDataItem && PALMapID > -1)
            {
                string outerMapNameItem = e.Item.Cells[ID_CELL_INDEX].Text;
                Label innerItemsNameLabel = (Label)e.Item.Cells[ITEM_NAME_CELL_INDEX].Controls[3];
                innerItemsNameLabel.Text = ReportsPresenter.ReportProperties.MeasurementMappings[PALMapName].MappingItems[Int32.Parse(outerMapNameItem)].MappingItemName;
            }
        }

        protected void mappingDetailsRadGrid_ItemCommand(object source, GridCommandEventArgs e)
        {
            if (e.CommandName == "RowClick")
            {
                e.Item.Selected = true;
            }
        }

        /// <summary>
        /// Choices for a measurement mapping come from the selected monitored-hosts mapping, so
        /// changing the drop-down rebuilds the hidden choice list and marks the dialog dirty; a new
        /// Guid key keeps the startup script from being dropped as a duplicate registration.
        /// </summary>
        protected void ddlMonitoredHostsMapping_IndexChanged(object sender, EventArgs e)
        {
            CopyItemsToHidden(ControlMappingType);
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), "setDirty();", true);
        }

        /// <summary>
        /// Dispatches on the toolbar button's CommandName; any other command is ignored.
        /// </summary>
        protected void OnMappingToolbarButtonClick(object sender, RadToolBarEventArgs e)
        {
            RadToolBarButton radToolButton = e.Item as RadToolBarButton;
            string commandName = radToolButton.CommandName;
            
            switch (commandName)
            {
                case "NewMapping":
                    CreateNewMapping();
                    break;
                case "Duplicate":
                    DuplicateSelectedMapping();
                    break;
                case "Delete":
                    DeleteSelectedMapping();
                    break;
                case "Refresh":
                    RefreshDialog();
                    break;
            }
        }

        /// <summary>
        /// The presenter returns the new mapping's ID, which is then selected; the drop-down is
        /// rebuilt after selection because a new monitored-hosts mapping becomes a choice for
        /// measurement mappings.
        /// </summary>
        private void CreateNewMapping()
        {
            int newMapID = ReportsPresenter.CreateMeasurementMappings(ControlMappingType);
            UpdateDialogAfterChanges(newMapID.ToString(), Translate("MappingCreated"));
            CopyItemsToHidden(ControlMappingType);
            UpdateMonitoredHostsDropDown(ControlMappingType);
            UpdateDialogFields();
        }
        
        private void DuplicateSelectedMapping()
        {
            int newMapID = ReportsPresenter.DuplicateSelectedMapping(PALMapName);
            UpdateDialogAfterChanges(newMapID.ToString(), Translate("DuplicateCompleted"));
        }

        /// <summary>
        /// After deleting, the first remaining grid row is selected, or nothing when the list is
        /// empty, and the details grid is rebound for that new selection.
        /// </summary>
        private void DeleteSelectedMapping()
        {
            ReportsPresenter.DeleteMeasurementMappings(PALMapName);
            GridViewRebind();
            SelectDefaultItemInGrid();
            mappingDetails.DataSource = MappingDetails_GetListDataSource();
            mappingDetails.Rebind();
            DisplayMessage(Translate("MappingRemoved"), Color.Black);
        }

        /// <summary>
        /// Clearing hidRowSelect keeps OnPreRender from reselecting a row that was just deleted.
        /// </summary>
        private void SelectDefaultItemInGrid()
        {
            hidRowSelect.Value = "";     
            if (GridViewControl.MasterTableView.Items.Count > 0)
            {                
                SetSelectedRow(GridViewControl.MasterTableView.Items[0].Cells[ID_CELL_INDEX].Text);
            }
            else
            {
                // We deleted the last mapping
                PALMapID = -1;
            }
        }

        /// <summary>
        /// Rebinding recreates the grid rows and drops their selected state, so the previously
        /// selected ID is captured first and selected again afterwards.
        /// </summary>
        private void RefreshDialog()
        {
            int oldItemId = -1;
            if (PALMapID > -1)
            {
                oldItemId = PALMapID;
            }
            GridViewRebind();

            if (oldItemId > -1)
            { 
                SetSelectedRow(oldItemId.ToString());
                mappingDetails.DataSource = MappingDetails_GetListDataSource();
                mappingDetails.Rebind();
            }
            DisplayMessage(Translate("Refresh"), Color.Black);
        }

        /// <summary>
        /// Fills the text boxes from the selected mapping, or clears them when nothing is selected;
        /// the drop-down value is only set when it exists in the list, because setting a missing
        /// value on a list control throws.
        /// </summary>
        private void UpdateDialogFields()
        { 
            // If we have selected map - update dialog fields with selected item props
            if (PALMapID > -1 && PALMapName != "")
            {               
                MeasurementMapping selectedMapping = ReportsPresenter.ReportProperties.MeasurementMappings[PALMapName];
                txtName.Enabled = true;
                txtName.Text = selectedMapping.Name;
                txtDesc.Enabled = true;
                txtDesc.Text = selectedMapping.Description;

                // Show the monitored hosts mapping dll box only for measurement mapping type
                if (selectedMapping.Type == MappingType.Measurement && ddlMonitoredHostsMapping.Items.FindByValue(selectedMapping.MonitoredHostMapping) != null)
                {
                    ddlMonitoredHostsMapping.SelectedValue = selectedMapping.MonitoredHostMapping;
                }

                // Label and drop-down are hidden with CSS rather than Visible=false, so they still
                // render for client script.
                bool visibleStyle = ControlMappingType == MappingType.Measurement;
                lblMonitoredHostsMapping.Style.Add("display", visibleStyle ? "" : "none");
                ddlMonitoredHostsMapping.Style.Add("display", visibleStyle ? "" : "none");

                mappingDetails.Enabled = true;
                // If no hosts for selection - show message
                if (visibleStyle && ddlMonitoredHostsMapping.Items.Count == 0)
                {
                    DisplayMessage(Translate("NoHostsMapping"), Color.Red);
                }
            }
            else
            {
                txtName.Text = "";
                txtDesc.Text = "";
            }   
        }

        /// <summary>
        /// Does nothing without a selection or with an empty name. Otherwise it writes the name,
        /// description and host mapping (empty for non-measurement types), applies the chosen item
        /// names, re-indexes the collection (which is looked up by name, and the name may have
        /// changed) and saves.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (PALMapID > -1 && PALMapName != "")
            {
                string palMapName = txtName.Text;
                string palMapDesc = txtDesc.Text;

                if (!string.IsNullOrEmpty(palMapName))
                {
                    int currentItem = PALMapID;

                    // Update selected Map props                  
                    MeasurementMapping selectedMapping = ReportsPresenter.ReportProperties.MeasurementMappings[PALMapName];
                    selectedMapping.Name = palMapName;
                    selectedMapping.Description = palMapDesc;
                    selectedMapping.MonitoredHostMapping = ControlMappingType == MappingType.Measurement ? ddlMonitoredHostsMapping.SelectedValue : "";

                    // Update selected chosen items
                    string mapingItems = hidChosenItems.Value;
                    foreach (string rowReportItem in Regex.Split(mapingItems, @"[(]ReportItemEnd[)]"))
                    {    
                        string[] reportItemSeparated = Regex.Split(rowReportItem, @"[(]ReportItem[)]");
                        if (reportItemSeparated.Length == 2) 
                        {
                            int key = Int32.Parse(reportItemSeparated[0]);
                            selectedMapping.MappingItems[key].MappingItemName = reportItemSeparated[1];
                        }
                    }
                    // Cleared so the same picks are not applied again on a later save.
                    hidChosenItems.Value = "";

                    ReportsPresenter.ReportProperties.ReIndexMeasurementMappings();
                    ReportsPresenter.SaveReportProperties();
                    UpdateDialogAfterChanges(currentItem.ToString(), Translate("MappingSaved"));
                }
            }
        }

        /// <summary>
        /// Runs client script that calls the opener window's refresh function and closes the
        /// hosting RadWindow; the Guid key makes every registration unique.
        /// </summary>
        protected void btnClose_Click(object sender, EventArgs e)
        {
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), "GetRadWindow().BrowserWindow.refreshUIAfterAddingItem();GetRadWindow().Close();", true);
        }

        #region Inner Methods

        /// <summary>
        /// Rebinds the mapping list and then the details grid, which depends on the current
        /// selection.
        /// </summary>
        protected void GridViewRebind()
        {
            GridViewControl.DataSource = GetListDataSource();
            GridViewControl.Rebind();

            mappingDetails.DataSource = MappingDetails_GetListDataSource();
            mappingDetails.Rebind();
        }

        /// <summary>
        /// Only mappings of this control's type are listed; the query is lazy, so it reflects the
        /// properties each time the grid enumerates it.
        /// </summary>
        protected IEnumerable<MeasurementMapping> GetListDataSource()
        {
            return ReportsPresenter.ReportProperties.MeasurementMappings.Values.Where(cm => cm.Type == ControlMappingType);
        }

        /// <summary>
        /// Returns the selected mapping's items, an empty list when nothing is selected. Any report
        /// item not yet in the mapping is first added with the translated "NotMapped" name and the
        /// properties are saved, so reading the data source can change and persist the report.
        /// </summary>
        protected object MappingDetails_GetListDataSource()
        {
            if (PALMapID > -1 && PALMapName != "")
            {
                MeasurementMapping measurementMap = ReportsPresenter.ReportProperties.MeasurementMappings[PALMapName];

                // Check if mapping item are equal to report items and update if not
                foreach (ReportItemAdapter reportItem in MyPAL.Presenter.GetDataSetsPresenter().ReportDataWithMonitors)
                {
                    // E.g. report items with IDs 5 and 7 and a mapping holding only 5: item 7 is
                    // added with the "NotMapped" name.
                    if (!measurementMap.MappingItems.Keys.Any(reportItemId => reportItemId == reportItem.ID))
                    {
                        measurementMap.MappingItems.Add(reportItem.ID,
                            new MappingItem { ReportItemId = reportItem.ID, ReportItemType = reportItem.ReportDataType, MappingItemName = Translate("NotMapped") });
                        ReportsPresenter.SaveReportProperties();
                    }
                }

                return measurementMap.MappingItems.Values;
            }

            return new List<MappingItem>();
        }        

        /// <summary>
        /// Only measurement mappings show the drop-down, which lists every monitored-hosts mapping
        /// by name; text and value are both the name, so SelectedValue is the name that is stored
        /// and later matched.
        /// </summary>
        private void UpdateMonitoredHostsDropDown(MappingType mapType)
        {
            bool visibleStyle = mapType == MappingType.Measurement;
            lblMonitoredHostsMapping.Style.Add("display", visibleStyle ? "" : "none");
            ddlMonitoredHostsMapping.Style.Add("display", visibleStyle ? "" : "none");

            if (visibleStyle)
            { 
                ddlMonitoredHostsMapping.Items.Clear();
                // For measurement mapping add monitored hosts mapping drop down
                foreach (MeasurementMapping cm in ReportsPresenter.ReportProperties.MeasurementMappings.Values)
                {
                    if (cm.Type == MappingType.MonitoredHosts)
                    {
                        ddlMonitoredHostsMapping.Items.Add(cm.Name);
                    }
                }

                // If no hosts for selection - show message
                if (ddlMonitoredHostsMapping.Items.Count == 0)
                {
                    DisplayMessage(Translate("NoHostsMapping"), Color.Red);
                }
            }
        }

        private void CopyItemsToHidden(MappingType mappingType)
        {
            StringBuilder sb = new StringBuilder();
            if (PALMapID > -1)
            {
                ReportProperties reportProperties = ReportsPresenter.ReportProperties;
                IEnumerable<ReportItemAdapter> reportData = MyPAL.Presenter.GetDataSetsPresenter().ReportDataWithMonitors;
                foreach (var cm in reportProperties.MeasurementMappings.Values)
                {
                    // Find measurement mapping by PAL Map ID
                    if (cm.Id.Equals(PALMapID))
                    {
                        foreach (var mapItem in cm.MappingItems.Values)
                        {
                            // Output full machine/monitor path and metric combination
                            sb.AppendFormat("ReportItem{0}", mapItem.ReportItemId);
                            // A mapping item whose report item is no longer in the data still gets
                            // its header and terminator, with no choices.
                            foreach (ReportItemAdapter reportItem in reportData)
                            {
                                if (reportItem.ID.Equals(mapItem.ReportItemId))
                                {
                                    var itemCollection = GetItemsByMappingType(mappingType, reportItem);
                                    foreach (string item in itemCollection)
                                    {
                                        sb.AppendFormat("{0}@item@", item);
                                    }
                                    break;
                                }
                            }
                            sb.Append("(ReportItemEnd)");
                        }
                        break;
                    }
                }
            }
            hidMappingItems.Value = sb.ToString();
        }

        /// <summary>
        /// For monitored-hosts mappings the choices are the machines in the report item's monitor
        /// data. For measurement mappings, the host name that the drop-down's monitored-hosts
        /// mapping assigns to this report item selects that machine, and its metric keys are
        /// returned. Any miss, or another type, gives an empty list.
        /// </summary>
        private IEnumerable<string> GetItemsByMappingType(MappingType mappingType, ReportItemAdapter reportItem)
        {
            switch (mappingType)
            {
                case MappingType.Measurement:
                    // For monitored hosts mapping - get hosts from selected monitoring host mapping
                    string monitoredHostMapping = ddlMonitoredHostsMapping.SelectedValue;
                    foreach (MeasurementMapping cm in ReportsPresenter.ReportProperties.MeasurementMappings.Values)
                    {
                        if (cm.Name.Equals(monitoredHostMapping) && cm.MappingItems.ContainsKey(reportItem.ID))
                        {
                            // E.g. drop-down "Hosts1" whose item for report 5 is named HostA
                            // returns the metric keys stored under HostA.
                            string mappingHostState = cm.MappingItems[reportItem.ID].MappingItemName;
                            if (reportItem.MonitorsData.MonitorsDataPerMachine.ContainsKey(mappingHostState))
                            {
                                // Found wanted item - return all attached metrics
                                return reportItem.MonitorsData.MonitorsDataPerMachine[mappingHostState].Items.Keys;
                            }
                        }
                    }

                    // If coulnd't find host state in selected mapping - return empty host list (this mapping host state does't contain any monitored hosts)
                    return new List<string>();
                case MappingType.MonitoredHosts:
                    // For monitored hosts return monitored hosts list as is
                    return reportItem.MonitorsData.MonitorsDataPerMachine.Keys;
            }

            return new List<string>();
        }

        /// <summary>
        /// Shared finish for create, duplicate and save: rebind, select the given ID, refresh
        /// details and show the message.
        /// </summary>
        protected void UpdateDialogAfterChanges(string palMapId, string msg)
        {
            GridViewRebind();
            SetSelectedRow(palMapId);
            mappingDetails.DataSource = MappingDetails_GetListDataSource();
            mappingDetails.Rebind();
            DisplayMessage(msg, Color.Black);
        }

        /// <summary>
        /// A mapping counts as empty when any item still carries the translated "NotMapped"
        /// placeholder, so an item deliberately given that same text is also reported.
        /// </summary>
        private bool IsContainsEmptyMappings()
        { 
            foreach (MeasurementMapping cm in ReportsPresenter.ReportProperties.MeasurementMappings.Values.Where(m => m.Type == ControlMappingType))
            {
                if (cm.MappingItems.Values.Any(item => item.MappingItemName == Translate("NotMapped")))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion //Inner Methods   

        #region Properties

        protected RadGrid GridViewControl
        {
            get { return mappingList; }
        }

        /// <summary>
        /// Stored per mapping type in view state, so controls of different types on one page keep
        /// separate selections; -1 means no selection.
        /// </summary>
        protected int PALMapID
        {
            get
            {
                if (ViewState["PALMapID_" + ControlMappingType] != null)
                {
                    return Int32.Parse(ViewState["PALMapID_" + ControlMappingType].ToString());
                }

                return -1;
            }
            set
            {
                ViewState["PALMapID_" + ControlMappingType] = value.ToString();
            }
        }

        /// <summary>
        /// Resolved by ID on each access, so it follows renames; returns "" when nothing is
        /// selected or the ID no longer exists.
        /// </summary>
        protected string PALMapName
        {
            get
            {
                if (PALMapID > -1)
                {
                    MeasurementMapping measurementMapping = ReportsPresenter.ReportProperties.MeasurementMappings.Values.FirstOrDefault(mItem => mItem.Id == PALMapID);
                    if (measurementMapping != null)
                    {
                        return measurementMapping.Name;
                    }
                }

                return "";
            }
        }

        /// <summary>
        /// ID of the selected details row, or -1 when none is selected.
        /// </summary>
        protected int PALMappingItemID
        {
            get
            {
                if (mappingDetails.SelectedItems.Count > 0)
                {
                    return Convert.ToInt32(mappingDetails.SelectedItems[0].Cells[ID_CELL_INDEX].Text);
                }

                return -1;
            }
        }

        protected PALPageBase MyPAL
        {
            get
            {
                return this.ParentPage as PALPageBase;
            }
        }

        /// <summary>
        /// These four buttons are taken by position, so they must match the toolbar's item order in
        /// the markup.
        /// </summary>
        private RadToolBarButton CreatePALMappingToolBar
        {
            get { return (RadToolBarButton)toolbar.Items[0]; }
        }

        private RadToolBarButton DuplicatePALMappingToolBar
        {
            get { return (RadToolBarButton)toolbar.Items[1]; }
        }

        private RadToolBarButton DeletePALMappingToolBar
        {
            get { return (RadToolBarButton)toolbar.Items[2]; }
        }

        private RadToolBarButton RefreshPALMappingToolBar
        {
            get { return (RadToolBarButton)toolbar.Items[3]; }
        }

        public MappingType ControlMappingType { get; set; }

        /// <summary>
        /// Create needs edit permission; Duplicate and Delete also need a selection; Refresh is
        /// always enabled.
        /// </summary>
        private void UpdateToolBarState()
        {
            bool palMapSelected = PALMapID > -1;
            bool isAllowEdit = DashboardPresenter.Permissions.IsAllowEdit;

            // Adding toolTip for create button that has permissions
            // SetToolBarButtonState override this value, so need to be before it.
            CreatePALMappingToolBar.ToolTip = Translate("CreateNewMapping", ControlMappingType);

            SetToolBarButtonState(CreatePALMappingToolBar, isAllowEdit, isAllowEdit, ConstImages.CreateNew);
            SetToolBarButtonState(DuplicatePALMappingToolBar, palMapSelected & isAllowEdit, isAllowEdit, ConstImages.Duplicate);
            SetToolBarButtonState(DeletePALMappingToolBar, palMapSelected & isAllowEdit, isAllowEdit, ConstImages.Delete);
            SetToolBarButtonState(RefreshPALMappingToolBar, true, true, ConstImages.Refresh);

            SetToolBarStatus();
        }

        /// <summary>
        /// Without edit permission the save button is disabled and explains why.
        /// </summary>
        private void SetToolBarStatus()
        {
            if (!DashboardPresenter.Permissions.IsAllowEdit)
            {
                btnSave.Enabled = false;
                btnSave.ToolTip = IXVEVO.PC.Web.UI.UserSite.Properties.Resources.NotAuthorizedError;
            }
        }

        /// <summary>
        /// Sets the image and enabled state; a permission value of false disables the button and
        /// replaces its tooltip with the not-authorized text, while null leaves the permission
        /// check out.
        /// </summary>
        private void SetToolBarButtonState(RadToolBarButton toolBarButton, bool isEnabled, bool? permissionEnabled, string enableImageUrl)
        {
            SetImage(toolBarButton, enableImageUrl);

            toolBarButton.Enabled = isEnabled;
            if (!isEnabled || (permissionEnabled.HasValue && !permissionEnabled.Value))
            {
                if (permissionEnabled.HasValue && !permissionEnabled.Value)
                {
                    toolBarButton.Enabled = false;
                    toolBarButton.ToolTip = StringResource.NotAuthorizedToPerform;
                }
            }
        }

        // Set selected row base on PALMapID
        protected void SetSelectedRow()
        {
            if (PALMapID > -1)
            {
                foreach (GridDataItem item in GridViewControl.Items)
                {
                    string currentItemId = item["Id"].Text;
                    if (!string.IsNullOrEmpty(currentItemId))
                    {
                        if (currentItemId.Equals(PALMapID.ToString()))
                        {
                            item.Selected = true;
                            break;
                        }
                    }
                }
            }
        }

        // Select row by ID and updatef PALMapID
        protected void SetSelectedRow(string idToSelect)
        {
            // Highlights the matching row if present, but PALMapID is set even when no row
            // matches; a non-numeric ID makes Int32.Parse throw.
            foreach (GridDataItem item in GridViewControl.Items)
            {
                string currentItemId = item["Id"].Text;
                if (!string.IsNullOrEmpty(currentItemId) && currentItemId.Equals(idToSelect))
                {
                    item.Selected = true;
                    break;
                }
            }
            PALMapID = Int32.Parse(idToSelect);
        }

        /// <summary>
        /// The panel update makes the message show during a partial postback.
        /// </summary>
        protected void DisplayMessage(string message, Color col)
        {
            _logger.Entry("DisplayMessage");
            lblNote.ForeColor = col;
            lblNote.Text = message;
            UpdatePanelMsg.Update();
            _logger.Exit("DisplayMessage");
        }

        #endregion //Properties
    }
}
