namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class DuplicateRTSettings
    {
        protected global::System.Web.UI.UpdatePanel UppDuplicateRTS;

        protected global::System.Web.UI.WebControls.Panel panelNoDuplication;

        protected global::System.Web.UI.WebControls.Label lblNoDuplication;

        protected global::System.Web.UI.WebControls.Panel panelDuplicate;

        protected global::System.Web.UI.WebControls.Label lblSelectGroups;

        protected global::Telerik.Web.UI.RadComboBox ddlSourceGroups;

        protected global::System.Web.UI.WebControls.Panel panelTargetNoGroups;

        protected global::System.Web.UI.WebControls.Label lblNoTargetGroups;

        protected global::System.Web.UI.WebControls.Panel panelTargetGroups;

        protected global::System.Web.UI.WebControls.Label lblTargetGroups;

        protected global::Telerik.Web.UI.RadGrid RadGridTargetGroups;

        protected HelpButton HelpButton1;

        protected global::System.Web.UI.WebControls.Button btnOk;

        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
