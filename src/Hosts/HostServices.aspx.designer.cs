namespace IXVEVO.PC.Web.UI.UserSite.Hosts
{
    public partial class HostServices
    {
        protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;

        protected global::Telerik.Web.UI.RadGrid gridView;

        protected global::System.Web.UI.WebControls.Table ServerErrorPage;

        protected global::System.Web.UI.WebControls.Label lblErrorTitle;

        protected global::System.Web.UI.WebControls.Label lblError;
    }
}
