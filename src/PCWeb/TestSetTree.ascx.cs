/*
 * Shows the test lab tree of test sets and folders and keeps it in session across postbacks. When
 * the presenter says a bind is needed, Page_Load builds the nodes, the toolbar actions and the two
 * node types, stores the container in session or merges it there, and gives it to the tree.
 * Otherwise the tree reuses the container kept in session. OnPreRender then sets the tree height,
 * and the public properties let a host set the click handler, the selection and the height.
 */
using System;
using System.Web.Services;

using IXVEVO.PC.Web.UI.GenericTree;
using IXVEVO.PC.BL.LabManagement;
using Mercury.PC.Util.Logics;
using IXVEVO.PC.LT.Model;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.Presentation.Dashboard.Impl;
using IXVEVO.PC.Web.Presentation.Exceptions;
using IXVEVO.PC.LT.Model.Security;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{    
    public partial class TestSetsTree : iPCViewControl
       

    {
        public ITestSetPresenter Presenter
        {
            get
            {
                // Without a hosting page, the presenter comes from the session instead.
                if (IPC == null)
                {
                    return TypedSession.iPCPresenter.GetTestSetPresenter();
                }
                return IPC.Presenter.GetTestSetPresenter();
            }
        }

        public string OnNodeClick
        {
            set { GenericTreeView1.OnNodeClicked = value; }
        }
       
        /// <summary>
        /// Each load registers a startup script defining RefreshTestSetTree, which calls the tree's
        /// refresh button reference. The fresh GUID key keeps repeated registrations from being
        /// dropped.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // We want it to work in both cases - since we have several controls on a page (real-time), each control can postback
            System.Web.UI.ScriptManager.RegisterStartupScript(Page, Page.GetType(), System.Guid.NewGuid().ToString(), String.Format("function RefreshTestSetTree() {{{0}}}", GenericTreeView1.RefreshButtonReference), true);
            if (Presenter.IsBindNeeded())
            {
                Node[] testLabNodes = Presenter.GetTestLabNodes();
                // No action posts back; the client function isButtonEnabledOnNodeClickTestSet
                // decides whether each button is enabled, and the separator sits between the
                // create buttons and delete.
                NodeTypeAction[] TestLabNodeActions = new NodeTypeAction[]{
                new NodeTypeAction() { ToolTip = Translate("newFolder"), CommandName="CreateFolder",PostBack=false, ImageUrl=ConstImages.FolderNew, CssClass="newFolderButton", ValidityFunction="isButtonEnabledOnNodeClickTestSet" },
                new NodeTypeAction() { ToolTip = Translate("newTestSet"), CommandName="CreateTestSet",  PostBack = false, ImageUrl = ConstImages.CreateNew, CssClass="newItemButton", ValidityFunction="isButtonEnabledOnNodeClickTestSet"},
                new NodeTypeAction() { IsSeparator = true},
                new NodeTypeAction() { ToolTip = Translate("delete"), CommandName="Delete",PostBack=false, ImageUrl=ConstImages.Delete, CssClass="deleteButton" , ValidityFunction="isButtonEnabledOnNodeClickTestSet"}
                };              
                // Test sets are leaves and folders are containers. Each type renames through its
                // own presenter call, parsing the node and parent ids with Int32.Parse, which
                // throws on non-numeric ids. Both types list backslash, caret, asterisk, double
                // quote and comma as invalid characters.
                NodeType[] TestLabNodeTypes = new NodeType[]{                   
                    new NodeType() { 
                                        Image = ConstImages.TestSetIcon, 
                                        Type = "test-set", 
                                        IsContainer = false, 
                                        UnattachedText = IXVEVO.PC.Web.UI.UserSite.Properties.Resources.unattached, 
                                        UnattachedImage = ConstImages.TestIcon, 
                                        UnattachedExpandedImage = ConstImages.TestIcon , 
                                        RenameAction = (newText, id, parentId) => Presenter.Rename(Int32.Parse(id), Int32.Parse(parentId), newText), 
                                        InvalidChars = new char[] { '\\', '^', '*', '"', ',' },
                                    },
                    new NodeType() {Image = ConstImages.FolderClose, 
                                    ExpandedImage = ConstImages.FolderOpen, 
                                    Type = "test-set-folder", 
                                    IsContainer = true, 
                                    UnattachedText = IXVEVO.PC.Web.UI.UserSite.Properties.Resources.unattached, 
                                    UnattachedImage = ConstImages.TestIcon, 
                                    UnattachedExpandedImage = ConstImages.TestIcon,  
                                    RenameAction = (newText, id, parentId) => Presenter.RenameFolder(Int32.Parse(id), Int32.Parse(parentId), newText), 
                                    InvalidChars = new char[] { '\\', '^', '*', '"', ',' },
                                }};
                // The first build is stored as is; later builds are merged into the stored
                // container, keeping its expand state. Either way, the tree gets the newly built
                // container.
                NodesContainer container = new NodesContainer(testLabNodes, TestLabNodeTypes, TestLabNodeActions);
               
                // After a postback on a different tab, we want to keep the selected instance (when going back to this tab)
                if (TypedSession.TestLabNodes == null)                
                    TypedSession.TestLabNodes = container;
                else                
                    TypedSession.TestLabNodes.MergePreservingExpandInformation(container);

                GenericTreeView1.Data = container;
            }
            else
                // We are keeping the container in the session, so it will be retrieved on postBack
                GenericTreeView1.Data = Session["TestLabNodes"] as NodesContainer;

            // Permissions are registered on each load, whether or not a bind happened.
            RegisterPermissions();
        }

        public string SelectedNodeUniqueId
        {
            get { return GenericTreeView1.SelectedNodeUniqueId; }
            set { GenericTreeView1.SelectedNodeUniqueId = value; }
        }
        /// <summary>
        ///  External height of the web part.Set by the container based on expand or not of the webpart. 
        /// </summary>
        public int ExternalViewHeight { get; set; }
        public string TreeClientID { get { return GenericTreeView1.TreeClientID; } }

        protected override void OnPreRender(EventArgs e)
        {
            // After the base pre-render, the tree height takes ExternalViewHeight when the
            // container set it and ViewHeight otherwise; 0 means unset.
            base.OnPreRender(e);

            // Handle the full screen mode. 
            GenericTreeView1.TreeHeight = ExternalViewHeight == 0 ? ViewHeight : ExternalViewHeight;
        }
    }
}
