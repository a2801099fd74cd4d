/*
 * Binds the bar-chart monitor control's markup elements to the control slots that
 * PALBarViewUserControl declares, so the base class can drive the legend, chart, error area,
 * hidden fields and update panels without knowing the markup's field names. The view model is a
 * MonitorsView, built on first access from the report properties, the comparison mode, the report
 * data set and the current web part element. The chart's Y axis title is the translated word
 * "Units".
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dundas.Charting.WebControl;
using IXVEVO.PC.PAL.PresentationModel.View;

namespace IXVEVO.PC.Web.UI.UserSite.PAL.Views
{
    public partial class BarMonitorView : PALBarViewUserControl
    {
        protected override Table LegendControl
        {
            get { return Legend; }
        }

        protected override HtmlTable LegendTableControl
        {
            get { return LegendTable; }
        }

        protected override HtmlGenericControl MainTableControl
        {
            get { return divMain; }
        }

        protected override HtmlGenericControl ErrorTableControl
        {
            get { return divErr; }
        }

        protected override HtmlTableRow LegendRowControl
        {
            get { return LegendRow; }
        }

        protected override Label ErrorMessageControl
        {
            get { return lblErr; }
        }

        protected override HiddenField DundasClicked_XYControl
        {
            get { return hidDundasClicked_XY; }
        }

        protected override HiddenField SelectedIndexControl
        {
            get { return hidSelectedIndex; }
        }

        protected override HiddenField VisibleMsrCountControl
        {
            get { return hidVisibleMsrCount; }
        }

        protected override ImageButton LegendArrowControl
        {
            get { return imgLegendArrow; }
        }

        protected override Label LegendTitleControl
        {
            get { return lblLegendTitle; }
        }

        protected override Label ComparingToMesage
        {
            get { return comparingToMesage; }
        }

        /// <summary>
        /// The Dundas Chart instance from the markup, handed to the base class as its drawing
        /// surface.
        /// </summary>
        protected override Chart DundasChartControl
        {
            get { return Chart1; }
        }

        protected override HtmlGenericControl LegendDivControl
        {
            get { return LegendDiv; }
        }

        protected override HtmlTable TableChartControl
        {
            get { return tblChart; }
        }

        protected override UpdatePanel LegendUpdatePanel
        {
            get { return panelLegend; }
        }

        protected override UpdatePanel ChartUpdatePanel
        {
            get { return panelChart1; }
        }

        protected override UpdatePanel RefreshUpdatePanel
        {
            get { return panelRefresh; }
        }

        /// <summary>
        /// Built once and cached in _view, so later reads on the same control return the same
        /// MonitorsView while _view stays non-null. A ComparisonMode or report data change after
        /// the first read does not reach the cached object.
        /// </summary>
        protected override BaseView ViewData
        {
            get
            {
                // The report properties come through this.PAL.Presenter here, and the remaining
                // arguments come from this control's own members.
                if (this._view == null)
                    this._view = new IXVEVO.PC.PAL.PresentationModel.View.MonitorsView(this.PAL.Presenter.GetReportsPresenter().ReportProperties, ComparisonMode,
                 this.DataSetsPresenter.ReportData, this.CurrentWebPartElement);
                return this._view;

            }
        }

        /// <summary>
        /// The literal goes through Translate, so the axis title follows the active translation of
        /// "Units" rather than a fixed English word.
        /// </summary>
        protected override string GetAxisYTitle()
        {
            return Translate("Units");
        }


    }
}
