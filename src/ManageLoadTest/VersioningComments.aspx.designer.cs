namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest {
    public partial class VersioningComments {
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Label lblComments;
        protected global::System.Web.UI.WebControls.TextBox txtComments;
        protected global::System.Web.UI.WebControls.CheckBox chkKeepCheckOut;
        protected HelpButton btnHelp;
        protected global::System.Web.UI.WebControls.Button btnOk;
        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
