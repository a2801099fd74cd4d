/*
 * Lets the user edit the command line of load-test groups in a dialog. Page_Load reads the group
 * name, a running flag and a source key from the request, and gets the load test object through
 * GetLoadTestObject. On first load it copies the named group's command line into the text box and
 * turns editing off if the test is running. btnOk_Click gets the load test again and applies the
 * text to one group or to all groups, depending on the combo box index. It then runs client script
 * that tells the host window a change was made and closes the RadWindow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.Presentation.ManageLoadTest;
using IXVEVO.PC.Web.UI;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public class CommandLine : ManageLoadTestBase
    {
        /// <summary>
        /// Set from the query on every request in Page_Load, so it is ready when btnOk_Click
        /// targets the single named group.
        /// </summary>
        private string groupName;
        protected Label lblCmdTitle;
        protected TextBox txtCommandLine;
        protected RadComboBox cmbCommandLine;
        protected HelpButton HelpButton1;
        protected Button btnOk;
        protected Button btnCancel;

        protected void Page_Load(object sender, EventArgs e)
        {

            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogWindowOperations.js", ResolveUrl("~/JS/DialogWindowOperations.js"));

            this.groupName = Request["groupName"];
            // Only a bRunning value of 1 makes the dialog read-only; a missing value converts to
            // 0, so the dialog stays editable.
            bool bIsEditable = Convert.ToInt16(Request["bRunning"]) == 1 ? false : true;
            string from = Request["from"];
            var loadTest = GetLoadTestObject(from);
            IXVEVO.PC.LTOM.Model.Group group = loadTest.GroupDataBase.getGroupDataByName(this.groupName);
            if (!Page.IsPostBack)
            {
                TelerikSkinManagerUtility.RegisterTelerikSkin(this, new RadComboBox().GetType());
                this.txtCommandLine.Text = group.CommandLine;

                txtCommandLine.Attributes["onkeypress"] = "preventChar();";

                btnOk.Enabled = bIsEditable;
                txtCommandLine.Enabled = bIsEditable;
                cmbCommandLine.Enabled = bIsEditable;

                Title = groupName + " - " + Title;
            }

            base.HelpTopic = Resources.HELP_TOPIC_COMMAND_LINE;
        }

        protected override IEnumerable<Control> ControlsToDisable
        {
            // Hands every control on the page to the base class as a control to disable.
            get { return base.AllControls; }
        }

        protected void btnOk_Click(object sender, EventArgs e)
        {
            string commandLine = txtCommandLine.Text;
            var loadTest = GetLoadTestObject(Request["from"]);
            GroupDataManagerBase groupDataManagerBase = loadTest.GroupDataBase;
            // Index 0 writes the text only to the group named in the request, whether or not that
            // group is running.
            if (cmbCommandLine.SelectedIndex == 0)
            {
                IXVEVO.PC.LTOM.Model.Group group = groupDataManagerBase.getGroupDataByName(this.groupName);
                group.CommandLine = commandLine;
            }
            else if (cmbCommandLine.SelectedIndex == 1)
            {
                // Index 1 replaces the command line of every group that is not running; running
                // groups keep their current value.
                IList<IXVEVO.PC.LTOM.Model.Group> paramGroupsList = groupDataManagerBase.Groups;
                foreach (IXVEVO.PC.LTOM.Model.Group group in paramGroupsList)
                {
                    if (!group.IsRunning)
                    {
                        group.CommandLine = commandLine;
                    }
                }
            }
            else if (cmbCommandLine.SelectedIndex == 2)
            {
                IList<IXVEVO.PC.LTOM.Model.Group> paramGroupsList = groupDataManagerBase.Groups;
                // Index 2 appends instead of replacing: a group holding "-a" with input "-b" ends
                // up with "-a -b". The separating space is added even when either side is empty.
                string commandLineParameter = " " + commandLine;
                foreach (IXVEVO.PC.LTOM.Model.Group group in paramGroupsList)
                {
                    if (!group.IsRunning)
                    {
                        group.CommandLine = group.CommandLine + commandLineParameter;
                    }
                }
            }

            // A new GUID key on each call keeps the script from being merged with an earlier
            // block. Any other combo index changes no group, but the dialog still reports a change
            // and closes.
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Guid.NewGuid().ToString(), "GetRadWindow().BrowserWindow.changeWasMade(); GetRadWindow().Close();", true);
        }

    }
}
