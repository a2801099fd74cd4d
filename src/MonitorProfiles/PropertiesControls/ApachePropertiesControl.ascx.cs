/*
 * Edits the properties of an Apache monitor. LoadProperties fills the server, URL and port boxes
 * from the monitor held in session and from its stored monitor data, and StoreProperties writes
 * them back. Page_Load loads only on the first request, so on postbacks the boxes keep what the
 * user typed until StoreProperties is called.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using IXVEVO.PC.MonitorProfileManager.Monitors;
using IXVEVO.PC.Web.BusLogic;

namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.PropertiesControls
{
    public partial class ApachePropertiesControl : MonitorPropertiesControlBase
    {
        protected override void CreateMonitorProperties()
        {
            // StoreProperties casts GetMonitorProperties() to ApacheProperties, so the object
            // created here must stay of that type or the cast throws.
            _monitorProperties = new ApacheProperties();
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                LoadProperties();
            }
        }

        public override void LoadProperties()
        {
            // These defaults are written before any check, so they show even when the session
            // holds no edited monitor. Saved values below replace them only when non-empty: a
            // stored port "8080" with an empty URL gives server-status?auto on 8080.
            TxtUrl.Text = @"server-status?auto";
            this.TxtPort.Text = @"80";

            if (MonitorProfileSessionStorage.GetMonitorInfo(Session) == null)
            {
                return;
            }
            var monitor = MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor;

            if (monitor == null)
            {
                return;
            }
            
            TxtServer.Text = monitor.ServerName;
            this.TxtServer.Focus();
            if (LoadMonitorData())
            {
                String str = GetMonitorDataProperty("URL");
                if (!String.IsNullOrEmpty(str))
                {
                    this.TxtUrl.Text = str;
                }
                str = GetMonitorDataProperty("port");
                if (!String.IsNullOrEmpty(str))
                {
                    this.TxtPort.Text = str;
                }
            }

            if (string.IsNullOrEmpty(TxtUrl.Text) && string.IsNullOrEmpty(TxtPort.Text))
            {
                TxtUrl.Text = @"server-status?auto";
                this.TxtPort.Text = @"80";
            }

        }

        public override void StoreProperties()
        {
            if (MonitorProfileSessionStorage.GetMonitorInfo(Session) != null && MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor != null)
            {
                MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.ServerName = TxtServer.Text;
            }
	
            // IsDirty is read after InitializeMeasurements, so the save decision reflects the
            // properties as that call leaves them, and SaveMonitorData runs only when it is set.
            ApacheProperties monitorProperties = (ApacheProperties) GetMonitorProperties();
            monitorProperties.Url = TxtUrl.Text;
            monitorProperties.Port = TxtPort.Text;
            monitorProperties.InitializeMeasurements();
            if (monitorProperties.IsDirty)
            {
                SaveMonitorData();
            }
        }

        public override void EnableCredentialsFields(bool includeServerField)
        {
        }

        public override void DisableCredentialsFields(bool includeServerField)
        {           
        }
    }
}
