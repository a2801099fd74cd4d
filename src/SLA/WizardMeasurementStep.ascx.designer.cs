namespace IXVEVO.PC.Web.UI.UserSite.SLA
{
    public partial class WizardMeasurementStep
    {
        protected global::System.Web.UI.WebControls.Label Title;

        protected global::System.Web.UI.WebControls.Label lblTitleSelectMeasurement;

        protected global::System.Web.UI.HtmlControls.HtmlTable tblMeasurement;

        protected global::System.Web.UI.WebControls.RadioButton Measurement1;

        protected global::System.Web.UI.WebControls.DropDownList ddlComplexLoad;

        protected global::System.Web.UI.WebControls.Label lblComplexLoad;

        protected global::System.Web.UI.WebControls.RadioButton Measurement3;

        protected global::System.Web.UI.WebControls.RadioButton Measurement4;

        protected global::System.Web.UI.WebControls.RadioButton Measurement5;

        protected global::System.Web.UI.WebControls.RadioButton Measurement6;

        protected global::System.Web.UI.WebControls.RadioButton Measurement7;
    }
}
