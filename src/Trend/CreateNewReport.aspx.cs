/*
 * Lets the user pick a report template, enter a name and description, and create a new report from
 * that template. Page_Load rebuilds both template tables on every request from TemplateReports,
 * which is loaded once per request. SelectedTemplateId decides which template is selected, using
 * the hidden field first, then the session, then the first template. On first load, OnPreRender
 * fills the text boxes from ReportObject and sets fixed widths. btnCreate_Click rejects names that
 * already exist, then creates the report and tells the parent window to close with the new
 * report's ID.
 */
using System;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Trending.Business.ReportManagement;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Trending.Presentation;
using IXVEVO.PC.Web.UI.UserSite;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using IXVEVO.PC.Web.UI.UserSite.Images;

namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class CreateNewReport : TrendingBase
    {
        /// <summary>
        /// One static logger is shared by every instance of this page; only IsReportNameExist
        /// writes to it.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(CreateNewReport));

        #region Properties
        /// <summary>
        /// Per-instance cache, so templates are fetched at most once per request.
        /// </summary>
        private Report[] _templateReports = null;
        /// <summary>
        /// Both table builders and SelectedTemplateId read this property, so it must stay lazy to
        /// avoid repeated fetches.
        /// </summary>
        public Report[] TemplateReports
        {
            get
            {
                if (_templateReports == null)
                {
                    _templateReports = ReportsManager.GetTemplates();
                }
                return _templateReports;
            }
        }

        /// <summary>
        /// Null means the selection has not yet been resolved in this request; after the first
        /// read, the cached value is returned.
        /// </summary>
        private int? _selectedTemplateId = null;
        /// <summary>
        /// Resolution order: hidden field, then session, then first template, otherwise 0. For
        /// example, hidden field "3" gives 3 and stores 3 in the session; an empty hidden field
        /// with session value 2 gives 2 and writes "2" back into the field.
        /// </summary>
        public int SelectedTemplateId
        {
            get
            {
                if (_selectedTemplateId == null)
                {
                    int id;
                    // The session value is read up front but only used when the hidden field does
                    // not parse.
                    object SessionId = this.Session["SelectedTemplateId"];
                    // The hidden field wins because it carries the selection posted back from the
                    // client.
                    if (int.TryParse(HidSelectedTemplateID.Value, out id))
                    {
                        _selectedTemplateId = id;
                        this.Session["SelectedTemplateId"] = id;
                    }
                    else if ((SessionId != null)
                        && (int.TryParse(SessionId.ToString(), out id)))
                    {
                        _selectedTemplateId = id;
                        // Writes the remembered value back so the client-side selection matches
                        // it.
                        HidSelectedTemplateID.Value = id.ToString();
                    }
                    else
                        if (TemplateReports.Length > 0)
                        {
                            _selectedTemplateId = TemplateReports[0].ID;
                            HidSelectedTemplateID.Value = _selectedTemplateId.Value.ToString();
                            this.Session["SelectedTemplateId"] = _selectedTemplateId.Value;
                        }
                        else
                        {
                            // With no templates, 0 is used and nothing is stored in the session or
                            // the hidden field.
                            _selectedTemplateId = 0;
                        }
                }
                return _selectedTemplateId.Value;
            }
            set
            {
                // Unlike the getter's branches, the setter updates only the cache and the hidden
                // field, not the session.
                _selectedTemplateId = value;
                HidSelectedTemplateID.Value = _selectedTemplateId.ToString();
            }
        }
        #endregion

        #region Event Handlers
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Only a fresh visit clears the base report object; postbacks keep it.
                base.ReportObject = null;
            }

            // Includes are registered on every request, postbacks included.
            PageHeaderManager.RegisterJavascriptInclude(this, "TrendGeneral.js", ResolveUrl("~/Trend/TrendGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "CreateNewReport.aspx.js", ResolveUrl("~/Trend/CreateNewReport.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
            PageHeaderManager.RegisterStylesheetLink(this, "styles.css", ResolveUrl("~/PCWeb/styles.css"), true);

            HelpTopic = Resources.HELP_SECTION_TRENDING_CREATION;
            
            // Placeholder {0} is the localized message and {1} is the warning icon URL.
            RFVName.ErrorMessage = String.Format("<table class='InfoMessage' style='width:200px;'><tr><td><img src='{1}' /></td><td> {0}</td></tr></table>", GetLocalResourceObject("reportNameErrorMessage"), ConstImages.WARNING_IMAGE);
            txtName.Attributes["onclick"] = "CleanError();";

            // Rows are added dynamically, so both tables must be rebuilt on each request.
            UpdateTableTemplates();
            UpdateTableLayouts();

        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (!IsPostBack)
            {
                UpdateReportInfo();
                UpdatePageWithClientSize();
            }
        }

        #endregion

        #region Private functions
        /// <summary>
        /// Go through the templates reports and update "listTemplates" table
        /// </summary>
        private void UpdateTableTemplates()
        {
            // Header row with the localized "Template" caption.
            TableRow tableRow = new TableRow();
            tableRow.CssClass = "ListHeaderStyle";
            tableRow.Height = Unit.Pixel(25);

            TableCell tableCell = new TableCell();
            Label lbl = new Label();
            lbl.Text = GetLocalResourceObject("Template").ToString();
            tableCell.Style.Add("padding-left", "0px");
            tableCell.Style.Add("padding-bottom", "20px");
            tableCell.Controls.Add(lbl);

            tableRow.Cells.Add(tableCell);

            listTemplates.Rows.Add(tableRow);

            foreach (Report report in TemplateReports)
            {
                tableRow = new TableRow();
                tableRow.Height = Unit.Pixel(35);
                // The row ID and the SelectTemplate call both embed the template ID, for example
                // Template_3 and SelectTemplate(3), linking the row to client script.
                tableRow.ID = String.Format("Template_{0}", report.ID);
                tableRow.Style.Add("cursor", "pointer");
                // Only the resolved template's row gets the selected style.
                if (SelectedTemplateId == report.ID)
                {
                    tableRow.CssClass = "eovRowSelected";
                }

                tableCell = new TableCell();
                lbl = new Label();
                lbl.Text = report.Name;
                tableCell.Style.Add("font-size", "16px");
                tableCell.Controls.Add(lbl);

                tableRow.Cells.Add(tableCell);

                listTemplates.Rows.Add(tableRow);

                tableRow.Attributes["onclick"] = String.Format("SelectTemplate({0})", report.ID);
            }

            // A trailing filler row at 90% height takes up the remaining table space.
            tableRow = new TableRow();
            tableCell = new TableCell();
            tableCell.Height = Unit.Percentage(90);
            tableRow.Cells.Add(tableCell);
            listTemplates.Rows.Add(tableRow);
        }

        /// <summary>
        /// Go through the templates reports and update "listLayouts" table
        /// </summary>
        private void UpdateTableLayouts()
        {
            // Fixed height for the description/layout panel.
            listLayouts.Height = Unit.Pixel(180);

            TableRow tableRow = new TableRow();
            tableRow.CssClass = "ListHeaderStyle trendDescription";
            tableRow.Height = Unit.Pixel(25);

            TableCell tableCell = new TableCell();
            tableCell.ColumnSpan = 2;
            Label lbl = new Label();
            lbl.Text = GetLocalResourceObject("Description").ToString();
            tableCell.Controls.Add(lbl);

            tableRow.Cells.Add(tableCell);

            listLayouts.Rows.Add(tableRow);

            foreach (Report report in TemplateReports)
            {
                tableRow = new TableRow();
                tableRow.Height = Unit.Percentage(90);
                tableRow.VerticalAlign = VerticalAlign.Top;
                // TemplateLayout_{id} pairs with Template_{id}; only the selected template's row
                // is displayed, and the rest start hidden.
                tableRow.ID = String.Format("TemplateLayout_{0}", report.ID);

                tableRow.Style["display"] = (report.ID == SelectedTemplateId) ? "" : "none";
                tableCell = new TableCell();
                tableCell.Attributes["align"] = "left";
                System.Web.UI.WebControls.Image img = new System.Web.UI.WebControls.Image();
                // The image file comes from GetTemplateIcon, so IDs outside 1–4 show the default
                // preview.
                img.ImageUrl = String.Format("~/Trend/Images/{0}", GetTemplateIcon(report.ID));
                tableCell.Controls.Add(img);
                tableRow.Cells.Add(tableCell);

                tableCell = new TableCell();
                tableCell.Style["align"] = "top";
                lbl = new Label();
                lbl.Text = report.Description;
                tableCell.Controls.Add(lbl);

                tableRow.Cells.Add(tableCell);
                listLayouts.Rows.Add(tableRow);
            }
        }

        #endregion Private functions

        #region Event handlers
        protected void btnCreate_Click(Object sender, EventArgs e)
        {
            // When the name exists, or the check fails, IsReportNameExist has already shown the
            // error and nothing is created.
            if (IsReportNameExist())
            {
                return;
            }
            // If the template does not load, the existing base ReportObject is kept; the following
            // lines dereference it.
            Report report = ReportsManager.LoadTemplate(SelectedTemplateId);
            if (report != null)
            {
                base.ReportObject = report;
            }
            base.ReportObject.IsNewReport = true;
            // The stored name is trimmed, while the existence check received txtName.Text as
            // typed.
            base.ReportObject.Name = txtName.Text.Trim();
            base.ReportObject.Description = txtDescription.Text;
            base.ReportObject.LastModifiedByUserName = base.CurrentUserName;

            // The returned report replaces ReportObject, and its ID is used in the closing script.
            base.ReportObject = ReportsManager.CreateFromReport(base.ReportObject);

            // close after saving...
            string script = String.Format("window.parent.$scope.close({{ 'ReportId': {0} }});", ReportObject.ID);
            // A new GUID key keeps this registration from colliding with any other startup script.
            ScriptManager.RegisterStartupScript(Page, typeof(Page), Guid.NewGuid().ToString(), script, true);
        }
        #endregion Event handlers


        /// <summary>
        /// Called only on the first request, from OnPreRender.
        /// </summary>
        private void UpdateReportInfo()
        {
            if (ReportObject != null)
            {
                txtName.Text = ReportObject.Name;
                txtDescription.Text = ReportObject.Description;
            }
        }

        /// <summary>
        /// Returns true both when the name is found and when the lookup throws, so any failure
        /// blocks creation and shows an error.
        /// </summary>
        protected bool IsReportNameExist()
        {
            try
            {
                _logger.Debug("IsReportNameExist entered with name : " + txtName.Text);
                if (ReportsManager.IsReportNameExist(txtName.Text))
                {
                    _logger.Debug("The name was found in the DB");
                    // Placeholder {0} is the localized message and {1} is the error icon URL.
                    lblNameError.Text = String.Format("<table class='InfoMessage' style='width:200px;'><tr><td><img src='{1}' /></td><td> {0}</td></tr></table>", GetLocalResourceObject("TrendNameExist"), ConstImages.ERROR_IMAGE); 
                    lblNameError.ForeColor = Color.Red;
                    // Clearing display makes the label visible.
                    lblNameError.Style["display"] = "";

                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                _logger.Debug("Exception occured," + e.Message);
                // The fallback message is plain text with an asterisk, without the icon table.
                lblNameError.Text = String.Format("* {0}", GetLocalResourceObject("TrendNameExist"));
                lblNameError.ForeColor = Color.Red;
                lblNameError.Style["display"] = "";
                return true;
            }

        }

        private void UpdatePageWithClientSize()
        {

            // Both text boxes get the same fixed pixel width; nothing here reads the client size.
            txtDescription.Width = txtName.Width = 670;
            listLayouts.Width = 520;
        }

        /// <summary>
        /// Maps template IDs 1–4 to icon files and anything else to the default image; for example,
        /// 2 gives Transactions_and_Monitors_Trends.svg and 7 gives Layout_Selection_Preview.jpg.
        /// </summary>
        private static String GetTemplateIcon(int templateId)
        {
            String templateIconName = "Layout_Selection_Preview.jpg";
            switch (templateId)
            {
                case 1:
                    templateIconName = "Transactions_Trends.svg";
                    break;
                case 2:
                    templateIconName = "Transactions_and_Monitors_Trends.svg";
                    break;
                case 3:
                    templateIconName = "Trend_by_Quality_Attributes.svg";
                    break;
                case 4:
                    templateIconName = "User_Defined.svg";
                    break;
            }
            return templateIconName;
        }
    }
}
