namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class CreateNewTestSetFolder
    {
        protected global::System.Web.UI.WebControls.Panel PanelCreateNewTestSetFolder;

        protected global::System.Web.UI.WebControls.Label LblTestSetFolderName;

        protected global::System.Web.UI.WebControls.TextBox TxtTestSetFolderName;

        protected global::AjaxControlToolkit.FilteredTextBoxExtender FilteredTextBoxExtender1;

        protected global::System.Web.UI.WebControls.Label lblCreateMessagesTitle;

        protected global::System.Web.UI.WebControls.Label lblCreateMessages;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;

        protected global::System.Web.UI.WebControls.Button linkButton;

        protected global::System.Web.UI.WebControls.Button btnOK;
    }
}
