/*
 * Builds server-side tree pickers for a load-test page. A generic base control loads a two-level
 * tree from TreeManager<T> during Init and adds the root's children as folder or entity nodes.
 * Deeper levels are fetched when a folder is expanded, and EntitySelectionApplied is raised when
 * nodes are dropped or the select button is clicked. Three subclasses bind the base to specific
 * tree business types, supply the entity icon and, for scripts, a different root id. A separate
 * toolbar control turns one command into a delete event. Refresh clears the RadTreeView and
 * reloads it from the root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.Tree;
using IXVEVO.PC.BL.Tree.Model;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using Telerik.Web.UI;


namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public abstract class EntityTreeSelectionCtrl<T> : UserControl where T:ITreeBL
    {
        /// <summary>
        /// Default root id returned by QcTreeRootId; ScriptTreeSelectionControl overrides the
        /// property to return its own value.
        /// </summary>
        private const Int32 QC_TREE_ROOT_ID = 1;
        /// <summary>
        /// Static fields in a generic class are per closed type, so each T gets its own logger
        /// instance.
        /// </summary>
        protected static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(EntityTreeSelectionCtrl<T>));
	    /// <summary>
	    /// ClearQCEntityTree and GetQCEntityTree tolerate this being null, but the click, expand
	    /// and drop handlers dereference it directly.
	    /// </summary>
	    protected RadTreeView EntityTreeView;
        /// <summary>
        /// Values are stored as strings in RadTreeNode.Category; FireEntitySelectionApplied
        /// compares against Entity.ToString() to reject folders in single-select mode.
        /// </summary>
        public enum TreeNodeCategory
        {
            Folder,
            Entity
        }
        protected UpdatePanel SelectEntityTreeUpdatePanel;
        /// <summary>
        /// The selected-state image for folders is derived from this path by GetSelectedImage, so
        /// it must follow its naming pattern.
        /// </summary>
        protected string IMAGE_FOLDER = "~/Images/SVG/Default/default_folder.svg";
        protected string IMAGE_EXPANDED_FOLDER = "~/Images/SVG/Default/default_folder-open.svg";
        private readonly string IMAGE_ENTITY = "~/Images/bullet_blue.png";

        private static string SelectedNodesEmptyMsg
        {
            get { return Resources.EntityTreeSelectionCntrl_SelectedNodesEmptyMsg; }
        }
        
        /// <summary>
        /// Adds only the direct children, one node each, without recursion; deeper levels arrive
        /// later through ExpandTreeNode.
        /// </summary>
        private void AddChildNodesToTree(Node treeTestBase, IRadTreeNodeContainer newNode)
        {
            var enumerator = treeTestBase.Children.GetEnumerator();
            while (enumerator.MoveNext())
            {
                Node node = enumerator.Current;
                CreateTreeNode(node, newNode);
            }
        }

        /// <summary>
        /// Example: "~/Images/SVG/Default/default_folder.svg" has last segment
        /// "default_folder.svg"; Substring(8) drops "default_" giving
        /// "~/Images/SVG/Selected/selected_folder.svg". Non-.svg paths come back unchanged.
        /// </summary>
        protected static string GetSelectedImage(string imageUrl)
        {
            var segments = imageUrl.Split('/');
            var lastSegment = segments.Last();
            if (imageUrl.EndsWith(".svg"))
            {
                // An .svg file name shorter than eight characters makes Substring throw
                // ArgumentOutOfRangeException.
                return string.Format("~/Images/SVG/Selected/selected_{0}", lastSegment.Substring(8));
            }
            return imageUrl;
        }

        /// <summary>
        /// Folder nodes get ServerSide expand mode so expanding them posts back to
        /// EntityTreeView_NodeExpand; entity nodes keep the default mode and take the virtual
        /// EntityImage icon. The node value is the ID as a string, parsed back later.
        /// </summary>
        private void CreateTreeNode(Node entitiesObject, IRadTreeNodeContainer entitiesTree)
        {
            RadTreeNode newTreeNode = new RadTreeNode(entitiesObject.Name, entitiesObject.ID.ToString());
            if (entitiesObject is Folder)
            {
                newTreeNode.ImageUrl = IMAGE_FOLDER;
                newTreeNode.SelectedImageUrl = GetSelectedImage(IMAGE_FOLDER);
                newTreeNode.ExpandedImageUrl = IMAGE_EXPANDED_FOLDER;
                newTreeNode.ExpandMode = TreeNodeExpandMode.ServerSide;
                newTreeNode.Category = TreeNodeCategory.Folder.ToString();
            }
            else
            {
                newTreeNode.ImageUrl = EntityImage;
                newTreeNode.SelectedImageUrl = GetSelectedImage(EntityImage);
                newTreeNode.Category = TreeNodeCategory.Entity.ToString();
            }

            entitiesTree.Nodes.Add(newTreeNode);
        }

        /// <summary>
        /// Raised only through FireEntitySelectionApplied, which filters empty selections and
        /// folders.
        /// </summary>
        public event EventHandler<EntitySelectionAppliedEventArgs> EntitySelectionApplied;

        //EntityImage property is set into icon image of each node on the tree
        public virtual string EntityImage
        {
            get
            {
                return IMAGE_ENTITY;
            }
        }

        /// <summary>
        /// Id of the node the tree is loaded from; virtual so a subclass can start from a different
        /// subtree.
        /// </summary>
        public virtual int QcTreeRootId
        {
            get
            {
                return QC_TREE_ROOT_ID;
            }
        }

        /// <summary>
        /// get each selected item in the tree with its name and id.
        /// </summary>
        /// <param name="selectedNodes">a collection of selected nodes in tree</param>
        /// <returns>a map of <b>key</b> (int): node id and <b>value</b> (the node name)</returns>
        private static IDictionary<int, string> GetSelectedNodesMap(ICollection<RadTreeNode> selectedNodes)
        {
            // Null throws with the resource message; an empty collection simply yields an empty
            // map.
            if (selectedNodes == null)
            {
                throw new ApplicationException(SelectedNodesEmptyMsg);
            }

            IDictionary<int, string> selectedNodeMap = new Dictionary<int, string>(selectedNodes.Count);
            foreach (RadTreeNode treeNode in selectedNodes)
            {
                // Convert.ToInt16 throws OverflowException for ids outside -32768..32767, and
                // Dictionary.Add throws ArgumentException if two nodes share an id.
                selectedNodeMap.Add((int)System.Convert.ToInt16(treeNode.Value), treeNode.Text);
            }

            return selectedNodeMap;
        }

        /// <summary>
        /// Loads the tree before Page_Load, so a subclass's first-load Page_Load finds the root and
        /// can expand it.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            GetQCEntityTree();
        }

        /// <summary>
        /// Clearing first prevents a second root being appended, since GetQCEntityTree attaches
        /// children to Nodes[0]; Update then re-renders the update panel after an asynchronous
        /// postback.
        /// </summary>
        public virtual void RefreshBtn_Click(object sender, ImageClickEventArgs e)
        {
            ClearQCEntityTree();
            GetQCEntityTree();
            if (EntityTreeView.Nodes != null && EntityTreeView.Nodes.Count > 0)
            {
                // Nodes[0] is the root just added by GetQCEntityTree.
                EntityTreeView.Nodes[0].Expanded = true;
            }

            SelectEntityTreeUpdatePanel.Update();
        }

        protected void ClearQCEntityTree()
        {
            if (EntityTreeView != null)
                EntityTreeView.Nodes.Clear();
        }

        /// <summary>
        /// Fetches the root with TwoLevels depth and builds the root node by hand as a folder. Any
        /// exception is logged and swallowed, leaving the tree empty or partly filled, and the exit
        /// is logged in every case.
        /// </summary>
        protected void GetQCEntityTree()
        {
            try
            {
                if (EntityTreeView != null)
                {
                    var treeManager = new TreeManager<T>();
                    Node rootNodes = treeManager.GetTree(QcTreeRootId, TreeDepth.TwoLevels);
                    RadTreeNode root = new RadTreeNode(rootNodes.Name, rootNodes.ID.ToString())
                    {
                        ImageUrl = IMAGE_FOLDER,
                        ExpandedImageUrl = IMAGE_EXPANDED_FOLDER,
                        SelectedImageUrl = GetSelectedImage(IMAGE_FOLDER),
                        Category = TreeNodeCategory.Folder.ToString()
                    };
                    EntityTreeView.Nodes.Add(root);
                    // Assumes the tree was empty before the root was added; otherwise the children
                    // would attach to an older first node.
                    AddChildNodesToTree(rootNodes, EntityTreeView.Nodes[0]);                
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
            }
            finally
            {
                _logger.Exit("GetQCEntityTree");
            }
        }
        
        /// <summary>
        /// Loads the level below the node and appends it. Switching to ClientSide afterwards means
        /// later expand and collapse run in the browser, with no further NodeExpand request and no
        /// duplicate fetch of the same children.
        /// </summary>
        protected void ExpandTreeNode(RadTreeNode expandedNode)
        {
            var treeManager = new TreeManager<T>();
            // Value holds the ID string set when the node was created.
            int nodeId = Convert.ToInt32(expandedNode.Value);
            EntityTreeControl.AddNodesToTree(treeManager.GetTree(nodeId, TreeDepth.NextLevel), expandedNode);
            
            expandedNode.Expanded = true;
            expandedNode.ExpandMode = TreeNodeExpandMode.ClientSide;
        }

        public virtual void EntityTreeView_NodeExpand(object sender, RadTreeNodeEventArgs e)
        {
            ExpandTreeNode(e.Node);
        }

        /// <summary>
        /// Uses the dragged nodes rather than the tree's current selection.
        /// </summary>
        public virtual void EntityTreeView_Drop(object sender, RadTreeNodeDragDropEventArgs e)
        {
            FireEntitySelectionApplied(e.DraggedNodes);
        }

        public virtual void SelectEntityBtn_Click(object sender, ImageClickEventArgs e)
        {
            FireEntitySelectionApplied(EntityTreeView.SelectedNodes);
        }

        /// <summary>
        /// Constructs an event args of type EntitySelectionAppliedEventArgs with the nodes selected in tree
        /// and sends it to the subscriber of this event.
        /// </summary>
        /// <param name="selectedNodes">list of selected tree nodes</param>
        private void FireEntitySelectionApplied(IList<RadTreeNode> selectedNodes)
        {
            // Does nothing when there is no subscriber or the list is null or empty. With
            // MultipleSelect every node, folders included, is passed on; otherwise the event fires
            // only when the first node is an entity, so picking a folder is silently ignored.
            if (EntitySelectionApplied != null && selectedNodes != null && selectedNodes.Count > 0)
            {
               if(EntityTreeView.MultipleSelect)
               {
                   EntitySelectionApplied(this, new EntitySelectionAppliedEventArgs(selectedNodes));
               }
              
               
               else if (selectedNodes[0].Category == TreeNodeCategory.Entity.ToString())
                {
                    EntitySelectionApplied(this, new EntitySelectionAppliedEventArgs(selectedNodes));
                }              
            }
        }
    }

    /// <summary>
    /// Binds the base tree to IMonitorsOverFirewallTreeBL with the default root id and only changes
    /// the entity icon.
    /// </summary>
    public class MonitorOfwTreeSelectionControl : EntityTreeSelectionCtrl<IMonitorsOverFirewallTreeBL>
    {
        protected Panel EntityTreePanel;
	    protected UpdatePanel UpdatePanelToolbar;
        protected ImageButton SelectEntityBtn;
        protected ImageButton _imgRefresh;
        protected ImageButton CloseEntitySelectionPanelBtn;
        protected Label filterLabel;
        protected RadAjaxPanel RadAjaxTreePanel;
        protected RadAjaxLoadingPanel TreeLoadingPanel;
        protected AjaxControlToolkit.CollapsiblePanelExtender MonOfw_EntityTreeCollapsible;

        /// <summary>
        /// On first load the root is expanded; when the tree is empty on first load, the early
        /// return also skips the button images below.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack) 
            {
                if (EntityTreeView.Nodes == null || EntityTreeView.Nodes.Count == 0)
                    return;
                EntityTreeView.Nodes[0].Expanded = true;
            }

            // Reached on every postback and on a first load with a non-empty tree.
            _imgRefresh.ImageUrl = Images.ConstImages.Refresh;
            CloseEntitySelectionPanelBtn.ImageUrl = Images.ConstImages.Delete;
            SelectEntityBtn.ImageUrl = Images.ConstImages.MoveLeft;

        }

        public override string EntityImage
        {
            get
            {
                return Images.ConstImages.MOFProfileIcon;
            }
        }
    }

    /// <summary>
    /// Toolbar whose only server action is raising OnDeleteProfile.
    /// </summary>
    public class MonitorProfileToolbarControl : ManageLoadTestUserControlBase
    {
        protected UpdatePanel MonitorProfileToolbarUpdatePanel;
        protected RadToolBar monitorsToolbar;
        protected RadToolBarButton selMP;
        protected RadToolBarButton selectAgent;
        protected RadToolBarButton viewMonitors;
        protected RadToolBarButton disassociateMonitor;

        public event EventHandler OnDeleteProfile;

        protected void Page_Load(object sender, EventArgs e)
        {
            TelerikSkinManagerUtility.RegisterTelerikSkin(Page, monitorsToolbar.GetType());

            // Items are read by position, so the toolbar must have at least four items in this
            // order.
            RadToolBarItem profileItem = monitorsToolbar.Items[0];
            RadToolBarItem selectItem = monitorsToolbar.Items[1];
            RadToolBarItem viewItem = monitorsToolbar.Items[2];
            RadToolBarItem removeItem = monitorsToolbar.Items[3];

            SetImage(profileItem, Images.ConstImages.MonitorProfileIcon);
            SetImage(selectItem, Images.ConstImages.MOFProfileIcon);
            SetImage(viewItem, Images.ConstImages.ViewSelected);
            SetImage(removeItem, Images.ConstImages.RemoveSelected);
        }

        /// <summary>
        /// The clicked item must be a RadToolBarButton or the cast throws InvalidCastException.
        /// Matching is case-insensitive through ToLower, and any command other than
        /// "disassociatemonitors" is ignored.
        /// </summary>
        protected void OnButtonClick(object sender, RadToolBarEventArgs e)
        {
            string commandName = ((RadToolBarButton)e.Item).CommandName;
            if (String.IsNullOrEmpty(commandName))
                return;
            string command = commandName.ToLower();

            if (command == "disassociatemonitors")
            {
                if (OnDeleteProfile != null)  
                    OnDeleteProfile(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Binds the base tree to IMonitorProfilesTreeBL with the default root id; Page_Load follows
    /// the same first-load rule as the other subclasses.
    /// </summary>
    public class MonitorProfileTreeSelectionControl : EntityTreeSelectionCtrl<IMonitorProfilesTreeBL>
    {
        protected Panel EntityTreePanel;
	    protected UpdatePanel UpdatePanelToolbar;
        protected ImageButton SelectEntityBtn;
        protected ImageButton _imgRefresh;
        protected ImageButton CloseEntitySelectionPanelBtn;
        protected Label filterLabel;
        protected RadAjaxPanel RadAjaxTreePanel;
        protected RadAjaxLoadingPanel TreeLoadingPanel;
        protected AjaxControlToolkit.CollapsiblePanelExtender MonProfile_EntityTreeCollapsible;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack) 
            {
                if (EntityTreeView.Nodes == null || EntityTreeView.Nodes.Count == 0)
                    return;
                EntityTreeView.Nodes[0].Expanded = true;
            }

            _imgRefresh.ImageUrl = Images.ConstImages.Refresh;
            CloseEntitySelectionPanelBtn.ImageUrl = Images.ConstImages.Delete;
            SelectEntityBtn.ImageUrl = Images.ConstImages.MoveLeft;

        }

        public override string EntityImage
        {
            get
            {
                return Images.ConstImages.MonitorProfileIcon;
            }
        }
    }

    public class ScriptTreeSelectionControl : EntityTreeSelectionCtrl<IScriptTreeBL>
    {
        /// <summary>
        /// Separate from the base's private constant; it takes effect only through the QcTreeRootId
        /// override below.
        /// </summary>
        private const Int32 QC_TREE_ROOT_ID = 2;
        protected Panel EntityTreePanel;
	    protected UpdatePanel UpdatePanelScriptsToolbar;
        protected ImageButton SelectEntityBtn;
        protected ImageButton _imgRefresh;
        protected ImageButton CloseEntitySelectionPanelBtn;
        protected Label filterLabel;
        protected RadAjaxPanel RadAjaxTreePanel;
        protected RadAjaxLoadingPanel TreeLoadingPanel;
        protected AjaxControlToolkit.CollapsiblePanelExtender EntityTreeCollapsible;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack) 
            {
                if (EntityTreeView.Nodes == null || EntityTreeView.Nodes.Count == 0)
                    return;
                EntityTreeView.Nodes[0].Expanded = true;
            }
            // Height is the session value plus 50 pixels, e.g. "400" gives 450px. A missing key
            // throws NullReferenceException and a non-integer throws FormatException, except on a
            // first load with an empty tree, where the early return skips this line.
            EntityTreeView.Height = Unit.Pixel(Int32.Parse(Session["schedulerContainerHeight"].ToString()) + 50);
            //Setting Tree buttons 
            _imgRefresh.ImageUrl = Images.ConstImages.Refresh;
            CloseEntitySelectionPanelBtn.ImageUrl = Images.ConstImages.Delete;
            SelectEntityBtn.ImageUrl = Images.ConstImages.MoveLeft;

        }

        /// <summary>
        /// Makes GetQCEntityTree and RefreshBtn_Click load this control's tree from root 2 instead
        /// of the base default.
        /// </summary>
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
                return Images.ConstImages.VugenScriptIcon;
            }
        }
    }     
}
