namespace IXVEVO.PC.Web.UI.UserSite.General
{
	public partial class ForbiddenErrorPage
	{
		protected global::System.Web.UI.WebControls.Image btnApplication_name;

		protected global::System.Web.UI.WebControls.Image imgIfo;

		protected global::System.Web.UI.WebControls.Label PCTitle;

		protected global::System.Web.UI.WebControls.Label lblMessage;

		protected global::System.Web.UI.WebControls.Panel Panel1;

		protected global::System.Web.UI.WebControls.Label lblShowErrorInfo;

		protected global::System.Web.UI.WebControls.Panel Panel2;

		protected global::System.Web.UI.WebControls.BulletedList BulletedListDetailes;

		protected global::System.Web.UI.WebControls.Label InfoTitle;

		protected global::System.Web.UI.WebControls.Label lblTroubleshoot;

		protected global::System.Web.UI.WebControls.Label lblAdmin;

		protected global::AjaxControlToolkit.CollapsiblePanelExtender CollapsiblePanelProject;
	}
}
