namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class RenameTab
    {
        protected global::System.Web.UI.WebControls.Panel panel1;

        protected global::System.Web.UI.WebControls.Label lblTab;

        protected global::System.Web.UI.WebControls.TextBox txtTabName;

        protected global::AjaxControlToolkit.FilteredTextBoxExtender filterName;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RVTabName;

        protected global::System.Web.UI.WebControls.Button btnOK;

        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
