// Namespaces that the dashboard's tree services import with "using" but from which they use nothing: C# needs each to exist.
namespace IXVEVO.PC.Web.UI.Services { internal static class DashboardTreesNamespaceAnchor { } }
