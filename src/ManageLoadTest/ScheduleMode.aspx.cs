/*
 * Hosts two scheduler controls that share one scheduler data model taken from the current load
 * test. Page_Load hands the model to both controls, subscribes to the mode control's events, and
 * hooks client scripts to the page unload events. When the mode control reports a run mode, group,
 * or manual scheduler change, the model is handed back and the info control refreshes its mode
 * display. A saved scheduler name only refreshes the titles.
 */
using System;
using IXVEVO.PC.Web.UI.UserSite.Base;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class ScheduleMode : ManageLoadTestBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Both controls receive the same LTSchedulerData object, so changes made through one
            // are seen by the other.
            scheduleModeControl.SetSchedulerDataModel(LoadTestObject.Scheduler.LTSchedulerData);
            infoControl.SetSchedulerDataModel(LoadTestObject.Scheduler.LTSchedulerData);
            // Events
            scheduleModeControl.RunModeChanged += scheduleModeControl_RunModeChanged;
            // Subscriptions are redone on every load because the page object is rebuilt per
            // request, and they must exist before the control raises its postback events after
            // Page_Load.
            scheduleModeControl.GroupSchedulerSelected += scheduleModeControl_GroupSchedulerSelected;
            scheduleModeControl.OnActiveManualSchedulerModeChanged += scheduleModeControl_OnActiveManualSchedulerModeChanged;
            scheduleModeControl.OnManualSchedulerSelected += scheduleModeControl_OnManualSchedulerSelected;
            scheduleModeControl.OnSaveSchedulerName += schedulerInfoControl_OnSaveSchedulerName;

            PageHeaderManager.RegisterJavascriptInclude(this, "ScheduleMode.js", ResolveUrl("ScheduleMode.js"));
            // The body's unload hooks call client functions that the included ScheduleMode.js is
            // expected to supply.
            CurrentMaster.Body.Attributes["onbeforeunload"] = "onBeforeClose()";
            CurrentMaster.Body.Attributes["onunload"] = "onCloseSchedule()";
        }

        #region Events handlers

        protected void scheduleModeControl_RunModeChanged(object sender, SchedulerUI.Events.RunModeEventArgs e)
        {
            // Re-hands the current scheduler data to the control, then refreshes the info
            // control's mode display; the next three handlers repeat these two steps.
            scheduleModeControl.SetSchedulerDataModel(LoadTestObject.Scheduler.LTSchedulerData);
            infoControl.UpdateSchedulerMode();
        }

        protected void scheduleModeControl_GroupSchedulerSelected(object sender, SchedulerUI.Events.GroupSchedulerEventArgs e)
        {
            scheduleModeControl.SetSchedulerDataModel(LoadTestObject.Scheduler.LTSchedulerData);
            infoControl.UpdateSchedulerMode();
        }

        protected void scheduleModeControl_OnActiveManualSchedulerModeChanged(object sender, SchedulerUI.Events.SchedulerModeEventArgs e)
        {
            scheduleModeControl.SetSchedulerDataModel(LoadTestObject.Scheduler.LTSchedulerData);
            infoControl.UpdateSchedulerMode();
        }

        protected void scheduleModeControl_OnManualSchedulerSelected(object sender, SchedulerUI.Events.ManualSchedulerSelectedEventArgs e)
        {
            scheduleModeControl.SetSchedulerDataModel(LoadTestObject.Scheduler.LTSchedulerData);
            infoControl.UpdateSchedulerMode();
        }

        protected void schedulerInfoControl_OnSaveSchedulerName(object sender, SchedulerUI.Events.SaveSchedulerNameEventArgs e)
        {
            // A name change leaves the mode untouched, so only the titles are redrawn.
            scheduleModeControl.UpdateSchedulerTitles();
        }

        #endregion Events handlers
    }
}
