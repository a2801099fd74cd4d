namespace IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs
{
	public partial class MeasurementsGroupingControl
	{
		protected global::System.Web.UI.UpdatePanel UpdatePanel1;
		protected global::Telerik.Web.UI.RadToolBar toolbar;
		protected global::Telerik.Web.UI.RadGrid groupingList;
		protected global::System.Web.UI.HtmlControls.HtmlGenericControl tblErr;
		protected global::System.Web.UI.WebControls.Label lblErr;
		protected global::System.Web.UI.WebControls.Label lblGroupDetails;
		protected global::System.Web.UI.WebControls.Label lblMeasurementsInGroup;
		protected global::System.Web.UI.WebControls.Label lblAllMeasurements;
		protected global::Telerik.Web.UI.RadTextBox txtName;
		protected global::Telerik.Web.UI.RadTextBox txtFilter;
		protected global::Telerik.Web.UI.RadButton btnFilter;
		protected global::System.Web.UI.WebControls.Label lblRegex;
		protected global::System.Web.UI.WebControls.CheckBox chkRegex;
		protected global::Telerik.Web.UI.RadListBox RadListBoxGroupedMeasurements;
		protected global::Telerik.Web.UI.RadListBox RadListBoxAllMeasurements;
		protected global::System.Web.UI.WebControls.HiddenField hidChosenGroupName;
		protected global::System.Web.UI.WebControls.HiddenField hidGroupsInMappings;
		protected global::System.Web.UI.UpdatePanel UpdatePanelMsgs;
		protected global::System.Web.UI.WebControls.Label lblMessages;
	}
}
