/*
 * Builds the test plan tree for this user control. On load it configures a GenericTreeView,
 * publishes client-side hooks, and either builds a fresh NodesContainer from the test plan
 * presenter or reuses one cached in the session. IsShowOnlyScripts switches between a full view
 * and a scripts-only view. It picks the server web method, the toolbar actions, the root node
 * filter and the session slot, so it must be set before Page_Load runs. Each NodeType wires a
 * rename callback into the presenter, and OnPreRender sets the tree height after load so a host
 * can still change ExternalViewHeight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Api.LoadTest;
using IXVEVO.PC.Web.UI.GenericTree;
using IXVEVO.PC.Web.UI.UserSite;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using Node = IXVEVO.PC.Web.UI.GenericTree.Node;
using System.ComponentModel;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
	public class TestPlanTree : iPCViewControl
    {
        protected System.Web.UI.HtmlControls.HtmlGenericControl divTree;
        protected GenericTreeView GenericTreeView1;
        protected System.Web.UI.WebControls.HiddenField HidIsVersioningEnabled;

        public ITestPlanPresenter Presenter
        {
            get
            {
                // Resolved on every access. When the control has no IPC host it falls back to the
                // presenter held in TypedSession, so a null IPC does not throw here.
                return IPC == null ? TypedSession.iPCPresenter.GetTestPlanPresenter() : IPC.Presenter.GetTestPlanPresenter();
            }
        }
		/// <summary>
		/// Write-only: the value goes straight to the tree's OnNodeClicked and cannot be read back
		/// through this control.
		/// </summary>
		public string OnNodeClick{set{this.GenericTreeView1.OnNodeClicked = value;}}
	    public string TreeClientID
	    {
	        get { return GenericTreeView1.TreeClientID; }
	    }
        /// <summary>
        /// The attribute only informs designers and serializers. The auto-property starts as false
        /// because that is the bool default, and Page_Load copies it to the tree's
        /// AllowRefreshButton.
        /// </summary>
        [DefaultValue(false)]
	    public bool allowRefreshBtn { get; set; }
        public string SelectedNodeUniqueId
        {
            get
            {
                // Selection lives in the tree; this control holds no copy of it.
                return GenericTreeView1.SelectedNodeUniqueId;
            }
            set { GenericTreeView1.SelectedNodeUniqueId = value; }
        }

        public bool IsShowOnlyScripts { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Versioning is read through TypedSession whether or not IPC is set. The flag later
            // decides whether check-out and check-in actions are added.
            GenericTreeView1.SupportVersioning = TypedSession.iPCPresenter.GetDashboardPresenter().IsVersioningEnabled();

            // Defines a global RefreshTestPlanTree function whose body is the tree's refresh
            // reference; the doubled braces are String.Format escapes for literal braces. A fresh
            // Guid key means repeated registrations are never collapsed as duplicates.
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), System.Guid.NewGuid().ToString(),
                String.Format("function RefreshTestPlanTree() {{{0}}}", this.GenericTreeView1.RefreshButtonReference),
                true);

            // Publishes the hidden field's client ID as a global script variable so client code
            // can locate the field filled below.
            ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Object),
                System.Guid.NewGuid().ToString(), "var HidIsVersioningEnabled = '" + HidIsVersioningEnabled.ClientID + "';", true);

            // Written with bool.ToString, so the client reads "True" or "False".
            HidIsVersioningEnabled.Value = GenericTreeView1.SupportVersioning.ToString();

            GenericTreeView1.AllowCopyPaste = true;
            this.GenericTreeView1.AllowRefreshButton = allowRefreshBtn;

            // The tree's data web method must match the view: the filtered name pairs with the
            // scripts-only session slot used further down.
            GenericTreeView1.WebMethod = IsShowOnlyScripts ? "LoadTestPlanNodesFiltered" : "LoadTestPlanNodes";

            // When no bind is needed, the else branch reuses the session container for the current
            // view instead of asking the presenter for nodes.
            if (Presenter.IsBindNeeded())
            {
                Node[] rootNodes = Presenter.GetTestPlanNodes();

                // Order matters because separators split toolbar groups. With IsShowOnlyScripts
                // true and versioning off, the list is CreateFolder, UploadScript, separator,
                // Delete (4 entries). With the full view and versioning on, it is CreateFolder,
                // UploadScript, CreateTest, separator, Delete, separator, CheckOut, CheckIn (8
                // entries).
                List<NodeTypeAction> actions = new List<NodeTypeAction>()
                        {
                            new NodeTypeAction {ToolTip = Translate("newFolder"), CommandName = "CreateFolder", PostBack = false, ImageUrl = Images.ConstImages.FolderNew, CssClass = "newFolderButton", ValidityFunction = "isTreeButtonEnabledOnNodeClickTestPlan"},
                            new NodeTypeAction {ToolTip = Translate("uploadScript"), CommandName = "UploadScript", PostBack = false, ImageUrl = Images.ConstImages.Upload, CssClass = "newItemButton", ValidityFunction = "isTreeButtonEnabledOnNodeClickTestPlan"}
                        };
                if (!IsShowOnlyScripts)
                {
                    actions.Add(new NodeTypeAction { ToolTip = Translate("newTest"), CommandName = "CreateTest", PostBack = false, ImageUrl = Images.ConstImages.CreateNew, CssClass = "newItemButton", ValidityFunction = "isTreeButtonEnabledOnNodeClickTestPlan" });
                }

                actions.Add(new NodeTypeAction
                {
                    IsSeparator = true
                });
                actions.Add(new NodeTypeAction { ToolTip = Translate("delete"), CommandName = "Delete", PostBack = false, ImageUrl = Images.ConstImages.Delete, CssClass = "deleteButton", ValidityFunction = "isTreeButtonEnabledOnNodeClickTestPlan" });
                if (GenericTreeView1.SupportVersioning)
                {
                    actions.Add(new NodeTypeAction
                    {
                        IsSeparator = true
                    });
                    actions.Add(new NodeTypeAction { ToolTip = Translate("CheckOut"), CommandName = "CheckOut", PostBack = false, ImageUrl = Images.ConstImages.CHECK_OUT, CssClass = "CheckOutButton", ValidityFunction = "isTreeButtonEnabledOnNodeClickTestPlan" });
                    actions.Add(new NodeTypeAction { ToolTip = Translate("CheckIn"), CommandName = "CheckIn", PostBack = false, ImageUrl = Images.ConstImages.CHECK_IN, CssClass = "CheckInButton", ValidityFunction = "isTreeButtonEnabledOnNodeClickTestPlan" });
                }

                // One NodeType per type string the tree can show. The scripts-only filter below
                // compares nodes against the DB-TEST and test-folder strings, so changing those
                // Type values means changing the filter too.
                List<NodeType> nodeTypes = new List<NodeType>();
                nodeTypes.Add(new NodeType
                                  {
                                      Image = Images.ConstImages.FolderClose,
                                      ExpandedImage = Images.ConstImages.FolderOpen,
                                      Type = "test-folder",
                                      IsContainer = true,
                                      UnattachedText = Properties.Resources.unattached,
                                      UnattachedImage = Images.ConstImages.TestIcon,
                                      UnattachedExpandedImage = Images.ConstImages.TestIcon,
                                      RenameAction = (newText, id, parentId) =>
                                          {
                                              // Folder renames also pass the parent id. Both ids
                                              // go through int.Parse, so a non-numeric id throws
                                              // FormatException before the presenter is reached.
                                              // Folders reject a different character set
                                              // (backslash, caret, asterisk, double quote, comma)
                                              // from the test types.
                                              return Presenter.RenameFolder(int.Parse(id), int.Parse(parentId), newText);
                                          },
                                      InvalidChars = new []{'\\','^','*','"',','}
                                  });

                nodeTypes.Add(new NodeType
                {
                    Image = Images.ConstImages.VugenScriptIcon,
                    CheckedOutImage = Images.ConstImages.VugenScriptIconCheckedOut,
                    LockedImage = Images.ConstImages.VugenScriptIconLocked,
                    Type = "DB-TEST",
                    IsContainer = false,
                    UnattachedText = Properties.Resources.unattached,
                    UnattachedImage = Images.ConstImages.TestIcon,
                    UnattachedExpandedImage = Images.ConstImages.TestIcon,
                    RenameAction = (newText, id, parentId) =>
                    {
                        // Test renames use the id alone and ignore parentId; the same shape
                        // repeats for each non-folder type below.
                        return Presenter.Rename(int.Parse(id), newText);
                    },
                    InvalidChars = new[] { '\\', '/', ':', '?', '\'', '<', '>', '|', '*', '%', '"' }
                });

                nodeTypes.Add(new NodeType
                {
                    Image = Images.ConstImages.JMeterScriptIcon,
                    CheckedOutImage = Images.ConstImages.JMeterScriptIconCheckedOut,
                    LockedImage = Images.ConstImages.JMeterScriptIconLocked,
                    Type = "JMETER-TEST",
                    IsContainer = false,
                    UnattachedText = Properties.Resources.unattached,
                    UnattachedImage = Images.ConstImages.TestIcon,
                    UnattachedExpandedImage = Images.ConstImages.TestIcon,
                    RenameAction = (newText, id, parentId) =>
                    {
                        return Presenter.Rename(int.Parse(id), newText);
                    },
                    InvalidChars = new[] { '\\', '/', ':', '?', '\'', '<', '>', '|', '*', '%', '"' }
                });

                nodeTypes.Add(new NodeType
                {
                    Image = Images.ConstImages.TestIcon,
                    CheckedOutImage = Images.ConstImages.TestIconCheckedOut,
                    LockedImage = Images.ConstImages.TestIconLocked,
                    Type = "PERFORMANCE-TEST",
                    IsContainer = false,
                    UnattachedText = Properties.Resources.unattached,
                    UnattachedImage = Images.ConstImages.TestIcon,
                    UnattachedExpandedImage = Images.ConstImages.TestIcon,
                    RenameAction = (newText, id, parentId) =>
                    {
                        return Presenter.Rename(int.Parse(id), newText);
                    },
                    InvalidChars = new[] { '\\', '/', ':', '?', '\'', '<', '>', '|', '*', '%', '"' }
                });

                nodeTypes.Add(new NodeType
                {
                    Image = Images.ConstImages.QTPIcon,
                    CheckedOutImage = Images.ConstImages.QTPIconUnLocked,
                    LockedImage = Images.ConstImages.QTPIconLocked,
                    Type = "QUICKTEST_TEST",
                    IsContainer = false,
                    UnattachedText = Properties.Resources.unattached,
                    UnattachedImage = Images.ConstImages.TestIcon,
                    UnattachedExpandedImage = Images.ConstImages.TestIcon,
                    RenameAction = (newText, id, parentId) =>
                    {
                        return Presenter.Rename(int.Parse(id), newText);
                    },
                    InvalidChars = new[] { '\\', '/', ':', '?', '\'', '<', '>', '|', '*', '%', '"' }
                });

                nodeTypes.Add(new NodeType
                {
                    Image = Images.ConstImages.ServiceTestIcon,
                    CheckedOutImage = Images.ConstImages.ServiceTestIconUnlock,
                    LockedImage = Images.ConstImages.ServiceTestIconLock,
                    Type = "SERVICE-TEST",
                    IsContainer = false,
                    UnattachedText = Properties.Resources.unattached,
                    UnattachedImage = Images.ConstImages.TestIcon,
                    UnattachedExpandedImage = Images.ConstImages.TestIcon,
                    RenameAction = (newText, id, parentId) =>
                    {
                        return Presenter.Rename(int.Parse(id), newText);
                    },
                    InvalidChars = new[] { '\\', '/', ':', '?', '\'', '<', '>', '|', '*', '%', '"' }
                });

                NodesContainer container;
                if (IsShowOnlyScripts)
                {
                    // Only the top-level array is filtered, keeping DB-TEST and test-folder
                    // entries; the Where clause does not look below the root nodes.
                    container = new NodesContainer(rootNodes.Where(n => n.Type == "DB-TEST" || n.Type == "test-folder").ToArray(), nodeTypes.ToArray(), actions.ToArray());

                    // The first build seeds the session slot; later builds call
                    // MergePreservingExpandInformation on the stored container with the new one.
                    // Filtered and full views keep separate slots, so one view never overwrites
                    // the other.
                    if (TypedSession.TestPlanNodesFiltered == null)
                        TypedSession.TestPlanNodesFiltered = container;
                    else
                        TypedSession.TestPlanNodesFiltered.MergePreservingExpandInformation(container);
                }
                else
                {
                    container = new NodesContainer(rootNodes, nodeTypes.ToArray(), actions.ToArray());

                    if (TypedSession.TestPlanNodes == null)
                        TypedSession.TestPlanNodes = container;
                    else
                        TypedSession.TestPlanNodes.MergePreservingExpandInformation(container);
                }

                // The tree receives the newly built container, not the session instance it was
                // merged into.
                GenericTreeView1.Data = container;
            }
            else//not dirty
                GenericTreeView1.Data = IsShowOnlyScripts ? TypedSession.TestPlanNodesFiltered : TypedSession.TestPlanNodes;
            
            // Called whether or not the nodes were rebuilt.
            RegisterPermissions();
        }

        public int ExternalViewHeight { get; set; }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Set at pre-render rather than in Page_Load, so a host can assign ExternalViewHeight
            // during its own load. Zero means unset: ExternalViewHeight 0 with ViewHeight 500
            // gives 500, while ExternalViewHeight 300 gives 300.
            GenericTreeView1.TreeHeight = ExternalViewHeight == 0 ? ViewHeight : ExternalViewHeight;
        }
    }
}
