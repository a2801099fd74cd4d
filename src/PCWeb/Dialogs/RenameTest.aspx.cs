/*
 * Dialog page that renames the selected test and, on success, closes its window with a refresh
 * request. The first load fills the box with the presenter's selected test name. On OK, when
 * versioning is enabled, the test must be checked out by the current user before Presenter.Rename
 * runs. Each refusal or failure writes a localized HTML message into lblMessages and leaves the
 * dialog open.
 */
using IXVEVO.LT.Exceptions;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.BL.Versions;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
	public class RenameTest : iPCPage
	{
        /// <summary>
        /// Local resource keys. TestIsLocked is expected to contain a {0} slot for the user holding
        /// the checkout.
        /// </summary>
        private const string ERR_UNABLE_TO_RENAME = "NewNameNotUnique";
        private const string ERR_INSERT_TEST_NAME = "InsertTestName";
        private const string ERR_TEST_LOCKED = "TestIsLocked";
        private const string ERR_NOT_CHECKED_OUT = "NeedToCheckOut";

		#region Protected fields
		protected System.Web.UI.WebControls.Panel PanelRenameTest;
		protected System.Web.UI.WebControls.Label lblName;
		protected System.Web.UI.WebControls.TextBox txtTestName;
		protected AjaxControlToolkit.FilteredTextBoxExtender filterName;
        protected System.Web.UI.WebControls.Label lblMessagesTitle;
        protected System.Web.UI.WebControls.Label lblMessages;
        protected System.Web.UI.WebControls.RequiredFieldValidator RVTestName;
        protected System.Web.UI.WebControls.Button btnOK;
        protected System.Web.UI.WebControls.Button btnClose;
        #endregion Protected fields

        protected void Page_Load(object sender, System.EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", this.ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
            
            // Filled only on the first request, so a postback keeps what the user typed.
            if (!IsPostBack)
            {
                this.txtTestName.Text = this.Presenter.SelectedTestName;
                this.RVTestName.ErrorMessage = string.Format("<div><div style='float: left; margin-right: 10px; padding-bottom: 4px'><img src='{1}'/></div><div style='display: inline-block; width: calc(100% - 37px)' class='fieldValidator'>{0}.</div></div>", GetLocalResourceObject(ERR_INSERT_TEST_NAME), ConstImages.ERROR_MESSAGE);
            }
        }

        protected void btnRename_Click(object sender, System.EventArgs e)
        {
            // check if test can be renamed if version support enabled
            if (Presenter.GetDashboardPresenter().IsVersioningEnabled())
            {
                // These checks run only with versioning enabled. Without it, rename goes straight
                // to the presenter.
                var activeTest = Presenter.GetSelectedTest();

                // Checked before the not-checked-out case, so a test locked by another user shows
                // that user's name rather than the generic check-out message.
                if (VcHelper.IsCheckedOut(activeTest) && !VcHelper.IsCheckedOutByMe(activeTest))
                {
                    var errMessage = string.Format(GetLocalResourceObject(ERR_TEST_LOCKED).ToString(), activeTest.VcUserName);
                    lblMessages.Text = string.Format("<div><div style='float: left; margin-right: 10px; padding-bottom: 4px'><img src='{1}'/></div><div style='display: inline-block; width: calc(100% - 37px)' class='fieldValidator'>{0}.</div></div>", errMessage, ConstImages.ERROR_MESSAGE);
                    return;
                }
                // A test nobody has checked out cannot be renamed either; the user is asked to
                // check it out first.
                if (!VcHelper.IsCheckedOut(activeTest))
                {
                    lblMessages.Text = string.Format("<div><div style='float: left; margin-right: 10px; padding-bottom: 4px'><img src='{1}'/></div><div style='display: inline-block; width: calc(100% - 37px)' class='fieldValidator'>{0}.</div></div>", GetLocalResourceObject(ERR_NOT_CHECKED_OUT), ConstImages.ERROR_MESSAGE);
                    return;
                }
            }
            // A false return is always reported as NewNameNotUnique, whatever the presenter's
            // reason.
            if (!Presenter.Rename(this.txtTestName.Text))
            {
                this.lblMessages.Text = string.Format("<div><div style='float: left; margin-right: 10px; padding-bottom: 4px'><img src='{1}'/></div><div style='display: inline-block; width: calc(100% - 37px)' class='fieldValidator'>{0}.</div></div>", GetLocalResourceObject(ERR_UNABLE_TO_RENAME), ConstImages.ERROR_MESSAGE);
            }
            else
            {
                // The client receives {refresh:true} so the opener can reload after the rename.
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "GetRadWindow().Close({refresh:true});", true);
            }
        }

        /// <summary>
        /// The id query value, or 0 when it is missing or not an integer.
        /// </summary>
        protected int TestInstanceID
        {
            get
            {
                int TestInstanceID;
                Int32.TryParse(Request.QueryString["id"], out TestInstanceID);
                return TestInstanceID;
            }
        }
    }
}
