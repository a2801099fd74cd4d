namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard
{
	public partial class RunStatusCntrl
	{
		protected global::System.Web.UI.UpdatePanel RunStatusUpdatePanel;
		protected global::System.Web.UI.WebControls.HiddenField hidSelectedGroup;
		protected global::System.Web.UI.WebControls.HiddenField hidSelectedScriptId;
		protected global::System.Web.UI.WebControls.HiddenField hidSelectedLG;
		protected global::System.Web.UI.WebControls.HiddenField hidSelectedColumn;
		protected global::System.Web.UI.WebControls.HiddenField hidPageSize;
		protected global::System.Web.UI.WebControls.Button btnPageSizeChange;
		protected global::System.Web.UI.WebControls.HiddenField hidRunStatusDataForClient;
		protected global::System.Web.UI.WebControls.ImageButton btnCollapse;
		protected global::System.Web.UI.WebControls.ImageButton btnExpand;
		protected global::Telerik.Web.UI.RadGrid RunStatusRadGrid;
	}
}
