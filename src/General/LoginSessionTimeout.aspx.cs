/*
 * Its Page_Load is empty, so any work this page does comes from PageBase.
 */
using System;

namespace IXVEVO.PC.Web.UI.UserSite.General
{
	public class LoginSessionTimeout : PageBase
	{
		protected void Page_Load(object sender, EventArgs e)
		{
		}
	}
}
