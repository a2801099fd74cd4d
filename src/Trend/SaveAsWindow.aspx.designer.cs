namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class SaveAsWindow
    {
        protected global::System.Web.UI.WebControls.Label lblSaveAsTitle;

        protected global::System.Web.UI.WebControls.TextBox txtSaveAsName;

        protected global::System.Web.UI.WebControls.Label txtMessagesLabel;

        protected global::System.Web.UI.WebControls.Label txtMessages;

        protected global::System.Web.UI.WebControls.Button btnOK;

        protected global::System.Web.UI.WebControls.Button btnClose;

        protected global::AjaxControlToolkit.FilteredTextBoxExtender filterSaveAsName;
    }
}
