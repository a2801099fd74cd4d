namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class Tabs
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divPageContent;

        protected global::Telerik.Web.UI.RadTabStrip TabsStrip1;
    }
}
