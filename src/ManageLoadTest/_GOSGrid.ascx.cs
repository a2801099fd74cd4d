/*
 * Edits the goal-oriented scenario settings of a load test: the goal type, target value, vuser
 * bounds, transaction name, run time after the goal is reached, and the action when the goal is
 * missed. Values are read from the stored GoalScheduler through GOSSchedulerXMLGeneration and
 * shown in the controls. A click on HiddenBtn writes the control values back to the stored
 * scheduler. Page_Init fills the controls from a default scheduler, and OnPreRender refills them
 * from the stored one whenever the scenario is goal oriented. A pair of helpers converts the run
 * time between TimeInterval and dd:hh:mm:ss text, and errors are shown in txtMessages.
 */
using System;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.API.Model.REST_Entities.Request;
using IXVEVO.PC.BL;
using IXVEVO.PC.Common.Entities.ResourceManager;
using IXVEVO.PC.DataAPIService.REST;
using IXVEVO.PC.LT.Design.Presentation.Scheduler;
using IXVEVO.PC.LTEM.Contracts.Loggers.BusinessErrorLogger;
using IXVEVO.PC.LTEM.Loggers;
using IXVEVO.PC.LTOM.Facade;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.PCS.Common.Storage.Schemas;
using SchedulerUI;
using SchedulerUI.SchedulerDataModel;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Workload.Api;
using IXVEVO.PC.Web.UI.WebControls.LoadTestObjectIdentification.Storage;
using IXVEVO.PC.Web.UI.PResentationRootClasses;
using SchedulerUI.Controls;
using SchedulerUI.Events;
using SchedulerUI.SchedulerSubScreens;
using SchedulerUI.SchedulerDataModel;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Workload.Api;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Workload.Api.Filtering;
using IXVEVO.PC.Web.UI.WebControls.LoadTestObjectIdentification.Storage;
using IXVEVO.PC.Web.UI.WebControls.LoadTestObjectSelector.Settings;
using IXVEVO.PC.Web.UI.WebControls.ProgressBar;
using IXVEVO.PC.Web.UI.WebControls.TabStrip.Storage;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest {
    public partial class _GOSGrid : ManageLoadTestUserControlBase, ISchedulerGridControl {
        /// <summary>
        /// Resource text that is shown and thrown when the run-for text cannot be split into four
        /// integers.
        /// </summary>
        private string TimeNotInTheCorrectFormat
        {
            get { return GetLocalResourceObject("TimeNotInTheCorrectFormat").ToString(); }
        }

        /// <summary>
        /// Resource text for a transactions-per-second goal saved with an empty transaction name.
        /// </summary>
        private string TransNameCannotBeEmpty
        {
            get { return GetLocalResourceObject("TransNameCannotBeEmpty").ToString(); }
        }

        private const string DEFAULT_RUN_FOR_TEXT = "00:00:10:00";

        /// <summary>
        /// Static, so every instance of the control shares it; used for entry and exit tracing and
        /// for logging caught errors.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof (_GOSGrid));

        public void SetSelectionIndex(int nSelectedRow) {
            
        }

        public void SubscribeEvents() {
            throw new NotImplementedException();
        }

        public void SetTotalVusersLabelText(string textToDisplay) {
            
        }

        public void SetSchedulerDataModel(LTSchedulerData schedulerDataModel) {
            throw new NotImplementedException();
        }

        public int AddRow(SchedulerAction actionToShow) {
            return 0;
        }

        public bool AddActionEnabled {
            get; set;
        }

        public bool DeleteActionEnabled {
            get; set;
        }

        public bool EditActionEnabled {
            get; set;
        }

        /// <summary>
        /// Always reports true and ignores any value assigned to it.
        /// </summary>
        public bool MoveActionEnabled {
            get {
                return true;
            }
            set {
            }
        }

        bool ISchedulerGridControl.IsClassicPercentageMode {
            set {
            }
        }

        /// <summary>
        /// Each event starts with an empty handler, so it can be raised without a null check even
        /// when nothing has subscribed.
        /// </summary>
        public event EventHandler<GridActionEventArgs> OnDeleteAction = (a, b) => {};

        public event EventHandler<GridActionEventArgs> OnMoveAction = (a, b) => {};

        public event EventHandler<GridActionEventArgs> OnSelectedRawChanged = (a, b) => {};

        public event EventHandler<SelectionChangedEventArgs> OnSelectedActionChanged = (a, b) => {};

        public event EventHandler<CopyGroupSchedulerEventArgs> OnCopySchedulerSettings = (a, b) => {};

        public event EventHandler<EventArgs> OnDataChanged = (a, b) => { };

        public void Clear() {
            throw new NotImplementedException();
        }

       

        /// <summary>
        /// Requires the hosting Page to implement ISchedulerHolder; any other page makes the cast
        /// throw InvalidCastException.
        /// </summary>
        public void SetSchedulerName(string name) {
            Workload.Api.ISchedulerHolder schedulerHolder = (Workload.Api.ISchedulerHolder)Page;
            schedulerHolder.UpdateSchedulerName(name);
        }

        public bool CopyActionEnabled {
            get; set;
        }
       
        /// <summary>
        /// Runs after postback event handlers, so after a HiddenBtn save the controls are refilled
        /// from what was just stored.
        /// </summary>
        protected override void OnPreRender(EventArgs e) {
            base.OnPreRender(e);
            PageHeaderManager.RegisterJavascriptInclude(Page, "_GOSGrid.ascx.js",  ResolveUrl("~/ManageLoadTest/_GOSGrid.ascx.js"));

            if (LoadTestObject.IsGoalOrientedScenario) {
                if (!IsPostBack) {
                    InitControls();
                }
                // Runs on every goal-oriented request, so values that failed to save are replaced
                // by the stored ones, while the error text stays in txtMessages.
                UpdateGoalProperties(true);
                // Because a new Guid is used as the key, this registration is never merged with
                // the one from Page_Load, and setView() is emitted from both places.
                ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), "setView();", true);
            }
        }

     
        #region ISchedulerGridControl Members


        public int GetSelectionIndex() {
            throw new NotImplementedException();
        }

        public void ReadOnlyMode() {
            throw new NotImplementedException();
        }

        public void RegularMode() {
            throw new NotImplementedException();
        }

        public void ReloadSelection(int nSelectionDelta) {
            throw new NotImplementedException();
        }

        public void ReloadSelection() {
            throw new NotImplementedException();
        }

       
        #endregion

        /// <summary>
        /// Registers the client setView() call for goal-oriented scenarios; OnPreRender registers
        /// it again under a different key.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
           
            if (LoadTestObject.IsGoalOrientedScenario)
            {
                ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), "setView();", true);
            }
        }

      

        /// <summary>
        /// Runs for every scenario type and never reads the stored scheduler, so the controls start
        /// with a new GoalScheduler's default values.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e) {
           
            UpdateGoalProperties(false);
        }

        /// <summary>
        /// Called by OnPreRender only on the first request: attaches client-side handlers for
        /// run-time validation, transaction name validation and button state, and shows the stored
        /// run time.
        /// </summary>
        public void InitControls() {
          
            RunForTextBox1.Attributes["onblur"] = "ValidateRunForTime(this);";

            GoalScheduler goalScheduler = new GoalScheduler();
            GOSSchedulerXMLGeneration.GetGOSScheduler(goalScheduler, LoadTestObject);
            RunForTextBox1.Text = GetTimeControlFormatter(goalScheduler);
     
            TransactionTextBox.Attributes["onkeyup"] = "setButtonsOnChange();";
            TransactionTextBox.Attributes["onblur"] = "ValidateTransactionName(this);";
        }

        /// <summary>
        /// With getGOS false the scheduler keeps its constructor defaults; with true it is loaded
        /// from LoadTestObject first. Only the fields of the current goal type are written, and the
        /// other controls keep their earlier values.
        /// </summary>
        private void UpdateGoalProperties(bool getGOS) {
            _logger.Entry("UpdateGoalProperties");

            GoalScheduler goalScheduler = new GoalScheduler();

            if (getGOS) {
                GOSSchedulerXMLGeneration.GetGOSScheduler(goalScheduler, LoadTestObject);
            }

            RunForTextBox1.Text = GetTimeControlFormatter(goalScheduler);

           

            // This hidden field carries the goal type through the page, and SetGoalProperties
            // parses it back to choose which goal to update.
            goalDefenitionType.Value = goalScheduler.GoalType.ToString();

            GoalMissedComboBox.SelectedValue = goalScheduler.ScenarioSettings.GoalCannotBeReachedAction.ToString();

            // The Vusers goal sets only the target; the min/max vusers and transaction controls
            // are left unchanged.
            switch (goalScheduler.GoalType) {
                case GoalTypeEnum.Vusers:
                    ReachGoalNumericTextBox.Value = goalScheduler.GoalVirtualUsers.TargetVusersNumber;
                    break;
                case GoalTypeEnum.HitsPerSec:
                    ReachGoalNumericTextBox.Value = goalScheduler.GoalHitsPerSecond.TargetHitsPerSecond;
                  
                    minVusers.Value = goalScheduler.GoalHitsPerSecond.MinVusers;
                    maxVusers.Value = goalScheduler.GoalHitsPerSecond.MaxVusers;
                    break;
                case GoalTypeEnum.TransactionsPerSec:
                    ReachGoalNumericTextBox.Value = goalScheduler.GoalTransactionsPerSecond.TargetTransactionsPerSecond;
                  
                    minVusers.Value = goalScheduler.GoalTransactionsPerSecond.MinVusers;
                    maxVusers.Value = goalScheduler.GoalTransactionsPerSecond.MaxVusers;

                    TransactionTextBox.Text = goalScheduler.GoalTransactionsPerSecond.TransactionName;
                    break;
            }

            _logger.Exit("UpdateGoalProperties");
        }

        /// <summary>
        /// Read-modify-write: loads the stored scheduler, overwrites it from the controls and saves
        /// it last. Any exception is caught, shown as "Error: " plus its message and logged.
        /// Because SetGOSScheduler is the final step, nothing is saved once a step throws.
        /// </summary>
        public void SetGoalProperties() {
            _logger.Entry("SetGoalProperties");
            try {
                GoalScheduler goalScheduler = new GoalScheduler();
                GOSSchedulerXMLGeneration.GetGOSScheduler(goalScheduler, LoadTestObject);

                GoalCannotBeReachedActionEnum goalCannotBeReachedActionEnum = GoalCannotBeReachedActionEnum.Run;
                // On a failed parse, TryParse sets the variable to the enum's zero value, so the
                // Run initializer does not survive an unparsable selection.
                Enum.TryParse(GoalMissedComboBox.SelectedValue, true, out goalCannotBeReachedActionEnum);

                goalScheduler.ScenarioSettings.GoalCannotBeReachedAction = goalCannotBeReachedActionEnum;
                GoalTypeEnum goalDefinition = GoalTypeEnum.Vusers;
                // Parsing ignores case; an unparsable hidden value also falls back to the enum's
                // zero value rather than the Vusers initializer.
                Enum.TryParse(goalDefenitionType.Value, true, out goalDefinition);

                goalScheduler.GoalType = goalDefinition;
                // If the text is not in days:hours:minutes:seconds form, this shows the format
                // message and throws, which stops the save.
                goalScheduler.ScenarioSettings.RunTimeAfterGoalAchieved = GetTimeControlFormatterRevert(RunForTextBox1.Text);

                switch (goalDefinition) {
                    case GoalTypeEnum.Vusers:
                        if (goalScheduler.GoalVirtualUsers.LoadBehavior == null)
                        {
                            goalScheduler.GoalVirtualUsers.LoadBehavior = new GoalLoadBehavior();
                        }

                        // The existing goal object is updated in place, so LoadBehavior and any
                        // other existing settings are carried into what is saved.
                        goalScheduler.GoalVirtualUsers.TargetVusersNumber = Convert.ToInt32(ReachGoalNumericTextBox.Value);
                        break;
                    case GoalTypeEnum.HitsPerSec:
                        if (goalScheduler.GoalHitsPerSecond.LoadBehavior == null)
                        {
                            goalScheduler.GoalHitsPerSecond.LoadBehavior = new GoalLoadBehavior();
                        }

                        // Convert.ToInt32 of an empty numeric box gives 0. A fraction is rounded
                        // to the nearest integer, with halves going to the even one: 2.5 gives 2
                        // and 3.5 gives 4.
                        goalScheduler.GoalHitsPerSecond.TargetHitsPerSecond = Convert.ToInt32(ReachGoalNumericTextBox.Value);
                        goalScheduler.GoalHitsPerSecond.MaxVusers = Convert.ToInt32(maxVusers.Value);
                        goalScheduler.GoalHitsPerSecond.MinVusers = Convert.ToInt32(minVusers.Value);
                        break;
                    case GoalTypeEnum.TransactionsPerSec:
                        // Checked before any transaction field is changed. The catch block then
                        // replaces this message with "Error: " followed by the same text.
                        if (string.IsNullOrEmpty(TransactionTextBox.Text)) {
                            DisplayTextMessages(TransNameCannotBeEmpty);
                            throw new Exception(TransNameCannotBeEmpty);
                        }

                        // Clears any earlier message now that a transaction name is present.
                        ClearTextMessages();

                        if (goalScheduler.GoalTransactionsPerSecond.LoadBehavior == null)
                        {
                            goalScheduler.GoalTransactionsPerSecond.LoadBehavior = new GoalLoadTransactionBehavior();
                        }

                        goalScheduler.GoalTransactionsPerSecond.TargetTransactionsPerSecond = Convert.ToInt32(ReachGoalNumericTextBox.Value);
                        goalScheduler.GoalTransactionsPerSecond.MaxVusers = Convert.ToInt32(maxVusers.Value);
                        goalScheduler.GoalTransactionsPerSecond.MinVusers = Convert.ToInt32(minVusers.Value);
                        goalScheduler.GoalTransactionsPerSecond.TransactionName = TransactionTextBox.Text;
                        break;
                }

                // Reached only when no earlier step threw, so a partly updated scheduler is never
                // stored.
                GOSSchedulerXMLGeneration.SetGOSScheduler(goalScheduler, LoadTestObject, false);
            }
            catch (Exception ex) {
                DisplayTextMessages("Error: " + ex.Message);
                _logger.ErrorEx(ex.Message, ex);
            }
            _logger.Exit("SetGoalProperties");
        }

      
        /// <summary>
        /// The postback saves here, then OnPreRender reloads the controls from the stored result.
        /// </summary>
        protected void HiddenBtn_OnClick(object sender, EventArgs e) {
            SetGoalProperties();
        }

        #region Run For

        /// <summary>
        /// Expects exactly four colon-separated integers, days:hours:minutes:seconds; fewer parts
        /// or non-numeric parts end in the catch block, which shows the format message and throws.
        /// </summary>
        private TimeInterval GetTimeControlFormatterRevert(string timeAsText)
        {
            _logger.Entry("GetTimeControlFormatterRevert");
            TimeInterval tmpTime = new TimeInterval();
            try {
                // Example: "1:02:30:00" gives Days 1, Hours 2, Minutes 30 and Seconds 0. Parts
                // beyond the fourth are ignored, and there is no range check, so "0:25:0:0" keeps
                // Hours at 25. Null text fails inside the try block and reports the format
                // message.
                string[] splits = timeAsText.Split(':');

                tmpTime.Days = Convert.ToInt32(splits[0]);
                tmpTime.Hours = Convert.ToInt32(splits[1]);
                tmpTime.Minutes = Convert.ToInt32(splits[2]);
                tmpTime.Seconds = Convert.ToInt32(splits[3]);
                // Removes a message left by an earlier failed attempt once the text parses.
                ClearTextMessages();
            }
            catch (Exception ex) {
                DisplayTextMessages(TimeNotInTheCorrectFormat);
                _logger.ErrorEx(ex.Message, ex);
                // When called from SetGoalProperties, its catch block replaces the format message
                // just shown with "Error: " followed by this text.
                throw new Exception(TimeNotInTheCorrectFormat, ex);
            }
            _logger.Exit("GetTimeControlFormatterRevert");
            return tmpTime;
        }

        /// <summary>
        /// Pads each part to at least two digits and joins them with colons. For example, 0 days, 1
        /// hour, 30 minutes and 5 seconds give "00:01:30:05". Values of 10 or more are left as they
        /// are, so 100 days show as "100". The output has the four-part form that
        /// GetTimeControlFormatterRevert parses.
        /// </summary>
        private string GetTimeControlFormatter(GoalScheduler goalScheduler)
        {
            int days = goalScheduler.ScenarioSettings.RunTimeAfterGoalAchieved.Days;
            int hours = goalScheduler.ScenarioSettings.RunTimeAfterGoalAchieved.Hours;
            int minutes = goalScheduler.ScenarioSettings.RunTimeAfterGoalAchieved.Minutes;
            int seconds = goalScheduler.ScenarioSettings.RunTimeAfterGoalAchieved.Seconds;

            string daysStr = days.ToString();
            string hoursStr = hours.ToString();
            string minutesStr = minutes.ToString();
            string secondsStr = seconds.ToString();

            if (days == 0) {
                daysStr = "00";
            }
            else if (days < 10) {
                daysStr = "0" + days;
            }

            if (hours == 0) {
                hoursStr = "00";
            }
            else if (hours < 10) {
                hoursStr = "0" + hours;
            }

            if (minutes == 0) {
                minutesStr = "00";
            }
            else if (minutes < 10) {
                minutesStr = "0" + minutes;
            }

            if (seconds == 0) {
                secondsStr = "00";
            }
            else if (seconds < 10) {
                secondsStr = "0" + seconds;
            }
            return string.Format("{0}:{1}:{2}:{3}", daysStr, hoursStr, minutesStr, secondsStr);
        }

        #endregion
        /// <summary>
        /// Replaces any earlier message instead of appending to it, so only the most recent message
        /// is visible.
        /// </summary>
        public void DisplayTextMessages(string msgTxt) {
            txtMessages.Text = msgTxt;
        }

        public void ClearTextMessages() {
            txtMessages.Text = string.Empty;
        }
    }
}
