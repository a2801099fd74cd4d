// Namespaces that the report files import with "using" but from which they use nothing: C# needs each to exist.
namespace IXVEVO.PC.Services.ReportingEx.Internal { internal static class ReportsAnchor { } }
namespace IXVEVO.PC.Services.ReportingEx.Web { internal static class ReportsAnchor { } }
namespace IXVEVO.PC.Web.Presentation.Api.ViewPresenters { internal static class ReportsAnchor { } }
namespace IXVEVO.PC.Web.Presentation.components { internal static class ReportsAnchor { } }
namespace IXVEVO.PC.Web.Presentation.Reports { internal static class ReportsAnchor { } }
namespace IXVEVO.PC.Web.Presentation.IO { internal static class ReportsAnchor { } }
namespace IXVEVO.PC.Web.Presentation.user { internal static class ReportsAnchor { } }
namespace IXVEVO.PC.Web.Presentation.Util { internal static class ReportsAnchor { } }
namespace IXVEVO.PC.Web.Presentation.Translation { internal static class ReportsAnchor { } }
namespace IXVEVO.PC.Web.Presentation.logging { internal static class ReportsAnchor { } }
namespace IXVEVO.PC.Web.Presentation.common { internal static class ReportsAnchor { } }
namespace IXVEVO.PC.Web.Model.UM { internal static class ReportsAnchor { } }
namespace IXVEVO.PC.Framework.Definitions { internal static class ReportsAnchor { } }
namespace IXVEVO.PC.API.Common.Model { internal static class ReportsAnchor { } }
