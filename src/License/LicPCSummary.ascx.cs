/*
 * User control that fills a license summary panel from the presenter set on its Presenter
 * property. A repeater is bound to the per-host VUsers summary. Labels show totals, the next
 * expiration date, and purchased, remaining and unassigned counts from the PC details summary.
 * Binding happens on the first load; the public updateData can be called again to refresh.
 */
using System;
using IXVEVO.PC.Licenses.Presenters;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Licenses.Model;

namespace IXVEVO.PC.Web.UI.UserSite.License
{
    public partial class LicPCSummary : System.Web.UI.UserControl, ILicenseCtrl
    {
        public int LicenseId { get; set; }
        public LicensePresenter Presenter { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            // On postbacks this handler does not refresh the bound values.
            if (!IsPostBack)
            {
                updateData();
            }
        }

        public void updateData()
        {
            PCDetailsSummary pcDetailsSummary = LicenseHelper.GetIPCDetailsPresenter(Presenter).GetPCSummaryDetails();
            hostsLicensesRepeater.DataSource = Presenter.GetHostVUsersSummary();
            hostsLicensesRepeater.DataBind();

            this.txtTotalVusers.Text = pcDetailsSummary.TotalVusers.ToString();
            this.txtTotalConcurrentRuns.Text = pcDetailsSummary.TotalConcurrentRuns.ToString();
            this.txtNextExpirationDate.Text = pcDetailsSummary.NextExpirationDate;
            this.txtTotalPurchased.Text = pcDetailsSummary.TotalPurchasedVusers.ToString();
            this.txtTotalRemaining.Text = pcDetailsSummary.TotalRemainingVusers.ToString();
            this.txtUnAssignedToProjects.Text = pcDetailsSummary.UnassignedProject.ToString();
        }
    }
}
