namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class TopologyTreeSelectionControl
    {
        protected global::System.Web.UI.WebControls.Panel EntityTreePanel;
        protected global::System.Web.UI.UpdatePanel UpdatePanelToolbar;
        protected global::System.Web.UI.WebControls.ImageButton SelectEntityBtn;
        protected global::System.Web.UI.WebControls.ImageButton _imgRefresh;
        protected global::System.Web.UI.WebControls.ImageButton CloseEntitySelectionPanelBtn;
        protected global::System.Web.UI.WebControls.Label filterLabel;
        protected global::Telerik.Web.UI.RadAjaxPanel RadAjaxTreePanel;
        protected global::Telerik.Web.UI.RadAjaxLoadingPanel TreeLoadingPanel;
        protected global::AjaxControlToolkit.CollapsiblePanelExtender EntityTreeCollapsible;
    }
}
