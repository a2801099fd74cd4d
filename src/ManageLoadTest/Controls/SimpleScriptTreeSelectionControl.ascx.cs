/*
 * Script tree selector built on EntityTreeSelectionCtrl for IScriptTreeBL. On the first request it
 * expands the first root node and applies the multiple-selection, width and height settings, using
 * 580 by 350 pixels when no size is set. On every load, and on each node click, it swaps the
 * selected node's icon for its selected variant. A click also raises SelectedNodeChange.
 * SelectScript selects a node by path, loading one level of children per path segment.
 */
using System.Collections.Generic;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls
{
    using System;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class SimpleScriptTreeSelectionControl : EntityTreeSelectionCtrl<IXVEVO.PC.BL.Tree.IScriptTreeBL>
    {
        private const string IMAGE_TEST_TYPE_VUGEN = "~/Images/SVG/Default/default_view-script.svg";
        /// <summary>
        /// Fixed root ID returned by the QcTreeRootId override.
        /// </summary>
        private const int QC_TREE_ROOT_ID = 2;

        //Default values for the height and the width of the control
        private const int DEFAULT_WIDTH = 580;
        private const int DEFAULT_HEIGHT = 350;

        protected RadAjaxManager AjaxManager1;
        protected Panel EntityTreePanel;
        protected RadAjaxLoadingPanel TreeLoadingPanel;

        public Boolean MultipleSelect
        {
            set;
            get;
        }


        public Unit Width
        {
            set;
            get;
        }

        public Unit Height
        {
            set;
            get;
        }

        /// <summary>
        /// Raised from EntityTreeView_Click with the clicked node. It is invoked without a null
        /// check, so a handler has to be attached whenever node clicks reach the server.
        /// </summary>
        public EventHandler<RadTreeNodeEventArgs> SelectedNodeChange;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // On the first request an empty tree ends the method at once, which also skips the
                // selected-icon step below.
                if (EntityTreeView.Nodes == null || EntityTreeView.Nodes.Count == 0)
                {
                    return;
                }

                EntityTreeView.Nodes[0].Expanded = true;
                EntityTreeView.MultipleSelect = MultipleSelect;

                // An unset (empty) Width or Height falls back to the default pixel size.
                EntityTreeView.Width = Width.IsEmpty ? Unit.Pixel(DEFAULT_WIDTH) : Width;
                EntityTreeView.Height = Height.IsEmpty ? Unit.Pixel(DEFAULT_HEIGHT) : Height;
                EntityTreeView.ShowLineImages = false;
            }

            // Runs on every request so the selected node keeps its selected icon variant across
            // postbacks.
            RadTreeNode node = GetSelectedNode();
            if (node != null)
            {
                node.SelectedImageUrl = GetSelectedImage(node.ImageUrl);
            }
        }

        protected void EntityTreeView_Click(object sender, RadTreeNodeEventArgs e)
        {
            e.Node.SelectedImageUrl = GetSelectedImage(e.Node.ImageUrl);
            SelectedNodeChange(this, e);
        }

        public override int QcTreeRootId
        {
            get
            {
                return QC_TREE_ROOT_ID;
            }
        }

        public override string EntityImage
        {
            get
            {
                return IMAGE_TEST_TYPE_VUGEN;
            }
        }

        /// <summary>
        /// Select a script at a given path
        /// </summary>
        /// <param name="scriptPath">path to the asset that should be selected</param>
        /// <param name="separator">path separator character that will be used</param>
        internal void SelectScript(string scriptPath, char separator)
        {
            if (EntityTreeView.Nodes.Count > 0)
            {
                RadTreeNode node = null;

                int level = 0;

                // Each segment after the first loads one level of the current node's children from
                // the script tree BL before matching by text. For a/b with separator '/', a is
                // found at the top level and then b among a's loaded children. If any segment is
                // not found, nothing is selected.
                foreach (string nodeText in scriptPath.Split(separator))
                {
                    if (level == 0)
                    {
                        node = this.EntityTreeView.Nodes.FindNodeByText(nodeText);
                    }
                    else
                    {
                        if (node == null)
                        {
                            break;
                        }
                        EntityTreeControl.LoadTreeNodeRecursive(node, typeof(BL.Tree.IScriptTreeBL).AssemblyQualifiedName, 1);

                        // Only nodes whose Category is exactly Folder are expanded.
                        if (node.Category == "Folder")
                        {
                            node.Expanded = true;
                        }
                        node = node.Nodes.FindNodeByText(nodeText);
                    }
                    level++;
                }

                if (node != null)
                {
                    node.Selected = true;
                }
            }
        }

        /// <summary>
        /// GetSelectedNode
        /// </summary>
        public RadTreeNode GetSelectedNode()
        {
            // Returns the first selected node, or null when nothing is selected.
            IList<RadTreeNode> selectedNodes = this.GetSelectedNodes();
            RadTreeNode selectedNode = null;
            if (selectedNodes != null && selectedNodes.Count > 0)
            {
                selectedNode = selectedNodes[0];
            }
            return selectedNode;
        }

       
        /// <summary>
        /// GetSelectedNodes
        /// </summary>
        public IList<RadTreeNode> GetSelectedNodes()
        {
            // Returns null rather than an empty list when nothing is selected, so callers such as
            // GetSelectedNode must check for null.
            IList<RadTreeNode> selectedNodes = null;
            if (this.EntityTreeView.SelectedNodes.Count > 0)
            {
                selectedNodes = this.EntityTreeView.SelectedNodes;
            }
            return selectedNodes;
        }
        }

}
