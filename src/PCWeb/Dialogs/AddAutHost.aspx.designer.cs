using IXVEVO.PC.Web.Presentation.Common;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class AddAutHost
    {
        protected global::System.Web.UI.UpdatePanel updatePanelHosts;
        protected global::System.Web.UI.WebControls.Label lblHostName;
        protected global::System.Web.UI.WebControls.TextBox txtHostName;
        protected global::AjaxControlToolkit.FilteredTextBoxExtender FilteredTextBoxExtender1;
        protected global::System.Web.UI.WebControls.Label lblLogicalName;
        protected global::System.Web.UI.WebControls.TextBox txtLogicalName;
        protected global::System.Web.UI.WebControls.Label lblPlatform;
        protected global::Telerik.Web.UI.RadComboBox radComboBoxPlatform;
        protected global::System.Web.UI.WebControls.Label lblProtocol;
        protected global::Telerik.Web.UI.RadComboBox radComboBoxProtocol;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divUnix;
        protected global::System.Web.UI.WebControls.Label lblOsType;
        protected global::Telerik.Web.UI.RadComboBox radComboBoxOsType;
        protected global::System.Web.UI.WebControls.Label lblUnixPrompt;
        protected global::System.Web.UI.WebControls.TextBox txtUnixPrompt;
        protected global::System.Web.UI.WebControls.Label lblUser;
        protected global::System.Web.UI.WebControls.TextBox txtUser;
        protected global::System.Web.UI.WebControls.Label lblPassword;
        protected global::System.Web.UI.WebControls.TextBox txtPassword;
        protected global::System.Web.UI.WebControls.Label lblMessagesTitle;
        protected global::System.Web.UI.WebControls.Label lblNote;
        protected global::System.Web.UI.WebControls.Button btnOK;
        protected global::System.Web.UI.WebControls.Button btnClose;
        protected HelpButton btnHelp;
    }
}
