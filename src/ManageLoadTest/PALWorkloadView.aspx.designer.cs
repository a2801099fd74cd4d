namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest {
    public partial class PALWorkloadView {
        protected global::System.Web.UI.UpdatePanel UpdatePanelLogin;
        protected global::Telerik.Web.UI.RadToolBar toolbar;
        protected global::System.Web.UI.WebControls.Label lblSummary;
        protected global::System.Web.UI.WebControls.Label lblWorkloadTitle;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.PlaceHolder ControlPlaceHolder;
        protected global::System.Web.UI.UpdatePanel UpdatePanelMsg;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblErr;
        protected global::System.Web.UI.WebControls.Label lblErr;
        protected global::System.Web.UI.WebControls.Label lblTipsTitle;
        protected global::System.Web.UI.UpdatePanel UpdatePanelTips;
        protected global::System.Web.UI.WebControls.Label lblTips;
        protected global::System.Web.UI.WebControls.HiddenField HidSelectedReportID;
    }
}
