using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using IXVEVO.PC.Web.UI.WebControls;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.General
{
	/// <summary>The help button as the production-analysis upload pages name it.</summary>
	public class HelpButton : UserSite.HelpButton
	{
	}

	public static class CheckBoxHPXExtensions
	{
		public static void SetAutoPostBack(this CheckBoxHPX checkBox, bool autoPostBack)
		{
			checkBox.AutoPostBack = autoPostBack;
		}
	}
}

namespace IXVEVO.PC.Web.UI.WebControls
{
	/// <summary>A progress bar: the percentage as a filled bar and as text.</summary>
	public class Progress : WebControl
	{
		public Progress() : base(HtmlTextWriterTag.Div)
		{
		}

		public int Percentage
		{
			get { return ViewState["Percentage"] == null ? 0 : (int)ViewState["Percentage"]; }
			set { ViewState["Percentage"] = Math.Max(0, Math.Min(100, value)); }
		}

		/// <summary>Refreshes the bar in the page's partial update (the bar always shows its percentage).</summary>
		public void Update()
		{
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			base.AddAttributesToRender(writer);
			writer.AddAttribute(HtmlTextWriterAttribute.Class, "progress");
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			writer.Write("<span class=\"progressBar\" style=\"display:inline-block;width:{0}%\"></span><span class=\"progressText\">{0}%</span>", Percentage);
		}
	}
}

namespace IXVEVO.PC.PAL.PresentationModel.Layout
{
	/// <summary>
	/// A view of a report tab: the control that shows it and how it shows its data. It lives in the site
	/// because its base, the site's web part, does.
	/// </summary>
	public class BasePALItem : BaseWebPart
	{
		[Personalizable]
		public ItemTypeID ItemTypeID { get; set; }

		[Personalizable]
		public string ControlPath { get; set; }

		[Personalizable]
		public ViewType ViewType { get; set; }

		[Personalizable]
		public bool IsColorView { get; set; }

		[Personalizable]
		public bool Is3DEnabled { get; set; }

		[Personalizable]
		public bool IsShowLabelAsValue { get; set; }

		[Personalizable]
		public ComparisonMode ComparisonMode { get; set; }

		[Personalizable]
		public ComparisionDiffMode ComparisionDiffMode { get; set; }

		/// <summary>The rows a page of the view's grid shows, as the user chose (0: the default).</summary>
		[Personalizable]
		public int RowsInGrid { get; set; }

		public ViewType PersonalizableViewType
		{
			get { return ViewType; }
		}

		public ViewType GetWebPartViewType()
		{
			return ViewType;
		}

		/// <summary>The view's control, with the view's id as its ID.</summary>
		protected override void CreateChildControls()
		{
			if (string.IsNullOrEmpty(ControlPath))
				return;
			HostedControl = Page.LoadControl(ControlPath);
			HostedControl.ID = WebPartID;
			Controls.Add(HostedControl);
		}
	}

	/// <summary>The page-size chooser of the views' grid pagers.</summary>
	public static class GridPagerHelper
	{
		public static void CreateCustomPager(BasePALItem webPart, RadGrid grid, GridPagerItem pager, string placeHolderId, bool isFirst)
		{
			CreateCustomPager(isFirst, grid.PageSize, grid, pager, placeHolderId);
		}

		/// <summary>Adds the page-size field "hidSize" to the pager (a change posts back with the new size).</summary>
		public static void CreateCustomPager(bool isFirst, int pageSize, RadGrid grid, GridPagerItem pager, string placeHolderId)
		{
			if (pager.Cells.Count == 0)
				return;
			Control button = grid.NamingContainer.FindControl("btnPageSizeChange");
			pager.Cells[pager.Cells.Count - 1].Controls.Add(new LiteralControl(string.Format(
				"<span id=\"{0}_{1}\">Page size: <input type=\"text\" name=\"hidSize\" size=\"3\" value=\"{2}\" onchange=\"document.getElementById('{3}').click();\" /></span>", grid.ClientID, placeHolderId, pageSize, button.ClientID)));
		}

		/// <summary>Keeps the size the user chose with the view; false when it is no number or no change.</summary>
		public static bool ChangeGridPageSize(BasePALItem webPart, RadGrid grid, string size)
		{
			int pageSize;
			if (!int.TryParse(size, out pageSize) || pageSize <= 0 || pageSize == grid.PageSize)
				return false;
			webPart.RowsInGrid = pageSize;
			grid.PageSize = pageSize;
			grid.Rebind();
			return true;
		}
	}
}
