namespace IXVEVO.PC.Web.UI.UserSite.AnalysisTemplate
{
    public partial class UploadAttachment
    {
        protected global::Telerik.Web.UI.RadAjaxLoadingPanel RadAjaxLoadingPanel1;

        protected global::Telerik.Web.UI.RadProgressManager Radprogressmanager1;

        protected global::System.Web.UI.WebControls.Panel disabledPanel;

        protected global::System.Web.UI.WebControls.Label lblUploading;

        protected global::Telerik.Web.UI.RadProgressArea ProgressArea1;

        protected global::System.Web.UI.WebControls.Label lblSelectScripts;

        protected global::Telerik.Web.UI.RadUpload RadUpload1;

        protected global::System.Web.UI.WebControls.Label lblZipNote;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.Label lblMessagesTitle;

        protected global::System.Web.UI.WebControls.Label lblNote;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divActionsPane;

        protected HelpButton btnHelp;

        protected global::System.Web.UI.WebControls.Button SubmitButton;

        protected global::System.Web.UI.WebControls.Button btnClose;
    }
}
