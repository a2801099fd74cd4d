// Namespaces that the dashboard's analysis views import with "using" but from which they use nothing: C# needs each to exist.
namespace IXVEVO.PC.LTOM.Model.PAL { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.LTOM.DataModel.Presentation.Entities.PAL { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.LT.Design.Presentation.PAL { internal static class NamespaceAnchor { } }
