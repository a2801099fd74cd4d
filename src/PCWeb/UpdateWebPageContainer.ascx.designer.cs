namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
	public partial class UpdateWebPageContainer
	{
		protected global::System.Web.UI.WebControls.Label lblName;

		protected global::System.Web.UI.WebControls.TextBox txtName;

		protected global::System.Web.UI.WebControls.Label lblUrl;

		protected global::System.Web.UI.WebControls.TextBox txtUrl;

		protected global::System.Web.UI.WebControls.Button btnUpdateWebPageContainer;

		protected global::System.Web.UI.WebControls.Button btnCancel;
	}
}
