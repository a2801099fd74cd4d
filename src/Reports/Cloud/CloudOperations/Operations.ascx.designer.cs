namespace IXVEVO.PC.Web.UI.UserSite.Reports.Cloud.CloudOperations
{
    public partial class Operations
    {
        protected StdReportFilter filter;
        protected global::System.Web.UI.WebControls.Button btnGenerate;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divData;
        protected global::System.Web.UI.WebControls.LinkButton btnBackToHost;
        protected global::System.Web.UI.WebControls.LinkButton btnBackToOperations;
        protected global::System.Web.UI.WebControls.LinkButton btnShowAllHosts;
        protected global::System.Web.UI.WebControls.LinkButton btnShowAllOperations;
        protected global::System.Web.UI.WebControls.RadioButtonList reportToSee;
        protected global::System.Web.UI.WebControls.Label reportTypeLabel;
        protected global::Telerik.Web.UI.RadGrid reportOperationsGrid;
        protected global::Telerik.Web.UI.RadGrid reportGridHosts;
        protected global::Telerik.Web.UI.RadGrid reportGridHostsUsage;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMessage;
        protected global::System.Web.UI.WebControls.Label lblMessage;
    }
}
