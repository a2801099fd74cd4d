namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.PropertiesControls
{
    public partial class AppDynamicsPropertiesControl
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanelSiSProperties;
        protected global::System.Web.UI.WebControls.Label LabelServer;
        protected global::System.Web.UI.WebControls.TextBox TxtServer;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator ServerFieldValidator;
        protected global::System.Web.UI.WebControls.CustomValidator CustomValidator1;
        protected global::System.Web.UI.WebControls.Label LabelPort;
        protected global::System.Web.UI.WebControls.TextBox TxtPort;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegExpValidator;
        protected global::System.Web.UI.WebControls.CheckBox ChkHttps;
        protected global::System.Web.UI.WebControls.Label LabelUserName;
        protected global::System.Web.UI.WebControls.TextBox TxtUserName;
        protected global::System.Web.UI.WebControls.Label LabelPassword;
        protected global::System.Web.UI.WebControls.TextBox TxtPassword;
        protected global::System.Web.UI.WebControls.Label LabelApplications;
        protected global::System.Web.UI.WebControls.DropDownList ddApplications;
        protected global::System.Web.UI.WebControls.Button GetApplications;
        protected global::System.Web.UI.WebControls.Label graphsNoteText;
        protected global::System.Web.UI.WebControls.LinkButton graphsNoteLink;
    }
}
