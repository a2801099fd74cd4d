// Stand-in for the Telerik tree's hierarchical binding (DataFieldID / DataFieldParentID: each item under the item whose id is its parent id) and its node listing, written from how the production-analysis trees call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;

namespace Telerik.Web.UI
{
    public partial class RadTreeView
    {
        public RadTreeView()
        {
            DataBound += NestBoundNodes;
        }

        public string DataFieldID { get; set; }
        public string DataFieldParentID { get; set; }
        public string OnClientNodeExpanding { get; set; }

        /// <summary>Every node, depth first.</summary>
        public IList<RadTreeNode> GetAllNodes()
        {
            return Nodes.All().ToList();
        }

        /// <summary>DataBind adds one root per item, in the data's order; with both fields set each goes under the node of its parent.</summary>
        private void NestBoundNodes(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(DataFieldID) || string.IsNullOrEmpty(DataFieldParentID))
                return;
            var items = (DataSource as IEnumerable ?? new object[0]).Cast<object>().ToList();
            var nodes = Nodes.Cast<RadTreeNode>().ToList();
            if (items.Count != nodes.Count)
                return;
            var byId = new Dictionary<string, RadTreeNode>();
            for (int i = 0; i < items.Count; i++)
                byId[Convert.ToString(DataBinder.Eval(items[i], DataFieldID))] = nodes[i];
            Nodes.Clear();
            for (int i = 0; i < items.Count; i++)
            {
                RadTreeNode parent;
                var parentId = Convert.ToString(DataBinder.Eval(items[i], DataFieldParentID));
                if (byId.TryGetValue(parentId, out parent) && parent != nodes[i])
                    parent.Nodes.Add(nodes[i]);
                else
                    Nodes.Add(nodes[i]);
            }
        }
    }
}

namespace Telerik.Web.UI
{
    /// <summary>A self-referencing grid: the rows whose ParentKeyName is another row's KeyName are that row's children.</summary>
    public partial class GridSelfHierarchySettings
    {
        public string KeyName { get; set; }
        public string ParentKeyName { get; set; }
    }

    public partial class GridTableView
    {
        private GridSelfHierarchySettings _selfHierarchySettings;

        [System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
        public GridSelfHierarchySettings SelfHierarchySettings
        {
            get { return _selfHierarchySettings ?? (_selfHierarchySettings = new GridSelfHierarchySettings()); }
        }
    }

    public partial class RadGrid
    {
        /// <summary>With self-hierarchy settings, each row the filter keeps is followed by its descendants among all the rows (the nested rows of a self-referencing grid, flattened in tree order).</summary>
        private List<object> WithSelfHierarchy(List<object> kept, List<object> all)
        {
            var settings = _master.SelfHierarchySettings;
            if (string.IsNullOrEmpty(settings.KeyName) || string.IsNullOrEmpty(settings.ParentKeyName))
                return kept;
            var result = new List<object>();
            Action<object> add = null;
            add = row =>
            {
                result.Add(row);
                var key = Convert.ToString(DataBinder.Eval(row, settings.KeyName));
                foreach (var child in all.Where(o => o != row && Convert.ToString(DataBinder.Eval(o, settings.ParentKeyName)) == key))
                    if (!result.Contains(child))
                        add(child);
            };
            foreach (var row in kept)
                add(row);
            return result;
        }
    }
}
