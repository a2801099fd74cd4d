/*
 * Runs the online monitoring page for a load test run. It reads the run, load test and topology
 * IDs from the query string or from hidden fields, fetches the run's main presenter, and passes
 * its state to the client through hidden fields, script includes and button handlers. On the first
 * load it restores the saved layout into the presenter, gives the presenter a callback for saving
 * the layout later, and refreshes the run data. Timer postbacks refresh the data again. Static web
 * methods answer AJAX calls about run status and diagnostics, and free presenters; having no page
 * instance, they work through PresenterManager and the session. The Presenter property must be
 * read before the _presenter field is used directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.UI.Personalization;
using IXVEVO.PC.Online.Model;
using IXVEVO.PC.Web.UI.UserSite;
using IXVEVO.PC.Online.PresentationModel;
using IXVEVO.PC.Online.PresentationModel.Extensions;
using IXVEVO.PC.Online.PresentationModel.Interface;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.UI.UserSite.Templates;
using System.Text;
using IXVEVO.PC.Web.Model;
using IXVEVO.PC.PCS.Common.FileLabs;
using Logger = IXVEVO.LT.Logger.LTLogger;
using IXVEVO.PC.Online.PresentationModel.Presenter;
using IXVEVO.PC.Licenses;

namespace IXVEVO.PC.Web.UI.Online
{
    /// <summary>
    /// Defines the <see cref="RunScreen" />
    /// </summary>
    public partial class RunScreen : PersistPageBase
    {
        #region Consts
        /// <summary>
        /// Defines the FINISHED_STATE_NOTIFICATION
        /// </summary>
        private const string FINISHED_STATE_NOTIFICATION = "FINISHED";

        /// <summary>
        /// Defines the STOPPING_STATE_NOTIFICATION
        /// </summary>
        private const string STOPPING_STATE_NOTIFICATION = "STOPPING";

        /// <summary>
        /// Defines the RUN_END_NOTIFICATION
        /// </summary>
        private const string RUN_END_NOTIFICATION = "RUN_END_NOTIFICATION";

        /// <summary>
        /// Defines the _logger
        /// </summary>
        private static ILTLogger _logger = LTLogger.GetLogger(typeof(RunScreen));
        #endregion

        #region Fields
        /// <summary>
        /// Defines the _presenter
        /// </summary>
        private Presenter _presenter = null;
        /// <summary>
        /// Defines the _runID
        /// </summary>
        private int? _runID;
        /// <summary>
        /// Defines the _loadtestID
        /// </summary>
        private int? _loadtestID;
        /// <summary>
        /// Defines the diagUrl
        /// </summary>
        protected string diagUrl = null;
        /// <summary>
        /// Defines the _topologyId
        /// </summary>
        private int? _topologyId;

        /// <summary>
        /// Defines the PERSISTENCY_KEY
        /// </summary>
        private const string PERSISTENCY_KEY = "PERSISTENCY_KEY";
        #endregion

        #region Properties
        /// <summary>
        /// Gets the Presenter
        /// </summary>
        internal Presenter Presenter
        {
            // Fetches the presenter lazily on first read, using RunID, and reuses it for the rest
            // of the request. Methods that use the _presenter field directly (Page_Load,
            // RefreshRunDataCntrlData, InitializeDiagnostics) depend on this getter having already
            // run, which InitClientSideAttributes and SetPresenters ensure in Page_Load.
            get
            {
                if (null == _presenter)
                {
                    // If RunID could not be resolved, the ID passed here is 0.
                    _presenter = PresenterManager.GetMainPresenter(RunID);
                }

                return _presenter;
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the DocumentHeight
        /// </summary>
        public int DocumentHeight
        {
            // The hidden field is checked before the query string, so a value posted back from the
            // client wins over the original URL. For example, with an empty hidden field and
            // ?h=650, the result is 650 and it is copied into the field; with neither, the default
            // of 800 is returned.
            get
            {
                int res;
                if (int.TryParse(hidDocumentHeight.Value, out res))
                {
                    return res;
                }
                else
                {
                    if (int.TryParse(Request["h"], out res))
                    {
                        // Stores the query value so that later postbacks read it from the hidden
                        // field.
                        hidDocumentHeight.Value = res.ToString();
                        return res;
                    }
                    else
                    {
                        return 800;
                    }
                }

            }
        }

        /// <summary>
        /// Gets the DocumentWidth
        /// </summary>
        public int DocumentWidth
        {
            // Follows the same order as DocumentHeight: the hidden field, then the "w" query value
            // (copied into the field), then a default of 1200.
            get
            {
                int res;
                if (int.TryParse(hidDocumentWidth.Value, out res))
                {
                    return res;
                }
                else
                {
                    if (int.TryParse(Request["w"], out res))
                    {
                        hidDocumentWidth.Value = res.ToString();
                        return res;
                    }
                    else
                    {
                        return 1200;
                    }
                }

            }
        }

        /// <summary>
        /// Stores in view state whether the run-ending modal has already been shown, so it survives
        /// postbacks and appears only once per page. It is false until set.
        /// </summary>
        private bool RunEndingNotificationDisplayed
        {
            get
            {
                bool res = false;
                if (ViewState[RUN_END_NOTIFICATION] != null)
                {
                    res = (bool)ViewState[RUN_END_NOTIFICATION];
                }

                return res;
            }
            set
            {
                ViewState[RUN_END_NOTIFICATION] = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether CheckDiagnosticsInLicense
        /// </summary>
        public bool CheckDiagnosticsInLicense
        {
            // Asks the license manager only once per page and caches the answer in view state.
            // Later postbacks read the cached value. If the stored text does not parse as a bool,
            // the result is false.
            get
            {
                if (ViewState["CheckDiagnosticsInLicense"] == null)
                {
                    LicensesManager licenseManager = new LicensesManager();
                    ViewState.Add("CheckDiagnosticsInLicense", licenseManager.IsDiagnosticModuleIncluded());
                }
                bool ret;
                bool.TryParse(ViewState["CheckDiagnosticsInLicense"].ToString(), out ret);

                return ret;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the RunID
        /// </summary>
        protected int RunID
        {
            // Unlike DocumentHeight, the query string is checked first and the hidden field
            // second. A query value is cached in _runID and mirrored into hidRunId. For example,
            // ?runID=42 yields 42 and sets the field to "42". When neither source parses, 0 is
            // returned without caching, so the next read tries again.
            get
            {
                int res;
                if (!_runID.HasValue)
                {
                    if (int.TryParse(Request["runID"], out res))
                    {
                        _runID = res;
                        hidRunId.Value = res.ToString();
                    }
                    else
                    {
                        if (int.TryParse(hidRunId.Value, out res))
                        {
                            _runID = res;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                }
                return _runID.Value;
            }
        }

        /// <summary>
        /// Gets the QcRunId
        /// </summary>
        protected int QcRunId
        {
            get
            {
                // Reading this calls the Presenter getter, so the presenter is fetched if it has
                // not been yet.
                return Presenter.QcRunId;
            }
        }

        /// <summary>
        /// Gets the LoadTestID
        /// </summary>
        protected int LoadTestID
        {
            // Reads only the query string, with no hidden-field fallback. A missing or non-numeric
            // loadtestID gives 0. EntityID returns this value, so it also keys the saved layout
            // settings.
            get
            {
                int res;
                if (!_loadtestID.HasValue)
                {
                    if (int.TryParse(Request["loadtestID"], out res))
                    {
                        _loadtestID = res;
                    }
                    else
                    {
                        return 0;
                    }
                }
                return _loadtestID.Value;
            }
        }

        /// <summary>
        /// Gets the TopologyId
        /// </summary>
        protected int TopologyId
        {
            // Resolves the ID the same way as RunID: the query string first (mirrored into
            // hidTopologyId), then the hidden field, else 0 without caching.
            get
            {
                int res;
                if (!_topologyId.HasValue)
                {
                    if (int.TryParse(Request["topologyID"], out res))
                    {
                        _topologyId = res;
                        hidTopologyId.Value = res.ToString();
                    }
                    else
                    {
                        if (int.TryParse(hidTopologyId.Value, out res))
                        {
                            _topologyId = res;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                }
                return _topologyId.Value;
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// The Page_Load
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="System.EventArgs"/></param>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Turns off the master page's loader when the page runs inside that template.
            CleanAjaxTemplate page = this.Master as CleanAjaxTemplate;
            if (page != null)
            {
                page.LoaderDisabled = true;
            }

            _logger.Entry("Page_Load");

            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(Telerik.Web.UI.RadToolTip));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(Telerik.Web.UI.RadComboBox));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(Telerik.Web.UI.RadGrid));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(Telerik.Web.UI.RadTabStrip));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(Telerik.Web.UI.RadWindow));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(Telerik.Web.UI.RadSplitter));

            // Reading Presenter.RunId inside this call creates the presenter, which SetPresenters
            // and the direct _presenter use below rely on.
            InitClientSideAttributes();
            SetPresenters();

            hidLoadTestID.Value = this.Presenter.LoadTestId.ToString();
            // The presenter stores the topology ID as text; an unresolved ID is passed as "0".
            this._presenter.TopologyId = this.TopologyId.ToString();
            // The layout and the first data load happen only on the initial GET; timer ticks
            // refresh data through tmrAutoRefresh_Tick instead.
            if (!IsPostBack)
            {
                HandlePersistency();
                RefreshRunScreenData();
                RefreshRelevantPanels();
            }

            // Runs on every request, postbacks included, because diagUrl is an instance field that
            // starts as null on each request.
            InitializeDiagnostics();

            _logger.Exit("Page_Load");
        }

        /// <summary>
        /// The HandlePersistency
        /// </summary>
        private void HandlePersistency()
        {
            _logger.Entry("HandlePersistency");
            // Registers the static PersistLayout as the presenter's save callback before loading,
            // so any layout change the presenter makes later can be written back to the user's
            // settings.
            Presenter.PersistLayout = new IXVEVO.PC.Online.PresentationModel.Presenter.PersistLayout(PersistLayout);
            LoadLayout();
            _logger.Exit("HandlePersistency");
        }

        /// <summary>
        /// The LoadLayout
        /// </summary>
        private void LoadLayout()
        {
            _logger.Entry("LoadLayout");
            try
            {
                // Reads the XML that PersistLayout stored under the same key and the Monitor
                // aspect. An empty or missing value leaves the presenter's default layout
                // unchanged.
                string layoutPresenter = this.EntitySettings.GetAspectValue(this.PageAspect, PERSISTENCY_KEY);
                if (!string.IsNullOrEmpty(layoutPresenter))
                {
                    System.Xml.XmlDocument document = new System.Xml.XmlDocument();
                    document.LoadXml(layoutPresenter);

                    // Selects the "/Root" element, which is the element PersistLayout creates, so
                    // saving and loading match.
                    Presenter.LoadXmlData(document, document.DocumentElement.SelectSingleNode("/Root") as System.Xml.XmlElement);
                }
                // Runs only if the XML was read without throwing; on an exception the error is
                // logged and LayoutID is not assigned.
                Presenter.LayoutID = this.EntityID;
            }
            catch (Exception ex)
            {
                _logger.Error("failed LoadLayout", ex);
            }
            _logger.Exit("LoadLayout");
        }

        /// <summary>
        /// The PersistLayout
        /// </summary>
        /// <param name="p">The p<see cref="Presenter"/></param>
        private static void PersistLayout(Presenter p)
        {
            // Static because the presenter holds it as a delegate. It therefore finds the page
            // through the current HTTP handler rather than through an instance.
            _logger.Entry("PersistLayout");
            try
            {
                System.Xml.XmlDocument document = new System.Xml.XmlDocument();
                var root = document.CreateElement("Root");
                document.AppendChild(root);
                // The presenter writes its own state under the Root element; the full document
                // text is then stored as one string.
                p.SaveXmlData(document, root);
                string dataStr = document.InnerXml;

                // During a static web method or any handler that is not a PersistPageBase, the
                // cast gives null and nothing is saved.
                PersistPageBase objRunScreen = HttpContext.Current.Handler as PersistPageBase;
                if (null != objRunScreen)
                {
                    // Uses Aspects.Monitor directly, matching the PageAspect that LoadLayout reads
                    // from.
                    objRunScreen.EntitySettings.SetAspectValue(Aspects.Monitor, PERSISTENCY_KEY, dataStr);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("failed PersistLayout", ex);
            }
            _logger.Exit("PersistLayout");
        }

        #region Diagnostics
        /// <summary>
        /// Returns early when diagnostics are not configured or are disabled, leaving the hidden
        /// fields and diagUrl unset. Otherwise it fills hidden fields for the client scripts and
        /// builds the link to the diagnostics server.
        /// </summary>
        private void InitializeDiagnostics()
        {
            _logger.Entry("InitializeDiagnostics");

            DiagnosticsConfig diag = this._presenter.Diagnostics;
            if (diag == null || !diag.Enabled) return;

            diagServerStr.Value = diag.UserName + ":" + diag.Password;
            J2eeRunID.Value = diag.RunID;
            diagUrlPrefix.Value = diag.UseHTTPS ? "https://" : "http://";
            diagServerAndPort.Value = diag.ServerName + ":" + diag.PortNumber;
            diagServerUserName.Value = diag.UserName;

            // Encodes the UTF-8 bytes of the "user:password" text as Base64 for the pcauth query
            // parameter.
            string appMonFlavorUser =  Convert.ToBase64String(System.Text.UTF8Encoding.UTF8.GetBytes(diagServerStr.Value));             
            diagUrl = diagUrlPrefix.Value + diagServerAndPort.Value + @"/topaz/appmon/tcAPI?action=showTxBd&run_name=" + J2eeRunID.Value + @"&appMonFlavor=PC&pcauth=" + appMonFlavorUser + @"&pcusername=" + diagServerUserName.Value;

            _logger.Exit("InitializeDiagnostics");
        }

        #endregion

        /// <summary>
        /// The InitClientSideAttributes
        /// </summary>
        private void InitClientSideAttributes()
        {
            _logger.Entry("InitClientSideAttributes");

            // Exposes the current domain and project names to client-side script through hidden
            // fields.
            hidDomainName.Value = CurrentDomainName;
            hidProjectName.Value = CurrentProjectName;

            PageHeaderManager.RegisterStylesheetLink(this, "RunScreen.css", ResolveUrl("~/Online/RunScreen.css"), true);
            PageHeaderManager.RegisterJavascriptInclude(this.Page, "RunScreen.aspx.js", ResolveUrl("~/Online/RunScreen.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this.Page, "List.min.js", ResolveUrl("~/JS/List.min.js"));
            PageHeaderManager.RegisterJavascriptInclude(this.Page, "Base64.js", ResolveUrl("~/JS/Base64.js"));

            PageHeaderManager.RegisterJavascriptInclude(this, "WindowOperations.js", ResolveUrl("~/JS/WindowOperations.js"));

            //Include JQuery as it's used within the angular js files:
            PageHeaderManager.RegisterJavascriptInclude(this, "jquery-2.1.1.min", ResolveUrl("~/Lib/jQuery/jQuery.min.js"));
            // Loads jQuery UI after jQuery, on which it depends.
            PageHeaderManager.RegisterJavascriptInclude(this, "jquery-ui.min", ResolveUrl("~/Lib/jQueryUI/jquery-ui.min.js"));
            // handle problem with native ASP url rewrite
            this.Page.Header.Controls.AddAt(0, new LiteralControl("<script type=\"text/javascript\">mxBasePath = '/loadtest/Lib/mxgraph';</script>"));
            PageHeaderManager.RegisterJavascriptInclude(this, "mxClient.js", ResolveUrl("~/Lib/mxgraph/js/mxClient.js"));
          

            // The Angular core is registered before angular-route, ui-bootstrap and the app
            // modules that build on it.
            PageHeaderManager.RegisterJavascriptInclude(this, "angular.min.js", ResolveUrl("~/Lib/angular/angular.min.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "angular-route.min.js", ResolveUrl("~/Lib/angular/angular-route.min.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "ui-bootstrap-tpls-0.10.0.min.js", ResolveUrl("~/Lib/ui-bootstrap/ui-bootstrap-tpls-0.10.0.min.js"));
            PageHeaderManager.RegisterStylesheetLink(this, "ui-grid-4.0.4.min.css", ResolveUrl("~/Lib/ng-grid/ui-grid-4.0.4.min.css"), true);
            PageHeaderManager.RegisterJavascriptInclude(this, "ui-grid-4.0.4.min.js", ResolveUrl("~/Lib/ng-grid/ui-grid-4.0.4.min.js"));

            PageHeaderManager.RegisterJavascriptInclude(this, "d3", ResolveUrl("~/Js/d3.v3.min.js"));
            
            //Include Angular files:
            PageHeaderManager.RegisterJavascriptInclude(this, "moduleConfiguration", ResolveUrl("~/HTML/Common/js/moduleConfiguration.js"));
            // The shared modules, directives and filters come before the online app scripts that
            // use them.
            PageHeaderManager.RegisterJavascriptInclude(this, "smallDirectives", ResolveUrl("~/HTML/Common/js/directives/smallDirectives.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "paging", ResolveUrl("~/HTML/Common/js/directives/paging.min.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "filters", ResolveUrl("~/HTML/Common/js/filters/filters.js"));
            
            // These scripts form the online monitoring Angular app: graphs, service, tree and run
            // summary.
            PageHeaderManager.RegisterJavascriptInclude(this, "onlineApp.js", ResolveUrl("~/HTML/Online/js/onlineApp.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "onlineGraphs.js", ResolveUrl("~/HTML/Online/js/onlineGraphs.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "onlineService.js", ResolveUrl("~/HTML/Online/js/onlineService.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "onlineTree.js", ResolveUrl("~/HTML/Online/js/onlineTree.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "RunSummary.js", ResolveUrl("~/HTML/Online/js/RunSummary.js"));
            //Include Online Summary:
            PageHeaderManager.RegisterJavascriptInclude(this, "onlineSummary.js", ResolveUrl("~/HTML/Online/js/onlineSummary.js"));
            // Registers the service for the online summary.
            PageHeaderManager.RegisterJavascriptInclude(this, "onlineSummaryService.js", ResolveUrl("~/HTML/Online/js/onlineSummaryService.js"));

            //Include Online Summary Component:
            PageHeaderManager.RegisterJavascriptInclude(this, "online-summary.component.js", ResolveUrl("~/HTML/Online/components/online-summary/online-summary.component.js"));
            // Registers the component scripts for messages, transactions and the toolbars, each
            // paired with a stylesheet below.
            PageHeaderManager.RegisterJavascriptInclude(this, "online-run-messages.component.js", ResolveUrl("~/HTML/Online/components/online-run-messages/online-run-messages.component.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "online-run-transactions.component.js", ResolveUrl("~/HTML/Online/components/online-run-transactions/online-run-transactions.component.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "online-toolbar.component.js", ResolveUrl("~/HTML/Online/components/online-toolbar/online-toolbar.component.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "online-tabs-toolbar.component.js", ResolveUrl("~/HTML/Online/components/online-tabs-toolbar/online-tabs-toolbar.component.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "toolbar.component.js", ResolveUrl("~/HTML/Online/components/toolbar/toolbar.component.js"));


            // Registers the client script for the aggregated run output dashboard control.
            PageHeaderManager.RegisterJavascriptInclude(this, "RunOutputAggregatedCntrl.ascx.js", ResolveUrl("~/Online/Dashboard/RunOutputAggregatedCntrl.ascx.js"));

            //Include Online Summary Components CSS:
            PageHeaderManager.RegisterStylesheetLink(this, "online-summary.component.css", ResolveUrl("~/HTML/Online/components/online-summary/online-summary.component.css"), true);
            // Adds the component stylesheets, one for each component script registered above.
            PageHeaderManager.RegisterStylesheetLink(this, "online-run-messages.component.css", ResolveUrl("~/HTML/Online/components/online-run-messages/online-run-messages.component.css"), true);
            PageHeaderManager.RegisterStylesheetLink(this, "online-run-transactions.component.css", ResolveUrl("~/HTML/Online/components/online-run-transactions/online-run-transactions.component.css"), true);
            PageHeaderManager.RegisterStylesheetLink(this, "online-tabs-toolbar.component.css", ResolveUrl("~/HTML/Online/components/online-tabs-toolbar/online-tabs-toolbar.component.css"), true);
            PageHeaderManager.RegisterStylesheetLink(this, "online-toolbar.component.css", ResolveUrl("~/HTML/Online/components/online-toolbar/online-toolbar.component.css"), true);
            PageHeaderManager.RegisterStylesheetLink(this, "toolbar.component.css", ResolveUrl("~/HTML/Online/components/toolbar/toolbar.component.css"), true);
            
            // Loads localization strings for the online app.
            PageHeaderManager.RegisterJavascriptInclude(this, "localization.js", ResolveUrl("~/HTML/Online/js/localization.js"));
            //Include angular directives
            PageHeaderManager.RegisterJavascriptInclude(this, "colorPickerBox.js", ResolveUrl("~/HTML/Common/js/directives/colorPickerBox.js"));
            // Registers more shared Angular directives.
            PageHeaderManager.RegisterJavascriptInclude(this, "hpCheckbox.js", ResolveUrl("~/HTML/Common/js/directives/hpCheckbox.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "angular-drag-and-drop-lists.js", ResolveUrl("~/HTML/Common/js/directives/angular-drag-and-drop-lists.js"));
            PageHeaderManager.RegisterStylesheetLink(this, "onlineGraphsStyle.css", ResolveUrl("~/HTML/Online/style/style.css"), true);
            // The highcharts-more extension needs the core highcharts library, which is registered
            // just before it.
            PageHeaderManager.RegisterJavascriptInclude(this, "highcharts", ResolveUrl("~/Js/highcharts.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "highcharts-more", ResolveUrl("~/Js/highcharts-more.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "rangeChart", ResolveUrl("~/Js/rangeChart.js"));
            // Loads the lodash utility library.
            PageHeaderManager.RegisterJavascriptInclude(this, "lodash", ResolveUrl("~/Js/lodash.min.js"));


            
            // Closes child windows opened from this page when the page unloads.
            CurrentMaster.Body.Attributes["onunload"] = "closeAllChildrenWindows();";
            // Removes the body margins and sets the height to 100% so the monitoring layout fills
            // the window.
            CurrentMaster.Body.Style["margin-top"] = "0px";
            CurrentMaster.Body.Style["margin-left"] = "0px";
            CurrentMaster.Body.Style["margin-bottom"] = "0px";
            CurrentMaster.Body.Style["margin-right"] = "0px";
            CurrentMaster.Body.Style["height"] = "100%";

            // Permission comes from the test set presenter held in the session, not from this
            // page's presenter.
            if (TypedSession.iPCPresenter.GetTestSetPresenter().Permissions.IsAllowRunTest)
            {
                btnRestart.Enabled = true;
                // Passes the run ID and load test ID to the client handler; for example, run 42 of
                // load test 7 gives "onRestart(42, 7); return false;". Returning false stops the
                // button from posting back.
                btnRestart.OnClientClick = String.Format("onRestart({0}, {1}); return false;", Presenter.RunId, Presenter.LoadTestId);
            }
            else
            {
                btnRestart.Enabled = false;
                // A disabled button shows a translated tooltip explaining the missing permission.
                btnRestart.ToolTip = Translate("NoPermissions");
            }

            _logger.Exit("InitClientSideAttributes");
        }

        /// <summary>
        /// The SetPresenters
        /// </summary>
        private void SetPresenters()
        {
            _logger.Entry("SetPresenters");
            // Writes "True" or "False" for client script; it is False when no diagnostics
            // configuration exists.
            J2EEEnabled.Value = (Presenter.Diagnostics != null && Presenter.Diagnostics.Enabled).ToString();
            // Hands the same presenter instance to the run manager control so both work on one
            // run.
            RunManagerControl.SetPresenters(Presenter);
            _logger.Exit("SetPresenters");
        }

        /// <summary>
        /// Tmrs the auto refresh_ tick.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        protected void tmrAutoRefresh_Tick(object sender, System.EventArgs e)
        {
            // Each tick posts back, reloads the run data and then asks the client to run
            // AfterTimerTicked 100 ms after the response is applied.
            _logger.Entry("tmrAutoRefresh_Tick");
            RefreshRunScreenData();
            RefreshRelevantPanels();
            // A new GUID key each time means every tick's script is registered instead of being
            // treated as a duplicate of an earlier one.
            ScriptManager.RegisterStartupScript(this.Page, Page.GetType(), Guid.NewGuid().ToString(), "setTimeout(\"AfterTimerTicked()\",100);", true);
            _logger.Exit("tmrAutoRefresh_Tick");
        }

        /// <summary>
        /// The RefreshRunScreenData
        /// </summary>
        private void RefreshRunScreenData()
        {
            _logger.Entry("RefreshRunScreenData");
            RefreshRunDataCntrlData();
            _logger.Exit("RefreshRunScreenData");
        }

        /// <summary>
        /// The RefreshRunDataCntrlData
        /// </summary>
        private void RefreshRunDataCntrlData()
        {
            // Uses the _presenter field, so the Presenter getter must already have run in this
            // request. The cast fails if the presenter does not implement IRunDataPresenter.
            _logger.Entry("RefreshRunDataCntrlData");
            try
            {
                ((IRunDataPresenter)_presenter).RefreshRunData();
            }
            catch (System.Exception ex)
            {
                _logger.Error(ex.Message);
                // Logs the exit before rethrowing so entry and exit log lines stay paired; the
                // exception then propagates and fails the request.
                _logger.Exit("RefreshRunDataCntrlData");
                throw;
            }
            _logger.Exit("RefreshRunDataCntrlData");
        }

        /// <summary>
        /// The RefreshRelevantPanels
        /// </summary>
        private void RefreshRelevantPanels()
        {
            _logger.Entry("RefreshRelevantPanels");
            //Toolbar and transactions are automatically refreshed inside client side
            _logger.Exit("RefreshRelevantPanels");
        }
        #endregion

        /// <summary>
        /// The btnManagerResize_Click
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The e</param>
        protected void btnManagerResize_Click(object sender, EventArgs e)
        {
            // Posts back without any server-side work; the event is only logged.
            _logger.Entry("btnManagerResize_Click");
            _logger.Exit("btnManagerResize_Click");
        }

        /// <summary>
        /// The GetOnlineRunState
        /// </summary>
        /// <param name="currPresenter">The currPresenter<see cref="Presenter"/></param>
        /// <param name="isStopping">The isStopping<see cref="bool"/></param>
        /// <param name="isFinished">The isFinished<see cref="bool"/></param>
        /// <returns>The <see cref="string"/></returns>
        private static string GetOnlineRunState(Presenter currPresenter, out bool isStopping, out bool isFinished)
        {
            // Reports both flags as given by the presenter but returns one state text. Finished
            // takes priority over stopping, so a presenter that is both gives "FINISHED". A run
            // that is neither gives an empty string.
            _logger.Entry("GetOnlineRunState");
            var state = string.Empty;
            isStopping = false;
            isFinished = false;
            isStopping = currPresenter.IsStoppingState;
            isFinished = currPresenter.IsFinishedState;
            if (isFinished)
            {
                state = FINISHED_STATE_NOTIFICATION;
            }
            else if (isStopping)
            {
                state = STOPPING_STATE_NOTIFICATION;
            }

            _logger.Exit("GetOnlineRunState");
            return state;
        }

        /// <summary>
        /// registered as a web method from EXTJS ajax when J2EE tab is pressed
        /// if an aggregation is visible, while the diag in running,
        /// and while the AppMonitore did get any data (normal while the run is still running)
        /// it can take a while for the data to flow to AppMon DB:
        /// for example -
        /// running => data was gathered for at least 1st 5 minutes => pressing on J2EE tab => 
        /// showing the pop up while data is collecting => some requests did get the pop up thinking there was no diag avaialable =>
        /// after the data did arrive and that transaction is presented, pressing on the transaction, isnt allowed due to the above issue ...
        /// so mainly we want to allow showing aggregation at least if there is no data,
        /// while its stll running - avoid this situation
        /// </summary>
        /// <param name="transaction">
        /// transation id
        /// </param>
        /// <param name="transPeriod">
        /// period Id
        /// </param>
        /// <returns>
        /// Check diagnostics return string
        /// </returns>
        [System.Web.Services.WebMethod]
        public static string CheckJ2EE(string transaction, string transPeriod)
        {
            // Reads the diagnostics configuration from the session, since a static web method has
            // no page instance. With no configuration the result is an empty string, without even
            // the wrapper element.
            var offlineDiagConfig = HttpContext.Current.Session["DiagnosticsConfiguration"];

            var data = new StringBuilder();
            if (offlineDiagConfig != null)
            {
                data.Append("<CheckJ2EEData>");

                // An empty transaction only asks whether the diagnostics application is running. A
                // named transaction and period ask whether data exists, and a positive answer adds
                // both markers.
                if (string.IsNullOrEmpty(transaction))
                {
                    if (((DiagnosticsConfig)offlineDiagConfig).IsJ2EEAppRunning())
                    {
                        data.Append("IsJ2EEAppRunning");
                    }
                } 
                else
                {
                    if (((DiagnosticsConfig)offlineDiagConfig).HasDiagnosticsData(transaction, transPeriod))
                    {
                        data.Append("IsJ2EEAppRunning");
                        data.Append("IsJ2EEHasData");
                    }
                }

                // Possible results: "<CheckJ2EEData></CheckJ2EEData>",
                // "<CheckJ2EEData>IsJ2EEAppRunning</CheckJ2EEData>", or
                // "<CheckJ2EEData>IsJ2EEAppRunningIsJ2EEHasData</CheckJ2EEData>".
                data.Append("</CheckJ2EEData>");
            }

            return data.ToString();
        }

        #region Web Methods

        /// <summary>
        /// registered as a web method from EXTJS ajax
        /// </summary>
        /// <param name="loadTestID">
        /// The loadTestID
        /// </param>
        /// <param name="presenterID">
        /// The presenterID
        /// </param>
        [System.Web.Services.WebMethod]
        public static void FreePresenterFromSession(string loadTestID, string presenterID)
        {
            // Any failure, including a loadTestID that does not parse as an integer, is logged and
            // swallowed, so the AJAX caller never sees an error.
            _logger.Entry("FreePresenterFromSession");
            try
            {
                PresenterManager.FreePresenterObject(Convert.ToInt32(loadTestID), presenterID);
            }
            catch (Exception ex)
            {
                _logger.Error("Failed on FreePresenterFromSession", ex);
            }
            _logger.Exit("FreePresenterFromSession");
        }

        /// <summary>
        /// registered as a web method from EXTJS ajax
        /// </summary>
        /// <param name="runID">
        /// The runID
        /// </param>
        /// <returns>
        /// The <see cref="string"/>
        /// </returns>
        [System.Web.Services.WebMethod]
        public static string GetOnlineRunStatus(string runID)
        {
            // Starts empty so that any failure returns the same empty string as a run that is
            // neither stopping nor finished.
            string runState = string.Empty;
            _logger.Entry("GetOnlineRunStatus");
            try
            {
                bool isStopping, isFinished;
                // Fetches the main presenter again by run ID, since a static method cannot use the
                // page's cached presenter. A non-numeric runID throws here and is caught below.
                runState = GetOnlineRunState(PresenterManager.GetMainPresenter(Convert.ToInt32(runID)), out isStopping, out isFinished);
            }
            catch (Exception ex)
            {
                _logger.Error("Failed on GetOnlineRunStatus", ex);
            }
            _logger.Exit("GetOnlineRunStatus");
            return runState;
        }

        #endregion

        /// <summary>
        /// The Page_PreRender
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="System.EventArgs"/></param>
        protected void Page_PreRender(object sender, System.EventArgs e)
        {
            _logger.Entry("Page_PreRender");
            // The refresh interval comes from the presenter. The timer is then disabled on every
            // render.
            tmrAutoRefresh.Interval = Presenter.AutoRefreshFrequency;
            tmrAutoRefresh.Enabled = false;
            _logger.Exit("Page_PreRender");
        }

        /// <summary>
        /// The OnPreRenderComplete
        /// </summary>
        /// <param name="e">The e<see cref="System.EventArgs"/></param>
        protected override void OnPreRenderComplete(System.EventArgs e)
        {
            // The base work runs first, then presenter cleanup, which happens only on the initial
            // load and not on timer postbacks.
            base.OnPreRenderComplete(e);

            _logger.Entry("OnPreRenderComplete");
            if (!IsPostBack)
            {
                // Releases main presenters that are no longer active from the session when this
                // page first loads.
                PresenterManager.FreeInactiveMainPresentersFromSession();
            }
            _logger.Exit("OnPreRenderComplete");
        }

        /// <summary>
        /// The HandleStop
        /// </summary>
        private void HandleStop()
        {
            bool isStopping;
            bool isFinished;
            // Treats an Aborted run state as an end of the run, alongside the finished flag from
            // GetOnlineRunState.
            bool changedToAbort = Presenter.GetMainPresenter().GetRunState() == IXVEVO.PC.LT.Model.RunStatus.Aborted;
            //need to re-enable the buttons as part of post-back;
            btnRestart.Attributes.Remove("disabled");
            // Removes the disabled attribute from the close and offline buttons so they can be
            // used once the run has ended.
            btnFinishedRunClose.Attributes.Remove("disabled");
            btnOpenOffline.Attributes.Remove("disabled");
            // Opens the offline results with the QC run ID, which is taken from the presenter.
            btnOpenOffline.OnClientClick = String.Format("OpenOfflineAfterRunIsOver({0}); return false;", QcRunId);

            // Writes "FINISHED", "STOPPING" or an empty string into the hidden field for
            // client-side script to read.
            hidRunStateNotification.Value = GetOnlineRunState(Presenter, out isStopping, out isFinished);
            if (isFinished || changedToAbort)
            {
                // Finished takes priority; a run that only aborted gets the failure message.
                string msg = (isFinished) ? Translate("MessageRunFinished") : Translate("MessageRunFailed");
                
                // Shows the finished modal, collapses the diagnostics pane and stops the timer,
                // then refreshes both update panels so a partial postback sends the new label and
                // state.
                RunFinishedModalExtender.Show();
                HideSlidingPanel();
                tmrAutoRefresh.Enabled = false;
                lblRunFinished.Text = msg;
                lblRunFinishedUpdatePanel.Update();
                GeneralUpdatePanel.Update();
            }
        }

        /// <summary>
        /// Hides the sliding panel.
        /// </summary>
        private void HideSlidingPanel()
        {
            //need to show the timline again and as we load it again we hide the graph - it will appear as empty
            ScriptManager.RegisterClientScriptBlock(Page, typeof(object), Guid.NewGuid().ToString(), "CollapseDiagnosticPane();", true);
        }

        /// <summary>
        /// Shows the run-ending modal the first time the presenter reports that the run is ending
        /// soon. The view-state flag stops it from appearing again on later postbacks.
        /// </summary>
        private void HandleIsRunEndingSoon()
        {
            _logger.Entry("HandleRunIsRunEndingSoon");
            if (((IMainPresenter)Presenter).RunEndingSoon && !RunEndingNotificationDisplayed)
            {
                RunEndingNotificationModalExtender.Show();
                HideSlidingPanel();
                RunEndingNotificationDisplayed = true;
            }

            _logger.Exit("HandleRunIsRunEndingSoon");
        }

        /// <summary>
        /// Gets the flag that tells if to show the aggregated graph
        /// </summary>
        protected override bool IsGlobalAspect
        {
            get
            {
                // Settings for this page are kept per entity rather than globally.
                return false;
            }
        }

        /// <summary>
        /// Gets the page aspect to be presented on the page.
        /// </summary>
        protected override Aspects PageAspect
        {
            get
            {
                // The aspect under which LoadLayout reads this page's saved settings;
                // PersistLayout writes to the same aspect.
                return Aspects.Monitor;
            }
        }
        /// <summary>
        /// Used by the SaveEntitySettings implicit call
        /// </summary>
        public override int EntityID
        {
            get
            {
                // Ties saved page settings to the load test ID, not the run ID. The value is 0
                // when loadtestID is missing from the query string.
                return LoadTestID;
            }
        }
    }
}
