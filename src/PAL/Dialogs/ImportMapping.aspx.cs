/*
 * Lets the user pick another report in a tree and copy its measurement groups and measurement
 * mappings into the current report, which is named by the "currentReport" query value. A tree row
 * click posts back and Page_Load reads the HidTridClicked and HidSelectedReportID hidden fields.
 * If two different reports are set, it enables the grid that lists the current report's data sets,
 * and each row's combo offers the chosen report's data sets of the same type. btnOK_Click collects
 * the row pairings and needs at least two of them. ImportMappings then copies groups and mappings
 * and saves, and a client script closes the dialog with both counts. The presenters and the grid
 * table are built lazily and cached for one request.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Web.UI;
using IXVEVO.PC.Common.Interfaces;
using IXVEVO.PC.PAL.Model;
using IXVEVO.PC.PAL.Model.Data;
using IXVEVO.PC.PAL.PresentationModel;
using IXVEVO.PC.PAL.PresentationModel.Model;
using IXVEVO.PC.PAL.PresentationModel.PresenterApi;
using IXVEVO.PC.PAL.PresentationModel.PresenterImpl;
using IXVEVO.PC.Web.UI.UserSite.Common.WebUIAdapters;
using IXVEVO.PAL.Common.Util;
using IXVEVO.PC.Web.UI.UserSite.PCWeb;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs
{
    public partial class ImportMapping : PALPageBase
    {
        /// <summary>
        /// Holds -1 while no report is chosen, but the ChosenReport getter overwrites it on every
        /// read.
        /// </summary>
        private int _chosenReport = -1;
        /// <summary>
        /// Cell positions of the data type, the current-report text and the combo box in each grid
        /// row; ItemDataBound and btnOK_Click both index cells with them.
        /// </summary>
        private const int TYPE_CELL_INDEX = 2;
        private const int CURRENT_REPORT_CELL_INDEX = 3;
        private const int COMBO_CELL_INDEX = 4;
        /// <summary>
        /// The {0} slot receives translated text for lblMessages.
        /// </summary>
        private const string MSG_WARN_FORMAT = "<table class='InfoMessage' style='width:100%;'><tr><td><img src='../../Images/OneVoice/stat_mino_16.png' /></td><td><font color='red'>{0}</font></td></tr></table>";

        private DataTable _currentReportItemsData;
        private string _currentReport;
        private Presenter _currentReportPresenter;
        private Presenter _importedReportPresenter;

        #region Event Handlers
        protected void Page_Load(object sender, EventArgs e)
        {
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid));
            PageHeaderManager.RegisterJavascriptInclude(this, "ImportMapping.js", ResolveUrl("~/PAL/Dialogs/ImportMapping.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "List.min.js", ResolveUrl("~/JS/List.min.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "PALReportsTree.ascx.js", ResolveUrl("~/PCWeb/PALReportsTree.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "TridPAL.js", ResolveUrl("~/PCWeb/TridPAL.js"));
            PageHeaderManager.RegisterJavascriptInclude(Page, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));

            // Step 2 starts disabled on every request and is enabled only by a tree-click postback
            // that carries two different reports.
            Step2DivEnabled = false;
            lblMessages.Text = "";
            // "1" marks a postback from the tree. It is reset to "0" so that later postbacks, such
            // as OK, do not run this branch again.
            if (HidTridClicked.Value.Equals("1"))
            {
                HidTridClicked.Value = "0";
                if (!CurrentReport.Equals("-1") & (ChosenReport != -1))
                {
                    // Shows the current report, the chosen report id and how many measurement
                    // mappings the chosen report has.
                    lblReportsNames.Text = Translate("ChosenReport", Server.HtmlEncode(CurrentReport), ChosenReport, ImportedReportPresenter.GetReportsPresenter().ReportProperties.MeasurementMappings.Count);
                    // The comparison is on text, so current "12" and chosen 12 give the warning
                    // and leave step 2 disabled.
                    if (CurrentReport.Equals(ChosenReport.ToString()))
                    {
                        lblMessages.Text = string.Format(MSG_WARN_FORMAT, Translate("SameReports"));
                        return;
                    }
                    Step2DivEnabled = true;
                    // Rebind raises NeedDataSource and then ItemDataBound for each row, which
                    // fills the combos.
                    GridViewControl.Rebind();
                }
            }
        }
        /// <summary>
        /// Setting it adds or removes the div's Disabled attribute and swaps the grid source
        /// between the current report's items and an empty array; reading it returns the grid's
        /// Enabled state.
        /// </summary>
        protected bool Step2DivEnabled
        {
            get { return reportItemsList.Enabled; }
            set
            {
                if (value)
                {
                    divDataSetsMapping.Attributes.Remove("Disabled");
                    reportItemsList.DataSource = GetListDataSource();
                }
                else
                {
                    divDataSetsMapping.Attributes.Add("Disabled", "");
                    reportItemsList.DataSource = new string[0];
                }
                reportItemsList.Enabled = value;
                reportItemsList.ClientSettings.Selecting.AllowRowSelect = value;
                Label2.Enabled = value;
            }
        }
        #endregion

        #region RadGrid
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            this.GridViewControl.NeedDataSource += this.GridViewControl_NeedDataSource;
            this.GridViewControl.ItemDataBound += this.GridViewControl_ItemDataBound;
            this.GridViewControl.AllowPaging = false;
            this.GridViewControl.Culture = Thread.CurrentThread.CurrentUICulture;
            this.GridViewControl.MasterTableView.TableLayout = Telerik.Web.UI.GridTableLayout.Fixed;

        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Row selection in the tree calls the client function ClientClick and posts back,
            // which is how Page_Load sees a new selection.
            tree.GridViewControl.ClientSettings.ClientEvents.OnRowSelected = "ClientClick";
            tree.GridViewControl.ClientSettings.EnablePostBackOnRowClick = true;
        }
        protected void GridViewControl_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            this.GridViewControl.DataSource = GetListDataSource();
        }
        private void GridViewControl_ItemDataBound(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridDataItem)
            {
                // The combo is taken as the second control of its cell.
                RadComboBox combo = (RadComboBox)e.Item.Cells[COMBO_CELL_INDEX].Controls[1];
                string dataType = e.Item.Cells[TYPE_CELL_INDEX].Text;
                // Only chosen-report data sets whose type matches this row's Type cell are
                // offered.
                foreach (string itemID in GetChosenReportItems(dataType))
                {
                    // For "7 - Traffic", Split gives "7 " and Substring drops the trailing space,
                    // so the item text is "7 - Traffic" and its value is "7".
                    var itemNum = itemID.Split('-')[0];
                    RadComboBoxItem cboItem = new RadComboBoxItem(itemID, itemNum.Substring(0, itemNum.Length - 1));
                    combo.Items.Add(cboItem);
                }
            }
        }
        protected void btnOK_Click(object sender, EventArgs e)
        {
            if (ChosenReport == -1)
            {
                lblMessages.Text = string.Format(MSG_WARN_FORMAT, Translate("ChooseReportErr"));
                return;
            }

            // Keys are current-report data set ids and values are chosen-report data set ids, both
            // as text.
            Dictionary<string, string> dsMappingsDict = new Dictionary<string, string>();
            foreach (GridDataItem dataItem in GridViewControl.MasterTableView.Items)
            {
                RadComboBox combo = (RadComboBox)dataItem.Cells[COMBO_CELL_INDEX].Controls[1];
                if (combo.SelectedItem != null)
                {
                    // Applies the same trimming as ItemDataBound to the row's "ID - Name" text.
                    var itemNum = dataItem.Cells[CURRENT_REPORT_CELL_INDEX].Text.Split('-')[0];
                    dsMappingsDict.Add(itemNum.Substring(0, itemNum.Length - 1), combo.SelectedItem.Value);
                }
            }

            // Fewer than two paired rows is rejected before anything is changed.
            if (dsMappingsDict.Count < 2)
            {
                lblMessages.Text = string.Format(MSG_WARN_FORMAT, Translate("DataSetsMappingErr"));
                return;
            }

            int numOfImportedMappings;
            int numOfImportedGroups;
            ImportMappings(dsMappingsDict, out numOfImportedMappings, out numOfImportedGroups);
            // The two counts are passed to the client closeDialog function.
            string script = string.Format("closeDialog('{0}', '{1}')", numOfImportedMappings, numOfImportedGroups);
            ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), script, true);
        }

        /// <summary>
        /// Yields nothing while no report is chosen. Enum.Parse throws if the type text is not a
        /// DataType name. Items are built lazily as the caller iterates.
        /// </summary>
        private IEnumerable<string> GetChosenReportItems(string type)
        {
            if (!HidSelectedReportID.Value.Equals("-1"))
            {
                var enumType = (DataType)Enum.Parse(typeof(DataType), type);
                foreach (ReportItemAdapter ri in ImportedReportPresenter.GetDataSetsPresenter().ReportData)
                    if (ri.ContextType == enumType)
                        yield return string.Format("{0} - {1}", ri.ID, ri.ContextName);
            }
        }
        #endregion

        #region Utility
        protected object GetListDataSource()
        {
            return CurrentReportItemsData;
        }
        /// <summary>
        /// Built once per page instance. When CurrentReport is "-1", the table has its columns but
        /// no rows.
        /// </summary>
        protected DataTable CurrentReportItemsData
        {
            get
            {
                if (_currentReportItemsData == null)
                {
                    _currentReportItemsData = CreateTableSchema();
                    if (!CurrentReport.Equals("-1"))
                    {
                        foreach (ReportItemAdapter ri in CurrentReportPresenter.GetDataSetsPresenter().ReportData)
                        {
                            var newRow = _currentReportItemsData.NewRow();
                            newRow["Type"] = ri.ContextType.ToString();
                            // This uses the same "ID - ContextName" format as
                            // GetChosenReportItems, which btnOK_Click relies on to strip the name
                            // back off.
                            newRow["CurrentReport"] = string.Format("{0} - {1}", ri.ID, ri.ContextName);
                            _currentReportItemsData.Rows.Add(newRow);
                        }
                    }
                }
                return _currentReportItemsData;
            }
        }

        private static DataTable CreateTableSchema()
        {
            var table = new DataTable
            {
                Columns = 
                    {
                        {"Type", typeof (string)},
                        {"CurrentReport", typeof(string)}
                    }
            };
            return table;
        }
        /// <summary>
        /// Groups are copied first, then mappings, and the properties are saved once at the end.
        /// </summary>
        private void ImportMappings(Dictionary<string, string> dsMappingsDict, out int numOfImportedMappings, out int numOfImportedGroups)
        {
            numOfImportedMappings = 0;
            numOfImportedGroups = 0;
            ReportProperties ir = ImportedReportPresenter.GetReportsPresenter().ReportProperties;
            ReportProperties cr = CurrentReportPresenter.GetReportsPresenter().ReportProperties;
            IReportsPresenter cp = CurrentReportPresenter.GetReportsPresenter();
            var currentDataSetsDict = CurrentReportPresenter.GetDataSetsPresenter().ReportData.ToDictionary(A => A.ID);

            foreach (var importedGroupKey in ir.Groups.Keys)
            {
                string name = importedGroupKey.Item1;
                DataType dataType = importedGroupKey.Item2;
                IEnumerable<string> meas = ir.Groups[importedGroupKey].Measurments;
                string regex = ir.Groups[importedGroupKey].Regex;
                Group group = new Group(name, meas, dataType, regex);
                // Groups are keyed by a (name, DataType) tuple. A missing key is added and an
                // existing one is updated, and both cases add to the group count.
                if (!cr.Groups.ContainsKey(importedGroupKey))
                {
                    cp.AddGroup(group);
                }
                else
                {
                    cp.UpdateMeasurementGroupings(importedGroupKey, group);
                }
                numOfImportedGroups++;
                // Group registration on the report items is refreshed after each group, before any
                // mapping is built.
                CurrentReportPresenter.GetDataSetsPresenter().RegisterGroupsInReportItems();
            }

            // Each imported mapping is rebuilt against the user's data set pairs, with items keyed
            // by current-report data set id.
            foreach (MeasurementMapping mm in ir.MeasurementMappings.Values)
            {
                var foundData = false;
                var items = new Dictionary<int, MappingItem>();
                foreach (string datasetKey in dsMappingsDict.Keys)
                {
                    MappingItem oldMappingItme = null;
                    // A pair whose chosen data set has no item in this mapping is skipped, so a
                    // mapping can be created with fewer items than there are pairs.
                    if (mm.MappingItems.ContainsKey(int.Parse(dsMappingsDict[datasetKey])))
                        oldMappingItme = mm.MappingItems[int.Parse(dsMappingsDict[datasetKey])];
                    else
                        continue;

                    string measurement = oldMappingItme.MappingItemName;
                    // foundData ends up true when a mapped measurement name is absent from the
                    // current data set's unfiltered names, and then the whole mapping is dropped.
                    if (!currentDataSetsDict[int.Parse(datasetKey)].TrafficData.GetNotFilteredMeasurementNames().Contains(measurement))
                    {
                        foundData = true;
                        break;
                    }
                    MappingItem mi = new MappingItem();
                    mi.ReportItemId = int.Parse(datasetKey);
                    mi.ReportItemType = oldMappingItme.ReportItemType;
                    mi.MappingItemName = oldMappingItme.MappingItemName;
                    items.Add(mi.ReportItemId, mi);
                }

                // Only mappings whose name is not already in the current report are created and
                // counted. For example, with three imported mappings, one existing name and one
                // missing measurement, the count is 1.
                if (foundData == false && !cr.MeasurementMappings.Keys.Contains(mm.Name))
                {
                    cp.CreateTrafficMeasurementMappings(mm.Name, items);
                    numOfImportedMappings++;
                }

            }
            cp.SaveReportProperties();
        }
        #endregion

        #region Properties
        protected string CurrentReport
        {
            get
            {
                // Cached after the first read. A missing or empty query value, or any exception
                // while reading it, yields "-1".
                if (String.IsNullOrEmpty(_currentReport))
                {
                    try
                    {
                        string temp = Request.QueryString["currentReport"];
                        _currentReport = !String.IsNullOrEmpty(temp) ? temp : "-1";
                    }
                    catch
                    {
                        _currentReport = "-1";
                    }
                }
                return _currentReport;
            }
        }
        protected int ChosenReport
        {
            get
            {
                // TryParse gives 0, not -1, for empty or non-numeric hidden values.
                int.TryParse(HidSelectedReportID.Value, out _chosenReport);
                return _chosenReport;
            }
        }
        protected Presenter CurrentReportPresenter
        {
            get
            {
                if (_currentReportPresenter == null)
                {
                    int currentReportID;
                    // "-1" parses to -1 and is passed to GetPresenter as is. The dashboard is
                    // loaded before the presenter is used.
                    int.TryParse(CurrentReport, out currentReportID);
                    _currentReportPresenter = PresenterManager.GetPresenter(currentReportID);
                    _currentReportPresenter.GetDashboardPresenter().Load();
                }
                return _currentReportPresenter;
            }
        }
        protected Presenter ImportedReportPresenter
        {
            get
            {
                // Stays null while HidSelectedReportID is "-1"; Page_Load only uses it after
                // checking ChosenReport.
                if ((_importedReportPresenter == null) & !HidSelectedReportID.Value.Equals("-1"))
                {
                    int importedReportId;
                    int.TryParse(HidSelectedReportID.Value, out importedReportId);
                    _importedReportPresenter = PresenterManager.GetPresenter(importedReportId);
                    _importedReportPresenter.GetDashboardPresenter().Load();
                }
                return _importedReportPresenter;
            }
        }

        /// <summary>
        /// Alias for reportItemsList, used by the grid event wiring and the OK handler.
        /// </summary>
        protected RadGrid GridViewControl
        {
            get { return reportItemsList; }
        }

        #endregion
    }
}
