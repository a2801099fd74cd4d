/*
 * Code-behind for a page where the user picks which mappings and transactions a report or
 * dashboard web part shows. The "Global" request parameter selects one of two modes. Global mode
 * edits the report-wide selection and per-report-item filter percentages. The other mode also
 * edits the active web part's measurement types and aggregates through a tree. Grid rows are built
 * from the report's mappings and transactions, and ticks made on any grid page are kept in a
 * session dictionary keyed by HTML-encoded name. That dictionary is refreshed on page change and
 * on Apply, and reset by Back To Filter. Apply turns it into a MeasurmentsSelection and saves it
 * either into the web part's group definitions or into the report properties.
 */
using System; 
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IXVEVO.LT.Logger;
using IXVEVO.PC.PAL.Model;
using IXVEVO.PC.PAL.PresentationModel;
using IXVEVO.PC.PAL.PresentationModel.Layout;
using IXVEVO.PC.PAL.PresentationModel.Model;
using IXVEVO.PC.PAL.PresentationModel.Model.Definition;
using IXVEVO.PC.Web.Presentation.Layout;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using Telerik.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web;
using MappingType = IXVEVO.PC.PAL.PresentationModel.Model.MappingType;


namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    /// <summary>
    /// The page "Edit measurement filters"
    /// </summary>
    public partial class SelectMeasurements : PALPersistPageBase
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(SelectMeasurements));

        /// <summary>
        /// Marks each grid row by its source: Mapped rows come from AllMappings and NotMapped rows
        /// from AllTransactions. ApplyClicked passes the flag as the first argument of
        /// MeasurmentsSelection.Add.
        /// </summary>
        private enum IsMapped { NotMapped, Mapped };
        /// <summary>
        /// These names serve both as DataTable column names and as the names the grid is read by
        /// (GetColumnSafe, the item indexer, DataKeyValues), so they have to stay in step.
        /// </summary>
        private const string CHECKED = "Checked";
        private const string MAPPING_TYPE_ENUM = "MappingTypeE";
        private const string MAPPING_TYPE = "MappingType";
        private const string NAME = "Name";
        /// <summary>
        /// Cell positions in reportItemsGrid rows: the ID cell holds an integer text, and the
        /// filtering cell holds a RadNumericTextBox at Controls[1].
        /// </summary>
        private const int ID_CELL_INDEX = 2;
        private const int FILTERING_CELL_INDEX = 4;
        private PAlReport report;

        /// <summary>
        /// Page load
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            _logger.Entry("Page_Load");
            SetLastFocus();

            // Rebuilt on every request, before the tree and the data table (built later via
            // NeedDataSource) read from it.
            report = new PAlReport(ReportProperties, Presenter.GetDataSetsPresenter().ReportData);

            PageHeaderManager.RegisterJavascriptInclude(this, "SelectMeasurements.js", ResolveUrl("~/PAL/SelectMeasurements.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));

            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadListBox));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTabStrip));

            // The tree is filled only on the first load; ApplyClicked reads the same nodes and
            // their check states back on postback.
            if (!IsPostBack && !IsGlobal)
            {
                PopulateTreeWithList(); //. only in non global filter
            }

            if (!IsPostBack)
            {
                // A fresh dictionary on first load keeps ticks from an earlier visit in the
                // session from carrying over. It must exist before CreateDataRow runs, because
                // that method calls ContainsKey on it.
                SelectedItems = new Dictionary<string, Tuple<bool, bool>>();
                // Tab and view indexes are inverted: global mode shows tab 0 with view 1,
                // otherwise tab 1 with view 0.
                RadTabStrip1.SelectedIndex = IsGlobal ? 0 : 1;
                RadMultiPage1.SelectedIndex = IsGlobal ? 1 : 0;
            }
           
            // Only disables the button; ApplyClicked repeats the permission check on the server.
            if (!Presenter.GetDashboardPresenter().Permissions.IsAllowEdit) // no permission to edit - disable apply button
            {
                btnApply.Enabled = false;
                btnApply.ToolTip = Resources.NotAuthorizedError;
            }

            reportItemsGrid.Visible = IsGlobal;
            messageLabel2.Visible = IsGlobal;
            measurmentTypes.Visible = !IsGlobal;
            btnBackToFilter.Visible = !IsGlobal;
            RadTabStrip1.Visible = IsGlobal;
            btnHelp.Topic = IsGlobal ? "80021" : "80027";
            Title = IsGlobal ? Translate("GlobalFilterTitle") : Translate("SelectMeasurmentsTitle");

            GridViewControl.PageSize = GetPageSize();
            GridViewControl.PagerStyle.Mode = GridPagerMode.NextPrevAndNumeric;
            // Handlers attached in code are not kept between requests, so this line runs on every
            // load.
            GridViewControl.PageIndexChanged += GridViewControl_PageIndexChanged;
            GridViewControl.Height = IsGlobal ? 490 : 530;

            _logger.Exit("Page_Load");
        }


        /// <summary>
        /// Reads the stored page size for this aspect key. If the value is missing or not a number
        /// (for example "abc"), it falls back to 30.
        /// </summary>
        private int GetPageSize()
        {
            int pageSize;
            if (!int.TryParse(UserSettings.GetAspectValue(PALAspect, AspectKey + "pageSize"), out pageSize))
            {
                pageSize = 30;
            }

            return pageSize;
        }

        /// <summary>
        /// Item1 is whether the row is ticked and Item2 is whether it came from the mappings list.
        /// Keys are HTML-encoded names, the same text that is placed in the grid rows.
        /// </summary>
        private Dictionary<string, Tuple<bool, bool>> SelectedItems // name, IsSelected, IsMapped 
        {
            get { return Session["selectedItems"] as Dictionary<string, Tuple<bool, bool>>; }
            set { Session["selectedItems"] = value; }
        } 

        private void GridViewControl_PageIndexChanged(object sender, GridPageChangedEventArgs e)
        {
            UpdatedSelectedItemsInSession();
        }

        /// <summary>
        /// Only rows on the current grid page are rewritten, and entries for other pages keep their
        /// last value. SelectedIndexes are string indexes within the page; for example {"0","2"} on
        /// a three-row page stores true, false, true.
        /// </summary>
        private void UpdatedSelectedItemsInSession()
        {
            var selectedIdx = new HashSet<int>();
            for (var x = 0; x < GridViewControl.SelectedIndexes.Count; x++)
            {
                var parsedIndex = int.Parse(GridViewControl.SelectedIndexes[x]);
                selectedIdx.Add(parsedIndex);
            }

            for (var i = 0; i < GridViewControl.Items.Count; i++)
            {
                string name = ((GridEditableItem)GridViewControl.Items[i])[NAME].Text;
                // The mapped flag comes from the data key rather than the visible column, because
                // the visible column holds translated text.
                bool isMapped = (IsMapped)GridViewControl.MasterTableView.DataKeyValues[i][MAPPING_TYPE_ENUM] == IsMapped.Mapped;
                SelectedItems[name] = new Tuple<bool, bool>(selectedIdx.Contains(i), isMapped);
            }
        }

        private bool IsGlobal
        {
            // Any value of the parameter, even an empty one, turns global mode on.
            get { return Request["Global"] != null; }
        }

        /// <summary>
        /// Reselect the filter type combo before prerender.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ComboPreRender(object sender, EventArgs e)
        {   
            var combo = sender as RadComboBox;
            // Puts back the value saved by MappingTypeFilterChanged; before any filter change this
            // is null.
            combo.SelectedValue = this.ViewState["ComboSelectedValue"] as string;
        }

        /// <summary>
        /// Handle the filter type combo change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected void MappingTypeFilterChanged(object sender, RadComboBoxSelectedIndexChangedEventArgs args)
        {
            this.ViewState["ComboSelectedValue"] = args.Value;
            // The filter compares against the MAPPING_TYPE column, which holds Translate("Mapped")
            // or Translate("NotMapped"). The combo value therefore has to match that translated
            // text.
            GridViewControl.MasterTableView.GetColumnSafe(MAPPING_TYPE).CurrentFilterValue = args.Value;
            var combo = sender as RadComboBox;
            ((GridFilteringItem)combo.NamingContainer).FireCommandEvent("Filter", new Pair("EqualTo", MAPPING_TYPE));
        }

        /// <summary>
        /// Builds one root node per measurement type with a child per aggregate. A root is checked
        /// when the web part has any aggregate for that type, and each child is checked when the
        /// web part has that aggregate.
        /// </summary>
        private void PopulateTreeWithList()
        {
            IEnumerable<string> types;
            if (!IsMonitors)
            {
                types = GetMeasurementTypes();
            }
            else
            {
                IEnumerable<string> localGetMonitoringMeasurementsTypes = report.GetMonitoringMeasurementsTypes();
                types = localGetMonitoringMeasurementsTypes;
            }

            foreach (var measurementType in types)
            {
                var selectedAggregates = ActiveWebPart.GetMeasurementAgregates(measurementType);
                var rootNode = new RadTreeNode(measurementType)
                {
                    Value = measurementType,
                    Checked = selectedAggregates.Any(),
                    Expanded = true
                };

                dataTypes.Nodes.Add(rootNode);
                // This fixed set of four aggregates applies to monitors; traffic types replace it
                // with the report's own aggregates for the type.
                HashSet<MeasurementValueType> measurementValueTypes = new HashSet<MeasurementValueType>() { MeasurementValueType.Max, MeasurementValueType.Average, MeasurementValueType.WSB, MeasurementValueType.Sum };
                if (!IsMonitors)
                {
                    measurementValueTypes = report.GetTrafficMeasurementAggregates(measurementType);
                }

                foreach (var aggregate in measurementValueTypes)
                {
                    var subNode = new RadTreeNode
                    {
                        Text = Translate(aggregate.ToString()),
                        Value = aggregate.ToString(),
                        Checked = selectedAggregates.Contains(aggregate)
                    };
                    rootNode.Nodes.Add(subNode);
                }
            }
        }

        private IEnumerable<string> GetMeasurementTypes()
        {
            var excludeMeasurementTypes = new List<string>();
            var palHelper = new PALHelper();

            // Exclusions apply only when "mode" parses as an ItemTypeID; the lookup then uses the
            // raw mode string as the key.
            if (ViewType != null)
            {
                excludeMeasurementTypes = palHelper.PALItems[Request["mode"]].ExcludeGroupTypes;
            }

            return report.GetTrafficMeasurementsTypes().Except(excludeMeasurementTypes);
        }

        /// <summary>
        /// Fill rad grid with DataTable.
        /// DataTable rows represent the  available MappingType or transaction.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        protected void GridViewControl_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            _logger.Entry("GridViewControl_NeedDataSource");
            // The table is rebuilt each time the grid asks for data, and CreateDataRow overlays
            // the session ticks onto it.
            GridViewControl.DataSource = CreateDataTable();
            _logger.Exit("GridViewControl_NeedDataSource");
        }

        /// <summary>
        /// Create rad grid custom page.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void GridViewControl_ItemCreated(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridPagerItem)
            {
                var pager = e.Item as GridPagerItem;
                // Page_Load always sets this mode, so the custom pager is built on every request.
                if (GridViewControl.PagerStyle.Mode == GridPagerMode.NextPrevAndNumeric)
                {
                    var pageSize = GetPageSize();
                    GridPagerHelper.CreateCustomPager(false, pageSize, GridViewControl, pager, "NumericPagerPlaceHolder");
                }
            }
        }

        /// <summary>
        /// Iterage over rows and select those ,that previously been selected.
        /// </summary>
        protected void GridViewControl_ItemDataBound(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridDataItem)
            {
                // CHECKED already holds the session value for names seen before, so ticks survive
                // paging and rebinds.
                e.Item.Selected = (bool)((DataRowView)e.Item.DataItem).Row[CHECKED];
            }
        }

        /// <summary>
        /// Create rows for mappings and for transactions
        /// </summary>
        private DataTable CreateDataTable()
        {
            _logger.Entry("CreateDataTable");
            // Monitors read Server mappings; every other view, including one with no mode, reads
            // Load mappings.
            var mappingType = IsMonitors ? MappingType.Server : MappingType.Load;
            DataTable dt = new DataTable();

            dt.Columns.Add(MAPPING_TYPE);
            dt.Columns.Add(NAME);
            dt.Columns.Add(CHECKED, typeof (bool));
            dt.Columns.Add(MAPPING_TYPE_ENUM, typeof (IsMapped));

            // A report without a stored selection behaves as an empty one, so only selectAll or
            // the web part's lists can tick rows.
            MeasurmentsSelection measurmentsSelection = ReportProperties.MeasurmentsSelection ?? new MeasurmentsSelection();
            var mappings = measurmentsSelection.MappingsNames;
            var selectAll = measurmentsSelection.SelectAll;
            var transactions = measurmentsSelection.TransactionsNames;
            if (!IsGlobal)   //. take selection from active tab
            {
                mappings = ActiveWebPart.SelectedMappings;
                // The web part's SelectAll value is written into the local object and read again
                // into selectAll, so it decides the rows built here.
                measurmentsSelection.SelectAll = ActiveWebPart.SelectAll;
                selectAll = measurmentsSelection.SelectAll;
                transactions = ActiveWebPart.SelectedTransactions;
            }
            // Mapping rows are added first, then transaction rows. A row starts ticked when
            // selectAll is set or its name is in the matching list.
            foreach (var item in report.AllMappings(mappingType))
            {
                CreateDataRow(dt, item, selectAll || mappings.Contains(item), IsMapped.Mapped);
            }

            foreach (var item in report.AllTransactions(mappingType))
            {
                CreateDataRow(dt, item, selectAll || transactions.Contains(item), IsMapped.NotMapped);
            }

            return dt;
        }

        /// <summary>
        /// The first time a name appears, its initial tick is stored in the session; afterwards the
        /// session value overrides isChecked. A name present as both a mapping and a transaction
        /// shares one entry, and the first entry's mapped flag is kept. For example, "a&lt;b" is
        /// stored as "a&amp;lt;b", and ApplyClicked decodes it back.
        /// </summary>
        private void CreateDataRow(DataTable dt, string name, bool isChecked, IsMapped mappedEnum)
        {
            DataRow dr = dt.NewRow();
            dr[NAME] = HttpUtility.HtmlEncode(name);
            dr[MAPPING_TYPE] = Translate(mappedEnum.ToString());
            dr[MAPPING_TYPE_ENUM] = mappedEnum;
            dr[CHECKED] = isChecked;
            dt.Rows.Add(dr);
            if (!SelectedItems.ContainsKey(dr[NAME].ToString()))
            {
                SelectedItems.Add(dr[NAME].ToString(), new Tuple<bool, bool>(isChecked, mappedEnum == IsMapped.Mapped));
            }
            else
            {
                dr[CHECKED] = SelectedItems[dr[NAME].ToString()].Item1;
            }
        }

        private WebPartElement ActiveWebPart
        {
            // Looked up by the "wId" query value on every access rather than cached.
            get { return Presenter.GetDashboardPresenter().ActiveTab.GetWebPartByID(Request.QueryString["wId"]); }
        }

        /// <summary>
        /// Handle page size change.
        /// </summary>
        protected void btnPageSizeChange_Click(object sender, EventArgs e)
        {
            if (Request.Form["hidSize"] != null)
            {
                var hidSize = Request.Form["hidSize"];
                // The raw form value is stored even if it is not a number. This request then uses
                // 10, while later loads fall back to 30 through GetPageSize.
                UserSettings.SetAspectValue(PALAspect, AspectKey + "pageSize", hidSize);
                int pageSize;
                if (!int.TryParse(hidSize, out pageSize))
                {
                    pageSize = 10;
                }

                GridViewControl.PageSize = pageSize;
                GridViewControl.Rebind();
            }
        }

        /// <summary>
        /// Handle Apply click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected void ApplyClicked(object sender, EventArgs args)
        {
            _logger.Entry("applyClicked");
            if (!Presenter.GetDashboardPresenter().Permissions.IsAllowEdit)
            {
                _logger.Exit("applyClicked");
                return;
            }

            // Captures ticks on the visible page first; otherwise changes made on the last shown
            // page would be lost.
            UpdatedSelectedItemsInSession();

            var measurmentsSelection = new MeasurmentsSelection();
            // SelectAll is true when every session entry is ticked (5 of 5 gives true, 4 of 5
            // false), and also when the dictionary is empty.
            measurmentsSelection.SelectAll = SelectedItems.Count == SelectedItems.Count(a => a.Value.Item1);
            foreach (var item in SelectedItems.Where(a => a.Value.Item1))
            {
                measurmentsSelection.Add(item.Value.Item2, HttpUtility.HtmlDecode(item.Key));
            }

            if (!IsGlobal)
            {
                foreach (RadTreeNode node in dataTypes.Nodes) 
                {
                    // Every root node updates the web part. The measurement selection is attached
                    // only to groups with at least one checked aggregate.
                    GroupDefinition groupDef = CreateGroupDefinition(node);

                    if (groupDef.MsrValueTypes.Count > 0)
                    {
                        groupDef.SetMeasurmentSelection(measurmentsSelection);
                    }
                    
                    ActiveWebPart.UpdateGroupDefenition(groupDef);
                }
                Presenter.SaveActiveTab();
            }
            else
            {
                
                foreach (GridDataItem item in reportItemsGrid.Items)
                {
                    // The box shows the stored fraction times 100, so an entry of 25 is saved as
                    // 0.25. Rows whose id attribute does not parse, or whose box is empty, are
                    // left unchanged.
                    var numeric = item.Cells[FILTERING_CELL_INDEX].Controls[1] as RadNumericTextBox;
                    int id;
                    if (int.TryParse(numeric.Attributes["reportItemId"], out id) && numeric.Value.HasValue)
                    {
                        ReportProperties.SetGlobalTraficFilter(id, numeric.Value.Value/100);
                    }
                }

                // The selection is stored and saved with the report properties before it is pushed
                // to the presenter.
                ReportProperties.MeasurmentsSelection = measurmentsSelection;
                Presenter.SaveReportProperties();
                Presenter.UpdateSelectedMeasurements(measurmentsSelection, IsMonitors);
            }

            GridViewControl.Rebind();
            // The client script clears the change flag and refreshes the window that opened this
            // dialog.
            ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "UpdateChangeWasMade(0);GetRadWindow().BrowserWindow.Refresh();window.focus();", true);
            _logger.Exit("applyClicked");
        }

        private GroupDefinition CreateGroupDefinition(RadTreeNode node)
        {
            _logger.Entry("CreateGroupDefinition");
            var group = new GroupDefinition();
            group.GroupType = node.Value;
            group.MsrValueTypes = new List<MeasurementValueType>();
            // The aggregate kind for the group is taken from the report's existing settings for
            // this measurement type.
            group.GroupValueType = ReportProperties.MeasurementsGroupsSettings[group.GroupType].GroupValueType;
            for (var x = 0; x < node.Nodes.Count; x++)
            {
                var subNode = node.Nodes[x];
                if (subNode.Checked)
                {
                    // Child node values are the enum names written by PopulateTreeWithList, so
                    // this parse round-trips them.
                    group.MsrValueTypes.Add((MeasurementValueType)Enum.Parse(typeof(MeasurementValueType), subNode.Value));
                }
            }

            _logger.Exit("CreateGroupDefinition");
            return group;
        }

        protected void BackToFilter(object sender, EventArgs e)
        {
            // Pushes the stored report-level selection (or an empty one), then drops the session
            // ticks so the rebind rebuilds rows from stored data.
            Presenter.UpdateSelectedMeasurements(ReportProperties.MeasurmentsSelection ?? new MeasurmentsSelection(), IsMonitors);
            SelectedItems = new Dictionary<string, Tuple<bool, bool>>(); // Reset SelectedItems
            GridViewControl.Rebind();
            ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "UpdateChangeWasMade(0);GetRadWindow().BrowserWindow.Refresh();window.focus();", true);
        }

        private bool IsMonitors
        {
            get { return ViewType == ItemTypeID.LTGraph; }
        }

        private ItemTypeID? ViewType
        {
            get
            {
                ItemTypeID result;
                // Enum.TryParse also accepts numeric strings; a missing or unknown mode yields
                // null, which makes IsMonitors false.
                if (Enum.TryParse<ItemTypeID>(Request["mode"], out result))
                    return result;

                return null;
            }
        }

        protected RadGrid GridViewControl
        {
            get { return Msrs; }
        }

        protected ReportProperties ReportProperties
        {
            get { return Presenter.GetReportsPresenter().ReportProperties; }
        }

        protected void reportItemsGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            // Only report items in the published state get a filter row.
            reportItemsGrid.DataSource = Presenter.GetDataSetsPresenter().ReportData.Where(a => a.IsPublishedState);
        }

        protected void reportItemsGrid_ItemDataBound(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridDataItem)
            {
                // The ID is parsed before the "base" label is appended, so the label never affects
                // the parsed value or the reportItemId attribute.
                var reportItem = int.Parse(e.Item.Cells[ID_CELL_INDEX].Text);
                if (ReportProperties.BaselineId == reportItem)
                {
                    var cell = e.Item.Cells[ID_CELL_INDEX];
                    cell.Text = cell.Text + " " + Translate("base");
                }
                var numeric = e.Item.Cells[FILTERING_CELL_INDEX].Controls[1] as RadNumericTextBox;
                numeric.Text = (ReportProperties.GetGlobalTraficFilter(reportItem).Item1*100).ToString();
                // ApplyClicked reads this attribute to know which report item a box belongs to.
                numeric.Attributes["reportItemId"] = reportItem.ToString();
            }
        }

        public override HiddenField SelectedTabIndexControl
        {
            get { return null; }
        }
    }
}
