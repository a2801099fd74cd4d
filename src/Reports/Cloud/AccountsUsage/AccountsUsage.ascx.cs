/*
 * Shows the accounts-usage report as either a grid or a graph. On first load it builds the one
 * tab, restores the user's saved filter and applies it. On every load it reads two hidden fields
 * to set the presenter's view mode and its month or day report type, then swaps in the matching
 * child control. Just before rendering, the child is bound only when the presenter reports both
 * authorization and data; otherwise a translated message replaces the data area. The Generate
 * button applies the filter, saves it to the user settings and clears the presenter's data.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.Layout;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Layout;
using System.Collections.Specialized;
using IXVEVO.PC.Web.UI.Personalization;
using Telerik.Web.UI;
using IXVEVO.PC.Security.SSO;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.model;
using IXVEVO.PC.Web.Model.Api;

namespace IXVEVO.PC.Web.UI.UserSite.Reports.Cloud.AccountsUsage
{
    public partial class AccountsUsage : CloudReportControlBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                TabStrip.SelectedIndex = 0;
                // Initialize the tabs view if the grid does not exist.
                BuildTabs();
                ChangeViewButtonsState(true);
                // First Load
                InitFilter();
                SetFilter(filter);
            }

            // This runs on postbacks too, so the mode chosen on the client is applied before the
            // child control is picked. IsGridView, which LoadHostedControl reads, returns this
            // presenter flag.
            ReportsPresenter.IsGridView = hidViewState.Value == "Grid";
            ReportsPresenter.CurrentReportType = (hidTimeFrameView.Value == "Months") ? ReportType.AccountsUsageByMonths : ReportType.AccountsUsageByDays;
            // A dynamically loaded control does not survive a postback, so it is loaded again on
            // every request. The fixed ID lets posted state map back to the same control.
            LoadHostedControl();
        }

        #region override methods
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Binding happens here, after click handlers such as btnGenerate_Click have run, so
            // the bound data reflects a filter applied in the same request.
            ShowReportContent();
        }
        
        protected void BuildTabs()
        {
            RadTab newTab = new RadTab(Translate("UsageOfAccount"), ReportType.AccountsUsageByMonths.ToString());
            TabStrip.CurrTabStrip.Tabs.Add(newTab);
        }

        protected void LoadHostedControl()
        {
            _hostedControl = Page.LoadControl(IsGridView ? "~/Reports/Cloud/AccountsUsage/AccountsUsageGrid.ascx" : "~/Reports/Cloud/AccountsUsage/AccountsUsageGraph.ascx");
            _hostedControl.ID = "hostedControl";
            // Clearing first keeps a single hosted control in the container.
            divContent.Controls.Clear();
            divContent.Controls.Add(_hostedControl);
        }

        protected void ShowReportContent()
        {
            if (ReportsPresenter.Permissions.IsAutorized)
            {
                if (ReportsPresenter.HasData())
                {
                    // This cast must match the control loaded in LoadHostedControl. Both read
                    // IsGridView, so they agree unless the flag changes between the two calls.
                    if (IsGridView)
                        ((AccountsUsageGrid)_hostedControl).BindData();
                    else
                        ((AccountsUsageGraph)_hostedControl).BindData();

                    divData.Visible = true;
                    divMessage.Visible = false;
                }
                else
                    ShowMessage(Translate("NoData"));
            }
            else
                ShowMessage(Translate("NotAuthorized"));
        }
        #endregion

        #region Events

        protected void ChangeView_Click(object sender, ImageClickEventArgs e)
        {
            ChangeViewButtonsState(hidViewState.Value == "Grid");
        }

        /// <summary>
        /// The argument picks the button image and hides the graph view-mode selector in grid mode.
        /// The tooltip reads the hidden field instead: with the field set to "Grid", the tooltip
        /// offers the graph view.
        /// </summary>
        private void ChangeViewButtonsState(bool gridView)
        {
            btnChangeView.ImageUrl = gridView ? "~/Images/HPX/report_on.png" : "~/Images/HPX/graph_on.png";
            btnChangeView.ToolTip = Translate("ChangeView", (hidViewState.Value == "Grid") ? Translate("Graph") : Translate("Grid"));
            divGraphViewMode.Style["display"] = (gridView == true) ? "none" : "";
        }

        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            SetFilter(filter);
            ((UserSettingsPageBase)(iPCPersistPage)Page).UserSettings.SetAspectValue(Aspects.ReportsFilter, "repfilter_std", SerializeFilter(filter));
            // The presenter's data is cleared after the new filter has been applied and saved.
            ReportsPresenter.ClearData();
        }
        #endregion

        #region Private helpers

        protected void InitFilter()
        {
            // This reads the same aspect and key that btnGenerate_Click writes, so the last
            // generated filter is restored on first load.
            string value = ((UserSettingsPageBase)(iPCPersistPage)Page).UserSettings.GetAspectValue(Aspects.ReportsFilter, "repfilter_std");
            NameValueCollection outCollection = PopulateFilterFromString(value);
            filter.SetFilter(outCollection);
            filter.CheckProjectsByUserSelection();
        }
        #endregion

        #region Properties

        protected UserControls.TabStrip TabStrip
        {
            get { return tabs; }
        }


        protected bool IsGridView
        {
            get { return ReportsPresenter.IsGridView; }
        }
        #endregion

        #region implementation
        private void ShowMessage(string msg)
        {
            lblMessage.Text = msg;

            divData.Visible = false;
            divMessage.Visible = true;
        }
        #endregion
    }
}
