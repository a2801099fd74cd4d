namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    public partial class AddViewsToTab
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanellist;

        protected global::System.Web.UI.WebControls.Table listWebParts;

        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHolderExtenders;

        protected global::System.Web.UI.WebControls.Button btnAddToTab;

        protected global::System.Web.UI.WebControls.Button BtnClose;

        protected global::IXVEVO.PC.Web.UI.UserSite.General.HelpButton btnHelp;
    }
}
