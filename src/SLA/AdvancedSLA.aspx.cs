/*
 * Edits the SLA tracking period of the current load test: tracked either internally or over at
 * least a given number of seconds. On first load the period is copied from LoadTestObject.SLA into
 * the radio buttons and text box. On OK the choice is written back, the SLA definitions XML is
 * rebuilt into LoadTestObject.LT.SLADefinitions, and the client is told to close the dialog.
 * Pre-render then enables the seconds input and its validator to match the selected option.
 */
using System;
using System.Web.UI;
using IXVEVO.PC.Web.UI.Personalization;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest;
using IXVEVO.PC.Web.UI.UserSite.Utils.LoadTestWizardHelpers;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using IXVEVO.PC.Web.LoadTest.SLA;

namespace IXVEVO.PC.Web.UI.UserSite.SLA
{
    public partial class AdvancedSLA : ManageLoadTestPersistBase
    {
        #region Member variables
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AdvancedSLA));
        #endregion

        #region Event handlers
        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "AdvancedSLA.aspx.js", ResolveUrl("~/SLA/AdvancedSLA.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            
            HelpTopic = Properties.Resources.HELP_TOPIC_TRACKING_PERIOD;
            // Loading only on the first request keeps postbacks from overwriting what the user
            // entered before btnOK_Click reads the controls.
            if (!IsPostBack)
                LoadTrackingPeriod();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Pre-render runs after postback event handlers, so the enabled state follows
            // whichever radio button is checked at that point.
            UpdateControlStatus();
        }

        protected void btnOK_Click(object sender, EventArgs e)
        {
            UpdateTrackingPeriod();
            // A fresh GUID as the key keeps each registration distinct, so the CloseAdvancedSLA()
            // call is emitted on every OK click.
            ScriptManager.RegisterClientScriptBlock(this,
                                                    GetType(),
                                                    Guid.NewGuid().ToString(),
                                                    "CloseAdvancedSLA();", true);
        }
        #endregion

        #region Properties
        protected override Personalization.Aspects PageAspect
        {
            get
            {
                return Personalization.Aspects.SLA; 
            }
        }
        
        protected override bool IsGlobalAspect   
        {
            get { 
                return true; 
            }
        }
        #endregion

        #region Helper functions

        private void LoadTrackingPeriod()
        {
            TrackingPeriodType type = LoadTestObject.SLA.TrackingPeriod.Type;
            int value = LoadTestObject.SLA.TrackingPeriod.Value;

            // In internal mode the stored value is not shown. The seconds box is prefilled with 5,
            // the same default that UpdateTrackingPeriod saves for that mode.
            if (type == TrackingPeriodType.Internally)
            {
                rbInternally.Checked = true;
                txtAtLeastSecondsValue.Text = "5";
            }
            else
            {
                rbAtLeast.Checked = true;
                txtAtLeastSecondsValue.Text = value.ToString();
            }
        }

        private void UpdateTrackingPeriod()
        {
            TrackingPeriodType type = TrackingPeriodType.Internally;
            int value = 5;

            if (rbAtLeast.Checked)
            {
                // If the text does not parse as an integer, TryParse sets value to 0, so 0 is
                // stored with the AtLeast type.
                Int32.TryParse(txtAtLeastSecondsValue.Text, out value);
                type = TrackingPeriodType.AtLeast;
            }

            LoadTestObject.SLA.TrackingPeriod.Type = type;
            LoadTestObject.SLA.TrackingPeriod.Value = value;
            // The helper is built after the period is written, so the XML generated below carries
            // the new Type and Value. Scripts are downloaded first, using the session's external
            // ID.
            var helper = new IXVEVO.PC.Web.LoadTest.SLA.SLAHelper(LoadTestObject);

            helper.DownloadSLAScripts(TypedSession.ExternalSessionID);

            string slaDefinitionsXml = helper.GetSLADefinitionsXML(LoadTestObject.SLA);
            _logger.Debug(string.Format("SLA Definitions: {0}", slaDefinitionsXml));
            LoadTestObject.LT.SLADefinitions = slaDefinitionsXml;
        }

        private void UpdateControlStatus()
        {
            // The required-field validator is disabled together with the text box, so an empty
            // seconds box blocks validation only when AtLeast is checked.
            txtAtLeastSecondsValue.Enabled = false;
            VRFTrackingperiod.Enabled = false;
            if (rbAtLeast.Checked)
            {
                txtAtLeastSecondsValue.Enabled = true;
                VRFTrackingperiod.Enabled = true;
            }
        }
        #endregion
    }
}
