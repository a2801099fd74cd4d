// Stand-in for the server's timeslot demands, recurrences, host filters, locations and host metadata used by the timeslot dialogs, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Web.Model.Api;

namespace IXVEVO.PC.Web.Model.Api
{
    public enum DemandType
    {
        Generic,
        AnyLab,
        LabWithAttributes,
        SpecificHost,
        Hosts = Generic,
        SingleHost = SpecificHost,
        SVUserGroup
    }

    public enum DemandPurpose
    {
        Controller,
        LoadGenerator,
        AutomatchLG
    }

    /// <summary>What a timeslot asks of the lab: an amount of hosts of a kind, or a host by name (FilterString).</summary>
    public partial interface IDemandApi
    {
        DemandType Type { get; set; }
        List<DemandPurpose> Purposes { get; set; }
        int Amount { get; set; }
        string FilterString { get; set; }
        bool IsSystemDemand { get; set; }
        string Context { get; set; }
    }

    /// <summary>A demand of a reserved timeslot and the hosts the lab gave it.</summary>
    public partial interface IReservationDemand
    {
        string Purpose { get; }
        string FilterString { get; }
        string[] AllocatedHostsNames { get; }
    }

    public enum TimeslotRecurrencePeriodicity
    {
        NoRecurrence,
        Daily,
        Weekly
    }

    public partial interface ITimeslotRecurrence
    {
        TimeslotRecurrencePeriodicity Periodicity { get; set; }
        int IntPeriodicity { get; }
        int Occurrencies { get; set; }
    }

    public partial interface IHostsTotals
    {
        int Total { get; }
    }
}

namespace IXVEVO.PC.Web.Model.Impl
{
    public partial class DemandApi : IDemandApi
    {
        public DemandType Type { get; set; }
        public List<DemandPurpose> Purposes { get; set; }
        public int Amount { get; set; }
        public string FilterString { get; set; }
        public bool IsSystemDemand { get; set; }
        public string Context { get; set; }
    }

    public partial class ReservationDemand : IReservationDemand
    {
        public string Purpose { get; set; }
        public string FilterString { get; set; }
        public string[] AllocatedHostsNames { get; set; }
    }

    /// <summary>A recurrence from its periodicity ("0" none, "1" daily, "2" weekly, or the name) and number of occurrences.</summary>
    public partial class TimeslotRecurrence : ITimeslotRecurrence
    {
        public TimeslotRecurrence(string periodicity, string occurrencies)
        {
            TimeslotRecurrencePeriodicity value;
            int number;
            Periodicity = Enum.TryParse(periodicity, out value) ? value : TimeslotRecurrencePeriodicity.NoRecurrence;
            Occurrencies = int.TryParse(occurrencies, out number) && number > 0 ? number : 1;
        }

        public TimeslotRecurrencePeriodicity Periodicity { get; set; }

        public int IntPeriodicity
        {
            get { return (int)Periodicity; }
        }

        public int Occurrencies { get; set; }
    }

    public partial class HostsTotals : IHostsTotals
    {
        public int Total { get; set; }
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public enum FilterMode
    {
        CHANGE_SEARCH_FILTER,
        LoadTests,
        MyRunTests,
        None,
        Editable,
        NonEditable,
        Reservation
    }

    /// <summary>How a view filters its list.</summary>
    public partial class Filter
    {
        public Filter(FilterMode mode)
        {
            Mode = mode;
        }

        public FilterMode Mode { get; set; }
    }

    public partial class Presenter : Api.IReservationsPresenter
    {
        public Filter HostsFilter { get; private set; }

        /// <summary>Sets the filter of the hosts list (the stand-in lists every host under any filter).</summary>
        public void SetFilter(Filter filter, object options)
        {
            HostsFilter = filter;
        }

        public IEnumerable<IHost> Get(out IHostsTotals totals)
        {
            List<int> ids;
            lock (StandInData.Sync)
                ids = HostData.Data.Hosts.Where(h => h.Id > 0).Select(h => h.Id).ToList();
            var hosts = ids.Select(GetHost).ToList();
            totals = new Web.Model.Impl.HostsTotals { Total = hosts.Count };
            return hosts;
        }

