// Stand-in for the server's reporting service (report catalogue, filters, report data and their preparation for the report viewer), over the stand-in's projects, runs, users and timeslots.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web.Hosting;
using System.Xml;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.StandIn;
using Microsoft.Reporting.WebForms;

namespace IXVEVO.PC.Services.ReportingEx
{
	public partial interface IReportFilter
	{
		string this[string key] { get; set; }
		IEnumerable<string> Keys { get; }
	}

	/// <summary>The filter's fields by name (case aside); a missing field reads as null.</summary>
	public partial class ReportFilter : IReportFilter
	{
		private readonly Dictionary<string, string> _fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public string this[string key]
		{
			get
			{
				string value;
				return _fields.TryGetValue(key, out value) ? value : null;
			}
			set { _fields[key] = value; }
		}

		public IEnumerable<string> Keys
		{
			get { return _fields.Keys; }
		}
	}

	/// <summary>How a report is to be prepared (sizes, interactivity, who asked), by name.</summary>
	public partial class ReportGenerationContext
	{
		private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		public object this[string key]
		{
			get
			{
				object value;
				return _values.TryGetValue(key, out value) ? value : null;
			}
			set { _values[key] = value; }
		}
	}

	public partial interface IReportGenerationObserver
	{
		void ReportPrepared(IReport report, DataTable data);
	}

	/// <summary>Logs each report that is prepared and the rows it holds.</summary>
	public partial class StdReportGenerationObserver : IReportGenerationObserver
	{
		private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(StdReportGenerationObserver));

