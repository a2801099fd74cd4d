/*
 * Page listing the processes on a lab host or PC server and letting the user kill one. The Entity
 * query value selects the host or server calls on the PC server proxy. The process list is
 * converted to a DataTable and cached both in _hostsProcesses for the request and in session, so
 * paging and sorting postbacks reuse it. The first load clears the session copy, and Refresh or a
 * successful kill drops it. A kill reads the process ID from a hidden field, and its result
 * selects either a refresh or a client-side alert. Failures replace the grid and toolbar with a
 * localized message, and authorization failures are told apart by their exception text.
 */
using AjaxControlToolkit;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Globalization;
using IXVEVO.PC.PCS;
using IXVEVO.PC.Services.ReportingEx;
using IXVEVO.PC.Web.Model;
using IXVEVO.PC.Web.Presentation;
using IXVEVO.PC.Web.UI.UserSite.Utils;
using IXVEVO.PC.Web.UI.WebControls;
using IXVEVO.PC.Web.UI.WebControls.Tools;
using System;
using System.Data;
using System.Threading;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.Hosts
{
    public class HostProcesses : HostGridView
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(HostProcesses));

        private const string SESSION_HOST_PROCESSES_KEY = "HOST_PROCESSES";
        private const string PROCESSES_NOT_AVAILABLE = "ProcessesNotAvalable";
        private const string HOST_PROCESSES = "HostProcessesTitle";
        private const string UNABLE_TO_CONNECT = "UnableToConnect";
        private const string LAB_HOST = "LabHost";
        private const string PC_SERVER = "PCServer";
        private const string GET_PROCESSES_NOT_AUTHORIZED = "GetProcessesNotAuthorized";

        /// <summary>
        /// Per-request cache; null means it has not been loaded yet in this request.
        /// </summary>
        private DataTable _hostsProcesses = null;

        private string HostProcessesSessionKey
        {
            // For example, entity LabHost and host srv01 give "HOST_PROCESSES_LabHost_srv01".
            // Lists for different hosts in the same session therefore never mix.
            get { return SESSION_HOST_PROCESSES_KEY + "_" + Entity + "_" + HostName; }
        }

        protected System.Web.UI.UpdatePanel UpdatePaneToolBar;
        protected RadToolBar toolbar;
        protected AuthorizationToolBarButton imgKillProcess;
        protected RadGrid gridView;
        protected System.Web.UI.WebControls.Table ServerErrorPage;
        protected System.Web.UI.WebControls.Label lblErrorTitle;
        protected System.Web.UI.WebControls.Label lblError;
        protected System.Web.UI.WebControls.ObjectDataSource ds;
        protected System.Web.UI.WebControls.HiddenField hidProcessID;

        protected enum KillProcessResult { SUCCESS, FAILURE, NOT_AUTHORIZED };

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "HostProcesses.aspx.js", ResolveUrl("~/Hosts/HostProcesses.aspx.js"));
            PageHeaderManager.RegisterStylesheetLink(this, "styles.css", ResolveUrl("~/PCWeb/Styles.css"), true);

            lblError.Text = string.Empty;
            if (!IsPostBack)
            {
                // A fresh GET discards any list cached by an earlier visit, so opening the page
                // always queries the server.
                Session[HostProcessesSessionKey] = null;
                Title = string.Format("{0} ({1})",
                    GetLocalResourceObject(HOST_PROCESSES).ToString(),
                    System.Web.HttpUtility.HtmlEncode(HostName));
            }

            lblError.Text = string.Empty;
            usedService = @"DCA";
            ServerErrorPage.Visible = false;
            UpdatePaneToolBar.Visible = true;
            System.Web.UI.WebControls.Style style = new System.Web.UI.WebControls.Style();
            style.Height = new System.Web.UI.WebControls.Unit(100, System.Web.UI.WebControls.UnitType.Percentage);
            Header.StyleSheet.CreateStyleRule(style, null, "html");
            Header.StyleSheet.CreateStyleRule(style, null, "body");
            imgKillProcess.Entity = Request.QueryString.Get("entity");
            imgKillProcess.Permissions = "Update";
            gridView.MasterTableView.PagerStyle.PagerTextFormat = GetLocalResourceObject("PagerTextFormat").ToString();
            gridView.Culture = Thread.CurrentThread.CurrentUICulture;
            // Overrides the base page size of 8 because Page_Load runs after OnInit.
            gridView.PageSize = 4;
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(Telerik.Web.UI.RadToolBar));
        }

        protected override RadGrid GridViewControl
        {
            get { return gridView; }
        }

        protected override Object GetListDataSource()
        {
            return GetHostProcesses();
        }

        public DataTable GetHostProcesses()
        {
            // Lookup order: the request field, then the session copy, then a live call to the PC
            // server.
            if (_hostsProcesses == null)
            {
                if (Session[HostProcessesSessionKey] != null)
                {
                    _hostsProcesses = Session[HostProcessesSessionKey] as DataTable;
                }
                else
                {
                    Process[] processes = null;
                    try
                    {
                        ILabProxy pcProxy = LabProxyFactory.GetProxy(UtilsHelper.PcServerUri);
                        // Only the exact values LabHost and PCServer select a call; any other
                        // entity shows the connection error.
                        switch (Entity)
                        {
                            case LAB_HOST:
                                Host host = new Host() { HostName = HostName };
                                processes = pcProxy.GetHostProcesses(host);
                                break;
                            case PC_SERVER:
                                Server server = new Server() { MachineName = HostName };
                                processes = pcProxy.GetServerProcesses(server);
                                break;
                            default:
                                // This should not really happen but we dont want to throw an exception and get the IIS yellow page
                                _logger.Error(string.Format("Entity name neither {0} nor {1}.", LAB_HOST, PC_SERVER));
                                SetErrorText(string.Format(GetLocalResourceObject(UNABLE_TO_CONNECT).ToString(), System.Web.HttpUtility.HtmlEncode(HostName)));
                                // Returning null caches nothing, so the next request tries the
                                // server again.
                                return null;
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(ex);
                        // The unauthorized-action message is formatted with an empty argument, and
                        // the exception text is checked for it. A match shows the not-authorized
                        // message instead of the generic connection error.
                        if (ex.Message.Contains(string.Format(ResourceManager.ExceptionMessages[StringKey.MSG_UNAUTHORIZED_ACTION], string.Empty)))                        
                        {
                            SetErrorText(GetLocalResourceObject(GET_PROCESSES_NOT_AUTHORIZED).ToString());
                        }
                        else
                        {
                            SetErrorText(string.Format(GetLocalResourceObject(UNABLE_TO_CONNECT).ToString(), System.Web.HttpUtility.HtmlEncode(HostName)));
                        }
                        return null;
                    }
                    // The same table instance is stored in both caches.
                    Session[HostProcessesSessionKey] = _hostsProcesses = GetMachineProcessesDT(processes);
                }
            }
            return _hostsProcesses;
        }


        private static TimeSpan SecondsToTimeSpan(double seconds)
        {
            TimeSpan result = TimeSpan.FromSeconds(seconds);
            // Fractional seconds are dropped. For example, 90.7 becomes 00:01:30.
            return new TimeSpan(result.Days, result.Hours, result.Minutes, result.Seconds);
        }

        private static DataTable GetMachineProcessesDT(Process[] processes)
        {
            DataTable processesDT = new DataTable();
            processesDT.Columns.Add(new DataColumn("Name"));
            processesDT.Columns.Add(new DataColumn("ProcessorTime", typeof(int)));
            processesDT.Columns.Add(new DataColumn("MemUsage", typeof(int)));
            processesDT.Columns.Add(new DataColumn("ElapsedTime", typeof(TimeSpan)));
            processesDT.Columns.Add(new DataColumn("PID", typeof(int)));

            foreach (Process individualProcess in processes)
            {
                DataRow row = processesDT.NewRow();
                // Values are written by index, so their order must match the column order added
                // above.
                row[0] = individualProcess.Name;
                row[1] = individualProcess.CPUUsage;
                row[2] = individualProcess.MemoryUsage;
                row[3] = SecondsToTimeSpan(individualProcess.ElapsedTime);
                row[4] = individualProcess.ID;
                processesDT.Rows.Add(row);
            }

            return processesDT;
        }

        private void KillProcess()
        {
            int processID;
            // A value that fails to parse leaves processID at 0, so an empty, non-numeric, zero or
            // negative ID does nothing.
            int.TryParse(hidProcessID.Value, out processID);
            if (processID <= 0)
            {
                return;
            }

            switch (KillProcess(processID))
            {
                case KillProcessResult.SUCCESS:
                    // Both caches are cleared so the rebind fetches the list again without the
                    // killed process.
                    Session[HostProcessesSessionKey] = null;
                    _hostsProcesses = null;
                    DoRefresh();
                    break;
                case KillProcessResult.NOT_AUTHORIZED:
                    // A new GUID key per registration means repeated alerts in one session are not
                    // treated as duplicate scripts.
                    ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), @"alertMessageActionNotAuthorized();", true);
                    break;
                default:
                    ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), @"alertMessageOperationHasFailed();", true);
                    break;
            }
        }

        protected KillProcessResult KillProcess(int processID)
        {
            try
            {
                Process process = new Process() { ID = processID };
                ILabProxy pcProxy = LabProxyFactory.GetProxy(UtilsHelper.PcServerUri);
                switch (Entity)
                {
                    case LAB_HOST:
                        Host host = new Host() { HostName = HostName };
                        pcProxy.KillHostProcess(host, process);
                        break;
                    case PC_SERVER:
                        Server server = new Server() { MachineName = HostName };
                        pcProxy.KillServerProcess(server, process);
                        break;
                    default:
                        // This should not really happen but we dont want to throw an exception and get the IIS yellow page
                        _logger.Error(string.Format("Entity name neither {0} nor {1}.", LAB_HOST, PC_SERVER));
                        return KillProcessResult.FAILURE;
                }
            }
            catch (Exception ex)
            {
                // Unauthorized failures are detected by the same message-text check used when
                // loading processes, and are not logged. Other failures are logged at debug level.
                if (ex.Message.Contains(string.Format(ResourceManager.ExceptionMessages[StringKey.MSG_UNAUTHORIZED_ACTION], string.Empty)))
                {
                    return KillProcessResult.NOT_AUTHORIZED;
                }
                _logger.Debug(ex);
                return KillProcessResult.FAILURE;
            }

            return KillProcessResult.SUCCESS;
        }

        protected override void SetErrorText(string error)
        {
            ServerErrorPage.Visible = true;
            // Unlike the other host pages, this also hides the toolbar, so a kill cannot be
            // started while the error is shown.
            UpdatePaneToolBar.Visible = false;
            gridView.Visible = false;
            lblError.Text = error;
            lblErrorTitle.Text = GetLocalResourceObject(PROCESSES_NOT_AVAILABLE).ToString();
        }

        protected override void ListItemCreated(object sender, GridItemEventArgs e)
        {
            // if it's the footer item, then add rows as necessary to keep the collection's height
            if (e.Item is GridFooterItem && GridViewControl.Items.Count < GridViewControl.PageSize)
            {
                for (int i = GridViewControl.PageSize - GridViewControl.Items.Count; i > 0; i--)
                {
                    AddEmptyRow(i);
                }
            }

            //make the text box in filter fields accept only numbers (using radNumericTextBox from Telerik instead of String in filter row)
            if (e.Item is GridFilteringItem)
            {
                // The PID, ProcessorTime and MemUsage filter cells are cast to numeric text boxes.
                // Clearing the group separator makes 1234 display as 1234 instead of 1,234.
                GridFilteringItem item = (GridFilteringItem)e.Item;
                ((RadNumericTextBox)item["PID"].Controls[0]).NumberFormat.GroupSeparator = "";
                ((RadNumericTextBox)item["ProcessorTime"].Controls[0]).NumberFormat.GroupSeparator = "";
                ((RadNumericTextBox)item["MemUsage"].Controls[0]).NumberFormat.GroupSeparator = "";
            }
        }

        #region Events

        protected void OnToolbarButtonClick(object sender, RadToolBarEventArgs e)
        {
            string commandName = (e.Item as RadToolBarButton).CommandName;
            switch (commandName)
            {
                case "Refresh":
                        // Only the session copy is removed here; the kill path also clears
                        // _hostsProcesses.
                        Session.Remove(HostProcessesSessionKey);
                        DoRefresh();
                    break;
                case "KillProcess":
                    KillProcess();
                    break;
            }
        }

        #endregion
    }
}
