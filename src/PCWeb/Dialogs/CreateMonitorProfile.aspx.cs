/*
 * Runs a dialog that either creates a monitor profile under a chosen parent or changes the name
 * and description of the presenter's currently selected one, depending on whether the query string
 * action is "U". In create mode OnInit builds a tree control so the user can pick the parent,
 * unless a ParentId in the request fixes it. In update mode Page_Load fills the text boxes from
 * the selected profile. The button handler dispatches to CreateNew or Update and treats a positive
 * id as success: it marks that node as the presenter's selection and closes the RadWindow. Any
 * other result becomes an error message.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using Telerik.Web.UI;
using IXVEVO.PC.BL.Tree;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Model.Impl;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;
using IXVEVO.PC.Web.Presentation.Common;
using System;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class CreateMonitorProfile : iPCPage
    {
        #region Properties
        private CombTree MonitorsTree { get; set; }
        /// <summary>
        /// Update mode is only the exact value "U"; any other or missing action means create.
        /// </summary>
        private bool IsUpdateMode
        {
            get
            {
                return Request.QueryString["action"] == "U";
            }
        }
        #endregion Properties


        #region Override Methods
        protected override void OnInit(EventArgs e)
        {
            // The tree is a dynamically loaded control, so it is added during Init on every
            // request, postbacks included, which lets the click handler read its selected node
            // later. In update mode it is never created, so MonitorsTree stays null and only
            // Update may run.
            if (!IsUpdateMode) InitMonitorTree();
            base.OnInit(e);
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Fields are filled only on the first GET, so edits the user posts back are not
            // overwritten before the click handler reads them.
            if (IsUpdateMode && !IsPostBack)
            {
                Title = Translate("UpdateMonitorProfileName");

                var monitorprofile = ((IMonitorProfilesPresenter)Presenter).SelectedMonitorProfile;
                txtName.Text = monitorprofile.Name;
                txtDescription.Text = monitorprofile.Description;
                trMPTree.Visible = false;
            }
            // A ParentId in the request already fixes the parent, so the picker row is hidden and
            // CreateNew uses that value instead of the tree.
            if (Request["ParentId"] != null)
            {
                trMPTree.Visible = false;
            }
            PageHeaderManager.RegisterJavascriptInclude(this, "EntityTreeControl.js", ResolveUrl("~/ManageLoadTest/Controls/EntityTreeControl.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "CombTree.ascx.js", ResolveUrl("~/ManageLoadTest/Controls/CombTree.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox), TelerikSkinManagerUtility.Skins.Black);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTreeView), TelerikSkinManagerUtility.Skins.Black);
            // The validator message is HTML: {0} is the translated text, {1} the error icon and
            // {2} the 37 pixels subtracted from the text column's width.
            RVMonitorprofileName.ErrorMessage = string.Format(
                    "<div>" +
                        "<div style='float: left; margin-right: 10px; padding-bottom: 4px'><img src='{1}'/></div>" +
                        "<div style='display: inline-block; width: calc(100% - {2}px)' class='fieldValidator'>{0}.</div>" +
                    "</div>",
                    Translate("InsertMonitorName"), Images.ConstImages.ERROR_MESSAGE, 37);
            txtName.Focus();
        }
        #endregion Override Methods

        #region UI Events

        protected void btnCreate_Click(object sender, EventArgs e)
        {
            // Both paths return a profile id on success; zero or negative values are failure
            // codes, handled in the else branch.
            int newMonitorProfileId = IsUpdateMode ? Update() : CreateNew();
            if (newMonitorProfileId > 0)
            {
                // The node key is "Monitor Profile:" plus the id, e.g. "Monitor Profile:15", and
                // the override flag makes the presenter use it instead of the user's previous
                // selection.
                Presenter.GetMonitorProfilesPresenter().SetSelectedNodeMonitorProfiles("Monitor Profile:" + newMonitorProfileId);
                Presenter.GetMonitorProfilesPresenter().OverrideUserSelectionMonitorProfiles = true;
                // The close runs after 50 ms in the browser, and a new Guid key keeps each
                // registered script distinct from earlier ones. Create mode also passes the new id
                // and the name, JavaScript-encoded so quotes in it cannot end the string literal.
                if (IsUpdateMode)
                    ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "setTimeout(function() {GetRadWindow().Close({refresh:true});}, 50);", true);
                else ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), string.Format("setTimeout(function() {{GetRadWindow().Close({{id:{0},name:'{1}',refresh:true}});}}, 50);", newMonitorProfileId, HttpUtility.JavaScriptStringEncode(this.txtName.Text)), true);
            }
            else
            {
                // The generic message is set first and then replaced with specific text for two
                // codes: -2 for a duplicate name and -3 for invalid characters.
                string operation = IsUpdateMode ? Translate("Update") : Translate("Create");
                lblMessages.Text = string.Format(
                        "<div>" +
                            "<div style='float: left; margin-right: 10px; padding-bottom: 4px'><img src='{1}'/></div>" +
                            "<div style='display: inline-block; width: calc(100% - {2}px)' class='fieldValidator'>{0}.</div>" +
                        "</div>",
                        Translate("ValuesNotCorrect", operation),
                        Images.ConstImages.ERROR_MESSAGE, 37);
                if (newMonitorProfileId == -2)
                {
                    lblMessages.Text = string.Format(
                        "<div>" +
                            "<div style='float: left; margin-right: 10px; padding-bottom: 4px'><img src='{1}'/></div>" +
                            "<div style='display: inline-block; width: calc(100% - {2}px)' class='fieldValidator'>{0}.</div>" +
                        "</div>",
                        Translate("NameAlreadyExists", operation),
                        Images.ConstImages.ERROR_MESSAGE, 37);
                }
                if (newMonitorProfileId == -3)
                {
                    // Builds the list of forbidden characters, each followed by a space;
                    // characters x and y give "x y ".
                    string invalidCharsAsString = ((IXVEVO.PC.Web.Presentation.Impl.Presenter)(object)this.Presenter).MONITOR_NAME_INVALID_CHARS.Aggregate(string.Empty, (current, nextChar) => current + (nextChar + " "));
                    lblMessages.Text = string.Format(
                        "<div>" +
                            "<div style='float: left; margin-right: 10px; padding-bottom: 4px'><img src='{1}'/></div>" +
                            "<div style='display: inline-block; width: calc(100% - {2}px)' class='fieldValidator'>{0}.</div>" +
                        "</div>",
                        Translate("NameContainsInvalidCharacters", invalidCharsAsString),
                        Images.ConstImages.ERROR_MESSAGE, 37);
                }
            }
        }

        #endregion

        #region Methods
        private void InitMonitorTree()
        {
            // The as cast yields null if the loaded control is not a CombTree, in which case
            // nothing is added to the placeholder.
            MonitorsTree = LoadControl("~/ManageLoadTest/Controls/CombTree.ascx") as CombTree;
            if (MonitorsTree != null)
            {
                MonitorsTree.ID = "MonitorsTree";
                // The client tree loads its nodes by calling the page method GetMonitors on this
                // same page.
                MonitorsTree.TreeWebMethod = "GetMonitors";
                MonitorsTree.TreeWebPath = "CreateMonitorProfile.aspx";
                // Names the tree logic by its assembly-qualified type name.
                MonitorsTree.EntityTreeBL = "IXVEVO.PC.BL.Tree.IResourcesTreeBL, IXVEVO.PC.BL";
                MonitorsTree.AllowFolderSelection = true;
                MonitorsTree.DisplayPathToSelectedNode = true;
                MonitorsTree.RootId = 1;
                MonitorsTree.Width = 312;

                placeHolderMonitorProfile.Controls.Add(MonitorsTree);
            }
        }

        /// <summary>
        /// Static page method that the tree calls from the browser; it returns node data from the
        /// resources tree logic for the given node.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static IEnumerable<RadTreeNodeData> GetMonitors(RadTreeNodeData node)
        {
            return IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls.EntityTreeControl.GetNodes(node, typeof(IResourcesTreeBL).AssemblyQualifiedName, true);
        }

        private int CreateNew()
        {
            // -1 is returned when no positive parent id is found, and in that case the presenter
            // is not called.
            int newMonitorProfileId = -1;
            int parentId = 0;
            // The request ParentId takes precedence over the tree selection.
            if (Request["ParentId"] != null) 
                parentId = int.Parse(Request["ParentId"]);                
            else if (MonitorsTree.SelectedNode() != null)
            {
                // A node value that is not a number leaves parentId at 0; a value such as "abc"
                // gives 0, so the method returns -1 and the generic error is shown.
                int.TryParse(MonitorsTree.SelectedNode().Value, out parentId);
            }
            if (parentId > 0)
            {
                IMonitorProfile newMonitorProfile = new MonitorProfile();
                newMonitorProfile.Parent = parentId;
                newMonitorProfile.Name = this.txtName.Text;
                newMonitorProfile.Responsible = CurrentUserName;
                newMonitorProfile.Description = this.txtDescription.Text;
                // New profiles always get location type "Local" and the current user as
                // responsible.
                newMonitorProfile.LocationType = "Local";
                newMonitorProfileId = ((IMonitorProfilesPresenter)Presenter).Create(newMonitorProfile);
            }           
            return newMonitorProfileId;
        }

        private int Update()
        {
            // Only id, name and description are set, and the id comes from the presenter's
            // selected profile.
            IMonitorProfile monitorProfile = new MonitorProfile();
            monitorProfile.Id = ((IMonitorProfilesPresenter)Presenter).SelectedMonitorProfileId;
            monitorProfile.Name = this.txtName.Text;
            monitorProfile.Description = this.txtDescription.Text;
            return ((IMonitorProfilesPresenter)Presenter).Update(monitorProfile);
        }



        #endregion Methods
    }
}
