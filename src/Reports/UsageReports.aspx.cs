/*
 * Hosts one cloud report, chosen by the "name" query-string value. During init it parses that
 * value to a CloudReport and loads the matching user control from ~/Reports/Cloud. It also sets
 * the title and the translated description labels, sizes the page view, and tells the toolbar
 * which report is shown. Page_Load registers the report scripts, stylesheets and Telerik skins.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.Layout;
using IXVEVO.PC.Web.UI.UserSite.Reports.Cloud;
using IXVEVO.PC.Web.UI.UserSite.Reports.Cloud.AccountsUsage;
using IXVEVO.PC.Web.UI.UserSite.Reports.Cloud.CreditsReports;
using IXVEVO.PC.Web.UI.UserSite.Reports.Cloud.UtilizationReports;
using IXVEVO.PC.Web.UI.UserSite.PCWeb;
namespace IXVEVO.PC.Web.UI.UserSite.Reports
{
    public class Report : iPCPersistPage
    {
        protected UpdatePanel updatePanel;
        protected HtmlGenericControl divReport;
        protected Label lblReportTitle;
        protected Label lblReportSubTitle;
        protected ReportToolBar ReportToolbar;
        protected RadMultiPage radMultiPage;
        protected RadPageView radPageView;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Loading happens in init so that the dynamically added report and its child controls
            // exist before postback data and events are processed.
            LoadReport();
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "CreditsByType.ascx.js", ResolveUrl("~/Reports/Cloud/CreditsReports/CreditsByType.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "AccountsUsage.ascx.js", ResolveUrl("~/Reports/Cloud/AccountsUsage/AccountsUsage.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "Utilization.ascx.js", ResolveUrl("~/Reports/Cloud/UtilizationReports/Utilization.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "ReportToolBar.ascx.js", ResolveUrl("~/Reports/ReportToolBar.ascx.js"));

            PageHeaderManager.RegisterStylesheetLink(this, "RENRITROStyleSheet.css", ResolveUrl("~/General/RENRITROStyleSheet.css"), true);
            PageHeaderManager.RegisterStylesheetLink(this, "FontsSettings.css", ResolveUrl("~/General/FontsSettings.css"), true);
            
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTabStrip));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTreeView));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox));
        }

        private void LoadReport()
        {
            // Enum.Parse throws when "name" is missing, because ReportName then returns an empty
            // string, or when it names no CloudReport member. A numeric string still parses even
            // if it matches no member.
            var cloudReport = (CloudReport)Enum.Parse(typeof(CloudReport), ReportName);
            var reportURL = GetReportUrl(cloudReport);
            var reportTitle = GetReportTitle(cloudReport);
            // The resource key is the enum name followed by "Description"; for example,
            // Utilization gives "UtilizationDescription".
            var reportDescription = Translate(cloudReport + "Description");
            // Every report control must derive from CloudReportControlBase for this cast to
            // succeed.
            var report = (CloudReportControlBase)Page.LoadControl(string.Format(@"~/Reports/Cloud/{0}", reportURL));
            lblReportTitle.Text = reportTitle;
            lblReportSubTitle.Text = reportDescription;
            // A fixed ID keeps the report control's identity the same across postbacks.
            report.ID = "CloudReport";
            radPageView.Controls.Clear();
            radPageView.Controls.Add(report);
            radPageView.Height = Unit.Pixel(this.ReportHeight);
            // ReportToolBar reads this value in its Page_Load to pick the help topic.
            ReportToolbar.CurrentReport = cloudReport;
        }

        private static string GetReportUrl(CloudReport cloudReport)
        {
            switch (cloudReport)
            {
                case CloudReport.CreditsByType:
                    return string.Format(@"CreditsReports/CreditsByType.ascx");

                case CloudReport.AccountsUsage:
                    return string.Format(@"AccountsUsage/AccountsUsage.ascx");

                case CloudReport.Utilization:
                    return string.Format(@"UtilizationReports/Utilization.ascx");

                case CloudReport.Operations:
                    return string.Format(@"CloudOperations/Operations.ascx");
            }
            // Any value outside the four cases returns null.
            return null;
        }

        private static string GetReportTitle(CloudReport cloudReport)
        {
            switch (cloudReport)
            {
                case CloudReport.CreditsByType:
                    return Resources.CloudCreditsByType;

                case CloudReport.AccountsUsage:
                    return Resources.CloudAccountsUsage;

                case CloudReport.Utilization:
                    return Resources.CloudUtilization;

                case CloudReport.Operations:
                    return Resources.CloudOperations;
            }
            return null;
        }

        protected string ReportName
        {
            get
            {
                var reportName = Context.Request.QueryString["name"];
                if (string.IsNullOrEmpty(reportName))
                {
                    return "";
                }
                return reportName;
            }
        }

        /// <summary>
        /// Uses the dashboard presenter's ClientHeight when it is non-zero, otherwise the "height"
        /// query value, otherwise 700. For example, with ClientHeight 0 and height=abc, TryParse
        /// fails and sets the value to 0, so the page view gets 0 pixels.
        /// </summary>
        protected int ReportHeight
        {
            get
            {
                var clientHeight = Presenter.GetDashboardPresenter().ClientHeight;
                if (Presenter.GetDashboardPresenter().ClientHeight == 0)
                {
                    var reportHeight = Context.Request.QueryString["height"];
                    if (!string.IsNullOrEmpty(reportHeight))
                    {
                        Int32.TryParse(reportHeight, out clientHeight);
                    }
                    else
                    {
                        clientHeight = 700;
                    }
                }
                return clientHeight;
            }
        }
    }
}
