/*
 * Sends a stored script to the browser as a zip after a permission check. Download gets the local
 * zip path from a ScriptLogicManager built from the ScriptId and Version request values and the
 * session ID. It rewrites that archive through a temporary copy to drop leading folders and two
 * bookkeeping entries. It then renames the script through the same manager and streams the file.
 * Request values are read through properties on each access, and a missing ScriptId falls back to
 * -1 and the name test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ionic.Zip;
using System.IO;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Authorization;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;

namespace IXVEVO.PC.Web.UI.UserSite.Scripts
{
    using static IXVEVO.LT.Logger.LTLogger;
    public partial class DownloadScript : DownloadPageBase
    {
        private static readonly ILTLogger _logger = GetLogger(typeof(DownloadScript));
        /// <summary>
        /// Exact entry names removed before download; they are matched against names as they stand
        /// after RemoveLeadingFolders.
        /// </summary>
        private HashSet<string> _filesAddedFromALM = new HashSet<string>() { "Download.xml", "information.txt" };
        private ScriptLogicManager _scriptLogicManager;

        protected void Page_Load(object sender, EventArgs e)
        {
            var url = ResolveUrl("~/JS/DialogWindowOperations.js");

            PageHeaderManager.RegisterJavascriptInclude(this, "DialogWindowOperations.js", url);
        }

        /// <summary>
        /// Download runs only when the authorization manager allows the DownloadScriptsToVugen
        /// action on test; otherwise the click is only logged and no file is sent.
        /// </summary>
        protected void btnDownload_Click(object sender, EventArgs e)
        {
            if (BLRegistry.Resolve<IAuthorizationManager>().IsActionAllowed("test", "DownloadScriptsToVugen"))
            {
                Download();
            }
            else
            {
                _logger.Error("User does not have permission to download script");
            }
        }

        private void Download()
        {
            // Any exception in these steps is logged only, and the response then carries no file.
            try
            {
                // Starts with the .USZ extension and switches to .zip below when the archive holds
                // a .jmx entry.
                var fileName = $"{ScriptName}.USZ";

                var slm = ScriptLogicManager;
                var localZipPath = slm.GetScriptLocalZipPath();

                // The archive is first saved to a copy with a trailing underscore. That copy is
                // opened and edited, then written over the original path, so the file being read
                // is never the one being overwritten.
                using (var zip = new ZipFile(localZipPath))
                {
                    zip.Save(localZipPath + "_");
                }
                using (var zip = new ZipFile(localZipPath + "_"))
                {
                    //remove the leading folders on VUGEN (cases i when VUGEN script: create folder and contian script, have 2 nesting level of folders in zip)
                    RemoveLeadingFolders(zip);

                    zip.RemoveEntries(_filesAddedFromALM);

                    zip.Save(localZipPath);

                    // Checked after the leading folders are removed; the lower-case comparison
                    // also matches .JMX.
                    if (zip.FirstOrDefault(i => i.FileName.ToLower().EndsWith(".jmx")) != null)
                    {
                        fileName = $"{ScriptName}.zip";
                    }
                }
                System.IO.File.Delete(localZipPath + "_");

                slm.RenameScript(ScriptName);

                DownloadFileToClient(fileName, localZipPath);
            }
            catch (Exception ex)
            {
                _logger.Error("Download Script Failed: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Remove automatically created leading folders in a zip
        /// </summary>
        /// <param name="zipFile">the downloaded script zip</param>
        private void RemoveLeadingFolders(ZipFile zipFile)
        {
            // Case-sensitive match; the first .usr entry decides the prefix, and a .jmx entry is
            // used only when there is no .usr.
            var scriptFile = zipFile.FirstOrDefault(i => i.FileName.EndsWith(".usr"));
            if (scriptFile == null)
            {
                scriptFile = zipFile.FirstOrDefault(i => i.FileName.EndsWith(".jmx"));
            }

            if (scriptFile == null)
            {
                return;
            }

            // The prefix length covers everything up to and including the last slash of the main
            // script entry. For a/b/demo.usr it is 4, so a/b/data.c becomes data.c, while a/ and
            // a/b/, at 4 characters or fewer, are removed. The same length is cut from every entry
            // whatever its prefix. With no slash the value is 0 and nothing changes.
            int rootFolderPos = scriptFile.FileName.LastIndexOf("/") + 1;

            //remove additional file/dir 
            List<ZipEntry> fileToRemove = new List<ZipEntry>();

            if (rootFolderPos > 0)
            {
                for (int i = 0, count = zipFile.Entries.Count(); i < count; i++)
                {
                    if (zipFile[i].FileName.Length > rootFolderPos)
                        zipFile[i].FileName = zipFile[i].FileName.Remove(0, rootFolderPos);
                    else
                        fileToRemove.Add(zipFile[i]);
                }

                // Removal waits until the loop ends so that the index-based loop does not skip
                // entries.
                zipFile.RemoveEntries(fileToRemove);
            }
        }

        #region Private Properties

        /// <summary>
        /// Creates a new manager on every read, so Download reads it once and uses that one
        /// instance for both the path and the rename.
        /// </summary>
        private ScriptLogicManager ScriptLogicManager
        {
            get
            {
                _scriptLogicManager = new ScriptLogicManager(ScriptID, TypedSession.ExternalSessionID, Version, true, "");
                return _scriptLogicManager;
            }
        }
        /// <summary>
        /// Returns -1 when ScriptId is absent or empty; a non-numeric value makes Convert.ToInt32
        /// throw.
        /// </summary>
        private Int32 ScriptID
        {
            get
            {
                if (!string.IsNullOrEmpty(Request["ScriptId"]))
                {
                    return Convert.ToInt32(Request["ScriptId"]);
                }
                _logger.Error("ScriptID is null");
                return -1;
            }
        }
        /// <summary>
        /// Null when Version is absent or is not an integer.
        /// </summary>
        private int? Version
        {
            get
            {
                int intVersion;
                if (!string.IsNullOrEmpty(Request["Version"])
                    && int.TryParse(Request["Version"], out intVersion))
                {
                    return intVersion;
                }
                return null;
            }
        }

        /// <summary>
        /// Looks the name up through the test business layer on every read; falls back to test when
        /// ScriptID is -1.
        /// </summary>
        private string ScriptName
        {
            get
            {
                if (ScriptID != -1)
                {
                    return BLRegistry.Resolve<ITestBL>().Get(ScriptID).Name;
                }
                return "test";
            }
        }
        #endregion
    }
}
