namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class Rendezvous
    {
        protected global::System.Web.UI.WebControls.Panel PanelRendezvous;
        protected global::System.Web.UI.UpdatePanel toolbarPanel;
        protected global::Telerik.Web.UI.RadToolBar rendezvousToolbar;
        protected global::Telerik.Web.UI.RadToolBarButton toolSelectAll;
        protected global::Telerik.Web.UI.RadToolBarButton toolSelectNone;
        protected global::Telerik.Web.UI.RadToolBarButton toolInvert;
        protected global::Telerik.Web.UI.RadToolBarButton toolEnable;
        protected global::Telerik.Web.UI.RadToolBarButton toolDisable;
        protected global::Telerik.Web.UI.RadToolBarButton toolRelease;
        protected global::Telerik.Web.UI.RadGrid list;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblPolicy;
        protected global::System.Web.UI.WebControls.Label lbl;
        protected global::System.Web.UI.WebControls.TextBox txtNum;
        protected global::Telerik.Web.UI.RadComboBox ddlRendezvousType;
        protected global::System.Web.UI.WebControls.Label lblTimeOut;
        protected global::System.Web.UI.WebControls.TextBox txtTimeOutSeconds;
        protected global::System.Web.UI.WebControls.Label lblSeconds;
        protected global::System.Web.UI.WebControls.Panel pnlExtender;
        protected HelpButton btnHelp;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Button btnRefresh;
        protected global::System.Web.UI.WebControls.Panel PanelScriptError;
        protected global::System.Web.UI.WebControls.Image imgFailure;
        protected global::System.Web.UI.WebControls.Label lblOperationCompleted2;
        protected global::System.Web.UI.WebControls.Label lblFailureStatus;
        protected global::Telerik.Web.UI.RadGrid MissingScriptsGrid;
        protected global::System.Web.UI.WebControls.Label lblFailureMessage;
        protected global::System.Web.UI.WebControls.Label lblFailureMessage2;
        protected global::System.Web.UI.WebControls.Label lblFailureMessage3;
    }
}