		public void ReportPrepared(IReport report, DataTable data)
		{
			_logger.Info(string.Format("Report \"{0}\" prepared with {1} rows.", report.Name, data == null ? 0 : data.Rows.Count));
		}
	}

	public partial interface IReport
	{
		string Name { get; }
		string Title { get; }
		string ShortTitle { get; }
		/// <summary>True when the last preparation found rows.</summary>
		bool HasData { get; }
		void PrepareReportForRendering(LocalReport localReport, IReportFilter filter, ReportGenerationContext context, IReportGenerationObserver[] observers);
	}

	/// <summary>A report of the catalogue: one table of the report data provider.</summary>
	internal class TableReport : IReport
	{
		public TableReport(string name, string title, string shortTitle, string table, string category)
		{
			Name = name;
			Title = title;
			ShortTitle = shortTitle;
			Table = table;
			Category = category;
		}

		public string Name { get; private set; }
		public string Title { get; private set; }
		public string ShortTitle { get; private set; }
		public string Table { get; private set; }
		public string Category { get; private set; }
		public bool HasData { get; private set; }

		public TableReport Copy()
		{
			return new TableReport(Name, Title, ShortTitle, Table, Category);
		}

		/// <summary>The report's rows for the filter, with its title and the filter's dates.</summary>
		public void PrepareReportForRendering(LocalReport localReport, IReportFilter filter, ReportGenerationContext context, IReportGenerationObserver[] observers)
		{
			var data = Generate(filter, observers);
			localReport.DisplayName = Title;
			localReport.DataSources.Clear();
			localReport.DataSources.Add(new ReportDataSource(Title, data));
			localReport.SetParameters(Parameters(filter, context));
		}

		internal DataTable Generate(IReportFilter filter, IReportGenerationObserver[] observers)
		{
			var data = ReportsRemoteProvider.GenerateReport(Table, Category, filter);
			HasData = data.Rows.Count > 0;
			foreach (var observer in observers ?? new IReportGenerationObserver[0])
				observer.ReportPrepared(this, data);
			return data;
		}

		internal static IEnumerable<ReportParameter> Parameters(IReportFilter filter, ReportGenerationContext context)
		{
			Func<string, string> date = v => string.IsNullOrEmpty(v) ? null : ReportsRemoteProvider.FromJavaDate(v).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
			yield return new ReportParameter("From", date(filter["StartTime"]));
			yield return new ReportParameter("To", date(filter["EndTime"]));
			yield return new ReportParameter("Created by", context == null ? null : context["CreatedBy"] as string);
		}
	}

	/// <summary>Several reports of the catalogue in one document: the composite definition's title, its description and each sub-report's table.</summary>
	internal class CompositeReport : IReport
	{
		private readonly List<TableReport> _reports;
		private readonly string _description;

		public CompositeReport(XmlElement definition, IEnumerable<TableReport> reports)
		{
			Name = definition.GetAttribute("name");
			Title = definition.HasAttribute("title") ? definition.GetAttribute("title") : Name;
			ShortTitle = Title;
			Template = definition.GetAttribute("report-template");
			FilterPath = definition.GetAttribute("filter-path");
			var description = definition.SelectSingleNode("description");
			_description = description == null ? "" : description.InnerText.Trim();
			_reports = reports.ToList();
		}

		public string Name { get; private set; }
		public string Title { get; private set; }
		public string ShortTitle { get; private set; }
		public string Template { get; private set; }
		public string FilterPath { get; private set; }

		public bool HasData
		{
			get { return _reports.Any(r => r.HasData); }
		}

		public void PrepareReportForRendering(LocalReport localReport, IReportFilter filter, ReportGenerationContext context, IReportGenerationObserver[] observers)
		{
			localReport.DisplayName = Title;
			localReport.ReportPath = Template;
			localReport.DataSources.Clear();
			foreach (var report in _reports)
				localReport.DataSources.Add(new ReportDataSource(report.Title, report.Generate(filter, observers)));
			localReport.SetParameters(new[] { new ReportParameter("Description", _description) }.Concat(TableReport.Parameters(filter, context)));
		}
	}

	/// <summary>The report catalogue and the site's report definitions (report groups, their reports, menus and filter).</summary>
	public partial class ReportsManager
	{
		private static readonly ReportsManager _instance = new ReportsManager();
		private static readonly TableReport[] Catalogue =
		{
			new TableReport("RunsByProject", "Runs by project", "Runs", "tblRunsByProject", "Runs"),
			new TableReport("TimeslotUsageByProject", "Timeslot usage by project", "Timeslots", "tblTimeslotUsageByProject", "Timeslot"),
			new TableReport("Users", "Users", "Users", "tblUsers", "Users"),
			new TableReport("VUDsUsage", "VUDs usage by timeslot", "VUDs", "tblVUDsUsage", "VUDs")
		};
		private XmlElement _definitions;

		public static ReportsManager Instance
		{
			get { return _instance; }
		}

		/// <summary>
		/// The root element of the site's report definitions: the file that appSetting "ReportDefinitions" names
		/// (a virtual path), else ~/ReportingEx/ReportDefinitions.xml.
		/// </summary>
		public XmlElement ReportDefinitions
		{
			get
			{
				if (_definitions == null)
				{
					var path = ConfigurationManager.AppSettings["ReportDefinitions"] ?? "~/ReportingEx/ReportDefinitions.xml";
					var doc = new XmlDocument();
					doc.Load(HostingEnvironment.MapPath(path));
					_definitions = doc.DocumentElement;
				}
				return _definitions;
			}
		}

		/// <summary>The catalogue's report of that name (a report of its own for each caller), or null.</summary>
		public IReport GetReport(string name)
		{
			var report = Catalogue.FirstOrDefault(r => r.Name == name);
			return report == null ? null : report.Copy();
		}

		/// <summary>A report of the sub-reports that the definition names (&lt;composite-report&gt; with &lt;sub-report name=""/&gt; elements).</summary>
		public IReport CreateCompositeReport(XmlElement definition)
		{
			var reports = new List<TableReport>();
			foreach (XmlElement sub in definition.SelectNodes("sub-report"))
			{
				var report = Catalogue.FirstOrDefault(r => r.Name == sub.GetAttribute("name"));
				if (report == null)
					throw new Exception(string.Format("Report \"{0}\" is not defined", sub.GetAttribute("name")));
				reports.Add(report.Copy());
			}
			return new CompositeReport(definition, reports);
		}
	}

	public static partial class ReportsRemoteProvider
	{
		private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public static DateTime FromJavaDate(string milliseconds)
		{
			return Epoch.AddMilliseconds(long.Parse(milliseconds, CultureInfo.InvariantCulture)).ToLocalTime();
		}

		/// <summary>
		/// A report table over the server's data for the filter: StartTime and EndTime (Java dates) bound the runs' and
		/// timeslots' start, "projects" (ids or unique ids, comma separated) limits the projects, is_show_expired_users=1
		/// adds the users whose account has expired.
		/// </summary>
		public static DataTable GenerateReport(string table, string category, IReportFilter filter)
		{
			var from = string.IsNullOrEmpty(filter["StartTime"]) ? DateTime.MinValue : FromJavaDate(filter["StartTime"]);
			var to = string.IsNullOrEmpty(filter["EndTime"]) ? DateTime.MaxValue : FromJavaDate(filter["EndTime"]);
			var projects = ProjectsOf(filter["projects"]);
			Func<DateTime?, bool> inRange = d => d.HasValue && d.Value >= from && d.Value <= to;
			var result = new DataTable(table);
			lock (StandInData.Sync)
				switch (table)
				{
					case "tblRunsByProject":
						Columns(result, "Project", "Run", "State", "Start", "End", "Duration (minutes)");
						foreach (var run in RunData.All.Where(r => projects.Contains(r.Project) && inRange(r.StartTime)).OrderBy(r => r.Project).ThenBy(r => r.StartTime))
							result.Rows.Add(run.Project, run.Name, run.State, Text(run.StartTime), Text(run.EndTime),
								run.EndTime.HasValue ? ((int)(run.EndTime.Value - run.StartTime.Value).TotalMinutes).ToString() : "");
						break;
					case "tblTimeslotUsageByProject":
						Columns(result, "Project", "Timeslots", "Minutes", "Hosts", "Vusers");
						foreach (var project in Timeslots().Where(t => projects.Contains(t.Item1) && inRange(t.Item2)).GroupBy(t => t.Item1).OrderBy(g => g.Key))
							result.Rows.Add(project.Key, project.Count().ToString(), project.Sum(t => t.Item3.DurationInMinutes).ToString(),
								project.Sum(t => t.Item3.Hosts).ToString(), project.Sum(t => t.Item3.Vusers).ToString());
						break;
					case "tblVUDsUsage":
						Columns(result, "Project", "Timeslot", "Start", "Duration (minutes)", "VUDs");
						foreach (var slot in Timeslots().Where(t => projects.Contains(t.Item1) && inRange(t.Item2) && (t.Item3.VUDs ?? 0) > 0).OrderBy(t => t.Item2))
							result.Rows.Add(slot.Item1, slot.Item3.Name, Text(slot.Item2), slot.Item3.DurationInMinutes.ToString(), slot.Item3.VUDs.Value.ToString());
						break;
					case "tblUsers":
						Columns(result, "User", "Email", "Expires");
						var showExpired = filter["is_show_expired_users"] == "1";
						foreach (var user in StandInData.Get<UsersSeed>("users").Users)
						{
							DateTime expires;
							var hasExpiry = ReportsData.Data.UserExpirations.TryGetValue(user.Name, out expires);
							if (showExpired || !hasExpiry || expires > DateTime.Now)
								result.Rows.Add(user.Name, user.Email, hasExpiry ? Text(expires) : "");
						}
						break;
					default:
						throw new Exception(string.Format("Report table \"{0}\" of category \"{1}\" is not defined", table, category));
				}
			return result;
		}

		/// <summary>The names of the projects that the filter's ids or unique ids name; every project when it names none.</summary>
		private static HashSet<string> ProjectsOf(string ids)
		{
			var wanted = (ids ?? "").Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
			return new HashSet<string>(ServerData.Data.Projects
				.Where(p => wanted.Count == 0 || wanted.Contains(p.Id.ToString()) || wanted.Contains(ReportsData.UniqueId(p)))
				.Select(p => p.Name));
		}

		/// <summary>The timeslots with their project and start.</summary>
		private static IEnumerable<Tuple<string, DateTime?, ReservationRecord>> Timeslots()
		{
			return DialogsData.Data.Reservations.Select(r => Tuple.Create(r.Project ?? ServerDefaultProject, (DateTime?)DialogsData.Started.AddMinutes(r.StartsInMinutes), r)).ToList();
		}

		/// <summary>A timeslot that names no project is the signed-in project's (as the timeslot services read it).</summary>
		private static string ServerDefaultProject
		{
			get { return Security.SSO.AppContext.Current == null ? null : Security.SSO.AppContext.Current.Project; }
		}

		private static void Columns(DataTable table, params string[] names)
		{
			foreach (var name in names)
				table.Columns.Add(name, typeof(string));
		}

		private static string Text(DateTime? date)
		{
			return date.HasValue ? date.Value.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) : "";
		}
	}

	/// <summary>Reads the attributes and elements of the report definitions.</summary>
	public static partial class XmlUtils
	{
		public static string GetOptionalAttribute(XmlElement element, string name, string defaultValue)
		{
			return element != null && element.HasAttribute(name) ? element.GetAttribute(name) : defaultValue;
		}

		public static string GetMandatoryAttribute(XmlElement element, string name)
		{
			if (!element.HasAttribute(name))
				throw new Exception(string.Format("Attribute \"{0}\" is missing in element \"{1}\"", name, element.Name));
			return element.GetAttribute(name);
		}

		/// <summary>The attribute of the element at the path under the element; the default when either is missing.</summary>
		public static string SelectOptionalAttribute(XmlElement element, string path, string name, string defaultValue)
		{
			return GetOptionalAttribute(SelectElement(element, path, true), name, defaultValue);
		}

		public static XmlElement SelectElement(XmlElement element, string path, bool optional)
		{
			var found = element.SelectSingleNode(path) as XmlElement;
			if (found == null && !optional)
				throw new Exception(string.Format("Element \"{0}\" is missing under \"{1}\"", path, element.Name));
			return found;
		}

		public static XmlElement SelectMandatoryElement(XmlElement element, string path)
		{
			return SelectElement(element, path, false);
		}

		/// <summary>The elements at the path; none when the element is missing (optional) or none match (optional).</summary>
		public static XmlElement[] SelectElements(XmlElement element, string path, bool optional)
		{
			if (element == null)
			{
				if (optional)
					return new XmlElement[0];
				throw new Exception(string.Format("No element to select \"{0}\" under", path));
			}
			var found = element.SelectNodes(path).OfType<XmlElement>().ToArray();
			if (found.Length == 0 && !optional)
				throw new Exception(string.Format("No \"{0}\" element under \"{1}\"", path, element.Name));
			return found;
		}
	}
}

namespace IXVEVO.PC.Platform.Common
{
	public static partial class DateUtils
	{
		/// <summary>Milliseconds since 1970-01-01 UTC, as text.</summary>
		public static string ToJavaDate(DateTime date)
		{
			var utc = date.Kind == DateTimeKind.Utc ? date : date.ToUniversalTime();
			return ((long)(utc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds).ToString(CultureInfo.InvariantCulture);
		}
	}
}
