using IXVEVO.PC.LTOM.Model.Model.Entities;
using static IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.PropertiesControls.AppDynamicsPropertiesControl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles
{
    /// <summary>
    /// Builds the first level of a counter tree from the available-measurements XML and numbers
    /// every element with a "key" attribute that client scripts use to find it.
    /// </summary>
    public class AppDynamicsMonitorCountersControl : TreeMonitorCountersControl
    {
        /// <summary>
        /// this dictionary is used to store tree nodes hierarchy.
        /// first Xelement is the root, later these it's children
        /// if a node has children then we take the whole XElement 
        /// and we break it down to title+number of nodes. this will be used later for index 
        /// calcualtion
        /// all nodes are identified by a key which will be stored in the XAttribute (key) which is added to the XML
        /// </summary>
        private readonly Dictionary<int, XElement> _dic = new Dictionary<int, XElement>();
        private int _key;

        protected RadTreeView CountersRadTreeView;

        #region data structures

        /// <summary>
        /// Numbering restarts at 0 for the root. Dictionary.Add below throws on a duplicate key, so
        /// this must run on an empty dictionary.
        /// </summary>
        private void CreateDictionaryFromXml(XElement availableMeasurementsTree)
        {
            if (availableMeasurementsTree != null)
            {
                _key = 0;
                //the root is the object that contains it all 
                _dic[_key] = availableMeasurementsTree;
                CreateSubDictionaryFromXml(availableMeasurementsTree);

            }
        }

        //returns the total number of nodes beneath the root given
        private int CreateSubDictionaryFromXml(XElement parentElement)
        {
            IEnumerable<XElement> counters = parentElement.Elements(MonitorProfileEditMonitor.XCounter);
            int countersCount = counters.Count();

            if (countersCount > 0)
            {
                //handle counters insdie current root 
                foreach (XElement element in counters)
                {
                    _dic.Add(++_key, element);
                    element.Add(new XAttribute("key", _key));// using xattribute so that java script can trace the tree by key 
                }
            }

            //now traverse everything under this root and do the same 
            foreach (XElement element in parentElement.Elements(MonitorProfileEditMonitor.XObject))
            {
                int subelementsCount = CreateSubDictionaryFromXml(element);

                _dic.Add(++_key, element);
                element.Add(new XAttribute("key", _key));// using xattribute so that java script can trace the tree by key 
                element.Add(new XAttribute("NumOfCounters", subelementsCount));

                // The nested count is added so that each object's NumOfCounters covers counters at
                // every depth, not only its direct children.
                countersCount += subelementsCount;
            }

            return countersCount;
        }

        #endregion



        /// <summary>
        /// Only the root's direct objects become nodes. Any object with children, or any dynamic
        /// object, is made non-checkable and loads its children on demand through the web service.
        /// </summary>
        public override void BuildTreeView(RadTreeView radTreeView)
        {
            radTreeView.Nodes.Clear();

            XElement availMeasurements = _dic.ContainsKey(0) ? _dic[0] : null;//this is the root

            if (availMeasurements != null)
            {
                foreach (XElement child in availMeasurements.Elements(MonitorProfileEditMonitor.XObject))
                {
                    RadTreeNode node = CreateTreeNode(child.Name.LocalName,
                               getAttribute(child.Attribute("name")),
                               getAttribute(child.Attribute("desc")),
                               getAttribute(child.Attribute("id")),
                               getAttribute(child.Attribute("OnlinePresentationName")));


                    // This reads the key set by CreateSubDictionaryFromXml, so the dictionary must
                    // be built before the tree.
                    node.Attributes.Add("key", child.Attribute("key").Value); // using xattribute so that java script can trace the tree by key

                    if (child.Elements().Any() || MonitorProfileEditMonitor.isDynamicElement(child))
                    {
                        node.Checkable = false;
                        node.ExpandMode = TreeNodeExpandMode.WebService;
                    }

                    radTreeView.Nodes.Add(node);
                }
            }
        }

        /// <summary>
        /// create the data structures required for displaying the tree view
        /// 
        /// </summary>
        /// <returns></returns>
        private XElement InitializeDataStructures()
        {
            //clear the nodes dictionary , it gets cleared when we enter monitor properties page. this is just a safety net
            _monitorCounters = new Dictionary<string, MonitorCounterData>();
            // Stored in session so later requests, such as on-demand expansion, use the same
            // counter map and the same keyed dictionary.
            Session["MonitorCountersNodes"] = _monitorCounters;


            //get the tree with all selected and available mearsurements 
            XElement availableMeasurementsTree = GetAvailableMeasurementsTree();

            //create a dictionary for all elements in available measurements tree
            CreateDictionaryFromXml(availableMeasurementsTree);

            Session["NodesDictionary"] = _dic;

            return availableMeasurementsTree;
        }

        /// <summary>
        /// loads the measurements of dynamic objects that are not expanded yet and that hold counters of the existing selection
        /// </summary>
        /// <param name="availableMeasurementsTree"></param>
        private void PreloadCheckedCounters(XElement availableMeasurementsTree)
        {
            AppDynamicsEditSelectedMeasurements.AppDynamicsPropertiesControlInstance.ClearSelectedCounters();

            var alreadySelectedCounters = GetSelectedMeasurementsTree().Elements(MonitorProfileEditMonitor.XCounter);
            if (alreadySelectedCounters.Count() > 0)
            {
                foreach (XElement availObject in availableMeasurementsTree.Elements(MonitorProfileEditMonitor.XObject))
                {
                    //since dynamic elements don't contain subelements wait for an element that has subelements of any kind (definition or counter)
                    if (!availObject.HasElements)
                    {
                        if (MonitorProfileEditMonitor.isDynamicElement(availObject))
                        {
                            var path = MonitorProfileEditMonitor.getAttribute(availObject.Attribute("path"));
                            if (!string.IsNullOrEmpty(path) && alreadySelectedCounters.Any(counter => MonitorProfileEditMonitor.getAttribute(counter.Attribute(MonitorProfileEditMonitor.XId)).Contains(path)))
                            {
                                // Load all measurements
                                var isloadingAllMeasurements = true;
                                MonitorProfileEditMonitor.loadTreeMeasurementsDynamically(availObject, isloadingAllMeasurements);
                            }
                        }

                    }

                }
            }
        }

        /// <summary>
        /// marks every root object whose path starts one of the selected counter ids as checked and indeterminate
        /// </summary>

        private void CheckRootOfSelectedCounters()
        {
            // Requires the dictionary to be built and every first-level object to have a "path"
            // attribute; a missing one throws here.
            var discoveredRoots = _dic[0].Elements(MonitorProfileEditMonitor.XObject);
            var alreadySelectedCounters = GetSelectedMeasurementsTree().Elements(MonitorProfileEditMonitor.XCounter);

            foreach (var root in discoveredRoots)
            {
                var currCounterID = root.Attribute("path").Value;
                if (alreadySelectedCounters.Any(sm => sm.Attribute(MonitorProfileEditMonitor.XId).Value.StartsWith(currCounterID)))
                {
                    CheckSelectedObject(root, true);
                }
            }
        }

        /// <summary>
        /// marks the tree node of the given object as checked.
        /// an element can be marked as indetrminete, which means that it is exapandable and not all of it's
        /// children are selected
        /// </summary>
        /// <param name="selectedObject"></param>
        /// <param name="isIndeterminate"></param>
        private void CheckSelectedObject(XElement selectedObject, bool isIndeterminate)
        {
            // Only first-level tree nodes are searched, so an object deeper down finds no node and
            // nothing is marked.
            RadTreeNode currNode = getObjectTreeNode(selectedObject.Attribute("key").Value);
            if (currNode == null)
            {
                return;
            }

            currNode.Checked = true;
            if (isIndeterminate)
            {
                currNode.Attributes.Add("indeterminate", "true");
            }
        }


        private RadTreeNode getObjectTreeNode(string key)
        {
            RadTreeNode ret = null;
            string currKey = "";
            foreach (RadTreeNode currNode in CountersRadTreeView.Nodes)
            {

                currKey = currNode.Attributes["key"];
                // The loop does not stop at the first match, so if keys repeat, the last matching
                // node wins.
                if (!string.IsNullOrEmpty(currKey) && currKey.Equals(key))
                {
                    ret = currNode;
                }
            }


            return ret;
        }

        public override void LoadCountersData()
        {
            //create the data structures needed in order to initialize the TreeView
            XElement availableMeasurementsTree = InitializeDataStructures();

            //load the dynamic objects that hold counters of the existing selection
            if (availableMeasurementsTree != null)
                PreloadCheckedCounters(availableMeasurementsTree);

            //generate the tree view out of the data stuctures including check status
            BuildTreeView(CountersRadTreeView);
            if (availableMeasurementsTree != null && string.Compare(Request["action"], "update", true) == 0)
            {
                CheckRootOfSelectedCounters();
            }
        }


        /// <summary>
        ///AddDynamicCountersData support addition of custom dom tree 
        /// </summary>
        /// <param name="parentElement"></param>
        /// <param name="countersData"></param>
        /// <returns></returns>
        public override string AddDynamicCountersData(XElement parentElement, string countersData)
        {
            string retStr;
            //if a valid parent and valid data string is given then try to create a new dom tree and put it in the right place
            //of the tree we already have 
            if (parentElement != null && !string.IsNullOrEmpty(countersData))
            {
                retStr = string.Empty;
                // XElement.Parse throws on malformed text, and the exception is not caught here.
                XElement data = XElement.Parse(countersData);
                parentElement.Add(data.Elements());
                //insert new data
                CreateSubDictionaryFromXml(parentElement);
                retStr = _dic[0].ToString();
            }
            else
            {
                //if the data received is not proper return the default response which indicates an errro 
                retStr = base.AddDynamicCountersData(parentElement, countersData);
            }
            return retStr;
        }
    }
}
