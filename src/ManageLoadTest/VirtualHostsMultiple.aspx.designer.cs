namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class VirtualHostsMultiple
    {
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Table TblVHosts;
        protected global::System.Web.UI.WebControls.Button btnAddHost;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Table TblGroups;
        protected global::System.Web.UI.UpdatePanel ButtonsUpdatePanel;
        protected global::System.Web.UI.WebControls.Button btnAdd;
        protected global::System.Web.UI.WebControls.Button btnRemove;
        protected global::System.Web.UI.WebControls.Button btnClose;
        protected global::System.Web.UI.WebControls.HiddenField hidSelectedHosts;
        protected global::System.Web.UI.WebControls.HiddenField hidSelectedGroups;
        protected global::System.Web.UI.WebControls.HiddenField hidHostsCount;
        protected global::System.Web.UI.WebControls.HiddenField hidGroupsCount;
        protected global::System.Web.UI.WebControls.HiddenField hidVHostNumber;
        protected global::System.Web.UI.WebControls.Button btnRefresh;
    }
}
