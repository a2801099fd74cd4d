namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Attachments
{
    public partial class DownloadAttachment
    {
        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.Button btnOK;

        protected global::System.Web.UI.WebControls.Button btnClose;
    }
}
