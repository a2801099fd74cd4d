namespace IXVEVO.PC.Web.UI.Online
{
    public partial class OnlineTopologyPreviewPage
    {
        protected global::System.Web.UI.UpdatePanel updPreviewPageBody;

        protected global::IXVEVO.PC.Web.UI.WebControls.PostBackCommandButton _uiCommandButton;

        protected global::System.Web.UI.WebControls.Label MissingMonitors;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divTopologyEmpty;

        protected global::System.Web.UI.UpdatePanel updPanelEmptyTopology;

        protected global::System.Web.UI.WebControls.Label NoTopology;

        protected global::System.Web.UI.UpdatePanel updPanelNodeClick;

        protected global::IXVEVO.PC.Web.UI.WebControls.PostBackCommandButton _uiGeneralCommandButton;

        protected global::System.Web.UI.WebControls.HiddenField _hidInitialZoomLevel;

        protected global::System.Web.UI.WebControls.HiddenField _hidPageHeight;
    }
}
