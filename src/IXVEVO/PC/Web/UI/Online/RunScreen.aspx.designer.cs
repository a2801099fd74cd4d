namespace IXVEVO.PC.Web.UI.Online
{
    public partial class RunScreen
    {
        protected global::AjaxControlToolkit.ModalPopupExtender RunFinishedModalExtender;

        protected global::System.Web.UI.WebControls.HiddenField hidRunFinished;

        protected global::System.Web.UI.WebControls.Panel PanelRunFinished;

        protected global::System.Web.UI.WebControls.Label lbllSelectTestSet;

        protected global::System.Web.UI.UpdatePanel lblRunFinishedUpdatePanel;

        protected global::System.Web.UI.WebControls.Label lblRunFinished;

        protected global::System.Web.UI.WebControls.Button btnRestart;

        protected global::System.Web.UI.WebControls.Button btnOpenOffline;

        protected global::System.Web.UI.WebControls.Button btnFinishedRunClose;

        protected global::AjaxControlToolkit.ModalPopupExtender RunEndingNotificationModalExtender;

        protected global::System.Web.UI.WebControls.HiddenField hidRunEndgingNotification;

        protected global::System.Web.UI.WebControls.Panel RunEndingNotificationPanel;

        protected global::IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.RunEndingNotificationCntrl RunEndingNotification;

        protected global::System.Web.UI.UpdatePanel GeneralUpdatePanel;

        protected global::System.Web.UI.Timer tmrAutoRefresh;

        protected global::System.Web.UI.WebControls.HiddenField hidRunStateNotification;

        protected global::System.Web.UI.WebControls.Button btnManagerResize;

        protected global::Telerik.Web.UI.RadWindowManager RadWindowManagerEditSiS;

        protected global::Telerik.Web.UI.RadWindow RadWindowEditSiS;

        protected global::System.Web.UI.WebControls.HiddenField hidDocumentWidth;

        protected global::System.Web.UI.WebControls.HiddenField hidDocumentHeight;

        protected global::System.Web.UI.WebControls.HiddenField hidManagerHeight;

        protected global::System.Web.UI.WebControls.HiddenField hidManagerWidth;

        protected global::System.Web.UI.WebControls.HiddenField hidRunId;

        protected global::System.Web.UI.WebControls.HiddenField hidDomainName;

        protected global::System.Web.UI.WebControls.HiddenField hidProjectName;

        protected global::System.Web.UI.WebControls.HiddenField hidLoadTestID;

        protected global::System.Web.UI.WebControls.HiddenField hidTopologyId;

        protected global::System.Web.UI.WebControls.HiddenField hidTimerInterval;

        protected global::System.Web.UI.WebControls.HiddenField diagServerStr;

        protected global::System.Web.UI.WebControls.HiddenField J2eeRunID;

        protected global::System.Web.UI.WebControls.HiddenField diagUrlPrefix;

        protected global::System.Web.UI.WebControls.HiddenField diagServerAndPort;

        protected global::System.Web.UI.WebControls.HiddenField diagServerUserName;

        protected global::System.Web.UI.WebControls.HiddenField J2EEEnabled;

        protected global::IXVEVO.PC.Web.UI.UserSite.Online.RunManagerCntrl RunManagerControl;
    }
}
