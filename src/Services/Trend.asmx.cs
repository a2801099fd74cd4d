/*
 * Exposes trending-report operations as script-callable ASMX web methods that use session state.
 * Methods reach the trending presenter through the session-bound Presenter property or load
 * reports through the reports manager. LoadTrendReport keeps the loaded report in session under a
 * key built from its ID, so later requests in the same session can find it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Services;
using IXVEVO.PC.Online.PresentationModel;
using IXVEVO.PC.Trending.Business.ReportManagement;
using IXVEVO.PC.Trending.Business;
using IXVEVO.PC.Trending.Presentation;
using System.Web.Script.Serialization;
using IXVEVO.PC.Web.Presentation;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.model;
using IXVEVO.PC.API;
using IXVEVO.PC.Web.UI.UserSite.WebHandlers;

namespace IXVEVO.PC.Web.UI.UserSite.Services
{
    [WebService(Namespace = "http://software.example/PerformanceCenter/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class Trend : System.Web.Services.WebService
    {
        /// <summary>
        /// Passing true enables session state, which the Presenter property and LoadTrendReport
        /// rely on.
        /// </summary>
        [WebMethod(true)]
        public List<TrendReportAdapter> GetTrendReports()
        {
            return Presenter.GetTrendReports.ToList();
        }

        [WebMethod(true)]
        public object LoadTrendReport(int trendReportID, int clientWidth, int clientHeight, bool isNewReport)
        {
            Report report = ReportsManager.LoadReport(trendReportID);
            // A report that cannot be loaded yields null to the caller and leaves session
            // untouched.
            if (report != null)
            {
                report.ClientWidth = clientWidth;
                report.ClientHeight = clientHeight;
                report.IsNewReport = isNewReport;

                // For example, trendReportID 42 gives ReportObject_42, and reloading the same ID
                // replaces the stored report.
                String ReportID = String.Format("ReportObject_{0}", trendReportID);
                HttpContext.Current.Session[ReportID] = report;

                // Only the ID as a string and the name go back to the client, while the full
                // report stays in session.
                return new { ReportID = trendReportID.ToString(), ReportName = report.Name };
            }
            else return null;
        }

        private ITrendingPresenter Presenter
        {
            get { return TypedSession.iPCPresenter.GetTrendingPresenter(); }
        }

        [WebMethod(true)]
        public object GetToolBarState()
        {
            // Permission flags are sent as the strings "True" or "False" rather than as booleans.
            return new
            {
                isAllowCreateNew = Presenter.Permissions.IsAllowCreateNew.ToString(),
                isAllowEdit = Presenter.Permissions.IsAllowEdit.ToString(),
                isAllowDelete = Presenter.Permissions.IsAllowDelete.ToString()
            };
        }
 
    }
}
