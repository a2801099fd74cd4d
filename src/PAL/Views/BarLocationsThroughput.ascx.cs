/*
 * Fills a stacked bar chart with per-location throughput for each report item that carries
 * location data, as one concrete view built on PALBarViewUserControl. The overridden properties
 * hand the base class the chart, legend, error and hidden-field controls declared in the markup.
 * AddAllSeriesToChart rebuilds the series from the data sets presenter, and ViewData wraps the
 * same location data in a LocationsView.
 */
using IXVEVO.PC.PAL.PresentationModel.View;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.PAL.Model.Data;
using IXVEVO.PC.PAL.PresentationModel;
using System.Web.UI.HtmlControls;
using IXVEVO.PC.PAL.PresentationModel.Model;
using Dundas.Charting.WebControl;
using Series = Dundas.Charting.WebControl.Series;
using System.Drawing;

namespace IXVEVO.PC.Web.UI.UserSite.PAL.Views
{
    public partial class BarLocationsThroughput : PALBarViewUserControl
    {
        #region ---------------Properties-----------------
        /// <summary>
        /// Builds one series per report item and location pair. Clearing first keeps series from an
        /// earlier call from mixing with the current data.
        /// </summary>
        protected override void AddAllSeriesToChart(string type)
        {
            //remove all series
            DundasChartControl.Series.Clear();
            foreach (ReportItemAdapter reportData in PAL.Presenter.GetDataSetsPresenter().ReportDataWithLocations)
            {
                foreach (LocationBasedData locationResult in reportData.LocationsData)
                {
                    // The location name goes in as both the group and the type argument of
                    // AddStackedSeries, so series for the same location share a group.
                    string sReportItemType = locationResult.LocationName;
                    // The colour belongs to the report item, so all location series of one item
                    // look alike. The lookup is keyed by reportData.ID.
                    Color color = PAL.Presenter.GetReportsPresenter().ReportProperties.ReportItemAdapterProperties[reportData.ID].Color;
                    // Joins item ID and location: ID 7 with location "North" gives "7_North",
                    // which keeps series of different items at one location apart.
                    string s_name = string.Format("{0}_{1}", reportData.ID, locationResult.LocationName);
                    Series series = AddStackedSeries(s_name, color, sReportItemType, false, sReportItemType);
                    foreach (var item in locationResult.Measurements)
                    {
                        // Each measurement becomes one point, with its key on the X axis and its
                        // Throughput as the value.
                        series.Points.AddXY(item.Key, item.Value.Throughput);
                    }
                }
            }
        }

        #region ---------------OVERRIDE-----------------

        /// <summary>
        /// These overrides map each control property the base class asks for onto the matching
        /// field of the designer file.
        /// </summary>
        protected override System.Web.UI.HtmlControls.HtmlGenericControl MainTableControl { get { return divMain; } }
        protected override System.Web.UI.HtmlControls.HtmlGenericControl ErrorTableControl { get { return divErr; } }
        protected override System.Web.UI.WebControls.Label ErrorMessageControl { get { return lblErr; } }
        protected override System.Web.UI.WebControls.HiddenField DundasClicked_XYControl { get { return hidDundasClicked_XY; } }
        protected override System.Web.UI.WebControls.HiddenField SelectedIndexControl { get { return hidSelectedIndex; } }
        protected override System.Web.UI.WebControls.HiddenField VisibleMsrCountControl { get { return hidVisibleMsrCount; } }
        protected override System.Web.UI.WebControls.Table LegendControl { get { return Legend; } }
        protected override System.Web.UI.WebControls.ImageButton LegendArrowControl { get { return imgLegendArrow; } }
        protected override System.Web.UI.UpdatePanel LegendUpdatePanel { get { return panelLegend; } }
        protected override System.Web.UI.HtmlControls.HtmlTableRow LegendRowControl { get { return LegendRow; } }
        protected override System.Web.UI.WebControls.Label LegendTitleControl { get { return lblLegendTitle; } }
        protected override System.Web.UI.HtmlControls.HtmlTable LegendTableControl { get { return LegendTable; } }
        protected override System.Web.UI.WebControls.Label ComparingToMesage { get { return comparingToMesage; } }
        protected override Dundas.Charting.WebControl.Chart DundasChartControl { get { return Chart1; } }
        protected override HtmlGenericControl LegendDivControl { get { return LegendDiv; } }
        protected override System.Web.UI.HtmlControls.HtmlTable TableChartControl { get { return tblChart; } }
        protected override System.Web.UI.UpdatePanel ChartUpdatePanel { get { return panelChart1; } }
        protected override System.Web.UI.UpdatePanel RefreshUpdatePanel { get { return panelRefresh; } }

        /// <summary>
        /// Built on first read and cached in _view, so later reads return the same LocationsView.
        /// </summary>
        protected override BaseView ViewData
        {
            get
            {
                if (_view == null)
                {
                    _view = new LocationsView(PAL.Presenter.GetReportsPresenter().ReportProperties, ComparisonMode, DataSetsPresenter.ReportDataWithLocations, CurrentWebPartElement);
                };
                return _view;
            }
        }
        /// <summary>
        /// Returns false, so this chart view reports its data as not editable.
        /// </summary>
        protected override bool IsAllowEditData
        {
            get { return false; }
        }
        #endregion
        #endregion
    }
}
