/*
 * Keeps the topology tree's selected node and the topology presenter's selected node in step on
 * each load, then hands that selection to client script. A node picked in the tree normally wins
 * and is pushed to the presenter. When the presenter's override flag is set, or the tree has no
 * selection, the presenter's node is pushed back into the tree instead and the flag is cleared.
 * The hidden field gets the chosen topology's Id, and client scripts get the control IDs and a
 * deferred click on the selected node.
 */
using System;
using System.Web;
using System.Web.Configuration;
using System.Web.UI;

using IXVEVO.PC.Web.Presentation;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.Layout;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using IXVEVO.PC.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
	public partial class Topologies : iPCViewControl
	{
		/// <summary>
		/// Default for hidTopologyId, which keeps it unless the selected node's Type is "topology".
		/// </summary>
		public const string NO_TOPOLOGY_SELECTED = "-2";

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
		}

		protected void Page_Load(object sender, EventArgs e)
		{
            this.TopologiesTreeControl.OnNodeClick = "updateTopologyPreviewPane";

			UpdateViewHeight();

			this.hidTopologyId.Value = Topologies.NO_TOPOLOGY_SELECTED;
			// The override flag lasts one load, because the else branch always resets it to false.
			if (!String.IsNullOrEmpty(this.TopologiesTreeControl.SelectedNodeUniqueId) && !Presenter.GetTopologyPresenter().OverrideUserSelectionTopology)
			{
                Presenter.GetTopologyPresenter().SetSelectedTopologyNode(this.TopologiesTreeControl.SelectedNodeUniqueId);
                var selectedTopologyNode = Presenter.GetTopologyPresenter().GetSelectedTopologyNode();
                if (selectedTopologyNode.Type == "topology")
                {
                    var selectedTopologyId = selectedTopologyNode.Id;
                    this.hidTopologyId.Value = selectedTopologyId.ToString();
                }
			}
			else
			{
                var selectedTopologyNode = Presenter.GetTopologyPresenter().GetSelectedTopologyNode();
                if (null != selectedTopologyNode)
				{
                    // For example, Type "topology" and Id 5 give the unique id "topology:5".
                    this.TopologiesTreeControl.SelectedNodeUniqueId = selectedTopologyNode.Type + ":" + selectedTopologyNode.Id;
				}
                Presenter.GetTopologyPresenter().OverrideUserSelectionTopology = false;
			}
					 
			// A fresh Guid key gives every registration its own key, so ScriptManager never drops
			// one as a duplicate of an earlier call.
			ScriptManager.RegisterStartupScript(this.Page, typeof(object), Guid.NewGuid().ToString(), @"angular.bootstrap(document.getElementById('topologyDiv'), ['ToplogyDesigner']);", true);

			// Publishes server-generated client IDs as global JavaScript variables so client
			// script can find these controls.
			ScriptManager.RegisterClientScriptBlock(this.Page, typeof(object), Guid.NewGuid().ToString(), "var DesignEditTopologyToolbarClientId = '" + this.DesignEditTopologyToolbar.ClientID + "';", true);
			ScriptManager.RegisterClientScriptBlock(this.Page, typeof(object), Guid.NewGuid().ToString(), "var TopologiesMainSplitterId = '" + this.RadSplitterTreeVsPreview.ClientID + "';", true);

			// Encoded twice: first the values inside the double-quoted call, then the whole call
			// as the single-quoted argument to SetPageLoadActions.
			string clickNodeCall = string.Format("TopologyPlanClickNode(\"{0}\",\"{1}\");", HttpUtility.JavaScriptStringEncode(this.TopologiesTreeControl.SelectedNodeUniqueId), HttpUtility.JavaScriptStringEncode(this.TopologiesTreeControl.TreeClientID));
			this.IPC.AddJavaScriptCode(string.Format("SetPageLoadActions('{0}');", HttpUtility.JavaScriptStringEncode(clickNodeCall)));

		}

		protected IXVEVO.PC.Web.Presentation.Api.IPresenter Presenter
		{
            get { return IPC.Presenter; }
		}

		private void UpdateViewHeight()
		{
			this.RadSplitterTreeVsPreview.Height = this.ViewHeight;
			// For example, a ViewHeight of 600 leaves the tree 560.
			this.TopologiesTreeControl.ExternalViewHeight = (this.ViewHeight - 40);// 40 = height of the search panel
        }
	}
}
