using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web.Services;
using System.Web.Script.Serialization;
using Telerik.Web.UI;
using System.Web.Script.Services;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.AutEnvironment;
using IXVEVO.PC.BL.LoadTestDemands;
using IXVEVO.PC.BL.Locations;
using IXVEVO.PC.BL.Server;
using IXVEVO.PC.BL.Tasks;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.Security.SSO;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Model.Impl;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Utils;
using IXVEVO.PC.Web.UI;
using IXVEVO.PC.Web.UI.UserSite;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using Newtonsoft.Json;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Activation;
using Personalization = IXVEVO.PC.Web.UI.Personalization;


namespace Services
{
	/// <summary>
	/// Summary description for TimeslotsService.
	/// </summary>
	[WebService(Namespace = "http://software.example/PerformanceCenter/")]
	[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
	[ToolboxItem(false)]
	[ScriptService]
	public class TimeslotsService : WebService
	{
		#region Constants
		private const string SCHEDULER_VIEW_MODE = "SchedulerViewMode";
		private const string SHOW_ALL_PROJECTS = "ShowAllProjects";
        private const string SCHEDULER_SELECTED_DAY = "SelectedSchedulerDay";

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(TimeslotsService));

		#endregion

		public static IReservationsPresenter ReservationsPresenter
		{
			get
			{
				return TypedSession.iPCPresenter.GetReservationsPresenter();
			}
		}

        public static ITestSetPresenter InstancesPresenter
		{
			get
			{
				return TypedSession.iPCPresenter.GetTestSetPresenter();
			}
		}

        public static ITestPlanPresenter TestPlanPresenter
		{
			get
			{
				return TypedSession.iPCPresenter.GetTestPlanPresenter();
			}
		}
		
		#region Methods for Scheduler
		/// <summary>
		/// Produces list of timeslots in scheduler change range
		/// </summary>
		/// <param name="schedulerInfo">info about change in scheduler used for back up or synch</param>
		[WebMethod(true)]
		public IEnumerable<AppointmentData> GetTimeslots(SchedulerInfo schedulerInfo)
		{
			List<AppointmentData> extraData = new List<AppointmentData>();
			DateTime start = new DateTime(schedulerInfo.ViewStart.Year, 
											schedulerInfo.ViewStart.Month,
											schedulerInfo.ViewStart.Day,
											0, 0, 0);
			DateTime end = new DateTime(schedulerInfo.ViewEnd.Year, 
										schedulerInfo.ViewEnd.Month, 
										schedulerInfo.ViewEnd.Day, 
										23, 59, 59);
			
			bool showMyProjectsOnly;
			// The stored setting is written to the presenter, and the same value drives the filter
			// below: when it is false, only reservations of the current project are returned.
			ReservationsPresenter.ShowAllProject = showMyProjectsOnly = Convert.ToBoolean(TypedSession.UserSettings.GetAspectValue(Personalization.Aspects.UserSite, SHOW_ALL_PROJECTS));
			// The offset is taken for the current moment, so it is compared below with the offset
			// at each reservation's own start time, which can differ across a daylight-saving
			// change.
			TimeSpan clientTimeZoneOffset = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now); 
			foreach (IReservation result in ReservationsPresenter.Get(new DateRange(start, end)))
			{
				// Reservations from other projects are skipped only when the "show all projects"
				// setting is off.
				if (result.ProjectName != AppContext.Current.Project && showMyProjectsOnly == false)
				{
					continue;
				}

				TimeSpan serverTimeZoneOffset = TimeZoneInfo.Local.GetUtcOffset(result.StartTime);
				if (clientTimeZoneOffset != serverTimeZoneOffset)
				{
					// The difference is in minutes despite the variable name, and each time is
					// shifted by that amount.
					int deltaHours = Convert.ToInt32(serverTimeZoneOffset.TotalMinutes - clientTimeZoneOffset.TotalMinutes);
					result.StartTime = result.StartTime.AddMinutes(deltaHours);
					result.EndTime = result.EndTime.AddMinutes(deltaHours);
				}

				AppointmentData data = new AppointmentData { ID = result.Id, Subject = CreateSubjectString(result), Description = result.Name + result.Type, Start = result.StartTime, End = result.EndTime };
				
				data.Attributes["ToolTip"] = String.Format("{1}\n ID:{0}\n {1}\n {2}{3}\n {4}:{5}\n {6}:{7}", result.Id, result.Name, Resources.TimeSlotService_User, result.CreatedBy, Resources.TimeSlotService_TotalVUser, result.TotalVusers, Resources.TimeSlotService_TotalHosts, result.NumberOfHostsAllocated);
                data.Attributes["Color"] = result.Color;
                data.Attributes["IsEditable"] = result.IsEditable.ToString();
				extraData.Add(data);
			}

			return extraData;
		}

