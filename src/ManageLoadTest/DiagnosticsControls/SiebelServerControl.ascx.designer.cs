namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.DiagnosticsControls
{
    public partial class Siebel
    {
        protected global::System.Web.UI.WebControls.Label lblServerConfiguration;
        protected global::System.Web.UI.WebControls.Label ServerLabel;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator ServerNameRequiredFieldValidator;
        protected global::System.Web.UI.WebControls.TextBox serverNameTextBox;
        protected global::System.Web.UI.WebControls.Label serverTypeLabel;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator ServerTypeRequiredFieldValidator;
        protected global::System.Web.UI.WebControls.DropDownList serverTypeDropDownList;
        protected global::System.Web.UI.WebControls.Label serverIDLabel;
        protected global::System.Web.UI.WebControls.CustomValidator ServerIdCustomValidator;
        protected global::System.Web.UI.WebControls.TextBox serverIDTextBox;
        protected global::System.Web.UI.WebControls.Label platformLabel;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator PlatformRequiredFieldValidator;
        protected global::System.Web.UI.WebControls.DropDownList platformDropDownList;
        protected global::System.Web.UI.WebControls.Label SecureShellLabel;
        protected global::System.Web.UI.WebControls.CheckBox useSecureShellCheckBox;
        protected global::System.Web.UI.WebControls.Label logDirectoryLabel;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator LogDirRequiredFieldValidator;
        protected global::System.Web.UI.WebControls.TextBox logDirectoryTextBox;
        protected global::System.Web.UI.WebControls.Label userNameLabel;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator UsernameRequiredFieldValidator;
        protected global::System.Web.UI.WebControls.TextBox userNameTextBox;
        protected global::System.Web.UI.WebControls.Label passwordLabel;
        protected global::System.Web.UI.WebControls.TextBox passwordTextBox;
        protected global::System.Web.UI.WebControls.Label keyLabel;
        protected global::System.Web.UI.WebControls.TextBox privateKeyTextBox;
        protected global::System.Web.UI.WebControls.Label DomainLabel;
        protected global::System.Web.UI.WebControls.CustomValidator DomainCustomFieldValidator;
        protected global::System.Web.UI.WebControls.TextBox domainTextBox;
        protected global::System.Web.UI.WebControls.Button btnOk;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected HelpButton btnHelp;
    }
}
