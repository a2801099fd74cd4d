namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs
{
    public partial class TerminalSessions
    {
        protected global::System.Web.UI.WebControls.Label lblTerminalServicesHeader;
        protected global::System.Web.UI.WebControls.CheckBox chkEnableTerminalSessions;
        protected global::System.Web.UI.WebControls.Label lblNumberOfTerminals;
        protected global::System.Web.UI.WebControls.TextBox txtTerminalSessionsNum;
        protected global::System.Web.UI.WebControls.Label lblMaxVusersNum;
        protected global::System.Web.UI.WebControls.TextBox txtMaxVusers;
        protected global::System.Web.UI.WebControls.RadioButtonList radioTerminalServicesSession;
        protected global::System.Web.UI.WebControls.Label lblUserName;
        protected global::System.Web.UI.WebControls.TextBox txtUserName;
        protected global::System.Web.UI.WebControls.Label lblPassword;
        protected global::System.Web.UI.WebControls.TextBox txtPassword;
        protected global::System.Web.UI.WebControls.Label lblDomain;
        protected global::System.Web.UI.WebControls.TextBox txtDomain;
        protected global::System.Web.UI.WebControls.Label lblDesc1;
        protected global::System.Web.UI.WebControls.Label lblDesc2;
        protected global::System.Web.UI.WebControls.Label lblDesc3;
        protected global::System.Web.UI.WebControls.Label lblDesc4;
        protected global::System.Web.UI.WebControls.Button btnOk;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected HelpButton btnHelp;
    }
}
