/*
 * Shows one task, picked by the taskID query value, as a one-row summary grid and a details grid,
 * and rebuilds both on every render and on every timer tick. Refresh calls GetListDataSource first
 * because that method stores the fetched task and its result string in Task and TaskResult.
 * GetListDataSource_Details then reads those to choose between one built row and rows parsed from
 * the result. Host remote configuration tasks get their description rewritten from the host and
 * account text, and their detail row comes from Passed and FailureReason. Icon helpers and
 * DataBound handlers then format the bound rows, translating State text and shortening long Status
 * text.
 */
using System;
using System.Collections;
using IXVEVO.PC.Web.Presentation.Common;
using System.Collections.Generic;
using System.Data;
using System.Web;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.Platform.Common;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Linq.Expressions;
using IXVEVO.PC.Common;
using Telerik.Web.UI;
using Telerik.Web.UI.GridExcelBuilder;
using IXVEVO.PC.Web.Model.Common;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Authentication;
using IXVEVO.LT.Logger;
using IXVEVO.PC.WEB;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.General;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public class CheckHost : iPCPage
    {
        /// <summary>
        /// Compared with ITask.Type to choose the description rewrite, the finished-state check and
        /// the single built detail row.
        /// </summary>
        private const string CONFIG_SERVICE_HOST_REMOTE_TASK_NAME = "ConfigServiceHostRemoteTask";    // Host remote configuration

        /// <summary>
        /// Result string of the task loaded by GetListDataSource; it stays null within a request
        /// until that method runs.
        /// </summary>
        string _taskResult;

        /// <summary>
        /// Set by GetListDataSource and read without a null check in GetListDataSource_Details, so
        /// each refresh must load it first.
        /// </summary>
        ITask _task;

        /// <summary>
        /// Created on the first read of DataHelper and reused for the rest of the request.
        /// </summary>
        DataHelper _dataHelper = null;

        protected RadGrid TaskList;
        protected Label lblTaskDetails;
        protected RadGrid TaskDetails;
        protected Button hiddenRefresh;
        /// <summary>
        /// Holds "0" while the task state is Running and "1" otherwise, so the rendered page
        /// carries whether the task has ended.
        /// </summary>
        protected HtmlInputHidden isTaskedFinished;


        protected void Page_Load(object sender, EventArgs e)
        {
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar));
            PageHeaderManager.RegisterStylesheetLink(this, "HPXStyleSheet.css", ResolveUrl("~/General/HPXStyleSheet.css"), true);
            PageHeaderManager.RegisterStylesheetLink(this, "FontsSettings.css", ResolveUrl("~/General/FontsSettings.css"), true);
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "CheckHost.ascx.js", ResolveUrl("~/PCWeb/Dialogs/CheckHost.js"));
            // Publishes each grid's client ID as a global script variable so client script can
            // reach the grids; a new Guid key per call means the block is never treated as already
            // registered.
            ScriptManager.RegisterClientScriptBlock(this.Page, typeof(object), Guid.NewGuid().ToString(), "var TaskGridViewControlId = '" + TaskGridViewControl.ClientID + "';", true);
            ScriptManager.RegisterClientScriptBlock(this.Page, typeof(object), Guid.NewGuid().ToString(), "var DetailsGridViewControlId = '" + DetailsGridViewControl.ClientID + "';", true);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Runs after postback events such as the timer tick, so the grids are rebound from
            // fresh data on every render.
            Refresh();
        }

        /// <summary>
        /// Gets the data source for the grid and triggers a call to bind.
        /// </summary>
        private void Refresh()
        {
            // Must run before the details call, because it sets Task and TaskResult, which
            // GetListDataSource_Details reads.
            TaskGridViewControl.DataSource = GetListDataSource();
            DetailsGridViewControl.DataSource = GetListDataSource_Details();
            TaskGridViewControl.Rebind();
            DetailsGridViewControl.Rebind();
        }

        // Returns the Data Grid View
        protected RadGrid TaskGridViewControl
        {
            get { return this.TaskList; }
        }

        // Returns the Data Grid View
        protected RadGrid DetailsGridViewControl
        {
            get { return this.TaskDetails; }
        }

        /// <summary>
        /// Queries the PCDB using BL and builds a table with the required data.
        /// </summary>
        /// <returns>The DataTable to which the Grid will be bound.</returns>
        protected object GetListDataSource()
        {
            ITask item;
            DataTable table;
            // The lookup runs inside a system impersonation scope with a nested user scope given
            // "DEFAULT" and "LAB_PROJECT"; both are disposed before the row is filled.
            using (SystemImpersonationScope sysImp = new SystemImpersonationScope())
            {
                using (UserImpersonationScope impScope = new UserImpersonationScope("DEFAULT", "LAB_PROJECT"))
                {
                    item = TaskPresenter.Get(this.TaskID);
                    table = CreateTaskTableSchema();
                }
            }
            var row = table.NewRow();
            // Configuration tasks get their description rewritten by GetDescription; both branches
            // HTML-encode the text before it reaches the grid.
            string description = item.Type.Equals(CONFIG_SERVICE_HOST_REMOTE_TASK_NAME) ? HttpUtility.HtmlEncode(GetDescription(item.Description)) : HttpUtility.HtmlEncode(item.Description);
            row["TaskID"] = TaskID;
            row["StartTime"] = item.StartTime;
            row["Owner"] = item.Owner;
            row["Type"] = item.Type;
            row["Description"] = description;
            row["Progress"] = item.Progress;
            row["State"] = item.State;
            // Swaps the fixed service-config failure phrase for its translated text; any other
            // failure text passes through unchanged.
            row["FailureReason"] = item.FailureReason.Replace("Failed to run task al_service_config", Translate("status_failed_al_service_config"));
            TaskResult = item.Result;
            Task = item;
            // This is an exact, case-sensitive match on "Running"; every other state counts as
            // ended and shows Passed.
            if (item.State.Equals("Running"))
            {
                isTaskedFinished.Value = "0";
                // An empty Passed makes SetStatusIcon return a blank cell while the task runs.
                row["Passed"] = "";
            }
            else
            {
                isTaskedFinished.Value = "1";
                // bool.ToString gives "True" or "False", the exact strings SetStatusIcon compares
                // against.
                row["Passed"] = item.Passed.ToString();
            }
            table.Rows.Add(row);

            // we must create at least 1 row. otherwise grid event won't be fired and empty template won't be displayed
            if (table.Rows.Count == 0)
            {
                table.Rows.Add(table.NewRow());
            }

            return table;
        }

        /// <summary>
        /// Queries the PCDB using BL and builds a table with the required data.
        /// </summary>
        /// <returns>The DataTable to which the Grid will be bound.</returns>
        protected object GetListDataSource_Details()
        {

            // && binds tighter than ||, so details are skipped when a non-configuration task has
            // no result string, or when a configuration task's state is not "finished" in any
            // letter case; the empty array binds as a grid with no rows.
            if (string.IsNullOrEmpty(TaskResult) && (!Task.Type.Equals(CONFIG_SERVICE_HOST_REMOTE_TASK_NAME)) || (!Task.State.ToLower().Equals("finished") && Task.Type.Equals(CONFIG_SERVICE_HOST_REMOTE_TASK_NAME)))
            {
                return new object[] { };
            }

            DataTable table = CreateTaskDetailsTableSchema();

            // Configuration tasks get one built row; all other tasks get one row per entry parsed
            // from TaskResult.
            if (Task.Type == CONFIG_SERVICE_HOST_REMOTE_TASK_NAME)
            {
                var row = table.NewRow();
                row["Name"] = Translate("LoadRunnerAgentConfiguration");
                row["State"] = Task.Passed ? Translate("OK") : Translate("Failed");
                row["Status"] = Task.FailureReason.Replace("Failed to run task al_service_config", Translate("status_failed_al_service_config"));
                table.Rows.Add(row);
            }
            else  //for all other tasks
            {
                // The presenter turns the raw result string into detail entries; an empty list
                // leaves the table with no rows.
                IList<ITaskDetails> list = ParseTaskResultsXML(TaskResult);
                foreach (var taskdetail in list)
                {
                    var row = table.NewRow();
                    row["Name"] = taskdetail.Name;
                    row["State"] = taskdetail.State;
                    row["Status"] = taskdetail.Status;

                    table.Rows.Add(row);
                }
            }

            return table;
        }

        /// <summary>
        /// Services taks presenter.
        /// </summary>
        /// <returns>ITaskPresenter.</returns>
        public ITasksPresenter TaskPresenter
        {
            // Fetched from Presenter on every read rather than cached.
            get { return Presenter.GetTasksPresenter(); }
        }

        /// <summary>
        /// Creates the table schema.
        /// </summary>
        /// <returns></returns>
        private static DataTable CreateTaskTableSchema()
        {
            _logger.Entry("CreateTableSchema");
            DataTable localTable = new DataTable();
            localTable.Columns.Add("TaskID", typeof(string));
            localTable.Columns.Add("StartTime", typeof(DateTime));
            localTable.Columns.Add("Owner", typeof(string));
            localTable.Columns.Add("Type", typeof(string));
            localTable.Columns.Add("Description", typeof(string));
            localTable.Columns.Add("Progress", typeof(int));
            // Passed is a string column so a running task can hold an empty value while ended
            // tasks hold "True" or "False".
            localTable.Columns.Add("Passed", typeof(string));
            localTable.Columns.Add("State", typeof(string));
            localTable.Columns.Add("FailureReason", typeof(string));

            _logger.Exit("CreateTableSchema");
            return localTable;
        }

        private static DataTable CreateTaskDetailsTableSchema()
        {
            _logger.Entry("CreateTableSchema");
            DataTable localTable = new DataTable();
            // These keys must match those written in GetListDataSource_Details and read by
            // SetDetailsStateIcon and TaskDetails_DataBound.
            localTable.Columns.Add("Name", typeof(string));
            localTable.Columns.Add("State", typeof(string));
            localTable.Columns.Add("Status", typeof(string));

            _logger.Exit("CreateTableSchema");
            return localTable;
        }

        private IList<ITaskDetails> ParseTaskResultsXML(string res)
        {
            return TaskPresenter.GetTaskDetails(res);
        }

        protected string HostName
        {
            get
            {
                // Returns the hostName query value, or logs an error and returns an empty string
                // when it is missing or empty.
                var hostname = Request.QueryString["hostName"];
                if (!string.IsNullOrEmpty(hostname)) return hostname;
                _logger.Error("HostName is null");
                return string.Empty;
            }
        }

        protected int TaskID
        {
            get
            {
                // int.Parse throws FormatException on non-numeric text and OverflowException on
                // values outside int; a missing or empty value logs an error and yields -1.
                string item = Request.QueryString["taskID"];
                if (!string.IsNullOrEmpty(item))
                    return int.Parse(item);
                _logger.Error("TaskID is null");
                return -1;
            }
        }

        public string TaskResult
        {
            get { return _taskResult; }
            set { _taskResult = value; }
        }

        public ITask Task
        {
            get { return _task; }
            set { _task = value; }
        }

        /// <summary>
        /// Tmrs the auto refresh_ tick.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void tmrAutoRefresh_Tick(object sender, EventArgs e)
        {
            // Rebinds on the timer postback; OnPreRender then calls Refresh again in the same
            // request.
            Refresh();
        }

        // The interface to the database.
        public DataHelper DataHelper
        {
            get
            {
                if (_dataHelper == null)
                {
                    _dataHelper = new DataHelper();
                }
                return _dataHelper;
            }
        }

        protected string SetProgressIcon(object taskObj)
        {
            // When the item is not a DataRowView, progress and state stay null and are passed to
            // the presenter as null.
            DataRowView task = taskObj as DataRowView;
            string progress = null;
            string state = null;
            if (task != null)
            {
                progress = task["Progress"].ToString();
                state = task["State"].ToString();
            }
            string loaderIcon = "../../images/OneVoice/loader_progress_transparent.gif";

            return TaskPresenter.GetTaskProgressStatus(progress, state, loaderIcon);
        }

        protected string SetStatusIcon(object taskObj)
        {
            DataRowView task = taskObj as DataRowView;

            if (task != null)
            {
                string val = " ";
                // "True" gets the OK image and "False" the error image; any other value, such as a
                // running task's empty Passed, returns a single space.
                if (task["Passed"].Equals(Boolean.TrueString))
                {
                    val = ConstImages.StatusOK;
                    val = string.Format("<img src='{0}'> ", val);
                }
                else if (task["Passed"].Equals(Boolean.FalseString))
                {
                    val = ConstImages.ERROR_IMAGE;
                    val = string.Format("<img src='{0}'> ", val);
                }

                return val;
            }

            return " ";
        }


        //--------------State of the steps in Host remote configuration -------------
        protected string SetDetailsStateIcon(object taskObj)
        {
            DataRowView task = taskObj as DataRowView;

            if (task != null)
            {
                string val = " ";
                // Matches "OK" or "FAILED" exactly and case-sensitively, each rendered as an image
                // followed by that word; other values return a single space.
                if (task["State"].Equals("OK"))
                {
                    val = ConstImages.StatusOK;
                    val = string.Format("<img src='{0}'>  {1}", val, "OK");
                }
                else if (task["State"].Equals("FAILED"))
                {
                    val = ConstImages.ERROR_IMAGE;
                    val = string.Format("<img src='{0}'>  {1}", val, "FAILED");
                }

                return val;
            }

            return " ";
        }

        protected void TaskList_DataBound(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridDataItem && !e.Item.IsInEditMode)
            {
                GridDataItem dataItem = e.Item as GridDataItem;
                // State is replaced by its translation only when Translate returns non-empty text,
                // so states without a translation keep their raw text.
                if (!string.IsNullOrEmpty(Translate(dataItem["State"].Text))) dataItem["State"].Text = Translate(dataItem["State"].Text);
            }
        }

        protected void TaskDetails_DataBound(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridDataItem && !e.Item.IsInEditMode)
            {
                GridDataItem dataItem = e.Item as GridDataItem;
                // Status longer than 130 characters is cut to its first 130 plus "...", and the
                // full text moves to the tooltip; a 200-character status shows 133 characters.
                if (dataItem["Status"].Text.Length > 130)
                {
                    dataItem["Status"].ToolTip = dataItem["Status"].Text;
                    dataItem["Status"].Text = dataItem["Status"].Text.Substring(0, 130) + "...";
                }
                if (!string.IsNullOrEmpty(Translate(dataItem["State"].Text))) dataItem["State"].Text = Translate(dataItem["State"].Text);
            }
        }

        /// <summary>
        /// Get Host name for this task
        /// </summary>
        /// <param name="description"></param>
        /// <returns></returns>
        private string GetHost(string description)
        {
            // Returns the text before the first colon, so "host1:Configuring ..." gives "host1";
            // no colon, a leading colon or blank input gives an empty string.
            string hostSpilter = ":";
            if (!string.IsNullOrWhiteSpace(description))
            {
                int index = description.IndexOf(hostSpilter, StringComparison.Ordinal);
                if (index > 0)
                {
                    return description.Substring(0, index);
                }
            }
            return "";
        }

        /// <summary>
        /// Ger Account for this task
        /// </summary>
        /// <param name="description"></param>
        /// <returns></returns>
        private string GetAccount(string description)
        {
            if (!string.IsNullOrWhiteSpace(description))
            {
                // Takes the text between the first "Configuring with " and the last " account": in
                // "h1: Configuring with admin account" the start is 4 + 17 = 21, the end is 26,
                // and the result is "admin".
                int startIndex = description.IndexOf("Configuring with ") + "Configuring with ".Length;
                int endIndex = description.LastIndexOf(" account");

                if (startIndex > 0 && endIndex > 0)
                {
                    return description.Substring(startIndex, endIndex - startIndex);
                }
            }
            return "";
        }

        private string GetDescription(string description)
        {
            // The translated ConfiguringWIthUser text is a format taking host as {0} and account
            // as {1}; if the description, host, account or that text is blank, the description is
            // returned unchanged.
            string host = GetHost(description);
            string account = GetAccount(description);

            if (!string.IsNullOrWhiteSpace(description) && !string.IsNullOrWhiteSpace(host) && !string.IsNullOrWhiteSpace(account) && !string.IsNullOrWhiteSpace(Translate("ConfiguringWIthUser")))
            {
                return string.Format(Translate("ConfiguringWIthUser"), host, account);
            }
            return description;
        }

        #region logger
        /// <summary>
        /// Shared static logger used by the schema builders and the query-string getters.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(RunsResults));
        #endregion
    }
}
