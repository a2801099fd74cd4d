using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles
{
    /// <summary>
    /// Builds the first level of a counter tree from the available-measurements XML, keying every
    /// element for client scripts in the same way as the other tree control.
    /// </summary>
    public class CaApmMonitorCountersControl : TreeMonitorCountersControl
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

        public override void LoadCountersData()
        {
            //create the data structures needed in order to initialize the TreeView
            InitializeDataStructures();

            //generate the tree view out of the data stuctures including check status
            BuildTreeView(CountersRadTreeView);
        }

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
                //handle counters inside current root 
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

                countersCount += subelementsCount;
            }

            return countersCount;
        }

        #endregion

        #region TreeView

        /// <summary>
        /// create the data structures required for displaying the tree view
        /// 
        /// </summary>
        /// <returns></returns>
        private XElement InitializeDataStructures()
        {
            //clear the nodes dictionary , it gets cleared when we enter monitor properties page. this is just a safety net
            _monitorCounters = new Dictionary<string, MonitorCounterData>();
            Session["MonitorCountersNodes"] = _monitorCounters;

            //get the tree with all selected and available mearsurements 
            XElement availableMeasurementsTree = GetAvailableMeasurementsTree();

            //create a dictionary for all elements in available measurements tree
            CreateDictionaryFromXml(availableMeasurementsTree);

            // Stored in session so requests that expand nodes later look up elements by the same
            // keys.
            Session["NodesDictionary"] = _dic;

            return availableMeasurementsTree;
        }

        /// <summary>
        /// Only first-level objects are shown. Ones with children, or dynamic ones, are not
        /// checkable and load their children through the web service. The dictionary must already
        /// be built; without a keyed root, as when the available tree is null, the tree stays empty.
        /// </summary>
        public override void BuildTreeView(RadTreeView radTreeView)
        {
            radTreeView.Nodes.Clear();

            XElement availMeasurements;
            _dic.TryGetValue(0, out availMeasurements);//this is the root
            if (availMeasurements != null)
            {
                foreach (XElement child in availMeasurements.Elements(MonitorProfileEditMonitor.XObject))
                {
                    RadTreeNode node = CreateTreeNode(child.Name.LocalName,
                               getAttribute(child.Attribute("name")),
                               getAttribute(child.Attribute("desc")),
                               getAttribute(child.Attribute("id")),
                               getAttribute(child.Attribute("OnlinePresentationName")));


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

        #endregion
    }
}
