// Stand-in for the server presentation layer's test resources (folders, monitor profiles, monitors over firewall, analysis templates) and topologies, kept in memory from Seed/dialogs.json.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.BL.Tree;
using IXVEVO.PC.BL.Tree.Model;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Model.Impl;

namespace IXVEVO.PC.BL.StandIn
{
    /// <summary>A test resource: Type "resource-folder", "Monitor Profile", "Monitor Over Firewall" or "Analysis Template"; the root folder has id 1 and parent -1.</summary>
    public partial class ResourceRecord
    {
        public int Id { get; set; }
        public int ParentId { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public string Responsible { get; set; }
        public string Key { get; set; }
        public int MIListenerId { get; set; }
        public string VcUserName { get; set; }

        public bool IsFolder
        {
            get { return Type == "resource-folder"; }
        }
    }

    /// <summary>A topology or a topology folder ("topology-folder"); the root folder has id 1.</summary>
    public partial class TopologyRecord
    {
        public int Id { get; set; }
        public int ParentId { get; set; }
        public string Name { get; set; }
        public bool IsFolder { get; set; }
        public string SisServer { get; set; }
        public string SisPort { get; set; }
        public string SisSSL { get; set; }
        public string EnableMonitors { get; set; }
        public string Description { get; set; }
    }

    public partial class DialogsSeed
    {
        public List<ResourceRecord> Resources = new List<ResourceRecord>();
        public List<TopologyRecord> Topologies = new List<TopologyRecord>();
    }
}

namespace IXVEVO.PC.Web.Model.Api
{
    public partial interface IMonitorProfile
    {
        int Id { get; set; }
        int Parent { get; set; }
        string Name { get; set; }
        string Responsible { get; set; }
        string Description { get; set; }
        string LocationType { get; set; }
    }

    public partial interface IMonitorOverFirewall : IMonitorProfile
    {
        string Key { get; set; }
        int MIListenerId { get; set; }
        string TypeName { get; set; }
        /// <summary>Empty when the resource is not versioned.</summary>
        string VersionNumber { get; }
        bool IsCheckedOut { get; }
        bool IsCheckedOutByMe { get; }
    }

    public partial interface IAnalysisTemplate : IMonitorProfile
    {
    }

    /// <summary>A folder of the test resources; the root folder's parent is -1.</summary>
    public partial interface ITestResourceFolder
    {
        int Id { get; }
        int ParentId { get; }
        string Name { get; }
    }

    public partial interface ITopology
    {
        int Id { get; }
        int Parent { get; }
        string Name { get; }
        string SisServer { get; }
        string SisPort { get; }
        string SisSSL { get; }
        string EnableMonitors { get; }
        string Description { get; }
    }
}

namespace IXVEVO.PC.Web.Model.Impl
{
    public partial class MonitorProfile : IMonitorProfile
    {
        public int Id { get; set; }
        public int Parent { get; set; }
        public string Name { get; set; }
        public string Responsible { get; set; }
        public string Description { get; set; }
        public string LocationType { get; set; }
    }

    public partial class MonitorOverFirewall : MonitorProfile, IMonitorOverFirewall
    {
        public string Key { get; set; }
        public int MIListenerId { get; set; }
        public string TypeName { get; set; }
        public string VersionNumber { get; set; }
        public bool IsCheckedOut { get; set; }
        public bool IsCheckedOutByMe { get; set; }
    }

    public partial class AnalysisTemplate : MonitorProfile, IAnalysisTemplate
    {
    }

    public partial class TestResourceFolder : ITestResourceFolder
    {
        public int Id { get; set; }
        public int ParentId { get; set; }
        public string Name { get; set; }
    }

