namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs
{
    public partial class VusersDetailsDialog
    {
        protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;

        protected global::System.Web.UI.UpdatePanel ToolBarPanel;

        protected global::Telerik.Web.UI.RadToolBar RadToolBar1;

        protected global::Telerik.Web.UI.RadToolBarButton refBut;

        protected global::Telerik.Web.UI.RadToolBarDropDown refreshRate;

        protected global::System.Web.UI.UpdatePanel UpdatePanelVusersGrid;

        protected global::Telerik.Web.UI.RadGrid _radGridVusers;

        protected global::System.Web.UI.WebControls.Button RefreshUI;

        protected global::System.Web.UI.WebControls.ObjectDataSource GroupNameDataSource;

        protected global::System.Web.UI.WebControls.ObjectDataSource StatusDataSource;

        protected global::System.Web.UI.WebControls.ObjectDataSource LGDataSource;

        protected global::IXVEVO.PC.Web.UI.WebControls.HelpButton btnHelp;

        protected global::System.Web.UI.WebControls.Button _btnClose;

        protected global::System.Web.UI.UpdatePanel GeneralUpdatePanel;

        protected global::System.Web.UI.Timer tmrRefresh;

        protected global::System.Web.UI.WebControls.HiddenField HiddenField_IsLimitedProject;
    }
}
