namespace IXVEVO.PC.Web.UI.UserSite.PAL.Views
{
    public partial class CoverageData
    {
        protected global::System.Web.UI.UpdatePanel panelChart1;

        protected global::System.Web.UI.HtmlControls.HtmlTable tblChart;

        protected global::Dundas.Charting.WebControl.Chart Chart1;
    }
}
