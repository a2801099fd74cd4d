/*
 * Shows and edits the thresholds of the SLA definition the wizard is building, held in
 * Wizard.GetDesignLoadTest.SLA.NewSLADefinition. On every load, SetsThresholdValues hides the
 * threshold rows and then, by SLA type, reveals a single threshold text box, the percentile grid
 * or the load-criteria grid, filling headers and data through the GetSLASummaryData overloads. The
 * change and click handlers run after Page_Load. They parse the typed numbers and write them
 * straight into the definition object, and the ones that change several values rebind a grid so it
 * shows the new numbers. The definition object is the only state the methods share.
 */
namespace IXVEVO.PC.Web.UI.UserSite.SLA
{
    using System;
    using System.Data;
    using System.Linq;
    using System.Threading;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    using IXVEVO.LT.Logger;

    using IXVEVO.PC.Web.LoadTest.SLA;

    using Telerik.Web.UI;
    
    using LTSLA = IXVEVO.PC.Web.LoadTest.SLA;
    /// <summary>
    /// the SLA wizard thresholds step.
    /// </summary>
    public partial class WizardThresholdsStep : SLAManageLoadTestUserControlBase
    {   
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(WizardThresholdsStep));

        #region Handlers
        protected void Page_Load(object sender, EventArgs e)
        {
            // Gives both grids the request's UI culture on every load.
            listPercentile.Culture = Thread.CurrentThread.CurrentUICulture;
            listComplexLoad.Culture = Thread.CurrentThread.CurrentUICulture;

            // The change handlers are attached in code on each request; ASP.NET raises TextChanged
            // after Load, so attaching them here is in time for this postback.
            txtThreshold.TextChanged += txtThreshold_TextChanged;

            txtPercentile.TextChanged += txtPercentile_TextChanged;

            // Runs before this request's change events, so a grid bound here shows the values held
            // before the edits; the handlers that change several values rebind afterwards.
            SetsThresholdValues();
        }  
      
        // need to add for each textbox in each relecant threshold - due to telerik
        private void listComplexLoad_ItemCreated(object sender, GridItemEventArgs e)
        {            
            // Only GridDataItem rows have a LessThan cell to register; an editable item that is
            // not a data item becomes null after the cast and is skipped.
            if (e.Item is GridEditableItem || e.Item is GridDataItem)
            {
                GridDataItem item = e.Item as GridDataItem;

                if (item != null)
                {
                    TableCell lessthan = item["LessThan"];

                    if (lessthan.Visible)
                    {                                                  
                        var txtLessThan = (TextBox)item["LessThan"].FindControl("txtLessThan");                        
            
                        // Adds the row's LessThan text box to the first input setting of
                        // RadInputManager1, so that setting's client-side input handling applies
                        // to it.
                        RadInputManager1.InputSettings[0].TargetControls.Add(new TargetInput(txtLessThan.ID, true));
                    }
                }
            }                        
        }       
        #endregion

        #region Methods
        private void txtThreshold_TextChanged(object sender, EventArgs e)
        {
            string txtThresholdValue = ((TextBox)sender).Text;

            if (string.IsNullOrEmpty(txtThresholdValue))
            {
                txtThresholdValue = "0";
            }

            double value = Convert.ToDouble(txtThresholdValue);
            Wizard.GetDesignLoadTest.SLA.NewSLADefinition.MeasurementValue = value;
        }     

