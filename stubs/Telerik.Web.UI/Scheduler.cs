// Stand-in for the Telerik scheduler (and the calendar members its view sets), written from the timeslots calendar view: it asks its web service (WebServiceSettings.Path/Method, called on the
// server as the browser would) for the appointments of the visible range and renders the range as a plain table: a column a day, a row an hour, each
// time slot (raised through TimeSlotCreated) listing the appointments that start in it (their subject is markup, as the service writes it) (one begun before the range, in the first slot). Postback: __EVENTARGUMENT = a SchedulerNavigationCommand name, applied to the view and day last shown.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Compilation;
using System.Web.Hosting;
using System.Web.UI;

namespace Telerik.Web.UI
{
    public enum SchedulerViewType { DayView, WeekView, MultiDayView, MonthView }

    public enum SchedulerNavigationCommand { NavigateToPreviousPeriod, NavigateToNextPeriod, SwitchToDayView, SwitchToWeekView, SwitchToMultiDayView, SwitchToMonthView }

    public partial class SchedulerViewSettings
    {
        public string ColumnHeaderDateFormat { get; set; }
    }

    public partial class SchedulerWebServiceSettings
    {
        public string Path { get; set; }
        public string Method { get; set; }
    }

    public partial class TimeSlot
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string CssClass { get; set; }
    }

    public partial class TimeSlotCreatedEventArgs : EventArgs
    {
        public TimeSlotCreatedEventArgs(TimeSlot timeSlot) { TimeSlot = timeSlot; }
        public TimeSlot TimeSlot { get; private set; }
    }

    public partial class SchedulerNavigationCompleteEventArgs : EventArgs
    {
        public SchedulerNavigationCompleteEventArgs(SchedulerNavigationCommand command) { Command = command; }
        public SchedulerNavigationCommand Command { get; private set; }
    }

    public delegate void TimeSlotCreatedEventHandler(object sender, TimeSlotCreatedEventArgs e);
    public delegate void SchedulerNavigationCompleteEventHandler(object sender, SchedulerNavigationCompleteEventArgs e);

    public partial class RadSchedulerContextMenu : RadContextMenu { }

    public partial class FastNavigationSettings
    {
        public string TodayButtonCaption { get; set; }
        public string OkButtonCaption { get; set; }
        public string CancelButtonCaption { get; set; }
    }

    public partial class RadCalendar
    {
        /// <summary>The first selected date; setting it makes it the only one.</summary>
        public DateTime SelectedDate
        {
            get { return SelectedDates.Count > 0 ? SelectedDates[0].Date : DateTime.MinValue; }
            set { SelectedDates.Clear(); SelectedDates.Add(value); }
        }
    }

    [ParseChildren(true), PersistChildren(false)]
    public partial class RadScheduler : IPostBackEventHandler
    {
        private ControlList<RadSchedulerContextMenu> _appointmentMenus, _timeSlotMenus;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public SchedulerWebServiceSettings WebServiceSettings { get; } = new SchedulerWebServiceSettings();

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ControlList<RadSchedulerContextMenu> AppointmentContextMenus { get { return _appointmentMenus ?? (_appointmentMenus = new ControlList<RadSchedulerContextMenu>(this)); } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ControlList<RadSchedulerContextMenu> TimeSlotContextMenus { get { return _timeSlotMenus ?? (_timeSlotMenus = new ControlList<RadSchedulerContextMenu>(this)); } }

        public SchedulerViewSettings WeekView { get; } = new SchedulerViewSettings();
        public SchedulerViewSettings MultiDayView { get; } = new SchedulerViewSettings();
        public TimeSpan TimeZoneOffset { get; set; }
        public DateTime SelectedDate { get; set; } = DateTime.Today;
        public SchedulerViewType SelectedView { get; set; }

        public event TimeSlotCreatedEventHandler TimeSlotCreated;
        public event SchedulerNavigationCompleteEventHandler NavigationComplete;

        /// <summary>The first day shown: the selected day, the Sunday of its week, the Monday of its work week, or the first of its month.</summary>
        public DateTime VisibleRangeStart
        {
            get
            {
                var day = SelectedDate.Date;
                switch (SelectedView)
                {
                    case SchedulerViewType.WeekView: return day.AddDays(-(int)day.DayOfWeek);
                    case SchedulerViewType.MultiDayView: return day.AddDays(-(((int)day.DayOfWeek + 6) % 7));
                    case SchedulerViewType.MonthView: return new DateTime(day.Year, day.Month, 1);
                    default: return day;
                }
            }
        }

        /// <summary>The end of the last day shown.</summary>
        public DateTime VisibleRangeEnd
        {
            get
            {
                var start = VisibleRangeStart;
                switch (SelectedView)
                {
                    case SchedulerViewType.WeekView: return start.AddDays(7);
                    case SchedulerViewType.MultiDayView: return start.AddDays(5);
                    case SchedulerViewType.MonthView: return start.AddMonths(1);
                    default: return start.AddDays(1);
                }
            }
        }

        /// <summary>The browser navigates from the range it shows, whatever view and day the page set on the postback's load.</summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            ViewState["ShownView"] = SelectedView;
            ViewState["ShownDate"] = SelectedDate;
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            SchedulerNavigationCommand command;
            if (!Enum.TryParse(eventArgument, out command)) return;
            if (ViewState["ShownDate"] != null)
            {
                SelectedView = (SchedulerViewType)ViewState["ShownView"];
                SelectedDate = (DateTime)ViewState["ShownDate"];
            }
            switch (command)
            {
                case SchedulerNavigationCommand.NavigateToPreviousPeriod: SelectedDate = SelectedDate - (VisibleRangeEnd - VisibleRangeStart); break;
                case SchedulerNavigationCommand.NavigateToNextPeriod: SelectedDate = SelectedDate + (VisibleRangeEnd - VisibleRangeStart); break;
                case SchedulerNavigationCommand.SwitchToDayView: SelectedView = SchedulerViewType.DayView; break;
                case SchedulerNavigationCommand.SwitchToWeekView: SelectedView = SchedulerViewType.WeekView; break;
                case SchedulerNavigationCommand.SwitchToMultiDayView: SelectedView = SchedulerViewType.MultiDayView; break;
                case SchedulerNavigationCommand.SwitchToMonthView: SelectedView = SchedulerViewType.MonthView; break;
            }
            NavigationComplete?.Invoke(this, new SchedulerNavigationCompleteEventArgs(command));
        }

        /// <summary>Does on the server what the browser's request does: calls the service method with the visible range.</summary>
        private List<AppointmentData> CallWebService()
        {
            string path = WebServiceSettings.Path, methodName = WebServiceSettings.Method;
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(methodName)) return new List<AppointmentData>();
            if (path.StartsWith("/")) path = VirtualPathUtility.ToAppRelative(path);
            else if (!path.StartsWith("~")) path = VirtualPathUtility.Combine(Context.Request.AppRelativeCurrentExecutionFilePath, path);
            string directive;
            using (var reader = new StreamReader(HostingEnvironment.VirtualPathProvider.GetFile(path).Open()))
                directive = reader.ReadToEnd();
            var match = Regex.Match(directive, "(?:Inherits|Class)\\s*=\\s*\"([^\"]+)\"", RegexOptions.IgnoreCase);
            var type = match.Success ? BuildManager.GetType(match.Groups[1].Value, true) : BuildManager.GetCompiledType(path);
            var method = type.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
            var info = new SchedulerInfo { ViewStart = VisibleRangeStart, ViewEnd = VisibleRangeEnd.AddDays(-1) };
            var result = method.Invoke(method.IsStatic ? null : Activator.CreateInstance(type), new object[] { info }) as IEnumerable<AppointmentData>;
            return (result ?? Enumerable.Empty<AppointmentData>()).ToList();
        }

        /// <summary>
        /// Telerik renders a full client-side scheduler. This stub writes one link per navigation
        /// command and a plain table of hours by days, and attaches context menus to no element.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter w)
        {
            var appointments = CallWebService();
            var start = VisibleRangeStart;
            var days = (int)(VisibleRangeEnd - start).TotalDays;
            var format = SelectedView == SchedulerViewType.WeekView ? WeekView.ColumnHeaderDateFormat : SelectedView == SchedulerViewType.MultiDayView ? MultiDayView.ColumnHeaderDateFormat : null;
            foreach (SchedulerNavigationCommand command in Enum.GetValues(typeof(SchedulerNavigationCommand)))
            {
                w.AddAttribute(HtmlTextWriterAttribute.Href, PostBackHref(command.ToString()));
                w.RenderBeginTag(HtmlTextWriterTag.A);
                w.WriteEncodedText(command.ToString());
                w.RenderEndTag();
            }
            w.RenderBeginTag(HtmlTextWriterTag.Table);
            w.RenderBeginTag(HtmlTextWriterTag.Tr);
            w.RenderBeginTag(HtmlTextWriterTag.Th);
            w.RenderEndTag();
            for (int d = 0; d < days; d++)
            {
                w.RenderBeginTag(HtmlTextWriterTag.Th);
                w.WriteEncodedText(start.AddDays(d).ToString(string.IsNullOrEmpty(format) ? "d" : format, CultureInfo.CurrentCulture));
                w.RenderEndTag();
            }
            w.RenderEndTag();
            for (int hour = 0; hour < 24; hour++)
            {
                w.RenderBeginTag(HtmlTextWriterTag.Tr);
                w.RenderBeginTag(HtmlTextWriterTag.Th);
                w.Write(hour.ToString("00") + ":00");
                w.RenderEndTag();
                for (int d = 0; d < days; d++)
                {
                    var slot = new TimeSlot { Start = start.AddDays(d).AddHours(hour), End = start.AddDays(d).AddHours(hour + 1) };
                    TimeSlotCreated?.Invoke(this, new TimeSlotCreatedEventArgs(slot));
                    if (!string.IsNullOrEmpty(slot.CssClass)) w.AddAttribute(HtmlTextWriterAttribute.Class, slot.CssClass);
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    foreach (var appointment in appointments.Where(a => (a.Start > start ? a.Start : start) >= slot.Start && (a.Start > start ? a.Start : start) < slot.End))
                    {
                        string toolTip;
                        w.AddAttribute("data-id", Convert.ToString(appointment.ID, CultureInfo.InvariantCulture));
                        if (appointment.Attributes.TryGetValue("ToolTip", out toolTip)) w.AddAttribute(HtmlTextWriterAttribute.Title, toolTip);
                        w.RenderBeginTag(HtmlTextWriterTag.Div);
                        w.Write(appointment.Subject);
                        w.RenderEndTag();
                    }
                    w.RenderEndTag();
                }
                w.RenderEndTag();
            }
            w.RenderEndTag();
            base.RenderContents(w);
        }
    }
}