    public partial class Topology : ITopology
    {
        public int Id { get; set; }
        public int Parent { get; set; }
        public string Name { get; set; }
        public string SisServer { get; set; }
        public string SisPort { get; set; }
        public string SisSSL { get; set; }
        public string EnableMonitors { get; set; }
        public string Description { get; set; }
    }
}

namespace IXVEVO.PC.Web.Presentation.Api
{
    public partial interface IMonitorProfilesPresenter
    {
        IMonitorProfile SelectedMonitorProfile { get; }
        int SelectedMonitorProfileId { get; }
        IMonitorOverFirewall SelectedMonitorOverFirewall { get; }
        void SetSelectedMonitorProfile(int id);
        void SetSelectedNodeMonitorProfiles(string uniqueId);
        bool OverrideUserSelectionMonitorProfiles { get; set; }
        IMonitorOverFirewall GetMOF(int id);
        IEnumerable<IMIListener> GetMonitoringMIListeners();
        /// <summary>The new profile's id; -2 when the folder has a resource of that name, -3 when the name has an invalid character.</summary>
        int Create(IMonitorProfile profile);
        /// <summary>The new monitor over firewall, or null when it can't be created.</summary>
        IMonitorOverFirewall Create(MonitorOverFirewall monitor);
        /// <summary>Renames the profile (and its description): its id, or -2 / -3 as Create.</summary>
        int Update(IMonitorProfile profile);
        /// <summary>Updates the selected monitor over firewall: 1 when done.</summary>
        int Update(MonitorOverFirewall monitor);
        ITestResourceFolder GetTestResourceFolder(int id);
        /// <summary>The new folder's id, or -1 when the parent has a resource of that name.</summary>
        int CreateNewTestResourceFolder(string name, string description, int parentId);
    }

    public partial interface IAnalysisTemplatesPresenter
    {
        /// <summary>As IMonitorProfilesPresenter.Create.</summary>
        int Create(IAnalysisTemplate template);
    }

    public partial interface ITopologyPresenter
    {
        ITopology Get(int id);
        /// <summary>Adds a topology to the folder; throws when the folder has one of that name.</summary>
        ITopology Add(string name, string sisServer, string sisPort, string sisSSL, string enableMonitors, string description, int parentFolderId);
        void UpdateDetails(int id, string name, string sisServer, string sisPort, string sisSSL, string enableMonitors, string description, int parentFolderId);
        /// <summary>Clears the monitors that the topology had from its old monitoring server.</summary>
        void OnSiteScopeServerChanged(ITopology topology, int parentFolderId);
        /// <summary>The new folder's id, or -1 when the parent has an item of that name.</summary>
        int CreateTopologyFolder(string name, int parentId);
        void SetSelectedTopologyNode(string uniqueId);
        bool OverrideUserSelectionTopology { get; set; }
    }

