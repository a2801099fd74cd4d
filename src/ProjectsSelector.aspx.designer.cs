namespace IXVEVO.PC.Web.UI.UserSite {

    public partial class ProjectsSelector
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager scriptManager;

        protected global::System.Web.UI.WebControls.Label lblPageTitle;

        protected global::System.Web.UI.WebControls.Label lblAvaileable;

        protected global::System.Web.UI.WebControls.Label lblSelected;

        protected global::System.Web.UI.WebControls.Label lblFilter;

        protected global::System.Web.UI.WebControls.Button btnFilter;

        protected global::System.Web.UI.WebControls.HiddenField hidAvaileable;

        protected global::System.Web.UI.WebControls.ListBox lbAvailProjects;

        protected global::System.Web.UI.WebControls.HiddenField hidAssigned;

        protected global::System.Web.UI.WebControls.ListBox lbSelectedProjects;

        protected global::System.Web.UI.WebControls.Button btnOk;

        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
