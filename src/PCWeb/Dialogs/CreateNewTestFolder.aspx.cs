/*
 * Backs a dialog that creates a test folder under a parent folder. Page_Load registers scripts and
 * styles and prepares the name box and its validator message. btnOK_Click passes the typed name
 * and the parent id from FolderParentId to the test plan presenter. A negative result shows an
 * error; otherwise the new folder is selected and the window is closed.
 */
using System;
using System.Linq;
using System.Web.UI;
using IXVEVO.PC.Web.Model.Impl;
using IXVEVO.PC.Utils;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.UI.UserSite.Images;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    /// <summary>
    /// Create New Test Folder
    /// </summary>
    public partial class CreateNewTestFolder : IXVEVO.PC.Web.Presentation.Common.iPCPersistPage
    {
        private const string ERR_CREATE_NEW_TEST_FOLDER = "UnableToCreate";

        #region event handlers
        /// <summary>
        /// Page Load Event handler
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this as Page, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
            PageHeaderManager.RegisterStylesheetLink(this as Page, "styles.css", ResolveUrl("~/PCWeb/Styles.css"), true);
            PageHeaderManager.RegisterStylesheetLink(this as Page, "HPXStyleSheet.css", ResolveUrl("~/General/HPXStyleSheet.css"), true);
            PageHeaderManager.RegisterStylesheetLink(this as Page, "FontsSettings.css", ResolveUrl("~/General/FontsSettings.css"), true);

            TxtTestFolderName.Attributes.Add("onKeyDown", "javascript:ClearErrorMessages();");
            TxtTestFolderName.Focus();
            RequiredFieldValidator1.ErrorMessage = string.Format("<img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' src='{1}'/> <div style='display: inline-block;' class='fieldValidator'>{0}.</div>", GetLocalResourceObject("InsertTestFolderName"), Images.ConstImages.ERROR_MESSAGE);

        }

        /// <summary>
        /// The btnOK Click Event handler
        /// </summary>
        protected void btnOK_Click(object sender, EventArgs e)
        {
            string testFolderName = TxtTestFolderName.Text;
            int newTestFolderId = 0;

            // The presenter is called only when a parent id was found; otherwise newTestFolderId
            // stays 0.
            if (FolderParentId != 0)
            {
                newTestFolderId = Presenter.GetTestPlanPresenter().CreateNewTestFolder(testFolderName, FolderParentId);
            }

            //a negative id means the test folder was not created
            if (newTestFolderId < 0)
            {
                lblCreateMessages.Text = string.Format("<div style='display:inline-flex;'><div style='display: inline-block;'><img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' src='{1}'/></div><div style='display: inline-block;' class='fieldValidator'>{0}</div></div>", GetLocalResourceObject(ERR_CREATE_NEW_TEST_FOLDER), Images.ConstImages.ERROR_MESSAGE);
            }
            else
            {
                // Selects the new folder as 'test-folder:<id>', sets OverrideUserSelection and
                // resets the session's TestPlanNodes to null before the window closes.
                Presenter.GetTestPlanPresenter().SetSelectedNode("test-folder:" + newTestFolderId);
                Presenter.GetTestPlanPresenter().OverrideUserSelection = true;

                TypedSession.TestPlanNodes = null;
                // RegisterStartupScript places the close call at the end of the form, so it runs
                // after the page's elements exist.
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), Guid.NewGuid().ToString(), "GetRadWindow().Close({refresh:true});", true);
            }
        }
        #endregion

        #region private methods

        /// <summary>
        /// Looks for ParentId in this request's query string, then in the query of the referring
        /// URL. A missing or non-numeric value makes TryParse yield 0. For a referrer ending in
        /// '?ParentId=12', the result is 12.
        /// </summary>
        private int FolderParentId
        {
            get
            {
                string parentId = null;

                //find the parent id either from Request or from the URL referrer
                if (Request.QueryString["ParentId"] != null)
                {
                    parentId = Request.QueryString["ParentId"];
                }
                else if (Request.UrlReferrer != null)
                {
                    parentId = System.Web.HttpUtility.ParseQueryString(Request.UrlReferrer.Query)["ParentId"];
                }
                int id;
                int.TryParse(parentId, out id);
                return id;
            }
        }
        #endregion
    }
}
