/*
 * Common tree logic for the counters tree controls: it turns measurement elements into
 * RadTreeNodes and keeps, per node id, the element's type, name, description and presentation name
 * in a dictionary. When a node's check state changes, the handler reloads that dictionary from
 * session and walks the node and its loaded children. It adds or removes counter-type entries in
 * the selected measurements tree, then writes the tree back to MeasurementsXML. Building the tree
 * itself is left to subclasses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    public class TreeMonitorCountersControl : MonitorCountersControlBase
    {
       

       

        #region Methods

        protected void Page_Load(object sender, EventArgs e)
        {
        }



        public virtual void BuildTreeView(RadTreeView radTreeView)
        {

        }

        /// <summary>
        /// Ignores both arguments and returns the session's available-measurements string, or an
        /// empty string when no monitor edit info exists.
        /// </summary>
        public virtual string AddDynamicCountersData(XElement parentElement, string countersData)
        {
            MonitorProfileEditInfo monitorInfo = MonitorProfileSessionStorage.GetMonitorInfo(HttpContext.Current.Session);
            if (monitorInfo != null)
            {
                return monitorInfo.AvailableMeasurements;
            }
            else
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Data remembered for one tree node; type is the element's tag name, which decides whether
        /// checking the node adds a counter.
        /// </summary>
        public struct MonitorCounterData
        {
            public string type;

            public string name;

            public string desc;

            public string id;

            public string onlinePresentationName;

            public MonitorCounterData(string type, string name, string desc, string id, string onlinePresentationName) {

                this.type = type;
                this.name = name;
                this.desc = desc;
                this.id = id;
                this.onlinePresentationName = onlinePresentationName;


            }


        }

        /// <summary>
        /// Maps a node value (the element id) to its data. Subclasses create it in BuildTreeView
        /// and handlers restore it from session; it must be set before CreateTreeNode runs.
        /// </summary>
        protected Dictionary<string, MonitorCounterData> _monitorCounters;



        /// <summary>
        /// Selected tree captured by HandleNodeCheckedEvent for the recursive add and remove
        /// helpers.
        /// </summary>
        protected XElement _selectedMeasurments;


        /// <summary>
        /// Finds the one descendant whose id equals the given id, or returns null when none
        /// matches; more than one match throws. Every descendant needs an id attribute, since each
        /// one's id is read.
        /// </summary>
        protected XElement getNode(XElement measurments, string id)
        {
            var descendants = measurments.Descendants();

            var node = (from n in descendants
                        where n.Attribute("id").Value == id
                        select n).SingleOrDefault();

            return node;
        }

         /// <summary>
         /// Returns the attribute's value, or an empty string when it is absent, so callers compare
         /// with "" instead of null.
         /// </summary>
         public string getAttribute(XAttribute attribute) {
             if (attribute == null)
             {
                 return "";
             }  return (string)attribute;
         }

        /// <summary>
        /// Node text is the name, the tooltip is the description and the value is the id. The data
        /// is registered only for a non-empty id, replacing any earlier entry with the same id.
        /// </summary>
        public virtual RadTreeNode CreateTreeNode(string type, string name, string desc, string id, string onlinePresentationName)
        {
            RadTreeNode node = new RadTreeNode(name);
            node.ToolTip = desc;


            MonitorCounterData counterData = new MonitorCounterData(type, name, desc, id, onlinePresentationName);
            node.Value = id;
            if (!String.IsNullOrEmpty(id))
            {
                _monitorCounters[id] = counterData;
            }

            return node;
        }
           


        /// <summary>
        /// The dictionary from session and the cached selected tree are loaded before the recursive
        /// add or remove. The edited tree is serialized back to session afterwards, whichever
        /// branch ran.
        /// </summary>
        protected virtual void HandleNodeCheckedEvent(object sender, RadTreeNodeEventArgs e)
        {
            RadTreeNode node = e.Node;

            Dictionary<String, MonitorCounterData> monitorCounters = (Dictionary<String, MonitorCounterData>)this.Session["MonitorCountersNodes"];
            this._monitorCounters = monitorCounters;

            _selectedMeasurments = GetSelectedMeasurementsTree();


            if (node.Checked == true)
            {
                addCheckedCounters(node);
            } else
            {
                removeUnCheckedCounters(node);
            }

            MonitorProfileSessionStorage.GetMonitorInfo(HttpContext.Current.Session).EditedMonitor.MeasurementsXML = GetUnformattedXmlString(_selectedMeasurments);
        }

        /// <summary>
        /// Adds the node's counter when its registered type is counter, then recurses into children
        /// already present in the tree; children not yet loaded are not visited. Every non-empty
        /// node value must be a key in _monitorCounters.
        /// </summary>
        public void addCheckedCounters(RadTreeNode parentNode) {
            string parentNodeValue = parentNode.Value;
            if (!String.IsNullOrEmpty(parentNodeValue) && _monitorCounters != null)
            {
                MonitorCounterData counterData = _monitorCounters[parentNodeValue];
                if (counterData.type.Equals(NODE_TAG_NAME_COUNTER))
                {
                    AddNewCounter(_selectedMeasurments, counterData.id, counterData.name, counterData.desc, counterData.onlinePresentationName);
                }
            }

            //Recurse  child nodes
            foreach (RadTreeNode childNode in parentNode.Nodes)
            {
                addCheckedCounters(childNode);
            }

        }

        /// <summary>
        /// Mirror of addCheckedCounters: removes the counter by node value when the registered type
        /// is counter, then recurses into loaded children.
        /// </summary>
        public void removeUnCheckedCounters(RadTreeNode parentNode)
        {
            string parentNodeValue = parentNode.Value;

            if (!String.IsNullOrEmpty(parentNodeValue) && _monitorCounters[parentNodeValue].type.Equals(NODE_TAG_NAME_COUNTER))
            {
                RemoveCounter(_selectedMeasurments, parentNodeValue);
            }
                //Recurse  child nodes
                foreach (RadTreeNode childNode in parentNode.Nodes)
                {
                    removeUnCheckedCounters(childNode);
                }

        }

        #endregion
        /// <summary>
        /// Nothing is loaded here; subclasses load their own tree.
        /// </summary>
        public override void LoadCountersData()
        {}

    }
}
