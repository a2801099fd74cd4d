/*
 * Serves script-callable web methods that work from the caller's session state. They read the
 * session's topology tree and topology presenter to return tree nodes, to report whether a
 * topology is used in tests, and to delete a topology or a topology folder. Each method enables
 * session access because all of its data comes from TypedSession.
 */
using System;
using System.Web.Services;
using System.Web.SessionState;
using Telerik.Web.UI;
using System.Web.Script.Services;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.UI.UserSite;

namespace Services
{
    [WebService(Namespace = "http://software.example/PerformanceCenter/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [ScriptService]
    public class TopologiesService : WebService
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(TopologiesService));

        [WebMethod(EnableSession = true)]
        public RadTreeNodeData[] LoadTopologiesTreeNodes(RadTreeNodeData node, object context)
        {
            // When the session holds no tree, an empty array is returned rather than null, so the
            // client still gets a node list.
            if (TypedSession.TopologiesTreeNodes == null)
            {
                return new RadTreeNodeData[0];
            }
            return TypedSession.TopologiesTreeNodes.GetNodes(node);
        }

        [WebMethod(EnableSession = true)]
        public bool CheckIfTopologyIsUsed(string selectedNodeId)
        {
            var ipcPresenter = TypedSession.iPCPresenter;
            try
            {
                if (ipcPresenter != null)
                {
                    ITopologyPresenter topPresenter = ipcPresenter.GetTopologyPresenter();
                    // The node id arrives as a string; int.Parse throws on non-numeric text, and
                    // that exception is logged and rethrown.
                    return topPresenter.IsUsedInTests(int.Parse(selectedNodeId));
                }
            }
            catch (Exception ex)
            {
                _logger.Error("", ex);
                throw;
            }

            // Without a session presenter, the topology is reported as unused.
            return false;
        }

        [WebMethod(EnableSession = true)]
        public bool TopologiesTreeDelete(string selectedNodeId, string selectedNodetype, string selectedNodeParentId)
        {
            ITopologyPresenter topPresenter = TypedSession.iPCPresenter.GetTopologyPresenter();
            if (topPresenter != null)
            {
                // The parent folder is selected before deleting: parent "7" selects
                // "topology-folder:7", while a null or "unattached" parent selects
                // "topology-folder:1".
                if (selectedNodeParentId != null && selectedNodeParentId != "unattached")
                {
                    topPresenter.SetSelectedTopologyNode("topology-folder:" + selectedNodeParentId);
                }
                else
                {
                    topPresenter.SetSelectedTopologyNode("topology-folder:1");
                }

                topPresenter.OverrideUserSelectionTopology = true;
                // Only these two node types are handled; any other type reaches the final return
                // false.
                switch (selectedNodetype)
                {
                    case "topology-folder":
                        return topPresenter.DeleteTopologyFolder(int.Parse(selectedNodeId));

                    case "topology":
                        {
                            // A failed topology delete is caught and reported as false, while
                            // folder deletion returns the presenter's own result and lets
                            // exceptions propagate.
                            try
                            {
                                topPresenter.DeleteTopology(int.Parse(selectedNodeId));
                                return true;
                            }
                            catch (Exception)
                            {
                                return false;
                            }
                        }
                }
            }

            return false;
        }
    }
}
