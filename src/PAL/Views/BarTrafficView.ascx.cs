/*
 * Connects the markup controls of a bar chart web part to the abstract control slots of its
 * bar-view base class. That lets the base class show, hide and fill the chart, legend, error panel
 * and hidden postback fields without knowing this markup. The data model is a traffic view, built
 * on first use from the report properties, the comparison mode, the report data and the current
 * web part element. The Y axis is titled with the translated "Units" text.
 */
using System.Web.UI.WebControls;
using IXVEVO.PC.Common;
using IXVEVO.PC.PAL.PresentationModel.View;
using IXVEVO.PC.Web.Presentation;
using IXVEVO.PC.Web.Presentation.PAL.Layout;

namespace IXVEVO.PC.Web.UI.UserSite.PAL.Views
{
    public partial class BarTrafficView : PALBarViewUserControl
    {
        /// <summary>
        /// Each override below only returns a field declared in the designer partial class. If a
        /// control's ID changes in the markup, the matching property here must be changed with it,
        /// or the base class will get a compile error or the wrong element.
        /// </summary>
        protected override System.Web.UI.HtmlControls.HtmlGenericControl MainTableControl
        {
            get
            {
                return divMain;
            }
        }

        protected override System.Web.UI.HtmlControls.HtmlGenericControl ErrorTableControl
        {
            get
            {
                return divErr;
            }
        }

        protected override Label ErrorMessageControl
        {
            get
            {
                return lblErr;
            }
        }

        protected override HiddenField DundasClicked_XYControl
        {
            get
            {
                return hidDundasClicked_XY;
            }
        }

        protected override HiddenField SelectedIndexControl
        {
            get
            {
                return hidSelectedIndex;
            }
        }

        protected override HiddenField VisibleMsrCountControl
        {
            get
            {
                return hidVisibleMsrCount;
            }
        }


        protected override Table LegendControl
        {
            get
            {
                return Legend;
            }
        }

        protected override System.Web.UI.WebControls.ImageButton LegendArrowControl
        {
            get { return imgLegendArrow; }
        }

        protected override System.Web.UI.UpdatePanel LegendUpdatePanel
        {
            get { return panelLegend; }
        }

        protected override System.Web.UI.HtmlControls.HtmlTableRow LegendRowControl
        {
            get { return LegendRow; }
        }

        protected override Label LegendTitleControl
        {
            get { return lblLegendTitle; }
        }

        protected override System.Web.UI.HtmlControls.HtmlTable LegendTableControl
        {
            get { return LegendTable; }
        }

        protected override Label ComparingToMesage
        {
            get { return comparingToMesage; }
        }

        protected override Dundas.Charting.WebControl.Chart DundasChartControl
        {
            get { return Chart1; }
        }

        protected override System.Web.UI.HtmlControls.HtmlGenericControl LegendDivControl
        {
            get { return LegendDiv; }
        }

        protected override System.Web.UI.HtmlControls.HtmlTable TableChartControl
        {
            get { return tblChart; }
        }

        protected override System.Web.UI.UpdatePanel ChartUpdatePanel
        {
            get { return panelChart1; }
        }

        protected override System.Web.UI.UpdatePanel RefreshUpdatePanel
        {
            get { return panelRefresh; }
        }

        /// <summary>
        /// The view is built only when _view is null and returned unchanged on later reads. So the
        /// presenter state passed to the constructor is the state at first access.
        /// </summary>
        protected override BaseView ViewData
        {
            get
            {
                if (_view == null)
                {
                    _view = new IXVEVO.PC.PAL.PresentationModel.View.TrafficView(PAL.Presenter.GetReportsPresenter().ReportProperties, ComparisonMode, DataSetsPresenter.ReportData, CurrentWebPartElement);
                }

                return _view;
            }
        }

        /// <summary>
        /// Every measurement shares one Y-axis label here, the translated "Units" key, rather than
        /// having a title of its own.
        /// </summary>
        protected override string GetAxisYTitle()
        {
            return Translate("Units");
        }
    }
}
