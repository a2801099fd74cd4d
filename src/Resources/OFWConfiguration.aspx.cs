/*
 * Reads a host's name, logical name, MI listener and polling timeout from the query string and
 * wraps them in a Resource. On the first request it loads that host's over-firewall communication
 * settings through RemoteLGConfig and fills the form, hiding stored passwords behind random
 * placeholders. On save it rebuilds settings from the form, starts an update on the remote side
 * and keeps the returned task id in a hidden field. A timer then polls that task until it succeeds
 * or fails. SetErrorText ends every flow by swapping the form for a message panel and stopping the
 * timer and loading frame.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Drawing;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.UI.Personalization;
using IXVEVO.PC.Web.UI.UserSite.AGCS;
using Mercury.PC.BL.LGConfig;
using IXVEVO.PC.Web.UI.UserSite.Administration;
using Mercury.PC.BL.OFW;


namespace IXVEVO.PC.Web.UI.UserSite.Resources
{
    public partial class OFWConfiguration : PageBase
    {
        /// <summary>
        /// Chooses the styling in SetErrorText: red with a fixed title for errors, blue with the
        /// message as title for info.
        /// </summary>
        private enum MessageType{Info, Error}
        /// <summary>
        /// Shared by every instance of the page, so all requests log through this one logger.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(OFWConfiguration));
        /// <summary>
        /// Passed only to GetLGSettings; the update call takes no such argument.
        /// </summary>
        private const string M_AGENT = "M_AGENT";
        /// <summary>
        /// Rebuilt from the query string on every request by InitResourceObject, so every remote
        /// call depends on InitPage having got past the host check first.
        /// </summary>
        private Resource _mLGInfoDB;
        /// <summary>
        /// Filled from the hidden TaskID field on each request; it stays 0 until a save has stored
        /// a task id there.
        /// </summary>
        private int _mTaskID;

        //-----------------------------PAGE LOAD-----------------------------
        protected void Page_Load(object sender, EventArgs e)
        {
           // Any exception during setup replaces the form with a fatal-error message and turns the
           // loading frame off.
           try
            {
                // Each request starts with the form shown and the message panel hidden;
                // SetErrorText reverses this when something fails.
                ServerErrorPage.Visible = false;
                MainDiv.Visible = true;
                // Gives the html and body elements a 100% height through rules added to the page
                // header.
                Style htmlbodystyle = new Style();
                htmlbodystyle.Height = new Unit(100, UnitType.Percentage);
                Header.StyleSheet.CreateStyleRule(htmlbodystyle, null, "html");
                Header.StyleSheet.CreateStyleRule(htmlbodystyle, null, "body");

                RegisterJavascriptInclude();

                // Runs on postbacks too, because the Resource and task id are not kept between
                // requests.
                bool res = InitPage();
                // On a successful postback the frame flag is left as posted or as a later event
                // handler sets it, for example "true" after a save.
                if (!IsPostBack || !res)
                {
                    ShowLoadingFrame = "false";
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Fatal Error loading page", ex);
                // The exception message is passed to Translate as the argument for the fatal-error
                // text.
                this.SetErrorText(Translate("fatalErrorLoadingPage",new object[]{ex.Message}), MessageType.Error);
                ShowLoadingFrame = "false";
            }
        }

        private void RegisterJavascriptInclude()
        {
            // Adds the page's client script, which reads the ShowLoadingFrm hidden field.
            PageHeaderManager.RegisterJavascriptInclude(this, "OfwConfiguration.js", ResolveUrl("~/Resources/OfwConfiguration.js"));
        }

        /// <summary>
        /// Init Page - read the host details from the request and load the current settings
        /// </summary>
        private bool InitPage()
        {
            //Get request information
            if (!InitHostInfoFromRequest())
            {
                // All four query values must be present, otherwise the page stops before building
                // the Resource and shows the host error.
                _logger.Error("Error getting host details from request");
                this.SetErrorText(Translate("errorInitHosts"), MessageType.Error);
                return false;
            }
           
            //Init Resource object
            InitResourceObject();

            // Init values in fields
            if (!IsPostBack && !InitCurrentLGSetting())
            {
                // Settings are read only on the first request; on postback InitFieldsValues would
                // overwrite the values the user posted. InitCurrentLGSetting has already shown the
                // error.
                return false;
            }

            // The result is ignored; when the hidden field is empty or not numeric, _mTaskID
            // becomes 0.
            InitTaskIDFromRequest();
            // Both names come from the query string, so they are HTML-encoded before Translate
            // puts them into the label.
            this.lblSubHeader.Text = Translate("communicationSettings", new[] { HttpUtility.HtmlEncode(_mLGInfoDB.Name), HttpUtility.HtmlEncode(_mLGInfoDB.MIListener) });
            return true;
        }

        //Load the current remote settings and fill the fields with them
        private bool InitCurrentLGSetting()
        {

            // A null here means the remote call threw, since LoadResourceOFWSettings turns any
            // exception into null.
            ILGSettings settings = LoadResourceOFWSettings();
            if (settings != null)
            {
                InitFieldsValues(settings);
                return true;
            }

            // error getting the settings from LG
            _logger.Error("Error retrieving Resource remote configuration");
            this.SetErrorText(Translate("loadGeneratorNotResponding"), MessageType.Error);

            return false;
        }

        //Set ShowLoadingFrm to tell the client script the state of the loading frame
        public string ShowLoadingFrame
        {
            // Write-only; in this page the values are "true", "false" and "finish", and the client
            // script reads them from the hidden field.
            set { ShowLoadingFrm.Value = value; }
        }

        public string AL_LogicName
        {
            // Reads the Resource built by InitResourceObject, so using it before that throws
            // NullReferenceException.
            get { return _mLGInfoDB.LogicalName; }
        }

        //----------------------------INIT--------------------------------

        //Init host Info from the requesy
        private bool InitHostInfoFromRequest()
        {
            // Each property reads the query string again; -1 is the timeout's marker for a missing
            // value. A non-numeric timeout throws inside PoolingTimeOut instead, and Page_Load's
            // catch handles it.
            if (HostName != string.Empty && HostLogicName != string.Empty && MIListener != string.Empty && PoolingTimeOut != -1)
                return true;

            return false;
        }

        //Init Task ID from the Request
        private bool InitTaskIDFromRequest()
        {

            // TryParse writes 0 into _mTaskID when parsing fails, so later status polls would ask
            // for task 0.
            return Int32.TryParse(TaskID.Value, out _mTaskID);
        }

        //Init Resource object with details from the page
        private void InitResourceObject()
        {
            _logger.Entry("InitResourceObject");
            // Id, Platform and ResourceType are fixed here; only the name, logical name, listener
            // and timeout vary with the request.
            _mLGInfoDB = new Resource();
            _mLGInfoDB.Id = 3;
            _mLGInfoDB.Name = HostName;
            _mLGInfoDB.LogicalName = HostLogicName;
            _mLGInfoDB.Status = Mercury.PC.BL.OFW.ResourceStatus.Init;
            _mLGInfoDB.MIListener = MIListener;
            _mLGInfoDB.PoolingTimeout = PoolingTimeOut;
            _mLGInfoDB.Platform = 14;
            _mLGInfoDB.ResourceType = 1;
            _logger.Exit("InitResourceObject");
        }

      

        /// <summary>
        /// Load Resource remote commmunication details
        /// </summary>
        private ILGSettings LoadResourceOFWSettings()
        {
            _logger.Entry("LoadResourceRemoteSettings");
            _logger.Info("Loading Resource settings...");

            try
            {
                // The call is synchronous. The host name goes in both the second and the ninth
                // position, and any failure is caught below and reported as null.
                ILGSettings settgins = ((new RemoteLGConfig()).GetLGSettings(
                                                _mLGInfoDB.Id,  
                                                _mLGInfoDB.Name,
                                                AL_LogicName,
                                                _mLGInfoDB.Platform,
                                                _mLGInfoDB.MIListener,
                                                M_AGENT,
                                                string.Empty,
                                                string.Empty,
                                                _mLGInfoDB.Name,
                                                _mLGInfoDB.ResourceType));

                _logger.Info("Finish Loading Resource settings");
                return settgins;
            }
            catch (Exception ex)
            {
                // Returning null makes InitCurrentLGSetting show the not-responding message
                // instead of the form.
                _logger.Error( ex);
                return null;
            }
            finally
            {
                _logger.Exit("LoadResourceRemoteSettings");
            }
        }

        //Initt fields with settings values
        private void InitFieldsValues(ILGSettings settings)
        {
            _logger.Entry("InitFieldsData");
            txtConnectionTimeout.Text = settings.ConnectionTimeout.ToString();
            txtMILUsername.Text = settings.MIListenerUserName;
            // The real password is never written to the page. The same placeholder goes into the
            // field's value attribute and into the hidden CurrentMILPassword, so an untouched
            // field matches on save and no password is sent back.
            string milPasswordPlaceholder = PasswordPlaceholder(settings.MIListenerPassword);
            txtMILPassword.Attributes.Add("value", milPasswordPlaceholder);
            CurrentMILPassword.Value = milPasswordPlaceholder;
            
            Connection connectionType = settings.ConnectionType;
            // The radio list index is the Connection enum value cast to int, so item order must
            // follow the enum's numbering. GetLGSettingObjectFromUserData relies on the same
            // mapping.
            rdoConnectionType.SelectedIndex = (int)(connectionType);
            if (connectionType == Connection.DirectConnection)
            {
                // For a direct connection the proxy fields are disabled and left empty.
                txtProxyName.Enabled = false;
                txtProxyPort.Enabled = false;
                txtProxyUsername.Enabled = false;
                txtProxypassword.Enabled = false;
                txtProxyDomain.Enabled = false;
            }
            else
            {
                txtProxyName.Text = settings.ProxyName;
                txtProxyPort.Text = settings.ProxyPort.ToString();
                txtProxyUsername.Text = settings.ProxyUsername;
                string proxyPasswordPlaceholder = PasswordPlaceholder(settings.ProxyPassword);
                txtProxypassword.Attributes.Add("value", proxyPasswordPlaceholder);
                CurrentProxyPassword.Value = proxyPasswordPlaceholder;
                txtProxyDomain.Text = settings.ProxyDomain;              
            }

            // With SSL on, the certificate list index is likewise the Certificate enum value. With
            // SSL off, its controls are disabled and left at their defaults.
            if (settings.UseSSL)
            {
                chkUseSecureConn.Checked = true;
                ddlCheckServerCertificate.SelectedIndex = (int)(settings.ServerCertificate);
                string privateKeyPasswordPlaceholder = PasswordPlaceholder(settings.PrivateKeyPassword);
                txtPrivateKeyPassword.Attributes.Add("value", privateKeyPasswordPlaceholder);
                CurrentPrivateKeyPassword.Value = privateKeyPasswordPlaceholder;
                chkUseClientCertificate.Checked = settings.UseClientCertificate;
            }
            else
            {
                chkUseSecureConn.Checked = false;
                ddlCheckServerCertificate.Enabled = false;
                txtPrivateKeyPassword.Enabled = false;
                chkUseClientCertificate.Enabled = false;
            }
            _logger.Exit("InitFieldsData");
        }

        //Value shown in a password field in place of a stored password
        private static string PasswordPlaceholder(string password)
        {
            // A null or empty password passes through unchanged, so the field and hidden value
            // stay empty. Otherwise a new 32-hex-digit GUID ("N" format) is created on every load,
            // so the placeholder differs each time.
            return string.IsNullOrEmpty(password) ? password : Guid.NewGuid().ToString("N");
        }
       


        #region VALIDATORS
        protected void CanUpdateLGValidator_ServerValidate(object source, ServerValidateEventArgs args)
        {
            // Always passes; no update restriction is checked here.
            args.IsValid = true;
        }

        protected void ConnectionTimeoutCustomValidator_ServerValidate(object source, ServerValidateEventArgs args)
        {
             
            int connectionTimeout;
            // A failed parse leaves connectionTimeout at 0, so the range check also fails. "abc"
            // and "0" are rejected, "5" is accepted.
            args.IsValid = int.TryParse(txtConnectionTimeout.Text, out connectionTimeout);
            if (connectionTimeout < 1)
            {
                args.IsValid = false;
            }
        } 
        #endregion

        #region USER INTERACTION EVENTS


        protected void btnSaveOFWSetting_Click(object sender, EventArgs e)
        {
            try
            {
                _logger.Entry("btnSaveOFWSetting_Click");

                // VALIDATION
                if (!IsValid)
                    return;

                // IsValid includes the timeout validator, so parsing the timeout cannot throw
                // here. A non-numeric proxy port still throws in int.Parse and ends up in the
                // catch below.
                ILGSettings settings = GetLGSettingObjectFromUserData();
      
                
                //Save remote settings to LG;
                int taskid=(new RemoteLGConfig()).StartUpdateLGSettings(
                            settings, 
                            _mLGInfoDB.Id, 
                            _mLGInfoDB.Name, 
                            AL_LogicName,
                            _mLGInfoDB.Platform, 
                            _mLGInfoDB.MIListener,
                            string.Empty,
                            string.Empty,
                            _mLGInfoDB.Name,
                            _mLGInfoDB.ResourceType);
                // Stored in a hidden field because the page instance is discarded; the next timer
                // postback reads it back through InitTaskIDFromRequest.
                TaskID.Value = taskid.ToString();

               
                // show frame
                ShowLoadingFrame = "true";
                //check LG status until complete or caceled
                UpdateTaskTimer.Enabled = true;
                // Refreshes the partial-update panel so the enabled timer reaches the browser.
                this.TimerUpdatePanel.Update();
                _logger.Exit("btnSaveOFWSetting_Click");
            }
            catch (Exception ex)
            {
                // SetErrorText also hides the form and stops the timer, so a failed start leaves
                // nothing polling.
                this.SetErrorText(Translate("cannotStartUpdateOperation", new[] { ex.Message }), MessageType.Error);
            }

        }

        /// <summary>
        /// Each tick is a postback, so Page_Load has already rebuilt _mTaskID from the hidden field
        /// before this runs.
        /// </summary>
        protected void UpdateTaskTimer_Tick(object sender, EventArgs e)
        {
            _logger.Entry("UpdateTaskTimer_Tick");
            _logger.Info("Get Task [" + _mTaskID + "] status...");

            RemoteLGConfig config = new RemoteLGConfig();
            _logger.Error("try to get ILGTaskStatus for _mTaskID ->" + _mTaskID);
            ILGTaskStatus result = config.GetTaskStatus(_mTaskID);

            // A null status means the task cannot be found, so polling stops with an error.
            if (result == null)
            {
                this.SetErrorText(Translate("canNotGetTaskID"), MessageType.Error);
                UpdateTaskTimer.Enabled = false;
                return;
            }
            else if (result.Status == TaskStatus.Init || result.Status == TaskStatus.InProgress)
            {
                // Returning with the timer still enabled makes the next tick poll again.
                _logger.Info("Task is still in running status");
                return;
            }
            else if (result.Status == TaskStatus.Success)
            {
                this.SetErrorText(Translate("overFirewallSuccessfullyConfigured"), MessageType.Info);
                // After success the save button is disabled, so the same update cannot be started
                // twice from this view.
                btnSaveOFWSetting.Enabled = false;
            }
            else
            {
                // Any status other than Init, InProgress or Success counts as failure, and the
                // remote error text is shown.
                this.SetErrorText(Translate("remoteConfigurationFailed", new[] { result.Error }), MessageType.Error);
            }

            _logger.Info("stop timer and hide loader frame");
            UpdateTaskTimer.Enabled = false;
            _logger.Exit("UpdateTaskTimer_Tick");
        }
        #endregion

        #region HELPER METHODS
        //Get Host name from the request"
        private string HostName
        {
            get
            {
                // An empty value is logged and returned as "", which InitHostInfoFromRequest
                // treats as missing.
                string name = Request.QueryString["name"];
                if (!string.IsNullOrEmpty(name))
                {
                   
                    return name;
                }
                _logger.Error("HostName is null");
                return string.Empty;
                
            }
        }

        //Get AL enty logical name from the request
        private string HostLogicName
        {
            get
            {
                string name = Request.QueryString["lname"];
                if (!string.IsNullOrEmpty(name))
                {
                    return name;
                }
                _logger.Error("HostLogicName is null");
                return string.Empty;
            }
        }

        //Get Polling Time out from the request
        private int PoolingTimeOut
        {
            get
            {
                string time = Request.QueryString["time"];
                if (!string.IsNullOrEmpty(time))
                {
                    // "30" becomes 30; a non-numeric value throws FormatException here instead of
                    // returning -1.
                    return Convert.ToInt32(time);
                }
                _logger.Error("PoolingTimeOut is null");
                return -1;
            }
        }

        //Get MI Listener from the request
        private string MIListener
        {
            get
            {
                string name = Request.QueryString["mi"];
                if (!string.IsNullOrEmpty(name))
                {
                    return name;
                }
                _logger.Error("MIListener is null");
                return string.Empty;
            }
        }

        private ILGSettings GetLGSettingObjectFromUserData()
        {
            // The password properties start as null and stay null while their fields still hold
            // the placeholder, so unchanged stored passwords are not sent.
            LGSettings settings = new LGSettings()
                                      {
                                          ConnectionTimeout = int.Parse(txtConnectionTimeout.Text.Trim()),
                                          MIListenerUserName = txtMILUsername.Text.Trim(),
                                          MIListenerPassword = null
                                      };

            // The raw field text is compared with the placeholder and only trimmed once it
            // differs. A cleared field sends an empty string, while an originally empty password
            // stays null.
            if (!(CurrentMILPassword.Value == txtMILPassword.Text))
            {
                settings.MIListenerPassword = txtMILPassword.Text.Trim();
            }

            // This is the reverse of the enum-to-index cast in InitFieldsValues.
            settings.ConnectionType = (Connection)rdoConnectionType.SelectedIndex;
            if (settings.ConnectionType == Connection.ProxyConnection)
            {
                settings.ProxyName = txtProxyName.Text.Trim();
                // An empty port leaves ProxyPort at the LGSettings default; proxy fields are read
                // only for a proxy connection.
                if (!string.IsNullOrEmpty(txtProxyPort.Text))
                {
                    settings.ProxyPort = int.Parse(txtProxyPort.Text.Trim());
                }
                settings.ProxyUsername = txtProxyUsername.Text.Trim();

                settings.ProxyPassword = null;
                if (!(CurrentProxyPassword.Value == txtProxypassword.Text))
                {
                    settings.ProxyPassword = txtProxypassword.Text.Trim();
                }

                settings.ProxyDomain = txtProxyDomain.Text.Trim();
            }

            settings.UseSSL = chkUseSecureConn.Checked;
            if (settings.UseSSL)
            {
                chkUseSecureConn.Checked = true;
                // The list index is cast back to Certificate, the reverse of InitFieldsValues.
                settings.ServerCertificate = (Certificate)ddlCheckServerCertificate.SelectedIndex;

                settings.PrivateKeyPassword = null;
                if (!(CurrentPrivateKeyPassword.Value == txtPrivateKeyPassword.Text))
                {
                    settings.PrivateKeyPassword = txtPrivateKeyPassword.Text.Trim();
                }

                settings.UseClientCertificate = chkUseClientCertificate.Checked;
            }

            return settings;
        }

        /// <summary>
        /// Shows both errors and info messages. For an error the message goes in lblError under a
        /// fixed title; for info the message becomes the title and lblError is cleared.
        /// </summary>
        private void SetErrorText(string msg, MessageType msgType)
        {
            if (msgType == MessageType.Error)
            {
                imgError.ImageUrl = "../Images/OneVoice/big_indicators_red.png";
                ServerErrorPage.BorderColor = Color.Red;
                lblError.Text = msg;
                lblErrorTitle.Text = Translate("overFirewallNotAvailable");
            }
            else
            {
                imgError.ImageUrl = "../Images/OneVoice/big_indicators_blu.png";
                ServerErrorPage.BorderColor = Color.FromArgb(39,61,109);
                lblError.Text = "";
                lblErrorTitle.Text = msg;
            }
            // Any message hides the form and loading icon, sets the frame flag to "finish" and
            // stops polling.
            ServerErrorPage.Visible = true;
            MainDiv.Visible = false;
            OFWLoadingIcon.Visible = false;
            ShowLoadingFrame = "finish";
            UpdateTaskTimer.Enabled = false;
        }
        #endregion
    }
}
