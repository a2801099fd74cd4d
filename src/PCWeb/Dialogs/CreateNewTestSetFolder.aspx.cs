using System;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.Common;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.Impl;
using IXVEVO.PC.Web.UI.UserSite.Images;
using System.Web;
using System.Web.UI;
using AjaxControlToolkit;


namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    /// <summary>
    /// Represents the CreateNewTestSetFolder Dialog GUI which allows the user to create a new Test Set - A modal dialog window 
    /// is openned when the CreateNewTestSet is called.
    /// 
    /// GUI
    /// ---
    /// TextBox: for testset name.
    /// Button: OK - call the Create method to call the business logic to create a new Test Set and close.
    /// LinkButton: Cancel - close the window without any modifications.
    /// 
    /// How to call
    /// ---------------
    /// 
    /// When user clicks on new folder button this dialog is called from Javascript
    /// </summary>
    public partial class CreateNewTestSetFolder : IXVEVO.PC.Web.Presentation.Common.iPCPersistPage
    {
        #region Fields

        private const string ERR_CREATE_NEW_TEST_SET_FOLDER = "UnableToCreate";

        #endregion Fields

        #region Properties

        /// <summary>
        /// Same lookup rule as the test-set dialog: the own query string first, then the referrer's
        /// query, otherwise 0.
        /// </summary>
        private int FolderParentId
        {
            get
            {
                string folderParentIdString = null;
                // request.QueryString is used when user clicks new folder from the hover menu
                if (Request.QueryString["ParentId"] != null)
                    folderParentIdString = Request.QueryString["ParentId"];
                // When user clicks on "New folder" from context menu
                else if (Request.UrlReferrer != null)
                {
                    folderParentIdString = HttpUtility.ParseQueryString(Request.UrlReferrer.Query)["ParentId"];
                }

                int parseResult;
                int.TryParse(folderParentIdString, out parseResult);
                return parseResult;
            }
        }

        #endregion Properties

        /// <summary>
        /// The page load event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Register java script includes and style sheet links
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
            PageHeaderManager.RegisterStylesheetLink(this, "styles.css", ResolveUrl("~/PCWeb/Styles.css"), true);
            PageHeaderManager.RegisterStylesheetLink(this, "HPXStyleSheet.css", ResolveUrl("~/General/HPXStyleSheet.css"), true);
            PageHeaderManager.RegisterStylesheetLink(this, "FontsSettings.css", ResolveUrl("~/General/FontsSettings.css"), true);

            TxtTestSetFolderName.Attributes.Add("onKeyDown", "javascript:ClearErrorMessages();");
            TxtTestSetFolderName.Focus();
            RequiredFieldValidator1.ErrorMessage = string.Format(
                    "<div style='display:inline-flex;'>" +
                    "<div style='display: inline-block;'>" +
                        "<img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' src='{1}'/>" +
                    "</div>" +
                    "<div style='display: inline-block;' class='fieldValidator'>{0}</div>" +
                    "</div>", GetLocalResourceObject("InsertTestSetFolderName"), ConstImages.ERROR_MESSAGE);
        }

        /// <summary>
        /// Ok button click - called by dialog frame.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnOK_Click(object sender, EventArgs e)
        {
            string TestSetFolderName = TxtTestSetFolderName.Text;
            int result = 0;
            
            // A folder is created under parent 0 only when folder 0 itself reports ParentId -1,
            // which is treated as a root.
            if(FolderParentId != 0 || Presenter.GetTestSetPresenter().GetTestSetFolder(FolderParentId).ParentId == -1)
            {
                 result = Presenter.GetTestSetPresenter().CreateNewTestSetFolder(TestSetFolderName, "", FolderParentId);
            }
            

            // Negative results from the presenter mean failure. If no create was attempted, result
            // stays 0 and the success path runs.
            if (result < 0)
            {
                lblCreateMessages.Text = string.Format("<div style='display:inline-flex;'>" +
                    "<div style='display: inline-block;'>" +
                        "<img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' src='{1}'/>" +
                    "</div>" +
                    "<div style='display: inline-block;' class='fieldValidator'>{0}</div>" +
                    "</div>", GetLocalResourceObject(ERR_CREATE_NEW_TEST_SET_FOLDER), ConstImages.ERROR_MESSAGE);
        }
            else
            {
                // Selects the new folder and forces the tree to honour that selection. Clearing
                // the cached test-lab nodes makes the tree rebuild with the new folder.
                Presenter.GetTestSetPresenter().SetSelectedTestSetNode("test-set-folder:" + result);
                Presenter.GetTestSetPresenter().OverrideUserSelectionTestSet = true;
                TypedSession.TestLabNodes = null;

                ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), "setTimeout(function() {GetRadWindow().Close();}, 50);", true);
        }
        }

    }
}
