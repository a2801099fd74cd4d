namespace IXVEVO.PC.Web.UI.UserSite.Templates
{
	public partial class DragableFrame
	{
		protected global::System.Web.UI.WebControls.PlaceHolder DragableFrameAndScript;

		protected global::System.Web.UI.WebControls.Image Image1;
	}
}
