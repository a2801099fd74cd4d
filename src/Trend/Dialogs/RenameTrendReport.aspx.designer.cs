namespace IXVEVO.PC.Web.UI.UserSite.Trend.Dialogs
{
    public partial class RenameTrendReport
    {
        protected global::System.Web.UI.WebControls.Label lblName;

        protected global::System.Web.UI.WebControls.TextBox txtName;

        protected global::AjaxControlToolkit.FilteredTextBoxExtender filterName;

        protected global::System.Web.UI.WebControls.Label lblDescription;

        protected global::System.Web.UI.WebControls.TextBox txtDescription;

        protected global::AjaxControlToolkit.FilteredTextBoxExtender filterDescription;

        protected global::System.Web.UI.WebControls.Label lblEditMessagesTitle;

        protected global::System.Web.UI.WebControls.Label txtEditMessages;

        protected global::System.Web.UI.WebControls.Button btnOK;

        protected global::System.Web.UI.WebControls.Button btnClose;
    }
}
