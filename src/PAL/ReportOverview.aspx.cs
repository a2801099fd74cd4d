/*
 * Shows a summary page for one report: its name, owner, last change date, application,
 * description, completion percentage and counts of published items, plus two grids listing
 * published production items and published test runs. On each load, Page_Load works out the report
 * id and the edit-toolbar flag from the request, shares the id with client script, fills the
 * labels, and attaches each grid's data handler. The grids pull their rows through the lazily
 * cached PALPresenter. The protected Set* helpers turn a single row item into display text and
 * return fallback text when the item is not a ReportItemAdapter.
 */
using System;
using System.Linq;
using System.Web;
using Telerik.Web.UI;
using IXVEVO.PC.Web.UI;
using IXVEVO.PC.Web.Presentation;
using IXVEVO.PC.PAL.Model;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.PAL.PresentationModel.Model;
using IXVEVO.PC.PAL.PresentationModel.PresenterApi;
using IXVEVO.PC.Web.UI.UserSite.Images;
using System.Web.UI.WebControls;
using Utils = IXVEVO.PC.Common.Utils;
using IXVEVO.PC.PAL.PresentationModel.PresenterImpl;
using IXVEVO.PC.PAL.PresentationModel;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    public partial class ReportOverview : iPCPage
    {
        /// <summary>
        /// Resource keys passed to Translate to label the three in-progress publish states.
        /// </summary>
        private const string PENDING_UI_STR = "PublishRequestPending";
        private const string QUEUED_UI_STR = "PublishRequestQueued";
        private const string PUBLISHING_UI_STR = "Publishing";
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(ReportOverview));

        /// <summary>
        /// Cache for PALPresenter, so the manager lookup runs at most once per page instance.
        /// </summary>
        private IXVEVO.PC.PAL.PresentationModel.PresenterImpl.Presenter _reportObject;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Setting reports preview toolbar visibility
            this.PALPreviewToolBar.Visible = !this.HideEditButton;


            // Register scripts and style sheets
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid));
            // Only the toolbar is given an explicit skin here; the grids set their skin themselves
            // in the Set*GridViewStyle methods.
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar), Skins.HPX);
            PageHeaderManager.RegisterJavascriptInclude(this, "ReportOverview.aspx.js", this.ResolveUrl("~/PAL/ReportOverview.aspx.js"));
            // Defines a global ReportId variable for the included ReportOverview.aspx.js. A fresh
            // Guid key makes each registration distinct, so the block is never skipped as a
            // duplicate.
            System.Web.UI.ScriptManager.RegisterClientScriptBlock(this.Page, typeof(object), Guid.NewGuid().ToString(), "var ReportId = '" + this.ReportId + "';", true);

            // Update report information
            UpdateReportInfo();

            // Initialize grid view design
            SetProducationGridViewStyle();
            // Both grids are configured and their NeedDataSource handlers are attached on every
            // request, not only the first. Event wiring is not kept between requests, so without
            // this a postback would leave the grids with no data.
            SetTestRunsGridViewStyle();

            InitToolBar();
        }

        /// <summary>
        /// Reads the report from the session's report presenter and the completion figure from the
        /// presenter that PresenterManager holds for the same ReportId. It then writes them into
        /// the summary labels.
        /// </summary>
        protected void UpdateReportInfo()
        {
            // Getting the selected Report
            IPALReportPresenter reportPresenter = ((iPCPresenter)this.Presenter).GetPALReportPresenter();
            IPALReport selectedReport = reportPresenter.GetReport(this.ReportId);
            IDataSetsPresenter dataSetsPresenter = IXVEVO.PC.PAL.PresentationModel.PresenterManager.GetPresenter(this.ReportId); ; 

            int percentageResult = dataSetsPresenter.GetReportCompletionPercentage();
            // Any value outside 0..100 is shown as "0%"; for example -1 and 150 both display "0%",
            // while 75 displays "75%".
            if (percentageResult >= 0 && percentageResult <= 100)
            {
                lblCompleted.Text = percentageResult + "%";
            }
            else
            {
                lblCompleted.Text = "0%";
            }
            lblReportName.Text = string.Format("{0} : {1} ", Translate("lblReportNameResource1"), selectedReport.Name);
            lblCreatedby.Text = selectedReport.Responsible;
            // A report with no LastModified value shows an empty date instead of a default date.
            lblCreatedAt.Text = (selectedReport.LastModified.HasValue ? selectedReport.LastModified.Value.ToShortDateString() : string.Empty);
            lblApplication.Text = selectedReport.ALMApplication;
            lblDescription.Text = selectedReport.Description;

            // Produces text of the form "<Production> 3, <Testing> 5", using the translated words
            // and the published counts.
            lblReportItems.Text = string.Format("{0} {1}, {2} {3}",
                   string.Format(Translate("Production")),
                   selectedReport.NumberOfPublishedProduction,
                   string.Format(Translate("Testing")),
                   selectedReport.NumberOfPublishedRuns);
        }

        /// <summary>
        /// The getter fetches the presenter for the current ReportId on first use and then returns
        /// the cached one. The setter only registers the value with PresenterManager and leaves the
        /// cache unchanged, so a getter that has already run keeps returning the earlier object.
        /// </summary>
        public IXVEVO.PC.PAL.PresentationModel.PresenterImpl.Presenter PALPresenter
        {
            get
            {
                if (this._reportObject == null)
                {
                    this._reportObject = IXVEVO.PC.PAL.PresentationModel.PresenterManager.GetPresenter(this.ReportId);
                }
                return this._reportObject;
            }
            set
            {
                IXVEVO.PC.PAL.PresentationModel.PresenterManager.AddPresenter(value);
            }
        }

        /// <summary>
        /// Resolves the report id in a fixed order: the "id" query parameter, then the "id" in the
        /// referrer's query, and only if both are missing, the session's selected report id. A
        /// present but non-numeric value is not replaced by a fallback; TryParse turns it into 0,
        /// so "?id=abc" yields 0.
        /// </summary>
        private int ReportId
        {
            get
            {
                string id = null;
                // Try to get the Report id from the query string
                if (Request.QueryString["id"] != null)
                {
                    id = Request.QueryString["id"];
                }
                // If false so try to get the Report id from the referrer query string
                else if (Request.UrlReferrer != null)
                {
                    id = HttpUtility.ParseQueryString(Request.UrlReferrer.Query)["id"];
                }
                if (id == null)
                {
                    id = TypedSession.iPCPresenter.GetPALReportPresenter().SelectedReportId.ToString();
                }
                int result;
                int.TryParse(id, out result);

                return result;
            }
        }

        /// <summary>
        /// Reads "noEdit" from the query string, or else from the referrer's query. bool.TryParse
        /// accepts "true" in any letter case; a missing value or something like "1" gives false, so
        /// the edit toolbar stays visible.
        /// </summary>
        private bool HideEditButton
        {
            get
            {
                string noEdit = null;
                // Try to get the flag from the query string
                if (Request.QueryString["noEdit"] != null)
                {
                    noEdit = Request.QueryString["noEdit"];
                }
                // If false so try to get the flag from the referrer query string
                else if (Request.UrlReferrer != null)
                {
                    noEdit = HttpUtility.ParseQueryString(Request.UrlReferrer.Query)["noEdit"];
                }
                bool result;
                bool.TryParse(noEdit, out result);

                return result;
            }
        }

        #region Producation DataGrid

        /// <summary>
        /// This function initialize the producation gird view style
        /// </summary>
        private void SetProducationGridViewStyle()
        {
            this.producationsList.NeedDataSource       += new GridNeedDataSourceEventHandler(producationsList_NeedDataSource);
            this.producationsList.AllowPaging              = false;
            this.producationsList.AutoGenerateColumns      = true;
            this.producationsList.Culture                  = System.Threading.Thread.CurrentThread.CurrentUICulture;
            this.producationsList.GridLines                = GridLines.None;
            this.producationsList.Width                    = Unit.Percentage(100);
            this.producationsList.HeaderStyle.HorizontalAlign = HorizontalAlign.Left;
            this.producationsList.Skin                     = "HPX";
            this.producationsList.EnableEmbeddedSkins      = false;
            this.producationsList.EnableEmbeddedBaseStylesheet = false;
            this.producationsList.MasterTableView.TableLayout = GridTableLayout.Fixed;

            // Both grids have AllowPaging set to false.
            this.producationsList.PageSize = 8;
        }

        /// <summary>
        /// This function initialize the testRuns gird view style
        /// </summary>
        private void SetTestRunsGridViewStyle()
        {
            this.TestRunsList.NeedDataSource += new GridNeedDataSourceEventHandler(testRunsList_NeedDataSource);
            this.TestRunsList.AllowPaging = false;
            this.TestRunsList.AutoGenerateColumns = true;
            this.TestRunsList.Culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            this.TestRunsList.GridLines = GridLines.None;
            this.TestRunsList.Width = Unit.Percentage(100);
            this.TestRunsList.HeaderStyle.HorizontalAlign = HorizontalAlign.Left;
            this.TestRunsList.Skin = "HPX";
            this.TestRunsList.EnableEmbeddedSkins = false;
            this.TestRunsList.EnableEmbeddedBaseStylesheet = false;
            this.TestRunsList.MasterTableView.TableLayout = GridTableLayout.Fixed;

            this.TestRunsList.PageSize = 8;
        }
        /// <summary>
        /// This function populates data to the producations RadGrid
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        protected void producationsList_NeedDataSource(object source,  GridNeedDataSourceEventArgs e)
        {
            _logger.Entry("NeedDataSource");
            // The grid raises this whenever it needs rows, so the presenter is asked again for the
            // published production items each time.
            this.producationsList.DataSource = PALPresenter.GetDataSetsPresenter().GetPublishedReportItems(DataType.Production);
            _logger.Exit("NeedDataSource");
        }

        /// <summary>
        /// This function populates data to the testRuns RadGrid
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        protected void testRunsList_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            _logger.Entry("NeedDataSource");
            this.TestRunsList.DataSource = PALPresenter.GetDataSetsPresenter().GetPublishedReportItems(DataType.TestRun);
            _logger.Exit("NeedDataSource");
        }

        /// <summary>
        /// Returns the item's context name, or an empty string when the bound item is not a
        /// ReportItemAdapter.
        /// </summary>
        protected string SetReportItemName(object reportItem)
        {
            ReportItemAdapter reportItemObj = reportItem as ReportItemAdapter;
            if (reportItemObj == null)
                return String.Empty;

            return reportItemObj.ContextName;
        }

        protected string SetReportItemTestName(object reportItem)
        {
            ReportItemAdapter reportItemObj = reportItem as ReportItemAdapter;

            if (reportItemObj == null)
                return String.Empty;
            //a production item does not has test name.
            if (reportItemObj.ContextType != DataType.TestRun)
                return NA;

            return reportItemObj.TestName;
        }

        private const string NA = "N/A";

        /// <summary>
        /// This function prepares the report item publish progress.
        /// Renders the error or "Done" string, else the publishing state with a progress image
        /// </summary>
        /// <param name="reportItem"></param>
        /// <returns></returns>
        protected string SetReportPublishProgress(object reportItem)
        {
            // The error state is checked before the published state, so an item flagged as both
            // shows the error text.
            ReportItemAdapter itemAdapter = reportItem as ReportItemAdapter;
            if (itemAdapter != null)
            {
                if (itemAdapter.IsErrorState)
                {
                    return Translate("PublishError");
                }
                if (itemAdapter.IsPublishedState)
                {
                    return Translate("Done");
                }
                // The translated state text is used both as the visible caption and as the image's
                // alt text, next to an animated loader image.
                return string.Format("{0} <img src='../images/OneVoice/loader_progress_transparent.gif' alt='{0}'> ", GetPublishingStateInfo(itemAdapter));
            }
            // A non-adapter item renders a non-breaking space, so the cell is not left empty.
            return "&nbsp;";
        }

        /// <summary>
        /// Chooses the in-progress label: pending first, then queued, and otherwise "Publishing".
        /// </summary>
        private string GetPublishingStateInfo(ReportItemAdapter reportItem)
        {
            if (reportItem.IsPendingState)
            {
                return Translate(PENDING_UI_STR);
            }
            if (reportItem.IsQueuedState)
            {
                return Translate(QUEUED_UI_STR);
            }
            return Translate(PUBLISHING_UI_STR);
        }
        #endregion

        private void InitToolBar()
        {
            this.EditToolBar.ImageUrl                = ConstImages.Edit;
        }
        /// <summary>
        /// Assumes the first item of PALPreviewToolBar is a RadToolBarButton; the cast throws if it
        /// is some other item type.
        /// </summary>
        private RadToolBarButton EditToolBar
        {
            get { return (RadToolBarButton)PALPreviewToolBar.Items[0]; }
        }
    }
}
