// Namespaces of the trending engine that the trend pages import and from which they use nothing.
namespace IXVEVO.PC.Trending.Business.DataProvider { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Trending.Business.DataRunConvertor { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Trending.Business.DataSaver { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Trending.Presentation.Helper { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Trending.Presentation.Handlers { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.BL.BusinessCommon { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.BL.RuntimeSettings { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.BL.PublishingRuns { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.BL.TimeSlots { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.Model.Snapshot { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Common.Helper.JSON { internal static class NamespaceAnchor { } }
