/*
 * Runs the dialog where a user picks a load test controller: a virtual one, an actual host picked
 * from a grid, or a Docker-based "Elastic" one with an image and CPU and memory limits. On first
 * load, if the project has orchestration defined, the limit and image dropdowns are filled, any
 * saved elastic choices are restored, and the elastic tab is selected when the saved controller is
 * "Elastic"; otherwise the tab strip is hidden. On postback the controller kind is read from the
 * radio buttons, and the elastic page overrides them to Docker. The shared _controllerType field
 * then drives panel styling, grid row selection and btnOk_Click. btnOk_Click builds the host,
 * passes it to DesignLoadTestManager.SetController and closes the dialog through client script.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using IXVEVO.LT.Common;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Hosts;
using IXVEVO.PC.LTOM.Model;
using Telerik.Web.UI;
using System.Web.UI.WebControls;
using Services;
using IXVEVO.PC.BL.Orchestration;
using Controls;
using IXVEVO.PC.LTOM.Model.Enums;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.BL.Projects;
using IXVEVO.PC.BL.LoadTests.Wrappers.ObjectWrappers;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    /// <summary>
    /// WorkloadController presenter.
    /// </summary>
    public
    class WorkloadController : ManageLoadTestBase
    {
        /// <summary>
        /// Hosts with the "Controller" filter from the host manager, reloaded on every request by
        /// InitializeHostsCollections; when null or empty, the actual-controller radio button is
        /// disabled.
        /// </summary>
        private ICollection<ActualHost> _actualHostList;
        /// <summary>
        /// Controller kind for the current request, set from the saved controller, the radio
        /// buttons, the elastic page or a tab click.
        /// </summary>
        private HostType _controllerType;
        private const string COLUMN_ID = "ID";
        private const string COLUMN_NAME = "Name";

        /// <summary>
        /// Adaptor set for the grid, built on first use by HostsAdaptor and reused for later
        /// data-source requests within the same page instance.
        /// </summary>
        private ICollection<ActualHostAdaptor> _hosts;

        protected RadTabStrip TabManager;
        protected RadMultiPage RadMultiPage1;
        protected RadPageView RadPageViewStatic;
        protected System.Web.UI.WebControls.RadioButton rdBtnVirtual;
        protected System.Web.UI.WebControls.RadioButton rdBtnActual;
        protected System.Web.UI.WebControls.Panel panelDisabledActualHosts;
        protected RadTextBox RadTextBox1;
        protected RadGrid grdActualHosts;
        protected System.Web.UI.WebControls.Label grpAssociationLabel;
        protected RadPageView RadPageViewElastic;
        protected System.Web.UI.WebControls.Label lblImage;
        protected HtmlGenericControl redDot;
        protected System.Web.UI.WebControls.DropDownList ImageSelectDD;
        protected System.Web.UI.WebControls.Label lblResources;
        protected System.Web.UI.WebControls.Label lblMemory;
        protected System.Web.UI.WebControls.DropDownList MemorySelectDD;
        protected System.Web.UI.WebControls.DropDownList CPUSelectDD;
        protected HelpButton HelpButton1;
        protected System.Web.UI.WebControls.Button btnOk;
        protected System.Web.UI.WebControls.Button btnCancel;

        /// <summary>
        /// Initializes the page.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Custom attributes carry the grid's and the filter box's client IDs into the rendered
            // markup of the filter box.
            RadTextBox1.Attributes["gridId"] = grdActualHosts.ClientID;
            RadTextBox1.Attributes["txtBoxId"] = RadTextBox1.ClientID;
            RadTextBox1.EmptyMessage = Translate("filterEmpty");

            PageHeaderManager.RegisterJavascriptInclude(this, "DialogWindowOperations.js",
                                                        ResolveUrl("~/JS/DialogWindowOperations.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js",
                                                        ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "GroupsGridCntrl.ascx.js",
                                                        ResolveUrl("~/ManageLoadTest/Workload/GroupsGridCntrl.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "WorkloadController.aspx.js",
                                                        ResolveUrl("~/ManageLoadTest/WorkloadController.aspx.js"));

            TelerikSkinManagerUtility.RegisterTelerikSkin(Page, grdActualHosts.GetType());
            TelerikSkinManagerUtility.RegisterTelerikSkin(Page, typeof(RadInputControl));

            // Emits a global script function that returns the grid's client object; the block is
            // registered under a fresh Guid key on each load.
            string script = string.Format(@"function GetControllerGridCntl() {{ return $find(""{0}""); }}", grdActualHosts.ClientID);
            ScriptManager.RegisterClientScriptBlock(Page, Page.GetType(), Guid.NewGuid().ToString(), script, true);

            rdBtnVirtual.Text = Resources.VIRTUAL_CONTROLLER;
            rdBtnActual.Text = Resources.ACTUAL_CONTROLLER;            

            // Both client click handlers receive the grid's client ID.
            rdBtnActual.Attributes.Add("OnClick", "javascript:ActualControllerChecked('" + grdActualHosts.ClientID + "');");
            rdBtnVirtual.Attributes.Add("OnClick", "javascript:VirtualControllerChecked('" + grdActualHosts.ClientID + "');");
            
            // On first load, the tab strip is hidden and the radios are set from the saved
            // controller only when no orchestration exists; otherwise
            // CheckIfOrchestratorWasAssigned calls UpdateController itself.
            if (!Page.IsPostBack)
            {
                if(!CheckIfOrchestratorWasAssigned())
                {
                    TabManager.Visible = false;
                    //Rule: Scenario uses an actual controller or a virtual controller by default.
                    UpdateController();
                }
            }
            else
            {
                // If neither radio is checked on postback, the elastic tab cleared them in
                // TabManager_TabClick, so Docker is assumed.
                if (rdBtnVirtual.Checked)
                    _controllerType = HostType.Virtual;
                else if (rdBtnActual.Checked)
                    _controllerType = HostType.Actual;
                else
                    _controllerType = HostType.Docker;

                
            }

            // The second multipage view is the elastic one, so Docker wins over the radio state
            // both on postbacks and on a first load where the elastic view was preselected.
            if (RadMultiPage1.SelectedIndex == 1)
            { _controllerType = HostType.Docker; }

            // Must run before UpdateActualHostsSection, which reads _actualHostList to enable or
            // disable the actual radio button.
            InitializeHostsCollections();

            UpdateActualHostsSection();
        }
        /// <summary>
        /// Returns true when the project has orchestration; limits and images are published before
        /// CheckIfElasticWasSet because it selects items from those dropdowns.
        /// </summary>
        public bool CheckIfOrchestratorWasAssigned()
        {
            TestService testService = new TestService();
            if (testService.IsOrchestrationDefinedForProject())
            {

                PublishLimits();
                PublishImage();
                CheckIfElasticWasSet();
                UpdateController();
                // A saved controller named "Elastic" selects the tab whose value is "2" and
                // switches to the second view.
                if (LoadTestObject.LT.Controller.Name.Equals("Elastic"))
                {
                    TabManager.Tabs.FindTabByValue("2").Selected = true;
                    RadMultiPage1.SelectedIndex = 1;
                }
                return true; 
            }
            return false;
            
        }
        /// <summary>
        /// Sets start controller to the setts saved on conf
        /// </summary>
        public void CheckIfElasticWasSet()
        {
           
            // Restores saved selections only for an "Elastic" controller; a dropdown disabled by
            // PublishLimits is skipped, and a saved value with no matching item leaves nothing
            // selected.
            if (LoadTestObject.LT.Controller.Name.Equals("Elastic"))
            {
                if (MemorySelectDD.Enabled)
                {
                    MemorySelectDD.ClearSelection();
                    if (LoadTestObject.LT.DynamicContMemoryLimit.HasValue)
                    {
                        System.Web.UI.WebControls.ListItem memoryItem = MemorySelectDD.Items.FindByValue(LoadTestObject.LT.DynamicContMemoryLimit.ToString());
                        if (memoryItem != null)
                        {
                            memoryItem.Selected = true;
                        }
                    }
                }
                if (CPUSelectDD.Enabled)
                {
                    CPUSelectDD.ClearSelection();
                    if (LoadTestObject.LT.DynamicContCpuLimit.HasValue)
                    {
                        System.Web.UI.WebControls.ListItem cpuItem = CPUSelectDD.Items.FindByValue(LoadTestObject.LT.DynamicContCpuLimit.ToString());
                        if (cpuItem != null)
                        {
                            cpuItem.Selected = true;
                        }
                    }
                   
                }
                ImageSelectDD.ClearSelection();
               
                // Items are valued by image ID, so the saved image ID is matched on its string
                // form.
                if (ImageSelectDD.Items.FindByValue(LoadTestObject.LT.DockerContImageId.ToString()) != null)
                {
                    ImageSelectDD.Items.FindByValue(LoadTestObject.LT.DockerContImageId.ToString()).Selected = true;
                }
            }
        }
        /// <summary>
        /// Adds a placeholder with value "0" and then one item per non-null image from the service.
        /// </summary>
        public void PublishImage()
        {
            ImageSelectDD.Items.Add(new System.Web.UI.WebControls.ListItem(Translate("SelectImage"), "0"));
            TestService test= new TestService();
            foreach (IDockerImage i in test.GetDockerControllerImages())
            {
                if(i != null)
                {

                    ImageSelectDD.Items.Add(new System.Web.UI.WebControls.ListItem(i.OrcImgName, i.ID.ToString()));
                }
            }
            // The placeholder stays only when no image was added; for example, two images give
            // three items, and removing the placeholder leaves two.
            if(ImageSelectDD.Items.Count> 1)
            {
                ImageSelectDD.Items.RemoveAt(0);
            }   
        }
        /// <summary>
        /// Publishes the limits for the dynamic controller
        /// </summary>
        public void PublishLimits()
        {
            // Both lists count down from the orchestration maxima: CPU by steps of 2 and memory by
            // steps of 1, the largest value first.
            Limits limits = GetLimits();
           
            // If either maximum is missing, both dropdowns are disabled, so CheckIfElasticWasSet
            // skips them and btnOk_Click leaves the saved limits untouched.
            if (limits.CPULimit != null && limits.MemoryLimit != null)
            {

                // A reading of 0 is turned into 1 before it is added; for example, 4 yields 4, 2,
                // 1 and 5 yields 5, 3, 1. Because Limits is a struct, only this local copy is
                // decremented.
                while (limits.CPULimit >= 0)
                {
                    if (limits.CPULimit == 0)
                    {
                        limits.CPULimit = 1;
                    }
                    CPUSelectDD.Items.Add(new System.Web.UI.WebControls.ListItem(limits.CPULimit.ToString(), limits.CPULimit.ToString()));
                    limits.CPULimit -= 2;
                }
                // Memory stops below 1; for example, 3 yields 3, 2, 1 and 2.5 yields 2.5, 1.5.
                while (limits.MemoryLimit >= 1)
                {

                    MemorySelectDD.Items.Add(new System.Web.UI.WebControls.ListItem(limits.MemoryLimit.ToString(), limits.MemoryLimit.ToString()));
                    limits.MemoryLimit -= 1;
                }
            }
            else
            {
                
                //Disable grids
                MemorySelectDD.Enabled = false;
                CPUSelectDD.Enabled = false;
            }
        }
        /// <summary>
        /// Fills the maxima only when the project's orchestration has both a CPU and a memory
        /// limit; otherwise it returns a default Limits with all values null, which PublishLimits
        /// treats as disabled.
        /// </summary>
        public Limits GetLimits()
        {
            int id = GetCurrentProjectId();
            IBaseOrchestration orchestration = BLRegistry.Resolve<IOrchestrationBL>().GetOrchestration(id);

            if (orchestration.OrcCPULimit != null && orchestration.OrcMemoryLimit != null)
            {

                return new Limits()
                { CPULimit = orchestration.OrcCPULimit, MemoryLimit = orchestration.OrcMemoryLimit, CurrentCPULimit = LoadTestObject.LT.DynamicContCpuLimit, CurrentMemoryLimit = LoadTestObject.LT.DynamicContMemoryLimit != null ? ((double?)LoadTestObject.LT.DynamicContMemoryLimit) : null };
            }
            return new Limits();
        }

        /// <summary>
        /// Reads the ID from the project business layer rather than from the request.
        /// </summary>
        private int GetCurrentProjectId()
        {
            // Important: don't consume project ID from request parameter - we have to be sure that address bar value wasn't intentionally replaced. 
            return BLRegistry.Resolve<IProjectBL>().GetCurrent().ID;
        }       

        /// <summary>
        /// Resets the radio buttons and panel from the saved controller; it relies on Page_Load
        /// having already filled _actualHostList.
        /// </summary>
        public void Update()
        {
            UpdateController();

            UpdateActualHostsSection();
        }

        protected void grdActualHosts_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            // Binds the grid to the cached adaptor set.
            grdActualHosts.DataSource = HostsAdaptor(_actualHostList);
        }

        /// <summary>
        /// Builds the adaptor set once, fetching host state in slices of at most 100 IDs and
        /// pairing each returned state with its ActualHost by ID.
        /// </summary>
        private ICollection<ActualHostAdaptor> HostsAdaptor(ICollection<ActualHost> hosts)
        {
            if (_hosts == null)
            {
                _hosts = new HashSet<ActualHostAdaptor>();

                List<ActualHost> hostsList = new List<ActualHost>(hosts);
                IHostBL hostBL = BLRegistry.Resolve<IHostBL>();

                const int maxHostsCount = 100;
                int count = 0;
                // For 250 hosts, the slices are 0–99, 100–199 and 200–249, and the loop ends when
                // count reaches 300. A do-while runs once even for an empty list, with no IDs.
                do
                {
                    int hostsToAddCount = Math.Min(hostsList.Count - count, maxHostsCount);
                    List<int> hostIDs = new List<int>(hostsToAddCount);

                    for (int i = count; i < count + hostsToAddCount; i++)
                        hostIDs.Add(hostsList[i].ID);

                    ICollection<IHost> dbHosts = hostBL.GetHostsState(hostIDs);

                    // A host whose state is not returned gets no adaptor and therefore no grid
                    // row.
                    foreach (IHost host in dbHosts)
                    {
                        foreach (ActualHost h in hostsList)
                        {
                            if (h.ID == host.ID)
                            {
                                _hosts.Add(new ActualHostAdaptor(h, host));
                                break;
                            }
                        }
                    }

                    count += maxHostsCount;
                } while (count < hosts.Count);
            }

            return _hosts;
        }

        /// <summary>
        /// PreRender is hooked per data row so that selection and marking happen after the row is
        /// bound.
        /// </summary>
        protected void grdActualHosts_ItemCreated(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridDataItem)
            {
                e.Item.PreRender += grdActualHosts_ItemPreRender;
            }
        }

        private void grdActualHosts_ItemPreRender(object sender, EventArgs e)
        {
            GridDataItem gridDataItem = (GridDataItem)sender;
            int id = Convert.ToInt32(gridDataItem.GetDataKeyValue(COLUMN_ID));

            gridDataItem[COLUMN_NAME].ToolTip = gridDataItem[COLUMN_NAME].Text;

            // The row of the saved controller is preselected only on first load and only for
            // Actual; for any other kind the row is deselected.
            if (_controllerType == HostType.Actual)
            {
                if ((!Page.IsPostBack) && (id == LoadTestObject.LT.Controller.ID))
                    gridDataItem.Selected = true;
            }
            else
            {
                gridDataItem.Selected = false;
            }

            // For hosts that the load test already references, a red asterisk is prefixed when the
            // name markup contains red-colored text.
            if (LoadTestWrapper.GetHostById(LoadTestObject.LT, id) != null)
            {
                if (gridDataItem[COLUMN_NAME].Text.Contains("color: red"))
                {
                    gridDataItem[COLUMN_NAME].Text = "<span style=\"color: red;\">* </span>" + gridDataItem[COLUMN_NAME].Text;
                }
            }

            MarkHostAsDeletedIfNeeded(gridDataItem);
        }

        protected void grdActualHosts_PreRender(object sender, EventArgs e)
        {
            // Restores the selection stashed by the sort handler once, then clears the session key
            // so later renders do not reapply it.
            if (Session["selectedControllerHosts"] != null)
            {
                GridItemCollection items = Session["selectedControllerHosts"] as GridItemCollection;
                ((RadGrid)sender).MasterTableView.RestoreSelectedGridItems(items, COLUMN_ID);
                Session["selectedControllerHosts"] = null;
            }
            
        }

        protected void grdActualHosts_SortCommand(object source, GridSortCommandEventArgs e)
        {
            // The selection is stored in session before the rebind, and the grid's PreRender
            // restores it by ID.
            GridTableView ownerTableView = e.Item.OwnerTableView;
            var selectedHosts = ownerTableView.OwnerGrid.SelectedItems;
            Session["selectedControllerHosts"] = selectedHosts;
            
            ownerTableView.Rebind();
        }

        protected void btnOk_Click(object sender, EventArgs e)
        {
            // Host selection depends on _controllerType, as read or overridden during Page_Load.
            LTOM.Model.HostBase host = null;
            switch (_controllerType)
            {
                case HostType.Virtual:
                    host = LoadTestObject.HostManager.DefaultVirtualController;
                    break;

                case HostType.Actual:
                    // For Actual without exactly one selected row, an empty ActualHost is passed
                    // to SetController.
                    host = new ActualHost();
                    if (grdActualHosts.SelectedItems.Count == 1)
                    {
                        GridDataItem selectedItem = (GridDataItem)grdActualHosts.SelectedItems[0];
                        host = GetActualControllerFromGridRow(selectedItem);
                    }
                    break;
                case HostType.Docker:
                    host = LoadTestObject.HostManager.DefaultDockerController;
                    // Stores the selected image's value; this is "0" when only the placeholder
                    // exists.
                    LoadTestObject.LT.DockerContImageId = int.Parse(ImageSelectDD.SelectedItem.Value);
                    
                    // The limits are parsed as integers from the item text and are saved only when
                    // both dropdowns are enabled.
                    if (CPUSelectDD.Enabled && MemorySelectDD.Enabled)
                    {
                        LoadTestObject.LT.DynamicContCpuLimit = int.Parse(CPUSelectDD.SelectedItem.Text);
                        LoadTestObject.LT.DynamicContMemoryLimit = int.Parse(MemorySelectDD.SelectedItem.Text);
                    }
                    
                    break;
                    
            }
            var hostManager = new DesignLoadTestManager();
            hostManager.SetController(LoadTestObject, host);
            
            
            // The client script flags a change on the opener window, clicks its controller refresh
            // button and closes the dialog.
            ScriptManager.RegisterClientScriptBlock((this), GetType(), Guid.NewGuid().ToString(), "GetRadWindow().BrowserWindow.changeWasMade();GetRadWindow().BrowserWindow.getElement('btnRefreshController').click(); GetRadWindow().Close();", true);

        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Discards the unsaved choice by reloading the radios and panel from the saved
            // controller.
            UpdateController();
            UpdateActualHostsSection();
        }

        
        // This method sets the radio buttons to reflect whether to use a virtual or an actual controller.
        private void UpdateController()
        {
            // Any kind other than Virtual, including Docker, checks the actual radio button.
            _controllerType = LoadTestObject.LT.Controller.GetHostType();
            bool virtualChecked = _controllerType == HostType.Virtual;

            rdBtnVirtual.Checked = virtualChecked;
            rdBtnActual.Checked  = !virtualChecked;

        }

        private void UpdateActualHostsSection()
        {
            // Virtual and Docker grey out the host panel and Actual enables it; for non-Docker
            // kinds, the actual radio button is enabled only when controller hosts exist.
            if (_controllerType == HostType.Virtual)
            {
                panelDisabledActualHosts.CssClass = "disablePanel";
            }

            else if (_controllerType == HostType.Actual)
            {
                panelDisabledActualHosts.CssClass = "enablePanel";
            }

            if (_controllerType == HostType.Docker)
            {
                panelDisabledActualHosts.CssClass = "disablePanel";
            }
            else
            {
            
            // Only if there is no controllers in the asset catalog or if user doesn't have permissions
            // we want to disable the actual controller option. even if he could have worked prior to the
            // date of this change.
            if (_actualHostList == null || _actualHostList.Count == 0)
            {
                rdBtnActual.Enabled = false;
            }
            else
            {
                rdBtnActual.Enabled = true;
            }
            }
        }

        private void InitializeHostsCollections()
        {
            _actualHostList = LoadTestObject.HostManager.GetFilteredActualHosts("Controller");          
        }


        /// <summary>
        /// Gets the actual controller that matches the selected grid row
        /// </summary>
        /// <param name="item">Grid row as an indication of controller</param>
        /// <returns>Relevant host object</returns>
        private ActualHost GetActualControllerFromGridRow(GridEditableItem item)
        {
            if (item == null)
            {
                // Prevents a null grid row from reaching GetDataKeyValue.
                throw new ArgumentNullException("item");
            }
            int id = Convert.ToInt32(item.GetDataKeyValue(COLUMN_ID));
            // The cast yields null if the returned host is not an ActualHost.
            return LoadTestObject.HostManager.GetHost(id, HostType.Actual) as ActualHost;

        }

        protected void MarkHostAsDeletedIfNeeded(GridDataItem gridDataItem)
        {
            int hostID = Convert.ToInt32(gridDataItem.GetDataKeyValue(COLUMN_ID));
            // Marks the name cell as deleted when the host manager reports the host as deleted.
            if (LoadTestObject.HostManager.IsHostDeleted(hostID, HostType.Actual))
                gridDataItem.MarkCellValueAsDeleted(COLUMN_NAME);
        }

        protected string GetHostPurpose(object purpose)
        {
            return HostManager.GetHostPurpose(purpose);
        }

        protected void TabManager_TabClick(object sender, RadTabStripEventArgs e)
        {
            //see if elastic button was pressed
           
            if (e.Tab.Index == 1) //elastic
            {
                //uncheck the Actual and Virtual options
                _controllerType = HostType.Docker;
                rdBtnActual.Checked = false;
                rdBtnVirtual.Checked = false;
            }
            else
            {
                // Revert to normal radio options.
                panelDisabledActualHosts.CssClass = "disablePanel";
                // Any other tab reverts to a virtual controller with the host panel greyed out.
                _controllerType = HostType.Virtual;
                rdBtnActual.Checked = false;
                rdBtnVirtual.Checked = true;
            }
        }

        protected void MemoryDropDownChanged(object sender, EventArgs e)
        {
        }
   }

    /// <summary>
    /// Holds the orchestration maxima plus the load test's current CPU and memory limits; a default
    /// instance has all four values null.
    /// </summary>
    public struct Limits
    {
        public int? CPULimit { get; set; }
        public double? MemoryLimit { get; set; }
        public int? CurrentCPULimit { get; set; }
        public double? CurrentMemoryLimit { get; set; }
    }
}
