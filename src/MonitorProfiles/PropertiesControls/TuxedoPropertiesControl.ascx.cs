/*
 * Edits a Tuxedo monitor's server, user name, password and client. As with SiteScope, the first
 * request only loads, while each postback stores the form into the session's edited monitor and
 * the monitor data and then reloads the boxes from them. Credentials are always saved here, with
 * no checkbox to clear them. The password box shows only a mask of matching length, and an
 * unchanged mask means the stored password is kept.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.MonitorProfileManager.Monitors;
using IXVEVO.PC.Web.BusLogic;


namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.PropertiesControls
{
    public partial class TuxedoPropertiesControl : MonitorPropertiesControlBase
    {
        protected override void CreateMonitorProperties()
        {
            _monitorProperties = new TuxedoProperties();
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
                    // Setting the value attribute puts the mask into the rendered box, so the
                    // stored password itself does not reach the page.
                    TxtPassword.Attributes["value"] = GetPasswordMask(pass.Length);
                }
            }
           
            if (LoadMonitorData())
            {
                String str = GetMonitorDataProperty("client");
                // An empty or missing client value leaves TxtClient as it was, so on a postback
                // the posted text stays.
                if (!String.IsNullOrEmpty(str))
                {
                    this.TxtClient.Text = str;
                }
            }
        }

        public override void StoreProperties()
        {
            if (MonitorProfileSessionStorage.GetMonitorInfo(Session) != null && MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor != null)
            {
                MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.ServerName = TxtServer.Text;
                // A mask in the box means the password was not edited, so the session's stored
                // password is resubmitted; any other text becomes the new password.
                String pass = IsPasswordMask(TxtPassword.Text) ? MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.Password : TxtPassword.Text;
                SaveCredentials(TxtUserName.Text, pass);
            }

            TuxedoProperties monitorProperties = (TuxedoProperties)GetMonitorProperties();
            monitorProperties.Client = TxtClient.Text;
            monitorProperties.InitializeMeasurements();
            // SaveMonitorData runs only when the properties object reports IsDirty after
            // InitializeMeasurements.
            if (monitorProperties.IsDirty)
            {
                SaveMonitorData();
            }
        }

        public override void EnableCredentialsFields(bool includeServerField)
        {
            // The server box and its label change only when includeServerField is true, while the
            // credential labels and boxes always change.
            if (includeServerField)
            {
                TxtServer.Enabled = true;
                LabelServer.Enabled = true;
            }

            LabelUserName.Enabled = true;
            TxtUserName.Enabled = true;
            LabelPassword.Enabled = true;
            TxtPassword.Enabled = true;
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
        }
    }
}
