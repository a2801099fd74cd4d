// Stand-in namespaces that the legacy virtual-hosts page imports and that hold nothing it uses.
namespace IXVEVO.PC.Model.API { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.DataAPI.Model { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.DataAPI.Presentation.Conventions { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.PC_Admin.Presentation { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.LTOM.Model.DesignViewConfigurationData { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Common.ExtEvent.Update { internal static class NamespaceAnchor { } }
namespace Infragistics.Documents.Excel { internal static class NamespaceAnchor { } }
