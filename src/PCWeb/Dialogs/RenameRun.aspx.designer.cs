namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class RenameRun
    {
        protected global::System.Web.UI.WebControls.Panel PanelRenameRun;

        protected global::System.Web.UI.WebControls.Label lblName;

        protected global::System.Web.UI.WebControls.TextBox txtRunName;

        protected global::System.Web.UI.WebControls.Label lblMessagesTitle;

        protected global::System.Web.UI.WebControls.Label lblMessages;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RVRunName;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator RunNameChars;

        protected global::System.Web.UI.WebControls.Button btnOK;

        protected global::System.Web.UI.WebControls.Button btnClose;
    }
}