        /// <summary>
        /// Sets SLA thresholds values.
        /// </summary>
        private void SetsThresholdValues()
        {
            // Both rows start hidden and the switch reveals only the one the SLA type needs;
            // PercentileThresholdRow is made visible inside GetSLASummaryData, and an SLA type
            // with no case here leaves these rows hidden.
            SimpleThresholdRow.Visible = false;
            ComplexLoadThresholdRow.Visible = false;

            string measurementName = Wizard.GetDesignLoadTest.SLA.NewSLADefinition.Name;
            // The measurement name is placed into HTML markup after the bold, translated label.
            SelectedMsr.Text = string.Format("<b>{0}:</b> {1}", Translate("Measurement"), measurementName);

            LTSLA.SLAType type = Wizard.GetDesignLoadTest.SLA.NewSLADefinition.SLAType;
            switch (type)
            {
                case LTSLA.SLAType.PercentilePerTransaction:                    
                    // The as-casts in this switch rely on each SLA type being backed by the
                    // matching definition class; a mismatch yields null, and the next member
                    // access throws NullReferenceException.
                    LTSLA.SLAPercentileDefinition slaPercentileDefinition = Wizard.GetDesignLoadTest.SLA.NewSLADefinition as LTSLA.SLAPercentileDefinition;
                    // The box is filled from the definition only when it was not posted, so a
                    // value the user just typed is not overwritten before
                    // txtPercentile_TextChanged reads it.
                    if (Request.Form[txtPercentile.UniqueID] == null)
                    {
                        txtPercentile.Text = slaPercentileDefinition.GetPercentile().ToString();
                    }

                    lblThresholdInfo.Text = Translate("lblThresholdInfoResource1.Text");
                    listPercentile.Columns.FindByUniqueName("Threshold").HeaderText = Translate("Percentile", slaPercentileDefinition.GetPercentile());
                    listPercentile.DataSource = this.GetSLASummaryData(slaPercentileDefinition);
                    break;
                case LTSLA.SLAType.ComplexLoadPercentileAvgResponse:
                case LTSLA.SLAType.ComplexLoadPercentileTransResponse:                    
                    lblThresholdInfo.Text = Translate("lblThresholdInfoResource2.Text");

                    LTSLA.SLAComplexLoadDefinition slaComplexLoadDefinition = Wizard.GetDesignLoadTest.SLA.NewSLADefinition as LTSLA.SLAComplexLoadDefinition;
                    listComplexLoad.DataSource = this.GetSLASummaryData(slaComplexLoadDefinition);
                    listComplexLoad.DataBind();
                    break;
                case LTSLA.SLAType.SimpleLoad:

                    lblThresholdInfo.Text = string.Format(Translate("lblThresholdInfoResource3.Text"), measurementName);

                    LTSLA.SLASimpleLoadDefinition simpleLoadDefinition = Wizard.GetDesignLoadTest.SLA.NewSLADefinition as LTSLA.SLASimpleLoadDefinition;
                    // With the User load criterion the single threshold box is used; any other
                    // criterion shows the load grid with one row for all transactions.
                    if (simpleLoadDefinition.GetCriteriaMeasurement() == LTSLA.LoadCriteria.User)
                    {                                                
                        if (Request.Form[txtThreshold.UniqueID] == null)
                        {
                            txtThreshold.Text = simpleLoadDefinition.MeasurementValue.ToString();
                        }
                        SimpleThresholdRow.Visible = true;
                    }
                    else
                    {
                        listComplexLoad.DataSource = this.GetSLASummaryData(simpleLoadDefinition);
                        listComplexLoad.DataBind();
                    }

                    break;
                case LTSLA.SLAType.Max90PercentileResponse:
                case LTSLA.SLAType.AvgResponse:
                case LTSLA.SLAType.FailuresResponse:
                case LTSLA.SLAType.LoadThroughputResponse: 
                    // These four types share the single threshold box; the info text names the
                    // definition's measurement type through SLAHelper.GetDescription.
                    lblThresholdInfo.Text = string.Format(Translate("lblThresholdInfoResource4.Text"), LTSLA.SLAHelper.GetDescription(Wizard.GetDesignLoadTest.SLA.NewSLADefinition.MeasurementType));

                    if (Request.Form[txtThreshold.UniqueID] == null)
                    {
                        txtThreshold.Text = Wizard.GetDesignLoadTest.SLA.NewSLADefinition.MeasurementValue.ToString();
                    }

                    SimpleThresholdRow.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// Returns the data table for the summary Percentile grid.
        /// </summary>
        /// <param name="sla">The percentile SLA definition.</param>
        /// <returns>The data table.</returns>        
        private object GetSLASummaryData(LTSLA.SLAPercentileDefinition sla)
        {         
            // Showing the percentile row and grid happens here as a side effect of building the
            // data source, which is why SetsThresholdValues does not reveal them itself.
            PercentileThresholdRow.Visible = listPercentile.Visible = true;
            
            // Load table with Loadrules and Percentile rules values.
            return sla.LoadRules.Values;                           
        }

        /// <summary>
        /// Returns the data table for the summary Complex Load grid.
        /// </summary>
        /// <param name="sla">The complex load SLA definition.</param>
        /// <returns>The data table.</returns>
        private DataTable GetSLASummaryData(LTSLA.SLAComplexLoadDefinition sla)
        {
            listComplexLoad.Visible = true;
            ComplexLoadThresholdRow.Visible = true;
            rowApplyAll.Visible = true;
            // Names the client-side function the input manager calls while validating the
            // complex-load text boxes.
            RadInputManager1.InputSettings[0].ClientEvents.OnValidating = "onValidating";

            // Less than column
            double lessThanEndLoadValue = sla.GetThreshold(LTSLA.LoadCriteriaSection.LessThan).EndLoadValue;
            // The header shows the LessThan section's end load, so an EndLoadValue of 10 gives "<
            // 10", and the apply-all label gets the same text; the LessThan and GreaterThanEqual
            // thresholds are read without a null check, so both must exist.
            string title = string.Format("< {0}", lessThanEndLoadValue);
            listComplexLoad.Columns.FindByUniqueName("LessThan").HeaderText = title;
            lblLessThanApplyAll.Text = title;

            // Check if 'between' thresholds exists, and updates columns and titles.
            if (sla.GetThreshold(LTSLA.LoadCriteriaSection.Between1) != null)
            {             
                // Each between section is optional: its grid column and apply-all cells are
                // revealed and titled only when the definition has that threshold, with the
                // translated "between" text formatted by start and end load, such as 10 and 20.
                listComplexLoad.Columns.FindByUniqueName("Between1").Visible = true;
                cellApplyAllBetween1Title.Visible = cellApplyAllBetween1.Visible = true;

                LTSLA.Threshold threshold = sla.GetThreshold(LTSLA.LoadCriteriaSection.Between1);
                
                title = string.Format(Translate("between"), threshold.StartLoadValue, threshold.EndLoadValue);
                listComplexLoad.Columns.FindByUniqueName("Between1").HeaderText = title;
                lblBetween1ApplyAll.Text = title; 
            }

            if (sla.GetThreshold(LTSLA.LoadCriteriaSection.Between2) != null)
            {             
                listComplexLoad.Columns.FindByUniqueName("Between2").Visible = true;
                cellApplyAllBetween2Title.Visible = cellApplyAllBetween2.Visible = true;

                LTSLA.Threshold threshold = sla.GetThreshold(LTSLA.LoadCriteriaSection.Between2);

                title = string.Format(Translate("between"), threshold.StartLoadValue, threshold.EndLoadValue);
                listComplexLoad.Columns.FindByUniqueName("Between2").HeaderText = title;
                lblBetween2ApplyAll.Text = title; 
            }

            if (sla.GetThreshold(LTSLA.LoadCriteriaSection.Between3) != null)
            {               
                listComplexLoad.Columns.FindByUniqueName("Between3").Visible = true;
                cellApplyAllBetween3Title.Visible = cellApplyAllBetween3.Visible = true;

                LTSLA.Threshold threshold = sla.GetThreshold(LTSLA.LoadCriteriaSection.Between3);
                title = string.Format(Translate("between"), threshold.StartLoadValue, threshold.EndLoadValue);
                listComplexLoad.Columns.FindByUniqueName("Between3").HeaderText = title;
                lblBetween3ApplyAll.Text = title;                 
            }

            // Greater than column
            double greaterThanEqualEndLoadValue = sla.GetThreshold(LTSLA.LoadCriteriaSection.GreaterThanEqual).StartLoadValue;
            // Unlike the LessThan header, this one uses StartLoadValue, the lower bound of the top
            // section, so 50 gives ">= 50".
            title = string.Format(">= {0}", greaterThanEqualEndLoadValue);
            listComplexLoad.Columns.FindByUniqueName("GreaterThanOrEqual").HeaderText = title;
            lblGreaterThanOrEqualApplyAll.Text = title;

            // Puts the defined load-criteria sections, as JSON, into a hidden field that goes to
            // the browser with the page.
            hidLoadCriteriaValues.Value = sla.GetDefinedLoadCriteriaSectionsJSON();

            // Fake table
            var table = new DataTable();
            // These column names are the same strings as the grid column unique names looked up
            // above.
            table.Columns.Add("SubMeasurement", typeof(string));
            table.Columns.Add("Transaction", typeof(string));
            table.Columns.Add("LessThan", typeof(string));            
            table.Columns.Add("Between1", typeof(string));            
            table.Columns.Add("Between2", typeof(string));
            table.Columns.Add("Between3", typeof(string));
            table.Columns.Add("GreaterThanOrEqual", typeof(string)); 

            // For each complex LoadRule
            foreach (string key in sla.LoadRules.Keys)
            {
                DataRow row = table.NewRow();
                // Every between column is filled for each rule, even when that section is not
                // defined; only the visibility set above decides whether it shows.
                table.Rows.Add(row);

                row["SubMeasurement"] = sla.LoadRules[key].SubMeasurement;
                // The LoadRules key itself fills the Transaction column; ApplyToAllTransactions
                // passes the same keys to SetLoadCriteriaValue.
                row["Transaction"] = key;
                row["LessThan"] = sla.GetLoadCriteriaValue(key, LTSLA.LoadCriteriaSection.LessThan);                
                row["Between1"] = sla.GetLoadCriteriaValue(key, LTSLA.LoadCriteriaSection.Between1);
                row["Between2"] = sla.GetLoadCriteriaValue(key, LTSLA.LoadCriteriaSection.Between2);
                row["Between3"] = sla.GetLoadCriteriaValue(key, LTSLA.LoadCriteriaSection.Between3);
                row["GreaterThanOrEqual"] = sla.GetLoadCriteriaValue(key, LTSLA.LoadCriteriaSection.GreaterThanEqual);
            }

            return table;                               
        }

        /// <summary>
        /// Returns the data table for the summary simple load grid.
        /// </summary>
        /// <param name="sla">The simple load SLA definition.</param>
        /// <returns>The data table.</returns>
        private DataTable GetSLASummaryData(LTSLA.SLASimpleLoadDefinition sla)
        {
            listComplexLoad.Visible = true;
            ComplexLoadThresholdRow.Visible = true;

            // Fake table            
            var table = new DataTable
            {
                Columns =
                {
                    { "Transaction", typeof(string) }, 
                    { "LessThan", typeof(string) },                  
                    { "Between1", typeof(string) },                 
                    { "Between2", typeof(string) },
                    { "Between3", typeof(string) },                
                    { "GreaterThanOrEqual", typeof(string) }
                }
            };

            var row = table.NewRow();
            table.Rows.Add(row);

            // The single row applies to all transactions, so the Transaction column is hidden and
            // the table has no SubMeasurement column.
            listComplexLoad.Columns.FindByUniqueName("Transaction").Visible = false;

            // Less than column
            var thresholdPoint = sla.GetThresholdPoint(LTSLA.LoadCriteriaSection.LessThan);
            listComplexLoad.Columns.FindByUniqueName("LessThan").HeaderText =
                string.Format("< {0}", thresholdPoint.EndLoadValue);            
            // Cell values come from GetThresholdPoint, the same object LoadCriteriaValueChanged
            // writes to for simple load.
            row["LessThan"] = thresholdPoint.Value;            

            // Check if 'between' thresholds exists, and updates columns and titles.
            if (sla.GetThreshold(LTSLA.LoadCriteriaSection.Between1) != null)
            {
                // Presence is tested with GetThreshold, but the header and value come from
                // GetThresholdPoint for the same section.
                listComplexLoad.Columns.FindByUniqueName("Between1").Visible = true;

                thresholdPoint = sla.GetThresholdPoint(LTSLA.LoadCriteriaSection.Between1);
                listComplexLoad.Columns.FindByUniqueName("Between1").HeaderText = string.Format(Translate("between"), thresholdPoint.StartLoadValue, thresholdPoint.EndLoadValue);
                row["Between1"] = thresholdPoint.Value;                
            }

            if (sla.GetThreshold(LTSLA.LoadCriteriaSection.Between2) != null)
            {
                listComplexLoad.Columns.FindByUniqueName("Between2").Visible = true;

                thresholdPoint = sla.GetThresholdPoint(LTSLA.LoadCriteriaSection.Between2);
                listComplexLoad.Columns.FindByUniqueName("Between2").HeaderText = string.Format(Translate("between"), thresholdPoint.StartLoadValue, thresholdPoint.EndLoadValue);
                row["Between2"] = thresholdPoint.Value;                
            }

            if (sla.GetThreshold(LTSLA.LoadCriteriaSection.Between3) != null)
            {
                listComplexLoad.Columns.FindByUniqueName("Between3").Visible = true;

                thresholdPoint = sla.GetThresholdPoint(LTSLA.LoadCriteriaSection.Between3);
                listComplexLoad.Columns.FindByUniqueName("Between3").HeaderText = string.Format(Translate("between"), thresholdPoint.StartLoadValue, thresholdPoint.EndLoadValue);
                row["Between3"] = thresholdPoint.Value;                
            }

            // Greater than column
            thresholdPoint = sla.GetThresholdPoint(LTSLA.LoadCriteriaSection.GreaterThanEqual);
            // As in the complex grid, the top section is titled by its start load.
            listComplexLoad.Columns.FindByUniqueName("GreaterThanOrEqual").HeaderText = string.Format(">= {0}", thresholdPoint.StartLoadValue);            
            row["GreaterThanOrEqual"] = thresholdPoint.Value;

            return table;        
        }

        #region Percentile
        /// <summary>
        /// Handles the sla percentile change.
        /// </summary>
        /// <param name="sender">The control who invoke the event.</param>
        /// <param name="e">The event args.</param>
        private void txtPercentile_TextChanged(object sender, EventArgs e)
        {          
            int value = 0;

            TextBox txtThresholdValue = sender as TextBox;
            
            // An empty box counts as 0; Convert.ToInt32 accepts only whole numbers, so "95.5" or
            // other non-integer text throws FormatException.
            if (!string.IsNullOrEmpty(txtThresholdValue.Text))
            {
                value = Convert.ToInt32(txtThresholdValue.Text);
            }

            var percentileDefinition = Wizard.GetDesignLoadTest.SLA.NewSLADefinition as LTSLA.SLAPercentileDefinition;

            percentileDefinition.SetPercentile(value);

            // Rebind refreshes the grid after the percentile changed, since Page_Load bound it
            // with the old header and values.
            listPercentile.Columns.FindByUniqueName("Threshold").HeaderText = string.Format(Translate("Percentile"), value);
            listPercentile.Rebind();
        }

        /// <summary>
        /// Updated all transactions Percentile grid.
        /// </summary>
        /// <param name="sender">The control who invoke the event.</param>
        /// <param name="e">The event args.</param>
        protected void ApplayAll_Click(object sender, EventArgs e)
        {
            // Every rule gets the same value, and an empty box gives 0; DataBind then shows the
            // new values.
            double value = 0;

            if (!string.IsNullOrEmpty(txtPercentileAll.Text))
            {
                value = Convert.ToDouble(txtPercentileAll.Text);
            }

            var percentileDefinition = Wizard.GetDesignLoadTest.SLA.NewSLADefinition as LTSLA.SLAPercentileDefinition;

            foreach (PercentileRule rule in percentileDefinition.LoadRules.Values)
            {
                rule.Value = value;
            }

            listPercentile.DataBind();
        }
        #endregion

        #region Complex Load, Simple Load
        /// <summary>
        /// Updates the load criteria value from the grid.
        /// </summary>
        /// <param name="sender">The control who invoke the event.</param>
        /// <param name="e">The event args.</param>
        protected void LoadCriteriaValueChanged(object sender, EventArgs e)
        {
            // Dispatches on the definition's RulesGroup: complex load updates one transaction in
            // one section, simple load updates one section for all transactions, and percentile
            // updates one transaction's rule.
            double value = 0;

            TextBox txtThresholdValue = sender as TextBox;
            
            if (!string.IsNullOrEmpty(txtThresholdValue.Text))
            {
                value = Convert.ToDouble(txtThresholdValue.Text);
            }

            // Complex load
            if (Wizard.GetDesignLoadTest.SLA.NewSLADefinition.RulesGroup == RulesGroup.LoadCriteria)
            {
                // Complex load with transaction
                string transactionName = txtThresholdValue.Attributes["Transaction"];

                // The section name comes from the text box's LoadCriteriaSection attribute; a
                // missing or unknown name makes Enum.Parse throw.
                LTSLA.LoadCriteriaSection section = (LTSLA.LoadCriteriaSection)Enum.Parse(typeof(LTSLA.LoadCriteriaSection), txtThresholdValue.Attributes["LoadCriteriaSection"]);
                var complexLoadDefinition = Wizard.GetDesignLoadTest.SLA.NewSLADefinition as LTSLA.SLAComplexLoadDefinition;
                
                complexLoadDefinition.SetLoadCriteriaValue(transactionName, section, value);
            }            
            // Simple load
            else if (Wizard.GetDesignLoadTest.SLA.NewSLADefinition.RulesGroup == RulesGroup.Load)
            {
                var section = (LTSLA.LoadCriteriaSection)Enum.Parse(typeof(LTSLA.LoadCriteriaSection), txtThresholdValue.Attributes["LoadCriteriaSection"]);
                var simpleLoadDefinition = Wizard.GetDesignLoadTest.SLA.NewSLADefinition as LTSLA.SLASimpleLoadDefinition;
                
                // All transactions threshold
                simpleLoadDefinition.GetThresholdPoint(section).Value = value;
            }
            // Percentile
            else if (Wizard.GetDesignLoadTest.SLA.NewSLADefinition.RulesGroup == RulesGroup.Percentile)
            {
                // Percentile
                string transactionName = txtThresholdValue.Attributes["Transaction"];
                
                var percentileDefinition = Wizard.GetDesignLoadTest.SLA.NewSLADefinition as LTSLA.SLAPercentileDefinition;
                
                // Rule keys join the measurement type name and the transaction, so transaction
                // Login gives "Percentile_Login"; a key that is not in LoadRules leaves every rule
                // unchanged.
                string key = string.Format("{0}_{1}", LTSLA.MeasurementType.Percentile, transactionName);

                PercentileRule percentileRule;
                if (percentileDefinition.LoadRules.TryGetValue(key, out percentileRule))
                {
                    percentileRule.Value = value;
                }                        
            }
        }

        /// <summary>
        /// Apply values from ApplyAll row to all transactions in the table.
        /// </summary>
        /// <param name="sender">The control who invoke the event.</param>
        /// <param name="e">The event args.</param>
        protected void ApplyToAllTransactions(object sender, EventArgs e)
        {
            // Fills every transaction's rule from the apply-all boxes, one section at a time.
            LTSLA.SLAComplexLoadDefinition  slaComplexLoadDefinition = Wizard.GetDesignLoadTest.SLA.NewSLADefinition as LTSLA.SLAComplexLoadDefinition;                        

            foreach (string key in slaComplexLoadDefinition.LoadRules.Keys)
            {
                double newValue;
                // TryParse leaves 0 when the text is empty or not a number, so such a box sets the
                // section to 0 for all transactions; the text is parsed again for each key, with
                // the same result.
                double.TryParse(this.txtLessThanApplyAll.Text, out newValue);

                slaComplexLoadDefinition.SetLoadCriteriaValue(key, LTSLA.LoadCriteriaSection.LessThan, newValue);
            }

            // Between sections are applied only when the definition has them, while LessThan and
            // GreaterThanEqual are applied in every case.
            if (slaComplexLoadDefinition.GetThreshold(LTSLA.LoadCriteriaSection.Between1) != null)
            {
                foreach (string key in slaComplexLoadDefinition.LoadRules.Keys)
                {
                    double newValue;
                    double.TryParse(this.txtBetween1ApplyAll.Text, out newValue);

                    slaComplexLoadDefinition.SetLoadCriteriaValue(key, LTSLA.LoadCriteriaSection.Between1, newValue);
                }                
            }

            if (slaComplexLoadDefinition.GetThreshold(LTSLA.LoadCriteriaSection.Between2) != null)
            {
                foreach (string key in slaComplexLoadDefinition.LoadRules.Keys)
                {
                    double newValue;
                    double.TryParse(this.txtBetween2ApplyAll.Text, out newValue);

                    slaComplexLoadDefinition.SetLoadCriteriaValue(key, LTSLA.LoadCriteriaSection.Between2, newValue);
                }                
            }
            
            if (slaComplexLoadDefinition.GetThreshold(LTSLA.LoadCriteriaSection.Between3) != null)
            {
                foreach (string key in slaComplexLoadDefinition.LoadRules.Keys)
                {
                    double newValue;
                    double.TryParse(this.txtBetween3ApplyAll.Text, out newValue);

                    slaComplexLoadDefinition.SetLoadCriteriaValue(key, LTSLA.LoadCriteriaSection.Between3, newValue);
                }                
            }

            foreach (string key in slaComplexLoadDefinition.LoadRules.Keys)
            {
                double newValue;
                double.TryParse(this.txtGreaterThanOrEqualApplyAll.Text, out newValue);

                slaComplexLoadDefinition.SetLoadCriteriaValue(key, LTSLA.LoadCriteriaSection.GreaterThanEqual, newValue);
            }

            // Rebuilds the table and rebinds because Page_Load bound the grid before these values
            // changed.
            listComplexLoad.DataSource = this.GetSLASummaryData(slaComplexLoadDefinition);
            listComplexLoad.DataBind();
        } 
        #endregion 
        #endregion
    }
}
