namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    public partial class ReportsTab
    {
        protected global::System.Web.UI.WebControls.Label SelectReport;
        protected global::Telerik.Web.UI.RadComboBox RadComboBoxSelectReport;
        protected global::Telerik.Web.UI.RadToolBar toolbar1;
    }
}
