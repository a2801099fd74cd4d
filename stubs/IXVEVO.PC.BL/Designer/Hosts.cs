// Stand-in for the server's designer hosts: a designed test's controller, its automatch (virtual), lab (actual) and container load generators, their demands and terminal sessions; lab hosts come from Seed/hosts.json, nothing is reached.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.LTOM.Model.Enums;

namespace IXVEVO.PC.LTOM.Model.Enums
{
    /// <summary>What kind of host a test names; the several names of each kind are the callers' own.</summary>
    public enum HostType
    {
        Virtual,
        Actual,
        Docker,
        VIRTUAL = Virtual,
        ACTUAL = Actual,
        VHOST = Virtual,
        AHOST = Actual,
        VirtualHost = Virtual,
        ActualHost = Actual,
        AutoMatch = Virtual,
        Specific = Actual
    }

    /// <summary>How load generators are given to the groups.</summary>
    public enum HostDistributionModes
    {
        [Description("Assign all to each group")]
        AllToEachGroup = 0,
        [Description("Assign manually")]
        ManuallyFrom = 1,
        [Description("Assign all to each group")]
        Auto = AllToEachGroup,
        [Description("Assign manually")]
        GroupAssignment = ManuallyFrom
    }
}

namespace IXVEVO.PC.LTOM.Model
{
    /// <summary>Host properties a demand asks for, by field ("HOST_LOCATION_ID", "HOST_PROP1").</summary>
    [Serializable]
    public partial class HostProperties
    {
        public HostProperties()
        {
            Properties = new Dictionary<string, ArrayList>();
        }

        public Dictionary<string, ArrayList> Properties { get; set; }

        /// <summary>The field's values; none when the field is not set.</summary>
        public string[] this[string field]
        {
            get
            {
                ArrayList values;
                return Properties.TryGetValue(field, out values) ? values.Cast<string>().ToArray() : new string[0];
            }
        }

        /// <summary>Adds the value; a location replaces the one before, as a host is in one location.</summary>
        public void Add(string field, string value)
        {
            ArrayList values;
            if (!Properties.TryGetValue(field, out values))
                Properties[field] = values = new ArrayList();
            if (field == Web.LoadTest.HostManager.HOST_LOCATION_PHYSICAL_FIELD_NAME)
                values.Clear();
            if (!values.Contains(value))
                values.Add(value);
        }

        public void Remove(string field, string value)
        {
            ArrayList values;
            if (Properties.TryGetValue(field, out values))
                values.Remove(value);
        }

        public void Remove(string field)
        {
            Properties.Remove(field);
        }
    }

    /// <summary>What a host of a test asks of the lab.</summary>
    [Serializable]
    public partial class HostDemand
    {
        private HostProperties _hostProperties = new HostProperties();

        public HostProperties HostProperties
        {
            get { return _hostProperties; }
            set { _hostProperties = value; }
        }
    }

    [Serializable]
    public partial class Demand : HostDemand
    {
    }

    /// <summary>Pages keep a test's hosts, and so their purposes, in view state.</summary>
    [Serializable]
    public partial class HostPurposes
    {
    }

    /// <summary>Terminal-services sessions a load generator runs its Vusers in.</summary>
    [Serializable]
    public partial class TerminalSessionSettings
    {
        public int SessionCount { get; set; }
        public int VuserLimitPerSession { get; set; }
        public bool UseExisting { get; set; }
        public string UserName { get; set; }
        /// <summary>Encrypted (Cryptography.EncryptData).</summary>
        public string Password { get; set; }
        public string DomainName { get; set; }
        public int CollorDepth { get; set; }
    }

    [Serializable]
    public abstract partial class HostBase
    {
        public string VirtualLocationName { get; set; }
        public TerminalSessionSettings TerminalSession { get; set; }
        public bool UseRDP { get; set; }
        public string Location { get; set; }

        public abstract HostType GetHostType();

        /// <summary>Hosts are the same when they are of one kind and have one id and name (hosts a page adds to a group have id 0).</summary>
        public override bool Equals(object obj)
        {
            var other = obj as HostBase;
            return other != null && other.GetHostType() == GetHostType() && other.ID == ID && other.Name == Name;
        }

        public override int GetHashCode()
        {
            return ID;
        }
    }

    /// <summary>A load generator (or controller) the lab picks when the test runs, matching its demands.</summary>
    [Serializable]
    public partial class VirtualHost : HostBase
    {
        public VirtualHost()
        {
            Purposes = new HostPurposes(new[] { "Load Generator" });
            Demand = new Demand { Purposes = Purposes, AllocationType = HostAllocationType.Any };
        }

        public override HostType GetHostType()
        {
            return HostType.Virtual;
        }
    }

    [Serializable]
    public partial class ActualHost
    {
        public ActualHost()
        {
            Demand = new Demand { AllocationType = HostAllocationType.AssignActualHost };
        }

        public HostPurposes RealPurposes { get; set; }

        public override HostType GetHostType()
        {
            return HostType.Actual;
        }
    }

