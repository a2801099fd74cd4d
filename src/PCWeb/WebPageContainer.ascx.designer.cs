namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
	public partial class WebPageContainer
	{
		protected global::System.Web.UI.WebControls.Panel disabledPanel;

		protected message divimg;

		protected global::System.Web.UI.WebControls.Panel frmPanel;
	}
}
