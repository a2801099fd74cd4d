namespace IXVEVO.PC.Web.UI.UserSite.Templates
{
    public partial class CleanAjaxTemplateReportingEx
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder PageHeader;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PageBodyHeader;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Literal Defib;

        protected global::System.Web.UI.ScriptManager scriptManager;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder PageContent;
    }
}
