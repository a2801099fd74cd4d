namespace IXVEVO.PC.Web.UI.UserSite.Templates
{
    public partial class CleanAjaxTemplate
    {
        protected global::System.Web.UI.WebControls.Literal meta;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder PageHeader;

        public global::System.Web.UI.HtmlControls.HtmlGenericControl PageBodyHeader;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Telerik.Web.UI.RadStyleSheetManager RadStyleSheetManager1;

        protected global::Telerik.Web.UI.RadScriptManager scriptManager;

        protected global::System.Web.UI.WebControls.Literal Defib;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder PageContent;

        protected LoadingOverlayScreen _uiLoadingOverlayScreenControl;
    }
}
