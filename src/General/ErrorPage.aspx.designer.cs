namespace IXVEVO.PC.Web.UI.UserSite.General
{
	public partial class ErrorPage
	{
		protected global::System.Web.UI.WebControls.Image imgError;

		protected global::System.Web.UI.WebControls.Label PCTitle;

		protected global::System.Web.UI.WebControls.Label errorMessage;

		protected global::System.Web.UI.WebControls.Panel Panel1;

		protected global::System.Web.UI.WebControls.Label lblShowErrorInfo;

		protected global::System.Web.UI.WebControls.Panel Panel2;

		protected global::System.Web.UI.WebControls.BulletedList BulletedListDetailes;

		protected global::System.Web.UI.HtmlControls.HtmlTableCell contactLinks;

		protected global::System.Web.UI.WebControls.Label InfoTitle;

		protected global::System.Web.UI.WebControls.Label lblAdmin;

		protected global::System.Web.UI.WebControls.LinkButton linkSendLog;

		protected global::AjaxControlToolkit.CollapsiblePanelExtender CollapsiblePanelProject;
	}
}
