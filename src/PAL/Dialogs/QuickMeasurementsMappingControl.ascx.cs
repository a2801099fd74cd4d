/*
 * Lists production measurements in a grid and lets the user map each one to one or more load
 * measurements, creating, showing and deleting named measurement mappings through the reports
 * presenter. GetFormatedTransactions renders each measurement as "name (id1, id2)", and
 * ItemDataBound parses that text back to find an existing mapping, fill the mapping-name box and
 * check the mapped load items in the row's combo box. MapButtonClicked reads the same cells back,
 * calls CreateMapping for each row, then rebinds and sets status images from the warning and info
 * dictionaries it collected. A session flag keyed by report id records whether the legend is
 * expanded, and that flag also sets the grid page size to 10 or 15.
 */
using IXVEVO.PC.PAL.Model;
using IXVEVO.PC.PAL.PresentationModel;
using IXVEVO.PC.PAL.PresentationModel.Presenters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Serialization;
using IXVEVO.PC.Web.UI.UserSite.PCWeb;
using Telerik.Web.UI;
using HtmlControls = System.Web.UI.HtmlControls;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.PAL.PresentationModel.Tasks;
using IXVEVO.PC.PAL.PresentationModel.PresenterApi;
using IXVEVO.PC.PAL.PresentationModel.Model;


namespace IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs
{
    public partial class QuickMeasurementsMappingControl : PALUserControl
    {
        #region Constants

        /// <summary>
        /// Positions of the row cells that hold the production name text, the testing combo box,
        /// the mapping-name text box and the status image; the code always reads the control at
        /// Controls[1] of a cell, so these must match the grid markup.
        /// </summary>
        private const int PRODUCTION_NAME_CELL_INDEX = 2;
        private const int TESTING_NAME_CELL_INDEX = 3;
        private const int MAPPING_NAME_CELL_INDEX = 4;
        private const int STATUS_CELL_INDEX = 5;
        /// <summary>
        /// SetLegendRows starts its count at 1 for the header, so scrolling turns on once there are
        /// four or more report items.
        /// </summary>
        private const int NUM_OF_ROWS = 4;

        private const string INFO_IMAGE = "~/Images/SVG/Default/default_info.svg";
        /// <summary>
        /// {0} receives translated text or HTML-encoded mapping names and exception messages; the
        /// warning variant differs only in icon and red text.
        /// </summary>
        private const string MSG_INFO_FORMAT = @"<table class='InfoMessage' style='width:100%;'><tr><td width='4%'><img src='../../Images/SVG/Default/default_info.svg' /></td><td><font color='black'>{0}</font></td></tr></table>";
        private const string MSG_WARN_FORMAT = @"<table class='InfoMessage' style='width:100%;'><tr><td width='4%'><img src='../../Images/SVG/Default/default_warning.svg' /></td><td><font color='red'>{0}</font></td></tr></table>";

        #endregion

        /// <summary>
        /// Cached value for SessionKey, built on first access.
        /// </summary>
        private string _sessionKey;

        #region Event Handlers

        /// <summary>
        /// Handlers are attached in OnInit so they are in place before the grid binds later in the
        /// page lifecycle.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            GridViewControl.NeedDataSource += new Telerik.Web.UI.GridNeedDataSourceEventHandler(GridViewControl_NeedDataSource);
            GridViewControl.ItemDataBound += new GridItemEventHandler(GridViewControl_ItemDataBound);
            GridViewControl.Culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            GridViewControl.MasterTableView.TableLayout = GridTableLayout.Fixed;
        }

