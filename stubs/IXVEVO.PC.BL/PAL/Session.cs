// Stand-in for what the production-analysis pages ask of the server's session presenter and run cache beyond their own data: the dashboard's sizes, a test by id, the operations report, and the run context and cache of a run the report follows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ionic.Zip;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.Web.Model.Api;

namespace IXVEVO.PC.Web.Presentation.Api
{
    public partial interface IDashboardPresenter
    {
        /// <summary>Pixels a grid row takes.</summary>
        int GridRowHeight { get; }
    }

    public partial interface IReportsPresenter
    {
        /// <summary>Writes the project's operations report (its runs) as a workbook; the file's path.</summary>
        string DownloadOperationsData(string sessionId);
    }

    public partial interface IPresenter
    {
        int ClientHeight { get; set; }
        /// <summary>The presenter's own list is the selected run's results (its data-set list is GetPALDataSetPresenter's).</summary>
        new IList<IResult> Get();
        IReportsPresenter GetReportsPresenter();
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class Presenter : Api.IReportsPresenter
    {
        private const int DefaultClientHeight = 800;

        /// <summary>
        /// The dashboard's size (IDashboardPresenter) is 0 until its browser reports it; the production-analysis pages'
        /// height is a common screen's until then (their splitters subtract from it).
        /// </summary>
        int Api.IPresenter.ClientHeight
        {
            get { return ClientHeight > 0 ? ClientHeight : DefaultClientHeight; }
            set { ClientHeight = value; }
        }

        public int GridRowHeight
        {
            get { return 30; }
        }

        public Api.IReportsPresenter GetReportsPresenter()
        {
            return this;
        }

        /// <summary>A one-sheet workbook (Office Open XML) with a row for each cloud operation of the report's time frame, projects and accounts.</summary>
        public string DownloadOperationsData(string sessionId)
        {
            var filter = new BL.Cloud.Filter();
            BL.Cloud.Filter.AddDateRange(filter.Query, "date", StartTimeFrame, EndTimeFrame);
            BL.Cloud.Filter.AddMultiQuery(filter.Query, "prj-uid", ProjectsIds);
            BL.Cloud.Filter.AddMultiQuery(filter.Query, "caa-id", CloudAccountsIds);
            var operations = new BL.Cloud.CloudAuditBL().GetOperations(filter);
            Func<string, string> cell = v => "<c t=\"inlineStr\"><is><t>" + System.Security.SecurityElement.Escape(v ?? "") + "</t></is></c>";
            var rows = new[] { "<row>" + cell("ID") + cell("Date") + cell("Operation") + cell("Project") + cell("Cloud account") + cell("User") + cell("Requested") + cell("Succeeded") + "</row>" }
                .Concat(operations.Select(o => "<row>" + cell(o.ID.ToString()) + cell(o.Date.ToString("yyyy-MM-dd HH:mm")) + cell(o.Operation) + cell(o.ProjectName) + cell(o.AccountName)
                    + cell(o.UserName) + cell(o.AmountRequested.ToString()) + cell(o.AmountSucceeded.ToString()) + "</row>"));
            var folder = DownloadManager.GetSessionLocalPath(sessionId);
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, "operationsReport.xlsx");
            using (var zip = new ZipFile())
            {
                zip.AddEntry("[Content_Types].xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>", new System.Text.UTF8Encoding(false));
                zip.AddEntry("_rels/.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>", new System.Text.UTF8Encoding(false));
                zip.AddEntry("xl/workbook.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Operations\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>", new System.Text.UTF8Encoding(false));
                zip.AddEntry("xl/_rels/workbook.xml.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>", new System.Text.UTF8Encoding(false));
                zip.AddEntry("xl/worksheets/sheet1.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>" + string.Concat(rows) + "</sheetData></worksheet>", new System.Text.UTF8Encoding(false));
                zip.Save(path);
            }
            return path;
        }
    }

}

namespace IXVEVO.PC.LTEM
{
    public partial class RunCacheManager
    {
        /// <summary>The running test's cache (no topology: 0), or null when the run is not running.</summary>
        public LT.Model.Execution.RunCache GetRunCache(LT.Model.Execution.RunContext context)
        {
            var run = context == null ? null : RunData.Find(context.Id);
            return run == null || run.State != "Running" ? null : new LT.Model.Execution.RunCache { ControllerName = run.Controller, LoadtestId = run.TestId };
        }
    }
}


namespace IXVEVO.PC.BL.StandIn
{
    public partial class PalSeed
    {
        public List<Trending.Business.ReportManagement.Report> TrendReports = new List<Trending.Business.ReportManagement.Report>();
    }
}

namespace IXVEVO.PC.Trending.Business.ReportManagement
{
    /// <summary>A trend report.</summary>
    public partial class Report
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Owner { get; set; }
        public DateTime LastModified { get; set; }
    }

    /// <summary>The project's trend reports (Seed/pal.json, "TrendReports").</summary>
    public static partial class ReportsManager
    {
        public static IEnumerable<Report> GetReports()
        {
            lock (StandInData.Sync)
                return PalData.Data.TrendReports.ToList();
        }
    }
}
