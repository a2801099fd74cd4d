/*
 * Shows the PAL report hierarchy either as a tree or as a flat grid, driven by the ShowAsTreeView
 * flag and the shared presenter. The lazily built TreeData dictionary feeds the tree. It is also
 * the lookup that later steps use for icons, selection and names, so RefreshPALReportsTree must
 * clear it before rebinding. Grid rows get their HTML from the SetRow helpers. Delete, rename, add
 * and drag-drop go through the presenter. Delete and rename also queue client scripts that close
 * or rename the matching open tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.Model.Api;
using Telerik.Web.UI;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using System.Collections;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public class PALReportsTree : TreeGridViewControl
    {
        private const string PAL_REPORT_ICON_KEY = "pal_report";
        /// <summary>
        /// Keyed by report Id. It stays null until TreeData first reads it, and
        /// RefreshPALReportsTree resets it to null.
        /// </summary>
        Dictionary<int, TreeDataItem> _treeData;

        protected RadTreeView treeView;
        protected RadGrid treeGrid;
        protected RadContextMenu menuFolder;
        protected RadContextMenu menuItem;
        protected HiddenField hidExpandedIDsList;

        #region Events

        protected override void OnPreRender(EventArgs e)
        {
            // Only the control for the active mode stays visible. The grid gets a client
            // row-selecting handler only in grid mode, because the tree wires its own click
            // handler in InitTreeView.
            base.OnPreRender(e);
            if (ShowAsTreeView)
            {
                MarkSelectedNode();
                GridViewControl.Visible = false;
            }
            else
            {
                GridViewControl.ClientSettings.ClientEvents.OnRowSelecting = "PALReportsGrid_RowSelecting";
                TreeViewControl.Visible = false;
            }

            // Each block gets a fresh Guid key, so the variable is registered on every render.
            // Both client ids are exposed whichever control is hidden.
            ScriptManager.RegisterClientScriptBlock(Page, typeof(object), Guid.NewGuid().ToString(),
            "var palReportssGridClientId = '" + GridViewControl.ClientID + "';", true);

            ScriptManager.RegisterClientScriptBlock(Page, typeof(object), Guid.NewGuid().ToString(),
            "var palReportsTreeClientId = '" + TreeViewControl.ClientID + "';", true);
        }
        #endregion
        private void MarkSelectedNode()
        {
            // A SelectedReportId of -1 means nothing is selected, so no node is marked.
            if (Presenter.SelectedReportId != -1)
            {
                RadTreeNode selectedNode = TreeViewControl.FindNodeByValue(Presenter.SelectedReportId.ToString());
                selectedNode.Selected = true;

                bool isNode = TreeData[Convert.ToInt32(selectedNode.Value)].IsNode;
                selectedNode.ImageUrl = isNode ? SelectedTridIcon : ConstImages.SelectedFolderClose;

                int parentID = Presenter.SelectedReportId;

                // Walks up from the selected node through ParentID links. It expands every node on
                // the way and stops when parentID equals 1000 or after 10 steps, whichever comes
                // first.
                int maxIterationsLeft = 10;
                while (parentID != 1000 && maxIterationsLeft > 0)
                {
                    RadTreeNode currNode = TreeViewControl.FindNodeByValue(parentID.ToString());
                    TreeDataItem item = TreeData[parentID];

                    currNode.Expanded = true;
                    parentID = item.ParentID;
                    maxIterationsLeft--;

                    // Expanded was just set to true, so every item on the path whose IsNode is
                    // false gets the open-folder icon.
                    if (!item.IsNode)
                    {
                        currNode.ImageUrl = currNode.Expanded ? ConstImages.FolderOpen : ConstImages.FolderClose;
                    }
                }
            }
        }

        private Dictionary<int, TreeDataItem> TreeData
        {
            get
            {
                if(_treeData == null)
                {
                    _treeData = new Dictionary<int, TreeDataItem>();
                    // Items are added in ReorderTreeItems order. A duplicate Id would make
                    // Dictionary.Add throw.
                    foreach (IPALReport report in ReorderTreeItems(Presenter.GetPALReportPresenter().Get()))
                    {
                        _treeData.Add(report.Id, new TreeDataItem(report.Id, report.ParentID, report.Name, report.IsNode));
                    }
                }
                return _treeData;
            }
        }
        public void RefreshPALReportsTree()
        {
            // Clearing the cache makes InitTreeView's TreeData reads reload from the presenter.
            _treeData = null;
            InitTreeView();
        }
        private Unit GetHeight()
        {
            int clientHeight = Presenter.GetDashboardPresenter().ClientHeight;
            // Reserves 220 pixels only when the client is taller than that. For example, 600 gives
            // 380, while 200 stays 200.
            return clientHeight > 220 ? clientHeight - 220 : clientHeight;
        }

        protected override void InitTreeView()
        {
            TreeViewControl.DataTextField = "Name";
            TreeViewControl.DataFieldID = "ID";
            TreeViewControl.DataValueField = "ID";
            TreeViewControl.DataFieldParentID = "ParentID";
            // The Name, ID and ParentID field names must match TreeDataItem properties for the
            // hierarchy to bind.
            TreeViewControl.DataSource = TreeData.Values;

            treeView.ShowLineImages = false;

            TreeViewControl.Height = GetHeight();

            TreeViewControl.DataBind();
            TreeViewControl.OnClientNodeCollapsing = "Tree_ClientNodeCollapsing";
            TreeViewControl.OnClientNodeExpanding = "Tree_OnClientNodeExpanding";
            TreeViewControl.OnClientNodeClicking = "PALReportsTree_RowSelecting";
            TreeViewControl.OnClientContextMenuShowing = "Tree_OnClientContextMenuShowing";

            // The root is expanded after DataBind, because the nodes exist only once binding has
            // run.
            TreeViewControl.FindNodeByValue(global::IXVEVO.PC.Web.Presentation.Impl.Presenter.ROOT_FOLDER_ID.ToString()).Expanded = true;

            foreach (RadTreeNode node in TreeViewControl.GetAllNodes())
            {
                // Each node's Value is its Id, so it maps back to the TreeData entry. IsNode items
                // get the report icon and the others get a folder icon. The IsNode attribute lets
                // client script tell them apart.
                bool isNode = TreeData[Convert.ToInt32(node.Value)].IsNode;
                node.ImageUrl = isNode ? TridIcon : ConstImages.FolderClose;
                node.Attributes.Add("IsNode", isNode.ToString());
            }
        }

        protected string SetRowName(object reportObj)
        {
            IPALReport thisReport = reportObj as IPALReport;
            string reportName = null;
            int reportID = -1;

            if (thisReport != null)
            {
                reportName = thisReport.Name;
                reportID = thisReport.Id;

                // The stored root name is swapped for its translated label before encoding.
                if(reportName == "PAL Reports")
                {
                    reportName = Translate("PAL_treeRootRowName");
                }

                // The name is HTML-encoded before it goes into the markup below.
                reportName = HttpUtility.HtmlEncode(reportName);
                
                if (!thisReport.IsNode) //The row is folder
                    return String.Format("<img src=\"{0}\"> </img>&nbsp;&nbsp;&nbsp;{1}", ConstImages.FolderClose, reportName);
                else
                    if(thisReport.IsNode && !TridLinksEnabled)
                  {
                    return String.Format("<img src=\"{0}\"> </img>&nbsp;&nbsp;&nbsp;{1}", TridIcon , reportName);
                  }
                else
                {
                    // The report id is numeric, so it can go straight into the inline onclick
                    // script.
                    String onClickAct = string.Format("viewPALReportID({0});return false;", reportID);
                    return String.Format("<img src=\"{0}\">&nbsp;&nbsp;&nbsp;<a href=\"#\" onclick=\"{1}\">{2}</a>",
                                         TridIcon, onClickAct, reportName);
                }
            }
            return "";
        }

        protected string SetRowNumberOfPublishedReportItems(object reportObj)
        {
            IPALReport thisReport = reportObj as IPALReport;
            // Only items with IsNode set show counts. For example, 3 production and 2 run items
            // give "5 (Production: 3, Testing: 2)" with translated labels.
            if((thisReport != null) && thisReport.IsNode)
            {
                int numOfPublishedProductionItems = thisReport.NumberOfPublishedProduction;
                int numOfPublishedRunsItems = thisReport.NumberOfPublishedRuns;

                return String.Format("{0} ({1}: {2}, {3}: {4})",
                                     (numOfPublishedProductionItems + numOfPublishedRunsItems),
                                     Translate("Production"), numOfPublishedProductionItems, 
                                     Translate("Testing"), numOfPublishedRunsItems);
            }

            // A non-breaking space keeps the cell from rendering empty.
            return "&nbsp;";
        }

        #region Private Functions

        protected override int AddNewFolder()
        {
            return Presenter.AddNewReportFolder(ParentPage.CurrentUserName, string.Empty);
        }

        public override void DeleteTreeItem()
        {
            // The name is read before deletion because the client script closes the open tab by
            // that name.
            string reportName = Presenter.SelectedReport.Name;
            Presenter.DeleteSelectedPALReport();
            // JavaScriptStringEncode keeps quotes in the name from breaking the single-quoted
            // script arguments.
            string script = string.Format("GetMainWindow().removeTabByName('{0}', '{1}')", HttpUtility.JavaScriptStringEncode(reportName), PAL_REPORT_ICON_KEY);
            ScriptManager.RegisterStartupScript(Page, GetType(), Guid.NewGuid().ToString(), script, true);

            // Tree mode rebuilds from fresh data. Grid mode rebinds to a newly ordered list.
            if (ShowAsTreeView)
            {
                // TreeData is reset and the tree is rebuilt, including icons, attributes and handlers.
                RefreshPALReportsTree();
            }
            else
            {
                GridViewControl.DataSource = GetListDataSource();
                GridViewControl.Rebind();
            }
        }

        protected override void EditSelectedItem(string newName, string newDescription)
        {
            // The old name is captured before the presenter renames the report, so the client can
            // find the tab to rename.
            string oldName = Presenter.SelectedReport.Name;
            string script = string.Format("GetMainWindow().RenameOpenTabName('{0}', '{1}', '{2}')", HttpUtility.JavaScriptStringEncode(oldName),
                PAL_REPORT_ICON_KEY, HttpUtility.JavaScriptStringEncode(newName));
            ScriptManager.RegisterStartupScript(Page, GetType(), Guid.NewGuid().ToString(), script, true);

            Presenter.EditSelectedPALReport(newName, newDescription);
        }

        protected override bool IsItemNameExist(string name)
        {
            // Keeping the current name never counts as a clash. Any other name is checked against
            // siblings under the same parent.
            return !name.Equals(Presenter.SelectedReport.Name) &&
                   Presenter.IsReportNameExist(name, Presenter.SelectedReport.ParentID);
        }

        protected override void DropTreeItem(string draggedID, string droppedID)
        {
            // Both ids come from the client as strings. int.Parse throws if either is not an
            // integer.
            this.Presenter.DragAndDropPALReport(int.Parse(draggedID), int.Parse(droppedID));
        }
        #endregion

        #region Virtual Members Implementation
        public override RadGrid GridViewControl
        {
            get
            {
                return treeGrid;
            }
        }

        protected override HiddenField HidExpandedIDsList
        {
            get { return hidExpandedIDsList; }
        }

        protected override object GetListDataSource()
        {
            return ReorderTreeItems(Presenter.GetPALReportPresenter().Get());
        }

        protected override void GridViewControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetSelectedItemInPresenter(ReportID);
        }

        protected override void SetSelectedItemInPresenter(int reportID)
        {
            Presenter.SelectedReportId = reportID;
        }

        protected override string TridIcon
        {
            get { return ConstImages.PALReport; }
        }

        protected override string SelectedTridIcon
        {
            get { return ConstImages.SelectedPALDataSet; }
        }

        #endregion

        #region "ReportID"

        private int ReportID
        {
            get
            {
                if (GridViewControl.SelectedItems.Count > 0)
                    return Convert.ToInt32(((TableRow)GridViewControl.SelectedItems[0]).Cells[3].Text);
                return -1;
            }
        }
        #endregion

        protected override string SelectedTreeItem
        {
            get { return Presenter.SelectedReportId.ToString(); }
        }

        /// <summary>
        /// Changes the order of tree items in reports/reports folders
        /// </summary>
        /// <param name="treeItems">tree items</param>
        protected IList<IPALReport> ReorderTreeItems(ICollection<IPALReport> treeItems)
        {
            IList<IPALReport> reordererdTreeItems = new List<IPALReport>();
            // Copies the collection to an array so it can be sorted in place by Name without
            // touching the caller's collection.
            IPALReport[] orginalList = treeItems.ToArray();

            Array.Sort(orginalList, delegate (IPALReport r1, IPALReport r2) { return r1.Name.CompareTo(r2.Name); });

            int reportIndex = 0;
            foreach (IPALReport currTreeItem in orginalList)
            {
                // Items without IsNode are inserted at a running index, so they stay in name order
                // ahead of every IsNode item. For example, B (IsNode), A, C (not IsNode) sorts to
                // A, B, C and comes out as A, C, B.
                if (!currTreeItem.IsNode) //Reports
                {
                    reordererdTreeItems.Insert(reportIndex, currTreeItem);
                    reportIndex++;
                }
                else //Folders
                {
                    reordererdTreeItems.Add(currTreeItem);
                }
            }

            return reordererdTreeItems;
        }

        protected override void HideColumnsInTreeViewMode()
        {
            if (ShowAsTreeView)
            {
                // Each name must match a grid column name, since GetColumn looks columns up by
                // name.
                foreach (string currColumnToHide in HiddenColumnsInTreeViewMode)
                {
                    treeGrid.MasterTableView.GetColumn(currColumnToHide).Display = false;
                }

                // In tree mode the grid scrolls within its full height, and that height matches
                // the tree's height from GetHeight.
                GridViewControl.ClientSettings.Scrolling.ScrollHeight = Unit.Percentage(100);
                GridViewControl.Height = GetHeight();
            }
        }

        protected override IList<string> HiddenColumnsInTreeViewMode
        {
            get
            {
                // A new list is built on each call. Grid mode hides no columns.
                if (ShowAsTreeView)
                {
                    return new List<string> { 
                                                "Id", 
                                                "Description",
                                                "ParentID", 
                                                "IsNode", 
                                                "NumberOfPublishedReportItems", 
                                                "ALMApplication", 
                                                "Responsible" };
                }
                return new List<string>();
            }
        }

        public override RadTreeView TreeViewControl
        {
            get { return treeView; }
        }

        public string GetSelectedItemNameById(int id)
        {
            // Returns an empty string for an unknown id instead of throwing.
            if(TreeData.ContainsKey(id))
            {
                return TreeData[id].Name;
            }
            return "";
        }
    }
}
