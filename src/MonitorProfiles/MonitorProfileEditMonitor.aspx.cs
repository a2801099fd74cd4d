/*
 * Runs a popup page for adding or updating one monitor in a profile. It reads the component entry
 * for the requested technology from MonitorControls.xml, loads the matching properties, counters
 * or dedicated user control, and keeps the monitor being edited in session through
 * MonitorProfileSessionStorage. Counters are fetched when the get-counters command posts back: the
 * entered properties are stored, the profile manager is asked for the available measurements, and
 * the result is handed to the counters control. The static web methods then serve the client tree.
 * LoadNodes returns child nodes with their check state, and HandleClientNodeCheckedEvent adds or
 * removes counters in the edited monitor's MeasurementsXML. Both depend on the session entries
 * NodesDictionary, MonitorCountersNodes and the page instance, which earlier requests must have
 * filled.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.MonitorProfileManager.Monitors;
using Telerik.Web.UI;
using System.Diagnostics;
using System.Xml;
using IXVEVO.PC.MonitorProfileManager;
using System.Xml.Linq;
using System.Web.Services;
using IXVEVO.PC.Web.UI.WebControls;
using IXVEVO.PC.Web.UI.UserSite.Templates;
using IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.PropertiesControls;
using IXVEVO.LT.ExceptionManager;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Common.Security;
using IXVEVO.PC.DataProcessor;
using IXVEVO.PC.OCTaskCreateSession;
using IXVEVO.PC.Web.Presentation.UserSite;
using IXVEVO.PC.Web.UI.UserSite.MonitorTemplates;
using IXVEVO.PC.LTOP.Proxy;
using IXVEVO.PC.MonitorProfileManager.operation_problem_inference_engine;

#endregion

namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles
{
    /// <summary>
    /// UI for edit the monitor metrics.
    /// This dialog pooped up when click "Add" or "Edit" button in MonitorProfileContent.aspx.
    /// </summary>
    public class MonitorProfileEditMonitor : PageBase, IPostBackCommandTarget
    {
        /// <summary>
        /// These three messages are written only to the log and are not translated; what the user
        /// sees is built from the translation keys further down, passed through Translate.
        /// </summary>
        protected const string TIMEOUT_ERROR_MSG = "Timeout occurred while extracting measurements.";
        protected const string GENERAL_MEASUREMENTS_ERROR_MSG_TEMPLATE = "Error occurred while extracting measurements from server {0}";
        protected const string EMPTY_MEASUREMENTS_ERROR_MSG = "Failed to retrieve measurements.\r\nEmpty string returned from MESyncAppSvcProxy GetMeasurementsCollection() method.\r\nPlease check the machine name, credentials, other supplied details and MESyncApp configuration";
        protected const string LABEL_EDIT_MONITOR_TITLE_PREFIX = "LABEL_EDIT_MONITOR_TITLE_PREFIX";

        /// <summary>
        /// These are resource keys passed to Translate, not display text. Most user error messages
        /// join one of them with the text of USER_MSG_SUFFIX_TRY_AGAIN.
        /// </summary>
        protected const string EMPTY_MEASUREMENTS_USER_MSG       = "EMPTY_MEASUREMENTS_USER_MSG";
        protected const string USER_MSG_SUFFIX_TRY_AGAIN = "USER_MSG_SUFFIX_TRY_AGAIN";
        protected const string TIMEOUT_USER_MSG = "TIMEOUT_USER_MSG";
        protected const string GENERAL_MEASUREMENTS_ERROR_USER_MSG         = "GENERAL_MEASUREMENTS_ERROR_USER_MSG";
        protected const string INVALID_EDIT_MONITOR_INFO = "INVALID_EDIT_MONITOR_INFO";
        protected const string ADD_NEW_MONITOR_TITILE = "ADD_NEW_MONITOR_TITILE";
        /// <summary>
        /// AddControlsToPage puts this folder in front of properties control names. Counters and
        /// dedicated control names get only the suffix, so those controls load relative to this
        /// page.
        /// </summary>
        private const string PROPERTIES_CONTROL_PATH = @"PropertiesControls\";
        private const string CONTROL_SUFFIX = ".ascx";
        /// <summary>
        /// This is the element name of a counter in both the available and the selected
        /// measurements trees; XCounter further down holds the same name as an XName.
        /// </summary>
        protected const string NODE_TAG_NAME_COUNTER = "counter";

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(MonitorProfileEditMonitor));

        /// <summary>
        /// These are set in AddControlsToPage on every Init, so each request builds them again. For
        /// a given tech, either the properties and counters pair or the dedicated control is used,
        /// never both kinds, and all stay null when no component entry matches.
        /// </summary>
        private MonitorPropertiesControlBase _monitorPropertiesControl;
        private MonitorCountersControlBase _monitorCountersControl;
        private Control _dedicatedControl;

        protected UpdatePanel UpdatePanelTitle;
        protected Label lblEditMonitorTitle;
        protected UpdatePanel UpdatePanelMonitorProperties;
        protected PlaceHolder PlaceholderMonitorProperties;
        protected UpdatePanel UpdatePanelGetCounters;
        protected Button BtnGetCounters;
        protected PostBackCommandButton PostBackCommandGetCounters;
        protected UpdatePanel UpdatePanelMonitorCounters;
        protected Panel Counters;
        protected PlaceHolder PlaceholderMonitorCounters;
        protected HelpButton btnHelp;
        protected UpdatePanel PanelSubmitButtons;
        protected Button BtnSave;
        protected Button btnCancel;

        /// <summary>
        /// Returns true in adding mode, otherwise returns false.
        /// </summary>
        protected bool IsAddingMode
        {
            // The action value is compared without regard to case. IsAddingMode and IsUpdateMode
            // are both false when action is missing or holds any other value; the page then keeps
            // the copied monitor and the default properties.
            get { return string.Compare(Request["action"], "add", true) == 0; }
        }

        /// <summary>
        /// Returns true in updat mode, otherwise returns false.
        /// </summary>
        protected bool IsUpdateMode
        {
            get { return string.Compare(Request["action"], "update", true) == 0; }
        }

        /// <summary>
        /// Returns true if parameter "rt" is 1, or user is in adding runtime monitor mode.
        /// </summary>
        protected bool IsRuntimeMode
        {
            // Only the exact value 1 counts. When true, Page_Load locks the credentials fields of
            // the properties control on first load.
            get { return string.Compare(Request["rt"], "1", true) == 0; }
        }

        /// <summary>
        /// Handler for Init event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            // Dynamic controls have to be added in Init, before view state and posted values are
            // applied, so that they exist with the same IDs on every postback and their events
            // still fire.
            base.OnInit(e);

            //add suitable controls for user select or config monitor properties. 
            AddControlsToPage();

        }

        /// <summary>
        /// Handler for Load event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {

            // These scripts and the skin are registered on every request, postbacks included; the
            // page's own script is registered only on first load further down.
            PageHeaderManager.RegisterJavascriptInclude(this, "MonitorProfileProperties.js", ResolveUrl("~/MonitorProfiles/PropertiesControls/MonitorProfileProperties.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "MonitorProfileContent.aspx.js",
                ResolveUrl("~/MonitorProfiles/MonitorProfileContent.aspx.js"));

            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar));

            PageHeaderManager.RegisterJavascriptInclude(this, "DialogWindowOperations.js",
               ResolveUrl("~/JS/DialogWindowOperations.js"));
            EnableSessionKeepAlive();

            // The loader is turned off only when the master page is a CleanAjaxTemplate; with any
            // other master this step is skipped.
            var masterPage = Page.Master as CleanAjaxTemplate;
            if (masterPage != null)
                masterPage.LoaderDisabled = true;

            btnHelp.Topic = Request["helpTopicID"];
            // Topic is taken from the query first, and the validation then clears it if it is not
            // a non-negative integer. The same call redirects to the error page when tech is
            // invalid, so the code after it runs only with a numeric tech.
            ValidateUrlQueryParameters();
            //Let CallBackCommandTarget handers has access to this instance.
            HttpContext.Current.Session["MonitorProfileEditMonitorInstance"] = this;                       
            
            if (!Page.IsPostBack)
            {
                // This runs on first load only. The session copy of the monitor must be created
                // here before StoreMonitorProperties writes into it, because that method reads
                // GetMonitorInfo(Session).EditedMonitor without a null check.
                InitializeMonitorProfileEditInfo();
                if (IsAddingMode)
                {
                    Title = Translate(ADD_NEW_MONITOR_TITILE);
                }
                StoreMonitorProperties();               
                // Pressing Enter in the form triggers the get-counters button instead of Save.
                Page.Form.DefaultButton = BtnGetCounters.UniqueID;                              

                if (_dedicatedControl is NetworkDelayMonitorControl)
                {
                    // For this dedicated control, Save calls the client saveClicked function and
                    // returns false, which cancels the postback, so BtnSave_Click does not run for
                    // it.
                    BtnSave.OnClientClick = "saveClicked();return false;";
                }

                // In runtime mode the credential fields of the properties control are locked on
                // first load, so only the other properties can be edited.
                if (IsRuntimeMode)
                    _monitorPropertiesControl.DisableCredentialsFields(true);

                PageHeaderManager.RegisterJavascriptInclude(this, "MonitorProfileEditMonitor.aspx.js",
                ResolveUrl("~/MonitorProfiles/MonitorProfileEditMonitor.aspx.js"));
            }

            // Registration happens on each request, so the command button can route its postback
            // to HandlePostBackCommand on this page instance.
            PostBackCommandGetCounters.RegisterCommandTarget(this);

        }

        /// <summary>
        /// Stores mornitor metrics' info to session object MonitorProfileEditMonitorInfo.
        /// Initializes dialog window and metric controls.
        /// </summary>
        protected void InitializeMonitorProfileEditInfo()
        {
            // RunId comes from session, while profile, name and monitor come from the query.
            // Convert.ToInt32 turns a missing value into 0 and throws on text that is not a
            // number.
            int runId = Convert.ToInt32(MonitorProfileSessionStorage.GetSessionParam(Session, "RunId"));
            int profileId = Convert.ToInt32(Request["profile"]);
            string profileName = Request["name"];
            int monitorId = Convert.ToInt32(Request["monitor"]);
            // CreateEditMonitorCopy builds the edit info for this monitor. In add mode its
            // EditedMonitor is then replaced by a new monitor from the manager of this run.
            MonitorProfileEditInfo info = MonitorProfileEditInfo.CreateEditMonitorCopy(runId, profileId, profileName, monitorId);
            
            if (IsAddingMode)
            {
                IMonitorProfileManager manager = new MonitorProfileManagerFactory().GetManager(runId);
                info.EditedMonitor = manager.GetNewMonitor();
            }
            // Later steps in this and later requests read and change this stored object instead of
            // keeping the monitor in page fields.
            MonitorProfileSessionStorage.SetMonitorInfo(Session, info);
        }

        /// <summary>
        /// Eventhandler of GetCounters button.
        /// Trigger the Editmonitor.aspx page to send request to MESyncApp by client script.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void BtnGetCounters_Click(object sender, EventArgs e)
        {
            // StoreProperties runs before the client script is queued, so the values typed into
            // the form are taken in before the client starts the counters request.
            if (_monitorPropertiesControl != null)
                _monitorPropertiesControl.StoreProperties();
            
            // A new GUID key each time stops the script block from being dropped as a duplicate of
            // one registered earlier with the same type and key.
            ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "onClientGetCountersClick();", true);
        }

        /// <summary>
        /// test LoadCounters successfully or not.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void countersControl_FinishedLoadingCounters(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Adds properties control, monitor metics control and dedicated control to the page.
        /// </summary>
        private void AddControlsToPage()
        {
            // This runs at Init, before ValidateUrlQueryParameters in Page_Load, so tech is still
            // unchecked here and is parsed again below before it goes into the XPath query.
            string techID = Request["tech"];

            // The configuration file maps each technology id to a component element whose name,
            // propertiesControl, countersControl or dedicatedControl attributes pick the user
            // controls to load.
            string configFilePath = Server.MapPath(ResolveUrl("~/MonitorProfiles/MonitorControls.xml"));
            XmlDocument document = new XmlDocument();
            document.Load(configFilePath);

            int techNumber;
            // Only a non-negative integer tech is placed into the XPath query. Anything else, for
            // example tech=abc, leaves componentNode null, so no control is added and the title
            // label keeps its markup text.
            XmlNode componentNode = Int32.TryParse(techID, out techNumber) && techNumber >= 0
                ? document.SelectSingleNode(string.Format("//component[@id='{0}']", techID))
                : null;
            if (componentNode != null)
            {
                // The name attribute is read without a check, so every component entry needs one.
                lblEditMonitorTitle.Text = Translate(LABEL_EDIT_MONITOR_TITLE_PREFIX) + " " + componentNode.Attributes["name"].Value;
                XmlAttribute dedicatedControlAttribute = componentNode.Attributes["dedicatedControl"];
                // Without a dedicatedControl attribute the generic pair is used: a properties
                // control and a counters control, each optional on its own.
                if (dedicatedControlAttribute == null)
                {
                    XmlAttribute propertiesControlAttribute = componentNode.Attributes["propertiesControl"];
                    if (propertiesControlAttribute != null)
                    {
                        string propertiesControlName = propertiesControlAttribute.Value;

                        // A value such as propertiesControl="Foo" loads
                        // PropertiesControls\Foo.ascx. The as cast gives null if the control does
                        // not derive from MonitorPropertiesControlBase.
                        _monitorPropertiesControl = Page.LoadControl(PROPERTIES_CONTROL_PATH + propertiesControlName + CONTROL_SUFFIX) as MonitorPropertiesControlBase;
                        // For this one properties control, Save is rendered disabled from the
                        // start through a plain HTML attribute.
                        if (propertiesControlName == "NewRelicPropertiesControl")
                        {
                            BtnSave.Attributes.Add("disabled", "disabled");
                        }
                        // Setting the ID to the control name keeps the control tree the same
                        // between requests, so posted values map back to the same control.
                        _monitorPropertiesControl.ID = propertiesControlName;
                        PlaceholderMonitorProperties.Controls.Add(_monitorPropertiesControl);
                    }

                    XmlAttribute countersControlAttribute = componentNode.Attributes["countersControl"];
                    if (countersControlAttribute != null)
                    {

                        string countersControlName = countersControlAttribute.Value;
                        // Counters controls load from the page's own folder, without the
                        // PropertiesControls prefix.
                        _monitorCountersControl = Page.LoadControl(countersControlName + CONTROL_SUFFIX) as MonitorCountersControlBase;
                        _monitorCountersControl.ID = countersControlName;
                        if (_monitorCountersControl != null)
                        {
                            (_monitorCountersControl).CheckSelectedCountersIfAny += new EventHandler(BtnSave_ChangeState);
                        }
                        PlaceholderMonitorCounters.Controls.Add(_monitorCountersControl);
                    }
                }
                else
                {
                    // A dedicated control replaces both generic controls. It goes into the
                    // properties placeholder, and the get-counters button is hidden, so that flow
                    // is not offered.
                    _dedicatedControl = Page.LoadControl(dedicatedControlAttribute.Value + CONTROL_SUFFIX);
                    _dedicatedControl.ID = dedicatedControlAttribute.Value;
                    BtnGetCounters.Visible = false;
                    PlaceholderMonitorProperties.Controls.Add(_dedicatedControl);
                }
            }
       }

        /// <summary>
        /// Gets the whole measurement tree from online presentation.
        /// </summary>
        /// <param name="errorMessage">when it is null means no erroe, else contain error message.</param>
        /// <returns></returns>
        protected string GetAvailableMeasurements(out string errorMessage)
        {
            //default path and recursive used to get the whole measurements
            return GetAvailableMeasurements(out errorMessage, null, false);
        }

        /// <summary>
        /// Gets available measurements according to the input parameters.
        /// </summary>
        /// <param name="errorMessage">when it is null means no erroe, else contain error message.</param>
        /// <param name="path">path of the node whose sub measurements tree is requested; null or empty for the whole tree.</param>
        /// <param name="recursive">whether the sub measurements tree is requested recursively.</param>
        /// <returns></returns>
        protected string GetAvailableMeasurements(out string errorMessage, string path, bool recursive)
        {
            _logger.Entry("GetAvailableMeasurements");
            // On success errorMessage stays an empty string rather than null, so callers test it
            // with IsNullOrEmpty. When no monitor is being edited, the method returns null with
            // the translated invalid-info message.
            errorMessage = string.Empty;
            string availableMeasurements = null;
            MonitorProfileEditInfo editInfo = MonitorProfileSessionStorage.GetMonitorInfo(Session);
            if (editInfo == null || editInfo.EditedMonitor == null)
            {
                _logger.Error(INVALID_EDIT_MONITOR_INFO);
                errorMessage = Translate(INVALID_EDIT_MONITOR_INFO);
                return availableMeasurements;
            }
            try
            {
                // A manager is created on each call for the run of the edited monitor.
                IMonitorProfileManager manager = new MonitorProfileManagerFactory().GetManager(editInfo.RunID);
            
            
                // Connection details come from the session copy of the monitor. MeasurementsXML
                // must be well-formed XML; otherwise XElement.Parse throws, and the general catch
                // reports an error for the server.
                var monitorProperties = new GeneralMonitorProperties
                {
                    TechName = MonitorProfileEditInfo.MonitorNameToTechName(editInfo.EditedMonitor.Name),
                    TechId = editInfo.EditedMonitor.MonitorID,
                    Server = editInfo.EditedMonitor.ServerName,
                    Username = editInfo.EditedMonitor.UserName,
                    Password = editInfo.EditedMonitor.Password,
                    MeasurementsTree = XElement.Parse(editInfo.EditedMonitor.MeasurementsXML)
                };

                // With a path, the request is narrowed to that branch by adding measurementId and
                // recursive props to the parsed tree; with no path the tree is passed unchanged.
                InsertPartialMeasurementParameters(path, recursive, monitorProperties);

                // The partial query runs first. Only for a whole-tree request (no path) does an
                // empty result fall back to the full query, and if that is empty too the user gets
                // the empty-measurements message. An empty result for a path request is not
                // treated as an error.
                availableMeasurements = MonitorHelper.GetPartialAvailableMeasurements(manager, editInfo.ProfileID, editInfo.EditedMonitor.ID, editInfo.RunID, monitorProperties);
                if (string.IsNullOrEmpty(availableMeasurements) && string.IsNullOrEmpty(path))
                {
                    availableMeasurements = MonitorHelper.GetAvailableMeasurements(manager, editInfo.ProfileID, editInfo.EditedMonitor.ID, editInfo.RunID, monitorProperties);
                }
                if (string.IsNullOrEmpty(availableMeasurements) && string.IsNullOrEmpty(path))
                {
                    _logger.Error(EMPTY_MEASUREMENTS_ERROR_MSG);
                    errorMessage = Translate(EMPTY_MEASUREMENTS_USER_MSG) + Translate(USER_MSG_SUFFIX_TRY_AGAIN);
                }
                else
                {
                    _logger.Debug("XML returned from MESyncAppSvcProxy GetMeasurementsCollection() method; Length=" + availableMeasurements.Length);
                }
                
            }
            catch (TimeoutException tEx)
            {
                // Timeouts are handled apart from other failures. In both cases an untranslated
                // message is logged with the exception, and errorMessage is then replaced with
                // translated text, so the log and the user see different wording.
                errorMessage = TIMEOUT_ERROR_MSG;
                _logger.Error(errorMessage, tEx);
                errorMessage = Translate(TIMEOUT_USER_MSG) + Translate(USER_MSG_SUFFIX_TRY_AGAIN);
            }
            catch (Exception ex)
            {
                // The server name in the logged message is the one the session monitor holds,
                // which is the server the request was built for.
                errorMessage = string.Format(GENERAL_MEASUREMENTS_ERROR_MSG_TEMPLATE, editInfo.EditedMonitor.ServerName);
                _logger.Error(errorMessage, ex);
                errorMessage = Translate(GENERAL_MEASUREMENTS_ERROR_USER_MSG) + Translate(USER_MSG_SUFFIX_TRY_AGAIN);
            }
            _logger.Exit("GetAvailableMeasurements");
            return availableMeasurements;
        }

        /// <summary>
        /// Adds two prop elements to the first monitorData element below the root: measurementId
        /// holding the path, and recursive holding 1 or 0. For example, path A/B with recursive
        /// true appends &lt;prop
        /// name="measurementId"&gt;&lt;value&gt;A/B&lt;/value&gt;&lt;/prop&gt; and &lt;prop
        /// name="recursive"&gt;&lt;value&gt;1&lt;/value&gt;&lt;/prop&gt;. Nothing changes when path
        /// is empty or no monitorData element exists. Only the parsed tree inside monitorProperties
        /// changes, not the MeasurementsXML string in session.
        /// </summary>
        private void InsertPartialMeasurementParameters(string path, bool recursive, GeneralMonitorProperties monitorProperties)
        {
            if (string.IsNullOrEmpty(path))
                return;

            XElement scope = monitorProperties.MeasurementsTree.Descendants().FirstOrDefault(e => e.Name == "monitorData");

            if (scope == null)
                return;

            XElement pathElement = XElement.Parse("<prop />");
            pathElement.SetAttributeValue("name", "measurementId");
            pathElement.SetElementValue("value", path);
            scope.Add(pathElement);

            pathElement = XElement.Parse("<prop />");
            pathElement.SetAttributeValue("name", "recursive");
            pathElement.SetElementValue("value", recursive ? "1" : "0");
            scope.Add(pathElement);
        }

        /// <summary>
        /// Fills the session copy of the edited monitor. The defaults are an empty
        /// &lt;PerformanceMonitor/&gt; selection, empty server and credentials, and the platform
        /// from GetPlatformId; update mode replaces them when the manager finds the stored monitor.
        /// Name and MonitorID always come from the techName and tech query values.
        /// InitializeMonitorProfileEditInfo must have stored the info first.
        /// </summary>
        protected void StoreMonitorProperties()
        {
            _logger.Entry("StoreMonitorProperties");
            string selectedMeasurements = "<PerformanceMonitor/>";
            string techID = Request["tech"];
            string techName = Request["techName"];
            string platform = GetPlatformId(techID).ToString();
            string serverName = "";
            string userName = "";
            string password = "";

            if (IsUpdateMode)
            {
                int monitorId = Convert.ToInt32(Request["monitor"]);
                int profileId = Convert.ToInt32(Request["profile"]);
                int runId = Convert.ToInt32(MonitorProfileSessionStorage.GetSessionParam(Session, "RunId"));
                var monitorManager= (IMonitorProfileManager)new MonitorProfileManagerFactory().GetManager(runId);
                var profileMonitor = monitorManager.GetProfileMonitor(profileId, monitorId);


                if (profileMonitor != null)
                {
                    platform = profileMonitor.Platform.ToString();

                    serverName = profileMonitor.ServerName;
                    userName = profileMonitor.UserName;
                    password = profileMonitor.Password;

                    selectedMeasurements = profileMonitor.MeasurementsXML;

                    // For this one monitor id, counters are loaded at once on first load instead
                    // of waiting for the get-counters button. The call runs before the session
                    // fields below are assigned, so LoadCounters sees the monitor as
                    // InitializeMonitorProfileEditInfo stored it.
                    if (profileMonitor.MonitorID == "19001") //if database, the load counters from LoadCounters()
                    {
                        LoadCounters();
                    }
                }
            }

            // store values
            MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.Name = techName;
            MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.MonitorID = techID;
            // Convert.ToInt32 receives either GetPlatformId's number or the stored monitor's
            // Platform turned into text, so both paths give a parsable value.
            MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.Platform = Convert.ToInt32(platform);

            MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.ServerName = serverName;
            MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.UserName = userName;
            MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.Password = password;

            MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.MeasurementsXML = selectedMeasurements;

            //do not need to call SetDataInSession method as we used memory objects in EditInfo object
            _logger.Exit("StoreMonitorProperties");
        }

        /// <summary>
        /// Returns the selection as it is currently held in session; HandleClientNodeCheckedEvent
        /// rewrites it on every check change in the tree.
        /// </summary>
        protected string GetSelectedMeasurements()
        {
            return MonitorProfileSessionStorage.GetMonitorInfo(Session).EditedMonitor.MeasurementsXML;
        }

        /// <summary>
        /// Gets platform ID accroding to the tech ID.
        /// </summary>
        /// <param name="techId"></param>
        /// <returns></returns> 
        protected int GetPlatformId(string techId)
        {
            // tech 5706 maps to 12, and any other value, null included, maps to 14. Update mode
            // may later replace this with the stored monitor's platform.
            if (techId == "5706")
                return 12;
            return 14;
        }

        /// <summary>
        /// Loads counters from ME Sync Service and binds data with datagrid.
        /// </summary>
        protected void GetCounters()
        {
            
            // Any exception from storing properties or loading counters is logged and not
            // rethrown. The finally block still queues onFinishGetCounters, so the client is told
            // that fetching ended whether or not loading succeeded.
            try
            {
                if (_monitorPropertiesControl != null)
                    _monitorPropertiesControl.StoreProperties();
                LoadCounters();
            }
            catch (Exception ex)
            {
                _logger.ErrorEx("Failed to load monitor counters: " + ex.Message, ex);
            }
            finally
            {
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "onFinishGetCounters();", true);
            }
            
        }

        /// <summary>
        /// Function used to load monitor counters and update monitor counter UI
        /// </summary>
        public void LoadCounters()
        {
                string errorMessage;
                // The whole tree is requested, with no path. An error is shown as a browser alert,
                // and double quotes are turned into single quotes so the message cannot end the
                // JavaScript string literal early.
                string xml = GetAvailableMeasurements(out errorMessage);
                bool hasError = !String.IsNullOrEmpty(errorMessage);
                if (hasError)
                {
                    // only show error when hasError is true;
                    string alert = string.Format("alert(\"{0}\");", errorMessage.Replace("\"", "'"));
                    ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), alert, true);
                }


                // The flag is lowered to match JavaScript literals; a failed fetch emits
                // setOverlay(true) and a good one setOverlay(false).
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(),
                                                          string.Format("setOverlay({0})", hasError.ToString().ToLower()), true);
                if (MonitorProfileSessionStorage.GetMonitorInfo(HttpContext.Current.Session) != null)
                {
                    // The raw XML is stored even when it is null after an error, replacing any
                    // earlier available tree in session.
                    MonitorProfileSessionStorage.GetMonitorInfo(HttpContext.Current.Session).AvailableMeasurements = xml;
                }
            

            
                if (_monitorCountersControl != null)
                {
                    // LoadCountersData runs only after AvailableMeasurements has been set above.
                    // The counters panel is refreshed in the partial postback even when there is
                    // no counters control.
                    _monitorCountersControl.FinishedLoadingCounters += new EventHandler(countersControl_FinishedLoadingCounters);
                    _monitorCountersControl.LoadCountersData();
                }
                
                UpdatePanelMonitorCounters.Update();
            
        }

        /// <summary>
        /// Set the Save Button Enabled/Disabled depending on having selected countes or not
        /// </summary>
        protected void BtnSave_ChangeState(object sender, EventArgs e)
        {
            // Save is enabled only when the counters control is one of the two known types and
            // reports a selected counter; with any other counters control, or none, Save ends up
            // disabled.
            bool saveEnabled = false;
            var combinedControl = _monitorCountersControl as MultiInstanceMonitorCountersControl;
            var standardControl = _monitorCountersControl as SingleInstanceMonitorCountersControl;
            if (combinedControl != null)
            {
                saveEnabled = combinedControl.AnySelectedCounters;
            }
            if (standardControl != null)
            {
                saveEnabled = standardControl.AnySelectedCounters;
            }
            BtnSave.Enabled = saveEnabled;

        }

        /// <summary>
        /// Http handler for Save button Click.
        /// Stores related information in session then closes the popuped dialog window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void BtnSave_Click(object sender, EventArgs e)
        {
            //the measurement tree selected will be automatically saved in HandleClientNodeCheckedEvent,
            //so just storing the properties
            if (_monitorPropertiesControl != null)
                _monitorPropertiesControl.StoreProperties();            

            // A startup script runs once the page's elements are in place. saveClicked is the same
            // client function that the dedicated-control path calls directly from the button.
            ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(),
                "saveClicked();", true);
        }

        /// <summary>
        /// Disables the control and all of its descendant web controls
        /// </summary>
        /// <param name="c"></param>
        protected void DisableControls(Control c)
        {
            // Walks the whole subtree depth first. Controls that are not web controls keep their
            // state, but their children are still visited.
            if (c is WebControl)
                (c as WebControl).Enabled = false;

            foreach (Control child in c.Controls)
                DisableControls(child);
        }
        /// <summary>
        /// Disables the direct child web controls of the control
        /// </summary>
        /// <param name="c"></param>
        protected void DisableChildControls(Control c)
        {
            // Goes only one level deep, unlike DisableControls; grandchildren keep their state.
            foreach (Control child in c.Controls)
                if (child is WebControl)
                    (child as WebControl).Enabled = false;
        }

        

        /// <summary>
        /// Handles the callback command response from the server side
        /// FOR CLIENTHANDLER ONLY
        /// </summary>    
        /// <param name="commandButtonId">The command sender</param>
        /// <param name="command">The command identifier</param>    
        /// <param name="parameters">The command specific parameters</param>
        /// <returns>The result of command invocation</returns>
        public string HandleCallBackCommand(string commandButtonId, string command, string parameters)
        {
            // Both command entry points do the same work: store the properties, load the counters
            // and notify the client. The callback returns its parameters unchanged.
            GetCounters();
            return parameters;
        }

        /// <summary>
        /// Handles the postback command response from the server side
        /// FOR HANDLEBUTGET ONLY
        /// </summary>
        /// <param name="commandButtonId">The control that invokes postback</param>    
        /// <param name="command">The command</param>    
        /// <param name="parameters">The command specific parameters</param>
        /// <returns>The result of command invocation</returns>
        public void HandlePostBackCommand(string commandButtonId, string command, string parameters)
        {
            GetCounters();
        }

        /// <summary>
        /// The funcion is used to get string of unformatted xml object
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        static string GetUnformattedXmlString(XElement element)
        {
            return MonitorHelper.GetUnformattedXmlString(element);
        }

        /// <summary>
        /// This method is only use as web method at MonitorProfileEditMonitor.aspx(.cs) while handling the OnNodeChecked event in the client-side of the current ascx
        /// </summary>
        /// <param name="nodeKey"></param>
        /// <param name="isChecked"></param>
        /// <returns></returns>
        #region Web Methods
        [WebMethod]
        public static int HandleClientNodeCheckedEvent(string nodeKey, string isChecked)
        {
            // The result is never changed from 0. A missing session entry or an unknown key ends
            // in an exception from the web method rather than another return code.
            int result = 0; //0=success
            
            {
                // A nodeKey that is not a number gives key 0, and the dictionary lookup below then
                // uses 0.
                Int32.TryParse(nodeKey, out int key);
                isChecked = isChecked.ToLower();
                bool _isChecked;
                // Only the text true, in any letter case, counts as checked.
                _isChecked = isChecked.Equals("true") ? true : false;

                // NodesDictionary maps a node's numeric key attribute to its element in the
                // available tree. MonitorCountersNodes caches node data by id and is also filled
                // by CreateTreeNode.
                Dictionary<string, TreeMonitorCountersControl.MonitorCounterData> _monitorCountersSeassion = ((System.Collections.Generic.Dictionary<string, TreeMonitorCountersControl.MonitorCounterData>)(System.Web.HttpContext.Current.Session["MonitorCountersNodes"]));
                Dictionary<int, XElement> _dictionary = ((System.Collections.Generic.Dictionary<int, XElement>)(System.Web.HttpContext.Current.Session["NodesDictionary"]));
                XElement _selectedObject = _dictionary[key];
                // The handler works on a freshly parsed copy of the saved selection; the change
                // reaches session only when the copy is serialized back into MeasurementsXML
                // below.
                XElement _selectedMeasurments = GetSelectedMeasurementsTree();

                // Checking or unchecking applies to the whole subtree; for example, unchecking an
                // object removes every counter beneath it from the selection.
                if (_isChecked)
                    addCheckedCounters(_selectedObject, _monitorCountersSeassion, _selectedMeasurments);
                else
                    removeUnCheckedCounters(_selectedObject, _monitorCountersSeassion, _selectedMeasurments);

                // addCheckedCounters may have loaded dynamic children into this element in place.
                // It is the same instance, so these writes keep the dictionary and the session
                // entry pointing at it.
                _dictionary[key] = _selectedObject;

                System.Web.HttpContext.Current.Session["NodesDictionary"] = _dictionary;
                
                var info = MonitorProfileSessionStorage.GetMonitorInfo(System.Web.HttpContext.Current.Session);
                if (info != null && info.EditedMonitor != null)
                {
                    // The XML is serialized without formatting, so the stored selection stays one
                    // compact string.
                    info.EditedMonitor.MeasurementsXML = GetUnformattedXmlString(_selectedMeasurments);
                }
            }
            return result;
        }
        /// <summary>
        /// function used to check if selected counter was selected it will be checked in both ncluding duplicated node check(in RT & DT)
        /// </summary>
        static bool CheckIfCounterWasSelected(XElement currCounter, XElement selectedMeasurments)
        {
            // Matches by id against the counter elements directly under the selection root only.
            // Because matching is by id, a counter that appears in several branches of the
            // available tree shows as selected in every copy.
            string currId = currCounter.Attribute(XId).Value;
            foreach (XElement counter in selectedMeasurments.Elements(XCounter))
            {
                if (currId.Equals(counter.Attribute(XId).Value))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// calculates the type indeterminate of all children(next levels)
        /// </summary>
        public static CheckState RecursiveCheck(XElement element, XElement selectedMeasurments)
        {
            // Elements that ElementHasChildren rejects are reported as Ignore, which LoadNodes
            // treats the same as unchecked.
            if(!ElementHasChildren(element))
            {
                return CheckState.Ignore;
            }

            // Children are read from the NodesDictionary entry for this element's key attribute,
            // so the element must carry a numeric key that is present in that dictionary.
            Int32.TryParse(element.Attribute("key").Value, out int key);
            Dictionary<int, XElement> _dictionary = System.Web.HttpContext.Current.Session["NodesDictionary"] as Dictionary<int, XElement>;

            IEnumerable<XElement> counterChilds = _dictionary[key].Elements(NODE_TAG_NAME_COUNTER);
            IEnumerable<XElement> objectChilds = _dictionary[key].Elements(XObject);          

            #region counterOperationOut4
            bool currCounter;
            bool allChecked = true;
            bool currChecked = false;

            // Direct counters take precedence: when a node has any, its child objects are not
            // examined. With 3 of 3 counters selected the result is Checked, with 1 of 3 it is
            // Indeterminate, and with 0 of 3 it falls through to Unchecked.
            if (counterChilds.Any())
            {
                foreach (XElement counter in counterChilds)
                {
                    currCounter = CheckIfCounterWasSelected(counter, selectedMeasurments);
                    allChecked &= currCounter;
                    currChecked |= currCounter;
                }
                if (allChecked)
                    return CheckState.Checked;
                if (currChecked)
                    return CheckState.Indeterminate;
            }
            else if (objectChilds.Any())
            {
                // For object children the loop stops early once the answer must be Indeterminate:
                // an Indeterminate child, or an Unchecked child after a Checked one. Children
                // Unchecked then Checked also end as Indeterminate after the loop. Ignore children
                // change neither flag, so a parent whose children are all Ignore counts as
                // Checked.
                foreach (XElement obj in objectChilds)
                {                    
                    CheckState currState = RecursiveCheck(obj, selectedMeasurments);

                    if (currState == CheckState.Indeterminate)
                        return CheckState.Indeterminate;
                    if (currState == CheckState.Unchecked && currChecked)
                        return CheckState.Indeterminate;

                    currChecked |= currState == CheckState.Checked;
                    if(currState == CheckState.Indeterminate || currState == CheckState.Unchecked)
                        allChecked = false;
                }
                if (allChecked)
                    return CheckState.Checked;
                if (currChecked)
                    return CheckState.Indeterminate;
            }
            #endregion

            // Reached when nothing beneath is selected, or when the node has neither counter nor
            // object children.
            return CheckState.Unchecked;
        }

        /// <summary>
        /// Sets the checked state of RadTreeNodeData
        /// </summary>
        /// <param name="selectedObject"></param>
        /// <param name="isIndeterminate"></param>
        /// <returns></returns>
        public static bool CheckSelectedObject(RadTreeNodeData selectedObject, bool isIndeterminate) 
        {
            // An indeterminate node is still sent with Checked set, plus an indeterminate
            // attribute. The method returns false only for a null node.
            RadTreeNodeData _selectedObject = selectedObject;
            if (_selectedObject != null)
            {
                _selectedObject.Checked = true;
                if (isIndeterminate)
                    _selectedObject.Attributes.Add("indeterminate", "true");
                return true;
            }
            return false;
        }

        /// <summary>
        /// check if element has child that must be present in tree
        /// </summary>
        private static bool ElementHasChildren(XElement parentElement)
        {
            // Counters and dynamic folders are always shown. Any other element needs a
            // NumOfCounters attribute above zero, so NumOfCounters="0" or a value that is not a
            // number hides it. The attribute is read without a null check, so other elements must
            // carry it.
            if (parentElement.Name.LocalName == NODE_TAG_NAME_COUNTER || isDynamicElement(parentElement))
                return true;
            string strNumOfCounters = parentElement.Attribute("NumOfCounters").Value;
            int currNumOfCounters = 0;
            Int32.TryParse(strNumOfCounters, out currNumOfCounters);

            if (currNumOfCounters > 0)
                return true;
            return false;
        }

        /// <summary>
        /// This method is only used as a web method at MonitorProfileEditMonitor.aspx.cs while handling the DataBound event in the client-side of the current ascx
        /// </summary>
        ///<returns></returns>
        [WebMethod]
        public static RadTreeNodeData[] LoadNodes(RadTreeNodeData node, object context)
        {
            // The node's key attribute selects the parent element in NodesDictionary. With no
            // dictionary in session, or a key that is not a number, an empty array is returned.
            string key = node.Attributes["key"].ToString();
            List<RadTreeNodeData> nodes = new List<RadTreeNodeData>();

            int currKey;

            Dictionary<int, XElement> _dictionary = System.Web.HttpContext.Current.Session["NodesDictionary"] as Dictionary<int, XElement>;
            if (_dictionary != null && Int32.TryParse(key, out currKey))
            {
                XElement parentNode = _dictionary[currKey];
                // An element without children is treated as not yet loaded, so its branch is
                // fetched on demand. If it still has no children afterwards, the client node is
                // disabled.
                if (!parentNode.HasElements)
                {
                    loadTreeMeasurementsDynamically(parentNode, false);
                    node.Enabled = parentNode.HasElements;
                }
                XElement selectedMeasurments = GetSelectedMeasurementsTree();
                foreach (XElement childElement in parentNode.Elements())
                {
                    if (ElementHasChildren(childElement))
                    {
                        // A child can expand when it has child elements and is not marked
                        // NoExpand, or when it is a dynamic folder whose children may be fetched
                        // later.
                        bool hasChilds = (childElement.Elements().Any() && getAttribute(childElement.Attribute("NoExpand")) != "true") || isDynamicElement(childElement);

                        var newNode = CreateTreeNode(childElement.Name.LocalName, getAttribute(childElement.Attribute("name")),
                                                      getAttribute(childElement.Attribute("desc")), getAttribute(childElement.Attribute("id")),
                                                      getAttribute(childElement.Attribute("OnlinePresentationName")), childElement.Attribute("key").Value,
                                                      hasChilds);

                        // Nodes with children get their state from RecursiveCheck, and leaf
                        // counters are checked by id. An empty dynamic folder stays unchecked,
                        // because its counters are not in the tree yet.
                        if (childElement.Elements().Any())
                        {
                            CheckState isSelected = RecursiveCheck(childElement, selectedMeasurments);
                            if (isSelected == CheckState.Checked)
                                CheckSelectedObject(newNode, false);
                            else if (isSelected == CheckState.Indeterminate)
                               CheckSelectedObject(newNode, true);
                        }
                        else if (!isDynamicElement(childElement) && CheckIfCounterWasSelected(childElement, selectedMeasurments))
                            CheckSelectedObject(newNode, false);


                        nodes.Add(newNode);
                    }
                }
            }
            return nodes.ToArray();
        }

        /// <summary>
        /// Static callers reach the page through the instance that Page_Load stored in session.
        /// Fetching happens only when that instance has a TreeMonitorCountersControl and edit info
        /// exists. The branch is requested by the element's path attribute, the tree control merges
        /// the result, and its return replaces AvailableMeasurements. On an empty result nothing
        /// changes, and the error message is not used.
        /// </summary>
        public static void loadTreeMeasurementsDynamically(XElement parentElement, bool recursive)
        {
            if (HttpContext.Current.Session["MonitorProfileEditMonitorInstance"] is MonitorProfileEditMonitor monitorProfileEditMonitor)
            {
                MonitorProfileEditInfo editInfo = MonitorProfileSessionStorage.GetMonitorInfo(HttpContext.Current.Session);
                if (monitorProfileEditMonitor._monitorCountersControl is TreeMonitorCountersControl treeCounterControl && editInfo != null)
                {
                    string errorMessage;
                    string measurementTree = monitorProfileEditMonitor.GetAvailableMeasurements(out errorMessage, parentElement.Attribute("path").Value, recursive);
                    if (!string.IsNullOrEmpty(measurementTree))
                        editInfo.AvailableMeasurements = treeCounterControl.AddDynamicCountersData(parentElement, measurementTree);
                }
            }
        }

        /// <summary>
        /// Gets the selected measurements tree of the edited monitor stored in session
        /// </summary>
        ///<returns></returns>
        public static XElement GetSelectedMeasurementsTree()
        {
            // Returns a newly parsed tree each time, or an empty <PerformanceMonitor/> root when
            // no monitor is being edited or its XML is empty. Changes to the result reach session
            // only when written back.
            if (MonitorProfileSessionStorage.GetMonitorInfo(HttpContext.Current.Session) != null &&
                        MonitorProfileSessionStorage.GetMonitorInfo(HttpContext.Current.Session).EditedMonitor != null)
            {
                string xML = MonitorProfileSessionStorage.GetMonitorInfo(HttpContext.Current.Session).EditedMonitor.MeasurementsXML;

                if (!string.IsNullOrEmpty(xML))
                    return XElement.Parse(xML);

            }
            return XElement.Parse("<PerformanceMonitor/>");
        }
        #endregion

        /// <summary>
        /// These are the XName forms of the names used when scanning the trees; XCounter holds the
        /// same name as NODE_TAG_NAME_COUNTER.
        /// </summary>
        public static readonly XName XId = "id";
        public static readonly XName XCounter = "counter";
        public static readonly XName XObject = "object";

        /// <summary>
        /// return atribute if exist, else empty string
        /// public cause of use at MonitorProfileEditMonitor.aspx.cs
        /// </summary>
        /// <param name="attribute"></param>
        /// <returns></returns>
        public static string getAttribute(XAttribute attribute)
        {
            // The explicit cast gives the attribute's value, and a missing attribute gives an
            // empty string, so callers can compare the result without null checks.
            return attribute == null ? "" : (string)attribute;
        }

        /// <summary>
        /// returns true if the element is a dynamic folder whose children are loaded on demand
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static bool isDynamicElement(XElement element)
        {
            // The comparison is case-sensitive, so only dynamicFolder="true" counts.
            return getAttribute(element.Attribute("dynamicFolder")) == "true";
        }

        /// <summary>
        /// counter Node Tag used to filter selected measurements tree and add new counters
        /// </summary>
        /// 
        private static string DesignTimeCounterNodeTagName
        {
            get
            {
                return NODE_TAG_NAME_COUNTER;
            }
        }

        /// <summary>
        /// Adds a new counter node to the selected measurements tree
        /// </summary>
        /// <param name="selectedMeasurementsTree"></param>
        /// <param name="counterId"></param>
        /// <param name="counterName"></param>
        /// <param name="counterDescription"></param>
        /// <param name="presentationName"></param>
        /// <returns></returns>
        private static bool AddNewCounter(XElement selectedMeasurementsTree, string counterId, string counterName, string counterDescription, string presentationName)
        {
            // The counter is written with the counter tag name, the same name
            // CheckIfCounterWasSelected looks for, so added counters are found on the next state
            // check.
            return MonitorHelper.AddNewCounter(selectedMeasurementsTree, counterId, counterName, counterDescription, presentationName, DesignTimeCounterNodeTagName);
        }

        /// <summary>
        /// recursive function used to add the checked metrics (without duplications)
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="_monitorCountersSeassion"></param>
        /// <param name="_selectedMeasurments"></param>
        public static void addCheckedCounters(XElement parentNode, Dictionary<string, TreeMonitorCountersControl.MonitorCounterData> _monitorCountersSeassion, XElement _selectedMeasurments)
        {
            // Each element with an id takes its data from the MonitorCountersNodes cache, or from
            // a new entry built from its attributes and added to the cache. Elements without an id
            // are walked but never selected.
            string parentAttributeId = "";
            TreeMonitorCountersControl.MonitorCounterData _data = new TreeMonitorCountersControl.MonitorCounterData();
            if (parentNode.Attribute("id") != null)
            {
                parentAttributeId = parentNode.Attribute("id").Value;
                if (_monitorCountersSeassion.Keys.Contains(parentAttributeId))
                {
                    _data = _monitorCountersSeassion[parentAttributeId];
                }
                else
                {
                    _data = new TreeMonitorCountersControl.MonitorCounterData(
                        parentNode.Name.LocalName, getAttribute(parentNode.Attribute("name")),
                        getAttribute(parentNode.Attribute("desc")), getAttribute(parentNode.Attribute("id")),
                        getAttribute(parentNode.Attribute("OnlinePresentationName")));
                    _monitorCountersSeassion.Add(parentAttributeId, _data);
                }
            }

            // The type comes from the cached data, which may have been stored earlier by
            // CreateTreeNode, not from the current element. Only counter types are added to the
            // selection; objects are only walked.
            if (!string.IsNullOrEmpty(parentAttributeId) &&
                _data.type.Equals(NODE_TAG_NAME_COUNTER))
            {
                AddNewCounter(_selectedMeasurments, _data.id, _data.name, _data.desc, _data.onlinePresentationName);
            }

            // A dynamic folder with no loaded children is fetched recursively first, so checking
            // it also selects the counters it gains.
            if (!parentNode.HasElements && isDynamicElement(parentNode))
                loadTreeMeasurementsDynamically(parentNode, true);

            foreach (XElement node in parentNode.Elements())
            {
                addCheckedCounters(node, _monitorCountersSeassion, _selectedMeasurments);
            }
        }

        /// <summary>
        /// recursive function used to collect the unchecked metrics (doesn't inculde duplication)
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="_monitorCountersSeassion"></param>
        /// <param name="_selectedMeasurments"></param>
        public static void removeUnCheckedCounters(XElement parentNode, Dictionary<string, TreeMonitorCountersControl.MonitorCounterData> _monitorCountersSeassion, XElement _selectedMeasurments)
        {
            // Follows addCheckedCounters but removes each counter id from the selection instead.
            // It never fetches a dynamic folder, so only counters already loaded into the tree are
            // removed.
            string parentAttributeId = "";
            TreeMonitorCountersControl.MonitorCounterData _data = new TreeMonitorCountersControl.MonitorCounterData();
            if (parentNode.Attribute("id") != null)
            {
                parentAttributeId = parentNode.Attribute("id").Value;
                if (_monitorCountersSeassion.Keys.Contains(parentAttributeId))
                {
                    _data = _monitorCountersSeassion[parentAttributeId];
                }
                else
                {
                    _data = new TreeMonitorCountersControl.MonitorCounterData(
                        parentNode.Name.LocalName, getAttribute(parentNode.Attribute("name")),
                        getAttribute(parentNode.Attribute("desc")), getAttribute(parentNode.Attribute("id")),
                        getAttribute(parentNode.Attribute("OnlinePresentationName")));
                    _monitorCountersSeassion[parentAttributeId] = _data;
                }
            }

            if (!string.IsNullOrEmpty(parentAttributeId) &&
                _data.type.Equals(NODE_TAG_NAME_COUNTER))
            {
                MonitorHelper.RemoveCounter(_selectedMeasurments, parentAttributeId);
            }

            foreach (XElement node in parentNode.Elements())
            {
                removeUnCheckedCounters(node, _monitorCountersSeassion, _selectedMeasurments);
            }
        }

        /// <summary>
        /// function used to create new tree item
        /// </summary>
        /// <param name="type"></param>
        /// <param name="name"></param>
        /// <param name="desc"></param>
        /// <param name="id"></param>
        /// <param name="onlinePresentationName"></param>
        /// <param name="key"></param>
        /// <param name="hasChilds"></param>
        /// <returns></returns>
        private static RadTreeNodeData CreateTreeNode(string type, string name, string desc, string id,
            string onlinePresentationName, string key, bool hasChilds)
        {
            // Value holds the id, Text the name, and the key attribute links the client node back
            // to its NodesDictionary entry. Nodes with an id also refresh the MonitorCountersNodes
            // cache, whose type field addCheckedCounters later uses to decide what counts as a
            // counter.
            RadTreeNodeData _newNode = new RadTreeNodeData();
            TreeMonitorCountersControl.MonitorCounterData _data = new TreeMonitorCountersControl.MonitorCounterData(
                type, name, desc, id, onlinePresentationName);
            _newNode.Value = id;
            _newNode.Text = name;
            _newNode.Attributes.Add("key", key);

            if (!String.IsNullOrEmpty(id))
            {
                // The session dictionary is indexed without a null check, so it must already exist
                // when nodes with an id are created.
                Dictionary<string, TreeMonitorCountersControl.MonitorCounterData> _monitorCountersSeassion =
                    ((Dictionary<string, TreeMonitorCountersControl.MonitorCounterData>)
                     (System.Web.HttpContext.Current.Session["MonitorCountersNodes"]));
                _monitorCountersSeassion[id] = _data;
                System.Web.HttpContext.Current.Session["MonitorCountersNodes"] = _monitorCountersSeassion;
            }

            if (hasChilds)
            {
                // With this mode, children are requested from the server when the node is expanded
                // instead of being sent now.
                _newNode.ExpandMode = TreeNodeExpandMode.WebService;
            }
            return _newNode;
        }

        /// <summary>
        /// An invalid help topic is only logged and cleared, but an invalid tech stops the request.
        /// The error is put in session for the error page, and Redirect with true ends the
        /// response. For example, tech=-1 or tech=abc redirects, while tech=7 passes.
        /// </summary>
        private void ValidateUrlQueryParameters()
        {
            int num = 0;
            if (!String.IsNullOrEmpty(btnHelp.Topic))
            {
                if (!Int32.TryParse(btnHelp.Topic, out num) || num < 0)
                {
                    _logger.ErrorEx("helpTopicID={0} in the url must be a digital string.", btnHelp.Topic);
                    btnHelp.Topic = String.Empty;
                }
            }
            if (!Int32.TryParse(Request["tech"], out num) || num < 0)
            {
                string errorMessage = string.Format("tech={0} in the url must be a digital string.", Request["tech"]);
                _logger.Error(errorMessage);
                HttpContext.Current.Session["Error"] = new ApplicationException(errorMessage);
                Response.Redirect("~/General/ErrorPage.aspx", true);
                Response.End();
            }
        }

    }
}
