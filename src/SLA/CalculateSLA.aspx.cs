using System;
using System.Threading;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Web.Configuration;
using Telerik.Web.UI;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Common.Security;
using IXVEVO.PC.Trending.Business.ProjectManagment;
using IXVEVO.PC.BL.Runs;
using IXVEVO.PC.Common.Config;
using IXVEVO.PC.DataProcessor;
using IXVEVO.PC.LT.Model;
using IXVEVO.PC.LT.Model.DataProcessor;
using IXVEVO.PC.Web.UI.UserSite;
using IXVEVO.PC.Common.Serialization;

namespace IXVEVO.PC.Web.UI.UserSite.SLA
{
    /// <summary>
    /// Implements CalculateSLA page
    /// </summary>
    public partial class CalculateSLA : PageBase
    {
        #region Private members

        /// <summary>
        /// The logger
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(CalculateSLA));

        /// <summary>
        /// The total progress labell resource ID
        /// </summary>
        private const string TOTAL_PROGRESS_LABEL = "SLAProgressArea1.TotalProgress";

        /// <summary>
        /// The step name lable resource ID
        /// </summary>
        private const string STEP_NAME_LABEL = "SLAProgressArea1.StepName";

        /// <summary>
        /// The step progress lable resource ID
        /// </summary>
        private const string STEP_PROGRESS_LABEL = "SLAProgressArea1.StepProgress";

        /// <summary>
        /// Task state:Completed
        /// </summary>
        private const string TASK_STATE_COMPLETED = "Completed";

        /// <summary>
        /// task state: StartProgress
        /// </summary>
        private const string TASK_STATE_START_PROGRESS = "StartProgress";

        /// <summary>
        /// The tool tip calculate sla
        /// </summary>
        private const string TOOLTIP_CALCULATE_SLA = "btnCalcSLAResource1.ToolTip";

        /// <summary>
        /// The tool tip that shows when data processor is not in service
        /// </summary>
        private const string TOOLTIP_DATA_PROCESSOR_NOT_AVAILABLE = "btnCalcSLAResource1.ToolTip.NoDataProcessor";

        #endregion 

        #region Properties

        /// <summary>
        /// Gets test run Id from request
        /// </summary>
        protected int TestRunId
        {
            // A missing runId converts to 0, and a non-numeric value throws FormatException.
            get { return Convert.ToInt32(Request["runId"]); }
        }

        /// <summary>
        /// Represents should use mocks
        /// </summary>
        static bool IsMock 
        { 
            get 
            { 
                // This is always false, so the Mock_ branches below are never taken.
                return false;
            } 
        }

