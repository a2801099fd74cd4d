/*
 * Drives the site's script services and the trees' page methods the way the dashboard's script
 * does, posting JSON through a fresh Browser from the shared SiteFixture and checking the JSON or
 * HTML that comes back. Small helpers build the request bodies for tree nodes, paste or move, and
 * delete, and pull a node's numeric id out of a tree answer by its text, so later steps can
 * address nodes that earlier steps created. Most tests create items through dialog pages, find
 * their ids through a tree page method, then paste, move, check and delete them through a service,
 * and finally confirm the tree no longer lists them. Within a test the order of calls matters,
 * because each step works on the state the previous steps left.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace UserSite.Tests
{
	/// <summary>The dashboard's tree, topology-designer and notification services as the dashboard's script calls them, and the trees that load their nodes through them.</summary>
	[Collection("site")]
	public class DashboardServiceTreesTests
	{
		/// <summary>
		/// Prefix of the UniqueIDs of controls inside the page's content area; it is joined to
		/// control names for postbacks and button clicks.
		/// </summary>
		private const string Content = "ctl00$PageContent$";
		/// <summary>
		/// Site-relative folder of the dialog pages, used both for GETs and as the base of their
		/// page-method URLs.
		/// </summary>
		private const string Dialogs = "PCWeb/Dialogs/";
		/// <summary>
		/// Given by xUnit through the "site" collection; each test takes its own browser from it.
		/// </summary>
		private readonly SiteFixture _site;

		public DashboardServiceTreesTests(SiteFixture site)
		{
			_site = site;
		}

		/// <summary>
		/// Pairs come in name, value order, so Fields("h", "800", "w", "1280") gives h=800 and
		/// w=1280. The count must be even, because a trailing name would read past the array and
		/// throw. A repeated name keeps its last value.
		/// </summary>
		private static Dictionary<string, string> Fields(params string[] pairs)
		{
			var fields = new Dictionary<string, string>();
			for (var i = 0; i < pairs.Length; i += 2)
				fields[pairs[i]] = pairs[i + 1];
			return fields;
		}

		/// <summary>The JSON the service's method answers.</summary>
		private static string Call(Browser browser, string service, string method, string json)
		{
			// The URL is Services/{service}.asmx/{method} and the body is sent as UTF-8 JSON;
			// answers come back wrapped in a "d" property, as the asserts such as {"d":[]} expect.
			var response = browser.Post("Services/" + service + ".asmx/" + method, new StringContent(json, Encoding.UTF8, "application/json"));
			// Any status other than 200 fails the test here, before the body is read.
			Assert.Equal(HttpStatusCode.OK, response.Status);
			return response.Html;
		}

		/// <summary>The children of the node as a page method of a tree gives them.</summary>
		private static string Nodes(Browser browser, string method, string node)
		{
			// The body is {"node":{"Value":"3"}} for node "3". Unlike Call, this checks no status
			// and returns whatever body came back.
			return browser.Post(method, new StringContent("{\"node\":{\"Value\":\"" + node + "\"}}", Encoding.UTF8, "application/json")).Html;
		}

		private static string Id(string json, string text)
		{
			// This needs "Text" directly followed by a numeric "Value"; for example
			// "Text":"Scripts","Value":"57" gives "57". A failed match gives "" from the empty
			// group, which is why callers assert NotEqual("").
			return Regex.Match(json, "\"Text\":\"" + Regex.Escape(text) + "\",\"Value\":\"(\\d+)\"").Groups[1].Value;
		}

		private static string TreeNode(string type, string id)
		{
			// TreeNode("test-folder", "2") gives
			// {"node":{"Value":"2","Attributes":{"node-unique":"test-folder:2"}},"context":{}},
			// the shape the tree services read.
			return "{\"node\":{\"Value\":\"" + id + "\",\"Attributes\":{\"node-unique\":\"" + type + ":" + id + "\"}},\"context\":{}}";
		}

		private static string Edit(string id, string parentId, string type)
		{
			// Both ids are written unquoted, as JSON numbers, so they must be digit strings. For
			// example, Edit("2", "3", "test-folder") gives
			// {"selectedNodeIdToCopy":2,"nodeToPasteParentId":3,"nodeType":"test-folder"}.
			return "{\"selectedNodeIdToCopy\":" + id + ",\"nodeToPasteParentId\":" + parentId + ",\"nodeType\":\"" + type + "\"}";
		}

		private static string Delete(string id, string type, string parentId)
		{
			// Every value is quoted, so ids such as "x" or "unattached" still make valid JSON; the
			// tests use them to get a refusal instead of a malformed request.
			return "{\"selectedNodeId\":\"" + id + "\",\"selectedNodetype\":\"" + type + "\",\"selectedNodeParentId\":\"" + parentId + "\"}";
		}

		[Fact]
		public void TestPlanTreeOfItsHostPageLoadsChildrenThroughTheServiceOnExpand()
		{
			var browser = _site.NewBrowser();
			// The postback argument names the node to expand: "Expand:0" reveals Scripts and
			// "Expand:0_0" then reveals Login script, as the asserts below show.
			const string tree = Content + "TestPlanTreeControl$GenericTreeView1$RadTreeView1";
			var page = browser.Get("PAL/Dialogs/AssignScript.aspx?FlowId=2");
			// Before any expand, only the root's text is rendered and its children are not loaded.
			Assert.Contains(">Subject<", page.Html);
			Assert.DoesNotContain(">Scripts<", page.Html);
			page = browser.PostBack(page, tree, "Expand:0");
			Assert.Contains(">Scripts<", page.Html);
			page = browser.PostBack(page, tree, "Expand:0_0");
			Assert.Contains(">Login script<", page.Html);
			Assert.DoesNotContain(">Load plan<", page.Html);
			// A fresh GET of the same page still shows the expanded child, so the expansion is
			// kept across requests for this browser.
			Assert.Contains(">Login script<", browser.Get("PAL/Dialogs/AssignScript.aspx?FlowId=2").Html);

			// The filtered loader lists folder 2's children with node-unique "DB-TEST:102", while
			// the unfiltered loader answers an empty list for the same node.
			var children = Call(browser, "TestPlanService", "LoadTestPlanNodesFiltered", TreeNode("test-folder", "2"));
			Assert.Contains("\"Text\":\"Checkout script\",\"Value\":\"102\",\"Attributes\":{\"node-unique\":\"DB-TEST:102\"", children);
			Assert.Equal("{\"d\":[]}", Call(browser, "TestPlanService", "LoadTestPlanNodes", TreeNode("test-folder", "2")));
		}

		[Fact]
		public void TestLabTreeOfItsHostPageLoadsTestSetsThroughTheService()
		{
			var browser = _site.NewBrowser();
			// The dashboard's test lab draws no such tree: collapsing a node of one there keeps nothing and fails nothing.
			browser.Post("PCWeb/Default.aspx", new FormUrlEncodedContent(Fields("hidPerspective", "2", "h", "800", "w", "1280")));
			// Call's status check is the only check on these two calls.
			Call(browser, "TestPlanService", "TestsetsSetNodeCollpsed", "{\"nodeId\":\"0\",\"nodeType\":\"test-set-folder\"}");
			Call(browser, "TestResourcesService", "TestResourcesSetNodeCollpsed", "{\"nodeId\":\"1\",\"nodeType\":\"resource-folder\"}");
			const string tree = Content + "TestSetTreeControl$GenericTreeView1$RadTreeView1";
			var page = browser.Get(Dialogs + "CrudTestSet.aspx");
			Assert.DoesNotContain(">Regression<", page.Html);
			// The inner postback expands the root, and the outer one expands its first child in
			// the page the inner one returned.
			page = browser.PostBack(browser.PostBack(page, tree, "Expand:0"), tree, "Expand:0_0");
			Assert.Contains(">Nightly set<", page.Html);
			Assert.Contains("\"Text\":\"Nightly set\"", Call(browser, "TestPlanService", "LoadTestLabNodes", TreeNode("test-set-folder", "6001")));
			// The new set shows on a fresh GET after the service load, so the expansion outlives
			// the request.
			Assert.Contains(">Regression<", browser.Get(Dialogs + "CrudTestSet.aspx").Html);
			// Collapsing node 0 through the service hides Regression from the next render, so the
			// service and the page's tree share the expanded state.
			Call(browser, "TestPlanService", "TestsetsSetNodeCollpsed", "{\"nodeId\":\"0\",\"nodeType\":\"test-set-folder\"}");
			Assert.DoesNotContain(">Regression<", browser.Get(Dialogs + "CrudTestSet.aspx").Html);
		}

		[Fact]
		public void TestPlanItemsArePastedMovedAndDeletedAfterTheirChecks()
		{
			var browser = _site.NewBrowser();
			// Two page methods list different things: the first is used to find folders under a
			// folder, the second to find tests inside one.
			const string folders = Dialogs + "CreateNewTest.aspx/GetTestNodes";
			const string tests = Dialogs + "AssignTestToTestSet.aspx/GetTestNodes";
			// Pasting copies folder 2, with its children, under folder 3; the copy is then found
			// there by the text "Scripts".
			Assert.Contains("true", Call(browser, "TestPlanService", "TestPlanTreePaste", Edit("2", "3", "test-folder")));
			var copy = Id(Nodes(browser, folders, "3"), "Scripts");
			Assert.NotEqual("", copy);
			var copiedScript = Id(Nodes(browser, tests, copy), "Login script");
			// The fresh copy holds no checked-out nodes, while folder 1 does; likewise script 101
			// is in use and its copy is not.
			Assert.Contains("false", Call(browser, "TestPlanService", "IsNodeContainCheckedOutNodes", "{\"folderId\":\"" + copy + "\"}"));
			Assert.Contains("true", Call(browser, "TestPlanService", "IsNodeContainCheckedOutNodes", "{\"folderId\":\"1\"}"));
			Assert.Contains("true", Call(browser, "TestPlanService", "TestPlanTreeCheckIfScriptIsUsed", "{\"selectedNodeId\":\"101\"}"));
			Assert.Contains("false", Call(browser, "TestPlanService", "TestPlanTreeCheckIfScriptIsUsed", "{\"selectedNodeId\":\"" + copiedScript + "\"}"));

			// The answer codes seen here are 6 for the copied script into folder 2, 1 for folder 3
			// into the copy that sits under it, 6 for the copy into folder 1, and 0 for the copy
			// into folder 2. Only the move answered 0 shows up afterwards, under folder 2.
			Assert.Contains("{\"d\":6}", Call(browser, "TestPlanService", "TestPlanTreeCutPaste", Edit(copiedScript, "2", "DB-TEST")));
			Assert.Contains("{\"d\":1}", Call(browser, "TestPlanService", "TestPlanTreeCutPaste", Edit("3", copy, "test-folder")));
			Assert.Contains("{\"d\":6}", Call(browser, "TestPlanService", "TestPlanTreeCutPaste", Edit(copy, "1", "test-folder")));
			Assert.Contains("{\"d\":0}", Call(browser, "TestPlanService", "TestPlanTreeCutPaste", Edit(copy, "2", "test-folder")));
			Assert.Equal(copy, Id(Nodes(browser, folders, "2"), "Scripts"));

			// Deletion is refused for the used script 101, for folder 1 with parent "unattached"
			// and for a non-numeric id. It succeeds for the unused copied script and then for the
			// copy's folder.
			Assert.Contains("false", Call(browser, "TestPlanService", "TestPlanTreeDelete", Delete("101", "DB-TEST", "2")));
			Assert.Contains("true", Call(browser, "TestPlanService", "TestPlanTreeDelete", Delete(copiedScript, "DB-TEST", copy)));
			Assert.Contains("true", Call(browser, "TestPlanService", "TestPlanTreeDelete", Delete(copy, "test-folder", "2")));
			Assert.Contains("false", Call(browser, "TestPlanService", "TestPlanTreeDelete", Delete("1", "test-folder", "unattached")));
			Assert.DoesNotContain("\"Value\":\"" + copy + "\"", Nodes(browser, folders, "2"));
			Assert.Contains("false", Call(browser, "TestPlanService", "TestPlanTreeDelete", Delete("x", "PERFORMANCE-TEST", "3")));
		}

		[Fact]
		public void TestSetsAndTestInstancesAreCheckedAndDeleted()
		{
			var browser = _site.NewBrowser();
			const string sets = Dialogs + "SelectTestSet.aspx/GetTestSetNodes";
			// The new folder's id is not in the dialog's answer, so it is read from the tree page
			// method by its name.
			browser.Click(browser.Get(Dialogs + "CreateNewTestSetFolder.aspx?ParentId=0"), Content + "btnOK", Fields("TxtTestSetFolderName", "Archive"));
			var folder = Id(Nodes(browser, sets, "0"), "Archive");
			browser.Click(browser.Get(Dialogs + "CreateNewTestSet.aspx?ParentId=" + folder), Content + "btnOK", Fields("TxtTestSetName", "Old set"));
			var set = Id(Nodes(browser, sets, folder), "Old set");
			Assert.Contains("false", Call(browser, "TestPlanService", "TestSetTreeCheckIfTestSetHasTestInstances", "{\"selectedNodeId\":\"" + set + "\"}"));

			// This dialog's button sits under a doubled "ctl00$ctl00" prefix, not under Content.
			// The new test's id is taken from the "testId:N" text in the response.
			var created = browser.Click(browser.Get(Dialogs + "CreateNewTest.aspx?TestParentId=3&TestSetId=" + set), "ctl00$ctl00$PageContent$DialogActions$btnCreateNewOK", Fields("txtNewTestName", "Archived test"));
			var test = Regex.Match(created.Html, @"testId:(\d+)").Groups[1].Value;
			Assert.Contains("true", Call(browser, "TestPlanService", "TestSetTreeCheckIfTestSetHasTestInstances", "{\"selectedNodeId\":\"" + set + "\"}"));
			// With a single instance, the answer carries "condition":true together with that
			// instance's id, which the regex extracts.
			var only = Call(browser, "TestPlanService", "TestPlanTreeIsTestHasOnlyOneInstancesReturnHisId", "{\"selectedNodeId\":\"" + test + "\"}");
			var instance = Regex.Match(only, "\"condition\":true,\"id\":(\\d+)").Groups[1].Value;
			Assert.NotEqual("", instance);
			// The instance has no runs, so deleting it leaves the test with no instances, and
			// after that the test itself can be deleted.
			Assert.Contains("false", Call(browser, "TestPlanService", "IsTestInstanceHasRuns", "{\"id\":" + instance + "}"));
			Call(browser, "TestPlanService", "DeleteTestInstance", "{\"id\":" + instance + "}");
			Assert.Contains("false", Call(browser, "TestPlanService", "TestPlanTreeCheckIfTestHasTestInstances", "{\"selectedNodeId\":\"" + test + "\"}"));
			Assert.Contains("true", Call(browser, "TestPlanService", "TestPlanTreeDelete", Delete(test, "PERFORMANCE-TEST", "3")));
			Assert.DoesNotContain("\"Archived test\"", Nodes(browser, Dialogs + "AssignTestToTestSet.aspx/GetTestNodes", "3"));

			Assert.Contains("true", Call(browser, "TestPlanService", "TestLabCheckIfProjectHasTestSets", "{}"));
			// Deleting the root test-set folder 0 is refused, while the created folder, still
			// holding its set, is deleted.
			Assert.Contains("false", Call(browser, "TestPlanService", "TestSetTreeDelete", "{\"selectedNodeId\":\"0\",\"selectedNodetype\":\"test-set-folder\"}"));
			Assert.Contains("true", Call(browser, "TestPlanService", "TestSetTreeDelete", "{\"selectedNodeId\":\"" + folder + "\",\"selectedNodetype\":\"test-set-folder\"}"));
			Assert.DoesNotContain("\"Archive\"", Nodes(browser, sets, "0"));
		}

		[Fact]
		public void TestResourcesArePastedMovedAndDeleted()
		{
			var browser = _site.NewBrowser();
			const string folders = Dialogs + "CreateMonitorProfile.aspx/GetMonitors";
			browser.Click(browser.Get(Dialogs + "CreateNewTestResourceFolder.aspx?ParentId=1"), Content + "btnOK", Fields("TxtTestResourceFolderName", "Zone A"));
			browser.Click(browser.Get(Dialogs + "CreateNewTestResourceFolder.aspx?ParentId=1"), Content + "btnOK", Fields("TxtTestResourceFolderName", "Zone B"));
			var a = Id(Nodes(browser, folders, "1"), "Zone A");
			var b = Id(Nodes(browser, folders, "1"), "Zone B");
			// UniqueID of the listener combo box; the value "1000" is posted for it.
			const string mofFields = "ctl00$ctl00$PageContent$DialogContent$cmbMiListener";
			// The new monitor's id is read from the "Close({id:N" script in the dialog's response.
			var mof = Regex.Match(browser.Click(browser.Get(Dialogs + "CreateMonitorOverFirewall.aspx?ParentId=" + a), "ctl00$ctl00$PageContent$DialogActions$btnOK", Fields("txtMOFName", "Gateway", "txtMachineKey", "g1", mofFields, "1000")).Html, @"Close\(\{id:(\d+)").Groups[1].Value;
			Assert.NotEqual("", mof);

			// Zone A is pasted into Zone B, and the copy is found under B by the name "Zone A".
			Assert.Contains("true", Call(browser, "TestResourcesService", "TestResourcesTreePaste", Edit(a, b, "resource-folder")));
			var copy = Id(Nodes(browser, folders, b), "Zone A");
			Assert.NotEqual("", copy);
			// Codes here are 6 for the monitor into the copy, 1 for Zone B into the copy inside
			// it, and 0 for the monitor into Zone B.
			Assert.Contains("{\"d\":6}", Call(browser, "TestResourcesService", "TestResourcesTreeCutPaste", Edit(mof, copy, "Monitor Over Firewall")));
			Assert.Contains("{\"d\":1}", Call(browser, "TestResourcesService", "TestResourcesTreeCutPaste", Edit(b, copy, "resource-folder")));
			Assert.Contains("{\"d\":0}", Call(browser, "TestResourcesService", "TestResourcesTreeCutPaste", Edit(mof, b, "Monitor Over Firewall")));

			Assert.Contains("true", Call(browser, "TestResourcesService", "Delete", Delete(mof, "Monitor Over Firewall", b)));
			// The update preview of the deleted monitor no longer contains its name.
			Assert.DoesNotContain("Gateway", browser.Get(Dialogs + "CreateMonitorOverFirewall.aspx?action=U&resourceId=" + mof + "&Preview=Y").Html);
			Assert.Contains("false", Call(browser, "TestResourcesService", "Delete", Delete("x", "Monitor Profile", b)));
			Assert.Contains("true", Call(browser, "TestResourcesService", "Delete", Delete(b, "resource-folder", "1")));
			Assert.DoesNotContain("\"Zone B\"", Nodes(browser, folders, "1"));
			// As with the other tree services, the unfiltered loader answers an empty list for the
			// root folder.
			Assert.Equal("{\"d\":[]}", Call(browser, "TestResourcesService", "LoadTestResourcesNodes", TreeNode("resource-folder", "1")));
		}

		[Fact]
		public void TopologiesAreCheckedForUseAndDeleted()
		{
			var browser = _site.NewBrowser();
			const string topologies = "ManageLoadTest/TopologyPage.aspx/GetNodes";
			browser.Click(browser.Get(Dialogs + "CreateTopologyFolder.aspx?ParentId=1"), Content + "btnOK", Fields("TxtTopologyFolderName", "Retired"));
			var folder = Id(Nodes(browser, topologies, "1"), "Retired");
			var created = browser.Click(browser.Get(Dialogs + "AddTopology.aspx?ParentFolderId=" + folder), Content + "btnOK", Fields("txtTopologyName", "Legacy shop", "txtSisName", "sis3", "txtSisPort", "8080"));
			// The topology id is read from the openDesinger(N,'Legacy shop') call in the response.
			var topology = Regex.Match(created.Html, @"openDesinger\((\d+),'Legacy shop'\)").Groups[1].Value;
			Assert.NotEqual("", topology);

			Assert.Contains("false", Call(browser, "TopologiesService", "CheckIfTopologyIsUsed", "{\"selectedNodeId\":\"" + topology + "\"}"));
			Assert.Contains("true", Call(browser, "TopologiesService", "TopologiesTreeDelete", Delete(topology, "topology", folder)));
			Assert.DoesNotContain("Legacy shop", Nodes(browser, topologies, folder));
			// A second delete of the same topology answers false, as does deleting folder 1 with
			// parent "unattached".
			Assert.Contains("false", Call(browser, "TopologiesService", "TopologiesTreeDelete", Delete(topology, "topology", folder)));
			Assert.Contains("false", Call(browser, "TopologiesService", "TopologiesTreeDelete", Delete("1", "topology-folder", "unattached")));
			Assert.Contains("true", Call(browser, "TopologiesService", "TopologiesTreeDelete", Delete(folder, "topology-folder", "1")));
			Assert.DoesNotContain("\"Retired\"", Nodes(browser, topologies, "1"));
			Assert.Equal("{\"d\":[]}", Call(browser, "TopologiesService", "LoadTopologiesTreeNodes", TreeNode("topology-folder", "1")));
		}

		[Fact]
		public void TopologyDesignerKeepsNodesAndTheirMonitorsAndDeploysTemplates()
		{
			var browser = _site.NewBrowser();
			const string has = "{\"topologyId\":6961,\"nodesGUIDList\":[\"g-web\",\"g-db\"]}";
			// Answers from this service are wrapped twice, as {"d":{"d":...}}; before any
			// configuration, neither node has monitors.
			Assert.Contains("{\"d\":{\"d\":{\"g-web\":false,\"g-db\":false}}}", Call(browser, "TopologyDesignerService", "checkNodesHaveMonitors", has));
			var configured = Call(browser, "TopologyDesignerService", "ConfigureMonitors", "{\"domainName\":\"DEFAULT\",\"projectName\":\"Project1\",\"topologyId\":\"6961\",\"nodeId\":\"web\",\"nodeGUID\":\"g-web\",\"nodeName\":\"Web\",\"autHostId\":\"1\"}");
			Assert.Contains("http://sis1:8080/", configured);
			Assert.Contains("{\"d\":{\"d\":true}}", Call(browser, "TopologyDesignerService", "AfterConfigureMonitors", "{\"topologyId\":\"6961\",\"nodeGUID\":\"g-web\"}"));

			// Closing the designer sends the full node list plus deletedNodes. Afterwards only
			// g-web, configured above, reports monitors, and the deleted g-old reports false.
			Call(browser, "TopologyDesignerService", "onTopologyDesignerClosed", "{\"topologyId\":6961,\"nodes\":[{\"ID\":\"web\",\"Name\":\"Web tier\",\"NodeGUID\":\"g-web\"},{\"ID\":\"db\",\"Name\":\"Database\",\"NodeGUID\":\"g-db\"},{\"ID\":\"old\",\"Name\":\"Old\",\"NodeGUID\":\"g-old\"}],\"deletedNodes\":[\"old\"]}");
			Assert.Contains("{\"d\":{\"d\":{\"g-web\":true,\"g-db\":false,\"g-old\":false}}}", Call(browser, "TopologyDesignerService", "checkNodesHaveMonitors", "{\"topologyId\":6961,\"nodesGUIDList\":[\"g-web\",\"g-db\",\"g-old\"]}"));

			var deploy = Call(browser, "TopologyDesignerService", "DeployMonitorTemplates", "{\"domainName\":\"DEFAULT\",\"projectName\":\"Project1\",\"options\":0,\"topologyId\":6961,\"topNodes\":[{\"ID\":\"db\",\"NodeGUID\":\"g-db\",\"Templates\":[\"cpu\"]}]}");
			// DeployMonitorTemplates answers a task id inside the double "d" wrapper, and the
			// status call takes that id.
			var task = Regex.Match(deploy, "\"d\":\\{\"d\":(\\d+)").Groups[1].Value;
			Assert.Contains("\"Succeeded\":true", Call(browser, "TopologyDesignerService", "GetDeployMonitorTemplatesStatus", "{\"taskId\":" + task + "}"));
			Call(browser, "TopologyDesignerService", "CancelDeployMonitorTemplates", "{\"topologyId\":6961}");
			// After deployment, node db reports HaveMonitors true, emptied Templates and the group
			// GUID "topology6961-db".
			Assert.Contains("\"ID\":\"db\",\"NodeGUID\":\"g-db\",\"Name\":null,\"Templates\":[],\"SiSGroupGUID\":\"topology6961-db\",\"HaveMonitors\":true", Call(browser, "TopologyDesignerService", "AfterDeployMonitorTemplates", "{\"domainName\":\"DEFAULT\",\"projectName\":\"Project1\",\"topologyId\":\"6961\",\"topNodes\":[{\"ID\":\"db\",\"NodeGUID\":\"g-db\"}]}"));

			Assert.Contains("\"Name\":\"Production week 1\"", Call(browser, "TopologyDesignerService", "GetPALTree", "{\"nodeId\":1000}"));
			Assert.Contains("\"6971-2\":{\"Id\":\"6971-2\"", Call(browser, "TopologyDesignerService", "GetPALPackageTemplates", "{\"nodeId\":6971}"));
			var pal = Call(browser, "TopologyDesignerService", "DeployPALTemplates", "{\"topologyId\":6961,\"node\":{\"ID\":\"web\",\"NodeGUID\":\"g-web\"},\"templates\":{\"DataSetId\":6971,\"Templates\":[\"6971-1\"]},\"clearPreviosMonitors\":true}");
			// The PAL deploy also returns a task id, and its status lists node "web" as deployed.
			Assert.Contains("\"DeployedNodes\":[\"web\"]", Call(browser, "TopologyDesignerService", "GetDeployMonitorTemplatesStatus", "{\"taskId\":" + Regex.Match(pal, "\"d\":\\{\"d\":(\\d+)").Groups[1].Value + "}"));
		}

		[Fact]
		public void NotificationsAndUserDataFollowTheUsersChoices()
		{
			var browser = _site.NewBrowser();
			var user = Call(browser, "NotificationsService", "GetUserData", "{}");
			Assert.Contains("\"Project\":\"Project1\",\"Domain\":\"DEFAULT\"", user);
			Assert.Contains("\"UserName\":\"sa\"", user);
			// These personalised values are the defaults that the last line of this test puts
			// back.
			Assert.Contains("\"Personalized\":{\"IsAutoRefreshEnabled\":false,\"IsMyRunsOnly\":true", user);

			var added = Call(browser, "NotificationsService", "AddNotification", "{\"notification\":\"Lab maintenance at noon\"}");
			// The latest notification is the text prefixed with the adding user's name and ": ".
			Assert.Contains("\"LatestNotification\":\"sa: Lab maintenance at noon\"", added);
			var id = Regex.Match(added, "\"Id\":(\\d+),\"Project\":\"Project1\",\"UserName\":\"sa\",\"Text\":\"Lab maintenance at noon\"").Groups[1].Value;
			// GetMyNotifications answers an empty LatestNotification even right after an add.
			Assert.Contains("\"LatestNotification\":\"\"", Call(browser, "NotificationsService", "GetMyNotifications", "{}"));
			// Personalising one notification id removes that notification from this user's list.
			Call(browser, "NotificationsService", "SetPersonalizedNotification", "{\"notificationId\":" + id + "}");
			Assert.DoesNotContain("Lab maintenance", Call(browser, "NotificationsService", "GetMyNotifications", "{}"));
			// A selection replaces the one kept: the notification left out of it shows again, and a new session's first data lists it.
			var other = Regex.Match(Call(browser, "NotificationsService", "AddNotification", "{\"notification\":\"Badge readers are down\"}"), "\"Id\":(\\d+),\"Project\":\"Project1\",\"UserName\":\"sa\",\"Text\":\"Badge readers are down\"").Groups[1].Value;
			Call(browser, "NotificationsService", "SetPersonalizedNotifications", "{\"selectedNotificationsIds\":[" + other + "]}");
			var shown = Call(browser, "NotificationsService", "GetMyNotifications", "{}");
			Assert.Contains("Lab maintenance", shown);
			Assert.DoesNotContain("Badge readers", shown);
			Assert.Contains("\"Text\":\"Lab maintenance at noon\"", Call(_site.NewBrowser(), "NotificationsService", "GetUserData", "{}"));
			// Selecting only the first notification again so that it is hidden in the sessions
			// that follow.
			Call(browser, "NotificationsService", "SetPersonalizedNotifications", "{\"selectedNotificationsIds\":[" + id + "]}");
			// What the user saved comes back in the user's next sessions, and a save there keeps the rest.
			Call(_site.NewBrowser(), "NotificationsService", "SaveUserData", "{\"userData\":{\"IsAutoRefreshEnabled\":true,\"IsMyRunsOnly\":true,\"HasAgreedToLicense\":false}}");
			var next = _site.NewBrowser();
			Assert.Contains("\"Personalized\":{\"IsAutoRefreshEnabled\":true,\"IsMyRunsOnly\":true", Call(next, "NotificationsService", "GetUserData", "{}"));
			// A new session keeps the hidden selection, even after another session saved user
			// data.
			Assert.DoesNotContain("Lab maintenance", Call(next, "NotificationsService", "GetMyNotifications", "{}"));
			// An empty selection shows the notification again, and a later GetUserData in the same
			// session does not hide it once more.
			Call(browser, "NotificationsService", "SetPersonalizedNotifications", "{\"selectedNotificationsIds\":[]}");
			Assert.Contains("Lab maintenance", Call(browser, "NotificationsService", "GetMyNotifications", "{}"));
			Call(browser, "NotificationsService", "GetUserData", "{}");
			Assert.Contains("Lab maintenance", Call(browser, "NotificationsService", "GetMyNotifications", "{}"));

			Call(browser, "NotificationsService", "SaveUserData", "{\"userData\":{\"IsAutoRefreshEnabled\":true,\"IsMyRunsOnly\":false,\"HasAgreedToLicense\":false}}");
			Assert.Contains("\"Personalized\":{\"IsAutoRefreshEnabled\":true,\"IsMyRunsOnly\":false", Call(browser, "NotificationsService", "GetUserData", "{}"));
			// Selected columns are saved per context and item type, and come back from
			// GetTestHistoryUserData for that same context.
			Call(browser, "DashboardService", "SaveSelectedColumns", "{\"context\":\"IPC_7\",\"itemType\":\"TestHistory\",\"selectedColumns\":[\"Version\",\"Date\"]}");
			Assert.Contains("\"TestHistorySelectedColumns\":[\"Version\",\"Date\"]", Call(browser, "NotificationsService", "GetTestHistoryUserData", "{\"context\":\"IPC_7\"}"));
			// With nothing saved, the runs filter and the perspectives come back as empty objects.
			Assert.Contains("\"RunsFilter\":{}", Call(browser, "NotificationsService", "GetRunsUserData", "{\"context\":\"IPC_6\"}"));
			Assert.Contains("{\"d\":{\"main\":{},\"custom\":{}}}", Call(browser, "NotificationsService", "GetPerspectivesUserData", "{}"));
			Call(browser, "NotificationsService", "SaveUserData", "{\"userData\":{\"IsAutoRefreshEnabled\":false,\"IsMyRunsOnly\":true,\"HasAgreedToLicense\":false}}");
		}
	}
}
