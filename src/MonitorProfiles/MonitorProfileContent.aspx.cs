/*
 * Shows one monitor profile as a three-level grid (monitor, then each server it is defined for,
 * then that server's selected counters or measurements), plus a grid of tests related to the
 * profile. Page_Load reads the profile id, optional version number and action mode from the query
 * string. It loads the profile through a manager from MonitorProfileManagerFactory for the current
 * run id, keeps the profile and several ids in session, and builds the flat record list that the
 * grid's NeedDataSource handler binds. Save, delete and toolbar handlers change the profile
 * through the manager or the session-held edit info, then call RefreshMonitors, which reloads the
 * profile and rebinds the grid. The action parameter chooses view or runtime behaviour, and
 * versioning state decides which check-in/out buttons appear and whether editing buttons are
 * disabled. Deprecated monitors listed in MonitorControls.xml are marked in the grid during each
 * row's pre-render.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls.Expressions;
using System.Web.Script.Serialization;
using Telerik.Web.UI;
using System.Web.Script.Services;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

using IXVEVO.PC.LTOM.Model.PropertiesControls;
using IXVEVO.PC.BL;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.MonitorProfileManager;
using IXVEVO.PC.Web.UI.Common;
using IXVEVO.PC.Web.UI.WebControls;
using IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.PropertiesControls;
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.BL.Resources;
using System.Threading;
using Telerik.Web.UI.Calendar;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.MonitorProfiles;
using IXVEVO.PC.Security.SSO;
using IXVEVO.LT.Logger;
using Monitor = IXVEVO.PC.LTOM.Model.Monitor;

namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles
{
    /// <summary>
    /// Page events run in the usual order (OnInit, Page_Load, control event handlers, then
    /// PreRender), so the handlers below can rely on _profile and _records having been set during
    /// load of the same request.
    /// </summary>
    public class MonitorProfileContent : PageBase
    {
        /// <summary>
        /// These constants hold resource keys passed to Translate, not the displayed text itself.
        /// </summary>
        protected const string MESSAGE_CONFIRM_UNDO_CHECKOUT = "MESSAGE_CONFIRM_UNDO_CHECKOUT";
        protected const string MESSAGE_CONFIRM_DELETE = "MESSAGE_CONFIRM_DELETE";
        protected const string LABEL_MONITOR_PROFILE_CONTENT_TITLE = "LABEL_MONITOR_PROFILE_CONTENT_TITLE";
        protected const string MESSAGE_MONITOR_DEPRECATED = "MESSAGE_MONITOR_DEPRECATED";
        protected const string MESSAGE_SAVE_MONITOR_FAILED = "MESSAGE_SAVE_MONITOR_FAILED";

        /// <summary>
        /// Set in Page_Load only when the request has a profile parameter; HandleVersionningMode
        /// and GetRelatedTests read it and expect it to be set.
        /// </summary>
        private MonitorProfile _profile;
        /// <summary>
        /// Being static, this is held by the type rather than by a page instance, so a value set by
        /// one request is still present in later ones. ItemCommand writes it and the grid PreRender
        /// reads it.
        /// </summary>
        private static string filterColumnName;
        /// <summary>
        /// Records are kept in display order: each monitor record is followed by its server
        /// records, and each server record by its counter records. FillMonitorsGridData rebuilds
        /// the list.
        /// </summary>
        private Collection<MonitorsGridRecord> _records;

        protected UpdatePanel UpdatePaneTitle;
        protected Label LblMonitorProfileContentTitle;
        protected UpdatePanel UpdatePanelToolbar;
        protected RadToolBar RadToolbarMonProfile;
        protected AuthorizationToolBarButton tbrBtnNew;
        protected AuthorizationToolBarButton tbrBtnEdit;
        protected AuthorizationToolBarButton tbrBtnDelete;
        protected RadToolBarButton tbrBtnRefresh;
        protected AuthorizationToolBarButton tbrBtnCopy;
        protected AuthorizationToolBarButton tbrBtnCheckout;
        protected AuthorizationToolBarButton tbrBtnCheckin;
        protected AuthorizationToolBarButton tbrBtnUndoCheckout;
        protected Button BtnSaveProfile;
        protected Button BtnCancelUpdate;
        protected Button BtnDeleteConfirmed;
        protected UpdatePanel UpdatePanelMonProfileMonitors;
        protected RadGrid RadGridMonProfileMonitors;
        protected Label lblRelatedTests;
        protected RadGrid RelatedTestsGrid;
        protected HtmlGenericControl MonProfBtnDiv;
        protected Button BtnClose;
        protected HiddenField HiddenFieldProfileId;
        protected HiddenField HiddenFieldProfileName;
        protected HiddenField HiddenFieldIsReadOnlyMode;
        protected RadWindowManager MonitorProfileWindowManager;

        /// <summary>
        /// Page Load Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            EnableSessionKeepAlive();
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid), Skins.Telerik2010);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadWindow), Skins.Telerik2010);

            // View and runtime modes both clear the Display style of the Close button and its
            // container. Only view mode also hides the whole toolbar.
            if (IsViewMode)
            {
                RadToolbarMonProfile.Visible = false;
                BtnClose.Style["Display"] = "";
                MonProfBtnDiv.Style["Display"] = "";
            }
            else if (IsRuntimeMode)
            {
                BtnClose.Style["Display"] = "";
                MonProfBtnDiv.Style["Display"] = "";
            }

            // Outside view mode, the query-string profile, name and run id are copied into
            // session, where postbacks, DeleteFromGrid and the static UnLock method read them. A
            // missing or empty runId is stored as "0".
            if (!IsViewMode)
            {
                MonitorProfileSessionStorage.SetSessionParam(Session, "ProfileId", Request["profile"]);
                Int32 profileId = Convert.ToInt32(MonitorProfileSessionStorage.GetSessionParam(HttpContext.Current.Session, "ProfileId"));

                MonitorProfileSessionStorage.SetSessionParam(Session, "ProfileName", Request["name"]);
                MonitorProfileSessionStorage.SetSessionParam(Session, "RunId", String.IsNullOrEmpty(Request["runId"]) ? "0" : Request["runId"]);
                TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar), Skins.Telerik2010);
            }

            PageHeaderManager.RegisterJavascriptInclude(this, "MonitorProfileContent.aspx.js",
                ResolveUrl("~/MonitorProfiles/MonitorProfileContent.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "WindowOperations.js",
                ResolveUrl("~/JS/WindowOperations.js"));

            // Without a profile parameter nothing is loaded: _profile and _records stay null and
            // the grids get no data here.
            if (!String.IsNullOrEmpty(Request["profile"]))
            {
                Int32 profileId = Convert.ToInt32(Request["profile"]);
                MonitorProfile profile;
                string versionNumberString = Request["VersionNumber"];

                // On the first request a load failure propagates to the caller. On postback the
                // profile is reloaded, and the copy kept in session is the fallback.
                if (!Page.IsPostBack)
                {
                    if (!String.IsNullOrEmpty(versionNumberString))
                    {
                        // Convert.ToInt32 throws FormatException for a non-numeric VersionNumber,
                        // so a bad value fails the initial page request.
                        Int32 versionNumber = Convert.ToInt32(versionNumberString);
                        profile = LoadMonitorProfileByVersionNum(profileId, versionNumber);
                    }
                    else
                    {
                        profile = LoadMonitorProfile(profileId);
                    }
                    Session["MonitorProfileEntity"] = profile;
                }
                else
                {
                    // If reloading fails on postback, the error is logged and the profile stored
                    // by the previous request is used instead, so the page can show older data.
                    try
                    {
                        profile = String.IsNullOrEmpty(versionNumberString) ? LoadMonitorProfile(profileId)
                            : LoadMonitorProfileByVersionNum(profileId, Convert.ToInt32(versionNumberString));
                        Session["MonitorProfileEntity"] = profile;
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(ex);
                        profile = (MonitorProfile)Session["MonitorProfileEntity"];
                    }
                }
                this._profile = profile;
                // The version stamp goes to session each load; RemoveTempSessionParams
                // deliberately keeps this key.
                MonitorProfileSessionStorage.SetSessionParam(Session, "ProfileVerStamp", profile.VerStamp.ToString());
                FillMonitorsGridData(profile);
                // The translated label text is followed directly by the profile name, with no
                // separator added here.
                this.LblMonitorProfileContentTitle.Text = Translate(LABEL_MONITOR_PROFILE_CONTENT_TITLE) + profile.Name;

                this.HiddenFieldProfileId.Value = profile.ID.ToString();
                this.HiddenFieldProfileName.Value = profile.Name;
                // The flag is reset to "false" on every load. HandleVersionningMode may set it to
                // "true", but in runtime mode that method is skipped, so the flag stays "false".
                this.HiddenFieldIsReadOnlyMode.Value = "false";
                PopulateRelatedTestsGrid();
                if (!this.IsRuntimeMode)
                {
                    HandleVersionningMode();
                }
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Set before load so the grid's built-in texts and formatting follow the request's UI
            // culture.
            RadGridMonProfileMonitors.Culture = Thread.CurrentThread.CurrentUICulture;
        }

        protected override void OnPreRender(EventArgs e)
        {
            // in runtime mode we need to change permissions for custom entity
            if (this.IsRuntimeMode)
            {
                // In runtime mode the new, edit, delete and copy buttons are checked against the
                // "run" entity and the "ModifyRunningLT" action with empty permissions. They are
                // set before base.OnPreRender so the base page's pre-render work sees the new
                // values.
                tbrBtnNew.Entity = tbrBtnEdit.Entity = tbrBtnDelete.Entity = tbrBtnCopy.Entity = "run";
                tbrBtnNew.Permissions = tbrBtnEdit.Permissions = tbrBtnDelete.Permissions = tbrBtnCopy.Permissions = "";
                tbrBtnNew.Action = tbrBtnEdit.Action = tbrBtnDelete.Action = tbrBtnCopy.Action = "ModifyRunningLT";
            }
            base.OnPreRender(e);
        }

        /// <summary>
        /// Check if we are in versioning mode. Enable the relevent controls.
        /// </summary>
        private void HandleVersionningMode()
        {
            // Because && binds tighter than ||, the page becomes read-only when the profile is
            // versioned but not checked out, or is checked out by another user, or IsReadOnly is
            // present with any non-empty value. IsReadOnly=false also counts.
            if ((VcHelper.IsVersioned(_profile) &&
                (!VcHelper.IsCheckedOut(_profile))) ||
                (VcHelper.IsCheckedOut(_profile) &&
                !VcHelper.IsCheckedOutBy(_profile, AppContext.Current.UserName)
                ||
                !String.IsNullOrEmpty(Request["IsReadOnly"])))
            {
                HiddenFieldIsReadOnlyMode.Value = "true";
                ReadOnlyMode();
            }

            // Button visibility is computed whether or not read-only mode was applied.
            SetVersioningButtonsState();
        }

        /// <summary>
        /// Set the versioning controls states according to the requested resource state.
        /// </summary>
        private void SetVersioningButtonsState()
        {
            // All three versioning buttons start hidden. They can only appear when
            // IsFullScreenMode or IsCheckInOutButtonsNeeded is exactly "True", because
            // string.Equals here is case-sensitive and "true" does not match.
            tbrBtnCheckout.Visible = false;
            tbrBtnCheckin.Visible = false;
            tbrBtnUndoCheckout.Visible = false;
            string isFullScreenMode = Request["IsFullScreenMode"];
            string isCheckInOutButtonsNeeded = Request["IsCheckInOutButtonsNeeded"];

            if ((!String.IsNullOrEmpty(isFullScreenMode) && (isFullScreenMode.Equals("True")))
                || (!String.IsNullOrEmpty(isCheckInOutButtonsNeeded) && (isCheckInOutButtonsNeeded.Equals("True"))))
            {
                // For a versioned profile, the current user's own checkout shows check-in and undo
                // checkout. In every other case, including a checkout by someone else, only
                // checkout is shown.
                if (VcHelper.IsVersioned(this._profile))
                {
                    // Check if the state is opened
                    if (VcHelper.IsCheckedOutBy(this._profile, AppContext.Current.UserName))
                    {
                        tbrBtnUndoCheckout.Visible = true;
                        tbrBtnCheckin.Visible = true;
                    }
                    else
                    {
                        tbrBtnCheckout.Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Only the five editing and refresh buttons are disabled; the versioning buttons are
        /// handled separately by SetVersioningButtonsState.
        /// </summary>
        private void ReadOnlyMode()
        {
            tbrBtnNew.Enabled = false;
            tbrBtnDelete.Enabled = false;
            tbrBtnEdit.Enabled = false;
            tbrBtnRefresh.Enabled = false;
            tbrBtnCopy.Enabled = false;
        }

        /// <summary>
        /// Get help topic id from monitor control xml
        /// </summary>
        /// <param name="monitorId"></param>
        /// <returns></returns>
        private string GetHelpTopicId(string monitorId)
        {
            // The XML file is loaded from disk on every call, and FillMonitorsGridData calls this
            // once per distinct monitor id.
            XElement root = XElement.Load(Server.MapPath(ResolveUrl("~/MonitorProfiles/MonitorControls.xml")));
            // The id is placed inside double quotes in the XPath expression, and
            // XPathSelectElement returns only the first matching component.
            string path = string.Format("./components/component[@id = \"{0}\"]", monitorId);

            XElement componentElement = root.XPathSelectElement(path);

            if (componentElement != null 
                && componentElement.Attribute("helpTopicID") != null
                && !String.IsNullOrEmpty(componentElement.Attribute("helpTopicID").Value))
            {
                return componentElement.Attribute("helpTopicID").Value;
            }
            else
            {
                // The same fallback id is returned when the component is missing, has no
                // helpTopicID attribute, or has an empty one.
                return "70002";
            }          
        }

        /// <summary>
        /// This method fills the data for the grid of monitor profile content
        /// It arranges the structure of the grid in 3-level hieararchy:
        /// Monitor ->The server for which the monitor is defined -> Selected counter 
        /// </summary>
        /// <param name="profile"></param>
        protected void FillMonitorsGridData(MonitorProfile profile)
        {
            _logger.Entry("FillMonitorsGridData");
            // Groups monitor instances by MonitorID. For example, instances A on s1, B on s1 and A
            // on s2 become A:[s1,s2] and B:[s1], which gives the rows A, A/s1, its counters, A/s2,
            // its counters, then B, B/s1, its counters.
            Dictionary<string, List<Monitor>> monitorIdObjMap = new Dictionary<string, List<Monitor>>();
            this._records = new Collection<MonitorsGridRecord>();

            // fill map of monitor technical IDs to associated objects
            for (Int32 idx = 0; idx < profile.Monitors.Count(); idx++)
            {
                // Instances whose MonitorID is "5740" are left out of the grid entirely.
                if (profile.Monitors[idx].MonitorID == "5740")
                {
                    continue;
                }

                string monitorId = profile.Monitors[idx].MonitorID;

                if (!monitorIdObjMap.ContainsKey(monitorId))
                {
                    monitorIdObjMap[monitorId] = new List<Monitor>();
                }

                monitorIdObjMap[monitorId].Add(profile.Monitors[idx]);
            }


            // fill records for all monitors and counters (exactly what happens when form is loaded)
            foreach (string monitorId in monitorIdObjMap.Keys)
            {
                // The display name comes from the first instance in the group, with whitespace
                // runs collapsed to one space, so "CPU\n  Usage" becomes "CPU Usage".
                string monitorName = Regex.Replace(monitorIdObjMap[monitorId][0].Name, @"\s+", " ");
                MonitorsGridRecord monitorsGridRecord = new MonitorsGridRecord();
                string helpTopicId = GetHelpTopicId(monitorId);

                // REC_MON - Monitor
                monitorsGridRecord.Monitor = monitorName;
                monitorsGridRecord.MonitorTechIdHdn = monitorId;
                monitorsGridRecord.MonitorTechNameHdn = monitorName;
                // Monitor rows have no ID; deleting a monitor row uses MonitorTechIdHdn instead.
                monitorsGridRecord.ID = null;
                monitorsGridRecord.RecordType = MonitorsGridRecordType.RecordTypeMonitor;

                // MonitorsGridRecord is a struct and is copied into the collection here, so every
                // field has to be set before Add.
                this._records.Add(monitorsGridRecord);

                for (int idx = 0; idx < monitorIdObjMap[monitorId].Count; idx++)
                {
                    Monitor monitor = monitorIdObjMap[monitorId][idx];
                    MonitorsGridRecord serverRecord = new MonitorsGridRecord();

                    // REC_SRV - Server
                    serverRecord.Server = serverRecord.ServerHdn = monitor.ServerName;
                    serverRecord.MonitorTechIdHdn = monitor.MonitorID;
                    serverRecord.MonitorTechNameHdn = monitorName;
                    // The server row's ID is the monitor instance's numeric ID as a string;
                    // DeleteFromGrid's Server case converts it back to an integer.
                    serverRecord.ID = serverRecord.MonitorIdHdn = monitor.ID.ToString();
                    serverRecord.RecordType = MonitorsGridRecordType.RecordTypeServer;
                    serverRecord.HelpTopicID = helpTopicId;

                    this._records.Add(serverRecord);

                    // REC_CNT - Counter
                    try
                    {
                        // A parse failure, or a counter missing its id or OnlinePresentationName
                        // attribute, stops counter listing for this server only. The server row
                        // and any counter rows already added stay, and the loop continues with the
                        // next instance.
                        XElement monitorsXml = XElement.Parse(monitor.MeasurementsXML);


                        // Only direct "counter" children are read. When there are none, direct
                        // "measurement" children are used instead.
                        string countersXpath = "./counter";
                        List<XElement> countersList = monitorsXml.XPathSelectElements(countersXpath).ToList();

                        if ((countersList == null) || (countersList.Count == 0))
                        {
                            countersXpath = "./measurement";
                            countersList = monitorsXml.XPathSelectElements(countersXpath).ToList();
                        }

                        if (countersList != null)
                        {
                            foreach (XElement counter in countersList)
                            {
                                MonitorsGridRecord counterRecord = new MonitorsGridRecord();
                                counterRecord.MonitorIdHdn = monitor.ID.ToString();
                                counterRecord.MonitorTechIdHdn = monitor.MonitorID;
                                counterRecord.MonitorTechNameHdn = monitorName;
                                counterRecord.ServerHdn = monitor.ServerName;
                                counterRecord.ID = counter.Attribute("id").Value;
                                // For MonitorID "5707" the counter text is built as "server ->
                                // destination", with the destination looked up in the same
                                // measurements XML by counter id.
                                if (monitor.MonitorID == "5707")
                                {
                                    counterRecord.Counter = string.Format("{0} -> {1}", monitor.ServerName, MonitorPropertiesControlBase.GetDestinationFromMeasurementsXml(monitor.MeasurementsXML, counterRecord.ID));
                                }
                                else
                                {
                                    counterRecord.Counter = counter.Attribute("OnlinePresentationName").Value;
                                }
                                counterRecord.RecordType = MonitorsGridRecordType.RecordTypeCounter;
                                counterRecord.HelpTopicID = helpTopicId; 
                                this._records.Add(counterRecord);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        string message = string.Format("Fail to parse monitor {0} ({1} - {2})", monitor.ID, monitorName,
                            monitor.ServerName);
                        _logger.Error(message, ex);
                    }
                }
            }

            // A new Guid key is used, so each call registers its own block. The script resizes the
            // grid only when the client-side grid id variable exists.
            ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "if (typeof RadGridMonProfileMonitors_ElemId !== 'undefined') onResizeWindowUpdateRadGridHeight(\"TableMonitorProfileContent\", RadGridMonProfileMonitors_ElemId);", true);
            _logger.Exit("FillMonitorsGridData");
        }

        /// <summary>
        /// SAVE PROFILE Click event handling the Save Profile button click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void BtnSaveProfile_Click(object sender, EventArgs e)
        {
            // On failure the alert is shown and session state is left as is, so no cleanup or
            // reload happens. The 330 and 160 are the alert window's width and height.
            if (!SaveProfile())
            {
                // the edited monitor stays in session, so the save can be made again
                MonitorProfileWindowManager.RadAlert(Translate(MESSAGE_SAVE_MONITOR_FAILED), 330, 160, string.Empty, string.Empty);
                return;
            }
            RemoveTempSessionParams();
            RefreshMonitors();
        }

        /// <summary>
        /// Cancel Update event handling the Cancel Update button click
        /// Clears all temporary session parameters
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void BtnCancelUpdate_Click(object sender, EventArgs e)
        {
            // clear all params in session regarding the monitor information 
            RemoveTempSessionParams();
        }

        /// <summary>
        /// Saves the profile 
        /// </summary>
        protected Boolean SaveProfile()
        {
            // Returns false in two cases, both logged: when no edit info is in session (the thrown
            // exception lands in the general catch), and when a FormatException comes out of
            // SaveEditMonitor.
            try
            {
                if (MonitorProfileSessionStorage.GetMonitorInfo(Session) == null)
                {
                    throw new Exception("Invalid Edit Monitor Info");
                }

                // save edit monitor to session
                MonitorProfileSessionStorage.GetMonitorInfo(Session).SaveEditMonitor();
            }
            catch (FormatException ex)
            {
                _logger.Error("Save monitor error: Fail to get session parameters for monitor", ex);
                return false;
            }
            catch (Exception ex)
            {
                _logger.Error("Fail to save profile", ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Removes every monitor-editing session parameter except the four page-level keys, then
        /// clears the stored edit monitor info.
        /// </summary>
        protected void RemoveTempSessionParams()
        {
            // clear all params in session regarding the monitor information 
            foreach (string key in MonitorProfileSessionStorage.GetSessionParamKeys(Session))
            {
                if (key != "ProfileId"
                    && key != "ProfileName"
                    && key != "ProfileVerStamp"
                    && key != "RunId")
                {
                    MonitorProfileSessionStorage.RemoveSessionParam(Session, key);
                }
            }
            MonitorProfileSessionStorage.SetMonitorInfo(Session, null);
        }

        /// <summary>
        /// ON GRID NEED DATA SOURCE METHOD
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        protected void RadGridMonProfileMonitors_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            // Binds the list built earlier in the same request by Page_Load or RefreshMonitors.
            this.RadGridMonProfileMonitors.DataSource = this._records;
        }

        /// <summary>
        /// On Item Command Event
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        protected void RadGridMonProfileMonitors_ItemCommand(object source, GridCommandEventArgs e)
        {
            // Filter commands carry a Pair whose second part is the column name. It is stored so
            // that PreRender can put the focus back in that column's filter box.
            if (e.CommandArgument is Pair)
            {
                filterColumnName = ((Pair)e.CommandArgument).Second.ToString();
            }
        }

        /// <summary>
        /// On grid pre-render
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void RadGridMonProfileMonitors_PreRender(object sender, EventArgs e)
        {
            // Takes the grid's first filtering row. Focus goes to the first control in the stored
            // column's filter cell, treated as a TextBox.
            GridFilteringItem filteringItem = (GridFilteringItem)RadGridMonProfileMonitors.MasterTableView.GetItems(GridItemType.FilteringItem)[0];

            if (!string.IsNullOrEmpty(filterColumnName))
            {
                (filteringItem[filterColumnName].Controls[0] as TextBox).Focus();
            }
        }       

        /// <summary>
        /// One logger shared by all instances of the page.
        /// </summary>
        private static readonly IXVEVO.LT.Logger.ILTLogger _logger = IXVEVO.LT.Logger.LTLogger.GetLogger(typeof(MonitorProfileContent));
        /// <summary>
        /// One grid row. RecordType tells which level the row belongs to, and the Hdn fields carry
        /// the ids read back through data keys when deleting and styling rows.
        /// </summary>
        protected struct MonitorsGridRecord
        {
            public string ID { get; set; }
            public string Monitor { get; set; }
            public string Server { get; set; }
            public string Counter { get; set; }
            public string MonitorIdHdn { get; set; }
            public string MonitorTechIdHdn { get; set; }
            public string MonitorTechNameHdn { get; set; }
            public string ServerHdn { get; set; }
            public string RecordType { get; set; }
            public string HelpTopicID { get; set; }
        }

        /// <summary>
        /// DeleteFromGrid switches on the literals "Monitor", "Server" and "Counter", so these
        /// values must match those strings.
        /// </summary>
        protected struct MonitorsGridRecordType
        {
            public static String RecordTypeMonitor = "Monitor";
            public static String RecordTypeServer = "Server";
            public static String RecordTypeCounter = "Counter";
        }

        /// <summary>
        /// handle the toolbar button events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void RadToolbarMonProfile_ButtonClick(object sender, RadToolBarEventArgs e)
        {
            // Only "refresh" and "UndoCheckOut" are handled on the server; any other command name
            // does nothing here. Exceptions are logged and swallowed, so Exit is logged only on
            // success.
            _logger.Entry("RadToolbarMonProfile_ButtonClick");

            try
            {
                string commandName = string.Empty;
                if (e.Item is RadToolBarButton)
                {
                    RadToolBarButton button = e.Item as RadToolBarButton;
                    if (button != null)
                    {
                        commandName = button.CommandName;
                    }
                }

                switch (commandName)
                {
                    case "refresh":
                        RefreshMonitors();
                        break;
                    case "UndoCheckOut":
                        UndoCheckOutResult();
                        break;
                }

                _logger.Exit("RadToolbarMonProfile_ButtonClick");
            }
            catch (Exception ex)
            {
                _logger.Error("RadToolbarMonProfile_ButtonClick: Fail to execute button click", ex);
            }
        }

        /// <summary>
        /// OnDeleteClick event handling the OnDeleteClick button click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void BtnDeleteConfirmed_Click(object sender, EventArgs e)
        {
            // Order matters: delete first, then release the lock (not in runtime mode), then
            // reload so the grid shows the change.
            this.DeleteFromGrid();
            if (IsLockingAllowed)
            {
                UnLock();
            }
            RefreshMonitors();
        }

        /// <summary>
        /// Function to delete selected actions from the grid
        /// </summary>
        protected void DeleteFromGrid()
        {
            // Only the first selected row is acted on, even if several are selected.
            if (RadGridMonProfileMonitors.SelectedItems.Count > 0)
            {
                GridDataItem item = RadGridMonProfileMonitors.SelectedItems[0] as GridDataItem;
                if (item != null)
                {
                    Int32 profileId = Convert.ToInt32(MonitorProfileSessionStorage.GetSessionParam(Session, "ProfileId"));
                    // Both ids come from session, so the run id is 0 when the page was opened
                    // without runId.
                    Int32 runId = Convert.ToInt32(MonitorProfileSessionStorage.GetSessionParam(Session, "RunId"));

                    IMonitorProfileManager monitorProfileManager = new MonitorProfileManagerFactory().GetManager(runId); 
                    switch (item.GetDataKeyValue("RecordType").ToString())
                    {
                        case "Monitor":
                            string monitorId = item.GetDataKeyValue("MonitorTechIdHdn").ToString();
                            // Removes every instance of this monitor type from the profile, across
                            // all servers.
                            monitorProfileManager.DeleteEntireMonitorInProfile(profileId, monitorId);
                            break;

                        case "Server":
                            Int32 monitorPropertyId = Convert.ToInt32(item.GetDataKeyValue("ID"));
                            // Removes the single monitor instance with this ID.
                            monitorProfileManager.DeleteMonitorInProfile(profileId, monitorPropertyId);
                            break;

                        case "Counter":
                            // Update of the selected monitor wit the new counter list.
                            Int32 id = Convert.ToInt32(item.GetDataKeyValue("MonitorIdHdn"));
                            string countId = item.GetDataKeyValue("ID").ToString();

                            // Get Current Counter List
                            XElement measurments = XElement.Parse(monitorProfileManager.GetProfileMonitor(profileId, id).MeasurementsXML);
                            // For example, deleting counter "c2" from a measurements XML with
                            // counters c1 and c2 leaves only c1, and that reduced XML is written
                            // back for the instance.
                            XElement counter = this.getCounterXmlElementById(measurments, countId); 
                            
                            if (counter != null)
                            {
                                counter.Remove();
                                // The XML is written back without indentation (see
                                // GetUnformattedXmlString).
                                monitorProfileManager.UpdateMonitorInProfile(profileId, id, this.GetUnformattedXmlString(measurments));
                            }
                            break;
                    }
                }
            }
        }



        /// <summary>
        /// Looks for a "counter" element with the id first, then a "measurement" element. Unlike
        /// FillMonitorsGridData, this searches all descendants, not just direct children.
        /// </summary>
        public XElement getCounterXmlElementById(XElement measurments, string id)
        {
            //select counter vs select measurment
            string counterTagName = "counter"; 
            XElement counter = getCounterXmlElementById(measurments, id, counterTagName); 

            if (counter == null)
            {
                counterTagName = "measurement";
                counter = getCounterXmlElementById(measurments, id, counterTagName);                 
            }

            return counter; 
        }

        public XElement getCounterXmlElementById(XElement measurments, string id, string counterTagName)
        {
            // SingleOrDefault returns null when nothing matches and throws when more than one
            // element of that name has the same id.
            return measurments.Descendants(counterTagName).Where(counterElement => counterElement.Attribute("id").Value == id).SingleOrDefault();
        }

        protected MonitorProfile LoadMonitorProfile(Int32 profileId)
        {
            int runId = 0;

            // The session run id is used only in runtime mode; otherwise 0 is passed to the
            // factory.
            if (IsRuntimeMode)
            {
                runId = Convert.ToInt32(MonitorProfileSessionStorage.GetSessionParam(Session, "RunId"));
            }

            IMonitorProfileManager monitorProfileManager = new MonitorProfileManagerFactory().GetManager(runId); 
            return monitorProfileManager.LoadMonitorProfile(profileId);
        }

        /// <summary>
        /// Load the Monitor Profile by version number
        /// </summary>
        /// <param name="profileId"></param>
        /// <param name="versionNumber"></param>
        /// <returns></returns>
        protected MonitorProfile LoadMonitorProfileByVersionNum(Int32 profileId, Int32 versionNumber)
        {
            int runId = 0;
            if (IsRuntimeMode)
            {
                runId = Convert.ToInt32(MonitorProfileSessionStorage.GetSessionParam(Session, "RunId"));
            }

            IMonitorProfileManager monitorProfileManager = new MonitorProfileManagerFactory().GetManager(runId);
            return monitorProfileManager.LoadMonitorProfileByVersionNum(profileId, versionNumber);
        }

        /// <summary>
        /// Function used to refresh the monitor list. Calling this function will update RadGridMonProfileMonitors
        /// with recent data and will cause its row selection to be removed
        /// </summary>
        protected void RefreshMonitors()
        {
            // Profile id and version are taken from the query string again, not from session.
            Int32 profileId = Convert.ToInt32(Request["profile"]);
            string versionNumberString = Request["VersionNumber"];

            MonitorProfile profile = String.IsNullOrEmpty(versionNumberString) ? LoadMonitorProfile(profileId)
                : LoadMonitorProfileByVersionNum(profileId, Convert.ToInt32(versionNumberString));

            MonitorProfileSessionStorage.SetSessionParam(Session, "ProfileVerStamp", profile.VerStamp.ToString());

            FillMonitorsGridData(profile);
            // Clearing DataSource and calling Rebind makes the grid ask for data again, so
            // NeedDataSource supplies the rebuilt _records and the old selection is dropped.
            // Update refreshes the panel in a partial postback.
            this.RadGridMonProfileMonitors.DataSource = null;
            this.RadGridMonProfileMonitors.Rebind();
            this.UpdatePanelMonProfileMonitors.Update();
        }

        /// <summary>
        /// check if current page mode is view
        /// </summary>
        protected bool IsViewMode
        {
            get
            {
                // The comparison ignores case, so "View" also matches. A missing action parameter
                // compares unequal, so every mode property returns false.
                return String.Compare(Request["action"], "view", true) == 0;
            }
        }

        /// <summary>
        /// check if current page mode is runtime
        /// </summary>
        protected bool IsRuntimeMode
        {
            get
            {
                return String.Compare(Request["action"], "runtime", true) == 0;
            }
        }

        protected bool IsEditMode
        {
            get
            {
                return String.Compare(Request["action"], "edit", true) == 0;
            }
        }

        protected bool IsLockingAllowed
        {
            get
            {//in runtime mode we dont allow locking
                // Locking is allowed in every mode except runtime.
                return !IsRuntimeMode; ;
            }
        }

        /// <summary>
        /// Fill the deprecated monitors
        /// Deprecated monitors are saved in MonitorControls.xml with deprecated="true".
        /// </summary>
        protected void FillDeprecatedMonitors()
        {
            //Fill the _deprecatedMonitors based on the deprecated tag defined in MonitorControls.xml
            _deprecatedMonitors = new Dictionary<string, string>();
            XElement root = XElement.Load(Server.MapPath(ResolveUrl("~/MonitorProfiles/MonitorControls.xml")));
            string path = "./components/component[@deprecated = \"true\"]";

            List<XElement> componentElements = root.XPathSelectElements(path).ToList();

            foreach (XElement componentElement in componentElements)
            {
                _deprecatedMonitors.Add(componentElement.Attribute("id").Value,
                    componentElement.Attribute("name").Value);
            }     
        }

        private Dictionary<String,String> _deprecatedMonitors;
        /// <summary>
        /// Deprecated monitors defined in MonitorsControl.xml
        /// </summary>
        public Dictionary<String,String> DeprecatedMonitors
        {
            get
            {
                // Loaded on first use and then kept for the life of this page instance.
                if (_deprecatedMonitors == null)
                {
                    FillDeprecatedMonitors();
                }
                return _deprecatedMonitors;
            }
        }

        /// <summary>
        /// List of deprecated monitor ids. Used for js
        /// </summary>
        public string DeprecatedMonitorIds
        {
            get
            {
                // Keys are joined with "|", so ids "a" and "b" give "a|b". Keys and Values
                // enumerate in matching order, so this lines up with DeprecatedMonitorNames.
                string[] monitorIdArray = DeprecatedMonitors.Keys.ToArray();
                return string.Join("|", monitorIdArray);
            }
            
        }

        /// <summary>
        /// List of deprecated monitor names. Used for js
        /// </summary>
        protected string DeprecatedMonitorNames
        {
            get
            {
                string[] monitorNames = DeprecatedMonitors.Values.ToArray();
                return String.Join("|", monitorNames);
            }
        }

        /// <summary>
        /// Check if monitor id is in the deprecated monitors list
        /// </summary>
        /// <param name="monitorId"></param>
        /// <returns></returns>
        protected bool IsDeprecatedMonitor(Int32 monitorId)
        {
            // The integer is converted to its decimal string, the same form as the dictionary
            // keys.
            return IsDeprecatedMonitor(monitorId.ToString());
        }

        /// <summary>
        /// Check if monitor id is in the deprecated monitors list
        /// </summary>
        /// <param name="monitorId"></param>
        /// <returns></returns>
        protected bool IsDeprecatedMonitor(string monitorId)
        {
            return DeprecatedMonitors.ContainsKey(monitorId);
        }

        /// <summary>
        /// Check if monitor name is in the deprecated monitors list
        /// </summary>
        /// <param name="monitorName"></param>
        /// <returns></returns>
        protected bool IsDeprecatedMonitorByName(string monitorName)
        {
            // Matches the name exactly and case-sensitively by scanning all values.
            return DeprecatedMonitors.ContainsValue(monitorName);
        }

        protected void RadGridMonProfileMonitors_ItemCreated(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridDataItem)
            {
                // Styling is deferred to each data row's PreRender, after data binding has filled
                // the cell text.
                e.Item.PreRender += new EventHandler(RadGridMonProfileMonitors_ItemPreRender);
            }
        }

        /// <summary>
        /// rad grid item preRender to handle the deprecated monitor/monitor/server item style and tooltip
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadGridMonProfileMonitors_ItemPreRender(object sender, EventArgs e)
        {
            GridDataItem item = sender as GridDataItem;
            string techMonitorId = item.GetDataKeyValue("MonitorTechIdHdn").ToString();
            string recType = item.GetDataKeyValue("RecordType").ToString();
            // For deprecated monitors, the monitor row gets a tooltip and a red asterisk appended
            // to its text, and server rows get only the tooltip. Counter rows are never changed.
            if (recType == MonitorsGridRecordType.RecordTypeMonitor || recType == MonitorsGridRecordType.RecordTypeServer)
            {
                if (IsDeprecatedMonitor(techMonitorId))
                {
                    if (recType == MonitorsGridRecordType.RecordTypeMonitor)
                    {
                        item["Monitor"].ToolTip = Translate(MESSAGE_MONITOR_DEPRECATED);
                        item["Monitor"].Text += "<span style=\"color: red;\">* </span>";
                    }
                    else // It is a server because of the if above
                    {
                        item["Server"].ToolTip = Translate(MESSAGE_MONITOR_DEPRECATED);
                    }
                }
            }

        }

        /// <summary>
        /// Gets a unformatted string from XML element without using the 
        /// indentation like in element.ToString() results in.
        /// </summary>
        /// <param name="element">The element to get it's string representation from.</param>
        /// <returns>The innerXml</returns>
        protected string GetUnformattedXmlString(XElement element)
        {
            XmlReader xmlReader = element.CreateReader();
            // Moves the reader onto the root element so that ReadOuterXml returns that element's
            // full markup.
            xmlReader.MoveToContent();
            return xmlReader.ReadOuterXml();
        }

        /// <summary>
        /// Undo the check out of the profile and reload the page.
        /// </summary>
        protected void UndoCheckOutResult()
        {
            // The checkout is undone for the profile id stored in session. A reload script is then
            // registered so the page reloads and rebuilds the buttons from the new state.
            Int32 resourceId = Convert.ToInt32(MonitorProfileSessionStorage.GetSessionParam(Session, "ProfileId"));
            IResourceBL resourceBL = BLRegistry.Resolve<IResourceBL>();
            resourceBL.UndoCheckOut(resourceId);

            String js = String.Format(JS_RELOAD);
            ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), js, true);
        }

        private void PopulateRelatedTestsGrid()
        {
            // Only assigns the data source. It relies on _profile having been set in Page_Load.
            this.RelatedTestsGrid.DataSource = GetRelatedTests();           
        }

        private IEnumerable<IXVEVO.PC.BL.Tests.ITest> GetRelatedTests()
        {
            
            Int32 profileId = _profile.ID;
           return TypedSession.iPCPresenter.GetTestPlanPresenter().GetRelatedTestsByMonitorId(profileId);

             
        }

        protected void RelatedTestsGrid_ItemDataBound(object sender, GridItemEventArgs e)
        {
           
            if (e.Item is GridDataItem)
            {
                GridDataItem gridItem = (GridDataItem)e.Item;
                HyperLink id = (HyperLink)gridItem["Id"].Controls[0];
                // Cell text is HTML-decoded and then JavaScript-string-encoded, so quotes and
                // entities become literal characters inside the single-quoted arguments to
                // RelatedTestIdClick.
                id.Attributes.Add("onclick", "RelatedTestIdClick('" + HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlDecode(id.Text)) + "','" + HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlDecode(gridItem["Name"].Text)) + "');");
                id.Attributes.Add("style", "cursor:pointer");
                // Tooltips repeat the full cell text.
                gridItem["Description"].ToolTip = gridItem["Description"].Text;
                gridItem["Name"].ToolTip = gridItem["Name"].Text;
            }
        }

        /// <summary>
        /// Static page method callable from client script. With no page instance, it reads the
        /// profile id from the current HttpContext session; BtnDeleteConfirmed_Click also calls it
        /// directly.
        /// </summary>
        [WebMethod]
        public static void UnLock()
        {
            Int32 profileId = Convert.ToInt32(MonitorProfileSessionStorage.GetSessionParam(HttpContext.Current.Session, "ProfileId"));
            IMonitorProfileBL monitorProfileBL = BLRegistry.Resolve<IMonitorProfileBL>();
            monitorProfileBL.UnLock(profileId);
        }
        protected static string ToJSON(object obj)
        {
            // Serializes with JavaScriptSerializer, not with the Newtonsoft.Json library that is
            // also imported.
            JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
            return jsSerializer.Serialize(obj);
        }


        /// <summary>
        /// Script registered by UndoCheckOutResult to reload the current page.
        /// </summary>
        protected string JS_RELOAD = "window.location.reload(true)";
    }
}
