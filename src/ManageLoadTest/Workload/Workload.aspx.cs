/*
 * Drives the workload page of a load test: it links the groups grid, the workload toolbar, the
 * scheduler control and a script tree, keeps their totals and headers in step, and edits a global
 * list of noise-script URLs through a Telerik grid. Page_Load takes the scheduler data model and
 * graph series from LoadTestObject, attaches handlers to the groups grid, toolbar, presenter and
 * workload-type control, and builds a SchedulerUIAdaptor over this page. OnPreRender runs after
 * the postback events and refreshes totals, the group combo, the scheduler header and graph, the
 * versioning prompts and the noise toolbar. The page implements the scheduler interfaces, so the
 * adaptor and the scheduler controls call back into it for the graph, grid and info controls and
 * for grid messages. Noise URLs are loaded lazily from global entity settings and cached for the
 * request, and each successful add, edit or delete writes the whole list back in serialized form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using IXVEVO.PC.API.Model.REST_Entities.Request;
using IXVEVO.PC.LT.Design.Model.Workload;
using IXVEVO.PC.LT.Design.Presentation.Graph;
using SchedulerUI;
using IXVEVO.PC.LT.Design.Presentation.Workload;
using IXVEVO.PC.LT.Design.Presentation.Scheduler;
using IXVEVO.PC.LT.Design.Presentation.Workload.Api;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.Topology.Model;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.UI;
using IXVEVO.PC.Web.UI.Personalization;
using IXVEVO.PC.Web.UI.TelerikUtils;
using IXVEVO.PC.Web.UI.UserSite;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;
using IXVEVO.PC.Web.UI.UserSite.General;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Workload.Api;
using Telerik.Web.UI;
using SchedulerUI.SchedulerDataModel;
using System.Web;
using System.Linq.Expressions;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.LTOM.Model.Enums;
using System.Collections;
using IXVEVO.PC.PCS.Common;
using IXVEVO.PC.DataProcessor;
using System.Configuration;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Workload
{
    /// <summary>
    /// Page for the workload tab that also serves as the ISchedulerUIManager and ISchedulerHolder
    /// handed to SchedulerUIAdaptor. Client behaviour is driven by startup script blocks that call
    /// functions from the JavaScript files registered in Page_Load.
    /// </summary>
    public class Workload : ManageLoadTestBase, ISchedulerUIManager, ISchedulerHolder
    {
        /// <summary>
        /// Render emits the page only when LoadTestObject.ActiveTab is null or equals this value
        /// exactly, so the comparison is case-sensitive.
        /// </summary>
        private const string WorkloadTabName = "workload";
        private const string SELECT_LEGEND_ROW_FORMAT = "selectRow('{0}_C_{1}')";
        private const string ON_CLICK_ATTRIBUTE = "onclick";
        /// <summary>
        /// Key of the app setting read by IsShowGraphs. When the setting is missing or cannot be
        /// parsed, the threshold is treated as 0 and the graph is always shown.
        /// </summary>
        private const string MIN_GROUP_COUNT_TO_HIDE_SCHEDULE_PREVIEW = "MinGroupCountToHideSchedulePreview";
        /// <summary>
        /// Session key that backs DisplayRowsChanged. Because it lives in session state, the flag
        /// outlasts the request that set it.
        /// </summary>
        private const string DISPLAY_ROWS_CHANGED = "DisplayRowsChanged";

        protected Unit _legendLeftPosition;
        protected Unit _legendTopPosition;

        /// <summary>
        /// Backing field for SchedulerInfoObj, which creates it on first access.
        /// </summary>
        private SchedulerInfoObject _schedulerInfoObj;

        /// <summary>
        /// The protected fields below are tied by ID to controls declared in the page markup. They
        /// are only filled once the page's control tree is built.
        /// </summary>
        protected RadAjaxManager RadAjaxManager1;
        protected UpdatePanel updatePanelWorkLoadTypeLink;
        protected HtmlTable tblUpdatePanelWorkLoadAndController;
        protected HtmlTableCell workloadLabelSection;
        protected Label Label1;
        protected Label lblWorkloadTypeText;
        protected Button btnWorkloadType;
        protected Label Label3;
        protected Label lblControllerText;
        protected Button btnController;
        protected Label Label2;
        protected Label lblTrendingStatus;
        protected Button btnTrending;
        protected WorkloadToolbarTop WorkloadToolBar1;
        protected RadWindow WorkloadTypeDialog;
        protected UpdatePanel updatePanelWorkLoad;
        protected WorkloadType WorkloadCntrl;
        /// <summary>
        /// Holds "1" when the load test already exists or after the workload type has changed in
        /// this page, and "0" otherwise. The client reads it as a string.
        /// </summary>
        protected HiddenField hidToShowWorkloadChangeConfirm;
        protected RadWindow VersioningTestCheckedIn;
        protected UpdatePanel updatePanelVersioning;
        protected Image hlpImg;
        protected Label LabelMessage;
        protected CheckBox CheckBoxDontShow1;
        protected Button ButtonOK;
        protected RadWindow JmeterVuserMessage;
        protected UpdatePanel updatePanel1;
        protected Image Image1;
        protected CheckBox CheckBoxDontShow2;
        protected Button ButtonOK2;
        protected RadWindow EntityLockedMessage;
        protected UpdatePanel updatePanel2;
        protected Label EntityLockedMessageText;
        protected Label EntityLockedUnlockerMessageText;
        protected Button Button1;
        protected RadSplitter MainSplitter;
        protected RadPane WorkLoadPane;
        protected Label groupHeader;
        protected UpdatePanel ToolbarUpdatePanel;
        protected WorkloadToolBar WorkloadToolBar;
        protected Label lblTotalGroupsLabel;
        protected Label lblTotalGroups;
        protected Label lblTotalVusersLabel;
        protected Label lblTotalVusers;
        /// <summary>
        /// Shares its text with lblTotalVusers. UpdateTotalVusers makes exactly one of the two
        /// visible, depending on whether the toolbar's TotalVusers control is enabled.
        /// </summary>
        protected TextBox txtTotalVusers;
        protected RadSplitter RadSplitter1;
        protected RadPane GroupsRadPane;
        protected GroupsGridCntrl Groups;
        protected RadSplitBar RadSplitbar1;
        protected RadPane Radpane2;
        protected UpdatePanel UpdateSchedulerHeader;
        protected Label lblSchedulerName;
        /// <summary>
        /// Shown only for the group scheduler. It is bound to the group list, and its values are
        /// group names.
        /// </summary>
        protected RadComboBox cmbGroups;
        /// <summary>
        /// Shown only for goal-oriented scenarios. Its selected value is the goal type name
        /// returned by GoalType.
        /// </summary>
        protected RadComboBox cmdGoalDefenitions;
        protected Panel SchedulerCollapsiblePanel;
        protected Panel disabledSchedulerPanel;
        protected Label lblSchedulerDisabled;
        protected SchedulerCntrl Scheduler;
        protected RadPane TreePane;
        protected RadSlidingZone TreeSlidingZone;
        protected RadSlidingPane TreeSlidingPane;
        protected RadTabStrip TabManager;
        protected RadMultiPage RadMultiPage1;
        protected RadPageView ScriptsPageView;
        protected EntityTreeControl _uiScriptsTreeSelectionControl;
        protected RadPageView NoisePageView;
        protected UpdatePanel UpdatePanelTreeToolbar;
        protected Label lblErrMsg;
        protected RadToolBar treeSelectionToolbar;
        protected RadToolBarButton toolApplySelection;
        protected RadToolBarButton toolNew;
        protected RadToolBarButton toolEdit;
        protected RadToolBarButton toolDelete;
        protected RadToolBarButton toolRefresh;
        /// <summary>
        /// Grid of noise-script URLs. Each row wraps one string, and the row's "Name" field and
        /// data key hold that string.
        /// </summary>
        protected RadGrid NoiseGrid;
        protected Button btnWorkloadScreenResized;
        protected Button doRefresh;
        protected Button btnRefreshController;
        protected Button btnRefreshTrendStatus;
        protected AjaxControlToolkit.ModalPopupExtender MPEOptions;
        protected Panel PanelOptions;
        protected UpdatePanel updatePanelOptions;
        protected Button btnDuplicateSchedulerSettingRefresh;
        protected SchedulerOptionsCntrl SchedulerOptionsPopup;
        protected Button btnOptionsMPE;
        protected RadWindowManager GroupsSchedularWindowManager;
        protected RadWindowManager RadWindowManager1;
        protected RadWindow ErrorWnd;
        protected RadWindow ServicesSimulationWnd;
        /// <summary>
        /// "1" or "0", taken from LocationManager.IsNetworkVirtualizationInstalled on the first
        /// load only.
        /// </summary>
        protected HiddenField hidIsNetworkVirtInstalled;
        protected HiddenField workloadTypeHiddenValue;
        protected Button DummyButton;

        /// <summary>
        /// Gives the interface methods and the event handlers one typed way to reach the scheduler
        /// control.
        /// </summary>
        public SchedulerCntrl SchedulerControl
        {
            get { return Scheduler; }
        }

        public GroupsGridCntrl GroupsControl
        {
            get { return Groups; }
        }

        /// <summary>
        /// Refreshed in Page_Load on every request from
        /// LoadTestObject.Scheduler.PCSchedulerDataModel. Page_Load also subscribes to its
        /// SynchronizeVusersNumber event and hands it to the adaptor.
        /// </summary>
        private SchedulerUI.SchedulerDataModel.LTSchedulerData m_LTSchedulerData;

        private bool IsEnabledScheduler
        {
            get { return LoadTestObject.Scheduler.IsEnabledScheduler; }
        }
        /// <summary>
        /// True only when the active manual scheduler type is Group. Global and any other type give
        /// false.
        /// </summary>
        private bool IsGroupScheduler
        {
            get { return LoadTestObject.Scheduler.PCSchedulerDataModel.ActiveManualSchedulerType == SchedulerUI.SchedulerDataModel.ManualSchedulerType.Group; }
        }
        /// <summary>
        /// Read from the scenario's goal-oriented flag rather than from the scheduler type, so it
        /// can be true together with IsGroupScheduler. UpdateSchedulerName checks the group case
        /// first.
        /// </summary>
        private bool IsGoalScheduler
        {
            get
            {
                return LoadTestObject.IsGoalOrientedScenario;
            }
        }
        /// <summary>
        /// Decides whether the scheduler preview graph is shown. The graph is shown when the
        /// threshold is 0, when the scheduler type is Global, or for the Group type when the group
        /// count is at most the threshold. For example, with a threshold of 10, 10 groups show the
        /// graph and 11 hide it. With a nonzero threshold, any type other than Global or Group
        /// hides it.
        /// </summary>
        private bool IsShowGraphs
        {
            get
            {
                uint minGroupCountToHideSchedulePreview;
                int groupsCount = LoadTestObject.Scheduler.PCSchedulerDataModel.Groups.Count;
                SchedulerUI.SchedulerDataModel.ManualSchedulerType schedulerType = LoadTestObject.Scheduler.PCSchedulerDataModel.ActiveManualSchedulerType;
                // A negative or non-numeric setting also fails uint.TryParse and ends up as 0,
                // which means the graph is always shown.
                if (!uint.TryParse(ConfigurationManager.AppSettings[MIN_GROUP_COUNT_TO_HIDE_SCHEDULE_PREVIEW], out minGroupCountToHideSchedulePreview))
                {
                    minGroupCountToHideSchedulePreview = 0;
                }

                return (minGroupCountToHideSchedulePreview == 0 ||
                        schedulerType == SchedulerUI.SchedulerDataModel.ManualSchedulerType.Global ||
                        (
                         schedulerType == SchedulerUI.SchedulerDataModel.ManualSchedulerType.Group
                         && (!(groupsCount > minGroupCountToHideSchedulePreview))
                        )
                    );
            }
        }

        /// <summary>
        /// Builds a fresh GoalScheduler on each read, fills it from LoadTestObject, and returns the
        /// goal type's enum name. RefreshSchedulerTab uses that name as the goal combo's selected
        /// value.
        /// </summary>
        private string GoalType
        {
            get
            {
                var goSScheduler = new GoalScheduler();
                GOSSchedulerXMLGeneration.GetGOSScheduler(goSScheduler, LoadTestObject);
                return goSScheduler.GoalType.ToString();
            }
        }

        /// <summary>
        /// May be null. FillSchedulerHeaderGroupList checks for null before using it.
        /// </summary>
        private SchedulerUI.SchedulerDataModel.Group SchedulerActiveGroup
        {
            get { return LoadTestObject.Scheduler.PCSchedulerDataModel.Groups.ActiveGroup; }
        }

        /// <summary>
        /// Looks up a local resource whose key is the controller's name. When an entry exists, its
        /// translated text is returned; otherwise the raw controller name is shown as is.
        /// </summary>
        protected string ControllerName
        {
            get
            {

                if (GetLocalResourceObject(LoadTestObject.LT.Controller.Name) != null)
                {
                    return GetLocalResourceObject(LoadTestObject.LT.Controller.Name).ToString();
                }
                else
                {
                    return LoadTestObject.LT.Controller.Name;
                }
            }
        }

        /// <summary>
        /// Shows "no report selected" when the report list loads but contains no report whose ID
        /// matches the test's trending ReportId. In every other case it shows Automatic or Off from
        /// AutomaticTrendingSettings.Enabled, and that includes a null report list.
        /// </summary>
        protected string TrendingStatus
        {
            get
            {
                string returnValue = string.Empty;
                var reports = IXVEVO.PC.Trending.Business.ReportManagement.ReportsManager.GetReports();
                if (reports != null && reports.FirstOrDefault(r => r.ID == LoadTestObject.LT.AutomaticTrendingSettings.ReportId) == null)
                {
                    returnValue = string.Format("{0}", GetLocalResourceObject("TrendingStatusNoReportSelected").ToString());
                }
                else
                {
                    returnValue = LoadTestObject.LT.AutomaticTrendingSettings.Enabled ? GetLocalResourceObject("TrendingStatusAutomatic").ToString() : GetLocalResourceObject("TrendingStatusOff").ToString();
                }

                return returnValue;
            }
        }
        /// <summary>
        /// Rebuilt in both Page_Load and OnPreRender. Both times it wraps this page and the current
        /// scheduler data model.
        /// </summary>
        private SchedulerUIAdaptor m_schedAdaptor;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Attached in OnInit so the link between the script tree and the groups grid exists
            // before postback events fire.
            _uiScriptsTreeSelectionControl.EntitySelectionApplied += new EventHandler<Controls.EntitySelectionAppliedEventArgs>(Groups.OnScriptEntitySelectionApplied);
        }

        /// <summary>
        /// Graph series of the test's scheduler. Page_Load sets it, and
        /// GraphLegendSeries_CheckedChanged reads it to toggle a series.
        /// </summary>
        private IXVEVO.PC.Web.LoadTest.SchedulerGraphSeries m_schedulerGraphSeries;
        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "EntityTreeControl.js", ResolveUrl("~/ManageLoadTest/Controls/EntityTreeControl.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "Workload.aspx.js", ResolveUrl("~/ManageLoadTest/Workload/Workload.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "EntityTreeSelectionAjaxTemplateJs", ResolveUrl("~/Templates/EntityTreeSelectionAjaxTemplate.Master.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "Versioning.js", ResolveUrl("~/ManageLoadTest/Versioning.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "WindowOperations.js", ResolveUrl("~/JS/WindowOperations.js"));

            PageHeaderManager.RegisterJavascriptInclude(this, "highcharts", ResolveUrl("~/Js/highcharts.js"));
            // Clears a client-side flag that the tree scripts read when the tree pane expands.
            ScriptManager.RegisterStartupScript(Page, GetType(), Guid.NewGuid().ToString(), "updateTreeHeightOnExpand = false;", true);

            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadSplitter));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadWindow));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolTip));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar), Skins.Ltv);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar), Skins.Ops);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTreeView), Skins.Ops);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadPanelBar), Skins.Ltv);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTabStrip));

            PageHeaderManager.RegisterStylesheetLink(this, "WorkLoad.css", ResolveUrl("~/ManageLoadTest/Workload/WorkLoad.css"), true);
            //Blue line appears in Load Tests when the win screen resolution is changed, this line added to shrink down the page so the scroll wont appear
            CurrentMaster.Body.Style.Add("margin-left", "10px");
            CurrentMaster.Body.Style.Add("margin-top", "0px");

            m_schedulerGraphSeries = LoadTestObject.Scheduler.GraphSeries;
            m_LTSchedulerData = LoadTestObject.Scheduler.PCSchedulerDataModel;

            // The page object is new on each request, so this handler has to be attached every
            // time the model is fetched.
            m_LTSchedulerData.SynchronizeVusersNumber += m_LTSchedulerData_SynchronizeVusersNumber;

            // Controller, trending and installation labels are only set on the first GET. After
            // that, the dedicated refresh buttons keep them current.
            if (!IsPostBack)
            {
                UpdateIsEnabledSchedulerFrame();
                lblControllerText.Text = ControllerName;
                lblTrendingStatus.Text = TrendingStatus;

                hidIsNetworkVirtInstalled.Value = PC.Web.LoadTest.LocationManager.IsNetworkVirtualizationInstalled ? "1" : "0";
                hidToShowWorkloadChangeConfirm.Value = LoadTestObject.LT.IsLTExists ? "1" : "0";
                // Resets the host distribution mode to Auto each time the page is first loaded.
                GetPresenter(LoadTestObject.LoadTestID).GetToolbarPresenter().UpdateDistributionMode(HostDistributionModes.Auto);
            }

            // These handlers are attached on every request. The presenter's OnToolbarDataChanged
            // subscription just below is removed again in OnPreRenderComplete.
            GroupsControl.GroupsAdded += OnGroupsAddition;
            GroupsControl.SelectedGroupChanged += OnSelectedGroupChanged;
            WorkloadToolBar.GroupsDeleted += OnGroupsDeletion;

            ((IToolbarPresenter)Presenter).OnToolbarDataChanged += OnToolbarDataChanged;
            Scheduler.SechudulerGraphCntrl.OnGraphSeriesCleared += new EventHandler<EventArgs>(SchedulerGraphCntrl_OnGraphSeriesCleared);
            WorkloadCntrl.OnWorkloadChanged += new EventHandler<EventArgs>(WorkloadCntrl_OnWorkloadChanged);

            // The adaptor is built after m_LTSchedulerData is assigned, so it sees the model for
            // this request.
            m_schedAdaptor = new SchedulerUIAdaptor(this) { LTSchedulerData = m_LTSchedulerData };
        }

        /// <summary>
        /// Runs after the postback event handlers, so everything computed here reflects changes
        /// those handlers made to the test. The order is totals, then the group combo, then the
        /// scheduler header and graph, then the workload label, versioning, client prompts and the
        /// noise toolbar.
        /// </summary>
        protected override void  OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Also calls updateRelevantPanels, so the toolbar, groups grid and scheduler panels
            // are refreshed on every render.
            UpdateTotalVusers();

            FillSchedulerHeaderGroupList();
            RefreshSchedulerTab();

            if (!IsPostBack)
            {
                if (LoadTestObject.IsGoalOrientedScenario)
                {
                    // A goal-oriented scenario is passed as GoalOriented, and any other scenario
                    // passes the workload control's current type. In both cases the label text
                    // comes from the workload presenter.
                    RefreshWorkloadTypeDisplay(IXVEVO.PC.LT.Design.Model.Workload.WorkloadTypes.GoalOriented);
                    
                }
                else
                {
                    RefreshWorkloadTypeDisplay(WorkloadCntrl.Workload);
                }                
            }

            m_schedAdaptor = new SchedulerUIAdaptor(this) { LTSchedulerData = m_LTSchedulerData };            

            #region Versioning

            // True when the test is under version control and not checked out. That state triggers
            // the checked-in prompts below.
            var isVersioned = VcHelper.IsVersioned(LoadTestObject.LT) &&
                             !VcHelper.IsCheckedOut(LoadTestObject.LT);


            if (!IsPostBack & isVersioned)
            {
                // The setting holds the "don't show" choice that PersistData stores from
                // CheckBoxDontShow1. While it is unset, the client is told to show the versioning
                // prompt at start.
                if (!PersistentHelper.GetPresenterSettings(PersistencyKeys.ConfirmVersioning, LoadTestObject.LT.ID))
                {
                    ScriptManager.RegisterClientScriptBlock(Page, GetType(), Guid.NewGuid().ToString(),
                        "RefreshWorkloadOnStart(true);", true);
                }
                else
                {
                    ScriptManager.RegisterClientScriptBlock(Page, GetType(), Guid.NewGuid().ToString(),
                        "RefreshWorkloadOnStart(false);", true);
                }
                // Marks the parent frame's workload element, so other client code can see that the
                // test is versioned and checked in.
                ScriptManager.RegisterClientScriptBlock(Page, GetType(), Guid.NewGuid().ToString(),
                                                                        "parent.document.getElementById('workload').isVersionedAndCheckedIn = true;", true);
            }

            // The client posts a request for the overlay as "showVersionOverlay:true". Splitting
            // on ':' gives the command name followed by a boolean, and only a true value registers
            // the overlay script.
            string param = Request.Form["__EVENTARGUMENT"];

            if (param != null)
            {
                string[] funcArgs = param.Split(':');                
                if (funcArgs.Length > 0 && funcArgs[0] == "showVersionOverlay")
                {
                    if (bool.Parse(funcArgs[1]))
                    {
                        //display version checked in overlay
                        ScriptManager.RegisterClientScriptBlock(Page, GetType(), Guid.NewGuid().ToString(),
                            "parent.document.getElementById('workload').isVersionCheckedIn = true; " +
                            "confirmVersionCheckedIn();", true);
                    }
                }                
            }

            #endregion
            
            // The first GET of a test that does not exist yet only sets the flag. On the next
            // postback, if the test still does not exist and is not checked in, the workload-type
            // dialog opens once and the flag is cleared.
            if (!IsPostBack && !LoadTestObject.LT.IsLTExists)
            {
                ViewState["ToShowWorkloadType"] = true;
            }
            else if (!LoadTestObject.LT.IsLTExists && !isVersioned && ViewState["ToShowWorkloadType"] != null && Convert.ToBoolean(ViewState["ToShowWorkloadType"]))
            {
                ViewState["ToShowWorkloadType"] = false;
                ScriptManager.RegisterClientScriptBlock(Page, GetType(), Guid.NewGuid().ToString(),
                                                                        "showWorkLoadTypeHandler();",
                                                                        true);
            }

            // A new test with no groups starts with the client's script tree pane docked.
            if (!IsPostBack && LoadTestObject.LT.Groups.Count == 0 && !isVersioned)
            {
                ScriptManager.RegisterClientScriptBlock(Page, GetType(), Guid.NewGuid().ToString(),
                                                       "$(function(){workloadDockTreePane = true;});",
                                                       true);
            }

            // Runs last, because it reads grid edit state and NoiseCurrError, which the earlier
            // postback handlers may have set.
            UpdateNoiseToolbar();
        }

        /// <summary>
        /// These three controls are passed to the base page's disable handling. ExcludeFromDisable
        /// keeps the versioning window out of that handling.
        /// </summary>
        protected override IEnumerable<Control> ControlsToDisable
        {
            get
            {
                return new Control[]
                {
                    tblUpdatePanelWorkLoadAndController,
                    SchedulerOptionsPopup,
                    ServicesSimulationWnd
                };
            }
        }

        /// <summary>
        /// When another tab is active, nothing from this page is written to the response. For
        /// example, an ActiveTab of "groups" produces empty output.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            if (LoadTestObject.ActiveTab != null)
            {
                if (LoadTestObject.ActiveTab.Equals(WorkloadTabName))
                {
                    base.Render(writer);
                }
            }
            else
            {
                base.Render(writer);
            }
        }
        /// <summary>
        /// Detaching here pairs with the subscription made in Page_Load. Removal works with a new
        /// delegate instance because delegates with the same target and method compare equal.
        /// </summary>
        protected override void OnPreRenderComplete(EventArgs e)
        {
            base.OnPreRenderComplete(e);

            if (Presenter != null)
            {
                ((IToolbarPresenter)Presenter).OnToolbarDataChanged -= new EventHandler<EventArgs>(OnToolbarDataChanged);
            }
            else
            {
                _logger.Error("ToolbarPresenter is null for workload page");
            }
        }

        /// <summary>
        /// Updates only the header update panel, so the new controller name shows after a partial
        /// postback.
        /// </summary>
        protected void btnRefreshController_Click(object sender, EventArgs e)
        {
            lblControllerText.Text = ControllerName;
            updatePanelWorkLoadTypeLink.Update();
        }

        protected void btnRefreshTrendStatus_Click(object sender, EventArgs e)
        {
            lblTrendingStatus.Text = TrendingStatus;
            updatePanelWorkLoadTypeLink.Update();
        }

        #region UI scheduler methods

        const string NUMBER_MODE = "NUMBER_MODE";
        /// <summary>
        /// Resource keys that UpdateSchedulerName passes to Translate for the scheduler header
        /// label.
        /// </summary>
        const string GROUP_SCHEDULER = "GROUP_SCHEDULER";
        const string GOAL_DEFINITION_FOR = "GOAL_DEFINITION_FOR";
        const string GLOBAL_SCHEDULER = "GLOBAL_SCHEDULER";

        /// <summary>
        /// Each event starts with a no-op delegate, so raising it never finds a null invocation
        /// list. The out-parameter defaults give 0 seconds and ByIterationCount when nothing else
        /// is subscribed.
        /// </summary>
        public event GetGroupRunTimeDlg GetGroupRunTime =
           delegate(string groupname, out int seconds)
           {
               seconds = 0;
           };
        public event GetRunModeDefaultTypeDlg GetRunModeDefaultType =
          delegate(out DurationMode durationmode)
          {
              durationmode = DurationMode.ByIterationCount;
          };
        public event GetScenarioRunTimeDlg GetScenarioRunTime =
          delegate(out int seconds)
          {
              seconds = 0;
          };
        public event GroupVusersAmountChangedDlg GroupVusersAmountChanged =
          delegate(string groupname, int vusersAmounnt)
          {
          };
        public event ManualSchedulerTypeChangedDlg ManualSchedulerTypeChanged =
          delegate(ManualSchedulerType schedulerType)
          {
          };
        public event PauseSchedulerDlg PauseScheduler = delegate() { };
        public event ResumeSchedulerDlg ResumeScheduler = delegate() { };
        public event SchedulerClassicModeChangedDlg SchedulerClassicModeChanged =
          delegate(bool isClassic) { };
        public event SchedulerDataChangedDlg SchedulerDataChanged = delegate() { };
        public event SchedulerGroupSelectionChangedDlg SchedulerGroupSelectionChanged =
          delegate(string selectedGroup) { };
        public event SchedulerStartTimeChangedDlg SchedulerStartTimeChanged =
          delegate(StartModeType startMode, int delayInSeconds, DateTime schedulerStartTime) { };
        public event TotalVusersAmountChangedDlg TotalVusersAmountChanged =
          delegate(int totalVusersAmount) { };

        /// <summary>
        /// Always reports true, and assignments are ignored.
        /// </summary>
        public bool EnableScheduleByGroup
        {
            get { return true; }
            set { }
        }

        public void EndUpdateGroupsOrder()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Returns null when IsShowGraphs is false, so callers must handle a missing graph control.
        /// </summary>
        public ISchedulerGraphControl GetSchedulerGraphControl()
        {
            return (IsShowGraphs) ? Scheduler.SechudulerGraphCntrl : null;
        }

        public ISchedulerGridControl GetSchedulerGridControl()
        {
            return Scheduler.SchedulerGridCntrl;
        }

        public ISchedulerInfoControl GetSchedulerInfoControl()
        {
            return SchedulerInfoObj;
        }


        public void GroupAdded(string groupName, int vusersCount, bool bisEnabled)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void GroupDeleted(string groupName)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void GroupDisabled(string groupName)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void GroupEnabled(string groupName, int vusersCount)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void GroupRenamed(string oldGroupName, string newGroupName)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void GroupSelectionChanged(string selectedGroupName)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void GroupVusersQuantityChanged(string groupName, int vusersCount)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool IsGroupUntilCompletion(string groupName)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool IsScenarioUntilCompletion()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool IsSchedulerByGroups
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public void OnActiveGroupChanged(object sender, ActiveGroupChangedEventArgs e) { }

        public void OnManualSchedulerTypeChanged(object sender, ManualSchedulerEventArgs e) { }

        public void RaiseClassicModeChanged(bool isClassic) { }

        public void RaiseGetGroupRunTime(string groupName, out int seconds)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public DurationMode RaiseGetRunModeDefaultType()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void RaiseGetScenarioRunTime(out int seconds)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Raises the event directly. The default no-op delegate guarantees there is always a
        /// target.
        /// </summary>
        public void RaiseGroupVusersAmountChanged(string groupName, int vusersAmounnt)
        {
            GroupVusersAmountChanged(groupName, vusersAmounnt);
        }
        public void RaiseManualSchedulerTypeChanged(ManualSchedulerType schedulerType)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void RaisePauseScheduler()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void RaiseResumeScheduler()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public string LoadUIText()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public string DurationUIText()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public string SchedulerName()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void RaiseSchedulerDataChanged()
        { }

        public void RaiseSchedulerStartTimeChanged(StartModeType startMode, int delayInSeconds, DateTime schedulerStartTime)
        {

        }

        public void RaiseTotalVusersAmountChanged(int totalVusersAmount) { }

        public string SchedulerData
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public void SchedulerPaused() { }

        public void SchedulerResumed()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void SchedulerStarted()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void SchedulerStopped()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void SetNextGroupInOrder(string groupName)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void StartUpdateGroupsOrder()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool Enabled { get; set; }

        /// <summary>
        /// Sets the messages and then refreshes the grid's update panel, so they appear on a
        /// partial postback.
        /// </summary>
        public void UpdateGridTextMessages(ActionOperationStatus actionOperationStatus)
        {
            Scheduler.UpdateGridTextMessages(actionOperationStatus);
            Scheduler.RefreshUpdatePanelGrid();
        }

        public void ClearGridErrorMessage()
        {
            Scheduler.ClearGridErrorMessage();
        }

        public void ChangeListActionContainerSize()
        {
            Scheduler.SchedulerGridCntrl.ChangeListActionContainerSize();
        }

        /// <summary>
        /// Toggles the header combos for the current scheduler type and, for the group scheduler,
        /// selects the active group. The header label text is then taken from the scheduler type.
        /// </summary>
        public void UpdateSchedulerName(string name)
        {
            cmbGroups.Visible = IsGroupScheduler;
            cmdGoalDefenitions.Visible = IsGoalScheduler;

            if (IsGroupScheduler)
            {
                cmbGroups.SelectedValue = SchedulerActiveGroup.GroupName;
            }
            UpdateSchedulerName();
        }

        /// <summary>
        /// Checks in order: the group scheduler first, then goal-oriented, then global as the
        /// fallback.
        /// </summary>
        private void UpdateSchedulerName()
        {
            if (IsGroupScheduler)
            {
                lblSchedulerName.Text = Translate(GROUP_SCHEDULER);
            }
            else if (IsGoalScheduler)
            {
                lblSchedulerName.Text = Translate(GOAL_DEFINITION_FOR);
            }
            else
            {
                lblSchedulerName.Text = Translate(GLOBAL_SCHEDULER);
            }
        }

        public void UpdateGraphActionButtons(bool isDeleteEnabled, bool isSplitEnabled)
        {
            SchedulerControl.SechudulerGraphCntrl.SetActionButtonsStatus(isDeleteEnabled, isSplitEnabled);
        }

        public void UpdateSchedulerPanel(bool enabled)
        {
            SchedulerControl.SetSchedulerGridPanelEnable(enabled);
        }

        /// <summary>
        /// Created once per page instance and returned by GetSchedulerInfoControl.
        /// </summary>
        public SchedulerInfoObject SchedulerInfoObj
        {
            get
            {
                if (_schedulerInfoObj == null)
                {
                    _schedulerInfoObj = new SchedulerInfoObject();
                }
                return _schedulerInfoObj;
            }
        }

        /// <summary>
        /// Static page method called from the client with the graph's measured size. Values are
        /// parsed as double, converted to whole numbers and stored in session. For example, "412.7"
        /// becomes 413. A value that fails to parse is caught and logged, and the session values
        /// stay as they were.
        /// </summary>
        [WebMethod]
        public static void SetGraphSize(string graphWidth, string graphHeight)
        {
            try
            {
                HttpContext.Current.Session["graphWidth"] = Convert.ToInt32(double.Parse(graphWidth));
                HttpContext.Current.Session["graphHeight"] = Convert.ToInt32(double.Parse(graphHeight));
                _logger.Info(string.Format("Set new size values for graph: graphWidth[{0}],graphHeight[{1}]", graphWidth, graphHeight));
            }
            catch (Exception ex)
            {
                _logger.Error("Error trying to set graph size, Scheduler UI may be corrapted", ex);
            }
        }

        #endregion

        #region Graph Members

        public void addGraphLegendItem(IXVEVO.PC.Web.LoadTest.OneSeriesProps seriesProps)
        {
        }

        #endregion

        #region Toolbar and groups events

        /// <summary>
        /// Called through the presenter during the request. It refreshes the toolbar, its update
        /// panel and the vuser and group totals.
        /// </summary>
        public void OnToolbarDataChanged(object sender, EventArgs e)
        {
            WorkloadToolBar.UpdateToolbar();
            ToolbarUpdatePanel.Update();
            UpdateTotalVusers();
        }

        /// <summary>
        /// A null or empty list does nothing. The JMeter notice shows only when at least one added
        /// group has ProtocolType "JMETER" and the user has not saved the "don't show" choice for
        /// this test.
        /// </summary>
        private void OnGroupsAddition(object sender, GroupsGridGroupsAddedEventArgs e)
        {
            if (e.Groups != null && e.Groups.Count > 0)
            {
                if (e.Groups.Any(g => g.ProtocolType == "JMETER") &&
                    !PersistentHelper.GetPresenterSettings(PersistencyKeys.ConfirmJmeterVuserMessge, LoadTestObject.LT.ID))
                {
                    ScriptManager.RegisterStartupScript(Page, GetType(), Guid.NewGuid().ToString(), "showJmeterVuserMessage();", true);
                }
                Scheduler.ClearGridErrorMessage();
            }
        }

        /// <summary>
        /// Clears the scheduler grid's error first, so any message raised during deletion is not
        /// wiped afterwards.
        /// </summary>
        public void OnGroupsDeletion(object sender, EventArgs e)
        {
            Scheduler.ClearGridErrorMessage();
            GroupsControl.DeleteGroups();
        }

        private void OnSelectedGroupChanged(object sender, EventArgs e)
        {
            Scheduler.ClearGridErrorMessage();
        }

        #endregion

        #region UI scheduler events

        /// <summary>
        /// When the test is scheduled by scenario, a single script can change several groups, so
        /// every group's count is copied from GroupsData into the scheduler model. Otherwise only
        /// the group named in the event gets the event's amount.
        /// </summary>
        void m_LTSchedulerData_SynchronizeVusersNumber(object sender, SchedulerUI.SchedulerDataModel.SynchronizeVusersNumberEventArgs e)
        {
            //update the groups grid cells because more than one group can be effected by a script
            if (LoadTestObject.Scheduler.IsScheduledByScenario())
            {
                foreach (var group in (LoadTestObject.GroupsData).Groups)
                {
                    m_LTSchedulerData.Groups.ChangeGroupVusersQuantity(group.Name, group.VUsersNumber);
                }
            }
            else
            {
                m_LTSchedulerData.Groups.ChangeGroupVusersQuantity(e.Group.GroupName, e.VusersAmount);
            }
        }

        /// <summary>
        /// Uses the item text as the group name. The combo's text and value both come from the same
        /// group field.
        /// </summary>
        protected void cmbGroups_SelectedIndexChanged(object o, RadComboBoxSelectedIndexChangedEventArgs e)
        {
            Presenter.GetSchedulerPresenter().SetActiveGroup(e.Text);
            SchedulerControl.UpdateGridAndGraphPanels();
        }

        /// <summary>
        /// Finds the series by the checkbox's "SeriesName" attribute and flips its visibility in
        /// the model, ignoring the checkbox state. It then raises SchedulerDataChanged, so
        /// listeners redraw the graph.
        /// </summary>
        protected void GraphLegendSeries_CheckedChanged(object sender, EventArgs e)
        {
            string seriesName = ((CheckBox)sender).Attributes["SeriesName"];
            IXVEVO.PC.Web.LoadTest.OneSeriesProps seriesProps
                = m_schedulerGraphSeries.GetOneSeriesProps(seriesName);
            seriesProps.IsVisible = !seriesProps.IsVisible;

            m_LTSchedulerData.RaiseSchedulerDataChanged(this, new DataChangedEventArgs(m_LTSchedulerData));
        }

        protected void SchedulerGraphCntrl_OnGraphSeriesCleared(object sender, EventArgs e)
        {
        }

        #endregion

        #region Aux EventHandlers

        /// <summary>
        /// Sets the flag the client reads before confirming a workload change, then refreshes the
        /// workload-type label.
        /// </summary>
        void WorkloadCntrl_OnWorkloadChanged(object sender, EventArgs e)
        {
            hidToShowWorkloadChangeConfirm.Value = "1";
            RefreshWorkloadTypeDisplay(WorkloadCntrl.Workload);
        }

        #endregion

        #region Aux methods

        /// <summary>
        /// The label text always comes from the workload presenter. The explicit Update is needed
        /// because the label sits in a conditional update panel.
        /// </summary>
        private void RefreshWorkloadTypeDisplay(Enum workloadType)
        {
            lblWorkloadTypeText.Text = Presenter.GetWorkloadPresenter().GetWorkload();
            updatePanelWorkLoadTypeLink.Update();
        }
        /// <summary>
        /// When the scheduler is disabled, only the header name changes. For a goal-oriented
        /// scenario, it selects the goal type, redraws the graph, hides the first header cell and
        /// switches the client to the goal view, then stops. When graphs are hidden, only the
        /// panels refresh. Otherwise the graph is shown and redrawn, and the header cell is
        /// restored.
        /// </summary>
        private void RefreshSchedulerTab()
        {
            UpdateSchedulerName();

            if (IsEnabledScheduler)
            {
                cmbGroups.Visible = IsGroupScheduler;
                cmdGoalDefenitions.Visible = IsGoalScheduler;

                if (IsGoalScheduler)
                {
                    cmdGoalDefenitions.SelectedValue = GoalType;
                    SchedulerControl.SechudulerGraphCntrl.RefreshGraph();
                    this.Label1.Visible = false;
                    // Hides the first header cell for goal-oriented tests. The graph branch below
                    // sets its display back to an empty value so it reappears.
                    this.tblUpdatePanelWorkLoadAndController.Rows[0].Cells[0].Style.Add("display","none");
                    // Change view when goal oriented 
                    ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), "setGOSView();", true);
                    return;
                }

                if (!IsShowGraphs)
                {
                    ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), "hideSchedulerGraph();", true);
                    SchedulerControl.UpdateGridAndGraphPanels();
                    return;
                }
                ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), "showSchedulerGraph();", true);

                this.tblUpdatePanelWorkLoadAndController.Rows[0].Cells[0].Style.Add("display", "");
                SchedulerControl.SechudulerGraphCntrl.RefreshGraph();
                SchedulerControl.UpdateGridAndGraphPanels();
            }
        }
        /// <summary>
        /// Runs only on the first load. The client handler and the server-side grid panel both
        /// follow LoadTestObject.Scheduler.IsEnabledScheduler.
        /// </summary>
        private void UpdateIsEnabledSchedulerFrame()
        {
            ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), "handlerEnableScheduler();", true);
            SchedulerControl.SetSchedulerGridPanelEnable(LoadTestObject.Scheduler.IsEnabledScheduler);
            
        }
        /// <summary>
        /// Binds only when the group scheduler is active and a group is selected. Value and text
        /// both use the ColumnId.Id field, so selecting by the active group's name matches an item.
        /// </summary>
        private void FillSchedulerHeaderGroupList()
        {
            if (IsGroupScheduler && SchedulerActiveGroup != null)
            {
                cmbGroups.DataSource = Presenter.GetGroupsPresenter().GetGroups();
                cmbGroups.DataValueField = ColumnId.Id.ToString();
                cmbGroups.DataTextField = ColumnId.Id.ToString();
                cmbGroups.DataBind();

                cmbGroups.SelectedValue = SchedulerActiveGroup.GroupName;
            }
        }

        /// <summary>
        /// Both the textbox and the label get the presenter's vuser total. The editable textbox is
        /// shown only when the toolbar's TotalVusers control is enabled. The group count comes from
        /// the scheduler model.
        /// </summary>
        private void UpdateTotalVusers()
        {
            var totalVusersControl = Presenter.GetToolbarPresenter().GetControls()[ControlId.TotalVusers];
            txtTotalVusers.Text = lblTotalVusers.Text = Presenter.GetToolbarPresenter().GetVUsersNumber().ToString();
            txtTotalVusers.Visible = totalVusersControl.Enable;
            lblTotalVusers.Visible = !totalVusersControl.Enable;
            lblTotalGroups.Text = LoadTestObject.Scheduler.PCSchedulerDataModel.Groups.Count.ToString();
            updateRelevantPanels();
        }
        #endregion

        /// <summary>
        /// Text that is not numeric or lies outside the int range, such as "3000000000", is only
        /// logged and changes nothing. A valid number goes to the toolbar presenter and is then
        /// reported through UIHelper.UpdateWasMade.
        /// </summary>
        protected void txtTotalVusers_TextChanged(object sender, EventArgs e)
        {
            int totalVusers;
            if (int.TryParse(((TextBox)sender).Text, out totalVusers))
            {
                Presenter.GetToolbarPresenter().UpdateTotalVusers(totalVusers);
                UIHelper.UpdateWasMade(this);
            }
            else
            {
                _logger.Error("txtTotalVusers_TextChanged - non numberic value in vusers field, or value too large (int32)");
            }
        }

        protected void ButtonOK_Click(object sender, EventArgs e)
        {
            PersistData();
        }

        /// <summary>
        /// Stores both checkbox states as "True" or "False" under the current test's ID.
        /// GetPresenterSettings reads them back to decide whether the versioning and JMeter prompts
        /// are shown.
        /// </summary>
        private void PersistData()
        {
            // Persist the do not show value
            PersistentHelper.PersistPresenterSettings(this.CheckBoxDontShow1.Checked.ToString(),
                                                          PersistencyKeys.ConfirmVersioning,
                                                          LoadTestObject.LT.ID);

            PersistentHelper.PersistPresenterSettings(this.CheckBoxDontShow2.Checked.ToString(),
                                                         PersistencyKeys.ConfirmJmeterVuserMessge,
                                                         LoadTestObject.LT.ID);
        }

        /// <summary>
        /// Static logger declared with "new", so this class and its static web method write under
        /// the Workload type.
        /// </summary>
        private static readonly new IXVEVO.LT.Logger.ILTLogger _logger = LTLogger.GetLogger(typeof(Workload));

        /// <summary>
        /// The versioning window stays usable when the base page disables controls, so its prompt
        /// can still be dismissed.
        /// </summary>
        protected override bool ExcludeFromDisable(Control control)
        {
            string id = control.ID;
            if (id == "VersioningTestCheckedIn") return true;
            return base.ExcludeFromDisable(control);

        }

        protected void doRefresh_Click(object sender, EventArgs e)
        {
            // The following emulated the minimal update of updatePanelWorkloadTypeLink that we need since the tootlip is
            // an inner control

            // There's a bug with rad tooltip in IE, updatePanelGroupsAnalysisTooltip.Update() doesn't work for a tooltip inside another updatepanel
            // So we need to emulate it with the code below            
            updateRelevantPanels();
        }
        /// <summary>
        /// Refreshes the toolbar, groups grid and scheduler panels together. OnPreRender, doRefresh
        /// and resize clicks all rely on this one routine.
        /// </summary>
        protected void updateRelevantPanels()
        {
            ToolbarUpdatePanel.Update();
            Groups.UpdateGridPanel();
            Scheduler.UpdateGridAndGraphPanels();
        }

        protected void btnWorkloadScreenResized_Click(object sender, EventArgs e)
        {
            updateRelevantPanels();
        }

        #region ISchedulerUIManager Members

        /// <summary>
        /// Explicit interface implementation with its own auto-property. Callers through
        /// ISchedulerUIManager read and write this value, not the public IsSchedulerByGroups
        /// member.
        /// </summary>
        bool ISchedulerUIManager.IsSchedulerByGroups
        {
            get; set;
        }
        
        #region Duplicate Setting

        protected void btnDuplicateSchedulerSettingRefresh_OnClick(object sender, EventArgs e)
        {
            SchedulerControl.SchedulerGridCntrl.DuplicateSchedulerSettingRefresh();
        }

        #endregion Duplicate Setting

        #endregion

        /// <summary>
        /// Dispatches on the clicked button's CommandName. A command that is not listed does
        /// nothing. The error label is hidden after every click, and UpdateNoiseToolbar shows it
        /// again when a handler set NoiseCurrError.
        /// </summary>
        protected void OnToolbarButtonClick(object sender, RadToolBarEventArgs e)
        {
            _logger.Entry("OnToolbarButtonClick");
            RadToolBarButton button = (RadToolBarButton) e.Item;
            string commandName = button.CommandName;
            switch (commandName)
            {
                case "ApplyNoiseSelection":
                    AddNoiseGroup();
                    break;
                case "Edit":
                    // Only the first selected row enters edit mode. The grid is rebound so the
                    // edit template renders.
                    foreach (GridItem item in NoiseGrid.MasterTableView.Items)
                    {
                        if (item.Selected)
                        {
                            item.Edit = true;
                            NoiseGrid.Rebind();
                            break;
                        }
                    }
                    break;
                case "New":
                    // Toggles the insert row, so a second New click closes an open insert form.
                    NoiseGrid.MasterTableView.IsItemInserted = !NoiseGrid.MasterTableView.IsItemInserted;
                    NoiseGrid.Rebind();
                    break;
                case "Delete":
                    DeleteNoiseScript();                    
                    break;
                case "Refresh":
                    NoiseGrid.Rebind();
                    break;
            }
            lblErrMsg.Visible = false;
            _logger.Exit("OnToolbarButtonClick");
        }

        /// <summary>
        /// Sets the toolbar icons on every render. A read-only test disables everything except
        /// Refresh. While a row is being edited or inserted, New and Edit are disabled, the
        /// selection is cleared and the apply image is attached to that row. Apply and Delete
        /// require a selected row.
        /// </summary>
        private void UpdateNoiseToolbar()
        {
            SetImage(toolRefresh, ConstImages.Refresh);
            SetImage(toolApplySelection, ConstImages.MoveLeft);
            SetImage(toolEdit, ConstImages.Edit);
            SetImage(toolNew, ConstImages.CreateNew);
            SetImage(toolDelete, ConstImages.Delete);

            if (LoadTestObject.IsReadOnly)
            {
                toolApplySelection.Enabled = toolEdit.Enabled = toolNew.Enabled = toolDelete.Enabled = false;               
            }
            else
            {
                toolNew.Enabled = true;

                toolEdit.Enabled = NoiseGrid.SelectedItems.Count > 0;

                toolEdit.CommandName = "Edit";
                toolNew.CommandName = "New";

                if (NoiseGrid.EditItems.Count > 0 || NoiseGrid.MasterTableView.IsItemInserted)
                {
                    toolNew.Enabled = false;
                    toolEdit.Enabled = false;
                    NoiseGrid.SelectedIndexes.Clear();
                    // An existing edit item takes priority over the insert item when both exist.
                    GridEditableItem clickedItem = NoiseGrid.EditItems.Count > 0 ? (NoiseGrid.EditItems[0] as GridDataItem) : NoiseGrid.MasterTableView.GetInsertItem();

                    AddApplyControl(clickedItem);
                }

                // NoiseCurrError is set only by the insert and update handlers in this request, so
                // the message shows once, on the render that follows the failed attempt.
                if (!String.IsNullOrEmpty(NoiseCurrError))
                {
                    lblErrMsg.Text = NoiseCurrError;
                    lblErrMsg.Visible = true;
                }
                else
                {
                    lblErrMsg.Visible = false;
                }

                bool isEntitySelected = NoiseGrid.SelectedItems.Count > 0;
                toolApplySelection.Enabled = isEntitySelected;
                toolDelete.Enabled = isEntitySelected;
            }
        }
        /// <summary>
        /// Reads the URL from cell index 2 of the first selected row and adds a single noise group
        /// row for it to the groups presenter's selection. Nothing happens when no row is selected.
        /// </summary>
        public void AddNoiseGroup()
        {
			if (NoiseGrid.SelectedItems.Count > 0)
			{
				string noiseUrl = NoiseGrid.SelectedItems[0].Cells[2].Text;
				var groupRow = new List<GroupRow>() { AddNoiseGroupsRow(noiseUrl) };
				Presenter.GetGroupsPresenter().AddToSelectedRows(groupRow);
			}
        }

        /// <summary>
        /// Puts the trimmed URL at the front of the list and saves it. For example, adding c to [a,
        /// b] gives [c, a, b]. A URL that already exists exactly (case-sensitive) or fails
        /// IsValidUrl returns false, and nothing is saved.
        /// </summary>
        private bool CreateNewNoiseScript(string url)
        {
            // Create noise script record
            bool res = false;
            url = url.Trim();
            IList<string> newScripts = new List<string>();
            bool isUrlValid = IsValidUrl(url);
            
            if (!NoiseScripts.Contains(url) & isUrlValid)
            {
                newScripts.Add(url);
                foreach (string script in NoiseScripts)
                {
                    newScripts.Add(script);
                }
                _noiseScipts = newScripts;
                SaveNoiseScripts(newScripts);
                res = true;
            }
            return res;
        }

        /// <summary>
        /// Accepts only absolute URIs with the http, https or ftp scheme. A relative path or a
        /// file: URI returns false.
        /// </summary>
        private static bool IsValidUrl(string urlString)
        {
            Uri uri;
            return (Uri.TryCreate(urlString, UriKind.Absolute, out uri)
                    && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeFtp));
        }

        /// <summary>
        /// Serializes the whole list and stores it as a single global value, replacing the previous
        /// list.
        /// </summary>
        private void SaveNoiseScripts(IList<string> noiseScripts)
        {
            string noiseScriptsDeSerialized = WCFSerilizer.Serialize(noiseScripts);
            EntitySettings.SetGlobalValue(GlobalDataKeys.NoiseScripts, noiseScriptsDeSerialized);
        }

        /// <summary>
        /// Removes every entry equal to the first selected row's URL, then saves and rebinds. With
        /// no selection, the stored list is left as it is.
        /// </summary>
        private void DeleteNoiseScript()
        {
            IList <string> newScripts = new List<string>();
            if (NoiseGrid.SelectedItems.Count > 0)
            {
                //delete noise script                
                string noiseTODelete = NoiseGrid.SelectedItems[0].Cells[2].Text;
                foreach (string script in NoiseScripts)
                {
                    if (script != noiseTODelete) newScripts.Add(script);                    
                }
                _noiseScipts = newScripts;
                SaveNoiseScripts(newScripts);
                NoiseGrid.Rebind();
            }
        }

        /// <summary>
        /// Noise rows use ScriptId -1 and the fixed group name and script type "Noise", and the URL
        /// is used as the script name. It also sets the DisplayRowsChanged flag in session.
        /// </summary>
        public GroupRow AddNoiseGroupsRow(string noiseUrl)
        {
            _logger.Entry("AddGroupsRow");
            GroupRow row = Presenter.GetGroupsPresenter().New();
            row.ScriptId = -1; //noise scripts always have script id == -1;
            row.ScriptName = noiseUrl;
            row.GroupName = "Noise";
            row.ScriptType = "Noise";
            Presenter.GetGroupsPresenter().Add(row);
            _logger.Exit("AddGroupsRow");
            DisplayRowsChanged = true;
            return row;
        }
        
        /// <summary>
        /// A missing or empty session entry reads as false. A bool is stored, and its
        /// "True"/"False" text parses back with bool.Parse.
        /// </summary>
        private bool DisplayRowsChanged
        {
            get
            {
                bool displayRowsChanged = false;

                if (Session[DISPLAY_ROWS_CHANGED] != null && !string.IsNullOrEmpty(Session[DISPLAY_ROWS_CHANGED].ToString()))
                {
                    displayRowsChanged = bool.Parse(Session[DISPLAY_ROWS_CHANGED].ToString());
                }
                return displayRowsChanged;
            }
            set
            {
                Session[DISPLAY_ROWS_CHANGED] = value;               
            }
        }

        /// <summary>
        /// Wraps each URL so the grid can bind to it. The "Name" field and data key used elsewhere
        /// in this class come from these wrappers.
        /// </summary>
        protected void NoiseGrid_NeedDataSource(object sender, GridNeedDataSourceEventArgs e)
        {
            var ico = from n in NoiseScripts
                      select new NameWrapper<string>(n);

            NoiseGrid.DataSource = ico;
        }

        /// <summary>
        /// Lives for one request only. The insert and update handlers set it, and
        /// UpdateNoiseToolbar shows it during OnPreRender.
        /// </summary>
        private string NoiseCurrError { set; get; }

        /// <summary>
        /// Inserted URLs are trimmed but keep their case before the duplicate check, so an exact
        /// match of an existing entry is rejected.
        /// </summary>
        protected void NoiseGrid_InsertCommand(object source, GridCommandEventArgs e)
        {
            // A null Name gives the invalid-URL message. Duplicates are rejected before
            // CreateNewNoiseScript runs, so a false result there means the URL itself was invalid.
            var insertedItem = (GridEditableItem)e.Item;
            Hashtable values = new Hashtable();
            insertedItem.ExtractValues(values);

            if (values["Name"] == null)
            {
                NoiseCurrError = Translate("NoiseScriptUrlIsNotValid");
                return;
            }

            string newUrl = values["Name"].ToString().Trim();

            if (NoiseScripts.Contains(newUrl))
            {
                NoiseCurrError = Translate("NoiseScriptUrlAlreadyExists");
                return;
            }

            if (CreateNewNoiseScript(newUrl))
            {
                // After a successful insert, the first selected row leaves edit mode and the grid
                // binds again from the updated list.
                foreach (GridItem editItem in NoiseGrid.MasterTableView.Items)
                {
                    if (editItem.Selected)
                    {
                        editItem.Edit = false;
                        NoiseGrid.DataBind();
                        break;
                    }
                }
            }
            else
            {
                NoiseCurrError = Translate("NoiseScriptUrlIsNotValid");
            }
        }
        protected void NoiseGrid_UpdateCommand(object source, GridCommandEventArgs e)
        {
            var editableItem = (GridEditableItem)e.Item;
            UpdateNoiseGroupsRow(editableItem);
        }

        /// <summary>
        /// The edited value is trimmed and compared with the row's saved old value. An unchanged
        /// value is accepted, but a value already used by another row is rejected. On success, each
        /// entry equal to the old value is replaced in place. For example, editing b to d in [a, b,
        /// c] gives [a, d, c].
        /// </summary>
        private void UpdateNoiseGroupsRow(GridEditableItem editableItem)
        {           
            IList <string> newScripts = new List<string> () ;
            Hashtable values = new Hashtable();
            editableItem.ExtractValues(values);

            if (values["Name"] == null)
            {
                NoiseCurrError = Translate("NoiseScriptUrlIsNotValid");
                return;
            }

            string newScript = values["Name"].ToString().Trim();
            string currScript = editableItem.SavedOldValues["Name"].ToString();

            if ((newScript != currScript) && NoiseScripts.Contains(newScript))
            {
                NoiseCurrError = Translate("NoiseScriptUrlAlreadyExists");
                return;
            }

            if (IsValidUrl(newScript))
            {
                foreach (string script in NoiseScripts)
                {
                    newScripts.Add(script != currScript? script : newScript);
                }
                _noiseScipts = newScripts;
                SaveNoiseScripts(newScripts);
                NoiseGrid.MasterTableView.ClearEditItems();
                NoiseGrid.DataBind();
            }
            else
            {
                NoiseCurrError = Translate("NoiseScriptUrlIsNotValid");
            }            
        }

        /// <summary>
        /// Display rows get their full URL as a tooltip. A row in edit mode gets the apply control.
        /// An insert row that is not in edit mode is left unchanged.
        /// </summary>
        protected void NoiseGrid_ItemDataBound(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridDataItem)
            {
                if (!(e.Item is GridDataInsertItem) && !((e.Item as GridDataItem).Edit))
                {

                    var dataItem = e.Item as GridDataItem;
                    dataItem.ToolTip = ((GridEditableItem)dataItem).GetDataKeyValue("Name").ToString();
                }
                else if ((e.Item as GridDataItem).Edit)
                {
                    AddApplyControl((GridDataItem)e.Item);
                }
            }
        }
        /// <summary>
        /// The first control in the Name cell is taken as the edit textbox, and it is wired to the
        /// client key and blur handlers. This method runs from both ItemDataBound and
        /// UpdateNoiseToolbar, so the btnApply lookup keeps a second image from being added.
        /// </summary>
        private void AddApplyControl(GridEditableItem editItem)
        {
            var txtbox = ((TextBox)editItem["Name"].Controls[0]);
            txtbox.Attributes["autocomplete"] = "off";
            txtbox.Attributes["onkeydown"] = "textBoxKeyDown(event);";
            txtbox.Attributes["onblur"] = "InsertNoiseBlur();";
            txtbox.Style.Add("margin", "0px 4px 0px 0px");
            txtbox.Width = Unit.Pixel(300);
            txtbox.Height = Unit.Pixel(26);

            if (editItem["Name"].FindControl("btnApply") == null)
            {
                var applyBtnImg = new Image();
                applyBtnImg.ToolTip = Translate("btnApplyTooltip");
                applyBtnImg.ImageUrl = ConstImages.DrillDown;
                applyBtnImg.ID = "btnApply";                
                editItem["Name"].Controls.Add(applyBtnImg);
            }            
            txtbox.Focus();
        }

        private IList<string> _noiseScipts;
        /// <summary>
        /// Loaded from global entity settings on first read. A null setting gives an empty list.
        /// Each successful add, edit or delete replaces the cache and saves the new list.
        /// </summary>
        private IList<string> NoiseScripts
        {
            get
            {
                if (_noiseScipts == null)
                {
                    string noiseScriptsStr = EntitySettings.GetGloablValue(GlobalDataKeys.NoiseScripts);
                    _noiseScipts = (noiseScriptsStr == null) ? new List<string>() : WCFSerilizer.DeSerialize< IList<string>> (noiseScriptsStr);
                }
                return _noiseScipts;
            }
        }

        /// <summary>
        /// Tells the base page that personalization for this page is global rather than tied to a
        /// test.
        /// </summary>
        public override bool IsGlobalPersonaliztion
        {
            get { return true; }
        }

        protected override bool IsGlobalAspect
        {
            get { return true; }
        }

        public override int EntityID
        {
            // Reports no specific entity to the base page.
            get { return -1; }
        }

        /// <summary>
        /// Parses the selected value case-insensitively. If parsing fails, goalType keeps its
        /// default value, and that goal is still saved. The value sent to setView is
        /// JavaScript-encoded, so quotes in it cannot end the string literal.
        /// </summary>
        protected void cmdGoalDefenitions_OnSelectedIndexChanged(object sender, RadComboBoxSelectedIndexChangedEventArgs e)
        {
            GoalTypeEnum goalType;
            Enum.TryParse(e.Value, true, out goalType);
            GOSSchedulerXMLGeneration.SetGOSScheduler(new GoalScheduler(goalType), LoadTestObject, true);

            // The following invokes client side code that updates client side variables and the UI
            ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(),
                                                        string.Format("setView('{0}');", HttpUtility.JavaScriptStringEncode(e.Value)), true);
        }
    }
}
