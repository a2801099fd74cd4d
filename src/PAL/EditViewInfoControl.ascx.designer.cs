namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    public partial class EditViewInfoControl
    {
        protected global::System.Web.UI.WebControls.Panel panel1;
        protected global::System.Web.UI.WebControls.Label lblAddViewTitle;
        protected global::System.Web.UI.WebControls.Label lblView;
        protected global::System.Web.UI.WebControls.TextBox txtViewName;
        protected global::AjaxControlToolkit.FilteredTextBoxExtender filterName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RFVName;
        protected global::System.Web.UI.WebControls.Label lblError;
        protected global::System.Web.UI.WebControls.Button btnOK;
        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
