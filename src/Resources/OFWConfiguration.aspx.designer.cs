using IXVEVO.PC.Web.UI.Personalization;
using IXVEVO.PC.Web.UI.UserSite.AGCS;
using IXVEVO.PC.Web.UI.UserSite.Administration;

namespace IXVEVO.PC.Web.UI.UserSite.Resources
{
    public partial class OFWConfiguration
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl MainDiv;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Label lblSubHeader;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.TextBox txtConnectionTimeout;
        protected global::AjaxControlToolkit.FilteredTextBoxExtender FilteredConnectionTimeout;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator ConnectionTimeoutValidator;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator ConnectionTimeoutValidatorRequiredValidator;
        protected global::System.Web.UI.WebControls.CustomValidator ConnectionTimeoutCustomValidator;
        protected global::System.Web.UI.WebControls.Label Label10;
        protected global::System.Web.UI.WebControls.TextBox txtMILUsername;
        protected global::System.Web.UI.WebControls.Label Label14;
        protected global::System.Web.UI.WebControls.TextBox txtMILPassword;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.RadioButtonList rdoConnectionType;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.TextBox txtProxyName;
        protected global::AjaxControlToolkit.FilteredTextBoxExtender FilteredProxyName;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::System.Web.UI.WebControls.TextBox txtProxyPort;
        protected global::AjaxControlToolkit.FilteredTextBoxExtender FilteredProxyPort;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator ProxyPortValidator;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::System.Web.UI.WebControls.TextBox txtProxyUsername;
        protected global::System.Web.UI.WebControls.Label Label8;
        protected global::System.Web.UI.WebControls.TextBox txtProxypassword;
        protected global::System.Web.UI.WebControls.Label Label9;
        protected global::System.Web.UI.WebControls.TextBox txtProxyDomain;
        protected global::System.Web.UI.WebControls.CheckBox chkUseSecureConn;
        protected global::System.Web.UI.WebControls.Label Label11;
        protected global::System.Web.UI.WebControls.DropDownList ddlCheckServerCertificate;
        protected global::System.Web.UI.WebControls.Label Label12;
        protected global::System.Web.UI.WebControls.TextBox txtPrivateKeyPassword;
        protected global::System.Web.UI.WebControls.Label Label13;
        protected global::System.Web.UI.WebControls.CheckBox chkUseClientCertificate;
        protected global::System.Web.UI.WebControls.CustomValidator CanUpdateLGValidator;
        protected global::System.Web.UI.UpdatePanel UpdateTaskPanel;
        protected AuthorizationButton btnSaveOFWSetting;
        protected global::System.Web.UI.WebControls.Button btnHelp;
        protected global::System.Web.UI.WebControls.Label lblMessage;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl OFWLoadingIcon;
        protected global::System.Web.UI.WebControls.Label lblProgress;
        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary;
        protected global::System.Web.UI.UpdatePanel TimerUpdatePanel;
        protected global::System.Web.UI.Timer UpdateTaskTimer;
        protected global::System.Web.UI.WebControls.HiddenField TaskID;
        protected global::System.Web.UI.WebControls.HiddenField ShowLoadingFrm;
        protected global::System.Web.UI.WebControls.HiddenField CurrentMILPassword;
        protected global::System.Web.UI.WebControls.HiddenField CurrentProxyPassword;
        protected global::System.Web.UI.WebControls.HiddenField CurrentPrivateKeyPassword;
        protected global::System.Web.UI.WebControls.Table ServerErrorPage;
        protected global::System.Web.UI.WebControls.Image imgError;
        protected global::System.Web.UI.WebControls.Label lblErrorTitle;
        protected global::System.Web.UI.WebControls.Label lblError;
    }
}
