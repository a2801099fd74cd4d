// The line view's controls (its markup's), as the code names them.
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dundas.Charting.WebControl;

namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class LineViewControl
    {
        protected UpdatePanel mainUpdatePanel;
        protected HtmlTable tblMain;
        protected UpdatePanel panelChart1;
        protected HtmlTable tblChart;
        protected HiddenField hidDundasClicked_XY;
        protected Chart Chart1;
        protected UpdatePanel panelLegend;
        protected HtmlTable LegendTable;
        protected ImageButton imgLegendArrow;
        protected System.Web.UI.WebControls.Label lblLegendTitle;
        protected HtmlTableRow LegendRow;
        protected HtmlGenericControl LegendDiv;
        protected UpdatePanel panelRefresh;
        protected Table Legend;
        protected HiddenField hidLegendHeaderStyle;
        protected HiddenField hidSelectedIndex;
        protected HtmlTable tblErr;
        protected System.Web.UI.WebControls.Label lblErr;
        protected HiddenField hidVisibleMsrCount;
        protected HiddenField hidScaleChange;
    }
}
