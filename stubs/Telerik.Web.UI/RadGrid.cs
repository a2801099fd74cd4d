// Stand-in for the Telerik Web UI control library, written for this project from how its pages call it.
// Postback: __EVENTTARGET = grid UniqueID, __EVENTARGUMENT = "<Command>:<argument>": Page:<page index>,
// Sort:<column UniqueName>, Filter:<column UniqueName>, Select:<item index>, RowClick:<item index>,
// Edit|Update|Cancel|Delete:<item index>, RowDrop:<item index>,<item index>...:<destination item index>,
// ExportToExcel|ExportToWord|ExportToCsv|ExportToPdf, RebindGrid. Each raises ItemCommand first, then its
// own event (PageIndexChanged, SortCommand, SelectedIndexChanged, UpdateCommand...) and, unless canceled,
// rebinds (raising NeedDataSource). Buttons in template cells bubble their CommandName the same way.
// Row selection is posted as "<grid UniqueID>$selected" = comma-separated item indexes of the current page
// (rendered as a check box per row when ClientSettings.Selecting.AllowRowSelect, else a hidden field), with
// "<grid UniqueID>$rows" present whenever the grid was rendered. A grid with no rows yet binds itself through
// NeedDataSource when it loads visible (or at PreRender); on postbacks its rows (cell texts, data keys,
// selection, edit state, paging) come back from view state. Exports write the grid's rows as a file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public partial class GridClientEvents
    {
        /// <summary>
        /// None of these handler names is rendered or called anywhere in this stub, so no client
        /// script runs on row selection, hover, drag, context menu, pop-up or column resizing,
        /// unlike Telerik, where the client-side grid calls the named JavaScript functions on those
        /// events.
        /// </summary>
        public string OnRowSelecting { get; set; }
        public string OnRowSelected { get; set; }
        public string OnRowDeselected { get; set; }
        public string OnRowMouseOver { get; set; }
        public string OnRowMouseOut { get; set; }
        public string OnRowDropping { get; set; }
        public string OnRowDragStarted { get; set; }
        public string OnRowContextMenu { get; set; }
        public string OnPopUpShowing { get; set; }
        public string OnColumnResizing { get; set; }
    }

    public partial class GridSelectingSettings { public bool AllowRowSelect { get; set; } }

    public partial class GridScrollingSettings
    {
        /// <summary>
        /// These scrolling settings are stored but never read when rendering, so this stub always
        /// shows the whole table at its full height, unlike Telerik, which renders a scrollable
        /// area ScrollHeight high and can keep the headers static.
        /// </summary>
        public bool AllowScroll { get; set; }
        public bool UseStaticHeaders { get; set; }
        public Unit ScrollHeight { get; set; }
    }

    public partial class GridClientSettings
    {
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridSelectingSettings Selecting { get; } = new GridSelectingSettings();
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridScrollingSettings Scrolling { get; } = new GridScrollingSettings();
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridClientEvents ClientEvents { get; } = new GridClientEvents();
        public bool EnablePostBackOnRowClick { get; set; }
        /// <summary>
        /// This flag is never read and no drag script is rendered in this stub, so RowDrop is
        /// raised only when a posted argument of the form RowDrop:... reaches RaisePostBackEvent,
        /// unlike Telerik, where rows dragged in the browser raise it.
        /// </summary>
        public bool AllowRowsDragDrop { get; set; }
    }

    public enum GridExcelExportFormat { Html, ExcelML, Biff, Xlsx }

    public partial class GridExcelSettings { public GridExcelExportFormat Format { get; set; } }

    public partial class GridPdfSettings
    {
        public enum GridPdfBorderType { NoBorder, AllBorders, OnlyOuterBorder }
        public enum GridPdfBorderStyle { Solid, Dashed, Dotted }
        public string PageTitle { get; set; }
        public Unit PageWidth { get; set; }
        public Unit PageHeight { get; set; }
        /// <summary>
        /// SimplePdf never reads the border type, style or colour, so exported pages carry no
        /// borders in this stub, unlike Telerik, whose PDF export applies them.
        /// </summary>
        public GridPdfBorderType BorderType { get; set; }
        public GridPdfBorderStyle BorderStyle { get; set; }
        public System.Drawing.Color BorderColor { get; set; }
    }

    public partial class GridExportSettings
    {
        public bool IgnorePaging { get; set; }
        public bool OpenInNewWindow { get; set; }
        public bool ExportOnlyData { get; set; }
        public string FileName { get; set; }
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridExcelSettings Excel { get; } = new GridExcelSettings();
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridPdfSettings Pdf { get; } = new GridPdfSettings();
    }

    public partial class GridPagerStyle
    {
        /// <summary>{0} page, {1} page count, {2} first item, {3} last item, {4} page links, {5} item count.</summary>
        public string PagerTextFormat { get; set; }
    }

    public partial class GridEditFormSettings { public string CaptionFormatString { get; set; } }

    public partial class GridCommandItemSettings
    {
        public bool ShowExportToExcelButton { get; set; }
        public bool ShowExportToWordButton { get; set; }
        public bool ShowExportToCsvButton { get; set; }
        public bool ShowExportToPdfButton { get; set; }
    }

    /// <summary>The table of a grid. Controls[0] is the Table whose rows are the grid's items.</summary>
    [ParseChildren(true), PersistChildren(false)]
    public partial class GridTableView : WebControl, INamingContainer
    {
        internal readonly GridTable Table = new GridTable();
        internal readonly List<GridColumn> AutoColumns = new List<GridColumn>();
        private GridColumnCollection _columns;
        private GridColumn[] _structure;

        public GridTableView() : base(HtmlTextWriterTag.Div) { }

        internal GridTableView(RadGrid owner) : this() { OwnerGrid = owner; Controls.Add(Table); }

        public RadGrid OwnerGrid { get; internal set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridColumnCollection Columns { get { return _columns ?? (_columns = new GridColumnCollection(this)); } }

        [TypeConverter(typeof(StringArrayConverter))]
        public string[] DataKeyNames { get; set; } = new string[0];

        public string Name { get; set; }
        public string NoMasterRecordsText { get; set; } = "No records to display.";
        public bool? AutoGenerateColumns { get; set; }
        public GridTableLayout TableLayout { get; set; }
        public GridChildLoadMode HierarchyLoadMode { get; set; }
        public GridCommandItemDisplay CommandItemDisplay { get; set; }
        /// <summary>
        /// Always false, as this stub has no detail tables, unlike Telerik, where it is true when
        /// the table view declares detail tables.
        /// </summary>
        public bool HasDetailTables { get { return false; } }
        public GridDataItem ParentItem { get { return null; } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridPagerStyle PagerStyle { get; } = new GridPagerStyle();
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridEditFormSettings EditFormSettings { get; } = new GridEditFormSettings();
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridCommandItemSettings CommandItemSettings { get; } = new GridCommandItemSettings();

        public string FilterExpression
        {
            get { return (string)ViewState["FilterExpression"] ?? ""; }
            set { ViewState["FilterExpression"] = value; }
        }

        public int CurrentPageIndex { get { return OwnerGrid.CurrentPageIndex; } set { OwnerGrid.CurrentPageIndex = value; } }
        public int PageSize { get { return OwnerGrid.PageSize; } set { OwnerGrid.PageSize = value; } }
        public int PageCount { get { return OwnerGrid.PageCount; } }

        /// <summary>The structural columns, the declared columns, then the auto-generated ones: one per cell.</summary>
        public GridColumn[] RenderColumns
        {
            get
            {
                if (_structure == null) _structure = new GridColumn[] { new GridExpandColumn(), new GridRowIndicatorColumn() };
                return _structure.Concat(Columns).Concat(AutoColumns).ToArray();
            }
        }

        public GridColumn[] AutoGeneratedColumns { get { return AutoColumns.ToArray(); } }

        public GridDataItemCollection Items { get { OwnerGrid.EnsureItems(); return new GridDataItemCollection(Table.Rows.OfType<GridDataItem>().Where(i => i.ItemIndex >= 0)); } }

        public GridItem[] GetItems(params GridItemType[] types)
        {
            OwnerGrid.EnsureItems();
            return Table.Rows.OfType<GridItem>().Where(i => types.Contains(i.ItemType)).ToArray();
        }

        public GridItemCollection GetSelectedItems() { return new GridItemCollection(Items.Where(i => i.Selected)); }
        public void ClearSelectedItems() { foreach (var i in Items) i.Selected = false; }

        /// <summary>The data key values of each item, by item index.</summary>
        public IList<Hashtable> DataKeyValues
        {
            get { return Items.OrderBy(i => i.ItemIndex).Select(i => new Hashtable(i.Keys)).ToList(); }
        }

        public GridDataItem FindItemByKeyValue(string keyName, object keyValue)
        {
            return Items.FirstOrDefault(i => Equals(i.GetDataKeyValue(keyName), keyValue) || Convert.ToString(i.GetDataKeyValue(keyName)) == Convert.ToString(keyValue));
        }

        public void Rebind() { OwnerGrid.Rebind(); }
        public void ExportToExcel() { OwnerGrid.Export(RadGrid.ExportToExcelCommandName); }
        public void ExportToPdf() { OwnerGrid.Export(RadGrid.ExportToPdfCommandName); }

        internal object SaveColumns() { return RenderColumns.Skip(2).Select(c => (object)c.SaveState()).ToArray(); }

        internal void LoadColumns(object state, string[] autoFields)
        {
            AutoColumns.Clear();
            foreach (var f in autoFields) AutoColumns.Add(new GridBoundColumn { DataField = f, HeaderText = f, OwnerTableView = this });
            var columns = RenderColumns.Skip(2).ToArray();
            var saved = (object[])state;
            for (int i = 0; i < columns.Length && i < saved.Length; i++) columns[i].LoadState((object[])saved[i]);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (TableLayout == GridTableLayout.Fixed) Table.Style["table-layout"] = "fixed";
            if (OwnerGrid.GridLines != GridLines.None) { Table.GridLines = OwnerGrid.GridLines; Table.BorderWidth = 1; }
            Table.Width = Unit.Percentage(100);
            base.Render(writer);
        }
    }

    internal class GridTable : Table
    {
        internal void ClearRows() { Rows.Clear(); ClearChildViewState(); }
    }

    [ParseChildren(true), PersistChildren(false)]
    public partial class RadGrid : RadWebControl, INamingContainer, IPostBackEventHandler, IPostBackDataHandler
    {
        public const string PageCommandName = "Page";
        public const string SortCommandName = "Sort";
        public const string FilterCommandName = "Filter";
        public const string SelectCommandName = "Select";
        public const string EditCommandName = "Edit";
        public const string UpdateCommandName = "Update";
        public const string CancelCommandName = "Cancel";
        public const string DeleteCommandName = "Delete";
        public const string RebindGridCommandName = "RebindGrid";
        public const string ExportToExcelCommandName = "ExportToExcel";
        public const string ExportToWordCommandName = "ExportToWord";
        public const string ExportToCsvCommandName = "ExportToCsv";
        public const string ExportToPdfCommandName = "ExportToPdf";

        private readonly GridTableView _master;
        private bool _bound, _selectionChanged;
        private int _restoreCount = -1;
        private object[] _restoreKeys;
        private int[] _restoreSelected, _restoreEdit;
        private List<string> _autoFields = new List<string>();

        public RadGrid()
        {
            _master = new GridTableView(this) { ID = "ctl00" };
            Controls.Add(_master);
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridTableView MasterTableView { get { return _master; } }
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridClientSettings ClientSettings { get; } = new GridClientSettings();
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridExportSettings ExportSettings { get; } = new GridExportSettings();
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TableItemStyle HeaderStyle { get; } = new TableItemStyle();

        public GridColumnCollection Columns { get { return _master.Columns; } }
        public object DataSource { get; set; }
        public bool AutoGenerateColumns { get; set; } = true;
        public bool AllowPaging { get; set; }
        public bool AllowSorting { get; set; }
        public bool AllowFilteringByColumn { get; set; }
        public bool AllowMultiRowSelection { get; set; }
        public bool ShowFooter { get; set; }
        public bool ShowStatusBar { get; set; }
        public GridLines GridLines { get; set; } = GridLines.Both;
        public CultureInfo Culture { get; set; }

        public int PageSize
        {
            get { return (int)(ViewState["PageSize"] ?? 10); }
            set { ViewState["PageSize"] = value; }
        }

        public int CurrentPageIndex
        {
            get { return (int)(ViewState["CurrentPageIndex"] ?? 0); }
            set { ViewState["CurrentPageIndex"] = value; }
        }

        private int ItemCount
        {
            get { return (int)(ViewState["ItemCount"] ?? 0); }
            set { ViewState["ItemCount"] = value; }
        }

        private string SortField { get { return (string)ViewState["SortField"]; } set { ViewState["SortField"] = value; } }
        private GridSortOrder SortOrder { get { return (GridSortOrder)(ViewState["SortOrder"] ?? GridSortOrder.None); } set { ViewState["SortOrder"] = value; } }

        public int PageCount { get { return AllowPaging && PageSize > 0 ? Math.Max(1, (ItemCount + PageSize - 1) / PageSize) : 1; } }

        public GridDataItemCollection Items { get { return _master.Items; } }
        public GridItemCollection SelectedItems { get { return _master.GetSelectedItems(); } }
        public GridItemCollection EditItems { get { return new GridItemCollection(Items.Where(i => i.Edit)); } }

        public event GridNeedDataSourceEventHandler NeedDataSource;
        public event GridItemEventHandler ItemCreated;
        public event GridItemEventHandler ItemDataBound;
        public event GridCommandEventHandler ItemCommand;
        public event GridCommandEventHandler EditCommand;
        public event GridCommandEventHandler UpdateCommand;
        public event GridCommandEventHandler CancelCommand;
        public event GridCommandEventHandler DeleteCommand;
        public event GridPageChangedEventHandler PageIndexChanged;
        public event GridSortCommandEventHandler SortCommand;
        public event GridColumnCreatedEventHandler ColumnCreated;
        public event OnGridPdfExportingEventHandler PdfExporting;
        public event GridDragDropEventHandler RowDrop;
        public event EventHandler SelectedIndexChanged;
        public event EventHandler DataBound;

        /// <summary>Raises NeedDataSource (when handled) and binds again.</summary>
        public void Rebind()
        {
            NeedDataSource?.Invoke(this, new GridNeedDataSourceEventArgs(_bound || Page == null || Page.IsPostBack ? GridRebindReason.ExplicitRebind : GridRebindReason.InitialLoad));
            DataBind();
        }

        public override void DataBind()
        {
            OnDataBinding(EventArgs.Empty);
            EnsureItems();
            var keep = Items.ToDictionary(i => i.ItemIndex);
            _master.Table.ClearRows();
            var data = FilterAndSort(Enumerate(DataSource));
            if (_master.Columns.Count == 0 && (_master.AutoGenerateColumns ?? AutoGenerateColumns)) GenerateColumns(data);
            ItemCount = data.Count;
            bool paging = AllowPaging && PageSize > 0 && !_exportAll;
            if (CurrentPageIndex >= PageCount) CurrentPageIndex = PageCount - 1;
            if (CurrentPageIndex < 0) CurrentPageIndex = 0;
            int first = paging ? CurrentPageIndex * PageSize : 0;
            var page = data.Skip(first).Take(paging ? PageSize : int.MaxValue).ToList();
            CreateItems(page.Count, i =>
            {
                GridDataItem old;
                keep.TryGetValue(i, out old);
                return new object[] { page[i], first + i, false, old != null && old.Edit };
            }, data);
            _bound = true;
            DataBound?.Invoke(this, EventArgs.Empty);
        }

        internal void EnsureItems() { EnsureChildControls(); }

        protected override void CreateChildControls()
        {
            // Rebuilds the rows saved in view state; the controls' own state fills them in.
            if (_restoreCount < 0) return;
            int count = _restoreCount;
            _restoreCount = -1;
            CreateItems(count, i => new object[] { null, i, _restoreSelected.Contains(i), _restoreEdit.Contains(i), i < _restoreKeys.Length ? _restoreKeys[i] : null }, null);
        }

        /// <summary>Creates the rows; row data is {dataItem, dataSetIndex, selected, edit}.</summary>
        private void CreateItems(int count, Func<int, object[]> row, List<object> data)
        {
            var columns = _master.RenderColumns;
            if (data != null && data.Count > 0)
                foreach (var c in columns.OfType<GridBoundColumn>().Where(c => c.DataType == null && !string.IsNullOrEmpty(c.DataField)))
                {
                    var v = SafeEval(data[0], c.DataField);
                    if (v != null) c.DataType = v.GetType();
                }
            if (_master.CommandItemDisplay == GridCommandItemDisplay.Top || _master.CommandItemDisplay == GridCommandItemDisplay.TopAndBottom)
                AddItem(new GridCommandItem(_master), columns, null);
            AddItem(new GridHeaderItem(_master), columns, null);
            if (AllowFilteringByColumn) AddItem(new GridFilteringItem(_master), columns, null);
            for (int i = 0; i < count; i++)
            {
                var r = row(i);
                var item = new GridDataItem(_master, i, (int)r[1], i % 2 == 0 ? GridItemType.Item : GridItemType.AlternatingItem)
                {
                    Selected = (bool)r[2], Edit = (bool)r[3]
                };
                // Rows rebuilt from view state have their data keys before ItemCreated.
                var keys = r.Length > 4 ? r[4] as object[] : null;
                for (int k = 0; keys != null && k < keys.Length && k < _master.DataKeyNames.Length; k++) item.Keys[_master.DataKeyNames[k]] = keys[k];
                AddItem(item, columns, r[0]);
            }
            if (count == 0) AddItem(new GridNoRecordsItem(_master), columns, null);
            if (ShowFooter) AddItem(new GridFooterItem(_master), columns, null);
            if (AllowPaging) AddItem(new GridPagerItem(_master), columns, null);
            if (_master.CommandItemDisplay == GridCommandItemDisplay.Bottom || _master.CommandItemDisplay == GridCommandItemDisplay.TopAndBottom)
                AddItem(new GridCommandItem(_master), columns, null);
        }

        private void AddItem(GridItem item, GridColumn[] columns, object dataItem)
        {
            item.ID = "r" + _master.Table.Rows.Count;
            foreach (var column in columns)
            {
                var cell = item is GridHeaderItem ? (TableCell)new GridTableHeaderCell() : new GridTableCell();
                item.Cells.Add(cell);
                if (item is GridFilteringItem && column.AllowFiltering && !column.IsStructure && !(column is GridClientSelectColumn))
                {
                    var t = column.DataType;
                    bool numeric = t != null && (t.IsPrimitive && t != typeof(bool) || t == typeof(decimal));
                    var box = numeric ? new RadNumericTextBox() : new TextBox();
                    box.ID = "Filter_" + column.UniqueName;
                    cell.Controls.Add(box);
                    column.FilterBox = box;
                }
                else column.InitializeCell(cell, item);
            }
            _master.Table.Rows.Add(item);
            // A bound row has its data keys before ItemCreated, as a rebuilt one does.
            if (dataItem != null)
                foreach (var key in _master.DataKeyNames) ((GridEditableItem)item).Keys[key] = SafeEval(dataItem, key);
            ItemCreated?.Invoke(this, new GridItemEventArgs(item));
            if (dataItem == null) { if (item is GridFooterItem) ItemDataBound?.Invoke(this, new GridItemEventArgs(item)); return; }
            item.DataItem = dataItem;
            for (int i = 0; i < columns.Length; i++) columns[i].BindCell(item.Cells[i], item, dataItem);
            item.DataBind();
            ItemDataBound?.Invoke(this, new GridItemEventArgs(item));
        }

        private static object SafeEval(object o, string field)
        {
            try { return DataBinder.Eval(o, field); } catch (HttpException) { return null; }
        }

        private static List<object> Enumerate(object source)
        {
            if (source is DataSet) source = ((DataSet)source).Tables.Count > 0 ? ((DataSet)source).Tables[0] : null;
            var list = source is IListSource ? ((IListSource)source).GetList() : source as IEnumerable;
            return list == null || source is string ? new List<object>() : list.Cast<object>().ToList();
        }

        private void GenerateColumns(List<object> data)
        {
            var fields = new List<string>();
            if (data.Count > 0)
                foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(data[0]))
                {
                    var t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                    if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime) || t == typeof(Guid) || t == typeof(TimeSpan))
                        fields.Add(p.Name);
                }
            if (fields.SequenceEqual(_autoFields) && _master.AutoColumns.Count == fields.Count) return;
            _autoFields = fields;
            _master.AutoColumns.Clear();
            foreach (var f in fields)
            {
                var column = new GridBoundColumn { DataField = f, HeaderText = f, OwnerTableView = _master };
                _master.AutoColumns.Add(column);
                ColumnCreated?.Invoke(this, new GridColumnCreatedEventArgs(column, _master));
            }
        }

        /// <summary>
        /// Applies MasterTableView.FilterExpression (terms "[Field] = 'value'" or "it.Field = value" joined by AND),
        /// the columns' filter boxes (contains, or EqualTo) and the sort order.
        /// </summary>
        private List<object> FilterAndSort(List<object> data)
        {
            var terms = new List<Tuple<string, string, bool>>();
            foreach (var term in Regex.Split(_master.FilterExpression ?? "", @"\s+AND\s+", RegexOptions.IgnoreCase))
            {
                // Only terms with an '=' right after the field name match; others, such as ranges,
                // inequalities or LIKE patterns, are dropped and filter nothing in this stub,
                // unlike Telerik, which applies the whole expression.
                var m = Regex.Match(term, @"^\W*(?:it\.)?\[?(\w+)\]?\s*=\s*'?(.*?)'?\W*$");
                if (m.Success) terms.Add(Tuple.Create(m.Groups[1].Value, m.Groups[2].Value.Replace("''", "'"), true));
            }
            foreach (var c in _master.RenderColumns.Where(c => !string.IsNullOrEmpty(c.CurrentFilterValue) && !string.IsNullOrEmpty(c.DataFieldForData)))
                terms.Add(Tuple.Create(c.DataFieldForData, c.CurrentFilterValue, false));
            var result = data.Where(o => terms.All(t =>
            {
                string v = Convert.ToString(SafeEval(o, t.Item1), CultureInfo.CurrentCulture);
                return t.Item3 ? string.Equals(v, t.Item2, StringComparison.OrdinalIgnoreCase) : v.IndexOf(t.Item2, StringComparison.OrdinalIgnoreCase) >= 0;
            })).ToList();
            result = WithSelfHierarchy(result, data);
            if (!string.IsNullOrEmpty(SortField) && SortOrder != GridSortOrder.None)
            {
                var sorted = result.OrderBy(o => SafeEval(o, SortField) as IComparable ?? Convert.ToString(SafeEval(o, SortField)), Comparer<IComparable>.Create((a, b) => a == null ? (b == null ? 0 : -1) : b == null ? 1 : a.CompareTo(b)));
                result = (SortOrder == GridSortOrder.Descending ? sorted.Reverse() : sorted).ToList();
            }
            return result;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!_bound && Visible) Rebind();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (!_bound) Rebind();
            if (Page != null) Page.RegisterRequiresPostBack(this);
        }

        protected override object SaveViewState()
        {
            bool hasItems = _bound;
            EnsureItems();
            var items = _master.Table.Rows.OfType<GridDataItem>().Where(i => i.ItemIndex >= 0).ToList();
            var keys = items.Select(i => (object)_master.DataKeyNames.Select(k => Storable(i.GetDataKeyValue(k))).ToArray()).ToArray();
            return new object[] { base.SaveViewState(), items.Count, keys, items.Where(i => i.Selected).Select(i => i.ItemIndex).ToArray(),
                items.Where(i => i.Edit).Select(i => i.ItemIndex).ToArray(), _master.SaveColumns(), _autoFields.ToArray(), hasItems };
        }

        private static object Storable(object v)
        {
            return v == null || v is string || v is DateTime || v is decimal || v is Guid || v.GetType().IsPrimitive ? v : Convert.ToString(v);
        }

        protected override void LoadViewState(object savedState)
        {
            var s = savedState as object[];
            if (s == null) { base.LoadViewState(savedState); return; }
            base.LoadViewState(s[0]);
            _autoFields = ((string[])s[6]).ToList();
            _master.LoadColumns(s[5], (string[])s[6]);
            if (!(bool)s[7]) return;
            _restoreCount = (int)s[1];
            _restoreKeys = (object[])s[2];
            _restoreSelected = (int[])s[3];
            _restoreEdit = (int[])s[4];
            _bound = true;
            if (_master.Table.Rows.Count == 0) ChildControlsCreated = false;
        }

        public bool LoadPostData(string postDataKey, NameValueCollection values)
        {
            if (values[UniqueID + "$rows"] == null) return false;
            EnsureItems();
            var selected = (values[UniqueID + "$selected"] ?? "").Split(',');
            foreach (var item in Items)
            {
                bool s = selected.Contains(item.ItemIndex.ToString());
                if (s != item.Selected) { item.Selected = s; _selectionChanged = true; }
            }
            return _selectionChanged;
        }

        public void RaisePostDataChangedEvent() { SelectedIndexChanged?.Invoke(this, EventArgs.Empty); }

        public void RaisePostBackEvent(string eventArgument)
        {
            EnsureItems();
            var parts = (eventArgument ?? "").Split(new[] { ':' }, 2);
            string name = parts[0], argument = parts.Length > 1 ? parts[1] : "";
            int index;
            GridItem item = int.TryParse(argument, out index) ? Items.FirstOrDefault(i => i.ItemIndex == index) : null;
            if (name == "RowDrop")
            {
                var p = argument.Split(':');
                var dragged = p[0].Split(',').Select(x => Items.FirstOrDefault(i => i.ItemIndex.ToString() == x)).Where(i => i != null).ToList();
                var dest = p.Length > 1 ? Items.FirstOrDefault(i => i.ItemIndex.ToString() == p[1]) : null;
                RowDrop?.Invoke(this, new GridDragDropEventArgs(dragged, dest, ""));
                return;
            }
            if (name == PageCommandName)
            {
                HandleCommand(new GridPageChangedEventArgs(null, this, index));
                return;
            }
            if (name == SortCommandName)
            {
                var column = _master.RenderColumns.FirstOrDefault(c => c.UniqueName == argument);
                string field = column == null ? argument : column.DataFieldForData ?? argument;
                var old = field == SortField ? SortOrder : GridSortOrder.None;
                var next = old == GridSortOrder.Ascending ? GridSortOrder.Descending : old == GridSortOrder.Descending ? GridSortOrder.None : GridSortOrder.Ascending;
                HandleCommand(new GridSortCommandEventArgs(new GridHeaderItem(_master), this, field, old, next));
                return;
            }
            object commandArgument = argument;
            // Every filter posted here becomes a Contains filter, and FilterAndSort always tests
            // columns' filter values by substring, unlike Telerik, where each column's filter menu
            // picks the function (EqualTo, StartsWith and the rest).
            if (name == FilterCommandName) commandArgument = new Pair("Contains", argument);
            HandleCommand(new GridCommandEventArgs(item, this, new CommandEventArgs(name, commandArgument)));
        }

        protected override bool OnBubbleEvent(object source, EventArgs args)
        {
            var e = args as GridCommandEventArgs;
            if (e == null) return false;
            HandleCommand(e);
            return true;
        }

        internal void HandleCommand(GridCommandEventArgs e)
        {
            ItemCommand?.Invoke(this, e);
            if (e.Canceled) return;
            var editable = e.Item as GridEditableItem;
            switch (e.CommandName)
            {
                case PageCommandName:
                    var page = (GridPageChangedEventArgs)e;
                    PageIndexChanged?.Invoke(this, page);
                    if (page.Canceled) return;
                    CurrentPageIndex = page.NewPageIndex;
                    break;
                case SortCommandName:
                    var sort = (GridSortCommandEventArgs)e;
                    SortCommand?.Invoke(this, sort);
                    if (sort.Canceled) return;
                    SortField = sort.SortExpression;
                    SortOrder = sort.NewSortOrder;
                    break;
                case FilterCommandName:
                    CurrentPageIndex = 0;
                    break;
                case SelectCommandName:
                case "RowClick":
                    if (e.Item == null) return;
                    if (!AllowMultiRowSelection) _master.ClearSelectedItems();
                    e.Item.Selected = true;
                    SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
                    return;
                case EditCommandName:
                    EditCommand?.Invoke(this, e);
                    if (e.Canceled || editable == null) return;
                    editable.Edit = true;
                    break;
                case CancelCommandName:
                    CancelCommand?.Invoke(this, e);
                    if (e.Canceled || editable == null) return;
                    editable.Edit = false;
                    break;
                case UpdateCommandName:
                    // Left before the handler runs, so that a handler that rebinds gets the row out of edit mode.
                    if (editable != null) editable.Edit = false;
                    UpdateCommand?.Invoke(this, e);
                    if (e.Canceled && editable != null) editable.Edit = true;
                    if (e.Canceled || editable == null) return;
                    break;
                case DeleteCommandName:
                    DeleteCommand?.Invoke(this, e);
                    if (e.Canceled) return;
                    break;
                case ExportToExcelCommandName:
                case ExportToWordCommandName:
                case ExportToCsvCommandName:
                case ExportToPdfCommandName:
                    Export(e.CommandName);
                    return;
                case RebindGridCommandName:
                    break;
                default:
                    return;
            }
            Rebind();
        }

        #region Rendering

        protected override void RenderContents(HtmlTextWriter w)
        {
            w.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
            w.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID + "$rows");
            w.AddAttribute(HtmlTextWriterAttribute.Value, Items.Count.ToString());
            w.RenderBeginTag(HtmlTextWriterTag.Input); w.RenderEndTag();
            bool checkBoxes = ClientSettings.Selecting.AllowRowSelect || _master.RenderColumns.Any(c => c is GridClientSelectColumn);
            if (!checkBoxes)
            {
                w.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
                w.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID + "$selected");
                w.AddAttribute(HtmlTextWriterAttribute.Value, string.Join(",", Items.Where(i => i.Selected).Select(i => i.ItemIndex)));
                w.RenderBeginTag(HtmlTextWriterTag.Input); w.RenderEndTag();
            }
            PrepareRows();
            base.RenderContents(w);
        }

        /// <summary>Fills header, filter, pager and command rows and applies column visibility just before rendering.</summary>
        private void PrepareRows()
        {
            var columns = _master.RenderColumns;
            bool selectColumn = columns.Any(c => c is GridClientSelectColumn);
            bool indicator = ClientSettings.Selecting.AllowRowSelect && !selectColumn;
            foreach (var item in _master.Table.Rows.OfType<GridItem>())
            {
                for (int i = 0; i < columns.Length && i < item.Cells.Count; i++)
                {
                    var column = columns[i];
                    var cell = item.Cells[i];
                    cell.Visible = column.Visible || (i == 1 && indicator);
                    if (!column.Display) cell.Style["display"] = "none";
                    if (item is GridHeaderItem)
                    {
                        cell.ApplyStyle(HeaderStyle);
                        cell.ApplyStyle(column.HeaderStyle);
                        if (!(column is GridTemplateColumn && ((GridTemplateColumn)column).HeaderTemplate != null))
                            cell.Text = GroupHeaderHtml(column) + HeaderHtml(column);
                    }
                    else if (item is GridDataItem)
                    {
                        if (item.ItemIndex >= 0 && (column is GridClientSelectColumn || (i == 1 && indicator)))
                            cell.Text = SelectBoxHtml(item);
                    }
                    else if (item is GridFilteringItem && column.FilterBox != null && cell.Controls.Count == 1)
                    {
                        cell.Controls.Add(new LiteralControl(" " + Link(FilterCommandName + ":" + column.UniqueName, "Filter")));
                    }
                }
                if (item is GridNoRecordsItem)
                {
                    var first = item.Cells.Cast<TableCell>().Skip(2).FirstOrDefault(c => c.Visible) ?? item.Cells[item.Cells.Count - 1];
                    first.Visible = true;
                    first.Text = HttpUtility.HtmlEncode(_master.NoMasterRecordsText);
                }
                else if (item is GridPagerItem || item is GridCommandItem)
                {
                    foreach (TableCell c in item.Cells) c.Visible = false;
                    var last = item.Cells[item.Cells.Count - 1];
                    last.Visible = true;
                    last.ColumnSpan = Math.Max(1, columns.Count(c => c.Visible) + (indicator ? 1 : 0));
                    // The grid's own text goes before what the page's code put in the cell (a page-size box, a command template), which stays; a pager that holds some shows on one page too.
                    bool added = last.HasControls();
                    last.Controls.AddAt(0, new LiteralControl(item is GridPagerItem ? PagerHtml() : CommandHtml()));
                    item.Visible = !(item is GridPagerItem) || PageCount > 1 || added;
                }
                else if (item is GridDataItem && item.ItemIndex >= 0)
                {
                    if (item.Selected) item.Attributes["aria-selected"] = "true";
                }
            }
        }

        private string HeaderHtml(GridColumn column)
        {
            string text = HttpUtility.HtmlEncode(column.HeaderText ?? "");
            return AllowSorting && column.AllowSorting && !column.IsStructure && !string.IsNullOrEmpty(column.DataFieldForData)
                ? Link(SortCommandName + ":" + column.UniqueName, column.HeaderText ?? "") : text;
        }

        private string SelectBoxHtml(GridItem item)
        {
            string onclick = ClientSettings.EnablePostBackOnRowClick ? " onclick=\"" + HttpUtility.HtmlAttributeEncode(Page.ClientScript.GetPostBackEventReference(this, "RowClick:" + item.ItemIndex)) + "\"" : "";
            return string.Format("<input type=\"checkbox\" name=\"{0}$selected\" value=\"{1}\"{2}{3} />", UniqueID, item.ItemIndex, item.Selected ? " checked=\"checked\"" : "", onclick);
        }

        private string Link(string argument, string text)
        {
            return string.Format("<a href=\"{0}\">{1}</a>", HttpUtility.HtmlAttributeEncode(PostBackHref(argument)), HttpUtility.HtmlEncode(text));
        }

        private string PagerHtml()
        {
            var links = new StringBuilder();
            for (int p = 0; p < PageCount; p++)
                links.Append(p == CurrentPageIndex ? "<strong>" + (p + 1) + "</strong> " : Link(PageCommandName + ":" + p, (p + 1).ToString()) + " ");
            int first = ItemCount == 0 ? 0 : CurrentPageIndex * PageSize + 1;
            int last = Math.Min(ItemCount, (CurrentPageIndex + 1) * PageSize);
            string format = _master.PagerStyle.PagerTextFormat ?? "{4} Page {0} of {1}, items {2} to {3} of {5}";
            return string.Format(format, CurrentPageIndex + 1, PageCount, first, last, links.ToString(), ItemCount);
        }

        private string CommandHtml()
        {
            var s = _master.CommandItemSettings;
            var html = new StringBuilder();
            if (s.ShowExportToExcelButton) html.Append(Link(ExportToExcelCommandName, "Excel") + " ");
            if (s.ShowExportToWordButton) html.Append(Link(ExportToWordCommandName, "Word") + " ");
            if (s.ShowExportToCsvButton) html.Append(Link(ExportToCsvCommandName, "CSV") + " ");
            if (s.ShowExportToPdfButton) html.Append(Link(ExportToPdfCommandName, "PDF"));
            return html.ToString();
        }

        #endregion

        #region Export

        private bool _exportAll;

        /// <summary>Binds the rows to export (all pages when IgnorePaging), writes them as the named file and ends the response.</summary>
        internal void Export(string command)
        {
            _exportAll = ExportSettings.IgnorePaging;
            Rebind();
            _exportAll = false;
            var columns = _master.RenderColumns;
            var keep = Enumerable.Range(0, columns.Length).Where(i => !columns[i].IsStructure && columns[i].Visible && columns[i].Display
                && !(ExportSettings.ExportOnlyData && (columns[i] is GridButtonColumn || columns[i] is GridClientSelectColumn))).ToList();
            var rows = new List<string[]> { keep.Select(i => ExportHeader(columns[i])).ToArray() };
            foreach (var item in Items) rows.Add(keep.Select(i => CellText(item.Cells[i])).ToArray());
            string name = string.IsNullOrEmpty(ExportSettings.FileName) ? "RadGridExport" : ExportSettings.FileName;
            byte[] content;
            string type, extension;
            switch (command)
            {
                case ExportToCsvCommandName:
                    content = Encoding.UTF8.GetBytes(string.Join("\r\n", rows.Select(r => string.Join(",", r.Select(v => "\"" + v.Replace("\"", "\"\"") + "\"")))));
                    type = "text/csv"; extension = ".csv";
                    break;
                case ExportToPdfCommandName:
                    var args = new GridPdfExportingArgs(HtmlTable(rows));
                    PdfExporting?.Invoke(this, args);
                    // The PDF holds the table only as text lines, one per row with cells parted by
                    // bars, in Helvetica with characters outside Latin-1 written as '?', unlike
                    // Telerik, which lays out the exported HTML as a formatted table.
                    content = SimplePdf.Write(ExportSettings.Pdf, HtmlToLines(args.RawHTML));
                    type = "application/pdf"; extension = ".pdf";
                    break;
                case ExportToWordCommandName:
                    content = Encoding.UTF8.GetBytes("<html><head><meta charset=\"utf-8\"></head><body>" + HtmlTable(rows) + "</body></html>");
                    type = "application/msword"; extension = ".doc";
                    break;
                default:
                    // Any format but Html, Biff and Xlsx included, gets SpreadsheetML text under a
                    // .xls name in this stub, unlike Telerik, which writes a binary BIFF workbook
                    // for Biff and an Open XML .xlsx file for Xlsx.
                    content = Encoding.UTF8.GetBytes(ExportSettings.Excel.Format == GridExcelExportFormat.Html
                        ? "<html><head><meta charset=\"utf-8\"></head><body>" + HtmlTable(rows) + "</body></html>" : GridExcelBuilder.ExcelMLWorkbook.Write(rows));
                    type = "application/vnd.ms-excel"; extension = ".xls";
                    break;
            }
            var response = Context.Response;
            response.Clear();
            response.ContentType = type;
            response.AddHeader("Content-Disposition", (ExportSettings.OpenInNewWindow ? "attachment" : "inline") + "; filename=\"" + name + extension + "\"");
            response.BinaryWrite(content);
            response.End();
        }

        private static string CellText(TableCell cell)
        {
            string html = cell.HasControls() ? ControlText(cell) : cell.Text;
            return HttpUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", "")).Replace('\u00a0', ' ').Trim();
        }

        /// <summary>The text a template cell shows: its labels, literals and text boxes (not its buttons).</summary>
        private static string ControlText(Control c)
        {
            if (!c.Visible || c is IButtonControl) return "";
            var text = c as ITextControl;
            if (text != null) return text.Text;
            var literal = c as LiteralControl;
            if (literal != null) return literal.Text;
            var link = c as HyperLink;
            if (link != null) return link.Text;
            var sb = new StringBuilder();
            foreach (Control child in c.Controls) sb.Append(ControlText(child)).Append(' ');
            return sb.ToString();
        }

        private static string HtmlTable(List<string[]> rows)
        {
            var sb = new StringBuilder("<table border=\"1\">");
            for (int r = 0; r < rows.Count; r++)
            {
                sb.Append("<tr>");
                foreach (var v in rows[r]) sb.Append(r == 0 ? "<th>" : "<td>").Append(HttpUtility.HtmlEncode(v)).Append(r == 0 ? "</th>" : "</td>");
                sb.Append("</tr>");
            }
            return sb.Append("</table>").ToString();
        }

        private static List<string> HtmlToLines(string html)
        {
            html = Regex.Replace(html ?? "", @"</t[dh]\s*>", " | ", RegexOptions.IgnoreCase);
            html = Regex.Replace(html, @"<br\s*/?>|</(tr|div|p|h\d|table)\s*>", "\n", RegexOptions.IgnoreCase);
            html = HttpUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", ""));
            return html.Split('\n').Select(l => l.Trim().TrimEnd('|').Trim()).Where(l => l.Length > 0).ToList();
        }

        #endregion
    }

    /// <summary>Writes lines of text as a PDF document with the standard Helvetica font.</summary>
    internal static class SimplePdf
    {
        internal static byte[] Write(GridPdfSettings settings, List<string> lines)
        {
            double width = Points(settings.PageWidth, 595), height = Points(settings.PageHeight, 842);
            const double fontSize = 9, lineHeight = 12, margin = 36;
            if (!string.IsNullOrEmpty(settings.PageTitle)) lines.Insert(0, settings.PageTitle);
            int perPage = Math.Max(1, (int)((height - 2 * margin) / lineHeight));
            var pages = new List<List<string>>();
            for (int i = 0; i < lines.Count || pages.Count == 0; i += perPage) pages.Add(lines.Skip(i).Take(perPage).ToList());
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, i) => (4 + 2 * i) + " 0 R")) + "] /Count " + pages.Count + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
            };
            foreach (var page in pages)
            {
                var stream = new StringBuilder("BT /F1 " + fontSize + " Tf ");
                stream.AppendFormat(CultureInfo.InvariantCulture, "{0} {1} Td {2} TL ", margin, height - margin, lineHeight);
                foreach (var line in page) stream.Append("(").Append(Escape(line)).Append(") ' ");
                stream.Append("ET");
                objects.Add(string.Format(CultureInfo.InvariantCulture, "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {0} {1}] /Resources << /Font << /F1 3 0 R >> >> /Contents {2} 0 R >>",
                    width, height, objects.Count + 2));
                objects.Add("<< /Length " + stream.Length + " >>\nstream\n" + stream + "\nendstream");
            }
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (var o in offsets) pdf.Append(o.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return pdf.ToString().Select(c => (byte)c).ToArray();
        }

        private static double Points(Unit u, double fallback)
        {
            if (u.IsEmpty || u.Value <= 0) return fallback;
            switch (u.Type)
            {
                case UnitType.Mm: return u.Value * 72 / 25.4;
                case UnitType.Cm: return u.Value * 72 / 2.54;
                case UnitType.Inch: return u.Value * 72;
                case UnitType.Point: return u.Value;
                default: return u.Value * 0.75;
            }
        }

        private static string Escape(string s)
        {
            var sb = new StringBuilder();
            foreach (char c in s)
            {
                if (c == '(' || c == ')' || c == '\\') sb.Append('\\').Append(c);
                else sb.Append(c < 32 || c > 255 ? '?' : c);
            }
            return sb.ToString();
        }
    }
}

namespace Telerik.Web.UI.GridExcelBuilder
{
    /// <summary>Writes rows of text as an Excel 2003 XML (SpreadsheetML) workbook.</summary>
    public static partial class ExcelMLWorkbook
    {
        public static string Write(IEnumerable<string[]> rows)
        {
            var sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<?mso-application progid=\"Excel.Sheet\"?>\r\n");
            sb.Append("<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\">");
            sb.Append("<Worksheet ss:Name=\"Sheet1\"><Table>");
            foreach (var row in rows)
            {
                sb.Append("<Row>");
                foreach (var v in row)
                {
                    double d;
                    bool number = double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
                    sb.Append("<Cell><Data ss:Type=\"").Append(number ? "Number" : "String").Append("\">")
                      .Append(System.Security.SecurityElement.Escape(v)).Append("</Data></Cell>");
                }
                sb.Append("</Row>");
            }
            return sb.Append("</Table></Worksheet></Workbook>").ToString();
        }

    }
}
