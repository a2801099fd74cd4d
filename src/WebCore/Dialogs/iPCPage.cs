using System;
using System.Web.UI;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.UI;
using IXVEVO.PC.Web.UI.UserSite;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.Presentation.Common
{
	/// <summary>
	/// Base class of the dashboard's pages and dialogs: the session presenter, the signed-in user
	/// and the toolbar and skin helpers.
	/// </summary>
	public class iPCPage : UserSettingsPageBase
	{
		/// <summary>The session's presenter (kept in the session under TypedSession.iPCPresenterKey).</summary>
		public IPresenter Presenter
		{
			get { return IXVEVO.PC.Web.UI.UserSite.TypedSession.iPCPresenter; }
		}

		public string CurrentUserName
		{
			get { return ApplicationContext == null ? null : ApplicationContext.UserName; }
		}

		public void RegisterTelerikSkin(Type controlType)
		{
			TelerikSkinManagerUtility.RegisterTelerikSkin(this, controlType);
		}

		public void RegisterTelerikSkin(Type controlType, string skin)
		{
			TelerikSkinManagerUtility.RegisterTelerikSkin(this, controlType, skin);
		}

		protected void SetImage(RadToolBarItem item, string imageUrl)
		{
			item.ImageUrl = imageUrl;
		}

		/// <summary>The button is enabled when the state allows it and the user has the permission.</summary>
		protected void SetToolBarButtonState(RadToolBarItem button, bool isEnabled, bool isAllowed, string imageUrl)
		{
			ToolBarButtonState.Set(button, null, isEnabled, isAllowed, imageUrl);
		}
	}

	/// <summary>Shared by the pages' and the views' SetToolBarButtonState.</summary>
	internal static class ToolBarButtonState
	{
		/// <summary>A disabled button shows the tooltip that says why, when one is given, and drops it once enabled.</summary>
		public static void Set(RadToolBarItem button, string disabledToolTip, bool isEnabled, bool isAllowed, string imageUrl)
		{
			button.Enabled = isEnabled && isAllowed;
			button.ImageUrl = imageUrl;
			if (!string.IsNullOrEmpty(disabledToolTip))
				button.ToolTip = button.Enabled ? "" : disabledToolTip;
		}
	}
}
