/*
 * Shows the detailed output messages of one run in a Telerik grid that can be paged, sorted and
 * filtered. On every request the page reads the run id from the query string and finds that run's
 * main presenter. It takes the output-details presenter from it and subscribes to its data-changed
 * event, which Page_Unload removes again. On first load only, the message type and script id from
 * the query string set up the grid's column filters and open a new detailed request on the
 * presenter. Grid sort, page and filter commands go to the presenter, and its change event makes
 * the page cut the current page out of the loaded messages and rebind. Before rendering, group
 * headers for message codes get the per-code counts stored during binding.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.Online.PresentationModel.Model;
using IXVEVO.PC.Online.PresentationModel.Persistency;
using IXVEVO.LRT.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Telerik.Web.UI;
using IXVEVO.PC.Web.UI.UserSite.Online.Dashboard;
using System.Web.UI;
using Newtonsoft.Json;
using System.Linq;
using System.Web.UI.WebControls;
using System.Collections.Generic;

namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard
{
    public partial class RunOutputDetailes : PageBase
    {
        /// <summary>
        /// Static, so one logger instance serves every request to this page.
        /// </summary>
        private static ILTLogger _logger = LTLogger.GetLogger(typeof(RunOutputDetailes));

        /// <summary>
        /// Query-string keys read by GetRunIdFromRequest, GetScriptIdFromRequest and
        /// GetMessageTypeFromRequest.
        /// </summary>
        private const string REQ_STR_RUNID = "RunId";
        private const string REQ_STR_SCRIPTID = "ScriptId";
        private const string REQ_STR_MSG_TYPE = "MsgType";
        /// <summary>
        /// Window size used by SetRunOutputDetailedMessagesDataSource when the presenter has no
        /// current detailed request.
        /// </summary>
        private const int DEFAULT_MAX_DETAILED_MESSAGES_TO_LOAD = 100;
        /// <summary>
        /// Sentinel returned when the query string has no script id; it is still passed on to the
        /// presenter.
        /// </summary>
        private const int NO_SCRIPT_ID = -1;
        /// <summary>
        /// Sentinel that makes InitPresenter redirect to the error page.
        /// </summary>
        private const int NO_RUN_ID = -1;
        /// <summary>
        /// Positional indexes into RunOutputDetailesRadGrid.Columns; they hold only while the
        /// markup keeps the columns in that order.
        /// </summary>
        private const int GRID_MESSAGE_TYPE_COL_INDEX = 1;
        private const int GRID_OUTPUTMESSAGE_CONTROL_INDEX = 5;
        private const int GRID_VUSERNAME_CONTROL_INDEX = 11;
        private const int GRID_SCRIPT_NAME_COL_INDEX = 5;
        /// <summary>
        /// Unique column names compared in the ItemCommand handler and in the field and
        /// match-criteria switches.
        /// </summary>
        private const string GRID_SCRIPT_NAME_UNIQE_NAME = "ScriptName";
        private const string GRID_SCRIPT_TYPE_UNIQE_NAME = "MessageTypeText";

        /// <summary>
        /// Index of the toolbar item that holds the message-type and script-name labels found by
        /// lblMessageType and lblScriptName.
        /// </summary>
        private const int TOOLBAR_FILTER_PARAMETERS = 4;
        /// <summary>
        /// Command names matched in ToolBar_ButtonClick; Close has no case there, so a server-side
        /// Close reaches the default branch and is only logged.
        /// </summary>
        private const string TOOLBAR_CLOSE_CMD = "Close";
        private const string TOOLBAR_REFRESH_CMD = "Refresh";
        private const string TOOLBAR_CLEAR_ALL_CMD = "ClearAll";
        private const string AJAX_LOADING_PANEL = "Ajax";

        #region UI Events

        /// <summary>
        /// Backing field for ErrorGroups: the message code text mapped to the number of messages
        /// with that code on the current page.
        /// </summary>
        private Dictionary<string, int> errorGroups;

        /// <summary>
        /// Runs on every request, postbacks included. InitPresenter must come before the event
        /// subscription because it sets PagePresenter. The grid reset and the new presenter request
        /// happen only on first load, so a postback does not clear the user's filters, sort or
        /// page.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar), Skins.office2010Silver);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, AJAX_LOADING_PANEL);

            PageHeaderManager.RegisterJavascriptInclude(Page, "RunOutputDetailes.aspx.js", ResolveUrl("~/Online/Dashboard/" + "RunOutputDetailes.aspx.js"));

            InitPresenter();
            // Subscribed again on each request because each request gets a new page instance;
            // Page_Unload detaches it so the presenter holds no reference to a finished page.
            this.PagePresenter.RunOutputDetailedMessagesDataChanged += OnRunOutputDetailedMessagesDataChanged;

            if (!Page.IsPostBack)
            {
                CreateNewDetailedRequest();                   
            }

            (this.CurrentMaster.Body).Attributes["onresize"] = "onOutputDetailsResize();";

            SetToolbarImages();
            // Attached on every load so that the Iteration and LineNum filter text boxes get the
            // client-side doFilter key handler whenever filter items are created.
            RunOutputDetailesRadGrid.ItemCreated += RunOutputDetailesRadGrid_ItemCreated;
        }
        /// <summary>
        /// Expects the first control in the Iteration and LineNum filter cells to be a TextBox, and
        /// adds an onkeydown call to doFilter on it.
        /// </summary>
        protected void RunOutputDetailesRadGrid_ItemCreated(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridFilteringItem)
            {
                GridFilteringItem filterItem = e.Item as GridFilteringItem;
                List<string> textBoxFilterColumns = new List<string>() { "Iteration", "LineNum"};
                foreach (string columnUniqueName in textBoxFilterColumns)
                {
                    (filterItem[columnUniqueName].Controls[0] as TextBox).Attributes.Add("onkeydown", "doFilter(this,event)");
                }
            }
        }
        #endregion


        #region Init Details Presenter

        /// <summary>
        /// Resolves PagePresenter in two steps: the run id gives the run's main presenter, and that
        /// presenter gives its output-details presenter. A missing run id or presenter goes to
        /// RedirectToErrorPage. Its Response.Redirect ends the request, so in those cases the lines
        /// after the call do not run.
        /// </summary>
        private void InitPresenter()
        {
            int runId = GetRunIdFromRequest();
            if (runId == NO_RUN_ID)
            {
                RedirectToErrorPage("There is no run id in request");
            }

            IXVEVO.PC.Online.PresentationModel.Presenter.Presenter mainPresenter = IXVEVO.PC.Online.PresentationModel.PresenterManager.GetMainPresenter(runId);

            if (mainPresenter == null)
            {
                RedirectToErrorPage("could not find main presenter, RunId = " + runId);
            }

            PagePresenter = mainPresenter.GetOutputDetailedPresenter();
        }

        /// <summary>
        /// Logs at Fatal level, then redirects with endResponse true, which stops the rest of the
        /// page's processing for this request.
        /// </summary>
        private void RedirectToErrorPage(string message)
        {
            _logger.Fatal(message);

            string redirectUrl = "SomeErrorPageThatWeWillCreate.aspx";
            Response.Redirect(redirectUrl, true);
        }
        
        /// <summary>
        /// Set once per request by InitPresenter; every data operation and event subscription on
        /// the page goes through it.
        /// </summary>
        private IXVEVO.PC.Online.PresentationModel.Interface.IOutputDetailedPresenter PagePresenter { get; set; }

       /// <summary>
       /// Returns the presenter's current list on every read; the page keeps no copy of its own.
       /// </summary>
       private List<DetailedMessage> DetailedMessages
        {
            get
            {
                return this.PagePresenter.GetDetailedMessages();
            }
        }
        #endregion


        #region Initial Open


        /// <summary>
        /// First-load setup: turns the query string into a message type and a script id and looks
        /// up the script name. It writes both into the toolbar labels, resets the grid and sets its
        /// two column filters, and then opens a new detailed request on the presenter for that type
        /// and script.
        /// </summary>
        private void CreateNewDetailedRequest()
        {
            IXVEVO.Cntrl.Online.Model.ErrorMessageType messageTypeToLoad = GetMessageTypeFromRequest();
            int scriptId = GetScriptIdFromRequest();
            string scriptName = this.PagePresenter.GetScriptNameByScriptId(scriptId);

            // The label setters replace null or empty text, so a script id with no known name
            // shows as None.
            this.lblMessageTypeText = messageTypeToLoad.ToString();
            this.lblScriptNameText = scriptName;
            
            InitGridFilterPagingAndSorting(messageTypeToLoad, scriptName);

            this.PagePresenter.CreateNewDetailedRequest(messageTypeToLoad, scriptId);
        }

        /// <summary>
        /// Returns NO_RUN_ID (-1) when the RunId key is missing or empty. For a non-numeric value
        /// such as "abc", int.Parse throws FormatException.
        /// </summary>
        private int GetRunIdFromRequest()
        {
            int runId = NO_RUN_ID;
            if (!string.IsNullOrEmpty(Request.QueryString[REQ_STR_RUNID]))
            {
                runId = int.Parse(Request.QueryString[REQ_STR_RUNID]);
            }
            else
            { 
                _logger.Debug("There is no run Id, Req string is empty");
            }

            return runId;
        }

        /// <summary>
        /// Returns NO_SCRIPT_ID (-1) when the ScriptId key is missing or empty; otherwise the value
        /// is parsed with int.Parse as for the run id.
        /// </summary>
        private int GetScriptIdFromRequest()
        {
            int scriptid = NO_SCRIPT_ID;
            if (!string.IsNullOrEmpty(Request.QueryString[REQ_STR_SCRIPTID]))
            {
                scriptid = int.Parse(Request.QueryString[REQ_STR_SCRIPTID]);
            }
            else
            { 
                _logger.Debug("There is no script Id, Req string is empty");
            }

            return scriptid;
        }

        /// <summary>
        /// Maps MsgType to the enum. Total becomes All and Output becomes Default; Errors,
        /// Warnnings and Debug map to Errors, Warnings and Debug. The string switch is
        /// case-sensitive, so a missing key or a value like "errors" falls to the default, Errors.
        /// </summary>
        private IXVEVO.Cntrl.Online.Model.ErrorMessageType GetMessageTypeFromRequest()
        {
            var messageType = Cntrl.Online.Model.ErrorMessageType.Errors;

            string strMsgType = Request.QueryString[REQ_STR_MSG_TYPE];

            switch (strMsgType)
            {
                case "Total":
                    messageType = Cntrl.Online.Model.ErrorMessageType.All;
                    break;
                case "Errors":
                    messageType = Cntrl.Online.Model.ErrorMessageType.Errors;
                    break;
                case "Warnnings":
                    messageType = Cntrl.Online.Model.ErrorMessageType.Warnings;
                    break;
                case "Debug":
                    messageType = Cntrl.Online.Model.ErrorMessageType.Debug;
                    break;
                case "Output":
                    messageType = Cntrl.Online.Model.ErrorMessageType.Default;
                    break;
                default:
                    messageType = Cntrl.Online.Model.ErrorMessageType.Errors;
                    break;
            }

            return messageType;
        }


        /// <summary>
        /// Clears every column's filter value, the sort and filter expressions and the page index,
        /// then sets just two filters: message type and script name. Rebind then raises
        /// NeedDataSource with an explicit-rebind reason, which fills the grid.
        /// </summary>
        private void InitGridFilterPagingAndSorting(IXVEVO.Cntrl.Online.Model.ErrorMessageType messageType, string scriptName )
        {
            _logger.Entry("ClearGridFilterAndSorting");

            foreach (GridColumn column in RunOutputDetailesRadGrid.Columns)
            {
                if (!string.IsNullOrEmpty(column.CurrentFilterValue))
                {
                    column.CurrentFilterValue = string.Empty;
                }
            }

            RunOutputDetailesRadGrid.MasterTableView.SortExpressions.Clear();
            RunOutputDetailesRadGrid.MasterTableView.FilterExpression = string.Empty;
            RunOutputDetailesRadGrid.CurrentPageIndex = 0;

            // For example, Warnings gives the filter text "Warnings", while All gives an empty
            // string, so no message-type filter applies.
            RunOutputDetailesRadGrid.Columns[GRID_MESSAGE_TYPE_COL_INDEX].CurrentFilterValue =
            messageType == Cntrl.Online.Model.ErrorMessageType.All ? string.Empty : messageType.ToString();

            RunOutputDetailesRadGrid.Columns[GRID_SCRIPT_NAME_COL_INDEX].CurrentFilterValue = scriptName;

            RunOutputDetailesRadGrid.Rebind();

            _logger.Exit("ClearGridFilterAndSorting");
        }
        #endregion

        #region Refresh Data

        /// <summary>
        /// Asks the presenter to reload its current request. The grid is not rebound here; the page
        /// rebinds in OnRunOutputDetailedMessagesDataChanged or in NeedDataSource.
        /// </summary>
        private void RefreshDetailedMessagesData()
        {
            _logger.Entry("RefreshDetailedMessagesData");

            PagePresenter.RefreshDetailedMessagesData(PagePresenter.CurrentDetailedOutputRequest, true);

            _logger.Exit("RefreshDetailedMessagesData");
        }

        #endregion


        #region UI Handle

        /// <summary>
        /// Handler for the presenter's data-changed event, subscribed in Page_Load and removed in
        /// Page_Unload.
        /// </summary>
        public void OnRunOutputDetailedMessagesDataChanged(object sender, EventArgs e)
        {
            _logger.Entry("OnRunOutputDetailedMessagesDataChanged");

            RefreshRunOutputDetailedMessagesUI();

            _logger.Exit("OnRunOutputDetailedMessagesDataChanged");
        }

        /// <summary>
        /// Sets DataSource and VirtualItemCount, then calls Rebind, which also raises
        /// NeedDataSource with ExplicitRebind as the reason.
        /// </summary>
        private void RefreshRunOutputDetailedMessagesUI()
        {
            _logger.Entry("RefreshRunOutputDetailedMessagesUI");

            SetRunOutputDetailedMessagesDataSource();
            RunOutputDetailesRadGrid.Rebind();

            _logger.Exit("RefreshRunOutputDetailedMessagesUI");
        }

        /// <summary>
        /// Turns the grid's page into an absolute start row; for example, page 3 with page size 20
        /// gives 60. The loaded window size is the presenter's request Count, or 100 when there is
        /// no request. The method cuts the page out of the loaded messages and records per-code
        /// counts for the group headers. VirtualItemCount comes from the presenter's total, so the
        /// pager covers all messages and not only the loaded ones.
        /// </summary>
        private void SetRunOutputDetailedMessagesDataSource()
        {
            _logger.Entry("SetRunOutputDetailedMessagesDataSource");

            int startIndex = RunOutputDetailesRadGrid.CurrentPageIndex * RunOutputDetailesRadGrid.PageSize;
            int maxMessagesLoaded = PagePresenter.CurrentDetailedOutputRequest != null ? PagePresenter.CurrentDetailedOutputRequest.Count : DEFAULT_MAX_DETAILED_MESSAGES_TO_LOAD;

            List<DetailedMessage> visibleMessages = GetVisibaleDetailedMessages(startIndex, RunOutputDetailesRadGrid.PageSize, maxMessagesLoaded);

            RunOutputDetailesRadGrid.DataSource = visibleMessages;         
            StoreErrorMessagesForCurrentPage(visibleMessages);
            RunOutputDetailesRadGrid.VirtualItemCount = (int)PagePresenter.DetailedMessageTotalCount;

            _logger.Exit("SetRunOutputDetailedMessagesDataSource");
        }


        /// <summary>
        /// Maps an absolute start row onto the list the presenter has loaded. Inside the first
        /// window the start stays as it is. When the list is shorter than start plus page size, the
        /// start drops to 0 if it lies at or past the end, and the count shrinks to the rows left.
        /// For example, 50 loaded, start 40 and page size 20 give rows 40 to 49. An empty list
        /// gives start 0, count 0 and an empty page.
        /// </summary>
        private List<DetailedMessage> GetVisibaleDetailedMessages(int startIndex, int pageSize, int maxMessagesLoaded)
        {
            List<DetailedMessage> loadedMessages = DetailedMessages;
            List<DetailedMessage> messagesToDisplay = new List<DetailedMessage>();

            int count = pageSize;

            if (startIndex < maxMessagesLoaded)
            {
                if (loadedMessages.Count < (startIndex + pageSize))
                {
                    startIndex = loadedMessages.Count > startIndex ? startIndex : 0;

                    count = loadedMessages.Count - startIndex;
                }
            }
            else
            {
                // Past the first window the start wraps within the loaded list; for example, start
                // 130 with a window of 100 becomes 30.
                startIndex = startIndex % maxMessagesLoaded;

                if (loadedMessages.Count < (startIndex + pageSize))
                {
                    startIndex = loadedMessages.Count > startIndex ? startIndex : 0;

                    // Math.Min keeps the page within pageSize; for example, 40 loaded, start 30
                    // and page size 20 give 10 rows.
                    count = Math.Min(pageSize, loadedMessages.Count - startIndex);
                }
            }

            messagesToDisplay.AddRange(loadedMessages.GetRange(startIndex, count));

            _logger.Info("Visible count" + messagesToDisplay.Count);

            return messagesToDisplay;
        }

        /// <summary>
        /// Turns the grid's sort column and new direction into an ErrorMessagesOrder for the
        /// presenter. Only GridSortOrder.Ascending maps to Ascending, so any other new order maps
        /// to Descending. A sort expression with no known name maps to the GID field.
        /// </summary>
        protected void RunOutputDetailsRadGrid_SortCommand(object source, GridSortCommandEventArgs e)
        {
            _logger.Entry("RunOutputDetailesRadGrid_SortCommand");

            IXVEVO.Cntrl.Online.Model.ErrorMessagesField messagesField = GetMessageFieldByFieldName(e.SortExpression);
            IXVEVO.Cntrl.Online.Model.OrderAscDesc ascDescOrder = e.NewSortOrder == GridSortOrder.Ascending ? IXVEVO.Cntrl.Online.Model.OrderAscDesc.Ascending : IXVEVO.Cntrl.Online.Model.OrderAscDesc.Descending;
            
            IXVEVO.Cntrl.Online.Model.ErrorMessagesOrder newSortCol = new IXVEVO.Cntrl.Online.Model.ErrorMessagesOrder(messagesField, ascDescOrder);
            
            PagePresenter.OutputDetailsSortChange(newSortCol);

            _logger.Exit("RunOutputDetailesRadGrid_SortCommand");
        }

        /// <summary>
        /// Turns the new page index into an absolute start row and passes it to the presenter with
        /// the page size; for example, page 2 with size 25 gives start 50.
        /// </summary>
        protected void RunOutputDetailsRadGrid_PageIndexChanged(object source, GridPageChangedEventArgs e)
        {
            _logger.Entry("RunOutputDetailsRadGrid_PageIndexChanged");
            
            int startIndex = e.NewPageIndex * RunOutputDetailesRadGrid.PageSize;

            PagePresenter.OutputDetailsPageIndexChange(startIndex, RunOutputDetailesRadGrid.PageSize);

            _logger.Exit("RunOutputDetailsRadGrid_PageIndexChanged");
        }

        /// <summary>
        /// Handles only Filter commands. The column's unique name is the Second of the Pair in
        /// CommandArgument, and its CurrentFilterValue is read from the grid. For the script-name
        /// or message-type column the matching toolbar label is updated. The filter is then turned
        /// into an ErrorMessagesFilter and sent to the presenter; other columns skip the label
        /// update but still send a filter.
        /// </summary>
        protected void RunOutputDetailsRadGrid_ItemCommand(object source, GridCommandEventArgs e)
        {
            _logger.Entry("RunOutputDetailesRadGrid_ItemCommand");

            if (e.CommandName == "Filter")
            {
                string columnUniqueName = ((Pair)e.CommandArgument).Second.ToString();
                GridColumn gridColumn = RunOutputDetailesRadGrid.Columns.FindByUniqueName(columnUniqueName);

                string value = gridColumn.CurrentFilterValue;

                if (columnUniqueName == GRID_SCRIPT_NAME_UNIQE_NAME)
                {
                    // A null argument leaves the other label unchanged in UpdateToolBar.
                    UpdateToolBar(null, value);
                }
                else if (columnUniqueName == GRID_SCRIPT_TYPE_UNIQE_NAME)
                {
                    UpdateToolBar(value, null);
                }

                IXVEVO.Cntrl.Online.Model.ErrorMessagesFilter newFilter = GetFilterByColumn(gridColumn);

                this.PagePresenter.OutputDetailsFilterChange(newFilter);

            }

            _logger.Exit("RunOutputDetailesRadGrid_ItemCommand");
        }

        /// <summary>
        /// Sets the data source only for an explicit Rebind, or when view state did not keep the
        /// grid's items. For any other rebind reason the handler only logs the reason.
        /// </summary>
        protected void RunOutputDetailsRadGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            _logger.Entry("RunOutputDetailesRadGrid_NeedDataSource");

            if ((e.RebindReason == GridRebindReason.ExplicitRebind)
                || (e.RebindReason == GridRebindReason.PostbackViewStateNotPersisted))
            {
                SetRunOutputDetailedMessagesDataSource();
            }
            else
            {
                _logger.Info(string.Format("Did not refresh OutputDetailsRadGrid data, RebindReason = {0}", e.RebindReason.ToString()));
            }

            _logger.Exit("RunOutputDetailesRadGrid_NeedDataSource");
        }

        protected void RunOutputDetailsRadGrid_ItemDataBound(object source, GridItemEventArgs e)
        {
        }

        /// <summary>
        /// Adds a client keypress check to each column's filter cell whose first control is a
        /// TextBox. Columns that GetFilterMatchCriteriaByFieldName maps to Contained use
        /// isLegalFilterChar. The others, which map to Equals, including MessageTypeText, use
        /// isLegalFilterNumber. Names not listed in that switch count as Contained.
        /// </summary>
        protected void RunOutputDetailsRadGrid_ItemCreated(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridFilteringItem)
            {
                GridFilteringItem filterItem = (GridFilteringItem)e.Item;

                foreach (GridColumn column in RunOutputDetailesRadGrid.MasterTableView.Columns)
                {
                    if (filterItem[column.UniqueName] != null && filterItem[column.UniqueName].Controls.Count > 0)
                    {
                        TextBox textBox = filterItem[column.UniqueName].Controls[0] as TextBox;
                        if (textBox != null)
                        {
                            if (GetFilterMatchCriteriaByFieldName(column.UniqueName) == IXVEVO.Cntrl.Online.Model.MatchCriteria.Contained)
                            {
                                textBox.Attributes.Add("onkeypress", "return isLegalFilterChar(event);");
                            }
                            else
                            {
                                textBox.Attributes.Add("onkeypress", "return isLegalFilterNumber(event);");
                            }
                        }
                    }
                }
            }
        }
       #endregion


        #region Grid Filter To Entity


        /// <summary>
        /// Builds an ErrorMessagesFilter from a grid column. The field and the match rule both come
        /// from the column's unique name, and the value is the current filter text, typed by
        /// GetFilterValue. The grid's own filter function is logged but plays no part in the
        /// result.
        /// </summary>
        private IXVEVO.Cntrl.Online.Model.ErrorMessagesFilter GetFilterByColumn(GridColumn col)
        {
            _logger.Entry("GetFilterByColumn");
            _logger.Debug(string.Format("Col Filter:Field={0},FilterFunction={1},FilterValue={2}", col.UniqueName, col.CurrentFilterFunction, col.CurrentFilterValue));

            IXVEVO.Cntrl.Online.Model.ErrorMessagesField messagesField = GetMessageFieldByFieldName(col.UniqueName);
            IXVEVO.Cntrl.Online.Model.MatchCriteria matchCriteria = GetFilterMatchCriteriaByFieldName(col.UniqueName);
            object filterValue = GetFilterValue(messagesField, col.CurrentFilterValue);

            IXVEVO.Cntrl.Online.Model.ErrorMessagesFilter filter = new IXVEVO.Cntrl.Online.Model.ErrorMessagesFilter(messagesField, matchCriteria, filterValue);
            _logger.Exit("GetFilterByColumn");
            return filter;
        }

        /// <summary>
        /// Maps a grid column's unique name to an ErrorMessagesField. Matching is case-sensitive,
        /// and any name not listed, an empty one included, maps to GID. "VuserName" maps to Vuser,
        /// and "Action" maps to ActionName.
        /// </summary>
        private IXVEVO.Cntrl.Online.Model.ErrorMessagesField GetMessageFieldByFieldName(string fieldName)
        {
            IXVEVO.Cntrl.Online.Model.ErrorMessagesField messageField = IXVEVO.Cntrl.Online.Model.ErrorMessagesField.GID;

            switch (fieldName)
            {
                case "MessageId":
                    messageField = IXVEVO.Cntrl.Online.Model.ErrorMessagesField.MessageId;
                    break;
                case "Time":
                    messageField = IXVEVO.Cntrl.Online.Model.ErrorMessagesField.Time;
                    break;
                case GRID_SCRIPT_NAME_UNIQE_NAME:
                    messageField = IXVEVO.Cntrl.Online.Model.ErrorMessagesField.ScriptName;
                    break;
                case "HostName":
                    messageField = IXVEVO.Cntrl.Online.Model.ErrorMessagesField.HostName;
                    break;
                case "VuserName":
                    messageField = IXVEVO.Cntrl.Online.Model.ErrorMessagesField.Vuser;
                    break;
                case GRID_SCRIPT_TYPE_UNIQE_NAME:
                    messageField = IXVEVO.Cntrl.Online.Model.ErrorMessagesField.MessageType;
                    break;
                case "Action":
                    messageField = IXVEVO.Cntrl.Online.Model.ErrorMessagesField.ActionName;
                    break;
                case "Iteration":
                    messageField = IXVEVO.Cntrl.Online.Model.ErrorMessagesField.IterationId;
                    break;
                case "OutputMessage":
                    messageField = IXVEVO.Cntrl.Online.Model.ErrorMessagesField.MessageText;
                    break;
                case "LineNum":
                    messageField = IXVEVO.Cntrl.Online.Model.ErrorMessagesField.LineNum;
                    break;
                case "MessageCode":
                    messageField = IXVEVO.Cntrl.Online.Model.ErrorMessagesField.MessageCode;
                    break;
                default:
                    messageField = IXVEVO.Cntrl.Online.Model.ErrorMessagesField.GID;
                    break;
            }

            return messageField;
        }

        /// <summary>
        /// Equals for MessageTypeText, MessageId, Iteration, LineNum and MessageCode; Contained for
        /// every other name, unknown ones included.
        /// </summary>
        private IXVEVO.Cntrl.Online.Model.MatchCriteria GetFilterMatchCriteriaByFieldName(string fieldName)
        {
            IXVEVO.Cntrl.Online.Model.MatchCriteria matchCriteria = IXVEVO.Cntrl.Online.Model.MatchCriteria.Contained;

            switch (fieldName)
            {
                case GRID_SCRIPT_TYPE_UNIQE_NAME:
                case "MessageId":
                case "Iteration":
                case "LineNum":
                case "MessageCode":
                    matchCriteria = IXVEVO.Cntrl.Online.Model.MatchCriteria.Equals;
                    break;
                case GRID_SCRIPT_NAME_UNIQE_NAME:
                case "HostName":
                case "VuserName":
                case "Action":
                case "OutputMessage":
                case "Time":
                    matchCriteria = IXVEVO.Cntrl.Online.Model.MatchCriteria.Contained;
                    break;
                default:
                    matchCriteria = IXVEVO.Cntrl.Online.Model.MatchCriteria.Contained;
                    break;
            }

            return matchCriteria;
        }

        /// <summary>
        /// Returns the raw filter text for every listed field. For MessageType the text is parsed
        /// as an ErrorMessageType name, for example "Warnings" gives Warnings, and empty text gives
        /// All. Enum.Parse here is case-sensitive and throws ArgumentException for text that names
        /// no member. Any field not listed returns null.
        /// </summary>
        private object GetFilterValue(IXVEVO.Cntrl.Online.Model.ErrorMessagesField msgField, string value)
        {
            object filterValue = null;
            switch (msgField)
            {
                case IXVEVO.Cntrl.Online.Model.ErrorMessagesField.GID:
                case IXVEVO.Cntrl.Online.Model.ErrorMessagesField.MessageId:
                case IXVEVO.Cntrl.Online.Model.ErrorMessagesField.MessageCode:
                case IXVEVO.Cntrl.Online.Model.ErrorMessagesField.Time:
                case IXVEVO.Cntrl.Online.Model.ErrorMessagesField.ScriptName:
                case IXVEVO.Cntrl.Online.Model.ErrorMessagesField.HostName:
                case IXVEVO.Cntrl.Online.Model.ErrorMessagesField.IP:
                case IXVEVO.Cntrl.Online.Model.ErrorMessagesField.ActionName:
                case IXVEVO.Cntrl.Online.Model.ErrorMessagesField.IterationId:
                case IXVEVO.Cntrl.Online.Model.ErrorMessagesField.Vuser:
                case IXVEVO.Cntrl.Online.Model.ErrorMessagesField.LineNum:
                case IXVEVO.Cntrl.Online.Model.ErrorMessagesField.MessageText:                
                case IXVEVO.Cntrl.Online.Model.ErrorMessagesField.VuserName:
                    filterValue = value;
                    break;
                case IXVEVO.Cntrl.Online.Model.ErrorMessagesField.MessageType:
                    if (!string.IsNullOrEmpty(value))
                    {
                        filterValue = Enum.Parse(typeof(IXVEVO.Cntrl.Online.Model.ErrorMessageType), value);
                    }
                    else
                    {
                        filterValue = IXVEVO.Cntrl.Online.Model.ErrorMessageType.All;
                    }
                    break;
            }

            return filterValue;
        }

        #endregion


        #region Update Output Details ToolBar
        /// <summary>
        /// A null argument leaves its label as it is, while an empty string reaches the label
        /// setter and shows All or None. Update() refreshes ToolBarDisplayUpdatePanel during a
        /// partial postback so the new label text reaches the browser.
        /// </summary>
        private void UpdateToolBar(string type, string scriptName)
        {
            if (type != null)
            {
                this.lblMessageTypeText = type;
            }

            if (scriptName != null)
            {
                this.lblScriptNameText = scriptName;
            }

            ToolBarDisplayUpdatePanel.Update();
        }

        #endregion

        /// <summary>
        /// Sets icons by position, so the toolbar's first three items must stay in this order.
        /// </summary>
        private void SetToolbarImages()
        {
             SetImage(ToolBar.Items[0], @"~/Images/SVG/Default/default_vuser-log.svg");
             SetImage(ToolBar.Items[1], @"~/Images/SVG/Default/default_refresh.svg");
             SetImage(ToolBar.Items[2], @"~/Images/SVG/Default/default_delete.svg");
        }

        #region tool bar

        /// <summary>
        /// Handles Refresh and ClearAll on the server and logs any other command name as a warning.
        /// Items that are not RadToolBarButton are ignored.
        /// </summary>
        protected void ToolBar_ButtonClick(object sender, RadToolBarEventArgs e)
        {
            if ((e.Item != null) && (e.Item is RadToolBarButton))
            {
                RadToolBarButton radToolBarButton = e.Item as RadToolBarButton;
                switch (radToolBarButton.CommandName)
                {
                    case TOOLBAR_REFRESH_CMD:
                        RefreshDetailedMessagesData();
                        break;
                    case TOOLBAR_CLEAR_ALL_CMD:
                        ClearOutputMessages();
                        break;

                    default:
                        _logger.Warn(string.Format("Got unnecessary server side event on run output details tool bar command name={0}", radToolBarButton.CommandName));
                        break;
                }
            }
        }

        /// <summary>
        /// Passes the request to the presenter; the grid is not rebound here.
        /// </summary>
        private void ClearOutputMessages()
        {
            _logger.Entry("ClearOutputMessages");

            PagePresenter.ClearOutputMessages();

            _logger.Exit("ClearOutputMessages");
        }

        #endregion


        #region Helpers

        
        /// <summary>
        /// The getter returns the label's text; the setter shows All for null or empty text.
        /// </summary>
        private string lblMessageTypeText
        {
            get
            {
                return lblMessageType.Text;
            }
            set
            {
                lblMessageType.Text = string.IsNullOrEmpty(value) ? "All" : value;
            }
        }

        /// <summary>
        /// The setter shows None for null or empty text.
        /// </summary>
        private string lblScriptNameText
        {
            get
            {
                return lblScriptName.Text;
            }
            set
            {
                lblScriptName.Text = string.IsNullOrEmpty(value) ? "None" : value;
            }
        }

        /// <summary>
        /// Looks up the Label with id lblMessageType inside toolbar item TOOLBAR_FILTER_PARAMETERS;
        /// returns null if that item is null or holds no such Label.
        /// </summary>
        private Label lblMessageType
        {
            get
            {
                RadToolBarItem toolBarItem = this.ToolBar.Items[TOOLBAR_FILTER_PARAMETERS];
                if (toolBarItem != null)
                {
                    return toolBarItem.FindControl("lblMessageType") as Label;
                }
                return null;
            }
        }

        /// <summary>
        /// Same lookup as lblMessageType, for the control with id lblScriptName.
        /// </summary>
        private Label lblScriptName
        {
            get
            {
                RadToolBarItem toolBarItem = this.ToolBar.Items[TOOLBAR_FILTER_PARAMETERS];
                if (toolBarItem != null)
                {
                    return toolBarItem.FindControl("lblScriptName") as Label;
                }
                return null;
            }
        }

        #endregion
        
        /// <summary>
        /// Removes the handler added in Page_Load, so the presenter keeps no reference to this page
        /// instance after the request. If no presenter was set, it logs an error instead.
        /// </summary>
        protected void Page_Unload(object sender, EventArgs e)
        {
            _logger.Entry("Page_Unload");
            if (PagePresenter != null)
            {
                this.PagePresenter.RunOutputDetailedMessagesDataChanged -= OnRunOutputDetailedMessagesDataChanged;
            }
            else
            {
                _logger.Error("Presenter is null for RunOutputCntrl");
            }
            
            _logger.Exit("Page_Unload");
        }


		#region Error Groups

        /// <summary>
        /// Creates the dictionary on first read. It belongs to the page instance, so its counts
        /// last for one request only.
        /// </summary>
        private Dictionary<string, int> ErrorGroups
        {
            get
            {
                if (errorGroups == null)
                {
                    errorGroups = new Dictionary<string, int>();
                }
                return errorGroups;
            }
            set
            {
                errorGroups = value;
            }
        }

        /// <summary>
        /// Groups the page's messages by MessageCode and stores each group's size under the code's
        /// ToString text; for example, codes 5, 5, 7 give "5" → 2 and "7" → 1. An existing key is
        /// overwritten rather than added to, and codes absent from the new page keep their earlier
        /// count.
        /// </summary>
        private void StoreErrorMessagesForCurrentPage(List<DetailedMessage> messagesToDisplay)
        {
            foreach (var group in messagesToDisplay.GroupBy(x => x.MessageCode))
            {
                string header = group.Select(x => x.MessageCode).FirstOrDefault().ToString();

                if (ErrorGroups.ContainsKey(header))
                {
                    ErrorGroups[header] = group.Count();
                }
                else
                {
                    ErrorGroups.Add(header, group.Count());
                }
            }
        }

        /// <summary>
        /// Hooks the grid's PreRender during init; PreRender runs after data binding, so the
        /// group-header text already exists when RadGrid1_OnPreRender reads it.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            RunOutputDetailesRadGrid.PreRender += new System.EventHandler(RadGrid1_OnPreRender);
        }

        /// <summary>
        /// Walks the grid's group headers, and if the first one's text does not contain "Code", no
        /// header is changed. For a code header, the second colon-separated part is looked up in
        /// ErrorGroups. Text with no "(" gets the count appended, for example "Code: 42" with count
        /// 3 becomes "Code: 42 (3)". Text that already has "(" changes only if NeedToUpdateTotals
        /// returns true, and then goes through UpdateHeaderValue.
        /// </summary>
        private void RadGrid1_OnPreRender(object sender, System.EventArgs e)
        {
            GridItem[] headerItems = RunOutputDetailesRadGrid.MasterTableView.GetItems(GridItemType.GroupHeader);

            for (int i = 0; i < headerItems.Length; i++)
            {
                GridGroupHeaderItem headerGroupItem = headerItems[i] as GridGroupHeaderItem;
                if (headerGroupItem != null)
                {
                    if (i == 0 && !headerGroupItem.DataCell.Text.Contains("Code"))
                    {
                        break;
                    }

                    if (headerGroupItem.DataCell.Text.Contains("Code"))
                    {
                        string[] headerTextParts = headerGroupItem.DataCell.Text.Split(':');
                        if (headerTextParts.Length > 1)
                        {
                            string headerCellText = headerGroupItem.DataCell.Text;
                            int currentNumberOfElements = GetErrorsCount(headerTextParts[1]);

                            if (!headerCellText.Contains("("))
                            {
                                headerCellText = string.Format("{0} ({1})", headerCellText, currentNumberOfElements);
                            }
                            else if (NeedToUpdateTotals(headerCellText, currentNumberOfElements))
                            {
                                headerCellText = UpdateHeaderValue(headerCellText, currentNumberOfElements);
                            }

                            headerGroupItem.DataCell.Text = headerCellText;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Trims the code text, for example " 42" to "42", and returns its stored count, or 0 when
        /// that code has no entry.
        /// </summary>
        private int GetErrorsCount(string errorCode)
        { 
            int currentNumberOfElements = 0;

            errorCode = errorCode.Trim();
            if (ErrorGroups.ContainsKey(errorCode))
            {
                currentNumberOfElements = ErrorGroups[errorCode];
            }

            return currentNumberOfElements;
        }

        /// <summary>
        /// Replaces the span the pattern matches, from the start of the text through the last
        /// closing parenthesis, with the count text.
        /// </summary>
        private string UpdateHeaderValue(string headerCellText, int currentNumberOfElements)
        {
            return Regex.Replace(headerCellText, @".*\((.*)\)", currentNumberOfElements.ToString());
        }

        /// <summary>
        /// Returns true only when the text contains a parenthesised part and the whole text parses
        /// as an int equal to the count.
        /// </summary>
        private bool NeedToUpdateTotals(string headerCellText, int currentNumberOfElements)
        {
            int found;
            if (Regex.IsMatch(headerCellText, @".*\(.*\)") && int.TryParse(headerCellText, out found))
            {
                if (found == currentNumberOfElements)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion	 
}
}
