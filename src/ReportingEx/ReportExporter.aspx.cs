/*
 * Exports a configured report group as a downloadable PDF or Excel file. During init, the
 * request's name picks a report-group element from the report definitions, the format defaults to
 * pdf, and a pipe-delimited filter string is parsed. Clicking OK then limits the filter to the
 * current project unless it is the lab project. It builds a composite report definition from the
 * group, prepares and renders it with a LocalReport, and writes the bytes as an attachment. Every
 * later step reads the fields set in OnInit, so init must succeed before the click handler runs.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using IXVEVO.PC.Services.ReportingEx;
using Microsoft.Reporting.WebForms;
using System.Configuration;
using IXVEVO.PC.BL.Projects;
using System.Globalization;
using IXVEVO.PC.BL;

namespace IXVEVO.PC.Web.UI.UserSite.ReportingEx
{
    public class ReportExporter : PageBase
    {
        /// <summary>
        /// Name, group configuration, lower-case export format and filter values are set in OnInit;
        /// the filter values are also changed by the project filter before rendering.
        /// </summary>
        private string _name;
        private XmlElement _config;
        private string _exportFormat;
        private NameValueCollection _filterData;

        protected Label lblTitle;
        protected Button btnOK;
        protected Button btnCancel;
 
        protected void btnOK_Click(object sender, EventArgs e)
        {
            // Outside the lab project, the export is limited to the current project before the
            // filter object is built.
            if (!IsRunningFromLabProject)
            {
                FilterDataByProject();
            }

            // Build report definition
            IReport report = ReportsManager.Instance.CreateCompositeReport(BuildCompositeReportDefinition());

            // Populate report context
            ReportGenerationContext context = new ReportGenerationContext();
            PopulateReportContext(context);

            // Prepare report for rendering
            LocalReport localReport  = new LocalReport();

            // The filter collection becomes a filter object only here, so the project override
            // above must already have run.
            report.PrepareReportForRendering(localReport, ReportUIHelper.BuildReportFilterObject(_filterData), context, new IReportGenerationObserver[] { new StdReportGenerationObserver() });

            // Render report

            string mimeType, encoding, extension;
            Warning[] warnings;
            string[] streamIds;
            // The renderer gets the upper-case format, e.g. "PDF" or "EXCEL", while device info
            // uses the lower-case one; any other format throws in GetRendererDeviceInfo.
            byte[] bytes = localReport.Render(_exportFormat.ToUpper(), GetRendererDeviceInfo(_exportFormat), out mimeType, out encoding, out extension, out streamIds, out warnings);

            // Output results
            // Identify report name
            string reportName = XmlUtils.GetOptionalAttribute(_config, "composite-report-filename", "");
            // An empty or absent file name attribute falls back to the title, which must exist.
            if (reportName == "")
            {
                reportName = XmlUtils.GetMandatoryAttribute(_config, "title");
            }
            // Day, abbreviated month and year use the invariant culture, so the file name suffix
            // looks the same under any server culture.
            reportName = string.Format("{0} {1}", reportName, DateTime.Now.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture));

            Response.ClearHeaders();
            Response.CacheControl = this.CacheControlType;
            Response.ContentType = mimeType;
            // Marks the response as a download named after the report, with the renderer's
            // extension.
            Response.AddHeader("content-disposition", string.Format("attachment; filename=\"{0}.{1}\"", reportName, extension));
            Response.BinaryWrite(bytes);
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Identify report to be rendered
            string name = Context.Request["name"];
            // A missing name, or one that matches no report-group, stops the page with an
            // exception; when several groups match, only the first is used.
            if (string.IsNullOrEmpty(name))
            {
                throw new Exception("Report group name is not specified");
            }
            this._config = null;
            foreach (XmlNode group in ReportsManager.Instance.ReportDefinitions.SelectNodes("report-group"))
            {
                XmlElement groupElement = group as XmlElement;
                if (groupElement != null && groupElement.GetAttribute("name") == name)
                {
                    this._config = groupElement;
                    break;
                }
            }
            if (this._config == null)
            {
                throw new Exception(string.Format("Report group with name \"{0}\" is not defined", name));
            }
            this._name = name;

            // Identify export format
            this._exportFormat = Context.Request["format"];
            if (string.IsNullOrEmpty(_exportFormat))
            {
                this._exportFormat = "pdf";
            }
            // Lower-casing lets the device info switch and the format-suffixed config attribute
            // names match whatever casing the request used.
            this._exportFormat = this._exportFormat.ToLower();

            // Initialize filters
            this._filterData = new NameValueCollection();
            // The name variable is reused here to hold the raw filter string.
            name = Context.Request["filter"];
            if (! string.IsNullOrEmpty(name))
            {
                PopulateFilterFromString(name);
            }
        }

        private XmlElement BuildCompositeReportDefinition()
        {
            // The template comes from an attribute suffixed with the format, e.g.
            // composite-report-template.pdf; if it is absent the default for pdf is
            // "StdpdfReportTemplate", because the format is already lower case.
            string rptTemplate = XmlUtils.GetOptionalAttribute(_config, string.Format("composite-report-template.{0}", _exportFormat.ToLower()), string.Format("Std{0}ReportTemplate", _exportFormat));
            XmlNodeList reportDefinitions = _config.SelectNodes("reports/report[@name]");
            XmlDocument doc = new XmlDocument();
            // The new document holds only the composite root. It later gets the title, a
            // description copied from the group (empty if there is none), one sub-report per named
            // report, and the filter path.
            doc.LoadXml(string.Format("<composite-report name=\"{0}\" report-template=\"{1}\"/>", _name, rptTemplate));

            string _title = _config.GetAttribute("title");
            if (!string.IsNullOrEmpty(_title))
            {
                doc.DocumentElement.SetAttribute("title", _title);
            }

            XmlElement cfgDescription = (XmlElement)_config.SelectSingleNode("description");
           _title = (cfgDescription == null ? "" : cfgDescription.InnerText);
            cfgDescription = doc.CreateElement("description");
            cfgDescription.InnerText = _title;
            doc.DocumentElement.AppendChild(cfgDescription);

            // Prepare root report configuration
            foreach (XmlElement defn in reportDefinitions)
            {
                // Create sub report element
                XmlElement subReport = doc.CreateElement("sub-report");
                // Only report elements that have a name attribute were selected, and only that
                // name is copied to each sub-report.
                subReport.SetAttribute("name", defn.GetAttribute("name"));
                doc.DocumentElement.AppendChild(subReport);
            }

            // Configure filter
            string filterPath = string.Empty;
            XmlElement cfgFilter = (XmlElement)_config.SelectSingleNode("filter");
            if (cfgFilter != null)
            {
                // The filter path is chosen per format, e.g. attribute path.excel for Excel; a
                // missing filter element or attribute leads to the exception below.
                filterPath = cfgFilter.GetAttribute("path." + _exportFormat);
            }
            if (string.IsNullOrEmpty(filterPath))
            {
                throw new Exception("Filter RDLC file not specified.");
            }
            doc.DocumentElement.SetAttribute("filter-path", filterPath);

            return (XmlElement)doc.DocumentElement;
        }

        private void PopulateFilterFromString(string s)
        {
            // Items are "field=value" pairs separated by '|'. The value is everything after the
            // first '=', and items with no '=' or an empty field name are skipped. For example
            // "projects=5|state=a=b|=x|y" gives projects=5 and state=a=b. A repeated field keeps
            // its last value.
            string[] list = s.Split('|');
            foreach (string item in list)
            {
                int pos = item.IndexOf('=');
                if (pos > 0)
                {
                    string fldName = item.Substring(0, pos);
                    string fldData = item.Substring(pos + 1);

                    _filterData[fldName] = fldData;
                }
            }
        }

        private void PopulateReportContext(ReportGenerationContext target)
        {
            target["CreatedBy"] = CurrentUserName;
            target["isRemove#"] = true; //  Root Report property to disable titles of sub-reports while preparing Root Report.
        }

        private string GetRendererDeviceInfo(string exportType)
        {
            // Only pdf and excel have device info; PDF pages are letter size with half-inch
            // margins.
            switch (exportType)
            {
                case "pdf":
                    // https://msdn.microsoft.com/en-us/library/ms155397.aspx
                    return "<DeviceInfo>"
                               + "  <PageWidth>8.5in</PageWidth>"
                               + "  <PageHeight>11in</PageHeight>"
                               + "  <MarginTop>0.5in</MarginTop>"
                               + "  <MarginLeft>0.5in</MarginLeft>"
                               + "  <MarginRight>0.5in</MarginRight>"
                               + "  <MarginBottom>0.5in</MarginBottom>"
                               + "</DeviceInfo>";
                case "excel":
                    // https://msdn.microsoft.com/en-us/library/ms155398.aspx
                    return "<DeviceInfo><OutputFormat>EXCEL</OutputFormat></DeviceInfo>";
                default:
                    throw new Exception(string.Format("Unknown export type specified: \"{0}\"", exportType));
            }
        }

        /// <summary>
        /// Check whether the current project is the lab project.
        /// </summary>
        private bool IsRunningFromLabProject
        {
            get
            {
                // The comparison is an exact, case-sensitive match on the project name.
                return CurrentProjectName == "LAB_PROJECT";
            }
        }

        private void FilterDataByProject()
        {
            if (!IsRunningFromLabProject)
            {
                IProject project = BLRegistry.Resolve<IProjectBL>().GetCurrent();
                // The indexer replaces any "projects" value from the request filter with the
                // current project id.
                _filterData["projects"] = project.ID.ToString();
            }
        }
        private string Domain
        {
            get
            {
                // Uses the current domain only when the multi-lab setting is on; otherwise it
                // returns the fixed "DEFAULT".
                if (IsMultiLabProject)
                {
                    return CurrentDomainName;
                }
                return "DEFAULT";
            }
        }

        public bool IsMultiLabProject
        {
            get
            {
                bool isMultiLabProject = false;
                // A missing or unparsable setting leaves the flag false.
                bool.TryParse(ConfigurationManager.AppSettings["IsMultiLabProject"], out isMultiLabProject);
                return isMultiLabProject;
            }
        }
    }
}
