namespace IXVEVO.PC.Web.UI.UserSite.General
{
    public partial class Defibrillator
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl meta;
    }
}
