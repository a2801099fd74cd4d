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
    /// <summary>What the lab keeps of a host beside its installation (Seed/hosts.json).</summary>
    public partial class HostRecord
    {
        public int Id { get; set; }
        public string OsType { get; set; }
        public string State { get; set; }
        public string RunTimeState { get; set; }
        public List<string> Purposes { get; set; } = new List<string>();
        public string LocationID { get; set; }
        public string MIListnerID { get; set; }
        public string Attributes { get; set; }
        public string Priority { get; set; }
        public bool SSLEnabled { get; set; }
        public bool SisEnabled { get; set; }
        /// <summary>True when the host belongs to this project alone.</summary>
        public bool Private { get; set; }
        public string CloudAccount { get; set; }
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
    }
}

namespace IXVEVO.PC.BL.Hosts
{
    public enum HostRunTimeState
    {
        Idle,
        Unallocated,
        Allocated,
        RunningSelf
    }

    /// <summary>A host of the lab.</summary>
    public partial interface IHost
    {
        int ID { get; set; }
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
    }

    public partial interface IHostBL
    {
        IHost Create(IHost host);
        void Update(int id, IHost host);
        void Delete(int id);
    }

    public partial class HostBL : IHostBL
    {
        public IHost Create(IHost host)
        {
            lock (StandInData.Sync)
            {
                var record = new HostRecord { Id = StandInData.NewId() };
                LabHost.CopyTo(host, record);
                HostData.Data.Hosts.Add(record);
                return LabHost.From(record);
            }
        }

        public void Update(int id, IHost host)
        {
            lock (StandInData.Sync)
            {
                var record = HostData.Data.Hosts.FirstOrDefault(h => h.Id == id);
                if (record == null)
                    throw new RemoteExceptions.EntityNotFoundException(string.Format("Host {0} was not found.", id));
                LabHost.CopyTo(host, record);
            }
        }

        public void Delete(int id)
        {
            lock (StandInData.Sync)
                HostData.Data.Hosts.RemoveAll(h => h.Id == id);
        }
    }
}

namespace IXVEVO.PC.BL.Hosts
{
    public partial class LabHost
    {
        public string CloudAccount { get; set; }

        public bool IsLoadGenerator
        {
            get { return Purposes != null && Purposes.Contains("Load Generator"); }
        }

        public int ID { get; set; }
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

        internal static IHost From(HostRecord record)
        {
            HostState state;
            HostRunTimeState runTimeState;
            Enum.TryParse(record.State, out state);
            Enum.TryParse(record.RunTimeState, out runTimeState);
            return new LabHost
            {
                ID = record.Id, Name = record.Name, Installation = record.Installation, OsType = record.OsType, State = state, RunTimeState = runTimeState,
                Purposes = new HostPurposes(record.Purposes), LocationID = record.LocationID, MIListnerID = record.MIListnerID, Attributes = record.Attributes,
                Priority = record.Priority, SSLEnabled = record.SSLEnabled, SisEnabled = record.SisEnabled, Source = record.Source,
                LogicalName = record.LogicalName, CloudAccount = record.CloudAccount, IsOFW = record.IsOFW, UserName = record.UserName, Password = record.Password, Domain = record.Domain,
                MIListnerName = Web.Presentation.Impl.Presenter.MIListenerName(record)
            };
        }

        internal static void CopyTo(IHost host, HostRecord record)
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
    public abstract partial class HostBase
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public HostPurposes Purposes { get; set; }
        public Demand Demand { get; set; }
    }

    /// <summary>A lab host named by the test.</summary>
    public partial class ActualHost : HostBase
    {
        public HostPurpose Purpose { get; set; }
        public string Context { get; set; }
        public string LogicalName { get; set; }
        public bool IsLG { get; set; }
        public HostPlatform Platform { get; set; }
        public HostPurpose RealPurpose { get; set; }
    }

    /// <summary>A host that a container platform provides when the test runs.</summary>
    public partial class DockerHost : HostBase
    {
    }

    /// <summary>A load test's definition.</summary>
    public partial class LoadTest
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Domain { get; set; }
        public string Project { get; set; }
        public HostBase Controller { get; set; }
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

    public partial class Project
    {
        public int HostPoolID
        {
            get
            {
                lock (StandInData.Sync)
                    return DialogsData.Data.Project.HostPoolID;
            }
        }

        public string UniqueID
        {
            get
            {
                lock (StandInData.Sync)
                    return DialogsData.Data.Project.UniqueID;
            }
        }

        public string Domain
        {
            get { return Security.SSO.AppContext.Current.Domain; }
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
    public partial class HostManager
    {
        public const string HOST_PURPOSE_CONTROLLER = "Controller";
        public const string DEDICATED = "Dedicated";
    }
}
