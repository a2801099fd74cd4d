// Built with the message page apart from the site (SchedulerDialog.csproj, whose assembly sees the site's internal resources that the page names): the page's alias names PageSettingsType inside a TypedSession of IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation; in the site's assembly that class would hide the site's TypedSession from the views that import that namespace. The page uses nothing of it.
namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation
{
	internal static class TypedSession
	{
		internal enum PageSettingsType
		{
		}
	}
}
