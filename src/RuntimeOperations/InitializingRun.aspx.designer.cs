namespace IXVEVO.PC.Web.UI.UserSite.RuntimeOperations
{
    public partial class InitializingRun
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.Label lblInitializingRun;

        protected global::System.Web.UI.WebControls.Label lblTestName;

        protected global::System.Web.UI.WebControls.Label lblTimeslotStartTime;

        protected global::System.Web.UI.WebControls.Label lblTimeslotDuration;

        protected global::System.Web.UI.WebControls.Label lblTimeslotVusers;

        protected global::System.Web.UI.WebControls.Label lblTimeslotMachines;

        protected global::System.Web.UI.WebControls.Label lblTestNameTitle;

        protected global::System.Web.UI.WebControls.Label lblRunByName;

        protected global::System.Web.UI.WebControls.Label lblProcessing;

        protected global::System.Web.UI.WebControls.Label lblTimeslotDurationTitle;

        protected global::System.Web.UI.WebControls.Label lblTimeslotVusersTitle;

        protected global::System.Web.UI.WebControls.Label lblTimeslotMachinesTitle;

        protected global::System.Web.UI.WebControls.Button btnCancel;

        protected global::System.Web.UI.WebControls.Button btnLaunchOnline;

        protected global::System.Web.UI.WebControls.Button btnRefreshRunInfo;

        protected global::System.Web.UI.UpdatePanel UpdatePanel2;

        protected global::System.Web.UI.WebControls.Label lblStepName;

        protected global::System.Web.UI.WebControls.Label lblDescriptionTitle;

        protected global::System.Web.UI.WebControls.Label lblStatusTitle;

        protected global::System.Web.UI.WebControls.Label lblSystemMessages;

        protected global::System.Web.UI.WebControls.Label lblCompleted;

        protected global::System.Web.UI.WebControls.Label lblFailed;

        protected global::System.Web.UI.WebControls.Label lblInProgress;

        protected global::System.Web.UI.WebControls.Label lblNotStarted;
    }
}
