/*
 * Lists PAL data sets either as a Telerik tree or as a grid, depending on ShowAsTreeView.
 * GetListDataSource fetches the sets from the data set presenter and puts them in tree order. On a
 * SelectData page it first filters by application when the linked production filter is on, then
 * drops sets already used by the report. TreeData caches that list by Id for tree binding and icon
 * lookups. OnPreRender shows one control, marks and expands the selected node, and registers the
 * client scripts. Delete, rename and drop go through IPALDataSetPresenter and register scripts
 * that remove or rename open client tabs.
 */
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.UI.UserSite.PAL;
using Telerik.Web.UI;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Impl;
using IXVEVO.PC.Web.UI.UserSite.Images;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class PALDataSetsTree : TreeGridViewControl
    {
        /// <summary>
        /// Null until TreeData is first read and then kept for the life of the control.
        /// Dictionary.Add throws if two data sets share an Id.
        /// </summary>
        private Dictionary<int, TreeDataItem> _treeData;
        /// <summary>
        /// Passed with the tab name to the client calls that remove or rename open tabs.
        /// </summary>
        private const string DATASET_ICON_KEY = "pal_data_set";

        /// <summary>
        /// Built once from GetListDataSource, which must return an IList&lt;IPALDataSet&gt; for the
        /// cast to work. The fixed root name is swapped for translated text, so the tree shows the
        /// localized label while the lookup by Id stays unchanged.
        /// </summary>
        private  Dictionary<int, TreeDataItem> TreeData
        {
            get
            {
                if (_treeData == null)
                {
                    _treeData = new Dictionary<int, TreeDataItem>();
                    foreach (var resourceObj in (IList<IPALDataSet>)GetListDataSource())
                    {
                        string dataSetName = resourceObj.Name;

                        if (dataSetName.Equals("PAL Production Data Sets"))
                        {
                            dataSetName = Translate("Dataset_treeRootRowName"); 
                        }

                        _treeData.Add(resourceObj.Id, new TreeDataItem(resourceObj.Id, resourceObj.ParentID,
                                                    dataSetName,
                                                    resourceObj.IsNode));
                    }
                }
                return _treeData;
            }
        }

        /// <summary>
        /// Binds tree nodes to TreeDataItem's Name, ID and ParentID. Node values are the ID text,
        /// which BindTreeView and MarkSelectedNode later convert back to int for TreeData lookups.
        /// </summary>
        protected override void InitTreeView()
        {
            TreeViewControl.DataTextField = "Name";
            TreeViewControl.DataFieldID = "ID";
            TreeViewControl.DataValueField = "ID";
            TreeViewControl.DataFieldParentID = "ParentID";
            TreeViewControl.ShowLineImages = false;
            TreeViewControl.Height = GetHeight();
            TreeViewControl.OnClientContextMenuShowing = "onPALDataSetContextShowing";
            TreeViewControl.OnClientNodeCollapsing = "Tree_ClientNodeCollapsing";
            TreeViewControl.OnClientNodeExpanding = "Tree_OnClientNodeExpanding";
            TreeViewControl.OnClientNodeClicking = "PALDataSetsTree_RowSelecting";
            TreeViewControl.OnClientContextMenuShowing = "Tree_OnClientContextMenuShowing";
        }

        private Unit GetHeight()
        {
            int tempHeight = Presenter.GetDashboardPresenter().ClientHeight;
            // Reserves 220 pixels for surrounding layout only when there is room: 700 gives 480,
            // but 200 stays 200 rather than becoming negative.
            return tempHeight > 220 ? tempHeight - 220 : tempHeight;
        }

        protected override void BindTreeView()
        {
            TreeViewControl.DataSource = TreeData.Values;
            TreeViewControl.DataBind();

            // After binding only the root is expanded. MarkSelectedNode opens the path to the
            // selection later, in OnPreRender.
            TreeViewControl.FindNodeByValue(Presenter.ROOT_FOLDER_ID.ToString()).Expanded = true;

            // set icon
            foreach (var node in TreeViewControl.GetAllNodes())
            {
                // Converts the node value back to the Id so the cached item says whether it is a
                // data set (IsNode) or a folder.
                bool isNode = TreeData[Convert.ToInt32(node.Value)].IsNode;
                node.ImageUrl = isNode ? TridIcon : ConstImages.FolderClose;
                // Written out as "True" or "False" so client handlers can tell data sets from
                // folders.
                node.Attributes.Add("IsNode", isNode.ToString());
            }
        }

        private bool isSelected;

        public void SetTabIsSelected(int index)
        {
            // Row drag and drop is turned off in the grid whenever a tab index is set.
            treeGrid.ClientSettings.AllowRowsDragDrop = false;
            // Only tab index 0 counts as selected. SetPALDataFromPresenter uses this flag to
            // decide whether to open the data set.
            isSelected = index == 0;
        }

        private void SetPALDataFromPresenter()
        {
            var palDataId = Presenter.GetPALDataSetPresenter().SelectedDataSetId;

            if (palDataId > 0 && isSelected)
            {
                // Falls back to false when the presenter has no selected data set object, even if
                // the Id is positive.
                bool isNode = Presenter.GetPALDataSetPresenter().SelectedDataSet != null && Presenter.GetPALDataSetPresenter().SelectedDataSet.IsNode;
                // For Id 15 that is a data set this builds "ShowDataSetInIframe(15 , true);".
                // ToLower turns "True" into a JavaScript boolean.
                var str = String.Format("ShowDataSetInIframe({0} , {1});", palDataId, isNode.ToString().ToLower());

                // A fresh GUID key stops ScriptManager from treating this block as a duplicate of
                // one registered earlier.
                ScriptManager.RegisterClientScriptBlock(Page, GetType(), Guid.NewGuid().ToString(), str, true);
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Tree mode hides the grid. Grid mode hides the tree and routes row selection to the
            // grid's own client handler.
            if (ShowAsTreeView)
            {
                MarkSelectedNode();
                GridViewControl.Visible = false;
            }
            else
            {
                TridClientEventsEnabled = false;
                GridViewControl.ClientSettings.ClientEvents.OnRowSelecting = "PALDataSetsGrid_RowSelecting";
                TreeViewControl.Visible = false;
            }
            SetPALDataFromPresenter();
            // Exposes both control client IDs as global JavaScript variables, whichever control is
            // visible.
            ScriptManager.RegisterClientScriptBlock(Page, typeof(object), Guid.NewGuid().ToString(),
                                                    "var palDataSetsGridClientId = '" + GridViewControl.ClientID + "';", true);
            ScriptManager.RegisterClientScriptBlock(Page, typeof(object), Guid.NewGuid().ToString(),
                                                    "var palDataSetsTreeClientId = '" + TreeViewControl.ClientID + "';", true);
        }

        private void MarkSelectedNode()
        {
            // -1 means nothing is selected, so no node is marked.
            if (((IPALDataSetPresenter)Presenter).SelectedDataSetId != -1)
            {
                var selectedNode = TreeViewControl.FindNodeByValue(((IPALDataSetPresenter)Presenter).SelectedDataSetId.ToString());
                selectedNode.Selected = true;
                bool isNode = TreeData[Convert.ToInt32(selectedNode.Value)].IsNode;
                // Uses the highlighted icon variant that matches the node kind.
                selectedNode.ImageUrl = isNode ? SelectedTridIcon : ConstImages.SelectedFolderClose;
                int firstParentID;
                int remainingLevels;
                var rootID = Presenter.ROOT_FOLDER_ID;
                // Walks ParentID links up from the selected Id, expanding each node until the root
                // is reached, for at most 10 levels. With selection 42, parent 7 and root 1, nodes
                // 42 and 7 are expanded and the loop stops at 1. The cap also ends the walk on
                // deeper or cyclic chains.
                for (firstParentID = ((IPALDataSetPresenter)Presenter).SelectedDataSetId, remainingLevels = 10; firstParentID != rootID && remainingLevels > 0; firstParentID = TreeData[firstParentID].ParentID, remainingLevels--)
                {
                    TreeViewControl.FindNodeByValue(firstParentID.ToString()).Expanded = true;
                }
            }
        }

        /// <summary>
        /// Builds the HTML for a grid row's name. Folders get the folder icon and plain text. Data
        /// sets get their icon, plus a clickable link only when TridLinksEnabled is set.
        /// </summary>
        protected string SetRowName(object appObj)
        {
            var palData = appObj as IPALDataSet;
            if (palData != null)
            {
                string palDataSetNameToDisplay = palData.Name;
                if (palDataSetNameToDisplay == "PAL Production Data Sets")
                {
                    palDataSetNameToDisplay = Translate("Dataset_treeRootRowName");
                }
                string htmlName = HttpUtility.HtmlEncode(palDataSetNameToDisplay);
                if (!palData.IsNode)
                {
                    return string.Format("<img src=\"{0}\"> </img>&nbsp;&nbsp;&nbsp;{1}", ConstImages.FolderClose, htmlName);
                }
                if (palData.IsNode && !TridLinksEnabled)
                {
                    return string.Format("<img src=\"{0}\"> </img>&nbsp;&nbsp;&nbsp;{1}", TridIcon, htmlName);
                }
                // The name is JavaScript-encoded inside the call, and the whole onclick is
                // attribute-encoded below. This keeps quotes in names from breaking the script or
                // the attribute.
                var onClickEvent = string.Format("viewPALDataSetTab({0}, '{1}');", palData.Id, HttpUtility.JavaScriptStringEncode(palDataSetNameToDisplay));
                return string.Format("<img src=\"{0}\">&nbsp;&nbsp;&nbsp;<a href=\"#\" onclick=\"{1}\">{2}</a>",
                                     TridIcon, HttpUtility.HtmlAttributeEncode(onClickEvent), htmlName);
            }
            return "";
        }

        /// <summary>
        /// Only data sets with a creation date show it, as a short date in the current culture.
        /// Folders, missing dates and non-data-set objects get a non-breaking space so the cell is
        /// not empty.
        /// </summary>
        protected string SetCreationDate(object appObj)
        {
            var palData = appObj as IPALDataSet;
            if (palData != null && palData.IsNode)
            {
                if (palData.CreationDate == null)
                {
                    return "&nbsp;";
                }
                else
                {
                    return palData.CreationDate.Value.ToShortDateString();
                }
            }
            return "&nbsp;";
        }

        protected override int AddNewFolder()
        {
            // Creates the folder for the current user and returns the Id the presenter gives back.
            return ((IPALDataSetPresenter)Presenter).AddNewDataSetFolder(ParentPage.CurrentUserName, string.Empty);
        }

        public override void DeleteTreeItem()
        {
            // Read before the delete runs so the client script removes the tab named after the
            // deleted item.
            string selectedItemName = ((IPALDataSetPresenter)Presenter).SelectedDataSet.Name;
            ((IPALDataSetPresenter)Presenter).DeleteSelectedPALDataSet();
            string clientScript =
                string.Format("GetMainWindow().removeTabByName('{0}', '{1}')",
                              HttpUtility.JavaScriptStringEncode(selectedItemName), DATASET_ICON_KEY);

            ScriptManager.RegisterStartupScript(Page, GetType(), Guid.NewGuid().ToString(), clientScript, true);


            // Tree mode rebinds from the TreeData cache. Grid mode fetches the list again through
            // GetListDataSource.
            if (ShowAsTreeView)
            {
                TreeViewControl.DataSource = TreeData.Values;
                TreeViewControl.DataBind();
            }
            else
            {
                GridViewControl.DataSource = GetListDataSource();
                GridViewControl.Rebind();
            }
        }

        protected override void EditSelectedItem(string newName, string newDescription)
        {
            // The old name is read before EditSelectedPALDataSet runs, so the client rename call
            // gets both the old and the new name.
            string selectedItemName = ((IPALDataSetPresenter)Presenter).SelectedDataSet.Name;
            string clientScript =
               string.Format("GetMainWindow().RenameOpenTabName('{0}', '{1}', '{2}')",
                             HttpUtility.JavaScriptStringEncode(selectedItemName), DATASET_ICON_KEY,
                             HttpUtility.JavaScriptStringEncode(newName));
            ScriptManager.RegisterStartupScript(Page, GetType(), Guid.NewGuid().ToString(), clientScript, true);
            ((IPALDataSetPresenter)Presenter).EditSelectedPALDataSet(newName, newDescription);
        }

        protected override bool IsItemNameExist(string name)
        {
            // Renaming to the current name, ignoring case, is not a clash. "Sales" to "SALES"
            // returns false without asking the presenter. Other names are checked against the
            // selection's parent and kind.
            return !name.ToLower().Equals(((IPALDataSetPresenter)Presenter).SelectedDataSet.Name.ToLower()) &&
                   ((IPALDataSetPresenter)Presenter).IsDataSetNameExist(name, ((IPALDataSetPresenter)Presenter).SelectedDataSet.ParentID,
                                                         ((IPALDataSetPresenter)Presenter).SelectedDataSet.IsNode);
        }

        /// <summary>
        /// int.Parse throws if either client-supplied Id is not numeric.
        /// </summary>
        protected override void DropTreeItem(string draggedID, string droppedID)
        {
            ((IPALDataSetPresenter)Presenter).DragAndDropPALDataSet(int.Parse(draggedID), int.Parse(droppedID));

        }

        public override RadGrid GridViewControl
        {
            get { return treeGrid; }
        }

        protected override HiddenField HidExpandedIDsList
        {
            get { return hidExpandedIDsList; }
        }

        private IList<IPALDataSet> RemoveReportDataSets(IList<IPALDataSet> dataSets)
        {
            // Only called from GetListDataSource when Page is a SelectData, so the cast result is
            // not null there.
            var selectData = Page as SelectData;
            // Collects the ContextIds of report items whose context type is DataSet. If these are
            // 3 and 8, data sets 3 and 8 drop out of the list.
            var reportDataSetsIds = selectData.Presenter.GetDataSetsPresenter().ReportData.Where(reportItemAdapter => reportItemAdapter.ContextType == IXVEVO.PC.PAL.Model.DataType.DataSet)
                                              .Select(reportItemAdapter => reportItemAdapter.ReportItem.ContextId).ToList();
            return dataSets.Where(palDataSet => !reportDataSetsIds.Contains(palDataSet.Id)).ToList();
        }

        protected override object GetListDataSource()
        {
            IList<IPALDataSet> palDataSets;
            if (Page is SelectData)
            {
                var selectData = Page as SelectData;
                // With the linked production filter, only sets for the selected application are
                // loaded. Otherwise every set is loaded. In both cases sets already in the report
                // are removed.
                if (selectData.IsLinkedProductionFilter)
                {
                    _logger.Debug("SelectedApplicationId: " + selectData.Presenter.SelectedApplicationId);
                    palDataSets = Presenter.GetPALDataSetPresenter().GetByApplicationId(selectData.Presenter.SelectedApplicationId, false);
                }
                else
                {
                    palDataSets = Presenter.GetPALDataSetPresenter().Get();
                }
                palDataSets = RemoveReportDataSets(palDataSets);
            }
            else
            {
                palDataSets = Presenter.GetPALDataSetPresenter().Get();
            }
            // The ordered result feeds both the grid and TreeData, which casts it back to
            // IList<IPALDataSet>.
            return Presenter.GetPALDataSetPresenter().GetTreeOrder(palDataSets);
        }

        protected override void GridViewControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetSelectedItemInPresenter(DataSetID);
        }

        protected override void SetSelectedItemInPresenter(int dataSetID)
        {
            ((IPALDataSetPresenter)Presenter).SelectedDataSetId = dataSetID;
        }

        protected override string TridIcon
        {
            get { return ConstImages.PALDataSet; }
        }

        protected override string SelectedTridIcon
        {
            get { return ConstImages.SelectedPALDataSet; }
        }

        private int DataSetID
        {
            get
            {
                if (GridViewControl.SelectedItems.Count > 0)
                {
                    // Reads the Id from cell index 3 of the first selected row, so it depends on
                    // the grid's column order. Returns -1 when no row is selected.
                    return Convert.ToInt32(GridViewControl.SelectedItems[0].Cells[3].Text);
                }
                return -1;
            }
        }

        protected override string SelectedTreeItem
        {
            get
            {
                // Yields "-1" when nothing is selected.
                return ((IPALDataSetPresenter)Presenter).SelectedDataSetId.ToString();
            }
        }

        protected override void HideColumnsInTreeViewMode()
        {
            if (ShowAsTreeView)
            {
                foreach (string columnName in HiddenColumnsInTreeViewMode)
                {
                    // Hides the listed columns by unique name in tree mode. Scrolling fills the
                    // control, and its height comes from GetHeight, the same as the tree.
                    treeGrid.MasterTableView.GetColumn(columnName).Display = false;
                }
                GridViewControl.ClientSettings.Scrolling.ScrollHeight = Unit.Percentage(100);
                GridViewControl.Height = GetHeight();
            }
        }

        protected override IList<string> HiddenColumnsInTreeViewMode
        {
            // A new list is returned on each read. Grid mode hides no columns.
            get { return ShowAsTreeView ? new List<string>() { "Id", "Description", "ParentID", "IsNode", "Date", "ALMApplication" } : new List<string>(); }
        }

        public override RadTreeView TreeViewControl
        {
            get { return treeView; }
        }

        protected void treeGrid_OnDataBound(object sender, EventArgs e)
        {
            if (treeGrid != null && treeGrid.Items != null)
            {
                foreach (GridDataItem dataItem in treeGrid.Items)
                {
                    var descriptionCell = dataItem["Description"];

                    // Descriptions longer than 40 characters are cut to the first 40 plus "...",
                    // and the full text goes into the tooltip. A 55-character description shows 40
                    // characters and the ellipsis.
                    if (descriptionCell != null && !string.IsNullOrEmpty(descriptionCell.Text) && descriptionCell.Text.Length > 40)
                    {
                        descriptionCell.ToolTip = descriptionCell.Text;
                        descriptionCell.Text = descriptionCell.Text.Substring(0, 40) + "...";
                    }
                }
            }
        }

    }
}
