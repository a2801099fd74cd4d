using IXVEVO.PC.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class ConfigureHostDemands
    {
        protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;
        protected global::System.Web.UI.WebControls.Label lblExplanation;
        protected global::AjaxControlToolkit.AnimationExtender MyExtender;
        protected global::System.Web.UI.WebControls.Button btnFictiveAnimationTarget;
        protected global::System.Web.UI.WebControls.TextBox txtAddHosts;
        protected global::System.Web.UI.WebControls.Button AddHosts;
        protected global::System.Web.UI.WebControls.Button AddHostsCancel;
        protected global::Telerik.Web.UI.RadSplitter RadSplitter2;
        protected global::Telerik.Web.UI.RadPane lgPane;
        protected global::System.Web.UI.WebControls.Label lblLoadGenerators;
        protected global::Telerik.Web.UI.RadToolBar lgToolbar;
        protected global::Telerik.Web.UI.RadToolBarButton toolAdd;
        protected global::Telerik.Web.UI.RadListBox treeLoadGenerators;
        protected global::Telerik.Web.UI.RadSplitBar RadSplitbar1;
        protected global::Telerik.Web.UI.RadPane hostPropertiesPane;
        protected global::System.Web.UI.WebControls.Label lblDemands;
        protected global::System.Web.UI.WebControls.Table tblDemands;
        protected global::System.Web.UI.WebControls.Label lblLocation;
        protected global::Telerik.Web.UI.RadComboBox cmbLocation;
        protected global::System.Web.UI.WebControls.Label lblHostProperties;
        protected global::Telerik.Web.UI.RadTreeView treeHostProperties;
        protected global::System.Web.UI.WebControls.TableRow rowVirtualLocation;
        protected global::System.Web.UI.WebControls.Label lblVirtualLocation;
        protected global::Telerik.Web.UI.RadComboBox cmbVirtualLocation;
        protected global::System.Web.UI.WebControls.ImageButton btnRemoveVirtualLocation;
        protected global::System.Web.UI.WebControls.Button btnTerminalServices;
        protected HelpButton HelpButton1;
        protected global::System.Web.UI.WebControls.HiddenField HidChangeWasMade;
        protected global::System.Web.UI.WebControls.Button btnOK;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::Telerik.Web.UI.RadAjaxLoadingPanel LoadingPanel1;
    }
}
