using IXVEVO.PC.Web.UI.UserSite.Base;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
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

        protected global::System.Web.UI.WebControls.Label lblDefaultUser;

        protected global::System.Web.UI.WebControls.Label lblUserName;

        protected global::System.Web.UI.WebControls.TextBox txtUserName;

        protected global::System.Web.UI.WebControls.Label lblPassword;

        protected global::System.Web.UI.WebControls.TextBox txtPassword;

        protected global::System.Web.UI.WebControls.Label lblDomainName;

        protected global::System.Web.UI.WebControls.TextBox txtDomainName;

        protected global::System.Web.UI.WebControls.Label lblCollorDepth;

        protected global::System.Web.UI.WebControls.DropDownList ddCollorDepth;

        protected global::System.Web.UI.WebControls.Label lblDesc1;

        protected global::System.Web.UI.WebControls.Label lblDesc2;

        protected global::System.Web.UI.WebControls.Label lblDesc3;

        protected global::System.Web.UI.WebControls.Label lblDesc4;

        protected HelpButton HelpButton1;

        protected AuthorizationButton btnOk;

        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
