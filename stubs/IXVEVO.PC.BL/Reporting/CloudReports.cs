// Stand-in for the server's cloud usage reports: the reports presenter's credits, accounts usage and utilization tables and graphs over the cloud hosts of Seed/reports.json, the cloud accounts, and the cloud audit (operations, hosts and a host's usage) queried through REST-style filters.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.Linq;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Authorization;
using IXVEVO.PC.BL.Cloud;
using IXVEVO.PC.BL.CloudAccount;
using IXVEVO.PC.BL.Projects;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation.Layout;
using IXVEVO.PC.Web.Presentation.model;

namespace IXVEVO.PC.BL.StandIn
{
	public partial class CloudAccountRecord
	{
		public int ID { get; set; }
		public string Name { get; set; }
	}

	/// <summary>A period in which a cloud host ran a test.</summary>
	public partial class CloudUsageRecord
	{
		public DateTime Start { get; set; }
		public DateTime End { get; set; }
		public string Run { get; set; }
	}

	public partial class CloudHostRecord
	{
		public CloudHostRecord()
		{
			Usage = new List<CloudUsageRecord>();
		}

		public int Id { get; set; }
		public string Name { get; set; }
		public string Project { get; set; }
		public int Account { get; set; }
		public string InstanceType { get; set; }
		public string Organization { get; set; }
		public string Group { get; set; }
		public string User { get; set; }
		public DateTime Start { get; set; }
		public DateTime End { get; set; }
		public decimal CreditsPerHour { get; set; }
		public int ProvisionOperation { get; set; }
		public int? TerminateOperation { get; set; }
		public List<CloudUsageRecord> Usage { get; set; }
	}

	public partial class CloudOperationRecord
	{
		public int Id { get; set; }
		public DateTime Date { get; set; }
		/// <summary>"Provision" or "Terminate".</summary>
		public string Operation { get; set; }
		public string Project { get; set; }
		public int Account { get; set; }
		public string User { get; set; }
		public int Requested { get; set; }
		public int Succeeded { get; set; }
	}

	public partial class ReportsSeed
	{
		public List<CloudAccountRecord> CloudAccounts = new List<CloudAccountRecord>();
		public List<CloudHostRecord> CloudHosts = new List<CloudHostRecord>();
		public List<CloudOperationRecord> CloudOperations = new List<CloudOperationRecord>();
		/// <summary>When a user's account expires (the users report leaves out expired users unless asked).</summary>
		public Dictionary<string, DateTime> UserExpirations = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);
	}

	public static partial class ReportsData
	{
		public static ReportsSeed Data
		{
			get { return StandInData.Get<ReportsSeed>("reports"); }
		}

		/// <summary>A project's unique id as the reports name it.</summary>
		public static string UniqueId(ProjectRecord project)
		{
			return "project-" + project.Id;
		}

		public static ProjectRecord Project(string name)
		{
			return ServerData.Data.Projects.FirstOrDefault(p => p.Name == name);
		}

		public static decimal Cost(CloudHostRecord host)
		{
			return Math.Round((decimal)(host.End - host.Start).TotalHours * host.CreditsPerHour, 2);
		}

		public static int UpMinutes(CloudHostRecord host)
		{
			return (int)host.Usage.Sum(u => (u.End - u.Start).TotalMinutes);
		}
	}
}

namespace IXVEVO.PC.Web.Model.Api
{
	public enum ProjectStates
	{
		Active,
		/// <summary>The accounts usage grid's name for an active project.</summary>
		Available = Active,
		Deleted,
		Removed
	}

	public partial interface IProjectState
	{
		string Name { get; }
		string PUId { get; }
		ProjectStates State { get; }
	}

	public partial class ProjectState : IProjectState
	{
		public string Name { get; set; }
		public string PUId { get; set; }
		public ProjectStates State { get; set; }
	}
}

namespace IXVEVO.PC.Web.Presentation.Layout
{
	/// <summary>The report that the reports presenter serves.</summary>
	public enum ReportType
	{
		Project,
		Organization,
		Group,
		User,
		AccountsUsageByMonths,
		AccountsUsageByDays,
		Utilization,
		OperationsReport,
		/// <summary>The report toolbar's name for the operations report.</summary>
		Operations = OperationsReport
	}
}

