/*
 * Hosts a report-group screen. It loads the group definition named by the "name" query parameter
 * and restores the filter that ReportBodyViewer saved, or the group's defaults. It inserts the
 * filter user control named in the definition and hands it that filter. The group's reports and
 * toolbar, the filter and the last selected report are written into literals as JavaScript for the
 * client. LoadScreenDefinition must run first because everything after it reads _screenConfig,
 * _screenName and _filterData. Export buttons are switched off for unauthorized users.
 */
using System;
using System.Linq;
using System.Web.UI;
using System.Collections.Specialized;
using IXVEVO.PC.Services.ReportingEx;
using System.Xml;
using IXVEVO.PC.API.Common;
using IXVEVO.PC.BL.Api;
using System.Web;
using IXVEVO.PC.Web.UI.Personalization;
using System.Web.UI.WebControls;
using System.Text;
using Telerik;
using Telerik.Web.UI;
using IXVEVO.PC.Platform.Common;

namespace IXVEVO.PC.Web.UI.UserSite
{
    public class ReportPageEx : IXVEVO.PC.Web.Presentation.Common.iPCPersistPage
    {
        protected override Aspects PageAspect { get { return Aspects.Polling; } }
        protected override bool IsGlobalAspect { get { return false; } }

        private string _screenName;
        private string _helpId;
        private XmlElement _screenConfig;
        private NameValueCollection _filterData;
        private IReportFilterUserControl _filterUI;

        protected System.Web.UI.WebControls.Literal strScreenConfig;
        protected System.Web.UI.WebControls.Literal strFilterJSON;
        protected System.Web.UI.WebControls.Literal strSelectedReport;
        protected System.Web.UI.UpdateProgress updateProgress;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divReport;
        protected System.Web.UI.WebControls.Label lblReportTitle;
        protected System.Web.UI.WebControls.Label lblReportDescr;
        protected System.Web.UI.WebControls.ImageButton btnExportPDF;
        protected System.Web.UI.WebControls.ImageButton btnExportExcel;
        protected System.Web.UI.WebControls.ImageButton Button1;
        protected System.Web.UI.WebControls.Label lblFilterModified;
        protected System.Web.UI.WebControls.Label LabelFilter;
        protected System.Web.UI.HtmlControls.HtmlTableCell filterUIPlace;
        protected System.Web.UI.WebControls.Label Label11;
        protected System.Web.UI.WebControls.Label lblGeneratedLabel;
        protected System.Web.UI.WebControls.Label LabelTitle;
        protected System.Web.UI.WebControls.Label lblPage;
        protected System.Web.UI.WebControls.Label lblPageOf;
        protected Telerik.Web.UI.RadWindowManager RadWindowManager1;

        /// <summary>
        /// Being virtual, a derived page can replace how the definition is located. An unknown name
        /// throws before any field is set.
        /// </summary>
        protected virtual void LoadScreenDefinition(string name)
        {
            _screenConfig = (XmlElement)ReportsManager.Instance.ReportDefinitions.SelectSingleNode(String.Format("report-group[@name='{0}']", name));
            if (_screenConfig == null)
                throw new Exception(String.Format("Report-group \"{0}\" is not defined", name));
            _screenName = name;
            // A missing "help" attribute leaves _helpId null, which AppendFormat later writes as
            // an empty string.
            _helpId = XmlUtils.GetOptionalAttribute(_screenConfig, "help", null);
            _filterData = new NameValueCollection();
            // let's see - maybe there is a persisted filter for this screen
            string key = XmlUtils.SelectOptionalAttribute(_screenConfig, "filter", "key", "std");
            // A saved filter replaces the defaults entirely; the two are never merged. Defaults
            // apply only when nothing, or an empty string, was saved.
            string persistedFilter = UserSettings.GetAspectValue(Aspects.Polling, "repfilter_" + key);
            if (!String.IsNullOrEmpty(persistedFilter))
                PopulateFilterFromString(persistedFilter);
            else
                PopulateFilterWithDefaults();
        }

        protected string ScreenSettingsPrefix { get { return String.Format("report_{0}_", _screenName); } }

