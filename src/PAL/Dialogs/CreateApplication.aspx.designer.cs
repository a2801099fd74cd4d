namespace IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs
{
    public partial class CreateApplication
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel;
        protected global::Telerik.Web.UI.RadToolBar toolbar;
        protected global::Telerik.Web.UI.RadGrid applicationList;
        protected global::System.Web.UI.WebControls.Label errorLabel;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Panel panelCreateNewApp;
        protected global::System.Web.UI.WebControls.Label lblName;
        protected global::System.Web.UI.WebControls.TextBox txtName;
        protected global::AjaxControlToolkit.FilteredTextBoxExtender filterName;
        protected global::System.Web.UI.WebControls.Label lblDesc;
        protected global::System.Web.UI.WebControls.TextBox txtDesc;
        protected global::AjaxControlToolkit.FilteredTextBoxExtender filterDesc;
        protected global::System.Web.UI.WebControls.Label lblCreateMessagesTitle;
        protected global::System.Web.UI.WebControls.Label lblCreateMessages;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected HelpButton HelpButton1;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button Button1;
    }
}
