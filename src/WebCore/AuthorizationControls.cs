using System;
using System.Web.UI.WebControls;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Authorization;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite
{
	/// <summary>A button that is disabled when the signed-in user may not do its Permissions on its Entity.</summary>
	public class AuthorizationButton : Button
	{
		public string Entity { get; set; }
		public string Permissions { get; set; }

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			if (!Authorization.IsAllowed(Entity, Permissions))
				Enabled = false;
		}
	}

	/// <summary>A toolbar button that is disabled when the signed-in user may not do its Permissions on its Entity.</summary>
	public partial class AuthorizationToolBarButton : RadToolBarButton
	{
		public string Entity { get; set; }
		public string Permissions { get; set; }

		/// <summary>Checked when the toolbar renders, after the page has set Entity and Permissions.</summary>
		public override bool Enabled
		{
			get { return base.Enabled && Authorization.IsAllowed(Entity, Permissions); }
			set { base.Enabled = value; }
		}
	}

	internal static class Authorization
	{
		/// <summary>A button that names no entity or permission is not restricted.</summary>
		public static bool IsAllowed(string entity, string permissions)
		{
			return string.IsNullOrEmpty(entity) || string.IsNullOrEmpty(permissions)
				|| BLRegistry.Resolve<IAuthorizationManager>().IsActionAllowed(entity, permissions);
		}
	}
}
