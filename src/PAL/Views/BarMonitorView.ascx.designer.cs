namespace IXVEVO.PC.Web.UI.UserSite.PAL.Views
{
    public partial class BarMonitorView
    {
        protected global::System.Web.UI.UpdatePanel mainUpdatePanel;

        protected global::System.Web.UI.WebControls.Label comparingToMesage;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMain;

        protected global::System.Web.UI.UpdatePanel panelChart1;

        protected global::System.Web.UI.HtmlControls.HtmlTable tblChart;

        protected global::System.Web.UI.WebControls.HiddenField hidDundasClicked_XY;

        protected global::Dundas.Charting.WebControl.Chart Chart1;

        protected global::System.Web.UI.UpdatePanel panelLegend;

        protected global::System.Web.UI.HtmlControls.HtmlTable LegendTable;

        protected global::System.Web.UI.WebControls.ImageButton imgLegendArrow;

        protected global::System.Web.UI.WebControls.Label lblLegendTitle;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow LegendRow;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl LegendDiv;

        protected global::System.Web.UI.UpdatePanel panelRefresh;

        protected global::System.Web.UI.WebControls.Button wpRefresh;

        protected global::System.Web.UI.WebControls.Table Legend;

        protected global::System.Web.UI.WebControls.HiddenField hidLegendHeaderStyle;

        protected global::System.Web.UI.WebControls.HiddenField hidSelectedIndex;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divErr;

        protected global::System.Web.UI.WebControls.Label lblErr;

        protected global::System.Web.UI.WebControls.HiddenField hidVisibleMsrCount;
    }
}
