/*
 * Edits a SiteScope monitor's server, optional account credentials, port, HTTPS flag and account
 * name. Unlike the Apache and SNMP controls, every postback runs StoreProperties and then
 * LoadProperties, so form input is pushed into the session's edited monitor and the monitor data
 * before the boxes are refilled from them. LoadProperties shows the password only as a mask of the
 * stored password's length, and StoreProperties keeps the stored password while the box still
 * holds a mask. Enable/DisableCredentialsFields switch the credential boxes together and switch
 * the server box only on request.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.MonitorProfileManager.Monitors;
using IXVEVO.PC.Web.BusLogic;

namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.PropertiesControls
{
    public partial class SiteScopePropertiesControl : MonitorPropertiesControlBase
    {
        protected override void CreateMonitorProperties()
        {
            _monitorProperties = new SiteScopeProperties();
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                LoadProperties();
            }
            else
            {
                StoreProperties();
                LoadProperties();
            }
        }

        public override void LoadProperties()
        {
            if (MonitorProfileSessionStorage.GetMonitorInfo(Session) != null && MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor != null)
            {
                TxtServer.Text = MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.ServerName;
                this.TxtServer.Focus();
                TxtUserName.Text = MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.UserName;
                String pass = MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.Password;
                if (!String.IsNullOrEmpty(pass))
                {
                    // The real password is not written to the page. The value attribute receives
                    // only a mask whose length equals the stored password's, for example 8
                    // characters for an 8-character password.
                    TxtPassword.Attributes["value"] = GetPasswordMask(pass.Length);
                }
            }

            if (LoadMonitorData())
            {
                String str = GetMonitorDataProperty("port");
                if (!String.IsNullOrEmpty(str))
                {
                    this.TxtPort.Text = str;
                }

                str = GetMonitorDataProperty("useHttps");
                this.ChkHttps.Checked = (str == "1");

                str = GetMonitorDataProperty("account");
                if (!String.IsNullOrEmpty(str))
                {
                    // The account box is checked only when a non-empty account is stored;
                    // otherwise ChkAccount keeps whatever state it already has.
                    this.ChkAccount.Checked = true;
                    this.TxtAccount.Text = str;
                }
            }
        }

        public override void StoreProperties()
        {
            if (MonitorProfileSessionStorage.GetMonitorInfo(Session) != null && MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor != null)
            {
                MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.ServerName = TxtServer.Text;
                if (ChkAccount.Checked)
                {
                    // If IsPasswordMask recognises the box text, the user left the password alone,
                    // so the password already on the edited monitor is saved again with the typed
                    // user name.
                    String pass = IsPasswordMask(TxtPassword.Text) ? MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.Password : TxtPassword.Text;
                    SaveCredentials(TxtUserName.Text, pass);
                }
                else //clean previous credentials
                {
                    // Clearing the checkbox wipes any stored user name and password by saving
                    // empty credentials.
                    SaveCredentials(string.Empty, String.Empty);
                }
            }
	
            SiteScopeProperties monitorProperties = (SiteScopeProperties)GetMonitorProperties();
            monitorProperties.Port = TxtPort.Text;
            monitorProperties.IsUsingHttps = ChkHttps.Checked;
            monitorProperties.IsUsingAccount = ChkAccount.Checked;
            // Account text is stored whether or not ChkAccount is checked, while IsUsingAccount
            // records the checkbox separately.
            monitorProperties.Account = TxtAccount.Text;
            monitorProperties.InitializeMeasurements();
            if (monitorProperties.IsDirty)
            {
                SaveMonitorData();
            }
        }

        public override void EnableCredentialsFields(bool includeServerField)
        {
            if (includeServerField)
            {
                TxtServer.Enabled = true;
                LabelServer.Enabled = true;                
            }
            
            LabelUserName.Enabled = true;
            TxtUserName.Enabled = true;
            LabelPassword.Enabled = true;
            TxtPassword.Enabled = true;
            TxtAccount.Enabled = true;
        }

        public override void DisableCredentialsFields(bool includeServerField)
        {
            if (includeServerField)
            {
                TxtServer.Enabled = false;
                LabelServer.Enabled = false;
            }

            LabelUserName.Enabled = false;
            TxtUserName.Enabled = false;
            LabelPassword.Enabled = false;
            TxtPassword.Enabled = false;
            TxtAccount.Enabled = false;
        }
    }
}