        /// <summary>
        /// Gets/Sets the TaskId
        /// </summary>
        private int TaskId
        {
            get
            {
                // -1 means no task has been stored in this session.
                int taskid = -1;
                if (Session["TaskId"] != null)
                {
                    taskid = Convert.ToInt32(Session["TaskId"]);
                }
                return taskid;
            }
            set
            {
                // The id is kept in session, so it is shared by every page in the same session.
                Session["TaskId"] = value;
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Runs on page initialization
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            _logger.Entry("OnInit");

            // The base page is initialized before scripts and controls are set up here.
            base.OnInit(e);

            PageHeaderManager.RegisterJavascriptInclude(
                this,
                "CalculateSLA.aspx.js",
                ResolveUrl("~/SLA/CalculateSLA.aspx.js"));

            // Include "ManageGeneral.js" for dotted progress bar
            PageHeaderManager.RegisterJavascriptInclude(
                this,
                "ManageGeneral.js",
                ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));

            // Initialize the progress area
            SLAProgressArea.Culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
 
            // First time the user views the page
            if (!IsPostBack)
            {
                // Remove unnecessary progress elements
                SLAProgressArea.ProgressIndicators &= ~(Telerik.Web.UI.Upload.ProgressIndicators.SelectedFilesCount);
                // Only the total and step indicators are left, since this progress area tracks a
                // task rather than a file upload.
                SLAProgressArea.ProgressIndicators &= ~(Telerik.Web.UI.Upload.ProgressIndicators.TransferSpeed);
                SLAProgressArea.ProgressIndicators &= ~(Telerik.Web.UI.Upload.ProgressIndicators.TimeEstimated);
                SLAProgressArea.ProgressIndicators &= ~(Telerik.Web.UI.Upload.ProgressIndicators.TimeElapsed);

                //Load Telerik's css
                TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadUpload));
            }

            //Render labels
            SLAProgressArea.Localization.Uploaded = Translate(TOTAL_PROGRESS_LABEL);
            // The upload-oriented localization slots are reused for the total progress, step
            // progress and step name labels.
            SLAProgressArea.Localization.UploadedFiles = Translate(STEP_PROGRESS_LABEL);
            SLAProgressArea.Localization.CurrentFileName = Translate(STEP_NAME_LABEL);

            // Enable/disable buttons depending on IsCalledFromQC state
            UpdateButtons();

            // Load progress if performed
            LoadSLAPublishment();

            _logger.Exit("OnInit");
        }

        /// <summary>
        /// Request for sla calculation
        /// </summary>
        protected void OnCalcSLAClick(object sender, EventArgs e)
        {
            // Check if data processor available
            if (!ProjectsManager.HasOperationalDataProcessors())
            {
                // Completed keeps the client from starting progress polling; only the failure
                // panel is shown.
                State.Value = TASK_STATE_COMPLETED;
                lblOperationCompleted2.Text = Translate("lblOperationCompleted2Resource1.Text");
                lblFailureStatus.Text = Translate("lblFailureStatusResource1.Text");
                lblFailureMessage.Text = Translate("lblFailureMessageResource1.Text");
                OperationFailedPanel.Visible = true;
                return;
            }

            // When the control is invalid, no task is started and only the update panel is
            // refreshed.
            if(SLACalcCntrl.IsValid)
            {
                try
                {
                    _logger.Entry("OnCalcSLAClick");

                    // -1 for both start and end requests the whole run duration instead of a
                    // range.
                    var startSLATime = SLACalcCntrl.WholeRunDuration ? -1 : SLACalcCntrl.SLAStartTime;
                    var endSLATime = SLACalcCntrl.WholeRunDuration ? -1 : SLACalcCntrl.SLAEndTime;

                    _logger.Debug(string.Format("Requesting SLA recalculation - runId: {0}, startTime: {1}, endTime: {2}", TestRunId, startSLATime, endSLATime));
                    // Start SLA recalculation

                    DataProcessorManager dataProcessor = new DataProcessorManager();
                    // The task id goes into session so later postbacks, including progress
                    // monitoring, poll the same task.
                    TaskId = dataProcessor.HandlePublishSLATask(TestRunId, startSLATime, endSLATime);

                    _logger.Debug(string.Format("Publish SLA started - taskId: {0}", TaskId));

                    // Disable the Calculate SLA button in order to avoid two sla recalculation requests from one qc entity
                    btnCalcSLA.Enabled = false;

                    // start progress gathering
                    State.Value = TASK_STATE_START_PROGRESS;
                    _logger.Exit("OnCalcSLAClick");
                }
                catch (Exception ex)
                {
                    // On failure the state is not set to StartProgress, so no monitoring starts
                    // and the button stays enabled.
                    _logger.Error("Failed to recalculate sla", ex);
                }
            }

            // Refresh the update panel
            SlaCalcUpdatePanel.Update();
        }

        /// <summary>
        /// Starts monitoring the progress of SLA calculation
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">Event arguments</param>
        protected void OnMonitorProgressClick(object sender, EventArgs e)
        {
            StartSLAProgressMonitoring();
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Updates the Calculate, Hide and Close buttons
        /// </summary>
        private void UpdateButtons()
        {
            _logger.Entry("UpdateButtons");

            // Visibility, enablement and tooltip are set only on first view and are kept across
            // postbacks.
            if (!IsPostBack)
            {
                if (IsCalledFromQC)
                {
                    divActionsPane.Attributes.Add("class", "divHidden");
                    titleRow.Attributes.Add("class", "divHidden");
                }
                btnClose.Visible = !IsCalledFromQC;

                // The tooltip below tells the user why the button is disabled when no data
                // processor is available.
                btnCalcSLA.Enabled = SLAUtils.IsDataProcessorAvailable();
                btnCalcSLA.ToolTip = btnCalcSLA.Enabled ?
                                        Translate(TOOLTIP_CALCULATE_SLA) :
                                        Translate(TOOLTIP_DATA_PROCESSOR_NOT_AVAILABLE);
            }

            // This is always updated since it is depended on the dynamic test run id of current context.
            btnShowReport.OnClientClick = string.Format("showSLAReport({0}, {1}); return false;", TestRunId, IsCalledFromQC.ToString().ToLower());
            _logger.Exit("UpdateButtons");
        }

        /// <summary>
        /// Loads the SLA Publishment executing task if there is such
        /// The progress monitoring for the sla publishment will be loaded
        /// </summary>
        private void LoadSLAPublishment()
        {
            _logger.Entry("LoadSLAPublishment");

            IRun run = SLAUtils.GetRun(TestRunId);

            // Check if there is a executing sla task for this run
            DPTaskProperties runningTask = null;

            if (IsMock)
            {
                runningTask = SLAUtils.Mock_GetSLACalcDPTask("New", 0, 0);
            }
            else
            {
                // Geting running task
                _logger.Debug(string.Format("Get executing task - qcRunId: {0}", run.ID));
                runningTask = SLAUtils.GetExecutingSLATaskByQCRunId(run.ID);
            }

            if (runningTask == null)
            {
                // With no running task, the control gets the run's full range and its stored
                // statistics for a new request.
                _logger.Debug(string.Format("No executing tasks - qcRunId: {0}", run.ID));

                SLACalcCntrl.RunStartTime = 0;
                SLACalcCntrl.RunEndTime = run.Duration.Value;

                // Statistics are deserialized only when the run has any; otherwise ResStatistics
                // is left unset.
                if (!string.IsNullOrEmpty(run.ResultsStatistics))
                {
                    SLACalcCntrl.ResStatistics = (ResultStatistics)ObjectFormatter.DeserializeObject(run.ResultsStatistics);
                }
            }
            else // there is a running task
            {
                _logger.Debug(string.Format("Task is executing - taskId: {0}, status: {1}", runningTask.TaskID, runningTask.ProgerssStatus));
                // A task already running for this run is adopted, so reopening the page shows its
                // progress instead of allowing a second calculation.
                TaskId = runningTask.TaskID;

                // Only the first view starts monitoring automatically; on postbacks the state is
                // left to the event handlers.
                if (!this.IsPostBack)
                {
                    State.Value = TASK_STATE_START_PROGRESS;
                }
            }

            _logger.Exit("LoadSLAPublishment");
        }

#endregion

        #region Private methods

        /// <summary>
        /// Starts monitoring the progress of SLA calculation
        /// </summary>
        private void StartSLAProgressMonitoring()
        {
            _logger.Entry("StartSLAProgressMonitoring");

            DPTaskProperties dpTask = null;

            if (IsMock)
            {
                dpTask = SLAUtils.Mock_GetSLACalcDPTask("Start", 0, 0);
            }
            else
            {
                _logger.Debug(string.Format("Get task - taskId: {0}", TaskId));
                // Every poll reads the task by the session TaskId and not by run.
                dpTask = SLAUtils.GetSLATask(TaskId);
            }

            // Total progress is measured against the number of OperationStep enum names, whatever
            // the task reports as its step.
            int totalSteps = Enum.GetNames(typeof(OperationStep)).Length;
            int workedSteps = 0;

            RadProgressContext progress = RadProgressContext.Current;
            progress.Speed = "N/A";
            progress.CurrentOperationText = GetProgressState(dpTask);

            int sleepTime = 3000;
            HttpRuntimeSection section = ConfigurationManager.GetSection("system.web/httpRuntime") as HttpRuntimeSection;
            // ExecutionTimeout is a TimeSpan and is converted to ms to compare with sleepTime
            // arithmetic.
            int maxTime = Convert.ToInt32(section.ExecutionTimeout.TotalMilliseconds);        // convert to milliseconds

            Boolean isTimedOut = false;
            // If the task is not in progress on the first read, the loop never runs and the result
            // is shown at once.
            Boolean isTaskInProgress = SLAUtils.IsTaskInProgress(dpTask);

            while (!isTimedOut && isTaskInProgress)
            {
                workedSteps++;
                //TOTAL PROGRESS
                progress.PrimaryTotal = totalSteps;
                progress.PrimaryValue = string.Empty;
                progress.PrimaryPercent = dpTask.SlaTotalProgress;

                //STEP 
                progress.SecondaryTotal = 1; //in kb - one quantum
                // The secondary bar uses a fixed total of 1 and relies only on SecondaryPercent
                // for the step progress.
                progress.SecondaryValue = 1;
                progress.SecondaryPercent = dpTask.SlaStepProgress;
                progress.CurrentOperationText = GetProgressState(dpTask);

                //Trigger timeout when page is closed
                if (!this.Response.IsClientConnected)
                {
                    // Stop polling once the browser has gone. isTimedOut stays false, so this
                    // falls through to the completed branch with the last task status read.
                    break;
                }

                // This holds the elapsed polling time in ms, not a real estimate.
                progress.TimeEstimated = workedSteps * sleepTime;

                // Polling stops early enough to leave a margin of 20 sleep intervals (60 s) below
                // the httpRuntime execution timeout. For example, with a 110 s timeout (110000
                // ms), workedSteps 17 gives 51000 + 60000 = 111000 > 110000, so the 17th pass is
                // the last one and the request can return before ASP.NET aborts it.
                isTimedOut = (workedSteps * sleepTime + 20 * sleepTime) > maxTime;

                //Threading
                if (!isTimedOut)
                {
                    Thread.Sleep(sleepTime);
                    if (IsMock)
                    {
                        dpTask = SLAUtils.Mock_GetSLACalcDPTask("Tick " + workedSteps, workedSteps * 10, workedSteps * 10);
                    }
                    else
                    {
                        _logger.Debug(string.Format("Get task - taskId: {0}", TaskId));
                        dpTask = SLAUtils.GetSLATask(TaskId);
                    }

                    isTaskInProgress = SLAUtils.IsTaskInProgress(dpTask);
                }
            }

            //Change label to indicate end of operation
            if (!isTimedOut)
            {
                State.Value = TASK_STATE_COMPLETED;
                // -1 matches the TaskId getter's value for "no task", which clears the stored task
                // once it has ended.
                TaskId = -1;

                // Any end status other than FINISHED, including FAILED, shows the failure panel.
                if (dpTask.ProgerssStatus == OperationStatus.Completed)
                {
                    OperationSuccessPanel.Visible = true;
                }
                else
                {
                    OperationFailedPanel.Visible = true;
                }
            }
            else
            {
                // On timeout the state stays StartProgress and TaskId stays in session, so a later
                // monitoring request resumes polling the same task.
                State.Value = TASK_STATE_START_PROGRESS;
            }

            _logger.Exit("StartSLAProgressMonitoring");
        }

        /// <summary>
        /// Gets the translated progress indication text for the current task
        /// </summary>
        /// <param name="task">DataProcessor task</param>
        private string GetProgressState(DPTaskProperties task)
        {
            if (task.ProgerssStatus == OperationStatus.Failed)
            {
                // For a failed task the sub-status names the step that failed, and that is what is
                // shown.
                return Translate(task.ProgressSubStatus.ToString());
            }

            // DONE means no step is running, so the overall status is shown instead of the publish
            // state.
            if (task.ProgressSubStatus == OperationStep.DONE)
            {
                return Translate(task.ProgerssStatus.ToString());
            }

            // Otherwise the text is the translation of the task's current publish state.
            return Translate(TurnFirstToUpper(task.SlaPublishState));
        }

        /// <summary>
        /// Turns the first letter of the string to upper case
        /// </summary>
        /// <param name="state">string</param>
        /// <returns>state</returns>
        private static string TurnFirstToUpper(string state)
        {
            // Requires a non-empty state, or Substring throws. Only the first letter is
            // upper-cased and the rest is lowered, e.g. "RUNNING" becomes "Running", so it matches
            // the resource key casing.
            return state.Substring(0, 1).ToUpper() + state.ToLower().Remove(0, 1);
        }

        #endregion
    }
}
