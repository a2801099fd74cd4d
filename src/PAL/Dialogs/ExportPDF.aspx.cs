/*
 * Builds a dialog page where the user picks which parts of the current report go into a PDF, can
 * upload a logo, and then generates the PDF. The selections live in an ExportToPDFSettings object
 * kept in ViewState. Page_Load rebuilds the checkbox table on every request, and the checkbox
 * handlers change the settings. OnPreRender then copies the settings back onto the checkboxes, so
 * changes that cascade from one box to others show up. btnOK_Click builds the PDF through
 * ExportToPDF, puts the result and its title in Session, and calls a client function that closes
 * the dialog and starts the download.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.UI.Export;
using IXVEVO.PC.PAL.PresentationModel;
using IXVEVO.PC.PAL.PresentationModel.Model;
using System.Web.UI;
using IXVEVO.PC.Web.UI.UserSite.PAL.Export;
using System.Web;
using System.IO;
using AjaxControlToolkit;
using System.Web.UI.WebControls.WebParts;
using IXVEVO.PC.PAL.PresentationModel.Layout;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.UI.Personalization;

namespace IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs
{
    public partial class ExportPDF : PALPersistPageBase
    {
        /// <summary>
        /// Virtual paths of the trend arrow images; InitPDFImages turns them into physical paths so
        /// the PDF generator can read the files from disk.
        /// </summary>
        private const string GREEN_ARROW_UP = "~/Images/green_arrow_up.gif";
        private const string GREEN_ARROW_DOWN = "~/Images/down_green.gif";
        private const string ORANGE_ARROW_UP = "~/Images/orange_arrow_up.gif";
        private const string ORANGE_ARROW_DOWN = "~/Images/orange_arrow_down.gif";
        private const string RED_ARROW_UP = "~/Images/up_red.gif";
        private const string RED_ARROW_DOWN = "~/Images/red_arrow_down.gif";

        /// <summary>
        /// Per-request cache of the settings held in ViewState; it is read and written only through
        /// the PDFSettings property.
        /// </summary>
        private ExportToPDFSettings _PDFSettings;
        /// <summary>
        /// Tab order built once per request by TabsByOrder.
        /// </summary>
        private IList<Tab> _tabsByOrder;
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(ExportPDF));

        /// <summary>
        /// Used with AspectKey in VisibleTabsArray to read the user's saved tab list.
        /// </summary>
        protected override Aspects PageAspect { get { return Aspects.PrintSettings; } }
        protected override bool IsGlobalAspect { get { return true; } }

        public override IReport Report
        {
            get { return Presenter; }
        }

        /// <summary>
        /// This dialog has no selected-tab field, so any access throws NotSupportedException.
        /// </summary>
        public override HiddenField SelectedTabIndexControl
        {
            get { throw new NotSupportedException(); }
        }


        #region Events

        /// <summary>
        /// The first load creates fresh settings and fills the text boxes. The checkbox table is
        /// built on every request, because dynamic controls must exist again on postback before
        /// their CheckedChanged events can fire.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            #region Page header
            PageHeaderManager.RegisterJavascriptInclude(this, "TrendGeneral.js", ResolveUrl("~/Trend/TrendGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "ExportPDF.js", ResolveUrl("~/Trend/ExportPDF.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogWindowOperations.js", ResolveUrl("~/JS/DialogWindowOperations.js"));

            // Every key press in the page body calls the client function tabbingUploadImage.
            CurrentMaster.Body.Attributes["onKeyPress"] = "tabbingUploadImage()";

            cbIncludeLogo.CssClass = "inputCheckbox";
            cbIncludeLogo.Text = "<span></span>Include Logo";
            #endregion

            if (!IsPostBack)
            {
                // Assigning through the property also stores the object in ViewState, so later
                // postbacks get it back from there.
                PDFSettings = new ExportToPDFSettings();
                PDFSettings.ProjectName = CurrentProjectName;
                InitPDFImages();
                PDFSettings.VisibleTabsArray = VisibleTabsArray;

                LoadReportDetails();
                imgLogo.ImageUrl = "~/Images/PC_logo.png";
            }
            // Runs on postbacks too, so the created checkboxes and their handlers are in place
            // before control events are raised.
            LoadReportContent();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Runs after the control event handlers. Checkbox states therefore reflect everything
            // the handlers changed, for example the web parts ticked when a whole tab was ticked.
            LoadReportSelection();
        }

        private void InitPDFImages()
        {
            PDFSettings.DefaultLogo = Server.MapPath("~/Images/PC_logo.png");
            PDFSettings.GreenArrowUp = Server.MapPath(GREEN_ARROW_UP);
            PDFSettings.GreenArrowDown = Server.MapPath(GREEN_ARROW_DOWN);
            PDFSettings.OrangeArrowUp = Server.MapPath(ORANGE_ARROW_UP);
            PDFSettings.OrangeArrowDown = Server.MapPath(ORANGE_ARROW_DOWN);
            PDFSettings.RedArrowUp = Server.MapPath(RED_ARROW_UP);
            PDFSettings.RedArrowDown = Server.MapPath(RED_ARROW_DOWN);
        }

        protected void btnOK_Click(object sender, System.EventArgs e)
        {
            // When the logo box is unchecked, both the default logo and any uploaded logo are
            // cleared, so the PDF has no logo.
            if (!cbIncludeLogo.Checked)
            {
                PDFSettings.DefaultLogo = PDFSettings.LogoName = String.Empty;
            }

            // The using block disposes the exporter once the report is published and its title is
            // read.
            using (ExportToPDF item = new ExportToPDF(Presenter, ReportWebParts, PDFSettings))
            {
                item.Title = txtReportTitle.Text;
                item.Author = txtAutor.Text;
                item.Role = txtRole.Text;
                item.Organization = txtOrganization.Text;
                item.Summary = txtSummary.Text;

                // The published report and its title are kept in Session under these keys for the
                // download that the client script starts next.
                Session.Add("ReportToPDFStream", item.PublishReport());
                Session.Add("PDFName", item.Title);
            }

            // Drops the uploaded logo bytes that btnPreview_Click stored in Session.
            Session["TrendLogo"] = null;

            // A new Guid key makes each registration unique, so the script block is never dropped
            // as a duplicate of an earlier one.
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Guid.NewGuid().ToString(), "closeWindowStartDownload();", true);
        }
        #endregion Events

        /// <summary>
        /// Adds three fixed rows, then one row per tab in TabsByOrder followed by an indented row
        /// for each of its web parts. Checkbox IDs are the fixed names, the tab ID as a string, or
        /// the web part ID. LoadReportSelection finds the boxes again by these IDs.
        /// </summary>
        private void LoadReportContent()
        {
            // ADD TITLEPAGE ROW ***
            CheckBox cbSelection = AddListRow("TitlePage", GetLocalResourceObject("TitlePage").ToString());
            cbSelection.CheckedChanged += cbSelectTitlePage_CheckedChanged;

            // ADD INDEX PAGE ROW ***  
            cbSelection = AddListRow("TableOfContents", GetLocalResourceObject("TableOfContents").ToString());
            cbSelection.CheckedChanged += cbSelectTableOfContents_CheckedChanged;

            // ADD CONFIGURATION TAB ROW   
            cbSelection = AddListRow("Configuration", GetLocalResourceObject("Configuration").ToString());
            cbSelection.CheckedChanged += cbSelectTrendOverviewTab_CheckedChanged;

            // ADD TAB ROWS *** 
            foreach (Tab tab in TabsByOrder)
            {
                // The tab name is HTML-encoded because a checkbox's Text is rendered as markup.
                cbSelection = AddListRow(tab.ID.ToString(), HttpUtility.HtmlEncode(tab.Name));
                cbSelection.CheckedChanged += cbSelectTab_CheckedChanged;
                cbSelection.Attributes["TabID"] = tab.ID.ToString();

                // ADD WEB PARTS ROWS
                foreach (WebPartElement webPart in tab.WebParts)
                {
                    // A web part that is not in the session's export collection gets no row.
                    BasePALItem webPartItem = LoadWebPart(webPart.ID);
                    if (webPartItem != null)
                    {
                        // The first cell is a 20-pixel blank that indents the web part under its
                        // tab row, whose single cell spans both columns.
                        TableRow tr = new TableRow();
                        tr.CssClass = "inputCheckbox";

                        TableCell tc = new TableCell();
                        tc.Width = 20;
                        tc.Text = @"&nbsp;";
                        tr.Cells.Add(tc);

                        tc = new TableCell();
                        cbSelection = new CheckBox();
                        // A part with no measurement groups cannot be chosen, unless it is a
                        // release status or expected status item. cbSelectTab_CheckedChanged skips
                        // the same parts.
                        if (webPart.MeasurementGroupsCount == 0 && webPartItem.ItemTypeID != ItemTypeID.ReleaseStatus &&
                            webPartItem.ItemTypeID != ItemTypeID.ExpectedStatus)
                        {
                            cbSelection.Enabled = false;
                            cbSelection.ToolTip = Translate("EmptyView");
                        }
                        cbSelection.ID = webPart.ID;
                        cbSelection.AutoPostBack = true;
                        cbSelection.Attributes["webPartID"] = webPart.ID;
                        cbSelection.CheckedChanged += cbSelectWebPart_CheckedChanged;
                        cbSelection.Text = "<span></span>" + HttpUtility.HtmlEncode(webPart.Name);
                        tc.Controls.Add(cbSelection);
                        tr.Cells.Add(tc);

                        list.Rows.Add(tr);
                    }
                }
            }
        }

        /// <summary>
        /// Sets each box from the settings: the fixed flags, then every tab and web part of the
        /// presenter. It looks controls up by ID, so the order of the tabs does not matter here.
        /// </summary>
        private void LoadReportSelection()
        {
            CheckBox cb = list.FindControl("TitlePage") as CheckBox;
            if (cb != null) cb.Checked = PDFSettings.IsTitlePage;
            cb = list.FindControl("TableOfContents") as CheckBox;
            if (cb != null) cb.Checked = PDFSettings.IsTableOfContents;
            cb = list.FindControl("Configuration") as CheckBox;
            if (cb != null) cb.Checked = PDFSettings.IsOverviewTab;

            cb = list.FindControl("IsTerminology") as CheckBox;
            if (cb != null) cb.Checked = PDFSettings.IsTerminology;

            foreach (Tab tab in Presenter.Tabs)
            {
                cb = list.FindControl(tab.ID.ToString()) as CheckBox;
                if (cb != null)
                {
                    // Each box is reset first, so a box shows checked only if its ID is in the
                    // selected set.
                    cb.Checked = false;
                    if (PDFSettings.SelectedTabs.Contains(tab.ID)) cb.Checked = true;
                }
                foreach (WebPartElement webPart in tab.WebParts)
                {
                    cb = list.FindControl(webPart.ID) as CheckBox;
                    if (cb != null)
                    {
                        cb.Checked = false;
                        if (PDFSettings.SelectedWebParts.Contains(webPart.ID)) cb.Checked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Adds or removes the web part's ID, then works out the state of its tab again. A tab
        /// counts as selected only when every one of its web parts is selected. Example: a tab has
        /// parts A and B; with A already selected, ticking B adds the tab; unticking B later
        /// removes it.
        /// </summary>
        private void cbSelectWebPart_CheckedChanged(object sender, System.EventArgs e)
        {
            CheckBox cbWebPart = sender as CheckBox;
            if (cbWebPart != null)
            {
                string webPartID = cbWebPart.Attributes["webPartID"];
                if (cbWebPart.Checked)
                    PDFSettings.SelectedWebParts.Add(webPartID);
                else
                    PDFSettings.SelectedWebParts.Remove(webPartID);

                Tab tab = Presenter.GetDashboardPresenter().GetTabByWebPartId(webPartID);
                bool isTabSelected = tab.WebParts
                                        .All(webPart => PDFSettings.SelectedWebParts.Contains(webPart.ID));
                if (isTabSelected && !PDFSettings.SelectedTabs.Contains(tab.ID))
                {
                    PDFSettings.SelectedTabs.Add(tab.ID);
                }
                else if (!isTabSelected && PDFSettings.SelectedTabs.Contains(tab.ID))
                {
                    PDFSettings.SelectedTabs.Remove(tab.ID);
                }
            }
        }

        /// <summary>
        /// Ticking or unticking a tab applies the same state to all of its web parts that can be
        /// chosen.
        /// </summary>
        private void cbSelectTab_CheckedChanged(object sender, System.EventArgs e)
        {
            CheckBox cbTab = sender as CheckBox;
            if (cbTab != null)
            {
                int tabID = Convert.ToInt32(cbTab.Attributes["TabID"]);
                Tab tab = Presenter.GetDashboardPresenter().GetTabById(tabID);

                bool check = cbTab.Checked;

                if (check) PDFSettings.SelectedTabs.Add(tabID);
                else
                    PDFSettings.SelectedTabs.Remove(tabID);

                foreach (WebPartElement webPart in tab.WebParts)
                {
                    // exclude webparts without items
                    if (webPart.MeasurementGroupsCount == 0 && webPart.ItemTypeID != (int)ItemTypeID.ReleaseStatus && webPart.ItemTypeID != (int)ItemTypeID.ExpectedStatus)
                        continue;

                    // The Contains checks keep an ID from being added twice or removed when it is
                    // absent.
                    if (check && !PDFSettings.SelectedWebParts.Contains(webPart.ID))
                        PDFSettings.SelectedWebParts.Add(webPart.ID);

                    else if (!check && PDFSettings.SelectedWebParts.Contains(webPart.ID))
                        PDFSettings.SelectedWebParts.Remove(webPart.ID);
                }
            }
        }

        /// <summary>
        /// Title-page flag follows the checkbox.
        /// </summary>
        private void cbSelectTitlePage_CheckedChanged(object sender, System.EventArgs e)
        {
            CheckBox cbTitle = sender as CheckBox;
            if (cbTitle != null)
            {
                PDFSettings.IsTitlePage = cbTitle.Checked;
            }
        }

        /// <summary>
        /// Table-of-contents flag follows the checkbox.
        /// </summary>
        private void cbSelectTableOfContents_CheckedChanged(object sender, System.EventArgs e)
        {
            CheckBox cbIndex = sender as CheckBox;
            if (cbIndex != null)
            {
                PDFSettings.IsTableOfContents = cbIndex.Checked;
            }
        }

        /// <summary>
        /// The "Configuration" row sets the IsOverviewTab flag.
        /// </summary>
        private void cbSelectTrendOverviewTab_CheckedChanged(object sender, System.EventArgs e)
        {
            CheckBox cbConfigurationTab = sender as CheckBox;
            if (cbConfigurationTab != null)
            {

                PDFSettings.IsOverviewTab = cbConfigurationTab.Checked;
            }
        }

        /// <summary>
        /// Creates a one-cell row spanning both columns, so it lines up with the two-cell web part
        /// rows. AutoPostBack makes each toggle post back and raise CheckedChanged. The checkbox is
        /// returned so the caller can attach its handler.
        /// </summary>
        private CheckBox AddListRow(string id, string text)
        {
            TableRow row = new TableRow();
            row.CssClass = "inputCheckbox";

            TableCell cell = new TableCell();
            cell.ColumnSpan = 2;
            CheckBox checkBox = new CheckBox();
            checkBox.AutoPostBack = true;
            checkBox.ID = id;
            checkBox.Text = "<span></span>" + text;
            cell.Controls.Add(checkBox);
            row.Cells.Add(cell);
            list.Rows.Add(row);

            return checkBox;
        }

        /// <summary>
        /// Writes the PDF bytes straight to the response as an inline PDF, named after the report
        /// title, then flushes and closes the response.
        /// </summary>
        private void ReturnRequestAsStream(MemoryStream mst)
        {
            Response.ClearContent();
            Response.ClearHeaders();
            // The whole header value, title included, is URL-path encoded.
            string contentDisposition = HttpUtility.UrlPathEncode(string.Format("inline;filename=\"{0}.pdf\"", txtReportTitle.Text));
            Response.AppendHeader("Content-Disposition", contentDisposition);
            Response.ContentType = "application/pdf";
            Response.OutputStream.Write(mst.ToArray(), 0, mst.ToArray().Length);
            Response.Flush();

            this.Response.Close();

        }

        /// <summary>
        /// Runs only on first load; on postbacks the text boxes keep what the user typed.
        /// </summary>
        private void LoadReportDetails()
        {
            txtReportTitle.Text = Presenter.Name;
            txtAutor.Text = CurrentUserName;
        }

        /// <summary>
        /// Reads lazily from ViewState key "PDFReport". The handlers change the same instance, so
        /// their changes are kept when view state is saved at the end of the request.
        /// </summary>
        private ExportToPDFSettings PDFSettings
        {
            get
            {
                if (_PDFSettings == null)
                {
                    _PDFSettings = ViewState["PDFReport"] as ExportToPDFSettings;
                }

                return _PDFSettings;
            }
            set
            {

                ViewState["PDFReport"] = _PDFSettings = value;
            }
        }

        /// <summary>
        /// Starts with the user's visible tabs in their saved order, then adds any presenter tab
        /// not already in the list. Example: saved "3,1" with tabs 1, 2 and 3 gives 3, 1, 2. The
        /// adding loop runs on every access, but Contains prevents duplicates.
        /// </summary>
        private IEnumerable<Tab> TabsByOrder
        {
            get
            {
                if (_tabsByOrder == null)
                {
                    _tabsByOrder = new List<Tab>();

                    foreach (string s in VisibleTabsArray)
                    {
                        // Each entry must be numeric; Convert.ToInt32 throws on anything else.
                        Tab t = this.Presenter.GetDashboardPresenter().GetTabById(Convert.ToInt32(s));
                        _tabsByOrder.Add(t);
                    }
                }
                foreach (Tab t in Presenter.Tabs)
                {
                    if (!_tabsByOrder.Contains(t))
                    {
                        _tabsByOrder.Add(t);
                    }
                }

                return _tabsByOrder;
            }
        }

        /// <summary>
        /// Splits the user's saved comma-separated tab IDs. When nothing is saved, it uses the IDs
        /// of the first ten presenter tabs; with twelve tabs, the last two are left out.
        /// </summary>
        private Queue<string> VisibleTabsArray
        {
            get
            {
                Queue<string> result;

                string strTabsArray = UserSettings.GetAspectValue(PageAspect, AspectKey);

                if (!string.IsNullOrEmpty(strTabsArray))
                {
                    result = new Queue<string>(strTabsArray.Split(','));
                }
                else
                {
                    result = new Queue<string>();
                    int i = 0;
                    foreach (Tab tab in Presenter.Tabs)
                    {
                        if (i < 10)
                        {
                            result.Enqueue(tab.ID.ToString());
                            ++i;
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Accepts only gif, jpeg, jpg, png and bmp, compared in lower case. Any other extension is
        /// only logged, and the settings stay as they were.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            string extension = Path.GetExtension(imgLogoUpload.PostedFile.FileName).ToLower();

            if (extension == ".gif" || extension == ".jpeg" || extension == ".jpg" || extension == ".png" || extension == ".bmp")
            {
                // LogoName briefly holds "ReportId_fileName" and is then replaced by the full path
                // in the session's image temp directory.
                PDFSettings.LogoName = String.Format("{0}_{1}", Presenter.ReportId, imgLogoUpload.FileName);

                string userFolder = String.Format("{0}ReportTemplate/", DownloadManager.GetSessionLocalPath(TypedSession.ExternalSessionID));
                string logoPath = String.Format("{0}{1}", DownloadManager.GetImagesTempDirectory(TypedSession.ExternalSessionID), PDFSettings.LogoName);
                PDFSettings.LogoName = logoPath;

                // Makes sure the session's ReportTemplate folder exists.
                if (!Directory.Exists(userFolder))
                {
                    Directory.CreateDirectory(userFolder);
                }

                // saving the image a session and as a file
                Session["TrendLogo"] = imgLogoUpload.FileBytes;

                imgLogoUpload.SaveAs(logoPath);

                // The preview image is pointed at Logo.ashx and shown at 67 by 67.
                imgLogo.ImageUrl = "~/Trend/Logo.ashx";
                imgLogo.Width = Unit.Parse("67");
                imgLogo.Height = Unit.Parse("67");

                // Enables the include-logo checkbox once a logo has been saved.
                cbIncludeLogo.Attributes.Remove("disabled");
            }
            else
            {
                _logger.Error("logo extension is not in right format, unable to save image");
            }
        }

        /// <summary>
        /// Lazily takes the web part collection from Session key "WebPartsToExport" and caches it
        /// for the request.
        /// </summary>
        public WebPartCollection ReportWebParts
        {
            get { return _reportWebParts ?? (_reportWebParts = Session["WebPartsToExport"] as WebPartCollection); }
        }

        /// <summary>
        /// Returns the first web part whose WebPartID matches, or null when none does.
        /// </summary>
        public BasePALItem LoadWebPart(string webPartID)
        {
            return ReportWebParts.Cast<BasePALItem>().FirstOrDefault(wp => webPartID == wp.WebPartID);
        }
        private WebPartCollection _reportWebParts;
    }
}
