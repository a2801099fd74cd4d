namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class CreateNewPerspective
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.Panel PanelCreateNewPerspective;

        protected global::System.Web.UI.WebControls.Label lblPerspectiveNameTitle;

        protected global::System.Web.UI.WebControls.TextBox txtNewPerspectivName;

        protected global::AjaxControlToolkit.FilteredTextBoxExtender FilteredTextBoxExtender1;

        protected global::System.Web.UI.WebControls.Label lblMessagesTitle;

        protected global::System.Web.UI.WebControls.Label lblMessages;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RVMonitorprofileName;

        protected global::System.Web.UI.WebControls.Button btnCreateNewOK;

        protected global::System.Web.UI.WebControls.Button btnCreateNewCancel;
    }
}
