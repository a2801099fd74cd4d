/*
 * Contract for an object that hosts a scheduler: it exposes SchedulerInfoObj read-only and offers
 * methods to update the graph legend, grid messages, container size, displayed name, graph action
 * buttons and panel enablement.
 */
using IXVEVO.PC.Web.LoadTest;
using SchedulerUI.SchedulerDataModel;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Workload.Api
{
    public interface ISchedulerHolder
    {
        SchedulerInfoObject SchedulerInfoObj { get; }
        void addGraphLegendItem(OneSeriesProps seriesProps);
        void UpdateGridTextMessages(ActionOperationStatus actionOperationStatus);
        void ClearGridErrorMessage();
        void ChangeListActionContainerSize();
        void UpdateSchedulerName(string name);
        void UpdateGraphActionButtons(bool isDeleteEnabled, bool isSplitEnabled);
        void UpdateSchedulerPanel(bool enabled);
    }
}
