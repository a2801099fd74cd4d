using IXVEVO.PC.Web.UI.UserSite;

namespace IXVEVO.PC.Web.UI.Personalization
{
	/// <summary>Settings a user keeps for all entities alike (the Global aspect of the user's general settings).</summary>
	public enum GlobalDataKeys
	{
		NoiseScripts
	}

	public static class GlobalPersonalization
	{
		/// <summary>The user's global value, or null when none was saved.</summary>
		public static string GetGloablValue(this UserPersonalization settings, GlobalDataKeys key)
		{
			TypedSession.UsProvider.LoadUserSettings(settings, Aspects.Global);
			return settings.GetAspectValue(Aspects.Global, key.ToString());
		}

		/// <summary>Saves the user's global value at once.</summary>
		public static void SetGlobalValue(this UserPersonalization settings, GlobalDataKeys key, string value)
		{
			settings.SetAspectValue(Aspects.Global, key.ToString(), value);
			TypedSession.UsProvider.SaveUserSettings(settings);
		}
	}
}
