namespace IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs
{
    public partial class MeasurementsMapping
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::Telerik.Web.UI.RadTabStrip RadTabStrip1;
        protected global::Telerik.Web.UI.RadMultiPage RadMultiPage1;
        protected global::Telerik.Web.UI.RadPageView PageViewMonitoredHosts;
        protected MeasurementsMappingControl MappingControlMonitoredHosts;
        protected global::Telerik.Web.UI.RadPageView PageViewMonitors;
        protected MeasurementsMappingControl MappingControlMonitors;
        protected global::System.Web.UI.WebControls.HiddenField hidChosenTab;
    }
}
