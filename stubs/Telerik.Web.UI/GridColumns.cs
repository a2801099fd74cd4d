// Stand-in for the Telerik Web UI control library, written for this project from how its pages call it.
// Grid columns, items and event arguments. Every grid row (header, data, filter, footer...) starts with two
// structural cells that are not rendered (the expand and row-indicator columns), so the first declared
// column is Cells[2]; item["UniqueName"] finds a column's cell by its UniqueName.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    /// <summary>
    /// Declares the grid's enums, column types, row types, event argument classes and handler
    /// delegates. When a column is added to a GridColumnCollection, its OwnerTableView is set to
    /// the collection's owner. A row's indexer uses that view's RenderColumns to map a UniqueName
    /// to a cell by position. Columns create a cell's controls in InitializeCell and fill them from
    /// a data item through DataBinder.Eval in BindCell. A CommandEventArgs bubbling up from a
    /// control inside a row is wrapped by that row in a GridCommandEventArgs carrying the row and
    /// the source, and the row then passes it on upward. SaveState and LoadState exchange a
    /// column's settings as an object array whose slots must stay in the same order.
    /// </summary>
    public enum GridItemType
    {
        Item, AlternatingItem, Header, Footer, Pager, SelectedItem, EditItem, EditFormItem, FilteringItem,
        CommandItem, NoRecordsItem, NestedView, GroupHeader, GroupFooter, Unknown
    }

    public enum GridTableLayout { Auto, Fixed }
    public enum GridChildLoadMode { ServerBind, ServerOnDemand, Client, Conditional }
    public enum GridSortOrder { None, Ascending, Descending }
    public enum GridCommandItemDisplay { None, Top, Bottom, TopAndBottom }
    public enum GridRebindReason { InitialLoad, PostBackEvent, ExplicitRebind, PostbackViewStateNotPersisted, DetailTableBinding }

    public abstract partial class GridColumn
    {
        private string _uniqueName;

        public virtual string UniqueName { get { return _uniqueName ?? ""; } set { _uniqueName = value; } }
        public string HeaderText { get; set; }
        public bool Visible { get; set; } = true;
        public bool Display { get; set; } = true;
        public bool AllowFiltering { get; set; } = true;
        public bool AllowSorting { get; set; } = true;
        public string SortExpression { get; set; }
        public Type DataType { get; set; }
        public GridTableView OwnerTableView { get; internal set; }
        public bool IsStructure { get; protected set; }
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TableItemStyle HeaderStyle { get; } = new TableItemStyle();

        internal TextBox FilterBox { get; set; }
        private string _filterValue;

        /// <summary>The text typed in this column's filter box (or set by code).</summary>
        public string CurrentFilterValue
        {
            get { return FilterBox != null ? FilterBox.Text : _filterValue ?? ""; }
            set { _filterValue = value; if (FilterBox != null) FilterBox.Text = value; }
        }

        /// <summary>The field used to sort and filter this column.</summary>
        internal virtual string DataFieldForData { get { return SortExpression; } }

        internal virtual void InitializeCell(TableCell cell, GridItem item) { }
        internal virtual void BindCell(TableCell cell, GridItem item, object dataItem) { }

        internal object[] SaveState() { return new object[] { HeaderText, Visible, Display, CurrentFilterValue, DataType == null ? null : DataType.AssemblyQualifiedName }; }

        internal void LoadState(object[] s)
        {
            HeaderText = (string)s[0]; Visible = (bool)s[1]; Display = (bool)s[2]; CurrentFilterValue = (string)s[3];
            if (s[4] != null) DataType = Type.GetType((string)s[4]);
        }
    }

    public partial class GridExpandColumn : GridColumn
    {
        public GridExpandColumn() { IsStructure = true; UniqueName = "ExpandColumn"; Visible = false; }
    }

    public partial class GridRowIndicatorColumn : GridColumn
    {
        public GridRowIndicatorColumn() { IsStructure = true; UniqueName = "RowIndicator"; Visible = false; }
    }

    public partial class GridBoundColumn : GridColumn
    {
        public string DataField { get; set; }
        public string DataFormatString { get; set; }
        public bool HtmlEncode { get; set; }
        public override string UniqueName { get { return string.IsNullOrEmpty(base.UniqueName) ? DataField ?? "" : base.UniqueName; } set { base.UniqueName = value; } }
        internal override string DataFieldForData { get { return string.IsNullOrEmpty(SortExpression) ? DataField : SortExpression; } }

        internal override void BindCell(TableCell cell, GridItem item, object dataItem)
        {
            if (string.IsNullOrEmpty(DataField)) return;
            object value = DataBinder.Eval(dataItem, DataField);
            string text = value == null || value is DBNull ? "" : string.IsNullOrEmpty(DataFormatString)
                ? Convert.ToString(value, CultureInfo.CurrentCulture) : string.Format(CultureInfo.CurrentCulture, DataFormatString, value);
            if (HtmlEncode) text = HttpUtility.HtmlEncode(text);
            cell.Text = text.Length == 0 ? "&nbsp;" : text;
        }
    }

    public partial class GridTemplateColumn : GridColumn
    {
        public string DataField { get; set; }
        internal override string DataFieldForData { get { return string.IsNullOrEmpty(SortExpression) ? DataField : SortExpression; } }

        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridItem)), Browsable(false)]
        public ITemplate ItemTemplate { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridItem)), Browsable(false)]
        public ITemplate EditItemTemplate { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridItem)), Browsable(false)]
        public ITemplate HeaderTemplate { get; set; }

        internal override void InitializeCell(TableCell cell, GridItem item)
        {
            var template = item is GridHeaderItem ? HeaderTemplate
                : item is GridDataItem ? (item.Edit && EditItemTemplate != null ? EditItemTemplate : ItemTemplate) : null;
            if (template != null) template.InstantiateIn(cell);
        }
    }

    /// <summary>A link per row that raises the grid's ItemCommand (and Edit/Update/Delete/Select handling).</summary>
    public partial class GridButtonColumn : GridColumn
    {
        public string CommandName { get; set; }
        public string CommandArgument { get; set; }
        public string Text { get; set; }
        public string DataTextField { get; set; }
        /// <summary>
        /// Stored but never read in this stub, so every button is a LinkButton showing Text. In
        /// Telerik, ImageUrl is the image shown when ButtonType is ImageButton.
        /// </summary>
        public string ImageUrl { get; set; }

        internal override void InitializeCell(TableCell cell, GridItem item)
        {
            if (!(item is GridDataItem)) return;
            var b = new LinkButton { ID = "btn" + UniqueName, CommandName = CommandName, CommandArgument = CommandArgument, Text = Text, CausesValidation = false };
            cell.Controls.Add(b);
        }

        internal override void BindCell(TableCell cell, GridItem item, object dataItem)
        {
            if (!string.IsNullOrEmpty(DataTextField) && cell.Controls.Count > 0)
                ((LinkButton)cell.Controls[0]).Text = Convert.ToString(DataBinder.Eval(dataItem, DataTextField));
        }
    }

    /// <summary>A check box per row; checked rows are the grid's selected items.</summary>
    public partial class GridClientSelectColumn : GridColumn
    {
        public override string UniqueName { get { return string.IsNullOrEmpty(base.UniqueName) ? "ClientSelectColumn" : base.UniqueName; } set { base.UniqueName = value; } }
    }

    public partial class GridColumnCollection : Collection<GridColumn>
    {
        private readonly GridTableView _owner;
        internal GridColumnCollection(GridTableView owner) { _owner = owner; }

        protected override void InsertItem(int index, GridColumn item) { item.OwnerTableView = _owner; base.InsertItem(index, item); }

        public GridColumn FindByUniqueName(string uniqueName)
        {
            var c = FindByUniqueNameSafe(uniqueName);
            if (c == null) throw new GridException("Cannot find a column with UniqueName '" + uniqueName + "'");
            return c;
        }

        public GridColumn FindByUniqueNameSafe(string uniqueName) { return this.FirstOrDefault(c => c.UniqueName == uniqueName); }
    }

    public partial class GridException : Exception
    {
        public GridException(string message) : base(message) { }
    }

    /// <summary>A grid row. Items are naming containers, so template controls keep their IDs per row.</summary>
    public abstract partial class GridItem : TableRow, INamingContainer
    {
        protected GridItem(GridTableView ownerTableView, int itemIndex, int dataSetIndex, GridItemType itemType)
        {
            OwnerTableView = ownerTableView; ItemIndex = itemIndex; DataSetIndex = dataSetIndex; ItemType = itemType;
        }

        public GridTableView OwnerTableView { get; private set; }
        public int ItemIndex { get; private set; }
        public int DataSetIndex { get; private set; }
        public GridItemType ItemType { get; private set; }
        /// <summary>
        /// Always the plain ItemIndex as text in this stub. Telerik builds a hierarchical index
        /// that includes the parent items' indexes for rows inside detail tables.
        /// </summary>
        public string ItemIndexHierarchical { get { return ItemIndex.ToString(); } }
        public object DataItem { get; set; }
        public virtual bool Selected { get; set; }
        public bool Expanded { get; set; }
        public virtual bool Edit { get; set; }
        public bool IsInEditMode { get { return Edit; } }

        /// <summary>The cell of the column with this UniqueName.</summary>
        public TableCell this[string columnUniqueName]
        {
            get
            {
                var columns = OwnerTableView.RenderColumns;
                for (int i = 0; i < columns.Length && i < Cells.Count; i++)
                    if (columns[i].UniqueName == columnUniqueName) return Cells[i];
                throw new GridException("Cannot find a cell bound to column name '" + columnUniqueName + "'");
            }
        }

        protected override bool OnBubbleEvent(object source, EventArgs args)
        {
            var command = args as CommandEventArgs;
            if (command == null || args is GridCommandEventArgs) return false;
            RaiseBubbleEvent(this, new GridCommandEventArgs(this, source, command));
            return true;
        }
    }

    public abstract partial class GridEditableItem : GridItem
    {
        internal readonly Dictionary<string, object> Keys = new Dictionary<string, object>();

        protected GridEditableItem(GridTableView owner, int itemIndex, int dataSetIndex, GridItemType itemType) : base(owner, itemIndex, dataSetIndex, itemType) { }

        public object GetDataKeyValue(string keyName)
        {
            object value;
            return Keys.TryGetValue(keyName, out value) ? value : null;
        }
    }

    public partial class GridDataItem : GridEditableItem
    {
        public GridDataItem(GridTableView ownerTableView, int itemIndex, int dataSetIndex, GridItemType itemType)
            : base(ownerTableView, itemIndex, dataSetIndex, itemType) { }
    }

    public partial class GridHeaderItem : GridItem
    {
        public GridHeaderItem(GridTableView owner) : base(owner, -1, -1, GridItemType.Header) { }
    }

    public partial class GridFooterItem : GridItem
    {
        public GridFooterItem(GridTableView owner) : base(owner, -1, -1, GridItemType.Footer) { }
    }

    public partial class GridPagerItem : GridItem
    {
        public GridPagerItem(GridTableView owner) : base(owner, -1, -1, GridItemType.Pager) { }
    }

    public partial class GridCommandItem : GridItem
    {
        public GridCommandItem(GridTableView owner) : base(owner, -1, -1, GridItemType.CommandItem) { }
    }

    public partial class GridNoRecordsItem : GridItem
    {
        public GridNoRecordsItem(GridTableView owner) : base(owner, -1, -1, GridItemType.NoRecordsItem) { }
    }

    /// <summary>The row of filter boxes: each filterable column's cell holds a TextBox (a RadNumericTextBox for numbers).</summary>
    public partial class GridFilteringItem : GridItem
    {
        public GridFilteringItem(GridTableView owner) : base(owner, -1, -1, GridItemType.FilteringItem) { }
    }

    /// <summary>Holds detail tables of a hierarchical grid; this grid binds no detail tables, so none is ever created.</summary>
    public partial class GridNestedViewItem : GridItem
    {
        public GridNestedViewItem(GridTableView owner) : base(owner, -1, -1, GridItemType.NestedView) { }
        public GridTableView[] NestedTableViews { get; } = new GridTableView[0];
    }

    public partial class GridItemCollection : List<GridItem>
    {
        public GridItemCollection() { }
        public GridItemCollection(IEnumerable<GridItem> items) : base(items) { }
    }

    public partial class GridDataItemCollection : List<GridDataItem>
    {
        public GridDataItemCollection(IEnumerable<GridDataItem> items) : base(items) { }
    }

    public partial class GridItemEventArgs : EventArgs
    {
        public GridItemEventArgs(GridItem item) { Item = item; }
        public GridItem Item { get; private set; }
        public bool Canceled { get; set; }
    }

    public partial class GridNeedDataSourceEventArgs : EventArgs
    {
        public GridNeedDataSourceEventArgs(GridRebindReason reason) { RebindReason = reason; }
        public GridRebindReason RebindReason { get; private set; }
    }

    public partial class GridCommandEventArgs : CommandEventArgs
    {
        public GridCommandEventArgs(GridItem item, object commandSource, CommandEventArgs originalArgs) : base(originalArgs)
        {
            Item = item; CommandSource = commandSource;
        }
        public GridItem Item { get; private set; }
        public object CommandSource { get; private set; }
        public bool Canceled { get; set; }
    }

    public partial class GridPageChangedEventArgs : GridCommandEventArgs
    {
        public GridPageChangedEventArgs(GridItem item, object source, int newPageIndex)
            : base(item, source, new CommandEventArgs(RadGrid.PageCommandName, newPageIndex)) { NewPageIndex = newPageIndex; }
        public int NewPageIndex { get; private set; }
    }

    public partial class GridSortCommandEventArgs : GridCommandEventArgs
    {
        public GridSortCommandEventArgs(GridItem item, object source, string sortExpression, GridSortOrder oldOrder, GridSortOrder newOrder)
            : base(item, source, new CommandEventArgs(RadGrid.SortCommandName, sortExpression))
        {
            SortExpression = sortExpression; OldSortOrder = oldOrder; NewSortOrder = newOrder;
        }
        public string SortExpression { get; private set; }
        public GridSortOrder OldSortOrder { get; private set; }
        public GridSortOrder NewSortOrder { get; private set; }
    }

    public partial class GridColumnCreatedEventArgs : EventArgs
    {
        public GridColumnCreatedEventArgs(GridColumn column, GridTableView ownerTableView) { Column = column; OwnerTableView = ownerTableView; }
        public GridColumn Column { get; private set; }
        public GridTableView OwnerTableView { get; private set; }
    }

    public partial class GridPdfExportingArgs : EventArgs
    {
        public GridPdfExportingArgs(string rawHtml) { RawHTML = rawHtml; }
        public string RawHTML { get; set; }
    }

    public partial class GridDragDropEventArgs : EventArgs
    {
        public GridDragDropEventArgs(IList<GridDataItem> draggedItems, GridDataItem destination, string htmlElement)
        {
            DraggedItems = draggedItems; DestDataItem = destination; HtmlElement = htmlElement;
        }
        public IList<GridDataItem> DraggedItems { get; private set; }
        public GridDataItem DestDataItem { get; private set; }
        public string HtmlElement { get; private set; }
    }

    public delegate void GridItemEventHandler(object sender, GridItemEventArgs e);
    public delegate void GridNeedDataSourceEventHandler(object sender, GridNeedDataSourceEventArgs e);
    public delegate void GridCommandEventHandler(object sender, GridCommandEventArgs e);
    public delegate void GridPageChangedEventHandler(object sender, GridPageChangedEventArgs e);
    public delegate void GridSortCommandEventHandler(object sender, GridSortCommandEventArgs e);
    public delegate void GridColumnCreatedEventHandler(object sender, GridColumnCreatedEventArgs e);
    public delegate void OnGridPdfExportingEventHandler(object sender, GridPdfExportingArgs e);
    public delegate void GridDragDropEventHandler(object sender, GridDragDropEventArgs e);
}
