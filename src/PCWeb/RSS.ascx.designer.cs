namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class RSS
    {
        protected global::System.Web.UI.WebControls.Label lblFilter;

        protected global::Telerik.Web.UI.RadRotator RadRotator1;
    }
}
