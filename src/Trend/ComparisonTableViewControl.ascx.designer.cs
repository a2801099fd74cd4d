namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
	public partial class ComparisonTableViewControl
	{
		protected global::System.Web.UI.UpdatePanel panelLine;

		protected global::System.Web.UI.WebControls.Button wpRefresh;

		protected global::Telerik.Web.UI.RadGrid list;

		protected global::System.Web.UI.HtmlControls.HtmlTable tblErr;

		protected global::System.Web.UI.WebControls.Label lblErr;
	}
}
