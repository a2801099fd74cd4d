/*
 * Lets the user pick a script from a test-plan tree that shows only scripts, then attaches it to
 * the selected PAL data set, either to a flow or to a sessionless group. Page_Load sets up the
 * tree, client scripts and skins, and can refresh the test-plan presenter on request. The OK
 * handler reads the chosen script id from a hidden field, writes the assignment through the
 * scenario presenter and closes the dialog window. The target flow or group id comes from this
 * page's query string, or else from the referring page's query.
 */
using System;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using IXVEVO.PC.Web.UI.Export;
using IXVEVO.PC.Web.UI.UserSite.PAL.Reports;
using IXVEVO.PC.Web.Presentation.Common;
using Telerik.Web.UI;
using IXVEVO.PC.Web.UI.UserSite.PCWeb;
using IXVEVO.PC.Web.Presentation.Infra;
using IXVEVO.PC.Web.UI.UserSite.Controls;
using IXVEVO.PC.Web.UI.UserSite.PAL.PALEntities;


namespace IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs
{
    public class AssignScript : iPCPersistPage
    {
        protected HtmlGenericControl divTestPlanTree;
        protected global::IXVEVO.PC.Web.UI.UserSite.PCWeb.TestPlanTree TestPlanTreeControl;
        protected global::Telerik.Web.UI.RadWindowManager RadWindowManager1;
        protected global::System.Web.UI.WebControls.HiddenField HidSelectedScriptId;
        protected global::System.Web.UI.WebControls.Button btnOK;
        /// <summary>
        /// Runs on every request, postbacks included, so the tree settings and script registrations
        /// are applied again each time.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //show only scripts in the test plan tree

            TestPlanTreeControl.IsShowOnlyScripts = true;
            //refresh the test plan manager data if needed
            if (Request["__EVENTARGUMENT"] == "refresh")
            {
                // A postback whose event argument is "refresh" reloads the test-plan data before
                // the page goes on.
                TypedSession.iPCPresenter.GetTestPlanPresenter().Refresh();
            }

          
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js",
                ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));

            PageHeaderManager.RegisterJavascriptInclude(this, "GenericTreeView.ascx.js",
               ResolveUrl("~/General/GenericTreeView.ascx.js"));

            PageHeaderManager.RegisterJavascriptInclude(this, "TestPlanTree.ascx.js",
                ResolveUrl("~/PCWeb/TestPlanTree.ascx.js"));

            PageHeaderManager.RegisterJavascriptInclude(this, "WindowOperations.js",
                ResolveUrl("~/JS/WindowOperations.js"));

            PageHeaderManager.RegisterJavascriptInclude(this, "AssignScript.aspx.js",
                ResolveUrl("~/PAL/Dialogs/AssignScript.aspx.js"));

            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadWindow), Skins.Windowsxp);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid), Skins.Windowsxp);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar), Skins.Office2007);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTreeView), Skins.Windowsxp);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadInputControl), Skins.Windowsxp);

            // The tree calls this client-side function on node click, so a function of that name
            // must exist among the scripts registered above.
            TestPlanTreeControl.OnNodeClick = "updateSelectedNode";
            TestPlanTreeControl.ExternalViewHeight = 310;
            TestPlanTreeControl.allowRefreshBtn = true;
        }

        /// <summary>
        /// Does nothing unless the hidden field holds a positive integer and the presenter returns
        /// a test with a name for it. The assignment goes to the data set that is currently
        /// selected.
        /// </summary>
        protected void btnOK_Click(object sender, EventArgs e)
        {
            int selectedScriptId;
            bool isRes = Int32.TryParse(HidSelectedScriptId.Value, out selectedScriptId);

            if (HidSelectedScriptId.Value != "" && isRes && selectedScriptId > 0)
            {
                var selectedScript = TypedSession.iPCPresenter.GetTestPlanPresenter().GetTestById(selectedScriptId);
                int dataSetId = TypedSession.iPCPresenter.GetPALDataSetPresenter().SelectedDataSet.Id;

                if (selectedScript != null && selectedScript.Name != null)
                {
                    //update data in DB
                    if (IsAssignSessionlessScript)
                    {
                        TypedSession.iPCPresenter.GetPalScenarioPresenter().SetSessionlessScript(dataSetId, selectedScript.ID, SessionlessGroupId);
                    }
                    else
                    {
                        // Flow mode passes FlowId as it is, which is -1 when no parsable id is
                        // found.
                        TypedSession.iPCPresenter.GetPalScenarioPresenter().SetScript(dataSetId, selectedScript.ID, FlowId);
                    }
                    RefreshScenario();
                }
            }
        }

        //closes the dialog
        private void RefreshScenario()
        {
            // Each call registers the close script under a new GUID key, so it is emitted every
            // time rather than treated as a repeat registration.
            ScriptManager.RegisterClientScriptBlock(Page, GetType(), Guid.NewGuid().ToString(), "GetRadWindow().Close();", true);
        }

        /// <summary>
        /// Query string first, then the referrer's query. A missing referrer or a value such as
        /// FlowId=abc yields -1.
        /// </summary>
        private int FlowId
        {
            get 
            {
                string flowIdQueryValue = null;
                
                if(Request.QueryString["FlowId"] != null)
                {
                    flowIdQueryValue = Request.QueryString["FlowId"];
                }
                else if(Request.UrlReferrer != null)
                {
                    flowIdQueryValue = HttpUtility.ParseQueryString(Request.UrlReferrer.Query)["FlowId"];
                }
                
                int flowId;
                if(Int32.TryParse(flowIdQueryValue,out flowId))                
                {
                    return flowId;
                }

                return -1;
            }
        }

        /// <summary>
        /// Same lookup as FlowId, for SessionlessGroup. It is read only when
        /// IsAssignSessionlessScript is true, so on that path the value always comes from this
        /// page's own query string.
        /// </summary>
        private int SessionlessGroupId
        {
            get
            {
                string groupIdQueryValue = null;

                if (Request.QueryString["SessionlessGroup"] != null)
                {
                    groupIdQueryValue = Request.QueryString["SessionlessGroup"];
                }
                else if (Request.UrlReferrer != null)
                {
                    groupIdQueryValue = HttpUtility.ParseQueryString(Request.UrlReferrer.Query)["SessionlessGroup"];
                }

                int groupId;
                if (Int32.TryParse(groupIdQueryValue, out groupId))
                {
                    return groupId;
                }

                return -1;
            }
        }

        /// <summary>
        /// Sessionless mode needs only the parameter to be present. For SessionlessGroup= (empty),
        /// this is true and SessionlessGroupId returns -1.
        /// </summary>
        private bool IsAssignSessionlessScript
        {
            get
            {
                return Request.QueryString["SessionlessGroup"] != null;
            }
        }
    }
}
