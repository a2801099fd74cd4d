using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.Presentation.Common;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation
{
	/// <summary>
	/// Base class of the dashboard's views: the hosting page, the view height, the permissions that
	/// the client script reads and the toolbar helpers.
	/// </summary>
	public abstract partial class iPCViewControl : UserControlBase
	{
		/// <summary>The dashboard page that hosts the view, or null when another page hosts it.</summary>
		protected Default IPC
		{
			get { return Page as Default; }
		}

		/// <summary>The page that hosts the view, or null when it is not one of the dashboard's pages.</summary>
		protected iPCPage ParentPage
		{
			get { return Page as iPCPage; }
		}

		/// <summary>The height that the browser gave the dashboard, in pixels.</summary>
		protected int ViewHeight
		{
			get { return UserSite.TypedSession.iPCPresenter.GetDashboardPresenter().ClientHeight; }
		}

		/// <summary>Writes the view's presenter's permissions as the script object "permissions_&lt;ClientID&gt;".</summary>
		protected void RegisterPermissions()
		{
			var presenter = GetType().GetProperty("Presenter");
			var value = presenter == null ? null : presenter.GetValue(this, null);
			var permissions = value == null ? null : presenter.PropertyType.GetProperty("Permissions") ?? value.GetType().GetProperty("Permissions");
			var script = string.Format("var permissions_{0} = {1};", ClientID,
				new JavaScriptSerializer().Serialize(permissions == null ? null : permissions.GetValue(value, null)));
			ScriptManager.RegisterStartupScript(Page, GetType(), "permissions_" + ClientID, script, true);
		}

		/// <summary>Shows the panel that covers the view while the view has nothing to show.</summary>
		protected void HandlerEnableView(bool isEnabled, Panel disabledPanel)
		{
			disabledPanel.Visible = !isEnabled;
		}

		protected void SetToolBarButtonState(RadToolBarItem button, bool isAllowed, string imageUrl)
		{
			ToolBarButtonState.Set(button, null, true, isAllowed, imageUrl);
		}

		protected void SetToolBarButtonState(RadToolBarItem button, bool isEnabled, bool isAllowed, string imageUrl)
		{
			ToolBarButtonState.Set(button, null, isEnabled, isAllowed, imageUrl);
		}

		protected void SetToolBarButtonState(RadToolBarItem button, string disabledToolTip, bool isAllowed, string imageUrl)
		{
			ToolBarButtonState.Set(button, disabledToolTip, true, isAllowed, imageUrl);
		}

		protected void SetToolBarButtonState(RadToolBarItem button, string disabledToolTip, bool isEnabled, bool isAllowed, string imageUrl)
		{
			ToolBarButtonState.Set(button, disabledToolTip, isEnabled, isAllowed, imageUrl);
		}
	}
}