        protected void Page_Load(object sender, EventArgs e)
        {
            base.EnableSessionKeepAlive();
            // verify page parameters & load screen definition
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterStylesheetLink(this, "PopupMenus.css", ResolveUrl("~/ReportingEx/Scripts/PopupMenus.css"),true);
            PageHeaderManager.RegisterStylesheetLink(this, "ReportPageEx.css", ResolveUrl("~/ReportingEx/ReportPageEx.css"), true);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this,typeof(Telerik.Web.UI.RadComboBox));
            // A missing or empty name aborts the page with an exception.
            string name = Context.Request.QueryString["name"];
            if (String.IsNullOrEmpty(name))
                throw new Exception("\"report-group\" 'name' parameter is not passed through URL");
            LoadScreenDefinition(name);

            // render filter panel
            string filterUIControl = XmlUtils.GetMandatoryAttribute(XmlUtils.SelectMandatoryElement(_screenConfig, "filter"), "control");
            _filterUI = (IReportFilterUserControl)LoadControl(filterUIControl);
            // Adding the control to the page tree brings it through its init stage
            // (StdReportFilter fills its project list there). This happens before SetFilter and
            // CheckProjectsByUserSelection act on it.
            filterUIPlace.Controls.Add((Control)_filterUI);
            _filterUI.SetFilter(_filterData);
            // Must follow SetFilter, which fills the hidden list of saved project selections that
            // this call compares against.
            _filterUI.CheckProjectsByUserSelection();
            // render title & description
            lblReportTitle.Text = Translate(XmlUtils.GetMandatoryAttribute(_screenConfig, "title"));
            lblReportDescr.Text = Translate(XmlUtils.SelectMandatoryElement(_screenConfig, "description").InnerText.Trim());
            // render the config & filter into Javascript
            strScreenConfig.Text = BuildConfigJSON();
            strFilterJSON.Text = BuildFilterJSON();
            // Null becomes "", then the value is escaped for a JavaScript string.
            strSelectedReport.Text = HttpUtility.JavaScriptStringEncode(UserSettings.GetAspectValue(Aspects.Polling, ScreenSettingsPrefix + "selected") ?? "");
            LabelFilter.Style["display"] = "none";
            if (!Presenter.GetReportsPresenter().Permissions.IsAutorized)
            {
                btnExportPDF.Enabled = false;
                btnExportExcel.Enabled = false;
                btnExportPDF.ImageUrl = "~/Images/HPX/pdf_export_blue_disabled.png";
                btnExportExcel.ImageUrl = "~/Images/HPX/excel_export_blue_disabled.png";
                btnExportPDF.ToolTip = Translate("NotAuthorized");
                btnExportExcel.ToolTip = Translate("NotAuthorized");
            }
        }

        private bool IsRunningFromLabProject
        {
            get { return (CurrentProjectName == "LAB_PROJECT"); }
        }

        /// <summary>
        /// Prefers the translation of the report name and falls back to the given title when the
        /// translation is empty. Translate is called twice on that path.
        /// </summary>
        private string GetReportTitle(string reportName, string title)
        {
            if (string.IsNullOrEmpty(Translate(reportName)))
                return title; 
            else
                return Translate(reportName);
        }

        /// <summary>
        /// Returns null only for a null title; otherwise it returns the "&lt;name&gt;_short"
        /// translation, whatever the title is. An empty result is later replaced by the full title.
        /// </summary>
        private string GetReportShortTitle(string reportName, string title)
        {
            if (title == null)
                return null;
            return Translate(reportName + "_short");
        }

