/*
 * A dialog that shows a two-level tree (one mapping leaf, two grouping leaves) and switches
 * between three user controls in a placeholder, one per leaf. OnInit rebuilds the tree and reloads
 * all three controls on every request, giving each control an ID equal to its leaf's node value.
 * Page_Load then makes visible only the control named by the hidden field hidSelectedNode. On a
 * first request, or when no leaf is selected, the selectedNode query-string value picks the
 * default leaf. Save passes the click to the visible control's Map or Group action, chosen by the
 * same hidden value, unless the dashboard permissions deny editing.
 */
using Telerik.Web.UI;
using IXVEVO.PC.Web.UI.UserSite.Properties;

using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using IXVEVO.PC.PAL.PresentationModel;

namespace IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs
{
    public class QuickMeasurementsMapping : PALPageBase
    {
        /// <summary>
        /// Each of these values is used both as a leaf node's value and as the ID of the matching
        /// user control, so one string finds both.
        /// </summary>
        private const String TREE_NODE_MAPPING_VALUE = "Mapping";
        private const String TREE_NODE_LT_GROUPING_VALUE = "LTGruping";
        private const String TREE_NODE_P_GROUPING_VALUE = "ProductionGrouping";

        protected UpdatePanel TreeUpdatePanel;
        protected RadTreeView RadTreeView1;
        protected PlaceHolder ControlsPlaceHolder;
        protected Label lblCreateMessagesTitle;
        protected Label lblGeneralNote;
        protected HiddenField hidSelectedNode;
        protected UpdatePanel UpdatePanelButtons;
        protected HtmlGenericControl divActionsPane;
        protected HelpButton btnHelp;
        protected Button btnSave;
        protected Button btnCancel;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Removes any nodes already present, so the fixed tree built next is the whole tree.
            RadTreeView1.Nodes.Clear();
            BuildTree();
            // The controls are created during Init with the same IDs on each request, so ASP.NET
            // can restore their view state and route postback events to them.
            LoadCntls();
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            RegisterJavaScriptAndSkins();

	        // A default leaf is chosen only on the first request or when a postback arrives with
	        // no second-level node selected.
	        if (!IsPostBack || !IsNodeSelected())
            {
				if (RadTreeView1.Nodes.Count > 0)
				{
					// "1" selects the testing grouping leaf and records its value in the hidden
					// field. Any other value selects the mapping leaf and leaves the hidden field
					// as it is.
					if (this.FirstOpenSelectedTab == "1")
					{
						RadTreeView1.Nodes[1].Nodes[0].Selected = true;
						this.HidSelectedNode.Value = TREE_NODE_LT_GROUPING_VALUE;
					}
					else
					{
						RadTreeView1.Nodes[0].Nodes[0].Selected = true;
					}
				}
			}                
            
            // If the hidden value is none of the three constants, this call changes nothing and no
            // control is made visible here.
            LoadControlByTreeNode(HidSelectedNode.Value);

            SetToolBarStatus();
        }

        private void BuildTree()
        {
            // The root's value is its translated text, not one of the constants, so it never
            // selects a control.
            RadTreeNode mappingTreeNode = new RadTreeNode(Translate("TreeNodeMapping"), Translate("TreeNodeMapping"));
            mappingTreeNode.Expanded = true;
            mappingTreeNode.AllowDrag = false;
			RadTreeNode transactions = new RadTreeNode(Translate("TreeNodeTransactions"), TREE_NODE_MAPPING_VALUE);
			mappingTreeNode.AllowDrag = false;
			mappingTreeNode.Nodes.Add(transactions);
            RadTreeView1.Nodes.Add(mappingTreeNode);

            RadTreeNode groupingTreeNode = new RadTreeNode(Translate("TreeNodeGrouping"), Translate("TreeNodeGrouping"));
            groupingTreeNode.Expanded = true;
            groupingTreeNode.AllowDrag = false;
			RadTreeNode testing = new RadTreeNode(Translate("TreeNodeTesting"), TREE_NODE_LT_GROUPING_VALUE);
			groupingTreeNode.AllowDrag = false;
			groupingTreeNode.Nodes.Add(testing);
			RadTreeNode production = new RadTreeNode(Translate("TreeNodeProduction"), TREE_NODE_P_GROUPING_VALUE);
			groupingTreeNode.AllowDrag = false;
			groupingTreeNode.Nodes.Add(production);
            RadTreeView1.Nodes.Add(groupingTreeNode);            
        }

