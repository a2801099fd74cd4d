/*
 * Backs a dialog that creates, updates or previews a monitor-over-firewall entry. OnInit adds a
 * folder-only CombTree, fed by the static GetMonitors page method, for choosing the parent folder.
 * On first load Page_Load fills the MI listener combo. In update mode (action=U) it copies the
 * profile from the lazily cached MonitorProfile property into the fields. With Preview=Y the
 * inputs are disabled and an Edit button is shown. btnOK_Click calls Update or CreateNew by mode,
 * then either selects the saved node and closes the window or shows a message chosen by the
 * returned code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.Tree;
using IXVEVO.PC.Utils;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Model.Impl;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Impl;
using IXVEVO.PC.Web.UI.ResultsManageSystem.Common;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;
using Telerik.Web.UI;
using System.Web.UI;
using IXVEVO.PC.Web.UI.UserSite.Templates;
using IXVEVO.PC.Web.UI.UserSite.Images;
using System.Web;
using System.Web.Services;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class CreateMonitorOverFirewall : IXVEVO.PC.Web.Presentation.Common.iPCPage
    {
        private CombTree MonitorsTree { get; set; }

        /// <summary>
        /// InitMonitorTree runs before base.OnInit so the dynamically loaded tree exists on every
        /// request, postbacks included. Its posted selection can then be restored in time for
        /// CreateNew and Update to read it.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitMonitorTree();
            base.OnInit(e);
        }

        IMonitorOverFirewall _monitorProfile;
        /// <summary>
        /// Loaded once and cached in _monitorProfile for the rest of the request. A resourceId in
        /// the query string loads that profile from the presenter by id; otherwise the presenter's
        /// SelectedMonitorOverFirewall is used. int.Parse throws if resourceId is not an integer.
        /// </summary>
        private IMonitorOverFirewall MonitorProfile
        {
            get
            {
                if (_monitorProfile == null)
                {
                    if (Request["resourceId"] == null)
                    {
                        _monitorProfile = ((IMonitorProfilesPresenter)this.Presenter).SelectedMonitorOverFirewall;
                    }
                    else
                    {
                        _monitorProfile = ((IMonitorProfilesPresenter)this.Presenter).GetMOF(int.Parse(Request["resourceId"]));
                    }
                }
                return _monitorProfile;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The folder tree is hidden whenever the parent is given by ParentId or the entry is
            // identified by resourceId.
            if (Request["ParentId"] != null || Request["resourceId"] != null)
            {
                trMPTree.Visible = false;
            }

            // Filling the combo and the fields only on the first request lets postbacks keep what
            // the user typed or selected, through view state.
            if (!IsPostBack)
            {
                var miListeners = ((IMonitorProfilesPresenter)this.Presenter).GetMonitoringMIListeners().Select(a => new RadComboBoxItem(a.Name, a.Id.ToString()));
                cmbMiListener.Items.AddRange(miListeners);

                this.Title = Translate("createNewMonitorOverFirewall");

                if (IsUpdateMode)
                {
                    // Makes the loaded profile the presenter's selected monitor profile before the
                    // fields are filled from it.
                    this.Presenter.GetMonitorProfilesPresenter().SetSelectedMonitorProfile(MonitorProfile.Id);
                    if (IsInPreviewPane)
                    {
                        var page = Master as DialogAjaxTemplate;
                        // One chained assignment sets every listed control to false: the master's
                        // Close button, the OK button, the inputs and the four red-dot markers.
                        // This leaves the preview read-only.
                        page.BtnClose.Visible =
                        btnOK.Visible = txtMOFName.Enabled = txtDescription.Enabled = cmbMiListener.Enabled = txtMachineKey.Enabled = redDot1.Visible = redDot3.Visible = redDot4.Visible = redDot2.Visible = false;
                        trMessages.Visible = false;
                        lblTitle.Visible = btnEdit.Visible = true;
                        // The Edit button calls OpenEditMOF on the client with the profile id, and
                        // 'return false' stops it from posting back. For id 7 the script is
                        // 'OpenEditMOF(7); return false;'.
                        btnEdit.OnClientClick = string.Format("OpenEditMOF({0}); return false;", MonitorProfile.Id);
                        lblTitle.Text = string.Format("{0}: {1}", Translate("MonitorOverFirewall"), MonitorProfile.Name);
                    }
                    else
                    {
                        this.Title = Translate("updateMonitorOverFirewall");
                    }
                    
                    txtMOFName.Text = MonitorProfile.Name;
                    
                    txtMachineKey.Text = MonitorProfile.Key;

                    // Tags are stripped from the stored description before it is put into the
                    // plain text box.
                    txtDescription.Text = StripHTML(MonitorProfile.Description);

                    cmbMiListener.SelectedValue = MonitorProfile.MIListenerId.ToString();

                    MonitorsTree.SelectNodeByValue<IResourcesTreeBL>(MonitorProfile.Parent.ToString());

                    if (CanEdit == false)
                        btnEdit.Visible = false;

                }
            }
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox), Skins.Default);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTreeView), Skins.Default);

            PageHeaderManager.RegisterJavascriptInclude(this as Page, "EntityTreeControl.js", ResolveUrl("~/ManageLoadTest/Controls/EntityTreeControl.js"));
            PageHeaderManager.RegisterJavascriptInclude(this as Page, "CombTree.ascx.js", ResolveUrl("~/ManageLoadTest/Controls/CombTree.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this as Page, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
            
            PageHeaderManager.RegisterJavascriptInclude(this as Page, "WindowOperations.js", ResolveUrl("~/JS/WindowOperations.js"));
            PageHeaderManager.RegisterJavascriptInclude(this as Page, "CreateMonitorOverFirewall.aspx.js", ResolveUrl("~/PCWeb/Dialogs/CreateMonitorOverFirewall.aspx.js"));
			
			valName.ErrorMessage = string.Format("<div><div style='float: left; margin-right: 10px; padding-bottom: 4px'><img src='{1}'/></div><div style='display: inline-block; width: calc(100% - 37px)' class='fieldValidator'>{0}.</div></div>", Translate("InsertMonitorName"), Images.ConstImages.ERROR_MESSAGE);
            valMachineKey.ErrorMessage = string.Format("<div><div style='float: left; margin-right: 10px; padding-bottom: 4px'><img src='{1}'/></div><div style='display: inline-block; width: calc(100% - 37px)' class='fieldValidator'>{0}.</div></div>", GetLocalResourceObject("InsertMachineKey"), Images.ConstImages.ERROR_MESSAGE); 

        }

        /// <summary>
        /// The lazy pattern '&lt;.*?&gt;' removes each tag separately, so '&lt;b&gt;Hi&lt;/b&gt;'
        /// becomes 'Hi'. Because '.' does not match a newline, a tag split across lines is left in
        /// place.
        /// </summary>
        public static string StripHTML(string input)
        {
            return System.Text.RegularExpressions.Regex.Replace(input, "<.*?>", String.Empty);
        }

        /// <summary>
        /// A profile with no version number is always editable. A versioned one is editable only
        /// when it is checked out and checked out by the current user.
        /// </summary>
        public bool CanEdit
        {
            get
            {
                IMonitorOverFirewall mof = MonitorProfile;
                if (String.IsNullOrEmpty(mof.VersionNumber))
                    return true;
                if (mof.IsCheckedOut == false)
                    return false;
                if (mof.IsCheckedOutByMe == false)
                    return false;
                return true;
            }
        }

        #region Initialization functions
        /// <summary>
        /// Points the loaded CombTree at this page's GetMonitors method by method name and page
        /// path. It limits the tree to folders, allows a folder to be selected and shows the path
        /// to the selected node.
        /// </summary>
        private void InitMonitorTree()
        {
            MonitorsTree = LoadControl("~/ManageLoadTest/Controls/CombTree.ascx") as CombTree;

            if (MonitorsTree != null)
            {
                MonitorsTree.ID = "MonitorsTree";
                MonitorsTree.TreeWebMethod = "GetMonitors";
                MonitorsTree.TreeWebPath = "CreateMonitorOverFirewall.aspx";
                MonitorsTree.EntityTreeBL = typeof(IResourcesTreeBL).AssemblyQualifiedName;
                MonitorsTree.FoldersOnly = true;
               
                MonitorsTree.AllowFolderSelection = true;
                MonitorsTree.DisplayPathToSelectedNode = true;
                MonitorsTree.RootId = 1;
                MonitorsTree.Width = new Unit(372);
                placeHolderMonitorProfile.Controls.Add(MonitorsTree);
            }
        }
        #endregion

        #region CommonCrudFunctions

        #region WebMethod section

        [WebMethod]
        public static IEnumerable<RadTreeNodeData> GetMonitors(RadTreeNodeData node)
        {
            // Static page method that answers the tree's node requests by delegating to
            // EntityTreeControl.GetNodes. It passes the same IResourcesTreeBL type name the tree
            // was configured with.
            return EntityTreeControl.GetNodes(node, typeof(IResourcesTreeBL).AssemblyQualifiedName, true);
            
        }
        #endregion

        protected void btnOK_Click(object sender, EventArgs e)
        {
            // Both paths return a positive id on success. CreateNew returns -1 when no parent is
            // known and -3 when the presenter returns null. Update returns the profile id or -1,
            // so an update failure gets the generic message.
            int resultMonitorId = IsUpdateMode ? Update() : CreateNew();          
            if (resultMonitorId > 0)
            {
                this.Presenter.GetMonitorProfilesPresenter().SetSelectedNodeMonitorProfiles("Monitor Over Firewall:" + resultMonitorId);
                this.Presenter.GetMonitorProfilesPresenter().OverrideUserSelectionMonitorProfiles = true;
				// Doubled braces are literal braces in string.Format. For id 42 the script is
				// 'setTimeout(function() {GetRadWindow().Close({id:42,refresh:true});}, 50);',
				// which closes the window after 50 ms and hands back the id.
				string app = string.Format("setTimeout(function() {{GetRadWindow().Close({{id:{0},refresh:true}});}}, 50);", resultMonitorId);
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), app, true);
            }
            else
            {
                string operation = IsUpdateMode ? Translate("Update") : Translate("Create");
                lblMessages.Text = string.Format("<div><div style='float: left; margin-right: 10px; padding-bottom: 4px'><img src='{1}'/></div><div style='display: inline-block; width: calc(100% - 37px)' class='fieldValidator'>{0}.</div></div>", Translate("ValuesNotCorrect", operation), Images.ConstImages.ERROR_MESSAGE);
                if (resultMonitorId == -2)
                {
                    lblMessages.Text = string.Format("<div><div style='float: left; margin-right: 10px; padding-bottom: 4px'><img src='{1}'/></div><div style='display: inline-block; width: calc(100% - 37px)' class='fieldValidator'>{0}.</div></div>", Translate("NameAlreadyExists", operation), Images.ConstImages.ERROR_MESSAGE);
                }
                if (resultMonitorId == -3)
                {
                    // Joins every invalid character with a trailing space; the characters '<' and
                    // '>' give '< > '.
                    string invalidChars = ((Presenter)Presenter).MONITOR_NAME_INVALID_CHARS.Aggregate<char, string>(string.Empty, (current, nextChar) => current + nextChar.ToString() + " ");
                    lblMessages.Text = string.Format("<div><div style='float: left; margin-right: 10px; padding-bottom: 4px'><img src='{1}'/></div><div style='display: inline-block; width: calc(100% - 37px)' class='fieldValidator'>{0}.</div></div>", Translate("NameContainsInvalidCharacters", invalidChars), Images.ConstImages.ERROR_MESSAGE);
                }
            }
        }

        /// <summary>
        /// craete new Monitor profile
        /// </summary>
        private int CreateNew()
        {
            int resultMonitorId = -1;
            int parentId = 0;

            // ParentId from the query string wins over the tree. int.Parse throws if ParentId is
            // not an integer, while an unparsable tree value leaves parentId at 0 so the method
            // returns -1.
            if (Request["ParentId"] != null)
            {
                parentId = int.Parse(Request["ParentId"]);
            }
            else if (MonitorsTree.SelectedNode() != null)
            {
                int.TryParse(MonitorsTree.SelectedNode().Value, out parentId);
            }
            
            if (parentId > 0)
            {
                // MIListenerId needs a selected listener whose value is an integer, since
                // Int32.Parse throws otherwise.
                MonitorOverFirewall mof = new MonitorOverFirewall
                {
                    Parent = parentId,
                    Name = txtMOFName.Text,
                    Responsible = this.CurrentUserName,
                    Description = txtDescription.Text,
                    LocationType = "Local",
                    TypeName = "Monitor Over Firewall",
                    Key = txtMachineKey.Text,
                    MIListenerId = Int32.Parse(cmbMiListener.SelectedValue),
                };
                var x = ((IMonitorProfilesPresenter)this.Presenter).Create(mof);
                // A null result from the presenter is reported as -3, which btnOK_Click shows as
                // the invalid-characters message.
                resultMonitorId = (x != null) ? x.Id : -3;
            }
            return resultMonitorId;
        }

        private int Update()
        {
            int parentId = 0;

            // Unlike CreateNew, the parent here comes only from the tree selection, not from the
            // ParentId query value.
            if (MonitorsTree.SelectedNode() != null)
            {
                int.TryParse(MonitorsTree.SelectedNode().Value, out parentId);
            }

            if (parentId > 0)
            {
                MonitorOverFirewall mof = new MonitorOverFirewall
                {
                    Parent = parentId,
                    Name = txtMOFName.Text,
                    Responsible = this.CurrentUserName,
                    Description = txtDescription.Text,
                    LocationType = "Local",
                    TypeName = "Monitor Over Firewall",
                    Key = txtMachineKey.Text,
                    MIListenerId = Int32.Parse(cmbMiListener.SelectedValue),
                };
                // The presenter's result counts as success only when it equals 1. The id then
                // returned is that of the cached MonitorProfile, not of the object built here.
                if (((IMonitorProfilesPresenter)Presenter).Update(mof) == 1)
                {
                    return MonitorProfile.Id;

                }
            }
            return -1;
        }
        #endregion CommonCrudFunctions

        private bool IsUpdateMode
        {

            get
            {
                // Uses an exact, case-sensitive string match, so action=u does not count as update
                // mode.
                return Request.QueryString["action"] == "U";

            }
        }

        private bool IsInPreviewPane
        {

            get
            {
                return Request.QueryString["Preview"] == "Y";

            }
        }
    }
}
