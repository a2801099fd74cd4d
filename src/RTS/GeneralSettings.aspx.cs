using System;
using System.Collections.Generic;
using IXVEVO.LT.Logger;
using IXVEVO.PC.RTS.BL;
using IXVEVO.PC.RTS.Controls;
using IXVEVO.PC.RTS.Presentation;
using IXVEVO.PC.Web.UI;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.RTS
{
	public partial class GeneralSettings : PageBase
	{
	    private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(GeneralSettings));

	    /// <summary>
	    /// This page and its tab control use this one session key, so the settings object lives in a
	    /// single slot per user session.
	    /// </summary>
	    private const string SessionKey = "SessionKey";
        private RTSGeneralSettings _rtsGeneralSettings;
	    #region page events
        
	    /// <summary>
	    /// The tree is built only on first load; on postbacks the nodes come back from view state.
	    /// </summary>
	    protected void Page_Load(object sender, EventArgs e)
	    {
	        PageHeaderManager.RegisterStylesheetLink(this, "styles.css", ResolveUrl("~/RTS/styles.css"), true);
			PageHeaderManager.RegisterJavascriptInclude(this, "RTSGeneral.aspx.js", ResolveUrl("~/RTS/RTSGeneral.aspx.js"));
            TelerikSkinManagerUtility.RegisterTelerikSkin(Page, typeof(RadGrid));

            lblNotes.Text = "";

            if (!IsPostBack)
            {
                // Clearing the slot on first load makes the RTSGeneralSettings getter build fresh
                // settings, dropping any object an earlier visit left under the key.
                Session[SessionKey] = null;
                InitNavigationTree();
            }

            SetLastFocus();
	    }

	    protected override void OnPreRender(EventArgs e)
	    {
	        base.OnPreRender(e);

            SetSelectedNavItem();
	    }

	    #endregion

	    protected void btnDefaults_Click(object sender, EventArgs e)
	    {
       		RTSGeneralSettings.LoadDefaults();
        }

        public bool IsContainsErrors
        {
            get
            {
                // Any validation message counts as an error. The result is also copied to a hidden
                // field as "1"/"0" so client script can read it.
                bool result = (RTSGeneralSettings.CheckDataValidity().Count == 0 ? false : true);
                hidIsContainsErrors.Value = result ? "1" : "0";
                return result;
            }
        }

        #region btnSave_Click

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Reading IsContainsErrors runs the validation again and refreshes hidIsContainsErrors
            // as a side effect.
            if (IsContainsErrors)
            {
                lblNotes.Text = GetLocalResourceObject("lblNotes.ErrorGeneralSettings").ToString();
            }
            else
            {
                RTSGeneralSettings.SaveData();
                lblNotes.Text = GetLocalResourceObject("lblNotes.SavedGeneralSettings").ToString();
                // Resetting the change flag and disabling Save marks the page as clean until
                // client script records a new edit.
                hidIsChangeWasMade.Value = "0";
                btnSave.Enabled = false;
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
            // A subject node is added only once, so all tabs that share a SubjectName end up under
            // one parent.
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
            // This lookup cannot miss, because AddSubjectNodeTree has just made sure the subject
            // node exists.
            RadTreeNode parent = NavTree.Nodes.FindNodeByText(subjectName);
            RadTreeNode node = new RadTreeNode(itemName);
            parent.Nodes.Add(node);
        }

        /// <summary>
        /// Initializes the Navigation Tree-Subject(Node) & Tabs(Children).
        /// </summary>
        private void InitNavigationTree()
        {
            NavTree.OnClientNodeClicking = "OnClientNodeClicking";

            foreach (BaseRTSControl rts in GeneralSettingsTree.Values)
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
            // The hidden field holds the node text the client last clicked, so the match is by
            // text. If two nodes share a label, the first one found is selected.
            RadTreeNode node = NavTree.FindNodeByText(SelectedTabValue);
            if (node != null)
            {
                node.Selected = true;
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets the general settings.
        /// </summary>
        /// <value>The general settings.</value>
        public RTSGeneralSettings RTSGeneralSettings
        {
            get
            {
                // The settings object is cached per request in the field and per session in
                // Session[SessionKey]. A value stored under the key with another type is replaced
                // by fresh settings.
                if (_rtsGeneralSettings == null)
                {
                    _rtsGeneralSettings = Session[SessionKey] as RTSGeneralSettings;
                    if (_rtsGeneralSettings == null)
                        Session[SessionKey] = _rtsGeneralSettings = new RTSGeneralSettings(TypedSession.ExternalSessionID);
                }
                return _rtsGeneralSettings;
            }
        }

        private IDictionary<string, IXVEVO.PC.RTS.Controls.BaseRTSControl> GeneralSettingsTree 
        {
            get
            {
                return RTSGeneralSettings.RootStructure;
            }
        }

        ///<summary>
        ///Returns the current selected Item.
        ///</summary>
        public BaseRTSControl SelectedTab
        {
            get
            {
                BaseRTSControl bc;
                // Used when the hidden field is empty or names no known tab. If even this key is
                // missing, the error is logged and null is returned.
                string defValue = Translate("Pc_Server");
                string selectedValue = hidSelectedTab.Value;

                if (string.IsNullOrEmpty(selectedValue) || !GeneralSettingsTree.ContainsKey(selectedValue))
                {
                    if (!GeneralSettingsTree.TryGetValue(defValue, out bc))
                    {
                        _logger.Error(string.Format("Unable to find key: {0}",defValue));
                    }
                    return bc;
                }
                if (!GeneralSettingsTree.TryGetValue(selectedValue,out bc))
                {
                    _logger.Error(string.Format("Unable to find key: {0}", selectedValue));
                }
                return bc;
            }
        }

        public string SelectedTabValue
        {
            get { return hidSelectedTab.Value; }
        }
        #endregion
	}
}
