namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class SchedulerOptionsCntrl
    {
        protected global::System.Web.UI.WebControls.Label lblOptionsTitle;
        protected global::System.Web.UI.WebControls.CheckBox chkEnableScheduler;
        protected global::System.Web.UI.WebControls.CheckBox chkStopWhenSchedulerEnds;
        protected global::System.Web.UI.WebControls.CheckBox chkStartDelay;
        protected global::System.Web.UI.WebControls.TextBox txtStartModeDelayTime;
        protected global::AjaxControlToolkit.MaskedEditExtender StartModeDelayTimeExtender;
        protected global::System.Web.UI.WebControls.CheckBox chkWaitForAllGroupToInitialize;
        protected global::System.Web.UI.WebControls.CheckBox chkPauseScheduler;
        protected global::System.Web.UI.WebControls.CheckBox _chkEnableIPSpoofer;
        protected global::System.Web.UI.WebControls.CheckBox chkMaxConcurrentVusers;
        protected global::System.Web.UI.WebControls.TextBox txtMaxConcurrentVusers;
        protected global::System.Web.UI.WebControls.Label lblMaxConcurretnVusersWarning;
        protected global::System.Web.UI.WebControls.CheckBox chkCollateVuserLogs;
        protected global::System.Web.UI.WebControls.CheckBox chkDisableDefaultMonitors;
        protected global::System.Web.UI.WebControls.CheckBox chkDoNotChangeThinkTime;
        protected HelpButton HelpButton1;
        protected global::System.Web.UI.WebControls.Button btnOk;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Button btnRefreshSchedulerOptions;
        protected global::System.Web.UI.WebControls.HiddenField hidWaitForAllGroupsToInit;
        protected global::System.Web.UI.WebControls.HiddenField hidIsEnabledScheduler;
        protected global::System.Web.UI.WebControls.HiddenField hidSchedulerType;
        protected global::Telerik.Web.UI.RadInputManager RadInputManager1;
    }
}
