/*
 * Drives the dashboard's collaboration perspective over HTTP the way a browser would, with a fresh
 * Browser from the shared SiteFixture for each test. The page is opened by posting the perspective
 * form. Controls and __doPostBack targets are found by the suffix of their generated names in the
 * returned HTML. Page methods are called by posting JSON to Default.aspx/{method}. Most tests
 * check a change twice: once on the page that made it, and again through a page method or a later
 * load of the page.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace UserSite.Tests
{
	/// <summary>The dashboard's collaboration perspective (5): project wall, documents, collaboration items, notes, RSS and the embedded web page.</summary>
	[Collection("site")]
	public class DashboardCollaborationTests
	{
		/// <summary>
		/// Injected through the "site" collection; only NewBrowser is used from it, so every test
		/// gets its own client and cookies.
		/// </summary>
		private readonly SiteFixture _site;

		public DashboardCollaborationTests(SiteFixture site)
		{
			_site = site;
		}

		/// <summary>
		/// Pairs alternate name and value, so Fields("a", "1", "b", "2") gives {a: 1, b: 2}; a
		/// repeated name keeps its last value, and an odd count throws on pairs[i + 1].
		/// </summary>
		private static Dictionary<string, string> Fields(params string[] pairs)
		{
			var fields = new Dictionary<string, string>();
			for (var i = 0; i < pairs.Length; i += 2)
				fields[pairs[i]] = pairs[i + 1];
			return fields;
		}

		/// <summary>Opens the collaboration perspective as the start page does.</summary>
		private static Page Open(Browser browser)
		{
			// The perspective number travels in hidPerspective; the two size fields are sent with
			// fixed values.
			var page = browser.Post("PCWeb/Default.aspx", new FormUrlEncodedContent(Fields("hidPerspective", "5", "h", "800", "w", "1280")));
			Assert.Equal(HttpStatusCode.OK, page.Status);
			return page;
		}

		/// <summary>The full name of the page's control whose name ends with the given part.</summary>
		private static string Name(Page page, string end)
		{
			// Regex.Escape is needed because names contain $, a regex anchor; [^"]* keeps the
			// match inside one attribute, and if several names share the suffix, the first on the
			// page is used.
			var m = Regex.Match(page.Html, "name=\"([^\"]*" + Regex.Escape(end) + ")\"");
			Assert.True(m.Success, end + " is not on the page");
			return m.Groups[1].Value;
		}

		private static Page PostBack(Browser browser, Page page, string targetEnd, string argument)
		{
			// Matches the HTML-encoded call (quotes rendered as &#39;) whose target ends with
			// targetEnd and whose argument equals argument exactly; [^&]* stops the target at its
			// closing quote, and an empty group means no such link.
			var target = Regex.Match(page.Html, "__doPostBack\\(&#39;([^&]*" + Regex.Escape(targetEnd) + ")&#39;,&#39;" + Regex.Escape(argument) + "&#39;\\)").Groups[1].Value;
			Assert.NotEqual("", target);
			return browser.PostBack(page, target, argument);
		}

		private static Page PageMethod(Browser browser, string method, string json)
		{
			// The JSON body becomes the method's arguments; "{}" calls it with none.
			return browser.Post("PCWeb/Default.aspx/" + method, new StringContent(json, Encoding.UTF8, "application/json"));
		}

		[Fact]
		public void WallPostsAreLikedCommentedAndDeleted()
		{
			var browser = _site.NewBrowser();
			var page = Open(browser);
			Assert.Contains("Project Wall", page.Html);
			// The add button posts txtNotification as the new wall topic.
			page = browser.Click(page, Name(page, "Discussions$btnAdd"), Fields("txtNotification", "Release 12 load test starts at noon"));
			// Singleline lets .*? cross lines, and being lazy it stops at the first AddLikeComment
			// after this topic's span, so the digits are this topic's id.
			var id = Regex.Match(page.Html, "<span class=\"discussion\">Release 12 load test starts at noon</span>.*?AddLikeComment\\((\\d+)\\)", RegexOptions.Singleline).Groups[1].Value;
			Assert.NotEqual("", id);

			// hidActiveId tells the WallComment buttons which topic to act on; like, comment and
			// delete all use it.
			page = browser.Click(page, Name(page, "WallComment$btnLike"), Fields("hidActiveId", id));
			Assert.Contains("You like this", page.Html);

			// The topic's link opens the discussion, where a comment is added below it.
			var open = Regex.Match(page.Html, "DiscussionId=\"" + id + "\" href=\"javascript:__doPostBack\\(&#39;([^&]*)&#39;").Groups[1].Value;
			page = browser.PostBack(page, open);
			page = browser.Click(page, Name(page, "WallComment$btnAddComment"), Fields("hidActiveId", id, "txtComment", "I will watch the run"));
			// Whitespace is collapsed so the order check, topic before comment, holds however the
			// markup is broken over lines.
			Assert.Matches("<span class=\"comment\">Release 12 load test starts at noon</span>.*<span class=\"comment\">I will watch the run</span>", Regex.Replace(page.Html, "\\s+", " "));
			// The comment comes back from the page method joined to its topic, with ParentID equal
			// to the topic's id.
			Assert.Contains("\"Name\":\"I will watch the run\",\"Topic\":\"Release 12 load test starts at noon\",\"ParentID\":" + id, PageMethod(browser, "GetLastWeekDiscussions", "{}").Html);

			page = browser.Click(page, Name(page, "WallComment$btnDelete"), Fields("hidActiveId", id));
			Assert.DoesNotContain("Release 12 load test", page.Html);
			// Deleting the topic also drops its comment from the last-week list.
			Assert.DoesNotContain("I will watch the run", PageMethod(browser, "GetLastWeekDiscussions", "{}").Html);
		}

		[Fact]
		public void ProjectDocumentsAreUploadedServedAndDeleted()
		{
			var browser = _site.NewBrowser();
			var page = Open(browser);
			// Removing "$file" leaves the explorer's prefix, to which Upload adds "$upload" and
			// "$file".
			var explorer = Name(page, "WallDocuments$FileExplorer1$file").Replace("$file", "");
			page = Upload(browser, page, explorer, "plan.txt", "Ramp to 500 Vusers");
			page = Upload(browser, page, explorer, "report.html", "<b>Passed</b>");
			// Links are rendered under the /loadtest/ prefix and HTML-encoded; the group drops the
			// prefix so the request stays relative, and HtmlDecode turns &amp; back into &.
			var link = WebUtility.HtmlDecode(Regex.Match(page.Html, "href=\"/loadtest/(PCWeb/FileBrowserContentHandler\\.ashx\\?path=[^\"]*plan\\.txt)\"").Groups[1].Value);

			var file = browser.Get(link);
			Assert.Equal("Ramp to 500 Vusers", file.Html);
			// Only the file name in the query changes, so both files sit in the same folder.
			var html = browser.Get(link.Replace("plan.txt", "report.html"));
			Assert.Equal("text/html", html.ContentType);
			Assert.Equal("<b>Passed</b>", html.Html);
			// A path outside the project's documents gives nothing.
			Assert.Equal("", browser.Get("PCWeb/FileBrowserContentHandler.ashx?path=~%2F..%2F..%2Fdat%2Fltlogconf.xml").Html);

			// The explorer takes its commands as the postback argument, here a delete of the file
			// at ~/plan.txt.
			page = PostBack(browser, page, "FileExplorer1", "delete:~/plan.txt");
			Assert.DoesNotContain("plan.txt", page.Html);
			Assert.Contains("report.html", page.Html);
			// The removed file's old link now gives an empty body.
			Assert.Equal("", browser.Get(link).Html);
		}

		private static Page Upload(Browser browser, Page page, string explorer, string name, string text)
		{
			// The browser's multipart form: the page's fields, the upload button and the file.
			var body = new StringBuilder();
			// The fields come from the HTML of the page being posted, so each upload builds on the
			// previous one's result.
			var fields = Browser.FormFields(page.Html);
			// Setting the upload button's field is what marks this post as an upload.
			fields[explorer + "$upload"] = "Upload";
			foreach (var field in fields)
				body.AppendFormat("--b0undary\r\nContent-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}\r\n", field.Key, field.Value);
			// The file part comes after the fields, and the closing boundary ends with "--".
			body.AppendFormat("--b0undary\r\nContent-Disposition: form-data; name=\"{0}$file\"; filename=\"{1}\"\r\nContent-Type: application/octet-stream\r\n\r\n{2}\r\n--b0undary--\r\n", explorer, name, text);
			var form = new StringContent(body.ToString(), Encoding.UTF8);
			// Replaces StringContent's text/plain type; the boundary here must match "b0undary" in
			// the body.
			form.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("multipart/form-data; boundary=b0undary");
			var result = browser.Post("PCWeb/Default.aspx", form);
			Assert.Contains(name + "</a>", result.Html);
			return result;
		}

		[Fact]
		public void CollaborationItemsAreCreatedAndListed()
		{
			var browser = _site.NewBrowser();
			var page = Open(browser);
			Assert.Contains("Release checklist - Steps to follow before each load test of a release", page.Html);
			var ok = Name(page, "View$btnOk");
			// The OK button's container prefix, e.g. "x$View$btnOk" gives "x$View$", names the
			// item's name and description fields.
			var form = ok.Substring(0, ok.Length - "btnOk".Length);
			page = browser.Click(page, ok, Fields(form + "txtName", "Runbook", form + "RadEditorDescription", "How to restart the controller"));
			Assert.Contains("<span class=\"projectItem\">Runbook - How to restart the controller</span>", page.Html);
			// A second browser sees the item, so it was stored and not just rendered.
			Assert.Contains("Runbook - How to restart the controller", Open(_site.NewBrowser()).Html);
		}

		[Fact]
		public void NotesAreEditedAndShownAfterSave()
		{
			var browser = _site.NewBrowser();
			var page = Open(browser);
			var editor = Name(page, "$RadEditor1");
			// The notes editor starts disabled.
			Assert.Matches("name=\"" + Regex.Escape(editor) + "\"[^>]*disabled", page.Html);

			// Toolbar argument "0" switches the notes to editing and shows the save icon.
			page = PostBack(browser, page, "loadTestToolbar", "0");
			Assert.DoesNotMatch("name=\"" + Regex.Escape(editor) + "\"[^>]*disabled", page.Html);
			Assert.Contains("ictb_save.png", page.Html);

			var form = Fields(editor, "Freeze scripts on Friday");
			// The toolbar's name is the editor's with $RadEditor1 replaced; the first \$ is a
			// literal dollar and the last $ anchors the end. The same argument "0" now saves the
			// posted text.
			page = browser.PostBack(page, Regex.Replace(editor, "\\$RadEditor1$", "$loadTestToolbar"), "0", form);
			// After saving, the editor is disabled again and holds the new text.
			Assert.Matches("name=\"" + Regex.Escape(editor) + "\"[^>]*disabled=\"disabled\">Freeze scripts on Friday<", page.Html);
			Assert.Contains("ictb_layout_properties_16.png", page.Html);
		}

		[Fact]
		public void RssShowsTheFeedFileItemsOfTheTagSetByThePageMethod()
		{
			var browser = _site.NewBrowser();
			// A tag of two words reaches the reader as "load%2Btest" and shows as typed.
			Assert.Equal(HttpStatusCode.OK, PageMethod(browser, "UpdateRSSTag", "{\"tag\":\"load test\"}").Status);
			var page = Open(browser);
			Assert.Contains("Tag [load test]", page.Html);
			// The first load starts reading the feed and asks the browser to refresh the view.
			Assert.Contains("RefreshActiveView();", page.Html);
			Assert.DoesNotContain("Think time and pacing", page.Html);

			// A postback with an empty target stands for that refresh; only then do the feed items
			// appear.
			page = browser.PostBack(page, "");
			Assert.Contains("Think time and pacing</a>", page.Html);
			Assert.Contains("Ramp-up schedules that find the knee of the curve</a>", page.Html);
			// One item of the feed file stays out of the list.
			Assert.DoesNotContain("Reading transaction response time percentiles", page.Html);
		}

		[Fact]
		public void WebPageFormSetsTheEmbeddedPageOfTheActiveView()
		{
			var browser = _site.NewBrowser();
			var page = Open(browser);
			// Either title is accepted because this test renames the part to "Status board", so
			// the match holds both before and after the rename.
			var view = Regex.Match(page.Html, "data-webpartid=\"([^\"]*)\">\\s*<div class=\"WebPartTitle\">\\s*(Web Page|Status board)\\s*<").Groups[1].Value;
			Assert.NotEqual("", view);
			page = browser.Click(page, Name(page, "btnUpdateWebPageContainer"), Fields("HidActiveWebPartID", view, "txtUrl", "intranet.local/status", "txtName", "Status board"));
			Assert.Contains("<iframe src=\"http://intranet.local/status\"", page.Html);
			// A fresh load shows the new title, so it was stored.
			Assert.Matches("<div class=\"WebPartTitle\">\\s*Status board\\s*<", Open(browser).Html);
		}
	}
}
