namespace IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs
{
	public partial class SelectColumns
	{
		protected global::System.Web.UI.UpdatePanel UpdatePanelSelectColumns;
		protected global::System.Web.UI.WebControls.Label lblTitleAvailableColumns;
		protected global::Telerik.Web.UI.RadListBox listAvailableColumns;
		protected global::System.Web.UI.WebControls.Label lblTitleSelectedColumns;
		protected global::Telerik.Web.UI.RadListBox listSelectedColumns;
		protected HelpButton HelpButton1;
		protected global::System.Web.UI.WebControls.Button btnOK;
		protected global::System.Web.UI.WebControls.Button btnCancel;
		protected global::System.Web.UI.WebControls.HiddenField HidIsChangeWasMade;
	}
}
