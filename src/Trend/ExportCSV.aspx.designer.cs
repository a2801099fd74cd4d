namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class ExportCSV
    {
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Button btnOK;
        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
