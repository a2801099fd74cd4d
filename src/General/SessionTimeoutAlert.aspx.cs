/*
 * On load, registers the two client scripts the session-timeout alert uses. The labels and buttons
 * declared for this page have no server-side handlers here.
 */
using System;
using Telerik.Web.UI;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.RemoteExceptions;
using IXVEVO.PC.Web.UI.UserSite.Controls;
using IXVEVO.PC.Licenses.ManageLicenses;
using System.Web.UI.WebControls;
using IXVEVO.PC.Platform.Common.Web.Security;
using System.Web.Security;

namespace IXVEVO.PC.Web.UI.UserSite.General
{
	public partial class SessionTimeoutAlert : PageBase
	{
		protected void Page_Load(object sender, EventArgs e)
		{
			// Registration is keyed by name, so the first argument identifies the include, and the
			// URL is resolved from the application root.
			PageHeaderManager.RegisterJavascriptInclude(this, "SessionTimeoutAlert.aspx.js", ResolveUrl("~/General/SessionTimeoutAlert.aspx.js"));
			PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
		}

		/// <summary>
		/// Declared but not called in the code shown here.
		/// </summary>
		private static IXVEVO.LT.Logger.ILTLogger _logger = IXVEVO.LT.Logger.LTLogger.GetLogger(typeof(SessionTimeoutAlert));
	}
}
