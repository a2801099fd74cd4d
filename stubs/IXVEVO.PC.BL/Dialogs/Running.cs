// Stand-in for the server's run start: test instances, timeslots (reservations) checked against the project's limits, and runs that start in memory (no controller is reached).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using IXVEVO.PC.BL.Authorization;
using PostRunActionEnum = IXVEVO.PC.BL.Reservations.PostRunActionEnum;
using IXVEVO.PC.BL.Runs;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Model.Impl;

namespace IXVEVO.PC.Web.Model.Api
{
    /// <summary>A run as the dashboard's run lists show it.</summary>
    public partial interface IRun
    {
        int Id { get; }
        int? TestInstanceId { get; }
    }

    public partial class RunItem : IRun
    {
        public int Id { get; set; }
        public int? TestInstanceId { get; set; }
    }

    /// <summary>A test placed in a test set.</summary>
    public partial interface ITestInstance
    {
        int Id { get; }
        int TestId { get; }
        int TestSetId { get; }
        string Responsible { get; }
    }

    /// <summary>A timeslot as the start-run dialog lists it.</summary>
    public partial interface IReservation
    {
        int Id { get; }
        string Name { get; }
        DateTime StartTime { get; set; }
        DateTime EndTime { get; set; }
        int? DurationInMinutes { get; }
        int NumberOfHostsAllocated { get; }
        int TotalVusers { get; }
    }

    /// <summary>The timeslots a run could use, and what keeps a new one from being reserved (ReservationReasons, reason XML).</summary>
    public partial interface ICandidateReservationsResponse
    {
        IList<IReservation> Reservations { get; }
        string ReservationReasons { get; }
        bool IsTestValid { get; }
        int TestDemandHostsNumber { get; }
        int TestDemandVusers { get; }
        /// <summary>"Purpose: kind" per host the test demands.</summary>
        IList<string> TestDemandHosts { get; }
    }

    /// <summary>SuccessStatus: 0 failed, 1 started (Info holds "qcRunID=..."), 2 no timeslot, 3 environment error.</summary>
    public partial interface IStartRunResponse
    {
        int SuccessStatus { get; }
        string Info { get; }
    }
}

namespace IXVEVO.PC.Web.Model.Impl
{
    public partial class TestInstance : ITestInstance
    {
        public int Id { get; set; }
        public int TestId { get; set; }
        public int TestSetId { get; set; }
        public string Responsible { get; set; }
        public string TestSetName { get; set; }
        public string TestInstanceFullPath { get; set; }
    }

    public partial class Reservation : Api.IReservation
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public int? DurationInMinutes { get; set; }
        public int NumberOfHostsAllocated { get; set; }
        public int TotalVusers { get; set; }
    }

    public partial class CandidateReservationsResponse : ICandidateReservationsResponse
    {
        public IList<Api.IReservation> Reservations { get; set; }
        public string ReservationReasons { get; set; }
        public bool IsTestValid { get; set; }
        public int TestDemandHostsNumber { get; set; }
        public int TestDemandVusers { get; set; }
        public IList<string> TestDemandHosts { get; set; }
    }

    public partial class StartRunResponse : IStartRunResponse
    {
        public int SuccessStatus { get; set; }
        public string Info { get; set; }
    }
}

namespace IXVEVO.PC.BL.Reservations
{
    public enum PostRunActionEnum
    {
        DoNothing = 0,
        DoNotCollate = 0,
        CollateOnly = 1,
        CollateRunResults = 1,
        CollateAnalyze = 2,
        CollateAndAnalyzeResults = 2
    }
}

