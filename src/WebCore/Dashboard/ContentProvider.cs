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
	/// <summary>The downloads view's content, from another area of the product: an empty placeholder here (the client applications' setups are not part of this site).</summary>
	public class DownloadsControl : System.Web.UI.UserControl
	{
	}
}
