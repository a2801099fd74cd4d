namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class Default
    {
        protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;

        protected global::Telerik.Web.UI.RadWindowManager RadWindowManager1;

        protected global::Telerik.Web.UI.RadWindow SelectColumnsPopup;

        protected SelectColumns SelectColumns;

        protected Toolbar Toolbar;

        protected global::Telerik.Web.UI.RadSplitter mainSplitter;

        protected global::Telerik.Web.UI.RadPane upperPane;

        protected global::System.Web.UI.WebControls.Panel mainContent;

        protected global::IXVEVO.PC.Web.UI.WebControls.AJAXWebPartManager WebPartManager1;

        protected global::System.Web.UI.WebControls.Table LayoutHolder;

        protected global::System.Web.UI.WebControls.HiddenField refresh;

        protected global::System.Web.UI.WebControls.HiddenField HidActiveWebPartID;

        protected global::System.Web.UI.WebControls.HiddenField hidAddtoPage;

        protected global::System.Web.UI.WebControls.HiddenField hidRemoveFromPage;

        protected global::System.Web.UI.WebControls.HiddenField HidClientWidth;

        protected global::System.Web.UI.WebControls.HiddenField HidClientHeigth;

        protected global::System.Web.UI.WebControls.HiddenField hidIsUserPerspective;

        protected global::System.Web.UI.WebControls.HiddenField hidTemplateFilterType;

        protected global::System.Web.UI.WebControls.HiddenField hidQCUrl;

        protected global::System.Web.UI.WebControls.HiddenField hidDirtyWebParts;

        protected ItemMenuControl ItemMenuControl;

        protected global::System.Web.UI.WebControls.TextBox UserDockingStyle;

        protected global::Telerik.Web.UI.RadNumericTextBox dummyNumeric;
    }
}
