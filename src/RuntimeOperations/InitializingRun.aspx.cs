/*
 * Drives the page shown while a load test run is starting. On every request it passes the PC and
 * QC run IDs to client script and fills labels with the run's reservation timeslot, owner and test
 * name. It also offers a static web method that reports each start step's status, filling in
 * missing text on failed steps from the QC run's event log. Run data always comes through
 * GetRunProperties, which drops the cached run and reloads it first. Buttons cancel the start,
 * refresh the reservation panel, or register an encrypted online-screen URL as a tab and redirect
 * to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IXVEVO.PC.Web.Presentation;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Impl;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.EventLog;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.BL.Runs;
using IXVEVO.PC.BL.Reservations;
using IXVEVO.PC.LTEM;
using IXVEVO.PC.LTEM.Services;
using IXVEVO.PC.Web.UI.UserSite.Utils;
using ORCHIDSECURITYLib;
using IXVEVO.PC.Online.PresentationModel;
using IXVEVO.PC.Online.PresentationModel.Exceptions;
using IXVEVO.PC.LT.Model.Execution;
using IXVEVO.PC.LT.Model;
using System.Web;
using System.Web.UI;
using System.Web.Services;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Timers;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.RemoteExceptions;
using IXVEVO.PC.Common.InteropServices;
using IXVEVO.PC.LTEM.ExecutionProxy;
using IXVEVO.PC.Web.UI.UserSite.Templates;
using IXVEVO.PC.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.UserSite.RuntimeOperations
{
    public partial class InitializingRun : iPCPersistPage
    {
        #region Constants

        /// <summary>
        /// A single logger shared by all instances and by the static web method.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(InitializingRun));
        #endregion

        #region Members

        /// <summary>
        /// The parsed run IDs are filled on first read of PCRunID and QCRunID and reused for the
        /// rest of the request.
        /// </summary>
        private int? _pcRunID;
        private int? _qcRunID;
        /// <summary>
        /// The last test loaded by GetTest, reused while the requested ID matches.
        /// </summary>
        private ITest _test;

        #endregion

        #region Methods

        protected void Page_Load(object sender, EventArgs e)
        {
            var masterPage = this.Master as CleanAjaxTemplate;
            if (masterPage != null)
            {
                masterPage.LoaderDisabled = true;
            }

            PageHeaderManager.RegisterJavascriptInclude(this, "d3.v3.min.js", ResolveUrl("~/JS/d3.v3.min.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "InitializingRun.aspx.js", ResolveUrl("~/RuntimeOperations/InitializingRun.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "WindowOperations.js", ResolveUrl("~/JS/WindowOperations.js"));
            
            // Reading PCRunID and QCRunID here means a missing or non-numeric pcRunID or QCRunID
            // query parameter makes int.Parse throw on every load.
            var script = String.Format("var pcRunID = '{0}';var qcRunID = '{1}';",PCRunID,QCRunID);
            // A new GUID key on each registration keeps ScriptManager from dropping the script as
            // a duplicate.
            ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), script.Trim(), true);
            
            if (!IsPostBack)
            {
                // True only when the browser type string lacks "chrome" and IsCalledFromQC holds;
                // the setter keeps the first stored value, so later postbacks cannot change it.
                RunStartedFromQC = Page.Request.Browser.Type.ToString().ToLower().IndexOf("chrome") == -1 && IsCalledFromQC;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Runs on every request, including partial postbacks, so the labels are rebuilt from
            // freshly loaded cache each time.
            UpdateReservationInfo();
        }

        /// <summary>
        /// Callable from client script; being static, it uses only its arguments and no page or
        /// view state.
        /// </summary>
        [WebMethod]
        public static StepProperties[] GetRunStartStatus(int pcRunId, int qcRunId)
        {
            var ret = new PCSLoadTestManagement().GetRunStartStatus(pcRunId);
            string errorMsg = string.Empty;
            bool gotErrorMsg = false;
            // The event-log message is fetched at most once per call and shared. For example,
            // three failed steps with empty descriptions cause one event-log query and all get the
            // same text.
            foreach (var st in ret)
            {
                if (st.Status == RunStartActionStatus.Failed)
                {
                    // A failed step without a description gets the message as its description. One
                    // with a description but no ErrorStrings gets it appended there. Steps that
                    // have both stay unchanged.
                    if (string.IsNullOrEmpty(st.Description))
                    {
                        if (!gotErrorMsg)
                        {
                            errorMsg = GetErrorMsg(qcRunId);
                            gotErrorMsg = true;
                        }
                        st.Description = errorMsg;
                    }
                    else
                    {
                        if (st.ErrorStrings.Count == 0)
                        {
                            if (!gotErrorMsg)
                            {
                                errorMsg = GetErrorMsg(qcRunId);
                                gotErrorMsg = true;
                            }
                            st.ErrorStrings.Add(errorMsg);
                        }
                    }
                }
            }
            return ret;
        }

        private static string GetErrorMsg(int qcRunId)
        {
            var errMsg = String.Empty;
            try
            {
                // Entries are looked up by the literal filter text "RunId: " followed by the QC
                // run ID; a null result yields an empty message.
                var eLogs = BLRegistry.Resolve<IEventLogBL>().Get("RunId: " + qcRunId);
                StringBuilder sb = new StringBuilder();
                if (eLogs != null)
                {
                    foreach (var evLog in eLogs)
                    {
                        sb.Append(evLog.Description);
                        sb.Append("<br>");
                    }
                }
                errMsg = sb.ToString();
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    // Environment.NewLine is replaced before "\n" so that a "\r\n" pair becomes a
                    // single <br> on Windows rather than leaving a stray "\r".
                    errMsg = errMsg.Replace(Environment.NewLine, "<br>");
                    errMsg = errMsg.Replace("\n", "<br>");

                }
            }
            catch (Exception ex)
            {
                // Any failure while reading the log is logged and turned into the text "-1", so
                // GetRunStartStatus never throws from here.
                errMsg = "-1";
                _logger.Error("Failed to read from event log", ex);
            }
            return errMsg;
        }

        #region Properties

        /// <summary>
        /// Reads false when nothing is stored; the setter writes only when the key is empty, so the
        /// first assignment wins.
        /// </summary>
        private bool RunStartedFromQC
        {
            get
            {
                var runStartedFromQC = false;
                if (ViewState["RunStartedFromQC"] != null)
                {
                    runStartedFromQC = bool.Parse(ViewState["RunStartedFromQC"].ToString());
                }

                return runStartedFromQC;
            }
            set
            {
                if (ViewState["RunStartedFromQC"] == null)
                {
                    ViewState["RunStartedFromQC"] = value;
                }
            }
        }

        #endregion

        private string DecryptRequestQueryStringParam(string paramName)
        {
            // Returns the raw query value, or null when the parameter is absent, which int.Parse
            // in the ID properties rejects.
            return Request.QueryString[paramName];
        }

        private void UpdateReservationInfo()
        {
            _logger.Entry("UpdateReservationInfo");
            try
            { 
            RunCache runCache;
            RunContext runContext;
            GetRunProperties(out runCache, out runContext);
            // Without a run cache the labels keep their current text.
            if (runCache != null)
            {
                IReservationBL reservation = BLRegistry.Resolve<IReservationBL>();
                List<int> ids = new List<int>();
                ids.Add(runCache.ReservationId);
                IList<IReservation> reservationList = reservation.GetByIds(ids);
                // Exactly one reservation must come back; otherwise client script
                // RefreshReservationInfo is queued instead of filling the labels.
                if (reservationList != null && reservationList.Count == 1)
                {
                    // The start-time label shows the raw 24-hour hour, a two-digit minute, AM or
                    // PM by hour > 11, then the long date; e.g. 14:05 renders "14:05 PM" followed
                    // by the date.
                    DateTime reservationStartTime = reservationList[0].ReservationStartTime;
                    // A TimeSpan prints as hh:mm:ss; e.g. 10:00 to 12:30 shows "02:30:00".
                    TimeSpan reservationDuration = reservationList[0].ReservationEndTime - reservationList[0].ReservationStartTime;
                    int? reservationTotalVusers = reservationList[0].ReservationTotalVusers;
                    int? numberOfHostsAllocated = reservationList[0].NumberOfHostsAllocated;

                    lblRunByName.Text = string.Format("{0}: {1}", Translate("By"), reservationList[0].CreatedBy);

                    lblTimeslotDuration.Text = reservationDuration.ToString();
                    // A null nullable int prints as an empty string, so the Vusers and machines
                    // labels go blank instead of failing.
                    lblTimeslotVusers.Text = reservationTotalVusers.ToString();




                    // We combine the date in the start time
               
                    var displayDate = reservationStartTime.ToLongDateString();

                    // we add an extra 0 character when minutes start is between 0-10
                    lblTimeslotStartTime.Text = string.Format("{0}:{1} <span style='font-size: 14px; display: inline-block; margin-right: 15px;'>{2}</span>  {3}", 
                            reservationStartTime.Hour.ToString(),
                            reservationStartTime.Minute.ToString("00"),
                            reservationStartTime.Hour > 11 ? Translate("PM") : Translate("AM"),
                            displayDate);

                    lblTimeslotMachines.Text = numberOfHostsAllocated.ToString();

                    ITest test = GetTest(runCache.LoadtestId);
                    // Names longer than 20 characters are cut; see Truncate.
                    lblTestName.Text = Truncate(test.Name, 20);
                }
                else
                {
                    ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), "RefreshReservationInfo();", true);
                }
            }
        }
            catch (Exception ex)
            {
                // A ForbiddenException at the root is logged and wrapped in
                // UserNotInProjectException, stored in session under "Error", and the user is sent
                // to the error page. Redirect with true ends the response, so the rethrow below
                // applies to all other exceptions.
                if (ex.GetBaseException() is ForbiddenException)
                {
                    _logger.Warn(ex.GetBaseException());

                    UserNotInProjectException uniex = new UserNotInProjectException("",ex);
                    HttpContext.Current.Session["Error"] = uniex;
                    Response.Redirect("~/General/ErrorPage.aspx", true);
                    Response.End();
                }
                throw;
            }
            // Reached only on success; an exception skips the exit log entry.
            _logger.Exit("UpdateReservationInfo");
        }

        /// <summary>
        /// Null or empty input is returned as is, and text at or under maxLength is unchanged; e.g.
        /// a 23-character name with maxLength 20 becomes its first 20 characters plus "...".
        /// </summary>
        public static string Truncate(string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value)) 
                return value;

            if (value.Length > maxLength)
                return string.Format("{0}...", value.Substring(0, maxLength));

            return value;
        }

        private void GetRunProperties(out RunCache runCache, out RunContext runContext)
        {
            // Removing the entry before reading forces RunCacheManager to load current run data
            // instead of returning a stale copy.
            RunCacheManager.Instance.RemoveRunCache(PCRunID);
            RunCacheManager.Instance.GetRunCache(PCRunID, out runContext, out runCache);
        }

        protected int PCRunID
        {
            get 
            {
                if (!_pcRunID.HasValue)
                {
                    _pcRunID = int.Parse(DecryptRequestQueryStringParam("pcRunID"));
                }

                return _pcRunID.Value;
            }
        }
        protected int QCRunID
        {
            get 
            {
                if (!_qcRunID.HasValue)
                {
                    _qcRunID = int.Parse(DecryptRequestQueryStringParam("QCRunID"));
                }

                return _qcRunID.Value;
            }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // The button is disabled before the proxy call, so it stays disabled even if
            // cancellation throws.
            btnCancel.Enabled = false;

            using (var pclt = new ExecutionProxy(UtilsHelper.PcServerUri))
            {
                pclt.CancelStartLoadTest(PCRunID);
            }
            // The cancel script is registered only after CancelStartLoadTest returns and the proxy
            // is disposed.
            ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "cancelRunCloseParentWindow();", true);
        }

        protected void btnLaunchOnline_Click(object sender, EventArgs e)
        {
            LaunchOnline();
        }

        protected void btnRefreshRunInfo_Click(object sender, EventArgs e)
        {
            // Marks the update panel for re-render; the labels set afterwards still appear because
            // rendering happens later in the life cycle.
            UpdatePanel1.Update();
            UpdateReservationInfo();            
        }
        
        private void LaunchOnline()
        {
            _logger.Entry("LaunchOnline");
            RunCache runCache;
            RunContext runContext;
            GetRunProperties(out runCache, out runContext);
            // Both cache and context are required; otherwise nothing happens and the user stays on
            // this page.
            if (runCache != null && runContext != null)
            {
                string cntrlMachineName = runCache.ControllerName;
                int loadtestId = runCache.LoadtestId;
                int topologyId = runCache.TopologyId;
                string url = AddRunUrlToiPC(loadtestId, PCRunID, runContext.QcRunId, cntrlMachineName, topologyId);
                btnCancel.Enabled = false;

                // Passing false lets the page finish its life cycle instead of ending the response
                // at once.
                Response.Redirect(url, false);
            }
            _logger.Exit("LaunchOnline");
        }

        /* Method to add run url to iPC */
        private string AddRunUrlToiPC(int loadtestId, int pcRunId, int qcRunId, string cntrlMachineName,int topologyId)
        {
            _logger.Entry("AddRunUrlToiPC");
            // Existing tabs are cleared, so the new run's tab is the only one the presenter holds.
            Presenter.ClearUrlTabs();
            string strLoadTestId, strPcRunId, strhMachine,strTopId,StrQcRunId;
            var cryptoUtility = new CryptoClass();
            ORCHIDSECURITYLib.Crypto _cryptoUtility = cryptoUtility;
            // All five values are encrypted inside one ComObjectScope around the COM crypto
            // object.
            using (new ComObjectScope(cryptoUtility))
            {
                strLoadTestId = _cryptoUtility.Encrypt(loadtestId.ToString());
                strPcRunId = _cryptoUtility.Encrypt(pcRunId.ToString());
                strhMachine = _cryptoUtility.Encrypt(cntrlMachineName);
                strTopId = _cryptoUtility.Encrypt(topologyId.ToString());
                StrQcRunId = _cryptoUtility.Encrypt(qcRunId.ToString());
            }

         

            // Placeholder {4}, the QC run ID, sits between runID and cntrlMachineName, out of
            // numeric order.
            string redirectUrl = string.Format("../Online/PreRunScreen.aspx?loadTestID={0}&runID={1}&qcRunId={4}&cntrlMachineName={2}&topologyId={3}", strLoadTestId, strPcRunId, strhMachine, strTopId,StrQcRunId);

            UrlTab urlTab = new UrlTab();
           
            var test = GetTest(loadtestId);
            if (test != null)
            {
                // The tab name is the test name plus QCRunID when non-zero, else the PC run ID,
                // e.g. "Checkout_1234"; if no test is found the name is left unset.
                urlTab.Name = string.Format("{0}_{1}", test.Name,
                   (QCRunID != 0 ? QCRunID : pcRunId));
            }
            urlTab.Url = redirectUrl;
            urlTab.IconKey = "online";
            urlTab.Scrolling = "NO";

            Presenter.AddUrlTab(urlTab);

            _logger.Exit("AddRunUrlToiPC");
            // The tab is always registered, but QC-started runs redirect to the perspective page
            // rather than the pre-run screen.
            return RunStartedFromQC ? "../PCWeb/ViewPerspective.aspx?PId=1" : redirectUrl;
        }

        #endregion

        public ITest GetTest(int loadtestId)
        {
            // Reloads only when nothing is cached or a different ID is requested; a null result
            // from the test BL is cached as null and returned.
            if (_test == null || _test.ID != loadtestId)
            {
                ITestBL testbl = BLRegistry.Resolve<ITestBL>();
                _test = testbl.Get(loadtestId);
               
            }
            return _test;
        }
    }
}
