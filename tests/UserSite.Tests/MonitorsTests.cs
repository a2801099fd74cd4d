/*
 * Exercises monitor profile pages and the MI listener web service over HTTP, each test with a
 * fresh Browser from the shared fixture. The Content format builds a profile page URL from an id
 * and an action, edit or view. Tests open a profile's edit page before its add, edit or copy
 * monitor pages in the same browser, and changes made on the edit monitor page reach the profile
 * only when BtnSaveProfile is clicked on the content page. Uid finds controls by the end of their
 * generated names, and Select builds a grid's row selection. One test runs a small loopback TCP
 * server that the monitor page fetches applications from.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace UserSite.Tests
{
	[Collection("site")]
	public class MonitorsTests
	{
		/// <summary>
		/// {0} is the profile id and {1} the action; "edit" or "view" are the ones used.
		/// </summary>
		private const string Content = "MonitorProfiles/MonitorProfileContent.aspx?profile={0}&name=p&action={1}";
		private readonly SiteFixture _site;

		public MonitorsTests(SiteFixture site)
		{
			_site = site;
		}

		[Fact]
		public void ProfileShowsMonitorsAndRelatedTestsCheckedInIsReadOnlyAndViewHasNoToolbar()
		{
			var browser = _site.NewBrowser();
			var page = browser.Get(string.Format(Content, 4002, "edit"));
			Assert.Equal("Monitor profile: Database servers", page.Text("LblMonitorProfileContentTitle"));
			Assert.Contains("User Connections (SQLServer:General Statistics )", page.Html);
			Assert.Contains("db01", page.Html);
			Assert.Contains("Database load test", page.Html);
			// The edit action still renders this checked-in profile read-only.
			Assert.Contains("value=\"true\"", Regex.Match(page.Html, "<input[^>]*HiddenFieldIsReadOnlyMode[^>]*>").Value);
			Assert.Contains("RadToolbarMonProfile", page.Html);

			var view = browser.Get(string.Format(Content, 4006, "view"));
			Assert.Contains("stage01", view.Html);
			// The view action has no toolbar and no related tests.
			Assert.DoesNotContain("RadToolbarMonProfile", view.Html);
			Assert.DoesNotContain("Database load test", view.Html);
		}

		[Fact]
		public void UndoCheckOutBringsBackTheCheckedInVersion()
		{
			var browser = _site.NewBrowser();
			// VersionNumber=1 shows the profile's first version, which lacks web03.
			var version = browser.Get(string.Format(Content, 4003, "edit") + "&IsFullScreenMode=True&VersionNumber=1");
			Assert.DoesNotContain("web03", version.Html);
			// The grid's own name is its "$rows" field's name without that suffix; paging it keeps
			// showing version 1.
			version = browser.PostBack(version, Uid(version, "RadGridMonProfileMonitors$rows").Replace("$rows", ""), "Page:0");
			Assert.Contains("app02", version.Html);
			Assert.DoesNotContain("web03", version.Html);
			// Toolbar argument "3" also keeps the version's contents.
			version = browser.PostBack(version, Uid(version, "RadToolbarMonProfile"), "3");
			Assert.Contains("app02", version.Html);
			Assert.DoesNotContain("web03", version.Html);

			var page = browser.Get(string.Format(Content, 4003, "edit") + "&IsFullScreenMode=True");
			Assert.Contains("web03", page.Html);
			Assert.Contains("Undo Check Out", page.Html);
			// Argument "7", offered while checked out, answers with a script that reloads the
			// page.
			var undone = browser.PostBack(page, Uid(page, "RadToolbarMonProfile"), "7");
			Assert.Contains("window.location.reload(true)", undone.Html);

			page = browser.Get(string.Format(Content, 4003, "edit"));
			Assert.Contains("app02", page.Html);
			Assert.DoesNotContain("web03", page.Html);
			// After the undo, the profile matches version 1 and is read-only again.
			Assert.Contains("value=\"true\"", Regex.Match(page.Html, "<input[^>]*HiddenFieldIsReadOnlyMode[^>]*>").Value);
		}

		[Fact]
		public void LockedProfileRefusesChangesUntilUnLocked()
		{
			var browser = _site.NewBrowser();
			var page = browser.Get(string.Format(Content, 4005, "edit"));
			// Deleting a row of a locked profile goes to the error page with the lock message.
			var refused = browser.Click(page, Uid(page, "BtnDeleteConfirmed"), Select(page, "RadGridMonProfileMonitors", 1));
			Assert.EndsWith("/General/ErrorPage.aspx", refused.Url.AbsolutePath);
			Assert.Contains("locked by admin", refused.Html);

			page = browser.Get(string.Format(Content, 4005, "edit"));
			var edit = browser.Get("MonitorProfiles/MonitorProfileEditMonitor.aspx?action=update&tech=5706&techName=UNIX%20Resources&profile=4005&monitor=4131");
			// The save on the edit monitor page is held until the profile is saved.
			browser.Click(edit, Uid(edit, "BtnSave"), new Dictionary<string, string> { { "TxtServer", "app05b" } });
			var unsaved = browser.Click(page, Uid(page, "BtnSaveProfile"));
			// While locked, the profile save refuses the held monitor with an alert.
			Assert.Contains("alert(\"The monitor was not saved in the profile.\");", unsaved.Html);
			Assert.DoesNotContain("app05b", unsaved.Html);
			var unlock = browser.Post("MonitorProfiles/MonitorProfileContent.aspx/UnLock", new StringContent("{}", Encoding.UTF8, "application/json"));
			Assert.Equal(HttpStatusCode.OK, unlock.Status);
			// After UnLock the same click takes the held edit, so it survived the refused save.
			page = browser.Click(page, Uid(page, "BtnSaveProfile"));
			Assert.Contains("app05b", page.Html);
			// Row 1 is the monitor's server row, and deleting it removes the app05b server.
			var deleted = browser.Click(page, Uid(page, "BtnDeleteConfirmed"), Select(page, "RadGridMonProfileMonitors", 1));
			Assert.DoesNotContain("app05", deleted.Html);
		}

		[Fact]
		public void DeleteRemovesTheSelectedCounterServerOrMonitor()
		{
			var browser = _site.NewBrowser();
			var page = browser.Get(string.Format(Content, 4006, "edit"));
			// Rows: 0 Windows Resources, 1 stage01, 2 % Processor Time, 3 Available MBytes, 4 stage02, 5 Available MBytes, 6 UNIX Resources, 7 stage03, 8 CPU utilization.
			page = browser.Click(page, Uid(page, "BtnDeleteConfirmed"), Select(page, "RadGridMonProfileMonitors", 2));
			Assert.DoesNotContain("% Processor Time", page.Html);
			Assert.Equal(2, Regex.Matches(page.Html, "Available MBytes").Count);
			// Rows have shifted up by one: 0 Windows Resources, 1 stage01, 2 Available MBytes, 3
			// stage02, so row 3 is now the server, and its counter goes with it.
			page = browser.Click(page, Uid(page, "BtnDeleteConfirmed"), Select(page, "RadGridMonProfileMonitors", 3));
			Assert.DoesNotContain("stage02", page.Html);
			// Rows are now 0 Windows Resources, 1 stage01, 2 Available MBytes, 3 UNIX Resources,
			// so row 3 is the monitor, and its server and counter go with it.
			page = browser.Click(page, Uid(page, "BtnDeleteConfirmed"), Select(page, "RadGridMonProfileMonitors", 3));
			Assert.DoesNotContain("UNIX Resources", page.Html);
			Assert.DoesNotContain("stage03", page.Html);

			page = browser.Get(string.Format(Content, 4006, "view"));
			Assert.Contains("stage01", page.Html);
			// Of the three "Available MBytes" rows, only stage01's is left.
			Assert.Single(Regex.Matches(page.Html, "Available MBytes"));
		}

		[Fact]
		public void AddMonitorListsTheTypesThatHaveControls()
		{
			var browser = _site.NewBrowser();
			// Opening the edit page sets the profile that the add page links to.
			browser.Get(string.Format(Content, 4001, "edit"));
			var page = browser.Get("MonitorProfiles/MonitorProfileAddMonitor.aspx");
			page = browser.Click(page, Uid(page, "BtnGetAvailableMonitors"));
			Assert.Contains("Windows Resources", page.Html);
			Assert.Contains("New Relic", page.Html);
			Assert.DoesNotContain("Host Monitors", page.Html);
			Assert.DoesNotContain("Citrix", page.Html);
			// Each type links to the edit page with its tech number and name; the &amp; is the
			// HTML-encoded &.
			Assert.Contains("MonitorProfileEditMonitor.aspx?action=add&amp;tech=5706&amp;techName=UNIX", page.Html);
			Assert.Contains("profile=4001", page.Html);
		}

		[Fact]
		public void AddedMonitorWithItsCountersIsSavedInTheProfile()
		{
			var browser = _site.NewBrowser();
			var content = browser.Get(string.Format(Content, 4004, "edit"));
			var page = browser.Get("MonitorProfiles/MonitorProfileEditMonitor.aspx?action=add&tech=5706&techName=UNIX%20Resources&profile=4004");
			Assert.Equal("Monitor: UNIX Resources", page.Text("lblEditMonitorTitle"));
			page = browser.Click(page, Uid(page, "BtnGetCounters"), new Dictionary<string, string> { { "TxtServer", "app09" } });
			// BtnGetCounters takes the server, then this second click fetches the counters for it.
			page = browser.Click(page, Uid(page, "PostBackCommandGetCounters"));
			Assert.Contains("Disk traffic", page.Html);
			// Counter rows 0 and 2 are posted as "0,2".
			var add = Select(page, "RadGridCounters", 0, 2);
			// An image button posts its click as .x and .y coordinates, so with an empty target
			// these fields alone mark the add.
			add[Uid(page, "ImgBtnAdd") + ".x"] = "1";
			add[Uid(page, "ImgBtnAdd") + ".y"] = "1";
			page = browser.PostBack(page, "", "", add);
			page = browser.Click(page, Uid(page, "BtnSave"));
			// The edit page answers the save with a script call instead of the profile.
			Assert.Contains("saveClicked();", page.Html);

			// The content page opened first saves the profile, taking in the monitor added on the
			// edit page.
			content = browser.Click(content, Uid(content, "BtnSaveProfile"));
			Assert.Contains("app09", content.Html);
			Assert.Contains("Free memory", content.Html);
			Assert.Contains("CPU utilization", content.Html);
		}

		[Fact]
		public void UpdatedMonitorKeepsItsCountersAndTakesTheNewOnes()
		{
			var browser = _site.NewBrowser();
			var content = browser.Get(string.Format(Content, 4001, "edit"));
			var page = browser.Get("MonitorProfiles/MonitorProfileEditMonitor.aspx?action=update&tech=5705&techName=Windows%20Resources&profile=4001&monitor=4101");
			Assert.Contains("% Processor Time", page.Html);
			page = browser.Click(page, Uid(page, "BtnGetCounters"), new Dictionary<string, string> { { "TxtServer", "web01b" } });
			page = browser.Click(page, Uid(page, "PostBackCommandGetCounters"));
			// Instance row 1 is ticked together with counter row 1.
			var add = Select(page, "RadGridInstances", 1);
			add[Uid(page, "RadGridCounters$selected")] = "1";
			add[Uid(page, "ImgBtnAdd") + ".x"] = "1";
			add[Uid(page, "ImgBtnAdd") + ".y"] = "1";
			page = browser.PostBack(page, "", "", add);
			page = browser.Click(page, Uid(page, "BtnSave"));

			content = browser.Click(content, Uid(content, "BtnSaveProfile"));
			Assert.Contains("web01b", content.Html);
			Assert.Contains("% User Time (Processor 0)", content.Html);
			// The counter already saved stays beside the new one.
			Assert.Contains("% Processor Time (Processor _Total)", content.Html);
		}

		[Fact]
		public void EditMonitorWithoutANumericTechGoesToTheErrorPage()
		{
			var browser = _site.NewBrowser();
			var page = browser.Get("MonitorProfiles/MonitorProfileEditMonitor.aspx?action=add&tech=abc&profile=4004");
			Assert.EndsWith("/General/ErrorPage.aspx", page.Url.AbsolutePath);
			// A non-numeric tech names itself in the error, and a missing tech also goes to the
			// error page.
			Assert.Contains("tech=abc in the url must be a digital string.", page.Html);
			Assert.EndsWith("/General/ErrorPage.aspx", browser.Get("MonitorProfiles/MonitorProfileEditMonitor.aspx?action=add&profile=4004").Url.AbsolutePath);
		}

		[Fact]
		public void CopyPutsTheMonitorIntoTheTickedProfilesAndReportsTheRefusedOnes()
		{
			var browser = _site.NewBrowser();
			browser.Get(string.Format(Content, 4002, "edit"));
			var page = browser.Get("MonitorProfiles/MonitorProfileCopyMonitor.aspx?profile=4002&monitor=4111");
			var tree = Uid(page, "EntityTreeView");
			// Tree arguments are index paths: "Expand:0" opens the root and "Expand:0_0" its first
			// child.
			page = browser.PostBack(page, tree, "Expand:0");
			page = browser.PostBack(page, tree, "Expand:0_0");
			var folder = browser.PostBack(page, tree, "Click:0_0");
			var folderOnly = browser.Click(folder, Uid(folder, "btnCopy"));
			// Copying with only the folder selected reports false.
			Assert.Contains("openAlertWindow(160, false);", folderOnly.Html);

			page = browser.PostBack(page, tree, "Click:0_0_3");
			// Each Click ticks one profile under the opened folder; copying to them reports true.
			page = browser.PostBack(page, tree, "Click:0_0_1");
			var copied = browser.Click(page, Uid(page, "btnCopy"));
			Assert.Contains("openAlertWindow(160, true);", copied.Html);

			Assert.Contains("db01", browser.Get(string.Format(Content, 4004, "view")).Html);
			// The source profile still lists db01 once.
			Assert.Single(Regex.Matches(browser.Get(string.Format(Content, 4002, "view")).Html, ">db01"));
		}

		[Fact]
		public void AddMonitorGridKeepsItsOwnProfileWhileAnotherUserFillsTheirs()
		{
			var browser = _site.NewBrowser();
			// A second Browser has its own cookies and so acts as another user.
			var other = _site.NewBrowser();
			browser.Get(string.Format(Content, 4001, "edit"));
			var page = browser.Get("MonitorProfiles/MonitorProfileAddMonitor.aspx");
			page = browser.Click(page, Uid(page, "BtnGetAvailableMonitors"));
			other.Get(string.Format(Content, 4002, "edit"));
			var otherPage = other.Get("MonitorProfiles/MonitorProfileAddMonitor.aspx");
			other.Click(otherPage, Uid(otherPage, "BtnGetAvailableMonitors"));

			// Paging the first user's grid after the other user filled theirs shows only the first
			// user's profile.
			page = browser.PostBack(page, Uid(page, "RadGridAvailableMonitors$rows").Replace("$rows", ""), "Page:0");
			Assert.Contains("profile=4001", page.Html);
			Assert.DoesNotContain("profile=4002", page.Html);
		}

		[Fact]
		public void CopyTakesTheMonitorThisUserChoseWhileAnotherUserChoosesAnother()
		{
			var browser = _site.NewBrowser();
			var other = _site.NewBrowser();
			browser.Get(string.Format(Content, 4002, "edit"));
			var page = browser.Get("MonitorProfiles/MonitorProfileCopyMonitor.aspx?profile=4002&monitor=4111");
			other.Get(string.Format(Content, 4001, "edit"));
			other.Get("MonitorProfiles/MonitorProfileCopyMonitor.aspx?profile=4001&monitor=4102");

			var tree = Uid(page, "EntityTreeView");
			page = browser.PostBack(page, tree, "Expand:0");
			page = browser.PostBack(page, tree, "Expand:0_0");
			page = browser.PostBack(page, tree, "Click:0_0_3");
			browser.Click(page, Uid(page, "btnCopy"));

			var spare = browser.Get(string.Format(Content, 4004, "view")).Html;
			Assert.Contains("db01", spare);
			// The copy carried db01 from this user's monitor and not web02 from the other user's.
			Assert.DoesNotContain("web02", spare);
		}

		[Fact]
		public void MiListenerServiceListsPagesAndExportsTheListeners()
		{
			var browser = _site.NewBrowser();
			// startIndex 1 and maximumRows 1 give one listener out of three, and count still
			// reports all three.
			var list = Call(browser, "GetMiListenerData", "{\"startIndex\":1,\"maximumRows\":1,\"sortExpressions\":\"\",\"columnFilters\":[],\"context\":\"\",\"IsRefresh\":true}");
			Assert.Contains("\"count\":3", list.Html);
			Assert.Contains("Branch listener", list.Html);
			Assert.DoesNotContain("Cloud listener", list.Html);
			Assert.DoesNotContain("Default listener", list.Html);
			Assert.Contains("branch-lg01", Call(browser, "GetConnectedeLGList", "{\"IsRefresh\":false}").Html);

			var csv = Call(browser, "ExportToCsvFile", "{}");
			Assert.Equal("text/csv", csv.ContentType);
			// A listener's row is followed by one row per load generator, with its first three
			// columns left empty.
			Assert.Contains("Cloud listener,192.0.2.21,Monitoring over firewall,\n,,,cloud-lg01\n,,,cloud-lg02", csv.Html);
			// "Default listener" is left out of the export as well as the page.
			Assert.DoesNotContain("Default listener", csv.Html);
		}

		[Fact]
		public void AppDynamicsApplicationsComeFromTheServerTheUserNames()
		{
			// Port 0 lets the system choose a free port, which is read back from LocalEndpoint for
			// TxtPort.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			// As a background thread, the server cannot keep the test process alive.
			var server = new Thread(() => Serve(listener)) { IsBackground = true };
			server.Start();
			try
			{
				var browser = _site.NewBrowser();
				browser.Get(string.Format(Content, 4004, "edit"));
				var page = browser.Get("MonitorProfiles/MonitorProfileEditMonitor.aspx?action=add&tech=19003&techName=AppDynamics&profile=4004");
				page = browser.Click(page, Uid(page, "GetApplications"), new Dictionary<string, string>
				{
					{ "TxtServer", "127.0.0.1" }, { "TxtPort", ((IPEndPoint)listener.LocalEndpoint).Port.ToString() }, { "TxtUserName", "u" }, { "TxtPassword", "p" }
				});
				Assert.Contains("<option value=\"Shop\">Shop</option>", page.Html);
				Assert.Contains("<option value=\"Billing\">Billing</option>", page.Html);

				// A saved monitor's counters mark their roots, and the dynamic root that holds one is loaded with it ticked.
				page = browser.Get("MonitorProfiles/MonitorProfileEditMonitor.aspx?action=update&tech=19003&techName=AppDynamics&profile=4004&monitor=4151");
				page = browser.Click(page, Uid(page, "BtnGetCounters"));
				page = browser.Click(page, Uid(page, "PostBackCommandGetCounters"));
				// The saved monitor's counters mark two roots as partly ticked.
				Assert.Equal(2, Regex.Matches(page.Html, "<li key=\"[0-9]+\" indeterminate=\"true\"").Count);
				page = browser.PostBack(page, Uid(page, "CountersRadTreeView"), "Expand:0");
				// Expanding root 0 loads its first child already ticked.
				Assert.Contains("value=\"0_0\" checked=\"checked\"", page.Html);
			}
			finally
			{
				// Stopping the listener ends Serve's blocked accept.
				listener.Stop();
			}
		}

		/// <summary>A monitoring server that lists two applications and knows nothing else.</summary>
		private static void Serve(TcpListener listener)
		{
			// Serves one connection at a time until the listener is stopped, whose SocketException
			// ends the loop quietly.
			try
			{
				while (true)
					using (var client = listener.AcceptTcpClient())
					using (var stream = client.GetStream())
					{
						var reader = new StreamReader(stream);
						// Only the request line is checked; the loop that follows skips the
						// headers up to the blank line.
						var request = reader.ReadLine() ?? "";
						while (!string.IsNullOrEmpty(reader.ReadLine()))
						{
						}
						// The trailing space means only the bare path matches; a query string or
						// any other path gets a 404.
						var body = request.StartsWith("GET /controller/rest/applications/ ")
							? "<applications><application><id>7</id><name>Shop</name></application><application><id>8</id><name>Billing</name></application></applications>"
							: null;
						// The body is ASCII, so its character count is its byte count; HTTP/1.0
						// and closing the client end each reply.
						var reply = body == null ? "HTTP/1.0 404 Not Found\r\nContent-Length: 0\r\n\r\n"
							: string.Format("HTTP/1.0 200 OK\r\nContent-Type: text/xml\r\nContent-Length: {0}\r\n\r\n{1}", body.Length, body);
						var bytes = Encoding.ASCII.GetBytes(reply);
						stream.Write(bytes, 0, bytes.Length);
					}
			}
			catch (SocketException)
			{
			}
		}

		private static Page Call(Browser browser, string method, string json)
		{
			// Methods of the listener service take their arguments as a JSON body.
			return browser.Post("Services/MIListenerService.asmx/" + method, new StringContent(json, Encoding.UTF8, "application/json"));
		}

		/// <summary>The full name of the page's field or control whose name ends with the given ID.</summary>
		private static string Uid(Page page, string id)
		{
			// Requires a $ before the id, so only names inside a container match; when no name
			// attribute has it, a quoted postback target in script, raw or as &#39;, is tried, and
			// "" is returned if neither is found.
			var name = Regex.Match(page.Html, "name=\"([^\"]*\\$" + Regex.Escape(id) + ")\"").Groups[1].Value;
			return name.Length > 0 ? name : Regex.Match(page.Html, "(?:'|&#39;)([^'&]*\\$" + Regex.Escape(id) + ")(?:'|&#39;)").Groups[1].Value;
		}

		/// <summary>The posted row selection of a grid.</summary>
		private static Dictionary<string, string> Select(Page page, string grid, params int[] rows)
		{
			// Rows are joined with commas, so rows 0 and 2 post "0,2", and no rows posts "".
			return new Dictionary<string, string> { { Uid(page, grid + "$selected"), string.Join(",", rows) } };
		}
	}
}
