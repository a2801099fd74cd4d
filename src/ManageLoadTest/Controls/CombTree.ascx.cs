/*
 * Wraps a Telerik combo box whose first item hosts a tree view, so the user picks an entity or
 * folder from a drop-down tree. Page_Init copies the configured properties onto the combo and
 * points the tree at a web service for on-demand expansion. It then adds one root node and, if
 * enabled, a context menu. OnPreRender pushes the current selection text and client-side
 * attributes onto the rendered controls. Server-side selection by value or by path first loads
 * child nodes one level at a time through EntityTreeControl and then searches them. The New Folder
 * menu item and in-place node edits create or rename entities through BLRegistry. They also
 * register startup scripts that reopen the drop-down in edit mode or show an alert.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Telerik.Web.UI;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Tree;
using IXVEVO.PC.BL.Tree.Model;
using IXVEVO.PC.Common.Exceptions;
using IXVEVO.PC.Web.UI.UserSite.Images;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls
{
    using System.Web.UI.WebControls;

    public class CombTree : UserControl
    {
        #region members

        /// <summary>
        /// Serves both as the menu item Value matched in the click handler and as the resource key
        /// for the localized new-folder name.
        /// </summary>
        private const string NEW_FOLDER = "NEW_FOLDER";
        private static ILTLogger _logger = LTLogger.GetLogger(typeof(EntityTreeControl));
        /// <summary>
        /// Default stacking order for the drop-down, set high so it opens above other page content;
        /// Page_Init copies it onto the combo.
        /// </summary>
        private int _comboZIndex = 10000000;
        /// <summary>
        /// Defaults to 98 percent of the container. It is copied onto the combo only in Page_Init,
        /// so a value set after that never reaches it.
        /// </summary>
        Unit width = Unit.Percentage(98);
        /// <summary>
        /// Caches for controls found inside the combo's first item; the TreeView and
        /// TreeRefreshButton getters fill them on first access.
        /// </summary>
        private RadTreeView _treeView;
        private RadButton _refreshButton;
        protected RadComboBox ComboTree;

        #endregion

        // <summary>
        // Gets or sets the width.
        // </summary>
        // <value>The width.</value>
        public Unit Width
        {
            get { return width; }
            set { width = value; }
        }

        /// <summary>Sets the CssClass.</summary>
        /// <value>The CSS class.</value>
        public string CssClass
        {
            set { ComboTree.CssClass = value; }
        }

        public bool Enabled
        {
            get { return ComboTree.Enabled; }
            set { ComboTree.Enabled = value; }
        }

        /// <summary>
        /// When true, OnPreRender adds a withSelect attribute to the combo for client script to
        /// read.
        /// </summary>
        public bool SelectedIndexChangedEnabled { get; set; }

        /// <summary>
        ///   Gets or Sets combo selected text.
        /// </summary>
        public string ComboSelectedText { get; set; }

        /// <summary>
        ///   Gets or Sets combo empty text.
        /// </summary>
        public string ComboEmptyMessage { get; set; }

        /// <summary>
        ///   Gets or Sets tree web method name.
        /// </summary>
        public string TreeWebMethod { get; set; }

        /// <summary>
        ///   Gets or Sets tree web path.
        /// </summary>
        public string TreeWebPath { get; set; }

        /// <summary>
        /// Get/Sets the full tree BL name
        /// </summary>
        public string EntityTreeBL { get; set; }

        /// <summary>
        /// Get/Sets the full entity BL name
        /// </summary>
        public string Entity { get; set; }

        /// <summary>
        /// Name resolved through BLRegistry to create new folder entities and to read and save
        /// renamed ones.
        /// </summary>
        public string EntityBL { get; set; }

        /// <summary>
        ///   Gets or Sets tree root node Id.
        /// </summary>
        public int RootId { get; set; }

        /// <summary>
        ///   Gets or Sets AllowFolderSelection.
        /// </summary>
        public bool AllowFolderSelection { get; set; }

        /// <summary>
        ///   Gets or Sets DisplayPathToSelectedNode.
        /// </summary>
        public bool DisplayPathToSelectedNode { get; set; }

        /// <summary>
        ///   Gets or sets the color of the display text (ex. selected node).
        /// </summary>
        /// <value>The color of the display text.</value>
        public Color ComboSelectedColor
        {
            set
            {
                ComboTree.ForeColor = value;
            }
        }

        /// <summary>
        /// Defines whether to show only folders.
        /// </summary>
        public bool FoldersOnly { get; set; }

        /// <summary>Should the context menu be shown.</summary>
        /// <value>Whether the context menu is shown.</value>
        public bool ShowContextMenu { get; set; }

        /// <summary>
        ///   Gets or Sets ComboZIndex.
        /// </summary>
        public int ComboZIndex
        {
            get { return _comboZIndex; }
            set { _comboZIndex = value; }
        }

        /// <summary>
        /// Gets the tree view
        /// </summary>
        public RadTreeView TreeView
        {
            get
            {
                // Looked up lazily inside the first combo item and cached. If that item holds no
                // RadTreeView with the ID TreeInCombo, the as cast yields null, and the lookup is
                // repeated on every access.
                if (_treeView == null)
                {
                    _treeView = ComboTree.Items[0].FindControl("TreeInCombo") as RadTreeView;
                }
                return _treeView;
            }
        }

        private RadButton TreeRefreshButton
        {
            get
            {
                if (_refreshButton == null)
                {
                    // Same lazy lookup as TreeView; this stays null when the item template has no
                    // combTreeRefreshButton.
                    _refreshButton = ComboTree.Items[0].FindControl("combTreeRefreshButton") as RadButton;
                }
                return _refreshButton;
            }
        }

        public RadComboBox ComboTreeControl
        {
            get
            {
                return ComboTree;
            }
        }

        protected void Page_Init(object sender, EventArgs e)
        {
            // Runs during Init so the tree has its root node and its event handlers before
            // postback events are raised later in the page lifecycle.
            ComboTree.EmptyMessage = ComboEmptyMessage;
            ComboTree.ZIndex = ComboZIndex;
            ComboTree.Width = Width;
            if (TreeView != null)
            {
                // Nodes with ExpandMode WebService fetch their children by calling this method at
                // this path, so both values must be set for on-demand loading to work.
                TreeView.WebServiceSettings.Method = TreeWebMethod;
                TreeView.WebServiceSettings.Path = TreeWebPath;
            }

            LoadRootNodes();
            if (ShowContextMenu)
            {
                // The menu is built in code with a single item whose Value is NEW_FOLDER, which is
                // the only value ComboTree_OnContextMenuItemClick acts on.
                var radTreeViewContextMenu = new RadTreeViewContextMenu { ID = "MainContextMenu" };
                var newFolderMenuItem = new RadMenuItem()
                {
                    Text = GetLocalResourceObject(NEW_FOLDER).ToString(),
                    Value = NEW_FOLDER,
                    ImageUrl = "/loadtest/Images/SVG/Default/default_new-folder.svg"
                };

                radTreeViewContextMenu.Items.Add(newFolderMenuItem);

                if (TreeView != null)
                {
                    TreeView.ContextMenus.Add(radTreeViewContextMenu);

                    // Wires the server handlers for menu clicks and in-place renames, plus a named
                    // client function that runs before the menu opens.
                    TreeView.ContextMenuItemClick += ComboTree_OnContextMenuItemClick;
                    TreeView.OnClientContextMenuShowing = "ComboTree_OnClientContextMenuShowing";
                    TreeView.NodeEdit += ComboTree_NodeEdit;
                }
            }
        }

        /// <summary>
        /// Maps an SVG icon path to its counterpart in the Selected folder by dropping the first
        /// eight characters of the file name and prefixing selected_. For example,
        /// /loadtest/Images/SVG/Default/default_new-folder.svg becomes
        /// ~/Images/SVG/Selected/selected_new-folder.svg. Non-SVG paths are returned unchanged.
        /// </summary>
        private static string GetSelectedImage(string imageUrl)
        {
            string imageName = imageUrl.Split('/').Last();
            if (imageUrl.EndsWith(".svg"))
            {
                return String.Format("~/Images/SVG/Selected/selected_{0}", imageName.Substring(8));
            }
            else
            {
                return imageUrl;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            // Exposes the tree's client ID and the root node ID as HTML attributes on the refresh
            // button for client-side use.
            if (TreeRefreshButton != null)
            {
                TreeRefreshButton.Attributes.Add("treeView", TreeView.ClientID);
                TreeRefreshButton.Attributes.Add("rootNode", RootId.ToString());
            }


            if (SelectedIndexChangedEnabled)
            {
                ComboTree.Attributes["withSelect"] = "true";
            }

            // When a node with text is selected, its text replaces ComboSelectedText and its
            // selected icon becomes the Selected variant. Otherwise the value already set on the
            // property is kept.
            if (TreeView.SelectedNode != null && !string.IsNullOrEmpty(TreeView.SelectedNode.Text))
            {
                ComboSelectedText = TreeView.SelectedNode.Text;
                
                var newImageUrl = GetSelectedImage(TreeView.SelectedNode.ImageUrl);
                TreeView.SelectedNode.SelectedImageUrl = newImageUrl;
            }

            // Item 0 is the item that hosts the tree, and its Text is refreshed from
            // ComboSelectedText on every render.
            ComboTree.Items[0].Text = ComboSelectedText;

            if (TreeView != null)
            {
                // Both flags are rendered as the strings True or False for client script.
                TreeView.Attributes["AllowFolderSelection"] = AllowFolderSelection.ToString();
                TreeView.Attributes["DisplayPathToSelectedNode"] = DisplayPathToSelectedNode.ToString();
            }

            base.OnPreRender(e);
        }

        /// <summary>
        ///   Recursively looks for a node containing a matching value that is based on a given type and selects it.
        /// </summary>
        /// <typeparam name="T">Type of entity.</typeparam>
        /// <param name="value">Node value to look for.</param>
        public void SelectNodeByValue<T>(string value)
        {
            // Starts the search at the top-level nodes; if no node matches, nothing is selected.
            CheckTree<T>(TreeView.Nodes, value);
        }

        /// <summary>
        /// Depth-first search. It first looks for the value in the given collection with
        /// FindNodeByValue. Failing that, it loads one level of children for each node in order,
        /// expands the node if it is a folder, and recurses into those children. The first match is
        /// selected and ends the search with true; a null or empty collection returns false. Every
        /// node visited before the match has its children loaded, so a miss can load large parts of
        /// the tree.
        /// </summary>
        private bool CheckTree<T>(RadTreeNodeCollection nodes, string value)
        {
            if (nodes == null || nodes.Count == 0)
            {
                return false;
            }

            RadTreeNode root = nodes.FindNodeByValue(value);
            if (root != null)
            {
                root.Selected = true;
                return true;
            }

            for (int i = 0; i < nodes.Count; i++)
            {
                RadTreeNode node = nodes[i];
                LoadAndExpand<T>(node);
                if (CheckTree<T>(node.Nodes, value))
                {
                    return true;
                }
            }
            return false;
        }

        private void LoadAndExpand<T>(RadTreeNode currentNode)
        {
            // Loads one level of children for the node from the tree BL named by T's
            // assembly-qualified name, honoring FoldersOnly.
            EntityTreeControl.LoadTreeNodeRecursive(currentNode, typeof(T).AssemblyQualifiedName, 1, FoldersOnly);
            // A node counts as a folder if either its Category or its category attribute equals
            // Folder; only folders are expanded.
            if (currentNode.Category.Equals(EntityTreeControl.TreeNodeCategory.Folder.ToString()) || currentNode.Attributes[EntityTreeControl.CATEGORY_ATTRIBUTE].Equals(EntityTreeControl.TreeNodeCategory.Folder.ToString()))
            {
                currentNode.Expanded = true;
            }
        }

        /// <summary>
        ///   Selects a node by fullpath.
        /// </summary>
        /// <typeparam name="T">Type of entity.</typeparam>
        /// <param name="fullpath">Node fullpath.</param>
        /// <param name="separator">Path separator character.</param>
        public void SelectNodeByFullpath<T>(string fullpath, char separator)
        {
            // Walks the path one segment at a time, matching on node text. For Root/A/B with
            // separator '/', Root is found among the top-level nodes, Root's children are loaded
            // and A is found among them, then A's children are loaded and B is found. If a segment
            // has no match, node becomes null, the next iteration breaks, and nothing is selected.
            if (TreeView.Nodes.Count > 0)
            {
                RadTreeNode node = null;

                int level = 0;

                foreach (string nodeText in fullpath.Split(separator))
                {
                    if (level == 0)
                    {
                        node = TreeView.Nodes.FindNodeByText(nodeText);
                    }
                    else
                    {
                        if (node == null)
                        {
                            break;
                        }
                        LoadAndExpand<T>(node);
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

        public RadTreeNode SelectedNode()
        {
            // Returns the first selected node, or null when there is no tree or no selection.
            return TreeView != null && TreeView.SelectedNodes != null &&
                   TreeView.SelectedNodes.Count > 0 ? TreeView.SelectedNodes[0] : null;
        }

        protected string GetContrlId()
        {
            return ID;
        }

        protected void ComboTree_OnContextMenuItemClick(object sender, RadTreeViewContextMenuEventArgs e)
        {
            _logger.Entry("ComboTree_OnContextMenuItemClick");

            _logger.Debug(string.Format("Entity BL: {0}, Entity: {1}", EntityBL, Entity));
            RadTreeNode node = e.Node;
            string nodeValue = e.MenuItem.Value;
            // Only the New Folder item does anything; any other item just logs entry and exit.
            if (nodeValue == NEW_FOLDER)
            {
                // Resolves a new entity instance by the Entity name. The casts below require it to
                // implement both IHierarchicalEntity and INamedEntity.
                object folder = BLRegistry.Resolve(Entity);
                if (folder != null)
                {
                    // Loads the clicked node's folder children first so that GetNewFolderName sees
                    // the names already in use.
                    EntityTreeControl.LoadTreeNodeRecursive(node, EntityTreeBL, 1, true);
                    node.Expanded = true;
                    var newFolderName = GetNewFolderName(node);
                    ((INamedEntity)(IHierarchicalEntity)folder).Name = newFolderName;
                    ((IHierarchicalEntity)folder).Parent = Convert.ToInt32(e.Node.Value);
                    // Creates the entity through the BL named by EntityBL; the returned entity's
                    // name and ID become the new tree node.
                    INamedEntity newFolder = BLRegistry.Resolve(EntityBL).CreateEntity(folder) as INamedEntity;
                    if (newFolder != null)
                    {
                        // The new node is made editable, selected and put into edit mode by a
                        // startup script, so the user can rename it right away.
                        var newNode = EntityTreeControl.AddNode(new Folder(newFolder.Name, newFolder.ID), node);
                        newNode.AllowEdit = true;
                        newNode.Selected = true;
                        StartNodeInEditMode(newNode.Value);
                    }
                    else
                    {
                        _logger.Error("Failed to create new tree folder by reflection. Entity BL type: " + EntityBL);
                        // The localized message is formatted with the generated folder name.
                        throw new PCException(string.Format(GetLocalResourceObject("EX_FAILED_TO_CREATE_NEW_FOLDER_WITH_NAME").ToString(), newFolderName));
                    }
                }
                else
                {
                    _logger.Error("Failed to resolve folder entity by reflection. Entity type: " + Entity);
                    throw new PCException(string.Format(GetLocalResourceObject("EX_FAILED_TO_CREATE_NEW_FOLDER").ToString()));
                }
            }

            _logger.Exit("ComboTree_OnContextMenuItemClick");
        }

        protected void ComboTree_NodeEdit(object sender, RadTreeNodeEditEventArgs e)
        {
            _logger.Entry("ComboTree_NodeEdit");
            // Delegates to UpdateNode, which checks that the name is unique before saving.
            UpdateNode(e.Node, e.Text);
            _logger.Exit("ComboTree_NodeEdit");
        }

        /// <summary>
        /// Updates the name of an existing node.
        /// </summary>
        /// <param name="editedNode">old node.</param>
        /// <param name="nodeNewName">new node name.</param>
        public void UpdateNode(RadTreeNode editedNode, string nodeNewName)
        {
            _logger.Entry("UpdateNode");
            // The node value holds the entity ID; Convert.ToInt32 throws on text that is not
            // numeric.
            int editedEntityId = Convert.ToInt32(editedNode.Value);
            // If another sibling already has this name, nothing is saved: an alert is shown and
            // the node is put back into edit mode.
            if (IsTreeNodeHasUniqueName(editedNode, nodeNewName))
            {
                object editedEntity = BLRegistry.Resolve(EntityBL);
                // Reads the entity by ID, renames it and saves it through the BL, and only then
                // changes the node text and selects the node.
                INamedEntity editedNodeEntity = editedEntity.GetEntity(editedEntityId) as INamedEntity;
                if (editedNodeEntity != null)
                {
                    editedNodeEntity.Name = nodeNewName;
                    editedEntity.UpdateEntity(editedNodeEntity);
                    editedNode.Text = nodeNewName;
                    editedNode.Selected = true;
                }
                else
                {
                    throw new PCException(string.Format(GetLocalResourceObject("FOLDER_DOES_NOT_EXIST").ToString(), editedEntityId));
                }
            }
            else
            {
                AlertNodeNewNameIsNotUnique(nodeNewName);
                StartNodeInEditMode(editedNode.Value);
            }
            _logger.Exit("UpdateNode");
        }

        private void LoadRootNodes()
        {
            _logger.Entry("LoadRootNodes");

            // Fetches the folder for RootId from the tree manager named by EntityTreeBL; this
            // single node is the only one added on the server here.
            Node rootFolder = EntityTreeControl.GetTreeManager(EntityTreeBL).GetTree(RootId, TreeDepth.Tests);
            // WebService expand mode lets the client load children on demand through the settings
            // applied in Page_Init.
            var root = new RadTreeNode(rootFolder.Name, rootFolder.ID.ToString())
                {
                    ImageUrl = ConstImages.FolderClose,
                    ExpandedImageUrl = ConstImages.FolderOpen,
                    ExpandMode = TreeNodeExpandMode.WebService
                };
            // Marks the root as a folder so that LoadAndExpand expands it.
            root.Attributes.Add(EntityTreeControl.CATEGORY_ATTRIBUTE, EntityTreeControl.TreeNodeCategory.Folder.ToString());
            TelerikExtensions.FillNodeAttributes(root, rootFolder);
            TreeView.Nodes.Add(root);

            _logger.Exit("LoadRootNodes");
        }

        /// <summary>
        /// Starts the node in edit mode.
        /// </summary>
        /// <param name="nodeId">The node id.</param>
        private void StartNodeInEditMode(string nodeId)
        {
            // The script hooks Sys.Application load, opens the drop-down and starts editing the
            // node with the given value. It then unhooks itself so it runs only once.
            string startEditScript = "Sys.Application.add_load(editNode); function editNode(){ ";
            startEditScript += "var comboBox = $find(\"" + ComboTree.ClientID + "\");";
            startEditScript += "var tree = $find(\"" + TreeView.ClientID + "\");";
            startEditScript += "var node = tree.findNodeByValue('" + nodeId + "');";
            startEditScript += "if (node) { comboBox.showDropDown(); node.startEdit(); }";
            startEditScript += "Sys.Application.remove_load(editNode);};";
            // A new GUID key on each call keeps separate registrations from replacing one another.
            ScriptManager.RegisterStartupScript(Parent, Page.GetType(), Guid.NewGuid().ToString(), startEditScript, true);
        }

        /// <summary>
        /// Alerts the node new name is not unique.
        /// </summary>
        /// <param name="nodeText">The node text.</param>
        private void AlertNodeNewNameIsNotUnique(string nodeText)
        {
            // In case name is the same, not allowing to save
            string startEditScript = "Sys.Application.add_load(alertNodeNewNameIsNotUnique); function alertNodeNewNameIsNotUnique(){ ";
            // The node name is JavaScript-encoded so that quotes in it do not end the
            // single-quoted alert string; the resource text is inserted as it stands.
            startEditScript += "alert('" + GetLocalResourceObject("EX_DUPLICATE_TREE_NODE_NAME") + HttpUtility.JavaScriptStringEncode(nodeText) + "');";
            startEditScript += "Sys.Application.remove_load(alertNodeNewNameIsNotUnique);};";
            ScriptManager.RegisterStartupScript(Parent, Page.GetType(), Guid.NewGuid().ToString(), startEditScript, true);
        }

        /// <summary>
        /// Compares the new name case-sensitively against every child of the edited node's parent,
        /// skipping the node itself by Value. The node must therefore have a ParentNode.
        /// </summary>
        private static bool IsTreeNodeHasUniqueName(RadTreeNode editedNode, string newName)
        {
            bool res = true;
            foreach (RadTreeNode radTreeNode in editedNode.ParentNode.Nodes)
            {
                if (radTreeNode.Value != editedNode.Value && radTreeNode.Text.Equals(newName))
                {
                    res = false;
                }
            }

            return res;
        }


        /// <summary>
        /// Collects the children whose text starts with the localized new-folder text and appends
        /// _1 to the last one in collection order. With default text D and children D and D_1, the
        /// result is D_1_1; with no matching children it is D itself.
        /// </summary>
        private string GetNewFolderName(IRadTreeNodeContainer clickedNode)
        {
            _logger.Entry("GetNewFolderName");
            string defaultValue = GetLocalResourceObject(NEW_FOLDER).ToString();

            List<string> listOfFolders = new List<string>();
            foreach (RadTreeNode node in clickedNode.Nodes)
            {
                if (node.Text.StartsWith(defaultValue))
                {
                    listOfFolders.Add(node.Text);
                }
            }
            if (listOfFolders.Count > 0)
            {
                return listOfFolders[listOfFolders.Count - 1] + "_1";
            }
            _logger.Exit("GetNewFolderName");
            return defaultValue;

        }
    }
}
