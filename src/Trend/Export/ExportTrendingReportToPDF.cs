/*
 * Builds a PDF trend report in memory with the Infragistics Documents library. PublishReport adds,
 * in a fixed order, a title page, a header, a table of contents, a trend overview table, one
 * section per tab with selected views, a threshold settings table and a terminology table;
 * ExportReportSettings switches each optional part on or off. Each selected view is matched to its
 * web-part control and drawn as a comparison table, a Dundas line chart or a stacked column chart,
 * followed by a legend table. Drawing tables and legends adds measurement type names to the shared
 * Terminology collection, so the threshold and terminology sections, which list only those names,
 * must run after the content.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Dundas.Charting.WebControl;
using IXVEVO.PC.Topology.Model;
using IXVEVO.PC.Trending.Business;
using IXVEVO.PC.Trending.Business.ReportManagement;
using IXVEVO.PC.Trending.Business.RunDataManagement;
using IXVEVO.PC.Trending.Business.TabManagment;
using IXVEVO.PC.Trending.Business.WebPartManagement;
using IXVEVO.PC.Trending.Presentation.View;
using IXVEVO.PC.Trending.Presentation.View.LineViewManagement;
using IXVEVO.PC.Web.UI.Export;
using IXVEVO.PC.Web.UI.UserSite.Trend.WebParts;
using IXVEVO.PC.Web.UI.WebControls;
using Infragistics.Documents.Graphics;
using Infragistics.Documents.Report;
using Infragistics.Documents.Report.Text;
using Infragistics.Documents.Report.Table;
using Color = System.Drawing.Color;
using Image = Infragistics.Documents.Graphics.Image;
using Pens = Infragistics.Documents.Graphics.Pens;
using Report = IXVEVO.PC.Trending.Business.ReportManagement.Report;

namespace IXVEVO.PC.Web.UI.UserSite.Trend.Export
{
    public class ExportTrendingReportToPDF : IXVEVO.PC.Web.UI.Export.ExportToPDFBase
    {
        // use in row data
        private static readonly string NA_UI_STR = Messages.NotAvailable; // N/A
        /// <summary>
        /// Fixed text written in the Trended column of every overview row, whatever the run.
        /// </summary>
        private static readonly string TRENDED_UI_STR = Messages.Trended; //"Trended"
        /// <summary>
        /// Marker that, followed by "_", identifies the DataTable columns belonging to a run in
        /// DrawTableView.
        /// </summary>
        private static readonly string RunCaption = Messages.RunCaption;

        private readonly Report _report;
        /// <summary>
        /// Baseline run statistics keyed by the integer value of each TrendOverviewColumn.
        /// CreateTrendOverview fills it before adding any rows, and FillPublishedRunStatColumn
        /// reads it to choose arrows. A column missing from the map never gets an arrow.
        /// </summary>
        private readonly Dictionary<int, double> _compareToRunStatVals = new Dictionary<int, double>();
        /// <summary>
        /// Caption maps behind GeneralList, WorkloadList and PerformanceList; each stays null until
        /// its property is first read.
        /// </summary>
        private Dictionary<TrendOverviewColumn, string> _generalList;
        private Dictionary<TrendOverviewColumn, string> _workloadList;
        private Dictionary<TrendOverviewColumn, string> _performanceList;
        /// <summary>
        /// Cache behind MeasurementsGroups, keyed by measurement type and loaded on first use.
        /// </summary>
        private IDictionary<string, IXVEVO.PC.Trending.Business.MeasurementManagement.GroupSettings> groups;
        /// <summary>
        /// Cache behind ReportGroupSettings. It is loaded with the Terminology collection as it
        /// stands at first access, so reading it before the content has filled Terminology would
        /// keep an incomplete list for the rest of the export.
        /// </summary>
        private IList<IXVEVO.PC.Trending.Business.MeasurementManagement.GroupSettings> _reportGroupSettings;
        /// <summary>
        /// Tab order cache built by TabsByOrder on its first read.
        /// </summary>
        private IList<Tab> _tabsByOrder;

        /// <summary>
        /// Keeps the report and the page's web-part collection in the base-class field; LoadWebPart
        /// later finds view controls by ID. Terminology starts empty and is filled while views are
        /// drawn.
        /// </summary>
        public ExportTrendingReportToPDF(Report report, WebPartCollection webParts, ExportToPDFSettings pdfReportSettings)
            : base(pdfReportSettings)
        {
            _report = report;
            _webParts = webParts;
            Terminology = new StringCollection();
        }

        public Report ReportObject
        {
            get { return _report; }
        }

        /// <summary>
        /// Text for the Time Range column when a run covers its whole time range. It is virtual so
        /// a subclass can supply other text.
        /// </summary>
        public virtual string TREND_WHOLE_TIME_RANGE_STR
        {
            get { return Localizer.Translate(null, "Complete"); }
        }


        /// <summary>
        /// Adds every section to the report and returns the published PDF stream, or null when any
        /// step throws; the exception is only logged. All sections from the table of contents on
        /// append to groupContent, which is created right after the header. Threshold settings and
        /// terminology come after CreateContent because both filter on the Terminology names
        /// gathered while views are drawn. The threshold table follows the overview setting, not a
        /// switch of its own.
        /// </summary>
        public MemoryStream PublishReport()
        {
            try
            {
                _logger.Entry("PublishReport");

                SetReportGeneralInfo();

                if (ExportReportSettings.IsTitlePage)
                {
                    CreateTitlePage();
                }
                CreateReportHeader();

                // groupContent must exist before any of the calls below, because each of them
                // appends to it; sectionContent comes from the base class after the header step.
                groupContent = sectionContent.AddGroup();
                
                if (ExportReportSettings.IsTableOfContents)
                {
                    CreateTableOfContents();
                }

                if (ExportReportSettings.IsOverviewTab)
                {
                    CreateTrendOverview();
                }

                CreateContent();

                if (ExportReportSettings.IsOverviewTab)
                {
                    CreateThresholdSettings();
                }

                if (ExportReportSettings.IsTerminology)
                {
                    CreateTerminology();
                }

                var ms = new MemoryStream();
                // Publish writes the finished PDF into this in-memory stream, which is handed to
                // the caller.
                ExportReport.Publish(ms, FileFormat.PDF);
                return ms;
            }
            catch (Exception ex)
            {
                // Any failure in any section ends the export with null instead of a partial
                // document.
                _logger.Error(ex);
                return null;
            }
            finally
            {
                _logger.Exit("PublishReport");
            }
        }

        /// <summary>
        /// Writes the overview heading, an optional summary and a table with a band header row, a
        /// caption row and one row per run in RunsData. Cells follow
        /// ReportObject.TrendOverviewColumns in order. Plain run properties are written directly,
        /// and every other column goes through FillPublishedRunStatColumn. Before the rows are
        /// added, the baseline run's statistics are stored in _compareToRunStatVals, so each later
        /// run's arrows compare it with that baseline.
        /// </summary>
        private void CreateTrendOverview()
        {
            _logger.Entry("CreateTrendOverview");

            // A page break is added only when the table of contents came first; otherwise the
            // overview continues on the header's page.
            if (ExportReportSettings.IsTableOfContents)
            {
                groupContent.AddPageBreak();
            }

            var headerTitle = groupContent.AddText();
            headerTitle.Heading = TextHeading.H1;
            headerTitle.Style = blueLargeStyle;
            headerTitle.Margins.Top = 10;
            headerTitle.Margins.Bottom = 15;
            headerTitle.AddContent(Messages.TrendOverview);

            IText reportSummaryText;
            reportSummaryText = groupContent.AddText();
            reportSummaryText.Style = normalStyle;
            reportSummaryText.Margins.Top = 10;
            reportSummaryText.Margins.Bottom = 15;
            // The summary text block and its margins are added even when there is no summary, so
            // the table sits at the same offset either way.
            if (!string.IsNullOrEmpty(Summary))
            {
                reportSummaryText.AddContent(Summary);
            }
            
            // table
            ITable table = groupContent.AddTable();
            SetTrendOverViewHeader(table);
            SetTrendOverViewSubHeader(table);
            // Rows
            if (ReportObject.RunsData != null)
            {
                // first get all trend overview statistics values which depend on difference from baseline
                if (ReportObject.BaselineId == 0) // if user unticked baseline, use the first run (run overview is sorted by time desc)
                {
                    // The assignment changes the report object itself. The baseline chosen here
                    // also decides which run has no arrows below and which run gets the Base label
                    // in the charts drawn later. With no runs BaselineId stays 0.
                    var ROList = ReportObject.RunsData;
                    if (ROList.Count > 0)
                        ReportObject.BaselineId = ROList[0].TrendRunID;
                }
                // When no published run matches the id, the map stays empty and no cell in the
                // table gets an arrow.
                var baseline = ReportObject.GetPublishedDataByTrendRunID(ReportObject.BaselineId);
                if (baseline != null)
                {
                    // 14/09/16 - Added rounding of percentage values before compare. Since we round the values displayed in the table, this way
                    // it is at least consequential. (Double precision is quite erroneus)
                    foreach (var overviewColumn in ReportObject.TrendOverviewColumns)
                    {
                        // The StartEndPercentage baseline is rounded to 2 places, the same
                        // precision at which FillPublishedRunStatColumn shows and compares that
                        // column. Other columns are stored unrounded, while their run values are
                        // rounded to 3 places before they are compared.
                        if (overviewColumn == TrendOverviewColumn.StartEndPercentage) // rounding percentages to 2 places
                        {
                            _compareToRunStatVals[(int)overviewColumn] = Math.Round(baseline.Statistics.GetValueByTrendOverviewColumn(overviewColumn), 2);
                        }
                        else
                        {
                            _compareToRunStatVals[(int)overviewColumn] = baseline.Statistics.GetValueByTrendOverviewColumn(overviewColumn);
                        }
                    }
                }

                // One table row per run, in RunsData order; every row has one cell per chosen
                // column, so rows line up with the caption row.
                foreach (var run in ReportObject.RunsData)
                {
                    ITableRow row = table.AddRow();
                    foreach (var column in ReportObject.TrendOverviewColumns)
                    {
                        // Every cell is requested with AlternatingRowColor, whichever row it is
                        // in.
                        var cell = GetCell(row, AlternatingRowColor);
                        switch (column)
                        {
                            case TrendOverviewColumn.Project:
                                // The heading variable is reused as a scratch text block for each
                                // cell; the heading itself was written above.
                                headerTitle = cell.AddText();
                                headerTitle.Style = normalStyle;
                                headerTitle.AddContent(run.ProjectName);
                                break;
                            case TrendOverviewColumn.Load_Tests:
                                headerTitle = cell.AddText();
                                headerTitle.Style = normalStyle;
                                headerTitle.AddContent(run.LoadTestName);
                                break;
                            case TrendOverviewColumn.Run_Id:
                                headerTitle = cell.AddText();
                                headerTitle.Style = normalStyle;
                                headerTitle.AddContent(run.RunID.ToString());
                                break;
                            case TrendOverviewColumn.Run_date:
                                headerTitle = cell.AddText();
                                headerTitle.Style = normalStyle;
                                // The run date uses ToShortDateString, so its format follows the
                                // current culture.
                                headerTitle.AddContent(run.RunDate.ToShortDateString());
                                break;
                            case TrendOverviewColumn.User:
                                headerTitle = cell.AddText();
                                headerTitle.Style = normalStyle;
                                headerTitle.AddContent(run.RunByUserShortName);
                                break;
                            case TrendOverviewColumn.Vusers:
                                headerTitle = cell.AddText();
                                headerTitle.Style = normalStyle;
                                headerTitle.AddContent(run.Vusers.ToString());
                                break;
                            case TrendOverviewColumn.Duration:
                                headerTitle = cell.AddText();
                                headerTitle.Style = normalStyle;
                                headerTitle.AddContent(run.Duration.ToString());
                                break;
                            case TrendOverviewColumn.Time_Range:
                                headerTitle = cell.AddText();
                                headerTitle.Style = normalStyle;
                                // A partial range is shown as "from - to", and each end is
                                // formatted by GetHHMMTimeFormat from a count of minutes.
                                if (run.IsWholeTimeRange)
                                    headerTitle.AddContent(TREND_WHOLE_TIME_RANGE_STR);
                                else
                                    headerTitle.AddContent(string.Format("{0} - {1}", GetHHMMTimeFormat(run.FromTime), GetHHMMTimeFormat(run.ToTime)));
                                break;
                            case TrendOverviewColumn.Trended:
                                headerTitle = cell.AddText();
                                headerTitle.Style = normalStyle;
                                headerTitle.AddContent(TRENDED_UI_STR);
                                break;
                            case TrendOverviewColumn.Version:
                                headerTitle = cell.AddText();
                                headerTitle.Style = normalStyle;
                                // A version number of 0 is shown as the N/A text instead of "0".
                                headerTitle.AddContent(run.VersionNumber == 0 
                                    ? NA_UI_STR 
                                    : run.VersionNumber.ToString());
                                break;
                            default:
                                // Every column not listed above is treated as a published
                                // statistic.
                                FillPublishedRunStatColumn(cell, column, run);
                                break;
                        }
                    }
                }
            }
            _logger.Exit("CreateTrendOverview");
        }

        /// <summary>
        /// Counts the chosen columns in three bands by enum order: values from
        /// StartEndDifferenceAvgPercentage upward are performance, values from StartValue up to
        /// that are workload, and lower values are general. One caption cell per non-empty band is
        /// added in the fixed order general, workload, performance, with the band's count passed to
        /// GetCell. The bands sit over the right captions only when TrendOverviewColumns lists its
        /// columns in that same order. Example: three general and two performance columns give a
        /// general cell with 3, a performance cell with 2 and no workload cell.
        /// </summary>
        private void SetTrendOverViewHeader(ITable table)
        {
            _logger.Entry("SetTrendOverViewHeader");
            ITableRow headerRow = table.AddRow();

            int generalList = 0;
            int workloadList = 0;
            int performanceList = 0;
            foreach (TrendOverviewColumn item in ReportObject.TrendOverviewColumns)
            {
                if (item >= TrendOverviewColumn.StartEndDifferenceAvgPercentage)
                {
                    performanceList++;
                }
                else if (item >= TrendOverviewColumn.StartValue)
                {
                    workloadList++;
                }
                else
                {
                    generalList++;
                }
            }

            if (generalList != 0)
            {
                ITableCell generalHeaderCell = GetCell(headerRow, generalList);
                IText headerText = generalHeaderCell.AddText();
                headerText.Style = normalStyle;
                headerText.AddContent(Messages.GeneralDetails);
            }
            if (workloadList != 0)
            {
                ITableCell workloadHeaderCell = GetCell(headerRow, workloadList);
                IText headerText = workloadHeaderCell.AddText();
                headerText.Style = normalStyle;
                headerText.AddContent(Messages.WorkloadCharacteristics);
            }
            if (performanceList != 0)
            {
                ITableCell performanceHeaderCell = GetCell(headerRow, performanceList);
                IText headerText = performanceHeaderCell.AddText();
                headerText.Style = normalStyle;
                headerText.AddContent(Messages.PerformanceOverview);
            }
            _logger.Exit("SetTrendOverViewHeader");
        }

        /// <summary>
        /// Adds one caption cell per chosen column, in the same order as the data cells, using the
        /// short part of each caption.
        /// </summary>
        private void SetTrendOverViewSubHeader(ITable table)
        {
            ITableRow subHeaderRow = table.AddRow();
            _logger.Entry("SetTrendOverViewSubHeader");
            foreach (TrendOverviewColumn column in ReportObject.TrendOverviewColumns)
            {
                ITableCell cell = GetCell(subHeaderRow, 1);
                IText subHeaderText = cell.AddText();
                subHeaderText.Style = normalStyle;
                subHeaderText.AddContent(GetColumnShorterCaption(GetColumnValue(column)));
            }
            _logger.Exit("SetTrendOverViewSubHeader");
        }
        
        /// <summary>
        /// Returns the second '|'-separated segment of a caption, so "a|b|c" gives "b". An empty
        /// input is logged and returned unchanged; that is what GetColumnValue yields for a column
        /// found in none of the three maps.
        /// </summary>
        protected string GetColumnShorterCaption(string value)
        {
            if (value == string.Empty)
            {
                _logger.Error("GetColumnShorterCaption, value is empty");
                return value;
            }
                
            return value.Split('|')[1];
        }
        /// <summary>
        /// Looks the column up in the general, workload and performance maps in that order and
        /// returns the first caption found, or an empty string when no map has it.
        /// </summary>
        protected string GetColumnValue(TrendOverviewColumn key)
        {
            if (GeneralList.ContainsKey(key))
            {
                return GeneralList[key];
            }

            if (WorkloadList.ContainsKey(key))
            {
                return WorkloadList[key];
            }

            if (PerformanceList.ContainsKey(key))
            {
                return PerformanceList[key];
            }

            return string.Empty;
        }

        /// <summary>
        /// Each caption map is built by TrendOverviewColumnsBuilder on its first read and reused
        /// for the rest of this exporter's life.
        /// </summary>
        protected Dictionary<TrendOverviewColumn, string> GeneralList
        {
            get { return _generalList ?? (_generalList = IXVEVO.PC.Trending.Presentation.TrendOverviewColumnsBuilder.CreateGeneralColumns()); }
        }

        protected Dictionary<TrendOverviewColumn, string> WorkloadList
        {
            get { return _workloadList ?? (_workloadList = IXVEVO.PC.Trending.Presentation.TrendOverviewColumnsBuilder.CreateWorkloadColumns()); }
        }

        protected Dictionary<TrendOverviewColumn, string> PerformanceList
        {
            get { return _performanceList ?? (_performanceList = IXVEVO.PC.Trending.Presentation.TrendOverviewColumnsBuilder.CreatePerformanceColumns()); }
        }

        /// <summary>
        /// Formats one statistic cell and may add a coloured arrow. NA_VALUE, or a column the
        /// switch does not list, ends with the N/A text and no arrow. Value columns show up to
        /// three decimals. The percentage-type columns also show up to three decimals, except
        /// StartEndPercentage, which shows two decimals and a percent sign. Only the
        /// percentage-type columns can get an arrow. Any exception is logged with the run and
        /// column and leaves the cell as filled so far.
        /// </summary>
        private void FillPublishedRunStatColumn(ITableCell cell, TrendOverviewColumn overviewColumn, PublishedRun run)
        {
            _logger.Entry("FillPublishedRunStatColumn");
            try
            {
                var statType = string.Empty;
                var isStartEndPercentage = false;
                var value = run.Statistics.GetValueByTrendOverviewColumn(overviewColumn);
                if (value != PublishedRunStatistics.NA_VALUE)
                {
                    // Rounding here also feeds the arrow difference below, so arrows follow the
                    // precision of the text. Example: 12.34567 becomes 12.346 and is shown as
                    // "12.346".
                    value = Math.Round(value, 3);
                    switch (overviewColumn)
                    {
                        case TrendOverviewColumn.StartValue:
                        case TrendOverviewColumn.EndValue:
                        case TrendOverviewColumn.MaxValue:
                        case TrendOverviewColumn.MinValue:
                        case TrendOverviewColumn.AvgValue:
                        case TrendOverviewColumn.StartEndDifferenceAvg:
                        case TrendOverviewColumn.EndValueTarget:
                        case TrendOverviewColumn.EndValueTrend:
                            statType = string.Format("{0:0.###}", value);
                            isStartEndPercentage = false;
                            break;

                        case TrendOverviewColumn.StartEndDifferenceAvgPercentage:
                        case TrendOverviewColumn.StartEndDifferenceEnd:
                        case TrendOverviewColumn.StartEndDifferenceEndPercentage:
                        case TrendOverviewColumn.ChangeInTargetPercentage:
                        case TrendOverviewColumn.ChangeInTrendPercentage:
                            statType = string.Format("{0:0.###}", value);
                            isStartEndPercentage = true;
                            break;
                        case TrendOverviewColumn.StartEndPercentage:
                            // Example: 4.5678 becomes 4.57 and is shown as "4.57%"; the baseline
                            // value for this column was rounded the same way.
                            value = Math.Round(value, 2);
                            statType = string.Format("{0:0.##}%", value);
                            isStartEndPercentage = true;
                            break;
                    }
                }

                // change statistic type 'NA' to value N/A
                if (statType == string.Empty)
                {
                    statType = NA_UI_STR; // N/A
                }

                var arrow = string.Empty;
                double baseValue;
                // An arrow needs a percentage-type column, a run other than the baseline and a
                // stored baseline value for the column, so the baseline's own row never has
                // arrows.
                if (isStartEndPercentage && run.TrendRunID != ReportObject.BaselineId && _compareToRunStatVals.TryGetValue((int)overviewColumn, out baseValue))
                {
                    // Example: baseline 2.5 and value 3.1 give a diff of 0.6, so the arrow points
                    // up. A diff that rounds to 0 gives no arrow, whatever the regression type.
                    double diff = Math.Round(value - baseValue, 3);
                    string type = null;
                    string regEx = null;
                    // The column must map to a measurement type and pattern, and the report must
                    // hold threshold settings for that pair; otherwise the cell keeps plain text.
                    if (PublishedRunStatistics.GetTypeAndRegExByTrendOverviewColumn(overviewColumn, ref type, ref regEx))
                    {
                        ThresholdSettings thresholdSettings = ReportObject.GetThresholdSettings(type, regEx);
                        if (thresholdSettings != null)
                        {
                            // The regression category picks the colour (green, orange or red) and
                            // the sign of diff picks the direction; any other category leaves no
                            // arrow.
                            switch (thresholdSettings.GetRegressionTypeForChange(baseValue, value))
                            {
                                case RegressionType.Improvement:
                                    if (diff > 0)
                                    {
                                        arrow = ExportReportSettings.GreenArrowUp;
                                    }
                                    else if (diff < 0)
                                    {
                                        arrow = ExportReportSettings.GreenArrowDown;
                                    }
                                    break;
                                case RegressionType.MinorRegression:
                                    if (diff > 0)
                                    {
                                        arrow = ExportReportSettings.OrangeArrowUp;
                                    }
                                    else if (diff < 0)
                                    {
                                        arrow = ExportReportSettings.OrangeArrowDown;
                                    }
                                    break;
                                case RegressionType.MajorRegression:
                                    if (diff > 0)
                                    {
                                        arrow = ExportReportSettings.RedArrowUp;
                                    }
                                    else if (diff < 0)
                                    {
                                        arrow = ExportReportSettings.RedArrowDown;
                                    }
                                    break;
                            }
                        }
                    }
                }

                // Without an arrow the cell holds only the text. With one, the text is followed by
                // an image built from the arrow string taken from ExportReportSettings.
                if (arrow == string.Empty)
                {
                    IText cellText = cell.AddText();
                    cellText.Style = normalStyle;
                    cellText.AddContent(statType);
                } 
                else
                {
                    IText cellText = cell.AddText();
                    cellText.Style = normalStyle;
                    cellText.AddContent(string.Empty + statType);
                    cell.AddImage(new Image(arrow));
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Error on FillPublishedRunStatColumn; run={0}; column={1}",
                    run.RunID, overviewColumn), ex);
            }
            _logger.Exit("FillPublishedRunStatColumn");
        }


        /// <summary>
        /// Walks the tabs in TabsByOrder and skips any tab without a selected web part. Each
        /// remaining tab gets a heading and then its selected web parts, in the tab's own order,
        /// through AddReportView.
        /// </summary>
        protected virtual void CreateContent()
        {
            // for loop for the tabs
            bool isFirstTab = true;
            foreach (Tab tab in TabsByOrder)
            {
                if (!IsTabContainsSelectedViews(tab))
                    continue; // Export only selected views

                // Each tab starts a new page, except the first one when neither a table of
                // contents nor an overview comes before it; that tab continues on the header's
                // page.
                if ((isFirstTab && (ExportReportSettings.IsTableOfContents || ExportReportSettings.IsOverviewTab)) || !isFirstTab)
                {
                    groupContent.AddPageBreak();
                }

                AddHeader(tab.Name);
                isFirstTab = false;

                // for loop for the views
                foreach (WebPartElement webPart in tab.WebParts)
                {
                    // Only web parts whose ID is in SelectedWebParts are drawn; the rest of the
                    // tab is left out.
                    if (ExportReportSettings.SelectedWebParts.Contains(webPart.ID))
                    {
                        AddReportView(webPart);
                    }   
                }
            }
        }


        /// <summary>
        /// Writes a threshold rules table after a header row whose cells are coloured with the
        /// report's improvement, minor regression and major regression colours. There is one row
        /// per ThresholdsSettings entry whose Type was gathered into Terminology while views were
        /// drawn.
        /// </summary>
        private void CreateThresholdSettings()
        {
            if (Terminology.Count == 0) return; // nothing to have settings for...
            groupContent.AddPageBreak();

            ThresholdColorsSettings settings = ReportObject.ThresholdColorsSettings;

            IText threshold = groupContent.AddText();
            threshold.Heading = TextHeading.H1;
            threshold.Style = blueLargeStyle;
            threshold.Margins.Top = 10;
            threshold.Margins.Bottom = 15;
            threshold.AddContent(Messages.ThresholdSettings);

            ITable table = groupContent.AddTable();
            ITableRow row = table.AddRow();
            IText thresholdHeader = GetCell(row, AlternatingRowColor).AddText();
            thresholdHeader.Style = normalStyle;
            thresholdHeader.AddContent(Messages.MeasurementType);
            // The colours are HTML colour strings converted with ColorTranslator.FromHtml.
            IText improvementHeader = GetCell(row, ColorTranslator.FromHtml(settings.ImprovementColor)).AddText();
            improvementHeader.Style = normalStyle;
            improvementHeader.AddContent(Messages.Improvement);
            IText minorRegHeader = GetCell(row, ColorTranslator.FromHtml(settings.MinorRegressionColor)).AddText();
            minorRegHeader.Style = normalStyle;
            minorRegHeader.AddContent(Messages.MinorRegression);
            IText majorRegHeader = GetCell(row, ColorTranslator.FromHtml(settings.MajorRegressionColor)).AddText();
            majorRegHeader.Style = normalStyle;
            majorRegHeader.AddContent(Messages.MajorRegression);
            foreach (ThresholdSettings threshSettings in ReportObject.ThresholdsSettings)
            {
                // Only threshold types that actually appeared in a drawn table or legend get a
                // row.
                if (Terminology.Contains(threshSettings.Type))
                {
                    ITableRow thresholdRow = table.AddRow();
                    // By default a decrease counts as good: improvement says Decrease and both
                    // regressions say Increase. IsIncreaseGood swaps the two words.
                    string increaseGoodString = Messages.Decrease;
                    string increaseBaleString = Messages.Increase;
                    if (threshSettings.IsIncreaseGood)
                    {
                        increaseGoodString = Messages.Increase;
                        increaseBaleString = Messages.Decrease;
                    }
                    IText thresholdSettingsText = GetCell(thresholdRow).AddText();
                    thresholdSettingsText.Style = normalStyle;
                    thresholdSettingsText.AddContent(GetMeasurementTypeName(threshSettings.Type, threshSettings.RegEx));
                    IText improvementValueText = GetCell(thresholdRow).AddText();
                    improvementValueText.Style = normalStyle;
                    // The improvement percentage is negated for display, so a stored -10 prints as
                    // 10. Regression percentages print as stored. All three cells use the
                    // Messages.AtLeast format with a percentage and a direction word.
                    improvementValueText.AddContent(string.Format(Messages.AtLeast, threshSettings.ImprovementPercentage * (-1), increaseGoodString));
                    IText minorRegValueText = GetCell(thresholdRow).AddText();
                    minorRegValueText.Style = normalStyle;
                    minorRegValueText.AddContent(string.Format(Messages.AtLeast, threshSettings.MinorRegressionPercentage, increaseBaleString));
                    IText majorRegValueText = GetCell(thresholdRow).AddText();
                    majorRegValueText.Style = normalStyle;
                    majorRegValueText.AddContent(string.Format(Messages.AtLeast, threshSettings.MajorRegressionPercentage, increaseBaleString));
                }
            }

        }

        /// <summary>
        /// Writes a fixed-width table on a new page with a row for each report group setting whose
        /// InternalName is in Terminology. Reading ReportGroupSettings here loads and caches those
        /// settings using the Terminology gathered so far.
        /// </summary>
        private void CreateTerminology()
        {
            groupContent.AddPageBreak();

            IText terminology = groupContent.AddText();
            terminology.Heading = TextHeading.H1;
            terminology.Style = blueLargeStyle;
            terminology.Margins.Top = 10;
            terminology.Margins.Bottom = 15;
            terminology.AddContent(Messages.Terminology);

            ITable table = groupContent.AddTable();
            table.Width = new FixedWidth(300);
            ITableRow row = table.AddRow();
            IText nameHeader = GetCell(row, AlternatingRowColor).AddText();
            nameHeader.Style = normalStyle;
            nameHeader.AddContent(Messages.Name);
            IText intitialsHeader = GetCell(row, AlternatingRowColor).AddText();
            intitialsHeader.Style = normalStyle;
            intitialsHeader.AddContent(Messages.Initials);
            foreach (var setting in ReportGroupSettings)
            {
                // Each row puts InternalName in the first column and FullName in the second, under
                // the first and second headers.
                if (Terminology.Contains(setting.InternalName))
                {
                    ITableRow rowSettings = table.AddRow();
                    IText internalTextSettings = GetCell(rowSettings).AddText();
                    internalTextSettings.Style = normalStyle;
                    internalTextSettings.AddContent(setting.InternalName);
                    IText fullTextSettings = GetCell(rowSettings).AddText();
                    fullTextSettings.Style = normalStyle;
                    fullTextSettings.AddContent(setting.FullName);
                }
            }
        }

        /// <summary>
        /// Builds the row label for a threshold. The two TRS patterns put Pass or Fail after the
        /// group's full name, the two WEB patterns get fixed Hits or Throughput labels, and
        /// anything else gets "&lt;full name&gt; (&lt;type&gt;)". The patterns are compared as
        /// exact strings, so a pattern that differs in any character gets the general label.
        /// Example: type WEB with ".*Hit.*" gives "Hits (WEB)".
        /// </summary>
        private string GetMeasurementTypeName(string type, string regEx)
        {
            if (type == "TRS" && regEx == @".*\:Pass")
            {
                return string.Format("{0} Pass ({1})", MeasurementsGroups[type].FullName, type);
            }

            if (type == "TRS" && regEx == @".*\:Fail")
            {
                return string.Format("{0} Fail ({1})", MeasurementsGroups[type].FullName, type);
            }

            if (type == "WEB" && regEx == @".*Hit.*")
            {
                return string.Format("Hits ({0})", type);
            }

            if (type == "WEB" && regEx == @".*Throughput.*")
            {
                return string.Format("Throughput ({0})", type);
            }


            return string.Format("{0} ({1})", MeasurementsGroups[type].FullName, type);
        }

        /// <summary>
        /// All measurement groups across categories, fetched once from MeasurementsManager and
        /// reused for every later label.
        /// </summary>
        private IDictionary<string, IXVEVO.PC.Trending.Business.MeasurementManagement.GroupSettings> MeasurementsGroups
        {
            get
            {
                return groups ?? (groups = IXVEVO.PC.Trending.Business.MeasurementManagement.MeasurementsManager.GetAllGroupsForAllCategoriesDictionary());
            }
        }

        /// <summary>
        /// Gets all report groups settings used in the report.
        /// All groups used in the report defined as Terminology
        /// </summary>
        private IList<IXVEVO.PC.Trending.Business.MeasurementManagement.GroupSettings> ReportGroupSettings
        {
            get
            {
                // Loaded once from the report ID and the Terminology collection at first access;
                // names added to Terminology afterwards are not picked up.
                return _reportGroupSettings ?? (_reportGroupSettings = ReportsManager.GetAllReportGroupsForWebPart(ReportObject.ID, Terminology));
            }
        }


        /// <summary>
        /// Finds the web-part control and sends it to the table, line or stacked renderer according
        /// to its runtime type. When LoadWebPart returns null, or the control is of another type,
        /// no branch matches and nothing is written for the view, not even the empty placeholder.
        /// </summary>
        private void AddReportView(WebPartElement webPart)
        {
            BaseWebPart webPartObject = LoadWebPart(webPart.ID);

            // Table view
            if (webPartObject is ComparisonTableWebPart)
            {
                // The control supplies the comparison options, while the element supplies the
                // measurements and the table title.
                AddTableView(webPartObject as ComparisonTableWebPart, webPart);
            }

            // Line view
            if (webPartObject is LineWebPart)
            {
                AddLineView(webPartObject as LineWebPart);
            }

            // Stacked view
            if (webPartObject is StackedWebPart)
            {
                AddStackedView(webPartObject as StackedWebPart);
            }
        }


        /// <summary>
        /// Returns the first visible control in ReportWebParts whose WebPartID equals the ID.
        /// Before returning it, the report's stored definition for that ID is assigned when the
        /// control is one of the three drawable kinds. A hidden or missing control gives null.
        /// </summary>
        private BaseWebPart LoadWebPart(string webPartID)
        {
            foreach (var controlObj in ReportWebParts)
            {
                BaseWebPart bwPartObj = (BaseWebPart)controlObj;
                if (webPartID == bwPartObj.WebPartID && bwPartObj.Visible == true)
                {
                    // The stored definition replaces whatever the control held, so drawing always
                    // uses the report's saved definition.
                    var webPart = ReportObject.GetReportWebPart(webPartID);
                    if (bwPartObj is ComparisonTableWebPart)
                    {
                        (bwPartObj as ComparisonTableWebPart).Definition = webPart;
                    }

                    if (bwPartObj is LineWebPart)
                    {
                        (bwPartObj as LineWebPart).Definition = webPart;
                    }

                    if (bwPartObj is StackedWebPart)
                    {
                        (bwPartObj as StackedWebPart).Definition = webPart;
                    }
                    return bwPartObj;
                }
            }
            return null;
        }

        /// <summary>
        /// Draws a DataTable as a bordered PDF table. It adds a title header that repeats on each
        /// page, a row of group captions and a row of run captions, then one striped row per
        /// DataTable row with a cell per column. Run columns are found by "&lt;RunCaption&gt;_" in
        /// their caption, and their caption shows the run date when the run is found. Inline
        /// background colours in cell text are applied to the cell and removed from the text.
        /// Values in the Type column are added to Terminology.
        /// </summary>
        protected void DrawTableView(DataTable dataBase, ICollection<IXVEVO.PC.Trending.Business.MsrValueType> msrValueTypes, string title)
        {
            ITable table = groupContent.AddTable();
            table.Borders = new Borders(Pens.Black);
            table.Margins.Top = 2;
            table.Margins.Bottom = 2;
            
            // Here declare the table cells

            // Create cell for header
            ITableHeader th = table.Header;
            // The header is 20 points high and holds a single cell with the title.
            th.Height = new FixedHeight(20f);
            th.Repeat = true;
            ITableCell titleCell = th.AddCell();
            titleCell.Borders = new Borders(Pens.Black);
            titleCell.Alignment.Vertical = Alignment.Middle;

            IText headerTitle = titleCell.AddText();
            headerTitle.Style = normalStyle;
            headerTitle.Alignment = TextAlignment.Center;
            headerTitle.AddContent(title);

            ITableRow headersRow = table.AddRow(); // row for headers
            ITableRow subHeadersRow = table.AddRow(); // row for sub headers

            // populate table headers and subheadres
            foreach (DataColumn dataHeader in dataBase.Columns)
            {
                var headerCaption = dataHeader.Caption;
                // Everything after the first "<RunCaption>_" becomes the column title, so a
                // caption ending "<RunCaption>_17&nbsp;" gives the title "17&nbsp;".
                if (headerCaption.Contains(RunCaption + "_"))
                {
                    // entity is run
                    var columnTitle = dataHeader.Caption.Substring(headerCaption.IndexOf(RunCaption + "_") + (RunCaption + "_").Length);
                    var columnRunKey = columnTitle;
                    if (columnTitle.Contains("&"))
                    {
                        // Keeps only the part before the first '&', the same as Substring(0,
                        // IndexOf("&")); "17&nbsp;" gives the run key "17".
                        columnRunKey = columnTitle.Substring(0, columnTitle.Length - columnTitle.Substring(columnTitle.IndexOf("&")).Length);
                    }

                    PublishedRun run = ReportObject.GetPublishedRunByRunKey(columnRunKey);
                    if (run != null)
                    {
                        // Example: when run 17 is found, "17&nbsp;" becomes "<date> (17&nbsp;)",
                        // and the next line reduces it to "<date> (17)". An unknown key leaves the
                        // title without a date.
                        columnTitle = string.Format("{0} ({1})", run.RunDate.ToShortDateString(), columnTitle);
                    }
                    columnTitle = columnTitle.Replace("&nbsp;", String.Empty);
                    titleCell = GetCell(subHeadersRow);
                    headerTitle = titleCell.AddText();
                    headerTitle.Style = normalStyle;
                    headerTitle.Alignment.Horizontal = Alignment.Center;
                    headerTitle.AddContent(columnTitle);
                }
                else
                {
                    // A non-run column adds an empty cell to the run caption row and its own
                    // caption to the top row, so both rows keep one cell for each column.
                    titleCell = GetCell(subHeadersRow);
                    titleCell = GetCell(headersRow);
                    headerTitle = titleCell.AddText();
                    headerTitle.Style = normalStyle;
                    headerTitle.Alignment.Horizontal = Alignment.Center;
                    headerTitle.AddContent(headerCaption);
                }

            }
            // Populate headers
            foreach (var value in msrValueTypes)
            {
                // Each measurement value type then adds a top-row cell after the non-run captions,
                // passing the number of runs in the report to GetCell.
                titleCell = GetCell(headersRow, ReportObject.RunsData.Count);
                headerTitle = titleCell.AddText();
                headerTitle.Style = normalStyle;
                headerTitle.Alignment.Horizontal = Alignment.Center;
                headerTitle.AddContent(value.ToString());
            }

            // Now populate the table rows base on DataTable and MsrValues
            for (int rowIndex = 0; rowIndex < dataBase.Rows.Count; rowIndex++)
            {
                ITableRow currentRow = table.AddRow();
                Color backgroundColor;
                // Row 0 uses RowColor and row 1 AlternatingRowColor, and so on by parity.
                if (rowIndex % 2 == 0)
                {
                    backgroundColor = RowColor;
                }
                else
                {
                    backgroundColor = AlternatingRowColor;
                }
                foreach (DataColumn columnHeader in dataBase.Columns)
                {
                    var currentColumn = columnHeader.Caption;
                    titleCell = GetCell(currentRow);
                    titleCell.Background = new Background(new Infragistics.Documents.Graphics.Color(backgroundColor));
                    headerTitle = titleCell.AddText();
                    headerTitle.Style = normalStyle;
                    headerTitle.Alignment.Horizontal = Alignment.Center;
                    // Every cell loses its "&nbsp;" entities before it is shown or checked.
                    var contents = dataBase.Rows[rowIndex][columnHeader].ToString().Replace("&nbsp;", String.Empty);

                    // Only the column captioned Messages.Type adds to Terminology, and each name
                    // is added once.
                    if (currentColumn == Messages.Type && !Terminology.Contains(contents))
                    {
                        if (!Terminology.Contains(contents))
                        {
                            Terminology.Add(contents);
                        }
                    }
                    var colorStartString = "background-color:";
                    var colorhexStartString = "background-color:#";
                    // Example: "<span style='background-color:#A0B0C0'>12</span>" sets the cell
                    // background from the six characters after '#' and leaves "12", the text
                    // between the first '>' and the first "</". A "background-color:" without '#'
                    // keeps the row colour but still has its markup removed.
                    if (contents.Contains(colorStartString))
                    {
                        if (contents.Contains(colorhexStartString))
                        {
                            string hexCode = contents.Substring(contents.IndexOf(colorhexStartString) + colorhexStartString.Length, 6);
                            titleCell.Background = new Background(new Infragistics.Documents.Graphics.Color(System.Drawing.ColorTranslator.FromHtml("#" + hexCode)));
                        }
                        var index = contents.IndexOf(">") + 1;
                        contents = contents.Substring(index, contents.IndexOf("</") - index);
                    }
                    headerTitle.AddContent(contents);
                }
            }
        }
        /// <summary>
        /// Writes the empty placeholder when there is no control, no definition, no measurement
        /// groups or no runs. Otherwise it gathers the value types in use and builds the DataTable
        /// through TableViewManagement, in compare-to-base or compare-to-previous mode with the
        /// view's colouring and diff options. The table is drawn under a subheader with the
        /// control's title and carries the element's title in its own header.
        /// </summary>
        private void AddTableView(ComparisonTableWebPart webPartObject, WebPartElement webPart)
        {
            if (webPartObject == null || webPartObject.Definition == null || webPartObject.Definition.MeasurementGroups.Count == 0 || ReportObject.GetRunsDataDictionary().Count == 0)
            {
                EmptyView(webPartObject);
                return;
            }
            ICollection<IXVEVO.PC.Trending.Business.MsrValueType> msrValueTypes = GetMsrValueTypes(webPart);

            DataTable dataBase;
            if (webPartObject.ComparisonMode == IXVEVO.PC.Trending.Presentation.Layout.ComparisonMode.CompareToBase)
            {
                dataBase = TableViewManagement.CreateCompareToBaseTable(ReportObject, webPart.Measurements, msrValueTypes, webPartObject.IsColorTrends, webPartObject.ComparisionDiffMode, true, true);
            }
            else
            {
                dataBase = TableViewManagement.CreateCompareToPreviousTable(ReportObject, webPart.Measurements, msrValueTypes, webPartObject.IsColorTrends, webPartObject.ComparisionDiffMode, true, true);
            }

            AddSubHeader(webPartObject.Title);
            DrawTableView(dataBase, msrValueTypes, webPart.Title);
        }

        /// <summary>
        /// Returns each MsrValueType used by any of the web part's measurement groups exactly once,
        /// in enum declaration order rather than group order. Example: with enum order A, B, groups
        /// listing {B} and {A, B} give A, B. The result is empty when no group lists a type.
        /// </summary>
        protected ICollection<IXVEVO.PC.Trending.Business.MsrValueType> GetMsrValueTypes(WebPartElement webPart)
        {
            ICollection<IXVEVO.PC.Trending.Business.MsrValueType> result = new Collection<IXVEVO.PC.Trending.Business.MsrValueType>();
            foreach (string item in Enum.GetNames(typeof(IXVEVO.PC.Trending.Business.MsrValueType)))
            {
                foreach (var groupDefinition in webPart.MeasurementGroups)
                {
                    IXVEVO.PC.Trending.Business.MsrValueType api = (IXVEVO.PC.Trending.Business.MsrValueType)Enum.Parse(typeof(IXVEVO.PC.Trending.Business.MsrValueType), item);
                    if (groupDefinition.MsrValueTypes.Contains(api))
                    {
                        if (!result.Contains(api))
                            result.Add(api);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Sets fixed background and border colours, grid and scrollbar colours, axis titles and
        /// axis label fonts for the chart area named "Default". The area is looked up by name, so
        /// callers must add it before calling.
        /// </summary>
        protected void SetChartAppearance(ref Chart Chart1)
        {
            _logger.Entry("SetChartAppearance");
            Chart1.BackColor = Color.White;
            Chart1.BackGradientEndColor = Color.Gainsboro;
            Chart1.BorderLineColor = Color.LightGray;
            Chart1.BorderSkin.PageColor = Color.AliceBlue;

            ChartArea defaultChartArea = Chart1.ChartAreas["Default"];
            defaultChartArea.ShadowOffset = 10;

            defaultChartArea.AxisX.LabelsAutoFitStyle = defaultChartArea.AxisX.LabelsAutoFitStyle = LabelsAutoFitStyle.IncreaseFont | LabelsAutoFitStyle.DecreaseFont | LabelsAutoFitStyle.OffsetLabels | LabelsAutoFitStyle.LabelsAngleStep30;
            defaultChartArea.AxisX.LabelStyle.FontAngle = 0;
            defaultChartArea.AxisX.MajorGrid.LineColor = Color.Silver;
            defaultChartArea.AxisX.ScrollBar.BackColor = Color.White;
            defaultChartArea.AxisX.ScrollBar.ButtonColor = Color.Silver;
            defaultChartArea.AxisX.ScrollBar.Buttons = ScrollBarButtonStyle.SmallScroll;
            defaultChartArea.AxisX.ScrollBar.LineColor = Color.Maroon;
            defaultChartArea.AxisX.StartFromZero = false;
            defaultChartArea.AxisX.Title = Messages.RunDate;
            defaultChartArea.AxisX.Margin = true;
            defaultChartArea.AxisX.LabelStyle.Font = _axisLabelStyleFont;
            // The X labels may be auto-fitted between a larger and a smaller font, offset or
            // rotated in 30-degree steps, up to a font size of 5.
            defaultChartArea.AxisX.LabelsAutoFitMaxFontSize = 5;

            defaultChartArea.AxisY.MajorGrid.LineColor = Color.Silver;
            defaultChartArea.AxisY.ScrollBar.BackColor = Color.White;
            defaultChartArea.AxisY.ScrollBar.ButtonColor = Color.Silver;
            defaultChartArea.AxisY.ScrollBar.Buttons = ScrollBarButtonStyle.SmallScroll;
            defaultChartArea.AxisY.ScrollBar.LineColor = Color.Maroon;
            defaultChartArea.AxisY.Title = Messages.Units;
            defaultChartArea.AxisY.LabelStyle.Font = _axisLabelStyleFont;

            defaultChartArea.Area3DStyle.Enable3D = false;
            _logger.Exit("SetChartAppearance");
        }

        /// <summary>
        /// Writes the empty placeholder when there is no control, definition, group or run.
        /// Otherwise it builds an 800-pixel Dundas chart with its own legend off, adds one line
        /// series per shown measurement value, saves the chart into a stream and adds it as an
        /// image under the view's subheader. The PDF legend table follows it and reads the
        /// measurement definitions the series step filled in, so AddAllSeriesToChart must run
        /// first.
        /// </summary>
        private void AddLineView(LineWebPart webPartObject)
        {
            if (webPartObject == null || webPartObject.Definition == null
                || webPartObject.Definition.MeasurementGroups.Count == 0
                || ReportObject.GetRunsDataDictionary().Count == 0)
            {
                EmptyView(webPartObject);
                return;
            }

            Chart chart1 = new Chart();
            chart1.Width = Unit.Pixel(800);
            ChartArea chartArea = new ChartArea();
            chartArea.Name = "Default";
            chart1.ChartAreas.Add(chartArea);
            // The chart's own legend is off because AddViewLegend writes the legend as a PDF table
            // below the image.
            chart1.Legend.Enabled = false;
            SetChartAppearance(ref chart1);
            AddAllSeriesToChart(ref chart1, webPartObject);
            MemoryStream chartPNG = new MemoryStream();
            chart1.Save(chartPNG);

            AddSubHeader(webPartObject.Title);
            Image returnImage = new Image(chartPNG);
            // The image is converted to RGB and compressed as JPEG when it is embedded in the PDF.
            returnImage.Preferences.Converter = ImageConverters.RGB;
            returnImage.Preferences.Compressor = ImageCompressors.JPEG;
            IImage groupImage = groupContent.AddImage(returnImage);
            groupImage.Margins.Top = 25;

            AddViewLegend(webPartObject);
        }

        /// <summary>
        /// For every group and every measurement with values, makes sure the group definition holds
        /// a MeasurementDefinition and one value definition per value type. Missing ones are
        /// created with a random colour and the group's AutoScale setting, and they stay in the web
        /// part's definition, where the legend finds them. Each visible value definition that
        /// passes the aggregation filter becomes one line series, with a point for each run that
        /// has a value that is not NaN.
        /// </summary>
        private void AddAllSeriesToChart(ref Chart Chart1, LineWebPart webPartObject)
        {
            _logger.Entry("AddAllSeriesToChart");
            var random = new Random();
            IDictionary<string, IXVEVO.PC.Trending.Business.MeasurementManagement.GroupSettings> groupSettingsCollection = null;
            var runsDictionary = ReportObject.GetRunsDataDictionary();
            foreach (var groupDefinition in webPartObject.Definition.MeasurementGroups)
            {
                // build dictionary for rendering values
                var table = LineViewManagement.GetGroupMsrsValuesForRuns(groupDefinition, runsDictionary);
                // The values table maps each measurement key to values keyed as
                // "<MsrValueType>|<TrendRunID>", as the lookups below build them.
                foreach (var measurementValueDictionaryItem in table)
                {
                    IXVEVO.PC.Trending.Business.MeasurementManagement.MeasurementKey measurementKey = measurementValueDictionaryItem.Key;
                    IXVEVO.PC.Trending.Business.MeasurementManagement.MeasurementDefinition measurement;
                    if (groupDefinition.Contains(measurementKey))
                    {
                        measurement = groupDefinition[measurementKey];
                    }
                    else
                    {
                        measurement = new IXVEVO.PC.Trending.Business.MeasurementManagement.MeasurementDefinition(measurementKey);
                        groupDefinition[measurementKey] = measurement;
                    }
                    foreach (IXVEVO.PC.Trending.Business.MsrValueType msrValueType in groupDefinition.MsrValueTypes)
                    {
                        IXVEVO.PC.Trending.Business.MeasurementManagement.MeasurementValueDefinition measurementValueDefinition;
                        if (measurement.MsrValuesDefinitions.ContainsKey(msrValueType))
                        {
                            measurementValueDefinition = measurement.MsrValuesDefinitions[msrValueType];
                        }
                        else
                        {
                            measurementValueDefinition = new IXVEVO.PC.Trending.Business.MeasurementManagement.MeasurementValueDefinition(msrValueType);
                            // The colour comes from a new Random created for each call, so a newly
                            // created definition can get a different colour on each export.
                            measurementValueDefinition.RGBColor = System.Drawing.Color.FromArgb(random.Next(256), random.Next(256), random.Next(256));

                            // Group settings are fetched at most once per call, and only when a
                            // definition has to be created.
                            if (groupSettingsCollection == null)
                            {
                                groupSettingsCollection = IXVEVO.PC.Trending.Business.MeasurementManagement.MeasurementsManager.GetAllGroupsForAllCategoriesDictionary();
                            }
                            IXVEVO.PC.Trending.Business.MeasurementManagement.GroupSettings groupSetting;
                            if (groupSettingsCollection.TryGetValue(groupDefinition.GroupType, out groupSetting))
                            {
                                measurementValueDefinition.AutoScale = groupSetting.AutoScale;
                            }

                            measurement.MsrValuesDefinitions.Add(msrValueType, measurementValueDefinition);
                        }
                        // Invisible value definitions get no series. The filter keeps every
                        // measurement under ShowOnlyAggregation, only the one named
                        // "Aggregated_<GroupType>" under ShowAggregationAndRawData, and every
                        // other measurement under ShowOnlyRawData.
                        if (measurementValueDefinition.IsVisible)
                        {
                            if (
                                groupDefinition.AggregationMode == AggregationDisplayMode.ShowOnlyAggregation ||
                                (groupDefinition.AggregationMode == AggregationDisplayMode.ShowAggregationAndRawData &&
                                 measurement.MeasurementName.Equals(string.Format("Aggregated_{0}", groupDefinition.GroupType))) ||
                                (groupDefinition.AggregationMode == AggregationDisplayMode.ShowOnlyRawData &&
                                 !measurement.MeasurementName.Equals(string.Format("Aggregated_{0}", groupDefinition.GroupType)))
                                )
                            {
                                // The series name joins measurement name, value type and
                                // measurement type, so name M, value type V and type T give
                                // "M_V_T".
                                string seriesName = string.Format("{0}_{1}_{2}", measurementKey.MeasurementName, msrValueType, measurementKey.MeasurementType);
                                Series series = AddLineSeries(
                                    ref Chart1,
                                    seriesName,
                                    measurementValueDefinition.RGBColor,
                                    measurementValueDefinition.IsBold);

                                // With AutoScale, Scale is taken from the largest value of this
                                // measurement and value type across all runs, not from one run.
                                if (measurementValueDefinition.AutoScale)
                                {
                                    double value;
                                    // 22/08/16, Change scale implementation - use maxValue of the overall measurement, instead of
                                    // maxValue of current run. This way, user can compare between runs, and see number grow/shrink
                                    // according to data
                                    double maxValueOverall = 0;
                                    //First, check maxValue for all runs
                                    foreach (PublishedRun run in ReportObject.RunsData)
                                    {
                                        var searchKey = string.Format("{0}{1}{2}", msrValueType, "|", run.TrendRunID);
                                        // Missing and NaN values are left out of the maximum.
                                        if (measurementValueDictionaryItem.Value.TryGetValue(searchKey, out value) && !Double.IsNaN(value))
                                        {
                                            maxValueOverall = Math.Max(maxValueOverall, value);
                                        }
                                    }

                                    // Change value only if needed to
                                    if (maxValueOverall > 0)
                                    {
                                        // Scale is the power of ten that brings the largest value
                                        // into the range above 10 and up to 100. Max 250 gives
                                        // log10(0.4) ≈ -0.40, floored to -1, so the scale is 0.1
                                        // and the plot shows 25. Max 3 gives log10(33.3) ≈ 1.52,
                                        // floored to 1, so the scale is 10 and the plot shows 30.
                                        // When the maximum stays 0, Scale keeps its previous
                                        // value.
                                        measurementValueDefinition.Scale = Math.Pow(10,
                                            Math.Floor(Math.Log10(100.0/maxValueOverall)));
                                    }
                                }

                                // One point per run, in RunsData order; runs without a value or
                                // with NaN leave no point.
                                foreach (PublishedRun run in ReportObject.RunsData)
                                {
                                    var searchKey = string.Format("{0}{1}{2}", msrValueType, "|", run.TrendRunID);
                                    double value;
                                    if (measurementValueDictionaryItem.Value.TryGetValue(searchKey, out value) && !double.IsNaN(value)) //the value is not NaN
                                    {
                                        string runKey;
                                        // The baseline run is labelled with the Messages.Base
                                        // format; every other run is labelled "date (RunID)".
                                        if (run.TrendRunID == ReportObject.BaselineId)
                                        {
                                            runKey = String.Format(Messages.Base, run.RunDate.ToShortDateString(), run.RunID);
                                        }
                                        else
                                        {
                                            runKey = string.Format("{0} ({1})", run.RunDate.ToShortDateString(), run.RunID);
                                        }
                                        // The plotted y is value times Scale, while the tooltip
                                        // shows the unscaled value.
                                        var pointIndex = series.Points.AddXY(runKey, value * measurementValueDefinition.Scale);
                                        series.Points[pointIndex].ToolTip = string.Format(Messages.RunIDValueMeasurement, run.RunID, value, measurementKey.MeasurementName);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            _logger.Exit("AddAllSeriesToChart");
        }

        /// <summary>
        /// Adds a series by name and styles it as a line with size-8 circle markers and a small
        /// black shadow. A bold definition gets a border width of 7 and others get 1, and the given
        /// colour is used for both line and border.
        /// </summary>
        private Series AddLineSeries(ref Chart Chart1, string seriesName, Color color, bool isBold)
        {
            _logger.Entry("AddLineSeries");

            Chart1.Series.Add(seriesName);
            Series serie = Chart1.Series[seriesName];
            serie.Type = (SeriesChartType)Enum.Parse(typeof(SeriesChartType), "Line", true);
            serie.MarkerStyle = MarkerStyle.Circle;
            serie.MarkerSize = 8;
            serie.ShadowColor = Color.Black;
            serie.ShadowOffset = 1;
            serie.ShowLabelAsValue = false;
            if (isBold)
            {
                serie.BorderWidth = 7;
            }
            else
            {
                serie.BorderWidth = 1;
            }
            serie.Color = color;
            serie.BorderColor = color;

            _logger.Exit("AddLineSeries");
            return serie;
        }

        /// <summary>
        /// Adds a bordered table with one row per visible value definition of each measurement that
        /// has run data and passes the same aggregation filter as the chart. Each row shows a bold
        /// mark, a colour swatch, the measurement type, the value type, the scale and the name.
        /// Measurement types are added to Terminology. Row colours follow a counter that starts at
        /// 1 and also advances for invisible entries, so two shown rows next to each other can
        /// share a colour.
        /// </summary>
        private void AddViewLegend(LineWebPart webPartObject)
        {
            ITable table = groupContent.AddTable();
            table.Borders = new Borders(Pens.Black);
            table.Margins.Top = 2;
            table.Margins.Bottom = 2;

            AddLineViewLegendHeader(table);

            var index = 1;
            foreach (var measurement in webPartObject.Definition.Measurements)
            {
                // skip measurements with no data
                if (!ReportObject.HasRunsDataForMeasurement(measurement.Key))
                    continue;
                // The group is found on the definition by the measurement's type.
                var groupDefinition = webPartObject.Definition[measurement.MeasurementType];
                if (
                    groupDefinition.AggregationMode == AggregationDisplayMode.ShowOnlyAggregation ||
                    (groupDefinition.AggregationMode == AggregationDisplayMode.ShowAggregationAndRawData &&
                     measurement.MeasurementName.Equals(string.Format("Aggregated_{0}", groupDefinition.GroupType))) ||
                    (groupDefinition.AggregationMode == AggregationDisplayMode.ShowOnlyRawData &&
                     !measurement.MeasurementName.Equals(string.Format("Aggregated_{0}", groupDefinition.GroupType)))
                   )
                {
                    foreach (var valueType in groupDefinition.MsrValueTypes)
                    {
                        if (measurement.MsrValuesDefinitions.ContainsKey(valueType))
                        {
                            var measurementValueDefinition = measurement.MsrValuesDefinitions[valueType];

                            Color backgroundColor;
                            // Counter 1 gives AlternatingRowColor and counter 2 gives RowColor.
                            if (index % 2 == 0)
                            {
                                backgroundColor = RowColor;
                            }
                            else
                            {
                                backgroundColor = AlternatingRowColor;
                            }
                            index++;
                            if (measurementValueDefinition.IsVisible) // if is renderable by UI (in line chart)
                            {
                                ITableRow titleRow = table.AddRow();
                                ITableCell boldTitleCell = GetCell(titleRow, 0.25);
                                boldTitleCell.Background = new Background(new Infragistics.Documents.Graphics.Color(backgroundColor));
                                IText headerTitle = boldTitleCell.AddText();
                                headerTitle.Style = normalStyle;
                                headerTitle.Alignment.Horizontal = Alignment.Left;
                                if (measurementValueDefinition.IsBold)
                                {
                                    // "V" in the first column, under the "B" header, marks a
                                    // series drawn bold.
                                    headerTitle.AddContent("V");
                                }

                                ITableCell colorTitleCell = GetCell(titleRow, 0.25);
                                colorTitleCell.Background = new Background(new Infragistics.Documents.Graphics.Color(measurementValueDefinition.RGBColor));

                                ITableCell typeTitleCell = GetCell(titleRow);
                                typeTitleCell.Background = new Background(new Infragistics.Documents.Graphics.Color(backgroundColor));
                                headerTitle = typeTitleCell.AddText();
                                headerTitle.Style = normalStyle;
                                headerTitle.Alignment.Horizontal = Alignment.Left;
                                var type = measurement.MeasurementType;
                                headerTitle.AddContent(type);
                                if (!Terminology.Contains(type))
                                {
                                    Terminology.Add(type);
                                }

                                ITableCell functionTitleCell = GetCell(titleRow);
                                functionTitleCell.Background = new Background(new Infragistics.Documents.Graphics.Color(backgroundColor));
                                headerTitle = functionTitleCell.AddText();
                                headerTitle.Style = normalStyle;
                                headerTitle.Alignment.Horizontal = Alignment.Left;
                                headerTitle.AddContent(measurementValueDefinition.MsrValueType.ToString());


                                ITableCell scaleTitleCell = GetCell(titleRow);
                                scaleTitleCell.Background = new Background(new Infragistics.Documents.Graphics.Color(backgroundColor));
                                headerTitle = scaleTitleCell.AddText();
                                headerTitle.Style = normalStyle;
                                headerTitle.Alignment.Horizontal = Alignment.Left;
                                // Format scale, so seeing big scales (e.g. 1E3, or 1E-6) is more readable.
                                string scaleFormatted;
                                // Example: 0.0001 formats as "1E-004" and becomes "1E-04"; 10000
                                // becomes "1E+04". Exactly 1000 or 0.001 is printed plainly by
                                // Convert.ToString.
                                if (measurementValueDefinition.Scale > 1000 || measurementValueDefinition.Scale < 0.001)
                                {
                                    scaleFormatted = String.Format("{0:E0}", measurementValueDefinition.Scale).Replace("00", "0");
                                }
                                else
                                {
                                    scaleFormatted = Convert.ToString(measurementValueDefinition.Scale);
                                }
                                headerTitle.AddContent(scaleFormatted);

                                ITableCell nameTitleCell = GetCell(titleRow, 4);
                                nameTitleCell.Background = new Background(new Infragistics.Documents.Graphics.Color(backgroundColor));
                                headerTitle = nameTitleCell.AddText();
                                headerTitle.Style = normalStyle;
                                headerTitle.Alignment.Horizontal = Alignment.Left;
                                headerTitle.AddContent(measurement.MeasurementName);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Header cells match the row cells in order and size: B for bold, C for colour, then Type,
        /// Function, Scale and Name, with the same size arguments to GetCell.
        /// </summary>
        private void AddLineViewLegendHeader(ITable table)
        {
            ITableRow headerRow = table.AddRow();
            ITableCell cell = GetCell(headerRow, 0.25);
            IText header = cell.AddText();
            header.Style = normalStyle;
            header.Alignment.Horizontal = Alignment.Left;
            header.AddContent("B");
            cell = GetCell(headerRow, 0.25);
            header = cell.AddText();
            header.Style = normalStyle;
            header.Alignment.Horizontal = Alignment.Left;
            header.AddContent("C");
            cell = GetCell(headerRow);
            header = cell.AddText();
            header.Style = normalStyle;
            header.Alignment.Horizontal = Alignment.Left;
            header.AddContent(Messages.Type);
            cell = GetCell(headerRow);
            header = cell.AddText();
            header.Style = normalStyle;
            header.Alignment.Horizontal = Alignment.Left;
            header.AddContent(Messages.Function);
            cell = GetCell(headerRow);
            header = cell.AddText();
            header.Style = normalStyle;
            header.Alignment.Horizontal = Alignment.Left;
            header.AddContent(Messages.Scale);
            cell = GetCell(headerRow, 4);
            header = cell.AddText();
            header.Style = normalStyle;
            header.Alignment.Horizontal = Alignment.Left;
            header.AddContent(Messages.Name);
        }

        /// <summary>
        /// Uses the same empty checks and image steps as AddLineView. The 3D settings are applied
        /// to the "Default" area before the shared appearance, the series are stacked columns, and
        /// the legend is the variant without a bold column.
        /// </summary>
        protected void AddStackedView(StackedWebPart webPartObject)
        {
            if (webPartObject == null || webPartObject.Definition == null
                || webPartObject.Definition.MeasurementGroups.Count == 0
                || ReportObject.GetRunsDataDictionary().Count == 0)
            {
                EmptyView(webPartObject);
                return;
            }
            Chart chart1 = new Chart();
            chart1.Width = Unit.Pixel(800);
            ChartArea chartArea = new ChartArea();
            chartArea.Name = "Default";
            chart1.ChartAreas.Add(chartArea);
            chart1.Legend.Enabled = false;
            SetIs3DEnabled(ref chart1, webPartObject);
            SetChartAppearance(ref chart1);

            AddAllSeriesToChart(ref chart1, webPartObject);
            MemoryStream chartPNG = new MemoryStream();
            chart1.Save(chartPNG);

            AddSubHeader(webPartObject.Title);
            Image returnImage = new Image(chartPNG);
            returnImage.Preferences.Converter = ImageConverters.RGB;
            returnImage.Preferences.Compressor = ImageCompressors.JPEG;
            IImage groupImage = groupContent.AddImage(returnImage);
            groupImage.Margins.Top = 25;

            AddViewLegend(webPartObject);
        }

        /// <summary>
        /// Passes the stacked control's definition and its label-as-value option on to the shared
        /// series builder.
        /// </summary>
        private void AddAllSeriesToChart(ref Chart chart1, StackedWebPart webPartObject)
        {
            AddAllSeriesToChart(ref chart1, webPartObject.Definition, webPartObject.IsShowLabelAsValue);
        }

        /// <summary>
        /// Loops over runs first, then groups, measurements and value types, so each run produces
        /// the same series names again. AddStackedSeries returns the existing series, and each run
        /// adds at most one point to it. Missing definitions are created with a random colour and
        /// Scale 1, and values are plotted unscaled.
        /// </summary>
        protected void AddAllSeriesToChart(ref Chart chart1, WebPartElement webPartElement, bool isShowLabelAsValue)
        {
            var random = new Random();
            var runsDictionary = ReportObject.GetRunsDataDictionary();
            foreach (PublishedRun run in ReportObject.RunsData)
            {
                foreach (var groupDefinition in webPartElement.MeasurementGroups)
                {
                    // build dictionary for rendering values
                    var table = LineViewManagement.GetGroupMsrsValuesForRuns(groupDefinition, runsDictionary);
                    // The values table is rebuilt for every run, although only that run's entries
                    // are read below.
                    foreach (var measurementValueDictionaryItem in table)
                    {
                        IXVEVO.PC.Trending.Business.MeasurementManagement.MeasurementKey measurementKey = measurementValueDictionaryItem.Key;
                        IXVEVO.PC.Trending.Business.MeasurementManagement.MeasurementDefinition measurement;
                        if (groupDefinition.Contains(measurementKey))
                        {
                            measurement = groupDefinition[measurementKey];
                        }
                        else
                        {
                            measurement = new IXVEVO.PC.Trending.Business.MeasurementManagement.MeasurementDefinition(measurementKey);
                            groupDefinition[measurementKey] = measurement;
                        }
                        foreach (IXVEVO.PC.Trending.Business.MsrValueType msrValueType in groupDefinition.MsrValueTypes)
                        {
                            IXVEVO.PC.Trending.Business.MeasurementManagement.MeasurementValueDefinition measurementValueDefinition;
                            if (measurement.MsrValuesDefinitions.ContainsKey(msrValueType))
                            {
                                measurementValueDefinition = measurement.MsrValuesDefinitions[msrValueType];
                            }
                            else
                            {
                                measurementValueDefinition = new IXVEVO.PC.Trending.Business.MeasurementManagement.MeasurementValueDefinition(msrValueType);
                                measurementValueDefinition.RGBColor = System.Drawing.Color.FromArgb(random.Next(256), random.Next(256), random.Next(256));
                                measurementValueDefinition.Scale = 1;
                                measurement.MsrValuesDefinitions.Add(msrValueType, measurementValueDefinition);
                            }
                            if (measurementValueDefinition.IsVisible)
                            {
                                if (groupDefinition.AggregationMode == AggregationDisplayMode.ShowOnlyAggregation ||
                                     (groupDefinition.AggregationMode == AggregationDisplayMode.ShowAggregationAndRawData &&
                                         measurement.MeasurementName.Equals(string.Format("Aggregated_{0}", groupDefinition.GroupType))) ||
                                     (groupDefinition.AggregationMode == AggregationDisplayMode.ShowOnlyRawData &&
                                         !measurement.MeasurementName.Equals(string.Format("Aggregated_{0}", groupDefinition.GroupType)))
                                    )
                                {
                                    string seriesName = string.Format("{0}_{1}_{2}", measurementKey.MeasurementName, msrValueType, measurementKey.MeasurementType);
                                    Series series = AddStackedSeries(
                                        ref chart1,
                                        isShowLabelAsValue,
                                        seriesName,
                                        measurementValueDefinition.RGBColor,
                                        measurementKey.MeasurementName);
                                    // The definition takes the series' colour, so when the series
                                    // already existed the legend swatch matches the colour the
                                    // chart uses.
                                    measurementValueDefinition.RGBColor = series.Color;
                                    var searchKey = string.Format("{0}{1}{2}", msrValueType, "|", run.TrendRunID);
                                    double value;
                                    // Only values above 0 become points; a run with zero, a
                                    // negative value or a missing value adds nothing to the
                                    // series.
                                    if (measurementValueDictionaryItem.Value.TryGetValue(searchKey, out value) && value != Double.NaN && value > 0)
                                    {
                                        string runKey;
                                        if (run.TrendRunID == ReportObject.BaselineId)
                                        {
                                            runKey = String.Format(Messages.Base, run.RunDate.ToShortDateString(), run.RunID);
                                        }
                                        else
                                        {
                                            runKey = string.Format("{0} ({1})", run.RunDate.ToShortDateString(), run.RunID);
                                        }
                                        var pointIndex = series.Points.AddXY(runKey, value);
                                        series.Points[pointIndex].ToolTip = string.Format(Messages.RunIDValueMeasurement, run.RunID, value, measurementKey.MeasurementName);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the control's 3D option and passes it on.
        /// </summary>
        private void SetIs3DEnabled(ref Chart Chart1, StackedWebPart webPartObject)
        {
            bool is3DEnabled = webPartObject.Is3DEnabled;
            SetIs3DEnabled(ref Chart1, is3DEnabled);
        }

        /// <summary>
        /// When enabled, turns on 3D for the "Default" area with fixed angles and zero wall width;
        /// otherwise leaves the area as it is.
        /// </summary>
        protected void SetIs3DEnabled(ref Chart chart1, bool is3DEnabled)
        {
            if (is3DEnabled)
            {
                ChartArea defaultChartArea = chart1.ChartAreas["Default"];
                defaultChartArea.Area3DStyle.Enable3D = true;
                defaultChartArea.Area3DStyle.YAngle = 10;
                defaultChartArea.Area3DStyle.XAngle = 15;
                defaultChartArea.Area3DStyle.WallWidth = 0;
            }
        }

        /// <summary>
        /// Overload that reads the label-as-value option from the control.
        /// </summary>
        private Series AddStackedSeries(ref Chart Chart1, StackedWebPart webPartObject, string seriesName, Color color, string groupName)
        {
            return AddStackedSeries(ref Chart1, webPartObject.IsShowLabelAsValue, seriesName, color, groupName);
        }

        /// <summary>
        /// Returns a series that already has this name unchanged, so the colour and options from
        /// its first creation are kept. A new series becomes a stacked column with a tooltip built
        /// from Dundas's #VALX and #VAL keywords. Its StackedGroupName attribute is set to the
        /// measurement name, so series of one measurement stack together. Its label background is
        /// white when the colour's name is "ff000000".
        /// </summary>
        private Series AddStackedSeries(ref Chart Chart1, bool isShowLabelAsValue, string seriesName, Color color, string groupName)
        {
            _logger.Entry("AddStackedSeries");
            foreach (Series serie in Chart1.Series)
            {
                if (serie.Name == seriesName)
                {
                    return Chart1.Series[seriesName];
                }
            }
            Chart1.Series.Add(seriesName);
            Series series = Chart1.Series[seriesName];
            series.ToolTip = "#VALX: #VAL{D}";
            series.Type = (SeriesChartType)Enum.Parse(typeof(SeriesChartType), "StackedColumn", true);
            series.MarkerStyle = MarkerStyle.Circle;
            series.MarkerSize = 8;
            series.ShadowOffset = 1;
            series.BorderWidth = 2;
            series.Color = color;

            series.BorderColor = color;
            series.ShowLabelAsValue = isShowLabelAsValue;
            series["StackedGroupName"] = groupName;
            if (color.Name == "ff000000")
            {
                series.LabelBackColor = Color.White;
            }
            _logger.Exit("AddStackedSeries");
            return series;
        }

        private void AddViewLegend(StackedWebPart webPartObject)
        {
            AddViewLegend(webPartObject.Definition);
        }

        /// <summary>
        /// Works like the line legend but has no bold column, uses two fixed shades that alternate
        /// with a counter starting at 1, and prints the scale with ToString. The first counted
        /// entry gets the second shade. Invisible entries still advance the counter, and
        /// measurement types are added to Terminology.
        /// </summary>
        protected void AddViewLegend(WebPartElement webPartElement)
        {
            ITable table = groupContent.AddTable();
            table.Borders = new Borders(Pens.Black);
            table.Margins.Top = 2;
            table.Margins.Bottom = 2;

            AddStackedViewLegendHeader(table);

            var index = 1;
            foreach (var measurement in webPartElement.Measurements)
            {
                // skip measurements with no runs data
                if (!ReportObject.HasRunsDataForMeasurement(measurement.Key))
                    continue;
                var groupDefinition = webPartElement[measurement.MeasurementType];
                if (
                    groupDefinition.AggregationMode == AggregationDisplayMode.ShowOnlyAggregation ||
                    (groupDefinition.AggregationMode == AggregationDisplayMode.ShowAggregationAndRawData &&
                     measurement.MeasurementName.Equals(string.Format("Aggregated_{0}", groupDefinition.GroupType))) ||
                    (groupDefinition.AggregationMode == AggregationDisplayMode.ShowOnlyRawData &&
                     !measurement.MeasurementName.Equals(string.Format("Aggregated_{0}", groupDefinition.GroupType)))
                   )
                {
                    foreach (var valueType in groupDefinition.MsrValueTypes)
                    {
                        if (measurement.MsrValuesDefinitions.ContainsKey(valueType))
                        {
                            var measurementValueDefinition = measurement.MsrValuesDefinitions[valueType];

                            Color backgroundColor;
                            if (index % 2 == 0)
                            {
                                backgroundColor = System.Drawing.ColorTranslator.FromHtml("#f3f3f3");
                            }
                            else
                            {
                                backgroundColor = System.Drawing.ColorTranslator.FromHtml("#e6e6e6");
                            }
                            index++;
                            if (measurementValueDefinition.IsVisible) // if is renderable by UI (in line chart)
                            {
                                ITableRow titleRow = table.AddRow();
                                ITableCell colorTitleCell = GetCell(titleRow, 0.25);
                                colorTitleCell.Background = new Background(new Infragistics.Documents.Graphics.Color(measurementValueDefinition.RGBColor));

                                ITableCell typeTitleCell = GetCell(titleRow);
                                typeTitleCell.Background = new Background(new Infragistics.Documents.Graphics.Color(backgroundColor));
                                IText headerTitle = typeTitleCell.AddText();
                                headerTitle.Style = normalStyle;
                                headerTitle.Alignment.Horizontal = Alignment.Left;
                                var type = measurement.MeasurementType;
                                headerTitle.AddContent(type);
                                if (!Terminology.Contains(type))
                                {
                                    Terminology.Add(type);
                                }

                                ITableCell functionTitleCell = GetCell(titleRow);
                                functionTitleCell.Background = new Background(new Infragistics.Documents.Graphics.Color(backgroundColor));
                                headerTitle = functionTitleCell.AddText();
                                headerTitle.Style = normalStyle;
                                headerTitle.Alignment.Horizontal = Alignment.Left;
                                headerTitle.AddContent(measurementValueDefinition.MsrValueType.ToString());


                                ITableCell scaleTitleCell = GetCell(titleRow);
                                scaleTitleCell.Background = new Background(new Infragistics.Documents.Graphics.Color(backgroundColor));
                                headerTitle = scaleTitleCell.AddText();
                                headerTitle.Style = normalStyle;
                                headerTitle.Alignment.Horizontal = Alignment.Left;
                                headerTitle.AddContent(measurementValueDefinition.Scale.ToString());

                                ITableCell nameTitleCell = GetCell(titleRow, 4);
                                nameTitleCell.Background = new Background(new Infragistics.Documents.Graphics.Color(backgroundColor));
                                headerTitle = nameTitleCell.AddText();
                                headerTitle.Style = normalStyle;
                                headerTitle.Alignment.Horizontal = Alignment.Left;
                                headerTitle.AddContent(measurement.MeasurementName);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Header cells match the stacked legend rows: C for colour, then Type, Function, Scale and
        /// Name.
        /// </summary>
        private void AddStackedViewLegendHeader(ITable table)
        {
            ITableRow headerRow = table.AddRow();
            ITableCell cell = GetCell(headerRow, 0.25);
            IText header = cell.AddText();
            header.Style = normalStyle;
            header.Alignment.Horizontal = Alignment.Left;
            header.AddContent("C");
            cell = GetCell(headerRow);
            header = cell.AddText();
            header.Style = normalStyle;
            header.Alignment.Horizontal = Alignment.Left;
            header.AddContent(Messages.Type);
            cell = GetCell(headerRow);
            header = cell.AddText();
            header.Style = normalStyle;
            header.Alignment.Horizontal = Alignment.Left;
            header.AddContent(Messages.Function);
            cell = GetCell(headerRow);
            header = cell.AddText();
            header.Style = normalStyle;
            header.Alignment.Horizontal = Alignment.Left;
            header.AddContent(Messages.Scale);
            cell = GetCell(headerRow, 4);
            header = cell.AddText();
            header.Style = normalStyle;
            header.Alignment.Horizontal = Alignment.Left;
            header.AddContent(Messages.Name);
        }

        /// <summary>
        /// Logs a null control and adds nothing; otherwise draws the placeholder under the
        /// control's title.
        /// </summary>
        private void EmptyView(BaseWebPart webPartObject)
        {
            if (webPartObject == null)
            {
                _logger.Error("webPartObject is null");
                return;
            }
            EmptyView(webPartObject.Title);
        }

        /// <summary>
        /// Adds a bordered table 300 points high with a repeating title header and one centred body
        /// cell showing the no-data message, so an empty view takes the same space as a drawn one.
        /// </summary>
        protected void EmptyView(string title)
        {
            // Add table border
            ITable table = groupContent.AddTable();
            table.Borders = new Borders(Pens.Black);
            table.Margins.Top = 2;
            table.Margins.Bottom = 2;
            table.Height = new FixedHeight(300f);

            // Create cell for header
            ITableHeader th = table.Header;
            th.Height = new FixedHeight(20f);
            th.Repeat = true;
            ITableCell titleCell = th.AddCell();
            titleCell.Borders = new Borders(Pens.Black);
            titleCell.Alignment.Vertical = Alignment.Middle;

            IText headerTitle = titleCell.AddText();
            headerTitle.Style = normalStyle;
            headerTitle.Alignment = TextAlignment.Center;
            headerTitle.AddContent(title);
            
            // Create cell for body
            ITableRow row = table.AddRow();
            ITableCell cell = GetCell(row);
            cell.Height = new FixedHeight(280f); // This is a nasty trick to keep the table height stable (when 'No data'), even if the row has only 2 lines of text
            cell.Borders = new Borders(Pens.Black);
            cell.Alignment.Vertical = Alignment.Middle;
            cell.Alignment.Horizontal = Alignment.Center;
            IText cellText = cell.AddText();
            cellText.Style = normalStyle;
            cellText.Alignment = TextAlignment.Center;
            cellText.AddContent(Messages.TrendHasNoData);
        }

        /// <summary>
        /// The first read builds the list in VisibleTabsArray order, converting each entry to an
        /// int and skipping IDs with no tab. Every read then appends any report tab not yet listed,
        /// so tabs left out of the setting follow in report order. Example: visible "3","1" with
        /// report tabs 1, 2, 3 gives 3, 1, 2.
        /// </summary>
        private IList<Tab> TabsByOrder
        {
            get
            {
                if (_tabsByOrder == null)
                {
                    _tabsByOrder = new List<Tab>();
                    foreach (var tabViewSetting in ExportReportSettings.VisibleTabsArray)
                    {
                        Tab tab = ReportObject.GetTabByID(Convert.ToInt32(tabViewSetting));
                        if (tab != null)
                        {
                            _tabsByOrder.Add(tab);
                        }
                    }
                }

                // add any tabs missing from the ordered list
                foreach (var tab in ReportObject.Tabs)
                {
                    if(!_tabsByOrder.Contains(tab))
                        _tabsByOrder.Add(tab);
                }
                return _tabsByOrder;
            }
        }

        /// <summary>
        /// Returns true at the first web part whose ID is selected; a tab with no selected web
        /// part, or with none at all, gives false.
        /// </summary>
        private bool IsTabContainsSelectedViews(Tab tab)
        {
            foreach (var webPart in tab.WebParts)
            {
                if (ExportReportSettings.SelectedWebParts.Contains(webPart.ID))
                {
                    return true;
                }

            }
            return false;
        }

        /// <summary>
        /// Formats a count of minutes for the overview Time Range column. Hours are shown only when
        /// there is at least one, and the minutes are then padded to two digits. Example: 125 gives
        /// "2:" + Messages.hours + "05" + Messages.min, 60 gives "1:" + Messages.hour + "00" +
        /// Messages.min, and 45 gives "45" + Messages.min.
        /// </summary>
        private string GetHHMMTimeFormat(int totalMinutes)
        {
            string timeFormat = string.Empty;


            // Integer division gives whole hours, and the remainder is the minutes: 125 splits
            // into 2 and 5.
            int hours = totalMinutes / 60;
            var minutes = totalMinutes - (hours * 60);
            if (hours > 0)
            {
                timeFormat = string.Concat(timeFormat, hours);
                timeFormat += ":";
                timeFormat += hours > 1 ? Messages.hours : Messages.hour;
                if (minutes < 10) // padding
                {
                    timeFormat += "0";
                }
            }

            timeFormat = string.Concat(timeFormat, minutes);
            timeFormat += Messages.min; 
            return timeFormat;
        }
    }
}
