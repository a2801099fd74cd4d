/*
 * Shows a lazily loaded tree of folders and entities in a Telerik RadTreeView and reports the
 * chosen entities to the hosting page through the EntitySelectionApplied event. Page_Load sets up
 * the tree and toolbar from the host's properties and adds the single root node on the first
 * request. After that, the tree requests deeper levels itself from WebServicePath and
 * WebServiceMethod. The static helpers share one pipeline: GetTreeManager builds a TreeManager for
 * the type named in EntityTreeBL, GetTree fetches direct children, and AddNode or GetNodes turn
 * them into tree nodes tagged with a Category attribute. Applying or dropping a selection loads
 * the selected folders to full depth and passes their leaves to subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.Tree;
using IXVEVO.PC.BL.Tree.Model;
using IXVEVO.PC.Common.Exceptions;
using IXVEVO.PC.Common.PCEntities;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.Utilities;
using Item = IXVEVO.PC.BL.Tree.Model.Item;
using AppContext = IXVEVO.PC.Security.SSO.AppContext;
using IXVEVO.PC.BL.Authentication;
using Telerik.Web.UI;


namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls {
    public partial class EntityTreeControl : UserControlBase {

        #region Constants
        private const string CMD_APPLY_SELECTION = "ApplySelection";
        private const string CMD_REFRESH = "Refresh";

        #endregion

        /// <summary>
        /// Stored as text on each node; Folder nodes are expanded and recursed into, while Entity
        /// nodes are leaves and stop recursion.
        /// </summary>
        public enum TreeNodeCategory {
            Folder,
            Entity
        }

        #region Fields

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(EntityTreeControl));

        // maps the type of an item node to an image
        public static Dictionary<string, string> imageSet = new Dictionary<string, string>
        {
            { "DB-TEST",                        ConstImages.VugenScriptIcon },
            { "QUICKTEST_TEST",                 ConstImages.QTPIcon },
            { "JMETER-TEST",                    ConstImages.JMeterScriptIcon},
            { "SERVICE-TEST",                   ConstImages.STIcon},
            { "Enviroment",                     ConstImages.AUTEnv},
            { "EnviromentConfiguration",        ConstImages.AUTEnvConfiguration},
            { "Monitor Profile",                ConstImages.MonitorProfileIcon},
            { "Monitor Over Firewall",          ConstImages.MOFProfileIcon},
            { "Topology",                       ConstImages.TopologyIcon},     
            { "hp.pc.test-set.performance",     ConstImages.TestSetIcon},
            { "PERFORMANCE-TEST",               ConstImages.TestIcon},
            { "PAL Data Set",                   ConstImages.PALApplication },
            { "Analysis Template",              ConstImages.AnalysisTemplateIcon},
        };
        /// <summary>
        /// Attribute key under which every node built here records its TreeNodeCategory name;
        /// LoadTreeNodeRecursive reads it to decide where to stop.
        /// </summary>
        public static string CATEGORY_ATTRIBUTE = "Category";

        public static string PROTOCOL_TYPE_ATTRIBUTE = "ProtocolType";
        public static string SCRIPT_TYPE_ATTRIBUTE = "ScriptType";

        public static char PATH_DELIMITER = '\\';
        #endregion

        #region Events
        /// <summary>
        /// Raised with the leaf nodes under the applied selection, and only when at least one
        /// handler is attached, since FireEntitySelectionApplied skips the full-subtree load
        /// otherwise.
        /// </summary>
        public event EventHandler<EntitySelectionAppliedEventArgs> EntitySelectionApplied;
        #endregion

        #region Properties
        /// <summary>
        /// Id of the node shown as the only root; it is fetched through EntityTreeBL on the first
        /// page load.
        /// </summary>
        public int RootId { get; set; }
        public string WebServicePath { get; set; }
        public string WebServiceMethod { get; set; }
        public string DropTargetId { get; set; }
        /// <summary>
        /// Type name resolved with Type.GetType to close TreeManager&lt;T&gt;; unless the type
        /// lives in the calling assembly or mscorlib, it must be assembly-qualified.
        /// </summary>
        public string EntityTreeBL { get; set; }
        public string EntityTreeTitle { get; set; }
        public string ApplySelectionToolTip { get; set; }
        public bool MultipleSelect { get; set; }
        public bool ExtenderDisabled { get; set; }
        /// <summary>
        /// Only a positive pixel width is applied; other unit types or zero leave the sizes from
        /// the markup.
        /// </summary>
        public Unit Width { get; set; }
        public bool HeaderDisabled { get; set; }
        public bool ToolbarApplyArrowToRight { get; set; }
        public bool HideApplySelectionToolbarButton { get; set; }
        public bool ExpandRootOnLoad { get; set; }
        public bool EnableCreateMonitorToolbar { get; set; }
        public bool EnableCreateMonitorOfwToolbar { get; set; }

        /// <summary>
        /// Inline style used by the markup to hide the header when HeaderDisabled is set.
        /// </summary>
        protected string DisplayTreeHeader {
            get { return HeaderDisabled ? "display:none" : ""; }
        }
        #endregion


        #region Public methods
        protected void Page_Load(object sender, EventArgs e) {
            _logger.Entry("Page_Load");

            //Make sure the theme for telerik
            TelerikSkinManagerUtility.RegisterTelerikSkin(this.Page, typeof(RadInputControl), Skins.Sunset);

            //Updates for the entity tree
            EntityTreeView.WebServiceSettings.Path = WebServicePath;
            EntityTreeView.WebServiceSettings.Method = WebServiceMethod;
            EntityTreeView.MultipleSelect = MultipleSelect;
            // The tree is drawn 5 px narrower than its panel, e.g. Width 300px gives a 300px panel
            // and a 295px tree.
            if (Width.Type == UnitType.Pixel)
            {
                if (Width.Value > 0)
                {
                    EntityTreePanel.Width = Width;
                    EntityTreeView.Width = Unit.Pixel(Convert.ToInt32(Width.Value) - 5);
                }
            }

            // A null title still shows the label block, since only an exact empty string hides it.
            divLableTree.Visible = EntityTreeTitle != string.Empty;
            lblTreePaneTitle.Text = EntityTreeTitle;

            //Update for the selectionToolbar
            RadToolBarButton toolbarTreeActions = treeSelectionToolbar.FindButtonByCommandName(CMD_APPLY_SELECTION);
            toolbarTreeActions.ToolTip = ApplySelectionToolTip;
            // Apply is enabled only while the tree reports selected nodes on this request.
            bool enableBTN = EntityTreeView.SelectedNodes.Count > 0;
            toolbarTreeActions.Enabled = enableBTN;

            //update for the extender
            EntityTreeCollapsible.Enabled = !ExtenderDisabled;

            //This is needed for the LoadTreeNode js call back function
            if (!IsPostBack)
            {
                // The root is added only on the first request; on postbacks, only the Refresh
                // command clears and re-adds it.
                LoadRootNodes();
                // set BehaviorId property to link context menu with this specific tree. 
                EntityTreeCollapsible.BehaviorID = string.Format("{0}_{1}", ID, EntityTreeCollapsible.ID);
            }

            if (HideApplySelectionToolbarButton)
            {
                // Items[0] is taken to be the apply-selection button; it is either hidden or given
                // a right or left arrow according to ToolbarApplyArrowToRight.
                treeSelectionToolbar.Items[0].Visible = false;
            }
            else
            {
                SetImage(treeSelectionToolbar.Items[0], ToolbarApplyArrowToRight ? ConstImages.MoveRight : ConstImages.MoveLeft);
            }

            SetImage(toolRefresh, ConstImages.Refresh);

            // Either monitor flag shows the edit button and loads WindowOperations.js; each create
            // button is shown only by its own flag.
            if(EnableCreateMonitorToolbar || EnableCreateMonitorOfwToolbar)
            {
                PageHeaderManager.RegisterJavascriptInclude(Page, "WindowOperations.js", ResolveUrl("~/JS/WindowOperations.js"));
                toolEditMonitorProfile.Visible = true; 
                SetImage(toolEditMonitorProfile, ConstImages.Edit);
                SetImage(toolCreateMonitorProfile, ConstImages.MonitorProfileIconNew);
                SetImage(toolCreateMonitorProfileOFW, ConstImages.MOFProfileIconNew);
                toolCreateMonitorProfile.Visible = EnableCreateMonitorToolbar;
                toolCreateMonitorProfileOFW.Visible = EnableCreateMonitorOfwToolbar;
            }

            
            // The client load handler is hooked only on the first request, the same request that
            // added the root.
            if(!IsPostBack && ExpandRootOnLoad)
            {
                //During ExpandRootOnLoad, the tree does not get expanded if IsPostBack, so checking to make sure the tree expands
                EntityTreeView.OnClientLoad = "onTreeClientLoad";
            }
                
            _logger.Exit("Page_Load");
        }
        
        public IList<RadTreeNode> GetSelectedNodes() {
            return EntityTreeView.SelectedNodes;
        }
        
        /// <summary>
        /// Should only be called for operations that suppose to run on leaf nodes.
        /// </summary>
        /// <returns></returns>
        public List<int> GetSelectedEntityIds() {
            // Every selected node's Value is parsed as an int, so a selected folder contributes
            // its own id and a non-numeric value throws.
            return EntityTreeView.SelectedNodes.Select(node => Convert.ToInt32(node.Value)).ToList();
        }

        /// <summary>
        /// Closes TreeManager&lt;T&gt; over the type named by treeBLType and creates it with its
        /// parameterless constructor. An unknown name makes Type.GetType return null, so
        /// MakeGenericType throws. That failure and any other is logged and rethrown as PCException
        /// with the localized EX_FAILED_TO_LOAD_TREE text, or with a fixed English text when the
        /// resource is missing.
        /// </summary>
        public static ITreeManager GetTreeManager(string treeBLType) {
            _logger.Entry("GetTreeManager");

            ITreeManager treeManager = null;

            try {
                var generic = typeof(TreeManager<>);
                var type = Type.GetType(treeBLType);
                var constructed = generic.MakeGenericType(type);
                treeManager = Activator.CreateInstance(constructed) as ITreeManager;
            }
            catch (Exception e) {
                string error = HttpContext.GetLocalResourceObject("~/ManageLoadTest/Controls/EntityTreeControl.ascx", "EX_FAILED_TO_LOAD_TREE") as string;
                _logger.Debug("Failed to create tree manager by reflection", e);
                if (error == null) {
                    error = "Failed to load tree";
                }
                throw new PCException(error, e);
            }

            _logger.Exit("GetTreeManager");

            return treeManager;
        }

        /// <summary>
        /// Works like the one-argument overload but passes foldersOnly to a one-argument
        /// TreeManager&lt;T&gt; constructor; if no such constructor exists, the creation failure
        /// surfaces as the same PCException.
        /// </summary>
        public static ITreeManager GetTreeManager(string treeBLType, bool foldersOnly)
        {
            _logger.Entry("GetTreeManager");

            ITreeManager treeManager = null;

            try
            {
                var generic = typeof(TreeManager<>);
                var type = Type.GetType(treeBLType);
                var constructed = generic.MakeGenericType(type);
                treeManager = Activator.CreateInstance(constructed, new Object[] { foldersOnly }) as ITreeManager;
            }
            catch (Exception e)
            {
                string error = HttpContext.GetLocalResourceObject("~/ManageLoadTest/Controls/EntityTreeControl.ascx", "EX_FAILED_TO_LOAD_TREE") as string;
                _logger.Debug("Failed to create tree manager by reflection", e);
                if (error == null)
                {
                    error = "Failed to load tree";
                }
                throw new PCException(error, e);
            }

            _logger.Exit("GetTreeManager");

            return treeManager;
        }
        
        /// <summary>
        /// Lists both folders and entities.
        /// </summary>
        public static IEnumerable<RadTreeNodeData> GetNodes(RadTreeNodeData node, string treeBLType) {
            return GetNodes(node, treeBLType, false);
        }

        public static IEnumerable<RadTreeNodeData> GetNodes(RadTreeNodeData node, string treeBLType, bool foldersOnly)
        {
             // Impersonates within the current context's project.
             return GetNodes(node, treeBLType, foldersOnly, AppContext.Current.Project);
        }

        /// <summary>
        /// Iterator: nothing runs, not even the entry log, until the caller enumerates, and the
        /// impersonation scope stays open until enumeration ends or the enumerator is disposed.
        /// Each call creates a new tree manager and fetches only the direct children of the node
        /// whose Value is the parent id.
        /// </summary>
        public static IEnumerable<RadTreeNodeData> GetNodes(RadTreeNodeData node, string treeBLType, bool foldersOnly, string project)
        {
            _logger.Entry("GetNodes");
            using (new UserImpersonationScope(AppContext.Current.Domain, project))
            {
                var nodes = GetChildNodes(Convert.ToInt32(node.Value), treeBLType, foldersOnly);
                foreach (var currentNode in nodes)
                {
                    var lazyNode = new RadTreeNodeData
                    {
                        Text = currentNode.Name,
                        Value = currentNode.ID.ToString(),
                    };


                    // Folders expand again through the web service, so each level is fetched only
                    // when the user opens it.
                    if (currentNode is Folder)
                    {
                        lazyNode.ExpandMode = TreeNodeExpandMode.WebService;

                        // A typed folder uses the imageSet icon for its type, and a type missing
                        // from imageSet makes the lookup throw KeyNotFoundException; untyped
                        // folders get the closed and open folder pair.
                        if (!String.IsNullOrEmpty(currentNode.Type))
                        {
                            //If the node type is specified, dynamically assign the appropriate image
                            lazyNode.ImageUrl = imageSet[currentNode.Type];
                        }
                        else
                        {
                            //Used in web services
                            lazyNode.ImageUrl = ConstImages.FolderClose;
                            lazyNode.ExpandedImageUrl = ConstImages.FolderOpen;
                        }

                        // The guard keeps Add from throwing on a duplicate key.
                        if (!lazyNode.Attributes.ContainsKey(CATEGORY_ATTRIBUTE))
                            lazyNode.Attributes.Add(CATEGORY_ATTRIBUTE, TreeNodeCategory.Folder.ToString());
                    }

                    else if (currentNode is Item)
                    {
                        // Items always need a Type that is present in imageSet.
                        lazyNode.ImageUrl = imageSet[currentNode.Type];

                        if (!lazyNode.Attributes.ContainsKey(CATEGORY_ATTRIBUTE))
                            lazyNode.Attributes.Add(CATEGORY_ATTRIBUTE, TreeNodeCategory.Entity.ToString());
                    }

                    //populate expected attributes
                    lazyNode.FillNodeAttributes(currentNode);

                    yield return lazyNode;
                }
            }
            // Reached only after the caller has enumerated every node.
            _logger.Exit("GetNodes");

        }

        /// <summary>
        /// Rebuilds a server-side root for each id, e.g. values "12" and "40" become two folder
        /// roots fetched through entityBL, then collects their leaves; int.Parse throws on a
        /// non-numeric Value.
        /// </summary>
        public static IEnumerable<RadTreeNode> GetAllLeaves(IEnumerable<RadTreeNodeData> rootNodesData, bool multipleSelect, string entityBL)
        {
            List<RadTreeNode> rootNodes = new List<RadTreeNode>();
            foreach (RadTreeNodeData rootData in rootNodesData)
            {
                rootNodes.Add(EntityTreeControl.CreateRadTreeNodeFromID(int.Parse(rootData.Value), entityBL));
            }

            return GetAllLeaves(rootNodes, multipleSelect, entityBL);
        }

        /// <summary>
        /// Loads each root's whole subtree before asking it for its leaf nodes, then appends them
        /// with Concat; null or empty input yields an empty sequence.
        /// </summary>
        public static IEnumerable<RadTreeNode> GetAllLeaves(IEnumerable<RadTreeNode> rootNodes, bool multipleSelect, string entityBL)
        {
            IEnumerable<RadTreeNode> leaves = new List<RadTreeNode>();

            if (rootNodes != null && rootNodes.Count() > 0)
            {
                foreach (RadTreeNode rootNode in rootNodes)
                {
                    LoadTreeNodeRecursive(rootNode, entityBL);
                    leaves = leaves.Concat(rootNode.LeafNodes(multipleSelect, false));
                }
            }

            return leaves;
        }
        
        public static void LoadTreeNodeRecursive(RadTreeNode expandedNode, string entityBL, int numLevels)
        {
            LoadTreeNodeRecursive(expandedNode, entityBL, numLevels, false);
        }

        /// <summary>
        /// Each call fetches the node's direct children through a new tree manager, and entityBL
        /// and foldersOnly are passed to every level. Example: numLevels 2 loads the node's
        /// children, then its child folders' children, then stops when the count reaches 0.
        /// </summary>
        public static void LoadTreeNodeRecursive(RadTreeNode expandedNode, string entityBL, int numLevels, bool foldersOnly)
        {
            if (numLevels == 0)
            {
                return;
            }

            // Entity nodes have no children to fetch; either the attribute or the Category
            // property can mark them.
            if (expandedNode.Attributes[CATEGORY_ATTRIBUTE] == TreeNodeCategory.Entity.ToString() || expandedNode.Category == TreeNodeCategory.Entity.ToString())
                return;

            //TREE Manager
            int categoryID = Convert.ToInt32(expandedNode.Value);

            Node treeTestBase = GetTreeManager(entityBL, foldersOnly).GetTree(categoryID, TreeDepth.DIRECT_CHILDREN);               

            //The node has not been expanded before, add the child nodes retrieved from the server
            if (!expandedNode.ExpandMode.Equals(TreeNodeExpandMode.ClientSide))
            {
                //for each info object, create a new node
                AddNodesToTree(treeTestBase, expandedNode);

                //Set the node's expand mode to ClientSide to avoid duplicates in case the same node is expanded twice.
                expandedNode.ExpandMode = TreeNodeExpandMode.ClientSide;
            }


            //load expanded node child nodes recursively.
            foreach (RadTreeNode childNode in expandedNode.Nodes)
            {
                // A child is skipped only when neither its Category nor its attribute says Folder,
                // so nodes tagged by AddNode or by GetNodes are both recursed into.
                if (!childNode.Category.Equals(TreeNodeCategory.Folder.ToString()))
                    if (childNode.Attributes[CATEGORY_ATTRIBUTE] != TreeNodeCategory.Folder.ToString())
                        continue;
                // The folders-only setting is passed down, so every level keeps it.
                LoadTreeNodeRecursive(childNode, entityBL, numLevels - 1, foldersOnly);
            }
        }
        #endregion


        /// <summary>
        /// Expands the given nodes to their leaves with a full-depth load before raising the event;
        /// nothing is loaded when no one listens.
        /// </summary>
        protected void FireEntitySelectionApplied(IList<RadTreeNode> selectedNodes)
        {
            _logger.Entry("FireEntitySelectionApplied");
            if (EntitySelectionApplied != null)
            {
                IEnumerable<RadTreeNode> treeNodes = GetAllLeaves(selectedNodes, MultipleSelect, EntityTreeBL);

                EntitySelectionApplied.Invoke(this, new EntitySelectionAppliedEventArgs(treeNodes));
            }
            _logger.Exit("FireEntitySelectionApplied");
        }

        

        #region Protected methods

        /// <summary>
        /// A depth of int.MaxValue in effect means loading until no folders remain.
        /// </summary>
        protected static void LoadTreeNodeRecursive(RadTreeNode expandedNode, string entityBL) {
            LoadTreeNodeRecursive(expandedNode, entityBL, int.MaxValue);
        }

        /// <summary>
        /// Only a drop onto the element whose id equals DropTargetId applies the dragged nodes;
        /// drops elsewhere are ignored.
        /// </summary>
        protected void EntityTreeView_NodeDrop(object sender, RadTreeNodeDragDropEventArgs e) {

            _logger.Entry("EntityTreeView_NodeDrop");
            if (e.HtmlElementID == DropTargetId) {
                FireEntitySelectionApplied(e.DraggedNodes);
            }

            _logger.Exit("EntityTreeView_NodeDrop");
        }

        protected void OnToolbarButtonClick(object sender, RadToolBarEventArgs e) {
            _logger.Entry("OnToolbarButtonClick");
            // Unknown command names fall through and do nothing.
            switch (((RadToolBarButton)e.Item).CommandName) {
                case CMD_APPLY_SELECTION:
                    FireEntitySelectionApplied(EntityTreeView.SelectedNodes);
                    break;
                case CMD_REFRESH:
                    // Refresh discards every loaded node and re-adds the root, then updates the
                    // update panel so the client sees the rebuilt tree.
                    ClearEntityTree();
                    LoadRootNodes();
                    UpdatePanelEntityTree.Update();
                    break;
            }
            _logger.Exit("OnToolbarButtonClick");
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Runs on every render, so the filter text is cleared on each postback; the treeId and
        /// txtBoxId attributes pass the rendered client ids to client script.
        /// </summary>
        protected override void OnPreRender(EventArgs e) {
            base.OnPreRender(e);

            //make sure the entity tree text filter is configured properly
            if (EntityFilterTextBox != null) {
                EntityFilterTextBox.Attributes["treeId"] = EntityTreeView.ClientID;
                EntityFilterTextBox.Attributes["txtBoxId"] = EntityFilterTextBox.ClientID;
                EntityFilterTextBox.Text = string.Empty;
                EntityFilterTextBox.EmptyMessage = Translate("filterEmpty");
            }
        }
        #endregion

        #region Private methods

        private static IList<Node> GetChildNodes(int treeNodeId, string treeBLType, bool foldersOnly) {
            _logger.Entry("GetChildNodes");

            // Only one level of children is returned; foldersOnly goes to the tree manager
            // constructor.
            IList<Node> children = GetTreeManager(treeBLType, foldersOnly).GetTree(treeNodeId, TreeDepth.DIRECT_CHILDREN).Children;
            _logger.Exit("GetChildNodes");

            return children;
        }

        private void LoadRootNodes() {
            _logger.Entry("LoadRootNodes");
            RadTreeNode rootNode = CreateRadTreeNodeFromID(RootId, EntityTreeBL);
            EntityTreeView.Nodes.Add(rootNode);
            _logger.Exit("LoadRootNodes");
        }

        /// <summary>
        /// Builds a root-style node with folder icons, WebService expansion and the Folder
        /// category, whatever the fetched node is. It uses the parameterless tree manager, so
        /// foldersOnly does not apply here.
        /// </summary>
        internal static RadTreeNode CreateRadTreeNodeFromID(int id, string entityBL)
        {
            Node nodeInfo = GetTreeManager(entityBL).GetTree(id, TreeDepth.DIRECT_CHILDREN);
            RadTreeNode rootNode = new RadTreeNode(nodeInfo.Name, nodeInfo.ID.ToString());
            rootNode.ImageUrl = ConstImages.FolderClose;
            rootNode.ExpandedImageUrl = ConstImages.FolderOpen;
            rootNode.ExpandMode = TreeNodeExpandMode.WebService;
            rootNode.Attributes.Add(CATEGORY_ATTRIBUTE, TreeNodeCategory.Folder.ToString());

            rootNode.FillNodeAttributes(nodeInfo);

            return rootNode;
        }

        private void ClearEntityTree() {
            _logger.Entry("ClearEntityTree");
            if (EntityTreeView != null) {
                EntityTreeView.CollapseAllNodes();
                EntityTreeView.Nodes.Clear();
            }
            _logger.Exit("ClearEntityTree");
        }

        #endregion

        #region Functions related with TreeViews

        /// <summary>
        /// Appends a node under newNode for each child of treeTestBase, in the order of the
        /// Children enumeration.
        /// </summary>
        public static void AddNodesToTree(Node treeTestBase, RadTreeNode newNode)
        {
            IEnumerator<Node> nodeChildrenEnum = treeTestBase.Children.GetEnumerator();

            while (nodeChildrenEnum.MoveNext())
            {
                EntityTreeControl.AddNode(nodeChildrenEnum.Current, newNode);
            }
        }
        /// <summary>
        /// Tags the new node with its category in both the Category property and the Category
        /// attribute, the two places LoadTreeNodeRecursive checks.
        /// </summary>
        public static RadTreeNode AddNode(Node childNodeInfo, RadTreeNode parentNode)
        {
            var category = childNodeInfo is Folder ?
                TreeNodeCategory.Folder.ToString() :
                TreeNodeCategory.Entity.ToString();

            RadTreeNode childNode = new RadTreeNode(childNodeInfo.Name, childNodeInfo.ID.ToString()) { Category = category };

            if (childNodeInfo is Folder)
            {
                // Folders copy the parent's expand mode. In LoadTreeNodeRecursive the parent is
                // switched to ClientSide only after AddNodesToTree, so children inherit its
                // earlier mode (WebService for a node from CreateRadTreeNodeFromID) and are still
                // loaded when recursion reaches them.
                childNode.ExpandMode = parentNode.ExpandMode;
                if (string.IsNullOrEmpty(childNodeInfo.Type))
                {
                    childNode.ImageUrl = ConstImages.FolderClose;
                    childNode.ExpandedImageUrl = ConstImages.FolderOpen;
                }
                else
                {
                    // Typed folders use the same type icon whether open or closed.
                    childNode.ImageUrl = imageSet[childNodeInfo.Type];
                    childNode.ExpandedImageUrl = imageSet[childNodeInfo.Type];
                }
            }
            else if (childNodeInfo is Item)
            {
                childNode.ImageUrl = imageSet[childNodeInfo.Type];
            }

            childNode.Attributes.Add(CATEGORY_ATTRIBUTE, category);

            //populate expected attributes
            childNode.FillNodeAttributes(childNodeInfo);

            parentNode.Nodes.Add(childNode);
            return childNode;
        }



        #endregion
    }

    #region Class EntitySelectionAppliedEventArgs
    /// <summary>
    /// Carries the leaf nodes that GetAllLeaves produced for the applied selection.
    /// </summary>
    public class EntitySelectionAppliedEventArgs : EventArgs {
        #region Properties

        public IEnumerable<RadTreeNode> Selection { get; set; }

        #endregion

        public EntitySelectionAppliedEventArgs(IEnumerable<RadTreeNode> selection) {
            this.Selection = selection;
        }
    }
    #endregion
}
