/*
 * Lets the user pick a New Relic application for the edited monitor. The API key and the name
 * filter are kept in an XML configuration file under the installation's data directory, the
 * application list is fetched page by page over HTTP, and the choice is stored in the session
 * monitor. Here the session fields carry other meanings: ServerName holds the application name,
 * UserName the API key and Password the application ID. The flow is key entry (saved to the file),
 * then GetApplications (fills the drop-down), then a selection that stores the choice and enables
 * the parent's BtnGetCounters button.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.Common.Configuration;
using IXVEVO.PC.MonitorProfileManager.Monitors;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Linq;
using System.Xml.XPath;

namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.PropertiesControls
{
	public partial class NewRelicPropertiesControl : MonitorPropertiesControlBase
	{
		#region Fields

		private const string NEW_RELIC_CONFIG = @"monitors\NewRelicConfiguration.xml";
		private const string BASE_URI = "baseURI";
		private const string APPLICATIONS_XML_SUFFIX = "applicationsSuffix";
		private const string API_KEY = "RESTAPIKey";
        private const string APP_FILTER_KEY = "AppFilterKey";
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(NewRelicPropertiesControl));

		#endregion

		/// <summary>
		/// Each read reloads the configuration file. The value is whatever the file holds, not the
		/// text box, so a key typed by the user takes effect only after APIKey_TextChanged has
		/// saved it.
		/// </summary>
		private string RESTAPIKey
		{
			get
			{
				return GetNewRelicConfigProperty(API_KEY);
			}
		}

		private string AppFilterKey
		{
			get
			{
				return GetNewRelicConfigProperty(APP_FILTER_KEY);
			}
		}

		/// <summary>
		/// Example: baseURI "base" with applicationsSuffix "apps.xml" gives "base/apps.xml".
		/// </summary>
		private string newRelicApplicationsXmlUrl
		{
			get
			{
				return string.Format("{0}/{1}", GetNewRelicConfigProperty(BASE_URI), GetNewRelicConfigProperty(APPLICATIONS_XML_SUFFIX));
			}
		}

		protected override void CreateMonitorProperties()
		{
			_monitorProperties = new SiteScopeProperties();
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			PageHeaderManager.RegisterJavascriptInclude(Page, "NewRelicPropertiesControl.ascx.js", ResolveUrl("NewRelicPropertiesControl.ascx.js"));
			if (Page.IsPostBack)
				return;
			((Button)Parent.FindControl("BtnGetCounters")).Attributes.Add("disabled", "disabled");
			ddApplications.Items.Clear();
			// The placeholder has the value "0", which Applications_SelectedIndexChanged treats as
			// no selection.
			ddApplications.Items.Add(new ListItem(string.Format("{0}{1}{2}", "-", Localizer.Translate(Page, "ListSelectResource1.Text"), "-"), "0"));
			LoadProperties();
		}

		public override void LoadProperties()
		{
			TxtAPIKey.Text = RESTAPIKey;
			TxtFilterKey.Text = AppFilterKey;
			TxtAPIKey.Focus();
			GetApplications.Enabled = true;

			// An existing monitor with both an application name and an API key is shown locked:
			// the key comes from the session, not the file, and the list is fetched at once.
			if (MonitorProfileSessionStorage.GetMonitorInfo(Session) != null && MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor != null && !string.IsNullOrEmpty(MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.ServerName)
				&& !string.IsNullOrEmpty(MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.UserName))
			{
				TxtAPIKey.Text = MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.UserName;
				TxtAPIKey.Enabled = false;
				GetApplications.Enabled = false;
				ddApplications.Items.Clear();
				var apps = FetchApplications();
				if (apps.Count != 0)
				{
					foreach (var app in apps)
						ddApplications.Items.Add(new ListItem(app.Value, app.Key));

					// The stored application ID (kept in Password) picks the entry. If that
					// application is no longer returned, nothing is selected.
					var selectedItem = ddApplications.Items.FindByValue(MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.Password);
					if (selectedItem != null)
						selectedItem.Selected = true;
				}
				else
					ddApplications.Items.Add(new ListItem("-No Applications-"));
			}
		}

		public override void StoreProperties()
		{
			if (MonitorProfileSessionStorage.GetMonitorInfo(Session) != null && MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor != null)
			{
				// The application name, API key and application ID go into ServerName, UserName
				// and Password respectively.
				MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.ServerName = ddApplications.SelectedItem.Text;
				MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.UserName = TxtAPIKey.Text;
				MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.Password = ddApplications.SelectedValue;
			}

			// This call builds _monitorProperties and loads its tree from the session XML, which
			// SaveMonitorData then writes back unchanged.
			var monitorProperties = (SiteScopeProperties)GetMonitorProperties();
			SaveMonitorData();
		}

		private string GetNewRelicConfigProperty(string propertyName)
		{
			try
			{
				var newRelicConfigPath = Path.Combine(LocalInstallation.GetDatDirectoryPath(), NEW_RELIC_CONFIG);
				var newRelicConfigElement = XDocument.Load(newRelicConfigPath);

				// A missing file, a missing key or unreadable XML all end in the catch, so callers
				// get null for any failure.
				return newRelicConfigElement.XPathSelectElements(string.Format("//add[@key='{0}']", propertyName)).Attributes("value").FirstOrDefault().Value;
			}
			catch (Exception ex)
			{
				_logger.ErrorEx(string.Format("Failed To Get New Relic Configuration {0} Property From {1} File", propertyName, NEW_RELIC_CONFIG), ex.Message);
				return null;
			}
		}

		private void SetNewRelicConfigProperty(string propertyName, string value)
		{
			try
			{
				var newRelicConfigPath = Path.Combine(LocalInstallation.GetDatDirectoryPath(), NEW_RELIC_CONFIG);
				var newRelicConfigElement = XDocument.Load(newRelicConfigPath);

				// Adds a new add element under the first appSettings when the key is absent,
				// otherwise overwrites its value, and then saves the whole file.
				if (newRelicConfigElement.XPathSelectElements(string.Format("//add[@key='{0}']", propertyName)).Count() == 0)
					newRelicConfigElement.Descendants("appSettings").FirstOrDefault().Add(new XElement("add", new XAttribute("key", propertyName), new XAttribute("value", value)));
				else
					newRelicConfigElement.XPathSelectElements(string.Format("//add[@key='{0}']", propertyName)).Attributes("value").FirstOrDefault().Value = value;

				newRelicConfigElement.Save(newRelicConfigPath);
			}
			catch (Exception ex)
			{
				_logger.ErrorEx(string.Format("Failed To Set New Relic Configuration {0} Property From {1} File", propertyName, NEW_RELIC_CONFIG), ex.Message);
			}
		}

		protected void Applications_SelectedIndexChanged(object sender, EventArgs e)
		{
			StoreProperties();

			if (ddApplications.SelectedValue != "0")
				((Button)Parent.FindControl("BtnGetCounters")).Attributes.Remove("disabled");
			else
				((Button)Parent.FindControl("BtnGetCounters")).Attributes.Add("disabled", "disabled");
		}

		/// <summary>
		/// The key is written to the configuration file on each change. An empty box is not saved
		/// and disables GetApplications instead.
		/// </summary>
		protected void APIKey_TextChanged(object sender, EventArgs e)
		{
			if (!string.IsNullOrEmpty(TxtAPIKey.Text))
			{
				SetNewRelicConfigProperty(API_KEY, TxtAPIKey.Text);
				GetApplications.Enabled = true;
			}
			else
				GetApplications.Enabled = false;
		}

		protected void Filter_TextChanged(object sender, EventArgs e)
		{
			SetNewRelicConfigProperty(APP_FILTER_KEY, TxtFilterKey.Text);
			// Clearing also removes the placeholder, so the list stays empty until applications
			// are loaded again with the new filter.
			ddApplications.Items.Clear();
		}


		/// <summary>
		/// Any failure while fetching, whether network, parsing or duplicate IDs, is logged, shows
		/// an alert on the page and returns an empty dictionary.
		/// </summary>
		private Dictionary<string, string> FetchApplications()
		{
			var listValues = new Dictionary<string, string>();
			try
			{
				GetNextPage(newRelicApplicationsXmlUrl, ref listValues);
				return listValues;
			}
			catch (Exception ex)
			{
				_logger.ErrorEx("Failed To Fetch Applications From New Relic:", ex);
				ScriptManager.RegisterClientScriptBlock(Page, Page.GetType(), Guid.NewGuid().ToString(), "alert(failedToFetchApplicationsFromNewRelicStr);", true);
			}
			return new Dictionary<string, string>();
		}

		/// <summary>
		/// Reads the whole body and maps each application element under applications from its id to
		/// its name.
		/// </summary>
		private static Dictionary<string, string> ParseApplicationsResponse(HttpWebResponse response)
		{
			Dictionary<string, string> dictionary;
			using (var streamReader = new StreamReader(response.GetResponseStream()))
				dictionary = XDocument.Parse(streamReader.ReadToEnd()).Root.Descendants("applications").Elements("application").ToDictionary<XElement, string, string>(c => c.Element("id").Value, c => c.Element("name").Value);
			return dictionary;
		}

		private void GetNextPage(string url, ref Dictionary<string, string> listValues)
		{
			// The filter is appended to every URL that does not already carry it, including
			// next-page links taken from the Link header.
			if (!string.IsNullOrEmpty(AppFilterKey) && !url.Contains("filter[name]") && !url.Contains("filter%5Bname%5D"))
				url = string.Format("{0}{1}filter[name]={2}", url, url.Contains("?") ? "&" : "?", Uri.EscapeDataString(AppFilterKey));

			var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
			httpWebRequest.Headers.Add("X-Api-Key", RESTAPIKey);
			var response = (HttpWebResponse)httpWebRequest.GetResponse();


			using (StreamReader streamReader = new StreamReader(response.GetResponseStream()))
			{
				XDocument xdoc = XDocument.Parse(streamReader.ReadToEnd());
				// Pages are merged into one dictionary keyed by application ID. An ID seen twice,
				// within a page or across pages, makes ToDictionary throw, and FetchApplications
				// catches that.
				listValues =
				listValues.Concat(xdoc.Root.Descendants("applications").Elements("application").ToDictionary<XElement, string, string>(c => c.Element("id").Value, c => c.Element("name").Value))
					.ToDictionary(s => s.Key, s => s.Value);
			}

			if (response.Headers["Link"] != null)
			{
				// Example: a Link header `<base?page=2>; rel="next", <base?page=4>; rel="last"`
				// splits into two entries. The first one matches, the part before its ';' is
				// stripped of angle brackets and requested next. The recursion stops once a
				// response has no Link header or no next entry.
				var linkRelValue = response.Headers.Get("Link").Split(',');

				var nextPageURL = linkRelValue.FirstOrDefault(s => s.Split(';')[1].Trim() == "rel=\"next\"");
				if (string.IsNullOrEmpty(nextPageURL))
				{
					// Fallback for a rel part written differently, such as without quotes, matched
					// by any occurrence of "next".
					nextPageURL = linkRelValue.FirstOrDefault(s => s.Split(';')[1].Contains("next"));
				}

				if (!string.IsNullOrEmpty(nextPageURL))
				{
					GetNextPage(Regex.Replace(nextPageURL.Split(';')[0], @"[<>]", string.Empty), ref listValues);
				}
			}

		}

		protected void OnGetApplicationsClick(object sender, EventArgs e)
		{
			LoadApplications();
			ScriptManager.RegisterClientScriptBlock(Page, Page.GetType(), Guid.NewGuid().ToString(), "showPage();", true);
		}

		private void LoadApplications()
		{
			if (!string.IsNullOrEmpty(TxtAPIKey.Text))
			{
				// Rebuilds the list from scratch with the "0" placeholder first. The count checked
				// below is therefore at least one, so the list is enabled whenever a key was
				// entered.
				ddApplications.Items.Clear();
				ddApplications.Items.Add(new ListItem(string.Format("{0}{1}{2}", "-", Localizer.Translate(Page, "ListSelectResource1.Text"), "-"), "0"));
				var apps = FetchApplications();
				foreach (var app in apps)
				{
					ddApplications.Items.Add(new ListItem(app.Value, app.Key));
				}

				if (ddApplications.Items.Count > 0)
				{
					ddApplications.Enabled = true;
				}
			}
			else
			{
				ScriptManager.RegisterClientScriptBlock(Page, Page.GetType(), Guid.NewGuid().ToString(), "alert(apiKeyCannotBeEmptyStr);", true);
			}
		}

		protected void ddApplications_OnSelectedIndexChanged(object sender, EventArgs e)
		{
			StoreProperties();
		}
	}
}
