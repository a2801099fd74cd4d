namespace IXVEVO.PC.Web.UI.UserSite.Templates
{
    public partial class EntityTreeSelectionAjaxTemplate
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder PageHeader;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PageBodyHeader;

        protected global::System.Web.UI.HtmlControls.HtmlForm mainForm;

        protected global::Telerik.Web.UI.RadScriptManager scriptManager;

        protected global::System.Web.UI.UpdatePanel mainHeaderUpdatePanel;

        protected global::System.Web.UI.WebControls.Label mainHeaderLabel;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl mainHeaderbtnPanelDiv;

        protected global::Telerik.Web.UI.RadSplitter MainSplitter;

        protected global::Telerik.Web.UI.RadPane MainBodyPane;

        protected global::System.Web.UI.UpdatePanel GroupsUpdatePanel;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder ToolbarPlaceHolder;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder PageContent;

        protected global::Telerik.Web.UI.RadPane TreePane;

        protected global::Telerik.Web.UI.RadSlidingZone TreeSlidingZone;

        protected global::Telerik.Web.UI.RadSlidingPane TreeSlidingPane;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder EntityTreeSelection;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divPageContent;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder1;

        protected LoadingOverlayScreen _uiLoadingOverlayScreenControl;
    }
}
