using System;
using System.Collections.ObjectModel;
using System.Web;
using System.Web.UI;
using System.Xml.Linq;
using System.Xml.XPath;
using IXVEVO.LT.Logger;
using IXVEVO.PC.MonitorProfileManager;
using IXVEVO.PC.WebUI.UI;

namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles
{
    public partial class MonitorProfileAddMonitor : PageBase
    {
        protected const string TIMEOUT_ERROR_MSG = "Timeout occurred while loading monitors.";
        protected const string GENERAL_LOADING_ERROR_MSG = "Error occurred while loading monitors";
        protected const string TIMEOUT_USER_MSG = "TIMEOUT_USER_MSG";
        protected const string GENERAL_LOADING_ERROR_USER_MSG = "GENERAL_LOADING_ERROR_USER_MSG";
        protected const string USER_MSG_SUFFIX_TRY_AGAIN = "USER_MSG_SUFFIX_TRY_AGAIN";
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(MonitorProfileAddMonitor));
        [Serializable]
        protected struct AvailableMonitorsGridRecord
        {
            public string ProfileID { get; set; }
            public string ID { get; set; }
            /// <summary>
            /// URL ENCODED value of Monitor - for save to css file!!!
            /// </summary>
            public string MonitorHdn { get; set; }
            /// <summary>
            /// This is the value DISPLAYED in the Monitor column (user friendly)
            /// </summary>
            public string Monitor { get; set; }
            public string Category { get; set; }
            public string HelpTopicID { get; set; }
            public string MonitorIcon { get; set; }
        }


        protected void Page_Load(object sender, EventArgs e)
        {
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(Telerik.Web.UI.RadGrid), IXVEVO.LT.Model.GlobalConst.Skins.Windsor);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(Telerik.Web.UI.RadWindow), IXVEVO.LT.Model.GlobalConst.Skins.Windsor);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(Telerik.Web.UI.RadToolBar), IXVEVO.LT.Model.GlobalConst.Skins.Windsor);

            // Keeps the session alive while the page is open, since ProfileId and RunId are read
            // from it on each fill.
            EnableSessionKeepAlive();

            if (!this.Page.IsPostBack)
            {
                PageHeaderManager.RegisterJavascriptInclude(this, "MonitorProfileContent.aspx.js", ResolveUrl("~/MonitorProfiles/MonitorProfileContent.aspx.js"));
                PageHeaderManager.RegisterJavascriptInclude(this, "WindowOperations.js", ResolveUrl("~/JS/WindowOperations.js"));
                PageHeaderManager.RegisterJavascriptInclude(this, "MonitorProfileAddMonitor.aspx.js", ResolveUrl("~/MonitorProfiles/MonitorProfileAddMonitor.aspx.js"));
                // Added only on the first load. Partial postbacks from the button must not run the
                // page-load script again.
                ScriptManager.RegisterStartupScript(this, this.GetType(), Guid.NewGuid().ToString(), "onAddMonitorPageLoad();", true);
            }
        }

        /// <summary>
        /// Kept in the user's session, so each user has their own collection; each click of
        /// BtnGetAvailableMonitors replaces it for that user, and NeedDataSource binds
        /// whatever that user's latest fill left behind.
        /// </summary>
        private Collection<AvailableMonitorsGridRecord> _records
        {
            get { return this.Session["MonitorProfileAddMonitor.Records"] as Collection<AvailableMonitorsGridRecord>; }
            set { this.Session["MonitorProfileAddMonitor.Records"] = value; }
        }
        protected void RadGridAvailableMonitors_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
        {
            RadGridAvailableMonitors.DataSource = _records;
        }

        protected void BtnGetAvailableMonitors_Click(object sender, EventArgs e)
        {
            try
            {
                FillMonitorsGridData();
                // Clearing DataSource before Rebind makes the grid raise NeedDataSource again,
                // which picks up the freshly filled _records.
                RadGridAvailableMonitors.DataSource = null;
                RadGridAvailableMonitors.Rebind();
                UpdatePanelAvailableMonitors.Update();
            }
            finally
            {
                // Registered in finally so the client callback runs even when filling or rebinding
                // throws. That lets the page leave its loading state on every outcome.
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Guid.NewGuid().ToString(), "onFinishGetAvailableMonitors();", true);
            }
        }

        protected void FillMonitorsGridData()
        {
            _logger.Entry("FillMonitorsGridData");

            // A new empty collection is assigned before the fetch, so when the tree is null or
            // loading throws, the grid rebinds to zero rows instead of showing the previous list.
            _records = new Collection<AvailableMonitorsGridRecord>();

            XElement availableMonitorsTreeXML = GetAvailableMonitorsTree();
            if (availableMonitorsTreeXML == null)
            {
                return;
            }

            try
            {
                // load the monitorControls.xml
                XElement controlsXml = XElement.Load(Server.MapPath(ResolveUrl("~/MonitorProfiles/MonitorControls.xml")));

                int totalMonitorsCount = 0;
                int availableMonitorsCount = 0;

                foreach (XElement groupElement in availableMonitorsTreeXML.Elements("group"))
                {
                    foreach (XElement monitorElement in groupElement.Elements("monitor"))
                    {
                        totalMonitorsCount++;

                        // find Monitor node via its ID in the monitor controls XML
                        string monitorXPathString = string.Format("./components/component[@id = \"{0}\"]", monitorElement.Attribute("id").Value);
                        XElement monitorNode = controlsXml.XPathSelectElement(monitorXPathString);

                        // IsMonitorAvailable returns false for a null node, so monitorNode is
                        // never null inside this branch.
                        if (IsMonitorAvailable(monitorNode))
                        {
                            // the monitor is availabale - add it to the grid for display
                            AvailableMonitorsGridRecord monitor = new AvailableMonitorsGridRecord();

                            // The attributes id, presentation, groupName and MonitorIcon are read
                            // without null checks. If one is missing, a NullReferenceException
                            // ends the whole loop, and the catch below logs it. Records added
                            // before that point stay in the grid.
                            monitor.ID = monitorElement.Attribute("id").Value;
                            monitor.ProfileID = MonitorProfileSessionStorage.GetSessionParam(this.Session, "ProfileId");

                            // Monitor name displayed to user, tht html link for manual test run
                            monitor.Monitor = monitorElement.Attribute("presentation").Value;

                            // Value URLEncoded to be persisted to css file
                            monitor.MonitorHdn = this.Server.UrlPathEncode(monitorElement.Attribute("presentation").Value);

                            monitor.Category = groupElement.Attribute("groupName").Value;
                            monitor.MonitorIcon = monitorElement.Attribute("MonitorIcon").Value;

                            // The attribute is checked before its value is read, since Attribute
                            // returns null when the attribute is absent.
                            if (monitorNode.Attribute("helpTopicID") != null && !string.IsNullOrEmpty(monitorNode.Attribute("helpTopicID").Value))
                            {
                                monitor.HelpTopicID = monitorNode.Attribute("helpTopicID").Value;
                            }
                            else
                            {
                                // Fallback help topic for components whose helpTopicID is missing
                                // or empty.
                                monitor.HelpTopicID = "70002";
                            }

                            _records.Add(monitor);
                            availableMonitorsCount++;
                        }

                    }
                }
                // Example: 40 monitors in the tree with 35 matching usable components logs a total
                // of 40 and 35 available.
                _logger.Debug("Total Monitors from MESyncApp: " + totalMonitorsCount + ", Monitors available to add:" + availableMonitorsCount);
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }

            _logger.Exit("FillMonitorsGridData");
        }

        /// <summary>
        /// Gets the tree of monitors available to add to the profile from the monitor profile manager of the current run.
        /// </summary>
        /// <returns>The parsed monitors tree, or null if nothing was returned or an error occurred.</returns>
        protected XElement GetAvailableMonitorsTree()
        {
            _logger.Entry("GetAvailableMonitorsTree");

            XElement availableMonitors = null;
            // RunId is read from the session outside the try block, so a value that cannot be
            // converted throws to the caller instead of being shown through doOnError.
            int runId = Convert.ToInt32(MonitorProfileSessionStorage.GetSessionParam(this.Session, "RunId"));
            IMonitorProfileManager manager = new MonitorProfileManagerFactory().GetManager(runId);
            try
            {
                string availableMonitorsTree = manager.GetAvailableMonitors();

                if (String.IsNullOrEmpty(availableMonitorsTree))
                {
                    _logger.Error("Empty string returned from MESyncAppSvcProxy GetMonitorsCollection() method.\n Please check MESyncApp configuration");
                }
                else
                {
                    _logger.Debug("XML returned from MESyncAppSvcProxy GetMonitorsCollection() method:\n" + availableMonitorsTree);
                    // A parse failure here lands in the general catch, so malformed XML is
                    // reported to the user like any other loading error.
                    availableMonitors = XElement.Parse(availableMonitorsTree);
                }
            }
            catch (TimeoutException ex) // WCF did not response in time
            {

                string error = TIMEOUT_ERROR_MSG;
                _logger.Error(error, ex);

                // The user message is the translated text followed by the exception message.
                // HandleException then adds the try-again suffix.
                error = this.Translate(TIMEOUT_USER_MSG) + ": " + ex.Message;
                HandleException(ex, error);
            }
            catch (Exception ex) // General error - MESyncApp did not respond, or any other unexpected error.
            {
                string error = GENERAL_LOADING_ERROR_MSG;
                _logger.Error(error, ex);

                error = this.Translate(GENERAL_LOADING_ERROR_USER_MSG) + ": " + ex.Message;
                HandleException(ex, error);
            }

            _logger.Exit("GetAvailableMonitorsTree");

            // return resutls whether successful or not, as we need to prompt the user that an error occured.
            return availableMonitors;
        }

        /// <summary>
        /// Overload for errors that have no extra detail; it shows only the general user message.
        /// </summary>
        protected void HandleException(Exception ex)
        {
            string error = this.Translate(GENERAL_LOADING_ERROR_USER_MSG);
            HandleException(ex, error);
        }

        protected void HandleException(Exception ex, string errorMsg)
        {
            // The suffix is appended with no separator, so the translated texts have to carry
            // their own spacing.
            errorMsg += this.Translate(USER_MSG_SUFFIX_TRY_AGAIN);

            // Double quotes are turned into single quotes before JavaScript-encoding, and the
            // result is placed inside the double-quoted argument of doOnError, so the message
            // cannot end the string literal.
            string script = string.Format("doOnError(\"{0}\");", HttpUtility.JavaScriptStringEncode(errorMsg.Replace("\"", "'")));

            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Guid.NewGuid().ToString(), script, true);
        }


        /// <summary>
        /// Determine whether a monitor can be added to the monitor profile - if a monitor does not have a control, it cannot be rendered in the UI.
        /// There are a few monitors with no controls and they are used by platform to update account config and should not be added (can't be selected)
        /// </summary>
        /// <param name="monitorNode"></param>
        /// <returns></returns>
        protected bool IsMonitorAvailable(XElement monitorNode)
        {
            // A component that is missing from the controls XML cannot be rendered, so it is never
            // offered.
            if (monitorNode == null)
            {
                // if a monitor does not exist in monitorControls.xml, we will not make it available for selection
                return false;
            }

            // deprecated Monitors should not be available for adding to the Monitor Profile
            if (monitorNode.Attribute("deprecated") != null && monitorNode.Attribute("deprecated").Value.ToLower() == "true")
            {
                return false;
            }

            // Usable when both the properties and counters controls are named; one of them alone
            // is not enough.
            if ((monitorNode.Attribute("propertiesControl") != null) &&
                (!String.IsNullOrEmpty(monitorNode.Attribute("propertiesControl").Value)) &&
                (monitorNode.Attribute("countersControl") != null) &&
                (!String.IsNullOrEmpty(monitorNode.Attribute("countersControl").Value)))
            {
                return true;
            }

            // OFW EMControl
            if ((monitorNode.Attribute("dedicatedControl") != null) &&
                (!String.IsNullOrEmpty(monitorNode.Attribute("dedicatedControl").Value)))
            {
                return true;
            }

            return false;
        }
    }
}
