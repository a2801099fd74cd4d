namespace IXVEVO.PC.Web.UI.UserSite.Trend.Dialogs
{
    public partial class RenameTrendingReport
    {
        protected global::System.Web.UI.WebControls.Label lblName;

        protected global::System.Web.UI.WebControls.TextBox txtSaveAsName;

        protected global::AjaxControlToolkit.FilteredTextBoxExtender filterSaveAsName;

        protected global::System.Web.UI.WebControls.Label lblMessagesTitle;

        protected global::System.Web.UI.WebControls.Label txtMessages;

        protected global::System.Web.UI.WebControls.Button btnSaveAsTrendInfo;

        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
