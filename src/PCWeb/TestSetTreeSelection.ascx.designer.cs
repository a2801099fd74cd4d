namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class TestSetTreeSelection
    {
        protected global::Telerik.Web.UI.RadTreeView EntityTreeView;
    }
}
