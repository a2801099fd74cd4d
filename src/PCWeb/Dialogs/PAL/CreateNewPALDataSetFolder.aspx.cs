/*
 * Runs the dialog that creates a PAL data set folder or, when the query string has E=1, edits the
 * name and description of the presenter's selected data set. On the first request UpdateEditValues
 * fills the title and fields. On OK the typed values are HTML-encoded and checked by IsValidInfo
 * and IsItemNameExist. The presenter then edits or adds the folder and refreshes the data set
 * list, and client script closes the dialog.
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
    public partial class CreateNewPALDataSetFolder : iPCPersistPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
            txtFolderName.Attributes.Add("onKeyDown", "javascript:ClearErrorMessages();");
            txtFolderName.Focus();
            // The validator text is HTML: the error icon ({1}) followed by the localized
            // InsertFolderName text ({0}) and a period.
            RequiredFieldValidator1.ErrorMessage = String.Format("<img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' src='{1}'/> <div style='display: inline-block;' class='fieldValidator'>{0}.</div>", GetLocalResourceObject("InsertFolderName"), ConstImages.ERROR_MESSAGE);
            if (!Page.IsPostBack)
            {
                UpdateEditValues();
                // The description field is shown only when editing a node; when creating, or
                // editing a non-node, both the label and the box are hidden.
                if (!(IsEditMode && Presenter.SelectedDataSet.IsNode))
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
                // Names and descriptions are stored HTML-encoded (see btnOK_Click), so they are
                // decoded before they fill the text boxes.
                txtFolderName.Text = HttpUtility.HtmlDecode(Presenter.SelectedDataSet.Name);
                txtNewDescription.Text = HttpUtility.HtmlDecode(Presenter.SelectedDataSet.Description);
                Title = Translate(Presenter.SelectedDataSet.IsNode ? "EditTitleNode" : "EditTitle");
            }
        }

        protected void btnOK_Click(object sender, EventArgs e)
        {
            // Encoding happens before validation, so the empty check and the duplicate lookup both
            // use the encoded form, which is also the form that gets stored.
            string name = HttpUtility.HtmlEncode(txtFolderName.Text);
            string description = HttpUtility.HtmlEncode(txtNewDescription.Text);

            if (IsValidInfo(name))
            {
                if (IsEditMode)
                {
                    Presenter.EditSelectedPALDataSet(name, description);
                }
                else
                {
                    Presenter.AddNewDataSetFolder(name, description);
                }
                Presenter.GetPALDataSetPresenter().Refresh();
                // A new Guid key for each registration stops ScriptManager from dropping the close
                // script as a duplicate.
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), System.Guid.NewGuid().ToString(), "GetRadWindow().Close({refresh:true});", true);
            }
        }

        private bool IsEditMode
        {
            get
            {
                // A missing E parameter, or any value other than exactly "1", means create mode.
                return Request.QueryString["E"] != null && Request.QueryString["E"] == "1";
            }
        }

        private bool IsValidInfo(string newName)
        {
            if (string.IsNullOrEmpty(newName))
            {
                lblCreateMessages.Text = Properties.Resources.NameIsEmpty;
                return false;
            }

            if (IsItemNameExist(newName))
            {
                lblCreateMessages.Text =
                    "<table class='InfoMessage' style='width:200px;'><tr><td><img src='" +
                    ConstImages.WARNING_IMAGE + "' /></td><td><font color='red'>" + Properties.Resources.NameAlreadyExists + "</font></td></tr></table>";
                return false;
            }

            return true;
        }

        protected bool IsItemNameExist(string name)
        {
            if(Presenter.SelectedDataSet == null)
            {
                Presenter.SelectedDataSetId = 1000;
            }
            // For a node the name lookup runs under its ParentID; otherwise it runs under the
            // selection's own Id, so a selected folder with Id 7 checks names under 7.
            int parentNode = Presenter.SelectedDataSet.Id;
            if (Presenter.SelectedDataSet.IsNode)
            {
                parentNode = Presenter.SelectedDataSet.ParentID;
            }
            // A name equal to the selected data set's own name, ignoring case, is never reported
            // as taken, so renaming "Data" to "DATA" skips the presenter lookup.
            return Presenter.SelectedDataSet != null && !name.ToLower().Equals(Presenter.SelectedDataSet.Name.ToLower()) && Presenter.IsDataSetNameExist(name, parentNode, false);
        }
    }
}
