using IXVEVO.PC.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class DuplicateScheduleSettingsMultiple
    {
        protected global::System.Web.UI.UpdatePanel UppDuplicateRTS;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.UpdatePanel SourceGroupUpdatePanel;
        protected global::System.Web.UI.WebControls.DropDownList ddlSourceGroup;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::Telerik.Web.UI.RadGrid RadGridTargetGroups;
        protected global::System.Web.UI.WebControls.Button btnOk;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Button btnApply;
        protected HelpButton btnHelp;
    }
}
