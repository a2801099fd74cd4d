// Namespaces that the report files import with "using" but from which they use nothing: C# needs each to exist.
namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Layout { internal static class ReportsAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.UserControls.Reports { internal static class ReportsAnchor { } }
namespace IXVEVO.PC.Web.UI.Panels { internal static class ReportsAnchor { } }
namespace IXVEVO.PC.Web.Presentation.Api.Common { internal static class ReportsAnchor { } }
namespace Telerik.Web.UI.HtmlChart { internal static class ReportsAnchor { } }
