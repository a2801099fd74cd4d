// Stand-in for the server pieces the load-test designer's pages call around the design: resource trees (monitors over firewall, analysis templates, topologies), the test's related monitor profiles, lab host states, SLA summary, pacing of run-time settings, container orchestration details and small helpers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Resources;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.BL.Tree;
using IXVEVO.PC.BL.Tree.Model;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.Web.LoadTest;

namespace IXVEVO.PC.BL.Tree
{
    /// <summary>Resource folders and the resources of one type, from the test resources (root id 1).</summary>
    public abstract partial class ResourceTypeTreeBL
    {
        protected abstract string ResourceType { get; }

        public Node GetTree(int id, TreeDepth depth, bool foldersOnly)
        {
            lock (StandInData.Sync)
            {
                var record = DialogsData.Data.Resources.FirstOrDefault(r => r.Id == id && (r.IsFolder || r.Type == ResourceType));
                if (record == null)
                    throw new RemoteExceptions.EntityNotFoundException(string.Format("Tree node {0} was not found.", id));
                return Build(record, depth == TreeDepth.ALL ? int.MaxValue : 1, foldersOnly);
            }
        }

        private Node Build(ResourceRecord record, int levels, bool foldersOnly)
        {
            Node node = record.IsFolder ? (Node)new Folder() : new Item { Type = record.Type };
            node.ID = record.Id;
            node.Name = record.Name;
            if (levels > 0)
                foreach (var child in DialogsData.Data.Resources.Where(r => r.ParentId == record.Id && r.Id != record.Id && (r.IsFolder || (!foldersOnly && r.Type == ResourceType))).OrderBy(r => r.Name))
                    node.Children.Add(Build(child, levels - 1, foldersOnly));
            return node;
        }
    }

    public partial interface IMonitorsOverFirewallTreeBL : ITreeBL
    {
    }

    public partial class MonitorsOverFirewallTreeBL : ResourceTypeTreeBL, IMonitorsOverFirewallTreeBL
    {
        protected override string ResourceType
        {
            get { return "Monitor Over Firewall"; }
        }
    }

    public partial interface IAnalysisTemplateTreeBL : ITreeBL
    {
    }

    public partial class AnalysisTemplateTreeBL : ResourceTypeTreeBL, IAnalysisTemplateTreeBL
    {
        protected override string ResourceType
        {
            get { return "Analysis Template"; }
        }
    }

    /// <summary>The topologies and their folders (root id 1).</summary>
    public partial interface ITopologiesTreeBL : ITreeBL
    {
    }

    public partial class TopologiesTreeBL : ITopologiesTreeBL
    {
        public Node GetTree(int id, TreeDepth depth, bool foldersOnly)
        {
            lock (StandInData.Sync)
            {
                var record = DialogsData.Data.Topologies.FirstOrDefault(t => t.Id == id);
                if (record == null)
                    throw new RemoteExceptions.EntityNotFoundException(string.Format("Tree node {0} was not found.", id));
                return Build(record, depth == TreeDepth.ALL ? int.MaxValue : 1, foldersOnly);
            }
        }

        private static Node Build(TopologyRecord record, int levels, bool foldersOnly)
        {
            Node node = record.IsFolder ? (Node)new Folder() : new Item { Type = "Topology" };
            node.ID = record.Id;
            node.Name = record.Name;
            if (levels > 0)
                foreach (var child in DialogsData.Data.Topologies.Where(t => t.ParentId == record.Id && (!foldersOnly || t.IsFolder)).OrderBy(t => t.Name))
                    node.Children.Add(Build(child, levels - 1, foldersOnly));
            return node;
        }
    }
}

namespace IXVEVO.PC.BL.Resources
{
    public partial interface IResource : INamedEntity
    {
    }

    public partial interface IResourceFolder : INamedEntity
    {
    }

    public partial class ResourceEntity : IResource, IResourceFolder
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}

namespace IXVEVO.PC.BL.ResourceFolders
{
    /// <summary>The folders of the test resources and what they hold.</summary>
    public partial interface IResourceFolderBL
    {
        IResourceFolder Get(int id);
        IEnumerable<IResource> GetChildResources(int folderId);
        IEnumerable<IResourceFolder> GetChildFolders(int folderId);
    }