namespace IXVEVO.PC.Web.Presentation.model
{
	public enum GraphType
	{
		Cost,
		Instances,
		BarGraph
	}

	public partial class GraphData
	{
		public string Name { get; set; }
		public decimal Value { get; set; }
	}
}

namespace IXVEVO.PC.BL.CloudAccount
{
	public partial interface ICloudAccount
	{
		int ID { get; }
		string Name { get; }
	}

	public partial class CloudAccount : ICloudAccount
	{
		public int ID { get; set; }
		public string Name { get; set; }
	}
}

namespace IXVEVO.PC.BL.Projects
{
	public partial interface IProjectInfo
	{
		string ProjectUid { get; }
		string Name { get; }
	}

	public partial class ProjectInfoItem : IProjectInfo
	{
		public string ProjectUid { get; set; }
		public string Name { get; set; }
	}
}

namespace IXVEVO.PC.Web.Presentation.Api
{
	public partial class ReportsPermissions
	{
		/// <summary>Whether the user may see and export reports (action "Reports:ViewReports").</summary>
		public bool IsAutorized
		{
			get { return BLRegistry.Resolve<IAuthorizationManager>().IsActionAllowed("Reports", "ViewReports"); }
		}
	}

	public partial interface IDashboardPresenter
	{
		/// <summary>The domain's lab project; null when it has none.</summary>
		IProjectInfo GetLabProject();
	}

	public partial interface IReportsPresenter
	{
		ReportsPermissions Permissions { get; }
		ReportType CurrentReportType { get; set; }
		bool IsGridView { get; set; }
		bool HasOperationsData { get; set; }
		DateTime StartTimeFrame { get; set; }
		DateTime EndTimeFrame { get; set; }
		/// <summary>The projects (unique ids) to report on; null: all.</summary>
		IList<string> ProjectsIds { get; set; }
		/// <summary>The cloud accounts (ids) to report on; null: all.</summary>
		IList<string> CloudAccountsIds { get; set; }
		/// <summary>The domain's projects by unique id.</summary>
		IDictionary<string, IProjectState> ActiveProjects { get; }
		IEnumerable<ICloudAccount> GetCloudAccounts();
		/// <summary>The current report's table: DOM_PROJ_COLUMN, PROJ_UID_COLUMN, then the report's columns (built on first use after ClearData).</summary>
		DataTable ReportData { get; }
		/// <summary>The current report's column groups: instance types, organizations, groups, users, months or days.</summary>
		IList<string> GroupingItems { get; }
		bool HasData();
		void ClearData();
		/// <summary>The sums of the report's numeric columns by column name (the hosts columns only when withInstances).</summary>
		Dictionary<string, decimal> GetTotals(bool withCredits, bool withInstances);
		/// <summary>
		/// The graph's series: with totals one series named after the graph type, a point a grouping item; else a series a
		/// project, a point a grouping item (BarGraph: the up and idle times of the project).
		/// </summary>
		Dictionary<string, List<GraphData>> GetGraphData(GraphType type, bool totals);
	}
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
	public partial class Presenter : Api.IReportsPresenter
	{
		private DataTable _reportData;
		private List<string> _groupingItems;

		Api.ReportsPermissions Api.IReportsPresenter.Permissions
		{
			get { return new Api.ReportsPermissions(); }
		}

		private ReportType _currentReportType;

		/// <summary>The report shown; another report's data is built anew.</summary>
		public ReportType CurrentReportType
		{
			get { return _currentReportType; }
			set
			{
				if (value != _currentReportType)
					ClearData();
				_currentReportType = value;
			}
		}

		public bool IsGridView { get; set; }
		public bool HasOperationsData { get; set; }
		public DateTime StartTimeFrame { get; set; }
		public DateTime EndTimeFrame { get; set; }
		public IList<string> ProjectsIds { get; set; }
		public IList<string> CloudAccountsIds { get; set; }

		public IProjectInfo GetLabProject()
		{
			var context = Security.SSO.AppContext.Current;
			lock (StandInData.Sync)
			{
				var lab = ServerData.Data.Projects.FirstOrDefault(p => p.Name == "LAB_PROJECT" && (context == null || p.Domain == context.Domain));
				return lab == null ? null : new ProjectInfoItem { ProjectUid = ReportsData.UniqueId(lab), Name = lab.Name };
			}
		}

