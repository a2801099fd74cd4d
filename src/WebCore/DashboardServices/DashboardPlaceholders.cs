// Placeholders for types of parts not in the build yet that the dashboard services name: remove each when its own file joins the build.
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation.Api;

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