    [Serializable]
    public partial class DockerHost
    {
        public DockerHost()
        {
            Purposes = new HostPurposes(new[] { "Load Generator" });
            Demand = new Demand { Purposes = Purposes, AllocationType = HostAllocationType.AnyDynamicHost };
        }

        public override HostType GetHostType()
        {
            return HostType.Docker;
        }
    }
}

namespace IXVEVO.PC.LTOM.Model
{
    /// <summary>A location of the project's lab hosts, as a host's demand names it.</summary>
    public partial interface ILocation
    {
        int ID { get; set; }
        string Name { get; set; }
    }

    public partial class HostLocation : ILocation
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}

namespace IXVEVO.PC.Web.LoadTest
{
    /// <summary>The hosts of a designed test.</summary>
    public partial class HostManager
    {
        public const string HOST_LOCATION_PHYSICAL_FIELD_NAME = "HOST_LOCATION_ID";
        private const string VIRTUAL_HOST_PREFIX = "LG";

        private readonly List<VirtualHost> _virtualHosts = new List<VirtualHost>();
        private readonly List<DockerHost> _dockerHosts = new List<DockerHost>();
        private readonly List<ActualHost> _actualHosts = new List<ActualHost>();

        internal HostManager()
        {
        }

        /// <summary>The automatch load generators, LG1..LGn.</summary>
        public ICollection<VirtualHost> VirtualHosts
        {
            get { return new Collection<VirtualHost>(_virtualHosts.ToList()); }
        }

        private List<VirtualHost> _offline;

        /// <summary>
        /// The automatch load generators as the demands dialog edits them: copies of the test's, plus those the dialog adds.
        /// ApplyChanges makes them the test's; setting null drops them.
        /// </summary>
        public ICollection<VirtualHost> OfflineVirtualHosts
        {
            get { return _offline ?? (_offline = _virtualHosts.Select(Copy).ToList()); }
            set { _offline = value == null ? null : value.ToList(); }
        }

        private static VirtualHost Copy(VirtualHost host)
        {
            var copy = new VirtualHost { ID = host.ID, Name = host.Name, VirtualLocationName = host.VirtualLocationName, TerminalSession = host.TerminalSession, UseRDP = host.UseRDP };
            foreach (var field in host.Demand.HostProperties.Properties)
                foreach (string value in field.Value)
                    copy.Demand.HostProperties.Add(field.Key, value);
            return copy;
        }

        public ICollection<DockerHost> DockerHosts
        {
            get { return new Collection<DockerHost>(_dockerHosts.ToList()); }
        }

        /// <summary>The lab hosts that the test may name.</summary>
        public ICollection<ActualHost> ActualHosts
        {
            get
            {
                InitActualHosts();
                return new Collection<ActualHost>(_actualHosts.ToList());
            }
        }

        /// <summary>The controller a test has when it names none: the lab picks one.</summary>
        public HostBase DefaultVirtualController
        {
            get
            {
                var controller = new VirtualHost { ID = 0, Name = "Controller" };
                controller.Purposes = controller.Demand.Purposes = new HostPurposes(new[] { HostManager.HOST_PURPOSE_CONTROLLER });
                return controller;
            }
        }

        /// <summary>A controller an orchestrator provisions when the test runs.</summary>
        public HostBase DefaultDockerController
        {
            get
            {
                var controller = new DockerHost { ID = 0, Name = "Elastic" };
                controller.Purposes = controller.Demand.Purposes = new HostPurposes(new[] { HostManager.HOST_PURPOSE_CONTROLLER });
                return controller;
            }
        }

        /// <summary>The project's lab hosts as hosts a test can name (once; later calls keep what the test changed on them).</summary>
        public void InitActualHosts()
        {
            lock (StandInData.Sync)
                foreach (var record in HostData.Data.Hosts.Where(h => h.Id != 0 && _actualHosts.All(a => a.ID != h.Id)))
                {
                    var purposes = new HostPurposes(record.Purposes);
                    _actualHosts.Add(new ActualHost
                    {
                        ID = record.Id, Name = record.Name, Purposes = purposes, RealPurposes = purposes,
                        Purpose = purposes.Contains(HOST_PURPOSE_CONTROLLER) ? HostPurpose.Controller : HostPurpose.LoadGenerator,
                        Location = ProjectHostLocations.Where(l => l.ID.ToString() == record.LocationID).Select(l => l.Name).FirstOrDefault(),
                        IsLG = purposes.Contains("Load Generator")
                    });
                }
        }

        /// <summary>The lab hosts that have one of the purposes.</summary>
        public ICollection<ActualHost> GetFilteredActualHosts(params string[] purposes)
        {
            return new Collection<ActualHost>(ActualHosts.Where(h => h.Purposes.Any(purposes.Contains)).ToList());
        }

        /// <summary>The hosts by kind; while the demands dialog is open its copies stand for the automatch ones.</summary>
        private IEnumerable<HostBase> AllHosts
        {
            get { return (_offline ?? _virtualHosts).Cast<HostBase>().Concat(ActualHosts).Concat(_dockerHosts); }
        }

        public HostBase GetHost(int id, HostType type)
        {
            return AllHosts.FirstOrDefault(h => h.ID == id && h.GetHostType() == type);
        }

