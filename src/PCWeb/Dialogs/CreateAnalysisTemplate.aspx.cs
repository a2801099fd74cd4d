/*
 * Backs a dialog that creates an analysis template under a chosen parent folder. OnInit loads a
 * CombTree user control so the user can pick the folder, and the static GetAnalysisTemplates page
 * method supplies that tree's nodes. When the query string carries ParentId, the tree row is
 * hidden and that id is used instead. On the create click, CreateNew builds the template and hands
 * it to the presenter. A positive id selects the new node and closes the dialog; any other value
 * becomes an error message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using System.Web.UI;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Model.Impl;
using System.Web.Services;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Impl;
using IXVEVO.PC.BL.Tree;
using Telerik.Web.UI;
using IXVEVO.PC.Utils;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class CreateAnalysisTemplate : IXVEVO.PC.Web.Presentation.Common.iPCPage
    {
        CombTree AnalysisTemplateTree { get; set; }

        /// <summary>
        /// The tree is built before base.OnInit so it is part of the control tree on every request,
        /// postbacks included. That way ASP.NET can restore its posted selection in time for
        /// CreateNew to read SelectedNode.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitAnalysisTemplateTree();
            base.OnInit(e);
        }

        protected void Page_Load(object sender, EventArgs e)
        {            
            if (Request["ParentId"] != null)
            {
                trMPTree.Visible = false;
            }

            PageHeaderManager.RegisterJavascriptInclude(this as Page, "EntityTreeControl.js", ResolveUrl("~/ManageLoadTest/Controls/EntityTreeControl.js"));
            PageHeaderManager.RegisterJavascriptInclude(this as Page, "CombTree.ascx.js", ResolveUrl("~/ManageLoadTest/Controls/CombTree.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this as Page, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));

            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox), Skins.Default);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTreeView), Skins.Default);

            RVAnalysisTemplateName.ErrorMessage = string.Format("<div><div style='float: left; margin-right: 10px; padding-bottom: 4px'><img src='{1}'/></div><div style='display: inline-block; width: calc(100% - 37px)' class='fieldValidator'>{0}.</div></div>", Translate("InsertAnalysisTemplateName"), Images.ConstImages.ERROR_MESSAGE);
        }

        protected void btnCreate_Click(object sender, EventArgs e)
        {
            int id = CreateNew();

            // The id doubles as a result code: positive is the new template's id, and -2 and -3
            // pick specific messages below. Any other non-positive value keeps the generic
            // message, such as the -1 CreateNew returns when no parent is known.
            if (id > 0)
            {
                // Marks the new template as the node to select, in the form 'Analysis
                // Template:<id>', and sets the override flag. It then closes the RadWindow,
                // passing refresh:true to its close call.
                this.Presenter.GetMonitorProfilesPresenter().SetSelectedNodeMonitorProfiles("Analysis Template:" + id);
                this.Presenter.GetMonitorProfilesPresenter().OverrideUserSelectionMonitorProfiles = true;

                ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "GetRadWindow().Close({refresh:true})", true);
            }
            else
            {
                string operation = Translate("Create");
                lblMessages.Text = string.Format("<div><div style='float: left; margin-right: 10px; padding-bottom: 4px'><img src='{1}'/></div><div style='display: inline-block; width: calc(100% - 37px)' class='fieldValidator'>{0}.</div></div>", Translate("ValuesNotCorrect", operation), Images.ConstImages.ERROR_MESSAGE);
                if (id == -2)
                {
                    lblMessages.Text = string.Format("<div><div style='float: left; margin-right: 10px; padding-bottom: 4px'><img src='{1}'/></div><div style='display: inline-block; width: calc(100% - 37px)' class='fieldValidator'>{0}.</div></div>", Translate("NameAlreadyExists", operation), Images.ConstImages.ERROR_MESSAGE);
                }
                if (id == -3)
                {
                    // Joins every invalid character with a trailing space; for the characters '<'
                    // and '>' this yields '< > '.
                    string invalidChars = ((Presenter)Presenter).MONITOR_NAME_INVALID_CHARS.Aggregate<char, string>(string.Empty, (current, nextChar) => current + nextChar.ToString() + " ");
                    lblMessages.Text = string.Format("<div><div style='float: left; margin-right: 10px; padding-bottom: 4px'><img src='{1}'/></div><div style='display: inline-block; width: calc(100% - 37px)' class='fieldValidator'>{0}.</div></div>", Translate("NameContainsInvalidCharacters", invalidChars), Images.ConstImages.ERROR_MESSAGE);
                }
            }
        }

        /// <summary>
        /// Points the loaded CombTree at this page's GetAnalysisTemplates method by method name and
        /// page path, and allows folders to be selected. If the as-cast yields null, no tree is
        /// added to the placeholder.
        /// </summary>
        private void InitAnalysisTemplateTree()
        {
            AnalysisTemplateTree = LoadControl("~/ManageLoadTest/Controls/CombTree.ascx") as CombTree;

            if (AnalysisTemplateTree != null)
            {
                AnalysisTemplateTree.ID = "AnalysisTemplatesTree";
                AnalysisTemplateTree.TreeWebMethod = "GetAnalysisTemplates";
                AnalysisTemplateTree.TreeWebPath = "CreateAnalysisTemplate.aspx";
                AnalysisTemplateTree.EntityTreeBL = "IXVEVO.PC.BL.Tree.IResourcesTreeBL, IXVEVO.PC.BL";
                AnalysisTemplateTree.AllowFolderSelection = true;
                AnalysisTemplateTree.RootId = 1;

                AnalysisTemplateTree.Width = new Unit(312);
                placeHolderAnalysisTemplate.Controls.Add(AnalysisTemplateTree);
            }
        }

        /// <summary>
        /// create new analysis template
        /// </summary>
        private int CreateNew()
        {
            int resultMonitorId = -1;
            int parentId = 0;

            // A ParentId in the query string wins over the tree selection. int.Parse throws if
            // ParentId is not an integer, while a non-numeric tree value leaves parentId at 0
            // through TryParse.
            if (Request["ParentId"] != null)
            {
                parentId = int.Parse(Request["ParentId"]);
            }
            else if (AnalysisTemplateTree.SelectedNode() != null)
            {
                int.TryParse(AnalysisTemplateTree.SelectedNode().Value, out parentId);
            }

            // Without a positive parent, nothing is sent to the presenter and -1 is returned.
            if (parentId > 0)
            {
                IAnalysisTemplate analysisTemplate = new IXVEVO.PC.Web.Model.Impl.AnalysisTemplate();
                analysisTemplate.Parent = parentId;
                analysisTemplate.Name = txtName.Text;
                analysisTemplate.Responsible = this.CurrentUserName;
                analysisTemplate.Description = txtDescription.Text;
                analysisTemplate.LocationType = "Local";
                
                resultMonitorId = ((IAnalysisTemplatesPresenter)this.Presenter).Create(analysisTemplate);
            }
            return resultMonitorId;
        }

        [WebMethod]
        public static IEnumerable<RadTreeNodeData> GetAnalysisTemplates(RadTreeNodeData node)
        {
            // Static page method called with the node being expanded; it delegates to
            // EntityTreeControl.GetNodes with the assembly-qualified name of IResourcesTreeBL.
            return IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls.EntityTreeControl.GetNodes(node, typeof(IResourcesTreeBL).AssemblyQualifiedName, true);
        }
    }
}
