/*
 * Provides the trend web part for the comparison table. During Init it loads the comparison table
 * view control and gives it this part's ID. It also carries two per-user settings, colour trends
 * and the difference mode, which the web part framework stores and lets users edit.
 */
using System.Diagnostics.CodeAnalysis;
using System.Web.UI.WebControls.WebParts;
using IXVEVO.PC.Trending.Business;
using IXVEVO.PC.Trending.Business.WebPartManagement;
using IXVEVO.PC.Trending.Presentation;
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
    public class ComparisonTableWebPart : TrendWebPart
	{
		private WebPartElement _definition;
	    /// <summary>
	    /// Colour trends are on by default; the diff mode starts at the enum's zero value because
	    /// its field has no initialiser.
	    /// </summary>
	    private bool _isColorTrends = true;
        private ComparisionDiffMode _comparisionDiffMode;

		public WebPartElement Definition
		{
			get { return _definition; }
			set { _definition = value; }
		}

		protected override void OnInit(System.EventArgs e)
		{
			base.OnInit(e);
            TrendingUserControlBase control = ((TrendingUserControlBase)Page.LoadControl("~/Trend//ComparisonTableViewControl.ascx"));
            // The control takes this part's ID as its WebPartID, so the ID must already be set
            // when Init runs.
            control.WebPartID = this.ID;
		}
        
        [Personalizable(true)]
        [WebBrowsable(true)]
	    public bool IsColorTrends
	    {
            get { return _isColorTrends; }
            set { _isColorTrends = value; }
	    }

        [Personalizable(true)]
        [WebBrowsable(true)]
        public ComparisionDiffMode ComparisionDiffMode
        {
            get { return _comparisionDiffMode; }
            set { _comparisionDiffMode = value; }
        }
	}
}
