using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace UserSite.Tests
{
	/// <summary>The legacy server-side run dashboard (Online/RunManager.aspx?runId=) of a running test.</summary>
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
		public void RunDashboardShowsTheRunsToolbarAndVusersAndSwitchesTabs()
		{
			var browser = _site.NewBrowser();
			var start = browser.Get("PCWeb/Dialogs/StartRun.aspx?loadTestId=201&id=6101");
			var runId = Regex.Match(browser.Click(start, Content + "btnRun").Html, @"qcRunID=(\d+)").Groups[1].Value;
			Page page = null;
			for (var i = 0; i < 30 && (page == null || page.Status != HttpStatusCode.OK); i++, Thread.Sleep(1000))
				page = browser.Get("Online/RunManager.aspx?runId=" + runId);
			Assert.Equal(HttpStatusCode.OK, page.Status);
			Assert.Contains("Stop run", page.Html);
			Assert.Contains("RunStatusRadGrid", page.Html);
			Assert.Contains("doFilterGraphs(", page.Html);
			var groups = browser.PostBack(page, Content + "RunManagerControl$MainToolBarCntrl$MainToolBar", "12");
			Assert.Contains("tabClickActions();", groups.Html);
		}
	}
}
