/*
 * Shows per-transaction measurements in a RadGrid and as CSV. When the web part is in the active
 * tab and has data, Page_Load sets the comparison caption, rebuilds the columns and rebinds.
 * NeedDataSource supplies one row per transaction, and ItemDataBound fills each template column
 * with a small table of header or value cells. The column order built in AddGridColumns
 * (transaction, optional script groups, then each selected measurement group with an optional
 * aggregate column) must match the cell index arithmetic in ItemDataBound.
 */
namespace IXVEVO.PC.Web.UI.UserSite.PAL.Views
{
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Collections.Generic;
    using Telerik.Web.UI;
    using System;
    using System.Drawing;
    using IXVEVO.PC.PAL.PresentationModel.View;
    using System.Linq;
    using IXVEVO.PC.PAL.PresentationModel.Model.Definition;
    using IXVEVO.PC.PAL.Model;
    using IXVEVO.PC.PAL.PresentationModel.Collections;
    using IXVEVO.PC.Web.UI.UserSite.Properties;

    public class TrafficView : PALTableViewUserControl
    {
        /// <summary>
        /// These are the cell position of the transaction column in grid rows and the field names
        /// shared by NeedDataSource's anonymous rows and the bound columns.
        /// </summary>
        private const int TRANSACTION_CELL_INDEX = 2;
        private const string SCRIPT_COLUMN = "Scripts";
        private const string SCRIPT_GROUP_COLUMN = "ScriptGroups";
        private const string TRANSACTION_NAME = "Transaction";

        private static readonly IXVEVO.LT.Logger.ILTLogger _logger = IXVEVO.LT.Logger.LTLogger.GetLogger(typeof(TrafficView));

        protected Label comparingToMesage;
        protected HtmlGenericControl divMain;
        protected RadGrid list;
        protected HtmlGenericControl divErr;
        protected Label lblErr;

        #region PAGE LOAD
        protected void Page_Load(object sender, EventArgs e)
        {
            // Numeric paging is set on every load, before the data check.
            GridViewControl.PagerStyle.Mode = GridPagerMode.NumericPages;

            if (this.IsWebPartInActiveTab && ReportData.Count > 0)
            {
                // The caption defaults to baseline or previous-run wording by comparison mode. A
                // web part ordered by group replaces it with the displayed-item caption built from
                // the baseline ID.
                this.comparingToMesage.Text = this.ComparisonMode == IXVEVO.PC.PAL.PresentationModel.Layout.ComparisonMode.Baseline ?
                    Resources.comparingToBaseline : Resources.comparingToPrevios;

                if (CurrentWebPartElement != null && !string.IsNullOrEmpty(CurrentWebPartElement.OrderByGroup))
                {
                    this.comparingToMesage.Text = Translate("CurrentDisplayedReportItem", Presenter.BaselineId);
                }
                // Columns are rebuilt on each load before Rebind, so the grid follows the
                // currently selected measurement types.
                this.AddGridColumns();
                this.SetGridViewStyle();
                this.GridViewControl.Rebind();
            }

            // Registered even without data. The key built from the grid's client ID keeps the same
            // script from being added twice for one grid.
            var clientScriptText =
                string.Format("setLayout( $('#{0}_ctl00'), $('#{1}_viewPart') );",
                    this.list.ClientID,
                    this.ClientID);
            ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "register" + this.list.ClientID, clientScriptText, true);
        }
        #endregion

        #region Abstract properties implementation
        protected override RadGrid GridViewControl
        {
            get
            {
                return this.list;
            }
        }
        #endregion

        /// <summary>
        /// Override export CSV function
        /// </summary>
        /// <returns>Full CSV data as string</returns>
        protected override string GetDataAsCSV()
        {
            // Writes the report header, then one line per transaction. Each line holds the name
            // quoted with inner quotes doubled (Login "A" becomes "Login ""A"""), a comma, and
            // then the value cells of every selected measurement type added by AddRow.
            var types = this.View.SelectedMeasurementsTypes;
            var result = this.GetReportHeader(types);

            foreach (var trans in this.View.GetTransactionsList())
            {
                var cells = new List<TableCell>();

                result.AppendFormat("\"{0}\"", trans.Replace("\"", "\"\""));
                result.Append(',');

                foreach (var mType in this.View.SelectedMeasurementsTypes)
                {
                    cells.AddRange(this.GetDataCells(mType, trans));
                }

                AddRow(cells, result);

                result.AppendLine("");
            }

            return result.ToString();
        }

