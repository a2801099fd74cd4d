namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class SelectColumns
    {
        protected global::Telerik.Web.UI.RadListBox listAllSelectedColumns;

        protected global::System.Web.UI.WebControls.Button btnSelectedColumns;

        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
