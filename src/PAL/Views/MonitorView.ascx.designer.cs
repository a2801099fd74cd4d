namespace IXVEVO.PC.Web.UI.UserSite.PAL.Views
{
    public partial class MonitorView
    {
        protected global::System.Web.UI.WebControls.Label comparingToMesage;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMain;

        protected global::Telerik.Web.UI.RadGrid list;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divErr;

        protected global::System.Web.UI.WebControls.Label lblErr;
    }
}
