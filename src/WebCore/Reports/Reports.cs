using System.Collections.Generic;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Cloud;

namespace IXVEVO.PC.Web.UI.UserSite.Reports.Cloud
{
	/// <summary>The cloud usage reports that Reports/UsageReports.aspx shows (its "name" query value).</summary>
	public enum CloudReport
	{
		CreditsByType,
		AccountsUsage,
		Utilization,
		Operations
	}
}

namespace IXVEVO.PC.Web.UI.UserSite.Reports.Cloud.CloudOperations
{
	/// <summary>The grids' data: the server's cloud audit, queried with the grid's filter.</summary>
	public partial class Operations
	{
		private IList<ICloudAuditOperations> PopulateOperationData(Filter filter)
		{
			return BLRegistry.Resolve<ICloudAuditBL>().GetOperations(filter);
		}

		private IList<ICloudAuditHost> PopulateHostsData(Filter filter)
		{
			return BLRegistry.Resolve<ICloudAuditBL>().GetHosts(filter);
		}

		private IList<ICloudAuditHostUsage> PopulateHostsUsageData(Filter filter)
		{
			return BLRegistry.Resolve<ICloudAuditBL>().GetHostUsage(filter);
		}
	}
}

namespace IXVEVO.PC.Web.Presentation.Common
{
	public partial class iPCPersistPage
	{
		/// <summary>A new session presenter: the selections before are dropped, the client's size is kept.</summary>
		public void ClearPresenter()
		{
			var clientHeight = Presenter.GetDashboardPresenter().ClientHeight;
			var clientWidth = Presenter.GetDashboardPresenter().ClientWidth;
			Session[IXVEVO.PC.Web.UI.UserSite.TypedSession.iPCPresenterKey] = new Impl.Presenter();
			Presenter.GetDashboardPresenter().ClientHeight = clientHeight;
			Presenter.GetDashboardPresenter().ClientWidth = clientWidth;
		}

		/// <summary>Reads the user's perspectives again.</summary>
		protected void LoadUserTemplates()
		{
			_pcWebItemHelper = null;
			LoadUserSettings(IXVEVO.PC.Web.UI.Personalization.Aspects.General);
		}
	}
}