    public partial interface IPresenter
    {
        ITopologyPresenter GetTopologyPresenter();
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class Presenter : Api.IAnalysisTemplatesPresenter
    {
        /// <summary>The characters that a resource's name may not hold.</summary>
        public readonly char[] MONITOR_NAME_INVALID_CHARS = { '\\', '/', ':', '"', '*', '?', '<', '>', '|', '\'', '%' };

        private readonly TopologyPresenter _topologyPresenter = new TopologyPresenter();

        public int SelectedMonitorProfileId { get; private set; }
        public bool OverrideUserSelectionMonitorProfiles { get; set; }
        public string SelectedMonitorProfileNode { get; private set; }

        public Api.ITopologyPresenter GetTopologyPresenter()
        {
            return _topologyPresenter;
        }

        private static List<ResourceRecord> Resources
        {
            get { return DialogsData.Data.Resources; }
        }

        public IMonitorProfile SelectedMonitorProfile
        {
            get { return ToModel(Find(SelectedMonitorProfileId)); }
        }

        public IMonitorOverFirewall SelectedMonitorOverFirewall
        {
            get { return GetMOF(SelectedMonitorProfileId); }
        }

        public void SetSelectedMonitorProfile(int id)
        {
            SelectedMonitorProfileId = id;
        }

        /// <summary>Selects the tree node "type:id"; a resource's node also selects the resource.</summary>
        public void SetSelectedNodeMonitorProfiles(string uniqueId)
        {
            SelectedMonitorProfileNode = uniqueId;
            var parts = uniqueId.Split(':');
            int id;
            if (parts.Length == 2 && parts[0] != "resource-folder" && int.TryParse(parts[1], out id))
                SelectedMonitorProfileId = id;
        }

        public IMonitorOverFirewall GetMOF(int id)
        {
            return ToModel(Find(id)) as IMonitorOverFirewall;
        }

        public IEnumerable<IMIListener> GetMonitoringMIListeners()
        {
            return GetMIListeners();
        }

        public int Create(IMonitorProfile profile)
        {
            return Add(profile, "Monitor Profile");
        }

        public int Create(IAnalysisTemplate template)
        {
            return Add(template, "Analysis Template");
        }

        public IMonitorOverFirewall Create(MonitorOverFirewall monitor)
        {
            var id = Add(monitor, "Monitor Over Firewall");
            return id > 0 ? GetMOF(id) : null;
        }

        public int Update(IMonitorProfile profile)
        {
            lock (StandInData.Sync)
            {
                var record = Resources.FirstOrDefault(r => r.Id == profile.Id && !r.IsFolder);
                if (record == null)
                    return -1;
                var check = CheckName(profile.Name, record.ParentId, record.Id);
                if (check < 0)
                    return check;
                record.Name = profile.Name;
                record.Description = profile.Description;
                return record.Id;
            }
        }

        public int Update(MonitorOverFirewall monitor)
        {
            lock (StandInData.Sync)
            {
                var record = Resources.FirstOrDefault(r => r.Id == SelectedMonitorProfileId && r.Type == "Monitor Over Firewall");
                if (record == null || CheckName(monitor.Name, monitor.Parent, record.Id) < 0)
                    return 0;
                record.Name = monitor.Name;
                record.ParentId = monitor.Parent;
                record.Description = monitor.Description;
                record.Key = monitor.Key;
                record.MIListenerId = monitor.MIListenerId;
                return 1;
            }
        }

        public ITestResourceFolder GetTestResourceFolder(int id)
        {
            lock (StandInData.Sync)
            {
                var record = Resources.FirstOrDefault(r => r.Id == id && r.IsFolder);
                return record == null ? null : new TestResourceFolder { Id = record.Id, ParentId = record.ParentId, Name = record.Name };
            }
        }

        public int CreateNewTestResourceFolder(string name, string description, int parentId)
        {
            var id = Add(new MonitorProfile { Name = name, Description = description, Parent = parentId }, "resource-folder");
            return id > 0 ? id : -1;
        }

        /// <summary>The new resource's id, or -1 (no such folder), -2 (name taken) or -3 (invalid character).</summary>
        private int Add(IMonitorProfile profile, string type)
        {
            lock (StandInData.Sync)
            {
                if (!Resources.Any(r => r.Id == profile.Parent && r.IsFolder))
                    return -1;
                var check = CheckName(profile.Name, profile.Parent, 0);
                if (check < 0)
                    return check;
                var mof = profile as IMonitorOverFirewall;
                var record = new ResourceRecord
                {
                    Id = StandInData.NewId(), ParentId = profile.Parent, Name = profile.Name, Type = type, Description = profile.Description,
                    Responsible = profile.Responsible, Key = mof == null ? null : mof.Key, MIListenerId = mof == null ? 0 : mof.MIListenerId
                };
                Resources.Add(record);
                return record.Id;
            }
        }

        private int CheckName(string name, int parentId, int exceptId)
        {
            if (string.IsNullOrWhiteSpace(name) || name.IndexOfAny(MONITOR_NAME_INVALID_CHARS) >= 0)
                return -3;
            return Resources.Any(r => r.ParentId == parentId && r.Id != exceptId && string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase)) ? -2 : 0;
        }

        private static ResourceRecord Find(int id)
        {
            lock (StandInData.Sync)
                return Resources.FirstOrDefault(r => r.Id == id && !r.IsFolder);
        }

        private static IMonitorProfile ToModel(ResourceRecord record)
        {
            if (record == null)
                return null;
            var me = Security.SSO.AppContext.Current.UserName;
            MonitorProfile model = record.Type == "Monitor Over Firewall"
                ? new MonitorOverFirewall
                {
                    Key = record.Key, MIListenerId = record.MIListenerId, TypeName = record.Type, VersionNumber = record.VcUserName == null ? "" : "1",
                    IsCheckedOut = record.VcUserName != null, IsCheckedOutByMe = record.VcUserName == me
                }
                : record.Type == "Analysis Template" ? new AnalysisTemplate() : new MonitorProfile();
            model.Id = record.Id;
            model.Parent = record.ParentId;
            model.Name = record.Name;
            model.Description = record.Description ?? "";
            model.Responsible = record.Responsible;
            model.LocationType = "Local";
            return model;
        }
    }

    public partial class TopologyPresenter : Api.ITopologyPresenter
    {
        public bool OverrideUserSelectionTopology { get; set; }
        public string SelectedTopologyNode { get; private set; }

        private static List<TopologyRecord> Topologies
        {
            get { return DialogsData.Data.Topologies; }
        }

