// Stand-in for the server's timeslot booking behind the dashboard's timeslot service: timeslots and their demands kept in memory (Seed/dialogs.json "Reservations"), demands checked against the lab's hosts and the project's limits.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Model.Impl;

namespace IXVEVO.PC.BL.StandIn
{
    public partial class ReservationRecord
    {
        public string Project { get; set; }
        public string CreatedBy { get; set; }
        /// <summary>The timeslots booked together as one recurrence share this id.</summary>
        public int? RecurrenceId { get; set; }
        /// <summary>"Purpose: host name, filter, Automatch or Dedicated", one a host (null: the demands of the instance's test).</summary>
        public List<string> Demands { get; set; }
    }
}

namespace IXVEVO.PC.Web.Model.Impl
{
    /// <summary>A timeslot as the booking form sends it (Id -1 or 0 for a new one; Vusers 0 for none).</summary>
    public partial class ReservationApi
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public DateTime FromTime { get; set; }
        public DateTime ToTime { get; set; }
        public int? TestInstanceId { get; set; }
        public int Vusers { get; set; }
        public TimeslotRecurrencePeriodicity Periodicity { get; set; }
        public int Occurrencies { get; set; }
    }

    /// <summary>The application environment a timeslot asks for (the stand-in books none).</summary>
    public partial class EnvSpecAPI
    {
    }

    public partial class HostAllocation
    {
        public string Purpose { get; set; }
        public string Requested { get; set; }
        public string Actual { get; set; }
    }

    public partial class DemandApi
    {
        public int Id { get; set; }
        public int ReservationId { get; set; }
        public int Order { get; set; }
    }

    public partial class ReservationDemand
    {
        public ReservationDemand()
        {
            Amount = 1;
        }

        public int Amount { get; set; }
        public DemandType Type { get; set; }

        public string AllocatedHosts
        {
            get { return string.Join(";", AllocatedHostsNames ?? new string[0]); }
        }
    }

    public partial class Reservation
    {
        public string ProjectName { get; set; }
        public string Type { get; set; }
        public string CreatedBy { get; set; }
        public string Color { get; set; }
        public bool IsEditable { get; set; }
        public int? LinkedTestId { get; set; }
        public string LinkedTestName { get; set; }
        public int? RunId { get; set; }
        public bool IsReservationOpened { get; set; }
        public string OpenStatus { get; set; }
    }

    public partial class AvailabilityConflicts : IAvailabilityConflicts
    {
        public DateTime? SuggestedStartTime { get; set; }
        public IList<IDemandApi> ConflictingDemands { get; set; }
    }

    public partial class RecurrentReservationAndConflictsReport : IRecurrentReservationAndConflictsReport
    {
        public IList<IReservation> Reservations { get; set; }
        public IList<DateTime> ConflictingStartTimes { get; set; }
    }
}

namespace IXVEVO.PC.Web.Model.Api
{
    public partial interface IDemandApi
    {
        int Id { get; set; }
        int ReservationId { get; set; }
        int Order { get; set; }
    }

    public partial interface IReservationDemand
    {
        int Amount { get; }
        DemandType Type { get; }
        /// <summary>The allocated hosts' names joined by ";" (empty when the lab has given none).</summary>
        string AllocatedHosts { get; }
    }

    public partial interface IReservation
    {
        string ProjectName { get; }
        /// <summary>A ReservationTypeEnum name.</summary>
        string Type { get; }
        string CreatedBy { get; }
        string Color { get; }
        bool IsEditable { get; }
        int? LinkedTestId { get; }
        string LinkedTestName { get; }
        int? RunId { get; }
        bool IsReservationOpened { get; }
        /// <summary>"0" over, "1" open now, "2" in the future.</summary>
        string OpenStatus { get; }
    }

    /// <summary>Whether a timeslot's demands can be met: the start to book at (null when they can't) and the demands that the lab can't meet.</summary>
    public partial interface IAvailabilityConflicts
    {
        DateTime? SuggestedStartTime { get; }
        IList<IDemandApi> ConflictingDemands { get; }
    }

