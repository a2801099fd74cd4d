// Stand-in for the scheduler library's parts that the run-time scheduler dialog adds: the page's extra handlers and the run-time host request type.
using SchedulerUI.Events;

namespace SchedulerUI
{
	public partial interface ISchedulerUIManager
	{
		void RaiseClassicModeChanged(bool isClassic);
		void OnManualSchedulerTypeChanged(object sender, ManualSchedulerEventArgs e);
		void OnActiveGroupChanged(object sender, ActiveGroupChangedEventArgs e);
	}
}

namespace IXVEVO.PC.LT.Model
{
	public static partial class ODynamicHostRequestObject
	{
	}
}
