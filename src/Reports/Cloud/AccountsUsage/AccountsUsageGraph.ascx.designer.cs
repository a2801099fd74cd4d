namespace IXVEVO.PC.Web.UI.UserSite.Reports.Cloud.AccountsUsage
{
    public partial class AccountsUsageGraph
    {
        protected global::Telerik.Web.UI.RadAjaxPanel radAjaxPanel;
        protected global::Telerik.Web.UI.RadHtmlChart chart;
        protected global::Telerik.Web.UI.RadAjaxLoadingPanel radAjaxLoadingPanel;
    }
}
