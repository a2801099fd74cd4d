namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class CreateAnalysisTemplate
    {
        protected global::System.Web.UI.WebControls.Panel PanelCreate;
        protected global::System.Web.UI.UpdatePanel UpdatePanel2;
        protected global::System.Web.UI.WebControls.Label lblName;
        protected global::System.Web.UI.WebControls.TextBox txtName;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trMPTree;
        protected global::System.Web.UI.WebControls.Label lblAnalysisTemplate;
        protected global::System.Web.UI.WebControls.PlaceHolder placeHolderAnalysisTemplate;
        protected global::System.Web.UI.WebControls.Label lblDescription;
        protected global::System.Web.UI.WebControls.TextBox txtDescription;
        protected global::System.Web.UI.WebControls.Label lblMessagesTitle;
        protected global::System.Web.UI.WebControls.Label lblMessages;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RVAnalysisTemplateName;
        protected global::System.Web.UI.WebControls.Button btnOK;
        protected global::System.Web.UI.WebControls.Button btnClose;
    }
}
