using IXVEVO.PC.Web.UI.Personalization;

namespace IXVEVO.PC.Web.UI.UserSite
{
	/// <summary>A page that reads and writes the signed-in user's general settings.</summary>
	public class UserSettingsPageBase : PageBase
	{
		public UserPersonalization UserSettings
		{
			get { return UserSite.TypedSession.UserSettings; }
		}

		protected void LoadUserSettings(Aspects aspect)
		{
			UserSite.TypedSession.UsProvider.LoadUserSettings(UserSettings, aspect);
		}

		protected void SaveUserSettings()
		{
			UserSite.TypedSession.UsProvider.SaveUserSettings(UserSettings);
		}
	}
}
