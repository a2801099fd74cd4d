/*
 * Integration tests that drive the site's trend-report pages over HTTP through a SiteFixture
 * shared by the "trend" collection. Each test opens one or more Browser sessions and fetches
 * pages. It posts back WebForms controls by their unique names, calls JSON page methods and web
 * services, and asserts on flattened text or raw markup. The helpers build form fields, scrape
 * ids, rows, views and radio values, and chain user steps. NewReport loads the created report into
 * its browser's session, and pages and dialogs asked for without an id show that report. AddRuns
 * therefore follows NewReport, and seeded reports renamed or deleted here stay changed for later
 * tests in the collection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using IXVEVO.PC.Trending.Business;
using IXVEVO.PC.Trending.Business.ReportManagement;
using IXVEVO.PC.Web.UI.Export;
using IXVEVO.PC.Web.UI.UserSite.Trend.Export;
using Xunit;

namespace UserSite.Tests
{
	/// <summary>The trend reports get a site of their own: they create and rename reports that other parts list.</summary>
	[CollectionDefinition("trend")]
	public class TrendCollection : ICollectionFixture<SiteFixture>
	{
	}

	/// <summary>Trend reports: the list, new reports, duplicates, renames, automatic trending, the service and the API proxy.</summary>
	[Collection("trend")]
	public class TrendTests
	{
		/// <summary>
		/// The one fixture instance xUnit hands to every test class of the "trend" collection, so
		/// all tests here share its site and seeded data.
		/// </summary>
		private readonly SiteFixture _site;

		public TrendTests(SiteFixture site)
		{
			_site = site;
		}

		/// <summary>
		/// Reads the arguments as alternating key and value, so Fields("a", "1", "b", "2") gives
		/// {a: 1, b: 2}. No arguments give an empty dictionary. A repeated key keeps its last
		/// value, and an odd count throws on the missing value.
		/// </summary>
		private static Dictionary<string, string> Fields(params string[] pairs)
		{
			var fields = new Dictionary<string, string>();
			for (var i = 0; i < pairs.Length; i += 2)
				fields[pairs[i]] = pairs[i + 1];
			return fields;
		}

		private static string Text(Page page)
		{
			// Scripts are dropped before the tags so their code never reaches the text. Singleline
			// lets "." cross line breaks, and the lazy match stops at each script's own closing
			// tag.
			var html = Regex.Replace(page.Html, "<script.*?</script>", "", RegexOptions.Singleline);
			// Tags become spaces so adjacent cells stay apart, entities are decoded, and any
			// whitespace run collapses to one space. This is why assertions can expect a grid row
			// as words joined by single spaces, such as "Weekly trend Weekly runs".
			return Regex.Replace(System.Web.HttpUtility.HtmlDecode(Regex.Replace(html, "<[^>]+>", " ")), "\\s+", " ");
		}

		/// <summary>
		/// Posts a UTF-8 JSON body to a page method or .asmx method and fails the test unless the
		/// answer is 200. The raw body is returned, and the assertions expect its result wrapped in
		/// "d".
		/// </summary>
		private static string Json(Browser browser, string path, string json)
		{
			var page = browser.Post(path, new StringContent(json, Encoding.UTF8, "application/json"));
			Assert.Equal(HttpStatusCode.OK, page.Status);
			return page.Html;
		}

		/// <summary>
		/// Tab index follows "tab=": in these tests 0 is the report's overview and 1 the template's
		/// transactions tab.
		/// </summary>
		private const string Report = "Trend/Default.aspx?tab=";
		/// <summary>
		/// Naming-container prefix of the overview's properties controls; the control id is
		/// appended to it.
		/// </summary>
		private const string Overview = "ctl00$PageContent$PropertiesTab$";

		/// <summary>A new report from the first template, opened as the dashboard opens it (its id).</summary>
		private static string NewReport(Browser browser, string name)
		{
			// Only the name is posted, so the page's default template is the one used.
			var page = browser.Click(browser.Get("Trend/CreateNewReport.aspx"), "ctl00$PageContent$btnCreate", Fields("txtName", name));
			// The id comes from the script the page writes on success; with no match the group's
			// value is empty.
			var id = Regex.Match(page.Html, "'ReportId': (\\d+)").Groups[1].Value;
			// Loading with isNewReport true makes this browser's later tab and dialog requests,
			// which carry no report id, show this report.
			Json(browser, "Services/Trend.asmx/LoadTrendReport", "{\"trendReportID\":" + id + ",\"clientWidth\":1200,\"clientHeight\":800,\"isNewReport\":true}");
			return id;
		}

		/// <summary>Adds the finished runs of Project1 (1 and 5001) to the open report, chosen by test set and test as a user does.</summary>
		private static Page AddRuns(Browser browser)
		{
			// The tree posts through its own name nested inside the combo's naming container.
			const string combo = "ctl00$PageContent$SelectTestSetTree$ComboTree", tree = combo + "$TreeInCombo";
			var page = browser.Get("Trend/ChooseResults.aspx");
			// The project is chosen through the page method first, so the tree below lists that
			// project's folders.
			Json(browser, "Trend/ChooseResults.aspx/UpdateSelectedProject", "{\"project\":\"Project1\"}");
			// Node paths are index chains: expand the root, then its first child, then click that
			// child's first child.
			page = browser.PostBack(browser.PostBack(browser.PostBack(page, tree, "Expand:0"), tree, "Expand:0_0"), tree, "Click:0_0_0");
			// The tree's chosen node (Regression \ Nightly set) posts through the combo's field: the set's tests are offered, once.
			page = browser.PostBack(page, combo, "", Fields(combo, "6002"));
			Assert.Contains("Test set: Nightly set [-] Root [-] Regression Nightly set Test: All Nightly load test Peak load test", Text(page));
			// The image button is posted with the load-test dropdown value. Test 6202 lists no
			// runs, and test 201 lists run 5001 and is the one left selected.
			page = ClickImage(browser, page, "ctl00$PageContent$imgBtnGo", "ddlLoadTests", "6202");
			Assert.Contains("No records to display", Text(page));
			page = ClickImage(browser, page, "ctl00$PageContent$imgBtnGo", "ddlLoadTests", "201");
			Assert.Contains("Nightly load test 5001", Text(page));
			// The list's selection field takes row indexes, and "0,1" marks the first two rows.
			page = browser.PostBack(page, "", "", Fields("ctl00$PageContent$list$selected", "0,1"));
			return browser.Click(page, "ctl00$PageContent$btnAdd");
		}

		/// <summary>The overview's rows: each run's id, and "Base" after the baseline's.</summary>
		private static string Runs(Page page)
		{
			// Each overview row shows the truncated test name, then the run id, then " Base" on
			// the baseline. Rows for baseline 1 and run 5001 therefore give "1 Base 5001", in page
			// order.
			return string.Join(" ", Regex.Matches(Text(page), "Nightly load\\.\\.\\. (\\d+( Base)?)").Cast<Match>().Select(m => m.Groups[1].Value));
		}

		/// <summary>
		/// An image button is posted as the click coordinates name.x and name.y, not as name=value,
		/// and ASP.NET raises its click from those. Coordinates overwrite any same-named pairs.
		/// </summary>
		private static Page ClickImage(Browser browser, Page page, string button, params string[] pairs)
		{
			var fields = Fields(pairs);
			fields[button + ".x"] = "1";
			fields[button + ".y"] = "1";
			// Empty event target and argument: only the fields carry the click.
			return browser.PostBack(page, "", "", fields);
		}

		private static string[] Views(Page page)
		{
			// Web part ids in document order; tests count them or take the first (template line
			// view) or last (latest added) view.
			return Regex.Matches(page.Html, "data-webpartid=\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
		}

		/// <summary>The grid's row of the report (its select postback argument).</summary>
		private static string Row(Page page, int reportId)
		{
			// Matches each grid row whose HTML-encoded onclick ends in Select$n, up to its closing
			// tr, across lines. The n captured is the grid's row index, not the report id.
			var rows = Regex.Matches(page.Html, "Select\\$(\\d+)&#39;\\)&quot;\\);\"[^>]*>.*?</tr>", RegexOptions.Singleline);
			// A row is recognised by the report id shown in one of its span cells.
			foreach (Match row in rows)
				if (row.Value.Contains(">" + reportId + "</span>"))
					return "Select$" + row.Groups[1].Value;
			// Null when no row shows the id, which the deletion test asserts.
			return null;
		}

		/// <summary>
		/// The seeded report 7001 is renamed and finally deleted here, so its rows are gone for
		/// later tests sharing the fixture.
		/// </summary>
		[Fact]
		public void TrendingListsEditsAndDeletesTheProjectsReports()
		{
			var browser = _site.NewBrowser();
			var page = browser.Get("Trend/Trending.aspx");
			// The seeded reports have names of their own, the toolbar's images their pictures, a report the date it was made.
			Assert.Contains("Nightly comparison Nightly runs compared", Text(page));
			Assert.DoesNotMatch("<input type=\"image\"[^>]*src=\"\"", page.Html);
			// Selecting row 8401 fills the properties panel, whose text shows the creation date.
			Assert.Contains("Created: 11/20/2026", Text(browser.PostBack(page, "ctl00$PageContent$gridview", Row(page, 8401))));
			// The page method answers true for an existing report.
			Assert.Equal("{\"d\":true}", Json(browser, "Trend/Trending.aspx/ViewReport", "{\"trendReportID\":7001,\"clientWidth\":1000,\"clientHeight\":700}"));
			// Selecting 7001 puts its description into the editable box that the saves below post
			// back.
			page = browser.PostBack(page, "ctl00$PageContent$gridview", Row(page, 7001));
			Assert.Contains("Nightly runs compared", page.Text("txtDescription"));

			// A name that another report has is refused; the report keeps its own.
			page = browser.Click(page, "ctl00$PageContent$btnSaveChanges", Fields("txtName", "Nightly trend"));
			Assert.Contains("alert('The report name is already in use');", page.Html);
			page = browser.Click(page, "ctl00$PageContent$btnSaveChanges", Fields("txtName", "Weekly trend", "txtDescription", "Weekly runs"));
			Assert.Contains("Weekly trend Weekly runs", Text(page));
			// The dashboard service's paged list reads the stored name, so the rename has reached
			// storage and not only this page.
			Assert.Contains("\"Name\":\"Weekly trend\"", Json(browser, "Services/DashboardService.asmx/GetFullDataTrendReport", "{\"startIndex\":0,\"maximumRows\":10,\"sortExpressions\":\"\"}"));

			// Another user has the report open when it is deleted: their save is refused with a message.
			var other = _site.NewBrowser();
			var open = other.Get("Trend/Trending.aspx");
			open = other.PostBack(open, "ctl00$PageContent$gridview", Row(open, 7001));
			page = browser.PostBack(page, "ctl00$PageContent$gridview", Row(page, 7001));
			// Delete is an image button, posted as coordinates.
			page = browser.PostBack(page, "", "", Fields("ctl00$PageContent$imgDelete.x", "1", "ctl00$PageContent$imgDelete.y", "1"));
			Assert.DoesNotContain("Weekly trend", Text(page));
			Assert.Null(Row(page, 7001));
			// The stale page from the other session is submitted after the deletion.
			Assert.Contains("alert('The report information could not be saved.');", other.Click(open, "ctl00$PageContent$btnSaveChanges", Fields("txtName", "Monthly trend")).Html);
		}

		[Fact]
		public void CreateNewReportMakesAReportFromATemplateUnderAFreeName()
		{
			var browser = _site.NewBrowser();
			// Empty width and height parameters still render the template list.
			var page = browser.Get("Trend/CreateNewReport.aspx?W=&H=");
			Assert.Contains("Transactions trend", Text(page));
			// The seeded name differs only in case, so the check ignores case.
			page = browser.Click(page, "ctl00$PageContent$btnCreate", Fields("txtName", "nightly trend"));
			Assert.Contains("A trend report of this name exists", Text(page));
			page = browser.Click(page, "ctl00$PageContent$btnCreate", Fields("txtName", "Sprint trend", "txtDescription", "Sprint runs"));
			var id = Regex.Match(page.Html, "'ReportId': (\\d+)").Groups[1].Value;
			Assert.NotEqual("", id);
			Assert.Contains("\"ReportName\":\"Sprint trend\"", Json(browser, "Services/Trend.asmx/LoadTrendReport", "{\"trendReportID\":" + id + ",\"clientWidth\":1000,\"clientHeight\":700,\"isNewReport\":true}"));
		}

		[Fact]
		public void SaveAsAndTheDashboardDialogsDuplicateAndRenameAReport()
		{
			var browser = _site.NewBrowser();
			// The dialog proposes the report's name with "_1" appended; OK saves a copy under it.
			var page = browser.Get("Trend/SaveAsWindow.aspx?reportId=8402");
			Assert.Contains("value=\"Nightly trend_1\"", page.Html);
			page = browser.Click(page, "ctl00$PageContent$btnOK");
			Assert.Contains("The trend report was saved", Text(page));

			// The selection is held server-side, so the rename dialogs below act on 8401 without
			// an id in their URL.
			Json(browser, "Services/DashboardService.asmx/SetSelectedTrendReport", "{\"id\":8401}");
			page = browser.Get("Trend/Dialogs/RenameTrendingReport.aspx");
			page = browser.Click(page, "ctl00$PageContent$btnSaveAsTrendInfo", Fields("txtSaveAsName", "Nightly trend"));
			Assert.Contains("The trend report name is already in use", Text(page));
			// The list afterwards shows both "Release copy" and "Release trend 2", so this dialog
			// leaves a report of its own under the new name.
			page = browser.Click(page, "ctl00$PageContent$btnSaveAsTrendInfo", Fields("txtSaveAsName", "Release copy"));
			Assert.Contains("'Refresh': true", page.Html);

			page = browser.Get("Trend/Dialogs/RenameTrendReport.aspx");
			Assert.Contains("Runs of each release", page.Text("txtDescription"));
			page = browser.Click(page, "ctl00$PageContent$btnOK", Fields("txtName", "Release trend 2", "txtDescription", "Each release"));
			Assert.Contains("'Refresh': true", page.Html);
			var list = Text(browser.Get("Trend/Trending.aspx"));
			Assert.Contains("Nightly trend_1 Nightly runs", list);
			Assert.Contains("Release copy Runs of each release", list);
			Assert.Contains("Release trend 2 Each release", list);
			// The description alone changes: the report's own name is not taken as in use.
			page = browser.Click(browser.Get("Trend/Dialogs/RenameTrendReport.aspx"), "ctl00$PageContent$btnOK", Fields("txtDescription", "Every release"));
			Assert.Contains("'Refresh': true", page.Html);
			Assert.Contains("Release trend 2 Every release", Text(browser.Get("Trend/Trending.aspx")));

			// A copy of a report whose tab holds more views than the automatic layouts place spreads them over zones A and C, as the report does.
			var id = NewReport(browser, "Spread report");
			// Ticking a checkbox posts back at once and adds that view, so four posts add four
			// views to tab 1.
			var dialog = browser.Get("Trend/AddViewsToTab.aspx?tab=1");
			foreach (var view in new[] { "trt_line", "trt_table", "trt_stacked", "vusers" })
				dialog = browser.PostBack(dialog, "ctl00$PageContent$cb" + view, "", Fields("ctl00$PageContent$cb" + view, "on"));
			// The tab page is requested once after the dialog and before the copy is made.
			browser.Get(Report + "1");
			browser.Click(browser.Get("Trend/SaveAsWindow.aspx?reportId=" + id), "ctl00$PageContent$btnOK");
			// In the service's JSON the report id is the number ending just before ,"Name", so the
			// copy's id is captured there.
			var copy = Regex.Match(Json(browser, "Services/Trend.asmx/GetTrendReports", "{}"), "(\\d+),\"Name\":\"Spread report_1\"").Groups[1].Value;
			Json(browser, "Services/Trend.asmx/LoadTrendReport", "{\"trendReportID\":" + copy + ",\"clientWidth\":1200,\"clientHeight\":800,\"isNewReport\":true}");
			// An explicit id opens the copy rather than the session's report.
			var html = browser.Get(Report + "1&id=" + copy).Html;
			// A web part after the C zone's marker shows zone C received views.
			Assert.Contains("data-webpartid", html.Substring(html.IndexOf("_1_C_Zone\"")));
		}

		[Fact]
		public void TrendSettingsTrendsATestIntoANewReport()
		{
			var browser = _site.NewBrowser();
			// Settings for test 7001; "Whole run" is the option offered first.
			var page = browser.Get("Trend/TrendSettings.aspx?testID=7001");
			Assert.Contains("Whole run", Text(page));
			// Part of each run, and no publishing past the maximum: the choices post the values of their items.
			page = browser.PostBack(page, "ctl00$PageContent$rblTrendOption", "", Fields("ctl00$PageContent$rblTrendOption", Radio(page, "rblTrendOption_1")));
			// Both time fields use the format shown here, and the other name is the seeded
			// report's, which must be refused.
			var fields = Fields("hidAtState", "True", "ctl00$PageContent$chkCreateNewReport", "on", "txtNewReportName", "Nightly trend",
				"ctl00$PageContent$rblMaxRunsAction", Radio(page, "rblMaxRunsAction_1"), "txtTrendedRangeStartTime", "000:01", "txtTrendedRangeEndTime", "000:05");
			page = browser.Click(page, "ctl00$PageContent$btnOK", fields);
			Assert.Contains("A trend report of this name exists.", Text(page));
			fields["txtNewReportName"] = "Automatic trend";
			page = browser.Click(page, "ctl00$PageContent$btnOK", fields);
			// The refresh-status button appears only once trending has started.
			Assert.Contains("btnRefreshTrendStatus", page.Html);
			Assert.Contains("Automatic trend", Text(browser.Get("Trend/Trending.aspx")));
			// Reopening the settings shows the stored choices: the second option of each list and
			// the end time posted.
			page = browser.Get("Trend/TrendSettings.aspx?testID=7001");
			Assert.Matches("id=\"[^\"]*rblTrendOption_1\"[^>]*checked", page.Html);
			Assert.Matches("id=\"[^\"]*rblMaxRunsAction_1\"[^>]*checked", page.Html);
			Assert.Contains("value=\"000:05\"", Regex.Match(page.Html, "<input[^>]*txtTrendedRangeEndTime[^>]*>").Value);
		}

		/// <summary>The value a radio button of the page posts.</summary>
		private static string Radio(Page page, string id)
		{
			// The id is matched by suffix, since the page adds its container prefixes, and id must
			// come before value in the tag. Values are HTML-decoded as a browser would post them;
			// no match gives an empty string.
			return System.Web.HttpUtility.HtmlDecode(Regex.Match(page.Html, "<input id=\"[^\"]*" + id + "\"[^>]*value=\"([^\"]*)\"").Groups[1].Value);
		}

		[Fact]
		public void AReportOpensWithItsOverviewAndTabsAndTrendsTheRunsAdded()
		{
			var browser = _site.NewBrowser();
			var id = NewReport(browser, "Trended runs");
			var page = browser.Get(Report + "0");
			Assert.Contains("Trend report: Trended runs", Text(page));
			// A report without runs opens the choose-results window on first load.
			Assert.Contains("openChooseResultsWindowFirstLoad(" + id + ")", page.Html);
			Assert.Contains("title=\"Views cannot be added to this tab\"", page.Html);

			page = AddRuns(browser);
			Assert.Contains("Project Project1, test Nightly load test, runs: 1, 5001", Text(page));
			// After the add no publishing is pending on the page.
			Assert.Contains("SetNumberOfPublishingRuns(0)", page.Html);
			Assert.Equal("{\"d\":[2,0]}", Json(browser, "Trend/Default.aspx/CheckNumberOfPublishingRunsChanged", "{\"trendReportID\":" + id + "}"));
			page = browser.Get(Report + "0");
			// The first run added is the baseline.
			Assert.Equal("1 Base 5001", Runs(page));
			// Once the report has runs the window no longer opens on load.
			Assert.DoesNotContain("openChooseResultsWindowFirstLoad", page.Html);

			// The template's tab shows the transactions' average response times of both runs.
			page = browser.Get(Report + "1");
			Assert.Contains("Average transaction response time", Text(page));
			// Each series is named by transaction, function and value type, with the run's date
			// and id and its value.
			Assert.Contains("login_Avg_TRT 12/3/2026 (5001) 1.65", Text(page));
			// Toolbar postback argument "1" switches the legend's display, whose text then
			// includes "TRT Avg".
			page = browser.PostBack(page, "ctl00$PageContent$toolbar", "1");
			Assert.Contains("TRT Avg", Text(page));

			// After a refresh the tab keeps its one view, and a series' colour changes.
			var color = Regex.Match(page.Html, "name=\"([^\"]*_color_1)\"").Groups[1].Value;
			page = browser.PostBack(page, color, "", Fields(color, "#123456"));
			// The postback re-renders the tab without adding a second copy of the view.
			Assert.Single(Views(page));
			page = browser.Get(Report + "1");
			Assert.Single(Views(page));
			// The new colour survives a fresh GET because the page script sets it from stored
			// data.
			Assert.Contains("_color_1','#123456')", page.Html);
		}

		[Fact]
		public void TheOverviewRemovesMovesAndRebasesRunsAndKeepsItsColumns()
		{
			var browser = _site.NewBrowser();
			NewReport(browser, "Overview runs");
			AddRuns(browser);
			var page = browser.Get(Report + "0");
			// Toolbar argument 2 makes the selected run the baseline, "1 Base 5001" becoming "1
			// 5001 Base". Argument 3 then moves 5001 first, giving "5001 Base 1", and argument 1
			// removes it, leaving "1 Base".
			page = browser.PostBack(page, Overview + "propertiesToolBar", "2", Fields(Overview + "HidSelectedTrendRunID", "5001", Overview + "HidSelectedRunProject", "Project1"));
			Assert.Equal("1 5001 Base", Runs(page));
			page = browser.PostBack(page, Overview + "propertiesToolBar", "3", Fields(Overview + "HidSelectedTrendRunID", "5001"));
			Assert.Equal("5001 Base 1", Runs(page));
			page = browser.PostBack(page, Overview + "propertiesToolBar", "1", Fields(Overview + "HidSelectedTrendRunID", "5001"));
			Assert.Equal("1 Base", Runs(page));

			page = browser.Get("Trend/SelectColumns.aspx");
			Assert.Contains("Average response time (sec)", page.Text("lbWorkLoadVisible"));
			// Selects the visible column whose value is 10; the left arrow then moves it out of
			// the visible list and OK stores the change.
			page = browser.PostBack(page, "ctl00$PageContent$lbWorkLoadVisible", "", Fields("ctl00$PageContent$lbWorkLoadVisible", "10"));
			page = browser.PostBack(page, "", "", Fields("ctl00$PageContent$imgWorkLoadLeft.x", "1", "ctl00$PageContent$imgWorkLoadLeft.y", "1"));
			page = browser.Click(page, "ctl00$PageContent$btnOK");
			Assert.DoesNotContain("Avg RT", Text(browser.Get(Report + "0")));
		}

		[Fact]
		public void TabsAreAddedRenamedMovedAndDeleted()
		{
			var browser = _site.NewBrowser();
			NewReport(browser, "Tabbed report");
			var page = browser.Get(Report + "1");
			// The add-tab control's name and OK button are posted as plain fields. The new tab
			// becomes index 2, after overview 0 and template tab 1.
			page = browser.PostBack(page, "", "", Fields("ctl00$PageContent$AddTabControl$txtTabName", "Errors", "ctl00$PageContent$AddTabControl$btnOK", "OK"));
			Assert.Contains("value=\"2\"", Regex.Match(page.Html, "<input[^>]*HidSelectedTabIndex[^>]*>").Value);
			page = browser.Get("Trend/RenameTab.aspx?index=2");
			page = browser.Click(page, "ctl00$PageContent$btnOK", Fields("txtTabName", "Failures"));
			Assert.Contains("BrowserWindow.Refresh()", page.Html);
			page = browser.Get(Report + "2");
			// The tab's caption (its name and its actions' menu) is markup, shown as such.
			Assert.Contains("<strong><span >Failures</span><span ><img ", page.Html);
			// Text keeps the caption's order, so the pipes separate tab names in the order the
			// page shows them.
			Assert.Matches("Trend overview \\| Failures \\| Transactions \\|", Text(page));

			// Moving right swaps the tab with its neighbour, as the order asserted next shows.
			page = ClickImage(browser, page, "ctl00$PageContent$imgBtnMoveRight");
			page = browser.Get(Report + "2");
			Assert.Matches("Trend overview \\| Transactions \\| Failures \\|", Text(page));
			page = ClickImage(browser, page, "ctl00$PageContent$imgBtnDeleteTab");
			Assert.DoesNotContain("Failures", Text(browser.Get(Report + "0")));
		}

		[Fact]
		public void ViewsAreAddedToATabChangedAndExportedToCsv()
		{
			var browser = _site.NewBrowser();
			var id = NewReport(browser, "Viewed report");
			AddRuns(browser);
			var page = browser.Get("Trend/AddViewsToTab.aspx?tab=1");
			Assert.Contains("Transaction response time table - Average and maximum response times compared with the baseline", Text(page));
			page = browser.PostBack(page, "ctl00$PageContent$cbtrt_table", "", Fields("ctl00$PageContent$cbtrt_table", "on"));
			page = browser.Get(Report + "1");
			// Columns are name, type, then one value per run; 1.688 is the baseline's average
			// shown rounded.
			Assert.Contains("Transaction response time table Name Type Average Maximum browse TRT 1.688 1.59", Text(page));
			Assert.Matches("title=\"Run ID: 5001, value: [0-9.]+, measurement: browse\"", page.Html);

			// The view added last sits after the template's line view.
			var table = Views(page).Last();
			// A ninth view is refused (another session, whose chosen views the tab never takes).
			var other = _site.NewBrowser();
			// Loading with isNewReport false gives the other session the same report without
			// resetting it.
			Json(other, "Services/Trend.asmx/LoadTrendReport", "{\"trendReportID\":" + id + ",\"clientWidth\":1200,\"clientHeight\":800,\"isNewReport\":false}");
			var dialog = other.Get("Trend/AddViewsToTab.aspx?tab=1");
			foreach (var view in new[] { "trt_line", "trt_table", "trt_stacked", "vusers", "errors", "hits", "custom" })
				dialog = other.PostBack(dialog, "ctl00$PageContent$cb" + view, "", Fields("ctl00$PageContent$cb" + view, "on"));
			Assert.Contains("A tab holds at most 8 views.", dialog.Html);

			// Difference mode compares each run with the baseline's unrounded average. The CSV
			// shows it as 1.6875, so (1.59 - 1.6875) / 1.6875 gives -5.78%, where 1.688 would give
			// -5.81%.
			page = ClickImage(browser, page, "ctl00$PageContent$WebPartMenuControl$imgShowDiffercentageMode", "HidActiveWebPartID", table, "HidActiveWebPartTypeID", "2");
			Assert.Contains("browse TRT 1.688 1.59 (-5.78%)", Text(browser.Get(Report + "1")));

			// The postback only writes the ExportCSV() script; the file itself comes from the
			// separate GET below.
			page = ClickImage(browser, page, "ctl00$PageContent$WebPartMenuControl$imgExportCSV", "HidActiveWebPartID", table, "HidActiveWebPartTypeID", "2");
			Assert.Contains("ExportCSV()", page.Html);
			var csv = browser.Get("Trend/ExportCSV.aspx?wId=" + table + "&download=true");
			Assert.Equal("text/csv", csv.ContentType);
			// The CSV row carries the baseline both rounded and unrounded, then the run's value
			// with its difference.
			Assert.Contains("browse,TRT,1.688,1.6875,1.59 (-5.78%),1.59", csv.Html);

			// The template's line view becomes a table.
			browser.Click(browser.Get(Report + "1"), "ctl00$PageContent$EditTrendViewControl$btnOK", Fields("HidActiveWebPartID", Views(page).First(), "HidActiveWebPartTypeID", "2"));
			Assert.Contains("Average transaction response time Name Type Average browse TRT 1.688 1.59", Text(browser.Get(Report + "1")));
			// A copy of the report, laid out from its stored tab, shows the view as a table too.
			other.Click(other.Get("Trend/SaveAsWindow.aspx?reportId=" + id), "ctl00$PageContent$btnOK");
			var copy = Regex.Match(Json(other, "Services/Trend.asmx/GetTrendReports", "{}"), "(\\d+),\"Name\":\"Viewed report_1\"").Groups[1].Value;
			// The copy has to be loaded before its tab is opened by id.
			Json(other, "Services/Trend.asmx/LoadTrendReport", "{\"trendReportID\":" + copy + ",\"clientWidth\":1200,\"clientHeight\":800,\"isNewReport\":true}");
			Assert.Contains("Average transaction response time Name Type Average browse TRT", Text(other.Get(Report + "1&id=" + copy)));
			// and then a stacked chart.
			browser.Click(browser.Get(Report + "1"), "ctl00$PageContent$EditTrendViewControl$btnOK", Fields("HidActiveWebPartID", Views(page).First(), "HidActiveWebPartTypeID", "3"));
			var stacked = browser.Get(Report + "1");
			// Legend cells are padded with non-breaking spaces, folded to plain spaces before
			// matching.
			Assert.Contains("Hide legend V C Type Function Scale Name TRT Avg 1 login", Regex.Replace(Text(stacked), "[\\s\u00a0]+", " "));
			Assert.Matches("title=\"Run: 5001, value: [0-9.]+, measurement: browse\"", stacked.Html);

			page = browser.Click(browser.Get(Report + "1"), "ctl00$PageContent$EditTrendViewInfoControl$btnOK", Fields("HidActiveWebPartID", table, "HidActiveWebPartTypeID", "2", "EditTrendViewInfoControl$txtViewName", "Response table"));
			Assert.Contains("Response table Name Type", Text(browser.Get(Report + "1")));
			// Alone in the tab, the table is full screen: its pager's box sets the rows of a page, and its change clicks the view's button.
			ClickImage(browser, browser.Get(Report + "1"), "ctl00$PageContent$WebPartMenuControl$imgDeleteView", "HidActiveWebPartID", Views(page).First(), "HidActiveWebPartTypeID", "3");
			page = browser.Get(Report + "1");
			Assert.Contains("Page 1 of 1, items 1 to 3 of 3 Page size:", Text(page));
			// The page-size box's script names the id of the button it clicks; that id then leads
			// to the button's posting name.
			var button = Regex.Match(page.Html, "name=\"hidSize\"[^>]*getElementById\\('([^']*)'\\)").Groups[1].Value;
			page = browser.Click(page, Regex.Match(page.Html, "name=\"([^\"]*)\"[^>]*id=\"" + button + "\"").Groups[1].Value, Fields("hidSize", "2"));
			// With two rows a page, three items give two pages. Login's -18.52% is (1.65 - 2.025)
			// / 2.025, and -10.71% is (2.5 - 2.8) / 2.8.
			Assert.Contains("login TRT 2.025 1.65 (-18.52%) 2.8 2.5 (-10.71%) 1 2 Page 1 of 2, items 1 to 2 of 3 Page size:", Text(page));
			page = ClickImage(browser, browser.Get(Report + "1"), "ctl00$PageContent$WebPartMenuControl$imgDeleteView", "HidActiveWebPartID", table, "HidActiveWebPartTypeID", "2");
			Assert.DoesNotContain("Response table", Text(browser.Get(Report + "1")));
		}

		[Fact]
		public void ThresholdsAreSavedOrRestored()
		{
			var browser = _site.NewBrowser();
			NewReport(browser, "Thresholds report");
			var page = browser.Get("Trend/SetThreshold.aspx");
			Assert.Contains("Transaction Response Time (TRT)", Text(page));
			// Major1 is posted as 50, then the refresh-layout button closes the dialog.
			page = browser.PostBack(page, "ctl00$PageContent$Major1", "", Fields("Major1", "50"));
			page = browser.Click(page, "ctl00$PageContent$btnRefreshLayout");
			Assert.Contains("closeWin();", page.Html);
			page = browser.Get("Trend/SetThreshold.aspx");
			// The stored major value is still 20 afterwards, so the refresh path did not store the
			// 50.
			Assert.Contains("value=\"20\"", Regex.Match(page.Html, "<input[^>]*name=\"ctl00\\$PageContent\\$Major1\"[^>]*>").Value);

			// Minor 25 exceeds the stored major 20 and is refused; 15 is accepted and kept.
			Assert.Contains("The minor regression must not be larger than the major regression.", Text(browser.Click(page, "ctl00$PageContent$btnOK", Fields("Minor1", "25"))));
			page = browser.Click(page, "ctl00$PageContent$btnOK", Fields("Minor1", "15"));
			Assert.Contains("GetRadWindow().Close()", page.Html);
			Assert.Contains("value=\"15\"", Regex.Match(browser.Get("Trend/SetThreshold.aspx").Html, "<input[^>]*name=\"ctl00\\$PageContent\\$Minor1\"[^>]*>").Value);
		}

		[Fact]
		public void AViewsMeasurementsAndValuesAreConfigured()
		{
			var browser = _site.NewBrowser();
			var id = NewReport(browser, "Configured report");
			AddRuns(browser);
			// The first view of tab 1 is the template's line view.
			var view = Views(browser.Get(Report + "1")).First();
			var url = "Trend/MeasurementsConfiguration.aspx?id=" + id + "&wId=" + view + "&tabIndex=1";
			var page = browser.Get(url);
			Assert.Contains("Transaction Response Time", Text(page));
			Assert.Contains("login", Text(page));
			// Statistical functions are posted joined by "#", and "Avg#Max" adds a Max series to
			// the chart.
			page = browser.Click(page, "ctl00$PageContent$btnOK", Fields("Current_SelectedStatisticalFunctions", "Avg#Max"));
			Assert.Contains("RefreshActiveWebPart()", page.Html);
			Assert.Contains("TRT Max 1 login", Regex.Replace(Text(browser.Get(Report + "1")), "\u00a0", " ").Replace("  ", " "));

			// Logout unticked: the view keeps the others, which the dialog shows chosen when it opens again.
			page = browser.Get(url);
			// Each measurement row carries an HTML-encoded key. Every key except logout's is kept,
			// and they are joined by "&" as the page's own field joins them.
			var keys = Regex.Matches(page.Html, "msrKey=\"([^\"]*)\"").Cast<Match>().Select(m => System.Web.HttpUtility.HtmlDecode(m.Groups[1].Value)).Where(k => !k.Contains("logout")).ToList();
			// SelectAll 0 makes the posted list, not all measurements, decide the view's series.
			page = browser.Click(page, "ctl00$PageContent$btnOK", Fields("Current_SelectAll", "0", "Current_SelectedMeasurementIDs", string.Join("&", keys)));
			var chart = Text(browser.Get(Report + "1"));
			Assert.Contains("login_Avg_TRT", chart);
			Assert.DoesNotContain("logout_Avg_TRT", chart);
			page = browser.Get(url);
			// The Last_ field holds the stored selection, which the dialog reloads as chosen.
			Assert.Equal(string.Join("&", keys), Browser.FormFields(page.Html)["ctl00$PageContent$Last_SelectedMeasurementIDs"]);
			// Without rules no row is ticked and locked by one.
			Assert.Matches("name=logout;machine=\\]\"><input [^>]*name=\"[^\"]*\" onclick=\"checkMeasurementChanged\\(this\\);\" />", page.Html);

			// A rule picks the measurements by name, and is kept.
			page = browser.Click(browser.Get(url), "ctl00$PageContent$btnApply", Fields("Current_GroupHasRules", "1", "Current_GroupRules", "log.*"));
			Assert.Contains("RefreshActiveWebPart()", page.Html);
			Assert.Equal("log.*", Browser.FormFields(browser.Get(url).Html)["ctl00$PageContent$Last_GroupRules"]);
			Assert.Contains("logout_Avg_TRT", Text(browser.Get(Report + "1")));
		}

		[Fact]
		public void MappingsAreAddedEditedAndDeleted()
		{
			var browser = _site.NewBrowser();
			NewReport(browser, "Mapped report");
			AddRuns(browser);
			var page = browser.Get("Trend/Mapping.aspx");
			page = browser.Click(page, "ctl00$PageContent$btnAdd", Fields("txtMappingName", "Sign in", "txtMappingDescription", "Sign-in time", "ctl00$PageContent$listMappingDataType", "Transaction"));
			Assert.Contains("Sign in Sign-in time", Text(page));
			// Only the case differs from the existing mapping, so the check ignores case.
			page = browser.Click(page, "ctl00$PageContent$btnAdd", Fields("txtMappingName", "sign in"));
			Assert.Contains("The mapping name is already in use.", Text(page));
			// A name of spaces counts as empty.
			Assert.Contains("Enter a mapping name.", Text(browser.Click(page, "ctl00$PageContent$btnAdd", Fields("txtMappingName", " "))));

			// Run ids come from the script's GROUPS entries, and the pattern takes only ids that
			// do not start with 0.
			var runs = Regex.Matches(page.Html, "GROUPS\\[([1-9]\\d*)\\]").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
			page = browser.PostBack(page, "ctl00$PageContent$list", "Select:0");
			// One mapping line per run, "run#TRT^login^", joined by newlines, maps each run's
			// login transaction.
			page = browser.Click(page, "ctl00$PageContent$btnSaveChanges", Fields("txtName", "Sign in mapped", "HidMappingData", string.Join("\n", runs.Select(r => r + "#TRT^login^"))));
			Assert.Contains("Sign in mapped Sign-in time", Text(page));
			Assert.Contains("MAPPED_MEASUREMENTS[" + runs[0] + "]", page.Html);

			page = browser.PostBack(page, "ctl00$PageContent$list", "Select:0");
			// Toolbar argument 2 with a mapping selected deletes it.
			page = browser.PostBack(page, "ctl00$PageContent$toolbar", "2");
			Assert.DoesNotContain("Sign in mapped", Text(page));
		}

		[Fact]
		public void AReportIsExportedToPdfWithItsUploadedLogo()
		{
			var browser = _site.NewBrowser();
			// Before any upload the handler answers with a redirect to the default image, read
			// from the response's Location.
			Assert.EndsWith("/loadtest/Images/PC_logo.png", browser.Get("Trend/Logo.ashx", false).Location);
			NewReport(browser, "Exported report");
			AddRuns(browser);
			var page = browser.Get("Trend/AddViewsToTab.aspx?tab=1");
			browser.PostBack(page, "ctl00$PageContent$cbtrt_stacked", "", Fields("ctl00$PageContent$cbtrt_stacked", "on"));
			// Toolbar argument 6 answers with the script that opens the PDF export window.
			page = browser.PostBack(browser.Get(Report + "1"), "ctl00$PageContent$toolbar", "6");
			Assert.Contains("OpenExportPDFWindow()", page.Html);

			page = browser.Get("Trend/ExportPDF.aspx");
			Assert.Contains("Transactions Average transaction response time", Text(page).Replace("\u00a0", " ").Replace("  ", " "));
			// A file upload needs multipart; every form field, hidden state included, is copied
			// over along with the preview button.
			var form = new MultipartFormDataContent();
			var fields = Browser.FormFields(page.Html);
			fields["ctl00$PageContent$btnPreview"] = "Preview";
			foreach (var field in fields)
				form.Add(new StringContent(field.Value), field.Key);
			var logo = new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 };
			form.Add(new ByteArrayContent(logo), "ctl00$PageContent$imgLogoUpload", "logo.png");
			page = browser.Post("Trend/ExportPDF.aspx", form);
			Assert.Contains("Logo.ashx", page.Html);
			// The logo handler returns exactly the bytes uploaded in this session.
			Assert.Equal(logo, browser.Get("Trend/Logo.ashx").Body);

			// With the tab's views: the line view's legend lists the measurements the page shows.
			var tab = Regex.Match(page.Html, "name=\"(ctl00\\$PageContent\\$\\d+)\"").Groups[1].Value;
			page = browser.Click(browser.PostBack(page, tab, "", Fields(tab, "on")), "ctl00$PageContent$btnOk", Fields("txtReportTitle", "Nightly PDF"));
			Assert.Contains("closeWindowStartDownload();", page.Html);
			var pdf = browser.Get("PCControls/ExportPDFHandler.ashx");
			Assert.Equal("application/pdf", pdf.ContentType);
			Assert.Contains("(Nightly PDF)", Encoding.ASCII.GetString(pdf.Body));
			// A PDF page draws text with "(string) Tj", so the captures list the page's texts in
			// drawing order.
			var texts = string.Join(" | ", Regex.Matches(Encoding.ASCII.GetString(pdf.Body), "\\((.*?)\\) Tj").Cast<Match>().Select(m => m.Groups[1].Value));
			Assert.Contains("Name |  |  | TRT | Avg | 1 | login", texts);
			// The stacked view added to the tab: its chart (the line view's and its own) and its legend.
			Assert.Equal(2, Regex.Matches(Encoding.ASCII.GetString(pdf.Body), "/Subtype /Image").Count);
			Assert.Contains("Transaction response time stacked | C | Type | Function | Scale | Name |  | TRT | Avg | 1 | login", texts);
		}

		/// <summary>The trending engine's call of the site: a report (the seeded release trend, two tabs) to PDF, every view as a table.</summary>
		[Fact]
		public void TheEngineExportsAReportToPdfWithEveryViewAsATable()
		{
			// The engine path runs in the test process with no browser, loading seeded report 8401
			// and its data straight from the business layer.
			var report = ReportsManager.LoadReport(8401);
			ReportsManager.LoadReportData(report);
			IExportTrendingReportToPDF export = new ExportTrendingReportToPdfNoUi(report, new ExportToPDFSettings { ProjectName = "Project1" });
			export.Title = "Releases";
			// The published bytes are read as ASCII so the PDF's text operators can be matched.
			var pdf = Encoding.ASCII.GetString(export.PublishReport().ToArray());
			// The document's texts in order, as the page content shows them ("(text) Tj").
			var texts = string.Join(" | ", Regex.Matches(pdf, "\\((.*?)\\) Tj").Cast<Match>().Select(m => m.Groups[1].Value.Replace("\\", "")));
			Assert.Contains("Response times | Login response time", texts);
			Assert.Contains("Load | Running Vusers", texts);
			// A run's column once, headed by its date and name under its value type.
			Assert.Contains("Login response time | Name | Type | Avg |  |  | ", texts);
			Assert.Contains(" (Project1_5001) | login | TRT | 2.025 | 1.65 (-18.52%)", texts);
		}

		[Fact]
		public void ThinApiHandlerForwardsToTheProjectsRestApiOnTheSameHostOnly()
		{
			var browser = _site.NewBrowser();
			// A relative endpoint is forwarded to the project's REST API, and its answer is passed
			// back.
			var page = browser.Get("Trending/ThinApiHandler.ashx?endpoint=runs/5001");
			Assert.Equal(HttpStatusCode.OK, page.Status);
			Assert.Contains("\"Name\":\"Run 5001\"", page.Html);
			// A missing run keeps the API's 404 and message.
			page = browser.Get("Trending/ThinApiHandler.ashx?endpoint=runs/999");
			Assert.Equal(HttpStatusCode.NotFound, page.Status);
			Assert.Contains("runs 999 was not found", page.Html);
			// An absolute URL pointing to another host is refused with 400 and not forwarded.
			Assert.Equal(HttpStatusCode.BadRequest, browser.Get("Trending/ThinApiHandler.ashx?endpoint=http://example.org/runs").Status);
		}

		[Fact]
		public void TrendServiceListsReportsAndTheToolbarsState()
		{
			var browser = _site.NewBrowser();
			Assert.Contains("\"Name\":\"Nightly trend\"", Json(browser, "Services/Trend.asmx/GetTrendReports", "{}"));
			Assert.Contains("\"isAllowCreateNew\":\"True\"", Json(browser, "Services/Trend.asmx/GetToolBarState", "{}"));
			// An unknown report id loads nothing and the service answers null.
			Assert.Equal("{\"d\":null}", Json(browser, "Services/Trend.asmx/LoadTrendReport", "{\"trendReportID\":999,\"clientWidth\":1000,\"clientHeight\":700,\"isNewReport\":false}"));
		}
	}
}
