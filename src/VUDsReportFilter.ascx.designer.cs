namespace IXVEVO.PC.Web.UI.UserSite
{
    public partial class VUDsReportFilter
    {
        protected global::System.Web.UI.WebControls.TextBox txtProjects;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divTimeFrame;

        protected global::IXVEVO.PC.Web.UI.WebControls.DateRangePicker DateRangePicker1;

        protected global::System.Web.UI.WebControls.Button Button;
    }
}
