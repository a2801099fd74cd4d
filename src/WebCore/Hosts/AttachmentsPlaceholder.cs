namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Attachments
{
	/// <summary>
	/// The other half of PCWeb/Attachments/Attachments.ascx.cs, which the dashboard-dialogs part builds: it lets
	/// Scripts/ViewScript's field of this type compile before that file is in the build (drop it once it is).
	/// </summary>
	public partial class Attachments : System.Web.UI.UserControl
	{
	}
}
