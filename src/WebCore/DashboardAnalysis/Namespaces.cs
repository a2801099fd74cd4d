// Namespaces that the dashboard's analysis views import with "using" but from which they use nothing: C# needs each to exist.
namespace IXVEVO.PC.Web.UI.Personalization.PersonalizationMetadata { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.Personalization.API_s { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.AdvancedOperations { internal static class NamespaceAnchor { } }
