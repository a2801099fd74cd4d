/*
 * Fetches an analysis template's storage archive into a per-session temp folder, extracts it,
 * finds the AT.zip inside, renames it to the requested file name and hands it to the browser. The
 * submit click drives DownloadAnalysisTemplateStorage, which calls PrepareLocalFolder to wipe and
 * recreate the session folder, then downloads, unzips, searches and moves the file before
 * DownloadFileToClient. All temp files of a session share one folder derived from the external
 * session ID, so each download deletes the files left by the previous one. Any failure hides the
 * client loading indicator, shows a red message in lblNote and sends no file.
 */
using System;
using System.IO;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using IXVEVO.LT.Logger;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.AnalysisTemplates;
using IXVEVO.PC.Common.Configuration;
using Telerik.Web.UI;
using IXVEVO.PC.FileUtils;
using IXVEVO.PC.Licenses.Security;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.Licenses;
using IXVEVO.PC.FileUtils.FileStorageAPI;


namespace IXVEVO.PC.Web.UI.UserSite.AnalysisTemplate
{
    public class DownloadAttachment : DownloadPageBase
    {

        #region logging
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(DownloadAttachment));
        #endregion

        #region Declarations

        protected Label lblNote;

        protected HtmlGenericControl divActionsPane;

        protected Button SubmitButton;

        protected Button btnClose;

        #endregion

        #region Event Handlers

        /// <summary>
        /// Runs on every request, postbacks included, so the skin and script includes are
        /// registered each time the page renders.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadUpload));

            CurrentMaster.Body.Attributes["style"] = "margin:0px;";
            PageHeaderManager.RegisterJavascriptInclude(this, "DownloadAttachment.aspx.js", ResolveUrl("~/AnalysisTemplate/DownloadAttachment.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogWindowOperations.js", ResolveUrl("~/JS/DialogWindowOperations.js"));
        }

        protected void SubmitButton_Click(object sender, EventArgs e)
        {
            DownloadAnalysisTemplateStorage();
        }

        /// <summary>
        /// newPath is set only once the move has succeeded, and statusOk guards the final send, so
        /// DownloadFileToClient runs only when the whole try block completed.
        /// </summary>
        protected void DownloadAnalysisTemplateStorage()
        {
            const string TEMP_AT_FileName = "AT.zip";
            string destFile   = string.Empty;
            string newPath    = string.Empty;
            bool   statusOk   = true;

            _logger.Entry("DownloadAnalysisTemplateStorage");

            try
            {
                // The fileName parameter only names the file sent to the client; Path.GetFileName
                // below drops any directory part before it is used as a local path.
                destFile = Request["fileName"];
                if (string.IsNullOrEmpty(destFile))
                {
                    throw new FileNotFoundException(Translate("errNoTemplate"));
                }

                // prepare call to AT BL
                var resourceId = Convert.ToInt32(Request["resourceId"]);
                // resourceId comes from Convert.ToInt32, which gives 0 when the parameter is
                // missing and throws FormatException when it is not numeric; that exception lands
                // in the catch below.
                var atBL = BLRegistry.Resolve<IAnalysisTemplateBL>();
               
                _logger.Debug(string.Format("DownloadAnalysisTemplate - Started. Resource ID {0}, fileName {1}", resourceId, destFile));

                // PrepareLocalFolder returns null instead of throwing, so the null check turns
                // that into an exception for the common error path.
                string localFolder = PrepareLocalFolder();
                if (string.IsNullOrEmpty(localFolder))
                {
                    throw new ApplicationException("Failed to Prepare Local Folder Path");
                }
                _logger.Debug(string.Format("DownloadAnalysisTemplate - Local Temp Folder Path: {0}", localFolder));

                // Compose file path where to download
                var filePath = Path.Combine(localFolder, string.Format("{0}.zip", resourceId));

                // Download the storage file
                atBL.DownloadAnalysisTemplate(resourceId, filePath);

                _logger.Debug(string.Format("DownloadAnalysisTemplate - File Downloaded: {0}", filePath));

                // Unzip storage 
                ZipHelper zipper = new ZipHelper();
                // The archive is extracted into the same folder it was saved in; for resourceId 42
                // it is saved as <session folder>\42.zip and its contents sit beside it.
                zipper.UnZipDirectory(filePath, localFolder);

                // look for the AT.zip file recursively under the local folder, all sub directories included
                var fileNames = Directory.GetFiles(localFolder, TEMP_AT_FileName, SearchOption.AllDirectories);
                // The search includes subfolders because AT.zip may sit at any depth in the
                // storage archive; when several match, only the first returned path is used.
                if (fileNames.Length == 0)
                {
                    throw new ApplicationException(string.Format("Failed to unzip {0} from Storage.zip.", TEMP_AT_FileName));
                }

                // AT file found under Storage.zip
                var sourceFile = fileNames[0];

                _logger.Debug(string.Format("DownloadAnalysisTemplate - AT.zip Located & Unzipped from Storage: {0}", sourceFile));

                // Rename/Move to AT name
                newPath = Path.Combine(localFolder, Path.GetFileName(destFile));
                FileMove(sourceFile, newPath);
            }
            catch (Exception ex)
            {
                // A fresh GUID key makes the script block register on every failure instead of
                // being skipped as a duplicate, and the script turns off the loading overlay the
                // client shows.
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(),
                    "SetLoadingDivVisibility(false);", true);

                // The translated text is a format string that receives the exception message as
                // its argument.
                UpdateResultMessageLabel(string.Format(Translate("errDownloadTemplate"), ex.Message), false,false,true);
                _logger.ErrorEx("Failed download file from ALM: " + ex.Message, ex);
                statusOk = false;
            }

