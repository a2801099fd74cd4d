using IXVEVO.PC.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs
{
    public partial class ExportPDF
    {
        protected global::System.Web.UI.WebControls.Label lblDetails;
        protected global::System.Web.UI.WebControls.Label lblReportTitle;
        protected global::System.Web.UI.WebControls.TextBox txtReportTitle;
        protected global::System.Web.UI.WebControls.Label lblAutor;
        protected global::System.Web.UI.WebControls.TextBox txtAutor;
        protected global::System.Web.UI.WebControls.Label lblRole;
        protected global::System.Web.UI.WebControls.TextBox txtRole;
        protected global::System.Web.UI.WebControls.Label lblOrganization;
        protected global::System.Web.UI.WebControls.TextBox txtOrganization;
        protected global::System.Web.UI.WebControls.Label lblSummary;
        protected global::System.Web.UI.WebControls.TextBox txtSummary;
        protected global::System.Web.UI.WebControls.Label lblLogo;
        protected global::System.Web.UI.WebControls.Image imgLogo;
        protected global::System.Web.UI.WebControls.CheckBox cbIncludeLogo;
        protected global::System.Web.UI.WebControls.FileUpload imgLogoUpload;
        protected global::System.Web.UI.WebControls.Label lblContent;
        protected global::System.Web.UI.UpdatePanel UpdatePanelList;
        protected global::System.Web.UI.WebControls.Table list;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator VRFName;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator VRFName2;
        protected HelpButton btnHelp;
        protected global::System.Web.UI.WebControls.Button btnOK;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::AjaxControlToolkit.FilteredTextBoxExtender filterReportTitle;
        protected global::AjaxControlToolkit.FilteredTextBoxExtender filterAutor;
        protected global::AjaxControlToolkit.FilteredTextBoxExtender filterRole;
        protected global::AjaxControlToolkit.FilteredTextBoxExtender filterOrganization;
        protected global::AjaxControlToolkit.FilteredTextBoxExtender filterSummary;
        protected global::System.Web.UI.WebControls.Button btnPreview;
    }
}
