/*
 * Builds a SiteScope counters tree whose top-level objects are created up front and whose deeper
 * levels expand through a web service. Each build numbers the available-measurements elements with
 * a key attribute, keeps the keyed elements in a dictionary saved to session under
 * NodesDictionary, and records on each object how many counters its subtree holds. When the page
 * is opened with action=update, the top-level nodes are then marked checked or indeterminate,
 * according to how much of each object's subtree is already selected.
 */
using IXVEVO.PC.WebLayer.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Linq;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles
{
    public class SiteScopeMonitorCountersControl : TreeMonitorCountersControl
    {
        private readonly Dictionary<int,XElement> _dic = new Dictionary<int, XElement>();
        private int _key;

        protected RadTreeView CountersRadTreeView;
        
        /// <summary>
        /// put in _dic all elements in availableMeasurementsTree
        /// add the element's key as an attribute
        /// </summary>
        /// <param name="availableMeasurementsTree"></param>
        private void CreateDictionaryFromXml(XElement availableMeasurementsTree)
        {
            // Key 0 is the root; numbering restarts from 0 on each call.
            if (availableMeasurementsTree != null)
            {
                _key = 0;
                //put the root in _dic
                _dic[_key] = availableMeasurementsTree;

                //create dictionary for entire tree
                CreateSubDictionaryFromXml(availableMeasurementsTree);
            }        
        }

        /// <summary>
        /// get number of counters and add the element's key as an attribute 
        /// </summary>
        /// <param name="parentElement"></param>
        /// <returns></returns>
        private int CreateSubDictionaryFromXml(XElement parentElement)
        {
            // Worked example: take a root holding counters c1 and c2 and an object o1 that holds
            // counter c3. c1 and c2 get keys 1 and 2; then o1's subtree is keyed first, so c3 gets
            // 3 and o1 gets 4 with NumOfCounters 1, and the root call returns 3. Dictionary.Add
            // throws on a reused key, so _dic must not already hold these keys.
            int count = 0;
            // Counters at a level are keyed first; any object elements beside those counters are
            // visited after them.
            IEnumerable<XElement> elements = parentElement.Elements(MonitorProfileEditMonitor.XCounter);

            int numOfCounters = elements.Count();
            if (numOfCounters > 0)
            {   
                foreach (XElement counterElem in elements)
                {
                    _dic.Add(++_key, counterElem);
                    counterElem.Add(new XAttribute("key", _key.ToString()));
                }
                count = numOfCounters;  //element is a counter            
            }

            foreach (XElement subElem in parentElement.Elements(MonitorProfileEditMonitor.XObject))
            {

                int subObjectCounter = CreateSubDictionaryFromXml(subElem);
                _dic.Add(++_key, subElem);
                subElem.Add(new XAttribute("key", _key.ToString()));
                subElem.Add(new XAttribute("NumOfCounters", subObjectCounter));
                count += subObjectCounter;
            }
            return count;
        }


        /// <summary>
        /// The available tree is keyed before any node is created, so every top-level object
        /// already carries a key attribute. Each root node copies that key so getObjectTreeNode can
        /// match it. Nodes whose element has any child get WebService expand mode, while objects
        /// without children cannot be expanded.
        /// </summary>
        public override void BuildTreeView(RadTreeView radTreeView)
        {
            radTreeView.Nodes.Clear();
            this._monitorCounters = new Dictionary<String, MonitorCounterData>();
            this.Session["MonitorCountersNodes"] = this._monitorCounters;
            XElement availableMeasurementsTree = GetAvailableMeasurementsTree();

            CreateDictionaryFromXml(availableMeasurementsTree);
            Session["NodesDictionary"] = _dic;

            if (availableMeasurementsTree != null)
            {
                              
                foreach (var item in availableMeasurementsTree.Elements(MonitorProfileEditMonitor.XObject))
                {
                    RadTreeNode node = CreateTreeNode(item.Name.LocalName, getAttribute(item.Attribute("name")), getAttribute(item.Attribute("desc")), getAttribute(item.Attribute("id")), getAttribute(item.Attribute("OnlinePresentationName")));
                    node.Attributes.Add("key", item.Attribute("key").Value);

                    bool hasSubTree = item.Elements().Any();
                    if (hasSubTree)
                        node.ExpandMode = TreeNodeExpandMode.WebService;

                    radTreeView.Nodes.Add(node);
                }
            }

        }

        /// <summary>
        /// Computes a CheckState for each top-level object from the selected measurements. Checked
        /// and Indeterminate both set the node checked, and Indeterminate also adds an
        /// indeterminate attribute; any other state leaves the node untouched.
        /// </summary>
        private void CheckRootOfSelectedCounters()
        {
           // Nothing is marked if the available tree was null and the root was never stored.
           XElement root;
           if (!_dic.TryGetValue(0, out root))
               return;
           IEnumerable<XElement> rootChildNodes = root.Elements(MonitorProfileEditMonitor.XObject);
           CheckState checkState;
            XElement selectedMeasurments = GetSelectedMeasurementsTree();
            foreach (XElement subElem in rootChildNodes)
            {
                checkState = MonitorProfileEditMonitor.RecursiveCheck(subElem, selectedMeasurments);
                if (checkState == CheckState.Checked)
                {
                    CheckSelectedObject(subElem, false);
                }
                else if (checkState == CheckState.Indeterminate)
                {
                    CheckSelectedObject(subElem, true);
                }
            }        
        }

        private void CheckSelectedObject(XElement selectedObject, bool isIndeterminate)
        {
            // Objects with no matching root node are skipped.
            RadTreeNode node = getObjectTreeNode(selectedObject.Attribute("key").Value);
            if (node == null)
            {
                return;
            }

            node.Checked = true;
            if (isIndeterminate)
            {
                node.Attributes.Add("indeterminate", "true");
            }
        }

        /// <summary>
        /// Scans only the root level of CountersRadTreeView. If several nodes share the key the
        /// last one wins, and null means no match.
        /// </summary>
        private RadTreeNode getObjectTreeNode(string key)
        {
            RadTreeNode objTreeNode = null;
            string nodeVal = "";
            foreach (RadTreeNode childNode in CountersRadTreeView.Nodes)
            {
                nodeVal = childNode.Attributes["key"];

                if (!string.IsNullOrEmpty(nodeVal) && nodeVal.Equals(key))
                {
                    objTreeNode = childNode;
                }                          
            }
            return objTreeNode;
        }

        public override void LoadCountersData()
        {            
            BuildTreeView(CountersRadTreeView);
            // The comparison ignores case, and a missing action parameter compares unequal, so
            // selection is marked only on update requests.
            if (String.Compare(Request["action"], "update",true) == 0)
            {
                CheckRootOfSelectedCounters();
            }
        }       
    }
}
