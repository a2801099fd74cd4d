using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.Presentation.Layout;
using IXVEVO.PC.Web.UI;
using IXVEVO.PC.Web.UI.Personalization;
using IXVEVO.PC.Web.UI.WebControls;
using UserSession = IXVEVO.PC.Web.UI.UserSite.TypedSession;

namespace IXVEVO.PC.Web.Presentation.Common
{
	/// <summary>
	/// The dashboard page: it shows the views of the perspective the presenter names, keeps which
	/// perspectives the user has laid out himself, adds and removes the views the browser asks for
	/// (hidden fields of item type ids) and the view settings (docking, locks, edit mode).
	/// </summary>
	public abstract class PersistDashboardPage : iPCPersistPage
	{
		private const string PERSONALIZED_TEMPLATES_KEY = "PersonalizedTemplates";
		private const string SELECTED_TEMPLATE_KEY = "SelectedTemplate";

		private int? _requestedTemplateId;

		/// <summary>
		/// The views and controls of the page read the perspective while they initialize, before the page
		/// changes to the perspective the request names (hidPerspective; the page's OnInit compares it with the
		/// presenter's), or on a first request to the one the user saw last: they see that one from the start.
		/// </summary>
		protected override void OnPreInit(EventArgs e)
		{
			base.OnPreInit(e);
			int templateId;
			if (int.TryParse(Request["hidPerspective"], out templateId))
				_requestedTemplateId = templateId;
			else if (!IsPostBack)
				Presenter.TemplateId = SelectedTemplate;
		}

		protected override void OnInit(EventArgs e)
		{
			_requestedTemplateId = null;
			base.OnInit(e);
		}

		private iPCTemplate _shownTemplate;

		/// <summary>The perspective the page shows; one the user deletes during the request is still shown until the request ends.</summary>
		public new iPCTemplate CurrentTemplate
		{
			get
			{
				iPCTemplate requested;
				if (_requestedTemplateId.HasValue && _requestedTemplateId != Presenter.TemplateId)
					return PCWebItemHelper.TemplateWebParts.TryGetValue(_requestedTemplateId.Value, out requested) ? requested : null;
				var template = base.CurrentTemplate;
				if (template != null)
					_shownTemplate = template;
				return template ?? (_shownTemplate != null && _shownTemplate.ID == Presenter.TemplateId ? _shownTemplate : null);
			}
		}

		protected abstract IBasePCItem AddWebPart(string itemTypeID);

		protected abstract void DeleteWebPart(int itemTypeID);

		protected abstract string ActiveWebPartID { get; }

		protected abstract AJAXWebPartManager DashboardWebPartManager { get; }

		protected abstract void AutoArrangeViewsInTab(IList<WebPartZone> zones, bool moveViews);

		/// <summary>The browser's height for the dashboard, in pixels.</summary>
		public abstract string ClientHeight { get; }

		/// <summary>Item type ids, joined by commas, of the views the browser asks to add.</summary>
		public abstract string WebPartIdToAdd { get; set; }

		/// <summary>Item type ids, joined by commas, of the views the browser asks to remove.</summary>
		public abstract string WebPartIdToRemove { get; set; }

		/// <summary>Each user lays out his own dashboard.</summary>
		public override bool IsGlobalPersonaliztion
		{
			get { return false; }
		}

		/// <summary>The views that the dashboard can show, by item type id.</summary>
		public Dictionary<string, PCWebItem> PCWebItems
		{
			get { return PCWebItemHelper.PCWebItems; }
		}

		/// <summary>The zones of the perspective's layout.</summary>
		public IList<WebPartZone> ActiveTabZones
		{
			get { return DashboardWebPartManager.Zones.OfType<WebPartZone>().ToList(); }
		}

		/// <summary>The views on the page that the user sees.</summary>
		public int NumberOfWebPartsOnPage
		{
			get { return DashboardWebPartManager.WebParts.OfType<BasePCItem>().Count(p => !p.AlwaysHidden); }
		}

		/// <summary>Selects the test set that the user picked for the perspective.</summary>
		public void InitTemplateSettings()
		{
			if (SelectedTestSet != 0)
				Presenter.GetTestSetPresenter().SetSelectedTestSet(SelectedTestSet);
		}

