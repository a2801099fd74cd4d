/*
 * Topology picker built on the generic entity tree selection control. It supplies the topology
 * icon and expands the root node on the first request. After each load and each select click, it
 * switches the select button between an enabled and a disabled back image, depending on whether an
 * entity node is selected.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using IXVEVO.PC.BL.Tree;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class TopologyTreeSelectionControl : EntityTreeSelectionCtrl<ITopologiesTreeBL>
    {
        private readonly string IMAGE_ENTITY = "~/Images/OneVoice/ictb_topology_16.png";

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(Page, "TopologyTreeSelectionControl.ascx.js",
                                          this.ResolveUrl("~/ManageLoadTest/TopologyTreeSelectionControl.ascx.js"));

            if (!IsPostBack)
            {
                // An empty tree returns here, before the button state is set on the first request.
                if (EntityTreeView.Nodes == null || EntityTreeView.Nodes.Count == 0)
                    return;
                EntityTreeView.Nodes[0].Expanded = true;
            }
            SetEntitySelectionButtonState();
        }

        public override string EntityImage
        {
            get { return IMAGE_ENTITY; }
        }

        public override void SelectEntityBtn_Click(object sender, ImageClickEventArgs e)
        {
            base.SelectEntityBtn_Click(sender, e);
            SetEntitySelectionButtonState();
        }

        private void SetEntitySelectionButtonState()
        {
            // Only a selected node whose Category equals the Entity category name shows the
            // enabled image; any other node, or no selection, shows the disabled one.
            if (EntityTreeView.SelectedNode != null && EntityTreeView.SelectedNode.Category == TreeNodeCategory.Entity.ToString())
                SelectEntityBtn.ImageUrl = "~/Images/OneVoice/ictb_back_16.png";
            else
                SelectEntityBtn.ImageUrl = "~/Images/OneVoice/ictb_back_16_dis.png";
        }
    }
}
