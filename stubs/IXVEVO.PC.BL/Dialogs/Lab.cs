// Stand-in for the server's lab: hosts, projects, load-test definitions and AUT environments (Seed/dialogs.json), changed in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.Hosts;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.BL.Tree;
using IXVEVO.PC.BL.Tree.Model;
using IXVEVO.PC.LTOM.Model;

namespace IXVEVO.PC.BL.StandIn
{
    public partial class LabHostRecord
    {
        public LabHostRecord()
        {
            Purposes = new List<string>();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Installation { get; set; }
        public string OsType { get; set; }
        public string State { get; set; }
        public string RunTimeState { get; set; }
        public List<string> Purposes { get; set; }
        public string LocationID { get; set; }
        public string MIListnerID { get; set; }
        public string Attributes { get; set; }
        public string Priority { get; set; }
        public bool SSLEnabled { get; set; }
        public bool SisEnabled { get; set; }
        public string Source { get; set; }
        public bool Private { get; set; }
    }

    public partial class ProjectSeedRecord
    {
        public int HostPoolID { get; set; }
        public string UniqueID { get; set; }
    }

    public partial class AutEnvironmentRecord
    {
        public int Id { get; set; }
        public int ParentId { get; set; }
        public string Name { get; set; }
        public bool IsFolder { get; set; }
        /// <summary>The realized topologies of a configuration: id → name.</summary>
        public Dictionary<string, string> Topologies { get; set; }
    }

    public partial class DialogsSeed
    {
        public ProjectSeedRecord Project = new ProjectSeedRecord();
        public List<AutEnvironmentRecord> AutEnvironments = new List<AutEnvironmentRecord>();
        public List<LabHostRecord> Hosts = new List<LabHostRecord>();
    }
}

namespace IXVEVO.PC.BL.Hosts
{
    public enum HostState
    {
        Operational,
        NonOperational,
        Unavailable,
        Active,
        Idle
    }

    public enum HostRunTimeState
    {
        Idle,
        Unallocated,
        Allocated
    }

    /// <summary>A host of the lab.</summary>
    public partial interface IHost
    {
        int ID { get; set; }
        string Name { get; set; }
        string Installation { get; set; }
        string OsType { get; set; }
        HostState State { get; set; }
        HostRunTimeState RunTimeState { get; set; }
        HostPurposes Purposes { get; set; }
        string LocationID { get; set; }
        string MIListnerID { get; set; }
        string Attributes { get; set; }
        string Priority { get; set; }
        bool SSLEnabled { get; set; }
        bool SisEnabled { get; set; }
        DateTime CreationTime { get; set; }
        int BelongsToPools { get; set; }
        string PUID { get; set; }
        string Domain { get; set; }
        string Source { get; set; }
    }

    public partial interface IHostBL
    {
        IHost Create(IHost host);
        IList<IHost> GetByNames(List<string> names);
        void Update(int id, IHost host);
        void Delete(int id);
    }

    public partial class HostBL : IHostBL
    {
        public IHost Create(IHost host)
        {
            lock (StandInData.Sync)
            {
                var record = new LabHostRecord { Id = StandInData.NewId() };
                Web.Model.Impl.HostModel.CopyTo(host, record);
                DialogsData.Data.Hosts.Add(record);
                return Web.Model.Impl.HostModel.From(record);
            }
        }

        public IList<IHost> GetByNames(List<string> names)
        {
            lock (StandInData.Sync)
                return DialogsData.Data.Hosts.Where(h => names.Contains(h.Name, StringComparer.OrdinalIgnoreCase)).Select(Web.Model.Impl.HostModel.From).ToList();
        }

        public void Update(int id, IHost host)
        {
            lock (StandInData.Sync)
            {
                var record = DialogsData.Data.Hosts.FirstOrDefault(h => h.Id == id);
                if (record == null)
                    throw new RemoteExceptions.EntityNotFoundException(string.Format("Host {0} was not found.", id));
                Web.Model.Impl.HostModel.CopyTo(host, record);
            }
        }

        public void Delete(int id)
        {
            lock (StandInData.Sync)
                DialogsData.Data.Hosts.RemoveAll(h => h.Id == id);
        }
    }
}

namespace IXVEVO.PC.Web.Model.Impl
{
    public partial class HostModel : BL.Hosts.IHost
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Installation { get; set; }
        public string OsType { get; set; }
        public HostState State { get; set; }
        public HostRunTimeState RunTimeState { get; set; }
        public HostPurposes Purposes { get; set; }
        public string LocationID { get; set; }
        public string MIListnerID { get; set; }
        public string Attributes { get; set; }
        public string Priority { get; set; }
        public bool SSLEnabled { get; set; }
        public bool SisEnabled { get; set; }
        public DateTime CreationTime { get; set; }
        public int BelongsToPools { get; set; }
        public string PUID { get; set; }
        public string Domain { get; set; }
        public string Source { get; set; }

