/*
 * Test plan screen that pairs a test tree with a tabbed preview area: preview, attachments, runs,
 * runs trend, and history for versioned tests. Tabs are built in OnInit. On load it publishes
 * client ids as script variables, restores the chosen tab, sizes the panes and sets the toolbar.
 * It then reconciles the tree's selected node with the presenter's and queues a client call that
 * clicks that node.
 */
using IXVEVO.PC.Topology.Model;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.UI.UserSite.General;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using IXVEVO.PC.Web.UI.UserSite.PCWeb;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public class TestPlan : iPCViewControl
    {
        protected int _loadTestPreviewheight;
        protected int _loadTestPreviewWidth;
        protected RadSplitter RadSplitterTreeVsPreview;
        protected RadPane RadPaneTestPlanTree;
        protected TestPlanTree TestPlanTreeControl;
        protected RadSplitBar RadSplitBarMiddle;
        protected RadPane RadPaneTestPreview;
        protected HtmlGenericControl divTabStrip;
        protected UserControls.TabStrip TestPlanViews;
        protected RadMultiPage TestPlanPages;
        protected RadPageView pagePreview;
        protected RadToolBar TestPreviewToolBar;
        protected RadPageView pageTestAttachments;
        protected Attachments.Attachments Attachments;
        protected RadPageView pageTestRuns;
        protected LastRuns LastRunsControl;
        protected RadPageView pageRunsTrend;
        protected RunsTrend RunsTrend;
        protected RadPageView pageTestHistory;
        protected TestHistory TestHistory;
        protected HiddenField HidSelectedTabIndex;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            SetTabStrip();
        }

        protected void Page_Load(object sender, EventArgs e)
        {            
            IPC.AddJavaScriptCode("var TestPlanViews = '" + this.TestPlanViews.CurrTabStrip.ClientID + "'; var TestPlanPages = '" + this.TestPlanPages.ClientID + "';");
            ScriptManager.RegisterClientScriptBlock(Page, typeof(object), Guid.NewGuid().ToString(), "var HidSelectedTabIndexClientId = '" + this.HidSelectedTabIndex.ClientID + "';", true);
            ScriptManager.RegisterClientScriptBlock(Page, typeof(object), Guid.NewGuid().ToString(), "var TestPreviewToolBarClientId = '" + TestPreviewToolBar.ClientID + "';", true);
            ScriptManager.RegisterClientScriptBlock(Page, typeof(object), Guid.NewGuid().ToString(), "var TestPlanMainTestsSplitterId = '" + RadSplitterTreeVsPreview.ClientID + "';", true);
            // The bool is concatenated into quotes, so the client receives the text 'True' or
            // 'False', not a JavaScript boolean.
            ScriptManager.RegisterClientScriptBlock(Page, typeof(object), Guid.NewGuid().ToString(), "var IsVersionedProject = '" + Presenter.GetTestSetPresenter().IsTestSupportsVersioning() + "';", true);

            // An empty hidden field leaves the preview tab that SetTabStrip selected in OnInit.
            if (!string.IsNullOrEmpty(HidSelectedTabIndex.Value))
            {
                TestPlanViews.SelectedIndex = int.Parse(HidSelectedTabIndex.Value);
            }

            TestPlanTreeControl.OnNodeClick = "updatePreviewPane";

            UpdateViewHeight();

            InitToolBar();
            
            // Selection sync. If the tree has a selection and no override is pending, the tree's
            // choice goes to the presenter. Otherwise the presenter's node goes to the tree, and
            // the flag is reset so the next load follows the user again.
            if (!string.IsNullOrEmpty(this.TestPlanTreeControl.SelectedNodeUniqueId) && !Presenter.GetTestPlanPresenter().OverrideUserSelection)
            {
                Presenter.GetTestPlanPresenter().SetSelectedNode(this.TestPlanTreeControl.SelectedNodeUniqueId);
                Node node = Presenter.GetTestPlanPresenter().GetSelectedNode();
                // Only PERFORMANCE-TEST nodes also set the selected test, and their Id must parse
                // as an integer, e.g. "42" gives 42.
                if (node != null && node.Type == "PERFORMANCE-TEST")
                {
                    string nodeId = node.Id;
                    Presenter.GetTestSetPresenter().SelectedTest_Id = int.Parse(nodeId);
                }               
            }
            else
            {
                Node node = Presenter.GetTestPlanPresenter().GetSelectedNode();
                if (node != null)
                {
                    // For example, type PERFORMANCE-TEST with id 42 gives "PERFORMANCE-TEST:42".
                    TestPlanTreeControl.SelectedNodeUniqueId = node.Type + ":" + node.Id;
                }
                Presenter.GetTestPlanPresenter().OverrideUserSelection = false;
            }

            // In C#, \\\" produces \" in the script, so SetPageLoadActions receives the text
            // TestPlanClickNode("nodeId","treeClientId"); inside its single-quoted argument.
            IPC.AddJavaScriptCode(string.Format("SetPageLoadActions('TestPlanClickNode(\\\"{0}\\\",\\\"{1}\\\");');", this.TestPlanTreeControl.SelectedNodeUniqueId, this.TestPlanTreeControl.TreeClientID));
        }

        protected IPresenter Presenter { get { return IPC.Presenter; } }

        /// <summary>
        /// With ViewHeight 800: splitter 800, tree 760, preview field 800 - 60 - 26 = 714, and the
        /// preview, runs and trend pages 740. The attachments and history pages are not sized here.
        /// </summary>
        private void UpdateViewHeight()
        {
            RadSplitterTreeVsPreview.Height = ViewHeight;
            TestPlanTreeControl.ExternalViewHeight = ViewHeight - 40;
            _loadTestPreviewheight = ViewHeight - (20 + 40) - 26;

            pagePreview.Height = ViewHeight - 60;
            pageTestRuns.Height = ViewHeight - 60;
            pageRunsTrend.Height = ViewHeight - 60;
        }



        /// <summary>
        /// Tab order is preview, attachments, runs, trend, then history only for versioned tests.
        /// The index restored from HidSelectedTabIndex refers to this order.
        /// </summary>
        private void SetTabStrip()
        {
            TestPlanViews.MarginLeft = "10px";
            TestPlanViews.CurrTabStrip.MultiPageID = TestPlanPages.UniqueID;
            TestPlanViews.CurrTabStrip.OnClientTabSelected = "OnClientTabSelected";
            RadTab tabPreview = new RadTab(Translate("rtPreview"));
            RadTab tabAttachments = new RadTab(Translate("rtAttachments"));
            RadTab tabRuns = new RadTab(Translate("rtTestRuns"));
            RadTab tabTrend = new RadTab(Translate("rtRunsTrend"));
            tabPreview.Selected = true;
            this.TestPlanPages.SelectedIndex = 0;
            tabPreview.PageViewID = pagePreview.UniqueID;
            tabRuns.PageViewID = pageTestRuns.UniqueID;
            tabTrend.PageViewID = pageRunsTrend.UniqueID;
            tabAttachments.PageViewID = pageTestAttachments.UniqueID;
            List<RadTab> tabs = new List<RadTab>();
            tabs.Add(tabPreview);
            tabs.Add(tabAttachments);
            tabs.Add(tabRuns);
            tabs.Add(tabTrend);
            if (Presenter.GetTestSetPresenter().IsTestSupportsVersioning())
            {
                RadTab tabHistory = new RadTab(Translate("rtTestHistory"));
                tabHistory.PageViewID = pageTestHistory.UniqueID;
                tabs.Add(tabHistory);
                pageTestHistory.Enabled = true;
            }
            this.TestPlanViews.Tabs = tabs.ToArray();
        }

        /// <summary>
        /// Relies on item order: item 0 is used as the edit button and item 1 as the run button.
        /// </summary>
        private RadToolBarButton EditTestToolBar
        {
            get { return (RadToolBarButton)this.TestPreviewToolBar.Items[0]; }
        }
        
        private RadToolBarButton RunTestToolBar
        {
            get { return (RadToolBarButton)this.TestPreviewToolBar.Items[1]; }
        }
        
        private void InitToolBar()
        {
            SetToolBarButtonState(EditTestToolBar, true, Images.ConstImages.Edit);
            SetToolBarButtonState(RunTestToolBar, true, Presenter.GetTestSetPresenter().Permissions.IsAllowRunTest, Images.ConstImages.RunTest);
        }
   }
}