        /// <summary>
        /// Legend rows are added in code and are not kept across postbacks, so SetLegend rebuilds
        /// them on every request; mappings are synced with report items only on the first load.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                if (Session[SessionKey]==null)
                {
                    // Stores an explicit false so the legend starts collapsed for this report.
                    SessionLegendState = false;
                }
                //do On first load
                DataSetsPresenter.UpdateMappingsByReportItems();
            }

            //Update Groups In Report
            DataSetsPresenter.RegisterGroupsInReportItems();
            SetLegend();

            if (!IsPostBack)
            {
                // OnPreRender sets the page size again, because a legend toggle during a postback
                // changes it.
                GridViewControl.PageSize = SessionLegendState ? 10 : 15;
            }

            //insert Empty messages
            lblMessages.Text = "";
        }

       

        /// <summary>
        /// Runs after click handlers, so toolbar state, legend visibility and page size reflect any
        /// change made during this postback, such as LegendArrow_Click.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            UpdateToolBarState();

            LegendControl.Visible = SessionLegendState;
            SetLegendStatus();

            GridViewControl.PageSize = SessionLegendState ? 10 : 15;

            //SetNoReportItemsMessage
            SetNoReportItemsMessage();
        }

        #endregion


        protected void GridViewControl_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            GridViewControl.DataSource = GetFormatedTransactions(DataType.Production);
        }


        /// <summary>
        /// Example: a cell reading "Login (3, 7)" gives measName "Login" and dataSetIDs ["3", "7"];
        /// only dataset 3 is checked for an existing mapping, and if one is found its name replaces
        /// measName and the status shows OK.
        /// </summary>
        private void GridViewControl_ItemDataBound(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridDataItem)
            {
                var productionName = (e.Item as TableRow).Cells[PRODUCTION_NAME_CELL_INDEX].Text;
                // Subtracting one drops the space that GetFormatedTransactions puts before the
                // opening parenthesis.
                string measName = productionName.Substring(0, productionName.LastIndexOf('(') - 1);
                var dataSetIDs = productionName.Substring(productionName.LastIndexOf('(') + 1,
                                                           productionName.LastIndexOf(')') - productionName.LastIndexOf('(') - 1).Split(new string[] { ", " }, StringSplitOptions.None);

                int dataSetID;
                IList<string> mappedTestingItemsList = new List<string>();
                string mappingName = string.Empty;
                if (int.TryParse(dataSetIDs[0], out dataSetID))
                {
                    mappingName = IsProductionItemMapped(measName, dataSetID);
                    if (!String.IsNullOrEmpty(mappingName))
                    {
                        measName = mappingName;
                        mappedTestingItemsList = GetMappingTestingItems(mappingName);

                        SetImageState(e.Item, ConstImages.StatusOK, Translate("Mapped"));
                    }
                }

                (e.Item as TableRow).Cells[PRODUCTION_NAME_CELL_INDEX].ToolTip = productionName;
                // An unmapped "Login" row is offered the name "Login_" plus the translated word
                // Mapped; a mapped row shows its existing mapping name.
                var newMappingName = string.IsNullOrEmpty(mappingName) ? string.Format("{0}_{1}", measName, Translate("Mapped")) : mappingName;
                (((e.Item as TableRow).Cells[MAPPING_NAME_CELL_INDEX].Controls[1] as TextBox)).Text = 
                (((e.Item as TableRow).Cells[MAPPING_NAME_CELL_INDEX].Controls[1] as TextBox)).ToolTip = newMappingName;

                UpdateComboBox(e.Item, mappedTestingItemsList);
            }
        }

        /// <summary>
        /// Shows the status-cell image with the given icon and tooltip.
        /// </summary>
        private static void SetImageState(GridItem gridItem, String url, String msg)
        {
            var statusImage = (((gridItem as TableRow).Cells[STATUS_CELL_INDEX].Controls[1] as Image));
            statusImage.ImageUrl = url;
            statusImage.Visible = true;
            statusImage.ToolTip = msg;
        }

        /// <summary>
        /// Fills the combo with every published load measurement, sorted, and checks those whose
        /// name part is in mappedTestingItemsList. GetFormatedTransactions(DataType.Load) runs
        /// again for each grid row.
        /// </summary>
        private void UpdateComboBox(GridItem gridItem, IList<string> mappedTestingItemsList)
        {
            var combo = ((gridItem as TableRow).Cells[TESTING_NAME_CELL_INDEX].Controls[1] as RadComboBox);
            string text = string.Empty;
            foreach (var measurement in GetFormatedTransactions(DataType.Load).OrderBy(a => a))
            {
                var item = new RadComboBoxItem(measurement, measurement);
                combo.Items.Add(item);
                (item.Controls[1] as CheckBox).Text = measurement;

                string measName = measurement.Substring(0, measurement.LastIndexOf('(') - 1);
                if (mappedTestingItemsList.Contains(measName))
                {
                    (item.Controls[1] as CheckBox).Checked = true;
                    text = text + string.Format("{0}, ", measurement);
                }      
            }
            if (!String.IsNullOrEmpty(text))
            {
                // Removes the trailing ", ": "A (1), B (2), " becomes "A (1), B (2)".
                text = text.Substring(0, text.Length - 2);
                combo.Text = text;
                combo.ToolTip = text;
            }
        }


        /// <summary>
        /// Handles each row on the grid's current page. Rows whose combo has no items are skipped.
        /// The "(ids)" suffix is stripped from the production name and from the checked testing
        /// names, and CreateMapping fills the two dictionaries by ref, keyed by mapping name. The
        /// message shown gives warnings first and then lists both warning and info names; otherwise
        /// it shows info names, and failing that the count of mappings created.
        /// </summary>
        public void MapButtonClicked()
        {
            var warningsMsgsInMappings = new Dictionary<string, String>();
            var infoMsgsInMappings = new Dictionary<string, String>();
            
            int numberOfMappingCreated = 0;
            foreach ( var row in GridViewControl.MasterTableView.Items.Cast<GridDataItem>())
            {
                // Hides any earlier status; SetStatusImagesInGrid sets the new state at the end.
                row.Cells[STATUS_CELL_INDEX].Controls[1].Visible = false;

                RadComboBox testingNameCombobox = (row.Cells[TESTING_NAME_CELL_INDEX].Controls[1] as RadComboBox);
                if (testingNameCombobox.Items.Count > 0)
                {
                    var productionName = row.Cells[PRODUCTION_NAME_CELL_INDEX].Text;
                    var testingNamesList = GetChosenTestingNames(testingNameCombobox);
                    var mappingName = ((row.Cells[MAPPING_NAME_CELL_INDEX].Controls[1] as TextBox)).Text;

                    string productionMeasName = productionName.Substring(0, productionName.LastIndexOf('(') - 1);

                    // Distinct keeps a testing name from being passed twice.
                    IList<string> testingMeasNames = testingNamesList.Select((string testingItem) => testingItem.Substring(0, testingItem.LastIndexOf('(') - 1)).Distinct().ToList();
                    if (ReportsPresenter.CreateMapping(mappingName  , productionMeasName, testingMeasNames, ref warningsMsgsInMappings, ref infoMsgsInMappings))
                    {
                        numberOfMappingCreated++;
                    }

                }
            }

            // Only the persist and refresh steps are inside the try, and an exception message
            // replaces the summary as a warning.
            try
            {
                ReportsPresenter.UpdateMeasurementMappings();
                UpdateControl();
                if (warningsMsgsInMappings.Keys.Count > 0)
                {
                    var mappingNames = warningsMsgsInMappings.Keys.ToList();
                    mappingNames.AddRange(infoMsgsInMappings.Keys.ToList());

                    lblMessages.Text = string.Format(MSG_WARN_FORMAT, Translate("MessageWithMappingNames", System.Web.HttpUtility.HtmlEncode(string.Join(", ", mappingNames))));
                }
                else if (infoMsgsInMappings.Keys.Count > 0)
                {
                    lblMessages.Text = String.Format(MSG_INFO_FORMAT, Translate("MessageWithMappingNames", System.Web.HttpUtility.HtmlEncode(string.Join(", ", infoMsgsInMappings.Keys))));
                }
                else
                {
                    lblMessages.Text = string.Format(MSG_INFO_FORMAT, Translate("Msg_MappingsCreated", numberOfMappingCreated));
                }
             
            }
            catch (Exception exp)
            {
                lblMessages.Text = string.Format(MSG_WARN_FORMAT, System.Web.HttpUtility.HtmlEncode(exp.Message));
            }

            //set images in grid depending on mapping validations
            SetStatusImagesInGrid(warningsMsgsInMappings, infoMsgsInMappings);
        }

        /// <summary>
        /// Returns the full checkbox texts of checked items, still in "name (ids)" form.
        /// </summary>
        private static IEnumerable<string> GetChosenTestingNames(RadComboBox combo)
        {
            IList<string> testingList= new List<string>();

            foreach (var item in combo.Items)
            {
                var checkBox = (item as RadComboBoxItem).Controls[1] as CheckBox;
                if (checkBox.Checked)
                {
                    testingList.Add(checkBox.Text);
                }
            }

            return testingList;
        }

        /// <summary>
        /// Runs after the rebind, so the text boxes hold the names set by ItemDataBound. A mapping
        /// that now exists shows the info icon if it has an info message and OK otherwise. A name
        /// that was not created shows the warning icon only if a warning was recorded for it.
        /// Message values are translated as resource keys.
        /// </summary>
        private void SetStatusImagesInGrid(Dictionary<string, String> warningsMsgsInMappings, Dictionary<string, String> infoMsgsInMappings)
        {
            foreach (var item in GridViewControl.MasterTableView.Items.Cast<GridDataItem>())
            {
                string mappingName = ((item.Cells[MAPPING_NAME_CELL_INDEX].Controls[1] as TextBox)).Text;
                if (ReportsPresenter.ReportProperties.MeasurementMappings.ContainsKey(mappingName))
                {

                    string imgUrl = infoMsgsInMappings.ContainsKey(mappingName) ? INFO_IMAGE : ConstImages.StatusOK;
                    string msg = infoMsgsInMappings.ContainsKey(mappingName) ? Translate(infoMsgsInMappings[mappingName]) : Translate("Msg_MappedSuccessfully");
               
                    SetImageState(item, imgUrl, msg);
                }
                else
                {
                    if (warningsMsgsInMappings.ContainsKey(mappingName))
                    {
                        SetImageState(item, ConstImages.WARNING_IMAGE, Translate(warningsMsgsInMappings[mappingName]));
                    }
                }
            }
        }
    
        /// <summary>
        /// Each access fetches the presenter from the parent page; MyPAL is null when the parent is
        /// not a PALPageBase.
        /// </summary>
        protected IReportsPresenter ReportsPresenter { get { return MyPAL.Presenter.GetReportsPresenter(); } }
        protected IDataSetsPresenter DataSetsPresenter { get { return MyPAL.Presenter.GetDataSetsPresenter(); } }
        protected PALPageBase MyPAL { get { return ParentPage as PALPageBase; } }
        protected RadGrid GridViewControl
        {
            get
            {
                return mappingList;
            }
        }

        #region Public API

        /// <summary>
        /// Groups are registered before Rebind so that NeedDataSource and ItemDataBound see current
        /// report items.
        /// </summary>
        public void UpdateControl()
        {
            DataSetsPresenter.RegisterGroupsInReportItems();
            GridViewControl.Rebind();

            GridViewControl.DataBind();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Get list of transactions of the given type
        /// </summary>
        private IEnumerable<string> GetFormatedTransactions(DataType type)
        {
            // Maps each measurement name to the dataset ids that contain it. Only published items
            // of the requested type count, and each dataset's global traffic filter is applied.
            // Ids are not repeated, and one string is yielded per name. Example: "Login" in
            // datasets 2 and 5 yields "Login (2, 5)". The iterator is lazy, so each enumeration
            // reads the presenter again.
            Dictionary<string, IList<string>> measurments = new Dictionary<string, IList<string>>();

            foreach (var measurement in DataSetsPresenter.ReportData)
            {
                if (measurement.ContextType == type && measurement.IsPublishedState)
                {
                    var exclusions = ReportsPresenter.ReportProperties.GetGlobalTraficFilter(measurement.ID);
                    var dataSetID = measurement.ID.ToString();

                    foreach (var measName in measurement.TrafficData.GetMeasurementNames(exclusions))
                    {
                        if (!measurments.ContainsKey(measName))
                        {
                            measurments.Add(measName, new List<string>());
                        }
                        if (!measurments[measName].Contains(dataSetID))
                        {
                            measurments[measName].Add(dataSetID);
                        }
                    }
                }
            }
            foreach (var measurement in measurments)
            {
                yield return String.Format("{0} ({1})", measurement.Key, string.Join(", ", measurement.Value));
            }
        }

        /// <summary>
        /// Returns the name of the first mapping whose item for dataset dsID has this name, or an
        /// empty string if none does.
        /// </summary>
        private string IsProductionItemMapped(string productionItem, int dsID)
        {
            foreach (var mapping in ReportsPresenter.ReportProperties.MeasurementMappings.Values)
            {
                if (mapping.MappingItems.ContainsKey(dsID) && (mapping.MappingItems[dsID].MappingItemName == productionItem))
                {
                    return mapping.Name;                     
                }
            }
            return "";
        }
        /// <summary>
        /// Collects the item names of the mapping's load-type items; an unknown mapping name gives
        /// an empty list.
        /// </summary>
        private IList<string> GetMappingTestingItems(string mappingName)
        {           
            IList<string> mappedTestingItems = new List<string>();

            if (ReportsPresenter.ReportProperties.MeasurementMappings.ContainsKey(mappingName))
            {
                foreach (var mappingItem in ReportsPresenter.ReportProperties.MeasurementMappings[mappingName].MappingItems.Values)
                {
                    if (mappingItem.ReportItemType == DataType.Load.ToString())
                    {
                        mappedTestingItems.Add(mappingItem.MappingItemName);
                    }
                }
            }
           
            return mappedTestingItems;
        }

        /// <summary>
        /// With no report data, the grid and legend are hidden and the error table is shown.
        /// Otherwise the grid, legend and error table are reset only when the grid is not already
        /// set to "block".
        /// </summary>
        protected void SetNoReportItemsMessage()
        {
            if (null == DataSetsPresenter.ReportData  || DataSetsPresenter.ReportData.Count == 0)
            {
                mappingList.Style.Add("display", "none");
                LegendTable.Style.Add("display", "none");

                tblErr.Style.Add("display", "block");
                tblErr.Height = "550px";
                lblErr.Text = String.Format(Translate("NoData"), mappingList.ToString().ToLower());
            }
            else
            {
                if (mappingList.Style["display"] != "block")
                {
                    mappingList.Style.Add("display", "block");
                    LegendTable.Style.Add("display", "block");
                    tblErr.Style.Add("display", "none");
                }
            }
        }
        #endregion

        #region Legend

        /// <summary>
        /// Clears the rows before rebuilding them, so they are not added twice.
        /// </summary>
        protected void SetLegend()
        {
            LegendControl.Rows.Clear();

            SetLegendHeader();
            SetLegendRows();
        }


        /// <summary>
        /// Column widths of 20/40/40 percent match those used by AddRow.
        /// </summary>
        protected virtual void SetLegendHeader()
        {
            TableRow r = new TableRow
            {
                ID = "legendHeader"
            };

            AddTd(r, 20, Translate("Id"));
            AddTd(r, 40, Translate("Name"));
            AddTd(r, 40, Translate("Type"));

            LegendControl.Rows.Add(r);
        }

        /// <summary>
        /// The text is placed inside a span without HTML encoding.
        /// </summary>
        protected static void AddTd(TableRow tr, int width, string text)
        {
            TableCell cell = new TableCell()
            {
                Width = Unit.Percentage(width)
            };

            cell.Controls.Add(new System.Web.UI.LiteralControl(String.Format(@"<span>{0}</span>", text)));
            tr.Cells.Add(cell);
        }

        protected virtual void SetLegendRows()
        {
            int numOfRows = 1;
            foreach (IXVEVO.PC.PAL.PresentationModel.Model.ReportItemAdapter t in DataSetsPresenter.ReportData)
            {
                AddRow(t.ID, t.ContextName, t.ContextType.ToString());
                numOfRows++;
            }

            // Example: four items give numOfRows 5 > 4, so the style is set. The style check stops
            // the panel being updated again once scrolling is on.
            if (numOfRows > NUM_OF_ROWS && LegendDivControl.Style["overflow-y"] != "scroll")
            {
                LegendDivControl.Style.Add("overflow-y", "scroll");
                LegendDivControl.DataBind();
                LegendUpdatePanel.Update();
            }
        }

        protected void AddRow(Int32 Id, String name, String type)
        {
            TableRow r = new TableRow { Height = Unit.Pixel(20) };

            // The header is row 0, so the first data row sees Count 1 and gets ListRowStyle, and
            // the next one gets the alternating style.
            r.CssClass = (LegendControl.Rows.Count % 2 == 0) ? "ListAlternatingRowStyle" : "ListRowStyle";

            TableCell c = new TableCell
            {
                Text = Id.ToString(),
                Width = Unit.Percentage(20)
            };
            r.Cells.Add(c);
            c = new TableCell
            {
                Text = name,
                ToolTip = name,
                Width = Unit.Percentage(40)
            };
            r.Cells.Add(c);
            c = new TableCell
            {
                Text = type,
                Width = Unit.Percentage(40)
            };
            r.Cells.Add(c);



            LegendControl.Rows.Add(r);
        }

        /// <summary>
        /// Sets the collapsed look first, then replaces it when the session flag says expanded.
        /// </summary>
        protected virtual void SetLegendStatus()
        {
            LegendArrowControl.ImageUrl = "~/Images/expand_legend.gif";
            LegendTitleControl.Text = Translate("ShowLegend");
            LegendRowControl.Style.Add("display", "none");

            if (SessionLegendState)
            {
                LegendArrowControl.ImageUrl = "~/Images/collapse_legend.gif";
                LegendTitleControl.Text = Translate("HideLegend");
                LegendRowControl.Style.Add("display", "");
            }
        }

        /// <summary>
        /// Only flips the flag; OnPreRender applies it, and updating the panel sends the change
        /// back in the partial postback.
        /// </summary>
        protected void LegendArrow_Click(object sender, ImageClickEventArgs e)
        {
            SessionLegendState = !SessionLegendState;
            RefreshUpdatePanel.Update();
        }

        #endregion

        #region Protected Properties

        protected Table LegendControl { get { return Legend; } }

        protected HtmlControls.HtmlGenericControl LegendDivControl { get { return LegendDiv; } }

        protected UpdatePanel LegendUpdatePanel { get { return panelLegend; } }

        protected UpdatePanel RefreshUpdatePanel { get { return panelRefresh; } }

        protected ImageButton LegendArrowControl { get { return imgLegendArrow; } }

        protected Label LegendTitleControl { get { return lblLegendTitle; } }

        protected HtmlControls.HtmlTableRow LegendRowControl { get { return LegendRow; } }

        /// <summary>
        /// Built from the report id, e.g. "MAPPING_42_LEGEND_STATE", so each report keeps its own
        /// legend state.
        /// </summary>
        protected string SessionKey
        {
            get
            {
                if (string.IsNullOrEmpty(_sessionKey)) 
                    _sessionKey = string.Format("MAPPING_{0}_LEGEND_STATE",MyPAL.Presenter.ReportId);
                
                return _sessionKey;
            }
        }

        protected bool SessionLegendState
        {
            get
            {
                // The flag is stored as the string "True" or "False"; a missing value reads as
                // false.
                return Session[SessionKey] != null && Boolean.Parse(Session[SessionKey].ToString());
            }
            set
            {
                Session[SessionKey] = value.ToString();
            }
        }


        #endregion
        #region mappings toolbar

        /// <summary>
        /// Toolbar buttons are found by position, import at index 0 and delete at index 1, so their
        /// markup order must not change.
        /// </summary>
        private RadToolBarButton ImportPALMappingToolBar
        {
            get
            {
                return toolbar.Items[0] as RadToolBarButton;
            }
        }

        private RadToolBarButton DeletePALMappingToolBar
        {
            get
            {
                return toolbar.Items[1] as RadToolBarButton;
            }
        }

        /// <summary>
        /// Delete is enabled only when a selected row's mapping name exists in the report. Without
        /// edit permission both buttons are disabled and get the not-authorized tooltip.
        /// </summary>
        private void UpdateToolBarState()
        {

            bool authorized = MyPAL.Presenter.GetDashboardPresenter().Permissions.IsAllowEdit;

            // Reset buttons status
            var buttonDeleteMeasureMappingEnabled = (!String.IsNullOrEmpty(PALMapingName) && ReportsPresenter.ReportProperties.MeasurementMappings.Keys.Contains(PALMapingName));
            SetImage(ImportPALMappingToolBar, ConstImages.Collate);
            SetImage(DeletePALMappingToolBar, ConstImages.Delete);
            ImportPALMappingToolBar.CommandArgument = MyPAL.Presenter.ReportId.ToString();
            ImportPALMappingToolBar.ToolTip = Translate("ToolbarImportTooltip");
            DeletePALMappingToolBar.ToolTip = Translate("ToolbarDeleteMapping");
            DeletePALMappingToolBar.Enabled = buttonDeleteMeasureMappingEnabled;

            if (!authorized)
            {
                DeletePALMappingToolBar.Enabled = ImportPALMappingToolBar.Enabled = false;
                DeletePALMappingToolBar.ToolTip = ImportPALMappingToolBar.ToolTip = Resources.NotAuthorizedToPerform;
            }
        }
        /// <summary>
        /// get name of measuremnet mapping in selected row in grid
        /// </summary>
        protected string PALMapingName
        {
            get
            {
                // Only the first selected row is used.
                if (GridViewControl.SelectedItems.Count > 0)
                {
                    return ((GridViewControl.SelectedItems[0] as GridDataItem).Cells[MAPPING_NAME_CELL_INDEX].Controls[1] as TextBox).Text;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Import only reports counts placed in the hidden fields and rebinds, and does so only
        /// when neither field holds "-1". Delete removes the selected row's mapping if it exists.
        /// </summary>
        protected void OnMappingToolbarButtonClick(object sender, RadToolBarEventArgs e)
        {
            string action = (e.Item as RadToolBarButton).CommandName;
            switch (action)
            {
 
                case "Import": if (!hidNumberOfImportedMappings.Value.Equals("-1") & !hidNumberOfImportedGroups.Value.Equals("-1"))
                                {
                                    lblMessages.Text = string.Format(MSG_INFO_FORMAT, Translate("Msg_MappingsImported", System.Web.HttpUtility.HtmlEncode(hidNumberOfImportedMappings.Value), System.Web.HttpUtility.HtmlEncode(hidNumberOfImportedGroups.Value)));
                                    UpdateControl();
                                }
                                break;
                case "Delete":
                                var mappingId = PALMapingName;
                                if (!String.IsNullOrEmpty(mappingId))
                                {
                                    //Delete Measurements Mapping
                                    if (ReportsPresenter.ReportProperties.MeasurementMappings.Keys.Contains(mappingId))
                                    {
                                        ReportsPresenter.DeleteMeasurementMappings(mappingId);
                                        // Rebind runs NeedDataSource and ItemDataBound again, so
                                        // the row goes back to a suggested name with no mapped
                                        // status.
                                        GridViewControl.Rebind();
                                        lblMessages.Text = string.Format(MSG_INFO_FORMAT, Translate("Msg_DeletedSuccessfully", System.Web.HttpUtility.HtmlEncode(mappingId)));
                                    }
                                }
                                break;
            }
        }
        #endregion
    }
}
