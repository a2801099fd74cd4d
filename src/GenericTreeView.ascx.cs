/*
 * Code-behind for a user control that shows a hierarchy from a NodesContainer, either as a full
 * tree with a toolbar and filter box or as a compact drop-down tree in combo mode. Page_Load picks
 * the mode, rebuilds the nodes and toolbar when the tree is empty or Data was assigned in this
 * request, and passes client handler names and web-service settings to the Telerik controls.
 * OnPreRender then writes sizes and the client ids that client script uses to find the tree,
 * toolbar, filter box and selection field. Node renames come back through OnNodeEdit, which checks
 * version-control state before RenameNode validates the text and calls Data.CallRenameAction.
 * Toolbar clicks are forwarded to subscribers through ToolBarButtonClicked.
 */
using IXVEVO.LT.Model;
using IXVEVO.PC.Web.Model;
using IXVEVO.PC.Web.UI.UserSite.Images;
using System;
using System.Collections.Generic;
using Telerik.Web.UI;
using PCWeb = IXVEVO.PC.Web.UI.UserSite.PCWeb;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace IXVEVO.PC.Web.UI.UserSite
{
    /// <summary>
    /// Payload raised by ToolBarButtonClicked: the clicked button's command name, its node-type
    /// attribute and the tree's selected value at the time of the click.
    /// </summary>
    public class TreeButtonEventData : EventArgs
    {
        public string nodeType { get; set; }
        public string Command { get; set; }
        public string SelectedNodeId { get; set; }
    }
    public class GenericTreeView : UserControlBase
    {
        bool _isPasteEnable;
        private NodesContainer _data;
        protected RadAjaxPanel RadAjaxPanel1;
        protected RadToolBar toolbar;
        protected RadTextBox RadTextBox1;
        protected RadTreeView RadTreeView1;
        protected HiddenField HiddenSelectedNodeUniqueId;
        protected RadDropDownTree RadDropDownTree1;
        protected HiddenField HidIsPasteEnabled;

        /// <summary>
        /// Each client-side handler name below is copied onto the matching Telerik property only
        /// when it is non-blank, so leaving one empty keeps whatever the markup set.
        /// </summary>
        public string OnClientEntryAdded
        {
            get;
            set;
        }

        public string OnClientEntryAdding
        {
            get;
            set;
        }

        public string OnClientEntryRemoved
        {
            get;
            set;
        }

        public string OnClientDropDownClosed
        {
            get;
            set;
        }

        public string OnClientClearButtonClicked
        {
            get;
            set;
        }

        public string OnClientKeyPressing
        {
            get;
            set;
        }

        public string ClientRefreshFunctionEnabled
        {
            get;
            set;
        }

        public bool AllowFolderSelection
        {
            get;
            set;
        }
        public bool IsComboMode
        {
            get;
            set;
        }
        public string OnNodeClicked
        {
            get;
            set;
        }
        public bool SupportVersioning
        {
            get;
            set;
        }
        public string WebMethod
        {
            get;
            set;
        }
        public string OnClientNodeCollapsed
        {
            get;
            set;
        }
        public string WebPath
        {
            get;
            set;
        }
        public bool AllowCopyPaste
        {
            get;
            set;
        }
        public bool AllowRefreshButton
        {
            get;
            set;
        }

        /// <summary>
        /// Set by the Data setter and never cleared here, so it is true only on requests where Data
        /// was assigned; Page_Load then rebuilds the nodes even if the tree already holds some.
        /// </summary>
        private bool hasNewData
        {
            get;
            set;
        }

        /// <summary>
        /// The getter ignores the backing field's earlier value and re-reads the hidden field on
        /// each call: empty or missing gives false, otherwise Convert.ToBoolean is applied, which
        /// throws FormatException for text other than "true" or "false" in any casing.
        /// </summary>
        public bool isPasteEnable
        {
            get
            {

                if (this.HidIsPasteEnabled != null && !string.IsNullOrEmpty(this.HidIsPasteEnabled.Value))
                {
                    this._isPasteEnable = System.Convert.ToBoolean(this.HidIsPasteEnabled.Value);
                }
                else
                {
                    this._isPasteEnable = false;
                }

                return this._isPasteEnable;
            }
            set
            {
                _isPasteEnable = value;
            }
        }
        /// <summary>
        /// Assigning Data marks the control as having new data, which forces Page_Load to clear and
        /// rebuild the tree on this request.
        /// </summary>
        public NodesContainer Data
        {
            get { return _data; }
            set { _data = value; hasNewData = true; }
        }

        public string TreeClientID
        {
            get
            {
                return RadTreeView1.ClientID;
            }
        }

        public string RootType
        {
            get;
            set;
        }

        public Unit TreeHeight
        {
            get;
            set;
        }

        public Unit TreeWidth
        {
            get;
            set;
        }

        /// <summary>
        /// Stored in a hidden field, so the value survives postbacks; its client id is published at
        /// render so client script can reach the field.
        /// </summary>
        public string SelectedNodeUniqueId
        {
            get
            {
                return HiddenSelectedNodeUniqueId.Value;
            }
            set
            {
                HiddenSelectedNodeUniqueId.Value = value;
            }
        }

        /// <summary>
        /// Page_Load writes AllowFolderSelection as false on every request, so any value set in
        /// markup is overwritten before it is sent to the drop-down tree.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            RadTreeView1.EnableAjaxSkinRendering = true;
            AllowFolderSelection = false;
            // Runs before the mode branch and only touches RadTreeView1, so in combo mode the menu
            // is built on the hidden tree.
            AddCopyPasteContextMenu(AllowCopyPaste);

            if (IsComboMode)
            {
                TelerikSkinManagerUtility.RegisterTelerikSkin(Page, typeof(RadDropDownTree), Skins.Simple);
                RadDropDownTree1.Visible = true;
                RadTreeView1.Visible = false;
                toolbar.Visible = false;
                RadTextBox1.Visible = false;
                if (Data != null)
                {
                    // Rebuild only when nothing is loaded yet or Data was assigned in this
                    // request; otherwise the nodes restored from view state are kept.
                    if (RadDropDownTree1.EmbeddedTree.Nodes.Count == 0 || hasNewData == true)
                    {
                        RadDropDownTree1.EmbeddedTree.Nodes.Clear();

                        // ExpandSelectedNodeTree runs before GetRootNodes, so whatever it changes
                        // in Data is in place when the root nodes are built.
                        if (!string.IsNullOrEmpty(SelectedNodeUniqueId))
                        {
                            Data.ExpandSelectedNodeTree(SelectedNodeUniqueId);
                        }
                        RadDropDownTree1.EmbeddedTree.Nodes.AddRange(Data.GetRootNodes(true));
                        // The node's node-unique attribute is matched against the stored id; if
                        // none matches, nothing is selected and the displayed text is left
                        // unchanged.
                        RadTreeNode selectedNode = RadDropDownTree1.EmbeddedTree.FindNodeByAttribute("node-unique", SelectedNodeUniqueId);
                        if (selectedNode != null)
                        {
                            selectedNode.Selected = true;
                            RadDropDownTree1.SelectedText = selectedNode.Text;
                        }

                        if (OnNodeClicked != null)
                            RadDropDownTree1.EmbeddedTree.Attributes.Add("nodeClicked", OnNodeClicked);

                        RadDropDownTree1.EmbeddedTree.PersistLoadOnDemandNodes = false;
                        RadDropDownTree1.WebServiceSettings.Method = WebMethod;
                        RadDropDownTree1.WebServiceSettings.Path = WebPath;
                    }
                }
                RadDropDownTree1.Attributes.Add("allowFolderSelectnion", AllowFolderSelection.ToString());
                RadDropDownTree1.EmbeddedTree.OnClientNodeCollapsed = "ClearGenericDropDownTreeNodes";
                RadDropDownTree1.EmbeddedTree.OnClientNodeExpanded = "ClearGenericTreeNodesOnExpand";

                if (!string.IsNullOrWhiteSpace(OnClientEntryAdded))
                {
                    RadDropDownTree1.OnClientEntryAdded = OnClientEntryAdded;
                }
                if (!string.IsNullOrWhiteSpace(OnClientEntryAdding))
                {
                    RadDropDownTree1.OnClientEntryAdding = OnClientEntryAdding;
                }
                if (!string.IsNullOrWhiteSpace(OnClientEntryRemoved))
                {
                    RadDropDownTree1.OnClientEntryRemoved = OnClientEntryRemoved;
                }
                if (!string.IsNullOrWhiteSpace(OnClientDropDownClosed))
                {
                    RadDropDownTree1.OnClientDropDownClosed = OnClientDropDownClosed;
                }
                if (!string.IsNullOrWhiteSpace(OnClientClearButtonClicked))
                {
                    RadDropDownTree1.OnClientClearButtonClicked = OnClientClearButtonClicked;
                }
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(OnClientNodeCollapsed))
                {
                    RadTreeView1.OnClientNodeCollapsed = OnClientNodeCollapsed;
                }

                // The NodeEdit handler has to be attached on every request because event
                // subscriptions are not kept between postbacks; without it a rename postback would
                // not reach OnNodeEdit.
                if (Data != null)           // can be not set, if we're setting value on postback
                {
                    if (Data.IsSupportsRename)
                    {
                        RadTreeView1.AllowNodeEditing = true;
                        RadTreeView1.NodeEdit += new RadTreeViewEditEventHandler(OnNodeEdit);
                    }
                }

                if (Data != null)
                {
                    if (RadTreeView1.Nodes.Count == 0 || hasNewData == true)
                    {
                        // The toolbar is cleared and refilled with the actions from Data, then the
                        // copy/paste and refresh buttons are appended after them, so those always
                        // come last.
                        toolbar.Items.Clear();
                        toolbar.Items.AddRange(Data.GetActions());
                        foreach (var item in toolbar.Items)
                        {
                            // Only RadToolBarButton items get an image, using the ImageUrl each
                            // button already carries from Data.
                            if (item is RadToolBarButton)
                            SetImage(item as RadToolBarButton, ((RadToolBarButton)item).ImageUrl);
                        }
                        AddCopyPasteButtonsToToolBar(AllowCopyPaste);
                        AddRefresh(AllowRefreshButton);

                        RadTreeView1.Nodes.Clear();
                        if (!string.IsNullOrEmpty(SelectedNodeUniqueId))
                        {
                            Data.ExpandSelectedNodeTree(SelectedNodeUniqueId);
                        }
                        RadTreeView1.Nodes.AddRange(Data.GetRootNodes(true));
                        RadTreeNode selectedNode = RadTreeView1.FindNodeByAttribute("node-unique", SelectedNodeUniqueId);
                        if (selectedNode != null)
                        {
                            selectedNode.Selected = true;
                        }

                        if (ToolbarButtonClickFunction != null)
                            RadTreeView1.Attributes.Add("toolbarButtonClickFunction", ToolbarButtonClickFunction);

                        if (ContextMenuClickFunction != null)
                            RadTreeView1.Attributes.Add("contextMenuClickFunction", ContextMenuClickFunction);

                        if (OnNodeClicked != null)
                            RadTreeView1.Attributes.Add("nodeClicked", OnNodeClicked);

                        if (!string.IsNullOrWhiteSpace(OnClientKeyPressing))
                        {
                            RadTreeView1.OnClientKeyPressing = OnClientKeyPressing;
                        }
                        RadTreeView1.PersistLoadOnDemandNodes = false;

                        RadTreeView1.WebServiceSettings.Method = WebMethod;
                        RadTreeView1.WebServiceSettings.Path = WebPath;
                    }
                }
            }
        }

        /// <summary>
        /// adds button "Refresh" to the tool bar of the tree
        /// </summary>
        /// <param name="AllowRefreshButtonParam"></param>
        private void AddRefresh(bool AllowRefreshButtonParam = true)
        {
            // Adds a separator followed by a client-side Refresh button whose CommandArgument is
            // the AJAX panel's client id; PostBack is false, so clicking it does not post the page
            // back on its own.
            if (AllowRefreshButtonParam)
            {
                // refresh
                toolbar.Items.Add(new RadToolBarButton() { IsSeparator = true });

                RadToolBarButton refreshButton = new RadToolBarButton()
                {
                    ToolTip = PCWeb.Resources.refreshAll,
                    CommandName = "Refresh",
                    CommandArgument = RadAjaxPanel1.ClientID,
                    PostBack = false,
                    CssClass = "refreshButton",
                };
                SetImage(refreshButton, ConstImages.Refresh);
                if (!string.IsNullOrWhiteSpace(ClientRefreshFunctionEnabled))
                {
                    // The attribute is always the literal "true"; the text of
                    // ClientRefreshFunctionEnabled only decides whether it is written.
                    refreshButton.Attributes.Add("clientRefreshFunctionEnabled", "true");
                }
                toolbar.Items.Add(refreshButton);
            }
        }

        /// <summary>
        /// adds a context menu with Copy, Cut, Paste and Delete to the tree
        /// </summary>
        /// <param name="allowCopyPasteParam"></param>
        private void AddCopyPasteContextMenu(bool allowCopyPasteParam = false)
        {
            // Builds a fresh context menu each time and clears RadTreeView1's existing menus
            // first, so repeated calls leave exactly one menu with Copy, Cut, Paste and Delete in
            // that order.
            if (allowCopyPasteParam)
            {
                // Context menu button
                RadTreeViewContextMenu contextMenu = new RadTreeViewContextMenu();
                contextMenu.Skin = "HPX";
                contextMenu.EnableEmbeddedSkins = false;

                RadMenuItem del = new RadMenuItem();
                del.Text = this.Translate("Delete");
                del.Value = "Delete";
                del.ImageUrl = ConstImages.Delete;

                RadMenuItem cpy = new RadMenuItem();
                cpy.Text = this.Translate("Copy");
                cpy.Value = "Copy";
                cpy.ImageUrl = ConstImages.COPY;

                RadMenuItem cut = new RadMenuItem();
                cut.Text = this.Translate("Cut");
                cut.Value = "Cut";
                cut.ImageUrl = ConstImages.Cut;

                RadMenuItem paste = new RadMenuItem();
                paste.Text = this.Translate("Paste");
                paste.Value = "Paste";
                // Paste is enabled from the hidden field read through isPasteEnable, so it
                // reflects what the page posted back on this request.
                paste.Enabled = isPasteEnable;
                paste.ImageUrl = ConstImages.PASTE;
                paste.DisabledImageUrl = ConstImages.PASTEDISABLE;

                contextMenu.Items.Add(cpy);
                contextMenu.Items.Add(cut);
                contextMenu.Items.Add(paste);
                contextMenu.Items.Add(del);

                RadTreeView1.ContextMenus.Clear();
                RadTreeView1.ContextMenus.Add(contextMenu);
            }
        }

        /// <summary>
        /// adds Copy, Cut and Paste buttons to the tool bar of the tree
        /// </summary>
        /// <param name="allowCopyPasteParam"></param>
        private void AddCopyPasteButtonsToToolBar(bool allowCopyPasteParam = false)
        {
            // Images are set after the buttons are added, looking each one up by its Value, which
            // is why every button is given a Value matching its command.
            if (allowCopyPasteParam)
            {
                toolbar.Items.Add(new RadToolBarButton() { IsSeparator = true });

                toolbar.Items.Add(new RadToolBarButton()
                {
                    ToolTip = PCWeb.Resources.Copy,
                    CommandName = "Copy",
                    CommandArgument = RadAjaxPanel1.ClientID,
                    PostBack = false,
                    CssClass = "refreshButton",
                    Value = "Copy"
                });
                toolbar.Items.Add(new RadToolBarButton()
                {
                    ToolTip = PCWeb.Resources.Cut,
                    CommandName = "Cut",
                    CommandArgument = RadAjaxPanel1.ClientID,
                    PostBack = false,
                    CssClass = "refreshButton",
                    Value = "Cut"
                });
                toolbar.Items.Add(new RadToolBarButton()
                {
                    ToolTip = PCWeb.Resources.Paste,
                    CommandName = "Paste",
                    CommandArgument = RadAjaxPanel1.ClientID,
                    PostBack = false,
                    CssClass = "refreshButton",
                    Value = "Paste",
                    Enabled = isPasteEnable
                });
                SetImage(toolbar.FindItemByValue("Copy"), ConstImages.COPY);
                SetImage(toolbar.FindItemByValue("Cut"), ConstImages.Cut);
                SetImage(toolbar.FindItemByValue("Paste"), ConstImages.PASTE);
            }
        }

        /// <summary>
        /// Starting the event with an empty handler means invoking it with no subscribers does not
        /// throw a null reference.
        /// </summary>
        public event Action<TreeButtonEventData> ToolBarButtonClicked = new Action<TreeButtonEventData>((x) => {  });

        public string ToolbarButtonClickFunction { get; set; }

        public string ContextMenuClickFunction { get; set; }

        public string RefreshButtonReference
        {
            get
            {
                // Builds a client script that triggers the panel's AJAX "refresh" event only if
                // the panel exists on the client; the doubled braces become literal braces, giving
                // e.g. if($find("panelId")){ ajaxRef }.
                return string.Format("if($find(\"{0}\")){{ {1} }}", RadAjaxPanel1.ClientID, RadAjaxPanel1.GetAjaxEventReference("refresh"));
            }
        }

        protected void OnNodeEdit(object sender, RadTreeNodeEditEventArgs e)
        {
            RadTreeNode node = e.Node;
            string newText = e.Text;
            // Version checks apply only when SupportVersioning is on and the node carries an
            // is-checked-in attribute; any other node goes straight to RenameNode.
            if (SupportVersioning == true && node.Attributes["is-checked-in"] != null)
            {
                bool isCheckedOut;
                // A missing or malformed attribute makes TryParse yield false, so such a node is
                // treated as not checked out and the rename is refused.
                bool.TryParse(node.Attributes["is-checked-out"], out isCheckedOut);
                bool isCheckedIn;
                bool.TryParse(node.Attributes["is-checked-in"], out isCheckedIn);
                bool isCheckedoutBy;
                bool.TryParse(node.Attributes["is-checked-out-by-me"], out isCheckedoutBy);
                string isCheckedoutByUserName = node.Attributes["vc-user-name"];
                if (isCheckedOut == true)
                {
                    if (isCheckedoutBy)
                    {
                        RenameNode(node, newText);
                        return;
                    }
                    else
                    {

                        // The user name is JavaScript-encoded before being put into the message,
                        // which is then placed inside a single-quoted alert; the new Guid key
                        // keeps several alerts in one response from replacing each other.
                        string message3 = string.Format(this.Translate("ErrorOnTestIsLocked"), System.Web.HttpUtility.JavaScriptStringEncode(isCheckedoutByUserName));
                        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), Guid.NewGuid().ToString(), string.Format("alert('{0}');", message3), true);
                        return;
                    }
                }
                else
                {
                    string message2 = this.Translate("ErrorOnTestIsCheckedIn");
                    ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), Guid.NewGuid().ToString(), string.Format("alert('{0}');", message2), true);
                    return;
                }
            }
            RenameNode(node, newText);
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure shows an alert and returns without
        /// renaming: blank text, root node, top-level node valued "unattached", invalid characters,
        /// length over 256, then the Data rename call. node.Text changes only after
        /// CallRenameAction returns true.
        /// </summary>
        private void RenameNode(RadTreeNode node, string newText)
        {
            if (newText.Trim().Length == 0)
            {
                string message2 = this.Translate("ErrorOnRenameSpaceOnly");
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), Guid.NewGuid().ToString(), string.Format("alert('{0}');", message2), true);
                return;
            }

            // node-unique is split on ':'; for "42:Report" the id is "42" and the text is
            // "Report", and for "a:b:c" the text is only "b". A value with no colon makes the
            // second index throw.
            string nodeId = node.Attributes["node-unique"].Split(':')[0];
            string nodeText = node.Attributes["node-unique"].Split(':')[1];

            // The node type is looked up before the root and unattached checks, so an id Data
            // cannot resolve fails here even for nodes those checks would reject.
            char[] invalidChars = Data.GetNodeType(nodeId).InvalidChars;
            if (node.ParentNode == null)
            {
                string message3 = this.Translate("ErrorOnRenameRoot");
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), Guid.NewGuid().ToString(), string.Format("alert('{0}');", message3), true);
                return;
            }
            else if (node.ParentNode.ParentNode == null && node.Value == "unattached")
            {
                string message3 = this.Translate("ErrorOnRenameUnattached");
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), Guid.NewGuid().ToString(), string.Format("alert('{0}');", message3), true);
                return;
            }

            if (invalidChars.Length > 0)
            {
                // Builds a regex character class from the escaped characters; for the characters /
                // and \ the pattern is [/\\], matching either one anywhere in the text.
                string invalidCharsRegex = "[" + Regex.Escape(String.Join("", invalidChars)) + "]";
                // The edited text is HTML-decoded before the check, so an encoded character such
                // as &lt; is tested as the character it stands for.
                if (Regex.IsMatch(Server.HtmlDecode(newText), invalidCharsRegex))
                {
                    // The characters are serialized as a JSON string and the outer quotes removed,
                    // leaving JSON-escaped text; for a single backslash the message gets \\, which
                    // shows as one backslash inside the alert's string literal. Single quotes are
                    // then escaped for the same literal.
                    string serializeResult = JsonConvert.SerializeObject(String.Join("", invalidChars));
                    string msg = serializeResult.Remove(serializeResult.Length - 1).Substring(1);
                    var message3 = this.Translate("ErrorOnRenameChars", msg.Replace("'", @"\'"));
                    ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), Guid.NewGuid().ToString(), string.Format("alert('{0}');", message3), true);
                    return;
                }
            }
            // The length limit is tested on the raw edited text, not the HTML-decoded text used
            // for the character check.
            if (newText.Length > 256)
            {
                string message2 = this.Translate("ErrorOnRenameLength");
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), Guid.NewGuid().ToString(), string.Format("alert('{0}');", message2), true);
                return;

            }

            // The parent node's value is passed with the id and old text; the node keeps its old
            // text in the tree when this returns false.
            var ret = Data.CallRenameAction(newText, nodeId, nodeText, node.ParentNode.Value);
            if (ret == false)
            {
                string message2 = this.Translate("ErrorOnRename");
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), Guid.NewGuid().ToString(), string.Format("alert('{0}');", message2), true);
                return;
            }

            node.Text = newText;
        }

        /// <summary>
        /// Client ids are written here, after the control tree is complete, so script receives the
        /// ids that are actually rendered; the filter box is emptied on every render.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (IsComboMode)
            {
                RadDropDownTree1.Width = TreeWidth;
                RadDropDownTree1.Height = TreeHeight;
            }
            else
            {
                RadTextBox1.Attributes["treeId"] = RadTreeView1.ClientID;
                RadTextBox1.Attributes["txtBoxId"] = RadTextBox1.ClientID;
                RadTextBox1.Text = string.Empty;
                RadTextBox1.EmptyMessage = this.Translate("filterEmpty");
                RadTreeView1.Attributes["toolbarId"] = toolbar.ClientID;
                RadTreeView1.Attributes["selectedFieldClientID"] = HiddenSelectedNodeUniqueId.ClientID;
                toolbar.Attributes["treeId"] = RadTreeView1.ClientID;
                RadTreeView1.Height = TreeHeight;
                RadTreeView1.Width = TreeWidth;
            }
        }

        protected void OnToolbarButtonClick(object sender, RadToolBarEventArgs e)
        {
            // The cast gives null for toolbar items that are not buttons, and reading CommandName
            // would then throw.
            var clickedItem = e.Item as RadToolBarButton;
            var data = new TreeButtonEventData()
            {
                Command = clickedItem.CommandName,
                nodeType = clickedItem.Attributes["node-type"],
                SelectedNodeId = RadTreeView1.SelectedValue
            };
            ToolBarButtonClicked(data);
        }
    }
}
