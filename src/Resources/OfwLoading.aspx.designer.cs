namespace IXVEVO.PC.Web.UI.UserSite.Resources
{
    public partial class OfwLoading
    {
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Image Image1;
    }
}
