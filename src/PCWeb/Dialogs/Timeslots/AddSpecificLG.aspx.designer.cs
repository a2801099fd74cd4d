using IXVEVO.PC.Web.UI.UserSite.PCWeb.UserControls;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.Timeslots
{
    public partial class AddSpecificLG
    {
        protected global::System.Web.UI.UpdatePanel updatePanelTimeslots;

        protected global::Telerik.Web.UI.RadGrid gridLgs;

        protected HelpButton HelpButton1;

        protected global::System.Web.UI.WebControls.Button btnOK;

        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
