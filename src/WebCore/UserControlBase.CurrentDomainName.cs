/*
 * Gives the current sign-on context's domain, or null when there is no context.
 */
using IXVEVO.PC.Security.SSO;

namespace IXVEVO.PC.Web.UI
{
	public partial class UserControlBase
	{
		public string CurrentDomainName
		{
			get { return AppContext.Current == null ? null : AppContext.Current.Domain; }
		}
	}
}
