using IXVEVO.PC.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.UserSite.SEV
{
    public partial class ConfigureVirtualizationServersDialog
    {
        protected global::System.Web.UI.UpdatePanel SVRadGridUpdatePanel;
        protected global::Telerik.Web.UI.RadGrid VirtualizationServersRadGrid;
        protected AuthorizationButton btnOk;
        protected global::System.Web.UI.WebControls.Button btnClose;
        protected HelpButton btnHelp;
    }
}
