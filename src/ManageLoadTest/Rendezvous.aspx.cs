/*
 * Lets a user view and edit the rendezvous policies of a load test, in design mode or at run time
 * when the request value "RunTime" is "1". A RendezvousHelper is kept in Session under a key built
 * from the test ID or run ID, so edits survive postbacks. The grid data, the toolbar actions and
 * the text and combo change handlers all read or change that one helper. Page_Load sets the
 * session key, and on first load it clears the helper. Change handlers then apply edits to the
 * names that ViewState saved at the previous render, and OnPreRender refreshes the edit fields
 * from the current grid selection. Save writes the helper's policy XML onto the load test, and
 * Cancel puts back the XML captured on first load.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.LoadTests.Wrappers.ObjectWrappers;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.UI.UserSite.Images;
using Telerik.Web.UI;
using AjaxControlToolkit;
using Exception = System.Exception;
using Group = IXVEVO.PC.LTOM.Model.Group;


namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class Rendezvous : ManageLoadTestBase
    {
        #region members

        /// <summary>
        /// Timeout shown when nothing is selected or when the selected rendezvous disagree on their
        /// timeout.
        /// </summary>
        private readonly string DEFAULT_TIMEOUT = string.Empty;
        /// <summary>
        /// Virtual-user value shown when nothing is selected or when the selected rendezvous
        /// disagree on it.
        /// </summary>
        private readonly string DEFAULT_NUM_USERS = string.Empty;

        /// <summary>
        /// Marker used by GetCommonRendezvousValues for a field whose values differ across the
        /// selection; it is not numeric, so it never equals an int's ToString.
        /// </summary>
        private readonly string NOT_COMMON = "NotCommon";
        /// <summary>
        /// Policy type selected in the combo when there is no selection or no common type.
        /// </summary>
        private const string DEFAULT_POLICY_TYPE = "0";

        /// <summary>
        /// Grid cell that holds the rendezvous name; RendezvousNames, SetPolicyValue and
        /// SetSelectedRendezvous all read names from this cell, so it must match the grid's column
        /// order.
        /// </summary>
        private const int RENDEZVOUS_NAME_CELL_INDEX = 2;

        #endregion


        #region ctor

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(Rendezvous));
        /// <summary>
        /// Session key for the helper, set in Page_Load; the RendezvousHelper property must not be
        /// read before Page_Load has run.
        /// </summary>
        private string _rendezvousSessionId;
        /// <summary>
        /// Last helper read from Session; the property reloads it on every access.
        /// </summary>
        private RendezvousHelper _rendezvousHelper;
        /// <summary>
        /// Per-request flag; once IsLegalChange finds an illegal percentage it stays false for the
        /// rest of the request, so the alert is shown once and later handlers skip their updates.
        /// </summary>
        bool _isLegalChange = true;
        
        #endregion


        #region Properties


        #region RendezvousNames

        /// <summary>
        /// Names of the rows selected in the grid at the moment of reading, unlike
        /// SelectedRendezvous, which holds the selection from the previous render.
        /// </summary>
        private string[] RendezvousNames
        {
            get
            {
                var names = new string[list.SelectedItems.Count];
                int i = 0;
                foreach (var item in list.SelectedItems)
                {
                    var itemName = ((TableRow)item).Cells[RENDEZVOUS_NAME_CELL_INDEX].Text;
                    names[i] = itemName;
                    i++;
                }
                return names;
            }
        }

        #endregion


        #region RendezvousHelper

        /// <summary>
        /// Builds the helper lazily, from the run-time group data and run ID at run time or from
        /// LoadTestObject otherwise, and caches it in Session so edits persist until a non-postback
        /// load clears it.
        /// </summary>
        private RendezvousHelper RendezvousHelper
        {
            get
            {
                //runtime
                if (Session[_rendezvousSessionId] == null)
                {
                    if (IsRunTime)
                    {
                        int runId = RunTimeLoadTestObject.RunID;
                        Session[_rendezvousSessionId] = new RendezvousHelper(RunTimeLoadTestObject.GroupsRunTimeData.Groups, TypedSession.ExternalSessionID, runId);
                    }
                    else
                    {
                        Session[_rendezvousSessionId] = new RendezvousHelper(LoadTestObject, TypedSession.ExternalSessionID);
                    }

                }
                _rendezvousHelper = Session[_rendezvousSessionId] as RendezvousHelper;
                return _rendezvousHelper;
            }
        }

        #endregion

        #region SelectedRendezvous

        /// <summary>
        /// Rows that were selected when the page was last rendered, saved by SetSelectedRendezvous,
        /// so that change handlers edit the rows the user was looking at. Returns an empty list if
        /// nothing is stored.
        /// </summary>
        private IList<string> SelectedRendezvous
        {
            get
            {
                IList<string> lstSelected = new List<string>();
                if (ViewState["SelectedRendezvous"] != null)
                {
                    lstSelected = ViewState["SelectedRendezvous"] as IList<string>;
                }
                return lstSelected;
            }
        }

        #endregion

        #region IsRunTime

        private bool IsRunTime
        {
            get
            {
                return Request["RunTime"] == "1";
            }
        }

        #endregion

        #region Translation Properties

        /// <summary>
        /// Localized alert text used in client script when Save finds a missing value.
        /// </summary>
        protected string MissingNumericValueAlert
        {
            get
            {
                return Translate("MissingNumericValueAlert");
            }
        }

        /// <summary>
        /// Localized alert text used by IsLegalChange when a percentage exceeds 100.
        /// </summary>
        protected string PercentageExceed100Alert
        {
            get
            {
                return Translate("PercentageExceed100Alert");
            }
        }

        #endregion

        #region IsRendezvousDisabledText

        /// <summary>
        /// Localized status text written into the grid's STATUS column for a disabled rendezvous.
        /// </summary>
        protected object IsRendezvousDisabledText
        {
            get
            {
                return Translate("IsRendezvousDisabledText");
            }
        }
        #endregion

        #region isRendezvousEnabledText

        /// <summary>
        /// Localized status text written into the grid's STATUS column for an enabled rendezvous.
        /// </summary>
        protected object IsRendezvousEnabledText
        {
            get
            {
                return Translate("IsRendezvousEnabledText");
            }
        }
        #endregion

        #endregion


        #region event Handlers

        #region Page_Load

        protected void Page_Load(object sender, EventArgs e)
        {
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox));

            PageHeaderManager.RegisterJavascriptInclude(this, "Rendezvous.aspx.js", ResolveUrl("~/ManageLoadTest/Rendezvous.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogWindowOperations.js", ResolveUrl("~/JS/DialogWindowOperations.js"));

            HelpTopic = Properties.Resources.HELP_TOPIC_RENDEZVOUS; //dynamic help property

            // Handlers are attached on every request because event subscriptions made in code are
            // not kept between requests; ASP.NET raises TextChanged after Page_Load when the
            // posted text differs.
            txtNum.TextChanged += txtNum_TextChanged;
            txtTimeOutSeconds.TextChanged += txtTimeOutSeconds_TextChanged;

            if (!IsRunTime)
            {
                // In design mode the helper is keyed by the load test ID.
                _rendezvousSessionId = string.Format("Rendezvous_{0}", LoadTestObject.LT.ID);
                if (!Page.IsPostBack)
                {
                    // Snapshot of the policy XML taken on first load; btnCancel_Click restores it.
                    ViewState["TempRendezPolicyXML"] = LoadTestObject.LT.RendezPolicyXML;
                }
            }
            else
            {
                // At run time the helper is keyed by the run ID.
                _rendezvousSessionId = string.Format("Rendezvous_{0}", RunTimeLoadTestObject.RunID);
            }
            if (!Page.IsPostBack)
            {
                // Clearing the cached helper on first load makes the next read build it from
                // current data, dropping edits left over from an earlier visit that used the same
                // key.
                Session[_rendezvousSessionId] = null;

                //ddlRendezvousType
                var dataSource = ddlRendezvousType;
                // Fills the type combo from the RendezvousType enum; the Value field is what the
                // handlers parse into PolicyType.
                dataSource.DataSource = EnumerationHelper.GetEnumDataSource<RendezvousType>(GetLocalResourceObject);
                dataSource.DataTextField = "Name";
                dataSource.DataValueField = "Value";
                dataSource.DataBind();

            }
            SetLastFocus();
        }

        #endregion


        /// <summary>
        /// Selects the first row when rows exist but none is selected. This must come before
        /// SetPolicyValue and SetSelectedRendezvous, so that the auto-selected row's values are
        /// shown and it becomes the target of the next postback's edits.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            if (list.MasterTableView.Items.Count > 0 && list.SelectedItems.Count == 0)
            {
                list.MasterTableView.Items[0].Selected = true;
            }
            SetPolicyValue();
            SetControlsState();
            SetSelectedRendezvous();
        }

        protected override IEnumerable<Control> ControlsToDisable
        {
            get { return AllControls; }
        }

        #region txtTimeOutSeconds_TextChanged

        /// <summary>
        /// Ignores empty text and writes the timeout to every rendezvous selected at the last
        /// render. Unlike the other edit handlers, it does not go through IsLegalChange.
        /// Convert.ToInt32 throws on text that is not an int.
        /// </summary>
        private void txtTimeOutSeconds_TextChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtTimeOutSeconds.Text))
            {
                return;
            }
            foreach (string rendezvousName in SelectedRendezvous)
            {
                RendezvousHelper.GetRendezvous(rendezvousName).Timeout = Convert.ToInt32(txtTimeOutSeconds.Text);
            }
        }

        #endregion

        #region txtNum_TextChanged

        /// <summary>
        /// Applies the virtual-user value only when the text is present and IsLegalChange accepts
        /// it.
        /// </summary>
        private void txtNum_TextChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(txtNum.Text) && IsLegalChange())
            {
                foreach (string rendezvousName in SelectedRendezvous)
                {
                    RendezvousHelper.GetRendezvous(rendezvousName).PolicyVusersValue = Convert.ToInt32(txtNum.Text);
                }
            }
        }

        #endregion

        #region OnRendezvousTypeChanged

        /// <summary>
        /// Applies the chosen policy type to every previously selected rendezvous, unless
        /// IsLegalChange rejects the combination.
        /// </summary>
        protected void OnRendezvousTypeChanged(object o, RadComboBoxSelectedIndexChangedEventArgs e)
        {
            if (IsLegalChange())
            {
                foreach (string rendezvousName in SelectedRendezvous)
                {
                    RendezvousHelper.GetRendezvous(rendezvousName).PolicyType = Convert.ToInt32(ddlRendezvousType.SelectedValue);
                }
            }
        }

        #endregion

        #region btnSave_Click

        /// <summary>
        /// Change handlers run before this click handler in the same postback, so the helper
        /// already holds the edits. A missing type or number raises an alert and stops the save. A
        /// legal save writes the XML and tells the client dialog to close with true.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(ddlRendezvousType.Text) || string.IsNullOrEmpty(txtNum.Text))
            {
                // A new Guid key keeps this script block from colliding with other blocks
                // registered in the same request.
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), string.Format("alert('{0}');", MissingNumericValueAlert), true);
                return;
            }
            if (IsLegalChange())
            {
                SaveRendezvousPolicyXML();
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "onClientClose(true); ", true);
            }
        }

        #endregion

        #region btnCancel_Click

        /// <summary>
        /// In design mode this puts back the policy XML captured on first load, discarding saved
        /// changes, and then closes the client dialog with false.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            if (!IsRunTime)
            {
                string lastRendezPolicyXML = null;
                if (ViewState["TempRendezPolicyXML"] != null)
                {
                    lastRendezPolicyXML = ViewState["TempRendezPolicyXML"].ToString();
                }
                // If no snapshot exists in ViewState, the policy XML is set to null.
                LoadTestObject.LT.RendezPolicyXML = lastRendezPolicyXML;
                _logger.Debug(LoadTestObject.LT.RendezPolicyXML);
            }

            ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "onClientClose(false);", true);
        }

        #endregion

        #region rendezvousToolbar_ButtonClick

        /// <summary>
        /// Enable and Disable change the state of the rows selected now and rebind the grid so the
        /// STATUS column updates; Release does not change the listed data, so it does not rebind.
        /// </summary>
        protected void rendezvousToolbar_ButtonClick(object sender, RadToolBarEventArgs e)
        {
            switch (((RadToolBarButton)e.Item).CommandName)
            {
                case "ENABLE":
                    RendezvousHelper.SetRendezvousState(RendezvousNames, true);
                    list.Rebind();
                    break;
                case "DISABLE":
                    RendezvousHelper.SetRendezvousState(RendezvousNames, false);
                    list.Rebind();
                    break;
                case "RELEASE":
                    RendezvousHelper.ReleaseRendezvous(RendezvousNames);
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region list_NeedDataSource

        /// <summary>
        /// The grid calls this whenever it needs data; rows come from the current Session helper.
        /// </summary>
        protected void list_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            _logger.Entry("list_NeedDataSource");
            list.DataSource = GetRendezvousList();
            _logger.Exit("list_NeedDataSource");
        }

        #endregion

        #endregion


        #region Methods

        #region SaveRendezvousPolicyXML

        /// <summary>
        /// Serializes the helper's rendezvous settings and stores them as the load test's policy
        /// XML.
        /// </summary>
        private void SaveRendezvousPolicyXML()
        {
            _logger.Entry("SaveRendezvousPolicyXML");
            LoadTestObject.LT.RendezPolicyXML = RendezvousHelper.GetRendezvousPolicyXML();
            _logger.Debug(LoadTestObject.LT.RendezPolicyXML);
            _logger.Exit("SaveRendezvousPolicyXML");
        }

        #endregion


        #region RedezvousPolicy

        /// <summary>
        /// One selected row shows its own values; several rows show only the values they share; no
        /// selection shows the defaults.
        /// </summary>
        private void SetPolicyValue()
        {
            if (list.SelectedItems.Count == 1)//single select
            {
                string scriptName = ((TableRow)list.SelectedItems[0]).Cells[RENDEZVOUS_NAME_CELL_INDEX].Text;
                var rendezvous = RendezvousHelper.GetRendezvous(scriptName);

                ddlRendezvousType.SelectedValue = rendezvous.PolicyType.ToString();
                txtNum.Text = rendezvous.PolicyVusersValue.ToString();
                txtTimeOutSeconds.Text = rendezvous.Timeout.ToString();
            }

            else if (list.SelectedItems.Count > 1)//multi select
            {
                GetCommonRendezvousValues();
            }
            else
            {
                txtTimeOutSeconds.Text = DEFAULT_TIMEOUT;
                txtNum.Text = DEFAULT_NUM_USERS;
                ddlRendezvousType.SelectedValue = DEFAULT_POLICY_TYPE;
            }
        }

        #endregion

        #region GetRendezvousList

        /// <summary>
        /// Builds a table with one row per rendezvous. SCRIPTS lists each script followed by " ;",
        /// so scripts A and B give "A ;B ;". On an exception, the table is returned with the rows
        /// added before the failure.
        /// </summary>
        private DataTable GetRendezvousList()
        {
            var table = new DataTable();
            table.Columns.Add(new DataColumn("NAME"));
            table.Columns.Add(new DataColumn("STATUS"));
            table.Columns.Add(new DataColumn("SCRIPTS"));

            try
            {
                foreach (var rendezvous in RendezvousHelper.RendezvousGroup)
                {
                    var row = table.NewRow();
                    row["NAME"] = rendezvous.Name;
                    row["STATUS"] = rendezvous.IsEnable ? IsRendezvousEnabledText : IsRendezvousDisabledText;

                    var scriptsNamesStr = new StringBuilder();
                    foreach (var script in rendezvous.ScriptNames)
                    {
                        scriptsNamesStr.Append(script);
                        scriptsNamesStr.Append(" ;");
                    }
                    row["SCRIPTS"] = scriptsNamesStr.ToString();

                    table.Rows.Add(row);
                }
            }
            catch (ScriptMissingContentException exception)
            {
                // When scripts lack content, the rendezvous panel is swapped for an error panel,
                // and the missing scripts are listed when their IDs are known.
                PanelRendezvous.Visible = false;
                PanelScriptError.Visible = true;
                if (exception.ScriptIds != null && exception.ScriptIds.Count > 0)
                {
                    var arrScripts = Array.ConvertAll<int, string>(exception.ScriptIds.ToArray(), Convert.ToString);
                    _logger.Error($"{exception.Message}. Script ids: {String.Join(",", arrScripts)}");

                    MissingScriptsGrid.Visible = true;
                    MissingScriptsGrid.DataSource = LoadTestWrapper.GetVugenScriptsByIds(LoadTestObject.LT.Groups, exception.ScriptIds);
                    MissingScriptsGrid.Rebind();
                    // Subscribed here because the grid's PreRender happens later in the same
                    // request.
                    MissingScriptsGrid.PreRender += OnMissingScriptsGrid_PreRender;
                }
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message);
            }
            return table;
        }

        private void OnMissingScriptsGrid_PreRender(object sender, EventArgs e)
        {
            ((RadGrid)sender).AddEmptyRows(9);
        }
        #endregion

        #region GetCommonRendevezousValues

        //run only on multi select
        private void GetCommonRendezvousValues()
        {
            // Each field starts null, takes the first rendezvous' value, keeps it while later
            // values match, and becomes NOT_COMMON on the first mismatch; after that it is no
            // longer compared. For example, timeouts 30, 30 and 60 give "30", "30" and then
            // NOT_COMMON, so the default is shown.
            string timeout = null;
            string policy = null;
            string type = null;
            // Uses the grid's current selection, not the ViewState list.
            foreach (var item in RendezvousNames)
            {
                var rendezvous = RendezvousHelper.GetRendezvous(item);
                if (timeout != NOT_COMMON)
                {
                    if (timeout == null || timeout == rendezvous.Timeout.ToString())
                        timeout = rendezvous.Timeout.ToString();
                    else if (timeout != rendezvous.Timeout.ToString())
                        timeout = NOT_COMMON;
                }

                if (policy != NOT_COMMON)
                {
                    if (policy == null || policy == rendezvous.PolicyVusersValue.ToString())
                        policy = rendezvous.PolicyVusersValue.ToString();
                    else if (policy != rendezvous.PolicyVusersValue.ToString())
                        policy = NOT_COMMON;
                }

                if (type != NOT_COMMON)
                {
                    if (type == null || type == rendezvous.PolicyType.ToString())
                        type = rendezvous.PolicyType.ToString();
                    else if (type != rendezvous.PolicyType.ToString())
                        type = NOT_COMMON;
                }
            }
            txtTimeOutSeconds.Text = (timeout == NOT_COMMON) ? DEFAULT_TIMEOUT : timeout;
            txtNum.Text = (policy == NOT_COMMON) ? DEFAULT_NUM_USERS : policy;
            ddlRendezvousType.SelectedValue = (type == NOT_COMMON) ? DEFAULT_POLICY_TYPE : type;
        }

        #endregion


        #region SetSelectedRendezvous

        /// <summary>
        /// Saves the names only when a row is selected; with an empty selection the previous list
        /// stays in ViewState. After OnPreRender's auto-select, the selection can be empty only
        /// when the grid has no rows.
        /// </summary>
        private void SetSelectedRendezvous()
        {
            if (list.SelectedItems.Count > 0)
            {
                IList<string> lstSelected = new List<string>();
                foreach (var item in list.SelectedItems)
                {
                    var itemName = ((TableRow)item).Cells[RENDEZVOUS_NAME_CELL_INDEX].Text;
                    lstSelected.Add(itemName);
                }
                ViewState["SelectedRendezvous"] = lstSelected;
            }
        }
        #endregion


        #region SetControlsState

        private void SetControlsState()
        {
            SetImage(toolSelectAll, ConstImages.CheckAllIcon);
            SetImage(toolInvert, ConstImages.InverseCheckIcon);
            SetImage(toolSelectNone, ConstImages.UnCheckAllIcon);

            toolEnable.ImageUrl = "~/Images/Enable_Button.svg";
            toolRelease.ImageUrl = "~/Images/OneVoice/ictb_publish_16.png";
            toolDisable.ImageUrl = "~/Images/Disable_Button.svg";

            toolEnable.DisabledImageUrl = "~/Images/Enable_Button.svg";
            toolRelease.DisabledImageUrl = "~/Images/OneVoice/ictb_publish_16_dis.png";
            toolDisable.DisabledImageUrl = "~/Images/Disable_Button.svg";

            // The four toolbar buttons are enabled only while at least one row is selected.
            toolInvert.Enabled = toolEnable.Enabled = toolRelease.Enabled = toolDisable.Enabled = (list.SelectedItems.Count != 0);

            // At run time the policy fields are read-only, Release is shown, Save is hidden and
            // Cancel becomes Close; the method returns before the input filters are added.
            if (IsRunTime)
            {
                txtNum.Enabled = false;
                txtTimeOutSeconds.Enabled = false;
                ddlRendezvousType.Enabled = false;
                toolRelease.Visible = true;
                toolInvert.Visible = false;
                btnSave.Visible = false;
                btnCancel.Text = Translate("Close");
                return;
            }

            // Filter extenders are created on every render because controls added in code are not
            // recreated on postback; they limit both number fields to digits on the client.
            const FilterTypes numbers = FilterTypes.Numbers;

            var filter01 = new FilteredTextBoxExtender { TargetControlID = "txtNum", FilterType = numbers };
            pnlExtender.Controls.Add(filter01);

            var filter04 = new FilteredTextBoxExtender { TargetControlID = "txtTimeOutSeconds", FilterType = numbers };
            pnlExtender.Controls.Add(filter04);

        }
        #endregion

        #region IsLegalChange

        /// <summary>
        /// A policy counts as a percentage when the combo's displayed text contains "%". With such
        /// a type and txtNum at 150, the alert is registered and false is returned. Because the
        /// flag stays false, later calls in the same postback return false without repeating the
        /// alert.
        /// </summary>
        private bool IsLegalChange()
        {
            if (ddlRendezvousType.Text.Contains("%") && !string.IsNullOrEmpty(txtNum.Text) && Convert.ToInt32(txtNum.Text) > 100)
            {
                if (_isLegalChange)
                {
                    ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), string.Format("alert('{0}');", PercentageExceed100Alert), true);
                }
                _isLegalChange = false;
            }
            return _isLegalChange;
        }
        #endregion

        #endregion
    }
}