    /// <summary>The timeslots a recurrence booked, and the starts that could not be booked.</summary>
    public partial interface IRecurrentReservationAndConflictsReport
    {
        IList<IReservation> Reservations { get; }
        IList<DateTime> ConflictingStartTimes { get; }
    }
}

namespace IXVEVO.PC.BL.LoadTestDemands
{
    /// <summary>What a test asks of the lab for one host: AllocType 0 any host, 1 a named host, 2 a service-virtualization group.</summary>
    public partial interface ILoadTestDemand
    {
        int ID { get; }
        int Amount { get; }
        string Purpose { get; }
        string Filter { get; }
        string Context { get; }
        int AllocType { get; }
    }

    public partial class LoadTestDemand : ILoadTestDemand
    {
        public int ID { get; set; }
        public int Amount { get; set; }
        public string Purpose { get; set; }
        public string Filter { get; set; }
        public string Context { get; set; }
        public int AllocType { get; set; }
    }
}

namespace IXVEVO.PC.BL.Server
{
    public partial class ServerTime
    {
        public DateTime Time { get; set; }
    }

    public partial interface IServerBL
    {
        ServerTime GetTime();
    }

    public partial class ServerBL
    {
        public ServerTime GetTime()
        {
            return new ServerTime { Time = ServerDateTime.Now };
        }
    }
}

namespace IXVEVO.PC.BL.Locations
{
    public partial interface ILocationBL
    {
        ILocation Get(int id);
    }

    public partial class LocationBL
    {
        public ILocation Get(int id)
        {
            var location = Get().FirstOrDefault(l => l.Id == id);
            if (location == null)
                throw new RemoteExceptions.EntityNotFoundException(string.Format("Location {0} was not found.", id));
            return location;
        }
    }
}

namespace IXVEVO.PC.BL.Tasks
{
    public partial interface ITaskBL
    {
        ITask Get(int taskId);
    }

    /// <summary>The lab's tasks (null for a task that is not there).</summary>
    public partial class TaskBL : ITaskBL
    {
        public ITask Get(int taskId)
        {
            lock (StandInData.Sync)
                if (!DialogsData.Data.Tasks.Any(t => t.Id == taskId))
                    return null;
            return new Web.Presentation.Impl.Presenter().Get(taskId);
        }
    }
}

namespace IXVEVO.PC.Web.Presentation.Api
{
    public partial interface IReservationsPresenter
    {
        int SelectedReservationId { get; set; }
        bool ShowAllProject { get; set; }
        /// <summary>The timeslots of every project that overlap the dates.</summary>
        IEnumerable<IReservation> Get(DateRange dateRange);
        /// <summary>The timeslot, or null.</summary>
        IReservation Get(int reservationId);
        IEnumerable<IReservation> Get(IEnumerable<int> reservationIds);
        /// <summary>The project's timeslots that have not ended, the earliest first.</summary>
        IList<IReservation> GetTopReservation(int count, bool isMyOnly);
        /// <summary>What the server's clock is ahead of UTC.</summary>
        TimeSpan GetServerUtcDiffInHours(DateTime serverTime);
        IAvailabilityConflicts CalculateAvailability(DateTime searchStartTime, ReservationApi reservation, IList<IDemandApi> demands, EnvSpecAPI autEnvironment);
        /// <summary>Cuts the timeslot at the new part's start; the new part's id.</summary>
        int Split(ReservationApi reservation, IList<IDemandApi> demands, EnvSpecAPI autEnvironment);
        /// <summary>Books the timeslot (resId &gt; 0: changes that one); throws when the lab or the project's limits can't meet it.</summary>
        IReservation SubmitTimeslot(int resId, ReservationApi reservation, IList<IDemandApi> demands, EnvSpecAPI autEnvironment);
        IRecurrentReservationAndConflictsReport SubmitTimeslotRecurrentReport(int resId, ReservationApi reservation, IList<IDemandApi> demands, EnvSpecAPI autEnvironment);
        /// <summary>Deletes the selected timeslot if it has not started.</summary>
        bool DeleteFutureReservation();
        bool IsRecurrentTimeslot();
        /// <summary>Deletes the selected timeslot's recurrence from the selected one on, where not started.</summary>
        bool DeleteFutureRecurrentReservation();
        /// <summary>Ends the selected open timeslot now: 0, or 1 when it is not open.</summary>
        int Abort();
        void Refresh();
    }

