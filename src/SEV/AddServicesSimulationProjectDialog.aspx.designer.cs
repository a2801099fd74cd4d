using IXVEVO.PC.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.UserSite.SEV
{
    public partial class AddServicesSimulationProjectDialog
    {
        protected global::System.Web.UI.UpdatePanel addProjectUpdatePanel;
        protected global::System.Web.UI.WebControls.RadioButton FromFile;
        protected global::Telerik.Web.UI.RadAsyncUpload RadUpload1;
        protected global::System.Web.UI.WebControls.Label lblZipNote;
        protected global::System.Web.UI.WebControls.RadioButton FromServer;
        protected global::System.Web.UI.WebControls.TextBox ServerUrl;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label lblMessagesTitle;
        protected global::System.Web.UI.WebControls.Label lblMessages;
        protected HelpButton HelpButton1;
        protected global::System.Web.UI.WebControls.Button btnOk;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.TextBox Password;
        protected global::System.Web.UI.WebControls.TextBox Username;
        protected global::System.Web.UI.WebControls.Button PasswordRetrive;
        protected global::System.Web.UI.WebControls.Button CancelPasswordRetrive;
        protected global::Telerik.Web.UI.RadWindowManager RadWindowManager1;
    }
}
