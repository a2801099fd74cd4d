/*
 * Shapes how a report grid looks and is exported, and works out whether its grouping columns need
 * a horizontal scroller. SetPDFExportSettings sets the private export flag and then calls the PDF
 * export. After that, GridViewControl_ItemCreated hands each item it receives to
 * ApplyStylesToPDFExport. The page and presenter are reached by casting ParentPage to Report.
 */
using System;
using IXVEVO.PC.Security.SSO;
using IXVEVO.PC.Web.UI.UserSite.Reports;
using IXVEVO.PC.Web.Presentation.Api;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation
{
    public abstract class iPCCloudViewControl : iPCViewControl
    {
        protected const string DELETED_PROJECT = "<label style=\"color: Red; display:inline-block; float:right;  padding-right: 10px;\">X</label>";

        protected const int PROJECT_COL_WIDTH = 160;
        protected const int GROUPING_COL_WIDTH = 200;

        bool _isExport;

        protected void GridViewControl_ItemCreated(object sender, GridItemEventArgs e)
        {
            // The flag is set only by SetPDFExportSettings, so items created before an export keep
            // their normal on-screen styles.
            if (_isExport)
                ApplyStylesToPDFExport(e.Item);
        }

        protected virtual void ApplyStylesToPDFExport(GridItem item)
        {
            if (item is GridHeaderItem || item is GridFooterItem)
            {
                // Header and footer items are cast to TableRow so that each cell gets its own
                // style, while data items are styled as a whole row.
                foreach (System.Web.UI.WebControls.TableCell cell in ((System.Web.UI.WebControls.TableRow)item).Cells)
                {
                    cell.Style["font-family"] = "Verdana";
                    cell.Style["text-align"] = "center";
                    cell.Style["font-size"] = "6px";

                }
            }

            if (item is GridDataItem)
            {
                ((GridDataItem)item).Style["font-size"] = "6px";
                ((GridDataItem)item).Style["text-align"] = "center";
            }
        }

        protected void SetPDFExportSettings(RadGrid grid, string title, bool isLandscape)
        {
            _isExport = true;
            grid.BorderStyle = System.Web.UI.WebControls.BorderStyle.None;
            grid.MasterTableView.BorderStyle = System.Web.UI.WebControls.BorderStyle.None;
            grid.GridLines = System.Web.UI.WebControls.GridLines.None;

            grid.ExportSettings.Pdf.PageTitle = title;

            // Landscape only swaps the two sides of a 210 by 297 mm (A4) page.
            if (isLandscape)
            {
                grid.ExportSettings.Pdf.PageHeight = System.Web.UI.WebControls.Unit.Parse("210mm");
                grid.ExportSettings.Pdf.PageWidth = System.Web.UI.WebControls.Unit.Parse("297mm");
            } else {
                grid.ExportSettings.Pdf.PageHeight = System.Web.UI.WebControls.Unit.Parse("297mm");
                grid.ExportSettings.Pdf.PageWidth = System.Web.UI.WebControls.Unit.Parse("210mm");
            }

            grid.ExportSettings.Pdf.BorderType = GridPdfSettings.GridPdfBorderType.AllBorders;
            grid.ExportSettings.Pdf.BorderStyle = GridPdfSettings.GridPdfBorderStyle.Dashed;
            grid.ExportSettings.Pdf.BorderColor = System.Drawing.Color.Gray;
            grid.ClientSettings.Scrolling.AllowScroll = false;
            grid.ClientSettings.Scrolling.UseStaticHeaders = false;
            // The export runs last, after every border, page and scrolling setting has been
            // applied to the grid.
            grid.MasterTableView.ExportToPdf();
        }

        protected bool IsSetHorizontalScroller
        {
            get
            {
                int borderSize = 35;
                int treWidth = 260;                            
                // Worked example: with ClientWidth 1400, (1400 - 35) * 0.99 - 260 = 1091.35, times
                // the five factors (about 0.8217) gives about 896.7, minus 160 gives about 736.7.
                // With four groupings (800) this returns true; with three (600) it returns false.
                double groupingsWidth = ((((Report)ParentPage).Presenter.GetDashboardPresenter().ClientWidth - borderSize)*0.99 - treWidth)*.97*.98*.9*.98*.98 - PROJECT_COL_WIDTH;
                int reportGroupingsWidth = ReportsPresenter.GroupingItems.Count * GROUPING_COL_WIDTH;
                return groupingsWidth < reportGroupingsWidth;
            }
        }

        protected IReportsPresenter ReportsPresenter
        {
            get
            {
                // The cast throws InvalidCastException if ParentPage is not a Report.
                return ((Report)ParentPage).Presenter.GetReportsPresenter();
            }
        }

        protected bool IsRunningFromLabProject 
        {
            // This is an exact, case-sensitive string match.
            get { return AppContext.Current.Project == "LAB_PROJECT"; }
        }
    }
}
