/*
 * Starts a load-test run page and decides where to send the browser while the run initializes.
 * Page_Load parses the PC and QC run IDs from the query string and loads the run's start steps
 * into CurrentSteps. It calls LaunchOnline once the last step shows injector initialization
 * completed. It then redirects every request to another URL chosen from the browser type, the QC
 * origin flag and the LoginClient cookie. Its helpers build encrypted login cookies, the
 * PreRunScreen tab, progress cells, status text and reservation labels. Origin flags persist
 * across postbacks in ViewState.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.PCServers;
using IXVEVO.PC.BL.Reservations;
using IXVEVO.PC.BL.RemoteExceptions;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.LT.Model;
using IXVEVO.PC.LT.Model.Execution;
using IXVEVO.PC.LTEM.ExecutionProxy;
using IXVEVO.PC.LTEM.Services;
using IXVEVO.PC.Online.PresentationModel;
using IXVEVO.PC.Online.PresentationModel.Exceptions;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Impl;
using IXVEVO.PC.Web.UI.UserSite.Templates;
using IXVEVO.PC.Web.UI.UserSite.Utils;
using ORCHIDSECURITYLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using IXVEVO.PC.Common.InteropServices;
using IXVEVO.PC.Common.Security;

namespace IXVEVO.PC.Web.UI.UserSite.RuntimeOperations
{

    /// <summary>
    /// Starts a test run and displays the hourglas per machine
    /// </summary>
    public partial class RunStart : iPCPage
    {
        #region Private members

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(RunStart));
        /// <summary>
        /// Stays 0 when the query string value is missing or not an integer, because
        /// ExtractRequestQueryStringParams catches the parse failure.
        /// </summary>
        private int _pcRunId = 0;
        private int _qcRunId = 0;
        private const string FAILED_RUN_TEXT = "FailedInitiateRun";
        private const string LOGIN_COOKIE_SEPERATOR = "@;@";
        /// <summary>
        /// Set once reservation labels are filled, so UpdateReservationInfo returns early for the
        /// rest of this request.
        /// </summary>
        private bool _reservationDataRetrieved;
        /// <summary>
        /// Set by UpdateProgress when the last step is in Error; FillStatusColumn shows the red
        /// "Failed" text only while this is true.
        /// </summary>
        private bool _initRunFailed;

        /// <summary>
        /// Reset to empty while the run IDs are parsed, then filled from the run cache's
        /// ControllerName in LaunchOnline or UpdateReservationInfo.
        /// </summary>
        private string _cntrlMachineName;

        /// <summary>
        /// Reloaded from GetRunStartStatus on every request; RunHasStarted, UpdateProgress and the
        /// last-step checks all read its final element.
        /// </summary>
        private IXVEVO.PC.LT.Model.StepProperties[] CurrentSteps { get; set; }
        #endregion

        #region Event handlers

        /// <summary>
        /// Order matters here: run IDs must be parsed before the step status is fetched, and the
        /// steps must be loaded before RunHasStarted reads them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The master is only adjusted when it is a CleanAjaxTemplate; any other master keeps
            // its loader.
            CleanAjaxTemplate cleanMaster = this.Master as CleanAjaxTemplate;
            if (cleanMaster != null)
            {
                cleanMaster.LoaderDisabled = true;
            }
            PageHeaderManager.RegisterJavascriptInclude(this, "RunStart.aspx.js", ResolveUrl("~/RuntimeOperations/RunStart.aspx.js"));

            // Both IDs become 0 if parsing fails, so the status lookup below then runs for run 0.
            ExtractRequestQueryStringParams(out this._pcRunId, out this._qcRunId);

            PCSLoadTestManagement ltManagementMgr = new PCSLoadTestManagement();
            this.CurrentSteps = ltManagementMgr.GetRunStartStatus(_pcRunId);

            // if its the first load
            if (!IsPostBack)
            {
                // A request without a referrer counts as started from QC; this value is
                // overwritten further down on every request.
                this.RunStartedFromQC = this.Page.Request.UrlReferrer == null;
                if (this.Request.QueryString["redirectedfrom"] != null)
                {
                    // The redirectedfrom value is decrypted and compared with "admin"; a failed
                    // decrypt yields an empty string, so the flag becomes false.
                    this.RunStartedFromAdmin = this.DecryptValue(this.Request.QueryString["redirectedfrom"]) == "admin";
                }
                UpdatePageTopInfoAndStyle();
            }

            // in any event - if the run has finished the initialization we want to redirect to the online
            if (RunHasStarted())
            {
                LaunchOnline();
            }

            string url = "";
            // Recomputed on every request: the QC path is taken only when the browser type string
            // does not contain "chrome" and the base page reports a QC call.
            this.RunStartedFromQC = this.Page.Request.Browser.Type.ToString().ToLower().IndexOf("chrome") == -1 && base.IsCalledFromQC;
            if (this.RunStartedFromQC)
            {
                var testId = this.Request["testID"];

                // Cookies are written before the redirect so that the target pages receive the
                // login, session and SSO values.
                CreateCookiesForNewPC();

                // The new UI tab (type 4, with only a runId JSON parameter) is used when a
                // LoginClient cookie exists, its value is not "iPC" and no FromPc parameter was
                // passed. Otherwise the type 5 tab also carries the test ID.
                if (this.Request.Cookies["LoginClient"] != null && this.Request.Cookies["LoginClient"].Value != "iPC" && this.Request.QueryString["FromPc"] == null)
                {
                    url =
                        $"/Loadtest/pcx/tabs?type=4&objectId={_qcRunId}&params={HttpUtility.UrlEncode($"{{\"runId\":\"{_qcRunId}\"}}")}";
                }
                else
                {
                    url =
                        $"/Loadtest/pcx/tabs?type=5&objectId={_qcRunId}&params={HttpUtility.UrlEncode($"{{\"runId\":\"{_qcRunId}\", testid:\"{testId}\", name:\"{""}\", url:\"{""}\"}}")}";
                }
                // endResponse is true, so request processing stops here and the return is reached
                // only if Redirect does not end the request.
                Response.Redirect(url, true);
                return;
            }
            else
            {
                // The same cookie and FromPc test picks the new run page; otherwise the classic
                // InitializingRun page gets both run IDs, for example
                // InitializingRun.aspx?PCRunID=17&QCRunID=42.
                if (this.Request.Cookies["LoginClient"] != null && this.Request.Cookies["LoginClient"].Value != "iPC" && this.Request.QueryString["FromPc"] == null)
                {
                    url =
                        $"/loadtest/pcx/run/{_pcRunId}";
                }
                else
                {
                    url = $"InitializingRun.aspx?PCRunID={_pcRunId}&QCRunID={_qcRunId}";
                }
            }

            // Reached on every non-QC request, including after LaunchOnline has already issued its
            // own non-ending redirect.
            Response.Redirect(url);
        }

        /// <summary>
        /// Domain, project and QC session come straight from the request; the SSO token and user
        /// name come from the current SSO context.
        /// </summary>
        private void CreateCookiesForNewPC()
        {
            string domain = this.Request["Domain"];
            string project = this.Request["Project"];
            string qcSession = this.Request["QCSession"];

            HttpCookie cookie = this.CreateLoginCookie(domain, project);
            HttpCookie ipcCookie =
            CreateIpcLoginCookie($"{Request.Url.Scheme}://{Request.Url.Host}", domain, project, qcSession);
            Response.Cookies.Add(cookie);
            Response.Cookies.Add(ipcCookie);
            // LoginClient is set to "iPC" on the response, marking the client for later requests.
            Response.Cookies.Add(CreateCookie("LoginClient", "iPC"));
            Response.Cookies.Add(CreateCookie("QCSession", qcSession));
            Response.Cookies.Add(CreateCookie("LWSSO_COOKIE_KEY",
                Security.SSO.AppContext.Current.AuthenticationToken));

        }

        public const string PC_LOGIN_COOKIE_NAME = "PcWeb-Login";
        public const string IPC_LOGIN_COOKIE_NAME = "Login";
        /// <summary>
        /// Persistent for 14 days from now, HttpOnly and scoped to the whole site.
        /// </summary>
        private HttpCookie CreateLoginCookie(string domain, string project)
        {
            var value = this.CreateLoginCookieValue(domain, project);
            HttpCookie cookie = new HttpCookie(PC_LOGIN_COOKIE_NAME, value)
            {
                Expires = DateTime.Now.AddDays(14d),
                HttpOnly = true,
                Path = "/"
            };
            return cookie;
        }

        /// <summary>
        /// No Expires is set, so the browser treats it as a session cookie; HttpOnly and site-wide
        /// path.
        /// </summary>
        internal static HttpCookie CreateCookie(string name, string value)
        {
            HttpCookie cookie = new HttpCookie(name, value)
            {
                HttpOnly = true,
                Path = "/",
            };

            return cookie;

        }

        /// <summary>
        /// Same 14-day, HttpOnly, root-path settings as the PC login cookie, but named "Login" and
        /// holding the encrypted key-value login string.
        /// </summary>
        internal static HttpCookie CreateIpcLoginCookie(string UriPrefix, string domain, string project, string qcSessionToken)
        {
            var value = CreateIPcLoginCookie(UriPrefix, domain, project, qcSessionToken);
            HttpCookie cookie = new HttpCookie(IPC_LOGIN_COOKIE_NAME, value)
            {
                Expires = DateTime.Now.AddDays(14d),
                HttpOnly = true,
                Path = "/",
            };

            return cookie;

        }


        /// <summary>
        /// Builds the login string from nine fields: URI prefix, internal ALM URL, SSO user name,
        /// domain and project (each under two keys), QC session and AutoLastLogin=0, then encrypts
        /// it.
        /// </summary>
        internal static string CreateIPcLoginCookie(string UriPrefix, string domain, string project, string qcSessionToken)
        {
            var serverName = GetAlmUrl();
            var loginColl = new System.Collections.Specialized.NameValueCollection();
            loginColl.Add("UriPrefix", UriPrefix);
            loginColl.Add("ServerName", serverName);
            loginColl.Add("LastUserName", Security.SSO.AppContext.Current.UserName);
            loginColl.Add("LastDomain", domain);
            loginColl.Add("Domain", domain);
            loginColl.Add("LastProject", project);
            loginColl.Add("QCSession", qcSessionToken);
            loginColl.Add("Project", project);
            loginColl.Add("AutoLastLogin", "0");
            var fromParams = string.Join("&", loginColl.AllKeys.Select(key => key + "=" + loginColl[key]));
            return new IXVEVO.PC.Common.Security.Cryptography().Encrypt(fromParams);
        }

        /// <summary>
        /// Asks the PC server BL for the internal and external ALM URLs and returns them under the
        /// keys "internalUrl" and "externalUrl".
        /// </summary>
        public static Dictionary<string, string> GetAlmConnection()
        {
            var pcServerBL = BLRegistry.Resolve<IPCServerBL>();

            Dictionary<string, string> urls = new Dictionary<string, string>();
            try
            {
                string internalAlmUrl, externalAlmUrl;
                pcServerBL.GetAlmConnection(out internalAlmUrl, out externalAlmUrl);
                urls.Add("internalUrl", internalAlmUrl);
                urls.Add("externalUrl", externalAlmUrl);
                return urls;
            }
            catch (Exception)
            {
                // Any failure from the BL call returns null instead of a partial dictionary.
                return null;
            }
        }
     

        /// <summary>
        /// Indexes the result of GetAlmConnection directly, so it depends on that call succeeding.
        /// </summary>
        private static string GetAlmUrl()
        {
            return GetAlmConnection()["internalUrl"];
        }

        /// <summary>
        /// Produces the encrypted value of the PcWeb-Login cookie.
        /// </summary>
        private string CreateLoginCookieValue(string domain, string project)
        {
            try
            {
                const string seperator = LOGIN_COOKIE_SEPERATOR;

                Cryptography cryptography = new Cryptography();
                // A fresh GUID on each side makes every value unique: domain "D" and project "P"
                // give "<guid>@;@D@;@P@;@<guid>" before encryption.
                var fromParams = string.Format("{0}{1}{2}{3}{4}{5}{6}", Guid.NewGuid().ToString(), seperator, domain, seperator, project, seperator, Guid.NewGuid().ToString());
                return cryptography.Encrypt(fromParams);
            }
            catch (Exception)
            {
                // Any encryption failure reaches the caller as a bare InvalidOperationException.
                throw new InvalidOperationException(); // exception from BL to caller
            }
        }

        /// <summary>
        /// Returns the decrypted text, or an empty string after logging when decryption throws.
        /// </summary>
        private string DecryptValue(string value)
        {
            var result = "";
            try
            {
                Cryptography cryptography = new Cryptography();
                result = cryptography.Decrypt(value);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Failed to dectryp value: {0}. {1}", value, ex.Message), ex);
            }
            return result;
        }

        /// <summary>
        /// Backed by ViewState so it survives postbacks; absent state reads as false, and every
        /// assignment overwrites it.
        /// </summary>
        private bool RunStartedFromQC
        {
            get
            {
                bool result = false;
                if(this.ViewState["RunStartedFromQC"] != null)
                {
                    result = bool.Parse(this.ViewState["RunStartedFromQC"].ToString());
                }
                return result;
            }
            set
            {
                this.ViewState["RunStartedFromQC"] = value;
            }
        }

        /// <summary>
        /// Defaults to false; the setter writes only when no value is stored yet, so the first
        /// assignment wins for the page's lifetime.
        /// </summary>
        private bool RunStartedFromAdmin
        {
            get
            {
                bool result = false;
                if (this.ViewState["RunStartedFromAdmin"] != null)
                {
                    result = bool.Parse(this.ViewState["RunStartedFromAdmin"].ToString());
                }
                return result;
            }
            set
            {
                if (this.ViewState["RunStartedFromAdmin"] == null)
                {
                    this.ViewState["RunStartedFromAdmin"] = value;
                }
            }
        }
        
        /// <summary>
        /// Updates top banner and page style
        /// </summary>
        private void UpdatePageTopInfoAndStyle()
        {

            // The masthead is shown only when the run was started from QC; otherwise it keeps the
            // markup's visibility.
            if (this.RunStartedFromQC)
            {
                tblMasthead.Visible = true;
            }
            
            var masterPage = this.Master as MasterBase;
            // Requires the master to be a MasterBase in order to reach its Body element.
            masterPage.Body.Attributes["style"] = "background-color:rgb(248, 249, 251)";
            
            // top
            lblRunID.Text = _qcRunId.ToString();
            lblDomainName.Text = CurrentDomainName;
            lblUsername.Text = CurrentUserName;
            lblProjectName.Text = CurrentProjectName;
        }

        /// <summary>
        /// Both outputs come from the run cache manager for the current PC run ID; runCache can be
        /// null, and callers check it.
        /// </summary>
        private void GetRunProperties(out RunCache runCache, out RunContext runContext)
        {
            
            // The run's cache entry is removed first, so the following GetRunCache does not return
            // the entry held before this call.
            IXVEVO.PC.LTEM.RunCacheManager.Instance.RemoveRunCache(_pcRunId);
            IXVEVO.PC.LTEM.RunCacheManager.Instance.GetRunCache(_pcRunId, out runContext, out runCache);

        }
    
        /// <summary>
        /// Reads a Request.QueryString param
        /// </summary>
        /// <param name="crypto">Crypto</param>
        /// <param name="paramName">paramName</param>
        /// <returns>Parameter value</returns>
        private string DecryptRequestQueryStringParam(ORCHIDSECURITYLib.Crypto crypto, string paramName)
        {
            _logger.Entry("DecryptRequestQueryStringParam");
            _logger.Debug("paramName=" + paramName);

            // Returns the raw query string value, or an empty string when the parameter is absent
            // or empty; the crypto argument is not read here.
            string paramValue = string.Empty;

            string queryParamValue = Request.QueryString[paramName];
            if (string.IsNullOrEmpty(queryParamValue))
            {
                _logger.Error("Parameter " + paramName + " not on query string!");
            }
            else
            {
                try
                {
                    _logger.Debug(paramName + "=" + queryParamValue);
                    paramValue = queryParamValue;
                    _logger.Debug(paramName + "=" + paramValue);
                }
                catch (Exception ex)
                {
                    _logger.Error("Exception on decrypting " + paramName + "! paramValue=" + queryParamValue, ex);
                }
            }

            _logger.Exit("DecryptRequestQueryStringParam");

            return paramValue;
        }

        private void ExtractRequestQueryStringParams(out int pcRunID, out int qcRunID)
        {
            // Runs once per request from Page_Load, before any step lookup.
            _logger.Entry("ExtractRequestQueryStringParams");
            // Both outputs are zeroed first, so a failure on either parse leaves 0 for any ID not
            // yet assigned.
            pcRunID = 0;
            qcRunID = 0;

            _logger.Debug("Request.QueryString=" + Request.QueryString);

            ORCHIDSECURITYLib.Crypto crypto = null;
            // The COM crypto object is wrapped in ComObjectScope for the duration of the using
            // block.
            using (new ComObjectScope(crypto = new ORCHIDSECURITYLib.CryptoClass()))
            {
                try
                {
                    // A missing parameter yields an empty string and int.Parse throws; if pcRunID
                    // parses but qcRunID fails, pcRunID keeps its value and qcRunID stays 0.
                    pcRunID = int.Parse(DecryptRequestQueryStringParam(crypto, "pcRunID"));                                      
                    qcRunID = int.Parse(DecryptRequestQueryStringParam(crypto, "qcRunID"));
                    _cntrlMachineName = string.Empty;
                }
                catch (Exception ex)
                {
                    _logger.Error("Exception!", ex);
                }
            }

            _logger.Exit("ExtractRequestQueryStringParams");
        }

        /// <summary>
        /// Update iPc top-right window content with PreRunScreen
        /// </summary>
        private string AddRunUrlToiPC(int loadtestId, int pcRunId, string cntrlMachineName, int topologyId, int qcRunId)
        {
            // Replaces any URL tabs with a single online tab for this run and returns where the
            // caller should redirect.
            _logger.Entry("AddRunUrlToiPC");

            // Existing presenter tabs are cleared so the new run tab is the only one added.
            this.Presenter.ClearUrlTabs();

            string encLoadTestId, encPcRunId, encControllerMachineName, encTopologyId, encQcRunId;
            Crypto crypto = null;
            // Each of the five values is encrypted separately with one COM crypto instance.
            using (new ComObjectScope(crypto = new ORCHIDSECURITYLib.CryptoClass()))
            {
                encLoadTestId = crypto.Encrypt(loadtestId.ToString());
                encPcRunId = crypto.Encrypt(pcRunId.ToString());
                encControllerMachineName = crypto.Encrypt(cntrlMachineName);
                encTopologyId = crypto.Encrypt(topologyId.ToString());
                encQcRunId = crypto.Encrypt(qcRunId.ToString());
            }

            // The format indices are out of order: {4} (the QC run ID) fills qcRunId and {2} fills
            // cntrlMachineName.
            string url = string.Format("../Online/PreRunScreen.aspx?loadTestID={0}&runID={1}&qcRunId={4}&cntrlMachineName={2}&topologyId={3}", encLoadTestId, encPcRunId, encControllerMachineName, encTopologyId, encQcRunId); ;

            UrlTab tab = new UrlTab();
            var test = BLRegistry.Resolve<ITestBL>().Get(loadtestId);
            if (test != null)
            {
                // The tab name is the test name plus the QC run ID, or plus the PC run ID when the
                // QC ID is 0, for example "MyTest_17"; if the test is not found, the name is left
                // unset.
                tab.Name = string.Format("{0}_{1}", test.Name, qcRunId != 0 ? qcRunId : pcRunId);
            }

            tab.Url = url;
            tab.IconKey = "online";
            tab.Scrolling = "NO";
            this.Presenter.AddUrlTab(tab);
            _logger.Exit("AddRunUrlToiPC");
            // QC and admin starts get a perspective page URL instead of the PreRunScreen URL.
            if (this.RunStartedFromQC || this.RunStartedFromAdmin) // if its still here, we need to redirect
            {
                return "../PCWeb/ViewPerspective.aspx?PId=1";// somethat will refresh the page
            }
            else
            {
                return url;
            }
        }
             
        /// <summary>
        /// Disabled first so the cancel cannot be clicked again while the request is handled.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            this.btnCancel.Enabled = false;
            // A cancel is sent only while injector initialization has not yet completed; the proxy
            // is disposed after the call.
            if(!RunHasStarted())
            {
                using (var executionProxy = new ExecutionProxy(UtilsHelper.PcServerUri))
                {
                    executionProxy.CancelStartLoadTest(_pcRunId);
                }

                // force redirect on client (this can happen, for example, if cancel while in the middle of executing the script uploader)
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "cancelRunCloseParentWindow();", true);
            }
        }
        
        /// <summary>
        /// Returns a cell whose 22px-high div tiles the progress-bar image horizontally; used for
        /// completed steps.
        /// </summary>
        internal HtmlTableCell NewProgressTableCell()
        {
            return new HtmlTableCell { InnerHtml = "<DIV style='background-repeat: repeat-x;background-image: url(../Images/OneVoice/Progressbar.png); height:22px;'/>" };
        }
        
        /// <summary>
        /// Disables cancel and shows the localized FailedInitiateRun text in red.
        /// </summary>
        protected void RunHasFailedToStart()
        {            
            _logger.Entry("RunHasFailedToStart");
            btnCancel.Enabled = false;
            lblRunStartStatus.Text = GetLocalResourceObject(FAILED_RUN_TEXT).ToString();
            spanRunStartStatus.Attributes["style"] = "color:red";
            _logger.Exit("RunHasFailedToStart");
        }

        /// <summary>
        /// Rebuilds the progress bar as one row with a cell per step.
        /// </summary>
        protected void UpdateProgress()
        {
            tblProgressBar.Controls.Clear();

            // row
            HtmlTableRow row = new HtmlTableRow();
            tblProgressBar.Controls.Add(row);

            foreach (StepProperties stepProperties in CurrentSteps)
            {
                // Completed steps are inserted at the front and other steps appended, so filled
                // cells always sit on the left: [Completed, InProgress, Completed] gives filled,
                // filled, empty.
                if (stepProperties.Status == RunStartActionStatus.Completed)
                {
                    row.Controls.AddAt(0, NewProgressTableCell());
                }
                else // in progress and error
                {
                    // cell
                    row.Controls.AddAt(row.Controls.Count, new HtmlTableCell());
                }
            }

            // fail fast - update progress bar
            StepProperties lastStep = CurrentSteps.LastOrDefault();
            // Only the last step is checked, so an Error on an earlier step does not mark the run
            // as failed.
            if (lastStep != null && lastStep.Status == RunStartActionStatus.Error)
            {
                _initRunFailed = true;
                RunHasFailedToStart();
            }
        }

        /// <summary>
        /// converts the status enum into text
        /// </summary>
        /// <param name="enumObj"></param>
        /// <returns></returns>
        protected string ConvertEnumToName(object enumObj)
        {
            // The object must be a RunStartSubAction, because the cast throws otherwise.
            string enumName = ((RunStartSubAction)enumObj).ToString();

            // return the SubAction text or the failed reason
            if (GetLocalResourceObject(enumName) == null)
            {
                // Falls back to the raw enum name when no local resource has that key.
                return enumName;
            }

            return GetLocalResourceObject(enumName).ToString();
        }

        /// <summary>
        /// converts the status enum into text
        /// </summary>
        /// <param name="statusObj"></param>
        /// <returns></returns>
        protected string FillStatusColumn(object statusObj)
        {
            // Non-breaking space is the default, so statuses not listed below render as an empty
            // cell.
            string res = "&nbsp;";
            // Parsing through ToString accepts either the enum value itself or its name as a
            // string.
            switch ((RunStartActionStatus)Enum.Parse(typeof(RunStartActionStatus), statusObj.ToString()))
            {
                case RunStartActionStatus.Error:
                    // An Error step shows "Failed" only after UpdateProgress has found the last
                    // step in Error; otherwise the cell stays blank.
                    if (_initRunFailed)
                    {
                        res = string.Format("<font color='red'>{0}</font>", GetLocalResourceObject("Failed"));
                    }
                    // else show nothing
                    break;
                case RunStartActionStatus.Completed:
                    res = string.Format("<font color='green'>{0}</font>", GetLocalResourceObject("CompletedSuccessfully"));
                    break;
                case RunStartActionStatus.InProgress:
                    res = string.Format("<img style='width:120px;height:15px;' src='/loadtest/Images/OneVoice/progun.gif' alt='{0}'/>", GetLocalResourceObject("InProgress"));
                    break;
            }
            return res;
        }

        /// <summary>
        /// True only when the step list is not empty and its last step is InitInjectors with
        /// Completed status; an empty list or any other last step gives false.
        /// </summary>
        private bool RunHasStarted()
        {
            bool result = false;
            _logger.Entry("RunHasStarted");
            if (CurrentSteps.Length > 0)
            {
                IXVEVO.PC.LT.Model.StepProperties lastStep = CurrentSteps.Last();

                // check the last step == wait for load to finish and complete
                if (lastStep.Action == RunStartAction.InitInjectors && lastStep.Status == RunStartActionStatus.Completed)
                {
                    result = true;
                }
            }
            _logger.Exit("RunHasStarted:" + result);
            return result;
        }
        
        /// <summary>
        /// Does nothing when there is no run cache, so the page stays on its current flow.
        /// </summary>
        private void LaunchOnline()
        {
            _logger.Entry("LaunchOnline");

            RunCache runCache;
            RunContext runContext;
            // Controller name, load test ID and topology come from the freshly read run cache, and
            // the QC run ID comes from the run context.
            GetRunProperties(out runCache, out runContext);

            if (runCache != null)
            {
                _cntrlMachineName = runCache.ControllerName;

                int loadtestId = runCache.LoadtestId;

                int topologyId = runCache.TopologyId;

                // Also adds the online tab to the presenter as a side effect.
                string url = AddRunUrlToiPC(loadtestId, _pcRunId, _cntrlMachineName, topologyId, runContext.QcRunId);

                btnCancel.Enabled = false;

                // stop the timer updates               
                timerUpdater.Enabled = false;
                // endResponse is false, so page processing continues after this call.
                Response.Redirect(url, false);
            }

            _logger.Exit("LaunchOnline");
        }

        /// <summary>
        /// Fills the reservation labels once per request and sets the timer interval to 8000 ms (8
        /// seconds) until the data arrives.
        /// </summary>
        protected void UpdateReservationInfo()
        {
            _logger.Entry("UpdateReservationInfo");

            // After a successful fill this method returns immediately for the rest of the request.
            if (_reservationDataRetrieved)
            {
                return;
            }

            timerUpdater.Interval = 8000; // update every 8 seconds
            try
            {
                RunCache runCache;
                RunContext runContext;
                GetRunProperties(out runCache, out runContext);

                if (runCache != null)
                {
                    _cntrlMachineName = runCache.ControllerName;

                    IReservationBL reservationBL = BLRegistry.Resolve<IReservationBL>();

                    List<int> resIds = new List<int>();
                    resIds.Add(runCache.ReservationId);
                    var reservationList = reservationBL.GetByIds(resIds);
                    // Labels are filled only when exactly one reservation comes back for the run's
                    // reservation ID; otherwise the flag stays false and the next call tries
                    // again.
                    if (reservationList != null && reservationList.Count == 1)
                    {
                        DateTime start = reservationList[0].ReservationStartTime;
                        TimeSpan diff = reservationList[0].ReservationEndTime - reservationList[0].ReservationStartTime;
                        // The vuser count and allocated host count are read with .Value, so both
                        // must have values for the labels to be set.
                        int numOfVusers = reservationList[0].ReservationTotalVusers.Value;
                        string reservationName = reservationList[0].Name;
                        int numOfMachines = reservationList[0].NumberOfHostsAllocated.Value;
                        lblTimeslotDuration.Text = diff.ToString();
                        lblTimeslotVusers.Text = numOfVusers.ToString();
                        // A null reservation name is shown as the localized AdHoc text.
                        lblTimeslotName.Text = reservationName ?? GetLocalResourceObject("AdHoc").ToString(); // null name for adhoc
                        lblTimeslotMachines.Text = numOfMachines.ToString();
                        lblTimeslotStartTime.Text = start.ToLongDateString();

                        // got data. no need for any more updates here
                        _reservationDataRetrieved = true;

                    }
                    
                }
            }
            catch (Exception ex)
            {
                // The innermost exception decides the handling, because the ForbiddenException may
                // arrive wrapped.
                var baseEx = ex.GetBaseException();
                if(baseEx is ForbiddenException)
                {
                    _logger.Warn(baseEx);
                    var onlineHttpException = new UserNotInProjectException("", ex);
                    HttpContext.Current.Session["Error"] = onlineHttpException;
                    // A forbidden error is stored in session as UserNotInProjectException and the
                    // user is sent to the error page, with the response ended.
                    Response.Redirect(
                        "~/General/ErrorPage.aspx", true);
                    Response.End();
                }
                // Any other exception is rethrown unchanged to the caller.
                throw;
            }
            _logger.Exit("UpdateReservationInfo");
        }

        #endregion
    }
}
