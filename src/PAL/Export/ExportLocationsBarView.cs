/*
 * Builds the bar chart from per-location data instead of transactions. Each report item with
 * locations gets one series per location, stacked by location name, with one point per measurement
 * holding either total runs or throughput. ViewData is replaced by a lazily built LocationsView
 * over the same location data, so the base class's GroupTypes and areas come from that view.
 */
using Dundas.Charting.WebControl;
using IXVEVO.PC.PAL.Model.Data;
using IXVEVO.PC.PAL.PresentationModel.Model;
using IXVEVO.PC.PAL.PresentationModel.Model.Data;
using IXVEVO.PC.PAL.PresentationModel.PresenterImpl;
using IXVEVO.PC.PAL.PresentationModel.View;
using IXVEVO.PC.Web.UI.Export;
using Infragistics.Documents.Report;
using ReportItemAdapter = IXVEVO.PC.PAL.PresentationModel.Model.ReportItemAdapter;

namespace IXVEVO.PC.Web.UI.UserSite.PAL.Export
{ 
    public class ExportLocationsBarView : ExportBarView
    {
        /// <summary>
        /// Set once in the constructor: true plots TotalRuns, false plots Throughput.
        /// </summary>
        readonly bool _totalRuns;
        public ExportLocationsBarView(Presenter presenter, ExportToPDFSettings pdfReportSettings, 
            IXVEVO.PC.PAL.PresentationModel.Layout.BasePALItem baseWebPart, WebPartElement webPart, 
            IGroup groupContent, bool totalRuns)
            : base(presenter, pdfReportSettings, baseWebPart, webPart, groupContent)
        {
            _totalRuns = totalRuns;
        }

        /// <summary>
        /// Removes all existing series, then rebuilds them from ReportDataWithLocations. The
        /// location name is passed as both the stack group and the type, so each series goes to the
        /// area whose GroupTypes entry equals that location name. Series names combine report item
        /// ID and location, for example "3_North".
        /// </summary>
        protected override void AddAllSeriesToChart(string type)
        {
            DundasChartControl.Series.Clear();
            foreach (ReportItemAdapter currReportItem in Presenter.GetDataSetsPresenter().ReportDataWithLocations)
            {
                foreach (LocationBasedData curLoc in currReportItem.LocationsData)
                {
                    var groupName = curLoc.LocationName;
                    var reportItemColor = Presenter.GetReportsPresenter().ReportProperties.ReportItemAdapterProperties[currReportItem.ID].Color;
                    var seriesName = string.Format("{0}_{1}", currReportItem.ID, curLoc.LocationName);
                    var series = AddStackedSeries(seriesName, reportItemColor, groupName, false, groupName);
                    
                    foreach (var curMeasurement in curLoc.Measurements)
                    {
                        double value = _totalRuns ? curMeasurement.Value.TotalRuns : curMeasurement.Value.Throughput;
                        series.Points.AddXY(curMeasurement.Key, value);
                    }
                }
            }
        }

        /// <summary>
        /// Built on first access and cached, so later reads reuse the same view.
        /// </summary>
        protected override BaseView ViewData
        {
            get {
                if (_view == null)
                {
                    _view = new LocationsView(Presenter.GetReportsPresenter().ReportProperties, ComparisonMode,
                        Presenter.GetDataSetsPresenter().ReportDataWithLocations, CurrentWebPartElement);   
                }
                return _view;
            }
        }
    }
}
