namespace IXVEVO.PC.Web.UI.ContentProvider
{
	public partial class DocsManager
	{
	}

	public partial class ProjectWallDocsProvider
	{
	}
}
namespace IXVEVO.PC.Web.UI.UserSite.Downloads
{
	public class DownloadsControl : System.Web.UI.UserControl
	{
	}
}
