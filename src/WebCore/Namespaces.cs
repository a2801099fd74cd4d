// Namespaces that the site's files import with "using" but from which they use nothing: C# needs each to exist.
namespace IXVEVO.LT.Exception { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.Common { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.Uitilities { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.AGCS { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.Administration { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.Common.Messages.Utility { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.Controls { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls.TestTree { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.ManageProject.Controls { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.MonitorTemplates { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.Monitors { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.ProjectManager { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.Utilities { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.UserSite.Utils.LoadTestWizardHelpers { internal static class NamespaceAnchor { } }
namespace IXVEVO.PC.Web.UI.WebControls.Tools { internal static class NamespaceAnchor { } }
