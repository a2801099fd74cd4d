// Stand-in for the Telerik Web UI control library, written for this project from how the online pages call it.
// A toolbar drop-down holds buttons that the page's script opens (it renders its text only, no postback of its own);
// a list box builds its items from a data source (DataTextField, DataValueField) when data-bound; a grid's sort
// expressions set its sort order; its group-by expressions, no-records template, virtual item count and the column
// and filter-menu styles are kept for the page (the grid renders no group headers and pages the rows it is given);
// a column's filter set before its filter box was made shows in the box.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public partial class RadToolBarButtonCollection : ControlItemCollection<RadToolBarButton>
    {
        internal RadToolBarButtonCollection(Control owner) : base(owner) { }
    }

    public partial class RadToolBarDropDown : RadToolBarItem
    {
        private RadToolBarButtonCollection _buttons;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public RadToolBarButtonCollection Buttons { get { return _buttons ?? (_buttons = new RadToolBarButtonCollection(this)); } }

        internal override object[] SaveItem()
        {
            return new object[] { base.SaveItem(), Buttons.Save() };
        }

        internal override void LoadItem(object[] s)
        {
            base.LoadItem((object[])s[0]);
            Buttons.Load(s[1], () => new RadToolBarButton());
        }
    }

    public partial class RadToolBarButton
    {
        /// <summary>Shown pressed (toggle buttons).</summary>
        public bool Checked
        {
            get { return Attributes["aria-pressed"] == "true"; }
            set { Attributes["aria-pressed"] = value ? "true" : "false"; }
        }
    }

    public partial class RadListBox
    {
        public object DataSource { get; set; }
        public string DataTextField { get; set; }
        public string DataValueField { get; set; }

        /// <summary>Replaces the items with one per data item, when a data source is set.</summary>
        public override void DataBind()
        {
            base.DataBind();
            if (DataSource == null)
                return;
            Items.Clear();
            foreach (var dataItem in (IEnumerable)DataSource)
            {
                var text = string.IsNullOrEmpty(DataTextField) ? Convert.ToString(dataItem) : Convert.ToString(DataBinder.Eval(dataItem, DataTextField));
                var value = string.IsNullOrEmpty(DataValueField) ? text : Convert.ToString(DataBinder.Eval(dataItem, DataValueField));
                Items.Add(new RadListBoxItem(text, value));
            }
            DataSource = null;
        }
    }

    public enum GridKnownFunction { NoFilter, Contains, DoesNotContain, StartsWith, EndsWith, EqualTo, NotEqualTo, GreaterThan, LessThan }

    public abstract partial class GridColumn
    {
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TableItemStyle ItemStyle { get; } = new TableItemStyle();
        public bool Resizable { get; set; } = true;
        public GridKnownFunction CurrentFilterFunction { get; set; }

        /// <summary>A filter set before the filter box existed shows in the box.</summary>
        internal void ShowFilterValue()
        {
            if (FilterBox != null && string.IsNullOrEmpty(FilterBox.Text) && !string.IsNullOrEmpty(_filterValue))
                FilterBox.Text = _filterValue;
        }
    }

    public partial class GridFilterMenu
    {
        public bool EnableEmbeddedSkins { get; set; } = true;
    }

    public partial class GridSortExpression
    {
        public string FieldName { get; set; }
        public GridSortOrder SortOrder { get; set; }
    }

    /// <summary>The grid's sort order: one expression (adding one replaces the other).</summary>
    public partial class GridSortExpressionCollection
    {
        private readonly RadGrid _grid;

        internal GridSortExpressionCollection(RadGrid grid)
        {
            _grid = grid;
        }

        public int Count
        {
            get { return _grid.HasSort ? 1 : 0; }
        }

        public void AddSortExpression(GridSortExpression expression)
        {
            _grid.SetSort(expression.FieldName, expression.SortOrder);
        }

        public void Clear()
        {
            _grid.SetSort(null, GridSortOrder.None);
        }
    }

    public partial class GridGroupByField
    {
        public string FieldName { get; set; }
        public string FieldAlias { get; set; }
    }

    public partial class GridGroupByExpression
    {
        public List<GridGroupByField> SelectFields { get; } = new List<GridGroupByField>();
        public List<GridGroupByField> GroupByFields { get; } = new List<GridGroupByField>();
    }

    public partial class GridPagingManager
    {
        public int CurrentPageIndex { get; internal set; }
        public int PageCount { get; internal set; }
        public int FirstIndexInPage { get; internal set; }
        public int LastIndexInPage { get; internal set; }
        public int DataSourceCount { get; internal set; }
    }

    public partial class GridTableView
    {
        public GridSortExpressionCollection SortExpressions
        {
            get { return new GridSortExpressionCollection(OwnerGrid); }
        }

        public List<GridGroupByExpression> GroupByExpressions { get; } = new List<GridGroupByExpression>();

        public ITemplate NoRecordsTemplate { get; set; }

        public GridPagingManager PagingManager
        {
            get
            {
                var count = OwnerGrid.VirtualItemCount > 0 ? OwnerGrid.VirtualItemCount : OwnerGrid.BoundItemCount;
                var first = CurrentPageIndex * PageSize;
                return new GridPagingManager
                {
                    CurrentPageIndex = CurrentPageIndex, PageCount = Math.Max(1, (count + PageSize - 1) / Math.Max(1, PageSize)), DataSourceCount = count,
                    FirstIndexInPage = first, LastIndexInPage = Math.Max(first, Math.Min(count, first + PageSize) - 1)
                };
            }
        }
    }

    public partial class RadGrid
    {
        /// <summary>The rows the data source stands for in all (the grid binds and pages the rows it is given).</summary>
        public int VirtualItemCount { get; set; }
        public bool AllowCustomPaging { get; set; }
        public GridFilterMenu FilterMenu { get; } = new GridFilterMenu();

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            ItemCreated += (sender, args) =>
            {
                if (args.Item is GridFilteringItem)
                    foreach (var column in _master.RenderColumns)
                        column.ShowFilterValue();
            };
        }

        internal bool HasSort
        {
            get { return !string.IsNullOrEmpty(SortField) && SortOrder != GridSortOrder.None; }
        }

        internal int BoundItemCount
        {
            get { return ItemCount; }
        }

        internal void SetSort(string field, GridSortOrder order)
        {
            SortField = field;
            SortOrder = order;
        }
    }

    public partial class GridDataItem
    {
        public GridDataItem(GridTableView ownerTableView, int itemIndex, int dataSetIndex) : this(ownerTableView, itemIndex, dataSetIndex, GridItemType.Item)
        {
        }
    }

    public partial class GridPagerItem
    {
        /// <summary>The page links of the pager.</summary>
        public Control GetNumericPager()
        {
            return new LiteralControl();
        }
    }

    /// <summary>A grid cell (the cells of the stand-in's rows are plain table cells).</summary>
    public partial class GridTableCell : TableCell
    {
    }

    public partial class GridTableHeaderCell : TableHeaderCell
    {
    }

    public partial class GridGroupHeaderItem : GridItem
    {
        public GridGroupHeaderItem(GridTableView ownerTableView) : base(ownerTableView, -1, -1, GridItemType.GroupHeader)
        {
        }

        public TableCell DataCell { get; } = new TableCell();
    }
}
