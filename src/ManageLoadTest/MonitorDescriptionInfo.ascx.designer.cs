namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest {
    public partial class MonitorDescriptionInfo {
        protected global::System.Web.UI.WebControls.Label lblDescriptionHeader;
        protected global::System.Web.UI.WebControls.Label descriptionLabel;
    }
}
