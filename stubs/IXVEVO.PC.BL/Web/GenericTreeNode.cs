// Stand-in for the server presentation layer's tree node, the item that its presenters hand to the site's generic trees.
using System.Collections.Generic;

namespace IXVEVO.PC.Web.UI.GenericTree
{
    public partial class Node
    {
        public Node()
        {
            Children = new List<Node>();
            Attributes = new Dictionary<string, string>();
        }

        public string Id { get; set; }
        public string Text { get; set; }
        /// <summary>Matches NodeType.Type of the tree that shows the node.</summary>
        public string Type { get; set; }
        public List<Node> Children { get; set; }
        /// <summary>True when the node has children that are fetched on demand.</summary>
        public bool HasChildren { get; set; }
        public bool IsCheckedOut { get; set; }
        public bool IsLocked { get; set; }
        public Dictionary<string, string> Attributes { get; set; }
    }
}
