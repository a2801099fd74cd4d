/*
 * Builds the page toolbar. For test lab templates it adds a test set picker and a list of that
 * set's tests to the second toolbar. OnInit loads the picker early so its selection event can fire
 * on a postback, and OnPreRender loads it if it is still missing. OnPreRender also publishes the
 * picker's client ids to script and restores the selection already held by the template and
 * presenter. Choosing a test set clears the chosen test, stores the new set, refills the tests and
 * refreshes the test details part. Page_Load registers a keyboard help handler once per page.
 */
using System;
using Telerik.Web.UI;
using System.Web.UI;
using IXVEVO.PC.BL.Tree;
using IXVEVO.PC.Common;
using IXVEVO.PC.LT.BL;
using IXVEVO.PC.Services;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;
using IXVEVO.PC.Web.Presentation.Layout;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using IXVEVO.PC.Web.UI.WebControls;
using IXVEVO.PC.Web.Presentation;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation.Common;
using System.Collections;
using System.Collections.Generic;
using IXVEVO.LT.Logger;
using System.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class Toolbar : iPCViewControl
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(TestList));
      
        /// <summary>
        /// The picker is created during init, before postback data is processed, so its
        /// SelectedIndexChanged handler is attached in time to run on the postback it caused.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (null != this.CurrentTemplate && this.CurrentTemplate.IsTestLabTemplate)
            {
                InitSelectTestSetTree();
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The script is registered only on a first load and only once, because its key is
            // checked against this control type.
            if (!Page.IsPostBack && !Page.ClientScript.IsClientScriptBlockRegistered(this.GetType(), "f1Help80013"))
            {
                // The text is a format string, so literal braces are doubled and {0} becomes the
                // argument of ShowHelp. On key code 112 the handler blocks the browser's own help
                // and the key's default action, then calls ShowHelp. An existing
                // document.onkeydown is wrapped and runs first, and HelpComand is then called with
                // no argument, so it reads window.event.
                string javascript = @"function HelpComand(e) {{
            var event = e || window.event;
            if(event){{
                var key = event.keyCode;
                if (key==112) {{   
                   document.onhelp = function() {{ return false; }};
		           window.onhelp = function() {{ return false; }};
		           if(event.stopPropagation)                
			            event.stopPropagation();        
                   if(event.preventDefault)                
			            event.preventDefault();              
                   ShowHelp({0});   
                }}
            }}
        }};
        if(document.onkeydown)
        {{
	        var temp=document.onkeydown;
	        document.onkeydown=function(){{
                if (temp) 
                {{
                    temp();
                }}
                HelpComand();
            }}
        }}
        else
        {{
	        document.onkeydown=HelpComand;
        }}";

                javascript = string.Format(javascript, "80013");
                Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "f1Help80013", javascript, true);
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            UpdateMainToolBar(); 
        }


        /// <summary>
        /// These getters rely on item positions in the markup. Moving items changes what they
        /// return, and a non-button item at that index throws InvalidCastException.
        /// </summary>
        private RadToolBarButton AutoRefreshToolbar
        {
            get { return (RadToolBarButton)toolbar.Items[3]; }
        }

        private RadToolBarButton FilterPerspectiveToolbar
        {
            get { return (RadToolBarButton)toolbar2.Items[0]; }
        }

        private UserSite.ManageLoadTest.Controls.CombTree SelectTestSetTree { get; set; }

        /// <summary>
        /// This yields null if the control is absent or is of another type.
        /// </summary>
        private PlaceHolder PlaceHolderSelectTestSet
        {
            get
            {
              return FilterPerspectiveToolbar.FindControl("placeHolderSelectTestSet") as PlaceHolder;
            }
        }

        private RadComboBox DropDownListTests
        {
            get
            {
                return FilterPerspectiveToolbar.FindControl("ddlSelectTests") as RadComboBox;
            }
        }


        private void BackToNormalView()
        {
            IXVEVO.PC.Web.Presentation.Layout.BasePCItem webPart = IPC.LoadFullScreenWebPart();
            if (webPart != null)
            {
                ((BaseWebPart)webPart).RestoreToNormalSize();
            }
        }

        
        private void UpdateMainToolBar()
        {
            // The chained assignment shows or hides both the second toolbar and its first button,
            // so both stay visible only for a test lab template.
            this.toolbar2.Visible = this.FilterPerspectiveToolbar.Visible = null != CurrentTemplate && CurrentTemplate.IsTestLabTemplate;

            SetImage(toolbar2.Items[2], "~/Images/SVG/default/default_test-set-performance.svg");

            
            if (null != CurrentTemplate && CurrentTemplate.IsTestLabTemplate)
            {
              // A perspective that was missing at OnInit falls back to the test lab later in the
              // request, so the test set tree is added here.
              if (null == SelectTestSetTree)
              {
                InitSelectTestSetTree();
              }
              // Each script key is a new Guid, so both registrations are always emitted. ClientID
              // is read after the tree is in the page, so it includes its container prefixes.
              ScriptManager.RegisterClientScriptBlock(this.Page, typeof(object), Guid.NewGuid().ToString(), "var TestSetCombTreeViewClientId = '" + SelectTestSetTree.TreeView.ClientID + "';", true);
              ScriptManager.RegisterClientScriptBlock(this.Page, typeof(object), Guid.NewGuid().ToString(), "var TestSetCombTreeRootNodeClientId = '" + SelectTestSetTree.RootId + "';", true);

              // A test set id of zero or less means none is selected, and the tree and test list
              // are then left unchanged.
              if (CurrentTemplate.SelectedTestSet > 0)
              {

                try
                {
                  // The path is backslash-separated and is used to select the matching node. An
                  // empty path leaves the tree alone, but the tests are still loaded.
                  string TestSetPath = IPC.Presenter.GetTestSetPresenter().GetTestSetsTreeFullPath(CurrentTemplate.SelectedTestSet);
                  if (!String.IsNullOrEmpty(TestSetPath))
                  {
                    SelectTestSetTree.SelectNodeByFullpath<ITestSetsTreeBL>(TestSetPath, '\\');
                  }

                  InitSelectTests(IPC.Presenter.SelectedTestInstanceId);
                }
                catch(Exception e)
                {
                  // Errors are logged and swallowed, so a failed lookup does not stop the toolbar
                  // from rendering.
                  _logger.Error(e);
                }
              }
            }


        }



        private bool IsBackToNormalEnabled
        {
            get { return IPC.LoadFullScreenWebPart() != null && IPC.NumberOfWebPartsOnPage > 1; }
        }

        #region Test Set Combo Tree

        /// <summary>
        /// The picker fetches nodes through the GetTestSetNodes method of Default.aspx. Folders
        /// cannot be selected, so only test sets can be picked. AutoPostBack makes each pick post
        /// back and raise ComboTestSets_SelectedIndexChanged. The fixed ID lets postback data map
        /// back to the control on every request.
        /// </summary>
        private void InitSelectTestSetTree()
        {
            SelectTestSetTree = LoadControl("~/ManageLoadTest/Controls/CombTree.ascx") as UserSite.ManageLoadTest.Controls.CombTree;
            if (SelectTestSetTree != null)
            {
                SelectTestSetTree.ID = "SelectTestSetTree";
                SelectTestSetTree.TreeWebMethod = "GetTestSetNodes";
                SelectTestSetTree.TreeWebPath = @"Default.aspx";
                SelectTestSetTree.EntityTreeBL = "IXVEVO.PC.BL.Tree.ITestSetsTreeBL, IXVEVO.PC.BL";
                SelectTestSetTree.AllowFolderSelection = false;
                SelectTestSetTree.RootId = 0;
                SelectTestSetTree.ComboTreeControl.Width = Unit.Pixel(300);
                SelectTestSetTree.ComboTreeControl.AutoPostBack = true;
                SelectTestSetTree.SelectedIndexChangedEnabled = true;
                SelectTestSetTree.ComboTreeControl.SelectedIndexChanged += new RadComboBoxSelectedIndexChangedEventHandler(ComboTestSets_SelectedIndexChanged);
                // Adding the control to the placeholder puts it into the page lifecycle, and a
                // control added late catches up on the events it missed.
                this.PlaceHolderSelectTestSet.Controls.Add(SelectTestSetTree);
            }
        }

        /// <summary>
        /// The selected test is reset to -1 before the set changes, so a test from the previous set
        /// is not kept. The list is then rebuilt with that id, so no test is preselected.
        /// </summary>
        protected void ComboTestSets_SelectedIndexChanged(object o, RadComboBoxSelectedIndexChangedEventArgs e)
        {
            var selectedNode = SelectTestSetTree.SelectedNode();

            if (null != selectedNode)
            {

                this.IPC.Presenter.SetSelectedTestInstance(-1);

                // Parse throws FormatException if the node value is not an integer.
                var selectedTestSet = Int32.Parse(selectedNode.Value);
                var selectedTestSetName = selectedNode.Text;

                this.IPC.Presenter.SetSelectedTestSet(selectedTestSet);

                this.IPC.SetTemplateSettings(this.IPC.Presenter.TemplateId, selectedTestSet, selectedTestSetName);

                InitSelectTests(IPC.Presenter.SelectedTestInstanceId);
                IPC.LoadWebPart((int)Parts.TEST_DETAILS).OnRefreshHandler();
            }
        }

        protected void DropDownListTests_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing the placeholder item passes -1, which clears the selected test.
            var selectedId = Int32.Parse(((RadComboBox)sender).SelectedValue);

            this.IPC.Presenter.SetSelectedTestInstance(selectedId);

        }

        /// <summary>
        /// The list is rebuilt from scratch on every call, and the placeholder item with value "-1"
        /// always comes first. A selection is set only for a positive id.
        /// </summary>
        private void InitSelectTests(int selectedTestId)
        {
            DropDownListTests.Items.Clear();
            IList<ITestInstance> response = this.IPC.Presenter.GetTestSetPresenter().Get();

            DropDownListTests.Items.Add(new RadComboBoxItem(Resources.NoItemSelected, "-1"));
            foreach (var item in response)
            {
                DropDownListTests.Items.Add(new RadComboBoxItem(item.Name, item.Id.ToString()));
            }

            if(selectedTestId > 0) DropDownListTests.SelectedValue = selectedTestId.ToString();
           
        }

        #endregion
    }
}
