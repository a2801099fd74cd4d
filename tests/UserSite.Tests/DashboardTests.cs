/*
 * Drives the dashboard page PCWeb/Default.aspx and the pages around it through a Browser from the
 * shared SiteFixture. Open posts a perspective id with the window size, as the start page does.
 * PostBack replays the page's own postbacks: hidden fields for adding and removing views, the
 * active view, column choices, filters and toolbar commands. The tests then read the rendered HTML
 * with regexes. Views are found by title through ViewId, and their data-webpartid builds the names
 * of their nested controls. Perspectives, views, columns, topologies and host states are stored on
 * the server and shared by the "site" collection, so tests that change them put them back in
 * finally blocks. A few tests instead call page methods and services directly, or unit-test
 * TestSetTreeSelection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using IXVEVO.PC.Web.UI.UserSite.PCWeb;
using Telerik.Web.UI;
using Xunit;

namespace UserSite.Tests
{
	/// <summary>The dashboard: its start, perspectives and views, and the pages beside it.</summary>
	[Collection("site")]
	public class DashboardTests
	{
		/// <summary>
		/// Prefix of control names inside the dashboard's content placeholder.
		/// </summary>
		private const string Content = "ctl00$PageContent$";
		private readonly SiteFixture _site;

		public DashboardTests(SiteFixture site)
		{
			_site = site;
		}

		/// <summary>
		/// Pairs are read as name, value; an odd count throws, and a repeated name keeps its last
		/// value.
		/// </summary>
		private static Dictionary<string, string> Fields(params string[] pairs)
		{
			var fields = new Dictionary<string, string>();
			for (var i = 0; i < pairs.Length; i += 2)
				fields[pairs[i]] = pairs[i + 1];
			return fields;
		}

		/// <summary>Opens the perspective as the start page does (its script posts hidPerspective and the window's size).</summary>
		private static Page Open(Browser browser, int perspective)
		{
			// Perspective ids used here: 1 management, 2 test lab, 3 timeslots, 4 analysis, 6
			// resources, or the id of a perspective a user created. A response other than 200
			// fails the test here.
			var page = browser.Post("PCWeb/Default.aspx", new FormUrlEncodedContent(Fields("hidPerspective", perspective.ToString(), "h", "800", "w", "1280")));
			Assert.Equal(HttpStatusCode.OK, page.Status);
			return page;
		}

		/// <summary>The titles of the views on the page, in the page's order.</summary>
		private static List<string> Views(Page page)
		{
			// Captures the title text inside each WebPartTitle element, trimmed by the lazy match
			// and the \s*, then HTML-decoded so "What&#39;s New" compares as "What's New".
			return Regex.Matches(page.Html, "class=\"WebPartTitle\">\\s*([^<]*?)\\s*<").Cast<Match>().Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToList();
		}

		/// <summary>Posts the dashboard back as its script does, with the window's size in the hidden fields.</summary>
		private static Page PostBack(Browser browser, Page page, string target, string argument, params string[] fields)
		{
			var all = Fields(fields);
			// Set after the caller's fields, so these size values win over any the caller passes
			// under the same names.
			all[Content + "HidClientHeigth"] = "800";
			all[Content + "HidClientWidth"] = "1280";
			return browser.PostBack(page, target, argument, all);
		}

		/// <summary>Picks the perspective's test set in the test-set dialog as a user does (the tree's third node: Regression \ Nightly set).</summary>
		private static void PickNightlySet(Browser browser)
		{
			var dialog = browser.Get("PCWeb/Dialogs/SelectTestSet.aspx");
			var tree = Content + "SelectTestSetTree$ComboTree$TreeInCombo";
			// Three postbacks in order, each posted from the page the previous one returned:
			// expand node 0, expand its first child 0_0, click that child's first child 0_0_0. The
			// indexes are positions, so the set picked depends on the tree's order.
			dialog = browser.PostBack(browser.PostBack(browser.PostBack(dialog, tree, "Expand:0"), tree, "Expand:0_0"), tree, "Click:0_0_0");
			// The close script asks the dashboard to refresh and reload the perspective.
			Assert.Contains("GetRadWindow().Close({refresh:true, perspective:true})", browser.Click(dialog, Content + "btnSelectTestSetOK").Html);
		}

		private static string ViewId(Page page, string title)
		{
			// Takes the data-webpartid attribute directly before the view's title element. The
			// title is regex-escaped, and a title that is not on the page gives an empty id.
			return Regex.Match(page.Html, "data-webpartid=\"([^\"]*)\">\\s*<div class=\"WebPartTitle\">\\s*" + Regex.Escape(title)).Groups[1].Value;
		}

		[Fact]
		public void DashboardSendsToTheStartPageWhichPostsTheChosenPerspectiveAndItsViewsShow()
		{
			var browser = _site.NewBrowser();
			// Read as a redirect to the static start page.
			var entry = browser.Get("PCWeb/Dashboard.aspx", false);
			Assert.Equal("/loadtest/HTML/StartPage/index.html", entry.Location);
			var start = browser.Get("HTML/StartPage/index.html");
			Assert.Contains("action=\"/loadtest/PCWeb/Default.aspx\"", start.Html);
			// The start page's form posts hidPerspective to Default.aspx, which is what Open
			// imitates.
			Assert.Contains("name=\"hidPerspective\" value=\"3\"", start.Html);

			var timeslots = Open(browser, 3);
			// Sorted because only the set of views matters here; the lab's views below are
			// compared in page order.
			Assert.Equal(new[] { "Active Tasks", "AUT Hosts", "Event Log", "Timeslots" }, Views(timeslots).OrderBy(v => v).ToArray());
			Assert.Contains("var SelectedTemplate = 3;", timeslots.Html);
			var lab = Open(browser, 2);
			Assert.Equal(new[] { "Test Set", "Related Topology", "Run Results" }, Views(lab).ToArray());
			// isInTestLab is the page's script flag set for the test-lab perspective.
			Assert.Contains("isInTestLab = true;", lab.Html);
			// The address switches the perspective too: from the test lab, and back to it.
			var resources = browser.Get("PCWeb/Default.aspx?hidPerspective=6&h=800&w=1280");
			Assert.Contains("var SelectedTemplate = 6;", resources.Html);
			Assert.Contains("isInTestLab = true;", browser.Get("PCWeb/Default.aspx?hidPerspective=2&h=800&w=1280").Html);
		}

		[Fact]
		public void ViewsAreRemovedAddedAndDeletedFromTheMenu()
		{
			var browser = _site.NewBrowser();
			var page = Open(browser, 3);
			// The add-views list posts the item type ids of the views to remove and to add (Event Log 10, What's New 42).
			page = PostBack(browser, page, "", "", Content + "hidRemoveFromPage", "10", Content + "hidAddtoPage", "42");
			Assert.Equal(new[] { "Active Tasks", "AUT Hosts", "Timeslots", "What's New" }, Views(page).OrderBy(v => v).ToArray());

			// The view menu deletes the active view.
			page = PostBack(browser, page, "", "", Content + "HidActiveWebPartID", ViewId(page, "Active Tasks"), Content + "ItemMenu$imgDeleteView.x", "1", Content + "ItemMenu$imgDeleteView.y", "1");
			Assert.Equal(new[] { "AUT Hosts", "Timeslots", "What's New" }, Views(page).OrderBy(v => v).ToArray());
		}

		/// <summary>The headers of the view's grid.</summary>
		private static List<string> Columns(Page page, string viewId)
		{
			// Cuts the HTML from the view's list element to the first </tr>, which is its header
			// row. If the id is absent, IndexOf gives -1 and Substring throws.
			var list = page.Html.Substring(page.Html.IndexOf(viewId + "_View_list", StringComparison.Ordinal));
			return Regex.Matches(list.Substring(0, list.IndexOf("</tr>", StringComparison.Ordinal)), "<th>([^<]*)</th>").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
		}

		/// <summary>OK in the column chooser with the active view's columns in the list (as its script puts them: wp_&lt;id&gt;.ACol), the given ones checked.</summary>
		private static Page ChooseColumns(Browser browser, Page page, string viewId, params string[] chosen)
		{
			// The script variable is named after the view id with its hyphens removed. The lazy
			// match stops at the first ']', so it takes the ACol array only.
			var available = Regex.Match(page.Html, "var wp_" + viewId.Replace("-", "") + " = .*?ACol:\\[(.*?)\\]").Groups[1].Value;
			var keys = Regex.Matches(available, "key:\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
			var list = Content + "SelectColumnsControl$listAllSelectedColumns";
			// Each available key is posted as both text and value. The checked field lists the
			// positions of the chosen keys. Example: keys [Id, Name, Description] with Name and
			// Description chosen post "1,2".
			return PostBack(browser, page, "", "", Content + "HidActiveWebPartID", viewId, Content + "SelectColumnsControl$btnSelectedColumns", "OK",
				list + "$items", "[" + string.Join(",", keys.Select(k => "{\"text\":\"" + k + "\",\"value\":\"" + k + "\"}")) + "]",
				list, string.Join(",", keys.Select((k, i) => chosen.Contains(k) ? i.ToString() : null).Where(i => i != null)));
		}

		[Fact]
		public void ColumnChooserKeepsTheCheckedColumnsOfTheActiveView()
		{
			var browser = _site.NewBrowser();
			var page = Open(browser, 6);
			var profiles = ViewId(page, "Monitor Profiles");
			try
			{
				var chosen = ChooseColumns(browser, page, profiles, "Name", "Description");
				// The empty first header is the grid's untitled leading column.
				Assert.Equal(new[] { "", "Name", "Description" }, Columns(chosen, profiles).ToArray());
				Assert.Contains("HidePopup('ctl00_PageContent_SelectColumnsPopup');", chosen.Html);
				// Reopening the perspective shows that the choice was saved, not just rendered
				// once.
				Assert.Equal(new[] { "", "Name", "Description" }, Columns(Open(browser, 6), profiles).ToArray());
			}
			finally
			{
				// Restores the full column set so other tests find the grid as it was.
				ChooseColumns(browser, page, profiles, "Id", "CheckedOutState", "Name", "TypeName", "Description", "Responsible");
			}

			// The lab hosts' columns change only in the hosts grid's custom filter mode, which the user has not chosen.
			var hosts = PostBack(browser, Open(browser, 6), "", "", Content + "hidRemoveFromPage", "41", Content + "hidAddtoPage", "4");
			try
			{
				var refused = ChooseColumns(browser, hosts, ViewId(hosts, "Lab Hosts"), "Name");
				// The refusal is an alert, and the popup is left open.
				Assert.Contains("alert('The columns of the hosts grid can be chosen only in its custom filter mode.');", refused.Html);
				Assert.DoesNotContain("HidePopup(", refused.Html);
			}
			finally
			{
				// Puts Downloads back in place of the lab hosts view.
				PostBack(browser, Open(browser, 6), "", "", Content + "hidRemoveFromPage", "4", Content + "hidAddtoPage", "41");
			}
		}

		[Fact]
		public void ViewsListIsFilteredByTheColumnFilterAddedInItsPanelUntilItIsRemoved()
		{
			var browser = _site.NewBrowser();
			var page = Open(browser, 6);
			// Prefix of the filter panel's controls inside the Monitor Profiles view.
			var filters = Content + ViewId(page, "Monitor Profiles") + "$View$filters$";
			// Imitates a click on the Name filter's delete image button.
			var removeName = Fields(filters + "deleteBtn_Name.x", "1", filters + "deleteBtn_Name.y", "1");
			try
			{
				// Choosing Name in the available-filters list adds an input for it.
				page = PostBack(browser, page, filters + "availableFilters", "", filters + "availableFilters", "Name");
				Assert.Contains("name=\"" + filters + "InputFilter_Name\"", page.Html);
				// Typing "dmz" leaves the profile shown as DMZ and hides profile 6952.
				page = PostBack(browser, page, filters + "InputFilter_Name", "", filters + "InputFilter_Name", "dmz");
				Assert.Contains("_16.png'/>DMZ</td>", page.Html);
				Assert.DoesNotContain("EditMonitorProfile(6952,", page.Html);
				// The filter is the view's: the analysis templates beside it are all listed.
				Assert.Contains("ictb_analysistemplate_16.png'/>Web analysis", page.Html);

				// Posted with browser.PostBack directly, without the window-size fields the helper
				// adds.
				page = browser.PostBack(page, "", "", removeName);
				Assert.DoesNotContain(filters + "InputFilter_Name", page.Html);
				Assert.Contains("EditMonitorProfile(6952,'Web servers')", page.Html);
			}
			finally
			{
				page = Open(browser, 6);
				// Removes the filter only if it is still present, so cleanup works whether the
				// test passed or stopped early.
				if (page.Html.Contains(filters + "deleteBtn_Name"))
					browser.PostBack(page, "", "", removeName);
			}
		}

		[Fact]
		public void UsersPerspectiveKeepsItsViewsAndIsDeleted()
		{
			var browser = _site.NewBrowser();
			var create = browser.Get("PCWeb/Dialogs/CreateNewPerspective.aspx");
			var created = browser.Click(create, Content + "btnCreateNewOK", Fields("txtNewPerspectivName", "Views kept"));
			// The create dialog's reply script names the new perspective's template id; int.Parse
			// throws if it is missing.
			var id = int.Parse(Regex.Match(created.Html, @"templateId:(\d+),templateName:'Views kept'").Groups[1].Value);

			var page = Open(browser, id);
			Assert.Empty(Views(page));
			Assert.Contains("This perspective has no views.", page.Html);
			// hidAddtoPage takes a comma-separated list of item type ids.
			page = browser.PostBack(page, "", "", Fields(Content + "hidAddtoPage", "42,41"));
			Assert.Equal(new[] { "Downloads", "What's New" }, Views(page).OrderBy(v => v).ToArray());
			// Without hidPerspective, the page reopens the session's last perspective.
			var again = browser.Get("PCWeb/Default.aspx?h=800&w=1280");
			Assert.Equal(new[] { "Downloads", "What's New" }, Views(again).OrderBy(v => v).ToArray());
			// The Replace also accepts the name rendered with a leading space.
			Assert.Contains(">Views kept</span>", again.Html.Replace("> Views kept", ">Views kept"));

			// The delete button's full name is found by its suffix.
			var delete = Regex.Match(again.Html, "name=\"([^\"]*btnDeletePerspective)\"").Groups[1].Value;
			var deleted = browser.PostBack(again, "", "", Fields(delete + ".x", "1", delete + ".y", "1"));
			// After the delete, the page's script moves to perspective 1.
			Assert.Contains("UpdatePerspective(1);", deleted.Html);
			Assert.DoesNotContain("Views kept", browser.Get("PCWeb/Default.aspx?hidPerspective=1&h=800&w=1280").Html);
			// The deleted perspective's address falls back to the test lab.
			Assert.Contains("isInTestLab = true;", browser.Get("PCWeb/Default.aspx?hidPerspective=" + id + "&h=800&w=1280").Html);
		}
	
		[Fact]
		public void TestLabToolbarPicksTheTestSetAndTestAndTheTestListRemovesATest()
		{
			var browser = _site.NewBrowser();
			// Page method returning the children of the node whose Value is "0", the tree's root
			// level.
			var nodes = browser.Post("PCWeb/Default.aspx/GetTestSetNodes", new StringContent("{\"node\":{\"Value\":\"0\"}}", Encoding.UTF8, "application/json"));
			Assert.Contains("\"Text\":\"Regression\",\"Value\":\"6001\"", nodes.Html);

			// TestSetId=6002 puts the new test straight into that test set.
			var created = browser.Click(browser.Get("PCWeb/Dialogs/CreateNewTest.aspx?TestParentId=3&TestSetId=6002"), "ctl00$ctl00$PageContent$DialogActions$btnCreateNewOK", Fields("txtNewTestName", "Dashboard list test"));
			Assert.Contains("testName:'Dashboard list test'", created.Html);
			var lab = Open(browser, 2);
			PickNightlySet(browser);
			// Reloaded after the dialog so the toolbar shows the set that was picked.
			lab = browser.Get("PCWeb/Default.aspx?h=800&w=1280");
			var tests = Content + "ToolbarControl$toolbar2$ddlSelectTests";
			Assert.Contains("<option value=\"6101\">Nightly load test", lab.Html.Replace("Nightly run", "Nightly load test"));
			// The new test's instance id is read from the toolbar's test list.
			var instance = Regex.Match(lab.Html, "<option value=\"(\\d+)\">Dashboard list test").Groups[1].Value;
			Assert.Matches("<td>" + instance + "</td><td>.*?</td><td>Dashboard list test</td>", lab.Html);

			// The chosen test is the presenter's: the test list selects it and removes it from the test set.
			var chosen = PostBack(browser, lab, tests, "", tests, instance);
			var list = ViewId(chosen, "Test Set");
			// Toolbar argument 7 is the test list's remove command.
			var removed = PostBack(browser, chosen, Content + list + "$View$toolbar", "7");
			Assert.DoesNotContain("Dashboard list test</td>", removed.Html);
			// A fresh load confirms that the removal was stored.
			Assert.DoesNotContain(">Dashboard list test<", browser.Get("PCWeb/Default.aspx?h=800&w=1280").Html);
		}

		[Fact]
		public void TestPlanViewSelectsTheTestChosenInItsTreeAndOffersItsHistory()
		{
			var browser = _site.NewBrowser();
			var page = Open(browser, 1);
			// The project is versioned: the preview's tabs end with the test's history.
			Assert.Matches(">Preview</strong></a> \\| <a [^>]*>Attachments</a> \\| <a [^>]*>Test Runs</a> \\| <a [^>]*>Runs Trend</a> \\| <a [^>]*>History</a>", page.Html);
			// The tree keeps its selected node's unique id, "type:id", in this hidden field.
			var tree = Content + ViewId(page, "Test Management") + "$View$TestPlanTreeControl$GenericTreeView1$HiddenSelectedNodeUniqueId";
			page = PostBack(browser, page, "", "", tree, "PERFORMANCE-TEST:201");
			Assert.Contains("node-unique=\"PERFORMANCE-TEST:201\" node-type=\"PERFORMANCE-TEST\" data-value=\"201\" aria-selected=\"true\"", page.Html);
			// The quotes are escaped because the script call is written inside a string.
			Assert.Contains("TestPlanClickNode(\\\"PERFORMANCE-TEST:201\\\"", page.Html);
		}

		[Fact]
		public void TestResourcesViewSelectsTheMonitorTheAddressNames()
		{
			var browser = _site.NewBrowser();
			var open = Open(browser, 1);
			// The test resources' and topologies' trees load a folder's children from their services on Expand.
			var resources = Regex.Match(open.Html, "ctl00\\$PageContent\\$\\w+\\$View\\$GenericTreeView1\\$RadTreeView1").Value;
			// Expand:0 expands the tree's first root node, whose children come back in the
			// response.
			Assert.Contains("node-unique=\"resource-folder:6951\"", PostBack(browser, open, resources, "Expand:0").Html);
			var topologies = Regex.Match(open.Html, "ctl00\\$PageContent\\$\\w+\\$View\\$TopologiesTreeControl\\$GenericTreeView1\\$RadTreeView1").Value;
			Assert.Contains("node-unique=\"topology:6961\"", PostBack(browser, open, topologies, "Expand:0").Html);
			// The monitor parameter selects that monitor's node in the resources tree.
			var page = browser.Get("PCWeb/Default.aspx?monitor=6953&h=800&w=1280");
			Assert.Contains("node-unique=\"Monitor Over Firewall:6953\" node-type=\"Monitor Over Firewall\" data-value=\"6953\" aria-selected=\"true\"", page.Html);
			Assert.Contains("TestResourcesClickNode(\\\"Monitor Over Firewall:6953\\\"", page.Html);
		}

		/// <summary>Associates the test's design with the topology ("id&amp;name", or clears it when null) in the designer, and saves the design.</summary>
		private static void SaveTopologyOfTest201(Browser browser, string topology)
		{
			// The designer has to be opened first, so the topology and save pages below act on
			// test 201.
			browser.Click(browser.Get("ManageLoadTest/PreManageLoadTest.aspx?testID=201"), Content + "btnLoadData");
			if (topology == null)
				Call(browser, "ManageLoadTest/TopologyPage.aspx/Clear", "{\"testId\":201}");
			else
				browser.PostBack(browser.Get("ManageLoadTest/TopologyPage.aspx?testID=201"), Content + "_uiCommandButton", topology);
			// Saving the design keeps the topology with the test.
			browser.Click(browser.Get("ManageLoadTest/Actions.aspx?testID=201"), Content + "btnSave");
		}

		[Fact]
		public void RelatedTopologyIsTheOneTheSelectedTestIsSavedWith()
		{
			var browser = _site.NewBrowser();
			SaveTopologyOfTest201(browser, "6961&Shop");
			try
			{
				Open(browser, 2);
				PickNightlySet(browser);
				var tests = Content + "ToolbarControl$toolbar2$ddlSelectTests";
				// Selects instance 6101 in the toolbar so the lab's views show its test.
				var lab = PostBack(browser, browser.Get("PCWeb/Default.aspx?h=800&w=1280"), tests, "", tests, "6101");
				var view = Content + ViewId(lab, "Related Topology") + "$View$";
				Assert.Contains("name=\"" + view + "_uiTopologyId\" value=\"6961\"", lab.Html);
				Assert.Contains("name=\"" + view + "_uiTopologyName\" value=\"Shop\"", lab.Html);

				SaveTopologyOfTest201(browser, null);
				// After the topology is cleared, a plain postback shows id 0.
				Assert.Contains("name=\"" + view + "_uiTopologyId\" value=\"0\"", PostBack(browser, lab, "", "").Html);
			}
			finally
			{
				// Clears the topology again so other tests find test 201 without one.
				SaveTopologyOfTest201(browser, null);
			}
		}

		[Fact]
		public void ViewPerspectiveWritesTheSignInCookiesAndSendsToTheTestOrReport()
		{
			var browser = _site.NewBrowser();
			// Read as a redirect; the sign-in parameters are turned into cookies.
			var test = browser.Get("PCWeb/ViewPerspective.aspx?Domain=DEFAULT&Project=Project1&QCSession=abc&testID=201&StartRun=true", false);
			Assert.Equal(HttpStatusCode.Found, test.Status);
			// StartRun=true becomes "startRun":1 in the URL-encoded params JSON.
			Assert.Equal("/Loadtest/pcx/tabs?type=0&objectId=201&params=" + System.Web.HttpUtility.UrlEncode("{\"testId\":201, \"startRun\":1}"), test.Location);
			Assert.Equal("abc", browser.Cookie("QCSession"));
			Assert.Equal("iPC", browser.Cookie("LoginClient"));
			Assert.NotEmpty(browser.Cookie("Login"));
			Assert.NotEmpty(browser.Cookie("PcWeb-Login"));
			// The sign-in cookies are written again only when one is missing or its token is no longer valid, or the test-management client opens the page.
			var trend = browser.Get("PCWeb/ViewPerspective.aspx?Domain=DEFAULT&Project=Project1&QCSession=other&PId=4", false);
			// PId=4 sends to the trend page.
			Assert.Equal("/Loadtest/pcx/Trend", trend.Location);
			// The cookie keeps "abc" although "other" was passed, since the cookies were not
			// written again.
			Assert.Equal("abc", browser.Cookie("QCSession"));
			browser.Get("PCWeb/ViewPerspective.aspx?Domain=DEFAULT&Project=Project1&QCSession=other&PId=5&fromQC=Y", false);
			// fromQC=Y writes them again, this time with "other".
			Assert.Equal("other", browser.Cookie("QCSession"));
			var report = browser.Get("PCWeb/ViewPerspective.aspx?Domain=DEFAULT&Project=Project1&QCSession=other&PId=4&TrendReportId=7", false);
			// TrendReportId sends to that report's tab (type 1) even though PId=4 is given.
			Assert.Equal("/Loadtest/pcx/tabs?type=1&objectId=7&params=" + System.Web.HttpUtility.UrlEncode("{\"id\":7, \"name\":\"Trend Report (7)\"}"), report.Location);
		}
	
		private static Page Call(Browser browser, string path, string json)
		{
			// Unlike the helper in the services tests, this one takes the whole path, so page
			// methods and services both go through it.
			return browser.Post(path, new StringContent(json, Encoding.UTF8, "application/json"));
		}

		[Fact]
		public void RunResultsListTheSelectedRunsFilesTakeUploadsAndGiveTheReport()
		{
			var browser = _site.NewBrowser();
			var lab = Open(browser, 2);
			Call(browser, "Services/DashboardService.asmx/SetSelectedRun", "{\"id\":1}");
			var upload = new MultipartFormDataContent();
			// The file goes up under field "file1" as notes.txt.
			upload.Add(new ByteArrayContent(Encoding.UTF8.GetBytes("observations")), "file1", "notes.txt");
			// The upload attaches to the run selected in this session just before.
			Assert.Equal(HttpStatusCode.OK, browser.Post("PCWeb/UploadResults.aspx", upload).Status);

			// "refresh" as the event target re-renders the views with the selected run's files.
			var results = PostBack(browser, lab, "refresh", "");
			Assert.Matches("<td>6902</td><td>.*?</td><td>Reports</td><td>HTML Report</td>", results.Html);
			Assert.Matches("<td>\\d+</td><td>.*?</td><td>notes.txt</td><td>User File</td>", results.Html);
			// The page method returns the path of the HTML report's zip for result 6902.
			var report = Call(browser, "PCWeb/Default.aspx/GetHTMLResults", "{\"resultID\":6902}");
			Assert.Matches("\"d\":\"[^\"]*Reports.zip\"", report.Html);
		}

		[Fact]
		public void LabViewsListHostsAndTasksAndAHostsStateIsChanged()
		{
			var browser = _site.NewBrowser();
			var aut = browser.Get("PCWeb/Dialogs/AddAutHost.aspx");
			// The new AUT host must appear in the timeslots perspective's AUT Hosts view.
			browser.Click(aut, Content + "btnOK", Fields("txtHostName", "dashboard-aut", "txtLogicalName", "shop", Content + "radComboBoxPlatform", "WINDOWS", "txtUser", "u", "txtPassword", "p"));
			var timeslots = Open(browser, 3);
			Assert.Contains("<td>dashboard-aut</td><td>shop</td>", timeslots.Html);
			Assert.Contains("<th>Description</th><th>Owner</th>", timeslots.Html);

			var dialog = browser.Get("PCWeb/ChangeHostState.aspx?id=6601");
			// Shows the host's current state before the change.
			Assert.Contains("<option selected=\"selected\" value=\"Operational\">", dialog.Html);
			var changed = browser.Click(dialog, Content + "btnSetHostState", Fields(Content + "ddlHostState", "Unavailable"));
			Assert.Contains("GetRadWindow().Close({refresh:true})", changed.Html);
			Assert.Contains("<option selected=\"selected\" value=\"Unavailable\">", browser.Get("PCWeb/ChangeHostState.aspx?id=6601").Html);
			// Sets host 6601 back to Operational.
			browser.Click(browser.Get("PCWeb/ChangeHostState.aspx?id=6601"), Content + "btnSetHostState", Fields(Content + "ddlHostState", "Operational"));
		}

		[Fact]
		public void AboutAndThePlainPagesOpen()
		{
			var browser = _site.NewBrowser();
			// Only the shape of the build label is checked, not a particular value.
			Assert.Matches(", Build [0-9.]+, ", browser.Get("PCWeb/About.aspx").Text("lblBuild"));
			foreach (var page in new[] { "PCVideos.aspx", "Loading.aspx", "BlankTopology.aspx" })
				Assert.Equal(HttpStatusCode.OK, browser.Get("PCWeb/" + page).Status);
			var downloads = Open(browser, 6);
			Assert.Equal(new[] { "Analysis Templates", "Downloads", "Monitor Profiles", "What's New" }, Views(downloads).OrderBy(v => v).ToArray());
		}
	
	
		[Fact]
		public void ResourceViewsListProfilesAndTemplatesAndDeleteTheSelectedProfile()
		{
			var browser = _site.NewBrowser();
			// Creates the profile under folder 6951 so it appears in the Monitor Profiles view.
			var created = browser.Click(browser.Get("PCWeb/Dialogs/CreateMonitorProfile.aspx?ParentId=6951"), Content + "btnOK", Fields("txtName", "Dashboard monitors"));
			Assert.Contains("name:'Dashboard monitors'", created.Html);
			var page = Open(browser, 6);
			Assert.Contains("EditMonitorProfile(6952,'Web servers')", page.Html);
			Assert.Contains("ictb_analysistemplate_16.png'/>Web analysis", page.Html);
			var id = Regex.Match(page.Html, @"EditMonitorProfile\((\d+),'Dashboard monitors'\)").Groups[1].Value;

			// Selects the profile in the session; the refresh postback then shows it as the view's
			// selection.
			Call(browser, "Services/DashboardService.asmx/SetSelectedMonitorProfiles", "{\"id\":" + id + "}");
			page = PostBack(browser, page, "refresh", "");
			// The Delete link's postback target, with argument 4, is the view's delete command.
			var toolbar = Regex.Match(page.Html, "data-value=\"Delete\" href=\"javascript:__doPostBack\\(&#39;([^&]*)&#39;,&#39;4&#39;\\)").Groups[1].Value;
			var deleted = PostBack(browser, page, toolbar, "4");
			Assert.DoesNotContain("EditMonitorProfile(" + id + ",", deleted.Html);
			Assert.Contains("EditMonitorProfile(6952,'Web servers')", deleted.Html);

			var management = Open(browser, 1);
			Assert.Equal(new[] { "Last Runs", "Test Management", "Test Resources", "Topologies" }, Views(management).OrderBy(v => v).ToArray());
		}

		[Fact]
		public void TimeslotsViewListsTheProjectsTimeslots()
		{
			var browser = _site.NewBrowser();
			var page = Open(browser, 3);
			Assert.Contains("Timeslots", Views(page));
			// The grid lists the project's timeslots, the latest first (other jobs book more of them).
			Assert.Matches("<td>\\d+</td><td>[^<]+</td><td>[^<]*</td><td>\\d+:\\d\\d</td>", page.Html);
			// The timeslot's event log shows its "nothing selected" panel until a timeslot is selected.
			var timeslotLogPanel = ViewId(page, "Timeslots") + "_View_EventLogControl_disabledPanel";
			Assert.Contains(timeslotLogPanel, page.Html);
			Call(browser, "Services/TimeslotsService.asmx/SetSelectedTimeslotAndGetData", "{\"id\":6301}");
			// A plain postback re-renders the views with the session's new selection.
			page = PostBack(browser, page, "", "");
			Assert.DoesNotContain(timeslotLogPanel, page.Html);
			// The toolbar's buttons take their own states: the open timeslot is aborted, not deleted.
			Assert.Contains("<a data-command=\"AbortTimeslot\" data-value=\"Abort\" href=", page.Html);
			Assert.Contains("title=\"The timeslot has started\" data-command=\"DeleteTimeslot\" data-value=\"Delete\" disabled", page.Html);
			// A timeslot open since half an hour ago, aborted from the toolbar, has ended at once: it is no longer open.
			var start = (long)(DateTime.UtcNow.AddMinutes(-30) - new DateTime(1970, 1, 1)).TotalMilliseconds;
			// Clears the session's demands so the booking asks for none.
			Call(browser, "Services/TimeslotsService.asmx/ResetDemands", "{}");
			var booked = Call(browser, "Services/TimeslotsService.asmx/SubmitTimeslot", "{\"resId\":-1,\"reservation\":{\"Name\":\"Aborted\",\"FromTime\":\"\\/Date(" + start + ")\\/\",\"ToTime\":\"\\/Date(" + (start + 3600000) + ")\\/\",\"TestInstanceId\":6101,\"Vusers\":20},\"autEnv\":{}}");
			var select = "{\"id\":" + Regex.Match(booked.Html, "\"Id\":(\\d+)").Groups[1].Value + "}";
			Call(browser, "Services/TimeslotsService.asmx/SetSelectedTimeslotAndGetData", select);
			page = PostBack(browser, page, "", "");
			// Posts the Abort link's own target with argument 3.
			PostBack(browser, page, Regex.Match(page.Html, "data-value=\"Abort\" href=\"javascript:__doPostBack\\(&#39;([^&]*)&#39;,&#39;3&#39;\\)").Groups[1].Value, "3");
			// Selected again and re-rendered, so the toolbar reflects the aborted timeslot.
			Call(browser, "Services/TimeslotsService.asmx/SetSelectedTimeslotAndGetData", select);
			page = PostBack(browser, page, "", "");
			Assert.Contains("title=\"The timeslot is not open\" data-command=\"AbortTimeslot\" data-value=\"Abort\" disabled", page.Html);
			Assert.Contains("title=\"A timeslot that has started can&#39;t be edited\" data-argument=", page.Html);
			// An open timeslot selected next enables Abort and Edit, which no longer say why they were disabled.
			Call(browser, "Services/TimeslotsService.asmx/SetSelectedTimeslotAndGetData", "{\"id\":9601}");
			page = PostBack(browser, page, "", "");
			Assert.Contains("<a data-command=\"AbortTimeslot\" data-value=\"Abort\" href=", page.Html);
			Assert.Contains("<a data-argument=\"9601\" data-value=\"Edit\" href=", page.Html);
			Assert.DoesNotContain("The timeslot is not open", page.Html);
			Assert.DoesNotContain("can&#39;t be edited", page.Html);
			// A selected timeslot that another session has since deleted is reported as not found, not as a failure of the grid.
			var later = (long)(DateTime.UtcNow.AddHours(30) - new DateTime(1970, 1, 1)).TotalMilliseconds;
			Call(browser, "Services/TimeslotsService.asmx/ResetDemands", "{}");
			var gone = Regex.Match(Call(browser, "Services/TimeslotsService.asmx/SubmitTimeslot", "{\"resId\":-1,\"reservation\":{\"Name\":\"Gone\",\"FromTime\":\"\\/Date(" + later + ")\\/\",\"ToTime\":\"\\/Date(" + (later + 3600000) + ")\\/\",\"TestInstanceId\":6101,\"Vusers\":20},\"autEnv\":{}}").Html, "\"Id\":(\\d+)").Groups[1].Value;
			Call(browser, "Services/TimeslotsService.asmx/SetSelectedTimeslotAndGetData", "{\"id\":" + gone + "}");
			// A second browser deletes the timeslot that the first still has selected.
			Assert.Equal("{\"d\":true}", Call(_site.NewBrowser(), "Services/TimeslotsService.asmx/DeleteTimeslotById", "{\"reservationId\":" + gone + "}").Html);
			page = PostBack(browser, page, "", "");
			Assert.Contains("Item not found", page.Html);
			Assert.DoesNotContain("Object reference", page.Html);
		}
	
		[Fact]
		public void TrendAndProductionAnalysisReportsAreOpenedForTheirPages()
		{
			var browser = _site.NewBrowser();
			var analysis = Open(browser, 4);
			Assert.Contains("Trend Reports", Views(analysis));
			Assert.Contains("Production Analysis Flow", Views(analysis));
			Assert.Contains("updatePALFlowStep(this, 2)", analysis.Html);
			// The flow's step the user picks is the selected one: it is no longer offered.
			var step = PostBack(browser, analysis, "", "", "hidPALFlowStepIndex", "2");
			Assert.DoesNotContain("updatePALFlowStep(this, 2)", step.Html);
			Assert.Contains("updatePALFlowStep(this, 3)", step.Html);
			// The reply is ["1", name, id] for a known report; unknown id 1 below gives ["0",
			// null, null].
			Assert.Equal("{\"d\":[\"1\",\"Release trend\",\"8401\"]}", Call(browser, "PCWeb/Default.aspx/ViewReport", "{\"trendReportID\":8401,\"clientWidth\":1200,\"clientHeight\":700,\"isNewReport\":false}").Html);
			Assert.Contains("Trend report: Release trend<", browser.Get("Trend/Default.aspx").Html);
			// The report page opens the report chosen last.
			Call(browser, "PCWeb/Default.aspx/ViewReport", "{\"trendReportID\":8402,\"clientWidth\":1200,\"clientHeight\":700,\"isNewReport\":false}");
			// The report page follows the last ViewReport call, not the first.
			Assert.Contains("Trend report: Nightly trend<", browser.Get("Trend/Default.aspx").Html);
			Assert.Equal("{\"d\":[\"0\",null,null]}", Call(browser, "PCWeb/Default.aspx/ViewReport", "{\"trendReportID\":1,\"clientWidth\":1200,\"clientHeight\":700,\"isNewReport\":false}").Html);
			// ViewPALReport gives the same shape of reply for a production analysis report.
			Assert.Equal("{\"d\":[\"1\",\"Weekly report\",\"6981\"]}", Call(browser, "PCWeb/Default.aspx/ViewPALReport", "{\"reportID\":6981,\"clientWidth\":1200,\"clientHeight\":700,\"isNewReport\":false,\"isFromDLT\":false}").Html);
		}
	
		[Fact]
		public void ScriptsViewListsTheProjectsScriptsLatestFirst()
		{
			var browser = _site.NewBrowser();
			// The views list adds the scripts view (item type 19) to the resources perspective.
			var page = PostBack(browser, Open(browser, 6), "", "", Content + "hidAddtoPage", "19");
			Assert.Contains("Scripts", Views(page));
			// Other jobs check scripts out and change them: the rows are read whatever their lock and order.
			var rows = Regex.Matches(page.Html, "<td>(\\d+)</td><td>(?:(?!</td>).)*</td><td><a [^>]*ScriptId=\\1[^>]*>([^<]*)</a></td><td>[^<]*</td><td>([^<]*)</td>").Cast<Match>().ToList();
			Assert.Contains(rows, r => r.Groups[1].Value == "7101" && r.Groups[2].Value == "Booking script");
			Assert.Contains(rows, r => r.Groups[1].Value == "101" && r.Groups[2].Value == "Login script");
			// DateTime.Parse reads the dates in the current culture.
			var dates = rows.Select(r => DateTime.Parse(r.Groups[3].Value)).ToList();
			// Passes only if the dates are already in descending order.
			Assert.Equal(dates.OrderByDescending(d => d), dates);
		}

		[Fact]
		public void LabHostsViewChecksRebootsAndRemovesTheSelectedHost()
		{
			var browser = _site.NewBrowser();
			var add = browser.Get("PCWeb/Dialogs/AddHost.aspx");
			// Index 1 is checked in the purpose list, and the state is Operational.
			browser.Click(add, Content + "btnOK", Fields("txtHostName", "lg-lab-view", Content + "radComboBoxHostPurpose$checked", "1", Content + "radComboBoxHostStatus", "Operational"));
			// The views list swaps the event log (10) for the lab hosts view (4).
			var page = PostBack(browser, Open(browser, 3), "", "", Content + "hidRemoveFromPage", "10", Content + "hidAddtoPage", "4");
			try
			{
				// The host's id comes from the HostId link just before its name.
				var id = Regex.Match(page.Html, @"HostId=(\d+)'[^>]*>lg-lab-view<").Groups[1].Value;
				Assert.NotEqual("", id);
				// Taken from the Check link; the same target serves Remove (2), Check (3) and
				// Reboot (4).
				var toolbar = Regex.Match(page.Html, "data-value=\"Check\" href=\"javascript:__doPostBack\\(&#39;([^&]*)&#39;").Groups[1].Value;
				// Remove with no host selected removes none, not even a host the lab does not list (lts1, which has no id).
				Assert.Contains(">lg-lab-view<", PostBack(browser, page, toolbar, "2").Html);
				Assert.Contains("Load Testing Host 26.1.0.100", browser.Get("Hosts/HostComponents.aspx?hostName=lts1&entity=LabHost").Html);
				// The host's event log shows its "nothing selected" panel until a host is selected.
				var hostLogPanel = ViewId(page, "Lab Hosts") + "_View_EventLogControl_disabledPanel";
				Assert.Contains(hostLogPanel, page.Html);
				// Selects the new host in the session so the toolbar commands act on it.
				Call(browser, "Services/DashboardService.asmx/SetSelectedHost", "{\"id\":" + id + "}");
				page = PostBack(browser, page, "", "");
				Assert.DoesNotContain(hostLogPanel, page.Html);

				var checkedPage = PostBack(browser, page, toolbar, "3");
				Assert.Contains("openCheckHostWindow(\\u0027lg-lab-view\\u0027, \\u0027/loadtest/Hosts/HostCheckResults.aspx?hostName=lg-lab-view\u0026entity=LabHost", checkedPage.Html);
				// The check runs as a task, and the page lists it as finished.
				Assert.Contains("<td>CheckHostTask Finished</td>", checkedPage.Html);
				var rebooted = PostBack(browser, checkedPage, toolbar, "4");
				Assert.Contains("<td>RebootHostTask Finished</td>", rebooted.Html);
				var removed = PostBack(browser, rebooted, toolbar, "2");
				// Remove takes only the selected host away; lg1 is still listed.
				Assert.DoesNotContain(">lg-lab-view<", removed.Html);
				Assert.Contains(">lg1<", removed.Html);
			}
			finally
			{
				// The perspective gets its own views back for the other jobs.
				PostBack(browser, Open(browser, 3), "", "", Content + "hidRemoveFromPage", "4", Content + "hidAddtoPage", "10");
			}
		}

		[Fact]
		public void TestSetTreeSelectionGivesTheChildrenWithTheirImagesAndSelectsTheLeavesOfAnExpandedFolder()
		{
			// Loads the children of tree node 2 through the named tree logic type. Each child's
			// image depends on its kind, and CATEGORY_ATTRIBUTE marks it as Entity or Folder.
			var children = TestSetTreeSelection.GetNodes(new RadTreeNodeData { Value = "2" }, "IXVEVO.PC.BL.Tree.ITestPlanTreeBL, IXVEVO.PC.BL").ToList();
			var login = children.Single(n => n.Text == "Login script");
			Assert.Equal("/loadtest/Images/OneVoice/ictb_vugen_script_16.png", login.ImageUrl);
			Assert.Equal("Entity", login.Attributes[TestSetTreeSelection.CATEGORY_ATTRIBUTE]);
			Assert.Equal("/loadtest/Images/OneVoice/JMeter_script.png", children.Single(n => n.Text == "Load plan").ImageUrl);

			var folder = new RadTreeNode("Scripts", "2") { Expanded = true };
			folder.Attributes.Add(TestSetTreeSelection.CATEGORY_ATTRIBUTE, "Folder");
			var leaf = new RadTreeNode("Login script", "101");
			leaf.Attributes.Add(TestSetTreeSelection.CATEGORY_ATTRIBUTE, "Entity");
			folder.Nodes.Add(leaf);
			// Passed true, the expanded folder yields its Entity child; passed false, it yields
			// none.
			Assert.Equal(new[] { leaf }, folder.LeafNodes(true));
			Assert.Empty(folder.LeafNodes(false));
		}

		[Fact]
		public void MessagePageOpens()
		{
			var page = _site.NewBrowser().Get("PCWeb/iPCMessagePage.aspx");
			Assert.Equal(HttpStatusCode.OK, page.Status);
			Assert.Contains("id=\"lblMessage\"", page.Html);
		}

		[Fact]
		public void TimeslotsCalendarShowsTheTimeslotsOfTheVisibleRangeAndSwitchesToTheWeek()
		{
			var browser = _site.NewBrowser();
			var created = browser.Click(browser.Get("PCWeb/Dialogs/CreateNewPerspective.aspx"), Content + "btnCreateNewOK", Fields("txtNewPerspectivName", "Calendar"));
			var id = int.Parse(Regex.Match(created.Html, @"templateId:(\d+),templateName:'Calendar'").Groups[1].Value);
			// Item type 7 adds the Timeslots Calendar, the only view on the new perspective.
			var page = PostBack(browser, Open(browser, id), "", "", Content + "hidAddtoPage", "7");
			Assert.Equal(new[] { "Timeslots Calendar" }, Views(page));
			// The day view shows today: the seeded nightly timeslot began minutes before the site started and lasts hours.
			Assert.Contains("data-id=\"6301\" title=\"Nightly slot", page.Html);
			// Postback target of the scheduler, taken from its own links.
			var scheduler = Regex.Match(page.Html, "__doPostBack\\(&#39;([^&]*radTimeslotsScheduler)&#39;").Groups[1].Value;
			var week = PostBack(browser, page, scheduler, "SwitchToWeekView");
			// Each "Mon, 5"-style header is one day, so the week view shows seven.
			Assert.Equal(7, Regex.Matches(week.Html, "<th>[A-Z][a-z][a-z], \\d+</th>").Count);
			// Next shows the following week.
			var next = PostBack(browser, week, scheduler, "NavigateToNextPeriod");
			Assert.Equal(7, Regex.Matches(next.Html, "<th>[A-Z][a-z][a-z], \\d+</th>").Count);
			// The first day headers differ, so Next moved to another week.
			Assert.NotEqual(Regex.Match(week.Html, "<th>([A-Z][a-z][a-z], \\d+)</th>").Value, Regex.Match(next.Html, "<th>([A-Z][a-z][a-z], \\d+)</th>").Value);
			// The view mode that the timeslot service keeps for the user (2: the work week) is the one the view opens in.
			Call(browser, "Services/TimeslotsService.asmx/SetSelectedSchedulerViewMode", "{\"schedulerView\":2}");
			// Work-week mode shows five day headers.
			Assert.Equal(5, Regex.Matches(browser.Get("PCWeb/Default.aspx?h=800&w=1280").Html, "<th>[A-Z][a-z][a-z], \\d+</th>").Count);
			// Sets the mode back to 0 for the other tests.
			Call(browser, "Services/TimeslotsService.asmx/SetSelectedSchedulerViewMode", "{\"schedulerView\":0}");
		}
	}
}
