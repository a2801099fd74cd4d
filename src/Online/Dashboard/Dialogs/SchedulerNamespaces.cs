// Built with the scheduler dialog apart from the site (SchedulerDialog.csproj): the dialog's graph imports IXVEVO.PC.Web.BL, which in the site's assembly would hide IXVEVO.PC.BL from the code in IXVEVO.PC.Web.UI; the dialog names two namespaces of its own that hold nothing it uses, and its grid names the scheduler library's data model by its last part.
global using SchedulerDataModel = SchedulerUI.SchedulerDataModel;

namespace IXVEVO.PC.Web.BL { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.Online.Panels.OnlineResultsPanel.Runtime { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs.HelperClasses { internal static class NamespaceAnchor { } }
