/*
 * Takes the files posted to the page and stores each one as a result of the run currently selected
 * in the session. For every non-empty posted file, the stream is written into a fresh temporary
 * folder. A result record is then created through the result business layer, and the temp file is
 * sent to storage under the new record's ID. Finally the folder is removed. Page_Load starts this
 * whole upload on every request.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Services;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Results;
using IXVEVO.PC.Common.Configuration;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.UI.UserSite;


namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public class UploadResults : System.Web.UI.Page
    {

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(UploadResults));

        protected void Page_Load(object sender, EventArgs e)
        {
            UploadResultFiles();
        }

        [WebMethod]
        public void UploadResultFiles()
        {   
            var httpPostedFiles = Request.Files;
            // Enumerating Request.Files yields the form field keys, not the files, so each key is
            // used again to look up its posted file.
            foreach (string hfCollectionKey in httpPostedFiles)
            {
                if (httpPostedFiles[hfCollectionKey] != null && httpPostedFiles[hfCollectionKey].ContentLength > 0)
                {
                    string fileName = Path.GetFileName(httpPostedFiles[hfCollectionKey].FileName);
                    Stream fileData = httpPostedFiles[hfCollectionKey].InputStream;
                    // The run comes from session state, not from the request, so whichever run was
                    // selected beforehand receives every file.
                    int runId = TypedSession.iPCPresenter.GetRunsPresenter().SelectedRunId;
                    if (!IsValidRunId(runId))
                    {
                        _logger.Error(string.Format("The run ID = '{0}' is invalid.", runId));
                        // This returns from the whole method, so any remaining files in the
                        // request are not processed.
                        return;
                    }

                    string localTempFolder = GetLocalTempFolder();
                    // The folder path already ends with a separator, so appending the bare file
                    // name places the file inside the new folder.
                    string tempResultFilePath = localTempFolder + fileName;
                    try
                    {
                        CreateTemporaryFile(localTempFolder, tempResultFilePath, fileData);
                        IResultBL resultBL = BLRegistry.Resolve<IResultBL>();
                        // The record is created first because the storage upload is keyed by its
                        // ID.
                        int fileId = CreateResultEntity(fileName, "User File", runId, resultBL);
                        resultBL.UploadFileToStorage(fileId, tempResultFilePath);
                        DeleteTemporaryDirectory(localTempFolder);
                    }
                    catch (Exception ex)
                    {
                        _logger.Error("Encountered an issue while uploading the result file.", ex);
                        // The response is marked 500, but the loop still goes on to the next file.
                        Response.StatusCode = 500;
                    }
                }
            }
        }

        private bool IsValidRunId(int id)
        {
            return id > 0;
        }

        private int CreateResultEntity(string fileName, string userFileType, int parentId, IResultBL resultBL)
        {
            IResult fileToUpload = BLRegistry.Resolve<IResult>();
            fileToUpload.Name = fileName;
            fileToUpload.Type = userFileType;
            fileToUpload.RunId = parentId.ToString();
            IResult newFile = resultBL.Create(fileToUpload);
            return newFile.ID;
        }

        private void CreateTemporaryFile(string tempFolder, string filePath, Stream data)
        {
            Directory.CreateDirectory(tempFolder);
            using (FileStream tempFile = File.Create(filePath))
            {
                // Rewinds the stream in case it was already read, so the full content is copied.
                data.Seek(0, SeekOrigin.Begin);
                data.CopyTo(tempFile);
            }
        }

        private string GetLocalTempFolder()
        {
            // A new GUID per call gives each file its own folder.
            string guid = System.Guid.NewGuid().ToString();
            return string.Format(@"{0}\{1}\{2}\", LocalInstallation.GetRootDirectoryPath(), @"orchidtmp\TempFiles\", guid);
        }

        private void DeleteTemporaryDirectory(string tempFolder)
        {
            try
            {
                // The recursive delete removes the temp file along with its folder, and a failure
                // only logs a warning.
                Directory.Delete(tempFolder, true);
            }
            catch (Exception ex)
            {
                _logger.Warn(string.Format("Failed to delete temp directory: {0} due to the following error: {1}", tempFolder, ex.Message));
            }
        }
    }
}
