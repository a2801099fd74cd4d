namespace IXVEVO.PC.Web.UI.ContentProvider
{
	public class DocsManager
	{
	}

	public class ProjectWallDocsProvider
	{
	}
}
namespace IXVEVO.PC.Web.UI.UserSite.Downloads
{
	public class DownloadsControl : System.Web.UI.UserControl
	{
	}
}
