namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class SelectTestSet
    {
        protected global::System.Web.UI.WebControls.Panel PanelSelectTestSet;

        protected global::System.Web.UI.WebControls.Label lblTestSetTitle;

        protected global::System.Web.UI.WebControls.PlaceHolder placeHolderSelectTestSet;

        protected global::System.Web.UI.WebControls.Label lblCreateMessagesTitle;

        protected global::System.Web.UI.WebControls.Label lblMessages;

        protected global::System.Web.UI.WebControls.Button btnSelectTestSetOK;

        protected global::System.Web.UI.WebControls.Button btnSelectTestSetCancel;
    }
}
