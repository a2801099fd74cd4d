/*
 * Dialog that lists currently running tests in a paged grid. On OK it stores the selected run id
 * and snapshot interval in the PAL presenter, clears its report data, and runs script that
 * refreshes the opening window and closes this one. The run list is fetched at most once per page
 * instance and cached in a field, and Refresh clears that cache. The presenter that supplies runs
 * and test names is kept in session under a key built from the page's file name.
 */
using IXVEVO.PC.BL.Runs;
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

using IXVEVO.PC.Web.UI.UserSite.PCWeb;
using Telerik.Web.UI;
using System.Web;
using IXVEVO.PC.PAL.PresentationModel;
using IXVEVO.PC.Web.Presentation;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.LT.Logger;





namespace IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs
{
    public partial class SelectRunningTest : PALPageBase
    {
        const string SELECT_RUN_RESULTS_PRESENTER = @"SELECT_RUN_RESULTS_PRESENTER";
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(SelectRunningTest));

        #region Constants

              /// <summary>
              /// Cell position of the run id in a grid row; btnOK_Click reads its text.
              /// </summary>
              private const int RUN_ID_CELL = 2;

        #endregion

        /// <summary>
        /// Null means the list will be fetched on the next read of RunningTests.
        /// </summary>
        private ICollection<IRun> _runningTests;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            GridViewControl.NeedDataSource += new Telerik.Web.UI.GridNeedDataSourceEventHandler(GridViewControl_NeedDataSource);
            GridViewControl.AllowPaging = true;
            GridViewControl.Culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            GridViewControl.MasterTableView.TableLayout = GridTableLayout.Fixed;
            // OnPreRender pads the grid with empty rows up to this page size.
            GridViewControl.PageSize = 6;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox));

            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));

            if (!IsPostBack)
            {
                // The default interval is set only on first load, so the user's choice survives
                // postbacks.
                comboSelectInterval.SelectedValue = "5";
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            TelerikExtensions.AddEmptyRows(GridViewControl, GridViewControl.PageSize);
        }

        protected void GridViewControl_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
        {
            _logger.Entry("GridViewControl_NeedDataSource");
            GridViewControl.DataSource = GetListDataSource();
            _logger.Exit("GridViewControl_NeedDataSource");
        }

        protected void OnToolbarButtonClick(object sender, RadToolBarEventArgs e)
        {
            string action = (e.Item as RadToolBarButton).CommandName;
            switch (action)
            {
                case "Refresh":
                                // Clearing the cache makes the NeedDataSource run triggered by
                                // Rebind fetch a fresh list.
                                _runningTests = null;
                                GridViewControl.Rebind();
                                break;
            }
        }

        protected IEnumerable<IRun> GetListDataSource()
        {
            return RunningTests;
        }

        private ICollection<IRun> RunningTests
        {
            get
            {
                if (_runningTests == null)
                {
                    _runningTests = RunResultsPresenter.GetRunningTests();
                }
                return _runningTests;
            }
        }


        /// <summary>
        /// Looks the name up by LoadTestID, parsed from its string form, and returns an empty
        /// string if the run is null, the map is null or the id is absent.
        /// </summary>
        protected string GetTestName(object runObj)
        {
          IRun run = runObj as IRun;
            if ((null != run)
                && (RunResultsPresenter.TestNamesByID != null)
                && (RunResultsPresenter.TestNamesByID.ContainsKey(int.Parse(run.LoadTestID.ToString()))))
            {
                return RunResultsPresenter.TestNamesByID[int.Parse(run.LoadTestID.ToString())];
            }
            else
            {
                return string.Empty;
            }
        }

        private string PresenterSessionKey
        {
            get
            {
                string pageName = System.IO.Path.GetFileNameWithoutExtension(Request.FilePath);
                // Example: on SelectRunningTest.aspx the key is
                // "SELECT_RUN_RESULTS_PRESENTER_SelectRunningTest".
                return string.Format("{0}_{1}",SELECT_RUN_RESULTS_PRESENTER, pageName);
            }
        }

        private ISelectRunResultsPersenter RunResultsPresenter
        {
            get
            {
                // Created once per session and page name, then reused on later requests.
                if (Session[PresenterSessionKey] == null)
                {
                    Session[PresenterSessionKey] = PresenterFactory.GetSelectRunResultsPersenter();
                }
                return Session[PresenterSessionKey] as ISelectRunResultsPersenter;
            }
        }


        protected RadGrid GridViewControl
        {
            get
            {
                return list;
            }
        }

        

        protected void btnOK_Click(object sender, EventArgs e)
        {
            // Without a selected row the click does nothing and the dialog stays open.
            if (GridViewControl.SelectedItems.Count > 0)
            {
                Presenter.SelectedRunningTestID = (GridViewControl.SelectedItems[0] as GridDataItem).Cells[RUN_ID_CELL].Text;
                Presenter.SnapshotTimerMinutesInterval = Int32.Parse(comboSelectInterval.SelectedValue);
                Presenter.GetDataSetsPresenter().ClearReportData();
                // A new GUID key means the script block is registered on every click instead of
                // being skipped as a duplicate.
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "GetRadWindow().BrowserWindow.refreshUIAfterAddingItem(); window.close();", true);
            }
        }
    }
}
