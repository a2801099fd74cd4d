/*
 * Shared base for the exporters that draw a single web part into a PDF group. It keeps the
 * presenter, the web part, its layout element and the target group. It also builds the view data
 * and measurement data the first time subclasses read them. ViewData defaults to a traffic view,
 * and MeasurementsData is created from whichever ViewData is in effect.
 */
using IXVEVO.PC.PAL.PresentationModel.Layout;
using IXVEVO.PC.PAL.PresentationModel.Model;
using IXVEVO.PC.PAL.PresentationModel.Model.Data;
using IXVEVO.PC.PAL.PresentationModel.Model.Definition;
using IXVEVO.PC.PAL.PresentationModel.PresenterImpl;
using IXVEVO.PC.PAL.PresentationModel.View;
using IXVEVO.PC.Web.UI.Export;
using Infragistics.Documents.Report;
using System.Linq;

namespace IXVEVO.PC.Web.UI.UserSite.PAL.Export
{
    public abstract class ExportView : ExportToPDFBase
    {
        private MeasurementsData _measurmentData;
        protected BaseView _view;

        protected ExportView(Presenter presenter, ExportToPDFSettings pdfReportSettings,
            BasePALItem baseWebPart, WebPartElement webPartElement, IGroup igroup)
            : base(pdfReportSettings)
        {
            Presenter = presenter;
            CurrentWebPart = baseWebPart;
            CurrentWebPartElement = webPartElement;
            groupContent = igroup;
        }

        public Presenter Presenter { get; private set; }
        public BasePALItem CurrentWebPart { get; private set; }
        public WebPartElement CurrentWebPartElement { get; private set; }

        #region Data
        protected MeasurementsData MeasurementsData
        {
            get
            {
                // Built on the first read and cached, so every table or chart this instance draws
                // uses the same data.
                if (_measurmentData == null)
                {
                    _measurmentData = ViewData.CreateData();
                }

                return _measurmentData;
            }
        }

        public ComparisonMode ComparisonMode
        {
            get
            {
                return CurrentWebPart.ComparisonMode;
            }
        }

        protected bool IsReportContainsTests()
        {
            return Presenter.GetDataSetsPresenter().ReportData.Any(item => item.ContextType == IXVEVO.PC.PAL.Model.DataType.Test);
        }

        protected virtual BaseView ViewData
        {
            get
            {
                // The default view is a traffic view built from the report properties, this web
                // part's comparison mode, the report data and the element. Subclasses may override
                // it, but ExportTableView casts it back to TrafficView.
                if (_view == null)
                {
                    _view = new TrafficView(Presenter.GetReportsPresenter().ReportProperties,
                        ComparisonMode,
                        Presenter.GetDataSetsPresenter().ReportData,
                        CurrentWebPartElement);
                }

                return _view;
            }
        }

        #endregion
        #region Value Definition Utilities

        protected TransactionValueDefinition GetTransactionValueDefinition(string name, string type)
        {
            // Mapping definitions take precedence. The transaction definition is used only when
            // the mapping lookup returns null.
            return CurrentWebPartElement.GetMappingValueDefinition(name, type) ??
                   CurrentWebPartElement.GetTransactionValueDefinition(name, type);
        }

        #endregion
    }

}
