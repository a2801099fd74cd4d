namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    public partial class EditViewControl
    {
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.WebControls.Label lblEditViewTitle;
        protected global::System.Web.UI.WebControls.Label lblTable;
        protected global::System.Web.UI.WebControls.Label lblStacked;
        protected global::System.Web.UI.WebControls.Image imgTable;
        protected global::System.Web.UI.WebControls.Image imgStacked;
        protected global::System.Web.UI.WebControls.Button btnOK;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.HiddenField HidActiveWebPartViewTypeID;
    }
}
