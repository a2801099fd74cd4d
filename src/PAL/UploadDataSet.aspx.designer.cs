namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    public partial class UploadDataSet
    {
        protected global::Telerik.Web.UI.RadAjaxLoadingPanel RadAjaxLoadingPanel1;

        protected global::Telerik.Web.UI.RadProgressManager Radprogressmanager1;

        protected global::System.Web.UI.WebControls.Panel disabledPanel;

        protected global::System.Web.UI.WebControls.Label lblUploading;

        protected global::Telerik.Web.UI.RadProgressArea ProgressArea1;

        protected global::System.Web.UI.WebControls.TextBox textName;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator nameValid;

        protected global::System.Web.UI.WebControls.TextBox textDescription;

        protected global::System.Web.UI.WebControls.Label lblSelectScripts;

        protected global::Telerik.Web.UI.RadUpload RadUpload1;

        protected global::System.Web.UI.WebControls.Label lblUploadTo;

        protected global::System.Web.UI.UpdatePanel UpdatePanel2;

        protected global::System.Web.UI.WebControls.PlaceHolder placeHolderTestPlan;

        protected global::System.Web.UI.WebControls.Label selectAppLabel;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::IXVEVO.PC.Web.UI.UserSite.General.CheckBoxHPX cbTakeNameFromPackage;

        protected global::Telerik.Web.UI.RadComboBox RadComboBoxApplication;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator applicationValidator;

        protected global::System.Web.UI.WebControls.Label lblMessagesTitle;

        protected global::System.Web.UI.WebControls.ValidationSummary validationSummary;

        protected global::System.Web.UI.WebControls.Label lblNote;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divActionsPane;

        protected global::IXVEVO.PC.Web.UI.UserSite.General.HelpButton btnHelp;

        protected global::System.Web.UI.WebControls.Button SubmitButton;

        protected global::System.Web.UI.WebControls.Button btnClose;
    }
}
