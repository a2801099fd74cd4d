namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class EditGroupRules
    {
        protected global::System.Web.UI.UpdatePanel updatePanelRules;
        protected global::System.Web.UI.WebControls.TextBox txtNewRule;
        protected global::System.Web.UI.WebControls.Button btnAdd;
        protected global::System.Web.UI.WebControls.ListBox lstGroupRules;
        protected global::System.Web.UI.WebControls.Button btnRemove;
        protected global::System.Web.UI.WebControls.Button btnClose;
        protected global::System.Web.UI.WebControls.HiddenField Hid_GroupHasRules;
        protected global::System.Web.UI.WebControls.HiddenField Hid_GroupRules;
    }
}
