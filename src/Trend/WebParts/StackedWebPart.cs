/*
 * Provides the trend web part for the stacked view. Init loads the stacked view control and passes
 * it this part's ID. Three per-user display settings are exposed to the web part framework, which
 * stores them and lets users edit them.
 */
using System.Diagnostics.CodeAnalysis;
using System.Web.UI.WebControls.WebParts;
using IXVEVO.PC.Trending.Business.WebPartManagement;
using IXVEVO.PC.Trending.Presentation.Layout;

namespace IXVEVO.PC.Web.UI.UserSite.Trend.WebParts
{
    #region SuppressMessage

    [SuppressMessage("Microsoft.Maintainability",
        "CA1502:AvoidExcessiveComplexity",
        Justification = "Generated Code.")]

    [SuppressMessage("Microsoft.Maintainability",
        "CA1506:AvoidExcessiveClassCoupling",
        Justification = "Generated Code.")]
    #endregion
	public class StackedWebPart : TrendWebPart
	{
		public WebPartElement Definition { get; set; }

		/// <summary>
		/// The legend starts enabled through this backing field, while 3D and label-as-value start
		/// false as plain auto-properties.
		/// </summary>
		private bool _legendEnabled = true;

        [Personalizable(true)]
        [WebBrowsable(true)]
        public bool LegendEnabled
        {
			get { return _legendEnabled; }
			set { _legendEnabled = value; }
		}

        [Personalizable(true)]
        [WebBrowsable(true)]
		public bool Is3DEnabled { get; set; }

        [Personalizable(true)]
        [WebBrowsable(true)]
        public bool IsShowLabelAsValue { get; set; }

		protected override void OnInit(System.EventArgs e)
		{
			base.OnInit(e);
			((IXVEVO.PC.Trending.Presentation.TrendingUserControlBase)Page.LoadControl("~/Trend//StackedViewControl.ascx")).WebPartID = this.ID;
		}
	}
}