		[WebMethod(true)]
		public void setShowAllProjects(bool showAll)
		{
			ReservationsPresenter.ShowAllProject = showAll;
			TypedSession.UserSettings.SetAspectValue(Personalization.Aspects.UserSite, SHOW_ALL_PROJECTS, showAll.ToString());
			TypedSession.UsProvider.SaveUserSettings(TypedSession.UserSettings);
		}

		[WebMethod(true)]
		public bool getShowAllProjects()
		{
			ReservationsPresenter.ShowAllProject = Convert.ToBoolean(TypedSession.UserSettings.GetAspectValue(Personalization.Aspects.UserSite, SHOW_ALL_PROJECTS));
			return ReservationsPresenter.ShowAllProject;
		}

		private string CreateSubjectString(IReservation currReservation)
		{
			DateTime endOfDay = new DateTime(currReservation.StartTime.Year, currReservation.StartTime.Month, currReservation.StartTime.Day, 23, 59, 59);
			TimeSpan duration = endOfDay - currReservation.StartTime;
			string subject;
			// The long format applies only when both the duration and the time left until midnight
			// are at least one full hour. A slot starting at 23:30 falls back to the short form
			// even if it lasts three hours.
			if (Math.Min((currReservation.DurationInMinutes.Value / 60), (int)duration.TotalMinutes / 60) < 1)
			{
				// In the short form, an unnamed slot tied to a test shows the id and test name
				// together.
				if ((currReservation.LinkedTestId.HasValue && string.IsNullOrEmpty(currReservation.Name)))
				{
					subject = string.Format("{0} - {1}", currReservation.Id, currReservation.LinkedTestName);
				}
				else
                {
                    subject = String.IsNullOrEmpty(currReservation.Name) ? currReservation.Id.ToString() : currReservation.Name;
                }
			}
			else
                subject = String.IsNullOrEmpty(currReservation.Name) ? currReservation.Id.ToString() : currReservation.Name;

			// The subject is HTML-encoded because it is inserted raw into the markup below. The
			// other user-supplied fields are encoded where they are added.
			subject = System.Web.HttpUtility.HtmlEncode(subject);

			List<string> dataToInclude = new List<string>
				{
					"<B>"+Resources.TimeSlotService_ID+"</B>" + currReservation.Id + "<BR>"
				};

			if (currReservation.LinkedTestId.HasValue)
			{
				dataToInclude.Add("<B>Test name: </B>" + System.Web.HttpUtility.HtmlEncode(currReservation.LinkedTestName) + " <BR>");
			}
			dataToInclude.Add("<B>Project name: </B>" + System.Web.HttpUtility.HtmlEncode(currReservation.ProjectName) + " <BR>");
			dataToInclude.Add("<B>" + Resources.TimeSlotService_User + "</B>" + System.Web.HttpUtility.HtmlEncode(currReservation.CreatedBy) + "<BR>");
			dataToInclude.Add(currReservation.TotalVusers + " " + Resources.TimeSlotService_TotalVUser + "<BR>");
			dataToInclude.Add(currReservation.NumberOfHostsAllocated + " " + Resources.TimeSlotService_TotalHosts + "<BR>");

			// One detail line is shown per whole hour, limited by what fits before midnight. For
			// example, a 180-minute slot starting at 22:00 gives min(3, 1) = 1 line, so only the
			// ID shows. A slot of 5 or more hours shows all lines, and no cap by midnight is
			// applied then.
			int maximumShowen = ((currReservation.DurationInMinutes.Value / 60) < dataToInclude.Count) ? Math.Min((currReservation.DurationInMinutes.Value / 60), (int)duration.TotalMinutes / 60) : dataToInclude.Count;

			var res = new StringBuilder();

			res.Append("<div class=''>");
			// The running icon is used only for a slot that has a run and is currently open.
			if (currReservation.RunId != null && currReservation.IsReservationOpened)
			{
				res.Append("<div style=\"display: inline-block; white-space: nowrap; \"><img src='/loadtest/Images/HPX/ictb_activ_16.png' />&nbsp;&nbsp;");
				res.Append("<label style=\"font-weight: bold; white-space: nowrap; vertical-align: top;\">"+subject+"</label></div><BR>");
			}
			else
			{
				res.Append("<strong style=\"white-space: nowrap; text-align: center; vertical-align: middle;\">" + subject + "</strong><BR>");
            }
			for (int i = 0; i < maximumShowen; i++)
			{
				res.Append(dataToInclude[i]);
			}
			res.Append("</div>");
			return res.ToString();
		}
		#endregion

