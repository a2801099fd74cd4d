/*
 * Runs a dialog that imports network virtualization locations from another test into the current
 * load test. Choosing a test set in the combo tree fills the tests grid with tests from that set
 * that have virtual locations. Choosing a test previews its locations and enables OK only when
 * there are any. OK imports them through LoadTestObject.LocationManager and calls a client script
 * with the count. The chosen set and test IDs survive postbacks in ViewState through the
 * SelectedTestSetID and SelectedTestID properties.
 */
namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    using IXVEVO.PC.BL.Authentication;
    using IXVEVO.PC.BL.Tree;
    using IXVEVO.PC.LTOM.Model;
    using IXVEVO.PC.Platform.Common;
    using IXVEVO.PC.Security.SSO;
    using IXVEVO.PC.Web.Model.Api;
    using IXVEVO.PC.Web.Presentation.Api;
    using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.Services;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Threading;
    using Telerik.Web.UI;


    public class NetworkVirtualizationImportLocations : ManageLoadTestBase
    {
        #region Fields

        /// <summary>
        /// ViewState keys behind SelectedTestSetID and SelectedTestID.
        /// </summary>
        private const string VIEW_STATE_SELECTED_SET_ID = "ImportLocations_SelectedTestSetId";
        private const string VIEW_STATE_SELECTED_TEST_ID = "ImportLocations_SelectedTestId";

        /// <summary>
        /// Per-request caches for the properties; an empty value makes the getter read ViewState
        /// again.
        /// </summary>
        private string _selectedTestSetID;
        private string _selectedTestID;

        private ITestSetPresenter _presenter;

        protected UpdatePanel UpdatePanelLocations;
        protected System.Web.UI.WebControls.Label lblSelectTestHeader;
        protected System.Web.UI.WebControls.Label lblSelectTestSet;
        protected PlaceHolder placeHolderSelectTestSet;
        protected RadGrid gridTests;
        protected System.Web.UI.WebControls.Label lblImportedLocationsHeader;
        protected RadGrid gridLocationsPreview;
        protected System.Web.UI.WebControls.Button btnOk;
        protected System.Web.UI.WebControls.Button btnCancel;

        #endregion Fields

        #region Props

        /// <summary>
        /// The combo tree is loaded in code on every request by InitSelectTestSetTree, and it stays
        /// null if loading fails.
        /// </summary>
        private CombTree SelectTestSetTree { get; set; }


        #endregion

        #region Event Handlers

        /// <summary>
        /// Scripts and skins are registered only on the first load. The tree is recreated on every
        /// request because a control added in code must exist again on postback for its selection
        /// event to fire. The preview grid starts with an empty list so it shows no rows until a
        /// test is chosen.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (!IsPostBack)
            {
                this.RegisterJavaScriptAndSkins();
            }
            this.InitSelectTestSetTree();
            this.GridViewControl.Culture = Thread.CurrentThread.CurrentUICulture;
            this.GridViewControl.Skin = "HPX";
            this.GridViewControl.MasterTableView.TableLayout = GridTableLayout.Fixed;
            this.GridLocationsPreviewViewControl.Culture = Thread.CurrentThread.CurrentUICulture;
            this.GridLocationsPreviewViewControl.Skin = "HPX";
            GridLocationsPreviewViewControl.MasterTableView.TableLayout = GridTableLayout.Fixed;
            GridLocationsPreviewViewControl.DataSource = new List<VirtualLocation>();
        }

        /// <summary>
        /// OK starts disabled and is enabled only by GridViewControl_SelectedIndexChanged when the
        /// chosen test has at least one location.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                btnOk.Enabled = false;
            }
        }

        /// <summary>
        /// Page sizes are set just before rendering: 10 rows for the tests grid and 4 for the
        /// locations preview.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            this.GridViewControl.PageSize = 10;
            GridViewControl.AddEmptyRows();
            GridLocationsPreviewViewControl.PageSize = 4;
        }

        #endregion Event Handlers

        #region Grid Events Handlers
        /// <summary>
        /// When a test set node is chosen, its ID is stored and the presenter loads that set's
        /// tests. In every case the selected test is then cleared, the tests grid is rebound and
        /// the preview is emptied. int.Parse throws if the node value is not numeric.
        /// </summary>
        protected void ComboTestSets_SelectedIndexChanged(object o, RadComboBoxSelectedIndexChangedEventArgs e)
        {
            if (SelectTestSetTree.SelectedNode() != null)
            {

                this.SelectedTestSetID = SelectTestSetTree.SelectedNode().Value;
                this.TestSetPresenter.SetSelectedTestSet(int.Parse(this.SelectedTestSetID));
                this.TestSetPresenter.GetTestsBlob(int.Parse(this.SelectedTestSetID));

            }

            this.SelectedTestID = "";
            this.GridViewControl.Rebind();


            this.GridLocationsPreviewViewControl.DataSource = new List<VirtualLocation>();
            this.GridLocationsPreviewViewControl.Rebind();
        }

        protected void GridViewControl_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            this.GridViewControl.DataSource = this.GetListDataSource();
        }

        /// <summary>
        /// An empty or non-numeric SelectedTestID fails TryParse, and the preview and OK button are
        /// left as they were. Otherwise the set's tests are loaded again before the chosen test's
        /// locations are read, the same order btnOk_OnClick uses.
        /// </summary>
        protected void GridViewControl_SelectedIndexChanged(object source, EventArgs e)
        {
            this.SetSelectedTestId();

            int selectedTestId = 0;
            if (int.TryParse(this.SelectedTestID, out selectedTestId))
            {
                this.TestSetPresenter.GetTestsBlob(int.Parse(this.SelectedTestSetID));
                IList<VirtualLocation> virtualLocations = this.TestSetPresenter.GetTestLocations(selectedTestId);
                GridLocationsPreviewViewControl.DataSource = virtualLocations;
                GridLocationsPreviewViewControl.Rebind();
                if (virtualLocations.Count > 0)
                {
                    GridLocationsPreviewViewControl.AddEmptyRows();
                    btnOk.Enabled = true;
                }
                else
                    btnOk.Enabled = false;
            }

        }

        #endregion Grid Events Handlers

        #region Protected Methods

        /// <summary>
        /// With no test set chosen, an empty list is returned; because the return type is
        /// IEnumerable&lt;object&gt;, both branches fit it.
        /// </summary>
        protected IEnumerable<object> GetListDataSource()
        {

            if (!string.IsNullOrEmpty(SelectedTestSetID))
            {
                // return all tests that don't match our test ID
                return TestSetPresenter.GetTestsWithVirtualLocations(int.Parse(SelectedTestSetID)).Where(test => test.TestId != LoadTestObject.LT.ID);
            }

            return new List<ITestInstance>();
        }

        /// <summary>
        /// Uses the first selected item's Id data key. When nothing is selected, the previous
        /// SelectedTestID is kept.
        /// </summary>
        protected void SetSelectedTestId()
        {
            if (this.GridViewControl.MasterTableView.GetSelectedItems().Count() > 0)
            {
                
                this.SelectedTestID =
                    this.GridViewControl.MasterTableView.GetSelectedItems().ElementAt(0).
                        GetDataKeyValue("Id").ToString();
            }

        }

        /// <summary>
        /// Does nothing unless a test ID was stored. Otherwise it imports that test's locations and
        /// queues the client call with their count; for three locations the script is
        /// saveAndCloseImportLocations('3');.
        /// </summary>
        protected void btnOk_OnClick(object sender, EventArgs e)
        {
            int selectedTestId = 0;
            if (int.TryParse(this.SelectedTestID, out selectedTestId))
            {
                this.TestSetPresenter.GetTestsBlob(int.Parse(this.SelectedTestSetID));
                IList<VirtualLocation> virtualLocations = this.TestSetPresenter.GetTestLocations(selectedTestId);
                LoadTestObject.LocationManager.ImportVirtualLocations(virtualLocations);
                ScriptManager.RegisterStartupScript(Page, Page.GetType(),Guid.NewGuid().ToString(),string.Format("saveAndCloseImportLocations('{0}');",virtualLocations.Count),true);
            }
        }

        #endregion Protected Methods

        #region Protected Properties

        /// <summary>
        /// Picks the empty-grid message in priority order: no test set chosen, then no test chosen,
        /// and otherwise the chosen test has no virtual locations.
        /// </summary>
        protected string GetNoRecordsMessage()
        {
            if (string.IsNullOrEmpty(this.SelectedTestSetID))
            {
                return Translate("NoTestSetSelected");
            }
            if (string.IsNullOrEmpty(this.SelectedTestID))
            {
                return Translate("NoTestSelected");
            }

            return Translate("NoVirtualLocations");
        }

        #endregion Protected Properties

        #region Private

        private void RegisterJavaScriptAndSkins()
        {
            PageHeaderManager.RegisterJavascriptInclude(Page,
                "NetworkVirtualizationImportLocations.aspx.js",
                this.ResolveUrl(
                    "~/ManageLoadTest/NetworkVirtualizationImportLocations.aspx.js"));

            PageHeaderManager.RegisterJavascriptInclude(this,
                "ManageGeneral.js", this.ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this,
            "CombTree.ascx.js", this.ResolveUrl("~/ManageLoadTest/Controls/CombTree.ascx.js"));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid), Skins.HpX);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox), Skins.HpX);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTreeView), Skins.HpX);
        }

        /// <summary>
        /// Builds the combo tree under a user impersonation scope for the current domain and
        /// project. The tree is pointed at this page's GetTestSetNodes method, and folders cannot
        /// be selected. AutoPostBack makes choosing a set post back and raise
        /// ComboTestSets_SelectedIndexChanged.
        /// </summary>
        private void InitSelectTestSetTree()
        {
            using (new UserImpersonationScope(AppContext.Current.Domain, AppContext.Current.Project))
            {
                this.SelectTestSetTree = LoadControl("~/ManageLoadTest/Controls/CombTree.ascx") as CombTree;

                if (this.SelectTestSetTree != null)
                {
                    this.SelectTestSetTree.ID = "SelectTestSetTree";
                    this.SelectTestSetTree.TreeWebMethod = "GetTestSetNodes";
                    this.SelectTestSetTree.TreeWebPath = "NetworkVirtualizationImportLocations.aspx";
                    this.SelectTestSetTree.EntityTreeBL = "IXVEVO.PC.BL.Tree.ITestSetsTreeBL, IXVEVO.PC.BL";
                    this.SelectTestSetTree.AllowFolderSelection = false;
                    this.SelectTestSetTree.RootId = 0;
                    this.SelectTestSetTree.ComboTreeControl.Width = new Unit(200);
                    this.SelectTestSetTree.ComboTreeControl.AutoPostBack = true;
                    this.SelectTestSetTree.ComboTreeControl.SelectedIndexChanged += this.ComboTestSets_SelectedIndexChanged;
                    this.SelectTestSetTree.SelectedIndexChangedEnabled = true;

                    this.placeHolderSelectTestSet.Controls.Add(this.SelectTestSetTree);
                }
            }
        }

        #endregion Private

        #region Web Methods

        [WebMethod]
        public static IEnumerable<RadTreeNodeData> GetTestSetNodes(RadTreeNodeData node)
        {
            // Page method backing the combo tree; it loads test set nodes for the current project
            // through the test sets tree business-logic interface.
            return EntityTreeControl.GetNodes(node, typeof(ITestSetsTreeBL).AssemblyQualifiedName, false, AppContext.Current.Project);
        }

        #endregion Web Methods

        #region Properties

        protected RadGrid GridViewControl
        {
            get
            {
                return gridTests;
            }
        }

        protected RadGrid GridLocationsPreviewViewControl
        {
            get
            {
                return gridLocationsPreview;
            }
        }

        /// <summary>
        /// The getter falls back to ViewState when the field is empty, and the setter writes both.
        /// For example, after set "12" is stored, the next postback starts with an empty field and
        /// reads "12" back from ViewState; a missing entry yields "".
        /// </summary>
        protected string SelectedTestSetID
        {
            get
            {
                if (string.IsNullOrEmpty(this._selectedTestSetID))
                {
                    this._selectedTestSetID = ViewState[VIEW_STATE_SELECTED_SET_ID] != null? ViewState[VIEW_STATE_SELECTED_SET_ID].ToString(): "";
                }

                return this._selectedTestSetID;
            }

            set
            {
                this._selectedTestSetID = value;
                this.ViewState[VIEW_STATE_SELECTED_SET_ID] = value;
            }
        }

        /// <summary>
        /// Same caching as SelectedTestSetID. ComboTestSets_SelectedIndexChanged stores "" here,
        /// and GridViewControl_SelectedIndexChanged and btnOk_OnClick treat that as no selection.
        /// </summary>
        protected string SelectedTestID
        {
            get
            {
                if (string.IsNullOrEmpty(this._selectedTestID))
                {
                    this._selectedTestID = ViewState[VIEW_STATE_SELECTED_TEST_ID] != null ? ViewState[VIEW_STATE_SELECTED_TEST_ID].ToString() : "";
                }

                return this._selectedTestID;
            }

            set
            {
                this._selectedTestID = value;
                this.ViewState[VIEW_STATE_SELECTED_TEST_ID] = value;
            }
        }

        /// <summary>
        /// Created lazily on first use, so each request gets its own presenter and the tests blob
        /// is loaded again in every handler that needs it.
        /// </summary>
        protected ITestSetPresenter TestSetPresenter
        {
            get
            {
                if (this._presenter == null)
                {
                    this._presenter = new IXVEVO.PC.Web.Presentation.Impl.Presenter();
                }

                return this._presenter;
            }
        }

        #endregion Properties
    }

}
