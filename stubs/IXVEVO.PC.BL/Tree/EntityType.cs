// Stand-in for the server's tree node type (its component: the item type) and the node's category.
using IXVEVO.PC.BL.Tree.Model;

namespace IXVEVO.PC.BL.Tree.Model
{
    /// <summary>A node's type; it reads and compares as its component, the item type ("test-folder", "DB-TEST", ...).</summary>
    public class EntityType
    {
        public string COMPONENT { get; set; }

        public static implicit operator string(EntityType type)
        {
            return type?.COMPONENT;
        }

        public static implicit operator EntityType(string component)
        {
            return component == null ? null : new EntityType { COMPONENT = component };
        }

        public override string ToString()
        {
            return COMPONENT;
        }
    }
}

namespace IXVEVO.PC.BL.Tree.Util
{
    public enum NodeCategory
    {
        Folder,
        Entity
    }

    public static class NodeExtensions
    {
        /// <summary>A folder node is a folder, any other node an entity.</summary>
        public static NodeCategory GetNodeCategory(this Node node)
        {
            return node is Folder ? NodeCategory.Folder : NodeCategory.Entity;
        }
    }
}
