/*
 * Edits terminal session settings for one or more hosts, whose ids arrive in the "hostsIds"
 * request value. On first load, GetCurrentHosts resolves the ids and the form is filled from each
 * host's TerminalSessionSettings. A host counts as enabled only when both its session count and
 * Vuser limit are non-zero. On OK, every selected host gets either a settings object built from
 * the form or null when the feature is unchecked. A client script then runs closeWindow().
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.Web.UI;
using IXVEVO.PC.Common.Security;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.Web.UI.UserSite.Base;
using IXVEVO.PC.Web.UI.UserSite.Infrastructure;
using G = IXVEVO.PC.Web.UI.UserSite.Properties.Resources;

using IXVEVO.PC.Web.UI.UserSite.Validations;
using IXVEVO.PC.LTOM.Model.Enums;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class TerminalSessions : ManageLoadTestBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "TerminalSessions.aspx.js", ResolveUrl("~/ManageLoadTest/TerminalSessions.aspx.js"));

            // Both the check box and the radio list call the same client function on click, so
            // dependent fields can react without a postback.
            HelpTopic = G.HELP_TOPIC_TERMINAL_SERVICE;
            chkEnableTerminalSessions.Attributes.Add("onClick", "disableEnableTerminalSession();");
            radioTerminalServicesSession.Attributes.Add("onClick", "disableEnableTerminalSession();");

            if (!Page.IsPostBack)
            {
                chkEnableTerminalSessions.Checked = false;
                // With several hosts the controls are written once per host, so the last host
                // processed sets the shown values, while the check box stays on if any host
                // qualifies.
                foreach (HostBase host in GetCurrentHosts())
                {
                    TerminalSessionSettings terminalSession = host.TerminalSession;

                    // Zero in either count means the feature is off for that host, which is also
                    // what a blank or non-numeric entry saves as.
                    if (terminalSession != null && terminalSession.SessionCount != 0 && terminalSession.VuserLimitPerSession != 0)
                    {
                        chkEnableTerminalSessions.Checked = true;
                        txtTerminalSessionsNum.Text = terminalSession.SessionCount.ToString();
                        txtMaxVusers.Text = terminalSession.VuserLimitPerSession.ToString();
                        if (terminalSession.UseExisting)
                        {
                            radioTerminalServicesSession.Items[1].Selected = true;
                        }
                        else
                        {
                            radioTerminalServicesSession.Items[0].Selected = true;
                        }
                        radioTerminalServicesSession.SelectedValue = terminalSession.UseExisting.ToString();
                        txtUserName.Text = !string.IsNullOrWhiteSpace(terminalSession.UserName) ? terminalSession.UserName : "";
                        // The password and domain are loaded only when a user name is also
                        // present, matching the save rule in btnOk_Click.
                        if (!string.IsNullOrEmpty(terminalSession.Password) && !string.IsNullOrWhiteSpace(terminalSession.UserName))
                        {
                            var crypto = new Cryptography();
                            try
                            {
                                txtPassword.Text = crypto.DecryptData(terminalSession.Password);
                                txtPassword.Text = terminalSession.Password;
                            }
                            catch
                            {
                                //in case of decryption failure
                                txtPassword.Text = "";
                            }
                            txtDomainName.Text = !string.IsNullOrWhiteSpace(terminalSession.DomainName) ? terminalSession.DomainName : "";
                        }

                        if (string.IsNullOrWhiteSpace(terminalSession.CollorDepth.ToString()))
                        {
                            ddCollorDepth.SelectedValue = "16";
                        }
                        else
                        {
                            // Only 15, 16, 24 and 32 are kept; any other stored depth, for example
                            // 8, shows as "16".
                            ddCollorDepth.SelectedValue = (terminalSession.CollorDepth == 15 || terminalSession.CollorDepth == 16 || terminalSession.CollorDepth == 24 || terminalSession.CollorDepth == 32) ? terminalSession.CollorDepth.ToString() : "16";
                        }
                    }
                    else
                    {
                        // A host without settings resets the depth to 16, even after an earlier
                        // host set another value.
                        ddCollorDepth.SelectedValue = "16";
                    }
                }
            }

        }

        private ICollection<HostBase> GetCurrentHosts()
        {
            ICollection<HostBase> resultList = new List<HostBase>();
            string hosts = Request["hostsIds"];
            if (hosts != null)
            {
                // Ids are joined by underscores, so "3_7_12" gives [3, 7, 12]; a non-numeric or
                // empty part makes int.Parse throw.
                var hostIdArray = Array.ConvertAll(hosts.Split('_'), s => int.Parse(s));
                resultList = LoadTestObject.HostManager.GetHostsByIds(hostIdArray);
            }
            return resultList;
        }



        protected void btnOk_Click(object sender, EventArgs e)
        {
            foreach (HostBase host in GetCurrentHosts())
            {
                if (chkEnableTerminalSessions.Checked)
                {
                    // Reusing the existing object keeps any fields the form does not write, such
                    // as earlier credentials.
                    TerminalSessionSettings terminalSession = host.TerminalSession ?? new TerminalSessionSettings();
                    //Get values from UI and set the TerminalSession object 

                    int sess;
                    // TryParse leaves 0 on failure, so invalid text saves a count that the next
                    // load reads as disabled.
                    int.TryParse(txtTerminalSessionsNum.Text, out sess);
                    terminalSession.SessionCount = sess;
                    int maxV;
                    int.TryParse(txtMaxVusers.Text, out maxV);
                    terminalSession.VuserLimitPerSession = maxV;

                    // Only "0" means new sessions; any other value, including none selected, sets
                    // UseExisting.
                    if (radioTerminalServicesSession.SelectedValue == "0")
                    {
                        terminalSession.UseExisting = false;
                    }
                    else
                    {
                        terminalSession.UseExisting = true;
                    }

                    // Credentials are replaced only when both user name and password are
                    // non-blank; otherwise the old values remain.
                    if (!string.IsNullOrWhiteSpace(txtPassword.Text) && !string.IsNullOrWhiteSpace(txtUserName.Text))
                    {
                        terminalSession.UserName = txtUserName.Text;
                        var cryptography = new Cryptography();
                        // The password is stored encrypted.
                        terminalSession.Password = cryptography.EncryptData(txtPassword.Text);
                        if (!string.IsNullOrWhiteSpace(txtDomainName.Text))
                        {
                            terminalSession.DomainName = txtDomainName.Text;
                        }
                    }
                    if (string.IsNullOrWhiteSpace(ddCollorDepth.SelectedValue))
                    {
                        terminalSession.CollorDepth = 16;
                    }
                    else
                    {
                        int tempCollorDepth;
                        int.TryParse(ddCollorDepth.SelectedValue, out tempCollorDepth);
                        // Any parsed depth from 1 to 32 is accepted; 0 from a failed parse or a
                        // value above 32 becomes 16.
                        terminalSession.CollorDepth = (tempCollorDepth > 0 && tempCollorDepth <= 32) ? tempCollorDepth : 16;
                    }

                    host.TerminalSession = terminalSession;
                }
                else
                {
                    // Unchecking clears the settings on every selected host.
                    host.TerminalSession = null;
                }
            }

            // A fresh Guid key keeps this block from being dropped as a duplicate registration.
            System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "closeWindow();", true);
        }

    }
}
