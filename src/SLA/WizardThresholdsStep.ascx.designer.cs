namespace IXVEVO.PC.Web.UI.UserSite.SLA
{
    public partial class WizardThresholdsStep
    {
        protected global::System.Web.UI.WebControls.Label Title;

        protected global::System.Web.UI.WebControls.Label lblThresholdInfo;

        protected global::System.Web.UI.WebControls.Label SelectedMsr;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow SimpleThresholdRow;

        protected global::System.Web.UI.WebControls.Label lblThreshold;

        protected global::System.Web.UI.WebControls.TextBox txtThreshold;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow ComplexLoadThresholdRow;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow rowApplyAll;

        protected global::System.Web.UI.WebControls.Label lblLessThanApplyAll;

        protected global::System.Web.UI.HtmlControls.HtmlTableCell cellApplyAllBetween1Title;

        protected global::System.Web.UI.WebControls.Label lblBetween1ApplyAll;

        protected global::System.Web.UI.HtmlControls.HtmlTableCell cellApplyAllBetween2Title;

        protected global::System.Web.UI.WebControls.Label lblBetween2ApplyAll;

        protected global::System.Web.UI.HtmlControls.HtmlTableCell cellApplyAllBetween3Title;

        protected global::System.Web.UI.WebControls.Label lblBetween3ApplyAll;

        protected global::System.Web.UI.WebControls.Label lblGreaterThanOrEqualApplyAll;

        protected global::System.Web.UI.WebControls.Label ApplyAllCell;

        protected global::System.Web.UI.WebControls.TextBox txtLessThanApplyAll;

        protected global::System.Web.UI.HtmlControls.HtmlTableCell cellApplyAllBetween1;

        protected global::System.Web.UI.WebControls.TextBox txtBetween1ApplyAll;

        protected global::System.Web.UI.HtmlControls.HtmlTableCell cellApplyAllBetween2;

        protected global::System.Web.UI.WebControls.TextBox txtBetween2ApplyAll;

        protected global::System.Web.UI.HtmlControls.HtmlTableCell cellApplyAllBetween3;

        protected global::System.Web.UI.WebControls.TextBox txtBetween3ApplyAll;

        protected global::System.Web.UI.WebControls.TextBox txtGreaterThanOrEqualApplyAll;

        protected global::System.Web.UI.WebControls.Button btnApplyAll;

        protected global::Telerik.Web.UI.RadGrid listComplexLoad;

        protected global::System.Web.UI.WebControls.HiddenField hidLoadCriteriaValues;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow PercentileThresholdRow;

        protected global::System.Web.UI.WebControls.Label lblPercentile;

        protected global::System.Web.UI.WebControls.TextBox txtPercentile;

        protected global::System.Web.UI.WebControls.Label lblApplytoAll;

        protected global::System.Web.UI.WebControls.TextBox txtPercentileAll;

        protected global::System.Web.UI.WebControls.Button btnAll;

        protected global::Telerik.Web.UI.RadGrid listPercentile;

        protected global::Telerik.Web.UI.RadInputManager RadInputManager1;
    }
}
