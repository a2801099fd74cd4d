/*
 * Backs the dialog that either creates a topology or edits an existing one, chosen by whether a
 * TopologyId can be read from the query string or the referring page's URL. On first load it
 * stores the session's freshly refreshed XSFRRandom token in ViewState and, in edit mode, fills
 * the form and remembers the topology's parent folder. Every request then checks that token
 * against the session. On OK, CheckRequiredFields and ValidateParams gate a call to the topology
 * presenter to add or update, and client script opens or reinitialises the designer and closes the
 * RadWindow.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.Api;
using IXVEVO.PC.Security;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.UI.UserSite.Images;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using IXVEVO.PC.Web.UI.UserSite.Constants;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class AddTopology : IXVEVO.PC.Web.Presentation.Common.iPCPage
    {
        #region Static

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AddTopology));

        /// <summary>
        /// Inclusive bounds for the optional port field checked in ValidateParams: 1 through 65535.
        /// </summary>
        private static readonly int MIN_VALID_PORT = 1;
        private static readonly int MAX_VALID_PORT = 0xFFFF;
        /// <summary>
        /// ViewState key for the copy of the session's XSFRRandom taken on first load;
        /// ValidateSession compares against it on every request.
        /// </summary>
        private const string CONTEXT_SESSION_REFID = "refid";

        #endregion

        #region Page Load

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "AddTopology.js", ResolveUrl("~/PCWeb/Dialogs/AddTopology.js"));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(Telerik.Web.UI.RadComboBox), Skins.Default);

            // Only the first request sets up the token and the form; postbacks keep the ViewState
            // copy, so ValidateSession can detect that the session token changed since the dialog
            // opened.
            if (!IsPostBack)
            {
                TypedSession.RefreshXSFRRandom();
                ViewState[CONTEXT_SESSION_REFID] = TypedSession.XSFRRandom;
                lblNote.Text = "";
                
                // -1 is TopologyId's fallback when no id parses, so any other value means edit
                // mode and the fields are pre-filled from the stored topology.
                if (TopologyId != -1)
                {
                    Title = Translate(@"UpdateTopology");
                    ITopology topology = TopologyPresenter.Get(TopologyId);
                    // Kept in ViewState because the edit branch of btnOK_Click needs it on a later
                    // postback, when this block does not run.
                    TopologyParentFolder = topology.Parent;
                    this.txtTopologyName.Text = topology.Name;
                    this.txtSisName.Text = topology.SisServer;
                    this.txtSisPort.Text = topology.SisPort;
                    this.radComboBoxSisSSL.SelectedValue = topology.SisSSL;
                    this.radComboBoxEnableMonitors.SelectedValue = topology.EnableMonitors;
                    this.txtDescription.Text = topology.Description;
                }
            }
            // Runs after the block above, so on first load it compares the value just stored; on
            // postbacks it throws if the session token was refreshed since then.
            ValidateSession();
        }

        /// <summary>
        /// Three checks in order, each logging and throwing InvalidOperationException: the
        /// ViewState entry is missing, it is empty, or it differs from TypedSession.XSFRRandom.
        /// </summary>
        protected void ValidateSession()
        {
            if (ViewState[CONTEXT_SESSION_REFID] == null)
            {
                _logger.Error("ContextSessionRefId is null in the ViewState");
                throw new System.InvalidOperationException("Security violation.");
            }

            object refid = ViewState[CONTEXT_SESSION_REFID];
            if (String.IsNullOrEmpty(refid.ToString()))
            {
                _logger.Error("'refId' is missing in the ViewState");
                throw new System.InvalidOperationException("Security violation.");
            }

            string refIdFromSession = TypedSession.XSFRRandom;
            // object.Equals calls the string's own Equals on the boxed value, so token text is
            // compared, not references.
            if (!object.Equals(refid, refIdFromSession))
            {
                _logger.Error("'refid' is not equal to the current 'TypedSession.XSFRRandom'");
                throw new System.InvalidOperationException("Security violation.");
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Any exception from the presenter calls is caught and its message is shown in lblNote
        /// with the error image instead of propagating.
        /// </summary>
        protected void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                this.lblNote.Text = "";
                string topologyName = txtTopologyName.Text;
                string sisName = txtSisName.Text;
                string sisPort = txtSisPort.Text;
                string sisSSL = radComboBoxSisSSL.SelectedValue;
                string enableMonitors = radComboBoxEnableMonitors.SelectedValue;
                string description = txtDescription.Text;
                // && short-circuits, so an empty name reports MissingRequired and ValidateParams
                // is skipped.
                if (CheckRequiredFields() && ValidateParams())
                {
                    if (TopologyId == -1)
                    {
                        var topology = TopologyPresenter.Add(topologyName, sisName, sisPort, sisSSL, enableMonitors,
                            description, ParentFolderId);
                        int topologyId = topology.Id;
                        // Only a positive id becomes the selected tree node, as "topology:17" for
                        // id 17.
                        if (topologyId > 0)
                        {
                            this.Presenter.GetTopologyPresenter().SetSelectedTopologyNode(string.Concat("topology:", topologyId));
                        }
                        // Registered before the close script, and the close is deferred 10 ms by
                        // setTimeout, so openDesinger gets the new id and name first.
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Guid.NewGuid().ToString(), string.Format(@"openDesinger({0},'{1}');", topology.Id, topology.Name), true);
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Guid.NewGuid().ToString(), @"setTimeout(function(){GetRadWindow().Close();}, 10);", true);
                    }
                    else
                    {                      
                        ITopology topology = TopologyPresenter.Get(TopologyId);
                        // When nothing differs from the stored topology the dialog just closes
                        // without calling the presenter.
                        if (IsUpdateNeeded(topology))
                        {
                            // The comparison and OnSiteScopeServerChanged use the topology read
                            // before UpdateDetails, so the old server value is still what they
                            // see.
                            if (!txtSisName.Text.Equals(topology.SisServer))
                            {
                                TopologyPresenter.OnSiteScopeServerChanged(topology, TopologyParentFolder);
                            }
                            TopologyPresenter.UpdateDetails(TopologyId, topologyName, sisName, sisPort, sisSSL, enableMonitors, description, TopologyParentFolder);
                            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Guid.NewGuid().ToString(), @"GetRadWindow().Close();", true);
                            // Builds for example "reInitDesigner(17);" for TopologyId 17.
                            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Guid.NewGuid().ToString(),string.Format(@"reInitDesigner(" + TopologyId + @");"), true);
                        }
                        else
                        {
                            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Guid.NewGuid().ToString(), @"GetRadWindow().Close();", true);
                        }    
                        
                    }
                }
            }
            catch (Exception ex)
            {
                this.lblNote.Text = String.Format(
                    @"<img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' src='{1}'/> <div style='display: inline-block;' class='fieldValidator'>{0}.</div>",
                    ex.Message, ConstImages.ERROR_MESSAGE);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// True when any of the six form values differs from the stored one by case-sensitive
        /// ordinal comparison. For example, the same name and server but port "8080" against a
        /// stored "8443" gives true. A null stored value makes Equals return false, so it counts as
        /// changed.
        /// </summary>
        private bool IsUpdateNeeded(IXVEVO.PC.Web.Model.Api.ITopology topology)
        {
            return ( !txtTopologyName.Text.Equals(topology.Name) ||
                    !txtSisName.Text.Equals(topology.SisServer) ||
                    !txtSisPort.Text.Equals(topology.SisPort) ||
                    !radComboBoxSisSSL.SelectedValue.Equals(topology.SisSSL) ||
                    !radComboBoxEnableMonitors.SelectedValue.Equals(topology.EnableMonitors) ||
                    !txtDescription.Text.Equals(topology.Description));       
        }
        /// <summary>
        /// Checks name, server, description and port in that order and stops at the first failure,
        /// writing its translated message to lblNote.
        /// </summary>
        private bool ValidateParams()
        {
            if (!IsValidEntityName(txtTopologyName.Text))
            {
                this.lblNote.Text = String.Format(
                    @"<img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' src='{1}'/> <div style='display: inline-block;' class='fieldValidator'>{0}.</div>",
                    Translate(@"InvalidTopologyName"), ConstImages.ERROR_MESSAGE);

                return false;
            }
            if (!IsValidEntityName(txtSisName.Text))
            {
                this.lblNote.Text = String.Format(
                    @"<img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' src='{1}'/> <div style='display: inline-block;' class='fieldValidator'>{0}.</div>",
                    Translate(@"InvalidSiSServerName"), ConstImages.ERROR_MESSAGE);

                return false;
            }
            if (!IsValidEntityName(txtDescription.Text))
            {
                this.lblNote.Text = String.Format(
                    @"<img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' src='{1}'/> <div style='display: inline-block;' class='fieldValidator'>{0}.</div>",
                    Translate(@"InvalidDescription"), ConstImages.ERROR_MESSAGE);

                return false;
            }
            // An empty port skips the check; otherwise it must parse in range, so "443" passes
            // while "0", "70000" and "80a" fail.
            if (!string.IsNullOrEmpty(txtSisPort.Text))
            {
                var bOk = Int32.TryParse(txtSisPort.Text, out int iPort) && (iPort >= MIN_VALID_PORT) && (iPort <= MAX_VALID_PORT);
                if (!bOk)
                {
                    this.lblNote.Text = String.Format(
                        @"<img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' src='{1}'/> <div style='display: inline-block;' class='fieldValidator'>{0}.</div>",
                        Translate(@"InvalidPortValue"), ConstImages.ERROR_MESSAGE);
                }
                return bOk;
            }
            return true;
        }

        /// <summary>
        /// Fails when the string contains any character in the bracketed class, such as backslash,
        /// slash, colon, quotes or the other listed symbols. An empty string has none and is valid,
        /// so "Lab-1" passes and "a/b" fails.
        /// </summary>
        public static bool IsValidEntityName(string strToValidate)
        {
            string badChars = "[\\\\/:\"?'<>|*%^,!{}();=#]";
            return !Regex.IsMatch(strToValidate, badChars);
        }

        /// <summary>
        /// Only the topology name is required; server, port and description may be empty.
        /// </summary>
        private bool CheckRequiredFields()
        {
            if (String.IsNullOrEmpty(txtTopologyName.Text))
            {
                this.lblNote.Text = String.Format(
                    @"<img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' src='{1}'/> <div style='display: inline-block;' class='fieldValidator'>{0}.</div>",
                    Translate(@"MissingRequired"), ConstImages.ERROR_MESSAGE);

                return false;
            }
            return true;
        }
        #endregion

        #region Properties

        protected ITopologyPresenter TopologyPresenter
        {
            get
            {
                return Presenter.GetTopologyPresenter();
            }
        }

        /// <summary>
        /// Parent folder for a new topology, read from the query string, else from the referrer's
        /// query; an absent or non-numeric value falls back to 1.
        /// </summary>
        private int ParentFolderId
        {
            get
            {
                string parentIdStr = null;

                if (Request.QueryString["ParentFolderId"] != null)
                {
                    parentIdStr = Request.QueryString["ParentFolderId"];
                }
                else if (Request.UrlReferrer != null)
                {
                    parentIdStr = System.Web.HttpUtility.ParseQueryString(Request.UrlReferrer.Query)["ParentFolderId"];
                }

                int parentId;
                if (Int32.TryParse(parentIdStr, out parentId))
                {
                    return parentId;
                }

                return 1;
            }
        }

        /// <summary>
        /// Same lookup order as ParentFolderId, but falls back to -1, which the page treats as add
        /// mode.
        /// </summary>
        private int TopologyId
        {
            get
            {
                string _topologyIdStr = null;

                if (Request.QueryString["TopologyId"] != null)
                {
                    _topologyIdStr = Request.QueryString["TopologyId"];
                }
                else if (Request.UrlReferrer != null)
                {
                    _topologyIdStr = System.Web.HttpUtility.ParseQueryString(Request.UrlReferrer.Query)["TopologyId"];
                }

                int topologyId;
                if (Int32.TryParse(_topologyIdStr, out topologyId))
                {
                    return topologyId;
                }

                return -1;
            }
        }

        /// <summary>
        /// Set only on first load in edit mode and read only in the edit branch of btnOK_Click; the
        /// cast expects the ViewState entry to exist.
        /// </summary>
        private int TopologyParentFolder
        {
            get { return (int) ViewState["topologyParentFolder"]; }
            set { ViewState["topologyParentFolder"] = value; }
        }

        #endregion
    }
}
