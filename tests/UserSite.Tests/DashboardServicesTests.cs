/*
 * Drives the dashboard's JSON web services and the dialogs that act on their selections, using a
 * Browser taken from the shared SiteFixture. Call posts a JSON body to
 * Services/<service>.asmx/<method>, and each test checks the raw response text. The server keeps
 * selections per browser session: the chosen run, report, timeslot demands and controller. A later
 * call or dialog in the same browser therefore sees what an earlier call set, while a new browser
 * sees none of it. The timeslot tests work in a fixed order: reset or choose the demands, Submit a
 * timeslot built by Timeslot, then parse its Id from the JSON to list, select or delete it. Tests
 * in the "site" collection share the fixture's data, so bookings made here stay for later tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Ionic.Zip;
using Xunit;

namespace UserSite.Tests
{
	/// <summary>The dashboard's services as its script calls them, and the dialogs that act on what they select: runs, analysis reports and a timeslot's demands.</summary>
	[Collection("site")]
	public class DashboardServicesTests
	{
		/// <summary>
		/// Prefix that ASP.NET gives the names of controls inside the page's content placeholder;
		/// posted field and button names are built from it.
		/// </summary>
		private const string Content = "ctl00$PageContent$";
		private const string Dialogs = "PCWeb/Dialogs/";
		private const string Timeslots = "PCWeb/Dialogs/Timeslots/";
		/// <summary>
		/// Injected by xUnit for the "site" collection. It hands each test a fresh browser, and so
		/// a fresh server session.
		/// </summary>
		private readonly SiteFixture _site;

		public DashboardServicesTests(SiteFixture site)
		{
			_site = site;
		}

		/// <summary>
		/// Reads the arguments as name, value, name, value. A repeated name keeps its last value.
		/// An odd count makes pairs[i + 1] throw IndexOutOfRangeException. Example: Fields("a",
		/// "1", "b", "2") gives { a: 1, b: 2 }.
		/// </summary>
		private static Dictionary<string, string> Fields(params string[] pairs)
		{
			var fields = new Dictionary<string, string>();
			for (var i = 0; i < pairs.Length; i += 2)
				fields[pairs[i]] = pairs[i + 1];
			return fields;
		}

		/// <summary>Calls the service's method through its JSON endpoint.</summary>
		private static Page Call(Browser browser, string service, string method, string json)
		{
			// Posted as application/json, an ASP.NET script service wraps its result as {"d":
			// ...}. The literal checks such as "{\"d\":null}" rely on that wrapping.
			return browser.Post("Services/" + service + ".asmx/" + method, new StringContent(json, Encoding.UTF8, "application/json"));
		}

		/// <summary>A timeslot of the test instance 6101 for 20 Vusers from hours ahead, one hour long, as the booking form sends it.</summary>
		private static string Timeslot(int hoursAhead)
		{
			// Milliseconds since the Unix epoch, the form ASP.NET's JSON dates take inside
			// "\/Date(ms)\/". Each call reads UtcNow, so two calls with the same hoursAhead differ
			// only by milliseconds and overlap almost fully.
			var start = (long)(DateTime.UtcNow.AddHours(hoursAhead) - new DateTime(1970, 1, 1)).TotalMilliseconds;
			// Braces are doubled for string.Format. Id -1 marks a new timeslot, and ToTime is
			// start + 3600000 ms, one hour later.
			return string.Format("{{\"Id\":-1,\"Name\":\"Soak\",\"FromTime\":\"\\/Date({0})\\/\",\"ToTime\":\"\\/Date({1})\\/\",\"TestInstanceId\":6101,\"Vusers\":20}}", start, start + 3600000);
		}

		private static Page Submit(Browser browser, string timeslot)
		{
			// resId -1 books a new reservation with the session's current demands. A refused
			// booking comes back as HTTP 500, which the host-conflict test checks.
			return Call(browser, "TimeslotsService", "SubmitTimeslot", "{\"resId\":-1,\"reservation\":" + timeslot + ",\"autEnv\":{}}");
		}

		/// <summary>Makes the demand list's controller the lab's controller1.</summary>
		private static void ChooseSpecificController(Browser browser)
		{
			// Choices made in the dialog go into the session's demand list, so this must run
			// before Submit for the booking to ask for that controller.
			var controller = browser.Get(Timeslots + "SelectController.aspx");
			// radioList "Specific" with grid row 0 selected picks that row's controller.
			// onCloseModelDialog(true) is the dialog's script for an accepted choice.
			Assert.Contains("onCloseModelDialog(true)", browser.Click(controller, Content + "btnOK", Fields("radioList", "Specific", Content + "gridControllers$selected", "0")).Html);
		}

		[Fact]
		public void TestHistoryListsTheVersionsATestWasCheckedInAt()
		{
			var browser = _site.NewBrowser();
			var created = browser.Click(browser.Get(Dialogs + "CreateNewTest.aspx?TestParentId=3"), "ctl00$ctl00$PageContent$DialogActions$btnCreateNewOK", Fields("txtNewTestName", "History test"));
			// The create dialog's reply script carries "testId:<n>". Without a match, id is empty
			// and the following calls address no test.
			var id = Regex.Match(created.Html, @"testId:(\d+)").Groups[1].Value;
			// The same body is posted before and after the check-ins, so the counts compare like
			// with like: the first 10 rows, newest version first.
			var history = "{\"selectedTestId\":\"" + id + "\",\"startIndex\":0,\"maximumRows\":10,\"sortExpressions\":\"Version DESC\"}";
			Assert.Contains("\"TotalRowsCount\":0", Call(browser, "DashboardService", "GetDataTestHistory", history).Html);

			// A new test is checked out by its author: opened in the designer, checked in, out and in again, its first two versions are its history.
			var designer = browser.Get("ManageLoadTest/PreManageLoadTest.aspx?testID=" + id);
			// btnLoadData opens the test in the designer, landing on Management.aspx. The
			// versioning pages below act on the test opened there.
			Assert.Contains("/ManageLoadTest/Management.aspx?testID=" + id, browser.Click(designer, Content + "btnLoadData").Url.PathAndQuery);
			// The order matters: check in, check out, check in again produces versions 1 and 2.
			foreach (var action in new[] { "CheckIn", "CheckOut", "CheckIn" })
				browser.Click(browser.Get("ManageLoadTest/VersioningComments.aspx?testID=" + id + "&action=" + action), Content + "btnOk");
			var listed = Call(browser, "DashboardService", "GetDataTestHistory", history).Html;
			Assert.Contains("\"TotalRowsCount\":2", listed);
			// "Version DESC" in the request puts version 2 ahead of version 1.
			Assert.Contains("{\"Version\":2,\"CheckedInBy\":\"sa\"},{\"Version\":1,\"CheckedInBy\":\"sa\"}", listed);
		}

		[Fact]
		public void LastRunsAreListedByTheGridsColumnAndDateFiltersWhichTheViewKeeps()
		{
			var browser = _site.NewBrowser();
			// An empty filters argument leaves columnFilters as [], which means no filter. The
			// context "IPC_1" keys where the server keeps the grid's filters for the user.
			Func<string, string> lastRuns = filters => Call(browser, "DashboardService", "GetDataLastRuns", "{\"selectedTestInstanceId\":null,\"selectedRunId\":null,\"startIndex\":0,\"maximumRows\":10,\"sortExpressions\":\"Id ASC\",\"columnFilters\":[" + filters + "],\"context\":\"IPC_1\"}").Html;
			var named = lastRuns("{\"ColumnKey\":\"Name\",\"SelectedValues\":\"Run 9501\",\"Operator\":\"\"}");
			Assert.Contains("\"TotalRowsCount\":1,\"Rows\":[{\"Name\":\"Run 9501\"", named);
			// The filter just applied is read back for the same context, showing that the view
			// keeps it between requests.
			Assert.Contains("\"RunsFilter\":{\"Name\":\"Run 9501\"}", Call(browser, "NotificationsService", "GetRunsUserData", "{\"context\":\"IPC_1\"}").Html);

			// The last day leaves out the run that started on 3 December 2026 and keeps those that have not started.
			var lastDay = lastRuns("{\"ColumnKey\":\"LastModified\",\"SelectedValues\":\"LastDay\",\"Operator\":\"\"}");
			Assert.DoesNotContain("\"Name\":\"Run 5001\"", lastDay);
			Assert.Contains("\"Name\":\"Run 9501\"", lastDay);
			// The same run listed with no filter shows that only the LastDay filter dropped it.
			Assert.Contains("\"Name\":\"Run 5001\"", lastRuns(""));
		}

		[Fact]
		public void ChangingTheSelectedTestListsTheRunsUpToAPage()
		{
			var runs = Call(_site.NewBrowser(), "DashboardService", "ChangeSelectedTest", "{\"selectedTestId\":201,\"maximumRows\":50,\"sortExpressions\":\"Id ASC\",\"context\":null,\"columnFilters\":null}");
			Assert.Equal(HttpStatusCode.OK, runs.Status);
			// int.Parse throws if the response has no TotalRowsCount.
			var total = int.Parse(Regex.Match(runs.Html, "\"TotalRowsCount\":(\\d+)").Groups[1].Value);
			// "CleanName" occurs once per row, so the row count is min(total, 50). Example: a
			// total of 73 lists 50 rows; a total of 12 lists 12.
			Assert.Equal(Math.Min(total, 50), Regex.Matches(runs.Html, "\"CleanName\":").Count);
		}

		[Fact]
		public void SelectedRunIsRenamedListsItsResultsAndIsExportedForProductionAnalysis()
		{
			var browser = _site.NewBrowser();
			// The selection is stored in the session, and the dialogs below act on run 1 without
			// naming it.
			Assert.Contains("\"HTMLReportID\":6902", Call(browser, "DashboardService", "SetSelectedRun", "{\"id\":1}").Html);
			Assert.Contains("output.mdb", browser.Get(Dialogs + "RunsResults.aspx").Html);

			var rename = browser.Get(Dialogs + "RenameRun.aspx");
			Assert.Contains("value=\"Run 1\"", rename.Html);
			// A name the rename refuses leaves an error message in lblMessages, and the dialog
			// stays open.
			Assert.Contains("ERROR_MESSAGE", browser.Click(rename, Content + "btnOK", Fields("txtRunName", "Run 2")).Text("lblMessages"));
			// The same rename form is posted again, this time with a name that is accepted.
			Assert.Contains("closeRenameRunDialog(true);", browser.Click(rename, Content + "btnOK", Fields("txtRunName", "Baseline")).Html);
			Assert.Contains("value=\"Baseline\"", browser.Get(Dialogs + "RenameRun.aspx").Html);

			// The export posts the chosen application id and the description, then redirects to
			// the download page for the selected run.
			var export = browser.Click(browser.Get(Dialogs + "ExportToProduction.aspx"), Content + "btnExport", Fields(Content + "RadComboBoxApplication", "6991", "txtDescription", "For production"));
			Assert.EndsWith("DownloadPALData.aspx?RunId=1", export.Url.ToString());
			// OK on the download page returns a zip archive, which is read in memory with
			// DotNetZip to check that the description reached export.txt.
			using (var zip = ZipFile.Read(new MemoryStream(browser.Click(export, Content + "btnOK").Body)))
			using (var reader = new StreamReader(zip["export.txt"].OpenReader()))
				Assert.Contains("Description: For production", reader.ReadToEnd());
		}

		[Fact]
		public void SelectedReportIsDuplicatedBesideItUnderAFreeName()
		{
			var browser = _site.NewBrowser();
			// Selects the report in the session; DuplicateReport.aspx proposes a copy name for it.
			Call(browser, "DashboardService", "SetPALReport", "{\"id\":6981}");
			var page = browser.Get(Dialogs + "DuplicateReport.aspx");
			Assert.Contains("value=\"Weekly report_1\"", page.Html);
			// The reply script Close({newID:n}) carries the copy's id, which is empty if no copy
			// was made.
			var copy = Regex.Match(browser.Click(page, Content + "btnOK").Html, @"Close\(\{newID:(\d+)\}\)").Groups[1].Value;
			Assert.NotEqual("", copy);

			var again = browser.Get(Dialogs + "DuplicateReport.aspx");
			// With "_1" taken, the dialog proposes the next suffix, "_2".
			Assert.Contains("value=\"Weekly report_2\"", again.Html);
			// Posting the taken name explicitly is refused rather than overwriting the first copy.
			Assert.Contains("The name is already used", browser.Click(again, Content + "btnOK", Fields("txtSaveAsName", "Weekly report_1")).Html);
			Call(browser, "DashboardService", "SetPALReport", "{\"id\":" + copy + "}");
			// Selecting the copy and reading it back confirms it exists as its own node.
			Assert.Contains("{\"IsNode\":true,\"Id\":" + copy + "}", Call(browser, "DashboardService", "GetPALReport", "{}").Html);
		}

		[Fact]
		public void TimeslotDemandsAreChosenInThePopUpsAndBookedWithTheTimeslot()
		{
			var browser = _site.NewBrowser();
			// Builds the session's demands from test 201; until another choice is made, the
			// controller choice is Automatch.
			Call(browser, "TimeslotsService", "UpdateDemandsBySelectedTest", "{\"testID\":201}");
			Assert.Contains("value=\"Automatch\" checked=\"checked\"", browser.Get(Timeslots + "SelectController.aspx").Html);
			ChooseSpecificController(browser);
			Assert.Contains("value=\"Specific\" checked=\"checked\"", browser.Get(Timeslots + "SelectController.aspx").Html);
			var lgs = browser.Get(Timeslots + "AddAutomatchLG.aspx");
			// Asks for 1 load generator at location 1, with the first attribute (index 0) checked.
			Assert.Contains("onCloseModelDialog(false)", browser.Click(lgs, Content + "btnOK", Fields("numericLgAmount", "1", Content + "cmbLocation", "1", Content + "cmbAttributes$checked", "0")).Html);

			var booked = Submit(browser, Timeslot(1)).Html;
			Assert.Contains("\"NumberOfHostsAllocated\":3", booked);
			// The first "Id" in the booking's JSON is taken as the timeslot's id.
			var hosts = browser.Get(Dialogs + "TimeSlotHosts.aspx?timeslot=" + Regex.Match(booked, "\"Id\":(\\d+)").Groups[1].Value).Html;
			Assert.Contains("<td>controller1</td>", hosts);
			// The allocated load generator is shown with the location and property it was
			// requested with.
			Assert.Contains("<td>HOST_LOCATION_ID[1];HOST_PROP1[Fast];</td>", hosts);
		}

		[Fact]
		public void TestListShowsTheSelectedInstancesTestSetAPageAtATime()
		{
			var browser = _site.NewBrowser();
			// startIndex 1 skips the first row in Name order, so the page begins at "Peak load
			// test".
			var list = Call(browser, "DashboardService", "GetDataTestList", "{\"selectedTestInstanceId\":6101,\"selectedRunId\":null,\"startIndex\":1,\"maximumRows\":10,\"sortExpressions\":\"Name\"}").Html;
			Assert.Matches("\"Rows\":\\[\\{[^}]*\"Name\":\"Peak load test\",\"Id\":6102", list);
			// The trailing comma tells a row's Id apart from the echoed selectedTestInstanceId at
			// the end, which is followed by a brace.
			Assert.DoesNotContain("\"Id\":6101,", list);
			Assert.EndsWith("\"selectedTestInstanceId\":6101}}", list);
		}

		[Fact]
		public void OpenTimeslotsAllocatedHostsAreListedAPageAtATime()
		{
			var browser = _site.NewBrowser();
			Assert.Contains("\"Actual\":\"controller1\"", Call(browser, "TimeslotsService", "GetHostsListDataSource", "{\"appointmentId\":6301}").Html);
			Call(browser, "TimeslotsService", "SetSelectedTimeslotAndGetData", "{\"id\":6301}");
			// Sorted by Purpose from index 1, the page skips one of the two hosts and holds the
			// load generator but not the controller. count still reports both.
			var page = Call(browser, "TimeslotsService", "GetDataHostAllocation", "{\"startIndex\":1,\"maximumRows\":10,\"sortExpressions\":\"Purpose\"}").Html;
			Assert.Contains("\"count\":2,\"hosts\":[{\"Purpose\":\"Load Generator\"", page);
			Assert.DoesNotContain("controller1", page);
			// An open timeslot's load generator asked for at a location is listed with the location's name.
			Call(browser, "TimeslotsService", "ResetDemands", "{}");
			browser.Click(browser.Get(Timeslots + "AddAutomatchLG.aspx"), Content + "btnOK", Fields("numericLgAmount", "1", Content + "cmbLocation", "1", Content + "cmbAttributes$checked", "0"));
			// A start 30 minutes back makes the booked timeslot open at once.
			var start = (long)(DateTime.UtcNow.AddMinutes(-30) - new DateTime(1970, 1, 1)).TotalMilliseconds;
			var located = Submit(browser, "{\"Id\":-1,\"Name\":\"Located\",\"FromTime\":\"\\/Date(" + start + ")\\/\",\"ToTime\":\"\\/Date(" + (start + 3600000) + ")\\/\",\"TestInstanceId\":6101,\"Vusers\":20}").Html;
			var selected = Call(browser, "TimeslotsService", "SetSelectedTimeslotAndGetData", "{\"id\":" + Regex.Match(located, "\"Id\":(\\d+)").Groups[1].Value + "}");
			Assert.Equal(HttpStatusCode.OK, selected.Status);
			Assert.Contains("\"Requested\":\"1, location Default, properties Fast\"", selected.Html);
		}

		[Fact]
		public void SelectionsBelongToTheirSessionAndANegativeRunClearsIt()
		{
			var browser = _site.NewBrowser();
			// A new session has no report selected, so the default node comes back with IsNode
			// false.
			Assert.Contains("{\"IsNode\":false,\"Id\":1000}", Call(browser, "DashboardService", "GetPALReport", "{}").Html);
			Call(browser, "DashboardService", "SetSelectedRun", "{\"id\":1}");
			// A second browser has its own session and does not see browser's selected run.
			Assert.DoesNotContain("output.mdb", _site.NewBrowser().Get(Dialogs + "RunsResults.aspx").Html);
			// A negative id clears the selection and returns null.
			Assert.Equal("{\"d\":null}", Call(browser, "DashboardService", "SetSelectedRun", "{\"id\":-1}").Html);
			Assert.DoesNotContain("output.mdb", browser.Get(Dialogs + "RunsResults.aspx").Html);
		}

		[Fact]
		public void BookingRefusesAHostThatAnotherTimeslotHoldsUntilThatTimeslotIsDeleted()
		{
			var browser = _site.NewBrowser();
			// Clears any demands left in the session before the specific controller is chosen.
			Call(browser, "TimeslotsService", "ResetDemands", "{}");
			ChooseSpecificController(browser);
			var first = Submit(browser, Timeslot(10));
			Assert.Equal(HttpStatusCode.OK, first.Status);
			// Same window as the first booking, so this one needs the controller the first holds
			// and is refused with HTTP 500.
			var taken = Submit(browser, Timeslot(10));
			Assert.Equal(HttpStatusCode.InternalServerError, taken.Status);
			Assert.Contains("Controller: controller1 (free from", taken.Html);
			// Availability for the same request names the busy controller in FilterString.
			var availability = Call(browser, "TimeslotsService", "CalculateAvailability", "{\"isEditMode\":false,\"searchStartTime\":\"\\/Date(0)\\/\",\"reservation\":" + Timeslot(10) + ",\"autEnv\":{}}").Html;
			Assert.Contains("\"FilterString\":\"controller1\"", availability);

			Call(browser, "TimeslotsService", "ResetDemands", "{}");
			Assert.Contains("value=\"Automatch\" checked=\"checked\"", browser.Get(Timeslots + "SelectController.aspx").Html);
			// Back on Automatch, the booking is placed on another controller, so it succeeds.
			Assert.Equal(HttpStatusCode.OK, Submit(browser, Timeslot(10)).Status);

			// The seeded open timeslot 6301 is not deleted (false). The first booking is deleted
			// (true), which frees its controller for the last booking.
			Assert.Equal("{\"d\":false}", Call(browser, "TimeslotsService", "DeleteTimeslotById", "{\"reservationId\":6301}").Html);
			Assert.Equal("{\"d\":true}", Call(browser, "TimeslotsService", "DeleteTimeslotById", "{\"reservationId\":" + Regex.Match(first.Html, "\"Id\":(\\d+)").Groups[1].Value + "}").Html);
			ChooseSpecificController(browser);
			Assert.Equal(HttpStatusCode.OK, Submit(browser, Timeslot(10)).Status);
		}
	}
}
