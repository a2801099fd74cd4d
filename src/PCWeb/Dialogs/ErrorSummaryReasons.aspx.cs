/*
 * Shows a paged grid of error summary reasons read from a DataTable in session state, and pads
 * short pages with blank rows up to the page size. OnInit sets up the grid and hooks two handlers.
 * NeedDataSource binds the session table whenever the grid asks for data. When the footer item is
 * created, ListItemCreated works out how many rows are missing and calls AddEmptyRow once per
 * missing row. AddEmptyRow picks the table and column count from the first data row, or from the
 * master table view when there are no rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.Presentation.Common;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public class ErrorSummaryReasons : PageBase
    {
        #region private members
        /// <summary>
        /// Shared by all instances of the page; it traces entry and exit of the padding and binding
        /// methods and records errors swallowed while padding.
        /// </summary>
        private static readonly ILTLogger _logger =
            LTLogger.GetLogger(typeof(ErrorSummaryReasons));

        protected RadGrid list;
        protected Button btnClose;


        #endregion

        #region protected members
        /// <summary>
        /// The fixed page size of 10 set here is the count ListItemCreated pads up to.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            TelerikSkinManagerUtility.RegisterTelerikSkin((System.Web.UI.Page)this, this.GridViewControl.GetType(), Skins.SilverLightSkin);
            this.GridViewControl.ItemCreated += new GridItemEventHandler(this.ListItemCreated);
            this.GridViewControl.NeedDataSource += new GridNeedDataSourceEventHandler(this.GridViewControl_NeedDataSource);
            this.GridViewControl.AllowPaging = true;
            this.GridViewControl.GridLines = GridLines.None;
            this.GridViewControl.Width = Unit.Percentage(100);
            GridViewControl.HeaderStyle.HorizontalAlign = HorizontalAlign.Left;
            this.GridViewControl.Skin = "HPX";
            this.GridViewControl.EnableEmbeddedSkins = false;
            this.GridViewControl.PageSize = 10;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected RadGrid GridViewControl
        {
            get
            {
                return this.list;
            }
        }

        protected object GetListDataSource()
        {
            // Returns null when the session has nothing under this key or holds something other
            // than a DataTable, so the grid then binds to nothing.
            return Session["ErrorSummaryReasons"] as DataTable;
        }

        protected void ListItemCreated(object sender, GridItemEventArgs e)
        {
            // Items.Count is taken as the number of real rows on this page. Example: 3 rows with
            // page size 10 gives delta 7, so AddEmptyRow is called with 7, 6, and so on down to 1.
            if ((e.Item is GridFooterItem) && GridViewControl.Items.Count < GridViewControl.PageSize)
            {
                int delta = GridViewControl.PageSize - GridViewControl.Items.Count;
                for (int i = delta; i > 0; i--)
                {
                    AddEmptyRow(i);
                }
            }
        }

        private void AddEmptyRow(int rowIndex)
        {
            _logger.Entry("AddEmptyRow");
            // With no data rows there is no item to borrow a table and column count from, so the
            // master table view's own table is used instead.
            if (GridViewControl.Items.Count == 0)
            {
                AddRowsWhenNoRecords(rowIndex);
            }
            else
            {
                // A failure while building a padding row is logged and swallowed, so the page
                // still renders, only with fewer blank rows.
                try
                {
                    GridDataItem newitem = new GridDataItem(GridViewControl.Items[0].Parent.Parent as GridTableView, -1, -1, GridItemType.Item);
                    // The new row gets as many cells as the first data row, so its columns line up
                    // with the real ones.
                    var tableRowsCount = GridViewControl.Items[0].Cells.Count;
                    newitem.Cells.AddRange(CreateCells(rowIndex, tableRowsCount));
                    Table parent = GridViewControl.Items[0].Parent as Table;
                    if (parent != null)
                        parent.Rows.Add(newitem);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex);
                }
            }

            _logger.Exit("AddEmptyRow");
        }

        private void AddRowsWhenNoRecords(int rowIndex)
        {
            GridDataItem newitem = new GridDataItem(GridViewControl.MasterTableView, -1, -1, GridItemType.Item);
            Table parent = GridViewControl.MasterTableView.Controls[0] as Table;
            // The column count is read from the table's second row. An exception here is not
            // caught in this method, because the call sits outside AddEmptyRow's try block.
            var tableRowsCount = parent.Rows[1].Cells.Count;
            newitem.Cells.AddRange(CreateCells(rowIndex, tableRowsCount));
            parent.Rows.Add(newitem);
        }

        private TableCell[] CreateCells(int rowIndex, int tableCellsCount)
        {
            TableCell[] cells = new TableCell[tableCellsCount];
            // Cells are filled from the last index down to the first. Each cell holds a
            // non-breaking space so the empty row keeps its height.
            for (int i = tableCellsCount; i > 0; i--)
            {
                var cell = new TableCell();
                cell.CssClass = "rgAltRow";
                // Even row indexes get rgRow and odd ones get rgAltRow, so padding rows alternate.
                // For example, rowIndex 7 gives rgAltRow and 6 gives rgRow.
                if (rowIndex % 2 == 0)
                {
                    cell.CssClass = "rgRow";
                }

                cell.Text = "&nbsp;";
                cells[i - 1] = cell;
            }

            return cells;
        }

        protected void GridViewControl_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            _logger.Entry("NeedDataSource");
            // The grid raises this whenever it needs to bind, paging included, so the session
            // table is read again each time.
            GridViewControl.DataSource = GetListDataSource();
            _logger.Exit("NeedDataSource");
        }
        #endregion

    }
}
