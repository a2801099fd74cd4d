/*
 * Page shell for host assignment; its load handler does nothing.
 */
using System;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest {
    public partial class HostsAssignment : ManageLoadTestBase {


        protected void Page_Load(object sender, EventArgs e) {
            
        }

    }
}
