/*
 * A dialog page that lets the user pick a test set from a tree and apply it to the current
 * template. On load it reloads the test set presenter when the postback argument is "refresh",
 * sets localized texts, registers scripts and skins, and works out which tree node to preselect.
 * When the presenter asks to override the user's choice, its selected node becomes the tree
 * selection and the flag is cleared. Script collected in _jsCode during load is emitted once in
 * OnPreRender. On OK, the chosen id is applied to the template and the window closes through
 * client script that asks the opener to refresh.
 */
using System;
using System.Text;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.ColumnSets;
using IXVEVO.PC.BL.Groups;
using IXVEVO.PC.BL.Projections;
using IXVEVO.PC.BL.Scripts;
using IXVEVO.PC.BL.TestSets;
using IXVEVO.PC.BL.Vusers;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.Platform.Common.Exceptions;
using IXVEVO.PC.Platform.Common.Messages;
using IXVEVO.PC.Web.Model;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.Grids;
using IXVEVO.PC.Web.UI.DataBinding;
using IXVEVO.PC.Web.UI.Grids;
using IXVEVO.PC.Web.UI.Personalization;
using IXVEVO.PC.Web.UI.WebControls;
using IXVEVO.PC.Web.Model.Api;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public class CrudTestSet : iPCPersistPage
    {
        protected System.Web.UI.WebControls.Label lblDescription;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divTestSetTree;
        protected TestSetsTree TestSetTreeControl;
        protected Telerik.Web.UI.RadWindowManager RadWindowManager1;
        protected System.Web.UI.WebControls.HiddenField HidSelectedTestSetId;
        protected System.Web.UI.WebControls.Button btnOK;

        #region Members

        /// <summary>
        /// Client script appended by AddJavaScriptCode during the page cycle and flushed once in
        /// OnPreRender, so anything appended after pre-render is never sent to the browser.
        /// </summary>
        private readonly StringBuilder _jsCode = new StringBuilder();
        #endregion

        /// <summary>
        /// Gets Page Aspect
        /// </summary>
        protected override Aspects PageAspect
        {

            get
            {
                return Aspects.SwitchPerspective;
            }
        }

        /// <summary>
        ///     Determine the page persionalization mode (use gloabl personalization or not)
        /// </summary>
        public override bool IsGlobalPersonaliztion
        {
            get { return false; }
        }

        /// <summary>
        ///     Determine the page persionalization mode (use gloabl personalization or not)
        ///
        /// </summary>
        protected override bool IsGlobalAspect
        {
            get { return true; }
        }

        /// <summary>
        /// OnPreRender event handler
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Register any javscript in the page offline
            if (_jsCode.Length > 0)
            {
                // A new Guid key per call keeps the block from being dropped as a duplicate of an
                // earlier registration, and the final true wraps the text in script tags.
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), _jsCode.ToString(), true);
            }
        }

        /// <summary>
        /// Page load event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            //refresh tree if the request has been sent through context menu
            string request = Request["__EVENTARGUMENT"];
            // "__EVENTARGUMENT" carries the postback argument, so a client postback with "refresh"
            // reloads the presenter's test set data before the tree and selection are worked out
            // below.
            if (request == "refresh")
            {
                Presenter.GetTestSetPresenter().Refresh();
            }
            lblDescription.Text = GetLocalResourceObject("lblDescription.TestSet.Text").ToString();
            Page.Title = GetLocalResourceObject("PageResource1.Title.TestSets").ToString();

            //registering js file
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "GenericTreeView.ascx.js", ResolveUrl("~/General/GenericTreeView.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "TestsetsTree.ascx.js", ResolveUrl("~/PCWeb/TestsetsTree.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "WindowOperations.js", ResolveUrl("~/JS/WindowOperations.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "CrudTestSet.aspx.js", ResolveUrl("~/PCWeb/Dialogs/CrudTestSet.aspx.js"));
            //registering css
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadWindow), Skins.Office2010Silver);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid), Skins.Office2010Silver);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar), Skins.Outlook);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTreeView), Skins.Office2010Silver);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadInputControl), Skins.Office2010Silver);

            // The string is the client-side function name handed to the tree for node clicks, not
            // a server event.
            TestSetTreeControl.OnNodeClick = "updateSelectedNode";
            TestSetTreeControl.ExternalViewHeight = 445;

            // The override flag is one-shot: it is consumed and reset to false on this load, so
            // later loads keep whatever the tree itself holds as selected.
            if (Presenter.GetTestSetPresenter().OverrideUserSelectionTestSet)
            {
                //override selected TestSet which was set by user with the TestSetAssignment   
                Node selectedTestSetNode = Presenter.GetTestSetPresenter().GetSelectedTestSetNodes();
                if (selectedTestSetNode != null)
                {
                    // The tree's unique id is "Type:Id", so a node with Type T and Id 12 becomes
                    // "T:12".
                    TestSetTreeControl.SelectedNodeUniqueId = selectedTestSetNode.Type + ":" + selectedTestSetNode.Id;
                }
                Presenter.GetTestSetPresenter().OverrideUserSelectionTestSet = false; //return to default  
            }

            if (!string.IsNullOrEmpty(TestSetTreeControl.SelectedNodeUniqueId))
            {
                // Queues a client call that receives the node id and the tree's client id, so the
                // selection is replayed in the browser after the page renders.
                AddJavaScriptCode(string.Format(@"ClickOnNodeWhenReady(""{0}"",""{1}"");",
                    TestSetTreeControl.SelectedNodeUniqueId,
                    TestSetTreeControl.TreeClientID));
            }
        }

     
        /// <summary>
        /// The dialog stays open unless HidSelectedTestSetId parses to a positive integer, the
        /// presenter returns a test set for it, and that set has a non-null name. For example, "17"
        /// applies set 17, while "", "abc", "0" or "-3" do nothing.
        /// </summary>
        protected void btnOK_Click(object sender, EventArgs e)
        {
                int res;
                bool valRes = int.TryParse(HidSelectedTestSetId.Value, out res);
                if (HidSelectedTestSetId.Value != "" && valRes && res>0)
                {
                    ITestSet curntSelectedTestSet = Presenter.GetTestSetPresenter().GetTestSet(res);
                    if (curntSelectedTestSet != null)
                    {
                        if (curntSelectedTestSet.Name != null)
                        {
                            string selectedTestSetName = curntSelectedTestSet.Name;
                            // Template settings are written before RefreshGrid runs, so the opener
                            // reloads with the new test set already stored.
                            SetTemplateSettings(Presenter.TemplateId, res, selectedTestSetName);
                            RefreshGrid();
                        }
                    }                  
                } 
        }

        /// <summary>
        /// Fragments are appended with no separator, so each one must end its own statement, as the
        /// call queued in Page_Load does with ";".
        /// </summary>
        private void AddJavaScriptCode(string jsCode)
        {
            this._jsCode.Append(jsCode);
        }

        private void RefreshGrid()
        {
            // The bool is lower-cased because ToString gives "True" or "False", which are not
            // JavaScript literals. This block is registered directly instead of going through
            // _jsCode.
            ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "GetRadWindow().Close({refresh:true, perspective:" + CurrentTemplate.IsTestLabTemplate.ToString().ToLower() + "});", true); 
        }
    }
}
