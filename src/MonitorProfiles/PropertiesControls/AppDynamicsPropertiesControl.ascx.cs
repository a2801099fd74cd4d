namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.PropertiesControls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Configuration;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Security;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Xml.Linq;
    using IXVEVO.LT.Logger;
    using IXVEVO.PC.Common.Configuration;
    using IXVEVO.PC.MonitorProfileManager;
    using IXVEVO.PC.MonitorProfileManager.Monitors;
    using Telerik.Web.UI;

    /// <summary>
    /// The AppDynamics properties control class
    /// </summary>
    public partial class AppDynamicsPropertiesControl : MonitorPropertiesControlBase
    {
        #region Private Members

        #region Variables

        /// <summary>
        /// Logger
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AppDynamicsPropertiesControl));

        #endregion Variables

        #region Constants

        /// <summary>
        /// The session key where edited measurements that were saved and returned are keept
        /// </summary>
        public static readonly string AppDynamicsEditSelectedMeasurementsKey = "AppDynamicsEditSelectedMeasurements";

        /// <summary>
        /// Path to the configuration file for the App Dynamics
        /// </summary>
        private static readonly string AppDynamicsConfigPath = @"monitors\AppDynamicsConfiguration.xml";

        /// <summary>
        /// The default username suffix which is appended to the user name
        /// </summary>
        private static readonly string DefaultUsernameSuffix = GetAppDynamicsConfigProperty("UsernameSuffix", "@customer1");

        /// <summary>
        /// App server information if the keys are not integers
        /// </summary>
        private static readonly KeyValuePair<string, string> AppDynamicsDatabase = new KeyValuePair<string, string>("Database Monitoring", "Databases");
        /// <summary>
        /// The first two special cases are keyed by application name, and those keys are also shown
        /// in the list. Keys are also used as the REST path segment, so changing one changes which
        /// URL is probed.
        /// </summary>
        private static readonly KeyValuePair<string, string> AppDynamicsServerInfrastructure = new KeyValuePair<string, string>("Server & Infrastructure Monitoring", "Application Infrastructure Performance");
        /// <summary>
        /// This key parses as an integer, so addSpecialCaseApp lists it under the metric name
        /// ("AppDynamics Analytics") instead of under the key.
        /// </summary>
        private static readonly KeyValuePair<string, string> AppDynamicsAnalytics = new KeyValuePair<string, string>("2", "AppDynamics Analytics");

        #endregion Constants

        #endregion // Private Members

        #region Public Properties

        /// <summary>
        /// Session-scoped state shared by every request of the same session. It returns null when
        /// nothing was stored or the stored object has another type.
        /// </summary>
        public static AppDynamicsEditSelectedMeasurementsParams AppDynamicsEditSelectedMeasurements
        {
            get { return HttpContext.Current.Session[AppDynamicsEditSelectedMeasurementsKey ] as AppDynamicsEditSelectedMeasurementsParams; }
            set { HttpContext.Current.Session[AppDynamicsEditSelectedMeasurementsKey ] = value; }
        }

        #endregion // Public Properties

        #region Protected and Public Methods

        /// <summary>
        /// Create monitor properties 
        /// </summary>
        protected override void CreateMonitorProperties()
        {
            // StoreProperties casts GetMonitorProperties() to SiteScopeProperties, so this type
            // has to stay in step with that cast.
            _monitorProperties = new SiteScopeProperties();
        }

        /// <summary>
        ///  Page load event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(Page, "AppDynamicsPropertiesControl.ascx.js", ResolveUrl("AppDynamicsPropertiesControl.ascx.js"));

            // On the first request the original counters must be captured before LoadProperties
            // runs. LoadProperties reaches ClearSelectedCounters, which reads OriginalHost,
            // AppName and SelectedMeasurements from that snapshot.
            if (!Page.IsPostBack)
            {
                // Must run before ClearApplications and LoadProperties; the later steps
                // dereference the object created here.
                StoreOriginalMeasurements();

                ClearApplications();
                LoadProperties();
            }
            else
            {
                // Posted field values are written to the session monitor first, so LoadProperties
                // then reloads from what was just stored.
                StoreProperties();
                LoadProperties();
            }
        }

        /// <summary>
        ///  Store the original measurements that were selected
        /// </summary>
        private void StoreOriginalMeasurements()
        {
            // The snapshot is taken once per first load. Later calls to ClearSelectedCounters
            // restore counters from it when the user returns to the original host and application.
            AppDynamicsEditSelectedMeasurements = new AppDynamicsEditSelectedMeasurementsParams(this)
            {
                SelectedMeasurements = MonitorProfileEditMonitor.GetSelectedMeasurementsTree()
            };
        }

        /// <summary>
        /// Event raised when selected application was changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddApplications_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reset the selected counters tree view and counters
            ClearTreeViewNodes();
            // This may mark the properties dirty, and StoreProperties then saves the newly
            // selected account.
            ClearSelectedCounters();

            StoreProperties();

            // Disable "Get Counters" button until an application is selected 
            if (ddApplications.SelectedValue != "0")
            {
                ((Button)Parent.FindControl("BtnGetCounters")).Attributes.Remove("disabled");
            }
            else
            {
                ((Button)Parent.FindControl("BtnGetCounters")).Attributes.Add("disabled", "disabled");
            }
        }

        /// <summary>
        /// Loads the monitor properties from the monitor properties into the fields - will be called when the page is loaded
        /// </summary>
        public override void LoadProperties()
        {
            MonitorProfileEditInfo monitorInfo = MonitorProfileSessionStorage.GetMonitorInfo(Session);
            if (monitorInfo != null && monitorInfo.EditedMonitor != null)
            {
				TxtServer.Text = monitorInfo.EditedMonitor.ServerName;
				TxtServer.Focus();
                var username = monitorInfo.EditedMonitor.UserName;
                // The stored user name carries the suffix added on save; it is stripped for
                // display. With the default suffix, "user@customer1" shows as "user". Names with a
                // different suffix are shown unchanged.
                TxtUserName.Text = !username.EndsWith(DefaultUsernameSuffix) ? username : username.Substring(0, username.IndexOf(DefaultUsernameSuffix));

                var password = monitorInfo.EditedMonitor.Password;
                if (!string.IsNullOrEmpty(password))
                {
                    // Only a mask of the same length is rendered. StoreProperties recognizes the
                    // unchanged mask and keeps the stored password.
                    TxtPassword.Attributes["value"] = GetPasswordMask(password.Length);
                }

                // Port, HTTPS and application fields are filled only when monitor data could be
                // loaded; otherwise they keep their current values.
                if (LoadMonitorData())
                {
                    //Server Info
                    var port = GetMonitorDataProperty("port");
                    if (!string.IsNullOrEmpty(port))
                    {
                        TxtPort.Text = port;
                    }
                    port = GetMonitorDataProperty("useHttps");
                    // Only the exact value "1" turns HTTPS on; a missing or any other value leaves
                    // it off.
                    ChkHttps.Checked = !string.IsNullOrEmpty(port) && port == @"1";

                    //Application Info
                    var appName = GetMonitorDataProperty("account") ?? string.Empty;
                    if (!Page.IsPostBack)
                    {
                        // For the first time
                        if (TxtServer.Text.Length > 0)
                        {
                            // Set before LoadApplications, because its call to
                            // ClearSelectedCounters compares against these values to decide
                            // whether to restore the original counters.
                            AppDynamicsEditSelectedMeasurements.OriginalHost = TxtServer.Text;
                            AppDynamicsEditSelectedMeasurements.AppName = appName;

                            // This contacts the AppDynamics server during the first page load. A
                            // failure leaves the list disabled with its placeholder item.
                            LoadApplications();
                        }
                    }
                    if (!string.IsNullOrEmpty(appName))
                    {
                        // Set the selected application
                        var appsListItem = ddApplications.Items.FindByValue(appName);
                        if (appsListItem != null)
                        {
                            appsListItem.Selected = true;
                            // On the first load no client event fires, so the handler is invoked
                            // directly. This enables "Get Counters" and, since AppName matches,
                            // restores the original counters.
                            if (!Page.IsPostBack)
                            {
                                // For the first time
                                ddApplications_SelectedIndexChanged(ddApplications, new EventArgs());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores the monitor properties from the fields into the monitor - will called before a save will be done
        /// </summary>
        public override void StoreProperties()
        {
            var monitorInfo = MonitorProfileSessionStorage.GetMonitorInfo(Session);
            if (monitorInfo != null && monitorInfo.EditedMonitor != null)
            {
                monitorInfo.EditedMonitor.ServerName = TxtServer.Text;

                // Store the user name and password
                var password = IsPasswordMask(TxtPassword.Text) ? monitorInfo.EditedMonitor.Password : TxtPassword.Text;
                // Credentials are always saved with the suffix appended (see
                // GetUsernameWithSuffix); LoadProperties strips it again.
                SaveCredentials(GetUsernameWithSuffix(), password);
            }

            var siteScopeProperties = (SiteScopeProperties)GetMonitorProperties();

            // Server info
            siteScopeProperties.Port = TxtPort.Text;
            siteScopeProperties.IsUsingHttps = ChkHttps.Checked;

            // Application info
            siteScopeProperties.Account = ddApplications.SelectedValue;
            // Unlike the Dynatrace control, this monitor stores the selected application as its
            // account.
            siteScopeProperties.IsUsingAccount = true;

            siteScopeProperties.InitializeMeasurements();
            // Monitor data is saved only when something marked the properties dirty, for example
            // ClearSelectedCounters after a change of application or host.
            if (siteScopeProperties.IsDirty)
            {
                SaveMonitorData();
            }
        }

        /// <summary>
        /// Event raised when "Get Applications" button was clicked
        /// </summary>
        /// <param name="sender">The event raiser</param>
        /// <param name="e">A collection of event arguments</param>
        protected void OnGetApplicationsClick(object sender, EventArgs e)
        {
            LoadApplications();
            ScriptManager.RegisterClientScriptBlock(Page, Page.GetType(), Guid.NewGuid().ToString(), @"showPage();", true);
        }

        #endregion // Protected and Public Methods
        
        #region Private Methods

        /// <summary>
        /// Load all AppDynamics applications
        /// </summary>
        /// <returns>True if succeeded, False otherwise</returns>
        private bool LoadApplications()
        {
            ClearTreeViewNodes();
            ClearApplications();
            ClearSelectedCounters();

            var succeded = false;
            // Returns null on an empty response or any failure; the list is then left cleared and
            // disabled.
            var applications = FetchApplications();
            if (applications != null)
            {
                // Add the AppDynamics special cases
                var specialCasesExist = addSpecialCaseApp(applications, AppDynamicsDatabase);
                // Each special case is probed only when the previous one passed, so a failed
                // database probe skips the other two.
                if (specialCasesExist)
                {
                    specialCasesExist = addSpecialCaseApp(applications, AppDynamicsServerInfrastructure);
                }
                if (specialCasesExist)
                {
                    specialCasesExist = addSpecialCaseApp(applications, AppDynamicsAnalytics);
                }

                if (applications.Count != 0)
                {
                    ddApplications.Items.Clear();
                    ddApplications.Enabled = true;
                    // Items.Clear above drops the placeholder added by ClearApplications and
                    // replaces it with a different "select" text. Value "0" marks "nothing
                    // selected" for the change handler.
                    ddApplications.Items.Add(new ListItem(string.Format(@"-{0}-", (Localizer.Translate(Page, @"ListSelectResource1.Text"))), @"0"));

                    foreach (var app in applications)
                    {
                        // Both text and value are the application name, not its id. The stored
                        // account is therefore a name, which LoadProperties matches with
                        // FindByValue.
                        ddApplications.Items.Add(new ListItem(app.Value, app.Value));
                    }

                    succeded = true;
                }
            }

            return succeded;
        }

        /// <summary>
        /// Add special cases applications
        /// </summary>
        /// <param name="applications">The applications dictionary</param>
        /// <param name="app">Application/s to add</param>
        /// <returns></returns>
        private bool addSpecialCaseApp(Dictionary<string, string> applications, KeyValuePair<string, string> app)
        {
            // A probe that fails, or that throws, counts as "not accessible", and the application
            // is not added.
            var isExist = checkAppAccessByName(app);
            if (isExist)
            {
                var key = Int32.TryParse(app.Key, out int value) ? app.Value : app.Key;
                // Dictionary.Add throws when the fetched list already holds this key.
                applications.Add(app.Key, key);
            }

            return isExist;
        }
        

        /// <summary>
        /// Check if the application exist
        /// </summary>
        /// <param name="app"></param>
        /// <returns></returns>
        private bool checkAppAccessByName(KeyValuePair<string, string> app)
        {
            var isExist = false;

            try
            {
                var response = GetWebResponse(app.Key);
                // Step one: the application path must return at least one application element.
                if (!string.IsNullOrEmpty(response))
                {
                    isExist = XDocument.Parse(response).Root.Elements(@"application").Count() > 0;
                }

                // Check that the application exposes the expected metric
                if (isExist)
                {
                    isExist = false;
                    // Step two: the metric list must contain an item whose name equals app.Value.
                    response = GetWebResponse(string.Format(@"{0}/metrics", app.Key));
                    if (!string.IsNullOrEmpty(response))
                    {
                        isExist = XDocument.Parse(response).Root.Elements(@"metric-item").Any(m => m.Element(@"name").Value == app.Value);
                    }
                }

                // Check that the metric path holds items
                if (isExist)
                {
                    isExist = false;
                    // Step three: the metric path itself must list items, e.g. "Database
                    // Monitoring/metrics?metric-path=Databases".
                    response = GetWebResponse(string.Format(@"{0}/metrics?metric-path={1}", app.Key, app.Value));
                    if (!string.IsNullOrEmpty(response))
                    {
                        isExist = XDocument.Parse(response).Root.Elements(@"metric-item").Count() > 0;
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed, so a partly completed probe reports false.
                _logger.ErrorEx(@"Failed to check for {0} access at AppDynamics:{1}{2}", app.Value, Environment.NewLine, e);
            }

            return isExist;
        }

        /// <summary>
        /// Clears all the counters in the monitors measurement xml
        /// </summary>
        public void ClearSelectedCounters()
        {
            // Only counter elements are removed; other children of the tree are kept.
            var monitorMeasurementsAndCounters = MonitorProfileEditMonitor.GetSelectedMeasurementsTree();

            // Delete all counters
            monitorMeasurementsAndCounters.Elements(@"counter").Remove();

            // Original counters come back only on the original host, and either with no
            // application list or with the original application selected. OriginalHost and AppName
            // start as empty strings, so these Equals calls have non-null receivers.
            if ((!ddApplications.Enabled || (ddApplications.Enabled && AppDynamicsEditSelectedMeasurements.AppName.Equals(ddApplications.SelectedValue))) && AppDynamicsEditSelectedMeasurements.OriginalHost.Equals(TxtServer.Text))
            {
                // We are coming back to the original app, so put all the original counters in the tree
                monitorMeasurementsAndCounters.Add(AppDynamicsEditSelectedMeasurements.SelectedMeasurements.Elements(@"counter"));
            }
            else
            {
                // Any other host or application leaves the counters empty and forces
                // StoreProperties to save.
                GetMonitorProperties().IsDirty = true;
            }

            // The edited tree is written back to the session monitor as unformatted XML so later
            // reads see the change.
            MonitorProfileSessionStorage.GetMonitorInfo(HttpContext.Current.Session).EditedMonitor.MeasurementsXML =
                MonitorHelper.GetUnformattedXmlString(monitorMeasurementsAndCounters);
        }

        /// <summary>
        /// Clear all application in the corresponding select element
        /// </summary>
        private void ClearApplications()
        {
            // Disable "Get Counters" button until an application is selected
            ((Button)Parent.FindControl("BtnGetCounters")).Attributes.Add("disabled", "disabled");

            ddApplications.Items.Clear();
            ddApplications.Items.Add(new ListItem(string.Format(@"-{0}-", (Localizer.Translate(Page, @"ListSelectResource2.Text"))), @"0"));
            ddApplications.Enabled = false;
        }

        /// <summary>
        /// Clear the tree view nodes of all the counters
        /// </summary>
        private void ClearTreeViewNodes()
        {
            var countersTreeView = FindTreeViewControl(Page, @"CountersRadTreeView");
            if (countersTreeView != null)
            {
                countersTreeView.Nodes.Clear();
                countersTreeView.Controls.Clear();
                countersTreeView.DataBind();

                // A new GUID key keeps this registration from being dropped as a duplicate of an
                // earlier one with the same type and key.
                ScriptManager.RegisterClientScriptBlock(Page, Page.GetType(), Guid.NewGuid().ToString(), string.Format(@"clearTreeNodes('{0}');", countersTreeView.ClientID), true);
            }
        }

        /// <summary>
        /// Finds the specified TreeView control in the page control tree given its ID; returns null if not found
        /// </summary>
        /// <param name="control">The page</param>
        /// <param name="id">The TreeView ID</param>
        /// <returns>The TreeView if found, null otherwise</returns>
        private RadTreeView FindTreeViewControl(Control control, string id)
        {
            // FindControl only searches the current naming container, so the method recurses
            // depth-first through all children. A control with this ID that is not a RadTreeView
            // is ignored.
            var treeView = control.FindControl(id);
            if (treeView is RadTreeView)
            {
                return treeView as RadTreeView;
            }
            foreach (Control child in control.Controls)
            {
                var subControl = FindTreeViewControl(child, id);
                if (subControl != null)
                {
                    return subControl;
                }
            }
            return null;
        }

        /// <summary>
        /// Fetch the applications from AppDynamics
        /// </summary>
        /// <returns>The applicatioins dictionary</returns>
        private Dictionary<string, string> FetchApplications()
        {
            Dictionary<string, string> applications = null;
            try
            {
                // An empty relative path requests the application list at
                // ".../controller/rest/applications/".
                var response = GetWebResponse(string.Empty);
                if (!string.IsNullOrEmpty(response))
                {
                    // Applications are keyed by id. A duplicate id makes ToDictionary throw, which
                    // ends in the catch below and returns null.
                    applications = XDocument.Parse(response).Root.Elements(@"application").OrderBy(app => app.Element(@"name").ToString()).ToDictionary(c => c.Element(@"id").Value, c => c.Element(@"name").Value);
                }
            }
            catch (Exception e)
            {
                // The user is alerted in the browser as well as in the log; the method returns
                // null.
                ScriptManager.RegisterClientScriptBlock(Page, Page.GetType(), Guid.NewGuid().ToString(), @"alert(failedToFetchApplicationsFromAppDynamicsStr);", true);
                _logger.ErrorEx(@"Failed to fetch Applications from AppDynamics:{0}{1}", Environment.NewLine, e);
            }

            return applications;
        }

        /// <summary>
        /// Sends WebRequest and returns WebResponse parsed into stream
        /// </summary>
        /// <param name="relativeUri">Relative uri of webresponse</param>
        /// <returns>HTTP response</returns>
        private string GetWebResponse(string relativeUri)
        {
            _logger.Entry($@"GetWebResponse - relativeUri = ""{relativeUri}""");

            var uriBuilder = new StringBuilder();
            uriBuilder.AppendFormat(@"{0}://{1}", ChkHttps.Checked ? "https" : "http", TxtServer.Text);
            if (TxtPort.Text.Length > 0)
            {
                uriBuilder.AppendFormat(@":{0}", TxtPort.Text);
            }
            uriBuilder.Append(@"/controller/rest/applications/");
            if (!String.IsNullOrEmpty(relativeUri))
            {
                uriBuilder.Append(relativeUri);
            }

            var requestUri = uriBuilder.ToString();
            _logger.DebugEx(@"Reguest URI: {0}", requestUri);

            var request = (HttpWebRequest)WebRequest.Create(requestUri);
            // Timeout in milliseconds, 5000 when the configuration file has no readable value. The
            // file is reopened on each request.
            request.Timeout = GetAppDynamicsConfigProperty<int>(@"HttpTimeout", 5000);
            // Only certificates with no SSL policy errors are accepted for this request.
            request.ServerCertificateValidationCallback =
                               ((sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None);

            // Basic Authentication
            var password = MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.Password;
            // The password comes from the session monitor, not the text box. On postback it is
            // current only because StoreProperties ran first.
            if (TxtUserName.Text.Length > 0 || password.Length > 0)
            {
                // Basic credentials are "name-with-suffix:password", encoded as ISO-8859-1 and
                // then base64.
                string credentials = Convert.ToBase64String(Encoding.GetEncoding(@"ISO-8859-1").GetBytes(string.Format(@"{0}:{1}", GetUsernameWithSuffix(), password)));
                request.Headers.Add(@"Authorization", string.Format(@"Basic {0}", credentials));
            }

            // Non-success HTTP status codes surface as a WebException from GetResponse; the
            // callers catch and log it.
            var stream = ((HttpWebResponse)request.GetResponse()).GetResponseStream();

            string response = null;
            using (var reader = new StreamReader(stream))
            {
                response = reader.ReadToEnd();
            }

            _logger.Exit(@"GetWebResponse");

            return response;
        }

        /// <summary>
        /// Get the username with the default username suffix
        /// </summary>
        /// <returns>Username with the suffix</returns>
        private string GetUsernameWithSuffix()
        {
            // Any name already containing "@" is sent as typed. Otherwise the suffix is appended,
            // e.g. "user" becomes "user@customer1" with the default.
            return (TxtUserName.Text.Contains(@"@")) ? TxtUserName.Text : (TxtUserName.Text + DefaultUsernameSuffix);
        }

        /// <summary>
        /// Reads a property from the AppDynamics configuration file
        /// </summary>
        /// <typeparam name="T">The property type</typeparam>
        /// <param name="propertyName">The property name</param>
        /// <param name="defaultValue">The value returned when the property can't be read</param>
        /// <returns>The property value, or the default value on failure</returns>
        private static T GetAppDynamicsConfigProperty<T>(string propertyName, T defaultValue)
        {
            try
            {
                var configFileMap = new ExeConfigurationFileMap
                {
                    ExeConfigFilename = Path.Combine(LocalInstallation.GetDatDirectoryPath(), AppDynamicsConfigPath)
                };
                // The file is opened as a mapped exe configuration, so settings are read from its
                // appSettings section.
                var configuration = ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);
                var converter = TypeDescriptor.GetConverter(typeof(T));
                // A missing file, a missing key or a failed conversion all end in the catch and
                // yield the default. DefaultUsernameSuffix reads this once per application domain.
                var value = configuration.AppSettings.Settings[propertyName].Value;
                return (T)converter.ConvertFromString(value);
            }
            catch (Exception e)
            {
                _logger.ErrorEx(string.Format(@"Failed To Get App Dynamics Configuration {0} Property From {1} File", propertyName, AppDynamicsConfigPath), e.Message);
                return defaultValue;
            }
        }

        #endregion
    }

    /// <summary>
    /// Edited AppDynamics Selected Measurements Parameters
    /// </summary>
    public class AppDynamicsEditSelectedMeasurementsParams
    {
        /// <summary>
        /// Initializers
        /// </summary>
        /// <param name="instance"></param>
        public AppDynamicsEditSelectedMeasurementsParams(AppDynamicsPropertiesControl instance)
        {
            AppDynamicsPropertiesControlInstance = instance;
            // Empty strings, not null, because ClearSelectedCounters calls Equals on both.
            OriginalHost = string.Empty;
            AppName = string.Empty;
        }

        #region Public Methods And Properties

        public XElement SelectedMeasurements { get; set; }
        public string OriginalHost { get; set; }
        public string AppName { get; set; }
        public AppDynamicsPropertiesControl AppDynamicsPropertiesControlInstance { get; private set; }
        #endregion
    }
}
