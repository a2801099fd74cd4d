using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using IXVEVO.PC.Web.UI.WebControls;

namespace IXVEVO.PC.Trending.Presentation.Layout
{
	/// <summary>
	/// A view of a trend report's tab: the web part shows its kind's view control (Trend/*ViewControl.ascx),
	/// whose ID is the view's, so that the control finds its web part again.
	/// </summary>
	public class TrendWebPart : BaseWebPart
	{
		[Personalizable]
		public WebPartType WebPartType { get; set; }

		[Personalizable]
		public ComparisonMode ComparisonMode { get; set; }

		/// <summary>Shows the view at half the tab's width and height again.</summary>
		public void RestoreToNormalSize()
		{
			SetNormalSize();
		}

		/// <summary>Switches a table view between comparing with the baseline and with the previous run.</summary>
		public void ChangeComparisonMode()
		{
			ComparisonMode = ComparisonMode == ComparisonMode.Base ? ComparisonMode.Previous : ComparisonMode.Base;
		}

		protected override void CreateChildControls()
		{
			base.CreateChildControls();
			if (Page == null)
				return;
			var control = (TrendingUserControlBase)Page.LoadControl("~/Trend/" + ControlName);
			control.ID = WebPartID;
			control.WebPartID = WebPartID;
			Controls.Add(control);
			HostedControl = control;
		}

		private string ControlName
		{
			get
			{
				switch (WebPartType)
				{
					case WebPartType.Table:
						return "ComparisonTableViewControl.ascx";
					case WebPartType.Stacked:
						return "StackedViewControl.ascx";
					default:
						return "LineViewControl.ascx";
				}
			}
		}
	}
}
