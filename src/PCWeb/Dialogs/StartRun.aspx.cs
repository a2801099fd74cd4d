/*
 * Code-behind for the start-run dialog of a load test. It asks the test set presenter for
 * candidate reservations (timeslots) for the current test and shows them in one of two modes: a
 * new-timeslot availability check, or a paged grid of existing reservations. When Run is pressed
 * it calls StartRun with the chosen reservation, duration, post-run action, VUD amount and
 * optional realized topology. The candidate response is shared between requests through
 * Session["CandidateReservationsResponse"], and the selected reservation id through ViewState.
 * OnInit builds the controls, Page_Load registers scripts and loads settings on the first request,
 * and OnPreRenderComplete fetches reservations on that first request and decides whether Run is
 * enabled. JavaScript queued in _jsCode is emitted in OnPreRender.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using Telerik.Web.UI;
using IXVEVO.PC.Common.Utils;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Runs;
using IXVEVO.PC.BL.AutEnvironment;
using IXVEVO.PC.BL.LoadTests;
using IXVEVO.PC.BL.Projects;
using IXVEVO.PC.RTS.BL;
using System.Linq;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.LT.Model.Execution;
using IXVEVO.PC.BL.Reservations;
using IXVEVO.PC.BL.Server;
using IXVEVO.PC.BL;
using IXVEVO.PC.DataProcessor.Models;
using IXVEVO.PC.Model;
using IXVEVO.PC.LTEM;
using IXVEVO.PC.RTS.Models;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Common.Resources;
using IXVEVO.PC.QC.Common.ReasonsManagement;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;
using IXVEVO.PC.Web.UI.UserSite.UserControls;
using IXVEVO.PC.Web.UI.UserSite.Images;
using System.Data;
using Newtonsoft.Json.Linq;
using IXVEVO.PC.BL.Hosts;
using IXVEVO.PC.LTOM.Model.Enums;
using IXVEVO.PC.QC.Common;
using IReservation = IXVEVO.PC.Web.Model.Api.IReservation;
using IHost = IXVEVO.PC.BL.Hosts.IHost;
using IRun = IXVEVO.PC.BL.Runs.IRun;
using PostRunActionEnforce = IXVEVO.PC.LT.Model.PostRunActionEnforce;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class StartRun : iPCPersistPage
    {
        /// <summary>
        /// Resource keys passed to Translate for the window title, the invalid-test message and the
        /// two start-run error reasons.
        /// </summary>
        private const string START_RUN_WINDOW_TITLE = "RunPageTitle";
        private const string INVALID_TEST_WINDOW_TITLE = "TestValidityError";
        private const string INVALID_TEST_TEXT = "TestIsInvalid";
        /// <summary>
        /// Format for the fix link built in UpdateStartRunReservations: {0} is the load test id,
        /// {1} the JavaScript-encoded test name, and {2}, {3} and {4} are the translated "Click",
        /// "here" and "EditTheTest" texts.
        /// </summary>
        private const string INVALID_TEST_TEXT_FIX = "{2} <a href='#' onclick='openNotValidTest(\"{0}\",\"{1}\");'>{3}</a> {4}";
        private const string ERR_NO_RES_FOUND = "NoTimeslotFound";
        private const string ERR_RES = "FaildToStartRun";
        /// <summary>
        /// Bounds for the run duration in minutes; 28800 minutes is 480 hours. btnCalc_Click only
        /// recalculates inside this range, and UpdateDuration disables Run when less than the
        /// minimum remains.
        /// </summary>
        private const int MIN_DURATION_IN_MINUTES = 30;
        private const int MAX_DURATION_IN_MINUTES = 28800;
        /// <summary>
        /// Column position of the reservation id in a grid row, read as text by
        /// SetReservationIdFromDataItem.
        /// </summary>
        private const int RESERVATIONS_ID_CELL_INDEX = 2;
        /// <summary>
        /// Installation and OS values given to the temporary controller host created in
        /// GetCandidateReservations.
        /// </summary>
        private const string WINDOWS = "Windows";
        private const string WINDOWS_HOST = "Windows  Host";
        /// <summary>
        /// Set by GetReservationsData when the candidate response has no reservations, and read by
        /// HandleReservedTimeslotModeView. A new page object is created for each request, so it
        /// starts false every time.
        /// </summary>
        private bool isEmpty;
        /// <summary>
        /// Backing fields for the query-string properties ProvisionDocker and ShowInstance.
        /// </summary>
        private bool _provisionDocker;
        private bool _showInstance;
        /// <summary>
        /// Filled lazily from the session by CandidateReservations and then reused for the rest of
        /// the request.
        /// </summary>
        private ICandidateReservationsResponse _candidateReservations;
        /// <summary>
        /// Script text collected by AddJavaScriptCode and registered as one block in OnPreRender.
        /// </summary>
        private readonly StringBuilder _jsCode = new StringBuilder();
        private string _loadTestName = string.Empty;
        /// <summary>
        /// -1 means "not resolved yet" for LoadTestID and TestInstanceID; the getters fill these
        /// fields from the query string or the presenter.
        /// </summary>
        private int _loadTestId = -1;
        private int _testInstanceId = -1;
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(StartRun));
        private DataHelper _dataHelper = null;
        private ControlerOptions _controlerOptions;
        /// <summary>
        /// CombTree control created in InitTestFolderTree; ComboTreeControl_SelectedIndexChanged
        /// reads its selected node.
        /// </summary>
        private CombTree EnviromentsTree { get; set; }

        /// <summary>
        /// Name given to the controller Demand in ToActualHost and SetControllerToElasticInTest.
        /// </summary>
        public static string HOST_PURPOSE_CONTROLLER = "Controller";
        /// <summary>
        /// Controller name written back to the load test when the temporary docker controller is
        /// released on cancel.
        /// </summary>
        public static string ELASTIC = "Elastic";

        /// <summary>
        /// Loads the CombTree user control and sets it up to browse AUT environment entities. Tree
        /// nodes are fetched on demand by client script through the page method GetEnviromentsNodes
        /// on StartRun.aspx. This is called from OnInit, so the control and its
        /// SelectedIndexChanged handler exist before postback events are raised.
        /// </summary>
        private void InitTestFolderTree()
        {
            EnviromentsTree = LoadControl("~/ManageLoadTest/Controls/CombTree.ascx") as CombTree;

            if (EnviromentsTree != null)
            {
                EnviromentsTree.FoldersOnly = false;
                EnviromentsTree.ID = "EnviromentsTree";
                EnviromentsTree.TreeWebMethod = "GetEnviromentsNodes";
                EnviromentsTree.TreeWebPath = "StartRun.aspx";
                // Auto postback makes an environment pick reach
                // ComboTreeControl_SelectedIndexChanged on the server, which fills the realized
                // topologies list.
                EnviromentsTree.ComboTreeControl.AutoPostBack = true;
                EnviromentsTree.ComboTreeControl.SelectedIndexChanged += ComboTreeControl_SelectedIndexChanged;
                EnviromentsTree.EntityTreeBL =
                    typeof(IAUTEnviromentTreeBL).AssemblyQualifiedName;
                EnviromentsTree.Entity =
                    typeof(IAUTEnvironment).AssemblyQualifiedName;
                EnviromentsTree.EntityBL = typeof(IAUTEnvironmentBL).AssemblyQualifiedName;
                // Folders cannot be chosen, so a selection is always an environment node rather
                // than a folder.
                EnviromentsTree.AllowFolderSelection = false;
                EnviromentsTree.RootId = 1; //Root 1
                EnviromentsTree.SelectedIndexChangedEnabled = true;
                EnviromentsTree.Width = Unit.Pixel(249);
                EnviromentsTree.ComboZIndex = 1000;
                EnviromentsTree.ShowContextMenu = false;

                placeHolderEnviroments.Controls.Add(EnviromentsTree);
            }

            ((ControlItem)this.EnviromentsTree.TreeView.FindNodeByText("AUT Environments")).Text = Translate("AUTEnvironments");
        }

        /// <summary>
        /// Refills the realized topology combo for the chosen environment configuration. It first
        /// clears the list. Only a node whose parent value parses to 1000000 or more is handled
        /// further; for example, a parent value of "5" returns at once, leaving the list empty and
        /// skipping the panel update and the availability reset below.
        /// </summary>
        private void ComboTreeControl_SelectedIndexChanged(object sender, RadComboBoxSelectedIndexChangedEventArgs e)
        {
            var node = this.EnviromentsTree.SelectedNode();
            if (node != null)
            {
                realizedTopologies.Items.Clear();

                if (node.ParentNode == null || int.Parse(node.ParentNode.Value) < 1000000)
                {
                    return;
                }

                // The configuration id is kept as an attribute on the combo; btnRun_Click and
                // IsValidFromLabPerspective read it back from there.
                realizedTopologies.Attributes.Add("enviromentConfigurationId", node.Value);

                int environmentId = Int32.Parse(node.Value);

                // Asks the realized topologies BL for the topologies of this configuration; both
                // the result and its list may be null.
                var list = BLRegistry.Resolve<IRealizedTopologiesCommandBL>().Get(environmentId);

                if (list != null && list.List != null && list.ListAsDictionary.Count > 0)
                {
                    // The empty item at index 0 stands for "no topology". btnRun_Click only passes
                    // a topology when SelectedIndex is above 0.
                    realizedTopologies.Items.Insert(0, new RadComboBoxItem("", ""));
                    lblRealizedDiv.Visible = true;

                    foreach (var item in list.ListAsDictionary)
                    {
                        // The dictionary value becomes the display text and the key becomes the
                        // item value that is sent as the topology id.
                        realizedTopologies.Items.Add(new RadComboBoxItem(item.Value, item.Key));
                    }
                }
                else
                {
                    lblRealizedDiv.Visible = false;
                }
            }
            else
            {
                lblRealizedDiv.Visible = false;
            }

            // Refreshes the update panel so the changed combo and label are sent back in the
            // partial response.
            UpdatePanelLogin.Update();

            // A different environment can change availability, so the timeslot status is set back
            // to unknown. A "verify availability" line is appended to lbValidity on each change.
            this.lblAvailabilityResults.Text = Translate("UnknownState");
            this.lbValidity.Items.Add(Translate("VerifyAvailavility"));
            this.imgTimeslot.Src = "../../Images/HPX/ictb_unknown_16.png";
        }

        /// <summary>
        /// Static page method that the CombTree client script calls to expand nodes. It hands the
        /// node to EntityTreeControl.GetNodes together with the environment tree BL type name.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static IEnumerable<RadTreeNodeData> GetEnviromentsNodes(RadTreeNodeData node)
        {
            return EntityTreeControl.GetNodes(node, typeof(IAUTEnviromentTreeBL).AssemblyQualifiedName, false);
        }

        /// <summary>
        /// Builds the two timeslot-mode tabs. Index 0 is "new timeslot" and index 1 is "existing
        /// timeslot"; IsNewReservationMode relies on this order. A tab click goes to
        /// ChangeTimeSlotMode.
        /// </summary>
        private void SetTabStrip()
        {
            this.timeSlotMode.CurrTabStrip.TabClick += ChangeTimeSlotMode;

            var tabNewTimeSlot = new RadTab(base.Translate("RadioButtonListItemResource1.Text"));
            // The first tab is preselected only on the first request, so a postback does not force
            // the mode back to new timeslot.
            if(!IsPostBack)
            {
                tabNewTimeSlot.Selected = true;
            }

            var tabExistingTimeSlot = new RadTab(base.Translate("RadioButtonListItemResource2.Text"));

            timeSlotMode.Tabs = new List<RadTab>
            {
                tabNewTimeSlot,
                tabExistingTimeSlot
            }.ToArray();
        }

        /// <summary>
        /// Sets up the environment tree, the reservations grid, the mode tabs and the post-run
        /// action list. This runs before Page_Load so that event handlers are attached in time for
        /// postback events.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            this.InitTestFolderTree();
            GridViewControl.AllowPaging = true;
            GridViewControl.GridLines = GridLines.None;
            GridViewControl.Width = Unit.Percentage(100);
            GridViewControl.HeaderStyle.HorizontalAlign = HorizontalAlign.Left;
            GridViewControl.Skin = "HPX";
            GridViewControl.EnableEmbeddedSkins = false;
            // Three rows per page; ListItemCreated pads a short page with blank rows up to this
            // count.
            GridViewControl.PageSize = 3;


            GridViewControl.ItemCreated += ListItemCreated;
            GridViewControl.SelectedIndexChanged += GridViewControl_SelectedIndexChanged;
            GridViewControl.ItemDataBound += GridViewControl_ItemDataBound;
            GridViewControl.PageIndexChanged += RadGrid1_PageIndexChanged;
            GridViewControl.SortCommand += RadGrid1_SortCommand;
            SetTabStrip();

            // Item positions matter: index 0 is DoNothing, 1 is CollateOnly and 2 is
            // CollateAnalyze. LoadPersonalizationSettings, SavePersonalizationSettings and
            // UpdateAdditionalData all work by index. Each item value is parsed as a
            // PostRunActionEnum name in btnRun_Click.
            ddlPostRunAction.Items.Add(new RadComboBoxItem(Translate("ListItemResource1.Text"), "DoNothing"));
            if (Presenter.GetRunsPresenter().Permissions.IsAllowCollateResults)
            {
                ddlPostRunAction.Items.Add(new RadComboBoxItem(Translate("ListItemResource2.Text"), "CollateOnly"));

                // The analyze item is only added when collating is also allowed, so index 2 exists
                // only when both permissions hold.
                if (Presenter.GetRunsPresenter().Permissions.IsAllowAnalyzeResults)
                    ddlPostRunAction.Items.Add(new RadComboBoxItem(Translate("ListItemResource3.Text"), "CollateAnalyze"));
            }
        }

        /// <summary>
        /// Runs on every request: it updates the toolbar, sets the title, registers skins, client
        /// ids, scripts and styles, and on the first request only it initialises state.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            setToolBarState();

            // LoadTestName may query the presenter the first time it is read.
            Page.Title = string.Format(Translate(START_RUN_WINDOW_TITLE), LoadTestName);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTabStrip), Skins.HPX);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid), Skins.HPX);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox), Skins.HPX);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTreeView), Skins.HPX);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadInputControl), Skins.HPX);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadWindow));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar), Skins.Default);
            // Publishes control client ids as global JavaScript variables for the included dialog
            // scripts. A fresh Guid key keeps each registration distinct, so none of them replaces
            // another.
            ScriptManager.RegisterClientScriptBlock(Page, typeof(Page), Guid.NewGuid().ToString(), "var radNumericVudsClientId = '" + radNumericVuds.ClientID + "';", true);
            ScriptManager.RegisterClientScriptBlock(Page, typeof(Page), Guid.NewGuid().ToString(), "var hdnVudsAmountClientId = '" + hdnVudsAmount.ClientID + "';", true);
            ScriptManager.RegisterClientScriptBlock(Page, typeof(Page), Guid.NewGuid().ToString(), "var btnRunClientId = '" + btnRun.ClientID + "';", true);
            ScriptManager.RegisterClientScriptBlock(Page, typeof(Page), Guid.NewGuid().ToString(), "var lblAvailabilityResultsId = '" + lblAvailabilityResults.ClientID + "';", true);
            ScriptManager.RegisterClientScriptBlock(Page, typeof(Page), Guid.NewGuid().ToString(), "var imgTimeslotId = '" + imgTimeslot.ClientID + "';", true);
            PageHeaderManager.RegisterJavascriptInclude(this, "EntityTreeControl.js", ResolveUrl("~/ManageLoadTest/Controls/EntityTreeControl.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "CombTree.ascx.js", ResolveUrl("~/ManageLoadTest/Controls/CombTree.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "StartRun.aspx.js", ResolveUrl("~/PCWeb/Dialogs/StartRun.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "WindowOperations.js", ResolveUrl("~/JS/WindowOperations.js"));
            PageHeaderManager.RegisterStylesheetLink(this, "styles.css", ResolveUrl("~/PCWeb/styles.css"), true);
            PageHeaderManager.RegisterStylesheetLink(this, "StartRun.aspx.css", ResolveUrl("~/PCWeb/Dialogs/StartRun.aspx.css"), true);

            if (!IsPostBack)
            {
                // A ViewState value of 0 means "no reservation chosen yet".
                // HandleReservedTimeslotModeView then selects the first grid row in that case.
                ReservationsID = 0;
                this.LoadPersonalizationSettings();

                //
                //  When we restart the test select the right test
                //
                SetSelectedTestForRestart();

                this.lnkNumericVuds.Text = "0";

                // Clears any candidate response left in the session by an earlier dialog, so
                // nothing stale is read before UpdateStartRunReservations stores a new one.
                Session["CandidateReservationsResponse"] = null;

                IsRunButtonClicked.Value = "0";

                infoIcon.ToolTip = Translate("SET_BY_YOUR_ADMIN");
            }

            btnCalc.OnClientClick = "handlerEnable(true)";
        }

        /// <summary>
        /// Runs after OnPreRender. On the first request it loads the candidate reservations. Then,
        /// on every request, it decides whether Run is enabled.
        /// </summary>
        protected override void OnPreRenderComplete(EventArgs e)
        {
            base.OnPreRenderComplete(e);

            if (!IsPostBack)
            {
                UpdateStartRunReservations();
            }

            // New mode needs the current reservation id to be -1 and the resources to be free;
            // existing mode needs a positive id. IsResoucesFree is not persisted, so it is only
            // true when UpdateStartRunReservations ran in this request and found no reasons. For
            // example, existing mode with reservation 42 selected enables Run, while new mode with
            // id 0 does not.
            btnRun.Enabled =
                (IsNewReservationMode && ReservationsID == -1 && IsResoucesFree) ||
                (!IsNewReservationMode && ReservationsID > 0);

            // The VUD link is enabled again on every render and then disabled with a plain style
            // in existing-timeslot mode.
            lnkNumericVuds.Enabled = true;

            if (!IsNewReservationMode)
            {
                setDisabledLinkStyle(lnkNumericVuds);

                lnkNumericVuds.ToolTip = Translate("VUDsNoChangeMode");
            }

            // The run permission check comes last, so it overrides every earlier decision to
            // enable Run.
            if (btnRun.Enabled && !Presenter.GetTestSetPresenter().Permissions.IsAllowRunTest)
            {
                btnRun.Enabled = false;
                btnRun.ToolTip = Resources.NotAuthorizedToPerform;
            }
        }

        /// <summary>
        /// Disables a link button and removes its underline.
        /// </summary>
        private void setDisabledLinkStyle(LinkButton linkButton)
        {
            linkButton.Enabled = false;
            linkButton.Style.Add("text-decoration", "none");
        }

        /// <summary>
        /// Sets the default duration to 0 h 30 min and chooses the post-run action from the
        /// controller options, honouring any enforcement the options impose.
        /// </summary>
        private void LoadPersonalizationSettings()
        {
            rntHours.Value = 0;
            rntMins.Value = MIN_DURATION_IN_MINUTES;

            // Makes sure General:PostRunAction exists, so the lookup on the next line finds a
            // value.
            this.ValidateControlerOptions();

            // Turns the stored text into an enum name by lower-casing it, title-casing it and
            // removing spaces; for example "No Enforcement" becomes "NoEnforcement". Enum.Parse
            // throws when the result is not a member name.
            PostRunActionEnforce prae = (PostRunActionEnforce)Enum.Parse(typeof(PostRunActionEnforce), System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(ControlerOptions.Data["General"]["General:PostRunAction"].ToLower()).Replace(" ", ""));
            // Defaults for enforced modes: the info icon is shown, the list is locked and the
            // first item is selected. Each case below overrides part of this.
            infoIcon.Visible = true;
            ddlPostRunAction.Enabled = false;
            ddlPostRunAction.SelectedIndex = 0;
            switch (prae)
            {
                case PostRunActionEnforce.NoEnforcement:
                    infoIcon.Visible = false;
                    ddlPostRunAction.Enabled = true;
                    // Only without enforcement is the user's saved PostRunAction applied.
                    // "CollateAndAnalyze" maps to index 2 and any other saved value except
                    // "DoNothing" maps to 1.
                    if (PostRunAction == "DoNothing")
                    {
                        ddlPostRunAction.SelectedIndex = 0;
                    }
                    else
                    {
                        int postRunActionValue = PostRunAction == "CollateAndAnalyze" ? 2 : 1;
                        if (postRunActionValue < ddlPostRunAction.Items.Count)
                        {
                            ddlPostRunAction.SelectedIndex = postRunActionValue;
                        }
                        else if (ddlPostRunAction.SelectedIndex < 0)
                        {
                            ddlPostRunAction.SelectedIndex = 0;
                        }
                    }
                    break;
                case PostRunActionEnforce.CollateOnly:
                    // When the permission is missing, the enforced item does not exist in the list
                    // and index 0 set above remains.
                    if (Presenter.GetRunsPresenter().Permissions.IsAllowCollateResults)
                    {
                        ddlPostRunAction.SelectedIndex = 1;
                    }

                    break;
                case PostRunActionEnforce.CollateAndAnalyze:
                    if (Presenter.GetRunsPresenter().Permissions.IsAllowAnalyzeResults)
                    {
                        ddlPostRunAction.SelectedIndex = 2;
                    }

                    break;
                // Compare enforcement selects the same analyze item, index 2, because the list has
                // no compare entry.
                case PostRunActionEnforce.CollateAndAnlyzeAndCompare:
                    if (Presenter.GetRunsPresenter().Permissions.IsAllowAnalyzeResults)
                    {
                        ddlPostRunAction.SelectedIndex = 2;
                    }

                    break;
                default:
                    // default is do nothing.
                    ddlPostRunAction.SelectedIndex = 0;
                    break;
            }
        }

        /// <summary>
        /// Adds a General section or a General:PostRunAction key with the value "No Enforcement"
        /// when either is missing, and saves the options. LoadPersonalizationSettings can then
        /// parse the value.
        /// </summary>
        private void ValidateControlerOptions()
        {
            if (!ControlerOptions.Data.ContainsKey("General"))
            {
                var generalDict = new Dictionary<string, string>();
                generalDict.Add("General:PostRunAction", "No Enforcement");
               
                ControlerOptions.Data.Add("General", generalDict);

                ControlerOptions.SaveData();
                return;
            }

            if (!ControlerOptions.Data["General"].ContainsKey("General:PostRunAction"))
            {
                ControlerOptions.Data["General"].Add("General:PostRunAction", "No Enforcement");
                ControlerOptions.SaveData();
            }
        }

        /// <summary>
        /// Stores the chosen duration as "hours:minutes", for example "1:30", and the post-run
        /// action as a string. Index 1 is saved as "Collate", which LoadPersonalizationSettings
        /// later maps back to index 1 through its fallback.
        /// </summary>
        private void SavePersonalizationSettings()
        {
            RunDuration = string.Format("{0}:{1}", rntHours.Value,
                rntMins.Value);

            if (ddlPostRunAction.SelectedIndex == 0)
            {
                PostRunAction = "DoNothing";
            }
            else
            {
                PostRunAction = (ddlPostRunAction.SelectedIndex == 1) ?
                    "Collate" : "CollateAndAnalyze";
            }
        }

        /// <summary>
        /// When a positive runId is in the query string, finds that run through the run cache and
        /// the run BL. It then selects the run's test set and test instance in the presenter and
        /// makes TestInstanceID use that instance instead of the URL value.
        /// </summary>
        private void SetSelectedTestForRestart()
        {
            _logger.Entry("SetSelectedTestForRestart");

            if (PCRunID > 0)
            {
                _logger.Debug(string.Format("Get Data for PCRunID : {0}", PCRunID));
                RunContext runContext = RunCacheManager.Instance.GetRunContext(PCRunID);
                // A missing run context is only logged, so the dialog goes on with the test
                // instance from the URL.
                if (runContext != null)
                {
                    int qcRunID = runContext.QcRunId;
                    _logger.Debug(string.Format("Get Data for QCRunID : {0}", qcRunID));

                    IRun run = BLRegistry.Resolve<IRunBL>().Get(qcRunID);
                    if (run != null)
                    {
                        // Uses .Value on the nullable TestSetId and TestInstanceId, which throws
                        // InvalidOperationException if either is null.
                        TestSetPresenter.SetSelectedTestSet(run.TestSetId.Value);

                        //
                        //  select only the test from the controller
                        //
                        TestSetPresenter.SetSelectedTestInstance(run.TestInstanceId.Value);
                        TestInstanceID = run.TestInstanceId.Value;
                    }
                }
                else
                {
                    _logger.Error(string.Format("unable to find data for pcrun with ID : {0}", PCRunID));
                }
            }
            _logger.Exit("SetSelectedTestForRestart");
        }

        /// <summary>
        /// Emits the queued script as a single block. Code queued after this point, such as during
        /// OnPreRenderComplete, is not sent in this response.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            if (_jsCode.Length > 0)
            {
               ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), _jsCode.ToString(), true);
            }

            if (!IsPostBack)
            {
                // On the first request the first grid row is selected and then deselected again
                // when no positive reservation id is held.
                if (GridViewControl.MasterTableView.Items.Count > 0)
                {
                    GridViewControl.MasterTableView.Items[0].Selected = true;
                }

                if (ReservationsID < 1 && GridViewControl.MasterTableView.Items.Count > 0)
                {
                    GridViewControl.MasterTableView.Items[0].Selected = false;
                }

                // The existing-reservations panel is shown only in existing-timeslot mode.
                reservations.Visible = !IsNewReservationMode;
            }

            lblTimeslotProperties.InnerHtml = IsNewReservationMode ? Translate("NewTimeslotProperties") : Translate("SelectedTimeslotDetails");
        }

        /// <summary>
        /// Recalculates availability only for a duration inside the allowed range. For example, 0 h
        /// 20 min gives 20 minutes and nothing is recalculated.
        /// </summary>
        protected void btnCalc_Click(object sender, EventArgs e)
        {
            if (DurationInMinutes >= MIN_DURATION_IN_MINUTES && DurationInMinutes <= MAX_DURATION_IN_MINUTES)
            {
                UpdateStartRunReservations();
            }
        }

        /// <summary>
        /// Saves the settings, collects the run options, refreshes the candidate reservations and
        /// then either starts the run or disables Run.
        /// </summary>
        protected void btnRun_Click(object sender, EventArgs e)
        {
            SavePersonalizationSettings();

            // Needs the selected item's value (DoNothing, CollateOnly or CollateAnalyze) to be a
            // PostRunActionEnum member name.
            PostRunActionEnum postRunActionEnum = (PostRunActionEnum)Enum.Parse(typeof(PostRunActionEnum), ddlPostRunAction.SelectedValue);
            string topologyId = null;
            string topologyName = null;
            int? autEnvConfId = null;

            // Index 0 is the empty "no topology" item, so a topology name and id are passed only
            // for a real choice.
            if (realizedTopologies.SelectedIndex > 0)
            {
                topologyName = realizedTopologies.SelectedItem.Text;
                topologyId = realizedTopologies.SelectedItem.Value;
            }

            if (realizedTopologies.Attributes["enviromentConfigurationId"] != null)
            {
                autEnvConfId = int.Parse(realizedTopologies.Attributes["enviromentConfigurationId"]);
            }

            // Refreshing here stores a new candidate response in the session and, in new mode,
            // sets ReservationsID again. The check below reads that new response.
            UpdateStartRunReservations();

            // A run starts when the fresh response carries no resource or license reasons, or when
            // an existing reservation with a positive id is chosen.
            if (!IsContainsReasons(CandidateReservations.ReservationReasons) || (!IsNewReservationMode && ReservationsID > 0))
            {
                IStartRunResponse startRunResponse;

                // A non-zero runId marks a restart, so the overload without test instance and load
                // test ids is used.
                if (PCRunID != 0)
                {
                    startRunResponse = TestSetPresenter.StartRun(ReservationsID, DurationInMinutes, postRunActionEnum, IsUseVUDs, VUDsAmount, topologyName, topologyId, autEnvConfId);
                }
                else
                {
                    startRunResponse = TestSetPresenter.StartRun(TestInstanceID, LoadTestID, ReservationsID, DurationInMinutes, postRunActionEnum, IsUseVUDs, VUDsAmount, topologyName, topologyId, autEnvConfId);
                }

                IsValidFromLabPerspective(startRunResponse);
            }
            else
            {
                // Reasons were found, so Run stays disabled; IsResoucesFree is also cleared for
                // the check in OnPreRenderComplete.
                btnRun.Enabled = false;
                IsResoucesFree = false;
            }
        }

        /// <summary>
        /// When opened for docker provisioning, the temporary controller host is released before
        /// the client is told to close the dialog.
        /// </summary>
        protected void btnCancel_OnClick(object sender, EventArgs e)
        {
            if (ProvisionDocker)
            {
                SetControllerToElasticInTest();
            }

            ScriptManager.RegisterClientScriptBlock(Page, typeof(Page), Guid.NewGuid().ToString(), "onStartRunClose();", true);
        }

        /// <summary>
        /// Finds the controller host of the load test by name, which is the temporary host set in
        /// GetCandidateReservations. It marks the host unallocated, updates it and deletes it, then
        /// gives the test an elastic docker controller with an AnyDynamicHost demand and saves the
        /// test.
        /// </summary>
        private void SetControllerToElasticInTest()
        {
            var loadTestBL = BLRegistry.Resolve<ILoadTestBL>();
            var loadTest = loadTestBL.Get(LoadTestID);


            var hostBL = BLRegistry.Resolve<IHostBL>();
            // Expects GetByNames to return at least one host; indexing an empty list throws.
            IHost elasticActualHost = hostBL.GetByNames(new List<string> { loadTest.Controller.Name })[0];
            elasticActualHost.RunTimeState = HostRunTimeState.Unallocated;
            hostBL.Update(elasticActualHost.ID, elasticActualHost);
            hostBL.Delete(elasticActualHost.ID);

            loadTest.Controller = new DockerHost
            {
                Purposes = new HostPurposes(new List<string> { "Controller" }),
                Name = ELASTIC,
                ID = 0,
                Demand = new Demand
                {
                    ID = 1,
                    Name = HOST_PURPOSE_CONTROLLER,
                    Purposes = new HostPurposes(new List<string> { "Controller" }),
                    AllocationType = HostAllocationType.AnyDynamicHost,
                    Context = ""
                }
            };

            loadTestBL.Update(loadTest);
        }

        /// <summary>
        /// Handles the start result by its SuccessStatus code. 1 closes the dialog and opens the
        /// run. 0 and 2 open the error summary window. 3 shows an environment configuration error
        /// inline. Any other code changes nothing.
        /// </summary>
        private void IsValidFromLabPerspective(IStartRunResponse startRunResponse)
        {
            _logger.Debug("startRunResponse.SuccessStatus: " + startRunResponse.SuccessStatus);
            if (startRunResponse.SuccessStatus == 1)
            {
                // Takes the run id from the response Info query text. For example, Info
                // "...?qcRunID=57&a=1" with test "Load1" gives run id "57" and run name
                // "Load1_57".
                string runId = GetParamFromUrl(startRunResponse.Info, "qcRunID");
                string runName = LoadTestName + "_" + runId;
                string runTestID = LoadTestID.ToString();

                AddJavaScriptCode(string.Format("onStartRunClose({{startRunResponseInfo:'{0}&FromPc=true',tabName:'{1}',testId:'{2}',runId:'{3}', context:'online'}});", startRunResponse.Info, HttpUtility.JavaScriptStringEncode(runName), runTestID, HttpUtility.JavaScriptStringEncode(runId)));
            }
            else if (startRunResponse.SuccessStatus == 2 || startRunResponse.SuccessStatus == 0)
            {
                var dtList = CreateErrorTableSchema();

                DataRow dr = dtList.NewRow();
                dr["Level"] = Translate("Error");
                // Status 0 is reported as a failed start and status 2 as no timeslot found.
                dr["Reason"] = (startRunResponse.SuccessStatus == 0) ? Translate(ERR_RES) : Translate(ERR_NO_RES_FOUND);
                dtList.Rows.Add(dr);
                ShowErrorSummaryReasons(dtList, true);
            }
            else if (startRunResponse.SuccessStatus == 3)
            {
                lblAvailabilityResults.Text = base.Translate("cannotReserved");
                // Shows the configuration id stored on the topology combo; int.Parse throws if
                // that attribute is absent.
                lbValidity.Items.Add(Translate("AUTEnvConfigurationError", int.Parse(realizedTopologies.Attributes["enviromentConfigurationId"])));
                imgTimeslot.Src = ConstImages.TimeslotIconAbort;
            }
        }

        /// <summary>
        /// Shows the test instance toolbar only when ShowInstance is set. The button text is the
        /// test set path joined with " \ ", then the test name and the instance id; for example
        /// "Root\A" gives "Root \ A \ Test(12)". The command argument is "loadTestId:instanceId",
        /// and the button is enabled by the create-test-instance permission.
        /// </summary>
        private void setToolBarState()
        {
            if (ShowInstance)
            {
                var instanceResponse = Presenter.GetTestSetPresenter().GetTestInstance(TestInstanceID);
                var testName = Presenter.GetTestPlanPresenter().GetTestNameById(instanceResponse.TestId);

                var parents = Presenter.GetTestSetPresenter().GetTestSetsTreeFullPath(instanceResponse.TestSetId).Split('\\');
                var parent = string.Empty;
                for (var i = 0; i < parents.Length; i++)
                {
                    if (i < parents.Length - 1)
                    {
                        parent += (parents[i] + " \\ ");
                    }
                    else
                        parent += parents[i];
                }


                TestInstanceToolBar.Visible = true;
                AssignTestToolBar.CommandArgument = string.Format("{0}:{1}", LoadTestID, TestInstanceID);
                AssignTestToolBar.Text = string.Format("{0} \\ {1}({2})", parent, testName, TestInstanceID);

                base.SetToolBarButtonState(AssignTestToolBar, true, Presenter.GetTestSetPresenter().Permissions.IsAllowCreateTestInstance, "~/Images/SVG/Default/default_apply-test.svg");
            }
            else
                this.TestInstanceToolBar.Visible = false;

        }

        /// <summary>
        /// The first toolbar item is the assign-test button that setToolBarState fills in.
        /// </summary>
        private RadToolBarButton AssignTestToolBar
        {
            get { return (RadToolBarButton)TestInstanceToolBar.Items[0]; }
        }

        /// <summary>
        /// Builds an empty table with string columns Level and Reason and translated captions.
        /// IsValidFromLabPerspective fills it and ShowErrorSummaryReasons passes it on through the
        /// session.
        /// </summary>
        private DataTable CreateErrorTableSchema()
        {
            _logger.Entry("CreateTableSchema");
            DataTable dtlist = new DataTable();
            DataColumn level;
            DataColumn reason;

            string columnTitle = Translate("Level");
            level = new DataColumn { Caption = columnTitle, ColumnName = "Level", DataType = typeof(string) };
            dtlist.Columns.Add(level);

            columnTitle = Translate("Reason");
            reason = new DataColumn { Caption = columnTitle, ColumnName = "Reason", DataType = typeof(string) };
            dtlist.Columns.Add(reason);

            _logger.Exit("CreateTableSchema");

            return dtlist;
        }

        /// <summary>
        /// Appends the message of each resource or license summary reason to the validity list;
        /// nothing is added when the parser returns null.
        /// </summary>
        private void AddErrorReasons(string xmlReasons)
        {
            var cns = GetReasons(xmlReasons);
            if (cns != null)
            {
                foreach (SummaryReason sr in cns)
                {
                    lbValidity.Items.Add(sr.MainMessage.GetMessageFromSummaryReason(sr));
                }
            }
        }

        /// <summary>
        /// Stores the table under Session["ErrorSummaryReasons"] and, when asked, queues script
        /// that opens the error summary dialog at 500 by 300. The table must be in the session
        /// before that dialog loads.
        /// </summary>
        private void ShowErrorSummaryReasons(DataTable dtlist, bool openWindow)
        {
            this.Session["ErrorSummaryReasons"] = dtlist;
            if (openWindow)
            {
                AddJavaScriptCode(string.Format("openRadWindow('{0}','ErrorSummaryReasons', 500, 300, true);", "/loadtest/PCWeb/Dialogs/ErrorSummaryReasons.aspx"));
            }
        }

        /// <summary>
        /// Parses the reasons XML with ReasonDataManager and returns only the resource and license
        /// summary reasons. IsContainsReasons and AddErrorReasons each call it, so the same XML can
        /// be parsed twice in one request.
        /// </summary>
        private static ICollection<SummaryReason> GetReasons(string xmlReasons)
        {
            ReasonDataManager rdm = new ReasonDataManager();
            rdm.LoadReasonsFromXML(xmlReasons);
            _logger.Debug("xmlResponse: " + xmlReasons);
            return rdm.GetAllResourceAndLicenseSummaryReasons();
        }

        /// <summary>
        /// Asks the presenter for the test set presenter on each access.
        /// </summary>
        public ITestSetPresenter TestSetPresenter
        {
            get { return Presenter.GetTestSetPresenter(); }
        }

        /// <summary>
        /// Looked up by id the first time it is needed. It stays empty, and is tried again on each
        /// read, while LoadTestID is 0 or less.
        /// </summary>
        protected string LoadTestName
        {
            get
            {
                if (string.IsNullOrEmpty(_loadTestName) && LoadTestID > 0)
                {
                    _loadTestName = Presenter.GetTestPlanPresenter().GetTestNameById(LoadTestID);
                }

                return _loadTestName;
            }
        }

        /// <summary>
        /// Takes loadTestId from the query string, or else the test id of the current test
        /// instance. When the value is missing, parsing is skipped and the field stays -1, so it is
        /// retried on each read. When the value is not a number, TryParse writes 0, which is kept
        /// unless a test instance supplies the id.
        /// </summary>
        protected int LoadTestID
        {
            get
            {
                if (_loadTestId == -1)
                {
                    if (string.IsNullOrEmpty(Request.QueryString["loadTestId"]) || !int.TryParse(Request.QueryString["loadTestId"], out _loadTestId))
                    {
                        if (TestInstanceID > 0)
                        {
                            var testInstance = Presenter.GetTestSetPresenter().GetTestInstance(TestInstanceID);
                            _loadTestId = testInstance.TestId;
                        }
                    }
                }

                // Copies the resolved id into the hidden field on every read.
                TestIDHidden.Value = _loadTestId.ToString();

                return _loadTestId;
            }
        }

        /// <summary>
        /// True if the request is from the Acquire Wizard provision controller on docker
        /// </summary>
        protected bool ProvisionDocker
        {
            // Any non-empty ProvisionDocker value counts as true, including "false", and once set
            // the field stays true for the request.
            get
            {
               
                if (!string.IsNullOrEmpty(Request.QueryString["ProvisionDocker"]))
                {
                    _provisionDocker = true;
                }

                return _provisionDocker;
            }
        }


        /// <summary>
        /// True if we are in test mode
        /// </summary>
        protected bool ShowInstance
        {
            // ShowInstance must be "true" or "false" in any letter case; any other text makes
            // TryParse write false.
            get
            {
                if (!string.IsNullOrEmpty(Request.QueryString["ShowInstance"]))
                {

                    bool.TryParse(Request.QueryString["ShowInstance"], out _showInstance);

                }

                return _showInstance;
            }
        }

        /// <summary>
        /// get the test instance from the url
        /// </summary>
        protected int TestInstanceID
        {
            // Read from the "id" query value while the field is still -1. A non-numeric value
            // becomes 0, and a missing value leaves -1. The setter, used by the restart path,
            // overrides the URL.
            get
            {
                if (_testInstanceId == -1 && !string.IsNullOrEmpty(Request.QueryString["id"]))
                {
                    int.TryParse(Request.QueryString["id"], out _testInstanceId);
                }

                return _testInstanceId;
            }

            set
            {
                _testInstanceId = value;
            }
        }

        /// <summary>
        /// Parsed on every read; a missing or non-numeric runId gives 0, which the callers treat as
        /// "not a restart".
        /// </summary>
        protected int PCRunID
        {
            get
            {
                int runID;
                int.TryParse(Request.QueryString["runId"], out runID);
                return runID;
            }
        }

        /// <summary>
        /// Returns the text after "param=" up to the next '&amp;' or the end. For example,
        /// "a?qcRunID=57&amp;x=1" with "qcRunID" gives "57". It expects the parameter to be
        /// present.
        /// </summary>
        private string GetParamFromUrl(string url, string param)
        {
            param += "=";

            url = url.Substring(url.IndexOf(param) + param.Length);
            return url.Split('&')[0];
        }

        /// <summary>
        /// Reads the response stored by UpdateStartRunReservations once per request and caches it;
        /// it is null when the session holds nothing.
        /// </summary>
        private ICandidateReservationsResponse CandidateReservations
        {
            get
            {
                if (_candidateReservations == null)
                {
                    _candidateReservations = Session["CandidateReservationsResponse"] as ICandidateReservationsResponse;
                }

                return _candidateReservations;
            }
        }

        /// <summary>
        /// Fills the resource labels from the candidate response: host and vuser counts, the VUD
        /// label, and an empty vuser label. It also caps the VUD input at the vusers the test
        /// demands. The parameter and the CandidateReservations property both refer to the response
        /// stored in the session just before.
        /// </summary>
        private void UpdateResources(ICandidateReservationsResponse candidateReservations)
        {
            var str = Translate("NumOfHostAndVusers");
            lnkResources.Text = string.Format(str, candidateReservations.TestDemandHostsNumber, CandidateReservations.TestDemandVusers);
            lblVudsCaption.Text = Translate("lblVudsCaptionResource.Text");
            var strVuds = Translate("lblVudsResource.Text");
            this.lblVuds.Text = string.Format(strVuds, CandidateReservations.TestDemandVusers);
            this.lblVusers.Text = string.Empty;
            radNumericVuds.MaxValue = CandidateReservations.TestDemandVusers;
        }

        /// <summary>
        /// Fills the labels for a selected existing reservation. The translated host and vuser text
        /// is cut at its last comma so that only the host part shows. Vusers and VUDs come from the
        /// reservation's total vusers, and the duration fields are set from its end time.
        /// </summary>
        private void UpdateResources(IReservation res)
        {
            var str = string.Format(Translate("NumOfHostAndVusers"), res.NumberOfHostsAllocated, CandidateReservations.TestDemandVusers);
            lnkResources.Text = str.Substring(0, str.LastIndexOf(','));
            lblVudsCaption.Text = Translate("lblVusersCaptionResource");
            var strVusers = Translate("lblVusersResource.Text");
            this.lblVusers.Text = string.Format(strVusers, res.TotalVusers);

            var strVuds = Translate("lblVudsResource.Text");
            this.lblVuds.Text = string.Format("({0})" , string.Format(strVuds,res.TotalVusers));

            UpdateDuration(res);
        }

        /// <summary>
        /// Asks the presenter for candidate reservations that start now for the entered duration,
        /// VUD settings and current user. The overload depends on the mode: docker provisioning,
        /// restart, or a normal start.
        /// </summary>
        private ICandidateReservationsResponse GetCandidateReservations()
        {
            DateTime startTime = ServerDateTime.Now;
            ICandidateReservationsResponse candidateReservations;

            //if the request is from the AcquireWizard and its the first time (means its not a postback)
            //we need to create a temp host on the DB, 
            //and then create a candidate reservation that will be with the purpose of controller 
            //to locate only servers that are connected as controllers (can execute greenlam) 
            if (ProvisionDocker && !IsPostBack)
            {
                IHostBL hostIBL = BLRegistry.Resolve<IHostBL>();

                var host = BLRegistry.Resolve<IHost>();

                // The Guid suffix keeps each temporary host name unique;
                // SetControllerToElasticInTest later finds the host by this name.
                string tempHostName = "[test]ElasticTemp" + Guid.NewGuid();
                host.Name = tempHostName;
                host.Installation = WINDOWS_HOST;
                host.OsType = WINDOWS;
                host.State = HostState.Active;
                host.Purposes = new HostPurposes(new List<string> { "Controller" });
                host.LocationID = "";
                host.MIListnerID = "1000";
                host.Attributes = "";
                host.Priority = "8";
                host.SSLEnabled = false;
                host.SisEnabled = false;
                host.CreationTime = DateTime.Now;
                IProject project = BLRegistry.Resolve<IProjectBL>().GetCurrent();
                host.BelongsToPools = project.HostPoolID;
                host.PUID = project.UniqueID;
                host.Domain = project.Domain;
                host.Source = IXVEVO.PC.QC.Common.QCListNames.ListNames.HOST_SOURCE_LOCAL;
                IHost updatedHost = hostIBL.Create(host);
                var actualHost = ToActualHost(updatedHost);

                //connect the load test with controller host
                var loadTestBL = BLRegistry.Resolve<ILoadTestBL>();
                var loadTest = loadTestBL.Get(LoadTestID);
                loadTest.Controller = actualHost;
                loadTestBL.Update(loadTest);

                candidateReservations =
                    TestSetPresenter.GetCandidateReservations(TestInstanceID, LoadTestID,
                        IsNewReservationMode,
                        startTime, DurationInMinutes, CurrentUserName, IsUseVUDs, VUDsAmount);
            }
            else
            {
                // A restart asks for candidates without a test instance id, using only the load
                // test id.
                if (PCRunID != 0)
                {
                    candidateReservations = TestSetPresenter.GetCandidateReservations(IsNewReservationMode,
                    startTime, DurationInMinutes, CurrentUserName, IsUseVUDs, VUDsAmount, LoadTestID);
                }
                else
                {
                    candidateReservations = TestSetPresenter.GetCandidateReservations(TestInstanceID, LoadTestID,
                        IsNewReservationMode,
                        startTime, DurationInMinutes, CurrentUserName, IsUseVUDs, VUDsAmount);
                }
            }

            return candidateReservations;
        }

        /// <summary>
        /// Wraps the created host as the test's controller, with an AssignActualHost demand that
        /// binds that exact host. SetControllerToElasticInTest later swaps it for an AnyDynamicHost
        /// demand.
        /// </summary>
        private ActualHost ToActualHost(IHost tempHost)
        {
            return new ActualHost
            {
                Name = tempHost.Name,
                Purpose = HostPurpose.Controller,
                Context = "ElasticCont1",
                LogicalName = tempHost.Name,
                IsLG = false,
                Platform = HostPlatform.Windows,
                RealPurpose = HostPurpose.Controller,
                Demand = new Demand
                {
                    ID = 1,
                    Name = HOST_PURPOSE_CONTROLLER,
                    Purposes = new HostPurposes(new List<string> { "Controller" }),
                    AllocationType = HostAllocationType.AssignActualHost,
                    Context = ""
                }
            };
        }

        /// <summary>
        /// Fills the existing-reservations grid. The candidate reservations become a DataTable
        /// whose id and duration columns are reformatted for display. With no reservations the grid
        /// is unbound, isEmpty is set and ReservationsID goes to 0. Either way
        /// HandleReservedTimeslotModeView then updates the view and the availability area is
        /// hidden.
        /// </summary>
        private void GetReservationsData()
        {
            var candidateReservations = GetCandidateReservations();
            var dtList = this.DataHelper.GetDataTableFromCollection<IReservation>(GetCandidateReservations().Reservations);

            UpdateReservationsData(dtList);

            if (candidateReservations.Reservations.Count == 0)
            {
                isEmpty = true;
                GridViewControl.DataSource = null;
                GridViewControl.DataBind();
                this.ReservationsID = 0;

            }
            else
            {
                GridViewControl.DataSource = dtList;
                GridViewControl.Rebind();
            }

            HandleReservedTimeslotModeView();

            AvailabilityResultsDiv.Visible = false;
        }

        /// <summary>
        /// Main refresh step: it fetches candidates, stores them in the session for later requests,
        /// then shows either the invalid-test panel or the availability result or reservation grid,
        /// and finally fills the resource labels.
        /// </summary>
        private void UpdateStartRunReservations()
        {
            _logger.Entry("UpdateStartRunReservations");
            var candidateReservationsResponse = GetCandidateReservations();

            //save in the session to read when we will perform the reserve.
            //If we will not do this, we will have to recall again the WS
            Session["CandidateReservationsResponse"] = candidateReservationsResponse;
            if (candidateReservationsResponse != null)
            {
                var loadTest = BLRegistry.Resolve<ILoadTestBL>().Get(LoadTestID);

                // With versioning supported, a load test whose VcVersionNumber is 1 counts as
                // invalid even when the response says it is valid.
                bool isTestValid = candidateReservationsResponse.IsTestValid &&
                                   (!TestSetPresenter.IsTestSupportsVersioning() || loadTest.VcVersionNumber != 1);

                pnlStartRun.Visible = isTestValid;
                pnlStartRunError.Visible = !isTestValid;
                lblAvailabilityResults.Text = string.Empty;

                if (!isTestValid)
                {
                    Page.Title = Translate(INVALID_TEST_WINDOW_TITLE);
                    // The test name is HTML-encoded for the label and JavaScript- then
                    // attribute-encoded for the link's onclick argument.
                    lblTestNotValid.Text = string.Format("<img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;'  src='{0}'>" +
                        "<label style='display: inline-block; font-family: Metric-Light; font-size: 18px; color: #666666;'>{1}</label>", ConstImages.ERROR_MESSAGE, Translate(INVALID_TEST_TEXT, HttpUtility.HtmlEncode(LoadTestName)));
                    lblTestNotValidFix.Text = string.Format(INVALID_TEST_TEXT_FIX, LoadTestID, HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(LoadTestName)), Translate("Click"), Translate("here"), Translate("EditTheTest"));
                }
                else
                {
                    if (IsNewReservationMode)
                    {
                        if (IsContainsReasons(candidateReservationsResponse.ReservationReasons))
                        {
                            lblAvailabilityResults.Text = base.Translate("cannotReserved");
                            AddErrorReasons(candidateReservationsResponse.ReservationReasons);
                            imgTimeslot.Src = ConstImages.TimeslotIconAbort;
                            IsResoucesFree = false;
                            // Even after this 0, a first candidate reservation below overwrites
                            // ReservationsID with its own id.
                            ReservationsID = 0;
                        }
                        else
                        {
                            lblAvailabilityResults.Text = base.Translate("canReserved");
                            imgTimeslot.Src = ConstImages.TimeslotIconReserved;
                            IsResoucesFree = true;
                        }
                        // In new mode the first candidate's id becomes the current reservation;
                        // OnPreRenderComplete enables Run only when it is -1.
                        var firstReservation = candidateReservationsResponse.Reservations.FirstOrDefault();
                        if (firstReservation != null)
                        {
                            ReservationsID = firstReservation.Id;
                        }
                        AvailabilityResultsDiv.Visible = true;
                    }
                    else       // Existing timeslot mode
                    {
                        GetReservationsData();
                    }

                    UpdateResources(candidateReservationsResponse);
                }
            }
            else
            {
                // Only logged; the session entry stored above is then null.
                _logger.Error("candidateReservations is null");
            }

            _logger.Exit("UpdateStartRunReservations");
        }

        /// <summary>
        /// Moves to the new page and rebuilds the grid data from a new candidate request.
        /// </summary>
        protected void RadGrid1_PageIndexChanged(object source, GridPageChangedEventArgs e)
        {
            GridViewControl.CurrentPageIndex = e.NewPageIndex;
            GetReservationsData();
            GridViewControl.DataBind();
        }

        /// <summary>
        /// Rebuilds and rebinds the grid data; the sort expression is not read here.
        /// </summary>
        protected void RadGrid1_SortCommand(object source, GridSortCommandEventArgs e)
        {
            GetReservationsData();
            GridViewControl.DataBind();
        }

        /// <summary>
        /// The DurationInMinutes cell shows the time left until the row's EndTime data key, not the
        /// reservation length. For example, 1 day 2 hours left shows "1.02:00:00" and 3 hours left
        /// shows "03:00:00".
        /// </summary>
        protected void GridViewControl_ItemDataBound(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridDataItem)
            {
                var item = e.Item as GridDataItem;
                var current = DateTime.Now;
                var endDate = DateTime.Parse((item.GetDataKeyValue("EndTime")).ToString());
                TimeSpan ts = endDate - current;
                item["DurationInMinutes"].Text = ts.Days > 0 ? ts.ToString(@"d\.hh\:mm\:ss") : ts.ToString(@"hh\:mm\:ss");
            }
        }

        /// <summary>
        /// Prepares the reservation table for display. An empty table gets one blank row, and row
        /// selection and postbacks are turned off. Otherwise Id and DurationInMinutes are rebuilt
        /// as string columns at their old positions: an id of -1 shows the translated
        /// new-reservation text, and 90 minutes shows as "01:30:00".
        /// </summary>
        private void UpdateReservationsData(DataTable dtlist)
        {
            if (dtlist.Rows.Count == 0)
            {
                DataRow dr;
                dr = dtlist.NewRow();
                dtlist.Rows.Add(dr);
                GridViewControl.ClientSettings.Selecting.AllowRowSelect = false;
                GridViewControl.ClientSettings.EnablePostBackOnRowClick = false;
            }
            else
            {
                GridViewControl.ClientSettings.Selecting.AllowRowSelect = true;
                GridViewControl.ClientSettings.EnablePostBackOnRowClick = true;

                DataColumn tempIdColumn = new DataColumn("tempId", typeof(string));
                DataColumn tempDuration = new DataColumn("tempDuration", typeof(string));

                // The positions are saved before adding the temporary columns, so the string
                // columns can be moved back to the original places.
                int idOrdinal = dtlist.Columns["Id"].Ordinal;
                int durationOrdinal = dtlist.Columns["DurationInMinutes"].Ordinal;

                dtlist.Columns.Add(tempIdColumn);
                dtlist.Columns.Add(tempDuration);

                for (int i = 0; i < dtlist.Rows.Count; i++)
                {
                    TimeSpan t = new TimeSpan(0, (int)dtlist.Rows[i]["DurationInMinutes"], 0);
                    dtlist.Rows[i]["tempDuration"] = t.ToString();
                    dtlist.Rows[i]["tempId"] = dtlist.Rows[i]["Id"].ToString() == "-1" ? Translate("NewResevationText") : dtlist.Rows[i]["Id"].ToString();
                }


                dtlist.Columns.Remove("Id");
                dtlist.Columns["tempId"].ColumnName = "Id";
                dtlist.Columns["Id"].SetOrdinal(idOrdinal);

                dtlist.Columns.Remove("DurationInMinutes");
                dtlist.Columns["tempDuration"].ColumnName = "DurationInMinutes";
                dtlist.Columns["DurationInMinutes"].SetOrdinal(durationOrdinal);
            }
        }

        /// <summary>
        /// Returns true only when the XML is non-empty and yields at least one resource or license
        /// reason.
        /// </summary>
        private static bool IsContainsReasons(string xmlReasons)
        {
            if (!string.IsNullOrEmpty(xmlReasons))
            {
                var cns = GetReasons(xmlReasons);

                if (cns != null && cns.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Hours times 60 plus minutes, truncated; for example 1 h and 30 min give 90. A null
        /// spinner value converts to 0.
        /// </summary>
        public int DurationInMinutes
        {
            get
            {
                return (int)(Convert.ToDouble(rntHours.Value) * 60 + Convert.ToDouble(rntMins.Value));
            }
        }

        /// <summary>
        /// VUDs are used exactly when a positive amount is shown in the VUD link.
        /// </summary>
        private bool IsUseVUDs
        {
            get { return VUDsAmount > 0; }
        }

        /// <summary>
        /// Parses the VUD link text, which is kept in sync by hdnVudsAmountChanged and
        /// UpdateAdditionalData; non-numeric text throws.
        /// </summary>
        public int VUDsAmount
        {
            get { return Convert.ToInt32(lnkNumericVuds.Text); }
        }

        /// <summary>
        /// Script added here is sent only if it arrives before OnPreRender registers the collected
        /// block.
        /// </summary>
        public void AddJavaScriptCode(string jsCode)
        {
            _jsCode.Append(jsCode);
        }

        /// <summary>
        /// Kept in ViewState so it survives postbacks. It reads -1 when never set, 0 means none
        /// chosen, and new mode can hold -1 from the first candidate.
        /// </summary>
        protected int ReservationsID
        {
            get
            {
                int ReservationsID = -1;

                if (this.ViewState["ReservationID"] != null)
                {
                    ReservationsID = int.Parse(this.ViewState["ReservationID"].ToString());
                }

                return ReservationsID;
            }
            set
            {
                if (ViewState["ReservationID"] == null)
                {
                    ViewState.Add("ReservationID", new object());
                }

                ViewState["ReservationID"] = value;
            }
        }

        protected RadGrid GridViewControl
        {
            get { return listIReservations; }
        }
        #region properties

        /// <summary>
        /// Created on first use and kept for the request.
        /// </summary>
        public DataHelper DataHelper
        {
            get
            {
                if (_dataHelper == null)
                {
                    _dataHelper = new DataHelper();
                }

                return _dataHelper;
            }
        }

        #endregion

        /// <summary>
        /// When the footer is created on a page with fewer rows than PageSize, blank rows are
        /// appended so the grid keeps its height. For example, 1 row on a page of 3 adds 2 blank
        /// rows.
        /// </summary>
        protected void ListItemCreated(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridFooterItem && GridViewControl.Items.Count < GridViewControl.PageSize)
            {
                for (int i = GridViewControl.PageSize - GridViewControl.Items.Count; i > 0; i--)
                {
                    this.AddEmptyRow();
                }
            }
        }

        /// <summary>
        /// Reads the reservation id from the text of the first selected row's id cell. A non-data
        /// row gives -1, and non-numeric text, such as the new-reservation label, gives 0.
        /// </summary>
        private void SetReservationIdFromDataItem()
        {
            int id = -1;

            if (GridViewControl.SelectedItems[0] is GridDataItem)
            {
                int.TryParse(((TableRow)listIReservations.SelectedItems[0]).Cells[RESERVATIONS_ID_CELL_INDEX].Text, out id);
            }

            ReservationsID = id;
        }

        /// <summary>
        /// A row click posts back here when row selection is enabled; it stores the id and
        /// refreshes the details for that row.
        /// </summary>
        protected void GridViewControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (GridViewControl.SelectedItems.Count > 0)
            {
                SetReservationIdFromDataItem();
                UpdateSelectedTimeslotDetails();
            }
        }

        /// <summary>
        /// Finds the selected reservation in the session's candidate response. When found, it
        /// updates the labels, duration, post-run action and VUDs. The session response must not be
        /// null here.
        /// </summary>
        private void UpdateSelectedTimeslotDetails()
        {
            var filteredReservations = (Session["CandidateReservationsResponse"] as ICandidateReservationsResponse).Reservations
                .Where(item => item.Id == ReservationsID).ToList();

            if (filteredReservations.Any())
            {
                var reservation = filteredReservations.FirstOrDefault();
                UpdateResources(reservation);
                UpdateAdditionalData();
            }
        }

        /// <summary>
        /// Loads the stored reservation and applies its post-run action and VUD settings.
        /// </summary>
        private void UpdateAdditionalData()
        {
            IXVEVO.PC.BL.Reservations.IReservation reservation = BLRegistry.Resolve<IReservationBL>().Get(ReservationsID);

            if (reservation != null)
            {
                // The enum value is used directly as the list index; a missing value gives 1
                // (collate). Out-of-range values keep the current item, or 0 when none is
                // selected.
                int postRunActionValue = reservation.PostRunAction.HasValue ? (int)reservation.PostRunAction.Value : 1;

                if (postRunActionValue < ddlPostRunAction.Items.Count && postRunActionValue >= 0)
                {
                    ddlPostRunAction.SelectedIndex = postRunActionValue;
                }
                else if (ddlPostRunAction.SelectedIndex < 0)
                {
                    ddlPostRunAction.SelectedIndex = 0;
                }

                int vuds = 0;

                // With VUD mode "Y" the amount is the reservation's VUDs, else its total vusers,
                // else 0; in other modes it is 0.
                if (reservation.VUDSMode.Equals("Y"))
                {
                    vuds = reservation.VUDs ?? reservation.ReservationTotalVusers ?? 0;
                }

                lnkNumericVuds.Text = vuds.ToString();


            }
        }

        /// <summary>
        /// Sets the duration fields to the time left until the reservation ends and disables Run
        /// when under 30 minutes are left. For example, 2 h 45 min left gives 2 hours and 45
        /// minutes.
        /// </summary>
        private void UpdateDuration(IReservation item)
        {
            var now = DateTime.Now;

            var endDuration = item.EndTime - now;

            if (endDuration.TotalMinutes < MIN_DURATION_IN_MINUTES)
            {
                btnRun.Enabled = false;
            }

            int hours = (int)endDuration.TotalHours;
            int minutes = Convert.ToInt32(endDuration.Minutes);
            rntHours.Value = hours;
            rntMins.Value = minutes;
        }

        /// <summary>
        /// Appends one blank row of the same width as the first grid row. An empty grid is handled
        /// by AddRowsWhenNoRecords, and any failure is only logged.
        /// </summary>
        private void AddEmptyRow()
        {
            _logger.Entry("AddEmptyRow");
            if (GridViewControl.Items.Count == 0)
            {
                AddRowsWhenNoRecords();
            }
            else
            {
                try
                {
                    GridDataItem gridFooterItem = new GridDataItem(GridViewControl.Items[0].Parent.Parent as GridTableView,
                    -1, -1, GridItemType.Item);
                    int tableCellsCount = GridViewControl.Items[0].Cells.Count;
                    gridFooterItem.Cells.AddRange(CreateCells(tableCellsCount));
                    Table parentTable = GridViewControl.Items[0].Parent as Table;
                    if (parentTable != null) parentTable.Rows.Add(gridFooterItem);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex);
                }
            }
            _logger.Exit("AddEmptyRow");
        }

        /// <summary>
        /// Uses the cell count of the second row of the master table to size the blank row; that
        /// row must exist.
        /// </summary>
        private void AddRowsWhenNoRecords()
        {
            #region Add rows when no records exist
            var gridFooterItem = new GridDataItem(GridViewControl.MasterTableView, -1, -1, GridItemType.Item);

            var parentGridTable = GridViewControl.MasterTableView.Controls[0] as Table;
            var tableCellsCount = parentGridTable.Rows[1].Cells.Count;

            gridFooterItem.Cells.AddRange(CreateCells(tableCellsCount));
            parentGridTable.Rows.Add(gridFooterItem);
            #endregion Add rows when no records exist
        }

        /// <summary>
        /// Builds the requested number of non-breaking-space cells with the alternate-row style.
        /// </summary>
        private TableCell[] CreateCells(int tableCellsCount)
        {
            var cells = new TableCell[tableCellsCount];

            for (int i = tableCellsCount; i > 0; i--)
            {
                cells[i - 1] = new TableCell() { CssClass = "rgAltRow", Text = "&nbsp;" };
            }

            return cells;
        }

        /// <summary>
        /// Switches between new and existing timeslot modes. The calculate button is hidden in
        /// existing mode. The reservation is reset to 0 and data reloaded. New mode removes the
        /// spinner-disabling class added by HandleReservedTimeslotModeView and sets VUDs back to 0.
        /// </summary>
        protected void ChangeTimeSlotMode(object sender, EventArgs e)
        {
            reservations.Visible = !IsNewReservationMode;
            btnCalc.Style.Add(HtmlTextWriterStyle.Visibility, IsNewReservationMode ? "" : "hidden");

            ReservationsID = 0;
            UpdateStartRunReservations();

            if (IsNewReservationMode)
            {
                phProperties.Visible = true;
                Duration.Attributes.Remove("class");
                lnkNumericVuds.Text = "0";
            }
        }

        /// <summary>
        /// Shows the no-timeslot message when the grid is empty. Otherwise it shows the grid, locks
        /// the duration spinner, selects a row, and reads its id and details.
        /// </summary>
        protected void HandleReservedTimeslotModeView()
        {
            if (isEmpty)
            {
                NoTimeSlotsMessage.Visible = true;

                listIReservations.Visible = false;
                phProperties.Visible = true;
                lblNoTimeSlot.Text = base.Translate(ERR_NO_RES_FOUND);
                imgNoTimeslot.Src = ConstImages.TimeslotIconAbort;
            }
            else
            {
                listIReservations.Visible = true;
                phProperties.Visible = true;
                NoTimeSlotsMessage.Visible = false;
                Duration.Attributes.Add("class", "DisableSpinner");
                // With no reservation chosen yet the first row is selected; otherwise the row of
                // the remembered id is reselected.
                if (ReservationsID == 0)
                {
                    GridViewControl.Items[0].Selected = true;
                }
                else
                {
                    SetSelectedRow("Id", ReservationsID.ToString());
                }

                SetReservationIdFromDataItem();
                UpdateSelectedTimeslotDetails();
            }
        }

        /// <summary>
        /// Selects each row whose data key or cell text equals the value, so several matching rows
        /// would all be selected.
        /// </summary>
        protected void SetSelectedRow(string tableColumnName, string presenterSelectedValue)
        {
            for (int i = 0; i < GridViewControl.Items.Count; i++)
            {
                GridDataItem item = GridViewControl.MasterTableView.Items[i];

                if (item.GetDataKeyValue(tableColumnName).ToString() == presenterSelectedValue)
                {
                    item.Selected = true;
                }
                else if (item[tableColumnName].Text.Equals(presenterSelectedValue))
                {
                    item.Selected = true;
                }

            }
        }

        /// <summary>
        /// Tab index 0 is the new-timeslot tab built in SetTabStrip.
        /// </summary>
        private bool IsNewReservationMode
        {
            get
            {
                return timeSlotMode.SelectedIndex == 0;
            }
        }

        /// <summary>
        /// Not persisted; set only by UpdateStartRunReservations and btnRun_Click in the current
        /// request.
        /// </summary>
        private bool IsResoucesFree { get; set; }

        /// <summary>
        /// Client script writes the chosen amount into the hidden field; copying it to the link
        /// makes VUDsAmount see it.
        /// </summary>
        protected void hdnVudsAmountChanged(object sender, EventArgs e)
        {
            lnkNumericVuds.Text = hdnVudsAmount.Value;
        }

        /// <summary>
        /// Created on first use from the external session id; ValidateControlerOptions adds missing
        /// keys and saves through this object.
        /// </summary>
        public ControlerOptions ControlerOptions
        {
            get
            {
                if (_controlerOptions == null)
                {
                    _controlerOptions = new ControlerOptions(TypedSession.ExternalSessionID);
                }

                return this._controlerOptions;
            }
        }
    }


}