    public partial interface ITestPlanPresenter
    {
        /// <summary>The test's demands, one a host.</summary>
        IEnumerable<BL.LoadTestDemands.ILoadTestDemand> GetTestDemands(int testId);
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class TestPlanPresenter
    {
        public IEnumerable<BL.LoadTestDemands.ILoadTestDemand> GetTestDemands(int testId)
        {
            if (DialogsData.FindTest(testId) == null)
                throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Test {0} was not found.", testId));
            var id = 0;
            lock (StandInData.Sync)
                return DialogsData.LoadTest(testId).Hosts.Select(Reservations.Parse).Select(d => (BL.LoadTestDemands.ILoadTestDemand)new BL.LoadTestDemands.LoadTestDemand
                {
                    ID = ++id, Amount = 1, Purpose = d.Purpose, Filter = d.Filter, Context = d.Kind, AllocType = d.Filter.Length > 0 && !d.Filter.StartsWith("HOST_") ? 1 : 0
                }).ToList();
        }
    }

    public partial class Presenter
    {
        public int SelectedReservationId { get; set; }
        public bool ShowAllProject { get; set; }

        public Api.IReservationsPresenter GetReservationsPresenter()
        {
            return this;
        }

        IEnumerable<IReservation> Api.IReservationsPresenter.Get(DateRange dateRange)
        {
            return Reservations.Select(r => dateRange.Contains(Reservations.Start(r)) || dateRange.Contains(BL.Reservations.ReservationBL.End(r))
                || (dateRange.Start.HasValue && Reservations.Start(r) <= dateRange.Start.Value && BL.Reservations.ReservationBL.End(r) >= dateRange.Start.Value));
        }

        IReservation Api.IReservationsPresenter.Get(int reservationId)
        {
            return Reservations.Select(r => r.Id == reservationId).FirstOrDefault();
        }

        IEnumerable<IReservation> Api.IReservationsPresenter.Get(IEnumerable<int> reservationIds)
        {
            var ids = reservationIds.ToList();
            return Reservations.Select(r => ids.Contains(r.Id));
        }

        public IList<IReservation> GetTopReservation(int count, bool isMyOnly)
        {
            var project = Security.SSO.AppContext.Current.Project;
            var user = Security.SSO.AppContext.Current.UserName;
            return Reservations.Select(r => BL.Reservations.ReservationBL.End(r) > DateTime.Now && Reservations.Project(r) == project && (!isMyOnly || r.CreatedBy == user))
                .OrderBy(r => r.StartTime).Take(count).ToList();
        }

        public TimeSpan GetServerUtcDiffInHours(DateTime serverTime)
        {
            return TimeZoneInfo.Local.GetUtcOffset(serverTime);
        }

        public IAvailabilityConflicts CalculateAvailability(DateTime searchStartTime, ReservationApi reservation, IList<IDemandApi> demands, EnvSpecAPI autEnvironment)
        {
            DateTime? freeFrom;
            var conflicts = Reservations.Conflicts(reservation, demands, out freeFrom);
            return new AvailabilityConflicts { ConflictingDemands = conflicts, SuggestedStartTime = conflicts.Count == 0 ? searchStartTime : freeFrom };
        }

        public int Split(ReservationApi reservation, IList<IDemandApi> demands, EnvSpecAPI autEnvironment)
        {
            lock (StandInData.Sync)
            {
                var record = DialogsData.Data.Reservations.FirstOrDefault(r => r.Id == reservation.Id);
                if (record == null || reservation.FromTime <= Reservations.Start(record) || reservation.FromTime >= BL.Reservations.ReservationBL.End(record))
                    throw new ArgumentException(string.Format("Timeslot {0} can't be split at {1}.", reservation.Id, reservation.FromTime));
                var part = Reservations.Book(-1, reservation, demands, record.TestInstanceId);
                record.DurationInMinutes = (int)(reservation.FromTime - Reservations.Start(record)).TotalMinutes;
                return part.Id;
            }
        }

