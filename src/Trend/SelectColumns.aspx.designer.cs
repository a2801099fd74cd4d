namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class SelectColumns
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanelSelectColumns;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.Label lblGeneralAvailableTitle;

        protected global::System.Web.UI.WebControls.ListBox lbGeneralAvailable;

        protected global::System.Web.UI.WebControls.ImageButton imgGeneralRight;

        protected global::System.Web.UI.WebControls.ImageButton imgGeneralLeft;

        protected global::System.Web.UI.WebControls.Label lblGeneralVisibleTitle;

        protected global::System.Web.UI.WebControls.ListBox lbGeneralVisible;

        protected global::System.Web.UI.WebControls.Label lblWorkLoad;

        protected global::System.Web.UI.WebControls.Label lblAvailableWorkLoadTitle;

        protected global::System.Web.UI.WebControls.ListBox lbWorkLoadAvailable;

        protected global::System.Web.UI.WebControls.ImageButton imgWorkLoadRight;

        protected global::System.Web.UI.WebControls.ImageButton imgWorkLoadLeft;

        protected global::System.Web.UI.WebControls.Label lblVisibleWorkLoadTitle;

        protected global::System.Web.UI.WebControls.ListBox lbWorkLoadVisible;

        protected global::System.Web.UI.WebControls.Label lblPerformance;

        protected global::System.Web.UI.WebControls.Label lblAvailablePerformanceTitle;

        protected global::System.Web.UI.WebControls.ListBox lbPerformanceAvailable;

        protected global::System.Web.UI.WebControls.ImageButton imgPerformanceRight;

        protected global::System.Web.UI.WebControls.ImageButton imgPerformanceLeft;

        protected global::System.Web.UI.WebControls.Label lblVisiblePerformanceTitle;

        protected global::System.Web.UI.WebControls.ListBox lbPerformanceVisible;

        protected HelpButton btnHelp;

        protected global::System.Web.UI.WebControls.Button btnOK;

        protected global::System.Web.UI.WebControls.Button btnCancel;

        protected global::System.Web.UI.WebControls.HiddenField HidIsChangeWasMade;
    }
}
