/*
 * Lays out the monitors view of a report as a PDF table. There is a two-row header, then, for each
 * host, a host-name row followed by one row per selected monitor with its type and its measurement
 * value cells. Values come from MeasurementsData, keyed by report item ID, monitor type and
 * monitor name. In baseline mode the base report's raw value comes first and each compared report
 * shows a difference. Otherwise the first item in ReportData shows a raw value and the rest show
 * differences. ViewData lazily creates the MonitorsView shared by these methods; GetListDataSource
 * reads the field directly, so ViewData must have been accessed before it is called.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IXVEVO.PC.PAL.Model;
using IXVEVO.PC.PAL.PresentationModel.Layout;
using IXVEVO.PC.PAL.PresentationModel.Model;
using IXVEVO.PC.PAL.PresentationModel.Model.Data;
using IXVEVO.PC.PAL.PresentationModel.PresenterImpl;
using IXVEVO.PC.PAL.PresentationModel.View;
using IXVEVO.PC.Web.UI.Export;
using IXVEVO.PC.Web.UI.UserSite.Common;
using Infragistics.Documents.Report.Style;
using IXVEVO.LT.Logger;
using Infragistics.Documents.Report.Document;
using New = Infragistics.Documents.Report;

namespace IXVEVO.PC.Web.UI.UserSite.PAL.Export
{
    public class ExportTableMonitors : ExportTableView
    {
        #region Constructors

        /// <summary>
        /// Cached MonitorsView, set on first access to ViewData and read directly by
        /// GetListDataSource.
        /// </summary>
        protected MonitorsView _monitorsView;
        public ExportTableMonitors(Presenter presenter, ExportToPDFSettings pdfReportSettings, BasePALItem baseWebPart,
            WebPartElement webPartElement, New.IGroup igroup)
            : base(presenter, pdfReportSettings, baseWebPart, webPartElement, igroup)
        {
        }
        #endregion Constructors

        #region Table_View_Area
        /// <summary>
        /// Header rows come first, then the host and monitor rows. Value cells are added per
        /// aggregate and then per report, the same order AddTableViewHeader uses for its header
        /// cells, so each value falls under its own title.
        /// </summary>
        public override void AddTableView()
        {
            New.Table.ITable table = groupContent.AddTable();
            AddTableViewHeader(table);

            foreach (string hostName in ((MonitorsView)ViewData).UnionHostNames)
            {
                // The host row holds a single width-1 cell reading "HostName:host".
                New.Table.ITableRow row = table.AddRow();
                New.Text.IText cellHostName = GetCell(row, 1).AddText(); cellHostName.Style = normalStyle;
                cellHostName.Alignment.Horizontal = Infragistics.Documents.Report.Alignment.Center;
                cellHostName.AddContent(string.Format("{0}:{1}", IXVEVO.PC.Web.UI.UserSite.Trend.Messages.HostName, hostName));

                List<String> monitors = new List<String>();
                List<String> monitorsTypes = new List<String>();

                ((MonitorsView)ViewData).GetSelectedMonitorsForHost(hostName, monitors, monitorsTypes);
                // monitors and monitorsTypes are filled in parallel and paired by index. A monitor
                // with no type at its index gets "". For example, 3 monitors and 2 types leave the
                // third monitor typed "".
                int monitorIndex = 0;
                foreach (var monitor in monitors)
                {
                    row = table.AddRow();
                    string monitorType = (monitorIndex < monitorsTypes.Count) ?
                        monitorsTypes[monitorIndex] : "";
                    monitorIndex++;

                    // Monitor and type cells have widths 2 and 1, matching the Monitor and Type
                    // header cells.
                    New.Text.IText cellMonitor = GetCell(row, 2).AddText(); cellMonitor.Style = normalStyle;
                    cellMonitor.Alignment.Horizontal = Infragistics.Documents.Report.Alignment.Center; cellMonitor.AddContent(monitor);
                    New.Text.IText cellType = GetCell(row, 1).AddText(); cellType.Style = normalStyle;
                    cellType.Alignment.Horizontal = Infragistics.Documents.Report.Alignment.Center; cellType.AddContent(monitorType);

                    if (ComparisonMode == ComparisonMode.ByBaseline)
                    {
                        CellsComparedByBaseline(monitorType, monitor, row);
                    }
                    else
                    {
                        CellsComparedByPrevios(monitorType, monitor, row);
                    }
                }
            }
        }

        /// <summary>
        /// Row 1 holds the Monitor and Type titles and one report-title cell per aggregate per
        /// report. Row 2 starts with blank cells of the same widths, then one cell per aggregate
        /// whose width equals ReportData.Count. Example: 2 aggregates and 3 reports give 6 width-1
        /// title cells in row 1 and 2 width-3 cells in row 2, so each aggregate label spans its
        /// three report titles.
        /// </summary>
        private void AddTableViewHeader(New.Table.ITable table)
        {
            New.Table.ITableRow row1 = table.AddRow();
            New.Table.ITableRow row2 = table.AddRow();

            New.Text.IText cellMonitor = GetCell(row1, 2).AddText(); cellMonitor.Style = normalStyle;
            cellMonitor.Alignment.Horizontal = Infragistics.Documents.Report.Alignment.Center;
            cellMonitor.AddContent(Trend.Messages.Monitor);
            New.Text.IText cellType = GetCell(row1, 1).AddText(); cellType.Style = normalStyle;
            cellType.Alignment.Horizontal = Infragistics.Documents.Report.Alignment.Center;
            cellType.AddContent(Trend.Messages.Type);

            // Empty cells that only keep row 2's aggregate labels aligned under row 1's report
            // titles.
            GetCell(row2, 2);
            GetCell(row2, 1);

            foreach (var groupMsrType in ViewData.SelectedMeasurementsTypes)
            {
                HashSet<MeasurementValueType> msrValueTypes = CurrentWebPartElement.GetMeasurementAgregates(groupMsrType);
                // Report titles are added to row 1 before the matching aggregate labels are added
                // to row 2.
                GetHeaderCells(msrValueTypes.Count, row1);

                foreach (MeasurementValueType valType in msrValueTypes)
                {
                    New.Text.IText cell = GetCell(row2, Presenter.GetDataSetsPresenter().ReportData.Count).AddText(); cell.Style = normalStyle;
                    cell.Alignment.Horizontal = Infragistics.Documents.Report.Alignment.Center; cell.AddContent(valType.ToString());
                }
            }
        }

        /// <summary>
        /// The counter i is not read; the loop only repeats the same set of report titles once for
        /// each aggregate. Baseline mode puts the base report first, then each compared report.
        /// Otherwise the titles follow ReportData order.
        /// </summary>
        protected void GetHeaderCells(int groupMsrValueTypesCount, New.Table.ITableRow row)
        {
            if (ComparisonMode == ComparisonMode.ByBaseline)
            {
                for (int i = 0; i < groupMsrValueTypesCount; i++)
                {
                    GetHeaderCell(true, Presenter.GetDataSetsPresenter().BaseReportData, groupMsrValueTypesCount, row);
                    foreach (ReportItemAdapter item in Presenter.GetDataSetsPresenter().ComparedReportData)
                    {
                        GetHeaderCell(false, item, groupMsrValueTypesCount, row);
                    }
                }
            }
            else
            {
                for (int i = 0; i < groupMsrValueTypesCount; i++)
                {
                    foreach (ReportItemAdapter item in Presenter.GetDataSetsPresenter().ReportData)
                    {
                        GetHeaderCell(false, item, groupMsrValueTypesCount, row);
                    }
                }
            }
        }

        /// <summary>
        /// A null item adds no cell. The title is "ID[short start date]"; when isBase is true and
        /// ReportData has more than one item, the base title is added as a third bracket. Only the
        /// baseline path passes isBase as true.
        /// </summary>
        protected void GetHeaderCell(bool isBase, ReportItemAdapter item, int groupMsrValueTypesCount, New.Table.ITableRow row)
        {
            if (item != null)
            {
                string timeTitle = isBase && Presenter.GetDataSetsPresenter().ReportData.Count > 1 ?
                    string.Format("{0}[{1}][{2}]", item.ID, item.StartTime.ToShortDateString(), IXVEVO.PC.Web.UI.UserSite.Trend.Messages.baseTitle) :
                    string.Format("{0}[{1}]", item.ID, item.StartTime.ToShortDateString());

                New.Text.IText cell = GetCell(row, 1).AddText(); cell.Style = normalStyle;
                cell.Alignment.Horizontal = Infragistics.Documents.Report.Alignment.Center; cell.AddContent(timeTitle);
            }
        }

        /// <summary>
        /// Adds value cells for each aggregate of the monitor type, with an inner loop over every
        /// item in ReportData. isBase resets to true for each aggregate, so the first report in
        /// each group shows its raw value and later ones show differences. When ReportData is null,
        /// no cells are added.
        /// </summary>
        protected void CellsComparedByPrevios(string msrType, string transName, New.Table.ITableRow row)
        {
            HashSet<MeasurementValueType> msrValueTypes = CurrentWebPartElement.GetMeasurementAgregates(msrType);

            if (Presenter.GetDataSetsPresenter().ReportData != null)
            {
                foreach (MeasurementValueType valType in msrValueTypes)
                {
                    bool isBase = true;
                    foreach (ReportItemAdapter item in Presenter.GetDataSetsPresenter().ReportData)
                    {
                        MeasurementKey mKey = new MeasurementKey(item.ID, msrType, transName);

                        MeasurementValue value = null;
                        // MeasurementsData and both indexer results are checked for null before
                        // reading, so a missing measurement leaves value null and yields an empty
                        // cell.
                        if (MeasurementsData != null && MeasurementsData[mKey] != null && MeasurementsData[mKey][valType] != null)
                        {
                            value = MeasurementsData[mKey][valType];
                        }

                        AddCellToInnerTable(value, isBase, msrValueTypes.Count, row);
                        isBase = false;
                    }
                }
            }
        }

        /// <summary>
        /// For each aggregate, adds the base report's raw value first and then one difference cell
        /// per compared report. This matches the base-then-compared order of GetHeaderCells in
        /// baseline mode.
        /// </summary>
        protected void CellsComparedByBaseline(string msrType, string transName, New.Table.ITableRow row)
        {
            HashSet<MeasurementValueType> msrValueTypes = CurrentWebPartElement.GetMeasurementAgregates(msrType);
            foreach (MeasurementValueType valType in msrValueTypes)
            {
                // The key uses BaseReportData.ID, so the base column always reads the base
                // report's measurement.
                MeasurementKey mKey = new MeasurementKey(Presenter.GetDataSetsPresenter().BaseReportData.ID, msrType, transName);
                MeasurementValue value = null;
                if (MeasurementsData != null && MeasurementsData[mKey] != null && MeasurementsData[mKey][valType] != null)
                {
                    value = MeasurementsData[mKey][valType];
                }
                AddCellToInnerTable(value, true, msrValueTypes.Count, row);

                foreach (ReportItemAdapter item in Presenter.GetDataSetsPresenter().ComparedReportData)
                {
                    mKey = new MeasurementKey(item.ID, msrType, transName);
                    value = null;
                    if (MeasurementsData != null && MeasurementsData[mKey] != null && MeasurementsData[mKey][valType] != null)
                    {
                        value = MeasurementsData[mKey][valType];
                    }
                    AddCellToInnerTable(value, false, msrValueTypes.Count, row);
                }
            }
        }

        /// <summary>
        /// A null value adds an empty cell, so later cells in the row stay under their header.
        /// The width argument is unused; every value cell has width 1.
        /// </summary>
        protected void AddCellToInnerTable(MeasurementValue value, bool isBase, int groupMsrValueTypesCount, New.Table.ITableRow row)
        {
            if (value != null)
            {
                New.Table.ITableCell cell = GetCell(row, 1);
                New.Text.IText text = cell.AddText(); text.Style = normalStyle;
                text.Alignment.Horizontal = Infragistics.Documents.Report.Alignment.Center;

                string cellText;
                // The base column shows the stored value string. Other columns show a difference
                // computed in the web part's comparison difference mode.
                if (isBase)
                {
                    cellText = value.ValueString;
                }
                else
                {
                    cellText = value.GetValueDifferenceString(CurrentWebPart.ComparisionDiffMode);
                }

                // In color view, the cell background takes the value's threshold color; otherwise
                // it keeps the default.
                if (CurrentWebPart.IsColorView)
                {
                    cell.Background = new Infragistics.Documents.Report.Background(new Infragistics.Documents.Graphics.Color(value.ThresholdColor));
                }
                text.AddContent(cellText);
            }
            else
            {
                GetCell(row, 1);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Built once, on first access, from the report properties, comparison mode, report data
        /// and web part element current at that time; the same instance is then returned on every
        /// later call.
        /// </summary>
        protected override BaseView ViewData
        {
            get
            {
                if (_monitorsView == null)
                {
                    _monitorsView = new MonitorsView(Presenter.GetReportsPresenter().ReportProperties, ComparisonMode,
                        Presenter.GetDataSetsPresenter().ReportData, CurrentWebPartElement);
                }

                return _monitorsView;
            }
        }
        /// <summary>
        /// Flattens hosts and monitors into rows with the same index pairing of monitors and types
        /// as AddTableView, using "" when a type is missing. A host with no selected monitors adds
        /// no row.
        /// </summary>
        protected DataTable GetListDataSource()
        {
            DataTable dataTable = CreateTableSchema();

            foreach (var hostName in _monitorsView.UnionHostNames)
            {
                List<String> monitors = new List<String>();
                List<String> monitorsTypes = new List<String>();

                _monitorsView.GetSelectedMonitorsForHost(hostName, monitors, monitorsTypes);
                int monitorIndex = 0;
                foreach (var monitor in monitors)
                {
                    string monitorType = (monitorIndex < monitorsTypes.Count) ?
                        monitorsTypes[monitorIndex] : "";
                    monitorIndex++;

                    DataRow row = dataTable.NewRow();

                    row["Host"] = hostName;
                    row["Monitor"] = monitor;
                    row["Type"] = monitorType;

                    dataTable.Rows.Add(row);
                }
            }

            return dataTable;
        }

        /// <summary>
        /// Builds three string columns whose names are the exact keys GetListDataSource writes into
        /// each row.
        /// </summary>
        private static DataTable CreateTableSchema()
        {
            ExportToPDFBase._logger.Entry("CreateTableSchema");

            // Create new DataTable instance.
            DataTable table = new DataTable();
            // Create new DataColumn instances and add to DataTable.
            table.Columns.Add("Host", typeof(string));
            table.Columns.Add("Monitor", typeof(string));
            table.Columns.Add("Type", typeof(string));

            ExportToPDFBase._logger.Exit("CreateTableSchema");

            return table;
        }
        #endregion
    }
}