        public IReservation SubmitTimeslot(int resId, ReservationApi reservation, IList<IDemandApi> demands, EnvSpecAPI autEnvironment)
        {
            lock (StandInData.Sync)
                return Reservations.ToModel(Reservations.Book(resId, reservation, demands, reservation.TestInstanceId ?? 0));
        }

        /// <summary>Books each occurrence (daily or weekly) that the lab can meet, and reports the others' starts.</summary>
        public IRecurrentReservationAndConflictsReport SubmitTimeslotRecurrentReport(int resId, ReservationApi reservation, IList<IDemandApi> demands, EnvSpecAPI autEnvironment)
        {
            var report = new RecurrentReservationAndConflictsReport { Reservations = new List<IReservation>(), ConflictingStartTimes = new List<DateTime>() };
            var step = reservation.Periodicity == TimeslotRecurrencePeriodicity.Weekly ? 7 : 1;
            var recurrenceId = StandInData.NewId();
            var duration = reservation.ToTime - reservation.FromTime;
            var first = reservation.FromTime;
            lock (StandInData.Sync)
                for (var i = 0; i < (reservation.Periodicity == TimeslotRecurrencePeriodicity.NoRecurrence ? 1 : Math.Max(1, reservation.Occurrencies)); i++)
                {
                    reservation.FromTime = first.AddDays(i * step);
                    reservation.ToTime = reservation.FromTime + duration;
                    DateTime? freeFrom;
                    if (Reservations.Conflicts(reservation, demands, out freeFrom).Count > 0)
                    {
                        report.ConflictingStartTimes.Add(reservation.FromTime);
                        continue;
                    }
                    var record = Reservations.Book(i == 0 ? resId : -1, reservation, demands, reservation.TestInstanceId ?? 0);
                    record.RecurrenceId = recurrenceId;
                    report.Reservations.Add(Reservations.ToModel(record));
                }
            return report;
        }

        public bool DeleteFutureReservation()
        {
            lock (StandInData.Sync)
            {
                var removed = DialogsData.Data.Reservations.RemoveAll(r => r.Id == SelectedReservationId && Reservations.Start(r) > DateTime.Now) > 0;
                if (removed)
                    DashboardLog.Add(EventLogType.Timeslot, SelectedReservationId, "Timeslot deleted");
                return removed;
            }
        }

        public bool IsRecurrentTimeslot()
        {
            lock (StandInData.Sync)
                return DialogsData.Data.Reservations.Any(r => r.Id == SelectedReservationId && r.RecurrenceId.HasValue);
        }

        public bool DeleteFutureRecurrentReservation()
        {
            lock (StandInData.Sync)
            {
                var selected = DialogsData.Data.Reservations.FirstOrDefault(r => r.Id == SelectedReservationId && r.RecurrenceId.HasValue);
                if (selected == null)
                    return false;
                var from = Reservations.Start(selected);
                return DialogsData.Data.Reservations.RemoveAll(r => r.RecurrenceId == selected.RecurrenceId && Reservations.Start(r) >= from && Reservations.Start(r) > DateTime.Now) > 0;
            }
        }

        public int Abort()
        {
            lock (StandInData.Sync)
            {
                var record = DialogsData.Data.Reservations.FirstOrDefault(r => r.Id == SelectedReservationId);
                if (record == null || Reservations.Start(record) > DateTime.Now || BL.Reservations.ReservationBL.End(record) <= DateTime.Now)
                    return 1;
                record.DurationInMinutes = (int)(DateTime.Now - Reservations.Start(record)).TotalMinutes;
                DashboardLog.Add(EventLogType.Timeslot, record.Id, "Timeslot aborted");
                return 0;
            }
        }
    }

    /// <summary>The stand-in's timeslots and their demands.</summary>
    internal static class Reservations
    {
        internal class Demand
        {
            public string Purpose;
            /// <summary>"Dedicated", "Automatch" or the filter (a host name, or HOST_... conditions).</summary>
            public string Kind;
            public string Filter;
        }

        internal static Demand Parse(string text)
        {
            var parts = text.Split(new[] { ": " }, 2, StringSplitOptions.None);
            var kind = parts.Length > 1 ? parts[1] : "";
            return new Demand { Purpose = parts[0], Kind = kind, Filter = kind == "Dedicated" || kind == "Automatch" ? "" : kind };
        }

