/*
 * Handles a page that receives uploaded analysis template archives and attaches them to a
 * resource. A submit first rejects the whole batch if any file has a disallowed extension, then
 * empties and recreates a temporary folder for the current session. Each accepted file is saved
 * there and unzipped into a scratch subfolder. It is kept only if that subfolder contains a *.tem
 * file; it is then handed to the business layer for the resource named in the query string, and
 * the resource's file details are updated. The session folder is removed after each file, and all
 * outcomes are reported through the lblNote label as HTML.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Web.UI;
using IXVEVO.PC.Common.Configuration;
using IXVEVO.PC.FileUtils;
using IXVEVO.PC.LT.Common.Message.Api;
using IXVEVO.PC.LT.Common.Message.Impl.LocalizationMessages;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.AnalysisTemplates;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.UI.UserSite.Common.Messages.Utility;
using IXVEVO.PC.Web.UI.UserSite.Images;
using Telerik.Web.UI;
using Telerik.Web.UI.Upload;

namespace IXVEVO.PC.Web.UI.UserSite.AnalysisTemplate
{
    public partial class UploadAttachment : PageBase
    {
        /// <summary>
        /// One logger shared by all requests for this page type.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(UploadAttachment));


        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every load, including postbacks, so the upload control's skin, the zero body
            // margin and both script includes are always present.
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadUpload));
            this.CurrentMaster.Body.Attributes["style"] = "margin:0px;";
            PageHeaderManager.RegisterJavascriptInclude(this, "UploadAttachment.aspx.js", ResolveUrl("~/AnalysisTemplate/UploadAttachment.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogWindowOperations.js", ResolveUrl("~/JS/DialogWindowOperations.js"));
        }

        protected void SubmitButton_Click(Object sender, EventArgs e)
        {
            lblNote.Text = string.Empty;

            // Any file with a disallowed extension rejects the whole submission before anything
            // touches the disk, so valid files sent alongside it are not processed either.
            if (RadUpload1.InvalidFiles.Count > 0)
            {
                var sb = new StringBuilder();
                string failedUploadLine = string.Format("<font style='color:red;'>{0}</font> <br /> ", Translate("FailedUploadTemplate"));
                string allowedExtensionsLine = string.Format("{0} " + string.Join(",", RadUpload1.AllowedFileExtensions) + "<br/>", Translate("AllowedFileExtension"));
                sb.Append(failedUploadLine);
                sb.Append(allowedExtensionsLine);
                foreach (UploadedFile inValidFile in RadUpload1.InvalidFiles)
                {
                    // File names come from the client and are HTML-encoded because lblNote renders
                    // its text as markup.
                    string invalidFileLine = string.Format("{0} {1}<br />", Translate("Filename"), Server.HtmlEncode(inValidFile.GetName()));
                    sb.Append(invalidFileLine);
                }

                lblNote.Text = sb.ToString();
                return;
            }

            try
            {
                //Clear resource location folder
                DeleteFolder(GetSessionLocalPath, true);
            }
            catch (UnauthorizedAccessException uex)
            {
                _logger.Error(uex.Message, uex);
                string s = Translate("Unauthorizedaccessviolationto");
                UpdateResultMessageLabel(s, true, true, true);
                return;
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
                UpdateResultMessageLabel(Translate("Generalexceptionhasoccured"), true, true, true);
                return;
            }

            // Each file is processed independently and reports into the same label, so the text
            // left at the end comes from the last file that wrote to it.
            foreach (UploadedFile validFile in RadUpload1.UploadedFiles)
            {
                UploadSingleResourceAttachment(validFile);
            }

            // The test plan presenter is refreshed after every file has been attempted, whether or
            // not uploads succeeded; a null presenter is skipped.
            ITestPlanPresenter testPlanPresenter = TypedSession.iPCPresenter.GetTestPlanPresenter();
            if (testPlanPresenter != null)
            {
                testPlanPresenter.Refresh();
            }
        }

        protected void UpdateResultMessageLabel(string message, bool newLineStart, bool newLineEnd, bool redColor)
        {
            // With all three flags false the message is assigned as is, with no wrapping.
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
                // The message is inserted into markup without encoding, so callers HTML-encode any
                // exception text before passing it. With all flags true and message "X", the label
                // gets a leading <br/>, the error image, X followed by a period inside the
                // validator div, and a trailing <br/>.
                sb.Append(string.Format("<img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' src='{1}'/> <div style='display: inline-block;' class='fieldValidator'>{0}.</div>", message, ConstImages.ERROR_MESSAGE));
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

        protected void UploadSingleResourceAttachment(UploadedFile file)
        {
            // Convert.ToInt32 returns 0 when the resourceId parameter is absent.
            int resId = Convert.ToInt32(Request["resourceId"]);
            IAnalysisTemplateBL analysisTemplateBL = null;
            string attachmentTarget = string.Empty;

            //Get Progress Context, Set Progress Values, for the upload file
            try
            {
                // Progress values are reset for each file so the upload dialog shows this file's
                // name and size instead of the previous file's.
                RadProgressContext progressContext = RadProgressContext.Current;
                progressContext.PrimaryPercent = 0;
                progressContext.PrimaryValue = string.Format("{0}MB", 0);
                progressContext.SecondaryTotal = 1;
                progressContext.SecondaryPercent = 0;
                progressContext.SecondaryValue = 0;

                //Get File Stats
                string fileName = file.GetName();
                // Integer division truncates: 1,500 bytes shows as 1KB, and anything under 1,024
                // bytes shows as 0KB.
                long totalContentLenInKB = file.ContentLength / 1024;

                //Set Progress Current Operation to File Name, Primary Percent to 0, and Primary values to file content
                progressContext.CurrentOperationText = fileName;
                progressContext.PrimaryPercent = 0;
                progressContext.PrimaryValue = string.Format("{0}KB", totalContentLenInKB);
                progressContext.PrimaryTotal = string.Format("{0}KB", totalContentLenInKB);

                // The saved path is used both for validation and for the business-layer upload, so
                // it must point at the file inside the session folder.
                attachmentTarget = SaveAttachment(file);

                // Validate Uploaded Template
                if (!ValidateTemplate(attachmentTarget))
                {
                    // ValidateTemplate has already written the reason to the label, so this path
                    // only cleans up and returns.
                    DeleteFolderNoExecption(GetSessionLocalPath);
                    return;
                }

                analysisTemplateBL = BLRegistry.Resolve<IAnalysisTemplateBL>();
                analysisTemplateBL.UploadAnalysisTemplate(resId, attachmentTarget);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
                string message = Translate("ErrMsgUploadFailed") + Server.HtmlEncode(ex.Message);
                UpdateResultMessageLabel(message, true, true, true);
                return;
            }


            try
            {
                //Validate File
                if (!File.Exists(attachmentTarget))
                    throw new Exception(Translate("ErrMsgFailedLocatingUploadFile") + Path.GetFileName(attachmentTarget));

                // The record is read back after the upload so the file details are written onto
                // its current state; if no record exists for resId, no details are stored, but the
                // success text is still shown.
                IAnalysisTemplate analysisTemplate = analysisTemplateBL.Get(resId);
                if (analysisTemplate != null)
                {
                    analysisTemplate.AnalysisTemplateFileInfo = new AnalysisTemplateFileInfo()
                    {
                        Name = Path.GetFileName(attachmentTarget),
                        UploadedBy = ApplicationContext.UserName,
                        UploadedDate = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString(),
                        FileSize = FileLengthString(attachmentTarget)
                    };
                    analysisTemplateBL.Update(analysisTemplate.ID, analysisTemplate);
                }
                lblNote.Text = Translate("Successfullyuploaded");
            }
            catch (Exception ex)
            {
                _logger.Error("Failure during AT resource description update.", ex);
                string message = Translate("ErrMsgFailedToUpdateUploadData") + Server.HtmlEncode(ex.Message);
                UpdateResultMessageLabel(message, true, true, true);
            }
            finally
            {
                // Runs on success and on failure, leaving the session folder absent.
                // SaveAttachment recreates it, so the next file in the submit loop still has
                // somewhere to save.
                DeleteFolderNoExecption(GetSessionLocalPath);
            }
        }

        private string SaveAttachment(UploadedFile zipPostedFile)
        {
            // Only the final segment of the client-supplied name is used, so any directory part
            // sent by the browser is dropped.
            FileInfo fileInfo = new FileInfo(zipPostedFile.FileName);

            string fileName = fileInfo.Name; 
            string toSaveFilePath = GetLocalPath(fileName);
            Directory.CreateDirectory(GetSessionLocalPath);

            // An existing file with the same name is not overwritten; the existing path is
            // returned and that file is what gets validated and uploaded.
            if (!File.Exists(toSaveFilePath))
            {
                zipPostedFile.SaveAs(toSaveFilePath);
            }
            return toSaveFilePath;
        }

        protected bool ValidateTemplate(string localZippedFilePath)
        {
            _logger.Entry("ValidateTemplate");
            try
            {
                if (!File.Exists(localZippedFilePath))
                {
                    _logger.Error(string.Format("Uploaded File not found {0}", localZippedFilePath));
                    string message = Translate("ErrMsgUploadValidationNoFile");
                    UpdateResultMessageLabel(message, true, true, true);
                    return false;
                }

                // Scratch folder sits beside the archive inside the session folder, so deleting
                // the session folder also removes it if the finally below does not.
                DirectoryInfo targetTempFolder = Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(localZippedFilePath), "atVContent"));
                _logger.Debug("Created temp Validation Folder " + targetTempFolder.FullName);

                try
                {
                    ZipHelper zipHelper = new ZipHelper();
                    try
                    {
                        zipHelper.UnZipDirectory(localZippedFilePath, targetTempFolder.FullName);

                        // The search is recursive, so a template nested in any subfolder of the
                        // archive passes validation.
                        if (Directory.GetFiles(targetTempFolder.FullName, "*.tem", SearchOption.AllDirectories).Length == 0)
                        {
                            _logger.Error(string.Format("No *.tem files detected after unzip. Target Folder: '{0}'.", targetTempFolder.FullName));
                            string message = Translate("ErrMsgUploadValidationNoTemplate");
                            UpdateResultMessageLabel(message, true, true, true);
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Error("Failed to Unzip Template File: " + ex.Message, ex);
                        string message = Translate("ErrMsgUploadValidationUnzipFailed") + Server.HtmlEncode(ex.Message);
                        UpdateResultMessageLabel(message, true, true, true);
                        return false;
                    }
                }
                finally
                {
                   // Scratch contents are removed whether validation passed or failed. Only the
                   // archive itself stays for the caller to upload.
                   DeleteFolderNoExecption(targetTempFolder.FullName);
                }

                _logger.Exit("ValidateTemplate - OK !!");
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to Validate Template File: " + ex.Message, ex);
                string message = Translate("ErrMsgUploadFailed") + Server.HtmlEncode(ex.Message);
                UpdateResultMessageLabel(message, true, true, true);
                return false;
            }
        }

        private string GetLocalPath(string fileName)
        {
            // Plain concatenation works because the session path always ends with a backslash.
            return string.Format("{0}{1}", GetSessionLocalPath, fileName);
        }

        /// <summary>
        /// The path is built per call from the session's external ID, so each user session gets its
        /// own folder. With root R and session ID S, the value is R\orchidtmp\InternalTempFiles\S\.
        /// </summary>
        private static string GetSessionLocalPath
        {
            get
            {
                string externalSessionID = TypedSession.ExternalSessionID;
                return string.Format(@"{0}\{1}{2}\", GetAppPath(), "orchidtmp\\InternalTempFiles\\", externalSessionID);
            }

        }

        internal static string GetAppPath()
        {
            return LocalInstallation.GetRootDirectoryPath();
        }

        /// <summary>
        /// Sets the files in every subdirectory of sDir, at any depth, to Normal so that the
        /// recursive Directory.Delete is not blocked by read-only files. Errors are logged and
        /// swallowed, and deletion is still attempted afterwards.
        /// </summary>
        private static void RemoveReadOnlyAttribute(string sDir)
        {
            try
            {
                foreach (string directory in Directory.GetDirectories(sDir))
                {
                    foreach (string file in Directory.GetFiles(directory))
                    {
                        System.IO.File.SetAttributes(file, System.IO.FileAttributes.Normal);
                    }
                    RemoveReadOnlyAttribute(directory);
                }
            }

            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Uses decimal units with strict greater-than tests and integer division. For example,
        /// 2,500,000 bytes gives "2 MB", and exactly 1000 bytes gives "1000 Bytes". If the file
        /// cannot be read, it returns "0".
        /// </summary>
        private static string FileLengthString(string fileName)
        {
            string lengthString = "";
            try
            {
                FileInfo fileInfo = new FileInfo(fileName);

                if (fileInfo.Length > 1000000000)
                {
                    lengthString = string.Format("{0} GB", fileInfo.Length/1000000000);
                }
                else if (fileInfo.Length > 1000000)
                {
                    lengthString = string.Format("{0} MB", fileInfo.Length / 1000000);
                }
                else if (fileInfo.Length > 1000)
                {
                    lengthString = string.Format("{0} KB", fileInfo.Length / 1000);
                }
                else
                {
                    lengthString = string.Format("{0} Bytes", fileInfo.Length);
                }
            }

            catch (Exception ex)
            {
                _logger.ErrorEx("Failed to receive uploaded File Length String: " + fileName, ex);
                return "0";
            }
            return lengthString;
        }

        /// <summary>
        /// Used on cleanup paths where a failed delete must not replace the message already shown
        /// to the user; failures are only logged.
        /// </summary>
        protected void DeleteFolderNoExecption(string folderPath)
        {
            _logger.Entry("DeleteFolderNoExecption");
            try
            {
                // Delete target folder  
                DeleteFolder(folderPath, false);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
            }
            _logger.Exit("DeleteFolderNoExecption");
        }

        /// <summary>
        /// A missing folder is not an error. With recreate true, the folder always exists and is
        /// empty afterwards, which the submit handler relies on before saving files.
        /// </summary>
        protected void DeleteFolder(string folderPath, bool recreate = false)
        {
            if (Directory.Exists(folderPath))
            {
                RemoveReadOnlyAttribute(folderPath);
                Directory.Delete(folderPath, true);
            }

            if (recreate)
            {
                Directory.CreateDirectory(folderPath);
            }
        }

        /// <summary>
        /// Clears attributes first so that a read-only file can still be deleted. A path that does
        /// not exist is ignored.
        /// </summary>
        protected void DeleteFile(string filePath)
        {
            if (File.Exists(filePath))
            {
                File.SetAttributes(filePath, FileAttributes.Normal);
                File.Delete(filePath);
            }
        }
       
    }
}
