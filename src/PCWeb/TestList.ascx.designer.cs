namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class TestList
    {
        protected global::Telerik.Web.UI.RadToolBar toolbar;
        protected global::System.Web.UI.WebControls.Panel disabledPanel;
        protected message divimg;
        protected global::Telerik.Web.UI.RadGrid list;
    }
}