        internal static DateTime Start(ReservationRecord record)
        {
            return DialogsData.Started.AddMinutes(record.StartsInMinutes);
        }

        internal static string Project(ReservationRecord record)
        {
            return record.Project ?? Security.SSO.AppContext.Current.Project;
        }

        /// <summary>The demands as the timeslot keeps them: one text a host, the controller first.</summary>
        internal static List<string> ToTexts(IEnumerable<IDemandApi> demands)
        {
            return demands.OrderBy(d => d.Purposes.Contains(DemandPurpose.Controller) ? 0 : 1)
                .SelectMany(d => Enumerable.Repeat((d.Purposes.Contains(DemandPurpose.Controller) ? "Controller" : "Load Generator") + ": "
                    + (!string.IsNullOrEmpty(d.FilterString) ? d.FilterString : d.Purposes.Contains(DemandPurpose.Controller) ? "Dedicated" : "Automatch"), Math.Max(1, d.Amount))).ToList();
        }

        internal static List<IReservation> Select(Func<ReservationRecord, bool> match)
        {
            lock (StandInData.Sync)
                return DialogsData.Data.Reservations.Where(match).Select(ToModel).ToList();
        }

        internal static IReservation ToModel(ReservationRecord record)
        {
            var model = (Reservation)BL.Reservations.ReservationBL.ToModel(record);
            var instance = DialogsData.Data.Instances.FirstOrDefault(i => i.Id == record.TestInstanceId);
            var test = instance == null ? null : DialogsData.FindTest(instance.TestId);
            var run = RunData.All.LastOrDefault(r => r.ReservationId == record.Id);
            model.ProjectName = Project(record);
            model.Type = BL.Reservations.ReservationTypeEnum.LoadTest.ToString();
            model.CreatedBy = record.CreatedBy;
            model.LinkedTestId = test == null ? (int?)null : test.Id;
            model.LinkedTestName = test == null ? null : test.Name;
            model.RunId = run == null ? (int?)null : run.Id;
            model.IsReservationOpened = model.StartTime <= DateTime.Now && model.EndTime > DateTime.Now;
            model.OpenStatus = model.IsReservationOpened ? "1" : model.StartTime > DateTime.Now ? "2" : "0";
            model.IsEditable = model.EndTime > DateTime.Now && model.ProjectName == Security.SSO.AppContext.Current.Project;
            model.Color = model.IsReservationOpened ? "Green" : model.OpenStatus == "2" ? "Blue" : "Gray";
            return model;
        }

        /// <summary>The demands that the lab can't meet in the timeslot: too few hosts of the purpose (and location and attributes), or a named host that another timeslot then holds (freeFrom: when the last such holder ends).</summary>
        internal static IList<IDemandApi> Conflicts(ReservationApi reservation, IEnumerable<IDemandApi> demands, out DateTime? freeFrom)
        {
            freeFrom = null;
            var conflicts = new List<IDemandApi>();
            lock (StandInData.Sync)
            {
                var overlapping = DialogsData.Data.Reservations.Where(r => r.Id != reservation.Id && r.Demands != null && Start(r) < reservation.ToTime && BL.Reservations.ReservationBL.End(r) > reservation.FromTime).ToList();
                foreach (var demand in demands)
                {
                    var purpose = demand.Purposes.Contains(DemandPurpose.Controller) ? "Controller" : "Load Generator";
                    var hosts = HostData.Data.Hosts.Where(h => h.Purposes.Contains(purpose)).ToList();
                    if (demand.Type == DemandType.SpecificHost)
                    {
                        var holders = overlapping.Where(r => r.Demands.Select(Parse).Any(d => string.Equals(d.Filter, demand.FilterString, StringComparison.OrdinalIgnoreCase))).ToList();
                        if (!hosts.Any(h => string.Equals(h.Name, demand.FilterString, StringComparison.OrdinalIgnoreCase)) || holders.Count > 0)
                        {
                            conflicts.Add(demand);
                            if (holders.Count > 0 && hosts.Any(h => string.Equals(h.Name, demand.FilterString, StringComparison.OrdinalIgnoreCase)))
                                freeFrom = new[] { freeFrom ?? DateTime.MinValue, holders.Max(r => BL.Reservations.ReservationBL.End(r)) }.Max();
                        }
                        continue;
                    }
                    var filter = demand.FilterString ?? "";
                    var location = System.Text.RegularExpressions.Regex.Match(filter, @"HOST_LOCATION_ID\[(\d+)\]");
                    var attributes = System.Text.RegularExpressions.Regex.Match(filter, @"HOST_PROP1\[([^\]]*)\]");
                    var matching = hosts.Count(h => (!location.Success || h.LocationID == location.Groups[1].Value)
                        && (!attributes.Success || attributes.Groups[1].Value.Split(new[] { " And " }, StringSplitOptions.None).All(a => (h.Attributes ?? "").Split(';').Contains(a))));
                    if (matching < demand.Amount)
                        conflicts.Add(demand);
                }
            }
            if (conflicts.Any(c => c.Type != DemandType.SpecificHost))
                freeFrom = null;
            return conflicts;
        }