        /// <summary>One demand per host the timeslot holds (its purposes), with the host that the lab gave it while the timeslot is open or its run runs.</summary>
        public IEnumerable<IReservationDemand> GetReservationDemands(int reservationId)
        {
            // No timeslot selected (0 or below): no demands.
            if (reservationId <= 0)
                return new List<IReservationDemand>();
            lock (StandInData.Sync)
            {
                var reservation = DialogsData.Data.Reservations.FirstOrDefault(r => r.Id == reservationId);
                if (reservation == null)
                    throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Timeslot {0} was not found.", reservationId));
                var instance = DialogsData.Data.Instances.FirstOrDefault(i => i.Id == reservation.TestInstanceId);
                var demands = reservation.Demands ?? (instance == null ? new List<string>() : DialogsData.LoadTest(instance.TestId).Hosts);
                var allocated = RunData.All.Any(r => r.ReservationId == reservationId && r.State != "Finished")
                    || (Reservations.Start(reservation) <= DateTime.Now && BL.Reservations.ReservationBL.End(reservation) > DateTime.Now);
                var given = new List<string>();
                return demands.Select(d => d.Split(new[] { ": " }, 2, StringSplitOptions.None)).Select(d => (IReservationDemand)new Web.Model.Impl.ReservationDemand
                {
                    Purpose = d[0], FilterString = d.Length > 1 && d[1] != "Automatch" && d[1] != "Dedicated" ? d[1] : "",
                    AllocatedHostsNames = allocated ? Allocate(d[0], d.Length > 1 ? d[1] : "", given) : new string[0]
                }).ToList();
            }
        }

        /// <summary>The host the lab gives a demand: the host it names, else the first host of its purpose that the timeslot doesn't hold yet (none when there is none).</summary>
        private static string[] Allocate(string purpose, string filter, List<string> given)
        {
            var host = HostData.Data.Hosts.Where(h => h.Purposes.Contains(purpose) && !given.Contains(h.Name))
                .OrderBy(h => string.Equals(h.Name, filter, StringComparison.OrdinalIgnoreCase) ? 0 : 1).FirstOrDefault();
            if (host == null)
                return new string[0];
            given.Add(host.Name);
            return new[] { host.Name };
        }
    }
}

namespace IXVEVO.PC.Web.Presentation.Api
{
    public partial interface IHostsPresenter
    {
        void SetFilter(Impl.Filter filter, object options);
        IEnumerable<IHost> Get(out IHostsTotals totals);
    }

    public partial interface IReservationsPresenter
    {
        IEnumerable<IReservationDemand> GetReservationDemands(int reservationId);
    }
}

namespace IXVEVO.PC.BL.Locations
{
    public partial interface ILocationBL
    {
        IEnumerable<ILocation> Get();
    }

    public partial class LocationBL : ILocationBL
    {
        public IEnumerable<ILocation> Get()
        {
            lock (StandInData.Sync)
                return DialogsData.Data.Locations.Select(l => (ILocation)new Web.Model.Impl.Location { Id = l.Id, Name = l.Name, IsOfw = l.IsOfw }).ToList();
        }
    }
}

namespace IXVEVO.PC.BL.Metadata
{
    public partial class Field
    {
        public string PhysicalName { get; set; }
        public int? ListId { get; set; }
    }

    public partial class Fields : List<Field>
    {
    }

    public partial class List
    {
        public List<string> Items { get; set; }
    }

    /// <summary>The project's entity fields and value lists; the lab host's attributes are a list.</summary>
    public partial interface IMetadataBL
    {
        Fields GetFields(string entity);
        List GetList(int listId);
    }

    public partial class MetadataBL : IMetadataBL
    {
        private const int HOST_PROPERTIES_LIST = 1;

        public Fields GetFields(string entity)
        {
            var fields = new Fields();
            if (entity == "LabHost")
                fields.Add(new Field { PhysicalName = Web.LoadTest.HostManager.HOST_PROPERTIES_PHYSICAL_FIELD_NAME, ListId = HOST_PROPERTIES_LIST });
            return fields;
        }

        public List GetList(int listId)
        {
            lock (StandInData.Sync)
                return new List { Items = listId == HOST_PROPERTIES_LIST ? DialogsData.Data.HostProperties.ToList() : new List<string>() };
        }
    }
}

namespace IXVEVO.PC.LTOM.Model
{
    public partial class HostPurposes
    {
        /// <summary>The purposes written as one text ("Controller, Load Generator").</summary>
        public HostPurposes(string purposes) : base((purposes ?? "").Split(',').Select(p => p.Trim()).Where(p => p.Length > 0))
        {
        }

        /// <summary>The purposes as one text.</summary>
        public string Purposes
        {
            get { return string.Join(", ", this); }
        }

        public bool IsController
        {
            get { return Contains("Controller"); }
        }

        public bool IsLoadGenerator
        {
            get { return Contains("Load Generator"); }
        }

        public bool IsDataProcessor
        {
            get { return Contains("Data Processor"); }
        }
    }
}

namespace IXVEVO.PC.Web.LoadTest
{
    public partial class HostManager
    {
        public const string HOST_PROPERTIES_PHYSICAL_FIELD_NAME = "HOST_PROP1";
    }
}
