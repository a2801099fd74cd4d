namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.PropertiesControls
{
    public partial class CaApmPropertiesControl
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanelSiSProperties;
        protected global::System.Web.UI.WebControls.Label LabelServer;
        protected global::System.Web.UI.WebControls.TextBox TxtServer;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator ServerFieldValidator;
        protected global::System.Web.UI.WebControls.CustomValidator CustomValidator1;
        protected global::System.Web.UI.WebControls.Label AgentNameLabel;
        protected global::System.Web.UI.WebControls.TextBox TxtAgentName;
        protected global::System.Web.UI.WebControls.Label LabelPort;
        protected global::System.Web.UI.WebControls.TextBox TxtPort;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegExpValidator;
        protected global::System.Web.UI.WebControls.CheckBox ChkHttps;
        protected global::System.Web.UI.WebControls.Label LabelToken;
        protected global::System.Web.UI.WebControls.TextBox TxtToken;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator TokenFieldValidator;
        protected global::System.Web.UI.WebControls.CustomValidator CustomValidator3;
    }
}
