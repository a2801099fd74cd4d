namespace IXVEVO.PC.Web.UI.UserSite.Templates
{
    public partial class OnlineHostAjaxTemplate
    {
        protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;

        protected global::Telerik.Web.UI.RadWindowManager RadWindowManager1;

        protected global::Telerik.Web.UI.RadToolBar LoadGeneratorsToolBar;

        protected global::Telerik.Web.UI.RadToolBarButton tbbDisconnect;

        protected global::Telerik.Web.UI.RadToolBarButton tbbConnect;

        protected global::Telerik.Web.UI.RadToolBarButton tbbAddHost;

        protected global::Telerik.Web.UI.RadToolBarButton tbbTerminalSessions;

        protected global::Telerik.Web.UI.RadGrid HostsGrid;

        protected global::System.Web.UI.WebControls.Button RefreshUI;

        protected global::System.Web.UI.WebControls.ObjectDataSource HostNameDataSource;

        protected global::System.Web.UI.WebControls.ObjectDataSource StatusDataSource;

        protected global::System.Web.UI.WebControls.ObjectDataSource PlatformDataSource;

        protected HelpButton btnHelp;

        protected global::System.Web.UI.WebControls.Button _btnClose;

        protected global::System.Web.UI.WebControls.HiddenField hidRunID;
    }
}