		public IDictionary<string, IProjectState> ActiveProjects
		{
			get
			{
				lock (StandInData.Sync)
					return ServerData.Data.Projects.ToDictionary(p => ReportsData.UniqueId(p), p => (IProjectState)new ProjectState { Name = p.Name, PUId = ReportsData.UniqueId(p), State = ProjectStates.Active });
			}
		}

		public IEnumerable<ICloudAccount> GetCloudAccounts()
		{
			lock (StandInData.Sync)
				return ReportsData.Data.CloudAccounts.Select(a => (ICloudAccount)new BL.CloudAccount.CloudAccount { ID = a.ID, Name = a.Name }).ToList();
		}

		public DataTable ReportData
		{
			get
			{
				if (_reportData == null)
					BuildReportData();
				return _reportData;
			}
		}

		public IList<string> GroupingItems
		{
			get
			{
				if (_reportData == null)
					BuildReportData();
				return _groupingItems;
			}
		}

		public bool HasData()
		{
			return ReportData.Rows.Count > 0;
		}

		public void ClearData()
		{
			_reportData = null;
			_groupingItems = null;
		}

		public Dictionary<string, decimal> GetTotals(bool withCredits, bool withInstances)
		{
			return ReportData.Columns.Cast<DataColumn>()
				.Where(c => c.DataType != typeof(string) && (withInstances || !c.ColumnName.EndsWith("_INSTANCES")))
				.ToDictionary(c => c.ColumnName, c => ReportData.Rows.Cast<DataRow>().Sum(r => r.IsNull(c) ? 0m : Convert.ToDecimal(r[c])));
		}

		public Dictionary<string, List<GraphData>> GetGraphData(GraphType type, bool totals)
		{
			var data = ReportData;
			var result = new Dictionary<string, List<GraphData>>();
			if (type == GraphType.BarGraph)
			{
				foreach (DataRow row in data.Rows)
					result[(string)row["DOM_PROJ_COLUMN"]] = new[] { "TOTAL_UP_TIME", "TOTAL_IDLE_TIME" }
						.Select(c => new GraphData { Name = c, Value = Convert.ToDecimal(row[c]) }).ToList();
				return result;
			}
			var suffix = type == GraphType.Cost ? "_COST" : "_INSTANCES";
			Func<DataRow, string, decimal> value = (row, item) => Convert.ToDecimal(row[item.Replace(' ', '_') + suffix]);
			if (totals)
				result[type.ToString()] = _groupingItems.Select(i => new GraphData { Name = i, Value = data.Rows.Cast<DataRow>().Sum(r => value(r, i)) }).ToList();
			else
				foreach (DataRow row in data.Rows)
					result[(string)row["DOM_PROJ_COLUMN"]] = _groupingItems.Select(i => new GraphData { Name = i, Value = value(row, i) }).ToList();
			return result;
		}

