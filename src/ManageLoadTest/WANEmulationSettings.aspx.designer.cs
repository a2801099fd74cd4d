using IXVEVO.PC.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class WANEmulationSettings
    {
        protected global::System.Web.UI.WebControls.ObjectDataSource os;
        protected global::System.Web.UI.UpdatePanel UpdatePanelGrid;
        protected global::IXVEVO.PC.Web.UI.WebControls.FilteredGridView gridview;
        protected global::System.Web.UI.WebControls.Label lblEmulationInfo;
        protected global::System.Web.UI.UpdatePanel UpdatePanelEmulationInfo;
        protected global::System.Web.UI.WebControls.CheckBox chkEnable;
        protected global::System.Web.UI.WebControls.Label lblLocationName;
        protected global::System.Web.UI.WebControls.TextBox txtLocationName;
        protected global::System.Web.UI.WebControls.Button btnAdvanced;
        protected global::System.Web.UI.WebControls.Button btnSaveChanges;
        protected global::System.Web.UI.WebControls.Button btnResetChanges;
        protected global::System.Web.UI.WebControls.HiddenField HiddenFieldConfigXML;
        protected global::System.Web.UI.WebControls.HiddenField HiddenFieldEmulationXML;
        protected global::System.Web.UI.WebControls.HiddenField HiddenFieldIpListCount;
        protected global::System.Web.UI.WebControls.HiddenField HidIsChangeWasMade;
        protected global::System.Web.UI.WebControls.Button btnClose;
        protected HelpButton btnHelp;
    }
}