namespace IXVEVO.PC.Web.Presentation.Api
{
    public partial interface ITestSetPresenter
    {
        IList<ITestInstance> GetAllLoadTestInstances(int loadTestId);
        ITestInstance GetTestInstance(int testInstanceId);
        void SetSelectedTestSet(int testSetId);
        /// <summary>Selects the instance, its test set and its test.</summary>
        void SetSelectedTestInstance(int testInstanceId);
        /// <summary>The instance's timeslots: in new mode one new timeslot (-1) from now, else its open timeslots.</summary>
        ICandidateReservationsResponse GetCandidateReservations(int testInstanceId, int loadTestId, bool isNewReservation, DateTime startTime, int durationInMinutes, string userName, bool useVuds, int vudsAmount);
        /// <summary>As above for the rerun of a run of the test.</summary>
        ICandidateReservationsResponse GetCandidateReservations(bool isNewReservation, DateTime startTime, int durationInMinutes, string userName, bool useVuds, int vudsAmount, int loadTestId);
        /// <summary>Reruns the test in the timeslot (-1: a new one).</summary>
        IStartRunResponse StartRun(int reservationId, int durationInMinutes, PostRunActionEnum postRunAction, bool useVuds, int vudsAmount, string topologyName, string topologyId, int? autEnvConfigurationId);
        IStartRunResponse StartRun(int testInstanceId, int loadTestId, int reservationId, int durationInMinutes, PostRunActionEnum postRunAction, bool useVuds, int vudsAmount, string topologyName, string topologyId, int? autEnvConfigurationId);
        /// <summary>True when the project keeps versions of tests.</summary>
        bool IsTestSupportsVersioning();
    }

    public partial class TestSetPermissions
    {
        public bool IsAllowRunTest
        {
            get { return BL.BLRegistry.Resolve<IAuthorizationManager>().IsActionAllowed("Run", "Create"); }
        }
    }

    public partial interface ITestPlanPresenter
    {
        string GetTestNameById(int testId);
    }

    public partial interface IRunsPresenter
    {
        IEnumerable<Web.Model.Api.IRun> GetRunsByTest(int testId);
        RunsPermissions Permissions { get; }
    }

    public partial class RunsPermissions
    {
        public bool IsAllowCollateResults
        {
            get { return BL.BLRegistry.Resolve<IAuthorizationManager>().IsActionAllowed("Run", "Collate"); }
        }

        public bool IsAllowAnalyzeResults
        {
            get { return BL.BLRegistry.Resolve<IAuthorizationManager>().IsActionAllowed("Run", "Analyze"); }
        }
    }

    public partial interface IPresenter
    {
        IRunsPresenter GetRunsPresenter();
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class Presenter
    {
        private readonly RunsPresenter _runsPresenter = new RunsPresenter();

        public Api.IRunsPresenter GetRunsPresenter()
        {
            return _runsPresenter;
        }
    }

    public partial class TestPlanPresenter
    {
        public string GetTestNameById(int testId)
        {
            var entry = DialogsData.FindTest(testId);
            return entry == null ? null : entry.Name;
        }
    }

    public partial class RunsPresenter : Api.IRunsPresenter
    {
        public Api.RunsPermissions Permissions
        {
            get { return new Api.RunsPermissions(); }
        }

        public IEnumerable<Web.Model.Api.IRun> GetRunsByTest(int testId)
        {
            lock (StandInData.Sync)
                return RunData.All.Where(r => r.TestId == testId).Select(r => (Web.Model.Api.IRun)new RunItem { Id = r.Id, TestInstanceId = r.TestInstanceId, TestId = r.TestId, State = r.State }).ToList();
        }
    }

    public partial class TestSetPresenter
    {
        public int SelectedTestSetId { get; private set; }
        public int SelectedTestInstanceId { get; private set; }

        public IList<ITestInstance> GetAllLoadTestInstances(int loadTestId)
        {
            lock (StandInData.Sync)
                return DialogsData.Data.Instances.Where(i => i.TestId == loadTestId).Select(ToInstance).ToList();
        }

        public ITestInstance GetTestInstance(int testInstanceId)
        {
            lock (StandInData.Sync)
            {
                var instance = DialogsData.Data.Instances.FirstOrDefault(i => i.Id == testInstanceId);
                if (instance == null)
                    throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Test instance {0} was not found.", testInstanceId));
                return ToInstance(instance);
            }
        }

        private static ITestInstance ToInstance(InstanceRecord record)
        {
            return new TestInstance { Id = record.Id, TestId = record.TestId, TestSetId = record.TestSetId, Responsible = record.Responsible };
        }

        public void SetSelectedTestSet(int testSetId)
        {
            SelectedTestSetId = testSetId;
        }

        public void SetSelectedTestInstance(int testInstanceId)
        {
            SelectedTestInstanceId = testInstanceId;
            lock (StandInData.Sync)
            {
                var instance = DialogsData.Data.Instances.FirstOrDefault(i => i.Id == testInstanceId);
                if (instance != null)
                {
                    SelectedTestSetId = instance.TestSetId;
                    SelectedTest_Id = instance.TestId;
                }
            }
        }

