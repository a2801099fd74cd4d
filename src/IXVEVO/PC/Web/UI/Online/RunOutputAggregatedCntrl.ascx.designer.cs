namespace IXVEVO.PC.Web.UI.Online
{
    public partial class RunOutputAggregatedCntrl
    {
        protected global::System.Web.UI.UpdatePanel RunOutputUpdatePanel;

        protected global::System.Web.UI.WebControls.HiddenField hidPageSize;

        protected global::System.Web.UI.WebControls.Button btnPageSizeChange;

        protected global::Telerik.Web.UI.RadGrid RunOutputRadGrid;
    }
}
