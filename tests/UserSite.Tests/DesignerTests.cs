/*
 * Drives the load-test designer end to end over HTTP. Each test takes a new Browser from the
 * shared SiteFixture, usually calls Open so the server starts a fresh working copy of one test,
 * and then acts on that copy through page gets, WebForms postbacks, button clicks and JSON service
 * calls. It checks the results by reading rendered HTML back with regular expressions. The helpers
 * build posted form fields, extract input values, table cells and toolbar buttons, and wrap the
 * dialogs that are used repeatedly. The xUnit collection attribute shares one fixture across the
 * "site" collection, and xUnit runs that collection's tests one at a time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace UserSite.Tests
{
	/// <summary>The load-test designer: opening, saving and versioning a test, its summary, hosts, groups, monitors, topology and diagnostics.</summary>
	[Collection("site")]
	public class DesignerTests
	{
		/// <summary>
		/// Naming-container prefix of controls inside the page's content placeholder. Posted field
		/// names and postback targets are built as Content plus a control ID so that they match the
		/// names the pages render.
		/// </summary>
		private const string Content = "ctl00$PageContent$";
		/// <summary>
		/// Relative prefix of every designer page. The Open test shows it resolving under
		/// /loadtest/ManageLoadTest/.
		/// </summary>
		private const string Designer = "ManageLoadTest/";
		/// <summary>
		/// Shared fixture. Tests use it only to create browsers, so each browser keeps its own
		/// cookies and session.
		/// </summary>
		private readonly SiteFixture _site;

		public DesignerTests(SiteFixture site)
		{
			_site = site;
		}

		/// <summary>
		/// Turns alternating name and value arguments into a form dictionary. For example,
		/// Fields("a", "1", "b", "2") yields {a: "1", b: "2"}. A repeated name keeps its last
		/// value, null values are stored as given, and an odd argument count throws when pairs[i +
		/// 1] runs past the end.
		/// </summary>
		private static Dictionary<string, string> Fields(params string[] pairs)
		{
			var fields = new Dictionary<string, string>();
			// Steps by two so that each iteration reads one name and the value that follows it.
			for (var i = 0; i < pairs.Length; i += 2)
				fields[pairs[i]] = pairs[i + 1];
			return fields;
		}

		/// <summary>Opens the test afresh in the designer, as the test list does; where the designer sent the browser.</summary>
		private static string Open(Browser browser, int testId, string query = "")
		{
			// The query is appended verbatim, so callers pass it starting with "&".
			var page = browser.Get(Designer + "PreManageLoadTest.aspx?testID=" + testId + query);
			// Clicks the load button with no extra fields. Returning the final response URL's path
			// and query shows where the server's redirects landed, including the flags it
			// normalised.
			return browser.Click(page, Content + "btnLoadData", null).Url.PathAndQuery;
		}

		private static string Call(Browser browser, string path, string json)
		{
			// Posts the JSON body as application/json, which the service and page methods expect.
			var response = browser.Post(path, new StringContent(json, Encoding.UTF8, "application/json"));
			// Failing on any non-200 status stops a test at the broken call instead of at a later,
			// less obvious content check.
			Assert.Equal(HttpStatusCode.OK, response.Status);
			return response.Html;
		}

		private static string Value(Page page, string name)
		{
			// Takes the first input tag whose text contains "$name\"", meaning an attribute value
			// ending in the dollar-prefixed name. Callers can therefore pass a bare control ID or
			// a tail such as "ctl02$txtVusers". An input whose name has no '$' before the ID is
			// not found.
			var input = Regex.Matches(page.Html, "<input\\b[^>]*>").Cast<Match>().Select(m => m.Value).FirstOrDefault(i => i.Contains("$" + name + "\""));
			// Reads the first value="..." attribute of that tag. A tag without one gives a failed
			// match rather than null.
			var value = input == null ? null : Regex.Match(input, "value=\"([^\"]*)\"");
			// Returns null both when no input matched and when it had no value attribute.
			// Otherwise it returns the HTML-decoded value, so entities such as &amp; come back as
			// plain text.
			return value == null || !value.Success ? null : HttpUtility.HtmlDecode(value.Groups[1].Value);
		}

		private static string CommandLine(Browser browser, int testId, string group)
		{
			// The group name goes into the query unescaped, so it must already be URL-safe.
			return Value(browser.Get(Designer + "CommandLine.aspx?testID=" + testId + "&groupName=" + group), "txtCommandLine");
		}

		/// <summary>
		/// The apply code selects how the value reaches groups. The command-line test shows "0"
		/// setting only the named group, "2" appending the text to every group ("-a" becomes "-a
		/// -c"), and "1" replacing every group's line.
		/// </summary>
		private static void SetCommandLine(Browser browser, int testId, string group, string commandLine, string apply = "0")
		{
			var page = browser.Get(Designer + "CommandLine.aspx?testID=" + testId + "&groupName=" + group);
			// The dialog answers with changeWasMade() only when it accepted the value, so
			// asserting it catches a rejected save here.
			Assert.Contains("changeWasMade()", browser.Click(page, Content + "btnOk", Fields("txtCommandLine", commandLine, "cmbCommandLine", apply)).Html);
		}

		/// <summary>The groups of the test's summary: name → load generators.</summary>
		private static Dictionary<string, string> GroupHosts(Browser browser, int testId)
		{
			// Reads the groups table of the summary page.
			var html = browser.Get(Designer + "GeneralContent.aspx?testID=" + testId).Html;
			// Each match is one row: a titled cell holding the group name (word characters only),
			// a text cell, a numeric cell, then the load-generator cell. ToDictionary throws if
			// two rows share a name. Stripping &nbsp; lets the value compare with plain text, and
			// an empty cell gives "".
			return Regex.Matches(html, "<td title=\"\\w+\">(\\w+)</td><td[^>]*>[^<]*</td><td[^>]*>\\d+</td><td[^>]*>([^<]*)</td>").Cast<Match>()
				.ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value.Replace("&nbsp;", ""));
		}

		private static string Actions(Browser browser, int testId)
		{
			var html = browser.Get(Designer + "Actions.aspx?testID=" + testId).Html;
			// Lists which of the four versioning and save buttons the actions page renders. The
			// order is fixed by the array, not by the page, so a page showing checkout and save
			// gives "btnCheckout,btnSave".
			return string.Join(",", new[] { "btnCheckout", "btnCheckin", "btnUndoCheckout", "btnSave" }.Where(b => html.Contains("$" + b + "\"")));
		}

		private static Page Versioning(Browser browser, int testId, string action, Dictionary<string, string> fields = null)
		{
			// Opens the versioning-comments dialog for the given action ("CheckOut" or "CheckIn")
			// and confirms it at once. Optional fields, such as keep-checked-out, ride along with
			// the Ok click.
			return browser.Click(browser.Get(Designer + "VersioningComments.aspx?testID=" + testId + "&action=" + action), Content + "btnOk", fields);
		}

		[Fact]
		public void OpeningATestLandsInTheDesignerShellNamedAfterIt()
		{
			var browser = _site.NewBrowser();
			// The start-run flag is carried into the shell URL, rewritten as "True".
			Assert.Equal("/loadtest/ManageLoadTest/Management.aspx?testID=7001&StartRun=True", Open(browser, 7001, "&StartRun=true"));
			Assert.Equal("Load Test: Designer test", Regex.Match(browser.Get(Designer + "Management.aspx?testID=7001").Html, "<title>\\s*(.*?)\\s*</title>").Groups[1].Value);
			// Counts the tab strip's postback links. Five links means the strip rendered all of
			// its tabs.
			Assert.Equal(5, Regex.Matches(browser.Get(Designer + "Tabs.aspx?testID=7001").Html, "__doPostBack\\(&#39;ctl00\\$PageContent\\$TabsStrip1&#39;").Count);

			// A pageName that is not a local designer page is ignored, and the shell opens
			// instead, still carrying readOnly. An omitted StartRun becomes False.
			Assert.Equal("/loadtest/ManageLoadTest/Management.aspx?testID=7001&readOnly=1&StartRun=False", Open(browser, 7001, "&readOnly=1&pageName=//example.com/x"));
			// A local pageName sends the browser straight to that page instead of the shell.
			Assert.Equal("/loadtest/ManageLoadTest/GeneralContent.aspx?testID=7001&StartRun=False", Open(browser, 7001, "&pageName=GeneralContent.aspx"));
			// With every optional request value empty, the service answers with the default shell
			// URL.
			Assert.Contains("Management.aspx?testID=7001&StartRun=False", Call(browser, "Services/TestService.asmx/LoadTestData", "{\"loadTestID\":7001,\"pageNameReq\":\"\",\"readOnlyReq\":\"\",\"testVersionReq\":\"\",\"startRunReq\":\"\"}"));
		}

		[Fact]
		public void TheActiveTabDecidesWhichTabPageRenders()
		{
			var browser = _site.NewBrowser();
			Open(browser, 7001);
			// The monitors grid is absent until the monitors tab is the active one.
			Assert.DoesNotContain("SelectedMonProfilesRadGrid", browser.Get(Designer + "Monitors.aspx?testID=7001").Html);
			// The page method echoes the tab it made active. The tab is then remembered for this
			// test, so the next monitors page renders its grid.
			Assert.Contains("monitors", Call(browser, Designer + "Tabs.aspx/SetActiveTab", "{\"testID\":7001,\"tabName\":\"monitors\"}"));
			Assert.Contains("SelectedMonProfilesRadGrid", browser.Get(Designer + "Monitors.aspx?testID=7001").Html);
		}

		[Fact]
		public void SaveKeepsTheDesignAndAFreshOpenDropsWhatWasNotSaved()
		{
			var browser = _site.NewBrowser();
			Open(browser, 7003);
			// The value saved here is what a later fresh open must bring back.
			SetCommandLine(browser, 7003, "browsers", "-saved");
			var saved = browser.Click(browser.Get(Designer + "Actions.aspx?testID=7003"), Content + "btnSave");
			Assert.Equal("The load test was saved.", saved.Text("lblStatus"));
			SetCommandLine(browser, 7003, "browsers", "-unsaved");
			// A second browser already sees the unsaved value, so edits go to a working copy
			// shared by all sessions for the test, not held per browser.
			Assert.Equal("-unsaved", CommandLine(_site.NewBrowser(), 7003, "browsers"));

			// Reopening discards the working copy and reloads the last saved design.
			Open(browser, 7003);
			Assert.Equal("-saved", CommandLine(browser, 7003, "browsers"));
		}

		[Fact]
		public void SaveAndRunOpensTheDialogThatFitsTheTestsInstances()
		{
			var browser = _site.NewBrowser();
			// No Open is needed. Save-and-run on a test without a running instance answers with
			// the pre-start dialog.
			var run = browser.Click(browser.Get(Designer + "Actions.aspx?testID=7003"), Content + "btnSaveAndRun");
			Assert.Contains("openRadWindow('/loadtest/PcWeb/Dialogs/PreStartRun.aspx?loadTestId=7003'", run.Html);
			// For a test that has an instance, the StartRun flag makes the actions page open the
			// start-run dialog for that instance instead.
			Assert.Contains("openRadWindow('/loadtest/PCWeb/Dialogs/StartRun.aspx?ShowInstance=true&id=6101&loadTestId=201'", browser.Get(Designer + "Actions.aspx?testID=201&StartRun=true").Html);
		}

		[Fact]
		public void ATestIsCheckedOutChangedAndCheckedInOrItsCheckOutUndone()
		{
			var browser = _site.NewBrowser();
			Open(browser, 7002);
			// Before checkout, only checkout and save are offered.
			Assert.Equal("btnCheckout,btnSave", Actions(browser, 7002));
			// The dialog reports success for this test's ID, and the buttons then switch to
			// check-in and undo.
			Assert.Contains("'status':'Success','entityId':'7002'", Versioning(browser, 7002, "CheckOut").Html);
			Assert.Equal("btnCheckin,btnUndoCheckout,btnSave", Actions(browser, 7002));
			// A second checkout is refused with an alert rather than failing.
			Assert.Contains("alert('The test is already checked out.')", Versioning(browser, 7002, "CheckOut").Html);

			SetCommandLine(browser, 7002, "browsers", "-v1");
			browser.Click(browser.Get(Designer + "Actions.aspx?testID=7002"), Content + "btnSave");
			// Checking in with keep-checked-out stores "-v1" as a version but leaves the test
			// checked out, as the next assertion shows.
			Versioning(browser, 7002, "CheckIn", Fields(Content + "chkKeepCheckOut", "on"));
			Assert.Equal("btnCheckin,btnUndoCheckout,btnSave", Actions(browser, 7002));

			SetCommandLine(browser, 7002, "browsers", "-v2");
			browser.Click(browser.Get(Designer + "Actions.aspx?testID=7002"), Content + "btnSave");
			// Undoing the checkout throws away the saved "-v2", reloads the workload, and leaves
			// the last checked-in "-v1".
			Assert.Contains("Actions_ReloadWorkload('7002')", browser.Click(browser.Get(Designer + "Actions.aspx?testID=7002"), Content + "btnUndoCheckout").Html);
			Assert.Equal("-v1", CommandLine(browser, 7002, "browsers"));
			Assert.Equal("btnCheckout,btnSave", Actions(browser, 7002));
			// Check-in is refused once nothing is checked out.
			Assert.Contains("alert('The test is not checked out.')", Versioning(browser, 7002, "CheckIn").Html);
		}

		[Fact]
		public void TheSummaryKeepsTheDescriptionAndRemovesTheSelectedSla()
		{
			var browser = _site.NewBrowser();
			Open(browser, 7001);
			var summary = browser.Get(Designer + "GeneralContent.aspx?testID=7001");
			Assert.Contains("<td>Max90PercentileResponse</td>", summary.Html);
			// Toolbar item "2", with SLA row 0 selected, removes that SLA. The response refreshes
			// the summary and marks the design changed.
			Assert.Contains("getElement('btnRefresh').click();changeWasMade();", browser.PostBack(summary, Content + "slaToolbar", "2", Fields(Content + "SLARadGrid$selected", "0")).Html);
			Assert.DoesNotContain("<td>Max90PercentileResponse</td>", browser.Get(Designer + "GeneralContent.aspx?testID=7001").Html);

			// Posts the description from the summary page fetched earlier. The next line reads it
			// through a new browser to show it was stored, not just echoed.
			browser.Click(summary, Content + "btnSaveDescription", Fields(Content + "ediDescription", "Checkout flow under load"));
			Assert.Contains("Checkout flow under load", _site.NewBrowser().Get(Designer + "GeneralContent.aspx?testID=7001").Html);
		}

		[Fact]
		public void TheControllerIsALabHostOrOneTheLabPicks()
		{
			var browser = _site.NewBrowser();
			Open(browser, 7001);
			var dialog = browser.Get(Designer + "WorkloadController.aspx?testID=7001");
			Assert.Contains(">controller1</td>", dialog.Html);
			// A sort postback on the lab-hosts grid must keep the row selection and the chosen
			// radio button, which the next assertion checks.
			dialog = browser.PostBack(dialog, Content + "grdActualHosts", "Sort:Name", Fields(Content + "controller", "rdBtnActual", Content + "grdActualHosts$selected", "0"));
			Assert.Contains("name=\"" + Content + "grdActualHosts$selected\" value=\"0\" checked=\"checked\"", dialog.Html);
			// Ok with the lab host chosen answers with the controller refresh script.
			Assert.Contains("btnRefreshController", browser.Click(dialog, Content + "btnOk").Html);
			// The summary's controller row then names the chosen lab host.
			Assert.Matches("<td>Controller</td><td>.*?</td><td>controller1</td>", browser.Get(Designer + "GeneralContent.aspx?testID=7001").Html);

			// Choosing the virtual option posts no row. The summary then shows the generic
			// "Controller" entry instead of a host name.
			browser.Click(browser.Get(Designer + "WorkloadController.aspx?testID=7001"), Content + "btnOk", Fields(Content + "controller", "rdBtnVirtual"));
			Assert.Matches("<td>Controller</td><td>.*?</td><td>Controller</td>", browser.Get(Designer + "GeneralContent.aspx?testID=7001").Html);

			// a dynamic controller's limits come from the current project's container orchestration, which it lacks
			var limits = browser.Post("Services/TestService.asmx/GetLimits", new StringContent("{\"testId\":7001}", Encoding.UTF8, "application/json"));
			// Posted directly so that the assertion sees the raw service envelope. A null payload
			// is the service's answer for this case.
			Assert.Equal("{\"d\":null}", limits.Html);
		}

		[Fact]
		public void AGroupGetsTheLoadGeneratorsCheckedInBothTabs()
		{
			var browser = _site.NewBrowser();
			Open(browser, 7001);
			Assert.Equal("lg1", GroupHosts(browser, 7001)["bookers"]);
			var dialog = browser.Get(Designer + "AssignHostsToGroup.aspx?testID=7001&groupName=bookers");
			// Collects the names of every host-row checkbox in the dialog, from both host grids.
			var boxes = Regex.Matches(dialog.Html, "name=\"([^\"]*HostRowChkbox)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
			// Only boxes in the virtual-hosts grid are posted as "on". The rest are given null, so
			// the group is left with just the checked entries.
			var fields = boxes.ToDictionary(b => b, b => b.Contains("grdVirtualHosts") ? "on" : null);
			Assert.Contains("RefreshGroups()", browser.Click(dialog, Content + "btnOk", fields).Html);
			// The summary replaces the group's earlier "lg1" with the two checked load generators.
			Assert.Equal("LG1, LG2", GroupHosts(browser, 7001)["bookers"]);
		}

		[Fact]
		public void AGroupsAutomatchLoadGeneratorsAreCheckedAndCancelPutsBackThoseItHad()
		{
			var browser = _site.NewBrowser();
			Open(browser, 7001);
			const string url = Designer + "VirtualHosts.aspx?testID=7001&groupIndex=0";
			// Checking a load generator posts back and assigns it at once, before any button is
			// pressed, as the summary read shows.
			var dialog = browser.PostBack(browser.Get(url), Content + "chk_LG2", "", Fields(Content + "chk_LG2", "on"));
			Assert.Equal("LG1, LG2", GroupHosts(browser, 7001)["browsers"]);
			// Cancel closes the dialog and restores the group's assignment from when it opened.
			Assert.Contains("closeWindow()", browser.Click(dialog, Content + "btnCancel").Html);
			Assert.Equal("LG1", GroupHosts(browser, 7001)["browsers"]);
		}

		[Fact]
		public void LoadGeneratorsAreAddedToAndRemovedFromSeveralGroups()
		{
			var browser = _site.NewBrowser();
			Open(browser, 7001);
			var dialog = browser.Get(Designer + "AssignMultipleHostsToGroups.aspx?testID=7001");
			// Adds the load generator in virtual-host row 1 to groups 0 and 1 together. The
			// selected rows are posted as a comma-separated list.
			var added = browser.Click(dialog, Content + "btnAddHosts", Fields(Content + "grdVirtualHosts$selected", "1", Content + "grdGroups$selected", "0,1"));
			Assert.Contains("The operation completed.", added.Html);
			Assert.Equal("LG1, LG2", GroupHosts(browser, 7001)["browsers"]);
			// Removes the load generator in row 0 from group 0 only, which leaves that group with
			// LG2.
			browser.Click(added, Content + "btnRemoveHosts", Fields(Content + "grdVirtualHosts$selected", "0", Content + "grdGroups$selected", "0"));
			Assert.Equal("LG2", GroupHosts(browser, 7001)["browsers"]);
			// Reuses the earlier page with nothing selected. The dialog answers with a prompt
			// instead of changing anything.
			Assert.Contains("Select load generators and groups.", browser.Click(added, Content + "btnAddHosts").Html);
		}

		[Fact]
		public void HostDemandsAreAppliedOnOkAndNewLoadGeneratorsDroppedOnCancel()
		{
			var browser = _site.NewBrowser();
			Open(browser, 7001);
			var dialog = browser.Get(Designer + "ConfigureHostDemands.aspx?testID=7001");
			// Selects the first load generator, a location and the first host property. Each step
			// is a postback, so the next form is built from the page it returns.
			dialog = browser.PostBack(dialog, Content + "treeLoadGenerators", "", Fields(Content + "treeLoadGenerators", "0"));
			dialog = browser.PostBack(dialog, Content + "cmbLocation", "", Fields(Content + "cmbLocation", "6701"));
			dialog = browser.PostBack(dialog, Content + "treeHostProperties", "", Fields(Content + "treeHostProperties$checked", "0"));
			// Adds two virtual hosts carrying the chosen demands. The option list then includes
			// LG4.
			dialog = browser.Click(dialog, Content + "AddHosts", Fields("txtAddHosts", "2"));
			Assert.Contains(">LG4</option>", dialog.Html);
			// The close code reflects the hidden change flag. With no flag the dialog closes with
			// 0, with "1" it closes with 1, and with any other value, such as "changed", it closes
			// with 0.
			Assert.Contains("GetRadWindow().Close(0)", browser.Click(dialog, Content + "btnOK").Html);
			Assert.Contains("GetRadWindow().Close(1);", browser.Click(dialog, Content + "btnOK", Fields(Content + "HidChangeWasMade", "1")).Html);
			Assert.Contains("GetRadWindow().Close(0);", browser.Click(dialog, Content + "btnOK", Fields(Content + "HidChangeWasMade", "changed")).Html);
			// Checks through the service that the added host stayed in the design with the
			// location and property that were chosen.
			var hosts = Call(browser, "Services/TestService.asmx/GetVirtualHosts", "{\"testID\":7001}");
			Assert.Contains("\"Name\":\"LG4\"", hosts);
			Assert.Contains("\"HOST_LOCATION_ID\":[\"6701\"],\"HOST_PROP1\":[\"Fast\"]", hosts);

			dialog = browser.Click(browser.Get(Designer + "ConfigureHostDemands.aspx?testID=7001"), Content + "AddHosts", Fields("txtAddHosts", "1"));
			// Cancel drops the host added in that dialog session, so LG5 never reaches the design.
			browser.Click(dialog, Content + "btnCancel");
			Assert.DoesNotContain("\"Name\":\"LG5\"", Call(browser, "Services/TestService.asmx/GetVirtualHosts", "{\"testID\":7001}"));

			Open(browser, 7002);
			dialog = browser.Get(Designer + "ConfigureHostDemands.aspx?testID=7002");
			// Names of new hosts follow the test's own hosts. The first host added to this test is
			// LG1.
			Assert.Contains(">LG1</option>", browser.Click(dialog, Content + "AddHosts", Fields("txtAddHosts", "1")).Html);
		}

		[Fact]
		public void TerminalSessionsKeepTheirSettingsWithTheCredentialEncrypted()
		{
			var browser = _site.NewBrowser();
			Open(browser, 7001);
			// The hostsIds value joins host IDs with underscores, so these settings apply to hosts
			// 1 and 2 together.
			var dialog = browser.Get(Designer + "TerminalSessions.aspx?testID=7001&hostsIds=1_2");
			Assert.Contains("closeWindow()", browser.Click(dialog, Content + "btnOk", Fields(Content + "chkEnableTerminalSessions", "on", "txtTerminalSessionsNum", "3", "txtMaxVusers", "20", "txtUserName", "tsuser", "txtPassword", "secret")).Html);
			// Opening host 2 alone shows the settings saved for the pair.
			var shown = browser.Get(Designer + "TerminalSessions.aspx?testID=7001&hostsIds=2");
			Assert.Equal("3", Value(shown, "txtTerminalSessionsNum"));
			Assert.Equal("tsuser", Value(shown, "txtUserName"));
			var hosts = Call(browser, "Services/TestService.asmx/GetVirtualHosts", "{\"testID\":7001}");
			Assert.Contains("\"SessionCount\":3,\"VuserLimitPerSession\":20", hosts);
			// The password is kept out of the service's host data. The shown code checks only that
			// the plain value never appears there.
			Assert.DoesNotContain("secret", hosts);
		}

		[Fact]
		public void ACommandLineIsSetOnOneGroupOrAppendedToAll()
		{
			var browser = _site.NewBrowser();
			Open(browser, 7001);
			SetCommandLine(browser, 7001, "browsers", "-a");
			SetCommandLine(browser, 7001, "bookers", "-b");
			// Apply code "2" appends "-c" to every group's existing line, as the next two reads
			// show.
			SetCommandLine(browser, 7001, "bookers", "-c", "2");
			Assert.Equal("-a -c", CommandLine(browser, 7001, "browsers"));
			Assert.Equal("-b -c", CommandLine(browser, 7001, "bookers"));
			// Apply code "1" replaces every group's line, so "browsers" loses "-a -c".
			SetCommandLine(browser, 7001, "bookers", "-d", "1");
			Assert.Equal("-d", CommandLine(browser, 7001, "browsers"));
		}

		[Fact]
		public void RunTimeSettingsFromTheEditorAndTheirPacingCopyToOtherGroups()
		{
			var browser = _site.NewBrowser();
			Open(browser, 7001);
			// Run-time settings and run logic reach this page as URL-encoded INI text in the
			// query.
			var stored = browser.Get(Designer + "GroupsUpdateRTS.aspx?testID=7001&groupName=browsers&RTSettings=" + HttpUtility.UrlEncode("[General]\nContinueOnError=1\n")
				+ "&RunLogic=" + HttpUtility.UrlEncode("[RunLogicRunRoot]\nRunLogicPaceType=Fixed\nRunLogicNumOfIterations=4\n"));
			// The page stores them, marks the opener changed, and closes itself.
			Assert.Contains("parent.opener.changeWasMade();parent.close();", stored.Html);

			var dialog = browser.Get(Designer + "DuplicateRTSettings.aspx?testID=7001&groupName=browsers");
			Assert.Contains("<td>bookers</td>", dialog.Html);
			// Copies the browsers group's settings to target row 0, which the dialog lists as
			// bookers.
			browser.Click(dialog, Content + "btnOk", Fields(Content + "RadGridTargetGroups$selected", "0"));
			var bookers = browser.Get("RTS/RTSettings.aspx?testID=7001&groupName=bookers&scriptId=7101").Html;
			Assert.Contains("\"ContinueOnError\":\"1\"", bookers);
			Assert.Contains("\"RunLogicPaceType\":\"Fixed\"", bookers);
			// The copy carries the pace type but not the iteration count. Bookers keeps "1"
			// instead of the four iterations set above.
			Assert.Contains("\"RunLogicNumOfIterations\":\"1\"", bookers);
		}

		[Fact]
		public void RendezvousPointsComeFromTheScriptsAndTheirPolicySaves()
		{
			var browser = _site.NewBrowser();
			Open(browser, 7001);
			var dialog = browser.Get(Designer + "Rendezvous.aspx?testID=7001");
			Assert.Contains("<td>book</td><td>Enabled</td><td>Booking script ;</td>", dialog.Html);
			// Toolbar item "4", with rendezvous row 0 selected, switches that point from Enabled
			// to Disabled.
			dialog = browser.PostBack(dialog, Content + "rendezvousToolbar", "4", Fields(Content + "list$selected", "0"));
			Assert.Contains("<td>book</td><td>Disabled</td>", dialog.Html);
			var policy = Fields(Content + "list$selected", "0", "txtNum", "150", "txtTimeOutSeconds", "60");
			// A release percentage above 100 is refused with an alert, and nothing is saved.
			Assert.Contains("alert('A percentage can't be more than 100.')", browser.Click(dialog, Content + "btnSave", policy).Html);
			// Same posted fields with a valid percentage, so this save succeeds.
			policy["txtNum"] = "50";
			Assert.Contains("onClientClose(true);", browser.Click(dialog, Content + "btnSave", policy).Html);

			// Reopening shows both the disabled state and the timeout, so the toggle and the
			// policy were both stored.
			var reopened = browser.Get(Designer + "Rendezvous.aspx?testID=7001");
			Assert.Contains("<td>book</td><td>Disabled</td>", reopened.Html);
			Assert.Equal("60", Value(reopened, "txtTimeOutSeconds"));
		}

		[Fact]
		public void MonitorProfilesAreAttachedFromTheTreeAndRemoved()
		{
			var browser = _site.NewBrowser();
			Open(browser, 7001);
			Call(browser, Designer + "Tabs.aspx/SetActiveTab", "{\"testID\":7001,\"tabName\":\"monitors\"}");
			const string tree = "ctl00$EntityTreeSelection$_uiMonitorProfileTreeSelectionControl$";
			var page = browser.Get(Designer + "Monitors.aspx?testID=7001");
			// Expands the root and then its first child. Each postback returns the tree one level
			// deeper, which is why the calls are nested.
			page = browser.PostBack(browser.PostBack(page, tree + "EntityTreeView", "Expand:0"), tree + "EntityTreeView", "Expand:0_0");
			Assert.Contains(">App servers<", page.Html);
			// Selects the leaf node and then presses toolbar item "0" to attach it to the test.
			page = browser.PostBack(browser.PostBack(page, tree + "EntityTreeView", "Click:0_0_0"), tree + "treeSelectionToolbar", "0");
			Assert.Contains("<td>App servers</td><td>Monitor profile</td>", page.Html);

			// Monitors toolbar item "3", with profile row 0 selected, removes the attached
			// profile.
			browser.PostBack(page, "ctl00$ToolbarPlaceHolder$_uiMonitorProfileToolbar$monitorsToolbar", "3", Fields(Content + "SelectedMonProfilesRadGrid$selected", "0"));
			Assert.DoesNotContain("App servers", browser.Get(Designer + "Monitors.aspx?testID=7001").Html);
		}

		[Fact]
		public void ATopologyIsAssociatedAndCleared()
		{
			var browser = _site.NewBrowser();
			Open(browser, 7001);
			Call(browser, Designer + "Tabs.aspx/SetActiveTab", "{\"testID\":7001,\"tabName\":\"topology\"}");
			var page = browser.Get(Designer + "TopologyPage.aspx?testID=7001");
			Assert.Contains("No topology selected", page.Html);
			// The command argument joins the topology ID and name with "&". The reply
			// re-initialises the designer for that topology.
			Assert.Contains("reInitDesigner(6961);", browser.PostBack(page, Content + "_uiCommandButton", "6961&Shop").Html);
			Assert.Contains("Topology: Shop", browser.Get(Designer + "TopologyPage.aspx?testID=7001").Html);
			// Clear is a page method. The reply body contains true on success.
			Assert.Contains("true", Call(browser, Designer + "TopologyPage.aspx/Clear", "{\"testId\":7001}"));
			Assert.Contains("No topology selected", browser.Get(Designer + "TopologyPage.aspx?testID=7001").Html);
		}

		[Fact]
		public void DiagnosticsAreTurnedOnModuleByModuleWithoutADiagnosticsServer()
		{
			var browser = _site.NewBrowser();
			Open(browser, 7001);
			Call(browser, Designer + "Tabs.aspx/SetActiveTab", "{\"testID\":7001,\"tabName\":\"diagnostics\"}");
			var page = browser.Get(Designer + "Diagnostics.aspx?testID=7001");
			// Without a diagnostics server, the page shows this warning but still lets diagnostics
			// be enabled.
			Assert.Equal("The project has no diagnostics server.", page.Text("lblWarning"));
			page = browser.PostBack(page, Content + "chbEnableDiagnostics", "", Fields(Content + "chbEnableDiagnostics", "on"));
			const string web = Content + "DiagnosticsRadGrid$ctl00$r1$CheckBox1";
			const string server = Content + "DiagnosticsRadGrid$ctl00$r2$CheckBox1";
			// After enabling, the second module's checkbox is rendered disabled.
			Assert.Matches("name=\"" + Regex.Escape(server) + "\" disabled=\"disabled\"", page.Html);
			// The first module's box can be checked. The fresh page load that follows shows it was
			// kept.
			browser.PostBack(page, web, "", Fields(web, "on"));
			Assert.Matches("name=\"" + Regex.Escape(web) + "\" checked=\"checked\"", browser.Get(Designer + "Diagnostics.aspx?testID=7001").Html);
		}

		[Fact]
		public void AMediatorsServersChangeOnlyWhenTheDialogIsConfirmed()
		{
			var browser = _site.NewBrowser();
			Open(browser, 7001);
			const string url = Designer + "DiagnosticsConfigurationWin.aspx?testID=7001&dgsType=3&dgsName=Siebel";
			const string server = Content + "SiebelServer$";
			// The hidden add button opens the server editor inside the mediator dialog.
			var dialog = browser.Click(browser.Get(url), Content + "AddHiddenButton");
			dialog = browser.Click(dialog, server + "btnOk", Fields(server + "serverNameTextBox", "siebel1", server + "serverIDTextBox", "7", server + "logDirectoryTextBox", "/logs", server + "userNameTextBox", "admin"));
			// Confirming the server editor lists the server in the dialog only.
			Assert.Contains("<td>siebel1</td>", dialog.Html);
			// Testing the mediator reports that it did not answer. The entered servers stay
			// unsaved.
			Assert.Equal("The mediator did not answer.", browser.Click(dialog, Content + "btnTestMediator").Text("lblTestMediatorMes"));
			// Reloading the dialog without its own Ok drops the pending server.
			Assert.DoesNotContain("<td>siebel1</td>", browser.Get(url).Html);

			dialog = browser.Click(browser.Get(url), Content + "AddHiddenButton");
			dialog = browser.Click(dialog, server + "btnOk", Fields(server + "serverNameTextBox", "siebel1", server + "serverIDTextBox", "7", server + "logDirectoryTextBox", "/logs", server + "userNameTextBox", "admin"));
			// Only the dialog's own Ok stores the server list.
			browser.Click(dialog, Content + "btnOk");
			Assert.Contains("<td>siebel1</td>", browser.Get(url).Html);
		}

		[Fact]
		public void AGroupRunsBehindTheChosenVirtualLocation()
		{
			var browser = _site.NewBrowser();
			Open(browser, 7001);
			const string url = Designer + "NetworkVirtualizationSelectLocation.aspx?testID=7001&groupName=browsers";
			var dialog = browser.Get(url);
			// A group starts with virtual location use switched off.
			Assert.Matches("value=\"DoNotUse\" checked=\"checked\"", dialog.Html);
			// Selecting location row 0 and setting the hidden usage flag turns location use on for
			// the group.
			Assert.Contains("saveAndClose()", browser.Click(dialog, Content + "btnOk", Fields(Content + "gridLocations$selected", "0", "HidLocationUsageEnabled", "1")).Html);
			Assert.Matches("value=\"Use\" checked=\"checked\"", browser.Get(url).Html);
		}

		[Fact]
		public void AnAnalysisTemplateIsPickedFromTheResources()
		{
			var browser = _site.NewBrowser();
			Open(browser, 7001);
			const string tree = Content + "SelectAnalysisTemplateTree$ComboTree$TreeInCombo";
			var dialog = browser.Get(Designer + "AnalysisTemplateSelectionDialog.aspx?testID=7001");
			// Choosing the resource option with no template picked is refused with an alert.
			Assert.Contains("alert('Select an analysis template.');", browser.Click(dialog, Content + "btnOK", Fields(Content + "template", "rdoSelectResource")).Html);
			// Expands two tree levels and then selects the leaf, each step as a postback on the
			// page the previous one returned.
			dialog = browser.PostBack(browser.PostBack(dialog, tree, "Expand:0"), tree, "Expand:0_0");
			dialog = browser.PostBack(dialog, tree, "Click:0_0_0");
			Assert.Contains("btnOK_Click(true);", browser.Click(dialog, Content + "btnOK", Fields(Content + "template", "rdoSelectResource")).Html);
			var reopened = browser.Get(Designer + "AnalysisTemplateSelectionDialog.aspx?testID=7001");
			// Reopening shows the resource option still chosen and the picked template's name.
			Assert.Matches("value=\"rdoSelectResource\" checked=\"checked\"", reopened.Html);
			Assert.Contains("Web analysis", reopened.Html);
		}

		[Fact]
		public void ValidationListsTheDesignsIssues()
		{
			var browser = _site.NewBrowser();
			Open(browser, 7001);
			// The untouched design validates with no issues.
			Assert.Contains("No records to display.", browser.Get(Designer + "ValidationResultsWindow.aspx?testID=7001").Html);
			// GroupsNames and SelectedHosts are JSON strings nested inside the JSON body, hence
			// the double escaping. This call removes an automatch host and a specific host from
			// bookers.
			Call(browser, "Services/TestService.asmx/RemoveLgsFromGroups", "{\"GroupsNames\":\"[{\\\"Name\\\":\\\"bookers\\\"}]\",\"SelectedHosts\":\"[{\\\"recid\\\":1,\\\"Type\\\":\\\"AutoMatch\\\"},{\\\"recid\\\":6602,\\\"Type\\\":\\\"Specific\\\"}]\",\"testId\":\"7001\"}");
			var issues = browser.Get(Designer + "ValidationResultsWindow.aspx?testID=7001");
			// Only bookers, now without load generators, is reported as an error.
			Assert.Matches("<td>Error</td><td[^>]*>Group bookers has no load generator.</td>", issues.Html);
			Assert.DoesNotContain("browsers has no", issues.Html);
		}

		[Fact]
		public void LoadGeneratorsAreAssignedThroughTheTestService()
		{
			var browser = _site.NewBrowser();
			Open(browser, 7001);
			// Adds one virtual host, which becomes LG3.
			Call(browser, "Services/TestService.asmx/AddVirtualHosts", "{\"testID\":7001,\"hostNumber\":1}");
			// The changes argument is a JSON string mapping each group name to its full list of
			// load generators. The summary then shows that list in order.
			Call(browser, "Services/TestService.asmx/PerformLGAssignemmentChange", "{\"testId\":7001,\"changes\":\"{\\\"browsers\\\":[\\\"LG3\\\",\\\"lg1\\\"]}\"}");
			Assert.Equal("LG3, lg1", GroupHosts(browser, 7001)["browsers"]);
			// Sets LG3's property, location and remote-desktop flag through the service.
			Call(browser, "Services/TestService.asmx/ChangeMachines", "{\"testId\":7001,\"hostList\":\"{\\\"LG3\\\":{\\\"name\\\":\\\"LG3\\\",\\\"type\\\":\\\"automatch\\\",\\\"properties\\\":[\\\"Large memory\\\"],\\\"location\\\":\\\"1\\\",\\\"bUseRDP\\\":true}}\"}");
			var hosts = Call(browser, "Services/TestService.asmx/GetVirtualHosts", "{\"testID\":7001}");
			// The host reports Location as null. The location given is kept instead as a host
			// property, as the next assertion shows.
			Assert.Contains("\"UseRDP\":true,\"Location\":null,\"ID\":3,\"Name\":\"LG3\"", hosts);
			Assert.Contains("\"HostProperties\":{\"Properties\":{\"HOST_PROP1\":[\"Large memory\"],\"HOST_LOCATION_ID\":[\"1\"]}}", hosts);
		}

		[Fact]
		public void TheServiceTestLauncherNamesTheSignedInUserAndTheTest()
		{
			// The launcher link carries the domain, project, signed-in user name and test ID as
			// query values.
			Assert.Matches("ServiceTest://[^?']*\\?domain=DEFAULT&project=Project1&username=sa&testid=7001", _site.NewBrowser().Get(Designer + "STLauncher.aspx?testid=7001").Html);
		}

		/// <summary>
		/// Naming-container prefix of the schedule grid's controls.
		/// </summary>
		private const string Steps = Content + "Scheduler$SchedulerGrid$";

		/// <summary>Opens the test afresh and shows its workload.</summary>
		private static Page Workload(Browser browser, int testId)
		{
			// Reopening first means every workload test starts from the test's saved design, not
			// from another test's leftover edits.
			Open(browser, testId);
			return browser.Get(Designer + "Workload/Workload.aspx?testID=" + testId);
		}

		private static Page SetWorkloadType(Browser browser, Page page, string type, string percentage = "0")
		{
			// Sets the workload type through hidden fields and Ok. A percentage value of "1"
			// switches the basic schedule to counting by percentage.
			return browser.Click(page, Content + "WorkloadCntrl$btnOk", Fields(Content + "WorkloadCntrl$hidSchedulerType", type, Content + "WorkloadCntrl$hidPercentageMode", percentage));
		}

		/// <summary>The schedule's steps as the grid lists them (the chosen step shows its editor instead of its text).</summary>
		private static List<string> ScheduleSteps(Page page)
		{
			// Each grid row whose id ends in RowId plus digits is one step, in grid order.
			return Regex.Matches(page.Html, "<tr id=\"[^\"]*RowId\\d+\"[^>]*>(.*?)</tr>", RegexOptions.Singleline).Cast<Match>()
				.Select(m => HttpUtility.HtmlDecode(Regex.Replace(Regex.Replace(Regex.Replace(m.Groups[1].Value, "<select.*?</select>", "", RegexOptions.Singleline), "<[^>]+>", " "), "\\s+", " ")).Trim())
				.ToList();
		}

		/// <summary>Clicks a step of the schedule (keeping the chosen step's editor values as posted).</summary>
		private static Page ChooseStep(Browser browser, Page page, int row)
		{
			// Posting the row ID in the selected-row field makes that row the chosen one, so it
			// renders its editor.
			return browser.Click(page, Steps + "btnID" + row, Fields(Steps + "txtSelectedRowId", row.ToString()));
		}

		/// <summary>Saves the chosen step as the given kind with the editor's values (name, value pairs).</summary>
		private static Page SaveStep(Browser browser, Page page, int row, string type, params string[] values)
		{
			// The row type and the "Save" action tell the grid to save the chosen row as that kind
			// of step.
			var fields = Fields(Steps + "txtSelectedRowId", row.ToString(), Steps + "hidSelectedRowType", type, Steps + "txtActionInfo", "Save");
			for (var i = 0; i < values.Length; i += 2)
				fields[Steps + values[i]] = values[i + 1];
			return browser.Click(page, Steps + "btnID" + row, fields);
		}

		private static List<string> WorkloadGroups(Page page)
		{
			// Group names are read from the text of the group links, in the order they render.
			return Regex.Matches(page.Html, "lnkGroup\"[^>]*>([^<]*)<").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
		}

		[Fact]
		public void ScriptsChosenInTheTreeBecomeGroupsWhoseVusersAndDeletionChangeTheTotal()
		{
			var browser = _site.NewBrowser();
			var page = Workload(browser, 7004);
			Assert.Equal(new[] { "shoppers", "bookers" }, WorkloadGroups(page));
			Assert.Equal("10", page.Text("lblTotalVusers"));

			page = browser.PostBack(page, Content + "_uiScriptsTreeSelectionControl$EntityTreeView", "Click:0");
			page = browser.PostBack(page, Content + "_uiScriptsTreeSelectionControl$treeSelectionToolbar", "0");
			var groups = WorkloadGroups(page);
			// Selecting the scripts root adds a group per script after the existing two groups.
			Assert.Equal(new[] { "shoppers", "bookers", "Booking script", "Checkout script", "Login script" }, groups.Take(5));
			// Each added group starts with 10 Vusers. With five groups, for example, the total is
			// 10 + 10 × 3 = 40.
			var total = 10 + 10 * (groups.Count - 2);
			Assert.Equal(total.ToString(), page.Text("lblTotalVusers"));

			// The first grid row (shoppers) goes from 6 to 16 Vusers, raising the total by 10.
			page = browser.PostBack(page, Content + "Groups$GroupsGrid$ctl02$txtVusers", "", Fields(Content + "Groups$GroupsGrid$ctl02$txtVusers", "16"));
			Assert.Equal((total + 10).ToString(), page.Text("lblTotalVusers"));
			// Toolbar item "3" deletes the checked second row (bookers), which had 4 Vusers. The
			// net change is therefore +10 - 4 = +6.
			page = browser.PostBack(page, Content + "WorkloadToolBar$groupsToolbar", "3", Fields(Content + "Groups$GroupsGrid$ctl03$chkSelected", "on"));
			Assert.Equal(new[] { "shoppers", "Booking script" }, WorkloadGroups(page).Take(2));
			Assert.Equal((total + 6).ToString(), page.Text("lblTotalVusers"));

			var loadGenerators = Content + "WorkloadToolBar$groupsToolbar$txtLoadGenerators";
			// The load-generator count posted back is echoed in its box.
			Assert.Equal("3", Value(browser.PostBack(page, loadGenerators, "", Fields(loadGenerators, "3")), "txtLoadGenerators"));
		}

		[Fact]
		public void TheLoadGeneratorsDistributionShowsTheDesignsMode()
		{
			var browser = _site.NewBrowser();
			const string distribution = Content + "WorkloadToolBar$groupsToolbar$cmbLGDistribution";
			const string loadGenerators = Content + "WorkloadToolBar$groupsToolbar$txtLoadGenerators";
			const string manually = "<option value=\"1\" selected=\"selected\">Assign manually</option>";
			var page = Workload(browser, 7004);
			// Choosing the manual mode marks that option as selected.
			Assert.Contains(manually, browser.PostBack(page, distribution, "", Fields(distribution, "1")).Html);
			// a toolbar refreshed from a view that still posts the first mode shows the design's
			Assert.Contains(manually, browser.PostBack(page, loadGenerators, "", Fields(loadGenerators, "3")).Html);
		}

		[Fact]
		public void NoiseUrlsMustBeWebAddressesAndAreAddedAsANoiseGroup()
		{
			var browser = _site.NewBrowser();
			var page = Workload(browser, 7004);
			var toolbar = Content + "treeSelectionToolbar";
			var url = Content + "NoiseGrid$ctl00$insert$TB_Name";
			page = browser.PostBack(browser.PostBack(page, toolbar, "1"), Content + "NoiseGrid$ctl00$insert", "PerformInsert", Fields(url, "noise.example.com"));
			Assert.Equal("The noise URL is not a valid http, https or ftp address.", page.Text("lblErrMsg"));

			page = browser.PostBack(browser.PostBack(page, toolbar, "1"), Content + "NoiseGrid$ctl00$insert", "PerformInsert", Fields(url, "http://noise.example.com/7004"));
			Assert.Contains("<td>http://noise.example.com/7004</td>", page.Html);
			page = browser.PostBack(page, toolbar, "0", Fields(Content + "NoiseGrid$selected", "0"));
			Assert.Equal(new[] { "shoppers", "bookers", "Noise" }, WorkloadGroups(page));
			Assert.Contains("<td>http://noise.example.com/7004</td>", browser.Get(Designer + "Workload/Workload.aspx?testID=7003").Html);
		}

		[Fact]
		public void TheWorkloadTypeDecidesWhoseScheduleIsShownAndHowVusersAreCounted()
		{
			var browser = _site.NewBrowser();
			var page = Workload(browser, 7004);
			// The default workload is the basic schedule, by test and by number.
			Assert.Equal("Basic schedule, by test, by number", page.Text("lblWorkloadTypeText"));
			// Step 1 starts every Vuser, two every 15 seconds.
			Assert.Equal("Start Vusers Start all Vusers: 2 every 00:00:15 (HH:MM:SS)", ScheduleSteps(page)[1]);

			page = SetWorkloadType(browser, page, "ComplexByGroup");
			Assert.Equal("Real-world schedule, by group", page.Text("lblWorkloadTypeText"));
			Assert.Equal("Schedule by group", page.Text("lblSchedulerName"));
			// By group, the schedule shown is the first group's, which starts its 6 Vusers.
			Assert.Equal("Start Vusers Start 6 Vusers: 2 every 00:00:15 (HH:MM:SS)", ScheduleSteps(page)[2]);

			page = SetWorkloadType(browser, page, "SimpleByLT", "1");
			Assert.Equal("Basic schedule, by test, by percentage", page.Text("lblWorkloadTypeText"));
			// By percentage, the total is entered directly.
			page = browser.PostBack(page, Content + "txtTotalVusers", "", Fields(Content + "txtTotalVusers", "20"));
			Assert.Equal("20", Value(page, "txtTotalVusers"));
			// The group boxes then hold percentages: 60 and 40 follow the groups' 6:4 split of 10
			// Vusers.
			Assert.Equal(new[] { "60", "40" }, new[] { Value(page, "ctl02$txtVusers"), Value(page, "ctl03$txtVusers") });

			page = SetWorkloadType(browser, page, "Goals");
			Assert.Equal("Goal-oriented", page.Text("lblWorkloadTypeText"));
			Assert.Equal("Goal definition for", page.Text("lblSchedulerName"));
		}

		[Fact]
		public void ARealWorldScheduleStartsRunsAndStopsTheVusersItSays()
		{
			var browser = _site.NewBrowser();
			// A real-world schedule by test. Its step rows are then edited by index.
			var page = SetWorkloadType(browser, Workload(browser, 7004), "ComplexByLT");
			// A ramp-up of 20 Vusers sets the test total, which is split 12 and 8 in the same 6:4
			// ratio.
			page = SaveStep(browser, ChooseStep(browser, page, 1), 1, "RAMP_UP", "TotalVusers", "20", "VusersCount", "5", "TimeIntervalSecs", "00:00:10");
			Assert.Equal("20", page.Text("lblTotalVusers"));
			Assert.Equal(new[] { "12", "8" }, new[] { Value(page, "ctl02$txtVusers"), Value(page, "ctl03$txtVusers") });

			// Toolbar item "1" of the add-action menu inserts a step after step 2. That new step 3
			// is saved as a one-minute duration.
			page = browser.PostBack(ChooseStep(browser, page, 2), Steps + "schedulerToolbar$toolAddAction", "1");
			page = SaveStep(browser, page, 3, "DURATION", "DayNTimeIntervalSecs", "00.00:01:00");
			page = browser.PostBack(ChooseStep(browser, page, 1), Steps + "schedulerToolbar", "2");
			// The steps from the third row on read as listed. Choosing row 0 first keeps every
			// listed row in text form.
			Assert.Equal(new[] { "Start Vusers Start 10 Vusers: 5 every 00:00:10 (HH:MM:SS)", "Duration Run for 00:05:00 (HH:MM:SS)", "Duration Run for 00:01:00 (HH:MM:SS)", "Stop Vusers Stop all Vusers simultaneously" },
				ScheduleSteps(ChooseStep(browser, page, 0)).Skip(2));
			// The chart data the page emits begins at zero Vusers at time zero.
			Assert.Matches("UpdateSchedulerChartData\\(\\[\\{data:\\[\\{x:0,y:0\\}\\],id:'Global Schedule:0'", page.Html);
		}

		[Fact]
		public void AScheduleKeepsNoMoreStopsThanRunningVusersAndWarnsOfAStopRightAfterAStart()
		{
			var browser = _site.NewBrowser();
			var page = ChooseStep(browser, SetWorkloadType(browser, Workload(browser, 7004), "ComplexByLT"), 3);
			// A stop of 50 is more than the Vusers running, so it is kept as a stop of all of
			// them.
			page = SaveStep(browser, page, 3, "STOP", "TotalVusers", "50");
			Assert.Equal("Stop Vusers Stop all Vusers simultaneously", ScheduleSteps(ChooseStep(browser, page, 2))[3]);

			// With step 0 chosen, the toolbar offers no item "1".
			Assert.DoesNotContain("schedulerToolbar&#39;,&#39;1&#39;", ChooseStep(browser, page, 0).Html);
			page = browser.PostBack(ChooseStep(browser, page, 2), Steps + "schedulerToolbar", "1");
			// Adding right after step 2 would stop Vusers just started, so the page warns instead.
			Assert.Equal("Vusers are started and immediately stopped: add a duration between them.", page.Text("txtMessages"));
		}

		[Fact]
		public void SchedulerOptionsAndTheGoalOfAGoalOrientedTestAreKept()
		{
			var browser = _site.NewBrowser();
			var page = Workload(browser, 7004);
			var options = Content + "SchedulerOptionsPopup$";
			// Enables and sets the maximum concurrent Vusers and the start delay in the options
			// popup.
			browser.Click(page, options + "btnOk", Fields(options + "chkMaxConcurrentVusers", "on", options + "txtMaxConcurrentVusers", "50", options + "chkStartDelay", "on", options + "txtStartModeDelayTime", "00:10:00"));
			page = browser.Get(Designer + "Workload/Workload.aspx?testID=7004");
			// A fresh load shows both options kept.
			Assert.Equal(new[] { "50", "00:10:00" }, new[] { Value(page, "txtMaxConcurrentVusers"), Value(page, "txtStartModeDelayTime") });

			var goal = Content + "Scheduler$GOSGrid$";
			page = SetWorkloadType(browser, page, "Goals");
			// A transactions-per-second goal with no transaction name is refused with this
			// message.
			page = browser.Click(page, goal + "HiddenBtn", Fields(goal + "goalDefenitionType", "TransactionsPerSec", goal + "TransactionTextBox", ""));
			Assert.Equal("Error: The transaction name cannot be empty.", page.Text("GOSGrid_txtMessages"));
			// A Vusers goal with a run-for time in dd:HH:MM:SS form is accepted and saved.
			browser.Click(page, goal + "HiddenBtn", Fields(goal + "goalDefenitionType", "Vusers", goal + "ReachGoalNumericTextBox", "40", goal + "RunForTextBox1", "00:00:20:00"));
			page = browser.Get(Designer + "Workload/Workload.aspx?testID=7004");
			Assert.Equal(new[] { "Vusers", "40", "00:00:20:00" }, new[] { Value(page, "goalDefenitionType"), Value(page, "ReachGoalNumericTextBox"), Value(page, "RunForTextBox1") });

			// a run-for time without its days part is refused, not saved as hours
			page = browser.Click(page, goal + "HiddenBtn", Fields(goal + "goalDefenitionType", "Vusers", goal + "ReachGoalNumericTextBox", "50", goal + "RunForTextBox1", "00:20:00"));
			Assert.Equal("Error: The time is not in the correct format (dd:HH:MM:SS).", page.Text("GOSGrid_txtMessages"));
			// The refused goal left the saved 40-Vuser goal unchanged.
			page = browser.Get(Designer + "Workload/Workload.aspx?testID=7004");
			Assert.Equal(new[] { "40", "00:00:20:00" }, new[] { Value(page, "ReachGoalNumericTextBox"), Value(page, "RunForTextBox1") });
		}

		[Fact]
		public void AGroupsScheduleIsCopiedToTheChosenGroupsOnlyWhileGroupsHaveTheirOwn()
		{
			var browser = _site.NewBrowser();
			var page = SetWorkloadType(browser, Workload(browser, 7004), "ComplexByGroup");
			// By group, the first group's step 3 becomes a two-minute duration.
			page = SaveStep(browser, ChooseStep(browser, page, 3), 3, "DURATION", "DayNTimeIntervalSecs", "00.00:02:00");
			var copy = browser.Get(Designer + "DuplicateScheduleSettingsMultiple.aspx?testID=7004&groupName=shoppers");
			// Copies shoppers' schedule to target row 0 (bookers). The reply triggers a workload
			// refresh.
			Assert.Contains("RefreshAfterDuplicateSchedulerSetting(true);", browser.Click(copy, Content + "btnOk", Fields(Content + "RadGridTargetGroups$selected", "0")).Html);
			page = browser.PostBack(browser.Get(Designer + "Workload/Workload.aspx?testID=7004"), Content + "cmbGroups", "", Fields(Content + "cmbGroups", "bookers"));
			// Switching the group combo to bookers shows the copied step.
			Assert.Equal("Duration Run for 00:02:00 (HH:MM:SS)", ScheduleSteps(page)[3]);

			// Gives bookers its own three-minute step before the schedule becomes by test.
			page = SaveStep(browser, ChooseStep(browser, page, 3), 3, "DURATION", "DayNTimeIntervalSecs", "00.00:03:00");
			page = SetWorkloadType(browser, page, "ComplexByLT");
			copy = browser.Get(Designer + "DuplicateScheduleSettingsMultiple.aspx?testID=7004&groupName=shoppers");
			// The same copy made while the schedule is by test leaves bookers' own schedule
			// untouched.
			browser.Click(copy, Content + "btnOk", Fields(Content + "RadGridTargetGroups$selected", "0"));
			page = SetWorkloadType(browser, browser.Get(Designer + "Workload/Workload.aspx?testID=7004"), "ComplexByGroup");
			// Back in by-group mode, bookers still holds the three-minute duration.
			Assert.Equal("00.00:03:00", Value(browser.PostBack(page, Content + "cmbGroups", "", Fields(Content + "cmbGroups", "bookers")), "DayNTimeIntervalSecs"));
		}
	}
}