		#region Methods for Reservation View

		/// <summary>
		/// Calculate availability for given reservation and search start time
		/// </summary>
		/// <param name="isEditMode">true if edit/clone reservation mode, false if new reservation</param>
		/// <param name="searchStartTime">start time in which to search for availability</param>
		/// <param name="reservation">reservation to check</param>
		/// <param name="autEnv">AUT Environment</param>
		/// <returns>IAvailabilityConflicts containg suggestion for new start time and
		/// a list of conflicting demands</returns>
		[WebMethod(true)]
		public IAvailabilityConflicts CalculateAvailability(bool isEditMode, DateTime searchStartTime, ReservationApi reservation, EnvSpecAPI autEnv)
		{
			DateTime serverTime = BLRegistry.Resolve<IServerBL>().GetTime().Time;
			// The client times are shifted by the server's UTC difference before availability is
			// checked. The same adjustment is repeated in Split and both submit methods.
			reservation.FromTime += ReservationsPresenter.GetServerUtcDiffInHours(serverTime);
			reservation.ToTime += ReservationsPresenter.GetServerUtcDiffInHours(serverTime);
			searchStartTime += ReservationsPresenter.GetServerUtcDiffInHours(serverTime);
			// In edit or clone mode the session demands are tagged with this reservation's id, so
			// its own allocation can be told apart from other bookings.
			return ReservationsPresenter.CalculateAvailability(searchStartTime, reservation, PrepareDemandsList(isEditMode, reservation.Id), autEnv);
		}

        /// <summary>
        /// Split reservation to two reservation.
        /// </summary>
        [WebMethod(true)]
        public IReservation Split(bool isEditMode, ReservationApi reservation, EnvSpecAPI autEnv)
        {
            DateTime serverTime = BLRegistry.Resolve<IServerBL>().GetTime().Time;
            reservation.FromTime += ReservationsPresenter.GetServerUtcDiffInHours(serverTime);
            reservation.ToTime += ReservationsPresenter.GetServerUtcDiffInHours(serverTime);
            int split = ReservationsPresenter.Split(reservation, PrepareDemandsList(isEditMode, reservation.Id), autEnv);
            return ReservationsPresenter.Get(split);
        }
        
        /// <summary>
		/// Submit new timeslot
		/// </summary>
		/// <param name="resId">Id of reservation if the reservation is to be edit. 
		/// to create new timeslot, supply -1</param>
		/// <param name="reservation">reservation containing timeslot information</param>
		/// <param name="autEnv">AUT Environment</param>
		/// <returns>reservation if successful, error code if not</returns>
		[WebMethod(true)]
		public IReservation SubmitTimeslot (int resId, ReservationApi reservation, EnvSpecAPI autEnv)
        {
            // Any positive id means an existing reservation is being edited. Zero or -1 creates a
            // new one, and the demands then carry -1 as their reservation id.
            bool isEdit = resId > 0;
            DateTime serverTime = BLRegistry.Resolve<IServerBL>().GetTime().Time;
            reservation.FromTime += ReservationsPresenter.GetServerUtcDiffInHours(serverTime);
            reservation.ToTime += ReservationsPresenter.GetServerUtcDiffInHours(serverTime);
            return ReservationsPresenter.SubmitTimeslot(resId, reservation, PrepareDemandsList(isEdit, resId), autEnv);
        }

        /// <summary>
        /// Submit new Recurrent timeslot
        /// </summary>
        /// <param name="resId">Id of reservation if the reservation is to be edit. 
        /// to create new timeslot, supply -1</param>
        /// <param name="reservation">reservation containing timeslot information</param>
        /// <param name="autEnv">AUT Environment</param>
        /// <returns>IRecurrentReservationAndConflictsReport if successful, null if not</returns>
        [WebMethod(true)]
        public IRecurrentReservationAndConflictsReport SubmitTimeslotRecurrentReport(int resId, ReservationApi reservation, EnvSpecAPI autEnv)
        {
            bool isEdit = resId > 0;
            DateTime serverTime = BLRegistry.Resolve<IServerBL>().GetTime().Time;
            reservation.FromTime += ReservationsPresenter.GetServerUtcDiffInHours(serverTime);
            reservation.ToTime += ReservationsPresenter.GetServerUtcDiffInHours(serverTime);
            return ReservationsPresenter.SubmitTimeslotRecurrentReport(resId, reservation, PrepareDemandsList(isEdit, resId), autEnv);
        }

