// Namespaces that production-analysis files import, or name in "using X = ..." aliases they never use; they live in the site, where they hide nothing (in the stand-in, IXVEVO.PC.Common.Exception would hide System.Exception and IXVEVO.PC.Web.Presentation.PAL would hide IXVEVO.PC.PAL).
namespace IXVEVO.PC.Web.Presentation.PAL.Layout { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Common.Exception { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Platform.Common.Cache { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.Presentation.Constants { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.PAL.PresentationModel.Model.Scenario.Constants { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.PAL.PresentationModel.PALConstants.Keys { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.Model.Api.DataSet { internal static class NamespaceAnchor { } }

namespace IXVEVO.PC.Web.UI.UserSite.UserControls
{
	/// <summary>The base of the run screen's and the workload's report pages (their parts give it its members).</summary>
	public partial class PersistPageBase
	{
	}
}
