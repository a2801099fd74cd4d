namespace IXVEVO.PC.Web.UI.UserSite.License
{
    public partial class AddLicenseFromFile
    {
        protected global::System.Web.UI.HtmlControls.HtmlTable tblFromFile;
        protected global::System.Web.UI.WebControls.Label lblLicenseFile;
        protected global::Telerik.Web.UI.RadUpload RadUpload1;
        protected global::System.Web.UI.WebControls.Button btnView;
        protected global::System.Web.UI.WebControls.Label lblLicensesFilePathTitle;
        protected global::System.Web.UI.WebControls.Label lblLicensesFilePath;
        protected global::System.Web.UI.WebControls.Label lblSelectLicenses;
        protected global::System.Web.UI.UpdatePanel UpdatePanelLicensesList;
        protected global::Telerik.Web.UI.RadToolBar licensesToolbar;
        protected global::Telerik.Web.UI.RadGrid LicensesList;
        protected global::System.Web.UI.UpdatePanel UpdatePanelNote;
        protected global::System.Web.UI.WebControls.Label lblMessagesTitle;
        protected global::System.Web.UI.WebControls.ValidationSummary validationSummary;
        protected global::System.Web.UI.WebControls.Label lblNote;
        protected global::System.Web.UI.WebControls.Button btnInstall;
        protected global::System.Web.UI.WebControls.Button Button1;
    }
}
