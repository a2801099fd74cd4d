/*
 * Lists the selected monitors of each host in a Telerik RadGrid, with one templated column per
 * selected measurement type, and can export the same data as CSV. On load, when the web part sits
 * in the active tab and report data exists, it sets the comparison caption, rebuilds the columns
 * and rebinds the grid with paging turned off. The rebind raises NeedDataSource, which fills a
 * Host/Monitor/Type DataTable from MonitorsView. ItemDataBound then places a nested table of
 * header or data cells into each measurement column. One lazily created MonitorsView backs column
 * building, binding and export.
 */
using System;
using System.Text;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Common.Constants;
using IXVEVO.PC.PAL.Model;
using IXVEVO.PC.PAL.PresentationModel.Model;
using IXVEVO.PC.PAL.PresentationModel.View;
using IXVEVO.PC.PAL.PresentationModel.Layout;
using IXVEVO.PC.PAL.Presenters;
using IXVEVO.PC.Web.Model.Reporting;
using IXVEVO.PC.Web.UI.WebControls.UserSiteCommon;
using Telerik.Web.UI;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using System.Data;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;

namespace IXVEVO.PC.Web.UI.UserSite.PAL.Views
{
    public partial class MonitorView : PALTableViewUserControl
    {
        /// <summary>
        /// Serves both as the DataTable column name and as the grid column's UniqueName/DataField,
        /// so the schema and the columns stay matched through these constants.
        /// </summary>
        private const string MONITOR_NAME = "Monitor";
        private const string MONITOR_TYPE = "Type";
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(MonitorView));

        /// <summary>
        /// Cell positions inside a rendered grid item. They assume three cells ahead of the Host
        /// column, so adding or reordering columns in AddGridColumns shifts every index.
        /// </summary>
        private const int MONITOR_HOST_CELL_INDEX = 3;
        private const int MONITOR_NAME_CELL_INDEX = 4;
        private const int MONITOR_TYPE_CELL_INDEX = 5;

