/*
 * Renders the general view of one load test: a details grid of configuration items, a groups grid,
 * a grid of SLA definitions with its toolbar, a related-monitors grid and an editable description.
 * Page_Load reads the readonly flag, sets data sources for all grids on every request and then
 * attaches the grid item events. On the first request only, it also sets toolbar images and loads
 * the description. Each grid's NeedDataSource handler calls the same Populate method, so clearing
 * a source and calling Rebind reloads it from the presenter. OnPreRender runs after postback
 * events, so the SLA toolbar state reflects deletions and selections made in that request. The
 * test entity is loaded lazily through the Test property and shared by the description and monitor
 * code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using IXVEVO.PC.Web.UI.UserSite;
using IXVEVO.PC.LT.Design.Presentation;
using IXVEVO.PC.LT.Design.Model.Summary;
using IXVEVO.PC.LT.Design.Model.Workload;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.LoadTest.Report;
using IXVEVO.PC.Web.LoadTest.SLA;
using IXVEVO.PC.BL;
using IXVEVO.PC.Web.UI.UserSite.Usermanagement;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.BL.MonitorProfiles;
using IXVEVO.PC.LTOM.Model;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class GeneralContent : ManageLoadTestBase
    {
        /// <summary>
        /// Column unique names are compared against the grid markup, so they must match the columns
        /// defined there.
        /// </summary>
        private const string GROUPS_VUSERS_NUMBER_COLUMN = "VusersNum";
        private const string GROUPS_VUSERS_PERCENTAGE_COLUMN = "VusersPercent";
        private const string GENERAL_INFO_SETTINGS_COLUMN = "Settings";
        private const string GENERAL_INFO_DETAILS_COLUMN = "Details";
        /// <summary>
        /// The {0} slot takes an image URL; the result is written as raw HTML into the Settings
        /// cell.
        /// </summary>
        private const string IMG_SRC_FORMAT = "<img src=\"{0}\" style=\"width:16px\"/>";
        /// <summary>
        /// Removed from ResourceInfoItem detail text when it is copied into the cell tooltip.
        /// </summary>
        private const string BREAK_LINE = "<br />";
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(GeneralContent));

        /// <summary>
        /// Cache behind the Test property; it starts null for each page instance, so the test is
        /// fetched at most once per request unless the lookup returns null.
        /// </summary>
        private BL.Tests.ITest _test;
        internal bool IsReadOnly { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            TelerikSkinManagerUtility.RegisterTelerikSkin(this,typeof(RadGrid));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTabStrip));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof (RadToolBar),Skins.LightBlue);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof (RadSplitter));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolTip));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadWindow));
 
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "WindowOperations.js", ResolveUrl("~/JS/WindowOperations.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "GeneralContent.aspx.js", ResolveUrl("~/ManageLoadTest/GeneralContent.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "Versioning.js", ResolveUrl("~/ManageLoadTest/Versioning.js"));

            CurrentMaster.Body.Style.Add("margin-left", "10px");
            CurrentMaster.Body.Style.Add("margin-top", "0px");

            // True only when the query value is exactly "1"; a missing value, "true" or "0" all
            // leave the page editable.
            IsReadOnly = !String.IsNullOrEmpty(Request.QueryString["readonly"]) && Request.QueryString["readonly"] == "1";

            // On postback the editor posts back its own content, so reloading the stored
            // description here would overwrite what the user typed.
            if (!IsPostBack)
            {
                SetSLAImages();
                SetDescription();
            }

            // Data sources are assigned on postbacks too, so the grids have data whenever they
            // bind later in the request.
            PopulateMonitorsGrid();
            DisplayLoadTestInfo();
            SetLastFocus();

            // Event subscriptions do not survive postbacks, so these handlers are attached again
            // on every request.
            DLTGeneralDetailsGrid.ItemCreated += DltGeneralDetailsGridItemCreated;
            DLTGeneralDetailsGrid.ItemDataBound += DLTGeneralDetailsGridItemDataBound;
            DLTGroupsGrid.ItemCreated += this.OnDLTGroupsGrid_ItemCreated;
            DLTGroupsGrid.PreRender += DLTGroupsGridPreRender;
            
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Set here rather than in Page_Load so the toolbar reflects grid changes made by click
            // handlers in this request.
            SetSLAState();

            if (IsReadOnly)
            {
                // Replaces the whole style attribute, which drops the margins added in Page_Load
                // and leaves only a zero left margin.
                CurrentMaster.Body.Attributes["style"] = "margin-left: 0px;";
            }

            // Every SLA toolbar item is disabled first, then Details is turned back on so
            // definitions can still be viewed.
            if (UIShouldBeDisabled())
            {
                DisableControls(slaToolbar);
                toolSLADetails.Enabled = true;
            }

            // The create item is found by its translated caption and disabled when the groups grid
            // has no rows.
            if (DLTGroupsGrid.MasterTableView.Items.Count == 0)
            {
                slaToolbar.FindItemByText(Translate("toolSLACreateResource1.Text")).Enabled = false;
            }
        }

        /// <summary>
        /// Maps each instance of the current test to the full tree path of its test set and joins
        /// the paths with ", ". Two instances give "PathA, PathB"; no instances give an empty
        /// string.
        /// </summary>
        private string InstanceList()
        {
            IList<IXVEVO.PC.Web.Model.Api.ITestInstance> instances = TypedSession.iPCPresenter.GetTestSetPresenter().GetAllLoadTestInstances(LoadTestObject.LoadTestID);
            
            List<IXVEVO.PC.Web.Model.Api.ITestInstance> instancesList = instances.ToList<IXVEVO.PC.Web.Model.Api.ITestInstance>();

            var instanceNames=
                (from IXVEVO.PC.Web.Model.Api.ITestInstance inst in instancesList select TypedSession.iPCPresenter.GetTestSetPresenter().GetTestSetsTreeFullPath(inst.TestSetId));

            return String.Join(", ", instanceNames);

        }

        private void SetSLAImages()
        {
            SetImage(toolSLACreate, ConstImages.HpxPlus);
            SetImage(toolSLAModify, ConstImages.Edit);
            SetImage(toolSLADelete, ConstImages.Delete);
            SetImage(toolSLADetails, "~/Images/SVG/Default/default_view-sla.svg");
            SetImage(toolSLATrackingPeriod, "~/Images/SVG/Default/default_transactions.svg"); 
        }

        private void SetSLAState()
        {
            slaToolbar.Visible = !IsReadOnly;
            // In read-only mode the grid and its label are shown only when they have rows; in edit
            // mode they are always shown.
            SLARadGrid.Visible = SLARadGrid.Items.Count > 0 || !IsReadOnly;
            lblSLA.Visible = SLARadGrid.Items.Count > 0 || !IsReadOnly;

            if (slaToolbar.Visible)
            {
                bool slaSelected = SLARadGrid.SelectedItems.Count > 0;
                // Create stays enabled until every SLA definition type is defined; Modify, Delete
                // and Details all need a selected row.
                toolSLACreate.Enabled = !LoadTestObject.SLA.IsAllSlaDefiniionsDefined();
                toolSLAModify.Enabled = slaSelected;
                toolSLADelete.Enabled = slaSelected;
                toolSLADetails.Enabled = slaSelected;
            }
        }

        private void DisplayLoadTestInfo()
        {
            // An exception in any step is logged and swallowed, and the steps after it are
            // skipped, so their grids keep no data source.
            try
            {
                PopulateConfigurationGrid();
                PopulateGroupsGrid();
                PopulateSLAGrid();
            }
            catch (Exception exc)
            {
                _logger.Error(exc.Message);
            }
        }
        
        private void PopulateConfigurationGrid()
        {
            IList<GeneralInfoItem> result = Presenter.GetGeneralInfoItems();
            BL.Tests.ITest loadtest = TypedSession.iPCPresenter.GetTestPlanPresenter().GetTestById(LoadTestObject.LoadTestID);

            // The first item is expected to be the test name row; it gets the stored name, while
            // any other item type leaves it unchanged.
            TestNameInfoItem itm = result[0] as TestNameInfoItem;
            if (itm != null) itm.UpdateName(loadtest.Name);
            
            DateTime? lastmodified = loadtest.LastModified;
            if (lastmodified != null)
            {
                GeneralInfoItem lstmodItem = new GeneralInfoItem(Translate("LastModified"));
                lstmodItem.Details = lastmodified.Value.ToString(Translate("LastModifiedFormat"));
                // Inserted at index 2, so the last-modified row appears third in the grid.
                result.Insert(2, lstmodItem);
            }

            // The assignment row is added only for an iPC login that may create test instances;
            // its link calls the client function LinkAssignTo_click.
            if (IsLoginToiPC && TypedSession.iPCPresenter.GetTestSetPresenter().Permissions.IsAllowCreateTestInstance)
            {
                GeneralInfoItem ltAssigned = new GeneralInfoItem("<a href=\"javascript:void(LinkAssignTo_click());\" style=\"color:#3BAEDA;\">" + Translate("lblTitleLoadTestAssignResource1.Text") + "</a>");
                ltAssigned.Details = InstanceList();
                // Inserting at Count appends the row at the end.
                result.Insert(result.Count, ltAssigned);
            }
            DLTGeneralDetailsGrid.DataSource = result;
        }



        private void PopulateGroupsGrid()
        {
            DLTGroupsGrid.DataSource = Presenter.GetGroupsPresenter().GetGroups();
        }

        private void PopulateSLAGrid()
        {
            // Without SLA data the grid keeps whatever data source it already had.
            if (LoadTestObject.SLA != null)
            {
                SLARadGrid.DataSource = LoadTestObject.SLA.SummaryInfo.Values;
            }
        }

        protected void OnSLAButtonClick(object sender, RadToolBarEventArgs e)
        {
            RadToolBarButton btn = e.Item as RadToolBarButton;
            if (btn != null)
            {
                string commandName = btn.CommandName;

                // Only DELETE is handled here; any other command name does nothing on the server.
                switch (commandName)
                {
                    case "DELETE":
                        // The first selected index is taken as a string, converted to int and used
                        // by the SLA object to find the definition.
                        int index = Convert.ToInt32(SLARadGrid.SelectedIndexes[0]);
                        SLADefinition sla = LoadTestObject.SLA.GetSelectedSLADefinition(index);
                        if (sla != null)
                        {
                            LoadTestObject.SLA.Remove(sla);
                            // The startup script clicks the hidden refresh button so all grids
                            // reload, then flags the change; a new GUID key keeps each
                            // registration distinct.
                            ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), "getElement('btnRefresh').click();changeWasMade();", true);
                        }
                        break;
                }
            }
        }

        protected void btnRefresh_Click(object sender, EventArgs e)
        {
            _logger.Entry("btnRefresh_Click");
            try
            {
                // Clearing the source before Rebind makes each grid raise NeedDataSource and load
                // fresh data from the presenter.
                DLTGroupsGrid.DataSource = null;
                DLTGroupsGrid.Rebind();
                DLTGeneralDetailsGrid.DataSource = null;
                DLTGeneralDetailsGrid.Rebind();
                SLARadGrid.DataSource = null;
                SLARadGrid.Rebind();
            }
            catch (Exception exc)
            {
                _logger.Error(exc.Message);
            }
            _logger.Exit("btnRefresh_Click");
        }

        protected void DLTGroupsGridPreRender(object sender, EventArgs e)
        {
            foreach (GridColumn column in DLTGroupsGrid.MasterTableView.RenderColumns)
            {
                if (column.UniqueName.Equals(GROUPS_VUSERS_NUMBER_COLUMN))
                {
                    // The number and percentage columns are mutually exclusive and follow the
                    // workload's percentage mode.
                    column.Visible = !Presenter.GetWorkloadPresenter().IsPercentageMode;
                }

                if (column.UniqueName.Equals(GROUPS_VUSERS_PERCENTAGE_COLUMN))
                {
                    column.Visible = Presenter.GetWorkloadPresenter().IsPercentageMode;
                }
            }
        }

        protected void OnDLTGroupsGrid_ItemCreated(object sender, GridItemEventArgs e)
        {
            if ((e.Item as GridDataItem) != null)
            {
                // Styling is deferred to the item's PreRender so it runs after the row has been
                // data bound.
                e.Item.PreRender += this.OnDLTGroupsGrid_ItemPreRender;
            }
        }

        protected void OnDLTGroupsGrid_ItemPreRender(object sender, System.EventArgs e)
        {
            if (sender is GridDataItem)
            {
                GridDataItem item = sender as GridDataItem;
                List<DataField> invalidFields = ((GroupRow)item.DataItem).Validity.InvalidFields;

                // Every rendered cell gets a tooltip; a cell is coloured when its column's
                // DataField equals the name of an invalid field. Columns that are neither bound
                // nor template columns are never coloured.
                foreach (GridColumn column in DLTGroupsGrid.MasterTableView.RenderColumns)
                {
                    string toolTipString = item.GetGridRowToolTip<GroupRow>(column);
                    item[column.UniqueName].ToolTip = toolTipString;
                    foreach (DataField invalidField in invalidFields)
                    {
                        if (column is GridBoundColumn || column is GridTemplateColumn)
                        {
                            if ((column is GridBoundColumn ? ((GridBoundColumn)column).DataField : ((GridTemplateColumn)column).DataField).Equals(invalidField.ToString()))
                            {
                                // The colour comes from the row's validity, so all invalid cells
                                // in a row share one colour.
                                item[column.UniqueName].Style.Add(System.Web.UI.HtmlTextWriterStyle.Color, ((GroupRow)item.DataItem).Validity.Color.Name);
                            }
                        }
                    }
                }
            }
        }

        protected void OnDLTGroupsGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            PopulateGroupsGrid();
        }

        protected void DltGeneralDetailsGridItemCreated(object sender, GridItemEventArgs e)
        {
            if (e.Item as GridDataItem != null)
            {
                e.Item.PreRender += DltGeneralDetailsGridItemPreRender;
            }
        }

        /// <summary>
        /// Set tooltip to Duplicate name exception since the string (detail) appear on the grid using html tags.
        ///  </summary>
        protected void DLTGeneralDetailsGridItemDataBound(object sender, GridItemEventArgs e)
        {
            if (e.Item as GridDataItem != null)
            {
                GridDataItem dataItem = (GridDataItem)e.Item;

                foreach (GridColumn column in DLTGeneralDetailsGrid.MasterTableView.RenderColumns)
                {
                    // Only the Details cell of resource rows gets a tooltip, with break tags
                    // removed; text "a<br />b" becomes "ab".
                    if (dataItem.DataItem is ResourceInfoItem && column.UniqueName.Equals(GENERAL_INFO_DETAILS_COLUMN))
                    {
                        dataItem[column].ToolTip = dataItem[column].Text.Replace(BREAK_LINE, string.Empty);
                    }
                }
            }
        }

        protected void DltGeneralDetailsGridItemPreRender(object sender, EventArgs e)
        {
            if (sender is GridDataItem)
            {
                GridDataItem item = sender as GridDataItem;
                string statusOk;
                string statusError;

                // Validation rows use status OK/error icons; all other rows use OK/no-data icons.
                if (item.DataItem is ValidationInfoItem)
                {
                    statusOk = string.Format(IMG_SRC_FORMAT, ConstImages.StatusOK);
                    statusError = string.Format(IMG_SRC_FORMAT, ConstImages.ERROR_IMAGE);
                }
                else
                {
                    statusOk = string.Format(IMG_SRC_FORMAT, ConstImages.OKIcon);
                    statusError = string.Format(IMG_SRC_FORMAT, ConstImages.NoData);
                }

                // A Settings cell whose text matches neither Defined value keeps its original
                // text.
                if (item[GENERAL_INFO_SETTINGS_COLUMN].Text.Equals(Defined.Defined_value.ToString()))
                {
                    item[GENERAL_INFO_SETTINGS_COLUMN].Text = statusOk;
                    return;
                }

                if (item[GENERAL_INFO_SETTINGS_COLUMN].Text.Equals(Defined.Undefined_value.ToString()))
                {
                    item[GENERAL_INFO_SETTINGS_COLUMN].Text = statusError;
                    return;
                }
            }
        }

        protected void OnDLTGeneralDetailsGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            PopulateConfigurationGrid();
        }

        protected void SLARadGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            PopulateSLAGrid();
        }

        /// <summary>
        /// Saves through the business layer with the same steps as SaveScriptDescription.
        /// </summary>
        protected void txtDescription_TextChanged(object sender, EventArgs e)
        {
            BL.Tests.ITestBL iTestBL = BL.BLRegistry.Resolve<BL.Tests.ITestBL>();
            
            Test.Description = ediDescription.Content;
            iTestBL.Update(LoadTestObject.LoadTestID, Test);
        }

        private BL.Tests.ITest Test
        {
            get
            {
                // If the lookup returns null, the next access queries again because the cache
                // stays null.
                if (_test == null)
                {
                    BL.Tests.ITestBL iTestBL = BL.BLRegistry.Resolve<BL.Tests.ITestBL>();
                    _test = iTestBL.Get(LoadTestObject.LoadTestID);
                    return _test;
                }
                return _test;
            }
        }

        /// <summary>
        /// Returns the SLA summary entry stored under the given name.
        /// </summary>
        public object GetSLASummaryInfo(string name)
        {
            return LoadTestObject.SLA.SummaryInfo[name];
        }

        protected void btnSaveDescription_OnClick(object sender, EventArgs e)
        {
            SaveScriptDescription();
        }

        private void SaveScriptDescription()
        {
            _logger.Entry("SaveScriptDescription");

            BL.Tests.ITestBL iTestBL = BL.BLRegistry.Resolve<BL.Tests.ITestBL>();
            
            Test.Description = ediDescription.Content;
            iTestBL.Update(LoadTestObject.LoadTestID, Test);

            _logger.Exit("SaveScriptDescription");
        }


        private void SetDescription()
        {
            _logger.Entry("Got to SetDescription");

            // A null description leaves the editor with its initial content.
            if (Test != null && Test.Description != null)
            {
                _logger.Info(String.Format("Test's description is: {0}",Test.Description));
                ediDescription.Content = Test.Description;
            }

            _logger.Exit("Got to SetDescription");
        }

        protected void PopulateMonitorsGrid()
        {
            RelatedMonitorsGrid.DataSource = GetRelatedMonitors();
        }

        private IEnumerable<IMonitorProfile> GetRelatedMonitors()
        {
            return TypedSession.iPCPresenter.GetMonitorProfilesPresenter().GetRelatedMonitorProfiles(Test.ID);
        }

        protected void RelatedMonitorsGrid_OnItemDataBound(object sender, GridItemEventArgs e)
        {
            if (e.Item as GridDataItem != null)
            {
                GridDataItem dataItem = (GridDataItem)e.Item;
                
                // Assumes the Id cell's first control is a hyperlink; clicking it calls
                // RelatedMonitorIdClick with the link text.
                HyperLink hyperLink = ((HyperLink)dataItem["Id"].Controls[0]);
                hyperLink.Attributes.Add("onclick", "RelatedMonitorIdClick('" + hyperLink.Text + "');");
                hyperLink.Attributes.Add("style", "cursor:pointer");

                // These tooltips repeat the cell text so long values can be read on hover.
                dataItem["Name"].ToolTip = dataItem["Name"].Text;
                dataItem["Type"].ToolTip = dataItem["Type"].Text;
                dataItem["LastModified"].ToolTip = dataItem["LastModified"].Text;
            }
        }

    }
}
