/*
 * Lists the data processor tasks that are pending or in progress and lets the user cancel the
 * selected ones. When the grid needs data, GetListDataSource first checks that an operational data
 * processor exists. GetHostDPQueue then copies the matching queue rows into a fresh six-column
 * table and localizes the operation type. Toolbar clicks go to DoRefresh, which rebinds the grid,
 * or to RemovefromQueue, which cancels each selected task by its ID key and then refreshes.
 * OnPreRender runs after those events, so the delete button state and the project column
 * visibility follow the current request.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using System.Threading;
using IXVEVO.PC.BL.GeneralSettings;
using IXVEVO.PC.DP.BL;
using IXVEVO.PC.DataProcessor;
using IXVEVO.PC.LT.Model;
using IXVEVO.PC.LTEM.Utils;
using IXVEVO.PC.LTEM;
using IXVEVO.PC.RTS;
using IXVEVO.PC.Registry;
using IXVEVO.PC.Trending.Business.ProjectManagment;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.ResourcesManager;
using IXVEVO.PC.ResourcesManager.Common;
using IXVEVO.PC.RTS.BL;
using IXVEVO.SEV.BL;
using IXVEVO.PC.Sched.ModelProvider;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Web.UI.UserSite.Hosts
{
    public partial class DPQueue : HostGridView
    {
        protected override RadGrid GridViewControl
        {
            get { return gridView; }
        }

        /// <summary>
        /// Local resource key for the message shown when building the queue table throws.
        /// </summary>
        private const string DB_NOT_AVAILABLE = "DBNotAvailable";
        /// <summary>
        /// Serves both as the ID column of the table from CreateTableSchema and as the grid data
        /// key that RemovefromQueue reads.
        /// </summary>
        private const string DP_QUEUE_ID_CELL_NAME = "ID";
        /// <summary>
        /// Position of the grid column that OnPreRender hides when IsLoginToiPC is true.
        /// </summary>
        private const int QC_PROJECT_CELL_INDEX = 5;

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof (DPQueue));

        #region Page Event Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "HostGeneral.js", ResolveUrl("~/Hosts/HostGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DPQueue.aspx.js", ResolveUrl("~/Hosts/DPQueue.aspx.js"));
            PageHeaderManager.RegisterStylesheetLink(this, "styles.css", ResolveUrl("~/PCWeb/Styles.css"), true);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof (RadToolBar));

            gridView.MasterTableView.PagerStyle.PagerTextFormat = GetLocalResourceObject("PagerTextFormat").ToString();
            gridView.Culture = Thread.CurrentThread.CurrentUICulture;

            // Setting Visible to false keeps the close button out of the rendered markup when the
            // page is opened from QC.
            if (IsCalledFromQC)
            {
                btnClose.Style.Add("Display", "none");
                btnClose.Visible = false;
            }
        }

        /// <summary>
        /// Occurs just before the Web server control is rendered.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // This runs after base.OnPreRender, so a selection changed by a postback event earlier
            // in the request is already counted.
            UpdateToolBar();
            GridViewControl.Columns[QC_PROJECT_CELL_INDEX].Visible = !IsLoginToiPC;
        }
        #endregion Page Event Handlers

        #region private methods

        private void UpdateToolBar()
        {
            // The delete button is enabled only while at least one row is selected. With zero
            // selected it stays disabled.
            bool deleteSelected = GridViewControl.SelectedItems.Count > 0;

            DeleteToolBar.ImageUrl = ConstImages.Delete;
            DeleteToolBar.Enabled = deleteSelected;
        }

        protected override object GetListDataSource()
        {
            // fix POHR07796042
            if (!ProjectsManager.HasOperationalDataProcessors())
            {
                // With no operational data processor the queue is never read. The empty list binds
                // the grid with no rows, and the message explains why.
                SetErrorText(Translate("NoOperationalDP"));
                return new List<string>();
            }
            object dataSource = null;
            try
            {
                SetErrorText("");
                dataSource = GetHostDPQueue();
            }
            catch
            {
                // Any exception from GetHostDPQueue shows the database-unavailable message, and
                // the method returns null as the data source.
                SetErrorText(Translate(DB_NOT_AVAILABLE));
            }
            return dataSource;
        }

        protected override void SetErrorText(string error)
        {
            // The text is wrapped in bold red font markup. An empty string still produces the
            // wrapper, but nothing visible.
            ErrorLabel.Text = string.Format("<b><font face='Times New Roman' color='red' size='3'>{0}</font></b>", error);
        }

        private static DataTable CreateTableSchema()
        {
            _logger.Entry("CreateTableSchema");
            // Every column is a string named like the source column that GetHostDPQueue copies, so
            // values move across by the same names.
            DataTable ret = new DataTable();
            ret.Columns.Add(DP_QUEUE_ID_CELL_NAME, typeof (string));
            ret.Columns.Add("INSERT_TIME", typeof (string));
            ret.Columns.Add("DP_OPERATION_TYPE", typeof (string));
            ret.Columns.Add("QC_PROJECT", typeof (string));
            ret.Columns.Add("QC_RUN_ID", typeof (string));
            ret.Columns.Add("QC_USERNAME", typeof (string));
            _logger.Exit("CreateTableSchema");
            return ret;
        }

        protected override void DoRefresh()
        {
            _logger.Entry("DoRefresh");
            // Rebind makes the RadGrid ask for its data again, so it redraws with the current
            // queue.
            GridViewControl.Rebind();
            _logger.Exit("DoRefresh");
        }

        private void RemovefromQueue()
        {
            if (GridViewControl.SelectedItems.Count > 0)
            {
                DataProcessorManager processorManager = new DataProcessorManager();
                // Each selected row is cancelled by the integer value of its ID data key. The grid
                // is refreshed only once, after the whole loop.
                for (int i = 0; i < GridViewControl.SelectedItems.Count; ++i)
                {
                    GridDataItem item = (GridDataItem)GridViewControl.SelectedItems[i];
                    int dpQueueId = Convert.ToInt32(item.GetDataKeyValue(DP_QUEUE_ID_CELL_NAME));

                    processorManager.CancelPendingDPTask(dpQueueId);
                }
                DoRefresh();
            }
            else
            {
                // This runs when Remove is clicked with nothing selected. Nothing is cancelled and
                // the grid is not refreshed.
                _logger.Warn("unable to Remove from queue no selected items");
            }
        }

        protected DataTable GetHostDPQueue()
        {
            _logger.Entry("GetDataSource");
            DataTable dataSource = CreateTableSchema();

            IDataProcessorData _dpData = ServiceRegistry.Container.Resolve<IDataProcessorData>();

            DataTable dbQueue = _dpData.GetTasksInStatusTable(new[] { OperationStatus.Pending, OperationStatus.InProgress });

            if (dbQueue != null && dbQueue.Rows.Count > 0)
            {
                for (int i = 0; i < dbQueue.Rows.Count; ++i)
                {
                    // Need to show only the tasks that concerns our project
                    if (CurrentProjectName == "LAB_PROJECT" || dbQueue.Rows[i]["QC_PROJECT"].ToString().ToLower() == CurrentProjectName.ToLower())
                    {
                        // Names are compared after lower-casing both sides, so a row for "Proj1"
                        // matches the current project "PROJ1". When the current project is
                        // "LAB_PROJECT", every row is kept.
                        DataRow row = dataSource.NewRow();
                        row[DP_QUEUE_ID_CELL_NAME] = dbQueue.Rows[i][DP_QUEUE_ID_CELL_NAME];
                        row["INSERT_TIME"] = dbQueue.Rows[i]["INSERT_TIME"];
                        string operationType = dbQueue.Rows[i]["DP_OPERATION_TYPE"].ToString();
                        // The raw operation type is used as a resource key. If no local resource
                        // exists for it, the raw value is shown unchanged.
                        string localTextOperationType = GetLocalResourceObject(operationType) != null
                                                       ? GetLocalResourceObject(operationType).ToString()
                                                       : operationType;
                        row["DP_OPERATION_TYPE"] = localTextOperationType;
                        row["QC_PROJECT"] = dbQueue.Rows[i]["QC_PROJECT"];
                        row["QC_RUN_ID"] = dbQueue.Rows[i]["QC_RUN_ID"];
                        row["QC_USERNAME"] = dbQueue.Rows[i]["QC_USERNAME"];
                        dataSource.Rows.Add(row);
                    }
                }
            }
            else
            {
                if (dataSource.Rows.Count == 0)
                {
                    // When the query returns null or no rows, one blank row is added so the grid
                    // shows a single empty line. If rows exist but none match the project, the
                    // table stays empty and gets no blank row.
                    dataSource.Rows.Add(dataSource.NewRow());
                }
            }
            _logger.Exit("GetDataSource");
            return dataSource;
        }

        #endregion private methods

        #region Event Handlers

        protected void OnToolbarButtonClick(object sender, RadToolBarEventArgs e)
        {
            // Only the "Refresh" and "Remove" command names are handled. Any other command does
            // nothing.
            string commandName = (e.Item as RadToolBarButton).CommandName;
            switch (commandName)
            {
                case "Refresh":
                    DoRefresh();
                    break;
                case "Remove":
                    RemovefromQueue();
                    break;
            }
        }

        private RadToolBarButton DeleteToolBar
        {
            // Depends on the delete button being the second item in the toolbar markup.
            get { return (RadToolBarButton)toolbar.Items[1]; }
        }

        private Label ErrorLabel
        {
            // Finds lblError inside the fourth toolbar item. If that item holds no such label, the
            // result is null.
            get { return toolbar.Items[3].FindControl("lblError") as Label; }
        }
        #endregion Event Handlers
    }
}
