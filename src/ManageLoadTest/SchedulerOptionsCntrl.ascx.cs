/*
 * Binds a scheduler-options panel to the load test being edited. On first load, the Init methods
 * copy values from LoadTestObject and its scheduler data model into checkboxes and text boxes, and
 * on OK the Update methods write the controls back in a fixed order. _LTSchedulerData is reloaded
 * from LoadTestObject.Scheduler in every Page_Load, so every Init and Update method relies on
 * Page_Load having run first. The hosting page must implement ISchedulerHolder, which receives the
 * start-mode, group-initialization and enable changes. Goal-oriented scenarios lock most scheduler
 * controls and force the stop-when-ends option from GoalSchedulerStopWhenUnreachable.
 */
using IXVEVO.PC.Common.Extensions;
using IXVEVO.PC.Web.UI.UserSite;

using System;
using System.Text;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.WebControls;

using Telerik.Web.UI;

using IXVEVO.LT.Logger;
using IXVEVO.PC.BL;
using IXVEVO.PC.Common;
using IXVEVO.PC.Model;
using IXVEVO.PC.Web.UI;

using System.Web.UI;

using AjaxControlToolkit;
using IXVEVO.PC.LT.Design.Presentation.Scheduler;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Workload.Api;
using IXVEVO.PC.Online.PresentationModel;
using IXVEVO.PC.LT.Design.Presentation;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class SchedulerOptionsCntrl : ManageLoadTestUserControlBase
    {
        /// <summary>
        /// Static, so all instances share it. Log calls pass lambdas, so each message string is
        /// built only if the logger invokes the lambda.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(SchedulerOptionsCntrl));
        /// <summary>
        /// Scheduler data model of the current load test, reassigned in each Page_Load and null
        /// before that, so no method that reads it may run earlier.
        /// </summary>
        private SchedulerUI.SchedulerDataModel.LTSchedulerData _LTSchedulerData;

        /// <summary>
        /// Explains why the wait-for-all-groups box is disabled; it is assigned only in the
        /// disabled branch of InitWaitForAllGroupsToInitialize.
        /// </summary>
        private string CheckBoxWaitForAllGroupsToInitTooltip
        {
            get { return Translate("CheckBoxWaitForAllGroupsToInitTooltip"); }
        }

        /// <summary>
        /// Assigned to the start-delay box when InitSchedulerDelay locks it because the scheduler
        /// is off.
        /// </summary>
        private string StartDelayCheckBoxToolTip
        {
            get { return Translate("StartDelayCheckBoxToolTip"); }
        }
        #region PageEvents

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(Page, "SchedulerOptionsCntrl.ascx.js",
                              this.ResolveUrl("~/ManageLoadTest/SchedulerOptionsCntrl.ascx.js"));

            // Read before the IsPostBack check because postback handlers such as btnOk_Click and
            // btnRefreshSchedulerOptions_Click also use _LTSchedulerData.
            _LTSchedulerData = LoadTestObject.Scheduler.PCSchedulerDataModel;

            // Controls are filled from the model only on the first request. On postbacks they keep
            // the user's values so btnOk_Click can save them.
            if (!IsPostBack)
            {
                InitPageUI();
            }

            // Added on every load so the client handler from SchedulerOptionsCntrl.ascx.js stays
            // attached after postbacks.
            chkEnableScheduler.Attributes.Add("onclick", "onEnableSchedulerClicked()");
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Keeps the masked-edit extender in step with the delay text box, whose enabled state
            // may have changed earlier in this postback through StartModeRadioChanged.
            if (Page.IsPostBack)
                StartModeDelayTimeExtender.Enabled = txtStartModeDelayTime.Enabled;            
            
            // Handle the case of group with init type "Activate On Start Scenario" and with "Initialize All Before Group Starts" checked;
             //if there will be postback because of "StopWhenSchedulerEnds" control the checking of "Initialize All Before Group Starts" should not prompt
             //the WARNING message 
            bool isAnyGroupInitActivateOnStartScenario = false;

            // 1. Create javacript method for checked item which will display message
            chkWaitForAllGroupToInitialize.Attributes.Remove("onclick");           
            // The confirmation is only needed when the user is about to check the box, so an
            // already-checked box gets no handler.
            if (!chkWaitForAllGroupToInitialize.Checked)                                                     
            {
                if (_LTSchedulerData.SchedulersData.ActiveManualScheduler != null)
                {
                    // Stops at the first group of the active manual scheduler whose init action is
                    // ActiveOnStart; one such group is enough to attach the confirmation.
                    foreach (var group in _LTSchedulerData.SchedulersData.ActiveManualScheduler.GroupsScheduler)
                    {
                        if (group.InitializationData.InitAction.Type == SchedulerUI.SchedulerDataModel.ActionTypes.ActionType.TypeEnum.ActiveOnStart)
                        {
                            isAnyGroupInitActivateOnStartScenario = true;
                            break;
                        }                                                
                    }                    
                }

                if (isAnyGroupInitActivateOnStartScenario)
                {
                    // Set only when both conditions hold on this render; the Remove above clears a
                    // handler from an earlier render.
                    chkWaitForAllGroupToInitialize.Attributes["onclick"] = "confirmWaitAllGroups();";
                }
            }
        }

        #endregion

        #region Scheduler Delay

        /// <summary>
        /// With the scheduler off, the delay option is forced off, locked and given a tooltip.
        /// Otherwise the StartMode setter fills both delay controls from the saved start mode.
        /// </summary>
        private void InitSchedulerDelay()
        {
            if (!LoadTestObject.Scheduler.IsEnabledScheduler)
            {
                chkStartDelay.Checked = false;
                chkStartDelay.Enabled = false;                
                chkStartDelay.ToolTip = StartDelayCheckBoxToolTip;

                txtStartModeDelayTime.Enabled = false;

                return;
            }

            StartMode = _LTSchedulerData.SchedulersData.SchedulersStartMode;            
        }

        /// <summary>
        /// The sender is cast to CheckBox, so any other sender type throws InvalidCastException.
        /// The delay text box follows the clicked box, and the dependent options are recomputed
        /// from chkEnableScheduler.
        /// </summary>
        protected void StartModeRadioChanged(object sender, EventArgs e)
        {
            CheckBox clickedCheckBox = (CheckBox)sender;

            txtStartModeDelayTime.Enabled = clickedCheckBox.Checked;

            // In goal-oriented scenarios the stop option keeps the locked state set by
            // InitSchedulerDisable.
            if (!LoadTestObject.IsGoalOrientedScenario)
                chkStopWhenSchedulerEnds.Enabled = chkEnableScheduler.Checked;

            // Wait-for-all-groups applies only to a Duration manual scheduler, the same rule as in
            // InitWaitForAllGroupsToInitialize.
            chkWaitForAllGroupToInitialize.Enabled = chkEnableScheduler.Checked
                                                    && _LTSchedulerData.ActiveManualSchedulerType == SchedulerUI.SchedulerDataModel.ManualSchedulerType.Duration;

            chkStartDelay.Enabled = chkEnableScheduler.Checked;
        }

        /// <summary>
        /// Write-only property that pushes a start mode into the delay checkbox and text box. Every
        /// type other than Normal is shown as a checked delay.
        /// </summary>
        private SchedulerUI.SchedulerDataModel.StartMode StartMode
        {
            set
            {
                chkStartDelay.Enabled = true; // always true as we lazy-load default values (off) on its activation

                switch (value.Type)
                {
                    case SchedulerUI.SchedulerDataModel.StartModeType.Normal:
                        chkStartDelay.Checked = false;
                        txtStartModeDelayTime.Enabled = false;
                        break;
                    default:
                        chkStartDelay.Checked = true;
                        txtStartModeDelayTime.Enabled = true;
                        break;
                }

                // Normal mode displays a zero delay.
                string delayTime = "00:00:00";
                // Tests the stored start mode in _LTSchedulerData; both callers pass that same
                // object as value.
                if (_LTSchedulerData.SchedulersData.SchedulersStartMode.Type != SchedulerUI.SchedulerDataModel.StartModeType.Normal)
                {
                    // Convert seconds to TimeSpan.
                    long ticksValue = value.DelayInterval * TimeSpan.TicksPerMillisecond * 1000;
                    // DelayInterval is in seconds, so the tick count is seconds × 10,000,000; for
                    // example, 3725 s becomes 1 h 2 min 5 s.
                    TimeSpan delayTimeHrMinSec = new TimeSpan(ticksValue);
                    StringBuilder sb = new StringBuilder();

                    // Days are folded into hours so the display never wraps at 24: 90000 s is 1
                    // day 1 h and prints as "25:00:00". Only hours below 10 get a leading zero, so
                    // 3725 s prints as "01:02:05".
                    if (delayTimeHrMinSec.Hours + delayTimeHrMinSec.Days * 24 < 10)
                    {
                        sb.Append(@"0");
                    }

                    sb.Append(delayTimeHrMinSec.Hours + delayTimeHrMinSec.Days * 24);
                    sb.Append(@":");
                    if (delayTimeHrMinSec.Minutes < 10)
                    {
                        sb.Append(@"0");
                    }
 
                    sb.Append(delayTimeHrMinSec.Minutes);

                    sb.Append(@":");
                    if (delayTimeHrMinSec.Seconds < 10)
                    {
                        sb.Append(@"0");
                    }
                    sb.Append(delayTimeHrMinSec.Seconds);
                    delayTime = sb.ToString();
                }

                // Written in every case, so switching to Normal resets the text to zero.
                txtStartModeDelayTime.Text = delayTime;
            }
        }

        /// <summary>
        /// Skipped when the saved model has the scheduler off. btnOk_Click calls this before
        /// UpdateSchedulerDisable, so this check sees the enable state from before the current
        /// click.
        /// </summary>
        private void UpdateSchedulerDelay()
        {
            if (!LoadTestObject.Scheduler.IsEnabledScheduler)
                return;

            // Checking stores DelayStart and parses the text again. Unchecking changes only the
            // type and leaves DelayInterval as it was.
            if (chkStartDelay.Checked)
            {
                _LTSchedulerData.SchedulersData.SchedulersStartMode.Type = SchedulerUI.SchedulerDataModel.StartModeType.DelayStart;
                StartModeDelayTimeChanged();
            }
            else // chkStartDelay.Checked == false
            {
                _LTSchedulerData.SchedulersData.SchedulersStartMode.Type = SchedulerUI.SchedulerDataModel.StartModeType.Normal;
            }

            // Reapplies the stored mode to the controls, so the text shows the normalized form of
            // what was parsed; for example, "90" is redisplayed as "00:01:30".
            StartMode = _LTSchedulerData.SchedulersData.SchedulersStartMode;

            // The hosting page must implement ISchedulerHolder; otherwise the cast throws
            // InvalidCastException.
            ISchedulerHolder _schedulerHolderPage = (ISchedulerHolder)Page;
            _schedulerHolderPage.SchedulerInfoObj.RaiseOnUpdateStartModeEvent();
        }

        /// <summary>
        /// Parses "h:m:s", "m:s" or "s" into seconds, and TimeSpan carries over large parts, so
        /// "1:75" is 60 + 75 = 135 s. Any other number of parts stores 0, and int.Parse throws
        /// FormatException on an empty or non-numeric part.
        /// </summary>
        private void StartModeDelayTimeChanged()
        {
            string[] strArr = txtStartModeDelayTime.Text.Split(new char[] { ':' });
            // convert into seconds
            int h = 0;
            int m = 0;
            int s = 0;

            switch (strArr.Length)
            {
                case 1 :
                    s = int.Parse(strArr[0]);
                    break;
                case 2:
                    m = int.Parse(strArr[0]);
                    s = int.Parse(strArr[1]);
                    break;
                case 3:
                    h = int.Parse(strArr[0]);
                    m = int.Parse(strArr[1]);
                    s = int.Parse(strArr[2]);
                    break;
            }
            TimeSpan timeSpan = new TimeSpan(h, m, s);

            _LTSchedulerData.SchedulersData.SchedulersStartMode.DelayInterval = (int)timeSpan.TotalSeconds;
        }

        #endregion

        #region StopWhenEnds

        /// <summary>
        /// Goal-oriented scenarios force the value and write it to the model at once, without
        /// waiting for OK. Otherwise the saved value is shown, editable only while
        /// chkEnableScheduler is checked, which InitSchedulerDisable sets earlier in InitPageUI.
        /// </summary>
        private void InitStopWhenSchedulerEnds()
        {
            if (!LoadTestObject.IsGoalOrientedScenario)
            {
                chkStopWhenSchedulerEnds.Checked = LoadTestObject.LT.StopLTWhenSchedulerEnds;
                chkStopWhenSchedulerEnds.Enabled = chkEnableScheduler.Checked;
            }
            else
            {
                chkStopWhenSchedulerEnds.Checked = GoalSchedulerStopWhenUnreachable();
                LoadTestObject.LT.StopLTWhenSchedulerEnds = chkStopWhenSchedulerEnds.Checked;
                _logger.Debug(()=>string.Format("InitStopWhenSchedulerEnds(). chkStopWhenSchedulerEnds.Checked: {0}", chkStopWhenSchedulerEnds.Checked));
            }
        }

        private void UpdateStopWhenSchedulerEnds()
        {
            LoadTestObject.LT.StopLTWhenSchedulerEnds = chkStopWhenSchedulerEnds.Checked;
        }

        #endregion

        #region WaitForAllGroupsToInitialize

        private void InitWaitForAllGroupsToInitialize()
        {
            /*
             * Wait For All Groups To Initialize related to active manual scheduler && duration manual scheduler type
             * So the next logic will set its state respectively
             */

            if (LoadTestObject.Scheduler.IsEnabledScheduler && _LTSchedulerData.ActiveManualSchedulerType == SchedulerUI.SchedulerDataModel.ManualSchedulerType.Duration)
            {
                chkWaitForAllGroupToInitialize.Enabled = true;
                chkWaitForAllGroupToInitialize.Checked = _LTSchedulerData.ActiveManualScheduler.GroupsScheduler.IsInitAllBeforeStart;
                // Stores the initial value in the hidden field so
                // UpdateWaitForAllGroupToInitialize can tell whether the user changed it.
                hidWaitForAllGroupsToInit.Value = chkWaitForAllGroupToInitialize.Checked.ToString();
            }
            else
            {
                chkWaitForAllGroupToInitialize.Checked = false;
                chkWaitForAllGroupToInitialize.Enabled = false;

                chkWaitForAllGroupToInitialize.ToolTip = CheckBoxWaitForAllGroupsToInitTooltip;
            }
        }

        /// <summary>
        /// Raises RaiseOnInitGroupsChanged only when the box differs from the hidden field's
        /// initial value, and does not write IsInitAllBeforeStart itself. A missing or unparsable
        /// hidden value counts as false, so a checked box with an empty hidden field raises true.
        /// </summary>
        private void UpdateWaitForAllGroupToInitialize()
        {
            if (_LTSchedulerData.ActiveManualSchedulerType != SchedulerUI.SchedulerDataModel.ManualSchedulerType.Duration)
                return; // current scheduler type doesn't support this script

            bool isInitAllBeforeStartPreviousValue;
            if (!Boolean.TryParse(hidWaitForAllGroupsToInit.Value, out isInitAllBeforeStartPreviousValue))
                isInitAllBeforeStartPreviousValue = false;

            if (chkWaitForAllGroupToInitialize.Checked != isInitAllBeforeStartPreviousValue)
            {
                ISchedulerHolder _schedulerHolderPage = (ISchedulerHolder)Page;
                _schedulerHolderPage.SchedulerInfoObj.RaiseOnInitGroupsChanged(chkWaitForAllGroupToInitialize.Checked);
            }
        }

        #endregion

        #region Pause Scheduler

        private void InitPauseScheduler()
        {
            chkPauseScheduler.Enabled = LoadTestObject.Scheduler.IsEnabledScheduler;
            // Checked only when the scheduler is enabled and the model flag is set, so a disabled
            // scheduler always shows this box unchecked.
            chkPauseScheduler.Checked = LoadTestObject.Scheduler.IsEnabledScheduler
                                        && LoadTestObject.LT.PauseSchedulerBeforeStart;
        }

        private void UpdatePauseScheduler()
        {
            // Saves the box state whether or not the box is enabled.
            LoadTestObject.LT.PauseSchedulerBeforeStart = chkPauseScheduler.Checked;
        }

        #endregion

        #region Start Scheduler or Not
    
        /// <summary>
        /// Goal-oriented scenarios lock every scheduler control in this panel and force the stop
        /// option. The enable box is then filled from the model in all cases.
        /// </summary>
        private void InitSchedulerDisable()
        {
            if (LoadTestObject.IsGoalOrientedScenario)
            {
                chkEnableScheduler.Enabled = false;
                chkStartDelay.Enabled = false;
                txtStartModeDelayTime.Enabled = false;
                chkPauseScheduler.Enabled = false;
                chkStopWhenSchedulerEnds.Checked = GoalSchedulerStopWhenUnreachable();
                chkStopWhenSchedulerEnds.Enabled = false;

                // The Guid key makes each registration unique, so the script is never dropped as a
                // duplicate. The script restyles the stop checkbox's label with the
                // disabled-unchecked image.
                if(!chkStopWhenSchedulerEnds.Checked)
                    ScriptManager.RegisterStartupScript(this, this.GetType(), Guid.NewGuid().ToString(), "$($('[for=ctl00_PageContent_SchedulerOptionsPopup_chkStopWhenSchedulerEnds]').children()[0]).css('background', 'url(/loadtest/Images/SVG/Disabled/disabled_checkbox_unchecked.svg)');", true);

                _logger.Debug(()=>string.Format("InitSchedulerDisable(). chkStopWhenSchedulerEnds.Checked: {0}", chkStopWhenSchedulerEnds.Checked));
            }

            chkEnableScheduler.Checked = LoadTestObject.Scheduler.IsEnabledScheduler;
        }

        /// <summary>
        /// Returns true in every case; goal-oriented paths use it as the forced stop-when-ends
        /// value.
        /// </summary>
        private bool GoalSchedulerStopWhenUnreachable()
        {
            return true;
        }

        private void UpdateSchedulerDisable()
        {
            // Following is done to prevent an infinite loop,
            // because whenever LT.IsSchedulerEnabled gets set it calls the Scheduler_SchedulingChanged event handler which calls UpdateLTSchedulerOptions function.
            if (chkEnableScheduler.Checked != LoadTestObject.Scheduler.IsEnabledScheduler)
            {
                LoadTestObject.Scheduler.IsEnabledScheduler = chkEnableScheduler.Checked;

                ISchedulerHolder _schedulerHolderPage = (ISchedulerHolder)Page;
                // The panel is refreshed only on a real change, together with the model write
                // above.
                _schedulerHolderPage.UpdateSchedulerPanel(chkEnableScheduler.Checked);
            }
        }

        #endregion

        #region OK Cancel


        /// <summary>
        /// Save order matters: UpdateSchedulerDelay and UpdateWaitForAllGroupToInitialize run
        /// before UpdateSchedulerDisable, so they see the enable state from before this click.
        /// UpdateDoNotChagneThinkTime runs for every scenario type.
        /// </summary>
        protected void btnOk_Click(object sender, EventArgs e)
        {
            UpdateSchedulerDelay();
            UpdateWaitForAllGroupToInitialize();
            UpdatePauseScheduler();
            UpdateSchedulerDisable();
            UpdateIPSpoofer();
            UpdateStopWhenSchedulerEnds();
            UpdateMaxConcurrentVusers();
            UpdateCollateVuserLogs();
            UpdateDisableDefultMonitors();
            UpdateDoNotChagneThinkTime();
        }

        protected void btnRefreshSchedulerOptions_Click(object sender, EventArgs e)
        {
            // Refills every control from the model, discarding unsaved edits.
            InitPageUI();
        }
        
        #endregion

        #region Init 

        /// <summary>
        /// Order matters: InitSchedulerDisable sets chkEnableScheduler before
        /// InitStopWhenSchedulerEnds reads it. InitDoNotChangeThinkTimeMonitors runs last, so its
        /// stop value is the final one in goal-oriented scenarios.
        /// </summary>
        private void InitPageUI()
        {
            InitSchedulerDelay();
            InitWaitForAllGroupsToInitialize();
            InitPauseScheduler();
            InitSchedulerDisable();
            InitIPSpoofer();
            InitStopWhenSchedulerEnds();
            InitMaxConcurrentVusersSetting();
            InitCollateVuserLogs();
            InitDisableDefaultMonitors();
            InitDoNotChangeThinkTimeMonitors();
        }
        #endregion

        #region IP Spoofer

        private void InitIPSpoofer()
        {
            _chkEnableIPSpoofer.Checked = LoadTestObject.LT.UseIPSpoofing;
        }

        private void UpdateIPSpoofer()
        {
            LoadTestObject.LT.UseIPSpoofing = _chkEnableIPSpoofer.Checked;
        }
        #endregion

        #region MaxConcurrentVusers

        private void InitMaxConcurrentVusersSetting()
        {
            chkMaxConcurrentVusers.Attributes.Add("onclick", "onMaxConcurrentVusersClicked()");
            // A null MaxConcurrentVusers means no limit and is shown unchecked.
            if (LoadTestObject.LT.MaxConcurrentVusers != null)
            {
                chkMaxConcurrentVusers.Checked = true;
                txtMaxConcurrentVusers.Text = LoadTestObject.LT.MaxConcurrentVusers.ToString();
            }
            else
            {
                chkMaxConcurrentVusers.Checked = false;
                // init to the real value, when checkbox is checked by the user, this value is used
                txtMaxConcurrentVusers.Text = LoadTestObject.GroupsData.TotalVusersInGroupsByScenario.ToString();
            }
            txtMaxConcurrentVusers.Enabled = chkMaxConcurrentVusers.Checked;
        }

        /// <summary>
        /// Unparsable text falls back to the scenario total; for example, "abc" with 50 Vusers in
        /// groups stores 50. An unchecked box clears the limit to null.
        /// </summary>
        private void UpdateMaxConcurrentVusers()
        {
            if (chkMaxConcurrentVusers.Checked)
            {
                int n;
                if (!int.TryParse(txtMaxConcurrentVusers.Text, out n))
                {
                    n = LoadTestObject.GroupsData.TotalVusersInGroupsByScenario;
                }
                LoadTestObject.LT.MaxConcurrentVusers = n;
            }
            else
            {
                LoadTestObject.LT.MaxConcurrentVusers = null;
            }
        }

        #endregion

        #region private void InitCollateVuserLogs()
        private void InitCollateVuserLogs()
        {
            chkCollateVuserLogs.Checked = LoadTestObject.LT.CollateVuserLogs;
        }

        private void UpdateCollateVuserLogs()
        {
            LoadTestObject.LT.CollateVuserLogs = chkCollateVuserLogs.Checked;
        }
        #endregion

        #region  DisableDefaultMonitors
        private void InitDisableDefaultMonitors()
        {
            chkDisableDefaultMonitors.Checked = LoadTestObject.LT.DisableDefaultMonitors;
        }
        #endregion


        #region  InitDoNotChangeThinkTimeMonitors
        /// <summary>
        /// Only goal-oriented scenarios read the think-time flag, by loading the goal scheduler
        /// into a new request object. Like InitStopWhenSchedulerEnds, this method also forces the
        /// stop option and saves it to the model.
        /// </summary>
        private void InitDoNotChangeThinkTimeMonitors()
        {
            if (LoadTestObject.IsGoalOrientedScenario)
            {
                chkDoNotChangeThinkTime.Enabled = true;
                var GOSSchedulerObj = new IXVEVO.PC.API.Model.REST_Entities.Request.GoalScheduler();
                GOSSchedulerXMLGeneration.GetGOSScheduler(GOSSchedulerObj, this.LoadTestObject);
                chkDoNotChangeThinkTime.Checked = GOSSchedulerObj.DoNotChangeScriptThinkTime.Value;
                chkStopWhenSchedulerEnds.Checked = GoalSchedulerStopWhenUnreachable();
                LoadTestObject.LT.StopLTWhenSchedulerEnds = chkStopWhenSchedulerEnds.Checked;
                _logger.Debug(() => string.Format("InitDoNotChangeThinkTimeMonitors(). chkStopWhenSchedulerEnds.Checked: {0}", chkStopWhenSchedulerEnds.Checked));
            }
        }
        #endregion

        #region private void UpdateDisableDefultMonitors()
        private void UpdateDisableDefultMonitors()
        {
            LoadTestObject.LT.DisableDefaultMonitors = chkDisableDefaultMonitors.Checked;
            // Logs the value read back from the model after the write.
            _logger.Debug(()=>string.Format("UpdateDisableDefultMonitors(). LoadTestObject.LT.DisableDefaultMonitors: {0}", LoadTestObject.LT.DisableDefaultMonitors));
        }
        #endregion

        #region private void UpdateDoNotChagneThinkTime ()
        /// <summary>
        /// Runs for every scenario type. It loads the goal scheduler from LoadTestObject, replaces
        /// only DoNotChangeScriptThinkTime with the box state, and writes the object back.
        /// </summary>
        private void UpdateDoNotChagneThinkTime ()
        {
            var GOSSchedulerObj = new IXVEVO.PC.API.Model.REST_Entities.Request.GoalScheduler();
            GOSSchedulerXMLGeneration.GetGOSScheduler(GOSSchedulerObj, this.LoadTestObject);
            GOSSchedulerObj.DoNotChangeScriptThinkTime = chkDoNotChangeThinkTime.Checked;
            GOSSchedulerXMLGeneration.SetGOSScheduler(GOSSchedulerObj, this.LoadTestObject, true);
        }
        #endregion
    }
}
