namespace IXVEVO.PC.Web.UI.Online
{
    public partial class OnlineTopologyPreviewControl
    {
        protected global::Telerik.Web.UI.RadToolBar groupsToolbar;

        protected global::Telerik.Web.UI.RadToolBarButton zoomIn;

        protected global::Telerik.Web.UI.RadToolBarButton zoomOut;

        protected global::Telerik.Web.UI.RadToolBarButton fit;

        protected global::Telerik.Web.UI.RadToolBarButton seperator;

        protected global::Telerik.Web.UI.RadToolBarButton editmonitors;

        protected global::System.Web.UI.UpdatePanel UpdatePanelTopology;

        protected global::System.Web.UI.WebControls.HiddenField hidTopologyId;

        protected global::System.Web.UI.WebControls.HiddenField hidIsChangeWasMade;

        protected global::System.Web.UI.UpdatePanel _uiButtonUpdatePanel;

        protected global::System.Web.UI.WebControls.Button btnGraphSelectionChanged;
    }
}
