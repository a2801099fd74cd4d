/*
 * Runs a dialog that adds a services simulation project either from uploaded archive files or from
 * a server URL with credentials. OK saves each upload into a per-session temp folder and hands its
 * path to the presenter, or sends the URL, user and password to it. When the presenter's error
 * message says an encryption password is needed, the archive path is kept in ViewState under
 * "sev_zipped_path" and the password box is cleared. The password-retrieve handler then stores the
 * entered password in Session and retries, while the cancel handler clears both and deletes the
 * archive. Success closes the dialog through client script.
 */
using System;
using System.Web.UI;
using IXVEVO.LT.Model;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.LT.Exception;
using IXVEVO.PC.BL;
using IXVEVO.PC.Common;
using IXVEVO.PC.Common.Configuration;
using IXVEVO.PC.Model;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Topology.Model;
using IXVEVO.PC.Web.LoadTest.SEV;
using IXVEVO.PC.Web.Model;
using IXVEVO.PC.Web.Presentation;
using IXVEVO.PC.Web.UI.WebControls;
using PC.DynamicHostProvision;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.SEV
{
    /// <summary>
    /// description: Add new services simulation project dialog
    /// </summary>
    public partial class AddServicesSimulationProjectDialog : ServicesSimulationPageBase
    {
        /// <summary>
        /// Placeholder put into the password box; TryToAddServicesFromServer compares against it to
        /// tell whether the user has typed a password.
        /// </summary>
        private const string DEFAULT_VALUE = "defaultValue";
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AddServicesSimulationProjectDialog));

        #region Page Events

        protected void Page_Load(object sender, EventArgs e)
        {
            _logger.Entry("Page_Load");

            PageHeaderManager.RegisterJavascriptInclude(this, "AddServicesSimulationProjectDialog.aspx.js", ResolveUrl("~/SEV/AddServicesSimulationProjectDialog.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));

            TelerikSkinManagerUtility.RegisterTelerikSkin(Page, typeof(RadWindow));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadUpload));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadAsyncUpload));
            
            // Set only on the first request, so a password typed by the user survives postbacks.
            if (!IsPostBack)
            {
                Password.Text = DEFAULT_VALUE;
            }

            _logger.Exit("Page_Load");
        }

        protected void OnCancelPasswordRetrive(object sender, EventArgs e)
        {
            // Read before the ViewState entry is cleared, so the kept archive can still be
            // deleted.
            string projectPath = ViewState["sev_zipped_path"] as string;
            
            // Empties the stored password so a later add does not reuse it.
            Session[ServicesSimulationPresenter.PROJECT_ENCRYPTION_PASSWORD] = string.Empty;
            ViewState["sev_zipped_path"] = string.Empty;
            Password.Text = DEFAULT_VALUE;
            DeleteArchiveFile(projectPath);
        }

        /// <summary>
        /// Best-effort removal: a missing file, or a null path (for which File.Exists returns
        /// false), is skipped, and any error while deleting is swallowed.
        /// </summary>
        private void DeleteArchiveFile(string archiveFilePath)
        {
            try
            {
                if (System.IO.File.Exists(archiveFilePath))
                {
                    System.IO.File.Delete(archiveFilePath);
                }
            }
            catch (System.Exception)
            {
                //Ignore deleting project path
            }
        }

        protected void OnPasswordRetrive(object sender, EventArgs e)
        {
            // The password reaches the presenter through Session under the presenter's key, not as
            // an argument.
            Session[ServicesSimulationPresenter.PROJECT_ENCRYPTION_PASSWORD] = Password.Text;
            string path = ViewState["sev_zipped_path"] as string;
            ViewState["sev_zipped_path"] = string.Empty;
            // The upload control's enabled state records which radio option is active, so the
            // retry uses the same source as the original OK.
            if (RadUpload1.Enabled)
            {
                TryToAddProject(path);
            }
            else
            {
                TryToAddServicesFromServer();
            }
        }
        
        protected void OnOkClick(object sender, EventArgs e)
        {
            _logger.Entry("OnOkClick");

            // Each uploaded file is saved and added in turn; a failure on one shows its message
            // and the loop goes on to the next.
            if (RadUpload1.Enabled)
            {
                foreach (UploadedFile file in RadUpload1.UploadedFiles)
                {
                    string fileName = file.GetName();
                    //save the simulation content
                    string zipTargetTempPath = SaveSimulationProjectZipFile(file);

                    TryToAddProject(zipTargetTempPath);
                }

            }
            else
            {
                TryToAddServicesFromServer();
            }
            _logger.Exit("OnOkClick");
        }

        private void TryToAddServicesFromServer()
        {
            try
            {
                // A malformed URL throws here and is reported by the catch below like any other
                // failure.
                Uri servicesUri = new Uri(ServerUrl.Text);
                if (servicesUri.Scheme.Equals("https", StringComparison.InvariantCultureIgnoreCase) &&
                    Password.Text.Equals(DEFAULT_VALUE))
                {
                    //Remove "defaultValue" string from Password field
                    Password.Text = string.Empty;
                    return;
                }
                ServicesSimulationPresenter.AddServicesFromServer(ServerUrl.Text, Username.Text, Password.Text);
                string script = string.Format("closeRadWindow();");
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), script, true);
            }
            catch (System.Exception ex)
            {
                // Restores the placeholder so the https check above applies again on the next
                // attempt.
                Password.Text = DEFAULT_VALUE;
                // The exception message is shown inline in red, followed by a line break.
                lblMessages.Text = String.Format("<font style='color:red;'>{0}</font> <br /> ", ex.Message);
                _logger.Error("Failed to add SV project.", ex);
            }
        }

        private void TryToAddProject(string path)
        {
            try
            {
                ServicesSimulationPresenter.AddProject(path);
                // The archive is removed only after a successful add; on failure it stays on disk
                // so a password retry can use it.
                DeleteArchiveFile(path);
                string script = string.Format("closeRadWindow();");
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), script, true);
            }
            catch (System.Exception ex)
            {
                // The password request is recognized by a marker text inside the message, not by
                // the exception type.
                if (ex.Message.Contains(SEVEncryptionPasswordRequiredException.SEV_ENCRYPTION_PASSWORD_REQUIRED_EXCEPTION))
                {
                    //Clear the password field
                    Password.Text = string.Empty;
                    ViewState["sev_zipped_path"] = path;
                }
                else
                {
                    Password.Text = DEFAULT_VALUE;
                    lblMessages.Text = String.Format("<font style='color:red;'>{0}</font> <br /> ", ex.Message);
                    _logger.Error("Failed to add SV project.", ex);
                }
            }
        }

        private string SaveSimulationProjectZipFile(UploadedFile zipPostedFile)
        {
            _logger.Entry("SaveAndUnzipSimulationProjectZipFile");

            // Keeps only the file-name part of the client-supplied name and drops any directory.
            string fileName = new System.IO.FileInfo(zipPostedFile.FileName).Name;
            string localPath = string.Format(@"{0}\{1}", SessionLocalPath, fileName);

            //delete the directory for clean start.
            if (System.IO.Directory.Exists(SessionLocalPath))
            {
                // Each call wipes the whole session folder, so only the most recently saved
                // archive remains there.
                System.IO.Directory.Delete(SessionLocalPath, true);
            }
            System.IO.Directory.CreateDirectory(SessionLocalPath);

            if (!System.IO.File.Exists(localPath))
            {
                zipPostedFile.SaveAs(localPath);
            }

            return localPath;
        }

        private string SessionLocalPath
        {
            get
            {
                string externalSetId = TypedSession.ExternalSessionID;
                // Example: root "C:\PC" and session id "42" give "C:\PC\orchidtmp\TempFiles\42\",
                // which ends in a separator.
                return string.Format(@"{0}\{1}{2}\", LocalInstallation.GetRootDirectoryPath(), @"orchidtmp\TempFiles\", externalSetId);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Shared handler for both radio buttons, which are told apart by the sender's ID.
        /// </summary>
        protected void RadioButton_AddServicesOptionClicked(object sender, EventArgs e)
        {
            if (((System.Web.UI.WebControls.RadioButton)sender).ID.Equals("FromServer"))
            {
                RadUpload1.Enabled = false;
                ServerUrl.Enabled = true;
                if (!string.IsNullOrEmpty(ServerUrl.Text))
                {
                    // For the server option, OK is enabled only when a URL is already entered; the
                    // file option always disables OK here.
                    btnOk.Enabled = true;
                }
            }
            else
            {
                RadUpload1.Enabled = true;
                ServerUrl.Enabled = false;
                btnOk.Enabled = false;
            }
        }

        #endregion
    }
}