        internal static BL.Hosts.IHost From(LabHostRecord record)
        {
            HostState state;
            HostRunTimeState runTimeState;
            Enum.TryParse(record.State, out state);
            Enum.TryParse(record.RunTimeState, out runTimeState);
            return new HostModel
            {
                ID = record.Id, Name = record.Name, Installation = record.Installation, OsType = record.OsType, State = state, RunTimeState = runTimeState,
                Purposes = new HostPurposes(record.Purposes), LocationID = record.LocationID, MIListnerID = record.MIListnerID, Attributes = record.Attributes,
                Priority = record.Priority, SSLEnabled = record.SSLEnabled, SisEnabled = record.SisEnabled, Source = record.Source,
                LogicalName = record.LogicalName, CloudAccount = record.CloudAccount,
                MIListnerName = DialogsData.Data.MIListeners.Where(l => l.Id.ToString() == record.MIListnerID).Select(l => l.Name).FirstOrDefault() ?? "None"
            };
        }

        internal static void CopyTo(BL.Hosts.IHost host, LabHostRecord record)
        {
            record.Name = host.Name;
            record.Installation = host.Installation;
            record.OsType = host.OsType;
            record.State = host.State.ToString();
            record.RunTimeState = host.RunTimeState.ToString();
            record.Purposes = host.Purposes == null ? new List<string>() : host.Purposes.ToList();
            record.LocationID = host.LocationID;
            record.MIListnerID = host.MIListnerID;
            record.Attributes = host.Attributes;
            record.Priority = host.Priority;
            record.SSLEnabled = host.SSLEnabled;
            record.SisEnabled = host.SisEnabled;
            record.Source = host.Source;
        }
    }
}

namespace IXVEVO.PC.LTOM.Model
{
    /// <summary>The purposes of a host ("Controller", "Load Generator", ...).</summary>
    public partial class HostPurposes : List<string>
    {
        public HostPurposes(IEnumerable<string> purposes) : base(purposes ?? new string[0])
        {
        }
    }

    public enum HostPurpose
    {
        Controller,
        LoadGenerator,
        Elastic
    }

    public enum HostPlatform
    {
        Undefined,
        Windows,
        Linux
    }

    public enum HostAllocationType
    {
        Any,
        AnyDynamicHost,
        AssignActualHost,
        Selected
    }

    /// <summary>What a test asks of the lab for one of its hosts.</summary>
    public partial class Demand
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public HostPurposes Purposes { get; set; }
        public HostAllocationType AllocationType { get; set; }
        public string Context { get; set; }
    }

    /// <summary>A host of a load test's definition.</summary>
    public abstract partial class TestHost
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public HostPurposes Purposes { get; set; }
        public Demand Demand { get; set; }
    }

    /// <summary>A lab host named by the test.</summary>
    public partial class ActualHost : TestHost
    {
        public HostPurpose Purpose { get; set; }
        public string Context { get; set; }
        public string LogicalName { get; set; }
        public bool IsLG { get; set; }
        public HostPlatform Platform { get; set; }
        public HostPurpose RealPurpose { get; set; }
    }

    /// <summary>A host that a container platform provides when the test runs.</summary>
    public partial class DockerHost : TestHost
    {
    }

    /// <summary>A load test's definition.</summary>
    public partial class LoadTest
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Domain { get; set; }
        public string Project { get; set; }
        public TestHost Controller { get; set; }
        /// <summary>1 while the test has never been checked in.</summary>
        public int VcVersionNumber { get; set; }
    }
}

namespace IXVEVO.PC.BL.LoadTests
{
    public partial interface ILoadTestBL
    {
        LoadTest Get(int id);
        void Update(LoadTest loadTest);
    }

    public partial class LoadTestBL : ILoadTestBL
    {
        public LoadTest Get(int id)
        {
            var entry = DialogsData.FindTest(id);
            if (entry == null || entry.IsFolder)
                throw new RemoteExceptions.EntityNotFoundException(string.Format("Load test {0} was not found.", id));
            var record = DialogsData.LoadTest(id);
            int version;
            return new LoadTest
            {
                ID = id, Name = entry.Name, Domain = Security.SSO.AppContext.Current.Domain, Project = Security.SSO.AppContext.Current.Project,
                Controller = new ActualHost { Name = record.Controller },
                Groups = (record.Scripts ?? new List<int>()).Select(s => new Group { Script = new Script { ID = s } }).ToList(),
                VcVersionNumber = int.TryParse(DialogsData.Property(entry, "Version"), out version) ? version : 2
            };
        }

