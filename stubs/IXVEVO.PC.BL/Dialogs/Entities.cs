// Stand-in for the server presentation layer's reference to a selected tree node.
namespace IXVEVO.PC.Web.Presentation.Common
{
    /// <summary>The presenters' reference to a tree node: its type and id (its generic-tree unique id is "Type:Id").</summary>
    public partial class Node
    {
        public string Id { get; set; }
        public string Type { get; set; }
    }
}
