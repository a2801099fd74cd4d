namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class TestSetsTree
    {
        protected global::IXVEVO.PC.Web.UI.UserSite.GenericTreeView GenericTreeView1;
    }
}
