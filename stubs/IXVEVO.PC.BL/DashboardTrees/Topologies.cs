// Stand-in for the server presentation layer's topologies as the topologies tree and the topology designer's service change them: delete, use by tests, the designer's nodes and their monitors. No monitoring server is reached: configuring a node's monitors gives it a monitoring group, and a template deployment is a task that is done when it starts.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation.model;

namespace IXVEVO.PC.BL.StandIn
{
    public partial class TopologyNodeRecord
    {
        /// <summary>The node's id in the designer's drawing.</summary>
        public string NodeGuid { get; set; }
        /// <summary>The monitor templates deployed to the node.</summary>
        public List<string> Templates { get; set; }
    }

    /// <summary>A deployment of monitor templates: done when it starts, unless the topology has no node to deploy to.</summary>
    public partial class DeployTaskRecord
    {
        public int Id { get; set; }
        public int TopologyId { get; set; }
        public DeployMonitorTemplatesResult Result { get; set; }
    }

    public static partial class TopologyDesignerData
    {
        public static readonly List<DeployTaskRecord> Tasks = new List<DeployTaskRecord>();
    }
}

namespace IXVEVO.PC.Web.Model.Api
{
    public partial interface ITopologyNode
    {
        string ID { get; set; }
        string Name { get; set; }
        string NodeGUID { get; set; }
        /// <summary>The node's monitoring group; empty when the node has no monitors.</summary>
        string MonitorGroup { get; set; }
        List<string> Templates { get; }
    }

    /// <summary>The nodes that the designer draws.</summary>
    public partial class TopologyLayout
    {
        public TopologyLayout()
        {
            Nodes = new List<ITopologyNode>();
        }

        public IList<ITopologyNode> Nodes { get; private set; }
    }

    public partial interface ITopology
    {
        TopologyLayout Layout { get; }
        /// <summary>The nodes' monitoring groups ("node=group;..."); null when the topology has no monitoring server.</summary>
        string MonitorSets { get; }
    }
}

namespace IXVEVO.PC.Web.Model.Impl
{
    public partial class TopologyNode : ITopologyNode
    {
        public TopologyNode()
        {
            Templates = new List<string>();
        }

        public string ID { get; set; }
        public string Name { get; set; }
        public string NodeGUID { get; set; }
        public string MonitorGroup { get; set; }
        public List<string> Templates { get; private set; }
    }

    public partial class Topology
    {
        private TopologyLayout _layout;

        public TopologyLayout Layout
        {
            get
            {
                if (_layout == null)
                {
                    _layout = new TopologyLayout();
                    lock (StandInData.Sync)
                    {
                        var record = DialogsData.Data.Topologies.FirstOrDefault(t => t.Id == Id);
                        foreach (var node in record == null || record.Nodes == null ? new List<TopologyNodeRecord>() : record.Nodes)
                        {
                            var topologyNode = new TopologyNode { ID = node.Id, Name = node.Caption, NodeGUID = node.NodeGuid ?? node.Id, MonitorGroup = node.SisGroup };
                            topologyNode.Templates.AddRange(node.Templates ?? new List<string>());
                            _layout.Nodes.Add(topologyNode);
                        }
                    }
                }
                return _layout;
            }
        }

        public string MonitorSets
        {
            get
            {
                if (string.IsNullOrEmpty(SisServer) || EnableMonitors == "N")
                    return null;
                return string.Concat(Layout.Nodes.Where(n => !string.IsNullOrEmpty(n.MonitorGroup)).Select(n => n.ID + "=" + n.MonitorGroup + ";"));
            }
        }
    }
}

