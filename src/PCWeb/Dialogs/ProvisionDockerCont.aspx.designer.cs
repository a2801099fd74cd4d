namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class ProvisionDockerCont
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
