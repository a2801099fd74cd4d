namespace IXVEVO.PC.Web.UI.UserSite.RTS
{
    public partial class ControllerOptionsTabDataInfo
    {
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHolder1;
    }
}
