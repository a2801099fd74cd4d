/*
 * Shows PAL datasets and dataset folders in a GenericTreeView and passes the tree's click handler
 * name, client id and selected node through to the host. On every load it registers a client
 * refresh function and names the web method the tree uses to fetch nodes. When the presenter
 * reports that a bind is needed, it fetches nodes, keeps only the two known types, attaches type
 * images and toolbar actions, and stores or merges the result in session. Otherwise it shows the
 * container already held in session.
 */
using IXVEVO.PC.Web.UI.GenericTree;
using IXVEVO.PC.Web.UI.UserSite.Images;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using IXVEVO.PC.Web.UI.UserSite.PCWeb;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.DTO.PAL;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public class PALDataSetsGenericTree : iPCViewControl
    {
        protected HtmlGenericControl divTree;
        protected GenericTreeView GenericTreeView1;

        /// <summary>
        /// Write-only: the value goes straight to the tree as the name of the client function to
        /// call when a node is clicked.
        /// </summary>
        public string OnNodeClick { 
            set {
                GenericTreeView1.OnNodeClicked = value;
            } 
        }
        public string TreeClientID {
            get
            {
                return GenericTreeView1.TreeClientID;
            }
        }

        public string SelectedNodeUniqueId
        {
            get
            {
                return GenericTreeView1.SelectedNodeUniqueId;
            }
            set
            {
                GenericTreeView1.SelectedNodeUniqueId = value;
            }
        }

        /// <summary>
        /// Resolved from the session on every access rather than cached, so it always reflects the
        /// presenter the session currently holds.
        /// </summary>
        public IPALDataSetPresenter Presenter
        {
            get { return TypedSession.iPCPresenter.GetPALDataSetPresenter(); }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Defines a global RefreshPALDataSetsGenericTree client function whose body is the
            // tree's refresh button reference. A new GUID key means the script is registered again
            // on each load rather than deduplicated.
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), string.Format(@"function RefreshPALDataSetsGenericTree() {{{0}}}", GenericTreeView1.RefreshButtonReference), true);

            GenericTreeView1.WebMethod = "LoadPALDatasetsNodes";

            if (Presenter.IsBindNeeded())
            {
                var nodes = Presenter.GetPALDatasetsNodes();
                // Every global action is client-side (PostBack = false) and shares one validity
                // function, so the browser decides whether each button is enabled. The IsSeparator
                // entry only splits the toolbar.
                List<NodeTypeAction> globalActions = new List<NodeTypeAction>();
                globalActions.Add(new NodeTypeAction { ToolTip = Translate("newFolder"), CommandName = "CreateFolder", PostBack = false, ImageUrl = ConstImages.FolderNew, CssClass = "newFolderButton", ValidityFunction = "isTreeButtonEnabledOnNodeClickPAL" });
                globalActions.Add(new NodeTypeAction { ToolTip = Translate("UploadDataset"), CommandName = "UploadDataset", PostBack = false, ImageUrl = ConstImages.Upload, CssClass = "newItemButton", ValidityFunction = "isTreeButtonEnabledOnNodeClickPAL" });
                globalActions.Add(new NodeTypeAction { IsSeparator = true });
                globalActions.Add(new NodeTypeAction { ToolTip = Translate("delete"), CommandName = "Delete", PostBack = false, ImageUrl = ConstImages.Delete, CssClass = "deleteButton", ValidityFunction = "isTreeButtonEnabledOnNodeClickPAL" });

                List<NodeType> nodeTypes = new List<NodeType>();
                nodeTypes.Add(new NodeType
                {
                    Image = ConstImages.FolderClose,
                    ExpandedImage = ConstImages.FolderOpen,
                    Type = "DatasetFolder",
                    IsContainer = true,
                    UnattachedText = IXVEVO.PC.Web.UI.UserSite.Properties.Resources.unattached,
                    UnattachedImage = ConstImages.TestIcon,
                    UnattachedExpandedImage = ConstImages.TestIcon,
                });
                nodeTypes.Add(new NodeType
                {
                    Image = ConstImages.TestIcon,
                    CheckedOutImage = ConstImages.TestIconCheckedOut,
                    LockedImage = ConstImages.TestIconLocked,
                    Type = "Dataset",
                    IsContainer = false,
                    UnattachedText = IXVEVO.PC.Web.UI.UserSite.Properties.Resources.unattached,
                    UnattachedImage = ConstImages.TestIcon,
                    UnattachedExpandedImage = ConstImages.TestIcon,
                });

                // Nodes of any other type are dropped, so every node that reaches the tree has a
                // matching NodeType entry above.
                NodesContainer treeData = new NodesContainer(nodes.Where(n => n.Type == "DatasetFolder" || n.Type == "Dataset").ToArray(), nodeTypes.ToArray(), globalActions.ToArray());

                // The first bind stores treeData itself. Later binds merge it into the stored
                // container, which keeps that container's expand state, while the view is still
                // given the new treeData.
                if (TypedSession.PALDatasetNodes == null)
                    TypedSession.PALDatasetNodes = treeData;
                else
                    TypedSession.PALDatasetNodes.MergePreservingExpandInformation(treeData);

                GenericTreeView1.Data = treeData;
            }
            else
            {
                GenericTreeView1.Data = TypedSession.PALDatasetNodes;
            }
        }

    }
}
