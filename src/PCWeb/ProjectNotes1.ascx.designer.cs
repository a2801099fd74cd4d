namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class ProjectNotes1
    {
        protected global::System.Web.UI.UpdatePanel toolbarPanel;
        protected global::Telerik.Web.UI.RadToolBar loadTestToolbar;
        protected global::Telerik.Web.UI.RadToolBarButton toolEditorActionBtn;
        protected global::Telerik.Web.UI.RadEditor RadEditor1;
    }
}
