/*
 * SNMP variant of the on-demand counters tree: only counter nodes can be checked, and each node is
 * checked at creation when its id is already selected. Loading builds the tree into
 * CountersRadTreeView.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using IXVEVO.PC.WebLayer.Model;
using IXVEVO.PC.Presentation;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.DataLayerProvider;
using IXVEVO.PC.MachineRegistry;

namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles
{
    public class SNMPMonitorCountersControl : OnDemandTreeMonitorCountersControl
    {
        protected System.Web.UI.UpdatePanel TreeUpdatePanel;
        protected System.Web.UI.WebControls.Label Label1;
        protected RadTreeView CountersRadTreeView;

        #region Methods

        /// <summary>
        /// Runs the base creation first, so the node is registered and given its expand mode before
        /// checkability and selection are set.
        /// </summary>
        public override RadTreeNode CreateTreeNode(string type, string name, string desc, string id, string onlinePresentationName)
        {
            RadTreeNode node = base.CreateTreeNode(type, name, desc, id, onlinePresentationName);

            if (type.Equals(NODE_TAG_NAME_COUNTER))
            {
                node.Checkable = true;
            } else
            {
                node.Checkable = false;
            }
            CheckIfSelectedCounter(id, node);
            return node;
        }

        public override void LoadCountersData()
        {
                BuildTreeView(CountersRadTreeView);
        }
        #endregion
    }
}
