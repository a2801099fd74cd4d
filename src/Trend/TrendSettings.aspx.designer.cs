namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class TrendSettings
    {
        protected global::System.Web.UI.UpdatePanel panelTrendSettings;
        protected global::System.Web.UI.WebControls.Label lblAutomaticTrending;
        protected global::System.Web.UI.WebControls.Label spanAtOn;
        protected global::System.Web.UI.WebControls.Label spanAtOff;
        protected global::System.Web.UI.WebControls.HiddenField hidAtState;
        protected global::System.Web.UI.WebControls.Label lblReport;
        protected global::Telerik.Web.UI.RadComboBox ddReports;
        protected global::System.Web.UI.WebControls.TextBox txtNewReportName;
        protected global::System.Web.UI.WebControls.CheckBox chkCreateNewReport;
        protected global::System.Web.UI.WebControls.Label lblRangeToTrend;
        protected global::System.Web.UI.WebControls.RadioButtonList rblTrendOption;
        protected global::System.Web.UI.WebControls.Label lblStartTimePrefix;
        protected global::System.Web.UI.WebControls.TextBox txtTrendedRangeStartTime;
        protected global::AjaxControlToolkit.MaskedEditExtender mskTrendedRangeStartTime;
        protected global::System.Web.UI.WebControls.Label lblEndTimePrefix;
        protected global::System.Web.UI.WebControls.TextBox txtTrendedRangeEndTime;
        protected global::AjaxControlToolkit.MaskedEditExtender mskTrendedRangeEndTime;
        protected global::System.Web.UI.WebControls.Label lblEndTimeSuffix;
        protected global::System.Web.UI.WebControls.Label lblMaxRunsInReport;
        protected global::System.Web.UI.WebControls.TextBox txtMaxRunsInReport;
        protected global::System.Web.UI.WebControls.Label lblActionOnMaxRuns;
        protected global::System.Web.UI.WebControls.RadioButtonList rblMaxRunsAction;
        protected global::System.Web.UI.WebControls.Label noteBold;
        protected global::System.Web.UI.WebControls.Label lblNote;
        protected HelpButton HelpButton2;
        protected global::System.Web.UI.WebControls.Label lblMsg;
        protected global::System.Web.UI.WebControls.Button btnOK;
        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
