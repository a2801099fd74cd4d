/*
 * Renders the SLA results report for one test run, chosen by the runId request value. Page_Load
 * loads the run and, only when it has serialized SLA data, fills the header labels (names, dates
 * and a time range taken from completed data-processing tasks). It then deserializes the data,
 * splits the items by measurement type across four grids, and hides each panel whose grid gets no
 * rows. Finally it relabels the percentile header from the load test's transaction SLA definition.
 * During export, the grid handlers set IsExport so that rows and headers get inline styling, and a
 * PDF export gets a title and a run-info table placed before the grid HTML.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.Runs;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.Common.Serialization;
using IXVEVO.PC.DP.BL;
using IXVEVO.PC.LT.DB.Validation;
using IXVEVO.PC.LT.Model;
using IXVEVO.PC.LT.Model.DataProcessor;
using IXVEVO.PC.LTEM.Utils;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.LoadTest.SLA;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.SLA
{
    public partial class SLAReport : PageBase
    {
        /// <summary>
        /// One logger shared by every page instance; each handler and helper brackets its work with
        /// Entry/Exit calls.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(SLAReport));

        private const string PDF_TITLE_STYLE = "margin:15px;font-size: 16px;background: #fff url(/loadtest/images/OneVoice/bg-bottom-buttons.png) repeat-x;border-bottom: #B5C3D6 2px solid;";
        private const string PDF_TESTRUN_INFO_TABLE_TAG = "<table style=\"border: solid 1px #7591ac;width: 400px;\">";
        /// <summary>
        /// COL_TAG is a format string whose {0} Grid_PdfExporting fills with 150 for the first
        /// column and 250 for the second.
        /// </summary>
        private const string COLGROUP_OPEN_TAG = "<colgroup>";
        private const string COL_TAG = "<col width=\"{0}%\"/>";
        private const string COLGROUP_CLOSE_TAG = "</colgroup>";
        private const string TR_OPEN_TAG = "<tr>";
        private const string TR_CLOSE_TAG = "</tr>";
        private const string TD_OPEN_TAG = "<td style=\"width:70%;\">";
        /// <summary>
        /// Bold cell for the title column (column 0) of the PDF info table; TD_OPEN_TAG is used for
        /// the value column.
        /// </summary>
        private const string TD_BOLD_OPEN_TAG = "<td style=\"font-weight: bold;width:30%;\">";
        private const string TABLE_CLOSE_TAG = "</table>";
        private const string EMPTY_DIV_SECTION = "<div>&nbsp;</div>";

        /// <summary>
        /// During export, Grid_ItemCreated gives data items with an even ItemIndex this color and
        /// odd ones EOV_ALT_COLOR.
        /// </summary>
        private const string EOV_EVEN_COLOR = "#f8f9fb"; // taking color from EOV report component
        private const string EOV_ALT_COLOR = "#b7dbff"; // taking color from EOV report component

        /// <summary>
        /// These CSS keys and the values below are set on header items only while exporting.
        /// </summary>
        private const string BACKGROUND_COLOR_STYLE_KEY = "background-color";
        private const string BACKGROUND_IMAGE_STYLE_KEY = "background-image";
        private const string BACKGROUND_REPEAT_STYLE_KEY = "background-repeat";
        private const string BACKGROUND_POSITION_STYLE_KEY = "background-position";
        private const string BACKGROUND_IMAGE_STYLE = "url(/loadtest/images/OneVoice/bu_bg.png)";
        private const string BACKGROUND_REPEAT_STYLE = "repeat-x";
        private const string BACKGROUND_POSITION_STYLE = "0 top";

        /// <summary>
        /// Column unique name looked up on each data item in Grid_ItemPreRender.
        /// </summary>
        private const string DIFFERENCE_COLUMN_ID = "Difference";

        /// <summary>
        /// Backing field for LoadTestObject, filled on first access and reused for the rest of the
        /// request.
        /// </summary>
        private DesignLoadTest _loadTestObject = null;

        #region Getters

        /// <summary>
        /// Read from the request on every access. A missing runId gives 0, because Convert.ToInt32
        /// of a null string returns 0; a non-numeric value throws FormatException.
        /// </summary>
        private int TestRunId // only registered to closed Runs
        {
            get 
            {
                return Convert.ToInt32(Request["runId"]);
            }    
        }

        private bool IsMock
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// False at the start of each request; only Grid_ExportCommand sets it. Grid_ItemCreated
        /// styles items for export only after that command has run in the same request.
        /// </summary>
        private bool IsExport { get; set; }

        #endregion
        #region Event Handlers
        protected void Page_Load(object sender, System.EventArgs e)
        {
            _logger.Entry("Page_Load");

            #region Grids Culture

            // Grids format their numbers and dates with the current UI culture rather than a fixed
            // one.
            PercentileGrid.Culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            TransAverageGrid.Culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            ErrorsGrid.Culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            SLAHitsAndThroughputGrid.Culture = System.Threading.Thread.CurrentThread.CurrentUICulture;

            #endregion

            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid));

            PageHeaderManager.RegisterJavascriptInclude(Page, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));

            // Get the Test Run
            var testRun = SLAUtils.GetRun(TestRunId);

            // With no run or empty SLAData, the labels and grids are left as the markup defines
            // them. The order below matters: details first, then the grid data, then the
            // percentile header.
            if ((testRun != null) && (!string.IsNullOrEmpty(testRun.SLAData)))
            {
                UpdateReportDetails(testRun);

                // Update the data shown in the grids
                UpdateSLAGrids(testRun);

                // Update headers and views that are depended on the data in the grids
                UpdatePercentileHeader();
            }

            // In case this page was openned not from Integrations Desktop , Hide the close button
            divButtonsPane.Visible = !IsCalledFromQC;

            // Help topic shown by the page's help button.
            HelpTopic = Properties.Resources.HELP_TOPIC_SLA_REPORT;

            _logger.Exit("Page_Load");
        }

        /// <summary>
        /// Registers a script that calls the client-side closeWindow function; the new Guid key
        /// keeps repeated registrations from being treated as duplicates.
        /// </summary>
        protected void btnClose_Click(object sender, EventArgs e)
        {
            _logger.Entry("btnClose_Click");

            // Close the window
            ScriptManager.RegisterClientScriptBlock(
                this,
                GetType(),
                Guid.NewGuid().ToString(),
                @"closeWindow();",
                true);

            _logger.Exit("btnClose_Click");
        }

        protected void Grid_ExportCommand(Object source, GridCommandEventArgs e)
        {
            _logger.Entry("Grid_ExportCommand");

            // Only the four export commands are acted on; any other grid command passes through
            // unchanged.
            if (e.CommandName == RadGrid.ExportToExcelCommandName ||
                e.CommandName == RadGrid.ExportToWordCommandName ||
                e.CommandName == RadGrid.ExportToCsvCommandName ||
                e.CommandName == RadGrid.ExportToPdfCommandName)
            {
                IsExport = true;
                // Export settings are applied to the grid that raised the command, before it
                // produces its output.
                ConfigureExport((RadGrid)source);
            }

            _logger.Exit("Grid_ExportCommand");
        }

        protected void Grid_PdfExporting(object source, GridPdfExportingArgs e)
        {
            _logger.Entry("Grid_PdfExporting");

			var tableHTML = new StringBuilder();
            // The PDF title combines the grid's section label (from GetReportType) with the page
            // Title.
            tableHTML.Append(string.Format("<div style=\"{0}\">{1} {2}</div>", PDF_TITLE_STYLE, GetReportType((RadGrid)source), Title));
            tableHTML.Append(EMPTY_DIV_SECTION);
            tableHTML.Append(PDF_TESTRUN_INFO_TABLE_TAG);
            // The run-info table is copied row by row from the generalInfo HTML table on the page.
            int rows = generalInfo.Rows.Count;
            tableHTML.Append(COLGROUP_OPEN_TAG);
            // Emits two col elements: col 0 gives 150 + 0*100 = 150 and col 1 gives 150 + 1*100 =
            // 250.
            for (int col = 0; col < 2; col++) tableHTML.AppendFormat(COL_TAG, 150 + col * 100);
            tableHTML.Append(COLGROUP_CLOSE_TAG);
            for (int row = 0; row < rows; row++)
            {
                tableHTML.Append(TR_OPEN_TAG);
                for (int col = 0; col < 2; col++)
                {
                    // Column 0 holds the field title and gets the bold cell; column 1 holds the
                    // value.
                    if (col % 2 == 0)
                    {
                        tableHTML.Append(TD_BOLD_OPEN_TAG);
                    }
                    else
                    {
                        tableHTML.Append(TD_OPEN_TAG);
                    }
					// Takes the text of the Label at child index 1 of each cell. The test and run
					// names were HtmlEncoded when set, so they go into the markup as they are.
					tableHTML.Append((generalInfo.Rows[row].Cells[col].Controls[1] as Label).Text + "</td>");
                }
                tableHTML.Append(TR_CLOSE_TAG);
            }

            tableHTML.Append(TABLE_CLOSE_TAG);
            // The grid's own HTML comes last, after a spacer, so the PDF reads title, info table,
            // then the grid.
            tableHTML.AppendFormat("{0}{1}", EMPTY_DIV_SECTION, e.RawHTML);
            string newTableHTML = tableHTML.ToString();

            e.RawHTML = newTableHTML;

            _logger.Exit("Grid_PdfExporting");
        }

        /// <summary>
        /// Maps a grid to the text of its section label, falling back to the master table name for
        /// any other grid. The percentile label may already hold the text set by
        /// UpdatePercentileHeader.
        /// </summary>
        private string GetReportType(RadGrid source)
        {
            string headerGridName = source.MasterTableView.Name;
            if (source.ID == TransAverageGrid.ID)
            {
                headerGridName = lblTransAverageTitle.Text;
            }
            else if (source.ID == ErrorsGrid.ID)
            {
                headerGridName = lblErrorsTitle.Text;
            }
            else if (source.ID == PercentileGrid.ID)
            {
                headerGridName = lblPercentileSLA.Text;
            }
            else if (source.ID == SLAHitsAndThroughputGrid.ID)
            {
                headerGridName = lblGeneralSLATitle.Text;
            }

            return headerGridName;
        }

        protected void Grid_ItemCreated(object sender, GridItemEventArgs e)
        {
            _logger.Entry("Grid_ItemCreated");

            if (e.Item is GridDataItem)
            {
                if (IsExport)
                {
                    // Example: ItemIndex 0 gets EOV_EVEN_COLOR, 1 gets EOV_ALT_COLOR, 2 gets
                    // EOV_EVEN_COLOR again.
                    string backgroundColor = e.Item.ItemIndex % 2 == 0 ? EOV_EVEN_COLOR : EOV_ALT_COLOR;
                    e.Item.Style[BACKGROUND_COLOR_STYLE_KEY] = backgroundColor;
                    e.Item.HorizontalAlign = HorizontalAlign.Center;
                    e.Item.Style["font-size"] = "8px";
                }

                // Copy over the values from the "Backend" to the "UI" in order to be able to format the numbers
                if (((RadGrid)sender).ID == PercentileGrid.ID || ((RadGrid)sender).ID == SLAHitsAndThroughputGrid.ID)
                {
                    // Attached to each data item of these two grids; it runs at PreRender, after
                    // the item's cells have been bound.
                    e.Item.PreRender += new EventHandler(Grid_ItemPreRender);
                }
            }

            if (e.Item is GridHeaderItem)
            {
                if (IsExport)
                {
                    e.Item.Style[BACKGROUND_IMAGE_STYLE_KEY] = BACKGROUND_IMAGE_STYLE;
                    e.Item.Style[BACKGROUND_REPEAT_STYLE_KEY] = BACKGROUND_REPEAT_STYLE;
                    e.Item.Style[BACKGROUND_POSITION_STYLE_KEY] = BACKGROUND_POSITION_STYLE;
                }
            }

            _logger.Exit("Grid_ItemCreated");
        }

        /// <summary>
        /// Static because it works only on the item passed as sender.
        /// </summary>
        private static void Grid_ItemPreRender(object sender, EventArgs e)
        {
            _logger.Entry("Grid_ItemPreRender");

            GridDataItem item = (GridDataItem)sender;

            // Text containing "Infinity" is left as it is; any other text is parsed with the
            // current culture.
            if (!item[DIFFERENCE_COLUMN_ID].Text.Contains("Infinity")) // infinity cannot be parsed to double - track vugars exception
            {
                // Rounds to three decimals, e.g. "12.34567" becomes 12.346 and is written back
                // with the current culture.
                item[DIFFERENCE_COLUMN_ID].Text = Math.Round(Convert.ToDouble(item[DIFFERENCE_COLUMN_ID].Text), 3).ToString();
            }

            _logger.Exit("Grid_ItemPreRender");
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Loads the run again through SLAUtils.GetRun rather than reusing the run from Page_Load,
        /// then loads its design load test.
        /// </summary>
        protected LoadTest.DesignLoadTest LoadTestObject
        {
            get
            {
                if (_loadTestObject == null)
                {
                    _loadTestObject = DesignLoadTestManager.GetDesignLoadTest(SLAUtils.GetRun(TestRunId).LoadTestID);
                }

                return _loadTestObject;
            }
        }

        /// <summary>
        /// -1 means no transaction-group SLA definition exists, so the label keeps its markup text.
        /// </summary>
        private void UpdatePercentileHeader()
        {
            var percentileCount = GetSLAPercentile();

            if (percentileCount != -1)
            {
                lblPercentileSLA.Text = Translate("PercentileHeader", percentileCount);
            }
        }

        private int GetSLAPercentile()
        {
            // Takes the first definition in the Transaction rules group and reads the percentile
            // from it as an SLAPercentileDefinition.
            var percentileSLA = LoadTestObject.SLA.SLADefinitions.FirstOrDefault(item => item.RulesGroup == RulesGroup.Transaction);

            if (percentileSLA != null)
            {
                return (percentileSLA as SLAPercentileDefinition).GetPercentile();
            }

            return -1;
        }

        private void UpdateSLAGrids(BL.Runs.IRun run) // Splits the sla data to 4 grids: Percentile, Transaction Average, Errors, SLA
        {
            _logger.Entry("UpdateReportDetails");

            SLAData data;
            if (!IsMock)
            {
                 // SLAData is stored on the run as a serialized string and turned back into an
                 // object here.
                 data = (SLAData)ObjectFormatter.DeserializeObject(run.SLAData);
            }
            else
            {
                data = GetMockSLAData();
            }

            // If nothing deserializes, no grid gets a DataSource and panel visibility stays as in
            // the markup.
            if ((data != null) && (data.Data != null))
            {
                // Each predicate selects items by their resolved measurement type; the
                // hits-and-throughput grid collects four types. An item matching none of the four
                // predicates is shown in no grid.
                UpdateSLAGrid(data, PercentileGrid, percentilePanel, (SLADataItem item) => (SLAUtils.ResolveMeasurementType(item.MeasurementType) == SlaMeasurement.PercentileTRT));
                UpdateSLAGrid(data, SLAHitsAndThroughputGrid, hitsAndThroughputPanel, (SLADataItem item) => ((SLAUtils.ResolveMeasurementType(item.MeasurementType) == SlaMeasurement.TotalHits) || (SLAUtils.ResolveMeasurementType(item.MeasurementType) == SlaMeasurement.AverageHitsPerSecond) || (SLAUtils.ResolveMeasurementType(item.MeasurementType) == SlaMeasurement.TotalThroughput) || (SLAUtils.ResolveMeasurementType(item.MeasurementType) == SlaMeasurement.AverageThroughput)));
                UpdateSLAGrid(data, TransAverageGrid, transactionAveragePanel, (SLADataItem item) => (SLAUtils.ResolveMeasurementType(item.MeasurementType) == SlaMeasurement.AverageTRT));
                UpdateSLAGrid(data, ErrorsGrid, errorsPanel, (SLADataItem item) => (SLAUtils.ResolveMeasurementType(item.MeasurementType) == SlaMeasurement.ErrorsPerSecond));
            }

            _logger.Exit("UpdateReportDetails");
        }

        private static void UpdateSLAGrid(SLAData data, RadGrid grid, Panel panel, Predicate<SLADataItem> predicate)
        {
            _logger.Entry("UpdateSLAGrid");

            // FindAll keeps the original order, and ConvertAll builds new display items rather
            // than changing the stored ones.
            var currentData = data.Data.FindAll(predicate).ConvertAll(AdjustToUIOutput);

            grid.DataSource = currentData;
            // A grid with no matching items has its whole panel hidden.
            panel.Visible = currentData.Count > 0;

            _logger.Exit("UpdateSLAGrid");
        }

        /// <summary>
        /// Copies an item with its measurement type replaced by the display description and its
        /// four numeric values rounded to three decimals, e.g. a goal of 2000.4567 becomes
        /// 2000.457. Name, criteria and status are copied unchanged.
        /// </summary>
        private static SLADataItem AdjustToUIOutput(SLADataItem input)
        {
            _logger.Entry("AdjustToUIOutput");

            var retValue = new SLADataItem(
                        SLAHelper.GetDescription(SLAUtils.ResolveMeasurementType(input.MeasurementType)),
                        input.MeasurementName,
                        input.LoadCriteria,
                        Math.Round(input.LoadStartValue, 3),
                        Math.Round(input.LoadEndValue, 3),
                        input.SlaStatus,
                        Math.Round(input.GoalValue, 3),
                        Math.Round(input.ActualValue, 3));

            _logger.Exit("AdjustToUIOutput");

            return retValue;
        }
        
        private void UpdateReportDetails(BL.Runs.IRun testRun)
        {
            _logger.Entry("UpdateReportDetails");

            ITest test = SLAUtils.GetTest(testRun.LoadTestID);
        
            // Names are HTML-encoded so they render as text; the same label text is reused in the
            // PDF header.
            lblTestName.Text = Server.HtmlEncode(test.Name);
            lblRunName.Text = Server.HtmlEncode(testRun.Name);

            // Set Execution date
            CultureInfo serverCulture = Application["serverCulture"] as CultureInfo;
            // Requires StartTime to be set; reading Value on an empty nullable throws
            // InvalidOperationException, and nothing here catches it.
            lblExecutionDate.Text = (testRun.StartTime.Value).ToString(serverCulture);
            lblDuration.Text = testRun.Duration.ToString();            

            // Get time range from DPTaskProperty
            try
            {
                _logger.Debug(string.Format("Get finished sla dp tasks by test run id: {0}", testRun.ID));
                // Hidden up front so the time range stays hidden if the task lookup throws or
                // returns null.
                lblTimeRangeTitle.Visible = lblTimeRange.Visible = false;

                IList<DPTaskProperties> tasks = ServiceRegistry.Container.Resolve<IDataProcessorData>().GetTasks(testRun.ID);
                if (tasks != null)
                {
                    // Keeps only completed CostPerTransaction or SLA tasks; Last() below picks the
                    // final one in list order.
                    var slaTasks = tasks.Where((DPTaskProperties t) => ((t.DpOperation == Operation.CostPerTransaction || t.DpOperation == Operation.SLA) &&
                        t.ProgerssStatus == OperationStatus.Completed)).ToList();
                    DateTime from = testRun.StartTime.Value;
                    DateTime to = testRun.EndTime.Value;
                    
                    // A TrendStartTime of -1 keeps the whole run range. Otherwise both trend
                    // values are minute offsets from the run start, e.g. start 10:00 with trend 5
                    // to 20 gives 10:05 - 10:20.
                    if (slaTasks.Count > 0 && slaTasks.Last().TrendStartTime != -1)
                    {
                        from = testRun.StartTime.Value.AddMinutes(slaTasks.Last().TrendStartTime);
                        to = testRun.StartTime.Value.AddMinutes(slaTasks.Last().TrendEndTime);
                    }

                    lblTimeRange.Text = String.Format("{0} - {1}", from.ToString(serverCulture), to.ToString(serverCulture));
                    lblTimeRangeTitle.Visible = lblTimeRange.Visible = true;
                    // Last modified comes from the chosen task's insert time and is empty when no
                    // task matched.
                    lblLastModified.Text = slaTasks.Count > 0 ? slaTasks.Last().InsertTime.ToString(serverCulture) : string.Empty;                    
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, so the page still renders, with the time
                // range hidden if the failure came before it was shown.
                _logger.Error(string.Format("Cannot retrieve sla dp tasks by test run id: {0}", testRun.ID), ex);                
            }           
            
            _logger.Exit("UpdateReportDetails");
        }

        private void ConfigureExport(RadGrid grid)
        {
            _logger.Entry("ConfigureExport");

            // Exports all rows, not just the current page. The file name is built from the run id
            // and table name, e.g. run 42 with table Errors gives SLA_Report_Run_42_Errors.
            grid.ExportSettings.IgnorePaging = true;
            grid.ExportSettings.FileName = String.Format("SLA_Report_Run_{0}_{1}", TestRunId, grid.MasterTableView.Name);
            grid.ExportSettings.OpenInNewWindow = true;
            // Exports only data, and the PDF page title uses the page Title.
            grid.ExportSettings.ExportOnlyData = true;
            grid.ExportSettings.Pdf.PageTitle = String.Format("{0}", Title);
            
            _logger.Exit("ConfigureExport");
        }
  
        private static SLAData GetMockSLAData()
        {
            var retVal = new SLAData();

            for (int i = 3; i <= 6; i++)
            {
                var hitsAndThroughput = new SLADataItem(((SlaMeasurement)i).ToString(), "Total_" + i, "LoadCriteria_" + i, i + 100, i + 200, (SLARuleStatus)(i % 3), i + 2000, i + 3000);
                retVal.AddData(hitsAndThroughput);
            }

            for (int i = 1; i <= 25; i++)
            {
                var percentile = new SLADataItem(SlaMeasurement.PercentileTRT.ToString(), "Percentile_Trans_" + i, "LoadCriteria_" + i, i + 100, i + 200, (SLARuleStatus)(i % 3), i + 2000.4567, i + 3000.7895);
                retVal.AddData(percentile);
            }

            for (int i = 1; i <= 25; i++)
            {
                var averageTrans = new SLADataItem(SlaMeasurement.AverageTRT.ToString(), "Average_Trans_" + i, "LoadCriteria_" + i, i + 100, i + 200, (SLARuleStatus)(i % 3), i + 2000, i + 3000);
                retVal.AddData(averageTrans);
            }

            for (int i = 1; i <= 5; i++)
            {
                var retVal1 = new SLADataItem(SlaMeasurement.ErrorsPerSecond.ToString(), "Error_" + i, "LoadCriteria_" + i, i + 100, i + 200, (SLARuleStatus)(i % 3), i + 2000, i + 3000);
                retVal.AddData(retVal1);
            }
            return retVal;
        }

        #endregion
    }
}
