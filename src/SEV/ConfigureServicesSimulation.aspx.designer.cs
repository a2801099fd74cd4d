using IXVEVO.PC.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.UserSite.SEV
{
    public partial class ConfigureServicesSimulation
    {
        protected ServicesSimulationConfigurationControl ServicesSimulationConfigurationCntrl;
        protected global::System.Web.UI.UpdatePanel ActionButtonsUpdatePanel;
        protected HelpButton HelpButton1;
        protected AuthorizationButton btnOk;
        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