namespace IXVEVO.PC.Web.Presentation.model
{
    /// <summary>A node as the topology designer sends it.</summary>
    public partial class Node
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string NodeGUID { get; set; }
    }

    /// <summary>A node to deploy monitor templates to, and what the deployment gave it.</summary>
    public partial class TopologyNodeData
    {
        public TopologyNodeData()
        {
            Templates = new List<string>();
        }

        public string ID { get; set; }
        public string NodeGUID { get; set; }
        public string Name { get; set; }
        /// <summary>The ids of the monitor templates to deploy.</summary>
        public List<string> Templates { get; set; }
        /// <summary>The node's monitoring group once the templates are deployed.</summary>
        public string SiSGroupGUID { get; set; }
        public bool HaveMonitors { get; set; }
    }

    /// <summary>A monitor template of a production-analysis package.</summary>
    public partial class SiSTemplateNode
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>The templates of a production-analysis package chosen for a node.</summary>
    public partial class PALTemplatesInfo
    {
        public PALTemplatesInfo()
        {
            Templates = new List<string>();
        }

        public int DataSetId { get; set; }
        public List<string> Templates { get; set; }
    }

    [Flags]
    public enum DeployTemplatesOptions
    {
        None = 0,
        /// <summary>The node's monitors are replaced by the deployed templates.</summary>
        RemoveExistingMonitors = 1
    }

    public partial class DeployMonitorTemplatesResult
    {
        public DeployMonitorTemplatesResult()
        {
            DeployedNodes = new List<string>();
        }

        public bool Succeeded { get; set; }
        public bool Canceled { get; set; }
        public string Message { get; set; }
        /// <summary>The ids of the nodes that got templates.</summary>
        public List<string> DeployedNodes { get; set; }
    }
}

namespace IXVEVO.PC.Web.Presentation.Api
{
    public partial interface ITopologyPresenter
    {
        /// <summary>True when a load test of the project uses the topology.</summary>
        bool IsUsedInTests(int topologyId);
        /// <summary>Deletes the folder with all it holds; false for the root or an unknown folder.</summary>
        bool DeleteTopologyFolder(int id);
        /// <summary>Deletes the topology; throws when there is none or a test uses it.</summary>
        void DeleteTopology(int id);
        /// <summary>Takes the designer's nodes: drops the old nodes that were deleted or are gone, renames the kept ones and adds the new ones.</summary>
        void CheckTopologyChanges(IList<ITopologyNode> nodes, IList<ITopologyNode> oldNodes, IList<string> deletedNodes);
        void OnTopologyClosedUnSaved(ITopology topology);
        /// <summary>Keeps the topology's nodes and their monitors.</summary>
        void Update(int id, ITopology topology);
        bool CheckHasMonitors(ITopology topology, string nodeGuid);
        void DisableMonitorSetSiSGroup(ITopology topology);
        /// <summary>Gives the node a monitoring group (the node joins the topology when new): the address of its monitor configuration.</summary>
        string ConfigureMonitor(string domainName, string projectName, ITopologyNode node, ITopology topology, int autHostId);
        /// <summary>Deploys the templates to the nodes: the task's id.</summary>
        int DeployMonitorTemplates(string domainName, string projectName, DeployTemplatesOptions options, ITopology topology, List<TopologyNodeData> nodes, out string taskInfo);
        /// <summary>True when the task has ended.</summary>
        bool GetDeployMonitorTemplatesStatus(int taskId, out DeployMonitorTemplatesResult result);
        void CancelDeployMonitorTemplates(int topologyId);
        /// <summary>Hands the nodes their monitoring groups.</summary>
        void UpdateSiSGUIDs4Nodes(string domainName, string projectName, ITopology topology, List<TopologyNodeData> nodes);
        /// <summary>The monitor templates of the production-analysis data set's package, by id.</summary>
        IDictionary<string, SiSTemplateNode> GetPALPackageSisTemplates(int dataSetId);
        int DeployPALTemplates(ITopology topology, TopologyNodeData node, PALTemplatesInfo templates, string sessionId, bool clearPreviousMonitors, out string taskInfo);
    }

    public partial interface IPresenter
    {
        /// <summary>Connects to the topology's monitoring server (the stand-in reaches none).</summary>
        void InitializeSiSService(ITopology topology);
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class Presenter
    {
        public void InitializeSiSService(ITopology topology)
        {
        }
    }

    public partial class TopologyPresenter
    {
        public bool IsUsedInTests(int topologyId)
        {
            return LoadTest.LoadTestStore.UsesTopology(topologyId);
        }

        public bool DeleteTopologyFolder(int id)
        {
            lock (StandInData.Sync)
            {
                var folder = Topologies.FirstOrDefault(t => t.Id == id && t.IsFolder);
                if (folder == null || folder.ParentId == -1)
                    return false;
                foreach (var item in TreeEdits.Subtree(Topologies, t => t.Id, t => t.ParentId, folder))
                    Topologies.Remove(item);
                return true;
            }
        }

