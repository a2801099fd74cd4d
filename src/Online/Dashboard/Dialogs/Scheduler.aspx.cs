/*
 * Runs the run-time scheduler dialog for one load-test run, edited through a graph, a grid and an
 * info panel. Page_Load calls PageLoadRunTime, which sets _ltSchedulerData before any handler or
 * OnPreRender reads it. On the first request it builds the model from the run's groups and
 * scheduler XML and stores it on RunTimeLoadTestObject.Scheduler. Postbacks reuse that stored
 * instance. Toolbar clicks start, stop, pause or resume the run's scheduler through
 * IPCRunTimeManagement, then InitPageControls redraws the toolbar for the new state. OnPreRender
 * either shows the GOS-mode notice, or lays out the legend and graph and sends the script queued
 * in _jsCodeToRun to the browser.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using IXVEVO.PC.LT.Model;
using IXVEVO.PC.LT.Model.DataBase;
using IXVEVO.PC.LTEM.Services;
using IXVEVO.PC.Trending.Model;
using IXVEVO.PC.Web.Model;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest;
using IXVEVO.PC.Web.UI.UserSite.Online;
using IXVEVO.PC.Web.UI.UserSite.Online.Panels.OnlineResultsPanel.Runtime;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using SchedulerUI;
using SchedulerUI.SchedulerDataModel;
using System.Collections.Specialized;
using System.Text;
using System.Xml;
using Telerik.Web.UI;
using SchedulerUI.Graph;
using IXVEVO.PC.Web.UI.UserSite.Images;


namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs
{
    /// <summary>
    /// A UI Administrative Panel to set scheduler settings in LoadTest.
    /// Consumer of the Scheduler and the Groups Web Components.
    /// Part of a Performance Center Web page (RCard).
    /// </summary>
    public partial class Scheduler : ManageLoadTestBase, ISchedulerUIManager
    {
        /// <summary>
        /// This page is responsible for keeping PCSchedulerGraph properies
        /// The responsibility for keeping PCSchedulerGRaphy at the run-time phase is of the 
        /// properties of this class (page)
        /// </summary>
        private SchedulerGraphSeries _schedulerGraphSeries;

        /// <summary>
        /// Scheduler model for this request. On the first request PageLoadRunTime builds it; on
        /// postbacks it is the instance kept in
        /// RunTimeLoadTestObject.Scheduler.PCSchedulerDataModel, so edits carry across requests
        /// through that object.
        /// </summary>
        private LTSchedulerData _ltSchedulerData;

        /// <summary>
        /// Handles interaction with all web controls of the Scheduler and its UI Controls
        /// </summary>
        private SchedulerUIAdaptor _schedAdaptor;

        /// <summary>
        /// Used by the toolbar handlers to send start, stop, pause and resume calls and to move
        /// schedule XML; PageLoadRunTime creates its own instance instead.
        /// </summary>
        private readonly IPCRunTimeManagement _pcRunTimeManagement = new PCRunTimeManagement();
        /// <summary>
        /// Collects client script during the request: InitPageControls adds
        /// handlerReadOnlyScheduler calls and OnPreRender may add postbackSelectedRow. It is sent
        /// once as a startup script in OnPreRender's non-GOS branch; in GOS mode whatever was
        /// queued is not sent.
        /// </summary>
        private readonly StringBuilder _jsCodeToRun = new StringBuilder();

        protected string _divWidth;
        protected string _divLeftPosition;
        /// <summary>
        /// Set by CalcLegendPosition to pixel strings such as "670px". They are protected so
        /// data-binding expressions in the page markup can read them.
        /// </summary>
        protected string _legendLeftPosition;
        protected string _legendTopPosition;

        /// <summary>
        /// Static, so one logger is shared by every instance of the page.
        /// </summary>
        private static IXVEVO.LT.Logger.ILTLogger _logger = IXVEVO.LT.Logger.LTLogger.GetLogger(typeof(Scheduler));
        /// <summary>
        /// Static, so it serializes the model setup in PageLoadRunTime across all requests in the
        /// process, not just requests for one run.
        /// </summary>
        private static object thisLock = new object();

        /// <summary>
        /// Values 2 to 5 match the toolbar positions that InitPageControls reads by literal index:
        /// 2 start, 3 stop, 4 pause and 5 resume.
        /// </summary>
        private enum ToolbarButtons
        {
            StatusText = 0,
            Separator = 1,
            StartScheduler = 2,
            StopScheduler = 3,
            PauseScheduler = 4,
            ResumeScheduler = 5
        }

        #region events
        /// <summary>
        /// Raised after GroupVusersQuantityChangedDlg was raised
        /// and invokes by the parent UI
        /// </summary>
        /// <param name="groupName"></param>
        /// <param name="vusersAmounnt"></param>
        /// <returns></returns>
        public event GroupVusersAmountChangedDlg GroupVusersAmountChanged = delegate
                                                                                {
                                                                                    // do nothing
                                                                            };

        /// <summary>
        /// This event accures after a change in the TotalVusersAmount in base scheduler
        /// </summary>
        public event TotalVusersAmountChangedDlg TotalVusersAmountChanged = delegate
                                                                                {
                                                                                    // do nothing
                                                                            };
        
        /// <summary>
        /// Raised after the base scheduler's SchedulerDataChanged is raised and invokes by the parent UI
        /// </summary>
        public event SchedulerDataChangedDlg SchedulerDataChanged = delegate
                                                                                {
                                                                                    // do nothing
                                                                            };
        
        /// <summary>
        /// Starts with an empty handler, like the other events, so invoking it never needs a null
        /// check even when nothing subscribed.
        /// </summary>
        public event SchedulerStartTimeChangedDlg SchedulerStartTimeChanged = delegate
                                                                                {
                                                                                    // do nothing
                                                                            };
        
        /// <summary>
        /// Raised after PauseSchedulerDlg is raised and invokes by the parent UI
        /// </summary>
        public event PauseSchedulerDlg PauseScheduler = delegate
                                                                                {
                                                                                    // do nothing
                                                                            };
        
        /// <summary>
        /// Raised after ResumeSchedulerDlg is raised and invokes by the parent UI
        /// </summary>
        public event ResumeSchedulerDlg ResumeScheduler = delegate
                                                                                {
                                                                                    // do nothing
                                                                            };
        
        /// <summary>
        /// Empty default handler, so the event can be raised when there are no subscribers.
        /// </summary>
        public event ManualSchedulerTypeChangedDlg ManualSchedulerTypeChanged = delegate
                                                                                {
                                                                                    // do nothing
                                                                            };
        /// <summary>
        /// Raised after SchedulerGroupSelectionChangedDlg is raised and invokes by the parent UI
        /// </summary>
        public event SchedulerGroupSelectionChangedDlg SchedulerGroupSelectionChanged = delegate
                                                                                {
                                                                                    // do nothing
                                                                            };
        
        /// <summary>
        /// Empty default handler, so the event can be raised when there are no subscribers.
        /// </summary>
        public event SchedulerClassicModeChangedDlg SchedulerClassicModeChanged = delegate
                                                                                {
                                                                                    // do nothing
                                                                            };

        /// <summary>
        /// Called by a SchedulerUIContainer control to determine default run mode and default run time for Scheduler grid.
        /// It's triggered by GetRunModeDefaultTypeDlg event.
        /// </summary>
        public event GetRunModeDefaultTypeDlg GetRunModeDefaultType =
            delegate(out DurationMode durationmode)
            {
                // Gives the out value when no one has subscribed. With several subscribers each
                // one writes durationmode, and the value written last is what the caller sees.
                durationmode = DurationMode.UnlimitedRun;
            };
            
        /// <summary>
        /// Called by a SchedulerUIContainer control to determine default run time in case that default run timeis specified
        /// and run mode isn't UNTIL COMPLETION.
        /// It's triggered by GetGroupRunTimeDlg event.
        /// </summary>
        /// <param name="groupname"></param>
        /// <param name="seconds"></param>
        /// <returns></returns>
        public event GetGroupRunTimeDlg GetGroupRunTime =
            delegate(string groupname, out int seconds) { seconds = 0; };

        /// <summary>
        /// Called by a SchedulerUIContainer control to determine default run time mode for Scenario grid.
        /// It's triggered by GetScenarioRunTimeModeDlg event.
        /// </summary>
        /// <param name="seconds"></param>
        /// <returns></returns>
        public event GetScenarioRunTimeDlg GetScenarioRunTime =
            delegate(out int seconds) { seconds = 0; };
        #endregion events

        /// <summary>
        /// Call by ResultPanel control.
        /// </summary>
        /// <returns></returns>
        public IXVEVO.PC.Web.LoadTest.RunTimeLoadTest GetRunTimeLoadTest
        {
            // Exposes the base page's RunTimeLoadTestObject;
            // MLTSchedulerDataSynchronizeVusersNumber reads group vuser counts through it.
            get { return RunTimeLoadTestObject; }
        }

        private int RunId
        {
            // Run identifier passed to every IPCRunTimeManagement call and to GetSchedulerState.
            get { return (RunTimeLoadTestObject.RunID); }
        }

        /// <summary>
        /// The order matters. The graph series and the model (PageLoadRunTime) are set before
        /// InitPageControls and before any postback event handler runs. InitPageControls runs only
        /// on the first request; on postbacks the toolbar handlers call it themselves.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            _logger.Entry("Page_Load");


            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "Scheduler.aspx.js", ResolveUrl("~/Online/Dashboard/Dialogs/SchedulerDialog/Scheduler.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));

            HelpTopic = Resources.ONLINE_SECHEDULER_DIALOG;
            TelerikSkinManagerUtility.RegisterTelerikSkin(Page, typeof(RadToolBar), Skins.Sunset);
            TelerikSkinManagerUtility.RegisterTelerikSkin(Page, typeof(RadComboBox), Skins.Forest);

            // Taken from the run's scheduler object on every request. The legend handlers change
            // series visibility on this shared object in place.
            _schedulerGraphSeries = RunTimeLoadTestObject.Scheduler.GraphSeries;

            Page.Title = Translate("PageTitle");
            // Must come before InitPageControls and every event handler, because they all use
            // _ltSchedulerData or _schedAdaptor.
            PageLoadRunTime();

            if (!IsPostBack)
            {
                InitPageControls();
                // Only on the first request does the body's onload call the client function
                // handlerCheckIfSchedulerLoad.
                CurrentMaster.Body.Attributes["onload"] = "handlerCheckIfSchedulerLoad()";
            }

            // These sizes are rewritten on every load. GetGraphWidth and CalcLegendPosition read
            // them later in the same request, in OnPreRender.
            Session["schedulerContainerWidth"] = "850";
            Session["schedulerContainerHeight"] = "600";
            Session["graphWidth"] = "420";
            Session["graphHeight"] = "350";

            // Handlers on server controls last only for one request, so these subscriptions are
            // made again on every load, before postback events fire.
            SchedulerGraph.OnGraphSeriesLineChanged += SchedulerGraphGraphSeriesLineChanged;
            SchedulerGrid.OnDataChanged += SchedulerGridCntrlOnDataChanged;

            _logger.Exit("Page_Load");
        }

        /// <summary>
        /// Builds the chart width from the session width plus 400 pixels while the scheduler is not
        /// stopped. For example, 420 gives 420 when stopped, and 820 when running or paused,
        /// because the grid panel is hidden then.
        /// </summary>
        private Unit GetGraphWidth()
        {
            return new Unit(Convert.ToInt32(Session["graphWidth"]) +
                                (IsSchedulerStopped() ? 0 : 400));

        }

        /// <summary>
        /// Handles recalculation during PreRender instead of Load event to allow
        /// data to be ready from the End-User input
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRender(EventArgs e)
        {
            _logger.Entry("OnPreRender");
            // When the model has a GOS scheduler, the page only shows the GOS message. Layout,
            // resizing and the queued script are skipped.
            if (_ltSchedulerData.SchedulersData.GOSScheduler != null)
            {
                GosLabel.Text = GetLocalResourceObject("SchedulerDisabledInGOSMode").ToString();
                // A new GUID key is used for each registration, so several startup scripts
                // registered with the same type in one request don't replace each other.
                ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), "showGosDiv();", true);


            }
            else
            {
                ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), "showNotGosDiv();", true);

                CalcLegendPosition();

                ResizeSchedulerGraph();

                // The info and grid cell is shown only while the scheduler is stopped; in any
                // other state it is hidden with display none.
                PanelSchedulerInfoAndGrid.Style["Display"] = IsSchedulerStopped() ? "" : "none";

                // On the first view of a stopped scheduler, the page queues a client postback with
                // the 'Save' argument.
                if (!IsPostBack && IsSchedulerStopped())
                {
                    _jsCodeToRun.Append("postbackSelectedRow('Save');");
                   
                }

                // The queued script is registered only if something was added during this request.
                if (!string.IsNullOrEmpty(_jsCodeToRun.ToString()))
                {
                    ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), _jsCodeToRun.ToString(),
                                                        true);
                }

                // Both panels are refreshed on every non-GOS render, so grid and graph changes
                // made by the handlers reach the browser on partial postbacks.
                RefreshUpdatePanelGrid();
                RefreshUpdatePanelGraph();
            }
            base.OnPreRender(e);
            _logger.Exit("OnPreRender");
        }

        /// <summary>
        /// Check if the scheduler is running or stopped
        /// true is stopped-running
        /// false is running-stop
        /// </summary>
        /// <returns></returns>
        public bool IsSchedulerStopped()
        {
            // Calls GetSchedulerState for the run each time it is asked. Running and Paused both
            // count as not stopped.
            return GetSchedulerState(RunTimeLoadTestObject.RunID) == LTRunTimeData.SchedulerState.Stopped;
        }

        /// <summary>
        /// Releases the chart object and detaches the model's events. The model outlives the
        /// request because it is kept on RunTimeLoadTestObject, and PageLoadRunTime subscribes this
        /// page to it on every request.
        /// </summary>
        protected void Page_Unload(object sender, EventArgs e)
        {
            _logger.Entry("Page_Unload");

            //This is not the right way to dispose the chart but since the chart must be written
            //from scratch I see not cost effective to perform this procedure in a right way

            if ((SchedulerGraph != null) &&
                (SchedulerGraph.GetDundasChartInstance() != null))
            {
                SchedulerGraph.GetDundasChartInstance().Dispose();
            }

            if (_ltSchedulerData != null)
            {
                _ltSchedulerData.DetachEvents();
            }
            _logger.Exit("Page_Unload");
        }

        private void CalcLegendPosition()
        {
            // Example: a width of 850 gives a left offset of 850 - 180 = 670. A graph height of
            // 350 gives a top offset of 350 - 120 = 230.
            int vars = Int32.Parse(Session["schedulerContainerWidth"].ToString()) - 180;
            int varp = Convert.ToInt32((Int32.Parse(Session["graphHeight"].ToString())) - 120);
            _legendLeftPosition = string.Format("{0}px", (vars));
            _legendTopPosition = string.Format("{0}px", varp);
            
            GraphLegendInfo.Style.Add("left", _legendLeftPosition);
            GraphLegendInfo.Style.Add("top", _legendTopPosition);
            // Binding is needed here so the legend panels render with the offsets just added to
            // their style.
            GraphLegendInfo.DataBind();
            DragLegendPanel.DataBind();

        }

        /// <summary>
        /// Adds one legend row per series: an auto-postback checkbox for visibility, a colour bar
        /// drawn as an hr in the series RGB colour, and the series name. Each call adds one row, so
        /// ClearGraphLegendItems must be called first to avoid duplicate rows.
        /// </summary>
        public void AddGraphLegendItem(OneSeriesProps seriesProps)
        {

            var row = new TableRow();
            row.Height = Unit.Pixel(22);
            var checkCell = new TableCell();
            checkCell.Width = Unit.Pixel(22);

            var checkBox = new CheckBox();
            checkBox.Checked = seriesProps.IsVisible;
            checkBox.Enabled = seriesProps.IsEnabled;
            // The ID is built from the series name, so each series gets its own checkbox ID. The
            // custom SeriesName attribute carries the name back to
            // GraphLegendSeriesCheckedChanged.
            checkBox.ID = "GraphLegendSeries_" + seriesProps.Name;
            checkBox.CheckedChanged += GraphLegendSeriesCheckedChanged;
            checkBox.AutoPostBack = true;
            checkBox.Attributes.Add("SeriesName", seriesProps.Name);
            checkCell.Controls.Add(checkBox);
            row.Controls.Add(checkCell);

            var colorCell = new TableCell();
            colorCell.Width = Unit.Pixel(20);
            colorCell.Text = "<hr style='color:rgb(" + seriesProps.Color.R + "," + seriesProps.Color.G + "," + seriesProps.Color.B + ")' />";
            row.Controls.Add(colorCell);

            var nameCell = new TableCell();
            nameCell.Style["padding-left"] = "4px";


            var label = new Label();

            string labelText = seriesProps.Name;

            // Names are cut only in group mode and only when longer than 12 characters. For
            // example, "LongGroupName01" (15 characters) shows as "LongGroupNam ...". The tooltip
            // always keeps the full name.
            if (labelText.Length > 12 && _ltSchedulerData.ActiveManualSchedulerType == ManualSchedulerType.Group)
            {
                label.Text = string.Format("{0} ...", labelText.Substring(0, 12));
            }
            else
            {
                label.Text = labelText;
            }

            label.ToolTip = labelText;
            nameCell.Controls.Add(label);
            row.Controls.Add(nameCell);

            GraphLegendTable.Controls.Add(row);

            // The legend's update panel is refreshed so the new row is sent on an asynchronous
            // postback.
            UpdatePanelSchedulerGraphLegend.Update();
        }

        /// <summary>
        /// Flips the stored IsVisible flag of the series named in the checkbox's SeriesName
        /// attribute, instead of reading the checkbox state. It then raises the model's
        /// data-changed event so listeners redraw, and refreshes the graph panel.
        /// </summary>
        protected void GraphLegendSeriesCheckedChanged(object sender, EventArgs e)
        {

            string seriesName = ((CheckBox)sender).Attributes["SeriesName"];

            OneSeriesProps seriesProps = _schedulerGraphSeries.GetOneSeriesProps(seriesName);
            seriesProps.IsVisible = !(seriesProps.IsVisible);
            _ltSchedulerData.RaiseSchedulerDataChanged(this, new DataChangedEventArgs(_ltSchedulerData));
            RefreshUpdatePanelGraph();
        }


        /// <summary>
        /// Removes every row added by AddGraphLegendItem, so the legend can be rebuilt from
        /// scratch.
        /// </summary>
        public void ClearGraphLegendItems()
        {
            GraphLegendTable.Controls.Clear();
        }

        /// <summary>
        /// Shows or hides every series at once. The tooltip is set to the opposite action, so a
        /// checked box offers "Hide All".
        /// </summary>
        protected void GraphLegendCheckAll_CheckedChanged(object sender, EventArgs e)
        {

            if (((CheckBox)sender).Checked)
            {
                _schedulerGraphSeries.ShowAllSeries();
                GraphLegendCheckAll.ToolTip = "Hide All";
            }
            else
            {
                _schedulerGraphSeries.HideAllSeries();
                GraphLegendCheckAll.ToolTip = "Show All";
            }
            _ltSchedulerData.RaiseSchedulerDataChanged(this, new DataChangedEventArgs(_ltSchedulerData));
            UpdatePanelSchedulerGraphLegend.Update();
            RefreshUpdatePanelGraph();
        }


        ///<summary>
        /// One requirement of the SchedulerGrid control is to update on every data change that occurs.
        /// This delegate method subscribes to the control's OnDataChanged event invoken from JS code.
        /// </summary>
        private void SchedulerGridCntrlOnDataChanged(object sender, EventArgs e)
        {
            setDataModel();
            RefreshUpdatePanelGraph();
            RefreshUpdatePanelGrid();

        }

        #region private

        #region loadTestBase overrider methods

        /// <summary>
        /// First request: inside the lock it fetches the groups XML and the scheduler XML for
        /// RunId, with an empty string as the second argument. It enables scheduling by group, adds
        /// each group, loads the schedule XML, and stores the model on the run's scheduler.
        /// Postback: it takes the stored model instead. Both paths then subscribe to
        /// SynchronizeVusersNumber and create a new adaptor bound to this page.
        /// </summary>
        private void PageLoadRunTime()
        {
            _logger.Entry("PageLoadRunTime");
            if (!IsPostBack)
            {
                lock (thisLock)
                {
                    _ltSchedulerData = new LTSchedulerData();


                    IPCRunTimeManagement pcrtmComp = new PCRunTimeManagement();
                    string groupsXml = pcrtmComp.GetGroupsData(RunId);
                    string schedulerXml = pcrtmComp.GetSchedulerData(RunId, string.Empty);

                    // The return value is not used; the call is made only for its effect on the
                    // run's scheduler object.
                    RunTimeLoadTestObject.Scheduler.IsPercentageModeAtRunTime(schedulerXml);

                

                    //add groups' names from the loadedXml to the SchedulerData Groups
                    _ltSchedulerData.EnableScheduleByGroup = true;


                    foreach (string groupname in getSchedulerGroupsFromXml(groupsXml))
                    {
                        // Each group from the groups XML is added with a vuser count of 1 and
                        // enabled. This happens before SetLoadTestXML loads the schedule below.
                        _ltSchedulerData.GroupAdded(groupname, 1, true);
                    }

                    _ltSchedulerData.SetLoadTestXML(schedulerXml);

                   // Stored here so later postbacks and the start and stop handlers work on this
                   // same instance.
                   RunTimeLoadTestObject.Scheduler.PCSchedulerDataModel = _ltSchedulerData;

                }
            }
            else
            {
                lock (thisLock)
                {
                    _ltSchedulerData = RunTimeLoadTestObject.Scheduler.PCSchedulerDataModel;

                }
            }
            // This runs on every request, whichever path set _ltSchedulerData, so this page
            // instance receives vuser synchronization events.
            _ltSchedulerData.SynchronizeVusersNumber += MLTSchedulerDataSynchronizeVusersNumber;

            // A new adaptor is created for each request, with this page as its
            // ISchedulerUIManager.
            _schedAdaptor = new SchedulerUIAdaptor(this);
            _schedAdaptor.LTSchedulerData = _ltSchedulerData;

            _logger.Exit("PageLoadRunTime");
        }

        #endregion loadTestBase overrider methods

        /// <summary>
        /// If either the active base scheduler or the active group scheduler is missing, the first
        /// group in the collection becomes the active group. The loop stops after its first pass.
        /// With no groups, nothing changes.
        /// </summary>
        private void UpdateDataModelWithGroups()
        {
            _logger.Entry("UpdateDataModelWithGroups");
            if (_ltSchedulerData.ActiveBaseScheduler == null ||
                _ltSchedulerData.ActiveGroupScheduler == null)
            {
                _logger.Debug("Handle no active scheduler...");
                if (_ltSchedulerData.Groups.Count > 0)
                {
                    foreach (Group group in _ltSchedulerData.Groups)
                    {
                        _ltSchedulerData.Groups.ActiveGroup = group;
                        _logger.Debug("ActiveGroup was set to group " + group.GroupName);
                        break;
                    }
                }
            }
            _logger.Exit("UpdateDataModelFromGroupsWebPage");
        }

        /// <summary>
        /// Update forces this update panel to re-render in the current partial postback. The three
        /// methods below do the same for their own panels.
        /// </summary>
        public void RefreshUpdatePanelGrid()
        {
            UpdatePanelSchedulerGrid.Update();
        }

        public void RefreshUpdatePanelInfo()
        {
            UpdatePanelSchedulerInfo.Update();
        }

        public void RefreshUpdatePanelGraph()
        {
            UpdatePanelSchedulerGraph.Update();
        }

        public void RefreshUpdatePanelGraphLegend()
        {
            UpdatePanelSchedulerGraphLegend.Update();
        }


        internal void ChangeListActionContainerSize()
        {
            SchedulerGrid.ChangeListActionContainerSize();
        }

        public void UpdateGridTextMessages(ActionOperationStatus actionOperationStatus)
        {
            SchedulerGrid.displayTextMessages(actionOperationStatus);
        }

        public void ClearGridErrorMessage()
        {
            SchedulerGrid.ClearErrorMessage();
        }

        public void SetActionButtonsStatus()
        {
            SchedulerGrid.SetActionButtonsStatus();
        }

        /// <summary>
        /// Forwards to the GroupVusersAmountChanged event. Its empty default handler means the call
        /// works even with no subscribers.
        /// </summary>
        public void RaiseGroupVusersAmountChanged(string groupName, int vusersAmounnt)
        {
            GroupVusersAmountChanged(groupName, vusersAmounnt);
        }

        public void UpdateTotalVusers()
        {
            SchedulerGrid.UpdateTotalVusers();
        }


        /// <summary>
        /// Each time a graphLineSelected is raised in the controller or a graph selection is changed
        /// invokes AfterSelectedLineChange
        /// AfterSelectedLineChange should:
        /// 1) update schedulerInfo
        ///  a) number of enabled groups
        ///  b) number of vusers in selected line
        ///  c) drop down list of all idle groups
        /// 2) update schedulerGrid
        /// 3) fix layout for scheduling by scenario
        /// 4) mark the graph selected line
        /// </summary>
        /// 
        public void AfterSelectedLineChange()
        {
            // The group list is filled before the info panel is refreshed, so the rendered panel
            // shows the new list. The markSelectedRow script then highlights the selected row on
            // the client.
            SchedulerInfo.FillGroupList();
            RefreshUpdatePanelInfo();
            RefreshUpdatePanelGrid();
            RefreshUpdatePanelGraph();
            RefreshUpdatePanelGraphLegend();
            ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), "markSelectedRow();", true);

        }

        /// <summary>
        /// When line selection toggled or line was deleted, calls this function 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SchedulerGraphGraphSeriesLineChanged(object sender, EventArgs e)
        {
            // Both selection toggles and line deletions take the same refresh path through
            // AfterSelectedLineChange.
            AfterSelectedLineChange();
        }

        public void setDataModel()
        {
            // Gives the adaptor the current model again. SchedulerGridCntrlOnDataChanged calls
            // this before refreshing the panels.
            _schedAdaptor.LTSchedulerData = _ltSchedulerData;
        }

        /// <summary>
        /// Collects the text of every /Groups/Group/Name node in document order. For example, a
        /// Groups document with two Group elements named G1 and G2 gives ["G1", "G2"].
        /// </summary>
        private StringCollection getSchedulerGroupsFromXml(string schedulerGroupsXml)
        {
            StringCollection groupNames = new StringCollection();

            XmlDocument xmlDocument = new XmlDocument();
            // With a null resolver, external entities and DTDs that the XML refers to are not
            // fetched while it loads.
            xmlDocument.XmlResolver = null;
            // An empty or malformed string makes LoadXml throw XmlException, which stops
            // PageLoadRunTime.
            xmlDocument.LoadXml(schedulerGroupsXml);

            XmlNodeList groupNamesNodeList = xmlDocument.SelectNodes(@"/Groups/Group/Name");
            if (groupNamesNodeList != null)
            {
                foreach (XmlNode groupName in groupNamesNodeList)
                {
                    groupNames.Add(groupName.InnerText);
                }
            }

            return (groupNames);
        }

        #endregion private

        /// <summary>
        /// Call by rtTester.aspx.cs
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public static string SaveData()
        {
            _logger.Entry("SaveData");
            LTSchedulerData ltSchedulerData =
                (LTSchedulerData)HttpContext.Current.Session["PCSchedulerDataModel"];
            string str = ltSchedulerData.GetLoadTestXML();

            _logger.Debug(str);
            _logger.Exit("SaveData");
            return str;
        }

        /// <summary>
        /// Invokes after page load of all pages that involves vusers number changes events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MLTSchedulerDataSynchronizeVusersNumber(object sender, SynchronizeVusersNumberEventArgs e)
        {
            //Check for schdeuling per scenario
            if (GetRunTimeLoadTest.Scheduler.IsScheduledByScenario())
            {
                foreach (string groupName in GetRunTimeLoadTest.GroupsRunTimeData.GroupsNames)
                {
                    int vusers = GetRunTimeLoadTest.GroupsRunTimeData.GetGroupVusersNumber(groupName);
                    _ltSchedulerData.Groups.ChangeGroupVusersQuantity(groupName, vusers);
                }
            }
            else
            {
                _ltSchedulerData.Groups.ChangeGroupVusersQuantity(e.Group.GroupName, e.VusersAmount);
            }
        }


        #region SchedulerGroups

        public bool Enabled
        {
            get;
            set;
        }

        #endregion

        #region SchedulerUIControl

        /// <summary>
        /// These three accessors hand the page's graph, grid and info controls to callers through
        /// the ISchedulerUIManager interface.
        /// </summary>
        public ISchedulerGraphControl GetSchedulerGraphControl()
        {
            return (SchedulerGraph);
        }

        public ISchedulerGridControl GetSchedulerGridControl()
        {
            return (SchedulerGrid);
        }

        public ISchedulerInfoControl GetSchedulerInfoControl()
        {
            return (SchedulerInfo);
        }

        public void EndUpdateGroupsOrder()
        {
            throw new Exception("The method or operation is not implemented.");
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

        public void RaiseSchedulerDataChanged()
        {
        }

        public void RaiseSchedulerStartTimeChanged(StartModeType startMode, int delayInSeconds, DateTime schedulerStartTime)
        {
        }

        public void RaiseTotalVusersAmountChanged(int totalVusersAmount)
        {
        }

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

        public void SchedulerPaused()
        {
        }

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

        /// <summary>
        /// Always reports true; any value assigned is ignored.
        /// </summary>
        public bool EnableScheduleByGroup
        {
            get { return true; }
            set
            {
            }
        }

        #endregion

        #region  Events Handlers

        void SchedulerUI.ISchedulerUIManager.RaiseClassicModeChanged(bool isClassic)
        {
        }

        void SchedulerUI.ISchedulerUIManager.OnManualSchedulerTypeChanged(object sender, ManualSchedulerEventArgs e)
        {
        }

        void SchedulerUI.ISchedulerUIManager.OnActiveGroupChanged(object sender, ActiveGroupChangedEventArgs e)
        {
        }

        #endregion  Events Handlers


        /// <summary>
        /// Sets toolbar icons and visibility from the scheduler's current state. Running shows stop
        /// and pause. Stopped shows start and a disabled pause. Paused shows stop and resume. Any
        /// other state changes only the icons. It also queues handlerReadOnlyScheduler with true
        /// only when stopped. It runs after every toolbar action, so each call adds more script to
        /// _jsCodeToRun.
        /// </summary>
        private void InitPageControls()
        {
            // Controls and Items are read by literal positions 2 to 5, so the toolbar markup must
            // keep start, stop, pause and resume in that order.
            var toolbarActionsExecutionRunning = ToolBarScheduler.Controls[2] as RadToolBarButton;
            var toolbarActionsExecutionPending = ToolBarScheduler.Controls[3] as RadToolBarButton;
            var toolbarActionsExecutionPause = ToolBarScheduler.Controls[4] as RadToolBarButton;
            var toolbarActionsExecutionContinue = ToolBarScheduler.Controls[5] as RadToolBarButton;

            var toolbarActionsitemRunning = ToolBarScheduler.Items[2];
            var toolbarActionsitemPending = ToolBarScheduler.Items[3];
            var toolbarActionsitemPause = ToolBarScheduler.Items[4];
            var toolbarActionsitemContinue = ToolBarScheduler.Items[5];

            // The continue item uses the same run icon as the start item.
            SetImage(toolbarActionsitemRunning, ConstImages.RunTest);
            SetImage(toolbarActionsitemPending, ConstImages.StopRun);
            SetImage(toolbarActionsitemPause, ConstImages.Pause);
            SetImage(toolbarActionsitemContinue, ConstImages.RunTest);

            // The status label sits inside the toolbar's status item; its text is set from local
            // resources in the switch below.
            var statusLabel = (Label)ToolBarScheduler.GetToolbarItemControl("itemId", "toolStatus", "lblStatus");

            switch (GetSchedulerState(RunId))
            {
                case LTRunTimeData.SchedulerState.Running:
                    toolbarActionsExecutionRunning.Visible = false;
                    toolbarActionsExecutionPending.Visible = true;
                    toolbarActionsExecutionPause.Visible = true;
                    toolbarActionsExecutionContinue.Visible = false;
                    statusLabel.Text = GetLocalResourceObject("Running_State").ToString();
                    toolbarActionsExecutionPause.Enabled = true;
                    _jsCodeToRun.Append("handlerReadOnlyScheduler(false);");
                    break;
                case LTRunTimeData.SchedulerState.Stopped:
                    toolbarActionsExecutionRunning.Visible = true;
                    toolbarActionsExecutionPending.Visible = false;
                    toolbarActionsExecutionPause.Visible = true;
                    toolbarActionsExecutionContinue.Visible = false;
                    toolbarActionsExecutionPause.Enabled = false;
                    statusLabel.Text = GetLocalResourceObject("Stopped_State").ToString();
                    _jsCodeToRun.Append("handlerReadOnlyScheduler(true);");
                    break;
                case LTRunTimeData.SchedulerState.Paused:
                    toolbarActionsExecutionRunning.Visible = false;
                    toolbarActionsExecutionPending.Visible = true;
                    toolbarActionsExecutionPause.Visible = false;
                    toolbarActionsExecutionContinue.Visible = true;
                    statusLabel.Text = GetLocalResourceObject("Paused_State").ToString();
                    _jsCodeToRun.Append("handlerReadOnlyScheduler(false);");
                    break;

            }
        }

        /// <summary>
        /// Applies the state-dependent width from GetGraphWidth to the chart before it renders.
        /// </summary>
        private void ResizeSchedulerGraph()
        {
            Unit graphWidth = GetGraphWidth();
            SchedulerGraph.ChartWidth = graphWidth;
        }

        /// <summary>
        /// The action depends on the current state, not on which button was clicked. When stopped,
        /// the model's XML is pushed to the run before the scheduler starts, so the server uses the
        /// edited schedule. Otherwise the scheduler is stopped and its XML is read back into the
        /// model, so later edits start from the server's schedule. The toolbar is then redrawn.
        /// </summary>
        protected void BtnStopStartClick(Object sender, EventArgs e)
        {
            if (GetSchedulerState(RunId) == LTRunTimeData.SchedulerState.Stopped)
            {
                string xml = RunTimeLoadTestObject.Scheduler.PCSchedulerDataModel.GetLoadTestXML();
                _pcRunTimeManagement.SetSchedulerData(RunId, string.Empty, xml);
                _pcRunTimeManagement.StartScheduler(RunId);
            }
            else
            {
                _pcRunTimeManagement.StopScheduler(RunId);
                string schedulerData = _pcRunTimeManagement.GetSchedulerData(RunId, string.Empty);
                RunTimeLoadTestObject.Scheduler.PCSchedulerDataModel.SetLoadTestXML(schedulerData);


            }
            InitPageControls();
        }

        /// <summary>
        /// Resumes when paused; in any other state it asks to pause. InitPageControls then shows
        /// the toolbar for the new state.
        /// </summary>
        protected void BtnPauseResumeClick(Object sender, EventArgs e)
        {
            if (GetSchedulerState(RunId) == LTRunTimeData.SchedulerState.Paused)
            {
                _pcRunTimeManagement.ResumeScheduler(RunId);
            }
            else
            {
                _pcRunTimeManagement.PauseScheduler(RunId);
            }

            InitPageControls();

        }


        /// <summary>
        /// Sends button clicks to the matching handler by command name. Start and Stop share one
        /// handler, and so do Pause and Resume. Items that are not buttons, and unknown commands,
        /// are ignored.
        /// </summary>
        protected void SchedulerToolbar_ButtonClick(Object sender, RadToolBarEventArgs e)
        {
            if (e.Item != null && e.Item is RadToolBarButton)
            {
                switch ((e.Item as RadToolBarButton).CommandName)
                {
                    case "StartScheduler":
                        BtnStopStartClick(sender, e);
                        break;
                    case "StopScheduler":
                        BtnStopStartClick(sender, e);
                        break;
                    case "ResumeScheduler":
                        BtnPauseResumeClick(sender, e);
                        break;
                    case "PauseScheduler":
                        BtnPauseResumeClick(sender, e);
                        break;
                }
            }
        }

        /// <summary>
        /// Handler for the hidden button, so client script can make the server rebuild the toolbar
        /// for the current scheduler state.
        /// </summary>
        protected void btnHidInitPage_Click(object sender, EventArgs e)
        {
            InitPageControls();
        }

        bool ISchedulerUIManager.IsSchedulerByGroups
        {
            get { throw new Exception("The method or operation is not implemented."); }
            set { throw new Exception("The method or operation is not implemented."); }
        }
    }
}
