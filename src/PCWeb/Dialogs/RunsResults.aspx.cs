/*
 * Shows the results of one run in a paged Telerik grid inside a dialog, with a toolbar button
 * whose command argument is the selected result id. Data comes from Presenter.Get(), turned into a
 * DataTable both when the grid raises NeedDataSource and again in OnPreRender. OnPreRender
 * rebinds, reselects the row matching the presenter's selected result id and enables the button
 * from that id. The selection is kept in the presenter: a row click stores the id read from the
 * row's cells, and the first non-postback load resets it to -1. When the footer is created, a page
 * with fewer rows than PageSize is padded with blank rows.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.Infra.Library.Utilities.API;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class RunsResults : Web.Presentation.Common.iPCPage
    {
        /// <summary>
        /// Zero-based cell position that ResultID reads the id from; it must stay in step with the
        /// grid's column layout.
        /// </summary>
        private const int RESULT_ID_CELL_INDEX = 2;
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(RunsResults));
        private DataHelper _dataHelper;

        protected bool IsEmptyDataSourceGrid { get; set; }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            GridViewControl.ItemCreated += ListItemCreated;
            GridViewControl.NeedDataSource += this.GridViewControl_NeedDataSource;
            GridViewControl.AllowPaging = true;
            GridViewControl.GridLines = GridLines.None;
            GridViewControl.Width = Unit.Percentage(99);
            GridViewControl.HeaderStyle.HorizontalAlign = HorizontalAlign.Left;
            GridViewControl.Skin = "HPX";
            GridViewControl.EnableEmbeddedSkins = false;
            // Six rows per page; ListItemCreated pads a shorter page up to this count.
            GridViewControl.PageSize = 6;
            this.RegisterTelerikSkin(typeof(RadGrid));
            this.RegisterTelerikSkin(typeof(RadToolBar));
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Only on the first request is the selection cleared to -1, which leaves the
                // download button disabled; postbacks keep whatever the presenter already holds.
                Presenter.SetSelectedResult(-1);
            }
            Page.Title = string.Format(GetLocalResourceObject("ResultsForRunID").ToString(), Presenter.SelectedRunId);
            // Attached on every request because event wiring is not kept across postbacks; Load
            // runs before postback events are raised, so the handler is in place in time.
            GridViewControl.SelectedIndexChanged += GridViewControl_SelectedIndexChanged;
            PageHeaderManager.RegisterJavascriptInclude(this, "RunsResults.ascx.js", ResolveUrl("~/PCWeb/RunsResults.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Rebinding here, after postback event handlers have run, shows any selection they
            // stored; SetSelectedRow must come after Rebind because rebinding recreates the grid
            // items.
            GridViewControl.DataSource = GetListDataSource();
            GridViewControl.Rebind();
            SetSelectedRow();
            UpdateToolBarState();
        }

        private void GridViewControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // ResultID is -1 when nothing is selected or the id cell is not numeric.
            Presenter.SetSelectedResult(ResultID);
        }

        protected object GetListDataSource()
        {
            var dt = DataHelper.GetDataTableFromCollection(Presenter.Get());
            // An empty result set gets one blank row so the grid still binds a row; the flag makes
            // SetResultTypeIcon return the blank image for it.
            if (dt.Rows.Count == 0)
            {
                dt.Rows.Add(dt.NewRow());
                IsEmptyDataSourceGrid = true;
            }
            return dt;
        }

        public DataHelper DataHelper
        {
            get
            {
                // Created lazily, once per page instance.
                if (_dataHelper == null)
                {
                    _dataHelper = new DataHelper();
                }
                return _dataHelper;
            }
        }

        private int ResultID
        {
            get
            {
                int id;
                // Reads the text of cell 2 of the first selected item, e.g. "57" gives 57, while
                // empty or non-numeric text gives -1.
                if (GridViewControl.SelectedItems.Count > 0 && int.TryParse(((TableRow)GridViewControl.SelectedItems[0]).Cells[RESULT_ID_CELL_INDEX].Text, out id))
                    return id;
                else
                    return -1;
            }
        }

        private void UpdateToolBarState()
        {
            // Ids of 0 or less, including -1 for no selection, disable the button; the argument is
            // the id as text, e.g. "57" or "-1".
            var enabled = Presenter.SelectedResultId > 0;
            DownloadToolBar.CommandArgument = Presenter.SelectedResultId + "";
            DownloadToolBar.Enabled = enabled;
        }

        private RadToolBarButton DownloadToolBar
        {
            // Relies on the download button being the toolbar's first item.
            get { return (RadToolBarButton)toolbar.Items[0]; }
        }

        private void SetSelectedRow()
        {
            for (var i = 0; i < GridViewControl.Items.Count; i++)
            {
                // Compares the Id column text with the selected id as a string; -1 matches no
                // bound row, so nothing gets selected.
                if (GridViewControl.MasterTableView.Items[i]["Id"].Text.Equals(Presenter.SelectedResultId.ToString()))
                {
                    GridViewControl.MasterTableView.Items[i].Selected = true;
                }
            }
        }

        protected void ListItemCreated(object sender, GridItemEventArgs e)
        {
            // Padding happens when the footer is created; e.g. 4 items with PageSize 6 gives i = 2
            // then 1, so AddEmptyRow(2) and AddEmptyRow(1) add two rows.
            if (e.Item is GridFooterItem && GridViewControl.Items.Count < GridViewControl.PageSize)
            {
                for (var i = GridViewControl.PageSize - GridViewControl.Items.Count; i > 0; i--)
                {
                    AddEmptyRow(i);
                }
            }
        }

        private void AddEmptyRow(int rowIndex)
        {
            _logger.Entry("AddEmptyRow");
            // With no items there is no existing row to borrow the table from, so the master table
            // view's table is used instead.
            if(GridViewControl.Items.Count == 0) //handling With No Records
            {
                AddRowsWhenNoRecords(rowIndex);
            }
            else
            {
                try
                {
                    // The blank item belongs to the table view that owns the first data item and
                    // copies that row's cell count so its columns line up.
                    var gridRow = new GridDataItem(GridViewControl.Items[0].Parent.Parent as GridTableView, -1, -1, GridItemType.Pager);
                    var tableCellsCount = ((TableRow)GridViewControl.Items[0]).Cells.Count;
                    ((TableRow)gridRow).Cells.AddRange(CreateCells(rowIndex, tableCellsCount));
                    var Table = GridViewControl.Items[0].Parent as Table;

                    if (Table != null)
                    {
                        Table.Rows.Add(gridRow);
                    }
                }
                catch (Exception ex)
                {
                    // A failure while padding is logged and that row is skipped, so rendering goes
                    // on.
                    _logger.Error(ex);
                }
            }
            
            _logger.Exit("AddEmptyRow");
        }

        private void AddRowsWhenNoRecords(int rowIndex)
        {
            var gridRow = new GridDataItem(GridViewControl.MasterTableView, -1, -1, GridItemType.Pager);
            Table Table = GridViewControl.MasterTableView.Controls[0] as Table;
            // Row 1 of the master table supplies the column count, so that row must exist.
            var tableCellsCount = Table.Rows[1].Cells.Count;
            ((TableRow)gridRow).Cells.AddRange(CreateCells(rowIndex, tableCellsCount));
            Table.Rows.Add(gridRow);
        }

        private TableCell[] CreateCells(int rowIndex, int tableCellsCount)
        {
            var cells = new TableCell[tableCellsCount];
            // Fills the array from the end; even rowIndex gets "rgRow", odd gets "rgAltRow" (e.g.
            // 2 gives rgRow, 1 gives rgAltRow), and the non-breaking space keeps each cell from
            // collapsing.
            for (var i = tableCellsCount; i > 0; i--)
            {
                var td = new TableCell { CssClass = "rgAltRow" };
                if (rowIndex % 2 == 0)
                {
                    td.CssClass = "rgRow";
                }
                td.Text = "&nbsp;";
                cells[i - 1] = td;
            }
            return cells;
        }

        protected void GridViewControl_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            _logger.Entry("NeedDataSource");
            // Uses the same source as OnPreRender whenever the grid asks for data itself, e.g. on
            // paging.
            GridViewControl.DataSource = GetListDataSource();
            _logger.Exit("NeedDataSource");
        }

        protected RadGrid GridViewControl
        {
            get { return list; }
        }

        protected string SetResultTypeIcon(object resultObj)
        {
            var resultRow = resultObj as System.Data.DataRowView;
            var img = Web.UI.UserSite.Images.ConstImages.Blank;
            if (resultRow != null && !IsEmptyDataSourceGrid)
            {
                // Upper-casing makes the match case-insensitive; an unlisted type or the
                // placeholder row keeps the blank image, and "CUSTOM REPORT" and "RICH REPORT"
                // share one icon.
                var resultType = resultRow["Type"].ToString().ToUpper();
                switch (resultType)
                {
                    case "OUTPUT LOG":
                        img = Web.UI.UserSite.Images.ConstImages.OutputLogResults;
                        break;
                    case "HTML REPORT":
                        img = Web.UI.UserSite.Images.ConstImages.HtmlReport;
                        break;
                    case "RAW RESULTS":
                        img = Web.UI.UserSite.Images.ConstImages.RawResults;
                        break;
                    case "ANALYZED RESULT":
                        img = Web.UI.UserSite.Images.ConstImages.AnalyzedResults;
                        break;
                    case "CUSTOM REPORT":
                    case "RICH REPORT":
                        img = Web.UI.UserSite.Images.ConstImages.RichReport;
                        break;
                }
            }
            return img;
        }
    }
}
