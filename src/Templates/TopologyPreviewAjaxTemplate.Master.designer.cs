namespace IXVEVO.PC.Web.UI.UserSite.Templates
{
    public partial class TopologyPreviewAjaxTemplate
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder PageHeader;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PageBodyHeader;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Telerik.Web.UI.RadScriptManager RadScriptManager1;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder PageContent;
    }
}
