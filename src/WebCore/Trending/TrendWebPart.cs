using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using IXVEVO.PC.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.WebControls
{
	public partial class BaseWebPart
	{
		/// <summary>The zone the web part was deleted from (its handlers read the zone after the deletion).</summary>
		internal WebPartZoneBase DeletedFrom { get; set; }

		/// <summary>True for a web part that stays hidden whatever its zone shows.</summary>
		[Personalizable]
		public bool AlwaysHidden { get; set; }
	}

	public partial class LayoutManagemnt
	{
		/// <summary>
		/// A report tab's layout: a table of two zones side by side, "&lt;tab id&gt;_&lt;tab index&gt;_A_Zone" and
		/// "&lt;tab id&gt;_&lt;tab index&gt;_C_Zone", each alone in its cell; zones is set to them.
		/// </summary>
		public static Table GetZonesLayout(Trending.Business.TabManagment.LayoutType layout, int tabId, int tabIndex, int width, bool isAllowEdit, out IList<WebPartZone> zones)
		{
			var table = new Table { ID = string.Format("{0}_Layout", tabId), Width = Unit.Pixel(width) };
			var row = new TableRow();
			zones = new List<WebPartZone>();
			foreach (var column in new[] { "A", "C" })
			{
				var zone = new WebPartZone { ID = string.Format("{0}_{1}_{2}_Zone", tabId, tabIndex, column) };
				var cell = new TableCell { VerticalAlign = VerticalAlign.Top };
				cell.Controls.Add(zone);
				row.Cells.Add(cell);
				zones.Add(zone);
			}
			table.Rows.Add(row);
			return table;
		}
	}
}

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

		/// <summary>The view's name (its title).</summary>
		public string Name
		{
			get { return Title; }
		}

		/// <summary>The rows of a table view's page (0: as many as fit).</summary>
		[Personalizable]
		public int RowsInGrid { get; set; }

		/// <summary>Switches a table view between comparing with the baseline and with the previous run.</summary>
		public void ChangeComparisonMode()
		{
			ComparisonMode = ComparisonMode == ComparisonMode.Base ? ComparisonMode.Previous : ComparisonMode.Base;
		}

		private const string LoadCompleteKey = "TrendWebPart.LoadComplete";
		private bool _isLoaded;

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			var page = Page;
			page.LoadComplete += (s, a) => page.Items[LoadCompleteKey] = true;
		}

		/// <summary>
		/// The view control joins the page when the web part loads: the report page moves its web parts between
		/// zones while it loads, and a control that is moved before it loads would be unloaded before it loaded.
		/// A web part that a postback event adds (after the page loaded) shows its view when the page renders,
		/// once the event has stored the view.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			if (Page.Items[LoadCompleteKey] == null)
				CreateViewControl();
			base.OnLoad(e);
		}

		protected override void OnPreRender(EventArgs e)
		{
			if (!_isLoaded)
				CreateViewControl();
			base.OnPreRender(e);
		}

		private void CreateViewControl()
		{
			_isLoaded = true;
			ChildControlsCreated = false;
			EnsureChildControls();
		}

		protected override void CreateChildControls()
		{
			base.CreateChildControls();
			if (Page == null || !_isLoaded)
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
