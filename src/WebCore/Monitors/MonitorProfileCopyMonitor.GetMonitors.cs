using System.Collections.Generic;
using System.Web.Services;
using IXVEVO.PC.BL.Tree;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles
{
	public partial class MonitorProfileCopyMonitor
	{
		/// <summary>Loads the children of a node of the page's monitor profile tree, as ManageLoadTest/Monitors.aspx's GetMonitors does (that page is not in the build).</summary>
		[WebMethod]
		public static IEnumerable<RadTreeNodeData> GetMonitors(RadTreeNodeData node)
		{
			return EntityTreeControl.GetNodes(node, typeof(IMonitorProfilesTreeBL).AssemblyQualifiedName);
		}
	}
}
