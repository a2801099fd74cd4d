namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
	public partial class Topologies
	{
		protected global::Telerik.Web.UI.RadSplitter RadSplitterTreeVsPreview;

		protected global::Telerik.Web.UI.RadPane RadPaneTopologyPlanTree;

		protected TopologiesTree TopologiesTreeControl;

		protected global::Telerik.Web.UI.RadSplitBar RadSplitBarMiddle;

		protected global::Telerik.Web.UI.RadPane RadPaneTopologyPreview;

		protected global::System.Web.UI.WebControls.HiddenField hidTopologyId;

		protected global::Telerik.Web.UI.RadToolBar DesignEditTopologyToolbar;
	}
}
