// Namespaces that the site's files import with "using" but from which they use nothing: C# needs each to exist.
namespace IXVEVO.PC.Web.UI.DataBinding { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.Grids { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.Uitilities { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.AGCS { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.Administration { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.Constants { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.Controls { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls.TestTree { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.ManageProject.Controls { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.Monitors { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.TestCreationWizard { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.TestCreationWizard.UserUtils { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.ProjectManager { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.ResourcesPC { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.Utilities { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.WebControls { internal static class NamespaceAnchor { } }
