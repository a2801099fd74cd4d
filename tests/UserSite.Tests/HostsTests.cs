/*
 * Exercises the site's host, licence, script, analysis template and topology preview pages through
 * the shared fixture. Most steps are GETs and postbacks of toolbar items chosen by index. Three
 * helpers post what the pages' client scripts would: Upload turns a page's form into a multipart
 * post carrying a file, UploadScript posts a zip to the async upload handler with the page's
 * token, and Zip builds both archives in memory. The fixture is shared by the "site" collection,
 * so killed processes, removed queue tasks, uploaded scripts and templates stay for later tests.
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
	/// <summary>Hosts, licences, scripts, analysis templates and the topology preview.</summary>
	[Collection("site")]
	public class HostsTests
	{
		/// <summary>
		/// Name prefix of server controls in the master page's content area, used for toolbars,
		/// buttons and uploads.
		/// </summary>
		private const string Content = "ctl00$PageContent$";
		private readonly SiteFixture _site;

		public HostsTests(SiteFixture site)
		{
			_site = site;
		}

		[Fact]
		public void HostPagesShowTheHostsDataAndTheirErrorForAnUnknownHost()
		{
			var browser = _site.NewBrowser();
			// Each page maps to two texts. The first must appear for host lg1. The second is the
			// error title for an unknown host and must appear only then.
			var pages = new Dictionary<string, string[]>
			{
				{ "HostComponents.aspx", new[] { "Agent Version 26.1", "Components are not available" } },
				{ "HostInstallations.aspx", new[] { "Runtime libraries", "Installations are not available" } },
				{ "HostServices.aspx", new[] { "Remote management agent", "Services are not available" } },
				{ "HostCheckResults.aspx", new[] { "Disk space", "Check results are not available" } },
				{ "HostProcesses.aspx", new[] { "agent.exe", "Processes are not available" } }
			};
			foreach (var page in pages)
			{
				var known = browser.Get("Hosts/" + page.Key + "?hostName=lg1&entity=LabHost").Html;
				Assert.Contains(page.Value[0], known);
				Assert.DoesNotContain(page.Value[1], known);
				Assert.Equal(page.Value[1], browser.Get("Hosts/" + page.Key + "?hostName=nohost&entity=LabHost").Text("lblErrorTitle"));
			}
			// The other entity kinds each have their own data on the same pages.
			Assert.Contains("Load Testing Host 26.1.0.100", browser.Get("Hosts/HostComponents.aspx?hostName=lts1&entity=LabHost").Html);
			Assert.Contains("w3wp.exe", browser.Get("Hosts/HostProcesses.aspx?hostName=pcserver1&entity=PCServer").Html);
		}

		[Fact]
		public void KillProcessRemovesItFromTheHostsList()
		{
			var browser = _site.NewBrowser();
			var page = browser.Get("Hosts/HostProcesses.aspx?hostName=lg1&entity=LabHost");
			Assert.Contains("collector.exe", page.Html);
			// Toolbar item 1 kills the process named in hidProcessID.
			var after = browser.PostBack(page, Content + "toolbar", "1", new Dictionary<string, string> { { "hidProcessID", "3203" } });
			Assert.DoesNotContain("collector.exe", after.Html);
			Assert.Contains("agent.exe", after.Html);
			// A fresh GET still lacks collector.exe, so the kill changed the host's list and not
			// only the postback's copy.
			Assert.DoesNotContain("collector.exe", browser.Get("Hosts/HostProcesses.aspx?hostName=lg1&entity=LabHost").Html);
		}

		[Fact]
		public void KillingAProcessTheHostHasNotFailsAndEntityOtherThanHostOrServerShowsNoProcesses()
		{
			var browser = _site.NewBrowser();
			var page = browser.Get("Hosts/HostProcesses.aspx?hostName=lg1&entity=LabHost");
			// Process 999 is not on lg1, so the kill fails with the alert call.
			var after = browser.PostBack(page, Content + "toolbar", "1", new Dictionary<string, string> { { "hidProcessID", "999" } });
			Assert.Contains("alertMessageOperationHasFailed();", after.Html);
			// Only LabHost and PCServer entities have processes; any other gives the connection
			// error label.
			Assert.Equal("Unable to connect to lg1.", browser.Get("Hosts/HostProcesses.aspx?hostName=lg1&entity=Other").Text("lblError"));
		}

		[Fact]
		public void ProcessesOfTwoHostsOpenInOneSessionStayApartOnPaging()
		{
			var browser = _site.NewBrowser();
			var lg1 = browser.Get("Hosts/HostProcesses.aspx?hostName=lg1&entity=LabHost");
			browser.Get("Hosts/HostProcesses.aspx?hostName=pcserver1&entity=PCServer");
			// Opening pcserver1 in the same session must not replace lg1's list, so paging lg1's
			// page still shows lg1's processes.
			var paged = browser.PostBack(lg1, Content + "gridView", "Page:0");
			Assert.Contains("agent.exe", paged.Html);
			Assert.DoesNotContain("w3wp.exe", paged.Html);
		}

		[Fact]
		public void DataProcessingQueueListsTheProjectsPendingTasksAndRemoveCancelsTheSelectedOne()
		{
			var browser = _site.NewBrowser();
			var page = browser.Get("Hosts/DPQueue.aspx");
			// Task 13 is listed while 14 is not; per the test name the queue holds only the
			// project's pending tasks.
			Assert.Contains("<td>13</td>", page.Html);
			Assert.DoesNotContain("<td>14</td>", page.Html);
			// Remove starts disabled; the page's script enables it when a row is ticked and posts the toolbar's item 1.
			Assert.Contains("<span data-command=\"Remove\" disabled=\"disabled\">", page.Html);
			// Each script must be referenced under the site root /loadtest/ and served, because
			// Remove is enabled only by that script.
			foreach (var script in new[] { "Hosts/DPQueue.aspx.js", "Hosts/HostGeneral.js", "PCWeb/Dialogs/DialogGeneral.js" })
			{
				Assert.Contains("src=\"/loadtest/" + script + "\"", page.Html);
				Assert.Equal(HttpStatusCode.OK, browser.Get(script).Status);
			}
			Assert.Contains("[data-command=\"Remove\"]", browser.Get("Hosts/DPQueue.aspx.js").Html);
			// Toolbar item 0 refreshes the queue and leaves the task in place.
			page = browser.PostBack(page, Content + "toolbar", "0");
			Assert.Contains("<td>13</td>", page.Html);
			// Item 1 removes the rows ticked in the grid's selected field, here row 0, which is
			// task 13.
			page = browser.PostBack(page, Content + "toolbar", "1", new Dictionary<string, string> { { Content + "gridView$selected", "0" } });
			Assert.DoesNotContain("<td>13</td>", page.Html);
			Assert.DoesNotContain("<td>13</td>", browser.Get("Hosts/DPQueue.aspx").Html);
		}

		[Fact]
		public void LicencesPageShowsTotalsAndSwitchesExpiredLicences()
		{
			var browser = _site.NewBrowser();
			var page = browser.Get("License/PCLicenses.aspx");
			// No licence adds Vusers to the total, so it reads 0.
			Assert.Equal("0", page.Text("txtTotalVusers"));
			Assert.DoesNotContain("<td>Trial</td>", page.Html);
			// Toolbar item 3 also shows expired licences such as Trial; item 2 hides them again.
			page = browser.PostBack(page, Content + "licensesToolbar", "3");
			Assert.Contains("<td>Trial</td>", page.Html);
			page = browser.PostBack(page, Content + "licensesToolbar", "2");
			Assert.DoesNotContain("<td>Trial</td>", page.Html);
		}

		[Fact]
		public void InsertedLicenceKeysAreRefusedWithTheMessageTheirStatusMapsTo()
		{
			var browser = _site.NewBrowser();
			var page = browser.Get("License/PCLicenses.aspx");
			var toolbar = Content + "licensesToolbar";
			// The toolbar's own field carries "index:key". The page answers through an AlertWin
			// modal whose MessageKey names the message.
			var invalid = browser.PostBack(page, toolbar, "0", new Dictionary<string, string> { { toolbar, "0:NEW-KEY-123" } });
			Assert.Contains("wopenModal('../General/AlertWin.aspx?MessageKey=LicenseInvalidMessage'", invalid.Html);
			// A key already installed is refused as existing, and the total stays 0.
			var installed = browser.PostBack(page, toolbar, "0", new Dictionary<string, string> { { toolbar, "0:EXPIRED-TRIAL-0001" } });
			Assert.Contains("MessageKey=LicenseAlreadyExistMessage'", installed.Html);
			Assert.Equal("0", installed.Text("txtTotalVusers"));
			var alert = browser.Get("General/AlertWin.aspx?MessageKey=LicenseInvalidMessage");
			Assert.Equal("Invalid license", alert.Text("lblTitle"));
			Assert.Equal("The license key is not valid.", alert.Text("lblMessage"));
		}

		[Fact]
		public void LicenceFileKeysAreListedAndEachIsRefusedOnInstall()
		{
			var browser = _site.NewBrowser();
			var page = browser.Get("License/AddLicenseFromFile.aspx");
			// Lines starting with "#" and blank lines are skipped and spaces are trimmed. Only the
			// two new keys are listed, since EXPIRED-TRIAL-0001 is already installed.
			var keys = "# keys\nKEY-AAA-1\n\n  KEY-BBB-2  \n#KEY-CCC\nEXPIRED-TRIAL-0001\n";
			var listed = Upload(browser, page, Content + "btnView", Content + "RadUpload1$file0", "keys.txt", Encoding.UTF8.GetBytes(keys));
			Assert.Contains("<td>KEY-AAA-1</td>", listed.Html);
			Assert.Contains("<td>KEY-BBB-2</td>", listed.Html);
			Assert.DoesNotContain("KEY-CCC", listed.Html);
			Assert.DoesNotContain("<td>EXPIRED-TRIAL-0001</td>", listed.Html);
			var installed = browser.Click(listed, Content + "btnInstall");
			// Install reports each listed key by its position, one message per key, separated by
			// <br>.
			Assert.Equal("License key 1: Invalid license-The license key is not valid.<br>License key 2: Invalid license-The license key is not valid.<br>", installed.Text("lblNote"));
			// Toolbar item 1 lists all licences, including the installed expired one.
			var all = browser.PostBack(installed, Content + "licensesToolbar", "1");
			Assert.Contains("<td>EXPIRED-TRIAL-0001</td>", all.Html);
		}

		[Fact]
		public void EmptyOrWrongLicenceFileIsReported()
		{
			var browser = _site.NewBrowser();
			var page = browser.Get("License/AddLicenseFromFile.aspx");
			// A file with the wrong extension is refused and named on the page.
			var wrong = Upload(browser, page, Content + "btnView", Content + "RadUpload1$file0", "keys.exe", new byte[] { 77, 90 });
			Assert.Contains("Some of your files were not accepted.", wrong.Text("lblNote"));
			Assert.Contains("keys.exe", wrong.Html);
			// An empty file lists no keys and gets the same note as one whose keys are all
			// installed or expired.
			var empty = Upload(browser, page, Content + "btnView", Content + "RadUpload1$file0", "empty.txt", new byte[0]);
			Assert.Equal("All the licenses in the file are installed or expired.", empty.Text("lblNote"));
		}

		[Fact]
		public void LicenceDetailsAreListedAndExportedToExcel()
		{
			var browser = _site.NewBrowser();
			var page = browser.Get("License/LicensesDetails.aspx");
			Assert.Contains("<td>EXPIRED-HOST-0002</td>", page.Html);
			// The export is named without the content prefix, and its body is an HTML table with a
			// spreadsheet content type.
			var excel = browser.Click(page, "btnExportToExcel");
			Assert.Equal("application/vnd.ms-excel", excel.ContentType);
			Assert.Contains("<td>Host vusers</td>", excel.Html);
			Assert.Contains("<td>EXPIRED-TRIAL-0001</td>", excel.Html);
		}

		[Fact]
		public void UploadedScriptIsStoredInTheFolderAndExistingNamesAreRenamedOrOverwritten()
		{
			var browser = _site.NewBrowser();
			var page = browser.Get("Scripts/UploadScripts.aspx?folderId=2");
			// folderId=2 opens with the Scripts folder selected in the folder tree.
			Assert.Matches("(?s)aria-selected=\"true\"[^>]*>.*?<strong>Scripts</strong>", page.Html);
			// Uploads into the same name in order. The first is stored as Upload1, the second with
			// Rename becomes Upload1_1, and the third with Overwrite replaces Upload1.
			Assert.Contains("Successfully uploaded Upload1.zip into 'Scripts' folder.", UploadScript(browser, page, "Upload1", "Rename", "first"));
			Assert.Contains("the script was renamed to Upload1_1.", UploadScript(browser, page, "Upload1", "Rename", "second"));
			Assert.Contains("Successfully uploaded", UploadScript(browser, page, "Upload1", "Overwrite", "third"));
			var nodes = browser.Post("General/WebServices.aspx/GetTestTreeNodes", new StringContent("{\"node\":{\"Value\":\"2\"}}", Encoding.UTF8, "application/json")).Html;
			// Maps each script name under folder 2 to its id; exactly two entries show the
			// overwrite made no third script.
			var ids = Regex.Matches(nodes, "\"Text\":\"(Upload1(?:_1)?)\",\"Value\":\"(\\d+)\"").Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
			Assert.Equal(2, ids.Count);
			Assert.Contains("third", browser.Get("Scripts/ViewScript.aspx?ScriptId=" + ids["Upload1"]).Html);
			Assert.Contains("second", browser.Get("Scripts/ViewScript.aspx?ScriptId=" + ids["Upload1_1"]).Html);
		}

		[Fact]
		public void ScriptUploadIsRefusedForAnotherPagesTokenAnUnknownFolderOrAZipWithoutScript()
		{
			var browser = _site.NewBrowser();
			var page = browser.Get("Scripts/UploadScripts.aspx?folderId=2");
			// An unknown target folder is refused by name.
			Assert.Contains("Cannot find the folder Nowhere", UploadScript(browser, page, "Upload2", "Rename", "x", "Nowhere"));
			// A zip with no script inside gets an unsuccessful result, spelled
			// UploadedSeccessfully as the handler returns it.
			Assert.Contains("\"UploadedSeccessfully\":false", UploadScript(browser, page, "Upload2", "Rename", null));
			// A second GET gives the session a new token, so posting with the first page's token
			// is refused.
			browser.Get("Scripts/UploadScripts.aspx?folderId=2");
			Assert.Contains("Security violation.", UploadScript(browser, page, "Upload2", "Rename", "x"));
		}

		[Fact]
		public void ScriptViewShowsActionsFilesCodeAndRelatedTestsAndSavesTheDescription()
		{
			var browser = _site.NewBrowser();
			var page = browser.Get("Scripts/ViewScript.aspx?ScriptId=102");
			Assert.Contains(">vuser_end</td>", page.Html);
			Assert.Contains(">globals.h</td>", page.Html);
			// Function names in the code view are wrapped in markers instead of HTML tags.
			Assert.Contains("SPACEBOLD_STARTvuser_init()BOLD_END", page.Html);
			// btnRefresh shows the file named in hidSelectedAction, here Action.c, with its quotes
			// HTML-encoded.
			var file = browser.Click(page, Content + "btnRefresh", new Dictionary<string, string> { { "hidSelectedAction", "Action.c" } });
			Assert.Contains("web_url(&quot;cart&quot;", file.Html);
			// Tab 1 lists the tests that use the script.
			Assert.Contains(">Nightly load test</td>", browser.PostBack(page, Content + "RadTabStrip", "1").Html);
			browser.Click(page, Content + "btnSaveDescription", new Dictionary<string, string> { { "ediDescription", "Buys the cart." } });
			Assert.Contains(">Buys the cart.</textarea>", browser.Get("Scripts/ViewScript.aspx?ScriptId=102").Html);
			// An unknown id shows the not-found status.
			Assert.Equal("The script was not found.", browser.Get("Scripts/ViewScript.aspx?ScriptId=987654").Text("lblFailureStatus"));
		}

		[Fact]
		public void DownloadedScriptZipHasTheScriptsNameAndNoServerFiles()
		{
			var browser = _site.NewBrowser();
			var zip = browser.Click(browser.Get("Scripts/DownloadScript.aspx?ScriptId=101"), Content + "btnDownload");
			Assert.Equal("application/zip", zip.ContentType);
			using (var archive = ZipFile.Read(new MemoryStream(zip.Body)))
				Assert.Equal(new[] { "Action.c", "globals.h", "Login script.usr", "Login.prm", "users.dat", "vuser_end.c", "vuser_init.c" }, archive.EntryFileNames.OrderBy(n => n));
		}

		[Fact]
		public void AnalysisTemplateFileIsUploadedListedAndDownloadedUnchanged()
		{
			var browser = _site.NewBrowser();
			var template = Zip("web.tem", "[Template]");
			var upload = browser.Get("AnalysisTemplate/UploadAttachment.aspx?resourceId=3502");
			// Posts the upload page's form with the zip, as pressing SubmitButton would.
			var uploaded = Upload(browser, upload, Content + "SubmitButton", Content + "RadUpload1$file0", "Web.zip", template);
			Assert.Equal("The template was uploaded.", uploaded.Text("lblNote"));
			var content = browser.Get("AnalysisTemplate/AnalysisTemplateContent.aspx?resourceId=3502&resourceName=Web&action=edit");
			Assert.Contains("<td>Web.zip</td>", content.Html);
			var download = browser.Click(browser.Get("AnalysisTemplate/DownloadAttachment.aspx?resourceId=3502&fileName=Web.zip"), Content + "SubmitButton");
			// The downloaded bytes must equal the uploaded zip byte for byte.
			Assert.Equal(template, download.Body);
		}

		[Fact]
		public void AnalysisTemplateWithoutTemplateFileIsRefused()
		{
			var browser = _site.NewBrowser();
			var upload = browser.Get("AnalysisTemplate/UploadAttachment.aspx?resourceId=3501");
			var refused = Upload(browser, upload, Content + "SubmitButton", Content + "RadUpload1$file0", "Notes.zip", Zip("notes.txt", "x"));
			// A zip without a .tem file is refused, and the next assertion checks it was not
			// listed either.
			Assert.Contains("The zip holds no template (.tem) file", refused.Html);
			Assert.DoesNotContain("Notes.zip", browser.Get("AnalysisTemplate/AnalysisTemplateContent.aspx?resourceId=3501&action=edit").Html);
		}

		[Fact]
		public void TopologyPreviewOpensWithItsMaster()
		{
			var page = _site.NewBrowser().Get("Topology/topologyPreviewer.aspx");
			Assert.Equal(HttpStatusCode.OK, page.Status);
			Assert.Contains("id=\"topologyPreview\"", page.Html);
			// The master page's script manager must be initialised for the preview to render.
			Assert.Contains("Sys.WebForms.PageRequestManager._initialize('ctl00$RadScriptManager1'", page.Html);
		}

		/// <summary>Posts the page's form with a file, as a click on the named button would.</summary>
		private static Page Upload(Browser browser, Page page, string button, string fileField, string fileName, byte[] data)
		{
			// Every field of the page's form is copied so the post carries the page's state, with
			// the button field set to mark it as clicked.
			var form = new MultipartFormDataContent();
			foreach (var field in Browser.FormFields(page.Html))
				form.Add(new StringContent(field.Value), field.Key);
			form.Add(new StringContent("x"), button);
			form.Add(new ByteArrayContent(data), fileField, fileName);
			// The form's action is HTML-decoded, since &amp; may appear in it, and resolved
			// against the page's URL.
			var action = WebUtility.HtmlDecode(Regex.Match(page.Html, "<form [^>]*action=\"([^\"]*)\"").Groups[1].Value);
			// The site root /loadtest/ is cut off because Browser takes paths relative to it; the
			// path must start with that root.
			return browser.Post(new System.Uri(page.Url, action).PathAndQuery.Substring("/loadtest/".Length), form);
		}

		/// <summary>Posts a script zip to the upload handler as the upload page's script does; a null code posts a zip without a script.</summary>
		private static string UploadScript(Browser browser, Page uploadPage, string name, string exists, string code, string folder = "Scripts")
		{
			// The handler checks the token the page's script holds in _data_ref. A page without it
			// yields "", and the handler refuses the upload.
			var token = Regex.Match(uploadPage.Html, "var _data_ref='([^']*)'").Groups[1].Value;
			// A null code gives a zip holding only readme.txt. Otherwise the zip holds a folder
			// named after the script with its .usr file and Action.c.
			var zip = code == null ? Zip("readme.txt", "x") : Zip(name + "/" + name + ".usr", "[General]\nType=QTWeb\n[Actions]\nAction=Action.c\n", name + "/Action.c", code);
			var form = new MultipartFormDataContent();
			form.Add(new ByteArrayContent(zip), "file", name + ".zip");
			// scriptExits carries the Rename or Overwrite choice for an existing name, and the
			// folder name is URL-encoded.
			var query = string.Format("refid={0}&uploadTo={1}&scriptExits={2}&uploadMode=ALL&keepCheckout=false", token, WebUtility.UrlEncode(folder), exists);
			return browser.Post("Scripts/AsyncScriptUploadHandler.ashx?" + query, form).Html.Replace("\\u0027", "'");
		}

		/// <summary>
		/// Takes names and texts alternately and writes each text as an entry; the count must be
		/// even.
		/// </summary>
		private static byte[] Zip(params string[] namesAndTexts)
		{
			using (var stream = new MemoryStream())
			using (var archive = new ZipFile())
			{
				for (var i = 0; i < namesAndTexts.Length; i += 2)
					archive.AddEntry(namesAndTexts[i], namesAndTexts[i + 1]);
				archive.Save(stream);
				// The archive is saved into the stream before the bytes are copied out, so the
				// array holds the complete zip.
				return stream.ToArray();
			}
		}
	}
}
