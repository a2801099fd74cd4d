// Site namespaces that the trend files import and from which they use nothing.
namespace IXVEVO.PC.Web.UI.UserSite.Design.PAL { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.WebHandlers { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.Logic.Trending { internal static class NamespaceAnchor { } }
