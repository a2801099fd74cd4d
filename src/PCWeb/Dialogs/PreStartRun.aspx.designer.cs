namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class PreStartRun
    {
        protected global::System.Web.UI.WebControls.Label lblDescription;

        protected global::Telerik.Web.UI.RadToolBar TestInstanceToolBar;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divTestSetTree;

        protected TestSetsTree TestSetTreeControl;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divTestInstancesGrid;

        protected global::Telerik.Web.UI.RadGrid gridTestInstances;

        protected global::Telerik.Web.UI.RadWindowManager RadWindowManager1;

        protected global::System.Web.UI.WebControls.HiddenField HidSelectedTestSetId;

        protected global::System.Web.UI.WebControls.HiddenField HidSelectedTestInstanceId;

        protected global::System.Web.UI.WebControls.HiddenField HidSelectedTestId;

        protected global::System.Web.UI.WebControls.Button btnRun;

        protected global::System.Web.UI.WebControls.Button btnAssign;

        protected global::System.Web.UI.WebControls.Button btnAssignAndRun;
    }
}
