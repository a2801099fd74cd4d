using System;
using System.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.WebControls
{
	/// <summary>An image button that is disabled when the signed-in user may not do its Permissions on its Entity.</summary>
	public class AuthorizationlmageButton : ImageButton
	{
		public string Entity { get; set; }
		public string Permissions { get; set; }

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			if (!UserSite.Authorization.IsAllowed(Entity, Permissions))
				Enabled = false;
		}
	}
}
