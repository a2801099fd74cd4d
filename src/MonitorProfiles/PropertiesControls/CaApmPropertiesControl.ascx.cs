namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.PropertiesControls
{
    using System;
    using System.Web;

    using IXVEVO.PC.MonitorProfileManager.Monitors;

    /// <summary>
    /// The CA APM properties control class
    /// </summary>
    public partial class CaApmPropertiesControl : MonitorPropertiesControlBase
    {
        /// <summary>
        ///  Page load event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Fields are filled only on the first request. On postback they keep the posted
            // values, and StoreProperties is not called from here.
            if (!Page.IsPostBack)
            {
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
            }

            if (LoadMonitorData())
            {
                var value = GetMonitorDataProperty("agentName");
                TxtAgentName.Text = value;

                value = GetMonitorDataProperty("port");
                TxtPort.Text = value;
                value = GetMonitorDataProperty("useHttps");
                // HTTPS is on only for the exact value "1".
                ChkHttps.Checked = value == @"1";

                // API Token
                value = GetMonitorDataProperty("token");
                TxtToken.Text = value;
            }
        }

        /// <summary>
        /// Create monitor properties 
        /// </summary>
        protected override void CreateMonitorProperties()
        {
            _monitorProperties = new CaApmProperties();
        }

        /// <summary>
        /// Stores the monitor properties from the fields into the monitor - will called before a save will be done
        /// </summary>
        public override void StoreProperties()
        {
            // The server name goes both to the session monitor and, below, to the CA APM
            // properties.
            if (MonitorProfileSessionStorage.GetMonitorInfo(HttpContext.Current.Session) != null &&
                (MonitorProfileSessionStorage.GetMonitorInfo(HttpContext.Current.Session).EditedMonitor != null))
            {
                MonitorProfileSessionStorage.GetMonitorInfo(HttpContext.Current.Session).EditedMonitor.ServerName =
                    TxtServer.Text;
            }

            // The "as" cast yields null if CreateMonitorProperties ever creates another type, and
            // the next line would then fail.
            var caApmMonitorProperties = GetMonitorProperties() as CaApmProperties;
            caApmMonitorProperties.Server = TxtServer.Text;
            // Only the agent name is trimmed; port and token are stored as typed.
            caApmMonitorProperties.AgentName = TxtAgentName.Text.Trim();
            caApmMonitorProperties.Port = TxtPort.Text;
            caApmMonitorProperties.IsUsingHttps = ChkHttps.Checked;

            // API Token
            caApmMonitorProperties.Token = TxtToken.Text;

            caApmMonitorProperties.InitializeMeasurements();

            // Monitor data is written only when the properties report a change.
            if (caApmMonitorProperties.IsDirty)
            {
                SaveMonitorData();
            }
        }
    }
}
