namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class CreateNewReport
    {
        protected global::System.Web.UI.UpdatePanel panelCreateNew;
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.WebControls.Label lblGeneralDetailsTitle;
        protected global::System.Web.UI.WebControls.Label lblNameTitle;
        protected global::System.Web.UI.WebControls.Label lblName;
        protected global::System.Web.UI.WebControls.TextBox txtName;
        protected global::AjaxControlToolkit.FilteredTextBoxExtender filterName;
        protected global::System.Web.UI.WebControls.Label lblDescription;
        protected global::System.Web.UI.WebControls.TextBox txtDescription;
        protected global::System.Web.UI.WebControls.Label lblContentsNLayout;
        protected global::System.Web.UI.WebControls.Table listTemplates;
        protected global::System.Web.UI.WebControls.HiddenField HidSelectedTemplateID;
        protected global::System.Web.UI.WebControls.Table listLayouts;
        protected global::System.Web.UI.WebControls.Label lblNameError;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RFVName;
        protected HelpButton HelpButton1;
        protected global::System.Web.UI.WebControls.Button btnCreate;
        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
