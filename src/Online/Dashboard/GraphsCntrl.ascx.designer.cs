namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard
{
    public partial class GraphsCntrl
    {
        protected global::Telerik.Web.UI.RadSplitter graphsMainSplitter;

        protected global::Telerik.Web.UI.RadPane RunViewRadPane;

        protected global::IXVEVO.PC.Web.UI.Online.RunViewCntrl RunView;

        protected global::Telerik.Web.UI.RadPane bottomSlidingPane;

        protected global::Telerik.Web.UI.RadSlidingZone RadSlidingZone2;

        protected global::Telerik.Web.UI.RadSlidingPane RadSlidingPane2;

        protected global::IXVEVO.PC.Web.UI.Online.GraphListControl GraphList;

        protected global::Telerik.Web.UI.RadSlidingPane RadSlidingPaneTopology;

        protected global::Telerik.Web.UI.RadSlidingPane RadSlidingPaneDiagnostics;
    }
}
