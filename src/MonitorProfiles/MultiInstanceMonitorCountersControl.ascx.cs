using System;
using System.Collections.ObjectModel;
using System.Linq;
using Telerik.Web.UI;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.MonitorProfileManager;
using System.Xml.Linq;
using IXVEVO.PC.Services;
using Mercury.BL.Exceptions;
using System.Xml.XPath;

namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles
{
    public partial class MultiInstanceMonitorCountersControl : MonitorCountersGridControl
    {     
   
        #region Properties

        #region Private Constants

        protected const string ORACLE_MONITOR_TECH_ID = "5674";
        /// <summary>
        /// Placeholders are 0 for the object name, 1 for the instance name and 2 for the counter
        /// name. Each is matched against the name attribute of a node with the given class.
        /// </summary>
        protected const string AVAILABLE_COUNTER_NODE_XPATH_TEMPLATE_ORACLE = "./object[@class=\"object\" and @name=\"{0}\"]/object[@class=\"instance\" and @name=\"{1}\"]/counter[@name=\"{2}\"]";

        #endregion

        #region Private Consts

        /// <summary>
        /// Name of the Counter column in the Available Counters grid (<see cref="RadGridCounters"/>)
        /// </summary>
        protected const string COUNTERS_GRID_COUNTER_COLUMN_NAME = "Counter";

        /// <summary>
        /// Name of the Instance column in the Available Instances grid (<see cref="RadGridInstances"/>)
        /// </summary>
        protected const string INSTANCES_GRID_INSTANCE_COLUMN_NAME = "Instance";

        /// <summary>
        /// Name of the Counter column in the Selected Counters grid (<see cref="RadGridSelectedCounters"/>)
        /// </summary>
        protected const string SELECTED_COUNTERS_GRID_COUNTER_COLUMN_NAME = "Counter";

        /// <summary>
        /// Name of the Instance column in the Selected Counters grid (<see cref="RadGridSelectedCounters"/>)
        /// </summary>
        protected const string SELECTED_COUNTERS_GRID_INSTANCE_COLUMN_NAME = "Instance";

        /// <summary>
        /// Name of the Object column in the Selected Counters grid (<see cref="RadGridSelectedCounters"/>)
        /// </summary>
        protected const string SELECTED_COUNTERS_GRID_OBJECT_COLUMN_NAME = "Object";
        
        #endregion

        #region Private Fields

        /// <summary>
        /// Rows for the instances of the object currently chosen in the combobox.
        /// </summary>
        private Collection<AvailableInstancesGridRecord> _instancesGridRecords;//<= Objects

        /// <summary>
        /// Counter names for the chosen object. These come from the first instance plus any
        /// counters placed directly on the object.
        /// </summary>
        private Collection<AvailableCountersGridRecord> _countersGridRecords;//<= Instances

        /// <summary>
        /// Contains all the objects, instances and counters that can be added to the monitor
        /// </summary>
        private XElement _availableMeasurementsTree;

        #endregion

        #region Properties

        protected XElement AvailableMeasurementsTree
        {
            get
            {
                // The tree is loaded on first use and cached for the rest of this request. A null
                // result is not cached, so every access retries the load.
                if (this._availableMeasurementsTree == null)
                {
                    this._availableMeasurementsTree = base.GetAvailableMeasurementsTree();
                }

                return this._availableMeasurementsTree;
            }
        }

        protected override string DesignTimeCounterNodeTagName
        {
            get
            {
                // Oracle monitors store their counters under the measurement tag instead of the
                // base tag.
                if (this.IsOracleMonitor)
                {
                    return NODE_TAG_NAME_MEASUREMENT;
                }

                return base.DesignTimeCounterNodeTagName;
            }
        }

        protected bool IsOracleMonitor
        {
            // This is an exact string comparison between the session value and the constant. A
            // missing session value simply means the monitor is not Oracle.
            get { return MonitorProfileSessionStorage.GetSessionParam(this.Session, MonitorProfileSessionStorage.SessionParameters.MonitorTechId.ToString()) == MultiInstanceMonitorCountersControl.ORACLE_MONITOR_TECH_ID; }
        }

        /// <summary>
        /// Whether any counters were selected. If <see cref="RadGridSelectedCounters"/> were not initialized then <c>false</c>.
        /// </summary>
        public bool AnySelectedCounters
        {
            get 
            {
                // Each check short-circuits, so a grid that does not exist yet, or has no items,
                // gives false without throwing.
                return (RadGridSelectedCounters != null) && (RadGridSelectedCounters.Items != null) && (RadGridSelectedCounters.Items.Count != 0);
            }
        }

        #endregion 

        #endregion

        #region Publiс Methods

        public void InitControl()
        {
            this.InitAvailableCountersLists();
            this.InitSelectedCountersGrid();

            // For Oracle monitors the selected grid is filled later, in LoadCountersData, through
            // RefreshSelectedCounters.
            if (!IsOracleMonitor)
                this.FillSelectedCountersGridData();

            // The handler is attached on every InitControl call, which runs once per request from
            // Page_Load.
            if (RadGridSelectedCounters != null)
                RadGridSelectedCounters.DataBound += new EventHandler(RadGridSelectedCounters_DataBound);

        }

        public void RadGridSelectedCounters_DataBound(object sender, EventArgs e)
        {
            // Check Selected Counters if any
            this.FireCheckSelectedCountersIfAny(sender, e);
        }
       
        public override void LoadCountersData()
        {
            // Disable objects combobox to prevent user from changing it
            this.RadComboBoxObjects.Enabled = false;

            // Initialize the lists of available counters
            this.InitAvailableCountersLists();

            // Clear the objects combobox
            this.RadComboBoxObjects.Items.Clear();

            // Fill the objects combobox with data from the source monitoring session
            if (this.FillAvailableCountersCombobox())
            {
                // Fill the lists of available counters with data corresponding to the default object
                this.FillAvailableCountersLists(this.DefaultObjectName);
            }

            // Re-bind the available counters lists
            this.RefreshAvailableCountersLists();

            // Enable the objects combobox
            this.RadComboBoxObjects.Enabled = true;

            // Oracle selected counters are resolved against the available tree, so they are built
            // only after that tree has been loaded above.
            if (IsOracleMonitor)
                this.RefreshSelectedCounters();

            // Call the javascript initialization function after everything else is finished
            ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), string.Format("initialize({0});", this.RadGridInstances.Items.Count), true);
        }
        
        #endregion

        #region Protected Methods

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                TelerikSkinManagerUtility.RegisterTelerikSkin(this.Page, typeof(RadGrid));
                TelerikSkinManagerUtility.RegisterTelerikSkin(this.Page, typeof(RadComboBox));
            }

            // Runs on every request, postbacks included. It resets the available lists to empty
            // before any event handler runs, so a handler that wants data must fill the lists
            // again.
            this.InitControl();
        }
        
        protected void RadGridSelectedCounters_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            this.RadGridSelectedCounters.DataSource = this._selectedCountersGridRecords;
        }

        protected void RadGridInstances_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            this.RadGridInstances.DataSource = this._instancesGridRecords;
        }

        protected void RadGridCounters_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            this.RadGridCounters.DataSource = this._countersGridRecords;
        }

        protected void ImgBtnAdd_Click(object sender, ImageClickEventArgs e)
        {
            if (this.AddClicked())
            {
                this.RefreshSelectedCounters();
            }
        }

        protected void ImgBtnRemove_Click(object sender, ImageClickEventArgs e)
        {
            // Only the selected grid is rebuilt, and only when something was removed. The client
            // button state is refreshed either way.
            if (this.RemoveClicked(this.RadGridSelectedCounters.SelectedItems))            
                this.RefreshSelectedCounters();      
            
            this.UpdateCountersAndAddButtonState();
        }

        protected void RadComboBoxObjects_SelectedIndexChanged(object sender, RadComboBoxSelectedIndexChangedEventArgs e)
        {
            // Process situation when no objects are selected in the ... lets not have objects combobox
            if (string.IsNullOrEmpty(e.Value))
            {
                // An empty value comes from the prompt item, so the lists are emptied and rebound
                // with no object.
                this.InitAvailableCountersLists();
                this.RefreshAvailableCountersLists();

                //will clear the lists, but keep the "Select object..." prompt displayed
                this.RadComboBoxObjects.ClearSelection();
            }
            else
            {
                // Prevent from reloading the lists if user selected the same object twice.
                // This is actually a workaround solution for the bug shown in BBFF01625EC123450001898F00EE9E9C.
                if (e.Value != e.OldValue)
                {
                    this.InitAvailableCountersLists();

                    // Fill the lists of available counters with data corresponding to the selected object
                    this.FillAvailableCountersLists(e.Value);

                    // Re-bind the available counters lists
                    this.RefreshAvailableCountersLists();
                }
            }

            this.UpdateCountersAndAddButtonState();
        }

        protected void RadGridInstances_ItemDataBound(object sender, EventArgs e)
        {
            foreach (GridDataItem item in this.RadGridInstances.Items)
            {
                // DataItem is set only while the grid is binding, so this loop depends on running
                // during the data-bound event.
                AvailableInstancesGridRecord gridRecord = (AvailableInstancesGridRecord)item.DataItem;
                item.ToolTip = gridRecord.Instance;
            }
        }

        protected void RadGridCounters_ItemDataBound(object sender, EventArgs e)
        {
            foreach (GridDataItem item in this.RadGridCounters.Items)
            {
                AvailableCountersGridRecord gridRecord = (AvailableCountersGridRecord)item.DataItem;
                item.ToolTip = gridRecord.Counter;
            }
        }

        protected void RadGridSelectedCounters_ItemDataBound(object sender, EventArgs e)
        {
            foreach (GridDataItem item in this.RadGridSelectedCounters.Items)
            {
                ((GridEditableItem)item)[MultiInstanceMonitorCountersControl.SELECTED_COUNTERS_GRID_OBJECT_COLUMN_NAME].ToolTip = ((GridEditableItem)item)[MultiInstanceMonitorCountersControl.SELECTED_COUNTERS_GRID_OBJECT_COLUMN_NAME].Text;
                ((GridEditableItem)item)[MultiInstanceMonitorCountersControl.SELECTED_COUNTERS_GRID_INSTANCE_COLUMN_NAME].ToolTip = ((GridEditableItem)item)[MultiInstanceMonitorCountersControl.SELECTED_COUNTERS_GRID_INSTANCE_COLUMN_NAME].Text;
                ((GridEditableItem)item)[MultiInstanceMonitorCountersControl.SELECTED_COUNTERS_GRID_COUNTER_COLUMN_NAME].ToolTip = ((GridEditableItem)item)[MultiInstanceMonitorCountersControl.SELECTED_COUNTERS_GRID_COUNTER_COLUMN_NAME].Text;
            }
        }
        
        #region Available Counters Lists (InitAvailableCountersLists, FillAvailableCountersCombobox, FillAvailableCountersLists)

        protected override void FillSelectedCountersGridData()
        {
            base.FillSelectedCountersGridData();

            if (IsOracleMonitor)
            {
                //this function is only going to get called if we are editing an existing oracle monitor
                //we need to fill in the grid with the selected counters

                //first, get the measurements tree from the database
                var measurementsTree = GetSelectedMeasurementsTree();
                if (measurementsTree != null)
                {
                    // Only direct counter children of the root are read as selected counters.
                    var selectedCountersIds = measurementsTree.Elements(NODE_TAG_NAME_COUNTER);

                    //second, fill the grid with the data from the retrieved measurements tree
                    if (selectedCountersIds.Count() > 0 && AvailableMeasurementsTree != null)
                    {
                        foreach (var counterNode in selectedCountersIds)
                        {
                            string counterId = counterNode.Attribute("id").Value;

                            // Matches a counter with this id at any depth of the available tree,
                            // and only the first match is used. The id is placed inside double
                            // quotes in the XPath, so it must not contain a double quote.
                            string path = string.Format("//counter[@id=\"{0}\"]", counterId);

                            // Select available counters node (from whole available measurements list) that corresponds to the current selected counters node 
                            var counterAvailableNode = AvailableMeasurementsTree.XPathSelectElement(path);

                            if (counterAvailableNode != null)
                            {
                                var selectedCounterName = counterAvailableNode.Attribute("name").Value;

                                // This assumes the available tree nests counter under instance
                                // under object. A counter placed directly under an object would
                                // take the object's name as its instance.
                                var instanceNode = counterAvailableNode.Parent;
                                string selectedInstanceName = instanceNode.Attribute("name").Value;

                                string selectedObjectName =
                                    instanceNode.Parent.Attribute("name").Value;

                                SelectedCountersGridRecord selectedCounterGridRecord = new SelectedCountersGridRecord()
                                {
                                    ID = counterId,
                                    Object = selectedObjectName,
                                    Instance = selectedInstanceName,
                                    Counter = selectedCounterName
                                };
                                this._selectedCountersGridRecords.Add(selectedCounterGridRecord);
                                
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Initializes the lists of available counters.
        /// </summary>
        protected void InitAvailableCountersLists()
        {
            this._instancesGridRecords = new Collection<MultiInstanceMonitorCountersControl.AvailableInstancesGridRecord>();
            this._countersGridRecords = new Collection<MultiInstanceMonitorCountersControl.AvailableCountersGridRecord>();
        }

        /// <summary>
        /// Fills the objects combobox with the data from the source monitoring session.
        /// </summary>
        protected bool FillAvailableCountersCombobox()
        {
            bool success = false;

            if (this.AvailableMeasurementsTree != null)
            {
                // The prompt item has an empty value. The SelectedIndexChanged handler treats an
                // empty value as "no object chosen".
                RadComboBoxItem noObjectsSelectedItem = new RadComboBoxItem();
                noObjectsSelectedItem.Text = Translate("SelectMonitoringObject");
                noObjectsSelectedItem.Value = "";
                noObjectsSelectedItem.ForeColor = System.Drawing.Color.Gray;
                this.RadComboBoxObjects.Items.Add(noObjectsSelectedItem);

                RadComboBoxItem item = noObjectsSelectedItem;
                // Only top-level object nodes are offered. Text and value are both the raw name,
                // with no translation.
                foreach (var anObjectNode in this.AvailableMeasurementsTree.Elements("object"))
                {
                    item = new RadComboBoxItem();
                    item.Text = anObjectNode.Attribute("name").Value;
                    item.Value = anObjectNode.Attribute("name").Value; //will note add dash and translate these items 
                    // If more than one object is marked as default, each of them is marked
                    // Selected and the last one becomes DefaultObjectName.
                    if (anObjectNode.Attribute("default") != null
                        && anObjectNode.Attribute("default").Value == "1")
                    {
                        this.DefaultObjectName = item.Value;
                        item.Selected = true;
                        success = true;
                    }
                    this.RadComboBoxObjects.Items.Add(item);
                }

                if (!success) //no item was marked as default
                {
                    this.DefaultObjectName = item.Value;
                    item.Selected = true;
                    success = true;
                }
            }

            // Returns false only when there is no available tree. In that case the caller skips
            // filling the lists.
            return success;
        }

        /// <summary>
        /// Fills the lists of available counters with data corresponding to the given object.
        /// </summary>
        /// <param name="objectName"></param>
        protected void FillAvailableCountersLists(string objectName)
        {
            int instanceCount = 0;

            // The object name goes inside double quotes in the XPath, so a name containing a
            // double quote fails to match or breaks the expression. Only direct object children of
            // the root are searched.
            string objectNodeXPath = string.Format("./object[@name = \"{0}\"]", objectName);

            var selectedObjectNode = this.AvailableMeasurementsTree.XPathSelectElement(objectNodeXPath);
            if (selectedObjectNode != null)
            {
                foreach (var subObjectNode in selectedObjectNode.Elements("object"))
                {
                    // if class == "instance" it's a regular mibparser result, instance nodes have instance name data
                    // if class == "object" it's the super mib figerprintNode of instance with some counters  under it. So without instance name data
                    if (String.Compare(subObjectNode.Attribute("class").Value, "instance") == 0)
                    {

                        AvailableInstancesGridRecord instanceGridRecord = new AvailableInstancesGridRecord();
                        instanceGridRecord.Instance = subObjectNode.Attribute("name").Value;
                        this._instancesGridRecords.Add(instanceGridRecord);

                        //retrieving counters only once        
                        instanceCount++;

                        // Counters are read from the first instance only, and that list stands for
                        // every instance of the object. If instances carry different counter sets,
                        // the counters of the later ones are never offered.
                        if (instanceCount == 1)
                        {
                            foreach (var counterNode in subObjectNode.Elements(NODE_TAG_NAME_COUNTER))
                            {
                                AvailableCountersGridRecord counterGridRecord = new AvailableCountersGridRecord();
                                counterGridRecord.Counter = counterNode.Attribute("name").Value;
                                this._countersGridRecords.Add(counterGridRecord);
                            }
                        }
                    }
                }

                // Fill counters for Oracle or other single instance monitors - 
                // any "counter" elements nested to root Object node
                foreach (var counterNode in selectedObjectNode.Elements(NODE_TAG_NAME_COUNTER))
                {
                    AvailableCountersGridRecord counterGridRecord = new AvailableCountersGridRecord();
                    counterGridRecord.Counter = counterNode.Attribute("name").Value;
                    this._countersGridRecords.Add(counterGridRecord);
                }
            }
        }

        #endregion

        #region Adding and Removing Counters from Available Counters (AddClicked, DeselectCountersAndInstances)

        /// <summary>
        /// Adds new counters to Selected Counters grid based on the user's selection
        /// </summary>     
        protected bool AddClicked()
        {
            bool atLeastOneCounterWasAdded = false;

            // Adding needs at least one selected counter, and also at least one selected instance
            // whenever the object has instances. With no instances, a counter alone is enough.
            if (((this.RadGridCounters.SelectedItems.Count > 0) && (this.RadGridInstances.Items.Count == 0))
                || ((this.RadGridCounters.SelectedItems.Count > 0) && (this.RadGridInstances.Items.Count > 0) && (this.RadGridInstances.SelectedItems.Count > 0)))
            {
                // Get the measurements tree
                var selectedMeasurementsTree = GetSelectedMeasurementsTree();

                // Iterate selected (and thus added to the monitor) counters
                foreach (GridDataItem anItem in this.RadGridCounters.SelectedItems)
                {
                    string monitoringObjectName = this.RadComboBoxObjects.SelectedValue;

                    string counterName = ((GridEditableItem)anItem).
                            GetDataKeyValue(MultiInstanceMonitorCountersControl.COUNTERS_GRID_COUNTER_COLUMN_NAME).ToString();

                    if (this.RadGridInstances.SelectedItems.Count > 0)
                    {
                        foreach (var counterInstanceItem in this.RadGridInstances.SelectedItems)
                        {
                            string counterInstanceName = ((GridEditableItem)((GridDataItem)counterInstanceItem)).
                                GetDataKeyValue(MultiInstanceMonitorCountersControl.INSTANCES_GRID_INSTANCE_COLUMN_NAME).ToString();

                            // Each counter is added once per selected instance. For example, 2
                            // counters and 3 instances give 6 calls. The |= keeps the flag true
                            // once any call succeeds, so a later failed call cannot clear it.
                            atLeastOneCounterWasAdded |= this.BuildAndAddNewCounter(selectedMeasurementsTree, monitoringObjectName,
                                counterInstanceName, counterName);
                        }
                    }
                    else
                    {
                        atLeastOneCounterWasAdded |= this.BuildAndAddNewCounter(selectedMeasurementsTree, monitoringObjectName,
                                null, counterName);
                    }
                }

                // Save the measurements tree to the session if at least one counter was added
                if (atLeastOneCounterWasAdded)
                {
                    MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.MeasurementsXML = this.GetUnformattedXmlString(selectedMeasurementsTree);

                    // Set dirty
                    MonitorProfileSessionStorage.SetSessionParam(this.Session, MonitorProfileSessionStorage.SessionParameters.IsDirty.ToString(), "true");
                }
            }

            // Selections are cleared whether or not anything was added, so the next click always
            // starts from an empty selection.
            this.DeselectCountersAndInstances();

            return atLeastOneCounterWasAdded;
        }

        protected void DeselectCountersAndInstances()
        {
            // Deselect the counters selected for added
            foreach (GridDataItem counterItem in this.RadGridCounters.Items)
            {
                counterItem.Selected = false;
            }

            // Deselect the counter instances selected for added
            foreach (GridDataItem instanceItem in this.RadGridInstances.Items)
            {
                instanceItem.Selected = false;
            }

            //Update the selected counters
            this.UpdatePanelAvailableCounters.Update();
            // This runs after the deselection so the client state reflects the cleared selection.
            this.UpdateCountersAndAddButtonState();
        }

        #endregion

        #region Refreshing Grids (RefreshSelectedCounters, RefreshAvailableCounters)

        protected void RefreshSelectedCounters()
        {
            // Force re-create
            InitSelectedCountersGrid();
            FillSelectedCountersGridData();

            // Clearing DataSource before Rebind makes the grid raise NeedDataSource and pick up
            // the rebuilt records.
            this.RadGridSelectedCounters.DataSource = null;
            this.RadGridSelectedCounters.Rebind();

            this.UpdatePanelSelectedCounters.Update();
        }

        protected void UpdateCountersAndAddButtonState()
        {
            ScriptManager.RegisterClientScriptBlock(this.Page, this.Page.GetType(), Guid.NewGuid().ToString(),
                   "updateCountersAndAddButtonState(" + this.RadGridInstances.Items.Count + "," + this.RadGridInstances.SelectedItems.Count + "," + this.RadGridCounters.SelectedItems.Count + ");", true);
        }


        protected void RefreshAvailableCountersLists()
        {
            // Each grid is cleared and rebound the same way, so both of them read the freshly
            // built collections.
            this.RadGridInstances.DataSource = null;
            this.RadGridInstances.Rebind();

            this.RadGridCounters.DataSource = null;
            this.RadGridCounters.Rebind();

            // The panel update sends the rebound grids back in the partial postback response.
            this.UpdatePanelAvailableCounters.Update();
        }

        #endregion

        #region Build and Add Counter (BuildAndAddNewCounter, etc)

        protected virtual bool BuildAndAddNewCounter(XElement selectedMeasurementsTree, string objectName, string instanceName, string counterName)
        {
            // The Oracle flag, the counter tag name and the available tree are passed along so the
            // helper can build counters for either monitor type.
            return MonitorHelper.BuildAndAddNewCounter(selectedMeasurementsTree, objectName, instanceName, counterName, this.IsOracleMonitor, DesignTimeCounterNodeTagName, AvailableMeasurementsTree);
        }

        protected string BuildCounterId(string objectName, string instanceName, string counterName)
        {
            if (!string.IsNullOrEmpty(instanceName))
            {
                // The id order is object, counter, instance. For example, "Disk", "C:" and "Reads"
                // give "Disk|Reads|C:", and without an instance they give "Disk|Reads".
                return string.Format("{0}|{1}|{2}", objectName, counterName, instanceName);
            }

            return string.Format("{0}|{1}", objectName, counterName);
        }

        protected string BuildPresentationName(string objectName, string instanceName, string counterName)
        {
            if (!string.IsNullOrEmpty(instanceName))
            {
                // For example, this gives "Reads (Disk C:)", or "Reads (Disk )" when there is no
                // instance.
                return string.Format("{0} ({1} {2})", counterName, objectName, instanceName);
            }

            return string.Format("{0} ({1} )", counterName, objectName);

        }

        #region SuperOracle Specifics

        protected string GetOraclePresentationName(string objectName, string instanceName, string counterName)
        {
            string selectedOraclePresentationName = null;
            if (this.AvailableMeasurementsTree != null)
            {
                // Get Counter Presentation from the Available Counters Tree
                string availableCounterNodeXPath = string.Format(AVAILABLE_COUNTER_NODE_XPATH_TEMPLATE_ORACLE, objectName, instanceName, counterName);

                var selectedOracleCounterNode = this.AvailableMeasurementsTree.XPathSelectElement(availableCounterNodeXPath);
                if (selectedOracleCounterNode != null)
                {
                    selectedOraclePresentationName = (string)selectedOracleCounterNode.Attribute("OnlinePresentationName");
                }
            }

            //if there were no onlinePresentations in available tree, create it synthetically 
            if (string.IsNullOrEmpty(selectedOraclePresentationName))
            {
                selectedOraclePresentationName = BuildPresentationName(objectName, instanceName, counterName);
            }
            return selectedOraclePresentationName;
        }

        protected bool AddNewOracleCounter(XElement selectedMeasurementsTree, string objectName, string instanceName, string counterName, string counterId, string presentationName)
        {
            return MonitorHelper.AddNewOracleCounter(selectedMeasurementsTree, objectName, instanceName, counterName, counterId, presentationName, DesignTimeCounterNodeTagName, AvailableMeasurementsTree);
        }

        #endregion

        #endregion

        #endregion

        #region Private Structures

        /// <summary>
        /// Represents a record in the Available Instances grid (<see cref="RadGridInstances"/>)
        /// </summary>
        /// <remarks>
        /// Note that all properties are of type <c>string</c> only, since original <see cref="RadGridInstances"/>'s  
        /// columns are of the same type.
        /// </remarks>
        protected struct AvailableInstancesGridRecord
        {
            public string Instance { get; set; }
        }

        /// <summary>
        /// Represents a record in the Available Counters grid (<see cref="RadGridCounters"/>)
        /// </summary>
        /// <remarks>
        /// Note that all properties are of type <c>string</c> only, since original <see cref="RadGridCounters"/>'s  
        /// columns are of the same type.
        /// </remarks>
        protected struct AvailableCountersGridRecord
        {
            public string Counter { get; set; }
        }
        

        #endregion
    }
}
