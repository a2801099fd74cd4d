namespace IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs
{
    public partial class MeasurementsMappingControl
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanelMapping;

        protected global::Telerik.Web.UI.RadToolBar toolbar;

        protected global::Telerik.Web.UI.RadGrid mappingList;

        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.Label lblName;

        protected global::System.Web.UI.WebControls.TextBox txtName;

        protected global::AjaxControlToolkit.FilteredTextBoxExtender filterName;

        protected global::System.Web.UI.WebControls.Label lblDesc;

        protected global::System.Web.UI.WebControls.TextBox txtDesc;

        protected global::AjaxControlToolkit.FilteredTextBoxExtender filterDesc;

        protected global::System.Web.UI.WebControls.Label lblMonitoredHostsMapping;

        protected global::System.Web.UI.WebControls.DropDownList ddlMonitoredHostsMapping;

        protected global::System.Web.UI.WebControls.Label lblDetailes;

        protected global::Telerik.Web.UI.RadGrid mappingDetails;

        protected global::System.Web.UI.WebControls.HiddenField hidMappingItems;

        protected global::System.Web.UI.WebControls.HiddenField hidChosenItems;

        protected global::System.Web.UI.WebControls.HiddenField hidCurrentSelectedValue;

        protected global::System.Web.UI.WebControls.HiddenField hidRowSelect;

        protected global::System.Web.UI.UpdatePanel UpdatePanelMsg;

        protected global::System.Web.UI.WebControls.Label lblMessagesTitle;

        protected global::System.Web.UI.WebControls.Label lblNote;

        protected global::System.Web.UI.UpdatePanel UpdatePanelButtons;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divActionsPane;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnCancel;

        protected HelpButton btnHelp;
    }
}
