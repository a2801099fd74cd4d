/*
 * Copies the selected report under a new name that the user picks. On first load it suggests the
 * first free name of the form baseName_n in the report's parent folder. On OK it rejects an empty
 * name or a name already used in that folder, then asks the presenter to duplicate the report.
 * Page_Load rebuilds the localized messages on each request and runs before the click handler, so
 * they are set whenever btnOK_Click reads them. On success OK is disabled and the client window is
 * closed with the new id.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.Presentation;
using IXVEVO.PC.Web.Presentation.Common;
using System.Web;
using IXVEVO.PC.Web.UI.UserSite.Images;
using AjaxControlToolkit;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public class DuplicateReport : iPCPage
    {
        private string EMPTY_SAVE_AS_NAME;
        private string ITEM_SAVED;
        private string ITEM_NOT_SAVED;
        private string NAME_ALREADY_IN_USE;
        /// <summary>
        /// Parent folder id cached on the first read of ParentFolderId within a request.
        /// </summary>
        private int? _parentFolderId;

        protected Label lblSaveAsTitle;
        protected TextBox txtSaveAsName;
        protected Label txtMessagesLabel;
        protected Label txtMessages;
        protected Button btnOK;
        protected Button btnClose;
        protected FilteredTextBoxExtender filterSaveAsName;

        #region ASP Controls
        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
            string itemType = Translate("PALReport");
            EMPTY_SAVE_AS_NAME = Translate("NameIsNotValid", itemType);
            ITEM_SAVED = Translate("Saved", itemType);
            ITEM_NOT_SAVED = Translate("CannotBeSaved", itemType);
            NAME_ALREADY_IN_USE = Translate("NameAlreadyUsed", itemType);
            // The empty-name error is built here but kept hidden; btnOK_Click makes the label
            // visible and replaces its text as needed.
            txtMessages.Text = "<div>" + 
                                    "<div style='float: left; margin-right: 10px; padding-bottom: 4px'>" +
                                        "<img src='" + ConstImages.ERROR_MESSAGE + "'/>" +
                                    "</div>" +
                                    "<div style='display: inline-block; width: calc(100% - 37px)' class='fieldValidator'>" + EMPTY_SAVE_AS_NAME + ".</div>" +
                                "</div>";
            txtMessages.Visible = false;
            // The name is suggested only on first load, so a postback keeps what the user typed.
            if (!IsPostBack)
            {
                var report = Presenter.GetPALReportPresenter().GetReport(ReportId);
                var baseName = report.Name;

                txtSaveAsName.Text = GetAvailableName(baseName);
                txtSaveAsName.MaxLength = 50;
                txtSaveAsName.Attributes["onkeypress"] = "preventChar();";
            }
        }
        protected int ReportId
        {
            get { return Presenter.GetPALReportPresenter().SelectedReportId; }
        }

        protected int ParentFolderId
        {
            get
            {
                // Looks up the report once per request; later reads reuse the cached value.
                if (_parentFolderId == null)
                    _parentFolderId = Presenter.GetPALReportPresenter().GetReport(ReportId).ParentID;
                return _parentFolderId.Value;
            }
        }

        string GetAvailableName(string baseName)
        {
            // Tries baseName_1, baseName_2 and so on, one existence check per candidate; with
            // Report_1 taken and Report_2 free it returns Report_2. A Guid string comes back only
            // if every number below int.MaxValue is taken.
            for (int i = 1; i < int.MaxValue; i++)
            {
                var name = baseName + "_" + i;
                if(!Presenter.GetPALReportPresenter().IsReportNameExist(name, ParentFolderId))
                    return name;
            }
            return Guid.NewGuid().ToString();
        }

        protected void btnOK_Click(object sender, EventArgs e)
        {
            string saveAsName = txtSaveAsName.Text;
            txtMessages.Visible = true;
            if (!string.IsNullOrEmpty(saveAsName))
            {
                // Uniqueness is checked within the source report's parent folder; a clash shows
                // the name-in-use error and stops before duplicating.
                if (Presenter.GetPALReportPresenter().IsReportNameExist(saveAsName, ParentFolderId))
                {
                    txtMessages.Text = "<div>" +
                                            "<div style='float: left; margin-right: 10px; padding-bottom: 4px'>" +
                                                "<img src='" + ConstImages.ERROR_MESSAGE + "'/>" +
                                            "</div>" +
                                            "<div style='display: inline-block; width: calc(100% - 37px)' class='fieldValidator'>" + NAME_ALREADY_IN_USE + ".</div>" +
                                        "</div>";
                    return;
                }
                var id = Presenter.GetPALReportPresenter().DuplicateSelectedPALReport(CurrentUserName, saveAsName);
                // A positive id means the copy was created; any other value shows the
                // cannot-be-saved error.
                if (id > 0)
                {
                    txtMessages.Text = ITEM_SAVED;
                    txtMessages.Style[HtmlTextWriterStyle.Color] = "Black";
                    btnOK.Enabled = false;
                    // Doubled braces in the format produce literal braces, so an id of 42 yields
                    // Close({newID:42}).
                    string script = string.Format("GetRadWindow().Close({{newID:{0}}});", id);
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Guid.NewGuid().ToString(), script, true);
                }
                else
                {
                    txtMessages.Text = "<div>" +
                                            "<div style='float: left; margin-right: 10px; padding-bottom: 4px'>" +
                                                "<img src='" + ConstImages.ERROR_MESSAGE + "'/>" +
                                            "</div>" +
                                            "<div style='display: inline-block; width: calc(100% - 37px)' class='fieldValidator'>" + ITEM_NOT_SAVED + ".</div>" +
                                        "</div>";
                }
            }
            else
            {
                txtMessages.Text = "<div>" +
                                        "<div style='float: left; margin-right: 10px; padding-bottom: 4px'>" +
                                            "<img src='" + ConstImages.ERROR_MESSAGE + "'/>" +
                                        "</div>" +
                                        "<div style='display: inline-block; width: calc(100% - 37px)' class='fieldValidator'>" + EMPTY_SAVE_AS_NAME + ".</div>" +
                                    "</div>";
            }

        }
        #endregion

    }
}
