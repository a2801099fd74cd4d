namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class AddHost
    {
        protected global::System.Web.UI.UpdatePanel updatePanelHosts;
        protected global::System.Web.UI.WebControls.Label lblHostName;
        protected global::System.Web.UI.WebControls.TextBox txtHostName;
        protected global::AjaxControlToolkit.FilteredTextBoxExtender FilteredTextBoxExtender1;
        protected global::System.Web.UI.WebControls.Label lblHostInstallation;
        protected global::Telerik.Web.UI.RadComboBox radComboBoxHostInstallation;
        protected global::System.Web.UI.WebControls.Label lblEnableSSL;
        protected global::Telerik.Web.UI.RadComboBox radComboBoxSSL;
        protected global::System.Web.UI.WebControls.Label lblHostStatus;
        protected global::Telerik.Web.UI.RadComboBox radComboBoxHostStatus;
        protected global::System.Web.UI.WebControls.Label lblHostPurpose;
        protected global::Telerik.Web.UI.RadComboBox radComboBoxHostPurpose;
        protected global::System.Web.UI.WebControls.Label lblHostLocation;
        protected global::Telerik.Web.UI.RadComboBox radComboBoxHostLocation;
        protected global::System.Web.UI.WebControls.Label lblHostMil;
        protected global::Telerik.Web.UI.RadComboBox radComboBoxHostMIL;
        protected global::System.Web.UI.WebControls.Label lblHostAttributes;
        protected global::Telerik.Web.UI.RadComboBox radComboBoxHostAttributes;
        protected global::System.Web.UI.WebControls.Label lblHostPriority;
        protected global::Telerik.Web.UI.RadComboBox radComboBoxHostPriority;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl msgDiv;
        protected global::System.Web.UI.WebControls.Label lblMessagesTitle;
        protected global::System.Web.UI.WebControls.Image errorIcon;
        protected global::System.Web.UI.WebControls.Label lblNote;
        protected global::System.Web.UI.WebControls.Button btnOK;
        protected global::System.Web.UI.WebControls.Button btnClose;
    }
}
