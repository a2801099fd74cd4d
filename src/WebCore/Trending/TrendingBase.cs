using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using IXVEVO.PC.Trending.Business.ReportManagement;
using IXVEVO.PC.Trending.Presentation.Layout;
using IXVEVO.PC.Web.UI;
using IXVEVO.PC.Web.UI.Personalization;
using IXVEVO.PC.Web.UI.UserSite;

namespace IXVEVO.PC.Trending.Presentation
{
	/// <summary>
	/// Where the trend pages find the report they work on: the report opened in the session
	/// (Session "ReportObject_{id}", put there by the trend service's LoadTrendReport or the
	/// dashboard's ViewReport), for the id of the page's view state, its query ("id"), or else
	/// the report opened last (a copy no trend page has taken yet), else the last report a trend
	/// page of the session worked on.
	/// </summary>
	internal static class TrendSession
	{
		internal const string ReportKeyPrefix = "ReportObject_";
		private const string CurrentReportKey = "TrendReportID";
		private const string TakenReportsKey = "TrendReportsTaken";

		private static HashSet<Report> TakenReports
		{
			get { return (HashSet<Report>)(HttpContext.Current.Session[TakenReportsKey] ?? (HttpContext.Current.Session[TakenReportsKey] = new HashSet<Report>())); }
		}

		internal static int CurrentReportId(StateBag viewState)
		{
			var context = HttpContext.Current;
			int id;
			if (viewState != null && viewState[CurrentReportKey] is int)
				return (int)viewState[CurrentReportKey];
			if (!int.TryParse(context.Request.QueryString["id"], out id))
			{
				id = context.Session[CurrentReportKey] as int? ?? -1;
				// The latest report opened in the session that no trend page has taken yet.
				var taken = TakenReports;
				foreach (string key in context.Session.Keys)
					if (key.StartsWith(ReportKeyPrefix) && context.Session[key] is Report opened && !taken.Contains(opened))
						id = opened.ID;
			}
			if (id > 0)
			{
				context.Session[CurrentReportKey] = id;
				if (viewState != null)
					viewState[CurrentReportKey] = id;
			}
			return id;
		}

		internal static Report Get(StateBag viewState)
		{
			var id = CurrentReportId(viewState);
			if (id <= 0)
				return null;
			var session = HttpContext.Current.Session;
			var report = session[ReportKeyPrefix + id] as Report;
			if (report == null && (report = ReportsManager.LoadReport(id)) != null)
				session[ReportKeyPrefix + id] = report;
			if (report != null)
				TakenReports.Add(report);
			return report;
		}

		internal static void Set(StateBag viewState, Report report)
		{
			var session = HttpContext.Current.Session;
			if (report == null)
			{
				var id = CurrentReportId(viewState);
				session.Remove(ReportKeyPrefix + id);
				session.Remove(CurrentReportKey);
				if (viewState != null)
					viewState.Remove(CurrentReportKey);
				return;
			}
			session[ReportKeyPrefix + report.ID] = report;
			TakenReports.Add(report);
			session[CurrentReportKey] = report.ID;
			if (viewState != null)
				viewState[CurrentReportKey] = report.ID;
		}

		/// <summary>The view templates that the add-views dialog queued for the report page.</summary>
		internal static ICollection<string> WebPartsAtChart
		{
			get { return HttpContext.Current.Session["WebPartsToAdd"] as ICollection<string>; }
			set { HttpContext.Current.Session["WebPartsToAdd"] = value; }
		}
	}

	/// <summary>Base of the trend dialogs and pages: the report they work on and the signed-in user's settings.</summary>
	public class TrendingBase : UserSettingsPageBase
	{
		public Report ReportObject
		{
			get { return TrendSession.Get(ViewState); }
			set { TrendSession.Set(ViewState, value); }
		}

		public ICollection<string> WebPartsAtChart
		{
			get { return TrendSession.WebPartsAtChart; }
			set { TrendSession.WebPartsAtChart = value; }
		}

		/// <summary>The report the session opened with the id, or null.</summary>
		protected static Report GetReportObject(int reportId)
		{
			return HttpContext.Current.Session[TrendSession.ReportKeyPrefix + reportId] as Report;
		}

