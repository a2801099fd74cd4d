/*
 * Exercises the run-time settings, general and controller options, the SLA wizard and calculation,
 * services simulation and the JSON script services of the started site. Each test uses its own
 * Browser so sessions don't mix. Helpers step past the wizard's introduction, start and follow an
 * SLA recalculation, and read hidden or settings fields from a page's form. Others build a project
 * zip in memory with Ionic.Zip, upload it as multipart form data, and post JSON to .asmx methods.
 * Many tests reopen a page in a new browser after saving, so the check reads stored data rather
 * than session state.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using IXVEVO.PC.Web.UI.UserSite.SLA;
using Xunit;

namespace UserSite.Tests
{
	/// <summary>Run-time settings, SLA and services simulation, driven through the started site.</summary>
	[Collection("site")]
	public class RtsTests
	{
		/// <summary>
		/// Prefix of the SLA wizard's step controls; ids appended to it form posted field names and
		/// event targets.
		/// </summary>
		private const string Wizard = "ctl00$PageContent$SLAWizardSteps$";
		private readonly SiteFixture _site;

		public RtsTests(SiteFixture site)
		{
			_site = site;
		}

		[Fact]
		public void RunTimeSettingsEditsAreStoredOnTheGroupBySave()
		{
			// The same address is used to edit and to reopen, so reading it in a new browser shows
			// the group's stored settings.
			const string url = "RTS/RTSettings.aspx?testID=201&groupName=buyers&scriptId=102";
			var browser = _site.NewBrowser();
			var page = browser.Get(url);
			Assert.Contains("Pacing", page.Html);
			Assert.Contains("\"LogOptions\":\"LogBrief\"", page.Html);

			// The edited section is posted as JSON in hidJson. A successful save answers with
			// script that closes the window.
			var saved = browser.Click(page, "ctl00$PageContent$btnSave", new Dictionary<string, string> { { "hidJson", "{\"Log\":{\"LogOptions\":\"LogExtended\"}}" } });
			Assert.Contains("this.close();", saved.Html);
			Assert.Contains("\"LogOptions\":\"LogExtended\"", _site.NewBrowser().Get(url).Html);

			// another group's window opened meanwhile in the same session does not give this group its settings
			page = browser.Get(url);
			// Between loading this group's page and saving it, another group's window opens in the
			// same session. The save must still go to the first group, which keeps LogExtended.
			browser.Get("RTS/RTSettings.aspx?testID=201&groupName=login_users&scriptId=101");
			Assert.Contains("this.close();", browser.Click(page, "ctl00$PageContent$btnSave").Html);
			Assert.Contains("\"LogOptions\":\"LogExtended\"", _site.NewBrowser().Get(url).Html);
		}

		[Fact]
		public void RunTimeSettingsAreReadOnlyForCheckedInTestsAndGroupsWithActiveVusers()
		{
			var browser = _site.NewBrowser();
			// Test 5001 is checked in and gets the read-only flag set in the parent window's
			// script. Test 201 gets no flag at all.
			Assert.Contains("window.top.IsReadonlyUI = true;", browser.Get("RTS/RTSettings.aspx?testID=5001&groupName=login_users&scriptId=101").Html);
			Assert.DoesNotContain("IsReadonlyUI", browser.Get("RTS/RTSettings.aspx?testID=201&groupName=login_users&scriptId=101").Html);

			// At run time the settings are addressed by run and group. The group with active
			// Vusers gets a note and no save button, while buyers in the same run keeps its
			// button.
			var active = browser.Get("RTS/RTSettings.aspx?isRunTime=1&runID=2&groupName=login_users&scriptId=101");
			Assert.Contains("cannot be changed while Vusers", active.Text("lblNotes"));
			Assert.DoesNotContain("btnSave", active.Html);
			Assert.Contains("btnSave", browser.Get("RTS/RTSettings.aspx?isRunTime=1&runID=2&groupName=buyers&scriptId=102").Html);
		}

		[Fact]
		public void GeneralSettingsSaveOnlyValidValuesAndDefaultsRestore()
		{
			var browser = _site.NewBrowser();
			var page = browser.Get("RTS/GeneralSettings.aspx");
			// 10 is the stored value at the start. Value reads it from the form by the
			// Tabs-prefixed field name.
			Assert.Equal("10", Value(page, "MaxConcurrentRuns"));

			// Zero fails validation: the notes say nothing was saved, and a new browser still
			// reads 10.
			var invalid = browser.Click(page, "ctl00$PageContent$btnSave", new Dictionary<string, string> { { "MaxConcurrentRuns", "0" } });
			Assert.Equal("Some settings are not valid; nothing was saved.", invalid.Text("lblNotes"));
			Assert.Equal("10", Value(_site.NewBrowser().Get("RTS/GeneralSettings.aspx"), "MaxConcurrentRuns"));

			// The next save is clicked from the invalid page, so a failed save leaves a page that
			// can still save.
			var saved = browser.Click(invalid, "ctl00$PageContent$btnSave", new Dictionary<string, string> { { "MaxConcurrentRuns", "25" } });
			Assert.Equal("The general settings were saved.", saved.Text("lblNotes"));
			Assert.Equal("25", Value(_site.NewBrowser().Get("RTS/GeneralSettings.aspx"), "MaxConcurrentRuns"));

			// Defaults refill the form with 10, and the following Save stores it. This returns the
			// shared site to its starting value for other tests.
			var defaults = browser.Click(saved, "ctl00$PageContent$btnDefaults");
			Assert.Equal("10", Value(defaults, "MaxConcurrentRuns"));
			browser.Click(defaults, "ctl00$PageContent$btnSave");
			Assert.Equal("10", Value(_site.NewBrowser().Get("RTS/GeneralSettings.aspx"), "MaxConcurrentRuns"));
		}

		[Fact]
		public void ControllerOptionsAreSavedAndDefaultsRestore()
		{
			var browser = _site.NewBrowser();
			var page = browser.Get("RTS/Options.aspx");
			// Only InitTimeout is changed. A new browser then reads 300 back from storage.
			var saved = browser.Click(page, "ctl00$PageContent$btnSave", new Dictionary<string, string> { { "InitTimeout", "300" } });
			Assert.Equal("The controller options were saved.", saved.Text("lblNotes"));
			Assert.Equal("300", Value(_site.NewBrowser().Get("RTS/Options.aspx"), "InitTimeout"));

			var defaults = browser.Click(saved, "ctl00$PageContent$btnDefaults");
			browser.Click(defaults, "ctl00$PageContent$btnSave");
			// 180 is the default InitTimeout that btnDefaults restores once it is saved.
			Assert.Equal("180", Value(_site.NewBrowser().Get("RTS/Options.aspx"), "InitTimeout"));

			// the general settings opened meanwhile in the same session leave the options page working
			page = browser.Get("RTS/Options.aspx");
			// This Get in the same session is the interference under test. The earlier options
			// page must still save with its own message.
			browser.Get("RTS/GeneralSettings.aspx");
			Assert.Equal("The controller options were saved.", browser.Click(page, "ctl00$PageContent$btnSave").Text("lblNotes"));
		}

		[Fact]
		public void SlaIsDefinedThroughTheFourWizardSteps()
		{
			var browser = _site.NewBrowser();
			// PastIntroduction handles both cases, an introduction shown or already skipped, so
			// the test doesn't depend on the stored skip choice.
			var page = PastIntroduction(browser, browser.Get("SLA/SLAWizard.aspx?testID=5001"));
			// Measurement3 is chosen by posting back its radio button with the group's value set
			// to it. Its later steps are transactions and a percentile threshold.
			page = browser.PostBack(page, Wizard + "WizardMeasurementStep$Measurement3", "", new Dictionary<string, string> { { Wizard + "WizardMeasurementStep$Measurement", "Measurement3" } });
			page = browser.Click(page, Wizard + "StepNavigationTemplateContainerID$StepNextButton");
			const string available = Wizard + "WizardTransactionStep$listAvailableTransactions";
			Assert.Contains(">logout<", page.Html);
			// Transfer with index 0 moves the first available transaction, login, to the selected
			// list, so only it gets a threshold below.
			page = browser.PostBack(page, available, "Transfer", new Dictionary<string, string> { { available, "0" } });
			Assert.Matches("listSelectedTransactions\"[^>]*>\\s*<option value=\"0\">login</option>", page.Html);
			page = browser.Click(page, Wizard + "StepNavigationTemplateContainerID$StepNextButton");
			// btnAll applies the one percentile 2.5 to every selected transaction, so logout,
			// never selected, has no row.
			page = browser.Click(page, Wizard + "WizardThresholdsStep$btnAll", new Dictionary<string, string> { { "txtPercentileAll", "2.5" } });
			Assert.Contains("<td>login</td><td>2.5</td>", page.Html);
			Assert.DoesNotContain("<td>logout</td>", page.Html);

			// After Finish the wizard starts over for the same test, and its Measurement3 option
			// is rendered disabled.
			page = PastIntroduction(browser, browser.Click(page, Wizard + "FinishNavigationTemplateContainerID$FinishButton"));
			Assert.Matches("Measurement3\"[^>]*disabled=\"disabled\"", page.Html);

			// a simple measurement's threshold is kept when the wizard goes back a step and on again
			var other = _site.NewBrowser();
			var simple = PastIntroduction(other, other.Get("SLA/SLAWizard.aspx?testID=201"));
			simple = other.PostBack(simple, Wizard + "WizardMeasurementStep$Measurement6", "", new Dictionary<string, string> { { Wizard + "WizardMeasurementStep$Measurement", "Measurement6" } });
			simple = other.Click(other.Click(simple, Wizard + "StepNavigationTemplateContainerID$StepNextButton"), Wizard + "StepNavigationTemplateContainerID$StepNextButton");
			// 9 is typed on the thresholds step and posted with Previous. Next brings the step
			// back, and the field must still read 9.
			simple = other.Click(simple, Wizard + "FinishNavigationTemplateContainerID$FinishPreviousButton", new Dictionary<string, string> { { Wizard + "WizardThresholdsStep$txtThreshold", "9" } });
			simple = other.Click(simple, Wizard + "StepNavigationTemplateContainerID$StepNextButton");
			Assert.Equal("9", Browser.FormFields(simple.Html)[Wizard + "WizardThresholdsStep$txtThreshold"]);
		}

		[Fact]
		public void SlaWizardRemembersSkippingTheIntroduction()
		{
			const string skip = Wizard + "WizardStartStep$cbSkipThisPage";
			var browser = _site.NewBrowser();
			var start = browser.Get("SLA/SLAWizard.aspx?testID=5001");
			// The checkbox posts back with hidClickedCheckBox naming it. The choice outlives the
			// session: a new browser opens straight on the measurement step.
			browser.PostBack(start, skip, "", new Dictionary<string, string> { { skip, "on" }, { "hidClickedCheckBox", "SkipThisPage" } });
			var other = _site.NewBrowser();
			var skipped = other.Get("SLA/SLAWizard.aspx?testID=5001");
			Assert.DoesNotContain("StartNextButton", skipped.Html);
			Assert.Contains("Measurement3", skipped.Html);

			var back = other.Click(skipped, Wizard + "StepNavigationTemplateContainerID$StepPreviousButton");
			Assert.Matches("cbSkipThisPage\"[^>]*checked", back.Html);
			// Posting the checkbox with a null value clears it. A third browser then sees the
			// introduction and its Next button again.
			other.PostBack(back, skip, "", new Dictionary<string, string> { { skip, null }, { "hidClickedCheckBox", "SkipThisPage" } });
			Assert.Contains("StartNextButton", _site.NewBrowser().Get("SLA/SLAWizard.aspx?testID=5001").Html);
		}

		[Fact]
		public void TrackingPeriodIsSetOnTheDesignedTest()
		{
			var browser = _site.NewBrowser();
			var page = browser.Get("SLA/AdvancedSLA.aspx?testID=201");
			// The at-least option is chosen with 30 seconds. OK answers with script that closes
			// the dialog.
			var closed = browser.Click(page, "ctl00$PageContent$btnOK", new Dictionary<string, string> { { "TrackingPeriod", "rbAtLeast" }, { "txtAtLeastSecondsValue", "30" } });
			Assert.Contains("CloseAdvancedSLA();", closed.Html);

			var reopened = Browser.FormFields(_site.NewBrowser().Get("SLA/AdvancedSLA.aspx?testID=201").Html);
			Assert.Equal("rbAtLeast", reopened["ctl00$PageContent$TrackingPeriod"]);
			Assert.Equal("30", reopened["ctl00$PageContent$txtAtLeastSecondsValue"]);
		}

		[Fact]
		public void SlaOfARunIsRecalculatedByTheDataProcessorUntilItEnds()
		{
			// With no range fields posted, the calculation reaches Completed after the progress
			// step.
			var done = Recalculate(_site.NewBrowser(), null);
			Assert.Equal("The SLA calculation is complete.", done.Text("lblOperationCompleted"));
			Assert.Equal("Completed", State(done));
		}

		[Fact]
		public void SlaReportShowsTheRecalculatedRangeAndExportsItsGrids()
		{
			var browser = _site.NewBrowser();
			var calculate = browser.Get("SLA/CalculateSLA.aspx?runId=5001");
			// A time range from 2 to 11 isn't started: State comes back empty instead of
			// StartProgress. The 2 to 5 range that follows does start.
			var outside = browser.Click(calculate, "ctl00$PageContent$btnCalcSLA",
				new Dictionary<string, string> { { "SLARange", "rbTimeRange" }, { "txtStartTime", "2" }, { "txtEndTime", "11" } });
			Assert.Equal("", State(outside));
			Recalculate(browser, new Dictionary<string, string> { { "SLARange", "rbTimeRange" }, { "txtStartTime", "2" }, { "txtEndTime", "5" } });

			var report = browser.Get("SLA/SLAReport.aspx?runId=5001");
			Assert.Equal("Nightly load test", report.Text("lblTestName"));
			// The report shows the range as 10:02:00 to 10:05:00, so the start and end given above
			// are minutes into the run.
			Assert.Matches("10:02:00.* - .*10:05:00", report.Text("lblTimeRange"));
			Assert.Equal("Transaction Response Time (90th Percentile)", report.Text("lblPercentileSLA"));
			Assert.Contains("<td>browse</td>", report.Html);
			Assert.Contains("<td>TotalHits</td>", report.Html);

			// The grid's ExportToCsv command answers with the CSV itself, not a page.
			var csv = browser.PostBack(report, "ctl00$PageContent$PercentileGrid", "ExportToCsv");
			Assert.Equal(HttpStatusCode.OK, csv.Status);
			Assert.Contains("login", csv.Html);
			Assert.DoesNotContain("<html", csv.Html);
		}

		[Fact]
		public void SimulationProjectIsAddedFromAZipAndItsServerCredentialsEdited()
		{
			var browser = _site.NewBrowser();
			var configure = browser.Get("SEV/ConfigureServicesSimulation.aspx?testID=201");
			var added = Upload(browser, Project("Payments", "PaymentService", null));
			Assert.Contains("closeRadWindow();", added.Html);
			// OK is clicked on the configure page loaded before the upload, which commits the
			// added project. A new browser then lists its service.
			configure = browser.Click(configure, "ctl00$PageContent$btnOk");
			Assert.Contains("updateParent();", configure.Html);
			Assert.Contains("<td>PaymentService</td>", _site.NewBrowser().Get("SEV/ConfigureServicesSimulation.aspx?testID=201").Html);

			const string grid = "ctl00$PageContent$VirtualizationServersRadGrid";
			var servers = browser.Get("SEV/ConfigureVirtualizationServersDialog.aspx?testID=201");
			Assert.Contains("<td>http://sv1.example.test:6060/</td>", servers.Html);
			// Select:0 opens the first server row for editing. The update button's postback target
			// is read from the edit markup because its id is generated.
			var edit = browser.PostBack(servers, grid, "Select:0");
			var update = Regex.Match(edit.Html, "__doPostBack\\(&#39;([^&]*btnUpdate)&#39;").Groups[1].Value;
			var closed = browser.PostBack(edit, update, "", new Dictionary<string, string> { { "UserTextBox", "svadmin" }, { "PasswordTextBox", "sv-pass" } });
			Assert.Contains("closeRadWindow();", closed.Html);
			var reopened = browser.Get("SEV/ConfigureVirtualizationServersDialog.aspx?testID=201");
			Assert.Contains(">svadmin</span>", reopened.Html);
			// On reopening, the user name shows in clear and the password only as asterisks.
			Assert.Contains(">*******</span>", reopened.Html);
		}

		[Fact]
		public void EncryptedSimulationProjectWaitsForItsPassword()
		{
			var browser = _site.NewBrowser();
			var configure = browser.Get("SEV/ConfigureServicesSimulation.aspx?testID=201");
			// An encrypted zip keeps the dialog open with an empty password field instead of
			// closing it.
			var asked = Upload(browser, Project("Orders", "OrderService", "secret"));
			Assert.DoesNotContain("closeRadWindow();", asked.Html);
			Assert.Equal("", Browser.FormFields(asked.Html)["ctl00$PageContent$Password"]);

			// The right password retrieves the project from the pending upload, and the dialog
			// closes.
			var added = browser.Click(asked, "ctl00$PageContent$PasswordRetrive", new Dictionary<string, string> { { "Password", "secret" } });
			Assert.Contains("closeRadWindow();", added.Html);
			Assert.Contains("<td>OrderService</td>", browser.Click(configure, "ctl00$PageContent$btnOk").Html);
		}

		[Fact]
		public void ServicesFromAServerNeedItsCredentials()
		{
			var browser = _site.NewBrowser();
			var configure = browser.Get("SEV/ConfigureServicesSimulation.aspx?testID=201");
			var page = browser.Get("SEV/AddServicesSimulationProjectDialog.aspx?testID=201");
			// Choosing the server source posts back the FromServer option, which shows the server
			// fields.
			page = browser.PostBack(page, "ctl00$PageContent$FromServer", "", new Dictionary<string, string> { { "AddFrom", "FromServer" } });
			var fields = new Dictionary<string, string> { { "ServerUrl", "http://sv1.example.test:6060/" }, { "Username", "svadmin" }, { "Password", "wrong" } };
			// A wrong password is refused with a message. The same page then accepts the right
			// one, and the server's service is listed.
			var refused = browser.Click(page, "ctl00$PageContent$btnOk", fields);
			Assert.Contains("refused the user name or password", refused.Text("lblMessages"));
			fields["Password"] = "sv-pass";
			Assert.Contains("closeRadWindow();", browser.Click(refused, "ctl00$PageContent$btnOk", fields).Html);
			Assert.Contains("<td>StockService</td>", browser.Click(configure, "ctl00$PageContent$btnOk").Html);
		}

		[Fact]
		public void ServicesSimulationOfACheckedInTestIsReadOnly()
		{
			var page = _site.NewBrowser().Get("SEV/ConfigureServicesSimulation.aspx?testID=5001");
			// The disabled attribute on OK is what marks a checked-in test's simulation as
			// read-only.
			Assert.Matches("name=\"ctl00\\$PageContent\\$btnOk\"[^>]*disabled=\"disabled\"", page.Html);
		}

		[Fact]
		public void RtsServiceReturnsAndStoresAGroupsSettings()
		{
			var browser = _site.NewBrowser();
			// The service calls follow an open of this group's settings page in the same browser.
			browser.Get("RTS/RTSettings.aspx?testID=201&groupName=login_users&scriptId=101");
			// The key fields of the group, spliced into each JSON body below.
			const string group = "\"scriptId\":101,\"groupName\":\"login_users\",\"testId\":201,\"isRunTime\":false,\"runId\":0";
			Assert.Contains("ContinueOnError", Call(browser, "RTSService", "GetRtsSettings", "{" + group + "}", null));

			// cfg and usp are JSON objects, while aed is a JSON string that itself holds JSON,
			// hence the extra escaping.
			Call(browser, "RTSService", "SaveChanges", "{" + group + ",\"cfg\":{\"Proxy\":{\"ProxyPassword\":\"p@ss\"}},\"usp\":{\"RunLogicRunRoot\":{\"RunLogicNumOfIterations\":\"3\"}},\"aed\":\"{\\\"AED\\\":{\\\"Enabled\\\":\\\"true\\\"}}\"}", null);
			var settings = Call(browser, "RTSService", "GetRtsSettings", "{" + group + "}", null);
			// The proxy password doesn't come back in clear, though its key still does.
			Assert.DoesNotContain("p@ss", settings);
			Assert.Contains("ProxyPassword", settings);
			// The escaped quotes show these sections come back as JSON inside a JSON string.
			Assert.Contains("RunLogicNumOfIterations\\\":\\\"3", settings);
			Assert.Contains("Enabled\\\":\\\"true", settings);
			// The lrp file is named relative to the script's location, and its content includes
			// the protocol name asserted.
			Assert.Contains("Web - HTTP/HTML", Call(browser, "RTSService", "GetLrp", "{" + group + ",\"lrpFileName\":\"../other/QTWeb.lrp\"}", null));
		}

		[Fact]
		public void ScriptParameterTablesAreUpdatedOnlyWithValidColumns()
		{
			var browser = _site.NewBrowser();
			const string table = "\"paramName\":\"user\",\"paramType\":\"Table\",\"paramFileName\":\"users.dat\"";
			// The ScriptID header 101 picks the script whose parameters are read.
			Assert.Contains("\\\"user\\\"", Call(browser, "EditScriptParametersService", "GetAllParameters", "{}", "101"));
			Assert.Contains("alice,a1", Call(browser, "EditScriptParametersService", "GetParameterDetailsAndValues", "{" + table + "}", "101"));

			// The first row names the columns. An unknown column name in it makes the update
			// answer false.
			var invalid = Call(browser, "EditScriptParametersService", "UpdateParameterValues", "{" + table + ",\"fullUpdatedString\":\"[[\\\"user\\\",\\\"1st\\\"],[\\\"x\\\",\\\"y\\\"]]\",\"delimiter\":\",\"}", "101");
			Assert.Contains("false", invalid);
			// With valid column names the update answers true, and the new rows replace the old
			// ones entirely, as the next asserts show.
			var valid = Call(browser, "EditScriptParametersService", "UpdateParameterValues", "{" + table + ",\"fullUpdatedString\":\"[[\\\"user\\\",\\\"password\\\"],[\\\"carol\\\",\\\"c3\\\"]]\",\"delimiter\":\",\"}", "101");
			Assert.Contains("true", valid);
			var values = Call(browser, "EditScriptParametersService", "GetParameterDetailsAndValues", "{" + table + "}", "101");
			Assert.Contains("carol,c3", values);
			Assert.DoesNotContain("alice", values);
		}

		[Fact]
		public void SlaMeasurementsResolveByNameOrDescription()
		{
			// The three inputs resolve by description spelled as given, by name in any case, and
			// by a long description.
			Assert.Equal(SlaMeasurement.AverageThroughput, SLAUtils.ResolveMeasurementType("AverageThroughut"));
			Assert.Equal(SlaMeasurement.PercentileTRT, SLAUtils.ResolveMeasurementType("percentiletrt"));
			Assert.Equal(SlaMeasurement.AverageTRT, SLAUtils.ResolveMeasurementType("AverageTransactionResponseTime"));
		}

		/// <summary>
		/// Clicks Next only when the introduction is shown. When the skip was remembered, the page
		/// is already past it and is returned unchanged.
		/// </summary>
		private static Page PastIntroduction(Browser browser, Page page)
		{
			return page.Html.Contains("StartNextButton") ? browser.Click(page, Wizard + "StartNavigationTemplateContainerID$StartNextButton") : page;
		}

		/// <summary>
		/// Opens the calculation for run 5001 and posts the given range fields (none when null).
		/// Asserts the answer asks to start progress, then clicks the progress button and returns
		/// that page.
		/// </summary>
		private static Page Recalculate(Browser browser, IDictionary<string, string> range)
		{
			var page = browser.Get("SLA/CalculateSLA.aspx?runId=5001");
			var started = browser.Click(page, "ctl00$PageContent$btnCalcSLA", range);
			Assert.Equal("StartProgress", State(started));
			return browser.Click(started, "ctl00$PageContent$btnShowProgress");
		}

		/// <summary>
		/// Returns the hidden State field's value, or null when the form has no such field.
		/// </summary>
		private static string State(Page page)
		{
			string state;
			return Browser.FormFields(page.Html).TryGetValue("ctl00$PageContent$State", out state) ? state : null;
		}

		/// <summary>
		/// The settings sit under the Tabs container, so MaxConcurrentRuns is read as
		/// ctl00$PageContent$Tabs$MaxConcurrentRuns.
		/// </summary>
		private static string Value(Page page, string setting)
		{
			return Browser.FormFields(page.Html)["ctl00$PageContent$Tabs$" + setting];
		}

		/// <summary>A services-simulation project zip (encrypted when a password is given).</summary>
		private static byte[] Project(string name, string service, string password)
		{
			// The zip is built in memory, and a null password leaves it unencrypted. Its one
			// entry, name/name.vproj, holds JSON listing one service on the simulation server.
			using (var zip = new Ionic.Zip.ZipFile())
			using (var stream = new MemoryStream())
			{
				zip.Password = password;
				zip.AddEntry(name + "/" + name + ".vproj", "{\"Name\":\"" + name + "\",\"Services\":[{\"Name\":\"" + service + "\",\"Server\":\"http://sv1.example.test:6060/\"}]}");
				// Save must finish before ToArray copies the bytes. Both objects are disposed
				// after the return value is taken.
				zip.Save(stream);
				return stream.ToArray();
			}
		}

		/// <summary>Posts the add-project dialog with the zip in its upload field and OK.</summary>
		private static Page Upload(Browser browser, byte[] zip)
		{
			const string url = "SEV/AddServicesSimulationProjectDialog.aspx?testID=201";
			// Every field of a freshly loaded dialog is copied into the multipart body before OK
			// and the file are added, so the post looks like a submit of that dialog.
			var content = new MultipartFormDataContent();
			foreach (var field in Browser.FormFields(browser.Get(url).Html))
				content.Add(new StringContent(field.Value), field.Key);
			content.Add(new StringContent("OK"), "ctl00$PageContent$btnOk");
			// The zip is sent under the upload control's first file input name, with the file name
			// project.zip.
			content.Add(new ByteArrayContent(zip), "ctl00$PageContent$RadUpload1$file0", "project.zip");
			return browser.Post(url, content);
		}

		/// <summary>Calls a script-service method as the page scripts do (JSON), with the script id header when given.</summary>
		private static string Call(Browser browser, string service, string method, string json, string scriptId)
		{
			// The body is JSON, as the script methods expect. The ScriptID header is added only
			// when a script id is given.
			var content = new StringContent(json, Encoding.UTF8, "application/json");
			if (scriptId != null)
				content.Headers.Add("ScriptID", scriptId);
			// Any status other than 200 fails the test. Otherwise the response body is returned as
			// text.
			var response = browser.Post("Services/" + service + ".asmx/" + method, content);
			Assert.Equal(HttpStatusCode.OK, response.Status);
			return response.Html;
		}
	}
}
