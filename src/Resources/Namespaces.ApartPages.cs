// Site namespaces that the pages built apart import and that hold nothing they use; each would hide a namespace of the same last name from the site assembly's code (UserSite.API hides IXVEVO.PC.API, Web.BL hides IXVEVO.PC.BL).
// The run-time scheduler's grid names the scheduler library's data model namespace by its last name, and its graph the selection bare.
global using SchedulerDataModel = SchedulerUI.SchedulerDataModel;
global using SelectionState = SchedulerUI.SchedulerDataModel.SelectionState;
namespace IXVEVO.PC.Web.UI.UserSite.Online.Panels.OnlineResultsPanel.Runtime { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs.HelperClasses { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.BL { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.API { internal static class NamespaceAnchor { } }