        /// <summary>An automatch host by id, else a lab host.</summary>
        public HostBase GetHost(int id)
        {
            return GetHost(id, HostType.Virtual) ?? GetHost(id, HostType.Actual) ?? GetHost(id, HostType.Docker);
        }

        public HostBase GetHost(string name)
        {
            return AllHosts.FirstOrDefault(h => h.Name == name) ?? AllHosts.FirstOrDefault(h => string.Equals(h.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public ICollection<HostBase> GetHostsByIds(int[] ids)
        {
            return ids.Select(GetHost).Where(h => h != null).ToList();
        }

        /// <summary>A lab host is deleted when the lab no longer has it.</summary>
        public bool IsHostDeleted(int id, HostType type)
        {
            if (type != HostType.Actual)
                return false;
            lock (StandInData.Sync)
                return HostData.Data.Hosts.All(h => h.Id != id);
        }

        /// <summary>Adds count automatch load generators named on from the highest LGn (to the dialog's copies while it is open).</summary>
        public void AddVirtualHosts(int count)
        {
            var hosts = _offline ?? _virtualHosts;
            var next = _virtualHosts.Concat(hosts).Select(h => h.ID).DefaultIfEmpty(0).Max();
            for (var i = 0; i < count; i++)
            {
                next++;
                hosts.Add(new VirtualHost { ID = next, Name = VIRTUAL_HOST_PREFIX + next });
            }
        }

        public void AddDockerHosts(int count)
        {
            var next = _dockerHosts.Select(h => h.ID).DefaultIfEmpty(0).Max();
            for (var i = 0; i < count; i++)
            {
                next++;
                _dockerHosts.Add(new DockerHost { ID = next, Name = "DOCKER" + next });
            }
        }

        public void RemoveVirtualHosts(IEnumerable<string> names)
        {
            _virtualHosts.RemoveAll(h => names.Contains(h.Name));
        }

        public void RemoveDockerHosts(IEnumerable<string> names)
        {
            _dockerHosts.RemoveAll(h => names.Contains(h.Name));
        }

        /// <summary>The demands dialog's copies become the test's automatch load generators (the groups keep theirs).</summary>
        public void ApplyChanges()
        {
            if (_offline == null)
                return;
            foreach (var copy in _offline)
            {
                var host = _virtualHosts.FirstOrDefault(h => h.ID == copy.ID);
                if (host == null)
                {
                    _virtualHosts.Add(copy);
                    continue;
                }
                host.Demand.HostProperties = copy.Demand.HostProperties;
                host.VirtualLocationName = copy.VirtualLocationName;
                host.TerminalSession = copy.TerminalSession;
                host.UseRDP = copy.UseRDP;
            }
            _offline = null;
        }

        public ICollection<ILocation> ProjectHostLocations
        {
            get
            {
                lock (StandInData.Sync)
                    return DialogsData.Data.Locations.Select(l => (ILocation)new HostLocation { ID = l.Id, Name = l.Name }).ToList();
            }
        }

        /// <summary>The host properties the project's hosts may have.</summary>
        public HostProperties ProjectHostProperties
        {
            get
            {
                var properties = new HostProperties();
                lock (StandInData.Sync)
                    foreach (var property in DialogsData.Data.HostProperties)
                        properties.Add(HOST_PROPERTIES_PHYSICAL_FIELD_NAME, property);
                return properties;
            }
        }

        /// <summary>The properties all the hosts ask for (a location only when all ask for the same one).</summary>
        public HostProperties GetHostPropertiesForMultipleHosts(IEnumerable<int> ids)
        {
            var demands = ids.Select(GetHost).Where(h => h != null).Select(h => h.Demand.HostProperties).ToList();
            var result = new HostProperties();
            if (demands.Count == 0)
                return result;
            foreach (var field in new[] { HOST_LOCATION_PHYSICAL_FIELD_NAME, HOST_PROPERTIES_PHYSICAL_FIELD_NAME })
                foreach (var value in demands[0][field].Where(v => demands.All(d => d[field].Contains(v))))
                    result.Add(field, value);
            return result;
        }

        public string GetHostFieldDisplayName(string field)
        {
            return field == HOST_LOCATION_PHYSICAL_FIELD_NAME ? "Location" : "Host Attributes";
        }

        /// <summary>The demands as text: the location's name, then the properties.</summary>
        public string GetHostDemands(HostProperties properties)
        {
            var location = properties[HOST_LOCATION_PHYSICAL_FIELD_NAME].Select(id => ProjectHostLocations.Where(l => l.ID.ToString() == id).Select(l => l.Name).FirstOrDefault() ?? id);
            return string.Join(", ", location.Concat(properties[HOST_PROPERTIES_PHYSICAL_FIELD_NAME]));
        }

        public string GetHostDemandsTooltip(HostProperties properties)
        {
            return GetHostDemands(properties);
        }

        /// <summary>A host's purpose as the grids show it.</summary>
        public static string GetHostPurpose(object purpose)
        {
            var purposes = purpose as IEnumerable<string>;
            return purposes != null ? string.Join(", ", purposes) : Convert.ToString(purpose);
        }
    }
}
