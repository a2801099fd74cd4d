namespace IXVEVO.PC.Web.UI.UserSite.RuntimeOperations
{
    public partial class RunStart
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divHeader;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblMasthead;
        protected global::System.Web.UI.WebControls.Image Image1;
        protected global::System.Web.UI.WebControls.Image Image2;
        protected global::System.Web.UI.WebControls.Label lblDomainLabel;
        protected global::System.Web.UI.WebControls.Label lblDomainName;
        protected global::System.Web.UI.WebControls.Label lblProjectLabel;
        protected global::System.Web.UI.WebControls.Label lblProjectName;
        protected global::System.Web.UI.WebControls.Label lblUsernameLabel;
        protected global::System.Web.UI.WebControls.Label lblUsername;
        protected global::System.Web.UI.WebControls.Label lblRunIDLabel;
        protected global::System.Web.UI.WebControls.Label lblRunID;
        protected global::System.Web.UI.WebControls.Image Play;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl spanRunStartStatus;
        protected global::System.Web.UI.WebControls.Label lblRunStartStatus;
        protected global::System.Web.UI.WebControls.Label lblTimeslotsDetails;
        protected global::System.Web.UI.WebControls.Label lblTimeslotNameTitle;
        protected global::System.Web.UI.WebControls.Label lblTimeslotName;
        protected global::System.Web.UI.WebControls.Label lblTimeslotDurationTitle;
        protected global::System.Web.UI.WebControls.Label lblTimeslotDuration;
        protected global::System.Web.UI.WebControls.Label lblTimeslotVusersTitle;
        protected global::System.Web.UI.WebControls.Label lblTimeslotVusers;
        protected global::System.Web.UI.WebControls.Label lblTimeslotStartTimeTitle;
        protected global::System.Web.UI.WebControls.Label lblTimeslotStartTime;
        protected global::System.Web.UI.WebControls.Label lblTimeslotMachinesTitle;
        protected global::System.Web.UI.WebControls.Label lblTimeslotMachines;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblProgressBar;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMain;
        protected global::System.Web.UI.WebControls.Repeater repeaterMainTable;
        protected global::System.Web.UI.Timer timerUpdater;
        protected global::System.Web.UI.WebControls.Label lblMessages;
        protected global::System.Web.UI.UpdatePanel UpdatePanelMessages;
        protected global::System.Web.UI.WebControls.Literal lblMessagesText;
        protected global::Telerik.Web.UI.RadWindowManager RadWindowManager1;
    }
}
