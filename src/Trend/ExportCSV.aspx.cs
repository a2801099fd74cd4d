/*
 * Builds the comparison table of one web part and sends it to the browser as a CSV attachment. The
 * first load only wires the OK button to reload the top window with download=true added to the
 * URL. On that second request, Page_Load asks DataBase for the table. DataBase reads
 * WebPartObject, which comes from the session and gets its definition from the report by the wId
 * query value, then builds the table once per request. GetCSV and EscapeCsv turn the table into
 * text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using IXVEVO.PC.Trending.Business;
using IXVEVO.PC.Trending.Business.MeasurementManagement;
using IXVEVO.PC.Trending.Presentation;
using IXVEVO.PC.Trending.Presentation.Layout;
using IXVEVO.PC.Trending.Presentation.View;

namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    /// <summary>
    /// Managment of export to CSV file
    /// </summary>
    public partial class ExportCSV : TrendingBase
    {
        /// <summary>
        /// Value types that appear in at least one measurement group, filled by DataBase and handed
        /// to the table builders.
        /// </summary>
        private ICollection<MsrValueType> msrValueTypes;
        /// <summary>
        /// Cached for the rest of the request so the session and report are read only once.
        /// </summary>
        private Trend.WebParts.ComparisonTableWebPart _wpObj;
        private DataTable _dataBase;

        /// <summary>
        /// Page load method.
        /// </summary>
        /// <param name="sender">The control that raised the event.</param>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The URL keeps its query, including wId, and gains download=true, which sends the
            // reloaded page down the export branch; it is JavaScript-string encoded because it
            // sits inside a quoted script literal.
            btnOK.OnClientClick = "top.location='" + HttpUtility.JavaScriptStringEncode(Request.Url + "&download=true") + "';return false;";
            PageHeaderManager.RegisterStylesheetLink(this, "styles.css", ResolveUrl("~/PCWeb/styles.css"), true);
            if (Request["download"] != null)
            {
                // ExportDataTableToCSV ends the response, so no page markup follows the CSV.
                ExportDataTableToCSV(DataBase);
            }
        }

        /// <summary>
        /// A reference to the web part object.
        /// </summary>
        public Trend.WebParts.ComparisonTableWebPart WebPartObject
        {
            get
            {
                string webPartId = Request.QueryString["wId"];
                if (_wpObj == null)
                    _wpObj = Session["LoadActiveWebPart"] as Trend.WebParts.ComparisonTableWebPart;

                // The definition is fetched by the wId query value only when the session object
                // has none yet.
                if (_wpObj.Definition == null)
                    _wpObj.Definition = ReportObject.GetReportWebPart(webPartId);
                return _wpObj;
            }
        }

        /// <summary>
        /// A reference to the data base.
        /// </summary>
        private DataTable DataBase
        {
            get
            {
                if (_dataBase == null)
                {
                    IList<MeasurementDefinition> msrDefinitions = null;
                    if (WebPartObject.Definition != null)
                        msrDefinitions = WebPartObject.Definition.Measurements;

                    // With no definition, or a definition without measurements, a single default
                    // measurement is used.
                    if (msrDefinitions == null)
                    {
                        msrDefinitions = new List<MeasurementDefinition>();
                        msrDefinitions.Add(new MeasurementDefinition("TRT", "Msr1"));
                    }
                    msrValueTypes = new Collection<MsrValueType>();
                    // Value types are added in enum declaration order, each at most once. For
                    // example, groups listing {B} and {A, B}, with A declared before B, give [A,
                    // B].
                    foreach (var msrValueType in Enum.GetNames(typeof(MsrValueType)))
                    {
                        foreach (GroupDefinition group in WebPartObject.Definition.MeasurementGroups)
                        {
                            MsrValueType mvt = (MsrValueType)Enum.Parse(typeof(MsrValueType), msrValueType);
                            if (group.MsrValueTypes.Contains(mvt) && !msrValueTypes.Contains(mvt))
                                msrValueTypes.Add(mvt);
                        }
                    }

                    // LastRun mode builds a table comparing to the base run, and every other mode
                    // builds one comparing to the previous run.
                    if (WebPartMode == ComparisonMode.LastRun)
                    {
                        _dataBase = TableViewManagement.CreateCompareToBaseTable(ReportObject,
                            msrDefinitions,
                            msrValueTypes,
                            WebPartObject.IsColorTrends,
                            WebPartObject.ComparisionDiffMode, false, true);
                    }
                    else
                    {
                        _dataBase = TableViewManagement.CreateCompareToPreviousTable(ReportObject,
                            msrDefinitions,
                            msrValueTypes,
                            WebPartObject.IsColorTrends,
                            WebPartObject.ComparisionDiffMode, false, true);
                    }
                }
                return _dataBase;
            }
        }

        /// <summary>
        /// The mondule of comparison.
        /// </summary>
        private ComparisonMode WebPartMode
        {
            get
            {
                return WebPartObject.ComparisonMode;
            }
        }

        /// <summary>
        /// Downloading the dataTable to CSV file
        /// </summary>
        /// <param name="dt">The DataTable.</param>
        private void ExportDataTableToCSV(DataTable dt)
        {
            Response.Clear();

            Response.ContentType = "text/csv";
            // The part's title becomes the download file name inside double quotes.
            Response.AppendHeader("Content-Disposition", string.Format("attachment;filename=\"{0}.csv\"", WebPartObject.Title));

            Response.Write(GetCSV(dt));
            Response.Flush();
            Response.End();
        }

        /// <summary>
        /// Method for exporting to CSV file.
        /// </summary>
        /// <param name="dt">The data table.</param>
        private static string GetCSV(DataTable dt)
        {
            StringBuilder sb = new StringBuilder();


            // The header row holds the column names, then each data row follows in the same column
            // order, with every line ending in CRLF.
            int iColCount = dt.Columns.Count;

            for (int i = 0; i < iColCount; i++)
            {
                
                // A value holding a comma, quote or line break is quoted, with inner quotes
                // doubled.
                sb.Append(EscapeCsv(dt.Columns[i].ColumnName));
                if (i < iColCount - 1)
                {
                    sb.Append(",");
                }
            }
            sb.Append("\r\n");


            foreach (DataRow dr in dt.Rows)
            {
                for (int i = 0; i < iColCount; i++)
                {
                    // A DBNull cell leaves the field empty, but the comma is still written so
                    // later columns stay aligned.
                    if (!Convert.IsDBNull(dr[i]))
                        sb.Append(EscapeCsv(Convert.ToString(dr[i])));
                    if (i < iColCount - 1)
                    {
                        sb.Append(",");
                    }
                }
                sb.Append("\r\n");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns an empty string for null and otherwise returns the value unchanged unless
        /// quoting is needed.
        /// </summary>
        private static string EscapeCsv(string value)
        {
            if (value == null)
                return string.Empty;
            // For example, a"b,c becomes "a""b,c" because it holds both a quote and a comma.
            if (value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0)
                return "\"" + value.Replace("\"", "\"\"") + "\"";
            return value;
        }
    }
}
