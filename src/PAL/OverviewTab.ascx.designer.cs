namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    public partial class OverviewTab
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanelPropertiesControl;
        protected global::Telerik.Web.UI.RadToolBar propertiesToolBar;
        protected global::Telerik.Web.UI.RadGrid list;
        protected global::System.Web.UI.WebControls.Button btnRefershGridAfterAdd;
        protected global::System.Web.UI.WebControls.Label lblReportItemInfoTitle;
        protected global::System.Web.UI.WebControls.Label lblBaseItemTitle;
        protected global::System.Web.UI.WebControls.Label lblBaseItemName;
        protected global::System.Web.UI.WebControls.Label lblTestNameTitle;
        protected global::System.Web.UI.WebControls.Label lblTestName;
        protected global::System.Web.UI.WebControls.Label lblProjectNameTitle;
        protected global::System.Web.UI.WebControls.Label lblProjectName;
        protected global::System.Web.UI.WebControls.Label lblItemNotesTitle;
        protected global::System.Web.UI.WebControls.Label lblItemNotes;
        protected global::System.Web.UI.WebControls.Label lblState;
        protected global::System.Web.UI.WebControls.Label lblStateInfo;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtRepublish;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trErrors;
        protected global::System.Web.UI.WebControls.Label lblError;
        protected ReportCompletion PALReportComplition;
        protected global::System.Web.UI.WebControls.Button btnRefreshReportItemsInfo;
        protected global::System.Web.UI.WebControls.Button imgRedoPublish;
    }
}
