/*
 * Backs a dialog that sets up J2EE/.NET diagnostics probes for a load test. LoadProbesData turns
 * probe rows from the diagnostics XML into a DataTable. The ProbesData property caches that table
 * in session under "ProbesData". Page_Init clears the cache on first load, so each new dialog
 * fetches fresh data, and later postbacks edit the cached table. Checkbox handlers change the
 * isenabled column and rebind the grid. btnOK_Click writes the table back as XML into
 * SpecificDgsXml, along with the firewall and monitoring flags, and then calls client script to
 * submit.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Diagnostics;
using IXVEVO.PC.Common;
using IXVEVO.PC.LTEM.Model;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.Presentation.ManageLoadTest;
using IXVEVO.PC.Web.UI;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using Telerik.Web.UI;
using Helper = IXVEVO.PC.Web.LoadTest.Helper;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public class DiagnosticsJ2EENETConfigWindow : ManageLoadTestBase
    {
        #region members
        /// <summary>
        /// Status codes as they appear in the probe XML; TranslateStatusCode maps each one to
        /// display text.
        /// </summary>
        public const int PROBE_AVAILABLE = 0;
        public const int PROBE_NOT_AVAILABLE = -10;
        public const int PROBE_IN_USE = -16;


        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(DiagnosticsJ2EENETConfigWindow));
        /// <summary>
        /// This request's copy of the session table; it stays null until ProbesData is first read.
        /// </summary>
        private DataTable _probesData;
        protected ObjectDataSource probes;
        protected UpdatePanel ProbesGridUpdatePanel;
        protected Label lblServerNameConfigurationTitle;
        protected Label lblConfigurationTitle;
        protected Label lblSelect;
        protected RadGrid ProbesGrid;
        protected CheckBox cbFirewallBetweenMediatorController;
        protected CheckBox cbMonitorServerRequests;
        protected LinkButton lnkTroubleshoot;
        protected HelpButton HelpButton1;
        protected Button btnOK;
        protected Button btnCancel;

        protected HiddenField j2eeServer;
        protected HiddenField decPass;
        protected HiddenField usingHttps;
        protected HiddenField IsMiListener;
        protected HiddenField IsActiveJ2EE;
        protected HiddenField IsOverFW;
        protected HiddenField IsMonitorRequests;
        protected HiddenField SessionID;
        #endregion

        private DiagnosticJ2EE Diagnostic
        {
            get
            {
                return LoadTestObject.Diagnostics.J2EENet;
            }
        }

        #region Probles

        /// <summary>
        /// The getter reloads when the session holds no table, a table with errors, or an empty
        /// table, so an empty probe list is fetched again on every request. The setter writes
        /// through to session, and setting null makes the next read reload.
        /// </summary>
        private DataTable ProbesData
        {
            get
            {
                if (_probesData == null)
                {
                    _probesData = HttpContext.Current.Session["ProbesData"] as DataTable;
                    if (_probesData == null || _probesData.HasErrors || _probesData.Rows.Count == 0)
                    {
                        _probesData = LoadProbesData();
                        HttpContext.Current.Session["ProbesData"] = _probesData;
                    }
                }

                return _probesData;
            }
            set
            {
                _probesData = value;
                HttpContext.Current.Session["ProbesData"] = _probesData;
            }
        }

        public DataTable GetProbesData()
        {
            return ProbesData;
        }

        /// <summary>
        /// Builds a fixed nine-column schema with translated captions, then adds one row for each
        /// "row" element that has an oid attribute. Visible is always 0, and status holds
        /// translated text rather than the code. A null document gives an empty table. Any
        /// exception is logged, and the rows added before it are kept.
        /// </summary>
        private DataTable LoadProbesData()
        {
            DataTable dataTable = new DataTable();
            DataColumn nameColumn = dataTable.Columns.Add("Name");
            nameColumn.Caption = Translate("ProbesDataNameColumnCaption");
            dataTable.Columns.Add("oid").Caption = Translate("ProbesDataOidColumnCaption");
            dataTable.Columns.Add("Server").Caption = Translate("ProbesDataServerColumnCaption");
            dataTable.Columns.Add("Port", typeof(int)).Caption = Translate("ProbesDataPortColumnCaption");
            dataTable.Columns.Add("DomainName").Caption = Translate("ProbesDataDomainNameColumnCaption");
            dataTable.Columns.Add("status").Caption = Translate("ProbesDataStatusColumnCaption");
            dataTable.Columns.Add("Visible", typeof(int)).Caption = Translate("ProbesDataVisibleColumnCaption");
            dataTable.Columns.Add("isenabled", typeof(int)).Caption = Translate("ProbesDataIsEnabledColumnCaption");
            dataTable.Columns.Add("isofw", typeof(int)).Caption = Translate("ProbesDataIsOfwColumnCaption");

            try
            {
                XmlDocument allUserProbsesDataXmlDoc = LoadTestObject.Diagnostics.J2EENet.GetProbesData();
                if (allUserProbsesDataXmlDoc == null)
                    return dataTable;

                XmlNodeList probesRows = allUserProbsesDataXmlDoc.SelectNodes("//row[@oid]");
                if (probesRows == null)
                    return dataTable;

                foreach (XmlNode probesRowNode in probesRows)
                {
                    DataRow dataRow = dataTable.NewRow();
                    dataRow["Name"] = Helper.GetNodeAttributeValue.Invoke(probesRowNode, "Name");
                    dataRow["oid"] = Helper.GetNodeAttributeValue.Invoke(probesRowNode, "oid");
                    dataRow["Server"] = Helper.GetNodeAttributeValue.Invoke(probesRowNode, "Server");
                    // A non-numeric Port, status, isofw or isenabled value throws here, which ends
                    // the loop through the catch below.
                    dataRow["Port"] = Convert.ToInt32(Helper.GetNodeAttributeValue.Invoke(probesRowNode, "Port"));
                    dataRow["DomainName"] = Helper.GetNodeAttributeValue.Invoke(probesRowNode, "DomainName");
                    dataRow["status"] = TranslateStatusCode(Convert.ToInt32(Helper.GetNodeAttributeValue.Invoke(probesRowNode, "status")));
                    dataRow["Visible"] = 0;
                    dataRow["isofw"] = Convert.ToInt32(Helper.GetNodeAttributeValue.Invoke(probesRowNode, "isofw"));
                    dataRow["isenabled"] =
                                            Convert.ToInt32(Helper.GetNodeAttributeValue.Invoke(probesRowNode, "isenabled"));

                    dataTable.Rows.Add(dataRow);

                }
            }
            catch (Exception exp)
            {
                _logger.Error(String.Format("failed GetProbesData(), {0}", exp.Message), exp);
            }

            return dataTable;
        }

        /// <summary>
        /// Codes not listed fall back to the not-available text; for example, a code of 5 shows the
        /// same text as -10.
        /// </summary>
        private string TranslateStatusCode(int statusCode)
        {
            switch (statusCode)
            {
                case PROBE_AVAILABLE:
                    return Translate("PROBE_AVAILABLE");
                case PROBE_NOT_AVAILABLE:
                    return Translate("PROBE_NOT_AVAILABLE");
                case PROBE_IN_USE:
                    return Translate("PROBE_IN_USE");
            }

            return Translate("PROBE_NOT_AVAILABLE");
        }

        /// <summary>
        /// Sets isenabled on every row from the matching row in the given XML; rows with no match
        /// become 0. Null or empty XML leaves the table unchanged. The null XmlResolver stops the
        /// document from resolving external resources.
        /// </summary>
        private void UpdateEnabledProbes(string specificDgsXml, DataTable dataTable)
        {
            if (string.IsNullOrEmpty(specificDgsXml))
                return;

            XmlDocument specificDgsXmlDoc = new XmlDocument();
            specificDgsXmlDoc.XmlResolver = null;
            specificDgsXmlDoc.LoadXml(specificDgsXml);
            XmlNodeList xmlNodeList = specificDgsXmlDoc.SelectNodes("//row[@oid]");

            foreach (DataRow dataRow in dataTable.Rows)
            {
                string oid = (string)dataRow["oid"];
                dataRow["isenabled"] = Convert.ToInt32(IsProbeEnabled(xmlNodeList, oid));
            }
        }

        /// <summary>
        /// Returns the isenabled text of the first row with the same oid and a non-empty isenabled.
        /// A matching row with an empty isenabled is skipped and the search goes on. No match
        /// returns "0".
        /// </summary>
        private string IsProbeEnabled(XmlNodeList nodeList, string oid)
        {
            foreach (XmlNode xmlNode in nodeList)
            {
                XmlAttribute oidAttribute = xmlNode.Attributes["oid"];
                if ((oidAttribute != null) && (!string.IsNullOrEmpty(oidAttribute.Value)) &&
                    oidAttribute.Value.Equals(oid))
                {

                    XmlAttribute isEnabledAttribute = xmlNode.Attributes["isenabled"];
                    if ((isEnabledAttribute != null) && (!string.IsNullOrEmpty(isEnabledAttribute.Value)))
                    {
                        return isEnabledAttribute.Value;
                    }
                }

            }

            return "0";
        }

        #endregion

        #region Event handlers
        protected void Page_Init(object sender, EventArgs e)
        {
            // Runs before Page_Load, so any table left from an earlier dialog in this session is
            // dropped before anything reads ProbesData.
            if (!Page.IsPostBack)
                ProbesData = null;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "Diagnostics.aspx.js", ResolveUrl("~/ManageLoadTest/Diagnostics.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DiagnosticsJ2EENETConfigWindow.aspx.js", ResolveUrl("~/ManageLoadTest/DiagnosticsJ2EENETConfigWindow.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DiagnosticsShowTableFromXML.js", ResolveUrl("~/ManageLoadTest/DiagnosticsShowTableFromXML.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DiagnosticsUi.js", ResolveUrl("~/ManageLoadTest/DiagnosticsUi.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "HTTPFunctionsLib.js", ResolveUrl("~/ManageLoadTest/DiagnosticsJS/HTTPFunctionsLib.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "XmlHelperFunc.js", ResolveUrl("~/ManageLoadTest/DiagnosticsJS/XmlHelperFunc.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "Base64.js", ResolveUrl("~/ManageLoadTest/DiagnosticsJS/Base64.js"));

            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid));

            if (!Page.IsPostBack)
            {
                UpdateUI();

                cbFirewallBetweenMediatorController.Attributes["onclick"] = "setOverFwCheckBox(this);";
                cbMonitorServerRequests.Attributes["onclick"] = "EnableClicked(this,'IsMonitorRequests');";

                lnkTroubleshoot.Attributes["onclick"] = "openJ2eeSystemHealth();";
            }
        }

        /// <summary>
        /// Any nonzero value counts as checked; Convert.ToInt32 accepts both the int column value
        /// and its string form.
        /// </summary>
        protected bool GetChecked(object c)
        {
            return Convert.ToInt32(c) == 0 ? false : true;
        }

        protected bool GetAllChecked()
        {
            // True only when there is at least one probe and none has isenabled 0; an empty table
            // gives false.
            return (ProbesData.Rows.Count > 0 && ProbesData.Select("isenabled=0").Length == 0);
        }

        protected void ChkAllProbes_CheckedChanged(object sender, EventArgs e)
        {
            if (!(sender is CheckBox))
                return;

            var cb = sender as CheckBox;
            // These rows belong to the table held in session, so later postbacks and btnOK_Click
            // see the change.
            foreach (DataRow row in ProbesData.Rows)
            {
                row["isenabled"] = (cb.Checked ? 1 : 0);
            }

            ProbesGrid.DataBind();
        }

        protected void ChkProbe_CheckedChanged(object sender, EventArgs e)
        {
            if (!(sender is CheckBox))
                return;

            var cb = sender as CheckBox;

            // The checkbox carries its probe id in an "oid" attribute, and the filter selects the
            // rows with that oid.
            DataRow[] selectedRows = ProbesData.Select(string.Format("oid='{0}'", cb.Attributes["oid"]));
            foreach (DataRow row in selectedRows)
            {
                row["isenabled"] = (cb.Checked ? 1 : 0);
            }


            ProbesGrid.DataBind();
        }

        /// <summary>
        /// Sorting and paging only rebind the grid; the data comes from the cached table, not from
        /// a new fetch.
        /// </summary>
        protected void ProbesGrid_OnSortCommand(object source, GridSortCommandEventArgs e)
        {
            ProbesGrid.DataBind();
        }

        protected void ProbesGrid_PageIndexChanged(object sender, EventArgs e)
        {
            ProbesGrid.DataBind();
        }

        /// <summary>
        /// Copies the diagnostics flags into the checkboxes and into hidden fields for the client
        /// scripts. IsActiveJ2EE holds "checked" or an empty string.
        /// </summary>
        private void UpdateUI()
        {
            cbFirewallBetweenMediatorController.Checked = LoadTestObject.Diagnostics.IsOverFw;
            cbMonitorServerRequests.Checked = LoadTestObject.Diagnostics.IsMonitorServerRequestEnabled;

            IsMiListener.Value = LoadTestObject.Diagnostics.IsMIListener.ToString();
            IsActiveJ2EE.Value = Diagnostic.IsActive ? "checked" : "";
            IsOverFW.Value = LoadTestObject.Diagnostics.IsOverFw.ToString();
            IsMonitorRequests.Value = LoadTestObject.Diagnostics.IsMonitorServerRequestEnabled.ToString();
            SessionID.Value = LoadTestObject.LT.ID.ToString();

            if (Diagnostic.Server.HasValue)
            {
                // Username and password are joined as "user:pass" and Base64-encoded from UTF-8
                // bytes. For server "srv" on port 8080, the field becomes "srv:8080:" followed by
                // that text. With no server set, j2eeServer and usingHttps keep their default
                // values.
                string pass = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Diagnostic.Server.Value.Username + ":" + Diagnostic.Server.Value.Password));
                j2eeServer.Value = Diagnostic.Server.Value.Name + ":" + Diagnostic.Server.Value.Port + ":" + pass;
                usingHttps.Value = LoadTestObject.Diagnostics.J2EENet.IsUsingHttps ? "1" : "0";
            }
        }

        /// <summary>
        /// Writes each row as a "row" element under "Data", with one attribute per column made with
        /// ToString. This is the same row/oid/isenabled shape that LoadProbesData and
        /// IsProbeEnabled read.
        /// </summary>
        private string GetJ2EEProbesSelection()
        {
            using (TextWriter stringWriter = new StringWriter())
            {
                using (XmlWriter xmlWriter = new XmlTextWriter(stringWriter))
                {
                    xmlWriter.WriteStartElement("Data");
                    foreach (DataRow row in ProbesData.Rows)
                    {
                        xmlWriter.WriteStartElement("row");
                        foreach (DataColumn column in ProbesData.Columns)
                        {
                            xmlWriter.WriteAttributeString(column.ColumnName, row[column.Ordinal].ToString());
                        }
                        xmlWriter.WriteEndElement();
                    }
                    xmlWriter.WriteEndElement();

                    return stringWriter.ToString();
                }
            }
        }


        /// <summary>
        /// Saves only when J2EE diagnostics are active; otherwise nothing is stored, but the client
        /// submit script still runs.
        /// </summary>
        protected void btnOK_Click(object sender, EventArgs e)
        {
            if (Diagnostic.IsActive)
            {
                Diagnostic.SpecificDgsXml = GetJ2EEProbesSelection();
                LoadTestObject.Diagnostics.IsOverFw = cbFirewallBetweenMediatorController.Checked;
                LoadTestObject.Diagnostics.IsMonitorServerRequestEnabled = cbMonitorServerRequests.Checked;
            }

            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Guid.NewGuid().ToString(), "J2eeWinSubmit();", true);
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Guid.NewGuid().ToString(), "GetRadWindow().Close();", true);
        }
        #endregion
    }
}
