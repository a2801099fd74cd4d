namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls {

    public partial class EntityTreeControl {

        protected global::System.Web.UI.WebControls.Panel EntityTreePanel;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divLableTree;

        protected global::System.Web.UI.WebControls.Label lblTreePaneTitle;

        protected global::System.Web.UI.UpdatePanel UpdatePanelTreeToolbar;

        protected global::Telerik.Web.UI.RadToolBar treeSelectionToolbar;

        protected global::Telerik.Web.UI.RadToolBarButton toolApplySelection;

        protected global::Telerik.Web.UI.RadToolBarButton toolCreateMonitorProfile;

        protected global::Telerik.Web.UI.RadToolBarButton toolCreateMonitorProfileOFW;

        protected global::Telerik.Web.UI.RadToolBarButton toolEditMonitorProfile;

        protected global::Telerik.Web.UI.RadToolBarButton toolRefresh;

        protected global::Telerik.Web.UI.RadTextBox EntityFilterTextBox;

        protected global::System.Web.UI.UpdatePanel UpdatePanelEntityTree;

        protected global::Telerik.Web.UI.RadTreeView EntityTreeView;

        protected global::AjaxControlToolkit.CollapsiblePanelExtender EntityTreeCollapsible;
    }
}
