namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.PAL
{
    public partial class CreateNewPALDataSetFolder
    {
        protected global::System.Web.UI.WebControls.Panel PanelCreateNewTestFolder;

        protected global::System.Web.UI.WebControls.Label LblTestFolderName;

        protected global::System.Web.UI.WebControls.TextBox txtFolderName;

        protected global::AjaxControlToolkit.FilteredTextBoxExtender FilteredTextBoxExtender1;

        protected global::System.Web.UI.WebControls.Label lblDescription;

        protected global::System.Web.UI.WebControls.TextBox txtNewDescription;

        protected global::System.Web.UI.WebControls.Label lblCreateMessagesTitle;

        protected global::System.Web.UI.WebControls.Label lblCreateMessages;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;

        protected global::System.Web.UI.WebControls.Button linkButton;

        protected global::System.Web.UI.WebControls.Button btnOK;
    }
}
