namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class RunsResults
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::Telerik.Web.UI.RadToolBar toolbar;

        protected global::Telerik.Web.UI.RadGrid list;

        protected global::Telerik.Web.UI.RadWindowManager RadWindowManager1;
    }
}
