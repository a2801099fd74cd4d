/*
 * Runs the dialog that creates a PAL report folder or, when the query string has E=1, edits the
 * name and description of the presenter's selected report. The first request sets the title and,
 * in edit mode, fills the fields with decoded stored values. On OK the HTML-encoded input goes
 * through IsValidInfo, which shows an inline error for an empty or duplicate name. Otherwise the
 * presenter edits or adds the folder and a startup script closes the dialog with a refresh flag.
 */
using System;
using System.Web;
using System.Web.UI;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs;
using IXVEVO.PC.Web.UI.UserSite.Properties;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.PAL
{
    public partial class CreateNewPALReportFolder : iPCPersistPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
            txtFolderName.Attributes.Add("onKeyDown", "javascript:ClearErrorMessages();");
            txtFolderName.Focus();
            // The required-field message is an error icon beside the NameIsEmpty resource text,
            // laid out with inline-flex so the icon and text stay on one line.
            RequiredFieldValidator1.ErrorMessage = "<div style='display:inline-flex;'>" +
                                                    "<div style='display: inline-block;'>" +
                                                        "<img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' " +
                                                                "src='" +
                                                                ConstImages.ERROR_MESSAGE + "'/>" +
                                                            "</div>" +
                                                            "<div style='display: inline-block;' class='fieldValidator'>" +
                                                                Properties.Resources.NameIsEmpty +
                                                            "</div>" +
                                                        "</div>";
            if (!Page.IsPostBack)
            {
                UpdateEditValues();
                // The description box appears only when editing a node; in create mode, or when
                // editing a non-node report, the label and box are hidden.
                if (!(IsEditMode && Presenter.SelectedReport.IsNode))
                {
                    lblDescription.Visible = txtNewDescription.Visible = false;
                }
            }
        }

        private void UpdateEditValues()
        {
            Title = Translate("CreateTitle");
            if (IsEditMode)
            {
                // Stored values are HTML-encoded by btnOK_Click, so they are decoded here before
                // display.
                txtFolderName.Text = HttpUtility.HtmlDecode(Presenter.SelectedReport.Name);
                txtNewDescription.Text = HttpUtility.HtmlDecode(Presenter.SelectedReport.Description);
                Title = Translate(Presenter.GetPALReportPresenter().SelectedReport.IsNode ? "EditTitleNode" : "EditTitle");
            }
        }

        protected void btnOK_Click(object sender, EventArgs e)
        {
            // The encoded text is what gets validated and stored, so a name typed as a<b is
            // checked and saved as a&lt;b.
            string name = HttpUtility.HtmlEncode(txtFolderName.Text);
            string description = HttpUtility.HtmlEncode(txtNewDescription.Text);

            if (IsValidInfo(name))
            {
                if (IsEditMode)
                {
                    Presenter.EditSelectedPALReport(name, description);
                }
                else
                {
                    Presenter.AddNewReportFolder(name, description);
                }
                // The Guid key makes each registration unique, so ScriptManager never treats the
                // close script as a duplicate.
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), System.Guid.NewGuid().ToString(), "GetRadWindow().Close({refresh:true});", true);
            }
        }

        private bool IsEditMode
        {
            get
            {
                // Edit mode requires E to be exactly "1"; any other value or a missing parameter
                // means create mode.
                return Request.QueryString["E"] != null && Request.QueryString["E"] == "1";
            }
        }

        private bool IsValidInfo(string newName)
        {
            // This server-side check repeats the validator's empty-name message in
            // lblCreateMessages and blocks any presenter call.
            if (string.IsNullOrEmpty(newName))
            {
                lblCreateMessages.Text = "<div style='display:inline-flex;'>" +
                                            "<div style='display: inline-block;'>" +
                                                "<img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' " +
                                                        "src='" + ConstImages.ERROR_MESSAGE + "'/>" +
                                                "</div>" +
                                                "<div style='display: inline-block;' class='fieldValidator'>"+ Properties.Resources.NameIsEmpty +  "</div>" +
                                                "</div>";
                return false;
            }

            if (IsItemNameExist(newName))
            {
                // The duplicate-name message uses the same icon and layout as the empty-name
                // message, with only the resource text changed.
                lblCreateMessages.Text = "<div style='display:inline-flex;'>" +
                                            "<div style='display: inline-block;'>" +
                                            "<img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' " +
                                                "src='" + ConstImages.ERROR_MESSAGE + "'/>" +
                                                "</div>" +
                                                "<div style='display: inline-block;' class='fieldValidator'>" + Properties.Resources.NameAlreadyExists + "</div>" +
                                                "</div>";
                return false;
            }

            return true;
        }

        protected bool IsItemNameExist(string name)
        {
            if (Presenter.SelectedReport == null)
            {
                Presenter.SelectedReportId = 1000;
            }
            // The lookup scope is SelectedReportId, or the ParentID when the selected report is a
            // node.
            int parentNode = Presenter.SelectedReportId;
            if (Presenter.SelectedReport.IsNode)
            {
                parentNode = Presenter.SelectedReport.ParentID;
            }

            // The comparison with the selected report's own name is case-sensitive: a typed
            // "reports" against a stored "Reports" counts as different, so IsReportNameExist is
            // still consulted.
            return Presenter.SelectedReport != null && !name.Equals(Presenter.SelectedReport.Name) && Presenter.IsReportNameExist(name, parentNode);
        }
    }
}
