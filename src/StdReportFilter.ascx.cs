/*
 * Provides the standard report filter: a project list shown only in the lab project, a
 * cloud-account list shown only when IsCloudReports is set, a date range picker and a Generate
 * button. OnInit fills the project list with every project checked. The host page then calls
 * SetFilter, which stores the saved project IDs in a hidden field, and
 * CheckProjectsByUserSelection, which unchecks every project not in that list. Report code later
 * reads the choices through the getters. Presenters are reached through the parent page, which
 * must be an iPCPersistPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Specialized;
using IXVEVO.PC.Services.ReportingEx;
using IXVEVO.PC.BL.Projects;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL;
using IXVEVO.PC.Security.SSO;
using IXVEVO.PC.Web.Presentation.Common;
using Telerik.Web.UI;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.BL.CloudAccount;

namespace IXVEVO.PC.Web.UI.UserSite
{
    public class StdReportFilter : UserControlBase, IReportFilterUserControl
    {
        protected System.Web.UI.WebControls.Label lblProjects;
        protected System.Web.UI.WebControls.TextBox txtProjects;
        protected System.Web.UI.WebControls.Button btnProjectSelect;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divProjects;
        protected Telerik.Web.UI.RadComboBox comboProjects;
        protected System.Web.UI.WebControls.HiddenField hidUserSelectedProjects;
        protected System.Web.UI.WebControls.Label lblTimeFrame;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divTimeFrame;
        protected IXVEVO.PC.Web.UI.WebControls.DateRangePicker DateRangePicker1;
        protected System.Web.UI.WebControls.Label lblAccounts;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divAccounts;
        protected Telerik.Web.UI.RadComboBox comboAccounts;
        protected System.Web.UI.WebControls.Button btnGenerate;

        /// <summary>
        /// The project list is built only when the combo is still empty, and every item starts
        /// checked. The saved selection narrows it later.
        /// </summary>
        protected override void OnInit(System.EventArgs e)
        {
            base.OnInit(e);
            if (IsRunningFromLabProject)
            {
                divProjects.Visible = true;
                txtProjects.Visible = false;
                btnProjectSelect.Visible = false;
                comboProjects.Localization.AllItemsCheckedString = Translate("AllItemsChecked");
                if (comboProjects != null && comboProjects.Items.Count == 0)
                {
                    IProjectInfo labProjectInfo = DashboardPresenter.GetLabProject();
                    RadComboBoxItem projCombo;
                    IList<IProjectState> activeProjList;
                    // Outside cloud reports, when a lab project exists, the lab project itself is
                    // left out of the list.
                    if (!IsCloudReports && labProjectInfo != null)
                        activeProjList = new List<IProjectState>(ReportsPresenter.ActiveProjects.Values.Where(p => p.PUId != labProjectInfo.ProjectUid));
                    else
                        activeProjList = new List<IProjectState>(ReportsPresenter.ActiveProjects.Values);
                    foreach (IProjectState proj in activeProjList)
                    {
                        // Non-active projects get a " *" suffix, and each item's value is the
                        // project PUId, which is what the saved selection and
                        // GetSelectedProjectIds use.
                        projCombo = new RadComboBoxItem(proj.State == ProjectStates.Active ? proj.Name : proj.Name + " *", proj.PUId);
                        if (proj.State == ProjectStates.Deleted)
                            projCombo.ToolTip = Translate("DeletedProject");
                        else if (proj.State == ProjectStates.Removed)
                            projCombo.ToolTip = Translate("RemovedProject");
                        projCombo.Checked = true;
                        comboProjects.Items.Add(projCombo);
                    }
                }
            }
        }

        /// <summary>
        /// Project controls are hidden with display:none, so they are still rendered; account
        /// controls use Visible, which keeps them out of the output entirely.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsRunningFromLabProject)
            {
                lblProjects.Style["display"] = "none";
                txtProjects.Style["display"] = "none";
                btnProjectSelect.Style["display"] = "none";
                divProjects.Style["display"] = "none";
            }
            // IsCloudReports has to be set before this Load runs for the accounts list to appear.
            // Its items are all checked and keyed by account ID.
            if (IsCloudReports)
            {
                lblAccounts.Visible = true;
                divAccounts.Visible = true;
                comboAccounts.Localization.AllItemsCheckedString = Translate("AllItemsChecked");
                if (comboAccounts != null && comboAccounts.Items.Count == 0)
                {
                    foreach (IXVEVO.PC.BL.CloudAccount.ICloudAccount cloudAccount in ReportsPresenter.GetCloudAccounts())
                    {
                        RadComboBoxItem cloudAccountItem = new RadComboBoxItem(cloudAccount.Name, cloudAccount.ID.ToString());
                        cloudAccountItem.Checked = true;
                        comboAccounts.Items.Add(cloudAccountItem);
                    }
                }
            }
            else
            {
                lblAccounts.Visible = false;
                divAccounts.Visible = false;
            }
            // Generate is only usable when the user is authorized for reports.
            btnGenerate.Enabled = ReportsPresenter.Permissions.IsAutorized;
        }

        /// <summary>
        /// The hidden field always receives the "projects" entry, even outside the lab project. A
        /// missing "daterange" falls back to "Today".
        /// </summary>
        public void SetFilter(NameValueCollection data)
        {
            if (IsRunningFromLabProject)
                txtProjects.Text = BuildProjectsDescr(data["projects"]);
            hidUserSelectedProjects.Value = data["projects"];
            DateRangePicker1.DateRangeType = data["daterange"] ?? "Today";
        }

        /// <summary>
        /// Must run after OnInit and SetFilter. For example, saved "p1,p3" with items p1, p2 and p3
        /// leaves only p2 unchecked. An empty saved value leaves everything checked. Matching is
        /// exact string comparison.
        /// </summary>
        public void CheckProjectsByUserSelection()
        {
            if (IsRunningFromLabProject)
            {
                string[] UserSelectedProjects = hidUserSelectedProjects.Value.Split(',');

                if (!string.IsNullOrEmpty(hidUserSelectedProjects.Value))
                {
                    foreach (RadComboBoxItem projectItem in comboProjects.Items)
                    {
                        if (!UserSelectedProjects.Contains(projectItem.Value))
                        {
                            projectItem.Checked = false;
                        }
                    }
                }
            }
        }

        public string GetDateRange()
        {
            return DateRangePicker1.DateRangeType;
        }

        public DateTime? GetStartDate()
        {
            return DateRangePicker1.StartDate;
        }

        public DateTime? GetEndDate()
        {
            return DateRangePicker1.EndDate;
        }

        public IList<string> GetSelectedAccountsIds()
        {
            return comboAccounts.CheckedItems.Select(item => item.Value).ToList<string>();
        }

        /// <summary>
        /// True whenever every item is checked, including when the combo has no items (0 == 0).
        /// </summary>
        public bool IsSelectAllAccountsChecked()
        {
            return comboAccounts.CheckedItems.Count() == comboAccounts.Items.Count;
        }

        public bool IsSelectAllProjectsChecked()
        {
            return comboProjects.CheckedItems.Count() == comboProjects.Items.Count;
        }

        public IList<string> GetSelectedProjectIds()
        {
            return comboProjects.CheckedItems.Select(item => item.Value).ToList<string>();
        }

        #region Properies
        public bool IsCloudReports { get; set; }
        protected IReportsPresenter ReportsPresenter
        {
            get
            {
                // Casts the parent's page, so the control only works on an iPCPersistPage.
                return ((iPCPersistPage)this.Parent.Page).Presenter.GetReportsPresenter();
            }
        }
        protected IDashboardPresenter DashboardPresenter
        {
            get
            {
                return ((iPCPersistPage)this.Parent.Page).Presenter.GetDashboardPresenter();
            }
        }
        /// <summary>
        /// Counts the comma-separated IDs. Zero, or at least as many as the provider's project
        /// rows, reads as "all". One reads as "one". Otherwise the count is followed by a text,
        /// e.g. "a,b" out of five projects gives "2 " plus the translation.
        /// </summary>
        private string BuildProjectsDescr(string lst)
        {
            int l = String.IsNullOrEmpty(lst) ? 0 : lst.Split(',').Length;
            if (l == 0 || l >= ReportsRemoteProvider.GetProjects().Rows.Count)
                return Translate("ReportingEx_StdReportFilter_AllProjectsSelected");
            if (l == 1)
                return Translate("ReportingEx_StdReportFilter_OneProjectSelected");
            return String.Format("{0} {1}", l, Translate("ReportingEx_StdReportFilter_ProjectsSelected"));
        }
        #endregion

        private bool IsRunningFromLabProject
        {
            // Reads the project from AppContext.Current, whereas the pages use their own
            // CurrentProjectName.
            get { return (AppContext.Current.Project == "LAB_PROJECT"); }
        }

        public void DisableAll()
        {
            DisableControls(this, false);
        }

        public void EnableAll()
        {
            DisableControls(this, true);
        }
        /// <summary>
        /// Sets Enabled on every WebControl below parent, but not on parent itself. Other controls,
        /// such as HTML elements, are skipped, yet their children are still visited.
        /// </summary>
        protected void DisableControls(Control parent, bool State)
        {
            foreach (Control c in parent.Controls)
            {
                System.Web.UI.WebControls.WebControl val = c as System.Web.UI.WebControls.WebControl;
                if (val != null)
                    val.Enabled = State;
                DisableControls(c, State);
            }
        }
    }
}
