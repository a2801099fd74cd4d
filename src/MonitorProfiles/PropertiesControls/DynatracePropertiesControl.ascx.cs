namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.PropertiesControls
{
    using System;
    using System.Web;

    using IXVEVO.PC.MonitorProfileManager.Monitors;

    /// <summary>
    /// The Dynatrace properties control class
    /// </summary>
    public partial class DynatracePropertiesControl : MonitorPropertiesControlBase
    {
        /// <summary>
        /// Create monitor properties 
        /// </summary>
        protected override void CreateMonitorProperties()
        {
            _monitorProperties = new SiteScopeProperties();
        }

        /// <summary>
        ///  Page load event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // On postback the posted fields are stored first, so LoadProperties reloads from those
            // values rather than from stale session data.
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

        /// <summary>
        /// Loads the monitor properties from the monitor properties into the fields - will be called when the page is loaded
        /// </summary>
        public override void LoadProperties()
        {
            if (MonitorProfileSessionStorage.GetMonitorInfo(HttpContext.Current.Session) != null &&
                (MonitorProfileSessionStorage.GetMonitorInfo(HttpContext.Current.Session).EditedMonitor != null))
            {
                TxtServer.Text =
                    MonitorProfileSessionStorage.GetMonitorInfo(HttpContext.Current.Session).EditedMonitor.ServerName;
				TxtServer.Focus();
                TxtUserName.Text =
                    MonitorProfileSessionStorage.GetMonitorInfo(HttpContext.Current.Session).EditedMonitor.UserName;

                var password =
                    MonitorProfileSessionStorage.GetMonitorInfo(HttpContext.Current.Session).EditedMonitor.Password;
                // A mask of the same length is rendered instead of the password. StoreProperties
                // keeps the stored password while the mask is unchanged.
                if (!string.IsNullOrEmpty(password))
                {
                    TxtPassword.Attributes["value"] = GetPasswordMask(password.Length);
                }
            }

            if (LoadMonitorData())
            {
                var port = GetMonitorDataProperty("port");
                if (!string.IsNullOrEmpty(port))
                {
                    TxtPort.Text = port;
                }
                port = GetMonitorDataProperty("useHttps");
                // HTTPS is on only for the exact value "1".
                ChkHttps.Checked = port == @"1";
            }
        }

        /// <summary>
        /// Stores the monitor properties from the fields into the monitor - will called before a save will be done
        /// </summary>
        public override void StoreProperties()
        {
            if (MonitorProfileSessionStorage.GetMonitorInfo(HttpContext.Current.Session) != null &&
                (MonitorProfileSessionStorage.GetMonitorInfo(HttpContext.Current.Session).EditedMonitor != null))
            {
                MonitorProfileSessionStorage.GetMonitorInfo(HttpContext.Current.Session).EditedMonitor.ServerName =
                    TxtServer.Text;
                // An unchanged mask means the user did not retype the password, so the stored one
                // is kept.
                var password = IsPasswordMask(TxtPassword.Text) ? MonitorProfileSessionStorage.GetMonitorInfo(HttpContext.Current.Session).EditedMonitor.Password : TxtPassword.Text;
                // The user name is saved as typed; no suffix is added here, unlike the AppDynamics
                // control.
                SaveCredentials(TxtUserName.Text, password);
            }

            var siteScopeProperties = (SiteScopeProperties)GetMonitorProperties();
            siteScopeProperties.Port = TxtPort.Text;
            siteScopeProperties.IsUsingHttps = ChkHttps.Checked;

            // In the new model, we must save server and port using MonitorData
            siteScopeProperties.IsUsingAccount = false;
            // This monitor keeps no account, unlike the AppDynamics control, which sets
            // IsUsingAccount to true.
            siteScopeProperties.InitializeMeasurements();

            // Saved on every call regardless of IsDirty, so every postback writes the monitor
            // data.
            SaveMonitorData();
        }

        /// <summary>
        /// Enable the username, password and Server fields
        /// </summary>
        public override void EnableCredentialsFields(bool includeServerField)
        {
            // The server field and its label change only on request; the credential fields and
            // labels always change.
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

        /// <summary>
        /// Disable the username, password and Server fields
        /// </summary>
        public override void DisableCredentialsFields(bool includeServerField)
        {
            // Mirrors EnableCredentialsFields: the server field and its label are disabled only on
            // request.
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
