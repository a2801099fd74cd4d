using System;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
	/// <summary>
	/// Summary description for WhatsNew.
	/// </summary>
	public partial class WhatsNew : System.Web.UI.UserControl
	{
		#region Protected methods
		
		/// <summary>
		/// No server-side logic runs on load.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e)
		{
		}
		#endregion

	}
}
