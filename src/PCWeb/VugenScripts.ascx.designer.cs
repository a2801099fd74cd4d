namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class VugenScripts
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanelToolBar;
        protected global::Telerik.Web.UI.RadToolBar toolbar;
        protected ItemFilterPanel filters;
        protected global::System.Web.UI.WebControls.Panel disabledPanel;
        protected message divimg1;
        protected global::Telerik.Web.UI.RadGrid list;
    }
}
