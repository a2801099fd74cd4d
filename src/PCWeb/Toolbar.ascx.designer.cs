namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class Toolbar
    {
        protected global::Telerik.Web.UI.RadToolBar toolbar;

        protected global::Telerik.Web.UI.RadToolBar toolbar2;
    }
}
