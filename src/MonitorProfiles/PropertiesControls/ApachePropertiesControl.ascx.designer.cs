namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.PropertiesControls
{
    public partial class ApachePropertiesControl
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanelApacheProperties;
        protected global::System.Web.UI.WebControls.Label LabelServer;
        protected global::System.Web.UI.WebControls.TextBox TxtServer;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator ServerFieldValidator;
        protected global::System.Web.UI.WebControls.CustomValidator CustomValidator1;
        protected global::System.Web.UI.WebControls.Label LabelUrl;
        protected global::System.Web.UI.WebControls.TextBox TxtUrl;
        protected global::System.Web.UI.WebControls.Label LabelPort;
        protected global::System.Web.UI.WebControls.TextBox TxtPort;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegExpValidator;
    }
}
