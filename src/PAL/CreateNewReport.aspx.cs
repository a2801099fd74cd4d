/*
 * Builds and handles the dialog that creates a new report: the user enters a name and description,
 * picks an application and a template, and submits. Page_Load creates a fresh Presenter on the
 * first request and rebuilds the template list and layout tables on every request. The chosen
 * template id lives in a hidden field, so it survives postbacks and can be changed by client
 * script. On Create, the input is validated, the report is created through the Presenter and
 * registered with PresenterManager, and a startup script closes the hosting RadWindow with the new
 * report id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using IXVEVO.PC.PAL.PresentationModel;
using IXVEVO.PC.PAL.PresentationModel.PresenterImpl;
using IXVEVO.PC.Web.UI.UserSite.Images;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    public partial class CreateNewReport : PALPageBase
    {
        /// <summary>
        /// Shared by every instance of the page; calls are bracketed with Entry/Exit pairs.
        /// </summary>
        private static ILTLogger _logger = LTLogger.GetLogger(typeof(CreateNewReport));
        /// <summary>
        /// Per-request cache behind SelectedTemplateId; null means the hidden field has not been
        /// read yet in this request.
        /// </summary>
        int? _selectedTemplateId = null;
        protected void Page_Load(object sender, System.EventArgs e)
        {
            _logger.Entry("Page_Load");

            // Only the first request creates the Presenter and sets the defaults; postbacks keep
            // the Presenter the base page holds and the hidden field's template id.
            if (!IsPostBack)
            {
                Presenter = new Presenter { IsNewReport = true };

                txtReportName.Focus();
                SelectedTemplateId = 1;

                // The button disables itself in the browser, then triggers its own postback
                // through the generated reference, so a second click cannot submit again.
                btnCreate.Attributes.Add("onclick", "this.disabled=true;"
                                               + Page.ClientScript.GetPostBackEventReference(btnCreate, string.Empty));
            }

            // Scripts, styles and skins are registered on every request, postbacks included, so
            // the page keeps them after each round trip.
            PageHeaderManager.RegisterJavascriptInclude(this, "List.min.js", ResolveUrl("~/JS/List.min.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "CreateNewReport.aspx.js", ResolveUrl("~/PAL/CreateNewReport.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "TridPAL.js", ResolveUrl("~/PCWeb/TridPAL.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PAL/Dialogs/DialogGeneral.js"));

            PageHeaderManager.RegisterStylesheetLink(this, "styles.css", ResolveUrl("~/PCWeb/styles.css"), true);

            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox));

            // Shows the same warning-boxed markup as DisplayErrorMessage, so both errors look
            // alike.
            RFVName.ErrorMessage = GetErrorMessage(Translate("reportNameErrorMessage"));

            txtReportName.Attributes["onclick"] = "CleanError();";

            // Dynamic table rows are not kept across postbacks, so both tables are rebuilt on each
            // request from Templates and the current SelectedTemplateId.
            UpdateTableTemplates();
            UpdateTableLayouts();

            _logger.Exit("Page_Load");
        }
        

        protected override void OnPreRender(EventArgs e)
        {
            _logger.Entry("OnPreRender");
            base.OnPreRender(e);
            // Runs after Page_Load has created the Presenter, so on first load the text boxes take
            // the Presenter's Name and Description.
            if (!IsPostBack)
            {
                UpdateReportInfo();
            }
            _logger.Exit("OnPreRender");
        }

        /// <summary>
        /// Wraps msg in a fixed-width table with the warning image first and the text second.
        /// </summary>
        private static string GetErrorMessage(string msg)
        {
            return string.Format("<table class='InfoMessage' style='width:315px;'><tr><td><img src='{1}' /></td><td>{0}</td></tr></table>", msg, ConstImages.WARNING_IMAGE);
        }

        /// <summary>
        /// Builds the clickable template list: a header row, one row per template with id
        /// Template_{ID}, and a filler row.
        /// </summary>
        private void UpdateTableTemplates()
        {
            TableRow tr = new TableRow
            {
                CssClass = "ListHeaderStyle",
                Height = Unit.Pixel(25),
            };

            TableCell cell = new TableCell();

            Label lblTemplate = new Label();
            lblTemplate.Text = Translate("Template");

            cell.Controls.Add(lblTemplate);

            tr.Cells.Add(cell);

            listTemplates.Rows.Add(tr);

            int index = 0;

            foreach (var template in Templates)
            {
                tr = new TableRow
                {
                    Height = Unit.Pixel(35),
                    ID = string.Format("Template_{0}", template.ID)
                };

                tr.Style.Add("cursor", "pointer");

                // The counter only advances for rows that are not selected, so striping skips the
                // selected row; with templates 1, 2, 3 and 2 selected, row 1 is eovRow, 2 is
                // eovRowSelected and 3 is eovAltRow.
                if (SelectedTemplateId == template.ID)
                {
                    tr.CssClass = "eovRowSelected";
                }
                else
                {
                    tr.CssClass = (index++ % 2 == 0) ? "eovRow" : "eovAltRow";
                }

                cell = new TableCell();

                lblTemplate = new Label();
                lblTemplate.Text = template.Name;

                cell.Controls.Add(lblTemplate);

                tr.Cells.Add(cell);

                listTemplates.Rows.Add(tr);

                // Clicking a row calls the client SelectTemplate function with the template id.
                tr.Attributes["onclick"] = string.Format("SelectTemplate({0})", template.ID);
            }

            // A trailing row whose cell is 90% high takes up the remaining space below the
            // entries.
            tr = new TableRow();

            cell = new TableCell
            {
                Height = Unit.Percentage(90)
            };

            tr.Cells.Add(cell);

            listTemplates.Rows.Add(tr);
        }

        /// <summary>
        /// Builds one layout row per template, each holding its icon and translated description;
        /// only the row of the selected template is visible, the rest get display:none.
        /// </summary>
        private void UpdateTableLayouts()
        {
            TableRow tr = new TableRow
            {
                CssClass = "ListHeaderStyle trendDescription",
                Height = Unit.Pixel(30),
            };

            TableCell cell = new TableCell
            {
                ColumnSpan = 2,
            };

            Label lblDescription = new Label();
            lblDescription.Text = Translate("Description");

            cell.Controls.Add(lblDescription);

            tr.Cells.Add(cell);

            listLayouts.Rows.Add(tr);

            foreach (var template in Templates)
            {
                tr = new TableRow
                {
                    Height = Unit.Pixel(107),
                    VerticalAlign = VerticalAlign.Top,
                    ID = string.Format("TemplateLayout_{0}", template.ID),
                };

                // Row ids TemplateLayout_{ID} match Template_{ID} in the list, so client code can
                // pair a list row with its layout row.
                tr.Style["display"] = (template.ID == SelectedTemplateId) ? "" : "none";

                cell = new TableCell
                {
                    HorizontalAlign = HorizontalAlign.Center
                };

                Image img = new Image();
                img.ImageUrl = template.TemplateIcon;

                cell.Controls.Add(img);

                tr.Cells.Add(cell);

                cell = new TableCell();
                cell.Style["align"] = "top";

                lblDescription = new Label();
                lblDescription.Text = Translate(template.Description);

                cell.Controls.Add(lblDescription);

                tr.Cells.Add(cell);

                listLayouts.Rows.Add(tr);
            }
        }

        protected void btnCreate_Click(object sender, EventArgs e)
        {
            _logger.Entry("btnCreate_Click");

            // Worked out before validation because the name-exists check is done within this
            // directory.
            int parentId = GetDirectoryToCreateIn();

            if (!IsInputValid(parentId))
            {
                // On failure the onclick is set again with return false appended, so the button
                // does not also submit the normal way after the scripted postback.
                btnCreate.Attributes.Add("onclick", " this.disabled = true;"
                                               + Page.ClientScript.GetPostBackEventReference(btnCreate, null)
                                               + ";return false;");
                return;
            }

            // The order matters: the report is created first, then the template flags are set, the
            // data set is optionally published, and only then is the Presenter added to
            // PresenterManager.
            Presenter.CreateNewReport(txtReportName.Text.Trim(), txtDescription.Text, this.RadComboBoxApplication.SelectedValue, CurrentUserName, parentId);
            Presenter.IsNeedToCreateTemplateTabs = true;
            Presenter.TemplateId = SelectedTemplateId;

            // When "with data set" is true
            if (Request["WithDS"] == "1")
            {
                // Only when the request carries WithDS=1 is the data set selected in the session
                // presenter published into the new report.
                Presenter.PublishDataSet(IPCPresenter.SelectedDataSetId);
            }

            PresenterManager.AddPresenter(Presenter);

            // The doubled braces produce literal braces, so for report 57 the script is
            // GetRadWindow().Close({ 'ReportId': 57 });.
            string script = string.Format("GetRadWindow().Close({{ 'ReportId': {0} }});", Presenter.ReportId);
            // A new Guid as the key keeps each registration distinct, so it is never skipped as a
            // duplicate.
            ScriptManager.RegisterStartupScript(Page, typeof(Page), Guid.NewGuid().ToString(), script, true);

            _logger.Exit("btnCreate_Click");
        }

        /// <summary>
        /// Checks in this order and stops at the first failure: the required-name validator, then
        /// the application choice, then whether the name already exists under parentId.
        /// </summary>
        private bool IsInputValid(int parentId)
        {
            _logger.Entry("IsInputValid");

            // When the validator fails, only its own message is shown; the name-exists check does
            // not run.
            if (!RFVName.IsValid)
            {
                // Hide the redundant error message as we have a general one
                lblNameError.Style["display"] = "none";
                return false;
            }

            bool returnValue = true;

            // The else-if means only one message is displayed; an empty application choice hides a
            // duplicate name.
            if (string.IsNullOrEmpty(RadComboBoxApplication.SelectedValue))
            {
                DisplayErrorMessage(Translate("ChooseApp"));
                returnValue = false;
            }
            else if (IPCPresenter.IsReportNameExist(txtReportName.Text, parentId))
            {
                DisplayErrorMessage(Translate("PALNameExist"));
                returnValue = false;
            }

            _logger.Exit("IsInputValid");

            return returnValue;
        }

        /// <summary>
        /// Builds a display path by walking up the parents until it reaches the report whose Id is
        /// 1000, adding each name to the front. With folder B selected, its parent A, and A's
        /// parent 1000, the result is "PAL Reports\A\B". A selected node starts from its parent.
        /// </summary>
        private string GetPathToCreateIn()
        {
            _logger.Entry("GetPathToCreateIn");
            string path = "";

            var report = IPCPresenter.SelectedReport;

            // A node is replaced by its parent, so the path names the folder that contains it.
            if ((report != null) && report.IsNode)
            {
                report = IPCPresenter.GetReport(report.ParentID);
            }

            if (report != null)
            {
                while (report.Id != 1000)
                {
                    path = string.Format("\\{0}{1}", report.Name, path);
                    report = IPCPresenter.GetReport(report.ParentID);
                }
            }

            _logger.Exit("GetPathToCreateIn");
            return "PAL Reports" + path;
        }

        /// <summary>
        /// Returns the id of the directory to create in: the parent of a selected node, the Id of
        /// any other selected report, or 1000 when nothing is selected. A selected node 42 with
        /// ParentID 7 gives 7.
        /// </summary>
        private int GetDirectoryToCreateIn()
        {
            _logger.Entry("GetDirectoryToCreateIn");
            int value = 1000;

            var report = IPCPresenter.SelectedReport;

            if (report != null)
            {
                value = (report.IsNode) ? report.ParentID : report.Id;
            }

            _logger.Exit("GetDirectoryToCreateIn");
            return value;
        }

        private void DisplayErrorMessage(string message)
        {
            _logger.Entry("DisplayErrorMessage");

            lblNameError.Text = GetErrorMessage(message);
            lblNameError.ForeColor = System.Drawing.Color.Red;
            // Clearing display undoes the display:none that IsInputValid sets when the validator
            // fails.
            lblNameError.Style["display"] = "";

            _logger.Exit("DisplayErrorMessage");
        }

        private void UpdateReportInfo()
        {
            _logger.Entry("UpdateReportInfo");

            if (Presenter != null)
            {
                txtReportName.Text = Presenter.Name;
                txtDescription.Text = Presenter.Description;
            }

            _logger.Exit("UpdateReportInfo");
        }

        /// <summary>
        /// The getter reads the hidden field once per request and caches the result. A value of -1
        /// is replaced by the first template's id, which is also written back to the field. The
        /// setter updates the cache and the field together.
        /// </summary>
        private int SelectedTemplateId
        {
            get
            {
                if (!_selectedTemplateId.HasValue)
                {
                    _selectedTemplateId = int.Parse(HidSelectedTemplateID.Value);
                    if(_selectedTemplateId.HasValue&&_selectedTemplateId.Equals(-1))
                    {
                        _selectedTemplateId = Templates[0].ID;
                        HidSelectedTemplateID.Value = _selectedTemplateId.Value.ToString();
                    }
                }
                
                return _selectedTemplateId.Value;
            }
            set
            {
                _selectedTemplateId = value;
                HidSelectedTemplateID.Value = _selectedTemplateId.ToString();
            }
        }

        protected IXVEVO.PC.Web.Presentation.Api.IPresenter _presenter;
        protected UpdatePanel panelCreateNew;
        protected Panel Panel1;
        protected Label lblGeneralDetailsTitle;
        protected Label lblNameTitle;
        protected TextBox txtReportName;
        protected AjaxControlToolkit.FilteredTextBoxExtender filterName;
        protected Label lblDescription;
        protected TextBox txtDescription;
        protected Label lblApplication;
        protected RadComboBox RadComboBoxApplication;
        protected Label GeneralContent;
        protected Table listTemplates;
        protected HiddenField HidSelectedTemplateID;
        protected Table listLayouts;
        protected Label lblNameError;
        protected RequiredFieldValidator RFVName;
        protected HelpButton HelpButton1;
        protected Button btnCreate;
        protected Button btnCancel;

        /// <summary>
        /// Lazily fetched from session state under PageBase.iPCPresenterKey and then kept for the
        /// rest of the request.
        /// </summary>
        public IXVEVO.PC.Web.Presentation.Api.IPresenter IPCPresenter
        {
            get
            {
                if (_presenter == null)
                {
                    _presenter = System.Web.HttpContext.Current.Session[PageBase.iPCPresenterKey] as IXVEVO.PC.Web.Presentation.Api.IPresenter;
                }
                return _presenter;
            }
        }

        private IList<IXVEVO.PC.PAL.PresentationModel.Model.Template> _templates = null;
        /// <summary>
        /// Built once per page instance from PALHelper.PALTemplates.Values, and listed in that
        /// order in both tables.
        /// </summary>
        private IList<IXVEVO.PC.PAL.PresentationModel.Model.Template> Templates
        {
            get
            {
                if (_templates == null)
                {
                    IXVEVO.PC.PAL.PresentationModel.PALHelper pALHelper = new IXVEVO.PC.PAL.PresentationModel.PALHelper();
                    _templates = pALHelper.PALTemplates.Values.ToArray();
                }
                return _templates;
            }
        }

        /// <summary>
        /// Fills the application combo box on demand with one item per linked application. The item
        /// value is the Id, which IsInputValid checks, and the Description is kept as an item
        /// attribute.
        /// </summary>
        protected void RadComboBoxApplication_ItemsRequested(object sender, RadComboBoxItemsRequestedEventArgs e)
        {
            var apps = IPCPresenter.GetLinkedApplicationPresenter().Get();
            foreach (var app in apps)
            {
                RadComboBoxItem item = new RadComboBoxItem
                {
                    Text = app.Name,
                    Value = app.Id.ToString()
                };

                item.Attributes.Add("Description", app.Description);
                this.RadComboBoxApplication.Items.Add(item);

                item.DataBind();
            }
        }
    }
}
