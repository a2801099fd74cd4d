using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using IXVEVO.PC.Security.SSO;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Personalizations;
using IXVEVO.PC.Web.Data.Fetchers;

namespace IXVEVO.PC.Web.UI.UserSite.General
{
	/// <summary>
	/// Helper class for persistent.
	/// </summary>
	public static class PersistentHelper
	{
		/// <summary>
		/// Persist presenter settings.
		/// </summary>
		/// <param name="val">Value.</param>
		/// <param name="key">Value persistent key.</param>
		/// <param name="entityID">Entity to persist UiMode.</param>
		public static void PersistPresenterSettings(string val, PersistencyKeys key, int entityID)
		{
			// Settings are stored under the entity id. The key embeds the same id, for example
			// "KEYNAME_42".
			PersistPresenterSettings(val, entityID, GenerateKey(key, entityID));
		}

		/// <summary>
		/// This method to set the UI mode.
		/// </summary>
		/// <param name="userName">To persist UiMode.</param>
		public static void PersistUserSettings(string val, PersistencyKeys key, string userName)
		{
			// User-level settings are stored with entity id (int)Mutual.Site, and the user name
			// goes into the key.
			PersistPresenterSettings(val, (int)Mutual.Site, GenerateKey(key, userName));
		}

		/// <summary>
		/// Persist presenter settings according to entity and frame type.
		/// </summary>
		/// <param name="val">Value.</param>
		/// <param name="entityID">Entity ID.</param>
		/// <param name="key">Value persistent key.</param>
		private static void PersistPresenterSettings(string val, int entityID, string key)
		{
			//Persist the ui mode
			IPersonalization tpd = BLRegistry.Resolve<IPersonalization>();
			tpd.Path = key;
			tpd.EntityID = entityID;
			// The user name is lowercased on both save and read, so lookups ignore case.
			tpd.UserName = AppContext.Current.UserName.ToLower();
            tpd.Data = val;

            // A new fetcher is created on every call, and no state is shared between calls.
            var personalisationRepository = new IXVEVO.PC.Web.Data.Fetchers.PersonalizationFetcher();
            personalisationRepository.Persist(tpd);
		}

		/// <summary>
		/// Get Presenter Data according to persisted key.
		/// </summary>
		/// <param name="key">Persisted key.</param>
		/// <param name="entityID">Entity ID.</param>
		/// <returns>presenter's data.</returns>
		private static string GetPresenterData(string key, int entityID)
		{
			IPersonalization tpd = new IXVEVO.PC.Web.Data.Fetchers.PersonalizationFetcher().Get(AppContext.Current.UserName.ToLower(), key, entityID);
			string data = string.Empty;
			// An absent record reads as an empty string, which GetPresenterSettings treats as
			// false.
			if (tpd != null)
			{
				data = tpd.Data;
			}
			return data;
		}

		/// <summary>
		/// Get persist value according to type.
		/// </summary>
		/// <param name="key">Value persistent key.</param>
		/// <param name="entityID">Entity ID.</param>
		/// <returns>Presenter value.</returns>
		public static bool GetPresenterSettings(PersistencyKeys key, int entityID)
		{
			string val = GetPresenterData(GenerateKey(key, entityID), entityID);
			// Only an empty or case-insensitive "false" value gives false. Any other text, such as
			// "0" or "no", gives true.
			return System.Convert.ToBoolean(val == string.Empty || val.ToLower() == "false" ? 0 : 1);
		}

		/// <summary>
		/// Generate key according to entityID and key base.
		/// </summary>
		/// <param name="key">Key base.</param>
		/// <param name="entityID">Entity ID</param>
		/// <returns>generated Key</returns>
		private static string GenerateKey(PersistencyKeys key, int entityID)
		{
			// An upper-cased enum name plus "_" plus the id, so entity 7 gives "NAME_7".
			return key.ToString().ToUpper() + "_" + entityID;
		}

		public static string GenerateKey(PersistencyKeys key, string userName)
		{
			// The user name is appended as given, without lowercasing.
			return key.ToString().ToUpper() + "_" + userName;
		}
	}
}