        public ITopology Get(int id)
        {
            lock (StandInData.Sync)
            {
                var record = Topologies.FirstOrDefault(t => t.Id == id && !t.IsFolder);
                if (record == null)
                    throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Topology {0} was not found.", id));
                return new Web.Model.Impl.Topology
                {
                    Id = record.Id, Parent = record.ParentId, Name = record.Name, SisServer = record.SisServer ?? "", SisPort = record.SisPort ?? "",
                    SisSSL = record.SisSSL, EnableMonitors = record.EnableMonitors, Description = record.Description ?? ""
                };
            }
        }

        public ITopology Add(string name, string sisServer, string sisPort, string sisSSL, string enableMonitors, string description, int parentFolderId)
        {
            int id;
            lock (StandInData.Sync)
            {
                if (!Topologies.Any(t => t.Id == parentFolderId && t.IsFolder) || NameTaken(name, parentFolderId, 0))
                    throw new global::IXVEVO.PC.Common.Exceptions.PCException(string.Format("The topology {0} can't be created in this folder.", name));
                var record = new TopologyRecord { Id = StandInData.NewId(), ParentId = parentFolderId };
                Set(record, name, sisServer, sisPort, sisSSL, enableMonitors, description);
                Topologies.Add(record);
                id = record.Id;
            }
            return Get(id);
        }

        public void UpdateDetails(int id, string name, string sisServer, string sisPort, string sisSSL, string enableMonitors, string description, int parentFolderId)
        {
            lock (StandInData.Sync)
            {
                var record = Topologies.FirstOrDefault(t => t.Id == id && !t.IsFolder);
                if (record == null || NameTaken(name, record.ParentId, id))
                    throw new global::IXVEVO.PC.Common.Exceptions.PCException(string.Format("The topology {0} can't be updated.", name));
                Set(record, name, sisServer, sisPort, sisSSL, enableMonitors, description);
            }
        }

        /// <summary>
        /// The body is empty in this stub, so no monitors are cleared, whereas the interface
        /// describes clearing those the topology had from its old monitoring server.
        /// </summary>
        public void OnSiteScopeServerChanged(ITopology topology, int parentFolderId)
        {
        }

        public int CreateTopologyFolder(string name, int parentId)
        {
            lock (StandInData.Sync)
            {
                if (string.IsNullOrWhiteSpace(name) || !Topologies.Any(t => t.Id == parentId && t.IsFolder) || NameTaken(name, parentId, 0))
                    return -1;
                var record = new TopologyRecord { Id = StandInData.NewId(), ParentId = parentId, Name = name, IsFolder = true };
                Topologies.Add(record);
                return record.Id;
            }
        }

        public void SetSelectedTopologyNode(string uniqueId)
        {
            SelectedTopologyNode = uniqueId;
        }

        private static bool NameTaken(string name, int parentId, int exceptId)
        {
            return Topologies.Any(t => t.ParentId == parentId && t.Id != exceptId && string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        private static void Set(TopologyRecord record, string name, string sisServer, string sisPort, string sisSSL, string enableMonitors, string description)
        {
            record.Name = name;
            record.SisServer = sisServer;
            record.SisPort = sisPort;
            record.SisSSL = sisSSL;
            record.EnableMonitors = enableMonitors;
            record.Description = description;
        }
    }
}

namespace IXVEVO.PC.BL.Tree
{
    /// <summary>The test resources as a tree: resource folders, monitor profiles, monitors over firewall and analysis templates (root id 1).</summary>
    public partial interface IResourcesTreeBL : ITreeBL
    {
    }

    public partial class ResourcesTreeBL : IResourcesTreeBL
    {
        public Node GetTree(int id, TreeDepth depth, bool foldersOnly)
        {
            lock (StandInData.Sync)
            {
                var record = DialogsData.Data.Resources.FirstOrDefault(r => r.Id == id);
                if (record == null)
                    throw new RemoteExceptions.EntityNotFoundException(string.Format("Tree node {0} was not found.", id));
                return Build(record, depth == TreeDepth.ALL ? int.MaxValue : 1, foldersOnly);
            }
        }

        private static Node Build(ResourceRecord record, int levels, bool foldersOnly)
        {
            Node node = record.IsFolder ? (Node)new Folder() : new Item { Type = record.Type };
            node.ID = record.Id;
            node.Name = record.Name;
            if (levels > 0)
                foreach (var child in DialogsData.Data.Resources.Where(r => r.ParentId == record.Id && r.Id != record.Id && (!foldersOnly || r.IsFolder)).OrderBy(r => r.Name))
                    node.Children.Add(Build(child, levels - 1, foldersOnly));
            return node;
        }
    }
}
