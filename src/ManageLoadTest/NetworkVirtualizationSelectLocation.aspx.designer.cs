namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class NetworkVirtualizationSelectLocation
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanelLocations;

        protected global::System.Web.UI.WebControls.Label lblSelectVirtualLocation;

        protected global::System.Web.UI.WebControls.RadioButtonList radioListStates;

        protected global::Telerik.Web.UI.RadGrid gridLocations;

        protected global::System.Web.UI.WebControls.HiddenField HidLocationUsageEnabled;

        protected global::System.Web.UI.WebControls.Button btnOk;

        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
