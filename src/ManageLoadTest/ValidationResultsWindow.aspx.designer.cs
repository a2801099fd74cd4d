using IXVEVO.PC.Web.UI.UserSite.Base;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class ValidationResultsWindow
    {
        protected global::Telerik.Web.UI.RadGrid validityTable;

        protected HelpButton HelpButton1;

        protected global::System.Web.UI.WebControls.Button btnClose;
    }
}
