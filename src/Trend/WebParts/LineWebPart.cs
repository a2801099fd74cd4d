/*
 * Provides the trend web part for the line view. Init loads the line view control and hands it
 * this part's ID. A per-user LegendEnabled setting, on by default, is saved and made editable by
 * the web part framework.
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
    public class LineWebPart : TrendWebPart
    {
        public LineWebPart()
        {
        }

        public LineWebPart(string ID)
        {

        }

        public WebPartElement Definition { get; set; }

        protected override void OnInit(System.EventArgs e)
		{
			base.OnInit(e);
            var control = ((IXVEVO.PC.Trending.Presentation.TrendingUserControlBase)Page.LoadControl("~/Trend//LineViewControl.ascx"));
            control.WebPartID = this.ID;
		}

        private bool _legendEnabled = true;

        /// <summary>
        /// Personalizable makes the framework save the value per user, and WebBrowsable shows it in
        /// the browse editor.
        /// </summary>
        [Personalizable(true)]
        [WebBrowsable(true)]
        public bool LegendEnabled
        {
            get { return _legendEnabled; }
            set { _legendEnabled = value; }
        }
    }
}
