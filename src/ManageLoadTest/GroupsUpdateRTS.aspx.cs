/*
 * Applies edits from a group run-time settings dialog to one named group of a load test object,
 * then closes the dialog. Run-time settings and run logic come straight from the request, while
 * action run logic is read from a per-session temp file; if that read fails it yields null, and
 * the group's existing action run logic is kept. When Save is "1" the groups data is saved;
 * otherwise the opener is told a change was made.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.UI;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Common;
using IXVEVO.PC.LTOM.Model;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{

    public partial class GroupsUpdateRTS : ManageLoadTestBase
    {
        private static ILTLogger _logger = LTLogger.GetLogger(typeof(GroupsUpdateRTS));
        /// <summary>
        /// Appended to the parent of the application's physical folder, not to the application
        /// folder itself.
        /// </summary>
        private static string TEMP_FILES_PATH = @"\orchidtmp\TempFiles";
        
        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            string runTimeSettigsStr = Request["RTSettings"];
            string runLogicString = Request["RunLogic"];
            string runLogicActionsString = readRunLogicFromFile(Request);

            string groupName = Request["groupName"];
            string save = Request["Save"];
            // If no group matches the name, nothing is updated, but the dialog still closes below.
            Group group = this.GetLoadTestObject(Request["from"]).GroupDataBase.getGroupDataByName(groupName);
            if (group != null)
            {
                group.RunTimeSettings = runTimeSettigsStr;
                group.RunLogic = runLogicString;
                if (runLogicActionsString != null)
                {
                    group.ActionsRunLogic = runLogicActionsString;
                }

            }


            // Only the exact string "1" saves; null or any other value takes the no-save branch.
            if (save != null && save.Equals("1"))
            {
                //close dialog and save changes
                this.RunTimeLoadTestObject.GroupsRunTimeData.SaveGroupsData();
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "parent.close();", true); 
            }
            else
            {
                //close dialog
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "parent.opener.changeWasMade();parent.close();", true); 
            }
        }

        private string readRunLogicFromFile(HttpRequest req)
        {
            try
            {
                _logger.Entry("readRunLogicFromFile");
                StringBuilder sb = new StringBuilder();

                DirectoryInfo currDir = new DirectoryInfo(req.MapPath(req.ApplicationPath));
                String parentDir = currDir.Parent.FullName;
                // For example, parent "C:\web" and session ID "ab12" give
                // C:\web\orchidtmp\TempFiles\RunLogicActions_ab12.ini.
                string filePath = parentDir + TEMP_FILES_PATH + @"\RunLogicActions_" + TypedSession.ExternalSessionID + @".ini";
                ReaderWriterLock rwl = new ReaderWriterLock();
                StreamReader sr = null;
                // Waits up to 30000 ms; a timeout throws and ends in the catch below.
                rwl.AcquireReaderLock(30000);
                try
                {
                    sr = new StreamReader(filePath);
                    String line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        // Lines are rejoined with CRLF, so the result ends with "\r\n", and an
                        // empty file gives an empty string, which still overwrites the group's
                        // value.
                        sb.Append(line + "\r\n");
                    }
                }
                finally
                {
                    if (sr != null)
                    {
                        sr.Close();
                    }
                    rwl.ReleaseReaderLock();
                }
                _logger.Exit("readRunLogicFromFile");
                return sb.ToString();
            }
            catch (Exception exc)
            {
                // A missing file or any read error is logged and becomes null, not an exception.
                _logger.Error(exc);
                return null;
            }
        }
    }
}