        public void DeleteTopology(int id)
        {
            lock (StandInData.Sync)
            {
                var topology = Topologies.FirstOrDefault(t => t.Id == id && !t.IsFolder);
                if (topology == null || IsUsedInTests(id))
                    throw new global::IXVEVO.PC.Common.Exceptions.PCException(string.Format("The topology {0} can't be deleted.", id));
                Topologies.Remove(topology);
            }
        }

        public void CheckTopologyChanges(IList<ITopologyNode> nodes, IList<ITopologyNode> oldNodes, IList<string> deletedNodes)
        {
            foreach (var old in oldNodes.ToList())
            {
                var kept = nodes.FirstOrDefault(n => n.ID == old.ID);
                if (kept == null || (deletedNodes != null && deletedNodes.Contains(old.ID)))
                    oldNodes.Remove(old);
                else
                {
                    old.Name = kept.Name;
                    old.NodeGUID = kept.NodeGUID ?? old.NodeGUID;
                }
            }
            foreach (var node in nodes.Where(n => oldNodes.All(o => o.ID != n.ID) && (deletedNodes == null || !deletedNodes.Contains(n.ID))))
                oldNodes.Add(node);
        }

        public void OnTopologyClosedUnSaved(ITopology topology)
        {
        }

        public void Update(int id, ITopology topology)
        {
            lock (StandInData.Sync)
            {
                var record = Topologies.FirstOrDefault(t => t.Id == id && !t.IsFolder);
                if (record == null)
                    throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Topology {0} was not found.", id));
                var hosts = (record.Nodes ?? new List<TopologyNodeRecord>()).ToDictionary(n => n.Id, n => n.Host);
                record.Nodes = topology.Layout.Nodes.Select(n => new TopologyNodeRecord
                {
                    Id = n.ID, Caption = n.Name, NodeGuid = n.NodeGUID, SisGroup = string.IsNullOrEmpty(n.MonitorGroup) ? null : n.MonitorGroup,
                    Host = hosts.ContainsKey(n.ID) ? hosts[n.ID] : null, Templates = n.Templates.ToList()
                }).ToList();
            }
        }

        private static ITopologyNode NodeByGuid(ITopology topology, string nodeGuid)
        {
            return topology.Layout.Nodes.FirstOrDefault(n => n.NodeGUID == nodeGuid);
        }

        public bool CheckHasMonitors(ITopology topology, string nodeGuid)
        {
            var node = NodeByGuid(topology, nodeGuid);
            return node != null && !string.IsNullOrEmpty(node.MonitorGroup);
        }

        public void DisableMonitorSetSiSGroup(ITopology topology)
        {
        }

        public string ConfigureMonitor(string domainName, string projectName, ITopologyNode node, ITopology topology, int autHostId)
        {
            if (!topology.Layout.Nodes.Contains(node))
                topology.Layout.Nodes.Add(node);
            if (string.IsNullOrEmpty(node.MonitorGroup))
                node.MonitorGroup = GroupName(topology, node);
            return string.Format("{0}://{1}:{2}/monitors/config?domain={3}&project={4}&group={5}&autHost={6}", topology.SisSSL == "Y" ? "https" : "http",
                topology.SisServer, topology.SisPort, Uri.EscapeDataString(domainName ?? ""), Uri.EscapeDataString(projectName ?? ""), Uri.EscapeDataString(node.MonitorGroup), autHostId);
        }

        private static string GroupName(ITopology topology, ITopologyNode node)
        {
            return "topology" + topology.Id + "-" + node.ID;
        }

        public int DeployMonitorTemplates(string domainName, string projectName, DeployTemplatesOptions options, ITopology topology, List<TopologyNodeData> nodes, out string taskInfo)
        {
            var result = new DeployMonitorTemplatesResult();
            foreach (var data in nodes ?? new List<TopologyNodeData>())
                Deploy(topology, data, data.Templates, (options & DeployTemplatesOptions.RemoveExistingMonitors) != 0, result);
            return NewTask(topology, result, out taskInfo);
        }

        private static void Deploy(ITopology topology, TopologyNodeData data, IEnumerable<string> templates, bool replace, DeployMonitorTemplatesResult result)
        {
            var node = topology.Layout.Nodes.FirstOrDefault(n => n.ID == data.ID || (data.NodeGUID != null && n.NodeGUID == data.NodeGUID));
            if (node == null || templates == null || !templates.Any())
                return;
            if (replace)
                node.Templates.Clear();
            node.Templates.AddRange(templates.Where(t => !node.Templates.Contains(t)));
            if (string.IsNullOrEmpty(node.MonitorGroup))
                node.MonitorGroup = GroupName(topology, node);
            data.SiSGroupGUID = node.MonitorGroup;
            data.HaveMonitors = true;
            result.DeployedNodes.Add(node.ID);
        }

