/*
 * Keeps each user's settings for one entity as string key/value pairs grouped by aspect, and moves
 * them to and from the personalization store as JSON, one record per user, aspect and entity.
 * Loading an aspect creates its dictionary even when the store has nothing, so a later save writes
 * every aspect that was loaded or set. Loading merges stored pairs into the values already held
 * rather than replacing them. User names are lowercased on both load and save, so records match
 * whatever case the name arrives in.
 */
using System;
using System.Collections.Generic;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Personalizations;
using IXVEVO.PC.Web.Data.Fetchers;
using Newtonsoft.Json;

namespace IXVEVO.PC.Web.UI.Personalization
{
	/// <summary>The groups of user settings; each aspect is loaded and saved as one unit.</summary>
	public enum Aspects
	{
		AspectsRegistry,
		ConfigureMeasurements,
		FilterControl,
		General,
		Global,
		HostPage,
		HostsGrid,
		LabUserSettings,
		Monitor,
		OfflineGraph,
		OnlineGraph,
		PAL,
		PALWorkloadView,
		PAL_ReportSelection,
		Polling,
		PrintSettings,
		Reports,
		ReportsFilter,
		Runs,
		SLA,
		Scheduler,
		SwitchPerspective,
		Tab,
		TemplateData,
		Trend,
		Trend_Page,
		TrendReports,
		TrendsI,
		TrendsI18N,
		UserPreferences,
		UserSite
	}

	/// <summary>One user's settings for one entity (-1: the user's general settings), as key/value pairs per aspect.</summary>
	[Serializable]
	public class UserPersonalization
	{
		/// <summary>
		/// An aspect gets an entry here only through a load or a set; reading a value never adds
		/// one.
		/// </summary>
		private readonly Dictionary<Aspects, Dictionary<string, string>> _aspects = new Dictionary<Aspects, Dictionary<string, string>>();

		public UserPersonalization(string userName, int entityId)
		{
			UserName = userName;
			EntityId = entityId;
		}

		public string UserName { get; private set; }

		public int EntityId { get; private set; }

		/// <summary>The value, or null when the aspect has none under that key.</summary>
		public string GetAspectValue(Aspects aspect, string key)
		{
			Dictionary<string, string> values;
			string value;
			// A read alone leaves the aspect out of LoadedAspects, so SaveUserSettings will not
			// write it.
			return _aspects.TryGetValue(aspect, out values) && values.TryGetValue(key, out value) ? value : null;
		}

		public void SetAspectValue(Aspects aspect, string key, string value)
		{
			Values(aspect)[key] = value;
		}

		internal Dictionary<string, string> Values(Aspects aspect)
		{
			Dictionary<string, string> values;
			// Creating the dictionary on first use is also what puts the aspect in LoadedAspects
			// for saving.
			if (!_aspects.TryGetValue(aspect, out values))
				_aspects[aspect] = values = new Dictionary<string, string>();
			return values;
		}

		internal IEnumerable<Aspects> LoadedAspects
		{
			get { return _aspects.Keys; }
		}
	}

	/// <summary>Loads and saves user settings through the server's personalization store, one record per aspect.</summary>
	public class UserPersonalizationProvider
	{
		public void LoadUserSettings(UserPersonalization settings, Aspects aspect)
		{
			var record = new PersonalizationFetcher().Get(settings.UserName.ToLower(), aspect.ToString(), settings.EntityId);
			var values = settings.Values(aspect);
			if (record != null && !string.IsNullOrEmpty(record.Data))
			{
				// Stored pairs overwrite keys already held; keys held but not stored are kept.
				foreach (var pair in JsonConvert.DeserializeObject<Dictionary<string, string>>(record.Data))
					values[pair.Key] = pair.Value;
			}
		}

		public void SaveUserSettings(UserPersonalization settings)
		{
			var store = new PersonalizationFetcher();
			foreach (var aspect in settings.LoadedAspects)
			{
				var record = BLRegistry.Resolve<IPersonalization>();
				record.UserName = settings.UserName.ToLower();
				record.Path = aspect.ToString();
				record.EntityID = settings.EntityId;
				// Every loaded aspect is written in full, an empty one as {}.
				record.Data = JsonConvert.SerializeObject(settings.Values(aspect));
				store.Persist(record);
			}
		}
	}
}
