/*
 * Shows topologies and their folders in a generic tree, with per-node buttons for new folder, new
 * topology and delete, plus check out and check in when versioning is on. When the presenter says
 * a bind is needed, it builds a node container from the presenter's nodes, node types and actions
 * and hands it to the copy kept in session. Otherwise the session copy is shown as it is. Renaming
 * a node calls back into the presenter through the node type. Refresh and hidden-field script is
 * registered on each load, and the tree height is set last, in pre-render.
 */
using System;
using System.Web.UI;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using IXVEVO.PC.Web.Presentation.Api;
using System.Collections.Generic;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Helpers;
using IXVEVO.PC.Web.Model;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.Popups;
using IXVEVO.PC.Web.UI.UserSite.Popups;
using Telerik.Web.UI;
using IXVEVO.PC.Web.UI.GenericTree;
using System.Linq;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public class TopologiesTree : iPCViewControl
    {
        protected System.Web.UI.HtmlControls.HtmlGenericControl divTree;
        protected GenericTreeView GenericTreeView1;
        protected System.Web.UI.WebControls.HiddenField HidIsVersioningEnabled;

        public ITopologyPresenter Presenter
        {
            get
            {
                // Falls back to the session's presenter when IPC is null.
                return IPC != null ? IPC.Presenter.GetTopologyPresenter() : TypedSession.iPCPresenter.GetTopologyPresenter();
            }
        }

        /// <summary>
        /// Write-only; the value goes straight to the tree's OnNodeClicked.
        /// </summary>
        public string OnNodeClick
        {
            set
            {
                GenericTreeView1.OnNodeClicked = value;
            }
        }

        /// <summary>
        /// When non-zero, overrides ViewHeight in pre-render.
        /// </summary>
        public int ExternalViewHeight { get; set; }

        public string TreeClientID
        {
            get
            {
                return GenericTreeView1.TreeClientID;
            }
        }
        
        /// <summary>
        /// Reads and writes go directly to the tree, so the value is the tree's own state.
        /// </summary>
        public string SelectedNodeUniqueId {
            set { GenericTreeView1.SelectedNodeUniqueId = value; }
            get { return GenericTreeView1.SelectedNodeUniqueId; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            GenericTreeView1.SupportVersioning = Presenter.IsVersioningEnabled();
            // Wraps the tree's refresh reference in a global RefreshTopologiesTree function. The
            // doubled braces in the format string produce the literal braces of the function body.
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), 
                                                    string.Format("function RefreshTopologiesTree() {{{0}}}", GenericTreeView1.RefreshButtonReference), 
                                                    true);
            // Publishes the hidden field's client id under the global name HidIsVersioningEnabled,
            // the same as the field's server name.
            ScriptManager.RegisterClientScriptBlock(Page, typeof(object), Guid.NewGuid().ToString(),
                                                    "var HidIsVersioningEnabled = '" + HidIsVersioningEnabled.ClientID + "';", 
                                                    true);
            
            // Holds "True" or "False", the text bool.ToString gives.
            HidIsVersioningEnabled.Value = Presenter.IsVersioningEnabled().ToString();
            
            if (Presenter.IsBindNeeded())
            {
                var nodesArray = Presenter.GetTopologyPlanNodes();
                // The base list has four actions, the third a separator. Every real button uses
                // the same validity function and no postback.
                var tActions = new List<IXVEVO.PC.Web.UI.GenericTree.NodeTypeAction>
                                                {
                                                    new NodeTypeAction 
                                                                        {                    
                                                                            ToolTip = Translate("newFolder"),
                                                                            CommandName = "CreateFolder",
                                                                            PostBack = false,
                                                                            ImageUrl = ConstImages.FolderNew,
                                                                            CssClass = "newFolderButton",
                                                                            ValidityFunction = "isTreeButtonEnabledOnNodeClickTopologyPlan"
                                                                        },
                                                    new NodeTypeAction 
                                                                        {                    
                                                                            ToolTip = Translate("newTopology"),
                                                                            CommandName = "CreateTopology",
                                                                            PostBack = false,
                                                                            ImageUrl = ConstImages.CreateNew,
                                                                            CssClass = "newItemButton",
                                                                            ValidityFunction = "isTreeButtonEnabledOnNodeClickTopologyPlan"
                                                                        },
                                                    new NodeTypeAction
                                                                        {
                                                                            IsSeparator = true
                                                                        },
                                                    new NodeTypeAction
                                                                        {
                                                                            ToolTip = Translate("delete"),
                                                                            CommandName = "Delete",
                                                                            PostBack = false,
                                                                            ImageUrl = ConstImages.Delete,
                                                                            CssClass = "deleteButton",
                                                                            ValidityFunction = "isTreeButtonEnabledOnNodeClickTopologyPlan"
                                                                        }
                                                };
                // With versioning on, a separator, check out and check in follow, making seven
                // actions.
                if (Presenter.IsVersioningEnabled())
                {
                    tActions.Add(new NodeTypeAction
                                                    {
                                                        IsSeparator = true
                                                    });
                    tActions.Add(new NodeTypeAction
                                                    {                    
                                                        ToolTip = Translate("CheckOut"),
                                                        CommandName = "CheckOut",
                                                        PostBack = false,
                                                        ImageUrl = ConstImages.CHECK_OUT,
                                                        CssClass = "CheckOutButton",
                                                        ValidityFunction = "isTreeButtonEnabledOnNodeClickTopologyPlan"
                                                    });
                    tActions.Add(new NodeTypeAction
                                                    {                    
                                                        ToolTip = Translate("CheckIn"),
                                                        CommandName = "CheckIn",
                                                        PostBack = false,
                                                        ImageUrl = ConstImages.CHECK_IN,
                                                        CssClass = "CheckInButton",
                                                        ValidityFunction = "isTreeButtonEnabledOnNodeClickTopologyPlan"
                                                    });
                }

                // Topologies are leaves and use one icon for the normal, checked-out and locked
                // states; folders are containers with open and closed icons.
                var nodeTypes = new NodeType[] { new NodeType { Image = ConstImages.TopologyIcon, CheckedOutImage = ConstImages.TopologyIcon, LockedImage = ConstImages.TopologyIcon, 
                                                                Type = "topology", IsContainer = false,
                                                                RenameAction = (newText, id, parentId) => 
                                                                    Presenter.RenameTopology(int.Parse(parentId), int.Parse(id), newText),
                                                                InvalidChars = new char[] { '\\', '/', '?', '\'', '<', '>', '|', '*', '%', '\"' }
                                                                },
                                               new NodeType { Image = ConstImages.FolderClose, ExpandedImage = ConstImages.FolderOpen, 
                                                                Type = "topology-folder", IsContainer = true,
                                                                RenameAction = (newText, id, parentId) => 
                                                                    Presenter.RenameTopologyFolder(int.Parse(id), int.Parse(parentId), newText),
                                                                InvalidChars = new char[] { '\\', '^', '*' }
                                                                }
                                              };

                // The action list is turned into an array, so the order it was built in is the
                // order the tree receives.
                NodesContainer nodes = new NodesContainer(nodesArray, nodeTypes, tActions.ToArray());

                // The first bind stores this container itself in session. Later binds pass the new
                // nodes to MergePreservingExpandInformation on the session copy.
                if (TypedSession.TopologiesTreeNodes == null)
                {
                    TypedSession.TopologiesTreeNodes = nodes;
                }
                else
                {
                    TypedSession.TopologiesTreeNodes.MergePreservingExpandInformation(nodes);
                }
                // In this branch the tree gets the freshly built container, not the session copy;
                // on the first bind they are the same object.
                GenericTreeView1.Data = nodes;
            
            }
            else
            {
                // Without a bind, the tree reuses the container kept in session.
                GenericTreeView1.Data = TypedSession.TopologiesTreeNodes;
            }
            // Runs in both branches, after the tree has its data.
            RegisterPermissions();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Example: an ExternalViewHeight of 0 gives the view's ViewHeight, and 350 gives 350.
            GenericTreeView1.TreeHeight = ExternalViewHeight == 0 ? this.ViewHeight : ExternalViewHeight; ;
        }
    }
}
