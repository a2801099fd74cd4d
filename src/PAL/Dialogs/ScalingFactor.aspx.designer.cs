namespace IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs
{
	public partial class ScalingFactor
	{
		protected global::System.Web.UI.UpdatePanel UpdatePanellist;
		protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCompensateDuration;
		protected global::System.Web.UI.WebControls.Label lblDurationSectionHeader;
		protected global::System.Web.UI.WebControls.Label lblDurationSectionNote;
		protected global::System.Web.UI.WebControls.CheckBox chkCompensateDuration;
		protected global::System.Web.UI.WebControls.Label lblCompensateDuration;
		protected global::System.Web.UI.HtmlControls.HtmlGenericControl divScalingFactor;
		protected global::System.Web.UI.WebControls.Label lblScalingSectionHeader;
		protected global::System.Web.UI.WebControls.Label lblScalingSectionNote;
		protected global::Telerik.Web.UI.RadGrid ScalingFactorGrid;
		protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFactorsSimulation;
		protected global::System.Web.UI.WebControls.Label lblFactorsSimulationSectionHeader;
		protected global::System.Web.UI.WebControls.Label lblFactorsSimulationSectionNote;
		protected global::Telerik.Web.UI.RadGrid factorsSimulationGrid;
		protected HelpButton HelpButton1;
		protected global::System.Web.UI.UpdatePanel ButtonsUpdatePanel;
		protected global::System.Web.UI.WebControls.Button btnOK;
		protected global::System.Web.UI.WebControls.Button btnCancel;
	}
}
