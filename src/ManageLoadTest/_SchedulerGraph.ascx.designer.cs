namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class _SchedulerGraph
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanelSchedulerGraph;

        protected global::System.Web.UI.WebControls.Panel pnlSchedulerGraph;

        protected global::System.Web.UI.WebControls.Button dummyBtnDoNotDeleteOrChange;

        protected global::System.Web.UI.WebControls.Label lblGraphTitle;

        protected global::Dundas.Charting.WebControl.Chart dundasChart;

        protected global::System.Web.UI.WebControls.Button btnDundasChartSeriesClickedPostBack;

        protected global::System.Web.UI.WebControls.HiddenField dundasChartClickedSeriesData;

        protected global::System.Web.UI.WebControls.HiddenField hidDundasClicked_X;

        protected global::System.Web.UI.WebControls.HiddenField hidDundasClicked_Y;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.Button btnClientGraphSeries;

        protected global::System.Web.UI.WebControls.HiddenField SchedulerGraphClientSelectedSeries;
    }
}
