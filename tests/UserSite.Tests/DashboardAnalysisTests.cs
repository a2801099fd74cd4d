/*
 * Drives the site's pages over HTTP with a browser from the shared SiteFixture and asserts on the
 * returned HTML, mostly with regular expressions. Every test starts from a new browser. The
 * helpers find control UniqueIDs in the markup, map a row id to its grid item index, and create
 * folders or reports. Each PostBack or Click returns the next page, and the test continues from
 * that page. Changes to the shared report and data set are undone, or made only inside folders the
 * test creates.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace UserSite.Tests
{
	/// <summary>
	/// The dashboard's production-analysis views (Analysis perspective: reports, data sets, flow, home screen),
	/// the report's select-data window, the test designer's report link and the mapping import.
	/// Report 6981 (data set 6971) is shared, so the tests that change the trees work on folders they create.
	/// </summary>
	[Collection("site")]
	public class DashboardAnalysisTests
	{
		/// <summary>
		/// Name prefix of controls inside the page content; for example, Content + "btnCreate"
		/// posts as "ctl00$PageContent$btnCreate".
		/// </summary>
		private const string Content = "ctl00$PageContent$";
		private readonly SiteFixture _site;

		public DashboardAnalysisTests(SiteFixture site)
		{
			_site = site;
		}

		/// <summary>
		/// Reads the arguments as alternating name and value, so Fields("a", "1", "b", "2") gives
		/// a=1 and b=2. A repeated name keeps its last value, and an odd count throws at pairs[i +
		/// 1].
		/// </summary>
		private static Dictionary<string, string> Fields(params string[] pairs)
		{
			var fields = new Dictionary<string, string>();
			for (var i = 0; i < pairs.Length; i += 2)
				fields[pairs[i]] = pairs[i + 1];
			return fields;
		}

		/// <summary>The start page's post of the Analysis perspective.</summary>
		private static Page OpenAnalysis(Browser browser)
		{
			return browser.Post("PCWeb/Default.aspx", new FormUrlEncodedContent(Fields("hidPerspective", "4")));
		}

		/// <summary>The UniqueID of the view's control whose id ends the name (e.g. "PALReportsTree$treeGrid").</summary>
		private static string Uid(Page page, string suffix)
		{
			// The lazy match stops at the first "$" + suffix that is followed by "$", so a field
			// named "...$PALReportsTree$treeGrid$rows" yields the grid's own UniqueID. The assert
			// message names the suffix that was not found.
			var m = Regex.Match(page.Html, "name=\"(ctl00\\$PageContent\\$[^\"]*?\\$" + Regex.Escape(suffix) + ")\\$");
			Assert.True(m.Success, suffix);
			return m.Groups[1].Value;
		}

		private static string MenuUid(Page page, string suffix)
		{
			// Menus post back through script and have no form field of their own, so their
			// UniqueID is read from the HTML-encoded __doPostBack('…') call, where quotes appear
			// as &#39;.
			var m = Regex.Match(page.Html, "__doPostBack\\(&#39;(ctl00\\$PageContent\\$[^&]*?\\$" + Regex.Escape(suffix) + ")&#39;");
			Assert.True(m.Success, suffix);
			return m.Groups[1].Value;
		}

		/// <summary>The grid's item index of the row with the id; -1 when no row has it.</summary>
		private static int Row(Page page, string grid, string id)
		{
			// Finds the row's selection checkbox, skips cells without leaving the row (the
			// lookahead stops at </tr>), and needs a later cell that holds exactly the id. The
			// returned index is the checkbox value. The id is not escaped, which works because the
			// callers pass digits.
			var m = Regex.Match(page.Html, Regex.Escape(grid) + "\\$selected\" value=\"(\\d+)\"[^>]*></td><td>(?:(?!</tr>).)*?</td><td>" + id + "</td>", RegexOptions.Singleline);
			return m.Success ? int.Parse(m.Groups[1].Value) : -1;
		}

		/// <summary>Adds a folder through the folder menu and names it in the grid's edit row; its id.</summary>
		private static string NewFolder(Browser browser, ref Page page, string tree, string name)
		{
			// The grid UID is taken before the postback and then reused on each later page.
			var grid = Uid(page, tree + "$treeGrid");
			// Item "0" of the tree's folder menu must open an edit row with a txtNewName field;
			// the assert below fails if it does not.
			page = browser.PostBack(page, MenuUid(page, tree + "$menuFolder"), "0");
			var edit = Regex.Match(page.Html, "name=\"([^\"]*" + Regex.Escape(tree) + "\\$treeGrid[^\"]*\\$)txtNewName\"");
			Assert.True(edit.Success);
			// The new row is the one rendered with its checkbox checked, and its value is the id
			// that the Update command needs.
			var id = Regex.Match(page.Html, "checkbox\" name=\"" + Regex.Escape(grid) + "\\$selected\" value=\"(\\d+)\" checked").Groups[1].Value;
			page = browser.PostBack(page, grid, "Update:" + id, Fields(edit.Groups[1].Value + "txtNewName", name, edit.Groups[1].Value + "txtNewDescription", ""));
			// The id is read again from the row that now shows the name. If two rows carry the
			// same name, the first one wins.
			var m = Regex.Match(page.Html, "&nbsp;" + Regex.Escape(name) + "</td><td>(\\d+)</td>");
			Assert.True(m.Success, name);
			return m.Groups[1].Value;
		}

		[Fact]
		public void ReportsViewAddsRenamesMovesAndDeletesFolders()
		{
			var browser = _site.NewBrowser();
			var page = OpenAnalysis(browser);
			Assert.Contains("viewPALReportID(6981)", page.Html);
			var first = NewFolder(browser, ref page, "PALReportsTree", "Quarterly");
			var second = NewFolder(browser, ref page, "PALReportsTree", "Archive");
			var grid = Uid(page, "PALReportsTree$treeGrid");
			// The new folder goes into the selected one: Archive in Quarterly.
			Assert.Equal(Row(page, grid, first) + 1, Row(page, grid, second));

			// Dropping Archive on the row of folder 1000 must take it out of Quarterly and place
			// it above it.
			page = browser.PostBack(page, grid, "RowDrop:" + Row(page, grid, second) + ":" + Row(page, grid, "1000"));
			Assert.True(Row(page, grid, second) < Row(page, grid, first));
			// Dropping Quarterly on Archive must nest it there, directly below.
			page = browser.PostBack(page, grid, "RowDrop:" + Row(page, grid, first) + ":" + Row(page, grid, second));
			Assert.Equal(Row(page, grid, second) + 1, Row(page, grid, first));

			page = browser.PostBack(page, grid, "Select:" + Row(page, grid, second));
			// Only Archive is selected, yet both folders must disappear while report 6981 stays.
			// This shows that Quarterly, nested inside Archive, is acted on with it.
			page = browser.PostBack(page, MenuUid(page, "View$toolbar"), "4");
			// Single quotes are replaced by &#39; so the check passes whether the script's quotes
			// come out encoded or not.
			Assert.Contains("removeTabByName(&#39;Archive", page.Html.Replace("'", "&#39;"));
			Assert.Equal(-1, Row(page, grid, first));
			Assert.Equal(-1, Row(page, grid, second));
			Assert.NotEqual(-1, Row(page, grid, "6981"));
		}

		[Fact]
		public void DataSetsViewHomeScreenTreeAndItsNodeService()
		{
			var browser = _site.NewBrowser();
			var page = OpenAnalysis(browser);
			Assert.Contains("Production week 1</a></td><td>6971</td>", page.Html);
			Assert.Contains("Production Analysis Home", page.Html);

			var folder = NewFolder(browser, ref page, "PALDataSetsTree", "Staging");
			// The node service lists the children of folder 1000, which must include the shared
			// data set and the folder just made.
			var nodes = browser.Post("Services/PALDatasetsService.asmx/LoadPALDatasetsNodes", new StringContent("{\"node\":{\"Value\":\"1000\",\"Attributes\":{\"node-unique\":\"DatasetFolder:1000\"}},\"context\":{}}", Encoding.UTF8, "application/json"));
			Assert.Contains("Production week 1", nodes.Html);
			Assert.Contains("\"Value\":\"" + folder + "\"", nodes.Html);
			// A data set cut and pasted into the folder is given there at once, before the tree is drawn again.
			var cutPaste = "{\"selectedNodeIdToCopy\":6971,\"nodeToPasteParentId\":{0},\"nodeType\":\"True\"}";
			Assert.Contains("{\"d\":0}", browser.Post("Services/DashboardService.asmx/PalTreeCutPaste", new StringContent(cutPaste.Replace("{0}", folder), Encoding.UTF8, "application/json")).Html);
			var moved = browser.Post("Services/PALDatasetsService.asmx/LoadPALDatasetsNodes", new StringContent("{\"node\":{\"Value\":\"" + folder + "\",\"Attributes\":{\"node-unique\":\"DatasetFolder:" + folder + "\"}},\"context\":{}}", Encoding.UTF8, "application/json"));
			Assert.Contains("Production week 1", moved.Html);
			// Pastes data set 6971 back into folder 1000 so that other tests find it where they
			// expect it.
			browser.Post("Services/DashboardService.asmx/PalTreeCutPaste", new StringContent(cutPaste.Replace("{0}", "1000"), Encoding.UTF8, "application/json"));

			var grid = Uid(page, "PALDataSetsTree$treeGrid");
			page = browser.PostBack(page, grid, "Select:" + Row(page, grid, folder));
			page = browser.PostBack(page, MenuUid(page, "View$toolbar"), "4");
			Assert.Equal(-1, Row(page, grid, folder));
			browser.PostBack(page, "");
			// The folder must also be gone from the node service's listing, not just from the
			// grid.
			Assert.DoesNotContain("\"Value\":\"" + folder + "\"", browser.Post("Services/PALDatasetsService.asmx/LoadPALDatasetsNodes", new StringContent("{\"node\":{\"Value\":\"1000\",\"Attributes\":{\"node-unique\":\"DatasetFolder:1000\"}},\"context\":{}}", Encoding.UTF8, "application/json")).Html);
		}

		[Fact]
		public void FlowViewFollowsTheChosenStep()
		{
			var browser = _site.NewBrowser();
			var page = OpenAnalysis(browser);
			Assert.Contains("follow the steps above", page.Html);
			Assert.Contains("updatePALFlowStep(this, 2)", page.Html);
			// Posts only the hidden step index. Afterwards the intro text and step 2's handler
			// disappear and step 0's handler appears.
			page = browser.PostBack(page, "", "", Fields("hidPALFlowStepIndex", "2"));
			Assert.DoesNotContain("follow the steps above", page.Html);
			Assert.DoesNotContain("updatePALFlowStep(this, 2)", page.Html);
			Assert.Contains("updatePALFlowStep(this, 0)", page.Html);
		}

		[Fact]
		public void ViewPALReportOpensTheReport()
		{
			var browser = _site.NewBrowser();
			OpenAnalysis(browser);
			var result = browser.Post("PCWeb/Default.aspx/ViewPALReport", new StringContent("{\"reportID\":6981,\"clientWidth\":1200,\"clientHeight\":800,\"isNewReport\":false,\"isFromDLT\":false}", Encoding.UTF8, "application/json"));
			Assert.Contains("[\"1\",\"Weekly report\",\"6981\"]", result.Html);
		}

		/// <summary>A new report of the application 6991 made while data set 6971 is selected, with or without it; its id.</summary>
		private static string NewReport(Browser browser, string name, bool withDataSet)
		{
			// Selects data set 6971 first; WithDS=1 then asks the create page to attach it.
			browser.Post("Services/DashboardService.asmx/SetPALDataSetReport", new StringContent("{\"id\":6971}", Encoding.UTF8, "application/json"));
			var page = browser.Get("PAL/CreateNewReport.aspx" + (withDataSet ? "?WithDS=1" : ""));
			var created = browser.Click(page, Content + "btnCreate", Fields("txtReportName", name, Content + "RadComboBoxApplication", "6991"));
			// A failed match gives "", which the next assert rejects.
			var id = Regex.Match(created.Html, @"Close\(\{ 'ReportId': (\d+) \}\)").Groups[1].Value;
			Assert.NotEqual("", id);
			return id;
		}

		[Fact]
		public void SelectDataAddsTheChosenDataSetOnce()
		{
			var browser = _site.NewBrowser();
			var id = NewReport(browser, "Select data report", false);
			var page = browser.Get("PAL/SelectData.aspx?ReportId=" + id);
			// This page's controls have no ctl00$PageContent$ prefix, so Uid's pattern would not
			// match here.
			var grid = Regex.Match(page.Html, "name=\"(PALDataSetsTree\\$treeGrid)\\$rows\"").Groups[1].Value;
			page = browser.PostBack(page, grid, "Select:" + Row(page, grid, "1000"));
			// Selecting the folder row instead of a data set must be refused with a message.
			Assert.Equal("Choose a data set or a run to add to the report.", browser.Click(page, "btnOK").Text("lblMessage"));
			page = browser.PostBack(page, grid, "Select:" + Row(page, grid, "6971"));
			Assert.Contains("closeSelectDataWindow(1);", browser.Click(page, "btnOK").Html);

			page = browser.Get("PAL/SelectData.aspx?ReportId=" + id);
			// After one add, folder 1000 is still offered but data set 6971 no longer is, so the
			// same data set cannot be added twice.
			Assert.Contains("Data Sets</td><td>1000</td>", page.Html);
			Assert.DoesNotContain("Production week 1", page.Html);
		}

		[Fact]
		public void ImportMappingMatchesDataSetsOfTheChosenReport()
		{
			var browser = _site.NewBrowser();
			var id = NewReport(browser, "Import mapping report", true);
			var page = browser.Get("PAL/Dialogs/ImportMapping.aspx?currentReport=" + id);
			Assert.Contains("Weekly report", page.Html);
			// -1 stands for no report chosen.
			Assert.Contains("Choose the report to import from.", browser.Click(page, Content + "btnOK", Fields(Content + "HidSelectedReportID", "-1")).Html);
			// Choosing the new report itself as the source must be refused.
			Assert.Contains("A report cannot import from itself", browser.PostBack(page, "", "", Fields(Content + "HidSelectedReportID", id, Content + "HidTridClicked", "1")).Html);

			page = browser.PostBack(page, "", "", Fields(Content + "HidSelectedReportID", "6981", Content + "HidTridClicked", "1"));
			Assert.Matches(@"from report 6981 \(\d+ mappings\)", page.Html);
			Assert.DoesNotContain("A report cannot import from itself", page.Html);
			// After picking report 6981, its data set 8201 must be offered as an option in the
			// import list.
			Assert.Matches("<option value=\"8201\"[^>]*>8201 - Production week 1", page.Html);
			Assert.Contains("Match at least two data sets.", browser.Click(page, Content + "btnOK", Fields("cboImported", "8201")).Html);
		}

		[Fact]
		public void WorkloadViewShowsTheChosenReportsProductionWorkload()
		{
			var browser = _site.NewBrowser();
			var dialog = browser.Get("ManageLoadTest/PALReportSelectionDialog.aspx?testID=7001");
			Assert.Contains("Weekly report", dialog.Html);
			// OK stays disabled until a report is posted in the hidden tree fields.
			Assert.Contains("disabled", Regex.Match(dialog.Html, "<input[^>]*btnOK[^>]*>").Value);
			dialog = browser.PostBack(dialog, "", "", Fields(Content + "hidTreeSelectedReport", "6981", Content + "hidTreeSelectedReportName", "Weekly report"));
			Assert.DoesNotContain("disabled", Regex.Match(dialog.Html, "<input[^>]*btnOK[^>]*>").Value);

			var view = browser.Get("ManageLoadTest/PALWorkloadView.aspx?testID=7001");
			Assert.Contains("showSelectReportDialog()", view.Html);
			view = browser.PostBack(view, Content + "toolbar", "0", Fields(Content + "HidSelectedReportID", "6981"));
			Assert.Contains("% of the hits", view.Html);
			// A fresh GET still shows the workload, so the choice was stored rather than kept only
			// in the postback.
			Assert.Contains("% of the hits", browser.Get("ManageLoadTest/PALWorkloadView.aspx?testID=7001").Html);
		}
	}
}
