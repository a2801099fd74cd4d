/*
 * Edits controller options through a navigation tree and a tab area. A ControlerOptions object is
 * built from the external session ID and kept under a page-specific session key, so postbacks keep
 * editing the same object. On first load the slot is cleared and the tree is built from the
 * object's root structure. The hidden field hidSelectedTab names the current tab, which
 * SelectedTab resolves and PreRender highlights. Save checks validity first and stores the data
 * only when CheckDataValidity reports nothing.
 */
using System;
using System.Collections.Generic;
using IXVEVO.PC.RTS.BL;
using IXVEVO.PC.RTS.Controls;
using IXVEVO.PC.Web.UI;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.RTS
{
    public partial class Options : PageBase
    {
        /// <summary>
        /// This key differs from the "SessionKey" slot used by the general settings page, so both
        /// objects can sit in one session.
        /// </summary>
        private const string SessionKey = "RTS.Options.ControlerOptions";
        private ControlerOptions _controlerOptions;

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterStylesheetLink(this, "styles.css", ResolveUrl("~/RTS/styles.css"), true);
            PageHeaderManager.RegisterJavascriptInclude(this, "RTSGeneral.aspx.js", ResolveUrl("~/RTS/RTSGeneral.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "Options.js", ResolveUrl("~/RTS/Options.js"));
            TelerikSkinManagerUtility.RegisterTelerikSkin(Page, typeof(RadSplitter));
            TelerikSkinManagerUtility.RegisterTelerikSkin(Page, typeof(RadTreeView), Skins.Default);

            lblNotes.Text = "";

            if (IsCalledFromQC)
            {
                IgnoreXSRFPostBackCheck = false;
            }

            if (!IsPostBack)
            {
                // Clears the object stored under this page's session slot,
                // so ControlerOptions is rebuilt for this page.
                Session[SessionKey] = null;
                InitNavigationTree();
                // Outside QC the save, defaults and cancel buttons are made visible, and save
                // starts disabled.
                if (!IsCalledFromQC)
                {
                    btnSave_PC.Style["display"] = "block";
                    btnSave_PC.Enabled = false;
                    btnDefaults.Style["display"] = "block";
                    btnCancel.Style["display"] = "block";
                }
            }
            SetLastFocus();
	    }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            SetSelectedNavItem();
        }

        protected void btnDefaults_Click(object sender, EventArgs e)
        {
            ControlerOptions.LoadDefaults();
        }
        
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (IsContainsErrors)
            {
                lblNotes.Text = GetLocalResourceObject("lblNotes.ErrorControllerOptions").ToString();
            }
            else
            {
                // hidIsChangeWasMade is reset to "0" only after a successful save; a failed check
                // leaves both it and the data as they were.
                ControlerOptions.SaveData();
                hidIsChangeWasMade.Value = "0";
                lblNotes.Text = GetLocalResourceObject("lblNotes.SavedControllerOptions").ToString();
            }
        }

        ///<summary>
        ///Returns the current ControlerOptions Object.
        ///</summary>
        public ControlerOptions ControlerOptions
        {
            get
            {
                // The object is cached in the field for this request and in the session across
                // postbacks. A new object is created only when the slot is empty, which Page_Load
                // forces on first load.
                if (_controlerOptions == null)
                {
                    if (Session[SessionKey] == null)
                        Session[SessionKey] = _controlerOptions = new ControlerOptions(TypedSession.ExternalSessionID);
                    else
                        _controlerOptions = Session[SessionKey] as ControlerOptions;
                }
                return _controlerOptions;
            }
        }
        ///<summary>
        ///Returns a dictionary with keys of RTSControls Objects.
        ///</summary>
        private IDictionary<string, BaseRTSControl> ToolsOptionTree
        {
            get
            {
                return ControlerOptions.RootStructure;
            }
        }

        public BaseRTSControl SelectedTab
        {
            get
            {
                string selectedValue = hidSelectedTab.Value;
                // An empty or unknown hidden value falls back to the "Timeout" entry; for example,
                // hidSelectedTab is empty on first load, so that tab shows.
                if (string.IsNullOrEmpty(selectedValue) || !ToolsOptionTree.ContainsKey(selectedValue))
                {
                    return ToolsOptionTree["Timeout"];
                }
                return ToolsOptionTree[selectedValue];
            }
        }

        public bool IsContainsErrors
        {
            get
            {
                // Any entry in the list from CheckDataValidity counts as an error; an empty list
                // means the options may be saved.
                if (ControlerOptions.CheckDataValidity().Count == 0)
                    return false;
                else
                    return true;
            }
        }

        #region Init Navigation Tree
        /// <summary>
        /// Adds the Subject(Node) to the Navigation Tree
        /// </summary>
        /// <param name="subjectName">Subject(Node) Name</param>
        private void AddSubjectNodeTree(string subjectName)
        {
            // The node is created on every call but added only when no node with this text is
            // found, so each subject appears once. isClicked starts at "0" for the client script.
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
            // Children are not checked for duplicates. Controls sharing one subject share one
            // parent, so two controls under one subject give that parent two children.
            AddSubjectNodeTree(subjectName);
            RadTreeNode parent = NavTree.Nodes.FindNodeByText(subjectName);
            RadTreeNode node = new RadTreeNode(itemName);
            parent.Nodes.Add(node);
        }

        /// <summary>
        /// Initializes the Navigation Tree-Subject(Node) & Tabs(Children).
        /// </summary>
        private void InitNavigationTree()
        {
            // Called only on first load. Nodes follow the enumeration order of RootStructure's
            // values, and all are expanded afterwards.
            NavTree.OnClientNodeClicking = "OnClientNodeClicking";
            
            foreach (BaseRTSControl rts in ToolsOptionTree.Values)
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
            // The hidden value is matched against node text here but against dictionary keys in
            // SelectedTab, so highlighting works when a control's Label equals its key.
            RadTreeNode node = NavTree.FindNodeByText(SelectedTabValue);
            if (node != null)
            {
                node.Selected = true;
            }
        }

        #endregion

        public string SelectedTabValue
        {
            get { return hidSelectedTab.Value; }
            private set { hidSelectedTab.Value = value; }
        }
    }
}
