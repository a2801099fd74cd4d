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
		private readonly SiteFixture _site;

		public StartTests(SiteFixture site)
		{
			_site = site;
		}

		[Fact]
		public void RootLoginAndOldLogsLinkRedirect()
		{
			var browser = _site.NewBrowser();
			Assert.EndsWith("/loadtest/PCX", browser.Get("", false).Location);
			Assert.EndsWith("/loadtest/PCX/login", browser.Get("General/Login.aspx", false).Location);
			Assert.EndsWith("/loadtest/PCWEB/Dashboard.aspx", browser.Get("Logs.aspx", false).Location);
		}

		[Fact]
		public void PostBackFromAnotherSessionLandsOnErrorPageAndIsMailedToAdmin()
		{
			var page = _site.NewBrowser().Get("General/ForbiddenErrorPage.aspx");
			var other = _site.NewBrowser();
			var error = other.PostBack(page, "");
			Assert.EndsWith("/General/ErrorPage.aspx", error.Url.AbsolutePath);
			Assert.Contains("Security violation.", error.Text("errorMessage"));

			var outbox = Path.Combine(_site.PCRoot, "orchidtmp", "mail", "outbox.txt");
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
			var response = _site.NewBrowser().Post("General/WebServices.aspx/GetTestTreeNodes", new StringContent("{\"node\":{\"Value\":\"2\"}}", Encoding.UTF8, "application/json"));
			Assert.Equal(HttpStatusCode.OK, response.Status);
			Assert.Contains("Login script", response.Html);
			Assert.Contains("Checkout script", response.Html);
			Assert.DoesNotContain("Load plan", response.Html);
		}

		private static string Select(string html, string name)
		{
			var start = html.IndexOf("name=\"" + name + "\"");
			return html.Substring(start, html.IndexOf("</select>", start) - start);
		}
	}
}
