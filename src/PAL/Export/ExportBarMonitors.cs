/*
 * Supplies the monitors data view for bar exports. ExportBarMonitors passes its constructor
 * arguments unchanged to ExportBarView, and its only own logic is ViewData, which builds a
 * MonitorsView once and caches it.
 */
namespace IXVEVO.PC.Web.UI.UserSite.PAL.Export
{
    using IXVEVO.PC.PAL.PresentationModel.Layout;
    using IXVEVO.PC.PAL.PresentationModel.Model;
    using IXVEVO.PC.PAL.PresentationModel.PresenterImpl;
    using IXVEVO.PC.PAL.PresentationModel.View;
    using IXVEVO.PC.Web.UI.Export;
    using Infragistics.Documents.Report;
    using Infragistics.Documents.Report.Report;
    using Infragistics.Documents.Report.Text;
    using System.Web;
    using System.Web.UI;    

    public class ExportBarMonitors : ExportBarView
    {
        public ExportBarMonitors(Presenter presenter, ExportToPDFSettings pdfReportSettings, BasePALItem baseWebPart, WebPartElement webPartElement, IGroup igroup)
            : base(presenter, pdfReportSettings, baseWebPart, webPartElement, igroup)
        {
        }

        protected override BaseView ViewData
        {
            get
            {
                // Built once and cached in _view, so later reads reuse the same MonitorsView. It
                // combines the reports presenter's properties, the comparison mode, the data-sets
                // presenter's report data and the current web part element.
                if (this._view == null)
                {
                    this._view = new MonitorsView(
                        this.Presenter.GetReportsPresenter().ReportProperties,
                        this.ComparisonMode,
                        this.Presenter.GetDataSetsPresenter().ReportData,
                        this.CurrentWebPartElement);
                }

                return this._view;
            }
        }
    }
}
