/*
 * Lets a page pick run results from a Telerik grid filtered by project, test set, load test and
 * excluded run ids. A caller passes those criteria to RefreshRunResults, which stores them in
 * ViewState and rebinds the grid. Later postbacks rebind through NeedDataSource from the same
 * ViewState values. Run data comes from a presenter kept in Session under a key built from the
 * hosting page's file name, and that key is also handed to the ChangePublishRange dialog. While
 * rows bind, the grid template calls GetTestName, GetTimeRange and GetDuration, and
 * GetSelectedRunResults turns the checked rows back into run adapters.
 */
using System;
using System.Data;

using System.Collections.Generic;


using System.IO;


using Telerik.Web.UI;

using System.Web.UI.WebControls;
using System.Web.UI;

using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.Presentation.Adapters;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.model;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Runs;
using IXVEVO.PC.BL.Authentication;
using IXVEVO.PC.Web.UI.UserSite.Images;


namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    public class SelectRunResults : UserControlBase
    {
        #region Fields
        private static readonly ILTLogger _logger = LTLogger.GetLogger (typeof (SelectRunResults));
        /// <summary>
        /// Zero-based grid column whose cell text holds the run id. GetSelectedRunResults parses it
        /// with int.Parse, so it must match the grid's column layout or selection throws.
        /// </summary>
        private const int ID_CELL_INDEX = 3;
        /// <summary>
        /// Project from which to fetch the results
        /// </summary>
        private const string SELECTED_PROJECT_VIEW_STATE = "SelectedProject";

        /// <summary>
        /// Test id from which to fetch the results
        /// </summary>
        private const string SELECTED_TESTSETID_VIEW_STATE = "SelectedTestSetId";

        private const string SELECTED_LOADTEST_ID_VIEW_STATE = "SelectedLoadTestId";

        private const string EXCLUDE_RUN_RESULTS_VIEW_STATE = "ExcludeRunResults";

        private const string SELECT_RUN_RESULTS_PRESENTER = "SELECT_RUN_RESULTS_PRESENTER";

        protected UpdatePanel RunResultGridUpdatePanel;
        protected RadGrid RunResultGrid;
        protected Button btnRefreshGrid;

        #endregion // Fields

        #region Events

        /// <summary>
        /// Script includes are registered on every request. The client variable and the presenter's
        /// ReloadDataOnNextTime flag are set only on the first request, not on postbacks.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            _logger.Entry ("Page_Load");
            
            PageHeaderManager.RegisterJavascriptInclude(Page,"SelectRunResults.ascx.js", ResolveUrl("~/General/SelectRunResults.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(Page,"WindowOperations.js",      ResolveUrl("~/JS/WindowOperations.js"));
            
            if (!IsPostBack)
            {
                // Publishes the refresh button's client id as the global script variable
                // btnRefershGrid, spelled that way, so client script can find the button whose
                // click rebinds the grid. A new Guid key keeps each registration distinct.
                var script = string.Format("var btnRefershGrid = \"{0}\";", btnRefreshGrid.ClientID);
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), script, true);

                Presenter.ReloadDataOnNextTime = true;
            }

            _logger.Exit ("Page_Load");
        }

        #endregion // Events

        #region Properties

        /// <summary>
        /// Scoped to the hosting page. On Report.aspx the key is
        /// SELECT_RUN_RESULTS_PRESENTER_Report, so different pages get separate presenters, while
        /// controls on same-named pages in one session share one.
        /// </summary>
        private string PresenterSessionKey
        {
            get
            {
                string pageName = Path.GetFileNameWithoutExtension (Request.FilePath);
                return SELECT_RUN_RESULTS_PRESENTER + "_" + pageName;
            }
        }

        /// <summary>
        /// Created lazily on first access and cached in Session, so it outlives the request.
        /// </summary>
        public IXVEVO.PC.Web.Presentation.Api.ISelectRunResultsPersenter Presenter
        {
            get
            {
                if (Session[PresenterSessionKey] == null)
                {
                    Session[PresenterSessionKey] = Presentation.PresenterFactory.GetSelectRunResultsPersenter ();
                }

                return Session[PresenterSessionKey] as IXVEVO.PC.Web.Presentation.Api.ISelectRunResultsPersenter;
            }
        }

        public string SelectedProject
        {
            get
            {
                if (ViewState[SELECTED_PROJECT_VIEW_STATE] == null)
                {
                    return string.Empty;
                }
                return ViewState[SELECTED_PROJECT_VIEW_STATE].ToString ();
            }

            set { ViewState[SELECTED_PROJECT_VIEW_STATE] = value; }
        }

        /// <summary>
        /// A missing value reads as -1, which RunResults treats as no test set and answers with an
        /// empty list.
        /// </summary>
        public int SelectedTestSetId
        {
            get
            {
                if (ViewState[SELECTED_TESTSETID_VIEW_STATE] == null)
                {
                    return -1;
                }
                return int.Parse (ViewState[SELECTED_TESTSETID_VIEW_STATE].ToString ());
            }

            set { ViewState[SELECTED_TESTSETID_VIEW_STATE] = value; }
        }

        public int SelectedLoadTestTestId
        {
            get
            {
                if (ViewState[SELECTED_LOADTEST_ID_VIEW_STATE] == null)
                {
                    return -1;
                }
                return int.Parse (ViewState[SELECTED_LOADTEST_ID_VIEW_STATE].ToString ());
            }

            set { ViewState[SELECTED_LOADTEST_ID_VIEW_STATE] = value; }
        }

        /// <summary>
        /// Returns null when never set, and that null is passed on to the presenter as is.
        /// </summary>
        public List<int> ExcludeRuns
        {
            get
            {
                if (ViewState[EXCLUDE_RUN_RESULTS_VIEW_STATE] == null)
                {
                    return null;
                }

                return ViewState[EXCLUDE_RUN_RESULTS_VIEW_STATE] as List<int>;
            }

            set { ViewState[EXCLUDE_RUN_RESULTS_VIEW_STATE] = value; }
        }

        /// <summary>
        /// Each checked row's id cell is parsed, resolved through the presenter and stamped with
        /// the current project. An empty selection yields an empty list. A non-numeric id cell
        /// throws FormatException.
        /// </summary>
        public List<RunResultsAdapter> GetSelectedRunResults()
        {
            _logger.Entry ("GetSelectedRunResults");
            List<RunResultsAdapter> standardRun = new List<RunResultsAdapter> ();
            foreach (GridItem selectedItem in RunResultGrid.SelectedItems) 
            {
                int Id = int.Parse (selectedItem.Cells [ID_CELL_INDEX].Text);
                RunResultsAdapter requestedRun = Presenter.GetRunById (Id);
                requestedRun.ContextProject = SelectedProject;
                standardRun.Add (requestedRun);
            }

            _logger.Exit("GetSelectedRunResults");
            return standardRun;
        }

        protected void btnRefreshGrid_Click(object sender, EventArgs e)
        {
            _logger.Entry ("btnRefreshGrid_Click");

            RefreshGrid();

            _logger.Exit ("btnRefreshGrid_Click");
        }

        /// <summary>
        /// Telerik raises this when the grid needs data without an explicit bind, such as on paging
        /// or sorting postbacks, so the criteria must still be in ViewState then.
        /// </summary>
        protected void RunResultGrid_NeedDataSource(object sender, GridNeedDataSourceEventArgs e)
        {
            _logger.Entry ("RunResultGrid_NeedDataSource");

            SetRunResultsDataSource();

            _logger.Exit("RunResultGrid_NeedDataSource");
        }

        /// <summary>
        /// Starts from the translated label and appends the test name looked up by the row's
        /// Run.LoadTestID column. If the map is null, the id is absent, or the item is not a
        /// DataRowView, only the label is returned.
        /// </summary>
        protected string GetTestName(object runObj)
        {
            string testName = Translate("TestNameLabelRes");
            DataRowView row = runObj as DataRowView;
            
            if (row != null)
            {
                if (Presenter.TestNamesByID != null)
                {
                    int loadTestId = int.Parse(row["Run.LoadTestID"].ToString());

                    testName += Presenter.TestNamesByID.ContainsKey(loadTestId) ? Presenter.TestNamesByID[loadTestId] : "";
                }
            }

            return testName;
        }

        protected string GetNumberOfRunsLabelText()
        {
            return Translate("NumberOfRunsLabelRes");
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// With no project, or with a test set id of zero or less, the presenter is not called and
        /// the grid binds to an empty list.
        /// </summary>
        private ICollection <RunResultsAdapter> RunResults
        {
            get
            {
                if (string.IsNullOrEmpty(SelectedProject) || SelectedTestSetId <=0)
                {
                    return new List<RunResultsAdapter>();
                }

                return Presenter.GetRunResults(SelectedProject, SelectedTestSetId, SelectedLoadTestTestId, ExcludeRuns);
            }
        }

        private void SetRunResultsDataSource()
        {
            _logger.Entry("SetRunResultsDataSource"); 
            
            RunResultGrid.DataSource = RunResults;
            RunResultGrid.VirtualItemCount = RunResults.Count;
            
            _logger.Exit("SetRunResultsDataSource"); 
        }

        /// <summary>
        /// Criteria go into ViewState before RefreshGrid, so this bind and later NeedDataSource
        /// rebinds use the same values.
        /// </summary>
        public void RefreshRunResults(string projectName, int testSetId, int loadTestTestId, List<int> excludeRuns)
        {
            _logger.Entry ("RefreshRunResults");
            
            SelectedProject = projectName;
            SelectedTestSetId = testSetId;
            SelectedLoadTestTestId = loadTestTestId;
            ExcludeRuns = excludeRuns;
            
            RefreshGrid ();
            
            _logger.Exit ("RefreshRunResults");
        }
        #endregion // Methods

        /// <summary>
        /// Update makes the panel re-render during an asynchronous postback even when its update
        /// mode is conditional.
        /// </summary>
        private void RefreshGrid()
        {
            _logger.Entry ("RefreshGrid");

            SetRunResultsDataSource ();
            RunResultGrid.DataBind();
            RunResultGridUpdatePanel.Update();

            _logger.Exit ("RefreshGrid");
        }

        /// <summary>
        /// Returns HTML for the time-range column. A whole-range run shows the translated
        /// "Complete"; otherwise FromTime 5 and ToTime 125 give "5 - 2:05" plus the minutes unit.
        /// The edit icon gets an onclick only when the run has result statistics, and it opens
        /// ChangePublishRange with the run id and the presenter session key as PSK. Without
        /// statistics the icon is greyed and carries the tooltip text instead. The argument must be
        /// a RunResultsAdapter.
        /// </summary>
        public string GetTimeRange(object run)
        {
            _logger.Entry ("GetTimeRange");
            string timeRange = string.Empty;

            var adapter = run as RunResultsAdapter;

            if (adapter.IsWholeTimeRange)
            {
                timeRange = Translate("Complete");
            }
            else
            {
                timeRange = GetHHMMTimeFormat(adapter.FromTime) + " - " + GetHHMMTimeFormat(adapter.ToTime) + " "+ Translate("Minutes");
            }

            string url = ResolveUrl("~/General/ChangePublishRange.aspx");
            url = string.Format("{0}?runID={1}&PSK={2}", url, adapter.Run.ID, PresenterSessionKey);
            string onClick = "\"openRadWindow('" + url + "','ChangePublishRange',850,380,false,false,Refresh())\"";

            if (HasResultStatistics (adapter.Run.ID))
            {
                return string.Format ("{1} &nbsp;<span onclick={0} style='color: #5A5A5A' class='icon-edit-in-grid'></span>", onClick, timeRange);
            }
            else 
            {
                var tooltip = Translate ("TIMERANGE_MISSING_VUSERS_STATISTICS");
                _logger.Exit ("GetTimeRange");
                return string.Format ("{1} &nbsp;<span alt='{0}' style='color:#d8d8d8;' class='icon-edit-in-grid'></span>", tooltip, timeRange);
            }
        }

        /// <summary>
        /// Splits the value into hours and minutes, padding minutes to two digits only when there
        /// is an hour part. For example, 125 gives "2:05", 60 gives "1:00", 45 gives "45" and 0
        /// gives "0".
        /// </summary>
        private string GetHHMMTimeFormat (int totalMinutes)
        {
            _logger.Entry ("GetHHMMTimeFormat");
            string result = string.Empty;
            int hours = totalMinutes / 60;
            int minutes = totalMinutes - (hours * 60);
            
            if (hours > 0)
            {
                result += hours;
                result += ":";
                
                if (minutes < 10) 
                {
                    result += "0";
                }
            }

            result += minutes;
            _logger.Exit ("GetHHMMTimeFormat");
            return result;
        }

        /// <summary>
        /// Loads the run through the business layer inside an impersonation scope for the current
        /// domain and selected project. Returns false when the run is not found or its
        /// ResultsStatistics text is empty. It runs once per rendered row.
        /// </summary>
        private bool HasResultStatistics(int runId)
        {
            _logger.Entry("HasResultStatistics");
            IRun run;
            using (new UserImpersonationScope(CurrentDomainName, SelectedProject))
            {
                run = BLRegistry.Resolve<IRunBL>().Get(runId);
            }
            _logger.Exit("HasResultStatistics");
            return run != null && !string.IsNullOrEmpty(run.ResultsStatistics);
        }

        protected string GetDuration(object run)
        {
            var adapter = run as RunResultsAdapter;
            return string.Format("{0} {1}", adapter.Duration, Translate("Minutes"));
        }

        /// <summary>
        /// Lets the hosting page set the presenter's reload flag outside the first-load path in
        /// Page_Load.
        /// </summary>
        public void SetReloadData(bool reload)
        {
            Presenter.ReloadDataOnNextTime = reload;
        }
    }
}
