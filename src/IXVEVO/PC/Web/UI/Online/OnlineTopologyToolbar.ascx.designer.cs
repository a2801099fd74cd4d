namespace IXVEVO.PC.Web.UI.Online
{
    public partial class OnlineTopologyToolbar
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanelToolBar;

        protected global::Telerik.Web.UI.RadToolBar groupsToolbar;

        protected global::Telerik.Web.UI.RadToolBarButton zoomIn;

        protected global::Telerik.Web.UI.RadToolBarButton zoomOut;

        protected global::Telerik.Web.UI.RadToolBarButton fit;

        protected global::Telerik.Web.UI.RadToolBarButton seperator;

        protected global::Telerik.Web.UI.RadToolBarButton editmonitors;
    }
}
