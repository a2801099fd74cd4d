// Stand-in namespaces that the run-time scheduler dialog imports.
namespace IXVEVO.PC.LT.Model.DataBase { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Trending.Model { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.LTOM.LoadTestUtilities { internal static class NamespaceAnchor { } }
namespace SchedulerUI.Graph { internal static class NamespaceAnchor { } }
