/*
 * Runs a reservations calendar: a RadScheduler shows time slots and a RadCalendar mirrors the
 * dates the scheduler is showing. Page_Load applies the reservation permissions to the toolbar and
 * context menu, sets icons, captions and detail tabs, and emits client script variables with
 * control IDs. It then restores the time zone offset, view mode and selected day from the session
 * and the user's saved settings. The scheduler and calendar events keep the calendar selection in
 * step with the scheduler's range. OnPreRender sizes the scheduler from the view height.
 */
#region

using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.LabTimeServiceProxy;
using IXVEVO.PC.BL.LoadTestServiceProxy;
using IXVEVO.PC.BL.ThreadsServiceProxy;
using IXVEVO.PC.Common.EssentialConverters;
using IXVEVO.PC.Common.ServiceItems;
using IXVEVO.PC.LTEM.ExecutionProxy.ThreadsServiceProxy;
using static IXVEVO.PC.PCS.LabProxy;
using IXVEVO.PC.SiS.Integration;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Model.Impl;
using IXVEVO.PC.Web.Model.Impl.SchedulerModel;
using IXVEVO.PC.Web.Model.Impl.TimeslotModel;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.Impl;
using IXVEVO.PC.Web.UI.Personalization;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using IXVEVO.PC.Web.UI.UserSite.UserControls;
using IXVEVO.PC.Web.UI.WebControls;
using Telerik.Web.UI;
using Telerik.Web.UI.Calendar;
using ConstImages = IXVEVO.PC.Web.UI.UserSite.Images.ConstImages;