		/// <summary>
		/// The list is new, but it holds the same demand objects as the session list, so the
		/// changes below also change the session demands.
		/// </summary>
		private IList<IDemandApi> PrepareDemandsList(bool isEditMode, int resID = -1)
		{
			IList<IDemandApi> demands = new List<IDemandApi>(Demands);
			int i = 1;
			foreach (IDemandApi demand in demands)
			{
				demand.ReservationId = isEditMode ? resID : -1;
				// The demands get temporary ids -1, -2, -3 and so on in list order, so they cannot
				// clash with stored positive ids.
				demand.Id = i * -1;
				demand.Order = 0;
				i++;
			}
			return demands;
		}

		/// <summary>
		/// Call ReservationsPresenter.SelectedReservationId method 
		/// </summary>
		/// <param name="selectedTimeslotId">Selected reservation id</param>
		[WebMethod(true)]
		public void SetSelectedTimeslot(int selectedTimeslotId)
		{
			ReservationsPresenter.SelectedReservationId = selectedTimeslotId;
		}

		/// <summary>
		/// Call ReservationsPresenter.SelectedReservationId method 
		/// </summary>
		/// <returns>Selected reservation id</returns>
		[WebMethod(true)]
		public int GetSelectedTimeslot()
		{
			return ReservationsPresenter.SelectedReservationId;
		}

		/// <summary>
		/// Call ReservationsPresenter.Get(ReservationsPresenter.SelectedReservationId) method
		/// </summary>
		/// <returns>Selected reservation data</returns>
		[WebMethod(true)]
		public IReservation GetSelectedTimeslotData()
		{
			return ReservationsPresenter.Get(ReservationsPresenter.SelectedReservationId);
		}

