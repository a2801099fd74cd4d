using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.Web.Presentation.Layout;
using IXVEVO.PC.Web.UI.Personalization;

namespace IXVEVO.PC.Web.Presentation.Common
{
	/// <summary>
	/// A dashboard page that keeps the user's settings: its own aspect, the perspectives
	/// (templates) with the test set each one shows, the user's perspectives, the last run
	/// settings and the web-part layout.
	/// </summary>
	public partial class iPCPersistPage : iPCPage
	{
		private const string USER_TEMPLATES_KEY = "UserTemplates";
		private PCWebItemHelper _pcWebItemHelper;

		/// <summary>The aspect of the user's settings that the page loads.</summary>
		protected virtual Aspects PageAspect
		{
			get { return Aspects.TemplateData; }
		}

		/// <summary>True when the page's web parts are shared by all users.</summary>
		public virtual bool IsGlobalPersonaliztion
		{
			get { return true; }
		}

		/// <summary>True when the page's aspect is kept in the user's general settings, not per perspective.</summary>
		protected virtual bool IsGlobalAspect
		{
			get { return false; }
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			LoadUserSettings(PageAspect);
			if (!IsGlobalAspect)
				IXVEVO.PC.Web.UI.UserSite.TypedSession.UsProvider.LoadUserSettings(IXVEVO.PC.Web.UI.UserSite.TypedSession.GetEntitySettings(Presenter.TemplateId), PageAspect);
		}

		/// <summary>The perspectives: the server's and the user's own.</summary>
		public PCWebItemHelper PCWebItemHelper
		{
			get
			{
				if (_pcWebItemHelper == null)
				{
					_pcWebItemHelper = new PCWebItemHelper();
					foreach (var template in UserTemplates)
						_pcWebItemHelper.TemplateWebParts[template.ID] = template;
				}
				return _pcWebItemHelper;
			}
		}

		/// <summary>The perspective the presenter shows, with the test set the user picked for it; null when there is none.</summary>
		public iPCTemplate CurrentTemplate
		{
			get
			{
				iPCTemplate template;
				if (!PCWebItemHelper.TemplateWebParts.TryGetValue(Presenter.TemplateId, out template))
					return null;
				LoadUserSettings(Aspects.TemplateData);
				int testSetId;
				if (int.TryParse(UserSettings.GetAspectValue(Aspects.TemplateData, template.ID + ".SelectedTestSet"), out testSetId))
				{
					template.SelectedTestSet = testSetId;
					template.SelectedTestSetName = UserSettings.GetAspectValue(Aspects.TemplateData, template.ID + ".SelectedTestSetName");
				}
				return template;
			}
		}

		public int SelectedTestSet
		{
			get { return CurrentTemplate == null ? 0 : CurrentTemplate.SelectedTestSet; }
		}

		public string SelectedTestSetName
		{
			get { return CurrentTemplate == null ? null : CurrentTemplate.SelectedTestSetName; }
		}

		/// <summary>Keeps the test set that the perspective shows.</summary>
		public void SetTemplateSettings(int templateId, int testSetId, string testSetName)
		{
			UserSettings.SetAspectValue(Aspects.TemplateData, templateId + ".SelectedTestSet", testSetId.ToString());
			UserSettings.SetAspectValue(Aspects.TemplateData, templateId + ".SelectedTestSetName", testSetName);
			SaveUserSettings();
		}

		/// <summary>The post-run action the user chose last time ("DoNothing", "Collate", "CollateAndAnalyze").</summary>
		public string PostRunAction
		{
			get { return UserPreference("PostRunAction"); }
			set { SetUserPreference("PostRunAction", value); }
		}

		/// <summary>The run duration the user chose last time, "hours:minutes".</summary>
		public string RunDuration
		{
			get { return UserPreference("RunDuration"); }
			set { SetUserPreference("RunDuration", value); }
		}

		public bool IsUserPerspectiveNameExists(string name)
		{
			return UserTemplates.Any(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>Adds a perspective of the user's own (ids above 100) and returns its id.</summary>
		public int AddUserPersonalizedTemplate(string name)
		{
			var templates = UserTemplates;
			var id = Math.Max(100, templates.Select(t => t.ID).DefaultIfEmpty(100).Max()) + 1;
			templates.Add(new iPCTemplate { ID = id, Name = name, IsUserTemplate = true });
			SaveUserTemplates(templates);
			return id;
		}

		public void RemoveUserPersonalizedTemplate(int templateId)
		{
			SaveUserTemplates(UserTemplates.Where(t => t.ID != templateId).ToList());
		}

		/// <summary>Where the web parts' layout of the current perspective is kept.</summary>
		public string WebPartManagerPath
		{
			get { return string.Format("~/PCWeb/Default.aspx?template={0}", Presenter.TemplateId); }
		}

		public PersonalizationService PersonalizationService
		{
			get { return new PersonalizationService(); }
		}

		/// <summary>Stored as "id|name" pairs joined by commas in the general aspect (as DashboardService reads them).</summary>
		private List<iPCTemplate> UserTemplates
		{
			get
			{
				LoadUserSettings(Aspects.General);
				var stored = UserSettings.GetAspectValue(Aspects.General, USER_TEMPLATES_KEY) ?? string.Empty;
				return stored.Split(',').Where(s => !string.IsNullOrEmpty(s)).Select(s => s.Split('|'))
					.Select(p => new iPCTemplate { ID = int.Parse(p[0]), Name = p[1], IsUserTemplate = true }).ToList();
			}
		}

		private void SaveUserTemplates(IEnumerable<iPCTemplate> templates)
		{
			UserSettings.SetAspectValue(Aspects.General, USER_TEMPLATES_KEY, string.Join(",", templates.Select(t => t.ID + "|" + t.Name)));
			SaveUserSettings();
			_pcWebItemHelper = null;
		}

		private string UserPreference(string key)
		{
			LoadUserSettings(Aspects.UserPreferences);
			return UserSettings.GetAspectValue(Aspects.UserPreferences, key);
		}

		private void SetUserPreference(string key, string value)
		{
			UserSettings.SetAspectValue(Aspects.UserPreferences, key, value);
			SaveUserSettings();
		}
	}
}
