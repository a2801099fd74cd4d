namespace IXVEVO.PC.Web.UI.UserSite.Templates
{
    public partial class LoadingOverlayScreen
    {
        protected global::System.Web.UI.WebControls.Label lblLoading;

        protected global::System.Web.UI.WebControls.Label lblLoadingMessage;

        protected global::System.Web.UI.WebControls.PlaceHolder loadingScript;
    }
}
