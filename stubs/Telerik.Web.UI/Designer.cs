// Stand-in for the Telerik Web UI control library, written for this project from how its pages call it: the load-test designer's tooltip manager, code block and AJAX manager proxy; list boxes and trees bound to data, grid selection by index, tab lookup.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    /// <summary>Holds markup whose code blocks run on the server; renders its content as it is.</summary>
    public partial class RadCodeBlock : Control
    {
    }

    /// <summary>A page's stand-in for the AJAX manager of its master: requests go through the page's own postbacks.</summary>
    public partial class RadAjaxManagerProxy : Control
    {
        protected override void Render(HtmlTextWriter writer) { }
    }

    public partial class ToolTipUpdateEventArgs : EventArgs
    {
        public ToolTipUpdateEventArgs(string value, UpdatePanel updatePanel)
        {
            Value = value;
            UpdatePanel = updatePanel;
        }

        /// <summary>What the client sent for the tooltip.</summary>
        public string Value { get; private set; }
        public UpdatePanel UpdatePanel { get; private set; }
    }

    /// <summary>
    /// Loads tooltip content on the server: a postback with argument "ToolTip:&lt;value&gt;" raises AjaxUpdate, and the content
    /// added to the update panel renders inside the manager.
    /// </summary>
    public partial class RadToolTipManager : Control, IPostBackEventHandler, INamingContainer
    {
        private readonly UpdatePanel _panel = new UpdatePanel { ID = "ToolTipContent" };

        public event EventHandler<ToolTipUpdateEventArgs> AjaxUpdate;

        protected override void CreateChildControls()
        {
            Controls.Add(_panel);
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            EnsureChildControls();
            if (eventArgument != null && eventArgument.StartsWith("ToolTip:") && AjaxUpdate != null)
                AjaxUpdate(this, new ToolTipUpdateEventArgs(eventArgument.Substring("ToolTip:".Length), _panel));
        }
    }
}

namespace Telerik.Web.UI
{
    public partial class RadTab
    {
        public string SelectedImageUrl { get; set; }

        /// <summary>The tab's position in its tab strip.</summary>
        public int Index
        {
            get
            {
                var strip = Parent as RadTabStrip;
                return strip == null ? -1 : strip.Tabs.IndexOf(this);
            }
        }
    }

    public partial class RadTabCollection
    {
        public RadTab FindTabByValue(string value)
        {
            return FindItemByValue(value);
        }
    }

    public partial class RadTabStrip
    {
        public string OnClientTabSelected { get; set; }
    }

    public partial class RadToolBarButton
    {
        public string DisabledImageUrl { get; set; }
    }

    public partial class RadPane
    {
        public bool Collapsed { get; set; }
    }

    /// <summary>Binding: one item per data item, its text and value read from DataTextField and DataValueField (the item itself when not set).</summary>
    public partial class RadListBox
    {
        public object DataSource { get; set; }
        public string DataTextField { get; set; }
        public string DataValueField { get; set; }

        public IList<RadListBoxItem> SelectedItems
        {
            get { return Items.Where(i => i.Selected).ToList(); }
        }

        public RadListBoxItem FindItemByValue(string value)
        {
            return Items.FindItemByValue(value);
        }

        public override void DataBind()
        {
            OnDataBinding(EventArgs.Empty);
            Items.Clear();
            foreach (var o in DataSource as IEnumerable ?? new object[0])
            {
                var text = string.IsNullOrEmpty(DataTextField) ? Convert.ToString(o) : Convert.ToString(DataBinder.Eval(o, DataTextField));
                var value = string.IsNullOrEmpty(DataValueField) ? text : Convert.ToString(DataBinder.Eval(o, DataValueField));
                Items.Add(new RadListBoxItem(text, value));
            }
        }
    }

    /// <summary>Binding: one root node per data item, its text and value read from DataTextField and DataValueField (the item itself when not set).</summary>
    public partial class RadTreeView
    {
        public object DataSource { get; set; }
        public string DataTextField { get; set; }
        public string DataValueField { get; set; }
        public bool ShowLineImages { get; set; }

        /// <summary>Raised once the nodes are bound.</summary>
        public event EventHandler DataBound;

        public override void DataBind()
        {
            OnDataBinding(EventArgs.Empty);
            Nodes.Clear();
            foreach (var o in DataSource as IEnumerable ?? new object[0])
            {
                var text = string.IsNullOrEmpty(DataTextField) ? Convert.ToString(o) : Convert.ToString(DataBinder.Eval(o, DataTextField));
                var value = string.IsNullOrEmpty(DataValueField) ? text : Convert.ToString(DataBinder.Eval(o, DataValueField));
                Nodes.Add(new RadTreeNode(text, value));
            }
            if (DataBound != null)
                DataBound(this, EventArgs.Empty);
        }

        public void UncheckAllNodes()
        {
            foreach (var node in Nodes.All())
                node.Checked = false;
        }

        public void UnselectAllNodes()
        {
            ClearSelectedNodes();
        }
    }

    /// <summary>The indexes (as text) of a grid's selected rows.</summary>
    public partial class GridIndexCollection : List<string>
    {
        public GridIndexCollection(IEnumerable<string> indexes) : base(indexes) { }
    }

    public partial class RadGrid
    {
        public GridIndexCollection SelectedIndexes
        {
            get { return new GridIndexCollection(MasterTableView.GetSelectedItems().Select(i => i.ItemIndex.ToString())); }
        }
    }

    public partial class GridTableView
    {
        public GridColumn GetColumn(string uniqueName)
        {
            var column = RenderColumns.FirstOrDefault(c => c.UniqueName == uniqueName);
            if (column == null)
                throw new GridException("Cannot find a column with UniqueName '" + uniqueName + "'");
            return column;
        }
    }

    public partial class GridItemCollection
    {
        public int Length
        {
            get { return Count; }
        }
    }

    public partial class GridItem
    {
        /// <summary>The cell of the column.</summary>
        public TableCell this[GridColumn column]
        {
            get { return this[column.UniqueName]; }
        }

        /// <summary>The row's data key value; rows without keys have none.</summary>
        public object GetDataKeyValue(string keyName)
        {
            var editable = this as GridEditableItem;
            return editable == null ? null : editable.GetDataKeyValue(keyName);
        }
    }
}

namespace Telerik.Web.UI
{
    public partial class GridTableView
    {
        /// <summary>The content of the command row (CommandItemDisplay), instantiated in its first cell.</summary>
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridItem)), Browsable(false)]
        public ITemplate CommandItemTemplate { get; set; }
    }

    public partial class GridCommandItem
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (OwnerTableView.CommandItemTemplate != null && Cells.Count > 0)
                OwnerTableView.CommandItemTemplate.InstantiateIn(Cells[Cells.Count - 1]);
        }
    }
}

namespace Telerik.Web.UI
{
    /// <summary>Every page view is rendered, as in the browser: those not selected are hidden (display:none), so their fields still post.</summary>
    public partial class RadMultiPage
    {
        protected override void Render(HtmlTextWriter writer)
        {
            RenderBeginTag(writer);
            var selected = SelectedPageView;
            foreach (Control c in Controls)
            {
                var view = c as RadPageView;
                if (view != null && view != selected)
                    view.Style[HtmlTextWriterStyle.Display] = "none";
                c.RenderControl(writer);
            }
            RenderEndTag(writer);
        }
    }
}
