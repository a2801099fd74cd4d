// Stand-in for the server's trend-report store: the project's trend reports (Seed/dashboard.json and the production analysis' Seed/pal.json give the first ones), their templates, names and mappings, in memory for the life of the site.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Trending.Business.TabManagment;
using Newtonsoft.Json;

namespace IXVEVO.PC.Trending.Business.ReportManagement
{
    public partial class Report
    {
        public Report()
        {
            Tabs = new List<Tab>();
            DateCreated = DateTime.Now;
            LastModified = DateCreated;
        }

        public DateTime DateCreated { get; set; }
        public string LastModifiedByUserName { get; set; }
        public string Project { get; set; }
        public List<Tab> Tabs { get; set; }

        /// <summary>The browser area the report page has (set by the page that opens the report).</summary>
        public int ClientWidth { get; set; }
        public int ClientHeight { get; set; }
        /// <summary>True until the report page has placed the report's views once.</summary>
        public bool IsNewReport { get; set; }
        public bool IsMigratedReport { get; set; }
        public void UpdateLastModified(string userName)
        {
            LastModified = DateTime.Now;
            LastModifiedByUserName = userName;
            ReportsManager.Touch(ID, LastModified, userName);
        }
    }

    /// <summary>The trend reports and templates of the server; each caller gets its own copy of a report.</summary>
    public static partial class ReportsManager
    {
        /// <summary>
        /// The reports live in the production analysis' list (its GetReports), which takes in the dashboard's
        /// records (Seed/dashboard.json) when it is read; each report keeps a dashboard record, so the dashboard
        /// lists them all, and a report whose record the dashboard removed is gone.
        /// </summary>
        internal static List<Report> Store
        {
            get
            {
                var reports = PalData.Data.TrendReports;
                var records = StandInData.Get<DashboardSeed>("dashboard").TrendReports;
                reports.RemoveAll(p => records.All(r => r.Id != p.ID));
                return reports;
            }
        }

        internal static Report Find(int id)
        {
            return Store.FirstOrDefault(r => r.ID == id);
        }

        internal static void Touch(int id, DateTime when, string userName)
        {
            lock (StandInData.Sync)
            {
                var report = Find(id);
                if (report != null)
                {
                    report.LastModified = when;
                    report.LastModifiedByUserName = userName;
                }
            }
        }

        /// <summary>The report, or null when there is none with the id.</summary>
        public static Report LoadReport(int reportId)
        {
            lock (StandInData.Sync)
            {
                var report = Find(reportId);
                return report == null ? null : report.Copy();
            }
        }

        public static bool IsReportNameExist(string name)
        {
            return IsReportNameExist(0, name);
        }

        /// <summary>True when another report of the project than reportId has the name (case ignored, spaces trimmed).</summary>
        public static bool IsReportNameExist(int reportId, string name)
        {
            var trimmed = (name ?? "").Trim();
            lock (StandInData.Sync)
                return Store.Any(r => r.ID != reportId && string.Equals(r.Name, trimmed, StringComparison.OrdinalIgnoreCase));
        }

        public static string GetReportName(int reportId)
        {
            lock (StandInData.Sync)
            {
                var report = Find(reportId);
                return report == null ? null : report.Name;
            }
        }

        /// <summary>Keeps the report's name and description (and the dashboard's record of them).</summary>
        public static void SaveReportInfo(Report report)
        {
            lock (StandInData.Sync)
            {
                var stored = Find(report.ID);
                if (stored == null)
                    throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Trend report {0} was not found.", report.ID));
                stored.Name = report.Name;
                stored.Description = report.Description;
                stored.LastModified = report.LastModified = DateTime.Now;
                stored.LastModifiedByUserName = report.LastModifiedByUserName;
                var record = StandInData.Get<DashboardSeed>("dashboard").TrendReports.FirstOrDefault(r => r.Id == report.ID);
                if (record != null)
                {
                    record.Name = report.Name;
                    record.Description = report.Description;
                }
            }
        }

        public static void DeleteReport(int reportId)
        {
            lock (StandInData.Sync)
            {
                StandInData.Get<DashboardSeed>("dashboard").TrendReports.RemoveAll(r => r.Id == reportId);
                Store.RemoveAll(r => r.ID == reportId);
            }
        }

