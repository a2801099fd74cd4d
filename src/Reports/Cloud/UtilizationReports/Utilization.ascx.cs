/*
 * Hosts the host-utilization report. On the first load it builds a single tab, restores the user's
 * saved filter from user settings and pushes it to the presenter. On every request it reads grid
 * or graph mode from a hidden field and loads the matching grid or graph user control into
 * divContent. At pre-render it binds that control, or shows a message instead when the user is not
 * authorized or there is no data. Clicking Generate stores the new filter and clears the
 * presenter's data.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using IXVEVO.PC.BL.Authentication;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.Layout;
using IXVEVO.PC.Web.Presentation.model;
using IXVEVO.PC.Web.UI.Panels;
using IXVEVO.PC.Web.UI.Personalization;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using IXVEVO.PC.Web.UI.UserSite.UserControls;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.Reports.Cloud.UtilizationReports
{
    public class Utilization : CloudReportControlBase
    {
        protected StdReportFilter filter;
        protected TabStrip tabs;
        protected HtmlGenericControl divData;
        protected HtmlGenericControl divContent;
        protected System.Web.UI.WebControls.Label lblViewMode;
        protected System.Web.UI.WebControls.ImageButton btnChangeView;
        protected HtmlGenericControl divMessage;
        protected System.Web.UI.WebControls.Label lblMessage;
        protected System.Web.UI.WebControls.Button btnGenerate;
        protected HiddenField hidViewState;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                TabStrip.SelectedIndex = 0;
                BuildTabs();
                ChangeViewButtonsState(true);

                InitFilter();
                SetFilter(filter);
            }
            // This runs on every request and before LoadHostedControl, because IsGridView reads
            // the presenter flag set here. A hidden-field value of "Grid" selects the grid; any
            // other value selects the graph.
            ReportsPresenter.IsGridView = this.hidViewState.Value == "Grid";
            ReportsPresenter.CurrentReportType = ReportType.Utilization;
            LoadHostedControl();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            ShowReportContent();
        }

        protected void BuildTabs()
        {
            var usageTab = new RadTab(Translate("HostUtilization"), ReportType.Utilization.ToString());
            TabStrip.CurrTabStrip.Tabs.Add(usageTab);
        }
        
        protected void LoadHostedControl()
        {
            // The control is loaded again on each request with the same ID "hostedControl", so the
            // dynamic control has a stable identity across postbacks.
            _hostedControl = Page.LoadControl(IsGridView ? "~/Reports/Cloud/UtilizationReports/UtilizationGrid.ascx" : "~/Reports/Cloud/UtilizationReports/UtilizationGraph.ascx");
            _hostedControl.ID = "hostedControl";
            // Clearing divContent first ensures it holds only one hosted control.
            this.divContent.Controls.Clear();
            this.divContent.Controls.Add(_hostedControl);
        }
        
        protected void ShowReportContent()
        {
            // Authorization is checked first and data second. If either check fails, divData is
            // hidden and the translated message is shown instead.
            if (ReportsPresenter.Permissions.IsAutorized)
            {
                if (ReportsPresenter.HasData())
                {
                    // This cast has to match the control that LoadHostedControl loaded; both
                    // choices read the same presenter IsGridView flag.
                    if (IsGridView)
                    {
                        ((UtilizationGrid)_hostedControl).BindData();
                    }
                    else
                    {
                        ((UtilizationGraph)_hostedControl).BindData();
                    }
                    divData.Visible = true;
                    divMessage.Visible = false;
                }
                else
                {
                    ShowMessage(Translate("NoData"));
                }
            }
            else
            {
                ShowMessage(Translate("NotAuthorized"));
            }
        }
        
        protected void ChangeView_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // Only the button's image and tooltip are updated from the hidden field here; the
            // hidden field itself is not changed.
            ChangeViewButtonsState(this.hidViewState.Value == "Grid");
        }

        private void ChangeViewButtonsState(bool gridView)
        {
            btnChangeView.ImageUrl = gridView ? @"~/Images/RENRITRO/report_on.png" : @"~/Images/RENRITRO/graph_on.png";
            // The tooltip names the view to switch to: "Graph" while the hidden field says Grid,
            // and "Grid" otherwise.
            btnChangeView.ToolTip = Translate("ChangeView", new object[] { this.hidViewState.Value == "Grid" ? Translate("Graph") : Translate("Grid") });
        }

        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            // The steps run in order: the presenter receives the filter, the serialized filter is
            // saved under "repfilter_std", and the presenter data is cleared before OnPreRender
            // calls ShowReportContent.
            this.SetFilter(filter);
            ((UserSettingsPageBase)(iPCPersistPage)Page).UserSettings.SetAspectValue(Aspects.Reports, "repfilter_std", this.SerializeFilter(filter));
            ReportsPresenter.ClearData();
        }

        protected void InitFilter()
        {
            // This reads back the string that btnGenerate_Click saves. A null value gives an empty
            // collection, because PopulateFilterFromString treats null as an empty string.
            string persisted = ((UserSettingsPageBase)(iPCPersistPage)Page).UserSettings.GetAspectValue(Aspects.Reports, "repfilter_std");
            var col = PopulateFilterFromString(persisted);
            this.filter.SetFilter(col);

            filter.CheckProjectsByUserSelection();
        }

        protected TabStrip TabStrip
        {
            get
            {
                return this.tabs;
            }
        }

        protected bool IsGridView
        {
            get
            {
                return ReportsPresenter.IsGridView;
            }
        }

        private void ShowMessage(string msg)
        {
            lblMessage.Text = msg;
            divData.Visible = false;
            divMessage.Visible = true;
        }
    }
}
