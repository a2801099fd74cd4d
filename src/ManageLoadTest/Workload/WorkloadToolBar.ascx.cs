/*
 * Drives the groups toolbar of the workload view from a toolbar presenter obtained in OnInit from
 * DLTPresenter. On the first load, Page_Load binds the distribution combo, maps each toolbar item
 * that carries an ItemEnumID attribute to its ControlId, and calls UpdateToolbar. UpdateToolbar
 * sets the icons, adjusts the presenter's control states for the edited group and the ShowAssignLG
 * setting, and copies them onto the mapped items. Postback handlers push the number of load
 * generators and the distribution mode back to the presenter and mark the page as changed. Group
 * deletion is only surfaced as the GroupsDeleted event.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Configuration;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL;
using IXVEVO.PC.Common;
using IXVEVO.PC.LT.Command;
using IXVEVO.PC.LT.Design.Model;
using IXVEVO.PC.LT.Design.Model.Workload;
using IXVEVO.PC.LT.Design.Presentation.Design;
using IXVEVO.PC.LT.Design.Presentation.Workload;
using IXVEVO.PC.LT.Design.Presentation.Workload.Api;
using IXVEVO.PC.LT.Design.Presentation.Workload.Impl;
using IXVEVO.PC.LT.Model;
using IXVEVO.PC.LT.Runtime;
using IXVEVO.PC.LTEM;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.LTOM.Model.Enums;
using IXVEVO.PC.PAL.Api;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.RG;
using IXVEVO.PC.RTS;
using IXVEVO.PC.Security.SSO.Api;
using IXVEVO.PC.Trending.Presentation;
using IXVEVO.PC.Web.Model;
using IXVEVO.PC.Web.Presentation;
using IXVEVO.PC.Web.UI.UserSite.General;
using IXVEVO.PC.Web.UI.UserSite.HTMLElementsHelp;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Workload;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Workload.Api;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Workload.Impl;
using IXVEVO.PC.Web.UI.UserSite.Presenters.LoadTemplates;
using IXVEVO.PC.Web.UI.UserSite.SLMLoadTest.Security;
using IXVEVO.PC.Web.UI.UserSite.Trending;
using IXVEVO.PC.Web.Util;
using IXVEVO.PC.Web.UI.UserSite.RunSchedulerApp;
using System.Reflection;
using System.Linq;
using Microsoft.VisualBasic.FileIO;
using IXVEVO.PC.Web.UI.UserSite.Images;
using SearchOption = System.IO.SearchOption;
using Telerik.Web.UI;
using System.Web.UI;
using System.Web.UI.WebControls;


namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Workload
{
    /// <summary>
    /// this control wrapped a telerik RadToolBar (control that contains a collection of TollBar Items) and it's stand between the LT design view -
    /// there are 3 views: RTS, Scheduler, Workload and each of the views contains a ToolBar 
    /// there are two reasons for the telerik RadToolBar to be wrapped:
    /// 1) Dynamically (according to the presenter input) set the toolbar items, properties (enable/visible) 
    /// 2) in order to call the presenter (that presents the toolbar on the server side), the asp.net page must perform PostBack operation
    /// in this control we fire a PostBack operation and then in the OnPostBack the Presenter is called with the requested operation
    /// </summary>
    public class WorkloadToolBar : ManageLoadTestUserControlBase
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(WorkloadToolBar));

        /// <summary>
        /// Name of the item attribute whose value is a ControlId member name; it is used both to
        /// build the map and to find items in UpdateToolbar.
        /// </summary>
        private const string ITEM_ENUM_ID = "ItemEnumID";

        /// <summary>
        /// Because this map is static, one map is shared by every instance of this control in the
        /// application and is replaced whenever a non-postback load rebuilds it. UpdateToolbar
        /// skips any presenter control that is missing from it.
        /// </summary>
        private static Dictionary<ControlId, RadToolBarItem> _controls;

        protected RadToolBar groupsToolbar;
        protected RadToolBarButton SelectScripts;
        protected RadToolBarButton ViewScript;
        protected RadToolBarButton EditScriptParameters;
        protected RadToolBarButton DeleteGroup;
        protected RadToolBarButton EditRuntimeSettings;
        protected RadToolBarButton DuplicateRuntimeSettings;
        protected RadToolBarButton EditCommandLine;
        protected RadToolBarButton SetRelativeDistribution;
        protected RadToolBarButton ViewRendezvous;
        protected RadToolBarButton DuplicateSchedulerSettings;
        protected RadToolBarButton AssignLGS;
        protected RadToolBarButton LGProperties;
        protected RadToolBarButton ConfigHostDemands;
        protected RadToolBarButton AssignMultipleHosts;
        protected RadToolBarButton NetworkVirtualization;
        protected RadToolBarButton ServicesSimulationConfiguration;
        protected RadToolBarButton ProductionDataFromPAL;
        protected RadToolBarButton AnalysisTemplateAttachment;
        protected RadToolBarButton HostDistribution;
        protected RadToolBarButton NumberOfLGs;
        /// <summary>
        /// These hidden fields carry values to the client; Page_Load fills
        /// persistencyDeleteGroupKey and suppressMessage on every load.
        /// </summary>
        protected HiddenField deleteGroupMsg;
        protected HiddenField persistencyDeleteGroupKey;
        protected HiddenField suppressMessage;
        protected Button btnHiddenDelete;

        /// <summary>
        /// Raised both by the DeleteGroup toolbar command and by the hidden delete button; this
        /// control performs no deletion itself and only notifies subscribers.
        /// </summary>
        public event EventHandler<EventArgs> GroupsDeleted;
        private IToolbarPresenter Presenter { get; set; }

        protected override void OnInit(EventArgs e)
        {
            _logger.Entry("OnInit");

            base.OnInit(e);

            // This must run before Page_Load and the postback event handlers, all of which call
            // Presenter; OnInit precedes them in the page life cycle.
            SetPresenter(DLTPresenter);

            _logger.Exit("OnInit");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            _logger.Entry("Page_Load");

            // Read on every load for the current load test ID. The flag is written as "1" or "0"
            // through Convert.ToInt32 of the bool, and the key name is written beside it.
            bool hasToConfirmDeleteGroup = PersistentHelper.GetPresenterSettings(PersistencyKeys.ConfirmWin, LoadTestObject.LT.ID);

            suppressMessage.Value = Convert.ToInt32(hasToConfirmDeleteGroup).ToString();
            persistencyDeleteGroupKey.Value = PersistencyKeys.ConfirmWin.ToString();

            PageHeaderManager.RegisterJavascriptInclude(Page, "WorkloadToolBar.ascx.js", ResolveUrl("~/ManageLoadTest/Workload/WorkloadToolBar.ascx.js"));

            // Defines a global client function that returns the toolbar's client object; the
            // doubled braces are format escapes that produce literal braces.
            string groupToobarGetClientControlsScript = string.Format("function GetGroupsToolbarCntl() {{ return $find(\"{0}\"); }}", groupsToolbar.ClientID);

            // A new Guid key on each load means this block is never treated as a duplicate of an
            // earlier registration.
            ScriptManager.RegisterClientScriptBlock(Page, Page.GetType(), Guid.NewGuid().ToString(), groupToobarGetClientControlsScript, true);

            if (!IsPostBack)
            {
                // The combo is found through the item whose itemenumid attribute is
                // DistributeEqually. Its options show each HostDistributionModes name and use the
                // numeric value as the combo value.
                RadComboBox cmbLGDistribution = (RadComboBox)groupsToolbar.GetToolbarItemControl("itemenumid", "DistributeEqually", "cmbLGDistribution");
                cmbLGDistribution.DataSource = EnumerationHelper.GetEnumDataSource<HostDistributionModes>();
                cmbLGDistribution.DataTextField = "Name";
                cmbLGDistribution.DataValueField = "Value";
                cmbLGDistribution.DataBind();

                Dictionary<ControlId, RadToolBarItem> controlMap = new Dictionary<ControlId, RadToolBarItem>();
                foreach (RadToolBarItem item in groupsToolbar.GetAllItems())
                {
                    string id = item.Attributes[ITEM_ENUM_ID];
                    // Enum.IsDefined with a string is case-sensitive, so an attribute whose case
                    // differs from the member name is skipped, even though Enum.Parse below
                    // ignores case. A ControlId that appears on two items makes Dictionary.Add
                    // throw.
                    if (!string.IsNullOrEmpty(id) && Enum.IsDefined(typeof(ControlId), id))
                    {
                        ControlId controlId = (ControlId)Enum.Parse(typeof(ControlId), id, true);
                        controlMap.Add(controlId, item);
                    }
                }
                _controls = controlMap;
                UpdateToolbar();
            }

            _logger.Exit("Page_Load");
        }

        public void SetPresenter(global::IXVEVO.PC.LT.Design.Presentation.Workload.Impl.Presenter presenter)
        {
            Presenter = presenter.GetToolbarPresenter();
        }

        protected void OnToolbarButtonClick(object sender, RadToolBarEventArgs e)
        {
            RadToolBarButton button = (RadToolBarButton)e.Item;

            string commandName = button.CommandName;

            // Other commands are not handled here; only DeleteGroup notifies subscribers.
            if (commandName == "DeleteGroup")
            {
                EventsHelper.Fire(GroupsDeleted, this, EventArgs.Empty);
            }
        }

        protected void btnHiddenDelete_Click(object sender, EventArgs e)
        {
            // Raises the same notification as the DeleteGroup command, so the toolbar button and
            // this hidden button reach the same GroupsDeleted subscribers.
            EventsHelper.Fire(GroupsDeleted, this, EventArgs.Empty);
        }

        protected void txtLoadGenerators_TextChanged(object sender, EventArgs e)
        {
            short numberOfLGs ;
            // The text box is found through an ID attribute of NumberOfLGs, and its input must fit
            // a short. "12" updates the presenter to 12 and marks the page changed, while "abc" or
            // "40000" (above 32767) is only logged and leaves the presenter unchanged.
            if (short.TryParse(((TextBox)groupsToolbar.GetToolbarItemControl("ID", "NumberOfLGs", "txtLoadGenerators")).Text, out numberOfLGs))
            {
                Presenter.UpdateNumberOfLGs(numberOfLGs);
                UIHelper.UpdateWasMade(this);
            }
            else
            {
                _logger.Error("not a number");
            }
        }

        protected void cmbLGDistribution_SelectedIndexChanged(object sender, RadComboBoxSelectedIndexChangedEventArgs e)
        {
            _logger.Entry("cmbLGDistribution_SelectedIndexChanged");

            int value;
            // e.Value must be the numeric form written by the combo binding. "1" passes if
            // HostDistributionModes defines 1; a member name or an undefined number is logged and
            // ignored.
            if (int.TryParse(e.Value, out value))
            {
                if (Enum.IsDefined(typeof(HostDistributionModes), value))
                {
                    HostDistributionModes distribution = (HostDistributionModes)Enum.Parse(typeof(HostDistributionModes), e.Value);
                    Presenter.UpdateDistributionMode(distribution);
                    UIHelper.UpdateWasMade(this);
                }
                else
                {
                    _logger.Error("Distribution mode enumeration does not has this value:" + e.Value);
                }
            }
            else
            {
                _logger.Error("Failed to parse distribution mode to integer: " + e.Value);
            }
            _logger.Exit("cmbLGDistribution_SelectedIndexChanged");
        }

        #region [ NEW TOOLBAR]

        /// <summary>
        /// These accessors take items by fixed position in groupsToolbar.Items, so reordering or
        /// inserting items in the markup changes which item each one returns. Positions 4, 7, 12,
        /// 13, 15 and 20 have no accessor in this class.
        /// </summary>
        private RadToolBarItem SelectScriptsButton
        {
            get { return groupsToolbar.Items[0]; }
        }

        private RadToolBarItem ViewScriptButton
        {
            get { return groupsToolbar.Items[1]; }
        }

        public RadToolBarItem EditScriptParametersButton
        {
            get { return groupsToolbar.Items[2]; }
        }

        private RadToolBarItem DeleteGroupButton
        {
            get { return groupsToolbar.Items[3]; }
        }

        private RadToolBarItem EditRuntimeSettingsButton
        {
            get { return groupsToolbar.Items[5]; }
        }

        private RadToolBarItem DuplicateRuntimeSettingsButton
        {
            get { return groupsToolbar.Items[6]; }
        }

        private RadToolBarItem EditCommandLineButton
        {
            get { return groupsToolbar.Items[8]; }
        }

        private RadToolBarItem RelativeDistributionButton
        {
            get { return groupsToolbar.Items[9]; }
        }

        private RadToolBarItem ViewRendezvousButton
        {
            get { return groupsToolbar.Items[10]; }
        }

        private RadToolBarItem DuplicateSchedulerSettingsButton
        {
            get { return groupsToolbar.Items[11]; }
        }

        private RadToolBarItem ConfigHostDemandsButton
        {
            get { return groupsToolbar.Items[16]; }
        }

        private RadToolBarItem AssignMultipleHostsButton
        {
            get { return groupsToolbar.Items[17]; }
        }

        private RadToolBarItem TelredorButton
        {
            get { return groupsToolbar.Items[19]; }
        }

        private RadToolBarItem AdvancedDropdown
        {
            get { return groupsToolbar.Items[21]; }
        }

        private RadToolBarItem SetLGPropertiesButton
        {
            get { return groupsToolbar.Items[14]; }
        }

        private RadToolBarItem ServicesSimulationConfigurationButton
        {
            // The next three accessors read from the item at position 21, which must be a
            // RadToolBarDropDown or the cast throws.
            get { return ((RadToolBarDropDown)AdvancedDropdown).Buttons[0]; }
        }

        private RadToolBarItem ProductionDataFromPALButton
        {
            get { return ((RadToolBarDropDown)AdvancedDropdown).Buttons[1]; }
        }

        private RadToolBarItem AnalysisTemplateAttachmentButton
        {
            get { return ((RadToolBarDropDown)AdvancedDropdown).Buttons[2]; }
        }

        /// <summary>
        /// Icons are set first, then the goal-oriented and edited-group rules adjust the
        /// presenter's control states, and finally those states are copied onto the items. The copy
        /// loop runs last, so it overrides anything set above on a mapped item, including
        /// TelredorButton if that button is mapped.
        /// </summary>
        public void UpdateToolbar()
        {
            SetImage(SelectScriptsButton, "~/Images/SVG/Default/default_select-script.svg");
            SetImage(ViewScriptButton, "~/Images/SVG/Default/default_view-script.svg");
            SetImage(EditScriptParametersButton, "~/Images/SVG/Default/default_edit-parameters.svg");
            SetImage(EditRuntimeSettingsButton, "~/Images/SVG/Default/default_runtime-settings.svg");
            SetImage(EditCommandLineButton, "~/Images/SVG/Default/default_command-line.svg");
            SetImage(DeleteGroupButton, ConstImages.Delete);
            SetImage(RelativeDistributionButton, "~/Images/SVG/Default/default_distribute.svg");
            SetImage(ViewRendezvousButton, "~/Images/SVG/Default/default_rendezvous.svg");
            SetImage(DuplicateRuntimeSettingsButton, "~/Images/SVG/Default/default_duplicate-rts.svg");
            SetImage(DuplicateSchedulerSettingsButton, "~/Images/SVG/Default/default_duplicate-scheduler.svg");
            SetImage(ConfigHostDemandsButton, "~/Images/SVG/Default/default_change-status.svg");
            SetImage(AssignMultipleHostsButton, "~/Images/SVG/Default/default_hosts.svg");
            SetImage(TelredorButton, "~/Images/Network Virtualization/NV_icon_16-16.png");
            SetImage(ServicesSimulationConfigurationButton, "~/Images/SVG/Default/default_sev-dialog.svg");
            SetImage(ProductionDataFromPALButton, "~/Images/SVG/Default/default_performance-lifecycle.svg");
            SetImage(AnalysisTemplateAttachmentButton, "~/Images/SVG/Default/default_analysis-template.svg");
            SetImage(SetLGPropertiesButton, "~/Images/SVG/Default/default_change-status.svg");
            SetImage((RadToolBarItem)AssignLGS, "~/Images/SVG/Default/default_Assign_LGs.png");

            if (LoadTestObject.IsGoalOrientedScenario)
            {
                TelredorButton.Enabled = false;
                TelredorButton.ToolTip = "Network Virtualization is disabled while using Goal Oriented Scheduler";
            }

            IDictionary<ControlId, WorkloadControl> controls = Presenter.GetControls();
            GroupRow editedGroup = (Presenter as IGroupsPresenter).GetEditedRow();
            if (editedGroup != null)
            {
                // Because && binds tighter than ||, the null check on the script type applies only
                // to the first clause. A QuickTest script, a ScriptId of -1, or a Script field
                // listed as invalid each disables ViewScript and EditScriptParameters.
                if (editedGroup.ScriptType != null && editedGroup.ScriptType.Equals("QUICKTEST_TEST")
                    || editedGroup.ScriptId == -1
                    || editedGroup.Validity.InvalidFields.Contains(DataField.Script))
                {
                    controls[ControlId.ViewScript].Enable = false;
                    controls[ControlId.EditScriptParameters].Enable = false;                    
                }
                // ProtocolType is compared only when ScriptType is set. JMeter tests and the
                // TruWeb protocol (in any case, via ToUpper) disable script parameters, and TruWeb
                // also disables the command line.
                if (editedGroup.ScriptType != null)
                {
                    if (editedGroup.ScriptType.Equals("JMETER-TEST") || editedGroup.ProtocolType.ToUpper().Equals("TRUWEB"))
                    {
                        controls[ControlId.EditScriptParameters].Enable = false;
                    }

                    if (editedGroup.ProtocolType.ToUpper().Equals("TRUWEB"))
                    {
                        controls[ControlId.EditCommandLine].Enable = false;
                    }
                }
            }

            bool isGOS = false;
            // A missing or unparsable ShowAssignLG setting leaves the flag false. When it parses
            // as true, item 18 is hidden and the switch below swaps which controls are shown.
            bool.TryParse(ConfigurationManager.AppSettings["ShowAssignLG"], out isGOS);
            groupsToolbar.Items[18].Visible = !isGOS;

            foreach (WorkloadControl workloadControl in controls.Values)
            {
                // Presenter controls that have no mapped toolbar item, or whose item cannot be
                // found by ItemEnumID, are skipped and their items are left untouched.
                if (!_controls.ContainsKey(workloadControl.Id)) continue;

                RadToolBarItem item = groupsToolbar.Items.FindItemByAttribute(ITEM_ENUM_ID, workloadControl.Id.ToString());
                if (item == null) continue;

                switch (workloadControl.Id)
                {
                    // When the flag is true, SetLGs, DistributeEqually, AssignLG and
                    // ConfigHostDemands are hidden and AssignSLA and EditGoal are shown; when it
                    // is false, the reverse applies. The new visibility is written onto the
                    // presenter's WorkloadControl and then copied to the item below.
                    case ControlId.SetLGs:
                        workloadControl.Visible = !isGOS;
                        TextBox txtLoadGenerators = (TextBox)item.FindControl("txtLoadGenerators");
                        txtLoadGenerators.Visible = workloadControl.Visible;
                        // The text box shows the presenter's current count each time the toolbar
                        // is updated, replacing any value that was typed.
                        txtLoadGenerators.Text = Presenter.GetNumberOfLGs().ToString();
                        ((Label)item.FindControl("lblLoadGenerators")).Visible = workloadControl.Visible;
                        break;
                    case ControlId.DistributeEqually:
                        RadComboBox cmbLGDistribution = (RadComboBox)item.FindControl("cmbLGDistribution");
                        // The selected value is the numeric form of the enum, which matches the
                        // Value field bound in Page_Load.
                        cmbLGDistribution.SelectedValue = EnumerationHelper.GetEnumNumericValue<HostDistributionModes>(Presenter.GetDistributionMode());
                        workloadControl.Visible = !isGOS;
                        break;
                    case ControlId.AssignSLA:
                        workloadControl.Visible = isGOS;
                        break;
                    case ControlId.EditGoal:
                        workloadControl.Visible = isGOS;
                        break;
                    case ControlId.AssignLG:
                        workloadControl.Visible = !isGOS;
                        break;
                    case ControlId.ConfigHostDemands:
                        workloadControl.Visible = !isGOS;
                        break;

                }
                item.Visible = workloadControl.Visible;
                item.Enabled = workloadControl.Enable;
                item.ToolTip = workloadControl.Tooltip;
                item.Text = workloadControl.Text;
                // The color is passed as its ToString form in a color attribute.
                item.Attributes["color"] = workloadControl.Color.ToString();
            }
            // Gives the PAL button the current load test ID as its command argument; the button is
            // located by its command name rather than by position.
            PALToolBar.CommandArgument = LoadTestObject.LT.ID.ToString();
        }

        private RadToolBarButton PALToolBar
        {
            get { return groupsToolbar.FindButtonByCommandName("ProductionDataFromPAL"); }
        }

        #endregion
    }
}
