using IXVEVO.PC.Web.UI.UserSite.Controls;

namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard
{
	public partial class VusersContextMenuCntrl
	{
		protected global::System.Web.UI.WebControls.ImageButton imgRunStatusCellOptionsDropDown;
		protected global::System.Web.UI.WebControls.Panel pnlRunStatusCellOptionsPanel;
		protected global::System.Web.UI.WebControls.Image Img1;
		protected global::System.Web.UI.WebControls.Image Img2;
		protected global::System.Web.UI.WebControls.Image Img3;
		protected global::System.Web.UI.WebControls.Image ImgtdInit;
		protected global::System.Web.UI.WebControls.TextBox txtInit;
		protected global::System.Web.UI.WebControls.Image ImgtdRun;
		protected global::System.Web.UI.WebControls.TextBox txtRun;
		protected global::System.Web.UI.WebControls.Image ImgtdPause;
		protected global::System.Web.UI.WebControls.TextBox txtPause;
		protected global::System.Web.UI.WebControls.Image ImgtdGradualStop;
		protected global::System.Web.UI.WebControls.TextBox txtGradualStop;
		protected global::System.Web.UI.WebControls.Image ImgtdStop;
		protected global::System.Web.UI.WebControls.TextBox txtStop;
		protected global::System.Web.UI.WebControls.Image ImgtdReset;
		protected global::System.Web.UI.WebControls.TextBox txtReset;
		protected global::System.Web.UI.WebControls.HiddenField hidSelectedAction;
		protected AuthorizationButton btnStateActionsOK;
		protected global::System.Web.UI.WebControls.Button btnStateActionsCancel;
		protected global::System.Web.UI.WebControls.Button btnCloseRunStatusCellOptionsPanel;
	}
}
