// Stand-in for the server's network virtualization of a designed test: its virtual locations and mode, edited in memory and stored with the design; the virtualization editor and its licence are not available (the licence always refuses).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.LTOM.Model.Enums;

namespace IXVEVO.PC.LTOM.Model.Enums
{
    /// <summary>Whether a test emulates networks, and per what: None (0) is off.</summary>
    public enum NetworkVirtualizationState
    {
        None = 0,
        Disabled = None,
        PerGroup = 1,
        PerLoadGenerator = 2,
        Default = 3,
        Custom = 4,
        Unsupported = 5
    }
}

namespace IXVEVO.PC.LTOM.Model
{
    /// <summary>A virtual location: a network profile (XML) that groups or load generators run behind.</summary>
    [Serializable]
    public partial class VirtualLocation
    {
        public VirtualLocation(int id, string name, string description, string xml)
        {
            ID = id;
            Name = name;
            Description = description;
            XML = xml;
        }

        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string XML { get; set; }

        internal VirtualLocation Copy()
        {
            return new VirtualLocation(ID, Name, Description, XML);
        }
    }
}

namespace IXVEVO.PC.NV
{
    public static partial class NVLocationsUtils
    {
        /// <summary>Asks for the network virtualization licence: the licence stand-in refuses every licence.</summary>
        public static bool InvokeNVLicense(bool hasNonCommunityVusers)
        {
            return false;
        }
    }
}

namespace IXVEVO.PC.Web.LoadTest
{
    /// <summary>The virtual locations of a design: edits are made on a working copy that Store keeps and Reload brings back.</summary>
    public partial class LocationManager
    {
        private readonly DesignLoadTest _design;
        private List<VirtualLocation> _stored = new List<VirtualLocation>();
        private NetworkVirtualizationState _storedState;
        private List<VirtualLocation> _locations = new List<VirtualLocation>();

        internal LocationManager(DesignLoadTest design)
        {
            _design = design;
        }

        /// <summary>The network virtualization editor is not installed with the stand-in.</summary>
        public static bool IsNetworkVirtualizationInstalled
        {
            get { return false; }
        }

        /// <summary>The assembly of the editor's cipher; it is not installed, so loading it fails.</summary>
        public string NetworkVirtualizationCryptAssembly
        {
            get { return "NetworkVirtualization.Editor"; }
        }

        public NetworkVirtualizationState NetworkVirtualizationState { get; set; }

        /// <summary>The editor's configuration: the locations as XML.</summary>
        public string ConfigXml
        {
            get { return "<Locations>" + string.Concat(_locations.Select(l => l.XML)) + "</Locations>"; }
            set { }
        }

        public Collection<VirtualLocation> GetVirtualLocations()
        {
            return new Collection<VirtualLocation>(_locations);
        }

        public VirtualLocation GetVirtualLocation(int id)
        {
            return _locations.FirstOrDefault(l => l.ID == id);
        }

        public VirtualLocation GetVirtualLocation(string name)
        {
            return _locations.FirstOrDefault(l => l.Name == name);
        }

        public int GetNextLocationId()
        {
            return _locations.Select(l => l.ID).DefaultIfEmpty(0).Max() + 1;
        }

        public bool IsLocationNameExists(string name)
        {
            return _locations.Any(l => string.Equals(l.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Whether a group or load generator of the test runs behind one of the locations.</summary>
        public bool IsLocationAssigned(IEnumerable<string> names)
        {
            var assigned = _design.GroupsData.Groups.Select(g => g.VirtualLocationName)
                .Concat(_design.HostManager.VirtualHosts.Select(h => h.VirtualLocationName))
                .Concat(_design.GroupsData.Groups.SelectMany(g => g.Hosts).Select(h => h.VirtualLocationName));
            return names.Any(n => assigned.Contains(n));
        }

        public void AddNewVirtualLocation(VirtualLocation location)
        {
            _locations.Add(location);
        }

        public void RenameVirtualLocation(int id, string name, string description)
        {
            var location = GetVirtualLocation(id);
            if (location != null)
            {
                location.Name = name;
                location.Description = description;
            }
        }

        public void UpdateVirtualLocation(VirtualLocation location)
        {
            var index = _locations.FindIndex(l => l.ID == location.ID);
            if (index >= 0)
                _locations[index] = location;
        }

        public void DeleteVirtualLocations(IEnumerable<int> ids)
        {
            _locations.RemoveAll(l => ids.Contains(l.ID));
        }

        /// <summary>Copies the locations under new ids, named "Copy of ...".</summary>
        public void DuplicateVirtualLocations(IEnumerable<int> ids)
        {
            foreach (var location in _locations.Where(l => ids.Contains(l.ID)).ToList())
                _locations.Add(new VirtualLocation(GetNextLocationId(), "Copy of " + location.Name, location.Description, location.XML));
        }

        /// <summary>Adds another test's locations; a name the test has already gets the imported one's place.</summary>
        public void ImportVirtualLocations(IEnumerable<VirtualLocation> locations)
        {
            foreach (var location in locations)
            {
                _locations.RemoveAll(l => l.Name == location.Name);
                _locations.Add(new VirtualLocation(GetNextLocationId(), location.Name, location.Description, location.XML));
            }
        }

        public void StoreNetworkVirtualizationData()
        {
            _stored = _locations.Select(l => l.Copy()).ToList();
            _storedState = NetworkVirtualizationState;
        }

        public void ReloadNetworkVirtualizationData()
        {
            _locations = _stored.Select(l => l.Copy()).ToList();
            NetworkVirtualizationState = _storedState;
        }

        /// <summary>The Vusers of the non-community licences: the licence stand-in grants none.</summary>
        public int GetTotalLRNonCommunityVUsers()
        {
            return 0;
        }
    }
}
