/*
 * Lets the user choose which SLA measurement type the wizard's new SLA definition will use.
 * Page_Load first commits any SLA that is pending save. It then disables the options whose SLA
 * type the load test already holds, and in edit mode narrows the choice to the edited type. When
 * no new definition exists yet, it builds one from whichever option is checked. The change
 * handlers replace Wizard.GetDesignLoadTest.SLA.NewSLADefinition with the context SLAHelper
 * returns for the picked type, and OnPreRender re-checks the controls from that definition, so the
 * definition decides what is shown after each postback.
 */
namespace IXVEVO.PC.Web.UI.UserSite.SLA
{
    using System;
    using System.Linq;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using Telerik.Web.UI;
    using LoadTestSLA = IXVEVO.PC.Web.LoadTest.SLA;
     
    /// <summary>
    /// the SLA wizard measurement step.
    /// </summary>
    public partial class WizardMeasurementStep : SLAManageLoadTestUserControlBase
    {
        #region Handlers
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Wizard.IsNeedToSaveSLA)
            {
                // Commits the pending SLA and clears the flag right away, so a later load of this
                // step does not add it a second time.
                LoadTestObject.SLA.AddSLAInCreationToSLADefinitions();
                Wizard.ClearNeedToSaveSLA();
            }            

            // Must run before GetMeasurementTypeValue below: when no new definition exists, it is
            // what checks a default option, so without it a fresh step could find nothing checked
            // and create no definition.
            DisableExistingMeasurementType();

            // Only edit
            if (Wizard.IsEditMode)
            {
                // Runs after DisableExistingMeasurementType and overwrites the Enabled state of
                // every option, so in edit mode only the edited type stays selectable; it reads
                // NewSLADefinition without a null check, so edit mode needs it set.
                EnableOnlyEditMeasurementType();
            }

