namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.PropertiesControls
{
    public partial class TuxedoPropertiesControl
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanelTuxedoProperties;
        protected global::System.Web.UI.WebControls.Label LabelServer;
        protected global::System.Web.UI.WebControls.TextBox TxtServer;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator ServerFieldValidator;
        protected global::System.Web.UI.WebControls.Label LabelClient;
        protected global::System.Web.UI.WebControls.TextBox TxtClient;
        protected global::System.Web.UI.WebControls.Label LabelUserName;
        protected global::System.Web.UI.WebControls.TextBox TxtUserName;
        protected global::System.Web.UI.WebControls.Label LabelPassword;
        protected global::System.Web.UI.WebControls.TextBox TxtPassword;
    }
}