		/// <summary>
		/// The cloud hosts that started in the time frame, of the chosen projects and accounts (a project other than the
		/// lab project sees its own hosts only), as the current report's table.
		/// </summary>
		private void BuildReportData()
		{
			var context = Security.SSO.AppContext.Current;
			List<CloudHostRecord> hosts;
			Dictionary<string, ProjectRecord> projects;
			lock (StandInData.Sync)
			{
				projects = ServerData.Data.Projects.Where(p => context == null || p.Domain == context.Domain)
					.Where(p => context == null || context.Project == "LAB_PROJECT" || p.Name == context.Project)
					.Where(p => ProjectsIds == null || ProjectsIds.Contains(ReportsData.UniqueId(p)))
					.ToDictionary(p => p.Name);
				hosts = ReportsData.Data.CloudHosts
					.Where(h => projects.ContainsKey(h.Project) && h.Start >= StartTimeFrame && h.Start <= EndTimeFrame)
					.Where(h => CloudAccountsIds == null || CloudAccountsIds.Contains(h.Account.ToString()))
					.ToList();
			}
			var table = new DataTable("Report");
			table.Columns.Add("DOM_PROJ_COLUMN", typeof(string));
			table.Columns.Add("PROJ_UID_COLUMN", typeof(string));
			var byProject = hosts.GroupBy(h => h.Project).OrderBy(g => g.Key).ToList();
			if (CurrentReportType == ReportType.Utilization)
			{
				_groupingItems = new List<string>();
				table.Columns.Add("TOTAL_UP_TIME", typeof(int));
				table.Columns.Add("TOTAL_IDLE_TIME", typeof(int));
				table.Columns.Add("TOTAL_IDLE_COST", typeof(decimal));
				foreach (var project in byProject)
				{
					var up = project.Sum(h => ReportsData.UpMinutes(h));
					var idle = project.Sum(h => (int)(h.End - h.Start).TotalMinutes - ReportsData.UpMinutes(h));
					var idleCost = project.Sum(h => Math.Round(((int)(h.End - h.Start).TotalMinutes - ReportsData.UpMinutes(h)) / 60m * h.CreditsPerHour, 2));
					table.Rows.Add(Row(projects[project.Key]), ReportsData.UniqueId(projects[project.Key]), up, idle, idleCost);
				}
			}
			else
			{
				Func<CloudHostRecord, string> grouping = Grouping();
				_groupingItems = hosts.OrderBy(h => CurrentReportType == ReportType.AccountsUsageByMonths || CurrentReportType == ReportType.AccountsUsageByDays ? h.Start.ToString("s") : grouping(h))
					.Select(grouping).Distinct().ToList();
				foreach (var item in _groupingItems)
				{
					table.Columns.Add(item.Replace(' ', '_') + "_COST", typeof(decimal));
					table.Columns.Add(item.Replace(' ', '_') + "_INSTANCES", typeof(int));
				}
				foreach (var project in byProject)
				{
					var row = table.NewRow();
					row["DOM_PROJ_COLUMN"] = Row(projects[project.Key]);
					row["PROJ_UID_COLUMN"] = ReportsData.UniqueId(projects[project.Key]);
					foreach (var item in _groupingItems)
					{
						var of = project.Where(h => grouping(h) == item).ToList();
						row[item.Replace(' ', '_') + "_COST"] = of.Sum(h => ReportsData.Cost(h));
						row[item.Replace(' ', '_') + "_INSTANCES"] = of.Count;
					}
					table.Rows.Add(row);
				}
			}
			_reportData = table;
		}

		private Func<CloudHostRecord, string> Grouping()
		{
			switch (CurrentReportType)
			{
				case ReportType.Organization: return h => h.Organization;
				case ReportType.Group: return h => h.Group;
				case ReportType.User: return h => h.User;
				case ReportType.AccountsUsageByMonths: return h => h.Start.ToString("MMM yyyy", CultureInfo.InvariantCulture);
				case ReportType.AccountsUsageByDays: return h => h.Start.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
				default: return h => h.InstanceType;
			}
		}

		private static string Row(ProjectRecord project)
		{
			return project.Domain + "/" + project.Name;
		}
	}
}

namespace IXVEVO.PC.BL.Cloud
{
	/// <summary>
	/// A query of the cloud audit as its REST API takes it: field=value terms (a value "*text*" contains the text, "a,b"
	/// is any of them, "[from;to]" a date range of ISO dates, either end empty), the fields to return and the sort.
	/// </summary>
	public partial class Filter
	{
		public Filter()
		{
			Query = new NameValueCollection();
			Fields = new List<string>();
			Sorting = new List<Sort>();
		}

		public NameValueCollection Query { get; set; }
		public List<string> Fields { get; set; }
		public List<Sort> Sorting { get; set; }

		public partial class Sort
		{
			public enum Direction { Ascending, Descending }

			public string Field { get; set; }
			public Direction Order { get; set; }
		}

