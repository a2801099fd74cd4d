namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class PALFlow
    {
        protected global::System.Web.UI.WebControls.Table tblFlow;

        protected global::System.Web.UI.WebControls.Label lblFlowInfo;
    }
}
