namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles
{
    public partial class MonitorProfileAddMonitor
    {
        protected global::System.Web.UI.UpdatePanel UpdatePaneTitle;

        protected global::System.Web.UI.WebControls.Label lblMonitorProfileContentTitle;

        protected global::System.Web.UI.UpdatePanel UpdatePanelAvailableMonitors;

        protected global::Telerik.Web.UI.RadGrid RadGridAvailableMonitors;

        protected global::System.Web.UI.WebControls.Button BtnGetAvailableMonitors;
    }
}
