/*
 * Lets the user edit the automatic trending settings of one load test, chosen by the testID value
 * from the query string or else from the referrer's query. OnInit loads that test, and Page_Load
 * fills the controls from its settings on the first request. On OK, the report choice and time
 * range are validated, and the control values are copied back into the settings object. Then
 * either a new report is made from the first template or an existing report is linked by ID, and a
 * client script refreshes the opener and closes the dialog. Errors appear in lblMsg through a
 * partial update of the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.Trending.Business.ReportManagement;
using IXVEVO.PC.Trending.Presentation;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using Telerik.Web.UI;


namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class TrendSettings : TrendingPersistBase
    {
        #region Data Members & Properties

        /// <summary>
        /// Loaded in OnInit; its LT.AutomaticTrendingSettings object is what every method here
        /// reads and writes.
        /// </summary>
        private DesignLoadTest DesignLoadTest;

        /// <summary>
        /// These four strings are keys into the page's local resources, not the messages
        /// themselves.
        /// </summary>
        private const string ERR_STR_INVALID_TIME_RANGE = "InvalidTimeRange";
        private const string END_TIME_MUST_BE_GREATER_THAN_START_TIME = "EndTimeError";
        private const string ERR_REPORT_NAME_EXISTS = "ReportNameExistsError";
        private const string ERR_REPORT_NAME_EMPTY = "ReportNameEmptyError";

        protected override bool IsGlobalAspect { get { return true; } }
        protected override IXVEVO.PC.Web.UI.Personalization.Aspects PageAspect { get { return Personalization.Aspects.Trend; } }

        private int TestId
        {
            get
            {
                // The query string wins over the referrer; a missing or non-numeric value parses
                // to 0, so "?testID=42" gives 42 and "?testID=abc" gives 0.
                string testId = null;
                try
                {
                    if (Request.QueryString["testID"] != null)
                        testId = Request.QueryString["testID"];
                    else if (Request.UrlReferrer != null)
                        testId = HttpUtility.ParseQueryString(Request.UrlReferrer.Query)["testID"];
                }
                catch (Exception e)
                {
                    testId = HttpContext.Current.Request.QueryString["testID"];
                }
                int ltID;
                int.TryParse(testId, out ltID);
                return ltID;
            }
        }

        #endregion

        #region Constructor

        #endregion

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // OnInit runs before Page_Load and the click handlers, so the test is already loaded
            // when they use it.
            this.DesignLoadTest = DesignLoadTestManager.GetDesignLoadTest(this.TestId);
        }

        #region Events

        protected void Page_Load(object sender, EventArgs e)
        {
            this.HelpTopic = Resources.HELP_SECTION_TRENDING;
            // hook the event programatically
            this.rblTrendOption.SelectedIndexChanged += new EventHandler(rblTrendOption_SelectedIndexChanged);
            if (!IsPostBack)
            {
                // Only the first request needs this, since item text is carried in view state and
                // the StartsWith check stops a second span being added.
                this.addRblSpanElement(this.rblTrendOption);
                this.addRblSpanElement(this.rblMaxRunsAction);
            }

            // Register Browser Scripts
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox), Skins.Vista);
            PageHeaderManager.RegisterJavascriptInclude(this, "TrendSettings.aspx.js", ResolveUrl("~/Trend/TrendSettings.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "ChangePublishRange.aspx.js", ResolveUrl("~/Trend/ChangePublishRange.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "TrendReportList.ascx.js", ResolveUrl("~/PCWeb/TrendReportList.ascx.js"));
            PageHeaderManager.RegisterStylesheetLink(this, "StartPageStyles.css", ResolveUrl("~/HTML/StartPage/style/style.css"), true);
            // resizeFormOnLoad comes from the TrendSettings.aspx.js include registered just above.
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), "TrendSettings.aspx.js", "resizeFormOnLoad();", true);

            this.ApplyAutomaticTrendingSettings();
        }

        #region AutomaticTrendingSettings

        private void ApplyAutomaticTrendingSettings()
        {
            // Note: No error handling (test or reports won't be null).
            var automaticTrendingSettings = this.DesignLoadTest.LT.AutomaticTrendingSettings;

            // Simple sanity check, should not be null.
            if (automaticTrendingSettings != null)
            {
                // On postbacks the controls keep what the user entered, so they are filled from
                // the stored settings only on the first request.
                if (!IsPostBack)
                {
                    foreach (Report report in ReportsManager.GetReports())
                    {
                        // Each item shows the report name and carries its ID as the value, which
                        // is how the associated report is found and later read back.
                        this.ddReports.Items.Add(new RadComboBoxItem(report.Name, report.ID.ToString()));
                    }

                    // Select the associated report.
                    RadComboBoxItem item = this.ddReports.Items.FindItemByValue(automaticTrendingSettings.ReportId.ToString());
                    if (item != null)
                    {
                        this.ddReports.SelectedIndex = item.Index;
                    }

                    // Enabled is stored as "True" or "False" and read back by
                    // SaveAutomaticTrendingSettings through TryParse.
                    this.hidAtState.Value = automaticTrendingSettings.Enabled.ToString();
                    // Radio item positions stand for enum values, and saving casts SelectedIndex
                    // back with Enum.ToObject, so the item order must match the enum order.
                    this.rblTrendOption.SelectedIndex = (int)automaticTrendingSettings.TrendRangeOption;
                    this.txtMaxRunsInReport.Text = automaticTrendingSettings.MaxRunsInReport.ToString();
                    this.rblMaxRunsAction.SelectedIndex = (int)automaticTrendingSettings.ActionOnMaxRunsReachedOption;
                    this.txtTrendedRangeStartTime.Text = automaticTrendingSettings.StartTime.ToTimeRange();
                    this.txtTrendedRangeEndTime.Text = automaticTrendingSettings.EndTime.ToTimeRange();
                }
                // A fresh Guid key means the script block is never deduplicated, so
                // changeATState() runs after every request, postbacks included.
                ScriptManager.RegisterClientScriptBlock(this.Page, this.GetType(), Guid.NewGuid().ToString(), "changeATState();", true);
                this.SetTrendedRangeInputState();
            }
        }

        private void SaveAutomaticTrendingSettings()
        {
            // Note: No error handling (test or reports won't be null).
            var automaticTrendingSettings = this.DesignLoadTest.LT.AutomaticTrendingSettings;

            // Simple sanity check, should not be null.
            if (automaticTrendingSettings != null)
            {
                // If get this far, changes were made.
                automaticTrendingSettings.Enabled = TryParse(hidAtState.Value, false);
                // Unconvertible text such as "abc" falls back to 10.
                automaticTrendingSettings.MaxRunsInReport = TryParse(this.txtMaxRunsInReport.Text, 10);
                automaticTrendingSettings.TrendRangeOption = (TrendRangeEnum)Enum.ToObject(typeof(TrendRangeEnum), this.rblTrendOption.SelectedIndex);
                automaticTrendingSettings.ActionOnMaxRunsReachedOption = (ActionOnMaxRunsReachedEnum)Enum.ToObject(typeof(ActionOnMaxRunsReachedEnum), this.rblMaxRunsAction.SelectedIndex);

                try
                {
                    // A malformed time shows the invalid-range message and skips any assignment
                    // not yet made.
                    automaticTrendingSettings.StartTime = this.txtTrendedRangeStartTime.ToTimeSpan();
                    automaticTrendingSettings.EndTime = this.txtTrendedRangeEndTime.ToTimeSpan();
                }
                catch
                {
                    DisplayErrorAndFocus(this.GetLocalResourceObject(ERR_STR_INVALID_TIME_RANGE));
                    return;
                }
            }
        }

        /// <summary>
        /// Converts through the TypeDescriptor converter for T; a missing converter or any
        /// conversion exception returns defaultValue, so "True" gives true and "yes" gives the
        /// default.
        /// </summary>
        private T TryParse<T>(string value, T defaultValue)
        {
            T result = defaultValue;
            try
            {
                var converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(T));
                if (converter != null)
                {
                    result = (T)converter.ConvertFromString(value);
                }
            }
            catch { } // ignored
            return result;
        }

        #endregion

        private void addRblSpanElement(RadioButtonList radioButtonList)
        {
            foreach (ListItem item in radioButtonList.Items)
            {
                // The check makes repeated calls harmless: an item is prefixed only once.
                if (!item.Text.StartsWith("<span></span>"))
                {
                    item.Text = String.Format("<span></span>{0}", item.Text);
                }
            }
        }

        #region TrendedRange - Radio Buttons  Changed

        private void rblTrendOption_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.SetTrendedRangeInputState();
        }

        private void SetTrendedRangeInputState()
        {
            // Only an item value of "1" enables both time boxes; any other selection disables
            // them.
            bool isTimeRangeMode = this.rblTrendOption.SelectedValue == "1";
            this.txtTrendedRangeStartTime.Enabled = this.txtTrendedRangeEndTime.Enabled = isTimeRangeMode;
        }

        #endregion

        /// <summary>
        /// The report choice is checked first: a new name must be non-blank and unused, otherwise
        /// an existing report must be selected. The time range is checked next, and only then are
        /// settings saved.
        /// </summary>
        protected void btnOK_Click(object sender, EventArgs e)
        {
            if (this.chkCreateNewReport.Checked)
            {
                if (String.IsNullOrWhiteSpace(txtNewReportName.Text))
                {
                    DisplayErrorAndFocus(this.GetLocalResourceObject(ERR_REPORT_NAME_EMPTY), control: txtNewReportName);
                    return;
                }
                if (IsReportNameExist())
                {
                    DisplayErrorAndFocus(this.GetLocalResourceObject(ERR_REPORT_NAME_EXISTS), control: txtNewReportName);
                    return;
                }
            }
            else if (ddReports.SelectedIndex < 0) // no report was selected in the drop down
            {
                DisplayErrorAndFocus(this.GetLocalResourceObject(ERR_REPORT_NAME_EMPTY), control: txtNewReportName);
                return;
            }


            // no validation on TrendAll: all runs that was effected on this test.
            var isValid = false;
            var isTrendAll = this.rblTrendOption.SelectedIndex == 0;
            try
            {
                // no validation on TrendAll (user does not provide start\end time)
                isValid = isTrendAll | (this.txtTrendedRangeEndTime.ToTimeSpan() > this.txtTrendedRangeStartTime.ToTimeSpan());
                if (!isValid)
                {
                    DisplayErrorAndFocus(this.GetLocalResourceObject(END_TIME_MUST_BE_GREATER_THAN_START_TIME), control: this.txtTrendedRangeEndTime);
                }
            }
            catch
            {
                DisplayErrorAndFocus(this.GetLocalResourceObject(ERR_STR_INVALID_TIME_RANGE), control: this.txtTrendedRangeStartTime);
            }

            if (isValid)
            {
                // The settings object is updated first, then the report branch sets its ReportId.
                this.SaveAutomaticTrendingSettings();

                if (this.chkCreateNewReport.Checked)
                {
                    this.CreateNewReport();
                }
                else
                {
                    this.SelectExistingReport();
                }

                // Notifies the opener, clicks its btnRefreshTrendStatus button, and closes the
                // RadWindow through a zero-delay timeout so the close runs after this script
                // finishes.
                ScriptManager.RegisterClientScriptBlock(this.Page, this.GetType(), Guid.NewGuid().ToString(), "changeWasMade();GetRadWindow().BrowserWindow.getElement('btnRefreshTrendStatus').click();setTimeout(function () {GetRadWindow().Close();}, 0);", true);
            }
        }

        /// <summary>
        /// Selects the associated trend report.
        /// Used when the user selected "associate to an existing report" (in turn - not to create a new one).
        /// </summary>
        private void SelectExistingReport()
        {
            if (this.ddReports.SelectedIndex >= 0)
            {
                int selectedReportId = 0;
                // A non-numeric value leaves the ID at 0, which then matches no report and shows
                // ReportNotFoundError.
                int.TryParse(this.ddReports.SelectedValue, out selectedReportId);
                Report foundReport = ReportsManager.GetReports().FirstOrDefault(r => r.ID == selectedReportId);
                if (foundReport != null)
                {
                    this.DesignLoadTest.LT.AutomaticTrendingSettings.ReportId = selectedReportId;
                    return;
                }
                // simple sanity check, should not happen.
                DisplayErrorAndFocus(this.GetLocalResourceObject("ReportNotFoundError"));
                return;
            }
            // simple sanity check, should not happen.
            this.DisplayErrorAndFocus(this.GetLocalResourceObject("NoReportSelectedError"));
        }

        /// <summary>
        /// Created a new report and associate it with the current test.
        /// The new report will have the requested name, and will be based on the first existing template.
        /// </summary>
        private void CreateNewReport()
        {
            // Get the first template in the list (no current business rules on which template is used).
            int templateId = 0;
            // When no templates exist, templateId stays 0 and LoadTemplate is called with 0.
            Report[] templates = ReportsManager.GetTemplates();
            if (templates.Length > 0)
            {
                templateId = templates[0].ID;
            }

            // Load a new report based on the template.
            Report report = ReportsManager.LoadTemplate(templateId);
            // When loading returns null, ReportObject keeps whatever it held before and that
            // object is renamed and saved.
            if (report != null)
            {
                this.ReportObject = report;
            }

            // Assign the new report characteristics.
            this.ReportObject.IsNewReport = true;
            this.ReportObject.Name = this.txtNewReportName.Text.Trim();
            this.ReportObject.LastModifiedByUserName = CurrentUserName;
            this.ReportObject.Description = String.Empty;

            // Save the report.
            this.ReportObject = ReportsManager.CreateFromReport(this.ReportObject);
            if (this.ReportObject != null)
            {
                this.DesignLoadTest.LT.AutomaticTrendingSettings.ReportId = this.ReportObject.ID;
            }
        }

        protected void chkCreateNewReport_CheckedChanged(object sender, EventArgs e)
        {
            // Only one of the dropdown and the name box is visible at a time, matching the branch
            // btnOK_Click will take.
            if (this.chkCreateNewReport.Checked)
            {
                this.ddReports.Style["display"] = "none";
                this.txtNewReportName.Style["display"] = "inherit";
            }
            else
            {
                this.ddReports.Style.Remove("display");
                this.txtNewReportName.Style["display"] = "none";
            }
        }

        protected void imgNew_Click(object sender, ImageClickEventArgs e)
        {
        }

        /// <summary>
        /// Any exception from the lookup counts as the name existing, so creation is blocked rather
        /// than attempted.
        /// </summary>
        protected bool IsReportNameExist()
        {
            try
            {
                if (ReportsManager.IsReportNameExist(txtNewReportName.Text))
                {
                    return true;
                }
            }
            catch
            {
                return true;
            }

            return false;
        }
        #endregion

        #region Private Methods

        private void DisplayErrorAndFocus(object error, Control control = null)
        {
            this.lblMsg.Text = String.Format("<font color='red'>{0}</font>", error);
            if (control != null)
                control.Focus();
            // The update panel must be refreshed on an async postback, or the new message and
            // focus would not reach the browser.
            this.panelTrendSettings.Update(); // show the error on the screen...
        }

        #endregion
    }

    internal static class TextBoxExtensions
    {
        /// <summary>
        /// Expects at least two colon-separated integers and ignores any further parts, so "026:05"
        /// gives 26 hours 5 minutes, while "5" or "a:05" throws.
        /// </summary>
        public static TimeSpan ToTimeSpan(this TextBox textBox)
        {
            var minutes = 0;
            var hours = 0;
            var split = textBox.Text.Split(':');
            if (split.Length < 2 || !int.TryParse(split[0], out hours) || !int.TryParse(split[1], out minutes))
                throw new Exception();

            return new TimeSpan(hours, minutes, 0);
        }

        public static string ToTimeRange(this TimeSpan timeSpan)
        {
            // Hours are the truncated total and padded to three digits, so 1 day 2 hours 5 minutes
            // becomes "026:05", the same form ToTimeSpan reads back.
            return String.Format("{0:D3}:{1:D2}", (int)timeSpan.TotalHours, timeSpan.Minutes);
        }
    }
}
