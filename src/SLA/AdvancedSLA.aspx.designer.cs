using IXVEVO.PC.Web.UI.Personalization;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest;
using IXVEVO.PC.Web.UI.UserSite.Utils.LoadTestWizardHelpers;

namespace IXVEVO.PC.Web.UI.UserSite.SLA
{
    public partial class AdvancedSLA
    {
        protected global::System.Web.UI.WebControls.Label DialogTitle;
        protected global::System.Web.UI.UpdatePanel UpdatePaneToolBar;
        protected global::System.Web.UI.WebControls.RadioButton rbInternally;
        protected global::System.Web.UI.WebControls.Label lblInternally;
        protected global::System.Web.UI.WebControls.RadioButton rbAtLeast;
        protected global::System.Web.UI.WebControls.TextBox txtAtLeastSecondsValue;
        protected global::System.Web.UI.WebControls.Label rbAtLeastSecondsTitle;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator VRFTrackingperiod;
        protected global::System.Web.UI.WebControls.Label lblAtLeast;
        protected HelpButton HelpButton1;
        protected global::System.Web.UI.WebControls.Button btnOK;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::Telerik.Web.UI.RadInputManager RadInputManager1;
    }
}
