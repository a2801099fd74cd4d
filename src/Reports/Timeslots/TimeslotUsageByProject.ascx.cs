/*
 * Shows timeslot usage by project in a grid with 8 rows per page, padded with empty rows. The grid
 * gets its rows through its NeedDataSource event. That event runs the "tblTimeslotUsageByProject"
 * report inside a system impersonation scope over a fixed time window from 1990 to 2050.
 */
using System;
using System.Data;
using System.Threading;
using System.Web.UI;
using IXVEVO.PC.BL.Authentication;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.Services.ReportingEx;
using IXVEVO.PC.Web.UI.UserSite.PCWeb;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.Reports.Timeslots
{
    public class TimeslotUsageByProject : UserControl
    {
        protected RadGrid reportGrid;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // The handler is attached in OnInit, so it is in place before the grid asks for its
            // data.
            this.GridViewControl.NeedDataSource += new GridNeedDataSourceEventHandler(GridViewControl_NeedDataSource);
            GridViewControl.Culture = Thread.CurrentThread.CurrentUICulture;
            GridViewControl.MasterTableView.TableLayout = GridTableLayout.Fixed;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            GridViewControl.PageSize = 8;
            // This uses the page size set on the line above, so the two lines must stay in this
            // order.
            GridViewControl.AddEmptyRows(GridViewControl.PageSize);
        }

        protected void GridViewControl_NeedDataSource(Object source, GridNeedDataSourceEventArgs e)
        {
            GridViewControl.DataSource = GetReportData();
        }

        protected DataTable GetReportData()
        {
            DataTable result;
            // The report call runs inside the impersonation scope, and the using block ends the
            // scope even if the call throws.
            using (new SystemImpersonationScope("DEFAULT", "LAB_PROJECT"))
            {
                IReportFilter filter = new ReportFilter();
                // Both bounds go through DateUtils.ToJavaDate before they are stored in the
                // filter.
                filter["StartTime"] = DateUtils.ToJavaDate(new DateTime(1990, 1, 1));
                filter["EndTime"] = DateUtils.ToJavaDate(new DateTime(2050, 1, 1));

                result = ReportsRemoteProvider.GenerateReport("tblTimeslotUsageByProject", "Timeslot", filter);
            }
            return result;
        }

        protected RadGrid GridViewControl
        {
            get
            {
                return this.reportGrid;
            }
        }
    }
}
