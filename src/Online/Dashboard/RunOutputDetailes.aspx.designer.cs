namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard
{
    public partial class RunOutputDetailes
    {
        protected global::System.Web.UI.UpdatePanel ToolBarDisplayUpdatePanel;

        protected global::Telerik.Web.UI.RadToolBar ToolBar;

        protected global::Telerik.Web.UI.RadAjaxLoadingPanel RadAjaxOutputDetailesLoadingPanel;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::Telerik.Web.UI.RadGrid RunOutputDetailesRadGrid;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.Label txtMessageDetails;

        protected HelpButton btnHelp;

        protected global::System.Web.UI.WebControls.Button _btnCancel;
    }
}
