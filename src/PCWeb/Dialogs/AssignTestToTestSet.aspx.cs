/*
 * Lets the user pick a test from a test plan tree and add an instance of it to the test set
 * recorded in CurrentTemplate. OnInit builds the tree control and reads the set's id and name.
 * Page_Load registers scripts, styles and the title, and the tree loads its nodes on the client
 * through the static GetTestNodes web method. btnOK_Click checks the selection and asks the test
 * set presenter to create the instance. It then either closes the dialog with a refresh request or
 * shows an error in lblCreateMessages.
 */
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.BV.BuildingBlock;
using IXVEVO.PC.BL.Tree;
using IXVEVO.PC.Common.Exceptions;
using IXVEVO.PC.Globalization;
using IXVEVO.PC.Web.Presentation.Common.Util;
using IXVEVO.PC.Web.Presentation.Model;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.TestCreationWizard;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.TestCreationWizard.UserUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.Presentation.Common;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class AssignTestToTestSet : IXVEVO.PC.Web.Presentation.Common.iPCPersistPage
    {
        private const string ERR_CREATE_NEW_TEST_INSTANCE = "UnableToCreate";
        private const string ERR_NO_TEST_SELECTED = "NoTestSelected";

        /// <summary>
        /// Copied from CurrentTemplate in OnInit. It stays 0 when there is no template, which makes
        /// btnOK_Click skip creation and show the create error.
        /// </summary>
        private int _selectedTestSetId;

        private string _selectTestSetName = string.Empty;

        public AssignTestToTestSet()
        {
        }

        private CombTree TestPlanTree { get; set; }

        /// <summary>
        /// The tree is built here, before base.OnInit, so the dynamically added control exists
        /// before postback data is loaded and its selected node is available in btnOK_Click.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitTestPlanTree();
            if (CurrentTemplate != null)
            {
                _selectTestSetName = CurrentTemplate.SelectedTestSetName;
                _selectedTestSetId = CurrentTemplate.SelectedTestSet;
            }
            
            base.OnInit(e);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "EntityTreeControl.js", ResolveUrl("~/ManageLoadTest/Controls/EntityTreeControl.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "CombTree.ascx.js", ResolveUrl("~/ManageLoadTest/Controls/CombTree.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));

            PageHeaderManager.RegisterStylesheetLink(this, "styles.css", ResolveUrl("~/PCWeb/Styles.css"), true);
            PageHeaderManager.RegisterStylesheetLink(this, "HPXStyleSheet.css", ResolveUrl("~/General/HPXStyleSheet.css"), true);
            PageHeaderManager.RegisterStylesheetLink(this, "FontsSettings.css", ResolveUrl("~/General/FontsSettings.css"), true);

            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox), Skins.DRARORO);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTreeView), Skins.DRARORO);
            // The localized title is a format string whose {0} receives the test set name read in
            // OnInit.
            Page.Title = string.Format(Translate("PageResource1.Title"), _selectTestSetName);
            // Pressing the mouse on the tree clears any error text left by a previous OK click.
            TestPlanTree.ComboTreeControl.Attributes.Add("onmousedown", "javascript:ClearErrorMessages();");
        }

        protected void btnOK_Click(object sender, EventArgs e)
        {
            int testId;
            int loadTestInstanceId = -1;

            // A missing selection or a folder node is rejected before any parsing; ToLower makes
            // the Category comparison case-insensitive.
            if (TestPlanTree.SelectedNode() == null || TestPlanTree.SelectedNode().Attributes["Category"].ToLower() == "folder")
            {
                lblCreateMessages.Text = string.Format("<div style='display:inline-flex;'><div style='display: inline-block;'><img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' src='{1}'/></div><div style='display: inline-block;' class='fieldValidator'>{0}</div></div>",
                  GetLocalResourceObject(ERR_NO_TEST_SELECTED),
                  ConstImages.ERROR_MESSAGE);
                return;
            }

            // A non-numeric node value leaves testId at 0, which fails the check below and ends in
            // the create-failure message.
            int.TryParse(TestPlanTree.SelectedNode().Value, out testId);



            if (_selectedTestSetId > 0 && testId > 0)
            {
                try
                {
                    // Any exception from the presenter leaves loadTestInstanceId at -1, so only a
                    // positive id counts as success.
                    loadTestInstanceId = Presenter.GetTestSetPresenter().CreateTestInstance(_selectedTestSetId, testId, CurrentUserName);
                }
                catch (Exception)
                {

                }
            }

            if (loadTestInstanceId > 0)
            {
                // The GUID key makes every registered block unique; the script closes the dialog's
                // window and passes refresh:true as the close argument.
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "GetRadWindow().Close({refresh:true});", true);
            }
            else
            {
                lblCreateMessages.Text = string.Format("<div style='display:inline-flex;'><div style='display: inline-block;'><img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' src='{1}'/></div><div style='display: inline-block;' class='fieldValidator'>{0}</div></div>",
                   GetLocalResourceObject(ERR_CREATE_NEW_TEST_INSTANCE),
                   ConstImages.ERROR_MESSAGE);
            }
        }


        private void InitTestPlanTree()
        {
            // A failed load or cast leaves TestPlanTree null and adds nothing to the page.
            TestPlanTree = LoadControl("~/ManageLoadTest/Controls/CombTree.ascx") as CombTree;
            if (TestPlanTree == null)
            {
                return;
            }

            TestPlanTree.ID = "TestPlanTree";
            // The tree fetches its nodes from the GetTestNodes web method on this page, using the
            // named test plan tree business interface.
            TestPlanTree.TreeWebMethod = "GetTestNodes";
            TestPlanTree.TreeWebPath = "AssignTestToTestSet.aspx";
            TestPlanTree.EntityTreeBL = "IXVEVO.PC.BL.Tree.ITestPlanTreeBL, IXVEVO.PC.BL";


            // Folders can still be expanded but not chosen; btnOK_Click also rejects folder nodes
            // through their Category attribute.
            TestPlanTree.AllowFolderSelection = false;
            TestPlanTree.RootId = 2;
            TestPlanTree.Width = 472;

            placeHolderTestPlan.Controls.Add(TestPlanTree);
        }

        [System.Web.Services.WebMethod]
        public static IEnumerable<RadTreeNodeData> GetTestNodes(RadTreeNodeData node)
        {
            // Nodes are ordered by their type attribute, then alphabetically by text, so nodes of
            // one type stay grouped together.
            return EntityTreeControl.GetNodes(node, typeof(ITestPlanTreeBL).AssemblyQualifiedName, false)
                .OrderBy(t => t.Attributes["type"])
                .ThenBy(t => t.Text);
        }

    }
}
