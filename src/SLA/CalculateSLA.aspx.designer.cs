using IXVEVO.PC.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.UserSite.SLA
{
    public partial class CalculateSLA
    {
        protected global::System.Web.UI.HtmlControls.HtmlTableRow titleRow;

        protected global::System.Web.UI.WebControls.Label lblSLACalculationTitle;

        protected global::System.Web.UI.UpdatePanel SlaCalcUpdatePanel;

        protected SLACalculationCtrl SLACalcCntrl;

        protected global::Telerik.Web.UI.RadProgressManager SLAProgressManager;

        protected global::Telerik.Web.UI.RadProgressArea SLAProgressArea;

        protected global::System.Web.UI.WebControls.HiddenField State;

        protected global::System.Web.UI.WebControls.Panel OperationSuccessPanel;

        protected global::System.Web.UI.WebControls.Image imgSuccess;

        protected global::System.Web.UI.WebControls.Label lblOperationCompleted;

        protected global::System.Web.UI.WebControls.Label lblSuccessStatus;

        protected global::System.Web.UI.WebControls.LinkButton btnShowReport;

        protected global::Telerik.Web.UI.RadWindowManager SLAWindowManager;

        protected global::System.Web.UI.WebControls.Panel OperationFailedPanel;

        protected global::System.Web.UI.WebControls.Image imgFailure;

        protected global::System.Web.UI.WebControls.Label lblOperationCompleted2;

        protected global::System.Web.UI.WebControls.Label lblFailureStatus;

        protected global::System.Web.UI.WebControls.Label lblFailureMessage;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divActionsPane;

        protected HelpButton btnHelp;

        protected global::System.Web.UI.WebControls.Button btnCalcSLA;

        protected global::System.Web.UI.WebControls.Button btnClose;

        protected global::System.Web.UI.WebControls.Button btnShowProgress;
    }
}
