namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles
{
    public partial class MultiInstanceMonitorCountersControl
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanelMonitorProperties;

        protected global::System.Web.UI.WebControls.Panel PanelAvailableCounters;

        protected global::System.Web.UI.WebControls.Label LabelObjects;

        protected global::Telerik.Web.UI.RadComboBox RadComboBoxObjects;

        protected global::System.Web.UI.UpdatePanel UpdatePanelAvailableCounters;

        protected global::Telerik.Web.UI.RadGrid RadGridInstances;

        protected global::Telerik.Web.UI.RadGrid RadGridCounters;

        protected global::System.Web.UI.WebControls.ImageButton ImgBtnAdd;

        protected global::System.Web.UI.WebControls.ImageButton ImgBtnRemove;

        protected global::System.Web.UI.WebControls.Panel PanelSelectedCounters;

        protected global::System.Web.UI.UpdatePanel UpdatePanelSelectedCounters;

        protected global::Telerik.Web.UI.RadGrid RadGridSelectedCounters;
    }
}
