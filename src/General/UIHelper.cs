/*
 * Adds Control extension methods that run a JavaScript block on the client, including a fixed call
 * to changeWasMade().
 */
using System;
using System.Web.UI;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.General
{
	internal static class UIHelper
	{
		#region Consts

		private const string CHANGE_WAS_MADE_JS_CALL = "changeWasMade();";

		#endregion Consts

		#region Extension methods

		public static void UpdateWasMade(this Control control)
		{
			control.ExecuteJavascriptBlock(CHANGE_WAS_MADE_JS_CALL);
		}

		public static void ExecuteJavascriptBlock(this Control control, string jsBlock)
		{
			// A fresh GUID key is used each time, so repeated calls in one request each register
			// their block instead of being merged. The final true tells ScriptManager to wrap the
			// block in script tags.
			ScriptManager.RegisterClientScriptBlock(control, control.GetType(), Guid.NewGuid().ToString(), jsBlock, true);
		}

		#endregion Extension methods
	}
}
