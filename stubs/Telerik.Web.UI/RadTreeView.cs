// Stand-in for the Telerik Web UI control library, written for this project from how its pages call it.
// Postback: __EVENTTARGET = tree UniqueID, __EVENTARGUMENT = "<Command>:<node path>" where the path is the
// node's index at each level joined by '_' (e.g. "0_2_1"). Commands: Click (selects, raises NodeClick),
// Expand (loads web-service children by calling WebServiceSettings.Path/Method on the server, or raises
// NodeExpand for server-side nodes), Collapse (NodeCollapse), Check (toggles, NodeCheck),
// Edit:<path>:<new text> (NodeEdit), Menu:<path>:<menu item index> (ContextMenuItemClick),
// Drop:<path>,<path>...:<html element id> (NodeDrop). With CheckBoxes the visible nodes render
// <input type="checkbox" name="UniqueID$checked" value="path">; a posted list updates Checked and raises
// NodeCheck. With node editing, the selected node renders a text box "UniqueID$edittext" and a submit
// button "UniqueID$rename" that raise NodeEdit. Nodes are rendered as nested <ul>; only expanded nodes show
// their children. All nodes, their attributes and their state are kept in view state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Compilation;
using System.Web.Hosting;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public enum TreeNodeExpandMode { ClientSide, ServerSide, ServerSideCallBack, WebService }

    public partial interface IRadTreeNodeContainer
    {
        RadTreeNodeCollection Nodes { get; }
    }

    /// <summary>Item data exchanged with web service methods (serializable by JavaScriptSerializer).</summary>
    public partial class ControlItemData
    {
        private IDictionary<string, object> _attributes;
        public string Text { get; set; }
        public string Value { get; set; }
        public IDictionary<string, object> Attributes
        {
            get { return _attributes ?? (_attributes = new Dictionary<string, object>()); }
            set { _attributes = value; }
        }
    }

    /// <summary>Node data exchanged with the tree's web service methods.</summary>
    public partial class RadTreeNodeData : ControlItemData
    {
        public string ImageUrl { get; set; }
        public string ExpandedImageUrl { get; set; }
        public bool Checked { get; set; }
        public bool Enabled { get; set; } = true;
        public TreeNodeExpandMode ExpandMode { get; set; }
    }

    public partial class RadTreeNodeCollection : ControlItemCollection<RadTreeNode>
    {
        private readonly IRadTreeNodeContainer _owner;

        internal RadTreeNodeCollection(IRadTreeNodeContainer owner) : base(null) { _owner = owner; }

        protected override void OnAdded(RadTreeNode n) { n.ParentNode = _owner as RadTreeNode; n.Container = _owner; }
        protected override void OnRemoved(RadTreeNode n) { n.ParentNode = null; n.Container = null; }

        /// <summary>Looks among these nodes only (not their children).</summary>
        public RadTreeNode FindNodeByText(string text) { return this.FirstOrDefault(n => n.Text == text); }
        public RadTreeNode FindNodeByValue(string value) { return this.FirstOrDefault(n => n.Value == value); }
        public RadTreeNode FindNodeByAttribute(string name, string value) { return this.FirstOrDefault(n => n.Attributes[name] == value); }

        internal IEnumerable<RadTreeNode> All()
        {
            foreach (var n in this.ToList())
            {
                yield return n;
                foreach (var c in n.Nodes.All()) yield return c;
            }
        }
    }

    public partial class RadTreeNode : ControlItem, IRadTreeNodeContainer
    {
        private RadTreeNodeCollection _nodes;

        public RadTreeNode() { }
        public RadTreeNode(string text) { Text = text; }
        public RadTreeNode(string text, string value) { Text = text; Value = value; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public RadTreeNodeCollection Nodes { get { return _nodes ?? (_nodes = new RadTreeNodeCollection(this)); } }

        public RadTreeNode ParentNode { get; internal set; }
        internal IRadTreeNodeContainer Container { get; set; }

        public bool Selected { get; set; }
        public bool Checked { get; set; }
        public bool Checkable { get; set; } = true;
        public bool Expanded { get; set; }
        public bool AllowEdit { get; set; } = true;
        public TreeNodeExpandMode ExpandMode { get; set; }
        public string Category { get; set; } = "";
        public string ExpandedImageUrl { get; set; }
        public string SelectedImageUrl { get; set; }

        public int Index { get { return Container == null ? -1 : Container.Nodes.IndexOf(this); } }
        public string FullPath { get { return ParentNode == null ? Text : ParentNode.FullPath + "/" + Text; } }

        /// <summary>The index path used in postback arguments, e.g. "0_2_1".</summary>
        internal string Path { get { return ParentNode == null ? Index.ToString() : ParentNode.Path + "_" + Index; } }


        internal override object[] SaveItem()
        {
            var children = new object[Nodes.Count];
            for (int i = 0; i < children.Length; i++) children[i] = Nodes[i].SaveItem();
            return new object[] { base.SaveItem(), Selected, Checked, Checkable, Expanded, AllowEdit, (int)ExpandMode,
                Category, ExpandedImageUrl, SelectedImageUrl, children };
        }

        internal override void LoadItem(object[] s)
        {
            base.LoadItem((object[])s[0]);
            Selected = (bool)s[1]; Checked = (bool)s[2]; Checkable = (bool)s[3]; Expanded = (bool)s[4]; AllowEdit = (bool)s[5];
            ExpandMode = (TreeNodeExpandMode)(int)s[6]; Category = (string)s[7]; ExpandedImageUrl = (string)s[8];
            SelectedImageUrl = (string)s[9];
            Nodes.Clear();
            foreach (object[] c in (object[])s[10]) { var n = new RadTreeNode(); Nodes.Add(n); n.LoadItem(c); }
        }

        internal static RadTreeNode FromData(RadTreeNodeData d)
        {
            var n = new RadTreeNode(d.Text, d.Value)
            {
                ImageUrl = d.ImageUrl, ExpandedImageUrl = d.ExpandedImageUrl, Checked = d.Checked, Enabled = d.Enabled, ExpandMode = d.ExpandMode
            };
            foreach (var a in d.Attributes) n.Attributes[a.Key] = Convert.ToString(a.Value);
            return n;
        }

        internal RadTreeNodeData ToData()
        {
            var d = new RadTreeNodeData { Text = Text, Value = Value, ImageUrl = ImageUrl, ExpandedImageUrl = ExpandedImageUrl,
                Checked = Checked, Enabled = Enabled, ExpandMode = ExpandMode };
            foreach (string k in Attributes.Keys) d.Attributes[k] = Attributes[k];
            return d;
        }
    }

    public partial class RadTreeNodeEventArgs : EventArgs
    {
        public RadTreeNodeEventArgs(RadTreeNode node) { Node = node; }
        public RadTreeNode Node { get; private set; }
    }

    public partial class RadTreeNodeEditEventArgs : RadTreeNodeEventArgs
    {
        public RadTreeNodeEditEventArgs(RadTreeNode node, string text) : base(node) { Text = text; }
        public string Text { get; private set; }
    }

    public partial class RadTreeNodeDragDropEventArgs : EventArgs
    {
        public RadTreeNodeDragDropEventArgs(List<RadTreeNode> dragged, string htmlElementId) { DraggedNodes = dragged; HtmlElementID = htmlElementId; }
        public List<RadTreeNode> DraggedNodes { get; private set; }
        public string HtmlElementID { get; private set; }
    }

    public partial class RadTreeViewContextMenuEventArgs : RadTreeNodeEventArgs
    {
        public RadTreeViewContextMenuEventArgs(RadTreeNode node, RadMenuItem menuItem) : base(node) { MenuItem = menuItem; }
        public RadMenuItem MenuItem { get; private set; }
    }

    public delegate void RadTreeViewEventHandler(object sender, RadTreeNodeEventArgs e);
    public delegate void RadTreeViewEditEventHandler(object sender, RadTreeNodeEditEventArgs e);
    public delegate void RadTreeViewDragDropEventHandler(object sender, RadTreeNodeDragDropEventArgs e);
    public delegate void RadTreeViewContextMenuEventHandler(object sender, RadTreeViewContextMenuEventArgs e);

    public partial class TreeViewWebServiceSettings
    {
        public string Path { get; set; }
        public string Method { get; set; }
    }

    public partial class RadTreeViewContextMenu : RadContextMenu { }

    [ParseChildren(true), PersistChildren(false)]
    public partial class RadTreeView : RadWebControl, IRadTreeNodeContainer, IPostBackEventHandler, IPostBackDataHandler
    {
        private RadTreeNodeCollection _nodes;
        private readonly List<RadTreeNode> _checkChanged = new List<RadTreeNode>();
        private RadTreeNodeEditEventArgs _pendingEdit;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public RadTreeNodeCollection Nodes { get { return _nodes ?? (_nodes = new RadTreeNodeCollection(this)); } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TreeViewWebServiceSettings WebServiceSettings { get; } = new TreeViewWebServiceSettings();

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public List<RadTreeViewContextMenu> ContextMenus { get; } = new List<RadTreeViewContextMenu>();

        public bool CheckBoxes { get; set; }
        public bool MultipleSelect { get; set; }
        public bool AllowNodeEditing { get; set; }
        /// <summary>
        /// Ignored here: nodes loaded through Expand always stay in view state, while in Telerik
        /// this setting decides whether nodes that the browser loaded from the web service are kept
        /// on the server after a postback.
        /// </summary>
        public bool PersistLoadOnDemandNodes { get; set; } = true;
        /// <summary>
        /// None of the OnClient handler names is ever written to the page, so no browser-side
        /// handler runs, unlike Telerik, which calls the named script functions on those client
        /// events.
        /// </summary>
        public string OnClientNodeClicking { get; set; }
        public string OnClientNodeClicked { get; set; }
        public string OnClientNodeExpanded { get; set; }
        public string OnClientNodeCollapsed { get; set; }
        public string OnClientNodeCollapsing { get; set; }
        public string OnClientKeyPressing { get; set; }
        public string OnClientContextMenuShowing { get; set; }

        public event RadTreeViewEventHandler NodeClick;
        public event RadTreeViewEventHandler NodeExpand;
        public event RadTreeViewEventHandler NodeCollapse;
        public event RadTreeViewEventHandler NodeCheck;
        public event RadTreeViewEditEventHandler NodeEdit;
        public event RadTreeViewDragDropEventHandler NodeDrop;
        public event RadTreeViewContextMenuEventHandler ContextMenuItemClick;

        public RadTreeNode SelectedNode { get { return Nodes.All().FirstOrDefault(n => n.Selected); } }
        public IList<RadTreeNode> SelectedNodes { get { return Nodes.All().Where(n => n.Selected).ToList(); } }
        public string SelectedValue { get { var n = SelectedNode; return n == null ? "" : n.Value; } }

        public RadTreeNode FindNodeByText(string text) { return Nodes.All().FirstOrDefault(n => n.Text == text); }
        public void CollapseAllNodes() { foreach (var node in Nodes.All()) node.Expanded = false; }
        public RadTreeNode FindNodeByValue(string value) { return Nodes.All().FirstOrDefault(n => n.Value == value); }
        public RadTreeNode FindNodeByAttribute(string name, string value) { return Nodes.All().FirstOrDefault(n => n.Attributes[name] == value); }
        public void ExpandAllNodes() { foreach (var n in Nodes.All()) n.Expanded = true; }
        internal void ClearSelectedNodes() { foreach (var n in Nodes.All()) n.Selected = false; }

        private RadTreeNode NodeAt(string path)
        {
            IRadTreeNodeContainer c = this;
            RadTreeNode node = null;
            foreach (var part in path.Split('_'))
            {
                int i;
                if (!int.TryParse(part, out i) || i < 0 || i >= c.Nodes.Count) return null;
                node = c.Nodes[i];
                c = node;
            }
            return node;
        }

        /// <summary>Nodes the browser sees: the roots and the children of expanded nodes.</summary>
        private IEnumerable<RadTreeNode> VisibleNodes(RadTreeNodeCollection nodes)
        {
            foreach (var n in nodes)
            {
                yield return n;
                if (n.Expanded) foreach (var c in VisibleNodes(n.Nodes)) yield return c;
            }
        }

        protected override object SaveViewState()
        {
            var roots = new object[Nodes.Count];
            for (int i = 0; i < roots.Length; i++) roots[i] = Nodes[i].SaveItem();
            return new Pair(base.SaveViewState(), roots);
        }

        protected override void LoadViewState(object state)
        {
            var p = state as Pair;
            if (p == null) { base.LoadViewState(state); return; }
            base.LoadViewState(p.First);
            Nodes.Clear();
            foreach (object[] s in (object[])p.Second) { var n = new RadTreeNode(); Nodes.Add(n); n.LoadItem(s); }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page != null) Page.RegisterRequiresPostBack(this);
        }

        public bool LoadPostData(string postDataKey, NameValueCollection values)
        {
            if (CheckBoxes && values[UniqueID + "$cb"] != null)
            {
                var paths = (values[UniqueID + "$checked"] ?? "").Split(',');
                foreach (var n in VisibleNodes(Nodes).Where(n => n.Checkable).ToList())
                {
                    bool c = paths.Contains(n.Path);
                    if (c != n.Checked) { n.Checked = c; _checkChanged.Add(n); }
                }
            }
            if (values[UniqueID + "$rename"] != null && SelectedNode != null)
                _pendingEdit = new RadTreeNodeEditEventArgs(SelectedNode, values[UniqueID + "$edittext"] ?? "");
            return _checkChanged.Count > 0 || _pendingEdit != null;
        }

        public void RaisePostDataChangedEvent()
        {
            foreach (var n in _checkChanged) NodeCheck?.Invoke(this, new RadTreeNodeEventArgs(n));
            if (_pendingEdit != null) NodeEdit?.Invoke(this, _pendingEdit);
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            var parts = (eventArgument ?? "").Split(new[] { ':' }, 3);
            if (parts.Length < 2) return;
            if (parts[0] == "Drop")
            {
                var dragged = parts[1].Split(',').Select(NodeAt).Where(n => n != null).ToList();
                // The drop carries only the dragged node paths and an element id, so no
                // destination node or drop position is worked out here, unlike Telerik, whose
                // NodeDrop also reports the node dropped onto and where it was dropped.
                NodeDrop?.Invoke(this, new RadTreeNodeDragDropEventArgs(dragged, parts.Length > 2 ? parts[2] : ""));
                return;
            }
            var node = NodeAt(parts[1]);
            if (node == null) return;
            switch (parts[0])
            {
                case "Click":
                    // With MultipleSelect a click here toggles the node and keeps the others
                    // selected, whereas in Telerik's tree a plain click selects only the clicked
                    // node and Ctrl or Shift adds to the selection.
                    if (MultipleSelect) node.Selected = !node.Selected;
                    else { ClearSelectedNodes(); node.Selected = true; }
                    NodeClick?.Invoke(this, new RadTreeNodeEventArgs(node));
                    break;
                case "Expand":
                    if (node.ExpandMode == TreeNodeExpandMode.WebService && node.Nodes.Count == 0)
                    {
                        node.Nodes.AddRange(CallWebService(node).Select(RadTreeNode.FromData));
                        node.Expanded = true;
                        node.ExpandMode = TreeNodeExpandMode.ClientSide; // loaded: as the client tree does, it is not asked again
                    }
                    else
                    {
                        node.Expanded = true;
                        if (node.ExpandMode == TreeNodeExpandMode.ServerSide || node.ExpandMode == TreeNodeExpandMode.ServerSideCallBack)
                            NodeExpand?.Invoke(this, new RadTreeNodeEventArgs(node));
                    }
                    break;
                case "Collapse":
                    node.Expanded = false;
                    NodeCollapse?.Invoke(this, new RadTreeNodeEventArgs(node));
                    break;
                case "Check":
                    node.Checked = !node.Checked;
                    NodeCheck?.Invoke(this, new RadTreeNodeEventArgs(node));
                    break;
                case "Edit":
                    NodeEdit?.Invoke(this, new RadTreeNodeEditEventArgs(node, parts.Length > 2 ? parts[2] : ""));
                    break;
                case "Menu":
                    int index;
                    // Always the first context menu, whichever node was used, while Telerik's tree
                    // lets nodes pick their own menu out of several in ContextMenus.
                    var menu = ContextMenus.FirstOrDefault();
                    if (menu != null && parts.Length > 2 && int.TryParse(parts[2], out index) && index >= 0 && index < menu.Items.Count)
                        ContextMenuItemClick?.Invoke(this, new RadTreeViewContextMenuEventArgs(node, menu.Items[index]));
                    break;
            }
        }

        /// <summary>
        /// Does on the server what the browser's load-on-demand request does: calls the page method or web
        /// service method named by WebServiceSettings with the node, and returns the child nodes it gives.
        /// </summary>
        private IEnumerable<RadTreeNodeData> CallWebService(RadTreeNode node)
        {
            string path = WebServiceSettings.Path, methodName = WebServiceSettings.Method;
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(methodName)) return Enumerable.Empty<RadTreeNodeData>();
            if (path.StartsWith("/")) path = VirtualPathUtility.ToAppRelative(path);
            else if (!path.StartsWith("~")) path = VirtualPathUtility.Combine(Context.Request.AppRelativeCurrentExecutionFilePath, path);
            string directive;
            using (var reader = new StreamReader(HostingEnvironment.VirtualPathProvider.GetFile(path).Open()))
                directive = reader.ReadToEnd();
            var match = Regex.Match(directive, "(?:Inherits|Class)\\s*=\\s*\"([^\"]+)\"", RegexOptions.IgnoreCase);
            var type = match.Success ? BuildManager.GetType(match.Groups[1].Value, true) : BuildManager.GetCompiledType(path);
            var method = type.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
            var parameters = method.GetParameters();
            var args = new object[parameters.Length];
            args[0] = node.ToData();
            // Parameters after the node, the context dictionary in Telerik's web service
            // signature, each get an empty dictionary, because no browser code fills in values the
            // way a client populating handler does in Telerik.
            for (int i = 1; i < args.Length; i++) args[i] = new Dictionary<string, object>();
            var result = method.Invoke(method.IsStatic ? null : Activator.CreateInstance(type), args) as IEnumerable<RadTreeNodeData>;
            return (result ?? Enumerable.Empty<RadTreeNodeData>()).ToList();
        }

        protected override void RenderContents(HtmlTextWriter w)
        {
            if (CheckBoxes)
            {
                w.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
                w.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID + "$cb");
                w.AddAttribute(HtmlTextWriterAttribute.Value, "1");
                w.RenderBeginTag(HtmlTextWriterTag.Input); w.RenderEndTag();
            }
            RenderNodes(w, Nodes);
        }

        private void RenderNodes(HtmlTextWriter w, RadTreeNodeCollection nodes)
        {
            if (nodes.Count == 0) return;
            w.RenderBeginTag(HtmlTextWriterTag.Ul);
            foreach (var n in nodes)
            {
                if (!n.Visible) continue;
                string path = n.Path;
                n.RenderAttributes(w);
                w.AddAttribute("data-value", n.Value);
                if (n.Selected) w.AddAttribute("aria-selected", "true");
                w.RenderBeginTag(HtmlTextWriterTag.Li);
                if (n.Nodes.Count > 0 || n.ExpandMode != TreeNodeExpandMode.ClientSide)
                {
                    w.AddAttribute(HtmlTextWriterAttribute.Href, PostBackHref((n.Expanded ? "Collapse:" : "Expand:") + path));
                    w.RenderBeginTag(HtmlTextWriterTag.A);
                    w.Write(n.Expanded ? "[-]" : "[+]");
                    w.RenderEndTag();
                    w.Write(" ");
                }
                if (CheckBoxes && n.Checkable)
                {
                    w.AddAttribute(HtmlTextWriterAttribute.Type, "checkbox");
                    w.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID + "$checked");
                    w.AddAttribute(HtmlTextWriterAttribute.Value, path);
                    if (n.Checked) w.AddAttribute(HtmlTextWriterAttribute.Checked, "checked");
                    w.RenderBeginTag(HtmlTextWriterTag.Input); w.RenderEndTag();
                }
                ControlItem.RenderImage(w, this, n.Selected && !string.IsNullOrEmpty(n.SelectedImageUrl) ? n.SelectedImageUrl
                    : n.Expanded && !string.IsNullOrEmpty(n.ExpandedImageUrl) ? n.ExpandedImageUrl : n.ImageUrl);
                if (n.Enabled)
                {
                    w.AddAttribute(HtmlTextWriterAttribute.Href, PostBackHref("Click:" + path));
                    w.RenderBeginTag(HtmlTextWriterTag.A);
                }
                else w.RenderBeginTag(HtmlTextWriterTag.Span);
                if (n.Selected) w.RenderBeginTag(HtmlTextWriterTag.Strong);
                w.WriteEncodedText(n.Text);
                if (n.Selected) w.RenderEndTag();
                w.RenderEndTag();
                // Context menu items appear only as links beside the selected node, in place of
                // Telerik's right-click menu, so a node has to be selected before its menu actions
                // can be clicked.
                if (n.Selected) RenderSelectedNodeActions(w, n, path);
                if (n.Expanded) RenderNodes(w, n.Nodes);
                w.RenderEndTag();
            }
            w.RenderEndTag();
        }

        private void RenderSelectedNodeActions(HtmlTextWriter w, RadTreeNode n, string path)
        {
            var menu = ContextMenus.FirstOrDefault();
            if (menu != null)
                for (int i = 0; i < menu.Items.Count; i++)
                {
                    w.Write(" ");
                    w.AddAttribute(HtmlTextWriterAttribute.Href, PostBackHref("Menu:" + path + ":" + i));
                    w.RenderBeginTag(HtmlTextWriterTag.A);
                    w.WriteEncodedText("[" + menu.Items[i].Text + "]");
                    w.RenderEndTag();
                }
            if (AllowNodeEditing && n.AllowEdit)
            {
                w.Write(" ");
                w.AddAttribute(HtmlTextWriterAttribute.Type, "text");
                w.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID + "$edittext");
                w.AddAttribute(HtmlTextWriterAttribute.Value, n.Text);
                w.RenderBeginTag(HtmlTextWriterTag.Input); w.RenderEndTag();
                w.AddAttribute(HtmlTextWriterAttribute.Type, "submit");
                w.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID + "$rename");
                w.AddAttribute(HtmlTextWriterAttribute.Value, "Rename");
                w.RenderBeginTag(HtmlTextWriterTag.Input); w.RenderEndTag();
            }
        }
    }
}
