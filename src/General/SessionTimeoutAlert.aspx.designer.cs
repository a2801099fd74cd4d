namespace IXVEVO.PC.Web.UI.UserSite.General
{
	public partial class SessionTimeoutAlert
	{
		protected global::System.Web.UI.UpdatePanel UpdatePanelLogin;

		protected global::System.Web.UI.WebControls.Label lblSessionTimoutAlert;

		protected global::System.Web.UI.WebControls.Button btnLogin;

		protected global::System.Web.UI.WebControls.Button btnLogout;
	}
}
