/*
 * Handles one asynchronous upload of a zipped script and returns a result holding a success flag
 * and a localized message. Process checks the refid query value against the session token, then
 * UpdateUploadProperties reads the target folder, the overwrite or rename choice, the all-files or
 * runtime mode and the keep-checkout flag into instance properties. UploadScript then stages the
 * zip in a per-session temp folder and prepares metadata when needed. It passes everything to
 * ScriptUploader over REST. UploadReportToResult turns the returned report into text using the
 * folder path stored earlier, so these steps must run in that order. The session temp folder is
 * recreated at the start of UploadScript and deleted in its finally block.
 */
using System;
using System.IO;
using System.Linq;
using Ionic.Zip;
using Telerik.Web.UI;
using System.Web;
using System.Web.SessionState;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Common.Configuration;
using IXVEVO.PC.FileUtils;
using IXVEVO.PC.ScriptUploader.Model;
using IXVEVO.PC.Security.SSO;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Authorization;
using IXVEVO.PC.ScriptUploader;
using IXVEVO.PC.ScriptUploader.Rest;

namespace IXVEVO.PC.Web.UI.UserSite.Scripts
{
    public class AsyncScriptUploadHandler : AsyncUploadHandler, IRequiresSessionState
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AsyncScriptUploadHandler));
        /// <summary>
        /// Query-string keys and the values accepted for them; the switch statements compare values
        /// case-sensitively, so for example overwrite in lower case is rejected as an invalid
        /// option.
        /// </summary>
        public const string ContextParamAlmUploadFolder = "uploadTo";
        public const string ContextParamScriptExists = "scriptExits";
        public const string ContextParamUploadMethod = "uploadMode";
        public const string ContextParamKeepCheckout = "keepCheckout";
        public const string UploadMethodAllFiles = "ALL";
        public const string UploadMethodRuntime = "RunTime";
        public const string ScriptExistsOverwrite = "Overwrite";
        public const string ScriptExistsRename = "Rename";
        public const string ContextSessionRefId = "refid";

        /// <summary>
        /// Per-request options set by UpdateUploadProperties and read later by UploadScript,
        /// PrepareScriptMetadata and UploadReportToResult; they keep their defaults until that call
        /// succeeds.
        /// </summary>
        private bool RunTimeOnly { get; set; }
        private bool KeepCheckOut { get; set; }
        private int UploadFolderID { get; set; }
        private string UploadFolderPath { get; set; }
        private ScriptUploaderSettings.TestExistUploadOption ScriptExistUploadOption { get; set; }

        /// <summary>
        /// Called for each uploaded file; a failure to build the result object returns null, and
        /// every later failure is recorded in the result instead of being thrown.
        /// </summary>
        protected override IAsyncUploadResult Process(UploadedFile file, HttpContext context, IAsyncUploadConfiguration configuration, string tempFileName)
        {
            _logger.Entry("Process");
            AsyncScriptUploadResult scriptResult = null;

            // Runs outside any try block, so a token mismatch escapes as InvalidOperationException
            // rather than becoming a failed result.
            ValidateSession(context);

            try
            {
                // The result must exist before the second try block because both of its catch
                // handlers write into it.
                scriptResult = CreateDefaultUploadResult<AsyncScriptUploadResult>(file);
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to Create Asynch result: " + ex.Message, ex);
                return null;
            }


            try
            {
                UpdateUploadProperties(context);
                ScriptUploadReport operationReport;
                operationReport = UploadScript(file);
                UploadReportToResult(operationReport, scriptResult, file.GetName());
            }
            catch (ScriptUploadException ex)
            {
                _logger.Error(ex.Message, ex);
                scriptResult.UploadedSeccessfully = false;
                scriptResult.UploadedMessage = ex.Message;
            }
            catch (Exception ex)
            {
                // Unexpected exceptions get the translated ErrorProcessing prefix in front of the
                // raw exception message.
                string error = Translate("ErrorProcessing") + ex.Message;
                _logger.Error(error, ex);
                scriptResult.UploadedSeccessfully = false;
                scriptResult.UploadedMessage = error;
            }

            _logger.Exit("Process");

            return scriptResult;
        }

        /// <summary>
        /// Compares the refid query value with the session token by ordinal comparison. A null
        /// query string, an empty refid and a mismatch all throw the same generic message, and only
        /// the log tells them apart.
        /// </summary>
        protected void ValidateSession(HttpContext context)
        {
            if (context.Request.QueryString == null)
            {
                _logger.Error("QueryString is null in the HttpContext.Request");
                throw new InvalidOperationException("Security violation.");
            }

            string refId = context.Request.QueryString[ContextSessionRefId];

            if (string.IsNullOrEmpty(refId))
            {
                _logger.Error("'refId' is missing in the HttpContext.Request.QueryString");
                throw new InvalidOperationException("Security violation.");
            }

            string sessionRefId = TypedSession.XSFRRandom;

            if (!string.Equals(refId, sessionRefId))
            {
                _logger.Error("'refid' is not equal to the current 'TypedSession.XSFRRandom'");
                throw new InvalidOperationException("Security violation.");
            }
        }

        /// <summary>
        /// Reads the four options in a fixed order and stops at the first bad one. The folder path
        /// is resolved to an ID at once, so an unknown folder fails before the other options are
        /// checked. ScriptUploadException is rethrown unchanged so its translated text reaches the
        /// result, while anything else is logged and wrapped.
        /// </summary>
        protected void UpdateUploadProperties(HttpContext context)
        {
            _logger.Entry("UpdateUploadProperties");

            try
            {
                string uploadFolderPath = context.Request.QueryString[ContextParamAlmUploadFolder];
                if (string.IsNullOrEmpty(uploadFolderPath))
                {
                    throw new ScriptUploadException(Translate("NoUploadTargetFolder"));
                }

                UploadFolderPath = uploadFolderPath;
                UploadFolderID = GetUploadFolderID(UploadFolderPath);

                string scriptExists = context.Request.QueryString[ContextParamScriptExists];
                if (string.IsNullOrEmpty(scriptExists))
                {
                    throw new ScriptUploadException(Translate("MissingScriptExistsOption"));
                }

                switch (scriptExists)
                {
                    case AsyncScriptUploadHandler.ScriptExistsOverwrite:
                        ScriptExistUploadOption = ScriptUploaderSettings.TestExistUploadOption.Overwrite;
                        break;
                    case AsyncScriptUploadHandler.ScriptExistsRename:
                        ScriptExistUploadOption = ScriptUploaderSettings.TestExistUploadOption.Rename;
                        break;
                    default:
                        throw new ScriptUploadException(Translate("InvalidScriptExistsOption") + scriptExists);
                }

                // A missing uploadMode is null, which matches no case and is reported as an
                // invalid method option with nothing appended.
                string uploadMethod = context.Request.QueryString[ContextParamUploadMethod];

                switch (uploadMethod)
                {
                    case AsyncScriptUploadHandler.UploadMethodAllFiles:
                        RunTimeOnly = false;
                        break;
                    case AsyncScriptUploadHandler.UploadMethodRuntime:
                        RunTimeOnly = true;
                        break;
                    default:
                        throw new ScriptUploadException(Translate("InvalidMethodOption") + uploadMethod);
                }

                string keepCheckout = context.Request.QueryString[ContextParamKeepCheckout];
                // Case-insensitive, so True or TRUE set KeepCheckOut and any other text clears it.
                // A missing keepCheckout value is null, so the call on it throws and the general
                // catch below reports it as a ScriptUploadException.
                KeepCheckOut = keepCheckout.ToUpperInvariant() == "true".ToUpperInvariant();
            }
            catch (ScriptUploadException)
            {
                throw;
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to read upload properties from upload request." + ex.Message, ex);
                throw new ScriptUploadException(Translate("readUploadProps") + Translate("Error") + ex.Message);
            }

            _logger.Exit("UpdateUploadProperties");
        }

        /// <summary>
        /// Any exception here is turned into an Error report with the generic UploadFailed text,
        /// including a ScriptUploadException from staging or the metadata checks. The specific
        /// message then appears only in the log.
        /// </summary>
        protected ScriptUploadReport UploadScript(UploadedFile file)
        {
            _logger.Entry("UploadScript");

            try
            {
                // Starts from an empty session folder, so files left by an earlier upload in the
                // same session are not picked up by the File.Exists check or by the metadata step.
                ResetTempFolder();

                // Drops any directory part sent with the name, so C:\scripts\demo.zip is staged as
                // demo.zip.
                var uploadFilename = Path.GetFileName(file.GetName());

                var localZippedFilePath = string.Format("{0}\\{1}", SourceFolderName, uploadFilename);
                if (!File.Exists(localZippedFilePath))
                {
                    file.SaveAs(localZippedFilePath);
                }

                var metadataFilePath = PrepareScriptMetadata(file, localZippedFilePath, RunTimeOnly);

                var scriptUploader = new ScriptUploader.ScriptUploader();

                // metadataFilePath is null when the zip's own metadata is kept; the folder ID,
                // exist option, runtime flag and keep-checkout flag all come from
                // UpdateUploadProperties.
                var operationReport = scriptUploader.UploadScriptOverRest(
                     localZippedFilePath, metadataFilePath,
                     UploadFolderID, AppContext.Current.UserName,
                     ScriptExistUploadOption, RunTimeOnly, KeepCheckOut);

                _logger.Exit("UploadScript");
                return operationReport;
            }
            catch (Exception ex)
            {
                _logger.ErrorEx("Upload Script Failed: " + ex.Message, ex);

                return new ScriptUploadReport
                {
                    Succeeded = false,
                    UploadStatus = ScriptUploadReport.ScriptUploadStatusEnum.Error,
                    UploadStatusDescription = Translate("UploadFailed")
                };
            }
            finally
            {
                try
                {
                    // Passing false deletes the folder without recreating it. Cleanup errors are
                    // swallowed so they cannot replace the report being returned from the try
                    // block.
                    ResetTempFolder(false);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// New metadata is generated when the zip has none, or when runtimeOnly is set and the
        /// existing metadata is not valid. In every other case it returns null and the zip is
        /// uploaded with the metadata it already carries. Generation is given the main script file
        /// found by UsrFile, the staging folder and the protocols folder under the installation's
        /// dat directory.
        /// </summary>
        protected string PrepareScriptMetadata(UploadedFile file, string localZippedFilePath, bool runtimeOnly)
        {
            _logger.Entry("PrepareScriptMetadata");

            try
            {
                var createNewMetadata = false;

                if (RestScriptUploader.IsMetadataExists(localZippedFilePath) == false)
                {
                    createNewMetadata = true;
                }
                else if (runtimeOnly)
                {
                    if (RestScriptUploader.IsMetadataValid(localZippedFilePath) == false)
                        createNewMetadata = true;
                }

                if (createNewMetadata)
                {
                    using (var zipFile = new ZipFile(localZippedFilePath))
                    {
                        var usr = zipFile.FirstOrDefault(i => i.FileName.EndsWith(".usr"));
                        var jmx = zipFile.FirstOrDefault(i => i.FileName.EndsWith(".jmx"));

                        // The limit is 2 * 1048576 = 2097152 bytes. A zip passes when it holds a
                        // .usr entry of at most that size or any .jmx entry. A 3 MB .usr with no
                        // .jmx is rejected, while the same zip with a .jmx passes. EndsWith is
                        // case-sensitive, so .USR does not count.
                        const int mb = 1048576;
                        //if file sizse is larger than 2MB and JMX file missed it's error
                        if (usr == null || usr.UncompressedSize > 2 * mb)
                        {
                            if (jmx == null)
                            {
                                throw new ScriptUploadException(string.Format("{0} {1}", Translate("fileisnot"), Translate("usrFileMissing")));
                            }
                        }
                    }

                    // The using block above has already closed the archive before this check opens
                    // it again.
                    if (RestScriptUploader.IsZippedVugenScript(localZippedFilePath, "") == false)
                    {
                        throw new ScriptUploadException(string.Format("{0} {1}",
                            Translate("fileisnot"), Translate("lblZipNoteResource1.Text")));
                    }

                    // UsrFile returns null when extraction fails or finds neither a .usr nor a
                    // .jmx file, and that null is passed on as is.
                    var metadataPath = RestScriptUploader.CreateMetadata(UsrFile(file),
                        Path.GetDirectoryName(localZippedFilePath), runtimeOnly, LocalInstallation.GetDatDirectoryPath() + "protocols");

                    _logger.Exit("PrepareScriptMetadata");
                    return metadataPath;
                }

                return null;
            }
            catch (ScriptUploadException)
            {
                throw;
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to handle script metadata", ex);
                throw new ScriptUploadException(Translate("ErrHandleMetaData") + ex.Message, ex);
            }
        }

        /// <summary>
        /// Builds the user message from the report status with translated fragments and the folder
        /// path saved by UpdateUploadProperties; the positional placeholders set the word order.
        /// The success flag is copied from report.Succeeded regardless of status, and a status
        /// missing from the switch leaves the message empty.
        /// </summary>
        protected void UploadReportToResult(ScriptUploadReport report, AsyncScriptUploadResult result, string fileName)
        {
            result.UploadedSeccessfully = report.Succeeded;

            var message = new System.Text.StringBuilder();

            switch (report.UploadStatus)
            {
                case ScriptUploadReport.ScriptUploadStatusEnum.UploadedSouccessfully:
                case ScriptUploadReport.ScriptUploadStatusEnum.OverwrittenScriptSouccessfully:
                    message.Append(string.Format("{2} {1} {4} '{0}' {3}.", UploadFolderPath, fileName, Translate("Successfullyuploaded"), Translate("folder"), Translate("into")));
                    break;
                case ScriptUploadReport.ScriptUploadStatusEnum.RenamedSuccsessfully:
                    message.Append(string.Format("{3} {1} {5} '{0}' {4} {2}.", UploadFolderPath, fileName, report.NewScriptName, Translate("Successfullyuploaded"), Translate("Sscriptrenamed"), Translate("into")));
                    break;
                case ScriptUploadReport.ScriptUploadStatusEnum.AlreadyExists:
                    message.Append(string.Format("{0} '{1}' {2} '{3}' {4}.", Translate("File"), fileName, Translate("alreadyexistin"), UploadFolderPath, Translate("folder")));
                    break;
                case ScriptUploadReport.ScriptUploadStatusEnum.Error:
                    // For failures caught in UploadScript, UploadStatusDescription holds the
                    // generic UploadFailed text.
                    message.Append(string.Format("{3} {1} {4} '{0}' {5}. {2}", UploadFolderPath, fileName, report.UploadStatusDescription, Translate("Errorwhileuploading"), Translate("into"), Translate("folder")));
                    break;
            }

            result.UploadedMessage = message.ToString();
        }

        #region Utilities Methods

        /// <summary>
        /// Resolves the full folder path to its ID through the test folder business layer. A lookup
        /// error is logged and rethrown as ScriptUploadException built from the ErrGetFolderID
        /// format, with the path as {0} and the original message as {1}.
        /// </summary>
        private int GetUploadFolderID(string uploadToPathArg)
        {
            _logger.Entry("GetUploadFolderID");

            try
            {
                if (string.IsNullOrEmpty(uploadToPathArg))
                {
                    throw new ScriptUploadException(Translate("NoUploadTargetFolder"));
                }

                var folderID = IXVEVO.PC.BL.BLRegistry.Resolve<IXVEVO.PC.BL.TestFolders.ITestFolderBL>().GetIdByFullPath(uploadToPathArg);



                _logger.Exit("GetUploadFolderID");

                return folderID;
            }
            catch (ScriptUploadException)
            {
                throw;
            }
            catch (System.Exception ex)
            {
                var errorMessage = string.Format(Translate("ErrGetFolderID"), uploadToPathArg, ex.Message);

                _logger.ErrorEx(errorMessage, ex);

                throw new ScriptUploadException(errorMessage);
            }
        }

        /// <summary>
        /// The uploaded zip, its extracted copy and generated metadata are all placed in this
        /// per-session folder.
        /// </summary>
        private string SourceFolderName
        {
            get { return GetSessionLocalPath; }
        }

        /// <summary>
        /// Joins the application root, orchidtmp\InternalTempFiles\ and the session's external ID,
        /// ending with a backslash. A root of C:\App and an ID of abc give
        /// C:\App\orchidtmp\InternalTempFiles\abc\. Every upload in the same session uses this same
        /// folder.
        /// </summary>
        private string GetSessionLocalPath
        {
            get
            {
                var sessionGuid = TypedSession.ExternalSessionID;
                return string.Format("{0}\\{1}{2}\\", GetAppPath(), @"orchidtmp\InternalTempFiles\", sessionGuid);
            }
        }

        internal static string GetAppPath()
        {
            return LocalInstallation.GetRootDirectoryPath();
        }

        // reCreateFolder = true => Deletes and recreates the temp folder for the session
        // reCreateFolder = false => Deletes the folder
        protected void ResetTempFolder(bool reCreateFolder = true)
        {
            // Read-only attributes are cleared first because a recursive Directory.Delete fails on
            // read-only files. Errors are logged and replaced by translated ScriptUploadException
            // messages, which UploadScript turns into a failed report.
            try
            {
                if (Directory.Exists(GetSessionLocalPath))
                {
                    if (Directory.Exists(GetSessionLocalPath))
                    {
                        RemoveReadOnlyAttribute(GetSessionLocalPath);
                    }
                    Directory.Delete(GetSessionLocalPath, true);
                }
                if (reCreateFolder)
                    Directory.CreateDirectory(GetSessionLocalPath);
            }
            catch (ScriptUploadException)
            {
                throw;
            }
            catch (UnauthorizedAccessException unauthorizedEx)
            {
                _logger.Error(unauthorizedEx.Message, unauthorizedEx);
                throw new ScriptUploadException(Translate("Unauthorizedaccessviolationto"));
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
                throw new ScriptUploadException(Translate("Generalexceptionhasoccured"));
            }
        }

        /// <summary>
        /// Recurses depth first and sets each file in each subfolder to Normal; the loop visits
        /// only files one or more levels below sDir, not files lying directly in sDir. Any failure
        /// becomes a ScriptUploadException.
        /// </summary>
        private void RemoveReadOnlyAttribute(string sDir)
        {
            try
            {
                var subFolders = Directory.GetDirectories(sDir);
                foreach (var subFolder in subFolders)
                {
                    var files = Directory.GetFiles(subFolder);
                    foreach (var fileToModify in files)
                    {
                        File.SetAttributes(fileToModify, FileAttributes.Normal);
                    }
                    RemoveReadOnlyAttribute(subFolder);
                }
            }
            catch (Exception ex)
            {
                _logger.ErrorEx("Failed to remove readOnly attributes of temp files or folders.\n Error: " + ex.Message, ex);
                throw new ScriptUploadException(Translate("ErrRemoveReadOnly"));
            }
        }

        /// <summary>
        /// Returns the full path of the first .usr file found at any depth, or of the first .jmx
        /// file when there is no .usr. It returns null when neither exists or when any step fails,
        /// and such errors are only logged. The zip is saved again only when the staged copy is
        /// missing.
        /// </summary>
        private string UsrFile(UploadedFile zipPostedFile)
        {
            try
            {
                string fileName = new FileInfo(zipPostedFile.FileName).Name;
                string localfilePath = string.Format("{0}\\{1}", SourceFolderName, fileName);
                // The subfolder name is the first three characters of a random file name, for
                // example q3x. Any existing folder with that name is deleted first so extraction
                // starts empty.
                string extractPath = string.Format("{0}\\{1}", SourceFolderName, System.IO.Path.GetRandomFileName().Substring(0, 3));

                if (System.IO.Directory.Exists(extractPath))
                {
                    System.IO.Directory.Delete(extractPath, true);
                }

                System.IO.Directory.CreateDirectory(extractPath);

                if (!File.Exists(localfilePath))
                {
                    zipPostedFile.SaveAs(localfilePath);
                }

                var zipHelper = new ZipHelper();
                zipHelper.UnZipDirectory(localfilePath, extractPath);

                DirectoryInfo di = new DirectoryInfo(extractPath);

                var usrFile = di.GetFiles("*.usr", System.IO.SearchOption.AllDirectories);
                if (usrFile.Length > 0)
                    return string.Format($"{usrFile[0].FullName}");

                var jmxFile = di.GetFiles("*.jmx", System.IO.SearchOption.AllDirectories);
                if (jmxFile.Length > 0)
                    return string.Format($"{jmxFile[0].FullName}");
            }
            catch (Exception ex)
            {
                _logger.Error("UsrFile Failed: " + ex.Message, ex);
            }

            return null;
        }

        #endregion


        /// <summary>
        /// Looks up a localized string for the key with this handler as context; every user-facing
        /// message in the handler goes through it.
        /// </summary>
        public string Translate(string key)
        {
            return Localizer.Translate(this, key);
        }
    }
}
