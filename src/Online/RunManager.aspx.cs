using System;
using System.Web;
using IXVEVO.PC.Online.PresentationModel;

namespace IXVEVO.PC.Web.UI.UserSite.Online
{
	/// <summary>The legacy server-side dashboard of a running test (?runId=): hands the run's presenter to the run manager control before the control loads.</summary>
	public class RunManager : PageBase
	{
		protected RunManagerCntrl RunManagerControl;

		protected void Page_Load(object sender, EventArgs e)
		{
			int runId;
			int.TryParse(Request.QueryString["runId"], out runId);
			var presenter = PresenterManager.GetMainPresenter(runId);
			if (presenter == null)
				throw new HttpException(404, string.Format("Run {0} is not running.", runId));
			RunManagerControl.SetPresenters(presenter);
		}
	}
}
