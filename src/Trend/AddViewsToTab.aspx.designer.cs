namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class AddViewsToTab
    {
        protected global::AjaxControlToolkit.ModalPopupExtender usermsg;
        protected global::System.Web.UI.WebControls.HiddenField hidmsg;
        protected global::System.Web.UI.WebControls.Panel Panelmsg;
        protected global::System.Web.UI.WebControls.Label lblheader;
        protected global::System.Web.UI.UpdatePanel lblmsgUpdatePanel;
        protected global::System.Web.UI.WebControls.Label lblalertmsg;
        protected global::System.Web.UI.WebControls.Button btClose;
        protected global::System.Web.UI.UpdatePanel UpdatePanellist;
        protected global::System.Web.UI.WebControls.Table listWebParts;
        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHolderExtenders;
        protected global::System.Web.UI.WebControls.Button btnAddToTab;
        protected global::System.Web.UI.WebControls.Button BtnClose;
        protected HelpButton btnHelp;
        protected global::Telerik.Web.UI.RadWindowManager RadWindowManager1;
    }
}
