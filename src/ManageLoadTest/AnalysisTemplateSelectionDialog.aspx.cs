/*
 * Dialog that lets the user attach an analysis template resource to the load test or fall back to
 * the default. OnInit adds a CombTree control to a placeholder and preselects the current template
 * by building its folder path from the tree root. Page_Load stores the template id the dialog
 * opened with in view state, and each selection change writes the chosen id under another view
 * state key. On OK the two ids are compared: only a change is written to the load test, and the
 * client's btnOK_Click is told whether anything changed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.ResourceFolders;
using IXVEVO.PC.BL.Resources;
using IXVEVO.PC.BL.Tree;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Data;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public class AnalysisTemplateSelectionDialog : ManageLoadTestBase
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AnalysisTemplateSelectionDialog));
        /// <summary>
        /// Root folder id used by both the tree control and the path search.
        /// </summary>
        private const int QC_TREE_ROOT_ID = 1;
        private const char PATH_SEPERATOR = '\\';
        /// <summary>
        /// Current id for the default option, and the value returned while no id has been stored.
        /// </summary>
        private const int NO_ANALYSIS_TEMPLATE_ATTACHED = 0;
        /// <summary>
        /// View state keys for the id at open time and the id currently picked.
        /// </summary>
        private const string AT_RESID_PREPOPUP = "ATResIdPrePopup";
        private const string AT_RESID_CURRENT = "ATResIdCurrent";

        protected UpdatePanel updatePanel1;
        protected HtmlGenericControl divDialogHeader;
        protected Label dialogTitle;
        protected RadioButton rdoUseDefault;
        protected RadioButton rdoSelectResource;
        protected PlaceHolder placeHolderSelectAnalysisTemplate;
        protected Button btnOK;
        protected Button btnCancel;
        protected RadWindowManager AnalysisTemplateSelectionDialogManager;
        
        protected void Page_Load(object sender, EventArgs e)
        {
			//Register js libs
            PageHeaderManager.RegisterJavascriptInclude(Page, "jquery.js", ResolveUrl("~/Lib/jQuery/jQuery.min.js"));
			PageHeaderManager.RegisterJavascriptInclude(Page, "DialogWindowOperations.js", ResolveUrl("~/JS/DialogWindowOperations.js"));
			PageHeaderManager.RegisterJavascriptInclude(Page, "EntityTreeControl.js",      ResolveUrl("~/ManageLoadTest/Controls/EntityTreeControl.js"));
			PageHeaderManager.RegisterJavascriptInclude(Page, "CombTree.ascx.js",          ResolveUrl("~/ManageLoadTest/Controls/CombTree.ascx.js"));
			PageHeaderManager.RegisterJavascriptInclude(Page, "ManageGeneral.js",          ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
			PageHeaderManager.RegisterJavascriptInclude(Page, "AnalysisTemplateSelectionDialog.aspx.js", ResolveUrl("~/ManageLoadTest/AnalysisTemplateSelectionDialog.aspx.js"));
            
			//Register Style sheet
			TelerikSkinManagerUtility.RegisterTelerikSkin(Page, typeof (RadWindow), Skins.USER_SITE_ORANGE);
			TelerikSkinManagerUtility.RegisterTelerikSkin(Page, typeof (RadComboBox), Skins.USER_SITE_ORANGE);  
			TelerikSkinManagerUtility.RegisterTelerikSkin(Page, typeof (RadTreeView), Skins.USER_SITE_ORANGE);     

            // Stored only on the first load, so later postbacks compare against the id the dialog
            // opened with.
            if (!IsPostBack)
            {
                AnalysisTemplateResourceIdPrePopup = LoadTestObject.LT.AnalysisTemplateResourceId;
            }

            //enable OK button only if user has update permission
            btnOK.Enabled = TypedSession.iPCPresenter.GetAnalysisTemplatesPresenter().Permissions.IsAllowUpdate;
        }

        /// <summary>
        /// The tree is built in OnInit, ahead of view state and postback data, so the dynamically
        /// added control keeps its state and raises its SelectedIndexChanged event; the radio
        /// buttons and tree are set from the load test's stored value on every request.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            InitSelectAnalysisTemplateTree();
            UpdateCurrentLoadTestSelection();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
        }

        CombTree SelectAnalysisTemplateTree { get; set; }      

        /// <summary>
        /// The tree loads nodes through this page's GetAnalysisTemplateNodes web method; folders
        /// can't be selected, and AutoPostBack makes each pick post back to
        /// ComboTestSets_SelectedIndexChanged.
        /// </summary>
        private void InitSelectAnalysisTemplateTree()
        {
            SelectAnalysisTemplateTree = LoadControl("~/ManageLoadTest/Controls/CombTree.ascx") as CombTree;
            if (SelectAnalysisTemplateTree != null)
            {
                SelectAnalysisTemplateTree.ID = "SelectAnalysisTemplateTree";
                SelectAnalysisTemplateTree.TreeWebMethod = "GetAnalysisTemplateNodes";
                SelectAnalysisTemplateTree.TreeWebPath = "AnalysisTemplateSelectionDialog.aspx";
                SelectAnalysisTemplateTree.EntityTreeBL = "IXVEVO.PC.BL.Tree.IAnalysisTemplateTreeBL, IXVEVO.PC.BL";

                SelectAnalysisTemplateTree.AllowFolderSelection = false;
                SelectAnalysisTemplateTree.RootId = QC_TREE_ROOT_ID;
                SelectAnalysisTemplateTree.ComboTreeControl.Width = 300;
                SelectAnalysisTemplateTree.ComboTreeControl.AutoPostBack = true;
                SelectAnalysisTemplateTree.SelectedIndexChangedEnabled = true;
                SelectAnalysisTemplateTree.ComboTreeControl.SelectedIndexChanged += ComboTestSets_SelectedIndexChanged;
                
                PlaceHolderSelectAnalysisTemplate.Controls.Add(SelectAnalysisTemplateTree);
            }
        }

        /// <summary>
        /// Mirrors the load test's setting in the radio buttons. When a resource is used, its path
        /// is resolved and selected in the tree, which also sets the current id. Errors are only
        /// logged, leaving the controls as far as they were set.
        /// </summary>
        protected void UpdateCurrentLoadTestSelection()
        {
            try
            {
                if (LoadTestObject.LT.UsingAnalysisTemplateResource)
                {
                    rdoSelectResource.Checked = true;
                    SelectAnalysisTemplateTree.ComboTreeControl.Enabled = true;
                    rdoUseDefault.Checked = false;

                    var fullPath = GetResourceFullPath(LoadTestObject.LT.AnalysisTemplateResourceId);
                    _logger.Debug($"###Full Path: {fullPath} ({LoadTestObject.LT.AnalysisTemplateResourceId})");
                    
                    // Backslash-separated segments, the same separator that GetResourceFullPath
                    // joins with.
                    SelectAnalysisTemplateTree.SelectNodeByFullpath<IAnalysisTemplateTreeBL>(fullPath, PATH_SEPERATOR);
                    UpdateCurrentComboSelection();
                }
                else
                {
                    rdoUseDefault.Checked = true;
                    rdoSelectResource.Checked = false;
                    SelectAnalysisTemplateTree.ComboTreeControl.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// The default option resets the current id to 0; the other option re-reads the node
        /// selected in the tree.
        /// </summary>
        protected void rdoAnalysisTemplateOption_CheckedChanged(object sender, EventArgs e)
        {
            if (rdoUseDefault.Checked)
            {
                SelectAnalysisTemplateTree.ComboTreeControl.Enabled = false;
                AnalysisTemplateResourceIdCurrent = NO_ANALYSIS_TEMPLATE_ATTACHED;
                SelectionChanged();
            }
            else
            {
                SelectAnalysisTemplateTree.ComboTreeControl.Enabled = true;
                UpdateCurrentComboSelection();
            }
        }

        /// <summary>
        /// Static web method the tree calls for child nodes, served by the analysis template tree
        /// BL.
        /// </summary>
        [WebMethod]
        public static IEnumerable<RadTreeNodeData> GetAnalysisTemplateNodes(RadTreeNodeData node)
        {
            return EntityTreeControl.GetNodes(node, typeof(IAnalysisTemplateTreeBL).AssemblyQualifiedName);
        }

        protected void ComboTestSets_SelectedIndexChanged(object o, RadComboBoxSelectedIndexChangedEventArgs e)
        {
            UpdateCurrentComboSelection();
        } 

        /// <summary>
        /// Node values are resource ids parsed as int; with no node selected the current id stays
        /// unchanged.
        /// </summary>
        protected void UpdateCurrentComboSelection()
        {
            if(SelectAnalysisTemplateTree.SelectedNode() != null)
            {
                int analysisTemplateResourceIdCurrent = Int32.Parse(SelectAnalysisTemplateTree.SelectedNode().Value);                
                AnalysisTemplateResourceIdCurrent = analysisTemplateResourceIdCurrent;
                SelectionChanged();
            }
        }

        private PlaceHolder PlaceHolderSelectAnalysisTemplate
        {
            get { return placeHolderSelectAnalysisTemplate; }
        }

        protected void SelectionChanged()
        {
        }

        protected void btnOK_Click(Object sender, EventArgs e)
        {
            // With select resource checked and no node selected, a translated alert is shown and
            // nothing is written. Otherwise the current id is compared with the id at open: opened
            // with 5 and 7 picked, the load test gets 7 and btnOK_Click(true) runs; 5 picked again
            // runs btnOK_Click(false) and writes nothing.
            switch (!rdoUseDefault.Checked)
            {
                case true:
                    if (SelectAnalysisTemplateTree.SelectedNode() == null)
                    {
                        InvokeJsMethod($"alert('{Translate("ATInvalidSelectionMessage")}');");
                    }
                    else
                    {
                        if (AnalysisTemplateResourceIdCurrent != AnalysisTemplateResourceIdPrePopup)
                        {
                            LoadTestObject.LT.AnalysisTemplateResourceId = AnalysisTemplateResourceIdCurrent;
                            InvokeJsMethod("btnOK_Click(true);");
                        }
                        else
                        {
                            InvokeJsMethod("btnOK_Click(false);");
                        }
                    }
                    break;
                case false:

                    // For the default option the current id is normally 0 here, set by the radio
                    // change or returned while unset.
                    if (AnalysisTemplateResourceIdCurrent != AnalysisTemplateResourceIdPrePopup)
                    {
                        LoadTestObject.LT.AnalysisTemplateResourceId = AnalysisTemplateResourceIdCurrent;
                        InvokeJsMethod("btnOK_Click(true);");
                    }
                    else
                    {
                        InvokeJsMethod("btnOK_Click(false);");
                    }
                    break;
            }
        }

        private void InvokeJsMethod(string method)
        {
            ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), method, true);
        }

        /// <summary>
        /// Builds "root\folder\resource" from the names found, for example root R, folder F and
        /// template T give R\F\T. Returns an empty string when the resource is not found below the
        /// root.
        /// </summary>
        protected string GetResourceFullPath(int resourceId)
        {
            var entities = new List<INamedEntity>();
            var found = SearchForResourceEntityPath(resourceId, ref entities);
            if (found)
            {
                var fullpath = new StringBuilder();
                foreach (var entity in entities)
                {
                    fullpath.Append(entity.Name + "\\");
                }

                return fullpath.ToString().TrimEnd(PATH_SEPERATOR);
            }
            return String.Empty;
        }

        protected bool SearchForResourceEntityPath(int resourceId, ref List<INamedEntity> entitiesPath)
        {
            return SearchForResourceEntityPath(QC_TREE_ROOT_ID, resourceId, ref entitiesPath);
        }

        /// <summary>
        /// Depth-first search: resources in this folder are checked before descending into
        /// subfolders. On a hit, each level inserts its own folder at the front while the recursion
        /// unwinds, so the list ends up ordered root first. Every level queries the folder BL, so
        /// the cost grows with the size of the tree.
        /// </summary>
        protected bool SearchForResourceEntityPath(int resFolderId, int resourceId, ref List<INamedEntity> entitiesPath)
        {
            var rfBl = BLRegistry.Resolve<IResourceFolderBL>();

            foreach (IResource child in rfBl.GetChildResources(resFolderId))
            {
                if (child.ID == resourceId)
                {
                    entitiesPath.Insert(0, child);
                    entitiesPath.Insert(0, rfBl.Get(resFolderId));
                    return true;
                }
            }

            foreach (IResourceFolder child in rfBl.GetChildFolders(resFolderId))
            {
                bool found = SearchForResourceEntityPath(child.ID, resourceId, ref entitiesPath);
                if (found)
                {
                    entitiesPath.Insert(0, rfBl.Get(resFolderId));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Read with a direct cast, so it relies on Page_Load having stored a value on the first
        /// request.
        /// </summary>
        protected int AnalysisTemplateResourceIdPrePopup
        {
            get
            {
                return (int) ViewState[AT_RESID_PREPOPUP];
            }
            set
            {
                ViewState[AT_RESID_PREPOPUP] = value;
            }
        }

        /// <summary>
        /// Returns 0, the same as no template, while nothing has been stored.
        /// </summary>
        protected int AnalysisTemplateResourceIdCurrent
        {
            get
            {
                if (ViewState[AT_RESID_CURRENT] == null)
                    return NO_ANALYSIS_TEMPLATE_ATTACHED;
                return (int)ViewState[AT_RESID_CURRENT];
            }
            set
            {
                ViewState[AT_RESID_CURRENT] = value;
            }
        }
    }
}
