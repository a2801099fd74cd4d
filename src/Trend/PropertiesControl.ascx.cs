/*
 * Builds a trend report's run-properties web part from ReportObject: a two-row header, one row per
 * published run with its statistics compared to the baseline run, one row per publishing run with
 * its publishing state, and blank filler rows. Work happens in OnPreRender, and only when the tab
 * index is 0 or on the first request. The selected run is kept in two hidden fields. Client-side
 * row clicks write to them, and CheckIsRunSelected, the row builders, the toolbar logic and the
 * toolbar commands all read them. The toolbar commands remove, reorder, re-baseline or republish
 * the selected run through the report managers, and each one records the current user as the last
 * modifier.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Trending.Business;
using IXVEVO.PC.Trending.Business.AnalyzedRunManagement;
using IXVEVO.PC.Trending.Business.ProjectManagment;
using IXVEVO.PC.Trending.Business.ReportManagement;
using IXVEVO.PC.Trending.Business.RunDataManagement;
using IXVEVO.PC.Trending.Presentation;
using IXVEVO.PC.Web.UI.UserSite.Images;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class PropertiesControl : TrendingUserControlBase
    {
        // general constants
        private const int MAX_CHARS_IN_UI_STR = 15;
        /// <summary>
        /// Keys passed to Translate for the publishing-state texts shown in the trended column of
        /// publishing rows.
        /// </summary>
        private const string TRENDED_UI_STR = "Trended";
        private const string NOT_TRENDED_UI_STR = "NotTrendedNBSP";
        private const string PENDING_UI_STR = "PublishRequestPending";
        private const string QUEUED_UI_STR = "PublishRequestQueued";
        private const string PUBLISHING_UI_STR = "Publishing";

        //empty rows for table display
        private const int NUM_OF_ROWS = 10;

        /// <summary>
        /// One logger shared by all instances. It records Entry/Exit pairs around the
        /// table-building methods and errors from stat rendering and republish.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(PropertiesControl));

        /// <summary>
        /// Baseline run statistics keyed by the int value of each TrendOverviewColumn.
        /// SetPublishedRunsRows refills it on every build, and FillPublishedRunStatColumn reads it
        /// to choose a change arrow.
        /// </summary>
        private readonly Dictionary<int, double> _compareToRunStatVals = new Dictionary<int, double>();
        /// <summary>
        /// Per-group column counts, recomputed by LoadRunsList. They set the header column spans
        /// and mark the last cell of each group with lastInColSpan.
        /// </summary>
        private int _numberOfGeneralColumns;
        private int _numberOfWorkloadColumns;
        private int _numberOfPerformanceColumns;
        /// <summary>
        /// Count of run rows (published plus publishing) from the last LoadRunsList.
        /// SetToolBarStatus uses it to decide whether a new baseline can be chosen.
        /// </summary>
        private int _numberOfRuns;
        /// <summary>
        /// Caches, per control instance, whether the hosting page's active tab index is 0. It stays
        /// null until IsPropertiesTabIsActiveTab first reads it.
        /// </summary>
        private bool? _isWebPartInActiveTab = null;

        /// <summary>
        /// The Ajax Update panel of the web part
        /// </summary>
        protected UpdatePanel UpdatePanelPropertiesControl;
        /// <summary>
        /// Toolbar of the page
        /// </summary>
        protected RadToolBar propertiesToolBar;

        /// <summary>
        /// The table that shows trend runs properties
        /// </summary>
        protected Table runsList;

        /// <summary>
        /// The title label
        /// </summary>
        protected Label lblTrendedRunInfoTitle;

        /// <summary>
        /// load-test label caption
        /// </summary>
        protected Label lblLoadTestTitle;

        /// <summary>
        /// load-test label
        /// </summary>
        protected Label lblLoadTestName;

        /// <summary>
        /// run user note caption
        /// </summary>
        protected Label lblRunUserNotesTitle;

        /// <summary>
        /// the user note that was defined for the selected report run
        /// </summary>
        protected Label lblRunUserNotes;

        /// <summary>
        /// Label that indicates the state of the analysis for the selected run
        /// </summary>
        protected Label lblState;

        /// <summary>
        /// Indicates the analysis state of the run
        /// </summary>
        protected Label lblStateInfo;

        /// <summary>
        /// Div that contains the analysis error details for the selected run
        /// </summary>
        protected HtmlGenericControl trErrorsDiv;

        /// <summary>
        /// The analysis error details for the selected run
        /// </summary>
        protected Label lblError;

        /// <summary>
        /// Indicates the percentage of time when the throughput was in range
        /// </summary>
        protected Label lblPercentage;

        /// <summary>
        /// Indicates the percentage of time when the throughput was in range
        /// </summary>
        protected Label lblPercentageInfo;

        /// <summary>
        /// The chart that displays the time when the thrughput was in range
        /// </summary>
        protected RadHtmlChart DonutChart1;

        /// <summary>
        /// Refresh the data for the selected run, after republishing it from the analysis/execution machine
        /// </summary>
        protected Button btnRefreshRunInfo;

        /// <summary>
        /// Reload information for all runs
        /// </summary>
        protected Button btnReloadAllRunsInfo;

        /// <summary>
        /// Hide, not in use - for republish
        /// </summary>
        protected Button imgRedoPublish;

        /// <summary>
        /// From here the properties control knows what run is selected
        /// </summary>
        protected HiddenField HidSelectedTrendRunID;

        /// <summary>
        /// Holds the project name of the run that user selected
        /// </summary>
        protected HiddenField HidSelectedRunProject;

        protected HiddenField HidTrendRunIDs;

        /// <summary>
        /// From here the properties control knows if changes were made to the selected run or not
        /// </summary>
        protected HiddenField hidIsChangeWasMade;

        /// <summary>
        /// Sets the first toolbar item's HasOperationalDataProcessors attribute to "1" when
        /// ProjectsManager reports such processors. Otherwise it sets JSCodeToRun to "0". This runs
        /// under the same tab/first-request condition as OnPreRender.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            //For Distribute
            RadToolBarItem buttonsRow = this.propertiesToolBar.Items[0];

            //Allow calculation of the properties row of controls only if this tab is selected.
            if (IsPropertiesTabIsActiveTab == true || !IsPostBack)
            {
                //check if one of the projects have operational data processors
                if (ProjectsManager.HasOperationalDataProcessors())
                {
                    //activate client JS code that calls service that activate distribute
                    buttonsRow.Attributes["HasOperationalDataProcessors"] = "1";
                }
                else
                {
                    buttonsRow.Attributes["JSCodeToRun"] = "0";
                }
            }
        }

        /// <summary>
        /// We want to calculate and display the properties row of controls only if this tab is selected.
        /// and only during PreRender.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            //Allow calculation of the properties row of controls only if this tab is selected.
            if (IsPropertiesTabIsActiveTab == true || !IsPostBack)
            {
                // The order matters. The selection must be settled before the rows are built so
                // the selected row gets ListSelectedRowStyle. LoadRunsList must run before
                // SetToolBarStatus because it sets _numberOfRuns, which the baseline button
                // depends on.
                CheckIsRunSelected();

                LoadRunsList();

                SetToolBarStatus();

                LoadRunInfo();
            }
        }

        /// <summary>
        /// Check whether a run was selected in the trend overview table, 
        /// in which case, the method is expected to do nothing.
        /// If no run was selected in the table earlier, 
        /// the method will select a run from the last report meeting(published or publishing run).
        /// </summary>
        private void CheckIsRunSelected()
        {
            // With no report runs at all, the selection is cleared to id -1 and an empty project.
            if (ReportObject.ReportRunKeys.Count == 0)
            {
                SetSelectedRun(-1, string.Empty);
            }
            else
            {
                // Only an empty selection (-1) is replaced. The first published run is preferred;
                // otherwise the first publishing run is chosen. A run the user already picked is
                // kept.
                if (SelectedRunId == -1)
                {
                    if (ReportObject.RunsData.Count > 0)
                    {
                        var publishedRun = ReportObject.RunsData[0];
                        SetSelectedRun(publishedRun.RunID, publishedRun.ProjectName);
                    }
                    else if (ReportObject.PublishingRuns.Count > 0)
                    {
                        // The foreach with an immediate break takes the first element of
                        // PublishingRuns, whatever collection type it is.
                        foreach (var publishingRun in ReportObject.PublishingRuns)
                        {
                            SetSelectedRun(publishingRun.RunID, publishingRun.ProjectName);
                            break;
                        }
                    }
                }
            }
        }

        #region Buttons click events


        /// <summary>
        /// Postback click handlers run before OnPreRender, so the table and toolbar rebuilt there
        /// already reflect what these handlers do.
        /// </summary>
        protected void btnRefreshRunInfo_Click(object sender, EventArgs e)
        {
            LoadRunInfo();
        }

        protected void btnReloadAllRunsInfo_Click(object sender, EventArgs e)
        {
            // Reloads the whole report's data into ReportObject before showing the selected run's
            // details, so the runs list rebuilt in OnPreRender uses fresh data.
            ReportsManager.LoadReportData(ReportObject);
            LoadRunInfo();
        }

        protected void imgRepublish_Click(object sender, EventArgs e)
        {
            RedoPublish();
        }


        #endregion Buttons click events


        #region Set UI - Runs & Columns

        /// <summary>
        /// This method initializes runsList table and fills it with all the data.
        /// </summary>
        private void LoadRunsList()
        {
            // Builds runsList in a fixed row order: group header, column header, published runs,
            // publishing runs, then filler rows. _numberOfRuns and SetEmptyRows both depend on the
            // two header rows coming first.
            _logger.Entry("LoadRunsList");

            // zero all count of trend columns (of each type)
            _numberOfGeneralColumns = 0;
            _numberOfWorkloadColumns = 0;
            _numberOfPerformanceColumns = 0;

            //count number of columns (of each type), skipping the trended column
            foreach (TrendOverviewColumn column in ReportObject.TrendOverviewColumns)
            {
                // TRENDED_COLUMN is never counted or displayed. Every other column is grouped by
                // its numeric position in the enum.
                switch (column)
                {
                    case TrendOverviewColumn.TRENDED_COLUMN:
                        break; //skip the trended column

                    default:
                        // Grouping relies on enum order. Values above TRENDED_COLUMN count as
                        // performance, values from RT_AVG up to it count as workload, and lower
                        // values count as general details. A new enum member therefore lands in
                        // whichever group its numeric value falls into.
                        if (column >= TrendOverviewColumn.TRENDED_COLUMN)
                        {
                            _numberOfPerformanceColumns++;
                        }
                        else if (column >= TrendOverviewColumn.RT_AVG)
                        {
                            _numberOfWorkloadColumns++;
                        }
                        else
                        {
                            _numberOfGeneralColumns++;
                        }
                        break;
                }
            }

            // The first header row uses the group counts just computed as column spans. The second
            // header row then lists every non-trended column individually.
            SetTopHeader();

            SetRunsListHeader();

            SetPublishedRunsRows();

            SetPublishingRunsRows();

            // The two header rows are subtracted, leaving the number of published plus publishing
            // run rows. For example, 2 headers + 3 published + 1 publishing = 6 rows gives 4.
            _numberOfRuns = runsList.Rows.Count - 2;

            // Filler rows are added last so they come after every real run row and do not change
            // the _numberOfRuns count.
            SetEmptyRows();

            _logger.Exit("LoadRunsList");
        }

        /// <summary>
        /// Create the row of names for the columns of trend details
        /// </summary>
        private void SetTopHeader()
        {
            _logger.Entry("SetTopHeader");

            // A group header cell is added only when its group has at least one column, so the
            // spans always sum to GetTrendColumnsNumber().
            TableRow rowNames = new TableRow();
            rowNames.CssClass = "ListTopHeaderStyleStatic";
            TableCell td;

            // The general group cell drops its left border, and the performance cell below gets a
            // 1px right border, so the header lines up with the table edges.
            if (_numberOfGeneralColumns != 0)
            {
                td = new TableCell();

                td.HorizontalAlign = HorizontalAlign.Center;
                td.ColumnSpan = _numberOfGeneralColumns;
                td.Text = Translate("GeneralDetails");
                td.Style.Add("border-left-width", "0px");
                rowNames.Cells.Add(td);
            }

            if (_numberOfWorkloadColumns != 0)
            {
                td = new TableCell();
                td.HorizontalAlign = HorizontalAlign.Center;
                td.Visible = true;
                td.ColumnSpan = _numberOfWorkloadColumns;
                td.Text = Translate("WorkloadCharacteristics");
                rowNames.Cells.Add(td);
            }

            if (_numberOfPerformanceColumns != 0)
            {
                td = new TableCell();
                td.HorizontalAlign = HorizontalAlign.Center;
                td.ColumnSpan = _numberOfPerformanceColumns;
                td.Visible = true;
                td.Text = Translate("PerformanceOverview");
                td.Style.Add("border-right-width", "1px");
                rowNames.Cells.Add(td);
            }

            runsList.Rows.Add(rowNames);

            _logger.Exit("SetTopHeader");
        }

        /// <summary>
        /// Create the row of names for the columns of trend details
        /// </summary>
        private void SetRunsListHeader()
        {
            _logger.Entry("SetRunsListHeader");

            var tr = new TableRow();
            tr.CssClass = "ListHeaderStyle";

            // Each header cell shows a shortened caption and carries the full caption as its
            // tooltip. Both come from the column's value through GetColumnValue.
            foreach (TrendOverviewColumn toc in ReportObject.TrendOverviewColumns)
            {
                //the trended column isn't shown
                if (toc != TrendOverviewColumn.TRENDED_COLUMN)
                {
                    TableCell th = new TableCell();
                    th.HorizontalAlign = HorizontalAlign.Left;
                    th.Text = GetColumnShorterCaption(GetColumnValue(toc));
                    th.ToolTip = GetColumnFullCaption(GetColumnValue(toc));
                    tr.Cells.Add(th);
                }
            }

            runsList.Rows.Add(tr);

            _logger.Exit("SetRunsListHeader");
        }

        /// <summary>
        /// create empty rows for table, this can't be reveled since we are automatically loading the table 
        /// </summary>
        private void SetEmptyRows()
        {
            _logger.Entry("SetEmptyRows");

            // Pads the body to ten rows. The loop starts at Rows.Count - 1 and runs up to
            // NUM_OF_ROWS inclusive. With 2 headers and 3 runs (5 rows), i goes from 4 to 10,
            // giving 7 fillers and 10 body rows in total. With 10 or more runs, no fillers are
            // added.
            for (int i = runsList.Rows.Count - 1; i <= NUM_OF_ROWS; i++)
            {
                var tr = new TableRow();

                // Alternating styles follow the loop index, so fillers keep the zebra pattern from
                // the row position they occupy.
                if (i%2 == 1)
                {
                    tr.CssClass = "ListAlternatingRowStyle";
                }
                else
                {
                    tr.CssClass = "ListRowStyle";
                }

                // Each filler gets one empty cell per visible column so it spans the same grid as
                // the real rows.
                for (int j = 0; j < GetTrendColumnsNumber(); j++)
                {
                    TableCell td = new TableCell();
                    tr.Cells.Add(td);
                }

                runsList.Rows.Add(tr);
            }

            _logger.Exit("SetEmptyRows");
        }

        /// <summary>
        /// Create the rows with all the data for each run in this trend report
        /// </summary>
        private void SetPublishedRunsRows()
        {
            _logger.Entry("SetPublishedRunsRows");

            // Builds one row per published run. The baseline statistics must be loaded into
            // _compareToRunStatVals before any row is filled, because every non-baseline stat cell
            // compares against them.
            if (ReportObject.RunsData != null)
            {
                PublishedRun publishedRun = SelectedPublishedRun;
                PublishedRun baselineRun;

                //If there is no baseline in this report, let it be first run
                if ((ReportObject.BaselineId == 0) && (ReportObject.RunsData.Count > 0))
                {
                    // When the report has no baseline, the first published run's TrendRunID
                    // becomes the baseline. This is only assigned on ReportObject; nothing here
                    // persists it through ReportsManager.
                    ReportObject.BaselineId = ReportObject.RunsData[0].TrendRunID;
                }

                // set baseline verification information
                _compareToRunStatVals.Clear();
                // The baseline is looked up by TrendRunID, not RunID. If it is not found, the
                // dictionary stays empty and no row gets change arrows.
                baselineRun = ReportObject.GetPublishedDataByTrendRunID(ReportObject.BaselineId);
                if (baselineRun != null)
                {
                    #region Initialize compare-to stats

                    foreach (TrendOverviewColumn column in ReportObject.TrendOverviewColumns)
                    {
                        //certain columns require special rendering
                        switch (column)
                        {
                            // The error count baseline is rounded to 2 decimals, the same
                            // precision FillPublishedRunStatColumn applies to the compared value,
                            // so both sides of the difference match.
                            case TrendOverviewColumn.ERRORS_COUNT:
                                _compareToRunStatVals[(int)column] =
                                        Math.Round(baselineRun.Statistics.GetValueByTrendOverviewColumn(column), 2);
                                break;

                            default:
                                _compareToRunStatVals[(int)column] =
                                    baselineRun.Statistics.GetValueByTrendOverviewColumn(column);
                                break;
                        }
                    }

                    #endregion Initialize compare-to stats
                }

                foreach (PublishedRun data in ReportObject.RunsData)
                {
                    //Create Table Row
                    TableRow row = new TableRow();
                    // The RunID and ProjectName attributes, and an ID of the form project_runid
                    // such as MyProj_12, let the client script identify the clicked run. A run is
                    // identified by the pair, because RunIDs can repeat across projects.
                    row.Attributes["RunID"] = data.RunID.ToString();
                    row.Attributes["ProjectName"] = data.ProjectName;
                    row.ID = string.Format("{0}_{1}", data.ProjectName, data.RunID);
                    row.Height = Unit.Pixel(20);

                    // The selected run is matched on both RunID and ProjectName. Other rows
                    // alternate styles based on how many rows runsList already holds, including
                    // header and earlier rows.
                    if (publishedRun != null && publishedRun.RunID == data.RunID && publishedRun.ProjectName == data.ProjectName)
                    {
                        row.CssClass = "ListSelectedRowStyle";
                    }
                    else if (runsList.Rows.Count%2 == 0)
                    {
                        row.CssClass = "ListAlternatingRowStyle";
                    }
                    else
                    {
                        row.CssClass = "ListRowStyle";
                    }

                    //fill each column in row
                    Unit width = Unit.Percentage(100);
                    Unit width2 = Unit.Percentage(0);
                    // Splits 100% across the visible columns with integer division. The first cell
                    // gets the remainder. For 7 columns: width = 100/7 = 14% and width2 = 14 + 2 =
                    // 16%, so 16 + 6 × 14 = 100.
                    if (ReportObject.TrendOverviewColumns.Count > 0)
                    {
                        int trendColumnsNumber = GetTrendColumnsNumber();
                        width = Unit.Percentage(100/trendColumnsNumber);
                        width2 = Unit.Percentage((100/trendColumnsNumber) + (100%trendColumnsNumber));
                    }

                    foreach (TrendOverviewColumn column in ReportObject.TrendOverviewColumns)
                    {
                        if (column != TrendOverviewColumn.TRENDED_COLUMN) //don't show the trended column
                        {
                            TableCell rowCell = new TableCell();
                            rowCell.Width = width;

                            switch (column)
                            {
                                case TrendOverviewColumn.PROJECT_NAME:
                                    if (!string.IsNullOrEmpty(data.ProjectName) && data.ProjectName.Length > MAX_CHARS_IN_UI_STR)
                                    {
                                        // Names longer than 15 characters are cut to 12 characters
                                        // plus "..." so the cell stays 15 characters wide. The
                                        // full name goes in the tooltip. For example, a
                                        // 16-character name keeps its first 12 characters.
                                        rowCell.Text = HttpUtility.HtmlEncode(data.ProjectName.Substring(0, MAX_CHARS_IN_UI_STR - 3)) + "...";
                                        rowCell.ToolTip = data.ProjectName;
                                    }
                                    else
                                    {
                                        rowCell.Text = HttpUtility.HtmlEncode(data.ProjectName);
                                    }
                                    break;

                                case TrendOverviewColumn.LOAD_TEST_NAME:
                                    // Defaults to the translated NA text and is overwritten only
                                    // when the run has a load test name.
                                    rowCell.Text = Translate("NA");
                                    if (data.LoadTestName != null)
                                    {
                                        if (data.LoadTestName.Length > MAX_CHARS_IN_UI_STR)
                                        {
                                            rowCell.Text = HttpUtility.HtmlEncode(data.LoadTestName.Substring(0, MAX_CHARS_IN_UI_STR - 3)) + "...";
                                            rowCell.ToolTip = data.LoadTestName;
                                        }
                                        else
                                        {
                                            rowCell.Text = HttpUtility.HtmlEncode(data.LoadTestName);
                                        }
                                    }

                                    break;

                                case TrendOverviewColumn.RUN_ID:
                                    // The baseline row shows its run id followed by the translated
                                    // Base marker. It is matched on TrendRunID, the same key
                                    // stored in BaselineId.
                                    if (data.TrendRunID == ReportObject.BaselineId)
                                    {
                                        rowCell.Text = string.Format("{0} {1}", data.RunID, Translate("Base"));
                                    }
                                    else
                                    {
                                        rowCell.Text = data.RunID.ToString();
                                    }
                                    break;

                                case TrendOverviewColumn.RUN_DATE:
                                    // Uses the current culture's short date in the cell and a
                                    // "date - time" tooltip.
                                    rowCell.Text = data.RunDate.ToShortDateString();
                                    rowCell.ToolTip = string.Format("{0} - {1}", data.RunDate.ToShortDateString(), data.RunDate.ToShortTimeString());
                                    break;

                                case TrendOverviewColumn.RUN_BY:
                                    // Same 12 + "..." truncation as the names above. The tooltip
                                    // then shows the short name together with the full name in
                                    // parentheses.
                                    if (data.RunByUserShortName.Length > MAX_CHARS_IN_UI_STR)
                                    {
                                        rowCell.Text = data.RunByUserShortName.Substring(0, MAX_CHARS_IN_UI_STR - 3) + "...";
                                        rowCell.ToolTip = string.Format("{0} ({1})", data.RunByUserShortName, data.RunByUserFullName);
                                    }
                                    else
                                    {
                                        rowCell.Text = data.RunByUserShortName;
                                        rowCell.ToolTip = data.RunByUserFullName;
                                    }

                                    break;

                                case TrendOverviewColumn.VUSERS:
                                    rowCell.Text = data.Vusers.ToString();
                                    break;

                                case TrendOverviewColumn.DURATION:
                                    rowCell.Text = data.Duration.ToString();
                                    break;

                                case TrendOverviewColumn.TIME_RANGE:
                                    if (data.IsWholeTimeRange)
                                    {
                                        rowCell.Text = ChooseResults.TREND_WHOLE_TIME_RANGE_STR;
                                    }
                                    else
                                    {
                                        string fromTime = ChooseResults.GetHHMMTimeFormat(data.FromTime);
                                        string toTime = ChooseResults.GetHHMMTimeFormat(data.ToTime);
                                        rowCell.Text = string.Format("{0} - {1}", fromTime, toTime);
                                    }
                                    break;

                                case TrendOverviewColumn.TRENDED:
                                    rowCell.Text = Translate(TRENDED_UI_STR);
                                    break;

                                case TrendOverviewColumn.BUILD_NUMBER:
                                    // A version number of 0 is shown as NA rather than as zero.
                                    rowCell.Text = data.VersionNumber == 0 ? Translate("NA") : data.VersionNumber.ToString();
                                    break;
                                default:
                                    // Every column not handled above, meaning the response time,
                                    // throughput, volume and error statistics, is rendered by
                                    // FillPublishedRunStatColumn, which adds child controls
                                    // instead of setting Text.
                                    FillPublishedRunStatColumn(rowCell, column, data);
                                    break;

                            }

                            row.Cells.Add(rowCell);
                        }
                    }

                    if (row.Cells.Count > 0)
                    {
                        // The first cell takes width2, which includes the remainder of the integer
                        // split, so the row fills 100%.
                        row.Cells[0].Width = width2;

                        // Tags the last cell of the general group, and then the last cell of the
                        // workload group, with lastInColSpan. Each is applied only when that index
                        // exists in the row.
                        if (_numberOfGeneralColumns > 0 && _numberOfGeneralColumns <= row.Cells.Count)
                        {
                            row.Cells[_numberOfGeneralColumns - 1].CssClass = "lastInColSpan";
                        }

                        if (_numberOfGeneralColumns + _numberOfWorkloadColumns > 0 &&
                            (_numberOfGeneralColumns + _numberOfWorkloadColumns) <= row.Cells.Count)
                        {
                            row.Cells[_numberOfGeneralColumns + _numberOfWorkloadColumns - 1].CssClass = "lastInColSpan";
                        }
                    }

                    runsList.Rows.Add(row);

                    // Added after the row joins runsList, so ClientID is built from its place in
                    // the control tree. The client handler receives the row and both hidden fields
                    // so it can store the chosen run.
                    row.Attributes.Add("onclick", string.Format("SetSelectedRunID('{0}','{1}', '{2}')", row.ClientID, HidSelectedTrendRunID.ClientID, HidSelectedRunProject.ClientID));
                }
            }

            _logger.Exit("SetPublishedRunsRows");
        }

        /// <summary>
        /// Create the rows with all the data for each run in this trend report
        /// </summary>
        private void SetPublishingRunsRows()
        {
            _logger.Entry("SetPublishingRunsRows");

            if (ReportObject.PublishingRuns != null)
            {
                // Builds one row per publishing run. The selection is read once from the hidden
                // field, and a publishing row is highlighted only when both id and project match.
                int selectedRunId = SelectedRunId;

                foreach (PublishingRun data in ReportObject.PublishingRuns)
                {
                    // In an error state, every cell of the row gets the TrendedError style. The
                    // trended cell also shows the not-trended text with the error description as
                    // its tooltip.
                    bool isError = data.IsErrorState;

                    //Create Table Row
                    TableRow row = new TableRow();
                    row.Attributes["RunID"] = data.RunID.ToString();
                    row.Attributes["ProjectName"] = data.ProjectName;
                    row.ID = string.Format("{0}_{1}", data.ProjectName, data.RunID);
                    row.Height = Unit.Pixel(20);

                    if ((selectedRunId != -1) && (selectedRunId == data.RunID) && (SelectedRunProject == data.ProjectName))
                    {
                        row.CssClass = "ListSelectedRowStyle";
                    }
                    else if (runsList.Rows.Count%2 == 0)
                    {
                        row.CssClass = "ListAlternatingRowStyle";
                    }
                    else
                    {
                        row.CssClass = "ListRowStyle";
                    }

                    //fill each column in row
                    int trendColumnsNumber = GetTrendColumnsNumber();
                    foreach (TrendOverviewColumn column in ReportObject.TrendOverviewColumns)
                    {
                        if (column != TrendOverviewColumn.TRENDED_COLUMN)
                        {
                            TableCell rowCell = new TableCell();
                            // Publishing rows use the plain integer share for every cell, without
                            // the first-cell remainder used for published rows. The division
                            // happens only inside the loop, after a visible column is found, so
                            // the count is at least 1.
                            rowCell.Width = Unit.Percentage(100/trendColumnsNumber);

                            if (isError)
                            {
                                rowCell.CssClass = "TrendedError";
                            }

                            switch (column)
                            {
                                case TrendOverviewColumn.PROJECT_NAME:
                                    if ((!string.IsNullOrEmpty(data.ProjectName)) &&
                                        (data.ProjectName.Length > MAX_CHARS_IN_UI_STR))
                                    {
                                        rowCell.Text = HttpUtility.HtmlEncode(data.ProjectName.Substring(0, MAX_CHARS_IN_UI_STR - 3)) + "...";
                                        rowCell.ToolTip = data.ProjectName;
                                    }
                                    else
                                    {
                                        rowCell.Text = HttpUtility.HtmlEncode(data.ProjectName);
                                    }
                                    break;

                                case TrendOverviewColumn.LOAD_TEST_NAME:
                                    // No null check is done on LoadTestName here, unlike in
                                    // published rows, so a publishing run is expected to carry a
                                    // name.
                                    if (data.LoadTestName.Length > MAX_CHARS_IN_UI_STR )
                                    {
                                        rowCell.Text = HttpUtility.HtmlEncode(data.LoadTestName.Substring(0, MAX_CHARS_IN_UI_STR - 3)) + "...";
                                        rowCell.ToolTip = data.LoadTestName;
                                    }
                                    else
                                    {
                                        rowCell.Text = HttpUtility.HtmlEncode(data.LoadTestName);
                                    }
                                    break;

                                case TrendOverviewColumn.RUN_ID:
                                    if (data.TrendRunID == ReportObject.BaselineId)
                                    {
                                        rowCell.Text = string.Format("{0} {1}", data.RunID, Translate("Base"));
                                    }
                                    else
                                    {
                                        rowCell.Text = data.RunID.ToString();
                                    }
                                    break;

                                case TrendOverviewColumn.RUN_DATE:
                                    rowCell.Text = data.RunDate.ToShortDateString();
                                    rowCell.ToolTip = string.Format("{0} - {1}", data.RunDate.ToShortDateString(), data.RunDate.ToShortTimeString());
                                    break;

                                case TrendOverviewColumn.RUN_BY:
                                    // Publishing runs have no run-by user to show, so the column
                                    // always shows NA.
                                    rowCell.Text = Translate("NA");
                                    break;

                                case TrendOverviewColumn.VUSERS:
                                    rowCell.Text = data.Vusers.ToString();
                                    break;

                                case TrendOverviewColumn.DURATION:
                                    rowCell.Text = data.Duration.ToString();
                                    break;

                                case TrendOverviewColumn.TIME_RANGE:
                                    if (data.IsWholeTimeRange)
                                    {
                                        rowCell.Text = ChooseResults.TREND_WHOLE_TIME_RANGE_STR;
                                    }
                                    else
                                    {
                                        string fromTime = ChooseResults.GetHHMMTimeFormat(data.FromTime);
                                        string toTime = ChooseResults.GetHHMMTimeFormat(data.ToTime);
                                        rowCell.Text = string.Format("{0} - {1}", fromTime, toTime);
                                    }
                                    break;

                                // --> Instead of this we have the Publishing State Column
                                case TrendOverviewColumn.TRENDED:
                                    {
                                        Label publishingState = new Label();
                                        // The error branch resets the cell's class to
                                        // TrendedError. The normal branch shows the state text
                                        // from GetPublishingStateInfo followed by the loader
                                        // image, and repeats the state text as the image alt text
                                        // and the tooltip.
                                        if (isError)
                                        {
                                            rowCell.CssClass = "TrendedError";
                                            publishingState.Text = Translate(NOT_TRENDED_UI_STR);
                                            publishingState.ToolTip = data.ErrorDescription;
                                        }
                                        else
                                        {
                                            //Anyway, we want to set in publishing rows the url of an image of ajax working, in case it is not yet set
                                            //(justin case, that we are there before the analysis machine set it earlier(only for the first time))
                                            publishingState.ForeColor = rowCell.ForeColor;
                                            // The {1} placeholder is filled with string.Empty, so
                                            // the text is the state, then the loader image tag.
                                            publishingState.Text = string.Format("{0}{1} <img src='../images/OneVoice/loader_progress_transparent.gif' alt='{0}'> ", GetPublishingStateInfo(data), string.Empty);
                                            publishingState.ToolTip = GetPublishingStateInfo(data);
                                        }
                                        rowCell.Controls.Add(publishingState);
                                        break;
                                    }

                                case TrendOverviewColumn.BUILD_NUMBER:
                                    rowCell.Text = data.VersionNumber == 0 ? Translate("NA") : data.VersionNumber.ToString();
                                    break;

                                default:
                                    // Statistic columns have no values until publishing finishes,
                                    // so every other column shows NA.
                                    rowCell.Text = Translate("NA");
                                    break;
                            }
                            // This runs before the current cell is added. Group-end markers
                            // therefore apply only to cells already in the row at that point.
                            if (row.Cells.Count > 0)
                            {
                                if (_numberOfGeneralColumns > 0 && _numberOfGeneralColumns <= row.Cells.Count)
                                {
                                    row.Cells[_numberOfGeneralColumns - 1].CssClass = "lastInColSpan";
                                }

                                if (_numberOfGeneralColumns + _numberOfWorkloadColumns > 0 &&
                                    (_numberOfGeneralColumns + _numberOfWorkloadColumns) <= row.Cells.Count)
                                {
                                    row.Cells[_numberOfGeneralColumns + _numberOfWorkloadColumns - 1].CssClass = "lastInColSpan";
                                }
                            }
                            row.Cells.Add(rowCell);
                        }
                    }

                    runsList.Rows.Add(row);

                    row.Attributes.Add("onclick", string.Format("SetSelectedRunID('{0}','{1}', '{2}')", row.ClientID, HidSelectedTrendRunID.ClientID, HidSelectedRunProject.ClientID));
                }
            }

            _logger.Exit("SetPublishingRunsRows");
        }

        /// <summary>
        /// Currently there is an annoying logic that in addition to the real trend overview coloumns
        /// also returns TrendedColumn object, see TrendedOverviewColumn
        /// This method returns the real number of columns
        /// </summary>
        /// <returns></returns>
        private int GetTrendColumnsNumber()
        {
            // Returns the visible column count by dropping one for TRENDED_COLUMN when it is
            // present. For example, 8 listed columns including TRENDED_COLUMN give 7.
            if (!ReportObject.TrendOverviewColumns.Contains(TrendOverviewColumn.TRENDED_COLUMN))
            {
                return ReportObject.TrendOverviewColumns.Count;
            }
            return ReportObject.TrendOverviewColumns.Count - 1;
        }

        private string GetPublishingStateInfo(PublishingRun publishingRun)
        {
            // The checks run in order: pending, then queued, then publishing with the analysis
            // machine name in brackets when one is set, and finally plain publishing.
            if (publishingRun.IsPendingState)
            {
                return Translate(PENDING_UI_STR);
            }

            if (publishingRun.IsQueuedState)
            {
                return Translate(QUEUED_UI_STR);
            }

            if (!string.IsNullOrEmpty(publishingRun.AnalysisMachine))
            {
                return string.Format("{0} [ {1} ] ",Translate(PUBLISHING_UI_STR), publishingRun.AnalysisMachine);
            }

            return Translate(PUBLISHING_UI_STR);
        }

        /// <summary>
        /// fills a td depending on its context (stat and value)
        /// </summary>
        /// <param name="td">the context cell</param>
        /// <param name="overviewColumn">the trended stat being evaluated</param>
        /// <param name="run">the run that contains the data</param>
        private void FillPublishedRunStatColumn(TableCell td, TrendOverviewColumn overviewColumn, PublishedRun run)
        {
            string statType = null;
            string statRegEx = null;
            _logger.Entry("FillPublishedRunStatColumn");
            try
            {
                // The culture is built from the current thread culture's name, so decimal
                // separators follow the user's locale.
                CultureInfo culture = CultureInfo.CreateSpecificCulture(Thread.CurrentThread.CurrentCulture.ToString());
                string statValStr = string.Empty;
                bool isPct = false;

                // A value equal to PublishedRunStatistics.NA_VALUE skips formatting, so statValStr
                // stays empty and the cell later shows NA. Other values are rounded to 3 decimals
                // first.
                double statVal = run.Statistics.GetValueByTrendOverviewColumn(overviewColumn);
                if (statVal != PublishedRunStatistics.NA_VALUE)
                {
                    statVal = Math.Round(statVal, 3);

                    switch (overviewColumn)
                    {
                        #region Response Times

                        // Response time values are formatted with up to three decimals, for
                        // example 12.3456 → 12.346. They are never compared with the baseline, so
                        // they never get an arrow.
                        case TrendOverviewColumn.RT_AVG:
                        case TrendOverviewColumn.RT_MEDIAN:
                        case TrendOverviewColumn.RT_MIN:
                        case TrendOverviewColumn.RT_MAX:
                        case TrendOverviewColumn.RT_P80:
                        case TrendOverviewColumn.RT_P90:
                        case TrendOverviewColumn.RT_P95:
                        case TrendOverviewColumn.RT_P99:
                            {
                                statValStr = string.Format(culture, "{0:0.###}", statVal);
                                isPct = false;
                                break;
                            }

                        #endregion Response Times

                        #region Throughput + Volume

                        // Throughput and volume values use the same formatting as response times,
                        // but isPct marks them for comparison with the baseline.
                        case TrendOverviewColumn.TRENDED_COLUMN:
                        case TrendOverviewColumn.TOTAL_TRANSACTIONS:
                        case TrendOverviewColumn.TOTAL_HITS_KB:
                        case TrendOverviewColumn.TOTAL_HITS_COUNT:
                        case TrendOverviewColumn.TRANS_PER_SECOND:
                            {
                                statValStr = string.Format(culture, "{0:0.###}", statVal);
                                isPct = true;
                                break;
                            }

                        #endregion Throughput + Volume

                        #region ErrorsCount

                        // Error counts are rounded again to 2 decimals and shown with a percent
                        // sign, for example 3.456 → 3.46%.
                        case TrendOverviewColumn.ERRORS_COUNT:
                            {
                                statVal = Math.Round(statVal, 2);
                                statValStr = string.Format(culture, "{0:0.##}%", statVal);
                                isPct = true;
                                break;
                            }

                        #endregion ErrorsCount

                        default:
                            break;
                    }
                }

                // Both NA_VALUE and columns the switch does not handle end up showing the
                // translated NA text.
                if (statValStr == string.Empty)
                {
                    statValStr = Translate("NA");
                }

                string imageName = string.Empty;
                // Only comparable columns in non-baseline rows get a cue, and only when the
                // baseline supplied a value for the column.
                if (isPct && (run.TrendRunID != ReportObject.BaselineId))
                {
                    double compareTo;
                    if (_compareToRunStatVals.TryGetValue((int)overviewColumn, out compareTo))
                    {
                        // The change is the plain difference from the baseline, rounded to 3
                        // decimals. For example, a baseline of 10.5 and a value of 12 give +1.5,
                        // which selects an up arrow.
                        double pctChange = Math.Round(statVal - compareTo, 3);

                        //set visual cues for changes outside either the allowed threshold for the respective regression
                        if (PublishedRunStatistics.GetTypeAndRegExByTrendOverviewColumn(overviewColumn, ref statType, ref statRegEx))
                        {
                            ThresholdSettings threshold = ReportObject.GetThresholdSettings(statType, statRegEx);
                            if (threshold != null)
                            {
                                // The threshold settings decide the color (green improvement,
                                // orange warning, red critical) from the baseline and current
                                // values. The sign of the difference decides the direction. A
                                // difference of 0 gives no image even when a regression type is
                                // returned.
                                RegressionType regressionType = threshold.GetRegressionTypeForChange(compareTo, statVal);
                                switch (regressionType)
                                {
                                    case RegressionType.IMPROVEMENT:
                                        if (pctChange > 0)
                                        {
                                            imageName = "~/Images/green_arrow_up.gif";
                                        }
                                        else if (pctChange < 0)
                                        {
                                            imageName = "~/Images/down_green.gif";
                                        }
                                        break;

                                    case RegressionType.WARNING:
                                        if (pctChange > 0)
                                        {
                                            imageName = "~/Images/orange_arrow_up.gif";
                                        }
                                        else if (pctChange < 0)
                                        {
                                            imageName = "~/Images/orange_arrow_down.gif";
                                        }
                                        break;

                                    case RegressionType.CRITICAL:
                                        if (pctChange > 0)
                                        {
                                            imageName = "~/Images/up_red.gif";
                                        }
                                        else if (pctChange < 0)
                                        {
                                            imageName = "~/Images/red_arrow_down.gif";
                                        }
                                        break;

                                    default:
                                        //no cue
                                        break;
                                }
                            }
                        }
                    }
                }

                //finished determining cell content
                Literal l = new Literal();
                // Without a cue, the cell holds just the value text. With a cue, the literal, the
                // arrow image and the literal again are added. The literal's text is set with a
                // leading non-breaking space so the value sits apart from the arrow.
                if (imageName == string.Empty)
                {
                    l.Text = statValStr;
                    td.Controls.Add(l);
                }
                else
                {
                    td.Controls.Add(l);

                    Image img = new Image();
                    img.ImageUrl = imageName;
                    td.Controls.Add(img);

                    l.Text = string.Concat("&nbsp;", statValStr);
                    td.Controls.Add(l);
                }
            }
            catch (Exception ex)
            {
                // Any failure while rendering a single stat cell is logged with the run and column
                // and then swallowed. The row is still built with whatever the cell holds.
                _logger.Error(string.Format("Error on FillPublishedRunStatColumn; run={0}; column={1}", run.RunID, overviewColumn), ex);
            }
            _logger.Exit("FillPublishedRunStatColumn");
        }

        #endregion Set UI - Runs & Columns


        #region Operations

        private void SetSelectedRun(int id, string projectName)
        {
            // The selection lives only in these hidden fields, so it survives postbacks and can be
            // changed by the client-side row click handler.
            HidSelectedTrendRunID.Value = id.ToString();
            HidSelectedRunProject.Value = projectName;
        }

        private int SelectedRunId
        {
            get
            {
                // An empty hidden field means no selection and is reported as -1, the value every
                // caller checks.
                if (HidSelectedTrendRunID.Value != string.Empty)
                {
                    return Convert.ToInt32(HidSelectedTrendRunID.Value);
                }

                return -1;
            }
        }

        private string SelectedRunProject
        {
            get
            {
                if (HidSelectedRunProject.Value != string.Empty)
                {
                    return HidSelectedRunProject.Value;
                }

                return string.Empty;
            }
        }

        private PublishedRun SelectedPublishedRun
        {
            // Returns null when the selected id and project belong to a publishing run or to no
            // run. Callers use this to tell the two kinds of selection apart.
            get { return ReportObject.GetPublishedRun(SelectedRunId, SelectedRunProject); }
        }

        private PublishingRun SelectedPublishingRun
        {
            // The same selection looked up among publishing runs. Note that this lookup takes the
            // project before the id.
            get { return ReportObject.GetPublishingRun(SelectedRunProject, SelectedRunId); }
        }

        private bool IsSelectingTheFirstRun
        {
            get
            {
                // A run counts as the first only when both RunID and ProjectUid match the first
                // published run. This drives disabling of the move-up button.
                if (SelectedPublishedRun != null && ReportObject.RunsData != null && SelectedPublishedRun.RunID == ReportObject.RunsData[0].RunID && SelectedPublishedRun.ProjectUid == ReportObject.RunsData[0].ProjectUid)
                {
                    return true;
                }

                return false;
            }
        }

        private bool IsSelectingTheLastRun
        {
            get
            {
                // Compares against the last published run in the same way, to disable the
                // move-down button.
                if (SelectedPublishedRun != null && ReportObject.RunsData!=null && (SelectedPublishedRun.RunID == ReportObject.RunsData[ReportObject.RunsData.Count - 1].RunID && SelectedPublishedRun.ProjectUid == ReportObject.RunsData[ReportObject.RunsData.Count - 1].ProjectUid))
                {
                    return true;
                }

                return false;
            }
        }
        
        private void SetToolBarStatus()
        {
            //Find toolBar Items and update enabled buttons
            RadToolBarItem hpxButton = propertiesToolBar.Items[0];
            // Toolbar items are addressed by fixed position. Index 5 is not touched here, so
            // reordering the toolbar markup changes which button each variable refers to.
            RadToolBarItem deleteButton = propertiesToolBar.Items[1];
            RadToolBarItem changeBaselineButton = propertiesToolBar.Items[2];
            RadToolBarItem moveUpButton = propertiesToolBar.Items[3];
            RadToolBarItem moveDownButton = propertiesToolBar.Items[4];
            RadToolBarItem republishButton = propertiesToolBar.Items[6];
            RadToolBarItem selectColumnsButton = propertiesToolBar.Items[7];


            this.SetImage(hpxButton, IXVEVO.PC.Web.UI.UserSite.Images.ConstImages.HpxPlus);
            hpxButton.ToolTip = Translate("AddRunsToTrendReport");

            // Every edit button starts disabled on each render and is re-enabled below only when
            // the user may edit and the selection allows it.
            deleteButton.Enabled = false;
            this.SetImage(deleteButton, IXVEVO.PC.Web.UI.UserSite.Images.ConstImages.Delete);
            deleteButton.ToolTip = Translate("RemoveRunFromTrendReport");

            moveUpButton.Enabled = false;
            this.SetImage(moveUpButton, IXVEVO.PC.Web.UI.UserSite.Images.ConstImages.MoveUp);
            moveUpButton.ToolTip = Translate("MoveRunUp");

            moveDownButton.Enabled = false;
            this.SetImage(moveDownButton, IXVEVO.PC.Web.UI.UserSite.Images.ConstImages.MoveDown);
            moveDownButton.ToolTip = Translate("MoveRunDown");

            changeBaselineButton.Enabled = false;
            this.SetImage(changeBaselineButton, IXVEVO.PC.Web.UI.UserSite.Images.ConstImages.SetAsBasline);
            changeBaselineButton.ToolTip = Translate("SetRunAsBaseline");

            this.SetImage(selectColumnsButton, IXVEVO.PC.Web.UI.UserSite.Images.ConstImages.SelectColumns);
            selectColumnsButton.ToolTip = Translate("CustomizeTableColumns");

            //Republish - still not in use, so we need only the image, enable false and visible false
            this.SetImage(republishButton, "~/images/SVG/Default/default_distribute.svg");
            republishButton.ToolTip = Translate("RePublish");
            // The republish button is hidden by default. It becomes visible only for a selected
            // publishing run that is in an error state.
            republishButton.Visible = false;
            
            // A selected published run enables delete and the move buttons where they apply.
            // Changing the baseline also requires more than one run row. A selected publishing run
            // enables only delete.
            if (ReportObject.IsAuthorizedEditReport)
            {
                if (SelectedPublishedRun != null)
                {
                    if (!IsSelectingTheFirstRun)
                    {
                        moveUpButton.Enabled = true;
                    }
                    if (!IsSelectingTheLastRun)
                    {
                        moveDownButton.Enabled = true;
                    }

                    deleteButton.Enabled = true;

                    // _numberOfRuns counts both published and publishing rows, so one published
                    // run plus one publishing run already enables the baseline button.
                    if (_numberOfRuns > 1)
                    {
                        changeBaselineButton.Enabled = true;
                        changeBaselineButton.ImageUrl = IXVEVO.PC.Web.UI.UserSite.Images.ConstImages.SetAsBasline;
                    }
                }
                else if (SelectedRunId != -1) //Is a publishing run selected
                {
                    deleteButton.Enabled = true;
                }

                //Set Tooltips in order to activate the change atributes of this button in jquery for the Distribute icon color (in properties)
                if (SelectedPublishingRun != null)
                {
                    if (SelectedPublishingRun.IsErrorState)
                    {
                        republishButton.Visible = true;
                    }

                    //for Distribute
                    string jsCode = "' " + String.Format("SetNumberOfPublishingRuns({0});", ReportObject.PublishingRuns.Count - ReportObject.NumberOfErrorRuns - 1) + " '";
                    // The count passed to the client is the number of publishing runs minus error
                    // runs minus one. For example, 4 publishing runs with 1 in error give
                    // SetNumberOfPublishingRuns(2). It is stored on the delete button for the
                    // client script to use.
                    deleteButton.Attributes["JSCode"] = jsCode;
                }
                else
                {
                    // With no publishing run selected, the attribute holds a no-op script.
                    deleteButton.Attributes["JSCode"] = "void(0)";
                }
            }
            else
            {
                // Unauthorized users see the page's not-authorized message on every button. The
                // add, column and republish buttons are also disabled, while the edit buttons stay
                // disabled from above. The page must be of type Default.
                string notAuthorizedMessage = (Page as Default).NotAuthorizedError;
                deleteButton.ToolTip = moveDownButton.ToolTip = changeBaselineButton.ToolTip = notAuthorizedMessage;
                moveUpButton.ToolTip = notAuthorizedMessage;
                hpxButton.ToolTip = notAuthorizedMessage; hpxButton.Enabled = false;
                selectColumnsButton.ToolTip = notAuthorizedMessage; selectColumnsButton.Enabled = false;
                republishButton.ToolTip = notAuthorizedMessage; republishButton.Enabled = false;
            }

            // Forces the update panel to re-render so the toolbar state reaches the browser on
            // partial postbacks.
            UpdatePanelPropertiesControl.Update();
        }

        /// <summary>
        /// Gets a boolean that indicates whether the properties tab is currently the active tab 
        /// or not.
        /// </summary>
        private bool? IsPropertiesTabIsActiveTab
        {
            get
            {
                // Computed once per request from the hosting Default page and then cached. Only
                // tab index 0 counts as active.
                if (!_isWebPartInActiveTab.HasValue)
                {
                    _isWebPartInActiveTab = false;

                    if (((Default)Page).ActiveTabIndex == 0)
                        _isWebPartInActiveTab = true;
                }
                
                return _isWebPartInActiveTab;
            }
        }

        #endregion Operations


        #region Toolbar Buttons Click Event Handlers

        protected void OnToolbarButtonClick(object sender, RadToolBarEventArgs e)
        {
            // The clicked item is cast to RadToolBarButton to read its CommandName. Unrecognized
            // commands fall through the switch and do nothing.
            string commandName = (e.Item as RadToolBarButton).CommandName;

            // Every command acts on the run currently held in the hidden fields. The table and
            // toolbar are rebuilt in OnPreRender afterwards.
            switch (commandName)
            {
                case "Remove":
                    RemoveRun(); //Remove a run
                    break;

                case "SetAsBasline":
                    SetAsBasline(); //Make the selected run the Baseline
                    break;

                case "OrderUp":
                    MoveRunOrder(true); //Put the run column up..
                    break;

                case "OrderDown":
                    MoveRunOrder(false); //Put the run column down..
                    break;

                case "RedoPublish": //Redo the Publish process
                    RedoPublish();
                    break;
            }
        }

        //Make the selected run the Baseline
        private void SetAsBasline()
        {
            PublishedRun selectedPublishedRun = SelectedPublishedRun;

            if (selectedPublishedRun != null)
            {
                // Only a published run can become the baseline. Its TrendRunID is stored, saved
                // through ReportsManager, and the report is stamped with the current user.
                ReportObject.BaselineId = selectedPublishedRun.TrendRunID;
                ReportsManager.UpdateBaseline(ReportObject);
                ReportObject.UpdateLastModified(((PageBase)Page).CurrentUserName);
            }
        }

        /// <summary>
        /// Removing the runs from the report... OS will remove columns and the WS will remove the rows
        /// </summary>
        private void RemoveRun()
        {
            // The id and the published/publishing kind are captured before deletion, because the
            // selection is cleared right after.
            int selectedRunId = SelectedRunId;
            bool isPublishedData = SelectedPublishedRun != null;

            //move the run to the delete folder
            ReportsManager.DeleteReportRun(ReportObject, SelectedRunProject, selectedRunId, isPublishedData);
            ReportObject.UpdateLastModified(((PageBase)Page).CurrentUserName);
            // Clearing the selection lets CheckIsRunSelected pick a new default run during this
            // request's OnPreRender.
            SetSelectedRun(-1, string.Empty);

            // Counts publishing runs not in an error state and passes the count to the parent
            // window's SetNumberOfPublishingRuns through a startup script.
            int numberOfNotErrorRuns = 0;
            foreach (var run in ReportObject.PublishingRuns)
            {
                if (!run.IsErrorState)
                    numberOfNotErrorRuns++;
            }
            //for distribute
            string script = string.Format("GetRadWindow().BrowserWindow.SetNumberOfPublishingRuns({0});", numberOfNotErrorRuns);
            // A new Guid key on every call makes sure this registration never shares a key with an
            // earlier script, so the script is always emitted. The true argument makes the script
            // manager add the script tags.
            ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), script, true);
        }

        private void RedoPublish()
        {
            _logger.Entry("RedoPublish");

            // Only publishing runs can be republished, and the run is identified by its
            // TrendRunID. When a published run is selected, nothing is sent and an error is
            // logged.
            PublishingRun publishingRun = SelectedPublishingRun;
            // redo publish for the published run doesn't make sense
            if (publishingRun != null)
            {
                AnalyzedRunsManager.RepublishRun(ReportObject, publishingRun.TrendRunID);
                ReportObject.UpdateLastModified(((PageBase)Page).CurrentUserName);
            }
            else
            {
                _logger.Error("Trying to republish published run and not publishing run");
            }

            _logger.Exit("RedoPublish");
        }

        private void MoveRunOrder(bool moveUp)
        {
            PublishedRun publishedRun = SelectedPublishedRun;

            if (publishedRun != null)
            {
                // Moves the selected published run up or down by its RunID and ProjectUid, then
                // stamps the report as modified by the current user. Publishing runs cannot be
                // reordered.
                ReportsManager.MoveReportRun(ReportObject, publishedRun.RunID, publishedRun.ProjectUid, moveUp);
                ReportObject.UpdateLastModified(((PageBase)Page).CurrentUserName);
            }
        }

        #endregion Toolbar Buttons Click Event Handlers
    }
}
