/*
 * Backs a dialog that stops a running load test and chooses what happens to its results
 * afterwards. On first load, RefreshData makes sure the controller options hold a post-run policy.
 * It then either locks the radio buttons to the enforced choice or, with no enforcement, enables
 * all three and preselects the run's current post-run action. btnStop_Click maps the checked radio
 * button's value to a PostRunAction, stops the run through the execution proxy with that action
 * and the free-timeslot flag, then queues client scripts that update the dashboard and close the
 * popup.
 */
using IXVEVO.LT.Logger;
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using IXVEVO.PC.LT.Model;
using IXVEVO.PC.Web.UI.UserSite.Utils;
using IXVEVO.PC.LTOP.Proxy;
using IXVEVO.PC.Web.UI.UserSite.Lab.Common;
using IXVEVO.PC.LTEM.ExecutionProxy;
using IXVEVO.PC.RTS.BL;
using System.Globalization;
using IXVEVO.PC.LTEM.Services;

using IXVEVO.PC.BL.Projects;
using IXVEVO.PC.BL.Common;
using IXVEVO.PC.Web.UI.UserSite.Module;
using IXVEVO.PC.LT.Common;

namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs
{
    public partial class StopLoadTest : PageBase
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(StopLoadTest));
        /// <summary>
        /// Read from the "runId" request value; stays 0 when it is missing or not an integer,
        /// because TryParse writes 0 on failure.
        /// </summary>
        private int _runId;
        /// <summary>
        /// Backing field for the lazy ControlerOptions property, so the options are built at most
        /// once per page instance.
        /// </summary>
        private ControlerOptions _controlerOptions;

        protected void Page_Load(object sender, EventArgs e)
        {
            HelpTopic = IXVEVO.PC.Web.UI.UserSite.Properties.Resources.ONLINE_STOP_DIALOG;

            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this.Page, "StopLoadTest.aspx.js", ResolveUrl("~/Online/Dashboard/Dialogs/StopLoadTest.aspx.js"));

            // Parsed on every request, postbacks included, because page fields do not survive
            // between requests and btnStop_Click needs the id.
            Int32.TryParse(Request["runId"], out _runId);

            // Radio state and the checkbox default are set only on first load, so a postback keeps
            // what the user selected.
            if (!Page.IsPostBack)
            {
                RefreshData();
                infoIcon.ToolTip = Translate("SET_BY_YOUR_ADMIN");
                chcBoxFreeTimeSlot.SetCheckBoxState(true);
            }
            // The checkbox label text and styling are applied on every request, postbacks
            // included.
            chcBoxFreeTimeSlot.SetCheckBoxLabel(Translate("chkFreeTimeSlotResource1.Text"));
            chcBoxFreeTimeSlot.SetCheckBoxLabelSize("14px");
            chcBoxFreeTimeSlot.SetCheckBoxLabelFont("Metric-Regular");
            chcBoxFreeTimeSlot.SetCheckBoxLabelColor("#333333");
        }

        /// <summary>
        /// This method is validate that 'General' section and 'PostRunAction' Key are exists in controller.options file.
        /// If not, execute their creation and set default value with 'No Enforcement'
        /// </summary>
        private void ValidateControlerOptions()
        {
            // Only missing entries are added and saved, so an existing PostRunAction value is
            // never overwritten.
            if (!ControlerOptions.Data.ContainsKey("General"))
            {
                var generalDictionary = new Dictionary<string, string>();
                generalDictionary.Add("General:PostRunAction", "No Enforcement");
                ControlerOptions.Data.Add("General", generalDictionary);
                ControlerOptions.SaveData();
            }
            else
            {
                if (!ControlerOptions.Data["General"].ContainsKey("General:PostRunAction"))
                {
                    ControlerOptions.Data["General"].Add("General:PostRunAction", "No Enforcement");
                    ControlerOptions.SaveData();
                }
            }
            return;
        }

        private void RefreshData()
        {
            //Verify 'General' section and 'PostRunAction' key are exist
            ValidateControlerOptions();

            // The stored text is lowercased, title-cased and stripped of spaces to match an enum
            // member name, e.g. "No Enforcement" becomes "NoEnforcement" and "collate and analyze"
            // becomes "CollateAndAnalyze"; text matching no member makes Enum.Parse throw.
            PostRunActionEnforce postRunActionEnumValue = (PostRunActionEnforce)Enum.Parse(typeof(PostRunActionEnforce), CultureInfo.CurrentCulture.TextInfo.ToTitleCase(ControlerOptions.Data["General"]["General:PostRunAction"].ToLower()).Replace(" ", ""));
            // All three buttons start disabled; the switch re-enables only the enforced one, or
            // all of them through SetRadioButtons when nothing is enforced.
            RadioCollate.Disabled = true;
            RadioCollateAndAnalyse.Disabled = true;
            RadioDoNothing.Disabled = true;

            switch (postRunActionEnumValue)
            {

                case PostRunActionEnforce.NoEnforcement:
                    // The info icon, whose tooltip says the value is set by the admin, is shown
                    // only when a policy is enforced.
                    infoIcon.Visible = false;
                    SetRadioButtons();
                    break;
                case PostRunActionEnforce.DoNothing:
                    infoIcon.Visible = true;
                    RadioDoNothing.Checked = true;
                    RadioDoNothing.Disabled = false;
                    break;
                case PostRunActionEnforce.CollateOnly:
                    infoIcon.Visible = true;
                    RadioCollate.Checked = true;
                    RadioCollate.Disabled = false;
                    break;
                case PostRunActionEnforce.CollateAndAnalyze:
                    infoIcon.Visible = true;
                    RadioCollateAndAnalyse.Checked = true;
                    RadioCollateAndAnalyse.Disabled = false;
                    break;
            }               
        }

        private void SetRadioButtons()
        {
            RadioCollate.Disabled = false;
            RadioCollateAndAnalyse.Disabled = false;
            RadioDoNothing.Disabled = false;
            IPCRunTimeManagement rtm = new PCRunTimeManagement();
            // Preselects the run's stored action; a value outside the three cases leaves no button
            // checked.
            PostRunAction postRunAction = rtm.GetPostRunAction(_runId);
            switch (postRunAction)
            {
                case PostRunAction.NONE:
                    RadioDoNothing.Checked = true;
                    break;
                case PostRunAction.COLLATE:
                    RadioCollate.Checked = true;
                    break;
                case PostRunAction.COLLATE_AND_ANALYZE:
                    RadioCollateAndAnalyse.Checked = true;
                    break;
            }
        }

        protected void btnStop_Click(object sender, EventArgs e)
        {
            IPCRunTimeManagement rtm = new PCRunTimeManagement();

            PostRunAction log;
            int logValue = 0;
            //Get the right value from the enum
            HtmlInputRadioButton postRunActionLog = (RadioDoNothing.Checked) ? RadioDoNothing : ((RadioCollate.Checked) ? RadioCollate : RadioCollateAndAnalyse);
            // The radio's Value attribute carries the number; text that is not an integer falls
            // back to COLLATE and is logged.
            if (!int.TryParse(postRunActionLog.Value, out logValue))
            {
                _logger.Error(string.Format("Failed to parse post run action info. Post run action will be set to 'CollateOnly'. Value not parsed: {0}", postRunActionLog.Value.ToString()));
                log = PostRunAction.COLLATE;
            }
            else
            {
                // 1 gives COLLATE, 2 gives COLLATE_AND_ANALYZE, and any other number, 0 included,
                // gives NONE.
                switch (logValue)
                {
                    case 1:
                        log = PostRunAction.COLLATE;
                        break;
                    case 2:
                        log = PostRunAction.COLLATE_AND_ANALYZE;
                        break;
                    default:
                        log = PostRunAction.NONE;
                        break;
                }
            }

            // The proxy is disposed as soon as the stop request returns.
            using (IExecutionProxy proxy = new IXVEVO.PC.LTEM.ExecutionProxy.ExecutionProxy(UtilsHelper.PcServerUri))
            {
                proxy.StopLoadTestFromPC(_runId, StopMode.PCStopLoadTest, log, chcBoxFreeTimeSlot.GetCheckBoxState());
            }
            //Run a JS script that reloads all page at the background and close the popup
            ScriptManager.RegisterStartupScript(this.Page, Page.GetType(), Guid.NewGuid().ToString(), "changeRunState();", true);
            // Each script gets a new Guid key so the second registration does not replace the
            // first.
            ScriptManager.RegisterStartupScript(this.Page, Page.GetType(), Guid.NewGuid().ToString(), "onClientClose();", true);
        }

        /// <summary>
        /// Built on first access from the session's ExternalSessionID and reused for the rest of
        /// the request.
        /// </summary>
        public ControlerOptions ControlerOptions
        {
            get
            {
                if (_controlerOptions == null)
                {
                    _controlerOptions = new ControlerOptions(TypedSession.ExternalSessionID);
                }
                return _controlerOptions;
            }
        }
    }
}
