/*
 * Backs a dialog that configures a host's service with either the local system account or a domain
 * user, for the host given by hostId in the query string. On OK, ConfigureHost requires the host
 * to be Windows, a load generator, operational and idle. ConfigService then calls
 * ServicesManager.ConfigHostsService inside system and user impersonation scopes. The returned
 * async task id reaches the client as closeTemplate(id), and a failure yields an empty id. The
 * radio list's first option clears and disables the credential boxes and enables OK; the other
 * option enables the boxes and disables OK.
 */
using System.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.PCS.Lab;
using Newtonsoft.Json;
using System.Text;
using IXVEVO.PC.DataProcessor.Client;
using Newtonsoft.Json.Linq;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Activation;
using IXVEVO.PC.Activation;
using IXVEVO.PC.BL.Authentication;
using IXVEVO.PC.API.Common.Impl;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Trending.Business;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Model.Api;
using AjaxControlToolkit;
using IXVEVO.PC.Web.Model.Impl;
using IXVEVO.PC.Web.Presentation.Impl;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Hosts;
using IXVEVO.PC.PCS.Util;
using IXVEVO.PC.Web.UI.UserSite.UI.LTDesign.BPModel;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class CredentialsForLoadRunnerAgent : IXVEVO.PC.Web.Presentation.Common.iPCPage
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AddHost));

        #region const

        private const string WINDOWS = "windows";
        #endregion const

        #region members

        private readonly StringBuilder _jsCode = new StringBuilder();

        private int _hostID = -1;
        private String _hostName = "";

        #endregion members

        /// <summary>
        /// All four checks must pass, and &amp;&amp; stops at the first false, so later checks and
        /// their debug logs are skipped; a non-Windows host never reaches IsLGHost.
        /// </summary>
        public bool IsHostValidForLoadRunnerAgent(int hostID)
        {
            _logger.Debug($"IsHostValidForLoadRunnerAgent: hostID={hostID}");
            IXVEVO.PC.BL.Hosts.IHost host = BLRegistry.Resolve<IHostBL>().Get(hostID);
            bool isHostValidForLoadRunnerAgent = isWindowsHost(host) &&
                                                 IsLGHost(host) &&
                                                 IsOperationalHost(host) &&
                                                 IsIdleHost(host);

            _logger.Debug($"IsHostValidForLoadRunnerAgent: isHostValidForLoadRunnerAgent={isHostValidForLoadRunnerAgent.ToString()}");
            return isHostValidForLoadRunnerAgent;
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "WindowOperations.js", ResolveUrl("~/JS/WindowOperations.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "CredentialsForLoadRunnerAgent.ascx.js", ResolveUrl("~/PCWeb/Dialogs/CredentialsForLoadRunnerAgent.js"));

            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(Telerik.Web.UI.RadComboBox), Skins.Default);

            PageHeaderManager.RegisterJavascriptInclude(this, "DialogWindowOperations.js", ResolveUrl("~/JS/DialogWindowOperations.js"));

            if (!Page.IsPostBack)
            {
                // The button disables itself on click and then posts back through
                // GetPostBackEventReference, because a disabled button is not submitted by the
                // browser; a second click is blocked while the request runs.
                btnOK.Attributes.Add(@"onclick", @"this.disabled=true;" + Page.ClientScript.GetPostBackEventReference(btnOK, String.Empty));
                configurationUser.Attributes.Add("onclick", @"btnOKEnabledStatus();");
            }
        }

        /// <summary>
        /// Reads hostId once per request and caches it, with -1 meaning not yet read. The whole
        /// query string is URL-decoded before parsing. Convert.ToInt32 gives 0 for a missing value
        /// and throws FormatException for a non-numeric one.
        /// </summary>
        public int HostID
        {
            get
            {
                if (_hostID == -1)
                {
                    var queryString = this.Request.QueryString.ToString();
                    queryString = HttpUtility.UrlDecode(queryString);

                    _hostID = Convert.ToInt32(HttpUtility.ParseQueryString(queryString)["hostId"]);
                }
                return _hostID;
            }
        }

        /// <summary>
        /// Cached the same way as HostID, with "" meaning not yet read.
        /// </summary>
        public string HostName
        {
            get
            {
                if (_hostName == "")
                {
                    var queryString = this.Request.QueryString.ToString();
                    queryString = HttpUtility.UrlDecode(queryString);

                    _hostName = HttpUtility.ParseQueryString(queryString)["hostName"];
                }
                return _hostName;
            }
        }

        protected void btnOK_Click(object sender, EventArgs e)
        {
            //wait 3 seconds after the post back occurs.
            if (this.Page.IsPostBack)
            {
                // A click event only arrives on a postback, so each OK waits three seconds before
                // configuring.
                Thread.Sleep(3000);
            }


            _logger.Entry(nameof(btnOK_Click));
            try
            {
                // Errors are only logged; after an exception no script is registered, so the
                // dialog stays open.
                String strConfigServiceAsyncTaskId = ConfigureHost();
                // A task id of 42 yields "closeTemplate(42);", and an empty id yields
                // "closeTemplate();".
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Guid.NewGuid().ToString(), @"closeTemplate(" + strConfigServiceAsyncTaskId + ");", true);
            }
            catch (Exception ex)
            {
                _logger.Error($"{nameof(btnOK_Click)}: Error message is: " + ex.Message, ex);
            }

            _logger.Exit(nameof(btnOK_Click));
        }

        void popupwindow(String queryString)
        {
            string popwin = @"window.open('" + queryString + @"');";
            Page.ClientScript.RegisterStartupScript(this.GetType(), @"pop", popwin, true);
        }

        void AddJavaScriptCode(string jsCode)
        {
            _jsCode.Append(jsCode);
        }

        protected void ConfigurationUserCheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Index 0 clears and disables the credential boxes and allows OK; any other index
                // enables the boxes and disables OK.
                if (configurationUser.SelectedIndex == 0)
                {
                    txtDomain.Enabled = false;
                    txtDomain.Text = "";
                    txtUserName.Enabled = false;
                    txtUserName.Text = "";
                    txtPassword.Enabled = false;
                    txtPassword.Text = "";

                    btnOK.Enabled = true;
                }
                else
                {
                    txtDomain.Enabled = true;
                    txtUserName.Enabled = true;
                    txtPassword.Enabled = true;

                    btnOK.Enabled = false;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns "" without configuring when HostID is -1, when the BL host fails the agent
        /// checks, or when the presentation-layer host is missing or not idle; otherwise returns
        /// ConfigService's task id.
        /// </summary>
        private String ConfigureHost()
        {
            if (HostID == -1)
            {
                _logger.Error("Host is not selected");
                return "";
            }

            if (! IsHostValidForLoadRunnerAgent(HostID))
            {
                _logger.Error("Host is not not valid");
                return "";
            }

            IXVEVO.PC.Web.Model.Api.IHost host = this.Presenter.GetHost(HostID);
            if (host != null && host.IsHostIdle)
            {
                return ConfigService();
            }
            else
            {
                return "";
            }
        }


        /// <summary>
        /// Sends a one-host list with bypassRunningTests set and returns the first result's
        /// AsyncTaskId as text, or "" when no results come back.
        /// </summary>
        private String ConfigService()
        {
            List<ConfigServiceParameters> hostList = new List<ConfigServiceParameters>();
            hostList.Add(CreateConfigServiceParameters(HostID));

            var bypassRunningTests = true;
            var servicesManager = new ServicesManager();

            // The nested scopes are disposed in reverse order when the call returns, so the user
            // scope ends before the system scope.
            using (var systemImpersonationScope = new SystemImpersonationScope())
            {
                using (var userImpersonationScope = new UserImpersonationScope("DEFAULT", "LAB_PROJECT"))
                {
                    var listConfigServiceParameters = servicesManager.ConfigHostsService( hostList, false, bypassRunningTests);
                    if (listConfigServiceParameters.Count > 0)
                    {
                        return listConfigServiceParameters[0].AsyncTaskId.ToString();
                    }
                    else
                    {
                        return "";
                    }
                }
            }
        }


        /// <summary>
        /// Looks the host up again through the BL registry, and an MI listener named "None" becomes
        /// "". SSL comes from the host's network profile, whose second argument is true when the
        /// host has no cloud account. The "localSystem" selection sends empty domain, user name and
        /// password.
        /// </summary>
        private ConfigServiceParameters CreateConfigServiceParameters(int hostID)
        {
            IXVEVO.PC.BL.Hosts.IHost host = BLRegistry.Resolve<IHostBL>().Get(hostID);

            return new ConfigServiceParameters()
            {
                HostId = host.ID,
                HostName = host.Name,
                LogicalHostName = host.LogicalName,
                MiListener = (host.MIListnerName == "None") ? "" : host.MIListnerName,

                UseSsl = Helper.GetNetworkProfile(host.Name, string.IsNullOrEmpty(host.CloudAccount)).EnableSSL,

                Domain = (configurationUser.SelectedValue == "localSystem")? "" : txtDomain.Text,
                UserName = (configurationUser.SelectedValue == "localSystem") ? "" : txtUserName.Text,
                Password = (configurationUser.SelectedValue == "localSystem") ? "" : txtPassword.Text
            };
        }

        /// <summary>
        /// Case-insensitive substring test, so an Installation value such as "Windows Server"
        /// matches.
        /// </summary>
        private bool isWindowsHost(IXVEVO.PC.BL.Hosts.IHost iHost)
        {
            _logger.Debug($"isWindowsHost: Installation={iHost.Installation}");
            if (iHost.Installation.ToLower().Contains(WINDOWS))
            {
                return true;
            }
            return false;
        }
        private bool IsLGHost(IXVEVO.PC.BL.Hosts.IHost iHost)
        {
            _logger.Debug($"IsLGHost: IsLoadGenerator={iHost.IsLoadGenerator.ToString()}");
            if (iHost.IsLoadGenerator)
            {
                return true;
            }
            return false;
        }
        private bool IsOperationalHost(IXVEVO.PC.BL.Hosts.IHost iHost)
        {
            _logger.Debug($"IsOperationalHost: State={iHost.State.ToString()}");
            if (iHost.State == HostState.Operational)
            {
                return true;
            }
            return false;
        }

        private bool IsIdleHost(IXVEVO.PC.BL.Hosts.IHost iHost)
        {
            _logger.Debug($"IsIdleHost: RunTimeState={iHost.RunTimeState.ToString()}");
            if (iHost.RunTimeState == HostRunTimeState.Idle)
            {
                return true;
            }
            return false;
        }
    }

}
