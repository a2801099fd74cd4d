/*
 * Turns a tree of Node objects into Telerik RadTreeNodes, taking images and rename handlers per
 * type from NodeType and toolbar buttons from NodeTypeAction. NodesContainer holds the root nodes,
 * the type and action lists, and a set of "type:id" keys for the expanded nodes. ToTreeNode
 * renders children only for expanded nodes and marks other nodes that have children to be loaded
 * through a web service. ExpandSelectedNodeTree fills the expanded set from a depth-first path
 * search, and MergePreservingExpandInformation carries that set over when the nodes are replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.Web.UI.GenericTree;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.GenericTree
{
	/// <summary>How the generic tree shows and renames the nodes of one type.</summary>
	public class NodeType
	{
		public NodeType()
		{
			// Starts as an empty array rather than null, so readers of InvalidChars get an empty
			// list by default.
			InvalidChars = new char[0];
		}

		public string Type { get; set; }
		public bool IsContainer { get; set; }
		public string Image { get; set; }
		public string ExpandedImage { get; set; }
		public string CheckedOutImage { get; set; }
		public string LockedImage { get; set; }
		public string UnattachedText { get; set; }
		public string UnattachedImage { get; set; }
		public string UnattachedExpandedImage { get; set; }
		/// <summary>(new text, node id, parent node value) → renamed.</summary>
		public Func<string, string, string, bool> RenameAction { get; set; }
		public char[] InvalidChars { get; set; }
	}

	/// <summary>A toolbar button of the generic tree.</summary>
	public class NodeTypeAction
	{
		public string ToolTip { get; set; }
		public string CommandName { get; set; }
		public bool PostBack { get; set; }
		public string ImageUrl { get; set; }
		public string CssClass { get; set; }
		/// <summary>Client function that tells whether the button applies to the selected node.</summary>
		public string ValidityFunction { get; set; }
		public bool IsSeparator { get; set; }
	}
}

namespace IXVEVO.PC.Web.UI
{
	/// <summary>
	/// The nodes of one generic tree with their types and toolbar actions. Each tree node carries
	/// "node-unique" = "&lt;type&gt;:&lt;id&gt;"; the container remembers which nodes are expanded.
	/// </summary>
	[Serializable]
	public partial class NodesContainer
	{
		private Node[] _rootNodes;
		private readonly NodeType[] _nodeTypes;
		private readonly NodeTypeAction[] _actions;
		/// <summary>
		/// Keys are GetUniqueId values ("type:id"), so nodes of different types that share an id
		/// are expanded separately.
		/// </summary>
		private readonly HashSet<string> _expanded = new HashSet<string>();

		public NodesContainer(Node[] rootNodes, NodeType[] nodeTypes, NodeTypeAction[] actions)
		{
			// Null arguments become empty arrays, so the members below need no null checks.
			_rootNodes = Link(rootNodes ?? new Node[0]);
			_nodeTypes = nodeTypes ?? new NodeType[0];
			_actions = actions ?? new NodeTypeAction[0];
		}

		public bool IsSupportsRename
		{
			get { return _nodeTypes.Any(t => t.RenameAction != null); }
		}

		public NodeType GetNodeType(string type)
		{
			// An unknown type gets a bare NodeType with no images and no RenameAction, so
			// CallRenameAction returns false for it.
			return _nodeTypes.FirstOrDefault(t => t.Type == type) ?? new NodeType { Type = type };
		}

		public IEnumerable<RadToolBarItem> GetActions()
		{
			foreach (var action in _actions)
			{
				var button = new RadToolBarButton
				{
					ToolTip = action.ToolTip,
					CommandName = action.CommandName,
					PostBack = action.PostBack,
					ImageUrl = action.ImageUrl,
					CssClass = action.CssClass,
					IsSeparator = action.IsSeparator
				};
				// Only buttons that have a validity function carry the attribute that names it.
				if (action.ValidityFunction != null)
					button.Attributes["validityFunction"] = action.ValidityFunction;
				yield return button;
			}
		}

		public static string GetUniqueId(Node node)
		{
			return node.Type + ":" + node.Id;
		}

		/// <summary>The unique id of the first node with that id, or null.</summary>
		public string GetUniqueIdByNodeId(string nodeId)
		{
			// All walks depth-first, each parent before its children, and the first match in that
			// order is returned.
			var node = All(_rootNodes).FirstOrDefault(n => n.Id == nodeId);
			return node == null ? null : GetUniqueId(node);
		}

		/// <summary>Marks the node and its ancestors as expanded, so the tree opens on it.</summary>
		public void ExpandSelectedNodeTree(string uniqueId)
		{
			var path = new List<Node>();
			// The found path ends with the node itself, and only the nodes before it are added.
			// For example, a path Root > Folder > Item found for Item marks Root and Folder. An id
			// that is not found leaves the set unchanged.
			if (FindPath(_rootNodes, uniqueId, path))
				foreach (var node in path.Take(path.Count - 1))
					_expanded.Add(GetUniqueId(node));
		}

		/// <summary>Takes the other container's nodes and keeps this one's expanded nodes.</summary>
		public void MergePreservingExpandInformation(NodesContainer other)
		{
			// After both loops, each container holds the union of the two expanded sets.
			_rootNodes = other._rootNodes;
			foreach (var id in other._expanded)
				_expanded.Add(id);
			foreach (var id in _expanded)
				other._expanded.Add(id);
		}

		public IEnumerable<RadTreeNode> GetRootNodes(bool withChildren)
		{
			return _rootNodes.Select(n => ToTreeNode(n, withChildren)).ToList();
		}

		public bool CallRenameAction(string newText, string type, string id, string parentValue)
		{
			var nodeType = GetNodeType(type);
			return nodeType.RenameAction != null && nodeType.RenameAction(newText, id, parentValue);
		}

		private RadTreeNode ToTreeNode(Node node, bool withChildren)
		{
			var type = GetNodeType(node.Type);
			var treeNode = new RadTreeNode(node.Text, node.Id);
			var uniqueId = GetUniqueId(node);
			treeNode.Attributes["node-unique"] = uniqueId;
			treeNode.Attributes["node-type"] = node.Type;
			// Node attributes are written after node-unique and node-type, so a node attribute
			// with either of those names replaces it.
			foreach (var attribute in node.Attributes)
				treeNode.Attributes[attribute.Key] = attribute.Value;
			// Locked wins over checked out, which wins over the plain image. A state whose image
			// the type leaves null falls through to the next one.
			treeNode.ImageUrl = node.IsLocked && type.LockedImage != null ? type.LockedImage
				: node.IsCheckedOut && type.CheckedOutImage != null ? type.CheckedOutImage : type.Image;
			treeNode.ExpandedImageUrl = type.ExpandedImage ?? treeNode.ImageUrl;
			var expanded = _expanded.Contains(uniqueId);
			// Children are rendered inline only for an expanded node whose children are loaded.
			// Expanded is then always true.
			if (withChildren && expanded && node.Children.Count > 0)
			{
				foreach (var child in node.Children)
					treeNode.Nodes.Add(ToTreeNode(child, true));
				treeNode.Expanded = expanded;
			}
			else if (node.HasChildren || node.Children.Count > 0)
			{
				// A collapsed node, or a node with HasChildren set but no loaded children, is
				// expanded later by the client through a web service. A leaf gets neither.
				treeNode.ExpandMode = TreeNodeExpandMode.WebService;
			}
			return treeNode;
		}

		private static bool FindPath(IEnumerable<Node> nodes, string uniqueId, List<Node> path)
		{
			foreach (var node in nodes)
			{
				path.Add(node);
				if (GetUniqueId(node) == uniqueId || FindPath(node.Children, uniqueId, path))
					return true;
				// No match was found at or below this node, so it leaves the path. On failure the
				// path ends up empty again.
				path.RemoveAt(path.Count - 1);
			}
			return false;
		}

		private static IEnumerable<Node> All(IEnumerable<Node> nodes)
		{
			foreach (var node in nodes)
			{
				yield return node;
				foreach (var child in All(node.Children))
					yield return child;
			}
		}
	}
}
