/*
 * Edits the run-time settings and run logic of one load-test group, either in design or, when
 * isRunTime is "1", for a running test. A RunTimeSettings object is kept in session under a key
 * built from the test, run, script and group in the query string. The first load clears that slot,
 * builds the tree and selects its first tab. Every load then runs UpdateData: posted JSON from the
 * client is pushed into the object; otherwise the object's JSON is sent to the client as cfgJson.
 * Save copies the object's data back onto the Group and closes the window, while close drops the
 * slot without copying.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.RTS.BL;
using IXVEVO.PC.RTS.Controls;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest;
using Telerik.Web.UI;
using IXVEVO.PC.Online.PresentationModel.Interface;
using IXVEVO.PC.Online.PresentationModel;
using IXVEVO.PC.Web.UI.UserSite.Properties;
namespace IXVEVO.PC.Web.UI.UserSite.RTS
{
    /// <summary>
    /// Summary description for RTSettings.
    /// </summary>
    public partial class RTSettings : ManageLoadTestBase
    {
        private const string MOBILE_SETTINGS = "MobileSettings";
        private const string SessionKey = "SessionKey";
        private const string NODE_KEY = "nodeUniqueKey";
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(RTSettings));
        /// <summary>
        /// The slot is keyed per group so several groups can be edited in one session. For example,
        /// testID 5, runID 7, scriptId 3 and groupName g1 give "SessionKey_5_7_3_g1", and a missing
        /// value leaves its segment empty.
        /// </summary>
        private string GroupSessionKey
        {
            get { return string.Format("{0}_{1}_{2}_{3}_{4}", SessionKey, Request["testID"], Request["runID"], Request["scriptId"], Request["groupName"]); }
        }
        private IDesignGroupPresenter _presenter;
        protected IDesignGroupPresenter DesignGroupPresenter
        {
            get
            {
                // The presenter is obtained once per request from the main presenter for RunID;
                // the Group property uses it to load the group at run time.
                if (_presenter == null)
                {
                    _presenter = PresenterManager.GetMainPresenter(RunID).GetDesignGroupPresenter();
                }
                return _presenter;
            }
        }


        private RunTimeSettings _runTimeSettings;
        #region private members

        private Group _group;

        #endregion

        #region page events

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterStylesheetLink(this, "styles.css", ResolveUrl("~/RTS/styles.css"), true);
			PageHeaderManager.RegisterJavascriptInclude(this, "RTSGeneral.aspx.js", ResolveUrl("~/RTS/RTSGeneral.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "RTSJsonView.ascx.js", ResolveUrl("~/RTS/RTSJsonView.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "json2.min.js", ResolveUrl("~/JS/json2.min.js"));
            
            
            TelerikSkinManagerUtility.RegisterTelerikSkin(Page, typeof(RadGrid));

            if (!IsPostBack)
            {
                // Clears this group's slot so the RunTimeSettings getter builds a new object from
                // the group's stored data.
                Session[GroupSessionKey] = null;
                InitNavigationTree();
                if (NavTree.Nodes[0] != null && NavTree.Nodes[0].Nodes[0] != null)
                {
                    // The first child of the first subject becomes the initial tab. Its text is a
                    // control Label, while SelectedTab uses the hidden value as a dictionary key.
                    SelectedTabValue = NavTree.Nodes[0].Nodes[0].Text;
                }
            }

            RegisterClientScriptBlock();
            SetLastFocus();

            // While vusers in the group are active at run time, the tree is disabled and the save
            // and defaults buttons are hidden, so settings cannot change.
            if (IsRunningGroup)
            {
                RunTimeSettings.DisableTree();
                btnDefaults.Visible = false;
                btnSave.Visible = false;
                lblNotes.Text = Translate("lblNotes.CannotChangeRTSVusersActive");
            }

            HelpTopic = Resources.HELP_TOPIC_RUNTIME_SETTINGS;
            // Runs on every load. On first load the object was just created by InitNavigationTree;
            // on postbacks it comes from the session slot.
            UpdateData();
        }
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // SetSelectedNavItem runs before UpdateControlsState, which assigns
            // btnDefaults.Enabled again, so the later value is the one rendered.
            SetSelectedNavItem();
            Page.Title = Translate("Title.Text", Group.Name);
            UpdateControlsState();
        }

        private void RegisterClientScriptBlock()
        {
            // Registered once, on first load. After a 1000 ms delay the script hooks the frame's
            // dyna.onChange to setChangeWasMade when dyna exists and calls blockUserRightClick in
            // the frame. It also declares cfgJson, which UpdateData's script assigns.
            if (!IsPostBack)
            {
                string clientScriptBlock = @"var cfgJson;$('#rtsFrame').ready(function() { setTimeout(function () { if (window.document.getElementById('rtsFrame').contentWindow && window.document.getElementById('rtsFrame').contentWindow.dyna) window.document.getElementById('rtsFrame').contentWindow.dyna.onChange = setChangeWasMade;  window.document.getElementById('rtsFrame').contentWindow.blockUserRightClick();},1000);});";
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), clientScriptBlock, true);
            }
        }

        #endregion

        #region Properties
        public bool IsRunningGroup
        {
            get
            {
                // True only in run-time mode with at least one vuser in an active state.
                if (IsRunTime && Group.VuserAtActiveStateCount > 0)
                {
                    return true;
                }

                return false;
            }
        }
        /// <summary>
        /// Gets the RunTimeSettings.
        /// </summary>
        /// <value>The RunTimeSettings.</value>
        public RunTimeSettings RunTimeSettings
        {
            get
            {
                // There are three cases: the field is already set this request; the session slot
                // was filled by an earlier request; or the slot is empty. In the last case the
                // object is built from the group's stored strings if either exists, or from the
                // script ID alone.
                if (_runTimeSettings == null)
                {
                    if (Session[GroupSessionKey] == null)
                    {
                        if (GroupRunTimeSettings != null || GroupRunLogic != null)
                        {
                            Session[GroupSessionKey] = _runTimeSettings = new RunTimeSettings(TypedSession.ExternalSessionID, Group.Script.ID, GroupRunTimeSettings, GroupRunLogic);
                        }
                        else
                        {
                            Session[GroupSessionKey] = _runTimeSettings = new RunTimeSettings(TypedSession.ExternalSessionID, Group.Script.ID);
                            // The field is assigned before these reads, so the property returns
                            // the new object instead of constructing again. Its data is then
                            // stored on the group, so later builds start from it.
                            GroupRunTimeSettings = RunTimeSettings.GetRunTimeSettingsData();
                            GroupRunLogic = RunTimeSettings.GetSavedRunLogicData();
                        }    
                    }
                    else
                        _runTimeSettings = Session[GroupSessionKey] as RunTimeSettings;
                }
                return _runTimeSettings;
            }
        }
        #endregion

        #region Init Navigation Tree
        /// <summary>
        /// Adds the Subject(Node) to the Navigation Tree
        /// </summary>
        /// <param name="subjectName">Subject(Node) Name</param>
        private void AddSubjectNodeTree(string subjectName)
        {
            RadTreeNode node = new RadTreeNode(subjectName);
            if (NavTree.Nodes.FindNodeByText(subjectName) == null)
            {
                NavTree.Nodes.Add(node);
                node.Attributes["isClicked"] = "0";
            }
        }

        /// <summary>
        /// Adds a Tab(Tree Child).
        /// </summary>
        /// <param name="subjectName">Subject Name</param>
        /// <param name="itemName">Tab Name</param>
        private void AddTreeItem(string subjectName, string itemName)
        {
            AddSubjectNodeTree(subjectName);
            RadTreeNode parent = NavTree.Nodes.FindNodeByText(subjectName);
            RadTreeNode node = new RadTreeNode(itemName);
            // Combines subject and label, so "General" and "Pacing" give "General_Pacing". Equal
            // labels under different subjects then stay distinguishable for SetSelectedNavItem.
            node.Attributes[NODE_KEY] = string.Format("{0}_{1}",subjectName,itemName);
            parent.Nodes.Add(node);
        }

        /// <summary>
        /// Initializes the Navigation Tree-Subject(Node) & Tabs(Children).
        /// </summary>
        private void InitNavigationTree()
        {
            // Built only on first load from RootStructure's values in enumeration order. These
            // client handlers run on node click and before a node collapses.
            NavTree.OnClientNodeClicking = "OnClientNodeRTSClicking";
            NavTree.OnClientNodeCollapsing = "BeforeClientToggle";
      
            foreach (BaseRTSControl rts in RTSTree.Values)
            {
                AddTreeItem(rts.SubjectName, rts.Label);
            }
            
            NavTree.ExpandAllNodes();
        }

        /// <summary>
        /// Sets the selected navigation item.
        /// </summary>
        private void SetSelectedNavItem()
        {
            // Finds the node by the composite key set in AddTreeItem rather than by its text. On
            // the MobileSettings node the defaults button is disabled here.
            string uniqueKey = string.Format("{0}_{1}", SelectedTab.SubjectName, SelectedTab.Label);
            RadTreeNode node = NavTree.FindNodeByAttribute(NODE_KEY,uniqueKey);
            if (node != null)
            {
                node.Selected = true;
                btnDefaults.Enabled = !node.Text.Equals(MOBILE_SETTINGS);
            }
        }

        #endregion

        private IDictionary<string, BaseRTSControl> RTSTree 
        {
            get
            {
                return RunTimeSettings.RootStructure;
            }
        }

        #region btnSave_Click

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // The edited data goes back onto the Group and the slot is removed, so reopening the
            // page rebuilds from the group. The client script then marks the opener's actions
            // frame as changed and closes the window.
            GroupRunTimeSettings = RunTimeSettings.RTSData;
            GroupRunLogic = RunTimeSettings.RunLogicData;
            Session.Remove(GroupSessionKey);
            string script = "clearHandlerApplyChange(); ShowLoading(); setChangeWasMade();";
            script += "if (opener && opener.parent && opener.parent.document.getElementById('actions').contentWindow) {opener.parent.document.getElementById('actions').contentWindow.setChangeWasMade();} this.close();";
            ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), script, true);
        }

		#endregion
        protected void btnClose_Click(object sender, EventArgs e)
        {
            // Drops the slot without copying data to the group, so the next open rebuilds from the
            // group's unchanged data.
            Session.Remove(GroupSessionKey);
            ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "this.close();", true);
        }


        ///<summary>
        ///Returns the current selected Item.
        ///</summary>
        public BaseRTSControl SelectedTab
        {
            get
            {
                string selectedValue = SelectedTabValue;
                if (string.IsNullOrEmpty(selectedValue) || !RTSTree.ContainsKey(selectedValue))
                {
                    // An empty or unknown hidden value falls back to the "Pacing" entry.
                    return RTSTree["Pacing"];
                }
                return RTSTree[selectedValue];
            }
        }


        public string SelectedTabValue
        {
            get { return hidSelectedTab.Value; }
            private set { hidSelectedTab.Value = value; }
        }

        public bool IsRunLogicTab
        {
            get
            {
                // Compares the tab's HTML file case-insensitively, so "RunLogic.html" counts as
                // the run-logic tab.
                return SelectedTab.HtmlFile.ToUpper() == "RUNLOGIC.HTML";
            }
        }

        public Group Group
        {
            get
            {
                if (_group == null)
                {
                    // At run time the group is loaded by name through the presenter; otherwise it
                    // is searched for among the load test's groups by script ID and name.
                    if (IsRunTime)
                    {
                        string groupName = Request["groupName"];
                        return DesignGroupPresenter.LoadGroup(groupName);
                    }
                    foreach (Group group in LoadTestObject.GroupsData.Groups)
                    {
                        int scriptId = -1;
                        // Without scriptId the ID stays -1 and an error is logged; the loop then
                        // matches only a group whose script ID is -1.
                        if (!string.IsNullOrEmpty(Request["scriptId"]))
                        {
                            scriptId = Convert.ToInt32(Request["scriptId"]);
                        }
                        else
                        {
                            _logger.Error("ScriptID is null");
                        }
                        string groupName = Request["groupName"];
                        if (group.Script.ID == scriptId && group.Name.Equals(groupName))
                        {
                            _group = group;
                            break;
                        }
                    }
                }
                return _group;
            }
        }

        /// <summary>
        /// Reads and writes go straight to the current Group, so they follow whichever group the
        /// Group property returns.
        /// </summary>
        public string GroupRunTimeSettings
        {
           get
           {
               return Group.RunTimeSettings;
           }
           set
           {
               Group.RunTimeSettings = value;
           }
        }

        public string GroupRunLogic
        {
            get
            {
                return Group.RunLogic;
            }
            set
            {
                Group.RunLogic = value;
            }
        }

        private bool IsRunTime
        {
            get
            {
                return (Request["isRunTime"] == "1");
            }
        }

        public bool IsVersionAndCheckedIn
        {
            get
            {
                // Run-time mode is never treated as versioned; otherwise the load test must be
                // versioned and not checked out.
                if (IsRunTime)
                    return false;

                return VcHelper.IsVersioned(LoadTestObject.LT) && !VcHelper.IsCheckedOut(LoadTestObject.LT);
            }
        }

        public bool IsReadOnly
        {
            get
            {
                // Run-time mode is never read-only; otherwise the load test's own flag decides.
                if (IsRunTime)
                    return false;

                return LoadTestObject.IsReadOnly;
            }
        }

        private void UpdateControlsState()
        {
            trHints.Visible = false;
            // The postback goes ahead only when SaveIfNoError() returns false, because the handler
            // returns its negation.
            btnSave.OnClientClick = "return !SaveIfNoError();";
            // On the run-logic tab, clicking defaults only marks a change and posts back. On other
            // tabs RTSUseDefault runs on the client and return false cancels the postback. The
            // next line then disables the button on the run-logic tab.
            btnDefaults.OnClientClick = (IsRunLogicTab) ? "SetChangeWasMade();" : "SetChangeWasMade();RTSUseDefault();return false;";
            btnDefaults.Enabled = !IsRunLogicTab;
        }

        private void UpdateData()
        {
            _logger.Entry("UpdateData");
            // Request[] looks in the query string, form, cookies and server variables. Non-empty
            // JSON means the client posted edits, which are applied to the session object: run
            // logic and settings each only when present.
            if (!string.IsNullOrEmpty(Request["hidJsonRunLogic"]) || !string.IsNullOrEmpty(Request["hidJson"]))
            {
                if (!string.IsNullOrEmpty(Request["hidJsonRunLogic"]))
                {
                    _logger.Debug("IsRunLogicTab");
                    RunTimeSettings.SetRunLogicData(Request["hidJsonRunLogic"]);
                }
                if (!string.IsNullOrEmpty(Request["hidJson"]))
                {
                    RunTimeSettings.SetRunTimeSettingsData(Request["hidJson"]);
                }
                _logger.Debug(string.Format("saving ... \n GroupRunTimeSettings :{0},\n GroupRunLogic : {1}", GroupRunTimeSettings, GroupRunLogic));
            }
            else
            {
                // Without posted JSON, the object's JSON is emitted as the script "cfgJson =
                // <json>;" for the client to read.
                string jsonString = RunTimeSettings.GetJSON();
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), string.Format("cfgJson = {0};", jsonString), true);
            }
            _logger.Exit("UpdateData");
        } 
    }
}
