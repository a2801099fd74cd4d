using IXVEVO.PC.Web.LoadTest.SEV;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest;

namespace IXVEVO.PC.Web.UI.UserSite.SEV
{
	/// <summary>
	/// Base of the services-simulation dialogs: they share one presenter per session, so what a dialog adds the
	/// configuration page shows. A dialog opened first starts it on the designed test.
	/// </summary>
	public class ServicesSimulationPageBase : ManageLoadTestBase
	{
		private const string PresenterKey = "ServicesSimulationPresenter";

		protected ServicesSimulationPresenter ServicesSimulationPresenter
		{
			get
			{
				var presenter = Session[PresenterKey] as ServicesSimulationPresenter;
				if (presenter == null && LoadTestObject != null)
					Session[PresenterKey] = presenter = new ServicesSimulationDesignTimePresenter(LoadTestObject.LT);
				return presenter;
			}
			set { Session[PresenterKey] = value; }
		}
	}
}
