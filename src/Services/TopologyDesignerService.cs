/*
 * Script-callable web methods that the topology designer client uses to sync node changes, check
 * and configure monitors, and deploy monitor or PAL templates. Each method resolves the presenter
 * from PcApiServiceRegistry's container and loads the topology by id. It then has the topology
 * presenter act on that object and, for calls that change it, saves the same object back through
 * Update. Results are wrapped in an anonymous object whose d property carries the payload, with an
 * info or result field when there is more. Template deployment returns a task id that the client
 * polls through GetDeployMonitorTemplatesStatus and can cancel per topology.
 */
using IXVEVO.PC.API.Model.REST_Entities.Request;
using IXVEVO.PC.API.Utils;
using IXVEVO.PC.BL.PAL;
using IXVEVO.PC.BL.Tree;
using IXVEVO.PC.Topology.Model;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Model.Impl;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.model;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;
using IXVEVO.LT.Logger;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.Services;

namespace Services
{
    [WebService(Namespace = "http://software.example/PerformanceCenter/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class TopologyDesignerService : WebService
    {
        /// <summary>
        /// One static logger shared by all calls; each method writes Entry first and Exit just
        /// before returning.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(TopologyDesignerService));

		/// <summary>
		/// This method is called from client side once topology designer is closed.
		/// We need param nodes to check if any node was deleted upon topology designer close event
		/// In deployed mode nodes would be keeper as long as there was any version of this topology deployed.
		/// </summary>
		[WebMethod(true)]
		public void onTopologyDesignerClosed(int topologyId, IList<Node> nodes, IList<string> deletedNodes)
		{
			_logger.Entry("onTopologyDesignerClosed");
			// Copies only ID, Name and NodeGUID from each client node into a TopologyNode. A null
			// nodes list makes the foreach throw before anything is loaded.
			IList<ITopologyNode> p_nodes = new List<ITopologyNode>();
			foreach (var node in nodes)
			{
				p_nodes.Add(new TopologyNode() { ID = node.ID, Name = node.Name, NodeGUID = node.NodeGUID });
			}
			ITopologyPresenter topologyPresenter = PcApiServiceRegistry.Container.Resolve<IPresenter>().GetTopologyPresenter();
            ITopology oldTopology = topologyPresenter.Get(topologyId);
		    // Changes are checked, the unsaved-close handling runs and the topology is saved only
		    // when the stored topology has MonitorSets; otherwise the call does nothing beyond
		    // loading it.
		    if (oldTopology.MonitorSets != null)
		    {
                // Compares the client's current nodes and deleted GUIDs against the node list
                // stored in the topology layout.
                topologyPresenter.CheckTopologyChanges(p_nodes, oldTopology.Layout.Nodes, deletedNodes);
                topologyPresenter.OnTopologyClosedUnSaved(oldTopology);
		        // Saves the same oldTopology object that the two calls above were given, so
		        // anything they changed on it is persisted.
		        topologyPresenter.Update(topologyId, oldTopology);
		    }
		    _logger.Exit("onTopologyDesignerClosed");
		}

		/// <summary>
		/// This method is called from client side (topology designer) once it has nodes to be updated with 'haveMonitors' property 
		/// False state means this node doesnt have monitors on its placeholder. In this case 'off-Designer' properties view should not appear
		/// when right click on selected node.
		/// </summary>
		[WebMethod(true)]
		public Object checkNodesHaveMonitors(int topologyId, IList<string> nodesGUIDList)
		{
			_logger.Entry("checkNodesHaveMonitors");
			IPresenter presenter = PcApiServiceRegistry.Container.Resolve<IPresenter>();
			ITopologyPresenter topologyPresenter = presenter.GetTopologyPresenter();
			ITopology topology = topologyPresenter.Get(topologyId);
			// The SiS service is initialised with this topology before any CheckHasMonitors call;
			// keep this order.
			presenter.InitializeSiSService(topology);
			// Keyed by node GUID. Adding through the KeyValuePair overload throws
			// ArgumentException on a repeated key, so a GUID list such as ["a", "a"] fails the
			// whole call.
			IDictionary<string, bool> nodesHaveMonitorsList = new Dictionary<string, bool>();
			foreach (var nodeGUID in nodesGUIDList)
			{
				var nodeHaveMonitors = topologyPresenter.CheckHasMonitors(topology, nodeGUID);
				nodesHaveMonitorsList.Add(new KeyValuePair<string, bool>(nodeGUID, nodeHaveMonitors));
			}

			_logger.Exit("checkNodesHaveMonitors");
			// The client receives d as a map from each requested GUID to whether that node has
			// monitors.
			return new { d = nodesHaveMonitorsList };
		}

		/// <summary>
		/// This method is called from 'Configure Monitors' client-side method (with this method name).
		/// It checks if after monitor configuration applies to monitor list of selected node - HaveMonitors property should be True
		/// and Topology version should be increased as well.
		/// </summary>
		[WebMethod(true)]
		public Object AfterConfigureMonitors(string topologyId, string nodeGUID)
		{
			_logger.Entry("AfterConfigureMonitors");
			ITopologyPresenter topologyPresenter = PcApiServiceRegistry.Container.Resolve<IPresenter>().GetTopologyPresenter();
			// The id arrives as a string and Int32.Parse throws on non-numeric or out-of-range
			// input. No Update follows in this method, so the loaded topology is not saved here.
			ITopology oldTopology = topologyPresenter.Get(Int32.Parse(topologyId));
            topologyPresenter.DisableMonitorSetSiSGroup(oldTopology);
			// Runs after DisableMonitorSetSiSGroup, so the answer reflects the topology as that
			// call left it.
			var hasMonitors = topologyPresenter.CheckHasMonitors(oldTopology, nodeGUID);
			_logger.Exit("AfterConfigureMonitors");
			return new { d = hasMonitors };
		}

        /// <summary>
        /// This method is called from client-side once a template is deployed to current node ( placeholder).
        /// It calls "deployMonitorTemplatesCB" callback only if "setGUIDsIfCbSucceed" is True.
        /// It means this method is called right before "deployMonitorTemplatesCB" and it should returns GUIDs for UI updating.
        /// </summary>
        [WebMethod(true)]
		public Object AfterDeployMonitorTemplates(string domainName, string projectName, string topologyId, List<TopologyNodeData> topNodes)
		{
			_logger.Entry("AfterDeployMonitorTemplates");
			IPresenter presenter = PcApiServiceRegistry.Container.Resolve<IPresenter>();
			ITopologyPresenter topologyPresenter = presenter.GetTopologyPresenter();
			ITopology oldTopology = topologyPresenter.Get(Int32.Parse(topologyId));
			// The SiS service is initialised with this topology before UpdateSiSGUIDs4Nodes uses
			// it.
			presenter.InitializeSiSService(oldTopology);
			topologyPresenter.UpdateSiSGUIDs4Nodes(domainName, projectName, oldTopology, topNodes);
			topologyPresenter.Update(Int32.Parse(topologyId), oldTopology);
			_logger.Exit("AfterDeployMonitorTemplates");
			// Returns the same topNodes list the presenter received, so any GUIDs it set on those
			// entries reach the client.
			return new {d=topNodes};

		}

		/// <summary>
		/// This method call configLegacy api on SiS side. It configure node(placeholer)'s monitors.
		/// </summary>
		[WebMethod(true)]
		public Object ConfigureMonitors(string domainName, string projectName, string topologyId, string nodeId, string nodeGUID, string nodeName, string autHostId)
		{
			_logger.Entry("ConfigureMonitors");
			IPresenter presenter = PcApiServiceRegistry.Container.Resolve<IPresenter>();
			ITopologyPresenter topologyPresenter = presenter.GetTopologyPresenter();
			ITopology oldTopology = topologyPresenter.Get(Int32.Parse(topologyId));
			presenter.InitializeSiSService(oldTopology);
			//we need to reset the MonitorSnapshot saved at client-side. thats why we need to create a new instance of TopologyNode.
			ITopologyNode topologyNode = GetOrCreateNode(nodeId, nodeGUID, nodeName, oldTopology);
			// autHostId is parsed to int here, so a non-numeric value throws after the SiS service
			// has already been initialised.
			var result = topologyPresenter.ConfigureMonitor(domainName,projectName,topologyNode, oldTopology, Int32.Parse(autHostId));
			// Saving works for an existing node because GetOrCreateNode hands back the layout's
			// own instance; it does not add a newly created node to the layout.
			topologyPresenter.Update(Int32.Parse(topologyId), oldTopology);
			_logger.Exit("ConfigureMonitors");
			return new { d = result }; //SiS config input XML Url.

		}

		/// <summary>
		/// WebMethod(true) turns on session state for each method, as DeployPALTemplates relies on.
		/// </summary>
		[WebMethod(true)]
        public object DeployMonitorTemplates(string domainName, string projectName, int options, int topologyId, List<TopologyNodeData> topNodes)
        {
            _logger.Entry("DeployMonitorTemplates");

            ITopologyPresenter topologyPresenter = PcApiServiceRegistry.Container.Resolve<IPresenter>().GetTopologyPresenter();
            ITopology oldTopology = topologyPresenter.Get(topologyId);

            string taskIdInfo;
            // The raw int is cast to DeployTemplatesOptions without a range check, so any integer
            // passes the cast. The returned task id is what GetDeployMonitorTemplatesStatus
            // expects.
            int taskId = topologyPresenter.DeployMonitorTemplates(domainName, projectName, (DeployTemplatesOptions)options, oldTopology, topNodes, out taskIdInfo);
            // The topology is saved right after the task is started, so whatever the presenter set
            // on oldTopology while starting it is kept.
            topologyPresenter.Update(topologyId, oldTopology);

            _logger.Exit("DeployMonitorTemplates");
            return new { d = taskId, info = taskIdInfo };
        }


        [WebMethod(true)]
        public object GetDeployMonitorTemplatesStatus(int taskId)
        {
            _logger.Entry("GetDeployMonitorTemplatesStatus");
            DeployMonitorTemplatesResult result;
            // completed tells the client whether the task has finished; result is the out value
            // filled by the presenter and returned alongside it.
            var completed = PcApiServiceRegistry.Container.Resolve<IPresenter>().GetTopologyPresenter().GetDeployMonitorTemplatesStatus(taskId, out result);
            _logger.Exit("GetDeployMonitorTemplatesStatus");
            return new { d = completed, result = result };
        }

        [WebMethod(true)]
        public void CancelDeployMonitorTemplates(int topologyId)
        {
            _logger.Entry("CancelDeployMonitorTemplates");
            // Cancellation is keyed by topology id, not by the task id returned from
            // DeployMonitorTemplates.
            PcApiServiceRegistry.Container.Resolve<IPresenter>().GetTopologyPresenter().CancelDeployMonitorTemplates(topologyId);
            _logger.Exit("CancelDeployMonitorTemplates");
        }


        [WebMethod(true)]
        public object GetPALTree(int nodeId)
        {
            _logger.Entry("GetPALTree");
            // The tree manager is looked up by the assembly-qualified name of IPALDataSetTreeBL
            // and asked only for the single node, not its subtree.
            IXVEVO.PC.BL.Tree.Model.Node n = EntityTreeControl.GetTreeManager(typeof(IPALDataSetTreeBL).AssemblyQualifiedName).GetTree(nodeId, TreeDepth.SingleNode);
            _logger.Exit("GetPALTree");
            return new { d = n };
        }


        [WebMethod(true)]
        public object GetPALPackageTemplates(int nodeId)
        {
            _logger.Entry("GetPALPackageTemplates");
            // Templates come back keyed by string, each with its SiSTemplateNode.
            IDictionary<string, SiSTemplateNode> result = PcApiServiceRegistry.Container.Resolve<IPresenter>().GetTopologyPresenter().GetPALPackageSisTemplates(nodeId);
            _logger.Exit("GetPALPackageTemplates");
            return new { d = result };
        }

        [WebMethod(true)]
        public object DeployPALTemplates(int topologyId, TopologyNodeData node, PALTemplatesInfo templates, bool clearPreviosMonitors)
        {

            _logger.Entry("DeployPALTemplates");

            ITopologyPresenter topologyPresenter = PcApiServiceRegistry.Container.Resolve<IPresenter>().GetTopologyPresenter();
            ITopology oldTopology = topologyPresenter.Get(topologyId);

            string taskIdInfo;
            // Session.SessionID is available because the method enables session state; it is
            // passed to the presenter together with the clear flag.
            int taskId = topologyPresenter.DeployPALTemplates(oldTopology, node, templates, Session.SessionID, clearPreviosMonitors, out taskIdInfo);
            topologyPresenter.Update(topologyId, oldTopology);

            _logger.Exit("DeployPALTemplates");
            // Same reply shape as DeployMonitorTemplates: task id in d and extra task text in
            // info.
            return new { d = taskId, info = taskIdInfo };
        }





		#region Private Methods
		/// <summary>
		/// Get or Create New TopologyNode.
		/// </summary>
		private static ITopologyNode GetOrCreateNode(string nodeId, string nodeGUID, string nodeName, ITopology oldTopology)
		{
			_logger.Entry("GetOrCreateNodeGuid");
			ITopologyNode topologyNode = null;
			//We want to returns same instance from topology object. So that if we change state of a node this change would be seen in the topology nodes list.
			foreach (ITopologyNode node in oldTopology.Layout.Nodes)
			{
				// Compares ids as strings with Equals, which is case-sensitive; the first match
				// wins and the loop stops.
				if (node.ID.Equals(nodeId))
				{
					topologyNode = node;
					break;
				}
			}

			if (topologyNode == null)
			{
				// Only reached when no layout node has this id. The new node takes the client's
				// id, GUID and name and is not added to the layout here.
				topologyNode = new TopologyNode() { ID = nodeId, NodeGUID = nodeGUID, Name = nodeName };
			}
			_logger.Exit("GetOrCreateNodeGuid", topologyNode);
			return topologyNode;
		}
		#endregion

	}


}
