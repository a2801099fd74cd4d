namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.PropertiesControls
{
    public partial class SNMPPropertiesControl
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanelSNMPProperties;
        protected global::System.Web.UI.WebControls.Label LabelServer;
        protected global::System.Web.UI.WebControls.TextBox TxtServer;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator ServerFieldValidator;
        protected global::System.Web.UI.WebControls.CustomValidator CustomValidator1;
        protected global::System.Web.UI.WebControls.CheckBox ChkSNMPLevels;
        protected global::System.Web.UI.WebControls.CheckBox ChkStringItem;
    }
}
