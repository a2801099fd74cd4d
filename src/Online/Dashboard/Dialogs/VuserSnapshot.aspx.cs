/*
 * Fetches one Vuser's snapshot for the iteration and step in the query string and offers it to the
 * browser as a download. Page_Load first calls GetVuserSnapshot, which requests the snapshot from
 * PCRunTimeManagement, polls its progress and downloads it under the per-session result folder.
 * DownLoadVuserSnapshot then copies that file as a .zip into a freshly emptied per-session temp
 * folder and opens a URL to it in a new window. An empty path or a failed fetch sends the user to
 * the error page.
 */
using System;
using System.IO;
using IXVEVO.LT.Logger;
using IXVEVO.PC.LTEM.Services;
using IXVEVO.PC.FileUtils;
using IXVEVO.PC.Common.Configuration;
using System.Web.UI;
using IXVEVO.PC.Topology.Model;
using System.Threading;
using System.Runtime.InteropServices;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs
{
    /// <summary>
    /// VuserSnapshot
    /// </summary>
    public class VuserSnapshot : PageBase
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(VuserSnapshot));

        /// <summary>
        /// Filled with the external session ID and the temp path from its SnapshotOnError segment
        /// onward.
        /// </summary>
        private const string r_DownloadSnapshotURLTemplate = "/loadtest/Files/{0}/{1}";

        /// <summary>
        /// Per-session temp root; {0} takes the external session ID.
        /// </summary>
        private readonly string r_TempFolderTemplate = Path.Combine(LocalInstallation.GetRootDirectoryPath(), "orchidtmp\\TempFiles\\{0}\\SnapshotOnError");

        #region Event Handlers

        /// <summary>
        /// On Page_Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            string snapshotFileLocation = GetVuserSnapshot();

            // If the fetch failed an empty path comes back, and FileInfo rejects an empty path, so
            // the error page says that the snapshot could not be downloaded.
            if (string.IsNullOrEmpty(snapshotFileLocation))
            {
                Session["ErrorMessage"] = Translate("failedToDownloadSnapshotFile");
                Response.Redirect("/loadtest/General/ErrorPage.aspx");
            }

            DownLoadVuserSnapshot(snapshotFileLocation);
        }

        private void DownLoadVuserSnapshot(string snapshotFileLocation)
        {
            _logger.Entry("DownLoadVuserSnapshot");
            _logger.DebugEx("Snapshot original file path: {0}", snapshotFileLocation);

            // A missing source file is only logged, and the page then opens nothing.
            FileInfo fi = new FileInfo(snapshotFileLocation);
            if (fi.Exists)
            {
                string localFolder = string.Format(r_TempFolderTemplate, TypedSession.ExternalSessionID);
                if (!Directory.Exists(localFolder))
                {
                    Directory.CreateDirectory(localFolder);
                }

                ZipHelper zip = new ZipHelper();

                // The subfolder name joins the snapshot's base name with run, Vuser and group,
                // e.g. Snapshot_2, 10, 3 and G give Snapshot_2_10_3_G; the last three come from
                // the query string, so the result is checked to stay inside the temp folder.
                string localFileName = Path.Combine(
                    localFolder,
                    string.Format("{0}_{1}_{2}_{3}", Path.GetFileNameWithoutExtension(snapshotFileLocation), RunID, VUserID, GroupName)
                );

                if (!IsInsideFolder(localFolder, localFileName))
                {
                    _logger.Error($"Folder '{localFileName}' is outside '{localFolder}'.");
                    _logger.Exit("DownLoadVuserSnapshot");
                    return;
                }

                // Recreating the subfolder empty lets File.Copy, which does not overwrite, succeed
                // on repeat downloads.
                if (Directory.Exists(localFileName))
                {
                    Directory.Delete(localFileName, true);
                }
                Directory.CreateDirectory(localFileName);


                FileInfo destFile = new FileInfo(string.Format("{0}.zip", Path.Combine(localFileName, Path.GetFileNameWithoutExtension(fi.Name))));

                File.Copy(fi.FullName, destFile.FullName);

                if (destFile.Exists)
                {
                    // The URL path starts at the SnapshotOnError segment with slashes, e.g.
                    // session S and ...\SnapshotOnError\Snapshot_2_10_3_G\Snapshot_2.zip give
                    // /loadtest/Files/S/SnapshotOnError/Snapshot_2_10_3_G/Snapshot_2.zip.
                    string url = string.Format(r_DownloadSnapshotURLTemplate, TypedSession.ExternalSessionID, destFile.FullName.Substring(destFile.FullName.IndexOf("SnapshotOnError")).Replace('\\', '/'));
                    Page.ClientScript.RegisterStartupScript(GetType(), Guid.NewGuid().ToString(), $@"window.open(""{url}"");", true);
                }
                else
                {
                    _logger.Error($"Failed copy '{fi.Name}' from '{Path.GetDirectoryName(snapshotFileLocation)}' to '{destFile.FullName}'.");
                }
            }
            else
            {
                _logger.Error($"File {snapshotFileLocation} not found");
            }

            _logger.Exit("DownLoadVuserSnapshot");
        }


        private static bool IsInsideFolder(string baseFolder, string path)
        {
            string fullBase = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        private int RunID
        {
            get
            {
                return Convert.ToInt32(Request["RunID"]);
            }
        }

        private string VUserID
        {
            get
            {
                return Request["VName"];
            }
        }

        private string GroupName
        {
            get
            {
                return Request["group"];
            }
        }

        private string Iteration
        {
            get
            {
                return Request["iteration"];
            }
        }

        private string Step
        {
            get
            {
                return Request["step"];
            }
        }
        
        private string ResultDir
        {
           get
            {
                return new DownloadManager(TypedSession.ExternalSessionID).GetResultLocalPath();
            }
        }

        /// <summary>
        /// Returns the local path the snapshot was downloaded to, or an empty string when an
        /// exception is caught; whenever a handle was obtained, it is released in the finally
        /// block.
        /// </summary>
        private string GetVuserSnapshot()
        {
            _logger.Entry("GetVuserSnapshot");

            int handle = -1;
            PCRunTimeManagement pcRunTime = null;

            try
            {
                pcRunTime = new PCRunTimeManagement();

                handle = pcRunTime.GetVuserSnapshot(RunID, VUserID, GroupName, Iteration, Step);

                // Built by plain concatenation, e.g. ResultDir D:\r\, group G, Vuser 3 and
                // iteration 2 give D:\r\G\3\Snapshot_2.soe; because the parts come from the query
                // string, the path is checked to stay inside ResultDir.
                string destinationFoldr = $@"{ResultDir}{GroupName}\{VUserID}\Snapshot_{Iteration}.soe";

                if (!IsInsideFolder(ResultDir, destinationFoldr))
                {
                    throw new ArgumentException($"Snapshot path '{destinationFoldr}' is outside '{ResultDir}'.");
                }

                string actualSnapshotFile = string.Empty;
                int percentage = 0;
                // Polls every 100 ms while the progress value is 0 to 99 or -47; any other value
                // ends the loop.
                while (true)
                {
                    percentage = pcRunTime.GetVuserSnapshotProgress(RunID, handle, VUserID, GroupName, Iteration, ref actualSnapshotFile);

                    if ((percentage >= 0 && percentage < 100) || (percentage == -47))
                        System.Threading.Thread.Sleep(100);

                    if ((percentage >= 0 && percentage < 100) || (percentage == -47))
                        continue; // this is bad smell, but we came from legacy code

                    break;
                }

                // Only a final value of 100 leads to the download; any other value redirects to
                // the error page.
                if (percentage == 100)
                {
                    pcRunTime.DownloadFile(RunID, actualSnapshotFile, destinationFoldr);
                }
                else
                {
                    Session["ErrorMessage"] = Translate("failedToDownloadSnapshotFile");
                    Response.Redirect("/loadtest/General/ErrorPage.aspx");
                }

                return destinationFoldr;
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
            finally
            {
                if (handle != -1 && pcRunTime != null)
                    pcRunTime.ReleaseVuserSnapshotHandle(RunID, handle, GroupName);

                _logger.Exit("GetVuserSnapshot");
            }

            return string.Empty;
        }
        #endregion
    }
}
