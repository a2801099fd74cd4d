namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class TimeSlotHosts
    {
        protected global::Telerik.Web.UI.RadGrid RadGridHosts;

        protected global::System.Web.UI.WebControls.Button btnClose;
    }
}
