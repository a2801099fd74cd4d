/*
 * Provides the shared base for grid-based report views. It sets up a RadGrid's events and look,
 * sizes its pages, builds header and data cells for each measurement type across the report items,
 * exports CSV and switches between the main table and a no-data message. Derived classes supply
 * the grid, its data-source and item-bound handlers, the CSV body and the report name. Cells are
 * laid out group by group: for each measurement value type there is one column per report item,
 * and the header builders follow the same order as the data builders. In aggregation mode, cell
 * values add up in the shared Aggregations dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.PAL.Model;
using IXVEVO.PC.PAL.PresentationModel.Layout;
using IXVEVO.PC.PAL.PresentationModel.Model;
using IXVEVO.PC.PAL.PresentationModel.Model.Data;
using IXVEVO.PC.PAL.PresentationModel.Model.Enums;
using IXVEVO.PC.PAL.PresentationModel.Presenter;
using IXVEVO.PC.PAL.PresentationModel.View;
using IXVEVO.PC.Web.Presentation.Layout;
using IXVEVO.PC.Web.UI.WebControls;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.PAL.Views
{
    public abstract class PALTableViewUserControl : PALViewUserControl
    {
        /// <summary>
        /// Text a data cell shows when no measurement value exists for it. It also parses to 0 when
        /// summed.
        /// </summary>
        private const string NA = "N/A";
        private const string TYPE_PROD = "Prod";
        private const string TYPE_LT = "LT";
        private const string TYPE_RUM = "RUM";

        /// <summary>
        /// Holds running totals keyed "groupType_valueType_reportItemId". Nothing in this class
        /// clears it, so each call for the same key adds to the total. Example: cells reading 5 and
        /// then 3 for one key show 5 and then 8.
        /// </summary>
        protected Dictionary<string, double> Aggregations = new Dictionary<string, double>();

        protected abstract void GridViewControl_NeedDataSource(object sender, GridNeedDataSourceEventArgs e);
        protected abstract void GridViewControl_ItemDataBound(object sender, GridItemEventArgs e);

        protected abstract RadGrid GridViewControl { get; }
        protected abstract string GetDataAsCSV();

        protected abstract string ReportName { get; }

        /// <summary>
        /// Page sizing rebinds the grid before padding, so empty rows are added up to the page size
        /// just chosen. The no-data message is updated on every pre-render, even when the part is
        /// on an inactive tab.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (IsWebPartInActiveTab && ReportData.Count > 0)
            {
                SetPageSize();
                GridViewControl.AddEmptyRows(GridViewControl.PageSize); 
            }

            SetSelectMsrMessage();
        }

        /// <summary>
        /// Uses 10 rows by default. A full-screen part with RowsInGrid &gt; 0 derives the size from
        /// client height. Example: height 1000 gives (1000-380)/38 = 16, which stays even. Height
        /// 800 gives 11, which becomes 10. Height 500 gives 3, which becomes 2 and is then raised
        /// to 10.
        /// </summary>
        private void SetPageSize()
        {
            int pageSize = 10;
            if (CurrentWebPart != null && CurrentWebPart.IsFullScreen)
            {   
                if (CurrentWebPart.RowsInGrid > 0)
                {
                    pageSize = (PAL.Presenter.GetDashboardPresenter().ClientHeight - 380) / 38; // (dashboard height - (other elements height)) / (height of one record) 
                    // Odd sizes are rounded down to an even number before the minimum of 10 is
                    // applied.
                    if (pageSize % 2 == 1) pageSize--;
                    if (pageSize < 10) pageSize = 10;
                    // A posted page size that differs from the computed one means the user picked
                    // a size, so the web part's stored RowsInGrid takes over.
                    if (Request.Form["hidSize"] != null && Request.Form["hidSize"] != pageSize.ToString())
                    {
                        pageSize = CurrentWebPart.RowsInGrid;
                    }
                }
            }
            GridViewControl.PageSize = pageSize;
                GridViewControl.MasterTableView.Rebind();
          
        }

        /// <summary>
        /// Must run before the grid binds so that NeedDataSource is attached. Calling it twice
        /// attaches every handler twice. Embedded skins and base styles are turned off, so the
        /// "HPX" look depends on stylesheets the site provides. The fixed table layout makes the
        /// percentage widths set on cells take effect.
        /// </summary>
        protected void SetGridViewStyle()
        {
            GridViewControl.NeedDataSource += GridViewControl_NeedDataSource;
            GridViewControl.ItemCreated += GridViewControl_ItemCreated;
            GridViewControl.ItemDataBound += GridViewControl_ItemDataBound;
            GridViewControl.AllowPaging = true;
            GridViewControl.PageIndexChanged += GridViewControl_PageIndexChanged;
            GridViewControl.Culture = Thread.CurrentThread.CurrentUICulture;
            GridViewControl.GridLines = GridLines.None;
            GridViewControl.Width = Unit.Percentage(100);
            GridViewControl.HeaderStyle.HorizontalAlign = HorizontalAlign.Left;

            GridViewControl.Skin = "HPX";
            GridViewControl.EnableEmbeddedSkins = false;
            GridViewControl.EnableEmbeddedBaseStylesheet = false;


            GridViewControl.MasterTableView.TableLayout = GridTableLayout.Fixed;
        }

        void GridViewControl_PageIndexChanged(object sender, GridPageChangedEventArgs e)
        {
            var pageIndex = GridViewControl.CurrentPageIndex;
        }

        /// <summary>
        /// Only the numeric pager mode is replaced with the custom pager; other pager modes keep
        /// the grid's default pager.
        /// </summary>
        void GridViewControl_ItemCreated(object sender, Telerik.Web.UI.GridItemEventArgs e)
        {
            if (e.Item is GridPagerItem)
            {
                GridPagerItem pagerItem = e.Item as GridPagerItem;
                if (GridViewControl.PagerStyle.Mode == GridPagerMode.NumericPages)
                {
                    GridPagerHelper.CreateCustomPager(CurrentWebPart, GridViewControl, pagerItem, "NumericPagerPlaceHolder", false);
                }
            }
        }

        /// <summary>
        /// Sends the posted hidSize string to the pager helper unparsed. If the field is not
        /// posted, nothing happens.
        /// </summary>
        protected void btnPageSizeChange_Click(object sender, EventArgs e)
        {
            if (Request.Form["hidSize"] != null)
            {
                string size = Request.Form["hidSize"];
                GridPagerHelper.ChangeGridPageSize(CurrentWebPart, GridViewControl, size);
            }
        }

        /// <summary>
        /// Builds three CSV header lines and returns an empty builder when IsFromDLT. Each line
        /// starts with a comma, which leaves the first column for row labels. Example: one type
        /// with value types G1 and G2 and three report items in previous mode gives six titles.
        /// Line one is ",Type,,,,,,". Line two is ",G1,,,G2,,,", since 6/2 = 3 commas follow each
        /// group. Line three holds six quoted titles, each followed by a comma.
        /// </summary>
        protected StringBuilder GetReportHeader(List<string> selectedMeasurmentTypes)
        {
            if (IsFromDLT)
            {
                return new StringBuilder();
            }

            var headers = selectedMeasurmentTypes.Select(msrType => new
                {
                    msrType,
                    measurmentAggregates = CurrentWebPartElement.GetMeasurementAgregates(msrType)
                }).Select(a => new Headers
                {
                    MeasurmentType = a.msrType,
                    MeasurmentGroups = GetUpperHeadersCells(a.measurmentAggregates).ToList(),
                    ReportItemsTitles = GetHeaderCells(a.measurmentAggregates.Count).ToList(),
                });

            StringBuilder firstLine = new StringBuilder(",");
            StringBuilder secondLine = new StringBuilder(",");
            StringBuilder thirdLine = new StringBuilder(",");

            foreach (Headers h in headers)
            {
                firstLine.Append(h.MeasurmentType);
                firstLine.Append(',', h.ReportItemsTitles.Count);
                foreach (TableCell tableCell in h.MeasurmentGroups)
                {
                    secondLine.Append(tableCell.Text);
                    secondLine.Append(',', h.GroupsPerReportItem);
                }
                AddRow(h.ReportItemsTitles, thirdLine);
            }

            StringBuilder res = new StringBuilder();
            res.AppendLine(firstLine.ToString());
            res.AppendLine(secondLine.ToString());
            res.AppendLine(thirdLine.ToString());

            return res;
        }

        /// <summary>
        /// Holds the header cells for one measurement type while the CSV header is assembled.
        /// </summary>
        protected class Headers
        {
            public string MeasurmentType { get; set; }
            public List<TableCell> MeasurmentGroups { get; set; }
            public List<TableCell> ReportItemsTitles { get; set; }
            /// <summary>
            /// Titles divided by groups, which is the number of report-item columns under each
            /// value-type group. Example: 6 titles and 2 groups give 3.
            /// </summary>
            public int GroupsPerReportItem { get { return ReportItemsTitles.Count / MeasurmentGroups.Count; } }
        }

        /// <summary>
        /// Wraps each cell's text in double quotes and appends a comma after every cell, including
        /// the last one.
        /// </summary>
        protected static void AddRow(IEnumerable<TableCell> cells, StringBuilder sb)
        {
            foreach (TableCell cell in cells)
            {
                sb.AppendFormat("\"{0}\"", cell.Text);
                sb.Append(",");
            }
        }

        /// <summary>
        /// Replaces the whole response with the CSV as a download named after ReportName.
        /// Response.End stops page processing, so nothing after this call runs.
        /// </summary>
        public void ExportToCSV()
        {
            Response.ClearHeaders();
            Response.ContentType = "text/csv";
            Response.AddHeader("Content-Disposition", string.Format("attachment; filename=\"{0}.csv\"", ReportName));
            Response.ClearContent();
            Response.Write(GetDataAsCSV());
            Response.End();
        }

        /// <summary>
        /// With no report data, or no data in the view, the main table is hidden. The error panel
        /// is then sized to the view (3 px wider) and shows NoData. Only users allowed to edit get
        /// a clickable message, and which one depends on what is missing. Otherwise the main table
        /// is shown again.
        /// </summary>
        protected void SetSelectMsrMessage()
        {
            if (ReportData == null || ReportData.Count == 0 || !ViewData.IsContainsData())
            {
                MainTableControl.Style.Add("display", "none");
                ErrorTableControl.Style.Add("display", "block");
                ErrorTableControl.Style.Add("Width", string.Format("{0}px", ViewWidth.Value + 3));
                ErrorTableControl.Style.Add("Height", string.Format("{0}px", ViewHeight.Value));
                ErrorMessageControl.Text = Translate("NoData");

                if (PAL.Presenter.GetDashboardPresenter().Permissions.IsAllowEdit)
                {
                    // The outer condition already holds here, so this tells apart "report data
                    // exists but the selected measurements have none", which offers measurement
                    // selection, from "no report data at all".
                    if (ReportData != null && ReportData.Count > 0 && !ViewData.IsContainsData())
                    {
                        if (CurrentWebPart != null)
                        {
                            ErrorMessageControl.Text = string.Format("<a href='#' onclick=\"HideWebPartOptions();SetActiveWebPartID('{0}');SetItemTypeID({1});" +
                                                                     "SelectMeasurements(); return false;\">{2}</a>", ID, ItemTypeID, Translate("NoDataSelectMeasurements"));
                        }
                    }
                    else
                    {
                        // Without operational data processors, the link only raises a client alert
                        // instead of opening the data selection window.
                        if (PAL.Presenter.GetDataSetsPresenter().HasOperationalDataProcessors)
                        {
                            ErrorMessageControl.Text = string.Format("<a href='#' onclick=\"HideWebPartOptions();openSelectDataWindow({0}, '0'); return false;\">{1}</a>",
                                                                     PAL.Presenter.ReportId, Translate("NoReportData"));
                        }
                        else
                        {
                            ErrorMessageControl.Text = string.Format("<a href='#' onclick=\"HideWebPartOptions();alertNoDataProcessor(); return false;\">{0}</a>",
                                                                     Translate("NoReportData"));
                        }
                    }
                }

            }
            else
            {
                if (MainTableControl.Style["display"] != "block")
                {
                    MainTableControl.Style.Add("display", "block");
                    ErrorTableControl.Style.Add("display", "none");
                }
            }

        }

        protected static void AddTR(Table table, IEnumerable<TableCell> cells)
        {
            var tableRow = new TableRow();
            tableRow.Cells.AddRange(cells.ToArray());
            table.Rows.Add(tableRow);
        }


        protected List<TableCell> GetDataCells(string msrType, string transName)
        {
            return GetDataCells(msrType, transName, false);
        }

        /// <summary>
        /// The aggregationMode argument only matters for baseline comparison. In previous-item
        /// comparison, aggregation is decided for each measurement type by
        /// CurrentWebPartElement.IsInAggregationMode.
        /// </summary>
        protected List<TableCell> GetDataCells(string msrType, string transName, bool aggregationMode)
        {
            if (ComparisonMode == ComparisonMode.ComparedByBaseline)
            {
                return CellsComparedByBaseline(msrType, transName, aggregationMode);
            }

            return CellsComparedByPrevios(msrType, transName);
        }

        /// <summary>
        /// double.TryParse uses the current culture. On failure, for example with "N/A", it leaves
        /// 0. A parsed NaN is also turned into 0, so the running total stays a number. The cell's
        /// text is then replaced by the translated total.
        /// </summary>
        private void SetAggregatedValue(TableCell cell, string groupType, MeasurementValueType msrValueType, int reportItemId)
        {
            string key = string.Format("{0}_{1}_{2}", groupType, msrValueType, reportItemId);
            double cellValue;
            double.TryParse(cell.Text, out cellValue);
            if (Double.IsNaN(cellValue))
            {
                cellValue = 0;
            }

            if (!Aggregations.ContainsKey(key))
            {
                Aggregations.Add(key, 0);
            }
            Aggregations[key] += cellValue;
            cell.Text = Translate(Aggregations[key].ToString());
        }

        /// <summary>
        /// Returns an empty list when ReportData is null. Cells run value type by value type, with
        /// one cell per report item in ReportData order. The first item counts as the base and
        /// shows its raw value; the others show differences. Example: 2 value types and 3 items
        /// give [V1:r1,r2,r3, V2:r1,r2,r3].
        /// </summary>
        protected List<TableCell> CellsComparedByPrevios(string msrType, string transName)
        {
             
            HashSet<MeasurementValueType> groupMsrValueTypes = CurrentWebPartElement.GetMeasurementAgregates(msrType);
            List<TableCell> dataCells = new List<TableCell>();
            if (DataSetsPresenter.ReportData != null)
            {
                foreach (var msrValueType in groupMsrValueTypes)
                {

                    bool isBase = true;
                    foreach (ReportItemAdapter rdi in DataSetsPresenter.ReportData)
                    {
                        MeasurementKey mk = new MeasurementKey(rdi.ID, msrType, transName);

                        MeasurementValue mv = null;
                        if (MeasurementsData != null && MeasurementsData[mk] != null && MeasurementsData[mk][msrValueType] != null)
                        {
                            mv = MeasurementsData[mk][msrValueType];
                        }

                        TableCell cell = AddCellToInnerTable(mv, isBase, groupMsrValueTypes.Count, CurrentWebPartElement.IsInAggregationMode(msrType));
                        
                        if (CurrentWebPartElement.IsInAggregationMode(msrType))
                        {
                            SetAggregatedValue(cell, mk.Type, msrValueType, rdi.ID);
                        }
                        dataCells.Add(cell);
                        isBase = false;
                    }
                }

            }

            return dataCells;
        }

        /// <summary>
        /// For each value type, the base report's cell comes first and is followed by one cell for
        /// each compared report. This matches the header order built in GetHeaderCells.
        /// </summary>
        protected List<TableCell> CellsComparedByBaseline(string msrType, string transName, bool aggregationMode)
        {

            HashSet<MeasurementValueType> groupMsrValueTypes = CurrentWebPartElement.GetMeasurementAgregates(msrType);
            List<TableCell> dataCells = new List<TableCell>();

            foreach (var msrValueType in groupMsrValueTypes)
            {
                MeasurementKey mk = new MeasurementKey(DataSetsPresenter.BaseReportData.ID, msrType, transName);
                MeasurementValue mv = null;
                if (MeasurementsData != null && MeasurementsData[mk] != null && MeasurementsData[mk][msrValueType] != null)
                {
                    mv = MeasurementsData[mk][msrValueType];
                }

                TableCell cell = AddCellToInnerTable(mv, true, groupMsrValueTypes.Count, aggregationMode);
                if (aggregationMode)
                {
                    SetAggregatedValue(cell, mk.Type, msrValueType, mk.ReportItemId);
                }
                dataCells.Add(cell);

                foreach (ReportItemAdapter rdi in DataSetsPresenter.ComparedReportData)
                {
                    mk = new MeasurementKey(rdi.ID, msrType, transName);
                    mv = null;
                    if (MeasurementsData != null && MeasurementsData[mk] != null && MeasurementsData[mk][msrValueType] != null)
                    {
                        mv = MeasurementsData[mk][msrValueType];
                    }

                    cell = AddCellToInnerTable(mv, false, groupMsrValueTypes.Count, aggregationMode);
                    if (aggregationMode)
                    {
                        SetAggregatedValue(cell, mk.Type, msrValueType, mk.ReportItemId);
                    }

                    dataCells.Add(cell);
                }
            }

            return dataCells;
        }

        /// <summary>
        /// Repeats the list of report items once per value type, so each header cell sits above the
        /// data cell built for the same item and group.
        /// </summary>
        protected IEnumerable<TableCell> GetHeaderCells(int groupMsrValueTypesCount)
        {
            List<TableCell> cells = new List<TableCell>();
            if (ComparisonMode == ComparisonMode.ComparedByBaseline)
            {
                for (int i = 0; i < groupMsrValueTypesCount; i++)
                {
                    cells.Add(GetHeaderCell(true, DataSetsPresenter.BaseReportData, groupMsrValueTypesCount)); //this is the base
                    cells.AddRange(DataSetsPresenter.ComparedReportData.Select(item => GetHeaderCell(false, item, groupMsrValueTypesCount)));
                }
            }
            else
            {
                for (int i = 0; i < groupMsrValueTypesCount; i++)
                {
                    cells.AddRange(DataSetsPresenter.ReportData.Select(item => GetHeaderCell(false, item, groupMsrValueTypesCount)));
                }
            }

            return cells;

        }

        /// <summary>
        /// The width is split evenly: for example, 2 groups and 4 report items give 100/(2*4) =
        /// 12.5%. Any context that is not production is labelled LT. The base tag is added only
        /// when isBase is set and more than one report item exists. A null item gives a cell that
        /// has only its width and style.
        /// </summary>
        protected TableCell GetHeaderCell(bool isBase, ReportItemAdapter item, int groupMsrValueTypesCount)
        {
            TableCell cell = new TableCell();
            cell.Width = Unit.Percentage(100.0 / (groupMsrValueTypesCount * ReportData.Count));
            if (item != null)
            {
                string dataSourceName = (item.ContextType == DataType.Production) ? TYPE_PROD : TYPE_LT;

                string text = (item.ContextType == DataType.Production) ? Translate("Production") + ": " + item.ContextName : Translate("Test") + ": " + item.TestName;

                cell.Text = isBase && DataSetsPresenter.ReportData.Count > 1 ? string.Format("{0}({1})[{2}]", item.ID, dataSourceName, Translate("base")) 
                                                                             : string.Format("{0}({1})", item.ID, dataSourceName);

                cell.ToolTip = isBase && DataSetsPresenter.ReportData.Count > 1 ? string.Format("{0} ({1}) [{2}] [{3}]", item.ID, text, item.StartTime.ToShortDateString(), Translate("base"))
                                                                                : string.Format("{0} ({1}) [{2}]", item.ID, text, item.StartTime.ToShortDateString());

            }
            cell.Style.Add("border-right-style", "none");
            return cell;
        }

        /// <summary>
        /// A missing value leaves NA. The base cell, and every cell in aggregation mode, shows the
        /// raw value. Other cells show the difference, using the original-value mode for DLT. When
        /// a value exists and the view is not from DLT, CurrentWebPart must be non-null, because
        /// its settings are read.
        /// </summary>
        protected TableCell AddCellToInnerTable(MeasurementValue value, bool isBase, int groupMsrValueTypesCount, bool isAggregationMode)
        {
            var cell = new TableCell();     
            cell.Width = DataSetsPresenter.ReportData == null ? Unit.Empty : Unit.Percentage(100.0/groupMsrValueTypesCount/ReportData.Count);
            cell.Text = NA;

            if (value != null)
            {

                if (isAggregationMode)
                {
                    cell.Text = Translate(value.ValueString);
                }
                else
                {
                    cell.Text = isBase ? Translate(value.ValueString) : Translate(value.GetValueDifferenceString((IsFromDLT) ? ComparisionDiffMode.originalvalue : CurrentWebPart.ComparisionDiffMode));    
                }

                if (IsFromDLT || CurrentWebPart.IsColorView)
                {
                    cell.BackColor = value.ThresholdColor;    
                }
            }
            cell.Style.Add("border-right-style", "none");
            return cell;
        }

        /// <summary>
        /// One cell per value type, each spanning ReportData.Count columns so that it covers that
        /// group's report-item cells. The query is lazy, so every enumeration creates new cells.
        /// </summary>
        protected IEnumerable<TableCell> GetUpperHeadersCells(HashSet<MeasurementValueType> groupDefinition)
        {
            return groupDefinition.Select(val => new TableCell
            {
                ColumnSpan = ReportData.Count,
                Text = Translate(val.ToString())
            });
        }


        /// <summary>
        /// Used as a number in the client script link built in SetSelectMsrMessage. It needs
        /// CurrentWebPart to be non-null.
        /// </summary>
        protected int ItemTypeID
        {
            get
            {
                return (int) CurrentWebPart.ItemTypeID;
            }
        }
    }
}
