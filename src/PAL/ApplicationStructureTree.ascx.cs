/*
 * Builds a two-level tree of data sets and their configuration sections, then shows the section
 * control that matches the selected node. On each init the tree is rebuilt, either from the single
 * data set named by the DataSetID query value or from every published Operational report item with
 * configuration. The section controls are loaded hidden into a placeholder, with ids equal to the
 * section node values. Page_Load selects the first section when nothing is selected, and
 * LoadControlByTreeNode then shows the matching control and passes it the id of the parent
 * data-set node. Whether a data set is of BSM context type is cached in session per id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.PAL.Model.Data.Configuration;
using IXVEVO.PC.PAL.PresentationModel.Model;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.UI.UserSite.PAL.Views;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.PAL 
{
    /// <summary>   
    /// Enables browsing the Application Structure Tree 
    /// </summary>
    public class ApplicationStructureTree : PALWithIPCPresenterUserControl
    {
        /// <summary>
        /// The section node values double as the ids of the loaded child controls, which is how a
        /// selected node finds its control.
        /// </summary>
        private const string TREE_NODE_LOCATION = "Location";
        private const string TREE_NODE_TRANSACTIONS = "Transactions";
        private const string TREE_NODE_ACTIONS = "Actions";
        private const string TREE_NODE_COVERAGE_DATA = "CoverageData";

        protected RadSplitter RadSplitterTreeVsPreview;
        protected RadPane RadPaneTestPlanTree;
        protected RadTreeView RadTreeView1;
        protected RadSplitBar RadSplitBarMiddle;
        protected RadPane RadPaneTestPreview;
        protected PlaceHolder ControlsPlaceHolder;
        protected HiddenField hidSelectedNode;

        /// <summary>
        /// Initializes tree structure and page content
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // The tree and the child controls are recreated on every request, including postbacks,
            // so the nodes and the dynamically loaded controls exist again before state is
            // restored and the selection is read.
            this.RadTreeView1.Nodes.Clear();
            this.BuildTree();
            this.LoadCntls();
        }

        /// <summary>
        /// Page Load
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

            // Falls back to selecting the first section of the first data set, either on a first
            // load or on a postback where no inner node is selected.
            if (!IsPostBack || (!IsNodeSelected()))  // if not postback or post back but no node is selected. e.g problem using back button. 
            {
                if (RadTreeView1.Nodes.Count > 0) // if has children
                {
                    // Nodes[0] has at least one child, because BuildInnerNodes adds the Actions
                    // node unconditionally.
                    RadTreeView1.Nodes[0].Nodes[0].Selected = true; // select the first inner node.
                    HidSelectedNode.Value = RadTreeView1.Nodes[0].Nodes[0].Value;
                    UpdateViewHeight();
                }
            }

            // Runs on every load; if the selected value is not a section value, such as the value
            // of a data-set node, no control changes visibility.
            this.LoadControlByTreeNode(this.RadTreeView1.SelectedValue);            
        }

        private void UpdateViewHeight()
        {
            // Pixels subtracted from the presenter's client height. With a client height of 800
            // the splitter gets 670 on a standalone page and 640 inside a report.
            int extraDashboardHeight = 130;
            if (PAL != null)
            {
                extraDashboardHeight = 160;
            }
            RadSplitterTreeVsPreview.Height = Unit.Pixel(this.IPCPresenter.ClientHeight - extraDashboardHeight);
        }
        
        /// <summary>
        /// Handles tree node click event
        /// </summary>
        protected void RadTreeView1_NodeClick(object sender, RadTreeNodeEventArgs e)
        {
        }

        /// <summary>
        /// Builds tree view nodes
        /// </summary>
        private void BuildTree()
        {
            var datasets = new List<Tuple<int, string>>();
            // On a standalone page there is one root node for the query-string id, named after its
            // stored configuration or N/A when none exists; a non-numeric id parses to 0.
            if (!IsViewPartOfReport)
            {
                int dsID;
                int.TryParse(this.QueryDataSetID, out dsID);
                string dsName = "N/A";
                ApplicationDefenition configuration = this.IPCPresenter.GetPALDataSetPresenter().GetDatasetConfiguration(dsID);
                if (configuration != null)
                {
                    dsName = configuration.Name;
                }
                datasets.Add(Tuple.Create(dsID, dsName));
            }
            else
            {
                // In a report view there is one root per published Operational item that has
                // configuration data, keyed by its context id.
                datasets = this.PAL.Presenter.GetDataSetsPresenter().GetPublishedReportItems(IXVEVO.PC.PAL.Model.DataType.Operational)
                    .Where(a => a.ConfigurationData != null)
                     .Select(a => Tuple.Create<int,string>(a.ReportItem.ContextId, a.ConfigurationData.Name)).ToList<Tuple<int, string>>();
            }
            foreach (Tuple<int, string> dsTuple in datasets)
            {
                string dsID = dsTuple.Item1.ToString();
                // The root text combines name and id while the value is the id alone, e.g. Sales
                // (42) with value 42, which LoadControlByTreeNode later parses back to an int.
                var node = new RadTreeNode(String.Format("{0} ({1})", dsTuple.Item2, dsID), dsID);
                node.Expanded = true;
                node.AllowDrag = false;
                this.BuildInnerNodes(node); 
                RadTreeView1.Nodes.Add(node);
            }
            
        }

        private bool IsViewPartOfReport
        {
            get
            {
                // Report mode is inferred solely from an absent or empty DataSetID query value.
                return string.IsNullOrEmpty(this.QueryDataSetID);
            }
        }

        private static void BuildInnerNodes(RadTreeNode node, string nodeText, string nodeValue)
        {
            var innerNode = new RadTreeNode(nodeText, nodeValue);

            // Sets AllowDrag on the parent node, not on the new inner node.
            node.AllowDrag = false;
            node.Nodes.Add(innerNode);
        }

        /// <summary>
        /// Loads pages to control using pages path and control ID
        /// </summary>
        private void LoadControls(string cntlurl, string id)
        {
            var cntrl = this.Page.LoadControl(cntlurl);
            cntrl.ID = id;
            this.ControlsPlaceHolder.Controls.Add(cntrl);
            // Loaded hidden; LoadControlByTreeNode hides them all and then makes at most one
            // visible per request.
            cntrl.Visible = false;
        }

        private void BuildInnerNodes(RadTreeNode node)
        {
            // BSM data sets get Locations and Transactions sections, every data set gets Actions,
            // and Coverage data is added only for BSM data sets inside a report.
            bool isBSMCtx = IsBSMContextType(node.Value);

            if (isBSMCtx)
            {
                BuildInnerNodes(node, Translate("Locations"), TREE_NODE_LOCATION);
                BuildInnerNodes(node, Translate(TREE_NODE_TRANSACTIONS), TREE_NODE_TRANSACTIONS);
            }

            BuildInnerNodes(node, Translate(TREE_NODE_ACTIONS), TREE_NODE_ACTIONS);

            // for reports only - show/hide coverage view
            if (isBSMCtx && IsViewPartOfReport) {
                BuildInnerNodes(node, Translate(TREE_NODE_COVERAGE_DATA), TREE_NODE_COVERAGE_DATA);
            }
        }

        /// <summary>
        /// Loads inner content controls
        /// </summary>
        private void LoadCntls()
        {
            ControlsPlaceHolder.Controls.Clear(); //clear when bulding tree
            // The location, transactions and actions controls are loaded whatever the context
            // type; only the coverage control depends on report mode, matching where its node can
            // appear.
            LoadControls("ApplicationLocation.ascx", TREE_NODE_LOCATION);
            LoadControls("DataSetTransactions.ascx", TREE_NODE_TRANSACTIONS);
            LoadControls("DataSetActions.ascx", TREE_NODE_ACTIONS);
            if (IsViewPartOfReport) {
                LoadControls("Views/CoverageData.ascx", TREE_NODE_COVERAGE_DATA);
            }
        }

        /// <summary>
        /// Renders selected page
        /// </summary>
        private void LoadControlByTreeNode(string selectedNode)
        {
            // Values other than the four section names return early and leave the current
            // visibility untouched.
            if (!selectedNode.Equals(TREE_NODE_LOCATION) &&
                !selectedNode.Equals(TREE_NODE_TRANSACTIONS) &&
                !selectedNode.Equals(TREE_NODE_ACTIONS) &&
                !selectedNode.Equals(TREE_NODE_COVERAGE_DATA))
            {
                return;
            }

            //hide other pages
            foreach (var ctrl in ControlsPlaceHolder.Controls)
            {
                ((Control)ctrl).Visible = false;
            }

            //get control by selected node value which is a control ID
            var cntrl = ControlsPlaceHolder.FindControl(selectedNode);
            // The parent node's value is the data-set id, so each section control is told which
            // data set to show before it renders.
            if (this.RadTreeView1.SelectedNode != null && this.RadTreeView1.SelectedNode.ParentNode != null)
            {
                SetDataSetIdInControl(cntrl, selectedNode, int.Parse(this.RadTreeView1.SelectedNode.ParentNode.Value));
            }
            cntrl.Visible = true;
        }

        /// <summary>
        /// Gets SelectedNode HiddenField
        /// </summary>
        protected HiddenField HidSelectedNode
        {
            get { return hidSelectedNode; }
        }

        /// <summary>
        /// Gets a query string dataset id value
        /// </summary>
        protected string QueryDataSetID
        {
            get
            {
                string ret = this.Request.QueryString["DataSetID"];

                if (!string.IsNullOrEmpty(ret))
                {
                    return ret;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Each section control type takes the id in its own way, hence the cast per section; the
        /// case labels have to match the node values used in BuildInnerNodes.
        /// </summary>
        private static void SetDataSetIdInControl(Control cntrl, string selectedNode, int dsID)
        {
            switch (selectedNode)
            {
                case TREE_NODE_LOCATION:
                    { 
                        var control1 = cntrl as ApplicationLocation;
                        control1.SetDataSetID(dsID);
                        break;
                    }
                case TREE_NODE_TRANSACTIONS:
                    {
                        var control1 = cntrl as DataSetTransactions;
                        control1.SetDataSetID(dsID);
                        break;
                    }
                case TREE_NODE_ACTIONS:
                    {
                        var control = cntrl as DataSetActions;
                        control.SetDataSetID(dsID);
                        break;
                    }
                case TREE_NODE_COVERAGE_DATA:
                    {
                        var control = cntrl as Views.CoverageData;
                        control.SelectedDataSetID = dsID;
                        break;
                    }
            }
        }

        /// <summary>
        /// Only inner section nodes count, so a selected root data-set node is treated as no
        /// selection.
        /// </summary>
        private bool IsNodeSelected()
        {
            foreach (RadTreeNode parentNode in RadTreeView1.Nodes)
            {
                foreach (RadTreeNode nod in parentNode.Nodes)
                {
                    if (nod.Selected)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool IsBSMContextType(string dataSetID)
        {
            // The cache key is built per data-set id string, e.g. IsBSMContextType_42, so the
            // presenter is queried once per data set per session.
            string sessionKey = string.Format("IsBSMContextType_{0}", dataSetID);
            if (Session[sessionKey] == null)
            {
                int dsID;
                int.TryParse(dataSetID, out dsID);
                Session[sessionKey] = this.IPCPresenter.GetPALDataSetPresenter().IsBSMContextType(dsID);
            }
            // The cached bool is read back through ToString and bool.Parse.
            return bool.Parse(Session[sessionKey].ToString());
        }
    }
}
