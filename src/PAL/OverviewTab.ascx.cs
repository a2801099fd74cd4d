/*
 * Runs the Overview tab: a RadGrid of report items from the data-sets presenter, a toolbar that
 * acts on the selected item, and a details panel for that item. The selection is held in
 * Presenter.SelectedReportItemID. Grid selection events and SetSelectedRow(int) write it, and
 * SetSelectedRow() reads it back on every request. OnPreRender marks the baseline, pads rows,
 * restores the selection, then sets the toolbar and details panel, which read the grid's selected
 * item, and finally hides unselected columns and colours error and running rows. Toolbar commands
 * call the presenter, then register ReloadRunsInfo() on the client.
 */
using IXVEVO.PC.LT.Model.Execution;
using IXVEVO.PC.LTEM;
using IXVEVO.PC.PAL.PresentationModel;
using IXVEVO.PC.PAL.PresentationModel.Model;
using IXVEVO.PC.PAL.PresentationModel.PresenterApi;
using ORCHIDSECURITYLib;
using System;
using IXVEVO.PC.Common.InteropServices;
using System.Web.UI;
using Telerik.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using ConstImages = IXVEVO.PC.Web.UI.UserSite.Images.ConstImages;
using IXVEVO.PC.PAL.Model;
using IXVEVO.PC.Trending.Business.ProjectManagment;

namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    /// <summary>
    /// The Overview tab of the PAL Dashboard page.
    /// </summary>
    public partial class OverviewTab : PALUserControl
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(OverviewTab));
        #region Constants
        /// <summary>
        /// Position of the grid cell holding the item ID; SetBaseLine rewrites this cell's text.
        /// </summary>
        protected const int CELL_INDEX_ID = 3;

        /// <summary>
        /// For the baseline item with ID 42 the cell reads "42 [" followed by the translated "base"
        /// and "]".
        /// </summary>
        private String BASE_UI_STR
        {
            get { return String.Format(" [{0}]", Translate("base")); }
        }

        /// <summary>
        /// These are resource keys handed to Translate, not display text.
        /// </summary>
        private const String PENDING_UI_STR = "PublishRequestPending";
        private const String QUEUED_UI_STR = "PublishRequestQueued";
        private const String PUBLISHING_UI_STR = "Publishing";
        private const String PUBLISHED_UI_STR = "Published";

        /// <summary>
        /// Short tags appended after the translated data type in SetReportDataType.
        /// </summary>
        private const String TYPE_PROD = "Prod";
        private const string TYPE_LT = "LT";
        private const string NA = "N/A";
        #endregion Constants
        #region Life Cycle

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            HasOperationalDataProcessors();            
        }

        /// <summary>
        /// Only runs when the first tab is active or on the first request. The two attributes are
        /// set in separate branches, so an add button gets either HasOperationalDataProcessors="1"
        /// or JSCodeToRun="0", never both.
        /// </summary>
        private void HasOperationalDataProcessors()
        {
            if (((ReportingPersistPageBase)MyPAL).ActiveTabIndex == 0 || !IsPostBack)
            {
                //Check if there are Operational DataProcessors
                if (ProjectsManager.HasOperationalDataProcessors())
                {
                    AddProductionToolBar.Attributes["HasOperationalDataProcessors"] = "1";
                    AddTestingToolBar.Attributes["HasOperationalDataProcessors"] = "1";
                    AddRunningTestToolBar.Attributes["HasOperationalDataProcessors"] = "1";
                }
                else
                {
                    AddProductionToolBar.Attributes["JSCodeToRun"] = "0";
                    AddTestingToolBar.Attributes["JSCodeToRun"] = "0";
                    AddRunningTestToolBar.Attributes["JSCodeToRun"] = "0";
                }
            }
        }

        /// <summary>
        /// Event handlers are not kept across postbacks, so SetGridViewStyle must attach them on
        /// every request before events are raised.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            SetGridViewStyle();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // A refreshing postback rebinds the grid before the steps below, so baseline marking,
            // selection and toolbar state work on current rows.
            if(MyPAL.IsRefreshingPostBack)
            {
                GridViewControl.Rebind();
                UpdatePanelPropertiesControl.Update();
            }
            SetBaseLine();
            TelerikExtensions.AddEmptyRows(GridViewControl, GridViewControl.PageSize);

            // On the first request the first row is selected and its ID stored in the presenter.
            // The call that follows then reapplies the stored selection on every request.
            if (!Page.IsPostBack && GridViewControl.MasterTableView.Items.Count > 0)
            {
                SetSelectedRow(0);
            }

            SetSelectedRow();
            SetToolBarStatus();
            UpdateReportItemInfo();
            // Stops the presenter's updates when a running test is still selected but its report
            // item no longer exists.
            if (!String.IsNullOrEmpty(MyPAL.Presenter.SelectedRunningTestID) && !Presenter.IsRunningReportItemExists())
            {
                Presenter.StopRunningItemUpdates();
            }

            //Show\hide grid columns according to the columns that the user selected to view in the edit tools
            foreach (GridColumn column in this.GridViewControl.Columns)
            {
                // A column is shown only if its UniqueName is in SelectedOverviewColumns; a null
                // list hides every column.
                bool columnExists = PAL.Presenter.GetReportsPresenter().ReportProperties.SelectedOverviewColumns != null && PAL.Presenter.GetReportsPresenter().ReportProperties.SelectedOverviewColumns.Contains(column.UniqueName);

                column.Visible = columnExists;
            }

			//Change font color of all Error state reports and the Running report (failed or running actual test)
	        foreach (GridDataItem dataItem in GridViewControl.MasterTableView.Items)
	        {
		        // Error state takes precedence over the running colour. The row's ID key is parsed
		        // as an Int32 to look up its adapter.
		        String id = dataItem.GetDataKeyValue("ID").ToString();
				ReportItemAdapter item = this.Presenter.GetReportItemAdapter(Int32.Parse(id));
		        if (item != null && item.IsErrorState)
		        {
					dataItem.Style.Add("color", "red");
				}
				else if (item != null && !String.IsNullOrEmpty(MyPAL.Presenter.SelectedRunningTestID))
				{
					// Change the color of the running report item
					if (item.ID.ToString() == MyPAL.Presenter.SelectedRunningTestID)
					{
						dataItem.Style.Add("color", "#0096d6");
					}
				}
			}
        }

        #endregion Life Cycle

        #region Bind Events
        


        /// <summary>
        /// Matches rows by comparing the string forms of the row ID and the presenter's BaselineId.
        /// </summary>
        void SetBaseLine()
        {

            String baseLine = PAL.Presenter.BaselineId.ToString();

            foreach (GridDataItem dataItem in GridViewControl.MasterTableView.Items)
            {
                String id = dataItem.GetDataKeyValue("ID").ToString();
                if (id == baseLine)
                {
                    dataItem.Cells[CELL_INDEX_ID].Text = id + BASE_UI_STR;

                }

            }
        }

        /// <summary>
        /// Command names must match exactly, including "SetAsBasline". An unknown command does
        /// nothing, but the reload script is still registered.
        /// </summary>
        protected void OnToolbarButtonClick(Object sender, RadToolBarEventArgs e)
        {
            var clickedItem = e.Item as RadToolBarButton;
            switch (clickedItem.CommandName)
            {
                case "Remove":
                    Presenter.RemoveItemFromReport();
                    // The removed row leaves the grid (and its selection) before the toolbar reads the selected item.
                    RefreshGrid();
                    break;
                case "SetAsBasline":
                    // Sets the baseline only when a row is selected; the presenter call takes no
                    // ID.
                    if (GridViewControl.SelectedItems.Count > 0)
                        PAL.Presenter.UpdateBaselineID();
                    break;
                case "OrderUp":
                    Presenter.MoveReportItemOrder(true);
                    break;
                case "OrderDown":
                    Presenter.MoveReportItemOrder(false);
                    break;
                case "RedoPublish":
                    Presenter.RePublishItemToReport();
                    break;

            }

            // A new Guid key per registration keeps ScriptManager from dropping a second
            // registration with the same type and key in one request.
            ScriptManager.RegisterStartupScript(this, this.GetType(), Guid.NewGuid().ToString(), "ReloadRunsInfo()", true);

        }

        /// <summary>
        /// Reads only the first selected row; returns -1 when nothing is selected.
        /// </summary>
        private int SelectedReportItemId
        {
            get
            {
                int id = -1;
                if (GridViewControl.SelectedItems.Count > 0)
                {
                    id = Convert.ToInt32(((GridDataItem)GridViewControl.SelectedItems[0]).GetDataKeyValue("ID"));
                }
                return id;
                
            }
        }

        /// <summary>
        /// Selects the first row whose ID equals the presenter's SelectedReportItemID. If no row
        /// matches, nothing is selected.
        /// </summary>
        protected void SetSelectedRow()
        {
            foreach (GridDataItem item in GridViewControl.MasterTableView.Items)
            {
                String id = item.GetDataKeyValue("ID").ToString();
                if (id == Presenter.SelectedReportItemID.ToString())
                {
                    item.Selected = true;
                    break;
                }
            }

        }

        protected void SetSelectedRow(int rowNumber)
        {
            // Row numbers outside 0..Count-1 are ignored; for example, SetSelectedRow(0) on an
            // empty grid changes nothing.
            if (rowNumber > -1 & rowNumber < GridViewControl.MasterTableView.Items.Count)
            {
                GridViewControl.MasterTableView.Items[rowNumber].Selected = true;
                // After the row is marked, SelectedReportItemId reads it back and copies its ID
                // into the presenter, keeping both in step.
                Presenter.SelectedReportItemID = SelectedReportItemId;
            }
        }

        /// <summary>
        /// Toolbar items are addressed by position: 0–2 are the add buttons, 3 remove, 4 baseline,
        /// 5 up, 6 down, 7 republish and 9 column selection. Every button is first reset to
        /// disabled or default, then re-enabled below by permission and selection.
        /// </summary>
        private void SetToolBarStatus()
        {
            //Set the toolbox icons:
            RadToolBarItem removeItem = propertiesToolBar.Items[3];
            RadToolBarItem setBaseline = propertiesToolBar.Items[4];
            RadToolBarItem orderUp = propertiesToolBar.Items[5];
            RadToolBarItem orderDown = propertiesToolBar.Items[6];
			RadToolBarItem rePublish = propertiesToolBar.Items[7];

			SetImage(AddProductionToolBar, ConstImages.HpxPlus);
            AddProductionToolBar.ToolTip = Translate("AddProductionDataToPALReport");
            AddProductionToolBar.CommandArgument = PAL.Presenter.ReportId.ToString();

            SetImage(AddTestingToolBar, ConstImages.HpxPlus);
            AddTestingToolBar.ToolTip = Translate("AddTestingDataToPALReport");
            AddTestingToolBar.CommandArgument = PAL.Presenter.ReportId.ToString();

            SetImage(AddRunningTestToolBar, ConstImages.HpxPlus);
            // Adding a running test is disabled, with a matching tooltip, while a running test is
            // already selected.
            AddRunningTestToolBar.ToolTip = String.IsNullOrEmpty(MyPAL.Presenter.SelectedRunningTestID) ? Translate("AddRunningTestingDataToPALReport") : Translate("DisabledbtnAddRunningTestToPALReport");
            AddRunningTestToolBar.CommandArgument = PAL.Presenter.ReportId.ToString();
            AddRunningTestToolBar.Enabled = String.IsNullOrEmpty(MyPAL.Presenter.SelectedRunningTestID);

            removeItem.Enabled = false;
            SetImage(removeItem, ConstImages.Delete);
            removeItem.ToolTip = Translate("RemoveRunFromReport");

            orderUp.Enabled = false;
            SetImage(orderUp, ConstImages.MoveUp);
            orderUp.ToolTip = Translate("MoveRunUp");

            orderDown.Enabled = false;
            SetImage(orderDown, ConstImages.MoveDown);
            orderDown.ToolTip = Translate("MoveRunDown");

            setBaseline.Enabled = false;
            SetImage(setBaseline, ConstImages.SetAsBasline);
            setBaseline.ToolTip = Translate("SetRunAsBaseline");

            SetImage(SelectColumnsToolBar, ConstImages.SelectColumns);
            SelectColumnsToolBar.ToolTip = Translate("CustomizeTableColumns");
            SelectColumnsToolBar.CommandArgument = PAL.Presenter.ReportId.ToString();

			SetImage(rePublish, "~/images/SVG/Default/default_distribute.svg");
			rePublish.ToolTip = Translate("RePublish");
            rePublish.Visible = false;

			// With edit permission and a selection, remove and baseline are enabled. Baseline is
			// then switched off again if the item is already the baseline, is not published, or is
			// the running test.
			if (MyPAL.Presenter.GetDashboardPresenter().Permissions.IsAllowEdit)
            {
                // Set toolbar buttons properties
                if (GridViewControl.SelectedItems.Count > 0)
                {
                    removeItem.Enabled = true;
                    removeItem.ToolTip = Translate("RemoveRunFromReport");
                    setBaseline.Enabled = true;
                    var reportItemId = SelectedReportItemId;
                    if (reportItemId > 0)
                    {
                        //This control may get to page before the data base is updated with rebind, so 
                        //the dataset in the presenter holds the changed side, while the control db may not be updated yet
                        var reportItem = PAL.Presenter.GetDataSetsPresenter().GetReportItemAdapter(reportItemId);

                        if (reportItemId == PAL.Presenter.BaselineId
                            || !reportItem.IsPublishedState
                            || SelectedReportItemId.ToString() == PAL.Presenter.SelectedRunningTestID)
                        {
                            setBaseline.Enabled = false;
                        }
                        // Republish appears only for items in error state; otherwise it stays
                        // hidden from the reset above.
                        if (reportItem.IsErrorState)
                        {
							rePublish.Visible = true;
						}
                    }


                    // Up needs a row above and down needs a row below, and neither applies to the
                    // running test. With three items, selecting index 2 enables only up.
                    int index = GridViewControl.SelectedItems[0].ItemIndex;
                    if (index > 0 && reportItemId.ToString() != PAL.Presenter.SelectedRunningTestID)
                    {
                        orderUp.Enabled = true;
                    }
                    if (index < GridViewControl.MasterTableView.Items.Count - 1 && reportItemId.ToString() != PAL.Presenter.SelectedRunningTestID)
                    {
                        orderDown.Enabled = true;
                    }

                }
            }
            else
            {
                // Without edit permission every button gets the not-authorized tooltip. The add,
                // column and republish buttons are disabled here; the rest were already disabled
                // above.
                string generalErrorMsg = MyPAL.NotAuthorizedError;
                orderUp.ToolTip = generalErrorMsg;
                orderDown.ToolTip = generalErrorMsg;
                setBaseline.ToolTip = generalErrorMsg;
                removeItem.ToolTip = generalErrorMsg;
                AddProductionToolBar.ToolTip = generalErrorMsg;
                AddProductionToolBar.Enabled = false;
                AddTestingToolBar.ToolTip = generalErrorMsg;
                AddTestingToolBar.Enabled = false;
                AddRunningTestToolBar.ToolTip = generalErrorMsg;
                AddRunningTestToolBar.Enabled = false;
                SelectColumnsToolBar.ToolTip = generalErrorMsg;
                SelectColumnsToolBar.Enabled = false;
				rePublish.ToolTip = generalErrorMsg;
				rePublish.Enabled = false;
			}

            // Refreshes the update panel so the toolbar changes reach the client on a partial
            // postback.
            UpdatePanelPropertiesControl.Update();
        }

        /// <summary>
        /// Typed accessors for toolbar buttons at fixed positions; the cast assumes those items are
        /// buttons.
        /// </summary>
        private RadToolBarButton AddProductionToolBar
        {
            get
            {
                RadToolBarItem addItem = propertiesToolBar.Items[0];
                return (RadToolBarButton)addItem;
            }
        }

        private RadToolBarButton AddTestingToolBar
        {
            get
            {
                RadToolBarItem addItem = propertiesToolBar.Items[1];
                return (RadToolBarButton)addItem;
            }
        }

        private RadToolBarButton AddRunningTestToolBar
        {
            get
            {
                RadToolBarItem addItem = propertiesToolBar.Items[2];
                return (RadToolBarButton)addItem;
            }
        }

        private RadToolBarButton SelectColumnsToolBar
        {
            get
            {
                RadToolBarItem addItem = propertiesToolBar.Items[9];
                return (RadToolBarButton)addItem;
            }
        }


        #region User setting

        private RadGrid GridViewControl
        {
            get
            {
                return list;
            }
        }

        //Columns data binding

        private void SetGridViewStyle()
        {
			// PageSize 6 is also the row count OnPreRender passes to AddEmptyRows.
			GridViewControl.NeedDataSource += GridViewControl_NeedDataSource;
			GridViewControl.SelectedIndexChanged += GridViewControl_SelectedIndexChanged;
            GridViewControl.AllowPaging = false;
			GridViewControl.AutoGenerateColumns = true;
			GridViewControl.Culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
			
			GridViewControl.GridLines = GridLines.None;

			GridViewControl.HeaderStyle.HorizontalAlign = HorizontalAlign.Left;

			GridViewControl.Skin = "HPX";
			GridViewControl.EnableEmbeddedSkins = false;
			GridViewControl.EnableEmbeddedBaseStylesheet = false;

			GridViewControl.MasterTableView.TableLayout = GridTableLayout.Fixed;
			GridViewControl.PageSize = 6;
        }

        /// <summary>
        /// Copies the newly selected row's ID, or -1, into the presenter so later requests restore
        /// it.
        /// </summary>
        private void GridViewControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            Presenter.SelectedReportItemID = SelectedReportItemId;
        }


        protected String SetReportDataType(object reportItem)
        {
            ReportItemAdapter item = reportItem as ReportItemAdapter;
            if (item == null) return string.Empty;

            // Any type other than Production is labelled as Testing with the LT tag.
            if (item.ContextType != DataType.Production)
            {
                return string.Format("{0} ({1})", Translate("Testing"), TYPE_LT);
            }
            else
            {
                return string.Format("{0} ({1})", Translate("Production"), TYPE_PROD);
            }
		}

		protected String SetItemDuration(object reportItem)
        {
            ReportItemAdapter item = reportItem as ReportItemAdapter;
            var isBaseline = item != null && PAL.Presenter.GetReportsPresenter().ReportProperties.BaselineId == item.ID;
            var isCompinsateDuration = PAL.Presenter.GetReportsPresenter().ReportProperties.CompensateDuration;

            if (item != null)
            {
                //Change duration for non baseline report items according to baseline duration
                if (!isBaseline && isCompinsateDuration)
                {
                    var durationScale = PALScalingHelper.GetDurationScaling(item.ID, PAL.Presenter.GetReportsPresenter().ReportProperties, Presenter.ReportData);
                    var actualDuration = new TimeSpan(0, 0, (int)(item.Duration.TotalSeconds * durationScale));
                    var originalDuration = new TimeSpan(0, 0, (int)(item.Duration.TotalSeconds));
                    return string.Format("{0} ({1})", actualDuration.ToString(@"hh\:mm\:ss"), Translate("DurationScaled", originalDuration.ToString(@"hh\:mm\:ss")));
                }
                else
                {
                    return item.Duration.ToString(@"hh\:mm\:ss");
                }
            }

            return "";

        }

        /// <summary>
        /// Rows without an item, such as padding rows, get a neutral factor of 1.
        /// </summary>
        protected Double SetReportScaling(object reportItem)
        {
            ReportItemAdapter item = reportItem as ReportItemAdapter;
            if (item == null)
                return 1;
            return PAL.Presenter.GetReportsPresenter().ReportProperties.GetScalingFactor(item.ID);
        }

        protected string SetGlobalFilter(object reportItem)
        {
            ReportItemAdapter item = reportItem as ReportItemAdapter;

            if (item == null)
                return "100%";

            // The filter's first component is shown as a percentage, so 0.25 becomes "25%". Rows
            // without an item show "100%".
            return (PAL.Presenter.GetReportsPresenter().ReportProperties.GetGlobalTraficFilter(item.ID).Item1 * 100) + "%";
        }

        protected String SetReportItemName(object reportItem)
        {
            ReportItemAdapter item = reportItem as ReportItemAdapter;
            if (item == null)
                return string.Empty;
            return item.ContextName;
        }


		protected String SetReportItemTestName(object reportItem)
		{
			ReportItemAdapter item = reportItem as ReportItemAdapter;
			if (item == null)
				return string.Empty;

            // Only Testing items have a test name; other types show the untranslated "N/A".
            if (item.ContextType != DataType.Testing)
            {
                return NA;
            }

			return item.TestName;
		}

		/// <summary>
		/// Checks running first, then error, then published; anything else shows its in-progress
		/// state with a loader image. A row with no item renders a non-breaking space.
		/// </summary>
		protected String SetReportPublishProgress(object reportItem)
        {
            ReportItemAdapter item = reportItem as ReportItemAdapter;
            if (item != null)
            {
                if (item.IsRunningTest)
                    return Translate("NA");

                if (item.IsErrorState)
                {
                    return Translate("PublishError");
                }
                else if (item.IsPublishedState)
                {
                    return Translate("Done");
                }
                else
                {
                    return String.Format("{0} <img src='../images/OneVoice/loader_progress_transparent.gif' alt='{0}'> ",
                      GetPublishingStateInfo(item));
                }
            }
            else
            {
                return "&nbsp;";
            }
        }

        #endregion

        /// <summary>
        /// Binds straight to the presenter's ReportData. RefreshGrid clears that data first so a
        /// rebind loads fresh items.
        /// </summary>
        protected void GridViewControl_NeedDataSource(Object source, GridNeedDataSourceEventArgs e)
        {
			_logger.Entry("NeedDataSource");
			GridViewControl.DataSource = Presenter.ReportData;
			_logger.Exit("NeedDataSource");
        }



        #endregion Bind Events

        #region Publishing

        protected void btnRefershGridAfterAdd_Click(Object sender, EventArgs e)
        {
            RefreshGrid();
            // When the add leaves exactly one item, that item is selected so the toolbar and
            // details panel have something to show.
            if (GridViewControl.MasterTableView.Items.Count == 1)
            {
                SetSelectedRow(0);

            }
        }

        void RefreshGrid()
        {
            Presenter.ClearReportData();
            GridViewControl.Rebind();
        }
        #endregion Publishing
        #region Tab - Selected Run Info

        protected void btnRefreshReportItemsInfo_Click(Object sender, EventArgs e)
        {
            RefreshGrid();
        }


        /// <summary>
        /// Every field is reset first so an earlier item's details don't linger when nothing is
        /// selected or the type changes.
        /// </summary>
        private void UpdateReportItemInfo()
        {
            trErrors.Visible = false;
            lblError.Visible = false;
            txtRepublish.Visible = false;
            lblBaseItemTitle.Text = String.Empty;
            lblItemNotesTitle.Text = Translate("Description");
            lblBaseItemName.Text = String.Empty;
            lblItemNotes.Text = String.Empty;
            lblStateInfo.Text = String.Empty;
            var reportItem = Presenter.GetReportItemAdapter();
            if (reportItem != null)
            {
                //name of base item info:
                string id;
                if (reportItem.ContextType == DataType.Production)
                {
                    lblTestNameTitle.Text = lblTestName.Text = string.Empty;
                    lblProjectNameTitle.Text = lblProjectName.Text = string.Empty;
                    lblBaseItemTitle.Text = Translate("DataSet");
                    id = Translate("DataSetID");
                }
                else
                {
                    //test name
                    lblTestNameTitle.Text = Translate("Test");
                    lblBaseItemTitle.Text = Translate("Run");
                    id = Translate("RunID");
                    lblTestName.Text = Server.HtmlEncode(reportItem.TestName);
                    if (!String.IsNullOrEmpty(reportItem.ContextProject))
                    {
                        lblProjectNameTitle.Text = Translate("Project");
                        lblProjectName.Text = Server.HtmlEncode(reportItem.ContextProject);
                    }
                }
                // Placeholders are out of order on purpose. Name "A", ContextId 17 and the
                // translated "RunID" produce "A, RunID:17".
                lblBaseItemName.Text = string.Format("{0}, {2}:{1}", Server.HtmlEncode(reportItem.ContextName), reportItem.ReportItem.ContextId, id);
                lblItemNotes.Text = Server.HtmlEncode(reportItem.ContextDescription);

                //set run state
                if (reportItem.IsErrorState)
                {
                    trErrors.Visible = true;
                    lblError.Visible = true;
                    txtRepublish.Visible = true;
                    lblStateInfo.Text = Translate("PublishError");
                    lblError.Text = Server.HtmlEncode(reportItem.ErrorDescription);
                    // Descriptions that hold a placeholder get the item ID filled in; a "{"
                    // without a valid placeholder leaves the text as it is.
                    if (reportItem.ErrorDescription.Contains("{"))
                    {
                        try
                        {
                            lblError.Text = Server.HtmlEncode(String.Format(reportItem.ErrorDescription, reportItem.ID));
                        }
                        catch (FormatException)
                        {
                        }
                    }
                }
                else if (reportItem.IsRunningTest)
                {
                    //Enables to view the running LT
                    Crypto cryptoMsg = new CryptoClass();
                    // Builds a link that opens the pre-run screen with encrypted query values. The
                    // title is JavaScript-encoded and the whole onclick HTML-attribute-encoded.
                    // The topology ID is empty when there is no run cache.
                    using (new IXVEVO.PC.Common.InteropServices.ComObjectScope(cryptoMsg))
                    {
                        RunContext originalRunContext = RunCacheManager.Instance.GetRunContextByQCRunId(reportItem.ContextFromTest.ID);
                        RunCache cache = RunCacheManager.Instance.GetRunCache(originalRunContext);
                        string title = string.Format("{0}_{1}", reportItem.TestName, originalRunContext.QcRunId);
                        var encryptedLTId = cryptoMsg.Encrypt(reportItem.ContextFromTest.LoadTestID.ToString());
                        var encryptedRunId = cryptoMsg.Encrypt(originalRunContext.Id.ToString());
                        var encryptedQcRunId = cryptoMsg.Encrypt(originalRunContext.QcRunId.ToString());
                        var encryptedControllerName = cryptoMsg.Encrypt(reportItem.ContextFromTest.ControllerName);
                        var encryptedTopologyId = cryptoMsg.Encrypt(cache != null ? cache.TopologyId.ToString() : "");

                        string jsCodeToRun = string.Format("OpenAsNewTab('../Online/PreRunScreen.aspx?loadTestID={0}&runID={1}&qcRunId={5}&cntrlMachineName={2}&topologyId={3}','{4}','online','NO')",
                            encryptedLTId, encryptedRunId, encryptedControllerName, encryptedTopologyId, System.Web.HttpUtility.JavaScriptStringEncode(title), encryptedQcRunId);
                        lblStateInfo.Text = string.Format("<a href=\"#\" onclick=\"{0}\">{1}</a>", System.Web.HttpUtility.HtmlAttributeEncode(jsCodeToRun), Translate("RunningLT"));
                    }
                }
                else if (reportItem.IsPublishedState)
                {
                    lblStateInfo.Text = Translate(PUBLISHED_UI_STR);
                }
                else //PendingState or PublishingState || QueuedState
                {
                    lblStateInfo.Text = GetPublishingStateInfo(reportItem);
                }
            }
        }

        /// <summary>
        /// Pending is checked before queued; any other unfinished state is reported as publishing.
        /// </summary>
        private String GetPublishingStateInfo(ReportItemAdapter reportItem)
        {
            if (reportItem.IsPendingState)
                return Translate(PENDING_UI_STR);
            if (reportItem.IsQueuedState)
                return Translate(QUEUED_UI_STR);
            return Translate(PUBLISHING_UI_STR);
        }

        /// <summary>
        /// Does the same as the toolbar's RedoPublish command.
        /// </summary>
        protected void imgRepublish_Click(object sender, EventArgs e)
        {
            Presenter.RePublishItemToReport();
        }

        #region Property members
        /// <summary>
        /// Resolved anew from the PAL presenter on each access rather than cached.
        /// </summary>
        private IDataSetsPresenter Presenter
        {
            get
            {
                return this.PAL.Presenter.GetDataSetsPresenter();
            }
        }

        /// <summary>
        /// Null when the parent page is not a Default page.
        /// </summary>
        protected Default MyPAL
        {
            get { return this.ParentPage as Default; }
        }
        #endregion
    }





    #endregion

}
