namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class Diagnostics
    {
        protected global::IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Workload.WorkloadToolbarTop WorkloadToolBar1;

        protected global::System.Web.UI.UpdatePanel mainUpdatePanel;

        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.CheckBox chbEnableDiagnostics;

        protected global::System.Web.UI.WebControls.Label lblSubTitle1;

        protected global::Telerik.Web.UI.RadNumericTextBox numDiagnosticsBreakdownPct;

        protected global::System.Web.UI.WebControls.Label lblSubTitle2;

        protected global::System.Web.UI.UpdatePanel gridUpdatePanel;

        protected global::Telerik.Web.UI.RadGrid DiagnosticsRadGrid;

        protected global::System.Web.UI.WebControls.Image imgWarning;

        protected global::System.Web.UI.WebControls.Label lblWarning;

        protected global::Telerik.Web.UI.RadWindowManager GroupsSchedularWindowManager;

        protected global::System.Web.UI.WebControls.HiddenField isMediatorSet;

        protected global::System.Web.UI.WebControls.HiddenField isDiagnosticsServerDefined;

        protected global::System.Web.UI.WebControls.HiddenField isProbesDefined;
    }
}
