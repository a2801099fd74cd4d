using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace UserSite.Tests
{
	/// <summary>The legacy server-side run dashboard (the run manager control of Online/RunScreen.aspx?runID=) of a running test.</summary>
	[Collection("site")]
	public class RunDashboardTests
	{
		private const string Content = "ctl00$PageContent$";
		private readonly SiteFixture _site;

		public RunDashboardTests(SiteFixture site)
		{
			_site = site;
		}

		[Fact]
		public void RunDashboardSwitchesToTheVusersByStateAndStopsVusersOfAGroupFromItsMenu()
		{
			var browser = _site.NewBrowser();
			var start = browser.Get("PCWeb/Dialogs/StartRun.aspx?loadTestId=201&id=6101");
			var runId = Regex.Match(browser.Click(start, Content + "btnRun").Html, @"qcRunID=(\d+)").Groups[1].Value;
			Page page = null;
			for (var i = 0; i < 30 && (page == null || page.Status != HttpStatusCode.OK); i++, Thread.Sleep(1000))
				page = browser.Get("Online/RunScreen.aspx?runID=" + runId);
			Assert.Equal(HttpStatusCode.OK, page.Status);
			Assert.Contains("Stop run", page.Html);
			Assert.Contains("RunStatusRadGrid", page.Html);
			Assert.Contains("doFilterGraphs(", page.Html);
			Assert.DoesNotContain("runEnded();", page.Html);
			const string toolbar = Content + "RunManagerControl$MainToolBarCntrl$MainToolBar";
			// each tab shows its own page view: graphs, transactions, messages
			Assert.Equal("Graphs", ShownView(page));
			Assert.Contains("onlineClientGraphs", page.Html);
			Assert.Equal("Transactions", ShownView(browser.PostBack(page, toolbar, "13")));
			Assert.Equal("Messages", ShownView(browser.PostBack(page, toolbar, "14")));
			var groups = browser.PostBack(page, toolbar, "12");
			Assert.Equal("Status", ShownView(groups));
			Assert.Contains("tabClickActions();", groups.Html);
			for (var i = 0; i < 30 && (Cell(groups, "RUN") == "0" || Cell(groups, "RUN") == ""); i++, Thread.Sleep(1000))
				groups = browser.PostBack(groups, toolbar, "12");
			var running = int.Parse(Cell(groups, "RUN"));
			Assert.True(running > 3);
			var menu = Content + "RunManagerControl$VusersContextMenu$";
			var stopped = browser.Click(groups, menu + "btnStateActionsOK", new Dictionary<string, string>
			{
				{ menu + "hidSelectedAction", "Stop" }, { menu + "txtStop", "3" },
				{ Content + "RunManagerControl$RunStatus$hidSelectedGroup", "login_users" }, { Content + "RunManagerControl$RunStatus$hidSelectedColumn", "RUN" }
			});
			var refreshed = browser.PostBack(stopped, toolbar, "12");
			Assert.Equal((running - 3).ToString(), Cell(refreshed, "RUN"));
			Assert.Equal("3", Cell(refreshed, "STOPPED"));

			// once the stop dialog has begun a gradual stop, the toolbar's Stop run stops the run at once
			browser.Click(browser.Get("Online/Dashboard/Dialogs/StopLoadTest.aspx?runId=" + runId), Content + "_btnOk");
			Assert.Contains("RunStatusRadGrid", browser.PostBack(refreshed, toolbar, "3").Html);
			var status = browser.Post("Online/RunScreen.aspx/GetOnlineRunStatus", new StringContent("{\"runID\":\"" + runId + "\"}", Encoding.UTF8, "application/json"));
			Assert.Equal("{\"d\":\"FINISHED\"}", status.Html);
			// the run view tells the browser that the run has ended, on postback and on a fresh load
			Assert.Contains("runEnded();", browser.PostBack(refreshed, toolbar, "12").Html);
			Assert.Contains("runEnded();", browser.Get("Online/RunScreen.aspx?runID=" + runId).Html);
		}

		/// <summary>The run manager's page view that is not hidden.</summary>
		private static string ShownView(Page page)
		{
			return string.Join(",", Regex.Matches(page.Html, "id=\"ctl00_PageContent_RunManagerControl_(\\w+)RadPageView\">").Cast<Match>().Select(m => m.Groups[1].Value));
		}

		/// <summary>The group login_users' count in the Vusers grid's column.</summary>
		private static string Cell(Page page, string column)
		{
			var row = Regex.Match(page.Html, ">login_users</td>(.*?)</tr>", RegexOptions.Singleline).Groups[1].Value;
			return Regex.Match(row, "Column=\"" + column + "\"[^>]*>(\\d+)<").Groups[1].Value;
		}
	}
}
