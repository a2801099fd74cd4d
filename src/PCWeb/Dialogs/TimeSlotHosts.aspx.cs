/*
 * Shows, in a paged grid, the hosts for the timeslot given by the "timeslot" query value. Whenever
 * the grid needs data, it gets a DataTable built from the presenter's reservation demands, with
 * one row per allocated host or a single "N/A" row for a demand that has none. When the footer
 * item is created, blank rows are appended until the page holds PageSize rows, so the grid keeps
 * the same height however few hosts there are.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class TimeSlotHosts : iPCPage
    {
        #region Logger

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(ErrorSummaryReasons));

        #endregion Logger

        #region Properties

        #region RequestParams

        protected int TimeslotID
        {
            get
            {
                // -1 stands for a missing or unparsable value.
                int result = -1;
                string timeslot = Request.QueryString[REQUEST_PARAM_TIMESLOT];
                try
                {
                    if (!string.IsNullOrEmpty(timeslot))
                    {
                        // Convert.ToInt32 throws on text such as "12a" or on a number past the int
                        // range; that exception is logged and -1 is returned.
                        result = Convert.ToInt32(timeslot);
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error("Timeslot ID is wrong", ex);
                }
                return result;
            }
        }

        #endregion RequestParams

        /// <summary>
        /// Wraps the grid declared in markup so the handlers below refer to it by one name.
        /// </summary>
        protected RadGrid GridViewControl
        {
            get { return RadGridHosts; }
        }

        #endregion Properties

        #region Request Params Names

        private const string REQUEST_PARAM_TIMESLOT = "timeslot";

        #endregion Request Params Names

        #region Override Methods

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Handlers are attached in Init, before the grid binds, so NeedDataSource and
            // ItemCreated fire on this request.
            GridViewControl.ItemCreated += ListItemCreated;
            GridViewControl.NeedDataSource += RadGridHosts_NeedDataSource; ;
            // Six rows per page; the padding in ListItemCreated fills up to this number.
            GridViewControl.PageSize = 6;
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid), TelerikSkinManagerUtility.Skins.Black);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
        }

        #endregion Override Methods

        #region Events and Data binding methods

        /// <summary>
        /// The grid raises this whenever it needs data, paging included, so the table is rebuilt
        /// from the presenter each time.
        /// </summary>
        protected void RadGridHosts_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            RadGridHosts.DataSource = GetListDataSource();
        }

        private object GetListDataSource()
        {
            DataTable dataTable = CreateHostsTableSchema();
            var reservationDemands = ((IReservationsPresenter)Presenter).GetReservationDemands(TimeslotID);
            foreach (IReservationDemand reservationDemand in reservationDemands)
            {
                // A demand with no allocated hosts still yields one row, with "N/A" as the actual
                // host.
                if (reservationDemand.AllocatedHostsNames.Length == 0)
                {
                    var requestedHosts = reservationDemand.FilterString;
                    DataRow dataRow = dataTable.NewRow();

                    dataRow["Purpose"] = reservationDemand.Purpose;
                    // An empty filter string is shown as the localized "AnyRequestedHosts" text.
                    dataRow["Requested"] = string.IsNullOrEmpty(requestedHosts) ? GetLocalResourceObject("AnyRequestedHosts").ToString() : requestedHosts;
                    dataRow["Actual"] = "N/A";

                    dataTable.Rows.Add(dataRow);
                }
                else
                {
                    // Purpose and requested filter repeat for each host, so a demand with hosts h1
                    // and h2 gives two rows that differ only in Actual.
                    foreach (string host in reservationDemand.AllocatedHostsNames)
                    {
                        var requestedHosts = reservationDemand.FilterString;
                        DataRow dataRow = dataTable.NewRow();

                        dataRow["Purpose"] = reservationDemand.Purpose;
                        dataRow["Requested"] = string.IsNullOrEmpty(requestedHosts) ? GetLocalResourceObject("AnyRequestedHosts").ToString() : requestedHosts;
                        dataRow["Actual"] = host;

                        dataTable.Rows.Add(dataRow);
                    }
                }
            }
            // With no demands, one blank row is added so the bound table is never empty.
            if (dataTable.Rows.Count == 0)
            {
                dataTable.Rows.Add(dataTable.NewRow());
            }
            return dataTable;
        }

        /// <summary>
        /// Builds three string columns whose names match the keys used when filling rows and whose
        /// captions are localized.
        /// </summary>
        private DataTable CreateHostsTableSchema()
        {
            _logger.Entry("CreateHostsTableSchema");

            DataTable dataTable = new DataTable();

            var columnText = this.GetLocalResourceObject("Purpose").ToString();
            DataColumn dataColumn = new DataColumn
            {
                Caption = columnText,
                ColumnName = "Purpose",
                DataType = typeof(String)
            };
            dataTable.Columns.Add(dataColumn);

            columnText = this.GetLocalResourceObject("Requested").ToString();
            dataColumn = new DataColumn
            {
                Caption = columnText,
                ColumnName = "Requested",
                DataType = typeof(String)
            };
            dataTable.Columns.Add(dataColumn);

            columnText = this.GetLocalResourceObject("Actual").ToString();
            dataColumn = new DataColumn
            {
                Caption = columnText,
                ColumnName = "Actual",
                DataType = typeof(String)
            };
            dataTable.Columns.Add(dataColumn);

            _logger.Exit("CreateHostsTableSchema");

            return dataTable;
        }

        protected void ListItemCreated(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridFooterItem)
            {
                // Example: PageSize 6 and 2 items give rowIndex 4, and AddEmptyRow is then called
                // with 4, 3, 2 and 1.
                if (GridViewControl.Items.Count < GridViewControl.PageSize)
                {
                    int rowIndex = GridViewControl.PageSize - GridViewControl.Items.Count;
                    for (int item = rowIndex; item > 0; item--)
                    {
                        this.AddEmptyRow(item);
                    }
                }
            }
        }

        private void AddEmptyRow(int rowIndex)
        {
            _logger.Entry("AddEmptyRow");
            // With no items there is no existing row to take the table and cell count from, so the
            // master table view is used instead.
            if (GridViewControl.Items.Count == 0)
            {
                this.AddRowsWhenNoRecords(rowIndex);
            }
            else
            {
                try
                {
                    // The new row goes into the same table as the first data item and gets as many
                    // cells as it has, so the columns line up.
                    GridDataItem gridDataItem = new GridDataItem(GridViewControl.Items[0].Parent.Parent as GridTableView, -1, -1, GridItemType.Pager);
                    int tableCellsCount = GridViewControl.Items[0].Cells.Count;
                    gridDataItem.Cells.AddRange(this.CreateCells(rowIndex, tableCellsCount));
                    Table table = GridViewControl.Items[0].Parent as Table;
                    if (table != null)
                    {
                        table.Rows.Add(gridDataItem);
                    }
                }
                catch (Exception ex)
                {
                    // Failures while padding are logged and swallowed, so the grid still renders,
                    // just without the blank rows.
                    _logger.Error(ex);
                }
            }
            _logger.Exit("AddEmptyRow");
        }

        private void AddRowsWhenNoRecords(int rowIndex)
        {
            GridDataItem gridDataItem = new GridDataItem(GridViewControl.MasterTableView, -1, -1, GridItemType.Pager);
            // The cell count is taken from the second row of the master view's first child table.
            Table childTable = GridViewControl.MasterTableView.Controls[0] as Table;
            var tableCellsCount = childTable.Rows[1].Cells.Count;
            gridDataItem.Cells.AddRange(this.CreateCells(rowIndex, tableCellsCount));
            childTable.Rows.Add(gridDataItem);
        }

        private TableCell[] CreateCells(int rowIndex, int tableCellsCount)
        {
            TableCell[] tableCells = new TableCell[tableCellsCount];
            // Cells are filled from last to first, and every cell in a row gets the same class.
            for (int item = tableCellsCount; item > 0; item--)
            {
                TableCell tableCell = new TableCell();
                tableCell.CssClass = "rgAltRow";
                // The parity of rowIndex sets the stripe: even gives "rgRow" and odd gives
                // "rgAltRow", so with indexes 4 down to 1 the padded rows alternate.
                if (rowIndex % 2 == 0)
                {
                    tableCell.CssClass = "rgRow";
                }
                // A non-breaking space gives each cell content, so the blank row does not
                // collapse.
                tableCell.Text = "&nbsp;";
                tableCells[item - 1] = tableCell;
            }
            return tableCells;
        }

        #endregion Events and Data binding methods
    }
}