		protected static Report GetReportObject(string reportId)
		{
			return HttpContext.Current.Session[TrendSession.ReportKeyPrefix + reportId] as Report;
		}

		protected Dictionary<TrendOverviewColumn, string> GeneralList
		{
			get { return TrendOverviewColumnsBuilder.CreateGeneralColumns(); }
		}

		protected Dictionary<TrendOverviewColumn, string> WorkloadList
		{
			get { return TrendOverviewColumnsBuilder.CreateWorkloadColumns(); }
		}

		protected Dictionary<TrendOverviewColumn, string> PerformanceList
		{
			get { return TrendOverviewColumnsBuilder.CreatePerformanceColumns(); }
		}

		protected string GetColumnFullCaption(string value)
		{
			return TrendOverviewColumnsBuilder.FullCaption(value);
		}

		protected string GetColumnShorterCaption(string value)
		{
			return TrendOverviewColumnsBuilder.ShorterCaption(value);
		}

		protected string GetColumnValue(TrendOverviewColumn column)
		{
			return TrendOverviewColumnsBuilder.Caption(column);
		}

		internal StateBag ReportState
		{
			get { return ViewState; }
		}

		public void ClearWebPartsAtChart()
		{
			WebPartsAtChart = null;
		}

		protected virtual Aspects PageAspect
		{
			get { return Aspects.Trend; }
		}

		/// <summary>True when the page's aspect belongs to the user's general settings.</summary>
		protected virtual bool IsGlobalAspect
		{
			get { return false; }
		}

		/// <summary>The entity whose settings the page keeps (-1: none).</summary>
		public virtual int EntityID
		{
			get { return -1; }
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

		/// <summary>The settings that the page's events changed are kept once they are done.</summary>
		protected override void OnPreRenderComplete(EventArgs e)
		{
			base.OnPreRenderComplete(e);
			SaveUserSettings();
		}
	}

	/// <summary>A trend page whose settings are kept per user (the report page and its main dialogs).</summary>
	public class TrendingPersistBase : TrendingBase
	{
	}

	/// <summary>Base of the trend controls: the report of the page that hosts them.</summary>
	public class TrendingUserControlBase : UserControlBase
	{
		public Report ReportObject
		{
			get { return TrendSession.Get(PageViewState); }
			set { TrendSession.Set(PageViewState, value); }
		}

		/// <summary>The id of the view that the control shows (its web part's).</summary>
		public string WebPartID { get; set; }

		public string CurrentUserName
		{
			get { return Security.SSO.AppContext.Current == null ? null : Security.SSO.AppContext.Current.UserName; }
		}

		public UserPersonalization UserSettings
		{
			get { return TypedSession.UserSettings; }
		}

		public ICollection<string> WebPartsAtChart
		{
			get { return TrendSession.WebPartsAtChart; }
			set { TrendSession.WebPartsAtChart = value; }
		}

		protected Dictionary<TrendOverviewColumn, string> GeneralList
		{
			get { return TrendOverviewColumnsBuilder.CreateGeneralColumns(); }
		}

		protected Dictionary<TrendOverviewColumn, string> WorkloadList
		{
			get { return TrendOverviewColumnsBuilder.CreateWorkloadColumns(); }
		}

		protected Dictionary<TrendOverviewColumn, string> PerformanceList
		{
			get { return TrendOverviewColumnsBuilder.CreatePerformanceColumns(); }
		}

		protected string GetColumnFullCaption(string value)
		{
			return TrendOverviewColumnsBuilder.FullCaption(value);
		}

		protected string GetColumnShorterCaption(string value)
		{
			return TrendOverviewColumnsBuilder.ShorterCaption(value);
		}

		protected string GetColumnValue(TrendOverviewColumn column)
		{
			return TrendOverviewColumnsBuilder.Caption(column);
		}

		/// <summary>The measurement's name as it fits the width (in pixels, about 7 a character), with "..." when cut.</summary>
		protected string TrimNameValue(string value, int width, string measurementType)
		{
			var chars = Math.Max(4, width / 7);
			return value == null || value.Length <= chars ? value : value.Substring(0, chars - 3) + "...";
		}

		private StateBag PageViewState
		{
			get
			{
				var page = Page as TrendingBase;
				return page == null ? null : page.ReportState;
			}
		}
	}
}
