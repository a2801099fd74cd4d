// Stand-in for the load-testing server: namespaces that the online scheduler dialog imports and takes nothing from.
namespace IXVEVO.PC.Trending.Model { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.LT.Model.DataBase { internal static class NamespaceAnchor { } }
namespace SchedulerUI.Graph { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.LTOM.LoadTestUtilities { internal static class NamespaceAnchor { } }
