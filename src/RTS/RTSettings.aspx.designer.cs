namespace IXVEVO.PC.Web.UI.UserSite.RTS
{
    public partial class RTSettings
    {
        protected global::System.Web.UI.UpdatePanel UpdatePaneToolBar;
        protected global::Telerik.Web.UI.RadTreeView NavTree;
        protected RTSettingsTabDataInfo Tabs;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trHints;
        protected global::System.Web.UI.WebControls.Label lblHintTxt;
        protected global::System.Web.UI.WebControls.Label lblHint1;
        protected global::System.Web.UI.WebControls.Label lblHint2;
        protected global::System.Web.UI.WebControls.Label lblNotes;
        protected global::System.Web.UI.WebControls.Button btnApply;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnDefaults;
        protected global::System.Web.UI.WebControls.Button btnClose;
        protected HelpButton btnHelp;
        protected global::System.Web.UI.WebControls.HiddenField hidSelectedTab;
        protected global::System.Web.UI.WebControls.HiddenField hidIsChangeWasMade;
        protected global::System.Web.UI.WebControls.Button btnRefresh;
    }
}
