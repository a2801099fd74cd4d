/*
 * Shared base for the monitor-profile counter pickers. It reads two XML trees from the monitor
 * edit info held in session: the available measurements, which it returns sorted by name, and the
 * selected measurements, which it edits through MonitorHelper. The selected tree is parsed once
 * per control instance and then changed in place, so edits only reach the session when a caller
 * serializes the tree back into MeasurementsXML. The grid subclass turns selected counters into
 * grid records and removes the rows picked in a Telerik grid, marking the session dirty when
 * anything was removed.
 */
using System;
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
using IXVEVO.LT.Exception;
using IXVEVO.PC.RuntimeService;
using IXVEVO.PC.RuntimeService.Common;
using IXVEVO.PC.PCSGateway;
using IXVEVO.PC.MonitorProfileManager;


namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles
{
    public abstract class MonitorCountersControlBase : UserControlBase, IMonitorCountersControl
    {
        #region Properties

        /// <summary>
        /// Tag names of counter and measurement elements; the counter tag is what
        /// DesignTimeCounterNodeTagName returns unless a subclass overrides it.
        /// </summary>
        protected const string NODE_TAG_NAME_COUNTER = "counter";
        protected const string NODE_TAG_NAME_MEASUREMENT = "measurement";
        /// <summary>
        /// Format for an XPath that selects a direct child by tag name ({0}) and id attribute value
        /// ({1}).
        /// </summary>
        protected const string NODE_BY_ID_XPATH_TEMPLATE = "./{0}[@id = \"{1}\"]";

        public string DefaultObjectName { get; set; }

        /// <summary>
        /// Tag of the elements treated as counters, both when adding to the selected tree and when
        /// filling the grid; subclasses override it to use another tag.
        /// </summary>
        protected virtual string DesignTimeCounterNodeTagName
        {
            get { return NODE_TAG_NAME_COUNTER; }
        }        

        /// <summary>
        /// Selected-measurements tree cached by GetSelectedMeasurementsTree for the life of this
        /// control instance; every caller receives and edits this same element.
        /// </summary>
        private XElement _selectedMeasurementsXml = null;

        /// <summary>
        /// Each concrete control fills its own UI here; the tree controls build their RadTreeView.
        /// </summary>
        public abstract void LoadCountersData();               

        public event EventHandler FinishedLoadingCounters;
        public event EventHandler CheckSelectedCountersIfAny;

        public void FireFinishedLoadingEvent()
        {
            FinishedLoadingCounters(this, new EventArgs());
        }

        /// <summary>
        /// Raises CheckSelectedCountersIfAny only when a handler is attached, and passes on the
        /// caller's sender and arguments rather than this control.
        /// </summary>
        public void FireCheckSelectedCountersIfAny(object obj, EventArgs e)
        {
            if (CheckSelectedCountersIfAny != null)
                CheckSelectedCountersIfAny(obj, e);
        }


        #endregion

        #region Methods

       
        
        #region SiteScope

         
        /// <summary>
        /// Parses the available-measurements XML cached in the session's monitor edit info and
        /// returns it sorted by name at every level; returns null when that string is null or
        /// empty.
        /// </summary>
        protected XElement GetAvailableMeasurementsTree()
        {
            MonitorProfileEditInfo monitorInfo = MonitorProfileSessionStorage.GetMonitorInfo(HttpContext.Current.Session);

            if (!string.IsNullOrEmpty(monitorInfo.AvailableMeasurements))
            {
                XElement measurementTree = XElement.Parse(monitorInfo.AvailableMeasurements);
                return Sort(measurementTree);
            }
            else
            {
                return null;
            }
           
        }
        /// <summary>
        /// Fetches one page of available measurements from the monitor profile manager. The page
        /// number is passed through the edited monitor's Platform field, and that field keeps the
        /// new value in the session afterwards. Any failure during the request returns null.
        /// </summary>
        protected XElement GetAvailableMeasurementsTree(int pageNumber)
        {
            String returnXML = null;
            MonitorProfileEditInfo monitorInfo=  MonitorProfileSessionStorage.GetMonitorInfo(Session);
            
            try
            {
                monitorInfo.EditedMonitor.Platform = pageNumber;
                returnXML = new MonitorProfileManagerFactory().GetManager(monitorInfo.RunID).GetAvailableMeasurements(monitorInfo.EditedMonitor);
            }
            catch 
            {
                return null;
            }


            return XElement.Parse(returnXML);
        }
        /// <summary>
        /// Sets the edited monitor's Platform to -1 and parses the cached available measurements as
        /// they stand, without asking the manager; the cached string must hold XML, since it is
        /// parsed directly.
        /// </summary>
        protected XElement GetPagesNumber()
        {
            MonitorProfileEditInfo monitorInfo = MonitorProfileSessionStorage.GetMonitorInfo(HttpContext.Current.Session);
            monitorInfo.EditedMonitor.Platform = -1;

            return XElement.Parse(monitorInfo.AvailableMeasurements);
        }

        /// <summary>
        /// Rebuilds the element with its attributes and with its children ordered by their name
        /// attribute, recursing into each child. If a child at this level has no name attribute,
        /// reading it throws and this element is returned as it was, with its subtree unsorted.
        /// Deeper calls catch their own failures the same way, so only the affected level stays
        /// unsorted.
        /// </summary>
        private static XElement Sort(XElement element)
        {
            try
            {
                return new XElement(element.Name,
                        element.Attributes(),
                        from child in element.Elements()
                        orderby child.Attribute("name").Value
                        select Sort(child));
            }
            catch
            {
                return element;
            }
        }
        #endregion


        /// <summary>
        /// Parses the edited monitor's MeasurementsXML on the first call and caches it. An empty
        /// value yields an empty PerformanceMonitor root, so callers get an element to add to.
        /// Later calls return the same instance even if the session string has changed meanwhile.
        /// </summary>
        protected XElement GetSelectedMeasurementsTree()
        {
            if (_selectedMeasurementsXml == null)
            {
                string selectedMeasurements = MonitorProfileSessionStorage.GetMonitorInfo(this.Session).EditedMonitor.MeasurementsXML;
                if (string.IsNullOrEmpty(selectedMeasurements))
                {
                    selectedMeasurements = "<PerformanceMonitor/>";

                }
                _selectedMeasurementsXml =  XElement.Parse(selectedMeasurements);
            }

            return _selectedMeasurementsXml;
        }

        /// <summary>
        /// Adds a counter under the DesignTimeCounterNodeTagName tag; the bool from MonitorHelper
        /// is passed through unchanged.
        /// </summary>
        protected virtual bool AddNewCounter(XElement selectedMeasurementsTree, string counterId, string counterName, string presentationName)
        {
            return MonitorHelper.AddNewCounter(selectedMeasurementsTree, counterId, counterName, presentationName, DesignTimeCounterNodeTagName);
        }

        protected virtual bool AddNewCounter(XElement selectedMeasurementsTree, string counterId, string counterName, string counterDescription, string presentationName)
        {
            return MonitorHelper.AddNewCounter(selectedMeasurementsTree, counterId, counterName, counterDescription, presentationName, DesignTimeCounterNodeTagName);
        }        

        protected virtual bool RemoveCounter(System.Xml.Linq.XElement selectedMeasurementsTree, string counterId)
        {
            return MonitorHelper.RemoveCounter(selectedMeasurementsTree, counterId);
        }

        protected XElement FindSelectedCounterNodeById(System.Xml.Linq.XElement selectedMeasurementsTree, String counterId)
        {
            return MonitorHelper.FindSelectedCounterNodeById(selectedMeasurementsTree, counterId);
        }

        protected string GetUnformattedXmlString(XElement element)
        {
            return MonitorHelper.GetUnformattedXmlString(element);
        }
        #endregion

        
    }

    /// <summary>
    /// Adds grid support to the base: records built from the selected tree, and removal of the grid
    /// rows the user selected.
    /// </summary>
    public abstract class MonitorCountersGridControl : MonitorCountersControlBase
        {
            protected System.Collections.ObjectModel.Collection<SelectedCountersGridRecord> _selectedCountersGridRecords;

            /// <summary>
            /// One grid row; ID holds the counter's full id, and the other fields are split out of
            /// it.
            /// </summary>
            protected struct SelectedCountersGridRecord
            {
                public string ID { get; set; }
                public string Object { get; set; }
                public string Instance { get; set; }
                public string Counter { get; set; }
            }

            /// <summary>
            /// Must run before FillSelectedCountersGridData, which adds to the collection created
            /// here.
            /// </summary>
            protected virtual void InitSelectedCountersGrid()
            {
                _selectedCountersGridRecords = new System.Collections.ObjectModel.Collection<SelectedCountersGridRecord>();
            }
            /// <summary>
            /// Appends one record per counter-tagged direct child of the selected tree without
            /// clearing earlier records, so calling it twice duplicates rows. Counters with an
            /// empty id are skipped.
            /// </summary>
            protected virtual void FillSelectedCountersGridData()
            {
                XElement selectedCountersTree = GetSelectedMeasurementsTree();

                if (selectedCountersTree != null)
                {
                    foreach (XElement selectedCounter in selectedCountersTree.Elements(DesignTimeCounterNodeTagName))
                    {
                        string id = selectedCounter.Attribute("id").Value;
                        string sName = selectedCounter.Attribute("name") != null ? selectedCounter.Attribute("name").Value : null;

                        if (!String.IsNullOrEmpty(id))
                        {
                            SelectedCountersGridRecord item = new SelectedCountersGridRecord();
                            item.ID = id;

                            //object|counter|instance
                            string[] values = id.Split('|');
                            // The id is split on '|': "cpu|load|core0" gives Object cpu, Counter
                            // load and Instance core0, while "cpu|load" leaves Instance null. A
                            // single part becomes the Counter, replaced by the name attribute when
                            // that is present. With four or more parts no field is set, but the
                            // record is still added with only its ID.
                            switch (values.Length)
                            {
                                case 3:
                                    item.Instance = values[2];
                                    item.Object = values[0];
                                    item.Counter = values[1];
                                    break;
                                case 2:
                                    item.Object = values[0];
                                    item.Counter = values[1];
                                    break;
                                case 1:
                                    item.Counter = String.IsNullOrEmpty(sName)?values[0]:sName;
                                    break;
                            }

                            _selectedCountersGridRecords.Add(item);
                        }
                    }
                }
            }

            /// <summary>
            /// Removes, for each selected row, the counter found through the row's "ID" data key.
            /// Only when at least one removal reports a change is the tree serialized back into
            /// MeasurementsXML and the session IsDirty flag set to "true"; the result says whether
            /// that happened.
            /// </summary>
            protected virtual bool RemoveClicked(GridItemCollection selectedCountersSelectedItems)
            {
                bool isDirty = false;

                if (selectedCountersSelectedItems.Count > 0)
                {
                    System.Xml.Linq.XElement selectedCountersTree = GetSelectedMeasurementsTree();
                    foreach (GridDataItem item in selectedCountersSelectedItems)
                    {
                        // OR-accumulating means a later failed removal cannot clear an earlier
                        // success.
                        isDirty |= RemoveCounter(selectedCountersTree, item.GetDataKeyValue("ID").ToString());
                    }

                    if (isDirty)
                    {
                        MonitorProfileSessionStorage.GetMonitorInfo(this.Session).EditedMonitor.MeasurementsXML = GetUnformattedXmlString(selectedCountersTree);
                        MonitorProfileSessionStorage.SetSessionParam(this.Session, "IsDirty", "true");
                    }
                }

                return isDirty;
            }           
            
        }
    
}