        /// <summary>A new report of the project made from the given one (a template or a report): its tabs and views, the given name.</summary>
        public static Report CreateFromReport(Report source)
        {
            var report = source.Copy();
            lock (StandInData.Sync)
            {
                report.ID = StandInData.NewId();
                report.Project = Security.SSO.AppContext.Current.Project;
                report.Owner = Security.SSO.AppContext.Current.UserName;
                report.DateCreated = report.LastModified = DateTime.Now;
                foreach (var tab in report.Tabs)
                {
                    tab.ID = StandInData.NewId();
                    foreach (var view in tab.WebParts)
                        view.ID = Guid.NewGuid().ToString().Replace('-', '_');
                }
                // The store keeps no "new" flag: whoever opens the report says whether it is new (LoadTrendReport), and a
                // report reloaded from the store must not place its stored views again over those already on the page.
                var stored = report.Copy();
                stored.IsNewReport = false;
                Store.Add(stored);
                StandInData.Get<DashboardSeed>("dashboard").TrendReports.Add(new TrendReportRecord { Id = report.ID, Name = report.Name, Description = report.Description, Project = report.Project });
            }
            return report;
        }

        /// <summary>A copy of the report under the new name; its id.</summary>
        public static int CloneReport(int reportId, string name, string userName)
        {
            var source = LoadReport(reportId);
            if (source == null)
                return -1;
            source.Name = name;
            source.LastModifiedByUserName = userName;
            return CreateFromReport(source).ID;
        }

        /// <summary>The layouts a new report starts from.</summary>
        public static Report[] GetTemplates()
        {
            return TrendTemplates.All.Select(t => t.Copy()).ToArray();
        }

        public static Report LoadTemplate(int templateId)
        {
            var template = TrendTemplates.All.FirstOrDefault(t => t.ID == templateId);
            return template == null ? null : template.Copy();
        }
    }
}

namespace IXVEVO.PC.BL.StandIn
{
    public partial class PalSeed
    {
        [System.Runtime.Serialization.OnDeserialized]
        internal void JoinDashboardTrendReports(System.Runtime.Serialization.StreamingContext context)
        {
            var records = StandInData.Get<DashboardSeed>("dashboard").TrendReports;
            foreach (var record in records.Where(r => TrendReports.All(p => p.ID != r.Id)))
                TrendReports.Add(new Trending.Business.ReportManagement.Report { ID = record.Id, Name = record.Name, Description = record.Description, Project = record.Project, Owner = "sa", LastModifiedByUserName = "sa", DateCreated = DateTime.Today.AddDays(-30), LastModified = DateTime.Today.AddDays(-30) });
            foreach (var report in TrendReports.Where(p => records.All(r => r.Id != p.ID)).ToList())
                records.Add(new TrendReportRecord { Id = report.ID, Name = report.Name, Description = report.Description, Project = report.Project = report.Project ?? System.Configuration.ConfigurationManager.AppSettings["SSO.Project"] });
        }
    }
}

namespace IXVEVO.PC.Web.Presentation.model
{
    /// <summary>A trend report as the dashboard lists it.</summary>
    public partial class TrendReportAdapter : Web.Model.Api.ITrendReport
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        public Trending.Business.ReportManagement.Report ToReport()
        {
            return Trending.Business.ReportManagement.ReportsManager.LoadReport(Id);
        }
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class Presenter
    {
        Permissions.TrendingPermissions Api.ITrendingPresenter.Permissions
        {
            get { return new Permissions.TrendingPermissions(); }
        }

        /// <summary>The project's trend report with the id; none with it is an error.</summary>
        public model.TrendReportAdapter GetTrendReport(int id)
        {
            var report = GetTrendReports.FirstOrDefault(r => r.Id == id);
            if (report == null)
                throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Trend report {0} was not found.", id));
            return report;
        }
    }
}

namespace IXVEVO.PC.Web.Presentation.Permissions
{
    /// <summary>What the signed-in user may do with trend reports (the authorization of entity "TrendReport").</summary>
    public partial class TrendingPermissions
    {
        private static bool IsAllowed(string action)
        {
            return BL.BLRegistry.Resolve<BL.Authorization.IAuthorizationManager>().IsActionAllowed("TrendReport", action);
        }

        public bool IsAllowCreateNew
        {
            get { return IsAllowed("Create"); }
        }

        public bool IsAllowEdit
        {
            get { return IsAllowed("Update"); }
        }

        public bool IsAllowDelete
        {
            get { return IsAllowed("Delete"); }
        }
    }

}

namespace IXVEVO.PC.Web.Presentation.Api
{
    public partial interface ITrendingPresenter
    {
        Permissions.TrendingPermissions Permissions { get; }
        int SelectedTrendReportId { get; }
        model.TrendReportAdapter GetTrendReport(int id);
    }
}
