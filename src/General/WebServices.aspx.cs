/*
 * Exposes a page method that returns test tree nodes for client-side tree loading, sorted by node
 * type and then by text.
 */
using System;
using IXVEVO.PC.BL.BLOL;
using System.Collections.Generic;
using Telerik.Web.UI;
using System.Linq;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;
using IXVEVO.PC.BL.Tree;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Topology;
using IXVEVO.PC.Web.UI.UserSite.ManageProject.Controls;
using IXVEVO.PC.Web.UI.UserSite.Controls;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest;
using IXVEVO.PC.BL.Users.Repositories;
using IXVEVO.PC.Security.SSO;
using IXVEVO.PC.BL.Model;
using IXVEVO.PC.BL.RemoteExceptions;
using IXVEVO.PC.BL.Users;
using System.Web.UI;
using IXVEVO.PC.Online.PresentationModel;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls.TestTree;
using IXVEVO.PC.Web.Data.Releases;

namespace IXVEVO.PC.Web.UI.UserSite.General
{
	public partial class WebServices : System.Web.UI.Page
	{
		protected void Page_Load(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// A static WebMethod on a page can be called from client script without building the page,
		/// so no page state or controls are available inside it.
		/// </summary>
		[System.Web.Services.WebMethod]
		public static IEnumerable<RadTreeNodeData> GetTestTreeNodes(RadTreeNodeData node)
		{
			// Nodes are sorted by their "type" attribute first and by display text second. For
			// example, two nodes with the same type come out in alphabetical order.
			return EntityTreeControl.GetNodes(node, typeof(IScriptTreeBL).AssemblyQualifiedName)
				.OrderBy(t => t.Attributes["type"]).ThenBy(t => t.Text);
		}
	}
}
