/*
 * Builds a Telerik tree of Dynatrace measurements from XML and makes every object and counter
 * element reachable by an integer key. LoadCountersData runs the steps in order.
 * InitializeDataStructures resets session state and numbers the available tree.
 * PreloadCheckedCounters loads the dynamic leaves that saved counters point to. BuildTreeView adds
 * one web-service-expanded node per top-level object, and on an update request
 * CheckRootOfSelectedCounters marks those top nodes checked or indeterminate. Each numbered
 * element also gets a key attribute, the same dictionary instance is put in session, and
 * AddDynamicCountersData grafts later-loaded subtrees while the numbering continues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Linq;
using IXVEVO.LT.Logger;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.Web.Model;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles
{
    public class DynatraceMonitorCountersControl : TreeMonitorCountersControl
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(DynatraceMonitorCountersControl));

        /// <summary>
        /// Maps each key to its element: key 0 is the root of the available tree, and later keys
        /// follow the numbering order of CreateSubDictionaryFromXml.
        /// </summary>
        private readonly Dictionary<int, XElement> _dic = new Dictionary<int, XElement>();
        /// <summary>
        /// Last key handed out; it is incremented before each use, so the first element numbered
        /// after a reset gets 1.
        /// </summary>
        private int _key;
        protected RadTreeView CountersRadTreeView;

        private void CreateDictionaryFromXml(XElement availableMeasurementsTree)
        {
            _logger.Entry("CreateDictionaryFromXml");
            if (availableMeasurementsTree != null)
            {
                _key = 0;
                _dic[_key] = availableMeasurementsTree;
                CreateSubDictionaryFromXml(availableMeasurementsTree);
            }
            _logger.Exit("CreateDictionaryFromXml");
        }

        /// <summary>
        /// Numbers a subtree and returns how many counters lie under it. An element with counter
        /// children numbers only those counters and does not look at its object children. Otherwise
        /// each object child is recursed into first, so descendants get lower keys than their
        /// parent. Example: a root with object A holding counters c1 and c2 gives c1=1, c2=2, A=3,
        /// and A gets NumOfCounters 2.
        /// </summary>
        private int CreateSubDictionaryFromXml(XElement parentElement)
        {
            _logger.Entry("CreateSubDictionaryFromXml");
            int counter = 0;
            var _counters = parentElement.Elements(MonitorProfileEditMonitor.XCounter);
            var size = _counters.Count();

            if (size > 0)
            {
                foreach (var parent in _counters)
                {
                    _dic.Add(++_key, parent);
                    // The key attribute mirrors the dictionary key, so the XML and the tree nodes
                    // built from it can be matched back to the entry.
                    parent.Add(new XAttribute("key", _key.ToString()));
                }
                return size;
            }


            foreach (var parent in parentElement.Elements(MonitorProfileEditMonitor.XObject))
            {
                var noexp = CreateSubDictionaryFromXml(parent);
                _dic.Add(++_key, parent);
                parent.Add(new XAttribute("key", _key.ToString()));
                // Total number of counters in this object's subtree, summed up from the recursion.
                parent.Add(new XAttribute("NumOfCounters", noexp));
                counter += noexp;

                // The class attribute is read on every object element; objects of class monitor
                // are also marked NoExpand.
                if (parent.Attribute("class").Value == "monitor")
                {
                    parent.Add(new XAttribute("NoExpand", true));
                }

            }
            _logger.Exit("CreateSubDictionaryFromXml");
            return counter;
        }

        public override void BuildTreeView(RadTreeView radTreeView)
        {
            _logger.Entry("BuildTreeView");
            radTreeView.Nodes.Clear();
            // Key 0 is never set when CreateDictionaryFromXml was given null; the tree then stays
            // empty.
            _dic.TryGetValue(0, out XElement availableMeasurementsTree);
            if (availableMeasurementsTree != null)
            {
                foreach (var parent in availableMeasurementsTree.Elements(MonitorProfileEditMonitor.XObject))
                {
                    var node = CreateTreeNode(parent.Name.LocalName, getAttribute(parent.Attribute("name")),
                                              getAttribute(parent.Attribute("desc")),
                                              getAttribute(parent.Attribute("id")),
                                              getAttribute(parent.Attribute("OnlinePresentationName")));

                    // The node carries the element's key so it can be matched to _dic and found by
                    // getObjectTreeNode. Children are not built here; the node expands through a
                    // web service.
                    node.Attributes.Add("key", parent.Attribute("key").Value);
                    node.ExpandMode = TreeNodeExpandMode.WebService;
                    radTreeView.Nodes.Add(node);
                }
            }
            _logger.Exit("BuildTreeView");
        }

        private void CheckRootOfSelectedCounters()
        {
            _logger.Entry("CheckRootOfSelectedCounters");
            // Needs key 0 in _dic; LoadCountersData calls this only when the available tree
            // exists.
            var allMeasurementsTree = _dic[0].Elements(MonitorProfileEditMonitor.XObject);

            var selectedMeasurementsTree = GetSelectedMeasurementsTree();

            foreach (var parent in allMeasurementsTree)
            {
                var state = MonitorProfileEditMonitor.RecursiveCheck(parent, selectedMeasurementsTree);
                // Both checked and indeterminate results set Checked on the node, and
                // indeterminate also adds a marker attribute. Unchecked roots are left untouched.
                if (state == CheckState.Checked)
                {
                    CheckSelectedObject(parent, false);
                }
                else if (state == CheckState.Indeterminate)
                {
                    CheckSelectedObject(parent, true);
                }
            }
            _logger.Exit("CheckRootOfSelectedCounters");
        }

        private void CheckSelectedObject(XElement selectedObject, bool isIndeterminate)
        {
            _logger.Entry("CheckSelectedObject");
            // Only top-level nodes are searched, which are the nodes BuildTreeView creates.
            var node = getObjectTreeNode(selectedObject.Attribute("key").Value);
            if (node == null)
            {
                return;
            }
            node.Checked = true;
            if (isIndeterminate)
            {
                node.Attributes.Add("indeterminate", "true");
            }
            _logger.Exit("CheckSelectedObject");
        }


        private RadTreeNode getObjectTreeNode(string key)
        {
            _logger.Entry("getObjectTreeNode");
            RadTreeNode project = null;
            String nodeKey = "";
            foreach (RadTreeNode node in CountersRadTreeView.Nodes)
            {
                nodeKey = node.Attributes["key"];
                // The loop does not break, so if several nodes share a key the last one is
                // returned; the result is null if none match.
                if (!string.IsNullOrEmpty(nodeKey) && nodeKey.Equals(key))
                {
                    project = node;
                }
            }
            _logger.Exit("getObjectTreeNode");
            return project;
        }

        /// <summary>
        /// Order matters: dynamic leaves that hold saved counters are loaded before the tree is
        /// built, and nodes must exist before they can be checked. Without an available tree only
        /// the empty tree is built.
        /// </summary>
        public override void LoadCountersData()
        {
            _logger.Entry("LoadCountersData");
            var availableMeasurementsTree = InitializeDataStructures();
            if (availableMeasurementsTree != null)
                PreloadCheckedCounters(availableMeasurementsTree);
            BuildTreeView(CountersRadTreeView);
            // The comparison ignores case, and a missing action value does not equal update.
            if (availableMeasurementsTree != null && string.Compare(Request["action"], "update", true) == 0)
            {
                CheckRootOfSelectedCounters();
            }
            _logger.Exit("LoadCountersData");
        }

        public override string AddDynamicCountersData(XElement parentElement, string countersData)
        {
            _logger.Entry("AddDynamicCountersData");
            string result;
            // With no parent or empty data, the base class handles the call.
            if (parentElement != null && !string.IsNullOrEmpty(countersData))
            {
                result = string.Empty;

                var subTreeElement = XElement.Parse(countersData);
                // Numbering continues from the current _key, so grafted elements get keys after
                // the existing ones.
                CreateSubDictionaryFromXml(subTreeElement);
                var children = subTreeElement.Elements().ToList();
                // Children are detached before they are added, because LINQ to XML clones an
                // element that already has a parent. Moving the originals keeps the keyed
                // instances in _dic the same ones that sit inside the tree.
                subTreeElement.RemoveNodes();
                parentElement.Add(children);

                // Returns the whole available tree, now including the graft and its key
                // attributes.
                result = _dic[0].ToString();
            }
            else
            {
                result = base.AddDynamicCountersData(parentElement, countersData);
            }
            _logger.Exit("AddDynamicCountersData");
            return result;
        }

        private XElement InitializeDataStructures()
        {
            _logger.Entry("InitializeDataStructures");
            // reset dictionary of counters per monitor class
            _monitorCounters = new Dictionary<string, MonitorCounterData>();
            // Session receives the same dictionary instances, so later changes to them are also
            // seen through session.
            Session["MonitorCountersNodes"] = _monitorCounters;
            // reset dictionary of tree nodes
            XElement availableMeasurementsTree = GetAvailableMeasurementsTree();
            CreateDictionaryFromXml(availableMeasurementsTree);
            Session["NodesDictionary"] = _dic;
            _logger.Exit("InitializeDataStructures");
            return availableMeasurementsTree;
        }

        private void PreloadCheckedCounters(XElement availableMeasurementsTree)
        {
            _logger.Entry("PreloadCheckedCounters");
            // Only counter elements directly under the selected root are considered.
            var allCounters = GetSelectedMeasurementsTree().Elements(MonitorProfileEditMonitor.XCounter);

            if (allCounters.Count() > 0)
            {
                foreach (var parent in availableMeasurementsTree.Elements(MonitorProfileEditMonitor.XObject))
                {
                    //process only leafs = dynamically created elements
                    if (!parent.HasElements && MonitorProfileEditMonitor.isDynamicElement(parent))
                    {
                        string path = MonitorProfileEditMonitor.getAttribute(parent.Attribute("path"));
                        // A leaf is loaded when any selected counter's id contains its path as a
                        // substring; for example, path "x" matches id "x/y". An empty path never
                        // matches.
                        if (!string.IsNullOrEmpty(path) && allCounters.Any(counter => MonitorProfileEditMonitor.getAttribute(counter.Attribute(MonitorProfileEditMonitor.XId)).Contains(path)))
                        {
                            bool loadFlag = true;
                            MonitorProfileEditMonitor.loadTreeMeasurementsDynamically(parent, loadFlag);
                        }
                    }
                }
            }
            _logger.Exit("PreloadCheckedCounters");
        }
    }
}
