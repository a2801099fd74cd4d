/*
 * Lets a user associate a topology with the current load test, show it in a designer, or clear it.
 * On first load the page reads the stored topology from LoadTestObject and either shows it, marks
 * it as deleted, or clears it. Later changes arrive through the tree selection event or through
 * postback commands. ShowTopology and ClearTopology keep LoadTestObject.Topology and the
 * hidTopologyId hidden field in step, and Update then refreshes the pane title and queues the
 * client scripts that reload the designer. Two static web methods serve tree nodes and clear the
 * topology of a test given its id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.BL.Tree;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Workload;
using Telerik.Web.UI;
using IXVEVO.PC.Web.UI.WebControls;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;
using IXVEVO.PC.Web.UI.UserSite.Templates;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.BL;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.Web.UI.UserSite.Extensions;
using IXVEVO.PC.Common.Enums;
using IXVEVO.PC.Platform.Common;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class TopologyPage : ManageLoadTestBase, IPostBackCommandTarget
    {
        /// <summary>
        /// Compared against LoadTestObject.ActiveTab in Render to decide whether the page produces
        /// any output.
        /// </summary>
        private const string TOPOLOGY_TAB_NAME = "topology";

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Subscribing during init links tree selections to OnAssociateTopology, which replaces
            // the current topology.
            _uiTopologyTreeSelectionControl.EntitySelectionApplied += OnAssociateTopology;
        }

        private void UpdateContentPaneTitle(string topologyName)
        {
            // When the master is not this template, the title stays unchanged.
            if (Master is EntityTreeSelectionAjaxTemplate)
            {
                // A null or empty name falls back to the translated placeholder text.
                if (string.IsNullOrEmpty(topologyName))
                {

                    topologyName = Translate("Notopologyselected");
                }
                var headerText = string.Format("{0} {1}",
                                               Translate("Topology:"),
                                               topologyName);
                ((EntityTreeSelectionAjaxTemplate) Master).UpdateContentPaneTitle(headerText);
                ((EntityTreeSelectionAjaxTemplate) Master).SlidingPaneTitle = Translate("associateTopologyResource1.Text");
                
                ((EntityTreeSelectionAjaxTemplate)Master).DisableDock = true;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(Page, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(Page, "EntityTreeControl.js", ResolveUrl("~/ManageLoadTest/Controls/EntityTreeControl.js"));
            PageHeaderManager.RegisterJavascriptInclude(Page, "Versioning.js", ResolveUrl("~/ManageLoadTest/Versioning.js"));

            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadWindow));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadSplitter));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar), Skins.Dark);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTreeView), Skins.Light);

            PageHeaderManager.RegisterStylesheetLink(this,
                "WorkLoad.css",
                ResolveUrl("~/ManageLoadTest/Workload/WorkLoad.css"),
                true);

            // This runs on every request, postbacks included, because it sits outside the
            // IsPostBack check.
            ucHelpButton = LoadControl("~/ManageLoadTest/Workload/WorkloadToolBarTop.ascx") as WorkloadToolbarTop;
            ucHelpButton.ShowOptions = false;

            ((EntityTreeSelectionAjaxTemplate)Master).UpdateContentPaneRight(ucHelpButton);

            // Initial state is set only on first load; after that, events and commands change it.
            if (!Page.IsPostBack)
            {
                var topologyId = LoadTestObject.Topology.ID;
                // There are three cases: an id of 0 clears the topology, an existing nonzero id
                // shows it, and a nonzero id whose topology no longer exists sets -1 and shows the
                // deleted message.
                if (topologyId != 0)
                {
                    if(LoadTestObject.Topology.Exists)
                    {
                        ShowTopology(topologyId, LoadTestObject.Topology.Name);
                        Update();
                    }
                    else
                    {
                        // -1 marks a deleted topology, while "0" means no topology.
                        hidTopologyId.Value = "-1";
                        Update(Translate("TopologyWasDeleted"),-1);
                    }
                }
                else
                {
                    ClearTopology();
                    Update();
                }
            }

            // Registered on every request, so postback commands from the button reach
            // HandlePostBackCommand.
            _uiCommandButton.RegisterCommandTarget(this);

            // Items are picked by position, so reordering the toolbar markup changes which button
            // gets which image; index 2 is left untouched.
            var toolAssociateTopology = groupsToolbar.Items[0];
            var toolDisAssociateTopology = groupsToolbar.Items[1];
            var ToolZoomIn = groupsToolbar.Items[3];
            var toolZoomOut = groupsToolbar.Items[4];
            var toolFit = groupsToolbar.Items[5];

            SetImage(toolAssociateTopology, "~/Images/SVG/Default/default_export-topologies.svg");
            SetImage(toolDisAssociateTopology, ConstImages.Delete);
            SetImage(ToolZoomIn, "~/Images/SVG/Default/default_zoom-in.svg");
            SetImage(toolZoomOut, "~/Images/SVG/Default/default_zoom-out.svg");
            SetImage(toolFit, "~/Images/SVG/Default/default_zoom-actual.svg");
        }

        protected override IEnumerable<Control> ControlsToDisable
        {
            get
            {
                return AllControls;
            }
        }
        

        protected override void Render(HtmlTextWriter writer)
        {
            // On any other tab, nothing is written, but the page lifecycle still runs.
            if (LoadTestObject.ActiveTab.Equals(TOPOLOGY_TAB_NAME))
            {
                base.Render(writer);
            }
        }

        private void OnAssociateTopology(object sender, EntitySelectionAppliedEventArgs e)
        {
            ClearTopology();

            // The first selected node whose value is not "0" is used; if there is none, the
            // topology stays cleared.
            var treeNode = e.Selection.FirstOrDefault(item => !item.Value.Equals("0"));
            if (treeNode != null)
            {
                // Setting Exists makes later first loads take the show branch instead of the
                // deleted one.
                LoadTestObject.Topology.Exists = true; 
                ShowTopology(int.Parse(treeNode.Value), treeNode.Text);
            }
            
            Update();
        }

        /// <summary>
        /// Stores both the id and the name on the test object and mirrors the id as a string in the
        /// hidden field for client scripts.
        /// </summary>
        protected void ShowTopology(int topID, string topName)
        {
            LoadTestObject.Topology.ID = topID;
            LoadTestObject.Topology.Name = topName;
            var topologyId = Convert.ToString(topID);
            hidTopologyId.Value = topologyId;
        }

        protected void ClearTopology()
        {
            LoadTestObject.Topology.ClearTopology();
            hidTopologyId.Value = "0";
        }

        private void Update(string topologyName = null, int? topologyId = null)
        {
            // The optional arguments override the stored values, so in the deleted case the title
            // shows the message and the designer receives -1.
            UpdateContentPaneTitle(topologyName ?? LoadTestObject.Topology.Name);
            // A new GUID key each time means the two scripts never replace one another.
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), "thisPageController.onLoad();", true);
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), string.Format("reInitDesigner({0});", topologyId ?? LoadTestObject.Topology.ID), true);
        }

        public void HandlePostBackCommand(string commandButtonId, string command, string parameters)
        {
            switch (command)
            {
                // SetTopologyId falls through to the parsing below, ResetTopologyId returns early,
                // and any other command throws.
                case "SetTopologyId":
                    break;
                case "ResetTopologyId":
                    ClearTopology();
                    Update();
                    return;
                default:
                    throw new Exception(string.Format("The '{0}' PostBack Command is not implemented.", command));
            }

            int topologyId = 0;
            string topologyName = string.Empty;
            // Parameters are read as "id&name", split at the first "&": "42&Main Site" gives id 42
            // and the name "Main Site". Empty parameters leave the id at 0.
            if (!string.IsNullOrEmpty(parameters))
            {
                int intIndex = parameters.IndexOf("&");
                string strtopologyID = parameters.Substring(0, intIndex);
                topologyName = parameters.Substring(intIndex + 1);
                topologyId = Convert.ToInt32(strtopologyID);
            }

            // An id of 0, from empty parameters or an explicit 0, clears the topology instead of
            // showing it.
            if (topologyId != 0)
            {
                LoadTestObject.Topology.Exists = true;
                ShowTopology(topologyId, topologyName);
            }
            else
            {
                ClearTopology();
            }
            Update();
        }

        public string HandleCallBackCommand(string commandButtonId, string command, string parameters)
        {
            throw new NotSupportedException();
        }

        [WebMethod]
        public static IEnumerable<RadTreeNodeData> GetNodes(RadTreeNodeData node)
        {
            // Passes the topologies tree BL interface name so the shared tree control loads
            // topology nodes.
            return EntityTreeControl.GetNodes(
                node, 
                typeof(ITopologiesTreeBL).AssemblyQualifiedName);
        }

        [WebMethod]
        public static bool Clear(int testId)
        {
            try
            {
                // This acts on the design load test looked up by testId, not on this page's
                // LoadTestObject, and any exception is reported as false.
                var ldManger = DesignLoadTestManager.GetDesignLoadTest(testId);

                ldManger.Topology.ClearTopology();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
