// Declared in the site, not in the server stand-in: a namespace IXVEVO.LT.Exception inside the stand-in's assembly would hide System.Exception from its IXVEVO.LT.* code.
namespace IXVEVO.LT.Exception { internal static class NamespaceAnchor { } }
