/*
 * Drives the trend report list page: a grid of the user's reports sits beside an info panel where
 * the selected report's name and description can be edited, with toolbar actions to create,
 * duplicate, delete and view reports. Reports are loaded once through ReportsManager and cached in
 * Session["ProjectReports"] as a dictionary keyed by report ID. GetTrendReportData turns that
 * cache into a DataTable, and the save, delete and refresh actions keep the cache in step with the
 * store or clear it to force a reload. The selected report's ID is read from the selected row's
 * "ID" label each time the grid binds. Every grid change rebinds and then calls LoadTrendInfo to
 * refill the panel, and OnPreRender runs last to set the toolbar state.
 */
#region Using

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.UI;
using IXVEVO.PC.Trending.Presentation;
using IXVEVO.PC.Web.UI.WebControls;
using System.Web.UI;
using IXVEVO.PC.Web.UI.UserSite.Trend;
using IXVEVO.PC.Trending.Business.ReportManagement;
using AjaxControlToolkit;
using System.Web.Services.Protocols;
using System.Web.Services;

#endregion Using

namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class Trending : TrendingPersistBase
    {
        /// <summary>
        /// Resource key passed to GetLocalResourceObject for the save and reset tooltips when
        /// editing is not allowed.
        /// </summary>
        public readonly string TOOLTIP_NOT_AUTHORIZED = "NotAuthorizedToPerform";

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(Trending));
      
        /// <summary>
        /// Selected report ID for this request only. It is null until the grid binds, and because
        /// the page object is rebuilt on every request it is never carried across postbacks.
        /// </summary>
        private int ? _trendReportID = null;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Handlers are attached in OnInit, before postback events are raised, so the grid's
            // events in this same request reach them.
            gridview.RowDataBound += new GridViewRowEventHandler(GridView1_RowDataBound);
            gridview.SelectedIndexChanged += new EventHandler(GridView1_SelectedIndexChanged);
            gridview.ItemFiltered += new EventHandler(Gridview_ItemFiltered);
            gridview.Sorted += new EventHandler(Gridview_Sorted);
            gridview.PageIndexChanged += new EventHandler(Gridview_PageIndexChanged);
            gridview.DataBound += new EventHandler(gridview_DataBound);

            // On the first request the report cache is dropped, so the list is read fresh rather
            // than taken from an earlier visit in the same session.
            if (!IsPostBack)
            {
                ClearDataFromSession();
            }
        }

        void gridview_DataBound(object sender, EventArgs e)
        {  
            // Runs after every bind, including the one that TrendReportID forces, so the cached ID
            // always follows the row that is currently selected.
            _trendReportID = InitSelectedTrendReportID();            
        }

        #region Page_Load

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "Trending.aspx.js", ResolveUrl("~/Trend/Trending.aspx.js"));

            // Keydown on the name and description fields calls changeWasMade when preventChar
            // allows it, and paste is blocked on both fields.
            SetChangeWasMadeHadnler();

            if (!IsPostBack)
            {
                Session.Remove("SelectedTemplateId");
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Done at prerender so the toolbar reflects the selection left by all of this
            // request's events. Reading TrendReportID here may bind the grid.
            UpdateToolBar();
            UpdatePanelTrendInfo.Update();
        }

        #endregion Page_Load

        #region EventHandlers
  
        void Gridview_PageIndexChanged(object sender, EventArgs e)
        {          
            _logger.Entry("gridview_PageIndexChanged");            
            // The client-side change flag is reset because the panel is about to be refilled from
            // another report, and unsaved edits are discarded.
            HidIsChangeWasMade.Value = "0";            
            // Selecting row 0 before binding makes the DataBound handler read the first row of the
            // new page. For example, moving from row 3 on page 1 to page 2 selects page 2's first
            // row.
            gridview.SelectedIndex = 0;            
            gridview.DataBind();            
            LoadTrendInfo();            
            _logger.Exit("gridview_PageIndexChanged");
        }
        

        void Gridview_Sorted(object sender, EventArgs e)
        {
            _logger.Entry("gridview_Sorted");            
            HidIsChangeWasMade.Value = "0";           
            gridview.SelectedIndex = 0;            
            gridview.DataBind();
            _trendReportID = InitSelectedTrendReportID();
            LoadTrendInfo();            
            _logger.Exit("gridview_Sorted");
        }

        void Gridview_ItemFiltered(object sender, EventArgs e)
        {
            _logger.Entry("gridview_ItemFiltered");            
            HidIsChangeWasMade.Value = "0";            
            gridview.SelectedIndex = 0;            
            gridview.DataBind();            
            LoadTrendInfo();           
            _logger.Exit("gridview_ItemFiltered");
        }
               
        void GridView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadTrendInfo();

            // HideLoading ends the ShowLoading that the row's onclick script started.
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(),
              "HideLoading();", true);
        }
     
        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Builds the grid's select postback for this row. For row 2 the argument is
                // "Select$2". The "javascript:" prefix is stripped and the result is wrapped in
                // double quotes, so the postback is handed to promptBeforeChangeRow as a string
                // instead of running directly.
                string scriptStr = Page.ClientScript.GetPostBackClientHyperlink(this.gridview, "Select$" + e.Row.RowIndex, false);
                scriptStr = "\"" + scriptStr.Replace("javascript:", "") + "\"";
                string optionsString = "ShowLoading();" + "promptBeforeChangeRow(" + scriptStr + ");";
                e.Row.Attributes["onclick"] = optionsString;
                //Hack
                Label lblTrendReportID = e.Row.Cells[3].FindControl("ID") as Label;

                // The link is added only when Cells[3] holds an "ID" Label. Its client click calls
                // viewTrendReportID with that row's ID and returns false, so no postback follows.
                // Label text that is not numeric makes Convert.ToInt32 throw.
                if (lblTrendReportID != null)
                {//make the Name column a linkbutton
                    int trendReportID = Convert.ToInt32(lblTrendReportID.Text);
                    string trendName = e.Row.Cells[0].Text;

                    LinkButton linkButtonTrendName = new LinkButton();
                    linkButtonTrendName.Attributes.Add("onClick", String.Format("viewTrendReportID({0});return false;", trendReportID));
                    linkButtonTrendName.Text = trendName;
                    e.Row.Cells[0].Controls.Add(linkButtonTrendName);
                }
                //End Hack

                if (this.ViewState["SelectedTrendID"] !=null)
                {
                    // When UpdateTrendInfo has stored a value under SelectedTrendID, the row whose
                    // first cell text equals that value becomes the selected row.
                    if (e.Row.Cells[0].Text.Equals(this.ViewState["SelectedTrendID"].ToString()))
                    {
                        gridview.SelectedIndex = e.Row.RowIndex;
                    }
                }

            }

        }

        #endregion EventHandlers

        #region PersistenceAjax

        private void ClearDataFromSession()
        {           
            _logger.Entry("ClearDataFromSession");
            Session.Remove("ProjectReports");
            _logger.Exit("ClearDataFromSession");
        }

        /// <summary>
        /// Builds the grid's table from the session cache. On a cache miss it loads every report
        /// from ReportsManager and caches them by ID; Add throws on a duplicate ID, and the catch
        /// handles that. It returns null when there are no reports, when the cached object is not
        /// the expected dictionary type, or on any logged exception. Three cached reports give a
        /// three-row table.
        /// </summary>
        public DataTable GetTrendReportData()
        {
            try
            {
                _logger.Entry("GetUserInfoData");

                IDictionary<int, Report> reports = null;

                if (Session["ProjectReports"] == null)
                {
                    reports = new Dictionary<int, Report>();
                    foreach (Report report in ReportsManager.GetReports())
                    {
                        reports.Add(report.ID, report);
                    }
                    Session["ProjectReports"] = reports;
                }
                else
                {
                    // If the session holds some other type, the "as" cast yields null and the
                    // method returns null.
                    reports = Session["ProjectReports"] as Dictionary<int, Report>;
                }

                DataHelper dataHelper = new DataHelper();

                if (reports != null && reports.Count > 0)
                {
                    Report[] Reports = new Report[reports.Count];
                    reports.Values.CopyTo(Reports, 0);

                    return dataHelper.GetDataTableFromIList(Reports);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception exc)
            {
                _logger.Error(exc);
                return null;
            }
            finally
            {
                _logger.Exit("GetUserInfoData");
            }
        }

        #endregion PersistenceAjax

        #region Buttons Actions

        #region Grid Actions
        
        protected void btnRefresh_Click(object sender, ImageClickEventArgs e)
        {
            RefreshPanelGrid();

            ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(),
              "HideLoading();", true);
        }

        /// <summary>
        /// Page method called from client script. It loads the report, records the client window
        /// size, and stores the report under "ReportObject_" + ID (for example "ReportObject_42")
        /// before returning true. When LoadReport returns null, the session is left untouched and
        /// the method returns false.
        /// </summary>
        [WebMethod]
        public static bool ViewReport(int trendReportID, int clientWidth, int clientHeight)
        {
            Report report = ReportsManager.LoadReport(trendReportID);

            if (report != null)
            {
                report.ClientWidth = clientWidth;
                report.ClientHeight = clientHeight;
                HttpContext.Current.Session["ReportObject_" + trendReportID] = report;
                return true;
            }

            return false;

        }

        protected void CreateNew_Click(object sender, EventArgs e)
        {
            ReportObject = null;

            // The size comes from hidden fields filled on the client, and non-numeric text throws
            // FormatException. A width of 1280 and height of 720 redirect to
            // "~/Trend/CreateNewReport.aspx?W=1280&H=720".
            int width = Convert.ToInt32(HidClientWidth.Value);
            int height = Convert.ToInt32(HidClientHeigth.Value);

            Response.Redirect(string.Format("~/Trend/CreateNewReport.aspx?W={0}&H={1}", width,height));
        }

        protected void btnDeleteReport_Click(object sender, EventArgs e)
        {
            // The delete uses the currently selected ID, so it must run before SelectedIndex is
            // reset below. The same ID is then removed from the cache so the rebind no longer
            // lists it without a full reload.
            ReportsManager.DeleteReport(TrendReportID);

            IDictionary<int, Report> Reports = Session["ProjectReports"] as Dictionary<int, Report>;

            if (Reports != null)
            {
                Reports.Remove(TrendReportID);
                Session["ProjectReports"] = Reports;
            }

            gridview.SelectedIndex = 0;
            gridview.DataBind();

            LoadTrendInfo();

            UpdatePanelGrid.Update();
        }
        
        #endregion Grid Actions

        #region Right Panel Actions

        protected void btnSaveEdit_Click(object sender, EventArgs e)
        {
            // Only a valid name is saved, and ValidateReportName shows the alert otherwise. The
            // refresh and reload run in either case, so a rejected edit is replaced by the stored
            // values.
            if (ValidateReportName(txtName.Text))
            {
                UpdateTrendInfo();
            }

            // RefreshPanelGrid clears the cache, so the grid re-reads every report from
            // ReportsManager.
            RefreshPanelGrid();

            LoadTrendInfo();
        }

        protected void btnRestore_Click(object sender, EventArgs e)
        {
            LoadTrendInfo();
        }

        #endregion Right Panel Actions

        #endregion Buttons Actions

        #region Other Methods

        public void RefreshPanelGrid()
        {
            //Prepare the Ajax
            Session["ProjectReports"] = null;

            try
            {
                gridview.DataBind();
                UpdatePanelGrid.Update();
            }
            catch (Exception exc)
            {
                _logger.Error(exc);
            }
        }

        private void LoadTrendInfo()
        {
            try
            {
                _logger.Entry("LoadTrendInfo");

                // Reading TrendReportID here may rebind the grid. The report comes from the
                // session cache, so a missing cache or an ID that is not in it throws, the catch
                // logs it, and the panel keeps its earlier contents.
                if (gridview.Rows.Count != 0)
                {                    
                    _logger.Debug("gridview.Rows.Count" + gridview.Rows.Count);
                    //Hack
                    imgSaveAs.Attributes["onclick"] = String.Format("ViewSaveAsWindow({0});return false;", TrendReportID);
                    //End Hack
                    Report report = GetReport(TrendReportID);
                    txtName.Text = report.Name;
                    txtDescription.Text = report.Description;
                    lblDateCreated.Text = report.DateCreated.ToString();
                    lblDateModified.Text = report.LastModified.ToString();
                    lblLastModifiedBy.Text = report.LastModifiedByUserName;
                    lblNumberOfTrendedRuns.Text = report.NumberOfTrendedRuns.ToString();
                    bool isAuthorizedToEditOrViewReport = IsAuthorizedEditReport;
                    SetTrendInfoFields(isAuthorizedToEditOrViewReport);

                    if (!isAuthorizedToEditOrViewReport)
                    {
                        btnSaveChanges.ToolTip = GetLocalResourceObject(TOOLTIP_NOT_AUTHORIZED).ToString();
                        btnResetChanges.ToolTip = GetLocalResourceObject(TOOLTIP_NOT_AUTHORIZED).ToString();
                    }

                }
                else //there is no records in the grid
                {
                    // With an empty grid the fields are cleared and disabled.
                    SetTrendInfoFields(false);
                    UpdateEmptyTrendInfo();
                }
                
                // The save and reset buttons are marked disabled after every load, whichever
                // branch ran above.
                DisableUserPanelButtons();

                //refreshing panels
                UpdatePanelTrendInfo.Update();
                UpdatePaneToolBar.Update();
            }
            catch (Exception exc)
            {
                _logger.Error(exc);
            }
            finally
            {
                _logger.Exit("LoadTrendInfo");
            }

        }
        
        private void SetTrendInfoFields(bool isEnabled)
        {            
            _logger.Entry("SetTrendInfoFields");
            _logger.Debug("IsEnabled" + isEnabled.ToString());
            txtName.Enabled = isEnabled;
            txtDescription.Enabled = isEnabled;            
            _logger.Exit("SetTrendInfoFields");
        }

        private void UpdateEmptyTrendInfo()
        {
            txtName.Text = string.Empty;
            txtDescription.Text = string.Empty;
        }

        private void DisableUserPanelButtons()
        {
            btnSaveChanges.Attributes["disabled"] = "disabled";
            btnResetChanges.Attributes["disabled"] = "disabled";


        }

        private void SetChangeWasMadeHadnler()
        {
            txtName.Attributes["onkeydown"] = "if (preventChar()) changeWasMade();";
            txtDescription.Attributes["onkeydown"] = "if (preventChar()) changeWasMade();";

            PreventPasteOnFields();
        }

        private void PreventPasteOnFields()
        {
            // With paste blocked, the fields can change only through keystrokes, which pass
            // through the keydown handler set above.
            txtName.Attributes["onpaste"] = "return false;";
            txtDescription.Attributes["onpaste"] = "return false;";
        }

        /// <summary>
        /// Lookup in the session cache only. It returns null when no cache exists, and the
        /// dictionary indexer throws KeyNotFoundException for an ID that is not cached.
        /// </summary>
        private Report GetReport(int reportID)
        {
            Dictionary<int, Report> Reports = Session["ProjectReports"] as Dictionary<int, Report>;

            if (Reports != null)
            {
                return Reports[reportID];
            }
            else
            {
                return null;
            }
        }       

        /// <summary>
        /// Stores the ID in ViewState for RowDataBound to reselect, edits the cached Report in
        /// place, and saves it through ReportsManager. The name is trimmed but the description is
        /// not. Any failure, including a missing report, is logged and shown as an alert.
        /// </summary>
        private void UpdateTrendInfo()
        {
            try
            {     
                _logger.Entry("UpdateTrendInfo");               
                ViewState["SelectedTrendID"] = TrendReportID;
                Report report = GetReport(TrendReportID);
                report.Name = txtName.Text.Trim();
                report.Description = txtDescription.Text;
                report.LastModifiedByUserName = CurrentUserName;
                ReportsManager.SaveReportInfo(report);

                var Reports = Session["ProjectReports"] as Dictionary<int, Report>;

                if (Reports != null)
                {
                    Reports[TrendReportID] = report;
                }
            }
            catch (Exception exc)
            {
                _logger.Error(exc);
                NotifyUser("The report information could not be saved.");
            }
            finally
            {
                _logger.Exit("UpdateTrendInfo");
            }
        }
        
        /// <summary>
        /// Lazily binds the grid when no ID is known yet; the DataBound handler then fills
        /// _trendReportID. It yields 0 when no valid row is selected, so reading it can cause a
        /// full rebind as a side effect.
        /// </summary>
        private int TrendReportID
        {
            get
            {                
                if (!_trendReportID.HasValue)                
                    gridview.DataBind();                

                return _trendReportID.HasValue ? _trendReportID.Value : 0;
            }
        }

        /// <summary>
        /// Defaults to the first row when rows exist but none is selected. With 5 rows and index
        /// -1, row 0's label is read. With 0 rows, or a stale index such as 7 out of 5, the
        /// selection is cleared to -1 and 0 is returned; a selected row with no "ID" label also
        /// returns 0.
        /// </summary>
        private int InitSelectedTrendReportID()
        {
            if (gridview.Rows.Count > 0 && gridview.SelectedIndex == -1)
            {
                gridview.SelectedIndex = 0;
            }
            if (gridview.SelectedIndex >= 0 && gridview.SelectedIndex < gridview.Rows.Count)
             {
            Label lblTrendReportID = gridview.Rows[gridview.SelectedIndex].Cells[3].FindControl("ID") as Label;
            
            if (lblTrendReportID != null)
            {
                int trendReportID = Convert.ToInt32(lblTrendReportID.Text);
                _logger.Debug("TrendReportID" + trendReportID);
                return trendReportID;
            }
            }
            else
            {
                gridview.SelectedIndex = -1;
            }

            return 0;
        }


        #endregion Other Methods

        #region WebPartsStaffProperties
            /// <summary>
            /// Tells the personalization base which aspect this page's settings belong to.
            /// </summary>
            protected override Personalization.Aspects PageAspect
            {
                get
                {
                    return Personalization.Aspects.TrendReports;
                }
            }        

            protected override bool IsGlobalAspect
            {
                get
                {
                    //It was decided to implement Trending reports as Global to user, so it will not be tied to product and version.
                    return true;
                }
            }
        #endregion WebPartsStaffProperties

        /// <summary>
        /// Any exception from the lookup is logged and counted as "name exists", so validation
        /// fails instead of saving.
        /// </summary>
        protected bool IsReportNameExist(int reportID, string reportName)
        {
            try
            {
                _logger.Debug("IsReportNameExist entered with name : " + reportName);
                if (ReportsManager.IsReportNameExist(reportID, reportName))
                {
                    _logger.Debug("The name was found in the DB");
                    return true;
                }
                else
                {
                    return false;
                }                
            }
            catch(Exception ex)
            {
                _logger.Debug("Exception occured  ," + ex.Message);
                return true;
            }
        }
        /// <summary>
        /// A new Guid key is used on each call, so several alerts in one response are all
        /// registered instead of collapsing onto a single key.
        /// </summary>
        public void NotifyUser(string message)
        {
            string x = "alert('" + message + "');";
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), x, true);
        }

        /// <summary>
        /// The name is rejected with the ReportNameEmpty alert when it is blank after trimming.
        /// Otherwise the store is asked, with the current report's ID, whether the name is already
        /// used, which gives the ReportNameInUse alert.
        /// </summary>
        protected bool ValidateReportName(string reportName)
        {
            if (string.IsNullOrEmpty(reportName.Trim()))
            {
                NotifyUser(GetLocalResourceObject("ReportNameEmpty").ToString());
                return false;
            }
            if (IsReportNameExist(TrendReportID, reportName))
            {
                NotifyUser(GetLocalResourceObject("ReportNameInUse").ToString());
                return false;
            }

            return true;
        }

        //Currently all users are authorized to view/edit Trend reports
        private bool IsAuthorizedEditReport
        {
            get
            {
                return true;
            }
        }    

        /// <summary>
        /// An ID of 0 or less disables Save As and Delete and shows their off images. Otherwise
        /// each button is re-enabled unless its server-side "disabled" attribute is set.
        /// </summary>
        private void UpdateToolBar()
        {
            if (TrendReportID <= 0)
            {
                imgSaveAs.Enabled = false;
                imgSaveAs.ImageUrl = "~/Images/dis_tbic_new.png";              
                imgDelete.Enabled = false;
                imgDelete.ImageUrl = "~/Images/Delete_off.png";
            }
            else
            {
                if (imgSaveAs.Attributes["disabled"] != "disabled")
                {
                    imgSaveAs.Enabled = true;
                    imgSaveAs.ImageUrl = "~/Images/tbic_duplicate.png";
                }
                
                if (imgDelete.Attributes["disabled"] != "disabled")
                {
                    imgDelete.Enabled = true;
                    imgDelete.ImageUrl = "~/Images/Delete_on.png";
                }
            }
        }       
    }
}
