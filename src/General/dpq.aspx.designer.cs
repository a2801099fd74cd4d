namespace IXVEVO.PC.Web.UI.UserSite.General
{
	public partial class dpq
	{
		protected global::System.Web.UI.HtmlControls.HtmlForm form1;

		protected global::System.Web.UI.ScriptManager ScriptManager1;

		protected global::Telerik.Web.UI.RadGrid rgDPTasksTable;
	}
}
