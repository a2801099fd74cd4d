namespace IXVEVO.PC.Web.UI.UserSite.Online
{
    public partial class RunManagerCntrl
    {
        protected global::System.Web.UI.UpdatePanel MainToolBarUpdatePanel;

        protected global::IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.MainToolBarCntrl MainToolBarCntrl;

        protected global::System.Web.UI.UpdatePanel VusersContextMenuUpdatePanel;

        protected global::IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.VusersContextMenuCntrl VusersContextMenu;

        protected global::System.Web.UI.UpdatePanel MultiViewUpdatePanel;

        protected global::Telerik.Web.UI.RadMultiPage RunManagerMultiPage;

        protected global::Telerik.Web.UI.RadPageView StatusRadPageView;

        protected global::IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.RunStatusCntrl RunStatus;

        protected global::System.Web.UI.WebControls.Button btnFilter;
    }
}
