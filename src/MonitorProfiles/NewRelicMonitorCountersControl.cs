/*
 * Shows New Relic counters as a tree of numbered pages that are filled in only when expanded.
 * BuildTreeView resets session state and adds one non-checkable node per object element of the
 * tree returned by GetPagesNumber. Expanding a page calls LoadNodeOnDemand, which fetches that
 * page's tree once per control instance and gives its elements keys. It then adds object nodes
 * with their counter nodes and, on update requests, checks the counters found in the saved
 * selection. Keys live both in _dic, which is shared through session, and as key attributes on the
 * XML and the tree nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Linq;
using IXVEVO.LT.Logger;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.Web.Model;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles
{
    public class NewRelicMonitorCountersControl : TreeMonitorCountersControl
    {
        private readonly Dictionary<int, XElement> _dic = new Dictionary<int, XElement>();
        private int _key;
        protected RadTreeView CountersRadTreeView;
        /// <summary>
        /// Caches each page's measurement tree by page number; BuildTreeView clears it.
        /// </summary>
        private Dictionary<int, XElement> countersDic = new Dictionary<int, XElement>();

        private void CreateDictionaryFromXml(XElement availableMeasurementsTree)
        {
            // Only the root is stored, under key 0; its descendants are numbered later, page by
            // page.
            if (availableMeasurementsTree != null)
            {
                _key = 0;
                _dic[_key] = availableMeasurementsTree;
            }
        }

        /// <summary>
        /// Numbers a subtree and returns its counter count. Elements that already have a key
        /// attribute keep that number, and the others get the next _key. Objects are keyed before
        /// their children. Example, with _key at 0: an unkeyed object O with counters c1 and c2
        /// gives O=1, c1=2, c2=3 and NumOfCounters 2.
        /// </summary>
        private int CreateSubDictionaryFromXml(XElement parentElement)
        {
            int counter = 0;
            var counters = parentElement.Elements(MonitorProfileEditMonitor.XCounter);
            int size = counters.Count();

            if (size > 0)
            {
                foreach (var xElement in counters)
                {
                    var keyExists = xElement.Attribute("key");
                    if (keyExists == null)
                    {
                        _dic.Add(++_key, xElement);
                        xElement.Add(new XAttribute("key", _key.ToString()));
                        continue;
                    }
                    _dic.Add(int.Parse(keyExists.Value), xElement);
                }
                return size;
            }

            foreach (var parent in parentElement.Elements(MonitorProfileEditMonitor.XObject))
            {

                var keyExists = parent.Attribute("key");
                if (keyExists == null)
                {
                    _dic.Add(++_key, parent);
                    parent.Add(new XAttribute("key", _key.ToString()));
                }
                else
                {
                    _dic.Add(int.Parse(keyExists.Value), parent);
                }
                var noexp = CreateSubDictionaryFromXml(parent);

                // Attributes are added only when missing, because LINQ to XML throws when an
                // attribute name is already present on the element.
                if (parent.Attribute("NumOfCounters") == null)
                {
                    parent.Add(new XAttribute("NumOfCounters", noexp));
                }
                
                counter += noexp;

                if (parent.Attribute("class").Value == "monitor" && parent.Attribute("NoExpand") == null)
                {
                    parent.Add(new XAttribute("NoExpand", true));
                }

            }
            return counter;
        }

        public override void BuildTreeView(RadTreeView radTreeView)
        {
            
            radTreeView.Nodes.Clear();

            // reset dictionary of counters per monitor class
            countersDic.Clear();
            _monitorCounters = new Dictionary<string, MonitorCounterData>();
            Session["MonitorCountersNodes"] = _monitorCounters;
            // reset dictionary of tree nodes

            var availableMeasurementsTree = GetPagesNumber();
            CreateDictionaryFromXml(availableMeasurementsTree);
            Session["NodesDictionary"] = _dic;

            // parent node for inner parent 
            BuildParentTreeNodes(radTreeView, 1);
            // One page node per object element: with 3 objects the pages are 1, 2 and 3. Page 1 is
            // added before the loop, so it exists even when there are no objects.
            var noOfCounters = availableMeasurementsTree.Elements(MonitorProfileEditMonitor.XObject).Count();
            for (var index = 2; index <= noOfCounters; index++)
            {
                var item = index;
                BuildParentTreeNodes(radTreeView, item);
            }
        }

        private static void BuildParentTreeNodes(RadTreeView radTreeView, int index)
        {
            var parentNode = new RadTreeNode
            {
                ToolTip = string.Format("Page {0}", index),
                Value = index.ToString(),
                Text = string.Format("Page {0}", index)
            };
            // ServerSide expansion goes back to the server, where the page number kept in Value
            // selects the tree LoadNodeOnDemand fetches.
            parentNode.ExpandMode = TreeNodeExpandMode.ServerSide;
            parentNode.Attributes.Add("key", index.ToString());
            // Page nodes only group counters and cannot be checked themselves.
            parentNode.Checkable = false;
            radTreeView.Nodes.Add(parentNode);
        }

        public override void LoadCountersData()
        {
            BuildTreeView(CountersRadTreeView);
        }

        protected void CountersRadTreeView_OnNodeExpand(object sender, RadTreeNodeEventArgs e)
        {
            LoadNodeOnDemand(e);
        }

        private void LoadNodeOnDemand(RadTreeNodeEventArgs node)
        {
            var isUpdate = string.Compare(Request["action"], "update", true) == 0;
            // A page that already has child nodes is not rebuilt, so its children are not added
            // twice.
            if (node.Node.Nodes.Count == 0)
            {
                XElement availableMeasurementsTree;
                if (!countersDic.ContainsKey(int.Parse(node.Node.Value)))
                {
                    availableMeasurementsTree = GetAvailableMeasurementsTree(int.Parse(node.Node.Value));
                    countersDic.Add(int.Parse(node.Node.Value), availableMeasurementsTree);
                }
                else
                {
                    availableMeasurementsTree = countersDic[int.Parse(node.Node.Value)];
                }

                
                // Outside update requests an empty element is used, so no counter gets checked.
                var selectedMeasurementsTree = new XElement("saved");
                if(isUpdate )
                {
                    selectedMeasurementsTree = GetSelectedMeasurementsTree();
                }
                _monitorCounters = new Dictionary<string, MonitorCounterData>();
                Session["MonitorCountersNodes"] = _monitorCounters;
                // Numbering starts over for each page, after the root's key 0.
                _key = 0;
                CreateSubDictionaryFromXml(availableMeasurementsTree);
                Session["NodesDictionary"] = _dic;

                RadTreeNode treeNodeParent = new RadTreeNode();
                foreach (var parent in availableMeasurementsTree.Elements(MonitorProfileEditMonitor.XObject))
                {
                    // The node's name, description and id all come from the name attribute.
                    treeNodeParent = CreateTreeNode(parent.Name.LocalName, getAttribute(parent.Attribute("name")),
                                              getAttribute(parent.Attribute("name")),
                                              getAttribute(parent.Attribute("name")
                                              ),
                                              getAttribute(parent.Attribute("OnlinePresentationName")));
                    treeNodeParent.Attributes.Add("key", parent.Attribute("key").Value);
                    foreach (var childElement in parent.Elements(MonitorProfileEditMonitor.XCounter))
                    {
                        var treeNodeChildren = CreateTreeNode(childElement.Name.LocalName,
                                                          getAttribute(childElement.Attribute("name")),
                                                          getAttribute(childElement.Attribute("name")),

                                                          getAttribute(childElement.Attribute("name")),getAttribute(childElement.Attribute("OnlinePresentationName")));

                        // A counter is checked when a saved element's first attribute value equals
                        // the counter's first attribute value, so the match depends on attribute
                        // order.
                        if (selectedMeasurementsTree != null &&
                            selectedMeasurementsTree.Elements().FirstOrDefault((x) => x.FirstAttribute.Value == childElement.FirstAttribute.Value) != null)
                        {
                            treeNodeChildren.Checked = true;
                        }
                        treeNodeChildren.Attributes.Add("key", childElement.Attribute("key").Value);
                        treeNodeParent.Nodes.Add(treeNodeChildren);
                    }
                    // Marks object nodes as the first level below the page nodes.
                    treeNodeParent.Attributes.Add("nodeLevel", "level1");
                    node.Node.Nodes.Add(treeNodeParent);
                }

            }
            
            // Runs on every expand, including ones that built nothing, and passes whether this is
            // an update request.
            ScriptManager.RegisterClientScriptBlock(this.Page, this.Page.GetType(), Guid.NewGuid().ToString(), "hideLoader(); SetCheckBoxClass(" + (isUpdate ? "true" : "false") + ");", true);

        }
    }
}
