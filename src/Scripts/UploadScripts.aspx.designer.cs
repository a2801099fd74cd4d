namespace IXVEVO.PC.Web.UI.UserSite.Scripts
{
    public partial class UploadScripts
    {
        protected global::System.Web.UI.WebControls.Panel IsLimitedProjectPanel;

        protected global::System.Web.UI.WebControls.Label lblLimitedProjectText;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divDialogHeader;

        protected global::System.Web.UI.WebControls.Label dialogTitle;

        protected global::System.Web.UI.WebControls.Label lblUploadTo;

        protected global::System.Web.UI.UpdatePanel UpdatePanel2;

        protected global::System.Web.UI.WebControls.PlaceHolder placeHolderTestPlan;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UploadContainer;

        protected global::Telerik.Web.UI.RadAsyncUpload AsyncScriptUploadControl;

        protected global::System.Web.UI.WebControls.Label lbluploadSettings;

        protected global::System.Web.UI.WebControls.Label lblExistingOptions;

        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton radioButtonsRename;

        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton radioButtonsOverwrite;

        protected global::System.Web.UI.WebControls.Label lblUploadMethod;

        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton radioButtonUploadAll;

        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton radioButtonRunTime;

        protected global::System.Web.UI.WebControls.Label lblVersioning;

        protected global::IXVEVO.PC.Web.UI.UserSite.General.CheckBoxHPX checkBoxbVersion;

        protected global::System.Web.UI.WebControls.Label lblZipNote;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divActionsPane;

        protected HelpButton btnHelp;

        protected global::System.Web.UI.WebControls.Button ctl00_PageContent_SubmitButton;

        protected global::System.Web.UI.WebControls.Button btnClose;
    }
}
