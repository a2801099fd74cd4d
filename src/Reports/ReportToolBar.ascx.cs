/*
 * Manages the report toolbar. On load it wires the help button to a client-side ShowHelp call,
 * using a topic id chosen from CurrentReport. At pre-render it sets whether the PDF and CSV export
 * buttons are enabled, along with their images and tooltips, from the presenter's state. Export
 * requires an authorized user plus either a non-Operations report in grid view that has data, or
 * an Operations report that has operations data; the PDF button is hidden for Operations.
 */
using System;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.Presentation.Layout;
using IXVEVO.PC.Web.UI.UserSite.Reports.Cloud;

namespace IXVEVO.PC.Web.UI.UserSite.Reports
{
    public class ReportToolBar : CloudReportControlBase
    {
        protected ImageButton btnExport2PDF;
        protected ImageButton btnExport2CSV;
        protected ImageButton btnHelp;

        protected void Page_Load(object sender, EventArgs e)
        {
            // "return false" stops the button from posting back. CurrentReport must already be set
            // at this point, which Report.LoadReport does during page init.
            btnHelp.OnClientClick = string.Format("ShowHelp({0}); return false;", GetHelpTopicId());
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            btnExport2PDF.Enabled = ExportEnabled;
            btnExport2CSV.Enabled = ExportEnabled;

            btnExport2PDF.ImageUrl = ExportEnabled ? @"~/Images/RENRITRO/pdf_export_blue.png" : @"~/Images/RENRITRO/pdf_export_blue_disabled.png";
            btnExport2CSV.ImageUrl = ExportEnabled ? @"~/Images/RENRITRO/excel_export_blue.png" : @"~/Images/RENRITRO/excel_export_blue_disabled.png";
            // The PDF button is hidden for Operations reports, while its enabled state and image
            // are still set above.
            btnExport2PDF.Visible = ReportsPresenter.CurrentReportType != ReportType.Operations;

            if (!ReportsPresenter.Permissions.IsAutorized)
            {
                btnExport2PDF.ToolTip = Translate("NotAuthorized");
                btnExport2CSV.ToolTip = Translate("NotAuthorized");
            }
            else
            {
                btnExport2PDF.ToolTip = Translate("ExportToPdf");
                btnExport2CSV.ToolTip = Translate("ExportToExcel");
            }
            btnHelp.ToolTip = Translate("Help");
        }

        private bool ExportEnabled
        {
            get
            {
                // Non-Operations reports can export only in grid view and only when they have
                // data; graph view always disables export.
                bool isGridViewAndHasData = ReportsPresenter.CurrentReportType != ReportType.Operations && ReportsPresenter.IsGridView && ReportsPresenter.HasData();
                bool isOperations = ReportsPresenter.CurrentReportType == ReportType.Operations && ReportsPresenter.HasOperationsData;

                return ReportsPresenter.Permissions.IsAutorized && (isGridViewAndHasData || isOperations);
            }
        }

        public CloudReport CurrentReport { set; get; }

        protected string GetHelpTopicId()
        {
            switch (CurrentReport)
            {
                case CloudReport.AccountsUsage:
                    return "20050";
                case CloudReport.CreditsByType:
                    return "20051";
                case CloudReport.Utilization:
                    return "20052";
                case CloudReport.Operations:
                    return "20053";
                default:
                    // Any value not listed above, including undefined enum values, falls back to
                    // this help topic.
                    return "20054";
            }
        }
    }
}
