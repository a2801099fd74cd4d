using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace UserSite.Tests
{
	/// <summary>The run-time scheduler dialog of a running test (Online/Dashboard/Dialogs/Scheduler.aspx?runID=).</summary>
	[Collection("site")]
	public class OnlineSchedulerTests
	{
		private const string Content = "ctl00$PageContent$";
		private const string Toolbar = Content + "ToolBarScheduler";
		private readonly SiteFixture _site;

		public OnlineSchedulerTests(SiteFixture site)
		{
			_site = site;
		}

		/// <summary>The page's text without its scripts and tags, spaces collapsed.</summary>
		private static string Text(Page page)
		{
			var html = Regex.Replace(page.Html, "<script.*?</script>", " ", RegexOptions.Singleline);
			return Regex.Replace(Regex.Replace(html, "<[^>]*>", " "), @"\s+", " ");
		}

		[Fact]
		public void SchedulerOfARunningTestIsStoppedEditedStartedPausedAndResumed()
		{
			var browser = _site.NewBrowser();
			var start = browser.Get("PCWeb/Dialogs/StartRun.aspx?loadTestId=201&id=6101");
			var runId = Regex.Match(browser.Click(start, Content + "btnRun").Html, @"qcRunID=(\d+)").Groups[1].Value;
			var url = "Online/Dashboard/Dialogs/Scheduler.aspx?runID=" + runId;
			Page page = null;
			for (var i = 0; i < 30 && (page == null || page.Status != HttpStatusCode.OK); i++, Thread.Sleep(1000))
				page = browser.Get(url, false);
			Assert.Equal(HttpStatusCode.OK, page.Status);
			Assert.Contains("Scheduler: Running", Text(page));
			Assert.Contains("data-command=\"StopScheduler\"", page.Html);
			Assert.DoesNotContain("data-command=\"StartScheduler\"", page.Html);
			Assert.Contains("Run for 00:05:00", Text(page));
			Assert.DoesNotContain("Run for 00:10:00", Text(page));

			var stopped = browser.PostBack(page, Toolbar, "3");
			Assert.Contains("Scheduler: Stopped", Text(stopped));
			Assert.Contains("data-command=\"StartScheduler\"", stopped.Html);

			// a duration step is added after the chosen one (the first), then saved as 10 minutes; Start sends the schedule to the run before it starts
			const string grid = Content + "SchedulerGrid$";
			var added = browser.PostBack(stopped, grid + "schedulerToolbar$toolAddAction", "1");
			var edited = browser.Click(added, grid + "btnID1", new Dictionary<string, string>
			{
				{ grid + "txtSelectedRowId", "1" }, { grid + "hidSelectedRowType", "DURATION" }, { grid + "txtActionInfo", "Save" },
				{ grid + "DayNTimeIntervalSecs", "00.00:10:00" }
			});
			// the basic schedule already ends by stopping all Vusers: saving a duration adds no other stop step
			Assert.DoesNotContain("Stop all Vusers simultaneously", Text(edited));
			var running = browser.PostBack(edited, Toolbar, "2");
			Assert.Contains("Scheduler: Running", Text(running));

			var paused = browser.PostBack(running, Toolbar, "4");
			Assert.Contains("Scheduler: Paused", Text(paused));
			Assert.Contains("data-command=\"ResumeScheduler\"", paused.Html);
			Assert.DoesNotContain("data-command=\"PauseScheduler\"", paused.Html);
			Assert.Contains("Scheduler: Running", Text(browser.PostBack(paused, Toolbar, "5")));

			var reopened = _site.NewBrowser().Get(url);
			Assert.Contains("Scheduler: Running", Text(reopened));
			Assert.Contains("Run for 00:10:00", Text(reopened));
			Assert.Contains("Run for 00:05:00", Text(reopened));
		}
	}
}
