/*
 * Dialog page that creates a test under a test-plan folder and can attach it to a test set, then
 * closes its client-side window with the new test's id and name. The parent folder, test set and
 * data set ids come from this request's query string, or else from the referring URL's query
 * string. OnInit builds the CombTree pickers before calling base.OnInit, so they are in the
 * control tree on every request. The folder picker is built only when no parent id was passed. On
 * OK, btnCreateNew_Click gathers the ids, calls the test-plan presenter's Create, and then either
 * registers a close script or shows a localized error. The trees load their nodes by calling the
 * static web methods GetTestNodes and GetTestSetNodes by name.
 */
using IXVEVO.LT.Exceptions;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.Api;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.BL.TestFolders;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.BL.TestSets;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;
using IXVEVO.PC.Web.UI.UserSite.Templates;
using System.Web.Services;
using IXVEVO.PC.BL.Tree;
using Telerik.Web.UI;
namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
	public class CreateNewTest : iPCPersistPage
	{
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(CreateNewTest));

        /// <summary>
        /// Local resource key for the message shown when Create does not return a positive id.
        /// </summary>
        private const string ERR_CREATE_NEW_TEST = "UnableToCreate";

        #region Protected fields
        protected System.Web.UI.WebControls.Panel PanelCreateNewTest;
		protected System.Web.UI.WebControls.Label lblTestNameTitle;
		protected System.Web.UI.WebControls.TextBox txtNewTestName;
		protected AjaxControlToolkit.FilteredTextBoxExtender FilteredTextBoxExtender1;
		protected System.Web.UI.WebControls.Label lblAsterisk;
		protected System.Web.UI.WebControls.Label lblTestFolderTitle;
        protected System.Web.UI.WebControls.PlaceHolder placeHolderTestPlan;
		protected System.Web.UI.WebControls.Label lblTestSetTitle;
        protected System.Web.UI.WebControls.PlaceHolder placeHolderTestSets;
        protected System.Web.UI.WebControls.Label lblCreateMessagesTitle;
        protected System.Web.UI.WebControls.Label lblCreateMessages;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1; 
		protected System.Web.UI.WebControls.Label lblNoFolderSelectedMessage;
        protected System.Web.UI.WebControls.Button linkButton;
        protected System.Web.UI.WebControls.Button btnCreateNewOK;
        #endregion Protected fields

        /// <summary>
        /// Parent folder for the new test. It uses TestParentId from the request URL, else from the
        /// referrer URL, else -1. A value that does not parse also gives -1, so TestParentId=abc
        /// behaves like no parent at all. Callers compare against -1 to choose between this id and
        /// the folder picker.
        /// </summary>
        private int NewTestParentId
        {
            get
            {
                String parentId = null;
                if (Request.QueryString["TestParentId"] != null)
                {
                    parentId = Request.QueryString["TestParentId"];
                }
                else if (Request.UrlReferrer != null)
                {
                    parentId = HttpUtility.ParseQueryString(Request.UrlReferrer.Query)["TestParentId"];
                }
                int intParentId;
                if (Int32.TryParse(parentId, out intParentId))
                {
                    return intParentId;
                }
                else
                {
                    return -1;
                }
            }
        }
        
        /// <summary>
        /// TestPlanTree stays null when a parent id was supplied, because InitTestFolderTree is
        /// then never called. TestSetTree is built on every request.
        /// </summary>
        private CombTree TestPlanTree { get; set; }
        private CombTree TestSetTree { get; set; }

        /// <summary>
        /// Same lookup as NewTestParentId. A missing or unparsable value leaves TryParse's zero,
        /// not -1, so 0 means no test set.
        /// </summary>
        private int TestSetId
        {
            get
            {
                String testSetId = null;
                if (Request.QueryString["TestSetId"] != null)
                {
                    testSetId = Request.QueryString["TestSetId"];
                }
                else if (Request.UrlReferrer != null)
                {
                    testSetId = HttpUtility.ParseQueryString(Request.UrlReferrer.Query)["TestSetId"];
                }
                int intTestSetId;
                Int32.TryParse(testSetId, out intTestSetId);
                return intTestSetId;
            }
        }
        /// <summary>
        /// Zero when absent. A positive value makes btnCreateNew_Click call the Create overload
        /// that takes a data set id.
        /// </summary>
        private int DataSetId
        {
            get
            {
                String dataSetId = null;
                if (Request.QueryString["DataSetId"] != null)
                {
                    dataSetId = Request.QueryString["DataSetId"];
                }
                else if (Request.UrlReferrer != null)
                {
                    dataSetId = HttpUtility.ParseQueryString(Request.UrlReferrer.Query)["DataSetId"];
                }
                int intDataSetId;
                Int32.TryParse(dataSetId, out intDataSetId);
                return intDataSetId;
            }
        }
        /// <summary>
        /// With a parent id present, the folder label, picker placeholder and required asterisk are
        /// hidden and no folder tree is created. Otherwise the tree is built and wired to the
        /// client handler CreateNewTest_FolderClicked.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            if (NewTestParentId != -1)
            {
                this.lblTestFolderTitle.Visible = false;
                this.placeHolderTestPlan.Visible = false;
                this.lblAsterisk.Visible = false;
            }
            else
            {
                this.InitTestFolderTree();
                this.TestPlanTree.TreeView.OnClientNodeClicked = "CreateNewTest_FolderClicked";
            }

            // The topic id is set only when the master page is a DialogAjaxTemplate; other masters
            // are left alone.
            var page = Page.Master as DialogAjaxTemplate;
            if (page != null)
            {
                page.TopicId = "80025";
            }
            this.InitTestSetsTree();

            base.OnInit(e);
		}

		protected void Page_Load(object sender, System.EventArgs e)
        {
            // Scripts, stylesheets and Telerik skins are registered on every request, postbacks
            // included.
            PageHeaderManager.RegisterJavascriptInclude(this, "EntityTreeControl.js", ResolveUrl("~/ManageLoadTest/Controls/EntityTreeControl.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "CombTree.ascx.js", ResolveUrl("~/ManageLoadTest/Controls/CombTree.ascx.js"));

            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", this.ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
            PageHeaderManager.RegisterStylesheetLink(this, "styles.css", ResolveUrl("~/PCWeb/Styles.css"), true);
            PageHeaderManager.RegisterStylesheetLink(this, "HPXStyleSheet.css", this.ResolveUrl("~/General/HPXStyleSheet.css"), true);
            PageHeaderManager.RegisterStylesheetLink(this, "FontsSettings.css", this.ResolveUrl("~/General/FontsSettings.css"), true);

            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox), Skins.HPXSkin);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTreeView), Skins.HPXSkin);
            
            // Typing clears earlier error messages. Key-up passes the text box and OK button
            // client ids to SetOKButtonState, which toggles the button in the browser.
            this.txtNewTestName.Attributes.Add("onKeyDown", "javascript:ClearErrorMessages();");
			this.txtNewTestName.Attributes.Add("onKeyUp", "javascript:SetOKButtonState(" + this.txtNewTestName.ClientID + "," + this.btnCreateNewOK.ClientID + ");");
			this.txtNewTestName.Focus();
			// The server-side state matches the client rule: OK is disabled while the name box is
			// empty.
			this.btnCreateNewOK.Enabled = !string.IsNullOrEmpty(this.txtNewTestName.Text);
            // The validator message is HTML: placeholder {1} is the error icon URL and {0} is the
            // localized InsertTestName text.
            this.RequiredFieldValidator1.ErrorMessage = string.Format("<img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' src='{1}'/> <div style='display: inline-block;' class='fieldValidator'>{0}.</div>", GetLocalResourceObject("InsertTestName"), ConstImages.ERROR_MESSAGE);
        }

        /// <summary>
        /// Runs after the postback event handlers, so the test-set selection is applied last on
        /// each request. For example, TestSetId=7 selects that set's path and disables the tree,
        /// while 0 leaves the tree enabled.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            this.UpdateSelectedTestSet(this.TestSetId, TestSetId > 0);
        }

        /// <summary>
        /// The parent id is taken first from the URL. Otherwise it comes from the folder picker,
        /// and with neither source it stays 0. The test-set folder id comes from the test-set
        /// picker and is 0 when nothing is selected.
        /// </summary>
        protected void btnCreateNew_Click(object sender, System.EventArgs e)
        {
            string testName = this.txtNewTestName.Text;
            int parentId = 0;
            int testSetFolderId = 0;
            
            if (NewTestParentId != -1)
            {
                parentId = NewTestParentId;
            }
            else if (this.TestPlanTree != null)
            {
                // Value 2 is the tree's RootId, set in InitTestFolderTree. Selecting the root, or
                // selecting nothing, shows NoTestPlanFolder and returns before any create call.
                if (this.TestPlanTree.SelectedNode() != null && Int32.Parse(this.TestPlanTree.SelectedNode().Value) != 2)
                {
                    Int32.TryParse(this.TestPlanTree.SelectedNode().Value, out parentId);
                }
                else
                {
                    lblNoFolderSelectedMessage.Text = String.Format("<img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' src='{1}'/> <div style='display: inline-block;' class='fieldValidator'>{0}.</div>", GetLocalResourceObject("NoTestPlanFolder"), ConstImages.ERROR_MESSAGE);
                    return;
                }
            }
            // A missing or non-numeric selection leaves testSetFolderId at 0. Create then receives
            // false as its final argument.
            if (this.TestSetTree.SelectedNode() != null)
            {
                Int32.TryParse(this.TestSetTree.SelectedNode().Value, out testSetFolderId);
            }
            
            // Any exception from Create is swallowed and result stays -1, so the failure message
            // branch runs.
            int result = -1;
            try
            {
                if( this.DataSetId > 0)
                    result = this.Presenter.GetTestPlanPresenter().Create(this.DataSetId, testSetFolderId, parentId, testName, this.CurrentUserName, testSetFolderId > 0);
                else
                    result = this.Presenter.GetTestPlanPresenter().Create(testSetFolderId, parentId, testName, this.CurrentUserName, testSetFolderId > 0);
            }
            catch (System.Exception)
            {
            }
            // The positive result is the new test's id and is sent to the client in the close
            // script.
            if (result > 0)
            {
                // Before closing, the parent folder is made the presenter's selected node with
                // OverrideUserSelection set, and the session's TestPlanNodes is cleared.
                this.Presenter.GetTestPlanPresenter().SetSelectedNode("test-folder:" + parentId);
                this.Presenter.GetTestPlanPresenter().OverrideUserSelection = true;
                TypedSession.TestPlanNodes = null;
                // The doubled braces produce literal braces. JavaScriptStringEncode keeps a quote
                // in the name from ending the single-quoted literal. For example, result 42 with
                // name T1 gives GetRadWindow().Close({testId:42,testName:'T1'});
                string closeScript = string.Format("GetRadWindow().Close(" + "{{testId:{0},testName:'{1}'}});", result, HttpUtility.JavaScriptStringEncode(testName));
                
                // A new GUID key on each call means the block is never skipped as a duplicate
                // registration.
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), closeScript, true);
            }
            else
            {
                // The localized UnableToCreate text sits beside the error icon inside an
                // inline-flex wrapper.
                this.lblCreateMessages.Text = String.Format("<div style='display:inline-flex;'>" +
                        "<div style='display: inline-block;'>" +
                             "<img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' src='{1}'/>" +
                        "</div>" +
                        "<div style='display: inline-block;' class='fieldValidator'>{0}</div>" +
                    "</div>", GetLocalResourceObject(ERR_CREATE_NEW_TEST), ConstImages.ERROR_MESSAGE);
            }
        }
        /// <summary>
        /// The folder tree fetches nodes through this page's GetTestNodes web method. Its BL and
        /// entity types are given as assembly-qualified names, and it shows folders only. Its root
        /// id 2 is the value btnCreateNew_Click rejects as a selection.
        /// </summary>
        private void InitTestFolderTree()
        {
            this.TestPlanTree = this.LoadControl("~/ManageLoadTest/Controls/CombTree.ascx") as CombTree;
            if (this.TestPlanTree != null)
            {
                this.TestPlanTree.ID = "TestPlanTree";
                this.TestPlanTree.TreeWebMethod = "GetTestNodes";
                this.TestPlanTree.TreeWebPath = "CreateNewTest.aspx";
                this.TestPlanTree.EntityTreeBL = "IXVEVO.PC.BL.Tree.ITestPlanTreeBL, IXVEVO.PC.BL";
                this.TestPlanTree.Entity = "IXVEVO.PC.BL.TestFolders.ITestFolder, IXVEVO.PC.BL";
                this.TestPlanTree.EntityBL = "IXVEVO.PC.BL.TestFolders.ITestFolderBL, IXVEVO.PC.BL";
                this.TestPlanTree.AllowFolderSelection = true;
                this.TestPlanTree.FoldersOnly = true;
                this.TestPlanTree.RootId = 2;
                this.TestPlanTree.ComboZIndex = 2000;
                this.TestPlanTree.ShowContextMenu = true;
                this.TestPlanTree.Width = 415;
                this.placeHolderTestPlan.Controls.Add(this.TestPlanTree);
            }
        }

        /// <summary>
        /// The test-set tree uses GetTestSetNodes and root id 0, with folder selection turned off.
        /// It is added to placeHolderTestSets on every request.
        /// </summary>
        private void InitTestSetsTree()
        {
            this.TestSetTree = LoadControl("~/ManageLoadTest/Controls/CombTree.ascx") as CombTree;
            if (this.TestSetTree != null)
            {
                this.TestSetTree.ID = "TestSetTree";
                this.TestSetTree.TreeWebMethod = "GetTestSetNodes";
                this.TestSetTree.TreeWebPath = "CreateNewTest.aspx";
                this.TestSetTree.EntityTreeBL = "IXVEVO.PC.BL.Tree.ITestSetsTreeBL, IXVEVO.PC.BL";
                this.TestSetTree.AllowFolderSelection = false;
                this.TestSetTree.RootId = 0;
                this.TestSetTree.Width = 415;
                this.placeHolderTestSets.Controls.Add(this.TestSetTree);
            }
        }

        /// <summary>
        /// Looks up the backslash-separated tree path for id and selects that node. When the lookup
        /// throws, the path stays null and no node is selected. The enabled state is set in every
        /// case, so disableControl applies even when selection fails.
        /// </summary>
        private void UpdateSelectedTestSet(int id, bool disableControl)
        {
            string testSetTreeFullPath = null;
            try { testSetTreeFullPath = this.Presenter.GetTestSetPresenter().GetTestSetsTreeFullPath(id); }
            catch (System.Exception)
            {
                _logger.Info("Unable to get fullpath for set set with id:" + id);
                //set default template to avoid endless loop of SetAttachForSelected in MasterPCWeb.Master . the call at line :await TemplateEventHandler.Raise(TemplatesEventArgs.SetType.Selected);
                SetTemplateSettings(this.Presenter.TemplateId, default(int), string.Empty);
            }
            if (!String.IsNullOrEmpty(testSetTreeFullPath))
            {
                this.TestSetTree.SelectNodeByFullpath<ITestSetsTreeBL>(testSetTreeFullPath, '\\');
            }
            this.TestSetTree.Enabled = !disableControl;
        }

        /// <summary>
        /// Differs from GetTestSetNodes only in the tree BL type and the boolean passed to
        /// EntityTreeControl.GetNodes (true here).
        /// </summary>
        [WebMethod]
        public static System.Collections.Generic.IEnumerable<RadTreeNodeData> GetTestNodes(RadTreeNodeData node)
        {
            return EntityTreeControl.GetNodes(node, typeof(ITestPlanTreeBL).AssemblyQualifiedName, true);
        }

        [WebMethod]
        public static System.Collections.Generic.IEnumerable<RadTreeNodeData> GetTestSetNodes(RadTreeNodeData node)
        {
            return EntityTreeControl.GetNodes(node, typeof(ITestSetsTreeBL).AssemblyQualifiedName, false);
        }
    }
}