#endregion

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
	[TrackPageVisits]
	public class TimeSlotCalendarView : iPCViewControl
	{
		private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(TimeSlotCalendarView));

		#region Constants

		private const string SUMMARY_TAB = "Summary";
		private const string HOSTS_TAB = "HostAllocation";

		#endregion

		#region WebControls

		protected RadToolBar toolbar;
		protected RadCalendar radMonthCalendar;
		protected ImageButton btnMoveDateLeft;
		protected ImageButton btnMoveDateRight;
		protected Label lblVisibleDateRange;

		protected RadScheduler radTimeslotsScheduler;

		protected RadSchedulerContextMenu SchedulerAppointmentContextMenu;
		protected RadSchedulerContextMenu SchedulerTimeSlotContextMenu;
		protected TabStrip radTabStripTimeslotDetails;
		protected RadMultiPage RadMultiPage1;
		protected RadPageView RadPageView1;
		protected RadPageView RadPageView2;
		protected HostAllocation HostAllocation;
		protected HiddenField EmptyControl;
		protected HiddenField hidTimezoneDiff;
		#endregion

		#region Properties

		protected int FrameHeight
		{
			get { return IPC.GetWebPartFrameHeight(CurrentWebPart.IsFullScreen, true); }
		}

		/// <summary>
		/// Resolved again on every access by casting IPC to iPCPersistPage; the cast throws if the
		/// hosting object is not one.
		/// </summary>
		private IReservationsPresenter ReservationsPresenter
		{
            get { return ((iPCPersistPage)IPC).Presenter.GetReservationsPresenter(); }
		}

		protected RadScheduler TimeslotsScheduler
		{
			get { return radTimeslotsScheduler; }
		}

		protected RadCalendar MonthCalendar
		{
			get { return radMonthCalendar; }
		}

		protected TabStrip TimeslotDetailsTabStrip
		{
			get { return radTabStripTimeslotDetails; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Handlers are attached during init so they are in place before the control's postback
		/// events are raised.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			TimeslotsScheduler.TimeSlotCreated += TimeslotsScheduler_TimeSlotCreated;
			MonthCalendar.SelectionChanged += MonthCalendar_SelectionChanged;
		}

		/// <summary>
		/// Events-handlers of this view, which responding to data-source changing events.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e)
		{
			// The query value is read as minutes; a fractional value such as "-90.5" is cut by the
			// int cast to -90 minutes. Session.Add replaces any earlier value.
			if (!string.IsNullOrEmpty(Request.QueryString["timeZoneOffSet"]))
			{
				var zoneOffset = new TimeSpan(0, (int)double.Parse(Request.QueryString["timeZoneOffSet"]), 0);
				Session.Add("TimeZoneUtcOffset", zoneOffset);
			}

			// The permission flags are copied onto the toolbar's attributes as "True"/"False"
			// strings so they are rendered with it.
			toolbar.Attributes.Add("IsAllowEditReservation", ReservationsPresenter.Permissions.IsAllowEditReservation.ToString());
			toolbar.Attributes.Add("IsAllowCreateReservation", ReservationsPresenter.Permissions.IsAllowCreateReservation.ToString());

            toolbar.Attributes.Add("IsAllowFreeReservation", ReservationsPresenter.Permissions.IsAllowFreeReservation.ToString());            
            toolbar.Attributes.Add("IsAllowDeleteReservation", ReservationsPresenter.Permissions.IsAllowDeleteReservation.ToString());
            
            // Item 0 is the create button (it gets the CreateNew icon in SetIcons); it and the
            // first time-slot context menu follow only the create permission.
            toolbar.Items[0].Enabled = ReservationsPresenter.Permissions.IsAllowCreateReservation;

			TimeslotsScheduler.TimeSlotContextMenus[0].Enabled = ReservationsPresenter.Permissions.IsAllowCreateReservation;

			SetIcons();

			// The calendar selection is set from the scheduler's range only when nothing is
			// selected yet, so a selection already made is kept.
			if (MonthCalendar.SelectedDates.Count == 0)
				UpdateCalendarWithVisibleSchedulerRange();

			MonthCalendar.FastNavigationSettings.TodayButtonCaption = Translate("MonthCalendarTodayButtonCaption");
			MonthCalendar.FastNavigationSettings.OkButtonCaption = Translate("MonthCalendarOKButtonCaption");
			MonthCalendar.FastNavigationSettings.CancelButtonCaption = Translate("MonthCalendarCancelButtonCaption");

			BuildTabs();
			TimeslotDetailsTabStrip.SelectedIndex = 0;
			RadMultiPage1.SelectedIndex = 0;
			TimeslotDetailsTabStrip.CurrTabStrip.MultiPageID = RadMultiPage1.UniqueID;

			// Client script variables expose the web part and host allocation control IDs; each
			// block uses a new Guid key so no registration is skipped as a duplicate.
			var webpartClientId = string.Format("var currentWebPartClientId = '{0}_{1}';",
				CurrentWebPart.ClientID, CurrentWebPart.WebPartID);

			ScriptManager.RegisterClientScriptBlock(Page, GetType(), Guid.NewGuid().ToString(), webpartClientId, true);
			ScriptManager.RegisterClientScriptBlock(Page, typeof(Page), Guid.NewGuid().ToString(),
				"var hostAllocationGridId = '" + HostAllocation.HostAllocationGrid.ClientID + "';", true);
			ScriptManager.RegisterClientScriptBlock(Page, typeof(Page), Guid.NewGuid().ToString(),
				"var hostAllocationDisabledPanelId = '" + HostAllocation.DisabledPanel.ClientID + "';", true);

			// Fallback when no offset came from the query string or the session: only the whole
			// hours of the server's current offset are used, so +05:30 becomes +05:00.
			if (Session["TimeZoneUtcOffset"] == null)
			{
				var utoOffset = TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow);
			    var zoneOffset = new TimeSpan(utoOffset.Hours, 0, 0);
				Session.Add("TimeZoneUtcOffset", zoneOffset);
			}

			// Adding the stored TimeSpan to zero gives the offset unchanged; the cast fails if the
			// session holds another type under this key.
			TimeslotsScheduler.TimeZoneOffset = new TimeSpan(0, 0, 0) + (TimeSpan)Session["TimeZoneUtcOffset"];

			TimeslotsScheduler.WeekView.ColumnHeaderDateFormat = "ddd, d";
			TimeslotsScheduler.MultiDayView.ColumnHeaderDateFormat = "ddd, d";

			int viewMode;
			// A failed parse leaves viewMode at 0; a stored -1 is replaced by 1. The number is
			// cast straight to SchedulerViewType below.
			int.TryParse(TypedSession.UserSettings.GetAspectValue(Aspects.UserSite, "SchedulerViewMode"), out viewMode);
			if (viewMode == -1) viewMode = 1; //default

			long selectedSchedulerDayVal;
			DateTime? selectedSchedulerDay = null;
			// The saved day is kept as ticks; an unparsable value or 0 makes the code compute a
			// day instead.
			if (long.TryParse(TypedSession.UserSettings.GetAspectValue(Aspects.UserSite, "SelectedSchedulerDay"), out selectedSchedulerDayVal))
			    selectedSchedulerDay = new DateTime(selectedSchedulerDayVal);

			if (!selectedSchedulerDay.HasValue || selectedSchedulerDayVal == 0)
			{
				//calculate date according to view mode
				selectedSchedulerDay = radTimeslotsScheduler.VisibleRangeStart;
				// Outside view mode 0 the day is moved back to the Monday of its week, e.g.
				// Thursday gives 4-1=3 days back, and Sunday gives 0-1=-1, plus 7 = 6 days back.
				if (viewMode != 0)
				{
					int diffToMonday = (int)selectedSchedulerDay.Value.DayOfWeek - (int)DayOfWeek.Monday;
					if (diffToMonday < 0)
						diffToMonday += 7;
					selectedSchedulerDay = selectedSchedulerDay.Value.AddDays(-diffToMonday).Date;
				}
			}
			// The chosen day is shifted by the scheduler's time zone offset before it is applied.
			TimeslotsScheduler.SelectedDate = selectedSchedulerDay.Value.Add(TimeslotsScheduler.TimeZoneOffset);
			TimeslotsScheduler.SelectedView = (SchedulerViewType) viewMode;
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			// Fixed pixel allowances totalling 152 are taken off the view height, e.g. a
			// ViewHeight of 800 gives a scheduler of 648.
			TimeslotsScheduler.Height = ViewHeight - 57 - 40 - 10 - 45;
		}

		/// <summary>
		/// Icons are set by item position, so these indexes must match the order of items in the
		/// toolbar and menu markup.
		/// </summary>
		protected void SetIcons()
		{
			 SetImage(toolbar.Items[0], ConstImages.CreateNew);
			 SetImage(toolbar.Items[1], ConstImages.Edit);
			 SetImage(toolbar.Items[2], ConstImages.Delete);
			 SetImage(toolbar.Items[3], ConstImages.TimeslotIconAbort);
			 SetImage(toolbar.Items[4], ConstImages.TimeslotIconGridView);
			 SetImage(toolbar.Items[6], ConstImages.TimeslotIconDayView);
			 SetImage(toolbar.Items[7], ConstImages.TimeslotIconWorkWeekView);
			 SetImage(toolbar.Items[8], ConstImages.TimeslotIconWeekView);

			 SetImage(radTimeslotsScheduler.AppointmentContextMenus[0].Items[0], ConstImages.CreateNew);
			 SetImage(radTimeslotsScheduler.AppointmentContextMenus[0].Items[1], ConstImages.Edit);
			 SetImage(radTimeslotsScheduler.AppointmentContextMenus[0].Items[2], ConstImages.Delete);
			 SetImage(radTimeslotsScheduler.AppointmentContextMenus[0].Items[3], ConstImages.TimeslotIconAbort);

			 SetImage(radTimeslotsScheduler.TimeSlotContextMenus[0].Items[0], ConstImages.CreateNew);
			 SetImage(radTimeslotsScheduler.TimeSlotContextMenus[0].Items[1], ConstImages.Edit);
			 SetImage(radTimeslotsScheduler.TimeSlotContextMenus[0].Items[2], ConstImages.Delete);
			 SetImage(radTimeslotsScheduler.TimeSlotContextMenus[0].Items[3], ConstImages.TimeslotIconAbort);
		}

		/// <summary>
		/// Build tabs for summary and host allocation
		/// </summary>
		protected void BuildTabs()
		{
			// Tabs are added only when the strip is empty, so a later load that already has them
			// does not add a second pair.
			if (TimeslotDetailsTabStrip.CurrTabStrip.Tabs.Count == 0)
			{
				var summaryTab = new RadTab(Translate(SUMMARY_TAB), SUMMARY_TAB);
				TimeslotDetailsTabStrip.CurrTabStrip.Tabs.Add(summaryTab);

				var hostsTab = new RadTab(Translate(HOSTS_TAB), HOSTS_TAB);
				TimeslotDetailsTabStrip.CurrTabStrip.Tabs.Add(hostsTab);
			}
		}

		protected void MonthCalendar_SelectionChanged(object sender, SelectedDatesEventArgs e)
		{
			// in week view all week need to be selected
			if (e.SelectedDates.Count > 0 &&
					TimeslotsScheduler.SelectedView == SchedulerViewType.WeekView)
			{
				// In week view, the seven days from the Sunday on or before the first selected
				// date are added, e.g. Wednesday the 10th selects Sunday the 7th through Saturday
				// the 13th.
				var date = e.SelectedDates[0];
				var firstWeekDay = GetFirstWeekDay(date.Date);
				for (int i = 0; i < 7; i++)
				{
					MonthCalendar.SelectedDates.Add(new RadDate(firstWeekDay.AddDays(i)));
				}
			}
		}

		/// <summary>
		/// Steps back one day at a time until it reaches a Sunday; a Sunday is returned unchanged
		/// and the time of day is kept.
		/// </summary>
		protected DateTime GetFirstWeekDay(DateTime date)
		{
			while (date.Date.DayOfWeek != DayOfWeek.Sunday)
				date = date.AddDays(-1);

			return date;
		}

		protected void TimeslotsScheduler_NavigationComplete(object sender, SchedulerNavigationCompleteEventArgs e)
		{
			// Only view switches to week or day and previous/next paging refresh the calendar
			// selection; other navigation commands leave it as it is.
			if (e.Command == SchedulerNavigationCommand.SwitchToWeekView ||
					e.Command == SchedulerNavigationCommand.SwitchToDayView ||
					e.Command == SchedulerNavigationCommand.NavigateToPreviousPeriod ||
					e.Command == SchedulerNavigationCommand.NavigateToNextPeriod)
			{
				UpdateCalendarWithVisibleSchedulerRange();
			}
		}

		protected void TimeslotsScheduler_TimeSlotCreated(object sender, TimeSlotCreatedEventArgs e)
		{
			// A slot whose start hour equals the server's current hour minus 3 gets the highlight
			// class, e.g. at 14:20 the 11:00 slot is marked.
			if (e.TimeSlot.Start.Hour == DateTime.Now.Hour - 3)
			{
				e.TimeSlot.CssClass = "TimeSlotCssForCurrentHour";
			}
		}

		private void UpdateCalendarWithVisibleSchedulerRange()
		{
			// The selection is cleared first so dates from an earlier range are not left selected
			// next to the new ones.
			MonthCalendar.SelectedDates.Clear();

			// Day view selects only the scheduler's selected date; other views select the seven
			// days after VisibleRangeStart, e.g. a range starting on the 3rd selects the 4th to
			// the 10th.
			if (TimeslotsScheduler.SelectedView == SchedulerViewType.DayView)
			{
				MonthCalendar.SelectedDate = TimeslotsScheduler.SelectedDate;
				return;
			}

			// select the month calendar dates according to view mode
			// it is OK to add one day because these RadCalendar dates are selectable
			// otherwise need to subtract one day

			for (int i = 1; i < 8; i++)
				MonthCalendar.SelectedDates.Add(new RadDate(TimeslotsScheduler.VisibleRangeStart.AddDays(i)));
		}

		/// <summary>
		/// Refresh active view, by calling JS function to raise it, and then calling on its PREENDER function.
		/// </summary>
		protected void RefreshView()
		{
			// Registered with a new Guid key each time, so every call emits another
			// RefreshActiveView() call.
			ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "RefreshActiveView();", true);
		}
		#endregion
	}
}
