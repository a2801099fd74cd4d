/*
 * Shows a log text file as a grid with one row per log event, and lets a toolbar switch the file,
 * change the logging level in an XML config file, or export the grid to Excel. Page_Load hooks
 * NeedDataSource on every request, and the grid then reads rows from GetListDataSource and
 * LogData. LogData reads the path in LogFileName, which is kept in ViewState so the chosen file
 * survives postbacks. A toolbar click that changes LogFileName calls Rebind, which raises
 * NeedDataSource again and rereads the new file. RadGrid1_ItemDataBound then colours Error rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml.Linq;
using IXVEVO.PC.Common.Configuration;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.Log
{
    public class Logs : PageBase
    {
        /// <summary>
        /// These labels are returned by GetLogType, compared in RadGrid1_ItemDataBound, and written
        /// as the level value by ChangeLogState.
        /// </summary>
        private const string TXT_ERROR = "Error";
        private const string TXT_FATAL = "Fatal";
        private const string TXT_DEBUG = "Debug";
        private const string TXT_WARN = "Warn";

        protected RadToolBar RadToolBar1;
        protected RadGrid list;
        protected RadAjaxManager RadAjaxManager1;

        #region page life cycle events

        /// <summary>
        /// Handlers attached in code are not kept across requests, so the NeedDataSource
        /// subscription must be made on every load, postbacks included.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            GridViewControl.Skin = "HPX";
            GridViewControl.EnableEmbeddedSkins = false;
            GridViewControl.MasterTableView.TableLayout = GridTableLayout.Fixed;
            GridViewControl.NeedDataSource += GridViewControl_NeedDataSource;
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar));
        }

        #endregion page life cycle events

        protected RadGrid GridViewControl
        {
            get { return list; }
        }

        /// <summary>
        /// The grid raises this whenever it needs data, including after each Rebind, so the log
        /// file is read again from disk every time.
        /// </summary>
        protected void GridViewControl_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            GridViewControl.DataSource = GetListDataSource();
        }

        /// <summary>
        /// Only rows typed "Error" are highlighted; Fatal, Warn and Debug rows keep the default
        /// colour. GetDataKeyValue works only if "Type" is among the grid's data keys.
        /// </summary>
        protected void RadGrid1_ItemDataBound(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridDataItem)
            {
                if (e.Item is GridDataItem && (e.Item as GridDataItem).GetDataKeyValue("Type").ToString() == TXT_ERROR)
                {
                    e.Item.BackColor = Color.LightGoldenrodYellow;
                }
                
            }
        }

        protected object GetListDataSource()
        {
            return LogData();
        }

        #region methodes

        internal static string GetAppPath()
        {
            return LocalInstallation.GetRootDirectoryPath();
        }

        /// <summary>
        /// For example, a root path of C:\App with subFolder "w3wp" gives
        /// "C:\App\orchidtmp\LTLogger\w3wp\", ending in a separator.
        /// </summary>
        private static string GetLogFolder(string subFolder)
        {
            return string.Format("{0}\\{1}\\{2}\\", GetAppPath(), "orchidtmp\\LTLogger", subFolder);
        }

        private static string Getltlogconf()
        {
            return string.Format("{0}\\ltlogconf.xml", LocalInstallation.GetDatDirectoryPath());
        }

        /// <summary>
        /// Groups lines into events: a line opens a new event when the text before its first comma
        /// is longer than 5 characters and parses as a DateTime. Lines without such a prefix, such
        /// as stack traces, are joined to the current event with "&lt;br/&gt;". For example, a
        /// timestamped ERROR line, two trace lines, then a timestamped INFO line give two events.
        /// The first has Type "Error" and three joined lines; the second has Type "" because INFO
        /// matches no label.
        /// </summary>
        private List<LogEvent> LogData()
        {
            if (!File.Exists(LogFileName))
            {
                return new List<LogEvent>();
            }

            List<LogEvent> lEvents = new List<LogEvent>();
            StreamReader objReader = new StreamReader(LogFileName);
            StringBuilder sb = new StringBuilder();
            string sLine;
            LogEvent logEvent = null;
            while ((sLine = objReader.ReadLine()) != null)
            {
                // The first line always opens an event, whatever its format, and that event's type
                // comes from it.
                if (logEvent == null)
                {
                    logEvent = new LogEvent();
                    logEvent.Type = GetLogType(sLine);
                }

                int period = sLine.IndexOf(",");
                DateTime dt;
                // The non-empty buffer check stops the first line from flushing an empty event
                // before anything has been collected.
                if (period > 5 && DateTime.TryParse(sLine.Substring(0, period), out dt)
                    && sb.ToString() != string.Empty)
                {
                    logEvent.Message = sb.ToString();
                    lEvents.Add(logEvent);
                    sb.Clear();
                    logEvent = new LogEvent();
                    logEvent.Type = GetLogType(sLine);
                }

                sb.Append(sLine);
                sb.Append("<br/>");
            }
            objReader.Close();

            // This flushes the last event, which no following timestamp closed. An empty file
            // leaves logEvent null and returns an empty list.
            if (logEvent != null && sb.Length > 0)
            {
                logEvent.Message = sb.ToString();
                lEvents.Add(logEvent);
            }
            return lEvents;
        }

        /// <summary>
        /// Labels are checked in order, anywhere in the line and case-sensitively, so a line
        /// holding both "WARN" and "ERROR" is typed Error. A line matching none, such as INFO, gets
        /// an empty type.
        /// </summary>
        private static string GetLogType(string log)
        {
            if (log.Contains("ERROR"))
                return TXT_ERROR;

            if (log.Contains("FATAL"))
                return TXT_FATAL;

            if (log.Contains("DEBUG"))
                return TXT_DEBUG;

            if (log.Contains("WARN"))
                return TXT_WARN;

            return string.Empty;
        }

        #endregion methodes

        /// <summary>
        /// DL_ values rewrite the configured logging level, LF_ values pick which log file is
        /// shown, and Export2Excel exports the grid.
        /// </summary>
        protected void RadToolBar1_ButtonClick(object sender, RadToolBarEventArgs e)
        {
            switch (e.Item.Value)
            {
                case "DL_Error":
                    ChangeLogState(TXT_ERROR);
                    break;
                case "DL_Debug":
                    ChangeLogState(TXT_DEBUG);
                    break;
                case "LF_IIS":
                    // Rebind raises NeedDataSource, so the grid reloads from the path just stored.
                    LogFileName = string.Format("{0}\\log.txt", GetLogFolder("w3wp"));
                    GridViewControl.Rebind();
                    break;
                case "LF_ME":
                    LogFileName = string.Format("{0}\\log.txt", GetLogFolder("MEApplication"));
                    GridViewControl.Rebind();
                    break;
                case "LF_Configurator":
                    LogFileName = string.Format("{0}\\log.txt", GetLogFolder("IXVEVO.PC.PCS.Configurator"));
                    GridViewControl.Rebind();
                    break;
                case "LF_OTA":
                    LogFileName = string.Format("{0}\\log.txt", GetLogFolder("IXVEVO.PC.LTOP.QCOTAOperationServiceWrapper"));
                    GridViewControl.Rebind();
                    break;
                case "Export2Excel":
                    GridViewControl.ExportSettings.Excel.Format = GridExcelExportFormat.ExcelML;
                    // IgnorePaging exports every row, not only the current page, and
                    // ExportOnlyData leaves out controls, keeping the data only.
                    GridViewControl.ExportSettings.IgnorePaging = true;
                    GridViewControl.ExportSettings.ExportOnlyData = true;
                    GridViewControl.ExportSettings.OpenInNewWindow = true;
                    GridViewControl.MasterTableView.ExportToExcel();
                    break;
            }
        }

        /// <summary>
        /// Reads the whole config and drops everything before the first Environment.NewLine before
        /// parsing. The file therefore needs a line break, or Substring(-1) throws. The element
        /// path IXVEVO.LT.Logger/log4net/root/level must exist, or the chained Element calls return
        /// null and throw.
        /// </summary>
        private static void ChangeLogState(string state)
        {
            StreamReader objReader = new StreamReader(Getltlogconf());
            string conf = objReader.ReadToEnd();
            objReader.Close();

            XDocument doc = XDocument.Parse(conf.Substring(conf.IndexOf(Environment.NewLine)));
            doc.Element("IXVEVO.LT.Logger").Element("log4net").Element("root")
                .Element("level").SetAttributeValue("value", state);

            doc.Save(Getltlogconf());
        }

        /// <summary>
        /// Stored in ViewState so the selected log file persists across postbacks; when it is
        /// unset, the w3wp log is used.
        /// </summary>
        private string LogFileName
        {
            get
            {
                if (ViewState["LogFileName"] == null)
                {
                    return string.Format("{0}\\log.txt", GetLogFolder("w3wp"));
                }
                return ViewState["LogFileName"].ToString();
            }
            set
            {
                ViewState["LogFileName"] = value;
            }
        }
    }

    /// <summary>
    /// One grid row: Type is one of the four labels or empty, and Message is the event's lines
    /// joined with "&lt;br/&gt;".
    /// </summary>
    public class LogEvent
    {
        public string Type { get; set; }
        public string Message { get; set; }
    }
}
