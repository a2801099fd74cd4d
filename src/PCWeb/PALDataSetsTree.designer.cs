namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class PALDataSetsTree
    {
        protected global::Telerik.Web.UI.RadTreeView treeView;

        protected global::Telerik.Web.UI.RadGrid treeGrid;

        protected global::Telerik.Web.UI.RadContextMenu menuFolder;

        protected global::Telerik.Web.UI.RadContextMenu menuItem;

        protected global::System.Web.UI.WebControls.HiddenField hidExpandedIDsList;
    }
}
