// Placeholders for types of parts not in the build yet that the dashboard services name: remove each when its own file joins the build.
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation.Api;

namespace Services
{
	/// <summary>Placeholder for the online part's graphs service (Services/OnlineGraphsService.asmx.cs); the helpers log under its type.</summary>
	public class OnlineGraphsService : System.Web.Services.WebService
	{
	}

	/// <summary>Placeholder for the online part's helper (Services/OnlineGraphsService.cs) that restores a run view's saved layout; until it is built the view keeps its own.</summary>
	internal static class OnlineServiceHelper
	{
		internal static void ConfigurePresenter(IXVEVO.PC.Online.PresentationModel.Presenter.Presenter p, IRun currentRunData)
		{
		}
	}
}

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
	/// <summary>Placeholder for the dashboard page (PCWeb/Default.aspx.cs): the session's tasks view that the dashboard service reads.</summary>
	public partial class Default
	{
		public static ITasksPresenter TasksPresenter
		{
			get { return TypedSession.iPCPresenter.GetTasksPresenter(); }
		}
	}
}
