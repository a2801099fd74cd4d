namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Workload
{

    public partial class WorkloadToolbarTop
    {

        protected global::Telerik.Web.UI.RadToolBar groupsToolbartop;

        protected global::Telerik.Web.UI.RadToolBarButton btnOptions;

        protected global::Telerik.Web.UI.RadToolBarButton btnHelp;
    }
}
