/*
 * Builds the monitors tab of the load test editor, a grid listing the monitor profiles and
 * monitors over firewall attached to the current load test. The two entity trees raise selection
 * events that add items. The toolbar's delete event removes the selected grid row. Every add or
 * remove changes LoadTestObject.Profiles, sets the per-request _dirty flag and rebinds the grid
 * from LoadTestObject.LT. OnPreRender then refreshes the update panel and tells the client script
 * that a change was made. Static web methods feed the client-side trees, and a tooltip callback
 * shows descriptions.
 */
using System.Collections.ObjectModel;
using System.Web.Services;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    using IXVEVO.PC.BL.Tree;
    using IXVEVO.PC.LTOM.Model;
    using IXVEVO.PC.Platform.Common;
    using IXVEVO.PC.Web.Model.Api;
    using IXVEVO.PC.Web.Presentation.Api;
    using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;
    using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Workload;
    using IXVEVO.PC.Web.UI.UserSite.Templates;
    using System;
    using System.Collections.Generic;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Telerik.Web.UI;

    public class Monitors : ManageLoadTestBase
    {
        /// <summary>
        /// One grid row, built from either a monitor profile or a monitor over firewall. ID holds
        /// the numeric entity ID as text, and rows whose Exists is false are drawn in red.
        /// </summary>
        protected struct ResourceGridRecord
        {
            public string ID { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public string RecordType { get; set; }
            public string ImageUrl { get; set; }
            public bool Exists { get; set; }
        }

        /// <summary>
        /// Values stored in ResourceGridRecord.RecordType. The delete handler compares against them
        /// to choose the remove call, and they are passed to Translate to produce the visible type
        /// text.
        /// </summary>
        protected struct ResourceGridRecordTypes
        {
            public const string RECORD_TYPE_PROFILE = "MonitorProfileRecordType";
            public const string RECORD_TYPE_MOFW = "MonitorOverFirewallRecordType";
        }
        #region Members
        /// <summary>
        /// Compared with LoadTestObject.ActiveTab in Render, so the page emits markup only when
        /// this tab is active.
        /// </summary>
        private const String MONITORS_TAB_NAME = "monitors";
        /// <summary>
        /// Set by each add or remove call and read in OnPreRender. A new page instance is created
        /// per request, so it only covers changes made in the current postback.
        /// </summary>
        private Boolean _dirty = false;

        /// <summary>
        /// Data Source records.
        /// Should be used when grid datasource is required.
        /// </summary>
        private Collection<ResourceGridRecord> _records;

        protected WorkloadToolbarTop ucHelpButton;
        protected MonitorProfileToolbarControl _uiMonitorProfileToolbar;
        protected UpdatePanel UpdatePanelProfilesList;
        protected RadGrid SelectedMonProfilesRadGrid;
        protected UpdatePanel UpdatePanelRefresh;
        protected System.Web.UI.WebControls.Button btnRefresh;
        protected EntityTreeControl _uiMonitorProfileTreeSelectionControl;
        protected EntityTreeControl _uiMonitorOfwTreeSelectionControl;
        protected RadWindowManager GroupsSchedularWindowManager;
        protected RadToolTipManager radToolTipManager;
        protected RadCodeBlock RadCodeBlock1;

        private String MonitorsPaneTitle { get { return Translate("MonitorsPaneTitle"); } }
        #endregion
        #region Events

        /// <summary>
        /// Adjusts the master page body margins, registers the stylesheets, scripts and Telerik
        /// skins the page needs, sets the pane titles and places the help toolbar in the master's
        /// right content area.
        /// </summary>
        protected void Page_Load(Object sender, EventArgs e)
        {
            // Set new proper left indent for content page
            CurrentMaster.Body.Style.Add("margin-left", "10px");
            CurrentMaster.Body.Style.Add("margin-top", "0px");

            (Page.Master as EntityTreeSelectionAjaxTemplate).SlidingPaneTitle = Translate("SlidingTreeTitle");

            // Register CSS and scripts needed on page
            PageHeaderManager.RegisterStylesheetLink(this,
                "FontsSettings.css", this.ResolveUrl("~/General/FontsSettings.css"), true);
            PageHeaderManager.RegisterJavascriptInclude(this,
                "ManageGeneral.js", this.ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this,
                "Monitors.aspx.js", this.ResolveUrl("~/ManageLoadTest/Monitors.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this,
                "EntityTreeControl.js", this.ResolveUrl(
                    "~/ManageLoadTest/Controls/EntityTreeControl.js"));
            PageHeaderManager.RegisterJavascriptInclude(this,
                "Versioning.js", this.ResolveUrl("~/ManageLoadTest/Versioning.js"));

            // Register Telerik Skins needed for current page.
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadWindow));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadSplitter));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolTip));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar),
                Skins.Hp);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTreeView),
                Skins.HpX);

            PageHeaderManager.RegisterStylesheetLink(this, "WorkLoad.css",
                this.ResolveUrl("~/ManageLoadTest/Workload/WorkLoad.css"),
                    true);

            //Update Page Title Bar with Title
            ((EntityTreeSelectionAjaxTemplate)Page.Master).UpdateContentPaneTitle(MonitorsPaneTitle);

            // Add help
            ucHelpButton = LoadControl("~/ManageLoadTest/Workload/WorkloadToolBarTop.ascx") as WorkloadToolbarTop;
            // The loaded toolbar is used only as a help button, so its options menu is hidden.
            ucHelpButton.ShowOptions = false;
            ((EntityTreeSelectionAjaxTemplate)Page.Master).UpdateContentPaneRight(ucHelpButton);
        }

        /// <summary>
        /// Event handlers are attached during init, before postback events are raised later in the
        /// page lifecycle, so that tree selections and toolbar deletes reach this page.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            this._uiMonitorProfileTreeSelectionControl.EntitySelectionApplied += this.Monitors_AddProfile;
            this._uiMonitorOfwTreeSelectionControl.EntitySelectionApplied += this.Monitors_AddMofw;
            this._uiMonitorProfileToolbar.OnDeleteProfile += this.Monitors_DeleteProfileOrMofw;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Only render when the monitors tab is the active one.
            if (LoadTestObject.ActiveTab.Equals(MONITORS_TAB_NAME))
            {
                base.Render(writer);
            }
        }

        /// <summary>
        /// Adds every node in the tree selection as a profile. int.Parse throws if a node value is
        /// not numeric, and values of zero or below are skipped. Each added profile rebinds the
        /// grid separately, so selecting three profiles rebinds it three times.
        /// </summary>
        private void Monitors_AddProfile(object sender, EntitySelectionAppliedEventArgs e)
        {
            foreach (RadTreeNode selectedNode in e.Selection)
            {
                int profileId = int.Parse(selectedNode.Value);

                // 0 is passed when `Add All` is clicked
                if (profileId > 0)
                {
                    this.AddProfile(profileId);
                }
            }
        }

        /// <summary>
        /// Same flow as Monitors_AddProfile, but for the monitors-over-firewall tree; each positive
        /// ID goes to AddMofw.
        /// </summary>
        private void Monitors_AddMofw(object sender, EntitySelectionAppliedEventArgs e)
        {
            foreach (RadTreeNode selectedNode in e.Selection)
            {
                int mofwId = int.Parse(selectedNode.Value);

                // 0 is passed when `Add All` is clicked
                if (mofwId > 0)
                {
                    this.AddMofw(mofwId);
                }
            }
        }

        /// <summary>
        /// Removes only the first selected grid row. It reads the row's ID and RecordType data
        /// keys. A non-positive ID does nothing, and any record type other than the profile type is
        /// removed as a monitor over firewall.
        /// </summary>
        protected void Monitors_DeleteProfileOrMofw(Object sender, EventArgs e)
        {
            if (SelectedMonProfilesRadGrid.SelectedItems.Count > 0)
            {
                GridDataItem selectedItem = SelectedMonProfilesRadGrid.SelectedItems[0] as GridDataItem;

                if (selectedItem != null)
                {
                    int selectedId = Convert.ToInt32(selectedItem.GetDataKeyValue("ID").ToString());

                    if (selectedId > 0)
                    {
                        // Delete selected Profile/MOFW

                        string recordType = selectedItem.GetDataKeyValue("RecordType").ToString();
                        if (recordType == ResourceGridRecordTypes.RECORD_TYPE_PROFILE) // Do not translate.
                        {
                            this.RemoveProfile(selectedId);
                        }
                        else
                        {
                            this.RemoveMofw(selectedId);
                        }
                    }
                }
            }
        }

        protected override IEnumerable<System.Web.UI.Control> ControlsToDisable
        {
            get
            {
                return AllControls;
            }
        }
        #region Event Handlers

        /// <summary>
        /// When this request changed the selection, the profiles panel is updated and
        /// changeWasMade() is queued for the client. A fresh GUID key keeps ScriptManager from
        /// treating the script as a duplicate registration and dropping it.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            if (this._dirty)
            {
                UpdatePanelProfilesList.Update();
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "changeWasMade();", true);
            }
        }
        /// <summary>
        /// Only re-renders the update panel; the grid is not rebound here.
        /// </summary>
        protected void btnRefresh_Click(Object sender, EventArgs e)
        {
            UpdatePanelProfilesList.Update();
        }

        /// <summary>
        /// Telerik raises this whenever the grid needs data, including after Rebind, so _records is
        /// rebuilt from the load test each time.
        /// </summary>
        protected void SelectedMonProfilesRadGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            FillResourceGridData();
            SelectedMonProfilesRadGrid.DataSource = _records;
        }

        /// <summary>
        /// The PreRender hook is attached only to data rows; header, footer and pager items are
        /// left unstyled.
        /// </summary>
        protected void SelectedMonProfilesRadGrid_ItemCreated(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridDataItem)
            {
                e.Item.PreRender += this.SelectedMonProfilesRadGrid_ItemPreRender;
            }
        }

        /// <summary>
        /// Styles a data row just before it renders. On postbacks where the grid is only restored
        /// and not bound, DataItem is null and the styling is skipped. Missing records get red text
        /// in every cell. The Description cell gets the tooltip attributes read by the client
        /// ShowToolTip function, but only when the description is not empty. The RecordType cell
        /// text is replaced by its translation.
        /// </summary>
        private void SelectedMonProfilesRadGrid_ItemPreRender(object sender, EventArgs e)
        {
            if (sender is GridDataItem)
            {
                GridDataItem dataItem = (GridDataItem)sender;
                TableCell cell = dataItem["Description"];

                if (dataItem.DataItem != null)
                {
                    ResourceGridRecord resourceGridRecord = (ResourceGridRecord)dataItem.DataItem;

                    // This flag is true when the record does not exist. Such
                    // rows are painted red in every cell.
                    bool missing = false;

                    if (!resourceGridRecord.Exists)
                    {
                        missing = true;
                    }

                    foreach (TableCell cell2 in dataItem.Cells)
                    {
                        if (missing)
                        {
                            cell2.ForeColor = System.Drawing.Color.Red;
                        }

                        if (!string.IsNullOrEmpty(resourceGridRecord.Description))
                        {
                            if (cell2 == cell)
                            {
                                cell2.Attributes.Add("onmouseover", "ShowToolTip(this);");
                                cell2.Attributes.Add("description", resourceGridRecord.Description);
                            }
                        }
                    }

                    dataItem["RecordType"].Text = Translate(dataItem.GetDataKeyValue("RecordType").ToString());
                }
            }
        }

        #endregion 

        #region Protected Methods

        /// <summary>
        /// Profiles are added first, then monitors over firewall, which fixes the grid row order.
        /// Each record keeps the entity's Exists flag so missing items can be highlighted.
        /// </summary>
        protected void FillResourceGridData()
        {
            _records = new Collection<ResourceGridRecord>();

            foreach (MonitorProfile profile in LoadTestObject.LT.MonitorProfiles)
            {
                _records.Add(new ResourceGridRecord
                {
                    ID = profile.ID.ToString(),
                    ImageUrl = "~/Images/SVG/Default/default_monitor-profile.svg",
                    Name = profile.Name,
                    Description = profile.ProfileDescription,
                    RecordType = ResourceGridRecordTypes.RECORD_TYPE_PROFILE,
                    Exists = profile.Exists
                });
            }

            foreach (MonitorOverFirewall monitorOverFirewall in LoadTestObject.LT.MonitorsOverFirewall)
            {
                _records.Add(new ResourceGridRecord
                {
                    ID = monitorOverFirewall.ID.ToString(),
                    ImageUrl = "~/Images/SVG/Default/default_monitor-over-firewall.svg",
                    Name = monitorOverFirewall.Name,
                    Description = monitorOverFirewall.Description,
                    RecordType = ResourceGridRecordTypes.RECORD_TYPE_MOFW,
                    Exists = monitorOverFirewall.Exists

                });
            }
        }

        /// <summary>
        /// Clears the data source before Rebind so the grid asks for data again through
        /// NeedDataSource instead of reusing the previous source.
        /// </summary>
        protected void RefreshSelectedMonProfilesGrid()
        {
            FillResourceGridData();

            SelectedMonProfilesRadGrid.DataSource = null;
            SelectedMonProfilesRadGrid.Rebind();
        }

        /// <summary>
        /// Each add and remove method follows the same order: change LoadTestObject.Profiles, mark
        /// the page dirty, then rebind so the grid shows the new list in the same response.
        /// </summary>
        protected void AddProfile(int profileId)
        {
            LoadTestObject.Profiles.AddProfile(profileId);
            this._dirty = true;
            this.RefreshSelectedMonProfilesGrid();
        }

        protected void AddMofw(int mofwId)
        {
            LoadTestObject.Profiles.AddMonitorOfw(mofwId);
            this._dirty = true;
            this.RefreshSelectedMonProfilesGrid();
        }

        protected void RemoveProfile(int profileId)
        {
            LoadTestObject.Profiles.RemoveProfile(profileId);
            this._dirty = true;
            this.RefreshSelectedMonProfilesGrid();
        }

        protected void RemoveMofw(int mofwId)
        {
            LoadTestObject.Profiles.RemoveMonitorOfw(mofwId);
            this._dirty = true;
            this.RefreshSelectedMonProfilesGrid();
        }

        /// <summary>
        /// Returns the numeric ID from the first selected row's ID cell text, or -1 when no row is
        /// selected or the selected item is not a data row. Convert.ToInt32 throws if the cell text
        /// is not numeric.
        /// </summary>
        protected int GetSelectedInGridResourceId()
        {
            if (this.SelectedMonProfilesRadGrid.SelectedItems.Count > 0)
            {
                GridDataItem selectedItem = this.SelectedMonProfilesRadGrid.SelectedItems[0] as GridDataItem;

                if (selectedItem != null)
                {
                    return Convert.ToInt32(selectedItem["ID"].Text);
                }
            }

            return -1;
        }

        /// <summary>
        /// WebMethod for the EntityTreeBl Control
        /// </summary>
        [WebMethod]
        public static IEnumerable<RadTreeNodeData> GetMonitors(RadTreeNodeData node)
        {
            // Page method called from the client tree; the business-logic interface's
            // assembly-qualified name tells EntityTreeControl.GetNodes which tree to load under
            // the given node.
            return EntityTreeControl.GetNodes(node, typeof(IMonitorProfilesTreeBL).AssemblyQualifiedName);
        }

        [WebMethod]
        public static IEnumerable<RadTreeNodeData> GetMonitorsOverFirewall(RadTreeNodeData node)
        {
            // Same as GetMonitors, but for the monitors-over-firewall tree.
            return EntityTreeControl.GetNodes(node, typeof(IMonitorsOverFirewallTreeBL).AssemblyQualifiedName);
        }

        /// <summary>
        /// Tooltip manager callback. args.Value carries the description text, which is handed to a
        /// freshly loaded MonitorDescriptionInfo control inside the tooltip's update panel.
        /// </summary>
        protected void OnAjaxUpdate(object sender, ToolTipUpdateEventArgs args)
        {
            string description = args.Value;

            MonitorDescriptionInfo ctrl = (MonitorDescriptionInfo)Page.LoadControl("MonitorDescriptionInfo.ascx");
            ctrl.Description = description;

            args.UpdatePanel.ContentTemplateContainer.Controls.Add(ctrl);
        }

        #endregion

        /// <summary>
        /// Gives every data row a fixed 24-pixel height.
        /// </summary>
        protected void SelectedMonProfilesRadGrid_OnItemDataBound(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridDataItem)
            {
                ((GridDataItem)e.Item).Height = Unit.Pixel(24);
            }
        }
        #endregion Protected Methods
    }
}
