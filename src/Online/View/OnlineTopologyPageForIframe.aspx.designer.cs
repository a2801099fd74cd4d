namespace IXVEVO.PC.Web.UI.UserSite.Online.View
{
    public partial class OnlineTopologyPageForIframe
    {
        protected global::IXVEVO.PC.Web.UI.Online.OnlineTopologyPreviewControl OnlineTopologyControl;
    }
}
