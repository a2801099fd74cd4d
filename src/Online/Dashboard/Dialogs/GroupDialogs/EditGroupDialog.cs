/*
 * Adds or edits a group of a run through a presenter obtained from the run ID. Action, run ID and
 * group name are read from the request first and then from hidden fields, and they are cached for
 * the rest of the request. On first load the page discards pending presenter changes, then loads
 * or creates the group and sets the host list sources. On postback, UpdateData pushes the name,
 * Vusers, command line and script from the controls into the presenter before the event handlers
 * run. Save validates the group, then either lists its errors or registers an async task that
 * calls BeginSaveGroup and EndSaveGroup. OnPreRenderComplete runs after that task, sets the
 * toolbar and read-only state, and data-binds the page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.Reservations.Exceptions;
using IXVEVO.PC.BL.Tree;
using IXVEVO.PC.Common.Configuration;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.LTOM.Model.Enums;
using IXVEVO.PC.Web.Model.ViewModel.Common;
using IXVEVO.PC.Online.PresentationModel;
using IXVEVO.PC.Online.PresentationModel.Interface;
using IXVEVO.PC.Web.UI.UserSite.General;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs.GroupDialogs
{
    public class EditGroupDialog : PageBase
    {
        private const int ROOT_NODE_VALUE = 2;
        private const string ACTION_EDIT = "edit";
        private const string ACTION_ADD = "add";
        private const int TB_RTS = 0;
        private const int TB_SCP = 1;

        /// <summary>
        /// These caches start empty on every request, because the page object is rebuilt for each
        /// one.
        /// </summary>
        private int? _runID = null;
        private string _grpName = null;
        private string _action = null;
        private Group _group = null;
        /// <summary>
        /// Set by UpdateData when the script tree selection is a folder. It blocks the script
        /// update and makes HandleInvalidity add a folder message.
        /// </summary>
        private bool _folderWasSelected = false;
        private IDesignGroupPresenter _presenter = null;

        protected UpdatePanel GroupDataPanel;
        protected RadToolBar GroupToolbar;

        protected TextBox txtGroupName;
        protected FilteredTextBoxExtender filtertxtGroupNameExtender;
        protected CombTree cbxScripts;
        protected TextBox txtScript;
        protected TextBox txtVusers;
        protected FilteredTextBoxExtender FilteredTextBoxExtender2;
        protected HtmlTableRow vudsModeRow;

        protected CheckBoxHPX cbIsVUDsMode;

        protected LinkButton lnkLGs;
        protected TextBox txtHostsCount;
        protected TextBox txtLGs;
        protected ModalPopupExtender pnlHosts_ModalPopupExtender;
        protected TextBox txtCommandLine;
        protected BulletedList lbValidity;
        protected HiddenField hRunId;
        protected HiddenField hAction;
        protected HelpButton btnHelp;
        protected Button btnSave;
        protected Button btnClose;
        protected Panel pnlHosts;
        protected RadListBox lbAvailableHosts;
        protected RadListBox lbSelectedHosts;
        protected Button btnAssign;
        protected Button btnHide;
        protected HiddenField hGroupName;
        private static ILTLogger _logger = IXVEVO.LT.Logger.LTLogger.GetLogger(typeof(EditGroupDialog));

        #region properties

        /// <summary>
        /// A parsable "runID" in the request wins and is copied to hRunId, and otherwise hRunId is
        /// used. When neither parses, the property returns 0 without caching, so each later read
        /// tries again; for example, runID "abc" with an empty hidden field gives 0.
        /// </summary>
        protected int RunID
        {
            get
            {
                if (!_runID.HasValue)
                {
                    int r;
                    if (int.TryParse(Request["runID"], out r))
                    {
                        _runID = r;
                        hRunId.Value = r.ToString();
                    }
                    else if (int.TryParse(hRunId.Value, out r))
                    {
                        _runID = r;
                    }
                    else
                    {
                        return 0;
                    }
                }
                return _runID.Value;
            }
        }

        /// <summary>
        /// The request value wins and is mirrored into hGroupName, so postbacks that lack it still
        /// recover the name. An empty request value is stored but treated as unset, so the next
        /// read checks again.
        /// </summary>
        protected string GroupName
        {
            get
            {
                if (string.IsNullOrEmpty(_grpName))
                {
                    if (Request["GroupName"] != null)
                    {
                        _grpName = Request["GroupName"];
                        hGroupName.Value = Request["GroupName"];
                    }
                    else if (!string.IsNullOrEmpty(hGroupName.Value))
                    {
                        _grpName = hGroupName.Value;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                return _grpName;
            }

            set
            {
                // The hidden field is written only on change, so the name survives the next
                // postback.
                if (_grpName != value)
                {
                    _grpName = value;
                    hGroupName.Value = _grpName;
                }
            }
        }

        /// <summary>
        /// Created once per request from RunID, so the run ID must resolve before anything touches
        /// the presenter or the group.
        /// </summary>
        protected IDesignGroupPresenter Presenter
        {
            get
            {
                if (_presenter == null)
                {
                    _presenter = PresenterManager.GetMainPresenter(RunID).GetDesignGroupPresenter();
                }

                return _presenter;
            }
        }

        /// <summary>
        /// Loaded lazily by the current GroupName. Assigning it replaces the cache, which is why
        /// UpdateData reloads it after a rename.
        /// </summary>
        protected Group Group
        {
            get
            {
                if (_group == null)
                {
                    _group = Presenter.LoadGroup(this.GroupName);
                }
                return _group;
            }
            set { _group = value; }
        }

        /// <summary>
        /// For example, hosts named A and B give "A; B", and a group with no hosts gives the
        /// translated "lblSelectLGs" text.
        /// </summary>
        protected string GroupLGs
        {
            get
            {
                var names = from h in Group.Hosts
                            select h.Name;

                var arr = names == null ? new string[] { } : names.ToArray();

                if (arr.Length == 0)
                {
                    return Translate("lblSelectLGs");
                }

                return string.Join("; ", arr);
            }
        }


        /// <summary>
        /// Falls back to "add" when neither the request nor hAction has a value. That default is
        /// neither cached nor written to the hidden field.
        /// </summary>
        private string Action
        {
            get
            {
                if (string.IsNullOrEmpty(_action))
                {
                    if (Request["action"] != null)
                    {
                        _action = Request["action"];
                        hAction.Value = Request["action"];
                    }
                    else if (!hAction.Value.Equals(string.Empty))
                    {
                        _action = hAction.Value;
                    }
                    else
                    {
                        return ACTION_ADD;
                    }
                }
                return _action;
            }
            set
            {
                _action = value;
                hAction.Value = _action;
            }
        }

        protected bool UseVuds
        {
            get
            {
                return cbIsVUDsMode.GetCheckBoxState();
            }
        }

        #endregion

        #region web methods

        /// <summary>
        /// Static page method that fills the script tree from the client, passing the script tree
        /// BL's type name to EntityTreeControl; it has no access to page state.
        /// </summary>
        [WebMethod]
        public static IEnumerable<RadTreeNodeData> GetNodes(RadTreeNodeData node)
        {
            return EntityTreeControl.GetNodes(node, typeof(IScriptTreeBL).AssemblyQualifiedName);
        }
        #endregion web methods


        #region events

        /// <summary>
        /// The title defaults to the edit text and is replaced only in the add branch.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            _logger.Entry("Page_Load");

            this.HelpTopic = Resources.ONLINE_ADD_EDIT_GROUP_DIALOG;


            //add files
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "WindowOperations.js", ResolveUrl("~/JS/WindowOperations.js"));

            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTreeView));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this.Page, typeof(RadListBox));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this.Page, typeof(RadToolBar), Skins.Outlook);

            PageHeaderManager.RegisterJavascriptInclude(this.Page, "CombTree.ascx.js", ResolveUrl("~/ManageLoadTest/Controls/CombTree.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this.Page, "EditGroupDialog.aspx.js", ResolveUrl("EditGroupDialog.aspx.js"));
            PageHeaderManager.RegisterStylesheetLink(this, "HPXStyleSheet.css", ResolveUrl("~/General/HPXStyleSheet.css"), true);

            // The extender filters out these characters as they are typed into the group name box
            // on the client.
            filtertxtGroupNameExtender.InvalidChars = "~`!@#$%^&*()+=<>/\\[]\"{}:;',?|-";
            AttachNodeClick();
            Page.Title = Translate("lblTitleEdit");

            // On first load, pending changes are discarded so unsaved edits from an earlier
            // opening do not show up. On postback, UpdateData runs here, before the clicked
            // control's handler, so handlers see the submitted values.
            if (!IsPostBack)
            {
                Presenter.DiscardGroupChanges();
                if (Action.Equals(ACTION_EDIT))
                {
                    //Getting the group here when it's in edit mode.
                    Group = Presenter.LoadGroup(this.GroupName);
                    this.txtGroupName.ReadOnly = true;
                    this.cbxScripts.ComboSelectedText = Group.Script.Name;
                }
                else
                {
                    this.Page.Title = Translate("lblTitleAdd");
                    
                    // The presenter picks the new name, and GroupName copies it to hGroupName so
                    // later postbacks load the same group.
                    Group = Presenter.NewGroup();
                    GroupName = Group.Name;
                }

                //Here we bind the LG's of this group to the spots in the edit group dialog controls
                lbAvailableHosts.DataSource = GetAvailableHosts();
                // Only the sources are set here; binding happens in the DataBind call in
                // OnPreRenderComplete.
                lbSelectedHosts.DataSource = Group.Hosts;
            }
            else
            {
                UpdateData();
            }
            _logger.Exit("Page_Load");
        }

        /// <summary>
        /// Keys by name, so a later generator with a duplicate name replaces an earlier one. Names
        /// already in the group are then removed; for example, generators A, B and C with B
        /// assigned give A and C. The order of Dictionary values is not defined.
        /// </summary>
        private ICollection<HostBase> GetAvailableHosts()
        {
            IDictionary<string, HostBase> map = new Dictionary<string, HostBase>();

            //Going over all the generators
            foreach (HostBase h in Presenter.LoadGenerators)
            {
                map[h.Name] = h;
            }

            //Going over the other LG's that are already assigned to this group
            foreach (HostBase h in Group.Hosts)
            {
                map.Remove(h.Name);
            }

            return map.Values;
        }

        /// <summary>
        /// Looks for the tree inside the first item of the combo and does nothing if the combo is
        /// missing, empty, or holds no tree. It runs on every load because event wiring is not kept
        /// between requests.
        /// </summary>
        private void AttachNodeClick()
        {
            var combo = cbxScripts.FindControl("ComboTree") as RadComboBox;
            if (combo != null && combo.Items.Count > 0)
            {
                var tree = combo.Items[0].FindControl("TreeInCombo") as RadTreeView;
                if (tree != null)
                {
                    tree.NodeClick += TvNodeClick;
                }
            }
        }

        /// <summary>
        /// Refreshes both lists from the current group before showing the popup, so hosts assigned
        /// earlier do not appear as available.
        /// </summary>
        protected void lnkLGs_Click(object sender, EventArgs e)
        {
            lbAvailableHosts.DataSource = GetAvailableHosts();
            lbSelectedHosts.DataSource = Group.Hosts;

            pnlHosts_ModalPopupExtender.Show();
        }

        protected void btnHide_Click(object sender, EventArgs e)
        {
            pnlHosts_ModalPopupExtender.Hide();
        }


        /// <summary>
        /// This is necessary so that the ajax will get a click on the add\remove buttons in the toolbar that
        /// are not actually a part of the modal popup - please do not remove!
        /// </summary>
        protected void BtnDummyClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Replaces the group's hosts with the items now in the selected list, in list order,
        /// looking each one up by its Value as a host ID.
        /// </summary>
        protected void btnAssign_Click(object sender, EventArgs e)
        {
            Group.Hosts.Clear();
            foreach (RadListBoxItem item in lbSelectedHosts.Items)
            {
                var h = Presenter.GetHostByID(item.Value);
                Group.Hosts.Add(h);
            }
            pnlHosts_ModalPopupExtender.Hide();
        }

        protected void TvNodeClick(object sender, RadTreeNodeEventArgs e)
        {
        }

        /// <summary>
        /// Builds a client call to openViewScript with the script ID, which runs when the response
        /// loads.
        /// </summary>
        protected void ViewScriptClick()
        {
            //It's not mandatory to have a script defined in a group, and because it's possible we see a clean runtime page,
            //we first want to verify we are working with a defined script before allowing the user to retreive RTS for
            //this script.
            if (Group.Script.ID > 0 || Group.Script.ID == -1)
            {
                var script = String.Format("openViewScript('{0}');", Group.Script.ID);
                System.Web.UI.ScriptManager.RegisterStartupScript(Page, typeof(Page), "viewScript.js.axd", script, true);
            }
        }

        protected void EditRTSClick()
        {
            //This scenario is key here - we are opening the 'Manage Runtime Topology' dialog, sending all the known parameters,
            //and from the Manage dialog itself - when accepted there - data is back in the old-fashioned seralized approach.
            var script = String.Format("openRTSDialog('{0}', '{1}','{2}','{3}','{4}');", RunID, HttpUtility.JavaScriptStringEncode(GroupName),
                Presenter.LoadTestId, Group.Script.ScriptType, HttpUtility.JavaScriptStringEncode(Action));
            System.Web.UI.ScriptManager.RegisterStartupScript(Page, typeof(Page), "rts.js.axd", script, true);
        }

        /// <summary>
        /// The rename runs first, because every later GroupsManager call finds the group by
        /// GroupName. RenameGroup's return value becomes the name, which need not equal the typed
        /// text, and the group is then reloaded under it.
        /// </summary>
        private void UpdateData()
        {
            if (GroupName != txtGroupName.Text)
            {
                GroupName = Presenter.GroupsManager.RenameGroup(this.GroupName, txtGroupName.Text);
                Group = Presenter.LoadGroup(this.GroupName);
            }

            int vusers;
            // Non-numeric text is ignored, and an unchanged count makes no call.
            if (int.TryParse(txtVusers.Text, out vusers) && vusers != Group.VUsersNumber)
            {
                Presenter.GroupsManager.UpdateGroupVuserNumber(this.GroupName, vusers);
            }

            // Use VUDs is set to true if hybrid or VUDs mode selected
            Group.UseVudsForAddGroup = UseVuds;

            //User can still edit the command line
            if (Group.CommandLine != txtCommandLine.Text)
            {
                // Unlike name, Vusers and script, the command line is set on the Group object
                // directly instead of through GroupsManager.
                Group.CommandLine = txtCommandLine.Text;
            }

            //Script selection validation
            RadTreeNode node;
            node = cbxScripts.SelectedNode();
            if (node != null)
            {
                // Compares the node's category attribute with the enum name as text.
                if (node.Attributes[EntityTreeControl.CATEGORY_ATTRIBUTE] == EntityTreeControl.TreeNodeCategory.Folder.ToString())
                {
                    _folderWasSelected = true;
                }
            }

            if (node != null && !_folderWasSelected)
            {
                // Convert.ToInt32 throws FormatException if a non-folder node carries a
                // non-numeric value.
                int nodeValue = Convert.ToInt32(node.Value);

                if (Group.Script.ID != nodeValue)
                {
                    Presenter.GroupsManager.UpdateGroupScript(this.GroupName, nodeValue);
                }
            }

        }

        //---------------------------------------------------------------------
        // Async actions
        //---------------------------------------------------------------------
        private IAsyncResult BeginAsyncOperation(object sender, EventArgs e, AsyncCallback cb, object state)
        {
            _logger.Entry("BeginAsyncOperation");
            // Passing the framework callback lets the page wait until the save finishes before
            // continuing to PreRenderComplete.
            IAsyncResult result = Presenter.BeginSaveGroup(Group, cb, state);
            _logger.Exit("BeginAsyncOperation");
            return result;
        }

        /// <summary>
        /// A failed save adds a translated message with the group name, then each parsed reason
        /// from a RuntimeOperationFailedException, HTML-encoded. The close script is registered
        /// only on success.
        /// </summary>
        private void EndAsyncOperation(IAsyncResult ar)
        {
            _logger.Entry("EndAsyncOperation");
            try
            {
                Presenter.EndSaveGroup(ar);

                //This is key for the dialog behavior; since we raised this dialog and created a 'group' in the
                //parent dialog, we must return the 'ok' result to the 'groups' data grid within the runtime topology dialog (the 
                //parent dialog) - and we see yet again
                //how important it's to have a callback function defined for the close event - and that the parent dialog
                //did raise the child dialog with the caller window instance properly - in order to inovke the method manually
                //(this is what we do here).
                string script = "onClientClose();";
                System.Web.UI.ScriptManager.RegisterStartupScript(Page, typeof(Page), "save.js.axd", script, true);
            }
            catch (Exception ex)
            {
                _logger.ErrorEx("failed EndAsyncOperation, {0}", ex.Message);

                lbValidity.Items.Add(string.Format(Translate("FailedSavingGroup"), this.GroupName));
                if (ex is RuntimeOperationFailedException)
                {
                    List<string> reasons = (ex as RuntimeOperationFailedException).FailParsedReasons;

                    if (reasons != null)
                    {
                        foreach (var item in reasons)
                        {
                            lbValidity.Items.Add(Server.HtmlEncode(item));
                        }
                    }
                }
            }

            _logger.Exit("EndAsyncOperation");
        }

        /// <summary>
        /// Runs instead of EndAsyncOperation when the async task times out, leaving the dialog open
        /// with two messages.
        /// </summary>
        private void TimeoutAsyncOperation(IAsyncResult ar)
        {
            lbValidity.Items.Add(string.Format(Translate("lblFailureFMT"), this.GroupName));
            lbValidity.Items.Add(Translate("lblFailureTimeFMT"));
        }

        /// <summary>
        /// Async tasks registered by Save have completed by this point, so the button and read-only
        /// state reflect the save outcome. DataBind then binds the host list sources set earlier in
        /// the request.
        /// </summary>
        protected override void OnPreRenderComplete(EventArgs e)
        {
            _logger.Entry("OnPreRenderComplete");
            base.OnPreRenderComplete(e);

            HandleButtons();
            HandleReadOnly();

            this.DataBind();
            _logger.Exit("OnPreRenderComplete");
        }

        /// <summary>
        /// Every invalidity reason is listed, whatever its level. The folder message is added only
        /// when GroupInvalidity is not null.
        /// </summary>
        private void HandleInvalidity()
        {
            if (Group != null && Group.GroupInvalidity != null)
            {
                foreach (Invalidity step in Group.GroupInvalidity)
                {
                    lbValidity.Items.Add(step.Reason);
                }

                if (_folderWasSelected)
                {
                    lbValidity.Items.Add("Folder is not a valid script.");
                }
            }

        }

        /// <summary>
        /// Items are found by position, so the toolbar must have at least two items. Both get the
        /// same ID rule as ViewScriptClick.
        /// </summary>
        private void HandleButtons()
        {
            RadToolBarItem importRunScenarioHistory = (GroupToolbar.Items[1]);
            importRunScenarioHistory.Enabled = Group.Script.ID > 0 || Group.Script.ID == -1;
            SetImage(importRunScenarioHistory, "~/Images/SVG/Default/default_view-script.svg");

            RadToolBarItem viewHistoryDetails = (GroupToolbar.Items[0]);
            viewHistoryDetails.Enabled = Group.Script.ID > 0 || Group.Script.ID == -1;
            SetImage(viewHistoryDetails, "~/Images/SVG/Default/default_runtime-settings.svg");
        }

        private void HandleReadOnly()
        {
            // The group is editable when adding or when no Vusers are in the active state; the
            // name box is enabled only when adding. Otherwise read-only text boxes replace the
            // script picker and host link, Save is disabled, and the VUDs row is hidden.
            if (Action.Equals(ACTION_ADD) || Group.VuserAtActiveStateCount == 0)
            {
                this.txtScript.Visible = false;
                this.cbxScripts.Visible = true;
                this.txtLGs.Visible = false;
                this.lnkLGs.Visible = true;
                this.txtCommandLine.ReadOnly = false;
                this.txtVusers.ReadOnly = false;

                this.btnSave.Enabled = true;
                this.txtGroupName.Enabled = Action.Equals(ACTION_ADD);
            }
            else
            {
                this.txtScript.Visible = true;
                this.cbxScripts.Visible = false;
                this.txtLGs.Visible = true;
                this.lnkLGs.Visible = false;
                this.txtCommandLine.ReadOnly = true;
                this.txtVusers.ReadOnly = true;

                this.btnSave.Enabled = false;
                this.txtGroupName.ReadOnly = true;
                vudsModeRow.Style[HtmlTextWriterStyle.Display] = "none";
            }
        }

        /// <summary>
        /// Warning and Info get their own images; every other level, Error included, falls back to
        /// the error image.
        /// </summary>
        protected static string GetErrorImage(object errorLevel)
        {
            string image = ConstImages.ERROR_IMAGE;

            if ((InvalidityLevel)errorLevel == InvalidityLevel.Warning)
            {
                image = ConstImages.WARNING_IMAGE;
            }
            else if ((InvalidityLevel)errorLevel == InvalidityLevel.Info)
            {
                image = ConstImages.INFO_IMAGE;
            }

            return image;
        }

        protected void GroupToolbar_ButtonClick(object sender, RadToolBarEventArgs e)
        {
            if ((e.Item != null) && (e.Item is RadToolBarButton))
            {
                var commandName = (e.Item as RadToolBarButton).CommandName;
                // RefreshNow and unknown commands do nothing here, because the postback already
                // ran UpdateData in Page_Load.
                switch (commandName)
                {
                    case "RST":
                        EditRTSClick();
                        break;
                    case "ViewScript":
                        ViewScriptClick();
                        break;
                    case "RefreshNow":
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion

        /// <summary>
        /// In add mode a fresh group with a new presenter-chosen name replaces the discarded one,
        /// and that name is stored in the hidden field.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Presenter.DiscardGroupChanges();
            if (Action.Equals(ACTION_ADD))
            {
                Group = Presenter.NewGroup();
                GroupName = Group.Name;
            }
            else
            {
                Group = Presenter.LoadGroup(this.GroupName);
            }
        }

        /// <summary>
        /// Only Error-level invalidities block the save; warnings and info alone let the async task
        /// be registered.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                //validate the group... True -  even if it invalid (such will be automatically rejected). 
                Presenter.ValidateGroup(Group);

                //Although the group is being checked for validity in the business layer, it needs some UI handling in this page
                //(e.g. cleaning the bulleted list content and display it again) - which is why the following condition is here.
                if (Group.GroupInvalidity.Where(i => i.Level == InvalidityLevel.Error).Count() > 0)
                {
                    HandleInvalidity();
                }
                else
                {
                    //After we've verified the group validity, we are ready to register the async task for saving the data to the
                    //In-Memory DB.
                    var task = new PageAsyncTask(BeginAsyncOperation, EndAsyncOperation, TimeoutAsyncOperation, null);
                    // The registered task runs after the postback events and before
                    // PreRenderComplete.
                    RegisterAsyncTask(task);
                }
            }
            catch (Exception ex)
            {
                lbValidity.Items.Add(string.Format(Translate("lblFailureFMT"), this.GroupName));
                lbValidity.Items.Add(ex.Message);

                if (ex is RuntimeOperationFailedException)
                {
                    List<string> reasons = (ex as RuntimeOperationFailedException).FailParsedReasons;

                    if (reasons != null)
                    {
                        foreach (var item in reasons)
                        {
                            lbValidity.Items.Add(Server.HtmlEncode(item));
                        }
                    }
                }
            }
        }
    }
}
