/*
 * Builds a counters tree that loads level by level: at first only top-level objects are created,
 * and each non-counter node fetches its children through a server callback when it is expanded.
 * Before building, every element in the available-measurements XML that has no id gets a generated
 * numeric one. The updated XML is written back to session so node values can be resolved by id in
 * later requests. Node data is kept in a dictionary stored in session under MonitorCountersNodes,
 * which the expand handler reads back on later requests.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using IXVEVO.PC.WebLayer.Model;
using IXVEVO.PC.Presentation;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.DataLayerProvider;
using System.Xml.Linq;
using IXVEVO.PC.MachineRegistry;

namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles
{
    public class OnDemandTreeMonitorCountersControl : TreeMonitorCountersControl
    {
        #region Methods

        /// <summary>
        /// Resets the id counter so generated ids restart at 0 on every build, and publishes a
        /// fresh node dictionary to session before any node is created, since CreateTreeNode
        /// registers into it. The tree is parsed again after addIdFieldIfMissing so the root nodes
        /// read the ids just written back. Any exception during the build registers a client-side
        /// alert instead of propagating.
        /// </summary>
        public override void BuildTreeView(RadTreeView radTreeView)
        {
            radTreeView.Nodes.Clear();
            _counter = 0;
            this._monitorCounters = new Dictionary<String, MonitorCounterData>();
            this.Session["MonitorCountersNodes"] = this._monitorCounters;

            try
            {

                XElement availableMeasurementsTree = GetAvailableMeasurementsTree();

                if (availableMeasurementsTree != null)
                {
                    addIdFieldIfMissing();
                    foreach (var item in GetAvailableMeasurementsTree().Elements("object"))
                    {
                        RadTreeNode node = CreateTreeNode(item.Name.LocalName, getAttribute(item.Attribute("name")), getAttribute(item.Attribute("desc")), getAttribute(item.Attribute("id")), getAttribute(item.Attribute("OnlinePresentationName")));
                        radTreeView.Nodes.Add(node);                        
                    }
                }
            }
            catch (Exception)
            {
                ScriptManager.RegisterClientScriptBlock(this.Page, this.GetType(), Guid.NewGuid().ToString(), "alert('Translate(MonitorProfiles_TreeMonitorCountersControl_ParseXMLFailed)');", true);
            }
        }

        /// <summary>
        /// Gives every element below the root an id when it has none, visiting each parent before
        /// its children, then stores the result as the session's AvailableMeasurements. For
        /// example, if the first two elements missing ids are an object and its first counter, they
        /// receive "0" and "1". The stored string is the sorted tree, so later parses see the same
        /// order.
        /// </summary>
        protected void addIdFieldIfMissing()
        {
            XElement availableMeasurements = GetAvailableMeasurementsTree();
            if (availableMeasurements != null)
            {
                foreach (XElement node in availableMeasurements.Elements())
                {
                    if (getAttribute(node.Attribute("id")).Equals(""))
                    {
                        node.Add(new XAttribute("id", getUniqueIdAttribute(node)));
                    }
                    addIdFieldIfMissingAux(node);
                }

                // Update avaibale counters in session.
                MonitorProfileSessionStorage.GetMonitorInfo(HttpContext.Current.Session).AvailableMeasurements = availableMeasurements.ToString();
             }
           }

            /// <summary>
            /// Same pass for the subtree under parentElement; each element gets its id before its
            /// children are visited.
            /// </summary>
            protected void addIdFieldIfMissingAux(XElement parentElement)
            {
                foreach (XElement node in parentElement.Elements())
                {
                    if (getAttribute(node.Attribute("id")).Equals(""))
                    {
                        node.Add(new XAttribute("id", getUniqueIdAttribute(node)));
                    }
                    addIdFieldIfMissingAux(node);
                }
            }

            private int _counter = 0;

            /// <summary>
            /// Returns the element's existing id, or else the current _counter value as text, after
            /// which the counter advances.
            /// </summary>
            public string getUniqueIdAttribute(XElement element)
            {
                String id = getAttribute(element.Attribute("id"));

                if (id.Equals(""))
                {
                    id = _counter + "";
                    _counter ++;
                }

                return id;
            }
            #endregion

        /// <summary>
        /// Loads children only on the first expand, when the node has none yet. The node dictionary
        /// is restored from session before CreateTreeNode adds the children to it. The expanded
        /// element is found by the node's value among all descendants, which relies on every
        /// element carrying an id.
        /// </summary>
        protected virtual void CountersRadTreeView_NodeExpand(object sender, RadTreeNodeEventArgs e)
        {
            if(e.Node.Nodes.Count == 0)
            {
                Dictionary<String, MonitorCounterData> monitorCounters = (Dictionary<String, MonitorCounterData>)this.Session["MonitorCountersNodes"];
                this._monitorCounters = monitorCounters;
                 XElement node = getNode(GetAvailableMeasurementsTree(), e.Node.Value);
                 foreach (var item in node.Elements())
                 {
                    RadTreeNode childNode = CreateTreeNode(item.Name.LocalName, getAttribute(item.Attribute("name")), getAttribute(item.Attribute("desc")), getAttribute(item.Attribute("id")), getAttribute(item.Attribute("OnlinePresentationName")));
                    e.Node.Nodes.Add(childNode);                     
                 }
            }
            e.Node.Expanded = true;
        }

        /// <summary>
        /// Any element that is not a counter gets ServerSideCallBack expand mode, so its children
        /// are requested from the server when it is opened; counters stay leaves.
        /// </summary>
        public override RadTreeNode CreateTreeNode(string type, string name, string desc, string id, string onlinePresentationName)
        {
            RadTreeNode node = base.CreateTreeNode(type, name, desc, id, onlinePresentationName);

            if (!type.Equals(NODE_TAG_NAME_COUNTER))
            {
                node.ExpandMode = TreeNodeExpandMode.ServerSideCallBack;
            }
            return node;
        }

        /// <summary>
        /// Checks the node when the selected measurements contain a counter with this id; it never
        /// unchecks a node.
        /// </summary>
        public void CheckIfSelectedCounter(string id, RadTreeNode node)
        {
            XElement selectedMeasurements = GetSelectedMeasurementsTree();
            XElement selectedMeasurement = IXVEVO.PC.MonitorProfileManager.MonitorHelper.getCounterXmlElementById(selectedMeasurements, id);
            if (selectedMeasurement != null )
            {
                node.Checked = true;
            }

        }
    }
}
