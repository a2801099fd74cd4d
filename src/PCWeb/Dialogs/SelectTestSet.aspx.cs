/*
 * Dialog that lets the user pick a test set from a tree combo built at runtime, stores the choice
 * in the template settings and closes itself. OnInit loads the CombTree control, configures it and
 * adds it to a placeholder, and the tree is pointed at the static web method GetTestSetNodes on
 * this page for its nodes. On OK, a selected node with non-empty combo text has its Value parsed
 * as the test id, and that id and the node's text go to SetTemplateSettings; script then closes
 * the RadWindow and asks the parent to refresh. Otherwise the node is deselected and an error
 * message is shown.
 */
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class SelectTestSet : Web.Presentation.Common.iPCPersistPage
    {
        #region constants

        private const string ERR_SELECT_TEST_SET = "SelectTestSet";

        #endregion

        #region private properties

        private Web.UI.UserSite.ManageLoadTest.Controls.CombTree SelectTestSetTree
        {
            get;
            set;
        }
        #endregion

        #region event handling

        protected override void OnInit(EventArgs e)
        {
            // Initialize the tree    
            this.InitSelectTestSetTree();
            // The tree is created during Init so it is recreated on every request and can restore
            // its state on postback.
            base.OnInit(e);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Register the js
            PageHeaderManager.RegisterJavascriptInclude(this, "EntityTreeControl.js", ResolveUrl("~/ManageLoadTest/Controls/EntityTreeControl.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "CombTree.ascx.js", ResolveUrl("~/ManageLoadTest/Controls/CombTree.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));

            this.RegisterTelerikSkin(typeof(RadComboBox), Skins.HPX);
            this.RegisterTelerikSkin(typeof(RadTreeView), Skins.HPX);
        }

        protected void btnSelectTestSet_Click(object sender, EventArgs e)
        {
            // Make sure a test set is selected
            var selectedTreeNode = this.SelectTestSetTree.SelectedNode();
            // Both must hold: a node is selected and the combo shows text.
            if ((selectedTreeNode != null) && !string.IsNullOrEmpty(this.SelectTestSetTree.ComboTreeControl.Text))
            {
               // int.Parse throws if the node Value is not an integer; folders cannot be selected,
               // so only leaf node values arrive here.
               int _testId = int.Parse(this.SelectTestSetTree.SelectedNode().Value);
                string _testName = this.SelectTestSetTree.SelectedNode().Text;
                this.SetTemplateSettings(Presenter.TemplateId, _testId, _testName);
                this.RefreshGrid();
            }
            else
            {
                // change the control to error
                if(selectedTreeNode != null)
                    selectedTreeNode.Selected = false;
                // {0} is the localized error text and {1} the error icon URL, shown inline in
                // lblMessages.
                this.lblMessages.Text = String.Format("<div style='display:inline-flex;'><div style='display: inline-block;'><img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' src='{1}'/></div><div style='display: inline-block;' class='fieldValidator'>{0}</div></div>",
                    GetLocalResourceObject(ERR_SELECT_TEST_SET), IXVEVO.PC.Web.UI.UserSite.Images.ConstImages.ERROR_MESSAGE);
            }
        }

        #endregion

        #region private methods

        private void InitSelectTestSetTree()
        {
            this.SelectTestSetTree = LoadControl("~/ManageLoadTest/Controls/CombTree.ascx") as IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls.CombTree;
            if (this.SelectTestSetTree != null)
            {
                this.SelectTestSetTree.ID = "SelectTestSetTree";
                // These name the [WebMethod] GetTestSetNodes on this page, so they must stay in
                // step with it.
                this.SelectTestSetTree.TreeWebMethod = "GetTestSetNodes";
                this.SelectTestSetTree.TreeWebPath = "SelectTestSet.aspx";
                // The same type that GetTestSetNodes passes via typeof(...).AssemblyQualifiedName.
                this.SelectTestSetTree.EntityTreeBL = "IXVEVO.PC.BL.Tree.ITestSetsTreeBL, IXVEVO.PC.BL";
                this.SelectTestSetTree.AllowFolderSelection = false;
                // The tree starts at root id 0.
                this.SelectTestSetTree.RootId = 0;
                this.placeHolderSelectTestSet.Controls.Add(this.SelectTestSetTree);
            }
        }

        #endregion

        protected override Web.UI.Personalization.Aspects PageAspect
        {
            get { return Web.UI.Personalization.Aspects.TemplateData | Web.UI.Personalization.Aspects.UserPreferences; }
        }

        public override bool IsGlobalPersonaliztion
        {
            get { return false; }
        }

        protected override bool IsGlobalAspect
        {
            get { return true; }
        }

        public ITestSetPresenter TestSetPresenter
        {
            get { return Presenter.GetTestSetPresenter(); }
        }

        private void RefreshGrid()
        {
            // Close the dialog and ask the parent window to refresh
            ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), string.Format("GetRadWindow().Close({{refresh:true, perspective:{0}}});", CurrentTemplate.IsTestLabTemplate.ToString().ToLower()), true);
        }

        /// <summary>
        /// Static page method callable from client script; it hands the node and the test-set tree
        /// BL type name to EntityTreeControl.GetNodes.
        /// </summary>
        [WebMethod]
        public static IEnumerable<RadTreeNodeData> GetTestSetNodes(RadTreeNodeData node)
        {
            return Web.UI.UserSite.ManageLoadTest.Controls.EntityTreeControl.GetNodes(node, typeof(IXVEVO.PC.BL.Tree.ITestSetsTreeBL).AssemblyQualifiedName);
        }
    }
}
