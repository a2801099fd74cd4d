/*
 * Shows a tree of monitor profiles, monitors over firewall, analysis templates and resource
 * folders beside a preview pane, and keeps the selected node in step with the monitor profiles
 * presenter. Page_Load first calls InitTreeView, which configures the tree and publishes client
 * hooks. It rebuilds the NodesContainer on every load without an IsBindNeeded check, merges it
 * into the session and sizes the splitter. Page_Load then picks the selection from a monitor query
 * parameter, the tree, or the presenter's stored profile. Finally it queues a client call that
 * clicks that node once the page has loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.UI.GenericTree;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using Node = IXVEVO.PC.Web.UI.GenericTree.Node;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
	public class TestResources : iPCViewControl
	{
	    /// <summary>
	    /// Only the height is assigned in this class, by UpdateViewHeight.
	    /// </summary>
	    protected int _loadTestPreviewheight, _loadTestPreviewWidth;

        protected Telerik.Web.UI.RadSplitter RadSplitterTreeVsPreview;
        protected Telerik.Web.UI.RadPane RadPaneTestPlanTree;
        protected GenericTreeView GenericTreeView1;
        protected Telerik.Web.UI.RadSplitBar RadSplitBarMiddle;
        protected Telerik.Web.UI.RadPane RadPaneTestPreview;
        protected System.Web.UI.WebControls.HiddenField HidIsVersioningEnabled;
       
		protected void Page_Load(object sender, EventArgs e)
        {
            // Must run first: the query-string lookup below reads GenericTreeView1.Data, which
            // InitTreeView fills.
            InitTreeView();
            
            GenericTreeView1.AllowCopyPaste = true;

            // A monitor id selects its node only when the tree maps it to a unique id. An empty
            // value or an unknown id leaves the current selection as it was.
            if (Request.QueryString.AllKeys.Contains("monitor"))
            {
                string monitorId = Request.QueryString["monitor"];
                if (!string.IsNullOrEmpty(monitorId))
                {
                    //node ID is not unique and could take several values, regardless the node's place in the tree.
                    //so making sure the node is inside the tree.
                    if (GenericTreeView1.Data != null)
                    {
                        string uniqueNodeId = GenericTreeView1.Data.GetUniqueIdByNodeId(monitorId);

                        if (!string.IsNullOrEmpty(uniqueNodeId))
                        {
                            GenericTreeView1.SelectedNodeUniqueId = uniqueNodeId;
                        }
                    }
                }
            }

            // Selection syncs in one of two directions. If the tree has a selection and the
            // presenter is not overriding it, the tree's id is pushed to the presenter. Otherwise
            // the presenter's stored profile becomes the selection as Type, a colon, then Id; for
            // example Type "Monitor Profile" and Id 12 give "Monitor Profile:12". The override
            // flag is cleared after that branch, so it affects a single load.
            if (!string.IsNullOrEmpty(GenericTreeView1.SelectedNodeUniqueId) && !this.Presenter.OverrideUserSelectionMonitorProfiles)
            {
                Presenter.SetSelectedNodeMonitorProfiles(GenericTreeView1.SelectedNodeUniqueId);
            }
            else
            {
                var prof = this.Presenter.GetSelectedNodeMonitorProfiles();
                if (prof != null)
                    GenericTreeView1.SelectedNodeUniqueId = prof.Type + ":" + prof.Id;
                this.Presenter.OverrideUserSelectionMonitorProfiles = false;
            }

            // Queues a page-load call to TestResourcesClickNode with the selected id and the
            // tree's client id. The backslash-quote sequences emit escaped double quotes, so the
            // call fits inside SetPageLoadActions' single-quoted argument. With no selection, the
            // first argument is an empty string.
            IPC.AddJavaScriptCode(String.Format("SetPageLoadActions('TestResourcesClickNode(\\\"{0}\\\",\\\"{1}\\\");');",GenericTreeView1.SelectedNodeUniqueId,GenericTreeView1.TreeClientID));
		}

		private void InitTreeView()
        {
          
            GenericTreeView1.OnNodeClicked = "updateResourcesPreviewPane";
            // Versioning here is read through IPC, with no session fallback. The flag decides
            // whether check-out and check-in actions are added and is mirrored into the hidden
            // field as "True" or "False".
            GenericTreeView1.SupportVersioning = IPC.Presenter.GetDashboardPresenter().IsVersioningEnabled();

            // Each block gets a fresh Guid key so none is dropped as a duplicate. Together they
            // define RefreshTestResourcesTree (doubled braces escape String.Format) and publish
            // the hidden field and splitter client ids as global variables.
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), System.Guid.NewGuid().ToString(),
                String.Format("function RefreshTestResourcesTree() {{{0}}}", this.GenericTreeView1.RefreshButtonReference), true);
            ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Object),
                System.Guid.NewGuid().ToString(), "var HidIsVersioningEnabled = '" + HidIsVersioningEnabled.ClientID + "';", true);
            ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Object),
                System.Guid.NewGuid().ToString(), "var TestResourcesMainSplitterId = '" + RadSplitterTreeVsPreview.ClientID + "';", true);

            HidIsVersioningEnabled.Value = GenericTreeView1.SupportVersioning.ToString();

            Node[] rootNodes = Presenter.GetTestResourcesTree();

            // Six entries: four create actions, a separator and Delete. With versioning on, a
            // separator, CheckOut and CheckIn are added, for nine in total.
            List<NodeTypeAction> actions = new List<NodeTypeAction>()
                {
                    new NodeTypeAction {ToolTip = Translate("newFolder"), CommandName = "CreateFolder", PostBack = false, ImageUrl = ConstImages.FolderNew, CssClass = "newFolderButton", ValidityFunction = "isTreeButtonEnabledOnNodeClickTestResources"},
                    new NodeTypeAction {ToolTip = Translate("newMonitorProfile"), CommandName = "CreateMonitorProfile", PostBack = false, ImageUrl = ConstImages.MonitorProfileIconNew, CssClass = "newItemButton", ValidityFunction = "isTreeButtonEnabledOnNodeClickTestResources"},
                    new NodeTypeAction { ToolTip = Translate("newMOF"), CommandName = "CreateMOF", PostBack = false, ImageUrl = ConstImages.MOFProfileIconNew, CssClass = "newItemButton", ValidityFunction = "isTreeButtonEnabledOnNodeClickTestResources" },
                    new NodeTypeAction { ToolTip = Translate("newAnalysisTemplate"), CommandName = "CreateAnalysisTemplate", PostBack = false, ImageUrl = ConstImages.AnalysisTemplateIconNew, CssClass = "newItemButton", ValidityFunction = "isTreeButtonEnabledOnNodeClickTestResources" },
                    new NodeTypeAction
                    {
                        IsSeparator = true
                    },
                    new NodeTypeAction { ToolTip = Translate("delete"), CommandName = "Delete", PostBack = false, ImageUrl = ConstImages.Delete, CssClass = "deleteButton", ValidityFunction = "isTreeButtonEnabledOnNodeClickTestResources" }
                };
            if (GenericTreeView1.SupportVersioning)
            {
                actions.Add(new NodeTypeAction
                {
                    IsSeparator = true
                });
                actions.Add(new NodeTypeAction { ToolTip = Translate("CheckOut"), CommandName = "CheckOut", PostBack = false, ImageUrl = Images.ConstImages.CHECK_OUT, CssClass = "CheckOutButton", ValidityFunction = "isTreeButtonEnabledOnNodeClickTestResources" });
                actions.Add(new NodeTypeAction { ToolTip = Translate("CheckIn"), CommandName = "CheckIn", PostBack = false, ImageUrl = Images.ConstImages.CHECK_IN, CssClass = "CheckInButton", ValidityFunction = "isTreeButtonEnabledOnNodeClickTestResources" });
            }

            // Four node types. The three leaf types reject the same character set, while folders
            // reject only backslash, caret and asterisk.
            NodeType[] nodeTypes = new[]
                                   {
                                       //Monitor Profile
                                       new NodeType
                                           {
                                               Image = ConstImages.MonitorProfileIcon,
                                               CheckedOutImage = ConstImages.MonitorProfileIconUnlock,
							                   LockedImage = Images.ConstImages.MonitorProfileIconLock,
                                               Type = "Monitor Profile",
                                               IsContainer = false,
                                               RenameAction = (newText, id, parentId) =>
                                                   {
                                                       // Ids go through int.Parse, so a non-numeric id
                                                       // throws FormatException; leaf renames ignore
                                                       // parentId.
                                                       return Presenter.RenameMonitorProfile(int.Parse(id), newText);
                                                   },
                                                   InvalidChars = new[] { '\\', '/', ':', '?', '\'', '<', '>', '|', '*', '%', '"', '!', '{', '}' }
                                           },
									   //Monitor Over Firewall
			                           new NodeType
				                           {
					                           Image = ConstImages.MOFProfileIcon,
					                           CheckedOutImage = ConstImages.MOFProfileIconUnlock,
					                           LockedImage = Images.ConstImages.MOFProfileIconLock,
					                           Type = "Monitor Over Firewall",
					                           IsContainer = false,
					                           RenameAction = (newText, id, parentId) =>
					                           {
						                           return Presenter.RenameMonitorOFW(int.Parse(id), newText);
					                           },
					                           InvalidChars = new[] { '\\', '/', ':', '?', '\'', '<', '>', '|', '*', '%', '"', '!', '{', '}' }
				                           },
									//Analytical Template
									new NodeType
										{
											Image = ConstImages.AnalysisTemplateIcon,
											CheckedOutImage = ConstImages.AnalysisTemplateIconUnlock,
											LockedImage = Images.ConstImages.AnalysisTemplateIconLock,
											Type = "Analysis Template",
											IsContainer = false,
											RenameAction = (newText, id, parentId) =>
											{
												// Analysis templates are renamed through a separate
												// presenter reached from IPC, not through the
												// monitor profiles presenter.
												return IPC.Presenter.GetAnalysisTemplatesPresenter().RenameAnalysisTemplate(int.Parse(id), newText);
											},
                                            InvalidChars = new[] { '\\', '/', ':', '?', '\'', '<', '>', '|', '*', '%', '"', '!', '{', '}' }                                    
										},
									   //Test Resource Folder
                                       new NodeType
                                           {
                                               Image = ConstImages.FolderClose,
                                               ExpandedImage = ConstImages.FolderOpen,
                                               Type = "resource-folder",
                                               IsContainer = true,
                                               RenameAction = (newText, id, parentId) =>
                                                   {
                                                       // Folder renames are the only ones here that also
                                                       // use the parent id.
                                                       return Presenter.RenameTestResourceFolder(int.Parse(id), int.Parse(parentId), newText);
                                                   },
                                                   InvalidChars = new[] { '\\', '^', '*'}
                                           }
                                   };

            NodesContainer container = new NodesContainer(rootNodes, nodeTypes, actions.ToArray());

            // The first load stores the container in the session; later loads call
            // MergePreservingExpandInformation on the stored one. The tree itself gets the new
            // container.
            if (TypedSession.LoadTestResourcesNodes == null)
                TypedSession.LoadTestResourcesNodes = container;
            else
                TypedSession.LoadTestResourcesNodes.MergePreservingExpandInformation(container);

            GenericTreeView1.Data = container;

            RegisterPermissions();

            UpdateViewHeight();
		}

        private void UpdateViewHeight()
        {
            // The splitter takes the full ViewHeight and the tree 40 less; for example, ViewHeight
            // 600 gives a 560 tree.
            RadSplitterTreeVsPreview.Height = ViewHeight;
            GenericTreeView1.TreeHeight = ViewHeight - 40;

            _loadTestPreviewheight = ViewHeight;
        }

		private IMonitorProfilesPresenter Presenter
		{
            // Resolved through IPC on every access, with no fallback when IPC is null.
            get { return IPC.Presenter.GetMonitorProfilesPresenter(); }
		}
	}
}
