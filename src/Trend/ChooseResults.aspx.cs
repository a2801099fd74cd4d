/*
 * Lets the user pick analyzed runs, filtered by project, test set and test, and add them to the
 * current trend report. The selection lasts across postbacks, paging and filter changes. The
 * filters live in user settings through the SelectedProjectName, SelectedTestSetId and
 * SelectedTestID properties, and the project also lives in session for the static page methods.
 * Runs shown in the grid are cached in session under a "project_runId" key. OnPreRender first
 * merges the posted grid selection into the session list, then rebinds and reselects rows from
 * that list. btnAdd_Click saves the list through PublishedRunsManager.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Authentication;
using IXVEVO.PC.BL.BusinessCommon;
using IXVEVO.PC.BL.Runs;
using IXVEVO.PC.BL.RuntimeSettings;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.BL.Tree;
using IXVEVO.PC.BL.TestInstances;
using IXVEVO.PC.BL.PublishingRuns;
using IXVEVO.PC.BL.TimeSlots;
using IXVEVO.PC.BL.TestSets;
using IXVEVO.PC.Security.SSO;
using IXVEVO.PC.Trending.Business.AnalyzedRunManagement;
using IXVEVO.PC.Trending.Business.RunDataManagement;
using IXVEVO.PC.Web.Presentation.Impl;
using IXVEVO.PC.Web.UI.Personalization;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using IXVEVO.PC.Web.UI.WebControls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using IXVEVO.PC.Trending.Business.ReportManagement;
using IXVEVO.PC.Trending.Presentation;
using IXVEVO.PC.Web.UI.UserSite.Images;


namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class ChooseResults : TrendingPersistBase
    {

        /// <summary>
        /// Request-level caches for the three filter properties below; each getter fills its field
        /// from user settings the first time it finds the field empty.
        /// </summary>
        private string _selectedProjectName;
        private string _selectedTestSetid;
        private string _selectedTestID;
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(ChooseResults));

        /// <summary>
        /// Request-level reference to the session list "SelectedAnalyzedRuns"; null until the
        /// SelectedAnalyzedRuns getter first runs in this request.
        /// </summary>
        private List<AnalyzedRun> _selectedAnalyzedRuns;
        /// <summary>
        /// Request-level reference to the session dictionary "CachedAnalyzedRuns", keyed
        /// "project_runId" (for example "ProjA_42").
        /// </summary>
        private IDictionary<string, AnalyzedRun> _cachedAnalyzedRuns;
        /// <summary>
        /// Set by AddRunsToReport when saving throws, and checked by btnAdd_Click so that a failed
        /// save does not update the report or the client.
        /// </summary>
        private bool _addRunsFailed;
        
        private const string NOTE_TEXT = "Note";
        private const string TXT_All = "All";
        /// <summary>
        /// Index of the grid cell whose text is the run ID; MarkSelectedRuns and UpdateSelectedRuns
        /// parse it, so it must stay in step with the grid's column order.
        /// </summary>
        private const int RUN_ID_CELL_INDEX = 3;

        /// <summary>
        /// Localized text shown by GetTimeRange for runs whose published range is the whole run.
        /// </summary>
        public static string TREND_WHOLE_TIME_RANGE_STR
        {
            get
            {
                return Localizer.Translate(null, "Complete");
            }
        }


        #region Properties

        /// <summary>
        /// Created by InitSelectTestSetTree only when a project is selected; null otherwise.
        /// </summary>
        private CombTree SelectTestSetTree { get; set; }

        private RadGrid GridViewControl
        {
            get { return list; }
        }

        protected override Aspects PageAspect
        {
            get
            {
                return Aspects.Trend;
            }
        }

        protected override bool IsGlobalAspect
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Runs on every request, postbacks included, so the grid handlers and the dynamically
        /// loaded tree exist before ASP.NET raises the posted events against them.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
             base.OnInit(e);
            InitRunGridView();
            // These client functions let script react to project and test changes without waiting
            // for a server round trip.
            ddlProjects.Attributes["onchange"] = "UpdateSelectedProject()";
            ddlLoadTests.Attributes["onchange"] = "onClientTestDropDownChanged();";
            lblNote.Text = Translate(NOTE_TEXT);
            imgBtnGo.ImageUrl = ConstImages.Refresh;
            // The tree needs a project to query test sets, so without one the page shows no test
            // set picker.
            if (!string.IsNullOrEmpty(SelectedProject))
            {
                InitSelectTestSetTree();
            }
        }

        /// <summary>
        /// Scripts and skins are registered on every request; the state below is reset only on the
        /// first GET.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "ChooseResults.aspx.js", ResolveUrl("~/Trend/ChooseResults.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "EntityTreeControl.js", ResolveUrl("~/ManageLoadTest/Controls/EntityTreeControl.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "CombTree.ascx.js", ResolveUrl("~/ManageLoadTest/Controls/CombTree.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, GridViewControl.GetType(), Skins.Hpx);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox), Skins.Hpx);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTreeView), Skins.Hpx);
            HelpTopic = Resources.HELP_SECTION_TRENDING_ADD_TEST_RUN;
            
            if (!IsPostBack)
            {
                // Clears any saved collapsed-group list so groups start expanded.
                Session["GroupExpandedState"] = null;
                LoadUserProjects(CurrentDomainName);
                // Drops the session cache of runs; GetListDataSource fills it again as runs are
                // loaded.
                CachedAnalyzedRuns = null;
                SelectedAnalyzedRuns = new List<AnalyzedRun>();
                // Seeds the hidden run-key field with the report's existing runs, which
                // UpdateSelectedRuns then adds to the selection.
                LoadReportRunIDs();
            }
        }
     
        /// <summary>
        /// Order matters: UpdateSelectedRuns reads the grid rows the user selected before Rebind
        /// replaces the items. MarkSelectedRuns then selects the new rows again from the merged
        /// list, and the summary and Add button reflect that list.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
             base.OnPreRender(e);
            UpdateSelectedRuns();
            GridViewControl.DataSource = GetListDataSource();
            GridViewControl.Rebind();
            SetSelectedTestSet();
            SetSelectedTest();
            MarkSelectedRuns();
            DisplaySelectedRuns();
            // Add is enabled only when at least one run is selected across all projects and tests.
            btnAdd.Enabled = (SelectedAnalyzedRuns != null) && (SelectedAnalyzedRuns.Count > 0);
        }
        #endregion

        #region radGrid

        /// <summary>
        /// Grid setup done in OnInit on every request. DataBinding saves the collapsed groups and
        /// DataBound restores them. Pages hold 10 rows.
        /// </summary>
        private void InitRunGridView()
        {
            this.GridViewControl.NeedDataSource += new GridNeedDataSourceEventHandler(GridViewControl_NeedDataSource);
            this.GridViewControl.DataBound += new EventHandler(GridViewControl_DataBound);
            this.GridViewControl.DataBinding += new EventHandler(GridViewControl_DataBinding);

            GridViewControl.AllowPaging = true;
            this.GridViewControl.AllowFilteringByColumn = false;
            this.GridViewControl.AllowSorting = true;

            GridViewControl.GridLines = GridLines.None;

            GridViewControl.Width = Unit.Percentage(100);
            GridViewControl.HeaderStyle.HorizontalAlign = HorizontalAlign.Left;
            this.GridViewControl.Skin = "HPX";
            this.GridViewControl.EnableEmbeddedSkins = false;

            GridViewControl.PageSize = 10;
            GridViewControl.ShowStatusBar = true;
            GridViewControl.ShowFooter = true;
        }

        /// <summary>
        /// Pads the last page with blank rows so the grid keeps a fixed height. With PageSize 10
        /// and 3 items, i runs from 7 down to 1, adding 7 rows.
        /// </summary>
        protected void ListItemCreated(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridFooterItem)
            {
                if (GridViewControl.Items.Count < (GridViewControl.PageSize)) // if you want fixed height even on last page
                {
                    for (var i = GridViewControl.PageSize - GridViewControl.Items.Count; i > 0; i--)
                    {
                        AddEmptyRow(i);
                    }
                }
            }
        }

        /// <summary>
        /// Two paths: with no data rows the rows go into the master table directly; otherwise the
        /// table is found through the first item's parent. Failures are logged and swallowed so
        /// rendering goes on without padding.
        /// </summary>
        private void AddEmptyRow(int rowIndex)
        {
            _logger.Entry("AddEmptyRow");
            if (GridViewControl.Items.Count == 0)
            {
                AddRowsWhenNoRecords(rowIndex);
            }
            else
            {
                try
                {
                    // Indexes of -1 keep the blank row out of the data set; the cell count copies
                    // the first data row so columns line up.
                    var row = new GridDataItem(GridViewControl.Items[0].Parent.Parent as GridTableView, -1, -1, GridItemType.Item);
                    int numberOfCells = (GridViewControl.Items[0]).Cells.Count;

                    row.Cells.AddRange(CreateCells(rowIndex, numberOfCells));

                    var t = GridViewControl.Items[0].Parent as Table;
                    if (t != null)
                    {
                        t.Rows.Add(row);
                    }
                }
                catch (Exception e)
                {
                    _logger.Error(e);
                }
            }
            _logger.Exit("AddEmptyRow");
        }

        /// <summary>
        /// Used only when the grid has no data items; the cell count is taken from the table's
        /// second row.
        /// </summary>
        private void AddRowsWhenNoRecords(int rowIndex)
        {
            var row = new GridDataItem(GridViewControl.MasterTableView, -1, -1, GridItemType.Item);
            var t = GridViewControl.MasterTableView.Controls[0] as Table;
            int numberOfCells = (t.Rows[1]).Cells.Count;

            row.Cells.AddRange(CreateCells(rowIndex, numberOfCells));
            t.Rows.Add(row);
        }

        /// <summary>
        /// Builds blank cells holding a non-breaking space so empty rows keep their height. The
        /// class alternates with the row index: even gives "rgRow" and odd gives "rgAltRow". Every
        /// cell is identical, so filling the array from the end has no effect on order.
        /// </summary>
        private static TableCell[] CreateCells(int rowIndex, int tableCellsCount)
        {
            var temp = new TableCell[tableCellsCount];
            for (int i = tableCellsCount; i > 0; i--)
            {
                var tc = new TableCell();
                tc.CssClass = "rgAltRow";
                if (rowIndex % 2 == 0)
                {
                    tc.CssClass = "rgRow";
                }
                tc.Text = "&nbsp;";
                temp[i - 1] = tc;
            }

            return temp;
        }
        #endregion

        #region TreeView
        /// <summary>
        /// Static page method that the client tree calls to load child nodes. Being static, it gets
        /// the project from session through SelectedProject rather than from page state.
        /// </summary>
        [WebMethod]
        public static IEnumerable<RadTreeNodeData> GetTestSetNodes(RadTreeNodeData node)
        {
            return EntityTreeControl.GetNodes(node, typeof(ITestSetsTreeBL).AssemblyQualifiedName, false, SelectedProject);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Rebuilds the project combo in alphabetical order and preselects the stored project name.
        /// An empty domain leaves the list empty.
        /// </summary>
        private void LoadUserProjects(string selectedDomain)
        {
            ddlProjects.Items.Clear();
            if (!string.IsNullOrEmpty(selectedDomain))
            {
                var presenter = new LoginPresenter(AppContext.Current.UriPrefix);
                var qcProjects = presenter.GetProjects(selectedDomain).OrderBy(x => x).ToList();

                foreach (string projectName in qcProjects)
                {
                    var item = new RadComboBoxItem(projectName, projectName);
                    ddlProjects.Items.Add(item);
                    if (item.Value == SelectedProjectName)
                    {
                        ddlProjects.SelectedValue = SelectedProjectName;
                    }
                }
            }
        }

        /// <summary>
        /// Loads all the tests available for the currently selected testset.
        /// </summary>
        private void LoadProjectTests()
        {
            // With no test set stored, the dropdown stays empty, without even "All". A non-numeric
            // stored ID parses to 0, and tests are then loaded for test set 0.
            ddlLoadTests.Items.Clear();
            if (!string.IsNullOrEmpty(SelectedTestSetId))
            {
                int id;
                int.TryParse(SelectedTestSetId, out id);
                LoadProjectTests(id);
            }
        }

        /// <summary>
        /// Loads all the tests available for the currently selected testset.
        /// </summary>
        private void LoadProjectTests(int selectedTestSetId)
        {
            ddlLoadTests.Items.Clear();
            // The "All" entry has value "-1", which MarkSelectedRuns and UpdateSelectedRuns read
            // as "no test filter".
            ddlLoadTests.Items.Add(new RadComboBoxItem(Translate(TXT_All), "-1"));
            // Business calls run impersonated as the user in the selected project. Every test
            // instance is scanned and filtered by test set, so a test with several instances in
            // the set gets one entry per instance.
            using (new UserImpersonationScope(CurrentDomainName, SelectedProject))
            {
                foreach (ITestInstance testInstance in BLRegistry.Resolve<ITestInstanceBL>().Get())
                {
                    if (testInstance.TestSetId == selectedTestSetId)
                    {
                        ITest test = BLRegistry.Resolve<ITestBL>().Get(testInstance.TestId);
                        ddlLoadTests.Items.Add(new RadComboBoxItem(test.Name, test.ID.ToString()));
                    }
                }
            } // using
        }

        /// <summary>
        /// Grid data source. It returns an empty collection until a test (or "All", "-1") is
        /// chosen, and null if loading throws. Each loaded run enters the session cache under
        /// "project_runId"; an existing key is never replaced.
        /// </summary>
        public object GetListDataSource()
        {
            try
            {
                _logger.Entry("GetTestRuns");
                ICollection<AnalyzedRun> runs = new Collection<AnalyzedRun>();
                if (!string.IsNullOrEmpty(SelectedTestID))
                {
                    int selectedTestId, testSetId;
                    // TryParse leaves 0 for an empty or non-numeric ID, and that 0 is passed on as
                    // the filter.
                    int.TryParse(SelectedTestSetId, out testSetId);
                    int.TryParse(SelectedTestID, out selectedTestId);
                     runs = AnalyzedRunsManager.GetAnalyzedRunsForReport(SelectedProject, testSetId, selectedTestId,base.ReportObject.ID);
                    foreach (AnalyzedRun run in runs)
                    {
                        string key = string.Format("{0}_{1}", SelectedProject, run.RunID);
                        if (!CachedAnalyzedRuns.ContainsKey(key))
                        {
                            CachedAnalyzedRuns.Add(key, run);
                            _logger.Debug(() => string.Format("Project: {0}, RunID : {1} Added", run.ProjectName, run.RunID));
                        }
                    }
                }
                return runs;
            }
            catch (Exception e)
            {
                _logger.Error(e);
                return null;
            }
            finally
            {
                _logger.Exit("GetTestRuns");
            }
        }

        /// <summary>
        /// Builds the "selected runs" label: one line per distinct test and project pair, with the
        /// localized "ProjectTestRuns" text followed by the matching run IDs. The DataTable serves
        /// only to get those distinct pairs.
        /// </summary>
        private void DisplaySelectedRuns()
        {
            
            if (SelectedAnalyzedRuns != null)
            {
                ICollection<AnalyzedRun> analyzedRuns = SelectedAnalyzedRuns;

                var dt = new DataTable();

                dt.Columns.Add(new DataColumn("ProjectName"));
                dt.Columns.Add(new DataColumn("TestName"));
                dt.Columns.Add(new DataColumn("RunID"));

                foreach (AnalyzedRun run in analyzedRuns)
                {
                    DataRow dr = dt.NewRow();
                    dr["ProjectName"] = run.ProjectName;
                    dr["TestName"] = run.LoadTestName;
                    dr["RunID"] = run.RunID;
                    dt.Rows.Add(dr);
                }

                DataTable tests = new DataHelper().SelectDistinct(dt, new string[] { "TestName", "ProjectName" });
                StringBuilder testStr = new StringBuilder();
                for (int i = 0; i < tests.Rows.Count; i++)
                {
                    var projectName = tests.Rows[i]["ProjectName"].ToString();
                    var testName = tests.Rows[i]["TestName"].ToString();
                    testStr.Append(string.Format(Translate("ProjectTestRuns"), projectName, testName));
                   
                    // Runs are matched to the line by test name alone.
                    foreach (AnalyzedRun run in analyzedRuns)
                    {
                        if (run.LoadTestName == testName)
                            testStr.Append(run.RunID + ", ");
                    }
                    // Removes the last comma and keeps its trailing space: "5, 7, " becomes "5, 7
                    // " before "<BR>". Every listed pair has at least one run, so the text is
                    // never shorter than two characters here.
                    testStr.Remove(testStr.Length - 2, 1);
                    testStr.Append("<BR>");
                }
                lblSelectedRuns.Text = testStr.ToString();
            }
            else
            {
                lblSelectedRuns.Text = string.Empty;
            }

            // The label sits in an update panel, so it has to be refreshed explicitly on partial
            // postbacks.
            UpdatePanelSelectRuns.Update();
        }

        /// <summary>
        /// Reselects grid rows after rebinding. Selected runs are narrowed to the current project,
        /// and to the current test unless it is "All" or empty. Their IDs go into a dictionary used
        /// as a set, and each row is selected exactly when its run-ID cell is in it.
        /// </summary>
        private void MarkSelectedRuns()
        {
            List<AnalyzedRun> filteredResults;
            
            if (SelectedTestID != "-1" && SelectedTestID != string.Empty)
                filteredResults = SelectedAnalyzedRuns.FindAll(r => r.ProjectName == SelectedProjectName && r.LoadTestID == int.Parse(SelectedTestID));
            else
                filteredResults = SelectedAnalyzedRuns.FindAll(r => r.ProjectName == SelectedProjectName);

            Dictionary<int, int> dict = new Dictionary<int, int>();
            foreach (AnalyzedRun run in filteredResults)
            {
                dict[run.RunID] = run.RunID;
            }
            for (int i = 0; i < GridViewControl.Items.Count; i++)
            {
                int currentId = Convert.ToInt32(GridViewControl.Items[i].Cells[RUN_ID_CELL_INDEX].Text);
                GridViewControl.Items[i].Selected = dict.ContainsKey(currentId);
            }
        }

        /// <summary>
        /// On success the cache is dropped so runs are reloaded, the change flag is cleared, and a
        /// startup script tells the opener window the new count of publishing runs and refreshes
        /// its properties tab. The new GUID key keeps the script from clashing with one already
        /// registered.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
           AddRunsToReport();
            if (_addRunsFailed)
                return;

            ReportObject.UpdateLastModified(CurrentUserName);

            CachedAnalyzedRuns = null;

            hidIsChangeWasMade.Value = "0";
            string script = string.Format("GetRadWindow().BrowserWindow.SetNumberOfPublishingRuns({0});RefreshPropertiesTab()",
                                                          ReportObject.PublishingRuns.Count);
            ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(),script, true); 
        }

        /// <summary>
        /// Clears the cache so the next bind reloads runs, then stores the chosen test in user
        /// settings and in the hidden field for client script.
        /// </summary>
        protected void imgBtnGo_Click(object sender, EventArgs e)
        {
            CachedAnalyzedRuns = null;
            SelectedTestID = ddlLoadTests.SelectedValue;
            HidSelectedLoadTestID.Value = ddlLoadTests.SelectedValue;
        }

        /// <summary>
        /// Same as imgBtnGo_Click but keeps the cache; GetListDataSource adds only keys that are
        /// missing, so cached runs keep their entries.
        /// </summary>
        protected void btnRefreshAfterTimeRange_Click(object sender, EventArgs e)
        {
            SelectedTestID = ddlLoadTests.SelectedValue;
            HidSelectedLoadTestID.Value = ddlLoadTests.SelectedValue;
        }

        /// <summary>
        /// New runs are numbered after the report's existing ones: with 3 runs already in RunsData
        /// the first new run gets index 4. After saving, RunsData and PublishingRuns are reloaded
        /// so ReportObject matches what was stored, and btnAdd_Click reads PublishingRuns.Count
        /// from it.
        /// </summary>
        protected void AddRunsToReport()
        {
            _logger.Entry("AddRunsToReport");
            try
            {
                int runIdx = 1;
                if (ReportObject.RunsData != null)
                {
                    runIdx = ReportObject.RunsData.Count + 1;
                }

                PublishedRunsManager.SaveReportRuns(ReportObject.ID, SelectedAnalyzedRuns, runIdx);

                ReportObject.RunsData = IXVEVO.PC.Trending.Business.ReportManagement.ReportsManager.LoadReportRunsData(ReportObject.ID);
                ReportObject.PublishingRuns = AnalyzedRunsManager.LoadReportPublishingRuns(ReportObject.ID);
            }
            catch (Exception e)
            {
                _logger.Error(e);
                _addRunsFailed = true;
            }
            finally
            {
                _logger.Exit("AddRunsToReport");
            }
        }

        /// <summary>
        /// Run keys stored in a hidden field as a comma-terminated list such as "P_1,P_2,".
        /// Splitting that gives "P_1", "P_2" and a trailing empty element, which the loops skip by
        /// stopping at Length - 1.
        /// </summary>
        private IList<string> SelectedRunIDs
        {
            get
            {
                _logger.Entry("SelectedRunIDs");
                IList<string> selectedRunIDs = new List<string>();
                if (!string.IsNullOrEmpty(HidSelectedRunIDs.Value))
                {
                    var runIdsArray = HidSelectedRunIDs.Value.Split(',');
                    selectedRunIDs = new List<string>(runIdsArray.Length - 1);
                    for (int i = 0; i < runIdsArray.Length - 1; i++)
                        selectedRunIDs.Add(runIdsArray[i]);

                    if (_logger.IsDebugEnabled())
                    {
                        _logger.Debug("selectedRunIDs:");
                        var sb = new StringBuilder();
                        for (int i = 0; i < runIdsArray.Length - 1; i++)
                        {
                            sb.Append("index[" + i + "] = " + selectedRunIDs[i] + ",");
                        }
                       
                        _logger.Debug(sb.ToString());
                    }
                }

                _logger.Exit("SelectedRunIDs");
                return selectedRunIDs;

            }
            set
            {
                // The setter writes every key followed by a comma, matching what the getter
                // expects; null leaves the field empty.
                HidSelectedRunIDs.Value = string.Empty;
                if (value != null)
                {
                    var taskIdsStr = new StringBuilder();
                    foreach (string runId in value)
                        taskIdsStr.Append(runId + ",");
                    HidSelectedRunIDs.Value = taskIdsStr.ToString();
                }

            }
        }

        /// <summary>
        /// Falls back to SelectedProject when nothing is stored in user settings. The setter writes
        /// both the field and the setting, so the choice lasts into later visits.
        /// </summary>
        private string SelectedProjectName
        {
            get
            {
                if (string.IsNullOrEmpty(_selectedProjectName))
                {
                    string projectName = UserSettings.GetAspectValue(this.PageAspect, "SelectedProjectName");
                    if (string.IsNullOrEmpty(projectName))
                    {
                        projectName = SelectedProject;
                    }
                    _selectedProjectName = projectName;
                }
                if (_selectedProjectName == null)
                    return SelectedProject;

                return _selectedProjectName;
            }

            set
            {
                _selectedProjectName = value;
                UserSettings.SetAspectValue(this.PageAspect, "SelectedProjectName", value);
            }
        }

        /// <summary>
        /// Never returns null; an empty string means no test set chosen.
        /// </summary>
        private string SelectedTestSetId
        {
            get
            {
                if (string.IsNullOrEmpty(_selectedTestSetid))
                {
                    string testSetid = UserSettings.GetAspectValue(this.PageAspect, "SelectedTestSetId");
                    _selectedTestSetid = testSetid;
                }
                if (_selectedTestSetid == null)
                    return string.Empty;

                return _selectedTestSetid;
            }

            set
            {
                _selectedTestSetid = value;
                UserSettings.SetAspectValue(this.PageAspect, "SelectedTestSetId", value);
            }
        }

        /// <summary>
        /// Stored under "SelectedLoadTestID". "-1" means all tests and empty means none chosen;
        /// GetListDataSource loads runs only when this is non-empty.
        /// </summary>
        private string SelectedTestID
        {
            get
            {
                if (string.IsNullOrEmpty(_selectedTestID))
                {
                    string testID = UserSettings.GetAspectValue(this.PageAspect, "SelectedLoadTestID");
                    _selectedTestID = testID;
                }
                if (_selectedTestID == null)
                    return string.Empty;

                return _selectedTestID;
            }

            set
            {
                _selectedTestID = value;
                UserSettings.SetAspectValue(this.PageAspect, "SelectedLoadTestID", value);
            }
        }

        /// <summary>
        /// Builds a grid cell: the published time range from the cached run ("Complete", or from -
        /// to via GetHHMMTimeFormat) and an edit icon. The icon opens ChangePublishRange.aspx for
        /// the run and test only when the run has result statistics; otherwise a disabled icon
        /// carries the missing-statistics message as alt text.
        /// </summary>
        public string GetTimeRange(object run)
        {
            string timeRange = string.Empty;
            var analyzedRun = run as AnalyzedRun;
            string runKey = string.Format("{0}_{1}", analyzedRun.ProjectName, analyzedRun.RunID);
            if (CachedAnalyzedRuns.ContainsKey(runKey))
            {
                var run2 = CachedAnalyzedRuns[runKey];
                timeRange = Convert.ToBoolean(run2.IsWholeTimeRange) ? TREND_WHOLE_TIME_RANGE_STR : string.Format("{0} - {1}", ChooseResults.GetHHMMTimeFormat(run2.FromTime), ChooseResults.GetHHMMTimeFormat(run2.ToTime));
            }

            var stringUrl = string.Format("ChangePublishRange.aspx?runID={0}&LTID={1}", analyzedRun.RunID, analyzedRun.LoadTestID);
            var wopen = string.Format("\"wopen('{0}','ChangePublishRange',850,380)\"", stringUrl);

            if (HasResultStatistics(analyzedRun.RunID))
            {
                return String.Format("{1}&nbsp; <img src='../images/SVG/Default/default_edit_in_grid.svg' onclick={0} >", wopen, timeRange);
            }
            else
            {
                return String.Format("{2}&nbsp; <img src='../images/SVG/Disabled/disabled_edit_in_grid.svg' alt='{1}'>", wopen, Resources.TREND_TIMERANGE_MISSING_VUSERS_STATISTICS, timeRange);
            }
        }

        /// <summary>
        /// One run lookup per call, impersonated in the selected project; true only when the run
        /// exists and has a non-empty ResultsStatistics value.
        /// </summary>
        private bool HasResultStatistics(int runId)
        {
            IRun runEntity;
            using (new UserImpersonationScope(CurrentDomainName, SelectedProject))
            {

                IRunBL runBL = BLRegistry.Resolve<IRunBL>();

                runEntity = runBL.Get(runId);
            }

            return ((runEntity != null) && (string.IsNullOrEmpty(runEntity.ResultsStatistics) == false));
        }

        /// <summary>
        /// Copies the report's run keys into the hidden field, only when the report has runs data.
        /// UpdateSelectedRuns looks these keys up in the cache, so they match only if they use the
        /// same "project_runId" form.
        /// </summary>
        private void LoadReportRunIDs()
        {
            if (ReportObject != null && ReportObject.RunsData != null)
            {
                SelectedRunIDs = new List<string>();
                List<string> runKeys = new List<string>();
                foreach (string runKey in ReportObject.ReportRunKeys)
                {
                    runKeys.Add(runKey);
                }
                SelectedRunIDs = runKeys ;
            }
        }
            
        /// <summary>
        /// Loads the list from session, creating and storing an empty one if absent, then merges
        /// the current grid selection. The field is set before UpdateSelectedRuns runs, so the
        /// access inside it returns the field and does not recurse.
        /// </summary>
        private List<AnalyzedRun> SelectedAnalyzedRuns
        {
            get
            {
                if (_selectedAnalyzedRuns == null)
                {
                    _selectedAnalyzedRuns = Session["SelectedAnalyzedRuns"] as List<AnalyzedRun>;

                    if (_selectedAnalyzedRuns == null)
                    {
                        Session["SelectedAnalyzedRuns"] = _selectedAnalyzedRuns = new List<AnalyzedRun>();
                    }

                    UpdateSelectedRuns();
                }

                return _selectedAnalyzedRuns;
            }

            set
            {
                // Updates the request field and session together so later reads in this request
                // see the same list.
                Session["SelectedAnalyzedRuns"] = _selectedAnalyzedRuns = value;
            }
        }

        /// <summary>
        /// Runs only when the grid has selected rows. All runs of the current project and test
        /// filter are first removed, then the selected grid rows and the report's existing runs are
        /// added back from the cache. Example: list {P:1, P:2, Q:9}, current P, rows 2 and 3
        /// selected, gives {Q:9, P:2, P:3}.
        /// </summary>
        private void UpdateSelectedRuns()
        {
            if(GridViewControl.SelectedItems.Count > 0)
            {           
                Predicate<AnalyzedRun> isCurrentTestRun = (r => SelectedTestID != "-1" && SelectedTestID != string.Empty ? r.ProjectName == SelectedProjectName && r.LoadTestID == int.Parse(SelectedTestID) : r.ProjectName == SelectedProjectName);
                {
                    // FindAll returns a separate list, so removing from _selectedAnalyzedRuns
                    // inside this loop is allowed.
                    foreach (AnalyzedRun run in SelectedAnalyzedRuns.FindAll(isCurrentTestRun))
                        _selectedAnalyzedRuns.Remove(run);
                }

                for (int i = 0; i < GridViewControl.SelectedItems.Count; i++)
                {
                    int currentId = Convert.ToInt32(GridViewControl.SelectedItems[i].Cells[RUN_ID_CELL_INDEX].Text);
                    // The cache key uses SelectedProject, the same key GetListDataSource used when
                    // it cached the rows.
                    string key = string.Format("{0}_{1}", SelectedProject, currentId);
                    if (CachedAnalyzedRuns.ContainsKey(key))
                    {
                        AnalyzedRun run = CachedAnalyzedRuns[key];
                        if (!_selectedAnalyzedRuns.Contains(run))
                        {
                            _selectedAnalyzedRuns.Add(run);
                        }
                    }
                    else
                    {
                        // A selected row with no cache entry is logged and left out of the
                        // selection.
                        _logger.ErrorEx("cache overflow {0}", key);
                    }
                }

                foreach (string runKey in SelectedRunIDs)
                {
                    if (CachedAnalyzedRuns.ContainsKey(runKey))
                    {
                        if (!_selectedAnalyzedRuns.Contains(CachedAnalyzedRuns[runKey]))
                            _selectedAnalyzedRuns.Add(CachedAnalyzedRuns[runKey]);
                    }
                    else
                    {
                        _logger.ErrorEx("cache overflow {0} [existing run in report]", runKey);
                    }
                }
            }
        }

        /// <summary>
        /// Per-session run cache, created empty on first access. The setter writes only the session
        /// entry.
        /// </summary>
        private IDictionary<string, AnalyzedRun> CachedAnalyzedRuns
        {
            get
            {
                if (_cachedAnalyzedRuns == null)
                {
                    _cachedAnalyzedRuns = Session["CachedAnalyzedRuns"] as Dictionary<string, AnalyzedRun>;

                    if (_cachedAnalyzedRuns == null)
                    {
                        Session["CachedAnalyzedRuns"] = _cachedAnalyzedRuns = new Dictionary<string, AnalyzedRun>();
                    }
                }

                return _cachedAnalyzedRuns;
            }

            set
            {
                Session["CachedAnalyzedRuns"] = value;
            }
        }

        /// <summary>
        /// Formats minutes as hours and minutes using localized units. For 125 minutes, hours is 2
        /// and minutes is 5, giving "2:" + hours label + "05" + min label. Under an hour only the
        /// minutes and the min label appear, so 45 gives "45" + min label.
        /// </summary>
        public static string GetHHMMTimeFormat(int totalMinutes)
        {
            string timeString = string.Empty;
            int hours = totalMinutes / 60;
            int minutes = totalMinutes - hours * 60;
            if (hours > 0)
            {
                timeString = timeString + hours;
                timeString = timeString + ":";
                timeString += hours > 1 ? Resources.hours : Resources.hour;
                // Pads minutes to two digits only when an hour part comes before them.
                if (minutes < 10)
                {
                    timeString += "0";
                }
            }

            timeString = timeString + minutes;
            timeString += Resources.min;

            return timeString;
        }

        #endregion

        #region Tree Control

        /// <summary>
        /// Loads the combo tree user control and points it at this page's GetTestSetNodes method.
        /// Only test sets, not folders, can be picked. AutoPostBack with the SelectedIndexChanged
        /// handler sends a pick to ComboTestSets_SelectedIndexChanged. Tests for the stored test
        /// set are then loaded into the dropdown.
        /// </summary>
        private void InitSelectTestSetTree()
        {
            using (new UserImpersonationScope(AppContext.Current.Domain, SelectedProject))
            {
                SelectTestSetTree = LoadControl("~/ManageLoadTest/Controls/CombTree.ascx") as CombTree;
                if (SelectTestSetTree != null)
                {
                    SelectTestSetTree.ID = "SelectTestSetTree";
                    SelectTestSetTree.TreeWebMethod = "GetTestSetNodes";
                    SelectTestSetTree.TreeWebPath = "ChooseResults.aspx";
                    SelectTestSetTree.EntityTreeBL = "IXVEVO.PC.BL.Tree.ITestSetsTreeBL, IXVEVO.PC.BL";
                    SelectTestSetTree.AllowFolderSelection = false;
                    SelectTestSetTree.RootId = 0;
                    SelectTestSetTree.ComboTreeControl.Width = 200;
                    SelectTestSetTree.ComboTreeControl.MaxHeight = 500;
                    SelectTestSetTree.ComboTreeControl.AutoPostBack = true;
                    SelectTestSetTree.ComboTreeControl.SelectedIndexChanged += new RadComboBoxSelectedIndexChangedEventHandler(ComboTestSets_SelectedIndexChanged);
                    SelectTestSetTree.ComboTreeControl.OnClientDropDownClosed += "onClientTestSetTreeChanged";

                    placeHolderSelectTestSet.Controls.Add(SelectTestSetTree);
                }
            }
            LoadProjectTests();
        }

        /// <summary>
        /// Turns the stored test set ID into its full path and selects that node, splitting the
        /// path on backslashes. Any error is logged and swallowed, leaving the tree without a
        /// selection.
        /// </summary>
        private void SetSelectedTestSet()
        {
            try
            {
                _logger.Entry("SetSelectedTestSet");
                if (!string.IsNullOrEmpty(SelectedTestSetId))
                {
                    string fullPath;
                    using (new UserImpersonationScope(CurrentDomainName, SelectedProject))
                    {
                        fullPath = BLRegistry.Resolve<ITestSetBL>().GetFullPath(Convert.ToInt32(SelectedTestSetId)).Data;
                    }
                    if (!string.IsNullOrEmpty(fullPath))
                    {
                        SelectTestSetTree.SelectNodeByFullpath<ITestSetsTreeBL>(fullPath, '\\');
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error(e);
            }
            finally
            {
                _logger.Exit("SetSelectedTestSet");
            }
        }

        /// <summary>
        /// Reapplies the stored test to the dropdown after OnPreRender rebuilds the page.
        /// </summary>
        private void SetSelectedTest()
        {
            if (!string.IsNullOrEmpty(SelectedTestID))
            {
                ddlLoadTests.SelectedValue = SelectedTestID;
            }
        }

        #endregion

        #region ddlProject

        /// <summary>
        /// A new project invalidates the test set and test, so the test set is cleared and the test
        /// goes back to "All".
        /// </summary>
        protected void Projects_SelectedIndexChanged(object sender, EventArgs e)
        {
            ddlLoadTests.Items.Clear();
            SelectedProjectName = ddlProjects.SelectedValue;
            SelectedTestSetId = string.Empty;
            SelectedTestID = "-1";
        }

        #endregion

        #region ddl SelectedTestSet

        /// <summary>
        /// Keeps the old test set ID if no node is selected, then resets the test to "All" and
        /// reloads the test dropdown.
        /// </summary>
        protected void ComboTestSets_SelectedIndexChanged(object o, RadComboBoxSelectedIndexChangedEventArgs e)
        {
            if (SelectTestSetTree.SelectedNode() != null)
                SelectedTestSetId = SelectTestSetTree.SelectedNode().Value;
            SelectedTestID = "-1";
            LoadProjectTests();
        }

        #endregion

        #region ddl SelectedTest

        protected void LoadTest_SelectedIndexChanged(object sender, EventArgs e)
        {
            SelectedTestID = ddlLoadTests.SelectedValue;
        }

        /// <summary>
        /// Stores the project in session so that GetTestSetNodes and later requests use it without
        /// a full postback.
        /// </summary>
        [WebMethod()]
        public static void UpdateSelectedProject(string project)
        {
            SelectedProject = project;
        }

        /// <summary>
        /// Reads HttpContext.Current's session, so it works only during a request that has session
        /// state. With no stored value it falls back to the application context's project.
        /// </summary>
        public static string SelectedProject
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["SelectedProject"] == null)
                    return AppContext.Current.Project;
                return System.Web.HttpContext.Current.Session["SelectedProject"].ToString();

            }
            set
            {
                System.Web.HttpContext.Current.Session["SelectedProject"] = value;
            }
        }
        #endregion

        #region radGrid

        /// <summary>
        /// Rebinds the grid from GetListDataSource whenever it needs data, such as on paging or
        /// sorting.
        /// </summary>
        protected void GridViewControl_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            _logger.Entry("NeedDataSource");
            GridViewControl.DataSource = GetListDataSource();
            _logger.Exit("NeedDataSource");
        }

        private void GridViewControl_DataBound(object sender, EventArgs e)
        {
            LoadGroupsExpandedState();
        }

        private void GridViewControl_DataBinding(object sender, EventArgs e)
        {
            SaveGroupsExpandedState();
        }

        /// <summary>
        /// Records the row indexes of collapsed group headers in session before binding. With no
        /// group headers the previous value is left unchanged.
        /// </summary>
        private void SaveGroupsExpandedState()
        {
            GridItem[] gridGroupHeaders = GridViewControl.MasterTableView.GetItems(GridItemType.GroupHeader);
            if (gridGroupHeaders.Length != 0)
            {
                IList<int> groupExpandedState = new List<int>();
                foreach (GridGroupHeaderItem gridGroupHeader in gridGroupHeaders)
                {
                    if (!gridGroupHeader.Expanded)
                    {
                        groupExpandedState.Add(gridGroupHeader.RowIndex);
                    }
                }

                Session["GroupExpandedState"] = groupExpandedState;
            }
        }

        /// <summary>
        /// Collapses again the group headers whose row indexes SaveGroupsExpandedState recorded.
        /// </summary>
        private void LoadGroupsExpandedState()
        {
            var groupExpandedState = Session["groupExpandedState"] as List<int>;
            if (groupExpandedState != null)
            {
                foreach (GridGroupHeaderItem gridGroupHeader in GridViewControl.MasterTableView.GetItems(GridItemType.GroupHeader))
                {
                    if (groupExpandedState.Contains(gridGroupHeader.RowIndex))
                    {
                        gridGroupHeader.Expanded = false;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the data item's LoadTestID to the test's name in the dropdown, prefixed by the
        /// localized "lblTestName" label; an empty string when the dropdown has no match.
        /// </summary>
        protected string GetTestName(object runObj)
        {
                string loadTestID = ((DataRowView)runObj)["LoadTestID"].ToString();
                string str = Translate("lblTestName");
                foreach(RadComboBoxItem td in ddlLoadTests.Items)
                {
                    if(td.Value == loadTestID)
                    {
                        return str + td.Text;
                    }
                }
            return "";
        }

        /// <summary>
        /// Data rows with a non-empty Description get a tooltip of the localized "RunComments"
        /// label plus the text stripped of HTML. Group headers show their "NumberOfRuns" aggregate
        /// in the Label_TestNo label.
        /// </summary>
        protected void GridViewControl_ItemDataBound(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridDataItem)
            {
                var item = e.Item as GridDataItem;
                if ((item.GetDataKeyValue("Description") != null) && !string.IsNullOrEmpty(item.GetDataKeyValue("Description").ToString()))
                {
                    item.ToolTip = string.Format("{0}:{1}",
                               Translate("RunComments"),
                               RemoveHTMLTags(item.GetDataKeyValue("Description").ToString()));
                }
            }

            if (e.Item is GridGroupHeaderItem)
            {
                GridGroupHeaderItem item = (GridGroupHeaderItem)e.Item;
                string NumberOfRuns = Translate("lblNumberOfRuns");
                var runsCount = Convert.ToInt16(item.AggregatesValues["NumberOfRuns"]);
                ((Label)item.FindControl("Label_TestNo")).Text = "(" + runsCount + " " + NumberOfRuns ;
            }
        }

        /// <summary>
        /// Strips tags and &amp;nbsp;, trims, then collapses whitespace runs.
        /// "&lt;b&gt;Hi&lt;/b&gt;&amp;nbsp;  there" becomes "Hi  there" and then "Hi there".
        /// </summary>
        private string RemoveHTMLTags(string inputHTML)
        {
            string result = Regex.Replace(inputHTML, @"<[^>]+>|&nbsp;", "").Trim();
            return Regex.Replace(result, @"\s{2,}", " ");
        }
        #endregion
    }
}
