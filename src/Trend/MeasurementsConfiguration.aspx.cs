/*
 * Drives a dialog that chooses which measurements of each measurement group a trend web part
 * shows, together with the group's statistical value types and its name-matching rules. OnInit
 * loads the web part's groups and the report's groups with data, builds a category tree from them
 * and selects a group. On postbacks, Page_Load re-reads the selected group from the tree before
 * any event handler runs. State moves between server and browser in pairs of hidden fields: Last_*
 * holds what was loaded or saved, and Current_* holds the browser's edits. UpdateWebPart turns the
 * Current_* values into a GroupDefinition, saves the tab and copies Current_* into Last_*, while
 * GetMeasurementsGroup builds the grid rows from run data and the saved selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
using IXVEVO.PC.Web.UI.WebControls;

using IXVEVO.PC.Trending.Business.ReportManagement;
using IXVEVO.PC.Trending.Business.WebPartManagement;
using IXVEVO.PC.Trending.Business.MeasurementManagement;
using IXVEVO.PC.Trending.Business.RunDataManagement;
using IXVEVO.PC.Trending.Business.TabManagment;
using IXVEVO.PC.Trending.Business;
using IXVEVO.PC.Trending.Presentation;

using AjaxControlToolkit;
using IXVEVO.LT.Logger;
using Resources = IXVEVO.PC.Web.UI.UserSite.Properties.Resources;

namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class MeasurementsConfiguration : TrendingPersistBase
    {
        #region Members

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(MeasurementsConfiguration));
        public static bool isOk = true;
        protected enum SelectionMode { EMPTY, NONE, ALL, SPECIFIC };

        /// <summary>
        /// Groups of the report that have data, reloaded on every request by
        /// InitReportGroupsWithData from the report ID and WebPartGroupsNames; they feed both the
        /// tree and the settings lookup.
        /// </summary>
        List<GroupSettings> _reportGroupsWithData;
        /// <summary>
        /// The web part's definition for the selected group, or null when the web part has none yet
        /// for that group; in that case UpdateWebPart creates one and attaches it to the web part.
        /// </summary>
        GroupDefinition _selectedGroupDefinition;
        /// <summary>
        /// Settings of the selected group, found by InternalName; null when no report group
        /// matches, which blanks the hidden name fields and turns transaction options off.
        /// </summary>
        GroupSettings _selectedGroupSettings;

        /// <summary>
        /// GroupType of every web part group that holds at least one measurement; used to query the
        /// report's groups and to choose each tree node's icon.
        /// </summary>
        StringCollection _webPartGroupsNames;

        /// <summary>
        /// Tree labels longer than MAX_GROUP_LENGTH plus the suffix length (28 characters) are cut
        /// to 25 characters followed by the suffix.
        /// </summary>
        const int MAX_GROUP_LENGTH = 25;
        const string LONG_GROUP_SUFFIX = "...";

        /// <summary>
        /// '&amp;'-joined keys of every measurement of the selected group, from run data or from
        /// the saved definition; rebuilt by SetAllGroupMsrs and read by GridView_UpdateAllMsrs.
        /// </summary>
        string _allGroupsMsrsKeys;

        #endregion

        #region Controls

        protected override Personalization.Aspects PageAspect
        {
            get { return Personalization.Aspects.ConfigureMeasurements; }
        }

        protected override bool IsGlobalAspect
        {
            get { return true; }
        }

        /// <summary>
        /// Builds the measurements data table
        /// </summary>
        /// <param name="groupID">The type of measurements group</param>
        /// <returns>The measurements data table</returns>
        public DataTable GetMeasurementsGroup(string groupID, string webPartID, string reportID)
        {
            _logger.Entry("GetMeasurementsGroup");

            _logger.Debug(String.Format("GetMeasurementsGroup entered with:  groupID = {0} ; webPartID = {1}",groupID,webPartID));

            // An empty group ID gives null rather than an empty table.
            if (String.IsNullOrEmpty(groupID))
            {
                _logger.Debug("GetMeasurementsGroup measurements' DT is null");
                return null;
            }

            // Every column holds text, and the flags are '0' or '1'. MeasurementID is the primary
            // key, so the later Rows.Find can locate a row by key; adding a second row with the
            // same key would throw, which msrCol guards against.
            DataTable dtMeasurements = new DataTable();
            dtMeasurements.Columns.Add("MeasurementID");
            dtMeasurements.Columns.Add("IsByRule");
            dtMeasurements.Columns.Add("IsSelected");
            dtMeasurements.Columns.Add("MeasurementHasData");
            dtMeasurements.Columns.Add("MeasurementName");
            dtMeasurements.Columns.Add("MeasurementDisplayName");
            DataRow dataRow;

            dtMeasurements.PrimaryKey = new DataColumn[] { dtMeasurements.Columns["MeasurementID"] };

            // The report and web part come from the arguments, not from the page's query string.
            // currentWPGroup is null when the web part has no definition of this group, and then
            // no row is flagged by rule or marked selected.
            WebPartElement currentWP = GetReportObject(reportID).GetReportWebPart(webPartID);
            GroupDefinition currentWPGroup = GetWPGroupDefinition(groupID, currentWP);

            // Key text of every row added so far, so each measurement appears once across all runs
            // and across both passes.
            StringCollection msrCol = new StringCollection();
            
            //Adds the msrs with data
            foreach (PublishedRun run in GetReportObject(reportID).RunsData)
            {
                foreach (MeasurementData currMsrData in run.Measurements)
                {
                    _logger.Debug(String.Format("Current measurement key [With Data] = {0} ", currMsrData.Key));

                    // First pass: a measurement of exactly this type, found in any run, becomes an
                    // unselected row that has data; keys are compared by their text form.
                    if (((currMsrData.Type.Equals(groupID)) && (!msrCol.Contains(currMsrData.Key.ToString()))))
                    {
                        _logger.Debug(String.Format("Current measurement key [With Data] = {0} doesn't exist in the grid, adding it", currMsrData.Key));

                        try
                        {
                            msrCol.Add(currMsrData.Key.ToString());
                            
                            dataRow = dtMeasurements.NewRow();
                            dataRow["MeasurementID"] = currMsrData.Key;
                            dataRow["IsSelected"] = "0";
                            dataRow["MeasurementHasData"] = "1";
                            dataRow["MeasurementName"] = currMsrData.Name;
                            dataRow["MeasurementDisplayName"] = currMsrData.Name;
                            // A name matched by the group's rules is flagged, so that
                            // GridView_RowDataBound shows it checked and disabled.
                            if ((currentWPGroup != null) && (currentWPGroup.IsMsrNameSupportedByRules(currMsrData.Name)))
                            {
                                dataRow["IsByRule"] = "1";
                            }
                            else
                            {
                                dataRow["IsByRule"] = "0";
                            }

                            _logger.Debug(String.Format("Current measurement [With Data] details: Type = {0} ; MeasurementID = {1} ; MeasurementHasData = {2} ; MeasurementName = {3} ; MeasurementDisplayName = {4}  ", currMsrData.Type, currMsrData.Key, "true", currMsrData.Name, currMsrData.Name));

                            dtMeasurements.Rows.Add(dataRow);
                        }
                        catch(Exception ex)
                        {
                            // A failing row is logged and skipped, and the loop goes on with the
                            // next measurement.
                            _logger.Error(String.Format("Failed to add measurement [With Data] details: Type = {0} ; MeasurementID = {1} ; MeasurementHasData = {2} ; MeasurementName = {3} ; MeasurementDisplayName = {4}  ", currMsrData.Type, currMsrData.Key, "true", currMsrData.Name, currMsrData.Name),ex);
                        }
                    }
                }
            }

            // Second pass: measurements saved in the web part's definition. Example: runs hold K1
            // and K2 of this type and the definition holds K2 and K3; the rows are K1 (selected 0,
            // data 1), K2 (selected 1, data 1) and K3 (selected 1, data 0).
            if (currentWPGroup != null)
            {
                _logger.Debug(String.Format("Current wp's group is: {0}",currentWPGroup.GroupType));

                //Adds the msrs with selection
                foreach (KeyValuePair<MeasurementKey, MeasurementDefinition> msrKeyValuePair in currentWPGroup.Measurements)
                {
                    MeasurementDefinition currMsrSelection = msrKeyValuePair.Value;

                    _logger.Debug(String.Format("msrCol->Count = {0}", msrCol.Count));

                    // Only logs the collected keys; it has no effect on the table.
                    foreach (string tempMsrKey in msrCol)
                    {
                        _logger.Debug(String.Format("msrCol : msrKey = {0}",tempMsrKey));
                    }

                    // A saved measurement of type USR is shown only when the report has run data
                    // for it; saved measurements of every other type are considered whether or not
                    // they have data.
                    if (!currMsrSelection.MeasurementType.Equals("USR") || GetReportObject(reportID).HasRunsDataForMeasurement(currMsrSelection.Key))
                    {
                        _logger.Debug(String.Format("Current measurement key [With Selection] = {0} ; IsExist already = {1} ",currMsrSelection.MeasurementKey,msrCol.Contains(currMsrSelection.MeasurementKey)));

                        // A saved measurement of the requested type that is not already listed
                        // becomes a selected row without data.
                        if (((currMsrSelection.MeasurementType.Equals(groupID)) && (!msrCol.Contains(currMsrSelection.MeasurementKey))))
                        {
                            _logger.Debug(String.Format("Current measurement key [With Selection] = {0} doesn't exist in the grid, adding it", currMsrSelection.MeasurementKey));

                            try
                            {
                                msrCol.Add(currMsrSelection.MeasurementKey);

                                dataRow = dtMeasurements.NewRow();
                                dataRow["MeasurementID"] = currMsrSelection.MeasurementKey;
                                dataRow["IsSelected"] = "1";
                                dataRow["MeasurementHasData"] = "0";
                                dataRow["MeasurementName"] = currMsrSelection.MeasurementName;
                                dataRow["MeasurementDisplayName"] = currMsrSelection.MeasurementName;
                                if (currentWPGroup.IsMsrNameSupportedByRules(currMsrSelection.MeasurementName))
                                {
                                    dataRow["IsByRule"] = "1";
                                }
                                else
                                {
                                    dataRow["IsByRule"] = "0";
                                }

                                _logger.Debug(String.Format("Current measurement [With Selection] details: Type = {0} ; MeasurementID = {1} ; MeasurementHasData = {2} ; MeasurementName = {3} ; MeasurementDisplayName = {4} ", currMsrSelection.MeasurementType, currMsrSelection.MeasurementKey, "false", currMsrSelection.MeasurementName, currMsrSelection.MeasurementName));

                                dtMeasurements.Rows.Add(dataRow);
                            }
                            catch(Exception ex)
                            {
                                _logger.Error(String.Format("Failed to add measurement (already exist) [With Data] details: Type = {0} ; MeasurementID = {1} ; MeasurementHasData = {2} ; MeasurementName = {3} ; MeasurementDisplayName = {4}  ", currMsrSelection.MeasurementType, currMsrSelection.Key, "true", currMsrSelection.MeasurementName, currMsrSelection.MeasurementName),ex);
                            }
                        }
                        else if ((currMsrSelection.MeasurementType.Equals(groupID)))
                        {
                            // A saved measurement that already came from run data keeps its row,
                            // and that row is only marked selected.
                            dataRow = dtMeasurements.Rows.Find(currMsrSelection.MeasurementKey);
                            dataRow["IsSelected"] = "1";
                        }
                    }
                }
            }
            else
            {
                _logger.Debug(String.Format("There are no measurements in the current web part[{0}]",webPartID));
            }
            _logger.Exit("GetMeasurementsGroup");

            return dtMeasurements;
        }
        protected string WebPartID
        {
            get
            {
                // Web part ID taken from the 'wId' query string value; null when it is absent.
                return (Request.QueryString["wId"]);
            }
        }

        protected int TabID
        {
            get
            {
                // A missing 'tabIndex' value gives 0, and a non-numeric one makes Convert.ToInt32
                // throw FormatException.
                return Convert.ToInt32(Request.QueryString["tabIndex"]);
            }
        }

        protected WebPartElement CurrentWebPart
        {
            get
            {
                return ReportObject.GetReportWebPart(WebPartID);
            }
        }

        protected StringCollection WebPartGroupsNames
        {
            get
            {
                return _webPartGroupsNames;
            }
            set
            {
                _webPartGroupsNames = value;
            }
        }

        protected List<GroupDefinition> WebPartGroups
        {
            get
            {
                // A null MeasurementGroups gives null; a collection that is not a
                // List<GroupDefinition> makes the cast throw InvalidCastException.
                return (List<GroupDefinition>)CurrentWebPart.MeasurementGroups;
            }
        }

        protected String SelectedMeasurementGroup
        {
            get
            {
                return SelectedMeasurementGroupID.Value;
            }
            set
            {
                // The hidden field is written before the two Init calls because both read
                // SelectedMeasurementGroup back from it. InitSelectedGroupSettings also reads
                // ReportGroupsWithData, so the setter is only usable after
                // InitReportGroupsWithData has run.
                SelectedMeasurementGroupID.Value = value;
                InitSelectedGroupDefinition();
                InitSelectedGroupSettings();
            }
        }

        protected List<GroupSettings> ReportGroupsWithData
        {
            get
            {
                return _reportGroupsWithData;
            }
        }

        protected GroupSettings SelectedGroupSettings
        {
            get
            {
                return _selectedGroupSettings;
            }
        }

        protected GroupDefinition SelectedGroupDefinition
        {
            get
            {
                return _selectedGroupDefinition;
            }
        }

        #endregion

        #region Inits
        private void InitReportGroupsWithData()
        {
            _logger.Entry("InitReportGroupsWithData");

            _logger.Debug("InitReportGroupsWithData - Trying to get the reportGroupsWithData from the DB");
            // Depends on WebPartGroupsNames, so InitWebPartGroupsNames must run first, as it does
            // in OnInit.
            _reportGroupsWithData = ReportsManager.GetAllReportGroupsForWebPart(ReportObject.ID, WebPartGroupsNames);

            _logger.Exit("InitReportGroupsWithData");
        }

        /// <summary>
        /// Inits the selected group definition.
        /// </summary>
        private void InitSelectedGroupDefinition()
        {
            _logger.Entry("InitSelectedGroupDefinition");

            WebPartElement currentWP = ReportObject.GetReportWebPart(WebPartID);

            // Null when the selected group is empty or the web part has no definition of that
            // type.
            _selectedGroupDefinition = GetWPGroupDefinition(SelectedMeasurementGroup, currentWP);

            // On postbacks the selected IDs are left as the browser sent them, so client edits
            // survive; callers that need them rebuilt call SetSelectedMsrIDs themselves.
            if (!IsPostBack)
            {
                SetSelectedMsrIDs();
            }

            _logger.Exit("InitSelectedGroupDefinition");
        }

        /// <summary>
        /// Inits the web part group names.
        /// </summary>
        private void InitWebPartGroupsNames()
        {
            _logger.Entry("InitWebPartGroupsNames");

            // Rebuilt from scratch on each request. Groups whose Measurements collection is null
            // or empty are left out, so their tree nodes get the empty icon.
            _webPartGroupsNames = new StringCollection();

            if (CurrentWebPart != null && CurrentWebPart.MeasurementGroups != null)
            {
                foreach (GroupDefinition groupDefinition in CurrentWebPart.MeasurementGroups)
                {
                    if (groupDefinition.Measurements != null && groupDefinition.Measurements.Count > 0)
                    {
                        _webPartGroupsNames.Add(groupDefinition.GroupType);
                    }
                }
            }

            _logger.Exit("InitWebPartGroupsNames");
        }

        /// <summary>
        /// Sets the selected MSR IDs.
        /// </summary>
        private void SetSelectedMsrIDs()
        {
            _logger.Entry("SetSelectedMsrIDs");

            // AllGroupMeasurementIDs is refreshed together with the selection, so the browser
            // holds both lists for the same group.
            SetAllGroupMsrs();

            // Example: a definition holding keys a and b yields 'a&b', and no definition yields an
            // empty string. Unlike SetAllGroupMsrs, keys are not filtered by measurement type
            // here.
            Last_SelectedMeasurementIDs.Value = "";
            if ((SelectedGroupDefinition != null) && (SelectedGroupDefinition.Measurements != null))
            {
                foreach (KeyValuePair<MeasurementKey, MeasurementDefinition> msrKeyValuePair in SelectedGroupDefinition.Measurements)
                {
                    MeasurementDefinition currMsrDef = msrKeyValuePair.Value;

                    if(string.IsNullOrEmpty(Last_SelectedMeasurementIDs.Value))
                    {
                        Last_SelectedMeasurementIDs.Value += currMsrDef.MeasurementKey; 
                    }
                    else
                    {
                        Last_SelectedMeasurementIDs.Value += "&" + currMsrDef.MeasurementKey;
                    }
                }
            }
            // Current_ starts equal to Last_, so the browser sees no pending change until the user
            // edits.
            Current_SelectedMeasurementIDs.Value = Last_SelectedMeasurementIDs.Value;

            _logger.Exit("SetSelectedMsrIDs");
        }

        /// <summary>
        /// Get the GroupDefinition from the received WebPart element with the received groupType
        /// </summary>
        /// <param name="groupType">the desired groupType</param>
        /// <returns>the groupDefinition</returns>
        private GroupDefinition GetWPGroupDefinition(string groupType, WebPartElement wp)
        {
            _logger.Entry("GetWPGroupDefinition");

            _logger.Debug(String.Format("GetWPGroupDefinition entered with groupType = {0}", groupType));

            // Returns the first group whose GroupType equals groupType exactly, which is a
            // case-sensitive comparison. An empty type, a null web part, no groups or no match all
            // give null.
            if (!string.IsNullOrEmpty(groupType) && wp != null && wp.MeasurementGroups != null)
            {
                foreach (GroupDefinition currGroup in wp.MeasurementGroups)
                {
                    _logger.Debug(String.Format("Current group to check in the WP = {0} ; desired groupType = {1} ",currGroup.GroupType, groupType));

                    if (currGroup.GroupType.Equals(groupType))
                    {
                        _logger.Debug(String.Format("Group definition[{0}] exists in WP[{1}]", groupType, wp.Title));

                        _logger.Exit("GetWPGroupDefinition");

                        return currGroup;
                    }
                }
                _logger.Debug(String.Format("Group definition[{0}] doesn't exist in WP[{1}]", groupType, wp.Title));
            }

            _logger.Exit("GetWPGroupDefinition");
            return null;
        }
        
        /// <summary>
        /// Inits the selected group settings.
        /// </summary>
        private void InitSelectedGroupSettings()
        {
            _logger.Entry("InitSelectedGroupSettings");

            // Reset first, so a group that matches nothing leaves no stale settings behind.
            _selectedGroupSettings = null;

            if (!String.IsNullOrEmpty(SelectedMeasurementGroup))
            {
                // The loop does not stop at the first match, so when InternalName values repeat,
                // the last match wins.
                foreach (GroupSettings groupSettings in ReportGroupsWithData)
                {
                    if (groupSettings.InternalName.Equals(SelectedMeasurementGroup))
                    {
                        _selectedGroupSettings = groupSettings;
                    }
                }
            }

            if (_selectedGroupSettings != null)
            {
                // AllowAggregation reaches the browser as '1' or '0'.
                if (_selectedGroupSettings.AllowAggregation)
                {
                    AreTransactionsOptionsSupported.Value = "1";
                }
                else
                {
                    AreTransactionsOptionsSupported.Value = "0";
                }
                SelectedMeasurementGroupLongName.Value = _selectedGroupSettings.FullName;
                SelectedMeasurementGroupName.Value = _selectedGroupSettings.ShortName;
            }
            else
            {
                AreTransactionsOptionsSupported.Value = "0";
                SelectedMeasurementGroupLongName.Value = "";
                SelectedMeasurementGroupName.Value = "";
            }

            _logger.Exit("InitSelectedGroupSettings");
        }

        /// <summary>
        /// Sets the all group MSRs.
        /// </summary>
        private void SetAllGroupMsrs()
        {
            _logger.Entry("SetAllGroupMsrs");
            
            // Run-data keys come first, then any saved keys that no run contains. Example: runs
            // hold a and b and the definition holds b and c, giving 'a&b&c'.
            _allGroupsMsrsKeys = "";

            StringCollection msrCol = new StringCollection();

            //Adding the group's msrs that are run data already
            foreach (PublishedRun currentRunData in ReportObject.RunsData)
            {
                foreach (MeasurementData msrData in currentRunData.Measurements)
                {
                    if (msrData.Type.Equals(SelectedMeasurementGroup) && !msrCol.Contains(msrData.Key.ToString()))
                    {
                        msrCol.Add(msrData.Key.ToString());
                        if (!string.IsNullOrEmpty(_allGroupsMsrsKeys))
                        {
                            _allGroupsMsrsKeys += "&";
                        }
                        _allGroupsMsrsKeys += msrData.Key;
                    }
                }
            }

            //Adding the existing actual measurements of the selected group definition
            if ((SelectedGroupDefinition != null) && (SelectedGroupDefinition.Measurements != null))
            {
                foreach (KeyValuePair<MeasurementKey, MeasurementDefinition> msrKeyValue in SelectedGroupDefinition.Measurements)
                {
                    MeasurementDefinition currMsrDef = msrKeyValue.Value;

                    // Only saved measurements whose type equals the selected group are added.
                    if (currMsrDef.MeasurementType.Equals(SelectedMeasurementGroup) && !msrCol.Contains(currMsrDef.MeasurementKey))
                    {
                        msrCol.Add(currMsrDef.MeasurementKey);
                        if (!string.IsNullOrEmpty(_allGroupsMsrsKeys))
                        {
                            _allGroupsMsrsKeys += "&";
                        }
                        _allGroupsMsrsKeys += currMsrDef.MeasurementKey;
                    }
                }
            }

            // The same list stays in _allGroupsMsrsKeys for GridView_UpdateAllMsrs.
            AllGroupMeasurementIDs.Value = _allGroupsMsrsKeys;

            _logger.Exit("SetAllGroupMsrs");
        }
        #endregion

        protected override void OnInit(EventArgs e)
        {
            _logger.Entry("OnInit");

            base.OnInit(e);

            // Order matters: the web part's group names feed the report-group query, and both are
            // needed before the tree and the selection are built. Both run on every request, so
            // the lists reflect the stored state each time.
            InitWebPartGroupsNames();

            InitReportGroupsWithData();

            // The page's IDs are copied to hidden fields for the client and the tree is built only
            // on the first request; on postbacks the tree and the hidden field values come back
            // with the postback.
            if(!IsPostBack)
            {
                CurWebPartID.Value = WebPartID;
                CurReportID.Value = Request.QueryString["id"];
                BuildMeasurementGroupsTree();
            }

            if (!IsPostBack)
            {
                // Selects the first group of the first category, or null when the tree is empty.
                // Through the setter this loads the group's definition, settings and selected IDs.
                SelectedMeasurementGroup = GetFirstAvailableGroup(); 
            }

            _logger.Exit("OnInit");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            _logger.Entry("Page_Load");

            // On postbacks the group is read from the tree's selected node. This re-runs the
            // setter, so the definition and settings match that group before any event handler
            // runs.
            if (IsPostBack)
            {
                SelectedMeasurementGroup = GetSelectedMeasurementGroupNodeID();
            }

            PageHeaderManager.RegisterJavascriptInclude(this, "TrendGeneral.js", ResolveUrl("~/Trend/TrendGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "MeasurementsConfiguration.aspx.js", ResolveUrl("~/Trend/MeasurementsConfiguration.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));

            // Handlers are attached on every request because delegates are not kept across
            // postbacks.
            gridview.ItemFiltered += new EventHandler(Gridview_ItemFiltered);
            gridview.Sorted += new EventHandler(Gridview_Sorted);
            gridview.PageIndexChanged += new EventHandler(Gridview_PageIndexChanged);
            gridview.RowDataBound += new GridViewRowEventHandler(GridView_RowDataBound);

            // First request only: the change flags are zeroed and the check-all,
            // statistical-function and rule fields are filled from the saved definition.
            if (!IsPostBack)
            {
                _logger.Info("Page_Load this isn't a postback");
                ResetChangeHiddenFields();
                UpdateMeasurementsPanel();
            }

            //set the help topic
            HelpTopic = Resources.HELP_SECTION_MEASURMENT_CONFIGURATION;

            _logger.Exit("Page_Load");
        }

        protected void Gridview_ItemFiltered(object sender, EventArgs e)
        {
            _logger.Entry("Gridview_ItemFiltered");
            // Filtering, sorting and paging all take the same path: rebind the grid and refresh
            // its update panel.
            RefreshMeasurementsGrid();
            _logger.Exit("Gridview_ItemFiltered");
        }

        protected void Gridview_Sorted(object sender, EventArgs e)
        {
            _logger.Entry("Gridview_Sorted");
            RefreshMeasurementsGrid();
            _logger.Exit("Gridview_Sorted");
        }

        protected void Gridview_PageIndexChanged(object sender, EventArgs e)
        {
            _logger.Entry("Gridview_PageIndexChanged");
            RefreshMeasurementsGrid();
            _logger.Exit("Gridview_PageIndexChanged");
        }

        protected void GridView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            _logger.Entry("GridView_RowDataBound");

            // Header, footer and pager rows are left alone.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Image imgRule = e.Row.FindControl("imgRule") as Image;
                Label lblRule = e.Row.FindControl("MeasurementHasRule") as Label;
                // The rule-flag label, bound from IsByRule, only drives this row's display and is
                // never shown.
                lblRule.Visible = false;

                if (lblRule.Text.Equals("0"))
                {
                    imgRule.Style.Add("display", "none");
                }

                CheckBox chkMsrSelected = e.Row.FindControl("MeasurementSelected") as CheckBox;
                Label lblMsrSelected = e.Row.FindControl("IsSelected") as Label;
                lblMsrSelected.Style.Add("visibility", "hidden");
                lblMsrSelected.Style.Add("display", "none");

                // The checkbox carries its measurement key in an msrKey attribute, and
                // checkMeasurementChanged is the client handler for toggles.
                String msrKey = chkMsrSelected.Attributes["msrKey"];
                _logger.Debug(String.Format("Msr key is : {0}", msrKey));
                chkMsrSelected.Attributes["onclick"] = "checkMeasurementChanged(this);";

                // Rule-matched rows are always checked and disabled. Other rows are checked when
                // their key occurs in Current_SelectedMeasurementIDs, tested as a substring of the
                // '&'-joined list rather than key by key.
                if (lblRule.Text.Equals("1"))
                {
                    chkMsrSelected.Checked = true;
                    chkMsrSelected.Attributes["disabled"] = "disabled";
                }
                else if (String.IsNullOrEmpty(Current_SelectedMeasurementIDs.Value))
                {
                    chkMsrSelected.Checked = false;
                }
                else if (Current_SelectedMeasurementIDs.Value.Contains(msrKey))
                {
                    chkMsrSelected.Checked = true; 
                }
                else
                {
                    chkMsrSelected.Checked = false;
                }

                // Cell 2 gets the full text as its tooltip and shortened display text. An empty
                // cell renders as "&nbsp;" and is skipped.
                if ((!String.IsNullOrEmpty(e.Row.Cells[2].Text)) && (e.Row.Cells[2].Text != "&nbsp;"))
                {
                    e.Row.Cells[2].ToolTip = e.Row.Cells[2].Text;
                    // The full text stays available as the tooltip, while the cell shows a version
                    // shortened around an 80-character limit.
                    e.Row.Cells[2].Text = FormatStringAccordingToMaxLenght(e.Row.Cells[2].Text, 80);
                }
            }

            _logger.Exit("GridView_RowDataBound");
        }
        
        protected void GridView_CheckBoxCheckedChanged(object sender, EventArgs e)
        {
            _logger.Entry("GridView_CheckBoxCheckedChanged");
            _logger.Exit("GridView_CheckBoxCheckedChanged");
        }

        protected void GridView_UpdateAllMsrs(Object sender, EventArgs e)
        {
            _logger.Entry("GridView_UpdateAllMsrs");

            // The key list is rebuilt first, so checking selects every known key of the current
            // group and unchecking empties the selection. The sender must be a CheckBox.
            SetAllGroupMsrs();

            CheckBox chk = sender as CheckBox;
            Current_SelectedMeasurementIDs.Value = (chk.Checked) ? _allGroupsMsrsKeys : "";

            _logger.Exit("GridView_UpdateAllMsrs");
        }

        protected void nodeMeasurementsGroup_Select(object sender, EventArgs e)
        {
            _logger.Entry("nodeMeasurementsGroup_Select");
            
            // Page_Load has already switched SelectedMeasurementGroup to the newly selected node.
            // These steps discard pending edits and reload the selection, check-all, functions and
            // rules for the new group.
            ResetChangeHiddenFields();
            SetSelectedMsrIDs();
            UpdateMeasurementsPanel();

            _logger.Exit("nodeMeasurementsGroup_Select");
        }

        protected void btn_Cancel(object sender, EventArgs e)
        {
            _logger.Entry("btn_Cancel");

            // This report's session cache entry is dropped before the client script closes the
            // dialog.
            ClearReportGroupsWithData();

            ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), "closeWin();", true);

            _logger.Exit("btn_Cancel");
        }

        protected void btn_OK(object sender, EventArgs e)
        {
            _logger.Entry("btn_OK");

            // After saving, the definition is looked up again because UpdateWebPart may have
            // created and attached a new one. SetSelectedMsrIDs is called explicitly because
            // InitSelectedGroupDefinition skips it on postbacks.
            UpdateWebPart();
            InitSelectedGroupDefinition();
            SetSelectedMsrIDs();

            UpdateMeasurementsGrid();
            
            ClearReportGroupsWithData();

            // The script refreshes the active web part in the opening window and then closes the
            // dialog.
            ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), @"GetRadWindow().BrowserWindow.RefreshActiveWebPart();GetRadWindow().Close();", true);

            _logger.Exit("btn_OK");
        }

        protected void btn_Apply(object sender, EventArgs e)
        {
            _logger.Entry("btn_Apply");

            UpdateWebPart();

            // SelectedGroupDefinition still holds the value read before the save, so a group saved
            // for the first time does not have its icon changed here.
            if ((SelectedGroupDefinition != null) && (SelectedGroupSettings != null))
            {
                // Tree nodes are matched by tooltip, which holds the group's FullName.
                TreeNode treeNode = GetTreeNode(SelectedGroupSettings.FullName);

                if (treeNode != null)
                {
                    // The acknowledged icon marks a group with saved measurements, and the empty
                    // icon marks one without.
                    if (SelectedGroupDefinition.Measurements.Count > 0)
                    {
                        treeNode.ImageUrl = "~/Trend/Images/stbic_ack.png";
                    }
                    else
                    {
                        treeNode.ImageUrl = "~/Trend/Images/ti_monitor_Empty.gif";
                    }
                }
            }
            // Re-reading the definition and the selection lets the grid and hidden fields show the
            // saved state while the dialog stays open.
            InitSelectedGroupDefinition();
            SetSelectedMsrIDs();

            UpdateMeasurementsGrid();

            String jscriptToExec = @"GetRadWindow().BrowserWindow.RefreshActiveWebPart();";
            ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), jscriptToExec, true);

            _logger.Exit("btn_Apply");
        }

        public void ShowGroupsRulesDialog()
        {
            _logger.Entry("ShowGroupsRulesDialog");

            // Opens the rules dialog on the client once the page has loaded.
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), "ShowGroupRulesDlg();", true);
            _logger.Exit("ShowGroupsRulesDialog");
        }

        private void UpdateWebPart()
        {
            _logger.Entry("UpdateWebPart");

            _logger.Debug(String.Format("SelectedMeasurementGroup = {0} ",SelectedMeasurementGroup));

            // Nothing is saved without a selected group, but the change flags are still reset at
            // the end.
            if (!String.IsNullOrEmpty(SelectedMeasurementGroup))
            {

                _logger.Debug(String.Format("SelectedMeasurementGroup is not empty", String.Empty));
                _logger.Debug(String.Format("MeasurementsSelectionMode is all or specific", String.Empty));

                //Fill GroupDefinition with data
                GroupDefinition currDef;
                // With no saved definition for this group, a new one is built here and attached to
                // the web part further down.
                if(SelectedGroupDefinition == null)
                {
                    currDef = new GroupDefinition();
                    currDef.GroupType = SelectedMeasurementGroup; 
                }
                else
                {
                    currDef = SelectedGroupDefinition;
                }

                //Check if SelectAll
                if (Current_SelectAll.Value.Equals("1"))
                {
                    currDef.SelectAll = true;
                }
                else
                {
                    currDef.SelectAll = false;
                }
                //Set the new Last_SelectAll
                Last_SelectAll.Value = Current_SelectAll.Value;
            
                //Check MsrValueTypes
                currDef.MsrValueTypes.Clear();
                // Current_SelectedStatisticalFunctions holds '#'-separated MsrValueType names, and
                // Enum.Parse throws ArgumentException on a name that is not a member. An empty
                // value leaves MsrValueTypes empty and the measurements untouched.
                if (!String.IsNullOrEmpty(Current_SelectedStatisticalFunctions.Value))
                {
                    string[] newMsrValues = Current_SelectedStatisticalFunctions.Value.Split(new char[] { '#' });
                    foreach (string valueTypeValue in newMsrValues)
                    {
                        MsrValueType valueType = (MsrValueType)Enum.Parse(typeof(MsrValueType), valueTypeValue);
                        currDef.MsrValueTypes.Add(valueType);
                    }

                    // Each saved measurement is rebuilt, keeping only the value definitions of the
                    // chosen types. Example: with X and Y chosen, a measurement holding
                    // definitions for X and Z keeps only X.
                    Dictionary<MeasurementKey, MeasurementDefinition> newMeasurements = new Dictionary<MeasurementKey, MeasurementDefinition>();
                    foreach(KeyValuePair<MeasurementKey, MeasurementDefinition> currMsrKeyValuePair in currDef.Measurements)
                    {
                        MeasurementDefinition currMsr = new MeasurementDefinition(currMsrKeyValuePair.Key);
                        foreach (string valueTypeValue in newMsrValues)
                        {
                            MsrValueType valueType = (MsrValueType)Enum.Parse(typeof(MsrValueType), valueTypeValue);
                            if (currMsrKeyValuePair.Value.MsrValuesDefinitions.ContainsKey(valueType))
                            {
                                currMsr.MsrValuesDefinitions.Add(valueType, currMsrKeyValuePair.Value.MsrValuesDefinitions[valueType]);
                            }
                        }
                        newMeasurements.Add(currMsrKeyValuePair.Key, currMsr);
                    }
                    currDef.Measurements = newMeasurements;
                }
                //Set the new Last_SelectedStatisticalFunctions
                Last_SelectedStatisticalFunctions.Value = Current_SelectedStatisticalFunctions.Value;

                //Check group rules
                currDef.GroupRules.Clear();
                // Rules are ';'-separated patterns, the same separator LoadGroupRules uses to join
                // them, and each becomes a Regex with a one-second match timeout. An invalid
                // pattern makes the constructor throw ArgumentException, and an empty rules string
                // yields one empty pattern, which matches any name.
                if (!String.IsNullOrEmpty(Current_GroupHasRules.Value) && Current_GroupHasRules.Value.Equals("1"))
                {
                    currDef.UsesRules = true;

                    String[] groupRules = Current_GroupRules.Value.Split(';');
                    foreach (String rule in groupRules)
                    {
                        currDef.GroupRules.Add(new Regex(rule, RegexOptions.None, TimeSpan.FromSeconds(1)));
                    }
                }
                else
                {
                    currDef.UsesRules = false;
                }
                //Set the new Last_GroupHasRules
                Last_GroupHasRules.Value = Current_GroupHasRules.Value;
                
                //Set the new Last_GroupRules
                Last_GroupRules.Value = Current_GroupRules.Value;

                //Fix Last_GroupHasRules's Value used to index the proper dialog name
                if ((Current_GroupHasRules.Value != null) && (Current_GroupHasRules.Value.Equals("1")))
                {
                    // The link text tells the user whether rules exist to edit or must first be
                    // defined.
                    linkGroupRules.Text = Translate("EditAutomaticSelectionRules");
                }
                else
                {
                    linkGroupRules.Text = Translate("DefineAutomaticSelectionRule");
                }
                
                //Check the selected measurements
                if (!currDef.SelectAll)
                {
                    _logger.Debug(String.Format("Current_SelectedMeasurementIDs.Value are : {0}", Current_SelectedMeasurementIDs.Value));

                    //Keep the selected measurements
                    Dictionary<MeasurementKey, MeasurementDefinition> newMeasurements = new Dictionary<MeasurementKey, MeasurementDefinition>();
                    // With SelectAll off, the saved measurements are replaced by exactly the keys
                    // listed in Current_SelectedMeasurementIDs; an empty list clears them all.
                    if (!String.IsNullOrEmpty(Current_SelectedMeasurementIDs.Value))
                    {
                        
                        // Keys are '&'-separated, and empty tokens, such as those from a doubled
                        // '&', are skipped.
                        string[] msrKeys = Current_SelectedMeasurementIDs.Value.Split(new char[] { '&' });

                        foreach (string currMsrKeyFromArr in msrKeys)
                        {
                            if (!string.IsNullOrEmpty(currMsrKeyFromArr))
                            {
                                _logger.Debug(String.Format("Current msrKey is : {0}", currMsrKeyFromArr));

                                // Each token drops its first and last character, then splits on
                                // ';' into fields read by position (type, name, machine) with
                                // their 'type=', 'name=' and 'machine=' prefixes removed. Example:
                                // inner text 'type=T;name=N;machine=M' gives the key (T, N, M).
                                // Missing fields stay empty and extra ones are ignored.
                                string[] msrAttributes = currMsrKeyFromArr.Substring(1, currMsrKeyFromArr.Length - 2).Split(new char[] { ';' });
                                string msrType = String.Empty;
                                string msrName = String.Empty;
                                string msrMachine = String.Empty;
                                _logger.Debug(String.Format("msrAttributes.Length : {0}", msrAttributes.Length));

                                int index;
                                for (index = 0; index < msrAttributes.Length; ++index)
                                {
                                    switch (index)
                                    {
                                        case 0: //Type
                                            msrType = msrAttributes[index].Replace("type=", "");
                                            break;

                                        case 1: //Name
                                            msrName = msrAttributes[index].Replace("name=", "");
                                            break;

                                        case 2: //Machine
                                            msrMachine = msrAttributes[index].Replace("machine=", "");
                                            break;

                                        default:
                                            break;
                                    }
                                }
                                _logger.Debug(String.Format("msrType : {0} ;msrName : {1} ;msrType : {2} ; index : {3}"
                                                            ,msrType,msrName,msrMachine,index)
                                            );
                                MeasurementKey newMsrKey = new MeasurementKey(msrType, msrName, msrMachine);
                                // A key listed twice is taken once. An already saved measurement
                                // is kept with its value definitions, and a new one starts bare.
                                if (!newMeasurements.ContainsKey(newMsrKey))
                                {
                                    if (!currDef.Measurements.ContainsKey(newMsrKey))
                                    {
                                        _logger.Debug(String.Format("Adding key {0}", newMsrKey));

                                        MeasurementDefinition newMsr = new MeasurementDefinition(newMsrKey);
                                        newMeasurements[newMsrKey] = newMsr;
                                    }
                                    else
                                    {
                                        newMeasurements[newMsrKey] = currDef[newMsrKey];
                                    }
                                }
                            }
                        }
                    }
                    // Last_SelectedMeasurementIDs is updated only on this path; with SelectAll on,
                    // it keeps its earlier value.
                    currDef.Measurements.Clear();
                    currDef.Measurements = newMeasurements;
                    
                    //Set the new Last_SelectedMeasurementIDs
                    Last_SelectedMeasurementIDs.Value = Current_SelectedMeasurementIDs.Value;
                }
            
                //Fill the currDef with all of the msrs when we select SelectAll or Group rules
                currDef.Measurements = PopulateMsrsForGroupDefinition(currDef, ReportObject.RunsData);
 
                //Set the TabElement and the appropriate webpart with our currDef, if we don't have a measurement group defined.
                if (null == SelectedGroupDefinition)
                {
                    // Before this point, PopulateMsrsForGroupDefinition has added run-data
                    // measurements for SelectAll or rules. A new definition is then added to the
                    // web part's group list, which is created first when the web part has none;
                    // with no current web part, nothing is attached.
                    if ( null == WebPartGroups && ( null != CurrentWebPart ) )
                    {
                        CurrentWebPart.MeasurementGroups = new List<GroupDefinition>();
                    }
                    if ( null != WebPartGroups )
                    {
                        WebPartGroups.Add(currDef); 
                    }
                }

                //SAVE
                _logger.Debug(String.Format("SaveTab", String.Empty));
                // The whole tab holding the web part is saved under the report ID, and then the
                // report's last-modified user is recorded.
                TabsManager.SaveTab(ReportObject.ID, ReportObject.GetTab(TabID));
                ReportObject.UpdateLastModified(CurrentUserName);            
            }

            // Runs even when nothing was saved, so the browser always sees no pending change after
            // this call.
            ResetChangeHiddenFields();
            _logger.Exit("UpdateWebPart");
        }

        /// <summary>
        /// Clears any placed for the current report object in the report group with data.
        /// </summary>
        private void ClearReportGroupsWithData()
        {
            _logger.Entry("ClearReportGroupsWithData");

            // The session holds a dictionary of group lists keyed by report ID. Only this report's
            // entry is removed and the dictionary is stored back; a session value of another type
            // is left alone.
            if (Session["ReportsGroupsWithData"] != null)
            {
                _logger.Debug("ClearReportGroupsWithData - Trying to extract Session['ReportsGroupsWithData']");
                Dictionary<Int32, List<GroupSettings>> reportGroupsWithData = Session["ReportsGroupsWithData"] as Dictionary<Int32, List<GroupSettings>>;

                if (reportGroupsWithData != null && reportGroupsWithData.ContainsKey(ReportObject.ID))
                {
                    reportGroupsWithData.Remove(ReportObject.ID);
                    Session["ReportsGroupsWithData"] = reportGroupsWithData;
                }
            }

            _logger.Exit("ClearReportGroupsWithData");
        }

        protected void UpdateMeasurementsGrid()
        {
            _logger.Entry("UpdateMeasurementsGrid");
            
            RefreshMeasurementsGrid();

            _logger.Exit("UpdateMeasurementsGrid");
        }

        protected void RefreshMeasurementsGrid()
        {
            _logger.Entry("RefreshMeasurementsGrid");  

            // Rebinding raises GridView_RowDataBound for each row, and Update() sends the
            // measurements update panel back to the browser.
            gridview.DataBind();
            updatePanelMeasurement.Update();
            
            _logger.Exit("RefreshMeasurementsGrid");
        }
        
        protected void BuildMeasurementGroupsTree()
        {
            _logger.Entry("BuildMeasurementGroupsTree");

            string lastCategoryName = string.Empty; //We use this variable to indicate whether we already built the tree node for the category.
            // Index of the most recent category node, under which the following groups are added.
            Int32 lastIncreasedIndex = -1;

            // '1' tells the client that there are no groups at all.
            if (ReportGroupsWithData.Count <= 0)
            {
                //There are no groups at all
                IsMeasurementGroupsTreeEmpty.Value = "1";
            }
            else
            {
                IsMeasurementGroupsTreeEmpty.Value = "0";
            }

            //Clear the tree
            treeMeasurementGroups.Nodes.Clear();

            //Fix the tree - PCER99174
            treeMeasurementGroups.Attributes["onmouseup"] = "return CheckIfNodeChanged();";
            
            //Build the tree according to the ReportGroupsWithData list that has groups with data
            string formattedGroupName;
            StringCollection __groupCollection = new StringCollection();
            foreach (GroupSettings currGroup in ReportGroupsWithData)
            {
                TreeNode tnGroup;
                formattedGroupName = currGroup.FullName;
    
                //Building up our group name, which will be shown on the tree in the MeasurementList.aspx's tree node.
                
                //If we don't have our group name in the tree yet, we must add a category for future use.
                if ( (treeMeasurementGroups.Nodes.Count<=0) || (!lastCategoryName.Equals(currGroup.CategoryName)) )
                {                       
                    // A category node is started whenever the category differs from the previous
                    // group's. Groups must therefore arrive grouped by category, because a
                    // category that reappears after another one gets a second node.
                    TreeNode tnCategory = new TreeNode(currGroup.CategoryName);
                    tnCategory.SelectAction = TreeNodeSelectAction.None;
                    tnCategory.ToolTip = currGroup.CategoryName;
                    tnCategory.Value = "false#"; //The value format [1st: field is true/false according to it IsData ; 2nd: is for the ID in case it has data]
                    treeMeasurementGroups.Nodes.Add(tnCategory);
                    lastCategoryName = currGroup.CategoryName;
                    ++lastIncreasedIndex;
                }

                // Example: a 30-character name becomes its first 25 characters plus '...', while a
                // 28-character name is kept because cutting it would not shorten it.
                if (formattedGroupName.Length > MAX_GROUP_LENGTH + LONG_GROUP_SUFFIX.Length)
                {
                    formattedGroupName = formattedGroupName.Substring(0, MAX_GROUP_LENGTH) + LONG_GROUP_SUFFIX;
                }
                String valueOfNode;
                // Node value format is
                // 'true#ID#InternalName#ShortName#CategoryName#AllowAggregation'.
                // GetTreeNodeInternalName reads field 2, so the order of these fields must not
                // change.
                valueOfNode = String.Format("true#{0}#{1}#{2}#{3}#{4}", currGroup.ID, currGroup.InternalName, currGroup.ShortName, currGroup.CategoryName, currGroup.AllowAggregation);
                tnGroup = new TreeNode(formattedGroupName, valueOfNode);
                tnGroup.ToolTip = currGroup.FullName;
               
                // InternalName is compared here with GroupType values, the same match
                // InitSelectedGroupSettings relies on; a group with saved measurements gets the
                // acknowledged icon.
                if (WebPartGroupsNames.Contains(currGroup.InternalName))
                {
                    tnGroup.ImageUrl = "~/Trend/Images/stbic_ack.png"; 
                }
                else
                {
                    tnGroup.ImageUrl = "~/Trend/Images/ti_monitor_Empty.gif"; 
                }

                _logger.Debug(String.Format("Adding the following group [With Data] to the tree : Category = {0} ; ID = {1} ; Formatted Name = {2} ; Internal Name = {3} ; Short Name = {4} ; Full Name = {5} ; AllowAggregation = {6}",
                                            currGroup.CategoryName,currGroup.ID,formattedGroupName,currGroup.InternalName,currGroup.ShortName,currGroup.FullName,currGroup.AllowAggregation));

                __groupCollection.Add(currGroup.InternalName);
                // Each group goes under the most recently added category node.
                treeMeasurementGroups.Nodes[lastIncreasedIndex].ChildNodes.Add(tnGroup);
            }
           
            _logger.Exit("BuildMeasurementGroupsTree");
        }
        
        /// <summary>
        /// Gets the first available group.
        /// </summary>
        /// <returns>The tree node text for the first available group</returns>
        protected string GetFirstAvailableGroup()
        {
            _logger.Entry("GetFirstAvailableGroup");
            lblMeasurementPanel.Text = Translate("SelectedTrendDataType");
            
            // Only the first child of the first category is considered; when there is none, the
            // label keeps its translated default text and null is returned.
            if (null != treeMeasurementGroups)
            {
                if ((treeMeasurementGroups.Nodes.Count > 0) && (treeMeasurementGroups.Nodes[0].ChildNodes.Count > 0))
                {
                    _logger.Debug(String.Format("GetFirstAvailableGroup first available tree node is :  {0}",treeMeasurementGroups.Nodes[0].ChildNodes[0].Text));

                    lblMeasurementPanel.Text = treeMeasurementGroups.Nodes[0].ChildNodes[0].ToolTip;
                    // Marking the node selected lets later postbacks read the same group through
                    // SelectedNode.
                    treeMeasurementGroups.Nodes[0].ChildNodes[0].Selected = true;

                    _logger.Debug("GetFirstAvailableGroup - First Available Group is :" + treeMeasurementGroups.Nodes[0].ChildNodes[0].Text);
                    _logger.Exit("GetFirstAvailableGroup");
                    return GetTreeNodeInternalName(treeMeasurementGroups.Nodes[0].ChildNodes[0]);
                }
            }
            return null;
        }

        	
        /// <summary>
        /// Gets the selected measurement group.
        /// </summary>
        /// <returns>The tree node text for the selected group</returns>
        protected string GetSelectedMeasurementGroupNodeID()
        {
            _logger.Debug("GetSelectedMeasurementGroupNodeID");

            lblMeasurementPanel.Text = Translate("SelectedTrendDataType");
            // On postbacks the tree's selected node is the user's last choice. With nothing
            // selected, or with a category node (value 'false#'), null is returned and the label
            // keeps its default.
            if ((null != treeMeasurementGroups) && (null != treeMeasurementGroups.SelectedNode) )
            {
                TreeNode tnGroup = treeMeasurementGroups.SelectedNode;
                _logger.Debug("GetSelectedMeasurementGroupNodeID selected treeNode was fetched");

                tnGroup.Selected = true;

                string[] treeNodeValues = tnGroup.Value.Split(new char[] { '#' });
                if (treeNodeValues[0].Equals("true"))
                {
                    _logger.Debug(String.Format("GetSelectedMeasurementGroupNodeID - treeNodeValues[0] is true treeNodeValues[1] is : {0}",treeNodeValues[1]));
                    
                    lblMeasurementPanel.Text = tnGroup.ToolTip;
                    _logger.Exit("GetSelectedMeasurementGroupNodeID");
                    return GetTreeNodeInternalName(tnGroup);
                }
                else
                {
                    _logger.Debug("GetSelectedMeasurementGroupNodeID exit - treeNodeValues[0] is false");
                    _logger.Exit("GetSelectedMeasurementGroupNodeID");
                    return null;
                }
            }
            return null;
        }

        private TreeNode GetTreeNode(string groupName)
        {
            _logger.Entry("GetTreeNode");

            // Searches every category for a group node whose tooltip (the group's FullName) equals
            // groupName. The search only runs when the first category has children; otherwise, or
            // with no match, it returns null.
            if (treeMeasurementGroups != null && treeMeasurementGroups.Nodes.Count > 0 && treeMeasurementGroups.Nodes[0].ChildNodes.Count > 0)
            {
                foreach (TreeNode category in treeMeasurementGroups.Nodes)
                {
                    foreach (TreeNode node in category.ChildNodes)
                    {
                        if (node.ToolTip.Equals(groupName))
                            return node;
                    }
                }

                _logger.Exit("GetTreeNode");
            }

            return null;
            
        }
        
        /// <summary>
        /// Gets the tree node internal name.
        /// </summary>
        /// <param name="tnGroup">The tn group.</param>
        /// <returns></returns>
        private static string GetTreeNodeInternalName(TreeNode tnGroup)
        {
            if ((tnGroup != null) && (!String.IsNullOrEmpty(tnGroup.Value)))
            {
                String[] treeNodeValues = tnGroup.Value.Split(new char[] { '#' });
                // Example: the value 'true#ID#Name#...' gives 'Name', while a category value
                // 'false#' or a value with fewer than three fields gives null. Convert.ToBoolean
                // throws on a first field that is not 'true' or 'false'.
                if (Convert.ToBoolean(treeNodeValues[0]) && treeNodeValues.Length >= 3)
                {
                    return treeNodeValues[2];
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Updates the measurements panel.
        /// </summary>
        private void UpdateMeasurementsPanel()
        {
            _logger.Entry("UpdateMeasurementsPanel");

            // Each part reads SelectedGroupDefinition, and the functions list also needs
            // SelectedGroupSettings, so the selected group must be set before this runs.
            UpdateCheckAll();
            UpdateStatisticalFunctionsPane();
            LoadGroupRules();

            _logger.Exit("UpdateMeasurementsPanel");
        }

        /// <summary>
        /// Updates the CheckAll option.
        /// </summary>
        private void UpdateCheckAll()
        {
            _logger.Entry("UpdateCheckAll");

            Last_SelectAll.Value = "0"; //Init with false to avoid exceptions
            if (SelectedGroupDefinition != null)
            {
                Last_SelectAll.Value = (SelectedGroupDefinition.SelectAll) ? "1" : "0";
            }
            // Current_SelectAll starts equal to the saved value.
            Current_SelectAll.Value = Last_SelectAll.Value;

            _logger.Exit("UpdateCheckAll");
        }

        /// <summary>
        /// Updates the statistical functions panel.
        /// </summary>
        private void UpdateStatisticalFunctionsPane()
        {
            _logger.Entry("UpdateStatisticalFunctionsPane");

            LoadDataforStatisticalList();
            LoadWebPartSelectionforStatisticalList();

            _logger.Exit("UpdateStatisticalFunctionsPane");
        }


        /// <summary>
        /// Loads the data for statistical list.
        /// </summary>
        private void LoadDataforStatisticalList()
        {
            _logger.Entry("LoadDataforStatisticalList");

            listFunctionsList.Items.Clear();

            if (SelectedGroupSettings != null)
            {
                // Items list the value types the group supports. Each item's text comes from
                // resources keyed by the enum name, and its value is the enum name itself, which
                // Enum.Parse reads back.
                foreach (MsrValueType valueType in SelectedGroupSettings.SupportedMsrValueTypes)
                {
                    string groupName = Resources.ResourceManager.GetString(valueType.ToString());
                    listFunctionsList.Items.Add(new ListItem(groupName, valueType.ToString()));
                }
            }

            _logger.Exit("LoadDataforStatisticalList");
        }

        /// <summary>
        /// Loads the web part selection for statistical list.
        /// </summary>
        private void LoadWebPartSelectionforStatisticalList()
        {
            _logger.Entry("LoadWebPartSelectionforStatisticalList");

            // The selection is cleared first, then items whose type the definition holds are
            // selected. Example: items X, Y and Z with saved types Y and Z give Last_ the value
            // 'Y#Z'.
            listFunctionsList.ClearSelection();

            Last_SelectedStatisticalFunctions.Value = "";

            if (SelectedGroupDefinition != null)
            {
                foreach (ListItem li in listFunctionsList.Items)
                {
                    MsrValueType msrValueValue = (MsrValueType)Enum.Parse(typeof(MsrValueType), li.Value);
                    if (SelectedGroupDefinition.MsrValueTypes.Count > 0 && SelectedGroupDefinition.MsrValueTypes.Contains(msrValueValue))
                    {
                        li.Selected = true;

                        if (String.IsNullOrEmpty(Last_SelectedStatisticalFunctions.Value))
                        {
                            Last_SelectedStatisticalFunctions.Value += li.Value;
                        }
                        else
                        {
                            Last_SelectedStatisticalFunctions.Value += "#" + li.Value;
                        }
                    }
                }
            }

            if (ChangeWasMade.Value.Equals("0")) //If true, we keep the current list, as we don't want to overwrite the changed list
            {
                Current_SelectedStatisticalFunctions.Value = Last_SelectedStatisticalFunctions.Value;
            }

            _logger.Exit("LoadWebPartSelectionforStatisticalList");
        }

        /// <summary>
        /// Loads the group rules.
        /// </summary>
        private void LoadGroupRules()
        {
            _logger.Entry("LoadGroupRules");

            //Init as don't use rules
            Last_GroupHasRules.Value = "0";
            Last_GroupRules.Value = "";

            if (SelectedGroupDefinition != null)
            {
                // The link text defaults to defining a rule and switches to editing when the
                // definition uses rules.
                linkGroupRules.Text = Translate("DefineAutomaticSelectionRule");

                if (SelectedGroupDefinition.UsesRules)
                {
                    linkGroupRules.Text = Translate("EditAutomaticSelectionRules");

                    Last_GroupHasRules.Value = "1";

                    string groupRules = string.Empty;
                    // Patterns are joined with ';', the separator UpdateWebPart splits on, and
                    // Regex.ToString gives each pattern's text.
                    foreach (Regex currRule in SelectedGroupDefinition.GroupRules)
                    {
                        if (!groupRules.Equals(String.Empty))
                        {
                            groupRules += ";";
                        }
                        groupRules += currRule.ToString();
                    }
                    Last_GroupRules.Value = groupRules;
                }
            }

            //Setting the current_* = last_*
            Current_GroupHasRules.Value = Last_GroupHasRules.Value;
            Current_GroupRules.Value = Last_GroupRules.Value;

            _logger.Exit("LoadGroupRules");
        }
        #region Resetters and Updaters

        /// <summary>
        /// Resets the change hidden fields.
        /// </summary>
        private void ResetChangeHiddenFields()
        {
            _logger.Entry("ResetChangeHiddenFields");

            // Every change flag returns to '0'. LoadWebPartSelectionforStatisticalList checks
            // ChangeWasMade to decide whether to overwrite the browser's function list.
            AreStatisticalFunctionsSelectionChanged.Value = "0";
            AreNewMeasurementsAdded.Value = "0";
            AreMeasurementsRemoved.Value = "0";
            AreGroupRulesChanged.Value = "0";

            ChangeWasMade.Value = "0";

            _logger.Exit("ResetChangeHiddenFields");
        }

        #endregion

        #region SelectionRules
        /// <summary>
        /// Adds to Measurements, in place, every run measurement of the group's type that is not
        /// yet present, when SelectAll is on or when rules are on and match its name. It returns
        /// that same dictionary, or null for a null definition. Example: SelectAll off, rules on,
        /// and runs holding names N1 and N2 with only N1 matching add only N1's key; with both
        /// flags off nothing changes.
        /// </summary>
        public Dictionary<MeasurementKey, MeasurementDefinition> PopulateMsrsForGroupDefinition(GroupDefinition groupDefinition, IList<PublishedRun> runsData)
        {
            if (groupDefinition != null)
            {
                if (groupDefinition.SelectAll || groupDefinition.UsesRules)
                {
                    foreach (PublishedRun currRun in runsData)
                    {
                        foreach (MeasurementData msrData in currRun.Measurements)
                        {
                            // The ContainsKey test keeps a measurement seen in several runs from
                            // being added twice, which Dictionary.Add would reject with an
                            // exception.
                            if ((msrData.Type.Equals(groupDefinition.GroupType)) && (!groupDefinition.Measurements.ContainsKey(msrData.Key)))
                            {
                                if(groupDefinition.SelectAll || (groupDefinition.UsesRules && groupDefinition.IsMsrNameSupportedByRules(msrData.Name)))
                                {
                                    groupDefinition.Measurements.Add(msrData.Key, new MeasurementDefinition(msrData.Key));
                                }
                            }
                        }
                    }
                }
                return groupDefinition.Measurements;
            }
            return null;
        }
        #endregion
       
        #region Formatting string according to a received width
        /// <summary>
        /// Formatting the received string
        /// </summary>
        /// <param name="sourceString">the destination string</param>
        /// <param name="maxLenght">the desired string size</param>
        /// <returns>The formatted string according to the maximum size that was received</returns>
        protected string FormatStringAccordingToMaxLenght(String sourceString, Int32 maxLenght)
        {
            _logger.Entry("FormatStringAccordingToMaxLenght");

            // Null or empty input, like a non-positive limit, gives an empty string.
            if (String.IsNullOrEmpty(sourceString))
            {
                _logger.Debug("string is empty ,exit");
                return "";
            }
            //Bad input - return empty string
            if (maxLenght <= 0) return "";


            if (sourceString.Length <= maxLenght)
            {
                return sourceString;
            }


            // Keeps maxLenght/2 - 2 leading characters, then the suffix, then maxLenght/2 trailing
            // ones. Example: a limit of 80 on 100 characters gives 38 + 3 + 40 = 81 characters.
            String resultAfterFormat = sourceString.Substring(0, (maxLenght / 2) - 2) + LONG_GROUP_SUFFIX;
            resultAfterFormat += sourceString.Substring(sourceString.Length - (maxLenght / 2), (maxLenght / 2));

            _logger.Exit("FormatStringAccordingToMaxLenght");

            return resultAfterFormat;
        }
        #endregion
    }    
}
