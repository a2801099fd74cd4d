/*
 * Backs a dialog that creates a test resource folder under a parent taken from the ParentId query
 * parameter or the referrer's query. Page_Load registers styles, the client-side error-clearing
 * handler and the required-field message. btnOK_Click asks the monitor profiles presenter to
 * create the folder and selects the new node. It then clears the cached tree nodes in the session
 * and closes the RadWindow after 50 ms.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using IXVEVO.PC.Web.UI.UserSite.UI.LTDesign.BPModel;
using IXVEVO.PC.Websites;

using Telerik.Web.UI;

using IXVEVO.PC.Web.Model.Impl;
using IXVEVO.PC.Web.UI.UserSite.Constants;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.Presentation.Common;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class CreateNewTestResourceFolder : iPCPersistPage
    {
        /// <summary>
        /// Returns 0 when ParentId is absent or not an integer, since TryParse leaves the out value
        /// at 0.
        /// </summary>
        private int FolderParentId
        {
            get
            {
                string parentIdStr = null;

                if (Request.QueryString["ParentId"] != null)
                {
                    parentIdStr = Request.QueryString["ParentId"];
                }
                else if (Request.UrlReferrer != null)
                {
                    parentIdStr = HttpUtility.ParseQueryString(Request.UrlReferrer.Query)["ParentId"];
                }

                int parentId;
                Int32.TryParse(parentIdStr, out parentId);

                return parentId;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
            PageHeaderManager.RegisterStylesheetLink(this, "styles.css", ResolveUrl("~/PCWeb/Styles.css"), addInFront: true);
            PageHeaderManager.RegisterStylesheetLink(this, "HPXStyleSheet.css", ResolveUrl("~/General/HPXStyleSheet.css"), addInFront: true);
            PageHeaderManager.RegisterStylesheetLink(this, "FontsSettings.css", ResolveUrl("~/General/FontsSettings.css"), addInFront: true);

            // Typing in the name box calls ClearErrorMessages on the client, so an earlier error
            // disappears.
            TxtTestResourceFolderName.Attributes.Add(@"onKeyDown", @"javascript:ClearErrorMessages();");
            TxtTestResourceFolderName.Focus();

            RequiredFieldValidator1.ErrorMessage = String.Format("<div style='display:inline-flex;'><div style='display: inline-block;'><img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' src='{1}'/></div><div style='display: inline-block;' class='fieldValidator'>{0}</div></div>"
                                                                                                , Translate("InsertTestResourceFolderName")
                                                                                                , ConstImages.ERROR_MESSAGE);

        }

        protected void btnOK_Click(object sender, EventArgs e)
        {
            var name = TxtTestResourceFolderName.Text;
            var id = 0;

            // Creation runs for any non-zero parent; for parent 0 it runs only when the folder
            // with id 0 has ParentId -1. Because || short-circuits, that lookup happens only for
            // parent 0. If neither holds, id stays 0, which passes the id < 0 check below.
            if (FolderParentId != 0 || base.Presenter.GetMonitorProfilesPresenter().GetTestResourceFolder(FolderParentId).ParentId == -1)
            {
                id = base.Presenter.GetMonitorProfilesPresenter().CreateNewTestResourceFolder(name, "", FolderParentId);
            }

            // A negative id from CreateNewTestResourceFolder signals failure; the dialog stays
            // open with the translated UnableToCreate message.
            if (id < 0)  //there was a problem
            {
                lblCreateMessages.Text = string.Format("<div style='display:inline-flex;'><div style='display: inline-block;'><img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' src='{1}'/></div><div style='display: inline-block;' class='fieldValidator'>{0}</div></div>"
                                                                                                , Translate("UnableToCreate")
                                                                                                , ConstImages.ERROR_MESSAGE);
                return;
            }
            else
            {
                // Selects the new folder, for example "resource-folder:12", and sets the override
                // flag so this selection is used rather than the user's previous one.
                base.Presenter.GetMonitorProfilesPresenter().SetSelectedNodeMonitorProfiles("resource-folder:" + id);
                base.Presenter.GetMonitorProfilesPresenter().OverrideUserSelectionMonitorProfiles = true;
            }

            // Clearing LoadTestResourcesNodes drops the session's cached tree data that was built
            // before this folder existed.
            TypedSession.LoadTestResourcesNodes = null;
            ScriptManager.RegisterStartupScript(this.Page, Page.GetType(), Guid.NewGuid().ToString(),
            @"setTimeout( function(){GetRadWindow().Close();}, 50);", true);
        }

    }

}
