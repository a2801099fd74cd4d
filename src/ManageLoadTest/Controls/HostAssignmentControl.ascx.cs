/*
 * Code-behind that only declares the labels, splitters, panes, split bars and OK, Cancel and Help
 * buttons of a two-level split layout. It has no behavior of its own.
 */
using System;
using System.Web.UI.WebControls;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls
{
    public class HostAssignmentControl : ManageLoadTestUserControlBase
    {
        protected Label lblAssignHosts;
        protected RadSplitter mainRadSplitter;
        protected RadPane groupsPane;
        protected Label lblGroups;
        protected RadSplitBar RadSplitbar1;
        protected RadPane hostsPane;
        protected Label lblAssignedHosts;
        protected RadSplitter hostsRadSplitter;
        protected RadPane virtualHostsPane;
        protected Label lblVirtualHosts;
        protected RadSplitBar RadSplitbar2;
        protected RadPane actualHostsPane;
        protected Label lblActualHosts;
        protected Button btnOk;
        protected Button btnCancel;
        protected Button btnHelp;

        /// <summary>
        /// Intentionally empty: the layout is defined entirely in the markup.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
