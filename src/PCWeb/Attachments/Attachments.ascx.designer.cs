namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Attachments
{
    public partial class Attachments
    {
        protected global::Telerik.Web.UI.RadToolBar AttachmentsToolbar;

        protected global::System.Web.UI.UpdatePanel AttachmentsGridPanel;

        protected global::Telerik.Web.UI.RadGrid AttachmentsGrid;

        protected global::System.Web.UI.WebControls.Button btnGridPopulator;

        protected global::System.Web.UI.WebControls.HiddenField selectedEntity;

        protected global::System.Web.UI.HtmlControls.HtmlInputFile fileInput;

        protected global::System.Web.UI.WebControls.TextBox postbackControl;
    }
}
