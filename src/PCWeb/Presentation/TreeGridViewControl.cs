namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    using IXVEVO.PC.Web.Presentation.Commands;

    using Telerik.Web.UI;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using IXVEVO.LT.Logger;
    using IXVEVO.PC.Web.Presentation.Impl;
    using IXVEVO.PC.Web.Presentation.Layout;
    using IXVEVO.PC.Web.PresentationModel;
    using IXVEVO.PC.Web.Presentation.Api;
    using System.Web;
    using System.Threading;
    using IXVEVO.PC.Web.UI.UserSite.Properties;

    /// <summary>
    /// Parent class for web user controls, responsible for 
    /// initialization and rendering of Tree Grid
    /// </summary>
    public abstract class TreeGridViewControl : iPCViewControl
    {
        #region Private members

        #region Constants

        /// <summary>
        /// Values of the context-menu items handled in RadMenu1_ItemClick; ACTION has no case
        /// there, so selecting it does nothing in this class.
        /// </summary>
        protected const string NEW_ITEM = "NEW_ITEM";
        protected const string NEW_FOLDER = "NEW_FOLDER";
        protected const string ACTION = "EXTRA_ACTION";
        protected const string EDIT_ITEM = "EDIT_ITEM";
        protected const string REMOVE_ITEM = "REMOVE_ITEM";

        /// <summary>
        /// Format string to use when displaying error on the Edit form.
        /// </summary>
        private const string MSG_WARN_FORMAT = "<table class='InfoMessage' cellspacing='1' cellpadding='1' style='width:362px;'><tr><td><img src='../Images/OneVoice/stat_mino_16.png' /></td><td><font color='red'>{0}</font></td></tr></table>";

        /// <summary>
        /// Index of the first cell in the grid (name cell).
        /// </summary>
        protected const int ID_CELL_INDEX = 3;
        /// <summary>
        /// Set only by RadGrid1_UpdateCommand and read back by the edit-form helpers within the
        /// same request, so a warning lasts for one postback only.
        /// </summary>
        private string _editFormWarningMsg = "";
        private bool _editFormWarningVisible;
        /// <summary>
        /// Index of the "isNode" cell in the grid.
        /// </summary>
        protected const int IS_NODE_CELL_INDEX = 5;
        #endregion
        #endregion
        #region Abstract members
        /// <summary>
        /// HTML for folder icon.
        /// </summary>
        protected abstract string TridIcon { get; }

        /// <summary>
        /// HTML for selected item icon.
        /// </summary>
        protected abstract string SelectedTridIcon { get; }

        /// <summary>
        /// Add new folder.
        /// </summary>
        /// <returns>New Folder's ID.</returns>
        protected abstract int AddNewFolder();

        /// <summary>
        /// Delete selected tree item.
        /// </summary>
        public abstract void DeleteTreeItem();

        /// <summary>
        /// Edit selected item.
        /// </summary>
        /// <param name="newName">New item name.</param>
        /// <param name="newDescription">New item description.</param>
        protected abstract void EditSelectedItem(string newName, string newDescription);

        /// <summary>
        /// Item is exist.
        /// </summary>
        protected abstract bool IsItemNameExist(string name);

        /// <summary>
        /// Move dragged item into a new position/parent.
        /// </summary>
        /// <param name="draggedID">Dragged item ID.</param>
        /// <param name="droppedID">Dropped item ID.</param>
        protected abstract void DropTreeItem(string draggedID, string droppedID);

        /// <summary>
        /// Listed columns that should be hidden in TreeView mode.
        /// </summary>
        protected abstract void HideColumnsInTreeViewMode();

        /// <summary>
        /// Returns GridViewControl in the using control.
        /// </summary>
        public abstract RadGrid GridViewControl { get; }

        /// <summary>
        /// Returns TreeViewControl in the using control.
        /// </summary>
        public abstract RadTreeView TreeViewControl { get; }

        /// <summary>
        /// Hidden field that contains "@"-separated expanded items of treeview.
        /// If treeview mode - not in use.
        /// </summary>
        protected abstract HiddenField HidExpandedIDsList { get; }

        /// <summary>
        /// Returns the data source of the grid.
        /// </summary>
        protected abstract object GetListDataSource();

        /// <summary>
        /// Handles selection change in the grid.
        /// </summary>
        protected abstract void GridViewControl_SelectedIndexChanged(object sender, EventArgs e);

        /// <summary>
        /// Sets the selected item in the presenter.
        /// </summary>
        protected abstract void SetSelectedItemInPresenter(int id);

        /// <summary>
        /// ID of the selected tree item.
        /// </summary>
        protected abstract string SelectedTreeItem { get; }
        #endregion
        #region Constructors and Finalizer

        #endregion
        #region Events
        /// <summary>
        /// Initialize Grid
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Subscribed here so the empty-folder pass in Page_PreRenderComplete runs after
            // OnPreRender has rebound the grid.
            Page.PreRenderComplete += Page_PreRenderComplete;

            if (IPC != null && CurrentWebPart != null)
            {
                // Only Paging and ColumnSettings are restored, so any other state held in the
                // stored settings is not applied here.
                if (!string.IsNullOrEmpty(CurrentWebPart.GridSettings))
                {
                    // load grid settings (sorting, column width, filtering, etc) from session
                    GridSettingsPersister currentSettings = new GridSettingsPersister(GridViewControl, (GridSettingsType.Paging | GridSettingsType.ColumnSettings));
                    currentSettings.LoadSettings(CurrentWebPart.GridSettings);
                }

                // The web part name is written only once; a value already present on the master
                // table is kept.
                if (string.IsNullOrEmpty(GridViewControl.MasterTableView.Attributes["webPartName"]))
                    GridViewControl.MasterTableView.Attributes["webPartName"] = CurrentWebPart.Name;
            }
            // Runs even when IPC or CurrentWebPart is null, so the NeedDataSource handler and the
            // skin are always attached.
            SetGridStyle();
        }

        /// <summary>
        /// OnLoad
        /// </summary>
        protected virtual void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterStylesheetLink(Page, "Trid.css", ResolveUrl("~/General/Trid.css"), true);
            // Only one mode is initialised per request; grid events and client events are never
            // wired in tree mode.
            if (ShowAsTreeView)
            {
                InitTreeView();
            }
            else
            {
                InitGridView();
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Binding happens in PreRender so that every postback event handler has already
            // changed the data before it is shown.
            BindControl();
        }
        #endregion
        #region Protected members
        protected virtual void BindTreeView()
        {
        }
        /// <summary>
        /// Binds control according to Grid type 
        /// </summary>
        protected virtual void BindControl()
        {
            if (ShowAsTreeView)
            {
                BindTreeView();
                HideColumnsInTreeViewMode();
                return;
            }
            
            // GridView bind
            if (string.IsNullOrEmpty(HidExpandedIDsList.Value) && GridViewControl.Items.Count > 1)
            {
                HidExpandedIDsList.Value = string.Format("{0}@", IXVEVO.PC.Web.Presentation.Impl.Presenter.ROOT_FOLDER_ID);
            }
            // Only top-level rows, with ParentID -1, are shown in the master table; children come
            // from the nested views.
            GridViewControl.MasterTableView.FilterExpression = "it.ParentID = -1";
            GridViewRebind();
            // Scroll height is the view height less 200, e.g. 600 gives 400 px; a result under 25
            // falls back to 225 px.
            int height = ViewHeight - 200;
            GridViewControl.ClientSettings.Scrolling.ScrollHeight = Unit.Pixel(height < 25 ? 225 : height);

            // Selection and expansion are reapplied after the rebind, because Rebind recreates the
            // items and drops both.
            SetSelectedRow(SelectedTreeItem);
            ExpandFoldersByList();
        }

        /// <summary>
        /// Initialize Tree
        /// </summary>
        protected virtual void InitTreeView()
        {
        }

        /// <summary>
        /// Initialize Grid
        /// </summary>
        protected virtual void InitGridView()
        {
            // When selection is driven by the service, the server-side SelectedIndexChanged
            // handler is not attached.
            if (IsSelectedIndexChangeFromService == false)
            {
                GridViewControl.SelectedIndexChanged += GridViewControl_SelectedIndexChanged;
            }
            SetClientEvents();

            if (DisableFolderSelection)
                GridViewControl.ClientSettings.ClientEvents.OnRowSelecting = "PALDisableFolderSelection";

            if (GridViewControl.ClientSettings.Selecting.AllowRowSelect)
            {
                GridViewControl.ClientSettings.ClientEvents.OnRowSelected = "ChangeIconsToWhite";
                GridViewControl.ClientSettings.ClientEvents.OnRowDeselected = "ChangeIconsToBlack";
            }
            // Client drag-and-drop is switched off here, so RadGrid1_RowDrop runs only if
            // something else turns it back on.
            GridViewControl.ClientSettings.AllowRowsDragDrop = false;

            GridViewControl.MasterTableView.EditFormSettings.CaptionFormatString = this.Translate("EditFormSettingsResource");
        }
        /// <summary>
        /// this is used so we can save the grid settings for this webpart 
        /// </summary>
        protected override BasePCItem CurrentWebPart
        {
            get
            {
                // Loaded again on every get, keyed by the parent control's ID; the result is not
                // cached.
                return IPC.LoadWebPart(Parent.ID);
            }
        }

        /// <summary>
        /// Handles ColumnCreated event to make all data columns equal width except
        /// expand/collapse button column.
        /// </summary>
        protected void RadGrid1_ColumnCreated(object sender, GridColumnCreatedEventArgs e)
        {
            if (e.Column is GridExpandColumn)
            {
                // Expand/collapse button column should have no text header.
                // Another way to reset column headers: using CSS display:none for headers.
                e.Column.Visible = false;
            }
            else if (e.Column is GridBoundColumn)
            {
                e.Column.HeaderStyle.Width = Unit.Pixel(100);
            }
        }

        /// <summary>
        /// Binds control to data source.
        /// </summary>
        protected void RadGrid1_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            GridViewControl.DataSource = GetListDataSource();
        }

        /// <summary>
        /// Use to hide ExpandColumn cell for empty folders.
        /// </summary>
        public void Page_PreRenderComplete(object sender, EventArgs e)
        {
            HideExpandColumnRecursive(GridViewControl.MasterTableView);
        }

        /// <summary>
        /// Checks if any folder is empty and hides collapse button in such case.
        /// </summary>
        /// <param name="tableView">Table that should be checked for empty folders.</param>
        public void HideExpandColumnRecursive(GridTableView tableView)
        {
            // Hide collapse/expand button in empty folders.
            foreach (GridItem item in tableView.GetItems(GridItemType.NestedView))
            {
                // Every NestedView item holds a GridNestedViewItem, so this cast holds for the
                // items returned.
                GridNestedViewItem nestedItem = (GridNestedViewItem)item;
                foreach (GridTableView nestedView in nestedItem.NestedTableViews)
                {
                    nestedView.Style["border"] = "0";
                    Button expandCollapseButton = (Button)(nestedView.ParentItem.FindControl("MyExpandCollapseButton"));
                    // A nested view with no rows is an empty folder; its button is hidden and the
                    // nested row itself is hidden as well.
                    if (nestedView.Items.Count == 0)
                    {
                        // This is an empty folder - hide button.
                        if (expandCollapseButton != null)
                        {
                            expandCollapseButton.Style["visibility"] = "hidden";
                        }
                        nestedItem.Visible = false;
                    }
                    else
                    {
                        // This is not an empty folder - show button.
                        if (expandCollapseButton != null)
                        {
                            expandCollapseButton.Style.Remove("visibility");
                        }
                    }
                    // Recursively repeat search in inner folders.
                    if (nestedView.HasDetailTables)
                    {
                        HideExpandColumnRecursive(nestedView);
                    }
                }
            }
        }

        /// <summary>
        /// Makes expand/collapse button visible for empty folders 
        /// to save tree look and feel.
        /// </summary>
        protected void SetEmptyFoldersButtonVisible()
        {
            foreach (GridDataItem item in GridViewControl.Items)
            {
                Button btn = (Button)(item.FindControl("MyExpandCollapseButton"));

                // Undoes the hiding done by HideExpandColumnRecursive, and the button is given a
                // no-op click so that it never posts back.
                if (btn.Style["visibility"] != null && btn.Style["visibility"].Equals("hidden"))
                {
                    btn.Style["visibility"] = "visible";
                    btn.OnClientClick = "return false;";
                }

                // Throws if the IsNode data key is missing or is not "True"/"False".
                if ((Boolean.Parse((item.GetDataKeyValue("IsNode")).ToString())))
                {
                    btn.Style.Add(HtmlTextWriterStyle.BackgroundImage, TridIcon);
                }
            }
        }

        /// <summary>
        /// Adds handlers during item creation.
        /// </summary>
        protected void RadGrid1_ItemCreated(object sender, GridItemEventArgs e)
        {
            // Runs on every created item, including header and nested rows, and sets the client
            // mouse-up handler.
            e.Item.Attributes.Add("onmouseup", "onPALMouseUp(this, event); return false;");

            CreateExpandCollapseButton(e.Item, "Name");

            // Hide header items
            if (e.Item is GridHeaderItem && e.Item.OwnerTableView != GridViewControl.MasterTableView)
            {
                e.Item.Style["display"] = "none";
            }

            if (e.Item is GridDataItem)
            {
                foreach (GridColumn column in e.Item.OwnerTableView.Columns)
                {
                    GridColumn originalColumn = GridViewControl.MasterTableView.Columns.FindByUniqueName(column.UniqueName);
                    if (originalColumn != null)
                    {
                        // Display=false still renders the cell but keeps it hidden, while Visible
                        // copies the master column's setting.
                        if (HiddenColumnsInTreeViewMode.Contains(column.UniqueName))
                        {
                            e.Item.OwnerTableView.Columns.FindByUniqueName(column.UniqueName).Display = false;
                        }
                        e.Item.OwnerTableView.Columns.FindByUniqueName(column.UniqueName).Visible = originalColumn.Visible;
                    }
                }
            }
            if (e.Item is GridNestedViewItem)
            {
                // The first cell of a nested-view row is the expand column, which is hidden on
                // every level.
                e.Item.Cells[0].Visible = false;
            }
        }

        /// <summary>
        /// Adds RadButtons into grid item cells marking their place.
        /// </summary>
        protected void RadGrid1_ItemDataBound(object sender, GridItemEventArgs e)
        {
            // Add expand button for nested items
            CreateExpandCollapseButton(e.Item, "Name");
            if (e.Item is GridEditableItem && e.Item.IsInEditMode)
            {
                ((GridEditableItem)e.Item).FindControl("txtNewName").Focus();
            }
        }

        /// <summary>
        /// Creates expand/collapse button.
        /// </summary>
        /// <param name="item">Grid item that new button will belong to.</param>
        /// <param name="columnUniqueName">Column in the grid that should host a new button.</param>
        protected void CreateExpandCollapseButton(GridItem item, string columnUniqueName)
        {
            // Add expand/collapse button to the first cell in the gird row.
            if (item is GridDataItem && item.FindControl("MyExpandCollapseButton") == null)
            {
                Button button = new Button();
                ConfigureButton(button, item);
                // Get first cell in the row.
                TableCell cell = ((GridEditableItem)(item as GridDataItem))[columnUniqueName];
                // Added at index 0 twice, so the final order is button, non-breaking space, then
                // the existing cell content.
                cell.Controls.AddAt(0, new LiteralControl("&nbsp;"));
                cell.Controls.AddAt(0, button);
            }
        }

        /// <summary>
        /// Sets expand/collapse button properties.
        /// </summary>
        protected void ConfigureButton(Button button, GridItem item)
        {
            button.CommandName = "ExpandCollapse";
            button.CssClass = item.Expanded ? "rgCollapse" : "rgExpand";
            button.ID = "MyExpandCollapseButton";
            button.Width = Unit.Pixel(14);
            button.Height = Unit.Pixel(14);
            button.BorderStyle = BorderStyle.None;
            // Show previously saved state, if found
            if (item.OwnerTableView.HierarchyLoadMode == GridChildLoadMode.Client)
            {
                string itemID = ((item as GridDataItem).GetDataKeyValue("Id")).ToString();
                string ontoggleScript = string.Format("$find(\"{0}\")._toggleExpand(this, event); updateListById('{1}', '{2}'); return false;",
                    item.Parent.Parent.ClientID, itemID, HidExpandedIDsList.ClientID);
                button.OnClientClick = ontoggleScript;
                button.Attributes.Add("onfocus", "javascript:onPALExpandButtonFocus(this, event); return false;");
            }

            // Calculate indentation value for child items.
            int childCount = item.ItemIndexHierarchical.Split(':').Length - 1;
            button.Style["margin-left"] = (childCount * 15) + "px";
        }

        /// <summary>
        /// Handles context menu item selection.
        /// </summary>
        protected void RadMenu1_ItemClick(object sender, RadMenuEventArgs e)
        {
            _logger.Entry("RadGrid_OnMenuItemClick");

            switch (e.Item.Value)
            {
                case NEW_FOLDER:
                    {
                        int newFolderID = AddNewFolder();
                        // The new folder is rebound, its parents are expanded, it is selected and
                        // it is placed straight into edit mode.
                        UpdateGridAfterNewFolder(newFolderID.ToString());
                        break;
                    }
                case EDIT_ITEM:
                    {
                        EditTreeItem(SelectedTreeItem);
                        break;
                    }
                case REMOVE_ITEM:
                    {
                        DeleteTreeItem();
                        break;
                    }
            }

            _logger.Exit("RadGrid_OnMenuItemClick");
        }

        /// <summary>
        /// Edits selected row (Id=itemID) in grid
        /// </summary>
        protected void EditTreeItem(string itemID)
        {
            foreach (GridDataItem gridItem in GridViewControl.Items)
            {
                // Throws if a row has no Id data key; only the first row that matches enters edit
                // mode.
                if ((gridItem.GetDataKeyValue("Id").ToString()).Equals(itemID))
                {
                    gridItem.Edit = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Edits selected item on row update event.
        /// </summary>
        protected void RadGrid1_UpdateCommand(object source, GridCommandEventArgs e)
        {
            // Throws InvalidCastException if the item is not a GridEditableItem.
            Control item = (GridEditableItem)(e.Item);
            _editFormWarningMsg = "";
            _editFormWarningVisible = false;

            TextBox txtName = (TextBox)item.FindControl("txtNewName");
            TextBox txtDescription = (TextBox)item.FindControl("txtNewDescription");
            string newName = txtName.Text;
            string newDescription = txtDescription.Text;

            // Setting e.Canceled keeps the edit form open, so the warning is shown next to the
            // name that was entered.
            if (string.IsNullOrEmpty(newName))
            {
                e.Canceled = true;
                _editFormWarningMsg = Resources.NameIsEmpty;
                _editFormWarningVisible = true;
                return;
            }

            // check if a new name is not empty and is not duplicate
            if (IsItemNameExist(newName))
            {
                e.Canceled = true;
                _editFormWarningMsg = Resources.NameAlreadyExists;
                _editFormWarningVisible = true;
                return;
            }

            // edit selected item
            EditSelectedItem(newName, newDescription);

            UpdateGrid();
        }

        /// <summary>
        /// Method to check if a warning for the Edit/New form needs to be shown.
        /// </summary>
        protected bool IsEditFormWarningVisible()
        {
            return _editFormWarningVisible;
        }

        /// <summary>
        /// Method to return a tooltip string for the warning
        /// </summary>
        protected string EditFormWarningTooltip()
        {
            return _editFormWarningMsg;
        }

        /// <summary>
        /// Tooltip to be displayed if edit form field name is empty.
        /// </summary>
        protected string EditFormWarningMessage()
        {
            // Empty when there is no message, so the edit form then renders no warning table.
            if (!string.IsNullOrEmpty(_editFormWarningMsg))
            {
                return String.Format(MSG_WARN_FORMAT, _editFormWarningMsg);
            }
            return "";
        }

        /// <summary>
        /// Handles cancel update event.
        /// </summary>
        protected void RadGrid1_ItemCommand(object source, GridCommandEventArgs e)
        {
            if (e.CommandName == "Cancel")
            {
                e.Item.Edit = false;
            }
        }

        /// <summary>
        /// Handles Drag and Drop.
        /// </summary>
        protected void RadGrid1_RowDrop(object sender, GridDragDropEventArgs e)
        {
            // Only the first dragged row is moved, even when several rows are dragged together.
            GridDataItem draggedItem = e.DraggedItems[0];
            GridDataItem destinationItem = e.DestDataItem;
            // Id is in cell index 3
            DropTreeItem(draggedItem.Cells[ID_CELL_INDEX].Text, destinationItem.Cells[ID_CELL_INDEX].Text);
        }

        internal class TreeDataItem
        {
            public string Name { get; set; }
            public int ID { get; set; }
            public int ParentID { get; set; }
            public bool IsNode { get; set; }


            public TreeDataItem(int id, int parentId, string name, bool isNode)
            {
                ID = id;
                // Negative parent IDs, such as the -1 used for top level, are stored as 0.
                if (parentId < 0)
                {
                    parentId = 0;
                }
                ParentID = parentId;
                Name = name;
                IsNode = isNode;
            }
        }
        #endregion

        #region Properties

        public bool ShowAsTreeView { get; set; }

        [DefaultValue(true)]
        public bool TridLinksEnabled { get; set; }

        [DefaultValue(false)]
        public bool IsSelectedIndexChangeFromService { get; set; }

        [DefaultValue(true)]
        public bool TridClientEventsEnabled { get; set; }

        [DefaultValue(false)]
        public bool DisableFolderSelection { get; set; }


        #region Grid Mode functions

        protected readonly static ILTLogger _logger = LTLogger.GetLogger(typeof(TreeGridViewControl));

        protected void GridViewControl_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            _logger.Entry("NeedDataSource");
            GridViewControl.DataSource = GetListDataSource();
            _logger.Exit("NeedDataSource");
        }

        protected void GridViewRebind()
        {
            GridViewRebind(true);
        }


        protected void GridViewRebind(bool isBindNeeded)
        {
            if (isBindNeeded)
            {
                GridViewControl.DataSource = GetListDataSource();
                GridViewControl.Rebind();
            }
        }


        protected void SetClientEvents()
        {
            // Context-menu, drag and hover client events are wired only when the user may edit.
            if (TridClientEventsEnabled && Presenter.GetPALDataSetPresenter().Permissions.IsAllowEdit)
            {
                GridViewControl.ClientSettings.ClientEvents.OnPopUpShowing = "onPALPopUpShowing";
                GridViewControl.ClientSettings.ClientEvents.OnRowContextMenu = "onPALRowContextMenu";
                GridViewControl.ClientSettings.ClientEvents.OnRowDragStarted = "onPALRowDragStarted";
                GridViewControl.ClientSettings.ClientEvents.OnRowDropping = "onPALRowDropping";
                GridViewControl.ClientSettings.ClientEvents.OnRowMouseOver = "onPALRowMouseOver";
                GridViewControl.ClientSettings.ClientEvents.OnRowMouseOut = "onPALRowMouseOut";
                GridViewControl.ClientSettings.ClientEvents.OnColumnResizing = "onPALColumnResizing";
            }
        }


        protected void SetGridStyle()
        {
            // Paging is turned off, so all rows are rendered and scrolling takes the place of
            // pages.
            GridViewControl.AllowPaging = false;
            GridViewControl.NeedDataSource += GridViewControl_NeedDataSource;

            GridViewControl.Culture = System.Threading.Thread.CurrentThread.CurrentUICulture;

            GridViewControl.GridLines = GridLines.None;
            GridViewControl.Width = Unit.Percentage(100);
            GridViewControl.HeaderStyle.HorizontalAlign = HorizontalAlign.Left;
            GridViewControl.Skin = "HPX";
            GridViewControl.EnableEmbeddedSkins = false;
            GridViewControl.EnableEmbeddedBaseStylesheet = false;
            GridViewControl.MasterTableView.TableLayout = GridTableLayout.Fixed;
        }

        /// <summary>
        /// Select a row in the grid that represents the selected item in the Presenter
        /// </summary>
        /// <param name="presenterSelectedValue">The id of the selected item</param>
        protected void SetSelectedRow(string presenterSelectedValue)
        {
            foreach (GridDataItem item in GridViewControl.Items)
            {
                string itemValue = item["Id"].Text;
                // A row matching the presenter value is both selected in the grid and pushed back
                // to the presenter.
                if (!string.IsNullOrEmpty(itemValue) && itemValue.Equals(presenterSelectedValue))
                {
                    item.Selected = true;
                    SetSelectedItemInPresenter(int.Parse(itemValue));
                }
            }
        }

        /// <summary>
        /// Expand list of folders from a list
        /// </summary>
        protected void ExpandFoldersByList()
        {
            // A trailing "@" yields an empty last entry; this matches no row because every row Id
            // is compared as text.
            string[] expandedIDs = HidExpandedIDsList.Value.Split('@');
            foreach (GridDataItem item in GridViewControl.Items)
            {
                string itemId = item["Id"].Text;
                Button folderExpandButton = (item["Name"].FindControl("MyExpandCollapseButton") as Button);
                if (expandedIDs.Contains(itemId))
                {
                    item.Expanded = true;
                    // Assumes every row has the expand button in its Name cell; without one this
                    // throws NullReferenceException.
                    folderExpandButton.CssClass = "rgCollapse";
                }
                else
                {
                    item.Expanded = false;
                    folderExpandButton.CssClass = "rgExpand";
                }

            }
        }
        #endregion

        /// <summary>
        /// Update grid properly after adding a new folder
        /// </summary>
        public void UpdateGridAfterNewFolder(string newID)
        {
            if (ShowAsTreeView)
            {
                // Throws if no tree node has the new ID as its value.
                TreeViewControl.FindNodeByValue(newID).Expanded = true;
                return;
            }

            GridViewControl.DataSource = GetListDataSource();
            GridViewControl.Rebind();
            ExpandFoldersPathToTreeItem(newID);
            SetSelectedItemInPresenter(int.Parse(newID));
            EditTreeItem(newID);
        }

        /// <summary>
        /// Update grid properly
        /// </summary>
        public void UpdateGrid()
        {
            if (ShowAsTreeView)
            {
                TreeViewControl.DataBind();
                return;
            }

            GridViewControl.DataSource = GetListDataSource();
            GridViewControl.Rebind();
        }

        /// <summary>
        /// Expand all parent folders of a tree item
        /// </summary>
        public void ExpandFoldersPathToTreeItem(string itemID)
        {
            if (string.IsNullOrEmpty(itemID)) return;
            // The map goes from Id to (Id, ParentID) and is built from the rows that are currently
            // rendered.
            var parentIDs = new Dictionary<int, Tuple<int, int>>();
            Tuple<int, int> item = null;
            foreach (GridDataItem gridItem in GridViewControl.Items)
            {
                int itemValue = int.Parse((gridItem.GetDataKeyValue("Id")).ToString());
                int resultParseParentId;

                // A ParentID that cannot be parsed, such as null, becomes -1 and ends the parent
                // walk below.
                if (!int.TryParse((gridItem.GetDataKeyValue("ParentID")).ToString(), out resultParseParentId))
                    resultParseParentId = -1;

                Tuple<int, int> tempItem = Tuple.Create<int, int>(itemValue, resultParseParentId);
                if (!parentIDs.ContainsKey(itemValue))
                {
                    parentIDs.Add(itemValue, tempItem);
                }
                // The ID is compared as text, so "07" never matches item 7.
                if (itemValue.ToString().Equals(itemID))
                {
                    item = tempItem;
                    gridItem.Selected = true;
                    SetSelectedItemInPresenter(itemValue);
                }
            }

            string toExpand = "";
            if (item != null)
            {
                int parentID = item.Item2;
                // The walk stops at -1; a parent missing from the rendered rows throws
                // KeyNotFoundException, and a cycle never ends. Example: 9 with parent 4, whose
                // parent is -1, gives "4@".
                while (parentID != -1)
                {
                    Tuple<int, int> tempItem = parentIDs[parentID];
                    toExpand += tempItem.Item1 + "@";
                    parentID = tempItem.Item2;
                }
            }
            // Replaces the list instead of adding to it, so only the path to this item stays
            // expanded.
            HidExpandedIDsList.Value = toExpand;
        }

        /// <summary>
        /// Adds a new folder to the expanded list
        /// </summary>
        /// <param name="itemID"></param>
        public void AddFolderToExpandedList(string itemID)
        {
            this.HidExpandedIDsList.Value += itemID + "@";
        }

        #region Protected members


        protected IPresenter _presenter;
        public IPresenter Presenter
        {
            get
            {
                if (_presenter == null)
                {
                    // Read from the session on first use (created there when the session holds
                    // none yet, as in the dialogs that host the trees) and then kept in the field.
                    _presenter = IXVEVO.PC.Web.UI.UserSite.TypedSession.iPCPresenter;
                }
                return _presenter;
            }
        }

        /// <summary>
        /// A new empty list is returned on every call; subclasses override it to name the columns
        /// hidden in tree mode.
        /// </summary>
        protected virtual IList<string> HiddenColumnsInTreeViewMode { get { return new List<string>(); }  }
        #endregion

        

        #endregion
    }
}
