namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
	public partial class SetThreshold
	{
		protected global::System.Web.UI.UpdatePanel UpdatePanellist;

		protected global::AjaxControlToolkit.ModalPopupExtender MPEColorPicker;

		protected global::System.Web.UI.WebControls.HiddenField EmptyControl;

		protected global::System.Web.UI.WebControls.Panel PanelColorPickerControl;

		protected global::IXVEVO.PC.Web.UI.UserSite.Common.ColorPicker ColorPickerControl;

		protected global::System.Web.UI.WebControls.Label lblNote;

		protected global::System.Web.UI.WebControls.Table list;

		protected global::System.Web.UI.WebControls.Label lblErrMsg;

		protected HelpButton btnHelp;

		protected global::System.Web.UI.WebControls.Button btnOK;

		protected global::System.Web.UI.WebControls.Button btnCancel;

		protected global::System.Web.UI.WebControls.Button btnRefreshLayout;
	}
}
