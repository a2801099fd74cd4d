/*
 * Drives the dashboard's dialog pages end to end against a site shared through the "site" fixture
 * collection. Each test takes a new browser from the fixture, GETs a dialog page, and submits it
 * by clicking a button or posting back a control with chosen form fields. It then asserts on the
 * returned HTML, a label's text, the status or the raw body. Ids created by one step are scraped
 * from the response with regular expressions and fed into the next request, so the steps inside a
 * test must run in order. Data written by one test stays on the shared site, so some tests restore
 * what they change.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Ionic.Zip;
using Xunit;

namespace UserSite.Tests
{
	/// <summary>The dashboard's dialogs: test plan, test sets, runs, hosts, resources, topologies, analysis data, perspectives, timeslots, attachments and the agile designer.</summary>
	[Collection("site")]
	public class DialogsTests
	{
		/// <summary>
		/// Prefixes of form field names as ASP.NET renders them for controls inside content
		/// placeholders; a control id is appended to form the posted name. Pages built on the
		/// nested dialog master use the longer DialogContent and DialogActions prefixes, and using
		/// the wrong prefix would post a field the page never reads.
		/// </summary>
		private const string Content = "ctl00$PageContent$";
		private const string DialogContent = "ctl00$ctl00$PageContent$DialogContent$";
		private const string DialogActions = "ctl00$ctl00$PageContent$DialogActions$";
		/// <summary>
		/// Relative path joined to every dialog page name below.
		/// </summary>
		private const string Dialogs = "PCWeb/Dialogs/";
		/// <summary>
		/// Shared across the tests of the collection; each test asks it for its own browser instead
		/// of keeping one here.
		/// </summary>
		private readonly SiteFixture _site;

		public DialogsTests(SiteFixture site)
		{
			_site = site;
		}

		/// <summary>
		/// Reads the arguments as alternating name and value, so Fields("a", "1", "b", "2") gives
		/// {a: 1, b: 2}. A repeated name keeps its last value, no arguments give an empty map, and
		/// an odd count throws on pairs[i + 1].
		/// </summary>
		private static Dictionary<string, string> Fields(params string[] pairs)
		{
			var fields = new Dictionary<string, string>();
			for (var i = 0; i < pairs.Length; i += 2)
				fields[pairs[i]] = pairs[i + 1];
			return fields;
		}

		/// <summary>The tree nodes that a page method returns for the node.</summary>
		private static string Nodes(Browser browser, string method, int node)
		{
			// The page method takes the node id as a string inside a JSON object, e.g. node 3
			// posts {"node":{"Value":"3"}}. A non-OK status fails the calling test here, and the
			// raw JSON is returned for callers to search for "Text" or "Value".
			var response = browser.Post(method, new StringContent("{\"node\":{\"Value\":\"" + node + "\"}}", Encoding.UTF8, "application/json"));
			Assert.Equal(HttpStatusCode.OK, response.Status);
			return response.Html;
		}

		/// <summary>Starts the test instance's run in a new timeslot; the run's id.</summary>
		private static string StartRun(Browser browser, int testId, int instanceId)
		{
			var page = browser.Get(Dialogs + "StartRun.aspx?loadTestId=" + testId + "&id=" + instanceId);
			// Clicking without extra fields submits the page's default timeslot settings.
			var run = browser.Click(page, Content + "btnRun");
			// The run id is the digits after qcRunID= in the close script; if the run was refused
			// the match fails and Groups[1].Value is an empty string, not an exception.
			return Regex.Match(run.Html, @"onStartRunClose\(\{startRunResponseInfo:'qcRunID=(\d+)").Groups[1].Value;
		}

		[Fact]
		public void TestPlanFolderAndTestAreCreatedUnderTheirParentAndNamesAreUnique()
		{
			var browser = _site.NewBrowser();
			var folderPage = browser.Get(Dialogs + "CreateNewTestFolder.aspx?ParentId=3");
			// The folder is created under the ParentId from the query, and success closes the
			// dialog asking the opener to refresh.
			Assert.Contains("GetRadWindow().Close({refresh:true})", browser.Click(folderPage, Content + "btnOK", Fields("TxtTestFolderName", "Releases")).Html);
			Assert.Contains("\"Releases\"", Nodes(browser, Dialogs + "CreateNewTest.aspx/GetTestNodes", 3));
			// Posting again from the same page with a name that differs only in case is refused,
			// so folder names compare case-insensitively.
			Assert.Contains("ERROR_MESSAGE", browser.Click(folderPage, Content + "btnOK", Fields("TxtTestFolderName", "releases")).Text("lblCreateMessages"));

			var testPage = browser.Get(Dialogs + "CreateNewTest.aspx?TestParentId=3&TestSetId=6002");
			var created = browser.Click(testPage, DialogActions + "btnCreateNewOK", Fields("txtNewTestName", "Smoke test"));
			// The new test's id is read from the close script; the NotEqual check below confirms
			// that the regex matched.
			var testId = Regex.Match(created.Html, @"Close\(\{testId:(\d+),testName:'Smoke test'\}\)").Groups[1].Value;
			Assert.NotEqual("", testId);
			Assert.Contains("\"Smoke test\"", Nodes(browser, Dialogs + "AssignTestToTestSet.aspx/GetTestNodes", 3));
			// Creating the test with a TestSetId also assigned it, since PreStartRun in grid mode
			// lists the test set's path for it.
			Assert.Contains("Regression \\ Nightly set", browser.Get(Dialogs + "PreStartRun.aspx?loadTestId=" + testId + "&isInGridMode=true").Html);
			Assert.Contains("Unable to create the test", browser.Click(testPage, DialogActions + "btnCreateNewOK", Fields("txtNewTestName", "Smoke test")).Html);
		}

		[Fact]
		public void RenameTestRenamesTheSelectedTestUnlessAnotherUserHasItCheckedOut()
		{
			var browser = _site.NewBrowser();
			// Starting a run and reopening StartRun with that runId leaves the test selected in
			// this browser. RenameTest.aspx takes no id and acts on that selection, so these
			// requests must come first.
			browser.Get(Dialogs + "StartRun.aspx?runId=" + StartRun(browser, 201, 6101) + "&loadTestId=201");
			var rename = browser.Get(Dialogs + "RenameTest.aspx");
			Assert.Contains("value=\"Nightly load test\"", rename.Html);
			Assert.Contains("The new name is not unique", browser.Click(rename, Content + "btnOK", Fields("txtTestName", "Peak load test")).Html);
			Assert.Contains("GetRadWindow().Close({refresh:true})", browser.Click(rename, Content + "btnOK", Fields("txtTestName", "Nightly run")).Html);
			Assert.Contains("\"Nightly run\"", Nodes(browser, Dialogs + "AssignTestToTestSet.aspx/GetTestNodes", 3));
			// Renames the test back so that later runs and other tests sharing the site still find
			// the original name.
			browser.Click(browser.Get(Dialogs + "RenameTest.aspx"), Content + "btnOK", Fields("txtTestName", "Nightly load test"));

			var locked = _site.NewBrowser();
			// A second browser selects a different test, which the site reports as locked; the
			// rename is refused for it.
			locked.Get(Dialogs + "StartRun.aspx?runId=" + StartRun(locked, 6202, 6102) + "&loadTestId=6202");
			var page = locked.Get(Dialogs + "RenameTest.aspx");
			Assert.Contains("The test is locked by viewer", locked.Click(page, Content + "btnOK", Fields("txtTestName", "Peak")).Html);
		}

		[Fact]
		public void TestSetsAreCreatedSelectedAndGetTheTestsAssignedToThem()
		{
			var browser = _site.NewBrowser();
			var folder = browser.Click(browser.Get(Dialogs + "CreateNewTestSetFolder.aspx?ParentId=0"), Content + "btnOK", Fields("TxtTestSetFolderName", "Weekly"));
			Assert.Contains("GetRadWindow().Close()", folder.Html);
			// Scrapes the new folder's id from the root node's children; the regex needs "Text" to
			// be immediately followed by "Value" in the JSON.
			var folderId = Regex.Match(Nodes(browser, Dialogs + "SelectTestSet.aspx/GetTestSetNodes", 0), "\"Text\":\"Weekly\",\"Value\":\"(\\d+)\"").Groups[1].Value;
			browser.Click(browser.Get(Dialogs + "CreateNewTestSet.aspx?ParentId=" + folderId), Content + "btnOK", Fields("TxtTestSetName", "Monday"));
			// int.Parse throws if the folder lookup above found nothing, failing the test before
			// the set is looked up.
			var setId = Regex.Match(Nodes(browser, Dialogs + "SelectTestSet.aspx/GetTestSetNodes", int.Parse(folderId)), "\"Text\":\"Monday\",\"Value\":\"(\\d+)\"").Groups[1].Value;
			Assert.NotEqual("", setId);
			Assert.Contains("ERROR_MESSAGE", browser.Click(browser.Get(Dialogs + "CreateNewTestSet.aspx?ParentId=" + folderId), Content + "btnOK", Fields("TxtTestSetName", "Bad*name")).Text("lblCreateMessages"));

			var crud = browser.Get(Dialogs + "CrudTestSet.aspx");
			// Selecting the set through the hidden field is what AssignTestToTestSet uses next, as
			// its title names the set.
			Assert.Contains("GetRadWindow().Close({refresh:true, perspective:false})", browser.Click(crud, Content + "btnOK", Fields("HidSelectedTestSetId", setId)).Html);
			var assign = browser.Get(Dialogs + "AssignTestToTestSet.aspx");
			Assert.Contains("Assign Test to Monday", assign.Html);
			// Pressing OK before a test is picked only prompts for one.
			Assert.Contains("Select a test", browser.Click(assign, Content + "btnOK").Html);
			var tree = Content + "TestPlanTree$ComboTree$TreeInCombo";
			// The tree postback argument "Expand:0" expands the root node; its children appear
			// only in the response to that postback.
			var expanded = browser.PostBack(assign, tree, "Expand:0");
			// Picks the child labelled Login script by scraping its "Click:0_n" postback argument
			// from the expanded tree's link, where &#39; is the HTML-encoded apostrophe.
			var script = browser.PostBack(expanded, tree, Regex.Match(expanded.Html, @"(Click:0_\d+)&#39;\)"">Login script<").Groups[1].Value);
			Assert.Contains("GetRadWindow().Close({refresh:true})", browser.Click(script, Content + "btnOK").Html);
			// PreStartRun now lists the new set's path for test 101, showing that the assignment
			// was stored.
			Assert.Contains("Weekly \\ Monday", browser.Get(Dialogs + "PreStartRun.aspx?loadTestId=101&isInGridMode=true").Html);
		}

		[Fact]
		public void RunStartsInANewOrReservedTimeslotAndReportsItsResources()
		{
			var browser = _site.NewBrowser();
			var auto = browser.Get(Dialogs + "PreStartRun.aspx?loadTestId=201");
			// Without grid mode PreStartRun does not show a list but closes straight into the run
			// dialog for the test instance.
			Assert.Contains("'CloseOperation':'openRunDialog','TestInstanceId':6101", auto.Html);

			var page = browser.Get(Dialogs + "StartRun.aspx?loadTestId=201&id=6101");
			Assert.Equal("The timeslot can be reserved.", page.Text("lblAvailabilityResults"));
			// RequestedResources takes no query string and reports on the StartRun page opened
			// just before it in this browser.
			var resources = browser.Get(Dialogs + "RequestedResources.aspx");
			Assert.Equal("2", resources.Text("lblTotalHostsNumber"));
			Assert.Contains("Controller: dedicated host", resources.Html);

			// Posting back the tab strip with "1" switches to the reserved-timeslot tab, which
			// lists reservation 6301.
			var reserved = browser.PostBack(page, Content + "timeSlotMode$tabStrip", "1");
			Assert.Contains("<td>6301</td>", reserved.Html);
			// Running from that tab starts the run inside the selected reservation, so the
			// response carries its ReservationID.
			var run = browser.Click(reserved, Content + "btnRun");
			Assert.Contains("startRunResponseInfo:'qcRunID=", run.Html);
			Assert.Contains("ReservationID=6301", run.Html);
			Assert.Contains("<td>Controller</td>", browser.Get(Dialogs + "TimeSlotHosts.aspx?timeslot=6301").Html);
			Assert.Equal(HttpStatusCode.OK, browser.Get(Dialogs + "ErrorSummaryReasons.aspx").Status);
			Assert.Contains("btnCancel", browser.Get(Dialogs + "ProvisionDockerCont.aspx?loadTestId=201").Html);
		}

		[Fact]
		public void ReservedTimeslotOfMoreThanADayOffersItsWholeRemainingTime()
		{
			var browser = _site.NewBrowser();
			// Requests a new timeslot 30 hours long and reads the reservation id that the run
			// created.
			var run = browser.Click(browser.Get(Dialogs + "StartRun.aspx?loadTestId=6202&id=6102"), Content + "btnRun", Fields(Content + "rntHours", "30", Content + "rntMins", "0"));
			var reservation = Regex.Match(run.Html, @"ReservationID=(\d+)").Groups[1].Value;
			var reserved = browser.PostBack(browser.Get(Dialogs + "StartRun.aspx?loadTestId=6202&id=6102"), Content + "timeSlotMode$tabStrip", "1");
			// Finds that reservation's grid row index from the RowClick argument in the cell just
			// before its id cell.
			var row = Regex.Match(reserved.Html, @"RowClick:(\d+)&#39;\)"" /></td><td>" + reservation + "</td>").Groups[1].Value;
			var selected = browser.PostBack(reserved, Content + "listIReservations", "RowClick:" + row);
			// After the row is selected, the hours box shows 29 rather than a value under 24, so a
			// slot longer than a day offers all of its remaining time in whole hours.
			Assert.Contains("value=\"29\" name=\"" + Content + "rntHours\"", selected.Html);
		}

		[Fact]
		public void RunOverTheProjectsLimitsIsRefusedWithItsReasonAndAnInvalidTestCannotRun()
		{
			var browser = _site.NewBrowser();
			var page = browser.Get(Dialogs + "StartRun.aspx?loadTestId=201&id=6101");
			// Calculating with 500 Vusers checks availability against the project's limits, which
			// allow 100.
			var calc = browser.Click(page, Content + "btnCalc", Fields("hdnVudsAmount", "500"));
			Assert.Equal("The timeslot can't be reserved.", calc.Text("lblAvailabilityResults"));
			Assert.Contains("The test needs 500 Vusers; the project may use 100.", calc.Html);
			// With the limit exceeded, Run returns no close script, so no run starts.
			Assert.DoesNotContain("onStartRunClose({", browser.Click(calc, Content + "btnRun").Html);

			// Opening StartRun for test 6203 reports the test as not valid.
			Assert.Contains("The test Draft test is not valid.", browser.Get(Dialogs + "StartRun.aspx?loadTestId=6203&id=6101").Html);
			// Each reason code selects its own message: 1 and 2 name the missing permission and 3
			// asks for a check-out.
			Assert.Equal("The test can't be started: the project's post-run action is \"Collate results\", and you don't have the Collate permission.", browser.Get(Dialogs + "CanNotStartTest.aspx?reason=1").Text("lblCantStartTest"));
			Assert.Contains("\"Collate and analyze results\", and you don't have the Analyze permission.", browser.Get(Dialogs + "CanNotStartTest.aspx?reason=2").Text("lblCantStartTest"));
			Assert.Contains("Check the test out to run it.", browser.Get(Dialogs + "CanNotStartTest.aspx?reason=3").Text("lblCantStartTest"));
		}

		[Fact]
		public void ResultFileIsDownloadedAsTheStandInHoldsItAndAReportZipped()
		{
			var browser = _site.NewBrowser();
			var log = browser.Click(browser.Get(Dialogs + "DownloadResult.aspx?resultID=6901"), Content + "btnOK");
			// A plain result file comes back with its stored text as the response body.
			Assert.Equal("Run 1 output: 20 Vusers passed", Encoding.UTF8.GetString(log.Body));
			var report = browser.Click(browser.Get(Dialogs + "DownloadResult.aspx?resultID=6902"), Content + "btnOK");
			// The report is a folder: it is saved under the folder's name with ".zip".
			Assert.Equal("Reports.zip", report.FileName);
			// The zipped report is read with Ionic.Zip and must hold index.html with the report
			// page.
			using (var zip = ZipFile.Read(new MemoryStream(report.Body)))
			using (var reader = new StreamReader(zip["index.html"].OpenReader()))
				Assert.Equal("<html><body>Run 1 report</body></html>", reader.ReadToEnd());
			// A binary file uploaded to the selected run downloads with the bytes it was stored with.
			browser.Post("Services/DashboardService.asmx/SetSelectedRun", new StringContent("{\"id\":1}", Encoding.UTF8, "application/json"));
			// Every byte value from 0 to 255, so any text re-encoding on the way in or out would
			// change the downloaded body.
			var bytes = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
			browser.Post("PCWeb/UploadResults.aspx", new MultipartFormDataContent { { new ByteArrayContent(bytes), "file1", "bytes.bin" } });
			// RunsResults lists results as rows; the id is the first cell of the row whose third
			// cell is bytes.bin, and the lazy match keeps the middle cell on one line.
			var id = Regex.Match(browser.Get(Dialogs + "RunsResults.aspx").Html, @"<td>(\d+)</td><td>[^\n]*?</td><td>bytes.bin</td>").Groups[1].Value;
			Assert.Equal(bytes, browser.Click(browser.Get(Dialogs + "DownloadResult.aspx?resultID=" + id), Content + "btnOK").Body);
		}

		[Fact]
		public void HostIsAddedToTheLabEditedAndItsAgentConfiguredByATask()
		{
			var browser = _site.NewBrowser();
			var add = browser.Get(Dialogs + "AddHost.aspx");
			// The purpose combo box posts its checked items, here "1"; the same map is reused so
			// the second submit repeats the name exactly.
			var fields = Fields("txtHostName", "lg-new", Content + "radComboBoxHostPurpose$checked", "1", Content + "radComboBoxHostStatus", "Operational");
			Assert.Contains("GetRadWindow().Close({refresh:true})", browser.Click(add, Content + "btnOK", fields).Html);
			Assert.Equal("The lab already has a host named lg-new.", browser.Click(add, Content + "btnOK", fields).Text("lblNote"));
			// An empty checked list fails the purpose rule even with a name given.
			Assert.Equal("Fill in the name and at least one purpose.", browser.Click(add, Content + "btnOK", Fields("txtHostName", "lg-x", Content + "radComboBoxHostStatus", "Operational", Content + "radComboBoxHostPurpose$checked", "")).Text("lblNote"));

			// action=U with a HostId opens the dialog in edit mode, filled from host 6602.
			var edit = browser.Get(Dialogs + "AddHost.aspx?action=U&HostId=6602");
			Assert.Contains("value=\"lg1\"", edit.Html);
			// Host 6603 opens without an OK button, so it cannot be saved from the dialog.
			Assert.DoesNotContain(Content + "btnOK", browser.Get(Dialogs + "AddHost.aspx?action=U&HostId=6603").Html);

			var configured = browser.Click(browser.Get(Dialogs + "CredentialsForLoadRunnerAgent.aspx?hostId=6602&hostName=lg1"), Content + "btnOK");
			// Configuring the agent returns closeTemplate with the id of the task doing it;
			// CheckHost reads that task's progress.
			var task = Regex.Match(configured.Html, @"closeTemplate\((\d+)\)").Groups[1].Value;
			Assert.Contains("Configuring lg1 with the local system account", browser.Get(Dialogs + "CheckHost.aspx?taskID=" + task).Html);
			// For this host the close script carries no task id.
			Assert.Contains("closeTemplate();", browser.Click(browser.Get(Dialogs + "CredentialsForLoadRunnerAgent.aspx?hostId=6601&hostName=controller1"), Content + "btnOK").Html);
			Assert.Contains("<td>Disk space</td>", browser.Get(Dialogs + "CheckHost.aspx?taskID=6801").Html);

			var aut = browser.Get(Dialogs + "AddAutHost.aspx");
			var autFields = Fields("txtHostName", "aut1", "txtLogicalName", "app", Content + "radComboBoxPlatform", "WINDOWS", "txtUser", "u", "txtPassword", "p");
			// An empty note means the AUT host was added; a second submit with the same fields is
			// refused by name.
			Assert.Equal("", browser.Click(aut, Content + "btnOK", autFields).Text("lblNote"));
			Assert.Equal("There is already an AUT host named aut1.", browser.Click(aut, Content + "btnOK", autFields).Text("lblNote"));
		}

		[Fact]
		public void TestResourcesAreCreatedInTheirFolderAndNamesAreChecked()
		{
			var browser = _site.NewBrowser();
			var profile = browser.Get(Dialogs + "CreateMonitorProfile.aspx?ParentId=6951");
			Assert.Contains("name:'App servers',refresh:true", browser.Click(profile, Content + "btnOK", Fields("txtName", "App servers")).Html);
			// action=U without an id shows the profile saved by the previous request in this
			// browser.
			Assert.Contains("value=\"App servers\"", browser.Get(Dialogs + "CreateMonitorProfile.aspx?action=U").Html);
			Assert.Contains("already has a resource with this name", browser.Click(profile, Content + "btnOK", Fields("txtName", "App servers")).Html);
			Assert.Contains("can't contain", browser.Click(profile, Content + "btnOK", Fields("txtName", "App*")).Html);

			var mof = browser.Get(Dialogs + "CreateMonitorOverFirewall.aspx?ParentId=6951");
			// This page uses the nested dialog master, so its fields take the DialogContent and
			// DialogActions prefixes.
			Assert.Contains("GetRadWindow().Close({id:", browser.Click(mof, DialogActions + "btnOK", Fields("txtMOFName", "Lab MOF", "txtMachineKey", "k1", DialogContent + "cmbMiListener", "1000")).Html);
			// Preview=Y shows the resource read-only under its title.
			Assert.Contains("Monitor Over Firewall: DMZ", browser.Get(Dialogs + "CreateMonitorOverFirewall.aspx?action=U&resourceId=6953&Preview=Y").Html);
			var dmz = browser.Get(Dialogs + "CreateMonitorOverFirewall.aspx?action=U&resourceId=6953");
			Assert.Contains("<option value=\"4501\" selected=\"selected\">", dmz.Html);
			// Saving without changes must keep the stored listener, as the reload below checks.
			Assert.Contains("Close({id:6953", browser.Click(dmz, DialogActions + "btnOK").Html);
			Assert.Contains("<option value=\"4501\" selected=\"selected\">", browser.Get(Dialogs + "CreateMonitorOverFirewall.aspx?action=U&resourceId=6953").Html);
			// Resource 6954's preview offers no edit button.
			Assert.DoesNotContain("btnEdit", browser.Get(Dialogs + "CreateMonitorOverFirewall.aspx?action=U&resourceId=6954&Preview=Y").Html);

			Assert.Contains("GetRadWindow().Close({refresh:true})", browser.Click(browser.Get(Dialogs + "CreateAnalysisTemplate.aspx?ParentId=6951"), Content + "btnOK", Fields("txtName", "Default template")).Html);
			browser.Click(browser.Get(Dialogs + "CreateNewTestResourceFolder.aspx?ParentId=1"), Content + "btnOK", Fields("TxtTestResourceFolderName", "Shared"));
			// The new folder appears among the children of resource folder 1.
			Assert.Contains("\"Shared\"", Nodes(browser, Dialogs + "CreateMonitorProfile.aspx/GetMonitors", 1));
		}

		[Fact]
		public void TopologyIsCreatedEditedAndItsFolderNamesAreUnique()
		{
			var browser = _site.NewBrowser();
			var created = browser.Click(browser.Get(Dialogs + "AddTopology.aspx"), Content + "btnOK", Fields("txtTopologyName", "Bank", "txtSisName", "sis2", "txtSisPort", "8080"));
			// Creation answers with the script that opens the designer for the new topology id,
			// spelled openDesinger as the page writes it.
			var id = Regex.Match(created.Html, @"openDesinger\((\d+),'Bank'\)").Groups[1].Value;
			var edit = browser.Get(Dialogs + "AddTopology.aspx?TopologyId=" + id);
			Assert.Contains("value=\"Bank\"", edit.Html);
			// Editing an existing topology reinitialises the designer for the same id instead of
			// opening a new one.
			Assert.Contains("reInitDesigner(" + id + ")", browser.Click(edit, Content + "btnOK", Fields("txtTopologyName", "Bank 2")).Html);
			Assert.Contains("value=\"Bank 2\"", browser.Get(Dialogs + "AddTopology.aspx?TopologyId=" + id).Html);

			var folder = browser.Get(Dialogs + "CreateTopologyFolder.aspx?ParentId=1");
			Assert.Contains("GetRadWindow().Close({refresh:true})", browser.Click(folder, Content + "btnOK", Fields("TxtTopologyFolderName", "Apps")).Html);
			Assert.Contains("ERROR_MESSAGE", browser.Click(folder, Content + "btnOK", Fields("TxtTopologyFolderName", "Apps")).Text("lblCreateMessages"));
		}

		[Fact]
		public void AnalysisFoldersAreCreatedOnceAndTheSelectedFolderIsEdited()
		{
			var browser = _site.NewBrowser();
			var folder = browser.Get(Dialogs + "PAL/CreateNewPALReportFolder.aspx");
			Assert.Contains("GetRadWindow().Close({refresh:true})", browser.Click(folder, Content + "btnOK", Fields("txtFolderName", "Monthly")).Html);
			// The same folder name submitted twice is refused.
			Assert.Contains("Name already exists", browser.Click(folder, Content + "btnOK", Fields("txtFolderName", "Monthly")).Html);
			// E=1 opens the folder dialog in edit mode, filled from the selected folder.
			Assert.Contains("value=\"Data Sets\"", browser.Get(Dialogs + "PAL/CreateNewPALDataSetFolder.aspx?E=1").Html);
			Assert.Equal(HttpStatusCode.OK, browser.Get(Dialogs + "DuplicateReport.aspx").Status);
		}

		[Fact]
		public void PerspectivesLayoutDateFilterAndTagCloud()
		{
			var browser = _site.NewBrowser();
			var create = browser.Get(Dialogs + "CreateNewPerspective.aspx");
			Assert.Contains("templateId:101,templateName:'Mine'", browser.Click(create, Content + "btnCreateNewOK", Fields("txtNewPerspectivName", "Mine")).Html);
			// A name that differs only in case is a duplicate of this user's perspective.
			Assert.Contains("already have a perspective", browser.Click(create, Content + "btnCreateNewOK", Fields("txtNewPerspectivName", "mine")).Html);

			var layout = browser.Get(Dialogs + "LayoutEditor.aspx");
			// Moves the dock to the left zone at index 0 by posting its zone and index fields.
			var saved = browser.Click(layout, Content + "saveButton", Fields(Content + "RadDockHosts$zone", "ctl00_PageContent_zoneVerticalLeft", Content + "RadDockHosts$index", "0"));
			Assert.Contains("GetRadWindow().Close({refresh:true,perspective:true})", saved.Html);
			// A fresh browser sees the saved layout, so it is stored on the site rather than kept
			// in the first browser's state.
			var reopened = _site.NewBrowser().Get(Dialogs + "LayoutEditor.aspx");
			Assert.Matches("RadDockHosts\\$zone\">\\s*<option value=\"ctl00_PageContent_zoneVerticalLeft\" selected=\"selected\"", reopened.Html);

			Assert.DoesNotContain("Next week", browser.Get(Dialogs + "SelectDateFilterCondition.aspx").Html);
			// FD=true adds the future date conditions such as Next week.
			Assert.Contains("Next week", browser.Get(Dialogs + "SelectDateFilterCondition.aspx?FD=true").Html);
			Assert.Equal(HttpStatusCode.OK, browser.Get("PCWeb/TagCloud/Tags.aspx").Status);
		}

		[Fact]
		public void TimeslotRecurrenceChosenInTheDialogIsKept()
		{
			var browser = _site.NewBrowser();
			var page = browser.Get(Dialogs + "Timeslots/RecurrenceDetails.aspx");
			// Picks periodicity 2 with 3 occurrences; the dialog closes by calling
			// onCloseModelDialog(false).
			var ok = browser.Click(page, Content + "btnOK", Fields(Content + "radioListRecurrencePeriodicity", "2", Content + "recurrenceOccurrencies", "3"));
			Assert.Contains("onCloseModelDialog(false);", ok.Html);
			var reopened = browser.Get(Dialogs + "Timeslots/RecurrenceDetails.aspx");
			// Reopening in the same browser shows both choices still set.
			Assert.Contains("value=\"2\" checked=\"checked\"", reopened.Html);
			Assert.Contains("value=\"3\" name=\"" + Content + "recurrenceOccurrencies\"", reopened.Html);
		}

		[Fact]
		public void UrlAttachmentIsAddedToTheTestAndAnAttachmentDownloaded()
		{
			var browser = _site.NewBrowser();
			var add = browser.Get("PCWeb/Attachments/AddUrlAttachment.aspx?testID=201");
			Assert.Contains("urlAttachmentCreatedSuccessfully();", browser.Click(add, Content + "btnOK", Fields("txtName", "docs", "txtURL", "http://example.com/docs")).Html);
			// The attachment is stored as docs.url, so adding docs again is refused and no success
			// script is returned.
			var again = browser.Click(add, Content + "btnOK", Fields("txtName", "docs", "txtURL", "http://example.com/docs"));
			Assert.DoesNotContain("urlAttachmentCreatedSuccessfully();", again.Html);
			Assert.Contains("The test already has an attachment named docs.url.", again.Text("lblErrorMessage"));
			// A name with a space and an exclamation mark is refused.
			Assert.DoesNotContain("urlAttachmentCreatedSuccessfully();", browser.Click(add, Content + "btnOK", Fields("txtName", "bad name!", "txtURL", "http://example.com/docs")).Html);
			var download = browser.Click(browser.Get("PCWeb/Attachments/DownloadAttachment.aspx?attachmentId=6911&attachmentName=requirements.txt&testID=201"), Content + "btnOK");
			Assert.Equal("200 users at peak, 2 second response time", Encoding.UTF8.GetString(download.Body));
		}

		[Fact]
		public void AttachmentsOfATestAreUploadedDescribedAndDeletedThroughTheAttachmentsPage()
		{
			var browser = _site.NewBrowser();
			const string page = "PCWeb/Attachments/AttachmentsPage.aspx?testID=6202";
			Assert.Equal(HttpStatusCode.OK, browser.Get(page).Status);
			var upload = new MultipartFormDataContent();
			upload.Add(new ByteArrayContent(Encoding.UTF8.GetBytes("notes of the run")), "file1", "notes.txt");
			upload.Add(new ByteArrayContent(Encoding.UTF8.GetBytes("MZ")), "file2", "Setup.EXE");
			upload.Add(new ByteArrayContent(Encoding.UTF8.GetBytes("read me")), "file3", "README");
			// FileUpload=1 makes the post an upload, and the response is the refreshed attachment
			// list.
			var listed = browser.Post(page + "&FileUpload=1", upload);
			// The .EXE file is blocked by its upper-case extension, while README, with no
			// extension, is kept.
			Assert.Contains("Some files were not uploaded, blocked by: Extension", listed.Html);
			Assert.DoesNotContain("Setup.EXE", listed.Html);
			Assert.Contains("&#39;README&#39;", listed.Html);
			// The new attachment's id is taken from its downloadAttachment call in the list.
			var id = System.Text.RegularExpressions.Regex.Match(listed.Html, "downloadAttachment\\(&#39;(\\d+)&#39;,&#39;notes.txt&#39;\\)").Groups[1].Value;
			Assert.NotEqual("", id);

			// The description is sent as the raw body of a ChangeDescription post, and the
			// response lists it in the attachment's row.
			var described = browser.Post(page + "&ChangeDescription=1&AttachmentId=" + id, new StringContent("run notes"));
			Assert.Contains("<td>run notes</td>", described.Html);
			Assert.DoesNotContain("notes.txt", browser.Get(page + "&DeleteAttachment=" + id).Html);
		}

		[Fact]
		public void AgileDesignerDrawsTheRampUpAndValidatesOrRunsTheTest()
		{
			var browser = _site.NewBrowser();
			var page = browser.Get("PCWeb/AgileTestDesigner/AgileTestDesigner.aspx?loadTestId=201");
			// Whitespace is removed first so the table cells can be matched without caring how the
			// page lays them out.
			Assert.Contains("<td>2</td><td>4</td>", Regex.Replace(page.Html, @"\s+", ""));
			// Posting back the pace list with value 4 redraws the table, which then shows 0 and
			// 20.
			var allAtOnce = browser.PostBack(page, Content + "rblPace", "", Fields(Content + "rblPace", "4"));
			Assert.Contains("<td>0</td><td>20</td>", Regex.Replace(allAtOnce.Html, @"\s+", ""));
			Assert.Contains("The test is valid", browser.Click(page, Content + "validation$btnSave").Html);
			Assert.Contains("The run started (qcRunID=", browser.Click(page, Content + "validation$btnSaveNRun").Html);
			var unassigned = browser.Get("PCWeb/AgileTestDesigner/AgileTestDesigner.aspx?loadTestId=6203");
			// Test 6203 belongs to no test set, so Save and Run is refused with a prompt to assign
			// it first.
			Assert.Contains("Assign the test to a test set before running it", browser.Click(unassigned, Content + "validation$btnSaveNRun").Html);
		}
	}
}
