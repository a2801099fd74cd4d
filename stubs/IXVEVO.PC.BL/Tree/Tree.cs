// Stand-in for the server's entity trees (test plan and scripts): folders and items kept in Seed/testplan.json.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.BL.Tree.Model;

namespace IXVEVO.PC.BL.StandIn
{
    public partial class TreeEntry
    {
        public int Id { get; set; }
        public int ParentId { get; set; }
        public string Name { get; set; }
        /// <summary>"test-folder" for a folder, else the item type (DB-TEST, PERFORMANCE-TEST, ...).</summary>
        public string Type { get; set; }
        public Dictionary<string, object> Properties { get; set; }

        public bool IsFolder
        {
            get { return Type == "test-folder"; }
        }
    }

    public partial class TestPlanSeed
    {
        public List<TreeEntry> Entries = new List<TreeEntry>();
    }

    public static partial class TestPlanData
    {
        public static List<TreeEntry> Entries
        {
            get { return StandInData.Get<TestPlanSeed>("testplan").Entries; }
        }
    }
}

namespace IXVEVO.PC.BL.Tree.Model
{
    public abstract partial class Node
    {
        protected Node()
        {
            Children = new List<Node>();
            Properties = new Dictionary<string, object>();
        }

        public int ID { get; set; }
        public string Name { get; set; }
        public EntityType Type { get; set; }
        public IList<Node> Children { get; set; }
        /// <summary>Extra values that the trees copy to their nodes' attributes.</summary>
        public Dictionary<string, object> Properties { get; set; }
    }

    public partial class Folder : Node
    {
    }

    public partial class Item : Node
    {
    }
}

namespace IXVEVO.PC.BL.Tree
{
    public enum TreeDepth
    {
        DIRECT_CHILDREN,
        ALL,
        /// <summary>The node and its direct children, tests included.</summary>
        Tests,
        TwoLevels,
        NextLevel,
        /// <summary>The node (the stand-in's trees give its direct children too).</summary>
        SingleNode,
        /// <summary>The node and its whole subtree.</summary>
        Deep
    }

    /// <summary>A tree of the server: the node with the given id and its children.</summary>
    public partial interface ITreeBL
    {
        Node GetTree(int id, TreeDepth depth, bool foldersOnly);
    }

    public partial interface IScriptTreeBL : ITreeBL
    {
    }

    public partial interface ITestPlanTreeBL : ITreeBL
    {
    }

    /// <summary>A tree over the test plan's entries.</summary>
    public abstract partial class TestPlanTreeBase
    {
        public virtual Node GetTree(int id, TreeDepth depth, bool foldersOnly)
        {
            lock (StandInData.Sync)
            {
                var entries = TestPlanData.Entries.Where(Includes).ToList();
                var root = entries.FirstOrDefault(e => e.Id == id);
                if (root == null)
                    throw new RemoteExceptions.EntityNotFoundException(string.Format("Tree node {0} was not found.", id));
                return Build(root, entries, depth == TreeDepth.ALL || depth == TreeDepth.Deep ? int.MaxValue : 1, foldersOnly);
            }
        }

        protected abstract bool Includes(TreeEntry entry);

        private static Node Build(TreeEntry entry, List<TreeEntry> entries, int levels, bool foldersOnly)
        {
            Node node = entry.IsFolder ? (Node)new Folder() : new Item();
            node.ID = entry.Id;
            node.Name = entry.Name;
            node.Type = entry.IsFolder ? null : entry.Type;
            node.Properties["type"] = entry.Type;
            if (entry.Properties != null)
                foreach (var property in entry.Properties)
                    node.Properties[property.Key] = property.Value;
            if (levels > 0)
                foreach (var child in entries.Where(e => e.ParentId == entry.Id && e.Id != entry.Id && (!foldersOnly || e.IsFolder)).OrderBy(e => e.Name))
                    node.Children.Add(Build(child, entries, levels - 1, foldersOnly));
            return node;
        }
    }

    /// <summary>The test plan: folders and every kind of test.</summary>
    public partial class TestPlanTreeBL : TestPlanTreeBase, ITestPlanTreeBL
    {
        protected override bool Includes(TreeEntry entry)
        {
            return true;
        }
    }

    /// <summary>The test plan's folders and scripts (no other tests).</summary>
    public partial class ScriptTreeBL : TestPlanTreeBase, IScriptTreeBL
    {
        protected override bool Includes(TreeEntry entry)
        {
            return entry.IsFolder || entry.Type == "DB-TEST";
        }
    }

    public partial interface ITreeManager
    {
        Node GetTree(int id, TreeDepth depth);
    }

    /// <summary>Reads the tree of the BL interface TBL.</summary>
    public partial class TreeManager<TBL> : ITreeManager where TBL : ITreeBL
    {
        private readonly bool _foldersOnly;

        public TreeManager()
        {
        }

        public TreeManager(bool foldersOnly)
        {
            _foldersOnly = foldersOnly;
        }

        public Node GetTree(int id, TreeDepth depth)
        {
            return BLRegistry.Resolve<TBL>().GetTree(id, depth, _foldersOnly);
        }
    }
}
