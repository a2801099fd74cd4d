// Namespaces of the site that the dashboard's files import with "using" but from which they use nothing: C# needs each to exist.
namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Pages { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Helpers { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Controls { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation.Configuration { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.Popups { internal static class NamespaceAnchor { } }

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.UserControls
{
	/// <summary>The site's tab strip under the name the test-plan view gives it.</summary>
	public class TabStrip : UserSite.UserControls.TabStrip
	{
		/// <summary>The space left of the tabs (CSS length).</summary>
		public string MarginLeft
		{
			get { return CurrTabStrip.Style["margin-left"]; }
			set { CurrTabStrip.Style["margin-left"] = value; }
		}
	}
}
