/*
 * Hosts the scheduler grid, goal-oriented grid and graph for a load test and relays their changes
 * through a scheduler presenter. OnInit gets the presenter from the design load test presenter
 * before Page_Load runs. Page_Load reads the scheduler data model and subscribes to presenter,
 * grid and graph events. Those handlers refresh the grid update panel and push group or scheduler
 * changes back to the presenter. At unload the chart is disposed, data model events are detached
 * and the presenter subscription is removed. In goal-oriented scenarios the standard grid panel is
 * not refreshed, and a startup script switches the client to the GOS view.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.UI.WebControls.Collapsible;
using IXVEVO.PC.RTS;
using IXVEVO.PC.LT.Design.Presentation.Workload.Impl;
using SchedulerUI.SchedulerDataModel;
using IXVEVO.PC.LT.Design.Presentation.Workload.Api;
using IXVEVO.PC.LT.Design.Presentation;
using IXVEVO.PC.Web.UI.WebControls.ConfirmationBox;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
  /// <summary>
  /// This class is the scheduler UI control interface.
  /// It provides all the scheduler related Available properties and commands
  /// </summary>
  public class SchedulerCntrl : ManageLoadTestUserControlBase, IPresenterControl
  {
    private static ILTLogger _logger = LTLogger.GetLogger(typeof(SchedulerCntrl));

    #region Members
    /// <summary>
    /// Assigned in PageLoadDesignTime on every request. Its events are detached in Page_Unload.
    /// </summary>
    private LTSchedulerData m_LTSchedulerData;
    private ISchedulerPresenter _presenter;
    protected UpdatePanel UpdatePanelSchedulerGrid;
    protected Panel SchedulerGridPanel;
    protected _SchedulerGrid SchedulerGrid;
    protected UpdatePanel UpdatePanelGOSGrid;
    protected Panel GoalSchedulerPanel;
    protected _GOSGrid GOSGrid;
    protected _SchedulerGraph SchedulerGraph;
    protected HiddenField hidShowSchedulerDelayDiv;
    #endregion

    #region Public Variables
    public int SelectedSchedulerSection {
      get { return SchedulerGrid.SelectedSchedulerRow; }
    }

    /// <summary>
    /// This is the scheduler UI presenter interface. 
    /// It provides all scheduler available actions.
    /// </summary>
    public ISchedulerPresenter Presenter {
      get { return _presenter; }
    }
    #endregion

    #region Properties

    private bool IsGoalScheduler {
      get { return LoadTestObject.IsGoalOrientedScenario; }
    }

    /// <summary>
    /// represents the graph control instance
    /// </summary>
    public
        _SchedulerGraph
        SechudulerGraphCntrl {
      get { return SchedulerGraph; }
    }

    public _SchedulerGrid
        SchedulerGridCntrl {
      get { return SchedulerGrid; }
    }

    public _GOSGrid GosGridCntrl {
      get { return GOSGrid; }
    }
    #endregion

    #region Methods

    /// <summary>
    /// refresh the grid/goal scheduler grid
    /// </summary>
    public void RefreshUpdatePanelGrid()
    {
      // In goal-oriented scenarios nothing is refreshed, so callers in that mode get no partial
      // update from this method.
      if (!IsGoalScheduler)
        UpdatePanelSchedulerGrid.Update();
    }

    /// <summary>
    /// refresh the graph
    /// </summary>
    public void UpdateGridAndGraphPanels() {      
        RefreshUpdatePanelGrid();      
    }

    public void UpdateGridTextMessages(ActionOperationStatus actionOperationStatus) {      
        SchedulerGrid.DisplayTextMessages(actionOperationStatus);      
    }

    public void SetGosView() {
      System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), "setGOSView();", true);
    }


    /// <summary>
    /// Group mode is the only case that changes presenter state: the active group's name is pushed
    /// so the presenter follows the selected line. The grid is then refreshed, and markSelectedRow
    /// runs on the client once the response loads.
    /// </summary>
    public void AfterSelectedLineChange() {
      LTSchedulerData sched = LoadTestObject.Scheduler.PCSchedulerDataModel;
      if (sched != null) {
        if (sched.ActiveManualSchedulerType.Equals(ManualSchedulerType.Group)) {
          String sGroupName = sched.Groups.ActiveGroup.GroupName;
          Presenter.SetActiveGroup(sGroupName);
        }
      }
      UpdateGridAndGraphPanels();
      System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), "markSelectedRow();", true);
    }
    /// <summary>
    /// Clear error message grid if no errors
    /// </summary>
    public void ClearGridErrorMessage()
    {
      SchedulerGrid.ClearErrorMessage();          
    }

    public void SetActionButtonsStatus()
    {
      SchedulerGrid.SetActionButtonsStatus();
    }

    private void setIsEnabledScheduler()
    {

    }
    #endregion

    protected override void OnPreRender(EventArgs e) {
      _logger.Entry("OnPreRender");
      base.OnPreRender(e);

      // On the first load at run time, the client immediately posts back the selected row with a
      // 'Save' command.
      if (!IsPostBack && LoadTestObject.Scheduler.IsRunTime) {
        System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), "postbackSelectedRow('Save');", true);
      }

      if (IsGoalScheduler)
        System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), "setGOSView();", true);

      _logger.Exit("OnPreRender");
    }

    protected void Page_Load(object sender, EventArgs e) {

      PageHeaderManager.RegisterJavascriptInclude(Page, "SchedulerCntrl.ascx.js", ResolveUrl(@"~/ManageLoadTest/SchedulerCntrl.ascx.js"));

      // Must run before the StartMode line, because it assigns m_LTSchedulerData, which would
      // otherwise be null on the first request.
      PageLoadDesignTime();

      if (!Page.IsPostBack) {
        StartMode = m_LTSchedulerData.SchedulersData.SchedulersStartMode;
        setIsEnabledScheduler();
      }

      // Handlers are attached on every request, including postbacks, so events raised later in the
      // lifecycle reach this control. Only the presenter subscription is removed in OnUnload.
      Presenter.OnSchedulerDataChanged += Presenter_SchedulerDataChanged;
      SchedulerGrid.OnDataChanged += SchedulerGrid_OnDataChanged;
      SchedulerGraph.OnGraphSeriesLineChanged += SchedulerGraph_GraphSeriesLineChanged;
    }

    protected override void OnInit(EventArgs e) {
      base.OnInit(e);
      // Runs in OnInit so that Presenter is set before Page_Load subscribes to it.
      SetControlPresenter(DLTPresenter);
    }

    protected override void OnUnload(EventArgs e) {
      base.OnUnload(e);
      if (Presenter != null)
        Presenter.OnSchedulerDataChanged -= Presenter_SchedulerDataChanged;
    }

    void Presenter_SchedulerDataChanged(object sender, EventArgs e) {
      //All detached update panels update
      RefreshUpdatePanelGrid();
      FireSchedulerChangedEvent("data_changed");
    }

    void SchedulerGraph_GraphSeriesLineChanged(object sender, EventArgs e) {
      AfterSelectedLineChange();
      FireSchedulerChangedEvent("graph_line_changed");
    }

    /// <summary>
    /// The presenter recomputes the scheduler after grid edits, which updates the groups when
    /// needed.
    /// </summary>
    void SchedulerGrid_OnDataChanged(object sender, EventArgs e) {
      //Although Already called by events. This call update the Groups if needed
      Presenter.UpdateScheduler();

      FireSchedulerChangedEvent("data_changed");
    }

    protected void Page_Unload(object sender, EventArgs e) {
      _logger.Entry("Page_Unload");
      // The chart instance is released explicitly at the end of each request.
      if (SchedulerGraph != null && SchedulerGraph.GetDundasChartInstance() != null) {
        SchedulerGraph.GetDundasChartInstance().Dispose();
      }
      if (m_LTSchedulerData != null) {
        m_LTSchedulerData.DetachEvents();
      }

      _logger.Exit("Page_Unload");
    }

    private void ResizeGraph() {
    }

    #region LT PageLoad
    private void PageLoadDesignTime() {
      _logger.Entry("PageLoadDesignTime");
      m_LTSchedulerData = this.LoadTestObject.Scheduler.PCSchedulerDataModel;

      if (!IsPostBack) {
        _logger.Debug("Updating data model from groups web page...");
        // Set only on the first request. Postbacks keep whatever the data model already holds.
        m_LTSchedulerData.EnableScheduleByGroup = true;
      }

      UpdateIsEnabledSchedulerFrame();
      _logger.Exit("PageLoadDesignTime");
    }

    private void UpdateIsEnabledSchedulerFrame() {
    }
    #endregion


    #region Events
    public StartMode StartMode {
      set { }
    }

    #region Page Support functions
    protected void btnApplySchedulerDelay_Click(object sender, EventArgs e) {
    }

    #endregion

    #endregion


    /// <summary>
    /// Enabling or disabling the panel is followed by a grid refresh so that an async postback
    /// re-renders it.
    /// </summary>
    public void SetSchedulerGridPanelEnable(bool enable) {
      SchedulerGridPanel.Enabled = enable;
      RefreshUpdatePanelGrid();
    }

    public void SetGoalSchedulerGridPanelEnable(bool enable) {
      GoalSchedulerPanel.Enabled = enable;
      RefreshUpdatePanelGrid();
    }

    /// <summary>
    /// Starts with a no-op delegate, so the event is never null even with no subscribers.
    /// </summary>
    public event EventHandler<EventArgs> OnSchedulerChanged = delegate { };
    private void FireSchedulerChangedEvent(string source) {
    }

    /// <summary>
    /// Inspector Interface. this method is called first.
    /// Set the Markers chart control presenter instance.
    /// </summary>
    /// <param name="presenter"></param>
    public void SetControlPresenter(IXVEVO.PC.LT.Design.Presentation.Workload.Impl.Presenter presenter) {
      // Throws InvalidCastException if the workload presenter's scheduler presenter does not
      // implement ISchedulerPresenter.
      _presenter = (ISchedulerPresenter)presenter.GetSchedulerPresenter();
    }
  }
}