        protected override string ReportName
        {
            get
            {
                return this.CurrentWebPartElement.Name;
            }
        }

        protected override void GridViewControl_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            _logger.Entry("NeedDataSource");
            // Only Transaction carries data. ScriptGroups is an empty placeholder that matches the
            // script column's DataField and is filled per row in ItemDataBound.
            this.GridViewControl.DataSource = this.View.GetTransactionsList().Select(t => new { Transaction = t, ScriptGroups = string.Empty }).ToList();
            _logger.Exit("NeedDataSource");
        }

        private void AddGridColumns()
        {
            // Clearing first keeps repeated loads from duplicating columns.
            this.GridViewControl.MasterTableView.Columns.Clear();

            //add Transaction name column
            var transOutColumn = new GridBoundColumn()
            {
                UniqueName = TRANSACTION_NAME,
                DataField = TRANSACTION_NAME,
                HeaderText = Translate(TRANSACTION_NAME)
            };

            transOutColumn.HeaderStyle.Width = Unit.Percentage(16);
            transOutColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Left;
            transOutColumn.AllowSorting = true;
            this.GridViewControl.MasterTableView.Columns.Add(transOutColumn);

            // The script group column exists only when the report has load tests, and it shifts
            // every later column by one.
            if (this.IsReportContainsTests())
            {
                //add Scripts name column
                transOutColumn = new GridBoundColumn()
                {
                    UniqueName = SCRIPT_GROUP_COLUMN,
                    DataField = SCRIPT_GROUP_COLUMN,
                    HeaderText = Translate(SCRIPT_GROUP_COLUMN)
                };

                transOutColumn.HeaderStyle.Width = Unit.Percentage(16);
                transOutColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Left;
                transOutColumn.AllowSorting = false;
                this.GridViewControl.MasterTableView.Columns.Add(transOutColumn);
            }

            //measurement columns
            foreach (var type in this.CurrentWebPartElement.MeasurmentTypes)
            {
                // Types not selected in the view get no column; ItemDataBound skips the same
                // types, so positions stay aligned.
                var groupDef = this.CurrentWebPartElement.GetMeasurementGroup(type);
                if (!this.View.SelectedMeasurementsTypes.Contains(groupDef.GroupType))
                {
                    continue;
                }

                // The empty template leaves the cell blank for ItemDataBound to fill.
                var groupColumn = new GridTemplateColumn { ItemTemplate = new GridITemplate() };
                groupColumn.HeaderText = string.Format("{0} {1}",
                    Translate(groupDef.GroupType.Replace(" ", "")), GroupValueTypeConverter.GroupValueTypeToString(groupDef.GroupValueType));
                groupColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

                this.GridViewControl.MasterTableView.Columns.Add(groupColumn);

                // Aggregation adds a second column right after the group's own column, headed with
                // (Agg).
                if (groupDef.AggregationMode)
                {
                    groupColumn = new GridTemplateColumn { ItemTemplate = new GridITemplate() };
                    groupColumn.HeaderText = Translate(groupDef.GroupType.Replace(" ", "")) + " (Agg)";
                    groupColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

                    this.GridViewControl.MasterTableView.Columns.Add(groupColumn);
                }
            }
        }

        protected override void GridViewControl_ItemDataBound(object sender, GridItemEventArgs e)
        {
            // Index points at the last fixed cell and is pre-incremented for each measurement
            // column. With tests it starts at 3, so the first selected group fills cell 4, its Agg
            // column if any fills cell 5, and the next group fills cell 6. Without tests, the
            // first group fills cell 3.
            int index = this.IsReportContainsTests() ? 3 : 2;

            if (e.Item is GridHeaderItem)
            {
                foreach (var type in this.CurrentWebPartElement.MeasurmentTypes)
                {
                    var groupDef = this.CurrentWebPartElement.GetMeasurementGroup(type);
                    if (!this.View.SelectedMeasurementsTypes.Contains(groupDef.GroupType))
                    {
                        continue;
                    }

                    var dataTable = new Table
                    {
                        Width = Unit.Percentage(100),
                        CellPadding = 0,
                        CellSpacing = 0,
                        BorderWidth = 0,
                        BorderColor = System.Drawing.Color.Black
                    };

                    // The upper row comes from the group's aggregates, and the lower row holds one
                    // header cell per aggregate.
                    var colspanMeasurments = this.CurrentWebPartElement.GetMeasurementAgregates(groupDef.GroupType);
                    var cells = this.GetUpperHeadersCells(colspanMeasurments);

                    AddTR(dataTable, cells);
                    cells = this.GetHeaderCells(colspanMeasurments.Count);
                    AddTR(dataTable, cells);
                    
                    // Each selected type fills the next header cell in column order; the extra Agg
                    // columns receive no header table here but are skipped to keep alignment.
                    e.Item.Cells[++index].Controls.Add(dataTable);

                    if (groupDef.AggregationMode)
                    {
                        ++index;
                    }
                }
            }
            else if (e.Item is GridDataItem)
            {
                // The raw cell text is read before encoding, so the script and data lookups use
                // the unencoded transaction name.
                string transValue = e.Item.Cells[TRANSACTION_CELL_INDEX].Text;
                e.Item.Cells[TRANSACTION_CELL_INDEX].Text = HttpContext.Current.Server.HtmlEncode(transValue);

                if (this.IsReportContainsTests())
                {
                    // Item2 of the result is shown HTML-encoded in the script group cell, which is
                    // cell 3 here because index has not moved yet. The raw text serves as the
                    // tooltip.
                    var scrpGroups = this.View.GetScriptsForTransaction(transValue);
                    e.Item.Cells[index].Text = HttpContext.Current.Server.HtmlEncode(scrpGroups.Item2);
                    e.Item.Cells[index].ToolTip = scrpGroups.Item2;
                }

                foreach (var type in this.CurrentWebPartElement.MeasurmentTypes)
                {
                    var groupDef = this.CurrentWebPartElement.GetMeasurementGroup(type);
                    if (!this.View.SelectedMeasurementsTypes.Contains(groupDef.GroupType))
                    {
                        //Value is not selected to display in WebPart
                        continue;
                    }

                    var dataTable = new Table
                    {
                        Width = Unit.Percentage(100),
                        CellPadding = 0,
                        CellSpacing = 0
                    };

                    var cells = this.GetDataCells(groupDef.GroupType, transValue);
                    AddTR(dataTable, cells);                    
                    e.Item.Cells[++index].Controls.Add(dataTable);

                    // Groups without aggregation take one cell. With aggregation, the aggregated
                    // values go in the next cell.
                    if (!groupDef.AggregationMode)
                    {
                        continue;//Not display Aggregated values
                    }

                    dataTable = new Table
                    {
                        Width = Unit.Percentage(100),
                        CellPadding = 0,
                        CellSpacing = 0
                    };

                    cells = this.GetDataCells(groupDef.GroupType, transValue, true);
                    AddTR(dataTable, cells);
                    e.Item.Cells[++index].Controls.Add(dataTable);
                }                
            }
        }
        #region Helpers

        protected override Label ErrorMessageControl
        {
            get
            {
                return this.lblErr;
            }
        }

        protected override HtmlGenericControl MainTableControl
        {
            get
            {
                return this.divMain;
            }
        }

        protected override HtmlGenericControl ErrorTableControl
        {
            get
            {
                return this.divErr;
            }
        }      
        #endregion


        #region Properties
        public IXVEVO.PC.PAL.PresentationModel.View.TrafficView View
        {
            get
            {
                // Null if ViewData is not a presentation-model TrafficView.
                return this.ViewData as IXVEVO.PC.PAL.PresentationModel.View.TrafficView;
            }
        }

        protected override BaseView ViewData
        {
            get
            {
                // Created on first read from the report properties, comparison mode, report data
                // and current element, then reused from the shared _view field.
                if (this._view == null)
                {
                    this._view = new IXVEVO.PC.PAL.PresentationModel.View.TrafficView(
                        Presenter.GetReportsPresenter().ReportProperties,
                        this.ComparisonMode,
                        this.DataSetsPresenter.ReportData,
                        this.CurrentWebPartElement);
                }

                return this._view;
            }
        }
        #endregion
    }

    /// <summary>
    /// A template that adds nothing, so template columns render empty cells that
    /// GridViewControl_ItemDataBound fills.
    /// </summary>
    public class GridITemplate : ITemplate
    {
        public void InstantiateIn(Control container)
        {
        }
    }
}
