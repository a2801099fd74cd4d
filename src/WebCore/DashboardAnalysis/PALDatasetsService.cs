using System.Collections.Generic;
using System.Linq;
using System.Web.Services;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.Services
{
	/// <summary>
	/// Loads the children of a node of the generic data-set tree (PALDataSetsGenericTree) from the
	/// nodes that the tree kept in the session when it was drawn.
	/// </summary>
	[WebService(Namespace = "http://software.example/PerformanceCenter/")]
	[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
	[System.Web.Script.Services.ScriptService]
	public class PALDatasetsService : WebService
	{
		/// <summary>The children of the node whose "node-unique" ("type:id") the request names (of the node with its value when it names none).</summary>
		[WebMethod(true)]
		public RadTreeNodeData[] LoadPALDatasetsNodes(RadTreeNodeData node, object context)
		{
			if (TypedSession.PALDatasetNodes == null || node == null)
				return new RadTreeNodeData[0];
			object unique;
			node.Attributes.TryGetValue("node-unique", out unique);
			var found = All(TypedSession.PALDatasetNodes.GetRootNodes(true)).FirstOrDefault(n => unique != null ? n.Attributes["node-unique"] == unique.ToString() : n.Value == node.Value);
			if (found == null)
				return new RadTreeNodeData[0];
			return found.Nodes.Cast<RadTreeNode>().Select(n =>
			{
				var data = new RadTreeNodeData { Text = n.Text, Value = n.Value, ImageUrl = n.ImageUrl, ExpandedImageUrl = n.ExpandedImageUrl, ExpandMode = n.Nodes.Count > 0 ? TreeNodeExpandMode.WebService : TreeNodeExpandMode.ClientSide };
				foreach (string key in n.Attributes.Keys)
					data.Attributes[key] = n.Attributes[key];
				return data;
			}).ToArray();
		}

		private static IEnumerable<RadTreeNode> All(IEnumerable<RadTreeNode> nodes)
		{
			foreach (var node in nodes)
			{
				yield return node;
				foreach (var child in All(node.Nodes.Cast<RadTreeNode>()))
					yield return child;
			}
		}
	}
}
