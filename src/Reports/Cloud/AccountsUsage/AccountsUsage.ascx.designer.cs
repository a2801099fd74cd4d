namespace IXVEVO.PC.Web.UI.UserSite.Reports.Cloud.AccountsUsage
{
    public partial class AccountsUsage
    {
        protected StdReportFilter filter;
        protected global::IXVEVO.PC.Web.UI.UserSite.UserControls.TabStrip tabs;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divData;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divTimeResolution;
        protected global::Telerik.Web.UI.RadComboBox comboTime;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divGraphViewMode;
        protected global::Telerik.Web.UI.RadComboBox comboGraphViewMode;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divContent;
        protected global::System.Web.UI.WebControls.Label lblViewMode;
        protected global::System.Web.UI.WebControls.ImageButton btnChangeView;
        protected global::System.Web.UI.WebControls.Label lblTimeOfDayNote;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMessage;
        protected global::System.Web.UI.WebControls.Label lblMessage;
        protected global::System.Web.UI.WebControls.Button btnGenerate;
        protected global::System.Web.UI.WebControls.HiddenField hidViewState;
        protected global::System.Web.UI.WebControls.HiddenField hidTimeFrameView;
    }
}
