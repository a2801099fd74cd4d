namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{

    public partial class HostNumber
    {
        protected global::System.Web.UI.WebControls.Label lblHeader;
        protected global::System.Web.UI.WebControls.Label lblAdd;
        protected global::System.Web.UI.WebControls.TextBox txtLoadGeneratorsNumber;
        protected global::AjaxControlToolkit.FilteredTextBoxExtender ftbeLoadGeneratorsNumber;
        protected global::System.Web.UI.WebControls.Label lblLoadGenerators;
        protected global::System.Web.UI.WebControls.Button btnOk;
        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
