namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class AddTabControl
    {
        protected global::System.Web.UI.WebControls.Label lblAddTabTitle;
        protected global::System.Web.UI.WebControls.Label lblTab;
        protected global::System.Web.UI.WebControls.TextBox txtTabName;
        protected global::AjaxControlToolkit.FilteredTextBoxExtender filterName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RFVName;
        protected global::System.Web.UI.WebControls.Button btnOK;
        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
