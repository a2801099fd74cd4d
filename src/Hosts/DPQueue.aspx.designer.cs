namespace IXVEVO.PC.Web.UI.UserSite.Hosts
{
    public partial class DPQueue
    {
        protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;

        protected global::System.Web.UI.UpdatePanel UpdatePaneToolBar;

        protected global::Telerik.Web.UI.RadToolBar toolbar;

        protected global::Telerik.Web.UI.RadGrid gridView;

        protected global::System.Web.UI.WebControls.Button btnClose;
    }
}