        /// <summary>
        /// When the tab is inactive or there is no report data, no columns are built and the grid
        /// is not rebound on this load.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (IsWebPartInActiveTab && ReportData.Count > 0)
            {
                this.comparingToMesage.Text = this.ComparisonMode == ComparisonMode.Baseline ? Resources.comparingToBaseline : Resources.comparingToPrevios;
                AddGridColumns();
                SetGridViewStyle();
                // With paging off, every host/monitor row lands on a single page.
                GridViewControl.AllowPaging = false;
                // Rebind raises NeedDataSource, so the data is rebuilt from MonitorsView against
                // the columns that were just added.
                GridViewControl.Rebind();
            }
        }

        protected override Label ErrorMessageControl
        {
            get { return lblErr; }
        }

        protected override HtmlGenericControl MainTableControl
        {
            get { return divMain; }
        }

        protected override HtmlGenericControl ErrorTableControl
        {
            get { return divErr; }
        }

        protected override RadGrid GridViewControl
        {
            get { return list; }
        }

        protected override String ReportName
        {
            get { return "MonitorsReport"; }
        }


        protected override void GridViewControl_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            _logger.Entry("NeedDataSource");
            GridViewControl.DataSource = GetListDataSource();
            _logger.Exit("NeedDataSource");
        }

        /// <summary>
        /// Produces one row per monitor per host. Hosts with no selected monitors add no rows.
        /// </summary>
        protected object GetListDataSource()
        {
            DataTable table = CreateTableSchema();

            foreach (string machine_name in MonitorsView.UnionHostNames)
            {
                List<string> measurements_names = new List<string>();
                List<string> measurements_types = new List<string>();
                // Fills the two empty lists passed in; they are then read as parallel lists
                // matched by position.
                this.MonitorsView.GetSelectedMonitorsForHost(machine_name, measurements_names, measurements_types);
                int msr_name_index = 0;
                foreach (string measurement_name in measurements_names)
                {
                    // When the type list is shorter than the name list, the remaining monitors get
                    // an empty type. For example, names [A,B,C] with types [X,Y] give C the type
                    // "".
                    string msr_type = (msr_name_index < measurements_types.Count) ? measurements_types[msr_name_index] : "";
                    msr_name_index++;
                    DataRow aRow = table.NewRow();
                    aRow["Host"] = machine_name;
                    aRow["Monitor"] = measurement_name;
                    aRow["Type"] = msr_type;
                    
                    table.Rows.Add(aRow);
                }                    
            }
            return table;
        }

        /// <summary>
        /// Host, Monitor and Type, all strings. The names must equal the DataField values set in
        /// AddGridColumns.
        /// </summary>
        private static DataTable CreateTableSchema()
        {
            _logger.Entry("CreateTableSchema");
            DataTable table = new DataTable();
            table.Columns.Add("Host", typeof(string));
            table.Columns.Add(MONITOR_NAME, typeof(string));
            table.Columns.Add(MONITOR_TYPE, typeof(string));
            _logger.Exit("CreateTableSchema");
            return table;
        }

        /// <summary>
        /// The header is built from the selected measurement types. Each monitor then yields one
        /// line: its name followed by the data cells for every selected type, in the same order.
        /// The host name is not written.
        /// </summary>
        protected override string GetDataAsCSV()
        {
            List<string> selectedMeasurementsTypes = this.MonitorsView.SelectedMeasurementsTypes;
            StringBuilder csv = GetReportHeader(selectedMeasurementsTypes);
            
            foreach (string key in MonitorsView.UnionHostNames)
            {
                List<string> measurements_names = new List<string>();
                List<string> measurements_types = new List<string>();
                MonitorsView.GetSelectedMonitorsForHost(key, measurements_names, measurements_types);

                foreach (string monitorName in measurements_names)
                {
                    List<TableCell> row = new List<TableCell>
                    {
                        new TableCell()
                        {
                            Text = monitorName
                        }
                    };

                    foreach (var msrType in this.MonitorsView.SelectedMeasurementsTypes)
                    {
                        row.AddRange(GetDataCells(msrType, monitorName));
                    }

                    // AddRow writes the cells into the buffer, and AppendLine then ends the CSV
                    // line.
                    AddRow(row, csv);
                    csv.AppendLine();
                }
            }

            return csv.ToString();
        }

        /// <summary>
        /// Header items get a two-row nested table per measurement column, and data items get a
        /// one-row nested table with that monitor's values.
        /// </summary>
        protected override void GridViewControl_ItemDataBound(object sender, GridItemEventArgs e)
        {


            if (e.Item is GridHeaderItem)
            {
                // count starts at MONITOR_TYPE_CELL_INDEX (5) and is pre-incremented, so the first
                // measurement header goes into cell 6. This matches the data branch, which starts
                // at 6 and post-increments.
                int count = MONITOR_TYPE_CELL_INDEX;

                foreach (string machine_name in this.MonitorsView.SelectedMeasurementsTypes)
                {
                    // machine_name holds each selected measurement type here. Its aggregate set
                    // supplies the upper header row and, through its Count, the lower header row.
                    HashSet<MeasurementValueType> agg = this.CurrentWebPartElement.GetMeasurementAgregates(machine_name);
                    Table t = new Table()
                    {
                        Width = Unit.Percentage(100),
                        CellPadding = 0,
                        CellSpacing = 0,
                        BorderWidth = 0,
                        BorderColor = Color.Black
                    };

                    IEnumerable<TableCell> cells = GetUpperHeadersCells(agg);
                    AddTR(t, cells);

                    cells = GetHeaderCells(agg.Count);
                    AddTR(t, cells);

                    e.Item.Cells[++count].Controls.Add(t);
                }
            }
            else if (e.Item is GridDataItem)
            {
                // The host cell belongs to a hidden column but is still read. Its text drives a
                // tooltip listing the mapping items for that host.
                string host = e.Item.Cells[MONITOR_HOST_CELL_INDEX].Text;
                e.Item.Cells[MONITOR_HOST_CELL_INDEX].ToolTip = GetHostsForMapName(host);

                string monitor = e.Item.Cells[MONITOR_NAME_CELL_INDEX].Text;
                int count = MONITOR_TYPE_CELL_INDEX + 1;

                foreach (var msrType in this.MonitorsView.SelectedMeasurementsTypes)
                {
                    List<TableCell> cells = GetDataCells(msrType, monitor);
                    Table t = new Table()
                    {
                        Width = Unit.Percentage(100),
                        CellPadding = 0,
                        CellSpacing = 0
                    };
                    AddTR(t, cells);
                    e.Item.Cells[count++].Controls.Add(t);
                }
            }
        }
        /// <summary>
        /// Joins the names of the host's mapping items, each followed by ";". Two items a and b
        /// give "a;b;". A host with no entry in MeasurementMappings gives an empty string.
        /// </summary>
        private string GetHostsForMapName(string hostName)
        {
            StringBuilder sb = new StringBuilder();
            ReportProperties properties = this.PAL.Presenter.GetReportsPresenter().ReportProperties;

            if (properties.MeasurementMappings.ContainsKey(hostName))
            {
               
                foreach (MappingItem file in properties.MeasurementMappings[hostName].MappingItems.Values)
                {
                    sb.Append(file.MappingItemName);
                    sb.Append(";");
                }

            }

            return sb.ToString();
        }

        /// <summary>
        /// Clears existing columns first so repeated loads do not stack duplicates. The order Host,
        /// Monitor, Type, then one template column per measurement type is what the cell index
        /// constants rely on.
        /// </summary>
        private void AddGridColumns()
        {
            GridViewControl.MasterTableView.Columns.Clear();

            //the hiden host column
            GridBoundColumn column = new GridBoundColumn
            {
                UniqueName = "Host",
                DataField = "Host",
                HeaderText = Translate("Host"),
                Visible = false,
                HeaderStyle = { Width = Unit.Percentage(10) },
                ItemStyle = { HorizontalAlign = HorizontalAlign.Left }
            };
            GridViewControl.MasterTableView.Columns.Add(column);

            //Monitors Column
            column = new GridBoundColumn
            {
                UniqueName = MONITOR_NAME,
                DataField = MONITOR_NAME,
                HeaderText = Translate(MONITOR_NAME),
                HeaderStyle = { Width = Unit.Percentage(46) },
                ItemStyle = { HorizontalAlign = HorizontalAlign.Left }
            };
            GridViewControl.MasterTableView.Columns.Add(column);

            //Type column
            column = new GridBoundColumn
            {
                UniqueName = MONITOR_TYPE,
                DataField = MONITOR_TYPE,
                HeaderText = Translate(MONITOR_TYPE),
                HeaderStyle = { Width = Unit.Percentage(6) },
                ItemStyle = { HorizontalAlign = HorizontalAlign.Center }
            };
            GridViewControl.MasterTableView.Columns.Add(column);

            // Each template column is labelled by its type name, and its cells are filled later in
            // ItemDataBound rather than by DataField binding.
            foreach (var msrType in this.MonitorsView.SelectedMeasurementsTypes)
            {
                GridTemplateColumn templateColumn = new GridTemplateColumn
                {
                    ItemTemplate = new GridITemplate(),
                    HeaderText = msrType,
                    ItemStyle = { HorizontalAlign = HorizontalAlign.Center }
                };
                GridViewControl.MasterTableView.Columns.Add(templateColumn);
            }           
        }

        /// <summary>
        /// The as-cast yields null if ViewData holds a view of another type.
        /// </summary>
        private IXVEVO.PC.PAL.PresentationModel.View.MonitorsView MonitorsView { get { return this.ViewData as IXVEVO.PC.PAL.PresentationModel.View.MonitorsView; } }

        /// <summary>
        /// Created on first read and cached in _view. The report properties come through
        /// this.Presenter.
        /// </summary>
        protected override BaseView ViewData
        {
            get
            {
                if (this._view == null)
                    this._view = new IXVEVO.PC.PAL.PresentationModel.View.MonitorsView(
                      this.Presenter.GetReportsPresenter().ReportProperties, this.ComparisonMode, this.DataSetsPresenter.ReportData, this.CurrentWebPartElement);

                return this._view;

            }
        }
    }
}
