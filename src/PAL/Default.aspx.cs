/*
 * Renders one report as a tabbed dashboard of web parts. The first tabs are fixed system tabs
 * loaded from user controls: overview, configuration, and a load-test design tab when the report
 * is opened from that flow. After them come user tabs whose zone tables come from a layout helper,
 * with parts arranged by zone. OnInit builds the tab rows, strip titles and zones, and adds any
 * pending parts. Page_Load handles refresh requests and writes the first-load client script.
 * OnPreRender sets the toolbar, the edit mode and the strip text, then shows only the active tab's
 * row. Shared state lives in the presenter, in a user-settings aspect that holds the
 * comma-separated IDs of visible tabs, in a view-state edit flag and in hidden fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.Drawing;
using System.Text;
using IXVEVO.LT.Topology;
using IXVEVO.LT.Topology.Module;
using IXVEVO.LT.Topology.Module.BLWrapper;
using IXVEVO.PC.Common.Utility;
using IXVEVO.PC.Model;
using IXVEVO.PC.Model.PALView;
using IXVEVO.PC.ModelBuilder.BL;
using IXVEVO.PC.MVP.Common;
using IXVEVO.PC.MVP.View;
using IXVEVO.PC.MVP.View.PAL;
using IXVEVO.PC.Web.LoadTest.PAL;
using IXVEVO.PC.Web.LoadTest.UserSite.PAL;
using IXVEVO.PC.Web.LoadTest.UserSite.UserControls;
using Telerik.Web.UI;
using System.Web.Services;
using System.Web.UI.HtmlControls;

using IXVEVO.LT.Logger;
using IXVEVO.PC.Authorization;
using IXVEVO.PC.Authorization.View;
using IXVEVO.PC.BL;
using IXVEVO.PC.Common;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.Web.UI.UserSite.Common;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using PersistPageBase = IXVEVO.PC.Web.UI.UserSite.UserControls.PersistPageBase;

using IXVEVO.PC.Activation;
using IXVEVO.PC.LT.Design.Model;
using IXVEVO.PC.LTEM;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.PAL.PresentationModel;
using IXVEVO.PC.PAL.PresentationModel.Layout;
using IXVEVO.PC.PAL.PresentationModel.Model;
using IXVEVO.PC.PAL.PresentationModel.PresenterApi;
using IXVEVO.PC.PAL.PresentationModel.PresenterImpl;
using IXVEVO.PC.Services.ReportingEx;
using IReport = IXVEVO.PC.PAL.PresentationModel.IReport;
using IXVEVO.PC.Topology.Model;
using IXVEVO.PC.Web.Model;
using IXVEVO.PC.Web.Presentation.Helpers;
using IXVEVO.PC.Web.UI.WebControls;
using IXVEVO.PC.Trending.Presentation.Layout;
using IXVEVO.PC.Trending.Business.ProjectManagment;
using DsoLib;

using CommonCache = IXVEVO.PC.Platform.Common.Cache;
using PCException = IXVEVO.PC.Common.Exception;
using IXVEVO.PC.Licenses;

namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    public partial class Default : PALPersistPageBase
    {
        /// <summary>
        /// Static logger shared by all page instances; it records entry and exit traces and the
        /// errors caught while adding web parts.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(Default));

        /// <summary>
        /// Per-request cache for ActiveWebPart; it is filled on the first read from the ID in
        /// HidActiveWebPartID.
        /// </summary>
        private BasePALItem _activeWebPart;

        /// <summary>
        /// The values 0, 1 and 2 are also the strip indices and the TabIndex_ row suffixes of the
        /// system tabs. User tabs are numbered from DashboardPresenter.NumOfConstTabs upward.
        /// </summary>
        public enum ConstTabs
        {
            Overview,
            Configuration,
            DesignLoadTest
        }

        /// <summary>
        /// The presenter itself serves as the report object for the base page.
        /// </summary>
        public override IReport Report
        {
            get { return Presenter; }
        }

        public override HiddenField SelectedTabIndexControl
        {
            get { return HidSelectedTabIndex; }
        }

        /// <summary>
        /// Dispatches on the button's CommandName. Commands not listed here fall through and do
        /// nothing.
        /// </summary>
        protected void OnToolbarButtonClick(object sender, RadToolBarEventArgs e)
        {
            RadToolBarButton button = e.Item as RadToolBarButton;
            string buttonCommand = button.CommandName;

            switch (buttonCommand)
            {
                case "ExportToPDF":
                    // The current web part collection is put in session under WebPartsToExport
                    // before the startup script opens the export window for this report ID.
                    Session["WebPartsToExport"] = WebPartManager1.WebParts;
                    string strPdf = string.Format("openExportToPDFWindow({0})", Presenter.ReportId);
                    // A fresh GUID key makes each click register its own script, so repeated
                    // exports are not merged into one registration.
                    ScriptManager.RegisterStartupScript(Page, GetType(), Guid.NewGuid().ToString(), strPdf, true);
                    break;
                case "EditLayout":
                    // Only the view-state flag and the dropdown icons change here. The display
                    // mode and zone borders follow in OnPreRender through SetEditMode.
                    IsEditMode = !IsEditMode;
                    SetEditPageMode();
                    break;
                case "LayoutOneItemInEachRow":
                    AutoArrangeViews(ReportLayout.OneItemInEachRow);
                    break;
                case "LayoutTwoItemsInEachRow":
                    AutoArrangeViews(ReportLayout.TwoItemsInEachRow);
                    break;
            }
        }

        protected void btnRefreshLayout_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Tabs, zones and parts are created here, in Init, so that view state and web part
        /// personalization can attach to them on every request. AddPages must run before
        /// AddWebPartsAtChartToTab because that method adds parts into the zones AddPages creates.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            WebPartManager1.WebPartDeleting += WebPartManager1_WebPartDeleting;
            WebPartManager1.WebPartDeleted += WebPartManager1_WebPartDeleted;
            WebPartManager1.WebPartMoved += WebPartManager_WebPartMoved;
            WebPartManager1.WebPartAdded += WebPartManager_WebPartAdded;

            AddActiveTabsHeader();
            AddPages();

            AddWebPartsAtChartToTab();
        }

        protected void WebPartManager1_WebPartDeleted(object sender, WebPartEventArgs e) { }

        /// <summary>
        /// Records the zone ID and the in-zone index of a newly added BaseWebPart, then marks the
        /// manager dirty. Parts of any other type are ignored.
        /// </summary>
        protected void WebPartManager_WebPartAdded(object sender, WebPartEventArgs e)
        {
            var webPart = e.WebPart as BaseWebPart;

            if (webPart != null)
            {
                webPart.WebPartZoneID = e.WebPart.Zone.ID;
                webPart.WebPartIndex = e.WebPart.ZoneIndex;
                WebPartManager1.SetDirty();
            }
        }

        protected void WebPartManager_WebPartMoved(object sender, WebPartEventArgs e)
        {
            var webPart = e.WebPart;
        }

        protected void WebPartManager1_WebPartDeleting(object sender, WebPartCancelEventArgs e)
        {
        }

        /// <summary>
        /// Fetched from the presenter on every access; nothing is cached on the page.
        /// </summary>
        public IDashboardPresenter DashboardPresenter
        {
            get { return Presenter.GetDashboardPresenter(); }
        }

        /// <summary>
        /// The client asks for a refresh by putting a value that starts with "Refresh" into
        /// hidDoRefresh. RefreshOnlineData also pulls online data before the report is reloaded.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (hidDoRefresh.Value.StartsWith("Refresh"))
            {
                if (hidDoRefresh.Value == "RefreshOnlineData")
                {
                    Presenter.GetDataSetsPresenter().RefreshOnlineData();
                }
                IsRefreshingPostBack = true;
                ReloadReport();
                // Resetting the field stops the next ordinary postback from refreshing again.
                hidDoRefresh.Value = "-1";
            }
            // First request only: set up the strip, choose the starting tab and emit the client
            // start-up script.
            if (!IsPostBack)
            {
                SetTabStrip();
                if (DashboardPresenter.ActiveTab != null)
                {
                    ActiveTabIndex = DashboardPresenter.ActiveTab.Index;
                }
                // Arriving from the design flow, or with a running test selected, overrides the
                // presenter's tab and selects index 2.
                if (IsFromDLT || !string.IsNullOrEmpty(SelectedRunningTestID))
                {
                    ActiveTabIndex = DLTTabIndex;
                }
                // Example with report ID 7, 1 pending run and 3 finished runs: the script reads
                // "var reportID = 7;SetNumberOfPublishingRuns(3);SetNumberOfPendingRuns(1);". The
                // finished count goes first even though the call returns the pending count first.
                StringBuilder sb = new StringBuilder();
                sb.Append(string.Format("var reportID = {0};", Presenter.ReportId));
                int numOfPendingRuns, numOfPublishFinishedRuns;
                Presenter.GetDataSetsPresenter().GetCountOfPublishedStateReportItems(out numOfPendingRuns, out numOfPublishFinishedRuns);
                sb.Append(string.Format("SetNumberOfPublishingRuns({0});SetNumberOfPendingRuns({1});", numOfPublishFinishedRuns, numOfPendingRuns));
                OpenAddData(sb);
                // The doubled braces are literal braces in string.Format. The script runs in the
                // client load event and ends with documentLoaded(reportID).
                Page.ClientScript.RegisterStartupScript(GetType(), "pageLoad", string.Format("Sys.Application.add_load(function() {{ {0}; documentLoaded({1}); }});",sb.ToString().Trim(), Presenter.ReportId), true);
            }
            DashboardPresenter.SetActiveTabIndex(ActiveTabIndex);
            RegisterJavaScriptAndSkins();

            // Cleared after OnInit has already used it, so LoadNonPersonalizedWebPartsToTab copies
            // template parts on the first request only.
            Presenter.IsNewReport = false;

            // Parts queued for the chart were added in OnInit. They are arranged here once, and
            // the list is then cleared so later postbacks do not repeat this.
            if (DashboardPresenter.WebPartsAtChart != null)
            {
                AutoArrangeViewsInTab(ActiveTabZones);
                DashboardPresenter.WebPartsAtChart = null;  
            }
        }

        /// <summary>
        /// Appends the call that opens the data-selection window only when all three hold: the
        /// report has no data, the user may edit, and operational data processors exist.
        /// </summary>
        private void OpenAddData(StringBuilder sb)
        {
            if (Presenter.GetDataSetsPresenter().ReportData.Count == 0 &&
                Presenter.GetDashboardPresenter().Permissions.IsAllowEdit &&
                ProjectsManager.HasOperationalDataProcessors())
            {
                sb.Append(string.Format("openSelectDataWindowFirstLoad({0});", Presenter.ReportId));
            }
        }

        /// <summary>
        /// Runs after the postback event handlers, so the toolbar and edit state reflect any click
        /// in this request. On a postback the titles are rebuilt first, and that rebuild already
        /// appends the add-tab placeholder. AddNewTabToStrip then only styles it. SetTabStripStatus
        /// comes after the rebuild so the selected index points into the new tab list.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            UpdateLayoutWidth();

            SetToolBarStatus();

            SetEditMode();

            if (!IsPostBack)
            {
                AddNewTabToStrip();
            }
            else
            {
                ReloadTabsTitles();
                AddNewTabToStrip();
            }

            SetTabStripStatus();
            SetEmptyTabsAndZones();

            SetReportName();
        }

        /// <summary>
        /// The tab context menu is wired only for users who may edit. Every tab first gets its
        /// plain encoded name. The active tab then gets the richer text when it is a user tab.
        /// </summary>
        private void SetTabStripStatus()
        {
            if (DashboardPresenter.Permissions.IsAllowEdit)
            {
                RadTabStrip1.OnClientContextMenu = "onContextMenu";
            }
            DashboardPresenter.SetActiveTabIndex(ActiveTabIndex);
            RadTabStrip1.SelectedIndex = ActiveTabIndex;
            SetTabsText();

            if (ActiveTabIndex >= Presenter.GetDashboardPresenter().NumOfConstTabs)
            {
                SetActiveTabText();
            }
        }

        /// <summary>
        /// System tabs are loaded first so that their indices come before every user tab.
        /// </summary>
        private void AddPages()
        {
            LoadSystemTabs();
            LoadReportTabs();
        }

        /// <summary>
        /// Loads a user control as a tab body. The same value serves as ID and index, so for a
        /// system tab both row attributes end with the same number.
        /// </summary>
        private void LoadTab(string tabId, string controlUrl, string controlId, bool visible = true)
        {
            Control control = Page.LoadControl(controlUrl);
            control.ID = controlId;
            control.Visible = visible;
            LoadTab(tabId, tabId, control);
        }

        /// <summary>
        /// Builds one hidden table row per tab. Example: user tab ID 42 at index 3 gets TabID
        /// "TabID_42", TabIndex "TabIndex_3" and a ScrollDiv_3 wrapper. DisplayActiveTabHolder
        /// later shows the row by matching one of these attributes.
        /// </summary>
        private void LoadTab(string id, string index, Control control)
        {
            TableRow targetRow = new TableRow();
            string targetId = "TabID_" + id;
            string viewId = "TabIndex_" + index;
            targetRow.Attributes["TabID"] = targetId;
            targetRow.Attributes["TabIndex"] = viewId;
            targetRow.Style.Add("display", "none");
            targetRow.ID = targetId;

            TableCell cell = new TableCell();
            cell.VerticalAlign = VerticalAlign.Top;
            cell.Height = Unit.Percentage(100);

            // The minimum height is the client height less 94 pixels; a client height of 800 gives
            // 706px. Scrolling the wrapper hides open menus on the client.
            LiteralControl divBegin =
                new LiteralControl(string.Format("<div id='ScrollDiv_{1}' style='min-height:{0}px;' onscroll='HideAllMenus();'>", DashboardPresenter.ClientHeight - 94, index));
            cell.Controls.Add(divBegin);

            cell.Controls.Add(control);

            LiteralControl divEnd = new LiteralControl("</div>");
            cell.Controls.Add(divEnd);

            targetRow.Cells.Add(cell);

            TabsHolder.Rows.Add(targetRow);
        }

        private bool IsFromDLT
        {
            get { return Presenter.IsFromDLT; }
        }

        private string SelectedRunningTestID
        {
            get { return Presenter.SelectedRunningTestID; }
        }

        private int DLTTabIndex
        {
            get { return (int)ConstTabs.DesignLoadTest; }
        }

        /// <summary>
        /// The control IDs are the enum names, and the strip titles are those names translated. The
        /// design tab exists only when IsFromDLT is true.
        /// </summary>
        private void LoadSystemTabs()
        {
            LoadTab(((int)ConstTabs.Overview).ToString(), "OverviewTab.ascx", ConstTabs.Overview.ToString());
            LoadTabTitle(Translate(ConstTabs.Overview.ToString()), ((int)ConstTabs.Overview).ToString());
            LoadTab(((int)ConstTabs.Configuration).ToString(), "ApplicationConfiguration.ascx", ConstTabs.Configuration.ToString());
            LoadTabTitle(Translate(ConstTabs.Configuration.ToString()), ((int)ConstTabs.Configuration).ToString());
            if (IsFromDLT)
            {
                LoadTab(DLTTabIndex.ToString(), "~/PAL/Views/TrafficView.ascx", ConstTabs.DesignLoadTest.ToString());
                LoadTabTitle(Translate(ConstTabs.DesignLoadTest.ToString()), DLTTabIndex.ToString());
            }
        }

        /// <summary>
        /// The Index attribute carries the tab's position as text. The add-tab placeholder uses
        /// "-1".
        /// </summary>
        private void LoadTabTitle(string name, string index, bool visible = true)
        {
            RadTab tab = new RadTab();
            tab.Text = name;
            tab.Visible = visible;
            tab.Attributes["Index"] = index;
            RadTabStrip1.Tabs.Add(tab);
        }

        /// <summary>
        /// Walks the user's visible tabs in their saved order. GetZonesLayout builds each tab's
        /// zone table at the client width less 45 pixels and passes the zone list back through the
        /// ref argument. A tab flagged as not visible still gets its zones, placed hidden under
        /// HiddenTabs instead of in a strip row. Every tab still gets a dropdown entry and any
        /// template parts.
        /// </summary>
        private void LoadReportTabs()
        {
            IList<WebPartZone> zoneArray = null;

            foreach (Tab tab in VisibleTabs)
            {
                Table zonesTable = LayoutManagemnt.GetZonesLayout(tab.ID,
                    DashboardPresenter.ClientWidth - 45,
                    DashboardPresenter.Permissions.IsAllowEdit, ref zoneArray);
                if (tab.IsVisible)
                {
                    LoadTabTitle(HttpUtility.HtmlEncode(tab.Name), tab.Index.ToString());
                    LoadTab(tab.ID.ToString(), tab.Index.ToString(), zonesTable);
                }
                else
                {
                    zonesTable.Style.Add("display", "none");
                    HiddenTabs.Controls.Add(zonesTable);
                }

                AddTabToActiveTabs(tab);
                LoadNonPersonalizedWebPartsToTab(tab, zoneArray);
            }
            // Refreshes the toolbar panel so the dropdown entries added in the loop are rendered
            // on partial postbacks.
            UpdatePanelToolBar.Update();
        }

        /// <summary>
        /// Copies a tab's predefined parts into real web parts, only on the first request for a new
        /// report and only when both parts and zones exist. The dashboard's active tab ID is
        /// pointed at this tab while the parts are added, then set back to the previous ID.
        /// </summary>
        private void LoadNonPersonalizedWebPartsToTab(Tab tab, IList<WebPartZone> zones)
        {
            _logger.Entry("LoadNonPersonalizedWebPartsToTab");

            if (!IsPostBack && Presenter.IsNewReport && tab.WebParts != null && tab.WebParts.Count > 0 && zones != null && zones.Count > 0)
            {
                int tabId = DashboardPresenter.ActiveTabId;
                DashboardPresenter.ActiveTabId = tab.ID;

                var webPartElements = new WebPartElement[tab.WebParts.Count];
                tab.WebParts.CopyTo(webPartElements, 0);
                // The list is emptied because AddWebPartsToTab adds a clone of each element back
                // to the tab's own list. Without this, the originals and their clones would both
                // remain.
                tab.WebParts.Clear();

                AddWebPartsToTab(webPartElements);
                AutoArrangeViewsInTab(zones);

                DashboardPresenter.ActiveTabId = tabId;
            }

            _logger.Exit("LoadNonPersonalizedWebPartsToTab");

        }

        private void LoadAddNewTabTitle()
        {
            LoadTabTitle("&nbsp;", "-1");
        }

        /// <summary>
        /// Assumes the last strip tab is the add-tab placeholder. It is appended here only on the
        /// first request; on postbacks ReloadTabsTitles has already added it.
        /// </summary>
        private void AddNewTabToStrip()
        {
            if (!IsPostBack)
            {
                LoadAddNewTabTitle();
            }

            RadTab newTab = RadTabStrip1.Tabs[RadTabStrip1.Tabs.Count - 1];
            newTab.ImageUrl = ConstImages.HpxPlus;
            if (!DashboardPresenter.Permissions.IsAllowEdit)
            {
                newTab.ToolTip = Translate("NotAuthorizedError");
                newTab.Enabled = false;
            }
            else if (Presenter.Tabs.Count > 19)
            {
                newTab.ToolTip = Translate("LimitedNumOfTabsError");
                newTab.Enabled = false;
            }
            else
            {
                newTab.ToolTip = Translate("AddNewTab");
            }
        }

        /// <summary>
        /// Hides the inherited member and returns the resource text directly.
        /// </summary>
        public new string NotAuthorizedError
        {
            get { return Resources.NotAuthorizedError; }
        }

        /// <summary>
        /// The presenter returns the updated queue of visible tab IDs. It is stored comma-joined,
        /// for example "5,9,12", in the same setting that VisibleTabsArray reads.
        /// </summary>
        public void ChangeActiveTab(int tabId)
        {
            Queue<string> activeTabQueue = DashboardPresenter.ChangeActiveTab(tabId, VisibleTabsArray);

            UserSettings.SetAspectValue(PageAspect, AspectKey, string.Join(",", activeTabQueue.ToArray()));
        }

        /// <summary>
        /// Deletes every part in every zone of the active tab through the page's web part manager.
        /// </summary>
        public void DeleteAllTabWebParts()
        {
            foreach (WebPartZone zone in ActiveTabZones)
            {
                foreach (BaseWebPart webPart in zone.WebParts)
                {
                    PageWebPartManager.DeleteWebPart(webPart);
                }

            }
        }

        /// <summary>
        /// Built fresh on each access from all of the manager's zones. When there is no active tab
        /// the result is empty, never null.
        /// </summary>
        private IList<WebPartZone> ActiveTabZones
        {
            get
            {
                IList<WebPartZone> tabZones = new List<WebPartZone>();
                Tab activeTab = DashboardPresenter.ActiveTab;
                if (activeTab != null)
                {
                    // The trailing underscore keeps tab 4 from claiming tab 42's zones:
                    // "4_0_A_Zone" starts with "4_", but "42_0_A_Zone" does not.
                    string activeTabIDStr = activeTab.ID.ToString();
                    foreach (WebPartZone zone in WebPartManager1.Zones)
                    {
                        // Zones belong to a tab when their ID starts with the tab ID followed by
                        // an underscore.
                        if (zone.ID.StartsWith(activeTabIDStr + "_", StringComparison.Ordinal))
                        {
                            tabZones.Add(zone);
                        }
                    }
                }
                return tabZones;
            }
        }

        /// <summary>
        /// Renumbers each listed tab, starting at NumOfConstTabs, every time it is read. Example:
        /// with NumOfConstTabs 2 and saved IDs "7,9", tab 7 gets index 2 and tab 9 gets index 3. An
        /// ID that does not resolve to a tab is skipped and uses no index. An ID that fails to
        /// parse is looked up as 0.
        /// </summary>
        private IEnumerable<Tab> VisibleTabs
        {
            get
            {
                List<Tab> visibleTabs = new List<Tab>();
                int tabIndex = DashboardPresenter.NumOfConstTabs;
                foreach (string tId in VisibleTabsArray)
                {
                    int tabId;
                    int.TryParse(tId, out tabId);
                    Tab tab = DashboardPresenter.GetTabById(tabId);
                    if (tab != null)
                    {
                        tab.Index = tabIndex++;
                        visibleTabs.Add(tab);
                    }
                }
                return visibleTabs;
            }
        }

        /// <summary>
        /// Reads the saved comma-separated tab IDs. When nothing is saved, it takes the IDs of the
        /// first ten tabs in Presenter.Tabs, stores them and returns them. With 14 tabs, only the
        /// first ten become visible. Each read returns a new queue.
        /// </summary>
        public Queue<string> VisibleTabsArray
        {
            get
            {
                Queue<string> visibleTabsList;
                string visibleTabKeyVal = UserSettings.GetAspectValue(PageAspect, AspectKey);
                if (!string.IsNullOrEmpty(visibleTabKeyVal))
                {
                    visibleTabsList = new Queue<string>(visibleTabKeyVal.Split(','));

                }
                else
                {
                    visibleTabsList = new Queue<string>();
                    foreach (Tab tab in Presenter.Tabs)
                    {
                        if (visibleTabsList.Count < 10)
                        {
                            visibleTabsList.Enqueue(tab.ID.ToString());
                        }
                    }

                    UserSettings.SetAspectValue(PageAspect, AspectKey, string.Join(",", visibleTabsList.ToArray()));
                }
                return visibleTabsList;
            }
        }

        /// <summary>
        /// Registered on every request, each include under its own name, together with the Telerik
        /// skins and the two stylesheets the page needs.
        /// </summary>
        private void RegisterJavaScriptAndSkins()
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "ApplicationStructureTree.ascx.js",
                ResolveUrl("~/PAL/ApplicationStructureTree.ascx.js"));

            PageHeaderManager.RegisterJavascriptInclude(this, "ApplicationConfigurationTab.ascx.js",
                ResolveUrl("~/PAL/ApplicationConfigurationTab.ascx.js"));

            PageHeaderManager.RegisterJavascriptInclude(this, "ReportingTabManagment.js",
                ResolveUrl("~/PAL/ReportingTabManagment.js"));

            PageHeaderManager.RegisterJavascriptInclude(this, "Default.aspx.js",
                ResolveUrl("~/PAL/Default.aspx.js"));

            PageHeaderManager.RegisterJavascriptInclude(this, "DundasChart.js",
                ResolveUrl("~/PAL/DundasChart.js"));

            PageHeaderManager.RegisterJavascriptInclude(this, "OverviewTab.ascx.js",
                ResolveUrl("~/PAL/OverviewTab.ascx.js"));

            PageHeaderManager.RegisterJavascriptInclude(this, "PALMenuControl.ascx.js",
                ResolveUrl("~/PAL/PALMenuControl.ascx.js"));

            PageHeaderManager.RegisterJavascriptInclude(this, "EditViewControl.ascx.js",
                ResolveUrl("~/PAL/EditViewControl.ascx.js"));

            PageHeaderManager.RegisterJavascriptInclude(this, "TrendGeneral.js",
                ResolveUrl("~/Trend/TrendGeneral.js"));

            PageHeaderManager.RegisterJavascriptInclude(this, "CheckPublishingHelper.js",
                ResolveUrl("~/Common/CheckPublishingHelper.js"));

            PageHeaderManager.RegisterJavascriptInclude(this, "WindowOperations.js",
                ResolveUrl("~/JS/WindowOperations.js"));

            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar), Skins.Windows7);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTabStrip), Skins.Office2007);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTreeView));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadWindow));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadSplitter));

            PageHeaderManager.RegisterStylesheetLink(this, "PAL.css",
                ResolveUrl("~/PAL/PAL.css"), true);

            PageHeaderManager.RegisterStylesheetLink(this, "styles.css",
                ResolveUrl("~/PCWeb/styles.css"), true);
        }

        /// <summary>
        /// Searches every web part on the page, across all tabs, by WebPartID. Returns null when
        /// there is no match.
        /// </summary>
        public BasePALItem LoadWebPart(string webPartID)
        {
            foreach (BasePALItem webPart in WebPartManager1.WebParts)
            {
                if (webPartID == webPart.WebPartID)
                {
                    return webPart;
                }
            }
            return null;
        }

        /// <summary>
        /// Same ID match as LoadWebPart, limited to the zones of the active tab.
        /// </summary>
        public bool IsWebPartInActiveTab(string webPartID)
        {
            foreach (WebPartZone zone in ActiveTabZones)
            {
                foreach (BasePALItem webPart in zone.WebParts)
                {
                    if (webPartID == webPart.WebPartID)
                    {
                        return true;
                    }
                }

            }
            return false;
        }

        /// <summary>
        /// Applies only to user tabs. Editors get an extra expand icon whose onclick calls
        /// ShowTabActions with the tab index; for index 3 that is ShowTabActions(event, '3'). The
        /// name is HTML-encoded because the tab text is rendered as markup.
        /// </summary>
        private void SetActiveTabText()
        {
            Tab activeTab = DashboardPresenter.ActiveTab;

            if (activeTab != null && activeTab.Index >= Presenter.GetDashboardPresenter().NumOfConstTabs)
            {
                string newActiveTabText;
                if (!DashboardPresenter.Permissions.IsAllowEdit)
                {
                    newActiveTabText = String.Format("<span >{0}</span>", HttpUtility.HtmlEncode(activeTab.Name));
                }
                else
                {
                    string jsHandler = String.Format(@"onclick=""ShowTabActions(event, '{0}')""", activeTab.Index);
                    newActiveTabText = String.Format("<span >{0}</span>" +
                                                     "<span ><img src='../Images/ictb_expand_16.png' border='0' style='vertical-align:bottom' {1}></span>",
                                                     HttpUtility.HtmlEncode(activeTab.Name), jsHandler);
                }
                RadTabStrip1.SelectedTab.Text = newActiveTabText;
            }
        }

        /// <summary>
        /// Writes each tab's encoded name at the strip position given by its Index.
        /// </summary>
        private void SetTabsText()
        {
            foreach (Tab tab in Presenter.Tabs)
            {
                // When a tab beyond the strip was deleted, move it back onto the last strip position.
                if (RadTabStrip1.Tabs.Count <= tab.Index)
                {
                    // Example: if the strip holds 5 tabs (indices 0 to 4) and a tab has Index 6,
                    // it is written at index 4.
                    tab.Index = RadTabStrip1.Tabs.Count - 1;
                }
                RadTabStrip1.Tabs[tab.Index].Text = string.Format("<span >{0}</span>", HttpUtility.HtmlEncode(tab.Name));
            }
        }

        /// <summary>
        /// This and the following accessors take toolbar items by fixed position, with a hard cast.
        /// The order of items declared in the page markup must match these indices, or the casts
        /// fail or point at the wrong button.
        /// </summary>
        private RadToolBarButton SetThresholdToolBar
        {
            get { return (RadToolBarButton)toolbar.Items[1]; }
        }

        private RadToolBarButton QuickMappingToolBar
        {
            get { return (RadToolBarButton)toolbar.Items[2]; }
        }

        private RadToolBarButton MappingToolBar
        {
            get { return (RadToolBarButton)toolbar.Items[3]; }
        }

        private RadToolBarButton ScalingToolBar
        {
            get { return (RadToolBarButton)toolbar.Items[4]; }
        }
        private RadToolBarButton FilterToolBar
        {
            get { return (RadToolBarButton)toolbar.Items[5]; }
        }
        private RadToolBarDropDown EditModeDropDown
        {
            get { return (RadToolBarDropDown)toolbar.Items[6]; }
        }

        private RadToolBarDropDown ActiveTabsDropDown
        {
            get { return (RadToolBarDropDown)toolbar.Items[7]; }
        }

        private RadToolBarButton PDFExportToolBar
        {
            get { return (RadToolBarButton)toolbar.Items[10]; }
        }

        private RadToolBarButton RefreshToolBar
        {
            get { return (RadToolBarButton)toolbar.Items[9]; }
        }
        private RadToolBarButton OnlineSeperatorToolBar
        {
            get { return (RadToolBarButton)toolbar.Items[11]; }
        }
        private RadToolBarButton OnlineBufferingToolBar
        {
            get { return (RadToolBarButton)toolbar.Items[12]; }
        }
        private RadToolBarButton OnlineRefreshToolBar
        {
            get { return (RadToolBarButton)toolbar.Items[13]; }
        }
        
        private RadToolBarButton OnlineMessageToolBar
        {
            get { return (RadToolBarButton)toolbar.Items[14]; }
        }

        /// <summary>
        /// Sets icons, tooltips and command arguments on every request. Each settings button
        /// carries the report ID as its CommandArgument.
        /// </summary>
        private void SetToolBarStatus()
        {
            SetImage(toolbar.Items[0], "~/Images/SVG/Default/default_move-left.svg");
            SetImage(PDFExportToolBar, "~/Images/SVG/Default/default_export-pdf.svg");
            SetImage(QuickMappingToolBar,ConstImages.Transactions);
            SetImage(EditModeDropDown, "~/Images/SVG/Default/default_edit-layout.svg");
            SetImage(toolbar.Items[7], "~/Images/SVG/Default/default_select-active-tabs.svg");
            SetImage(RefreshToolBar, "~/Images/SVG/Default/default_refresh.svg");
            SetImage(OnlineRefreshToolBar, "~/Images/SVG/Default/default_test-runs.svg");

            // Below 1200 pixels of client width, the PDF and refresh buttons drop their text and
            // keep only their icons. The width is read through the session presenter.
            if (TypedSession.iPCPresenter.GetDashboardPresenter().ClientWidth < 1200)
            {
                PDFExportToolBar.Text = "";
                RefreshToolBar.Text = "";
            }

            QuickMappingToolBar.ToolTip = Translate("CustomMeasurementMapping");
            QuickMappingToolBar.CommandArgument = Presenter.ReportId.ToString();

            SetImage(MappingToolBar, ConstImages.MonitorProfileIcon);
            MappingToolBar.ToolTip = Translate("CustomMonitorsMapping");
            MappingToolBar.CommandArgument = Presenter.ReportId.ToString();

            SetImage(SetThresholdToolBar, ConstImages.Threshold);
            SetThresholdToolBar.ToolTip = Translate("SetThresholds");
            SetThresholdToolBar.CommandArgument = Presenter.ReportId.ToString();

            SetImage(ScalingToolBar, ConstImages.ScalingFactor);
            ScalingToolBar.ToolTip = Translate("SetScaling");
            ScalingToolBar.CommandArgument = Presenter.ReportId.ToString();

            SetImage(FilterToolBar, ConstImages.Filter);
            FilterToolBar.ToolTip = Translate("SetFilter");
            FilterToolBar.CommandArgument = Presenter.ReportId.ToString();

            // Check Monitors out-of-the-box mapping
            MappingToolBar.Enabled = true;
            if (!Presenter.GetDataSetsPresenter().HasMonitorsData)
            {
                MappingToolBar.Enabled = false;
                MappingToolBar.ToolTip = Translate("NoMonitorMapping");
            }

            // All online items start hidden. With a running test selected and a running item
            // present, the separator shows together with exactly one of buffering (no new data) or
            // refresh (new data). Without a running item, only the message shows.
            OnlineSeperatorToolBar.Visible = false;
            OnlineBufferingToolBar.Visible = false;
            OnlineRefreshToolBar.Visible = false;
            OnlineMessageToolBar.Visible = false;

            if (!string.IsNullOrEmpty(Presenter.SelectedRunningTestID))
            {
                if (Presenter.GetDataSetsPresenter().IsRunningReportItemExists())
                {
                    OnlineSeperatorToolBar.Visible = true;
                    OnlineBufferingToolBar.Visible = !Presenter.GetDataSetsPresenter().IsNewOnlineDataAvailable;
                    OnlineRefreshToolBar.Visible = Presenter.GetDataSetsPresenter().IsNewOnlineDataAvailable;
                }
                else
                {
                    OnlineMessageToolBar.Visible = true;
                }
            }

            SetEditPageMode();
        }

        /// <summary>
        /// Formats the RunFinished resource with the selected running test ID, for use from the
        /// page markup.
        /// </summary>
        protected string GetOnlineItemInfoMessage()
        {
            return Translate("RunFinished", Presenter.SelectedRunningTestID);
        }

        /// <summary>
        /// Users who may not edit get the whole layout dropdown disabled, with a fixed icon and
        /// tooltip. For editors, the two auto-layout buttons (0 and 1) are disabled on system tabs,
        /// and button 2 swaps its icon and tooltip to match the current edit state.
        /// </summary>
        private void SetEditPageMode()
        {
            if (!DashboardPresenter.Permissions.IsAllowEdit)
            {
                SetImage(EditModeDropDown, "~/Images/OneVoice/ictb_layout_properties_16.png");
                EditModeDropDown.Enabled = false;
                EditModeDropDown.ToolTip = NotAuthorizedError;
                return;
            }

            IList<WebPartZone> visibleTabZones = ActiveTabZones;

            EditModeDropDown.Buttons[0].Enabled = true;
            EditModeDropDown.Buttons[1].Enabled = true;
            if (visibleTabZones == null || IsSystemTabSelected)
            {
                EditModeDropDown.Buttons[0].Enabled = false;
                EditModeDropDown.Buttons[1].Enabled = false;
            }

            SetImage(EditModeDropDown.Buttons[0], ConstImages.EditLayoutAsOneViewInaRow);
            SetImage(EditModeDropDown.Buttons[1], ConstImages.EditLayoutAsTwoViewsInaRow);
            if (IsEditMode)
            {
                SetImage(EditModeDropDown.Buttons[2], ConstImages.ExitEditLayoutManually);
                EditModeDropDown.Buttons[2].ToolTip = Translate("ExitEditLayoutMode");
            }
            else
            {
                SetImage(EditModeDropDown.Buttons[2], ConstImages.EditLayoutManually);
                EditModeDropDown.Buttons[2].ToolTip = Translate("EditLayoutMode");
            }
        }

        private string ActiveWebPartID
        {
            get { return HidActiveWebPartID.Value; }
        }

        /// <summary>
        /// Resolved lazily from the hidden field's ID. A miss leaves the cache null, so every later
        /// read searches again.
        /// </summary>
        public BasePALItem ActiveWebPart
        {
            get
            {
                if (_activeWebPart == null)
                {
                    _activeWebPart = LoadWebPart(ActiveWebPartID);
                }
                return _activeWebPart;
            }
        }

        /// <summary>
        /// Edit mode puts the manager in design mode with 2-pixel dark borders on all zones.
        /// Otherwise zones get 1-pixel gray borders and browse mode.
        /// </summary>
        private void SetEditMode()
        {
            if (IsEditMode)
            {
                PageWebPartManager.DisplayMode = WebPartManager.DesignDisplayMode;
                foreach (WebPartZoneBase zoneBase in PageWebPartManager.Zones)
                {
                    zoneBase.BorderWidth = Unit.Pixel(2);
                    zoneBase.BorderColor = Color.FromArgb(0, 51, 66);
                }
            }
            else
            {
                foreach (WebPartZoneBase zoneBase in PageWebPartManager.Zones)
                {
                    zoneBase.BorderWidth = Unit.Pixel(1);
                    zoneBase.BorderColor = Color.Gray;
                }
                PageWebPartManager.DisplayMode = WebPartManager.BrowseDisplayMode;
            }

        }

        /// <summary>
        /// Kept in view state so the toggle survives postbacks of this page. It reads false when
        /// unset.
        /// </summary>
        private bool IsEditMode
        {
            get { return ViewState["IsEditMode"] != null && Convert.ToBoolean(ViewState["IsEditMode"]); }
            set { ViewState["IsEditMode"] = value; }
        }

        public void AutoArrangeViewsInTab()
        {
            AutoArrangeViewsInTab(ActiveTabZones);
        }

        /// <summary>
        /// Collects the parts zone by zone, so webParts[0] is the first part of the first zone. One
        /// part becomes full screen and full height. Two go side by side at the top of zones 0 and
        /// 1. Three form a row in zones 0 and 1, with the third under the first in zone 0. Four
        /// form a two-by-two grid. Any other count, including zero or five and more, is left as it
        /// is. Counts of 2 to 4 need at least two zones.
        /// </summary>
        private void AutoArrangeViewsInTab(IList<WebPartZone> zones)
        {
            IList<BaseWebPart> webParts = zones.SelectMany(zone => zone.WebParts.Cast<BaseWebPart>()).ToList();

            switch (webParts.Count)
            {
                case 1:
                    BaseWebPart webPart = webParts[0];
                    webPart.IsFullScreen = true;
                    webPart.IsFullHeigth = true;
                    break;
                case 2:
                    BaseWebPart webPart0 = webParts[0];
                    BaseWebPart webPart1 = webParts[1];

                    webPart0.IsFullScreen = false;
                    webPart1.IsFullScreen = false;

                    webPart0.IsFullHeigth = true;
                    webPart1.IsFullHeigth = true;

                    PageWebPartManager.MoveWebPart(webPart0, zones[0], 0);
                    PageWebPartManager.MoveWebPart(webPart1, zones[1], 0);
                    break;
                case 3:
                    BaseWebPart viewsWebPart1 = webParts[0];
                    BaseWebPart viewsWebPart2 = webParts[1];
                    BaseWebPart viewsWebPart3 = webParts[2];

                    viewsWebPart1.SetNormalSize();
                    viewsWebPart2.SetNormalSize();
                    viewsWebPart3.SetNormalSize();

                    PageWebPartManager.MoveWebPart(viewsWebPart1, zones[0], 0);
                    PageWebPartManager.MoveWebPart(viewsWebPart2, zones[1], 0);
                    PageWebPartManager.MoveWebPart(viewsWebPart3, zones[0], 1);
                    break;
                case 4:
                    BaseWebPart viewsWebPart4 = webParts[0];
                    BaseWebPart viewsWebPart5 = webParts[1];
                    BaseWebPart viewsWebPart6 = webParts[2];
                    BaseWebPart viewsWebPart7 = webParts[3];

                    viewsWebPart4.SetNormalSize();
                    viewsWebPart5.SetNormalSize();
                    viewsWebPart6.SetNormalSize();
                    viewsWebPart7.SetNormalSize();

                    PageWebPartManager.MoveWebPart(viewsWebPart4, zones[0], 0);
                    PageWebPartManager.MoveWebPart(viewsWebPart5, zones[1], 0);
                    PageWebPartManager.MoveWebPart(viewsWebPart6, zones[0], 1);
                    PageWebPartManager.MoveWebPart(viewsWebPart7, zones[1], 1);
                    break;
            }
        }

        /// <summary>
        /// OneItemInEachRow stacks every part full width in zone 0 at indices 0, 1, 2 and so on.
        /// </summary>
        private void AutoArrangeViews(ReportLayout layout)
        {
            IList<WebPartZone> visibleTabZones = ActiveTabZones;
            IList<BaseWebPart> webParts = visibleTabZones.SelectMany(zone => zone.WebParts.Cast<BaseWebPart>()).ToList();

            if (layout == ReportLayout.OneItemInEachRow)
            {
                int newItemIndex = 0;

                foreach (BaseWebPart webPart in webParts)
                {
                    webPart.IsFullWidth = true;

                    PageWebPartManager.MoveWebPart(webPart, visibleTabZones[0], newItemIndex++);
                }

            }
            else if (layout == ReportLayout.TwoItemsInEachRow)
            {
                int newItemIndex = 0;
                int newIndex = 0;
                int zonesCount = visibleTabZones.Count > 2 ? 2 : visibleTabZones.Count;

                foreach (BaseWebPart webPart in webParts)
                {
                    webPart.IsFullWidth = false;

                    PageWebPartManager.MoveWebPart(webPart, visibleTabZones[newIndex], newItemIndex);

                    newIndex = (newIndex + 1) % zonesCount;
                    if (newIndex == 0)
                    {
                        newItemIndex++;
                    }
                }
            }
        }

        public void SetDirty()
        {
            PageWebPartManager.SetDirty();
        }

        public AJAXWebPartManager PageWebPartManager
        {
            get { return WebPartManager1; }
        }

        /// <summary>
        /// Runs in OnInit. Each queued ID is resolved by the reports presenter into a project web
        /// part element, added to the active tab, and the report's last-modified time is updated.
        /// Arranging the parts and clearing the queue happen later, in Page_Load.
        /// </summary>
        private void AddWebPartsAtChartToTab()
        {
            if (DashboardPresenter.WebPartsAtChart != null)
            {
                IList<WebPartElement> webPartElements = DashboardPresenter.WebPartsAtChart.Select(webPartID => Presenter.GetReportsPresenter().GetProjectWebPart(webPartID)).ToList();

                AddWebPartsToTab(webPartElements);
                
                DashboardPresenter.UpdateReportLastModified();
            }
        }

        /// <summary>
        /// Each element is deep-cloned. The clone and the source both receive a new GUID with its
        /// hyphens replaced by underscores, and the clone is added to the active tab's model. A
        /// live part is then created at the top of the tab's first zone, so each later part ends up
        /// above the earlier ones. An exception for one element is logged and the loop goes on. The
        /// tab is saved once, after all elements.
        /// </summary>
        private void AddWebPartsToTab(IEnumerable<WebPartElement> webPartElements)
        {
            Tab activeTab = DashboardPresenter.ActiveTab;
            foreach (var element in webPartElements)
            {
                try
                {
                    WebPartElement newElement = element.DeepClone();
                    newElement.ID = element.ID = Guid.NewGuid().ToString().Replace('-', '_'); ;
                    activeTab.WebParts.Add(newElement);
                    if (string.IsNullOrEmpty(element.Control))
                    {
                        PALHelper pALHelper = new PALHelper();
                        element.Control = pALHelper.GetDefaultControl(element.ItemTypeID);                        
                    }
                    BasePALItem newItem = new BasePALItem()
                    {
                        Title = element.Name,
                        ItemTypeID = (ItemTypeID)element.ItemTypeID,
                        ControlPath = element.Control,
                        WebPartID = element.ID,
                        ViewType = (ViewType)element.ViewTypeID,
                        IsColorView = true
                    };
                    WebPartManager1.AddWebPart(newItem, ActiveTabZones[0], 0);
                }
                catch(Exception ex)
                {
                    _logger.Error(ex);
                }
            }

            Presenter.SaveTab(activeTab);
        }

        /// <summary>
        /// Names longer than 20 characters are cut to their first 19 characters plus "..." and the
        /// full name goes into the tooltip; a name of exactly 20 is shown whole. PALReport is a
        /// format string with one placeholder.
        /// </summary>
        private void SetReportName()
        {
            if (Presenter.Name.Length > 20)
            {
                string reportName = Presenter.Name.Substring(0, 19) + "...";
                lblReportName.Text = string.Format(Translate("PALReport"), HttpUtility.HtmlEncode(reportName));
                lblReportName.ToolTip = string.Format(Translate("PALReport"), Presenter.Name);
            }
            else
            {
                lblReportName.Text = string.Format(Translate("PALReport"), HttpUtility.HtmlEncode(Presenter.Name));
            }
        }

        /// <summary>
        /// Always shows the active tab's row. For system tabs nothing more is done. A user tab with
        /// no parts gets the add-views prompt; otherwise its empty zones are hidden.
        /// </summary>
        private void SetEmptyTabsAndZones()
        {
            DisplayActiveTabHolder();

            if (ActiveTabIndex < Presenter.GetDashboardPresenter().NumOfConstTabs)
            {
                return;
            }

            int webPartsInTabCounter = ActiveTabZones.Sum(zone => zone.WebParts.Count);

            if (webPartsInTabCounter == 0)
            {
                AddImageAddWebPartToEmptyTab();
            }
            else
            {
                HideEmptyZones();
            }
        }

        /// <summary>
        /// User tabs are matched by the TabID attribute with the active tab ID, and system tabs by
        /// TabIndex with the active index. Examples: "TabID_42", or "TabIndex_1" for Configuration.
        /// Every row is hidden first and only the match is shown.
        /// </summary>
        private void DisplayActiveTabHolder()
        {
            string variable = "TabID";
            string targetId = string.Format("{0}_{1}", variable, DashboardPresenter.ActiveTabId);
            if (IsSystemTabSelected)
            {
                variable = "TabIndex";
                targetId = string.Format("{0}_{1}", variable, ActiveTabIndex);
            }

            foreach (TableRow currRow in TabsHolder.Rows)
            {
                currRow.Style.Add("display", "none");
                if (currRow.Attributes[variable] == targetId)
                {
                    currRow.Style.Add("display", "");
                }
            }
        }

        /// <summary>
        /// Uses the same row matching as DisplayActiveTabHolder. Clearing the cell removes the
        /// scroll wrapper and the zone table before the prompt is inserted. Editors get a clickable
        /// box that calls AddViewsToTab() on the client; others get a bordered box with the
        /// no-permission text. All text comes from page-local resources.
        /// </summary>
        private void AddImageAddWebPartToEmptyTab()
        {
            string variable = "TabID";
            string targetId = string.Format("{0}_{1}", variable, DashboardPresenter.ActiveTabId);
            if (IsSystemTabSelected)
            {
                variable = "TabIndex";
                targetId = string.Format("{0}_{1}", variable, ActiveTabIndex);
            }

            TableRow targetRow = null;
            foreach (TableRow currRow in TabsHolder.Rows)
            {
                if (currRow.Attributes[variable] == targetId)
                {
                    targetRow = currRow;
                    break;
                }
            }
            if (targetRow != null)
            {
                TableCell cell = targetRow.Cells[0];
                cell.Controls.Clear();
                if (Presenter.GetDashboardPresenter().Permissions.IsAllowEdit)
                {
                    Label label1 = new Label()
                    {
                        Text = string.Format(
                        "<table width='90%' height='90%'><tr><td align='center'>"
                        + @"<div onclick='AddViewsToTab();' style='margin-top:50px; width: 240px;height: 240px; cursor:pointer;'>" +
                        "<img src='{1}'  title='{0}' style=' clear:both; float:left; padding-left:70px; padding-top: 65px;'>" +
                        "<span style='clear:both; float:left; padding-left:75px; padding-top:20px; font-size:15px; color:#332B66'>{2}</span></div></td></tr></table>",
                         GetLocalResourceObject("AddViewsToTab"),
                         GetLocalResourceObject("ClickToAddTrendViewImage"),
                         GetLocalResourceObject("ClickToAddView"))
                    };
                    cell.Controls.Add(label1);
                }
                else
                {
                    Label label1 = new Label()
                    {
                        Text = string.Format(
                        "<table width='90%' height='90%'><tr><td align='center'>"
                        + @"<div style='margin-top:50px; border-color: #002B66;border-width: 1px;border-style: solid;width: 240px;height: 240px;'>" +
                        "<span style='clear:both; float:left; padding-left:40px; padding-top:65px; font-size:15px; color:#332B66'>{2}</span>" +
                        "<img src='{1}'  title='{0}' style=' clear:both; float:left; padding-left:70px; padding-top: 20px;'></div></td></tr></table>",
                         GetLocalResourceObject("noPermissions"),
                         GetLocalResourceObject("ClickToAddTrendViewImage"),
                         GetLocalResourceObject("noPermissions"))
                    };
                    cell.Controls.Add(label1);
                }
            }
        }

        /// <summary>
        /// A zone's parent container is hidden when the zone has no parts, except in edit mode,
        /// where every zone stays on the page.
        /// </summary>
        private void HideEmptyZones()
        {
            foreach (WebPartZone zone in ActiveTabZones)
            {
                zone.Parent.Visible = zone.WebParts.Count > 0 || IsEditMode;
            }
        }

        /// <summary>
        /// Drops the loaded report data and registers the groups again. Called from Page_Load when
        /// the client requests a refresh.
        /// </summary>
        private void ReloadReport()
        {
            Presenter.GetDataSetsPresenter().ClearReportData();
            Presenter.GetDataSetsPresenter().RegisterGroupsInReportItems();
        }

        /// <summary>
        /// True only for requests where Page_Load handled a hidDoRefresh request.
        /// </summary>
        public bool IsRefreshingPostBack { get; private set; }

        public RadTabStrip TabStrip
        {
            get { return RadTabStrip1; }
        }

        public UpdatePanel UpdatePanelToolBar
        {
            get { return panelPALToolBar; }
        }

        /// <summary>
        /// Rebuilds the header of the active-tabs table. Its close button hides the options on the
        /// client and returns false, so no postback happens.
        /// </summary>
        private void AddActiveTabsHeader()
        {
            tabsList.Rows.Clear();
            TableCell cell;

            TableRow headerRow = new TableRow();
            headerRow.Style.Add("background-color", "#ffffff");
            cell = new TableCell();
            Label lbl = new Label();
            cell.Controls.Add(lbl);
            headerRow.Cells.Add(cell);
            cell = new TableCell();
            cell.HorizontalAlign = HorizontalAlign.Right;
            ImageButton imgClose = new ImageButton();
            imgClose.ImageUrl = "~/images/icn_close.gif";
            imgClose.OnClientClick = "HideActiveTabOptions();return false;";
            cell.Controls.Add(imgClose);
            headerRow.Cells.Add(cell);
            tabsList.Rows.Add(headerRow);
        }

        /// <summary>
        /// Adds one dropdown entry per tab, with the tab's strip index as its argument. PostBack is
        /// false, so the selection is handled on the client.
        /// </summary>
        private void AddTabToActiveTabs(Tab tab)
        {
            RadToolBarButton tabButton = new RadToolBarButton(HttpUtility.HtmlEncode(tab.Name));
            tabButton.CommandName = "changeTabIndex";
            tabButton.CommandArgument = tab.Index.ToString();
            tabButton.PostBack = false;

            ActiveTabsDropDown.Buttons.Add(tabButton);
        }

        /// <summary>
        /// Reads the tabID attribute of the clicked image and passes it on; Convert.ToInt32 yields
        /// 0 when the attribute is missing.
        /// </summary>
        protected void tablink_Click(object sender, ImageClickEventArgs e)
        {
            ImageButton img = sender as ImageButton;
            if (img != null)
            {
                int tabind = Convert.ToInt32(img.Attributes["tabID"]);
                ChangeActiveTab(tabind);
            }
        }

        /// <summary>
        /// Clears the strip, then adds the two system titles, the design title when applicable, one
        /// title per tab from VisibleTabs (which renumbers them) and the add-tab placeholder.
        /// panelPal is updated so a partial postback renders the new strip.
        /// </summary>
        public void ReloadTabsTitles()
        {
            TabStrip.Tabs.Clear();

            LoadTabTitle(Translate(ConstTabs.Overview.ToString()), ((int)ConstTabs.Overview).ToString());
            LoadTabTitle(Translate(ConstTabs.Configuration.ToString()), ((int)ConstTabs.Configuration).ToString());

            if (IsFromDLT)
            {
                LoadTabTitle(Translate(ConstTabs.DesignLoadTest.ToString()), DLTTabIndex.ToString());
            }

            foreach (Tab tab in VisibleTabs)
            {
                LoadTabTitle(HttpUtility.HtmlEncode(tab.Name), tab.Index.ToString());
            }

            LoadAddNewTabTitle();
            panelPal.Update();
        }

        /// <summary>
        /// Indices 0 and 1 are always system tabs. Index 2 counts as a system tab only when the
        /// design tab was loaded.
        /// </summary>
        private bool IsSystemTabSelected
        {
            get
            {
                int activeTab = ActiveTabIndex;
                return (activeTab == (int)ConstTabs.Overview || activeTab == (int)ConstTabs.Configuration || (IsFromDLT && activeTab == DLTTabIndex));
            }
        }

        /// <summary>
        /// Only writes entry and exit traces. The tick is still a postback, so the rest of the page
        /// lifecycle runs.
        /// </summary>
        protected void tmrAutoRefresh_Tick(object sender, EventArgs e)
        {
            _logger.Entry("tmrAutoRefresh_Tick");
           _logger.Exit("tmrAutoRefresh_Tick");
        }

        /// <summary>
        /// Every zone of the active tab must hold at least one part, and none of them may be full
        /// screen, for the two-column layout. The cells holding zones "&lt;tabId&gt;_0_A_Zone" and
        /// "&lt;tabId&gt;_0_C_Zone" then get 50% width each; otherwise their widths are cleared.
        /// Example: zone A with two parts and zone C with one gives 50/50; an empty zone C clears
        /// both widths.
        /// </summary>
        private void UpdateLayoutWidth()
        {
            bool isTwoZones = true;

            // If there are no webparts or there is a webpart with IsFullScreen status,
            // then the zone-layout will be one column instead of two.
            foreach (WebPartZone zone in ActiveTabZones)
            {
                bool hasFullScreen = false;
                foreach (BaseWebPart webPart in zone.WebParts)
                {
                    if (webPart.IsFullScreen)
                    {
                        hasFullScreen = true;
                    }
                }

                isTwoZones = isTwoZones && zone.WebParts.Count > 0 && !hasFullScreen;
            }

            Tab activeTab = DashboardPresenter.ActiveTab;
            if (activeTab != null)
            {
                string leftZoneID = string.Format("{0}_0_A_Zone", activeTab.ID);
                string rightZoneId = string.Format("{0}_0_C_Zone", activeTab.ID);

                Control mainTab = TabsHolder.FindControl("TabID_" + activeTab.ID);
                if (mainTab != null)
                {
                    TableCell leftZone = mainTab.FindControl(leftZoneID).Parent as TableCell;
                    TableCell rightZone = mainTab.FindControl(rightZoneId).Parent as TableCell;
                    if (leftZone != null && rightZone != null)
                    {
                        if (isTwoZones)
                        {
                            leftZone.Style["Width"] = "50%";
                            rightZone.Style["Width"] = "50%";
                        }
                        else
                        {
                            leftZone.Style["Width"] = "";
                            rightZone.Style["Width"] = "";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Static page method called by client script, so it has no page instance and finds the
        /// presenter by report ID. The result is [pending, finished]. Both entries stay -1 when no
        /// presenter exists for that ID.
        /// </summary>
        [WebMethod]
        public static int[] CheckNumberOfPublishingRunsChanged(int reportID)
        {
            int[] retVal = new int[2];
            retVal[0] = -1;
            retVal[1] = -1;
            var presenter = PresenterManager.GetPresenter(reportID);
            if (presenter != null)
            {
                presenter.GetDataSetsPresenter().GetCountOfPublishedStateReportItems(out retVal[0], out retVal[1]);
            }
            
            return retVal;
        }

        public override bool IsGlobalPersonaliztion
        {
            get { return true; }
        }

        protected override bool IsGlobalAspect
        {
            get { return true; }
        }

        /// <summary>
        /// Formats the buffering resource with the minutes left until the next online update.
        /// </summary>
        protected string GetOnlineItemToolbarText()
        {
            return string.Format(Translate("BufferingOnlineDataMinutesLeft"),
                Presenter.GetDataSetsPresenter().GetMinutesLeftToOnlineUpdate());
        }

        /// <summary>
        /// Runs on the first request only. Index 0 is a starting value that SetTabStripStatus
        /// overwrites in PreRender. The strip scrolls one tab at a time, and tab selection first
        /// goes through the client handler.
        /// </summary>
        private void SetTabStrip()
        {
            RadTabStrip1.SelectedIndex = 0;
            RadTabStrip1.OnClientTabSelecting = "OnClientTabSelecting";
            RadTabStrip1.ScrollButtonsPosition = TabStripScrollButtonsPosition.Middle;
            RadTabStrip1.PerTabScrolling = true;
            RadTabStrip1.ScrollChildren = true;
        }

        /// <summary>
        /// Resolved through the tabStrip user control on every access.
        /// </summary>
        private RadTabStrip RadTabStrip1
        {
            get
            {
                return tabStrip.CurrTabStrip;
            }
        }
    }

}