        public bool IsTestSupportsVersioning()
        {
            return DialogsData.IsVersioningEnabled;
        }

        public ICandidateReservationsResponse GetCandidateReservations(int testInstanceId, int loadTestId, bool isNewReservation, DateTime startTime, int durationInMinutes, string userName, bool useVuds, int vudsAmount)
        {
            return Candidates(testInstanceId, loadTestId, isNewReservation, startTime, durationInMinutes, useVuds, vudsAmount);
        }

        public ICandidateReservationsResponse GetCandidateReservations(bool isNewReservation, DateTime startTime, int durationInMinutes, string userName, bool useVuds, int vudsAmount, int loadTestId)
        {
            return Candidates(SelectedTestInstanceId, loadTestId, isNewReservation, startTime, durationInMinutes, useVuds, vudsAmount);
        }

        private static ICandidateReservationsResponse Candidates(int testInstanceId, int loadTestId, bool isNewReservation, DateTime startTime, int durationInMinutes, bool useVuds, int vudsAmount)
        {
            var test = DialogsData.LoadTest(loadTestId);
            var vusers = useVuds ? vudsAmount : test.Vusers;
            var response = new CandidateReservationsResponse
            {
                IsTestValid = !test.IsInvalid && DialogsData.FindTest(loadTestId) != null,
                TestDemandHosts = test.Hosts.ToList(),
                TestDemandHostsNumber = test.Hosts.Count,
                TestDemandVusers = vusers,
                Reservations = new List<IReservation>()
            };
            lock (StandInData.Sync)
            {
                if (isNewReservation)
                {
                    response.ReservationReasons = ReservationReasonsXml.Build(vusers, test.Hosts.Count, DialogsData.Data.VuserLimit, DialogsData.Data.HostLimit);
                    response.Reservations.Add(new Web.Model.Impl.Reservation
                    {
                        Id = -1, Name = "New", StartTime = startTime, EndTime = startTime.AddMinutes(durationInMinutes), DurationInMinutes = durationInMinutes,
                        NumberOfHostsAllocated = test.Hosts.Count, TotalVusers = vusers
                    });
                }
                else
                {
                    foreach (var record in DialogsData.Data.Reservations.Where(r => r.TestInstanceId == testInstanceId && BL.Reservations.ReservationBL.End(r) > DateTime.Now))
                        response.Reservations.Add(BL.Reservations.ReservationBL.ToModel(record));
                }
            }
            return response;
        }

        public IStartRunResponse StartRun(int reservationId, int durationInMinutes, PostRunActionEnum postRunAction, bool useVuds, int vudsAmount, string topologyName, string topologyId, int? autEnvConfigurationId)
        {
            return StartRun(SelectedTestInstanceId, SelectedTest_Id, reservationId, durationInMinutes, postRunAction, useVuds, vudsAmount, topologyName, topologyId, autEnvConfigurationId);
        }

        /// <summary>Starts the run: in the timeslot, or in a new one when the project's limits allow the test's demands.</summary>
        public IStartRunResponse StartRun(int testInstanceId, int loadTestId, int reservationId, int durationInMinutes, PostRunActionEnum postRunAction, bool useVuds, int vudsAmount, string topologyName, string topologyId, int? autEnvConfigurationId)
        {
            lock (StandInData.Sync)
            {
                var instance = DialogsData.Data.Instances.FirstOrDefault(i => i.Id == testInstanceId && i.TestId == loadTestId);
                if (instance == null)
                    return new StartRunResponse { SuccessStatus = 0 };
                if (autEnvConfigurationId.HasValue && topologyId == null)
                    return new StartRunResponse { SuccessStatus = 3 };
                var reservation = DialogsData.Data.Reservations.FirstOrDefault(r => r.Id == reservationId && r.TestInstanceId == testInstanceId && BL.Reservations.ReservationBL.End(r) > DateTime.Now);
                var test = DialogsData.LoadTest(loadTestId);
                if (reservation == null)
                {
                    if (reservationId > 0 || ReservationReasonsXml.Build(useVuds ? vudsAmount : test.Vusers, test.Hosts.Count, DialogsData.Data.VuserLimit, DialogsData.Data.HostLimit) != null)
                        return new StartRunResponse { SuccessStatus = 2 };
                    reservation = new ReservationRecord
                    {
                        Id = StandInData.NewId(), Name = DialogsData.FindTest(loadTestId).Name, TestInstanceId = testInstanceId,
                        StartsInMinutes = (int)(DateTime.Now - DialogsData.Started).TotalMinutes, DurationInMinutes = durationInMinutes,
                        Hosts = test.Hosts.Count, Vusers = useVuds ? vudsAmount : test.Vusers, PostRunAction = (int)postRunAction, VUDs = useVuds ? vudsAmount : (int?)null
                    };
                    DialogsData.Data.Reservations.Add(reservation);
                }
                var run = new RunRecord
                {
                    Id = StandInData.NewId(), Name = DialogsData.FindTest(loadTestId).Name, Project = Security.SSO.AppContext.Current.Project, TestId = loadTestId,
                    TestSetId = instance.TestSetId, TestInstanceId = instance.Id, ReservationId = reservation.Id, State = "Initializing", Controller = test.Controller,
                    PostRunAction = postRunAction.ToString()
                };
                RunData.All.Add(run);
                return new StartRunResponse { SuccessStatus = 1, Info = string.Format("qcRunID={0}&ReservationID={1}", run.Id, reservation.Id) };
            }
        }
    }