        /// <summary>
        /// Builds a JavaScript object literal with unquoted keys, e.g. {name: "grp",helpId:
        /// "",reports:[{name: "r1", title: "Short", descr: "Full"}],toolbarReports:[{name: "r1"}]}.
        /// In each report entry, title holds the short title and descr the full title.
        /// </summary>
        private string BuildConfigJSON()
        {
            StringBuilder o = new StringBuilder();
            o.Append("{");
            o.AppendFormat("name: \"{0}\"", HttpUtility.JavaScriptStringEncode(_screenName));
            o.AppendFormat(",helpId: \"{0}\"", _helpId);
            o.Append(",reports:[");
            // Only report elements that carry a name attribute are listed here.
            XmlElement[] reportDefs = XmlUtils.SelectElements(_screenConfig, "reports/report[@name]", false);
            bool referenceExists = false;
            foreach (XmlElement reportDef in reportDefs)
            {
                string name = XmlUtils.GetMandatoryAttribute(reportDef, "name");
                IReport report = ReportsManager.Instance.GetReport(name);
                string title = XmlUtils.GetOptionalAttribute(reportDef, "title", null);
                string shortTitle = XmlUtils.GetOptionalAttribute(reportDef, "short-title", null);

                // A name unknown to ReportsManager keeps only its XML titles, and a null title is
                // written as an empty string.
                if (report != null)
                {
                    if (title == null)
                        title = IsRunningFromLabProject ? report.Title : GetReportTitle(name, report.Title);
                    if (shortTitle == null)
                        shortTitle = IsRunningFromLabProject ? report.ShortTitle : GetReportShortTitle(name, report.ShortTitle);
                }
                if (String.IsNullOrEmpty(shortTitle))
                    shortTitle = title;

                // A comma goes before every entry except the first.
                if (referenceExists)
                    o.Append(',');
                referenceExists = true;
                o.AppendFormat("{{name: \"{0}\", title: \"{1}\", descr: \"{2}\"}}", name, shortTitle, title);
            }
            o.Append("],toolbarReports:[");
            // include all <report> and <menu> definitions from 'reports' node into the JSON
            XmlElement reports = XmlUtils.SelectMandatoryElement(_screenConfig, "reports");
            referenceExists = false;
            // Walks every child of "reports" in document order. Only report and menu elements are
            // allowed, and any other element aborts the page.
            foreach (XmlElement ui in XmlUtils.SelectElements(reports, "*", false))
            {
                if (referenceExists)
                    o.Append(',');
                referenceExists = true;
                if (ui.Name == "report")
                {
                    o.AppendFormat("{{name: \"{0}\"}}", ui.GetAttribute("name"));
                }
                else if (ui.Name == "menu")
                {
                    // The menu image path is turned into a client URL, so "~/..." paths resolve
                    // relative to this page.
                    o.AppendFormat("{{title: \"{0}\", img: \"{1}\", reports: [", XmlUtils.GetMandatoryAttribute(ui, "title"), ResolveClientUrl(XmlUtils.GetMandatoryAttribute(ui, "img")));
                    bool menuRefExists = false;
                    foreach (XmlElement li in XmlUtils.SelectElements(ui, "report", false))
                    {
                        if (menuRefExists)
                            o.Append(',');
                        menuRefExists = true;
                        o.AppendFormat("{{name: \"{0}\"}}", li.GetAttribute("name"));
                    }
                    o.Append("]}");
                }
                else
                    throw new Exception(String.Format("Unknown element \"{0}\" in 'reports' definition", ui.Name));
            }
            o.Append("]");
            o.Append("}");
            return o.ToString();
        }

        /// <summary>
        /// Writes a JSON object with keys and values escaped, in the collection's insertion order,
        /// e.g. {"daterange": "Today","projects": "1,2"}. An empty filter gives "{}".
        /// </summary>
        private string BuildFilterJSON()
        {
            StringBuilder o = new StringBuilder();
            bool listPartExists = false;
            o.Append('{');
            foreach (string k in _filterData.AllKeys)
            {
                if (listPartExists)
                    o.Append(',');
                o.AppendFormat("\"{0}\": \"{1}\"", HttpUtility.JavaScriptStringEncode(k), HttpUtility.JavaScriptStringEncode(_filterData[k]));
                listPartExists = true;
            }
            o.Append('}');
            return o.ToString();
        }

        /// <summary>
        /// Same "key=value|..." parsing as in ReportBodyViewer: it splits at the first '=', skips
        /// pairs without a key, and lets later duplicates win.
        /// </summary>
        private void PopulateFilterFromString(string s)
        {
            foreach (string pair in s.Split('|'))
            {
                int i = pair.IndexOf('=');
                if (i > 0)
                    _filterData[pair.Substring(0, i)] = pair.Substring(i + 1);
            }
        }

        private void PopulateFilterWithDefaults()
        {
            // populate filter form with defaults
            foreach (XmlElement filterField in XmlUtils.SelectElements(XmlUtils.SelectElement(_screenConfig, "filter/default", true), "field", true))
                _filterData[XmlUtils.GetMandatoryAttribute(filterField, "name")] = XmlUtils.GetMandatoryAttribute(filterField, "value");
        }
    }
}
