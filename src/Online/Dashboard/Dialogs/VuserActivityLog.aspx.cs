/*
 * Shows one Vuser's output log as a paged grid and lets the user refresh it, download it and open
 * snapshots from it. On the first load and on Refresh, DoRefresh clears the session-cached table
 * and deletes the per-session result folder. The next VuserOutput read then fetches the zipped log
 * into that folder, waits until it can be opened exclusively, unzips it and turns each non-empty
 * line into a row. The parsed table is kept in Session and reused on postbacks through
 * NeedDataSource, while the zip path is kept in ViewState for the Download command. Short pages
 * are padded with blank rows when the grid footer is created.
 */
using System;
using System.Web.UI;
using IXVEVO.LT.Logger;
using IXVEVO.PC.LTEM.Services;
using IXVEVO.PC.Common.InteropServices;
using Telerik.Web.UI;
using IXVEVO.PC.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Text.RegularExpressions;
using IXVEVO.PC.FileUtils;
using System.IO;
using System.Threading;
using System.Web;
using ORCHIDSECURITYLib;

namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs
{
    /// <summary>
    /// VuserActivityLog
    /// </summary>
    public class VuserActivityLog : OnlineDialogBase
    {
        #region Fields
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(VuserActivityLog));
        /// <summary>
        /// Session key for the parsed log table; removing this entry is what forces a new fetch on
        /// the next read.
        /// </summary>
        private const string SESSION_VUSER_ACTIVITY_LOG_KEY = "VUSER_ACTIVITY_LOG";
        /// <summary>
        /// Both header labels are looked up inside the toolbar item at this index.
        /// </summary>
        private const int TOOLBAR_TEXT_INDEX_ITEM = 0;
        /// <summary>
        /// Expected name of the unzipped log, built from folder, group and Vuser ID, e.g. D:\r, G1
        /// and 7 give D:\r\G1_7_u.log.
        /// </summary>
        private const string r_UnZippedLogFileNameTemplate = "{0}\\{1}_{2}_u.log";

        protected UpdatePanel ToolBarPanel;
        protected RadToolBar VuserActivityLogToolBar;
        protected UpdatePanel UpdatePanelVusersGrid;
        protected RadGrid list;
        protected Button _btnClose;
        protected RadAjaxManager RadAjaxManager1;

        #endregion


        #region Event Handlers

        /// <summary>
        /// Wires the grid's data and item events before load, so postbacks can rebind it from the
        /// session cache; the page size of 50 is also the row count that ListItemCreated pads short
        /// pages up to.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            TelerikSkinManagerUtility.RegisterTelerikSkin(Page, typeof(RadToolBar));
            TelerikSkinManagerUtility.RegisterTelerikSkin(Page, typeof(RadGrid));
            GridViewControl.NeedDataSource += new GridNeedDataSourceEventHandler(GridViewControl_NeedDataSource);
            GridViewControl.ItemCreated += new GridItemEventHandler(ListItemCreated);
            GridViewControl.AllowPaging = true;
            GridViewControl.GridLines = GridLines.None;
            GridViewControl.Width = Unit.Percentage(100);
            GridViewControl.HeaderStyle.HorizontalAlign = HorizontalAlign.Left;
            GridViewControl.Skin = "HPX";
            GridViewControl.EnableEmbeddedSkins = false;
            GridViewControl.FilterMenu.EnableEmbeddedSkins = false;
            GridViewControl.PageSize = 50;

        }

        /// <summary>
        /// On Page_Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "VuserActivityLog.aspx.js", ResolveUrl("~/Online/Dashboard/Dialogs/VuserActivityLog.aspx.js"));

            // Only the first request fetches fresh data and fills the labels, while postbacks rely
            // on the cached table; query values are HTML-encoded before they become label text.
            if (!Page.IsPostBack)
            {
                DoRefresh();
                lblGroupName.Text = Server.HtmlEncode(GroupName);
                lblVuserID.Text = Server.HtmlEncode(VUserID);
            }
        }


        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // IsRefresh is not persisted, so it is true only in a request where DoRefresh ran;
            // that request jumps back to page 0 and binds directly, and any other request rebinds
            // through NeedDataSource.
            if (IsRefresh)
            {
                GridViewControl.MasterTableView.CurrentPageIndex = 0;
                GridViewControl.DataSource = GetListDataSource();
                GridViewControl.DataBind();
            }
            else
            {
                GridViewControl.Rebind();
            }
        }

        /// <summary>
        /// Returns null when the toolbar item is missing, when no control has that ID, or when the
        /// control is not a Label; the Vuser ID getter below follows the same lookup.
        /// </summary>
        private Label lblGroupName
        {
            get
            {
                RadToolBarItem lblGroupNameItem = this.VuserActivityLogToolBar.Items[TOOLBAR_TEXT_INDEX_ITEM];

                if (lblGroupNameItem != null)
                {
                    Control ctrlLblGroupName = lblGroupNameItem.FindControl("lblGroupName");
                    if (ctrlLblGroupName != null)
                    {
                        return ctrlLblGroupName as Label;
                    }
                }

                return null;
            }
        }

        private Label lblVuserID
        {
            get
            {
                RadToolBarItem lblVuserIDItem = this.VuserActivityLogToolBar.Items[TOOLBAR_TEXT_INDEX_ITEM];

                if (lblVuserIDItem != null)
                {
                    Control ctrllblVuserID = lblVuserIDItem.FindControl("lblVuserID");
                    if (ctrllblVuserID != null)
                    {
                        return ctrllblVuserID as Label;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Dispatches toolbar buttons by CommandName; non-button items and unknown commands are
        /// ignored.
        /// </summary>
        protected void VuserActivityLog_ButtonClick(object sender, RadToolBarEventArgs e)
        {
            if (e.Item != null && e.Item is RadToolBarButton)
            {
                string cmd = (e.Item as RadToolBarButton).CommandName;
                switch (cmd)
                {
                    case "Refresh":
                        DoRefresh();
                        break;

                    case "Download":
                        DownloadLog();
                        break;

                    default:
                        break;
                }
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Holds the hostsControl object List
        /// </summary>
        protected RadGrid GridViewControl
        {
            get { return list; }
        }

        private bool IsRefresh
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Both steps are needed: without dropping the cached table VuserOutput would reuse the old
        /// rows, and without deleting the folder UnZipOutputZippedFilePath would skip unzipping
        /// because the old unzipped log still exists.
        /// </summary>
        private void DoRefresh()
        {
            _logger.Entry("DoRefresh");

            Session.Remove(SESSION_VUSER_ACTIVITY_LOG_KEY);

            if (Directory.Exists(ResultDir))
            {
                Directory.Delete(ResultDir, true);
            }

            IsRefresh = true;

            _logger.Exit("DoRefresh");
        }

        /// <summary>
        /// Acts only after a fetch in this page's lifetime has stored the zip path in ViewState;
        /// the path is passed through CryptoClass.Encrypt inside a ComObjectScope and handed to the
        /// client-side DownloadLog function as a startup script.
        /// </summary>
        private void DownloadLog()
        {
            if (!string.IsNullOrEmpty(VuserOutputZippedFilepath))
            {
                CryptoClass cc = new CryptoClass();
                string encryptedLogFilePath = null;
                using (ComObjectScope scope = new ComObjectScope(cc))
                {
                    encryptedLogFilePath = cc.Encrypt(VuserOutputZippedFilepath);
                }

                string openLog_func = string.Format("DownloadLog('{0}');", encryptedLogFilePath);
                // A new GUID as the script key keeps each registration distinct, so every click
                // emits the script again.
                ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), openLog_func, true);
            }
        }

        protected void GridViewControl_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            _logger.Entry("NeedDataSource");

            GridViewControl.DataSource = GetListDataSource();

            _logger.Exit("NeedDataSource");
        }

        /// <summary>
        /// Convert.ToInt32 gives 0 when the RunID query value is missing and throws when it is not
        /// a number.
        /// </summary>
        private int RunID
        {
            get
            {
                return Convert.ToInt32(Request["RunID"]);
            }
        }

        private string VUserID
        {
            get
            {
                return Request["VName"];
            }
        }

        private string GroupName
        {
            get
            {
                return Request["group"];
            }
        }

        /// <summary>
        /// Recomputed from the external session ID on every access, so each use resolves the
        /// per-session result folder anew.
        /// </summary>
        private string ResultDir
        {
            get
            {
                return new DownloadManager(TypedSession.ExternalSessionID).GetResultLocalPath();
            }
        }

        /// <summary>
        /// Pads a table with no rows with one blank row, then returns the value of the VuserOutput
        /// property.
        /// </summary>
        private object GetListDataSource()
        {
            DataTable dtVusersOutput = VuserOutput;
            if (dtVusersOutput.Rows.Count == 0)
                dtVusersOutput.Rows.Add(dtVusersOutput.NewRow());

            return VuserOutput;
        }

        private DataTable VuserOutput
        {
            get
            {
                // This empty four-column table is what gets returned, as is or partly filled, when
                // no cached table exists and the fetch, wait, unzip or parse does not complete.
                DataTable dtVusersOutput = CreateDataTableSchema();

                // A table cached by an earlier request skips the whole fetch.
                if (Session[SESSION_VUSER_ACTIVITY_LOG_KEY] != null)
                {
                    return Session[SESSION_VUSER_ACTIVITY_LOG_KEY] as DataTable;
                }

                PCRunTimeManagement pcRunTime = new PCRunTimeManagement();

                // The fetch writes into ResultDir, which DoRefresh may have just deleted.
                if (!Directory.Exists(ResultDir))
                {
                    Directory.CreateDirectory(ResultDir);
                }
                try // have to put in try, so the "File In Use" error will not be define in the event viewer.
                {
                    string source = string.Empty;
                    string destination = string.Empty;
                    string logLevel = string.Empty;
                    string sendPolicy = string.Empty;
                    pcRunTime.GetGroupRuntimeSettings(RunID, GroupName, ref source, ref destination, ref logLevel, ref sendPolicy);

                    string vUserOutputZippedFilepath = string.Empty;

                    vUserOutputZippedFilepath = pcRunTime.GetVuserOutput(RunID, VUserID, GroupName, ResultDir);
                    // Stored in ViewState even if the file later cannot be read, so the Download
                    // command still has a path.
                    VuserOutputZippedFilepath = vUserOutputZippedFilepath;

                    if (!string.IsNullOrEmpty(vUserOutputZippedFilepath))
                    {
                        // Unzips only once the file could be opened exclusively; if it stays
                        // locked the table stays empty and nothing is cached, so the next read
                        // tries the fetch again.
                        if (WaitForFile(vUserOutputZippedFilepath))
                        {
                            string fileContent = LoadFile(UnZipOutputZippedFilePath(vUserOutputZippedFilepath, ResultDir));
                            // Splits on LF or CRLF; empty lines, such as the one after a final
                            // newline, are skipped below.
                            var lines = Regex.Split(fileContent, "\r?\n");
                            foreach (var line in lines)
                            {
                                if (!string.IsNullOrEmpty(line))
                                {
                                    // The stored text is HTML-encoded for display, while the
                                    // snapshot test and parsing below use the raw line.
                                    string htmlEncodedLine = Server.HtmlEncode(line);
                                    DataRow dtVusersOutputRow = dtVusersOutput.NewRow();
                                    dtVusersOutput.Rows.Add(dtVusersOutputRow);
                                    dtVusersOutputRow["VuserOutput"] = htmlEncodedLine;

                                    bool isSnapshot = line.Contains("Snapshot Info");
                                    // if it's a Snapshot log entry
                                    dtVusersOutputRow["IsSnapshot"] = isSnapshot;
                                    if (isSnapshot)
                                    {
                                        // Takes the text after the marker and reads the bracketed
                                        // part: for " [x 3 7] ...", the substring from '[' up to
                                        // ']' is "[x 3 7", which splits on spaces into "[x", "3",
                                        // "7", so Iteration is 3 and Step is 7.
                                        string temp = line.Substring(line.IndexOf("Snapshot Info") + "Snapshot Info".Length);
                                        int iterationIndex = temp.IndexOf("["); int iterationEndIndex = temp.IndexOf("]");
                                        var iterationStep = temp.Substring(iterationIndex, iterationEndIndex - iterationIndex).Split(' ');
                                        dtVusersOutputRow["Iteration"] = iterationStep[1];
                                        dtVusersOutputRow["Step"] = iterationStep[2];
                                    }
                                }
                            }

                            // Cached only after the whole file was parsed; an exception part-way
                            // leaves the rows added so far in the returned table but nothing in
                            // Session.
                            Session[SESSION_VUSER_ACTIVITY_LOG_KEY] = dtVusersOutput;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, including a locked file or an unzipped log that is not there,
                    // is only logged, and the page gets the schema-only or partial table.
                    _logger.Error(ex);
                }

                return dtVusersOutput;
            }
        }

        /// <summary>
        /// IsSnapshot is typed bool; the other three columns hold strings, so Iteration and Step
        /// keep the text parsed from the log.
        /// </summary>
        private static DataTable CreateDataTableSchema()
        {
            // define new DataTable schema
            DataTable dt = new DataTable()
            {
                Columns = 
                                 { 
                                     new DataColumn("VuserOutput"), // one line out Vuser's output
                                     {"IsSnapshot", typeof(bool) }, // identify if the specific output line relates to a snapshot
                                     new DataColumn("Iteration"),// identify the snapshot iteration
                                     new DataColumn("Step"), // identify the snapshot step
                                 }
            };

            return dt;
        }

        /// <summary>
        /// Returns a clickable snapshot icon only when the row is flagged and both iteration and
        /// step parse as integers, e.g. true, "3" and "7" give onclick OpenSnapshotWindow(3,7);
        /// otherwise a non-breaking space keeps the cell from collapsing.
        /// </summary>
        protected string SetVusersSnapshotIcon(object state, object iteration, object step)
        {
            bool isIconShown = Convert.ToBoolean(state);
            int iterationNumber, stepNumber;
            if (isIconShown && int.TryParse(Convert.ToString(iteration), out iterationNumber) && int.TryParse(Convert.ToString(step), out stepNumber))
                return string.Format("<img src=\"../../../images/OneVoice/ictb_snapshots_16.png\" border=\"0\" onclick=\"OpenSnapshotWindow({0},{1});\" style=\"cursor:pointer;\" >", iterationNumber, stepNumber);
            return "&nbsp;";
        }

        /// <summary>
        /// Kept in ViewState so it survives postbacks until Download is clicked; reads as an empty
        /// string when never set.
        /// </summary>
        private string VuserOutputZippedFilepath
        {
            get
            {
                return (this.ViewState["VuserOutputZippedFilepath"] ?? "").ToString();
            }
            set
            {
                this.ViewState["VuserOutputZippedFilepath"] = value;
            }

        }

        /// <summary>
        /// The returned path comes from the template rather than from the archive, and unzipping
        /// happens only when that file does not exist yet; the caller's LoadFile throws if the
        /// archive did not produce it.
        /// </summary>
        private string UnZipOutputZippedFilePath(string sourceZipFileName, string targetDirectory)
        {
            string unzippedFilePath = string.Format(r_UnZippedLogFileNameTemplate, targetDirectory, GroupName, VUserID);

            // GroupName and VUserID come from the query string, so the built path is checked to
            // stay inside the target folder before any use.
            if (!IsInsideFolder(targetDirectory, unzippedFilePath))
            {
                throw new ArgumentException($"Log file path '{unzippedFilePath}' is outside '{targetDirectory}'.");
            }

            if (!File.Exists(unzippedFilePath))
            {
                ZipHelper zip = new ZipHelper();
                _logger.Debug($"Unzipping: {sourceZipFileName} into: {targetDirectory}");
                zip.UnZipDirectory(sourceZipFileName, targetDirectory);
            }

            _logger.Debug(() => $"File: {unzippedFilePath} exists={File.Exists(unzippedFilePath)}");
            
            return unzippedFilePath;
        }

        /// <summary>
        /// The appended separator stops a sibling folder with a shared prefix from matching: base
        /// D:\res becomes D:\res\, so D:\res\a.log passes and D:\results\a.log fails. An empty base
        /// means the current directory, and case is ignored.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            string fullBase = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        internal static string LoadFile(string path)
        {
            using (StreamReader sr = new StreamReader(path))
            {
                String line = sr.ReadToEnd();
                sr.Close();
                return line;
            }
        }

        /// <summary>
        /// Opens the file for reading with no sharing, which fails while another handle is open,
        /// and reads one byte to confirm access. Each failure is logged and retried after one
        /// second; the sixth failure makes tries 6, above 5, and returns false, so there are at
        /// most five one-second waits.
        /// </summary>
        internal static bool WaitForFile(string fullPath)
        {
            int tries = 0;
            while (true)
            {
                // Wait to get a lock on the file //
                ++tries;
                try
                {
                    using (FileStream readStream = new FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.None, 100))
                    {
                        readStream.ReadByte();
                        break;
                    }
                }
                catch (Exception ex)
                {
                    _logger.Debug($"WaitForFile {fullPath} failed to get file: {ex}");
                    if (tries > 5)
                    {
                        _logger.Debug($"WaitForFile {fullPath} giving up after 5 tries");
                        return false;
                    }
                    Thread.Sleep(1000);
                }
            }

            return true;
        }


        /// <summary>
        /// On a filter command for the IsSnapshot column with the value false, clears that column's
        /// filter instead, keeps only the first part of a combined expression (A AND B becomes A, a
        /// single part becomes empty), cancels the grid's own filtering and rebinds.
        /// </summary>
        protected void listRadGrid_ItemCommand(object source, GridCommandEventArgs e)
        {
            if (e.CommandName == RadGrid.FilterCommandName)
            {
                string columnUniqueName = ((Pair)(e.CommandArgument)).Second.ToString();

                if ("IsSnapshot" == columnUniqueName)
                {
                    GridColumn gridColumn = GridViewControl.Columns.FindByUniqueName(columnUniqueName);

                    if (gridColumn.CurrentFilterValue == "false")
                    {
                        gridColumn.CurrentFilterFunction = GridKnownFunction.NoFilter;
                        gridColumn.CurrentFilterValue = "";

                        string[] filterExpressions = GridViewControl.MasterTableView.FilterExpression.Split(new string[] { " AND " }, StringSplitOptions.RemoveEmptyEntries);
                        if (filterExpressions.Length > 1)
                        {
                            GridViewControl.MasterTableView.FilterExpression = filterExpressions[0];
                        }
                        else
                        {
                            GridViewControl.MasterTableView.FilterExpression = "";
                        }

                        e.Canceled = true;
                        GridViewControl.Rebind();
                    }
                }
            }
        }

        /// <summary>
        /// When the footer is built, pads the page with blank rows up to PageSize: with 12 items
        /// and a page size of 50, 38 rows are added with indexes 38 down to 1, which alternate the
        /// row style.
        /// </summary>
        protected void ListItemCreated(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridFooterItem)
            {
                int currentGridSize = GridViewControl.Items.Count;
                if (currentGridSize < GridViewControl.PageSize)
                {
                    int rowsToAddCount = GridViewControl.PageSize - currentGridSize;
                    while (rowsToAddCount > 0)
                    {
                        AddEmptyRow(rowsToAddCount);
                        rowsToAddCount--;
                    }
                }
            }
        }

        /// <summary>
        /// With no data items the row is built against the master table view; otherwise it copies
        /// the first item's cell count and is appended to that item's table. Only errors in this
        /// second path are caught and logged.
        /// </summary>
        private void AddEmptyRow(int rowIndex)
        {
            _logger.Entry("AddEmptyRow");

            if (GridViewControl.Items.Count == 0)
            {
                AddRowsWhenNoRecords(rowIndex);
            }
            else
            {
                try
                {
                    // Create a new GridDataItem
                    GridDataItem rowToInsert = new GridDataItem((GridViewControl.Items[0].Parent.Parent as GridTableView), -1, -1);

                    int cellsCount = GridViewControl.Items[0].Cells.Count;
                    rowToInsert.Cells.AddRange(CreateCells(rowIndex, cellsCount));

                    Table tblContainingGrid = GridViewControl.Items[0].Parent as Table;
                    if (tblContainingGrid != null)
                    {
                        tblContainingGrid.Rows.Add(rowToInsert);
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error(ex);
                }
            }

            _logger.Exit("AddEmptyRow");
        }

        private void AddRowsWhenNoRecords(int rowIndex)
        {
            // Create a new GridDataItem
            GridDataItem rowToInsert = new GridDataItem(GridViewControl.MasterTableView, -1, -1);
            // The cell count is taken from the table's second row.
            Table tblContainingGrid = GridViewControl.MasterTableView.Controls[0] as Table;
            int cellsCount = tblContainingGrid.Rows[1].Cells.Count;
            rowToInsert.Cells.AddRange(CreateCells(rowIndex, cellsCount));

            tblContainingGrid.Rows.Add(rowToInsert);
        }

        /// <summary>
        /// Fills the array from the last slot to the first; every cell in a row gets the same
        /// class, rgRow for an even index and rgAltRow for an odd one, e.g. 38 gives rgRow and 37
        /// gives rgAltRow.
        /// </summary>
        private TableCell[] CreateCells(int rowIndex, int tableCellsCount)
        {
            TableCell[] tableCells = new TableCell[tableCellsCount];
            var cellCount = tableCellsCount;
            while (cellCount > 0)
            {
                TableCell tableCell = new TableCell();
                tableCell.CssClass = "rgAltRow";
                if (rowIndex % 2 == 0)
                    tableCell.CssClass = "rgRow";

                tableCell.Text = "&nbsp;";
                tableCells[cellCount - 1] = tableCell;
                cellCount--;
            }
            return tableCells;
        }
    }
}
