using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.Web.UI.GenericTree;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI
{
	/// <summary>
	/// The generic tree's nodes as its web service hands them out: a flat list of nodes is hung under
	/// their parents, and a node's children are given when the browser expands it.
	/// </summary>
	public partial class NodesContainer
	{
		/// <summary>Hangs each node whose parent ("ParentType:ParentId") is in the list under that parent; the others are the roots.</summary>
		private static Node[] Link(Node[] nodes)
		{
			var byUniqueId = new Dictionary<string, Node>();
			foreach (var node in nodes)
				if (!byUniqueId.ContainsKey(GetUniqueId(node)))
					byUniqueId.Add(GetUniqueId(node), node);
			var roots = new List<Node>();
			foreach (var node in nodes)
			{
				Node parent;
				if (node.ParentId != null && byUniqueId.TryGetValue(node.ParentType + ":" + node.ParentId, out parent) && parent != node)
				{
					if (!parent.Children.Contains(node))
						parent.Children.Add(node);
				}
				else
					roots.Add(node);
			}
			return roots.ToArray();
		}

		/// <summary>The children of the expanded tree node (found by its "node-unique" attribute, else by its value); the node now shows expanded.</summary>
		public RadTreeNodeData[] GetNodes(RadTreeNodeData nodeData)
		{
			object uniqueId;
			nodeData.Attributes.TryGetValue("node-unique", out uniqueId);
			var node = All(_rootNodes).FirstOrDefault(n => uniqueId != null ? GetUniqueId(n) == uniqueId.ToString() : n.Id == nodeData.Value);
			if (node == null)
				return new RadTreeNodeData[0];
			_expanded.Add(GetUniqueId(node));
			return node.Children.Select(ToNodeData).ToArray();
		}

		/// <summary>The browser collapsed the node: the tree shows it collapsed from now on.</summary>
		public void SetNodeAsCollapsed(string nodeId, string nodeType)
		{
			_expanded.Remove(nodeType + ":" + nodeId);
		}

		private RadTreeNodeData ToNodeData(Node node)
		{
			var treeNode = ToTreeNode(node, false);
			var data = new RadTreeNodeData { Text = treeNode.Text, Value = treeNode.Value, ImageUrl = treeNode.ImageUrl, ExpandedImageUrl = treeNode.ExpandedImageUrl, ExpandMode = treeNode.ExpandMode };
			foreach (string key in treeNode.Attributes.Keys)
				data.Attributes[key] = treeNode.Attributes[key];
			return data;
		}
	}
}
