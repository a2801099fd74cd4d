namespace IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs
{
    public partial class SelectRunningTest
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::Telerik.Web.UI.RadToolBar toolbar;

        protected global::Telerik.Web.UI.RadGrid list;

        protected global::System.Web.UI.WebControls.Label lblselectTimeInterval;

        protected global::Telerik.Web.UI.RadComboBox comboSelectInterval;

        protected global::System.Web.UI.UpdatePanel UpdatePanelButtons;

        protected global::System.Web.UI.WebControls.Button btnOK;

        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
