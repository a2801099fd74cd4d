namespace IXVEVO.PC.Web.UI.UserSite.License
{
    public partial class LicensesDetails
    {
        protected global::System.Web.UI.WebControls.Label lblLicensesDetailsHrader;
        protected global::Telerik.Web.UI.RadGrid gridLicensesDetails;
        protected global::System.Web.UI.WebControls.Button btnExportToExcel;
        protected global::System.Web.UI.WebControls.Button btnClose;
    }
}
