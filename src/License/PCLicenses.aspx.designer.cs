namespace IXVEVO.PC.Web.UI.UserSite.License
{
    public partial class PCLicenses
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanelLicenseSummaryControl;

        protected LicPCSummary LicenseSummaryControl;

        protected global::System.Web.UI.WebControls.Label lblAllLicense;

        protected global::Telerik.Web.UI.RadContextMenu pasteMenu;

        protected global::Telerik.Web.UI.RadWindowManager RadWindowManager1;

        protected global::Telerik.Web.UI.RadWindow WindowLicenses;

        protected global::System.Web.UI.UpdatePanel UpdatePanelLicensesList;

        protected global::Telerik.Web.UI.RadToolBar licensesToolbar;

        protected global::Telerik.Web.UI.RadGrid LicensesList;

        protected global::System.Web.UI.WebControls.Button InvisibleRefreshButton;
    }
}
