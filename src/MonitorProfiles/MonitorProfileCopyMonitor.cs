/*
 * Copies one monitor into every monitor profile the user selects in an entity tree shown in a
 * popup window. On the first request the monitor is fetched by run, profile and monitor index and
 * kept in MonitorProfileSessionStorage.MonitorToCopy, and the copy button's postback reads it from
 * there. btnCopy_Click rejects empty or folder-only selections, then adds the monitor to each
 * selected profile and saves it. Along the way it skips folders and profiles locked by version
 * control. Failures are collected per node as HTML-encoded lines and shown in an alert window; if
 * there are none, client script closes the window.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Web.UI;
using Telerik.Web.UI;
using IXVEVO.LT.Logger;
using IXVEVO.LT.Exception;
using IXVEVO.PC.LTEM.ProxyClient;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.MonitorProfileManager;
using IXVEVO.PC.Security.SSO;
using IXVEVO.PC.Web.UI.UserSite.General;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;
using System.Text;

namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles
{
    public partial class MonitorProfileCopyMonitor : PageBase
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(MonitorProfileCopyMonitor));

        /// <summary>
        /// Format for the client alert call: a number followed by a true or false flag.
        /// </summary>
        private const string JS_ALERT_MESSAGE = " openAlertWindow({0}, {1});";

        protected System.Web.UI.UpdatePanel updatePanel;
        protected EntityTreeControl _uiMonitorProfileTreeSelectionControl;
        protected Telerik.Web.UI.RadWindowManager RadWindowManager1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divActionsPane;
        protected System.Web.UI.WebControls.Button btnCopy;
        protected System.Web.UI.WebControls.Button btnClose;
        protected HelpButton btnHelp;

        protected void Page_Load(object sender, EventArgs e)
        {
            // If scripts are dynamically generated they need to be registered  on client with Page.ClientScript
            // Conditional logic to register each script only once
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js",
                                                        ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "EntityTreeControl.js",
                                                        ResolveUrl("~/ManageLoadTest/Controls/EntityTreeControl.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "Workload.aspx.js",
                                                        ResolveUrl("~/ManageLoadTest/Workload/Workload.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "EntityTreeSelectionAjaxTemplateJs",
                                                        ResolveUrl("~/Templates/EntityTreeSelectionAjaxTemplate.Master.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "WindowOperations.js",
                                                        ResolveUrl("~/JS/WindowOperations.js"));

            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadWindow), Skins.Default);

            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar), Skins.Office2007);

            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTreeView), Skins.Default);

            PageHeaderManager.RegisterStylesheetLink(this, "WorkLoad.css",
                                                       ResolveUrl("~/ManageLoadTest/Workload/WorkLoad.css"), true);

            // The tree control is configured on every request, postbacks included.
            _uiMonitorProfileTreeSelectionControl.Visible = true;
            _uiMonitorProfileTreeSelectionControl.ExpandRootOnLoad = true;
            _uiMonitorProfileTreeSelectionControl.EntityTreeTitle = Translate("TitleMessage");
            _uiMonitorProfileTreeSelectionControl.ApplySelectionToolTip = Translate("TitleMessage");

            // Loading only on the first request keeps the stored monitor from being replaced
            // during the copy postback.
            if (!IsPostBack)
            {
                InitializeMonitorProfileCopyItem();
            }
        }

        protected void InitializeMonitorProfileCopyItem()
        {
            // Convert.ToInt32 turns a missing value into 0 and throws on text that is not a
            // number.
            int runId = Convert.ToInt32(MonitorProfileSessionStorage.GetSessionParam(this.Session, "RunId"));
            int profileIndex = Convert.ToInt32(Request["profile"]);
            int monitorIndex = Convert.ToInt32(Request["monitor"]);
            // The profile and monitor values come from the query string and are passed to
            // GetProfileMonitor as given.
            MonitorProfileSessionStorage.MonitorToCopy = new MonitorProfileManagerFactory().GetManager(runId).GetProfileMonitor(profileIndex, monitorIndex);
        }

        protected void btnCopy_Click(object sender, EventArgs e)
        {
            _logger.Entry(nameof(btnCopy_Click));
            int runId = Convert.ToInt32(MonitorProfileSessionStorage.GetSessionParam(this.Session, "RunId"));
            var resNodes = _uiMonitorProfileTreeSelectionControl.GetSelectedNodes();
            // Both early checks end with an alert, and no profile is touched.
            if (resNodes == null || resNodes.Count == 0)
            {
                AlertWinSessionStorage.SetAlertTitle(Session, Translate("ErrorDuringPaste"));
                AlertWinSessionStorage.SetAlertMsg(Session, Translate("NoItemsSelected"));
                string script = string.Format(JS_ALERT_MESSAGE, 160, "false");
                ScriptManager.RegisterStartupScript(this, this.GetType(), Guid.NewGuid().ToString(), script, true);
                return;
            }
            // A mixed selection passes this check; its folders are reported one by one inside the
            // loop.
            if (AreFoldersOnly(resNodes))
            {
                AlertWinSessionStorage.SetAlertTitle(Session, Translate("ErrorDuringPaste"));
                AlertWinSessionStorage.SetAlertMsg(Session, Translate("ErrMsgFolderAsPasteTarget"));
                string script = string.Format(JS_ALERT_MESSAGE, 160, "false");
                ScriptManager.RegisterStartupScript(this, this.GetType(), Guid.NewGuid().ToString(), script, true);
                return;
            }

            StringBuilder errMsgMessages = new StringBuilder();
            int numOfMessages = 0;
            // One manager serves every profile in the loop.
            IMonitorProfileManager _monitorProfileManager = new MonitorProfileManagerFactory().GetManager(runId);
            foreach (var node in resNodes)
            {
                // Each node is handled on its own: a failure adds a line to the message and the
                // loop moves on to the next node.
                try
                {
                    if (IsFolder(node))
                    {
                        errMsgMessages.Append(string.Format("{0} - {1}<br>", Server.HtmlEncode(node.Text), Server.HtmlEncode(Translate("ErrMsgFolderAsPasteTarget"))));
                        numOfMessages++;
                        continue;
                    }
                    int profileId = Convert.ToInt32(node.Value);
                    MonitorProfile profile = _monitorProfileManager.LoadMonitorProfile(profileId);
                    // Versioned profiles are written only when the current user has them checked
                    // out. Checked-in profiles and profiles checked out by another user are
                    // skipped, each with its own message.
                    if (VcHelper.IsVersioned(profile) && !VcHelper.IsCheckedOut(profile))
                    {
                        errMsgMessages.Append(string.Format("{0} - {1}<br>", Server.HtmlEncode(node.Text), Server.HtmlEncode(Translate("ErrMsgResCheckedIn"))));
                        numOfMessages++;
                        continue;
                    }
                    if (VcHelper.IsCheckedOut(profile) && (!VcHelper.IsCheckedOutBy(profile, AppContext.Current.UserName)))
                    {
                        errMsgMessages.Append(string.Format("{0} - {1}<br>", Server.HtmlEncode(node.Text), Server.HtmlEncode(Translate("ErrMsgResCheckedOutByOther"))));
                        numOfMessages++;
                        continue;
                    }
                    // If the target profile already has a monitor with the same ID, the copy gets
                    // a fresh ID. The change is made on the shared stored object, so later
                    // profiles in the loop receive that new ID too.
                    if (profile.Monitors.Any(m => m.ID == MonitorProfileSessionStorage.MonitorToCopy.ID))
                    {
                        MonitorProfileSessionStorage.MonitorToCopy.ID = _monitorProfileManager.GetNewMonitor().ID;
                    }
                    // The same stored instance is added to every selected profile.
                    profile.Monitors.Add(MonitorProfileSessionStorage.MonitorToCopy);
                    _monitorProfileManager.SaveMonitorProfile(profile);
                }
                catch (Exception ex)
                {
                    var profileId = Convert.ToInt32(node.Value);
                    _logger.Error($"Failed to save monitor id {profileId}. Error: {ex.Message}");
                    errMsgMessages.Append(string.Format("{0} - {1}<br>", Server.HtmlEncode(node.Text), Server.HtmlEncode(Translate("ErrMsgFailedUpdateResource"))));
                    numOfMessages++;
                }
            }
            if (errMsgMessages.Length != 0)
            {
                string errMessage = string.Format("{0}<br>{1}", Server.HtmlEncode(Translate("ErrMessageTitle")), errMsgMessages.ToString());
                numOfMessages++; //adding title
                AlertWinSessionStorage.SetAlertTitle(Session, Translate("ErrorDuringPaste"));
                AlertWinSessionStorage.SetAlertMsg(this.Session, errMessage);
                // The number is 100 plus the larger of 60 and 15 per message. One error plus the
                // title gives 2*15=30, so 160; six errors plus the title give 7*15=105, so 205.
                string script = string.Format(JS_ALERT_MESSAGE, 100 + Math.Max(60, numOfMessages * 15), "true");
                ScriptManager.RegisterStartupScript(this, this.GetType(), Guid.NewGuid().ToString(), script, true);
            }
            else
            {
                // With no errors, the script closes the surrounding RadWindow.
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Guid.NewGuid().ToString(), " GetRadWindow().Close();", true);
            }
            _logger.Exit(nameof(btnCopy_Click));
        }

        /// <summary>
        /// Returns true for an empty list. A null node counts as not a folder, so it makes the
        /// result false.
        /// </summary>
        protected bool AreFoldersOnly(IList<RadTreeNode> resNodes)
        {
            foreach (var node in resNodes)
            {
                if (!IsFolder(node))
                {
                    return false;
                }
            }
            return true;
        }

        protected bool IsFolder(RadTreeNode node)
        {
            if (node == null)
            {
                return false;
            }
            // A node counts as a folder if either its Category or its category attribute holds the
            // Folder name.
            if (node.Category.Equals(EntityTreeControl.TreeNodeCategory.Folder.ToString()) || node.Attributes[EntityTreeControl.CATEGORY_ATTRIBUTE] == EntityTreeControl.TreeNodeCategory.Folder.ToString())
            {
                return true;
            }
            return false;
        }
    }
}
