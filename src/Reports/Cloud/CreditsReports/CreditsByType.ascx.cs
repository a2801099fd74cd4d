/*
 * Runs the credits-by-type report: a tab strip chooses the report type, a stored filter is
 * restored on first load, and a hidden field picks whether a grid or a graph child control goes
 * into divContent. Page_Load reads hidViewState on every request, sets ReportsPresenter.IsGridView
 * and loads the matching child, so that child exists before click handlers run. OnPreRender then
 * binds that child or shows a message. ShowReportContent casts the child back by type, so both
 * places must read the same IsGridView value. Tab clicks change
 * ReportsPresenter.CurrentReportType, and the Generate button stores the filter and calls
 * ClearData.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.components;
using IXVEVO.PC.Web.Presentation.Layout;
using IXVEVO.PC.Web.Presentation.Reports;
using IXVEVO.PC.Web.UI.Personalization;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using IXVEVO.PC.Web.UI.UserSite.UserControls;
using IXVEVO.PC.Web.UI.UserSite.UserControls.Reports;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.Reports.Cloud.CreditsReports
{
    public class CreditsByType : CloudReportControlBase
    {
        protected StdReportFilter filter;
        protected IXVEVO.PC.Web.UI.UserSite.UserControls.TabStrip tabs;
        protected HtmlGenericControl divData;
        protected HtmlGenericControl divGraphViewMode;
        protected RadComboBox comboGraphViewMode;
        protected HtmlGenericControl divContent;
        protected System.Web.UI.WebControls.Label lblViewMode;
        protected System.Web.UI.WebControls.ImageButton btnChangeView;
        protected HtmlGenericControl divMessage;
        protected System.Web.UI.WebControls.Label lblMessage;
        protected System.Web.UI.WebControls.Button btnGenerate;
        protected System.Web.UI.WebControls.HiddenField hidViewState;

        #region Properties

        #region Controls

        protected IXVEVO.PC.Web.UI.UserSite.UserControls.TabStrip TabStrip
        {
            get { return this.tabs; }
        }

        protected RadTab SelectedTab
        {
            get { return tabs.CurrTabStrip.SelectedTab; }
        }
        #endregion

        #region IsGridview
        protected bool IsGridView
        {
            get { return ReportsPresenter.IsGridView; }
        }
        # endregion
        #endregion
        #region Page_load

        protected void Page_Load(object sender, EventArgs e)
        {
            // The server handler is attached again on every request, postbacks included, because
            // event wiring is not kept between requests. The client value names a script function
            // that runs when a tab is selected in the browser.
            TabStrip.CurrTabStrip.TabClick += TabStrip_Clicked;
            TabStrip.CurrTabStrip.OnClientTabSelected = "onCreditsTabSelected";
            // This block runs only on the first request. It builds the tabs, restores the filter
            // and starts at the Project type with cleared data; later postbacks skip it.
            if (!IsPostBack)
            {
                TabStrip.SelectedIndex = 0;
                BuildTabs();

                // Passing true gives the first render the report_on image and hides the graph
                // view-mode selector.
                ChangeViewButtonsState(true);

                // populate the filter
                InitFilter();
                // add filter settings back to the filter control
                SetFilter(filter);

                // Project is the first tab BuildTabs adds, and SelectedIndex 0 points at it, so
                // the stored type and the selected tab start out matching.
                ReportsPresenter.CurrentReportType = ReportType.Project;
                ReportsPresenter.ClearData();
            }
            // Only the exact posted value "Grid" selects the grid; an empty field or any other
            // text selects the graph.
            ReportsPresenter.IsGridView = hidViewState.Value == "Grid";

            // Done on every request, before postback events and OnPreRender, because both
            // TabStrip_Clicked and OnPreRender cast _hostedControl and need it to be present.
            LoadHostedControl();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Binding here runs after click handlers, so it uses the report type and data state
            // those handlers set.
            ShowReportContent();
        }

        // Adds the report type tabs to the control
        protected void BuildTabs()
        {
            // add tabs to control
            var projectTab = new RadTab(Translate(ReportType.Project.ToString()), ReportType.Project.ToString());
            // Each tab's value is the enum name, such as "Organization", which TabStrip_Clicked
            // parses back into ReportType.Organization; the tab text is the translated name.
            var orgTab = new RadTab(Translate(ReportType.Organization.ToString()), ReportType.Organization.ToString());
            var groupTab = new RadTab(Translate(ReportType.Group.ToString()), ReportType.Group.ToString());
            var userTab = new RadTab(Translate(ReportType.User.ToString()), ReportType.User.ToString());

            // Tabs are added in this order, so index 0 set in Page_Load is the Project tab.
            TabStrip.CurrTabStrip.Tabs.Add(projectTab);
            TabStrip.CurrTabStrip.Tabs.Add(orgTab);
            TabStrip.CurrTabStrip.Tabs.Add(groupTab);
            TabStrip.CurrTabStrip.Tabs.Add(userTab);
        }
        #endregion

        protected void LoadHostedControl()
        {
            if (IsGridView)
                _hostedControl = Page.LoadControl("~/Reports/Cloud/CreditsReports/CreditsByTypeGrid.ascx");
            else
                _hostedControl = Page.LoadControl("~/Reports/Cloud/CreditsReports/CreditsByTypeGraph.ascx");

            // A fixed ID gives the child the same control path on every request, whichever view is
            // loaded, so its posted values and events map back to it.
            _hostedControl.ID = "hostedControl";

            // Clearing first leaves exactly one hosted control in divContent.
            divContent.Controls.Clear();
            divContent.Controls.Add(_hostedControl);
        }

        protected void ShowReportContent()
        {
            // If authroized, databind. If not, show message
            if (ReportsPresenter.Permissions.IsAutorized)
            {
                if (ReportsPresenter.HasData())
                {
                    // The cast type must match what LoadHostedControl loaded for the same
                    // IsGridView value, otherwise an InvalidCastException is thrown.
                    if (IsGridView)
                        ((CreditsByTypeGrid)_hostedControl).BindData();
                    else
                        ((CreditsByTypeGraph)_hostedControl).BindData();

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

        /// <summary>
        /// Parses the selected tab's value, an enum name set in BuildTabs, back into a ReportType
        /// and stores it, then renders. OnPreRender renders again later in the same request. Any
        /// value that is not an enum name makes Enum.Parse throw.
        /// </summary>
        protected void TabStrip_Clicked(object sender, EventArgs e)
        {
            // Reset next used report type
            ReportType reportType = (ReportType)Enum.Parse(typeof(ReportType), SelectedTab.Value);
            ReportsPresenter.CurrentReportType = reportType;

            // Show report
            ShowReportContent();
        }


        protected void ChangeView_Click(object sender, ImageClickEventArgs e)
        {
            // The hidden field is not changed here; the button state follows whatever value was
            // posted.
            ChangeViewButtonsState(hidViewState.Value == "Grid");
        }

        /// <summary>
        /// When gridView is true, this sets the report_on image and display:none on the selector.
        /// When it is false, it sets the graph_on image and clears the display style so the
        /// selector shows. The tooltip reads hidViewState directly: with "Grid" posted it offers
        /// the translated Graph text, otherwise Grid.
        /// </summary>
        private void ChangeViewButtonsState(bool gridView)
        {
            this.btnChangeView.ImageUrl = gridView ? "~/Images/HPX/report_on.png" : "~/Images/HPX/graph_on.png";
            this.btnChangeView.ToolTip = Translate("ChangeView", (hidViewState.Value == "Grid") ? Translate("Graph") : Translate("Grid"));
            divGraphViewMode.Style["display"] = gridView ? "none" : "";
        }

        #region Filter Button Event Handlers
        /// <summary>
        /// Stores the serialized filter under the FilterControl aspect with key "repfilter_std",
        /// the same key InitFilter reads on first load. It then calls ClearData on the presenter.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            SetFilter(filter);
            ((UserSettingsPageBase)Page).UserSettings.SetAspectValue(Aspects.FilterControl, "repfilter_std", SerializeFilter(filter));
            ReportsPresenter.ClearData();
        }
        #endregion

        /// <summary>
        /// If no value is stored, ?? turns it into an empty string, so PopulateFilterFromString
        /// never receives null.
        /// </summary>
        protected void InitFilter()
        {
            // check for existing filter in session
            string filterItems = ((UserSettingsPageBase)Page).UserSettings.GetAspectValue(Aspects.FilterControl, "repfilter_std") ?? "";

            // populate filter item key/values
            NameValueCollection filterItemData = PopulateFilterFromString(filterItems);

            // set filter vairables to stored filter
            filter.SetFilter(filterItemData);

            // load projects into filter based on user level
            filter.CheckProjectsByUserSelection();
        }

        /// <summary>
        /// Hides divData and shows divMessage; in ShowReportContent this is the only branch that
        /// does not bind the hosted control.
        /// </summary>
        private void ShowMessage(string msg)
        {
            lblMessage.Text = msg;
            this.divData.Visible = false;
            this.divMessage.Visible = true;
        }
    }
}
