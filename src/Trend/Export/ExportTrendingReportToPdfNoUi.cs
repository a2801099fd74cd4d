/*
 * Builds a PDF of a trending report on top of ExportTrendingReportToPDF, passing null as the
 * base's second constructor argument. CreateContent walks the report's tabs and starts each tab on
 * a new page; the first tab gets one only when a table of contents or overview tab comes before
 * it. It writes the tab name as a header and renders every web part of the tab as a comparison
 * table. A web part with no measurement groups, or a report with no run data, gets an empty view
 * instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;


using Dundas.Charting.WebControl;
using Infragistics.Documents.Graphics;
using Infragistics.Documents.Report;
using Infragistics.Documents.Report.Document;
using Infragistics.Documents.Report.Report;
using Infragistics.Documents.Report.Section;
using Infragistics.Documents.Report.Style;
using Infragistics.Documents.Report.Table;
using Infragistics.Documents.Report.Text;
using Infragistics.Documents.Report.ChartExtended;
using Infragistics.Documents.Report.PageBuiltinField;

using IXVEVO.PC.PCS.Common;
using IXVEVO.PC.PCS.Common.Consts;
using IXVEVO.PC.PCS.Common.DB;
using IXVEVO.PC.PCS.Common.Model;
using IXVEVO.PC.LTOM.Model.Users;
using IXVEVO.PC.Web.Model;
using IXVEVO.PC.Web.Model.Snapshot;
using IXVEVO.PC.PCS.Common.Data;
using IXVEVO.PC.Trending.Business;
using IXVEVO.PC.Trending.Business.DataRunConvertor;
using IXVEVO.PC.Trending.Presentation.Helper;
using IXVEVO.PC.Trending.Presentation.Resources;
using IXVEVO.PC.Web.Presentation.model;
using AdaptorHelper = IXVEVO.PC.Web.Presentation.Adaptor.HelperAdaptor;
using IXVEVO.PC.Trending.Business.DataSaver;
using System.Collections;
using IXVEVO.PC.Trending.Business.MeasurementManagement;
using IXVEVO.PC.Trending.Business.TabManagment;
using IXVEVO.PC.Trending.Business.WebPartManagement;
using IXVEVO.PC.Trending.Business.DataProvider;
using IXVEVO.PC.Trending.Presentation.View;
using IXVEVO.PC.Trending.Presentation.Handlers;
using IXVEVO.PCS.Common.Helper;
using System.Web.Configuration;
using IXVEVO.PC.Common;
using IXVEVO.PC.Common.Helper.JSON;
using System.Web;
using Telerik.Web.UI;
using IXVEVO.PC.Trending.Business.ReportManagement;
using IXVEVO.PC.Web.UI.Export;

namespace IXVEVO.PC.Web.UI.UserSite.Trend.Export
{
    public class ExportTrendingReportToPdfNoUi : ExportTrendingReportToPDF, IExportTrendingReportToPDF, IDisposable
    {
        public ExportTrendingReportToPdfNoUi(IXVEVO.PC.Trending.Business.ReportManagement.Report report, ExportToPDFSettings pdfReportSettings) : base(report, null, pdfReportSettings)
        {

        }

        /// <summary>
        /// Supplies the fixed text Complete for the whole-time-range label.
        /// </summary>
        public override string TREND_WHOLE_TIME_RANGE_STR
        {
            get
            {
                return "Complete";
            }
        }

        protected override void CreateContent()
        {
            bool isFirstTab = true;
            foreach (Tab tnx in ReportObject.Tabs)
            {
                // With three tabs and a table of contents, all three tabs get a page break. With
                // neither a table of contents nor an overview, only tabs two and three do, so the
                // first tab follows straight on.
                if (isFirstTab && (this.ExportReportSettings.IsTableOfContents || this.ExportReportSettings.IsOverviewTab))
                {
                    //we want to start the pages of tabs on the 2nd page of the document
                    //it is already placed on a different page in the header.
                    this.groupContent.AddPageBreak();
                }
                else if (!isFirstTab)
                {
                    this.groupContent.AddPageBreak();

                }

                this.AddHeader(tnx.Name);
                isFirstTab = false;

                foreach (WebPartElement webPart in tnx.WebParts)
                {
                    // Every web part is drawn as a table view here, whatever its kind.
                    AddTableView(webPart);
                }
            }
        }

        private void AddTableView(WebPartElement webPart)
        {

            // A null web part is only logged, since it has no title to show. A web part without
            // measurement groups, or a report with no runs, gets EmptyView under its title so the
            // tab still lists it.
            if (webPart == null || webPart.MeasurementGroups.Count == 0 || ReportObject.GetRunsDataDictionary().Count == 0)
            {
                if (webPart == null)
                {
                    _logger.Error("webPart is null");
                }
                else
                {
                    EmptyView(webPart.Title);
                }
                return;
            }

            ICollection<MsrValueType> measureValueTypes = GetMsrValueTypes(webPart);
            // Builds a compare-to-base table in PercentRunOverBase difference mode from the web
            // part's measurements and the value types GetMsrValueTypes chose; the same value types
            // are then passed to DrawTableView.
            DataTable dt = TableViewManagement.CreateCompareToBaseTable(ReportObject, webPart.Measurements, measureValueTypes,
                  true, ComparisionDiffMode.PercentRunOverBase, true, true);

            // The sub-header is added before the table so the title sits above it in the document
            // flow.
            this.AddSubHeader(webPart.Title);
            DrawTableView(dt, measureValueTypes, webPart.Title);

        }



        private void AddStackedView(WebPartElement webPart)
        {
            if (webPart == null || webPart.MeasurementGroups.Count == 0 || ReportObject.GetRunsDataDictionary().Count == 0)
            {
                if (webPart == null)
                {
                    _logger.Error("webPart is null");
                }
                else
                {
                    EmptyView(webPart.Title);
                }
                return;
            }

            Dundas.Charting.WebControl.Chart trendingChat = new Dundas.Charting.WebControl.Chart { Width = System.Web.UI.WebControls.Unit.Pixel(800) };

            Dundas.Charting.WebControl.ChartArea area = new Dundas.Charting.WebControl.ChartArea { Name = "Default" };
            trendingChat.ChartAreas.Add(area);
            trendingChat.Legend.Enabled = false;
            SetIs3DEnabled(ref trendingChat, true);
            SetChartAppearance(ref trendingChat);

            //Add all series to trendingChart..
            AddAllSeriesToChart(ref trendingChat, webPart, true);

            MemoryStream strm = new MemoryStream();
            trendingChat.Save(strm);
            Infragistics.Documents.Graphics.Image image = new Infragistics.Documents.Graphics.Image(strm);
            image.Preferences.Converter = ImageConverters.RGB; //Force compatibility
            image.Preferences.Compressor = ImageCompressors.JPEG;
            var imageElement = this.groupContent.AddImage(image);
            imageElement.Margins.Top = 25;
            AddViewLegend(webPart);
        }
        /// <summary>
        /// These explicit implementations forward the interface's Title and Author to the base
        /// class properties, so setting either through IExportTrendingReportToPDF changes the
        /// base's values.
        /// </summary>
        string IExportTrendingReportToPDF.Title { get { return base.Title; } set { base.Title = value; } }
        string IExportTrendingReportToPDF.Author { get { return base.Author; } set { base.Author = value; } }

    }
}
