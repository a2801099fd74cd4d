/*
 * Shows a tree of test-plan entities in a Telerik tree view. The root is built on the server on
 * the first request; deeper levels expand through the configured web service. Each node gets a
 * Folder or Entity category attribute, which EntityTreeExtensions.LeafNodes reads, and an icon
 * chosen by component type. The business-layer type is named as a string and resolved at runtime
 * into a generic TreeManager. GetNodes builds the child data for an expanded node from that type
 * name.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.Tree;
using IXVEVO.PC.BL.Tree.Model;
using IXVEVO.PC.BL.Tree.Util;
using IXVEVO.PC.Web.LoadTest;
using System;
using System.Collections.Generic;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class TestSetTreeSelection : System.Web.UI.UserControl
    {


        private static ILTLogger _logger = LTLogger.GetLogger(typeof(TestSetTreeSelection));

        public static string CATEGORY_ATTRIBUTE = "Category";

        public static string IMAGES_PATH = "/loadtest/Images/OneVoice/";
        public static string IMAGE_FOLDER = "ictb_folder_16.png";
        public static string IMAGE_EXPANDED_FOLDER = "ictb_folder_open_16.png";
        /// <summary>
        /// Keys are component types. Types not listed leave the node without an icon.
        /// </summary>
        public static Dictionary<string, string> imageSet = new Dictionary<string, string>
            {
                { "DB-TEST", "ictb_vugen_script_16.png" },
                { "QUICKTEST_TEST", "ictb_testqtp_16.png" },
                { "JMETER-TEST", "JMeter_script.png" },
                { "SERVICE-TEST", "ictb_st_script_16.png" },
                { "Monitor Profile", "ictb_monitor_16.png" },
                { "Monitor Over Firewall", "ictb_monitor_over_firewall_16.png" },
                { "Topology", "ictb_topology_16.png" }
            };

        /// <summary>
        /// Determines whether the node is a leaf or a folder
        /// </summary>
        public enum TreeNodeCategory
        {
            Folder,
            Entity
        };

        public bool MultipleSelect { get; set; }
        public int RootId { get; set; }
        public string WebServicePath { get; set; }
        public string WebServiceMethod { get; set; }
        public string EntityBL { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            EntityTreeView.WebServiceSettings.Path = WebServicePath;
            EntityTreeView.WebServiceSettings.Method = WebServiceMethod;

            // These assignments run on every load and replace any values set on the control
            // beforehand.
            EntityBL = "IXVEVO.PC.BL.Tree.ITestPlanTreeBL, IXVEVO.PC.BL";
            RootId = 2; //Root node id

            // The root is added only on the first request, so postbacks do not add it again.
            if (!IsPostBack)
            {
                LoadRootNodes();
            }
        }

        private void LoadRootNodes()
        {
            _logger.Entry("LoadRootNodes");
            Node planNode = GetTreeManager(EntityBL).GetTree(RootId, TreeDepth.Deep);
            RadTreeNode root = new RadTreeNode(planNode.Name, planNode.ID.ToString());
            root.ImageUrl = IMAGES_PATH + IMAGE_FOLDER;
            root.ExpandedImageUrl = IMAGES_PATH + IMAGE_EXPANDED_FOLDER;
            // The root expands through the web service, so its children come from the configured
            // method.
            root.ExpandMode = TreeNodeExpandMode.WebService;
            root.Attributes.Add(CATEGORY_ATTRIBUTE, TreeNodeCategory.Folder.ToString());
            root.FillNodeAttributes(planNode);
            EntityTreeView.Nodes.Add(root);

            _logger.Exit("LoadRootNodes");
        }

        private static ITreeManager GetTreeManager(string treeBLType)
        {
            _logger.Entry("GetTreeManager");
            ITreeManager treeManager = null;

            try
            {
                Type treeManagerType = typeof(TreeManager<>);
                // Type.GetType needs an assembly-qualified name such as the one set in Page_Load,
                // which yields TreeManager<ITestPlanTreeBL>. A name that does not resolve gives
                // null, and MakeGenericType then throws.
                Type treeBLInterface = Type.GetType(treeBLType);
                Type[] managerOf = new Type[] { treeBLInterface };
                // The "as" cast gives null if the constructed type does not implement
                // ITreeManager.
                treeManager = Activator.CreateInstance(treeManagerType.MakeGenericType(managerOf)) as ITreeManager;
            }
            catch (Exception)
            {
                // The exception propagates unchanged, so Exit is not logged on failure.
                throw;
            }

            _logger.Exit("GetTreeManager");
            return treeManager;
        }

        private static IList<Node> GetChildNodes(int treeNodeId, string treeBLType)
        {
            // reload tree content for every request 
            _logger.Entry("GetChildNodes");
            IList<Node> nodes = GetTreeManager(treeBLType).GetTree(treeNodeId, TreeDepth.Deep).Children;
            _logger.Exit("GetChildNodes");
            return nodes;
        }

        public static IEnumerable<RadTreeNodeData> GetNodes(RadTreeNodeData node, string treeBLType)
        {
            // The node value must hold the integer id written from ID.ToString(), otherwise
            // int.Parse throws. Because this is an iterator, the lookup runs only when enumeration
            // starts.
            foreach (var childNode in GetChildNodes(int.Parse(node.Value), treeBLType))
            {
                RadTreeNodeData radNode = new RadTreeNodeData();
                radNode.Text = childNode.Name;
                radNode.Value = childNode.ID.ToString();
                // A folder's children are loaded on demand through the web service when it is
                // expanded; a leaf has nothing to expand.
                radNode.ExpandMode = childNode.GetNodeCategory() == NodeCategory.Folder ? TreeNodeExpandMode.WebService : TreeNodeExpandMode.ClientSide;

                string fileName;
                // The icon is looked up by the child's COMPONENT type.
                if (imageSet.TryGetValue(childNode.Type.COMPONENT, out fileName) == true)
                    radNode.ImageUrl = IMAGES_PATH + fileName;

                // Setting the category here lets LeafNodes tell leaves from folders once the node
                // is in the tree.
                radNode.Attributes[CATEGORY_ATTRIBUTE] = childNode.GetNodeCategory().ToString();
                radNode.FillNodeAttributes(childNode);

                yield return radNode;
            }
        }
    }
}
