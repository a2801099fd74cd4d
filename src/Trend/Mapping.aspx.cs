/*
 * Runs the trend-report page for listing, creating, editing and deleting measurement mappings of
 * the current ReportObject. The pieces work together as follows: a RadGrid shows the mappings, and
 * the selected id is kept in Session so it survives postbacks. Selecting a row calls
 * LoadMappingInfo, which fills the edit fields and writes a JavaScript block into hidJsonCode
 * describing the available measurements (GROUPS) and the mapping's current entries
 * (MAPPED_MEASUREMENTS). OnPreRender emits the shared GROUPS_NAMES and RUNS tables that this
 * script relies on. Saving reads the client-edited mapping back from HidMappingData and persists
 * it through ReportsManager.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using IXVEVO.PC.Trending.Business;
using IXVEVO.PC.Trending.Business.MeasurementManagement;
using IXVEVO.PC.Trending.Business.ReportManagement;
using IXVEVO.PC.Trending.Business.RunDataManagement;
using IXVEVO.PC.Trending.Presentation;
using IXVEVO.PC.Trending.Presentation.View;
using IXVEVO.PC.Web.Presentation.Permissions;
using Telerik.Web.UI;
using System.Data;
using IXVEVO.LT.Logger;
using System.Collections.Generic;

namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public class Mapping : TrendingBase
    {
        #region Members

        /// <summary>
        /// Resource key, not display text; LoadMappingInfo looks it up with GetLocalResourceObject
        /// to set the tooltips on the save and reset buttons when the user may not edit.
        /// </summary>
        public readonly string TOOLTIP_NOT_AUTHORIZED = "NotAuthorizedToPerform";

        protected ObjectDataSource rms;
        protected HiddenField AddNewDummyControl;
        protected ModalPopupExtender MPEAddNew;
        protected Panel PanelAddNewControl;
        protected Label lblCreateTitle;
        protected UpdatePanel UpdatePanelAddNewControl;
        protected TextBox txtMappingName;
        protected TextBox txtMappingDescription;
        protected RadComboBox listMappingDataType;
        protected Label txtMessages;
        protected RequiredFieldValidator VRFMapName;
        protected RegularExpressionValidator VRFMapName2;
        protected Button btnAdd;
        protected Button btnClear;
        protected Button btnCancel;
        protected ImageButton btnRefresh;
        protected UpdatePanel UpdatePaneToolBar;
        protected RadToolBar toolbar;
        protected RadToolBarButton btnCreateNew;
        protected RadToolBarButton btnDuplicate;
        protected RadToolBarButton btnDelete;
        protected RadToolBarButton btnRefreshMapping;
        protected UpdatePanel UpdatePanelGrid;
        protected RadGrid list;
        protected HiddenField hidJsonCode;
        protected UpdatePanel UpdatePanelTrendInfo;
        protected Label lblTrendReportInformationTitle;
        protected Label lblTrendName;
        protected TextBox txtName;
        protected Label lblTextDescription;
        protected TextBox txtDescription;
        protected FilteredTextBoxExtender filterName;
        protected FilteredTextBoxExtender filterDescription;
        protected Label lblDataType;
        protected RadComboBox listDataType;
        protected Label lblDetails;
        protected Button btnSaveChanges;
        protected Button btnResetChanges;
        protected Button btnClose;
        protected HiddenField HidTrendRunId;
        protected HiddenField HidIsChangeWasMade;
        protected HiddenField HidMappingData;
        protected HiddenField HidClientWidth;
        protected HiddenField HidClientHeigth;
        protected RadWindowManager RadWindowManager1;

        /// <summary>
        /// Zero-based index of the grid cell that holds the mapping ID. Both GetSelectedMapping and
        /// UpdateGridSelection parse this cell's text, so reordering the grid's columns requires
        /// changing this value.
        /// </summary>
        private const int ID_CELL_INDEX = 2;

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(Mapping));

        /// <summary>
        /// Per-request cache of the selected mapping; the SelectedMapping getter refreshes it
        /// whenever its ID no longer matches SelectedMappingId.
        /// </summary>
        private MeasurementMapping _selectedMapping;
        /// <summary>
        /// Null until it is read from Session or assigned during this request; the page object is
        /// recreated on each request, so Session is what carries the value between postbacks.
        /// </summary>
        private int? _selectedMappingId;

        /// <summary>
        /// Built on first access in each request and reused for the rest of that request.
        /// </summary>
        private string _measurementsDataJSON;
        /// <summary>
        /// Null means the permission has not been checked yet in this request.
        /// </summary>
        private bool? _isAllowEdit;

        #endregion

        #region Page & UI Events Handling

        /// <summary>
        /// Event handlers are wired here, before postback events are raised, so grid selection and
        /// data requests reach this page on every request. PageSize 6 also sets how many rows
        /// ListItemCreated pads the grid to.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            PageHeaderManager.RegisterStylesheetLink(this, "styles.css", ResolveUrl("~/PCWeb/styles.css"), true);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, GridViewControl.GetType());
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar), Skins.HPX);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadWindow));

            GridViewControl.NeedDataSource += new GridNeedDataSourceEventHandler(GridViewControl_NeedDataSource);
            GridViewControl.SelectedIndexChanged += new EventHandler(GridViewControl_SelectedIndexChanged);
            GridViewControl.ItemCreated += new GridItemEventHandler(ListItemCreated);

            GridViewControl.AllowPaging = true;
            GridViewControl.GridLines = GridLines.None;
            GridViewControl.Width = Unit.Percentage(100);
            GridViewControl.HeaderStyle.HorizontalAlign = HorizontalAlign.Left;
            GridViewControl.Skin = "HPX";
            GridViewControl.EnableEmbeddedSkins = false;
            GridViewControl.PageSize = 6;
        }

        #region PageLoadEvents

        /// <summary>
        /// The client scripts and toolbar images are registered on every request, postbacks
        /// included. The mappings are loaded into ReportObject only on the first GET; postback
        /// handlers reload them themselves through RefreshPanelGrid or btnRestore_Click.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "WindowOperations.js", ResolveUrl("~/JS/WindowOperations.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "TrendGeneral.js", ResolveUrl("~/Trend/TrendGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "Mapping.aspx.js", ResolveUrl("~/Trend/Mapping.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "sortabletable.js", ResolveUrl("~/Trend/sortabletable.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogWindowOperations.js", ResolveUrl("~/JS/DialogWindowOperations.js"));

            this.HelpTopic = UserSite.Properties.Resources.HELP_SECTION_TRENDING_MAPPING;
            SetImage(this.btnRefreshMapping, Images.ConstImages.Refresh);
            SetImage(this.btnDelete, Images.ConstImages.Delete);
            SetImage(this.btnDuplicate, Images.ConstImages.COPY);
            SetImage(this.btnCreateNew, Images.ConstImages.CreateNew);
            SetChangeWasMadeHadnler();
            if (!IsPostBack)
            {
                ReportsManager.LoadReportMappings(ReportObject);
            }
        }

        /// <summary>
        /// The GROUPS_NAMES and RUNS script is registered under a new GUID key on every render, so
        /// it is never deduplicated against an earlier registration. The grid row is then marked as
        /// selected again, because a rebind earlier in the request can drop it; ids of 0 or -1 mean
        /// nothing is selected.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            ScriptManager.RegisterStartupScript(this, this.GetType(), Guid.NewGuid().ToString(), MeasurementsDataJSON, true);
            UpdateToolBar();
            this.UpdatePanelTrendInfo.Update();
            if (SelectedMappingId > 0)
            {
                UpdateGridSelection(SelectedMappingId);
            }
        }

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Fetches from ReportObject only when the cache is empty or stale. The value can be null
        /// for an id with no mapping, which LoadMappingInfo and UpdateMappingInfo check for.
        /// </summary>
        private MeasurementMapping SelectedMapping
        {
            get
            {
                if (_selectedMapping == null || _selectedMapping.ID != SelectedMappingId)
                {
                    _selectedMapping = this.ReportObject.GetMapping(SelectedMappingId);
                }
                return _selectedMapping;
            }
        }

        /// <summary>
        /// Returns 0 when neither the field nor Session holds a value, and -1 after
        /// GetSelectedMapping found no selected row; callers treat any value of 0 or less as no
        /// selection.
        /// </summary>
        private int SelectedMappingId
        {
            get
            {
                if (_selectedMappingId == null)
                {
                    if (Session["SelectedMappingId"] != null)
                    {
                        _selectedMappingId = Convert.ToInt32(Session["SelectedMappingId"]);
                    }
                }
                return _selectedMappingId ?? default(int);
            }

            // Session is written only when the value actually changes. The value is stored as a
            // string, and the getter converts it back with Convert.ToInt32.
            set
            {
                if (_selectedMappingId == null || (_selectedMappingId != null && _selectedMappingId.Value != value))
                {
                    _selectedMappingId = value;
                    Session["SelectedMappingId"] = value.ToString();
                }
            }
        }

        /// <summary>
        /// Builds the JavaScript shared by the page: empty MAPPED_MEASUREMENTS and GROUPS arrays
        /// that LoadMappingInfo's script later fills, a GROUPS_NAMES object keyed by group internal
        /// name, and a RUNS array. RUNS always begins with id 0 named Default, which matches the
        /// GROUPS[0] entry that LoadMappingInfo writes for measurements across all runs.
        /// </summary>
        private string MeasurementsDataJSON
        {
            get
            {
                if (string.IsNullOrEmpty(_measurementsDataJSON))
                {
                    var sb = new StringBuilder();

                    sb.AppendLine(@"var MAPPED_MEASUREMENTS = [];  ");

                    sb.AppendLine(@"var GROUPS = [];  ");

                    sb.AppendLine(@"var GROUPS_NAMES = { ");
                    var groupSettingsList = ViewManagement.GetAllGroups();
                    foreach (var grp in groupSettingsList)
                    {
                        // Apostrophes are stripped from the display name before it is
                        // JavaScript-encoded.
                        var cleanName = grp.FullName.Replace("'", ""); 
                        sb.AppendFormat("'{0}':'{1}' ,", HttpUtility.JavaScriptStringEncode(grp.InternalName), HttpUtility.JavaScriptStringEncode(cleanName));
                    }
                    // Each pair is written with a trailing comma; removing the last character
                    // before closing the object drops the final one.
                    sb.Remove(sb.Length - 1, 1).AppendLine(" };");

                    sb.Append("var RUNS = [ { id:0, name:'Default' } ,");
                    var runs = this.ReportObject.RunsData;
                    foreach (var run in runs)
                    {
                        // For example, a run with TrendRunID 7 and RunID 12 becomes { id:7,
                        // name:'12' } ,; the comma after the last entry is removed on the next
                        // line.
                        sb.AppendFormat("{{ id:{0}, name:'{1}' }} ,", run.TrendRunID, HttpUtility.JavaScriptStringEncode(Convert.ToString(run.RunID)));
                    }
                    sb.Remove(sb.Length - 1, 1).AppendLine(" ];");

                    _measurementsDataJSON = sb.ToString();
                }
                return _measurementsDataJSON;
            }
        }

        #endregion

        #region UI Events

        /// <summary>
        /// Updates the type by the Selected data type from the combo box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void listDataType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changes only the in-memory mapping; nothing is saved until btnSaveEdit_Click.
            // Reloading rebuilds GROUPS for the new measurement type. The regenerated script ends
            // with clearChangeWasMade, and the deferred changeWasMade call marks the form as
            // modified again.
            SelectedMapping.Type = (MeasurementType)Enum.Parse(typeof(MeasurementType), listDataType.SelectedValue);
            LoadMappingInfo();
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), Guid.NewGuid().ToString(), "setTimeout('changeWasMade();', 10 );", true);
        }

        #endregion

        #region GridEvents

        /// <summary>
        /// Returns -1 when no row is selected or the ID cell does not hold an integer.
        /// </summary>
        private int GetSelectedMapping()
        {            
            int selectedId;
            if (this.list.SelectedItems.Count > 0 && int.TryParse(this.GridViewControl.SelectedItems[0].Cells[ID_CELL_INDEX].Text, out selectedId))
            {
                return selectedId;
            }
            return -1;
        }

        /// <summary>
        /// Updates the grid with the selected item
        /// </summary>
        /// <param name="selectedId"></param>
        protected void UpdateGridSelection(int selectedId)
        {
            foreach (GridItem item in GridViewControl.Items)
            {
                int itemId;
                int.TryParse(item.Cells[ID_CELL_INDEX].Text, out itemId);
                if (itemId == selectedId)
                {
                    item.Selected = true;
                }
            }
        }

        /// <summary>
        /// Exposes the RadGrid named list, which is the same control GetSelectedMapping reads as
        /// this.list.
        /// </summary>
        protected RadGrid GridViewControl
        {
            get { return list; }
        }

        /// <summary>
        /// The id is stored before LoadMappingInfo runs, so SelectedMapping resolves to the newly
        /// clicked row. HideLoading closes the loading indicator that the row's onclick opened in
        /// ListItemCreated.
        /// </summary>
        private void GridViewControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            SelectedMappingId = GetSelectedMapping();
            LoadMappingInfo();
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), Guid.NewGuid().ToString(), "HideLoading();", true);
        }

        /// <summary>
        /// Called by the grid whenever it needs rows, including after Rebind. Re-reading the
        /// selection here also writes it to Session, and when no row is selected it becomes -1.
        /// </summary>
        protected void GridViewControl_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            _logger.Entry("NeedDataSource");

            GridViewControl.DataSource = GetReportMappingsData();
            SelectedMappingId = GetSelectedMapping();

            _logger.Exit("NeedDataSource");
        }

        #endregion

        #region Add Button Handling
        /// <summary>
        /// Adds a new mapping report
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            if (!IsAuthorizedEditReport)
            {
                return;
            }
            string errorMsg = string.Empty;
            if (ValidateMappingName(this.txtMappingName.Text, ref errorMsg))
            {
                MeasurementType mType = (MeasurementType)Enum.Parse(typeof(MeasurementType), listMappingDataType.SelectedValue);

                SelectedMappingId = ReportsManager.AddReportMapping(ReportObject, txtMappingName.Text, txtMappingDescription.Text, mType);
                ReportObject.UpdateLastModified(CurrentUserName);

                UpdateGridSelection(SelectedMappingId);
                LoadMappingInfo();

                RefreshPanelGrid();

                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), Guid.NewGuid().ToString(), "SetRefreshMessage();HidePopup('PopUpAddNew'); HideLoading();", true);
            }
            else
            {
                this.txtMessages.Text = errorMsg;
                this.UpdatePanelAddNewControl.Update();
            }
        }

        #endregion

        #region Edit Button Handling

        /// <summary>
        /// A trimmed name equal to the current one skips validation, so saving without renaming is
        /// not rejected because the mapping's own name is already in use.
        /// </summary>
        protected void btnSaveEdit_Click(object sender, EventArgs e)
        {
            if (!IsAuthorizedEditReport)
            {
                return;
            }
            string errorMsg = string.Empty;
            if (SelectedMapping.Name == this.txtName.Text.Trim() || ValidateMappingName(this.txtName.Text, ref errorMsg))
            {
                UpdateMappingInfo();
                RefreshPanelGrid();
                LoadMappingInfo();
            }
            else
            {
                NotifyUser(errorMsg);
            }
        }

        /// <summary>
        /// Discards unsaved edits by reloading all mappings from ReportsManager and then refilling
        /// the info panel from the reloaded copy.
        /// </summary>
        protected void btnRestore_Click(object sender, EventArgs e)
        {
            ReportsManager.LoadReportMappings(ReportObject);
            LoadMappingInfo();
        }

        #endregion

        #region Refresh Button Handling

        protected void btnRefresh_Click(object sender, EventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// The grid data is rebuilt from ReportObject.Mappings on every request, with captions
        /// taken from local resources. The ID column is the one at ID_CELL_INDEX.
        /// </summary>
        public System.Data.DataTable GetReportMappingsData()
        {
            System.Data.DataTable reportsMappingTable = new System.Data.DataTable();
            System.Data.DataColumn colName = new System.Data.DataColumn()
            {
                Caption = GetLocalResourceObject("NameCol").ToString(),
                ColumnName = "Name",
            };
            reportsMappingTable.Columns.Add(colName);

            System.Data.DataColumn colDesc = new System.Data.DataColumn()
            {
                Caption = GetLocalResourceObject("DescriptionCol").ToString(),
                ColumnName = "Description",
            };
            reportsMappingTable.Columns.Add(colDesc);

            System.Data.DataColumn colId = new System.Data.DataColumn()
            {
                Caption = GetLocalResourceObject("IDCol").ToString(),
                ColumnName = "ID",
            };
            reportsMappingTable.Columns.Add(colId);

            System.Data.DataColumn colType = new System.Data.DataColumn()
            {
                Caption = GetLocalResourceObject("TypeCol").ToString(),
                ColumnName = "Type",
            };
            reportsMappingTable.Columns.Add(colType);

            // With no mappings, a single empty row is added so that the grid still renders a row
            // rather than nothing.
            if (this.ReportObject.Mappings.Count == 0)
            {
                reportsMappingTable.Rows.Add(reportsMappingTable.NewRow());
            }
            else
            {
                foreach (MeasurementMapping point in this.ReportObject.Mappings)
                {
                    System.Data.DataRow row = reportsMappingTable.NewRow();
                    row["Name"] = point.Name;
                    row["Description"] = point.Description;
                    row["ID"] = point.ID;

                    // Any type other than Other or Monitor is shown with the transaction label.
                    if (point.Type == MeasurementType.Other)
                        row["Type"] = GetLocalResourceObject("Other").ToString();
                    else if (point.Type == MeasurementType.Monitor)
                        row["Type"] = GetLocalResourceObject("MonitorResource").ToString();
                    else
                        row["Type"] = GetLocalResourceObject("TransactionResource").ToString();

                    reportsMappingTable.Rows.Add(row);
                }
            }

            return reportsMappingTable;
        }

        /// <summary>
        /// Reloads both the grid and the info panel for the current selection, then closes the
        /// loading indicator.
        /// </summary>
        private void Refresh()
        {
            RefreshPanelGrid();
            LoadMappingInfo();
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), Guid.NewGuid().ToString(), "HideLoading();", true);
        }

        /// <summary>
        /// Reloads ReportObject's mappings, rebinds the grid (which raises NeedDataSource and
        /// re-reads the selection), and forces both update panels to re-render.
        /// </summary>
        public void RefreshPanelGrid()
        {
            ReportsManager.LoadReportMappings(ReportObject);
            GridViewControl.Rebind();
            UpdateToolBar();
            this.UpdatePaneToolBar.Update();
            this.UpdatePanelGrid.Update();
        }

        #endregion

        #region InformationPanel
        /// <summary>
        /// Loads mapping name and description and updates measurements tree to show the ones from the loaded mapping
        /// </summary>
        private void LoadMappingInfo()
        {
            if (SelectedMapping != null)
            {
                // The duplicate button carries reportId|mappingId, for example 12|5 for mapping 5
                // of report 12.
                btnDuplicate.CommandArgument = string.Format("{0}|{1}", ReportObject.ID, SelectedMappingId);
                this.txtName.Text = SelectedMapping.Name;
                this.txtDescription.Text = SelectedMapping.Description;
                this.listDataType.SelectedValue = SelectedMapping.Type.ToString();

                StringBuilder sb = new StringBuilder();

                bool hasRuns = false;
                if(IsAuthorizedEditReport)
                {
                    // One GROUPS entry per published run, followed by one under id 0 for
                    // measurements of the type across all runs.
                    foreach (PublishedRun run in ReportObject.RunsData)
                    {
                        ICollection<MeasurementKey> msrs = ReportObject.GetMeasurementsByType(new[] { run.TrendRunID }, SelectedMapping.Type);
                        hasRuns = FillRunGroups(run.TrendRunID, msrs, sb);
                    }

                    {
                        ICollection<MeasurementKey> msrs = ReportObject.GetMeasurementsByType(SelectedMapping.Type);
                        hasRuns = FillRunGroups(0, msrs, sb);
                    }
                }

                sb.AppendLine(@"MAPPED_MEASUREMENTS = []; ");
                foreach (KeyValuePair<int, MeasurementKey> entry in SelectedMapping)
                {
                    // The name is emitted inside double quotes and the type and machine inside
                    // single quotes, all JavaScript-encoded. For example, key 3 becomes
                    // MAPPED_MEASUREMENTS[3] = { type:'TX', name:"login", machine:'host1' };.
                    sb.AppendFormat("MAPPED_MEASUREMENTS[{0}] = {{ type:'{1}', name:\"{2}\", machine:'{3}' }}; \n",
                        entry.Key,
                        HttpUtility.JavaScriptStringEncode(entry.Value.MeasurementType),
                        HttpUtility.JavaScriptStringEncode(entry.Value.MeasurementName),
                        HttpUtility.JavaScriptStringEncode(entry.Value.MachineName));

                }

                // The only format placeholder is {0}; the script text contains no other braces, so
                // string.Format can process it without escaping.
                sb.AppendFormat(@"
                    var st = new SortableTable(getElement('tblMapping'),	['Number', 'CaseInsensitiveString', 'CaseInsensitiveString', 'CaseInsensitiveString', 'None']);
                    st.onsort = onSort;
                    isAuthorized = {0};
                    drawMapping(true);
                    clearChangeWasMade();
                    ShowDefaultMessage();", IsAuthorizedEditReport ? "true" : "false");

                // The cell and mouse handlers are attached only when FillRunGroups reports non-USR
                // measurements.
                if (hasRuns)
                {
                    sb.AppendLine(@"st.onCell = onCell;st.onMouseOver = onMouseOver;st.onMouseOut = onMouseOut;");
                }

                hidJsonCode.Value = sb.ToString(); 

                bool isAuthorized = IsAuthorizedEditReport;

                SetTrendInfoFields(isAuthorized);

                // For read-only users the fields are disabled and the save and reset buttons get
                // the localized not-authorized tooltip.
                if (isAuthorized == false)
                {
                    this.btnSaveChanges.ToolTip = GetLocalResourceObject(TOOLTIP_NOT_AUTHORIZED).ToString();
                    this.btnResetChanges.ToolTip = GetLocalResourceObject(TOOLTIP_NOT_AUTHORIZED).ToString();
                }

            }
            else
            {
                SetTrendInfoFields(false);
                this.txtName.Text = string.Empty;
                this.txtDescription.Text = string.Empty;
            }

            // Runs on every load, so the save and reset buttons always start disabled after the
            // info panel is refreshed.
            DisableUserPanelButtons();
            
            this.UpdatePaneToolBar.Update();
            this.UpdatePanelGrid.Update();
            this.UpdatePanelTrendInfo.Update();
        }

        /// <summary>
        /// Groups the measurement keys by type and then by name, recording each one's position
        /// among the non-USR keys, and appends them as GROUPS[trendRunID]. For example, keys (TX,
        /// login), (USR, x), (TX, login), (MON, cpu) produce GROUPS[3] = { 'TX': { "login": [0, 1]
        /// }, 'MON': { "cpu": [2] } };. The USR key is skipped without advancing the counter.
        /// Returns true when at least one non-USR key was seen.
        /// </summary>
        private bool FillRunGroups(int trendRunID, ICollection<MeasurementKey> msrs, StringBuilder sb)
        {
            bool hasRuns = false;

            IDictionary<string, Dictionary<string, List<int>>> measurements = new Dictionary<string, Dictionary<string, List<int>>>();
            int i = 0;
            foreach (MeasurementKey point in msrs)
            {
                // Keys of type USR are left out of both the groups and the numbering.
                if (point.MeasurementType == "USR")
                {
                    continue;
                }

                hasRuns = true;

                if (!measurements.ContainsKey(point.MeasurementType))
                {
                    measurements.Add(point.MeasurementType, new Dictionary<string, List<int>>());
                }
                if (!measurements[point.MeasurementType].ContainsKey(point.MeasurementName))
                {
                    measurements[point.MeasurementType].Add(point.MeasurementName, new List<int>());
                }
                measurements[point.MeasurementType][point.MeasurementName].Add(i);
                ++i;
            }

            sb.AppendFormat("GROUPS[{0}] = {{  ", trendRunID);
            foreach (string type in measurements.Keys)
            {
                sb.AppendFormat(" '{0}': {{  ", HttpUtility.JavaScriptStringEncode(type));
                foreach (string name in measurements[type].Keys)
                {
                    sb.AppendFormat(" \"{0}\": [ ", HttpUtility.JavaScriptStringEncode(name));
                    foreach (var i_index in measurements[type][name])
                    {
                        sb.AppendFormat("{0} ,", i_index);
                    }
                    // Each of these removals drops the trailing comma of the list or object just
                    // written before closing it.
                    sb.Remove(sb.Length - 1, 1).Append(" ] ,");
                }
                sb.Remove(sb.Length - 1, 1).Append(" } ,");
            }
            sb.Remove(sb.Length - 1, 1).AppendLine(" };");

            return hasRuns;
        }

        /// <summary>
        /// Only the name and description boxes are toggled; the data-type combo is left as it is.
        /// </summary>
        private void SetTrendInfoFields(bool isEnabled)
        {
            this.txtName.Enabled = isEnabled;
            this.txtDescription.Enabled = isEnabled;
        }

        /// <summary>
        /// These buttons are disabled through the HTML attribute rather than the Enabled property,
        /// so the change is made in the rendered markup only.
        /// </summary>
        private void DisableUserPanelButtons()
        {
            btnSaveChanges.Attributes["disabled"] = "disabled";
            btnResetChanges.Attributes["disabled"] = "disabled";
        }

        /// <summary>
        ///  set action to key pressed handler event
        /// </summary>
        private void SetChangeWasMadeHadnler()
        {
            txtName.Attributes["onkeydown"] = "if (preventChar()) changeWasMade();";
            txtDescription.Attributes["onkeydown"] = "if (preventChar()) changeWasMade();";

            PreventPasteOnFields();
        }

        /// <summary>
        /// Pasting is blocked, so typed keystrokes are the only way text enters these two boxes.
        /// </summary>
        private void PreventPasteOnFields()
        {
            txtName.Attributes["onpaste"] = "return false;";
            txtDescription.Attributes["onpaste"] = "return false;";
        }

        /// <summary>
        /// Rebuilds the selected mapping from the form. Name and description are trimmed, the type
        /// comes from the combo, and all existing entries are cleared and replaced by the lines in
        /// HidMappingData. The result is then saved and the panel reloaded.
        /// </summary>
        private void UpdateMappingInfo()
        {
            if (SelectedMapping != null)
            {
                SelectedMapping.Name = this.txtName.Text.Trim();
                SelectedMapping.Description = this.txtDescription.Text.Trim();
                SelectedMapping.Type = (MeasurementType)Enum.Parse(typeof(MeasurementType), listDataType.SelectedValue);
                ReportObject.LastModifiedByUserName = CurrentUserName;
                SelectedMapping.Clear();

                if (!string.IsNullOrEmpty(HidMappingData.Value))
                {
                    // Each line has the form id#type^name^machine; for example, 5#TX^login^host1
                    // sets entry 5 to MeasurementKey("TX", "login", "host1"). Splitting on both \r
                    // and \n leaves empty strings between CRLF pairs, and those fail the p.Length
                    // check. int.Parse throws when the id part is not an integer.
                    foreach (string entry in HidMappingData.Value.Split(new[] {'\n', '\r'}))
                    {
                        string[] p = entry.Split(new[] {'#'});
                        if (p.Length > 1)
                        {
                            int id = int.Parse(p[0]);
                            string[] point = p[1].Split(new[] {'^'});
                            // Lines with fewer than three ^-separated parts are skipped; any parts
                            // beyond the third are ignored.
                            if (point.Length > 2)
                            {
                                SelectedMapping[id] = new MeasurementKey(point[0].Trim(), point[1].Trim(), point[2].Trim());
                            }
                        }
                    }
                }

                ReportsManager.UpdateReportMapping(ReportObject, SelectedMapping);
                ReportsManager.SaveReportInfo(ReportObject);
                ReportObject.UpdateLastModified(CurrentUserName);
                LoadMappingInfo();
            }
        }
        #endregion

        #region Notifications

        /// <summary>
        /// The message is JavaScript-encoded so that quotes or line breaks in it cannot end the
        /// alert's single-quoted string.
        /// </summary>
        public void NotifyUser(string message)
        {
            string javaScript = "alert('" + HttpUtility.JavaScriptStringEncode(message) + "');";
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), Guid.NewGuid().ToString(), javaScript, true);
        }

        #endregion

        #region PanelAddNewControl

        /// <summary>
        /// On success errorMsg is set to empty. On failure it receives an HTML fragment, an error
        /// icon plus the localized text, which btnAdd_Click puts into a label and btnSaveEdit_Click
        /// passes to NotifyUser. The empty check trims the name, but the uniqueness check is given
        /// the name exactly as passed.
        /// </summary>
        protected bool ValidateMappingName(string mappingName, ref string errorMsg)
        {
            if (string.IsNullOrEmpty(mappingName.Trim()))
            {
                errorMsg = string.Format(
                       "<img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' src='{1}'/> <div style='display: inline-block;' class='fieldValidator'>{0}.</div>",
                       GetLocalResourceObject("EmptyMappingName").ToString(),
                       "/loadtest/Images/SVG/Default/Error_message_icon.svg");
                return false;
            }

            if (ReportsManager.IsReportMappingNameExist(mappingName, ReportObject.ID))
            {
                errorMsg = string.Format(
                       "<img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' src='{1}'/> <div style='display: inline-block;' class='fieldValidator'>{0}.</div>",
                       GetLocalResourceObject("MappingNameInUse").ToString(),
                       "/loadtest/Images/SVG/Default/Error_message_icon.svg");
                return false;
            }
            errorMsg = string.Empty;
            return true;
        }

        /// <summary>
        /// The permission is read from TrendingPermissions at most once per request and then cached
        /// in _isAllowEdit.
        /// </summary>
        public bool IsAuthorizedEditReport
        {
            get
            {
                if (_isAllowEdit == null)
                {
                    TrendingPermissions trendingPermissions = new TrendingPermissions();
                    _isAllowEdit = trendingPermissions.IsAllowEdit;
                }
                return _isAllowEdit.Value;
            }
        }
        #endregion

        #region ToolBar and Grid Button Handling

        /// <summary>
        /// Duplicate and delete are enabled when a mapping is selected, or on the first GET when at
        /// least one mapping exists. A button whose disabled attribute is already set to "disabled"
        /// is not re-enabled here.
        /// </summary>
        private void UpdateToolBar()
        {
            if (SelectedMappingId > 0 || (!IsPostBack && ReportObject.Mappings.Count > 0))
            {
                if (btnDuplicate.Attributes["disabled"] != "disabled")
                {
                    btnDuplicate.Enabled = true;
                }
                if (btnDelete.Attributes["disabled"] != "disabled")
                {
                    btnDelete.Enabled = true;
                }
            }
            else
            {
                btnDuplicate.Enabled = false;
                btnDelete.Enabled = false;
   
            }
        }

        /// <summary>
        /// Only Refresh and DeleteMapping are handled on the server; every other command name
        /// returns without doing anything.
        /// </summary>
        protected void OnToolbarButtonClick(object sender, RadToolBarEventArgs e)
        {
            switch ((e.Item as RadToolBarButton).CommandName)
            {
                case "Refresh":
                    Refresh();
                    return;
                case "DeleteMapping":
                    DeleteReportMapping();
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Users who may not edit are turned away before anything is deleted. After the grid is
        /// rebound, its selection is cleared, so GetSelectedMapping returns -1 and the toolbar's
        /// duplicate and delete buttons are disabled for the next render.
        /// </summary>
        private void DeleteReportMapping()
        {
            if (!IsAuthorizedEditReport)
            {
                return;
            }
            ReportsManager.DeleteReportMapping(ReportObject, SelectedMappingId);   
            ReportObject.UpdateLastModified(CurrentUserName);
            RefreshPanelGrid();
            GridViewControl.SelectedIndexes.Clear();
            SelectedMappingId = GetSelectedMapping();
            UpdateToolBar();
            UpdatePaneToolBar.Update();
            LoadMappingInfo();
            UpdatePanelGrid.Update();
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), Guid.NewGuid().ToString(), "SetRefreshMessage();", true);
        }

        /// <summary>
        ///  set click event handler on list items
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ListItemCreated(object sender, GridItemEventArgs e)
        {
            (e.Item as WebControl).Attributes["onclick"] = "ShowLoading();promptBeforeChangeRow();";

            if (e.Item is GridHeaderItem)
            {
                (e.Item as WebControl).Attributes.Remove("onclick");
            }
            if ((e.Item is GridFooterItem) && (GridViewControl.Items.Count < GridViewControl.PageSize))
            {

                // For example, with PageSize 6 and 2 data rows, rows are added with indexes 4, 3,
                // 2 and 1, which bring the page up to six rows.
                for (int index = GridViewControl.PageSize - GridViewControl.Items.Count; index > 0; index--)
                {
                    AddEmptyRow(index);
                }
            }
        }


        /// <summary>
        /// With existing rows, the filler row takes its cell count and parent table from the first
        /// data item. Any failure there is logged and swallowed, so padding never breaks rendering.
        /// </summary>
        private void AddEmptyRow(int rowIndex)
        {
            _logger.Entry("AddEmptyRow");

            if (GridViewControl.Items.Count == 0)
            {
                AddRowsWhenNoRecords(rowIndex);
            }
            else
            {
                try
                {
                    GridTableView tableView = GridViewControl.Items[0].Parent.Parent as GridTableView;
                    GridDataItem dataItem = new GridDataItem(tableView, -1, -1, GridItemType.Item);
                    int tableCellsCount = GridViewControl.Items[0].Cells.Count;
                    dataItem.Cells.AddRange(CreateCells(rowIndex, tableCellsCount));

                    Table table = GridViewControl.Items[0].Parent as Table;
                    if (table != null)
                    {
                        table.Rows.Add(dataItem);
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error(ex);
                }
            }

            _logger.Exit("AddEmptyRow");
        }

        /// <summary>
        /// With no data items, the cell count comes from the second row of the master table's first
        /// control, and the filler row is appended to that table.
        /// </summary>
        private void AddRowsWhenNoRecords(int rowIndex)
        {
            GridDataItem dataItem = new GridDataItem(GridViewControl.MasterTableView, -1, -1, GridItemType.Item);
            Table table = GridViewControl.MasterTableView.Controls[0] as Table;
            int tableCellsCount = table.Rows[1].Cells.Count;
            dataItem.Cells.AddRange(CreateCells(rowIndex, tableCellsCount));
            table.Rows.Add(dataItem);
        }

        /// <summary>
        /// The row's parity picks the style: even indexes get rgRow and odd ones rgAltRow. For
        /// example, indexes 4, 3, 2, 1 give rgRow, rgAltRow, rgRow, rgAltRow. Every cell holds a
        /// non-breaking space so the empty row keeps its height.
        /// </summary>
        private static TableCell[] CreateCells(int rowIndex, int tableCellsCount)
        {
            TableCell[] tableCells = new TableCell[tableCellsCount];

            for (int cellIndex = tableCellsCount; cellIndex > 0; cellIndex--)
            {

                TableCell cell = new TableCell();
                cell.CssClass = "rgAltRow";

                if (rowIndex % 2 == 0)
                    cell.CssClass = "rgRow";

                cell.Text = "&nbsp;";

                tableCells[cellIndex - 1] = cell;
            }
            return tableCells;
        }

        #endregion

    }
}
