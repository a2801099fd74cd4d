/*
 * Integration tests that drive designer pages through the shared SiteFixture. Each test takes a
 * new Browser and first loads a test into the designer with the pre-manage page's load button. It
 * then posts clicks and postbacks and checks the returned HTML, the client scripts the server
 * answers with, or what a later GET shows. Helpers build posted fields from name/value pairs and
 * base64-encode XML the way the pages' hidden fields carry it. One helper adds a network location
 * by walking the settings page's toolbar, edit row and location dialog, in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace UserSite.Tests
{
	/// <summary>The designer's pages brought in last: schedule mode, network virtualization locations and their import, WAN emulation, virtual hosts of several groups.</summary>
	[Collection("site")]
	public class DesignerPagesTests
	{
		/// <summary>
		/// The ASP.NET naming-container prefix that the content pages' field names and postback
		/// targets carry; every control name posted below is built from it.
		/// </summary>
		private const string Content = "ctl00$PageContent$";
		private const string Designer = "ManageLoadTest/";
		/// <summary>
		/// One SiteFixture shared through the "site" xUnit collection, so these tests run one after
		/// another with the collection's other classes, against the same site.
		/// </summary>
		private readonly SiteFixture _site;

		public DesignerPagesTests(SiteFixture site)
		{
			_site = site;
		}

		/// <summary>
		/// Reads the arguments as name then value, so Fields("a", "1", "b", "2") gives {a: "1", b:
		/// "2"}; a repeated name keeps its last value and an odd count throws on the missing value.
		/// </summary>
		private static Dictionary<string, string> Fields(params string[] pairs)
		{
			var fields = new Dictionary<string, string>();
			for (var i = 0; i < pairs.Length; i += 2)
				fields[pairs[i]] = pairs[i + 1];
			return fields;
		}

		/// <summary>
		/// Loads the test into the designer as the test list does; every test here calls it before
		/// touching a designer page, and the landing page is discarded.
		/// </summary>
		private static void Open(Browser browser, int testId)
		{
			browser.Click(browser.Get(Designer + "PreManageLoadTest.aspx?testID=" + testId), Content + "btnLoadData");
		}

		/// <summary>
		/// UTF-8 bytes, then base64: the form in which the location and emulation XML is posted in
		/// hidden fields and echoed back.
		/// </summary>
		private static string Base64(string text)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
		}

		/// <summary>Adds a location to the test's network virtualization settings and keeps them (OK).</summary>
		private static Page AddLocation(Browser browser, int testId, string name, string xml)
		{
			var page = browser.Get(Designer + "NetworkVirtualizationSettings.aspx?testID=" + testId);
			// Toolbar item "0" adds an editable row to the locations grid.
			page = browser.PostBack(page, Content + "toolbar", "0");
			// The row's naming prefix is lifted from its txtNewName input so the update button of
			// that same row can be targeted; the name and description fields themselves are then
			// posted unprefixed.
			var editRow = Regex.Match(page.Html, "name=\"(\\S+)\\$txtNewName\"").Groups[1].Value;
			// The description is always "slow link", which the listing assertions of both location
			// tests rely on.
			page = browser.PostBack(page, editRow + "$UpdateButton", "", Fields("txtNewName", name, "txtNewDescription", "slow link"));
			// Updating the row answers with the script that opens the location dialog, whose
			// result is posted next.
			Assert.Contains("showShunraLocationDialog();", page.Html);
			// A postback with no target plays the dialog's return: the location XML arrives
			// base64-encoded in hidModifiedLocationXML, and the answer confirms creation.
			page = browser.PostBack(page, "", "", Fields(Content + "hidModifiedLocationXML", Base64(xml)));
			Assert.Contains("The location was created.", page.Html);
			// OK must answer with the save-and-close script; the page returned is the one from
			// before OK, and callers ignore it.
			Assert.Contains("saveAndCloseLocations();", browser.Click(page, Content + "btnOk").Html);
			return page;
		}

		[Fact]
		public void ScheduleModeSwitchesTheScheduleToGroupsAndRenamesIt()
		{
			var browser = _site.NewBrowser();
			Open(browser, 7003);
			var page = browser.Get(Designer + "ScheduleMode.aspx?testID=7003");
			Assert.Contains("Schedule by test", page.Html);
			// The posted type Group, mode RealScenario and name Ramp come back as a schedule
			// labelled "Ramp (by group)" with the real-world label.
			page = browser.Click(page, Content + "btnApply", Fields(Content + "scheduleModeControl$schedulerType", "Group", Content + "scheduleModeControl$schedulerMode", "RealScenario", Content + "scheduleModeControl$schedulerName", "Ramp"));
			Assert.Contains("Ramp (by group)", page.Html);
			Assert.Contains("Real-world schedule", page.Html);
			// A fresh GET shows the by-group mode was kept, not only echoed by the postback.
			Assert.Contains("Schedule by group", browser.Get(Designer + "ScheduleMode.aspx?testID=7003").Html);
		}

		[Fact]
		public void NetworkLocationsAreKeptAndTheirEditorGetsThemEncrypted()
		{
			var browser = _site.NewBrowser();
			Open(browser, 7003);
			// The location goes through the helper, so it carries the "slow link" description that
			// the listing check expects.
			AddLocation(browser, 7003, "Branch", "<Location><Latency>80</Latency></Location>");
			var page = browser.Get(Designer + "NetworkVirtualizationSettings.aspx?testID=7003");
			Assert.Contains("<td>Branch</td><td>slow link</td>", page.Html);
			// The row key is the numeric value of the input that comes before two empty cells and
			// the Branch name cell; the grid is then posted "Select:" plus that key.
			var row = Regex.Match(page.Html, "value=\"(\\d+)\" /></td><td></td><td></td><td>Branch</td>").Groups[1].Value;
			var selected = browser.PostBack(page, Content + "gridLocations", "Select:" + row);
			// Selecting the row hands the editor the stored XML as exactly the base64 string that
			// was posted.
			Assert.Contains("'data': '" + Base64("<Location><Latency>80</Latency></Location>") + "'", selected.Html);
		}

		[Fact]
		public void LocationsAreImportedFromAnotherTestOfATestSet()
		{
			var browser = _site.NewBrowser();
			Open(browser, 201);
			// Test 201 gets the location that is later imported into 7001.
			AddLocation(browser, 201, "Remote office", "<Location/>");
			Open(browser, 7001);
			// The settings page is fetched before the import, and the refresh at the end posts
			// from this earlier view.
			var settings = browser.Get(Designer + "NetworkVirtualizationSettings.aspx?testID=7001");
			const string tree = Content + "SelectTestSetTree$ComboTree$TreeInCombo";
			var dialog = browser.Get(Designer + "NetworkVirtualizationImportLocations.aspx?testID=7001");
			// Expanding node 0, then 0_0, and clicking 0_0_0 selects a node three levels deep;
			// each postback builds on the page the previous one returned.
			dialog = browser.PostBack(browser.PostBack(dialog, tree, "Expand:0"), tree, "Expand:0_0");
			dialog = browser.PostBack(dialog, tree, "Click:0_0_0");
			// The combo's own value is posted, which loads the chosen test set's tests into
			// gridTests.
			dialog = browser.PostBack(dialog, Content + "SelectTestSetTree$ComboTree", "", Fields(Content + "SelectTestSetTree$ComboTree", "6002"));
			Assert.Contains("<td>201</td><td>Nightly load test</td>", dialog.Html);
			dialog = browser.PostBack(dialog, Content + "gridTests", "Select:0");
			Assert.Contains("<td>Remote office</td><td>slow link</td>", dialog.Html);
			// OK passes the number of imported locations, '1', to the opener's script.
			Assert.Contains("saveAndCloseImportLocations('1');", browser.Click(dialog, Content + "btnOk").Html);
			// That count is posted back in hidNumOfImportedLocations when the settings page
			// refreshes, and only then does 7001's list show the imported location.
			var refreshed = browser.Click(settings, Content + "btnRefresh", Fields(Content + "hidNumOfImportedLocations", "1"));
			Assert.Contains("<td>Remote office</td><td>slow link</td>", refreshed.Html);
		}

		[Fact]
		public void WanEmulationOfAHostIsSavedAndTheHostsFiltered()
		{
			var browser = _site.NewBrowser();
			Open(browser, 7001);
			var page = browser.Get(Designer + "WANEmulationSettings.aspx?testID=7001");
			// Each match takes a single-digit row index from the HTML-encoded Select$ postback in
			// a row's onclick, and the host name from that row's first cell; rows from 10 up are
			// not matched.
			var hosts = Regex.Matches(page.Html, "Select\\$(\\d)&#39;\\)&quot;\\);\">\\s*<td>(\\w+)</td>").Cast<Match>().ToList();
			Assert.NotEmpty(hosts);
			var host = hosts.Last().Groups[2].Value;
			// The last matched host is selected by its row index, and the info label then names
			// it.
			page = browser.PostBack(page, Content + "gridview", "Select$" + hosts.Last().Groups[1].Value);
			Assert.Equal(host + " WAN emulation", page.Text("lblEmulationInfo"));
			var xml = Base64("<Emulation><Bandwidth>512</Bandwidth></Emulation>");
			// Enables emulation with location Branch and the base64 XML; the grid row then lists
			// the host, Branch and 1.
			page = browser.Click(page, Content + "btnSaveChanges", Fields(Content + "chkEnable", "on", Content + "txtLocationName", "Branch", Content + "HiddenFieldEmulationXML", xml));
			Assert.Contains("<td>" + host + "</td><td>Branch</td><td>1</td>", page.Html);
			// The filter text "bran" leaves exactly one host row, the one saved with location
			// Branch.
			var filtered = browser.PostBack(page, Content + "gridview", "Filter$", Fields(Content + "gridview$filter$LocationName", "bran"));
			Assert.Single(Regex.Matches(filtered.Html, "Select\\$\\d").Cast<Match>());
			// Re-selecting the same row on a fresh GET shows the emulation XML was stored, not
			// only echoed.
			var reopened = browser.PostBack(browser.Get(Designer + "WANEmulationSettings.aspx?testID=7001"), Content + "gridview", "Select$" + hosts.Last().Groups[1].Value);
			Assert.Equal(xml, Browser.FormFields(reopened.Html)[Content + "HiddenFieldEmulationXML"]);

			// a test whose groups have no hosts shows an empty grid
			Open(browser, 7002);
			var empty = browser.Get(Designer + "WANEmulationSettings.aspx?testID=7002");
			Assert.Contains("GridFilter", empty.Html);
			// No Select$ links means no host rows, yet the filter row still renders, both before
			// and after a filter postback.
			Assert.DoesNotMatch("Select\\$\\d", empty.Html);
			Assert.Contains("GridFilter", browser.PostBack(empty, Content + "gridview", "Filter$", Fields(Content + "gridview$filter$LocationName", "bran")).Html);
		}

		[Fact]
		public void VirtualHostsAreAddedToAndRemovedFromSeveralGroups()
		{
			var browser = _site.NewBrowser();
			Open(browser, 7001);
			var page = browser.Get(Designer + "VirtualHostsMultiple.aspx?testID=7001");
			Assert.Contains("chkGroup_browsers", page.Html);
			// Hosts and groups are posted as semicolon-separated names in hidden fields, adding
			// LG7 and LG8 to both groups; the answer is the applyHosts() script.
			Assert.Contains("applyHosts();", browser.Click(page, Content + "btnAdd", Fields(Content + "hidSelectedHosts", "LG7;LG8", Content + "hidSelectedGroups", "browsers;bookers")).Html);
			page = browser.Get(Designer + "VirtualHostsMultiple.aspx?testID=7001");
			// A fresh GET lists the new host LG8.
			Assert.Contains("chkHost_LG8", page.Html);
			// the second of the added hosts is removed, not the first added (both have no id yet)
			browser.Click(page, Content + "btnRemove", Fields(Content + "hidSelectedHosts", "LG8", Content + "hidSelectedGroups", "bookers"));
			var summary = browser.Get(Designer + "GeneralContent.aspx?testID=7001").Html;
			// Whitespace is collapsed so the pattern can span lines: browsers keeps LG7 and LG8,
			// while bookers lists only LG7; the [^/]* gaps skip cells without crossing any closing
			// tag.
			Assert.Matches(">browsers</td>.*LG7, LG8</td>", Regex.Replace(summary, "\\s+", " "));
			Assert.Matches(">bookers</td>[^/]*</td>[^/]*</td>[^/]*LG7</td>", Regex.Replace(summary, "\\s+", " "));
		}

		[Fact]
		public void ClearingTheDiagnosticsShareOfVusersKeepsThePage()
		{
			var browser = _site.NewBrowser();
			Open(browser, 7003);
			// The diagnostics tab is made active through its page method before the diagnostics
			// page is fetched.
			browser.Post(Designer + "Tabs.aspx/SetActiveTab", new StringContent("{\"testID\":7003,\"tabName\":\"diagnostics\"}", Encoding.UTF8, "application/json"));
			var page = browser.Get(Designer + "Diagnostics.aspx?testID=7003");
			// Diagnostics are enabled first, then the percentage is cleared; the answer must still
			// render the percentage field.
			page = browser.PostBack(page, Content + "chbEnableDiagnostics", "", Fields(Content + "chbEnableDiagnostics", "on"));
			page = browser.PostBack(page, Content + "numDiagnosticsBreakdownPct", "", Fields(Content + "numDiagnosticsBreakdownPct", ""));
			Assert.Contains("name=\"" + Content + "numDiagnosticsBreakdownPct\"", page.Html);
		}

		[Fact]
		public void ARendezvousPolicyWithoutAUserCountAsksForOne()
		{
			var browser = _site.NewBrowser();
			Open(browser, 7001);
			var dialog = browser.Get(Designer + "Rendezvous.aspx?testID=7001");
			// Row 0 selected with an empty txtNum makes the save answer with an alert asking for a
			// policy value.
			var saved = browser.Click(dialog, Content + "btnSave", Fields(Content + "list$selected", "0", "txtNum", ""));
			Assert.Contains("alert('Enter a policy value.');", saved.Html);
		}
	}
}
