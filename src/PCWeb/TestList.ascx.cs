/*
 * Lists the tests of the selected test set in a Telerik grid, with a command toolbar, inside a
 * dashboard web part. Page_Load publishes client IDs to script and syncs the presenter with the
 * page's persisted test set. OnPreRender sizes the layout, rebinds, restores the selection, and
 * then sets toolbar state from that selection and the presenter's permissions. The grid template
 * calls the icon and status helpers for each row, and they return a blank cell when the list is
 * empty.
 */
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.Layout;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using Telerik.Web.UI;
using System;
using IXVEVO.LT.Logger; 
namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class TestList : iPCGridViewControl
    {
        #region Members

        /// <summary>
        /// Cell index handed to SetSelectedIcon; reordering the grid's columns changes which cell
        /// it points at.
        /// </summary>
        private const int TEST_INSTANCE_ID_CELL_INDEX = 2; 
        private const string DELETE = "Delete";
        /// <summary>
        /// Local resource keys for the lock icon's tooltip; each resource is a format string whose
        /// {0} receives a user name.
        /// </summary>
        private const string TXT_CHECKED_OUT = "TestCheckedOut";
        private const string TXT_LOCKED = "TestLocked";

        static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(TestList));
		
        #endregion

        protected override void OnInit(EventArgs e)
        {
            this.IsRebindInClient = true;
            // This padding is subtracted from the grid height in SetElementsHeight.
            this.GridRadPanePadding = 160;
            base.OnInit(e);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Each block gets a fresh GUID key, so ScriptManager never treats the two
            // registrations as duplicates and both variables are emitted.
            ScriptManager.RegisterClientScriptBlock(this.Page, typeof(object), Guid.NewGuid().ToString(), "var testListToolBarClientId = '" + toolbar.ClientID + "';", true); 
            ScriptManager.RegisterClientScriptBlock(this.Page, typeof(object), Guid.NewGuid().ToString(), "var testListGridId = '" + this.GridViewControl.ClientID + "';", true); 

            GridViewControl.PagerStyle.Mode = GridPagerMode.NextPrevNumericAndAdvanced;

            // The persisted test set is pushed into the presenter only when one is chosen (ID
            // above 0) and no test name is set; this also updates the web part subtitle.
            if (((iPCPersistPage)IPC).SelectedTestSet > 0 && String.IsNullOrEmpty(Presenter.SelectedTestName))
            {
                SetSelectedTestSet(((iPCPersistPage) IPC).SelectedTestSet);
            }

            // Sets up the placeholder for when no test set is chosen; its link script marks this
            // web part active, opens the test set picker, and returns false to stop navigation.
            divimg.addval(base.Translate("NoTestSetwasselected"),
            base.Translate("SelectTestSet"),
            base.Translate("imgNoTestSetSelected"), "img_noTestSet", "javascript:SetActiveWebPartID('" + CurrentWebPart.WebPartID + "');OpenSelectTestSet();return false;");
        }

        protected override void OnPreRender(EventArgs e)
        {
            // Heights are set before the base pre-render and the rebind, so the grid and overlay
            // already have their final size.
            SetElementsHeight();

            base.OnPreRender(e);
            this.GridViewRebind();
            this.UpdateSelectedTestSetTitle();

            // A value of -1 means the presenter has no selected instance, so any grid selection
            // left from an earlier request is cleared.
            if (this.Presenter.SelectedTestInstanceId == -1)
            {
                GridViewControl.SelectedIndexes.Clear();
            }

            // The row whose Id key matches the presenter's selection is selected before
            // UpdateToolBarState, because the toolbar reads TestInstanceID from the grid
            // selection.
            SetSelectedRow("Id", this.Presenter.SelectedTestInstanceId.ToString());
            UpdateToolBarState();

            SetSelectedIcon(TEST_INSTANCE_ID_CELL_INDEX);
        }

        private void SetElementsHeight()
        {
            int ptemplateHeight;

            // A non-numeric ClientHeight leaves 0 here, and every height below is then computed
            // from 0.
            int.TryParse(IPC.ClientHeight, out ptemplateHeight);

            //remove presenter header height
            ptemplateHeight = ptemplateHeight - 60;

            // Example: a ClientHeight of 700 gives 640 after the header, a text margin of 160 and
            // a grid of 640 - 160 = 480; the LinkTest template takes another 148, giving 332.
            divimg.TextMarginTop = Unit.Pixel((int)(ptemplateHeight * 0.25));
            GridViewControl.Height = ptemplateHeight - GridRadPanePadding;

            if (CurrentTemplate.ID == (int)TemplatesEnum.LinkTest)
            {
                this.GridViewControl.Height = (int)this.GridViewControl.Height.Value - 148;
            }
            
            disabledPanel.Style.Add("height", this.GridViewControl.Height.Value + "px");
        }

        protected override Telerik.Web.UI.RadGrid GridViewControl
        {
            get { return list; }
        }

        private void SetSelectedTestSet(int selecttestSetId)
        {
            Presenter.SetSelectedTestSet(selecttestSetId);
            CurrentWebPart.SubTitle = ((iPCPersistPage) IPC).SelectedTestSetName;
        }

        /// <summary>
        /// Converts the presenter's instance list to a DataTable, sets the grid's virtual item
        /// count to the list size, and restores the user's saved page index.
        /// </summary>
        protected override object GetListDataSource()
        {
            var testInstanceList = Presenter.Get();
            var source = IPC.DataHelper.GetDataTableFromCollection(testInstanceList);

            GridViewControl.MasterTableView.VirtualItemCount = testInstanceList.Count;

            GridSettingsCollection gridSettings = TypedSession.UserSiteGridPersonalization.GetGridState(ItemType.RecentRunsTest); 
            if(gridSettings != null)
            {
                int cacheCurrentPageIndex = gridSettings.CurrentPageIndex;
                // The saved index is applied only while that page still exists; with 3 pages
                // (indexes 0 to 2), a saved index of 3 is ignored.
                if (GridViewControl.MasterTableView.PageCount > cacheCurrentPageIndex)
                {
                    GridViewControl.MasterTableView.CurrentPageIndex = cacheCurrentPageIndex;
                }
            }


            // IsEmptyDataSourceGrid makes the row helpers return a blank cell instead of reading
            // columns.
            if (source.Rows.Count == 0)
            {
                base.IsEmptyDataSourceGrid = true;
            } else
            {
                //replace empty values with "&nbsp;" for Excel/CSV export
                foreach (DataRow row in source.Rows)
                {
                    row["VersionNumber"] = string.IsNullOrEmpty(row["VersionNumber"].ToString()) ? "&nbsp;" : row["VersionNumber"];
                    row["CheckoutBy"] = string.IsNullOrEmpty(row["CheckoutBy"].ToString()) ? "&nbsp;" : row["CheckoutBy"];
                }    
            }
            
            this.SetViewEnableMode();
            return source;
        }

        /// <summary>
        /// Only the Delete command is handled here: the presenter deletes, and the grid is rebound
        /// so the removed row disappears. Any other command name does nothing in this handler.
        /// </summary>
        protected void OnToolbarButtonClick(object sender, RadToolBarEventArgs e)
        {
            var button = e.Item as RadToolBarButton;            
            var commandName = button.CommandName;
            
            if (commandName == TestList.DELETE)
            {
                Presenter.Delete();
                GridViewControl.Rebind();
            }            
        }

        /// <summary>
        /// Gets the TestInstance which was selected in the grid. 
        /// </summary>
        protected int TestInstanceID
        {
            get 
            {
                // Reads the Id data key of the first selected row; with no selection it returns
                // -1, which fails the toolbar's "above 0" check.
                if (list.SelectedItems.Count > 0)
                {
                    return Convert.ToInt32(((GridEditableItem)list.SelectedItems[0] as GridDataItem).GetDataKeyValue("Id")); 
                }
                else
                {
                    return -1; 
                }
            }
        }

        protected IXVEVO.PC.Web.Presentation.Api.ITestSetPresenter Presenter
        {
            get { return ((iPCPersistPage) IPC).Presenter.GetTestSetPresenter(); }
        }

        #region Grid binding helper methods

        /// <summary>
        /// Builds the lock column cell. It is blank when the row isn't checked out, shows an unlock
        /// icon naming the current user when they hold the checkout, and a lock icon naming the
        /// holder otherwise. Unparseable flags count as false, and names are HTML-encoded before
        /// going into the alt attribute.
        /// </summary>
        protected string SetCheckedOutStateIcon(object testObj)
        {
            var testData = (testObj as DataRowView);
            string icon = "&nbsp;";

            if (testData != null && !IsEmptyDataSourceGrid)
            {
                
                bool isCheckedOut;
                bool.TryParse(testData["IsCheckedOut"].ToString(), out isCheckedOut);

                bool isCheckedOutByMe;
                bool.TryParse(testData["IsCheckedOutByMe"].ToString(), out isCheckedOutByMe);

				if (isCheckedOut)
				{
					if (isCheckedOutByMe)
						icon = string.Format("<img src='../images/OneVoice/{0}' alt='{1}'> ", "ic_unlock_8.png", string.Format(GetLocalResourceObject(TXT_CHECKED_OUT).ToString(), HttpUtility.HtmlEncode(((PageBase)this.IPC).CurrentUserName)));
					else
						icon = string.Format("<img src='../images/OneVoice/{0}' alt='{1}'> ", "ic_lock_8.png", string.Format(GetLocalResourceObject(TXT_LOCKED).ToString(), HttpUtility.HtmlEncode(testData["CheckoutBy"])));
				}
            }
            
            return icon;
        }

        /// <summary>
        /// The presenter turns the row's TestStatus text into icon markup; a missing row or an
        /// empty grid gets a blank.
        /// </summary>
        protected string SetTestStatus(object testObj)
        {
            var testData = (testObj as DataRowView);
            
            string testStatus = "&nbsp";
            
            if (testData != null && !IsEmptyDataSourceGrid)
            {
                var statusText = testData["TestStatus"].ToString();
                testStatus = Presenter.GetRunStatusIcon(statusText);
            }

            return testStatus;
        }

        /// <summary>
        /// The grid is usable only once a test set with an ID above 0 is chosen; HandlerEnableView
        /// gets that flag together with the overlay panel.
        /// </summary>
        protected void SetViewEnableMode()
        {
            bool isEnabled = ((iPCPersistPage) IPC).SelectedTestSet > 0;
            HandlerEnableView(isEnabled, disabledPanel);
        }
        #endregion

        #region ToolBar helper methods

        /// <summary>
        /// Buttons are found by fixed position in the toolbar's Items, so the markup's item order
        /// must match these indexes and casts. The first index comes from TestCommands and the rest
        /// are literals.
        /// </summary>
        private RadToolBarButton AgileDesignerToolBar { get { return (RadToolBarButton)toolbar.Items[(int)TestCommands.AgiledDesigner]; } }
        private RadToolBarButton RunToolBar { get { return (RadToolBarButton)toolbar.Items[1]; } }
        private RadToolBarButton CreateNewToolBar { get { return (RadToolBarButton)toolbar.Items[2]; } }
        private RadToolBarButton EditToolBar { get { return (RadToolBarButton)toolbar.Items[3]; } }
        private RadToolBarButton AssignToolBar { get { return (RadToolBarButton)toolbar.Items[4]; } }
        private RadToolBarSplitButton ViewVersionToolBar { get { return (RadToolBarSplitButton)toolbar.Items[5]; } }
        private RadToolBarButton RenameToolBar { get { return (RadToolBarButton)toolbar.Items[6]; } }
        private RadToolBarButton RemoveToolBar { get { return (RadToolBarButton)toolbar.Items[7]; } }
        private RadToolBarButton SelectTestSetToolBar { get { return (RadToolBarButton)toolbar.Items[8]; } }

        /// <summary>
        /// When IgnorWebpartColumnsSettings is set, every column shows. Otherwise a column shows
        /// only if the web part lists its UniqueName among its selected columns. The three
        /// versioning columns are hidden whenever the presenter reports no versioning support, even
        /// if they are selected.
        /// </summary>
        protected override void SetColumnsVisibility()
        {
            foreach (GridColumn column in this.GridViewControl.Columns)
            {
                if (IgnorWebpartColumnsSettings)
                {
                    column.Visible = true;
                    continue;
                }

                var isVisible = CurrentWebPart != null && CurrentWebPart.SelectedColumns.Contains(column.UniqueName); 
                
                if (Presenter.IsTestSupportsVersioning() == false)
                {
                    var uniqueName = column.UniqueName;
                    if (uniqueName == "IsCheckedOut" || uniqueName == "VersionNumber" || uniqueName == "CheckoutBy")
                    {
                        isVisible = false;
                    }
                }
                column.Visible = isVisible;
            }
        }
        
        /// <summary>
        /// Stamps the selection and context onto the buttons: the instance ID as CommandArgument,
        /// and the web part ID and test set as attributes. It also puts the permission flags on the
        /// toolbar for client script, then sets each button's state from its condition and, where
        /// given, a permission flag. With no row selected, TestInstanceID is -1, so Run, Edit, View
        /// Version, Rename and Remove all get false as their condition.
        /// </summary>
        private void UpdateToolBarState()
        {
            RunToolBar.CommandArgument = this.TestInstanceID.ToString();
            
            CreateNewToolBar.Attributes["CurrentWebPart"] = CurrentWebPart.WebPartID;
            CreateNewToolBar.Attributes["SelectedTestSet"] = CurrentTemplate.SelectedTestSet.ToString();

            AssignToolBar.Attributes["SelectedTestSet"] = CurrentTemplate.SelectedTestSet.ToString();

            RenameToolBar.CommandArgument = this.TestInstanceID.ToString();
            RenameToolBar.Attributes["CurrentWebPart"] = CurrentWebPart.WebPartID;
            RemoveToolBar.CommandArgument = this.TestInstanceID.ToString();
            EditToolBar.CommandArgument = this.TestInstanceID.ToString();

            SelectTestSetToolBar.Attributes["CurrentWebPart"] = CurrentWebPart.WebPartID;

            this.ViewVersionToolBar.Visible = Presenter.IsTestSupportsVersioning();

            toolbar.Attributes.Add("IsTestSupportsVersioning", Presenter.IsTestSupportsVersioning().ToString());

            toolbar.Attributes.Add("IsAllowCreateNewTest", Presenter.Permissions.IsAllowCreateNewTest.ToString()); 
            toolbar.Attributes.Add("IsAllowCreateTestInstance", Presenter.Permissions.IsAllowCreateTestInstance.ToString()); 
            toolbar.Attributes.Add("IsAllowRunTest", Presenter.Permissions.IsAllowRunTest.ToString()); 
            toolbar.Attributes.Add("IsAllowRenameTest", Presenter.Permissions.IsAllowRenameTest.ToString()); 
            toolbar.Attributes.Add("IsAllowRemoveTestInstance", Presenter.Permissions.IsAllowRemoveTestInstance.ToString());
            toolbar.Attributes.Add("SelectedTestSet", CurrentTemplate.SelectedTestSet.ToString());

            bool isSelectTestInstance = TestInstanceID > 0;
            bool isSelectTestSet = CurrentTemplate.SelectedTestSet > 0;

            // AgileDesigner and Assign depend on a test set name being present, while Create New
            // depends on a test set ID above 0.
            SetToolBarButtonState(AgileDesignerToolBar, false == string.IsNullOrEmpty(((iPCPersistPage)IPC).SelectedTestSetName), Presenter.Permissions.IsAllowCreateNewTest && Presenter.Permissions.IsAllowCreateTestInstance && Presenter.Permissions.IsAllowRunTest, IXVEVO.PC.Web.UI.UserSite.Images.ConstImages.TestExpress);

            SetToolBarButtonState(RunToolBar, isSelectTestInstance, Presenter.Permissions.IsAllowRunTest, IXVEVO.PC.Web.UI.UserSite.Images.ConstImages.RunTest);
            SetToolBarButtonState(CreateNewToolBar, isSelectTestSet, Presenter.Permissions.IsAllowCreateNewTest && Presenter.Permissions.IsAllowCreateTestInstance, IXVEVO.PC.Web.UI.UserSite.Images.ConstImages.CreateNew);
            SetToolBarButtonState(EditToolBar, isSelectTestInstance, IXVEVO.PC.Web.UI.UserSite.Images.ConstImages.Edit);
            SetToolBarButtonState(AssignToolBar, false == string.IsNullOrEmpty(((iPCPersistPage)IPC).SelectedTestSetName), Presenter.Permissions.IsAllowCreateTestInstance, IXVEVO.PC.Web.UI.UserSite.Images.ConstImages.HpxPlus);
            SetToolBarButtonState(ViewVersionToolBar, isSelectTestInstance, IXVEVO.PC.Web.UI.UserSite.Images.ConstImages.TestIcon);
            SetToolBarButtonState(RenameToolBar, isSelectTestInstance, Presenter.Permissions.IsAllowRenameTest, IXVEVO.PC.Web.UI.UserSite.Images.ConstImages.EditName);
            SetToolBarButtonState(RemoveToolBar, isSelectTestInstance, Presenter.Permissions.IsAllowRemoveTestInstance, IXVEVO.PC.Web.UI.UserSite.Images.ConstImages.Delete);

            if (CurrentTemplate != null && CurrentTemplate.IsTestLabTemplate)
            {
                SelectTestSetToolBar.Visible = false;
			    SetImage(SelectTestSetToolBar, IXVEVO.PC.Web.UI.UserSite.Images.ConstImages.TestSetIcon);
            }
        }

        /// <summary>
        /// Shows the selected test set name or a localized no-selection text, and writes the
        /// subtitle only when it differs from the current one.
        /// </summary>
        private void UpdateSelectedTestSetTitle()
        {
            string title = !string.IsNullOrEmpty(((iPCPersistPage) IPC).SelectedTestSetName)
				? ((iPCPersistPage)IPC).SelectedTestSetName
                : GetLocalResourceObject("NoTestSetSelected").ToString();

            if (false == title.Equals(CurrentWebPart.SubTitle))
            {
                CurrentWebPart.SubTitle = title;
            }
        }

        #endregion
    }
}
