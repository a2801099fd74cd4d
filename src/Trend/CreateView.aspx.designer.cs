namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class CreateView
    {
        protected global::System.Web.UI.WebControls.SiteMapPath SiteMapPath1;
    }
}
