/*
 * Dialog page that lists the hosts a test demands, with host and Vuser totals, from an
 * ICandidateReservationsResponse kept in session under CandidateReservationsResponse. OnInit
 * configures the RadGrid and wires NeedDataSource to GetListDataSource, which turns the response's
 * host strings into rows. When the footer item is created, blank rows are appended so a page with
 * fewer than PageSize data rows is still padded to ten. Page_Load writes the totals into labels
 * and into the static hostsNum and vusersNum.
 */
using IXVEVO.PC.API.ClientBL;
using IXVEVO.PC.Common;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Model.Common;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Common.Exceptions;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public class RequestedResources : PageBase
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(RequestedResources));
        /// <summary>
        /// Static, so each Page_Load with a session response overwrites one value shared by all
        /// instances.
        /// </summary>
        public static int hostsNum, vusersNum;

        /// <summary>
        /// Per-request cache of the session entry, filled on first access to CandidateReservations.
        /// </summary>
        private IXVEVO.PC.Web.Model.Api.ICandidateReservationsResponse _candidateReservations;

        protected Label lblTotalVusersTitle;
        protected Label lblTotalVusers;
        protected Label lblTotalHostsNumberTitle;
        protected Label lblTotalHostsNumber;
        protected RadGrid list;
        protected Button btnClose;

        /// <summary>
        /// base.OnInit runs first, then the grid gets its skin, handlers and paging settings.
        /// PageSize 10 is also the target row count for the footer padding.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, GridViewControl.GetType());
            GridViewControl.ItemCreated += new GridItemEventHandler(ListItemCreated);
            GridViewControl.NeedDataSource += new GridNeedDataSourceEventHandler(GridViewControl_NeedDataSource);
            GridViewControl.AllowPaging = true;
            GridViewControl.GridLines = GridLines.None;
            GridViewControl.Width = Unit.Percentage(100);
            GridViewControl.HeaderStyle.HorizontalAlign = HorizontalAlign.Left;
            GridViewControl.Skin = "HPX";
            GridViewControl.EnableEmbeddedSkins = false;
            GridViewControl.PageSize = 10;
        }
     
        protected void Page_Load(object sender, EventArgs e)
        {
            // Like GetListDataSource, Page_Load skips the totals when the session entry is missing.
            if (CandidateReservations != null)
            {
                hostsNum = CandidateReservations.TestDemandHostsNumber;
                vusersNum = CandidateReservations.TestDemandVusers;

                lblTotalHostsNumber.Text = CandidateReservations.TestDemandHostsNumber.ToString();
                lblTotalVusers.Text = CandidateReservations.TestDemandVusers.ToString();
            }
            
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", this.ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
        }

        protected RadGrid GridViewControl
        {
            get
            {
                return list;
            }
        }

        /// <summary>
        /// Returns an empty list when the session entry is missing. Each host string is copied
        /// as-is, except one exactly equal to "&lt;controller purpose&gt;: &lt;dedicated&gt;" built
        /// from HostManager constants, which becomes the localized ControllerDedicated text.
        /// </summary>
        protected IList<string> GetListDataSource()
        {
            IList<string> res = new List<string>();
            if (CandidateReservations != null)
            {
                foreach (var host in CandidateReservations.TestDemandHosts)
                {
                    if (host.Equals(String.Format("{0}: {1}", HostManager.HOST_PURPOSE_CONTROLLER, HostManager.DEDICATED)))
                    {
                        res.Add((GetLocalResourceObject("ControllerDedicated")).ToString());
                    }
                    else
                    {
                        res.Add(host);
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// A missing entry, or one of another type, leaves the cache null, so later accesses read
        /// the session again.
        /// </summary>
        private ICandidateReservationsResponse CandidateReservations
        {
            get
            {
                if (_candidateReservations == null)
                {
                    _candidateReservations = Session["CandidateReservationsResponse"] as ICandidateReservationsResponse;
                }

                return _candidateReservations;
            }
        }
        
        protected void ListItemCreated(object sender, GridItemEventArgs e)
        {
            // Padding is added only while the footer is created, using the data items present at
            // that point. For example, 3 items with PageSize 10 makes i run from 7 down to 1 and
            // adds seven blank rows.
            if (e.Item is GridFooterItem)
            {
                if (GridViewControl.Items.Count < GridViewControl.PageSize)
                {
                    for (int i = GridViewControl.PageSize - GridViewControl.Items.Count; i > 0; i--)
                    {
                        this.AddEmptyRow(i);
                    }
                }
            }
        }


        /// <summary>
        /// With no data items the blank row is built from MasterTableView. Otherwise it is modelled
        /// on the first item: same table view, same cell count, and it is appended to the first
        /// item's parent Table. Any exception is logged and that row is skipped.
        /// </summary>
        private void AddEmptyRow(int rowIndex)
        {
            _logger.Entry("AddEmptyRow");
            if (GridViewControl.Items.Count == 0)
            {
                this.AddRowsWhenNoRecords(rowIndex);
            }
            else
            {
                try
                {
                    var gridRow = new GridDataItem(GridViewControl.Items[0].Parent.Parent as GridTableView, -1, -1, GridItemType.Item);

                    int cellsCount = GridViewControl.Items[0].Cells.Count;
                    gridRow.Cells.AddRange(this.CreateCells(rowIndex, cellsCount));
                    var table = GridViewControl.Items[0].Parent as Table;
                    if (table != null)
                    {
                        table.Rows.Add(gridRow);
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error(ex);
                }
            }
            _logger.Exit("AddEmptyRow");
        }

        /// <summary>
        /// The cell count is read from the second row of the master view's first Table control.
        /// </summary>
        private void AddRowsWhenNoRecords(int rowIndex)
        {
            var gridRow = new GridDataItem(GridViewControl.MasterTableView, -1, -1, GridItemType.Item);
            var table = GridViewControl.MasterTableView.Controls[0] as Table;
            int cellsCount = table.Rows[1].Cells.Count;
            gridRow.Cells.AddRange(this.CreateCells(rowIndex, cellsCount));
            table.Rows.Add(gridRow);
        }
        /// <summary>
        /// Every cell gets a non-breaking space so the empty row still renders. An even rowIndex
        /// gives rgRow and an odd one gives rgAltRow; for example 7 gives rgAltRow and 6 gives
        /// rgRow.
        /// </summary>
        private TableCell[] CreateCells(int rowIndex, int tableCellsCount)
        {
            TableCell[] cells = new TableCell[tableCellsCount];
            for (int i = tableCellsCount; i > 0; i--)
            {
                TableCell cell = new TableCell();
                cell.CssClass = "rgAltRow";
                if (rowIndex % 2 == 0)
                {
                    cell.CssClass = "rgRow";
                }
                cell.Text = "&nbsp;";

                cells[i-1] = cell;
            }
            return cells;
        }
        /// <summary>
        /// The grid raises this whenever it needs data, such as on first load or a page change. It
        /// rebuilds the list from the session response each time.
        /// </summary>
        protected void GridViewControl_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            _logger.Entry("NeedDataSource");
            GridViewControl.DataSource = GetListDataSource();
            _logger.Exit("NeedDataSource");
        }
        
    }
}
