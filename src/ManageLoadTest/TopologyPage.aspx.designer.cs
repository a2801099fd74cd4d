namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class TopologyPage
    {
        protected global::IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Workload.WorkloadToolbarTop ucHelpButton;
        protected global::Telerik.Web.UI.RadToolBar groupsToolbar;
        protected global::Telerik.Web.UI.RadToolBarButton associateTopology;
        protected global::Telerik.Web.UI.RadToolBarButton disassociateTopology;
        protected global::Telerik.Web.UI.RadToolBarButton zoomIn;
        protected global::Telerik.Web.UI.RadToolBarButton zoomOut;
        protected global::Telerik.Web.UI.RadToolBarButton fit;
        protected global::System.Web.UI.UpdatePanel UpdatePanelTopology;
        protected global::System.Web.UI.WebControls.HiddenField hidTopologyId;
        protected global::IXVEVO.PC.Web.UI.WebControls.PostBackCommandButton _uiCommandButton;
        protected global::System.Web.UI.WebControls.HiddenField hidIsChangeWasMade;
        protected global::IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls.EntityTreeControl _uiTopologyTreeSelectionControl;
        protected global::Telerik.Web.UI.RadWindowManager GroupsSchedularWindowManager;
    }
}
