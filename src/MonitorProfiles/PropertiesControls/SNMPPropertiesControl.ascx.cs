/*
 * Edits an SNMP monitor's server name and two flags. LoadProperties runs on the first request
 * only, copying the server name from the session's edited monitor and the flags from stored
 * monitor data. StoreProperties writes the server name back, sets the flags on SNMPProperties and
 * saves monitor data only when that object reports IsDirty.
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
    public partial class SNMPPropertiesControl : MonitorPropertiesControlBase
    {
        protected override void CreateMonitorProperties()
        {
            _monitorProperties = new SNMPProperties();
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
            if (MonitorProfileSessionStorage.GetMonitorInfo(Session) != null && MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor != null)
            {
                TxtServer.Text = MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.ServerName;
                this.TxtServer.Focus();
            }

            // Monitor data is loaded even when the session holds no edited monitor, so the
            // checkboxes can be set while the server box stays empty.
            if (LoadMonitorData())
            {
                String str = GetMonitorDataProperty("concatinateUnknown");
                // Flags are stored as strings: only exactly "1" checks the box, and null, "0" or
                // any other text leaves it unchecked.
                this.ChkSNMPLevels.Checked = (str == "1");

                str = GetMonitorDataProperty("showStringItem");
                this.ChkStringItem.Checked = (str == "1");
            }
        }

        public override void StoreProperties()
        {
            if (MonitorProfileSessionStorage.GetMonitorInfo(Session) != null && MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor != null)
            {
                MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.ServerName = TxtServer.Text;
            }

            SNMPProperties monitorProperties = (SNMPProperties) GetMonitorProperties();
            monitorProperties.IsConcatinateUnknown = ChkSNMPLevels.Checked;
            monitorProperties.IsShowStringItem = ChkStringItem.Checked;
            monitorProperties.InitializeMeasurements();
            if (monitorProperties.IsDirty)
            {
                SaveMonitorData();
            }
        }
    }
}
