// Stand-in for the server's test runs and the controllers that run them: runs kept in memory, seeded from Seed/runs.json; nothing reaches a controller.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;

namespace IXVEVO.PC.BL.StandIn
{
    public partial class RunRecord
    {
        public RunRecord()
        {
            LoadGenerators = new List<string>();
            ConnectedGenerators = new List<string>();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Project { get; set; }
        public int TestId { get; set; }
        public string State { get; set; }
        public string Controller { get; set; }
        /// <summary>The load generators the run uses; ConnectedGenerators those of them that are connected.</summary>
        public List<string> LoadGenerators { get; set; }
        public List<string> ConnectedGenerators { get; set; }
    }

    public partial class RunsSeed
    {
        public List<RunRecord> Runs = new List<RunRecord>();
    }

    public static partial class RunData
    {
        public static List<RunRecord> All
        {
            get { return StandInData.Get<RunsSeed>("runs").Runs; }
        }

        public static RunRecord Find(int id)
        {
            lock (StandInData.Sync)
                return All.FirstOrDefault(r => r.Id == id);
        }
    }
}

namespace IXVEVO.PC.Online.PresentationModel.Presenter
{
    /// <summary>The online view of one run.</summary>
    public partial class Presenter
    {
        internal Presenter(RunRecord run)
        {
            Run = run;
        }

        internal RunRecord Run { get; private set; }

        /// <summary>The controller machine that runs the test, as "host[:port]".</summary>
        public string CntrlMachineName
        {
            get { return Run.Controller; }
        }
    }
}

namespace IXVEVO.PC.Online.PresentationModel
{
    public static partial class PresenterManager
    {
        /// <summary>The run's presenter, or null when the stand-in has no such run.</summary>
        public static Presenter.Presenter GetMainPresenter(int runId)
        {
            var run = RunData.Find(runId);
            return run == null ? null : new Presenter.Presenter(run);
        }
    }
}

namespace IXVEVO.PC.PCS.Util.Helper
{
    /// <summary>Splits a controller address "host[:port]".</summary>
    public partial class LTOPConnectionHelper
    {
        public LTOPConnectionHelper(string controller)
        {
            var parts = (controller ?? string.Empty).Split(':');
            ControllerMachine = parts[0];
            int port;
            Port = parts.Length > 1 && int.TryParse(parts[1], out port) ? port : 54345;
        }

        public string ControllerMachine { get; private set; }
        public int Port { get; private set; }
    }
}

namespace IXVEVO.PC.Online.Model
{
    /// <summary>A load generator of a running test.</summary>
    public partial class OnlineLoadGeneratorData
    {
        public enum HostStatus { ADDING, DOWN, INIT, DISCONNECTING, READY, BUSY, ACTIVE, FAILED, NOT_VALID }
        public enum HostPlatform { Windows, Linux, Docker }
        public enum HostUtilization { UNKNOWN, LOW, MEDIUM, HIGH }

        public string Name { get; set; }
        public HostStatus Status { get; set; }
        public HostPlatform Platform { get; set; }
        public HostUtilization Utilization { get; set; }
    }
}

namespace IXVEVO.PC.LTOP.Proxy
{
    /// <summary>The controller's view of a running test.</summary>
    public partial interface ILTOPOnlineProxy : IDisposable
    {
        string HostName { get; set; }
        void SetConnectionParams(string machine, int port);
        IList<string> GetHostNames(int runId);
    }

    public partial class LTOPOnlineProxy : ILTOPOnlineProxy
    {
        public string HostName { get; set; }

        public void SetConnectionParams(string machine, int port)
        {
            HostName = machine;
        }

        public IList<string> GetHostNames(int runId)
        {
            var run = RunData.Find(runId);
            lock (StandInData.Sync)
                return run == null ? new List<string>() : run.LoadGenerators.ToList();
        }

        public void Dispose()
        {
        }
    }
}

namespace IXVEVO.PC.LTEM.Services
{
    public partial interface IPCRunTimeManagement
    {
        void ConnectGenerators(int runId, List<string> names);
        void DisconnectGenerators(int runId, List<string> names);
    }

    public partial class PCRunTimeManagement : IPCRunTimeManagement
    {
        public void ConnectGenerators(int runId, List<string> names)
        {
            var run = RunData.Find(runId);
            if (run == null)
                return;
            lock (StandInData.Sync)
                foreach (var name in names.Where(n => run.LoadGenerators.Contains(n) && !run.ConnectedGenerators.Contains(n)))
                    run.ConnectedGenerators.Add(name);
        }

        public void DisconnectGenerators(int runId, List<string> names)
        {
            var run = RunData.Find(runId);
            if (run == null)
                return;
            lock (StandInData.Sync)
                run.ConnectedGenerators.RemoveAll(names.Contains);
        }
    }
}

namespace IXVEVO.PC.Registry
{
    public static partial class GlobalRegistry
    {
        /// <summary>Service containers by configuration string; every one hands out the stand-in's classes.</summary>
        public static readonly ContainerSet Containers = new ContainerSet();

        public partial class ContainerSet
        {
            private readonly StandInContainer _container = new StandInContainer();

            public StandInContainer this[string configuration]
            {
                get { return _container; }
            }
        }
    }
}
