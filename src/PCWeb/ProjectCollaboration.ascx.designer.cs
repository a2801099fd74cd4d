namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class ProjectCollaboration
    {
        protected global::System.Web.UI.WebControls.ObjectDataSource os;
        protected global::System.Web.UI.WebControls.ImageButton btnAddNewProjectItemMPE;
        protected global::Telerik.Web.UI.RadRotator RadRotator1;
        protected global::System.Web.UI.WebControls.Panel PanelAddNewProjectItem;
        protected global::System.Web.UI.UpdatePanel updatePanelController;
        protected global::System.Web.UI.WebControls.Label lblSelectController;
        protected global::System.Web.UI.WebControls.Image imgName;
        protected global::System.Web.UI.WebControls.Label lblName;
        protected global::System.Web.UI.WebControls.TextBox txtName;
        protected global::System.Web.UI.WebControls.Image imgURL;
        protected global::System.Web.UI.WebControls.Label lblURL;
        protected global::System.Web.UI.WebControls.TextBox txtURL;
        protected global::System.Web.UI.WebControls.Image imgDescription;
        protected global::System.Web.UI.WebControls.Label lblDescription;
        protected global::Telerik.Web.UI.RadEditor RadEditorDescription;
        protected global::System.Web.UI.WebControls.Button btnOk;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Button btnHelp;
        protected global::AjaxControlToolkit.ModalPopupExtender MPEAddNewProject;
    }
}
