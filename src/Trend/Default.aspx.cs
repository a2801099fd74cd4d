/*
 * Serves the trending report page: it builds a tab strip and one table row per tab, fills each
 * tab's web part zones from the report held in ReportObject, and handles tab and view actions
 * posted back from the page. OnInit sets the per-report settings key, hooks the web part manager
 * events and builds the tab rows and zones, so these controls exist before view state and postback
 * events are processed. Page_Load adds views queued in WebPartsAtChart, and OnPreRender then
 * rebuilds the tab titles, toolbar state and startup script after all handlers have run. The set
 * and order of tabs shown in the strip is a comma-separated list of tab IDs kept in user settings
 * under AspectKey; VisibleTabsArray reads it, and the delete, move, select and validate paths
 * rewrite it. The selected tab travels in the hidden field HidSelectedTabIndex as a tab Index,
 * where 0 is the overview tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Serialization;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Trending.Presentation.Layout;
using IXVEVO.PC.Trending.Business.WebPartManagement;
using IXVEVO.PC.LT.Model.DataProcessor;
using IXVEVO.PC.Web.UI.UserSite.Trend.WebParts;
using IXVEVO.PC.Trending.Business.TabManagment;
using Telerik.Web.UI;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using IXVEVO.PC.Web.UI.WebControls;
using System.Web.Script.Serialization;
using System.Linq;
using System.Collections.ObjectModel;
using System.Web.Services;
using IXVEVO.PC.Trending.Business.Common;
using IXVEVO.PC.Trending.Business.AnalyzedRunManagement;
using IXVEVO.PC.Trending.Business.ProjectManagment;
using IXVEVO.PC.Trending.Business.ReportManagement;
using IXVEVO.PC.Web.UI.UserSite.UserControls;
using IXVEVO.PC.Trending.Presentation;
using System.Web.UI.HtmlControls;

namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class Default : TrendingPersistBase
    {
        #region ctor

        /// <summary>
        /// Row ID of the properties pane; it also forms its scroll div ID 'ScrollDiv_TabID_0',
        /// while ordinary tab rows use 'TabID_' plus the tab Index.
        /// </summary>
        private const string PROPERTIES_TAB_ID = "TabID_0";
        /// <summary>
        /// Upper bound on how many tab IDs the visible-tab list holds when this page fills, tops up
        /// or reorders it; a list read back from settings is used as stored, without trimming.
        /// </summary>
        private const int NUM_OF_VISIBLE_TABS = 6;
        /// <summary>
        /// Local resource key for the tooltip on the add-views image, written on the first request.
        /// </summary>
        private const string NO_ADD_WEBPART_TOOLTIP = "AddViewToTabErrorTooltip";
        /// <summary>
        /// Local resource key for the tooltip on the add-tab item when the report already has 20 or
        /// more tabs (see SetTabStatus).
        /// </summary>
        private const string MAX_TABS_IN_REPORT = "LimitedNumOfTabsError";
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(Default));
        /// <summary>
        /// Prefix of the user-settings key for visible tab IDs; OnInit appends the report ID so
        /// each report keeps its own list, e.g. report 42 uses 'vt_42'.
        /// </summary>
        public static string VISIBLE_TABS_USER_SETTINGS_KEY_PREFIX = "vt_";
        #endregion

        #region Private Properties

        /// <summary>
        /// Settings key for this report's visible-tab list. OnInit sets it before any
        /// VisibleTabsArray read. When ReportObject is null, OnInit returns first and the key is
        /// never set.
        /// </summary>
        private string AspectKey;
        /// <summary>
        /// Built on the first read of VisibleTabs and kept for the rest of the request.
        /// </summary>
        private IList<Tab> _visibleTabs;
        /// <summary>
        /// Set by the refresh button and by the toolbar Refresh command; readable through
        /// IsRefreshingPostBack.
        /// </summary>
        private bool _isRefreshingPostBack = false;
        /// <summary>
        /// Caches ActiveTab on first read; later changes to ActiveTabIndex in the same request do
        /// not update it.
        /// </summary>
        private Tab _activeTab;
        /// <summary>
        /// Filled from ReportObject.ID by EntityID on first read; 0 means not yet read.
        /// </summary>
        private int _entityID;

        #endregion

        #region Override functions
        /// <summary>
        /// Runs the setup that has to precede view state and postback events, in this order:
        /// settings key, manager event hooks, strip settings, visible flags, tab menu, then tab
        /// rows and zones. Without a report it only logs and returns, so no zones or handlers exist
        /// for the request.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (ReportObject == null)
            {
                _logger.Error("Trend Report Object is null");
                return;
            }            
            // Must be set before VisibleTabsArray is read, because the settings lookup uses this
            // key.
            AspectKey = VISIBLE_TABS_USER_SETTINGS_KEY_PREFIX + ReportObject.ID;
            
            // Event subscriptions are not kept between requests, so the handlers are attached
            // again on every request.
            WebPartManager1.WebPartDeleting += WebPartManager1_WebPartDeleting;
            WebPartManager1.WebPartDeleted += WebPartManager1_WebPartDeleted;
            WebPartManager1.WebPartMoved += WebPartManager_WebPartMoved;
            WebPartManager1.WebPartAdded += WebPartManager_WebPartAdded;

            if (!this.IsPostBack)
            {
                // On the first request the selected tab comes from the 'tab' query value, e.g.
                // ?tab=3 selects the tab whose Index is 3, and a missing value selects the
                // overview. A non-numeric value throws from Convert.ToInt32. On postbacks the
                // hidden field keeps the value.
                this.ActiveTabIndex = !String.IsNullOrEmpty(Request.QueryString["tab"]) ? Convert.ToInt32(Request.QueryString["tab"]) : 0;
                // Puts the report ID into a hidden field on the page.
                hidReportID.Value = ReportObject.ID.ToString();
                this.SetTabStrip();
            }            

            // Sets each Tab.IsVisible from the stored list; LoadTabs later uses this flag to
            // decide between a visible row and the hidden placeholder.
            this.SetVisibleTabs();

            if (!IsPostBack)
            { 
                // On the first request, drops stored IDs whose tabs are gone and tops the list up
                // with report tabs. This runs after SetVisibleTabs, so a tab appended here keeps
                // IsVisible false for this request.
                ValidateTabsInQueueExistInReport();        
            }

            // Adds one dropdown button per report tab, in report order. Each button's
            // CommandArgument is the tab Index, and PostBack is false, so choosing a tab does not
            // post back through the toolbar.
            this.DisplayTabsMenu();
            
            // The properties row is added before the tab rows, so it is the first row of
            // TabsHolder.
            this.AddPages();
        }

        /// <summary>
        /// Registers scripts, skins and styles, adds any views queued for the active tab, and
        /// clears the new and migrated flags on the report.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "jquery.js", ResolveUrl("~/Lib/jQuery/jQuery.min.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "TrendGeneral.js", ResolveUrl("~/Trend/TrendGeneral.js"));

            PageHeaderManager.RegisterJavascriptInclude(this, "Default.aspx.js", ResolveUrl("~/Trend/Default.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "WebPartMenuControl.js", ResolveUrl("~/Trend/WebPartMenuControl.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "CheckPublishingHelper.js", ResolveUrl("~/Common/CheckPublishingHelper.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "WindowOperations.js", ResolveUrl("~/JS/WindowOperations.js"));

            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar), Skins.VistaBlue);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar), Skins.Web20); 
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTabStrip), Skins.VistaBlue);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid), Skins.VistaBlue);            
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadWindow), Skins.VistaBlue);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox), Skins.VistaBlue);

            PageHeaderManager.RegisterStylesheetLink(this, "TrendStyles.css", ResolveUrl("~/Trend/TrendStyles.css"), true);
            PageHeaderManager.RegisterStylesheetLink(this, "styles.css", ResolveUrl("~/PCWeb/styles.css"), true);

            CurrentMaster.Body.Style.Add("Scroll", "no");
           
            // Queued views are added here, after OnInit has built the zones, because SaveWebPart
            // puts them into the active tab's existing zones.
            AddWebPartsToTab();
           
            if (!IsPostBack)
            {
                // A fresh load of the page clears any mapping selection left in session.
                Session.Remove("SelectedMappingId");
            }

            // Clearing IsNewReport here means LoadNonPersonalizedWebPartsToTab seeds web parts
            // only during this request's OnInit. OnPreRender may set the flag again on a first
            // load, for the next request.
            ReportObject.IsNewReport = false;
            // A migrated report is marked as past migration both on the object and in the store,
            // so later requests stop seeding its parts from the definitions.
            if (ReportObject.IsMigratedReport)
            {
                ReportObject.IsMigratedReport = false;
                ReportsManager.SetReportPassMigration(ReportObject.ID);
            }
            HelpTopic = Resources.HELP_SECTION_TRENDING_REPORT;
            EnableSessionKeepAlive();
        }

       

        /// <summary>
        /// Runs after all postback events, so tab titles, toolbar and zone widths reflect any tab
        /// change, move or delete done in the handlers. AddTabsTitles has to run before
        /// SetTabStatus and SetToolBarStatus, because those read the strip's last item and selected
        /// item, which it creates.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            UpdateLayoutWidth();
            SetEditMode();            
            AddTabsTitles();
            SetTabStatus();
            SetToolBarStatus();            
            AddImageAddWebPartToEmptyTab();
            // The report name is HTML-encoded before it goes into the localized format string.
            lblReportName.Text = string.Format(GetLocalResourceObject("TrendReport").ToString(), HttpUtility.HtmlEncode(ReportObject.Name));
            HidTabsCount.Value = ReportObject.Tabs.Count.ToString();
           
            StringBuilder sb = new StringBuilder();
            if (!IsPostBack)
            {
                // Counts publishing runs not in an error state, and only on the first load. For
                // example, three runs with one in error give SetNumberOfPublishingRuns(2).
                int numberOfPublishingRuns = 0;
                foreach (PublishingRun publishingRun in ReportObject.PublishingRuns)
                {
                    if (!publishingRun.IsErrorState)
                    {
                        ++numberOfPublishingRuns;
                    }
                }
                sb.Append(string.Format("SetNumberOfPublishingRuns({0});", numberOfPublishingRuns));
            }

            // Emits a client array that maps strip position to tab Index. Slot 0 is the overview
            // tab, and slots 1 and up follow ReportObject.Tabs order, e.g. tabs with Index 2 and 5
            // give tabsIndexs[1]='2' and tabsIndexs[2]='5'.
            sb.Append("var tabsIndexs = new Array();");
            sb.Append("tabsIndexs[0]='0';");
            int index = 1;
            foreach (var tab in ReportObject.Tabs)
            {   
                sb.Append(string.Format("tabsIndexs[{0}]='{1}';", index++, tab.Index));
            }
            if (!IsPostBack)
            {
                OpenAddData(sb);
            }

            // A new GUID key makes each registration unique, so it is never dropped as a
            // duplicate. The collected script runs in the ASP.NET AJAX application load event and
            // is followed by documentLoaded().
            Page.ClientScript.RegisterStartupScript(GetType(), Guid.NewGuid().ToString(), string.Format("Sys.Application.add_load(function() {{ {0}; documentLoaded(); }});", sb.ToString().Trim()), true);
            if (!IsPostBack)
            {
                // On a first load where the manager holds no parts but some tab defines parts,
                // IsNewReport is set so the next request's OnInit seeds the zones from the
                // definitions.
                ReportObject.IsNewReport = IsNeedToReloadWebParts();
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Appends a call that opens the choose-results window only when the report has no trended
        /// runs and no publishing runs, the user may edit it, and operational data processors
        /// exist. Otherwise sb is left unchanged.
        /// </summary>
        void OpenAddData(StringBuilder sb)
        {
            if (ReportObject.NumberOfTrendedRuns == 0 && ReportObject.PublishingRuns.Count == 0 && ReportObject.IsAuthorizedEditReport && ProjectsManager.HasOperationalDataProcessors())
            {
                sb.Append(
                    string.Format("openChooseResultsWindowFirstLoad({0});",
                        ReportObject.ID));
            }
        }

        /// <summary>
        /// Configures the trailing add-tab item that AddTabsTitles creates. Without edit rights it
        /// is disabled with the not-authorized tooltip. With 20 or more tabs (Count &gt; 19) it is
        /// disabled with the limit message.
        /// </summary>
        void SetTabStatus()
        {
            // The add tab is always the strip's last item, so this depends on AddTabsTitles having
            // run earlier in the same render.
            var addTab = RadTabStrip1.Tabs[RadTabStrip1.Tabs.Count - 1];
            addTab.ImageUrl = ConstImages.HpxPlus;
            if (!ReportObject.IsAuthorizedEditReport)
            {
                addTab.ToolTip = NotAuthorizedError;
                addTab.Enabled = false;
                return;
            }
            if (ReportObject.Tabs.Count > 19)
            {
                addTab.ToolTip = GetLocalResourceObject(MAX_TABS_IN_REPORT).ToString();
                addTab.Enabled = false;
            }
            else
            {
                addTab.ToolTip = GetLocalResourceObject("AddNewTab").ToString();
            }
        }

        /// <summary>
        /// Sets toolbar icons and tooltips and disables the threshold and mapping buttons for users
        /// without edit rights. It also enables the tab move buttons from the active tab's position
        /// in the visible list, then refreshes the edit-layout dropdown.
        /// </summary>
        void SetToolBarStatus()
        {
            this.SetImage(toolbar.Items[(int)ReportToolbarButton.Back], "~/Images/OneVoice/ictb_back_16.png");
            this.SetImage(toolbar.Items[10], "~/Images/SVG/Default/default_automatic-rule.svg");
            this.SetImage(toolbar.Items[(int)ReportToolbarButton.ActiveTab], "~/Images/SVG/Default/default_select-active-tabs.svg");
            this.SetImage(toolbar.Items[(int)ReportToolbarButton.ExportToPDF], "~/Images/SVG/Default/default_export-pdf.svg");
            this.SetImage(toolbar.Items[(int)ReportToolbarButton.Refresh], "~/Images/SVG/Default/default_refresh.svg");

            this.SetImage(toolbar.Items[(int)ReportToolbarButton.Help], "~/Images/SVG/Default/default_help.svg");
            this.SetImage(ThresholdToolBarButton, ConstImages.Threshold);
            ThresholdToolBarButton.ToolTip = Translate("SetThresholds");
            this.SetImage(MappingToolBarButton, ConstImages.CustomMeasurements);
            MappingToolBarButton.ToolTip = Translate("CustomMeasurementMapping");

            if (!ReportObject.IsAuthorizedEditReport)
            {
                ThresholdToolBarButton.ToolTip = NotAuthorizedError;
                ThresholdToolBarButton.Enabled = false;
                MappingToolBarButton.ToolTip = NotAuthorizedError;
                MappingToolBarButton.Enabled = false;
            }

            if (!IsPostBack)
            {
                imgAddWebParts.Attributes["disabled"] = "disabled";
                imgAddWebParts.Attributes["title"] = GetLocalResourceObject(NO_ADD_WEBPART_TOOLTIP).ToString();
                imgAddWebParts.ImageUrl = ConstImages.HpxPlus;
            } 

            // Snapshot of the stored visible order, used to decide which move buttons apply.
            string[] tabIds = VisibleTabsArray.ToArray();
            Tab t = ActiveTab;
            if(t != null)
            {
               imgBtnDeleteTab.ImageUrl = ConstImages.Delete;
               imgBtnEditTab.ImageUrl = ConstImages.EditName;
               imgAddWebParts.ImageUrl = ConstImages.HpxPlus;
               string selectedTabId = t.ID.ToString();

               // Both move buttons start disabled, and each is enabled only if the tab is not
               // already at that end. For example, with list 7,3,9 and active tab 3 both are
               // enabled; with active tab 7 only right is enabled; with a single listed tab
               // neither is.
               imgBtnMoveLeft.ImageUrl = ConstImages.MoveLeftDisabled;
               imgBtnMoveRight.ImageUrl = ConstImages.MoveRightDisabled;
               imgBtnMoveLeft.Enabled = false;
               imgBtnMoveRight.Enabled = false;

               if (tabIds.Length > 1)
               {
                   if (selectedTabId != tabIds[0])
                   {
                       imgBtnMoveLeft.ImageUrl = ConstImages.MoveLeft;
                       imgBtnMoveLeft.Enabled = true;
                   }
                   if(selectedTabId != tabIds[tabIds.Length - 1])
                   {
                       imgBtnMoveRight.ImageUrl = ConstImages.MoveRight;
                       imgBtnMoveRight.Enabled = true;
                   }
               }
               // Only a tab with a positive Index gets the custom strip label.
               if (t.Index > 0)
               {
                   SetActiveTabText(t);
               }
            }
            
            SetEditPageMode();
        }

        /// <summary>
        /// Replaces the selected strip item's text with HTML. Users without edit rights get the
        /// encoded name only. Editors get the name plus an expand icon whose click calls
        /// ShowTabActions with the tab Index.
        /// </summary>
        void SetActiveTabText(Tab activeTab)
        {
            string result;
            if (!ReportObject.IsAuthorizedEditReport)
            {
                result = string.Format("<span >{0}</span>", HttpUtility.HtmlEncode(activeTab.Name));
            }
            else
            {
                string onClickFunc = string.Format("onclick=\"ShowTabActions(event, '{0}')\"", activeTab.Index);
                result = string.Format("<span >{0}</span><span ><img src='../Images/ictb_expand_16.png' border='0' style='vertical-align:bottom' {1}></span>", HttpUtility.HtmlEncode(activeTab.Name), onClickFunc);
            }
            RadTabStrip1.SelectedTab.Text = result;
        }

        /// <summary>
        /// Consumes the queue of view template IDs in WebPartsAtChart. Each ID is loaded as a
        /// project web part and saved into the active tab's least-filled zone. The queue is then
        /// cleared so a later postback does not add the same views again, the tab is auto-arranged
        /// and the report is reloaded.
        /// </summary>
        void AddWebPartsToTab()
        {          
            if(IsNeedToAddWebPartToTab)
            {
                foreach (string webPartTemplateID in WebPartsAtChart)
                {
                    SaveWebPart(WebPartsManager.GetProjectWebPart(webPartTemplateID));
                    ReportObject.UpdateLastModified(CurrentUserName);
                }
                ClearWebPartsAtChart();
                // Arranges by the total number of parts after the additions; one to four parts get
                // a fixed layout, and other counts keep their positions.
                AutoArrangeViewsInTab(ActiveTabZones);
                // Replaces ReportObject with the stored copy, so later steps see the tabs just
                // saved through TabsManager.
                ReloadReport();
            }
        }

        /// <summary>
        /// Rebuilds the strip from scratch on every render: the overview tab (Index 0), one item
        /// per visible tab in stored order, then the add tab (Index -1). Each item carries its tab
        /// Index in an 'Index' attribute, and the item matching ActiveTabIndex is selected.
        /// </summary>
        void AddTabsTitles()
        {
            int tabIndex = ActiveTabIndex;
            RadTabStrip1.Tabs.Clear();           
            if (ReportObject.IsAuthorizedEditReport)
            {
                // Only editors get the client context menu handler.
                RadTabStrip1.OnClientContextMenu = "onContextMenu";
            }
            RadTab systemTab = new RadTab();           
            systemTab.Text = GetLocalResourceObject("TrendOverview").ToString();           
            systemTab.Attributes["Index"] = "0";
            RadTabStrip1.Tabs.Add(systemTab);
            if (tabIndex == 0)
            {
                systemTab.Selected = true;
            }
            
          
            if (ReportObject.Tabs != null)
            {
                // VisibleTabs holds null for a stored ID that is no longer in the report; such
                // entries are skipped.
                foreach (Tab t in VisibleTabs)
                {
                    if (t != null)
                    {
                        RadTab rt = new RadTab();
                        rt.Attributes["Index"] = t.Index.ToString();
                        rt.Text = HttpUtility.HtmlEncode(t.Name);
                        RadTabStrip1.Tabs.Add(rt);
                        if (tabIndex == t.Index)
                        {
                            rt.Selected = true;
                        }
                    }
                }
            }

            var addTabRadTab = new RadTab();
            // The add tab has blank text; SetTabStatus later gives it its plus icon and tooltip.
            addTabRadTab.Text = "&nbsp;";            
            addTabRadTab.Attributes["Index"] = "-1";
            RadTabStrip1.Tabs.Add(addTabRadTab);            
        }

        void AddPages()
        {
            LoadPropertiesTab();
            LoadTabs();
        }

        /// <summary>
        /// Adds the hidden properties row, with PropertiesControl.ascx wrapped in a scroll div 92
        /// pixels shorter than the client height and as wide as the client. For example, a 700 by
        /// 1200 client gives a div 608 pixels high and 1200 wide.
        /// </summary>
        void LoadPropertiesTab()
        {
            var tabsHolderTableRow = new TableRow();
            //render hidden by default and set the display property only when the user activate the tab
            tabsHolderTableRow.Style.Add("display", "none");
            tabsHolderTableRow.ID = PROPERTIES_TAB_ID;
            var tabsHolderTableCell = new TableCell();
            tabsHolderTableCell.VerticalAlign = VerticalAlign.Top;
            tabsHolderTableCell.Height = Unit.Percentage(100);
            // The control is loaded in OnInit on every request, so the control tree is the same on
            // each postback and its state can be restored.
            var propertiesControl = (Page.LoadControl("PropertiesControl.ascx"));
            propertiesControl.ID = "PropertiesTab";
            // This opening literal and the closing one below render as a single div around the
            // properties control.
            var literalControl = new LiteralControl(String.Format("<div id='ScrollDiv_{2}' border=1 style='height:{0}px;width:{1}px;overflow:auto;' onscroll='HideAllMenus();'>", ReportObject.ClientHeight - 92, ReportObject.ClientWidth, PROPERTIES_TAB_ID));
            tabsHolderTableCell.Controls.Add(literalControl);
            tabsHolderTableCell.Controls.Add(propertiesControl);
            var endDivLiteralControl = new LiteralControl("</div>");           
            tabsHolderTableCell.Controls.Add(endDivLiteralControl);
            tabsHolderTableRow.Cells.Add(tabsHolderTableCell);
            TabsHolder.Rows.Add(tabsHolderTableRow);            
        }        

        /// <summary>
        /// Seeds a tab's zones from its stored definitions only for a new report, or on the first
        /// request of a migrated one; otherwise the manager's personalization supplies the parts.
        /// Elements are dealt round-robin and each is appended at the end of its zone, e.g. five
        /// parts over two zones go to zones 0,1,0,1,0. The tab is then auto-arranged.
        /// </summary>
        private void LoadNonPersonalizedWebPartsToTab(Tab t, IList<WebPartZone> zones)
        {           
            if (ReportObject.IsNewReport || (!IsPostBack && ReportObject.IsMigratedReport))
            {
                if (t.WebParts != null && t.WebParts.Count > 0 && zones != null && zones.Count > 0)
                {
                    int i = 0;
                    foreach (WebPartElement webPartElement in t.WebParts)
                    {
                        BaseWebPart webPart = AddNewWebPart(webPartElement);
                        int zoneIndex = i++ % zones.Count;
                        int zooneWebPartsCount = zones[zoneIndex].WebParts.Count;
                        WebPartManager1.AddWebPart(webPart, zones[zoneIndex], zooneWebPartsCount);
                        WebPartManager1.SetDirty();
                    }
                    AutoArrangeViewsInTab(zones);
                }                
            }
        }

        /// <summary>
        /// True only when the manager holds no parts while some report tab defines parts, i.e. the
        /// definitions exist but the zones are empty.
        /// </summary>
        private bool IsNeedToReloadWebParts()
        {
            if (WebPartManager1.WebParts.Count == 0 && ReportObject.Tabs != null)
            {
                return ReportObject.Tabs.Any(t => t.WebParts.Count > 0);
            }
            return false;
        }

        /// <summary>
        /// Builds zones in two passes: first the tabs in the stored visible list, in that order,
        /// then every report tab not in the list. Every tab gets its zones, shown or not, so the
        /// manager has zones for all of the report's tabs. Each zones table is 45 pixels narrower
        /// than the client width.
        /// </summary>
        void LoadTabs()
        {
            if (ReportObject.Tabs != null)
            {
                foreach (string tabID in VisibleTabsArray)
                {
                    // A stored ID that is not in the report gives null and is skipped.
                    Tab t = ReportObject.GetTabByID(Convert.ToInt32(tabID));
                    if (t != null) {
                        IList<WebPartZone> zones;
                        Table layout = LayoutManagemnt.GetZonesLayout(t.Layout, t.ID, t.Index, ReportObject.ClientWidth - 45,
                            ReportObject.IsAuthorizedEditReport, out zones);
                        // A listed tab whose IsVisible flag is false, such as one appended to the
                        // list after SetVisibleTabs ran, still gets its zones, but only in the
                        // hidden placeholder.
                        if (t.IsVisible)
                        {
                            var tabsHolderTableRow = new TableRow();
                            tabsHolderTableRow.Attributes["TabID"] = t.ID.ToString();
                            // 'TabTableIndex_{Index}' is the name AddImageAddWebPartToEmptyTab
                            // looks up, and the row ID 'TabID_{Index}' is the one
                            // UpdateLayoutWidth looks up.
                            layout.ID = string.Format("TabTableIndex_{0}", t.Index);
                            //render hidden by default and set the display property only when the user activate the tab
                            tabsHolderTableRow.Style.Add("display", "none");                        
                            tabsHolderTableRow.ID = string.Format("TabID_{0}",t.Index);
                            var tabsHolderTableCell = new TableCell();
                            tabsHolderTableCell.Height = Unit.Percentage(100);
                            // The scroll div of a tab is 40 pixels shorter than the client height,
                            // while the properties pane's is 92 pixels shorter.
                            var divScrollableBody = new LiteralControl(String.Format("<div id='ScrollDiv_{2}' border=1 style='height:{0}px;width:{1}px;overflow:auto;float:left' onscroll='HideAllMenus();'>", ReportObject.ClientHeight - 40, ReportObject.ClientWidth, t.Index));
                            tabsHolderTableCell.Controls.Add(divScrollableBody);
                            tabsHolderTableCell.Controls.Add(layout);
                            var divEndBody = new LiteralControl("</div>");
                           
                            tabsHolderTableCell.Controls.Add(divEndBody);
                            
                            tabsHolderTableRow.Cells.Add(tabsHolderTableCell);
                            TabsHolder.Rows.Add(tabsHolderTableRow);
                        }
                        else
                        {
                            layout.Style.Add("display", "none");
                            HiddenTabs.Controls.Add(layout);
                        }


                        // Seeding runs for hidden and visible tabs alike, after their zones exist.
                        LoadNonPersonalizedWebPartsToTab(t, zones);
                    }                  

                }

                foreach (Tab tab in ReportObject.Tabs)
                {
                    if (!VisibleTabsArray.Contains(tab.ID.ToString()))
                    {
                        IList<WebPartZone> zones;
                        Table layout = LayoutManagemnt.GetZonesLayout(tab.Layout, tab.ID, tab.Index,ReportObject.ClientWidth-45, ReportObject.IsAuthorizedEditReport, out zones);
                        layout.Style.Add("display", "none");
                        HiddenTabs.Controls.Add(layout);   
                        LoadNonPersonalizedWebPartsToTab(tab, zones);
                    }
                }
            }
        }

        /// <summary>
        /// For each tab row whose tab has no web parts, hides the zones table and inserts a
        /// clickable placeholder that calls AddViewsToTab in script. The properties row has no
        /// TabID attribute, so it is skipped.
        /// </summary>
        void AddImageAddWebPartToEmptyTab()
        {
            foreach (TableRow tabRow in TabsHolder.Rows)
            {
                string id = tabRow.Attributes["TabID"];
                if (!String.IsNullOrEmpty(id))
                {
                    Tab t = ReportObject.GetTabByID(Convert.ToInt32(id));
                    if (t != null && t.WebParts.Count == 0)
                    {
                        TableCell tableCell = tabRow.Cells[0];
                        var tableLayout =
                            tabRow.FindControl(string.Format("TabTableIndex_{0}", t.Index)) as Table;
                        if (tableLayout != null)
                        {
                            tableLayout.Style.Add("display", "none");
                            Label emptyTableLabel = new Label();                            
                            emptyTableLabel.Text = string.Format("<table width='90%' height='90%'><tr><td align='center'><div onclick='AddViewsToTab();' style='border-color: #002B66;border-width: 1px;border-style: solid;width: 240px;height: 240px; cursor:pointer;'><span style='clear:both; float:left; padding-left:70px; padding-top:65px; font-size:15px; color:#332B66'>{2}</span><img src='{1}'  title='{0}' style=' clear:both; float:left; padding-left:70px; padding-top: 20px;'></div></td></tr></table>",
                                GetLocalResourceObject("AddViewsToTab").ToString(), GetLocalResourceObject("ClickToAddTrendViewImage").ToString(), GetLocalResourceObject("ClickToAddView").ToString());
                            // The label goes before the closing scroll-div literal, so it stays inside
                            // the scrolling area while the layout table keeps its place (and its view
                            // state on the next postback).
                            tableCell.Controls.AddAt(tableCell.Controls.Count - 1, emptyTableLabel);
                        }
                    }
                }
            }
        } 


        /// <summary>
        /// Toolbar items are reached by position through ReportToolbarButton values, so the
        /// toolbar's item order has to match that enum.
        /// </summary>
        RadToolBarButton ThresholdToolBarButton
        {
            get
            {
                return (RadToolBarButton)toolbar.Items[(int)ReportToolbarButton.Threshold];
            }
        }

        RadToolBarButton MappingToolBarButton
        {
            get
            {
                return (RadToolBarButton)toolbar.Items[(int)ReportToolbarButton.CustomMeasurements];
            }
        }

        /// <summary>
        /// The cast throws if the item at that position is not a dropdown.
        /// </summary>
        RadToolBarDropDown EditModeDropDown
        {
            get
            {
                return (RadToolBarDropDown)toolbar.Items[(int)ReportToolbarButton.EditLayout];
            }
        }

        RadToolBarDropDown ActiveTabs
        {
            get
            {
                return (RadToolBarDropDown)toolbar.Items[(int)ReportToolbarButton.ActiveTab];
            }
        }

        /// <summary>
        /// Without edit rights the whole edit-layout dropdown is disabled. Otherwise the
        /// one-per-row and two-per-row buttons are disabled on the overview tab (ActiveTabIndex 0)
        /// and enabled elsewhere, and the manual button's tooltip depends on whether edit mode is
        /// on.
        /// </summary>
        void SetEditPageMode()
        {
            if (!ReportObject.IsAuthorizedEditReport)
            {
                this.SetImage(EditModeDropDown, ConstImages.EditLayout);
                EditModeDropDown.Enabled = false;
                EditModeDropDown.ToolTip = NotAuthorizedError;
                return;
            }
            IList<WebPartZone> activeTabZones = ActiveTabZones;
            EditModeDropDown.Buttons[(int)ReportEditButton.OneItemInEachRowButton].Enabled = true;
            EditModeDropDown.Buttons[(int)ReportEditButton.TwoItemsInEachRowButton].Enabled = true;
            if(activeTabZones == null || IsSystemTabSelected)
            {
                EditModeDropDown.Buttons[(int)ReportEditButton.OneItemInEachRowButton].Enabled = false;
                EditModeDropDown.Buttons[(int)ReportEditButton.TwoItemsInEachRowButton].Enabled = false;
            }
            this.SetImage(EditModeDropDown.Buttons[(int)ReportEditButton.OneItemInEachRowButton], ConstImages.EditLayoutAsOneViewInaRow);
            this.SetImage(EditModeDropDown.Buttons[(int)ReportEditButton.TwoItemsInEachRowButton], ConstImages.EditLayoutAsTwoViewsInaRow);
            this.SetImage(EditModeDropDown.Buttons[(int)ReportEditButton.ManuallyButton], ConstImages.EditLayoutManually);


            if (IsEditMode)
            {
                EditModeDropDown.Buttons[(int)ReportEditButton.ManuallyButton].ToolTip = Translate("ExitEditLayoutMode");
            }
            else
            {
                EditModeDropDown.Buttons[(int)ReportEditButton.ManuallyButton].ToolTip = Translate("EditLayoutMode"); 
            }
           
        }

        /// <summary>
        /// Switches the manager between design mode, in which parts can be dragged between zones,
        /// and browse mode, following the view-state flag that the EditLayout command toggles.
        /// </summary>
        void SetEditMode()
        {
            if (IsEditMode)
            {
                WebPartManager1.DisplayMode = WebPartManager.DesignDisplayMode;
            }
            else
            {
                WebPartManager1.DisplayMode = WebPartManager.BrowseDisplayMode;
            }
        }

        #region ReloadReport

        /// <summary>
        /// Sets the hidden refresh flag to '1' so the page can read it after the postback. The
        /// delete, move and select tab paths each end with this call.
        /// </summary>
        public void RiseRefresh()
        {
            HidIsNeedToRefresh.Value = "1";
        }

        public bool IsRefreshingPostBack
        { 
            get { return _isRefreshingPostBack; }
        }

        /// <summary>
        /// Replaces ReportObject with a copy loaded from ReportsManager, carries over the client
        /// width and height, and then revalidates the visible-tab list. Errors are logged and not
        /// rethrown; if loading throws, the previous object stays in place.
        /// </summary>
        public void ReloadReport()
        {
            try
            {
                _logger.Entry("RefreshReport");
                Report existingReport = ReportObject;
                ReportObject = ReportsManager.LoadReport(ReportObject.ID);
                ReportObject.ClientWidth = existingReport.ClientWidth;
                ReportObject.ClientHeight = existingReport.ClientHeight;
                ValidateTabsInQueueExistInReport();
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
            finally
            {
                _logger.Exit("RefreshReport");
            }
           
        }

        /// <summary>
        /// Returns the active tab's zone with the fewest parts, the first one on ties because the
        /// comparison is strict, e.g. counts 2,1,1 pick the second zone. Returns null when the
        /// active tab has no zones.
        /// </summary>
        WebPartZone GetMostBreezyZone()
        {
            int minWebPartCount = int.MaxValue;
            WebPartZone result = null;
            foreach (WebPartZone zone in ActiveTabZones)
            {
                if (zone.WebParts.Count < minWebPartCount)
                {
                    minWebPartCount = zone.WebParts.Count;
                    result = zone;
                }
            }
            return result;
        }

        /// <summary>
        /// Un-maximizes every full-screen part of the active tab; SaveWebPart calls this before
        /// adding a new part.
        /// </summary>
        void RestoreWebPartsInTabZonesToNormalSize()
        {
            foreach (WebPartZone zone in ActiveTabZones)
            {
                foreach (BaseWebPart webpart in zone.WebParts)
                {
                    if (webpart.IsFullScreen)
                    {
                        webpart.RestoreToNormalSize();
                    }
                }
            }
        }
        #endregion
        #endregion

        #region Events Handling
        /// <summary>
        /// Mirrors a deletion into the report model: the matching element is removed from the
        /// zone's tab, the tab is saved and the report's last-modified data is updated. A part that
        /// is not a BaseWebPart, or that has no element in the tab, is only logged.
        /// </summary>
        protected void WebPartManager1_WebPartDeleted(object sender, WebPartEventArgs e)
        {
            string zoneID = e.WebPart.Zone.ID;
            // Zone IDs begin with the tab ID and an underscore, e.g. '12_3_A_Zone' gives 12, so
            // the value passed to GetTabByID is a tab ID.
            int tabIndex = Convert.ToInt32(zoneID.Substring(0, zoneID.IndexOf("_")));
            Tab t = ReportObject.GetTabByID(tabIndex);
            BaseWebPart webPart = e.WebPart as BaseWebPart;
            if (webPart != null)
            {
                WebPartElement wpEl = t.GetWebPart(webPart.WebPartID);
                if (wpEl != null)
                {
                    t.WebParts.Remove(wpEl);
                    TabsManager.SaveTab(ReportObject.ID, t);
                    ReportObject.UpdateLastModified(CurrentUserName);
                    // Set visible, in case of all webparts in zones are hidden. In this case visible false
                    // are hide the zone with all his webparts 
                    foreach (WebPartZone zone in ActiveTabZones)
                    {
                        foreach (BaseWebPart wp in zone.WebParts)
                        {
                            if (!wp.AlwaysHidden)
                            {
                                wp.Hidden = false;
                            }                            
                        }
                    }
                }
                else
                {
                    _logger.Error("WebPartElement is null");
                }
            }
            else
            {
                _logger.Error("webPart is null");
            }
        }

        /// <summary>
        /// Stores the zone and position of a newly added part on the part itself and marks
        /// personalization as changed so the placement is saved.
        /// </summary>
        protected void WebPartManager_WebPartAdded(object sender, WebPartEventArgs e)
        {
            BaseWebPart webPart = e.WebPart as BaseWebPart;
            if (webPart != null)
            {
                webPart.WebPartZoneID = e.WebPart.Zone.ID;
                webPart.WebPartIndex = e.WebPart.ZoneIndex;
                WebPartManager1.SetDirty();
            }
        }

        /// <summary>
        /// The same bookkeeping as for an added part, so that after a drag the part's stored zone
        /// and index match where it now sits.
        /// </summary>
        protected void WebPartManager_WebPartMoved(object sender, WebPartEventArgs e)
        {
            BaseWebPart webPart = e.WebPart as BaseWebPart;
            if (webPart != null)
            {
                webPart.WebPartZoneID = e.WebPart.Zone.ID;
                webPart.WebPartIndex = e.WebPart.ZoneIndex;
                WebPartManager1.SetDirty();
            }
        }

        protected void WebPartManager1_WebPartDeleting(object sender, WebPartCancelEventArgs e)
        {
        }

        protected void imgBtnDeleteTab_Click(object sender, ImageClickEventArgs e)
        {
            this.DeleteTab();
        }

        /// <summary>
        /// Only sets the refresh flag; the postback itself then rebuilds the page.
        /// </summary>
        protected void btnRefreshLayout_Click(object sender, EventArgs e)
        {
            _isRefreshingPostBack = true;
        }

        /// <summary>
        /// Swaps the active tab with its left neighbour in the stored visible order.
        /// </summary>
        protected void imgBtnMoveLeftTab_Click(object sender, EventArgs e)
        {
            this.ChangeTabIndex(this.ActiveTab.ID, true);
        }

        /// <summary>
        /// Swaps the active tab with its right neighbour in the stored visible order.
        /// </summary>
        protected void imgBtnMoveRightTab_Click(object sender, EventArgs e)
        {
            this.ChangeTabIndex(this.ActiveTab.ID, false);
        }

        #endregion

        #region Private Methods

        #region HandleWebParts

        /// <summary>
        /// Creates the part class for a definition from the text of its view TypeID, parsed as a
        /// WebPartType: Line, Table and Stacked map to their classes. Any other defined value
        /// leaves the result null and logs an error, and text that is no WebPartType makes
        /// Enum.Parse throw. The title is made unique against the titles already on the page.
        /// </summary>
        BaseWebPart AddNewWebPart(WebPartElement def)
        {
            TrendWebPart bwp = null;

            _logger.Entry("AddNewWebPart");
            WebPartType type = (WebPartType)Enum.Parse(typeof(WebPartType), def.View.TypeID.ToString());
            switch (type)
            {
                case WebPartType.Line:
                    bwp = new LineWebPart() { Definition = def };
                    break;
                case WebPartType.Table:
                    bwp = new ComparisonTableWebPart() { Definition = def };
                    break;
                case WebPartType.Stacked:
                    bwp = new StackedWebPart() { Definition = def };
                    break;
            }

            if (bwp != null)
            {
                bwp.Title = ReportsManager.FindUniqeTitleToView(def.Title, ReportWebPartTitles);
                bwp.WebPartType = type;
                bwp.WebPartID = def.ID;
            }
            else
            {
                _logger.Error("webpart is null");
            }

            _logger.Exit("AddNewWebPart");
            return bwp;
        }

        /// <summary>
        /// Adds a view from a template to the active tab and saves it. The part gets a fresh ID and
        /// goes to the top of the least-filled zone, and a matching element with the template's
        /// measurement groups and view is added to the zone's tab and saved. Errors are logged and
        /// not rethrown, so AddWebPartsToTab goes on with the next template.
        /// </summary>
        void SaveWebPart(WebPartElement webPartTemplate)
        {
            try
            {
                _logger.Entry("SaveWebPart");
                BaseWebPart wp = AddNewWebPart(webPartTemplate);
                if (wp != null)
                {
                    // Replacing the GUID's hyphens with underscores leaves an ID made only of
                    // letters, digits and underscores.
                    string webPartID = Guid.NewGuid().ToString().Replace('-', '_');

                    RestoreWebPartsInTabZonesToNormalSize();

                    wp.WebPartID = webPartID;
                    WebPartManager1.AddWebPart(wp, GetMostBreezyZone(), 0);
                    WebPartManager1.SetDirty();

                    WebPartElement wpObj = new WebPartElement(wp.WebPartID);
                    wpObj.Title = wp.Title;
                    wpObj.MeasurementGroups = webPartTemplate.MeasurementGroups;
                    wpObj.View = webPartTemplate.View;
                    // The zone is looked up again after the add, so with the new part counted it
                    // may be another zone than the one the part went into, e.g. two empty zones
                    // give counts 1 and 0 and this picks the second. All these zones belong to the
                    // active tab, so the same tab is found either way.
                    WebPartZone zone = GetMostBreezyZone();
                    int tabIndex = Convert.ToInt32(zone.ID.Substring(0, zone.ID.IndexOf("_")));
                    Tab t = ReportObject.GetTabByID(tabIndex);
                    t.WebParts.Add(wpObj);
                    TabsManager.SaveTab(ReportObject.ID, t);
                    ReportObject.UpdateLastModified(CurrentUserName);
                }
                else
                {
                    _logger.Error("webPart is null");
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
            finally
            {
                _logger.Exit("SaveWebPart");
            }
        }

        #endregion
        public void RefreshSiteMap()
        {
        }

        /// <summary>
        /// Deletes the active tab: removes its parts from the manager, removes the tab from the
        /// report and the store, drops its ID from the visible list, tops the list up, saves it,
        /// and returns to the overview tab.
        /// </summary>
        private void DeleteTab()
        {
            _logger.Entry("DeleteTab");
            Tab t = ActiveTab;
            if (t != null)
            {
                DeleteAllTabWebParts();
                // The ID is read while the tab is still in the report.
                string visibleActiveTabIndex = ReportObject.GetTab(ActiveTabIndex).ID.ToString();
                ReportObject.RemoveTab(t);
                TabsManager.DeleteTab(ReportObject.ID, t.ID);
                ReportObject.UpdateLastModified(CurrentUserName);              
                Queue<string> visibleTabsQueue = VisibleTabsArray;
                Queue<string> newVisibleTabsQueue = new Queue<string>();
                foreach(string visibleTab in visibleTabsQueue)
                {
                    if(visibleTab != visibleActiveTabIndex)
                    {
                        newVisibleTabsQueue.Enqueue(visibleTab);
                    }
                }
                // Tops the list up with report tabs not yet listed, in report order, until six are
                // listed, e.g. list 4,7,9 with 7 deleted leaves 4,9, then report tabs are added
                // until six are listed.
                foreach(Tab tab in ReportObject.Tabs)
                {
                    if(newVisibleTabsQueue.Count < NUM_OF_VISIBLE_TABS)
                    {
                        if(!newVisibleTabsQueue.Contains(tab.ID.ToString()))
                        {
                            newVisibleTabsQueue.Enqueue(tab.ID.ToString());
                        }
                    }                     
                }
                UserSettings.SetAspectValue(this.PageAspect, AspectKey, string.Join(",", newVisibleTabsQueue.ToArray()));
                SetVisibleTabs();
                // Index 0 selects the overview tab for the render that follows.
                this.ActiveTabIndex = 0;
                RiseRefresh();
            }
            else
            {
                _logger.Error(string.Format("Tab is null, TabIndex = {0}", ActiveTabIndex));
            }
            _logger.Exit("DeleteTab");
        }

        /// <summary>
        /// Sets IsVisible to true for report tabs whose ID is in the stored list and to false for
        /// all other report tabs.
        /// </summary>
        void SetVisibleTabs()
        {
            if (ReportObject.Tabs != null)
            {
                Queue<string> visibleTabs = VisibleTabsArray;
                foreach (Tab t in ReportObject.Tabs)
                {
                    t.IsVisible = false;
                    if (visibleTabs.Contains(t.ID.ToString()))
                    {
                        t.IsVisible = true;
                    }
                }
            }
        }

        void DisplayTabsMenu()
        {
            foreach (Tab t in ReportObject.Tabs)
            {
                RadToolBarButton btn = new RadToolBarButton(HttpUtility.HtmlEncode(t.Name));
                btn.CommandName = "changeTabIndex";
                btn.CommandArgument = t.Index.ToString();
                btn.PostBack = false;
                ActiveTabs.Buttons.Add(btn);                
            }
        }

        /// <summary>
        /// Reads the tab ID from the sender's 'tabID' attribute and makes that tab active; a sender
        /// that is not an ImageButton is ignored.
        /// </summary>
        protected void tablink_Click(object sender, ImageClickEventArgs e)
        {
            ImageButton lnk = sender as ImageButton;
            if (lnk != null)
            {
                int id = Convert.ToInt32(lnk.Attributes["tabID"]);
                this.ChangeActiveTab(id);
            }
        }

        /// <summary>
        /// Selects the tab and swaps it with its left or right neighbour in the stored visible
        /// order, then saves the list. For example, list 4,7,9 moving 7 left gives 7,4,9, and
        /// moving it right gives 4,9,7. The tab must be in the list with a neighbour on that side;
        /// SetToolBarStatus enables the move buttons only in that case.
        /// </summary>
        private void ChangeTabIndex(int tabID, bool isMoveLeft)
        {
            Tab t = ReportObject.GetTabByID(tabID);
            this.ActiveTabIndex = t.Index;
            Queue<string> visibleTabs = new Queue<string>();
            Queue<string> currentVisibleTabs = VisibleTabsArray;
            string[] visibleTabsArray = currentVisibleTabs.ToArray();
            int currentIndex = -1;
            foreach (string visibleTab in currentVisibleTabs)
            {
                currentIndex++;
                if (visibleTab == tabID.ToString())
                {                   
                    break;
                }
            }
            if (isMoveLeft)
            {
                visibleTabsArray[currentIndex] = visibleTabsArray[currentIndex - 1];
                visibleTabsArray[currentIndex - 1] = tabID.ToString();
            }
            else
            {
                visibleTabsArray[currentIndex] = visibleTabsArray[currentIndex + 1];
                visibleTabsArray[currentIndex + 1] = tabID.ToString();
            }
            foreach (string tabValue in visibleTabsArray)
            {
                visibleTabs.Enqueue(tabValue);
            }
            UserSettings.SetAspectValue(this.PageAspect, this.AspectKey, string.Join(",", visibleTabs.ToArray()));
            
            RiseRefresh();
        }

        #region Properties
        /// <summary>
        /// These are the zones whose IDs begin with the active tab's ID and "_". The list is empty
        /// on the overview tab or when no tab matches.
        /// </summary>
        IList<WebPartZone> ActiveTabZones
        {
            // Matching on the ID plus '_' keeps tab 1 from picking up zones that belong to tab 12.
            get
            {
                IList<WebPartZone> result = new List<WebPartZone>();
                // GetTab takes the tab Index from the hidden field, while the zone names begin
                // with the tab ID.
                Tab t = ReportObject.GetTab(ActiveTabIndex); 
                if(t != null)
                { 
                    string tID = t.ID.ToString();
                    foreach (WebPartZone zone in WebPartManager1.Zones)
                    {
                        if (zone.ID.StartsWith(tID + "_"))
                        {
                            result.Add(zone);
                        }
                    }
                }                
                return result;
            }
        }

        /// <summary>
        /// Kept in HidSelectedTabIndex, so the selection is posted back with the form. An empty
        /// value reads as 0, the overview tab; a value that fails to convert is logged and also
        /// reads as 0.
        /// </summary>
        public int ActiveTabIndex
        {
            get
            {
                try
                {
                    string tabSelectedIndex = HidSelectedTabIndex.Value;
                    if (tabSelectedIndex == string.Empty)
                    {
                        return 0;
                    }
                    return Convert.ToInt32(tabSelectedIndex);
                }
                catch (Exception ex)
                {
                    _logger.Error("Error while trying to get activeTab");
                    _logger.Error(ex);
                    return 0;
                }
            }
            set
            {
                HidSelectedTabIndex.Value = value.ToString();
            }
        }

        /// <summary>
        /// Resolved once per request from ActiveTabIndex and then cached; it may be null, and
        /// DeleteTab and SetToolBarStatus check for that.
        /// </summary>
        public Tab ActiveTab
        {
            get
            {
                if (_activeTab == null)
                {
                    _activeTab = ReportObject.GetTab(ActiveTabIndex);
                }                
                return _activeTab;
            }
        }

        /// <summary>
        /// False for an empty value or '0'; any other text counts as changed.
        /// </summary>
        public bool IsTabIndexChanged
        {
            get
            {
                string isTabIndexChanged = HidIsTabIndexChanged.Value;
                if (isTabIndexChanged == string.Empty || (!string.IsNullOrEmpty(isTabIndexChanged) && isTabIndexChanged == "0"))
                {
                    return false;
                }
                return true;
            }
        }


        #endregion

        #region Visible Tabs
        /// <summary>
        /// Reads the comma-separated tab ID list stored under AspectKey. When nothing is stored, it
        /// takes the first six report tabs in report order, saves that list and returns it, e.g.
        /// tabs with IDs 3,5,8 give '3,5,8'. Each read builds a new queue, so callers that change
        /// the order have to save it through SetAspectValue themselves.
        /// </summary>
        Queue<string> VisibleTabsArray
        {
            get
            {
                Queue<string> queueVisibleTabs;
                string tabIDs = UserSettings.GetAspectValue(PageAspect, AspectKey) as string;
                if (!string.IsNullOrEmpty(tabIDs))
                {
                    queueVisibleTabs = new Queue<string>(tabIDs.Split(new char[] {','}));
                }
                else
                {
                    queueVisibleTabs = new Queue<string>();
                    int visibleTabsCounter = 0;
                    foreach(var t in ReportObject.Tabs)
                    {
                        if (visibleTabsCounter < NUM_OF_VISIBLE_TABS)
                        {
                            queueVisibleTabs.Enqueue(t.ID.ToString());
                            visibleTabsCounter++;
                        }
                    }
                    
                    UserSettings.SetAspectValue(this.PageAspect, AspectKey, string.Join(",", queueVisibleTabs.ToArray()));
                }
                return queueVisibleTabs;
            }
        }

        /// <summary>
        /// Keeps the stored IDs whose tab still exists, in their order, then appends report tabs
        /// not yet listed until six are listed, and writes back only if something was appended. For
        /// example, stored '4,99' with tab 99 gone and report tabs 4,7 becomes '4,7' and is saved.
        /// Errors, such as a non-numeric stored ID, are logged and not rethrown.
        /// </summary>
        void ValidateTabsInQueueExistInReport()
        {
            _logger.Entry("ValidateTabsInQueueExistInReport");
            try
            {
                Queue<string> visibleTabs = new Queue<string>();
                bool isAnyTabChanged = false;

                foreach (string tabId in VisibleTabsArray)
                {
                    if (ReportObject.GetTabByID(Convert.ToInt32(tabId)) != null)
                    {
                        visibleTabs.Enqueue(tabId);
                    }
                }

                foreach (Tab t in ReportObject.Tabs)
                {
                    if (visibleTabs.Count < NUM_OF_VISIBLE_TABS)
                    {
                        if (!visibleTabs.Contains(t.ID.ToString()))
                        {
                            visibleTabs.Enqueue(t.ID.ToString());
                            isAnyTabChanged = true;
                        }
                    }                    
                }

                if (isAnyTabChanged)
                {
                    UserSettings.SetAspectValue(this.PageAspect, AspectKey, string.Join(",", visibleTabs.ToArray()));
                }

            }
            catch (Exception ex)
            {
                _logger.Error(ex);                
            }
            finally
            {
                _logger.Exit("ValidateTabsInQueueExistInReport");
            }
        }

        /// <summary>
        /// Selects a tab by ID and moves it to the front of the visible list, followed by the other
        /// listed IDs in their old order, up to six in all. For example, list 4,7,9 with 9 selected
        /// gives 9,4,7. With six IDs already listed, selecting an unlisted tab puts it in front and
        /// drops the last entry.
        /// </summary>
        public void ChangeActiveTab(int tabID)
        {
            ValidateTabsInQueueExistInReport();
            Tab tab = ReportObject.GetTabByID(tabID);
            this.ActiveTabIndex = tab.Index;  
            tab.IsVisible = true;
            Queue<string> visibleTabs = new Queue<string>();
            visibleTabs.Enqueue(tab.ID.ToString());
            foreach (string visibleTab in VisibleTabsArray)
            {
                if (!visibleTabs.Contains(visibleTab))
                {
                    if (visibleTabs.Count < NUM_OF_VISIBLE_TABS)
                    {
                        visibleTabs.Enqueue(visibleTab);
                    }
                    
                }
            }

            UserSettings.SetAspectValue(this.PageAspect, AspectKey, string.Join(",", visibleTabs.ToArray()));
            this.SetVisibleTabs();            
            RiseRefresh();
        }

        /// <summary>
        /// Kept in view state, so it lasts across postbacks of this page; a missing entry reads as
        /// false.
        /// </summary>
        private bool IsEditMode
        {
            get
            {
                if (this.ViewState["IsEditMode"] != null && Convert.ToBoolean(this.ViewState["IsEditMode"]))
                {
                    return true;
                }
                return false;
            }
            set
            {
                this.ViewState["IsEditMode"] = value;
            }
        }

        /// <summary>
        /// Tabs for the stored IDs in list order; an ID that is not in the report adds a null
        /// entry.
        /// </summary>
        IList<Tab> VisibleTabs
        {
            get
            {
                if (_visibleTabs == null)
                {
                    _visibleTabs = new List<Tab>();
                    foreach (string tabID in VisibleTabsArray)
                    {
                        Tab t = ReportObject.GetTabByID(Convert.ToInt32(tabID));
                        _visibleTabs.Add(t);
                    }
                }
                return _visibleTabs;
            }
        }

        #endregion
        public string ActiveWebPartID
        {
            get { return HidActiveWebPartID.Value; }
        }
        /// <summary>
        /// Parses the type from HidActiveWebPartTypeID; an empty or unknown value makes Enum.Parse
        /// throw.
        /// </summary>
        public WebPartType ActiveWebPartType
        {
            get
            {
                string webpartType = HidActiveWebPartTypeID.Value;
                return (WebPartType)Enum.Parse(typeof(WebPartType), webpartType);
            }
        }

        public AJAXWebPartManager PageWebPartManager
        {
            get { return WebPartManager1; }
        }

        /// <summary>
        /// Titles of all parts currently in the manager; AddNewWebPart checks new titles against
        /// these to keep them unique.
        /// </summary>
        public ICollection<string> ReportWebPartTitles
        {
            get
            {
                ICollection<string> titles = new Collection<string>();
                foreach (WebPart part in PageWebPartManager.WebParts)
                {
                    titles.Add(part.Title);
                }
                return titles;
            }
        }
        /// <summary>
        /// True when the queue exists and holds IDs. An empty queue is reset to null as a side
        /// effect and reported as false.
        /// </summary>
        private bool IsNeedToAddWebPartToTab
        {
            get
            {
                if (WebPartsAtChart != null)
                {
                    if (WebPartsAtChart.Count == 0)
                    {
                        WebPartsAtChart = null;
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                return false;
            }            
        } 
        #endregion
        /// <summary>
        /// Finds the part with this ID in the manager, refreshes its Definition from the report
        /// model and returns it; returns null if no part matches. Every part in the manager is cast
        /// to TrendWebPart, so a part of another type would make the cast throw.
        /// </summary>
        public TrendWebPart LoadWebPart(string webPartID)
        {            
            foreach (object cntrl in PageWebPartManager.WebParts)
            {
                TrendWebPart wp = (TrendWebPart)(WebPart)cntrl;
                if (webPartID == wp.WebPartID)
                {
                    WebPartElement currentWebPartDef = ReportObject.GetReportWebPart(webPartID);
                    var tableWP = wp as ComparisonTableWebPart;
                    if (tableWP != null)
                    {                        
                        tableWP.Definition = currentWebPartDef;
                    }
                    var lineWP = wp as LineWebPart;
                    if (lineWP != null)
                    {
                        lineWP.Definition = currentWebPartDef;
                    }
                    var stackedWP = wp as StackedWebPart;
                    if (stackedWP != null)
                    {
                        stackedWP.Definition = currentWebPartDef;
                    }
                    
                    return wp;
                }
            }
            return null;
        }

        /// <summary>
        /// Removes every part in the active tab's zones from the manager. Each removal raises
        /// WebPartDeleted, which also removes the element from the tab model and saves the tab.
        /// </summary>
        private void DeleteAllTabWebParts()
        {
            foreach (WebPartZone zone in ActiveTabZones)
            {
                foreach (BaseWebPart webpart in zone.WebParts)
                {
                    PageWebPartManager.DeleteWebPart(webpart);
                }
            }
        }
        /// <summary>
        /// Public entry point that arranges the active tab's zones.
        /// </summary>
        public void AutoArrangeViewsInTab()
        {
            AutoArrangeViewsInTab(ActiveTabZones);
        }

        /// <summary>
        /// Lays out parts by their total count, taken in zone order. One part goes full screen, two
        /// go full height with one per zone, and three or four are set to normal size and fill a
        /// two-by-two grid row by row (zone 0, then zone 1). Zero parts or more than four are left
        /// unchanged, and the two-to-four cases need at least two zones.
        /// </summary>
        private void AutoArrangeViewsInTab(IList<WebPartZone> zones)
        {
            IList<BaseWebPart> webPartList = zones.SelectMany(zone => zone.WebParts.Cast<BaseWebPart>()).ToList();
            switch (webPartList.Count)
            {
                case 1:
                    {
                        BaseWebPart wp = webPartList[0];
                        wp.IsFullScreen = true;
                        break;
                    }
                case 2:
                    {
                        BaseWebPart wp1 = webPartList[0];
                        BaseWebPart wp2 = webPartList[1];
                        wp1.IsFullScreen = false;
                        wp2.IsFullScreen = false;
                        wp1.IsFullHeigth = true;
                        wp2.IsFullHeigth = true;
                        WebPartManager1.MoveWebPart(wp1, zones[0], 0); 
                        WebPartManager1.MoveWebPart(wp2, zones[1], 0); 
                        break;
                    }
                case 3:
                    {
                        BaseWebPart wp1 = webPartList[0];
                        BaseWebPart wp2 = webPartList[1];
                        BaseWebPart wp3 = webPartList[2];
                        wp1.SetNormalSize();
                        wp2.SetNormalSize();
                        wp3.SetNormalSize();
                        WebPartManager1.MoveWebPart(wp1, zones[0], 0); 
                        WebPartManager1.MoveWebPart(wp2, zones[1], 0); 
                        WebPartManager1.MoveWebPart(wp3, zones[0], 1); 
                        break;
                    }
                case 4:
                    {
                        BaseWebPart wp1 = webPartList[0];
                        BaseWebPart wp2 = webPartList[1];
                        BaseWebPart wp3 = webPartList[2];
                        BaseWebPart wp4 = webPartList[3];
                        wp1.SetNormalSize();
                        wp2.SetNormalSize();
                        wp3.SetNormalSize();
                        wp4.SetNormalSize();
                        WebPartManager1.MoveWebPart(wp1, zones[0], 0); 
                        WebPartManager1.MoveWebPart(wp2, zones[1], 0); 
                        WebPartManager1.MoveWebPart(wp3, zones[0], 1); 
                        WebPartManager1.MoveWebPart(wp4, zones[1], 1); 
                     
                        break;
                    }
            }
        }
        #region ReportSettings

        /// <summary>
        /// Page method that the browser calls to store the client area size on the session copy of
        /// the report; later requests use these values to size the scroll divs and zone tables.
        /// Non-numeric input throws from Convert.ToInt32, and an unknown report ID does nothing.
        /// </summary>
        [WebMethod]
        public static void SetClientWidthHeigth(string width, string heigth, int trendReportID)
        {
            Report report = GetReportObject(trendReportID);

            if (report != null)
            {
                report.ClientWidth = Convert.ToInt32(width);
                report.ClientHeight = Convert.ToInt32(heigth);
            }
        }
        #endregion

        /// <summary>
        /// Returns the succeeded and other publishing run counts for the report in session, or -1
        /// and -1 when the session holds no such report. For example, two Succeeded states and one
        /// other state give [2, 1].
        /// </summary>
        [WebMethod]
        public static int[] CheckNumberOfPublishingRunsChanged(int trendReportID)
        {
            int[] result = new int[2] {-1, -1};
            Report trendReport = GetReportObject(trendReportID);

            if (trendReport != null)
            {
                int numberOfPublishingRuns = 0;
                int numberOfFailPublishingRuns = 0;
                foreach (PublishState publishState in
                    AnalyzedRunsManager.GetReportPublishingRunsState(trendReport.ID))
                {
                    if (publishState == PublishState.Succeeded)
                    {
                        ++numberOfPublishingRuns;
                    }
                    else
                    {
                        ++numberOfFailPublishingRuns;
                    }
                }
                result[0] = numberOfPublishingRuns;
                result[1] = numberOfFailPublishingRuns;
            }
            return result;
        }

        /// <summary>
        /// The session key is 'ReportObject_' plus the ID, e.g. 'ReportObject_42'; the result is
        /// null when the entry is absent or is not a Report.
        /// </summary>
        private static Report GetReportObject(int trendReportID)
        {
            string reportKey = "ReportObject_" + trendReportID;
            return HttpContext.Current.Session[reportKey] as Report;
        }

        /// <summary>
        /// Personalization aspect under which the visible-tab lists are stored for this page.
        /// </summary>
        protected override Personalization.Aspects PageAspect
        {
            get
            {
                return Personalization.Aspects.Trend_Page;
            }
        }

        /// <summary>
        /// Falls back to 0 while no report is loaded, and caches the report ID once read.
        /// </summary>
        public override int EntityID
        {
            get
            {
                if (_entityID == 0 && this.ReportObject != null)
                {
                    _entityID = this.ReportObject.ID;
                }
                return _entityID;
            }
        }

        public override bool IsGlobalPersonaliztion
        {
            get
            {
                return true;
            }
        }

        public string NotAuthorizedError
        {
            get
            {
                return Resources.NotAuthorizedError;
            }
        }
        protected override bool IsGlobalAspect
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Dispatches toolbar commands by CommandName and ignores other names. ExportToPDF puts the
        /// manager's parts in session and opens the export window through script. EditLayout
        /// toggles IsEditMode, which OnPreRender applies to the manager. The two layout commands
        /// rearrange the active tab's parts.
        /// </summary>
        protected void OnToolbarButtonClick(object sender, RadToolBarEventArgs e)
        {
            string commandName = (e.Item as RadToolBarButton).CommandName;
            switch (commandName)
            {
                case "Refresh":
                    _isRefreshingPostBack = true;                    
                    ReloadReport();
                    break;
                case "ExportToPDF":
                    Session["WebPartsToExport"] = WebPartManager1.WebParts;
                    ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), "OpenExportPDFWindow()", true); 
                    break;
                case "EditLayout":
                    IsEditMode = !IsEditMode;
                    this.SetEditPageMode();
                    break;
                case "LayoutOneItemInEachRow":
                    AutoArrangeViews(ReportLayout.OneWebPartInEachRow);
                    break;
                case "LayoutTwoItemsInEachRow":
                    AutoArrangeViews(ReportLayout.TwoWebPartsInEachRow);
                    break;
            }
        }

        /// <summary>
        /// One-per-row stacks all of the active tab's parts in zone 0, in order. Two-per-row deals
        /// them alternately over the first two zones and moves down a row after each pair, e.g.
        /// five parts land at (0,0),(1,0),(0,1),(1,1),(0,2). With a single zone, all parts go to
        /// zone 0 in sequence.
        /// </summary>
        private void AutoArrangeViews(ReportLayout layout)
        {
            IList<WebPartZone> zones = ActiveTabZones;
            IList<BaseWebPart> webPartList = zones.SelectMany(zone => zone.WebParts.Cast<BaseWebPart>()).ToList();

            if (layout == ReportLayout.OneWebPartInEachRow)//1 on 1
            {                
                int rowIndex = 0;                
                foreach (BaseWebPart wp in webPartList)
                {
                    PageWebPartManager.MoveWebPart(wp, zones[0], rowIndex++);
                }
            }
            else if (layout == ReportLayout.TwoWebPartsInEachRow)//2 on 2
            {                
                int itemIndex = 0;
                int currentZone = 0;
                int maxZones = zones.Count;
                if(maxZones > 2)
                {
                    maxZones = 2;
                }                
                foreach (BaseWebPart wp in webPartList)
                {
                    wp.IsFullWidth = false;
                    PageWebPartManager.MoveWebPart(wp, zones[currentZone], itemIndex);
                    currentZone = (currentZone + 1) % maxZones;
                    if (currentZone == 0)
                    {
                        itemIndex++;
                    }
                }
            }
        }

        private bool IsSystemTabSelected
        { 
            get 
            {
                return ActiveTabIndex == 0;
            }
        }

        /// <summary>
        /// Sets the active tab's A and C zone cells to 50% each when every zone has parts and none
        /// is full screen, and clears both widths otherwise. isEmptyLayout starts true and any zone
        /// that is empty or holds a full-screen part sets it to false.
        /// </summary>
        private void UpdateLayoutWidth()
        {
            bool isEmptyLayout = true;
            foreach (var zone in ActiveTabZones)
            {
                bool isMaximizedWebPartExist = false;
                foreach (var webPart in zone.WebParts)
                {
                    if (((BaseWebPart)webPart).IsFullScreen)
                    {
                        isMaximizedWebPartExist = true;
                    }
                }
                isEmptyLayout = isEmptyLayout && zone.WebParts.Count > 0 && !isMaximizedWebPartExist;
            }

            if (ActiveTab != null)
            {
                // Zone IDs follow '{tab ID}_{tab Index}_A_Zone', e.g. tab ID 12 at Index 3 gives
                // '12_3_A_Zone', found inside row 'TabID_3'.
                string zoneA =
                    string.Format("{0}_{1}_A_Zone", ActiveTab.ID, ActiveTab.Index);
                string zoneC =
                    string.Format("{0}_{1}_C_Zone", ActiveTab.ID, ActiveTab.Index);
                Control table = TabsHolder.FindControl("TabID_" + ActiveTab.Index);
                if (table != null)
                {
                    var A = table.FindControl(zoneA).Parent as TableCell;
                    var C = table.FindControl(zoneC).Parent as TableCell;

                    if (A != null && C != null)
                    {
                        if (isEmptyLayout)
                        {
                            A.Style["Width"] = "50%";
                            C.Style["Width"] = "50%";
                        }
                        else
                        {
                            A.Style["Width"] = "";
                            C.Style["Width"] = "";
                        }    
                    }
                }                
            }
        }

        /// <summary>
        /// Starts the strip on its first item, sends client selection to OnClientTabSelecting and
        /// adds scroll buttons on the right, scrolling one tab at a time.
        /// </summary>
        private void SetTabStrip()
        {
            RadTabStrip1.SelectedIndex = 0;
            RadTabStrip1.OnClientTabSelecting = "OnClientTabSelecting";
            RadTabStrip1.ScrollButtonsPosition = TabStripScrollButtonsPosition.Right;
            RadTabStrip1.PerTabScrolling = true;
            RadTabStrip1.ScrollChildren = true;
        }

        /// <summary>
        /// The strip lives inside the tabStrip user control, and this page reaches the strip only
        /// through this property.
        /// </summary>
        private RadTabStrip RadTabStrip1
        {
            get
            {
                return this.tabStrip.CurrTabStrip;                
            }
        }
    }
}
