/*
 * Drives the site's standard and cloud usage report pages through the shared site fixture,
 * asserting on returned HTML, content types and downloaded file bodies. Each test takes a fresh
 * Browser, and page objects are chained, each result becoming the page the next click or postback
 * starts from. Fields turns alternating name and value arguments into a form-field dictionary.
 * GenerateCloudReport and GraphOfHosts build on it to open a cloud report for all time, or switch
 * it to a Hosts graph. PdfText inflates a PDF's zlib streams so drawn text can be searched. Cloud
 * postbacks resend the account selection each time so both accounts stay checked.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace UserSite.Tests
{
	/// <summary>The standard reports (report screens, report bodies, exports) and the usage reports (project reports, cloud usage reports).</summary>
	[Collection("site")]
	public class ReportsTests
	{
		private const string Content = "ctl00$PageContent$";
		/// <summary>
		/// Name prefix of the cloud report's controls; joined with an id such as btnGenerate it
		/// gives the posted field or event-target name.
		/// </summary>
		private const string Cloud = "ctl00$PageContent$CloudReport$";
		private readonly SiteFixture _site;
		/// <summary>Both cloud accounts stay checked (the test browser sends one value a field name).</summary>
		private static readonly Dictionary<string, string> AllAccounts = Fields("comboAccounts$checked", "0,1");

		/// <summary>
		/// xUnit injects the collection fixture, so every test in the "site" collection shares the
		/// one started site.
		/// </summary>
		public ReportsTests(SiteFixture site)
		{
			_site = site;
		}

		/// <summary>
		/// Pairs alternating arguments: ("a","1","b","2") gives {a:"1", b:"2"}. A repeated name
		/// keeps its later value because the indexer overwrites. An odd count throws on reading
		/// pairs[i + 1] past the end.
		/// </summary>
		private static Dictionary<string, string> Fields(params string[] pairs)
		{
			var fields = new Dictionary<string, string>();
			for (var i = 0; i < pairs.Length; i += 2)
				fields[pairs[i]] = pairs[i + 1];
			return fields;
		}

		/// <summary>The cloud report of that name generated for all time and both cloud accounts.</summary>
		private static Page GenerateCloudReport(Browser browser, string name, params string[] fields)
		{
			// The height in the address is what the report uses while the session has no dashboard
			// size, as the credits test checks.
			var page = browser.Get("Reports/UsageReports.aspx?name=" + name + "&height=600");
			Assert.Equal(HttpStatusCode.OK, page.Status);
			// Defaults go in first and the caller's pairs overwrite them, so a caller can change
			// the date range or add a field such as hidTimeFrameView. An odd number of extras
			// throws, as in Fields.
			var all = Fields("DateRangePicker1", "All", "comboAccounts$checked", "0,1");
			for (var i = 0; i < fields.Length; i += 2)
				all[fields[i]] = fields[i + 1];
			// Returns the generated report page, which callers use as the starting point for tab
			// switches, graph modes and drill-downs.
			return browser.Click(page, Cloud + "btnGenerate", all);
		}

		/// <summary>The page's graph mode combo with its "Hosts" item chosen (the value the markup gives that item).</summary>
		private static Dictionary<string, string> GraphOfHosts(Page page)
		{
			// Reads the value the markup gives the Hosts option instead of fixing it in the test,
			// so a change of that value doesn't break the graph requests.
			var hosts = Regex.Match(page.Html, "<option value=\"([^\"]*)\">Hosts</option>").Groups[1].Value;
			// hidViewState set to Graph asks for the graph view. The accounts pair is repeated so
			// both accounts stay selected in that postback.
			return Fields("hidViewState", "Graph", "comboAccounts$checked", "0,1", Cloud + "comboGraphViewMode", hosts);
		}

		/// <summary>The text of a PDF's compressed streams (its pages' drawing operators).</summary>
		private static string PdfText(byte[] pdf)
		{
			// ISO-8859-1 maps each byte to exactly one char, so an index in raw is the same offset
			// in pdf. The MemoryStream slice below depends on that.
			var raw = Encoding.GetEncoding("ISO-8859-1").GetString(pdf);
			var text = new StringBuilder();
			// A stream compressed by zlib starts with 0x78, two header bytes before its deflate data.
			foreach (Match m in Regex.Matches(raw, "(?<!end)stream\r?\n\x78"))
			{
				// One past the matched 0x78 skips the second zlib header byte, so DeflateStream
				// gets raw deflate data. If the 0x78 sits at offset 99, m.Index + m.Length is 100
				// and inflating starts at 101.
				var start = m.Index + m.Length + 1;
				// The slice runs from start up to the next "endstream" after it.
				using (var inflate = new DeflateStream(new MemoryStream(pdf, start, raw.IndexOf("endstream", start) - start), CompressionMode.Decompress))
					text.Append(new StreamReader(inflate, Encoding.GetEncoding("ISO-8859-1")).ReadToEnd());
			}
			// The inflated texts of all streams are joined in file order with no separator.
			return text.ToString();
		}

		[Fact]
		public void ReportScreenShowsItsGroupsReportsMenusAndTheFilterControlItNames()
		{
			var browser = _site.NewBrowser();
			var usage = browser.Get("ReportPageEx.aspx?name=ProjectUsage");
			Assert.Equal("Project usage", usage.Text("lblReportTitle"));
			// These asserts match the screen script's literal text, so any change in quoting or
			// spacing in the rendered groups fails them.
			Assert.Contains("reports:[{name: \"RunsByProject\", title: \"Runs\", descr: \"Runs by project\"}", usage.Html);
			Assert.Contains("{title: \"Timeslots\", img: \"Images/blank.gif\", reports: [{name: \"TimeslotUsageByProject\"}]}", usage.Html);
			Assert.Contains("DateRangePicker1", usage.Html);

			var vuds = browser.Get("ReportPageEx.aspx?name=VUDs");
			Assert.Contains("value=\"All Projects Selected\"", vuds.Html);
			Assert.Contains("Show expired users", browser.Get("ReportPageEx.aspx?name=Users").Html);
			// An unknown screen name answers with a 302 Found instead of a page.
			Assert.Equal(HttpStatusCode.Found, browser.Get("ReportPageEx.aspx?name=Nothing", false).Status);
		}

		[Fact]
		public void ReportBodyShowsTheFilteredReportAndTheScreenRemembersFilterAndReport()
		{
			var browser = _site.NewBrowser();
			// The filter travels in the address as name=value. With expired users hidden, the grid
			// has the current account but not the expired one, and hidHasData is 1.
			var current = browser.Get("ReportBodyViewer.aspx?screen=Users&name=Users&filter=is_show_expired_users=0&width=800&height=600");
			Assert.Contains("<td>sa</td>", current.Html);
			Assert.DoesNotContain("<td>viewer</td>", current.Html);
			Assert.Contains("value=\"1\"", Regex.Match(current.Html, "<input[^>]*hidHasData[^>]*>").Value);

			var all = browser.Get("ReportBodyViewer.aspx?screen=Users&name=Users&filter=is_show_expired_users=1");
			Assert.Contains("<td>viewer</td><td>viewer@localhost</td><td>2025-06-30 00:00</td>", all.Html);

			// daterange takes a start..end pair. A run shows in a range covering its day and is
			// absent from a later range.
			var runs = browser.Get("ReportBodyViewer.aspx?screen=ProjectUsage&name=RunsByProject&filter=daterange=2026-12-01..2026-12-03");
			Assert.Contains("<td>Project1</td><td>Run 5001</td><td>Finished</td><td>2026-12-03 10:00</td><td>2026-12-03 10:10</td><td>10</td>", runs.Html);
			Assert.DoesNotContain("Run 5001", browser.Get("ReportBodyViewer.aspx?screen=ProjectUsage&name=RunsByProject&filter=daterange=2026-12-04..2026-12-31").Html);

			// Loaded after the bodies, the Users screen recalls the filter last used for it
			// (expired shown, 1) and its selected report. The later ProjectUsage bodies don't
			// change that, so the memory is kept per screen.
			var screen = browser.Get("ReportPageEx.aspx?name=Users");
			Assert.Contains("var reportFilterData = {\"is_show_expired_users\": \"1\"};", screen.Html);
			Assert.Contains("var reportSelected = \"Users\";", screen.Html);
			Assert.Matches("<input[^>]*btnShowExpired\"[^>]*checked", screen.Html);
		}

		[Fact]
		public void ExporterReturnsTheGroupsReportsAsPdfOrExcel()
		{
			var browser = _site.NewBrowser();
			// The exporter page is fetched first and its OK button clicked. The Excel export is
			// XML, so its text is searched directly.
			var excelPage = browser.Get("ReportingEx/ReportExporter.aspx?name=Users&format=excel&filter=is_show_expired_users=1");
			var excel = browser.Click(excelPage, "btnOK");
			Assert.Equal("application/vnd.ms-excel", excel.ContentType);
			Assert.Contains("<Worksheet ss:Name=\"Users\">", excel.Html);
			Assert.Contains("<Data ss:Type=\"String\">viewer</Data>", excel.Html);

			// The PDF's page content is compressed, so the header is looked for in PdfText's
			// inflated output. There the parentheses appear escaped, as PDF string syntax needs.
			var pdf = browser.Click(browser.Get("ReportingEx/ReportExporter.aspx?name=ProjectUsage&format=pdf&filter=daterange=All"), "btnOK");
			Assert.Equal("application/pdf", pdf.ContentType);
			Assert.StartsWith("%PDF-", Encoding.ASCII.GetString(pdf.Body, 0, 5));
			// The runs' header "Duration (minutes)" is wrapped in its cell, not cut.
			Assert.Contains("\\(minutes\\)", PdfText(pdf.Body));
		}

		[Fact]
		public void UsageReportsHostTheProjectReportsAndKeepTheContainerSize()
		{
			var browser = _site.NewBrowser();
			var page = browser.Get("ReportingEx/UsageReports.aspx");
			Assert.Contains("src=\"/Admin/index.html?projectUID=project-1\"", page.Html);
			// SetContainerSize is a page method posted as JSON. A later postback of the page
			// renders the stored 700 height.
			var size = browser.Post("ReportingEx/UsageReports.aspx/SetContainerSize", new StringContent("{\"width\":\"1200\",\"height\":\"700\"}", Encoding.UTF8, "application/json"));
			Assert.Equal(HttpStatusCode.OK, size.Status);
			Assert.Contains("height: 700px", browser.PostBack(page, "").Html);
		}

		[Fact]
		public void CloudUsageReportsShowGridsWithTotalsTabsAndGraphs()
		{
			var browser = _site.NewBrowser();
			var credits = GenerateCloudReport(browser, "CreditsByType");
			Assert.Equal("Cloud Credits by Type", credits.Text("lblReportTitle"));
			// A new session has no dashboard size: the report takes the height its address gives.
			Assert.Contains("radPageView\" style=\"height:600px;", credits.Html);
			// Headers with a line break split size and measure, one Credits and one Hosts column
			// per size.
			Assert.Contains("<th align=\"center\">Large<br />Credits</th><th>Large<br />Hosts</th>", credits.Html);
			Assert.Contains("<td>DEFAULT/Project1</td><td>10.0</td><td>1</td><td>3.0</td><td>1</td>", credits.Html);
			Assert.Contains("<td>Total</td><td align=\"center\">10.0</td>", credits.Html);
			Assert.DoesNotContain("Project2", credits.Html);

			// Tab argument "1" selects the second tab, counting from zero. AllAccounts keeps both
			// accounts checked through the postback.
			var organizations = browser.PostBack(credits, Cloud + "tabs$tabStrip", "1", AllAccounts);
			Assert.Contains("<td>DEFAULT/Project1</td><td>13.0</td><td>2</td>", organizations.Html);
			// With the Hosts graph mode the chart replaces the grid. The host counts it plots are
			// asserted as table cells; the &amp; is the HTML-encoded ampersand.
			var graph = browser.Click(organizations, Cloud + "btnGenerate", GraphOfHosts(organizations));
			Assert.Contains("hostedControl_chart", graph.Html);
			Assert.DoesNotContain("hostedControl_reportGrid", graph.Html);
			Assert.Contains("<td>R&amp;D</td><td>2</td>", graph.Html);

			// hidTimeFrameView set to Days gives one column per day, so the headers carry dates.
			var days = GenerateCloudReport(browser, "AccountsUsage", "hidTimeFrameView", "Days");
			Assert.Contains("2026-11-02<br />Credits", days.Html);
			Assert.Contains("<td>2026-11-02</td><td>2</td>", browser.Click(days, Cloud + "btnGenerate", GraphOfHosts(days)).Html);
			// A separate browser, and so a separate session, opens the Utilization report, so it
			// starts without the cloud report state left by the steps above.
			var utilization = GenerateCloudReport(_site.NewBrowser(), "Utilization");
			Assert.Contains("<td>DEFAULT/Project1</td><td>180</td><td>180</td><td>6.5</td>", utilization.Html);
		}

		[Fact]
		public void OperationsDrillDownToHostsAndAHostsUsageAndBack()
		{
			var browser = _site.NewBrowser();
			var operations = GenerateCloudReport(browser, "Operations");
			Assert.Equal("Operations", operations.Text("reportTypeLabel"));
			Assert.Contains("<td>701</td>", operations.Html);
			// The toolbar's export (no grid of its own here) downloads the workbook from the handler its script names for this
			// report alone (a greyed button elsewhere, with no grid export button, does nothing).
			var script = browser.Get(Regex.Match(operations.Html, "src=\"/loadtest/(Reports/ReportToolBar.ascx.js)\"").Groups[1].Value).Html;
			// The pattern needs the name=Operations line to be directly followed by the line
			// naming the handler. The .* parts don't cross line breaks, so the match spans exactly
			// two lines.
			var workbook = browser.Get(Regex.Match(script, "name=Operations.*\n.*/loadtest/(PCControls/OperationReportDownload.ashx)").Groups[1].Value);
			Assert.Equal("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", workbook.ContentType);
			var sheet = new MemoryStream();
			// The xlsx is a zip. The first sheet's XML is extracted with Ionic.Zip, and its cell
			// and inline-string tags are stripped so neighbouring t elements can be matched as one
			// string.
			Ionic.Zip.ZipFile.Read(new MemoryStream(workbook.Body))["xl/worksheets/sheet1.xml"].Extract(sheet);
			Assert.Contains("<t>701</t><t>2026-11-02 08:00</t><t>Provision</t>", Regex.Replace(Encoding.UTF8.GetString(sheet.ToArray()), "</?(c|is)\\b[^>]*>", ""));

			// r1 is the first operation row. Its host button drills into the hosts list, and
			// reportTypeLabel tells which level is shown.
			var hosts = browser.PostBack(operations, Cloud + "reportOperationsGrid$ctl00$r1$btnHost", "", AllAccounts);
			Assert.Equal("Hosts", hosts.Text("reportTypeLabel"));
			Assert.Contains("<td>cloud-lg-1</td>", hosts.Html);
			Assert.Contains("<td>cloud-lg-2</td>", hosts.Html);

			// The usage button of the first host row drills down once more, to that host's runs
			// with their durations.
			var usage = browser.PostBack(hosts, Cloud + "reportGridHosts$ctl00$r1$btncolumnUsage", "", AllAccounts);
			Assert.Equal("Usage", usage.Text("reportTypeLabel"));
			Assert.Contains("<td>Project1</td><td>Run 1</td><td>2026-11-02 08:30</td><td>2026-11-02 10:30</td><td>02:00</td>", usage.Html);

			// The back buttons are chained inside out: first back to the hosts, then back to
			// operations, where the full list shows 702 again.
			var back = browser.PostBack(browser.PostBack(usage, Cloud + "btnBackToHost", "", AllAccounts), Cloud + "btnBackToOperations", "", AllAccounts);
			Assert.Equal("Operations", back.Text("reportTypeLabel"));
			Assert.Contains("<td>702</td>", back.Html);
			// The hosts that an operation terminated are listed again on the way back from a host's usage.
			var terminated = browser.PostBack(operations, Cloud + "reportOperationsGrid$ctl00$r2$btnHost", "", AllAccounts);
			// The second operation's first host is drilled into and backed out of. The hosts list
			// shown afterwards must still include cloud-lg-2.
			var usageBack = browser.PostBack(browser.PostBack(terminated, Cloud + "reportGridHosts$ctl00$r1$btncolumnUsage", "", AllAccounts), Cloud + "btnBackToHost", "", AllAccounts);
			Assert.Contains("<td>cloud-lg-2</td>", usageBack.Html);
			// From the hosts list, a host's terminate-operation button narrows operations to the
			// one that terminated it: 702 is listed, 701 is not.
			var terminatedBy = browser.PostBack(hosts, Cloud + "reportGridHosts$ctl00$r1$btnTerminateOperation", "", AllAccounts);
			Assert.Contains("<td>702</td>", terminatedBy.Html);
			Assert.DoesNotContain("<td>701</td>", terminatedBy.Html);
		}

		[Fact]
		public void CloudReportGridExportsToCsvAndPdfAndTheToolbarOpensItsHelpTopic()
		{
			var browser = _site.NewBrowser();
			var credits = GenerateCloudReport(browser, "CreditsByType");
			// The help button's onclick passes a topic number fixed in the markup and returns
			// false, so no postback follows.
			Assert.Contains("onclick=\"ShowHelp(20051); return false;\"", credits.Html);
			// Both exports start from the same generated page with AllAccounts. The CSV quotes
			// every value and turns the headers' line breaks into spaces.
			var csv = browser.Click(credits, Cloud + "hostedControl$btnExport2CSV", AllAccounts);
			Assert.Equal("text/csv", csv.ContentType);
			Assert.Contains("\"Project\",\"Large Credits\",\"Large Hosts\",\"Medium Credits\",\"Medium Hosts\"", csv.Html);
			Assert.Contains("\"DEFAULT/Project1\",\"10.0\",\"1\",\"3.0\",\"1\"", csv.Html);
			var pdf = browser.Click(credits, Cloud + "hostedControl$btnExport2PDF", AllAccounts);
			Assert.Equal("application/pdf", pdf.ContentType);
			// This export's row text is found in the raw body without inflating, with the cells
			// joined by " | ".
			Assert.Contains("(Project | Large Credits | Large Hosts | Medium Credits | Medium Hosts)", pdf.Html);
			Assert.Contains("(DEFAULT/Project1 | 10.0 | 1 | 3.0 | 1)", pdf.Html);
		}
	}
}
