namespace IXVEVO.PC.Web.UI.UserSite.License
{
    public partial class LicPCSummary
    {
        protected global::System.Web.UI.WebControls.Label lblRegularLicenseHeader;
        protected global::System.Web.UI.WebControls.Label lblRegularLicenseHeaderDisclaimer;
        protected global::System.Web.UI.WebControls.Label lblTotalVusers;
        protected global::System.Web.UI.WebControls.Label txtTotalVusers;
        protected global::System.Web.UI.WebControls.Label lblTotalConcurrentRuns;
        protected global::System.Web.UI.WebControls.Label txtTotalConcurrentRuns;
        protected global::System.Web.UI.WebControls.Label lblNextExpirationDate;
        protected global::System.Web.UI.WebControls.Label txtNextExpirationDate;
        protected global::System.Web.UI.WebControls.Label lblVUDSSummaryHeader;
        protected global::System.Web.UI.WebControls.Label lblTotalPurchased;
        protected global::System.Web.UI.WebControls.Label txtTotalPurchased;
        protected global::System.Web.UI.WebControls.Label lblTotalRemaining;
        protected global::System.Web.UI.WebControls.Label txtTotalRemaining;
        protected global::System.Web.UI.WebControls.Label lblUnAssignedToProjects;
        protected global::System.Web.UI.WebControls.Label txtUnAssignedToProjects;
        protected global::System.Web.UI.WebControls.Label lblHostLicenseSummaryHeader;
        protected global::System.Web.UI.WebControls.Label lblHostLicenseSummaryHeaderDisclaimer;
        protected global::System.Web.UI.WebControls.Repeater hostsLicensesRepeater;
    }
}
