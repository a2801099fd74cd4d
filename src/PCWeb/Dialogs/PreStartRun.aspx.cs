/*
 * Drives a dialog that lets the user pick an existing test instance of a load test, or assign a
 * test set to create one, before a run starts. The load test id, preselected instance id and
 * grid-mode flag come from the query string, or from the referrer's query when absent. Page_Load
 * preselects an instance, exposes control client IDs to script and calls setDialogState, which
 * uses ShowTree to switch between the test set tree and the instance grid. ShowTree records the
 * chosen mode in _dialogIsInGridMode, which OnPreRender reads after the click handlers have run.
 * Creation goes through CreateTestInstance, which updates the cached TestInstances and the
 * selected-instance hidden field.
 */
#region Imports
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using IXVEVO.PC.Common;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Model.Impl;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.ResourcesPC;
using IXVEVO.PC.Web.UI.UserSite.Templates;
using Telerik.Web.UI;

#endregion

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class PreStartRun : iPCPersistPage
    {
        /// <summary>
        /// indicates display mode, grid- if true, tree: if false
        /// </summary>
        private bool _dialogIsInGridMode;

        /// <summary>
        /// Per-request cache of the load test's instances keyed by instance Id; it stays null while
        /// LoadTestId is not positive, so readers either return early (setDialogState) or
        /// substitute an empty dictionary (gridTestInstances_NeedDataSource).
        /// </summary>
        private IDictionary<int, ITestInstance> _testInstances;
        private IDictionary<int, ITestInstance> TestInstances
        {
            get
            {
                // The presenter is queried only once per page object; later reads, including
                // CreateTestInstance's additions, work on the same dictionary.
                if (_testInstances == null && LoadTestId > 0)
                {
                    _testInstances =
                        Presenter.GetTestSetPresenter().GetAllLoadTestInstances(LoadTestId).ToDictionary(a => a.Id);
                }
                return _testInstances;
            }
        }

        /// <summary>
        /// Re-parsed on every read; the current URL wins over the referrer, and a missing or
        /// non-numeric value yields 0 (e.g. "loadTestId=abc" gives 0), which the rest of the page
        /// treats as having no load test.
        /// </summary>
        private int LoadTestId
        {
            get
            {
                string strLoadTestId = null;
                if (Request.QueryString["loadTestId"] != null)
                {
                    strLoadTestId = Request.QueryString["loadTestId"];
                }
                else if (Request.UrlReferrer != null)
                {
                    strLoadTestId = HttpUtility.ParseQueryString(Request.UrlReferrer.Query)["loadTestId"];
                }

                int loadTestId;
                // TryParse leaves 0 in the out value on failure, including when the string is
                // null.
                int.TryParse(strLoadTestId, out loadTestId);
                return loadTestId;
            }
        }

        private bool _provisionDocker = false;
        /// <summary>
        /// Any non-empty ProvisionDocker value, even "false", turns the flag on; only the current
        /// query string is checked, not the referrer, and once set the field stays true for this
        /// page object.
        /// </summary>
        protected bool ProvisionDocker
        {
            get
            {
                if (!String.IsNullOrEmpty(Request.QueryString["ProvisionDocker"]))
                {
                    _provisionDocker = true;
                }
                return _provisionDocker;
            }
        }

        /// <summary>
        /// Same lookup order and 0-on-failure rule as LoadTestId, applied to the instanceId
        /// parameter.
        /// </summary>
        private int InstanceId
        {
            get
            {
                string strLoadTestId = null;
                if (Request.QueryString["instanceId"] != null)
                {
                    strLoadTestId = Request.QueryString["instanceId"];
                }
                else if (Request.UrlReferrer != null)
                {
                    strLoadTestId = HttpUtility.ParseQueryString(Request.UrlReferrer.Query)["instanceId"];
                }

                int instanceId;
                int.TryParse(strLoadTestId, out instanceId);
                return instanceId;
            }
        }

        /// <summary>
        /// bool.TryParse accepts "true" or "false" in any letter case; anything else, or no value,
        /// gives false.
        /// </summary>
        private bool IsInGridMode
        {
            get
            {
                string strIsInGridMode = null;
                if (Request.QueryString["isInGridMode"] != null)
                {
                    strIsInGridMode = Request.QueryString["isInGridMode"];
                }
                else if (Request.UrlReferrer != null)
                {
                    strIsInGridMode = HttpUtility.ParseQueryString(Request.UrlReferrer.Query)["isInGridMode"];
                }

                bool isInGridMode;
                bool.TryParse(strIsInGridMode, out isInGridMode);
                return isInGridMode;
            }
        }


        #region Event Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            // A client postback with the argument "refresh" makes the presenter refresh before
            // anything on this request reads test set data.
            if (Request["__EVENTARGUMENT"] == "refresh")
            {
                Presenter.GetTestSetPresenter().Refresh();
            }

            // The initial selection is set only on first load; on postbacks the hidden field keeps
            // whatever the client script put there.
            if (!IsPostBack)
            {
                if (InstanceId > 0)
                {
                    HidSelectedTestInstanceId.Value = InstanceId.ToString();
                }
                else
                {
                    // Sorting by Id descending and taking the first picks the run with the largest
                    // Id; with no runs the hidden field stays empty.
                    var run = Presenter.GetRunsPresenter().GetRunsByTest(LoadTestId).OrderByDescending(r => r.Id).FirstOrDefault();
                    if (run != null)
                    {
                        HidSelectedTestInstanceId.Value = run.TestInstanceId.ToString();
                    }
                }
               
            }

            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "PreStartRun.aspx.js", ResolveUrl("~/PCWeb/Dialogs/PreStartRun.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "GenericTreeView.ascx.js", ResolveUrl("~/General/GenericTreeView.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "TestsetsTree.ascx.js", ResolveUrl("~/PCWeb/TestsetsTree.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "WindowOperations.js", ResolveUrl("~/JS/WindowOperations.js"));

            // Each block publishes a server-generated client ID as a global JavaScript variable
            // for the included scripts; a fresh Guid key keeps the blocks from replacing one
            // another.
            ScriptManager.RegisterClientScriptBlock(Page, typeof(Page), Guid.NewGuid().ToString(), "var gridTestInstances = '" + gridTestInstances.ClientID + "';", true);
            ScriptManager.RegisterClientScriptBlock(Page, typeof(Page), Guid.NewGuid().ToString(), "var testInstanceToolBarClientId = '" + TestInstanceToolBar.ClientID + "';", true);
            ScriptManager.RegisterClientScriptBlock(Page, typeof(Page), Guid.NewGuid().ToString(), "var HidSelectedTestSetIdClientId = '" + HidSelectedTestSetId.ClientID + "';", true);
            ScriptManager.RegisterClientScriptBlock(Page, typeof(Page), Guid.NewGuid().ToString(), "var HidSelectedTestInstanceId = '" + HidSelectedTestInstanceId.ClientID + "';", true);
            ScriptManager.RegisterClientScriptBlock(Page, typeof(Page), Guid.NewGuid().ToString(), "var HidSelectedTestId = '" + HidSelectedTestId.ClientID + "';", true);

            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadWindow), Skins.LightBlue);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid), Skins.LightBlue);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar), Skins.Office2010Silver);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTreeView), Skins.LightBlue);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadInputControl), Skins.LightBlue);

            // When the master page is not a DialogAjaxTemplate the close button is left untouched.
            var dialogMaster = Page.Master as DialogAjaxTemplate;
            if (dialogMaster != null)
            {
                // Closing is done client-side and reports CloseOperation 'Close' to the opener;
                // "return false" stops the button from posting back.
                dialogMaster.BtnClose.OnClientClick = "GetRadWindow().Close({'CloseOperation':'Close'}); return false;";
                dialogMaster.BtnClose.Text = Translate("Close");
            }
            // Runs on every request, postbacks included; a toolbar Assign click handled later in
            // the request can still switch the view back to the tree.
            setDialogState();
            TestSetTreeControl.OnNodeClick = "updateSelectedNode";
            TestSetTreeControl.ExternalViewHeight = 320;
        }

        /// <summary>
        /// Runs after the click handlers, so _dialogIsInGridMode reflects the last ShowTree call of
        /// this request; the permission flags reach client script as "True"/"False" attributes.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            
            // Check permissions to show\hide toolbar buttons..
            TestInstanceToolBar.Attributes.Add("IsAllowRemoveTestInstance", Presenter.GetTestSetPresenter().Permissions.IsAllowRemoveTestInstance.ToString());
            TestInstanceToolBar.Attributes.Add("IsAllowCreateTestInstance", Presenter.GetTestSetPresenter().Permissions.IsAllowCreateTestInstance.ToString());

            // Row selection and toolbar state only matter when the grid is the visible view.
            if (_dialogIsInGridMode)
            {
                SetSelectedRow();
                initToolBar();
            }
        }

        /// <summary>
        /// Only the "Assign" command is handled; it switches to the tree and turns the close button
        /// into a Cancel that asks the opener to reopen the dialog in grid view for this load test.
        /// </summary>
        protected void OnToolbarButtonClick(object sender, RadToolBarEventArgs e)
        {
            var item = e.Item as RadToolBarButton;
            if (item != null)
            {
                string commandName = item.CommandName;
                switch (commandName)
                {
                    case "Assign":
                        ShowTree(true);
                        var dialogMaster = Page.Master as DialogAjaxTemplate;
                        if (dialogMaster != null)
                        {
                            // Doubled braces are literal braces in string.Format; for load test 42
                            // the script is
                            // "GetRadWindow().Close({'CloseOperation':'ReOpenInGridView','TestId':42});
                            // return false;".
                            dialogMaster.BtnClose.OnClientClick = string.Format("GetRadWindow().Close({{'CloseOperation':'ReOpenInGridView','TestId':{0}}}); return false;", this.LoadTestId);
                            dialogMaster.BtnClose.Text = Translate("Cancel");
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Builds display rows from the cached instances: the test set's full tree path is split on
        /// backslashes, its last segment becomes the test set name and the segments are rejoined
        /// with " \ ". For example "Root\Folder\Set1" gives name "Set1" and path "Root \ Folder \
        /// Set1"; an empty path gives one empty segment, so both are empty.
        /// </summary>
        protected void gridTestInstances_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            List<ITestInstance> dataSource = new List<ITestInstance>();
            foreach (var testInstance in TestInstances ?? new Dictionary<int, ITestInstance>())
            {
                string[] subStrings = Presenter.GetTestSetPresenter().GetTestSetsTreeFullPath(testInstance.Value.TestSetId).Split(new char[]{'\\'});
                string testsetName = subStrings[subStrings.Length - 1];
                string instanceFullPath = string.Empty;
                for (int i = 0; i < subStrings.Length; i++)
                {
                    if (i < (subStrings.Length - 1))
                    {
                        instanceFullPath += subStrings[i] + " \\ ";
                    }
                    else
                    {
                        instanceFullPath += subStrings[i];
                    }
                    
                }

                // Only name, Id (taken from the dictionary key), path and Responsible are copied
                // into the row object.
                dataSource.Add(new TestInstance() { TestSetName = testsetName, Id = testInstance.Key, TestInstanceFullPath = instanceFullPath, Responsible = testInstance.Value.Responsible});   
            }
			
            // Rows are bound in descending Id order.
            gridTestInstances.DataSource = dataSource.OrderByDescending(i => i.Id);
        }

        /// <summary>
        /// Switches to the grid before creating; an empty, non-numeric or non-positive test set id,
        /// or no load test, skips creation, but the grid is still rebound so it shows the cached
        /// instances.
        /// </summary>
        protected void btnAssign_Click(object sender, EventArgs e)
        {
            ShowTree(false);

            int testSetId;
            bool testSetIdIsInt = int.TryParse(HidSelectedTestSetId.Value, out testSetId);
            if (HidSelectedTestSetId.Value != "" && testSetIdIsInt && testSetId > 0 && LoadTestId > 0)
            {
                CreateTestInstance(testSetId, LoadTestId);
            }
            // Rebind re-runs gridTestInstances_NeedDataSource, which reads TestInstances and so
            // includes an instance just added by CreateTestInstance.
            gridTestInstances.Rebind();
        }

        /// <summary>
        /// Unlike btnAssign_Click this handler does not call ShowTree; if creation is skipped or
        /// fails, id stays 0 and no close script is registered.
        /// </summary>
        protected void btnAssignAndRun_Click(object sender, EventArgs e)
        {
            int id = 0;
            int testSetId;
            bool testSetIdIsInt = int.TryParse(HidSelectedTestSetId.Value, out testSetId);
            if (HidSelectedTestSetId.Value != "" && testSetIdIsInt && testSetId > 0 && LoadTestId > 0)
            {
                id = CreateTestInstance(testSetId, LoadTestId);
            }

            if (id > 0 && LoadTestId > 0)
            {
                string script;
                if (ProvisionDocker)
                {
                    // With ProvisionDocker the opener also receives ProvisionDocker:true; e.g.
                    // instance 7 of load test 42 yields
                    // "{'CloseOperation':'openRunDialog','TestInstanceId':7,TestId:42,ProvisionDocker:true}".
                    script = string.Format("GetRadWindow().Close({{'CloseOperation':'openRunDialog','TestInstanceId':{0},TestId:{1},ProvisionDocker:{2}}});", id, this.LoadTestId, "true");
                }
                else
                {
                    script = string.Format("GetRadWindow().Close({{'CloseOperation':'openRunDialog','TestInstanceId':{0},TestId:{1}}});", id, this.LoadTestId);
                }

                ScriptManager.RegisterClientScriptBlock(Page, typeof(object), Guid.NewGuid().ToString(), script, true);
            }
        }

        #endregion

        /// <summary>
        /// Selects the grid row whose Id, compared as text, equals the hidden field value, or
        /// InstanceId when the field is empty, and enables btnRun by removing its disabled
        /// attribute; rows whose DataItem is not an ITestInstance are skipped.
        /// </summary>
        private void SetSelectedRow()
        {
            var items = gridTestInstances.MasterTableView.Items;
            string trendId = HidSelectedTestInstanceId.Value != string.Empty ? HidSelectedTestInstanceId.Value : InstanceId.ToString();

            foreach (GridDataItem item in items)
            {
                ITestInstance cadence = item.DataItem as ITestInstance;
                if (cadence != null)
                {
                    if (cadence.Id.ToString() == trendId)
                    {
                        item.Selected = true;
                        btnRun.Attributes.Remove("disabled");
                    }
                }
            }
        }

        /// <summary>
        /// Creates the instance for the current user, caches it and selects it. Every exception is
        /// swallowed, so the result is 0 when creation itself throws, but the new id when a later
        /// step throws.
        /// </summary>
        private int CreateTestInstance(int testSetId, int loadTestId)
        {
            int id = 0;
            try
            {
                id = Presenter.GetTestSetPresenter().CreateTestInstance(testSetId, loadTestId, CurrentUserName);
                ITestInstance testInstance = Presenter.GetTestSetPresenter().GetTestInstance(id);

                // Dictionary.Add throws on a duplicate key, so an id already cached is not added
                // again.
                if (!TestInstances.ContainsKey(id))
                {
                    TestInstances.Add(id, testInstance);
                }

                HidSelectedTestInstanceId.Value = id.ToString();
            }
            catch (Exception)
            {
                //do nothing
            }
            return id;
        }

        private void initToolBar()
        {
            // Same source as SetSelectedRow: the hidden field first, otherwise the request's
            // InstanceId.
            string trendId = HidSelectedTestInstanceId.Value != string.Empty ? HidSelectedTestInstanceId.Value : InstanceId.ToString();

            int trendIdInt;
            int.TryParse(trendId, out trendIdInt);

            // The delete button carries the selected id as text; it is passed trendIdInt > 0, so
            // an empty or non-numeric id gives false there.
            DeleteToolBar.CommandArgument = trendId;
            SetToolBarButtonState(AssignTestToolBar, true, Presenter.GetTestSetPresenter().Permissions.IsAllowCreateTestInstance, ConstImages.HpxPlus);
            SetToolBarButtonState(DeleteToolBar, trendIdInt > 0, Presenter.GetTestSetPresenter().Permissions.IsAllowRemoveTestInstance, ConstImages.Delete);
        }

        /// <summary>
        /// The toolbar buttons are found by position (first is assign, second is delete), so
        /// reordering the toolbar items changes which button these casts return.
        /// </summary>
        private RadToolBarButton AssignTestToolBar
        {
            get { return (RadToolBarButton)TestInstanceToolBar.Items[0]; }
        }
        private RadToolBarButton DeleteToolBar
        {
            get { return (RadToolBarButton)TestInstanceToolBar.Items[1]; }
        }

        /// <summary>
        /// Picks the view: with no load test or no instance list nothing changes; grid mode with at
        /// least one instance shows the grid; zero instances show the tree so one can be assigned;
        /// more than one shows the grid.
        /// </summary>
        private void setDialogState()
        {
            if (LoadTestId <= 0)
            {
                return;
            }

            if (TestInstances == null)
            {
                return;
            }

            if (IsInGridMode && TestInstances.Count > 0)
            {
                ShowTree(false);
                return;
            }

            switch (TestInstances.Count)
            {
                case 0:
                    ShowTree(true);
                    break;
                // With exactly one instance, a first, non-grid load closes the dialog at once and
                // asks the opener to open the run dialog for that instance; in that case ShowTree
                // is not called and _dialogIsInGridMode stays false.
                case 1:
                    if (!IsPostBack && !IsInGridMode)
                    {
                        // With a count of one, FirstOrDefault returns the only key/value pair.
                        string script = string.Format("GetRadWindow().Close({{'CloseOperation':'openRunDialog','TestInstanceId':{0},TestId:{1}}});", TestInstances.FirstOrDefault().Key, this.LoadTestId);
                        ScriptManager.RegisterClientScriptBlock(Page, typeof(object), Guid.NewGuid().ToString(), script, true);
                    }
                    else
                    {
                        ShowTree(false);
                    }
                    break;
                default:
                    ShowTree(false);
                    break;
            }
        }

        /// <summary>
        /// Toggles the two views with inline display styles and stores LoadTestId in
        /// HidSelectedTestId for client script; the tree view hides btnRun and the toolbar, the
        /// grid view hides the assign buttons.
        /// </summary>
        private void ShowTree(bool show)
        {
            HidSelectedTestId.Value = LoadTestId.ToString();

            if (show)
            {
                Page.Title = GetLocalResourceObject("PageResource1.Title.TestSets").ToString();
                lblDescription.Text = GetLocalResourceObject("lblDescription.TestSet.Text").ToString();
                divTestSetTree.Style.Add("display", "block");
                divTestInstancesGrid.Style.Add("display", "none");
                btnRun.Style.Add("display", "none");
                btnAssign.Style.Add("display", "inline");
                btnAssignAndRun.Style.Add("display", "inline");
                TestInstanceToolBar.Style.Add("display", "none");
                
            }
            else
            {
                Page.Title = GetLocalResourceObject("PageResource1.Title.TestInstances").ToString();
                lblDescription.Text = GetLocalResourceObject("lblDescription.TestInstance.Text").ToString();
                divTestSetTree.Style.Add("display", "none");
                divTestInstancesGrid.Style.Add("display", "block");
                btnRun.Style.Add("display", "inline");
                btnAssign.Style.Add("display", "none");
                btnAssignAndRun.Style.Add("display", "none");
                TestInstanceToolBar.Style.Add("display", "block");
            }

            // OnPreRender reads this flag to decide whether to select a row and set up the
            // toolbar.
            _dialogIsInGridMode = !show;
        }
    }
}