    /// <summary>The reasons a new timeslot can't be reserved, in the server's reason XML (null when there are none).</summary>
    internal static class ReservationReasonsXml
    {
        public static string Build(int vusers, int hosts, int vuserLimit, int hostLimit)
        {
            var reasons = new List<string>();
            if (vusers > vuserLimit)
                reasons.Add(string.Format("The test needs {0} Vusers; the project may use {1}.", vusers, vuserLimit));
            if (hosts > hostLimit)
                reasons.Add(string.Format("The test needs {0} hosts; the project may use {1}.", hosts, hostLimit));
            return reasons.Count == 0 ? null
                : "<Reasons>" + string.Concat(reasons.Select(r => "<Reason Type=\"Resource\" Message=\"" + SecurityElement.Escape(r) + "\" />")) + "</Reasons>";
        }
    }
}

namespace IXVEVO.PC.BL.StandIn
{
    public partial class RunRecord
    {
        public int? TestSetId { get; set; }
        public int? TestInstanceId { get; set; }
        public int? ReservationId { get; set; }
        public string PostRunAction { get; set; }
    }
}

namespace IXVEVO.PC.BL.Reservations
{
    /// <summary>A timeslot as the server keeps it.</summary>
    public partial interface IReservation
    {
        int Id { get; }
        PostRunActionEnum? PostRunAction { get; }
        /// <summary>"Y" when the timeslot uses VUDs.</summary>
        string VUDSMode { get; }
        int? VUDs { get; }
        int? ReservationTotalVusers { get; }
    }

    public partial class LabReservation : IReservation
    {
        public int Id { get; set; }
        public PostRunActionEnum? PostRunAction { get; set; }
        public string VUDSMode { get; set; }
        public int? VUDs { get; set; }
        public int? ReservationTotalVusers { get; set; }
    }

    public partial interface IReservationBL
    {
        /// <summary>The timeslot, or null.</summary>
        IReservation Get(int id);
    }

    public partial class ReservationBL : IReservationBL
    {
        public IReservation Get(int id)
        {
            lock (StandInData.Sync)
            {
                var record = DialogsData.Data.Reservations.FirstOrDefault(r => r.Id == id);
                return record == null ? null : new LabReservation
                {
                    Id = record.Id, PostRunAction = (PostRunActionEnum?)record.PostRunAction, VUDSMode = record.VUDs.HasValue ? "Y" : "N",
                    VUDs = record.VUDs, ReservationTotalVusers = record.Vusers
                };
            }
        }

        internal static DateTime End(ReservationRecord record)
        {
            return DialogsData.Started.AddMinutes(record.StartsInMinutes + record.DurationInMinutes);
        }

        internal static Web.Model.Api.IReservation ToModel(ReservationRecord record)
        {
            var start = DialogsData.Started.AddMinutes(record.StartsInMinutes);
            return new Web.Model.Impl.Reservation
            {
                Id = record.Id, Name = record.Name, StartTime = start, EndTime = End(record), DurationInMinutes = record.DurationInMinutes,
                NumberOfHostsAllocated = record.Hosts, TotalVusers = record.Vusers
            };
        }
    }
}
