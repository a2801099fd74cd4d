/*
 * Edits the properties of a network delay monitor: the source host, platform, destination,
 * protocol, port, DNS option, packet interval, retry wait and retry count. On first load the page
 * fills the source list and then loads the form, either with defaults when adding or from the
 * edited monitor in session and its counter node when editing. Changes come back either through
 * StoreProperties or through the "StoreProperties" callback command; both go to
 * StorePropertiesValues. That method writes the values into the edited monitor and into the
 * NetworkDelayProperties object made by CreateMonitorProperties, and saves only when those
 * properties report a change.
 */
using System;
using System.Collections.Generic;
using IXVEVO.PC.MonitorProfileManager;
using IXVEVO.PC.MonitorProfileManager.Monitors;
using IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.PropertiesControls;
using IXVEVO.PC.Web.UI.WebControls;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles
{
    /// <summary>
    /// NetworkDelayMonitorControl.
    /// </summary>
    public class NetworkDelayMonitorControl : MonitorPropertiesControlBase, IXVEVO.PC.Web.UI.WebControls.IPostBackCommandTarget
    {
        #region Properties Names

        /// <summary>
        /// 
        /// </summary>
        protected const string PROP_DESTINATION = "destination";

        /// <summary>
        /// 
        /// </summary>
        protected const string PROP_TIMEOUT = "timeout";

        /// <summary>
        /// 
        /// </summary>
        protected const string PROP_RETRIES = "retries";

        /// <summary>
        /// 
        /// </summary>
        protected const string PROP_PORT = "port";

        /// <summary>
        /// 
        /// </summary>
        protected const string PROP_OPTIONS = "options";

        /// <summary>
        /// 
        /// </summary>
        protected const string PROP_TIME_BTW_REQUESTS = "timeBtwRequests";

        /// <summary>
        /// 
        /// </summary>
        protected const string PROP_PROTOCOL = "protocol";

        #endregion

        #region Globalization strings keys

        /// <summary>
        /// 
        /// </summary>
        protected const string ERROR_LOADING_MONITOR = "ERROR_LOADING_MONITOR";

        #endregion

        #region Protected Properties

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.UpdatePanel UpdatePanelNDTM;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.Label LabelSource;

        /// <summary>
        /// 
        /// </summary>
        protected Telerik.Web.UI.RadComboBox SourceMachinesDropdownlist;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.RequiredFieldValidator SourceFieldValidator;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.CustomValidator CustomValidator1;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.Label LabelPlatform;

        /// <summary>
        /// 
        /// </summary>
        protected Telerik.Web.UI.RadComboBox ListPlatform;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.Label LabelDestination;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.TextBox TxtDestination;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.RequiredFieldValidator DestinationFieldValidator;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.CustomValidator CustomValidator2;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.Label LabelProperties;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.Label LabelSettings;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.Label LabelSendRequestUsing;

        /// <summary>
        /// 
        /// </summary>
        protected Telerik.Web.UI.RadComboBox ListProtocol;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.Label LabelProtocol;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.Label LabelSendRequestToPort;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.TextBox TxtPort;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.RegularExpressionValidator RegExpValidator;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox ChkShowByDns;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.Label LabelFrequency;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.Label LabelSendNextPacket;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.TextBox TxtPacket;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.Label LabelMillisecondsAfterPreviousPacket;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.Label LabelRetries;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.Label LabelWait;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.TextBox TxtWait;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.Label LabelSecondsBeforeRetrying;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator2;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.Label LabelNumberOfRetries;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.TextBox TxtRetries;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator3;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.Label LabelMessage;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.Button BtnUseDefaults;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.UpdatePanel UpdatePanelSaveNDMProps;

        /// <summary>
        /// 
        /// </summary>
        protected PostBackCommandButton PostBackCommandButtonSaveNDMProps;

        #endregion

        #region MonitorPropertiesControlBase members

        /// <summary>
        /// 
        /// </summary>
        protected override void CreateMonitorProperties()
        {
            // StorePropertiesValues casts GetMonitorProperties() to NetworkDelayProperties, so
            // this must keep creating that type or the cast throws.
            _monitorProperties = new NetworkDelayProperties();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the Load event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers the Windows7 skin for the RadComboBox controls on this page.
            TelerikSkinManagerUtility.RegisterTelerikSkin(Page, typeof(RadComboBox), Skins.Windows7);
            // Runs on every request, postbacks included, so the save button can route its callback
            // commands to HandleCallBackCommand here.
            PostBackCommandButtonSaveNDMProps.RegisterCommandTarget(this);

            // Filling happens only on the first request, so a postback keeps the values the user
            // typed instead of reloading them.
            if (!Page.IsPostBack)
            {
                Initialize();
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// 
        /// </summary>
        public void Initialize()
        {
            // The source list is filled before LoadProperties sets the source text.
            FillSourceHostsList();
            LoadProperties();
        }

        /// <summary>
        /// Update the UI based on the monitor properties.
        /// </summary>
        public override void LoadProperties()
        {
            // Adding mode starts from defaults and leaves source, platform and destination empty.
            // Editing mode reads everything from the session and the counter node.
            if (IsAddingMode)
            {
                //source and platform are empty for now
                ShowDefaults();
            }
            else
            {
                // If the session has no edited monitor, the source stays empty. An empty item is
                // then added and shown.
                string source = string.Empty;

                // GetMonitorInfo reads the session storage on each call and returns null when no
                // edit info is stored. Both checks are needed before EditedMonitor is used.
                if (MonitorProfileSessionStorage.GetMonitorInfo(this.Session) != null && MonitorProfileSessionStorage.GetMonitorInfo(this.Session).EditedMonitor != null)
                {
                    source = MonitorProfileSessionStorage.GetMonitorInfo(this.Session).EditedMonitor.ServerName;
                    // Platform is held as a number and selected by its string form, so the list
                    // item values must be those numbers.
                    ListPlatform.SelectedValue = MonitorProfileSessionStorage.GetMonitorInfo(this.Session).EditedMonitor.Platform.ToString();
                }

                // FillSourceHostsList adds hosts only in adding mode, so in editing mode the
                // stored source is added here; without it the combo text would not match any item.
                if (SourceMachinesDropdownlist.Items.FindItemByText(source) == null)
                {
                    SourceMachinesDropdownlist.Items.Add(new RadComboBoxItem(source));
                }

                SourceMachinesDropdownlist.Text = source;

                // LoadCounterNode comes from the base class. Property reads are made only when it
                // returns true.
                if (LoadCounterNode())
                {
                    TxtDestination.Text = GetCounterProperty(PROP_DESTINATION);
                    // An existing monitor's destination is shown but cannot be edited.
                    TxtDestination.Enabled = false;
                    ListProtocol.SelectedValue = GetCounterProperty(PROP_PROTOCOL);
                    TxtPort.Text = GetCounterProperty(PROP_PORT);
                    // The checkbox is ticked only when the stored options value is exactly "0".
                    ChkShowByDns.Checked = GetCounterProperty(PROP_OPTIONS) == "0";
                    TxtPacket.Text = GetCounterProperty(PROP_TIME_BTW_REQUESTS);
                    TxtWait.Text = GetCounterProperty(PROP_TIMEOUT);
                    TxtRetries.Text = GetCounterProperty(PROP_RETRIES);
                }
                else
                {
                    // If the counter node can't be loaded, the fields keep their current values
                    // and only a localized error is shown.
                    LabelMessage.Text = GetLocalResourceObject(ERROR_LOADING_MONITOR).ToString();
                }
            }
            // Runtime mode applies in both adding and editing, after the values are loaded, so the
            // user still sees them.
            if (IsRuntimeMode)
            {
                // Source, platform and destination are not disabled here.
                DisableControls();
            }

        }

        /// <summary>
        /// Disables the controls.
        /// </summary>
        private void DisableControls()
        {
            ListProtocol.Enabled = false;
            TxtPort.Enabled = false;
            ChkShowByDns.Enabled = false;
            TxtPacket.Enabled = false;
            TxtWait.Enabled = false;
            TxtRetries.Enabled = false;
            BtnUseDefaults.Enabled = false;
        }

        /// <summary>
        /// Update the monitor properties based on the UI
        /// </summary>
        public override void StoreProperties()
        {
            // The six fields are joined in the order StorePropertiesValues splits them. With the
            // defaults and the box unticked this gives "<protocol>;80;off;3000;3;0".
            string props = ListProtocol.SelectedValue
                         + ";" + TxtPort.Text
                         + ";" + (ChkShowByDns.Checked ? "on" : "off")
                         + ";" + TxtPacket.Text
                         + ";" + TxtWait.Text
                         + ";" + TxtRetries.Text;
            // With no selected source item, an empty string is stored rather than the combo's
            // typed text.
            string source = (SourceMachinesDropdownlist.SelectedItem == null) ? "" : SourceMachinesDropdownlist.SelectedItem.Text;
            StorePropertiesValues(source, TxtDestination.Text, ListPlatform.SelectedValue, props);
        }

        /// <summary>
        /// 
        /// </summary>
        private void FillSourceHostsList()
        {
            if (IsAddingMode)
            {
                // Only in adding mode, the host names are fetched from the monitor profile
                // manager.
                ICollection<string> hosts = new MonitorProfileManagerFactory().GetManager().GetAvailableHostsMachinesNames();
                foreach (string host in hosts)
                {
                    SourceMachinesDropdownlist.Items.Add(new RadComboBoxItem(host));
                }

                // The same host collection is also kept in the session under this key.
                Session["AvailableHostsForMonitors"] = hosts;
            }
        }

        /// <summary>
        /// Update the UI with the default values
        /// </summary>
        public void ShowDefaults()
        {
            // Index 1 picks the second protocol item, so this depends on the item order in the
            // markup.
            ListProtocol.SelectedIndex = 1;
            TxtPort.Text = "80";
            ChkShowByDns.Checked = false;
            // 3000 is the gap in milliseconds between packets, and 3 below is the wait in seconds
            // before a retry.
            TxtPacket.Text = "3000";
            TxtWait.Text = "3";
            TxtRetries.Text = "0";
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the Click event of the BtnUseDefaults control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void BtnUseDefaults_Click(object sender, EventArgs e)
        {
            // Resets only the protocol and timing fields. Source, platform and destination keep
            // what was entered.
            ShowDefaults();
        }

        /// <summary>
        /// Using when AJAX callbacks disabled.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="dest"></param>
        /// <param name="platform"></param>
        /// <param name="props"></param> 
        protected void StorePropertiesValues(string source, string dest, string platform, string props)
        {
            // The edited monitor in session gets the source and platform only when it exists. The
            // properties object below is updated in any case.
            if (MonitorProfileSessionStorage.GetMonitorInfo(this.Session) != null && MonitorProfileSessionStorage.GetMonitorInfo(this.Session).EditedMonitor != null)
            {
                MonitorProfileSessionStorage.GetMonitorInfo(this.Session).EditedMonitor.ServerName = source;
                // Convert.ToInt32 returns 0 for a null platform and throws FormatException for
                // empty or non-numeric text.
                MonitorProfileSessionStorage.GetMonitorInfo(this.Session).EditedMonitor.Platform = Convert.ToInt32(platform);
            }
            // props must split into at least six parts, or the index reads below throw.
            var propsArr = props.Split(new char[] { ';' }); // 0- protocol, 1- port, 2- isDns, 3- timeBetweenPackets, 4- waitBeforeRetry, 5- retriesNumber

            var ndmProperties = (NetworkDelayProperties)GetMonitorProperties();

            ndmProperties.Server = source;
            ndmProperties.DestinationMachine = dest;
            ndmProperties.Platform = platform;
            // Part 4 is the retry wait and part 5 the retry count. Empty or non-numeric text in
            // any numeric part throws FormatException here.
            ndmProperties.MonitoringPacketRetriesWaitSeconds = Convert.ToInt32(propsArr[4]);
            ndmProperties.NumberOfMonitoringPacketRetries = Convert.ToInt32(propsArr[5]);
            ndmProperties.Port = Convert.ToInt32(propsArr[1]);
            // The DNS flag is true only when part 2 is exactly "off". Any other text, including
            // "on", gives false.
            ndmProperties.IsEnableDisplayNetworkNodesByDns = (propsArr[2] == "off");
            ndmProperties.MonitorFrequencyPacket = Convert.ToInt32(propsArr[3]);
            ndmProperties.Protocol = propsArr[0];

            // Measurements are rebuilt from the new values before the dirty check, so IsDirty sees
            // the complete update.
            ndmProperties.InitializeMeasurements();

            // When nothing changed, no save happens.
            if (ndmProperties.IsDirty)
            {
                SaveMonitorData();
            }
        }

        /// <summary>
        /// Handles client callbacks sent through PostBackCommandButtonSaveNDMProps. Only
        /// "StoreProperties" is accepted; any other command throws.
        /// </summary>
        public string HandleCallBackCommand(string commandButtonId, string command, string parameters)
        {
            if (command == "StoreProperties")
            {
                // The four values come tab-separated, so none of them may contain a tab. The
                // fourth is itself the semicolon list.
                string[] parametersArray = parameters.Split(new char[] { '\t' });
                // Exactly four parts are required. For example,
                // "hostA\tdestB\t1\t<protocol>;80;off;3000;3;0" splits into source, destination,
                // platform "1" and the props string.
                if (parametersArray.Length == 4) // source, destination, platform, props string(protocol;port;showDns;timeBtwRequests;retriesWaintTime;retriesCount)
                {
                    StorePropertiesValues(parametersArray[0], parametersArray[1], parametersArray[2], parametersArray[3]);
                }
                else
                {
                    throw new Exception(string.Format("Wrong parameters count for the '{0}' CallBack Command", command));
                }
            }
            else
            {
                throw new Exception(string.Format("The '{0}' CallBack Command is not implemented.", command));
            }

            // Returns the parameter string unchanged to the caller.
            return parameters;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="commandButtonId"></param>
        /// <param name="command"></param>
        /// <param name="parameters"></param>
        public void HandlePostBackCommand(string commandButtonId, string command, string parameters)
        {
        }

        #endregion

        /// <summary>
        /// 
        /// </summary>
        /// <param name="measurementsXML"></param>
        /// <returns></returns>
        public static string GetDestination(string measurementsXML)
        {
            // Delegates to the base class helper that reads the destination from the measurements
            // XML.
            return GetDestinationFromMeasurementsXml(measurementsXML);
        }
    }
}