    public partial class ResourceFolderBL : IResourceFolderBL
    {
        public IResourceFolder Get(int id)
        {
            lock (StandInData.Sync)
            {
                var record = DialogsData.Data.Resources.FirstOrDefault(r => r.Id == id && r.IsFolder);
                if (record == null)
                    throw new RemoteExceptions.EntityNotFoundException(string.Format("Resource folder {0} was not found.", id));
                return new ResourceEntity { ID = record.Id, Name = record.Name };
            }
        }

        public IEnumerable<IResource> GetChildResources(int folderId)
        {
            lock (StandInData.Sync)
                return DialogsData.Data.Resources.Where(r => r.ParentId == folderId && !r.IsFolder).Select(r => (IResource)new ResourceEntity { ID = r.Id, Name = r.Name }).ToList();
        }

        public IEnumerable<IResourceFolder> GetChildFolders(int folderId)
        {
            lock (StandInData.Sync)
                return DialogsData.Data.Resources.Where(r => r.ParentId == folderId && r.IsFolder && r.Id != folderId).Select(r => (IResourceFolder)new ResourceEntity { ID = r.Id, Name = r.Name }).ToList();
        }
    }
}

namespace IXVEVO.PC.BL.MonitorProfiles
{
    /// <summary>A monitor profile as the test's related resources list it.</summary>
    public partial interface IMonitorProfile
    {
        int ID { get; }
        string Name { get; }
        string Type { get; }
        DateTime? LastModified { get; }
    }

    public partial class RelatedMonitorProfile : IMonitorProfile
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public DateTime? LastModified { get; set; }
    }
}

namespace IXVEVO.PC.Web.Presentation.Api
{
    public partial interface IMonitorProfilesPresenter
    {
        /// <summary>The monitor profiles the test uses (its test-plan property "MonitorProfiles").</summary>
        IEnumerable<BL.MonitorProfiles.IMonitorProfile> GetRelatedMonitorProfiles(int testId);
    }

    public partial interface IHostsPresenter
    {
        string GetHostStateIcon(string state);
        string GetHostRunTimeStateIcon(string runTimeState);
    }

    public partial interface IAnalysisTemplatesPresenter
    {
        AnalysisTemplatesPermissions Permissions { get; }
    }

    public partial class AnalysisTemplatesPermissions
    {
        public bool IsAllowUpdate { get; set; }
    }

}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class Presenter
    {
        public IEnumerable<BL.MonitorProfiles.IMonitorProfile> GetRelatedMonitorProfiles(int testId)
        {
            lock (StandInData.Sync)
            {
                var entry = TestPlanData.Entries.FirstOrDefault(e => e.Id == testId);
                object ids = null;
                if (entry != null && entry.Properties != null)
                    entry.Properties.TryGetValue("MonitorProfiles", out ids);
                return (Convert.ToString(ids) ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(id => MonitorsData.Data.Profiles.FirstOrDefault(p => p.ID.ToString() == id.Trim())).Where(p => p != null)
                    .Select(p => (BL.MonitorProfiles.IMonitorProfile)new BL.MonitorProfiles.RelatedMonitorProfile { ID = p.ID, Name = p.Name, Type = "Monitor Profile" }).ToList();
            }
        }

        public string GetHostStateIcon(string state)
        {
            return string.Format("<img src=\"/loadtest/Images/SVG/Default/host-{0}.svg\" title=\"{1}\" alt=\"{1}\"/>", (state ?? "").ToLowerInvariant().Replace(' ', '-'), state);
        }

        public string GetHostRunTimeStateIcon(string runTimeState)
        {
            return GetHostStateIcon(runTimeState);
        }

        /// <summary>Who may change a test's analysis template: whoever may update resources.</summary>
        Api.AnalysisTemplatesPermissions Api.IAnalysisTemplatesPresenter.Permissions
        {
            get { return new Api.AnalysisTemplatesPermissions { IsAllowUpdate = BL.BLRegistry.Resolve<BL.Authorization.IAuthorizationManager>().IsActionAllowed("Resource", "Update") }; }
        }
    }

}

namespace IXVEVO.PC.Web.Model.Api
{
    public partial interface IHost
    {
        string RunTimeState { get; }
        string StateHtml { get; }
        string RunTimeStateHtml { get; }
    }
}

namespace IXVEVO.PC.Web.Model.Impl
{
    public partial class HostView
    {
        public string RunTimeState
        {
            get
            {
                lock (StandInData.Sync)
                    return HostData.Data.Hosts.Where(h => h.Id == Id).Select(h => h.RunTimeState).FirstOrDefault();
            }
        }

