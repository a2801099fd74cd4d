/*
 * Lets a user choose the sections, tabs and web parts of a trending report and export them as a
 * PDF, with an optional uploaded logo. On the first request, Page_Load creates an
 * ExportToPDFSettings object that is kept in view state, fills in the image paths and tab order,
 * and pre-fills the author and title boxes. On every request, LoadReportContent rebuilds the
 * dynamic checkbox list, and the checkboxes' CheckedChanged handlers write the user's choices into
 * the shared settings. OnPreRender then copies the settings back onto the checkboxes, so that
 * cascaded choices become visible. The OK button publishes the report into session state, and a
 * client script starts the download.
 */
using System;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using IXVEVO.PC.Web.UI.UserSite.Trend.Export;
using IXVEVO.PC.Trending.Business.TabManagment;
using IXVEVO.PC.Web.UI.Personalization;
using IXVEVO.PC.Web.UI.Export;
using IXVEVO.PC.Trending.Business.WebPartManagement;

namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public class ExportPDF : IXVEVO.PC.Trending.Presentation.TrendingPersistBase
    {
        /// <summary>
        /// Backing field for PDFSettings. It caches the view-state copy for the rest of the
        /// request, so each request reads view state at most once.
        /// </summary>
        private ExportToPDFSettings _PDFSettings;
        /// <summary>
        /// App-relative paths of the trend-arrow images. InitPDFImages resolves them to server file
        /// paths and stores those in the settings.
        /// </summary>
        private const string GREEN_ARROW_UP = "~/Images/green_arrow_up.gif";
        private const string GREEN_ARROW_DOWN = "~/Images/down_green.gif";
        private const string ORANGE_ARROW_UP = "~/Images/orange_arrow_up.gif";
        private const string ORANGE_ARROW_DOWN = "~/Images/orange_arrow_down.gif";
        private const string RED_ARROW_UP = "~/Images/up_red.gif";
        private const string RED_ARROW_DOWN = "~/Images/red_arrow_down.gif";
        /// <summary>
        /// Lazily built tab list: first the persisted visible order, then every remaining report
        /// tab.
        /// </summary>
        private IList<Tab> _tabsByOrder;

        protected System.Web.UI.WebControls.Label lblDetails;
        protected System.Web.UI.WebControls.Label lblReportTitle;
        protected System.Web.UI.WebControls.TextBox txtReportTitle;
        protected System.Web.UI.WebControls.Label lblAutor;
        protected System.Web.UI.WebControls.TextBox txtAutor;
        protected System.Web.UI.WebControls.Label lblRole;
        protected System.Web.UI.WebControls.TextBox txtRole;
        protected System.Web.UI.WebControls.Label lblOrganization;
        protected System.Web.UI.WebControls.TextBox txtOrganization;
        protected System.Web.UI.WebControls.Label lblSummary;
        protected System.Web.UI.WebControls.TextBox txtSummary;
        protected System.Web.UI.WebControls.Label lblLogo;
        protected System.Web.UI.WebControls.Image imgLogo;
        protected System.Web.UI.WebControls.CheckBox cbIncludeLogo;
        protected System.Web.UI.WebControls.FileUpload imgLogoUpload;
        protected System.Web.UI.WebControls.Label lblContent;
        protected System.Web.UI.UpdatePanel UpdatePanelList;
        protected System.Web.UI.WebControls.Table list;
        protected System.Web.UI.WebControls.RequiredFieldValidator VRFName;
        protected System.Web.UI.WebControls.RegularExpressionValidator VRFName2;
        protected HelpButton HelpButton1;
        protected System.Web.UI.WebControls.Button btnOk;
        protected System.Web.UI.WebControls.Button btnCancel;

        protected AjaxControlToolkit.FilteredTextBoxExtender filterReportTitle;
        protected AjaxControlToolkit.FilteredTextBoxExtender filterAutor;
        protected AjaxControlToolkit.FilteredTextBoxExtender filterRole;
        protected AjaxControlToolkit.FilteredTextBoxExtender filterOrganization;
        protected AjaxControlToolkit.FilteredTextBoxExtender filterSummary;
        protected System.Web.UI.WebControls.Button btnPreview;

        #region Properties

        /// <summary>
        /// Holds a reference to the PDF settings that should be displayed in this page.
        /// To make sure we save the PDF settings across postbacks, we are using a private 
        /// property to hold these settings instead of a page session.
        /// </summary>
        private ExportToPDFSettings PDFSettings
        {
            // Falls back to view state when the field is empty, which happens at the start of
            // every postback. Before the first assignment in Page_Load, it returns null.
            get
            {
                if (_PDFSettings == null)
                {
                    _PDFSettings = this.ViewState["PDFReport"] as ExportToPDFSettings;
                }
                return _PDFSettings;
            }
            set
            {
                // Writes both the field and view state, so later reads in this request and in the
                // next postback see the same object. Because the object is kept in view state,
                // ExportToPDFSettings must be serializable.
                this.ViewState["PDFReport"] = _PDFSettings = value;
            }
        }

        private IList<Tab> TabsByOrder
        {
            get
            {
                // Built once per page instance from VisibleTabsArray. IDs that GetTabByID does not
                // resolve are skipped.
                if (_tabsByOrder == null)
                {
                    _tabsByOrder = new List<Tab>();
                    foreach (string tabID in VisibleTabsArray)
                    {
                        Tab tab = ReportObject.GetTabByID(Convert.ToInt32(tabID));
                        if (tab != null)
                        {
                            _tabsByOrder.Add(tab);
                        }
                    }
                }

                // Runs on every get. Contains keeps it from adding a tab twice, so repeated reads
                // return the same list. Example: a persisted order "7,3" on a report with tabs 3,
                // 5 and 7 gives 7, 3, 5.
                foreach (IXVEVO.PC.Trending.Business.TabManagment.Tab tabElem in ReportObject.Tabs)
                {
                    if (!_tabsByOrder.Contains(tabElem))
                    {
                        _tabsByOrder.Add(tabElem);
                    }
                }

                return _tabsByOrder;
            }
        }
        /// <summary>
        /// A new queue of tab IDs as strings is built on every read, and Page_Load copies one into
        /// the settings. AspectKey must already be set, because it is the lookup key.
        /// </summary>
        private Queue<string> VisibleTabsArray
        {
            get
            {
                Queue<string> visibleTabs;
                //userPersistedTabsString = Order of tabs and sub tabs and ALL tab
                string userPersistedTabsString = UserSettings.GetAspectValue(PageAspect, AspectKey);

                if (!String.IsNullOrEmpty(userPersistedTabsString))
                {
                    // The persisted value is split on commas without trimming. For example,
                    // "4,9,2" queues "4", "9" and "2" in that order.
                    visibleTabs = new Queue<string>(userPersistedTabsString.Split(','));
                }
                else
                {
                    visibleTabs = new Queue<string>();
                    // Without a persisted value, the report's first NUM_OF_VISIBLE_TABS tabs (5)
                    // are taken in their ReportObject.Tabs order. A report with 3 tabs yields all
                    // 3.
                    int numOfShownTabs = 0; // add only 5 tabs to visibleTabs if there is no persisted value
                    foreach (Tab tabElem in ReportObject.Tabs)
                    {
                        if (numOfShownTabs < NUM_OF_VISIBLE_TABS)
                        {
                            visibleTabs.Enqueue(tabElem.ID.ToString());
                            numOfShownTabs++;
                        }
                    }
                }
                return visibleTabs;
            }
        }
        const int NUM_OF_VISIBLE_TABS = 5;
        private string AspectKey; // will be initialized at Page_Load, after ReportObject was initialized

        /// <summary>
        /// Passed with AspectKey to UserSettings.GetAspectValue when the persisted tab order is
        /// read.
        /// </summary>
        protected override Aspects PageAspect
        {
            get
            {
                return Aspects.Tab;
            }
        }
        #endregion

        protected override bool IsGlobalAspect
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Prefix for the per-report settings key. For report 42, AspectKey becomes "vt_42".
        /// </summary>
        public static string VISIBLE_TABS_USER_SETTINGS_KEY_PREFIX = "vt_";
       
        private static readonly IXVEVO.LT.Logger.ILTLogger _logger = IXVEVO.LT.Logger.LTLogger.GetLogger(typeof(ExportPDF));

        #region PageEvents
        /// <summary>
        /// Page_Load sets AspectKey before the first-request block, because that block reads
        /// VisibleTabsArray, which needs the key. The content list is built after that block on
        /// every request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "TrendGeneral.js", this.ResolveUrl("~/Trend/TrendGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "ExportPDF.js", this.ResolveUrl("~/Trend/ExportPDF.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogWindowOperations.js", this.ResolveUrl("~/JS/DialogWindowOperations.js"));
            PageHeaderManager.RegisterStylesheetLink(this, "styles.css", this.ResolveUrl("~/PCWeb/styles.css"), true);

            // Routes every key press on the page body to the client function tabbingUploadImage.
            CurrentMaster.Body.Attributes["onKeyPress"] = "tabbingUploadImage()";
            AspectKey = VISIBLE_TABS_USER_SETTINGS_KEY_PREFIX + ReportObject.ID;

            cbIncludeLogo.CssClass = "inputCheckbox";
            cbIncludeLogo.Text = "<span></span>" + "Include Logo";

            //set initial report settings:
            if (!IsPostBack)
            {
                // The settings are created only on the first request. On postbacks, PDFSettings
                // comes back from view state with the user's earlier selections.
                PDFSettings = new ExportToPDFSettings();

                PDFSettings.ProjectName = CurrentProjectName;
                InitPDFImages();

                PDFSettings.VisibleTabsArray = VisibleTabsArray;
                //Report details:
                LoadReportDetails();
                //logo:
                imgLogo.ImageUrl = "~/Images/PC_logo.png";               
            }
            //Report Content:
            LoadReportContent();
        }

        /// <summary>
        /// Load images for PDF into ExportToPDFSettings
        /// </summary>
        private void InitPDFImages()
        {
            // Server.MapPath turns each app-relative path into a path on the server's file system,
            // and that file path is what the settings store.
            PDFSettings.DefaultLogo = Server.MapPath("~/Images/PC_logo.png");
            PDFSettings.GreenArrowUp = Server.MapPath(GREEN_ARROW_UP);
            PDFSettings.GreenArrowDown = Server.MapPath(GREEN_ARROW_DOWN);
            PDFSettings.OrangeArrowUp = Server.MapPath(ORANGE_ARROW_UP);
            PDFSettings.OrangeArrowDown = Server.MapPath(ORANGE_ARROW_DOWN);
            PDFSettings.RedArrowUp = Server.MapPath(RED_ARROW_UP);
            PDFSettings.RedArrowDown = Server.MapPath(RED_ARROW_DOWN);
        }

        /// <summary>
        /// Accepts the upload only for the listed image extensions. The extension is lower-cased
        /// first, so "Logo.PNG" passes as ".png".
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            string extensionName = Path.GetExtension(this.imgLogoUpload.PostedFile.FileName).ToLower();
            if (extensionName == ".gif" ||
                extensionName == ".jpeg" ||
                extensionName == ".jpg" ||
                extensionName == ".png" ||
                extensionName == ".bmp")
            {
                // Temporarily holds "{reportID}_{file name}", for example "42_logo.png". The next
                // lines prefix the session's image temp directory and store the full path back
                // into LogoName.
                PDFSettings.LogoName = string.Format("{0}_{1}", ReportObject.ID, Path.GetFileName(imgLogoUpload.FileName));
                string physicalPath = string.Format("{0}ReportTemplate/", DownloadManager.GetSessionLocalPath(TypedSession.ExternalSessionID));
                string imageToUpload = string.Format("{0}{1}", DownloadManager.GetImagesTempDirectory(TypedSession.ExternalSessionID), PDFSettings.LogoName);
                PDFSettings.LogoName = imageToUpload;
                // Creates the per-session temp directory on first use, so that SaveAs does not
                // fail on a missing folder.
                if (!Directory.Exists(Path.GetDirectoryName(imageToUpload)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(imageToUpload));
                }
                // Keeps the raw bytes in session and points the preview image at Logo.ashx.
                // btnOK_Click clears this session entry after publishing.
                Session["TrendLogo"] = imgLogoUpload.FileBytes;
                imgLogoUpload.SaveAs(imageToUpload);
                imgLogo.ImageUrl = "Logo.ashx";
                imgLogo.Width = 67;
                imgLogo.Height = 67;
                // Removing the disabled attribute lets the user tick Include Logo once a logo has
                // been uploaded.
                cbIncludeLogo.Attributes.Remove("disabled");
            }
            else
            {
                // A rejected file is only logged. The settings and the preview keep their previous
                // logo.
                _logger.Error("logo extension is not in right format, unable to save image");
            }
        }

        /// <summary>
        /// Runs after the postback event handlers have updated PDFSettings, so the checkboxes show
        /// the settings after any cascading. For example, checking a tab also shows its web parts
        /// as checked.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            LoadReportSelection();
        }

        /// <summary>
        /// Builds the PDF from the settings collected across postbacks. The web parts to export
        /// come from session and are null if that entry is missing or of another type.
        /// </summary>
        protected void btnOK_Click(object sender, EventArgs e)
        {
            // Get the list of web parts the user wants to export:      
            IXVEVO.PC.Web.UI.WebPartCollection webPartsToExport = Session["WebPartsToExport"] as IXVEVO.PC.Web.UI.WebPartCollection;

            // Unticking Include Logo blanks both the default and the uploaded logo paths in the
            // settings passed to the exporter.
            if (!cbIncludeLogo.Checked)
            {
                PDFSettings.DefaultLogo = PDFSettings.LogoName = string.Empty;
            }

            // The exporter is disposed when the using block ends. By then the published result and
            // the title are already stored in session.
            using (IXVEVO.PC.Web.UI.UserSite.Trend.Export.ExportTrendingReportToPDF wordDoc = new IXVEVO.PC.Web.UI.UserSite.Trend.Export.ExportTrendingReportToPDF(ReportObject, webPartsToExport, PDFSettings))
            {
                wordDoc.Title = txtReportTitle.Text;
                wordDoc.Author = txtAutor.Text;
                wordDoc.Role = txtRole.Text;
                wordDoc.Organization = txtOrganization.Text;
                wordDoc.Summary = txtSummary.Text;

                // Hold the report in a session variable until we'll have to opportunity to send it to the output stream:
                Session.Add("ReportToPDFStream", wordDoc.PublishReport());
                // Hold the report name (for downloading it):
                Session.Add("PDFName", wordDoc.Title);
            }

            //We don't need the session logo anymore. Dispose of it:
            Session["TrendLogo"] = null;

            // when finish download report close window
            ScriptManager.RegisterClientScriptBlock(this, GetType(),
            Guid.NewGuid().ToString(),
            "closeWindowStartDownload();", true);

        }

        #endregion


        /// <summary>
        /// Row order is title page, table of contents, overview, each tab followed by its indented
        /// web parts, and terminology last. Checkbox IDs are the fixed names, the numeric tab ID,
        /// and the web part ID, and LoadReportSelection looks them up by those IDs.
        /// </summary>
        private void LoadReportContent()
        {
            CheckBox cb = AddListRow("TitlePage", GetLocalResourceObject("TitlePage").ToString());
            cb.CheckedChanged += new EventHandler(cbSelectTitlePage_CheckedChanged);
            cb = AddListRow("TableOfContents", GetLocalResourceObject("TableOfContents").ToString());
            cb.CheckedChanged += new EventHandler(cbSelectTableOfContents_CheckedChanged);
            cb = AddListRow("TrendOverviewTab", GetLocalResourceObject("TrendOverviewTab").ToString());
            cb.CheckedChanged += new EventHandler(cbSelectTrendOverviewTab_CheckedChanged);
            foreach (Tab tab in TabsByOrder)
            {
                // The tab name is HTML-encoded because CheckBox.Text is rendered without encoding.
                cb = AddListRow(tab.ID.ToString(), System.Web.HttpUtility.HtmlEncode(tab.Name));
                cb.CheckedChanged += new EventHandler(cbSelectTab_CheckedChanged);
                // cbSelectTab_CheckedChanged reads the tab ID from this attribute.
                cb.Attributes["TabID"] = tab.ID.ToString();

                foreach (WebPartElement webPart in tab.WebParts)
                {
                    // Web part rows have two cells: a 20-pixel blank cell for indentation and the
                    // checkbox. Tab and section rows instead span both columns through AddListRow.
                    TableRow itemRow = new TableRow();
                    itemRow.CssClass = "inputCheckbox";
                    TableCell itemCell = new TableCell();
                    itemCell.Width = 20;
                    itemCell.Text = "&nbsp;";
                    itemRow.Cells.Add(itemCell);

                    itemCell = new TableCell();
                    cb = new CheckBox();
                    // Web parts without measurements are shown disabled with an explanatory
                    // tooltip, so the user cannot select them.
                    if (webPart.Measurements.Count == 0)
                    {
                        cb.Enabled = false;
                        cb.ToolTip = GetLocalResourceObject("EmptyView").ToString();
                    }
                    cb.ID = webPart.ID;
                    cb.AutoPostBack = true;
                    // cbSelectWebPart_CheckedChanged reads the web part ID from this attribute.
                    cb.Attributes["webPartID"] = webPart.ID;
                    cb.CheckedChanged += new EventHandler(cbSelectWebPart_CheckedChanged);
                    cb.Text = "<span></span>" + System.Web.HttpUtility.HtmlEncode(webPart.Title);
                    itemCell.Controls.Add(cb);

                    itemRow.Cells.Add(itemCell);
                    list.Rows.Add(itemRow);
                }
            }
            cb = AddListRow("Terminology", GetLocalResourceObject("Terminology").ToString());
            cb.CheckedChanged += new EventHandler(cbSelectTerminology_CheckedChanged);
        }

        /// <summary>
        /// Each tab and web part checkbox is first cleared and then set only if its ID is in the
        /// selected sets. Any checked state the user posted is therefore overridden by the
        /// settings.
        /// </summary>
        private void LoadReportSelection()
        {
            CheckBox cbTitle = (list.FindControl("TitlePage") as CheckBox);
            if (cbTitle != null)
            {
                cbTitle.Checked = PDFSettings.IsTitlePage;
            }
            cbTitle = (list.FindControl("TableOfContents") as CheckBox);
            if (cbTitle != null)
            {
                cbTitle.Checked = PDFSettings.IsTableOfContents;
            }
            cbTitle = (list.FindControl("TrendOverviewTab") as CheckBox);
            if (cbTitle != null)
            {
                cbTitle.Checked = PDFSettings.IsOverviewTab;
            }
            cbTitle = (list.FindControl("Terminology") as CheckBox);
            if (cbTitle != null)
            {
                cbTitle.Checked = PDFSettings.IsTerminology;
            }
            // This walks ReportObject.Tabs rather than TabsByOrder. Only the FindControl lookups
            // depend on the IDs, so the order makes no difference.
            foreach (Tab tab in ReportObject.Tabs)
            {
                CheckBox cb = list.FindControl(tab.ID.ToString()) as CheckBox;
                if (cb != null)
                {
                    cb.Checked = false;
                    if (PDFSettings.SelectedTabs.Contains(tab.ID))
                    {
                        cb.Checked = true;
                    }
                }

                foreach (WebPartElement webPart in tab.WebParts)
                {
                    cb = list.FindControl(webPart.ID) as CheckBox;
                    if (cb != null)
                    {
                        cb.Checked = false;
                        if (PDFSettings.SelectedWebParts.Contains(webPart.ID))
                        {
                            cb.Checked = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the selected web parts. It then recomputes the parent tab, which counts as
        /// selected only when every one of its web parts is selected.
        /// </summary>
        private void cbSelectWebPart_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb != null)
            {
                string webPartID = cb.Attributes["webPartID"];

                if (cb.Checked)
                {
                    PDFSettings.SelectedWebParts.Add(webPartID);
                }
                else
                {
                    PDFSettings.SelectedWebParts.Remove(webPartID);
                }


                // Select/Unselect the parent tab:
                IXVEVO.PC.Trending.Business.TabManagment.Tab tab = ReportObject.GetTabByWebPartID(webPartID);
                // Example: a tab holds parts A and B, and only A is selected, so the loop finds B
                // missing and the tab is removed from SelectedTabs. Once B is checked too, the tab
                // is added.
                bool hasChildren = true;
                foreach (IXVEVO.PC.Trending.Business.WebPartManagement.WebPartElement webPart in tab.WebParts)
                {
                    if (!PDFSettings.SelectedWebParts.Contains(webPart.ID))
                    {
                        hasChildren = false;
                        break;
                    }
                }
                // The Contains checks keep a tab ID from being added twice and skip removing a tab
                // ID that is absent.
                if (hasChildren && !PDFSettings.SelectedTabs.Contains(tab.ID))
                {
                    PDFSettings.SelectedTabs.Add(tab.ID);
                }
                else if (!hasChildren && PDFSettings.SelectedTabs.Contains(tab.ID))
                {
                    PDFSettings.SelectedTabs.Remove(tab.ID);
                }
            }
        }

        /// <summary>
        /// Toggles the tab and then cascades the same state to each of its web parts that has
        /// measurements.
        /// </summary>
        private void cbSelectTab_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb != null)
            {
                int tabId = Convert.ToInt32(cb.Attributes["TabID"]);
                IXVEVO.PC.Trending.Business.TabManagment.Tab tab = ReportObject.GetTabByID(tabId);

                bool selectionIsOn = cb.Checked;
                if (selectionIsOn)
                {
                    PDFSettings.SelectedTabs.Add(tabId);
                }
                else
                {
                    PDFSettings.SelectedTabs.Remove(tabId);
                }

                // Select/Unselect all subtabs:
                foreach (IXVEVO.PC.Trending.Business.WebPartManagement.WebPartElement subTab in tab.WebParts)
                {
                    // Web parts without measurements are never added or removed here, which
                    // matches the disabled checkboxes shown for them.
                    if (subTab.Measurements.Count != 0)
                    {
                        if (selectionIsOn && !PDFSettings.SelectedWebParts.Contains(subTab.ID))
                        {
                            PDFSettings.SelectedWebParts.Add(subTab.ID);
                        }
                        else if (!selectionIsOn && PDFSettings.SelectedWebParts.Contains(subTab.ID))
                        {
                            PDFSettings.SelectedWebParts.Remove(subTab.ID);
                        }
                    }
                   
                }
            }
        }

        /// <summary>
        /// Each section handler copies its checkbox state into one flag on the settings, and that
        /// flag is persisted through view state.
        /// </summary>
        private void cbSelectTitlePage_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb != null)
            {
                PDFSettings.IsTitlePage = cb.Checked;
            }
        }

        private void cbSelectTableOfContents_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb != null)
            {
                PDFSettings.IsTableOfContents = cb.Checked;
            }
        }

        private void cbSelectTrendOverviewTab_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb != null)
            {
                PDFSettings.IsOverviewTab = cb.Checked;
            }
        }

        private void cbSelectTerminology_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb != null)
            {
                PDFSettings.IsTerminology = cb.Checked;
            }
        }

        /// <summary>
        /// Adds a full-width row holding an auto-posting checkbox with the given ID and the text as
        /// rendered markup. The checkbox is returned so that the caller can attach its handler.
        /// </summary>
        private CheckBox AddListRow(string id, string text)
        {
            TableRow itemRow = new TableRow();
            itemRow.CssClass = "inputCheckbox";
            TableCell itemCell = new TableCell();
            itemCell.ColumnSpan = 2;
            CheckBox cb = new CheckBox();
            cb.AutoPostBack = true;
            cb.ID = id;
            cb.Text = "<span></span>" + text;
            itemCell.Controls.Add(cb);
            itemRow.Cells.Add(itemCell);
            list.Rows.Add(itemRow);
            return cb;
        }

        /// <summary>
        /// Called only on the first request, so text the user types is not replaced on postbacks.
        /// </summary>
        private void LoadReportDetails()
        {
            txtReportTitle.Text = ReportObject.Name;
            txtAutor.Text = CurrentUserName;
        }
    }
}
