/*
 * Builds the PAL summary report as a PDF and returns it in a memory stream. PublishReport fills in
 * the report's general info and its header. Depending on the settings, it also adds a title page,
 * a table of contents and a data-sources overview table before the content. Content is produced
 * tab by tab in TabsByOrder order. Each tab with a selected web part gets a heading, and each
 * selected web part goes to a table, bar or over-time exporter, chosen by its view type and item
 * type. Every exporter writes into the single group created in PublishReport.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.UI.WebControls.WebParts;
using IXVEVO.PC.PAL.PresentationModel.Layout;
using IXVEVO.PC.PAL.PresentationModel.Model;
using IXVEVO.PC.PAL.PresentationModel.PresenterImpl;
using IXVEVO.PC.Web.UI.Export;
using Infragistics.Documents.Report;
using Infragistics.Documents.Report.Text;
using Infragistics.Documents.Report.Table;

namespace IXVEVO.PC.Web.UI.UserSite.PAL.Export
{
    /// <summary>
    /// This class handles PAL PDF summary report
    /// </summary>
    public class ExportToPDF : ExportToPDFBase
    {
        private readonly Presenter _presenter;
        /// <summary>
        /// Built on the first TabsByOrder read and kept for this exporter's lifetime; later reads
        /// can only append to it.
        /// </summary>
        private IList<Tab> _tabsByOrder;

        /// <summary>
        /// The terminology collection starts empty, and the web parts are kept in an inherited
        /// field.
        /// </summary>
        public ExportToPDF(Presenter presenter, WebPartCollection webParts, ExportToPDFSettings pdfReportSettings)
            : base(pdfReportSettings)
        {
            _presenter = presenter;
            _webParts = webParts;
            Terminology = new System.Collections.Specialized.StringCollection();
        }

        public Presenter Presenter
        {
            get { return _presenter; }
        }

        /// <summary>
        /// Publishes the Report
        /// </summary>
        /// <returns></returns>
        public MemoryStream PublishReport()
        {
            // Any failure is logged and null is returned instead of a stream, so callers must
            // handle null. The exit log entry is written in every case.
            try
            {
                _logger.Entry("PublishReport");

                SetReportGeneralInfo();

                if (ExportReportSettings.IsTitlePage)
                {
                    CreateTitlePage();
                }

                CreateReportHeader();

                // The content group must exist before the table of contents, the overview and the
                // tab content, because all of them write into it.
                groupContent = sectionContent.AddGroup();

                if (ExportReportSettings.IsTableOfContents)
                {
                    CreateTableOfContents();
                }

                if(ExportReportSettings.IsOverviewTab)
                {
                    CreateDataSourcesOverview();
                }

                CreateContent();

                var memoryStream = new MemoryStream();
                ExportReport.Publish(memoryStream, FileFormat.PDF);

                return memoryStream;
            }
            catch (Exception x)
            {
                _logger.Error(x);
                return null;
            }
            finally
            {
                _logger.Exit("PublishReport");
            }
        }
        
        /// <summary>
        /// Create the report Content out of the different WebParts
        /// </summary>
        private void CreateContent()
        {
            // Tabs with no selected web part are skipped and do not count as the first. The first
            // exported tab gets a page break only when a table of contents or an overview precedes
            // it, and every later tab always does. With the overview on and tabs A, B and C
            // exported, breaks come before all three. With both options off, they come only before
            // B and C.
            bool first = true;
            foreach (Tab tab in TabsByOrder)
            {
                if (IsTabContainsSelectedViews(tab))
                {
                    if(first && (ExportReportSettings.IsTableOfContents  || ExportReportSettings.IsOverviewTab))
                        groupContent.AddPageBreak();
                    if (!first)
                        groupContent.AddPageBreak();
                    AddHeader(tab.Name);
                    first = false;
                    foreach (WebPartElement webPart in tab.WebParts)
                    {
                        // Web parts are exported in the tab's own order, filtered by the selected
                        // IDs.
                        if (ExportReportSettings.SelectedWebParts.Contains(webPart.ID))
                        {
                            AddReportView(webPart);
                        }
                    }
                }
            }
        }

        //creates a summary view
        private void AddReportView(WebPartElement webPart)
        {
            // The web part comes from the report web parts and its element from the presenter.
            // When the web part is not found, the error is logged and nothing is added for it.
            var baseWebPart = LoadWebPart(webPart.ID);

            WebPartElement webPart_Element = Presenter.GetWebPartElementById(webPart.ID);

            if (baseWebPart == null)
            {
                _logger.Error(string.Format("baseWebPart with ID :{0} is null", webPart.ID));
                return;
            }
            // View types other than table, bar and over-time add nothing to the report.
            switch (baseWebPart.PersonalizableViewType)
            {
                case ViewType.Table:
                    {
                        ExportTableView exportTableView = null;
                        var webPartItemType = baseWebPart.ItemTypeID;

                        // Monitor items use the monitor table exporter; every other item type uses
                        // the generic table view.
                        if (webPartItemType == ItemTypeID.Monitor)
                        {
                            exportTableView = new ExportTableMonitors(Presenter, PDFReportSettings, baseWebPart,
                                webPart_Element, groupContent);
                        }
                        else
                        {
                            exportTableView = new ExportTableView(Presenter, PDFReportSettings, baseWebPart,
                                webPart_Element, groupContent);
                        }

                        exportTableView.AddTableView();
                    }
                    break;

                case ViewType.Bar:
                    {
                        ExportBarView exportBarView = null;
                        var webPartItemType = baseWebPart.ItemTypeID;
                        if (webPartItemType == ItemTypeID.Locations || webPartItemType == ItemTypeID.LocationsSLA)
                        {
                            // Both location item types share the locations bar view, and only the
                            // SLA flag differs.
                            bool isSLAChecked = (webPartItemType == ItemTypeID.LocationsSLA);
                            exportBarView = new ExportLocationsBarView(Presenter, PDFReportSettings,
                                baseWebPart, webPart_Element, groupContent, isSLAChecked);
                        }
                        else if (webPartItemType == ItemTypeID.Monitor)
                        {
                            exportBarView = new ExportBarMonitors(Presenter, PDFReportSettings, baseWebPart,
                                webPart_Element, groupContent);
                        }
                        else
                        {
                            exportBarView = new ExportBarView(Presenter, PDFReportSettings, baseWebPart,
                                webPart_Element, groupContent);
                        }

                        exportBarView.AddBarView();
                    }
                    break;

                case ViewType.OverTime:
                    var exportOverTimeView = new ExportOverTimeView(
                        Presenter,
                        PDFReportSettings,
                        baseWebPart,
                        webPart_Element,
                        groupContent);
                    // The over-time exporter is driven through the same AddBarView entry point as
                    // the bar views.
                    exportOverTimeView.AddBarView();
                    break;
            }
        }

        /// <summary>
        /// Return true if any webPart in the tab is selected for the export
        /// </summary>
        /// <param name="tab"></param>
        /// <returns></returns>
        private bool IsTabContainsSelectedViews(Tab tab)
        {
            // A tab with no web parts returns false, so it is left out of the content.
            return tab.WebParts.Any(webPart => ExportReportSettings.SelectedWebParts.Contains(webPart.ID));
        }

        /// <summary>
        /// Returns the report web part with the given ID
        /// </summary>
        /// <returns></returns>
        public BasePALItem LoadWebPart(string webPartID)
        {
            // Returns the first report web part with a matching WebPartID, or null when none
            // matches.
            return (BasePALItem)ReportWebParts.Cast<BasePALItem>()
                .FirstOrDefault(wp => webPartID == wp.WebPartID);
        }

        #region Table of Content Utilities

        /// <summary>
        /// On the first read, tabs are fetched by ID in the order of the settings' visible-tabs
        /// array. On every read, presenter tabs not yet in the list are then appended in presenter
        /// order. When the fetched tabs equal the presenter's, visible IDs 3,1 with presenter tabs
        /// 1,2,3 give 3,1,2.
        /// </summary>
        private IEnumerable<Tab> TabsByOrder
        {
            get
            {
                if (_tabsByOrder == null)
                {
                    _tabsByOrder = new List<Tab>();
                    foreach (var tabId in ExportReportSettings.VisibleTabsArray)
                    {
                        var tab = Presenter.GetDashboardPresenter().GetTabById(Convert.ToInt32(tabId));
                        _tabsByOrder.Add(tab);
                    }
                }

                foreach (var tab in Presenter.Tabs)
                {
                    if (!_tabsByOrder.Contains(tab))
                    {
                        _tabsByOrder.Add(tab);
                    }
                }

                return _tabsByOrder;
            }
        }

        /// <summary>
        /// True when at least one report item is a test; ExportView has the same check for the view
        /// exporters.
        /// </summary>
        protected bool IsReportContainsTests()
        {
            return Presenter.GetDataSetsPresenter().ReportData.Any(item => item.ContextType == IXVEVO.PC.PAL.Model.DataType.Test);
        }
        #endregion

        public override string ReportContext
        {
            get { return Web.UI.UserSite.Trend.Messages.PALReport; }
        }

        /// <summary>
        /// This method will create a pdf page which contains one table - the data sources
        /// that are here will be taken from the model
        /// </summary>
        private void CreateDataSourcesOverview()
        {
            // A page break is added only when a table of contents came before, so the overview
            // starts on its own page. Columns follow the report properties' selected overview
            // columns, in the same order as the header row, with one body row per report item.
            _logger.Entry("CreateDataSourcesOverview");

            if(ExportReportSettings.IsTableOfContents)
                groupContent.AddPageBreak();

            var title = groupContent.AddText();
            title.Heading = TextHeading.H1;
            title.Style = blueLargeStyle;
            title.Margins.Top = 10.0f;
            title.Margins.Bottom = 15.0f;
            title.AddContent(Trend.Messages.PALOverview);

            var paragraph = groupContent.AddText();
            paragraph.Style = normalStyle;
            paragraph.Margins.Top = 10.0f;
            paragraph.Margins.Bottom = 15.0f;
            paragraph.AddContent(Summary);

            ITable table = groupContent.AddTable();
            CreateDataSourcesOverviewSubHeader(table);

            foreach (ReportItemAdapter item in Presenter.GetDataSetsPresenter().ReportData)
            {
                var row = table.AddRow();

                foreach(var columnName in Presenter.GetReportsPresenter().ReportProperties.SelectedOverviewColumns)
                {
                    // Body cells use the GetCell overload that takes the alternating row color.
                    ITableCell cell = GetCell(row, AlternatingRowColor);

                    switch(columnName)
                    {
                        // The cell is created before the switch, so a column name no case matches
                        // still gets an empty cell and the row stays aligned with the header.
                        case "ReportDataType":
                            IText dtText = cell.AddText();
                            dtText.Style = normalStyle;
                            dtText.AddContent(item.ReportDataType);
                            break;

                        case "Name":
                            IText nameText = cell.AddText();
                            nameText.Style = normalStyle;
                            nameText.AddContent(item.ContextName);
                            break;

                        case "ID":
                            IText idText = cell.AddText();
                            idText.Style = normalStyle;
                            idText.AddContent(item.ID.ToString());
                            break;

                        case "Scaling":
                             IText scalingText = cell.AddText();
                            scalingText.Style = normalStyle;
                            scalingText.AddContent(Presenter.GetReportsPresenter().ReportProperties.GetScalingFactor(item.ID).ToString());
                            break;

                        case "StartTime":
                            IText startTimeText = cell.AddText();
                            startTimeText.Style = normalStyle;
                            startTimeText.AddContent(item.StartTime.ToString());
                            break;

                        case "Duration":
                            // For any item but the baseline, with duration compensation on, the
                            // scaled label follows the duration in parentheses, as in "D (label)".
                            // The baseline always shows the plain duration.
                            var baseLine = (Presenter.GetReportsPresenter().ReportProperties.BaselineId == item.ID);
                            var compensateDuration = Presenter.GetReportsPresenter().ReportProperties.CompensateDuration;
                            IText durationText = cell.AddText();
                            durationText.Style = normalStyle;
                            string duration = !baseLine & compensateDuration ? 
                                string.Format("{0} ({1})", item.Duration,
                                    Trend.Messages.DurationScaled):
                                item.Duration.ToString();
                            durationText.AddContent(duration);
                            break;

                        case "GlobalFilter":
                            IText gfText = cell.AddText();
                            gfText.Style = normalStyle;
                            // The first value of the item's global traffic filter is multiplied by
                            // 100 and followed by a percent sign, so 0.25 prints as 25%.
                            string gf = Presenter.GetReportsPresenter().ReportProperties.GetGlobalTraficFilter(item.ID).Item1 *
                                        100 + "%";
                            gfText.AddContent(gf);
                            break;

                        case "PublishProgress":
                            IText pubosishProgText = cell.AddText();
                            pubosishProgText.Style = normalStyle;
                            // Publishing is the default. The published check runs last, so an item
                            // flagged both as error and as published shows Done.
                            string publishProgress = Trend.Messages.Publishing; // default
                            if (item.IsErrorState) publishProgress = Trend.Messages.Error;
                            if (item.IsPublishedState) publishProgress = Trend.Messages.Done;
                            pubosishProgText.AddContent(publishProgress);
                            break;
                    }
                }
            }

            _logger.Exit("CreateDataSourcesOverview");
        }

        private void CreateDataSourcesOverviewSubHeader(ITable table)
        {
            // Writes a single header row with one localized title per selected overview column.
            // Unrecognized names get an empty title, which matches the empty body cells.
            _logger.Entry("CreateDataSourcesOverviewSubHeader");

            //Rows
            var firstHeaderRow = table.AddRow();

            foreach(var columnName in Presenter.GetReportsPresenter().ReportProperties.SelectedOverviewColumns)
            {
                var headerText = string.Empty;
                switch(columnName)
                {
                    case "ReportDataType":
                        headerText = Trend.Messages.ReportDataType;
                        break;
                    case "Name":
                        headerText = Trend.Messages.Name;
                        break;
                    case "ID":
                        headerText = Trend.Messages.ID;
                        break;
                    case "Scaling":
                        headerText = Trend.Messages.Scaling;
                        break;
                    case "StartTime":
                        headerText = Trend.Messages.StartTime;
                        break;
                    case "Duration":
                        headerText = Trend.Messages.Duration;
                        break;
                    case "GlobalFilter":
                        headerText = Trend.Messages.GlobalFilter;
                        break;
                    case "PublishProgress":
                        headerText = Trend.Messages.PublishProgress;
                        break;
                }

                IText headerText1 = GetCell(firstHeaderRow, 1).AddText();
                headerText1.Style = normalStyle;
                headerText1.AddContent(headerText);
            }

            _logger.Exit("CreateDataSourcesOverviewSubHeader");
        }
    }
}
