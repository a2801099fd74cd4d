using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.UI;
using IXVEVO.PC.Web.UI.Personalization;
using IXVEVO.PC.Web.UI.UserSite;

namespace IXVEVO.PC.PAL.PresentationModel
{
	/// <summary>
	/// Base of the production-analysis (PAL) report pages and dialogs: the presenter of the report that
	/// the page works on and the user's PAL settings. The report is the one the page was given
	/// (view state, then query "ReportId"), else the report selected in the dashboard's tree.
	/// </summary>
	public class PALPageBase : UserSettingsPageBase
	{
		private const string REPORT_ID_KEY = "PALReportId";
		private PresenterImpl.Presenter _presenter;

		/// <summary>The user-settings key prefix under which each report keeps its visible tabs.</summary>
		public readonly string VISIBLE_TABS_USER_SETTINGS_KEY_PREFIX = "PALVisibleTabs_";

		/// <summary>The report's presenter; setting it adds it to the session's report presenters.</summary>
		public PresenterImpl.Presenter Presenter
		{
			get { return _presenter ?? (_presenter = PresenterManager.GetPresenter(ReportId)); }
			set
			{
				_presenter = value;
				PresenterManager.AddPresenter(value);
				ViewState[REPORT_ID_KEY] = value.ReportId;
			}
		}

		protected int ReportId
		{
			get
			{
				if (ViewState[REPORT_ID_KEY] != null)
					return (int)ViewState[REPORT_ID_KEY];
				int id;
				if (int.TryParse(Request.QueryString["ReportId"], out id))
				{
					// A report opened by id becomes the session's selected report, which the
					// dialogs it opens fall back to.
					TypedSession.iPCPresenter.GetPALReportPresenter().SelectedReportId = id;
					return id;
				}
				return TypedSession.iPCPresenter.GetPALReportPresenter().SelectedReportId;
			}
		}

		public Aspects PALAspect
		{
			get { return Aspects.PAL; }
		}

		/// <summary>The key of the report's visible tabs in the PAL aspect.</summary>
		public string AspectKey
		{
			get { return VISIBLE_TABS_USER_SETTINGS_KEY_PREFIX + Presenter.ReportId; }
		}

		public string CurrentUserName
		{
			get { return ApplicationContext == null ? null : ApplicationContext.UserName; }
		}

		public string NotAuthorizedError
		{
			get { return IXVEVO.PC.Web.UI.UserSite.Properties.Resources.NotAuthorizedError; }
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			LoadUserSettings(PALAspect);
		}

		protected void SetImage(Telerik.Web.UI.RadToolBarItem item, string imageUrl)
		{
			item.ImageUrl = imageUrl;
		}

		/// <summary>The controls set the user's settings as they go; they are kept once the request's events are done.</summary>
		protected override void OnPreRenderComplete(EventArgs e)
		{
			base.OnPreRenderComplete(e);
			SaveUserSettings();
		}
	}

	/// <summary>A report page whose state (active tab, visible tabs) is kept per user.</summary>
	public abstract class ReportingPersistPageBase : PALPageBase
	{
		public virtual IReport Report
		{
			get { return Presenter; }
		}

		/// <summary>The hidden field that carries the active tab's index between requests.</summary>
		public abstract HiddenField SelectedTabIndexControl { get; }

		protected virtual Aspects PageAspect
		{
			get { return PALAspect; }
		}

		/// <summary>True when the page's aspect belongs to the user's general settings.</summary>
		protected virtual bool IsGlobalAspect
		{
			get { return false; }
		}

		/// <summary>True when the page's web parts are shared by all users.</summary>
		public virtual bool IsGlobalPersonaliztion
		{
			get { return false; }
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			LoadUserSettings(PageAspect);
		}

		public int ActiveTabIndex
		{
			get
			{
				int index;
				return SelectedTabIndexControl != null && int.TryParse(SelectedTabIndexControl.Value, out index) ? index : 0;
			}
			set { SelectedTabIndexControl.Value = value.ToString(); }
		}
	}

	/// <summary>The report dashboard and the pages that work on its active tab.</summary>
	public abstract class PALPersistPageBase : ReportingPersistPageBase
	{
	}

	/// <summary>Base of the PAL controls: the report page that hosts them (null on other pages).</summary>
	public class PALUserControl : UserControlBase
	{
		public PALPageBase PAL
		{
			get { return Page as PALPageBase; }
		}

		public Page ParentPage
		{
			get { return Page; }
		}
	}
}
