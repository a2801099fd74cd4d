namespace IXVEVO.PC.Web.UI.UserSite.Scripts
{
    public partial class DownloadScript
    {
        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.Button btnDownload;

        protected global::System.Web.UI.WebControls.Button btnClose;
    }
}