            // Download at client side
            if (statusOk)
            {
                DownloadFileToClient(destFile, newPath);
            }
        }

        /// <summary>
        /// The first parameter is the source file. An existing target is set to Normal attributes
        /// first, since a read-only file cannot be deleted, and is removed because File.Move throws
        /// when the destination exists.
        /// </summary>
        protected void FileMove(string destFile, string newPath)
        {
            if (File.Exists(newPath))
            {
                File.SetAttributes(newPath, FileAttributes.Normal);
                File.Delete(newPath);
            }
            File.Move(destFile, newPath);
        }

        /// <summary>
        /// Recreates the session folder from scratch and returns its path, or null after logging
        /// when any step fails.
        /// </summary>
        protected string PrepareLocalFolder()
        {
            try
            {
                // Delete existing temp file local path first
                if (Directory.Exists(SessionLocalPath))
                {
                    if (Directory.Exists(SessionLocalPath))
                    {
                        RemoveReadOnlyAttribute(SessionLocalPath);
                    }
                    Directory.Delete(SessionLocalPath, true);
                }

                Directory.CreateDirectory(SessionLocalPath);
                return SessionLocalPath;
            }
            catch (UnauthorizedAccessException ex)
            {
                _logger.Error(ex.Message, ex);
                return null;
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// Root path, then orchidtmp\TempFiles\, then the session ID and a trailing separator; with
        /// root C:\App and session abc this gives C:\App\orchidtmp\TempFiles\abc\.
        /// </summary>
        private static string SessionLocalPath
        {
            get
            {
                var SessionID = TypedSession.ExternalSessionID;
                return string.Format("{0}\\{1}{2}\\", GetAppPath(), "orchidtmp\\TempFiles\\", SessionID);
            }
        }

        /// <summary>
        /// With all three flags false the message is assigned as plain text; otherwise it is
        /// wrapped, so (msg, false, false, true) yields &lt;font
        /// style='color:red;'&gt;msg&lt;/font&gt;.
        /// </summary>
        protected void UpdateResultMessageLabel(String message, bool newLineStart, bool newLineEnd, bool redColor)
        {
            if (!redColor && !newLineStart && !newLineEnd)
            {
                lblNote.Text = message;
                return;
            }

            var sb = new StringBuilder();

            if (newLineStart)
            {
                sb.Append("<br/>");
            }

            if (redColor)
            {
                sb.Append(string.Format("<font style='color:red;'>{0}</font>", message));
            }
            else
            {
                sb.Append(message);
            }

            if (newLineEnd)
            {
                sb.Append("<br/>");
            }

            lblNote.Text = sb.ToString();
        }

        internal static string GetAppPath()
        {
            return LocalInstallation.GetRootDirectoryPath();
        }

       
        #endregion

        /// <summary>
        /// Resets the attributes of the files inside each subdirectory of sDir and recurses into
        /// it; errors are logged and swallowed, so a later Directory.Delete can still fail and is
        /// then caught in PrepareLocalFolder.
        /// </summary>
        private static void RemoveReadOnlyAttribute(string sDir)
        {
            try
            {
                // Process the list of files found in the directory
                foreach (var subDir in Directory.GetDirectories(sDir))
                {
                    foreach (var file in Directory.GetFiles(subDir))
                    {
                        File.SetAttributes(file, FileAttributes.Normal);
                    }

                    RemoveReadOnlyAttribute(subDir);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
            }
        }
    }
}