		/// <summary>
		/// Call ReservationsPresenter.GetMySchedule method
		/// </summary>
        /// <param name="clientTime">local time of client</param>
		/// <returns>List of selected reservations data</returns>
		[WebMethod(true)]
		public IList<IReservation> GetMyTimeslotsForToday(string clientTime)
		{
			DateTime clientDateTime = DateTime.Parse(clientTime, CultureInfo.InvariantCulture);
			DateTime serverTime = BLRegistry.Resolve<IServerBL>().GetTime().Time;
			// The client's offset is inferred as the client clock minus the server clock, then
			// rounded to whole half-hours.
			TimeSpan clientTimeZoneOffset = DateTime.Parse(clientTime, CultureInfo.InvariantCulture) - serverTime;
			// The offset is nudged 15 minutes away from zero, and the next line truncates to whole
			// 30-minute steps. This makes the two lines round to the nearest half hour. For
			// example, 2h13m becomes 2h28m and then 120 minutes, and -5h20m becomes -5h35m and
			// then -330 minutes.
			clientTimeZoneOffset += TimeSpan.FromMinutes(Math.Sign(clientTimeZoneOffset.TotalMinutes)*15); //15 min correction because of rounding
			clientTimeZoneOffset = TimeSpan.FromMinutes(((int) (clientTimeZoneOffset.TotalMinutes/30))*30); //round to custom time zone
			// "Today" is the server's calendar day. Reservations are then filtered by the client's
			// clock.
			DateTime serverStartDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
			DateTime serverEndDate =   new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);
			IList<IReservation> reservations = new List<IReservation>();
			foreach (IReservation currState in ReservationsPresenter.Get(new DateRange(serverStartDate, serverEndDate)))
			{
				DateTime clientStart = currState.StartTime;
				DateTime clientEnd = currState.EndTime;
				clientStart = clientStart + clientTimeZoneOffset;
				clientEnd = clientEnd + clientTimeZoneOffset;

				// Only reservations created by the current user in the current project are kept.
				if (currState.CreatedBy != AppContext.Current.UserName || currState.ProjectName != AppContext.Current.Project)
					continue;

                // A reservation is kept if it starts later on the client's current date, if it
                // ends within today and starts from now on, or if it is open, whatever its times.
                if ( (clientStart.Date == clientDateTime.Date && clientStart >= clientDateTime) ||
                    (clientEnd.Date == serverEndDate.Date && clientEnd <= serverEndDate && clientStart >= clientDateTime) ||
                    (currState.OpenStatus == "1") )
                {
					reservations.Add(currState);
                }
				
				

			}
			return reservations;

		}

		/// <summary>
		/// Collect hosts list data source
		/// </summary>
        /// <param name="appointmentId">appointment id</param>
		[WebMethod(true)]
		public IList<HostAllocation> GetHostsListDataSource(int appointmentId)
		{
			// Each allocated host name becomes one row, so a demand with no allocated names
			// produces no rows.
			return ReservationsPresenter.GetReservationDemands(appointmentId).SelectMany(rd => rd.AllocatedHostsNames, (rd, hostName) =>
					   new HostAllocation
					   {
						   Purpose = rd.Purpose,
						   Requested = String.IsNullOrEmpty(rd.FilterString) ? Resources.AnyRequestedHosts : rd.FilterString,
						   Actual = !String.IsNullOrEmpty(rd.AllocatedHosts) ? hostName : Resources.Allocated_Deleted
					   }).ToList<HostAllocation>();
		}

		/// <summary>
		/// Call ReservationsPresenter.SelectedReservationId method 
		/// </summary>
		/// <returns>Hosts Allocation data source</returns>
		[WebMethod(true)]
		public object SetSelectedTimeslotAndGetData(int id = -1)
		{
			ReservationsPresenter.SelectedReservationId = id;
			// A negative id clears the selection and returns null instead of host data.
			if (id < 0)
				return null;

			IList<HostAllocation> hostListSource = ReservationsPresenter.GetReservationDemands(id).SelectMany(rd => rd.AllocatedHostsNames, (rd, hostName) =>
					   new HostAllocation
						{
							Purpose = rd.Purpose,
							Requested = GetRequestedHost(rd),
							Actual = !String.IsNullOrEmpty(rd.AllocatedHosts) ? hostName : Resources.Allocated_Deleted
						}).ToList<HostAllocation>();

			return new { count = hostListSource.Count, hostsList = hostListSource, reservation = ReservationsPresenter.Get(id) };
		}

        /// <summary>
        /// Return a string that represent the requested host 
        /// </summary>
        /// <param name="rd">demand</param>
        private static string GetRequestedHost(IReservationDemand rd)
        {
            // For Load Generator demands we provide more information
            if (rd.Purpose == "Load Generator" && rd.Type != DemandType.SingleHost)
            {
                string requested = rd.Amount.ToString();

                // Only Load Generator demands that are not single-host get the amount plus
                // location and property details. Other demands show the raw filter or the "any"
                // text.
                if (rd.FilterString.Contains("HOST_LOCATION_ID"))
                {
                    // 17 is the length of "HOST_LOCATION_ID[", so the text right after the bracket
                    // is taken. The characters up to the closing bracket are read as the location
                    // id, and int.Parse throws if they are not digits.
                    string locationStr = rd.FilterString.Substring(rd.FilterString.IndexOf("HOST_LOCATION_ID[") + 17);
                    locationStr = locationStr.Substring(0, locationStr.IndexOf(']'));
                    string lname = BLRegistry.Resolve<ILocationBL>().Get(int.Parse(locationStr)).Name;
                    requested += String.Format(", {0} {1}", Resources.DemandLocation, lname);
                }

                if (rd.FilterString.Contains("HOST_PROP1"))
                {
                    // 11 is the length of "HOST_PROP1[". The last two characters of the rest are
                    // dropped to strip the closing characters.
                    string propertyName = rd.FilterString.Substring(rd.FilterString.IndexOf("HOST_PROP1[") + 11);
                    propertyName = propertyName.Substring(0, propertyName.Length - 2);
                    requested += String.Format(", {0} {1}", Resources.DemandProperties, propertyName);
                }

                if (!rd.FilterString.Contains("HOST_LOCATION_ID") && !rd.FilterString.Contains("HOST_PROP1"))
                {
                    requested += String.Format(", {0}", Resources.Any);
                }

                return requested;
            }
            // For the rest of the demand type we take the FilterString
            else if (!String.IsNullOrEmpty(rd.FilterString))
            {
                return rd.FilterString;
            }
            else
            {
                return Resources.AnyRequestedHosts;
            }
        }

        /// <summary>
        /// Collect hosts  data for pagination support
        /// </summary>
        /// <param name="startIndex">start index</param>
        /// <param name="maximumRows">maximum rows</param>
        /// <param name="sortExpressions">hosts contained </param>
        [WebMethod(true)]
        public object GetDataHostAllocation(int startIndex, int maximumRows, string sortExpressions)
        {
            // The rows come from the currently selected reservation.
            IList<HostAllocation> sortedList = GetHostsListDataSource(ReservationsPresenter.SelectedReservationId).Sort<HostAllocation>(sortExpressions).ToList<HostAllocation>();
            // The page holds the rows from startIndex on, up to maximumRows of them.
            return new { count = sortedList.Count, hosts = SortExpression.GetRange(sortedList, startIndex, maximumRows) };
        }

        /// <summary>
        /// Call TypedSession.UserSettings.SetAspectValue method
        /// </summary>
        [WebMethod(true)]
		public void SetSelectedSchedulerViewMode(int schedulerView)
		{
			TypedSession.UserSettings.SetAspectValue(Personalization.Aspects.UserSite, SCHEDULER_VIEW_MODE, schedulerView.ToString());
			TypedSession.UsProvider.SaveUserSettings(TypedSession.UserSettings);
		}

		/// <summary>
		/// Call TypedSession.UserSettings.GetAspectValue method
		/// </summary>
		/// <returns>selected scheduler view mode</returns>
		[WebMethod(true)]
		public object GetSelectedSchedulerViewMode(string clientTime)
		{
            int res;
			// A missing or non-numeric setting leaves the mode at 0. A stored -1 is shown as mode
			// 1.
			int.TryParse(TypedSession.UserSettings.GetAspectValue(Personalization.Aspects.UserSite, SCHEDULER_VIEW_MODE), out res);

            if (res == -1)
            {
                res = 1;
            }

            long selectedDayLong;
            DateTime? selectedDay = null;
            // The selected day is stored as local-time ticks by SetSelectedSchedulerDay. If it is
            // absent or does not parse, the day is returned as null.
            if (long.TryParse(TypedSession.UserSettings.GetAspectValue(Personalization.Aspects.UserSite, SCHEDULER_SELECTED_DAY), out selectedDayLong))
            {
                selectedDay = new DateTime(selectedDayLong);
            }
            
			return new { reservations = GetMyTimeslotsForToday(clientTime), mode = res, day = selectedDay, selectedReservationId = GetSelectedTimeslot() };
		}

        [WebMethod(true)]
        public void SetSelectedSchedulerDay(DateTime selectedDay)
        {
            // Ticks are stored after conversion to local time, so GetSelectedSchedulerViewMode
            // rebuilds the day from local ticks.
            TypedSession.UserSettings.SetAspectValue(Personalization.Aspects.UserSite, SCHEDULER_SELECTED_DAY, selectedDay.ToLocalTime().Ticks.ToString());
            TypedSession.UsProvider.SaveUserSettings(TypedSession.UserSettings);
        }

		[WebMethod(true)]
		public void SetViewStartDate(int year, int month, int day)
		{
            TypedSession.TimeslotsViewStartDate = new DateTime(year, month, day);
		}

		[WebMethod(true)]
		public DateTime? GetViewStartDate()
		{
            return TypedSession.TimeslotsViewStartDate;
		}
		#endregion

		#region Common Methods
        protected IList<IDemandApi> Demands
        {
            get
            {
                // The demand list lives in the session and is created empty on first access. Every
                // call in the same session shares it.
                if (Session["DemandsList"] == null)
                {
                    Session["DemandsList"] = new List<IDemandApi>();
                }

                return Session["DemandsList"] as IList<IDemandApi>;
            }
        }
        
        /// <summary>
        /// Call ReservationsPresenter.Refresh method
        /// </summary>
        [WebMethod(true)]
        public void Refresh()
		{
			ReservationsPresenter.Refresh();
		}

        /// <summary>
        /// Call ReservationsPresenter.DeleteFutureReservation method
        /// </summary>
        /// <returns>true if the delete was successful, else false</returns>
        [WebMethod(true)]
        public bool DeleteTimeslot()
        {
            bool res = false;
            if (ReservationsPresenter.SelectedReservationId > 0)
            {
                res = ReservationsPresenter.DeleteFutureReservation();
                // After a delete attempt, the selection is cleared and the data is reloaded,
                // whether the delete succeeded or not.
                ReservationsPresenter.SelectedReservationId = -1;
                ReservationsPresenter.Refresh();
            }
            else
                _logger.Warn(String.Format("unable to delete reservation, Selected reservation Id : {0} ", ReservationsPresenter.SelectedReservationId));
            return res;
        }

        /// <summary>
        /// Call ReservationsPresenter.DeleteFutureReservation method
        /// </summary>
        /// <param name="reservationId">Reservation Id </param>
        /// <returns>true if the delete was successful, else false</returns>
        [WebMethod(true, MessageName = "DeleteTimeslotById")]
        public bool DeleteTimeslot(int reservationId)
        {
            bool res = false;
            // This overload first makes the given id the selection. Ids of zero or less are logged
            // and nothing is deleted.
            ReservationsPresenter.SelectedReservationId = reservationId;

            if (ReservationsPresenter.SelectedReservationId > 0)
            {
                res = ReservationsPresenter.DeleteFutureReservation();
                ReservationsPresenter.SelectedReservationId = -1;
                ReservationsPresenter.Refresh();
            }
            else
                _logger.Warn(String.Format("unable to delete reservation, Selected reservation Id : {0} ", ReservationsPresenter.SelectedReservationId));
            return res;
        }

        /// <summary>
        /// Call ReservationsPresenter.IsRecurrentTimeslot method
        /// </summary>
        /// <param name="reservationId">Reservation Id </param>
        /// <returns>true if the selected timeslot is recurrent , else false</returns>
        [WebMethod(true)]
        public bool IsRecurrentTimeslot(int reservationId)
        {
            bool res = false;
            // Checking for recurrence also clears the selection and refreshes, so callers must
            // select the slot again afterwards.
            ReservationsPresenter.SelectedReservationId = reservationId;

            if (ReservationsPresenter.SelectedReservationId > 0)
            {
                res = ReservationsPresenter.IsRecurrentTimeslot();
                ReservationsPresenter.SelectedReservationId = -1;
                ReservationsPresenter.Refresh();
            }
            else
                _logger.Warn(String.Format("unable to delete reservation, Selected reservation Id : {0} ", ReservationsPresenter.SelectedReservationId));
            return res;
        }

        /// <summary>
        /// Call ReservationsPresenter.DeleteFutureRecurrentReservation method
        /// </summary>
        /// <param name="reservationId">Reservation Id </param>
        /// <returns>true if the delete was successful, else false</returns>
        [WebMethod(true)]
        public bool DeleteRecurrentTimeslot(int reservationId)
        {
            bool res = false;
            ReservationsPresenter.SelectedReservationId = reservationId;

            if (ReservationsPresenter.SelectedReservationId > 0)
            {
                res = ReservationsPresenter.DeleteFutureRecurrentReservation();
                ReservationsPresenter.SelectedReservationId = -1;
                ReservationsPresenter.Refresh();
            }
            else
                _logger.Warn(String.Format("unable to delete recurrent reservation, Selected reservation Id : {0} ", ReservationsPresenter.SelectedReservationId));
            return res;
        }

        /// <summary>
        /// Call ReservationsPresenter.Abort method
        /// </summary>
        /// <returns>0 if abort successful, else error code</returns>
		[WebMethod(true)]
		public int AbortTimeslot()
		{
			int res = 0;
            if (ReservationsPresenter.SelectedReservationId > 0)
            {
                int successfulAbort = ReservationsPresenter.Abort();
                ReservationsPresenter.SelectedReservationId = -1;
                ReservationsPresenter.Refresh();
                // Negative results from Abort are reported as 0. Only non-negative values pass
                // through.
                if (successfulAbort >= 0)
                    res = successfulAbort;
            }
            else
                _logger.Warn(String.Format("unable to abort reservation, Selected reservation Id : {0} ", ReservationsPresenter.SelectedReservationId));
			return res;
		}

        /// <summary>
        /// Get task details specified by id and return its status 
        /// </summary>
        /// <param name="taskId">Task Id</param>
        [WebMethod(true)]
	    public string GetTaskStatus(int taskId)
        {
            // Zero or negative ids and unknown tasks both return an empty string.
            if (taskId <= 0)
                return string.Empty;

            ITask task = GetTaskDetails(taskId);
            if (task == null)
                return string.Empty;

            return task.State.ToString();
	    }

        /// <summary>
        /// Get task details specified by id
        /// </summary>
        /// <param name="taskId">Task Id</param>
        /// <returns>Tasks</returns>
	    private ITask GetTaskDetails(int taskId)
	    {
	        return BLRegistry.Resolve<ITaskBL>().Get(taskId);
	    }
		#endregion

		#region Test Selection - Demands grid data source

		[WebMethod(true)]
		public void UpdateDemandsBySelectedTest(int testID)
		{
			Demands.Clear();
			var loadTestDemands = TestPlanPresenter.GetTestDemands(testID);
			foreach (var lDemand in loadTestDemands)
			{
				IDemandApi newDemand = new DemandApi();
				newDemand.Id = lDemand.ID;
				newDemand.Amount = lDemand.Amount;
				// A purpose list containing ';' is taken as both controller and load generator,
				// with the controller listed first.
				if (lDemand.Purpose.Contains(';'))
				{
					newDemand.Purposes = new List<DemandPurpose> { DemandPurpose.Controller, DemandPurpose.LoadGenerator };
				}
				else
				{
					newDemand.Purposes = new List<DemandPurpose> { lDemand.Purpose == "Controller" ? DemandPurpose.Controller : DemandPurpose.LoadGenerator };
				}
				newDemand.Type = GetDemandType(lDemand);
				newDemand.FilterString = lDemand.Filter;
				newDemand.Context = lDemand.Context;
				// Demands loaded from a test are marked as system demands.
				newDemand.IsSystemDemand = true;
				Demands.Add(newDemand);
			}

			// in case a controller was loaded, Controller should always be first
			IDemandApi controllerDemand = Demands.FirstOrDefault(d => d.Purposes[0] == DemandPurpose.Controller);
			if (controllerDemand != null)
			{
				Demands.Remove(controllerDemand);
				Demands.Insert(0, controllerDemand);
			}
		}

		[WebMethod(true)]
		public void ResetDemands()
		{
			Demands.Clear();
			// After a reset, the list holds a single dedicated controller host.
			Demands.Add(new DemandApi()
			{
				Type = DemandType.Hosts,
				Purposes = new List<DemandPurpose> { DemandPurpose.Controller },
				Amount = 1,
				IsSystemDemand = true,
				Context = "Dedicated"
			});
		}

		private DemandType GetDemandType(ILoadTestDemand d)
		{
			switch (d.AllocType)
			{
				case 0: return DemandType.Hosts;
				case 1: return DemandType.SingleHost;
				case 2: return DemandType.SVUserGroup;
				// Unknown allocation types are treated as regular host demands.
				default: return DemandType.Hosts;
			}
		}
		#endregion
		
		#region Parameterize Dialog - Data source for strings grid (instances)
		/// <summary>
		/// Call InstancesPresenter.GetAllLoadTestInstances method
		/// </summary>
        /// <param name="testID">Test id</param>
		/// <returns>List of instances</returns>
		[WebMethod(true)]
		public object GetTestInstancesByTestID(int testID)
		{
			var instances = new Dictionary<int, string>();
			foreach (var instance in InstancesPresenter.GetAllLoadTestInstances(testID))
			{
				string instancePath = InstancesPresenter.GetTestSetsTreeFullPath(instance.TestSetId);
				// The first five characters of the tree path are dropped. Substring throws if the
				// path is shorter than that. A repeated instance id makes Dictionary.Add throw.
				instances.Add(instance.Id, instancePath.Substring(5) + "\\" + instance.Name);
			}

			return instances.Select(a => new { ID = a.Key, Path = a.Value });
		}

		[WebMethod(true)]
		public int GetTestNumberOfVusers(int testID)
		{
			return TestPlanPresenter.GetTestById(testID).Vusers;
		}

		[WebMethod(true)]
		public bool IsValidTest(int testID)
		{
			// The Valid field is an int, and any non-zero value counts as valid.
			return TestPlanPresenter.GetTestById(testID).Valid == 0 ? false : true; //valid value is int, but init = 0
		}
		
		#endregion

        // Get resources not needed at this time
        [WebMethod]
        public IEnumerable<ResourceData> GetResources(SchedulerInfo schedulerInfo)
        {
            return new List<ResourceData>();
        }


        #region AUT Environment Dialog

        /// <summary>
        /// Update list of realized topologies
        /// If the selected value already exist in the topology combobox, this method will get all the topologies under the selected group.
        /// If the selected value doesn't exist in the topology combobox, it means the user made some changes in his metadata file and the element doesn't exist anymore - 
        /// in that case we clear the list in the combobox.
        /// </summary>
        [WebMethod(true)]
        public object autEnviromentIndexChanged(string SelectedNodeID)
        {
            Dictionary<string, string> selectedNodeDict = new Dictionary<string, string>();
            if (SelectedNodeID != null)
            {
                // A non-numeric id makes int.Parse throw. A null id returns an empty list.
                var groupId = int.Parse(SelectedNodeID);
                var grpTopologies = BLRegistry.Resolve<IRealizedTopologiesCommandBL>().Get(groupId);
                if (grpTopologies != null)
                {
                    if (grpTopologies.List != null && grpTopologies.ListAsDictionary.Count > 0)
                        foreach (var pair in grpTopologies.ListAsDictionary)
                            selectedNodeDict.Add(pair.Key, pair.Value);
                }
            }

            // We need to convert to anonymous strong typed collection becuase the ajax request is
            // failing when we pass a list of key/value pairs directly
            return selectedNodeDict.Select(a => new { ID = a.Key, Path = a.Value });
        }
        #endregion
    }

}
