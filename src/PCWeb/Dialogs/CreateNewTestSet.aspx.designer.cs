namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class CreateNewTestSet
    {
        protected global::System.Web.UI.WebControls.Panel PanelCreateNewTestSet;

        protected global::System.Web.UI.WebControls.Label LblTestSetName;

        protected global::System.Web.UI.WebControls.TextBox TxtTestSetName;

        protected global::AjaxControlToolkit.FilteredTextBoxExtender FilteredTextBoxExtender1;

        protected global::System.Web.UI.WebControls.Label lblCreateMessagesTitle;

        protected global::System.Web.UI.WebControls.Label lblCreateMessages;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;

        protected global::System.Web.UI.WebControls.Button linkButton;

        protected global::System.Web.UI.WebControls.Button btnOK;
    }
}
