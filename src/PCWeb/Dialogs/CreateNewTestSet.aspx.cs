using System;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.Common;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.Impl;
using IXVEVO.PC.Web.UI.UserSite.Images;
using System.Web;
using System.Web.UI;
using System.Text.RegularExpressions;
using AjaxControlToolkit;


namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    /// <summary>
    /// Represents the CreateNewTestSet Dialog GUI which allows the user to create a new Test Set - A modal dialog window 
    /// is openned when the CreateNewTestSet is called.
    /// 
    /// GUI
    /// ---
    /// TextBox: for testset name.
    /// Button: Create - call the create method to call the business logic to create a new Test Set and close.
    /// LinkButton: Cancel - close the window without any modifications.
    /// 
    /// How to call
    /// ---------------
    /// 
    /// When user clicks on new test set button this dialog is called from Javascript
    /// </summary>
    public partial class CreateNewTestSet : IXVEVO.PC.Web.Presentation.Common.iPCPersistPage
    {
        #region Fields

        private const string ERR_CREATE_NEW_TEST_SET = "UnableToCreate";

        #endregion Fields

        #region Properties
        /// <summary>
        /// Prefers ParentId from this page's own query string (hover menu). Otherwise it reads it
        /// from the referring page's URL (context menu). Missing or unparsable values give 0.
        /// </summary>
        private int TestSetParentId
        {
            get
            {
                string testSetParentIdString = null;
                // request.QueryString is used when user clicks new test set from the hover menu
                if (Request.QueryString["ParentId"] != null)
                    testSetParentIdString = Request.QueryString["ParentId"];
                // When user clicks on "New test set" from context menu
                else if (Request.UrlReferrer != null)
                {
                    testSetParentIdString = HttpUtility.ParseQueryString(Request.UrlReferrer.Query)["ParentId"];
                }

                int parseResult;
                int.TryParse(testSetParentIdString, out parseResult);
                return parseResult;
            }
        }

        #endregion Properties

        #region Log 


        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(CreateNewTestSet));
        #endregion Log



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

            TxtTestSetName.Attributes.Add("onKeyDown", "javascript:ClearErrorMessages();");
            TxtTestSetName.Focus();
            RequiredFieldValidator1.ErrorMessage = string.Format(
                    "<div style='display:inline-flex;'>" +
                    "<div style='display: inline-block;'>" +
                        "<img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' src='{1}'/>" +
                    "</div>" +
                    "<div style='display: inline-block;' class='fieldValidator'>{0}</div>" +
                    "</div>", GetLocalResourceObject("InsertTestSetName"), ConstImages.ERROR_MESSAGE);
        }


        /// <summary>
        /// Ok button click - called by dialog frame.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnOK_Click(object sender, EventArgs e)
        {
            string testsetName = TxtTestSetName.Text;

            //escape/backslash/comma/double-quote
            if (Regex.IsMatch(testsetName, @"[\\^,""*]"))
            {
                lblCreateMessages.Text =string.Format("<div style='display:inline-flex;'>" +
                    "<div style='display: inline-block;'>" +
                        "<img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' src='{1}'/>" +
                    "</div>" +
                    "<div style='display: inline-block;' class='fieldValidator'>{0}</div>" +
                    "</div>", Translate(ERR_CREATE_NEW_TEST_SET), ConstImages.ERROR_MESSAGE);
                return;
            }

            // With parent 0 no test set is created; an error message is shown and the dialog
            // stays open.
            if (TestSetParentId != 0)
            {
                try
                {
                    // Failures here are logged and shown inline; the dialog stays open so the user
                    // can correct the name.
                    Presenter.GetTestSetPresenter().CreateNewTestSet(testsetName, "", TestSetParentId);
                }
                catch(Exception exception)
                {
                    _logger.Error("error creating test set " + TxtTestSetName.Text, exception);
                    lblCreateMessages.Text = string.Format("<div style='display:inline-flex;'>" +
                        "<div style='display: inline-block;'>" +
                            "<img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' src='{1}'/>" +
                        "</div>" +
                        "<div style='display: inline-block;' class='fieldValidator'>{0}</div>" +
                        "</div>", Translate(ERR_CREATE_NEW_TEST_SET), ConstImages.ERROR_MESSAGE);
                    return;
                }
            }
            else
            {
                lblCreateMessages.Text = string.Format("<div style='display:inline-flex;'>" +
                    "<div style='display: inline-block;'>" +
                        "<img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' src='{1}'/>" +
                    "</div>" +
                    "<div style='display: inline-block;' class='fieldValidator'>{0}</div>" +
                    "</div>", Translate(ERR_CREATE_NEW_TEST_SET), ConstImages.ERROR_MESSAGE);
                return;
            }
            // The short delay lets the postback response finish rendering before the RadWindow
            // closes itself.
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), "setTimeout(function() { GetRadWindow().Close(); }, 50);", true);
        }
        
    }
}
