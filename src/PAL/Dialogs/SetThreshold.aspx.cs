/*
 * Dialog page for editing a report's regression thresholds and its two regression colours. For
 * each measurement type there is a minor and a major percentage. Edits go directly into the report
 * properties held by the reports presenter. Because the table is built in code, Page_Load rebuilds
 * the header and one row per threshold setting on every request, so posted values and change
 * events find their controls. Colour swatches are added later in OnPreRender, after change events
 * have updated the colours. Every edit posts back and writes straight into ReportObject. OK checks
 * that no minor percentage is above its major one before saving, and Restore puts back the values
 * captured on first load.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using IXVEVO.PC.PAL.PresentationModel;
using IXVEVO.PC.PAL.PresentationModel.Model;
using IXVEVO.PC.Web.UI.UserSite.Common;

namespace IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs
{
    public partial class SetThreshold : PALPageBase
    {
        /// <summary>
        /// ViewState key for the threshold dictionary captured on first load. btnResotre_Click
        /// reads it back as a Dictionary&lt;string, ThresholdSettings&gt;, so the stored object
        /// must be serializable for ViewState.
        /// </summary>
        private const string VIEW_STATE_THRESHOLD_SETTINGS = "ThresholdsSettings";

        // ViewState keys holding the regression colours as they were on first load.
        private const string VIEW_STATE_MINOR_COLOR = "MinorRegressionColor";
        private const string VIEW_STATE_MAJOR_COLOR = "MajorRegressionColor";

        private static readonly IXVEVO.LT.Logger.ILTLogger _logger = IXVEVO.LT.Logger.LTLogger.GetLogger(typeof(SetThreshold));

        #region Events Handlers
        /// <summary>
        /// Controls are rebuilt on every request, postbacks included. Dynamically added controls
        /// must exist again, with the same IDs, before their posted values and TextChanged events
        /// can be handled.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "SetThreshold.js", ResolveUrl("~/PAL/Dialogs/SetThreshold.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));

            //Keep this line to be able cancel changes
            if (!IsPostBack)
            {
                ViewState[VIEW_STATE_THRESHOLD_SETTINGS] = ReportObject.ThresholdsSettings;
                // The colours are captured with the thresholds, so Restore reverts them too.
                ViewState[VIEW_STATE_MINOR_COLOR] = ReportObject.MinorRegressionColor;
                ViewState[VIEW_STATE_MAJOR_COLOR] = ReportObject.MajorRegressionColor;
            }

            LoadThresholdHeaders();
            LoadThresholdRows();
            SetLastFocus();
        }

        protected override void OnPreRender(EventArgs e)
        {
            // The base class runs first, then the swatches and button state are added just before
            // rendering.
            base.OnPreRender(e);

            // The swatches are built here, not in Page_Load, so a colour changed by tb_TextChanged
            // in this postback already shows in them.
            LoadColorPickers();
            SetToolBarStatus();
        }

        // Get error string template
        private static string GetErrorMessage(string msg)
        {
            // The message goes into the second cell, beside the warning image, inside a
            // fixed-width table styled as an info message.
            return string.Format("<table class='InfoMessage' style='width:500px;margin-top:10px'><tr><td><img src='{1}' /></td><td>{0}</td></tr></table>", msg, IXVEVO.PC.Web.UI.UserSite.Images.ConstImages.WARNING_IMAGE);
        }

        // Load threshold Headers into the table (headers = each regresion title, and the color picker)
        private void LoadThresholdHeaders()
        {
            // The ID Header is how LoadColorPickers finds this row again. The row gets five cells:
            // measurement label, minor label, minor colour cell, major label and major colour
            // cell. LoadColorPickers relies on the colour cells being at positions 2 and 4.
            TableRow header = new TableRow();
            header.CssClass = "ListTopHeaderStyleStatic";
            header.ID = "Header";
            header.HorizontalAlign = HorizontalAlign.Center;

            TableCell cell = new TableCell();
            cell.Attributes.Add("align", "center");

            Label measurmentLbl = new Label();
            measurmentLbl.Text = GetLocalResourceObject("MeasurementType").ToString();

            cell.Controls.Add(measurmentLbl);
            header.Cells.Add(cell);

            // minor regression header
            cell = new TableCell();
            cell.Attributes.Add("align", "center");
            // The label cell's right border and the colour cell's left border are both zeroed, so
            // the pair looks like one cell.
            cell.Style.Add("BORDER-RIGHT-WIDTH", "0px");

            Label minorRegressionLbl = new Label();
            minorRegressionLbl.Text = GetLocalResourceObject("MinorRegression").ToString();

            cell.Controls.Add(minorRegressionLbl);
            header.Cells.Add(cell);

            cell = new TableCell();
            cell.Style.Add("BORDER-LEFT-WIDTH", "0px");

            // A hidden text box that holds the chosen colour. Its client ID is passed to
            // initColorPickerDialog, and any change posts back and runs tb_TextChanged.
            TextBox colorSelector = new TextBox();
            colorSelector.TextChanged += new EventHandler(this.tb_TextChanged);

            colorSelector.AutoPostBack = true;
            // The Minor or Major part before the underscore is what tb_TextChanged reads back as
            // the regression type.
            colorSelector.ID = string.Format("{0}_color", "Minor");
            colorSelector.Style.Add("display", "none");

            cell.Controls.Add(colorSelector);
            header.Cells.Add(cell);

            // major regression header
            cell = new TableCell();
            cell.Attributes.Add("align", "center");
            cell.Style.Add("BORDER-RIGHT-WIDTH", "0px");

            Label majorRegressionLbl = new Label();
            majorRegressionLbl.Text = GetLocalResourceObject("MajorRegression").ToString();

            cell.Controls.Add(majorRegressionLbl);
            header.Cells.Add(cell);

            cell = new TableCell();
            cell.Style.Add("BORDER-LEFT-WIDTH", "0px");
            colorSelector = new TextBox();
            colorSelector.TextChanged += new EventHandler(this.tb_TextChanged);

            colorSelector.AutoPostBack = true;
            colorSelector.ID = string.Format("{0}_color", "Major");
            colorSelector.Style.Add("display", "none");

            cell.Controls.Add(colorSelector);
            header.Cells.Add(cell);
            // add row to table
            list.Rows.Add(header);
        }

        // Load threshold types rows
        private void LoadThresholdRows()
        {
            // The row index makes unique box IDs such as Minor_0, Major_0, Minor_1. They come out
            // the same on each rebuild only while the dictionary keeps the same order, which
            // posted values need in order to reach their boxes.
            int index = 0;
            // This reads the same object as ReportObject, so the rows show values already changed
            // earlier in this dialog.
            foreach (ThresholdSettings record in Presenter.GetReportsPresenter().ReportProperties.ThresholdsSettings.Values)
            {
                // The localized word shown after each percentage sign.
                string chage = GetLocalResourceObject("change").ToString();

                TableRow settingRow = new TableRow();
                settingRow.CssClass = "ListAlternatingRowStyle";
                settingRow.HorizontalAlign = HorizontalAlign.Center;

                TableCell cell = new TableCell();
                cell.CssClass = "HeaderTitleStyle";

                Label measurementLbl = new Label();
                // The resource key is the name without spaces, so Hits Per Second is looked up as
                // HitsPerSecond. When no resource exists, the raw name is shown.
                string name = GetLocalResourceObject(record.MeasurementTypeName.Replace(" ", "")) != null ? GetLocalResourceObject(record.MeasurementTypeName.Replace(" ", "")).ToString() : record.MeasurementTypeName;
                measurementLbl.Text = name;

                cell.Controls.Add(measurementLbl);
                settingRow.Cells.Add(cell);

                // minor regression
                cell = new TableCell();
                // A span of 2 puts each input under its label-and-colour pair of header cells.
                cell.ColumnSpan = 2;

                Label minorTextLbl = new Label();
                minorTextLbl.Text = string.Format("{0} ", GetLocalResourceObject("AtLeast"));

                RadNumericTextBox minorRegressionPercentageBox = new RadNumericTextBox();
                // Whole numbers from 0 upward only. Together with MaxLength 3, typed values reach
                // at most 999.
                minorRegressionPercentageBox.NumberFormat.DecimalDigits = 0;
                minorRegressionPercentageBox.MinValue = 0;

                // These attributes carry the regression type and measurement type name back to
                // txt_TextChanged, which uses them to find the setting to change.
                minorRegressionPercentageBox.Attributes["regressionType"] = "Minor";
                minorRegressionPercentageBox.Attributes["Type"] = record.MeasurementTypeName;
                minorRegressionPercentageBox.ID = string.Format("Minor_{0}", index);

                // Each edit posts back straight away, so the model is updated one box at a time.
                minorRegressionPercentageBox.AutoPostBack = true;
                minorRegressionPercentageBox.TextChanged += new EventHandler(this.txt_TextChanged);

                minorRegressionPercentageBox.MaxLength = 3;
                minorRegressionPercentageBox.Width = new Unit(30);
                minorRegressionPercentageBox.Text = record.MinorRegressionPercentage.ToString();

                // not allow to paste an invalid value into the box
                minorRegressionPercentageBox.Attributes["onpaste"] = "try{return false;}catch(e){}";

                minorRegressionPercentageBox.CssClass = "thresholdSettings";

                Label minorPercentageLbl = new Label();
                minorPercentageLbl.Text = string.Format(" % {0}", chage);

                cell.Controls.Add(minorTextLbl);
                cell.Controls.Add(minorRegressionPercentageBox);
                cell.Controls.Add(minorPercentageLbl);
                settingRow.Cells.Add(cell);

                // major regression
                cell = new TableCell();
                cell.ColumnSpan = 2;

                Label majorTextLbl = new Label();
                majorTextLbl.Text = string.Format("{0} ", GetLocalResourceObject("AtLeast"));

                // Built the same way as the minor box, except for the Major attribute, the ID
                // prefix and the value shown.
                RadNumericTextBox majorRegressionPercentageBox = new RadNumericTextBox();
                majorRegressionPercentageBox.NumberFormat.DecimalDigits = 0;
                majorRegressionPercentageBox.MinValue = 0;

                majorRegressionPercentageBox.Attributes["regressionType"] = "Major";
                majorRegressionPercentageBox.Attributes["Type"] = record.MeasurementTypeName;
                majorRegressionPercentageBox.ID = string.Format("Major_{0}", index);

                majorRegressionPercentageBox.AutoPostBack = true;
                majorRegressionPercentageBox.TextChanged += new EventHandler(this.txt_TextChanged);

                majorRegressionPercentageBox.MaxLength = 3;
                majorRegressionPercentageBox.Width = new Unit(30);
                majorRegressionPercentageBox.Text = record.MajorRegressionPercentage.ToString();

                // not allow to paste an invalid value into the box
                majorRegressionPercentageBox.Attributes["onpaste"] = "try{return false;}catch(e){}";

                majorRegressionPercentageBox.CssClass = "thresholdSettings";

                Label majorPercentageLbl = new Label();
                majorPercentageLbl.Text = string.Format(" % {0}", chage);

                cell.Controls.Add(majorTextLbl);
                cell.Controls.Add(majorRegressionPercentageBox);
                cell.Controls.Add(majorPercentageLbl);
                settingRow.Cells.Add(cell);

                // add rov to table
                list.Rows.Add(settingRow);

                index += 1;
            }
        }

        // occures when percentage value was changed
        private void txt_TextChanged(object sender, EventArgs e)
        {
            // Only numeric boxes are handled here. Other senders are just logged.
            var txbx = sender as RadNumericTextBox;
            if (txbx != null)
            {
                // Any earlier error message is cleared first, so only this edit's outcome shows.
                lblErrMsg.Text = ""; //reset any error message

                string type = txbx.Attributes["Type"];
                string regressionType = txbx.Attributes["regressionType"];
                if (!string.IsNullOrEmpty(txbx.Text))
                {
                    double value;
                    // If parsing fails, TryParse leaves value at 0, and 0 is what gets stored.
                    double.TryParse(txbx.Text, out value);

                    if (regressionType == "Minor")
                    {
                        ReportObject.GetThresholdByType(type).MinorRegressionPercentage = value;
                    }
                    else if (regressionType == "Major")
                    {
                        ReportObject.GetThresholdByType(type).MajorRegressionPercentage = value;
                    }
                    else
                    {
                        _logger.Error("not able to find selected regression");
                    }

                    //Save the change at the model                    
                    if (Presenter.GetDashboardPresenter().Permissions.IsAllowEdit)
                    {
                        // The model was already changed above. This only queues changeWasMade on
                        // the client, and only for users who may edit.
                        ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), "changeWasMade();", true);
                    }
                }
                else //empty box
                {
                    lblErrMsg.Text = GetErrorMessage(Translate("EmptyTextBox"));
                    // The cleared box is refilled from the unchanged model, for example 20 again
                    // if the user emptied a 20.
                    txbx.Text = GetThresholdValue(type, regressionType).ToString();
                }
            }
            else
            {
                _logger.Error("TextBox is null");
            }
        }

        // Get threshold value by type and regression type
        private double GetThresholdValue(string type, string regressionType)
        {
            // Used to restore an emptied box. Any regression type other than Minor or Major yields
            // 0.
            if (regressionType == "Minor")
            {
                return ReportObject.GetThresholdByType(type).MinorRegressionPercentage;
            }
            if (regressionType == "Major")
            {
                return ReportObject.GetThresholdByType(type).MajorRegressionPercentage;
            }

            return 0;
        }

        // Load color pickers after the page loaded
        private void LoadColorPickers()
        {
            // The header row is found by the ID set in LoadThresholdHeaders. Without it, no
            // swatches are added.
            var headerRow = list.FindControl("Header") as TableRow;
            if (headerRow != null)
            {
                LiteralControl literalCell = new LiteralControl();

                // Cell 2 is the minor colour cell, and its first control is the hidden colour text
                // box added in LoadThresholdHeaders.
                var colorBox = headerRow.Cells[2].Controls[0] as TextBox;
                // Editors get a clickable swatch that opens the picker for this box with the
                // current colour, while others get a plain swatch. The colour is HTML-encoded for
                // the style, and JavaScript- then HTML-encoded for the onclick argument.
                literalCell.Text = Presenter.GetDashboardPresenter().Permissions.IsAllowEdit ?
                        string.Format("<table><tr><td style='border-width:0px;'><span style='background-color:{1};cursor:pointer;' onclick=\"initColorPickerDialog('{0}','{2}');\">&nbsp;&nbsp;&nbsp;</span></td></tr></table>", colorBox.ClientID, HttpUtility.HtmlEncode(ReportObject.MinorRegressionColor), EncodeColorForScriptAttribute(ReportObject.MinorRegressionColor)) :
                        string.Format("<table><tr><td style='border-width:0px;'><span style='background-color:{0};'>&nbsp;&nbsp;&nbsp;</span></td></tr></table>", HttpUtility.HtmlEncode(ReportObject.MinorRegressionColor));
                headerRow.Cells[2].Controls.Add(literalCell);

                // set majority
                literalCell = new LiteralControl();
                // Cell 4 holds the major colour box and gets the same treatment as the minor cell.
                colorBox = headerRow.Cells[4].Controls[0] as TextBox;
                literalCell.Text = Presenter.GetDashboardPresenter().Permissions.IsAllowEdit ?
                    string.Format("<table><tr><td style='border-width:0px;'><span style='background-color:{1};cursor:pointer;' onclick=\"initColorPickerDialog('{0}','{2}');\">&nbsp;&nbsp;&nbsp;</span></td></tr></table>", colorBox.ClientID, HttpUtility.HtmlEncode(ReportObject.MajorRegressionColor), EncodeColorForScriptAttribute(ReportObject.MajorRegressionColor)) :
                    string.Format("<table><tr><td style='border-width:0px;'><span style='background-color:{0};'>&nbsp;&nbsp;&nbsp;</span></td></tr></table>", HttpUtility.HtmlEncode(ReportObject.MajorRegressionColor));
                headerRow.Cells[4].Controls.Add(literalCell);
            }
        }

        // Encode a color value for use as a JavaScript string inside an HTML attribute
        private static string EncodeColorForScriptAttribute(string color)
        {
            // JavaScript encoding stops quotes from ending the script string, and HTML encoding
            // stops them from ending the double-quoted onclick attribute. The browser removes the
            // HTML layer before running the script.
            return HttpUtility.HtmlEncode(HttpUtility.JavaScriptStringEncode(color));
        }

        // occures when color was changed
        protected void tb_TextChanged(System.Object sender, System.EventArgs e)
        {
            var txbx = sender as TextBox;
            if (txbx != null)
            {
                // The regression type is the ID up to the first underscore, so Minor_color gives
                // Minor. Both boxes wired to this handler have an underscore in their ID.
                string regressionType = txbx.ID.Substring(0, txbx.ID.IndexOf('_'));

                if (regressionType == "Minor")
                {
                    ReportObject.MinorRegressionColor = txbx.Text;
                }
                else if (regressionType == "Major")
                {
                    ReportObject.MajorRegressionColor = txbx.Text;
                }
                else
                {
                    _logger.Error("not able to find selected regression");
                }

                //Save the change at the model
                if (Presenter.GetDashboardPresenter().Permissions.IsAllowEdit)
                {
                    // As with percentages, the model is already changed, and only editors trigger
                    // changeWasMade.
                    ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), Guid.NewGuid().ToString(), "changeWasMade();", true);
                }
            }
        }
        #endregion

        #region Protected Methods
        protected void btnOK_Click(object sender, EventArgs e)
        {
            // if user is not authorized to edit, ok button is disabled, set internal security as well
            if (!Presenter.GetDashboardPresenter().Permissions.IsAllowEdit) { return; }

            // Every type is checked even after a failure, and one message is shown whatever the
            // count. Equal values pass, but minor 30 with major 20 fails and blocks saving.
            var isCorrect = true;
            lblErrMsg.Text = ""; //reset any error message

            // check if minor is bigger than major for each measurement type
            foreach (var type in ReportObject.ThresholdsSettings.Values)
            {
                if (type.MinorRegressionPercentage > type.MajorRegressionPercentage)
                {
                    lblErrMsg.Text = GetErrorMessage(Translate("MinorLargerThanMajor"));
                    isCorrect = false;
                }
            }

            if (isCorrect)
            {
                // Save report properties
                Presenter.GetReportsPresenter().SaveReportProperties();

                //Refresh the main report page
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), Guid.NewGuid().ToString(), "GetRadWindow().BrowserWindow.Refresh();closeWin();", true);
            }
        }

        /// <summary>
        /// Puts back the first-load values saved in Page_Load and closes the window without calling
        /// SaveReportProperties. Each as cast yields null if its ViewState entry is missing.
        /// </summary>
        protected void btnResotre_Click(object sender, EventArgs e)
        {
            // Revert changes
            ReportObject.ThresholdsSettings = ViewState[VIEW_STATE_THRESHOLD_SETTINGS] as Dictionary<string, ThresholdSettings>;
            ReportObject.MinorRegressionColor = ViewState[VIEW_STATE_MINOR_COLOR] as string;
            ReportObject.MajorRegressionColor = ViewState[VIEW_STATE_MAJOR_COLOR] as string;

            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), Guid.NewGuid().ToString(), "closeWin();", true);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Read from the presenter on each access. All edits on this page go into this object.
        /// </summary>
        ReportProperties ReportObject
        {
            get
            {
                return Presenter.GetReportsPresenter().ReportProperties;
            }
        }
        #endregion


        // Enable or disable buttons on toolbar
        private void SetToolBarStatus()
        {
            // if user is Not authorized to edit, ok button is disabled
            if (!Presenter.GetDashboardPresenter().Permissions.IsAllowEdit)
            {
                // This runs from OnPreRender, so on every request non-editors see OK disabled,
                // with a tooltip explaining why.
                btnOK.Enabled = false;
                btnOK.ToolTip = Properties.Resources.NotAuthorizedError;
            }
        }
    }
}