        private static int NewTask(ITopology topology, DeployMonitorTemplatesResult result, out string taskInfo)
        {
            result.Succeeded = result.DeployedNodes.Count > 0;
            result.Message = result.Succeeded ? string.Format("Templates deployed to {0} node(s).", result.DeployedNodes.Count) : "No node of the topology got templates.";
            var task = new DeployTaskRecord { Id = StandInData.NewId(), TopologyId = topology.Id, Result = result };
            lock (StandInData.Sync)
                TopologyDesignerData.Tasks.Add(task);
            taskInfo = string.Format("Deploying templates to topology {0} (task {1}).", topology.Name, task.Id);
            return task.Id;
        }

        public bool GetDeployMonitorTemplatesStatus(int taskId, out DeployMonitorTemplatesResult result)
        {
            lock (StandInData.Sync)
            {
                var task = TopologyDesignerData.Tasks.FirstOrDefault(t => t.Id == taskId);
                result = task == null ? new DeployMonitorTemplatesResult { Message = string.Format("Task {0} was not found.", taskId) } : task.Result;
                return true;
            }
        }

        /// <summary>The deployments end when they start, so none is left to cancel.</summary>
        public void CancelDeployMonitorTemplates(int topologyId)
        {
        }

        public void UpdateSiSGUIDs4Nodes(string domainName, string projectName, ITopology topology, List<TopologyNodeData> nodes)
        {
            foreach (var data in nodes ?? new List<TopologyNodeData>())
            {
                var node = topology.Layout.Nodes.FirstOrDefault(n => n.ID == data.ID || (data.NodeGUID != null && n.NodeGUID == data.NodeGUID));
                if (node != null)
                {
                    data.SiSGroupGUID = node.MonitorGroup;
                    data.HaveMonitors = !string.IsNullOrEmpty(node.MonitorGroup);
                }
            }
        }

        public IDictionary<string, SiSTemplateNode> GetPALPackageSisTemplates(int dataSetId)
        {
            lock (StandInData.Sync)
            {
                var dataSet = DialogsData.Data.PALDataSets.FirstOrDefault(d => d.Id == dataSetId && d.IsNode);
                if (dataSet == null)
                    throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Data set {0} was not found.", dataSetId));
                return Enumerable.Range(1, DialogsData.Data.SiSTemplates).ToDictionary(i => dataSetId + "-" + i, i => new SiSTemplateNode { Id = dataSetId + "-" + i, Name = dataSet.Name + " template " + i });
            }
        }

        public int DeployPALTemplates(ITopology topology, TopologyNodeData node, PALTemplatesInfo templates, string sessionId, bool clearPreviousMonitors, out string taskInfo)
        {
            var result = new DeployMonitorTemplatesResult();
            Deploy(topology, node, templates == null ? null : templates.Templates, clearPreviousMonitors, result);
            return NewTask(topology, result, out taskInfo);
        }
    }
}

namespace IXVEVO.PC.Web.LoadTest
{
    public static partial class LoadTestStore
    {
        /// <summary>True when the stored design of a test (else its seed) is associated with the topology.</summary>
        public static bool UsesTopology(int topologyId)
        {
            lock (StandInData.Sync)
                return _saved.Values.Any(d => d.Topology != null && d.Topology.ID == topologyId)
                    || LoadTestData.Data.Tests.Any(t => !_saved.ContainsKey(t.Id) && t.TopologyId == topologyId);
        }

        /// <summary>The topology that the stored design of the test (else its seed) is associated with, or null.</summary>
        public static TestTopology StoredTopology(int loadTestId)
        {
            lock (StandInData.Sync)
            {
                DesignLoadTest saved;
                if (_saved.TryGetValue(loadTestId, out saved))
                    return saved.Topology != null && saved.Topology.ID > 0 ? saved.Topology : null;
                var record = LoadTestData.Data.Tests.FirstOrDefault(t => t.Id == loadTestId && t.TopologyId > 0);
                return record == null ? null : new TestTopology { ID = record.TopologyId, Name = record.TopologyName, Exists = true };
            }
        }
    }
}
