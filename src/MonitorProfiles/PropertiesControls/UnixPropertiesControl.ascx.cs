/*
 * Edits only the server name of a Unix monitor. On the first request it copies the name from the
 * session's edited monitor into TxtServer and focuses it, and StoreProperties copies the box back.
 * Both steps do nothing when the session holds no monitor info or no edited monitor.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.PropertiesControls
{
    public partial class UnixPropertiesControl : MonitorPropertiesControlBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                LoadProperties();
            }
        }

        public override void LoadProperties()
        {
            if (MonitorProfileSessionStorage.GetMonitorInfo(Session) != null && MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor != null)
            {
                TxtServer.Text = MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.ServerName;
                this.TxtServer.Focus();
            }
        }

        public override void StoreProperties()
        {
            if (MonitorProfileSessionStorage.GetMonitorInfo(Session) != null && MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor != null)
            {
                MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.ServerName = TxtServer.Text;
            }
        }
    }
}