        public void Update(LoadTest loadTest)
        {
            var record = DialogsData.LoadTest(loadTest.ID);
            lock (StandInData.Sync)
                record.Controller = loadTest.Controller == null ? null : loadTest.Controller.Name;
        }
    }
}

namespace IXVEVO.PC.BL.Projects
{
    public partial interface IProject
    {
        int HostPoolID { get; }
        string UniqueID { get; }
        string Domain { get; }
    }

    public partial class Project : IProject
    {
        public int HostPoolID { get; set; }
        public string UniqueID { get; set; }
        public string Domain { get; set; }
    }

    public partial interface IProjectBL
    {
        IProject GetCurrent();
    }

    public partial class ProjectBL : IProjectBL
    {
        public IProject GetCurrent()
        {
            lock (StandInData.Sync)
                return new Project { HostPoolID = DialogsData.Data.Project.HostPoolID, UniqueID = DialogsData.Data.Project.UniqueID, Domain = Security.SSO.AppContext.Current.Domain };
        }
    }
}

namespace IXVEVO.PC.BL.AutEnvironment
{
    /// <summary>The AUT environments and their configurations as a tree (root id 1).</summary>
    public partial interface IAUTEnviromentTreeBL : ITreeBL
    {
    }

    public partial class AUTEnviromentTreeBL : IAUTEnviromentTreeBL
    {
        public Node GetTree(int id, TreeDepth depth, bool foldersOnly)
        {
            lock (StandInData.Sync)
            {
                var record = DialogsData.Data.AutEnvironments.FirstOrDefault(e => e.Id == id);
                if (record == null)
                    throw new RemoteExceptions.EntityNotFoundException(string.Format("Tree node {0} was not found.", id));
                return Build(record, depth == TreeDepth.ALL ? int.MaxValue : 1, foldersOnly);
            }
        }

        private static Node Build(AutEnvironmentRecord record, int levels, bool foldersOnly)
        {
            Node node = record.IsFolder ? (Node)new Folder { Type = record.Id == 1 ? null : "Enviroment" } : new Item { Type = "EnviromentConfiguration" };
            node.ID = record.Id;
            node.Name = record.Name;
            if (levels > 0)
                foreach (var child in DialogsData.Data.AutEnvironments.Where(e => e.ParentId == record.Id && (!foldersOnly || e.IsFolder)).OrderBy(e => e.Name))
                    node.Children.Add(Build(child, levels - 1, foldersOnly));
            return node;
        }
    }

    public partial interface IAUTEnvironment
    {
    }

    public partial interface IAUTEnvironmentBL
    {
    }

    /// <summary>The realized topologies of an environment configuration by id.</summary>
    public partial class RealizedTopologies
    {
        public List<string> List { get; set; }
        public Dictionary<string, string> ListAsDictionary { get; set; }
    }

    public partial interface IRealizedTopologiesCommandBL
    {
        /// <summary>The configuration's realized topologies, or null when there is no such configuration.</summary>
        RealizedTopologies Get(int environmentConfigurationId);
    }

    public partial class RealizedTopologiesCommandBL : IRealizedTopologiesCommandBL
    {
        public RealizedTopologies Get(int environmentConfigurationId)
        {
            lock (StandInData.Sync)
            {
                var record = DialogsData.Data.AutEnvironments.FirstOrDefault(e => e.Id == environmentConfigurationId && !e.IsFolder);
                if (record == null)
                    return null;
                var topologies = record.Topologies ?? new Dictionary<string, string>();
                return new RealizedTopologies { List = topologies.Values.ToList(), ListAsDictionary = new Dictionary<string, string>(topologies) };
            }
        }
    }
}

namespace IXVEVO.PC.BL.Server
{
    public static partial class ServerDateTime
    {
        public static DateTime Now
        {
            get { return DateTime.Now; }
        }
    }
}

namespace IXVEVO.PC.QC.Common
{
    public static partial class QCListNames
    {
        public static partial class ListNames
        {
            public const string HOST_SOURCE_LOCAL = "Local";
        }
    }
}

namespace IXVEVO.PC.Web.LoadTest
{
    public static partial class HostManager
    {
        public const string HOST_PURPOSE_CONTROLLER = "Controller";
        public const string DEDICATED = "Dedicated";
    }
}
