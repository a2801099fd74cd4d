/*
 * Renders the scheduler's actions as a two-column server table and lets the user edit the one
 * action that equals the active scheduler's SelectedAction. AddRow goes through InitActionContorls
 * to build each row, either as a read-only label or as editor combos and textboxes. On postback,
 * the hidden row button's click reads the posted editor values through RequestFormValue, and
 * SaveVaulesGenericContorls turns them into a new ActionTypes object that ReplaceSelectedAction
 * swaps into the model. Toolbar commands add, delete or split actions and then raise
 * OnDataChanged. Hidden fields carry the selected row id, row type, action info and previous
 * editable row between server and client, and _extenderControlsList passes the editor input IDs
 * from row building to OnPreRender, which attaches input masks and filters.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Linq;
using AjaxControlToolkit;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Workload.Api;
using SchedulerUI;
using SchedulerUI.SchedulerDataModel;
using SchedulerUI.Events;
using Telerik.Web.UI;
using System.Collections.Specialized;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Workload;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.LoadTest;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class _SchedulerGrid : ManageLoadTestUserControlBase, ISchedulerGridControl
    {
        #region Private data members

        /// <summary>
        /// Used as the pixel width of the TotalVusers textboxes in the Run and RampUp editors.
        /// </summary>
        private const int MAX_TXT_MESSAGE_HEIGHT = 40;
        /// <summary>
        /// Used as the pixel width of the batch-size and target-vuser textboxes in the ramp and
        /// stop editors.
        /// </summary>
        private const int TOOLBAR_HEIGHT = 30;
        private const int ACTIONS_TABLE_HEADER_HEIGHT = 10;

        /// <summary>
        /// Static logger shared by all instances; the Entry/Exit pairs bracket Page_Load,
        /// Page_PreRenderComplete, IsSchedulerActionsEnabled and OnSchedulerDataChanged.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(_SchedulerGrid));

        /// <summary>
        /// Model set through SetSchedulerDataModel; row building, the Set* methods and the toolbar
        /// handlers dereference it without a null check, so it has to be assigned before any of
        /// them run.
        /// </summary>
        private SchedulerUI.SchedulerDataModel.LTSchedulerData _schedulerDataModel = null;
        /// <summary>
        /// Row counter for the request, incremented at the start of each InitActionContorls call.
        /// GetRadComboBox folds it into combo IDs, so the first row built gets cId_1_&lt;type&gt;,
        /// the third gets cId_3_&lt;type&gt;, and so on.
        /// </summary>
        private int _controlId = 0;
        private const string ControlPrefix = "ctl00_PageContent_Scheduler_SchedulerGrid";
        /// <summary>
        /// RequestFormValue puts this in front of short editor IDs such as VusersCount to form the
        /// posted form key. It has to match this control's naming-container path on the page; if it
        /// does not, every lookup comes back null and the Set* methods fall back to defaults.
        /// </summary>
        private const string FormKeyPrefix = "ctl00$PageContent$Scheduler$SchedulerGrid$";
        /// <summary>
        /// Type name of the action rendered as editable, captured in AddRow; Render copies it into
        /// hidSelectedRowType, using RUN when no row matched.
        /// </summary>
        private string _currentSelectedRowType = null;
        /// <summary>
        /// RowId of the editable row's hidden button, captured in AddRow; Render copies it into
        /// txtPreviousEditableRowId so the next btnEdit_Click can tell whether the same row was
        /// clicked again.
        /// </summary>
        private string _currentEditableRowButtonId = string.Empty;
        /// <summary>
        /// IDs of the inputs created by the editable row's editor. Only the branch that builds an
        /// editor clears and fills this list, and OnPreRender attaches an extender only to an input
        /// whose ID appears here.
        /// </summary>
        private readonly StringCollection _extenderControlsList = new StringCollection();
        /// <summary>
        /// Reassigned for each mask or filter created in OnPreRender, so each field ends up holding
        /// only the last extender of its kind.
        /// </summary>
        protected AjaxControlToolkit.MaskedEditExtender MaskedEditExtender;
        protected AjaxControlToolkit.FilteredTextBoxExtender FilteredTextBoxExtender;
        /// <summary>
        /// Span returned by the most recent Get* builder. OnPreRender appends extenders to whatever
        /// span this holds at that point, which is the span of the last row built in the request.
        /// </summary>
        private HtmlGenericControl _actionControl;
        #endregion

        #region Resources

        /// <summary>
        /// Each resource property below reads its localized text on every access rather than
        /// caching it.
        /// </summary>
        private string StartUpAtScenarioWithDelay
        {
            get { return GetLocalResourceObject("START_UP_AT_SCENARIO_WITH_DELAY").ToString(); }
        }
        private string StartUpAtScenarioBegining
        {
            get { return GetLocalResourceObject("START_UP_AT_SCENARIO_BEGINING").ToString(); }
        }
        private string StartUpAfterGroup
        {
            get { return GetLocalResourceObject("START_UP_AFTER_GROUP").ToString(); }
        }
        private string AfterGroupFinishes
        {
            get { return GetLocalResourceObject("AFTER_GROUP_FINISHES").ToString(); }
        }
        private string RunControlStartVusersLabelPrefixText
        {
            get { return GetLocalResourceObject("RunControlStartVusersLabelPrefixText").ToString(); }
        }
        private string RunControlStartVusersLabelSuffixText
        {
            get { return GetLocalResourceObject("RunControlStartVusersLabelSuffixText").ToString(); }
        }
        private string RunVusersOptionsSumultaneously
        {
            get { return GetLocalResourceObject("RunVusersOptionsSimultaneously").ToString(); }
        }
        private string RunVusersOptionsRampUp
        {
            get { return GetLocalResourceObject("RunVusersOptionsRampUp").ToString(); }
        }
        private string RunControlStartVusersEveryIntervalFormat
        {
            get { return GetLocalResourceObject("RunControlStartVusersEveryIntervalFormat").ToString(); }
        }
        private string RunControlStartAllVusersLabelPrefixText
        {
            get { return GetLocalResourceObject("RunControlStartAllVusersLabelPrefixText").ToString(); }
        }
        private string RunControlStartVusersLabelEveryIntervalText
        {
            get { return GetLocalResourceObject("RunControlStartVusersLabelEveryIntervalText").ToString(); }
        }
        private string RunControlStopVusersLabelPrefixText
        {
            get { return GetLocalResourceObject("RunControlStopVusersLabelPrefixText").ToString(); }
        }
        private string RunControlStopVusersRadioBtnAll
        {
            get { return GetLocalResourceObject("RunControlStopVusersRadioBtnAll").ToString(); }
        }
        private string RunControlStopVusersRadioBtnNumber
        {
            get { return GetLocalResourceObject("RunControlStopVusersRadioBtnNumber").ToString(); }
        }
        private string RunControlStopAllVusersLabelText
        {
            get { return GetLocalResourceObject("RunControlStopAllVusersLabelText").ToString(); }
        }
        private string StopVusersControlPrefixText
        {
            get { return GetLocalResourceObject("StopVusersControlPrefixText").ToString(); }
        }
        private string StopVusersControlSuffixText
        {
            get { return GetLocalResourceObject("StopVusersControlSuffixText").ToString(); }
        }
        private string StopAllVusersControlText
        {
            get { return GetLocalResourceObject("StopAllVusersControlText").ToString(); }
        }
        private string StopVusersControlEveryIntervalText
        {
            get { return GetLocalResourceObject("StopVusersControlEveryIntervalText").ToString(); }
        }
        private string StopVusersControlIntervalFormatText
        {
            get { return GetLocalResourceObject("StopVusersControlIntervalFormatText").ToString(); }
        }
        private string RampDownControlVusersPrefixText
        {
            get { return GetLocalResourceObject("RampDownControlVusersPrefixText").ToString(); }
        }
        private string InitVuserControlAllVusersSimultaneosly
        {
            get { return GetLocalResourceObject("InitVuserControlAllVusersSimultaneosly").ToString(); }
        }
        private string InitVuserControlAllVusersGradually
        {
            get { return GetLocalResourceObject("InitVuserControlAllVusersGradually").ToString(); }
        }
        private string InitVuserControlEachVusersBeforeItRuns
        {
            get { return GetLocalResourceObject("InitVuserControlEachVusersBeforeItRuns").ToString(); }
        }
        private string InitVuserControlEachVusersBeforeItRunsWaitFor
        {
            get { return GetLocalResourceObject("InitVuserControlEachVusersBeforeItRunsWaitFor").ToString(); }
        }
        private string InitVuserControlEachVusersBeforeItRunsWaitForFormat
        {
            get { return GetLocalResourceObject("InitVuserControlEachVusersBeforeItRunsWaitForFormat").ToString(); }
        }
        private string InitVuserControlInitializeText
        {
            get { return GetLocalResourceObject("InitVuserControlInitializeText").ToString(); }
        }
        private string RunDurationControlRunPrefixText
        {
            get { return GetLocalResourceObject("RunDurationControlRunPrefixText").ToString(); }
        }
        private string RunDurationControlRunUntilComplete
        {
            get { return GetLocalResourceObject("RunDurationControlRunUntilComplete").ToString(); }
        }
        private string RunDurationControlRunFor
        {
            get { return GetLocalResourceObject("RunDurationControlRunFor").ToString(); }
        }
        private string RunDurationControlRunIndefinitely
        {
            get { return GetLocalResourceObject("RunDurationControlRunIndefinitely").ToString(); }
        }
        private string RunDurationControlRunForTimeFormat
        {
            get { return GetLocalResourceObject("RunDurationControlRunForTimeFormat").ToString(); }
        }
        private string ActionTypeText
        {
            get { return GetLocalResourceObject("ActionTypeText").ToString(); }
        }
        private string WaitForTimePeriodAfterInitText
        {
            get { return GetLocalResourceObject("WaitForTimePeriodAfterInitText").ToString(); }
        }
        private string ErrMesNumberVusersZero
        {
            get { return GetLocalResourceObject("ErrMesNumberVusersZero").ToString(); }
        }
        private string ErrMesHasRampUpAndImmediatelyRampDown
        {
            get { return GetLocalResourceObject("ErrMesHasRampUpAndImmediatelyRampDown").ToString(); }
        }
        /// <summary>
        /// Converts the default-scheduler flag to 1 or 0 so that OnPreRender can write it into
        /// hidIsDefaultScheduler as a string.
        /// </summary>
        private int IsDefaultSchedulerAsInt
        {
            get
            {
                if (LoadTestObject.Scheduler.IsDefaultScheduler)
                {
                    return 1;
                }
                return 0;
            }
        }

        /// <summary>
        /// True when the selected row is the last row in the table. Row ids come from AddRow, where
        /// each row gets the row count at the time it was built, so with 5 rows the last id is 4,
        /// and 5 - (4 + 1) = 0.
        /// </summary>
        private bool IsLastAction
        {
            get
            {
                int id;
                // The TryParse result is ignored, so an empty or non-numeric id leaves id at 0 and
                // is treated as the first row.
                Int32.TryParse(txtSelectedRowId.Text, out id);
                id = id + 1;
                if (listActions.Rows.Count - id == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Brings the model's vuser counts in line with the current groups: each group's own count
        /// when scheduling by group in classic mode, otherwise the total across all groups.
        /// </summary>
        private void SetSchedulerVusersNumber()
        {
            if (LoadTestObject.Scheduler.IsScheduledByGroup() && LoadTestObject.Scheduler.IsClassicMode)
			{
                SetSchedulerGroupsVusersNumber();
            }
            else
            {
                SetSchedulerTotalVusersNumber(LoadTestObject.GroupsData.GetTotalVusersInGroups());
            }
        }

        /// <summary>
        /// Does nothing without an active base scheduler. Otherwise it reports each group's count
        /// to the model by name, then resynchronizes the active scheduler once, after all groups
        /// are set.
        /// </summary>
        private void SetSchedulerGroupsVusersNumber()
        {
            if (LoadTestObject.Scheduler.PCSchedulerDataModel.ActiveBaseScheduler != null)
            {
                foreach (var group in LoadTestObject.GroupsData.Groups)
                {
                    LoadTestObject.Scheduler.PCSchedulerDataModel.GroupVusersQuantityChanged(group.Name, group.VUsersNumber);
                }

                LoadTestObject.Scheduler.PCSchedulerDataModel.ActiveBaseScheduler.SynchronizeVusersAmount();
            }
        }

        /// <summary>
        /// The total is spread over the groups before the active scheduler is resynchronized. The
        /// group update runs even when there is no active scheduler; only the resync is skipped
        /// then.
        /// </summary>
        private void SetSchedulerTotalVusersNumber(int totalVusers)
        {
            LoadTestObject.GroupsData.updateNumberOfVusersInGroups(totalVusers);

            if (LoadTestObject.Scheduler.PCSchedulerDataModel.ActiveBaseScheduler != null)
            {
                LoadTestObject.Scheduler.PCSchedulerDataModel.ActiveBaseScheduler.SynchronizeVusersAmount();
            }
        }

        #endregion
        #region Page event handlers
        /// <summary>
        /// Runs on every request, postbacks included, and before postback event handlers. It
        /// registers the client scripts, subscribes to the presenter for this request and aligns
        /// the vuser counts before any edit is applied.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            _logger.Entry("Page_Load");
            // The last focused element id, recorded by the onfocus hooks from HookOnFocus, is read
            // back here and passed with the caret position to the client FixSchedulerGridFocuse
            // call.
            string hidFocus = Request["__LASTFOCUS"];
            // A new Guid key on each registration stops ScriptManager from treating a repeat
            // registration as a duplicate, so the script is emitted on partial postbacks as well.
            ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), "markSelectedRow();", true);
            PageHeaderManager.RegisterJavascriptInclude(this.Page, "_SchedulerGrid.ascx.js", ResolveUrl("~/ManageLoadTest/_SchedulerGrid.ascx.js"));
            // Both values are JavaScript-string encoded, so a quote or backslash in them cannot
            // end the generated string literals early.
            ScriptManager.RegisterStartupScript(this.Page, this.GetType(), Guid.NewGuid().ToString(),
                                String.Format("FixSchedulerGridFocuse('{0}','{1}');", HttpUtility.JavaScriptStringEncode(hidFocus), HttpUtility.JavaScriptStringEncode(hidCaretPosition.Value)), true);

            
            // The toolbar's ClientID is only known on the server, so it is written into a global
            // function that client script can call to find the toolbar object.
            string strScriptToRenderToolbarAsGlobalVariable = "function GetSchedulerGridToolbarCntl() { return $find(\"" + schedulerToolbar.ClientID + "\"); }";
            ScriptManager.RegisterClientScriptBlock(Page, Page.GetType(), Guid.NewGuid().ToString(), strScriptToRenderToolbarAsGlobalVariable, true);

            // The handler hooked here removes the presenter subscription made on the next line, so
            // the subscription lasts only until PreRenderComplete of this request.
            Page.PreRenderComplete += new EventHandler(Page_PreRenderComplete);
            DLTPresenter.OnSchedulerDataChanged += OnSchedulerDataChanged;
            // Runs before postback handlers, so edits applied in btnEdit_Click or the toolbar
            // handler see vuser counts that match the current groups.
            SetSchedulerVusersNumber();
         
            // Only on the first load, and only for scenarios that are not goal-oriented; the
            // sizing method itself only writes a debug entry.
            if (!IsPostBack)
            {
                if (!LoadTestObject.IsGoalOrientedScenario)
                {
                    SetListActionContainerSize();
                }
            }
            // The action column width comes from the ActionColumnWidth resource on every request,
            // with 113 used when the resource is absent.
            SetActionsGridColumnsWidth();

            _logger.Exit("Page_Load");
        }

        /// <summary>
        /// Removes the subscription added in Page_Load. A null presenter is only logged; nothing
        /// else happens in that case.
        /// </summary>
        protected void Page_PreRenderComplete(object sender, EventArgs e)
        {
            _logger.Entry("Page_PreRenderComplete");

            if (DLTPresenter != null)
            {
                DLTPresenter.OnSchedulerDataChanged -= OnSchedulerDataChanged;
            }
            else
            {
                _logger.Error("SchedulerPresenter is null for _SchedulerGrid_Control");
            }

            _logger.Exit("Page_PreRenderComplete");
        }
        
        #endregion
        /// <summary>
        /// Walks the control tree depth-first and adds an onfocus handler to every TextBox,
        /// DropDownList, RadComboBox, ListBox and Button. The handler stores the element's id in
        /// __LASTFOCUS, which Page_Load reads on the next request; errors thrown in the client
        /// handler are swallowed by its try/catch.
        /// </summary>
        private static void HookOnFocus(Control currentControl)
        {
            if((currentControl is TextBox) || (currentControl is DropDownList) || (currentControl is RadComboBox) || (currentControl is ListBox) || (currentControl is Button))
            {
                ((WebControl)currentControl).Attributes.Add("onfocus", "try{document.getElementById('__LASTFOCUS').value=this.id} catch(e) {}");
                
            }

            
            // Recursion continues into children of matched controls too. For an editor span
            // holding a label, a combo and a textbox, the combo and the textbox get the hook and
            // the label does not.
            if (currentControl.HasControls())
            { 
                foreach (Control control in currentControl.Controls)
                { 
                    HookOnFocus(control); 
                } 
            } 
        }

        /// <summary>
        /// Only writes a debug log entry.
        /// </summary>
        private void SetListActionContainerSize()
        {
            _logger.Debug("SetListActionContainerSize");
        }

        
        /// <summary>
        /// Public entry for resizing: the size step, which only logs, is skipped for goal-oriented
        /// scenarios, but the actions UpdatePanel is refreshed in every case.
        /// </summary>
        public void ChangeListActionContainerSize()
        {
            if (!LoadTestObject.IsGoalOrientedScenario)
            {
                SetListActionContainerSize();
            }
            UpdateSchedulerGrid();
        }

        /// <summary>
        /// Scans the active manual scheduler's group schedulers for the first one whose group name
        /// equals selectedGroupName and copies its settings into the selected group scheduler.
        /// Returns false when no name matches.
        /// </summary>
        protected bool CopyFromSourceGroup(string selectedGroupName)
        {
            foreach (SchedulerUI.SchedulerDataModel.GroupScheduler groupScheduler in _schedulerDataModel.SchedulersData.ActiveManualScheduler.GroupsScheduler)
            {
                if (groupScheduler.GroupData.GroupName == selectedGroupName)
                {
                    GroupScheduler sourceGroupScheduler = groupScheduler;
                    // The casts throw InvalidCastException if the current selection is not a
                    // GroupsScheduler holding a GroupScheduler.
                    GroupsScheduler destinationScheduler = (GroupsScheduler)_schedulerDataModel.Selection.SelectedScheduler;
                    GroupScheduler destinationGroupScheduler = (GroupScheduler)_schedulerDataModel.Selection.SelectedBaseScheduler;
                    destinationScheduler.CopyGroupScheduler(destinationGroupScheduler, sourceGroupScheduler);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only raises OnDataChanged; FireSchedulerDataChanged does not forward the label string to
        /// listeners.
        /// </summary>
        public void DuplicateSchedulerSettingRefresh()
        {
            FireSchedulerDataChanged("duplicate_scheduler");
        }

        

        /// <summary>
        /// Writes the active scheduler's vuser amount into the lblVusers label inside the
        /// toolTotalVusers toolbar item. It is called from OnPreRender, after row edits and on
        /// presenter data changes.
        /// </summary>
        public void UpdateTotalVusers()
        {
            // With no active base scheduler the label keeps its previous text.
            if (_schedulerDataModel.ActiveBaseScheduler != null)
            {
                int totaluVusersnumber = _schedulerDataModel.ActiveBaseScheduler.GetVusersAmount();
                string txtLableString = totaluVusersnumber.ToString();

                ((Label)schedulerToolbar.GetToolbarItemControl("itemId", "toolTotalVusers", "lblVusers")).Text = txtLableString;
            }
        }
        #region ISchedulerGridControl
        /// <summary>
        /// Stores the model that the row builders, the Set* methods and the button-state logic
        /// read; it has to be called before AddRow.
        /// </summary>
        public void SetSchedulerDataModel(SchedulerUI.SchedulerDataModel.LTSchedulerData schedulerDataModel)
        {
            _schedulerDataModel = schedulerDataModel;
        }

        /// <summary>
        /// Appends one row for actionToShow: a fixed-width name cell, and a cell with the display
        /// or editor span plus a hidden edit button. The row count before the append serves as the
        /// row's index in its ID, in the button's ID and RowId, and in the client onclick. With 3
        /// rows already present, the new row gets RowId3, btnID3 and changeSelectedRow(3), and 3 is
        /// returned.
        /// </summary>
        public int AddRow(SchedulerUI.SchedulerDataModel.SchedulerAction actionToShow)
        {
            // Create a new Row in the table
            var newRow = new TableRow()
            {
                ID = "RowId" + listActions.Rows.Count,
                CssClass = "eovRow",
            };

            // Create the first cell
            TableCell firstCell = new TableCell()
            {
                CssClass = "eovColumn eovSchedulerColumn",
                Text = actionToShow.ActionData.GetName(),

            };

            // GetControlWidth returns -1 when the ActionDataColumnWidth resource is absent; 120 px
            // is used in that case.
            int widthFirstCell = GetControlWidth("ActionDataColumnWidth", GetLocalResourceObject);
            if (widthFirstCell == -1)
            {
                widthFirstCell = 120;
            }
            firstCell.Width = Unit.Pixel(widthFirstCell);
            newRow.Controls.Add(firstCell);

            // Create the second cell
            TableCell secondCell = new TableCell()
            {
                CssClass = "text-regular",
            };

            // HookOnFocus runs on the content before the edit button is added to the cell, so the
            // hidden button gets no focus hook.
            var cntl = InitActionContorls(actionToShow);
            HookOnFocus(cntl);
            secondCell.Controls.Add(cntl);
            // Hidden postback target for this row; its Click runs btnEdit_Click. The button is
            // recreated on every request with the ID btnID<n>, so rows have to be rebuilt in the
            // same order for the click to reach the right button.
            var btnEdit = new Button();
            btnEdit.Style["display"] = "none";
            btnEdit.ID = "btnID" + listActions.Rows.Count;
            btnEdit.Attributes["RowId"] = listActions.Rows.Count.ToString();
            btnEdit.Click += btnEdit_Click;

            // Only the row whose action equals the scheduler's SelectedAction is marked as
            // editable, and only that row's button gets a RowType attribute.
            bool actionEquals = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null && _schedulerDataModel.ActiveBaseScheduler.SelectedAction != null)
            {
                actionEquals = _schedulerDataModel.ActiveBaseScheduler.SelectedAction.Equals(actionToShow);
            }
            if (actionEquals)
            {
                _currentEditableRowButtonId = btnEdit.Attributes["RowId"];
                _currentSelectedRowType = actionToShow.Type.ToString();
                btnEdit.Attributes["RowType"] = actionToShow.Type.ToString();
                // Passes the new row's index, which is the row count before the append.
                UpdateSelectedRowId(listActions.Rows.Count);
            }
            secondCell.Controls.Add(btnEdit);

            // Add the column to the row
            newRow.Attributes["onclick"] = "changeSelectedRow(" + listActions.Rows.Count + ");";
            newRow.Style["cursor"] = "pointer";
            newRow.Controls.Add(secondCell);

            // Add the new row to the table
            listActions.Controls.Add(newRow);

            /* Return the index for the new row */
            return listActions.Rows.Count - 1;
        }

        /// <summary>
        /// Acts only in per-group manual scheduling, and only when the active group differs from
        /// the one stored in hidCurrSelectedGroupName. It then stores the new group name and moves
        /// txtSelectedRowId to rowId, so switching groups selects the editable row of the new
        /// group; within the same group the posted id is kept.
        /// </summary>
        private void UpdateSelectedRowId(int rowId)
        {
            SchedulerUI.SchedulerDataModel.LTSchedulerData schedulerDataModel = LoadTestObject.Scheduler.PCSchedulerDataModel;
            if (LoadTestObject.Scheduler.PCSchedulerDataModel.ActiveManualSchedulerType ==
                SchedulerUI.SchedulerDataModel.ManualSchedulerType.PerGroup)
            {
                if (schedulerDataModel.Groups.ActiveGroup.GroupName != hidCurrSelectedGroupName.Value)
                {
                    hidCurrSelectedGroupName.Value = schedulerDataModel.Groups.ActiveGroup.GroupName;
                    txtSelectedRowId.Text = rowId.ToString();
                }
            }
        }

        /// <summary>
        /// Removes all the rows from the grid
        /// The caller has to refresh the grid afterwards for the changes to take effect
        /// </summary>
        public void Clear()
        {
            listActions.Rows.Clear();
        }
        public void ClearErrorMessage()
        {
            // Only empties the text; a text-error CssClass set by an earlier message stays in
            // place.
            txtMessages.Text = String.Empty;
        }

        public int GetSelectionIndex()
        {
            // Returns the row stored by SetSelectedSchedulerRow.
            return SelectedSchedulerRow;
        }

        public void ReadOnlyMode()
        {
        }

        public void RegularMode()
        {
        }

        public void ReloadSelection(int nSelectionDelta)
        {
        }

        public void ReloadSelection()
        {
        }

        /// <summary>
        /// Forwards the name to the hosting page. The cast throws unless the page implements
        /// ISchedulerHolder.
        /// </summary>
        public void SetSchedulerName(string name)
        {
            ((ISchedulerHolder)Page).UpdateSchedulerName(name);
        }

        public void SetSelectionIndex(int nSelectedRow)
        {
        }

        public void SubscribeEvents()
        {
        }

        public void SetTotalVusersLabelText(string textToDisplay)
        {
        }
        public bool AddActionEnabled { get; set; }

        public bool DeleteActionEnabled { get; set; }

        public bool EditActionEnabled { get; set; }

        /// <summary>
        /// Moving is always reported as enabled, and assigned values are discarded.
        /// </summary>
        public bool MoveActionEnabled
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// Copy is offered only with an active base scheduler, more than one group and per-group
        /// manual scheduling. Two groups in PerGroup mode give true; one group, or any other
        /// scheduler type, gives false. The setter discards assigned values.
        /// </summary>
        public bool CopyActionEnabled
        {
            get
            {
                if (_schedulerDataModel.ActiveBaseScheduler == null)
                {
                    return false;
                }
                return ((_schedulerDataModel.Groups.Count > 1) && (_schedulerDataModel.ActiveManualSchedulerType == ManualSchedulerType.PerGroup));
            }

            set { }
        }

        bool ISchedulerGridControl.IsClassicPercentageMode
        {
            set
            {

            }
        }

        #endregion

        #region Start Up At Scenario's Beginning
        /// <summary>
        /// Each Get* builder returns a span. If actionToShow is not the active scheduler's
        /// SelectedAction, the span holds only a label with the action's GetProperty text. If it
        /// is, the builder creates editor inputs instead and lists their IDs for OnPreRender. This
        /// editor is just the start-option combo with its first item selected; it has no extra
        /// inputs, so the extender list is only cleared.
        /// </summary>
        private Control GetStartUpAtScenarioBegining(SchedulerUI.SchedulerDataModel.SchedulerAction actionToShow)
        {
            _actionControl = new HtmlGenericControl("span");
            var commandLabel = new Label();

            // The as-cast yields null when the action data has a different type; the label branch
            // below then dereferences it.
            var actionData = actionToShow.ActionData as ActionTypes.StartUpAtScenarioBegining;

            bool actionEquals = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null && _schedulerDataModel.ActiveBaseScheduler.SelectedAction != null)
            {
                actionEquals = _schedulerDataModel.ActiveBaseScheduler.SelectedAction.Equals(actionToShow);
            }
            // The comparison is skipped, and the row is shown read-only, when there is no active
            // scheduler or no selected action.
            if (actionEquals)
            {
                _extenderControlsList.Clear();
                // The string names the current option in the client displayDynamicArea call this
                // combo's change handler makes.
                RadComboBox startOptions = GetStartOptionsDropDownList("START_UP_AT_SCENARIO_BEGINING");
                startOptions.Items[0].Selected = true;

                _actionControl.Controls.Add(startOptions);
            }
            else
            {
                commandLabel.Text = actionData.GetProperty();
                _actionControl.Controls.Add(commandLabel);
            }

            return _actionControl;
        }

        /// <summary>
        /// Common factory for every editor combo. The ID combines the row counter with the action
        /// type, so combos in different rows get different IDs. View state and item caching are
        /// off, so the callers add the items again on each request. AutoPostBack is off, so a
        /// selection change only runs the client script the caller sets in
        /// OnClientSelectedIndexChanged.
        /// </summary>
        private RadComboBox GetRadComboBox(ActionTypes.ActionType.TypeEnum actionType)
        {
            var lbRunVusersOptions = new RadComboBox();
            lbRunVusersOptions.ID = string.Format("cId_{0}_{1}", _controlId, actionType);
            lbRunVusersOptions.EnableItemCaching = false;
            lbRunVusersOptions.EnableViewState = false;
            lbRunVusersOptions.CssClass = "";
            lbRunVusersOptions.Skin = "HPX";
            lbRunVusersOptions.EnableEmbeddedSkins = false;
            lbRunVusersOptions.Attributes["onkeydown"] = "javascript:enterKey(event);";
            lbRunVusersOptions.AutoPostBack = false;
            lbRunVusersOptions.DropDownAutoWidth = RadComboBoxDropDownAutoWidth.Enabled;
            return lbRunVusersOptions;
        }

        /// <summary>
        /// Offers start at scenario begin and start with delay, plus start after group when
        /// GetValidGroupsScheduler reports at least one group the active group may follow.
        /// </summary>
        private RadComboBox GetStartOptionsDropDownList(string contextMenu)
        {
            var lbRunVusersOptions = GetRadComboBox(ActionTypes.ActionType.TypeEnum.StartUpAtScenarioBegining);
            // The row index is computed while the row being built is not yet in the table, so with
            // 3 rows already present the script receives 2.
            lbRunVusersOptions.OnClientSelectedIndexChanged = "function () {displayDynamicArea('ctl00_PageContent_Scheduler_SchedulerGrid_" + lbRunVusersOptions.ClientID + "','" + contextMenu + "', " + (listActions.Rows.Count - 1) + ");}";
            lbRunVusersOptions.Items.Add(new RadComboBoxItem(StartUpAtScenarioBegining, "START_UP_AT_SCENARIO_BEGINING"));
            lbRunVusersOptions.Items.Add(new RadComboBoxItem(StartUpAtScenarioWithDelay, "START_UP_AT_SCENARIO_WITH_DELAY"));
            if (GetValidGroupsScheduler().NumberOfGroupSchedulers > 0)
            {
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(StartUpAfterGroup, "START_UP_AFTER_GROUP"));
            }

            return lbRunVusersOptions;
        }
        #endregion

        #region Start Up At Scenario

        /// <summary>
        /// Editor for a delayed start: the start-option combo with the delay item selected, then a
        /// TimeIntervalSecs textbox showing the delay as hh:mm:ss. Listing that ID makes
        /// OnPreRender add the 99:99:99 mask.
        /// </summary>
        private Control GetStartUpAtScenarioWithDelay(SchedulerUI.SchedulerDataModel.SchedulerAction actionToShow)
        {
            _actionControl = new HtmlGenericControl("span");
            var commandLabel = new Label();
            var delimiterLabel = new Label();
            delimiterLabel.Text = "&nbsp;";

            var actionData = actionToShow.ActionData as ActionTypes.StartUpAtScenarioWithDelay;
            bool actionEquals = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null && _schedulerDataModel.ActiveBaseScheduler.SelectedAction != null)
            {
                actionEquals = _schedulerDataModel.ActiveBaseScheduler.SelectedAction.Equals(actionToShow);
            }
            if (actionEquals)
            {
                _extenderControlsList.Clear();
                _extenderControlsList.Add("TimeIntervalSecs");
                RadComboBox lbRunVusersOptions = GetRadComboBox(actionToShow.Type);
                lbRunVusersOptions.OnClientSelectedIndexChanged = "function () {displayDynamicArea('ctl00_PageContent_Scheduler_SchedulerGrid_" + lbRunVusersOptions.ClientID + "','" + "START_UP_AT_SCENARIO_WITH_DELAY" + "', " + (listActions.Rows.Count - 1) + ");}";

                lbRunVusersOptions.Items.Add(new RadComboBoxItem(StartUpAtScenarioBegining,
                                                                      "START_UP_AT_SCENARIO_BEGINING"));
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(StartUpAtScenarioWithDelay,
                                                                      "START_UP_AT_SCENARIO_WITH_DELAY"));
                if (GetValidGroupsScheduler().NumberOfGroupSchedulers > 0)
                {
                    lbRunVusersOptions.Items.Add(new RadComboBoxItem(StartUpAfterGroup,
                                                                         "START_UP_AFTER_GROUP"));
                }

                // Index 1 is the delay item, because the first two items are always added in this
                // order.
                lbRunVusersOptions.Items[1].Selected = true;

                _actionControl.Controls.Add(lbRunVusersOptions);

                _actionControl.Controls.Add(delimiterLabel);
                var txtName = new TextBox();
                txtName.Attributes["onkeydown"] = "javascript:enterKey(event);";
                txtName.ID = "TimeIntervalSecs";
                txtName.CssClass = "";
                txtName.Style.Add("width", "100px !important");
                // The delay is converted to whole seconds before formatting, for example 1 h 2 min
                // 5 s gives 3600 + 120 + 5 = 3725, shown as 01:02:05.
                txtName.Text = GetTimeControlFormatter(
                    (actionData.DelayTimeSpan.Days * 3600 * 24 + actionData.DelayTimeSpan.Hours * 3600) +
                    actionData.DelayTimeSpan.Minutes * 60 + actionData.DelayTimeSpan.Seconds, false);

                txtName.Attributes.Add("onkeyup", "ValidateTime(this);");
                _actionControl.Controls.Add(txtName);
                commandLabel = new Label();
                commandLabel.Text = GetLocalResourceObject("DelayTimingText").ToString(); ;
                _actionControl.Controls.Add(commandLabel);
            }
            else
            {
                commandLabel.Text = actionData.GetProperty();
                _actionControl.Controls.Add(commandLabel);
            }

            return _actionControl;
        }
        #endregion

        #region Start Up After Group

        /// <summary>
        /// Editor for starting after another group: the start-option combo with its third item
        /// selected, a groupName combo listing each valid previous group, and a trailing label.
        /// Changing the group calls postbackSelectedRow('Save') on the client, and
        /// SaveVaulesGenericContorls then reads groupName to look up the group.
        /// </summary>
        private Control GetStartUpAfterGroup(SchedulerUI.SchedulerDataModel.SchedulerAction actionToShow)
        {
            _actionControl = new HtmlGenericControl("span");
            var commandLabel = new Label();

            var actionData = actionToShow.ActionData as ActionTypes.StartUpAfterGroup;
            bool actionEquals = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null && _schedulerDataModel.ActiveBaseScheduler.SelectedAction != null)
            {
                actionEquals = _schedulerDataModel.ActiveBaseScheduler.SelectedAction.Equals(actionToShow);
            }
            if (actionEquals)
            {
                _extenderControlsList.Clear();

                RadComboBox lbRunVusersOptions = GetRadComboBox(actionToShow.Type);
                lbRunVusersOptions.OnClientSelectedIndexChanged = "function () {displayDynamicArea('ctl00_PageContent_Scheduler_SchedulerGrid_" + lbRunVusersOptions.ClientID + "','" + "START_UP_AFTER_GROUP" + "', " + (listActions.Rows.Count - 1) + ");}";
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(StartUpAtScenarioBegining,
                                                                        "START_UP_AT_SCENARIO_BEGINING"));
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(StartUpAtScenarioWithDelay,
                                                                        "START_UP_AT_SCENARIO_WITH_DELAY"));
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(StartUpAfterGroup,
                                                                        "START_UP_AFTER_GROUP"));
                lbRunVusersOptions.Items[2].Selected = true;

                _actionControl.Controls.Add(lbRunVusersOptions);

                // The shared factory provides the styling; the ID is then replaced with groupName
                // so RequestFormValue("groupName") finds the posted value.
                RadComboBox groupsList = GetRadComboBox(actionToShow.Type);
                groupsList.OnClientSelectedIndexChanged = "function () { postbackSelectedRow('Save');}";

                groupsList.ID = "groupName";
                SchedulerUI.SchedulerDataModel.GroupsScheduler validGroupsScheduler = GetValidGroupsScheduler();
                int groupIndex = 0;
                bool previousGroupFound = false;

                // Marks the item whose name matches actionData.PreviousGroup; once a match is
                // found, previousGroupFound keeps later groups from being compared.
                foreach (GroupScheduler groupScheduler in validGroupsScheduler)
                {
                    Group currentGroup = groupScheduler.GroupData;
                    groupsList.Items.Add(new RadComboBoxItem(currentGroup.GroupName));
                    // Setting the flag when there is no previous group makes the next condition
                    // short-circuit before PreviousGroup.GroupName is read, so no item is marked.
                    if (actionData.PreviousGroup == null)
                    {
                        previousGroupFound = true;
                    }
                    if (!previousGroupFound && actionData.PreviousGroup.GroupName.Equals(currentGroup.GroupName))
                    {
                        groupsList.Items[groupIndex].Selected = true;
                        previousGroupFound = true;
                    }
                    groupIndex++;
                }

                _actionControl.Controls.Add(groupsList);

                commandLabel = new Label();
                commandLabel.Text = AfterGroupFinishes;
                _actionControl.Controls.Add(commandLabel);
            }
            else
            {
                commandLabel.Text = actionData.GetProperty();
                _actionControl.Controls.Add(commandLabel);
            }

            return _actionControl;
        }

        private void SetStartUpAtScenarioBegining()
        {
            ActionTypes.StartUpAtScenarioBegining actionData = new ActionTypes.StartUpAtScenarioBegining();
            ReplaceSelectedAction(actionData);
        }

        private void SetStartUpAtScenarioWithDelay(TimeSpan delayTimeSpan)
        {
            ActionTypes.StartUpAtScenarioWithDelay actionData = new ActionTypes.StartUpAtScenarioWithDelay(delayTimeSpan);
            ReplaceSelectedAction(actionData);
        }

        private void SetStartUpAtScenarioWithDelay()
        {
            ActionTypes.StartUpAtScenarioWithDelay actionData = new ActionTypes.StartUpAtScenarioWithDelay();
            ReplaceSelectedAction(actionData);
        }

        /// <summary>
        /// Uses the first valid previous group as the default predecessor, or null when there is
        /// none; the loop with break just takes the first element.
        /// </summary>
        private void SetStartUpAfterGroup()
        {
            SchedulerUI.SchedulerDataModel.GroupsScheduler validGroupsScheduler = GetValidGroupsScheduler();
            SchedulerUI.SchedulerDataModel.Group validPreviousGroup = null;
            foreach (GroupScheduler groupScheduler in validGroupsScheduler)
            {
                validPreviousGroup = groupScheduler.GroupData;
                break;
            }
            ActionTypes.StartUpAfterGroup actionData = new ActionTypes.StartUpAfterGroup(validPreviousGroup);
            ReplaceSelectedAction(actionData);
        }

        private void SetStartUpAfterGroup(Group group)
        {
            ActionTypes.StartUpAfterGroup actionData = new ActionTypes.StartUpAfterGroup(group);
            ReplaceSelectedAction(actionData);
        }
        #endregion

        #region Run Controls
        /// <summary>
        /// Editor for a simultaneous start of a number of vusers: a TotalVusers textbox with the
        /// count, then the Run/RampUp combo with the simultaneous item selected.
        /// </summary>
        private Control GetRunControl(SchedulerUI.SchedulerDataModel.SchedulerAction actionToShow)
        {
            _actionControl = new HtmlGenericControl("span");
            var commandLabel = new Label();

            var actionData = actionToShow.ActionData as ActionTypes.Run;
            bool actionEquals = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null && _schedulerDataModel.ActiveBaseScheduler.SelectedAction != null)
            {
                actionEquals = _schedulerDataModel.ActiveBaseScheduler.SelectedAction.Equals(actionToShow);
            }
            if (actionEquals)
            {
                _extenderControlsList.Clear();
                // TotalVusers gets a digits-only filter in OnPreRender.
                _extenderControlsList.Add("TotalVusers");
                commandLabel.Text = RunControlStartVusersLabelPrefixText;
                _actionControl.Controls.Add(commandLabel);

                var txtStartUpVusers =
                    new TextBox();
                txtStartUpVusers.Attributes["onkeydown"] = "javascript:enterKey(event);";
                txtStartUpVusers.ID = "TotalVusers";
                txtStartUpVusers.Width = Unit.Pixel(MAX_TXT_MESSAGE_HEIGHT);
                txtStartUpVusers.Text = actionData.TotalVusersCount.ToString();
                _actionControl.Controls.Add(txtStartUpVusers);

                commandLabel = new Label();
                commandLabel.Text = RunControlStartVusersLabelSuffixText;
                _actionControl.Controls.Add(commandLabel);

                var lbRunVusersOptions = GetRunVusersOptionsDropDown("RAMP_UP");
                lbRunVusersOptions.Items[0].Selected = true;

                _actionControl.Controls.Add(lbRunVusersOptions);
            }
            else
            {
                commandLabel.Text = actionData.GetProperty();
                _actionControl.Controls.Add(commandLabel);
            }

            return _actionControl;
        }

        /// <summary>
        /// The two items are always added in this order, so index 0 is the simultaneous option
        /// (RUN) and index 1 is ramp-up (RAMP_UP).
        /// </summary>
        private RadComboBox GetRunVusersOptionsDropDown(string contextMenu)
        {
            var lbRunVusersOptions = GetRadComboBox(ActionTypes.ActionType.TypeEnum.Run);
            lbRunVusersOptions.OnClientSelectedIndexChanged = "function () { displayDynamicArea('ctl00_PageContent_Scheduler_SchedulerGrid_" + lbRunVusersOptions.ClientID + "','" + contextMenu + "', " + (listActions.Rows.Count - 1) + ");}";
            lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsSumultaneously, "RUN"));
            lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsRampUp, "RAMP_UP"));
            return lbRunVusersOptions;
        }

        /// <summary>
        /// Parameterless path, used when posted values are not to be applied. On a Change it still
        /// keeps the posted TotalVUsers count; in any other case the default Run constructor
        /// supplies the values.
        /// </summary>
        private void SetRunControl()
        {
            ActionTypes.Run actionData;
            if (txtActionInfo.Text == "Change")
            {
                // A missing TotalVUsers key gives null, which Convert.ToInt32 turns into 0; a
                // non-numeric value throws FormatException.
                actionData = new ActionTypes.Run(System.Convert.ToInt32(RequestFormValue("TotalVUsers", "0")));
            }
            else
            {
                actionData = new ActionTypes.Run();
            }

            ReplaceSelectedAction(actionData);
        }

        private void SetRunControl(int amountToRun)
        {
            ActionTypes.Run actionData = new ActionTypes.Run(amountToRun);
            ReplaceSelectedAction(actionData);
        }

        /// <summary>
        /// Editor for a ramp-up by amount: TotalVusers, the Run/RampUp combo with ramp-up selected,
        /// a VusersCount batch size and a TimeIntervalSecs interval. OnPreRender gives the two
        /// counts digits-only filters and the interval a 99:99:99 mask.
        /// </summary>
        private Control GetRampUpControl(SchedulerUI.SchedulerDataModel.SchedulerAction actionToShow)
        {
            _actionControl = new HtmlGenericControl("span");
            var commandLabel = new Label();

            var actionData = actionToShow.ActionData as ActionTypes.RampBatchByAmount;
            bool actionEquals = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null && _schedulerDataModel.ActiveBaseScheduler.SelectedAction != null)
            {
                actionEquals = _schedulerDataModel.ActiveBaseScheduler.SelectedAction.Equals(actionToShow);
            }
            if (actionEquals)
            {
                _extenderControlsList.Clear();
                _extenderControlsList.Add("TotalVusers");
                _extenderControlsList.Add("VusersCount");
                _extenderControlsList.Add("TimeIntervalSecs");
                commandLabel.Text = RunControlStartVusersLabelPrefixText;
                _actionControl.Controls.Add(commandLabel);

                var txtStartUpVusers =
                    new TextBox();
                txtStartUpVusers.Attributes["onkeydown"] = "javascript:enterKey(event);";
                txtStartUpVusers.ID = "TotalVusers";
                txtStartUpVusers.Width = Unit.Pixel(MAX_TXT_MESSAGE_HEIGHT);
                txtStartUpVusers.Text = actionData.TotalVusersCount.ToString();
                _actionControl.Controls.Add(txtStartUpVusers);

                commandLabel = new Label();
                commandLabel.Text = RunControlStartVusersLabelSuffixText;
                _actionControl.Controls.Add(commandLabel);

                RadComboBox lbRunVusersOptions = GetRadComboBox(actionToShow.Type);
                lbRunVusersOptions.OnClientSelectedIndexChanged = "function () {displayDynamicArea('ctl00_PageContent_Scheduler_SchedulerGrid_" + lbRunVusersOptions.ClientID + "','" + "RAMP_UP" + "', " + (listActions.Rows.Count - 1) + ");}";
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsSumultaneously, "RUN"));
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsRampUp, "RAMP_UP"));
                // Index 1 is the ramp-up item, matching the fixed order of the two Add calls
                // above.
                lbRunVusersOptions.Items[1].Selected = true;
                _actionControl.Controls.Add(lbRunVusersOptions);

                var txtBatchSize = new TextBox();
                txtBatchSize.Attributes["onkeydown"] = "javascript:enterKey(event);";
                txtBatchSize.ID = "VusersCount";
                txtBatchSize.Width = Unit.Pixel(TOOLBAR_HEIGHT);
                txtBatchSize.Text = actionData.VusersBatch.VusersCount.ToString();
                txtBatchSize.Style.Add("margin-left", "3pt");
                txtBatchSize.Style.Add("margin-right", "3pt");
                _actionControl.Controls.Add(txtBatchSize);

                var specialLabel = new Label();
                specialLabel.Text = RunControlStartVusersLabelEveryIntervalText;
                specialLabel.Style.Add("white-space", "nowrap");
                _actionControl.Controls.Add(specialLabel);

                var txtInterval = new TextBox();
                txtInterval.Attributes["onkeydown"] = "javascript:enterKey(event);";
                txtInterval.ID = "TimeIntervalSecs";
                txtInterval.Attributes.Add("onkeyup", "ValidateTime(this);");
                txtInterval.CssClass = "";
                txtInterval.Style.Add("width", "100px !important");
                // The interval is stored in seconds and shown as hh:mm:ss, so 90 appears as
                // 00:01:30.
                txtInterval.Text = GetTimeControlFormatter(actionData.VusersBatch.TimeIntervalSecs, false);
                _actionControl.Controls.Add(txtInterval);

                specialLabel = new Label();

                specialLabel.Text = RunControlStartVusersEveryIntervalFormat;
                _actionControl.Controls.Add(specialLabel);
            }
            else
            {
                commandLabel.Text = actionData.GetProperty();
                _actionControl.Controls.Add(commandLabel);
            }

            return _actionControl;
        }

        /// <summary>
        /// A batch size of 0 is rejected with an error message, and the selected action is left
        /// unchanged. Otherwise the batch is capped at the total only when the total is positive:
        /// total 20 with batch 50 becomes batch 20, while total 0 keeps batch 50.
        /// </summary>
        private void SetRampUpControl(int totalVusers, int timeIntervalSecs, int vusersCount)
        {
            if (vusersCount == 0)
            {
                DisplayTextMessages(ErrMesNumberVusersZero, true);
            }
            else
            {
                if (vusersCount > totalVusers && totalVusers > 0)
                {
                    vusersCount = totalVusers;
                }
                ActionTypes.RampUp actionData = new ActionTypes.RampUp(vusersCount, timeIntervalSecs, totalVusers);
                ReplaceSelectedAction(actionData);
            }
        }

        /// <summary>
        /// Default path. Missing counts read as 0, and an empty VusersCount reads as 10. A missing
        /// interval falls back to 00:00:15 and also raises zero counts to 1. An empty interval gets
        /// 00:00:15 straight from RequestFormValue and skips that raise.
        /// </summary>
        private void SetRampUpControl()
        {
            int totalUVusers = System.Convert.ToInt32(RequestFormValue("TotalVUsers", "0"));
            int vusersCount = Convert.ToInt32(RequestFormValue("VusersCount", "10"));
           
            string txtNameValue = RequestFormValue("TimeIntervalSecs", "00:00:15");
            // Null here means the TimeIntervalSecs key was not posted at all, which is different
            // from an empty field.
            if (txtNameValue == null)
            {
                txtNameValue = "00:00:15"; if (vusersCount == 0) { vusersCount++; }
                if (totalUVusers == 0) { totalUVusers++; }
            }
            string[] timeStrings = txtNameValue.Split(new char[] { ':' });
            // hh:mm:ss is converted to seconds, for example 00:01:30 gives 30 + 60 * 1 + 3600 * 0
            // = 90. The value must split into at least three colon-separated parts.
            var timeIntervalSecs = Convert.ToInt32(timeStrings[2]) + 60 * Convert.ToInt32(timeStrings[1]) + 3600 * Convert.ToInt32(timeStrings[0]);
            ActionTypes.RampUp actionData = new ActionTypes.RampUp(vusersCount, timeIntervalSecs, totalUVusers);
            ReplaceSelectedAction(actionData);

        }

        /// <summary>
        /// Editor for ramping up all vusers: the RunAll/RampUpAll combo with ramp-up selected, a
        /// VusersCount batch size and a TimeIntervalSecs interval; both IDs are listed for
        /// extenders.
        /// </summary>
        private Control GetRampUpAllControl(SchedulerUI.SchedulerDataModel.SchedulerAction actionToShow)
        {
            _actionControl = new HtmlGenericControl("span");
            var commandLabel = new Label();

            var actionData = actionToShow.ActionData as ActionTypes.RampUpAll;
            bool actionEquals = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null && _schedulerDataModel.ActiveBaseScheduler.SelectedAction != null)
            {
                actionEquals = _schedulerDataModel.ActiveBaseScheduler.SelectedAction.Equals(actionToShow);
            }
            if (actionEquals)
            {
                _extenderControlsList.Clear();
                _extenderControlsList.Add("VusersCount");
                _extenderControlsList.Add("TimeIntervalSecs");
                commandLabel.Text = RunControlStartAllVusersLabelPrefixText;
                _actionControl.Controls.Add(commandLabel);

                RadComboBox lbRunVusersOptions = GetRadComboBox(actionToShow.Type);
                lbRunVusersOptions.OnClientSelectedIndexChanged = "function () {displayDynamicArea('ctl00_PageContent_Scheduler_SchedulerGrid_" + lbRunVusersOptions.ClientID + "','" + "RAMP_UP_ALL" + "', " + (listActions.Rows.Count - 1) + ");}";
                // The combo values are RUN_ALL and RAMP_UP_ALL, in contrast to RUN and RAMP_UP in
                // the per-amount editors.
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsSumultaneously, "RUN_ALL"));
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsRampUp, "RAMP_UP_ALL"));
                lbRunVusersOptions.Items[1].Selected = true;
                _actionControl.Controls.Add(lbRunVusersOptions);

                var txtBatchSize = new TextBox();
                txtBatchSize.Attributes["onkeydown"] = "javascript:enterKey(event);";
                txtBatchSize.ID = "VusersCount";
                txtBatchSize.Width = Unit.Pixel(TOOLBAR_HEIGHT);
                txtBatchSize.CssClass = "";
                txtBatchSize.Style.Add("width", "40px");
                txtBatchSize.Style.Add("margin-left", "3pt");
                txtBatchSize.Style.Add("margin-right", "3pt");

                txtBatchSize.Text = actionData.VusersBatch.VusersCount.ToString();
                _actionControl.Controls.Add(txtBatchSize);

                var specialLabel = new Label();
                specialLabel.Text = RunControlStartVusersLabelEveryIntervalText;
                specialLabel.Style.Add("white-space", "nowrap");
                _actionControl.Controls.Add(specialLabel);

                var txtInterval = new TextBox();
                txtInterval.Attributes["onkeydown"] = "javascript:enterKey(event);";
                txtInterval.ID = "TimeIntervalSecs";
                txtInterval.Attributes.Add("onkeyup", "ValidateTime(this);");
                txtInterval.CssClass = "";
                txtInterval.Style.Add("width", "100px !important");
                txtInterval.Text = GetTimeControlFormatter(actionData.VusersBatch.TimeIntervalSecs, false);
                _actionControl.Controls.Add(txtInterval);

                commandLabel = new Label();

                commandLabel.Text = RunControlStartVusersEveryIntervalFormat;
                _actionControl.Controls.Add(commandLabel);
            }
            else
            {
                commandLabel.Text = actionData.GetProperty();
                _actionControl.Controls.Add(commandLabel);
            }

            return _actionControl;
        }

        /// <summary>
        /// A batch size of 0 is rejected with an error message; otherwise a RampUpAll with this
        /// batch and interval replaces the selected action.
        /// </summary>
        private void SetRampUpAllControl(int vusersCount, int timeIntervalSecs)
        {
            if (vusersCount == 0)
            {
                DisplayTextMessages(ErrMesNumberVusersZero, true);
            }
            else
            {
                ActionTypes.RampUpAll actionData = new ActionTypes.RampUpAll(vusersCount, timeIntervalSecs);
                ReplaceSelectedAction(actionData);
            }
        }

        /// <summary>
        /// Parameterless path: both keys have to be posted, and an empty field counts as posted;
        /// otherwise the RampUpAll defaults are used. Unlike the two-argument overload, this path
        /// does not reject a zero batch.
        /// </summary>
        private void SetRampUpAllControl()
        {
            ActionTypes.RampUpAll actionData;
            if (RequestFormValue("VusersCount", "0") != null &&
                RequestFormValue("TimeIntervalSecs", "0") != null)
            {
                // Despite the variable name, this value is the VusersCount batch size and is
                // passed as such.
                int totalVusers = System.Convert.ToInt32(RequestFormValue("VusersCount", "0"));

                // expected time format is hh:mm:ss
                string[] timeStrings = RequestFormValue("TimeIntervalSecs", "0").Split(new char[] { ':' });
                int timeIntervalSecs = System.Convert.ToInt32(timeStrings[2]) + 60 * System.Convert.ToInt32(timeStrings[1]) +
                                       3600 * System.Convert.ToInt32(timeStrings[0]);

                actionData = new ActionTypes.RampUpAll(totalVusers, timeIntervalSecs);
            }
            else
            {
                actionData = new ActionTypes.RampUpAll();
            }

            ReplaceSelectedAction(actionData);
        }

        /// <summary>
        /// Editor for starting all vusers at once: only a label and the RunAll/RampUpAll combo with
        /// the simultaneous item selected, so there are no inputs to list.
        /// </summary>
        private Control GetRunAllControl(SchedulerUI.SchedulerDataModel.SchedulerAction actionToShow)
        {
            _actionControl = new HtmlGenericControl("span");
            var commandLabel = new Label();
            var actionData = actionToShow.ActionData as ActionTypes.RunAll;
            bool actionEquals = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null && _schedulerDataModel.ActiveBaseScheduler.SelectedAction != null)
            {
                actionEquals = _schedulerDataModel.ActiveBaseScheduler.SelectedAction.Equals(actionToShow);
            }
            if (actionEquals)
            {
                _extenderControlsList.Clear();
                commandLabel.Text = RunControlStartAllVusersLabelPrefixText;
                _actionControl.Controls.Add(commandLabel);
                RadComboBox lbRunVusersOptions = GetRadComboBox(actionToShow.Type);
                lbRunVusersOptions.OnClientSelectedIndexChanged = "function () {displayDynamicArea('ctl00_PageContent_Scheduler_SchedulerGrid_" + lbRunVusersOptions.ClientID + "','" + "RUN_ALL" + "', " + (listActions.Rows.Count - 1) + ");}";
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsSumultaneously, "RUN_ALL"));
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsRampUp, "RAMP_UP_ALL"));
                lbRunVusersOptions.Items[0].Selected = true;

                _actionControl.Controls.Add(lbRunVusersOptions);

            }
            else
            {
                commandLabel.Text = actionData.GetProperty();
                _actionControl.Controls.Add(commandLabel);
            }

            return _actionControl;
        }

        private void SetRunAllControl()
        {
            ActionTypes.RunAll actionData = new ActionTypes.RunAll();
            ReplaceSelectedAction(actionData);
        }
        #endregion

        #region Stop Controls
        /// <summary>
        /// Editor for stopping all vusers. In non-classic mode it adds an All/Number radio list,
        /// with All selected, and a disabled textbox before the combo; in classic mode there is
        /// only a fixed label. The combo values are STOP_ALL and RAMP_DOWN_ALL.
        /// </summary>
        private Control GetStopAllControl(SchedulerUI.SchedulerDataModel.SchedulerAction actionToShow)
        {
            _actionControl = new HtmlGenericControl("span");
            var commandLabel = new Label();

            var actionData = actionToShow.ActionData as ActionTypes.StopAll;
            bool actionEquals = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null && _schedulerDataModel.ActiveBaseScheduler.SelectedAction != null)
            {
                actionEquals = _schedulerDataModel.ActiveBaseScheduler.SelectedAction.Equals(actionToShow);
            }
            if (actionEquals)
            {
                _extenderControlsList.Clear();
                var lbRunVusersOptions = GetRadComboBox(actionToShow.Type);
                // The radio list's onclick needs the combo's client id, so the combo is created
                // above even though it is added to the span after the radios.
                if (!_schedulerDataModel.ActiveBaseScheduler.IsClassicMode)
                {
                    commandLabel.Text = RunControlStopVusersLabelPrefixText;
                    _actionControl.Controls.Add(commandLabel);

                    var rblTargetVusers = GetStopVusersOptionsRadioButtonList(lbRunVusersOptions);
                    _actionControl.Controls.Add(rblTargetVusers);
                  
                    // The textbox is disabled and has no ID, so browsers do not submit it and no
                    // Set* method reads it.
                    var txtTargetVusers =
                        new TextBox { Width = Unit.Pixel(TOOLBAR_HEIGHT), Enabled = false };
                    _actionControl.Controls.Add(txtTargetVusers);

                    commandLabel = new Label();
                    commandLabel.Text = RunControlStartVusersLabelSuffixText;
                    _actionControl.Controls.Add(commandLabel);
                }
                else
                {
                    commandLabel = new Label();
                    commandLabel.Text = RunControlStopAllVusersLabelText;
                    _actionControl.Controls.Add(commandLabel);
                }

                lbRunVusersOptions.OnClientSelectedIndexChanged = "function () {displayDynamicArea('ctl00_PageContent_Scheduler_SchedulerGrid_" + lbRunVusersOptions.ClientID + "','" + "STOP_ALL" + "', " + (listActions.Rows.Count - 1) + ");}";
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsSumultaneously, "STOP_ALL"));
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsRampUp, "RAMP_DOWN_ALL"));
                lbRunVusersOptions.Items[0].Selected = true;

                _actionControl.Controls.Add(lbRunVusersOptions);
            }
            else
            {
                commandLabel.Text = actionData.GetProperty();
                _actionControl.Controls.Add(commandLabel);
            }

            return _actionControl;
        }

        /// <summary>
        /// Builds the horizontal All/Number radio pair with All preselected; its onclick passes the
        /// combo's client id, prefixed with the grid's id, to changeStopType.
        /// </summary>
        private RadioButtonList GetStopVusersOptionsRadioButtonList(Control lbRunVusersOptions)
        {
            //Create a radio button list
            var rblTargetVusers = new RadioButtonList
            {
                Attributes = { ["onkeydown"] = "javascript:enterKey(event);" },
                RepeatDirection = RepeatDirection.Horizontal,
                RepeatLayout = RepeatLayout.Flow,
                Items =
                           {
                               new ListItem(RunControlStopVusersRadioBtnAll),
                               new ListItem(RunControlStopVusersRadioBtnNumber)
                           }
            };

            rblTargetVusers.Items[0].Selected = true;

            // The prefix plus the combo's ClientID make up the id passed to the client script.
            rblTargetVusers.Attributes["onclick"] = "changeStopType('ctl00_PageContent_Scheduler_SchedulerGrid_" + lbRunVusersOptions.ClientID + "');";
            return rblTargetVusers;
        }
        private void SetStopAllControl()
        {
            ActionTypes.StopAll actionData = new ActionTypes.StopAll();
            ReplaceSelectedAction(actionData);
        }

        /// <summary>
        /// Editor for ramping down all vusers, with the same mode split as the stop-all editor plus
        /// a VusersCount batch and a TimeIntervalSecs interval after the combo; both IDs are listed
        /// for extenders.
        /// </summary>
        private Control GetRampDownAllControl(SchedulerUI.SchedulerDataModel.SchedulerAction actionToShow)
        {
            _actionControl = new HtmlGenericControl("span");
            var commandLabel = new Label();

            var actionData = actionToShow.ActionData as ActionTypes.RampDownAll;
            bool actionEquals = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null && _schedulerDataModel.ActiveBaseScheduler.SelectedAction != null)
            {
                actionEquals = _schedulerDataModel.ActiveBaseScheduler.SelectedAction.Equals(actionToShow);
            }
            if (actionEquals)
            {
                _extenderControlsList.Clear();
                _extenderControlsList.Add("VusersCount");
                _extenderControlsList.Add("TimeIntervalSecs");

                var lbRunVusersOptions = GetRadComboBox(actionToShow.Type);
                // ActiveBaseScheduler is non-null here, because actionEquals can only be true when
                // it is set.
                if (!_schedulerDataModel.ActiveBaseScheduler.IsClassicMode)
                {
                    commandLabel.Text = StopVusersControlPrefixText;
                    _actionControl.Controls.Add(commandLabel);

                    var rblTargetVusers =
                        new RadioButtonList
                        {
                            Attributes = { ["onkeydown"] = "javascript:enterKey(event);" },
                            RepeatDirection =
                                RepeatDirection.Horizontal,
                            RepeatLayout = RepeatLayout.Flow,
                            Items =
                           {
                               new ListItem(RunControlStopVusersRadioBtnAll),
                               new ListItem(RunControlStopVusersRadioBtnNumber)
                           }
                        };

                    rblTargetVusers.Items[0].Selected = true;

                    // The radio pair is built inline here instead of through
                    // GetStopVusersOptionsRadioButtonList, with the same items and the same
                    // onclick.
                    rblTargetVusers.Attributes["onclick"] = "changeStopType('ctl00_PageContent_Scheduler_SchedulerGrid_" + lbRunVusersOptions.ClientID + "');";
                    _actionControl.Controls.Add(rblTargetVusers);
                    var txtTargetVusers = new TextBox
                    {
                        Enabled = false,
                        Width = Unit.Pixel(TOOLBAR_HEIGHT)
                    };
                    txtTargetVusers.Style.Add("margin-left", "3pt");
                    txtTargetVusers.Style.Add("margin-right", "3pt");
                    _actionControl.Controls.Add(txtTargetVusers);

                    commandLabel = new Label();
                    commandLabel.Text = StopVusersControlSuffixText;
                    _actionControl.Controls.Add(commandLabel);
                }
                else
                {
                    commandLabel = new Label();
                    commandLabel.Text = StopAllVusersControlText;
                    _actionControl.Controls.Add(commandLabel);
                }

                lbRunVusersOptions.OnClientSelectedIndexChanged = "function () {displayDynamicArea('ctl00_PageContent_Scheduler_SchedulerGrid_" + lbRunVusersOptions.ClientID + "','" + "RAMP_DOWN_ALL" + "', " + (listActions.Rows.Count - 1) + ");}";
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsSumultaneously, "STOP_ALL"));
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsRampUp, "RAMP_DOWN_ALL"));
                lbRunVusersOptions.Items[1].Selected = true;
                _actionControl.Controls.Add(lbRunVusersOptions);

                var txtBatchSize = new TextBox();
                txtBatchSize.Attributes["onkeydown"] = "javascript:enterKey(event);";
                txtBatchSize.ID = "VusersCount";
                txtBatchSize.Width = Unit.Pixel(TOOLBAR_HEIGHT);
                txtBatchSize.Text = actionData.VusersBatch.VusersCount.ToString();
                txtBatchSize.Style.Add("margin-left", "3pt");
                txtBatchSize.Style.Add("margin-right", "3pt");
                _actionControl.Controls.Add(txtBatchSize);

                var specialLabel = new Label();
                specialLabel.Text = StopVusersControlEveryIntervalText;
                _actionControl.Controls.Add(specialLabel);

                var txtInterval = new TextBox();
                txtInterval.Attributes["onkeydown"] = "javascript:enterKey(event);";
                txtInterval.ID = "TimeIntervalSecs";
                txtInterval.CssClass = "";
                txtInterval.Style.Add("width", "100px !important");
                txtInterval.Attributes.Add("onkeyup", "ValidateTime(this);");
                txtInterval.Text = GetTimeControlFormatter(actionData.VusersBatch.TimeIntervalSecs, false);
                _actionControl.Controls.Add(txtInterval);

                commandLabel = new Label();

                commandLabel.Text = StopVusersControlIntervalFormatText;
                _actionControl.Controls.Add(commandLabel);
            }
            else
            {
                commandLabel.Text = actionData.GetProperty();
                _actionControl.Controls.Add(commandLabel);
            }

            return _actionControl;
        }

        /// <summary>
        /// A batch size of 0 is rejected with an error message; otherwise a RampDownAll with this
        /// batch and interval replaces the selected action.
        /// </summary>
        private void SetRampDownAllControl(int vusersCount, int timeIntervalSecs)
        {
            if (vusersCount == 0)
            {
                DisplayTextMessages(ErrMesNumberVusersZero, true);
            }
            else
            {
                ActionTypes.RampDownAll actionData = new ActionTypes.RampDownAll(vusersCount, timeIntervalSecs);
                ReplaceSelectedAction(actionData);
            }
        }

        /// <summary>
        /// Parameterless path: both keys have to be posted, and an empty field counts as posted;
        /// otherwise the RampDownAll defaults are used.
        /// </summary>
        private void SetRampDownAllControl()
        {
            ActionTypes.RampDownAll actionData;

            if (RequestFormValue("VusersCount", "0") != null &&
                RequestFormValue("TimeIntervalSecs", "0") != null)
            {
                int totalVusers = System.Convert.ToInt32(RequestFormValue("VusersCount", "0"));

                // expected time format is hh:mm:ss
                string[] timeStrings = RequestFormValue("TimeIntervalSecs", "0").Split(new char[] { ':' });
                int timeIntervalSecs = System.Convert.ToInt32(timeStrings[2]) + 60 * System.Convert.ToInt32(timeStrings[1]) +
                                       3600 * System.Convert.ToInt32(timeStrings[0]);

                actionData = new ActionTypes.RampDownAll(totalVusers, timeIntervalSecs);
            }
            else
            {
                actionData = new ActionTypes.RampDownAll();
            }

            ReplaceSelectedAction(actionData);
        }

        /// <summary>
        /// Editor for stopping a number of vusers at once: the Number radio is preselected, an
        /// enabled TotalVusers textbox holds the count, and the STOP/RAMP_DOWN combo shows the
        /// simultaneous item.
        /// </summary>
        private Control GetStopControl(SchedulerUI.SchedulerDataModel.SchedulerAction actionToShow)
        {
            _actionControl = new HtmlGenericControl("span");
            var commandLabel = new Label();

            var actionData = actionToShow.ActionData as ActionTypes.Stop;
            bool actionEquals = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null && _schedulerDataModel.ActiveBaseScheduler.SelectedAction != null)
            {
                actionEquals = _schedulerDataModel.ActiveBaseScheduler.SelectedAction.Equals(actionToShow);
            }
            if (actionEquals)
            {
                _extenderControlsList.Clear();
                _extenderControlsList.Add("TotalVusers");
                commandLabel.Text = StopVusersControlPrefixText;
                _actionControl.Controls.Add(commandLabel);

                var lbRunVusersOptions = GetRadComboBox(actionToShow.Type);

                var rblTargetVusers =
                    new RadioButtonList();
                rblTargetVusers.Attributes["onkeydown"] = "javascript:enterKey(event);";
                rblTargetVusers.RepeatDirection = RepeatDirection.Horizontal;
                rblTargetVusers.RepeatLayout = RepeatLayout.Flow;
                rblTargetVusers.Items.Add(new ListItem(RunControlStopVusersRadioBtnAll));
                rblTargetVusers.Items.Add(new ListItem(RunControlStopVusersRadioBtnNumber));
                // Index 1 is the Number option, in contrast to the stop-all editors, which
                // preselect All.
                rblTargetVusers.Items[1].Selected = true;
                rblTargetVusers.Attributes["onclick"] = "changeStopType('ctl00_PageContent_Scheduler_SchedulerGrid_" + lbRunVusersOptions.ClientID + "');";
                _actionControl.Controls.Add(rblTargetVusers);

                var txtTargetVusers =
                    new TextBox();
                txtTargetVusers.Attributes["onkeydown"] = "javascript:enterKey(event);";
                txtTargetVusers.Width = Unit.Pixel(TOOLBAR_HEIGHT);
                txtTargetVusers.ID = "TotalVusers";
                txtTargetVusers.Text = actionData.TotalVusersCount.ToString();
                _actionControl.Controls.Add(txtTargetVusers);

                commandLabel = new Label();
                commandLabel.Text = StopVusersControlSuffixText;
                _actionControl.Controls.Add(commandLabel);

                lbRunVusersOptions.OnClientSelectedIndexChanged = "function () {displayDynamicArea('ctl00_PageContent_Scheduler_SchedulerGrid_" + lbRunVusersOptions.ClientID + "','" + "STOP" + "', " + (listActions.Rows.Count - 1) + ");}";
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsSumultaneously, "STOP"));
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsRampUp, "RAMP_DOWN"));
                lbRunVusersOptions.Items[0].Selected = true;

                _actionControl.Controls.Add(lbRunVusersOptions);
            }
            else
            {
                commandLabel.Text = actionData.GetProperty();
                _actionControl.Controls.Add(commandLabel);
            }

            return _actionControl;
        }

        /// <summary>
        /// Parameterless path: on a Change it keeps the posted TotalVUsers count (0 if missing);
        /// otherwise it stops 0 vusers.
        /// </summary>
        private void SetStopControl()
        {
            ActionTypes.Stop actionData;
            if (txtActionInfo.Text == "Change")
            {
                actionData = new ActionTypes.Stop(System.Convert.ToInt32(RequestFormValue("TotalVUsers", "0")));
            }
            else
            {
                actionData = new ActionTypes.Stop(0);
            }

            ReplaceSelectedAction(actionData);
        }
        /// <summary>
        /// Stops exactly amountToStop vusers; no zero check is made here.
        /// </summary>
        private void SetStopControl(int amountToStop)
        {
            ActionTypes.Stop actionData = new ActionTypes.Stop(amountToStop);
            ReplaceSelectedAction(actionData);
        }

        /// <summary>
        /// Editor for ramping down a number of vusers: the Number radio, a TotalVusers count, the
        /// STOP/RAMP_DOWN combo with ramp-down selected, a VusersCount batch and a TimeIntervalSecs
        /// interval; all three IDs are listed for extenders.
        /// </summary>
        private Control GetRampDownControl(SchedulerUI.SchedulerDataModel.SchedulerAction actionToShow)
        {
            _actionControl = new HtmlGenericControl("span");
            var commandLabel = new Label();

            var actionData = actionToShow.ActionData as ActionTypes.RampDown;
            bool actionEquals = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null && _schedulerDataModel.ActiveBaseScheduler.SelectedAction != null)
            {
                actionEquals = _schedulerDataModel.ActiveBaseScheduler.SelectedAction.Equals(actionToShow);
            }
            if (actionEquals)
            {
                _extenderControlsList.Clear();
                _extenderControlsList.Add("TotalVusers");
                _extenderControlsList.Add("VusersCount");
                _extenderControlsList.Add("TimeIntervalSecs");
                commandLabel.Text = StopVusersControlPrefixText;
                _actionControl.Controls.Add(commandLabel);

                var lbRunVusersOptions = GetRadComboBox(actionToShow.Type);

                var rblTargetVusers =
                    new RadioButtonList();
                rblTargetVusers.Attributes["onkeydown"] = "javascript:enterKey(event);";
                rblTargetVusers.RepeatDirection = RepeatDirection.Horizontal;
                rblTargetVusers.RepeatLayout = RepeatLayout.Flow;
                rblTargetVusers.Items.Add(new ListItem(RunControlStopVusersRadioBtnAll));
                rblTargetVusers.Items.Add(new ListItem(RunControlStopVusersRadioBtnNumber));
                // The Number option is preselected, because this action always targets an explicit
                // count.
                rblTargetVusers.Items[1].Selected = true;
                rblTargetVusers.Attributes["onclick"] = "changeStopType('ctl00_PageContent_Scheduler_SchedulerGrid_" + lbRunVusersOptions.ClientID + "');";
                _actionControl.Controls.Add(rblTargetVusers);

                var txtTargetVusers =
                    new TextBox();
                txtTargetVusers.Attributes["onkeydown"] = "javascript:enterKey(event);";
                txtTargetVusers.Enabled = true;
                txtTargetVusers.Width = Unit.Pixel(TOOLBAR_HEIGHT);
                txtTargetVusers.ID = "TotalVusers";
                txtTargetVusers.Text = actionData.TotalVusersCount.ToString();
                _actionControl.Controls.Add(txtTargetVusers);

                commandLabel = new Label();
                commandLabel.Text = RampDownControlVusersPrefixText;
                _actionControl.Controls.Add(commandLabel);

                lbRunVusersOptions.OnClientSelectedIndexChanged = "function () {displayDynamicArea('ctl00_PageContent_Scheduler_SchedulerGrid_" + lbRunVusersOptions.ClientID + "','" + "RAMP_DOWN" + "', " + (listActions.Rows.Count - 1) + ");}";
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsSumultaneously, "STOP"));
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsRampUp, "RAMP_DOWN"));
                lbRunVusersOptions.Items[1].Selected = true;
                _actionControl.Controls.Add(lbRunVusersOptions);

                var txtBatchSize = new TextBox();
                txtBatchSize.Attributes["onkeydown"] = "javascript:enterKey(event);";
                txtBatchSize.ID = "VusersCount";
                txtBatchSize.Width = Unit.Pixel(TOOLBAR_HEIGHT);
                txtBatchSize.Text = actionData.VusersBatch.VusersCount.ToString();
                _actionControl.Controls.Add(txtBatchSize);

                var specialLabel = new Label();
                specialLabel.Text = StopVusersControlEveryIntervalText;
                _actionControl.Controls.Add(specialLabel);

                var txtInterval = new TextBox();
                txtInterval.Attributes["onkeydown"] = "javascript:enterKey(event);";
                txtInterval.ID = "TimeIntervalSecs";
                txtInterval.Attributes.Add("onkeyup", "ValidateTime(this);");
                txtInterval.CssClass = "";
                txtInterval.Style.Add("width", "100px !important");
                txtInterval.Text = GetTimeControlFormatter(actionData.VusersBatch.TimeIntervalSecs, false);
                _actionControl.Controls.Add(txtInterval);

                commandLabel = new Label();

                commandLabel.Text = StopVusersControlIntervalFormatText;
                _actionControl.Controls.Add(commandLabel);
            }
            else
            {
                commandLabel.Text = actionData.GetProperty();
                _actionControl.Controls.Add(commandLabel);
            }

            return _actionControl;
        }

        /// <summary>
        /// The argument order is batch, interval, total, which is the reverse of SetRampUpControl's
        /// total-first order. A zero batch is rejected, and a positive total caps the batch: batch
        /// 10 with total 4 becomes batch 4.
        /// </summary>
        private void SetRampDownControl(int vusersCount, int timeIntervalSecs, int totalVusers)
        {
            if (vusersCount == 0)
            {
                DisplayTextMessages(ErrMesNumberVusersZero, true);
            }
            else
            {
                if (vusersCount > totalVusers && totalVusers > 0)
                {
                    vusersCount = totalVusers;
                }
                ActionTypes.RampDown actionData = new ActionTypes.RampDown(vusersCount, timeIntervalSecs, totalVusers);
                ReplaceSelectedAction(actionData);
            }
        }

        /// <summary>
        /// Three fallbacks. On a Change, the batch equals the posted total (at least 1) every 30 s,
        /// so TotalVUsers 8 gives RampDown(8, 30, 8). When both VusersCount and TimeIntervalSecs
        /// were posted, those values are used, with the batch also serving as the total. Otherwise
        /// the action is batch 1 every 15 s with a total of 0.
        /// </summary>
        private void SetRampDownControl()
        {
            ActionTypes.RampDown actionData;
            if (txtActionInfo.Text == "Change")
            {
                var totalUVusers = System.Convert.ToInt32(RequestFormValue("TotalVUsers", "0"));
                var vusersCount = totalUVusers;
                if (vusersCount == 0) { vusersCount++; }
                var timeIntervalSecs = 30;
                actionData = new ActionTypes.RampDown(vusersCount, timeIntervalSecs, totalUVusers);
            }
            else if (RequestFormValue("VusersCount", "0") != null &&
                     RequestFormValue("TimeIntervalSecs", "0") != null)
            {
                // expected time format is hh:mm:ss
                int vusers = 0;
                int timeIntervalSecs = 0;

                {
                    vusers = System.Convert.ToInt32(RequestFormValue("VusersCount", "0"));
                    string[] timeStrings = RequestFormValue("TimeIntervalSecs", "0").Split(new char[] { ':' });
                    timeIntervalSecs = System.Convert.ToInt32(timeStrings[2]) + 60 * System.Convert.ToInt32(timeStrings[1]) +
                                       3600 * System.Convert.ToInt32(timeStrings[0]);
                }
                // The posted batch is passed as both the batch size and the total.
                actionData = new ActionTypes.RampDown(vusers, timeIntervalSecs, vusers);
            }
            else
            {
                actionData = new ActionTypes.RampDown(1, 15, 0);
            }
            ReplaceSelectedAction(actionData);
        }
        #endregion

        #region Init Machines Controls
        /// <summary>
        /// Editor for initializing all vusers together: a combo with the simultaneous item
        /// selected, then a DelayAfterInitialization textbox showing the active scheduler's delay
        /// as hh:mm:ss. The delay belongs to the scheduler's InitializationData, not to the action.
        /// </summary>
        private Control GetInitAll(SchedulerUI.SchedulerDataModel.SchedulerAction actionToShow)
        {
            _actionControl = new HtmlGenericControl("span");
            var commandLabel = new Label();
            commandLabel.Attributes["class"] = "text-regular";
            var actionData = actionToShow.ActionData as ActionTypes.InitAll;
            bool actionEquals = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null && _schedulerDataModel.ActiveBaseScheduler.SelectedAction != null)
            {
                actionEquals = _schedulerDataModel.ActiveBaseScheduler.SelectedAction.Equals(actionToShow);
            }
            if (actionEquals)
            {
                _extenderControlsList.Clear();
                _extenderControlsList.Add("DelayAfterInitialization");
                commandLabel.Text = InitVuserControlInitializeText;
                _actionControl.Controls.Add(commandLabel);

                RadComboBox lbRunVusersOptions = GetRadComboBox(actionToShow.Type);
                lbRunVusersOptions.OnClientSelectedIndexChanged = "function () {displayDynamicArea('ctl00_PageContent_Scheduler_SchedulerGrid_" + lbRunVusersOptions.ClientID + "','" + "INIT_ALL" + "', " + (listActions.Rows.Count - 1) + ");}";
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(InitVuserControlAllVusersSimultaneosly, "INIT_ALL"));
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(InitVuserControlAllVusersGradually, "RAMP_INIT_ALL"));
                // The each-before-it-runs option is offered only when the groups scheduler is not
                // set to initialize all before start.
                if (!_schedulerDataModel.SchedulersData.ActiveManualScheduler.GroupsScheduler.IsInitAllBeforeStart)
                {
                    lbRunVusersOptions.Items.Add(new RadComboBoxItem(InitVuserControlEachVusersBeforeItRuns,
                                                                              "RAMP_INIT_AS_PART_OF_RUN"));
                }

                lbRunVusersOptions.Items[0].Selected = true;
                _actionControl.Controls.Add(lbRunVusersOptions);

                commandLabel = new Label();
                commandLabel.Text = InitVuserControlEachVusersBeforeItRunsWaitFor;
                _actionControl.Controls.Add(commandLabel);
                int initialDelay = 0;
                // ActiveBaseScheduler is known to be non-null here, because the editor branch only
                // runs after actionEquals was true.
                if (_schedulerDataModel != null)
                {
                    initialDelay = _schedulerDataModel.ActiveBaseScheduler.InitializationData.DelayAfterInitialization;
                }
                var timeControl = new TextBox();
                timeControl.Attributes["onkeydown"] = "javascript:enterKey(event);";
                timeControl.ID = "DelayAfterInitialization";
                timeControl.Attributes.Add("onkeyup", "ValidateTime(this);");
                timeControl.Width = Unit.Pixel(70);
                timeControl.Text = GetTimeControlFormatter(initialDelay, false);

                _actionControl.Controls.Add(timeControl);

                commandLabel = new Label();
                commandLabel.Text = InitVuserControlEachVusersBeforeItRunsWaitForFormat;
                _actionControl.Controls.Add(commandLabel);
            }
            else
            {
                // The display text appends the wait after initialization, or nothing when the
                // delay is 0.
                commandLabel.Text = actionData.GetProperty() + GetDelayAfterInitProperty();
                _actionControl.Controls.Add(commandLabel);
            }

            return _actionControl;
        }

        /// <summary>
        /// Editor for gradual initialization: like GetInitAll but with the gradual item selected,
        /// plus VusersCount and TimeIntervalSecs inputs and a line break before the delay textbox;
        /// all three IDs are listed for extenders.
        /// </summary>
        private Control GetRampInitAll(SchedulerUI.SchedulerDataModel.SchedulerAction actionToShow)
        {
            _actionControl = new HtmlGenericControl("span");
            var commandLabel = new Label();

            var actionData = actionToShow.ActionData as ActionTypes.RampInitAll;
            bool actionEquals = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null && _schedulerDataModel.ActiveBaseScheduler.SelectedAction != null)
            {
                actionEquals = _schedulerDataModel.ActiveBaseScheduler.SelectedAction.Equals(actionToShow);
            }
            if (actionEquals)
            {
                _extenderControlsList.Clear();
                _extenderControlsList.Add("VusersCount");
                _extenderControlsList.Add("TimeIntervalSecs");
                _extenderControlsList.Add("DelayAfterInitialization");
                commandLabel.Text = InitVuserControlInitializeText;
                _actionControl.Controls.Add(commandLabel);

                RadComboBox lbRunVusersOptions = GetRadComboBox(actionToShow.Type);
                lbRunVusersOptions.OnClientSelectedIndexChanged = "function () {displayDynamicArea('ctl00_PageContent_Scheduler_SchedulerGrid_" + lbRunVusersOptions.ClientID + "','" + "RAMP_INIT_ALL" + "', " + (listActions.Rows.Count - 1) + ");}";
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(InitVuserControlAllVusersSimultaneosly, "INIT_ALL"));
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(InitVuserControlAllVusersGradually, "RAMP_INIT_ALL"));
                if (!_schedulerDataModel.SchedulersData.ActiveManualScheduler.GroupsScheduler.IsInitAllBeforeStart)
                {
                    lbRunVusersOptions.Items.Add(new RadComboBoxItem(InitVuserControlEachVusersBeforeItRuns,
                                                                              "RAMP_INIT_AS_PART_OF_RUN"));
                }

                lbRunVusersOptions.Items[1].Selected = true;
                _actionControl.Controls.Add(lbRunVusersOptions);

                var txtBatchSize = new TextBox();
                txtBatchSize.Attributes["onkeydown"] = "javascript:enterKey(event);";
                txtBatchSize.ID = "VusersCount";
                txtBatchSize.Width = Unit.Pixel(TOOLBAR_HEIGHT);
                txtBatchSize.Text = actionData.VusersBatch.VusersCount.ToString();
                txtBatchSize.Style.Add("margin-left", "3pt");
                txtBatchSize.Style.Add("margin-right", "3pt");
                _actionControl.Controls.Add(txtBatchSize);

                commandLabel = new Label();
                commandLabel.Text = StopVusersControlEveryIntervalText;
                _actionControl.Controls.Add(commandLabel);

                var txtInterval = new TextBox();
                txtInterval.Attributes["onkeydown"] = "javascript:enterKey(event);";
                txtInterval.ID = "TimeIntervalSecs";
                txtInterval.Attributes.Add("onkeyup", "ValidateTime(this);");
                txtInterval.CssClass = "";
                txtInterval.Style.Add("width", "100px !important");
                txtInterval.Text = GetTimeControlFormatter(actionData.VusersBatch.TimeIntervalSecs, false);
                _actionControl.Controls.Add(txtInterval);

                commandLabel = new Label();
                commandLabel.Text = StopVusersControlIntervalFormatText;
                _actionControl.Controls.Add(commandLabel);
                // The break puts the delay label and textbox on a second line under the batch and
                // interval inputs.
                var useLessLiteral = new Literal();
                useLessLiteral.Text = "<br>";
                _actionControl.Controls.Add(useLessLiteral);

                commandLabel = new Label();
                commandLabel.Text = InitVuserControlEachVusersBeforeItRunsWaitFor;
                _actionControl.Controls.Add(commandLabel);
                int initialDelay = 0;
                if (_schedulerDataModel != null && _schedulerDataModel.ActiveBaseScheduler != null)
                {
                    initialDelay = _schedulerDataModel.ActiveBaseScheduler.InitializationData.DelayAfterInitialization;
                }
                var timeControl = new TextBox();
                timeControl.Attributes["onkeydown"] = "javascript:enterKey(event);";
                timeControl.ID = "DelayAfterInitialization";
                timeControl.Attributes.Add("onkeyup", "ValidateTime(this);");
                timeControl.Width = Unit.Pixel(70);
                timeControl.Text = GetTimeControlFormatter(initialDelay, false);

                _actionControl.Controls.Add(timeControl);

                commandLabel = new Label();
                commandLabel.Text = InitVuserControlEachVusersBeforeItRunsWaitForFormat;
                _actionControl.Controls.Add(commandLabel);
            }
            else
            {
                commandLabel.Text = actionData.GetProperty() + GetDelayAfterInitProperty();
                _actionControl.Controls.Add(commandLabel);
            }

            return _actionControl;
        }

        /// <summary>
        /// Editor for initializing each vuser before it runs: no inputs, only the combo. All three
        /// items are always added here, so index 2 exists when it is selected.
        /// </summary>
        private Control GetRampInitAsPartofRun(SchedulerUI.SchedulerDataModel.SchedulerAction actionToShow)
        {
            _actionControl = new HtmlGenericControl("span");
            var commandLabel = new Label();

            var actionData = actionToShow.ActionData as ActionTypes.RampInitAsPartOfRun;
            bool actionEquals = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null && _schedulerDataModel.ActiveBaseScheduler.SelectedAction != null)
            {
                actionEquals = _schedulerDataModel.ActiveBaseScheduler.SelectedAction.Equals(actionToShow);
            }
            if (actionEquals)
            {
                _extenderControlsList.Clear();
                commandLabel.Text = InitVuserControlInitializeText;
                _actionControl.Controls.Add(commandLabel);

                RadComboBox lbRunVusersOptions = GetRadComboBox(actionToShow.Type);
                lbRunVusersOptions.OnClientSelectedIndexChanged = "function () {displayDynamicArea('ctl00_PageContent_Scheduler_SchedulerGrid_" + lbRunVusersOptions.ClientID + "','" + "RAMP_INIT_AS_PART_OF_RUN" + "', " + (listActions.Rows.Count - 1) + ");}";
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(InitVuserControlAllVusersSimultaneosly, "INIT_ALL"));
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(InitVuserControlAllVusersGradually, "RAMP_INIT_ALL"));
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(InitVuserControlEachVusersBeforeItRuns,
                                                                          "RAMP_INIT_AS_PART_OF_RUN"));
                lbRunVusersOptions.Items[2].Selected = true;
                _actionControl.Controls.Add(lbRunVusersOptions);
            }
            else
            {
                commandLabel.Text = actionData.GetProperty();
                _actionControl.Controls.Add(commandLabel);
            }

            return _actionControl;
        }

        /// <summary>
        /// Stores the posted hh:mm:ss delay in the active scheduler's InitializationData as
        /// seconds; 00:02:00 gives 120. It is skipped when the key was not posted or there is no
        /// active scheduler.
        /// </summary>
        private void SetDelayAfterInitialization()
        {
            if (RequestFormValue("DelayAfterInitialization", "0") != null && _schedulerDataModel.ActiveBaseScheduler != null)
            {
                // expected time format is hh:mm:ss
                string[] timeStrings = RequestFormValue("DelayAfterInitialization", "0").Split(new char[] { ':' });
                int initialDelay = System.Convert.ToInt32(timeStrings[2]) + 60 * System.Convert.ToInt32(timeStrings[1]) +
                                       3600 * System.Convert.ToInt32(timeStrings[0]);
                _schedulerDataModel.ActiveBaseScheduler.InitializationData.DelayAfterInitialization = initialDelay;
            }
        }

        /// <summary>
        /// Replaces the action first and then stores the delay, which lives outside the action.
        /// </summary>
        private void SetInitAll()
        {
            ActionTypes.InitAll actionData = new ActionTypes.InitAll();
            ReplaceSelectedAction(actionData);
            SetDelayAfterInitialization();
        }

        /// <summary>
        /// A zero batch size rejects the action, but the posted delay is still stored.
        /// </summary>
        private void SetRampInitAll(int vusersCount, int timeInterval)
        {
            if (vusersCount == 0)
            {
                DisplayTextMessages(ErrMesNumberVusersZero, true);
            }
            else
            {
                ActionTypes.RampInitAll actionData = new ActionTypes.RampInitAll(vusersCount, timeInterval);
                ReplaceSelectedAction(actionData);
            }
            SetDelayAfterInitialization();
        }

        private void SetRampInitAll()
        {
            ActionTypes.RampInitAll actionData = new ActionTypes.RampInitAll();
            ReplaceSelectedAction(actionData);
            SetDelayAfterInitialization();
        }

        /// <summary>
        /// No delay is stored, because this editor has no delay input.
        /// </summary>
        private void SetRampInitAsPartofRun()
        {
            ActionTypes.RampInitAsPartOfRun actionData = new ActionTypes.RampInitAsPartOfRun();
            ReplaceSelectedAction(actionData);
        }
        #endregion

        #region DurationEx Controls
        /// <summary>
        /// Shared editor for RunUntilComplete, RunIndefinitely and Duration. The duration-mode
        /// combo appears only when the active scheduler says the selected action can become
        /// run-until-complete. A Duration row also gets a DayNTimeIntervalSecs textbox in
        /// dd.hh:mm:ss, which OnPreRender masks.
        /// </summary>
        private Control GetDurationEx(SchedulerUI.SchedulerDataModel.SchedulerAction actionToShow)
        {
            _actionControl = new HtmlGenericControl("span");
            var commandLabel = new Label();

            bool actionEquals = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null && _schedulerDataModel.ActiveBaseScheduler.SelectedAction != null)
            {
                actionEquals = _schedulerDataModel.ActiveBaseScheduler.SelectedAction.Equals(actionToShow);
            }

            if (actionEquals)
            {
                // If the mode cannot change, no combo is built and the extender list is not
                // cleared.
                if (_schedulerDataModel.ActiveBaseScheduler.CanReplaceSelectedActionByRunUntilComplete())
                {
                    _extenderControlsList.Clear();
                    commandLabel.Text = RunDurationControlRunPrefixText;
                    _actionControl.Controls.Add(commandLabel);

                    var lbRunvaila = GetRadComboBox(actionToShow.Type);
                    lbRunvaila.OnClientSelectedIndexChanged = "function () {displayDynamicArea('ctl00_PageContent_Scheduler_SchedulerGrid_" + lbRunvaila.ClientID + "','" + "UNTIL_COMPLETE" + "', " + (listActions.Rows.Count - 1) + ");}";
                    lbRunvaila.Items.Add(new RadComboBoxItem(RunDurationControlRunUntilComplete, "UNTIL_COMPLETE"));
                    lbRunvaila.Items.Add(new RadComboBoxItem(RunDurationControlRunFor, "DURATION"));
                    if (_schedulerDataModel.ActiveBaseScheduler.IsClassicMode)
                    {
                        lbRunvaila.Items.Add(new RadComboBoxItem(RunDurationControlRunIndefinitely, "INDEFINITELY"));
                    }

                    // The selection follows the item order above: Duration selects 1,
                    // RunIndefinitely selects 2, and anything else, such as RunUntilComplete,
                    // selects 0.
                    switch (actionToShow.Type)
                    {
                        case ActionTypes.ActionType.TypeEnum.Duration:
                            lbRunvaila.SelectedIndex = 1;
                            break;
                        case ActionTypes.ActionType.TypeEnum.RunIndefinitely:
                            lbRunvaila.SelectedIndex = 2;
                            break;
                        default:
                            lbRunvaila.SelectedIndex = 0;
                            break;
                    }

                    _actionControl.Controls.Add(lbRunvaila);
                }

                // Runs whether or not the combo was built, so a Duration row always gets its time
                // input in the editor.
                if (actionToShow.Type == ActionTypes.ActionType.TypeEnum.Duration)
                {
                    _extenderControlsList.Add("DayNTimeIntervalSecs");
                    ActionTypes.Duration actionData = actionToShow.ActionData as ActionTypes.Duration;

                    TextBox txtName = new TextBox();
                    txtName.Attributes["onkeydown"] = "javascript:enterKey(event);";
                    txtName.ID = "DayNTimeIntervalSecs";
                    txtName.Attributes.Add("onkeyup", "ValidateDayNTime(this);");
                    txtName.Style.Add("width", "100px !important");
                    txtName.Style.Add("margin-left", "3pt");
                    txtName.Style.Add("margin-right", "3pt");

                    // With days included, 90061 s is shown as 01.01:01:01.
                    txtName.Text = GetTimeControlFormatter(actionData.RunForSeconds, true);

                    _actionControl.Controls.Add(txtName);
                    commandLabel = new Label();

                    commandLabel.Text = RunDurationControlRunForTimeFormat;
                    _actionControl.Controls.Add(commandLabel);
                }
            }
            else
            {
                commandLabel.Text = actionToShow.ActionData.GetProperty(); ;
                _actionControl.Controls.Add(commandLabel);
            }

            return _actionControl;
        }

        /// <summary>
        /// Replaces the selected action with a Duration of timeIntervalSecs; ReplaceSelectedAction
        /// then sets DurationSeconds mode.
        /// </summary>
        private void SetDuration(int timeIntervalSecs)
        {
            ActionTypes.Duration actionData = new ActionTypes.Duration(timeIntervalSecs);
            ReplaceSelectedAction(actionData);
        }
        #endregion

        #region Generic functions
        /// <summary>
        /// Central write path for every Set* method. It swaps the scheduler's SelectedAction for a
        /// SchedulerAction that wraps actionData, shows the resulting status, and then keeps the
        /// scheduler's DurationMode in step with duration-type actions. Nothing happens when there
        /// is no active base scheduler.
        /// </summary>
        private void ReplaceSelectedAction(ActionTypes.ActionType actionData)
        {
            if (_schedulerDataModel.ActiveBaseScheduler == null)
            {
                return;
            }

            // The replacement goes through the model's ReplaceAction, whose status decides the
            // message shown below.
            ActionOperationStatus actionReplaced = _schedulerDataModel.ActiveBaseScheduler.ReplaceAction(_schedulerDataModel.ActiveBaseScheduler.SelectedAction,
                                                     new SchedulerAction(actionData));

            // The status is shown before the mode update and before any StopAll insert below; the
            // insert's own status is not displayed.
            DisplayTextMessages(actionReplaced);

            switch (actionData.Type)
            {
                // Only the three duration types change DurationMode; all other action types leave
                // it as it was.
                case ActionTypes.ActionType.TypeEnum.RunIndefinitely:
                case ActionTypes.ActionType.TypeEnum.RunUntilComplete:
                    _schedulerDataModel.ActiveBaseScheduler.SchedulerRunMode.DurationMode =
                        actionData.Type == ActionTypes.ActionType.TypeEnum.RunUntilComplete ? DurationMode.RunUntilComplete : DurationMode.RunIndefinitely;
                    break;
                case ActionTypes.ActionType.TypeEnum.Duration:
                    _schedulerDataModel.ActiveBaseScheduler.SchedulerRunMode.DurationMode = DurationMode.DurationSeconds;
                    SchedulerAction lastAction = _schedulerDataModel.ActiveBaseScheduler.GetLastAction();
                    // In classic mode, a Duration gets a StopAll inserted, with a null position
                    // argument, unless the last action already is a StopAll or a RampDownAll.
                    if (_schedulerDataModel.ActiveBaseScheduler.IsClassicMode && lastAction.ActionData.Type != ActionTypes.ActionType.TypeEnum.StopAll && lastAction.ActionData.Type != ActionTypes.ActionType.TypeEnum.RampDownAll)
                    {
                        SchedulerAction stopAll = new SchedulerAction();
                        stopAll.ActionData = new ActionTypes.StopAll();
                        _schedulerDataModel.ActiveBaseScheduler.InsertAction(stopAll, null);
                    }
                    break;
            }
        }

        /// <summary>
        /// Clears the message area, then shows the parsed status as an error if it is not Valid. If
        /// no error text was set, it warns when the scheduler has a ramp-up immediately followed by
        /// a ramp-down, so an error text takes precedence over that warning.
        /// </summary>
        public void DisplayTextMessages(ActionOperationStatus actionOperationStatus)
        {
            txtMessages.Text = String.Empty;
            // NoChange, which SetSelectedSchedulerRow sends, is also not Valid, so what appears
            // then depends on the text ParseActionOperationStatus returns for it.
            if (actionOperationStatus != ActionOperationStatus.Valid)
            {
                txtMessages.CssClass = "text-error";
                txtMessages.Text = BaseScheduler.ParseActionOperationStatus(actionOperationStatus);
            }

            // The ramp-up/ramp-down check runs only while the text is still empty.
            if (_schedulerDataModel.ActiveBaseScheduler != null && txtMessages.Text == String.Empty && _schedulerDataModel.ActiveBaseScheduler.HasRampUpAndImmediatelyRampDown())
            {
                txtMessages.CssClass = "text-error";
                txtMessages.Text = ErrMesHasRampUpAndImmediatelyRampDown;
            }
        }

        /// <summary>
        /// A non-error message keeps whatever CssClass an earlier error set.
        /// </summary>
        public void DisplayTextMessages(string message, bool errorMessage)
        {
            if (errorMessage)
            {
                txtMessages.CssClass = "text-error";
                txtMessages.Text = message;
            }
            else
            {
                txtMessages.Text = message;
            }
        }

        #endregion
        /// <summary>
        /// Bumps _controlId so this row's combos get a new ID number, then dispatches on the action
        /// type to the matching Get* builder; the three duration types share GetDurationEx.
        /// </summary>
        private Control InitActionContorls(SchedulerUI.SchedulerDataModel.SchedulerAction actionToShow)
        {
            _controlId++;
            switch (actionToShow.Type)
            {
                case ActionTypes.ActionType.TypeEnum.StartUpAtScenarioBegining:
                    return GetStartUpAtScenarioBegining(actionToShow);
                case ActionTypes.ActionType.TypeEnum.StartUpAtScenarioWithDelay:
                    return GetStartUpAtScenarioWithDelay(actionToShow);
                case ActionTypes.ActionType.TypeEnum.StartUpAfterGroup:
                    return GetStartUpAfterGroup(actionToShow);
                case ActionTypes.ActionType.TypeEnum.InitAll:
                    return GetInitAll(actionToShow);
                case ActionTypes.ActionType.TypeEnum.RampInitAll:
                    return GetRampInitAll(actionToShow);
                case ActionTypes.ActionType.TypeEnum.RampInitAsPartOfRun:
                    return GetRampInitAsPartofRun(actionToShow);
                case ActionTypes.ActionType.TypeEnum.RampUp:
                    return GetRampUpControl(actionToShow);
                case ActionTypes.ActionType.TypeEnum.RampUpAll:
                    return GetRampUpAllControl(actionToShow);
                case ActionTypes.ActionType.TypeEnum.RunAll:
                    return GetRunAllControl(actionToShow);
                case ActionTypes.ActionType.TypeEnum.Run:
                    return GetRunControl(actionToShow);
                case ActionTypes.ActionType.TypeEnum.RunUntilComplete:
                case ActionTypes.ActionType.TypeEnum.RunIndefinitely:
                case ActionTypes.ActionType.TypeEnum.Duration:
                    return GetDurationEx(actionToShow);
                case ActionTypes.ActionType.TypeEnum.StopAll:
                    return GetStopAllControl(actionToShow);
                case ActionTypes.ActionType.TypeEnum.RampDownAll:
                    return GetRampDownAllControl(actionToShow);
                case ActionTypes.ActionType.TypeEnum.Stop:
                    return GetStopControl(actionToShow);
                case ActionTypes.ActionType.TypeEnum.RampDown:
                    return GetRampDownControl(actionToShow);
                // Any type not listed gets a read-only label made of ActionTypeText, the type
                // name, a space and the action's property text.
                default:
                    Label generalLabel = new Label();
                    HtmlGenericControl currentActionControl = new HtmlGenericControl("span");
                    generalLabel.Text = ActionTypeText + actionToShow.Type + " " + actionToShow.ActionData.GetProperty();
                    currentActionControl.Controls.Add(generalLabel);
                    return currentActionControl;
            }
        }

        /// <summary>
        /// Converts the posted editor values into a new action of type rowType. When
        /// setDefaultValues is true, each case ignores the posted fields and calls its
        /// parameterless Set* overload, which builds defaults or keeps selected posted values.
        /// </summary>
        private void SaveVaulesGenericContorls(string rowType, bool setDefaultValues)
        {
            // These three use a null default, so an empty field and a missing field both read as
            // null and send their cases to the parameterless overloads. TotalVUsers instead reads
            // an empty field as "0".
            string txtName = RequestFormValue("TimeIntervalSecs", null);
            string selectedGroupName = RequestFormValue("groupName", null);
            string txtBatchSize = RequestFormValue("VusersCount", null);
            string txtVusers = RequestFormValue("TotalVUsers", "0");

            // A Change forces the default branches, whatever the caller passed.
            if (txtActionInfo.Text == "Change")
            {
                setDefaultValues = true;
            }
            // The parse ignores case, so the RUN fallback written by Render parses to Run. A
            // string that names no enum member throws ArgumentException.
            switch ((ActionTypes.ActionType.TypeEnum)Enum.Parse(typeof(ActionTypes.ActionType.TypeEnum), rowType, true))
            {
                case ActionTypes.ActionType.TypeEnum.StartUpAtScenarioBegining:
                    SetStartUpAtScenarioBegining();
                    break;
                case ActionTypes.ActionType.TypeEnum.StartUpAtScenarioWithDelay:
                    if (setDefaultValues == false && txtName != null)
                    {
                        var timeStrings = txtName.Split(new char[] { ':' });
                        // The TimeSpan constructor takes hours, minutes and seconds in that order,
                        // so 00:00:45 gives a 45 s delay.
                        var initialDelay = new TimeSpan(Convert.ToInt32(timeStrings[0]), Convert.ToInt32(timeStrings[1]), Convert.ToInt32(timeStrings[2]));
                        SetStartUpAtScenarioWithDelay(initialDelay);
                    }
                    else
                    {
                        SetStartUpAtScenarioWithDelay();
                    }

                    break;
                case ActionTypes.ActionType.TypeEnum.StartUpAfterGroup:
                    if (setDefaultValues == false && selectedGroupName != null)
                    {
                        // The group is looked up by the name posted from the groupName combo in
                        // the after-group editor.
                        Group group = _schedulerDataModel.Groups[selectedGroupName];
                        SetStartUpAfterGroup(group);
                    }
                    else
                    {
                        SetStartUpAfterGroup();
                    }
                    break;
                case ActionTypes.ActionType.TypeEnum.InitAll:
                    // InitAll has no posted action fields, so setDefaultValues does not affect it;
                    // SetInitAll still stores the posted delay.
                    SetInitAll();
                    break;
                case ActionTypes.ActionType.TypeEnum.RampInitAll:
                    if (setDefaultValues == false && txtBatchSize != null && txtName != null)
                    {
                        // The RampInitAll, RampUp, RampUpAll, RampDownAll and RampDown branches
                        // all parse the interval the same way: hh:mm:ss to seconds, so 00:00:20
                        // gives 20.
                        System.Int32 vusersCount = System.Convert.ToInt32(txtBatchSize);

                        string[] timeStrings = txtName.Split(new char[] { ':' });
                        int timeIntervalSecs = System.Convert.ToInt32(timeStrings[2]) + 60 * System.Convert.ToInt32(timeStrings[1]) +
                                               3600 * System.Convert.ToInt32(timeStrings[0]);

                        SetRampInitAll(vusersCount, timeIntervalSecs);
                    }
                    else
                    {
                        SetRampInitAll();
                    }
                    break;
                case ActionTypes.ActionType.TypeEnum.RampInitAsPartOfRun:
                    SetRampInitAsPartofRun();
                    break;
                case ActionTypes.ActionType.TypeEnum.RampUp:
                    if (setDefaultValues == false && txtBatchSize != null && txtName != null && txtVusers != null)
                    {
                        System.Int32 vusersCount = System.Convert.ToInt32(txtBatchSize);

                        string[] timeStrings = txtName.Split(new char[] { ':' });
                        int timeIntervalSecs = System.Convert.ToInt32(timeStrings[2]) + 60 * System.Convert.ToInt32(timeStrings[1]) +
                                               3600 * System.Convert.ToInt32(timeStrings[0]);

                        System.Int32 totalVusers = System.Convert.ToInt32(txtVusers);
                        SetRampUpControl(totalVusers, timeIntervalSecs, vusersCount);
                    }
                    else
                    {
                        SetRampUpControl();
                    }
                    break;
                case ActionTypes.ActionType.TypeEnum.Run:
                    {
                        if (setDefaultValues == false && txtVusers != null)
                        {
                            var totalVusers = Convert.ToInt32(txtVusers);
                            SetRunControl(totalVusers);
                        }
                        else
                        {
                            SetRunControl();
                        }

                    }
                    break;
                case ActionTypes.ActionType.TypeEnum.RampUpAll:
                    if (setDefaultValues == false && txtBatchSize != null && txtName != null)
                    {
                        var vusersCount = Convert.ToInt32(txtBatchSize);

                        var timeStrings = txtName.Split(new char[] { ':' });
                        int timeIntervalSecs = Convert.ToInt32(timeStrings[2]) + 60 * Convert.ToInt32(timeStrings[1]) +
                                               3600 * Convert.ToInt32(timeStrings[0]);

                        SetRampUpAllControl(vusersCount, timeIntervalSecs);
                    }
                    else
                    {
                        SetRampUpAllControl();
                    }
                    break;
                case ActionTypes.ActionType.TypeEnum.RunAll:
                    SetRunAllControl();
                    break;

                case ActionTypes.ActionType.TypeEnum.RunUntilComplete:
                    ReplaceSelectedAction(new ActionTypes.RunUntilComplete());
                    break;
                case ActionTypes.ActionType.TypeEnum.RunIndefinitely:
                    ReplaceSelectedAction(new ActionTypes.RunIndefinitely());
                    break;
                case ActionTypes.ActionType.TypeEnum.Duration:
                    // The posted-value branch runs only when the field was posted and defaults are
                    // not forced.
                    if (setDefaultValues == false && RequestFormValue("DayNTimeIntervalSecs", "0") != null)
                    {
                        // expected time format is dd.hh:mm:ss
                        string[] dayNtimestamp = RequestFormValue("DayNTimeIntervalSecs", "0").Split(new char[] { '.' });
                        // dd.hh:mm:ss is split on '.' first, so 01.02:00:30 becomes 01 and
                        // 02:00:30.
                        string[] timeStrings = dayNtimestamp[1].Split(new char[] { ':' });
                        // Continuing the example: 30 + 60 * 0 + 3600 * 2 + 86400 * 1 = 93630
                        // seconds.
                        int timeIntervalSecs = System.Convert.ToInt32(timeStrings[2]) + 60 * System.Convert.ToInt32(timeStrings[1]) + 3600 * System.Convert.ToInt32(timeStrings[0]) + 86400 * System.Convert.ToInt32(dayNtimestamp[0]);

                        SetDuration(timeIntervalSecs);
                    }
                    else if (RequestFormValue("DayNTimeIntervalSecs", "0") == null)
                    {
                        // A 300 s duration is used only when the field was not posted at all; if
                        // defaults are forced while the field is present, neither branch runs and
                        // the action is left unchanged.
                        SetDuration(300);
                    }
                    break;
                case ActionTypes.ActionType.TypeEnum.StopAll:
                    SetStopAllControl();
                    break;
                case ActionTypes.ActionType.TypeEnum.RampDownAll:
                    if (setDefaultValues == false && txtBatchSize != null && txtName != null)
                    {
                        var vusersCount = Convert.ToInt32(txtBatchSize);

                        var timeStrings = txtName.Split(new char[] { ':' });
                        int timeIntervalSecs = Convert.ToInt32(timeStrings[2]) + 60 * Convert.ToInt32(timeStrings[1]) +
                                               3600 * Convert.ToInt32(timeStrings[0]);

                        SetRampDownAllControl(vusersCount, timeIntervalSecs);
                    }
                    else
                    {
                        SetRampDownAllControl();
                    }
                    break;
                case ActionTypes.ActionType.TypeEnum.Stop:
                    {
                        if (setDefaultValues == false && txtVusers != null)
                        {
                            var totalVusers = Convert.ToInt32(txtVusers);
                            SetStopControl(totalVusers);
                        }
                        else
                        {
                            SetStopControl();
                        }
                    }
                    break;
                case ActionTypes.ActionType.TypeEnum.RampDown:
                    if (setDefaultValues == false && txtBatchSize != null && txtName != null && txtVusers != null)
                    {
                        System.Int32 vusersCount = System.Convert.ToInt32(txtBatchSize);

                        string[] timeStrings = txtName.Split(new char[] { ':' });
                        int timeIntervalSecs = System.Convert.ToInt32(timeStrings[2]) + 60 * System.Convert.ToInt32(timeStrings[1]) +
                                               3600 * System.Convert.ToInt32(timeStrings[0]);

                        int totalVusers = System.Convert.ToInt32(txtVusers);
                        SetRampDownControl(vusersCount, timeIntervalSecs, totalVusers);
                    }
                    else
                    {
                        SetRampDownControl();

                    }
                    break;

            }
        }

        /// <summary>
        /// Has three outcomes for the prefixed key: the posted text when it is non-empty,
        /// defaultVal when it was posted empty, and null when it was not posted at all, for example
        /// from a disabled or unrendered input. Callers compare with null to tell a missing field
        /// from a blank one.
        /// </summary>
        private string RequestFormValue(string key, string defaultVal = "0")
        {
            if (!string.IsNullOrEmpty(Request.Form[FormKeyPrefix + key]))
            {
                return (Request.Form[FormKeyPrefix + key]);
            }
            else if (Request.Form[FormKeyPrefix + key] == string.Empty)
            {
                // The empty string tested here comes from a field that was posted blank.
                return defaultVal;
            }

            // Null signals that the key was not posted at all, which callers use to pick their
            // fallback branch.
            return null;
        }

        #region Events

        /// <summary>
        /// Each event starts with a no-op handler, so raising it without subscribers just runs that
        /// handler.
        /// </summary>
        public event EventHandler<GridActionEventArgs> OnDeleteAction = (sender, args) => { };

        public event EventHandler<GridActionEventArgs> OnMoveAction = (sender, args) => { };

        public event EventHandler<GridActionEventArgs> OnSelectedRawChanged = (sender, args) => { };

        public event EventHandler<SelectionChangedEventArgs> OnSelectedActionChanged = (sender, args) => { };

        public event EventHandler<CopyGroupSchedulerEventArgs> OnCopySchedulerSettings = (sender, args) => { };

        public event EventHandler<EventArgs> OnDataChanged = (sender, args) => { };

        /// <summary>
        /// Handles the hidden row button's postback. The row id comes from txtSelectedRowId, not
        /// from the button.
        /// </summary>
        protected void btnEdit_Click(object sender, System.EventArgs e)
        {
            var btnEdit = (Button)sender;
            // int.Parse throws if the field is empty or not a number.
            var selectedRowId = int.Parse(txtSelectedRowId.Text);
            // The flag is true when the clicked button's RowId matches the row rendered as
            // editable last time and the action info is not Save. That sends
            // SaveVaulesGenericContorls to its default branches; a Save applies the posted inputs
            // instead.
            bool setDefualtValues = (txtPreviousEditableRowId.Text == btnEdit.Attributes["RowId"]) && (txtActionInfo.Text != "Save");
            SetSelectedSchedulerRow(selectedRowId, setDefualtValues, hidSelectedRowType.Value);
        }

        /// <summary>
        /// The order matters: the posted edit is applied to the still-selected action before
        /// OnSelectedRawChanged is raised for rowId. After that, the group vuser counts are
        /// resynced, the total label is refreshed, the messages are reset, OnDataChanged is raised
        /// and the client's unlockChangeSelectedRow call is registered.
        /// </summary>
        public void SetSelectedSchedulerRow(int rowId, bool setDefualtValues, string selectedRowType)
        {
            // Stored first, so GetSelectionIndex returns the new row while the save and the
            // listeners run.
            SelectedSchedulerRow = rowId;
            // ReplaceSelectedAction acts on the model's SelectedAction, which is still the
            // previously edited action at this point.
            SaveVaulesGenericContorls(selectedRowType, setDefualtValues);
            LoadTestObject.GroupsData.SyncSchedulerWithNumberVusersInGroups();
            // Raised after the save, so listeners see the updated model.
            OnSelectedRawChanged(this, new GridActionEventArgs(rowId));
            UpdateTotalVusers();
            // Clears the text set during the save before it applies NoChange, so messages from the
            // save do not survive this call.
            DisplayTextMessages(SchedulerUI.SchedulerDataModel.ActionOperationStatus.NoChange);
            FireSchedulerDataChanged("edit");
            // Registered as a client script block on each call; the script name suggests it
            // releases a lock taken by client code.
            ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), " unlockChangeSelectedRow();", true);
        }
        public int SelectedSchedulerRow { get; set; }

        /// <summary>
        /// Delegates to DeleteSchedulerAction with the posted row id.
        /// </summary>
        protected void imgBtnDelAction_Click(object sender, ImageClickEventArgs e)
        {
            var selectedRowId = int.Parse(txtSelectedRowId.Text);
            DeleteSchedulerAction(selectedRowId);
        }

        /// <summary>
        /// Deletes the model's ActiveAction; the row id does not choose what is deleted, it only
        /// sets the new selection. The selection then moves up one row, but not below 2: 5 becomes
        /// 4, 3 becomes 2, and 1 or 2 become 2.
        /// </summary>
        private void DeleteSchedulerAction(int selectedRowId)
        {
            // The deletion status is shown through the same path as replacements.
            ActionOperationStatus actionDeleted = _schedulerDataModel.ActiveBaseScheduler.DeleteAction(_schedulerDataModel.ActiveAction);
            DisplayTextMessages(actionDeleted);
            // The floor of 2 keeps the selection at row 2 or later after a deletion.
            if (selectedRowId <= 2)
            {
                selectedRowId = 2;
            }
            else
            {
                selectedRowId--;
            }
            txtSelectedRowId.Text = selectedRowId.ToString();

            /* Update the edit controls */
            OnSelectedRawChanged(this, new GridActionEventArgs(selectedRowId));

            FireSchedulerDataChanged("delete");
        }

        /// <summary>
        /// The clicked LinkButton carries the action type in its RowType attribute, which is parsed
        /// ignoring case.
        /// </summary>
        protected void BtnAddAction_Click(object sender, System.EventArgs e)
        {
            string actionName = ((LinkButton)sender).Attributes["RowType"];
            // An unknown name throws ArgumentException before anything is added.
            ActionTypes.ActionType.TypeEnum newActionType = (ActionTypes.ActionType.TypeEnum)Enum.Parse(typeof(ActionTypes.ActionType.TypeEnum), actionName, true);
            AddNewSchedulerAction(newActionType);
        }
        /// <summary>
        /// Splits the selected action of the selected base scheduler. On success it raises the
        /// model's data-changed event and registers a client postbackSelectedRow('Save'); on
        /// failure it shows the status. OnDataChanged is raised in both cases.
        /// </summary>
        private void SplitGroupScheduleAction()
        {
            SelectionState selectionState = _schedulerDataModel.Selection;
            // The split uses the model's Selection, not the grid's row id.
            ActionOperationStatus actionSplit = selectionState.SelectedBaseScheduler.SplitAction(selectionState.SelectedAction);
            if (actionSplit == ActionOperationStatus.Valid)
            {
                _schedulerDataModel.RaiseSchedulerDataChanged(this, new DataChangedEventArgs(_schedulerDataModel));
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "postbackSelectedRow('Save');", true);

            }
            else
            {
                DisplayTextMessages(actionSplit);
            }
            // Raised in both cases, so listeners rebuild the grid even after a rejected split.
            FireSchedulerDataChanged("split action");
        }

        /// <summary>
        /// Builds a Run(0), a 300 s Duration or, for Stop, a StopAll when the selected row is the
        /// last one and a plain Stop otherwise. It inserts the action relative to the model's
        /// ActiveAction, then flags the add so the client posts back with Save.
        /// </summary>
        private void AddNewSchedulerAction(ActionTypes.ActionType.TypeEnum actionType)
        {
            SchedulerAction newSchedulerAction = null;
            switch (actionType)
            {
                case ActionTypes.ActionType.TypeEnum.Run:
                    newSchedulerAction = new SchedulerAction(new ActionTypes.Run(0));
                    break;
                case ActionTypes.ActionType.TypeEnum.Stop:
                    // A stop added at the last row becomes a StopAll, which ends the schedule.
                    if (IsLastAction)
                    {
                        newSchedulerAction = new SchedulerAction(new ActionTypes.StopAll());
                    }
                    else
                    {
                        newSchedulerAction = new SchedulerAction(new ActionTypes.Stop());
                    }
                    break;
                case ActionTypes.ActionType.TypeEnum.Duration:
                    newSchedulerAction = new SchedulerAction(new ActionTypes.Duration(300));
                    break;
            }


            ActionOperationStatus actionInsert = _schedulerDataModel.ActiveBaseScheduler.InsertAction(newSchedulerAction, _schedulerDataModel.ActiveAction);
            // A rejected Stop is retried once as Stop(0); a failure of any other type is only
            // reported.
            if (actionInsert != ActionOperationStatus.Valid && actionType == ActionTypes.ActionType.TypeEnum.Stop)
            {
                newSchedulerAction = new SchedulerAction(new ActionTypes.Stop(0));
                actionInsert = _schedulerDataModel.ActiveBaseScheduler.InsertAction(newSchedulerAction, _schedulerDataModel.ActiveAction);
            }
            // The shown status is that of the last insert attempt.
            DisplayTextMessages(actionInsert);
            txtActionInfo.Text = "Add";
            ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), "postbackSelectedRow('Save');", true);
            // Advances the selected row by one, e.g. 3 becomes 4, whatever actionInsert returned;
            // int.Parse throws if the field is empty.
            txtSelectedRowId.Text = (int.Parse(txtSelectedRowId.Text) + 1).ToString();
            ;
            // Both the model's own change event and the grid's OnDataChanged are raised, with the
            // group vuser sync in between.
            _schedulerDataModel.RaiseSchedulerDataChanged(this, new DataChangedEventArgs(_schedulerDataModel));
            LoadTestObject.GroupsData.SyncSchedulerWithNumberVusersInGroups();
            FireSchedulerDataChanged("add_action");
        }

        /// <summary>
        /// Computes the enabled state of each toolbar command, keyed by command name. Add, start
        /// and duration follow IsSchedulerActionsEnabled, stop needs vusers left to stop after the
        /// active action, split needs a selected action that is not fixed, and apply is always on.
        /// Delete is DeleteActionEnabled after the lowering below. The result also goes to the
        /// page's graph buttons through ISchedulerHolder.
        /// </summary>
        public Dictionary<string, bool> SetActionButtonsStatus()
        {
            //default status for action buttons
            var actionButtonsState = new Dictionary<string, bool>
            {
                { "AddAction", false },
                { "StartVusersAction", false },
                { "DurationAction", false },
                { "StopVusersAction", false },
                { "DeleteAction", false },
                { "SplitAction", false },
                { "ApplyAction", true }
            };

            // These locals hold the stop and split results and stay false when there is no active
            // base scheduler.
            bool doesStopActionExist = false;
            bool doesAllowSplit = false;
            bool canAddAction = false;

            if (_schedulerDataModel.ActiveBaseScheduler != null)
            {
                int startVusers;
                int stopVusers;
                // The validator reports how many vusers could still be started and stopped after
                // the active action; only the stop count is used, for the stop button.
                _schedulerDataModel.ActiveBaseScheduler.GetValidator().GetFollowingActionValidRampData(_schedulerDataModel.ActiveAction,
                                                                                                   out startVusers,
                                                                                                   out stopVusers);
                doesStopActionExist = (stopVusers > 0);

                // When scheduling by group, deleting needs at least 4 rows, otherwise at least 3;
                // for example, 3 rows scheduled by group disable deleting.
                if (LoadTestObject.Scheduler.IsScheduledByGroup())
                {
                    if (listActions.Rows.Count < 4)
					{
                        DeleteActionEnabled = false;
                    }
                }
                else if (listActions.Rows.Count < 3)
                {
                    DeleteActionEnabled = false;
                }

                // Only actions the scheduler does not mark as fixed can be split.
                doesAllowSplit = !_schedulerDataModel.ActiveBaseScheduler.IsFixedAction(
                    _schedulerDataModel.ActiveBaseScheduler.SelectedAction);

                var durationMode = _schedulerDataModel.ActiveBaseScheduler.SchedulerRunMode.DurationMode;
                // Classic mode and run-until-complete both turn off split and delete, the same
                // conditions under which IsSchedulerActionsEnabled returns false.
                if (_schedulerDataModel.ActiveBaseScheduler.IsClassicMode || durationMode == DurationMode.RunUntilComplete)
                {
                    doesAllowSplit = false;
                    DeleteActionEnabled = false;
                }
            }
            else
            {
                DeleteActionEnabled = false;
                CopyActionEnabled = false;
                doesAllowSplit = false;
            }

            // The add, start and duration buttons share this one flag.
            canAddAction = IsSchedulerActionsEnabled();
            actionButtonsState["AddAction"] = canAddAction;
            actionButtonsState["StartVusersAction"] = canAddAction;
            actionButtonsState["DurationAction"] = canAddAction;
            actionButtonsState["StopVusersAction"] = doesStopActionExist;
            actionButtonsState["SplitAction"] = doesAllowSplit;
            // Besides clearing the flag, it registers a client call to disable the delete list.
            if (!DeleteActionEnabled)
            {
                ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), "disableDeleteActionsList();", true);
            }
            actionButtonsState["DeleteAction"] = DeleteActionEnabled;

            ((ISchedulerHolder)Page).UpdateGraphActionButtons(DeleteActionEnabled, doesAllowSplit);

            return actionButtonsState;
        }

        /// <summary>
        /// These four properties pick toolbar items by position, so the toolbar markup has to keep
        /// add, delete, split and apply as items 0 to 3.
        /// </summary>
        private RadToolBarItem AddActionDropdown
        {
            get
            {
                return schedulerToolbar.Items[0];
            }
        }
        private RadToolBarItem DeleteActionButton
        {
            get
            {
                return schedulerToolbar.Items[1];
            }
        }
        private RadToolBarItem SplitActionButton
        {
            get
            {
                return schedulerToolbar.Items[2];
            }
        }
        private RadToolBarItem ApplyActionButton
        {
            get
            {
                return schedulerToolbar.Items[3];
            }
        }

        /// <summary>
        /// Resets the four item images, then looks up each state key as a button command name and
        /// applies its enabled state and a refreshed tooltip. Keys with no button of that command
        /// name are skipped.
        /// </summary>
        public void UpdateSchedulerToolbar(Dictionary<string, bool> buttonsState)
        {
            SetImage(AddActionDropdown, "~/Images/SVG/Default/default_new.svg");
            SetImage(DeleteActionButton, "~/Images/SVG/Default/default_delete.svg");
            SetImage(SplitActionButton, "~/Images/SVG/Default/default_splite.svg");
            SetImage(ApplyActionButton, "~/Images/SVG/Default/default_drill-down.svg");

            // Only keys that match a toolbar button's command name have an effect.
            foreach (var buttonState in buttonsState)
            {
                RadToolBarItem button = schedulerToolbar.FindButtonByCommandName(buttonState.Key) as RadToolBarItem;
                if (button != null)
                {
                    button.Enabled = buttonState.Value;
                    ToolTipDelegate toolTipDelegate = (GetLocalResourceObject);
                    button.UpdateToolTip(toolTipDelegate);
                }
            }
        }

        /// <summary>
        /// When actions are disabled, also disables them on the client, using the same conditions
        /// as the toolbar flags.
        /// </summary>
        public void DisableActionWhileRunUntilCompleteMode()
        {
            if (!IsSchedulerActionsEnabled())
            {
                /* should disable action while we are  in Run until complete mode */
                ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), "disableActions();", true);
            }
        }

        /// <summary>
        /// Returns false without a model or an active scheduler, in classic mode, or in
        /// run-until-complete duration mode, and true otherwise.
        /// </summary>
        private bool IsSchedulerActionsEnabled()
        {
            _logger.Entry("IsSchedulerActionsEnabled");
            bool enabled = true;
            if (_schedulerDataModel != null && _schedulerDataModel.ActiveBaseScheduler != null)
            {
                var durationMode = _schedulerDataModel.ActiveBaseScheduler.SchedulerRunMode.DurationMode;
                if (_schedulerDataModel.ActiveBaseScheduler.IsClassicMode
                    || durationMode == DurationMode.RunUntilComplete)
                {
                    enabled = false;
                }
            }
            else
            {
                 enabled = false;
            }
            _logger.Exit("IsSchedulerActionsEnabled");
            return enabled;
        }
        /// <summary>
        /// On postbacks, attaches input extenders to the editor inputs of the editable row. Each
        /// extender is added only when the input exists under listActions and its ID was listed by
        /// the editor. Then, on every request, it refreshes the toolbar states, the
        /// run-until-complete lock, the total-vusers label and the default-scheduler flag before
        /// calling the base class.
        /// </summary>
        protected override void OnPreRender(System.EventArgs e)
        {
            // code should only run on Post Loads which are executing calcs
            if (this.Page.IsPostBack)
            {
                // Both checks are needed: FindControl confirms the input exists in this request's
                // table, and the list confirms the current editor created it.
                if (this.FindControl("listActions").FindControl("DelayAfterInitialization") != null && _extenderControlsList.Contains("DelayAfterInitialization"))
                {
                    // The 99:99:99 mask fixes hh:mm:ss digit positions. ClearMaskOnLostFocus =
                    // false keeps the colons in the posted value, and the Set* parsers rely on
                    // them when they split on ':'.
                    MaskedEditExtender =
                        new AjaxControlToolkit.MaskedEditExtender()
                        {
                            TargetControlID = "DelayAfterInitialization",
                            ID = "maskedEditExtenderDelayAfterInitialization",
                            Mask = "99:99:99",
                            ClearMaskOnLostFocus = false
                        };
                    _actionControl.Controls.Add(MaskedEditExtender);
                }


                // TimeIntervalSecs gets the same hh:mm:ss mask as the delay input.
                if (this.FindControl("listActions").FindControl("TimeIntervalSecs") != null && _extenderControlsList.Contains("TimeIntervalSecs"))
                {
                    MaskedEditExtender =
                        new AjaxControlToolkit.MaskedEditExtender()
                        {
                            TargetControlID = "TimeIntervalSecs",
                            ID = "maskedEditExtender",
                            Mask = "99:99:99",
                            ClearMaskOnLostFocus = false
                        };
                    _actionControl.Controls.Add(MaskedEditExtender);
                }
                if (this.FindControl("listActions").FindControl("DayNTimeIntervalSecs") != null && _extenderControlsList.Contains("DayNTimeIntervalSecs"))
                {
                    // The dd.hh:mm:ss mask uses the en-US culture, so the separators render as '.'
                    // and ':', matching the splits in the Duration parser.
                    MaskedEditExtender =
                        new AjaxControlToolkit.MaskedEditExtender()
                        {
                            TargetControlID = "DayNTimeIntervalSecs",
                            ID = "maskedEditExtender",
                            Mask = "99.99:99:99",
                            CultureName = "en-US",
                            ClearMaskOnLostFocus = false
                        };
                    _actionControl.Controls.Add(MaskedEditExtender);
                }
                // A Numbers filter lets only digits be typed, so the Convert.ToInt32 calls in the
                // Set* methods receive digit strings from typed input.
                if (this.FindControl("listActions").FindControl("TotalVusers") != null && _extenderControlsList.Contains("TotalVusers"))
                {
                    FilteredTextBoxExtender =
                        new AjaxControlToolkit.FilteredTextBoxExtender()
                        {
                            TargetControlID = "TotalVusers",
                            FilterType = AjaxControlToolkit.FilterTypes.Numbers
                        };
                    _actionControl.Controls.Add(FilteredTextBoxExtender);
                }
                if (this.FindControl("listActions").FindControl("VusersCount") != null && _extenderControlsList.Contains("VusersCount"))
                {
                    FilteredTextBoxExtender =
                        new AjaxControlToolkit.FilteredTextBoxExtender()
                        {
                            TargetControlID = "VusersCount",
                            FilterType = AjaxControlToolkit.FilterTypes.Numbers
                        };
                    _actionControl.Controls.Add(FilteredTextBoxExtender);
                }
            }
            // Button states are computed after the postback handlers have run, so they reflect the
            // current request's add, delete or split.
            Dictionary<string,bool> actionButtonsState = SetActionButtonsStatus();
            UpdateSchedulerToolbar(actionButtonsState);

            DisableActionWhileRunUntilCompleteMode();
            UpdateTotalVusers();
            // Written on each prerender, so the hidden field follows the scheduler's current
            // default flag.
            hidIsDefaultScheduler.Value = IsDefaultSchedulerAsInt.ToString();
            base.OnPreRender(e);
        }

        /// <summary>
        /// Hands the toolbar and the actions UpdatePanel to the base control's disable handling.
        /// </summary>
        protected override IEnumerable<Control> ControlsToDisable
        {
            get { return new Control[] { schedulerToolbar, listActionsUpdatePanel }; }
        }

        /// <summary>
        /// Writes the editable row's button id and type into hidden fields at render time, after
        /// this request's AddRow calls have set them. The next postback's btnEdit_Click and
        /// SaveVaulesGenericContorls then see what was shown.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            // An empty string when no row was editable, so the next click never matches a previous
            // row.
            txtPreviousEditableRowId.Text = this._currentEditableRowButtonId;
            // RUN is the fallback type when no row matched the selected action.
            hidSelectedRowType.Value = this._currentSelectedRowType ?? "RUN";
            base.Render(writer);
        }
        /// <summary>
        /// Dispatches toolbar postbacks by CommandName to the add, delete and split paths; any
        /// other command name does nothing.
        /// </summary>
        protected void OnToolbarButtonClick(object sender, RadToolBarEventArgs e)
        {
            var button = (RadToolBarButton)e.Item;
            string buttonName = button.CommandName;

            switch (buttonName)
            {
                case "AddVusers":
                    {                        
                        AddNewSchedulerAction(ActionTypes.ActionType.TypeEnum.Run);
                        break;
                    }
                case "AddDuration":
                    {
                        AddNewSchedulerAction(ActionTypes.ActionType.TypeEnum.Duration);
                        break;
                    }
                case "StopVusers":
                    {
                        AddNewSchedulerAction(ActionTypes.ActionType.TypeEnum.Stop);
                        break;
                    }
                case "DeleteAction":
                    {
                        var selectedRowId = int.Parse(txtSelectedRowId.Text);
                        DeleteSchedulerAction(selectedRowId);
                        break;
                    }
                case "SplitAction":
                    {
                        SplitGroupScheduleAction();
                        break;
                    }
                // The apply command runs no server code of its own here; Page_Load and OnPreRender
                // still run for its postback.
                case "ApplyAction":
                    break;
            }
        }

        /// <summary>
        /// Looks up the active group's scheduler in the selected manual scheduler and returns the
        /// groups it may start after. The after-group editor enumerates the result, and the
        /// start-option combos use its count.
        /// </summary>
        private SchedulerUI.SchedulerDataModel.GroupsScheduler GetValidGroupsScheduler()
        {
            var actGroup = _schedulerDataModel.Groups.ActiveGroup;
            // The active group's scheduler is the starting point for finding valid predecessors.
            var actGroupScheduler = _schedulerDataModel.Selection.SelectedManualScheduler.GroupsScheduler[actGroup];
            return _schedulerDataModel.Selection.SelectedManualScheduler.GroupsScheduler.GetValidPreviousGroups(actGroupScheduler);
        }

        /// <summary>
        /// Formats seconds as hh:mm:ss, or dd.hh:mm:ss when includeDays is set, with each part
        /// padded to two digits. For example, 3725 gives 01:02:05, and 00.01:02:05 with days.
        /// </summary>
        private static string GetTimeControlFormatter(int totalSeconds, bool includeDays)
        {
            var baseDateTime = new DateTime();
            // new DateTime() is midnight, so TimeOfDay is zero and the sum equals totalSeconds
            // split into days, hours, minutes and seconds.
            TimeSpan timeSpan = (baseDateTime.TimeOfDay).Add(new TimeSpan(0, 0, 0, totalSeconds));

            var displayDays = timeSpan.Days;
            var displayHours = timeSpan.Hours;
            var displayMinutes = timeSpan.Minutes;
            var displaySeconds = timeSpan.Seconds;

            string timeDisplayDays = displayDays.ToString();
            string timeDisplayHours = displayHours.ToString();
            string timeDisplayMinutes = displayMinutes.ToString();
            string timeDisplaySeconds = displaySeconds.ToString();

            // Each part is padded the same way: 0 becomes 00, 1 to 9 gain a leading zero, and 10
            // and above print unchanged.
            if (displayDays == 0)
            { timeDisplayDays = "00"; }
            else if (displayDays < 10)
            { timeDisplayDays = String.Format("0{0}", displayDays); }

            if (displayHours == 0)
            { timeDisplayHours = "00"; }
            else if (displayHours < 10)
            { timeDisplayHours = String.Format("0{0}", displayHours); }

            if (displayMinutes == 0)
            { timeDisplayMinutes = "00"; }
            else if (displayMinutes < 10)
            { timeDisplayMinutes = String.Format("0{0}", displayMinutes); }

            if (displaySeconds == 0)
            { timeDisplaySeconds = "00"; }
            else if (displaySeconds < 10)
            { timeDisplaySeconds = String.Format("0{0}", displaySeconds); }

            // Without includeDays the Days part is not printed, so only totals under 86400 s show
            // in full.
            if (includeDays)
            {
                return String.Format("{0}.{1}:{2}:{3}", timeDisplayDays, timeDisplayHours, timeDisplayMinutes, timeDisplaySeconds);
            }

            // hh:mm:ss is the form the colon-splitting parsers read back on the next postback.
            return String.Format("{0}:{1}:{2}", timeDisplayHours, timeDisplayMinutes, timeDisplaySeconds);
        }

        /// <summary>
        /// Returns an empty string when there is no delay or no active scheduler. Otherwise the
        /// delay as hh:mm:ss is the only argument to the WaitForTimePeriodAfterInitText format; 90
        /// s passes 00:01:30.
        /// </summary>
        private string GetDelayAfterInitProperty()
        {
            int initialDelay = 0;
            if (_schedulerDataModel != null && _schedulerDataModel.ActiveBaseScheduler != null)
            {
                initialDelay = _schedulerDataModel.ActiveBaseScheduler.InitializationData.DelayAfterInitialization;
            }
            // A zero delay adds nothing to the InitAll and RampInitAll labels.
            if (initialDelay == 0)
            {
                return string.Empty;
            }
            return string.Format(WaitForTimePeriodAfterInitText,
                                 GetTimeControlFormatter(initialDelay, false));
        }

        /// <summary>
        /// Raises the OnDataChanged event.
        /// </summary>
        private void FireSchedulerDataChanged(string source)
        {
            // The source argument is not forwarded; listeners receive only EventArgs.Empty.
            if (OnDataChanged != null) { OnDataChanged(this, EventArgs.Empty); }
        }

        /// <summary>
        /// Subscribed in Page_Load and removed in Page_PreRenderComplete; it only refreshes the
        /// total-vusers label.
        /// </summary>
        public void OnSchedulerDataChanged(object sender, EventArgs e)
        {
            _logger.Entry("OnSchedulerDataChanged");
            UpdateTotalVusers();
            _logger.Exit("OnSchedulerDataChanged");
        }

        #endregion
        #region Updates

        internal void UpdateSchedulerGrid()
        {
            // Marks the actions UpdatePanel to be re-rendered in the current partial postback.
            listActionsUpdatePanel.Update();
        }

        internal void UpdateSchedulerGridToolbar()
        {
        }

        #endregion

        #region Actions Grid columns width
        /// <summary>
        /// Takes the action column width from the ActionColumnWidth resource, using 113 when the
        /// resource is absent.
        /// </summary>
        private void SetActionsGridColumnsWidth()
        {
            int actionColumnWidth = GetControlWidth("ActionColumnWidth", GetLocalResourceObject);
            if (actionColumnWidth == -1)
            {
                actionColumnWidth = 113;
            }
            actionColumn.Width = actionColumnWidth.ToString();
        }
        /// <summary>
        /// Returns -1 when the delegate is null or yields null, so each caller can choose its own
        /// fallback.
        /// </summary>
        public static int GetControlWidth(string resourceKey, ControlWidthGetterDelegate action)
        {
            int width = -1;
            if (action != null)
            {
                Object actionWidthObj = action(resourceKey);
                if (actionWidthObj != null)
                {
                    // A value that is not an integer yields 0, because TryParse resets the out
                    // value to 0 on failure.
                    Int32.TryParse(actionWidthObj.ToString(), out width);
                }
            }
            return width;
        }

        #endregion
    }
}
