namespace IXVEVO.PC.Web.UI.UserSite.SLA
{
    public partial class SLAReport
    {
        protected global::Telerik.Web.UI.RadAjaxManager AjaxManager;

        protected global::System.Web.UI.HtmlControls.HtmlTable generalInfo;

        protected global::System.Web.UI.WebControls.Label lblTestNameTitle;

        protected global::System.Web.UI.WebControls.Label lblTestName;

        protected global::System.Web.UI.WebControls.Label lblRunNameTitle;

        protected global::System.Web.UI.WebControls.Label lblRunName;

        protected global::System.Web.UI.WebControls.Label lblExecutionDateTitle;

        protected global::System.Web.UI.WebControls.Label lblExecutionDate;

        protected global::System.Web.UI.WebControls.Label lblDurationTitle;

        protected global::System.Web.UI.WebControls.Label lblDuration;

        protected global::System.Web.UI.WebControls.Label lblTimeRangeTitle;

        protected global::System.Web.UI.WebControls.Label lblTimeRange;

        protected global::System.Web.UI.WebControls.Label lblLastModifiedTitle;

        protected global::System.Web.UI.WebControls.Label lblLastModified;

        protected global::System.Web.UI.WebControls.Panel panel1;

        protected global::System.Web.UI.WebControls.Panel percentilePanel;

        protected global::System.Web.UI.WebControls.Label lblPercentileSLA;

        protected global::Telerik.Web.UI.RadGrid PercentileGrid;

        protected global::System.Web.UI.WebControls.Panel transactionAveragePanel;

        protected global::System.Web.UI.WebControls.Label lblTransAverageTitle;

        protected global::Telerik.Web.UI.RadGrid TransAverageGrid;

        protected global::System.Web.UI.WebControls.Panel errorsPanel;

        protected global::System.Web.UI.WebControls.Label lblErrorsTitle;

        protected global::Telerik.Web.UI.RadGrid ErrorsGrid;

        protected global::System.Web.UI.WebControls.Panel hitsAndThroughputPanel;

        protected global::System.Web.UI.WebControls.Label lblGeneralSLATitle;

        protected global::Telerik.Web.UI.RadGrid SLAHitsAndThroughputGrid;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divButtonsPane;

        protected HelpButton btnHelp;

        protected global::System.Web.UI.WebControls.Button btnClose;
    }
}
