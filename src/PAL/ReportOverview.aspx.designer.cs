namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    public partial class ReportOverview
    {
        protected global::Telerik.Web.UI.RadToolBar PALPreviewToolBar;
        protected global::System.Web.UI.WebControls.Label lblReportName;
        protected global::System.Web.UI.WebControls.Label lblCompletedTitle;
        protected global::System.Web.UI.WebControls.Label lblCompleted;
        protected global::System.Web.UI.WebControls.Label lblCreatedAtTitle;
        protected global::System.Web.UI.WebControls.Label lblCreatedAt;
        protected global::System.Web.UI.WebControls.Label lblCreatedbyTitle;
        protected global::System.Web.UI.WebControls.Label lblCreatedby;
        protected global::System.Web.UI.WebControls.Label lblReportItemsTitle;
        protected global::System.Web.UI.WebControls.Label lblReportItems;
        protected global::System.Web.UI.WebControls.Label lblDescriptionTitle;
        protected global::System.Web.UI.WebControls.Label lblDescription;
        protected global::System.Web.UI.WebControls.Label lblApplicationTitle;
        protected global::System.Web.UI.WebControls.Label lblApplication;
        protected global::System.Web.UI.WebControls.Label lblProducationData;
        protected global::Telerik.Web.UI.RadGrid producationsList;
        protected global::System.Web.UI.WebControls.Label lblTestRunData;
        protected global::Telerik.Web.UI.RadGrid TestRunsList;
    }
}
