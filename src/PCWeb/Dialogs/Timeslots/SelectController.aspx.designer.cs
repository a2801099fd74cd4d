using IXVEVO.PC.Web.UI.UserSite.PCWeb.UserControls;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.Timeslots
{
    public partial class SelectController
    {
        protected global::System.Web.UI.UpdatePanel updatePanelTimeslots;

        protected global::System.Web.UI.WebControls.Label lblHeader;

        protected global::System.Web.UI.WebControls.RadioButtonList radioList;

        protected global::Telerik.Web.UI.RadGrid gridControllers;

        protected global::System.Web.UI.WebControls.CheckBox reserveControlerAndLG;

        protected HelpButton btnHelp;

        protected global::System.Web.UI.WebControls.Button btnOK;

        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
