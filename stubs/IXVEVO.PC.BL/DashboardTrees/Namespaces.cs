// Namespaces that the dashboard's tree, topology and notification services import with "using" but from which they use nothing: C# needs each to exist.
namespace IXVEVO.LT.PCS.Timeslots { internal static class DashboardTreesNamespaceAnchor { } }
namespace IXVEVO.LT.PCS.Timeslots.DataClasses { internal static class DashboardTreesNamespaceAnchor { } }
namespace IXVEVO.PC.BL.Testplan { internal static class DashboardTreesNamespaceAnchor { } }
namespace IXVEVO.PC.BL.Testplan.QTP { internal static class DashboardTreesNamespaceAnchor { } }
namespace IXVEVO.PC.BL.Testplan.Services { internal static class DashboardTreesNamespaceAnchor { } }
namespace IXVEVO.PC.BL.Testplan.Services.Generation3 { internal static class DashboardTreesNamespaceAnchor { } }
namespace IXVEVO.PC.BL.Testplan.Tests { internal static class DashboardTreesNamespaceAnchor { } }
namespace IXVEVO.PC.Online.Presentation { internal static class DashboardTreesNamespaceAnchor { } }
namespace IXVEVO.PC.ACLIB { internal static class DashboardTreesNamespaceAnchor { } }
namespace HP_PC_Topology { internal static class DashboardTreesNamespaceAnchor { } }
namespace IXVEVO.PC.BL.Runs.Impl { internal static class DashboardTreesNamespaceAnchor { } }
namespace IXVEVO.PC.Web.Presentation.ViewModel { internal static class DashboardTreesNamespaceAnchor { } }