            // New SLA
            if (Wizard.GetDesignLoadTest.SLA.NewSLADefinition == null)
            {
                SetMeasurementTypeValue(GetMeasurementTypeValue());
            }
        }

        protected void ddlComplexLoad_SelectedIndexChanged(object sender, EventArgs e)
        {
            string value = ddlComplexLoad.SelectedValue;
            SetMeasurementTypeValue(value);
        }

        protected void Measurement_CheckedChanged(object sender, EventArgs e)
        {
            var measurement = (RadioButton)sender;

            // Measurement1 is the complex-load option whose exact SLA type comes from the
            // drop-down; every other option carries its SLA type name in its SLAType attribute.
            if (measurement.ID == "Measurement1")
            {
                string value = ddlComplexLoad.SelectedValue;
                SetMeasurementTypeValue(value);
            }
            else
            {
                string value = measurement.Attributes["SLAType"];
                SetMeasurementTypeValue(value);
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Runs after the postback change handlers, so the radio buttons and drop-down reflect
            // the definition those handlers just set.
            SetSelectedMeasurementType();
            SetComplexTypeStatusText();
        }

        private void SetComplexTypeStatusText()
        {
            // Any other drop-down value, including ComplexLoadPercentileAvgResponse, shows the
            // per-time-interval text.
            lblComplexLoad.Text = ddlComplexLoad.SelectedValue == "ComplexLoadPercentileTransResponse" ? Translate("statusPerRun") : Translate("statusPerTimeInterval");
        }

        protected void MeasurementSelection_TextChanged(object sender, EventArgs e)
        {
            string value = ((RadioButtonList)sender).SelectedValue;
            SetMeasurementTypeValue(value);
        }

        /// <summary>
        /// Sets the new sla context from the selected measurement type.
        /// </summary>
        /// <param name="value">The selected measurement type.</param>
        private void SetMeasurementTypeValue(string value)
        {
            // Null or empty input, as when GetMeasurementTypeValue finds nothing checked, leaves
            // the current definition in place; a name that is not an SLAType member makes
            // Enum.Parse throw ArgumentException.
            if (!string.IsNullOrEmpty(value))
            {
                LoadTestSLA.SLAType slaType = (LoadTestSLA.SLAType)Enum.Parse(typeof(LoadTestSLA.SLAType), value);
                // Whatever the previous definition held is replaced by the object GetSLAContext
                // returns for the parsed type.
                Wizard.GetDesignLoadTest.SLA.NewSLADefinition = LoadTestSLA.SLAHelper.GetSLAContext(slaType);
            }
        }

        /// <summary>
        /// Sets the selected measurement type radio button.
        /// </summary>
        private void SetSelectedMeasurementType()
        {
            if (Wizard.GetDesignLoadTest.SLA.NewSLADefinition != null)
            {
                LoadTestSLA.SLAType slaType = Wizard.GetDesignLoadTest.SLA.NewSLADefinition.SLAType;

                // Complex type check
                if (slaType == LoadTestSLA.SLAType.ComplexLoadPercentileAvgResponse || slaType == LoadTestSLA.SLAType.ComplexLoadPercentileTransResponse)
                {
                    // Both complex types share the Measurement1 option and differ only by the
                    // drop-down value.
                    Measurement1.Checked = true;
                    ddlComplexLoad.SelectedValue = Convert.ToString(slaType);
                    return;
                }

                // Simple types check
                for (int i = 3; i < 8; i++)
                {
                    // Covers Measurement3 through Measurement7; only the button whose SLAType
                    // attribute equals the type name is set to checked, and the others are left as
                    // they are.
                    string controlId = string.Format("Measurement{0}", i);
                    RadioButton radioButton = (RadioButton)tblMeasurement.FindControl(controlId);
                    if (radioButton.Attributes["SLAType"] == Convert.ToString(slaType))
                    {
                        radioButton.Checked = true;
                    }
                }
            }
        }

        /// <summary>
        ///  Disable radio buttons for existing measurement.
        /// </summary>        
        private void DisableExistingMeasurementType()
        {            
            // Records whether a default has been checked, so at most one option gets checked here:
            // Measurement1 first, otherwise the lowest-numbered simple option whose type is free.
            bool any = false;

            // Disable the complex load and the combo-box if there is already a complex load measurement type exists.
            if (Wizard.GetDesignLoadTest.SLA.ContainsSLAType(LoadTestSLA.SLAType.ComplexLoadPercentileAvgResponse) || 
                Wizard.GetDesignLoadTest.SLA.ContainsSLAType(LoadTestSLA.SLAType.ComplexLoadPercentileTransResponse))
            {
                Measurement1.Enabled = false;
                ddlComplexLoad.Enabled = false;
                lblComplexLoad.Enabled = false;
            }
            else if (Wizard.GetDesignLoadTest.SLA.NewSLADefinition == null)
            {
                any = Measurement1.Checked = true;
            }

            // Disable the simple load measurement types that already exist.
            for (int i = 3; i < 8; i++)
            {
                string controlId = string.Format("Measurement{0}", i);
                RadioButton radioButton = (RadioButton)tblMeasurement.FindControl(controlId);
                var slatype = (LoadTestSLA.SLAType)Enum.Parse(typeof(LoadTestSLA.SLAType), radioButton.Attributes["SLAType"]);
                
                // Disable a measurement if sla type in repository, including creation
                if (Wizard.GetDesignLoadTest.SLA.ContainsSLAType(slatype))
                {
                    radioButton.Enabled = false;
                }
                else if (!any && Wizard.GetDesignLoadTest.SLA.NewSLADefinition == null)
                {
                    // Example: with a complex SLA already defined and Measurement3's type present,
                    // Measurement3 is disabled and Measurement4, if its type is absent, becomes
                    // the checked default.
                    any = radioButton.Checked = true;
                }
            }
        }

        /// <summary>
        ///  Disable radio buttons except edit measurement.
        /// </summary>        
        private void EnableOnlyEditMeasurementType()
        {
            // The complex controls are enabled only when the edited type is one of the two complex
            // types, and the drop-down is then moved to that type.
            LoadTestSLA.SLAType currentSLAType = Wizard.GetDesignLoadTest.SLA.NewSLADefinition.SLAType;
            
            // Disable the complex load and the combo-box if the edit type is simple.
            ddlComplexLoad.Enabled = lblComplexLoad.Enabled = Measurement1.Enabled = currentSLAType == LoadTestSLA.SLAType.ComplexLoadPercentileAvgResponse || currentSLAType == LoadTestSLA.SLAType.ComplexLoadPercentileTransResponse;
            if (ddlComplexLoad.Enabled)
            {
                ddlComplexLoad.SelectedValue = currentSLAType.ToString();
            }

            // Each simple option stays enabled only if its SLAType attribute parses to the edited
            // type.
            for (int i = 3; i < 8; i++)
            {
                string controlId = string.Format("Measurement{0}", i);
                RadioButton radioButton = (RadioButton)tblMeasurement.FindControl(controlId);
                var slatype = (LoadTestSLA.SLAType)Enum.Parse(typeof(LoadTestSLA.SLAType), radioButton.Attributes["SLAType"]);
                                
                // Disable a measurement that it is not the edit one    
                radioButton.Enabled = Wizard.GetDesignLoadTest.SLA.NewSLADefinition.SLAType == slatype;
            }
        }

        /// <summary>
        /// Returns the measurement type value format.
        /// </summary>
        /// <returns>The measurement type value format.</returns>
        private string GetMeasurementTypeValue()
        {
            // Returns the drop-down value when the complex option is checked, else the SLAType
            // attribute of the first checked option from Measurement3 to Measurement7, else null.
            if (Measurement1.Checked)
            {
                return ddlComplexLoad.SelectedValue;
            }            
            else
            {
                for (int i = 3; i < 8; i++)
                {
                    string controlId = string.Format("Measurement{0}", i);
                    RadioButton radioButton = (RadioButton)tblMeasurement.FindControl(controlId);
                    if (radioButton.Checked)
                    {
                        return radioButton.Attributes["SLAType"];                        
                    }
                }
            }

            return null;
        }
        #endregion
    }
}
