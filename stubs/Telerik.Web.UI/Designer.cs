// Stand-in for the Telerik Web UI control library, written for this project from how its pages call it: the load-test designer's tooltip manager and code block; list box selection, trees bound to data, toolbar split buttons (drop-downs) and the buttons inside drop-downs.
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

    public partial class RadListBox
    {
        public IList<RadListBoxItem> SelectedItems
        {
            get { return Items.Where(i => i.Selected).ToList(); }
        }

        public RadListBoxItem FindItemByValue(string value)
        {
            return Items.FindItemByValue(value);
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

namespace Telerik.Web.UI
{
    public partial class RadToolBarItem
    {
        /// <summary>A templated item's controls exist from the start, so they get their posted values and raise their events.</summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (ItemTemplate != null)
                EnsureChildControls();
        }

        /// <summary>An item's ID is also its "ID" attribute, by which toolbars find items.</summary>
        public override string ID
        {
            get { return base.ID; }
            set
            {
                base.ID = value;
                if (value != null)
                    Attributes["ID"] = value;
            }
        }
    }

    /// <summary>A split button holds buttons as a drop-down does (they post back to it with their index).</summary>
    public partial class RadToolBarSplitButton : RadToolBarDropDown
    {
    }

    public partial class RadToolBar
    {
        /// <summary>The toolbar's items and the buttons inside its drop-downs.</summary>
        public IList<RadToolBarItem> GetAllItems()
        {
            var all = new List<RadToolBarItem>();
            foreach (var item in Items)
            {
                all.Add(item);
                var container = item as RadToolBarDropDown;
                if (container != null)
                    all.AddRange(container.Buttons);
            }
            return all;
        }
    }
}

namespace Telerik.Web.UI
{
    public enum RadComboBoxDropDownAutoWidth
    {
        Disabled,
        Enabled
    }

    public partial class RadComboBox
    {
        /// <summary>Client script run when the choice changes (none runs here).</summary>
        public string OnClientSelectedIndexChanged { get; set; }
        public bool EnableItemCaching { get; set; }
        public RadComboBoxDropDownAutoWidth DropDownAutoWidth { get; set; }
    }

    /// <summary>In an edited or inserted row a bound column's cell holds a text box (TB_ + the column's UniqueName) with its value.</summary>
    public partial class GridBoundColumn
    {
        internal override void InitializeCell(TableCell cell, GridItem item)
        {
            if (item is GridDataItem && item.Edit && !string.IsNullOrEmpty(DataField))
                cell.Controls.Add(new TextBox { ID = "TB_" + UniqueName });
        }
    }

    public partial class GridEditableItem
    {
        /// <summary>The values typed in the row's text boxes, by data field.</summary>
        public void ExtractValues(System.Collections.IDictionary values)
        {
            var columns = OwnerTableView.RenderColumns;
            for (int i = 0; i < columns.Length && i < Cells.Count; i++)
            {
                var column = columns[i] as GridBoundColumn;
                var box = column == null ? null : Cells[i].FindControl("TB_" + column.UniqueName) as TextBox;
                if (box != null)
                    values[column.DataField] = box.Text.Length == 0 ? null : box.Text;
            }
        }

        /// <summary>The row's values as it was bound (its data keys).</summary>
        public System.Collections.IDictionary SavedOldValues
        {
            get { return new System.Collections.Hashtable(Keys); }
        }

        /// <summary>An edited row gets its values in text boxes once bound, and Update and Cancel links.</summary>
        protected override void OnDataBinding(EventArgs e)
        {
            base.OnDataBinding(e);
            if (!Edit || this is GridDataInsertItem)
                return;
            var columns = OwnerTableView.RenderColumns;
            for (int i = 0; i < columns.Length && i < Cells.Count; i++)
            {
                var column = columns[i] as GridBoundColumn;
                if (column == null || string.IsNullOrEmpty(column.DataField) || Cells[i].FindControl("TB_" + column.UniqueName) != null)
                    continue;
                var text = Cells[i].Text == "&nbsp;" ? "" : System.Web.HttpUtility.HtmlDecode(Cells[i].Text);
                Cells[i].Controls.Clear();
                Cells[i].Controls.Add(new TextBox { ID = "TB_" + column.UniqueName, Text = text });
            }
            AddEditLinks();
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (Edit && !(this is GridDataInsertItem) && DataItem == null)
                AddEditLinks();
        }

        private void AddEditLinks()
        {
            if (Cells.Count == 0 || FindControl("UpdateButton") != null)
                return;
            var last = Cells[Cells.Count - 1];
            last.Controls.Add(new LinkButton { ID = "UpdateButton", Text = "Update", CommandName = RadGrid.UpdateCommandName });
            last.Controls.Add(new LinkButton { ID = "CancelButton", Text = "Cancel", CommandName = RadGrid.CancelCommandName });
        }
    }

    /// <summary>The row of a grid's new item; Insert raises the grid's InsertCommand.</summary>
    public partial class GridDataInsertItem : GridDataItem, IPostBackEventHandler
    {
        public GridDataInsertItem(GridTableView ownerTableView)
            : base(ownerTableView, -1, -1, GridItemType.EditFormItem)
        {
            Edit = true;
        }

        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            if (eventArgument == "PerformInsert")
                OwnerTableView.OwnerGrid.RaiseInsertCommand(this);
            else
            {
                OwnerTableView.IsItemInserted = false;
                OwnerTableView.Rebind();
            }
        }

        internal sealed class Link : Control
        {
            private readonly string _argument, _text;

            public Link(string argument, string text)
            {
                _argument = argument;
                _text = text;
            }

            protected override void Render(HtmlTextWriter w)
            {
                var item = NamingContainer;
                w.AddAttribute(HtmlTextWriterAttribute.Href, Page.ClientScript.GetPostBackClientHyperlink(item, _argument));
                w.RenderBeginTag(HtmlTextWriterTag.A);
                w.WriteEncodedText(_text);
                w.RenderEndTag();
                w.Write(" ");
            }
        }
    }

    public partial class GridTableView
    {
        /// <summary>The grid shows a row for a new item.</summary>
        public bool IsItemInserted
        {
            get { return (bool)(ViewState["IsItemInserted"] ?? false); }
            set { ViewState["IsItemInserted"] = value; }
        }

        /// <summary>The new item's row (added after the header), or null when no item is inserted.</summary>
        public GridEditableItem GetInsertItem()
        {
            if (!IsItemInserted)
                return null;
            OwnerGrid.EnsureItems();
            var item = Table.Rows.OfType<GridDataInsertItem>().FirstOrDefault();
            if (item != null)
                return item;
            item = new GridDataInsertItem(this) { ID = "insert" };
            foreach (var column in RenderColumns)
            {
                var cell = new TableCell();
                item.Cells.Add(cell);
                column.InitializeCell(cell, item);
            }
            var last = item.Cells[item.Cells.Count - 1];
            last.Controls.Add(new GridDataInsertItem.Link("PerformInsert", "Insert"));
            last.Controls.Add(new GridDataInsertItem.Link("CancelInsert", "Cancel"));
            var header = Table.Rows.OfType<GridHeaderItem>().FirstOrDefault();
            Table.Rows.AddAt(header == null ? 0 : Table.Rows.GetRowIndex(header) + 1, item);
            return item;
        }

        public void ClearEditItems()
        {
            foreach (var item in Items)
                item.Edit = false;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            GetInsertItem();
        }
    }

    public partial class RadGrid
    {
        public event GridCommandEventHandler InsertCommand;

        /// <summary>Raises ItemCommand and InsertCommand for the new item; unless canceled the new row closes and the grid binds again.</summary>
        internal void RaiseInsertCommand(GridEditableItem item)
        {
            var e = new GridCommandEventArgs(item, item, new CommandEventArgs("PerformInsert", ""));
            var itemCommand = ItemCommand;
            if (itemCommand != null)
                itemCommand(this, e);
            if (e.Canceled)
                return;
            var insertCommand = InsertCommand;
            if (insertCommand != null)
                insertCommand(this, e);
            if (e.Canceled)
                return;
            MasterTableView.IsItemInserted = false;
            Rebind();
        }
    }
}
