namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest {
    public partial class DiagnosticsConfigurationWin {
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Label lblMediatorTitle;
        protected global::System.Web.UI.UpdatePanel DetailsUpdatePanel;
        protected global::System.Web.UI.WebControls.Label lblMediatorNameTitle;
        protected global::System.Web.UI.WebControls.DropDownList ddlMediatorList;
        protected global::System.Web.UI.WebControls.Button btnTestMediator;
        protected global::System.Web.UI.WebControls.Label lblTestMediatorMes;
        protected global::System.Web.UI.UpdatePanel UpdatePanelToolbar;
        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupServer;
        protected global::System.Web.UI.WebControls.Button HiddenButton;
        protected global::System.Web.UI.WebControls.Button AddHiddenButton;
        protected global::System.Web.UI.WebControls.Button EditHiddenButton;
        protected global::System.Web.UI.WebControls.Button DeleteHiddenButton;
        protected global::Telerik.Web.UI.RadToolBar RadToolBar;
        protected global::Telerik.Web.UI.RadToolBarButton toolAddServer;
        protected global::Telerik.Web.UI.RadToolBarButton toolEditServer;
        protected global::Telerik.Web.UI.RadToolBarButton toolDeleteServer;
        protected global::System.Web.UI.WebControls.Panel PanelOracleServer;
        protected global::System.Web.UI.UpdatePanel updatePanelOracleServer;
        protected global::IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.DiagnosticsControls.Oracle11IServerControl OracleI11Server;
        protected global::System.Web.UI.WebControls.Panel PanelSiebelServer;
        protected global::System.Web.UI.UpdatePanel updatePanelSiebel;
        protected global::IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.DiagnosticsControls.Siebel SiebelServer;
        protected global::System.Web.UI.WebControls.Panel PanelSiebelDBServer;
        protected global::System.Web.UI.UpdatePanel updatePanelSiebelDBServer;
        protected global::IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.DiagnosticsControls.SiebelDB SiebelServerDB;
        protected global::System.Web.UI.UpdatePanel UpdatePanelDiagnosticsServers;
        protected global::Telerik.Web.UI.RadGrid RadGrid;
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.WebControls.Button btnOk;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected HelpButton btnHelp;
    }
}
