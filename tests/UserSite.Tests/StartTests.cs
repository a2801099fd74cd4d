/*
 * Integration tests drive a running site through browsers made by the shared SiteFixture: they
 * request pages, post back forms and check the returned HTML, status codes, headers and files that
 * the site writes under its root folder. Each test builds its own browser, so each gets a separate
 * session. Both classes belong to the "site" xUnit collection, and tests in one collection are not
 * run in parallel with each other. Some tests change server state, such as the log level or the
 * over-firewall settings, and later requests see those changes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Xunit;

namespace UserSite.Tests
{
	[Collection("site")]
	public class StartTests
	{
		/// <summary>
		/// Given by xUnit through the constructor, and used only to create browsers and to find the
		/// site's root and base address.
		/// </summary>
		private readonly SiteFixture _site;

		public StartTests(SiteFixture site)
		{
			_site = site;
		}

		[Fact]
		public void RootLoginAndOldLogsLinkRedirect()
		{
			var browser = _site.NewBrowser();
			// Passing false lets the test read the redirect's Location header from the first
			// response. The empty path asks for the site root.
			Assert.EndsWith("/loadtest/PCX", browser.Get("", false).Location);
			Assert.EndsWith("/loadtest/PCX/login", browser.Get("General/Login.aspx", false).Location);
			Assert.EndsWith("/loadtest/PCWEB/Dashboard.aspx", browser.Get("Logs.aspx", false).Location);
		}

		[Fact]
		public void PostBackFromAnotherSessionLandsOnErrorPageAndIsMailedToAdmin()
		{
			var page = _site.NewBrowser().Get("General/ForbiddenErrorPage.aspx");
			// A page rendered in one browser's session is posted back from a second browser, so
			// the form does not belong to the second session. The site answers with its error
			// page.
			var other = _site.NewBrowser();
			var error = other.PostBack(page, "");
			Assert.EndsWith("/General/ErrorPage.aspx", error.Url.AbsolutePath);
			Assert.Contains("Security violation.", error.Text("errorMessage"));

			var outbox = Path.Combine(_site.PCRoot, "orchidtmp", "mail", "outbox.txt");
			// Records the outbox length before sending, or 0 if the file does not exist yet. The
			// Substring below then searches only the text this send appended. For example, with
			// 500 characters already present, only characters from index 500 onward are checked.
			var before = File.Exists(outbox) ? File.ReadAllText(outbox).Length : 0;
			var sent = other.PostBack(error, "ctl00$PageContent$linkSendLog");
			Assert.Contains("The error report was sent", sent.Html);
			Assert.Contains("Error: Security violation.", File.ReadAllText(outbox).Substring(before));
		}

		[Fact]
		public void ErrorPageWithoutErrorShowsNoMessage()
		{
			var page = _site.NewBrowser().Get("General/ErrorPage.aspx");
			Assert.Equal(HttpStatusCode.OK, page.Status);
			Assert.Equal("", page.Text("errorMessage"));
		}

		[Fact]
		public void ForbiddenPageShowsNotAuthorised()
		{
			Assert.Equal("You are not authorized to view this page.", _site.NewBrowser().Get("General/ForbiddenErrorPage.aspx").Text("lblMessage"));
		}

		[Fact]
		public void SessionPagesOpenAndDefibrillatorRefreshesBeforeTimeout()
		{
			var browser = _site.NewBrowser();
			var defibrillator = browser.Get("General/Defibrillator.aspx");
			Assert.Contains("content=\"1080\"", defibrillator.Html);
			Assert.Equal(HttpStatusCode.OK, browser.Get("General/SessionTimeoutAlert.aspx").Status);
			Assert.Contains("Your session has timed out", browser.Get("General/LoginSessionTimeout.aspx").Html);
		}

		[Fact]
		public void ProjectsSelectorListsSelectedProjectsApart()
		{
			// With an empty SelectedList at the end of this test, Project2 is expected in the
			// selected list instead of the available one.
			var page = _site.NewBrowser().Get("ProjectsSelector.aspx?SelectedList=1,3");
			var available = Select(page.Html, "lbAvailProjects");
			var selected = Select(page.Html, "lbSelectedProjects");
			Assert.Contains("Project2", available);
			Assert.Contains("Project1", selected);
			Assert.Contains("LAB_PROJECT", selected);
			Assert.DoesNotContain("Project2", selected);
			Assert.Contains("Project2", Select(_site.NewBrowser().Get("ProjectsSelector.aspx?SelectedList=").Html, "lbSelectedProjects"));
		}

		[Fact]
		public void DataProcessingPageListsFinishedAndFailedTasks()
		{
			var html = _site.NewBrowser().Get("General/dpq.aspx").Html;
			Assert.Contains("<td>Completed</td>", html);
			Assert.Contains("<td>Failed</td>", html);
			Assert.DoesNotContain("<td>Pending</td>", html);
		}

		[Fact]
		public void TestTreePageMethodReturnsScriptNodes()
		{
			// The page method is called with a JSON node whose Value is "2". The response must
			// hold the script entries and no load-plan entry.
			var response = _site.NewBrowser().Post("General/WebServices.aspx/GetTestTreeNodes", new StringContent("{\"node\":{\"Value\":\"2\"}}", Encoding.UTF8, "application/json"));
			Assert.Equal(HttpStatusCode.OK, response.Status);
			Assert.Contains("Login script", response.Html);
			Assert.Contains("Checkout script", response.Html);
			Assert.DoesNotContain("Load plan", response.Html);
		}

		/// <summary>
		/// Cuts the HTML from the list box's name attribute up to the next closing select tag, so
		/// the Contains checks look at one list only. If the name is absent, start is -1 and
		/// IndexOf throws, which fails the test.
		/// </summary>
		private static string Select(string html, string name)
		{
			var start = html.IndexOf("name=\"" + name + "\"");
			return html.Substring(start, html.IndexOf("</select>", start) - start);
		}
	}
}

namespace UserSite.Tests
{
	/// <summary>
	/// Covers the script translator, log viewer and over-firewall configuration pages.
	/// </summary>
	[Collection("site")]
	public class StartToolsTests
	{
		private readonly SiteFixture _site;

		public StartToolsTests(SiteFixture site)
		{
			_site = site;
		}

		[Fact]
		public void ScriptTranslatorReplacesResourceTokensAndHonoursTheBrowserCopy()
		{
			var script = _site.NewBrowser().Get("Templates/LoadingOverlayScreen.js.axd");
			Assert.Equal("application/javascript", script.ContentType);
			Assert.Contains("label.innerHTML = 'Preparing the page, please wait...';", script.Html);
			Assert.DoesNotContain("Resources:JSResource", script.Html);

			var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, new System.Uri(_site.BaseUri, "Templates/LoadingOverlayScreen.js.axd"));
			// The If-Modified-Since value lies one minute in the future, so the handler is
			// expected to answer 304. The request is sent with a plain HttpClient rather than a
			// fixture browser.
			request.Headers.IfModifiedSince = System.DateTimeOffset.UtcNow.AddMinutes(1);
			using (var client = new System.Net.Http.HttpClient())
				Assert.Equal(HttpStatusCode.NotModified, client.SendAsync(request).Result.StatusCode);
		}

		[Fact]
		public void LogViewerShowsServerLogSwitchesLevelAndExports()
		{
			var browser = _site.NewBrowser();
			var page = browser.Get("Log/Logs.aspx");
			var conf = Path.Combine(_site.PCRoot, "dat", "ltlogconf.xml");
			try
			{
				// Toolbar argument 5 switches the level to Debug in ltlogconf.xml. Visiting dpq
				// then writes a debug entry. Argument 0 redisplays the log, 6 exports it as a
				// workbook, and 4 sets the level back.
				page = browser.PostBack(page, "ctl00$PageContent$RadToolBar1", "5");
				Assert.Contains("<level value=\"Debug\" />", File.ReadAllText(conf));
				browser.Get("General/dpq.aspx");
				page = browser.PostBack(page, "ctl00$PageContent$RadToolBar1", "0");
				Assert.Contains("DEBUG IXVEVO.PC.Web.UI.UserSite.General.dpq - Entry NeedDataSource", page.Html);

				var export = browser.PostBack(page, "ctl00$PageContent$RadToolBar1", "6");
				Assert.Contains("<Workbook", export.Html);
				Assert.Contains("Entry NeedDataSource", export.Html);
			}
			finally
			{
				// Runs even when an assertion above fails, so later tests find the Error level
				// again. It uses a freshly loaded page for the post-back.
				browser.PostBack(browser.Get("Log/Logs.aspx"), "ctl00$PageContent$RadToolBar1", "4");
			}
			Assert.Contains("<level value=\"Error\" />", File.ReadAllText(conf));
			Assert.StartsWith("<?xml", File.ReadAllText(conf));
		}

		[Fact]
		public void LogViewerShowsNoLinesForALogThatDoesNotExist()
		{
			var browser = _site.NewBrowser();
			var page = browser.PostBack(browser.Get("Log/Logs.aspx"), "ctl00$PageContent$RadToolBar1", "3");
			Assert.DoesNotContain("<td>Error</td>", page.Html);
		}

		[Fact]
		public void OverFirewallSettingsAreShownSavedAndTheTaskEndReported()
		{
			var browser = _site.NewBrowser();
			const string url = "Resources/OFWConfiguration.aspx?name=lg3&lname=lg3&mi=mil1&time=30";
			var page = browser.Get(url);
			Assert.Equal("Communication settings of lg3 through mil1", page.Text("lblSubHeader"));
			Assert.Contains("value=\"20\" name=\"ctl00$PageContent$txtConnectionTimeout\"", page.Html);

			var saving = browser.Click(page, "ctl00$PageContent$btnSaveOFWSetting", new Dictionary<string, string>
			{
				{ "txtConnectionTimeout", "45" },
				{ "rdoConnectionType", "1" },
				{ "txtProxyName", "proxy9" },
				{ "txtProxyPort", "3128" }
			});
			// Saving starts a background task and sets ShowLoadingFrm. The 1200 ms sleep gives the
			// task time to end before the timer post-back reads its outcome.
			Assert.Contains("name=\"ctl00$PageContent$ShowLoadingFrm\" value=\"true\"", saving.Html);
			System.Threading.Thread.Sleep(1200);
			var done = browser.PostBack(saving, "ctl00$PageContent$UpdateTaskTimer");
			Assert.Equal("Over-firewall communication was configured.", done.Text("lblErrorTitle"));

			// A fresh load shows whether the saved values persisted.
			var again = browser.Get(url);
			Assert.Contains("value=\"45\" name=\"ctl00$PageContent$txtConnectionTimeout\"", again.Html);
			Assert.Contains("value=\"proxy9\"", again.Html);
		}

		[Fact]
		public void OverFirewallPageWithoutHostDetailsSaysSo()
		{
			// Only name is supplied, so the page reports missing load generator details.
			var page = _site.NewBrowser().Get("Resources/OFWConfiguration.aspx?name=lg1");
			Assert.Equal("The load generator details are missing from the request.", page.Text("lblError"));
		}
	}
}
