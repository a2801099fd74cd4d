/*
 * Backs a dialog for viewing and editing the terminal-session settings of one host in a run.
 * Page_Load reads the host name on every request, and on first load RefreshData fills the form
 * from the run-time management service. btnOk_Click rebuilds a full settings object from the form,
 * saves it for the run and host, then closes the window. RunId and GetPCRunTimeManagement come
 * from the base class.
 */
using System;
using System.Web.UI;

using IXVEVO.LT.Logger;
using IXVEVO.PC.Online.PresentationModel;
using IXVEVO.PC.LTEM.Services;
using IXVEVO.PC.Online.Model;

namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs
{
    public partial class TerminalSessions : OnlineDialogBase
    {
        /// <summary>
        /// Read from the "HostName" request value on every load, so btnOk_Click has it on postback.
        /// </summary>
        private string _hostName;

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "TerminalSessions.aspx.js", ResolveUrl("~/Online/Dashboard/Dialogs/TerminalSessions.aspx.js"));
            // Activate the disable and enable terminal session 
            chkEnableTerminalSessions.Attributes.Add("onClick", "disableEnableTerminalSession();");

            _hostName = Request["HostName"];

            if (!Page.IsPostBack)
            {
                RefreshData();
            }
        }

        private void RefreshData()
        {
            OnlineTerminalSessionProperties terminalSessionProperties = GetPCRunTimeManagement().GetTerminalSessionProperties(RunId,_hostName);

            // The form shows sessions as enabled only when settings exist, terminal mode is on and
            // both counts are positive; otherwise only the checkbox is cleared and the text boxes
            // keep their markup values.
            if (terminalSessionProperties != null && terminalSessionProperties.TerminalMode && terminalSessionProperties.NumberOfTerminals > 0 && terminalSessionProperties.MaxVusersPerTerminal > 0)
            {
                chkEnableTerminalSessions.Checked = true;

                txtTerminalSessionsNum.Text = terminalSessionProperties.NumberOfTerminals.ToString();
                txtMaxVusers.Text = terminalSessionProperties.MaxVusersPerTerminal.ToString();

                if (terminalSessionProperties.UseExistingSessions)
                {
                    // Item 1 stands for reusing existing sessions and item 0 for new ones.
                    radioTerminalServicesSession.Items[1].Selected = true;
                }
                else
                {
                    radioTerminalServicesSession.Items[0].Selected = true;
                }

                // Sets the selection again by value, "True" or "False"; a RadioButtonList throws
                // if no item has that value.
                radioTerminalServicesSession.SelectedValue = terminalSessionProperties.UseExistingSessions.ToString();
            }
            else
            {
                chkEnableTerminalSessions.Checked = false;
            }


        }

        protected void btnOk_Click(object sender, EventArgs e)
        {
            OnlineTerminalSessionProperties onlineData = new OnlineTerminalSessionProperties();
            int output;
            // Empty or non-numeric text leaves output at 0, which is what gets saved.
            int.TryParse(txtTerminalSessionsNum.Text, out output);
            onlineData.NumberOfTerminals = (long)output;
            int.TryParse(txtMaxVusers.Text, out output);
            onlineData.MaxVusersPerTerminal = (long)output;
            // Anything other than exactly "False", including no selection, counts as using
            // existing sessions.
            onlineData.UseExistingSessions = (radioTerminalServicesSession.SelectedValue == bool.FalseString) ? false : true;
            // The counts and credentials are saved even when the checkbox is cleared.
            onlineData.TerminalMode = this.chkEnableTerminalSessions.Checked;
            onlineData.UserName = this.txtUserName.Text;
            onlineData.Password = this.txtPassword.Text;
            onlineData.DomainName = this.txtDomain.Text;
            GetPCRunTimeManagement().SetTerminalSessionProperties(RunId, _hostName,onlineData);
            ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "window.close();", true); //close form dialog
        }
    }
}
