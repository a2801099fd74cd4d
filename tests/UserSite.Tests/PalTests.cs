/*
 * Drives the site's production-analysis pages through browsers from the shared site fixture: it
 * posts forms and JSON services, then checks page text, markup and downloads. The helpers at the
 * top do the common work. They turn name/value pairs into form fields, reduce markup to searchable
 * text, find grid row indexes, create fresh reports and open new tabs. Many dialogs take no id and
 * act on the data set or report chosen earlier in the same browser, so tests pick data set 6971
 * through the dashboard service or open a report first. Tests that change shared report 6981
 * either undo their changes or work on a tab they add and then delete.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using Ionic.Zip;
using Xunit;

namespace UserSite.Tests
{
	/// <summary>
	/// Production analysis: data sets uploaded from production and the reports that compare them with test runs.
	/// Report 6981 (data set 6971 and run 5001) is shared, so the tests that change a report work on one they create.
	/// </summary>
	[Collection("site")]
	public class PalTests
	{
		/// <summary>
		/// Prefix of the server names of controls inside the page's content area. Form fields and
		/// postback targets are built by appending a control id, as in Content + "btnCreate".
		/// </summary>
		private const string Content = "ctl00$PageContent$";
		/// <summary>
		/// Report page path without its id. Callers append the id, so Report + "6981" opens the
		/// shared report.
		/// </summary>
		private const string Report = "PAL/Default.aspx?ReportId=";
		/// <summary>
		/// Fixture shared by the "site" collection. Each test takes its own browser from it, and
		/// one test also reads the site's base address from it.
		/// </summary>
		private readonly SiteFixture _site;

		public PalTests(SiteFixture site)
		{
			_site = site;
		}

		/// <summary>
		/// Builds form fields from alternating names and values, so Fields("a", "1", "b", "2")
		/// gives a→1 and b→2. A name that appears again overwrites its earlier value. An odd count
		/// throws, because the last name has no value at i + 1.
		/// </summary>
		private static Dictionary<string, string> Fields(params string[] pairs)
		{
			var fields = new Dictionary<string, string>();
			for (var i = 0; i < pairs.Length; i += 2)
				fields[pairs[i]] = pairs[i + 1];
			return fields;
		}

		/// <summary>Posts the page back as a click on the image button (its click point) with the given fields.</summary>
		private static Page ClickImage(Browser browser, Page page, string button, params string[] pairs)
		{
			var fields = Fields(pairs);
			// Image buttons post the click point as name.x and name.y instead of a value, and
			// ASP.NET treats a postback carrying these as that button's click, so any point such
			// as 1,1 will do.
			fields[button + ".x"] = "1";
			fields[button + ".y"] = "1";
			// The target and argument are empty, so only the coordinate fields mark which control
			// was clicked.
			return browser.PostBack(page, "", "", fields);
		}

		/// <summary>A page's text without its markup.</summary>
		private static string Text(Page page)
		{
			// Scripts are removed first, whole and across line breaks, so their code never ends up
			// in the text the assertions search.
			var html = Regex.Replace(page.Html, "<script.*?</script>", "", RegexOptions.Singleline);
			// Tags become spaces so neighbouring cells stay separate words; entities are then
			// decoded and every run of whitespace becomes one space. For example,
			// <td>login</td><td>1800</td> reads " login 1800 ", which is why assertions match cell
			// values separated by single spaces.
			return Regex.Replace(System.Web.HttpUtility.HtmlDecode(Regex.Replace(html, "<[^>]+>", " ")), "\\s+", " ");
		}

		/// <summary>
		/// Posts a JSON body to a script service or page method and fails the test unless the
		/// answer is 200, so callers that ignore the result still check that the call worked.
		/// </summary>
		private static Page Json(Browser browser, string path, string json)
		{
			var page = browser.Post(path, new StringContent(json, Encoding.UTF8, "application/json"));
			Assert.Equal(HttpStatusCode.OK, page.Status);
			return page;
		}

		/// <summary>The index of the grid's row that shows the text.</summary>
		private static string Row(Page page, string grid, string text)
		{
			// Finds a hidden selection input of the named grid and takes its value as the row
			// index. The given text must then appear as the whole content of an element before the
			// next selection input, so a match cannot run into a following row. Text with other
			// words beside it in the same element does not match. The index comes back as a
			// string, ready to post as the grid's $selected field or inside a RowClick argument.
			var m = Regex.Match(page.Html, "name=\"[^\"]*" + Regex.Escape(grid) + "\\$selected\" value=\"(\\d+)\"(?:(?!\\$selected\").)*?>" + Regex.Escape(text) + "<", RegexOptions.Singleline);
			// A missing row fails here, naming the grid, instead of later with a vaguer error.
			Assert.True(m.Success, text + " is not in " + grid);
			return m.Groups[1].Value;
		}

		/// <summary>Creates a report that holds data set 6971 (chosen in the data-set tree first); its id.</summary>
		private static string NewReport(Browser browser, string name)
		{
			// Data set 6971 is chosen first because the create page, opened with WithDS=1, takes
			// the chosen data set as the report's first item; that is why tests later find
			// Production week 1 in the overview.
			Json(browser, "Services/DashboardService.asmx/SetPALDataSetReport", "{\"id\":6971}");
			var page = browser.Get("PAL/CreateNewReport.aspx?WithDS=1");
			// The name field has no content prefix but the application combo does. 6991 is the
			// application the site lists as Web shop, as the application test checks.
			var created = browser.Click(page, Content + "btnCreate", Fields("txtReportName", name, Content + "RadComboBoxApplication", "6991"));
			// A successful create answers with script that closes the dialog and passes the id,
			// for example Close({ 'ReportId': 7002 }), which yields "7002". An empty match means
			// no report was created.
			var id = Regex.Match(created.Html, @"Close\(\{ 'ReportId': (\d+) \}\)").Groups[1].Value;
			Assert.NotEqual("", id);
			return id;
		}

		/// <summary>The report with its overview tab open.</summary>
		private static Page OverviewPage(Browser browser, string reportId)
		{
			// The first Get loads the report, and posting tab index 0 back makes the overview tab
			// current, so the overview grid is on the page whichever tab the report opens on.
			return browser.PostBack(browser.Get(Report + reportId), "", "", Fields("HidSelectedTabIndex", "0"));
		}

		/// <summary>The report's overview grid as text.</summary>
		private static string Overview(Browser browser, string reportId)
		{
			// The grid's text lies between the word Columns before its header and the word Item
			// after its rows. The lazy match takes the shortest such stretch, so the result starts
			// with the header ("Type ID Name ...") and lists the items in the order shown.
			return Regex.Match(Text(OverviewPage(browser, reportId)), "Columns (.*?) Item ").Groups[1].Value;
		}

		/// <summary>The names of the report's tabs, in the strip's order.</summary>
		private static List<string> Tabs(Page page)
		{
			// Only the strip's own div is read. The lazy match stops at the first closing div, so
			// tab links must not sit inside nested divs.
			var strip = Regex.Match(page.Html, "<div id=\"[^\"]*tabStrip_tabStrip\">(.*?)</div>", RegexOptions.Singleline).Groups[1].Value;
			// Each tab is a link with an Index attribute. Its inner markup is stripped, entities
			// are decoded and the result is stripped again, so markup that was written escaped
			// also drops out of the name.
			return Regex.Matches(strip, "<a Index=\"\\d+\"[^>]*>(.*?)</a>", RegexOptions.Singleline).Cast<Match>()
				.Select(m => Regex.Replace(System.Web.HttpUtility.HtmlDecode(Regex.Replace(m.Groups[1].Value, "<[^>]+>", "")), "<[^>]+>", "").Trim()).ToList();
		}

		/// <summary>Ticks the views in the add-views dialog, then opens the report again as the dialog's closing does.</summary>
		private static Page AddViews(Browser browser, string reportId, params int[] itemTypes)
		{
			// The dialog takes no report id; it acts on the report opened last in this browser, so
			// callers open the report and its tab first.
			var page = browser.Get("PAL/AddViewsToTab.aspx");
			foreach (var type in itemTypes)
				page = browser.PostBack(page, Content + "cb" + type, "", Fields(Content + "cb" + type, "on"));
			// Once a view is ticked, the add button must have no disabled attribute; this is how
			// the test confirms the ticks were taken.
			Assert.DoesNotContain("disabled", Regex.Match(page.Html, "<input[^>]*btnAddToTab[^>]*>").Value);
			// The returned page is the report loaded again, and its open tab now holds the ticked
			// views.
			return browser.Get(Report + reportId);
		}

		/// <summary>The views of the open tab: their ids by title.</summary>
		private static Dictionary<string, string> Views(Page page)
		{
			// Each view is found by its web-part id attribute followed by its title div, and the
			// title is decoded. Two views with the same title would make ToDictionary throw, so a
			// tab must hold distinct titles.
			return Regex.Matches(page.Html, "data-webpartid=\"([^\"]*)\">\\s*<div class=\"WebPartTitle\">\\s*([^<]*?)\\s*<")
				.Cast<Match>().ToDictionary(m => System.Web.HttpUtility.HtmlDecode(m.Groups[2].Value), m => m.Groups[1].Value);
		}

		/// <summary>A report of its own with a tab of its own open.</summary>
		private static Page ReportWithTab(Browser browser, string reportId, string tab)
		{
			var page = browser.Get(Report + reportId);
			// The add-tab control's OK adds a tab named by the text box. The tab name field
			// carries no content prefix.
			page = browser.Click(page, Content + "AddTabControl$btnOK", Fields("AddTabControl$txtTabName", tab));
			// Added tabs follow Overview and Configuration at indexes 0 and 1, so an index below 2
			// means the name matched one of those or was not found at all (IndexOf gives -1).
			var index = Tabs(page).IndexOf(tab);
			Assert.True(index >= 2, tab + " is not a tab");
			// Posting the index selects the new tab, so later view additions and tab options act
			// on it.
			return browser.PostBack(page, "", "", Fields("HidSelectedTabIndex", index.ToString()));
		}

		[Fact]
		public void StartPageListsTheNewestTrendAndProductionAnalysisReports()
		{
			var browser = _site.NewBrowser();
			// A new report gives the list of newest reports a known entry, owned by the user shown
			// as sa.
			var id = NewReport(browser, "Newest report");
			var page = browser.Get("PAL/PerformanceLifecycle.aspx");
			var text = Text(page);
			Assert.Contains("Nightly trend 8402 sa", text);
			Assert.Contains("Release trend 8401 sa", text);
			// In the page text, the list's header runs straight into its first row, so this
			// assertion also proves the new report is listed first.
			Assert.Contains("The five reports created last Refresh Name ID Owner Created Newest report " + id + " sa", text);
			// The start page opens trend reports and analysis reports with different perspective
			// numbers, passing the id as a query fragment.
			Assert.Contains("openPerspectiveId(4, '&TrendReportId=8402'", page.Html);
			Assert.Contains("openPerspectiveId(5, '&PALReportId=" + id + "'", page.Html);
		}

		[Fact]
		public void UploadedPackageBecomesADataSetAndASecondUploadOfTheSameNameFails()
		{
			var browser = _site.NewBrowser();
			// The package is built in memory: a zip holding one dataset.json that describes an
			// application, one transaction, its traffic and its response times, and no monitoring
			// data.
			var package = new MemoryStream();
			using (var zip = new ZipFile())
			{
				zip.AddEntry("dataset.json", "{ \"Application\": \"Tablet shop\", \"ContextType\": \"Generic\", \"Start\": \"2026-12-05T08:00:00\", \"DurationMinutes\": 15, "
					+ "\"Configuration\": { \"Name\": \"Tablet shop\", \"Transactions\": [ { \"Name\": \"search\", \"Hits\": 300, \"Actions\": [] } ] }, "
					+ "\"Traffic\": { \"search\": [ 100, 120, 80 ] }, \"ResponseTimes\": { \"search\": 0.7 } }");
				// Saving leaves the stream's position at the end. ToArray later copies the whole
				// buffer anyway, so the stream is never rewound.
				zip.Save(package);
			}
			// Each call loads the upload page again and sends back its fields, so the second
			// upload is a new form posted under the same name.
			string Upload()
			{
				var page = browser.Get("PAL/UploadDataSet.aspx?selectedFolder=1000");
				var form = new MultipartFormDataContent();
				// The page's form fields, as FormFields reads them from the markup, are sent back.
				// The name, the take-name box and the submit button are set over them.
				var fields = Browser.FormFields(page.Html);
				fields[Content + "textName"] = "Tablet week";
				fields[Content + "cbTakeNameFromPackage"] = "on";
				fields[Content + "SubmitButton"] = "x";
				foreach (var field in fields)
					form.Add(new StringContent(field.Value), field.Key);
				// The package goes last, as a file part with a file name, under the upload
				// control's first file input.
				form.Add(new ByteArrayContent(package.ToArray()), Content + "RadUpload1$file0", "tablet.zip");
				return Text(browser.Post("PAL/UploadDataSet.aspx?selectedFolder=1000", form));
			}
			// The first upload succeeds and warns that the package has no monitoring data. The
			// second, under the same name, is refused.
			var first = Upload();
			Assert.Contains("Successfully uploaded tablet.zip into 'Data Sets' folder", first);
			Assert.Contains("The package has no Monitoring data", first);
			Assert.Contains("'Tablet week' already exists in 'Data Sets' folder", Upload());
		}

		[Fact]
		public void DataSetDetailsShowItsContentLocationsTransactionsAndTheActionsOfTheChosenTransaction()
		{
			var browser = _site.NewBrowser();
			var page = browser.Get("PAL/DataSetOverview.aspx?DataSetId=6971");
			// The TabManager postback with argument 2 switches to the tab whose text the next
			// assertions read: name, application, locations and transactions.
			page = browser.PostBack(page, Content + "TabManager", "2");
			var text = Text(page);
			Assert.Contains("Name Production week 1", text);
			Assert.Contains("Application Web shop", text);
			Assert.Contains("10.1.0.1 80 10.1.0.254 Europe", text);
			Assert.Contains("http://shop.example/catalog Europe 2400", text);
			Assert.Contains("login 1800 2", text);
			const string transactions = Content + "RadPanelBar1$DataSetTransactions$transactionsList";
			// Selecting row 0 of the transactions list fills the actions panel with that
			// transaction's actions.
			page = browser.PostBack(page, transactions, "Select:0");
			// The capture takes the text between the doubled Transactions heading and the doubled
			// Actions heading. The check finds login's POST there, and a GET of the catalog must
			// not appear.
			var actions = Regex.Match(Text(page), "Transactions Transactions(.*?) Actions Actions").Groups[1].Value;
			Assert.Contains("POST /login http://shop.example/login?submit 900", actions);
			Assert.DoesNotContain("GET /catalog", actions);
			// Opened without an id, the page shows the data set chosen in the tree, its content too.
			Json(browser, "Services/DashboardService.asmx/SetPALDataSetReport", "{\"id\":6971}");
			Assert.Contains("production-week1.zip Configuration (Real-user configuration data)", Text(browser.Get("PAL/DataSetOverview.aspx")));
		}

		[Fact]
		public void ApplicationConfigurationShowsTheGeneralDetailsAndTheConfigurationTree()
		{
			var browser = _site.NewBrowser();
			var page = browser.Get("PAL/ApplicationConfiguration.aspx?DataSetID=6971");
			Assert.Contains("Production week 1", Text(page));
			// Posting argument 1 to the tab strip shows the configuration tree, headed by the
			// application and the data-set id with its branches.
			var text = Text(browser.PostBack(page, Content + "AppConfiguration$RadTabStrip1", "1"));
			Assert.Contains("Web shop (6971) Locations Transactions Actions", text);
			Assert.Contains("10.1.0.1 80 10.1.0.254 Europe", text);
			Assert.DoesNotContain("Coverage", text);
		}

		[Fact]
		public void DataSetPackageDownloadsAsZipAndUnknownDataSetIsNotFound()
		{
			var browser = _site.NewBrowser();
			var package = browser.Get("PCControls/DataSetDownloadHandler.ashx?DataSetId=6971");
			Assert.Equal(HttpStatusCode.OK, package.Status);
			// A zip file starts with the bytes PK, so the first two bytes show the body is a zip.
			Assert.Equal("PK", Encoding.ASCII.GetString(package.Body, 0, 2));
			// 8999 is not a data set, and the handler answers 404 rather than sending an empty
			// file.
			Assert.Equal(HttpStatusCode.NotFound, browser.Get("PCControls/DataSetDownloadHandler.ashx?DataSetId=8999").Status);
			using (var client = new HttpClient())
			{
				// A separate HttpClient sends a request whose only added header is the
				// If-Modified-Since set below. Dated now, it must get 304 because the package has
				// not changed since then. Result blocks until the answer arrives.
				var request = new HttpRequestMessage(HttpMethod.Get, new System.Uri(_site.BaseUri, "PCControls/DataSetDownloadHandler.ashx?DataSetId=6971"));
				request.Headers.IfModifiedSince = System.DateTimeOffset.UtcNow;
				Assert.Equal(HttpStatusCode.NotModified, client.SendAsync(request).Result.StatusCode);
			}
		}

		[Fact]
		public void ScriptAssignedToAFlowIsShownInTheDataSetScenario()
		{
			var browser = _site.NewBrowser();
			// The data set is chosen and then analysed, in that order, as in every test here that
			// reads flows or the scenario.
			Json(browser, "Services/DashboardService.asmx/SetPALDataSetReport", "{\"id\":6971}");
			Json(browser, "Services/PALService.asmx/AnalyseDataSet", "{}");
			var page = browser.Get("PAL/Dialogs/AssignScript.aspx?FlowId=2");
			// The chosen script id goes in a hidden field. The answer contains Close when the
			// dialog closes after saving.
			var closed = browser.Click(page, Content + "btnOK", Fields("HidSelectedScriptId", "101"));
			Assert.Contains("Close", closed.Html);
			var scenario = Json(browser, "Services/PALService.asmx/GetCurrentScenario", "{}").Html;
			// Flow 2 is matched as one whole serialized record, so field order and every value,
			// including the assigned script's id and name, must agree.
			Assert.Contains("{\"Id\":2,\"Name\":\"browse\",\"Hits\":2400,\"Percentage\":50,\"IsVisible\":true,\"ScriptId\":101,\"ScriptName\":\"Login script\"}", scenario);
		}

		[Fact]
		public void TemplateScriptOfAFlowDownloadsAsAScriptPackage()
		{
			var browser = _site.NewBrowser();
			Json(browser, "Services/DashboardService.asmx/SetPALDataSetReport", "{\"id\":6971}");
			Json(browser, "Services/PALService.asmx/AnalyseDataSet", "{}");
			// Flow 1's template script is requested with both isFakeScript and isSessionlessScript
			// set to false, and the body is read as a zip.
			var script = browser.Get("PAL/DownloadTemplateScript.ashx?Id=1&isFakeScript=false&isSessionlessScript=false");
			Assert.Equal(HttpStatusCode.OK, script.Status);
			using (var zip = ZipFile.Read(new MemoryStream(script.Body)))
			{
				// Entries are matched only by the end of their path, because they sit under a
				// folder whose name the test does not fix.
				var names = zip.Entries.Select(e => e.FileName).ToList();
				Assert.Contains(names, n => n.EndsWith("/default.usr"));
				Assert.Contains(names, n => n.EndsWith("/Action.c"));
			}
		}

		[Fact]
		public void ApplicationsAreCreatedRenamedAndDeletedWithUniqueNames()
		{
			var browser = _site.NewBrowser();
			const string dialog = "PAL/Dialogs/CreateApplication.aspx";
			var page = browser.Get(dialog);
			// The answer to this toolbar postback is only checked for the seeded application 6991.
			// The test carries on from the page before it.
			Assert.Contains("6991 Web shop", Text(browser.PostBack(page, Content + "toolbar", "3")));
			// Saving a name creates the application, and the returned page lists it.
			page = browser.Click(page, Content + "btnSave", Fields("txtName", "Kiosk", "txtDesc", "In-store kiosks"));
			Assert.Contains("Kiosk", Text(page));
			// Saving the same name again is refused with a script alert rather than a message on
			// the page.
			var duplicate = browser.Click(page, Content + "btnSave", Fields("txtName", "Kiosk", "txtDesc", ""));
			Assert.Contains("alert(", duplicate.Html);
			// Toolbar argument 2 with Kiosk's row selected opens that row for editing, so the next
			// save renames it instead of adding a new one.
			page = browser.PostBack(page, Content + "toolbar", "2", Fields(Content + "applicationList$selected", Row(page, "applicationList", "Kiosk")));
			page = browser.Click(page, Content + "btnSave", Fields("txtName", "Kiosk 2", "txtDesc", "Renamed"));
			Assert.Contains("Kiosk 2", Text(page));
			// Web shop is assigned to a report or data set, so its delete is refused. The next
			// step goes on from the page before that answer and deletes Kiosk 2.
			var assigned = browser.PostBack(page, Content + "toolbar", "3", Fields(Content + "applicationList$selected", Row(page, "applicationList", "Web shop")));
			Assert.Contains("is assigned to a report or a data set", Text(assigned));
			page = browser.PostBack(page, Content + "toolbar", "3", Fields(Content + "applicationList$selected", Row(page, "applicationList", "Kiosk 2")));
			Assert.DoesNotContain("Kiosk 2", Text(page));
		}

		[Fact]
		public void NewReportHoldsTheChosenDataSetAndReportNamesAreUnique()
		{
			var browser = _site.NewBrowser();
			var id = NewReport(browser, "Unique name report");
			Assert.Contains("Production week 1", Overview(browser, id));
			// The data set is chosen again, as before the first create, and then the same name is
			// sent for the same application.
			Json(browser, "Services/DashboardService.asmx/SetPALDataSetReport", "{\"id\":6971}");
			var page = browser.Get("PAL/CreateNewReport.aspx");
			var again = browser.Click(page, Content + "btnCreate", Fields("txtReportName", "Unique name report", Content + "RadComboBoxApplication", "6991"));
			// No ReportId in the answer means no second report was made, and the page says why.
			Assert.DoesNotContain("'ReportId'", again.Html);
			Assert.Contains("A report of this name exists in the folder.", Text(again));
		}

		[Fact]
		public void ReportSummaryShowsCountsCompletionAndItems()
		{
			// The summary is only read, with noEdit=true, so the shared report is left as it was.
			var text = Text(_site.NewBrowser().Get("PAL/ReportOverview.aspx?id=6981&noEdit=true"));
			Assert.Contains("Report : Weekly report Completed: 100%", text);
			Assert.Contains("Items: Production 1, Testing 1", text);
			Assert.Contains("8201 Production week 1 Done", text);
			Assert.Contains("8202 Run 5001 Nightly load test Done", text);
		}

		[Fact]
		public void ReportPageShowsItsTabsItemsAndCompletionAndCountsPublishingRuns()
		{
			var browser = _site.NewBrowser();
			var text = Text(browser.Get(Report + "6981"));
			Assert.Contains("Report: Weekly report", text);
			Assert.Contains("Overview | Configuration |", text);
			Assert.Contains("Production (Prod) 8201 [base] Production week 1", text);
			Assert.Contains("Testing (LT) 8202 Run 5001", text);
			Assert.Contains("Report completion 100%", text);
			// The page method's answer is wrapped in d, as ASP.NET JSON page methods do, and holds
			// the two numbers 0 and 2 for report 6981.
			Assert.Contains("{\"d\":[0,2]}", Json(browser, "PAL/Default.aspx/CheckNumberOfPublishingRunsChanged", "{\"reportID\":6981}").Html);
		}

		[Fact]
		public void RunningTestJoinsTheReportAndIsRemovedFromIt()
		{
			var browser = _site.NewBrowser();
			var id = NewReport(browser, "Items report");
			// Opening the report makes it the one the running-test dialog, which takes no id, adds
			// to.
			browser.Get(Report + id);
			var dialog = browser.Get("PAL/Dialogs/SelectRunningTest.aspx");
			Assert.Contains("Run 2", Text(dialog));
			// The row whose cell is exactly "2" is chosen, and 10 is posted as the interval.
			var closed = browser.Click(dialog, Content + "btnOK", Fields(Content + "list$selected", Row(dialog, "list", "2"), Content + "comboSelectInterval", "10"));
			Assert.Contains("refreshUIAfterAddingItem", closed.Html);
			// The new test item follows the production item created with the report. That item's
			// id is not known in advance, so it is matched as digits.
			Assert.Matches("Production \\(Prod\\) \\d+ \\[base\\] Production week 1 .* Testing \\(LT\\) 2 Run 2", Overview(browser, id));
			// Opened from the test designer, the report shows its design tab while it follows the run.
			const string view = "{\"clientWidth\":1200,\"clientHeight\":800,\"isNewReport\":false,\"reportID\":";
			Json(browser, "PCWeb/Default.aspx/ViewPALReport", view + id + ",\"isFromDLT\":true}");
			Assert.Contains("Design load test", Tabs(browser.Get(Report + id)));
			// Calling again with isFromDLT false undoes the first call, so the rest of the test
			// sees the report's usual tabs.
			Json(browser, "PCWeb/Default.aspx/ViewPALReport", view + id + ",\"isFromDLT\":false}");

			const string grid = Content + "Overview$list";
			const string toolbar = Content + "Overview$propertiesToolBar";
			// Row 0 is the production item. Toolbar argument 6 moves it down, as the next
			// assertion shows.
			browser.PostBack(browser.PostBack(OverviewPage(browser, id), grid, "RowClick:0"), toolbar, "6");
			Assert.Matches("Testing \\(LT\\) 2 Run 2 .* Production \\(Prod\\) \\d+ \\[base\\] Production week 1", Overview(browser, id));
			// After the move the running test is row 0. Clicking it shows its running state and a
			// link to its pre-run screen.
			var page = browser.PostBack(OverviewPage(browser, id), grid, "RowClick:0");
			Assert.Contains("Running load test", Text(page));
			Assert.Contains("../Online/PreRunScreen.aspx?loadTestID=", page.Html);
			// Toolbar argument 3 removes the selected item. Both the answer's own overview and a
			// freshly loaded one must lose Run 2 and keep the base production item.
			var removed = Regex.Match(Text(browser.PostBack(page, toolbar, "3")), "Columns (.*?) Item ").Groups[1].Value;
			Assert.DoesNotContain("Run 2", removed);
			Assert.Contains("[base] Production week 1", removed);
			var overview = Overview(browser, id);
			Assert.DoesNotContain("Run 2", overview);
			Assert.Contains("[base] Production week 1", overview);
		}

		/// <summary>Adds run 5001, chosen among the finished runs of test set 6002, to the report.</summary>
		private static void AddRun5001(Browser browser, string reportId)
		{
			// The show-runs button lists the finished runs of test set 6002, and the run is then
			// selected in the results grid by its exact text.
			var page = browser.Click(browser.Get("PAL/SelectData.aspx?ReportId=" + reportId), "btnShowRuns", Fields("txtTestSetId", "6002"));
			page = browser.PostBack(page, "", "", Fields("SelectRunResultsControl$RunResultGrid$selected", Row(page, "RunResultGrid", "Run 5001")));
			// OK answers with script that closes the select-data window with 1 once the run is
			// added.
			Assert.Contains("closeSelectDataWindow(1);", browser.Click(page, "btnOK").Html);
		}

		[Fact]
		public void MappingOfAReportWithTheSameDataIsImported()
		{
			var browser = _site.NewBrowser();
			var source = NewReport(browser, "Mapping source");
			AddRun5001(browser, source);
			// The production item's id differs in each new report, so it is read from the overview
			// and used to find the row labelled login with that id.
			var production = Regex.Match(Overview(browser, source), @"\(Prod\) (\d+)").Groups[1].Value;
			var page = browser.Get("PAL/Dialogs/QuickMeasurementsMapping.aspx");
			const string grid = Content + "Mapping$mappingList$ctl00$";
			// The grid's row controls are numbered from one, so index 0 gives r1 and the found
			// index is shifted by one.
			var row = "r" + (int.Parse(Row(page, "mappingList", "login (" + production + ")")) + 1);
			// Ticking testing name i1_1 in that row and naming the mapping Sign in creates exactly
			// one mapping.
			Assert.Contains("1 mappings were created.", Text(browser.Click(page, Content + "btnSave", Fields(grid + row + "$testingNames$i1_1", "on", grid + row + "$txtMappingName", "Sign in"))));

			var target = NewReport(browser, "Mapping target");
			AddRun5001(browser, target);
			var dialog = browser.Get("PAL/Dialogs/ImportMapping.aspx?currentReport=" + target);
			// Posting the source report as HidSelectedReportID with HidTridClicked set fills the
			// dialog's choice lists. The test expects exactly two.
			dialog = browser.PostBack(dialog, "", "", Fields(Content + "HidSelectedReportID", source, Content + "HidTridClicked", "1"));
			var choices = Regex.Matches(dialog.Html, "<select name=\"([^\"]*cboImported)\">\\s*<option value=\"(\\d+)\"").Cast<Match>().ToList();
			Assert.Equal(2, choices.Count);
			// Each list is posted with the value of its first option, and the OK answers with
			// script that closes the dialog.
			var imported = browser.Click(dialog, Content + "btnOK", choices.ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value));
			Assert.Contains("closeDialog('1', '0')", imported.Html);
			// Opening the target makes it current, so the mapping dialog that follows shows the
			// target's mappings, which now include Sign in.
			browser.Get(Report + target);
			Assert.Contains("value=\"Sign in\"", browser.Get("PAL/Dialogs/QuickMeasurementsMapping.aspx").Html);
		}

		[Fact]
		public void ItemsAreReorderedAndTheBaselineIsChosen()
		{
			var browser = _site.NewBrowser();
			const string grid = Content + "Overview$list";
			const string toolbar = Content + "Overview$propertiesToolBar";
			// Row 1, the test item, moved with argument 5, comes first; the next step moves row 0
			// with argument 6 to put production back in front.
			browser.PostBack(browser.PostBack(OverviewPage(browser, "6981"), grid, "RowClick:1"), toolbar, "5");
			// ^Type anchors the match at the grid header, so the order checked is that of the
			// whole grid.
			Assert.Matches("^Type .* Testing \\(LT\\) 8202 Run 5001 .* Production \\(Prod\\) 8201 \\[base\\]", Overview(browser, "6981"));
			browser.PostBack(browser.PostBack(OverviewPage(browser, "6981"), grid, "RowClick:0"), toolbar, "6");
			Assert.Matches("^Type .* Production \\(Prod\\) 8201 \\[base\\] .* Testing \\(LT\\) 8202", Overview(browser, "6981"));
			// Argument 4 makes the selected row the baseline. Setting it on the test item and then
			// back on production leaves the shared report as it started.
			browser.PostBack(browser.PostBack(OverviewPage(browser, "6981"), grid, "RowClick:1"), toolbar, "4");
			Assert.Contains("8202 [base] Run 5001", Overview(browser, "6981"));
			Assert.Contains("8201 Production week 1", Overview(browser, "6981"));
			browser.PostBack(browser.PostBack(OverviewPage(browser, "6981"), grid, "RowClick:0"), toolbar, "4");
			Assert.Contains("8201 [base] Production week 1", Overview(browser, "6981"));
		}

		[Fact]
		public void ChosenOverviewColumnIsShownInTheReport()
		{
			var browser = _site.NewBrowser();
			var id = NewReport(browser, "Overview fields");
			// Only the header is searched: splitting at " Production" keeps the text before the
			// first production row.
			Assert.DoesNotContain("Test", Overview(browser, id).Split(new[] { " Production" }, System.StringSplitOptions.None)[0]);
			var dialog = browser.Get("PAL/Dialogs/SelectColumns.aspx");
			// The Test option in the available-columns list gives the value to transfer.
			var index = Regex.Match(dialog.Html, "<option value=\"(\\d+)\">Test<").Groups[1].Value;
			dialog = browser.PostBack(dialog, Content + "listAvailableColumns", "Transfer", Fields(Content + "listAvailableColumns", index));
			Assert.Contains("refreshOverviewTab()", browser.Click(dialog, Content + "btnOK").Html);
			// Test now comes right after Name in the header, before Scaling.
			Assert.StartsWith("Type ID Name Test Scaling", Overview(browser, id));
		}

		[Fact]
		public void TabsAreAddedRenamedMovedAndDeleted()
		{
			var browser = _site.NewBrowser();
			var id = NewReport(browser, "Tabs report");
			// Each added tab is selected straight away. Take(4) ignores any tabs after the two
			// added here.
			ReportWithTab(browser, id, "First");
			var page = ReportWithTab(browser, id, "Second");
			Assert.Equal(new[] { "Overview", "Configuration", "First", "Second" }, Tabs(page).Take(4));
			// Index 2 is the first added tab, as the box's value First confirms.
			var rename = browser.Get("PAL/RenameTab.aspx?index=2");
			Assert.Contains("value=\"First\"", rename.Html);
			Assert.Contains("Close({refresh:true})", browser.Click(rename, Content + "btnOK", Fields("txtTabName", "Errors")).Html);
			page = browser.PostBack(browser.Get(Report + id), "", "", Fields("HidSelectedTabIndex", "2"));
			// With Errors selected at index 2, moving it right swaps it with Second.
			ClickImage(browser, page, Content + "TabOptionsControl$imgBtnMoveRight");
			Assert.Equal(new[] { "Overview", "Configuration", "Second", "Errors" }, Tabs(browser.Get(Report + id)).Take(4));
			// Errors is now at index 3. Deleting it leaves the two fixed tabs and Second.
			page = browser.PostBack(browser.Get(Report + id), "", "", Fields("HidSelectedTabIndex", "3"));
			ClickImage(browser, page, Content + "TabOptionsControl$imgBtnDeleteTab");
			Assert.Equal(new[] { "Overview", "Configuration", "Second" }, Tabs(browser.Get(Report + id)).Take(3));
			Assert.DoesNotContain("Errors", Tabs(browser.Get(Report + id)));
		}

		[Fact]
		public void ViewsAddedToATabShowTheReportData()
		{
			var browser = _site.NewBrowser();
			// A tab of its own on the shared report keeps these views off the report's other tabs.
			// The test deletes the tab at the end.
			ReportWithTab(browser, "6981", "Views of 6981");
			// Five view types are ticked. Titles are compared sorted because the order of views in
			// the tab is not checked.
			var page = AddViews(browser, "6981", 3, 5, 6, 8, 10);
			var views = Views(page);
			Assert.Equal(new[] { "Hits over time", "Locations throughput", "Monitors", "Topologies", "Transactions" }, views.Keys.OrderBy(k => k));
			var text = Text(page);
			Assert.Contains("browse Nightly load test 2400 648000", text);
			Assert.Contains("8201_Europe browse 3200000", text);
			Assert.Contains("Load test 201: Run 5001", text);
			// Loading the report again must give the same titles, so the views were saved and not
			// only shown.
			Assert.Equal(views.Keys.OrderBy(k => k), Views(browser.Get(Report + "6981")).Keys.OrderBy(k => k));
			// The page still has the added tab selected, so this delete removes it and leaves 6981
			// as it was.
			ClickImage(browser, page, Content + "TabOptionsControl$imgBtnDeleteTab");
		}

		[Fact]
		public void ViewIsExportedAsCsvRenamedAndDeleted()
		{
			var browser = _site.NewBrowser();
			var id = NewReport(browser, "View menu report");
			ReportWithTab(browser, id, "Menu");
			var page = AddViews(browser, id, 3, 4);
			var views = Views(page);
			// Without an active view, the export answers with the page again instead of a file,
			// and the views are still on it.
			Assert.Contains("Transactions", Views(ClickImage(browser, page, Content + "PALMenuControl$imgExportCSV", "HidActiveWebPartID", "")).Keys);
			// With the table's id, the same click returns CSV whose quoted cells hold browse and
			// its hits.
			var csv = ClickImage(browser, page, Content + "PALMenuControl$imgExportCSV", "HidActiveWebPartID", views["Transactions"]);
			Assert.Contains("\"browse\",\"2400\"", Encoding.UTF8.GetString(csv.Body));
			// The edit control's OK posts the view's id and its new name.
			page = browser.Click(page, Content + "EditViewInfoControl$btnOK", Fields("HidActiveWebPartID", views["Transactions"], "EditViewInfoControl$txtViewName", "Traffic table"));
			// The two added views are Transactions and Transactions chart. Deleting the chart
			// leaves the renamed table alone in the tab.
			page = ClickImage(browser, browser.Get(Report + id), Content + "PALMenuControl$imgDeleteView", "HidActiveWebPartID", views["Transactions chart"]);
			Assert.Equal(new[] { "Traffic table" }, Views(browser.Get(Report + id)).Keys);
			// Alone in the tab, the table is full screen: a size from its pager's box holds while it pages.
			page = browser.Get(Report + id);
			// The pager's size box names, in its script, the id of the button that posts it. The
			// button's name is then found from that id and clicked with size 1.
			var button = Regex.Match(page.Html, "name=\"hidSize\"[^>]*getElementById\\('([^']*)'\\)").Groups[1].Value;
			page = browser.Click(page, Regex.Match(page.Html, "name=\"([^\"]*)\"[^>]*id=\"" + button + "\"").Groups[1].Value, Fields("hidSize", "1"));
			// Three rows at size 1 give three pages. Following the pager's Page:1 link shows page
			// 2 with the size still 1.
			Assert.Contains("Page 1 of 3, items 1 to 1 of 3 Page size:", Text(page));
			// The pager's links are HTML-encoded __doPostBack calls, so their quotes are matched
			// as &#39;.
			var link = Regex.Match(page.Html, "__doPostBack\\(&#39;([^&]*)&#39;,&#39;Page:1&#39;\\)").Groups[1].Value;
			page = browser.PostBack(page, link, "Page:1");
			Assert.Contains("Page 2 of 3, items 2 to 2 of 3 Page size:", Text(page));
		}

		[Fact]
		public void ViewShowsTheChosenMeasurementsAndTheReportFilterKeepsTheBusiestTransactions()
		{
			var browser = _site.NewBrowser();
			var id = NewReport(browser, "Measurements report");
			ReportWithTab(browser, id, "Measured");
			// The view's id addresses it in the measurements dialog, opened with mode 3.
			var view = Views(AddViews(browser, id, 3))["Transactions"];
			var dialog = browser.Get("PAL/SelectMeasurements.aspx?wId=" + view + "&mode=3");
			Assert.Contains("Transaction login", Text(dialog));
			// Data types 0 and 0_1 are checked and only the login row is selected.
			browser.Click(dialog, Content + "btnApply", Fields(Content + "dataTypes$checked", "0,0_1", Content + "Msrs$selected", Row(dialog, "Msrs", "login")));
			// The table text starts after its heading and Transaction column. It must begin with
			// login's hits of 330 and show no TPS column, no 1800 and no browse row.
			var table = Regex.Match(Text(browser.Get(Report + id)), "Transactions Transaction (.*)").Groups[1].Value;
			Assert.StartsWith("Hits (count) login 330 ", table);
			Assert.DoesNotContain("TPS", table);
			Assert.DoesNotContain("1800", table);
			Assert.DoesNotContain("browse", table);
			// The grid's page-size box posts its size through the page's button.
			dialog = browser.Get("PAL/SelectMeasurements.aspx?wId=" + view + "&mode=3");
			// Reopened, the dialog must show exactly the login row checked, so the choice was
			// saved.
			Assert.Equal(new[] { Row(dialog, "Msrs", "login") }, Regex.Matches(dialog.Html, "Msrs\\$selected\" value=\"(\\d+)\" checked").Cast<Match>().Select(m => m.Groups[1].Value));
			var button = Regex.Match(dialog.Html, "name=\"hidSize\"[^>]*getElementById\\('([^']*)'\\)").Groups[1].Value;
			dialog = browser.Click(dialog, Regex.Match(dialog.Html, "name=\"([^\"]*)\"[^>]*id=\"" + button + "\"").Groups[1].Value, Fields("hidSize", "1"));
			Assert.Contains("Page 1 of 3, items 1 to 1 of 3 Page size:", Text(dialog));

			// Global=1 opens the report-wide filter. Its box is found by a name ending in
			// filterValue, and 50 then shows as 50% in the overview.
			var filter = browser.Get("PAL/SelectMeasurements.aspx?Global=1");
			var box = Regex.Match(filter.Html, "name=\"([^\"]*filterValue)\"").Groups[1].Value;
			browser.Click(filter, Content + "btnApply", Fields(box, "50"));
			Assert.Contains(" 50% ", Overview(browser, id));
			// A cleared box leaves the item's filter as it was.
			Assert.Contains("BrowserWindow.Refresh()", browser.Click(browser.Get("PAL/SelectMeasurements.aspx?Global=1"), Content + "btnApply", Fields(box, "")).Html);
			Assert.Contains(" 50% ", Overview(browser, id));
		}

		[Fact]
		public void QuickMappingMapsAProductionTransactionToTestingOnesAndGroupsMeasurements()
		{
			var browser = _site.NewBrowser();
			// Opening 6981 makes it current for the dialog. The mapping and group made here are
			// deleted again, so the shared report ends as it began.
			browser.Get(Report + "6981");
			var page = browser.Get("PAL/Dialogs/QuickMeasurementsMapping.aspx");
			var text = Text(page);
			Assert.Contains("login (8201)", text);
			const string grid = Content + "Mapping$mappingList$ctl00$";
			// As in the import test, a row's controls are numbered one past its index.
			var row = "r" + (int.Parse(Row(page, "mappingList", "login (8201)")) + 1);
			page = browser.Click(page, Content + "btnSave", Fields(grid + row + "$testingNames$i1_1", "on", grid + row + "$txtMappingName", "Sign in"));
			Assert.Contains("1 mappings were created.", Text(page));
			Assert.Contains("value=\"Sign in\"", browser.Get("PAL/Dialogs/QuickMeasurementsMapping.aspx").Html);
			// Clicking login's row and then toolbar 1 deletes the mapping just saved.
			page = browser.PostBack(page, Content + "Mapping$mappingList", "RowClick:" + Row(page, "mappingList", "login (8201)"));
			page = browser.PostBack(page, Content + "Mapping$toolbar", "1");
			Assert.Contains("The mapping Sign in was deleted.", Text(page));

			// selectedNode=1 opens the grouping part, and measurements 1 and 2 are transferred
			// into the new group.
			page = browser.PostBack(browser.Get("PAL/Dialogs/QuickMeasurementsMapping.aspx?selectedNode=1"), Content + "LTGruping$RadListBoxAllMeasurements", "Transfer", Fields(Content + "LTGruping$RadListBoxAllMeasurements", "1,2"));
			page = browser.Click(page, Content + "btnSave", Fields("LTGruping$txtName", "Sign in and out"));
			Assert.Contains("The group was created.", Text(page));
			// The chosen group is saved again under its own name; a new group may not take that name.
			Assert.Contains("The group was saved.", Text(browser.Click(page, Content + "btnSave", Fields("LTGruping$txtName", "Sign in and out"))));
			// Toolbar 0 starts a new group. With measurement 0 transferred, saving it under the
			// name already taken is refused.
			var other = browser.PostBack(browser.PostBack(page, Content + "LTGruping$toolbar", "0"), Content + "LTGruping$RadListBoxAllMeasurements", "Transfer", Fields(Content + "LTGruping$RadListBoxAllMeasurements", "0"));
			Assert.Contains("Give the group a name that no other group has.", Text(browser.Click(other, Content + "btnSave", Fields("LTGruping$txtName", "Sign in and out"))));
			// The group is deleted from the page that still has it, selected by its grid row.
			page = browser.PostBack(page, Content + "LTGruping$toolbar", "1", Fields(Content + "LTGruping$groupingList$selected", Row(page, "groupingList", "Sign in and out")));
			Assert.Contains("The group Sign in and out was deleted.", Text(page));
		}

		[Fact]
		public void MonitoredHostsAndMonitorsAreMappedDuplicatedAndDeleted()
		{
			var browser = _site.NewBrowser();
			var id = NewReport(browser, "Monitors report");
			browser.Get(Report + id);
			const string hosts = Content + "MappingControlMonitoredHosts$";
			// Toolbar 0 starts a host mapping. The offered hosts appear in the markup after the
			// item's id, each followed by @item@.
			var page = browser.PostBack(browser.Get("PAL/Dialogs/MeasurementsMapping.aspx"), hosts + "toolbar", "0");
			Assert.Contains("web1@item@db1@item@", page.Html);
			// Chosen items are posted as item id, (ReportItem), name, (ReportItemEnd). The 8201 in
			// the template is replaced by the id read from the page, because a new report's item
			// id differs.
			page = browser.Click(page, hosts + "btnSave", Fields(hosts + "txtName", "Web hosts", hosts + "hidChosenItems", "8201(ReportItem)web1(ReportItemEnd)".Replace("8201", Regex.Match(page.Html, "ReportItem(\\d+)web1").Groups[1].Value)));
			Assert.Contains("The mapping was saved.", Text(page));

			const string monitors = Content + "MappingControlMonitors$";
			page = browser.PostBack(browser.Get("PAL/Dialogs/MeasurementsMapping.aspx"), Content + "RadTabStrip1", "1");
			page = browser.PostBack(page, monitors + "toolbar", "0", Fields(monitors + "ddlMonitoredHostsMapping", "Web hosts"));
			// The monitors offered for the Web hosts mapping follow their item id. An empty match
			// means they were not offered.
			var item = Regex.Match(page.Html, "ReportItem(\\d+)CPU Utilization@item@Memory Usage@item@").Groups[1].Value;
			Assert.NotEqual("", item);
			page = browser.Click(page, monitors + "btnSave", Fields(monitors + "txtName", "CPU", monitors + "hidChosenItems", item + "(ReportItem)CPU Utilization(ReportItemEnd)"));
			Assert.Contains("The mapping was saved.", Text(page));
			// Duplicating and then deleting both act on the selected mapping, which leaves CPU in
			// place.
			page = browser.PostBack(page, monitors + "toolbar", "1");
			Assert.Contains("The mapping was duplicated.", Text(page));
			page = browser.PostBack(page, monitors + "toolbar", "2");
			Assert.Contains("The mapping was deleted.", Text(page));
			// With the first of two mappings deleted, the other one is the chosen one.
			page = browser.PostBack(page, monitors + "toolbar", "1");
			// hidRowSelect selects the row whose name cell is CPU, using the id cell just before
			// it.
			page = browser.PostBack(page, "", "", Fields(monitors + "hidRowSelect", Regex.Match(page.Html, "<td>(\\d+)</td><td>CPU</td>").Groups[1].Value));
			// Deleting that row leaves the other mapping selected, so toolbar 1 duplicates it.
			page = browser.PostBack(page, monitors + "toolbar", "2");
			Assert.Contains("The mapping was duplicated.", Text(browser.PostBack(page, monitors + "toolbar", "1")));
		}

		[Fact]
		public void ThresholdsAreSavedOnlyWhenMinorIsNotAboveMajor()
		{
			var browser = _site.NewBrowser();
			var id = NewReport(browser, "Thresholds report");
			browser.Get(Report + id);
			var page = browser.Get("PAL/Dialogs/SetThreshold.aspx");
			// Minor 30 is posted alone, and OK is refused because major is then below it.
			page = browser.PostBack(page, Content + "Minor_0", "", Fields("Minor_0", "30"));
			Assert.Contains("The minor regression must not be larger than the major regression.", Text(browser.Click(page, Content + "btnOK")));
			// Major 40 is posted on the page that already holds minor 30. Since 30 is not above
			// 40, OK closes the window.
			page = browser.PostBack(page, Content + "Major_0", "", Fields("Major_0", "40"));
			Assert.Contains("closeWin()", browser.Click(page, Content + "btnOK").Html);
			// Reading the dialog again shows both values were saved.
			var saved = browser.Get("PAL/Dialogs/SetThreshold.aspx").Html;
			Assert.Contains("value=\"30\"", Regex.Match(saved, "<input[^>]*Minor_0[^>]*>").Value);
			Assert.Contains("value=\"40\"", Regex.Match(saved, "<input[^>]*Major_0[^>]*>").Value);
			// A colour picked and then cancelled is not kept.
			page = browser.PostBack(browser.Get("PAL/Dialogs/SetThreshold.aspx"), Content + "Minor_color", "", Fields("Minor_color", "#00FF00"));
			Assert.Contains("background-color:#00FF00;", page.Html);
			browser.Click(page, Content + "btnCancel");
			Assert.DoesNotContain("#00FF00", browser.Get("PAL/Dialogs/SetThreshold.aspx").Html);
		}

		[Fact]
		public void ScalingFactorIsSimulatedSavedOrUndone()
		{
			var browser = _site.NewBrowser();
			var id = NewReport(browser, "Scaling report");
			browser.Get(Report + id);
			var page = browser.Get("PAL/Dialogs/ScalingFactor.aspx");
			// The factor box is found by the end of its name.
			var box = Regex.Match(page.Html, "name=\"([^\"]*scalingFactor)\"").Groups[1].Value;
			page = browser.PostBack(page, box, "", Fields(box, "3"));
			// Posting 3 shows the simulated x 3 next to the item's duration before anything is
			// saved.
			Assert.Contains("00:30:00 (x 1) x 3 x 3 x 1", Text(page));
			// Cancel closes without saving, so the overview still shows 1 after the base item.
			Assert.Contains("closeWin()", browser.Click(page, Content + "btnCancel").Html);
			Assert.Matches("\\[base\\] Production week 1 1 ", Overview(browser, id));
			page = browser.Get("PAL/Dialogs/ScalingFactor.aspx");
			// Factor 2 followed by OK is kept, and the overview shows 2.
			page = browser.PostBack(page, box, "", Fields(box, "2"));
			browser.Click(page, Content + "btnOK");
			Assert.Matches("\\[base\\] Production week 1 2 ", Overview(browser, id));
		}

		[Fact]
		public void ReportIsExportedToPdfWithTheChosenParts()
		{
			var browser = _site.NewBrowser();
			var id = NewReport(browser, "Pdf report");
			ReportWithTab(browser, id, "Printed");
			var page = AddViews(browser, id, 3);
			// Toolbar argument 10 answers with script that opens the export window for this
			// report.
			Assert.Contains("openExportToPDFWindow(" + id + ")", browser.PostBack(page, Content + "toolbar", "10").Html);
			var dialog = browser.Get("PAL/Dialogs/ExportPDF.aspx");
			Assert.Contains("Printed", Text(dialog));
			// The site must serve this logo image as PNG.
			Assert.Equal("image/png", browser.Get("Images/PC_logo.png").ContentType);
			// The title page and table of contents are ticked one postback at a time.
			foreach (var part in new[] { "TitlePage", "TableOfContents" })
				dialog = browser.PostBack(dialog, Content + part, "", Fields(Content + part, "on"));
			// The logo goes up as a multipart post of the dialog's fields, the preview button and
			// the image file.
			var logo = new MultipartFormDataContent();
			foreach (var field in Browser.FormFields(dialog.Html))
				logo.Add(new StringContent(field.Value), field.Key);
			logo.Add(new StringContent("Preview"), Content + "btnPreview");
			logo.Add(new ByteArrayContent(System.Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC")), Content + "imgLogoUpload", "logo.png");
			dialog = browser.Post("PAL/Dialogs/ExportPDF.aspx", logo);
			// After the preview, the dialog's logo image points to the logo handler.
			Assert.Contains("src=\"../../Trend/Logo.ashx\"", dialog.Html);
			// The title typed here is found later as a string in parentheses inside the PDF.
			Assert.Contains("closeWindowStartDownload()", browser.Click(dialog, Content + "btnOK", Fields("txtReportTitle", "Weekly PDF")).Html);
			var pdf = browser.Get("PCControls/ExportPDFHandler.ashx");
			Assert.Equal("application/pdf", pdf.ContentType);
			// ASCII decoding maps each byte to one character, so the header and text markers can
			// be found in the binary body.
			var body = Encoding.ASCII.GetString(pdf.Body);
			Assert.StartsWith("%PDF-", body);
			Assert.Contains("(Weekly PDF)", body);
			// /Subtype /Image shows the PDF embeds an image.
			Assert.Contains("/Subtype /Image", body);
			// A second request gets 404, so each export is served only once.
			Assert.Equal(HttpStatusCode.NotFound, browser.Get("PCControls/ExportPDFHandler.ashx").Status);
		}

		[Fact]
		public void RuntimeSettingsFileIsReadAsJsonAndABadFileGivesItsError()
		{
			var browser = _site.NewBrowser();
			Page Upload(string xml)
			{
				var form = new MultipartFormDataContent();
				// The file is posted under the form name file.
				form.Add(new ByteArrayContent(Encoding.UTF8.GetBytes(xml)), "file", "settings.xml");
				return browser.Post("PCControls/AED/AedUploadHandler.ashx", form);
			}
			// The XML comes back as JSON, with attributes under @ names and element text under
			// #text.
			Assert.Equal("{\"AED\":{\"Setting\":{\"@Name\":\"Think\",\"#text\":\"5\"}}}", Upload("<AED><Setting Name=\"Think\">5</Setting></AED>").Html);
			var bad = Upload("not xml");
			// A bad file still gets a 200 answer; the error is in the body.
			Assert.Equal(HttpStatusCode.OK, bad.Status);
			Assert.StartsWith("Error: ", bad.Html);
		}

		[Fact]
		public void ScenarioServiceHidesAFlowAndRenamesAPage()
		{
			var browser = _site.NewBrowser();
			Json(browser, "Services/DashboardService.asmx/SetPALDataSetReport", "{\"id\":6971}");
			Json(browser, "Services/PALService.asmx/AnalyseDataSet", "{}");
			// Toggling flow 3 hides it, leaving two visible flows. The same toggle at the end
			// shows it again.
			Json(browser, "Services/PALService.asmx/ToggleFlowVisibility", "{\"flowID\":3}");
			// Page 4 is renamed Sign out, and the scenario's record for that page starts with the
			// new name.
			Json(browser, "Services/PALService.asmx/SetPageName", "{\"newName\":\"Sign out\",\"pageId\":4}");
			var scenario = Json(browser, "Services/PALService.asmx/GetCurrentScenario", "{}").Html;
			Assert.Contains("\"VisibleFlows\":2", scenario);
			Assert.Contains("{\"Id\":4,\"Name\":\"Sign out\"", scenario);
			Json(browser, "Services/PALService.asmx/ToggleFlowVisibility", "{\"flowID\":3}");
		}
	}
}
