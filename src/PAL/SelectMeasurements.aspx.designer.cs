namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    public partial class SelectMeasurements
    {
        protected global::System.Web.UI.HtmlControls.HtmlTableCell measurmentTypes;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::Telerik.Web.UI.RadTreeView dataTypes;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::Telerik.Web.UI.RadTabStrip RadTabStrip1;

        protected global::Telerik.Web.UI.RadMultiPage RadMultiPage1;

        protected global::Telerik.Web.UI.RadPageView PageView1;

        protected global::System.Web.UI.WebControls.Label messageLabel2;

        protected global::System.Web.UI.UpdatePanel updatePanel1;

        protected global::Telerik.Web.UI.RadGrid Msrs;

        protected global::Telerik.Web.UI.RadPageView PageView2;

        protected global::System.Web.UI.WebControls.Label messageLabel;

        protected global::System.Web.UI.UpdatePanel updatePanelPercentage;

        protected global::Telerik.Web.UI.RadGrid reportItemsGrid;

        protected HelpButton btnHelp;

        protected global::System.Web.UI.UpdatePanel ButtonsUpdatePanel;

        protected global::System.Web.UI.WebControls.Button btnApply;

        protected global::System.Web.UI.WebControls.Button btnBackToFilter;

        protected global::System.Web.UI.WebControls.Button btnClose;
    }
}
