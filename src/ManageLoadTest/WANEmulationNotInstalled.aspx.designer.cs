namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class WANEmulationNotInstalled
    {
        protected global::System.Web.UI.WebControls.Label lblDuplicateInstr;
        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
