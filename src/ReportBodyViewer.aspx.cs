/*
 * Shows one report from a report group in a ReportViewer and records the user's choices. Page_Load
 * calls LoadReportBody, which reads the screen, report name, filter and optional size from the
 * request and looks up the group and report in ReportsManager. It saves the filter and the
 * selected report into the user's Polling settings, and only for authorized users prepares the
 * viewer's local report from the filter. The filter travels as "key=value|key=value": it is parsed
 * into _filterData and written back with sorted keys. Render rewrites the finished page markup
 * before sending it.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Services.ReportingEx;
using Microsoft.Reporting.WebForms;
using System.Xml;
using System.IO;
using System.Collections.Specialized;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.Web.UI.Personalization;
using IXVEVO.PC.API.Common;
using System.Globalization;
using IXVEVO.PC.Services.ReportingEx.Internal;
using IXVEVO.PC.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite
{
    public class ReportBodyViewer : IXVEVO.PC.Web.Presentation.Common.iPCPersistPage
    {
        protected override Aspects PageAspect { get { return Aspects.Polling; } }
        protected override bool IsGlobalAspect { get { return false; } }

        /// <summary>
        /// Builds per-screen setting keys, e.g. screen "perf" gives "report_perf_". It depends on
        /// _screenName, which is only set inside LoadReportBody.
        /// </summary>
        protected string ScreenSettingsPrefix { get { return String.Format("report_{0}_", _screenName); } }

        private string _screenName;
        private string _reportName;
        /// <summary>
        /// Parsed filter fields, created fresh on each load; FillReportData may overwrite its
        /// "projects" entry.
        /// </summary>
        private NameValueCollection _filterData;
        private XmlElement _screenConfig;

        protected System.Web.UI.HtmlControls.HtmlGenericControl divContent;
        protected Microsoft.Reporting.WebForms.ReportViewer repViewer;
        protected System.Web.UI.WebControls.Label InsufficientLabel;
        protected System.Web.UI.WebControls.Label SetFilterLabel;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divMessage;
        protected System.Web.UI.WebControls.Label lblMessage;
        protected System.Web.UI.WebControls.HiddenField hidHasData;

        protected override void Render(HtmlTextWriter writer)
        {
            // The base output goes into a buffer so the markup can be edited before it reaches the
            // real writer.
            using (StringWriter sw = new StringWriter())
            {
                HtmlTextWriter htw = new HtmlTextWriter(sw);
                base.Render(htw);
                string html = sw.ToString();
                // Appends "&& false" after every copy of this exact HTML-encoded comparison, so
                // that condition in the emitted script can never be true. Markup without that
                // exact text passes through unchanged.
                html = html.Replace("!= &#39;javascript:\\&#39;\\&#39;&#39;", "!= &#39;javascript:\\&#39;\\&#39;&#39; && false");
                writer.Write(html);
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs before the permission check, so settings are saved and undefined screens or
            // reports throw even for unauthorized users. Only the data fill inside LoadReportBody
            // depends on authorization.
            LoadReportBody();
            if (!Presenter.GetReportsPresenter().Permissions.IsAutorized)
            {
                lblMessage.Text = Translate("NotAuthorized");
                divContent.Style["display"] = "none";
                divMessage.Style["display"] = "";
            } 
        }

        private void LoadReportBody()
        {
            _screenName = Request.QueryString["screen"];
            _reportName = Request.QueryString["name"];
            // Picks the report-group element whose name attribute equals the "screen" parameter. A
            // missing or unknown screen ends the request with an exception.
            _screenConfig = (XmlElement)ReportsManager.Instance.ReportDefinitions.SelectSingleNode(String.Format("report-group[@name='{0}']", _screenName));
            if (_screenConfig == null)
                throw new Exception(String.Format("Report screen \"{0}\" is not defined", _screenName));

            _filterData = new NameValueCollection();
            // With no "filter" parameter, _filterData stays empty and an empty string is saved as
            // the filter. ReportPageEx treats an empty saved filter as absent and falls back to
            // defaults.
            string filterString = Request.QueryString["filter"];
            if (!String.IsNullOrEmpty(filterString))
                PopulateFilterFromString(filterString);
            // store the edited filter in user settings
            string key = XmlUtils.SelectOptionalAttribute(_screenConfig, "filter", "key", "std");
            // The key comes from the filter element's "key" attribute and defaults to "std".
            // Groups sharing a key share one saved filter, the same one ReportPageEx reads back.
            UserSettings.SetAspectValue(Aspects.Polling, "repfilter_" + key, SerializeFilter());

            // store the selected report
            UserSettings.SetAspectValue(Aspects.Polling, ScreenSettingsPrefix + "selected", _reportName);

            IReport report = ReportsManager.Instance.GetReport(_reportName);
            if (report == null)
                throw new Exception(String.Format("Report \"{0}\" is not defined", _reportName));

            ReportGenerationContext context = new ReportGenerationContext();

            // The request indexer searches the query string, form, cookies and server variables,
            // not only the URL.
            string width = Context.Request["width"];
            string height = Context.Request["height"];

            if(!string.IsNullOrEmpty(width))
                context["ReportWidth"] = double.Parse(width, System.Globalization.NumberFormatInfo.InvariantInfo);

            if(!string.IsNullOrEmpty(height))
                context["ReportHeight"] = double.Parse(height, System.Globalization.NumberFormatInfo.InvariantInfo);

            context["isShrinkTables"] = false;
            context["isInteractive"] = true;


            if (Presenter.GetReportsPresenter().Permissions.IsAutorized)
            {
                FillReportData(report, context);
            }
            // Convert.ToInt32 on the bool yields "1" or "0" for the client. HasData is read after
            // FillReportData, which does not run for unauthorized users.
            hidHasData.Value = Convert.ToInt32(report.HasData).ToString();
            repViewer.LocalReport.EnableHyperlinks = true;
            // indicate that local report can be rendered
            repViewer.LocalReport.Refresh();
            
        }

        /// <summary>
        /// Splits on '|' and then on the first '=', so "a=b=c" becomes key "a", value "b=c". Pairs
        /// with no '=' or starting with '=' are dropped, and a repeated key keeps its last value.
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



        private void FillReportData(IReport rep, ReportGenerationContext ctx)
        {
            // Outside the lab project, "projects" is forced to the current project's ID, replacing
            // whatever the query string gave. Either way, the client gets an IsLabProject variable
            // registered under the same script key.
            if (!IsRunningFromLabProject) 
            {
                var projectInfo = BLRegistry.Resolve<BL.Projects.IProjectBL>().GetCurrent();
                _filterData["projects"] = projectInfo.ID.ToString();
                ScriptManager.RegisterClientScriptBlock(this.Page, typeof(object), "setLabProjectContext", "var IsLabProject = 0;", true);
            }
            else
                ScriptManager.RegisterClientScriptBlock(this.Page, typeof(object), "setLabProjectContext", "var IsLabProject = 1;", true);
                

            rep.PrepareReportForRendering(repViewer.LocalReport, ReportUIHelper.BuildReportFilterObject(_filterData), ctx, new IReportGenerationObserver[] { new StdReportGenerationObserver() });
        }

        private bool IsRunningFromLabProject
        {
            get { return (CurrentProjectName == "LAB_PROJECT");}
        }

        private string Domain
        {
            get 
            {
                if (IsMultiLabProject)
                    return CurrentDomainName;
                return "DEFAULT";
            }
        }

        public bool IsMultiLabProject
        {
            get 
            {
                bool result;
                // A missing or unparsable setting leaves result false.
                bool.TryParse(System.Configuration.ConfigurationManager.AppSettings["IsMultiLabProject"],out result);
                return result;
            }
        }

        /// <summary>
        /// Keys are sorted so the same filter always serializes the same way, e.g. {b=2, a=1}
        /// becomes "a=1|b=2". An empty filter gives an empty string.
        /// </summary>
        private string SerializeFilter()
        {
            string[] parms = _filterData.AllKeys;
            Array.Sort(parms);
            for (int i = 0; i < parms.Length; i++)
                parms[i] = String.Format("{0}={1}", parms[i], _filterData[parms[i]]);
            return String.Join("|", parms);
        }
    }
}
