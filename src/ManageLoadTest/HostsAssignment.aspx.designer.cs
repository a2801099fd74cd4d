namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest {
    public partial class HostsAssignment {
        protected global::IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls.HostAssignmentControl HostAssignment;
    }
}
