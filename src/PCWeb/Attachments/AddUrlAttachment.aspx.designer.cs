namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Attachments
{
    public partial class AddUrlAttachment
    {
        protected global::System.Web.UI.WebControls.Label lblName;

        protected global::System.Web.UI.WebControls.TextBox txtName;

        protected global::AjaxControlToolkit.FilteredTextBoxExtender txtNameExtender;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator txtNameRequiredValidator;

        protected global::System.Web.UI.WebControls.Label lblUrl;

        protected global::System.Web.UI.WebControls.TextBox txtURL;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator txtURLRequiredValidator;

        protected global::System.Web.UI.WebControls.Label lblDescription;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtDescription;

        protected global::System.Web.UI.WebControls.Label lblMessages;

        protected global::System.Web.UI.HtmlControls.HtmlImage imgError;

        protected global::System.Web.UI.WebControls.Label lblErrorMessage;

        protected HelpButton btnHelp;

        protected global::System.Web.UI.WebControls.Button btnOK;
    }
}
