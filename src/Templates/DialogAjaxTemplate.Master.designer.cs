namespace IXVEVO.PC.Web.UI.UserSite.Templates
{
    public partial class DialogAjaxTemplate
    {
        protected global::Telerik.Web.UI.RadAjaxPanel RadAjaxPanel1;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder DialogContent;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divActionsPane;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl HelpPane;

        protected HelpButton btnHelp;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder DialogActions;

        protected global::System.Web.UI.WebControls.Button btnClose;
    }
}
