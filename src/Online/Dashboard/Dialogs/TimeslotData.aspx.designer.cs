namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs
{
    public partial class TimeslotData
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanelAllData;
        protected global::System.Web.UI.WebControls.Label tsRemainingTime;
        protected global::System.Web.UI.WebControls.Label tsRemainingTimeValue;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton radioExtend;
        protected global::Telerik.Web.UI.RadNumericTextBox txtExtendMinutes;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton radioShorten;
        protected global::Telerik.Web.UI.RadNumericTextBox txtShortenMinutes;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Label lblCreateMessagesTitle;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.HtmlControls.HtmlImage notificationImg;
        protected global::System.Web.UI.WebControls.Label userNotification;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor hypMoreInfo;
        protected HelpButton btnHelp;
        protected global::System.Web.UI.WebControls.Button btnRefresh;
        protected global::System.Web.UI.WebControls.Button btnApply;
        protected global::System.Web.UI.WebControls.Button btnClose;
    }
}
