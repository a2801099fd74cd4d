namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{

    public partial class GeneralContent
    {
        protected global::System.Web.UI.WebControls.ObjectDataSource slaInfoOS;
        protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;
        protected global::Telerik.Web.UI.RadAjaxManagerProxy AjaxManagerProxy;
        protected global::System.Web.UI.WebControls.Label lblTitleLoadTestDetails;
        protected global::Telerik.Web.UI.RadGrid DLTGeneralDetailsGrid;
        protected global::System.Web.UI.WebControls.Button btnSaveDescription;
        protected global::System.Web.UI.WebControls.Label lblDescription;
        protected global::Telerik.Web.UI.RadSplitter DescriptionSplitter;
        protected global::Telerik.Web.UI.RadEditor ediDescription;
        protected global::Telerik.Web.UI.RadTabStrip RadTabStrip;
        protected global::Telerik.Web.UI.RadMultiPage TestDetails;
        protected global::Telerik.Web.UI.RadPageView Groups;
        protected global::Telerik.Web.UI.RadGrid DLTGroupsGrid;
        protected global::Telerik.Web.UI.RadPageView Monitors;
        protected global::Telerik.Web.UI.RadGrid RelatedMonitorsGrid;
        protected global::System.Web.UI.WebControls.Label lblSLA;
        protected global::Telerik.Web.UI.RadToolBar slaToolbar;
        protected global::Telerik.Web.UI.RadToolBarButton toolSLACreate;
        protected global::Telerik.Web.UI.RadToolBarButton toolSLAModify;
        protected global::Telerik.Web.UI.RadToolBarButton toolSLADelete;
        protected global::Telerik.Web.UI.RadToolBarButton toolSLADetails;
        protected global::Telerik.Web.UI.RadToolBarButton toolSLATrackingPeriod;
        protected global::Telerik.Web.UI.RadGrid SLARadGrid;
        protected global::System.Web.UI.WebControls.Button btnRefresh;
        protected global::Telerik.Web.UI.RadWindowManager GroupsSchedularWindowManager;
        protected global::Telerik.Web.UI.RadAjaxLoadingPanel LoadingPanel1;
    }
}
