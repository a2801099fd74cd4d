namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class CandlestickViewControl
    {
        protected global::Dundas.Charting.WebControl.Chart Chart1;
    }
}