        public string StateHtml
        {
            get { return new Presentation.Impl.Presenter().GetHostStateIcon(State); }
        }

        public string RunTimeStateHtml
        {
            get { return new Presentation.Impl.Presenter().GetHostRunTimeStateIcon(RunTimeState); }
        }
    }
}

namespace IXVEVO.PC.BL.Hosts
{
    public partial interface IHostBL
    {
        /// <summary>The lab hosts with those ids (unknown ids are left out).</summary>
        ICollection<IHost> GetHostsState(IEnumerable<int> ids);
    }

    public partial class HostBL
    {
        public ICollection<IHost> GetHostsState(IEnumerable<int> ids)
        {
            lock (StandInData.Sync)
                return HostData.Data.Hosts.Where(h => ids.Contains(h.Id)).Select(LabHost.From).ToList();
        }
    }
}

namespace IXVEVO.PC.BL.Api
{
    public static partial class EnumHelper
    {
        /// <summary>The value's Description attribute, else its name.</summary>
        public static string GetDescription(Enum value)
        {
            var attribute = Platform.Common.AttributeHelper.GetCustomAttribute<DescriptionAttribute>(value);
            return attribute == null ? value.ToString() : attribute.Description;
        }
    }
}

namespace IXVEVO.PC.Platform.Common
{
    public static partial class EnumerationHelper
    {
        /// <summary>The enum's values as {Name, Value} items: Name is the translated Description (or the name), Value the number.</summary>
        public static IList<EnumItem> GetEnumDataSource<T>(Func<string, object> translate = null) where T : struct
        {
            return Enum.GetValues(typeof(T)).Cast<Enum>().Distinct().Select(v =>
            {
                var key = BL.Api.EnumHelper.GetDescription(v);
                var text = translate == null ? null : translate(key) as string;
                return new EnumItem { Name = text ?? key, Value = Convert.ToInt32(v).ToString() };
            }).ToList();
        }

        public static string GetEnumNumericValue<T>(T value) where T : struct
        {
            return Convert.ToInt32(value).ToString();
        }
    }

    public partial class EnumItem
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}

namespace IXVEVO.PC.QC.Common
{
    public static partial class QCListNames
    {
        public static partial class ListNames
        {
            public const string HOST_STATUS_OPERATIONAL = "Operational";
            public const string HOST_STATUS_NON_OPERATIONAL = "Non-Operational";
            public const string HOST_STATUS_UNAVAILABLE = "Unavailable";
        }
    }
}

namespace IXVEVO.PC.Web.LoadTest
{
    public static partial class Helper
    {
        /// <summary>The node's attribute value, or null when it has none.</summary>
        public static readonly Func<XmlNode, string, string> GetNodeAttributeValue =
            (node, name) => node.Attributes == null || node.Attributes[name] == null ? null : node.Attributes[name].Value;
    }

    public partial class DesignLoadTestManager
    {
        /// <summary>Gives the test its controller.</summary>
        public void SetController(DesignLoadTest design, HostBase host)
        {
            design.LT.Controller = host;
        }
    }
}

namespace IXVEVO.PC.BL.LoadTests.Wrappers.ObjectWrappers
{
    public static partial class LoadTestWrapper
    {
        /// <summary>The lab host of the test (controller or a group's load generator) with that id, or null.</summary>
        public static ActualHost GetHostById(LTOM.Model.LoadTest loadTest, int id)
        {
            return loadTest.GetActualHosts().FirstOrDefault(h => h.ID == id);
        }

        /// <summary>The scripts of the groups with those ids.</summary>
        public static IList<Script> GetVugenScriptsByIds(IEnumerable<Group> groups, IEnumerable<int> scriptIds)
        {
            return groups.Select(g => g.Script).Where(s => s != null && scriptIds.Contains(s.ID)).GroupBy(s => s.ID).Select(s => s.First()).ToList();
        }
    }
}

namespace IXVEVO.PC.LTOM.Presentation.Model
{
    public static partial class GroupsManger
    {
        /// <summary>The names of the group's load generators, comma separated.</summary>
        public static string GetHostsAssignedToGroup(Group group)
        {
            return group == null ? string.Empty : string.Join(", ", group.Hosts.Select(h => h.Name));
        }
    }
}

namespace IXVEVO.PC.Web.Data.Fetchers
{
    /// <summary>The monitor profiles the site lists; they are read afresh, so there is nothing to refresh.</summary>
    public partial class MonitorProfilesFetcher
    {
        public void Refresh()
        {
        }
    }
}

