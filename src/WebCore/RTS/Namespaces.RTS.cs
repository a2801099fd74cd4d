// SEV/AddServicesSimulationProjectDialog imports IXVEVO.LT.Exception and uses nothing from it. Declared here, in the
// site's assembly, because in the server stand-in's assembly that namespace would hide System.Exception from its IXVEVO.LT code.
namespace IXVEVO.LT.Exception { internal static class NamespaceAnchor { } }
