/*
 * Lets a user choose an action on virtual users (add, add VUDs, init, run from down or from ready,
 * stop, reset) and enter an amount for each group, or for each group and load generator pair. The
 * action is then sent to the online proxy for the current run. The grid's NeedDataSource handler
 * builds a dictionary of OnlineRunVusersGroupData from the runtime's current vuser states, stores
 * it in Session and binds the dictionary's values. The text-changed handlers write edited amounts
 * back into that same dictionary by key, and btnApply_Click reads it to build the operation list.
 * The distribution mode is kept in hidden fields so it lasts across postbacks, and every action
 * reports its result through one shared image and label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using IXVEVO.LT.Logger;
using IXVEVO.LT.Topology;
using IXVEVO.LT.Topology.Model;
using IXVEVO.PC.LTOP.Proxy;
using IXVEVO.PC.Online.Model.Dialogs;
using IXVEVO.PC.BL.Reservations.Exceptions;
using System.Text;
using IXVEVO.PC.TopologyUtility;
using IXVEVO.PC.Web.UI.UserSite.Common.Presentation;
using IXVEVO.PC.Web.UI.UserSite.CustomControlsSite;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using IXVEVO.PC.Online.Model;

namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs
{
    /// <summary>
    /// Page code for the run-vusers dialog; the mode flags, the session dictionary and the
    /// notification controls are its only state between requests.
    /// </summary>
    public class RunVusersDialog : OnlineDialogBase
    {
        /// <summary>
        /// Session key for the dictionary of rows being edited; because Session is per user, every
        /// request in the same session reads and writes this one entry.
        /// </summary>
        private const string SESSION_OBJ_NAME_GROUPS_DATA_SOURCE = "GroupsDS";
        private const string NUM_TEXT_KEY_ATTRIBUTE_NAME = "GroupName";
        /// <summary>
        /// Unique name of the group column; it is also used as the field name in the group-by
        /// expression built for per-LG mode.
        /// </summary>
        private const string GROUP_NAME_COLUMN_UNIQUE_NAME = "GroupName";
        /// <summary>
        /// Unique name of the load generator column, which is shown only in per-LG mode and is
        /// indented in that mode by the item PreRender handler.
        /// </summary>
        private const string LG_NAME_COLUMN_UNIQUE_NAME = "LGName";
        /// <summary>
        /// Written into the hidden mode fields by InitGrid on first load, so the first binding is
        /// by group and by number.
        /// </summary>
        private const bool DEFAULT_DISTRIBUTION_MODE_BY_GROUP = true;
        private const bool DEFAULT_DISTRIBUTION_MODE_BY_PERCENT = false;
        /// <summary>
        /// Left padding for the LG cell in per-LG mode, so rows sit visually under their group
        /// header.
        /// </summary>
        private const string LGColumnLeftPaddingWhenGroupBy = "30px !Important";

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(RunVusersDialog));

        /// <summary>
        /// Background colour given to data rows in per-LG mode by the item PreRender handler.
        /// </summary>
        private System.Drawing.Color RowColorWhenGroupBy = System.Drawing.Color.FromArgb(248, 249, 251);

        protected System.Web.UI.WebControls.Label GosLabel;
        protected System.Web.UI.HtmlControls.HtmlGenericControl notGosDiv;
        protected System.Web.UI.UpdatePanel UpdatePanelScriptActions;
        /// <summary>
        /// Holds "1" or "0" for the percent mode; read and written only through isByPercentage.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hidCurrByPercent;
        /// <summary>
        /// Holds "1" or "0" for the by-group mode; isByGroup reads this on every request, so the
        /// mode survives postbacks.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hidCurrByGroup;
        protected Telerik.Web.UI.RadToolBar runVusersToolBar;
        protected Telerik.Web.UI.RadToolBarButton btnByGroup;
        protected Telerik.Web.UI.RadToolBarButton btnByLGs;
        protected Telerik.Web.UI.RadGrid gridVusersDistribution;
        protected Telerik.Web.UI.RadComboBox _actionsCombo;
        protected System.Web.UI.WebControls.Button btnApply;
        protected System.Web.UI.HtmlControls.HtmlImage notificationImg;
        protected System.Web.UI.WebControls.Label userNotification;
        protected HelpButton btnHelp;
        protected System.Web.UI.WebControls.Button btnClose;
        
        /// <summary>
        /// Registers scripts, styles and skins and hooks the grid's data handler on every request.
        /// Mode defaults and the goal-scheduler check run only on the first load.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            HelpTopic = Resources.ONLINE_RUNVUSERS_DIALOG;
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(Page, "RunVusersDialog.aspx.js", ResolveUrl("~/Online/Dashboard/Dialogs/RunVusersDialog.aspx.js"));
            PageHeaderManager.RegisterStylesheetLink(Page, "RunVusersDialog.css", ResolveUrl("~/Online/Dashboard/Dialogs/RunVusersDialog.css"), true);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, gridVusersDistribution.GetType(), Skins.SKINBASED);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar), Skins.SKINS);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox));

            // Must be attached on every request because event subscriptions are not kept between
            // requests; without it, Rebind and the first binding would have no data to show.
            gridVusersDistribution.NeedDataSource += GridVusersDistributionNeedDataSource;

            if (!IsPostBack)
            {
                // Sets the hidden mode fields before the grid first asks for data, so the first
                // NeedDataSource builds the by-group dictionary.
                InitGrid();

                bool bGOS = false;
                // The proxy is disposed by the using block as soon as the scheduler type is known.
                using (ILTOPOnlineProxy proxy = GetLTOPOnlineProxy())
                {
                    bGOS = proxy.IsGoalScheduler();
                }
                // Only when the run is not goal-scheduled does the actions combo get its items;
                // otherwise a localized notice is shown in GosLabel instead.
                if (bGOS == false)
                {
                    InitActionsCombo();
                    notGosDiv.Attributes["style"] = "display: block";
                }
                else
                {
                    notGosDiv.Attributes["display"] = "none";
                    GosLabel.Visible = true;
                    GosLabel.Text = GetLocalResourceObject("AddVusersGOSFailedNotification").ToString();
                }

            }
            // Runs on postbacks too, so toolbar icons are set on every request.
            SetToolbarImages();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
        }

        /// <summary>
        /// The flag is set before Rebind because Rebind raises NeedDataSource, which reads
        /// isByGroup to choose the dictionary; the rebuilt dictionary drops any amounts typed
        /// earlier.
        /// </summary>
        private void ChangeToByGroupMode()
        {
            isByGroup = true;
            gridVusersDistribution.Rebind();
        }

        /// <summary>
        /// Same as ChangeToByGroupMode with the flag cleared, so NeedDataSource builds one row per
        /// group and load generator pair.
        /// </summary>
        protected void ChangeToByLGsMode()
        {
            isByGroup = false;
            gridVusersDistribution.Rebind();
        }

        /// <summary>
        /// Turns the combo's selected value back into a VusersAction and runs the matching action;
        /// nothing happens when no value is selected.
        /// </summary>
        protected void btnApply_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(_actionsCombo.SelectedValue))
            {
                // The values are enum member names set in InitActionsCombo, so Enum.Parse maps
                // them back; a string that is not a member name would throw here.
                VusersAction operation = (VusersAction)Enum.Parse(typeof(VusersAction), _actionsCombo.SelectedValue);
                switch (operation)
                {
                    case VusersAction.AddToDownState:
                        AddVusers(false);
                        break;
                    case VusersAction.AddVudsToDownState:
                        AddVusers(true);
                        break;
                    case VusersAction.InitVusersFromDown:
                        InitVusersFromDown();
                        break;
                    case VusersAction.RunVusersFromDown:
                        RunVusersFromDown();
                        break;
                    case VusersAction.RunVusersFromReady:
                        RunVusersFromReady();
                        break;
                    case VusersAction.StopVusers:
                        StopVusers();
                        break;
                    case VusersAction.ResetVusers:
                        ResetVusers();
                        break;
                }
            }
        }

        /// <summary>
        /// Rebuilds the grid data from the runtime on every request that asks for it, sets column
        /// layout and toolbar state for the current mode, and stores the new dictionary in Session
        /// before binding its values.
        /// </summary>
        protected void GridVusersDistributionNeedDataSource(object sender, GridNeedDataSourceEventArgs e)
        {
            // Clears any earlier notice or error, because both share the same label and image.
            SetNotificationMessage(null);
            gridVusersDistribution.Columns.FindByUniqueNameSafe(LG_NAME_COLUMN_UNIQUE_NAME).Visible = !isByGroup;
            GridColumn groupColumn = gridVusersDistribution.Columns.FindByUniqueNameSafe(GROUP_NAME_COLUMN_UNIQUE_NAME);
            groupColumn.Resizable = false;
            // In by-group mode the group column is the only name column, so it is widened to 400px
            // with a 10pt font.
            if (isByGroup)
            {
                groupColumn.HeaderStyle.Width = Unit.Pixel(400);
                groupColumn.HeaderStyle.Font.Size = FontUnit.Point(10);
                groupColumn.ItemStyle.Width = Unit.Pixel(400);
                groupColumn.ItemStyle.Font.Size = FontUnit.Point(10);             
            }

            btnByGroup.Checked = isByGroup;
            btnByLGs.Checked = !isByGroup;

            // In per-LG mode the rows are grouped by group name: SelectFields with alias "Group"
            // gives the header text and GroupByFields decides the grouping.
            if (!isByGroup)
            {
                Session[SESSION_OBJ_NAME_GROUPS_DATA_SOURCE] = GetByLGDistributionInfo();
                GridGroupByExpression groupByGroupName = new GridGroupByExpression();
                GridGroupByField groupByField = new GridGroupByField
                {
                    FieldName = GROUP_NAME_COLUMN_UNIQUE_NAME,
                    FieldAlias = "Group"
                };
                groupByGroupName.SelectFields.Add(groupByField);
                groupByField = new GridGroupByField { FieldName = GROUP_NAME_COLUMN_UNIQUE_NAME };
                groupByGroupName.GroupByFields.Add(groupByField);
                gridVusersDistribution.MasterTableView.GroupByExpressions.Add(groupByGroupName);

                // The group name already appears in each group header, so the column itself is
                // shrunk to zero width with a 1pt font.
                groupColumn.HeaderStyle.Width = Unit.Pixel(0);
                groupColumn.HeaderStyle.Font.Size = FontUnit.Point(1);
                groupColumn.ItemStyle.Width = Unit.Pixel(0);
                groupColumn.ItemStyle.Font.Size = FontUnit.Point(1);
            }
            else
            {
                Session[SESSION_OBJ_NAME_GROUPS_DATA_SOURCE] = GetByGroupDistributionInfo();
                // Grouping is removed so by-group rows show as a flat list.
                gridVusersDistribution.MasterTableView.GroupByExpressions.Clear();
            }
            // Binds the dictionary's values as an array; the edit handlers later find these
            // entries again by key in the same session dictionary.
            gridVusersDistribution.DataSource = ((Dictionary<string, OnlineRunVusersGroupData>)Session[SESSION_OBJ_NAME_GROUPS_DATA_SOURCE]).Values.ToArray( );
        }

        /// <summary>
        /// Adds vusers, or VUDs when vuds is true, using the amounts in the session dictionary; the
        /// flag also picks the word in the message.
        /// </summary>
        private void AddVusers(bool vuds)
        {
            int totalAmount;
            // totalAmount is the sum of the positive amounts only; it is 0 when no dictionary is
            // in Session, and in that case the list is null.
            var vuserOperations = ConvertDataSourceToOnlineOperationList(out totalAmount);
            // Stops before any proxy call when nothing positive was entered, so a null or empty
            // list never reaches the proxy.
            if (totalAmount <= 0)
            {
                SetNotificationMessage(GetLocalResourceObject("NotifyVusersZero").ToString());
                return;
            }
            using (ILTOPOnlineProxy proxy = GetLTOPOnlineProxy())
            {
                // When the proxy is null, nothing is sent and no message is shown.
                if (proxy != null)
                {
                    int vusersAdded = 0;
                    try
                    {
                        proxy.AddVusers(RunId, vuserOperations, vuds, out vusersAdded);
                        // A partial add is reported as a failure that quotes the requested total;
                        // for example, asking for 10 with 7 added shows the failure text with 10.
                        if (vusersAdded < totalAmount)
                        {
                            SetErrorMessage(
                                string.Format(
                                    GetLocalResourceObject("AddVusersFailedNotification").ToString(),
                                    totalAmount,
                                    (vuds ? "VUDs" : "Vusers")));
                        }
                        else
                        {
                            SetNotificationMessage(
                                string.Format(
                                    GetLocalResourceObject("AddVusersSuccessNotification").ToString(),
                                    vusersAdded,
                                    (vuds ? "VUDs" : "Vusers")));
                        }
                    }
                    catch (RuntimeOperationFailedException e)
                    {
                        // When the failure carries parsed reasons, each reason goes on its own
                        // line, and that same text becomes both the shown error and the log entry.
                        StringBuilder logMessage = new StringBuilder();

                        if (e.FailParsedReasons != null)
                        {
                            foreach (string failedReason in e.FailParsedReasons)
                            {
                                logMessage.Append(failedReason);
                                logMessage.Append("\n");
                            }
                            SetErrorMessage(logMessage.ToString());
                            _logger.Error(logMessage.ToString());
                        }
                        else
                        {
                            // Without parsed reasons, the full exception is logged, and the user
                            // gets the localized failure text that quotes the requested total.
                            logMessage.Append("Failed to add vusers:\n");
                            logMessage.Append(vuserOperations);
                            logMessage.Append("\n");
                            logMessage.Append(e);
                            _logger.Error(logMessage.ToString());
                            SetErrorMessage(
                                string.Format(
                                    GetLocalResourceObject("AddVusersFailedNotification").ToString(),
                                    totalAmount,
                                    (vuds ? "VUDs" : "Vusers")));
                        }
                    }
                    catch (Exception e)
                    {
                        // Any other exception is logged and shown as the same localized failure
                        // text rather than the exception message.
                        _logger.Error("Failed to add vusers:\n", e);
                        SetErrorMessage(
                                string.Format(
                                    GetLocalResourceObject("AddVusersFailedNotification").ToString(),
                                    totalAmount,
                                    (vuds ? "VUDs" : "Vusers")));
                    }
                }
            }
        }

        /// <summary>
        /// Sends the entered amounts to InitVusers for users in Down state; the message shows the
        /// count that the proxy returns.
        /// </summary>
        private void InitVusersFromDown()
        {
            int totalAmount;
            var vuserOperations = ConvertDataSourceToOnlineOperationList(out totalAmount);
            if (totalAmount <= 0)
            {
                SetNotificationMessage(GetLocalResourceObject("NotifyVusersZero").ToString());
                return;
            }
            using (ILTOPOnlineProxy proxy = GetLTOPOnlineProxy())
            {
                if (proxy != null)
                {
                    try
                    {
                        // A count of zero shows no notice. Exceptions are logged and shown to the
                        // user as an error.
                        long vusersInitialized = proxy.InitVusers(RunId, VuserState.Down, vuserOperations);
                        if (vusersInitialized > 0)
                        {
                            SetNotificationMessage(
                                string.Format(
                                    GetLocalResourceObject("InitVusersSuccessNotification").ToString(),
                                    vusersInitialized));
                        }
                    }
                    catch (Exception e)
                    {
                        StringBuilder logMessage = new StringBuilder();
                        logMessage.Append("Failed to init vusers from down:\n");
                        logMessage.Append(vuserOperations);
                        logMessage.Append("\n");
                        logMessage.Append(e);
                        _logger.Error(logMessage.ToString());
                        // Unlike AddVusers, this shows the exception's own Message to the user.
                        SetErrorMessage(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the entered amounts to RunVusers for users in Down state and reports the count
        /// that the proxy returns.
        /// </summary>
        private void RunVusersFromDown()
        {
            int totalAmount;
            var vuserOperations = ConvertDataSourceToOnlineOperationList(out totalAmount);
            if (totalAmount <= 0)
            {
                SetNotificationMessage(GetLocalResourceObject("NotifyVusersZero").ToString());
                return;
            }
            using (ILTOPOnlineProxy proxy = GetLTOPOnlineProxy())
            {
                if (proxy != null)
                {
                    try
                    {
                        // A count of zero shows no notice. Exceptions are logged and shown to the
                        // user as an error.
                        long vusersPassed = proxy.RunVusers(RunId, VuserState.Down, vuserOperations);
                        if (vusersPassed > 0)
                        {
                            SetNotificationMessage(
                                string.Format(
                                    GetLocalResourceObject("RunVusersSuccessNotification").ToString(),
                                    vusersPassed));
                        }
                    }
                    catch (Exception e)
                    {
                        StringBuilder logMessage = new StringBuilder();
                        logMessage.Append("Failed to run vusers from down:\n");
                        logMessage.Append(vuserOperations);
                        logMessage.Append("\n");
                        logMessage.Append(e);
                        _logger.Error(logMessage.ToString());
                        SetErrorMessage(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Same as RunVusersFromDown but for users in Ready state; a returned count of zero shows
        /// no notice.
        /// </summary>
        private void RunVusersFromReady()
        {
            int totalAmount;
            var vuserOperations = ConvertDataSourceToOnlineOperationList(out totalAmount);
            if (totalAmount <= 0)
            {
                SetNotificationMessage(GetLocalResourceObject("NotifyVusersZero").ToString());
                return;
            }
            using (ILTOPOnlineProxy proxy = GetLTOPOnlineProxy())
            {
                if (proxy != null)
                {
                    try
                    {
                        long vusersPassed = proxy.RunVusers(RunId, VuserState.Ready, vuserOperations);
                        if (vusersPassed > 0)
                        {
                            SetNotificationMessage(
                                string.Format(
                                    GetLocalResourceObject("RunVusersSuccessNotification").ToString(),
                                    vusersPassed));
                        }
                    }
                    catch (Exception e)
                    {
                        StringBuilder logMessage = new StringBuilder();
                        logMessage.Append("Failed to run vusers from ready:\n");
                        logMessage.Append(vuserOperations);
                        logMessage.Append("\n");
                        logMessage.Append(e);
                        _logger.Error(logMessage.ToString());
                        // The raw exception message is shown, and the full exception together with
                        // the operation list goes to the log.
                        SetErrorMessage(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the entered amounts to StopVusers; the returned count is shown only when it is
        /// above zero.
        /// </summary>
        private void StopVusers()
        {
            int totalAmount;
            var vuserOperations = ConvertDataSourceToOnlineOperationList(out totalAmount);
            if (totalAmount <= 0)
            {
                SetNotificationMessage(GetLocalResourceObject("NotifyVusersZero").ToString());
                return;
            }
            using (ILTOPOnlineProxy proxy = GetLTOPOnlineProxy())
            {
                if (proxy != null)
                {
                    try
                    {
                        // Stops users in any state. Failures are logged and shown as an error.
                        long vusersStopped = proxy.StopVusers(RunId, VuserState.Any, vuserOperations);
                        if (vusersStopped > 0)
                        {
                            SetNotificationMessage(
                                string.Format(
                                    GetLocalResourceObject("StopVusersSuccessNotification").ToString(),
                                    vusersStopped));
                        }
                    }
                    catch (Exception e)
                    {
                        StringBuilder logMessage = new StringBuilder();
                        logMessage.Append("Failed to stop vusers:\n");
                        logMessage.Append(vuserOperations);
                        logMessage.Append("\n");
                        logMessage.Append(e);
                        _logger.Error(logMessage.ToString());
                        SetErrorMessage(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the entered amounts to ResetVusers; the returned count is shown only when it is
        /// above zero.
        /// </summary>
        private void ResetVusers()
        {
            int totalAmount;
            var vuserOperations = ConvertDataSourceToOnlineOperationList(out totalAmount);
            if (totalAmount <= 0)
            {
                SetNotificationMessage(GetLocalResourceObject("NotifyVusersZero").ToString());
                return;
            }
            using (ILTOPOnlineProxy proxy = GetLTOPOnlineProxy())
            {
                if (proxy != null)
                {
                    try
                    {
                        // Resets users in any state. Failures are logged and shown as an error.
                        long vusersResetted = proxy.ResetVusers(RunId, VuserState.Any, vuserOperations);
                        if (vusersResetted > 0)
                        {
                            SetNotificationMessage(
                                string.Format(
                                    GetLocalResourceObject("ResetVusersSuccessNotification").ToString(),
                                    vusersResetted));
                        }
                    }
                    catch (Exception e)
                    {
                        StringBuilder logMessage = new StringBuilder();
                        logMessage.Append("Failed to reset vusers:\n");
                        logMessage.Append(vuserOperations);
                        logMessage.Append("\n");
                        logMessage.Append(e);
                        _logger.Error(logMessage.ToString());
                        SetErrorMessage(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Walks the session dictionary and turns each entry with a positive VusersAmount into one
        /// operation. For example, amounts A=5, B=0 and C=3 give two operations and totalAmount 8.
        /// Only VusersAmount is read here, and the result is null when no dictionary is in Session.
        /// </summary>
        private List<OnlineVusersOperationParams> ConvertDataSourceToOnlineOperationList(out int totalAmount)
        {
            Dictionary<string, OnlineRunVusersGroupData> dataSource = (Dictionary<string, OnlineRunVusersGroupData>)Session[SESSION_OBJ_NAME_GROUPS_DATA_SOURCE];
            List<OnlineVusersOperationParams> retList = null;
            totalAmount = 0;
            if (dataSource != null)
            {
                retList = new List<OnlineVusersOperationParams>();
                foreach (OnlineRunVusersGroupData group in dataSource.Values)
                {
                    // Zero and negative amounts are skipped and do not count toward totalAmount.
                    if (group.VusersAmount > 0)
                    {
                        totalAmount += group.VusersAmount;
                        // Entries built in by-group mode have no LGName, so they become group-only
                        // operations; per-LG entries carry both names.
                        if (string.IsNullOrEmpty(group.LGName))
                        {
                            retList.Add(new OnlineVusersOperationParams(group.GroupName, group.VusersAmount));
                        }
                        else
                        {
                            retList.Add(new OnlineVusersOperationParams(group.GroupName, group.LGName, group.VusersAmount));
                        }
                    }
                }
            }
            return retList;
        }

        /// <summary>
        /// Writes an edited amount back into the session dictionary. The key is the GroupName
        /// attribute, with the LGName attribute appended in per-LG mode, so group "G1" on "LG2"
        /// looks up "G1LG2". That lookup only finds an entry when this key equals the entry's
        /// GroupHashKey.
        /// </summary>
        protected void VusersAmountTextBoxTextChanged(object sender, EventArgs e)
        {
            TextBox amountTexBox = sender as TextBox;
            if (amountTexBox != null)
            {
                string dataKey = amountTexBox.Attributes["GroupName"];
                if (!isByGroup)
                {
                    dataKey += amountTexBox.Attributes["LGName"];
                }
                if (!string.IsNullOrEmpty(dataKey))
                {
                    OnlineRunVusersGroupData dataObject = null;
                    ((Dictionary<string, OnlineRunVusersGroupData>)Session[SESSION_OBJ_NAME_GROUPS_DATA_SOURCE]).TryGetValue(dataKey, out dataObject);
                    if (dataObject != null)
                    {
                        short amount = 0;
                        // A failed parse leaves 0, so text that is not a number, or is outside the
                        // short range such as "40000", sets the amount to 0. Negative values are
                        // stored but are skipped later by ConvertDataSourceToOnlineOperationList.
                        short.TryParse(amountTexBox.Text, out amount);
                        dataObject.VusersAmount = amount;
                    }
                }
            }
        }

        /// <summary>
        /// Writes an edited percent back into the session dictionary, using the same key rule as
        /// the amount handler.
        /// </summary>
        protected void VusersPercentTextBoxTextChanged(object sender, EventArgs e)
        {
            TextBox percentTexBox = sender as TextBox;
            if (percentTexBox != null)
            {
                string dataKey = percentTexBox.Attributes["GroupName"];
                if (!isByGroup)
                {
                    dataKey += percentTexBox.Attributes["LGName"];
                }
                if (!string.IsNullOrEmpty(dataKey))
                {
                    OnlineRunVusersGroupData dataObject = null;
                    ((Dictionary<string, OnlineRunVusersGroupData>)Session[SESSION_OBJ_NAME_GROUPS_DATA_SOURCE]).TryGetValue(dataKey, out dataObject);
                    if (dataObject != null)
                    {
                        byte percentage = 0;
                        // Parsed as a byte, so text outside 0 to 255 or not a number stores 0.
                        byte.TryParse(percentTexBox.Text ,out percentage);
                        dataObject.VusersPercent = percentage;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one new entry per group from the runtime's current states, keyed by GroupHashKey.
        /// Entries are created fresh on every call, so earlier edits are not carried over, and a
        /// duplicate key makes Dictionary.Add throw.
        /// </summary>
        private Dictionary<string, OnlineRunVusersGroupData> GetByGroupDistributionInfo()
        {
            OnlineVusersStates vusersState = GetPCRunTimeManagement().GetUpdatedVUsersStates(RunId, -1);
            Dictionary<string, OnlineRunVusersGroupData> ret = new Dictionary<string, OnlineRunVusersGroupData>();
            OnlineRunVusersGroupData newData;
            foreach (var groupVusersState in vusersState.GroupsVusersStates)
            {
                newData = new OnlineRunVusersGroupData(groupVusersState.Name);
                ret.Add(newData.GroupHashKey, newData);
            }
            return ret;
        }

        /// <summary>
        /// Builds one new entry per group and load generator pair, so a group with three load
        /// generators gives three rows; a duplicate key makes Add throw.
        /// </summary>
        private Dictionary<string, OnlineRunVusersGroupData> GetByLGDistributionInfo()
        {
            OnlineVusersStates vusersState = GetPCRunTimeManagement().GetUpdatedVUsersStates(RunId, -1);
            Dictionary<string, OnlineRunVusersGroupData> ret = new Dictionary<string, OnlineRunVusersGroupData>();
            OnlineRunVusersGroupData newData;
            foreach (var groupVusersState in vusersState.GroupsVusersStates)
            {
                foreach (var LGVusersState in groupVusersState.LGsVusersStates)
                {
                    newData = new OnlineRunVusersGroupData(groupVusersState.Name, LGVusersState.Name);
                    ret.Add(newData.GroupHashKey, newData);
                }
            }
            return ret;
        }

        /// <summary>
        /// Each item's value is the enum member name that btnApply_Click parses back, and the items
        /// appear in the combo in the order they are added here.
        /// </summary>
        private void InitActionsCombo()
        {
            _actionsCombo.Items.Add(new RadComboBoxItem(GetLocalResourceObject("AddVusers").ToString(), VusersAction.AddToDownState.ToString()));
            _actionsCombo.Items.Add(new RadComboBoxItem(GetLocalResourceObject("AddVuds").ToString(), VusersAction.AddVudsToDownState.ToString()));
            _actionsCombo.Items.Add(new RadComboBoxItem(GetLocalResourceObject("InitVusers").ToString(), VusersAction.InitVusersFromDown.ToString()));
            _actionsCombo.Items.Add(new RadComboBoxItem(GetLocalResourceObject("RunVusersFromDown").ToString(), VusersAction.RunVusersFromDown.ToString()));
            _actionsCombo.Items.Add(new RadComboBoxItem(GetLocalResourceObject("RunVusersFromReady").ToString(), VusersAction.RunVusersFromReady.ToString()));
            _actionsCombo.Items.Add(new RadComboBoxItem(GetLocalResourceObject("StopVusers").ToString(), VusersAction.StopVusers.ToString()));
            _actionsCombo.Items.Add(new RadComboBoxItem(GetLocalResourceObject("ResetVusers").ToString(), VusersAction.ResetVusers.ToString())); 
        }

        /// <summary>
        /// Stores the default modes in the hidden fields; it is called only on the first load, and
        /// postbacks keep whatever the fields hold.
        /// </summary>
        private void InitGrid()
        {
            isByGroup = DEFAULT_DISTRIBUTION_MODE_BY_GROUP;
            isByPercentage = DEFAULT_DISTRIBUTION_MODE_BY_PERCENT;
        }

        /// <summary>
        /// For each data row, copies the group and LG names into attributes of both text boxes so
        /// the text-changed handlers can rebuild the dictionary key. It also shows the current
        /// values and hooks a client onChange call that receives the box's ClientID. Group header
        /// items are not GridDataItem and are skipped.
        /// </summary>
        protected void gridVusersDistribution_ItemDataBound(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridDataItem)
            {
                GridDataItem item = (GridDataItem)e.Item;
                OnlineRunVusersGroupData dataObject = (OnlineRunVusersGroupData)(e.Item.DataItem);

                TextBox amountTexBox = item.FindControl("VusersAmountDisplayTextBox") as TextBox;
                if (amountTexBox != null)
                {
                    amountTexBox.Attributes.Add("LGName", dataObject.LGName);
                    amountTexBox.Attributes.Add("GroupName", dataObject.GroupName);
                    amountTexBox.Text = dataObject.VusersAmount.ToString();
                    amountTexBox.Attributes.Add("onChange", string.Format("return VusersAmountTextBox_OnChange('{0}');", amountTexBox.ClientID));
                }

                TextBox percentTexBox = item.FindControl("VusersPercentDisplayTextBox") as TextBox;
                if (percentTexBox != null)
                {
                    percentTexBox.Attributes.Add("LGName", dataObject.LGName);
                    percentTexBox.Attributes.Add("GroupName", dataObject.GroupName);
                    percentTexBox.Text = dataObject.VusersPercent.ToString();
                    percentTexBox.Attributes.Add("onChange", string.Format("return VusersPercentTextBox_OnChange('{0}');", percentTexBox.ClientID));
                }
            }
        }

        /// <summary>
        /// Maps the toolbar's CommandName to a mode change; any other command name passes through
        /// with no effect.
        /// </summary>
        protected void RunVusersToolbar_ButtonClick(object sender, RadToolBarEventArgs e)
        {
            if (e.Item != null && e.Item is RadToolBarButton)
            {
                string operationType = (e.Item as RadToolBarButton).CommandName;
                switch (operationType)
                {
                    case "ByGroup":
                        ChangeToByGroupMode();
                        break;
                    case "ByLG":
                        ChangeToByLGsMode();
                        break;
                }
            }
        }

        /// <summary>
        /// Attaches the PreRender styling to each data item as it is created; header and group
        /// items are left out.
        /// </summary>
        protected void gridVusersDistribution_ItemCreated(object sender, GridItemEventArgs e)
        {
            _logger.Entry("gridVusersDistribution_ItemCreated");
            if (e.Item is GridDataItem)
            {
                //override item PreRender for customization.
                e.Item.PreRender += gridVusersDistributionItem_PreRender;
            }
            _logger.Exit("gridVusersDistribution_ItemCreated");
        }

        /// <summary>
        /// In per-LG mode, tints each data row and indents its LG cell so rows read as children of
        /// their group header; in by-group mode rows keep their default look.
        /// </summary>
        private void gridVusersDistributionItem_PreRender(object sender, System.EventArgs e)
        {
            _logger.Entry("grdVirtualHostsItem_PreRender");
            if (!isByGroup)
            {
                // The cast is valid because this handler is attached only to GridDataItem
                // instances in ItemCreated.
                GridDataItem dataItem = (GridDataItem)sender;
                dataItem.BackColor = RowColorWhenGroupBy;
                var lgCell = dataItem[LG_NAME_COLUMN_UNIQUE_NAME];
                if (lgCell != null)
                {
                    lgCell.Style["padding-left"] = LGColumnLeftPaddingWhenGroupBy;
                }
                   
            }
            _logger.Exit("grdVirtualHostsItem_PreRender");
        }

        /// <summary>
        /// Reads true only when the hidden field holds exactly "1"; an empty or other value reads
        /// as false, which means per-LG mode.
        /// </summary>
        private bool isByGroup
        {
            get { return (hidCurrByGroup.Value == "1"); }
            set
            {
                if (value)
                {
                    hidCurrByGroup.Value = "1";
                }
                else
                {
                    hidCurrByGroup.Value = "0";
                }
            }
        }

        /// <summary>
        /// Same "1"/"0" encoding as isByGroup, kept in its own hidden field.
        /// </summary>
        private bool isByPercentage
        {
            get { return (hidCurrByPercent.Value == "1"); }
            set
            {
                if (value)
                {
                    hidCurrByPercent.Value = "1";
                }
                else
                {
                    hidCurrByPercent.Value = "0";
                }
            }
        }

        /// <summary>
        /// Null or empty text hides the icon and clears the label; any other text shows the error
        /// image with red text. It shares the image and label with SetNotificationMessage, so
        /// whichever is called last is what the user sees.
        /// </summary>
        private void SetErrorMessage(string errorMessage) 
        {
            if (string.IsNullOrEmpty(errorMessage))
            {
                notificationImg.Style["display"] = "none";
                userNotification.Text = string.Empty;
            }
            else
            {
                notificationImg.Src = ConstImages.ERROR_IMAGE;
                notificationImg.Style["display"] = "block";
                userNotification.Text = errorMessage;
                userNotification.ForeColor = System.Drawing.Color.Red;
            }
        }

        /// <summary>
        /// Shows the info image with black text, or hides the icon when the text is null or empty;
        /// in that case the label gets the empty value itself.
        /// </summary>
        private void SetNotificationMessage(string notificationMessage)
        {
            if (string.IsNullOrEmpty(notificationMessage))
            {
                notificationImg.Style["display"] = "none";
                userNotification.Text = notificationMessage;
            }
            else
            {
                notificationImg.Src = ConstImages.INFO_IMAGE;
                notificationImg.Style["display"] = "block";
                userNotification.Text = notificationMessage;
                userNotification.ForeColor = System.Drawing.Color.Black;
            }
        }

        /// <summary>
        /// Uses fixed positions in the toolbar's Items, so these indexes must match the item order
        /// in the markup; a toolbar with fewer items would throw here on every request.
        /// </summary>
        private void SetToolbarImages()
        {
            SetImage(runVusersToolBar.Items[1], "~/Images/SVG/Default/default_vuser.svg");
            SetImage(runVusersToolBar.Items[2], "~/Images/SVG/Default/default_hosts.svg");
            SetImage(runVusersToolBar.Items[5], "~/Images/SVG/Default/default_by-number.svg");
            SetImage(runVusersToolBar.Items[6], "~/Images/SVG/Default/default_by-percent.svg");
        }

        /// <summary>
        /// Member names are stored as combo values by ToString and read back by Enum.Parse, so
        /// renaming a member changes both sides together.
        /// </summary>
        private enum VusersAction
        {
            AddToDownState,
            AddVudsToDownState,
            InitVusersFromDown,
            RunVusersFromDown,
            RunVusersFromReady,
            StopVusers,
            ResetVusers
        }
    }
}
