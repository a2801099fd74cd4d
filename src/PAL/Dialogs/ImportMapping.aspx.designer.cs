namespace IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs
{
    public partial class ImportMapping
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::IXVEVO.PC.Web.UI.UserSite.PCWeb.PALReportsTree tree;
        protected global::System.Web.UI.WebControls.Label lblReportsNames;
        protected global::System.Web.UI.WebControls.HiddenField HidSelectedReportID;
        protected global::System.Web.UI.WebControls.HiddenField HidTridClicked;
        protected global::System.Web.UI.UpdatePanel UpdatePanel2;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divDataSetsMapping;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::Telerik.Web.UI.RadGrid reportItemsList;
        protected global::System.Web.UI.UpdatePanel UpdatePanelMsgs;
        protected global::System.Web.UI.WebControls.Label lblMessages;
        protected global::System.Web.UI.UpdatePanel UpdatePanelButtons;
        protected global::System.Web.UI.WebControls.Button btnOK;
        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
