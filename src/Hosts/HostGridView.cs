/*
 * Abstract base for host pages that show a Telerik RadGrid. OnInit wires the grid's ItemCreated
 * and NeedDataSource events and applies common grid settings. Subclasses supply the grid, the data
 * via GetListDataSource, and the error display via SetErrorText. When the grid needs data,
 * GetListData calls the subclass and turns any exception into a localized "service not available"
 * message that names usedService. When the footer is created, short pages are padded with blank
 * striped rows so the grid keeps a fixed height. HostName, Entity and State are read from the
 * query string.
 */
using System;
using IXVEVO.PC.Web.UI.UserSite.Utils;
using IXVEVO.PC.Web.UI.WebControls;
using Telerik.Web.UI;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.Presentation;
using IXVEVO.PC.Web.UI.WebControls.Tools;
using IXVEVO.PC.Common;
using IXVEVO.PC.Web.Model;
using IXVEVO.PC.BL.Hosts;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Web.UI.UserSite.Hosts
{
    public abstract class HostGridView : PageBase
    {
        private const string HOST_UNREACHABLE = "HostUnreachable";
        private const string SERVICE_NOT_AVAILABLE = "ServiceNotAvailable";
        /// <summary>
        /// Set by each subclass in Page_Load and formatted into the SERVICE_NOT_AVAILABLE resource
        /// string.
        /// </summary>
        protected string usedService;
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(HostGridView));

        protected abstract RadGrid GridViewControl { get; }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // GridViewControl is dereferenced here, so the subclass's grid control must already
            // exist at init time.
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, this.GridViewControl.GetType());
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(Telerik.Web.UI.RadComboBox));
            PageHeaderManager.RegisterJavascriptInclude(this, "HostGeneral.js", ResolveUrl("~/Hosts/HostGeneral.js"));

            GridViewControl.ItemCreated += new GridItemEventHandler(ListItemCreated);
            GridViewControl.NeedDataSource += new GridNeedDataSourceEventHandler(GridViewControl_NeedDataSource);
            GridViewControl.AllowPaging = true;
            GridViewControl.AllowFilteringByColumn = false;
            GridViewControl.AllowSorting = true;
			GridViewControl.GridLines = GridLines.None;
            GridViewControl.Width = Unit.Percentage(100);
            GridViewControl.HeaderStyle.HorizontalAlign = HorizontalAlign.Left;
            GridViewControl.Skin = "HPX";
            GridViewControl.EnableEmbeddedSkins = false;
            // Default page size; each subclass shown resets it to 4 in Page_Load.
            GridViewControl.PageSize = 8;
            GridViewControl.ShowStatusBar = true;
            GridViewControl.ShowFooter = true;
			
        }
        protected object GetListData()
        {
            object data = null;
            try
            {
                // On an exception the data source becomes null and the subclass shows its error
                // panel.
                data = GetListDataSource();
            }
            catch (Exception ex)
            {
                SetErrorText(string.Format(GetLocalResourceObject(SERVICE_NOT_AVAILABLE).ToString(), usedService));
                _logger.Error(ex);
            }

            return data;
        }
        protected abstract Object GetListDataSource();
        protected abstract void SetErrorText(string error);

        protected virtual void ListItemCreated(object sender, GridItemEventArgs e)
        {
            // if it's the footer item, then add rows as necessary to keep the collection's height
            if (e.Item is GridFooterItem && GridViewControl.Items.Count < GridViewControl.PageSize)
            {
                // For example, with PageSize 4 and one data item, AddEmptyRow is called with 3, 2
                // and 1. The counting-down index drives the stripe colour.
                for (int i = GridViewControl.PageSize - GridViewControl.Items.Count; i > 0; i--)
                {
                    AddEmptyRow(i);
                }
            }
        }

        protected virtual void DoRefresh()
        {
            _logger.Entry("DoRefresh");
            // Builds one clause per column that has a filter value, joined with AND, such as
            // ([Name] = 'x') AND ([PID] = '5'). Single quotes are doubled, so O'Neil becomes
            // 'O''Neil'. Rebind then raises NeedDataSource again.
            string expression = "";
            foreach (GridColumn column in GridViewControl.MasterTableView.Columns)
            {
                if (!string.IsNullOrEmpty(column.CurrentFilterValue))
                {
                    if (!expression.Equals(""))
                    {
                        expression += " AND ";
                    }

                        expression += "([" + column.UniqueName + "] = '" + column.CurrentFilterValue.Replace("'", "''") + "')";
                }
            }
            GridViewControl.MasterTableView.FilterExpression = expression;
            GridViewControl.Rebind();
            _logger.Exit("DoRefresh");
        }

        /// <summary>
        /// Add empty row to the the grid.
        /// This function is used when there are empty rows in the collection,
        /// in order to stretch the height of the grid to have a fixed height.
        /// </summary>
        /// <param name="rowIndex">index of row</param>
        protected void AddEmptyRow(int rowIndex)
        {
            _logger.Entry("AddEmptyRow");
            // With no data rows there is no item to copy the structure from, so the master table
            // view's own table is used instead.
            if (GridViewControl.Items.Count == 0)
            {
                AddRowsWhenNoRecords(rowIndex);
            }
            else
            {
                try
                {
                    //create and empty row
                    GridDataItem item = new GridDataItem((GridViewControl.Items[0].Parent.Parent) as GridTableView, -1, -1, GridItemType.AlternatingItem);
                    //add a cells to the row according to the header
                    int cells = GridViewControl.Items[0].Cells.Count;
                    item.Cells.AddRange(CreateCells(rowIndex, cells));
                    //add the row to the controls collection
                    Table parentTable = (GridViewControl.Items[0].Parent) as Table;
                    if (parentTable != null)
                    {
                        parentTable.Rows.Add(item);
                    }

                }
                catch (Exception ex)
                {
                    // Errors are logged and swallowed, so the page still renders without the
                    // padding row.
                    _logger.Error(ex);
                }
            }
            _logger.Exit("AddEmptyRow");
        }

        private void AddRowsWhenNoRecords(int rowIndex)
        {
            GridDataItem item = new GridDataItem(GridViewControl.MasterTableView, -1, -1, GridItemType.AlternatingItem);
            Table parentTable = GridViewControl.MasterTableView.Controls[0] as Table;
            // The column count is read from the second row of the master table's first control.
            int cells = parentTable.Rows[1].Cells.Count;
            item.Cells.AddRange(CreateCells(rowIndex, cells));
            parentTable.Rows.Add(item);
        }
        private TableCell[] CreateCells(int rowIndex, int tableCellsCount)
        {
            TableCell[] cells = new TableCell[tableCellsCount];
            for (int i = tableCellsCount; i > 0; i--)
            {
                TableCell cell = new TableCell();
                cell.CssClass = "rgAltRow";
                // Even indexes get rgRow and odd ones get rgAltRow. With indexes 3, 2, 1 the rows
                // come out alt, normal, alt.
                if (rowIndex % 2 == 0)
                {
                    cell.CssClass = "rgRow";
                }
                // A non-breaking space keeps empty cells from collapsing, so each padding row
                // keeps its height.
                cell.Text = "&nbsp;";
                cells[i - 1] = cell;
            }
            return cells;
        }

        protected void GridViewControl_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            _logger.Entry("NeedDataSource");
            GridViewControl.DataSource = GetListData();
            _logger.Exit("NeedDataSource");
        }

        protected string HostName
        {
            get
            {
                // A missing or empty hostName is logged and returned as an empty string, never
                // null.
                string hostName = Request.QueryString["hostName"];
                if (!String.IsNullOrEmpty(hostName))
                {
                    return hostName;
                }
                _logger.Error("HostName is null");

                return String.Empty;

            }
        }

        protected string Entity
        {
            get
            {
                // Same rule as HostName: a missing or empty entity gives an empty string.
                string entity = Request.QueryString["entity"];
                if (!String.IsNullOrEmpty(entity))
                {
                    return entity;
                }
                _logger.Error("Entity is null or empty");

                return String.Empty;

            }
        }

        protected HostState State
        {
            get
            {
                string state = Request.QueryString["state"];
                // "0" maps to Occupied and "1" to Free. Any other value, including a missing
                // parameter, maps to Available.
                if (state == "0") // occupied
                    return HostState.Occupied;
                if (state == "1")
                    return HostState.Free;
                else   //available
                    return HostState.Available;

            }
        }
    }
}
