// Stand-in for what the dashboard's views ask of the server's lab, result store, trend reports, topology and sign-on beyond the dialogs' parts: host states, user files of runs, the trend report a page opens, a test's topology, token checks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using IXVEVO.PC.BL.Authorization;
using IXVEVO.PC.BL.Hosts;
using IXVEVO.PC.BL.StandIn;

namespace IXVEVO.PC.Web.Presentation.Api
{
    public partial interface IHostsPresenter
    {
        HostState GetHostState(int hostId);
        /// <summary>Sets the host's state and logs it in the host's event log.</summary>
        void ChangeHostState(int hostId, HostState state);
        HostRunTimeState GetHostRunTimeState(int hostId);
    }

    public partial interface ITopologyPresenter
    {
        /// <summary>The topology of the selected test's design (0: none).</summary>
        int GetId();
        string GetName();
    }

    public partial interface ITestPlanPresenter
    {
        /// <summary>The test-plan node the user selected, or null.</summary>
        Common.Node GetSelectedNode();
    }

    public partial interface IPALDataSetPresenter
    {
        PALReportPermissions Permissions { get; }
    }

    public partial class TestSetPermissions
    {
        public bool IsAllowCreateNewTest
        {
            get { return BL.BLRegistry.Resolve<IAuthorizationManager>().IsActionAllowed("Test", "Create"); }
        }

        public bool IsAllowRenameTest
        {
            get { return BL.BLRegistry.Resolve<IAuthorizationManager>().IsActionAllowed("Test", "Update"); }
        }
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class Presenter
    {
        /// <summary>The id of the root folder of the dashboard's trees.</summary>
        public const int ROOT_FOLDER_ID = 1000;

        public HostState GetHostState(int hostId)
        {
            HostState state;
            lock (StandInData.Sync)
                return Enum.TryParse(Host(hostId).State, out state) ? state : HostState.Operational;
        }

        public void ChangeHostState(int hostId, HostState state)
        {
            lock (StandInData.Sync)
                Host(hostId).State = state.ToString();
            DashboardLog.Add(IXVEVO.PC.Web.Model.Api.EventLogType.Host, hostId, string.Format("Host state changed to {0}.", state));
        }

        public HostRunTimeState GetHostRunTimeState(int hostId)
        {
            HostRunTimeState state;
            lock (StandInData.Sync)
                return Enum.TryParse(Host(hostId).RunTimeState, out state) ? state : HostRunTimeState.Idle;
        }

        private static HostRecord Host(int hostId)
        {
            var record = HostData.Data.Hosts.FirstOrDefault(h => h.Id == hostId);
            if (record == null)
                throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Host {0} was not found.", hostId));
            return record;
        }

        Api.PALReportPermissions Api.IPALDataSetPresenter.Permissions
        {
            get { return new Api.PALReportPermissions(); }
        }
    }

    public partial class TopologyPresenter
    {
        public int GetId()
        {
            var topology = SelectedTestTopology();
            return topology == null ? 0 : topology.ID;
        }

        public string GetName()
        {
            var topology = SelectedTestTopology();
            return topology == null ? null : topology.Name;
        }

        /// <summary>The topology of the test selected in the session, as its stored design has it.</summary>
        private static Web.LoadTest.TestTopology SelectedTestTopology()
        {
            // The session's presenter, under the key the site keeps it (IPresenter_<domain>_<project>).
            var context = Security.SSO.AppContext.Current;
            var session = System.Web.HttpContext.Current == null ? null : System.Web.HttpContext.Current.Session;
            var presenter = session == null ? null : session[string.Format("IPresenter_{0}_{1}", context.Domain, context.Project)] as Api.IPresenter;
            return presenter == null ? null : Web.LoadTest.LoadTestStore.StoredTopology(presenter.GetTestSetPresenter().SelectedTest_Id);
        }
    }

    public partial class TestPlanPresenter
    {
        /// <summary>The node of the selected unique id "Type:Id".</summary>
        public Common.Node GetSelectedNode()
        {
            var parts = (SelectedNodeUniqueId ?? "").Split(':');
            return parts.Length == 2 ? new Common.Node { Type = parts[0], Id = parts[1] } : null;
        }
    }
}

namespace IXVEVO.PC.BL.Results
{
    public partial interface IResult
    {
        /// <summary>The run the file belongs to.</summary>
        string RunId { get; set; }
        int ID { get; }
    }

    public partial class RunResult
    {
        public string RunId { get; set; }

        public int ID
        {
            get { return Id; }
        }
    }

    public partial interface IResultBL
    {
        /// <summary>Adds the result to its run and returns it with its id.</summary>
        IResult Create(IResult result);
        /// <summary>Stores the file as the result's content.</summary>
        void UploadFileToStorage(int resultId, string filePath);
    }

    public partial class ResultBL
    {
        public IResult Create(IResult result)
        {
            var record = new ResultRecord { Id = StandInData.NewId(), RunId = int.Parse(result.RunId), Name = result.Name, Type = result.Type };
            lock (StandInData.Sync)
                DialogsData.Data.Results.Add(record);
            return new RunResult { Id = record.Id, Name = record.Name, Type = record.Type, RunId = result.RunId };
        }

        public void UploadFileToStorage(int resultId, string filePath)
        {
            var content = File.ReadAllBytes(filePath);
            lock (StandInData.Sync)
                Find(resultId).Data = content;
        }
    }
}

namespace IXVEVO.PC.Security.SSO
{
    public partial class SSOWrapper
    {
        /// <summary>True for a token this wrapper issued; userName is the user it names.</summary>
        public bool Validate(string token, out string userName)
        {
            userName = null;
            try
            {
                var parts = Encoding.UTF8.GetString(Convert.FromBase64String(token ?? "")).Split(':');
                if (parts.Length != 3 || !Enum.IsDefined(typeof(Integration), parts[0]))
                    return false;
                userName = parts[1];
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}

namespace IXVEVO.PC.Platform.Common
{
    public partial class DateRange
    {
        public DateRange(DateTime? start, DateTime? end)
        {
            Start = start;
            End = end;
        }

        /// <summary>The range as a filter shows it: "&gt;=start", "&lt;=end" or both joined by " AND ".</summary>
        public string ToFilterExpression()
        {
            var parts = new List<string>();
            if (Start.HasValue && Start.Value != DateTime.MinValue)
                parts.Add(">=" + Start.Value.ToShortDateString());
            if (End.HasValue && End.Value != DateTime.MinValue)
                parts.Add("<=" + End.Value.ToShortDateString());
            return string.Join(" AND ", parts);
        }
    }
}
