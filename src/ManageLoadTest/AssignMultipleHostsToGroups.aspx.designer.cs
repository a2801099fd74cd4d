namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class AssignMultipleHostsToGroups
    {
        protected global::Telerik.Web.UI.RadAjaxManager MultAssignmentRadAjaxManager;
        protected global::Telerik.Web.UI.RadAjaxLoadingPanel MultAssignmentLoadingPanel;
        protected global::System.Web.UI.WebControls.Label lblSelectLGsTitle;
        protected global::System.Web.UI.WebControls.Label lblSelectGroupsTitle;
        protected global::Telerik.Web.UI.RadSplitter mainSplitter;
        protected global::Telerik.Web.UI.RadPane Lgs;
        protected global::Telerik.Web.UI.RadTabStrip TabManager;
        protected global::Telerik.Web.UI.RadMultiPage MultAssignmentRadMultiPage;
        protected global::Telerik.Web.UI.RadPageView VirtualHostsView;
        protected global::Telerik.Web.UI.RadGrid grdVirtualHosts;
        protected global::Telerik.Web.UI.RadPageView ActualHostsView;
        protected global::Telerik.Web.UI.RadTextBox RadTextBox1;
        protected global::Telerik.Web.UI.RadGrid grdActualHosts;
        protected global::System.Web.UI.WebControls.Label grpAssociationLabel;
        protected global::Telerik.Web.UI.RadPane groups;
        protected global::Telerik.Web.UI.RadGrid grdGroups;
        protected global::System.Web.UI.UpdatePanel UpdatePanelMsgs;
        protected global::System.Web.UI.WebControls.Label lblMessages;
        protected HelpButton btnHelp;
        protected global::System.Web.UI.UpdatePanel ButtonsUpdatePanel;
        protected global::System.Web.UI.WebControls.Button btnAddHosts;
        protected global::System.Web.UI.WebControls.Button btnRemoveHosts;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Button btnRefreshAfterEditDemands;
    }
}