        /// <summary>Books a new timeslot (resId &lt;= 0) or changes the timeslot resId; call under StandInData.Sync.</summary>
        internal static ReservationRecord Book(int resId, ReservationApi reservation, IList<IDemandApi> demands, int testInstanceId)
        {
            if (reservation.ToTime <= reservation.FromTime)
                throw new ArgumentException("A timeslot must end after it starts.");
            if (!demands.Any(d => d.Purposes != null && d.Purposes.Contains(DemandPurpose.Controller)))
                throw new ArgumentException("A timeslot must reserve a controller.");
            DateTime? freeFrom;
            var conflicts = Conflicts(reservation, demands, out freeFrom);
            if (conflicts.Count > 0)
                throw new InvalidOperationException("The lab can't supply: " + string.Join(", ", ToTexts(conflicts).Distinct()) + (freeFrom.HasValue ? string.Format(" (free from {0:g})", freeFrom.Value) : "") + ".");
            var texts = ToTexts(demands);
            var hosts = texts.Count - demands.Count(d => d.Purposes.Contains(DemandPurpose.Controller) && d.Purposes.Contains(DemandPurpose.LoadGenerator));
            var reasons = ReservationReasonsText(reservation.Vusers, hosts);
            if (reasons != null)
                throw new InvalidOperationException(reasons);
            var record = resId > 0 ? DialogsData.Data.Reservations.FirstOrDefault(r => r.Id == resId) : null;
            if (resId > 0 && (record == null || BL.Reservations.ReservationBL.End(record) <= DateTime.Now))
                throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Timeslot {0} was not found or is over.", resId));
            if (record == null)
            {
                record = new ReservationRecord { Id = StandInData.NewId(), Project = Security.SSO.AppContext.Current.Project, CreatedBy = Security.SSO.AppContext.Current.UserName };
                DialogsData.Data.Reservations.Add(record);
            }
            record.Name = reservation.Name;
            record.TestInstanceId = testInstanceId;
            record.StartsInMinutes = (int)Math.Round((reservation.FromTime - DialogsData.Started).TotalMinutes);
            record.DurationInMinutes = (int)Math.Round((reservation.ToTime - reservation.FromTime).TotalMinutes);
            record.Hosts = hosts;
            record.Vusers = reservation.Vusers;
            record.Demands = texts;
            DashboardLog.Add(EventLogType.Timeslot, record.Id, resId > 0 ? "Timeslot changed" : "Timeslot booked");
            return record;
        }

        /// <summary>Why the project's limits refuse the timeslot, or null.</summary>
        private static string ReservationReasonsText(int vusers, int hosts)
        {
            var reasons = new List<string>();
            if (vusers > DialogsData.Data.VuserLimit)
                reasons.Add(string.Format("The timeslot needs {0} Vusers; the project may use {1}.", vusers, DialogsData.Data.VuserLimit));
            if (hosts > DialogsData.Data.HostLimit)
                reasons.Add(string.Format("The timeslot needs {0} hosts; the project may use {1}.", hosts, DialogsData.Data.HostLimit));
            return reasons.Count == 0 ? null : string.Join(" ", reasons);
        }
    }
}
