namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class AssignHostsToGroup
    {
        protected global::Telerik.Web.UI.RadAjaxLoadingPanel HostsLoadingPanel;

        protected global::Telerik.Web.UI.RadTabStrip TabManager;

        protected global::Telerik.Web.UI.RadMultiPage RadMultiPage1;

        protected global::Telerik.Web.UI.RadPageView VirtualHostsView;

        protected global::Telerik.Web.UI.RadAjaxPanel RadAjaxVirtualHostsPanel;

        protected global::Telerik.Web.UI.RadGrid grdVirtualHosts;

        protected global::System.Web.UI.WebControls.HiddenField vHostSelectAllHf;

        protected global::System.Web.UI.WebControls.Button btnRefreshAfterEditDemands;

        protected global::System.Web.UI.WebControls.Button btnRefreshAfterVirtaulEditLocation;

        protected global::Telerik.Web.UI.RadPageView RadPageView1;

        protected global::Telerik.Web.UI.RadAjaxPanel RadAjaxActualHostsPanel;

        protected global::Telerik.Web.UI.RadTextBox RadTextBox1;

        protected global::Telerik.Web.UI.RadGrid grdActualHosts;

        protected global::System.Web.UI.WebControls.HiddenField aHostSelectAllHf;

        protected global::System.Web.UI.WebControls.Button btnRefreshAfterActualEditLocation;

        protected global::System.Web.UI.WebControls.Label grpAssociationLabel;

        protected HelpButton btnHelp;

        protected global::System.Web.UI.WebControls.Button btnOk;

        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