        private void LoadCntls()
        {
            ControlsPlaceHolder.Controls.Clear();

            // Giving the control an ID equal to the node value is what lets
            // FindControl(selectedNode) return it later.
            Control mappingControl = Page.LoadControl("QuickMeasurementsMappingControl.ascx");
            mappingControl.ID = TREE_NODE_MAPPING_VALUE;
            ControlsPlaceHolder.Controls.Add(mappingControl);

            // The same .ascx is loaded twice. GroupingType tells the copies apart: TRANSACTION for
            // the testing leaf, PAGE for the production leaf.
            Control transactionsGroupingControl = Page.LoadControl("MeasurementsGroupingControl.ascx");
            transactionsGroupingControl.ID = TREE_NODE_LT_GROUPING_VALUE;
            ((MeasurementsGroupingControl)transactionsGroupingControl).GroupingType = IXVEVO.PC.PAL.Model.DataType.TRANSACTION;
            ControlsPlaceHolder.Controls.Add(transactionsGroupingControl);

            Control pagesGroupingControl = Page.LoadControl("MeasurementsGroupingControl.ascx");
            pagesGroupingControl.ID = TREE_NODE_P_GROUPING_VALUE;
            ((MeasurementsGroupingControl)pagesGroupingControl).GroupingType = IXVEVO.PC.PAL.Model.DataType.PAGE;
            ControlsPlaceHolder.Controls.Add(pagesGroupingControl);

            // All three start hidden, and LoadControlByTreeNode shows the selected one.
            mappingControl.Visible = false;
            transactionsGroupingControl.Visible = false;
            pagesGroupingControl.Visible = false;
        }

        private void LoadControlByTreeNode(String selectedNode)
        {
            // Only the three known leaf values switch controls. Any other value leaves visibility
            // and the Save text unchanged.
            if (selectedNode.Equals(TREE_NODE_MAPPING_VALUE) ||
                selectedNode.Equals(TREE_NODE_LT_GROUPING_VALUE) || selectedNode.Equals(TREE_NODE_P_GROUPING_VALUE))
            {
                // Hiding every child first ensures exactly one control is visible after the next
                // line.
                foreach (Control c in ControlsPlaceHolder.Controls)
                {
                    c.Visible = false;
                }

                ControlsPlaceHolder.FindControl(selectedNode).Visible = true;

                // Updating the button panel keeps the Save caption matched to the control just
                // shown during partial postbacks.
                UpdateButton(selectedNode);
            }
        }

        private void UpdateButton(String selectedNode)
        {
            if (selectedNode.Equals(TREE_NODE_MAPPING_VALUE))
            {
                btnSave.Text = this.Translate("ButtonTextMap");
            }
            else if ((selectedNode.Equals(TREE_NODE_LT_GROUPING_VALUE)) || (selectedNode.Equals(TREE_NODE_P_GROUPING_VALUE)))
            {
                btnSave.Text = this.Translate("ButtonTextGroup");
            }

            // Refreshes the buttons' UpdatePanel so the new caption is sent back in an
            // asynchronous postback.
            UpdatePanelButtons.Update();
        }

        /// <summary>
        /// The action is chosen from the hidden field, not the tree selection. The 'as' casts with
        /// null checks mean a missing or differently typed control makes the click do nothing.
        /// </summary>
        protected void btnSave_Click(Object sender, EventArgs e)
        {
            if (HidSelectedNode.Value.Equals(TREE_NODE_MAPPING_VALUE))
            {
                QuickMeasurementsMappingControl mappingControl = ControlsPlaceHolder.FindControl(HidSelectedNode.Value) as QuickMeasurementsMappingControl;
                if (mappingControl != null)
                {
                    mappingControl.MapButtonClicked();
                }
            }
            else if ((HidSelectedNode.Value.Equals(TREE_NODE_LT_GROUPING_VALUE)) || (HidSelectedNode.Value.Equals(TREE_NODE_P_GROUPING_VALUE)))
            {
                MeasurementsGroupingControl groupingControl = ControlsPlaceHolder.FindControl(HidSelectedNode.Value) as MeasurementsGroupingControl;
                if (groupingControl != null)
                {
                    groupingControl.GroupButtonClicked();
                }
            }
        }

