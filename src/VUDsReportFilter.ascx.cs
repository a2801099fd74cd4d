/*
 * Shows the filter of the VUDs report: a text with the number of chosen projects and a date range
 * picker. SetFilter fills both from a name-value collection. The button is enabled only when the
 * report presenter's permissions authorize the user.
 */
using IXVEVO.PC.BL.Authentication;
using IXVEVO.PC.API.Common.Model;
using IXVEVO.PC.LTOP.Proxy;
using IXVEVO.PC.Security.SSO;
using IXVEVO.PC.Services.ReportingEx;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Api.Common;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.UI.WebControls;
using Newtonsoft.Json;
using System;
using System.Collections.Specialized;
using System.Web.UI;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Web.UI.UserSite
{
    /// <summary>
    /// Filter for VUds Report page
    /// </summary>
    public partial class VUDsReportFilter : UserControlBase, IReportFilterUserControl
    {
        protected IReportsPresenter ReportsPresenter
        {
            // The hosting page must be an iPCPersistPage; the reports presenter comes from that
            // page's presenter.
            get { return ((iPCPersistPage)Parent.Page).Presenter.GetReportsPresenter(); }
        }

        public void SetFilter(NameValueCollection data)
        {
            txtProjects.Text = BuildProjectsDescr(data["projects"]);
            var daterange = data["daterange"];
            // Without a "daterange" entry the picker defaults to the Today range.
            if (daterange == null) daterange = DateRangePickerType.Today.ToString();
            DateRangePicker1.DateRangeType = daterange;
        }

        public void CheckProjectsByUserSelection() {
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // button enabler
            Button.Enabled = ReportsPresenter.Permissions.IsAutorized;
        }

        private string BuildProjectsDescr(string lst)
        {
            if (string.IsNullOrEmpty(lst))
                return "All Projects Selected";
            // The count is the number of comma-separated entries: "4,7,9" gives "3 Projects
            // Selected"; an empty or missing list means all projects.
            var n = lst.Split(',').Length;
            if (n == 1)
                return "1 Project Selected";
            return string.Format("{0} Projects Selected", n);
        }
    }
}
