namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class ScheduleMode
    {
        protected global::SchedulerUI.ScheduleModeControl scheduleModeControl;
        protected global::SchedulerUI.SchedulerInfo infoControl;
    }
}