        protected void btnClose_Click(Object sender, EventArgs e)
        {
            // A new GUID key on each call stops ASP.NET from treating the startup script as a
            // duplicate. The script refreshes the opener's UI and then closes the RadWindow.
            ScriptManager.RegisterStartupScript(Page, this.Page.GetType(), Guid.NewGuid().ToString(), "GetRadWindow().BrowserWindow.refreshUIAfterAddingItem();GetRadWindow().Close();", true);
        }

        /// <summary>
        /// Every node click refreshes all three controls, not only the one for the clicked node.
        /// The direct casts require all three controls to be present.
        /// </summary>
        protected void RadTreeView1_NodeClick(object sender, RadTreeNodeEventArgs e)
        {
            ((QuickMeasurementsMappingControl)ControlsPlaceHolder.FindControl(TREE_NODE_MAPPING_VALUE)).UpdateControl();
            ((MeasurementsGroupingControl)ControlsPlaceHolder.FindControl(TREE_NODE_LT_GROUPING_VALUE)).UpdateControl();
            ((MeasurementsGroupingControl)ControlsPlaceHolder.FindControl(TREE_NODE_P_GROUPING_VALUE)).UpdateControl();
        }

        /// <summary>
        /// Only second-level (leaf) nodes are checked, so a selected root node counts as no
        /// selection.
        /// </summary>
        private Boolean IsNodeSelected()
        {
            foreach (RadTreeNode parentNode in RadTreeView1.Nodes)
            {
                foreach (RadTreeNode node in parentNode.Nodes)
                {
                    if (node.Selected)
                        return true;
                }
            }
            return false;
        }

        protected HiddenField HidSelectedNode
        {
            get { return hidSelectedNode; }
        }

        /// <summary>
        /// Registers the Telerik skins, the stylesheet and the page and control scripts on each
        /// load, including postbacks.
        /// </summary>
        private void RegisterJavaScriptAndSkins()
        {
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar), Skins.Default);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTreeView));
			TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadListBox));
			TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTabStrip));
			TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox));

            PageHeaderManager.RegisterStylesheetLink(this, "styles.css", ResolveUrl("~/PCWeb/styles.css"), true);
            PageHeaderManager.RegisterJavascriptInclude(this, "QuickMeasurementsMapping.aspx.js", this.ResolveUrl("~/PAL/Dialogs/QuickMeasurementsMapping.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "QuickMeasurementsMappingControl.ascx.js", this.ResolveUrl("~/PAL/Dialogs/QuickMeasurementsMappingControl.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "MeasurementsGroupingControl.ascx.js", this.ResolveUrl("~/PAL/Dialogs/MeasurementsGroupingControl.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "WindowOperations.js", this.ResolveUrl("~/JS/WindowOperations.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "TrendGeneral.js", this.ResolveUrl("~/Trend/TrendGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", this.ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
        }

        /// <summary>
        /// Without edit permission, Save is disabled and given the not-authorized tooltip.
        /// Otherwise the button is left as it is.
        /// </summary>
        private void SetToolBarStatus()
        {
            if (!Presenter.GetDashboardPresenter().Permissions.IsAllowEdit)
            {
                btnSave.Enabled = false;
                btnSave.ToolTip = Resources.NotAuthorizedError;
            }
        }

        /// <summary>
        /// Returns the selectedNode query-string value, or "0" when it is missing or empty.
        /// Page_Load acts only on "1".
        /// </summary>
        public String FirstOpenSelectedTab
        {
            get
            {
                if (!String.IsNullOrEmpty(Request.QueryString["selectedNode"]))
                {
                    return Request.QueryString["selectedNode"];
                }
				return "0";
			}
        }
    }    
    
}
