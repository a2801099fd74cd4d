/*
 * Renders the actions of the active load-test scheduler as an editable ASP.NET table and turns the
 * user's edits back into scheduler actions. AddRow calls InitActionContorls, which builds each
 * row: the row whose action equals the active scheduler's SelectedAction gets input boxes and
 * option drop-downs, and every other row gets a read-only label from the action's GetProperty
 * text. On a postback, the hidden button of the edited row runs btnEdit_Click, which reads the
 * posted fields by their fixed IDs, parses them in saveVaulesGenericContorls and passes a new
 * action to ReplaceSelectedAction. Toolbar commands add, delete or split actions, and OnPreRender
 * then attaches input extenders and sets the toolbar button states. Row state reaches the client
 * through hidden fields that Render fills and the next postback reads, and nothing in the grid
 * runs until SetSchedulerDataModel has supplied a model.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Collections.Generic;

using LTLogger = IXVEVO.LT.Logger.LTLogger;
using ILTLogger = IXVEVO.LT.Logger.ILTLogger;
using SchedulerUI;
using SchedulerUI.SchedulerDataModel;
using SchedulerUI.Events;
using System.Collections.Specialized;


namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs
{
    using LT.Design.Model;
    using PC.Web.UI.UserSite.ManageLoadTest;
    using Telerik.Web.UI;
    using static LT.Model.ODynamicHostRequestObject;
    using IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs.HelperClasses;

    public partial class SchedulerGrid : ManageLoadTestUserControlBase, ISchedulerGridControl
    {
        // Controls
        protected RadToolBar schedulerToolbar;
        protected RadToolBarSplitButton toolAddAction;
        protected RadToolBarButton toolStartVusersAction;
        protected RadToolBarButton toolDurationAction;
        protected RadToolBarButton toolStopVusersAction;
        protected RadToolBarButton toolDeleteAction;
        protected RadToolBarButton toolSplitAction;
        protected RadToolBarButton toolApplyAction;
        protected RadToolBarButton toolTotalVusers;
        protected UpdatePanel listActionsUpdatePanel;
        protected HtmlTableCell actionColumn;
        protected Label ActionsTableActionColumn;
        protected Label ActionsTablePropertiesColumn;
        protected HtmlGenericControl listActionsDiv;
        protected Table listActions;
        protected Label txtMessagesLabel;
        protected UpdatePanel txtMessagesUpdatePanel;
        protected Label txtMessages;
        /// <summary>
        /// Hidden text boxes and fields shared with the client script. Render fills
        /// txtPreviousEditableRowId and hidSelectedRowType from the row that was built as editable.
        /// On the next postback, btnEdit_Click uses them to compare the clicked row with that row
        /// and to know which action type to parse.
        /// </summary>
        protected TextBox txtEditableRowId;
        protected TextBox txtPreviousEditableRowId;
        /// <summary>
        /// Index of the selected table row, held as text. btnEdit_Click, the delete paths and
        /// AddNewSchedulerAction read it with int.Parse, so it must hold a number whenever they
        /// run. isLastAction uses TryParse and treats a bad value as 0.
        /// </summary>
        protected TextBox txtSelectedRowId;
        protected HiddenField hidSelectedRowType;
        /// <summary>
        /// Carries the kind of edit reported by the client. The code compares it with "Change" and
        /// "Save", and AddNewSchedulerAction sets it to "Add" before queuing a save postback.
        /// </summary>
        protected TextBox txtActionInfo;
        protected TextBox txtIsAllowChangeSelectedRow;
        /// <summary>
        /// Written in OnPreRender as 1 or 0, from the IsDefaultScheduler flag.
        /// </summary>
        protected HiddenField hidIsDefaultScheduler;
        /// <summary>
        /// Group name for which txtSelectedRowId was last reset. UpdateSelectedRowId compares the
        /// active group against it, so the selection is reset only when the group changes.
        /// </summary>
        protected HiddenField hidCurrSelectedGroupName;
        /// <summary>
        /// Written in OnPreRender as "stopped" or "running", from the hosting Scheduler page.
        /// </summary>
        protected HiddenField hidSchedState;

        /// <summary>
        /// Backing fields for the enable properties. SetActionButtonsStatus reads
        /// DeleteActionEnabled and can only lower it to false.
        /// </summary>
        private bool addActionEnabled;
        private bool deleteActionEnabled;
        private bool editActionEnabled;

        /// <summary>
        /// Scheduler model supplied through SetSchedulerDataModel. Page_Load and OnPreRender skip
        /// their grid work while it is null, and most other members dereference it without a check.
        /// </summary>
        private SchedulerDataModel.LTSchedulerData _schedulerDataModel;
        /// <summary>
        /// Incremented once per row in InitActionContorls, so combo IDs built from it differ
        /// between the rows of one request.
        /// </summary>
        private int _controlId = 0;

        /// <summary>
        /// Client-ID prefix put in front of a combo's ClientID in the displayDynamicArea and
        /// changeStopType script calls. It uses underscores, while RequestFormValue reads posted
        /// names with its own dollar-separated prefix.
        /// </summary>
        private const string ControlPrefix = "ctl00_PageContent_SchedulerGrid";
        /// <summary>
        /// Names of the editable row's inputs that need a mask or a digit filter. Each editable
        /// branch clears the list before adding its own names, and OnPreRender adds an extender
        /// only for names found here.
        /// </summary>
        private StringCollection _extenderControlsList = new StringCollection();
        /// <summary>
        /// RowId attribute of the hidden button in the row built as editable. Render copies it into
        /// txtPreviousEditableRowId so the next postback can compare it.
        /// </summary>
        private string currentEditableRowButtonId = string.Empty;
        /// <summary>
        /// Action type of the row built as editable. Render writes it to hidSelectedRowType and
        /// uses "RUN" when no row was editable.
        /// </summary>
        private string currentSelectedRowType = null;

        protected AjaxControlToolkit.FilteredTextBoxExtender filteredTextBoxExtender;
        protected AjaxControlToolkit.MaskedEditExtender maskedEditExtender;
        /// <summary>
        /// The span most recently built by one of the get* row builders. OnPreRender adds its
        /// extenders to whatever span this holds at that point in the request.
        /// </summary>
        private HtmlGenericControl _actionControl;

        /// <summary>
        /// One logger shared by all instances, used for entry and exit tracing and for sizing
        /// errors.
        /// </summary>
        private static ILTLogger _logger = LTLogger.GetLogger(typeof(SchedulerGrid));

        #region Resources

        /// <summary>
        /// Localized texts read from this control's local resource file under the given keys. Each
        /// access looks the key up again. A missing key returns null, and the ToString call then
        /// throws NullReferenceException.
        /// </summary>
        private string StartUpAtScenarioWithDelay
        {
            get
            {
                return this.GetLocalResourceObject("START_UP_AT_SCENARIO_WITH_DELAY").ToString();
            }
        }

        private string StartUpAtScenarioBegining
        {
            get
            {
                return this.GetLocalResourceObject("START_UP_AT_SCENARIO_BEGINING").ToString();
            }
        }

        private string StartUpAfterGroup
        {
            get
            {
                return this.GetLocalResourceObject("START_UP_AFTER_GROUP").ToString();
            }
        }

        private string AfterGroupFinishes
        {
            get
            {
                return this.GetLocalResourceObject("AFTER_GROUP_FINISHES").ToString();
            }
        }

        private string RunControlStartVusersLabelPrefixText
        {
            get
            {
                return this.GetLocalResourceObject("RunControlStartVusersLabelPrefixText").ToString();
            }
        }

        private string RunControlStartVusersLabelSuffixText
        {
            get
            {
                return this.GetLocalResourceObject("RunControlStartVusersLabelSuffixText").ToString();
            }
        }

        private string RunVusersOptionsSumultaneously
        {
            get
            {
                return this.GetLocalResourceObject("RunVusersOptionsSimultaneously").ToString();
            }
        }

        private string RunVusersOptionsRampUp
        {
            get
            {
                return this.GetLocalResourceObject("RunVusersOptionsRampUp").ToString();
            }
        }

        private string RunControlStartVusersEveryIntervalFormat            
        {
            get
            {
                return this.GetLocalResourceObject("RunControlStartVusersEveryIntervalFormat").ToString();
            }
        }

        private string RunControlStartAllVusersLabelPrefixText
        {
            get
            {
                return this.GetLocalResourceObject("RunControlStartAllVusersLabelPrefixText").ToString();
            }
        }

        private string RunControlStartVusersLabelEveryIntervalText
        {
            get
            {
                return this.GetLocalResourceObject("RunControlStartVusersLabelEveryIntervalText").ToString();
            }
        }

        private string RunControlStopVusersLabelPrefixText
        {
            get
            {
                return this.GetLocalResourceObject("RunControlStopVusersLabelPrefixText").ToString();
            }
        }

        private string RunControlStopVusersRadioBtnAll
        {
            get
            {
                return this.GetLocalResourceObject("RunControlStopVusersRadioBtnAll").ToString();
            }
        }

        private string RunControlStopVusersRadioBtnNumber
        {
            get
            {
                return this.GetLocalResourceObject("RunControlStopVusersRadioBtnNumber").ToString();
            }
        }

        private string RunControlStopAllVusersLabelText
        {
            get
            {
                return this.GetLocalResourceObject("RunControlStopAllVusersLabelText").ToString();
            }
        }

        private string StopVusersControlPrefixText
        {
            get
            {
                return this.GetLocalResourceObject("StopVusersControlPrefixText").ToString();
            }
        }

        private string StopVusersControlSuffixText
        {
            get
            {
                return this.GetLocalResourceObject("StopVusersControlSuffixText").ToString();
            }
        }

        private string StopAllVusersControlText
        {
            get
            {
                return this.GetLocalResourceObject("StopAllVusersControlText").ToString();
            }
        }

        private string StopVusersControlEveryIntervalText
        {
            get
            {
                return this.GetLocalResourceObject("StopVusersControlEveryIntervalText").ToString();
            }
        }

        private string StopVusersControlIntervalFormatText
        {
            get
            {
                return this.GetLocalResourceObject("StopVusersControlIntervalFormatText").ToString();
            }
        }

        private string RampDownControlVusersPrefixText
        {
            get
            {
                return this.GetLocalResourceObject("RampDownControlVusersPrefixText").ToString();
            }
        }

        private string InitVuserControlAllVusersSimultaneosly
        {
            get
            {
                return this.GetLocalResourceObject("InitVuserControlAllVusersSimultaneosly").ToString();
            }
        }

        private string InitVuserControlAllVusersGradually
        {
            get
            {
                return this.GetLocalResourceObject("InitVuserControlAllVusersGradually").ToString();
            }
        }

        private string InitVuserControlEachVusersBeforeItRuns
        {
            get
            {
                return this.GetLocalResourceObject("InitVuserControlEachVusersBeforeItRuns").ToString();
            }
        }

        private string InitVuserControlEachVusersBeforeItRunsWaitFor
        {
            get
            {
                return this.GetLocalResourceObject("InitVuserControlEachVusersBeforeItRunsWaitFor").ToString();
            }
        }

        private string InitVuserControlEachVusersBeforeItRunsWaitForFormat
        {
            get
            {
                return this.GetLocalResourceObject("InitVuserControlEachVusersBeforeItRunsWaitForFormat").ToString();
            }
        }

        private string InitVuserControlInitializeText
        {
            get
            {
                return this.GetLocalResourceObject("InitVuserControlInitializeText").ToString();
            }
        }

        private string RunDurationControlRunPrefixText
        {
            get
            {
                return this.GetLocalResourceObject("RunDurationControlRunPrefixText").ToString();
            }
        }

        private string RunDurationControlRunUntilComplete
        {
            get
            {
                return this.GetLocalResourceObject("RunDurationControlRunUntilComplete").ToString();
            }
        }

        private string RunDurationControlRunFor
        {
            get
            {
                return this.GetLocalResourceObject("RunDurationControlRunFor").ToString();
            }
        }

        private string RunDurationControlRunIndefinitely
        {
            get
            {
                return this.GetLocalResourceObject("RunDurationControlRunIndefinitely").ToString();
            }
        }

        private string RunDurationControlRunForTimeFormat
        {
            get
            {
                return this.GetLocalResourceObject("RunDurationControlRunForTimeFormat").ToString();
            }
        }

        private string ActionTypeText
        {
            get
            {
                return this.GetLocalResourceObject("ActionTypeText").ToString();
            }
        }

        private string WaitForTimePeriodAfterInitText
        {
            get
            {
                return this.GetLocalResourceObject("WaitForTimePeriodAfterInitText").ToString();
            }
        }

        private string ErrMesNumberVusersZero
        {
            get
            {
                return this.GetLocalResourceObject("ErrMesNumberVusersZero").ToString();
            }
        }

        private string ErrMesHasRampUpAndImmediatelyRampDown
        {
            get
            {
                return this.GetLocalResourceObject("ErrMesHasRampUpAndImmediatelyRampDown").ToString();
            }
        }

        #endregion Resources

        /// <summary>
        /// Upper limit in pixels for the messages label. SetListActionContainerSize gives any
        /// height beyond this to the action list.
        /// </summary>
        const int MAX_TXT_MESSAGE_HEIGHT = 40;

        #region Ajax

        /// <summary>
        /// Each event starts with an empty handler, so raising it needs no null check and works
        /// with no subscribers.
        /// </summary>
        public event EventHandler<GridActionEventArgs> OnDeleteAction = delegate { };
        public event EventHandler<GridActionEventArgs> OnMoveAction = delegate { };
        public event EventHandler<GridActionEventArgs> OnSelectedRawChanged = delegate { };
        public event EventHandler<SelectionChangedEventArgs> OnSelectedActionChanged = delegate { };
        public event EventHandler<CopyGroupSchedulerEventArgs> OnCopySchedulerSettings = delegate { };
        public event EventHandler<EventArgs> OnDataChanged = delegate { };

        #endregion
        #region Property

        /// <summary>
        /// Encodes the runtime scheduler's IsDefaultScheduler flag as 1 or 0 for the
        /// hidIsDefaultScheduler field.
        /// </summary>
        private int isDefaultSchedulerAsInt
        {
            get
            {
                if (RunTimeLoadTestObject.Scheduler.IsDefaultScheduler)
                    return 1;

                return 0;
            }
        }

        /// <summary>
        /// True when the selected row is the last row of listActions. With 5 rows and a selected
        /// index of 4, 4 + 1 = 5 and 5 - 5 = 0, so the result is true. Text that does not parse
        /// counts as index 0, which is last only when the table has exactly one row.
        /// </summary>
        bool isLastAction
        {
            get
            {
                int currSelectedRow;
                int.TryParse(txtSelectedRowId.Text, out currSelectedRow);
                currSelectedRow++;

                if ((listActions.Rows.Count - currSelectedRow) == 0)
                    return true;
                else
                    return false;
            }
        }

        #endregion

        #region Scheduler vusers in group update funcion

        /// <summary>
        /// Pushes the current vuser counts into the scheduler model. Per-group counts are used only
        /// when the scheduler is both scheduled by group and in classic mode. Otherwise the total
        /// across all groups is fed back through SetSchedulerTotalVusersNumber. Nothing happens
        /// before a data model has been set.
        /// </summary>
        private void SetSchedulerVusersNumber()
        {
            if (_schedulerDataModel != null)
            {
                if (RunTimeLoadTestObject.Scheduler.IsScheduledByGroup() && RunTimeLoadTestObject.Scheduler.IsClassicMode) //scheduler by group
                {
                    this.SetSchedulerGroupsVusersNumber();
                }
                else
                {
                    this.SetSchedulerTotalVusersNumber(RunTimeLoadTestObject.GroupsRunTimeData.GetTotalVusersInGroups());
                }
            }
        }

        private void SetSchedulerGroupsVusersNumber()
        {
            // Each group's runtime count is written into the model first, and the active scheduler
            // is synchronized once afterwards. With no active base scheduler, no counts are
            // written at all.
            var activeBaseScheduler = RunTimeLoadTestObject.Scheduler.PCSchedulerDataModel.ActiveBaseScheduler;
            if (activeBaseScheduler != null)
            {
                foreach (string groupName in RunTimeLoadTestObject.GroupsRunTimeData.GroupsNames)
                {
                    int groupVusersCount = RunTimeLoadTestObject.GroupsRunTimeData.GetGroupVusersNumber(groupName);
                    RunTimeLoadTestObject.Scheduler.PCSchedulerDataModel.GroupVusersQuantityChanged(groupName, groupVusersCount);
                }

                // Update the scheduler after loop
                activeBaseScheduler.SynchronizeVusersAmount();
            }
        }

        /// <summary>
        /// The runtime group data is updated with the total before the synchronization, so
        /// SynchronizeVusersAmount sees the new numbers. Unlike the per-group path, this update
        /// runs even when there is no active base scheduler.
        /// </summary>
        private void SetSchedulerTotalVusersNumber(int totalVusers)
        {
            RunTimeLoadTestObject.GroupsRunTimeData.updateNumberOfVusersInGroups(totalVusers);
            var activeBaseScheduler = RunTimeLoadTestObject.Scheduler.PCSchedulerDataModel.ActiveBaseScheduler;
            if (activeBaseScheduler != null)
            {
                activeBaseScheduler.SynchronizeVusersAmount();
            }
        }
        #endregion

        #region Page events

        protected void Page_Load(object sender, EventArgs e)
        {
            // The script include is registered on every request. The remaining steps need a data
            // model.
            PageHeaderManager.RegisterJavascriptInclude(this.Page, "SchedulerGrid.ascx.js", "SchedulerGrid.ascx.js");

            if (_schedulerDataModel != null)
            {
                // A new GUID key makes each registration distinct, so markSelectedRow runs after
                // every full or partial postback instead of being dropped as a duplicate.
                ScriptManager.RegisterStartupScript(this, this.GetType(), Guid.NewGuid().ToString(),
                    "markSelectedRow();", true);

                /* Connect Total Vusers Label to Toolbar */

                String scriptString = string.Format("function GetSchedulerGridToolbarCntl() {{ return $find(\"{0}\"); }}", schedulerToolbar.ClientID);
                // Defines a client function that returns the toolbar's client object by its
                // generated ClientID, so page script can reach the toolbar without knowing that
                // ID.
                ScriptManager.RegisterClientScriptBlock(this.Page, this.Page.GetType(), Guid.NewGuid().ToString(), scriptString, true);

                // Vuser counts are synchronized on every load, postbacks included. This happens
                // before the postback event handlers of the same request run.
                this.SetSchedulerVusersNumber();

                // Container sizes are read from session only on the first request. Later resizes
                // go through ChangeListActionContainerSize.
                if (!this.IsPostBack)
                {
                    this.SetListActionContainerSize();
                }
            }
        }
        #endregion

        #region Implementation of IPage

        public void Clear()
        {
            // Removes every row, including a header row if one was added.
            listActions.Rows.Clear();
        }

        public void ClearErrorMessage()
        {
            txtMessages.Text = string.Empty;
        }


        public bool AddActionEnabled
        {
            get
            {
                return addActionEnabled;
            }
            set
            {
                addActionEnabled = value;
            }
        }

        public bool DeleteActionEnabled
        {
            get
            {
                return deleteActionEnabled;
            }
            set
            {
                deleteActionEnabled = value;
            }
        }

        public bool EditActionEnabled
        {
            get
            {
                return editActionEnabled;
            }
            set
            {
                editActionEnabled = value;
            }
        }

        /// <summary>
        /// Always reports true, and assignments are ignored.
        /// </summary>
        public bool MoveActionEnabled
        {
            get
            {
                return true;
            }

            set
            {
            }
        }

        /// <summary>
        /// True only when a base scheduler is active, there is more than one group and the manual
        /// scheduler type is GroupsScheduler. Assignments are ignored.
        /// </summary>
        public bool CopyActionEnabled
        {
            get
            {
                if (_schedulerDataModel.ActiveBaseScheduler == null)
                    return false;

                DurationMode durationMode = _schedulerDataModel.ActiveBaseScheduler.SchedulerRunMode.DurationMode;    
                return (_schedulerDataModel.Groups.Count > 1 && _schedulerDataModel.ActiveManualSchedulerType == SchedulerDataModel.ManualSchedulerType.GroupsScheduler);
            }

            set
            {
            }
        }

        #endregion

        #region Backgound color

        /// <summary>
        /// Adds a row for an action to the schdeuler data grid.
        /// </summary>
        /// <param name="actionToShow"></param>
        /// <returns>the ID of the added row</returns>
        public int AddRow(SchedulerAction actionToShow)
        {
            // The row and its hidden button take their IDs from the row count before this row is
            // appended. The third row added therefore gets RowId2 and btnID2, and the method
            // returns that same index, 2.
            TableRow newRow = new TableRow();
            newRow.ID = "RowId" + listActions.Rows.Count;
            newRow.CssClass = "eovRow";

            TableCell nameCell = new TableCell();
            nameCell.CssClass = "eovColumn eovSchedulerColumn";
            nameCell.Text = actionToShow.ActionData.GetName();

            newRow.Controls.Add(nameCell);

            TableCell propertyCell = new TableCell();
            propertyCell.CssClass = "text-regular";

            // The cell's content depends on the action type and on whether this action is the
            // selected one. InitActionContorls also advances _controlId for the combo IDs.
            propertyCell.Controls.Add(InitActionContorls(actionToShow));

            // Hidden edit button. Client script clicks it to post back, and its Click handler,
            // btnEdit_Click, saves the form values. The RowId attribute lets that handler compare
            // the clicked row with the row that was editable at the last render.
            Button s1 = new Button();
            s1.Style["display"] = "none";
            s1.ID = "btnID" + listActions.Rows.Count;
            s1.Attributes["RowId"] = listActions.Rows.Count.ToString();
            s1.Click += btnEdit_Click;

            // A row is editable when its action equals the active scheduler's SelectedAction. With
            // no active base scheduler, no row is editable.
            bool isEditableRow = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null)
            {
                isEditableRow = (_schedulerDataModel.ActiveBaseScheduler.SelectedAction).Equals(actionToShow);
            }

            if (isEditableRow)
            {
                // Recorded so Render can pass the editable row's index and type to the client.
                // Each match overwrites these fields, so the last matching row built decides their
                // values.
                currentEditableRowButtonId = s1.Attributes["RowId"];
                currentSelectedRowType = actionToShow.Type.ToString();
                s1.Attributes["RowType"] = actionToShow.Type.ToString();
                // In group mode, this also moves the selection to this row when the active group
                // has changed.
                UpdateSelectedRowId(listActions.Rows.Count);
            }

            propertyCell.Controls.Add(s1);

            // Clicking anywhere on the row calls the client function changeSelectedRow with this
            // row's index.
            newRow.Attributes["onclick"] = "changeSelectedRow(" + listActions.Rows.Count + ");";
            newRow.Style["cursor"] = "pointer";
            newRow.Controls.Add(propertyCell);
            listActions.Controls.Add(newRow);
            return (listActions.Rows.Count - 1);
        }

        /// <summary>
        /// Acts only for the groups manual scheduler. When the active group differs from the name
        /// stored in hidCurrSelectedGroupName, the new name is stored and the selected row is reset
        /// to the given index. Later calls for the same group leave the selection alone, so the
        /// user's choice survives postbacks within one group.
        /// </summary>
        private void UpdateSelectedRowId(int rowId)
        {
            LTSchedulerData schedulerData = RunTimeLoadTestObject.Scheduler.PCSchedulerDataModel;

            if (schedulerData.ActiveManualSchedulerType == ManualSchedulerType.GroupsScheduler)
            {
                if (schedulerData.Groups.ActiveGroup.GroupName != hidCurrSelectedGroupName.Value)
                {
                    hidCurrSelectedGroupName.Value = schedulerData.Groups.ActiveGroup.GroupName;
                    txtSelectedRowId.Text = rowId.ToString();
                }
            }
        }

        /// <summary>
        /// Appends a header row whose two cells hold bold captions written as raw HTML text.
        /// </summary>
        private void addTableHeader()
        {
            TableRow headerRow = new TableRow();
            headerRow.CssClass = "eovHeader";

            TableCell headerCell = new TableCell();
            headerCell.Text = "<b>Action</b>";
            headerRow.Controls.Add(headerCell);

            headerCell = new TableCell();
            headerCell.Text = "<b>Properties</b>";
            headerRow.Controls.Add(headerCell);

            listActions.Controls.Add(headerRow);
        }
        #endregion


        bool SchedulerUI.ISchedulerGridControl.IsClassicPercentageMode
        {
            set { }
        }

        /// <summary>
        /// Sets the title of this control. in this case - The scheduler name
        /// </summary>
        /// <param name="name">scheduler name</param>
        public void SetSchedulerName(string name)
        {
        }

        /// <summary>
        /// Must be called before Page_Load. Until it is, Page_Load and OnPreRender skip their grid
        /// work.
        /// </summary>
        public void SetSchedulerDataModel(LTSchedulerData schedulerDataModel)
        {
            _schedulerDataModel = schedulerDataModel;
        }

        public void SetSelectionIndex(int nSelectedRow)
        {
        }

        #region Ramp StartUp

        /// <summary>
        /// Start-up row for the scenario-beginning type. When editable, it shows only the
        /// start-options combo with its first entry selected. That form has no input needing an
        /// extender, so the extender list is just cleared.
        /// </summary>
        private System.Web.UI.Control GetStartUpAtScenarioBegining(SchedulerAction actionToShow)
        {
            _actionControl = new HtmlGenericControl("span");

            Label l1 = new Label();
            l1.Style.Add("float", "left");

            ActionTypes.StartUpAtScenarioBegining sc = (ActionTypes.StartUpAtScenarioBegining)actionToShow.ActionData;

            bool isEditableRow = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null)
            {
                isEditableRow = _schedulerDataModel.ActiveBaseScheduler.SelectedAction.Equals(actionToShow);
            }

            if (isEditableRow)
            {
                _extenderControlsList.Clear();
                RadComboBox dl = GetStartOptionsDropDownList("START_UP_AT_SCENARIO_BEGINING");
                dl.Items[0].Selected = true;
                _actionControl.Controls.Add(dl);
            }
            else
            {
                l1.Text = sc.GetProperty();
                _actionControl.Controls.Add(l1);
            }
            return _actionControl;
        }

        /// <summary>
        /// Common combo settings. The ID joins _controlId and the action type, so the combo built
        /// for the third row in a request gets an ID like cId_3_RampUp and combos in different rows
        /// do not collide. View state and item caching are off, so the items and the selection are
        /// rebuilt on every request. AutoPostBack is off because selection changes are handled by
        /// client script.
        /// </summary>
        private RadComboBox GetRadComboBox(ActionTypes.ActionType.TypeEnum actionType)
        {
            RadComboBox radCombo = new RadComboBox();
            radCombo.ID = string.Format("cId_{0}_{1}", _controlId, actionType);
            radCombo.EnableItemCaching = false;
            radCombo.EnableViewState = false;
            radCombo.Style.Add("float", "left");
            radCombo.Style.Add("margin-bottom", "10px");
            radCombo.CssClass = "";
            radCombo.Skin = "HPX";
            radCombo.EnableEmbeddedSkins = false;
            radCombo.Attributes["onkeydown"] = "javascript:enterKey();";
            radCombo.AutoPostBack = false;

            return radCombo;
        }

        /// <summary>
        /// Start-options combo. Changing the selection calls the client function displayDynamicArea
        /// with the combo's prefixed client ID, the given context string and a row index. The
        /// after-group option is added only when at least one group may come before the active
        /// group.
        /// </summary>
        private RadComboBox GetStartOptionsDropDownList(string contextMenu)
        {

            RadComboBox lbRunDayOptions = this.GetRadComboBox(ActionTypes.ActionType.TypeEnum.StartUpAtScenarioBegining);

            lbRunDayOptions.OnClientSelectedIndexChanged = "function () {" +
                "displayDynamicArea('" + ControlPrefix + "_" + lbRunDayOptions.ClientID + "','" +
                contextMenu + "', " + (listActions.Rows.Count - 1) + ");}";
            lbRunDayOptions.Items.Add(new RadComboBoxItem(StartUpAtScenarioBegining, "START_UP_AT_SCENARIO_BEGINING"));
            lbRunDayOptions.Items.Add(new RadComboBoxItem(StartUpAtScenarioWithDelay, "START_UP_AT_SCENARIO_WITH_DELAY"));

            if (this.GetValidGroupsScheduler().NumberOfGroupSchedulers > 0)
            {
                lbRunDayOptions.Items.Add(new RadComboBoxItem(StartUpAfterGroup, "START_UP_AFTER_GROUP"));
            }

            return lbRunDayOptions;
        }

        /// <summary>
        /// Row for a start-up with a delay. When editable, it builds its own combo (ID cId followed
        /// by _controlId) with the delay entry selected. It then adds a text box whose ID,
        /// TimeIntervalSecs, is both the key RequestFormValue reads back and the target of the mask
        /// extender.
        /// </summary>
        private System.Web.UI.Control getStartUpAtScenarioWithDelay(SchedulerAction actionToShow)
        {
            _actionControl = new HtmlGenericControl("span");

            Label l1 = new Label();
            l1.Style.Add("float", "left");

            Label l2 = new Label();
            l2.Text = "&nbsp;";
            l2.Style.Add("float", "left");

            ActionTypes.StartUpAtScenarioWithDelay sd = (ActionTypes.StartUpAtScenarioWithDelay)actionToShow.ActionData;

            bool isEditableRow = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null)
            {
                isEditableRow = _schedulerDataModel.ActiveBaseScheduler.SelectedAction.Equals(actionToShow);
            }

            if (isEditableRow)
            {
                _extenderControlsList.Clear();
                // Only the delay box needs an extender in this form.
                _extenderControlsList.Add("TimeIntervalSecs");

                RadComboBox lbRunDayOptions = new RadComboBox();
                lbRunDayOptions.Style.Add("float", "left");
                lbRunDayOptions.CssClass = "";
                lbRunDayOptions.Skin = "HPX";
                lbRunDayOptions.Width = Unit.Pixel(200);
                lbRunDayOptions.EnableEmbeddedSkins = false;
                lbRunDayOptions.Attributes["onkeydown"] = "javascript:enterKey();";

                lbRunDayOptions.ID = "cId" + _controlId;
                lbRunDayOptions.OnClientSelectedIndexChanged = "function () {" +
                    "displayDynamicArea('" + ControlPrefix + "_" + lbRunDayOptions.ClientID + "','" +
                    "START_UP_AT_SCENARIO_WITH_DELAY" + "', " + (listActions.Rows.Count - 1) + ");}";
                lbRunDayOptions.Items.Add(new RadComboBoxItem(StartUpAtScenarioBegining, "START_UP_AT_SCENARIO_BEGINING"));
                lbRunDayOptions.Items.Add(new RadComboBoxItem(StartUpAtScenarioWithDelay, "START_UP_AT_SCENARIO_WITH_DELAY"));
                if (this.GetValidGroupsScheduler().NumberOfGroupSchedulers > 0)
                {
                    lbRunDayOptions.Items.Add(new RadComboBoxItem(StartUpAfterGroup, "START_UP_AFTER_GROUP"));
                }

                lbRunDayOptions.Items[1].Selected = true;

                _actionControl.Controls.Add(lbRunDayOptions);
                _actionControl.Controls.Add(l2);

                TextBox tbTimeIntervalSecs = new TextBox();
                tbTimeIntervalSecs.Attributes["onkeydown"] = "javascript:enterKey();";
                tbTimeIntervalSecs.ID = "TimeIntervalSecs";

                tbTimeIntervalSecs.Style.Add("float", "left");
                tbTimeIntervalSecs.Style.Add("margin-top", "3px");
                tbTimeIntervalSecs.Style.Add("width", "70px !important");
                // The delay is flattened to whole seconds and shown as hh:mm:ss. A delay of 1 h 2
                // min 5 s becomes 3725 seconds and is shown as 01:02:05. Milliseconds are dropped.
                tbTimeIntervalSecs.Text = GetTimeControlFormatter((sd.DelayTimeSpan.Days * 3600 * 24) + sd.DelayTimeSpan.Hours * 3600 + sd.DelayTimeSpan.Minutes * 60 + sd.DelayTimeSpan.Seconds, false);
                tbTimeIntervalSecs.Attributes["onkeyup"] = "ValidateTime(this);";
                tbTimeIntervalSecs.CssClass = "HPETextBox";

                _actionControl.Controls.Add(tbTimeIntervalSecs);

                tbTimeIntervalSecs.Style.Add("width", "50px !important");

                l1 = new Label();
                l1.Text = this.GetLocalResourceObject("DelayTimingText").ToString();
                l1.Style.Add("float", "left");
                _actionControl.Controls.Add(l1);
            }
            else
            {
                l1.Text = sd.GetProperty();
                _actionControl.Controls.Add(l1);
            }
            return _actionControl;
        }

        /// <summary>
        /// Row for a start-up after another group. When editable, it shows the start options with
        /// the after-group entry selected and a second combo, ID groupName, that lists the groups
        /// which may come before the active one.
        /// </summary>
        private System.Web.UI.Control getStartUpAfterGroup(SchedulerAction actionToShow)
        {
            _actionControl = new HtmlGenericControl("span");

            Label l1 = new Label();

            l1.Style.Add("float", "left");

            ActionTypes.StartUpAfterGroup sag = (ActionTypes.StartUpAfterGroup)actionToShow.ActionData;

            bool isEditableRow = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null)
            {
                isEditableRow = _schedulerDataModel.ActiveBaseScheduler.SelectedAction.Equals(actionToShow);
            }

            if (isEditableRow)
            {
                _extenderControlsList.Clear();
                RadComboBox lbRunDayOptions = this.GetRadComboBox(actionToShow.Type);

                lbRunDayOptions.OnClientSelectedIndexChanged = "function () {" +
                "displayDynamicArea('" + ControlPrefix + "_" + lbRunDayOptions.ClientID + "','" +
                "START_UP_AFTER_GROUP" + "', " + (listActions.Rows.Count - 1) + ");}";
                lbRunDayOptions.Items.Add(new RadComboBoxItem(StartUpAtScenarioBegining, "START_UP_AT_SCENARIO_BEGINING"));
                lbRunDayOptions.Items.Add(new RadComboBoxItem(StartUpAtScenarioWithDelay, "START_UP_AT_SCENARIO_WITH_DELAY"));
                lbRunDayOptions.Items.Add(new RadComboBoxItem(StartUpAfterGroup, "START_UP_AFTER_GROUP"));

                lbRunDayOptions.Items[2].Selected = true;

                _actionControl.Controls.Add(lbRunDayOptions);

                RadComboBox lbGroupMenu = this.GetRadComboBox(actionToShow.Type);
                // Picking a group posts back at once with Save, instead of opening a dynamic area
                // like the other combos.
                lbGroupMenu.OnClientSelectedIndexChanged = "postbackSelectedRow('Save');";
                lbGroupMenu.ID = "groupName";

                // Marks the combo item whose name equals the action's previous group. When the
                // action has no previous group, the flag is set on the first pass and no item is
                // selected explicitly. Once a match is found, later items are not compared.
                int groupIndex = 0;
                bool foundPreviousRadioButton = false;

                GroupsScheduler validGroupSchedulers = GetValidGroupsScheduler();

                foreach (GroupScheduler groupScheduler in validGroupSchedulers)
                {
                    SchedulerDataModel.Group group = groupScheduler.GroupData;

                    lbGroupMenu.Items.Add(new RadComboBoxItem(group.GroupName));

                    if (sag.PreviousGroup == null)
                        foundPreviousRadioButton = true;

                    if (foundPreviousRadioButton == false && sag.PreviousGroup != null)
                        if (sag.PreviousGroup.GroupName.Equals(group.GroupName))
                        {
                            lbGroupMenu.Items[groupIndex].Selected = true;
                            foundPreviousRadioButton = true;
                        }
                    groupIndex++;
                }

                _actionControl.Controls.Add(lbGroupMenu);

                l1 = new Label();
                l1.Text = AfterGroupFinishes;
                l1.Style.Add("float", "left");
                _actionControl.Controls.Add(l1);
            }
            else
            {
                l1.Text = sag.GetProperty();
                _actionControl.Controls.Add(l1);
            }
            return _actionControl;
        }

        /// <summary>
        /// Each set* method builds a new action of its type and passes it to ReplaceSelectedAction.
        /// That method swaps it in for the selected action and shows the resulting status.
        /// </summary>
        private void setStartUpAtScenarioBegining()
        {
            ActionTypes.StartUpAtScenarioBegining san = new ActionTypes.StartUpAtScenarioBegining();
            ReplaceSelectedAction(san);
        }

        private void setStartUpAtScenarioWithDelay(TimeSpan delayTimeSpan)
        {
            ActionTypes.StartUpAtScenarioWithDelay sd = new ActionTypes.StartUpAtScenarioWithDelay(delayTimeSpan);
            ReplaceSelectedAction(sd);
        }

        /// <summary>
        /// Set the start up to default value
        /// </summary>
        private void setStartUpAtScenarioWithDelay()
        {
            ActionTypes.StartUpAtScenarioWithDelay sd = new ActionTypes.StartUpAtScenarioWithDelay();
            ReplaceSelectedAction(sd);
        }

        /// <summary>
        /// set the start up to default value
        /// </summary>
        private void setStartUpAfterGroup()
        {
            // The default after-group start uses the first group in the valid list. When no group
            // is valid, the action is created with null.
            GroupsScheduler groupsScheduler = this.GetValidGroupsScheduler();
            Group firstGroup = null;

            foreach (GroupScheduler groupScheduler in groupsScheduler)
            {
                firstGroup = groupScheduler.GroupData;
                break;
            }

            ActionTypes.StartUpAfterGroup sag = new ActionTypes.StartUpAfterGroup(firstGroup);
            ReplaceSelectedAction(sag);
        }

        private void setStartUpAfterGroup(Group group)
        {
            ActionTypes.StartUpAfterGroup sag = new ActionTypes.StartUpAfterGroup(group);
            ReplaceSelectedAction(sag);
        }

        #endregion

        #region Ramp Up

        /// <summary>
        /// Run row. The editable form has a TotalVusers box filled with the action's count and
        /// registered for the digit filter, followed by the run-options combo with the simultaneous
        /// entry selected.
        /// </summary>
        private System.Web.UI.Control getRunControl(SchedulerAction actionToShow)
        {
            _actionControl = new HtmlGenericControl("span");
            Label l1 = new Label();
            l1.Style.Add("float", "left");

            ActionTypes.Run ru = (ActionTypes.Run)actionToShow.ActionData;

            bool isEditableRow = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null)
            {
                isEditableRow = _schedulerDataModel.ActiveBaseScheduler.SelectedAction.Equals(actionToShow);
            }

            if (isEditableRow)
            {
                _extenderControlsList.Clear();

                _extenderControlsList.Add("TotalVusers");

                Label localL1 = new Label() { Text = RunControlStartVusersLabelPrefixText };
                localL1.Style.Add("float", "left");
                _actionControl.Controls.Add(localL1);

                TextBox tbTotalVusers = new TextBox();
                tbTotalVusers.Attributes["onkeydown"] = "javascript:enterKey();";
                tbTotalVusers.ID = "TotalVusers";
                tbTotalVusers.Width = Unit.Pixel(40);
                tbTotalVusers.Text = ru.TotalVusersCount.ToString();
                tbTotalVusers.Style.Add("margin-top", "3px");
                tbTotalVusers.CssClass = "HPETextBox";

                _actionControl.Controls.Add(tbTotalVusers);

                Label l2 = new Label() { Text = RunControlStartVusersLabelSuffixText };
                l2.Style.Add("float", "left");
                _actionControl.Controls.Add(l2);

                RadComboBox lbRunVusersOptions = this.GetRunVusersOptionsDropDown("RAMP_UP");
                lbRunVusersOptions.Items[0].Selected = true;
                _actionControl.Controls.Add(lbRunVusersOptions);
            }
            else
            {
                l1.Text = ru.GetProperty();
                _actionControl.Controls.Add(l1);
            }
            return _actionControl;
        }

        /// <summary>
        /// Run-options combo with the values RUN and RAMP_UP. The context string is passed to
        /// displayDynamicArea when the user changes the option.
        /// </summary>
        private RadComboBox GetRunVusersOptionsDropDown(string contextMenu)
        {
            RadComboBox lbRunVusersOptions = this.GetRadComboBox(ActionTypes.ActionType.TypeEnum.Run);

            lbRunVusersOptions.OnClientSelectedIndexChanged = "function () { " +
                    "displayDynamicArea('" + ControlPrefix + "_" + lbRunVusersOptions.ClientID + "','" +
                    contextMenu + "', " + (listActions.Rows.Count - 1) + ");}";
            lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsSumultaneously, "RUN"));
            lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsRampUp, "RAMP_UP"));

            return lbRunVusersOptions;
        }

        /// <summary>
        /// Set the ramp up (Run) action to default value
        /// </summary>
        private void setRunControl()
        {
            // After a type change from the client, the new Run keeps the posted TotalVUsers value.
            // Convert.ToInt32 returns 0 when RequestFormValue gives null.
            ActionTypes.Run ru;
            if (txtActionInfo.Text == "Change")
                ru = new ActionTypes.Run(Convert.ToInt32(this.RequestFormValue("TotalVUsers")));
            else
                ru = new ActionTypes.Run();

            ReplaceSelectedAction(ru);
        }

        private void setRunControl(int amountToRun)
        {
            ActionTypes.Run ru = new ActionTypes.Run(amountToRun);
            ReplaceSelectedAction(ru);
        }

        /// <summary>
        /// Ramp-up row. The editable form posts three inputs, TotalVusers, VusersCount and
        /// TimeIntervalSecs, which saveVaulesGenericContorls reads back under the same names. The
        /// two counts get digit filters and the interval gets the hh:mm:ss mask.
        /// </summary>
        private System.Web.UI.Control getRampUpControl(SchedulerAction actionToShow)
        {
            _actionControl = new HtmlGenericControl("span");
            Label l1 = new Label();

            ActionTypes.RampBatchByAmount ur = (ActionTypes.RampBatchByAmount)actionToShow.ActionData;

            bool isEditableRow = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null)
            {
                isEditableRow = _schedulerDataModel.ActiveBaseScheduler.SelectedAction.Equals(actionToShow);
            }

            if (isEditableRow)
            {
                _extenderControlsList.Clear();
                _extenderControlsList.Add("TotalVusers");
                _extenderControlsList.Add("VusersCount");
                _extenderControlsList.Add("TimeIntervalSecs");

                Label l2 = new Label() { Text = RunControlStartVusersLabelPrefixText };
                _actionControl.Controls.Add(l2);

                TextBox tbTotalVusers = new TextBox();
                tbTotalVusers.Attributes["onkeydown"] = "javascript:enterKey();";
                tbTotalVusers.ID = "TotalVusers";
                tbTotalVusers.Width = Unit.Pixel(25);
                tbTotalVusers.Text = ur.TotalVusersCount.ToString();
                tbTotalVusers.CssClass = "HPETextBox";
                tbTotalVusers.Style.Add("margin-top", "3px");

                _actionControl.Controls.Add(tbTotalVusers);

                Label l5 = new Label() { Text = RunControlStartVusersLabelSuffixText };
                _actionControl.Controls.Add(l5);

                RadComboBox lbRunVusersOptions = GetRadComboBox(actionToShow.Type);

                lbRunVusersOptions.OnClientSelectedIndexChanged = "function () {" +
                    "displayDynamicArea('" + ControlPrefix + "_" + lbRunVusersOptions.ClientID + "','" +
                    "RAMP_UP" + "', " + (listActions.Rows.Count - 1) + ");}";
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsSumultaneously, "RUN"));
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsRampUp, "RAMP_UP"));
                lbRunVusersOptions.Items[1].Selected = true;

                _actionControl.Controls.Add(lbRunVusersOptions);

                TextBox tbVusersCount = new TextBox();
                tbVusersCount.Attributes["onkeydown"] = "javascript:enterKey();";
                tbVusersCount.ID = "VusersCount";
                tbVusersCount.Width = Unit.Pixel(25);
                tbVusersCount.Text = ur.VusersBatch.VusersCount.ToString();
                tbVusersCount.CssClass = "HPETextBox";
                tbVusersCount.Style.Add("margin-left", "5px");
                tbVusersCount.Style.Add("margin-top", "3px");
                _actionControl.Controls.Add(tbVusersCount);

                Label l3 = new Label() { Text = RunControlStartVusersLabelEveryIntervalText };
                l3.Style.Add("white-space", "nowrap");
                _actionControl.Controls.Add(l3);

                TextBox tbTimeIntervalSecs = new TextBox();
                tbTimeIntervalSecs.Attributes["onkeydown"] = "javascript:enterKey();";
                tbTimeIntervalSecs.ID = "TimeIntervalSecs";
                tbTimeIntervalSecs.Attributes["onkeyup"] = "ValidateTime(this);";
                tbTimeIntervalSecs.Style.Add("float", "left");
                tbTimeIntervalSecs.CssClass = "HPETextBox";
                tbTimeIntervalSecs.Style.Add("margin-top", "3px");
                tbTimeIntervalSecs.Style.Add("width", "50px !important");
                // The interval in seconds is shown in the same hh:mm:ss form the mask expects. For
                // example, 45 seconds is shown as 00:00:45.
                tbTimeIntervalSecs.Text = GetTimeControlFormatter(ur.VusersBatch.TimeIntervalSecs, false);

                _actionControl.Controls.Add(tbTimeIntervalSecs);

                l1 = new Label() { Text = RunControlStartVusersEveryIntervalFormat };
                _actionControl.Controls.Add(l1);
            }
            else
            {
                l1.Text = ur.GetProperty();
                _actionControl.Controls.Add(l1);
            }


            return _actionControl;
        }

        /// <summary>
        /// A batch size of zero shows an error message and leaves the action unchanged. A batch
        /// larger than a positive total is cut to the total, so 10 per step with a total of 4
        /// becomes 4. A total of 0 leaves the batch as given.
        /// </summary>
        private void setRampUpControl(int TotalVusers, int TimeIntervalSecs, int VusersCount)
        {
            if (VusersCount == 0)
            {
                this.displayTextMessages(ErrMesNumberVusersZero, true);
                return;
            }

            if ((VusersCount > TotalVusers) && (TotalVusers > 0))
                VusersCount = TotalVusers;

            ActionTypes.RampUp ru = new ActionTypes.RampUp(VusersCount, TimeIntervalSecs, TotalVusers);
            ReplaceSelectedAction(ru);
        }

        /// <summary>
        /// Set the ramp up over list to calculated values
        /// </summary>
        private void setRampUpControl()
        {
            // Without a type change, the RampUp defaults apply. After a type change, the whole
            // posted total starts as one batch every 10 seconds.
            ActionTypes.RampUp ru;
            if (txtActionInfo.Text == "Change")
            {
                int TotalVusers = Convert.ToInt32(this.RequestFormValue("TotalVUsers"));
                int VusersCount = TotalVusers;
                // The batch is raised to 1 when the posted total is 0, because this path builds
                // the action directly and skips the zero check in the other overload.
                if (VusersCount == 0)
                    VusersCount++;

                ru = new ActionTypes.RampUp(VusersCount, 10, TotalVusers);
            }
            else
            {
                ru = new ActionTypes.RampUp();
            }

            ReplaceSelectedAction(ru);
        }
        #endregion

        #region Ramp Up All

        /// <summary>
        /// Ramp-up-all row. The editable form has the options combo with the ramp entry selected,
        /// then a VusersCount box and a TimeIntervalSecs box, both registered for extenders.
        /// </summary>
        private System.Web.UI.Control getRampUpAllControl(SchedulerAction actionToShow)
        {
            _actionControl = new HtmlGenericControl("span");
            Label l1 = new Label();

            ActionTypes.RampUpAll ruo = (ActionTypes.RampUpAll)actionToShow.ActionData;

            bool isEditableRow = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null)
            {
                isEditableRow = _schedulerDataModel.ActiveBaseScheduler.SelectedAction.Equals(actionToShow);
            }

            if (isEditableRow)
            {
                _extenderControlsList.Clear();
                _extenderControlsList.Add("VusersCount");
                _extenderControlsList.Add("TimeIntervalSecs");

                Label l2 = new Label() { Text = RunControlStartAllVusersLabelPrefixText };
                _actionControl.Controls.Add(l2);

                RadComboBox lbRunVusersOptions = GetRadComboBox(actionToShow.Type);

                lbRunVusersOptions.OnClientSelectedIndexChanged = "function () {" +
                    "displayDynamicArea('" + ControlPrefix + "_" + lbRunVusersOptions.ClientID + "','" +
                    "RAMP_UP_ALL" + "', " + (listActions.Rows.Count - 1) + ");}";
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsSumultaneously, "RUN_ALL"));
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsRampUp, "RAMP_UP_ALL"));
                lbRunVusersOptions.Items[1].Selected = true;
                _actionControl.Controls.Add(lbRunVusersOptions);


                TextBox tbVusersCount = new TextBox();
                tbVusersCount.Attributes["onkeydown"] = "javascript:enterKey();";
                tbVusersCount.ID = "VusersCount";
                tbVusersCount.Width = Unit.Pixel(25);
                tbVusersCount.Style.Add("margin-left", "5px");
                tbVusersCount.Style.Add("margin-top", "3px");
                tbVusersCount.CssClass = "HPETextBox"; ;
                tbVusersCount.Style.Add("width", "40px");
                tbVusersCount.Text = ruo.VusersBatch.VusersCount.ToString();
                _actionControl.Controls.Add(tbVusersCount);

                Label l3 = new Label() { Text = RunControlStartVusersLabelEveryIntervalText };
                l3.Style.Add("white-space", "nowrap");
                _actionControl.Controls.Add(l3);


                TextBox tbTimeIntervalSecs = new TextBox();
                tbTimeIntervalSecs.Attributes["onkeydown"] = "javascript:enterKey();";
                tbTimeIntervalSecs.ID = "TimeIntervalSecs";
                tbTimeIntervalSecs.Attributes["onkeyup"] = "ValidateTime(this);";
                tbTimeIntervalSecs.Style.Add("float", "left");
                tbTimeIntervalSecs.Style.Add("margin-top", "3px");
                tbTimeIntervalSecs.CssClass = "HPETextBox"; ;
                tbTimeIntervalSecs.CssClass = "";
                tbTimeIntervalSecs.Style.Add("width", "50px !important");
                tbTimeIntervalSecs.Text = GetTimeControlFormatter(ruo.VusersBatch.TimeIntervalSecs, false);

                _actionControl.Controls.Add(tbTimeIntervalSecs);

                l1 = new Label() { Text = RunControlStartVusersEveryIntervalFormat };
                _actionControl.Controls.Add(l1);
            }
            else
            {
                l1.Text = ruo.GetProperty();
                _actionControl.Controls.Add(l1);
            }

            return _actionControl;
        }


        /// <summary>
        /// A zero batch size shows an error and keeps the current action. There is no total here to
        /// cap the batch against.
        /// </summary>
        private void setRampUpAllControl(int VusersCount, int TimeIntervalSecs)
        {
            if (VusersCount == 0)
            {
                this.displayTextMessages(ErrMesNumberVusersZero, true);
                return;
            }

            ActionTypes.RampUpAll rua = new ActionTypes.RampUpAll(VusersCount, TimeIntervalSecs);
            ReplaceSelectedAction(rua);
        }

        /// <summary>
        /// Posted values are used only when both fields are present and non-empty. The interval is
        /// read as hh:mm:ss, so 00:02:30 becomes 30 + 2*60 + 0*3600 = 150 seconds. Text without two
        /// colons makes parts[2] throw IndexOutOfRangeException, and non-numeric parts throw
        /// FormatException.
        /// </summary>
        private void setRampUpAllControl()
        {
            ActionTypes.RampUpAll ua;
            if (this.RequestFormValue("VusersCount") != null &&
                this.RequestFormValue("TimeIntervalSecs") != null)
            {
                int VusersCount = Convert.ToInt32(this.RequestFormValue("VusersCount"));
                string timeInterval = this.RequestFormValue("TimeIntervalSecs");
                string[] parts = timeInterval.Split(':');
                int TimeIntervalSecs = Convert.ToInt32(parts[2]) + Convert.ToInt32(parts[1]) * 60 + Convert.ToInt32(parts[0]) * 3600;

                ua = new ActionTypes.RampUpAll(VusersCount, TimeIntervalSecs);
            }
            else
            {
                ua = new ActionTypes.RampUpAll();
            }

            ReplaceSelectedAction(ua);
        }

        #endregion

        #region RunAll


        /// <summary>
        /// Run-all row. The editable form has only the options combo with RUN_ALL selected, and it
        /// needs no extenders.
        /// </summary>
        private System.Web.UI.Control getRunAllControl(SchedulerAction actionToShow)
        {
            _actionControl = new HtmlGenericControl("span");
            Label l1 = new Label();

            ActionTypes.RunAll r = (ActionTypes.RunAll)actionToShow.ActionData;

            bool isEditableRow = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null)
            {
                isEditableRow = _schedulerDataModel.ActiveBaseScheduler.SelectedAction.Equals(actionToShow);
            }

            if (isEditableRow)
            {
                _extenderControlsList.Clear();
                Label l2 = new Label() { Text = RunControlStartAllVusersLabelPrefixText };
                _actionControl.Controls.Add(l2);
                RadComboBox lbRunVusersOptions = GetRadComboBox(actionToShow.Type);

                lbRunVusersOptions.OnClientSelectedIndexChanged = "function () {" +
                    "displayDynamicArea('" + ControlPrefix + "_" + lbRunVusersOptions.ClientID + "','" +
                    "RUN_ALL" + "', " + (listActions.Rows.Count - 1) + ");}";
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsSumultaneously, "RUN_ALL"));
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsRampUp, "RAMP_UP_ALL"));
                lbRunVusersOptions.Items[0].Selected = true;

                _actionControl.Controls.Add(lbRunVusersOptions);
            }
            else
            {
                l1.Text = r.GetProperty();
                _actionControl.Controls.Add(l1);
            }
            return _actionControl;
        }

        private void setRunAllControl()
        {
            ActionTypes.RunAll ra = new ActionTypes.RunAll();
            ReplaceSelectedAction(ra);
        }

        #endregion

        #region StopAll

        /// <summary>
        /// Stop-all row. Outside classic mode, the editable form shows an All/number radio list and
        /// a disabled text box with no fixed ID, so RequestFormValue has no key to read it by. In
        /// classic mode, only a fixed label comes before the STOP_ALL/RAMP_DOWN_ALL combo.
        /// </summary>
        private System.Web.UI.Control getStopAllControl(SchedulerAction actionToShow)
        {
            _actionControl = new HtmlGenericControl("span");
            Label l1 = new Label();

            ActionTypes.StopAll sac = (ActionTypes.StopAll)actionToShow.ActionData;

            bool isEditableRow = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null)
            {
                isEditableRow = _schedulerDataModel.ActiveBaseScheduler.SelectedAction.Equals(actionToShow);
            }

            if (isEditableRow)
            {
                _extenderControlsList.Clear();

                RadComboBox lbRunVusersOptions = GetRadComboBox(actionToShow.Type);

                if (_schedulerDataModel.ActiveBaseScheduler.IsClassicMode == false)
                {
                    Label localLabel = new Label() { Text = RunControlStopVusersLabelPrefixText };
                    localLabel.Style.Add("float", "left");
                    _actionControl.Controls.Add(localLabel);

                    RadioButtonList rbAllOrNumberOfVusers = this.GetStopVusersOptionsRadioButtonList(lbRunVusersOptions);
                    _actionControl.Controls.Add(rbAllOrNumberOfVusers);

                    TextBox tbTotalVusers = new TextBox()
                    {
                        Width = Unit.Pixel(25),
                        Enabled = false
                    };
                    tbTotalVusers.Style.Add("margin-top", "3px");
                    _actionControl.Controls.Add(tbTotalVusers);

                    localLabel = new Label() { Text = RunControlStartVusersLabelSuffixText };
                    localLabel.Style.Add("float", "left");
                    _actionControl.Controls.Add(localLabel);
                }
                else
                {
                    Label l2 = new Label() { Text = RunControlStopAllVusersLabelText };
                    l2.Style.Add("float", "left");
                    _actionControl.Controls.Add(l2);
                }

                lbRunVusersOptions.OnClientSelectedIndexChanged = "function () {" +
                    "displayDynamicArea('" + ControlPrefix + "_" + lbRunVusersOptions.ClientID + "','" +
                    "STOP_ALL" + "', " + (listActions.Rows.Count - 1) + ");}";
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsSumultaneously, "STOP_ALL"));
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsRampUp, "RAMP_DOWN_ALL"));
                lbRunVusersOptions.Items[0].Selected = true;

                _actionControl.Controls.Add(lbRunVusersOptions);
            }
            else
            {
                l1.Text = sac.GetProperty();
                _actionControl.Controls.Add(l1);
            }
            return _actionControl;
        }

        /// <summary>
        /// Builds the All/number radio list with All selected. Clicking it calls the client
        /// function changeStopType with the combo's prefixed client ID. Only getStopAllControl uses
        /// this helper; the other stop rows build the same list inline.
        /// </summary>
        private RadioButtonList GetStopVusersOptionsRadioButtonList(Control lbRunVusersOptions)
        {
            RadioButtonList rbStopOption = new RadioButtonList()
            {
                Attributes =
                {
                    ["onkeydown"] = "javascript:enterKey();"
                },
                RepeatDirection = RepeatDirection.Horizontal,
                RepeatLayout = RepeatLayout.Flow,
                Items = 
                {
                    new ListItem(RunControlStopVusersRadioBtnAll),
                    new ListItem(RunControlStopVusersRadioBtnNumber)
                },
            };

            rbStopOption.Items[0].Selected = true;
            rbStopOption.Attributes["onclick"] = "changeStopType('" + ControlPrefix + "_" + lbRunVusersOptions.ClientID + "');";

            return rbStopOption;
        }

        private void setStopAllControl()
        {
            ActionTypes.StopAll sa = new ActionTypes.StopAll();
            ReplaceSelectedAction(sa);
        }
        #endregion


        #region RampDownAsGroup

        /// <summary>
        /// Ramp-down-all row. The editable form starts with the same classic or non-classic prefix
        /// as stop-all and selects RAMP_DOWN_ALL. After a line break it adds VusersCount and
        /// TimeIntervalSecs boxes, both registered for extenders.
        /// </summary>
        private System.Web.UI.Control getRampDownAllControl(SchedulerAction actionToShow)
        {
            _actionControl = new HtmlGenericControl("span");
            Label l1 = new Label();

            ActionTypes.RampDownAll rda = (ActionTypes.RampDownAll)actionToShow.ActionData;

            bool isEditableRow = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null)
            {
                isEditableRow = _schedulerDataModel.ActiveBaseScheduler.SelectedAction.Equals(actionToShow);
            }

            if (isEditableRow)
            {
                _extenderControlsList.Clear();
                _extenderControlsList.Add("VusersCount");
                _extenderControlsList.Add("TimeIntervalSecs");

                RadComboBox lbRunVusersOptions = GetRadComboBox(actionToShow.Type);

                if (_schedulerDataModel.ActiveBaseScheduler.IsClassicMode == false)
                {
                    Label localLabel = new Label() { Text = StopVusersControlPrefixText };
                    localLabel.Style.Add("float", "left");
                    _actionControl.Controls.Add(localLabel);

                    RadioButtonList rbAllVusers = new RadioButtonList();
                    rbAllVusers.Attributes["onkeydown"] = "javascript:enterKey();";
                    rbAllVusers.RepeatDirection = RepeatDirection.Horizontal;
                    rbAllVusers.RepeatLayout = RepeatLayout.Flow;
                    rbAllVusers.Items.Add(new ListItem(RunControlStopVusersRadioBtnAll));
                    rbAllVusers.Items.Add(new ListItem(RunControlStopVusersRadioBtnNumber));
                    rbAllVusers.Items[0].Selected = true;
                    rbAllVusers.Attributes["onclick"] = "changeStopType('" + ControlPrefix + "_" + lbRunVusersOptions.ClientID + "');";
                    _actionControl.Controls.Add(rbAllVusers);

                    TextBox tbTotalVusers = new TextBox()
                    {
                        Enabled = false,
                        Width = Unit.Pixel(25)
                    };
                    tbTotalVusers.Style.Add("margin-top", "3px");
                    _actionControl.Controls.Add(tbTotalVusers);

                    localLabel = new Label() { Text = StopVusersControlSuffixText };
                    localLabel.Style.Add("float", "left");
                    _actionControl.Controls.Add(localLabel);
                }
                else
                {
                    Label localLabel = new Label() { Text = StopAllVusersControlText };
                    localLabel.Style.Add("float", "left");
                    _actionControl.Controls.Add(localLabel);
                }

                lbRunVusersOptions.OnClientSelectedIndexChanged = "function () {" +
                    "displayDynamicArea('" + ControlPrefix + "_" + lbRunVusersOptions.ClientID + "','" +
                    "RAMP_DOWN_ALL" + "', " + (listActions.Rows.Count - 1) + ");}";
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsSumultaneously, "STOP_ALL"));
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsRampUp, "RAMP_DOWN_ALL"));
                lbRunVusersOptions.Items[1].Selected = true;

                _actionControl.Controls.Add(lbRunVusersOptions);

                l1 = new Label() { Text = "<br>" };
                _actionControl.Controls.Add(l1);

                TextBox tbVusersCount = new TextBox();
                tbVusersCount.Attributes["onkeydown"] = "javascript:enterKey();";
                tbVusersCount.ID = "VusersCount";
                tbVusersCount.Width = Unit.Pixel(25);
                tbVusersCount.Text = rda.VusersBatch.VusersCount.ToString();
                tbVusersCount.CssClass = "HPETextBox";
                tbVusersCount.Style.Add("margin-top", "3px");
                _actionControl.Controls.Add(tbVusersCount);

                Label timeIntervalLabel = new Label() { Text = StopVusersControlEveryIntervalText };
                timeIntervalLabel.Style.Add("float", "left");
                _actionControl.Controls.Add(timeIntervalLabel);

                TextBox tbTimeIntervalSecs = new TextBox();
                tbTimeIntervalSecs.Attributes["onkeydown"] = "javascript:enterKey();";
                tbTimeIntervalSecs.ID = "TimeIntervalSecs";
                tbTimeIntervalSecs.Style.Add("float", "left");
                tbTimeIntervalSecs.CssClass = "HPETextBox";
                tbTimeIntervalSecs.Style.Add("margin-top", "3px");
                tbTimeIntervalSecs.Style.Add("width", "50px !important");
                tbTimeIntervalSecs.Attributes["onkeyup"] = "ValidateTime(this);";
                tbTimeIntervalSecs.Text = GetTimeControlFormatter(rda.VusersBatch.TimeIntervalSecs, false);

                _actionControl.Controls.Add(tbTimeIntervalSecs);

                l1 = new Label() { Text = StopVusersControlIntervalFormatText };
                l1.Style.Add("float", "left");

                _actionControl.Controls.Add(l1);
            }
            else
            {
                l1.Text = rda.GetProperty();
                _actionControl.Controls.Add(l1);
            }
            return _actionControl;
        }

        /// <summary>
        /// A zero batch size shows an error message and keeps the current action.
        /// </summary>
        private void setRampDownAllControl(int VusersCount, int TimeIntervalSecs)
        {
            if (VusersCount == 0)
            {
                this.displayTextMessages(ErrMesNumberVusersZero, true);
                return;
            }

            ActionTypes.RampDownAll rda = new ActionTypes.RampDownAll(VusersCount, TimeIntervalSecs);
            ReplaceSelectedAction(rda);
        }

        /// <summary>
        /// When both fields are posted, they are used as they are, so 5 and 00:00:45 give
        /// RampDownAll(5, 45). Otherwise the type's defaults apply.
        /// </summary>
        private void setRampDownAllControl()
        {
            ActionTypes.RampDownAll rda;

            if (this.RequestFormValue("VusersCount") != null && this.RequestFormValue("TimeIntervalSecs") != null)
            {
                int VusersCount = Convert.ToInt32(this.RequestFormValue("VusersCount"));
                string timeInterval = this.RequestFormValue("TimeIntervalSecs");
                string[] parts = timeInterval.Split(':');
                int TimeIntervalSecs = Convert.ToInt32(parts[2]) + Convert.ToInt32(parts[1]) * 60+ Convert.ToInt32(parts[0]) * 3600;

                rda = new ActionTypes.RampDownAll(VusersCount, TimeIntervalSecs);
            }
            else
            {
                rda = new ActionTypes.RampDownAll();
            }

            ReplaceSelectedAction(rda);
        }

        #endregion

        #region Stop

        /// <summary>
        /// Stop row. The editable form preselects the number option in the radio list and posts the
        /// count under TotalVusers, which is filtered to digits.
        /// </summary>
        private System.Web.UI.Control getStopControl(SchedulerAction actionToShow)
        {
            _actionControl = new HtmlGenericControl("span");
            Label l1 = new Label();

            ActionTypes.Stop ss = (ActionTypes.Stop)actionToShow.ActionData;

            bool isEditableRow = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null)
            {
                isEditableRow = _schedulerDataModel.ActiveBaseScheduler.SelectedAction.Equals(actionToShow);
            }

            if (isEditableRow)
            {
                _extenderControlsList.Clear();

                _extenderControlsList.Add("TotalVusers");

                Label localL1 = new Label() { Text = StopVusersControlPrefixText };
                localL1.Style.Add("float", "left");
                _actionControl.Controls.Add(localL1);

                RadComboBox lbRunVusersOptions = GetRadComboBox(actionToShow.Type);

                RadioButtonList rbAllOrNumberOfVusers = new RadioButtonList();
                rbAllOrNumberOfVusers.Attributes["onkeydown"] = "javascript:enterKey();";
                rbAllOrNumberOfVusers.RepeatDirection = RepeatDirection.Horizontal;
                rbAllOrNumberOfVusers.RepeatLayout = RepeatLayout.Flow;
                rbAllOrNumberOfVusers.Items.Add(new ListItem(RunControlStopVusersRadioBtnAll));
                rbAllOrNumberOfVusers.Items.Add(new ListItem(RunControlStopVusersRadioBtnNumber));
                rbAllOrNumberOfVusers.Items[1].Selected = true;
                rbAllOrNumberOfVusers.Attributes["onclick"] = "changeStopType('" + ControlPrefix + "_" + lbRunVusersOptions.ClientID + "');";
                _actionControl.Controls.Add(rbAllOrNumberOfVusers);

                TextBox tbTotalVusers = new TextBox();
                tbTotalVusers.Attributes["onkeydown"] = "javascript:enterKey();";
                tbTotalVusers.Width = Unit.Pixel(25);
                tbTotalVusers.ID = "TotalVusers";
                tbTotalVusers.Text = ss.TotalVusersCount.ToString();
                tbTotalVusers.Style.Add("margin-top", "3px");
                _actionControl.Controls.Add(tbTotalVusers);

                Label l2 = new Label() { Text = StopVusersControlSuffixText };
                l2.Style.Add("float", "left");
                _actionControl.Controls.Add(l2);

                lbRunVusersOptions.OnClientSelectedIndexChanged = "function () {" +
                    "displayDynamicArea('" + ControlPrefix + "_" + lbRunVusersOptions.ClientID + "','" +
                    "STOP" + "', " + (listActions.Rows.Count - 1) + ");}";
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsSumultaneously, "STOP"));
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsRampUp, "RAMP_DOWN"));
                lbRunVusersOptions.Items[0].Selected = true;

                _actionControl.Controls.Add(lbRunVusersOptions);
            }
            else
            {
                l1.Text = ss.GetProperty();
                _actionControl.Controls.Add(l1);
            }
            return _actionControl;
        }

        /// <summary>
        /// After a type change, the posted total is kept. Otherwise the new Stop stops 0 vusers.
        /// </summary>
        private void setStopControl()
        {
            ActionTypes.Stop ss;
            if (txtActionInfo.Text == "Change")
                ss = new ActionTypes.Stop(Convert.ToInt32(this.RequestFormValue("TotalVUsers")));
            else
                ss = new ActionTypes.Stop(0);

            ReplaceSelectedAction(ss);
        }

        private void setStopControl(int amountToStop)
        {
            ActionTypes.Stop ss = new ActionTypes.Stop(amountToStop);
            ReplaceSelectedAction(ss);
        }
        #endregion

        #region RampDown

        /// <summary>
        /// Ramp-down row. The editable form has a number-of-vusers radio list, a TotalVusers box,
        /// the options combo with RAMP_DOWN selected, and VusersCount and TimeIntervalSecs boxes.
        /// All three inputs are registered for extenders.
        /// </summary>
        private System.Web.UI.Control getRampDownControl(SchedulerAction actionToShow)
        {
            _actionControl = new HtmlGenericControl("span");
            Label l1 = new Label();

            ActionTypes.RampDown sd = (ActionTypes.RampDown)actionToShow.ActionData;

            bool isEditableRow = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null)
            {
                isEditableRow = _schedulerDataModel.ActiveBaseScheduler.SelectedAction.Equals(actionToShow);
            }

            if (isEditableRow)
            {
                _extenderControlsList.Clear();
                _extenderControlsList.Add("TotalVusers");
                _extenderControlsList.Add("VusersCount");
                _extenderControlsList.Add("TimeIntervalSecs");

                Label l2 = new Label() { Text = StopVusersControlPrefixText };
                l2.Style.Add("float", "left");
                _actionControl.Controls.Add(l2);

                RadComboBox lbRunVusersOptions = GetRadComboBox(actionToShow.Type);

                RadioButtonList rbAllVusers = new RadioButtonList();
                rbAllVusers.Attributes["onkeydown"] = "javascript:enterKey();";
                rbAllVusers.RepeatDirection = RepeatDirection.Horizontal;
                rbAllVusers.RepeatLayout = RepeatLayout.Flow;
                rbAllVusers.Items.Add(new ListItem(RunControlStopVusersRadioBtnAll));
                rbAllVusers.Items.Add(new ListItem(RunControlStopVusersRadioBtnNumber));
                rbAllVusers.Items[1].Selected = true;
                rbAllVusers.Attributes["onclick"] = "changeStopType('" + ControlPrefix + "_" + lbRunVusersOptions.ClientID + "');";
                _actionControl.Controls.Add(rbAllVusers);

                TextBox tbTotalVusers = new TextBox();
                tbTotalVusers.Attributes["onkeydown"] = "javascript:enterKey();";
                tbTotalVusers.Enabled = true;
                tbTotalVusers.Width = Unit.Pixel(25);
                tbTotalVusers.ID = "TotalVusers";
                tbTotalVusers.Style.Add("margin-top", "3px");
                tbTotalVusers.Text = sd.TotalVusersCount.ToString();
                tbTotalVusers.CssClass = "HPETextBox";
                _actionControl.Controls.Add(tbTotalVusers);

                Label l4 = new Label() { Text = RampDownControlVusersPrefixText };
                l4.Style.Add("float", "left");

                _actionControl.Controls.Add(l4);

                lbRunVusersOptions.OnClientSelectedIndexChanged = "function () {" +
                    "displayDynamicArea('" + ControlPrefix + "_" + lbRunVusersOptions.ClientID + "','" +
                    "RAMP_DOWN" + "', " + (listActions.Rows.Count - 1) + ");}";
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsSumultaneously, "STOP"));
                lbRunVusersOptions.Items.Add(new RadComboBoxItem(RunVusersOptionsRampUp, "RAMP_DOWN"));
                lbRunVusersOptions.Items[1].Selected = true;

                _actionControl.Controls.Add(lbRunVusersOptions);

                TextBox tbVusersCount = new TextBox();
                tbVusersCount.Attributes["onkeydown"] = "javascript:enterKey();";
                tbVusersCount.ID = "VusersCount";
                tbVusersCount.Width = Unit.Pixel(25);
                tbVusersCount.Style.Add("margin-top", "3px");
                tbVusersCount.Text = sd.VusersBatch.VusersCount.ToString();
                tbVusersCount.CssClass = "HPETextBox";
                _actionControl.Controls.Add(tbVusersCount);

                Label l3 = new Label() { Text = StopVusersControlEveryIntervalText };
                l3.Style.Add("float", "left");
                _actionControl.Controls.Add(l3);

                TextBox tbTimeIntervalSecs = new TextBox();
                tbTimeIntervalSecs.Attributes["onkeydown"] = "javascript:enterKey();";
                tbTimeIntervalSecs.ID = "TimeIntervalSecs";
                tbTimeIntervalSecs.Attributes["onkeyup"] = "ValidateTime(this);";
                tbTimeIntervalSecs.Style.Add("float", "left");
                tbTimeIntervalSecs.Style.Add("margin-top", "3px");
                tbTimeIntervalSecs.CssClass = "HPETextBox";
                tbTimeIntervalSecs.Style.Add("width", "50px !important");
                tbTimeIntervalSecs.Text = GetTimeControlFormatter(sd.VusersBatch.TimeIntervalSecs, false);

                _actionControl.Controls.Add(tbTimeIntervalSecs);

                l1 = new Label() { Text = StopVusersControlIntervalFormatText };

                l1.Style.Add("float", "left");

                _actionControl.Controls.Add(l1);
            }
            else
            {
                l1.Text = sd.GetProperty();
                _actionControl.Controls.Add(l1);
            }


            return _actionControl;
        }

        /// <summary>
        /// A zero batch shows an error and stops here. A batch larger than a positive total is cut
        /// to the total, so 8 per step with a total of 3 becomes 3.
        /// </summary>
        private void setRampDownControl(int VusersCount, int TimeIntervalSecs, int totalVusers)
        {
            if (VusersCount == 0)
            {
                displayTextMessages(ErrMesNumberVusersZero, true);
                return;
            }
            else if ((VusersCount > totalVusers) && (totalVusers > 0))
                VusersCount = totalVusers;

            ActionTypes.RampDown rd = new ActionTypes.RampDown(VusersCount, TimeIntervalSecs, totalVusers);
            ReplaceSelectedAction(rd);
        }

        private void setRampDownControl()
        {
            ActionTypes.RampDown rd;

            // Values come from three sources, checked in order. A type change turns the posted
            // total into one batch (at least 1) every 30 seconds. Otherwise a posted batch and
            // interval are used, with the batch also as the total, so 4 and 00:01:00 give
            // RampDown(4, 60, 4). With neither, the action is 1 vuser every 15 seconds with a
            // total of 0.
            if (txtActionInfo.Text == "Change")
            {
                int TotalVusers = Convert.ToInt32(this.RequestFormValue("TotalVUsers"));
                int VusersCount = TotalVusers;
                if (VusersCount == 0)
                    VusersCount++;

                rd = new ActionTypes.RampDown(VusersCount, 30, TotalVusers);
            }
            else if (this.RequestFormValue("VusersCount") != null &&
                this.RequestFormValue("TimeIntervalSecs") != null)
            {
                int VusersCount = Convert.ToInt32(this.RequestFormValue("VusersCount"));
                string timeInterval = this.RequestFormValue("TimeIntervalSecs");
                string[] parts = timeInterval.Split(':');
                int TimeIntervalSecs = Convert.ToInt32(parts[2]) + Convert.ToInt32(parts[1]) * 60 + Convert.ToInt32(parts[0]) * 3600;

                rd = new ActionTypes.RampDown(VusersCount, TimeIntervalSecs, VusersCount);
            }
            else
            {
                rd = new ActionTypes.RampDown(1, 15, 0);
            }

            ReplaceSelectedAction(rd);
        }
        #endregion

        #region InitAll

        /// <summary>
        /// Initialization row. The editable form shows the init options and a
        /// DelayAfterInitialization box holding the delay stored on the scheduler, not a value from
        /// the InitAll action. The read-only form adds the delay text from
        /// GetDelayAfterInitProperty.
        /// </summary>
        private System.Web.UI.Control getInitAll(SchedulerAction actionToShow)
        {
            _actionControl = new HtmlGenericControl("span");
            Label l1 = new Label();
            l1.Style.Add("float", "left");
            l1.Attributes["class"] = "text-regular";

            ActionTypes.InitAll sc = (ActionTypes.InitAll)actionToShow.ActionData;

            bool isEditableRow = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null)
            {
                isEditableRow = _schedulerDataModel.ActiveBaseScheduler.SelectedAction.Equals(actionToShow);
            }

            if (isEditableRow)
            {
                _extenderControlsList.Clear();
                _extenderControlsList.Add("DelayAfterInitialization");

                l1.Text = InitVuserControlInitializeText;
                _actionControl.Controls.Add(l1);
               
                RadComboBox lbRunVusersMenu = GetRadComboBox(actionToShow.Type);

                lbRunVusersMenu.OnClientSelectedIndexChanged = "function () {" +
                    "displayDynamicArea('" + ControlPrefix + "_" + lbRunVusersMenu.ClientID + "','" +
                    "INIT_ALL" + "', " + (listActions.Rows.Count - 1) + ");}";
                lbRunVusersMenu.Items.Add(new RadComboBoxItem(InitVuserControlAllVusersSimultaneosly, "INIT_ALL"));
                lbRunVusersMenu.Items.Add(new RadComboBoxItem(InitVuserControlAllVusersGradually, "RAMP_INIT_ALL"));

                // The option to initialize each vuser just before it runs is offered only when the
                // active manual groups scheduler does not initialize all vusers before start.
                if ((object)_schedulerDataModel != null)
                {
                    if (!_schedulerDataModel.SchedulersData.ActiveManualScheduler.GroupsScheduler.IsInitAllBeforeStart)
                    {
                        lbRunVusersMenu.Items.Add(new RadComboBoxItem(InitVuserControlEachVusersBeforeItRuns, "RAMP_INIT_AS_PART_OF_RUN"));
                    }
                }

                lbRunVusersMenu.Items[0].Selected = true;

                _actionControl.Controls.Add(lbRunVusersMenu);

                l1 = new Label() { Text = InitVuserControlEachVusersBeforeItRunsWaitFor };
                l1.Style.Add("float", "left");
                _actionControl.Controls.Add(l1);

                int DelayAfterInitialization = 0;
                if ((object)_schedulerDataModel != null)
                {
                    // This runs only inside the editable branch, where ActiveBaseScheduler was
                    // non-null for the equality test.
                    DelayAfterInitialization = _schedulerDataModel.ActiveBaseScheduler.InitializationData.DelayAfterInitialization;
                }

                TextBox tbTimeIntervalSecs = new TextBox();
                tbTimeIntervalSecs.Attributes["onkeydown"] = "javascript:enterKey();";
                tbTimeIntervalSecs.ID = "DelayAfterInitialization";
                tbTimeIntervalSecs.Attributes["onkeyup"] = "ValidateTime(this);";
                tbTimeIntervalSecs.Width = Unit.Pixel(50);
                tbTimeIntervalSecs.Style.Add("margin-top", "3px");
                tbTimeIntervalSecs.Text = GetTimeControlFormatter(DelayAfterInitialization, false);
                tbTimeIntervalSecs.CssClass = "HPETextBox";
                _actionControl.Controls.Add(tbTimeIntervalSecs);

                l1 = new Label() { Text = InitVuserControlEachVusersBeforeItRunsWaitForFormat };
                l1.Style.Add("float", "left");
                _actionControl.Controls.Add(l1);
            }
            else
            {
                l1.Text = string.Format("{0}{1}", sc.GetProperty(), this.GetDelayAfterInitProperty());
                _actionControl.Controls.Add(l1);
            }
            return _actionControl;
        }
        #endregion
        #region RampInitAll
        /// <summary>
        /// Gradual-initialization row. The editable form has a batch box, an interval box and the
        /// shared post-initialization delay box, and all three are registered for extenders.
        /// </summary>
        private System.Web.UI.Control getRampInitAll(SchedulerAction actionToShow)
        {
            _actionControl = new HtmlGenericControl("span");
            Label l1 = new Label();

            l1.Style.Add("float", "left");

            ActionTypes.RampInitAll ric = (ActionTypes.RampInitAll)actionToShow.ActionData;

            bool isEditableRow = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null)
            {
                isEditableRow = _schedulerDataModel.ActiveBaseScheduler.SelectedAction.Equals(actionToShow);
            }

            if (isEditableRow)
            {
                _extenderControlsList.Clear();
                _extenderControlsList.Add("VusersCount");
                _extenderControlsList.Add("TimeIntervalSecs");
                _extenderControlsList.Add("DelayAfterInitialization");
                
                l1.Text = InitVuserControlInitializeText;
                _actionControl.Controls.Add(l1);
               

                RadComboBox lbRunVusersMenu = GetRadComboBox(actionToShow.Type);

                lbRunVusersMenu.OnClientSelectedIndexChanged = "function () {" +
                    "displayDynamicArea('" + ControlPrefix + "_" + lbRunVusersMenu.ClientID + "','" +
                    "RAMP_INIT_ALL" + "', " + (listActions.Rows.Count - 1) + ");}";
                lbRunVusersMenu.Items.Add(new RadComboBoxItem(InitVuserControlAllVusersSimultaneosly, "INIT_ALL"));
                lbRunVusersMenu.Items.Add(new RadComboBoxItem(InitVuserControlAllVusersGradually, "RAMP_INIT_ALL"));

                if ((object)_schedulerDataModel != null)
                {
                    if (!_schedulerDataModel.SchedulersData.ActiveManualScheduler.GroupsScheduler.IsInitAllBeforeStart)
                    {
                        lbRunVusersMenu.Items.Add(new RadComboBoxItem(InitVuserControlEachVusersBeforeItRuns, "RAMP_INIT_AS_PART_OF_RUN"));
                    }
                }

                lbRunVusersMenu.Items[1].Selected = true;

                _actionControl.Controls.Add(lbRunVusersMenu);

                TextBox tbVusersCount = new TextBox();
                tbVusersCount.Attributes["onkeydown"] = "javascript:enterKey();";
                tbVusersCount.ID = "VusersCount";
                tbVusersCount.Width = Unit.Pixel(25);
                tbVusersCount.Text = ric.VusersBatch.VusersCount.ToString();
                tbVusersCount.Style.Add("margin-top", "3px");
                tbVusersCount.Style.Add("clear", "both");
                tbVusersCount.CssClass = "HPETextBox";
                _actionControl.Controls.Add(tbVusersCount);

                l1 = new Label() { Text = StopVusersControlEveryIntervalText };
                l1.Style.Add("float", "left");
                _actionControl.Controls.Add(l1);

                TextBox tbTimeIntervalSecs = new TextBox();
                tbTimeIntervalSecs.Attributes["onkeydown"] = "javascript:enterKey();";
                tbTimeIntervalSecs.ID = "TimeIntervalSecs";
                tbTimeIntervalSecs.Attributes["onkeyup"] = "ValidateTime(this);";
                tbTimeIntervalSecs.Style.Add("float", "left");
                tbTimeIntervalSecs.Style.Add("margin-top", "3px");
                tbTimeIntervalSecs.CssClass = "HPETextBox";
                tbTimeIntervalSecs.Style.Add("width", "50px !important");
                tbTimeIntervalSecs.Text = GetTimeControlFormatter(ric.VusersBatch.TimeIntervalSecs, false);
                _actionControl.Controls.Add(tbTimeIntervalSecs);

                l1 = new Label() { Text = StopVusersControlIntervalFormatText };
                l1.Style.Add("float", "left");

                _actionControl.Controls.Add(l1);

                l1 = new Label() { Text = InitVuserControlEachVusersBeforeItRunsWaitFor };
                l1.Style.Add("float", "left");
                _actionControl.Controls.Add(l1);

                int DelayAfterInitialization = 0;
                // Both the model and the active scheduler are checked before the delay is read.
                // The box shows 00:00:00 when either is missing.
                if ((object)_schedulerDataModel != null && (object)_schedulerDataModel.ActiveBaseScheduler != null)
                {
                    DelayAfterInitialization = _schedulerDataModel.ActiveBaseScheduler.InitializationData.DelayAfterInitialization;
                }

                TextBox tbTimeIntervalSecsRI = new TextBox();
                tbTimeIntervalSecsRI.Attributes["onkeydown"] = "javascript:enterKey();";
                tbTimeIntervalSecsRI.ID = "DelayAfterInitialization";
                tbTimeIntervalSecsRI.Attributes["onkeyup"] = "ValidateTime(this);";
                tbTimeIntervalSecsRI.Width = Unit.Pixel(50);
                tbTimeIntervalSecsRI.Text = GetTimeControlFormatter(DelayAfterInitialization, false);
                tbTimeIntervalSecsRI.CssClass = "HPETextBox";
                tbTimeIntervalSecsRI.Style.Add("margin-top", "3px");
                _actionControl.Controls.Add(tbTimeIntervalSecsRI);

                l1 = new Label() { Text = InitVuserControlEachVusersBeforeItRunsWaitForFormat };
                l1.Style.Add("float", "left");

                _actionControl.Controls.Add(l1);
            }
            else
            {
                l1.Text = string.Format("{0}{1}", ric.GetProperty(), this.GetDelayAfterInitProperty());
                _actionControl.Controls.Add(l1);
            }
            return _actionControl;
        }
        #endregion
        #region RampInitAsPartofRun

        /// <summary>
        /// Row for initializing each vuser as part of its run. The editable form shows only the
        /// options combo, lists all three options and selects the third.
        /// </summary>
        private System.Web.UI.Control getRampInitAsPartofRun(SchedulerAction actionToShow)
        {
            _actionControl = new HtmlGenericControl("span");
            Label l1 = new Label();

            l1.Style.Add("float", "left");

            ActionTypes.RampInitAsPartOfRun ricar = (ActionTypes.RampInitAsPartOfRun)actionToShow.ActionData;

            bool isEditableRow = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null)
            {
                isEditableRow = _schedulerDataModel.ActiveBaseScheduler.SelectedAction.Equals(actionToShow);
            }

            if (isEditableRow)
            {
                _extenderControlsList.Clear();
                l1.Text = InitVuserControlInitializeText;
                _actionControl.Controls.Add(l1);
              
                RadComboBox lbRunVusersMenu = GetRadComboBox(actionToShow.Type);

                lbRunVusersMenu.OnClientSelectedIndexChanged = "function () {" +
                    "displayDynamicArea('" + ControlPrefix + "_" + lbRunVusersMenu.ClientID + "','" +
                    "RAMP_INIT_AS_PART_OF_RUN" + "', " + (listActions.Rows.Count - 1) + ");}";
                lbRunVusersMenu.Items.Add(new RadComboBoxItem(InitVuserControlAllVusersSimultaneosly, "INIT_ALL"));
                lbRunVusersMenu.Items.Add(new RadComboBoxItem(InitVuserControlAllVusersGradually, "RAMP_INIT_ALL"));
                lbRunVusersMenu.Items.Add(new RadComboBoxItem(InitVuserControlEachVusersBeforeItRuns, "RAMP_INIT_AS_PART_OF_RUN"));
                lbRunVusersMenu.Items[2].Selected = true;

                _actionControl.Controls.Add(lbRunVusersMenu);
            }
            else
            {
                l1.Text = ricar.GetProperty();
                _actionControl.Controls.Add(l1);
            }
            return _actionControl;
        }

        /// <summary>
        /// Writes the posted hh:mm:ss delay straight into the active scheduler's initialization
        /// data, outside ReplaceAction, so no status message is produced for it. For example,
        /// 00:00:30 stores 30. A missing or empty field, or no active scheduler, leaves the stored
        /// delay unchanged.
        /// </summary>
        private void SetDelayAfterInitialization()
        {
            if (this.RequestFormValue("DelayAfterInitialization") != null && (object)_schedulerDataModel.ActiveBaseScheduler != null)
            {
                String timeInterval = this.RequestFormValue("DelayAfterInitialization");
                string[] parts = timeInterval.Split(':');
                int DelayAfterInitialization = Convert.ToInt32(parts[2]) + Convert.ToInt32(parts[1]) * 60 + Convert.ToInt32(parts[0]) * 3600;
                _schedulerDataModel.ActiveBaseScheduler.InitializationData.DelayAfterInitialization = DelayAfterInitialization;
            }
        }

        /// <summary>
        /// The action is replaced first, and the delay is stored afterwards.
        /// </summary>
        private void setInitAll()
        {
            ActionTypes.InitAll sr = new ActionTypes.InitAll();
            ReplaceSelectedAction(sr);
            this.SetDelayAfterInitialization();
        }

        /// <summary>
        /// The delay is stored even when a zero batch size rejects the action itself.
        /// </summary>
        private void setRampInitAll(int VusersCount, int timeInterval)
        {
            if (VusersCount == 0)
            {
                this.displayTextMessages(ErrMesNumberVusersZero, true);
            }
            else
            {
                ActionTypes.RampInitAll ri = new ActionTypes.RampInitAll(VusersCount, timeInterval);
                ReplaceSelectedAction(ri);
            }

            this.SetDelayAfterInitialization();
        }

        private void setRampInitAll()
        {
            ActionTypes.RampInitAll ri = new ActionTypes.RampInitAll();
            ReplaceSelectedAction(ri);
            this.SetDelayAfterInitialization();
        }

        private void setRampInitAsPartofRun()
        {
            ActionTypes.RampInitAsPartOfRun ri = new ActionTypes.RampInitAsPartOfRun();
            ReplaceSelectedAction(ri);
        }

        #endregion

        #region Duration

        /// <summary>
        /// Shared by the three duration types. When the row is editable and the scheduler allows
        /// replacing the selection by run-until-complete, the run-mode combo is shown; its
        /// indefinitely option exists only in classic mode. For DurationEx, a DayNTimeIntervalSecs
        /// box follows, holding the run time as dd.hh:mm:ss.
        /// </summary>
        private System.Web.UI.Control getDurationEx(SchedulerAction actionToShow)
        {
            _actionControl = new HtmlGenericControl("span");
            Label l1 = new Label();

            l1.Style.Add("float", "left");

            bool isEditableRow = false;
            if (_schedulerDataModel.ActiveBaseScheduler != null)
            {
                isEditableRow = _schedulerDataModel.ActiveBaseScheduler.SelectedAction.Equals(actionToShow);
            }

            if (isEditableRow)
            {
                if (_schedulerDataModel.ActiveBaseScheduler.CanReplaceSelectedActionByRunUntilComplete())
                {
                    _extenderControlsList.Clear();

                    l1.Text = RunDurationControlRunPrefixText;
                    _actionControl.Controls.Add(l1);

                    RadComboBox lbRunVusersMenu = GetRadComboBox(actionToShow.Type);

                    lbRunVusersMenu.OnClientSelectedIndexChanged = "function () {" +
                        "displayDynamicArea('" + ControlPrefix + "_" + lbRunVusersMenu.ClientID + "','" +
                        "UNTIL_COMPLETE" + "', " + (listActions.Rows.Count - 1) + ");}";
                    lbRunVusersMenu.Items.Add(new RadComboBoxItem(RunDurationControlRunUntilComplete, "UNTIL_COMPLETE"));
                    lbRunVusersMenu.Items.Add(new RadComboBoxItem(RunDurationControlRunFor, "DURATION"));
                    if (_schedulerDataModel.ActiveBaseScheduler.IsClassicMode == true)
                    {
                        lbRunVusersMenu.Items.Add(new RadComboBoxItem(RunDurationControlRunIndefinitely, "INDEFINITELY"));
                    }

                    // Maps the current type to a combo index: DurationEx to 1, RunIndefinitely to
                    // 2, and anything else to 0.
                    switch (actionToShow.Type)
                    {
                        // Indefinitely, UntilComplete and Duration
                        case ActionTypes.ActionType.TypeEnum.DurationEx:
                            lbRunVusersMenu.SelectedIndex = 1; // DurationEx
                            break;
                        case ActionTypes.ActionType.TypeEnum.RunIndefinitely:
                            lbRunVusersMenu.SelectedIndex = 2; // Run Indefinitely
                            break;
                        default:
                            lbRunVusersMenu.SelectedIndex = 0; // Run until complete
                            break;
                    }

                    _actionControl.Controls.Add(lbRunVusersMenu);

                    l1 = new Label();
                    l1.Style.Add("float", "left");
                    _actionControl.Controls.Add(l1);
                }

                if (actionToShow.Type == ActionTypes.ActionType.TypeEnum.DurationEx) // DurationEx - runFor
                {
                    // Requests the dd.hh:mm:ss mask for the run-for box built below.
                    _extenderControlsList.Add("DayNTimeIntervalSecs");

                    ActionTypes.Duration du = (ActionTypes.Duration)actionToShow.ActionData;

                    TextBox tbDayNTimeIntervalSecs = new TextBox();
                    tbDayNTimeIntervalSecs.Attributes["onkeydown"] = "javascript:enterKey();";
                    tbDayNTimeIntervalSecs.ID = "DayNTimeIntervalSecs";
                    tbDayNTimeIntervalSecs.Attributes["onkeyup"] = "ValidateDayNTime(this);";
                    tbDayNTimeIntervalSecs.Style.Add("width", "65px !important");
                    tbDayNTimeIntervalSecs.Style.Add("margin-top", "3px");

                    // For example, 93600 seconds is shown as 01.02:00:00.
                    tbDayNTimeIntervalSecs.Text = GetTimeControlFormatter(du.RunForSeconds, true);
                    tbDayNTimeIntervalSecs.CssClass = "HPETextBox";
                    _actionControl.Controls.Add(tbDayNTimeIntervalSecs);

                    l1 = new Label() { Text = RunDurationControlRunForTimeFormat };
                    l1.Style.Add("float", "left");
                    _actionControl.Controls.Add(l1);
                }
            }
            else
            {
                l1.Text = actionToShow.ActionData.GetProperty();
                _actionControl.Controls.Add(l1);
            }
            return _actionControl;
        }
        /// <summary>
        /// Set the duration action to default value
        /// </summary>
        private void setDuration(int TimeIntervalSecs)
        {
            ActionTypes.Duration du = new ActionTypes.Duration(TimeIntervalSecs);
            ReplaceSelectedAction(du);
        }
        #endregion

        #region Set and Display

        /// <summary>
        /// Central replace step for every set* method. With no active base scheduler, it returns
        /// without doing anything. Otherwise it asks the scheduler to replace the selected action,
        /// shows the returned status and, for the duration types, also updates the run mode. Types
        /// not listed in the switch leave the run mode as it was.
        /// </summary>
        private void ReplaceSelectedAction(ActionTypes.ActionType actionData)
        {
            if (_schedulerDataModel.ActiveBaseScheduler == null)
                return;

            ActionOperationStatus displayMessageStatus =
                _schedulerDataModel.ActiveBaseScheduler.ReplaceAction(_schedulerDataModel.ActiveBaseScheduler.SelectedAction,
                new SchedulerAction(actionData));
            // The status and the ramp check inside displayTextMessages are evaluated before the
            // run-mode change and any StopAll insertion below.
            displayTextMessages(displayMessageStatus);

            switch (actionData.Type)
            {
                // Indefinitely and UntilComplete
                case ActionTypes.ActionType.TypeEnum.RunIndefinitely:
                case ActionTypes.ActionType.TypeEnum.RunUntilComplete:

                    // Only the two open-ended types reach this assignment, and the conditional
                    // picks the mode by which of the two it is.
                    _schedulerDataModel.ActiveBaseScheduler.SchedulerRunMode.DurationMode = 
                        actionData.Type==  ActionTypes.ActionType.TypeEnum.RunUntilComplete? DurationMode.Indefinitely: DurationMode.FixedDuration;

                    break;
                case ActionTypes.ActionType.TypeEnum.DurationEx: // DurationEx

                    _schedulerDataModel.ActiveBaseScheduler.SchedulerRunMode.DurationMode = DurationMode.DurationAction;
                    // In classic mode a fixed duration needs a closing step. If the last action is
                    // neither StopAll nor RampDownAll, a StopAll is inserted at the position the null
                    // argument selects.
                    SchedulerAction lastAction = ((BaseScheduler)(_schedulerDataModel.ActiveBaseScheduler)).GetLastAction();

                    if (_schedulerDataModel.ActiveBaseScheduler.IsClassicMode && (lastAction.ActionData.Type != ActionTypes.ActionType.TypeEnum.StopAll &&
                        lastAction.ActionData.Type != ActionTypes.ActionType.TypeEnum.RampDownAll))
                    {
                        SchedulerAction newAction = new SchedulerAction();
                        newAction.ActionData = new ActionTypes.StopAll();
                        _schedulerDataModel.ActiveBaseScheduler.InsertAction(newAction, null);
                    }

                    break;
            }
        }

        /// <summary>
        /// display text action messages
        /// </summary>
        /// <param name="actionOperationStatus"></param>
        /// 
        public void displayTextMessages(ActionOperationStatus actionOperationStatus)
        {
            // The label is cleared first, so a successful operation removes the previous message.
            // On failure, the scheduler's text for the status is shown. The
            // ramp-up-then-immediate-ramp-down check runs only when no failure text was set.
            txtMessages.Text = string.Empty;

            if (actionOperationStatus != ActionOperationStatus.Success)
            {
                txtMessages.CssClass = "text-error";
                txtMessages.Text = BaseScheduler.ParseActionOperationStatus(actionOperationStatus);
            }

            if ((object)_schedulerDataModel.ActiveBaseScheduler != null)
            {
                if (txtMessages.Text == string.Empty && _schedulerDataModel.ActiveBaseScheduler.HasRampUpAndImmediatelyRampDown())
                {
                    txtMessages.CssClass = "text-error";
                    txtMessages.Text = ErrMesHasRampUpAndImmediatelyRampDown;
                }
            }
        }

        /// <summary>
        /// Shows the given message. The error style is applied only for errors; otherwise the label
        /// keeps whatever CSS class it had.
        /// </summary>
        public void displayTextMessages(String message, bool errorMessage)
        {
            if (errorMessage == true)
            {
                txtMessages.CssClass = "text-error";
                txtMessages.Text = message;
            }
            else
            {
                txtMessages.Text = message;
            }
        }

        /// <summary>
        /// InitActionContorls - for the action value presentation. according to action type present specific action controls
        /// </summary>
        /// <param name="actionToShow"></param>
        /// <returns>control according to action value</returns>
        private Control InitActionContorls(SchedulerAction actionToShow)
        {
            // Incremented before dispatch, so each row's controls get their own number. Types not
            // listed fall through to a label showing the type name and its property text.
            _controlId++;

            switch (actionToShow.Type)
            {
                case ActionTypes.ActionType.TypeEnum.StartUpAtScenarioBegining:
                    return GetStartUpAtScenarioBegining(actionToShow);

                case ActionTypes.ActionType.TypeEnum.StartUpAtScenarioWithDelay:
                    return getStartUpAtScenarioWithDelay(actionToShow);

                case ActionTypes.ActionType.TypeEnum.StartUpAfterGroup:
                    return getStartUpAfterGroup(actionToShow);

                case ActionTypes.ActionType.TypeEnum.InitAll:
                    return getInitAll(actionToShow);

                case ActionTypes.ActionType.TypeEnum.RampInitAll:
                    return getRampInitAll(actionToShow);

                case ActionTypes.ActionType.TypeEnum.RampInitAsPartOfRun:
                    return getRampInitAsPartofRun(actionToShow);

                case ActionTypes.ActionType.TypeEnum.RampUp:
                    return getRampUpControl(actionToShow);

                case ActionTypes.ActionType.TypeEnum.RampUpAll:
                    return getRampUpAllControl(actionToShow);

                case ActionTypes.ActionType.TypeEnum.RunAll:
                    return getRunAllControl(actionToShow);

                case ActionTypes.ActionType.TypeEnum.Run:
                    return getRunControl(actionToShow);
                case ActionTypes.ActionType.TypeEnum.DurationEx:
                case ActionTypes.ActionType.TypeEnum.RunIndefinitely:
                case ActionTypes.ActionType.TypeEnum.RunUntilComplete:
                    return getDurationEx(actionToShow);
                case ActionTypes.ActionType.TypeEnum.StopAll:
                    return getStopAllControl(actionToShow);

                case ActionTypes.ActionType.TypeEnum.RampDownAll:
                    return getRampDownAllControl(actionToShow);

                case ActionTypes.ActionType.TypeEnum.Stop:
                    return getStopControl(actionToShow);

                case ActionTypes.ActionType.TypeEnum.RampDown:
                    return getRampDownControl(actionToShow);

                default:
                    Label l1 = new Label();
                    l1.Style.Add("float", "left");
                    HtmlGenericControl hc = new HtmlGenericControl("span");
                    l1.Text = this.ActionTypeText + actionToShow.Type + " " + actionToShow.ActionData.GetProperty();
                    hc.Controls.Add(l1);
                    return hc;
            }
        }

        /// <summary>
        /// set the dynamic part of the action according to html form value
        /// </summary>
        /// <param name="rowType">the scheduler action type</param>
        /// <param name="setDefaultValues">set the default value of scheduler action</param>
        private void saveVaulesGenericContorls(string rowType, bool setDefaultValues)
        {
            // All four posted values are read first, and each is null when its field is missing or
            // empty. The total is read under the key TotalVUsers.
            string timeInterval = this.RequestFormValue("TimeIntervalSecs");
            string groupName = this.RequestFormValue("groupName");
            string VusersCount = this.RequestFormValue("VusersCount");
            string TotalVusersCount = this.RequestFormValue("TotalVUsers");

            // in case an action was changed (like MoreVusers) we need to set the dafault value for this action
            if (txtActionInfo.Text == "Change")
                setDefaultValues = true;

            // rowType is matched to an enum name ignoring case, so "RUN" selects Run. A name that
            // is not a member throws ArgumentException.
            switch ((ActionTypes.ActionType.TypeEnum)Enum.Parse(typeof(ActionTypes.ActionType.TypeEnum), rowType, true))
            {
                case ActionTypes.ActionType.TypeEnum.StartUpAtScenarioBegining:
                    setStartUpAtScenarioBegining();
                    break;

                case ActionTypes.ActionType.TypeEnum.StartUpAtScenarioWithDelay:
                    // The posted hh:mm:ss text goes straight into TimeSpan(hours, minutes,
                    // seconds), so 00:05:00 gives five minutes.
                    if (!setDefaultValues && timeInterval != null)
                    {
                        string[] parts = timeInterval.Split(':');
                        setStartUpAtScenarioWithDelay(new TimeSpan(
                            Convert.ToInt32(parts[0]),
                            Convert.ToInt32(parts[1]),
                            Convert.ToInt32(parts[2])));
                    }
                    else
                    {
                        setStartUpAtScenarioWithDelay();
                    }
                    break;

                case ActionTypes.ActionType.TypeEnum.StartUpAfterGroup:
                    if (!setDefaultValues && groupName != null)
                    {
                        // The posted group name is used directly as the index into the model's
                        // groups.
                        this.setStartUpAfterGroup(_schedulerDataModel.Groups[groupName]);
                    }
                    else
                    {
                        this.setStartUpAfterGroup();
                    }
                    break;

                case ActionTypes.ActionType.TypeEnum.InitAll:
                    setInitAll();
                    break;

                case ActionTypes.ActionType.TypeEnum.RampInitAll:
                    if (!setDefaultValues && VusersCount != null && timeInterval != null)
                    {
                        int viewsCount = Convert.ToInt32(VusersCount);
                        string[] parts = timeInterval.Split(':');
                        int timeIntervalSeconds = Convert.ToInt32(parts[2]) + Convert.ToInt32(parts[1]) * 60 + Convert.ToInt32(parts[0]) * 3600;
                        setRampInitAll(viewsCount, timeIntervalSeconds);
                    }
                    else
                    {
                        setRampInitAll();
                    }
                    break;

                case ActionTypes.ActionType.TypeEnum.RampInitAsPartOfRun:
                    this.setRampInitAsPartofRun();
                    break;

                case ActionTypes.ActionType.TypeEnum.RampUp:
                    // Ramp-up needs all three fields. If any one is missing, the parameterless
                    // setRampUpControl runs instead, which reads only the posted total and only
                    // after a type change.
                    if (!setDefaultValues && VusersCount != null && timeInterval != null && TotalVusersCount != null)
                    {
                        int viewsCount = Convert.ToInt32(VusersCount);
                        string[] parts = timeInterval.Split(':');
                        int timeIntervalSeconds = Convert.ToInt32(parts[2]) + Convert.ToInt32(parts[1]) * 60 + Convert.ToInt32(parts[0]) * 3600;
                        int TotalVusers = Convert.ToInt32(TotalVusersCount);
                        setRampUpControl(TotalVusers, timeIntervalSeconds, viewsCount);
                    }
                    else
                    {
                        setRampUpControl();
                    }
                    break;

                case ActionTypes.ActionType.TypeEnum.Run:
                    // Run and Stop need only the posted total.
                    if (!setDefaultValues && TotalVusersCount != null)
                    {
                        int TotalVusers = Convert.ToInt32(TotalVusersCount);
                        setRunControl(TotalVusers);
                    }
                    else
                    {
                        this.setRunControl();
                    }
                    break;

                case ActionTypes.ActionType.TypeEnum.RampUpAll:
                    if (!setDefaultValues && VusersCount != null && timeInterval != null)
                    {
                        int viewsCount = Convert.ToInt32(VusersCount);
                        string[] parts = timeInterval.Split(':');
                        int timeIntervalSeconds = Convert.ToInt32(parts[2]) + Convert.ToInt32(parts[1]) * 60 + Convert.ToInt32(parts[0]) * 3600;
                        setRampUpAllControl(viewsCount, timeIntervalSeconds);
                    }
                    else
                    {
                        this.setRampUpAllControl();
                    }
                    break;

                case ActionTypes.ActionType.TypeEnum.RunAll:
                    setRunAllControl();
                    break;
                case ActionTypes.ActionType.TypeEnum.RunUntilComplete:
                    this.ReplaceSelectedAction(new ActionTypes.RunUntilComplete());
                    break;
                case ActionTypes.ActionType.TypeEnum.RunIndefinitely:
                    this.ReplaceSelectedAction(new ActionTypes.RunIndefinitely());
                    break;
                case ActionTypes.ActionType.TypeEnum.DurationEx:
                    // The dd.hh:mm:ss text is split on the dot first and then on colons. For
                    // example, 01.02:03:04 gives 4 + 3*60 + 2*3600 + 1*86400 = 93784 seconds.
                    // Without posted input, the duration defaults to 300 seconds.
                    if (!setDefaultValues && this.RequestFormValue("DayNTimeIntervalSecs") != null)
                    {
                        string DayNTimeInterval = this.RequestFormValue("DayNTimeIntervalSecs");
                        string[] partsDayTime = DayNTimeInterval.Split('.');
                        string[] parts = partsDayTime[1].Split(':');
                        int timeIntervalSeconds = Convert.ToInt32(parts[2]) + Convert.ToInt32(parts[1]) * 60 + Convert.ToInt32(parts[0]) * 3600 + Convert.ToInt32(partsDayTime[0]) * 86400;

                        this.setDuration(timeIntervalSeconds);
                    }
                    else
                    {
                        this.setDuration(300);
                    }
                    break;

                case ActionTypes.ActionType.TypeEnum.StopAll:
                    setStopAllControl();
                    break;

                case ActionTypes.ActionType.TypeEnum.RampDownAll:
                    if (!setDefaultValues && VusersCount != null && timeInterval != null)
                    {
                        int viewsCount = Convert.ToInt32(VusersCount);
                        string[] parts = timeInterval.Split(':');
                        int timeIntervalSeconds = Convert.ToInt32(parts[2]) + Convert.ToInt32(parts[1]) * 60 + Convert.ToInt32(parts[0]) * 3600;
                        setRampDownAllControl(viewsCount, timeIntervalSeconds);
                    }
                    else
                    {
                        this.setRampDownAllControl();
                    }
                    break;

                case ActionTypes.ActionType.TypeEnum.Stop:
                    if (!setDefaultValues && TotalVusersCount != null)
                    {
                        int TotalVusers = Convert.ToInt32(TotalVusersCount);
                        this.setStopControl(TotalVusers);
                    }
                    else
                    {
                        this.setStopControl();
                    }
                    break;

                case ActionTypes.ActionType.TypeEnum.RampDown:
                    if (!setDefaultValues && VusersCount != null && timeInterval != null && TotalVusersCount != null)
                    {
                        int viewsCount = Convert.ToInt32(VusersCount);
                        string[] parts = timeInterval.Split(':');
                        int timeIntervalSeconds = Convert.ToInt32(parts[2]) + Convert.ToInt32(parts[1]) * 60 + Convert.ToInt32(parts[0]) * 3600;
                        int TotalVusers = Convert.ToInt32(TotalVusersCount);
                        setRampDownControl(viewsCount, timeIntervalSeconds, TotalVusers);
                    }
                    else
                    {
                        this.setRampDownControl();
                    }
                    break;
            }
        }

        #endregion

        #region Form Utilities

        /// <summary>
        /// Looks up a posted field by its server name under the grid's naming-container prefix and
        /// turns empty strings into null, so callers only need to test for null. The local
        /// ControlPrefix hides the class constant of the same name, which holds the client-ID form.
        /// </summary>
        public string RequestFormValue(string key)
        {
            string ControlPrefix = "ctl00$PageContent$SchedulerGrid$";
            if (!string.IsNullOrEmpty(Request.Form[ControlPrefix + key]))
            {
                return Request.Form[ControlPrefix + key];
            }
            else
            {
                return null;
            }
        }

        protected void btnEdit_Click(object sender, EventArgs e)
        {
            Button s1 = (Button)sender;
            // Defaults are used when the clicked button belongs to the row that was editable at
            // the last render and the client did not report Save. The parse uses
            // hidSelectedRowType, which Render set to that row's type.
            bool setDefaultValues = txtPreviousEditableRowId.Text == s1.Attributes["RowId"] && txtActionInfo.Text != "Save";
            this.saveVaulesGenericContorls(hidSelectedRowType.Value, setDefaultValues);

            // After the save, the group vuser data is synchronized again. Listeners then get the
            // new selection, the total label is refreshed and OnDataChanged is raised. The final
            // script releases the client-side lock on changing rows, and the cast requires the
            // hosting page to be the Scheduler page.
            RunTimeLoadTestObject.GroupsRunTimeData.SyncSchedulerWithNumberVusersInGroups();

            this.OnSelectedRawChanged(this, new GridActionEventArgs((int.Parse(txtSelectedRowId.Text))));
            this.UpdateTotalVusers();
            FireSchedulerDataChanged("edit");
            ScriptManager.RegisterClientScriptBlock(((Scheduler)this.Page), this.GetType(), Guid.NewGuid().ToString(), " unlockChangeSelectedRow();", true);
        }

        /// <summary>
        /// Deletes the selected scheduler item.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Args</param>
        protected void imgBtnDelAction_Click(object sender, ImageClickEventArgs e)
        {
            // Throws FormatException if the selected index text is not a number.
            int SelectedRowId = int.Parse(txtSelectedRowId.Text);
            this.DeleteSchedulerAction(SelectedRowId);
        }

        private void DeleteSchedulerAction(int SelectedRowId)
        {
            // The model deletes its ActiveAction; the row index only decides which row is selected
            // next. Index 5 moves to 4, while 2 or lower becomes 2.
            ActionOperationStatus displayMessageStatus = _schedulerDataModel.ActiveBaseScheduler.DeleteAction(_schedulerDataModel.ActiveAction);
            displayTextMessages(displayMessageStatus);

            if (SelectedRowId <= 2)
                SelectedRowId = 2;
            else
                SelectedRowId--;

            txtSelectedRowId.Text = SelectedRowId.ToString();
            this.OnSelectedRawChanged(this, new GridActionEventArgs(SelectedRowId));
            FireSchedulerDataChanged("delete");
        }
        #endregion

        #region Event Handlers
        protected void BtnAddAction_Click(object sender, EventArgs e)
        {
            // The action type comes from the RowType attribute of the clicked link and is matched
            // to the enum ignoring case.
            string actionType = ((LinkButton)sender).Attributes["RowType"];
            ActionTypes.ActionType.TypeEnum ratType = (ActionTypes.ActionType.TypeEnum)Enum.Parse(typeof(ActionTypes.ActionType.TypeEnum), actionType, true);
            this.AddNewSchedulerAction(ratType);
        }

        private void SplitGroupScheduleAction()
        {
            // Splits the selected action of the selected base scheduler. On success, the model
            // raises its change event, the graph is refreshed and a client postback with Save is
            // queued. On failure, the page shows the status. The grid panel is refreshed in both
            // cases.
            SelectionState selectionState = _schedulerDataModel.Selection;
            ActionOperationStatus displayMessageStatus =
                selectionState.SelectedBaseScheduler.SplitAction(selectionState.SelectedAction);
         
            if (displayMessageStatus == ActionOperationStatus.Success)
            {
                _schedulerDataModel.RaiseSchedulerDataChanged(this, new DataChangedEventArgs(_schedulerDataModel));
                ((Scheduler)this.Page).RefreshUpdatePanelGraph();
                ScriptManager.RegisterClientScriptBlock(((Scheduler)this.Page), this.GetType(), Guid.NewGuid().ToString(),
                    "postbackSelectedRow('Save');", true);
            }
            else
            {
                ((Scheduler)this.Page).UpdateGridTextMessages(displayMessageStatus);
            }
            ((Scheduler)this.Page).RefreshUpdatePanelGrid();
        }

        private void AddNewSchedulerAction(ActionTypes.ActionType.TypeEnum actionType)
        {
            // Only Run, Stop and DurationEx create an action here. A stop added on the last row
            // becomes StopAll, and a new duration runs for 300 seconds.
            SchedulerAction newSchedulerAction = null;
            switch (actionType)
            {
                case ActionTypes.ActionType.TypeEnum.Run:
                    newSchedulerAction = new SchedulerAction(new ActionTypes.Run());
                    break;

                case ActionTypes.ActionType.TypeEnum.Stop:
                    if (this.isLastAction)
                        newSchedulerAction = new SchedulerAction(new ActionTypes.StopAll());
                    else
                        newSchedulerAction = new SchedulerAction(new ActionTypes.Stop());
                    break;

                case ActionTypes.ActionType.TypeEnum.DurationEx: // DurationEx
                    newSchedulerAction = new SchedulerAction(new ActionTypes.Duration(300));
                    break;
            }
            ActionOperationStatus displayMessageStatus = _schedulerDataModel.ActiveBaseScheduler.InsertAction(newSchedulerAction, _schedulerDataModel.ActiveAction);

            // If inserting the stop fails, Stop(0) is tried once in its place, and the status of
            // that second attempt is the one shown.
            if ((displayMessageStatus != ActionOperationStatus.Success) && (actionType == ActionTypes.ActionType.TypeEnum.Stop))//check if scheduler has RD. if it does insert stop after RD
            {
                newSchedulerAction = new SchedulerAction(new ActionTypes.Stop(0));
                displayMessageStatus = _schedulerDataModel.ActiveBaseScheduler.InsertAction(newSchedulerAction, _schedulerDataModel.ActiveAction);
            }
            displayTextMessages(displayMessageStatus);
            // Marks the change as an add and queues a postback with Save, so the new row's values
            // go through btnEdit_Click.
            txtActionInfo.Text = "Add";
            ScriptManager.RegisterStartupScript(((Scheduler)this.Page), this.GetType(), Guid.NewGuid().ToString(),
                "postbackSelectedRow('Save');", true);
            // The selection moves one row down to the inserted action, for example from 3 to 4.
            txtSelectedRowId.Text = (int.Parse(txtSelectedRowId.Text) + 1).ToString();
            _schedulerDataModel.RaiseSchedulerDataChanged(this, new DataChangedEventArgs(_schedulerDataModel));
            RunTimeLoadTestObject.GroupsRunTimeData.SyncSchedulerWithNumberVusersInGroups();

            FireSchedulerDataChanged("add_action");
        }

        /// <summary>
        /// Enables only the valid actions buttons.
        /// </summary>
        /// <returns>list of enabled buttons</returns>
        public System.Collections.Generic.Dictionary<string, bool> SetActionButtonsStatus()
        {
            // Every button starts disabled except Apply, which nothing below changes. The other
            // entries are filled in afterwards.
            System.Collections.Generic.Dictionary<string, bool> actionStatusDic = new System.Collections.Generic.Dictionary<string, bool>
			{
				{ "AddAction", false },
				{ "StartVusersAction", false },
				{ "DurationAction", false },
				{ "StopVusersAction", false },
				{ "DeleteAction", false },
				{ "SplitAction", false },
				{ "ApplyAction", true }
			};

            int rampUpIncrement, rampDownIncrement;
            bool removeActionEnable = false;
            bool allow = false;
            bool allowAll = false;

            if (_schedulerDataModel.ActiveBaseScheduler != null)
            {
                // The validator's ramp-down increment for the action after the active one decides
                // whether Stop Vusers is offered: any value above 0 enables it.
                _schedulerDataModel.ActiveBaseScheduler.GetValidator().GetFollowingActionValidRampData(
                    _schedulerDataModel.ActiveAction, out rampUpIncrement, out rampDownIncrement);

                removeActionEnable = rampDownIncrement > 0;

                // Delete is turned off when the table is too short: under 4 rows when scheduled by
                // group, under 3 rows otherwise. This method only ever lowers DeleteActionEnabled.
                if (RunTimeLoadTestObject.Scheduler.IsScheduledByGroup())
                {
                    if (this.listActions.Rows.Count < 4)
                        this.DeleteActionEnabled = false;
                }
                else
                {
                    if (this.listActions.Rows.Count < 3)
                        this.DeleteActionEnabled = false;
                }

                // Split is allowed only for a selected action that the scheduler does not mark as
                // fixed. It is not allowed in classic mode or with an Indefinitely duration mode.
                allow = !_schedulerDataModel.ActiveBaseScheduler.IsFixedAction(_schedulerDataModel.ActiveBaseScheduler.SelectedAction);

                DurationMode durationMode = _schedulerDataModel.ActiveBaseScheduler.SchedulerRunMode.DurationMode;

                if (_schedulerDataModel.ActiveBaseScheduler.IsClassicMode == true || durationMode == DurationMode.Indefinitely)
                {
                    allow = false;
                    this.DeleteActionEnabled = false;
                }
            }
            else
            {
                DeleteActionEnabled = false;
                CopyActionEnabled = false;
                allow = false;
            }

            // Add, Start Vusers and Duration share one flag from IsSchedulerActionsEnabled.
            allowAll = this.IsSchedulerActionsEnabled();

            actionStatusDic["AddAction"] = allowAll;
            actionStatusDic["StartVusersAction"] = allowAll;
            actionStatusDic["DurationAction"] = allowAll;
            actionStatusDic["StopVusersAction"] = removeActionEnable;
            actionStatusDic["SplitAction"] = allow;
            actionStatusDic["DeleteAction"] = this.DeleteActionEnabled;

            return actionStatusDic;
        }

        /// <summary>
        /// Update the sceduler toolbar button according to buttonsState
        /// </summary>
        /// <param name="buttonsState">controls state</param>
        public void UpdateSchedulerToolbar(Dictionary<string, bool> buttonsState)
        {

            // The icons are reset on every call, before the enable states are applied.
            SetImage(toolDeleteAction, "~/Images/SVG/Default/default_delete.svg");
            SetImage(toolSplitAction, "~/Images/SVG/Default/default_splite.svg");
            SetImage(toolApplyAction, "~/Images/SVG/Default/default_drill-down.svg");

            foreach (RadToolBarItem toolBarItem in schedulerToolbar.GetAllItems())
            {
                if (toolBarItem.HasAttributes)
                {

                    string itemID = toolBarItem.Attributes["toolid"].ToString(); ;

                    if (!string.IsNullOrEmpty(itemID))
                    {
                        // The key is the part of the toolid attribute after the first "tool", so
                        // toolDeleteAction gives DeleteAction. Items whose key is not in the
                        // dictionary, such as the total-vusers item, keep their current Enabled
                        // value. Every item with a toolid still gets its tooltip refreshed from
                        // the local resources.
                        string item = itemID.Substring(itemID.IndexOf("tool") + 4);


                        if (buttonsState.ContainsKey(item))
                        {

                            toolBarItem.Enabled = buttonsState[item];

                        }

                        ToolTipDelegate toolTipDelegate = this.GetLocalResourceObject;
                        toolBarItem.UpdateToolTip(toolTipDelegate);

                    }
                }
            }
        }

        /// <summary>
        /// True only when a base scheduler is active, it is not in classic mode and its duration
        /// mode is not Indefinitely.
        /// </summary>
        private bool IsSchedulerActionsEnabled()
        {
            _logger.Entry("IsSchedulerActionsEnabled");
            bool allowSchedulerActions = true;

            if ((object)_schedulerDataModel != null && (object)_schedulerDataModel.ActiveBaseScheduler != null)
            {
                bool isClassicMode = _schedulerDataModel.ActiveBaseScheduler.IsClassicMode;

                DurationMode durationMode = _schedulerDataModel.ActiveBaseScheduler.SchedulerRunMode.DurationMode;

                if (isClassicMode == true || durationMode == DurationMode.Indefinitely)
                {
                    allowSchedulerActions = false;
                }
            }
            else
            {
                allowSchedulerActions = false;
            }
            _logger.Exit("IsSchedulerActionsEnabled");

            return allowSchedulerActions;
        }

        protected override void OnPreRender(EventArgs e)
        {
            // Extenders are attached only on postbacks, and only for inputs that both exist under
            // listActions and were requested by the editable row. They are added to
            // _actionControl, the span built last.
            if (_schedulerDataModel != null)
            {
                if (this.Page.IsPostBack)
                {
                    if (this.FindControl("listActions").FindControl("DelayAfterInitialization") != null)
                        if (_extenderControlsList.Contains("DelayAfterInitialization"))
                        {
                            maskedEditExtender = new AjaxControlToolkit.MaskedEditExtender();
                            maskedEditExtender.TargetControlID = "DelayAfterInitialization";
                            maskedEditExtender.ID = "maskedEditExtenderDelayAfterInitialization";
                            // Mask for hh:mm:ss. With ClearMaskOnLostFocus off, the colons stay in
                            // the field text, and the server splits on them.
                            maskedEditExtender.Mask = "99:99:99";
                            maskedEditExtender.ClearMaskOnLostFocus = false;
                            _actionControl.Controls.Add(maskedEditExtender);
                        }

                    if (this.FindControl("listActions").FindControl("TimeIntervalSecs") != null)
                        if (_extenderControlsList.Contains("TimeIntervalSecs"))
                        {
                            maskedEditExtender = new AjaxControlToolkit.MaskedEditExtender();
                            maskedEditExtender.TargetControlID = "TimeIntervalSecs";
                            maskedEditExtender.ID = "maskedEditExtender";
                            maskedEditExtender.Mask = "99:99:99";
                            maskedEditExtender.ClearMaskOnLostFocus = false;
                            _actionControl.Controls.Add(maskedEditExtender);
                        }

                    if (this.FindControl("listActions").FindControl("DayNTimeIntervalSecs") != null)
                        if (_extenderControlsList.Contains("DayNTimeIntervalSecs"))
                        {
                            maskedEditExtender = new AjaxControlToolkit.MaskedEditExtender();
                            maskedEditExtender.TargetControlID = "DayNTimeIntervalSecs";
                            maskedEditExtender.ID = "maskedEditExtender";
                            maskedEditExtender.Mask = "99.99:99:99";
                            // Fixing the culture to en-US keeps the mask's separators consistent
                            // with the '.' and ':' that saveVaulesGenericContorls splits on.
                            maskedEditExtender.CultureName = "en-US";
                            maskedEditExtender.ClearMaskOnLostFocus = false;
                            _actionControl.Controls.Add(maskedEditExtender);
                        }

                    if (this.FindControl("listActions").FindControl("TotalVusers") != null)
                    {
                        if (_extenderControlsList.Contains("TotalVusers"))
                        {
                            filteredTextBoxExtender = new AjaxControlToolkit.FilteredTextBoxExtender();
                            filteredTextBoxExtender.TargetControlID = "TotalVusers";
                            // Client-side filter that allows only digits in the count box, whose
                            // posted text is read with Convert.ToInt32.
                            filteredTextBoxExtender.FilterType = AjaxControlToolkit.FilterTypes.Numbers;
                            _actionControl.Controls.Add(filteredTextBoxExtender);
                        }
                    }

                    if (this.FindControl("listActions").FindControl("VusersCount") != null)
                    {
                        if (_extenderControlsList.Contains("VusersCount"))
                        {
                            filteredTextBoxExtender = new AjaxControlToolkit.FilteredTextBoxExtender();
                            filteredTextBoxExtender.TargetControlID = "VusersCount";
                            filteredTextBoxExtender.FilterType = AjaxControlToolkit.FilterTypes.Numbers;
                            _actionControl.Controls.Add(filteredTextBoxExtender);
                        }
                    }
                }

                // Toolbar state and the total label are refreshed here, after the event handlers
                // of this request have changed the model.
                var buttonsState = this.SetActionButtonsStatus();
                UpdateSchedulerToolbar(buttonsState);
                UpdateTotalVusers();

                hidIsDefaultScheduler.Value = isDefaultSchedulerAsInt.ToString();
                // The cast requires the hosting page to be the Scheduler page.
                hidSchedState.Value = (((Scheduler)this.Page).IsSchedulerStopped() == true) ? "stopped" : "running";
            }

            base.OnPreRender(e);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Done at render time, after AddRow has run for every row, so the hidden fields
            // describe the row actually built as editable. btnEdit_Click reads them on the next
            // postback.
            txtPreviousEditableRowId.Text = currentEditableRowButtonId;
            hidSelectedRowType.Value = currentSelectedRowType ?? "RUN";

            base.Render(writer);
        }

        protected void OnToolbarButtonClick(object sender, RadToolBarEventArgs e)
        {
            // Dispatches on the button's CommandName. ApplyAction has no server-side branch here.
            string command = ((RadToolBarButton)e.Item).CommandName;
            switch (command)
            {
                case "AddVusers":
                    this.AddNewSchedulerAction(ActionTypes.ActionType.TypeEnum.Run);
                    break;

                case "AddDuration":
                    this.AddNewSchedulerAction(ActionTypes.ActionType.TypeEnum.DurationEx);
                    break;

                case "StopVusers":
                    this.AddNewSchedulerAction(ActionTypes.ActionType.TypeEnum.Stop);
                    break;

                case "DeleteAction":
                    int currActionIndex = int.Parse(txtSelectedRowId.Text);
                    DeleteSchedulerAction(currActionIndex);

                    break;

                case "SplitAction":
                    this.SplitGroupScheduleAction();
                    break;

                case "ApplyAction":
                    break;
            }
        }
        #endregion

        #region Scheduler Group Properties


        /// <summary>
        /// Looks up the active group's scheduler in the selected manual scheduler and returns the
        /// groups that may come before it. These groups feed the after-group options and their
        /// defaults.
        /// </summary>
        private GroupsScheduler GetValidGroupsScheduler()
        {
            Group activeGroup = _schedulerDataModel.Groups.ActiveGroup;

            GroupScheduler currentGroupScheduler = _schedulerDataModel.Selection.SelectedManualScheduler.GroupsScheduler[activeGroup];

            return _schedulerDataModel.Selection.SelectedManualScheduler.GroupsScheduler.GetValidPreviousGroups(currentGroupScheduler);

        }
        #endregion

        #region String public function
        /// <summary>
        /// Formats seconds with two-digit fields, adding a leading zero below 10: 3725 seconds
        /// gives 01:02:05, and with days, 90061 gives 01.01:01:01. Without days, the day part is
        /// not shown, so 90000 seconds displays as 01:00:00. A day count above 99 prints all of its
        /// digits.
        /// </summary>
        private string GetTimeControlFormatter(int TotalSeconds, bool IncludeDays)
        {
            // The default DateTime has a time of day of zero, so the sum is just the given seconds
            // as a TimeSpan.
            DateTime dummy = new DateTime();
            dummy = dummy.Date;
            TimeSpan timeSpan = dummy.TimeOfDay.Add(new TimeSpan(0, 0, 0, TotalSeconds));
            int days = timeSpan.Days;
            int hours = timeSpan.Hours;
            int minutes = timeSpan.Minutes;
            int seconds = timeSpan.Seconds;

            string daysText = days.ToString();
            string hoursText = hours.ToString();
            string minutesText = minutes.ToString();
            string secondsText = seconds.ToString();

            if (days == 0)
                daysText = "00";
            else if (days < 10)
                daysText = "0" + days;

            if (hours == 0)
                hoursText = "00";
            else if (hours < 10)
                hoursText = "0" + hours;

            if (minutes == 0)
                minutesText = "00";
            else if (minutes < 10)
                minutesText = "0" + minutes;

            if (seconds == 0)
                secondsText = "00";
            else if (seconds < 10)
                secondsText = "0" + seconds;


            if (IncludeDays == true)
                return String.Format("{0}.{1}:{2}:{3}", daysText, hoursText, minutesText, secondsText);
            else
                return String.Format("{0}:{1}:{2}", hoursText, minutesText, secondsText);
        }

        /// <summary>
        /// Returns an empty string when there is no delay or no active scheduler. Otherwise the
        /// localized format receives the delay as hh:mm:ss, so 90 seconds becomes 00:01:30.
        /// </summary>
        private string GetDelayAfterInitProperty()
        {
            int DelayAfterInitialization = 0;
            if ((object)_schedulerDataModel != null && (object)_schedulerDataModel.ActiveBaseScheduler != null)
            {
                DelayAfterInitialization = _schedulerDataModel.ActiveBaseScheduler.InitializationData.DelayAfterInitialization;
            }

            if (DelayAfterInitialization == 0)
                return string.Empty;

            return String.Format(WaitForTimePeriodAfterInitText, this.GetTimeControlFormatter(DelayAfterInitialization, false));
        }
        #endregion


        #region Grid Height Setter

        /// <summary>
        /// Sizes come from the graph height kept in session: 51% for the list and 20% minus 43 for
        /// the messages. With 500 pixels that gives 255 and 57; since 57 exceeds 40, the messages
        /// get 40 and the list 255 + 17 = 272. A missing or non-numeric session value throws inside
        /// the try, is only logged, and leaves the sizes unchanged.
        /// </summary>
        private void SetListActionContainerSize()
        {
            try
            {
                int graphHeight = int.Parse(Session["graphHeight"].ToString());

                int listActionsHeight = (int)(graphHeight * 0.510);
                int txtMessagesHeight = (int)(graphHeight * 0.20) - 43;

                if (txtMessagesHeight > SchedulerGrid.MAX_TXT_MESSAGE_HEIGHT)
                {
                    listActionsHeight = listActionsHeight + (txtMessagesHeight - SchedulerGrid.MAX_TXT_MESSAGE_HEIGHT);
                    txtMessagesHeight = SchedulerGrid.MAX_TXT_MESSAGE_HEIGHT;
                }

                listActionsDiv.Style["height"] = string.Format("{0}px", listActionsHeight);
                txtMessages.Height = Unit.Pixel(txtMessagesHeight);

                _logger.Info(string.Format("Set new size values for scheduler grid action list: listActionsHeight[{0}]", listActionsHeight));

            }
            catch (Exception ex)
            {
                _logger.Error("Error trying to init scheduler grid container size", ex);
            }
        }

        /// <summary>
        /// Recomputes the sizes and forces the action list's update panel to refresh during the
        /// current partial postback.
        /// </summary>
        public void ChangeListActionContainerSize()
        {
            SetListActionContainerSize();
            listActionsUpdatePanel.Update();
        }
        #endregion

        #region Group SchedulerSettings

        /// <summary>
        /// Finds the group scheduler whose group has the given name and copies it into the
        /// currently selected group scheduler through the selected groups scheduler. Returns false
        /// when no name matches. The as casts give null when the selection is not of those types.
        /// </summary>
        protected bool CopyFromSourceGroup(string selectedGroupName)
        {
            foreach (GroupScheduler groupSchedulerItem in _schedulerDataModel.SchedulersData.ActiveManualScheduler.GroupsScheduler)
            {
                if (groupSchedulerItem.GroupData.GroupName == selectedGroupName)
                {
                    GroupScheduler sourceGroupScheduler = groupSchedulerItem;
                    GroupsScheduler targetGroupScheduler = _schedulerDataModel.Selection.SelectedScheduler as GroupsScheduler;
                    GroupScheduler currentGroupScheduler = _schedulerDataModel.Selection.SelectedBaseScheduler as GroupScheduler;

                    targetGroupScheduler.CopyGroupScheduler(currentGroupScheduler, sourceGroupScheduler);

                    return true;
                }
            }
            return false;
        }

        public void DuplicateSchedulerSettingRefresh()
        {
            // Lets the page raise OnDataChanged after group settings have been copied.
            this.FireSchedulerDataChanged("duplicate_scheduler");
        }

        #endregion

        #region Total Vusers Label
        public void UpdateTotalVusers()
        {
            // Shows the active scheduler's vuser amount in the lblVusers label inside the toolbar
            // item whose toolid is toolTotalVusers. With no model or no active scheduler, the
            // label is left unchanged.
            if ((object)_schedulerDataModel != null && (object)_schedulerDataModel.ActiveBaseScheduler != null)
            {
                string vusersNumberText = _schedulerDataModel.ActiveBaseScheduler.GetVusersAmount().ToString();
                Label lblVusers = (Label)(schedulerToolbar.GetToolbarItemControl("toolid", "toolTotalVusers", "lblVusers"));
                lblVusers.Text = vusersNumberText;
            }
        }

        #endregion

        #region  ISchedulerGridControl properties

        public void SetTotalVusersLabelText(string textToDisplay)
        {
        }
        #endregion

        #region Events
        private void FireSchedulerDataChanged(string source)
        {
            // Raises OnDataChanged with empty EventArgs.
            if (OnDataChanged != null)
            {
                OnDataChanged(this, new EventArgs());
            }
        }
        #endregion
        /// <summary>
        /// Handler for model change notifications. It refreshes the total-vusers label and traces
        /// entry and exit.
        /// </summary>
        public void OnSchedulerDataChanged(object sender, EventArgs e)
        {
            _logger.Entry("OnSchedulerDataChanged");
            this.UpdateTotalVusers();
            _logger.Exit("OnSchedulerDataChanged");
        }
    }
}
