/*
 * Builds a dashboard page whose views (web parts) come from a selected template, and sends client
 * script with each response. OnInit switches template from the posted hidPerspective value,
 * rebuilds the layout table, wires web-part events and, for templates not yet personalized,
 * replaces the page's parts with the template's views. Page_Load handles "refresh" postbacks,
 * reconciles parts and queues script into the shared _jsCode buffer. OnPreRender sizes columns,
 * fills hidden fields and sends that buffer as one block. Presenter state (TemplateId, UrlTabs,
 * JavaScriptToRun) persists across requests; the static WebMethods answer client AJAX calls and
 * keep report state in session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using IXVEVO.LT.Logger;
using Telerik.Web.UI;
using AjaxControlToolkit;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Tree;
using IXVEVO.PC.BL.Results;
using IXVEVO.PC.BL;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Impl;
using IXVEVO.PC.Web.Presentation.Layout;
using IXVEVO.PC.Web.UI.WebControls;
using IXVEVO.PC.Common.Configuration;
using IXVEVO.PC.Trending.Business.ReportManagement;
using IXVEVO.PC.Web.UI.Personalization;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.PAL.PresentationModel.PresenterImpl;
using IXVEVO.PC.PAL.PresentationModel;
using IXVEVO.PC.LTEM;
using IXVEVO.PC.PAL.Model;
using Newtonsoft.Json;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    [ViewStateInSessionAttribute]
    public partial class Default : PersistDashboardPage
    {
        #region Fields

        /// <summary>
        /// Script fragments queued by AddJavaScriptCode during OnInit, Page_Load and OnPreRender.
        /// They are joined with no separator, so each fragment must end its own statement. The
        /// whole buffer is registered once at the end of OnPreRender, so anything appended after
        /// that point is not sent with this response.
        /// </summary>
        private readonly StringBuilder _jsCode = new StringBuilder();
        /// <summary>
        /// Session key removed on every first, non-postback load, so any value cached under it
        /// lasts only until the page is opened afresh.
        /// </summary>
        private const string TOTAL_LR_NON_COMMUNITY_LICENSE = "Total LR non community license";
        /// <summary>
        /// One logger shared by all instances of the page, including the static methods.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(Default));
        /// <summary>
        /// Backing field for the DataHelper property, created on first use.
        /// </summary>
        private DataHelper _dataHelper;
        /// <summary>
        /// Gates the refresh, view reconciliation and most of OnPreRender; when true, Page_Load
        /// switches edit mode off instead of touching the views.
        /// </summary>
        public bool IsNeedToChangeTemplate { get; private set; }

        /// <summary>
        /// Template switching happens here, before base.OnInit and before the layout and web parts
        /// are built, so everything built later in this request uses the new template.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // Replace page according to template choise in start page
            if (!String.IsNullOrEmpty(Request.Form["hidPerspective"]))
            {
                // A template id posted in the form always triggers a switch, even to the current
                // template. int.Parse throws on a non-numeric value.
                int templateId = int.Parse(Request.Form["hidPerspective"]);
                ChangeTemplate(templateId);
                // The Guid key makes each registration distinct, so this startup script is never
                // dropped as a duplicate; it calls top.ShowMainScreen once the DOM is ready.
                ScriptManager.RegisterStartupScript(Page, GetType(), Guid.NewGuid().ToString(), "$(document).ready(top.ShowMainScreen)", true);
            }
            else if (!String.IsNullOrEmpty(Request["hidPerspective"]))
            {
                // Request[...] also looks at the query string, cookies and server variables, so
                // this branch covers an id that did not come in the form.
                int templateId = int.Parse(Request["hidPerspective"]);
                // Switching only when the id differs keeps the presenter's state when the page is
                // reloaded with the id it already shows.
                if (templateId != Presenter.TemplateId)
                {
                    ChangeTemplate(templateId);
                }
            }

            base.OnInit(e);

            // Runs after every PreRender handler, so dirty ids read during this request are not
            // sent back to the client and the field starts empty on the next postback.
            Page.PreRenderComplete += (o, args) =>
            {
                DirtyWebParts = string.Empty;
            };
            
            // These handlers keep each BasePCItem's stored zone id and index in line with where
            // the manager actually puts it, and run an item's delete hook before removal.
            WebPartManager1.WebPartDeleting += WebPartManager1_WebPartDeleting;
            WebPartManager1.WebPartMoved += WebPartManager_WebPartMoved;
            WebPartManager1.WebPartAdded += WebPartManager_WebPartAdded;

            // Skins only need registering on the first load of the page.
            if (!IsPostBack)
            {
                RegisterTelerikSkins();
            }
            // Runs on every request because controls added in code are not kept across postbacks
            // and must be recreated each time.
            LoadLayout();

            if (!IsPostBack)
            {
                // The presenter is cleared on a fresh load only when nothing is queued; queued URL
                // tabs and scripts are emitted later in Page_Load and would be lost if cleared
                // here.
                if (Presenter.UrlTabs.Count == 0 && Presenter.JavaScriptToRun.Count == 0)
                {
                    ClearPresenter();
                }

                // Aligns the presenter with the page's selected template on the first load.
                Presenter.TemplateId = SelectedTemplate;
            }
            
            // Runs every request but only rebuilds when the current template is not in
            // PersonalizedTemplates, so personalized layouts keep their saved parts.
            LoadNonPersonalizedWebPartsToPage();

            // Sys.Application's load event fires after the first load and after each partial
            // postback, so RenderFiltersStack runs after every update.
            Page.ClientScript.RegisterStartupScript(GetType(), Guid.NewGuid().ToString(), "Sys.Application.add_load(RenderFiltersStack);", true);
        }

        protected void Page_Load(object sender, EventArgs e)
        {            
            // A client postback counts as a refresh when either the event target or the event
            // argument is "refresh".
            if (Request["__EVENTTARGET"] == "refresh" || Request["__EVENTARGUMENT"] == "refresh")
            {               
                if (!IsNeedToChangeTemplate)
                {
                    Refresh();
                }
            }
            
            // Includes, splitter globals and the session cleanup happen once per fresh load;
            // partial postbacks reuse what the browser already has.
            if (!IsPostBack)
            {
                RegisterJSCode();
                SetClientSideGlobalLayoutJS();                
                Session.Remove(TOTAL_LR_NON_COMMUNITY_LICENSE);
            }

            // Copies the client dimensions into the dashboard presenter on every request; see
            // ClientHeight and ClientWidth for the fallbacks used when the hidden fields are
            // empty.
            UpdateClientHeightWidth();
            
            
            // Emits the template id as a client global; template 3, for example, gives "var
            // SelectedTemplate = 3;".
            AddJavaScriptCode(String.Format("var SelectedTemplate = {0};", SelectedTemplate));

            // isInTestLab is declared by SetClientSideGlobalLayoutJS on the first load and is
            // reassigned here on every request.
            if (CurrentTemplate.IsTestLabTemplate)
            {
                AddJavaScriptCode("isInTestLab = true;");
            }
            else
            {
               AddJavaScriptCode("isInTestLab = false;");
            }

            if (!IsNeedToChangeTemplate)
            {
                // For template-driven (non-user) perspectives, a part count that differs from the
                // template's item count, such as 3 parts on the page against 4 template items,
                // makes the page reload the template's views and tells the client to redraw.
                // Passing true skips marking the template as personalized.
                if (!CurrentTemplate.IsUserTemplate && NumberOfWebPartsOnPage != CurrentTemplate.Items.Count)
                {
                    LoadNonPersonalizedWebPartsToPage(true);
                    AddJavaScriptCode("RefreshDashBoard();");
                }

                UpdateWebPartsOnPage();

                if (!IsPostBack)
                {
                    // Each queued URL tab becomes an OpenAsNewTab call wrapped in a document-ready
                    // handler; the doubled braces are literal braces in String.Format.
                    foreach (UrlTab urlTab in Presenter.UrlTabs)
                    {
                        string urlTabParameters = string.Format("$(document).ready(function() {{ OpenAsNewTab('{0}','{1}' ,'{2}' ,'{3}'); }});", urlTab.Url, urlTab.Name,
                                                   urlTab.IconKey, urlTab.Scrolling);
                        AddJavaScriptCode(urlTabParameters);
                    }
                    // Each queued script string runs inside its own document-ready handler.
                    foreach (string jsString in Presenter.JavaScriptToRun)
                    {
                        AddJavaScriptCode(string.Format("$(document).ready(function() {{ {0} }});", jsString));
                    }
                    // Settings are initialised only after the queued tabs and scripts have been
                    // turned into client calls.
                    InitTemplateSettings();
                    // Must run before the queues are cleared: it checks them and suppresses the
                    // test-set prompt when anything was queued.
                    SetIsNeedToSelectTestSet(Presenter.TemplateId);
                    // The queues are emptied once emitted, so each queued tab or script runs on
                    // one page load only.
                    Presenter.ClearJavaScriptToRun();
                    Presenter.ClearUrlTabs();
                }
                if (IsLoginToiPC)
                {
                    // Session.Timeout is in minutes, so the alert is set to fire two minutes
                    // before expiry: a 20-minute timeout gives (20 - 2) * 60 * 1000 = 1,080,000
                    // ms.
                    int milisec = (Session.Timeout - 2) * 60 * 1000;
                    //Register alert for "about to expire" session & for logout. 
                    string alert_session = string.Format("AddSessionTimeoutAlertHandler({0});", milisec);

                    AddJavaScriptCode(alert_session);
                }
            }
            else
            {
                // While a template change is pending, the page is forced out of edit mode and the
                // view reconciliation above is skipped.
                IsEditMode = false;
                SetEditMode();
            }
            if (CurrentTemplate != null && CurrentTemplate.IsUserTemplate)
            {
                // For user templates, parts whose item type id (as a string key) is missing from
                // PCWebItems are removed. ToArray takes a copy first, because deleting while
                // iterating the manager's WebParts would change the collection being enumerated.
                var webpartsToRemove = WebPartManager1.WebParts.Cast<BasePCItem>().Where(wp => !PCWebItems.ContainsKey(wp.ItemTypeID.ToString())).ToArray();
                foreach (var wp in webpartsToRemove)
                {
                    this.WebPartManager1.DeleteWebPart(wp);
                }
            }
        }

        /// <summary>
        /// The base runs first; layout, hidden fields and script actions are applied only when no
        /// template change is pending. The script buffer is sent in either case.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (!IsNeedToChangeTemplate)
            {                    
                UpdateLayoutWidth();                    
                SetEditMode();
                UpdateSelectedTemplate();
                UpdateHiddens();
                SetTemplateActions();
                SetEmptyPageAndZones();
                // After a fresh template load or a global refresh, duplicate item types are
                // removed; views are re-arranged, with moves, only if something was actually
                // deleted.
                if (IsLoadNonPersonalizedWebPartsToPage || IsGlobalRefresh)
                {
                    if (VerityTabWebPartsNotDuplicated())
                    {
                        AutoArrangeViewsInTab(true);
                    }
                }
                if (CurrentTemplate.IsTimeslotTemplate)
                {
                    // Tells client script whether the timeslot perspective currently holds a
                    // calendar part.
                    var isCalendarTimeslotParam = LoadWebPart((int)ItemType.TimeSlotCalendar) != null ? "isCalendarTimeslot = true;" : "isCalendarTimeslot = false;";
                    AddJavaScriptCode(isCalendarTimeslotParam);
                }
            }
            if (_jsCode.Length > 0)
            {
                // ScriptManager registration sends the block on partial postbacks as well as full
                // ones; the Guid key keeps it from clashing with blocks registered earlier.
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), _jsCode.ToString(), true);
            }
        }

        /// <summary>
        /// Exposes the perspective type, the template's filter type and the presenter's external
        /// URL to client script through hidden fields, refreshed on every render.
        /// </summary>
        private void UpdateHiddens()
        {
            hidIsUserPerspective.Value = IsUserPerspective ? "1" : "0";
            hidTemplateFilterType.Value = CurrentTemplate.FilterType.ToString();
            hidQCUrl.Value = Presenter.ExternalUrl;
        }

        private void UpdatePersonalizedSetting()
        {
            // The session flag is read once and then cleared, so it applies to one request only;
            // bool.Parse throws unless the value is "True" or "False".
            if (HttpContext.Current.Session["PerspectiveDock"] != null)
            {
                IsPerspectivesLocked = bool.Parse(HttpContext.Current.Session["PerspectiveDock"].ToString());
                HttpContext.Current.Session["PerspectiveDock"] = null;
            }

            if (HttpContext.Current.Session["PerspectiveDock"] != null)
            {
                IsViewsLocked = bool.Parse(HttpContext.Current.Session["PerspectiveDock"].ToString());
                HttpContext.Current.Session["PerspectiveDock"] = null;
            }
        }

        /// <summary>
        /// The test-set prompt flag is cleared only when a TestSet part exists, so without that
        /// part the flag stays pending for a later request.
        /// </summary>
        private void SetTemplateActions()
        {
            // Open select test sets lightbox
            if (Presenter.IsNeedToSelectTestSet)
            {
                BasePCItem testSet = LoadWebPart((int)ItemType.TestSet);
                if (testSet != null)
                {
                    // Builds the action string that is nested in double quotes; a part id "x_1"
                    // yields SetPageLoadActions("OpenSelectTestSet();SetActiveWebPartID('x_1');");
                    string PageLoadActions = string.Format("OpenSelectTestSet();SetActiveWebPartID('{0}');", testSet.WebPartID);
                    AddJavaScriptCode(string.Format("SetPageLoadActions(\"{0}\");", PageLoadActions));
                    Presenter.IsNeedToSelectTestSet = false;
                }
            }
        }

        /// <summary>
        /// Queued URL tabs or scripts always turn the prompt off. Otherwise it is turned on only
        /// for the TestLab template with no test set chosen (SelectedTestSet 0); in any other case
        /// an earlier value is left as it was.
        /// </summary>
        private void SetIsNeedToSelectTestSet(int templateId)
        {
            if (Presenter.UrlTabs.Count != 0 || Presenter.JavaScriptToRun.Count != 0)
            {
                Presenter.IsNeedToSelectTestSet = false;
                return;
            }
            bool isTestLabTemplate = (templateId == (int)PCEntity.Template.TestLab && CurrentTemplate.SelectedTestSet == 0);
            if (isTestLabTemplate)
                Presenter.IsNeedToSelectTestSet = true;
        }

        /// <summary>
        /// Static so the static WebMethods, which have no page instance, can reach the
        /// session-scoped presenters; each access fetches the presenter again.
        /// </summary>
        public static ITasksPresenter TasksPresenter
        {
            get
            {
                return TypedSession.iPCPresenter.GetTasksPresenter();
            }
        }

        public static INotificationPresenter NotificationPresenter
        {
            get
            {
                return TypedSession.iPCPresenter.GetNotificationPresenter();
            }
        }

        public static IPALReportPresenter PALReportPresenter
        {
            get
            {
                return TypedSession.iPCPresenter.GetPALReportPresenter();
            }
        }

        /// <summary>
        /// Stored in ViewState so it survives postbacks; a missing or unparsable value reads as
        /// false.
        /// </summary>
        public bool IsGlobalRefresh
        {
            get
            {
                bool isGlobalOperation = false;
                if (ViewState["IsGlobalRefresh"] != null)
                {
                    bool.TryParse(ViewState["IsGlobalRefresh"].ToString(), out isGlobalOperation);
                }
                return isGlobalOperation;
            }
            set
            {
                ViewState["IsGlobalRefresh"] = value;
            }
        }
        #endregion Fields

        #region private Methods
        /// <summary>
        /// Records where the manager placed the new part and marks the manager dirty so the change
        /// is kept.
        /// </summary>
        void WebPartManager_WebPartAdded(object sender, WebPartEventArgs e)
        {
            BasePCItem item = e.WebPart as BasePCItem;
            if (item != null)
            {
                item.WebPartZoneID = e.WebPart.Zone.ID;
                item.WebPartIndex = e.WebPart.ZoneIndex;
                WebPartManager1.SetDirty();
            }
        }

        /// <summary>
        /// Same bookkeeping as for an add, applied after a part has been moved to another zone or
        /// position.
        /// </summary>
        void WebPartManager_WebPartMoved(object sender, WebPartEventArgs e)
        {
            BasePCItem item = e.WebPart as BasePCItem;
            if (item != null)
            {
                item.WebPartZoneID = e.WebPart.Zone.ID;
                item.WebPartIndex = e.WebPart.ZoneIndex;

                WebPartManager1.SetDirty();
            }
        }

        /// <summary>
        /// Raised before the part is removed, so the part is still in its zone when
        /// AutoArrangeViewsInTab counts and places the views. The LoadWebPart lookup also attaches
        /// the refresh handler before the delete hook runs.
        /// </summary>
        void WebPartManager1_WebPartDeleting(object sender, WebPartCancelEventArgs e)
        {
            BasePCItem item = e.WebPart as BasePCItem;
            if (item != null)
            {
                BasePCItem webPartToClose = LoadWebPart(item.WebPartID);
                webPartToClose.OnDeleteHandler();
            }
            AutoArrangeViewsInTab(true);
        }

        /// <summary>
        /// Clears any rows left from earlier, then builds one row with one top-aligned cell holding
        /// the layout table.
        /// </summary>
        void LoadLayout()
        {
            LayoutHolder.Rows.Clear();
            LayoutManagemnt layout = new LayoutManagemnt();
            TableRow tr = new TableRow();
            tr.VerticalAlign = VerticalAlign.Top;

            TableCell tc = new TableCell();
            // With no current template, the page falls back to the TestLab template through
            // ChangeTemplate, which also resets the presenter.
            if (CurrentTemplate == null)
            {
                ChangeTemplate((int)PCEntity.Template.TestLab);
                _logger.Warn("CurrentTemplate is null, resotre selected template to 1");
            }

            // Only LayoutType.Vertical gets the vertical layout; every other layout type gets the
            // two-row layout.
            Table layoutTable = CurrentTemplate.LayoutType.Equals(LayoutType.Vertical)
                                    ? layout.GetVerticalLayout("iPC")
                                    : layout.GetTwoRowsVerticalLayout("iPC");

            tc.Controls.Add(layoutTable);
            tr.Cells.Add(tc);
            LayoutHolder.Rows.Add(tr);
        }

        /// <summary>
        /// Add Webparts which are not user managed, and are always hidden (ex. trending, recent pages ...etc)
        /// </summary>
        /// <param name="id"></param>
        /// <param name="itemTypeID"></param>
        internal BasePCItem AddSubWebPart(string id, string itemTypeID)
        {
            // Unlike AddWebPart(string), the caller supplies the id, no duplicate check is made,
            // and AddWebPart is called with isSubControl true, so a part with no chosen zone goes
            // to zone 0 instead of throwing. An unknown item type returns null.
            BasePCItem itemAdded = null;

            if (this.PCWebItems.ContainsKey(itemTypeID))
            {
                PCWebItem pcWebItem = this.PCWebItems[itemTypeID];

                BasePCItem pcItem = new BasePCItem();
                pcItem.Title = pcWebItem.Name;
                pcItem.ItemType = pcWebItem.ItemType;
                // Filters are assigned after SetDefaults, so the part always starts with an empty
                // filter dictionary; the template's filter mode, date range and custom value then
                // override the defaults only when they are set.
                pcItem.SetDefaults(pcWebItem.ItemType);
                pcItem.WebPartID = id;
                pcItem.Filters = new Dictionary<string, string>();
                if (pcWebItem.DefaultFilterMode.HasValue)
                {
                    pcItem.FilterMode = pcWebItem.DefaultFilterMode.Value;
                }
                if (pcWebItem.DefaultDateRangeType.HasValue)
                    {
                        pcItem.FilterDateType = pcWebItem.DefaultDateRangeType.Value;
                    
                }
                if (!string.IsNullOrEmpty(pcWebItem.CustomValue))
                    {
                        pcItem.CustomValue = pcWebItem.CustomValue;
                    }
                itemAdded = AddWebPart(pcItem, true);
            }
            // Runs only when the item type is in PCWebItems and a part was added; otherwise null
            // is returned.
            if (itemAdded != null)
            {
                itemAdded.Hidden = true;
                itemAdded.AlwaysHidden = true;
                // Hidden parts still get their presenter refresh method, so a refresh can reach
                // them.
                itemAdded.OnRefreshHandler = Presenter.GetRefreshMethod(itemAdded.ItemType);
            }
            return itemAdded;
        }

        /// <summary>
        /// Returns null both for an item type missing from PCWebItems and for one already on the
        /// active tab.
        /// </summary>
        protected override IBasePCItem AddWebPart(string itemTypeID)
        {
            BasePCItem itemAdded = null;

            if (this.PCWebItems.ContainsKey(itemTypeID))
            {
                PCWebItem pcWebItem = this.PCWebItems[itemTypeID];

                BasePCItem pcItem = new BasePCItem();
                pcItem.Title = pcWebItem.Name;
                pcItem.ItemType = pcWebItem.ItemType;
                pcItem.SetDefaults(pcWebItem.ItemType);
                // Removing hyphens leaves the Guid as hex digits and underscores.
                pcItem.WebPartID = Guid.NewGuid().ToString().Replace('-', '_');
                pcItem.Filters = new Dictionary<string, string>();
                if (pcWebItem.DefaultFilterMode.HasValue)
                {
                    pcItem.FilterMode = pcWebItem.DefaultFilterMode.Value;
                }
                if (pcWebItem.DefaultDateRangeType.HasValue)
                {
                    pcItem.FilterDateType = pcWebItem.DefaultDateRangeType.Value;

                }
                if (!string.IsNullOrEmpty(pcWebItem.CustomValue))
                {
                    pcItem.CustomValue = pcWebItem.CustomValue;
                }
                // The check runs after the item is built because it needs the resolved ItemType;
                // TestHost and TimeSlotCalendar count as the same kind here (see IsItemExists).
                if (IsItemExists(pcItem.ItemType))
                {
                    _logger.Debug("error while trying to addwebpart, webpart exists");
                    return null;
                }

                itemAdded = AddWebPart(pcItem, false);
            }
            return itemAdded;
        }

        /// <summary>
        /// Chooses a zone and adds the part at the end of it. In the two-row layout the template's
        /// ZoneInLayout is an index into the manager's Zones. Otherwise the zone with the fewest
        /// parts wins, and the strict "&lt;" keeps the earliest zone on ties: with counts 2, 1, 1
        /// the second zone is chosen and the part goes in at index 1.
        /// </summary>
        internal BasePCItem AddWebPart(BasePCItem pcItem, bool isSubControl = false)
        {
            WebPartZoneBase zone = null;
            // int.MaxValue makes the first zone examined always win the first comparison.
            int zoneCount = int.MaxValue;

            if (CurrentTemplate.LayoutType == LayoutType.TwoRawLayout)
            {
                TemplateWebItem templateWebItem = CurrentTemplate.GetItemByItemType(pcItem.ItemType);
                if (templateWebItem != null && !string.IsNullOrEmpty(templateWebItem.ZoneInLayout))
                {
                    pcItem.ZoneInLayout = templateWebItem.ZoneInLayout;
                    // int.Parse throws on a non-numeric ZoneInLayout, and an index past the last
                    // zone throws as well.
                    zone = WebPartManager1.Zones[int.Parse(pcItem.ZoneInLayout)];

                    zoneCount = zone.WebParts.Count;
                }
            }
            else
            {
                foreach (WebPartZoneBase z in WebPartManager1.Zones)
                {
                    if (z.WebParts.Count < zoneCount)
                    {
                        zoneCount = z.WebParts.Count;
                        zone = z;
                    }
                }
            }
            
            // No zone is chosen when the two-row template has no ZoneInLayout for this item type,
            // or when there are no zones. User-added parts then fail with a translated error,
            // while sub parts fall back to the end of zone 0.
            if (zone == null)
            {
                if (!isSubControl)
                {
                    throw new Exception(Translate("UnableToAddWebpart"));
                }
                else
                {
                    zone = WebPartManager1.Zones[0];
                    zoneCount = zone.WebParts.Count;
                }
            }
            return (BasePCItem)WebPartManager1.AddWebPart(pcItem, zone, zoneCount);
        }

        /// <summary>
        /// TestHost and TimeSlotCalendar are treated as one slot: asking to delete either removes
        /// whichever is found, TestHost first. If nothing matches, an error is logged and nothing
        /// is deleted.
        /// </summary>
        protected override void DeleteWebPart(int itemTypeID)
        {
            _logger.Entry("DeleteWebPart");
            BasePCItem basePCItem;
            if (itemTypeID == (int)ItemType.TestHost || itemTypeID == (int)ItemType.TimeSlotCalendar)
            {
                basePCItem = LoadWebPart((int)ItemType.TestHost) ??
                        LoadWebPart((int)ItemType.TimeSlotCalendar);
            }
            else
            {
                basePCItem = LoadWebPart(itemTypeID);
            }
            if (basePCItem != null)
                WebPartManager1.DeleteWebPart(basePCItem);
            else
                _logger.Error("unable to find webpart with itemTypeID :" + itemTypeID);
            _logger.Exit("DeleteWebPart");
        }
        #endregion private Methods

        /// <summary>
        /// Set by client script in a hidden field; empty when no part is active.
        /// </summary>
        protected override string ActiveWebPartID
        {
            get { return HidActiveWebPartID.Value; }
        }

        /// <summary>
        /// Backed by a hidden field that the client and the server share; it is cleared at
        /// PreRenderComplete.
        /// </summary>
        public string DirtyWebParts
        {
            get { return hidDirtyWebParts.Value; }
            set { hidDirtyWebParts.Value = value; }
        }

        protected override AJAXWebPartManager DashboardWebPartManager
        {
            get
            {
                return WebPartManager1;
            }
        }

        /// <summary>
        /// Collects the arrangeable parts from the given zones, skipping always-hidden parts and
        /// the filter-configuration view. Non-user templates also skip hidden parts. The layout
        /// then depends on the count: one part fills the screen, two sit at the top of the first
        /// two zones at full height, and three to six alternate between the first two zones at
        /// normal size. With more than six parts nothing changes.
        /// </summary>
        protected override void AutoArrangeViewsInTab(IList<WebPartZone> zones, bool moveViews)
        {
            List<BasePCItem> items = new List<BasePCItem>();

            foreach (WebPartZone z in zones)
            {
                foreach (BasePCItem item in z.WebParts)
                {
                    if (!item.AlwaysHidden && item.ItemType != ItemType.StackViewConfigFiltering)
                    {
                        //add normal webparts
                        if (CurrentTemplate.IsUserTemplate || !item.Hidden)
                        {
                            items.Add(item);
                        }
                    }
                }
            }

            switch (items.Count)
            {
                case 0:
                    break;
                case 1:
                    BasePCItem item = items[0];
                    item.IsFullScreen = true;
                    item.Hidden = false;
                    break;
                case 2:
                    BasePCItem item1 = items[0];
                    BasePCItem item2 = items[1];
                    item1.Hidden = false;
                    item2.Hidden = false;
                    item1.IsFullScreen = false;
                    item2.IsFullScreen = false;

                    item1.IsFullHeigth = true;
                    item2.IsFullHeigth = true;

                    if (moveViews)
                    {
                        WebPartManager1.MoveWebPart(item1, zones[0], 0);
                        WebPartManager1.MoveWebPart(item2, zones[1], 0);
                    }
                    break;
                // ReSharper disable RedundantCaseLabel
                case 3:
                case 4:
                case 5:
                case 6:
                    // ReSharper restore RedundantCaseLabel
                    for (int i = 0; i < items.Count; i++)
                    {
                        BasePCItem view = items[i];
                        view.SetNormalSize();
                        view.Hidden = false;
                        int placeIndex = 0;
                        // Placement for three to six parts: i=0 goes to zone 0 at index 0, i=1 to
                        // zone 1 at 0, i=2 to zone 0 at 1, i=3 to zone 1 at 1, and i=4 to zone 0
                        // at 2.
                        if (i != 0)
                            placeIndex = i / 2;

                        if (moveViews)
                            WebPartManager1.MoveWebPart(view, zones[i % 2], placeIndex);
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the first part with the given WebPartID, or null. Cast assumes every part in the
        /// manager is a BasePCItem and throws otherwise. Each lookup re-attaches the presenter's
        /// refresh method, so callers can call OnRefreshHandler right away.
        /// </summary>
        public BasePCItem LoadWebPart(string webPartID)
        {
            BasePCItem webpart = WebPartManager1.WebParts.Cast<BasePCItem>()
                .FirstOrDefault(wp => webPartID == wp.WebPartID);
            if (webpart != null)
            {
                webpart.OnRefreshHandler = Presenter.GetRefreshMethod(webpart.ItemType);
            }
            return webpart;
        }

        /// <summary>
        /// Same as the id lookup, but matches on item type id and searches every part in the
        /// manager, including the always-hidden sub parts.
        /// </summary>
        public BasePCItem LoadWebPart(int itemTypeID)
        {
            BasePCItem webpart = WebPartManager1.WebParts.Cast<BasePCItem>()
                .FirstOrDefault(wp => itemTypeID == wp.ItemTypeID);
            if (webpart != null)
            {
                webpart.OnRefreshHandler = Presenter.GetRefreshMethod(webpart.ItemType);
            }
            return webpart;
        }

        /// <summary>
        /// Searches only the active tab's zones and returns the first full-screen part, or null.
        /// </summary>
        public BasePCItem LoadFullScreenWebPart()
        {
            foreach (WebPartZone wpz in ActiveTabZones)
                foreach (BasePCItem basePCItem in wpz.WebParts)
                {
                    if (basePCItem.IsFullScreen)
                        return basePCItem;
                }
            return null;
        }

        

        /// <summary>
        /// Created on first access and reused for the rest of this page instance.
        /// </summary>
        public DataHelper DataHelper
        {
            get { return _dataHelper ?? (_dataHelper = new DataHelper()); }
        }

        /// <summary>
        /// Null when the hidden field is empty or names no part on the page.
        /// </summary>
        public BasePCItem ActiveWebPart
        {
            get { return LoadWebPart(ActiveWebPartID); }
        }

        public AJAXWebPartManager PageWebPartManager { get { return WebPartManager1; } }

        /// <summary>
        /// Appended as is to the buffer sent in OnPreRender; the caller provides complete
        /// statements.
        /// </summary>
        public void AddJavaScriptCode(string jsCode)
        {
            _jsCode.Append(jsCode);
        }

        [System.Web.Services.WebMethod]
        public static string[] ViewReport(int trendReportID, int clientWidth, int clientHeight, bool isNewReport)
        {
            // Result shape: [0] is "1" on success and "0" otherwise, [1] is the report name and
            // [2] its id. Both stay null when the report is not found.
            Report report = ReportsManager.LoadReport(trendReportID);
            string[] result = new string[3];
            result[0] = "0";
            if (report != null)
            {
                report.ClientWidth = clientWidth;
                report.ClientHeight = clientHeight;
                report.IsNewReport = isNewReport;
                // The loaded report and the client size are kept in session under a per-report
                // key, for example "ReportObject_42", for a later request to use.
                string key = String.Format("ReportObject_{0}", trendReportID);
                HttpContext.Current.Session[key] = report;
                result[0] = "1";
                result[1] = report.Name;
                result[2] = trendReportID.ToString();
            }
            return result;
        }

        [System.Web.Services.WebMethod]
        public static string[] ViewPALReportFromOnline(int reportID, int clientWidth, int clientHeight, bool isNewReport, bool isFromDLT, string runId)
        {

            // When a presenter exists, the run id is mapped to its QC run id and cached report
            // data is cleared. int.Parse throws on a non-numeric runId. Without a presenter the
            // call goes straight to ViewPALReport, which reports "0".
            IXVEVO.PC.PAL.PresentationModel.PresenterImpl.Presenter presenter = PresenterManager.GetPresenter(reportID);
            if (presenter != null)
            {
                int qcRunId = RunCacheManager.Instance.GetRunContext(int.Parse(runId)).QcRunId;
                presenter.SelectedRunningTestID = qcRunId.ToString();
                // Clear the DataObject cache - to get the relevant results
                presenter.GetDataSetsPresenter().ClearReportData();
            }
            return ViewPALReport(reportID, clientWidth, clientHeight, isNewReport, isFromDLT);
        }

        [System.Web.Services.WebMethod]       
        public static string[] ViewPALReport(int reportID, int clientWidth, int clientHeight, bool isNewReport, bool isFromDLT)
        {
            // Same result shape as ViewReport.
            IXVEVO.PC.PAL.PresentationModel.PresenterImpl.Presenter presenter = PresenterManager.GetPresenter(reportID);  
            string[] result = new string[3];
            result[0] = "0";  
            if (presenter != null)
            {
                // IsNewReport is set only when true, so a later call with false never resets an
                // earlier true; IsFromDLT is assigned on every call.
                if (isNewReport)
                {
                    presenter.IsNewReport = isNewReport;

                }
                presenter.IsFromDLT = isFromDLT;
                presenter.GetDashboardPresenter().Load();
                presenter.GetDashboardPresenter().ClientWidth = clientWidth;
                presenter.GetDashboardPresenter().ClientHeight = clientHeight;

                result[0] = "1";
                result[1] = presenter.Name;
                result[2] = presenter.ReportId.ToString();                
            }
            return result;            
        }

        [System.Web.Services.WebMethod]
        public static IEnumerable<RadTreeNodeData> GetTestSetNodes(RadTreeNodeData node)
        {
            // Expands one test-set tree node by handing it to the shared tree control together
            // with the business-layer type it should use.
            return ManageLoadTest.Controls.EntityTreeControl.GetNodes(node, typeof(ITestSetsTreeBL).AssemblyQualifiedName);
        }

        /// <summary>
        /// Gets a list of discussions for the last week
        /// </summary>
        /// <returns>A list of discussions for the last week</returns>
        [System.Web.Services.WebMethod]
        public static ICollection<IGroupTrace> GetLastWeekDiscussions()
        {
            // Only the dictionary's values are returned; the keys are dropped.
            return NotificationPresenter.GetLastWeekDiscussions().Values;
        }

        [System.Web.Services.WebMethod]
        public static void UpdateRSSTag(String tag)
        {
            // Stored in session for later requests to read.
            HttpContext.Current.Session["Tag"] = tag;
        }

        [System.Web.Services.WebMethod]
        public static string GetHTMLResults(int resultID)
        {
            // The result name and the external session id are passed to the download manager,
            // which returns the link to the zipped HTML report.
            var sessionID = TypedSession.ExternalSessionID;
            var result = BLRegistry.Resolve<IResultBL>().Get(resultID).Name;
            
            var linkToZipFile = new DownloadManager(sessionID).DownloadHtmlReport(resultID, result, sessionID);
            //update path to allow URL

            return linkToZipFile.Replace("\\", "//");
        }

        /// <summary>
        /// Order matters: the presenter is cleared first, so the new TemplateId and the settings
        /// built from it are not wiped. The template-driven flags are recomputed afterwards.
        /// </summary>
        public void ChangeTemplate(int templateId)
        {       
            ClearPresenter();
            Presenter.TemplateId = templateId;
            
            InitTemplateSettings();
            UpdateSelectedTemplate();
            SetIsNeedToSelectTestSet(templateId);
        }

        private void UpdateSelectedTemplate()
        {
            // If the id has no template entry, the first key the dictionary enumerates is used
            // instead; with an empty dictionary the id is kept as is.
            int templateId = Presenter.TemplateId;
            //For search took the first template
            if (!PCWebItemHelper.TemplateWebParts.ContainsKey(templateId))
            {
                foreach (KeyValuePair<int, iPCTemplate> template in PCWebItemHelper.TemplateWebParts)
                {
                    templateId = template.Key;
                    break;
                }
            }
            SelectedTemplate = templateId;
        }

        /// <summary>
        /// Copies the docking style typed by the client into PaneDocking.
        /// </summary>
        protected void DockingStyle_TextChanged(object sender, EventArgs e)
        {
            PaneDocking = UserDockingStyle.Text;
        }

        /// <summary>
        /// Removes every part on the page, then adds each template view through AddWebPart, which
        /// returns null for duplicates and unknown types, and applies the view's own filter, date
        /// range and custom value. Views are arranged without moving them. Exceptions are logged
        /// and not rethrown, so a failure part-way leaves only the views added so far.
        /// </summary>
        private void LoadNonPersonalizedWebPartsToPage(bool reloadTemplate = false)
        {
            try
            {
                _logger.Entry("LoadNonPersonalizedWebPartsToPage");
                int templateId = Presenter.TemplateId;
                if (IsLoadNonPersonalizedWebPartsToPage || reloadTemplate)
                {
                    DeleteWebPartsOnPage();
                    if (PCWebItemHelper.TemplateWebParts.ContainsKey(templateId))
                    {
                        var perspective = PCWebItemHelper.TemplateWebParts[templateId];
                        
                        foreach (TemplateWebItem view in perspective.Items)
                        {
                            string add = ((int)view.ItemType).ToString();
                            IBasePCItem webPartAdded = AddWebPart(add);
                            if (webPartAdded != null)
                            {
                                if (view.DefaultFilterMode.HasValue)
                                {
                                    webPartAdded.FilterMode = view.DefaultFilterMode.Value;
                                }
                                if (view.DefaultDateRangeType.HasValue)
                                {
                                    webPartAdded.FilterDateType = view.DefaultDateRangeType.Value;
                                }
                                if (!string.IsNullOrEmpty(view.CustomValue))
                                {
                                    webPartAdded.CustomValue = view.CustomValue;
                                }
                            }
                        }
                        AutoArrangeViewsInTab(false);
                    }
                    if (!reloadTemplate)
                    {
                        // The reload from Page_Load skips this step; only the normal load records
                        // the template as personalized.
                        SetPersonalizedTemplate(templateId);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
            finally
            {
                _logger.Exit("LoadNonPersonalizedWebPartsToPage");
            }
        }

        /// <summary>
        /// True only when there is a current template and its ID is not in PersonalizedTemplates; a
        /// null template gives false.
        /// </summary>
        private bool IsLoadNonPersonalizedWebPartsToPage
        {
            get
            {
                bool loadNonPersonalizedWebPartsToPage = false;
                iPCTemplate template = CurrentTemplate;
                if (template != null && !PersonalizedTemplates.Contains(template.ID))
                {
                    loadNonPersonalizedWebPartsToPage = true;
                }
                return loadNonPersonalizedWebPartsToPage;
            }
        }

        /// <summary>
        /// Registers the page's script and stylesheet includes on the first load, each under its
        /// own key.
        /// </summary>
        void RegisterJSCode()
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "json2.min.js", ResolveUrl("~/JS/json2.min.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "jquery.js", ResolveUrl("~/Lib/jQuery/jQuery.min.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "jquery-ui.js", ResolveUrl("~/Lib/jQueryUI/jquery-ui.min.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "mustache.min.js", ResolveUrl("~/JS/mustache.min.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "d3.v3.min.js", ResolveUrl("~/JS/d3.v3.min.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "angular.min.js", ResolveUrl("~/Lib/angular/angular.min.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "angular-route.min.js", ResolveUrl("~/Lib/angular/angular-route.min.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "localization.js", ResolveUrl("~/HTML/StartPage/js/localization.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "moduleConfiguration.js", ResolveUrl("~/HTML/Common/js/moduleConfiguration.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "smallDirectives.js", ResolveUrl("~/HTML/Common/js/directives/smallDirectives.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "dropDown.js", ResolveUrl("~/HTML/Common/js/directives/dropDown.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "datePicker.js", ResolveUrl("~/HTML/Common/js/directives/datePicker.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "filter.js", ResolveUrl("~/HTML/Common/js/directives/filter.js"));
            PageHeaderManager.RegisterStylesheetLink(this, "style.css", ResolveUrl("~/HTML/Common/style/style.css"), true);
            PageHeaderManager.RegisterJavascriptInclude(this, "List.min.js", ResolveUrl("~/JS/List.min.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "jquery.elastic.source.js", ResolveUrl("~/JS/jquery.elastic.source.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "jquery.tools.min.js", ResolveUrl("~/JS/jquery.tools.min.js"));
            

            PageHeaderManager.RegisterJavascriptInclude(this, "Default.ascx.js", ResolveUrl("~/PCWeb/Default.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "Toolbar.ascx.js", ResolveUrl("~/PCWeb/Toolbar.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "ItemMenuControl.js", ResolveUrl("~/PCWeb/ItemMenuControl.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "TrendReportList.ascx.js", ResolveUrl("~/PCWeb/TrendReportList.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "PALReports.ascx.js", ResolveUrl("~/PCWeb/PALReports.ascx.js"));    
            PageHeaderManager.RegisterJavascriptInclude(this, "PALReportsTree.ascx.js", ResolveUrl("~/PCWeb/PALReportsTree.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "PALDataSets.ascx.js", ResolveUrl("~/PCWeb/PALDataSets.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "PALDataSetsTree.ascx.js", ResolveUrl("~/PCWeb/PALDataSetsTree.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "PALFlow.ascx.js", ResolveUrl("~/PCWeb/PALFlow.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "TridPAL.js", ResolveUrl("~/PCWeb/TridPAL.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "TestResources.ascx.js", ResolveUrl("~/PCWeb/TestResources.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "MonitorProfiles.ascx.js", ResolveUrl("~/PCWeb/MonitorProfiles.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "AnalysisTemplates.ascx.js", ResolveUrl("~/PCWeb/AnalysisTemplates.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "TestList.ascx.js", ResolveUrl("~/PCWeb/TestList.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "EntityTreeControl.js", ResolveUrl("~/ManageLoadTest/Controls/EntityTreeControl.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "CombTree.ascx.js", ResolveUrl("~/ManageLoadTest/Controls/CombTree.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "AUTHost.ascx.js", ResolveUrl("~/PCWeb/AUTHost.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "ProjectHosts.ascx.js", ResolveUrl("~/PCWeb/ProjectHosts.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "RelatedTopology.ascx.js", ResolveUrl("~/PCWeb/RelatedTopology.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "VugenScripts.ascx.js", ResolveUrl("~/PCWeb/VugenScripts.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "LastRuns.ascx.js", ResolveUrl("~/PCWeb/LastRuns.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "HostAllocation.ascx.js", ResolveUrl("~/PCWeb/HostAllocation.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "EventLog.ascx.js", ResolveUrl("~/PCWeb/EventLog.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "RunsResults.ascx.js", ResolveUrl("~/PCWeb/RunsResults.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "TestsetsTree.ascx.js", ResolveUrl("~/PCWeb/TestsetsTree.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "TestPlanTree.ascx.js", ResolveUrl("~/PCWeb/TestPlanTree.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "PALPlanTree.js", ResolveUrl("~/PCWeb/Pal/PALPlanTree.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "TestPlan.ascx.js", ResolveUrl("~/PCWeb/TestPlan.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "TopologiesTree.ascx.js", ResolveUrl("~/PCWeb/TopologiesTree.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "Topologies.ascx.js", ResolveUrl("~/PCWeb/Topologies.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "RunsTrend.ascx.js", ResolveUrl("~/PCWeb/RunsTrend.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "TimeSlotView.ascx.js", ResolveUrl("~/PCWeb/TimeSlotView.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "TimeSlotCalendarView.ascx.js", ResolveUrl("~/PCWeb/TimeSlotCalendarView.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "Attachments.ascx.js", ResolveUrl("~/PCWeb/Attachments/Attachments.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "GenericTreeView.ascx.js", ResolveUrl("~/General/GenericTreeView.ascx.js"));

            PageHeaderManager.RegisterStylesheetLink(this, "Styles.css", ResolveUrl("~/PCWeb/Styles.css"), true);
            PageHeaderManager.RegisterStylesheetLink(this, "StartPageStyles.css", ResolveUrl("~/HTML/StartPage/style/style.css"), true);
            PageHeaderManager.RegisterStylesheetLink(Page, "Trid.css", ResolveUrl("~/General/Trid.css"), true);

            PageHeaderManager.RegisterJavascriptInclude(this, "WindowOperations.js", ResolveUrl("~/JS/WindowOperations.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "Logout.js", ResolveUrl("~/JS/Logout.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "Moment.js", ResolveUrl("~/JS/Moment.js"));
            // The graph library reads mxBasePath when it loads, so this script is added at the top
            // of the page header, before mxClient.js is included.
            Page.Header.Controls.AddAt(0, new LiteralControl("<script type=\"text/javascript\">mxBasePath = '/loadtest/Lib/mxgraph';</script>"));
            PageHeaderManager.RegisterJavascriptInclude(this, "mxClient.js", ResolveUrl("~/Lib/mxgraph/js/mxClient.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "ui-bootstrap-tpls-0.10.0.min.js", ResolveUrl("~/Lib/ui-bootstrap/ui-bootstrap-tpls-0.10.0.min.js"));
            PageHeaderManager.RegisterStylesheetLink(this, "ui-grid-4.0.4.min.css", ResolveUrl("~/Lib/ng-grid/ui-grid-4.0.4.min.css"), true);
            PageHeaderManager.RegisterJavascriptInclude(this, "ui-grid-4.0.4.min.js", ResolveUrl("~/Lib/ng-grid/ui-grid-4.0.4.min.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "splitter.js", ResolveUrl("~/topology/splitter.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "staticData.js", ResolveUrl("~/topology/staticData.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "hostProperties.js", ResolveUrl("~/topology/hostProperties.js"));
            PageHeaderManager.RegisterStylesheetLink(this, "ui.dynatree.css", ResolveUrl("~/Lib/dynatree/skin-vista/ui.dynatree.css"), true);
            PageHeaderManager.RegisterJavascriptInclude(this, "jquery.dynatree.js", ResolveUrl("~/Lib/dynatree/jquery.dynatree.js"));
            PageHeaderManager.RegisterStylesheetLink(this, "topologyDesigner.css", ResolveUrl("~/topology/topologyDesigner.css"), true);        
            PageHeaderManager.RegisterJavascriptInclude(this, "dialogService.js", ResolveUrl("~/HTML/Common/js/services/dialogService.js"));        
            PageHeaderManager.RegisterJavascriptInclude(this, "topologyDesigner.js", ResolveUrl("~/topology/topologyDesigner.js"));

            // A missing or unparsable isMinify setting counts as false, which includes the
            // separate filter widget sources; true includes the bundled filter.min files instead.
            bool isMinify = false;
            bool.TryParse(ConfigurationManager.AppSettings["isMinify"], out isMinify);

            if (isMinify)
            {
                PageHeaderManager.RegisterJavascriptInclude(this, "filter.min.js", ResolveUrl("~/HTML/Common/js/widgets/filter.min.js"));
                PageHeaderManager.RegisterStylesheetLink(this, "filter.min.css", ResolveUrl("~/HTML/Common/js/widgets/filter.min.css"), true);
            }
            else  
            {              
                PageHeaderManager.RegisterJavascriptInclude(this, "sec-filter.module.js", ResolveUrl("~/HTML/Common/js/widgets/sec-filter.component/sec-filter.module.js"));
                PageHeaderManager.RegisterJavascriptInclude(this, "sec-filter.service.js", ResolveUrl("~/HTML/Common/js/widgets/sec-filter.component/sec-filter.service.js"));
                PageHeaderManager.RegisterJavascriptInclude(this, "sec-filter.factory.js", ResolveUrl("~/HTML/Common/js/widgets/sec-filter.component/sec-filter.factory.js"));
                PageHeaderManager.RegisterJavascriptInclude(this, "sec-filter.component.js", ResolveUrl("~/HTML/Common/js/widgets/sec-filter.component/sec-filter.component.js"));
                PageHeaderManager.RegisterJavascriptInclude(this, "sec-filter-box.component.js", ResolveUrl("~/HTML/Common/js/widgets/sec-filter.component/sec-filter-box.component.js"));
                PageHeaderManager.RegisterJavascriptInclude(this, "sec-select.component.js", ResolveUrl("~/HTML/Common/js/widgets/sec-select.component/sec-select.component.js"));
                PageHeaderManager.RegisterJavascriptInclude(this, "sec-filter-head.component.js", ResolveUrl("~/HTML/Common/js/widgets/sec-filter.component/sec-filter-head.component.js"));
                PageHeaderManager.RegisterJavascriptInclude(this, "sec-filter-switch.component.js", ResolveUrl("~/HTML/Common/js/widgets/sec-filter-switch.component/sec-filter-switch.component.js"));
                PageHeaderManager.RegisterJavascriptInclude(this, "sec-filter-switch.factory.js", ResolveUrl("~/HTML/Common/js/widgets/sec-filter-switch.component/sec-filter-switch.factory.js"));

                PageHeaderManager.RegisterStylesheetLink(this, "sec-filter.component.css", ResolveUrl("~/HTML/Common/js/widgets/sec-filter.component/sec-filter.component.css"), true);
                PageHeaderManager.RegisterStylesheetLink(this, "sec-filter-box.component.css", ResolveUrl("~/HTML/Common/js/widgets/sec-filter.component/sec-filter-box.component.css"), true);
                PageHeaderManager.RegisterStylesheetLink(this, "sec-select.component.css", ResolveUrl("~/HTML/Common/js/widgets/sec-select.component/sec-select.component.css"), true);
                PageHeaderManager.RegisterStylesheetLink(this, "sec-filter-switch.component.css", ResolveUrl("~/HTML/Common/js/widgets/sec-filter-switch.component/sec-filter-switch.component.css"), true);
            }
            PageHeaderManager.RegisterJavascriptInclude(this, "bootstrap-datepicker.js", ResolveUrl("~/Lib/date-picker/js/bootstrap-datepicker.js"));
            PageHeaderManager.RegisterStylesheetLink(this, "bootstrap-datepicker3.css", ResolveUrl("~/Lib/date-picker/css/bootstrap-datepicker3.css"), true);
        }

        /// <summary>
        /// RadToolBar and RadMenu get two skins each; the other Telerik controls get one.
        /// </summary>
        private void RegisterTelerikSkins()
        {
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar), Skins.FireFly);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar), Skins.Gray);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox), Skins.FireFly);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadMenu), Skins.FireFly);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadMenu), Skins.Black);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTabStrip), Skins.FireFly);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid), Skins.FireFly);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadSplitter), Skins.FireFly);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadWindow), Skins.FireFly);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadScheduler), Skins.FireFly);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadCalendar), Skins.FireFly);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadInputControl), Skins.FireFly);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTreeView), Skins.FireFly);
            
        }

        /// <summary>
        /// Looks only at the active tab's zones. TestHost and TimeSlotCalendar count as one kind:
        /// asking for TestHost returns true when only a TimeSlotCalendar is present, and the
        /// reverse.
        /// </summary>
        public bool IsItemExists(ItemType itemType)
        {
            foreach (WebPartZone wpz in ActiveTabZones)
                foreach (BasePCItem basePCItem in wpz.WebParts)
                {
                    if ((itemType == ItemType.TestHost || itemType == ItemType.TimeSlotCalendar) &&
                        (basePCItem.ItemType == ItemType.TestHost ||
                         basePCItem.ItemType == ItemType.TimeSlotCalendar))
                    {
                        return true;
                    }
                    if (basePCItem.ItemType == itemType)
                        return true;
                }
            return false;
        }
        
        /// <summary>
        /// Works out column widths for the vertical layout. A full-screen part in zone "iPC_A_Zone"
        /// gives the left column 100%, and one in any other zone gives the right column 100%. With
        /// no full-screen part, an empty zone gives its column 0% and the other column 100%. Every
        /// other case is 50/50. Other layout types keep the cleared widths.
        /// </summary>
        private void UpdateLayoutWidth()
        {
            bool haslayoutFullWidthWebpartWithContnet = false;
            bool noActiveZones = false;
            String fullWidthWebpartId = null;

            foreach (WebPartZone zone in ActiveTabZones)
            {
                int activeWebpartsCount = 0;
                foreach (BasePCItem webpart in zone.WebParts)
                {
                    if (webpart.IsFullScreen)
                    {
                        haslayoutFullWidthWebpartWithContnet = true;
                        fullWidthWebpartId = (webpart.Zone.ID == "iPC_A_Zone") ? "Vertical_Left" : "Vertical_Right";
                    }
                    if (!webpart.AlwaysHidden && !webpart.Hidden)
                    {
                        activeWebpartsCount++;
                    }
                }
                // An empty zone is noted only while no full-screen part has been seen. When both
                // zones are empty, the last one in ActiveTabZones decides: empty A then empty B
                // gives the left column 100%.
                if (activeWebpartsCount == 0 && !haslayoutFullWidthWebpartWithContnet)
                {
                    noActiveZones = true;
                    fullWidthWebpartId = (zone.ID == "iPC_A_Zone") ? "Vertical_Left" : "Vertical_Right";
                }
            }

            // Widths from earlier renders are cleared before the new ones are set.
            foreach (TableRow row in LayoutHolder.Rows)
                foreach (TableCell cell in row.Cells)
                {
                    cell.Style["Width"] = "";
                }
            if (CurrentTemplate.LayoutType.Equals(LayoutType.Vertical))
            {
                if (haslayoutFullWidthWebpartWithContnet || noActiveZones)
                {
                    if ((fullWidthWebpartId == "Vertical_Left" && haslayoutFullWidthWebpartWithContnet) || (fullWidthWebpartId == "Vertical_Right" && noActiveZones && !haslayoutFullWidthWebpartWithContnet))
                    {
                        ((TableCell)LayoutHolder.FindControl("Vertical_Left")).Style["Width"] = "100%";
                        ((TableCell)LayoutHolder.FindControl("Vertical_Right")).Style["Width"] = "0%";
                    }
                    else
                    {
                        ((TableCell)LayoutHolder.FindControl("Vertical_Left")).Style["Width"] = "0%";
                        ((TableCell)LayoutHolder.FindControl("Vertical_Right")).Style["Width"] = "100%";
                    }
                }
                else
                {
                    ((TableCell)LayoutHolder.FindControl("Vertical_Left")).Style["Width"] = "50%";
                    ((TableCell)LayoutHolder.FindControl("Vertical_Right")).Style["Width"] = "50%";
                }
            }
        }

        public string SelectedTestName
        {
            get { return Presenter.GetTestSetPresenter().SelectedTestName; }
        }

        public string SelectedTestRun
        {
            get { return Presenter.GetRunsPresenter().SelectedRunName; }
        }

        /// <summary>
        /// Sets IsGlobalRefresh so OnPreRender de-duplicates and re-arranges the views, rebuilds
        /// the template settings, then calls the refresh handler of every part on the active tab.
        /// </summary>
        public void Refresh()
        {
            IsGlobalRefresh = true;
            InitTemplateSettings();

            foreach (WebPartZone wpz in ActiveTabZones)
                foreach (BasePCItem wp in wpz.WebParts)
                {
                    BasePCItem webpart = LoadWebPart(wp.WebPartID);
                    if (webpart != null)
                    {
                        webpart.OnRefreshHandler = Presenter.GetRefreshMethod(webpart.ItemType);
                        webpart.OnRefreshHandler();
                    }
                }
        }

        /// <summary>
        /// False when there is no current template.
        /// </summary>
        public bool IsUserPerspective
        {
            get
            {
                bool isUserTemplate = false;
                if (CurrentTemplate != null)
                {
                    isUserTemplate = CurrentTemplate.IsUserTemplate;
                }
                return isUserTemplate;
            }
        }

        private void SetEmptyPageAndZones()
        {
            // An empty page gets a prompt to pick views, and a non-user template is removed from
            // the personalized list so the next load rebuilds its views.
            if (NumberOfWebPartsOnPage == 0)
            {
                TableCell tc = LayoutHolder.Rows[0].Cells[0];
                message oMessage = (message)Page.LoadControl("~/PCWeb/UC/message.ascx");
                oMessage.addval(Translate("EmptyPerspective"), Translate("SelectViews"), Translate("imgEmptyPerspective"), "img_noPerspective", "javascript:ExpandAddItems();");
                // Index 1 puts the message after the layout table that LoadLayout placed at index
                // 0 of the same cell.
                tc.Controls.AddAt(1, oMessage);
                if (!CurrentTemplate.IsUserTemplate)
                {
                    RemovePersonalizedTemplate(CurrentTemplate.ID); //if template is not personalized delete it again to reload views from DB
                }
            }
            // A zone's container is shown only when the zone holds parts or the page is in edit
            // mode.
            foreach (WebPartZone zone in ActiveTabZones)
            {
                zone.Parent.Visible = zone.WebParts.Count > 0 || IsEditMode;
            }
        }

        private void UpdateClientHeightWidth()
        {
            // int.Parse throws if a hidden field holds a non-numeric value; the fallbacks in the
            // properties always give digits.
            Presenter.GetDashboardPresenter().ClientHeight = int.Parse(ClientHeight);
            Presenter.GetDashboardPresenter().ClientWidth = int.Parse(ClientWidth);
        }

        /// <summary>
        /// An empty or "0" hidden field falls back to query value "h" plus 30: h=700 gives "730",
        /// and a missing or non-numeric h gives "30".
        /// </summary>
        public override string ClientHeight
        {
            get
            {
                string clientHeigth = HidClientHeigth.Value;
                if (String.IsNullOrEmpty(HidClientHeigth.Value) || HidClientHeigth.Value == "0")
                {
                    int heightParam;
                    int.TryParse(Request["h"], out heightParam);
                    clientHeigth = (heightParam + 30).ToString();
                }
                return clientHeigth;
            }
        }

        /// <summary>
        /// Same fallback as ClientHeight but with no offset: w=1200 gives "1200", and a missing w
        /// gives "0".
        /// </summary>
        public string ClientWidth
        {
            get
            {
                string clientWidth = HidClientWidth.Value;
                if (String.IsNullOrEmpty(HidClientWidth.Value) || HidClientWidth.Value == "0")
                {
                    int widthParam;
                    int.TryParse(Request["w"], out widthParam);
                    clientWidth = widthParam.ToString();
                }
                return clientWidth;
            }
        }
        /// <summary>
        /// Hidden field through which client script names the part to remove.
        /// </summary>
        public override string WebPartIdToRemove
        {
            get
            {
                return hidRemoveFromPage.Value;
            }
            set
            {
                hidRemoveFromPage.Value = value;
            }
        }

        /// <summary>
        /// Hidden field through which client script names the part to add.
        /// </summary>
        public override string WebPartIdToAdd
        {
            get
            {
                return hidAddtoPage.Value;
            }
            set
            {
                hidAddtoPage.Value = value;
            }
        }

        /// <summary>
        /// Keeps the first part of each item type and deletes again for every repeat. DeleteWebPart
        /// works by item type, so it removes the first match the manager finds, and each deletion
        /// also triggers re-arranging through WebPartDeleting. For types 5, 7, 5 it deletes once
        /// and returns true.
        /// </summary>
        private bool VerityTabWebPartsNotDuplicated()
        {
            bool duplicateDeleted = false;
            IList<int> itemsList = new List<int>();
            foreach (WebPartZone wpz in ActiveTabZones)
             foreach (BasePCItem basePCItem in wpz.WebParts)
             {
                 if (itemsList.Contains(basePCItem.ItemTypeID))
                 {
                     DeleteWebPart(basePCItem.ItemTypeID);
                     duplicateDeleted = true;
                 }
                 else
                 {
                     itemsList.Add(basePCItem.ItemTypeID);
                 }
             }
            return duplicateDeleted;
        }

        private void SetClientSideGlobalLayoutJS()
        {
            StringBuilder jsStatements = new StringBuilder();
            // Declares the globals that Page_Load and OnPreRender assign later, plus the client
            // ids of the splitter and its upper pane.
            jsStatements.AppendLine("var isInTestLab;var isCalendarTimeslot;");
            jsStatements.AppendLine(string.Format("var mainSplitterId = '{0}';", mainSplitter.ClientID));
            jsStatements.AppendLine(string.Format("var mainSplitterUpperPaneId = '{0}';", mainSplitter.GetPaneById("upperPane").ClientID));

            // A fixed key under typeof(object) means a second registration of this block in the
            // same response is ignored.
            ScriptManager.RegisterClientScriptBlock(Page, typeof(object), "defaultMainSplitterResizingJS", jsStatements.ToString(), true);
        }
    }
}
