namespace IXVEVO.PC.Web.UI.UserSite.RTS
{
    public partial class GeneralSettings
    {
        protected global::System.Web.UI.UpdatePanel UpdatePaneToolBar;
        protected global::Telerik.Web.UI.RadSplitter RadSplitter1;
        protected global::Telerik.Web.UI.RadPane MiddlePane1;
        protected global::Telerik.Web.UI.RadTreeView NavTree;
        protected global::Telerik.Web.UI.RadSplitBar RadSplitBar2;
        protected global::Telerik.Web.UI.RadPane RadPane1;
        protected GeneralSettingsTabDataInfo Tabs;
        protected global::System.Web.UI.WebControls.Label lblHintTxt;
        protected global::System.Web.UI.WebControls.Label lblHint1;
        protected global::System.Web.UI.WebControls.Label lblHint2;
        protected global::System.Web.UI.WebControls.Button btnApply;
        protected global::System.Web.UI.WebControls.Label lblNotes;
        protected AuthorizationButton btnSave;
        protected AuthorizationButton btnDefaults;
        protected global::System.Web.UI.WebControls.HiddenField hidSelectedTab;
        protected global::System.Web.UI.WebControls.HiddenField hidIsChangeWasMade;
        protected global::System.Web.UI.WebControls.HiddenField hidIsContainsErrors;
        protected global::System.Web.UI.WebControls.Button btnRefresh;
        protected global::System.Web.UI.WebControls.Button btnUseDefaults;
    }
}