		/// <summary>The perspective the user saw last.</summary>
		public int SelectedTemplate
		{
			get
			{
				int id;
				return int.TryParse(GeneralSetting(SELECTED_TEMPLATE_KEY), out id) ? id : Presenter.TemplateId;
			}
			set { SetGeneralSetting(SELECTED_TEMPLATE_KEY, value.ToString()); }
		}

		/// <summary>The perspectives whose views the user has laid out (the others load the perspective's own views).</summary>
		public ICollection<int> PersonalizedTemplates
		{
			get
			{
				return (GeneralSetting(PERSONALIZED_TEMPLATES_KEY) ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
			}
		}

		public void SetPersonalizedTemplate(int templateId)
		{
			var templates = PersonalizedTemplates;
			if (!templates.Contains(templateId))
				templates.Add(templateId);
			SetGeneralSetting(PERSONALIZED_TEMPLATES_KEY, string.Join(",", templates));
		}

		public void RemovePersonalizedTemplate(int templateId)
		{
			SetGeneralSetting(PERSONALIZED_TEMPLATES_KEY, string.Join(",", PersonalizedTemplates.Where(t => t != templateId)));
		}

		/// <summary>Adds and removes the views that the browser asked for, then arranges the views.</summary>
		public void UpdateWebPartsOnPage()
		{
			var changed = false;
			foreach (var id in (WebPartIdToAdd ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				changed |= AddWebPart(id.Trim()) != null;
			foreach (var id in (WebPartIdToRemove ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				DeleteWebPart(int.Parse(id));
				changed = true;
			}
			WebPartIdToAdd = string.Empty;
			WebPartIdToRemove = string.Empty;
			if (changed)
				AutoArrangeViewsInTab(true);
		}

		public void AutoArrangeViewsInTab(bool moveViews)
		{
			AutoArrangeViewsInTab(ActiveTabZones, moveViews);
		}

		public void DeleteWebPartsOnPage()
		{
			foreach (var part in DashboardWebPartManager.WebParts.ToList())
				DashboardWebPartManager.DeleteWebPart(part);
		}

		/// <summary>Marks the views' settings changed, so that they are kept.</summary>
		public void SetDirty()
		{
			DashboardWebPartManager.SetDirty();
		}

		/// <summary>In edit mode the views can be moved between the zones.</summary>
		public bool IsEditMode
		{
			get { return ViewState["IsEditMode"] as bool? ?? false; }
			set { ViewState["IsEditMode"] = value; }
		}

		public void SetEditMode()
		{
			DashboardWebPartManager.DisplayMode = IsEditMode ? WebPartManager.DesignDisplayMode : WebPartManager.BrowseDisplayMode;
		}

		/// <summary>Where the user docks the panes ("left", "right"...).</summary>
		public string PaneDocking
		{
			get { return GeneralSetting("PaneDocking"); }
			set { SetGeneralSetting("PaneDocking", value); }
		}

		public bool IsPerspectivesLocked
		{
			get { return GeneralSetting("IsPerspectivesLocked") == bool.TrueString; }
			set { SetGeneralSetting("IsPerspectivesLocked", value.ToString()); }
		}

		public bool IsViewsLocked
		{
			get { return GeneralSetting("IsViewsLocked") == bool.TrueString; }
			set { SetGeneralSetting("IsViewsLocked", value.ToString()); }
		}

		/// <summary>The step of the production analysis flow the user is on.</summary>
		public int SelectedPALFlowStep
		{
			get { return Session["SelectedPALFlowStep"] as int? ?? 0; }
			set { Session["SelectedPALFlowStep"] = value; }
		}

		/// <summary>The RSS tag that the page method UpdateRSSTag kept for the RSS view.</summary>
		public string NewTag
		{
			get { return Session["Tag"] as string; }
		}

		/// <summary>The height of a view's frame: the browser's height less the header, halved unless the view takes the full height.</summary>
		public int GetWebPartFrameHeight(bool isFullScreen, bool isFullHeight)
		{
			var height = Math.Max(0, Presenter.GetDashboardPresenter().ClientHeight - 120);
			return isFullScreen || isFullHeight ? height : height / 2;
		}

		private string GeneralSetting(string key)
		{
			LoadUserSettings(Aspects.General);
			return UserSettings.GetAspectValue(Aspects.General, key);
		}

		private void SetGeneralSetting(string key, string value)
		{
			UserSettings.SetAspectValue(Aspects.General, key, value);
			SaveUserSettings();
		}
	}
}
