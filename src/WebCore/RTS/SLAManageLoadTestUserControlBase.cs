using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest;

namespace IXVEVO.PC.Web.UI.UserSite.SLA
{
	/// <summary>Base of the SLA wizard's steps: the wizard page that hosts them.</summary>
	public class SLAManageLoadTestUserControlBase : ManageLoadTestUserControlBase
	{
		protected SLAWizard Wizard
		{
			get { return (SLAWizard)Page; }
		}
	}
}