		public static void AddMultiQuery<T>(NameValueCollection query, string field, IList<T> values)
		{
			if (values != null)
				query[field] = string.Join(",", values.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)));
		}

		public static void AddDateRange(NameValueCollection query, string field, DateTime? from, DateTime? to)
		{
			if (from.HasValue || to.HasValue)
				query[field] = string.Format("[{0};{1}]", from.HasValue ? from.Value.ToString("s") : "", to.HasValue ? to.Value.ToString("s") : "");
		}

		/// <summary>Whether the record's fields (by REST name) meet every term of the query.</summary>
		internal bool Matches(IDictionary<string, object> fields)
		{
			foreach (string key in Query.Keys)
			{
				object value;
				if (!fields.TryGetValue(key, out value))
					continue;
				var term = Query[key] ?? "";
				if (term.StartsWith("[") && term.EndsWith("]"))
				{
					var ends = term.Trim('[', ']').Split(';');
					var date = value as DateTime?;
					if (!date.HasValue || (ends[0] != "" && date.Value < DateTime.Parse(ends[0], CultureInfo.InvariantCulture))
						|| (ends[1] != "" && date.Value > DateTime.Parse(ends[1], CultureInfo.InvariantCulture)))
						return false;
				}
				else if (term.Length > 1 && term.StartsWith("*") && term.EndsWith("*"))
				{
					if (Text(value).IndexOf(term.Trim('*'), StringComparison.OrdinalIgnoreCase) < 0)
						return false;
				}
				else if (!term.Split(',').Contains(Text(value)))
					return false;
			}
			return true;
		}

		internal IEnumerable<T> Apply<T>(IEnumerable<T> records, Func<T, IDictionary<string, object>> fields)
		{
			var result = records.Where(r => Matches(fields(r)));
			IOrderedEnumerable<T> ordered = null;
			foreach (var sort in Sorting)
			{
				Func<T, object> key = r => { object v; return fields(r).TryGetValue(sort.Field, out v) ? v : null; };
				ordered = ordered == null
					? (sort.Order == Sort.Direction.Ascending ? result.OrderBy(key) : result.OrderByDescending(key))
					: (sort.Order == Sort.Direction.Ascending ? ordered.ThenBy(key) : ordered.ThenByDescending(key));
			}
			return (ordered ?? result).ToList();
		}

		private static string Text(object value)
		{
			return value is DateTime ? ((DateTime)value).ToString("s") : Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}

	public partial interface ICloudAuditOperations
	{
		int ID { get; }
		DateTime Date { get; }
		string Operation { get; }
		string ProjectName { get; }
		string AccountName { get; }
		string UserName { get; }
		int AmountRequested { get; }
		int AmountSucceeded { get; }
	}

	public partial interface ICloudAuditHost
	{
		int Id { get; }
		string Name { get; }
		string ProjectName { get; }
		string AccountName { get; }
		string InstanceType { get; }
		DateTime StartTime { get; }
		DateTime EndTime { get; }
		int ProvisionOperationID { get; }
		int? TerminateOperationID { get; }
		decimal Credits { get; }
	}

	public partial interface ICloudAuditHostUsage
	{
		int HostId { get; }
		string ProjectName { get; }
		string RunName { get; }
		DateTime StartTime { get; }
		DateTime EndTime { get; }
		/// <summary>Minutes, as the REST API gives them (text).</summary>
		string Duration { get; }
	}

	internal class CloudAuditOperations : ICloudAuditOperations
	{
		public int ID { get; set; }
		public DateTime Date { get; set; }
		public string Operation { get; set; }
		public string ProjectName { get; set; }
		public string AccountName { get; set; }
		public string UserName { get; set; }
		public int AmountRequested { get; set; }
		public int AmountSucceeded { get; set; }
	}

	internal class CloudAuditHost : ICloudAuditHost
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string ProjectName { get; set; }
		public string AccountName { get; set; }
		public string InstanceType { get; set; }
		public DateTime StartTime { get; set; }
		public DateTime EndTime { get; set; }
		public int ProvisionOperationID { get; set; }
		public int? TerminateOperationID { get; set; }
		public decimal Credits { get; set; }
	}

	internal class CloudAuditHostUsage : ICloudAuditHostUsage
	{
		public int HostId { get; set; }
		public string ProjectName { get; set; }
		public string RunName { get; set; }
		public DateTime StartTime { get; set; }
		public DateTime EndTime { get; set; }
		public string Duration { get; set; }
	}

	public partial interface ICloudAuditBL
	{
		IList<ICloudAuditOperations> GetOperations(Filter filter);
		IList<ICloudAuditHost> GetHosts(Filter filter);
		IList<ICloudAuditHostUsage> GetHostUsage(Filter filter);
	}

	/// <summary>The cloud audit of the signed-in domain (the lab project sees every project, another project itself only).</summary>
	public partial class CloudAuditBL : ICloudAuditBL
	{
		public IList<ICloudAuditOperations> GetOperations(Filter filter)
		{
			lock (StandInData.Sync)
				return filter.Apply(ReportsData.Data.CloudOperations.Where(o => Visible(o.Project)), o => (IDictionary<string, object>)new Dictionary<string, object>
				{
					{ "id", o.Id }, { "date", o.Date }, { "operation", o.Operation }, { "prj-name", o.Project }, { "prj-uid", Uid(o.Project) },
					{ "caa-id", o.Account }, { "caa-name", Account(o.Account) }, { "user-name", o.User }, { "amount-requested", o.Requested }, { "amount-succeeded", o.Succeeded }
				}).Select(o => (ICloudAuditOperations)new CloudAuditOperations
				{
					ID = o.Id, Date = o.Date, Operation = o.Operation, ProjectName = o.Project, AccountName = Account(o.Account), UserName = o.User,
					AmountRequested = o.Requested, AmountSucceeded = o.Succeeded
				}).ToList();
		}

		public IList<ICloudAuditHost> GetHosts(Filter filter)
		{
			lock (StandInData.Sync)
				return filter.Apply(ReportsData.Data.CloudHosts.Where(h => Visible(h.Project)), h => (IDictionary<string, object>)new Dictionary<string, object>
				{
					{ "id", h.Id }, { "name", h.Name }, { "prj-name", h.Project }, { "prj-uid", Uid(h.Project) }, { "caa-id", h.Account }, { "caa-name", Account(h.Account) },
					{ "instance-type", h.InstanceType }, { "start-time", h.Start }, { "end-time", h.End }, { "cao-prov-id", h.ProvisionOperation },
					{ "cao-deprov-id", h.TerminateOperation }, { "credits", ReportsData.Cost(h) }
				}).Select(h => (ICloudAuditHost)new CloudAuditHost
				{
					Id = h.Id, Name = h.Name, ProjectName = h.Project, AccountName = Account(h.Account), InstanceType = h.InstanceType, StartTime = h.Start,
					EndTime = h.End, ProvisionOperationID = h.ProvisionOperation, TerminateOperationID = h.TerminateOperation, Credits = ReportsData.Cost(h)
				}).ToList();
		}

		public IList<ICloudAuditHostUsage> GetHostUsage(Filter filter)
		{
			lock (StandInData.Sync)
				return filter.Apply(ReportsData.Data.CloudHosts.Where(h => Visible(h.Project)).SelectMany(h => h.Usage.Select(u => Tuple.Create(h, u))), t => (IDictionary<string, object>)new Dictionary<string, object>
				{
					{ "cah-id", t.Item1.Id }, { "prj-name", t.Item1.Project }, { "run-name", t.Item2.Run }, { "start-time", t.Item2.Start }, { "end-time", t.Item2.End }
				}).Select(t => (ICloudAuditHostUsage)new CloudAuditHostUsage
				{
					HostId = t.Item1.Id, ProjectName = t.Item1.Project, RunName = t.Item2.Run, StartTime = t.Item2.Start, EndTime = t.Item2.End,
					Duration = ((int)(t.Item2.End - t.Item2.Start).TotalMinutes).ToString(CultureInfo.InvariantCulture)
				}).ToList();
		}

		private static bool Visible(string project)
		{
			var context = Security.SSO.AppContext.Current;
			return context == null || context.Project == "LAB_PROJECT" || context.Project == project;
		}

		private static string Uid(string project)
		{
			var record = ReportsData.Project(project);
			return record == null ? null : ReportsData.UniqueId(record);
		}

		private static string Account(int id)
		{
			var account = ReportsData.Data.CloudAccounts.FirstOrDefault(a => a.ID == id);
			return account == null ? null : account.Name;
		}
	}
}

namespace IXVEVO.PC.BL.Authentication
{
	public partial class SystemImpersonationScope
	{
		public SystemImpersonationScope() { }

		/// <summary>Runs the enclosed calls as the system user of that project (the stand-in's data is not kept per user, so nothing changes).</summary>
		public SystemImpersonationScope(string domain, string project) { }
	}
}
