namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class CreateMonitorOverFirewall
    {
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Button btnEdit;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl redDot1;
        protected global::System.Web.UI.WebControls.Label LblMOFName;
        protected global::System.Web.UI.WebControls.TextBox txtMOFName;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trMPTree;
        protected global::System.Web.UI.WebControls.Label redDot2;
        protected global::System.Web.UI.WebControls.Label lblFolder;
        protected global::System.Web.UI.WebControls.PlaceHolder placeHolderMonitorProfile;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl redDot3;
        protected global::System.Web.UI.WebControls.Label LblMIListener;
        protected global::Telerik.Web.UI.RadComboBox cmbMiListener;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl redDot4;
        protected global::System.Web.UI.WebControls.Label LblMachineKey;
        protected global::System.Web.UI.WebControls.TextBox txtMachineKey;
        protected global::System.Web.UI.WebControls.Label LblMOFDescription;
        protected global::System.Web.UI.WebControls.TextBox txtDescription;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trMessages;
        protected global::System.Web.UI.WebControls.Label lblMessagesTitle;
        protected global::System.Web.UI.WebControls.Literal lblMessages;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator valName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator valMachineKey;
        protected global::System.Web.UI.WebControls.Button btnOK;
    }
}