namespace IXVEVO.PC.BL.Personalizations
{
    public partial interface IPersonalizationBL
    {
        IPersonalization Get(string userName, string path, int entityId);
    }

    public partial class PersonalizationBL : IPersonalizationBL
    {
        public IPersonalization Get(string userName, string path, int entityId)
        {
            return new Web.Data.Fetchers.PersonalizationFetcher().Get(userName, path, entityId);
        }
    }
}

namespace IXVEVO.PC.BL.Projects
{
    public partial interface IProject : IEntity
    {
    }
}

namespace IXVEVO.PC.BL.Orchestration
{
    public partial interface IBaseOrchestration
    {
        int? OrcCPULimit { get; }
        double? OrcMemoryLimit { get; }
        IEnumerable<int> OrcImages { get; }
    }

    public partial interface IDockerImage
    {
        int ID { get; }
        string OrcImgName { get; }
    }

    public partial class DockerImage : IDockerImage
    {
        public int ID { get; set; }
    }

    public partial interface IDockerImageBL
    {
        IDockerImage GetDockerImage(int? imageId);
        IDockerImage GetDockerLGImage(int? imageId);
    }

    public partial class DockerImageBL
    {
        public IDockerImage GetDockerImage(int? imageId)
        {
            return GetDockerControllerImage(imageId);
        }

        public IDockerImage GetDockerLGImage(int? imageId)
        {
            return GetDockerControllerImage(imageId);
        }
    }
}

namespace IXVEVO.PC
{
    public static partial class VcHelper
    {
        public static bool IsCheckedOutBy(LTOM.Model.LoadTest test, string userName)
        {
            return IsCheckedOut(test) && string.Equals(test.VcUserName, userName, StringComparison.OrdinalIgnoreCase);
        }
    }
}

namespace IXVEVO.PC.RTS.BL
{
    public partial class RunTimeSettings
    {
        private const string PACING_PREFIX = "RunLogicPace";

        /// <summary>The settings as the group stores them; readOnly settings take no posted changes.</summary>
        public RunTimeSettings(string externalSessionId, int scriptId, string rts, string runLogic, bool readOnly)
            : this(externalSessionId, scriptId, rts, runLogic)
        {
            _readOnly = readOnly;
        }

        /// <summary>The pacing of the run logic: "section:key" → value of each RunLogicPace* key.</summary>
        public Dictionary<string, string> GetRunLogicPacingData()
        {
            return _usp.SelectMany(s => s.Value.Where(k => k.Key.StartsWith(PACING_PREFIX)).Select(k => new { Key = s.Key + ":" + k.Key, k.Value }))
                .ToDictionary(k => k.Key, k => k.Value);
        }

        public void SetRunLogicPacingData(Dictionary<string, string> pacing)
        {
            foreach (var item in pacing)
            {
                var parts = item.Key.Split(new[] { ':' }, 2);
                Dictionary<string, string> section;
                if (!_usp.TryGetValue(parts[0], out section))
                    _usp[parts[0]] = section = new Dictionary<string, string>();
                section[parts[1]] = item.Value;
            }
        }
    }
}

namespace IXVEVO.PC.Web.LoadTest.SLA
{
    public partial class LoadTestSLA
    {
        /// <summary>The stored definitions by type, in their order.</summary>
        public Dictionary<string, SLADefinition> SummaryInfo
        {
            get { return SLADefinitions.ToDictionary(d => d.SLAType.ToString(), d => d); }
        }

        /// <summary>True when the test has a definition of every type.</summary>
        public bool IsAllSlaDefiniionsDefined()
        {
            return Enum.GetValues(typeof(SLAType)).Cast<SLAType>().All(ContainsSLAType);
        }

        public void Remove(SLADefinition definition)
        {
            SLADefinitions.Remove(definition);
        }

        /// <summary>Writes the definitions into the test's model.</summary>
        public void UpdateLTOM(DesignLoadTest design, string externalSessionId)
        {
            design.LT.SLADefinitions = new SLAHelper(design).GetSLADefinitionsXML(this);
        }
    }
}

namespace IXVEVO.PC.Web.LoadTest
{
    public partial class ScriptMissingContentException
    {
        public ScriptMissingContentException(string message, List<int> scriptIds) : this(message)
        {
            ScriptIds = scriptIds;
        }

        /// <summary>The scripts without content.</summary>
        public List<int> ScriptIds { get; private set; }
    }
}
